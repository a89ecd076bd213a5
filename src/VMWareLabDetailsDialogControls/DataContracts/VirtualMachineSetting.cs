/*
 * Holds one virtual machine's name, its snapshot names and the chosen snapshot. Each setter stores
 * the value and then raises PropertyChanged with the property's name. ItemObservableCollection
 * subscribes to that event when the item is inserted and passes it on as ItemPropertyChanged.
 */
namespace VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.DataContracts
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// A virtual machine on the environment page, with its snapshots and the one picked. Every setter
    /// raises PropertyChanged, so a snapshot picked on the page rewrites the saved parameters.
    /// </summary>
    public class VirtualMachineSetting : INotifyPropertyChanged
    {
        #region Private fields
        private string virtualMachineName;
        private List<string> snapshotNames;
        private string selectedSnapshotName;
        #endregion

        public string VirtualMachineName
        {
            get { return virtualMachineName; }
            set
            {
                this.virtualMachineName = value;
                OnPropertyChanged("VirtualMachineName");
            }
        }

        public List<string> SnapshotNames
        {
            get { return snapshotNames; }
            // Only assigning a new list raises the event. Adding to or removing from the held list
            // does not, because List<string> sends no notice.
            set
            {
                this.snapshotNames = value;
                OnPropertyChanged("SnapshotNames");
            }
        }

        public string SelectedSnapshotName
        {
            get { return selectedSnapshotName; }
            // The event is raised even when the same name is set again.
            set
            {
                this.selectedSnapshotName = value;
                OnPropertyChanged("SelectedSnapshotName");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // The handler is read into a local so that an unsubscribe between the null check and
            // the call cannot make it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
