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
			this.DataContext = new EnvironmentDetailsViewModel();
		}
	}
}
