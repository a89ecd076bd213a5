// Stand-in for the TFS build record (Microsoft.TeamFoundation.Build.Client): the build detail that
// the build agent hands its activities, and the information nodes stored on it, kept in memory in
// place of the TFS server.
namespace Microsoft.TeamFoundation.Build.Client
{
    using System.Collections.Generic;
    using System.Linq;

    public interface IBuildDetail
    {
        IBuildInformation Information { get; }
    }

    public interface IBuildInformation
    {
        IEnumerable<IBuildInformationNode> GetNodesByType(string type);
        IBuildInformationNode CreateNode();
    }

    public interface IBuildInformationNode
    {
        string Type { get; set; }
        Dictionary<string, string> Fields { get; }
        void Save();
    }

    /// <summary>
    /// A build as the server records it.
    /// </summary>
    public class BuildDetail : IBuildDetail
    {
        public BuildDetail()
        {
            Information = new BuildInformation();
        }

        public IBuildInformation Information { get; private set; }
    }

    /// <summary>
    /// The build's information nodes. Each lookup reads the record afresh, as a client asking the
    /// server does; a created node is not in the record until it is saved.
    /// </summary>
    public class BuildInformation : IBuildInformation
    {
        private readonly List<BuildInformationNode> record = new List<BuildInformationNode>();

        public IEnumerable<IBuildInformationNode> GetNodesByType(string type)
        {
            return record.Where(saved => saved.Type == type).Select(saved => new BuildInformationNode(record, saved)).ToList();
        }

        public IBuildInformationNode CreateNode()
        {
            return new BuildInformationNode(record, null);
        }
    }

    public class BuildInformationNode : IBuildInformationNode
    {
        private readonly List<BuildInformationNode> record;
        private BuildInformationNode saved;

        internal BuildInformationNode(List<BuildInformationNode> record, BuildInformationNode saved)
        {
            this.record = record;
            this.saved = saved;
            Type = saved == null ? null : saved.Type;
            Fields = saved == null ? new Dictionary<string, string>() : new Dictionary<string, string>(saved.Fields);
        }

        public string Type { get; set; }
        public Dictionary<string, string> Fields { get; private set; }

        /// <summary>
        /// Puts the node's type and fields into the record, adding the node on its first save.
        /// </summary>
        public void Save()
        {
            if (saved == null)
            {
                saved = new BuildInformationNode(record, null);
                record.Add(saved);
            }
            saved.Type = Type;
            saved.Fields = new Dictionary<string, string>(Fields);
        }
    }
}
