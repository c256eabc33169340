// Stand-in for MahApps.Metro's MetroWindow: a plain WPF Window whose title bar can be hidden.
using System.Windows;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// The application's shell and some dialogs derive from this. ShowTitleBar switches the
    /// window between a normal border with a title bar and no window chrome at all.
    /// </summary>
    public class MetroWindow : Window
    {
        public static readonly DependencyProperty ShowTitleBarProperty = DependencyProperty.Register(
            nameof(ShowTitleBar), typeof(bool), typeof(MetroWindow),
            new PropertyMetadata(true, OnShowTitleBarChanged));

        public bool ShowTitleBar
        {
            get { return (bool)GetValue(ShowTitleBarProperty); }
            set { SetValue(ShowTitleBarProperty, value); }
        }

        private static void OnShowTitleBarChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = (MetroWindow)d;
            window.WindowStyle = (bool)e.NewValue ? WindowStyle.SingleBorderWindow : WindowStyle.None;
        }
    }
}
