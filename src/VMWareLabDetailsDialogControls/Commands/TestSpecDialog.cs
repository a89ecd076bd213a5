namespace VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.Commands
{
    using System;
    using System.Linq;
    using Microsoft.TeamFoundation.Build.Workflow.Activities;

    /// <summary>
    /// Command to link up the test spec editor to the MVVM structure of this control
    /// </summary>
    public class TestSpecDialog
    {
        #region Private fields
        /// <summary>
        /// Type that does the showing of the Test Spec editor dialog
        /// </summary>
        private Type testSpecEditor;

        /// <summary>
        /// Used to convert source to Test Specs
        /// </summary>
        private System.ComponentModel.TypeConverter converter;

        /// <summary>
        /// Used along with the test spec editor to resolve the correct object type
        /// </summary>
        private IServiceProvider serviceProvider;
        #endregion 

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public TestSpecDialog()
        {
             // Load the Microsoft.TeamFoundation.Build.Controls.TestSpecListEditor from the Microsoft.TeamFoundation.Build.Controls assembly
            var buildControlsAssembly = System.Reflection.Assembly.Load("Microsoft.TeamFoundation.Build.Controls, Version=11.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
            // GetType returns null if the type is absent, and ShowEditor then does nothing rather
            // than throwing.
            this.testSpecEditor = buildControlsAssembly.GetType("Microsoft.TeamFoundation.Build.Controls.TestSpecListEditor");
            // The service provider is captured at construction, so the editor must have stored it
            // on VMWareWizzardDataInstance before this dialog is created.
            this.serviceProvider = VMWareWizardData.VMWareWizzardDataInstance.ServiceProvider;
            this.converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(TestSpecList));
        }
        #endregion

        /// <summary>
        /// Shows the test spec editor dialog
        /// </summary>
        public void ShowEditor()
        {
            // If the assembly load above failed the constructor has already thrown, so this guard
            // only covers a missing editor type.
            if (this.testSpecEditor != null)
            {
                // Get the method to be invoked from the test spec editor control
                var editValueMethod = this.testSpecEditor.GetMethod("EditValue", new[] { typeof(IServiceProvider), typeof(object) });

                // Build up the arguments required to show the dialog
                var arguments = new object[] { this.serviceProvider, VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.AutomatedTestSettings.TestSpecList };

                // Create the dialog editor
                var dialog = Activator.CreateInstance(this.testSpecEditor, null);
                // Any failure while showing the editor is swallowed, and the previous TestSpecList
                // stays in place because the assignment never runs.
                try
                {
                    // Invoke the show
                    VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.AutomatedTestSettings.TestSpecList = (TestSpecList)editValueMethod.Invoke(dialog, arguments);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Get the test spec string to display in the textbox
        /// </summary>
        /// <returns></returns>
        public string GetTestSpecString()
        {
            // Conversion errors are swallowed so the textbox shows an empty string instead of
            // failing the dialog.
            try
            {
                if (this.converter != null && this.converter.CanConvertTo(typeof(string)) && VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.AutomatedTestSettings.TestSpecList != null)
                {
                    return this.converter.ConvertToString(VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.AutomatedTestSettings.TestSpecList);
                }
            }
            catch (Exception)
            {
            }

            // Also returned when there is no converter, it cannot produce a string, or the list is
            // null.
            return string.Empty;
        }
    }
}
