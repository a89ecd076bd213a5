namespace VMWareLabWorkflowsDataContracts
{
    using System.Activities;
    using Microsoft.TeamFoundation.Build.Client;

    /// <summary>
    /// An activity that does nothing. This is used in the VMWare UI to store info
    /// in the build definition.
    /// </summary>
    [BuildActivity(HostEnvironmentOption.All)]
    public sealed class DummyCodeActivity : CodeActivity
    {
        public InArgument<VMWareLabWorkflowDetails> VMWareLabWorkflowDetails { get; set; }

        /// <summary>
        /// The value is read and discarded; the activity exists so the details argument is kept in
        /// the build definition.
        /// </summary>
        protected override void Execute(CodeActivityContext context)
        {
            context.GetValue(this.VMWareLabWorkflowDetails);
        }
    }
}
