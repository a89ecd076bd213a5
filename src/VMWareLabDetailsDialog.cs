namespace VMWareLabWorkflowsDataContracts
{
    using System.Windows.Forms;
    using System.Windows.Forms.Integration;
    using VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls;

    /// <summary>
    /// The wizard that edits the lab details held by VMWareWizzardDataInstance, one WPF page at a
    /// time. The ElementHost and the pages stay in locals of the constructor: a field of a WPF type
    /// would stop this class, and the editor that names it, from loading where WPF is missing.
    /// </summary>
    public class VMWareLabDetailsDialog : Form
    {
        public VMWareLabDetailsDialog()
        {
            // Created in this order because the test page reads the environment details that the
            // environment page creates.
            System.Windows.UIElement[] pages =
            {
                new WelcomeControl(),
                new EnvironmentDetailsControl(),
                new DeploymentDetailsControl(),
                new TestDetailsControl()
            };
            var host = new ElementHost { Dock = DockStyle.Fill };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var next = new Button { Text = "Next >" };
            var back = new Button { Text = "< Back" };
            buttons.Controls.AddRange(new Control[] { cancel, ok, next, back });

            int current = 0;
            MethodInvoker show = () =>
            {
                host.Child = pages[current];
                back.Enabled = current > 0;
                next.Enabled = current < pages.Length - 1;
                VMWareWizardData.VMWareWizzardDataInstance.CurrentControlName = pages[current].GetType().Name;
            };
            back.Click += (sender, e) => { current--; show(); };
            next.Click += (sender, e) => { current++; show(); };
            show();

            Text = "VMWare lab details";
            ClientSize = new System.Drawing.Size(640, 520);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(host);
            Controls.Add(buttons);
        }
    }
}
