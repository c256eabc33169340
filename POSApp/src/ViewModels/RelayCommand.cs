/*
 * Adapts a delegate to WPF's ICommand. The parameterless constructor wraps its action in a lambda
 * that ignores the parameter, so Execute has a single path, and CanExecute reports true for any
 * parameter.
 */
using System;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    /// <summary>
    /// A command that runs an action, with or without the command parameter.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;

        public RelayCommand(Action execute) : this(parameter => execute())
        {
        }

        public RelayCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            // The handlers are forwarded to CommandManager.RequerySuggested, so WPF's own requery
            // triggers reach them without this class raising the event.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
