/*
 * Alert dialog for the given membership ids, customer ids and grand total, all passed to
 * CustomerFlagAlertPopupViewModel along with this window. Deactivation is left to the view model,
 * while closing records the result through IsDeactivateSuccess.
 */
using POSApp.ViewModels.Members;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;

namespace POSApp.DialogWindows.Members
{
    /// <summary>
    /// Interaction logic for CustomerFlagAlertPopup.xaml
    /// </summary>
    public partial class CustomerFlagAlertPopup : Window
    {
        public CustomerFlagAlertPopupViewModel ObjCustomerFlagAlertPopupViewModel
        {
            get;
            set;
        }
        public CustomerFlagAlertPopup(List<string> membershipsIds, List<string> customerIds,decimal GrandTotal)
        {
            InitializeComponent();
            ObjCustomerFlagAlertPopupViewModel = new CustomerFlagAlertPopupViewModel(this, membershipsIds, customerIds,GrandTotal);
            this.DataContext = ObjCustomerFlagAlertPopupViewModel;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // Sets IsDeactivateSuccess to true before the window closes, so code reading the view
            // model afterwards sees it set.
            ObjCustomerFlagAlertPopupViewModel.IsDeactivateSuccess = true;
            this.Close();
        }

        private void DeactivateAllBtn_Click(object sender, RoutedEventArgs e)
        {
            ObjCustomerFlagAlertPopupViewModel.OnDeactivateFlag();

        }      
    }
}
