using System.Windows;
using VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.ViewModel;

namespace VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls
{
	/// <summary>
	/// Interaction logic for SelectTestSuitesWindow.xaml. The check boxes write straight into the
	/// view model's suites; Cancel closes the window with a false result.
	/// </summary>
	public partial class SelectTestSuitesWindow : Window
	{
		public SelectTestSuitesWindow(SelectTestSuitesViewModel viewModel)
		{
			this.InitializeComponent();
			this.DataContext = viewModel;
		}

		private void Ok_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}
	}
}
