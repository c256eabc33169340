/*
 * Window for splitting an order's pending amount among players and paying one share at a time. The
 * constructor creates the view model from the order, pending amount, register tab and event
 * aggregator. It then uses club settings, the configured card accounts and the terminal location
 * to choose which tender buttons and receipt boxes show. Selecting a player in the grid switches
 * between the tender panel and a paid summary, and OK runs the view model command that matches the
 * checked tender. Result, the print flags and DivideAndPay are public so the code that opened the
 * window can read them.
 */
using POSApp.Data.DataModels;
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using POSApp.Data.DataModels.Helpers;
using Microsoft.Practices.Prism.Events;
using POSApp.Models;
using POSLink;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Request body carrying a source admin user id plus page and pageSize for paged results.
    /// </summary>
    public class TipSharingRequestModel
    {
        public long fromAdminUserId { get; set; }
        public int pageSize { get; set; }
        public int page { get; set; }

    }
    /// <summary>
    /// Same paging shape as the tip sharing request, scoped by club id and admin user id.
    /// </summary>
    public class CashTipRequestModel
    {
        public long clubId { get; set; }
        public long adminUserId { get; set; }
        public int pageSize { get; set; }
        public int page { get; set; }

    }
    /// <summary>
    /// Interaction logic for DivideAndPayWindow.xaml
    /// </summary>
    [Export]
    public partial class DivideAndPayWindow : Window
    {
        /// <summary>
        /// Stays Undefined unless OK finds a checked custom payment type, which sets it to
        /// CustomPaymentType; no other path in this window changes it.
        /// </summary>
        public PaymentDialogResult Result = PaymentDialogResult.Undefined;
        /// <summary>
        /// Follows the general print-receipt box; the merchant and customer flags below change only
        /// in their own handlers and stay false until those run.
        /// </summary>
        public bool ShouldPrintReciept = false;
        public bool ShouldPrintMerchantReceipt = false;
        public bool ShouldPrintCustomerReceipt = false;

        /// <summary>
        /// Backed by DataContext, so the bindings and this code-behind always use the same view
        /// model instance.
        /// </summary>
        [Import]
        public DivideAndPlayViewModel viewModel
        {
            get { return DataContext as DivideAndPlayViewModel; }
            set { DataContext = value; }
        }


        public DivideAndPayWindow(POSOrder order, decimal PendingAmount, int? aRegisterTabNumber, IEventAggregator pEventAggregator)
        {
            InitializeComponent();
            // The view model is given this window as well as the order data.
            viewModel = new DivideAndPlayViewModel(order, PendingAmount, this, aRegisterTabNumber, pEventAggregator);
            // PrintReceiptDefault is also the fallback for both receipt boxes when the terminal
            // location has no behaviour set.
            ShouldPrintReciept = Convert.ToBoolean(ApplicationData.Instance.Settings.PrintReceiptDefault);
            CheckBoxPrintReceipt.IsChecked = ShouldPrintReciept;
            // The tender panel and the paid summary both start hidden; one of them appears only
            // after a player is selected in the grid.
            groupBox.Visibility = Visibility.Hidden;
            gridpay.Visibility = Visibility.Hidden;
            ConfiguredPaymentProvider();
            btnPartialPayment.Visibility = Visibility.Hidden;
            // The setting is compared as lowercase text, so "True" and "TRUE" both show the
            // button; a null setting leaves it hidden.
            if (ApplicationData.Instance.Settings.AllowPartialPaymentsforOrders?.ToString()?.ToLower() == "true")
            {
                btnPartialPayment.Visibility = Visibility.Visible;
            }

            ShouldPrintReciept = Convert.ToBoolean(ApplicationData.Instance.Settings.PrintReceiptDefault);
            CheckBoxPrintReceipt.IsChecked = ShouldPrintReciept;
            Data.DataModels.Settings.TerminalLocation terminalLocation = ApplicationData.Instance.CurrentTerminal.TerminalLocation;
            string environment = Data.DataModels.Helpers.CommonFunctions.GetEnvironment();
            // The gift voucher button is hidden only when the order has membership ids or is a
            // cash charge-now payment and the environment string also equals this value; otherwise
            // its visibility is left unchanged.
            if (order.MembershipIds.Count() > 0 || order.ISCashChargeNowPayment == true)
            {
                if (environment == "CC33")
                {
                    RadioButtonGiftVoucher.Visibility = Visibility.Hidden;
                }

            }

            // Both receipt boxes are cleared first, so each ends up checked only through the rules
            // below.
            MerchentReceipt.IsChecked = false;
            CustomerReceipt.IsChecked = false;

            // An empty location behaviour falls back to PrintReceiptDefault; a set behaviour
            // overrides it, e.g. "Print" checks the box even when the default is false, and any
            // other text leaves it unchecked.
            if (string.IsNullOrEmpty(terminalLocation.DefaultMerchantReceiptPrintBehaviour))
            {
                if (ShouldPrintReciept)
                {
                    MerchentReceipt.IsChecked = true;
                }
            }
            else
            {
                MerchentReceipt.IsChecked = terminalLocation.DefaultMerchantReceiptPrintBehaviour == "Print" ? true : false;
            }
            // The customer receipt box follows the same rule, using the location's customer
            // behaviour.
            if (string.IsNullOrEmpty(terminalLocation.DefaultCustomerReceiptPrintBehaviour))
            {
                if (ShouldPrintReciept)
                {
                    CustomerReceipt.IsChecked = true;
                }

            }
            else
            {
                CustomerReceipt.IsChecked = terminalLocation.DefaultCustomerReceiptPrintBehaviour == "Print" ? true : false;
            }
        }

        /// <summary>
        /// Chooses the card tender buttons by first match: a Clover Connect account set to swipe,
        /// then the course's CardConnect accounts, then its FirstPay accounts, else none. Debit
        /// buttons appear and credit ones are relabelled only when ChargeConvenienceFee and
        /// ChargeConvenienceFeeOnDebitCard differ; e.g. fee on credit true and on debit false shows
        /// separate credit and debit choices, while equal settings keep a single card button.
        /// </summary>
        private void ConfiguredPaymentProvider()
        {
            CloverConnectAccount cloverConnectAccount = Models.CommonFunctions.GetCloverConnectAccountForSale();
            var ChargeConvenienceFee = Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee);
            var ChargeConvenienceFeeOnDebitCard = Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard);
            if (cloverConnectAccount != null && cloverConnectAccount?.UseSwipe == true)
            {
                RadioButtonFirstPay.Visibility = Visibility.Hidden;
                RadioButtonCardConnectCredit.Visibility = Visibility.Hidden;
                RadioButtonCloverConnectCredit.Visibility = Visibility.Visible;
                if (ChargeConvenienceFee != ChargeConvenienceFeeOnDebitCard)
                {
                    RadioButtonCloverConnectCredit.Content = "Credit";
                    RadioButtonCloverConnectDebit.Visibility = Visibility.Visible;
                }
                RadioButtonManualCard.Visibility = Visibility.Hidden;
                RadioButtonManualCardCardConnect.Visibility = Visibility.Hidden;
                // Under swipe, manual entry uses the CardConnect account when one exists, else the
                // FirstPay one; with neither, both manual entry buttons stay hidden.
                var cardConnectAccount = Models.CommonFunctions.GetCardConnectAccountForSale();
                var firstPayAccount = Models.CommonFunctions.GetFPAccountForSale();
                if (cardConnectAccount != null)
                {
                    RadioButtonManualCardCardConnect.Visibility = Visibility.Visible;
                    if (ChargeConvenienceFee != ChargeConvenienceFeeOnDebitCard)
                    {
                        RadioButtonManualCardCardConnect.Content = "Augusta/Manual Credit Card Entry";
                        RadioButtonManualCardConnectDebit.Visibility = Visibility.Visible;
                    }
                }
                else if (firstPayAccount != null)
                {
                    RadioButtonManualCard.Visibility = Visibility.Visible;
                    if (ChargeConvenienceFee != ChargeConvenienceFeeOnDebitCard)
                    {
                        RadioButtonManualCard.Content = "Magtek/Manual Credit Card Entry";
                        RadioButtonManualDebitCard.Visibility = Visibility.Visible;
                    }
                }
            }
            else if (ApplicationData.Instance.SelectedCourse != null && ApplicationData.Instance.SelectedCourse.CardConnectAccounts != null && ApplicationData.Instance.SelectedCourse.CardConnectAccounts.Count > 0)
            {
                RadioButtonManualCard.Visibility = Visibility.Hidden;
                RadioButtonManualCardCardConnect.Visibility = Visibility.Visible;
                RadioButtonFirstPay.Visibility = Visibility.Hidden;
                RadioButtonCloverConnectCredit.Visibility = Visibility.Hidden;
                if (ChargeConvenienceFee != ChargeConvenienceFeeOnDebitCard)
                {
                    RadioButtonCardConnectCredit.Content = "Credit";
                    RadioButtonCardConnectDebit.Visibility = Visibility.Visible;
                    RadioButtonManualCardCardConnect.Content = "Augusta/Manual Credit Card Entry";
                    RadioButtonManualCardConnectDebit.Visibility = Visibility.Visible;
                }
            }
            else if (ApplicationData.Instance.SelectedCourse != null && ApplicationData.Instance.SelectedCourse.FirstPayAccounts != null && ApplicationData.Instance.SelectedCourse.FirstPayAccounts.Count > 0)
            {
                RadioButtonManualCard.Visibility = Visibility.Visible;
                RadioButtonFirstPay.Visibility = Visibility.Visible;
                RadioButtonManualCardCardConnect.Visibility = Visibility.Hidden;
                RadioButtonCardConnectCredit.Visibility = Visibility.Hidden;
                RadioButtonCloverConnectCredit.Visibility = Visibility.Hidden;
                if (ChargeConvenienceFee != ChargeConvenienceFeeOnDebitCard)
                {
                    RadioButtonFirstPay.Content = "Credit";
                    RadioButtonFirstPayDebit.Visibility = Visibility.Visible;
                    RadioButtonManualCard.Content = "Magtek/Manual Credit Card Entry";
                    RadioButtonManualDebitCard.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // With no card account found, the five credit and manual card buttons are all
                // hidden.
                RadioButtonManualCard.Visibility = Visibility.Hidden;
                RadioButtonManualCardCardConnect.Visibility = Visibility.Hidden;
                RadioButtonFirstPay.Visibility = Visibility.Hidden;
                RadioButtonCloverConnectCredit.Visibility = Visibility.Hidden;
                RadioButtonCardConnectCredit.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Pressing Enter in the text box runs DivideCommand without a separate button click.
        /// </summary>
        private void WatermarkTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                viewModel.DivideCommand.Execute(null);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // The fixed tenders are tested in this order and only the first checked one runs its
            // command.
            if (RadioButtonCash.IsChecked == true)
            {
                viewModel.AddCashCommand.Execute(null);
            }
            else if (RadioButtonMembershipId.IsChecked == true)
            {
                viewModel.AddMembershipIdCommand.Execute(null);
            }
            else if (RadioButtonEventCharge.IsChecked == true)
            {
                viewModel.AddEventChargeCommand.Execute(null);
            }
            else if (RadioButtonChecks.IsChecked == true)
            {
                viewModel.AddCheckCommand.Execute(null);
            }
            else if (RadioButtonFirstPay.IsChecked == true || RadioButtonCardConnectCredit.IsChecked == true || RadioButtonCardConnectDebit.IsChecked == true || RadioButtonCloverConnectCredit.IsChecked == true || RadioButtonCloverConnectDebit.IsChecked == true || RadioButtonFirstPayDebit.IsChecked == true)
            {
                // The flag starts false and becomes true when the chosen card kind is configured
                // without a fee; e.g. ChargeConvenienceFee true and
                // ChargeConvenienceFeeOnDebitCard false with Clover Connect debit checked gives
                // true, while Clover Connect credit gives false.
                viewModel.IsselectedCardWithoutConvFee = false;
                if ((RadioButtonFirstPay.IsChecked == true || RadioButtonCardConnectCredit.IsChecked == true ||  RadioButtonCloverConnectCredit.IsChecked == true))
                {
                    if (!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee)) { viewModel.IsselectedCardWithoutConvFee = true; }
                }
                if (RadioButtonFirstPayDebit.IsChecked == true ||  RadioButtonCardConnectDebit.IsChecked == true || RadioButtonCloverConnectDebit.IsChecked == true)
                {
                  if (!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard)) { viewModel.IsselectedCardWithoutConvFee = true; }
                }
                viewModel.AddCardSwipeCommand.Execute(null);
            }
            else if (RadioButtonManualCard.IsChecked == true || RadioButtonManualDebitCard.IsChecked == true)
            {
                // Manual entry applies the same rule, credit against ChargeConvenienceFee and
                // debit against ChargeConvenienceFeeOnDebitCard, before AddManualCardCommand runs.
                viewModel.IsselectedCardWithoutConvFee = false;
                if(RadioButtonManualCard.IsChecked == true && !Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee)) { viewModel.IsselectedCardWithoutConvFee = true; }
                else if(RadioButtonManualDebitCard.IsChecked == true && !Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard)) { viewModel.IsselectedCardWithoutConvFee = true; }
                viewModel.AddManualCardCommand.Execute(null);
            }
            else if (RadioButtonManualCardCardConnect.IsChecked == true || RadioButtonManualCardConnectDebit.IsChecked == true)
            {
                // The CardConnect manual entry buttons use the same rule before their own command
                // runs.
                viewModel.IsselectedCardWithoutConvFee = false;
                if(RadioButtonManualCardCardConnect.IsChecked == true && !Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee)) { viewModel.IsselectedCardWithoutConvFee = true; }
                else if(RadioButtonManualCardConnectDebit.IsChecked == true && !Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard)) { viewModel.IsselectedCardWithoutConvFee = true; }
                viewModel.AddManualCardCommandCardConnect.Execute(null);
            }
            else if (RadioButtonGiftVoucher.IsChecked == true)
            {
                viewModel.AddGiftVoucherCommand.Execute(null);
            }
            // Custom payment types are checked after the fixed tender chain whatever it did; only
            // the first checked custom button is used, and only this path sets Result.
            if (viewModel.CustomPaymentTypeRadioButtonList != null && viewModel.CustomPaymentTypeRadioButtonList.Count > 0)
            {
                var CustomPaymentTypeRadioButton = viewModel.CustomPaymentTypeRadioButtonList.Where(x => x.IsChecked).FirstOrDefault();
                if (CustomPaymentTypeRadioButton != null)
                {
                    Result = PaymentDialogResult.CustomPaymentType;
                    // A new payment type object is built from the button's id and name plus the
                    // selected course's club id, so SelectedCourse and its Club must be set when
                    // this runs.
                    viewModel.SelectedCustomPaymentType = new Data.DataModels.Settings.CustomPaymentTypes();
                    viewModel.SelectedCustomPaymentType.Id = CustomPaymentTypeRadioButton.Id;
                    viewModel.SelectedCustomPaymentType.Name = CustomPaymentTypeRadioButton.Name;
                    viewModel.SelectedCustomPaymentType.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                    viewModel.AddCustomCommand.Execute(null);
                }
            }
        }


        /// <summary>
        /// The request that pays the selected player's share with the tender chosen here.
        /// </summary>
        public CreateOrderRequestBody DivideAndPay()
        {
            // CreateOrderRequest builds the request from the whole order; the split comes only
            // from the DividedPayment attached afterwards.
            var request = viewModel.POSOrder.CreateOrderRequest();
            request.DividedPayment = viewModel.DividedPayment;
            return request;
        }

        private void CheckBoxPrintReceipt_Checked_Changed(object sender, RoutedEventArgs e)
        {
            // IsChecked.Value is read directly, so the box is treated as two-state here.
            ShouldPrintReciept = CheckBoxPrintReceipt.IsChecked.Value;
        }
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The sender is the players grid; when the selection is cleared, nothing changes.
            var listView = sender as DataGrid;
            if (listView.SelectedItem != null)
            {
                var data = listView.SelectedItem as DivideAndPlayViewModel.ReserVationDividePlayers;
                // A paid player gets the paid summary instead of the tender panel, so the tender
                // panel is offered only for unpaid shares.
                if (data.IsPaid == true)
                {
                    groupBox.Visibility = Visibility.Hidden;
                    gridpay.Visibility = Visibility.Visible;
                }
                else
                {
                    groupBox.Visibility = Visibility.Visible;
                    gridpay.Visibility = Visibility.Hidden;
                }
                // The text is built from the player's Rate and is written whether or not that
                // player has paid.
                PaymentSuccessfullText.Text = "Successfully Paid Amount : " + data.Rate.ToString();

            }
        }

        private void MerchentReceipt_Checked(object sender, RoutedEventArgs e)
        {
            // Kept separate from ShouldPrintReciept, which follows only the general print box.
            ShouldPrintMerchantReceipt = MerchentReceipt.IsChecked.Value;
        }
        private void CustomerReceipt_Checked(object sender, RoutedEventArgs e)
        {
            ShouldPrintCustomerReceipt = CustomerReceipt.IsChecked.Value;
        }
    }
}
