/*
 * Lets the user choose a credit voucher and enter an amount to deposit on it, through a view model
 * built from the VoucherDeposit passed in. A voucher number can be typed, swiped on a reader run
 * by MultipleMTSCRAHandler, read in a keyboard-mode swipe window, or picked in the customer search
 * window. The typed, swiped and keyboard-mode routes run Use_Click, which queries the server and
 * shows a single match in VoucherdataGrid or opens the search window when several match. The
 * reader handler is created in the constructor, closed before each search and re-created after it,
 * and closed again on cancel or deposit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.Handler;
using POSApp.ViewModels;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for VoucherDepositPopup.xaml
    /// </summary>
    public partial class VoucherDepositPopup : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// DataContext of the window; the handlers write the chosen voucher into its
        /// SelectedVoucher and VoucherDepositObj.
        /// </summary>
        public VoucherDepositPopupViewModel vm;
        private CreditVoucherPopup result;

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public CreditVoucherPopup Result
        {
            get { return result; }
            private set { result = value; }
        }

        public bool IsBusy { get; private set; }
        POSApp.Data.DataModels.VoucherDeposit prm;
        public VoucherDepositPopup(POSApp.Data.DataModels.VoucherDeposit rechargeVoucher)
        {
            InitializeComponent();
            // The view model is created and bound before the reader starts, because swipe handlers
            // write into vm.
            vm = new VoucherDepositPopupViewModel(rechargeVoucher);
            this.DataContext = vm;
            InitiateCardSwipe();
            // VoucherReadTimer turns text typed into voucherNumber by a keyboard-style reader into
            // a lookup once typing pauses.
            VoucherReadTimer.Tick += VoucherReadTimer_Tick;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // Marks the window cancelled and releases the reader before closing, as the deposit
            // path does.
            Result = CreditVoucherPopup.Cancel;
            if (multipleMTSCRAHandler != null)
            {
                multipleMTSCRAHandler.CloseCardSwipe();
            }
            this.Close();
        }
        MultipleMTSCRAHandler multipleMTSCRAHandler;
        /// <summary>
        /// Deposits only when a voucher has been selected and the amount text parses to a value
        /// above zero; each failed check shows a message and keeps the window open.
        /// </summary>
        public void AddVoucherPaymentBtn_Click(object sender, RoutedEventArgs e)
        {
            if (vm.SelectedVoucher == null)
            {
                MessageBox.Show("Please Select a Voucher");
                return;
            }
            if (DepositAmount.Text.Trim() != "")
            {
                // Text such as "." which the input filter lets through does not parse and is
                // rejected here; the filter allows any digits with at most one dot.
                decimal depositValue;
                if (!decimal.TryParse(DepositAmount.Text.Trim(), out depositValue) || depositValue <= 0)
                {
                    MessageBox.Show("Amount should not zero or negative");
                    return;
                }
                // Result becomes Ok and the reader is released only after vm.OnRechargeVoucher
                // returns, so an exception there leaves the window open.
                vm.OnRechargeVoucher();
                Result = CreditVoucherPopup.Ok;
                if (multipleMTSCRAHandler != null)
                    multipleMTSCRAHandler.CloseCardSwipe();
                this.Close();
            }
            else
            {
                MessageBox.Show("Please Enter Deposit Amount", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        /// <summary>
        /// Checks the text as it would read after insertion at the caret. For example, with "12.5"
        /// in the box, typing "." would give "12.5." and is refused, typing "7" gives "12.57" and
        /// is accepted, and any letter is refused.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as System.Windows.Controls.TextBox).Text.Insert((sender as System.Windows.Controls.TextBox).SelectionStart, e.Text));
        }
        /// <summary>
        /// Looks up the typed voucher number on the server for the selected club's ClubId and acts
        /// on how many records come back. It is also called directly, with null arguments, after a
        /// swipe, a keyboard-mode read or a timer read.
        /// </summary>
        private void Use_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(voucherNumber.Text))
            {
                MessageBox.Show("Please Enter Valid Voucher Number");
                return;
            }
            // Asks for page 1 with a page size of 10.
            POSDataAccess.GetCreditVoucherListData(new
            {
                SearchString = voucherNumber.Text,
                Clubid = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                PageIndex = 1,
                PageSize = 10
            }, xx =>
            {
                // An unauthorized reply returns before any deserialization or grid update.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    CreditVoucherResponseBody result = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    // The reply is handled in a callback, so grid, view model and alert updates
                    // are posted to the application dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        // Zero records only shows the alert; the later branches need one or more
                        // than one record, so nothing else changes.
                        if (result.Record.Count() == 0)
                        {
                            AlertManager.ShowAlert("Voucher Not found");
                        }
                        // A single match becomes the selected voucher and the grid's only row.
                        if (result.Record.Count() == 1)
                        {
                            vm.SelectedVoucher = result.Record.FirstOrDefault();

                            List<Voucher> selectedVoucherGroup = new List<Voucher>();
                            selectedVoucherGroup.Add(vm.SelectedVoucher);


                            VoucherdataGrid.ItemsSource = selectedVoucherGroup.ToList();
                        }
                        else
                        {
                            if (result.Record.Count() > 1)
                            {

                                // The reader is released because InitiateSearch opens a modal
                                // window and then creates a fresh handler.
                                if (multipleMTSCRAHandler != null)
                                {
                                    multipleMTSCRAHandler.CloseCardSwipe();
                                }
                                AlertManager.ShowAlert("Multiple Vouchers match criteria. Please select one.");
                                this.InitiateSearch(voucherNumber.Text);
                            }
                        }
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        private void LogoutonUnAuthorizedAccess()
        {
        }

        /// <summary>
        /// Opens the customer search modally with voucherNumber.Text as its search text and copies
        /// whatever the user picked into the text box, the view model and the grid.
        /// </summary>
        void InitiateSearch(string aSearchString)
        {
            SearchVoucherByCustomerWindow searchWindow = new SearchVoucherByCustomerWindow(voucherNumber.Text, "");

            // Modal dialog
            searchWindow.ShowDialog();
            if (searchWindow != null)
            {
                // A new reader handler is created once the modal search closes, matching the
                // CloseCardSwipe calls made before searching.
                InitiateCardSwipe();
                voucherNumber.Text = searchWindow.SelectedVoucher?.VoucherNumber;
                // With no voucher picked, CreditVoucherId becomes 0 and both voucher number fields
                // become null.
                vm.VoucherDepositObj.CreditVoucherId = searchWindow.SelectedVoucher?.Id ?? 0;
                vm.VoucherDepositObj.VoucherNumber = searchWindow.SelectedVoucher?.VoucherNumber;
                if (searchWindow.SelectedVoucher != null)
                {
                    vm.SelectedVoucher = searchWindow.SelectedVoucher;

                    List<Voucher> selectedVoucherGroup = new List<Voucher>();
                    selectedVoucherGroup.Add(vm.SelectedVoucher);


                    VoucherdataGrid.ItemsSource = selectedVoucherGroup.ToList();
                }
            }

        }
        /// <summary>
        /// Releases the current reader first, since InitiateSearch creates a new one after the
        /// search window closes.
        /// </summary>
        private void Search_Click(object sender, RoutedEventArgs e)
        {
            if (multipleMTSCRAHandler != null)
            {
                multipleMTSCRAHandler.CloseCardSwipe();
            }
            InitiateSearch(voucherNumber.Text);
        }

        DispatcherTimer VoucherReadTimer = new DispatcherTimer();
        /// <summary>
        /// Each call builds a new handler and wires its message and swipe events to this window
        /// before starting it.
        /// </summary>
        public void InitiateCardSwipe()
        {
            multipleMTSCRAHandler = new MultipleMTSCRAHandler();
            multipleMTSCRAHandler.MessageFromCardSwipeEvent += new MultipleMTSCRAHandler.EventHandler(MessageFromCardSwipeEventRaised);
            multipleMTSCRAHandler.CardSwipeDetectedEventHandler += new MultipleMTSCRAHandler.CardSwipeEventHandler(VoucherSwipeDetectedEventRaised);
            multipleMTSCRAHandler.InitiateCardSwipe();
        }

        /// <summary>
        /// The handler passes its message as the sender, so the text shown is that object's
        /// ToString.
        /// </summary>
        public void MessageFromCardSwipeEventRaised(object sender, EventArgs args)
        {
            MessageBox.Show(sender.ToString());
        }

        /// <summary>
        /// Takes the voucher number from track 2 when it is usable, else from masked track 1. For
        /// example, track 2 ";1234=5678" splits at "=" to ";1234", and removing ";" leaves "1234".
        /// Track 1 "%B1234^NAME^" splits at "^" to "%B1234", and removing "%B" leaves "1234".
        /// </summary>
        private void VoucherSwipeDetectedEventRaised(object sender, EventArgs args)
        {
            CardData cardData = sender as CardData;
            string aVoucher = "";
            if (cardData.IsHIDSwipeUsable())
            {
                aVoucher = cardData.Track2.Split('=')[0];
                aVoucher = aVoucher.TrimStart();
                aVoucher = aVoucher.Replace(";", "");
            }
            else if (cardData.IsHIDSwipeUsableMasked())
            {
                aVoucher = cardData.Track1Masked.Split('^')[0];
                aVoucher = aVoucher.TrimStart();
                aVoucher = aVoucher.Replace("%B", "");
            }
            // An empty result, from a swipe neither check accepts, changes nothing.
            if (aVoucher != "")
            {
                voucherNumber.Text = aVoucher;
                Use_Click(null, null);
            }
        }
        /// <summary>
        /// Opens the keyboard-mode swipe window modally, owned by the main window, and runs the
        /// lookup only for an Ok result with a non-blank voucher number. Exceptions raised while
        /// starting that lookup are shown as a message.
        /// </summary>
        private void KBMode_Click(object sender, RoutedEventArgs e)
        {
            CreditVoucherKeyboardModeSwipeWindow giftModeSwipeWindow = new CreditVoucherKeyboardModeSwipeWindow();
            giftModeSwipeWindow.Owner = Application.Current.MainWindow;
            giftModeSwipeWindow.DataContext = giftModeSwipeWindow;
            giftModeSwipeWindow.ShowDialog();
            if (giftModeSwipeWindow.Result == CardSwipeDialogResult.Ok)
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(giftModeSwipeWindow.VoucherNumber))
                    {
                        voucherNumber.Text = giftModeSwipeWindow.VoucherNumber; ;
                        Use_Click(null, null);
                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

        }
        /// <summary>
        /// True from the first keystroke until the tick finishes, so later keystrokes do not
        /// restart the timer.
        /// </summary>
        bool VoucherNumberInterpretationIsProcessing = false;
        /// <summary>
        /// Interprets everything typed since the timer started. A readable number replaces the raw
        /// text and is looked up right away.
        /// </summary>
        private void VoucherReadTimer_Tick(object sender, EventArgs e)
        {
            VoucherReadTimer.Stop();
            CardData cardData = new CardData();

            cardData.GiftCardSwipeStringNumber = voucherNumber.Text;
            cardData.InterpretMagtekKeyboardSwipeDataForGiftCards();
            string giftCardNumber = cardData.GiftCardNumber;
            if (!string.IsNullOrWhiteSpace(giftCardNumber))
            {
                // The flag is still true here, so this text change does not schedule another tick.
                voucherNumber.Text = giftCardNumber;
                Use_Click(null, null);
            }
            // Reset last, so the next text change starts a new one-second wait.
            VoucherNumberInterpretationIsProcessing = false;
        }
        private void voucherNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!VoucherNumberInterpretationIsProcessing)
            {
                VoucherNumberInterpretationIsProcessing = true;
                // Unlike the keyboard-mode window, the wait runs from the first keystroke, not the
                // last, because the timer is only started while the flag is false.
                VoucherReadTimer.Interval = new TimeSpan(0, 0, 1);
                VoucherReadTimer.Start();
            }
        }
    }
}
