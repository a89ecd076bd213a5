/*
 * Edits the deployment-script list held in the shared wizard data as rows in a grid. The
 * constructor makes sure the shared workflow details hold a DeploymentDetails, parses its stored
 * "agent#path#arguments" strings into DeploymentScript rows, and lists the build controller's
 * agent names. Change handlers are attached only after loading. From then on any add, remove, move
 * or edit of a row rebuilds DeploymentDetails.Scripts from the whole collection, in display order.
 * The exposed commands add, remove and reorder rows relative to SelectedDeploymentScript.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.TeamFoundation.Lab.Workflow.Activities;
using VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.Commands;
using VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.DataContracts;

namespace VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.ViewModel
{
    public class DeploymentDetailsViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private ItemObservableCollection<DeploymentScript> _deploymentScripts;
        public ItemObservableCollection<DeploymentScript> DeploymentScripts
        {
            get { return _deploymentScripts; }
            set { _deploymentScripts = value; }
        }

        private ObservableCollection<string> _buildAgents;
        public ObservableCollection<string> BuildAgents
        {
            get { return _buildAgents; }
            set { _buildAgents = value; }
        }

        /// <summary>
        /// This is the same object held by the shared wizard data, so assigning its Scripts writes
        /// straight into the workflow details.
        /// </summary>
        private DeploymentDetails _deploymentDetails;
        public DeploymentDetails DeploymentDetails
        {
            get { return _deploymentDetails; }
            set { _deploymentDetails = value; }
        }

        /// <summary>
        /// Raises PropertyChanged so a bound grid selection follows when MoveGridRow selects the
        /// moved row again.
        /// </summary>
        private DeploymentScript _selectedDeploymentScript;
        public DeploymentScript SelectedDeploymentScript
        {
            get { return _selectedDeploymentScript; }
            set
            {
                _selectedDeploymentScript = value;
                this.OnPropertyChanged("SelectedDeploymentScript");
            }
        }

        public DeploymentDetailsViewModel()
        {
            // Any exception while loading is shown in a message box. Fields set before the failing
            // step stay set, and later steps, including attaching the change handlers, are
            // skipped.
            try
            {
                // Creating an empty DeploymentDetails here lets the rest of the class read
                // DeploymentDetails without a null check.
                if (VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.DeploymentDetails == null)
                {
                    VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.DeploymentDetails =
                        new DeploymentDetails();
                }

                DeploymentDetails = VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.DeploymentDetails;
                DeploymentScripts = new ItemObservableCollection<DeploymentScript>();

                GetBuildAgents();
                GetDeploymentScripts();

                // Attached after GetDeploymentScripts, so adding the loaded rows does not call
                // UpdateScripts.
                DeploymentScripts.CollectionChanged += OnDeploymentCollectionChanged;
                DeploymentScripts.ItemPropertyChanged += OnDeploymentItemChanged;
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Error initializing deployment details!", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Fills BuildAgents with the agent names of the build definition's controller, in the
        /// order the controller returns them. AddScriptExecute uses the first one as the default
        /// for new rows.
        /// </summary>
        private void GetBuildAgents()
        {
            BuildAgents = new ObservableCollection<string>();

            foreach (var agent in VMWareWizardData.VMWareWizzardDataInstance.BuildDefinition.BuildController.Agents)
            {
                BuildAgents.Add(agent.Name);
            }
        }

        /// <summary>
        /// This handler and OnDeploymentItemChanged both rebuild the whole stored list rather than
        /// patching one entry, so the stored order follows the grid order after every change.
        /// </summary>
        void OnDeploymentCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateScripts();
        }

        private void OnDeploymentItemChanged(object sender, ItemPropertyChangedEventArgs<DeploymentScript> e)
        {
            UpdateScripts();
        }

        private void GetDeploymentScripts()
        {
            if (DeploymentDetails.Scripts == null)
            {
                return;
            }

            foreach (var strScript in DeploymentDetails.Scripts)
            {
                // A stored entry splits into up to three parts: "Agent1#C:\run.cmd#-x" gives agent
                // "Agent1", path "C:\run.cmd" and arguments "-x". Missing parts stay unset, and a
                // "#" inside the arguments stays part of them.
                var split = strScript.Split(new[] { '#' }, 3);
                if (split.Any())
                {
                    var script = new DeploymentScript();
                    script.BuildAgentName = split[0].Trim();
                    if (split.Count() > 1)
                    {
                        script.PathToExecutable = split[1].Trim();
                    }
                    if (split.Count() > 2)
                    {
                        script.Arguments = split[2].Trim();
                    }

                    DeploymentScripts.Add(script);
                }
            }
        }

        /// <summary>
        /// Joins each row back into "agent#path#arguments". A null part becomes empty: agent "A1",
        /// path "run.cmd" and no arguments give "A1#run.cmd#". The stored list is replaced with a
        /// new StringList rather than edited in place.
        /// </summary>
        private void UpdateScripts()
        {
            var newScripts = new Microsoft.TeamFoundation.Build.Workflow.Activities.StringList();
            newScripts.AddRange(
                from DeploymentScript ds in this.DeploymentScripts
                select string.Format("{0}#{1}#{2}", ds.BuildAgentName, ds.PathToExecutable, ds.Arguments));

            DeploymentDetails.Scripts = newScripts;
        }

        private enum MoveDirection
        {
            Up,
            Down
        }

        /// <summary>
        /// Moves the selected row one place by removing it and inserting it again. With three rows
        /// and the second selected, Up gives target index 0, so the row becomes first. A target
        /// below 0 or past the last index leaves the list untouched. Remove and Insert each fire
        /// CollectionChanged, so the stored scripts are rebuilt twice per move.
        /// </summary>
        private void MoveGridRow(MoveDirection direction)
        {
            var selectedDeployScript = this.SelectedDeploymentScript;
            if (selectedDeployScript != null)
            {
                var selectedIndex = this.DeploymentScripts.IndexOf(selectedDeployScript);
                if (direction == MoveDirection.Up)
                {
                    selectedIndex -= 1;
                }
                else
                {
                    selectedIndex += 1;
                }

                if (selectedIndex < 0 || selectedIndex > this.DeploymentScripts.Count() - 1)
                {
                    return;
                }
                this.DeploymentScripts.Remove(selectedDeployScript);
                this.DeploymentScripts.Insert(selectedIndex, selectedDeployScript);
                // Selects the moved row again after the remove and insert.
                this.SelectedDeploymentScript = selectedDeployScript;
            }
        }

        /// <summary>
        /// A new row gets the first build agent, or an empty name when there are none, plus
        /// placeholder path and arguments. The Add fires CollectionChanged, so the row is stored at
        /// once.
        /// </summary>
        private void AddScriptExecute()
        {
            var buildAgent = string.Empty;
            if (BuildAgents != null && BuildAgents.Count > 0)
            {
                buildAgent = BuildAgents.FirstOrDefault();
            }

            this.DeploymentScripts.Add(new DeploymentScript()
            {
                BuildAgentName = buildAgent,
                PathToExecutable = "NewPath",
                Arguments = "NewArgument"
            });
        }

        private bool CanAddScriptExecute()
        {
            return true;
        }
        /// <summary>
        /// Each read builds a new RelayCommand. The can-execute checks of these commands read
        /// SelectedDeploymentScript at the moment they are queried.
        /// </summary>
        public ICommand AddScript
        {
            get
            {
                return new RelayCommand(AddScriptExecute, CanAddScriptExecute);
            }
        }

        private void RemoveScriptExecute()
        {
            this.DeploymentScripts.Remove(SelectedDeploymentScript);
        }

        private bool CanRemoveScriptExecute()
        {
            return SelectedDeploymentScript != null;
        }
        public ICommand RemoveScript
        {
            get
            {
                return new RelayCommand(RemoveScriptExecute, CanRemoveScriptExecute);
            }
        }

        private void MoveScriptUpExecute()
        {
            MoveGridRow(MoveDirection.Up);
        }

        private bool CanMoveScriptUpExecute()
        {
            return SelectedDeploymentScript != null;
        }
        public ICommand MoveScriptUp
        {
            get
            {
                return new RelayCommand(MoveScriptUpExecute, CanMoveScriptUpExecute);
            }
        }

        private void MoveScriptDownExecute()
        {
            MoveGridRow(MoveDirection.Down);
        }

        private bool CanMoveScriptDownExecute()
        {
            return SelectedDeploymentScript != null;
        }
        public ICommand MoveScriptDown
        {
            get
            {
                return new RelayCommand(MoveScriptDownExecute, CanMoveScriptDownExecute);
            }
        }

        /// <summary>
        /// Copies the handler to a local first, so a subscriber leaving between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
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
