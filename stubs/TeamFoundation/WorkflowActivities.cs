// Stand-in for the TFS build and lab workflow data types (Microsoft.TeamFoundation.Build.Workflow and
// Microsoft.TeamFoundation.Lab.Workflow assemblies): the values a build definition keeps.
namespace Microsoft.TeamFoundation.Build.Workflow.Activities
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class StringList : List<string>
    {
    }

    /// <summary>
    /// The automated tests to run; only the test spec editor looks inside it.
    /// </summary>
    [Serializable]
    public class TestSpecList
    {
    }
}

namespace Microsoft.TeamFoundation.Lab.Workflow.Activities
{
    using System;
    using System.Collections.Generic;
    using Microsoft.TeamFoundation.Build.Workflow.Activities;

    /// <summary>
    /// The deployment commands, one "agent#path#arguments" string each.
    /// </summary>
    [Serializable]
    public class DeploymentDetails
    {
        public StringList Scripts { get; set; }
    }

    /// <summary>
    /// The test plan, suites, settings and configuration a lab build runs its tests with.
    /// </summary>
    [Serializable]
    public class RunTestDetails
    {
        public RunTestDetails()
        {
            TestSuiteIdList = new List<int>();
        }

        public int TestPlanId { get; set; }
        public List<int> TestSuiteIdList { get; set; }
        public int TestSettingsId { get; set; }
        public int TestConfigurationId { get; set; }
    }
}
