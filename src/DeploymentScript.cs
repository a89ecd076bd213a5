/*
 * Describes one script to run on a named build agent: the executable's path and its arguments.
 * Each setter stores the value and then raises PropertyChanged with that property's name, so bound
 * views refresh.
 */
namespace VMWareLabWorkflowsDataContracts
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public class DeploymentScript : INotifyPropertyChanged
    {
        #region Private fields
        private string buildAgentName;
        private string pathToExecutable;
        private string arguments;
        #endregion

        public string BuildAgentName
        {
            get { return buildAgentName; }
            set
            {
                this.buildAgentName = value;
                // Raised even when the new value equals the old one, since no comparison is made.
                OnPropertyChanged("BuildAgentName");
            }
        }

        public string PathToExecutable
        {
            get { return pathToExecutable; }
            set
            {
                this.pathToExecutable = value;
                OnPropertyChanged("PathToExecutable");
            }
        }

        public string Arguments
        {
            get { return arguments; }
            set
            {
                this.arguments = value;
                OnPropertyChanged("Arguments");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // The delegate is copied first so that a handler removed between the check and the
            // call cannot cause a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
