namespace VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.Commands
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// A command that runs an action when its condition holds. WPF asks the condition again whenever
    /// CommandManager suggests it, so buttons follow the selection.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute();
        }

        public void Execute(object parameter)
        {
            execute();
        }
    }
}
