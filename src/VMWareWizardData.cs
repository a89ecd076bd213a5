/*
 * Holds wizard state in one shared instance: the workflow details, build definition and service
 * provider are plain properties, and only CurrentControlName raises PropertyChanged so bound views
 * can react.
 */
using System;
using Microsoft.Win32;
using System.Windows;
using System.ComponentModel;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.TestManagement.Client;
using Microsoft.TeamFoundation.Build.Client;


namespace VMWareLabWorkflowsDataContracts
{
    public class VMWareWizardData : INotifyPropertyChanged
    {
        private string currentControlName;
        
        /// <summary>
        /// Returns the instance created by the static field initializer, so every caller gets the
        /// same object, and it is never null.
        /// </summary>
        public static VMWareWizardData VMWareWizzardDataInstance
        {
            get
            {
                return _instance;
            }
        }

        public VMWareLabWorkflowDetails VMWareLabWorkflowDetails { get; set; }
        public IBuildDefinition BuildDefinition { get; set; }
        public IServiceProvider ServiceProvider { get; set; }

        public string CurrentControlName
        {
            get
            {
                return currentControlName;
            }
            set
            {
                currentControlName = value;
                // Raised after the assignment so handlers read the new value; it fires even when
                // the value is unchanged.
                OnPropertyChanged("CurrentControlName");
            }
        }
        
        /// <summary>
        /// Protected so outside code cannot create a second instance, while subclasses can still be
        /// built.
        /// </summary>
        protected VMWareWizardData() { }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copying to a local keeps the null check and the call on the same delegate if a
            // handler unsubscribes in between.
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        private static readonly VMWareWizardData _instance = new VMWareWizardData();

    }

}
