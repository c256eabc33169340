/*
 * Alerts about flagged memberships for the given membership ids, customer ids and grand total. All
 * logic is handed to a MembershipFlagAlertPopupViewModel, which also receives this window. The
 * deactivate button calls the view model without closing the window here. The close button marks
 * the view model's IsDeactivateSuccess before closing.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Members;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace POSApp.DialogWindows.Members
{
    /// <summary>
    /// Interaction logic for MembershipFlagAlertPopup.xaml
    /// </summary>
    public partial class MembershipFlagAlertPopup : Window
    {
        public MembershipFlagAlertPopup(List<string> membershipsIds, List<string> customerIds, decimal GrandTotal)
        {
            InitializeComponent();
            ObjMembershipFlagAlertPopupViewModel = new MembershipFlagAlertPopupViewModel(this, membershipsIds,customerIds, GrandTotal);
            this.DataContext = ObjMembershipFlagAlertPopupViewModel;

        }
        MembershipFlagAlertPopupViewModel objMembershipFlagAlertPopupViewModel;
        public MembershipFlagAlertPopupViewModel ObjMembershipFlagAlertPopupViewModel { get; set; }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // IsDeactivateSuccess is set before Close, so it already reads true while the window
            // is closing.
            this.ObjMembershipFlagAlertPopupViewModel.IsDeactivateSuccess = true;
            this.Close();
        }
        private void DeactivateAllBtn_Click(object sender, RoutedEventArgs e)
        {

            this.ObjMembershipFlagAlertPopupViewModel.OnDeactivateFlag();
        }
    }
}
