// Stand-in for the TFS build client (Microsoft.TeamFoundation.Build.Client and
// Microsoft.TeamFoundation.Client): the build definition an editor edits, with in-memory records of
// the team project, build server and build controller behind it.
namespace Microsoft.TeamFoundation.Build.Client
{
    using System;
    using System.Collections.Generic;
    using Microsoft.TeamFoundation.Client;

    public enum HostEnvironmentOption
    {
        Controller,
        All
    }

    /// <summary>
    /// Marks a workflow activity as one the build hosts may run, and where.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BuildActivityAttribute : Attribute
    {
        public BuildActivityAttribute(HostEnvironmentOption hostEnvironmentOption)
        {
        }
    }

    public interface IBuildDefinition
    {
        string TeamProject { get; }
        BuildServer BuildServer { get; }
        BuildController BuildController { get; }
    }

    public class BuildDefinition : IBuildDefinition
    {
        public string TeamProject { get; set; }
        public BuildServer BuildServer { get; set; }
        public BuildController BuildController { get; set; }
    }

    public class BuildServer
    {
        public TfsTeamProjectCollection TeamProjectCollection { get; set; }
    }

    public class BuildController
    {
        public BuildController()
        {
            Agents = new List<BuildAgent>();
        }

        public List<BuildAgent> Agents { get; private set; }
    }

    public class BuildAgent
    {
        public string Name { get; set; }
    }
}

namespace Microsoft.TeamFoundation.Client
{
    using System;
    using System.Linq;

    /// <summary>
    /// A team project collection, serving the services its host gave it.
    /// </summary>
    public class TfsTeamProjectCollection
    {
        private readonly object[] services;

        public TfsTeamProjectCollection(params object[] services)
        {
            this.services = services;
        }

        /// <summary>
        /// Returns the first service of that type, or null when there is none.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return services.FirstOrDefault(serviceType.IsInstanceOfType);
        }
    }
}
