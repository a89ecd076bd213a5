/*
 * Command-line driver that stands in for the two hosts of the library, using in-memory objects.
 * The build mode runs two code activities through WorkflowInvoker against one shared BuildDetail,
 * then prints the agent information nodes saved on it. The edit mode fills a test management
 * service, a build definition and a vSphere inventory, then passes fresh lab details to
 * VMWareLabDetailEditor with EditorHost as its service provider, and prints what comes back.
 */
namespace VMWareLabWorkflowsDataContracts.Example
{
    using System;
    using System.Activities;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using Microsoft.TeamFoundation.Build.Client;
    using Microsoft.TeamFoundation.Client;
    using Microsoft.TeamFoundation.TestManagement.Client;
    using VMware.Vim;

    /// <summary>
    /// Does the hosts' part for the library: "build failed message" runs the build activities as the
    /// build agent does; "edit" opens the lab details dialog as the build definition editor does.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Windows Forms dialogs and the WPF pages hosted in the lab details dialog need a
        /// single-threaded apartment, so Main must keep this attribute.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length == 3 && args[0] == "build")
            {
                // bool.Parse accepts only true or false, in any letter case; anything else throws
                // FormatException before either activity runs. A message containing spaces must be
                // quoted to stay a single argument.
                Build(bool.Parse(args[1]), args[2]);
                return 0;
            }
            if (args.Length == 1 && args[0] == "edit")
            {
                Edit();
                return 0;
            }
            Console.Error.WriteLine("usage: Example.exe build <failed: true|false> <message> | edit");
            return 1;
        }

        /// <summary>
        /// Fills the stand-ins with a small lab, edits new lab details through the property grid's
        /// editor and prints what comes back.
        /// </summary>
        private static void Edit()
        {
            // Suite 10 is the plan's root and 11 and 12 are its children. Parent is set by hand
            // because adding to SubSuites, a plain list, links nothing.
            var root = new StaticTestSuite { Id = 10, Title = "Release" };
            root.SubSuites.Add(new StaticTestSuite { Id = 11, Title = "Smoke", Parent = root });
            root.SubSuites.Add(new StaticTestSuite { Id = 12, Title = "UI", Parent = root });
            var project = new TestManagementTeamProject();
            project.TestPlans.Add(new TestPlan { Id = 1, Name = "Release plan", RootSuite = root });
            project.TestSettings.Add(new TestObject { Id = 1, Name = "Default settings" });
            project.TestEnvironments.Add(new TestObject { Name = "Lab environment" });
            project.TestConfigurations.Add(new TestObject { Id = 1, Name = "Windows" });
            var testManagement = new TestManagementService();
            // The key must equal the definition's TeamProject below, since GetTeamProject indexes
            // this dictionary and throws KeyNotFoundException for any other name.
            testManagement.TeamProjects.Add("Lab", project);

            // The collection is built with the test management service as its only service, so
            // GetService returns it for ITestManagementService and null for other types.
            var definition = new BuildDefinition
            {
                TeamProject = "Lab",
                BuildServer = new BuildServer { TeamProjectCollection = new TfsTeamProjectCollection(testManagement) },
                BuildController = new BuildController()
            };
            definition.BuildController.Agents.Add(new BuildAgent { Name = "Agent1" });
            definition.BuildController.Agents.Add(new BuildAgent { Name = "Agent2" });

            // Web gets the snapshot tree Clean with child Patched; Db is given no snapshot info.
            var patched = new VirtualMachineSnapshotTree { Name = "Patched" };
            var clean = new VirtualMachineSnapshotTree { Name = "Clean", ChildSnapshotList = new[] { patched } };
            // Keyed by the same name as ServerName in the lab details below.
            VimClient.Inventory["vsphere.lab"] = new List<VirtualMachine>
            {
                new VirtualMachine { Name = "Web", Snapshot = new VirtualMachineSnapshotInfo { RootSnapshotList = new[] { clean } } },
                new VirtualMachine { Name = "Db" }
            };

            var details = new VMWareLabWorkflowDetails { EnvironmentDetails = new VMWareLabEnvironmentDetails { ServerName = "vsphere.lab", ServerPort = 443 } };
            // The context is null, and the host answers the editor's service requests. The cast
            // throws InvalidCastException if the editor returns anything but lab details.
            var edited = (VMWareLabWorkflowDetails)new VMWareLabDetailEditor().EditValue(null, new EditorHost(definition), details);

            foreach (var parameter in edited.EnvironmentDetails.EnvironmentParameters ?? new List<EnvironmentParameter>())
            {
                Console.WriteLine("Machine: {0} from snapshot {1}", parameter.VirtualMachineName, parameter.SnapshotName);
            }
            Console.WriteLine("Test environment: {0}", edited.EnvironmentDetails.TestEnvironmentName);
            if (edited.DeploymentDetails != null && edited.DeploymentDetails.Scripts != null)
            {
                Console.WriteLine("Deployment: {0}", string.Join(" | ", edited.DeploymentDetails.Scripts));
            }
            if (edited.TestParameters != null)
            {
                Console.WriteLine("Test plan {0}, suites {1}, settings {2}, configuration {3}", edited.TestParameters.TestPlanId,
                    string.Join(", ", edited.TestParameters.TestSuiteIdList), edited.TestParameters.TestSettingsId, edited.TestParameters.TestConfigurationId);
            }
        }

        /// <summary>
        /// The property grid's side: serves the editor service, showing the dialog modally, and the
        /// build definition being edited.
        /// </summary>
        private sealed class EditorHost : IServiceProvider, IWindowsFormsEditorService
        {
            private readonly IBuildDefinition definition;

            public EditorHost(IBuildDefinition definition)
            {
                this.definition = definition;
            }

            public object GetService(Type serviceType)
            {
                // Types are matched exactly, so a request for the BuildDefinition class or any
                // other type gets null.
                if (serviceType == typeof(IWindowsFormsEditorService))
                {
                    return this;
                }
                return serviceType == typeof(IBuildDefinition) ? definition : null;
            }

            public DialogResult ShowDialog(Form dialog)
            {
                return dialog.ShowDialog();
            }

            public void DropDownControl(Control control)
            {
                // Only modal editing is served, so a drop-down editor fails here.
                throw new NotSupportedException("The lab details editor is modal.");
            }

            public void CloseDropDown()
            {
                throw new NotSupportedException("The lab details editor is modal.");
            }
        }

        /// <summary>
        /// Runs the activities on a stand-in build, then reads its AgentInformation node back from
        /// the build record.
        /// </summary>
        private static void Build(bool failed, string message)
        {
            var build = new BuildDetail();
            // Both runs share one BuildDetail, so nodes saved by the first run stay in its record
            // for the second run and for the read below.
            Run(new DummyCodeActivity(), build, new Dictionary<string, object> { { "VMWareLabWorkflowDetails", new VMWareLabWorkflowDetails() } });
            // Input names must equal the activity's property names. A RequiredArgument property
            // with no input makes Invoke throw ArgumentException.
            Run(new SetAgentInformationNode(), build, new Dictionary<string, object> { { "MSTestFailed", failed }, { "ExceptionMessage", message } });

            // GetNodesByType reads the record afresh, so only saved nodes appear; a node that was
            // created but not saved is not printed.
            foreach (var node in build.Information.GetNodesByType(AgentInformationNode.Name).Select(n => new AgentInformationNode(n)))
            {
                Console.WriteLine("MSTestFailed: {0}", node.MSTestFailed);
                Console.WriteLine("MSTestExceptionMessage: {0}", node.MSTestExceptionMessage);
            }
        }

        private static void Run(CodeActivity activity, IBuildDetail build, IDictionary<string, object> inputs)
        {
            var invoker = new WorkflowInvoker(activity);
            // Added as an extension so the activity can fetch it with
            // GetExtension<IBuildDetail>().
            invoker.Extensions.Add(build);
            invoker.Invoke(inputs);
        }
    }
}
