using System.Windows.Controls;
using Microsoft.TeamFoundation.TestManagement.Client;
using VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.ViewModel;

namespace VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls
{
	/// <summary>
	/// Interaction logic for TestDetailsControl.xaml
	/// </summary>
	public partial class TestDetailsControl : UserControl
	{
		public TestDetailsControl()
		{
			this.InitializeComponent();
			this.DataContext = new TestDetailsViewModel();
		}

		/// <summary>
		/// Reloads the suites only for a plan the user picks. The saved plan is selected while the
		/// page is built, before it is loaded, and keeps its saved suites.
		/// </summary>
		private void TestPlan_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var testPlan = ((ComboBox)sender).SelectedItem as ITestPlan;
			if (this.IsLoaded && testPlan != null)
			{
				((TestDetailsViewModel)this.DataContext).GetTestSuitesForTestPlan(testPlan.Name);
			}
		}
	}
}
