/*
 * Code-behind for a WPF payment dialog window, whose constructor builds the content declared in
 * its XAML markup.
 */
using MahApps.Metro.Controls;
using System.Windows;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for FirstPayPaymentWindow.xaml
    /// </summary>
    public partial class FirstPayPaymentWindow : Window
    {
        public FirstPayPaymentWindow()
        {
            InitializeComponent();
        }

        private void FirstPayLoaded(object sender, RoutedEventArgs e)
        {
           
        }
    }
}
