using System.Windows;
using System.Windows.Input;

namespace POSApp.Behaviours
{
    /// <summary>
    /// Runs a command when the element is loaded: a view sets ViewLoaded.Command to its view
    /// model's ViewLoadedCommand, so the screen loads its data when it is shown.
    /// </summary>
    public static class ViewLoaded
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached(
            "Command", typeof(ICommand), typeof(ViewLoaded), new PropertyMetadata(null, OnCommandChanged));

        public static ICommand GetCommand(DependencyObject element)
        {
            return (ICommand)element.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject element, ICommand value)
        {
            element.SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Handed to the command when the view loads: a center view names here the section its
        /// view model's ViewLoadedCommand opens first.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.RegisterAttached(
            "CommandParameter", typeof(object), typeof(ViewLoaded), new PropertyMetadata(null));

        public static object GetCommandParameter(DependencyObject element)
        {
            return element.GetValue(CommandParameterProperty);
        }

        public static void SetCommandParameter(DependencyObject element, object value)
        {
            element.SetValue(CommandParameterProperty, value);
        }

        private static void OnCommandChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            if (element is FrameworkElement view && e.OldValue == null)
            {
                view.Loaded += (sender, args) =>
                {
                    ICommand command = GetCommand(view);
                    object parameter = GetCommandParameter(view);
                    if (command != null && command.CanExecute(parameter))
                        command.Execute(parameter);
                };
            }
        }
    }
}
