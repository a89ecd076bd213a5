namespace VMWareLabWorkflowsDataContracts
{
    using System;
    using System.Linq;
    using System.Activities;
    using Microsoft.TeamFoundation.Build.Client;

    /// <summary>
    /// An activity that adds an <see cref="AgentInformationNode"/> to a build
    /// detail's <see cref="IBuildDetail.Information"/>.
    /// </summary>
    [BuildActivity(HostEnvironmentOption.Controller)]
    public sealed class SetAgentInformationNode : CodeActivity
    {
        [RequiredArgument]
        public InArgument<string> ExceptionMessage { get; set; }

        [RequiredArgument]
        public InArgument<bool> MSTestFailed { get; set; }

        /// <summary>
        /// Writes the two test-failure fields onto a single AgentInformation node, reusing an
        /// existing node so repeated runs do not add duplicates.
        /// </summary>
        protected override void Execute(CodeActivityContext context)
        {
            IBuildDetail buildDetail = context.GetExtension<IBuildDetail>();

            // First we look to see if there is already an agent information info node. If there is, we will reuse it.
            IBuildInformationNode existingNode = buildDetail.Information.GetNodesByType(AgentInformationNode.Name).FirstOrDefault();

            // Otherwise we will create a new one
            AgentInformationNode information = null;
            if (existingNode == null)
            {
                // A new node gets its Type set before wrapping, so later lookups by
                // AgentInformationNode.Name find it.
                IBuildInformationNode node = buildDetail.Information.CreateNode();
                node.Type = AgentInformationNode.Name;
                information = new AgentInformationNode(node);
            }
            else
            {
                information = new AgentInformationNode(existingNode);
            }

            // Store the MSTest Exception message and results in the agent info node
            information.MSTestFailed = context.GetValue<bool>(this.MSTestFailed);
            information.MSTestExceptionMessage = context.GetValue<string>(this.ExceptionMessage);

            // Nothing reaches the build record until Save is called; setting the fields alone only
            // changes the in-memory node.
            information.Save();
        }
    }
}
