/*
 * Checks that VMWareLabDetailEditor.EditValue, when given no service provider or no editor
 * service, opens no dialog and returns a copy of the details. The copy keeps every value, and its
 * lists are distinct objects from the caller's. Also checks that the environment details' Password
 * property carries PasswordPropertyTextAttribute with Password set to true, so a property grid
 * masks its text.
 */
namespace VMWareLabWorkflowsDataContracts.Tests
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using Microsoft.TeamFoundation.Build.Workflow.Activities;
    using Microsoft.TeamFoundation.Lab.Workflow.Activities;
    using Xunit;

    public class VMWareLabDetailEditorTests
    {
        [Fact]
        public void EditValueWithoutProviderHandsBackACopyOfTheDetails()
        {
            // Every section is filled, and the lists hold several entries, so a copy that dropped
            // or reordered entries would fail the comparisons below.
            var details = new VMWareLabWorkflowDetails
            {
                EnvironmentDetails = new VMWareLabEnvironmentDetails
                {
                    ServerName = "vsphere",
                    EnvironmentParameters = new List<EnvironmentParameter>
                    {
                        new EnvironmentParameter { VirtualMachineName = "Web", SnapshotName = "Clean" },
                        new EnvironmentParameter { VirtualMachineName = "Db", SnapshotName = "Base" }
                    }
                },
                DeploymentDetails = new DeploymentDetails { Scripts = new StringList { "Agent1#setup.cmd#-q", "Agent2#deploy.cmd#" } },
                TestParameters = new RunTestDetails { TestPlanId = 7, TestSuiteIdList = new List<int> { 8, 9 } },
                AutomatedTestSettings = new AutomatedTestSettings { TestSpecList = new TestSpecList(), RunAutomatedTests = true }
            };

            // With a null context and a null provider, the editor has nowhere to show a dialog.
            var copy = (VMWareLabWorkflowDetails)new VMWareLabDetailEditor().EditValue(null, null, details);

            Assert.NotSame(details, copy);
            // NotSame on the lists shows the copy is deep, so editing the copy's lists cannot
            // change the caller's.
            Assert.NotSame(details.EnvironmentDetails.EnvironmentParameters, copy.EnvironmentDetails.EnvironmentParameters);
            Assert.Equal("vsphere", copy.EnvironmentDetails.ServerName);
            Assert.Equal(new[] { "Web", "Db" }, copy.EnvironmentDetails.EnvironmentParameters.ConvertAll(p => p.VirtualMachineName));
            Assert.Equal(new[] { "Clean", "Base" }, copy.EnvironmentDetails.EnvironmentParameters.ConvertAll(p => p.SnapshotName));
            Assert.NotSame(details.DeploymentDetails.Scripts, copy.DeploymentDetails.Scripts);
            // Equal compares element by element, so both the count and the order of the
            // '#'-separated script strings must survive the copy.
            Assert.Equal(details.DeploymentDetails.Scripts, copy.DeploymentDetails.Scripts);
            Assert.Equal(7, copy.TestParameters.TestPlanId);
            Assert.NotSame(details.TestParameters.TestSuiteIdList, copy.TestParameters.TestSuiteIdList);
            Assert.Equal(new[] { 8, 9 }, copy.TestParameters.TestSuiteIdList);
            Assert.True(copy.AutomatedTestSettings.RunAutomatedTests);
            // TestSpecList is only checked for presence, not for its contents.
            Assert.NotNull(copy.AutomatedTestSettings.TestSpecList);
        }

        [Fact]
        public void EditValueWithoutEditorServiceOpensNoDialogAndHandsBackACopy()
        {
            var details = new VMWareLabWorkflowDetails { TestParameters = new RunTestDetails { TestPlanId = 7 } };

            // The empty container is a provider that holds no services, so the lookup of an editor
            // service finds nothing.
            var copy = (VMWareLabWorkflowDetails)new VMWareLabDetailEditor().EditValue(null, new ServiceContainer(), details);

            Assert.NotSame(details, copy);
            Assert.Equal(7, copy.TestParameters.TestPlanId);
        }

        [Fact]
        public void PropertyGridMasksTheServerPassword()
        {
            var environmentDetails = new VMWareLabEnvironmentDetails { Password = "secret" };

            // The property is found through the type's TypeConverter, the same path a PropertyGrid
            // uses to list properties.
            var password = TypeDescriptor.GetConverter(environmentDetails).GetProperties(environmentDetails)["Password"];

            // If the property lacked the attribute, indexing by type would yield the attribute's
            // default, whose Password is false, and this assertion would fail.
            Assert.True(((PasswordPropertyTextAttribute)password.Attributes[typeof(PasswordPropertyTextAttribute)]).Password);
        }
    }
}
