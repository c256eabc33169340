/*
 * A window for credit book voucher distribution. The constructor builds the view model with this
 * window and the event aggregator, and starts a MagTek-style swipe handler whose swipe event is
 * wired to VoucherSwipeDetected. Use_Click looks up the typed voucher number in the
 * CreditBookHoldingAccount vouchers of the selected club. One match fills the view model and the
 * grid, no match shows an alert, and several matches stop the swipe handler and open a search
 * dialog. Input handlers limit text boxes to digits or decimals, and leaving an amount box
 * recalculates the total.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.Handler;
using POSApp.ViewModels;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using AlertManager = POSApp.Common.AlertManager;
using Xceed.Wpf.Toolkit.Primitives;
using System.Text.RegularExpressions;
using System.Windows.Controls.Primitives;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for CreditBookMultipleDistribution.xaml
    /// </summary>
    [Export]
    public partial class CreditBookMultipleDistributionWindow2 : Window, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The property carries [Import], but the constructor also assigns it from its own
        /// argument, so the view model is built with that instance.
        /// </summary>
        [Import] public IEventAggregator eventAggregator { get;  set; }
        public Handler.MTSCRAHandler mTSCRAHandler { get; set; }
        [Import]
        public CreditBookMultipleDistribution2ViewModel vm
        {
            get { return DataContext as CreditBookMultipleDistribution2ViewModel; }
            set { DataContext = value; }
        }
        public CreditBookMultipleDistributionWindow2(IEventAggregator eventaggregator)
        {
            eventAggregator = eventaggregator;
            InitializeComponent();
            vm = new CreditBookMultipleDistribution2ViewModel(this, eventAggregator);
            // The swipe handler stays active while the window is open. CloseCardSwipe is called
            // before the window closes and before the search dialog opens.
            mTSCRAHandler = new MTSCRAHandler();
            mTSCRAHandler.CardSwipeDetectedEventHandler += VoucherSwipeDetected;
            mTSCRAHandler.InitiateCardSwipe(true);
        }

        //close credit book window
        public void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // The null check allows closing even if the handler was cleared.
            if (mTSCRAHandler != null)
            {
                mTSCRAHandler.CloseCardSwipe();
            }
            Close();
        }
        private void OnlyNumbers(object sender, TextCompositionEventArgs e)
        {
            // Builds the text as it would read after the keystroke by inserting e.Text at the
            // caret, then rejects the keystroke unless the result is all digits. For example,
            // typing "a" into "12" gives "12a", which is blocked.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[0-9]+$"); //regex that matches disallowed text
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        private void NoofCart_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox amounttextbox = sender as TextBox;
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[0-9]+$"); //regex that matches disallowed text

            // On TextChanged the text has already changed, and Handled only stops routing. The one
            // correction made here is turning an empty box into "0".
            e.Handled = !regex.IsMatch(amounttextbox.Text);
            // Writing "0" raises TextChanged again. That second pass sees a non-empty value and
            // leaves it alone.
            if (string.IsNullOrEmpty(amounttextbox.Text)) amounttextbox.Text = "0";
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Allows digits with at most one decimal point after at least one digit. "12.", "12.5"
            // and "3" pass, while ".5" and "1.2.3" are blocked.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[0-9]+[.]{0,1}[0-9]*$"); //regex that matches disallowed text
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        public void OnImportsSatisfied()
        {
           
        }

        #region credit swipe data
        private void VoucherSwipeDetected(object sender, SwipeEventHandlerArguments e)
        {
            SwipeCardData newSwipeCardData = sender as SwipeCardData;
            // Takes the Track 2 text before the first '=', trims leading spaces and drops ';'
            // characters. For example, ";1234=5678?" gives "1234".
            var voucherNumber = newSwipeCardData.Track2.Split(new char[] { '=' })[0].TrimStart().Replace(";", "");
        }
        #endregion

        private void VoucherNo_SelectionChanged(object sender, RoutedEventArgs e)
        {

            TextBox amounttextbox = sender as TextBox;
            // Each voucher row's text box carries its Voucher in Tag, so edits go straight to that
            // voucher.
            Voucher voucher = (Voucher)((TextBox)sender).Tag;
            // A blank number switches the voucher to "Auto" numbering and clears both the box and
            // VoucherNumber. Any text marks it "Specified".
            if (string.IsNullOrWhiteSpace(amounttextbox.Text))
            {
                voucher.VoucherNumberType = "Auto";
                amounttextbox.Text = string.Empty;
                voucher.VoucherNumber = string.Empty;
            }
            else
            {
                voucher.VoucherNumberType = "Specified";
            }
        }
        private void voucherAmountTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox amounttextbox = sender as TextBox;
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[0-9]+[.]{0,1}[0-9]*$"); //regex that matches disallowed text
            e.Handled = !regex.IsMatch(amounttextbox.Text);
            if (string.IsNullOrEmpty(amounttextbox.Text)) amounttextbox.Text = "0";
        }
        private void voucherAmountTxt_LostFocus(object sender, RoutedEventArgs e)
        {

            // Leaving an amount box is what triggers the total to be recalculated from the
            // vouchers.
            vm.UpdateTotalAmount();
        }
        public bool IsBusy { get; private set; }
        /// <summary>
        /// The typed number is only checked for blank text before the lookup.
        /// </summary>
        private void Use_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(voucherNumber.Text))
            {
                MessageBox.Show("Please Enter Valid Voucher Number");
            }
            else
            {
                // Asks for the first page, with up to 10 records, of vouchers matching the number
                // in the selected club's CreditBookHoldingAccount.
                var req = new
                {
                    VoucherNumber = voucherNumber.Text,
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    AccountType = "CreditBookHoldingAccount",
                    PageNumber = 1,
                    PageSize = 10
                };
                IsBusy = true;
                POSDataAccess.GetCreditVoucherListData(req, (x) =>
                {
                    // IsBusy is cleared as soon as any response arrives, before the status is
                    // checked.
                    IsBusy = false;
                    // A 401 response ends the callback with no message to the user.
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                      
                        return;
                    }
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<CreditVoucherResponseBody>(x.Content);

                        // All grid and view model updates are sent to the UI dispatcher with
                        // BeginInvoke, because they touch WPF elements.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // A count of zero only shows the alert. Because the next test is a
                            // separate if, a zero count also falls through it and matches neither
                            // later branch.
                            if (result.Record.Count() == 0)
                            {
                                AlertManager.ShowAlert("Voucher Not found", "Error", 2000);
                            }
                            if (result.Record.Count() == 1)
                            {
                                vm.SelectedVoucher = result.Record.FirstOrDefault();
                                List<Voucher> SV = new List<Voucher>();
                                SV.Add(vm.SelectedVoucher);
                                // The grid is bound to a fresh one-element list holding only the
                                // chosen voucher.
                                VoucherdataGrid.ItemsSource = SV.ToList();
                                // A missing balance becomes 0 through GetValueOrDefault, so the
                                // deposit shows "0".
                                vm.HoldingAccountDeposit = (result.Record.FirstOrDefault()?.VoucherBalance).GetValueOrDefault().ToString();
                                vm.HoldingAccountVoucherNumber = result.Record.FirstOrDefault()?.VoucherNumber;
                            }
                            else if (result.Record.Count() > 1)
                            {
                                // The swipe handler is stopped before the search dialog opens.
                                if(mTSCRAHandler != null)
                                {
                                    mTSCRAHandler.CloseCardSwipe();
                                }
                                AlertManager.ShowAlert("Multiple Vouchers match criteria. Please select one.", "Information", 2000);
                                InitiateSearch(voucherNumber.Text);
                            }
                        }));

                    }
                    else
                    {
                        // Any status other than 200 or 401 shows this generic message.
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
        }

        private void Search_Click(object sender, RoutedEventArgs e)
        {
            if (mTSCRAHandler != null)
            {
                mTSCRAHandler.CloseCardSwipe();
            }
          InitiateSearch(voucherNumber.Text);
        }

        private void InitiateSearch(string aSearchString)
        {
            // The modal search is seeded with the current text of voucherNumber and limited to the
            // CreditBookHoldingAccount type.
            SearchVoucherByCustomerWindow voucherSearchWindow = new SearchVoucherByCustomerWindow(voucherNumber.Text, "CreditBookHoldingAccount");
            voucherSearchWindow.ShowDialog();
            if (voucherSearchWindow != null)
            {
                InitiateCardSwipe();

                // These run even when nothing was picked. In that case the voucher number box and
                // HoldingAccountVoucherNumber become null, and HoldingAccountDeposit becomes "0".
                voucherNumber.Text = voucherSearchWindow.SelectedVoucher?.VoucherNumber;
                vm.HoldingAccountVoucherNumber = voucherSearchWindow.SelectedVoucher?.VoucherNumber;
                vm.HoldingAccountDeposit = (voucherSearchWindow.SelectedVoucher?.VoucherBalance).GetValueOrDefault().ToString();
                // The selected voucher and the grid change only when the search returned a
                // voucher.
                if (voucherSearchWindow.SelectedVoucher != null)
                {
                    vm.SelectedVoucher = voucherSearchWindow.SelectedVoucher;
                    List<Voucher> SV = new List<Voucher>();
                    SV.Add(vm.SelectedVoucher);
                    VoucherdataGrid.ItemsSource = SV.ToList();
                }
            }
        }
        public void InitiateCardSwipe()
        {
        }
    }
}
