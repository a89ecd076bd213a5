/*
 * Code-behind for a welcome control whose hyperlink opens its target address through the shell
 * when pressed, and the mouse event is marked handled.
 */
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Input;

namespace VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls
{
	/// <summary>
	/// Interaction logic for WelcomeControl.xaml
	/// </summary>
	public partial class WelcomeControl : UserControl
	{
		public WelcomeControl()
		{
			this.InitializeComponent();
		}

		private void Hyperlink_MouseDown(object sender, MouseButtonEventArgs e)
		{
			Process.Start(new ProcessStartInfo(((System.Windows.Documents.Hyperlink)sender).NavigateUri.AbsoluteUri));
			e.Handled = true;
		}
	}
}
