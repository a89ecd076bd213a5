namespace VMWareLabWorkflowsDataContracts.Example
{
    using System;
    using System.Activities;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.TeamFoundation.Build.Client;

    /// <summary>
    /// Does the hosts' part for the library: "build failed message" runs the build activities as the
    /// build agent does.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 3 && args[0] == "build")
            {
                Build(bool.Parse(args[1]), args[2]);
                return 0;
            }
            Console.Error.WriteLine("usage: Example.exe build <failed: true|false> <message>");
            return 1;
        }

        /// <summary>
        /// Runs the activities on a stand-in build, then reads its AgentInformation node back from
        /// the build record.
        /// </summary>
        private static void Build(bool failed, string message)
        {
            var build = new BuildDetail();
            Run(new DummyCodeActivity(), build, new Dictionary<string, object> { { "VMWareLabWorkflowDetails", new VMWareLabWorkflowDetails() } });
            Run(new SetAgentInformationNode(), build, new Dictionary<string, object> { { "MSTestFailed", failed }, { "ExceptionMessage", message } });

            foreach (var node in build.Information.GetNodesByType(AgentInformationNode.Name).Select(n => new AgentInformationNode(n)))
            {
                Console.WriteLine("MSTestFailed: {0}", node.MSTestFailed);
                Console.WriteLine("MSTestExceptionMessage: {0}", node.MSTestExceptionMessage);
            }
        }

        private static void Run(CodeActivity activity, IBuildDetail build, IDictionary<string, object> inputs)
        {
            var invoker = new WorkflowInvoker(activity);
            invoker.Extensions.Add(build);
            invoker.Invoke(inputs);
        }
    }
}
