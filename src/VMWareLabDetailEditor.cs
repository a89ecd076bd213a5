/*
 * Lets a property grid edit a VMWareLabWorkflowDetails value in a modal dialog. EditValue places
 * the current object, the build definition and the service provider on the shared VMWareWizardData
 * instance, which TestSpecDialog reads and writes. That state must be set before the dialog is
 * opened.
 */
namespace VMWareLabWorkflowsDataContracts
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using Microsoft.TeamFoundation.Build.Client;
    using VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.Commands;

    /// <summary>
    /// Type editor that shows the VMWare lab details dialog.
    /// </summary>
    public class VMWareLabDetailEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // This snapshot is taken before the dialog can alter the object. It is returned when
            // there is no editor service or the dialog does not end with OK.
            VMWareLabWorkflowDetails cloned_vmwareDetails = ObjectCloner.Clone<VMWareLabWorkflowDetails>((VMWareLabWorkflowDetails)value);
            
            if (provider != null)
            {
                IWindowsFormsEditorService windowsService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (windowsService != null)
                {
                    VMWareLabWorkflowDetails vmwareDetails = value as VMWareLabWorkflowDetails;
                    IBuildDefinition currentBuildDefinition = (IBuildDefinition)provider.GetService(typeof(IBuildDefinition));
                    VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails = vmwareDetails;
                    VMWareWizardData.VMWareWizzardDataInstance.BuildDefinition = currentBuildDefinition;
                    VMWareWizardData.VMWareWizzardDataInstance.ServiceProvider = provider;
                    using (VMWareLabDetailsDialog dlg = new VMWareLabDetailsDialog())
                    {
                        if (windowsService.ShowDialog(dlg) == DialogResult.OK)
                        {
                            // On OK the edited object is cloned, so the caller gets a new instance
                            // that holds the edits rather than the same reference.
                            return ObjectCloner.Clone<VMWareLabWorkflowDetails>((VMWareLabWorkflowDetails)value);
                        }
                    }
                }
            }
            return cloned_vmwareDetails;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal makes the grid show an ellipsis button that calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }
    }
}
