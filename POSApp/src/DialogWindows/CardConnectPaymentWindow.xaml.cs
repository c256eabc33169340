/*
 * A window that only loads its XAML. Its Loaded handler, CardConnectLoaded, has an empty body.
 */
using System.ComponentModel.Composition;
using System.Windows;


namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for CardConnectPaymentWindow.xaml
    /// </summary>
    public partial class CardConnectPaymentWindow : Window
    {
        public CardConnectPaymentWindow()
        {
            InitializeComponent();
        }

        private void CardConnectLoaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
