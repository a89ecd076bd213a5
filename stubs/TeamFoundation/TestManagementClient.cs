// Stand-in for the TFS test management client (Microsoft.TeamFoundation.TestManagement.Client): a
// team project's test plans, suites, settings, environments and configurations, held in memory.
namespace Microsoft.TeamFoundation.TestManagement.Client
{
    using System.Collections.Generic;

    public interface ITestManagementService
    {
        TestManagementTeamProject GetTeamProject(string projectName);
    }

    /// <summary>
    /// The TFS enum also has dynamic and requirement-based suite kinds. This stub has only the
    /// static one, so every suite here reads as static.
    /// </summary>
    public enum TestSuiteType
    {
        StaticTestSuite
    }

    public interface ITestSuiteBase
    {
        int Id { get; }
        string Title { get; }
        IStaticTestSuite Parent { get; }
        TestSuiteType TestSuiteType { get; }
    }

    public interface IStaticTestSuite : ITestSuiteBase
    {
        IList<ITestSuiteBase> SubSuites { get; }
    }

    public interface ITestPlan
    {
        int Id { get; }
        string Name { get; }
        IStaticTestSuite RootSuite { get; }
    }

    public interface ITestSettings
    {
        int Id { get; }
        string Name { get; }
    }

    public interface ITestEnvironment
    {
        string Name { get; }
    }

    public interface ITestConfiguration
    {
        int Id { get; }
        string Name { get; }
    }

    public interface ITestConfigurationCollection : IEnumerable<ITestConfiguration>
    {
    }

    /// <summary>
    /// A team project's test objects. Each query returns all objects of its kind, whatever its text.
    /// </summary>
    public class TestManagementTeamProject
    {
        public TestManagementTeamProject()
        {
            TestPlans = new TestPlanList();
            TestSettings = new TestSettingsList();
            TestEnvironments = new TestEnvironmentList();
            TestConfigurations = new TestConfigurationCollection();
        }

        public TestPlanList TestPlans { get; private set; }
        public TestSettingsList TestSettings { get; private set; }
        public TestEnvironmentList TestEnvironments { get; private set; }
        public TestConfigurationCollection TestConfigurations { get; private set; }
    }

    public class TestPlanList : List<ITestPlan>
    {
        public IEnumerable<ITestPlan> Query(string query)
        {
            return this;
        }
    }

    public class TestSettingsList : List<ITestSettings>
    {
        public IEnumerable<ITestSettings> Query(string query)
        {
            return this;
        }
    }

    public class TestEnvironmentList : List<ITestEnvironment>
    {
        public IEnumerable<ITestEnvironment> Query()
        {
            return this;
        }
    }

    public class TestConfigurationCollection : List<ITestConfiguration>, ITestConfigurationCollection
    {
        public ITestConfigurationCollection Query(string query)
        {
            return this;
        }
    }

    /// <summary>
    /// The test management service of a team project collection, holding its team projects by name.
    /// </summary>
    public class TestManagementService : ITestManagementService
    {
        public TestManagementService()
        {
            TeamProjects = new Dictionary<string, TestManagementTeamProject>();
        }

        public Dictionary<string, TestManagementTeamProject> TeamProjects { get; private set; }

        public TestManagementTeamProject GetTeamProject(string projectName)
        {
            return TeamProjects[projectName];
        }
    }

    public class TestPlan : ITestPlan
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public IStaticTestSuite RootSuite { get; set; }
    }

    public class StaticTestSuite : IStaticTestSuite
    {
        public StaticTestSuite()
        {
            SubSuites = new List<ITestSuiteBase>();
        }

        public int Id { get; set; }
        public string Title { get; set; }
        public IStaticTestSuite Parent { get; set; }
        public IList<ITestSuiteBase> SubSuites { get; private set; }

        public TestSuiteType TestSuiteType
        {
            get { return TestSuiteType.StaticTestSuite; }
        }
    }

    /// <summary>
    /// A named object of a team project: a test setting, environment or configuration.
    /// </summary>
    public class TestObject : ITestSettings, ITestEnvironment, ITestConfiguration
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
