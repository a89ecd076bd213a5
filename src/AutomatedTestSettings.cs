/*
 * Holds the settings for an automated test run: which tests to run, a version string, a run flag
 * and a deploy folder.
 */
namespace VMWareLabWorkflowsDataContracts
{
    using Microsoft.TeamFoundation.Build.Workflow.Activities;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.ComponentModel.Design;

    /// <summary>
    /// Must stay serializable, because ObjectCloner binary-copies the details object that holds it.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class AutomatedTestSettings
    {
        public TestSpecList TestSpecList { get; set; }
        public string GetVersion { get; set; }
        public bool RunAutomatedTests { get; set; }
        public string BuildDeployFolder { get; set; }
    }
}
