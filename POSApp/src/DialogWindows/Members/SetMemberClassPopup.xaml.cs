/*
 * Code-behind for a MEF-exported window that edits a customer class type's effective and expired
 * dates. The viewModel property is just the window's DataContext, cast to
 * SetMemberClassPopupModel. The cancel-membership checkbox is locked checked when the class type
 * already has an expiry date. The main button's handler uses the checkbox's enabled state to
 * decide whether to force IsCloseWin, then calls EditEffectiveDateAndExpiredDate and closes only
 * if IsCloseWin is true. IsAssigned tells the caller whether the window was dismissed through the
 * close button.
 */
using POSApp.ViewModels.Members;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using POSApp.Data.DataModels;

namespace POSApp.DialogWindows.Members
{
    /// <summary>
    /// Interaction logic for SetMemberClassPopup.xaml
    /// </summary>
    [Export]
    public partial class SetMemberClassPopup : Window
    {
        // Export this viewModel object to CompositionContainer
        // The 'Import' will share the same exported instance
        [Import]
        public SetMemberClassPopupModel viewModel
        {
            get
            {
                return this.DataContext as SetMemberClassPopupModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        /// <summary>
        /// Stays true unless the close button is used, so a caller can tell that dismissal apart
        /// from the save path.
        /// </summary>
        public bool IsAssigned = true;
        public SetMemberClassPopup(CustomerClassTypeModel customerClassType, DateTime currentClubDate, DateTime? CancelMembershipDate)
        {
            InitializeComponent();
            this.viewModel = new SetMemberClassPopupModel(customerClassType, currentClubDate, CancelMembershipDate);
            // An existing expiry date forces the cancel option on and locks it, which also sends
            // the button handler down its forced-close branch.
            if (customerClassType.ExpiredDate != null)
            {
                chkCancelMembership.IsChecked = true;
                chkCancelMembership.IsEnabled = false;
            }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            IsAssigned = false;
            this.Close();
        }

        private void AddMembershipPaymentBtn_Click(object sender, RoutedEventArgs e)
        {
            // While the checkbox is still enabled, a click just locks it, and closing depends on
            // IsCloseWin after the edit call. Once it is locked, whether by an expiry date or by
            // an earlier click, the cancel flag is cleared and IsCloseWin is forced true, so the
            // window closes after the edit.
            if (chkCancelMembership.IsEnabled)
            {
                chkCancelMembership.IsEnabled = false;
            }
            else
            {
                viewModel.IsCancelMembership = false;
                viewModel.IsCloseWin = true;
            }

            viewModel.EditEffectiveDateAndExpiredDate();

            if (viewModel.IsCloseWin)
                this.Close();
        }

        private void CancelMembership_Checked(object sender, RoutedEventArgs e)
        {
            // Copies the checkbox state into the view model's cancel flag.
            if ((sender as CheckBox).IsChecked.Value)
                viewModel.IsCancelMembership = true;
            else
                viewModel.IsCancelMembership = false;
        }

        private void ChkGenerateLedger_Checked(object sender, RoutedEventArgs e)
        {
            // Copies the checkbox state into the view model's ledger flag.
            if ((sender as CheckBox).IsChecked.Value)
                viewModel.ShouldGenerateLedger = true;
            else
                viewModel.ShouldGenerateLedger = false;
        }
    }
}
