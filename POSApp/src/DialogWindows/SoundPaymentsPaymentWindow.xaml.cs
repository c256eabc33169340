/*
 * Shows the payment window defined in its XAML. The code only initializes the components, and its
 * Loaded handler runs no logic.
 */
namespace POSApp.DialogWindows
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for SoundPaymentsPaymentWindow.xaml
    /// </summary>
    public partial class SoundPaymentsPaymentWindow : Window
    {
        public SoundPaymentsPaymentWindow()
        {
            this.InitializeComponent();
        }

        private void SoundPaymentsLoaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
