// Stand-in for VMware's vSphere SDK client (VMware.Vim). The vSphere server is not rebuilt: the client
// serves the virtual machines of an in-memory inventory that its host fills per server name.
namespace VMware.Vim
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Net;

    public class VimClient
    {
        /// <summary>
        /// The virtual machines of each server, by the name the client connects to.
        /// </summary>
        public static readonly Dictionary<string, List<VirtualMachine>> Inventory = new Dictionary<string, List<VirtualMachine>>();

        private List<VirtualMachine> server;
        private bool loggedIn;

        /// <exception cref="WebException">No server of that name is in the inventory.</exception>
        public void Connect(string serviceUrl)
        {
            if (serviceUrl == null || !Inventory.TryGetValue(serviceUrl, out server))
            {
                throw new WebException("Unable to connect to the remote server " + serviceUrl, WebExceptionStatus.ConnectFailure);
            }
        }

        public void Login(string username, string password)
        {
            if (server == null)
            {
                throw new InvalidOperationException("Connect to a server before logging in.");
            }
            loggedIn = true;
        }

        public void Logout()
        {
            loggedIn = false;
        }

        /// <summary>
        /// Returns the server's entities of the given type; the inventory is flat, so the begin
        /// entity, filter and properties narrow nothing.
        /// </summary>
        public IList<object> FindEntityViews(Type viewType, object beginEntity, NameValueCollection filter, string[] properties)
        {
            if (!loggedIn)
            {
                throw new InvalidOperationException("Log in before searching the server.");
            }
            return server.Where(viewType.IsInstanceOfType).Cast<object>().ToList();
        }
    }

    public class VirtualMachine
    {
        public string Name { get; set; }
        public VirtualMachineSnapshotInfo Snapshot { get; set; }
    }

    public class VirtualMachineSnapshotInfo
    {
        public VirtualMachineSnapshotTree[] RootSnapshotList { get; set; }
    }

    public class VirtualMachineSnapshotTree
    {
        public string Name { get; set; }
        public VirtualMachineSnapshotTree[] ChildSnapshotList { get; set; }
    }
}
