/*
 * Lets the user choose virtual machines, and a snapshot for each, and writes the choices into the
 * shared wizard data as EnvironmentParameter entries. The constructor makes sure the environment
 * details exist and rebuilds the selected list from the stored parameters. Connecting logs into
 * the vSphere server given by ServerName, UserName and Password. It lists each virtual machine
 * with its snapshot tree flattened into names, and sorts each machine into the selected list if a
 * stored parameter names it, or into the available list otherwise. Add and remove move rows
 * between the two lists. Any change to the selected list or its items rewrites
 * EnvironmentParameters from it, in order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using VMware.Vim;
using VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.Commands;
using VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.DataContracts;

namespace VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.ViewModel
{
    public class EnvironmentDetailsViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This is the same object held by the shared wizard data, so edits to its
        /// EnvironmentParameters go straight into the workflow details.
        /// </summary>
        private VMWareLabEnvironmentDetails _vmWareLabEnvironmentDetails;
        public VMWareLabEnvironmentDetails VmWareLabEnvironmentDetails
        {
            get { return _vmWareLabEnvironmentDetails; }
            set { _vmWareLabEnvironmentDetails = value; }
        }

        /// <summary>
        /// Filled only by connecting. It is a plain collection, so edits to its rows update
        /// nothing.
        /// </summary>
        private ObservableCollection<VirtualMachineSetting> _availableVirtualMachines;
        public ObservableCollection<VirtualMachineSetting> AvailableVirtualMachines
        {
            get { return _availableVirtualMachines; }
            set { _availableVirtualMachines = value; }
        }

        /// <summary>
        /// An ItemObservableCollection, so changing a row's snapshot also fires
        /// ItemPropertyChanged, and that change reaches EnvironmentParameters.
        /// </summary>
        private ItemObservableCollection<VirtualMachineSetting> _selectedVirtualMachines;
        public ItemObservableCollection<VirtualMachineSetting> SelectedVirtualMachines
        {
            get { return _selectedVirtualMachines; }
            set { _selectedVirtualMachines = value; }
        }

        /// <summary>
        /// The current row in each list, read by the add and remove commands. These setters raise
        /// no PropertyChanged.
        /// </summary>
        private VirtualMachineSetting _currentVmAvailable;
        public VirtualMachineSetting CurrentVmAvailable
        {
            get { return _currentVmAvailable; }
            set { _currentVmAvailable = value; }
        }

        private VirtualMachineSetting _currentVmSelected;
        public VirtualMachineSetting CurrentVmSelected
        {
            get { return _currentVmSelected; }
            set { _currentVmSelected = value; }
        }

        /// <summary>
        /// IsConnected and ConnectionStatus raise notifications so the view can show the connection
        /// state. Outside the constructor they are set only in GetVirtualMachines.
        /// </summary>
        private bool isConnected;
        public bool IsConnected
        {
            get
            {
                return this.isConnected;
            }
            set
            {
                this.isConnected = value;
                this.OnPropertyChanged("IsConnected");
            }
        }

        private string connectionStatus;
        public string ConnectionStatus
        {
            get
            {
                return this.connectionStatus;
            }
            set
            {
                this.connectionStatus = value;
                this.OnPropertyChanged("ConnectionStatus");
            }
        }

        public EnvironmentDetailsViewModel()
        {
            try
            {
                if (VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.EnvironmentDetails == null)
                {
                    VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.EnvironmentDetails =
                        new VMWareLabEnvironmentDetails();
                }

                VmWareLabEnvironmentDetails = VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.EnvironmentDetails;
                AvailableVirtualMachines = new ObservableCollection<VirtualMachineSetting>();
                SelectedVirtualMachines = new ItemObservableCollection<VirtualMachineSetting>();

                // Runs before the handlers are attached, so loading the stored rows does not
                // rewrite EnvironmentParameters.
                GetSelectedvirtualMachines();

                SelectedVirtualMachines.CollectionChanged += SelectedVirtualMachinesChanged;
                SelectedVirtualMachines.ItemPropertyChanged += SelectedVirtualMachinesItemChanged;
                // Assigned to the fields rather than the properties, so no PropertyChanged is
                // raised during construction.
                isConnected = false;
                connectionStatus = "Not connected";
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Error initializing environment details!", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Each stored parameter becomes a selected row whose only snapshot choice is the stored
        /// name. For example, a parameter with VirtualMachineName "Web01" and SnapshotName "Clean"
        /// gives row "Web01" with SnapshotNames ["Clean"]. The full snapshot list appears only
        /// after connecting.
        /// </summary>
        private void GetSelectedvirtualMachines()
        {
            if (VmWareLabEnvironmentDetails.EnvironmentParameters == null)
            {
                return;
            }

            foreach (var envParam in VmWareLabEnvironmentDetails.EnvironmentParameters)
            {
                var virtualMachine = new VirtualMachineSetting()
                {
                    SnapshotNames = new List<string>(){envParam.SnapshotName},
                    SelectedSnapshotName = envParam.SnapshotName,
                    VirtualMachineName = envParam.VirtualMachineName
                };
                SelectedVirtualMachines.Add(virtualMachine);
            }
        }

        private void GetVirtualMachines()
        {
            try
            {
                // Assemblies the vSphere SDK cannot find are resolved from this assembly's folder.
                // The handler is removed first, so repeated connects keep only one.
                AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomainAssemblyResolve;
                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomainAssemblyResolve;

                AvailableVirtualMachines.Clear();

                // Detached before clearing the selected list because the sorting loop below reads
                // EnvironmentParameters. With the handlers attached, Clear would call
                // UpdateEnvironmentParameters, which would empty the stored parameters, and no
                // machine would then be sorted into the selected list.
                SelectedVirtualMachines.CollectionChanged -= SelectedVirtualMachinesChanged;
                SelectedVirtualMachines.ItemPropertyChanged -= SelectedVirtualMachinesItemChanged;
                SelectedVirtualMachines.Clear();
                
                var vimClient = new VimClient();
                vimClient.Connect(VmWareLabEnvironmentDetails.ServerName);
                vimClient.Login(VmWareLabEnvironmentDetails.UserName, VmWareLabEnvironmentDetails.Password);

                // Each returned VirtualMachine view becomes one row. Its snapshot names are
                // gathered only when it has a snapshot tree.
                foreach (VirtualMachine vm in vimClient.FindEntityViews(typeof(VirtualMachine), null, null, null))
                {
                    var virtualMachine = new VirtualMachineSetting()
                    {
                        VirtualMachineName = vm.Name,
                        SnapshotNames = new List<string>()
                    };
                    if (vm.Snapshot != null)
                    {
                        FindSnapshotNames(vm.Snapshot.RootSnapshotList, virtualMachine.SnapshotNames);
                    }

                    // A machine named by a stored parameter keeps that parameter's snapshot name,
                    // using the first match if names repeat. A stored machine that the server no
                    // longer returns appears in neither list, but its parameter stays stored until
                    // the selected list next changes.
                    if (VmWareLabEnvironmentDetails.EnvironmentParameters != null && VmWareLabEnvironmentDetails.EnvironmentParameters.Any(x => x.VirtualMachineName == vm.Name))
                    {
                        virtualMachine.SelectedSnapshotName = VmWareLabEnvironmentDetails.EnvironmentParameters.FirstOrDefault(x => x.VirtualMachineName == vm.Name).SnapshotName;
                        SelectedVirtualMachines.Add(virtualMachine);
                    }
                    else
                    {
                        AvailableVirtualMachines.Add(virtualMachine);
                    }
                }
                vimClient.Logout();
                // Reattached only after the refill, so connecting by itself leaves
                // EnvironmentParameters unchanged.
                SelectedVirtualMachines.CollectionChanged += SelectedVirtualMachinesChanged;
                SelectedVirtualMachines.ItemPropertyChanged += SelectedVirtualMachinesItemChanged;

                IsConnected = true;
                ConnectionStatus = "Connected";
            }
            catch (NullReferenceException)
            {
                IsConnected = false;
                ConnectionStatus = "Not connected";
                SelectedVirtualMachines.CollectionChanged += SelectedVirtualMachinesChanged;
                SelectedVirtualMachines.ItemPropertyChanged += SelectedVirtualMachinesItemChanged;
                MessageBox.Show("Could not get virtual machines.\nIf you try to connect to a VMWare Workstation, please make sure the virtual machines are shared.", "Error getting virtual machines!", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception exception)
            {
                IsConnected = false;
                ConnectionStatus = "Not connected";
                SelectedVirtualMachines.CollectionChanged += SelectedVirtualMachinesChanged;
                SelectedVirtualMachines.ItemPropertyChanged += SelectedVirtualMachinesItemChanged;
                MessageBox.Show(exception.Message, "Error getting virtual machines!", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Loads a requested assembly from this assembly's folder, using the simple name plus
        /// ".dll". Any failure returns null, so the runtime goes on with its normal lookup failure.
        /// </summary>
        private static Assembly CurrentDomainAssemblyResolve(object sender, ResolveEventArgs args)
        {
            try
            {
                // CodeBase is a URI, so its directory part is turned back into a local path below.
                var path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                // Unescape escaped UTF-8 filenames
                if (path != null)
                {
                    path = new Uri(path).LocalPath;
                }

                // Split the full name (e.g. "System.Xml, Version=1.0.5000.0, Culture=Neutral, PublicKeyToken=b77a5c561934e089") by comma and take the first token ("System.Xml").
                var binFile = args.Name.Split(',')[0];
                // Append ".dll" to the name we got from the assembly full name so we can get the complete filename.
                var fullPath = System.IO.Path.Combine(path, binFile + ".dll");

                // Try to load the assembly.
                return Assembly.LoadFrom(fullPath);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Walks the snapshot tree depth first, adding each snapshot before its children. A root A
        /// with children B (which has child C) and D gives A, B, C, D. Repeated names are kept.
        /// </summary>
        private void FindSnapshotNames(VirtualMachineSnapshotTree[] root, List<string> snapshotNames)
        {
            foreach ( var node in root)
            {
                snapshotNames.Add(node.Name);

                if (node.ChildSnapshotList != null)
                {
                    FindSnapshotNames(node.ChildSnapshotList, snapshotNames);
                }
            }
        }

        /// <summary>
        /// Clears and refills the existing parameter list in place when there is one, and creates a
        /// list otherwise. The result is one parameter per selected row, in list order, carrying
        /// the row's SelectedSnapshotName.
        /// </summary>
        private void UpdateEnvironmentParameters()
        {
            if (SelectedVirtualMachines != null)
            {
                if (VmWareLabEnvironmentDetails.EnvironmentParameters == null)
                {
                    VmWareLabEnvironmentDetails.EnvironmentParameters = new List<EnvironmentParameter>();
                }
                else
                {
                    VmWareLabEnvironmentDetails.EnvironmentParameters.Clear();
                }
                foreach (var envParam in SelectedVirtualMachines.Select(selectedVirtualMachine => new EnvironmentParameter()
                {
                    VirtualMachineName = selectedVirtualMachine.VirtualMachineName,
                    SnapshotName = selectedVirtualMachine.SelectedSnapshotName
                }))
                {
                    VmWareLabEnvironmentDetails.EnvironmentParameters.Add(envParam);
                }
            }
        }

        private void SelectedVirtualMachinesChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateEnvironmentParameters();
        }

        private void SelectedVirtualMachinesItemChanged(object sender, ItemPropertyChangedEventArgs<VirtualMachineSetting> e)
        {
            UpdateEnvironmentParameters();
        }

        private void ConnectToVirtualMachineExecute()
        {
            GetVirtualMachines();
        }

        private bool CanConnectToVirtualMachineExecute()
        {
            return true;
        }
        /// <summary>
        /// Each read builds a new RelayCommand. Connecting is always enabled, so repeated connects
        /// refetch and re-sort both lists.
        /// </summary>
        public ICommand ConnectToVirtualMachine
        {
            get
            {
                return new RelayCommand(ConnectToVirtualMachineExecute, CanConnectToVirtualMachineExecute);
            }
        }

        /// <summary>
        /// Defaults the snapshot to the first flattened name, the first root snapshot, or null when
        /// the machine has none. The Add fires CollectionChanged, so the parameters are rewritten
        /// with this name at once.
        /// </summary>
        private void AddEnvironmentExecute()
        {
            if (CurrentVmAvailable != null)
            {
                CurrentVmAvailable.SelectedSnapshotName = CurrentVmAvailable.SnapshotNames.FirstOrDefault();
                SelectedVirtualMachines.Add(CurrentVmAvailable);
                AvailableVirtualMachines.Remove(CurrentVmAvailable);
            }
        }

        private bool CanAddEnvironmentExecute()
        {
            return CurrentVmAvailable != null;
        }
        public ICommand AddEnvironment
        {
            get
            {
                return new RelayCommand(AddEnvironmentExecute, CanAddEnvironmentExecute);
            }
        }

        /// <summary>
        /// The returned row keeps its SelectedSnapshotName. The Remove fires CollectionChanged,
        /// which drops the row from EnvironmentParameters.
        /// </summary>
        private void RemoveEnvironmentExecute()
        {
            if (CurrentVmSelected != null)
            {
                AvailableVirtualMachines.Add(CurrentVmSelected);
                SelectedVirtualMachines.Remove(CurrentVmSelected);
            }
        }

        private bool CanRemoveEnvironmentExecute()
        {
            return CurrentVmSelected != null;
        }
        public ICommand RemoveEnvironment
        {
            get
            {
                return new RelayCommand(RemoveEnvironmentExecute, CanRemoveEnvironmentExecute);
            }
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

    }
}
