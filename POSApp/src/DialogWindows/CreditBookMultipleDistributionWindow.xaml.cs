/*
 * Lets the user choose a credit-book holding-account voucher, either by typing its number and
 * pressing Use or by picking one in a search dialog. The constructor makes the view model the
 * DataContext and starts card-swipe reading, and both Close and Search stop that reading first.
 * Use sends the typed number and the club id to POSDataAccess and handles the reply on the UI
 * dispatcher. No match shows an alert. One match fills the grid and the view model's
 * holding-account number and deposit. Several matches open the search dialog. The text handlers
 * keep the count and amount fields numeric.
 */
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.Handler;
using POSApp.ViewModels;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using POSApp.Common;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace POSApp.DialogWindows
{
    [Export]
    public partial class CreditBookMultipleDistributionWindow : Window, IPartImportsSatisfiedNotification
    {
        [Import]
        public IEventAggregator eventAggregator { get; set; }

        public MTSCRAHandler mTSCRAHandler { get; set; }

        /// <summary>
        /// The view model lives in DataContext, so XAML bindings and this property share one
        /// object; the getter returns null if DataContext holds another type.
        /// </summary>
        [Import]
        public CreditBookMultipleDistributionViewModel vm
        {
            get { return DataContext as CreditBookMultipleDistributionViewModel; }
            set { DataContext = value; }
        }
        /// <summary>
        /// Set true just before the voucher request and cleared first thing in its callback,
        /// whatever the status.
        /// </summary>
        public bool IsBusy { get; private set; }

        public CreditBookMultipleDistributionWindow(Voucher voucher, IEventAggregator eventaggregator)
        {
            // Assigned before the view model is built, so the view model receives the aggregator
            // passed in here.
            eventAggregator = eventaggregator;
            // Runs first so the named controls exist before the view model, which is handed this
            // window, is created.
            InitializeComponent();
            vm = new CreditBookMultipleDistributionViewModel(this, voucher, eventAggregator);
            mTSCRAHandler = new MTSCRAHandler();
            // The handler is attached before reading starts, so a swipe right after
            // InitiateCardSwipe still reaches it.
            mTSCRAHandler.CardSwipeDetectedEventHandler += VoucherSwipeDetected;
            mTSCRAHandler.InitiateCardSwipe(true);
        }
        public void CloseBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (mTSCRAHandler != null)
            {
                mTSCRAHandler.CloseCardSwipe();
            }
            this.Close();
        }

        /// <summary>
        /// Builds the text as it would read with the typed characters inserted at the caret and
        /// rejects the input unless all of it is digits; "12" plus "a" gives "12a", so Handled is
        /// true and the key is dropped.
        /// </summary>
        private void OnlyNumbers(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex(@"^[0-9]+$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        /// <summary>
        /// An emptied box is reset to "0"; that assignment raises TextChanged again, which then
        /// sees "0" and stops.
        /// </summary>
        private void NoofCart_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            Regex regex = new Regex(@"^[0-9]+$");
            e.Handled = !regex.IsMatch(textBox.Text);
            if (string.IsNullOrEmpty(textBox.Text))
            {
                textBox.Text = "0";
            }
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Requires at least one leading digit, then at most one dot and more digits: "12." and
            // "3.50" pass, while ".5" and "1.2.3" are rejected.
            Regex regex = new Regex("^[0-9]+[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        public void OnImportsSatisfied()
        {

        }
        void VoucherSwipeDetected(object sender, SwipeEventHandlerArguments e)
        {
            var track1 = (sender as SwipeCardData).Track2.Split('=')[0].TrimStart().Replace(";", "");

        }

        /// <summary>
        /// The Tag holds the row's Voucher. Blank or whitespace text switches it to "Auto" and
        /// clears both box and number; any other text marks the number "Specified".
        /// </summary>
        private void VoucherNo_SelectionChanged(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            Voucher vc = (Voucher)((TextBox)sender).Tag;

            if (string.IsNullOrWhiteSpace(textBox.Text))
            {
                vc.VoucherNumberType = "Auto";
                textBox.Text = string.Empty;
                vc.VoucherNumber = string.Empty;
            }
            else
            {
                vc.VoucherNumberType = "Specified";
            }
        }

        /// <summary>
        /// Same reset-to-"0" rule as the count box, applied to the decimal amount field.
        /// </summary>
        private void voucherAmountTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            Regex regex = new Regex("^[0-9]+[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch(textBox.Text);
            if (string.IsNullOrEmpty(textBox.Text))
            {
                textBox.Text = "0";
            }
        }

        /// <summary>
        /// The total is recomputed when the amount field loses focus, not on each keystroke.
        /// </summary>
        private void voucherAmountTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            vm.UpdateTotalAmount();
        }

        private void Use_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(voucherNumber.Text))
            {
                MessageBox.Show("Please Enter Valid Voucher Number");
                return;
            }
            // The same holding-account type string is passed to the search dialog, so both lookups
            // cover the same voucher kind.
            VoucherDataRequestBody body = new VoucherDataRequestBody(voucherNumber.Text, (int)ApplicationData.Instance.SelectedCourse.Club.ClubId, "CreditBookHoldingAccount", 1, 10);
            IsBusy = true;
            POSDataAccess.GetCreditVoucherListData(body, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized) //Invalid Access token
                {

                }
                else if (xx.StatusCode == HttpStatusCode.OK) //Success
                {
                    CreditVoucherResponseBody data = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    // The reply is applied through the application dispatcher, so the grid and
                    // view-model changes run on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        if (data.Record.Count() == 0)
                        {
                            AlertManager.ShowAlert("Voucher Not found", "Error",2000);

                        }
                        // A single match becomes the only row in the grid; its balance becomes the
                        // deposit text, with a null balance giving "0".
                        if (data.Record.Count() == 1)
                        {
                            vm.SelectedVoucher = data.Record.FirstOrDefault();
                            List<Voucher> vouchers = new List<Voucher>();
                            vouchers.Add(vm.SelectedVoucher);

                            VoucherdataGrid.ItemsSource = vouchers.ToList();
                            vm.HoldingAccountDeposit = (data.Record.FirstOrDefault()?.VoucherBalance).GetValueOrDefault().ToString();
                            vm.HoldingAccountVoucherNumber = data.Record.FirstOrDefault()?.VoucherNumber;
                        }
                        else if (data.Record.Count() > 1)
                        {
                            // Swipe reading is stopped before the modal search dialog opens.
                            if (mTSCRAHandler != null)
                            {
                                mTSCRAHandler.CloseCardSwipe();
                            }
                            AlertManager.ShowAlert("Multiple Vouchers match criteria. Please select one.", "Information", 2000);
                            InitiateSearch(voucherNumber.Text);
                        }
                    }));
                }
                else //Some Techinical Issues
                {
                    // Any status other than OK or Unauthorized ends here.
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        private void Search_Click(object sender, RoutedEventArgs e)
        {
            if (mTSCRAHandler != null)
            {
                mTSCRAHandler.CloseCardSwipe();
            }
            InitiateSearch(voucherNumber.Text);
        }

        /// <summary>
        /// Shows the search dialog modally with the current box text. After it closes, the selected
        /// voucher's number and balance are copied to the box and view model. With nothing
        /// selected, the number becomes null and the deposit "0", and the grid keeps its rows.
        /// </summary>
        private void InitiateSearch(string aSearchString)
        {
            SearchVoucherByCustomerWindow voucherGiftCardSearch = new SearchVoucherByCustomerWindow(voucherNumber.Text, "CreditBookHoldingAccount");
            voucherGiftCardSearch.ShowDialog();
            if (voucherGiftCardSearch != null)
            {
                InitiateCardSwipe();
                voucherNumber.Text = voucherGiftCardSearch.SelectedVoucher?.VoucherNumber;
                vm.HoldingAccountVoucherNumber = voucherGiftCardSearch.SelectedVoucher?.VoucherNumber;
                vm.HoldingAccountDeposit = (voucherGiftCardSearch.SelectedVoucher?.VoucherBalance).GetValueOrDefault().ToString();
                if (voucherGiftCardSearch.SelectedVoucher != null)
                {
                    vm.SelectedVoucher = voucherGiftCardSearch.SelectedVoucher;

                    List<Voucher> vouchers = new List<Voucher>();
                    vouchers.Add(vm.SelectedVoucher);
                    VoucherdataGrid.ItemsSource = vouchers.ToList();
                }
            }
        }
        public void InitiateCardSwipe()
        {
        }
    }
}
