/*
 * Deployment page of the lab details wizard: builds its XAML content, then binds it to a new
 * DeploymentDetailsViewModel created with each page.
 */
using System.Windows.Controls;
using VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.ViewModel;

namespace VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls
{
	/// <summary>
	/// Interaction logic for DeploymentDetailsControl.xaml
	/// </summary>
	public partial class DeploymentDetailsControl : UserControl
	{
		public DeploymentDetailsControl()
		{
			this.InitializeComponent();
			this.DataContext = new DeploymentDetailsViewModel();
		}
	}
}
