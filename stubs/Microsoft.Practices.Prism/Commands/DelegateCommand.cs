// Stand-in for Prism 4 (Microsoft.Practices.Prism): a command without a parameter that calls a delegate.
using System;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    /// <summary>
    /// Ignores the parameter WPF passes. Like Prism, Execute does not check CanExecute, and
    /// CanExecuteChanged is raised only by RaiseCanExecuteChanged.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action executeMethod;
        private readonly Func<bool> canExecuteMethod;

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            this.canExecuteMethod = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return canExecuteMethod == null || canExecuteMethod();
        }

        public void Execute(object parameter)
        {
            executeMethod();
        }

        /// <summary>Tells bound controls to ask CanExecute again.</summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
