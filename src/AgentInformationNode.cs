namespace VMWareLabWorkflowsDataContracts
{
    using System;
    using System.Globalization;
    using Microsoft.TeamFoundation.Build.Client;

    /// <summary>
    /// This class defines the structure of how to store certain fields inside an information
    /// node attached to a build detail. 
    /// </summary>
    /// <remarks>
    /// It is up to the extender to define a schema for the fields stored on the node.
    /// This is a simplistic schema. For example, a versioning mechanism should be put into place,
    /// and using string constants for keys and properties isn't that great. However, it should be
    /// sufficient enough to demonstrate storing simple information fields on a build.
    /// </remarks>
    public class AgentInformationNode
    {
        /// <summary>
        /// This string is the node Type used to find the node again, so changing it hides nodes
        /// written before the change.
        /// </summary>
        public static readonly string Name = "AgentInformation";
        private const string ExceptionMessageKey = "MSTestExceptionMessage";
        private const string TestFailedKey = "MSTestFailed";

        private IBuildInformationNode _Node;

        public AgentInformationNode(IBuildInformationNode node)
        {
            _Node = node;
        }

        public string MSTestExceptionMessage
        {
            get
            {
                return _Node.Fields[ExceptionMessageKey];
            }
            set
            {
                _Node.Fields[ExceptionMessageKey] = value;
            }
        }

        public bool MSTestFailed
        {
            get
            {
                // Boolean.Parse throws if the field was never set or holds text other than True or
                // False, so read this only after a value has been written.
                return Boolean.Parse(_Node.Fields[TestFailedKey]);
            }
            set
            {
                // Invariant culture keeps the stored text as True or False, which Boolean.Parse
                // reads back on any machine.
                _Node.Fields[TestFailedKey] = value.ToString(CultureInfo.InvariantCulture);
            }
        }

        public void Save()
        {
            _Node.Save();
        }
    }
}
