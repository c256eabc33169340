/*
 * Shows a customer's membership history. It builds the view model from the customer id, gives it a
 * close callback and binds it as the data context.
 */
using POSApp.ViewModels.CRM;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Customers
{
    /// <summary>
    /// Interaction logic for MembershipHistoryPopup.xaml
    /// </summary>
    public partial class MembershipHistoryPopup : Window
    {
        public MembershipHistoryPopupViewModel ViewModel { get; }
        public MembershipHistoryPopup(long customerId)
        {
            InitializeComponent();
          
            ViewModel = new MembershipHistoryPopupViewModel(customerId);
            // The callback lets the view model close this window without holding a reference to
            // it.
            ViewModel.CloseAction = () => this.Close();
            this.DataContext = ViewModel ;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();   
        }
    }
}
