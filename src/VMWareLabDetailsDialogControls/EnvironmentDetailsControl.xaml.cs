using System.Windows.Controls;
using VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.ViewModel;

namespace VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls
{
	/// <summary>
	/// Interaction logic for EnvironmentDetailsControl.xaml
	/// </summary>
	public partial class EnvironmentDetailsControl : UserControl
	{
		public EnvironmentDetailsControl()
		{
			this.InitializeComponent();
			var viewModel = new EnvironmentDetailsViewModel();
			this.DataContext = viewModel;
			if (viewModel.VmWareLabEnvironmentDetails != null)
			{
				// A PasswordBox cannot be bound, so the saved password is copied in and each change copied back.
				this.passwordBox.Password = viewModel.VmWareLabEnvironmentDetails.Password;
				this.passwordBox.PasswordChanged += (sender, e) => viewModel.VmWareLabEnvironmentDetails.Password = this.passwordBox.Password;
			}
		}
	}
}
