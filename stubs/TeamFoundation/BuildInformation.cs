// Stand-in for the TFS build record (Microsoft.TeamFoundation.Build.Client): the build detail that
// the build agent hands its activities, and the information nodes stored on it.
namespace Microsoft.TeamFoundation.Build.Client
{
    using System.Collections.Generic;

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
}
