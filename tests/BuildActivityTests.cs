/*
 * Runs build activities through WorkflowInvoker with a build detail added as a workflow extension.
 * The tests check that SetAgentInformationNode records the test outcome and exception message on
 * exactly one agent information node of the build: the first run creates that node, and a second
 * run on the same build overwrites it rather than adding another.
 */
namespace VMWareLabWorkflowsDataContracts.Tests
{
    using System.Activities;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.TeamFoundation.Build.Client;
    using Xunit;

    public class BuildActivityTests
    {
        /// <summary>
        /// Each call builds a fresh invoker, so the only state carried from one run to the next is
        /// the build detail passed in. Registering it as an extension lets the activity find it
        /// while it executes.
        /// </summary>
        private static void Run(CodeActivity activity, IBuildDetail build, IDictionary<string, object> inputs)
        {
            var invoker = new WorkflowInvoker(activity);
            invoker.Extensions.Add(build);
            invoker.Invoke(inputs);
        }

        private static void SetAgentInformation(IBuildDetail build, bool failed, string message)
        {
            // The input keys must match the activity's argument names, because WorkflowInvoker
            // rejects an input with no matching argument.
            Run(new SetAgentInformationNode(), build, new Dictionary<string, object> { { "MSTestFailed", failed }, { "ExceptionMessage", message } });
        }

        [Fact]
        public void FirstRunSavesTheOutcomeOnANewAgentInformationNode()
        {
            var build = new BuildDetail();

            SetAgentInformation(build, true, "2 tests failed");

            // Single() fails the test both when no node was written and when more than one exists.
            var node = new AgentInformationNode(build.Information.GetNodesByType(AgentInformationNode.Name).Single());
            Assert.True(node.MSTestFailed);
            Assert.Equal("2 tests failed", node.MSTestExceptionMessage);
        }

        [Fact]
        public void SecondRunUpdatesTheBuildsNodeInsteadOfAddingOne()
        {
            var build = new BuildDetail();
            SetAgentInformation(build, true, "2 tests failed");

            // The opposite values here show that the node is overwritten and not appended.
            SetAgentInformation(build, false, "");

            var node = new AgentInformationNode(build.Information.GetNodesByType(AgentInformationNode.Name).Single());
            Assert.False(node.MSTestFailed);
            Assert.Equal("", node.MSTestExceptionMessage);
        }

        [Fact]
        public void DummyCodeActivityRunsWithTheDetailsArgument()
        {
            // This passes as long as the invocation throws nothing, since no result is checked.
            Run(new DummyCodeActivity(), new BuildDetail(), new Dictionary<string, object> { { "VMWareLabWorkflowDetails", new VMWareLabWorkflowDetails() } });
        }
    }
}
