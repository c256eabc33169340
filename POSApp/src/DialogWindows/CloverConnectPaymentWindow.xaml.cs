/*
 * Creates the window from its XAML markup and adds no behavior in code.
 */
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for CloverConnectPaymentWindow.xaml
    /// </summary>
    public partial class CloverConnectPaymentWindow : Window
    {
        public CloverConnectPaymentWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

    }
}
