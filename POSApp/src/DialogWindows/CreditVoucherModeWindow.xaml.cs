/*
 * Lets the cashier choose a customer credit voucher, by typed or pasted number, a USB card swipe,
 * a keyboard-mode swipe window, a Clover gift-card read, or the customer's own voucher list. Every
 * entry path writes the voucher number into TextBoxVoucherNo and then calls Use_Click. Use_Click
 * either defers raw keyboard swipe text to a one-second timer or asks the server for matching
 * vouchers. A single match becomes selectedVoucher and is shown in VoucherdataGrid, while several
 * matches open a search dialog. Swipe detection is paused while that dialog is open, restarted
 * afterwards, and stopped when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.ComponentModel;
using POSApp.Models;
using POSApp.Data.DataModels;
using POSApp.Common;
using POSApp.Data.Repository;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Report;
using System.Net;
using POSApp.ApplicationModules.Logging;
using POSApp.DataAccessHelper;
using MTSCRANET;
using MTLIB;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for CreditVoucherModeWindow.xaml
    /// </summary>
    public partial class CreditVoucherModeWindow : Window, INotifyPropertyChanged
    {
        private CashDialogResult result;
        private POSOrder pOSOrder;
        private int? _RegisterTabNumber;
        private Voucher selectedVoucher;
        private bool isBusy;
        private decimal voucherRecieved;
        #region Properties
        #region Fields
        /// <summary>
        /// Reader object created by InitiateCardSwipe only to request the USB device list; the
        /// readers that actually open and raise swipe events are kept in m_SCRAList.
        /// </summary>
        private MTSCRA m_SCRA;
        /// <summary>
        /// One reader per USB device found by OnDeviceList; StopSwipeDetection closes every entry
        /// here.
        /// </summary>
        private List<MTSCRA> m_SCRAList;
        /// <summary>
        /// Public field backing CardData; OnDataReceived replaces it with each swipe from a USB
        /// reader.
        /// </summary>
        public CardData cardData;
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies bindings of a property change; nothing is raised when no handler is attached.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public CashDialogResult Result
        {
            get { return result; }
            private set { result = value; }
        }

        public POSOrder POSOrder
        {
            get { return pOSOrder; }
            set
            {
                pOSOrder = value;
                RaisePropertyChanged("POSOrder");
            }
        }
        public int? RegisterTabNumber
        {
            get { return _RegisterTabNumber; }
            set
            {
                _RegisterTabNumber = value;
                RaisePropertyChanged("RegisterTabNumber");
            }
        }

        public Voucher SelectedVoucher
        {
            get { return selectedVoucher; }
            set
            {
                selectedVoucher = value;
                RaisePropertyChanged("SelectedVoucher");
            }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        public decimal VoucherRecieved
        {
            get { return voucherRecieved; }
            private set { voucherRecieved = value; }
        }

        public CardData CardData
        {
            get { return cardData; }
            private set { cardData = value; }
        }
        #endregion
        /// <summary>
        /// Sets up the window for the given register tab and order and starts listening for USB
        /// swipes right away. The voucher amount controls start hidden. The customer voucher grid
        /// is shown only when the order's customer has at least one credit voucher. The Clover
        /// button is shown only when a Clover Connect sale account is returned.
        /// </summary>
        public CreditVoucherModeWindow(int? aRegisterTabNumber, POSOrder aPOSOrder)
        {
            InitializeComponent();
            POSOrder = aPOSOrder;
            RegisterTabNumber = aRegisterTabNumber;

            txtblkVoucherAmount.Visibility = Visibility.Hidden;
            txtVoucherAmount.Visibility = Visibility.Hidden;

            CustomerVoucherdataGrid.Visibility = Visibility.Hidden;
            InitiateCardSwipe();

            if (POSOrder?.Customer?.CustomerCreditVouchers != null && POSOrder.Customer.CustomerCreditVouchers.Any())
            {
                CustomerVoucherdataGrid.ItemsSource = POSOrder.Customer.CustomerCreditVouchers;
                CustomerVoucherdataGrid.Visibility = Visibility.Visible;
            }
            IsBusy = false;

            if (CommonFunctions.GetCloverConnectAccountForSale() != null)
            {
                ButtonUseCloverReader.Visibility = Visibility.Visible;
            }
            else
            {
                ButtonUseCloverReader.Visibility = Visibility.Hidden;
            }

            // Hooked once here; TextBoxVoucherNo_TextChanged starts the timer and
            // VoucherReadTimer_Tick stops it again.
            VoucherReadTimer.Tick += VoucherReadTimer_Tick;
            TextBoxVoucherNo.Focus();
            // Clears the flag after focusing, so a text change can start the swipe-interpretation
            // timer.
            VoucherNumberInterpretationIsProcessing = false;
        }
        #region SWIPE DETECTION
        /// <summary>
        /// One-shot delay between the first keystroke in the voucher box and reading the box as
        /// keyboard swipe data.
        /// </summary>
        DispatcherTimer VoucherReadTimer = new DispatcherTimer();

        /// <summary>
        /// Each call builds a new reader list, which drops the previous one without closing it. For
        /// that reason InitiateSearch closes the old readers before it calls this method again.
        /// </summary>
        public void InitiateCardSwipe()
        {
            // Instantiate MTSCRA class and attach event handler.
            m_SCRA = new MTSCRA();
            m_SCRAList = new List<MTSCRA>();
            m_SCRA.OnDeviceList += OnDeviceList;

            m_SCRA.setConnectionType(MTConnectionType.USB);
            // The device list arrives later through OnDeviceList, which opens the readers.
            m_SCRA.requestDeviceList(MTConnectionType.USB);

        }
        public void StopSwipeDetection()
        {
            if (m_SCRAList != null && m_SCRAList.Count > 0)
            {
                m_SCRAList.ForEach(s => s.closeDevice());
            }
        }
        /// <summary>
        /// For every device reported, a reader is bound to the device address and its swipe event
        /// is wired before the reader is added to the list. All listed readers are opened only
        /// after the loop. An empty device list leaves swipe detection off.
        /// </summary>
        protected void OnDeviceList(object sender, MTLIB.MTConnectionType connectionType, List<MTLIB.MTDeviceInformation> deviceList)
        {
            if (deviceList.Count > 0)
            {
                foreach (MTDeviceInformation deviceInfo in deviceList)
                {
                    MTSCRA objSCRA = new MTSCRA();
                    objSCRA.setAddress(deviceInfo.Address);
                    objSCRA.OnDataReceived += OnDataReceived;
                    objSCRA.setConnectionType(MTConnectionType.USB);
                    objSCRA.requestDeviceList(MTConnectionType.USB);
                    m_SCRAList.Add(objSCRA);
                }
                m_SCRAList.ForEach(s => s.openDevice());
            }
        }

        /// <summary>
        /// Copies the tracks and KSN from a USB swipe into a new CardData marked as HID and stores
        /// it as CardData. Swipes that IsHIDSwipeKSNUsable accepts are turned away with a message.
        /// Otherwise track 2 is cut down to the voucher number and sent to Use_Click.
        /// </summary>
        protected void OnDataReceived(object sender, IMTCardData cardData)
        {
            CardData data = new CardData();
            data.isHID = true;
            data.Track1 = cardData.getTrack1();
            data.Track2 = cardData.getTrack2();
            data.Track3 = cardData.getTrack3();
            data.KSN = cardData.getKSN();
            data.Track1Masked = cardData.getTrack1Masked();
            data.Track2Masked = cardData.getTrack2Masked();
            data.Track3Masked = cardData.getTrack3Masked();

            CardData = data;

            if (data.IsHIDSwipeKSNUsable())
            {
                MessageBox.Show("Please use unencrypted Magtek device..", null);
                return;
            }
            if (data.DoesHIDSwipeHasCardTrackNo())
            {
                // Example: a Track2 of ";1234567890=0000" splits at '=' into ";1234567890", and
                // removing the ';' leaves "1234567890". This assumes DoesHIDSwipeHasCardTrackNo
                // has already confirmed that Track2 holds a track number.
                string swipeTrackNumber = this.CardData.Track2.Split('=')[0];
                swipeTrackNumber = swipeTrackNumber.TrimStart();
                swipeTrackNumber = swipeTrackNumber.Replace(";", "");
                LabelErrorMessage.Content = string.Empty;
                // An empty track number is ignored quietly, and no lookup is made.
                if (swipeTrackNumber != "")
                {
                    TextBoxVoucherNo.Text = swipeTrackNumber;
                    Use_Click(null, null);
                }
            }
            else
            {
                MessageBox.Show("Unknown format of swipe string");
            }
        }
        #endregion

        protected override void OnClosed(EventArgs e)
        {
            // Closes the USB readers after the base close handling, so swipes stop once the window
            // is closed.
            base.OnClosed(e);
            StopSwipeDetection();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void Search_Click(object sender, RoutedEventArgs e)
        {
            // Readers are closed before the modal search opens, and InitiateSearch reopens them
            // when the dialog returns.
            StopSwipeDetection();
            InitiateSearch(TextBoxVoucherNo.Text);
        }

        /// <summary>
        /// Shows the voucher search dialog seeded with the current box text and then restarts swipe
        /// detection. The dialog's choice, or an empty string if nothing was chosen, is written
        /// back into the box. Only a chosen voucher replaces selectedVoucher and the one-row
        /// VoucherdataGrid.
        /// </summary>
        private void InitiateSearch(string aSearchString)
        {
            SearchVoucherByCustomerWindow searchVoucherByCustomerWindow = new SearchVoucherByCustomerWindow(TextBoxVoucherNo.Text, "");
            searchVoucherByCustomerWindow.ShowDialog();
            if (searchVoucherByCustomerWindow != null)
            {
                InitiateCardSwipe();
                // Setting Text fires TextBoxVoucherNo_TextChanged, which can start the
                // interpretation timer again.
                TextBoxVoucherNo.Text = searchVoucherByCustomerWindow.SelectedVoucher?.VoucherNumber;
                if (searchVoucherByCustomerWindow.SelectedVoucher != null)
                {
                    this.selectedVoucher = searchVoucherByCustomerWindow.SelectedVoucher;
                    List<Voucher> lstVoucher = new List<Voucher>();
                    lstVoucher.Add(this.selectedVoucher);
                    VoucherdataGrid.ItemsSource = lstVoucher.ToList();
                }
            }
        }

        /// <summary>
        /// Return on the Search button moves focus to the next control.
        /// </summary>
        private void Search_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Button button = sender as Button;
            if (button != null && e.Key == Key.Return)
            {
                button.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
        /// <summary>
        /// Return moves focus to OK unless a swipe interpretation is pending, so the OK button is
        /// not reached while the box may still hold raw swipe text.
        /// </summary>
        private void TextBoxVoucherNo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null && e.Key == Key.Return)
            {
                if (!VoucherNumberInterpretationIsProcessing)
                    ButtonOk.Focus();
            }
        }

        /// <summary>
        /// Common end point for every entry path. A blank box shows a warning. Text that looks like
        /// raw keyboard swipe data is left to VoucherReadTimer_Tick, which later calls this method
        /// again with the decoded number.
        /// </summary>
        private void Use_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(TextBoxVoucherNo.Text))
            {
                MessageBox.Show("Please Enter Valid Voucher Number");
                return;
            }

            {
                // A local CardData that shadows the CardData property, so the last USB swipe is
                // left untouched.
                CardData CardData = new CardData();
                CardData.GiftCardSwipeStringNumber = TextBoxVoucherNo.Text;

                if (CardData.IsAPossibleMagtekKeyboardSwipeDataForGiftCards())
                    return;
            }

            SearchVoucher();
        }

        /// <summary>
        /// Looks up vouchers whose number matches the box, for the selected course's club, asking
        /// only for the first page of ten. IsBusy stays true until the response is handled. On an
        /// unauthorized reply LogoutonUnAuthorizedAccess is called, and any status other than OK
        /// shows a generic error.
        /// </summary>
        private void SearchVoucher()
        {
            IsBusy = true;
            POSDataAccess.GetCreditVoucherListData(new
            {
                VCNo = TextBoxVoucherNo.Text,
                ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                PageNo = 1,
                PageSize = 10
            },
            (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    IsBusy = false;
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    // The record count is checked inside the dispatcher call because that work
                    // sets bound properties, changes the grid and may open windows.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            IsBusy = false;
                            // Zero records only shows the alert, since the two checks below both
                            // fail.
                            if (result.Record.Count() == 0)
                            {
                                AlertManager.ShowAlert("Voucher Not found");
                            }
                            if (result.Record.Count() == 1)
                            {
                                selectedVoucher = result.Record.FirstOrDefault();
                                List<Voucher> voucherListToShow = new List<Voucher>();
                                voucherListToShow.Add(selectedVoucher);
                                VoucherdataGrid.ItemsSource = voucherListToShow.ToList();
                            }
                            else if (result.Record.Count() > 1)
                            {
                                // With more than one match, readers are paused and the cashier
                                // chooses in the search dialog instead.
                                AlertManager.ShowAlert("Multiple Vouchers match criteria. Please select one.");
                                StopSwipeDetection();
                                InitiateSearch(TextBoxVoucherNo.Text);
                            }
                        }));
                }
                else
                {
                    IsBusy = false;
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        /// <summary>
        /// Lets code outside this window pick a voucher by number through the same path as typing
        /// it and pressing Use.
        /// </summary>
        public void SelectVoucher(string voucherNumber)
        {
            TextBoxVoucherNo.Text = voucherNumber;
            Use_Click(null, null);
        }

        /// <summary>
        /// Picking a row from the customer's own vouchers selects it at once, with no server
        /// lookup. The number is copied into the box and the row is shown in VoucherdataGrid.
        /// </summary>
        private void CustomerVoucherdataGrid_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            Voucher voucher = this.CustomerVoucherdataGrid.SelectedItem as Voucher;
            if (voucher != null)
            {
                this.selectedVoucher = voucher;
                TextBoxVoucherNo.Text = this.selectedVoucher.VoucherNumber;
                List<Voucher> lstVoucher = new List<Voucher>();
                lstVoucher.Add(this.selectedVoucher);
                VoucherdataGrid.ItemsSource = lstVoucher.ToList();
            }
        }

        /// <summary>
        /// Opens the keyboard-mode swipe window owned by the main window and waits for it. Only an
        /// Ok result with a non-blank number is passed to Use_Click, and errors raised by that call
        /// are shown in a message box. Close is called once the dialog returns, whatever the
        /// result.
        /// </summary>
        private void KBMode_Click(object sender, RoutedEventArgs e)
        {
            CreditVoucherKeyboardModeSwipeWindow keyboardWindow = new CreditVoucherKeyboardModeSwipeWindow();
            keyboardWindow.Owner = System.Windows.Application.Current.MainWindow;
            keyboardWindow.DataContext = keyboardWindow;
            keyboardWindow.ShowDialog();
            if (keyboardWindow.Result == CardSwipeDialogResult.Ok)
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(keyboardWindow.VoucherNumber))
                    {
                        TextBoxVoucherNo.Text = keyboardWindow.VoucherNumber;
                        Use_Click(null, null);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

            keyboardWindow.Close();
        }

        /// <summary>
        /// Reads a gift card from the Clover reader and prefers track 2, falling back to track 1
        /// when track 2 is null or empty. The voucher number is taken from the track, and Use_Click
        /// runs only when the number is not blank. A failed read shows and logs the response
        /// message, and exceptions are shown and logged the same way.
        /// </summary>
        private void ButtonUseCloverReader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CloverConnectDataAccess cloverConnectDataAccess = new CloverConnectDataAccess();
                ApplicationLogger.Info("Call Cover Gift car API");
                var response = cloverConnectDataAccess.ReadGiftCard();
                if (response?.IsSuccess == true)
                {
                    var track = response?.CloveGiftCardResponse?.track2;
                    if (track == "" || track == null)
                    {
                        track = response?.CloveGiftCardResponse?.track1;
                    }
                    TextBoxVoucherNo.Text = POSApp.Handler.CloverConnectPaymentHandler.GetVoucherNumber(track);
                    ApplicationLogger.Info("ButtonUseCloverReader_Click - TextBoxVoucherNo : " + TextBoxVoucherNo?.ToString());
                    if (!string.IsNullOrWhiteSpace(TextBoxVoucherNo.Text))
                    {
                        Use_Click(null, null);
                    }
                }
                else
                {
                    MessageBox.Show(response?.Message);
                    ApplicationLogger.Error("Resmponse : ButtonUseCloverReader_Click - " + response?.Message);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                ApplicationLogger.Error("Exception ButtonUseCloverReader_Click - " + ex.Message);
            }
        }

        /// <summary>
        /// True from the first text change until the timer tick has run. While it is set, further
        /// keystrokes do not restart the timer and Return does not move focus to OK.
        /// </summary>
        bool VoucherNumberInterpretationIsProcessing;

        /// <summary>
        /// Runs once, one second after typing began, and decodes the whole box as keyboard swipe
        /// data. The box is replaced and Use_Click is called only when a gift card number comes
        /// out. Otherwise the text is left as typed.
        /// </summary>
        private void VoucherReadTimer_Tick(object sender, EventArgs e)
        {
            VoucherReadTimer.Stop();

            CardData CardData = new CardData();
            CardData.GiftCardSwipeStringNumber = TextBoxVoucherNo.Text;
            CardData.InterpretMagtekKeyboardSwipeDataForGiftCards();

            string VoucherNo = CardData.GiftCardNumber;
            if (!string.IsNullOrWhiteSpace(VoucherNo))
            {
                TextBoxVoucherNo.Text = VoucherNo;
                Use_Click(null, null);
            }
            // The flag is cleared last, so the text change caused by writing the decoded number
            // does not start another timer.
            VoucherNumberInterpretationIsProcessing = false;
        }
        private void VoucherReadResetTimer_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only the first change in a burst starts the one-second timer. For example, a swipe that
        /// enters forty characters quickly causes a single interpretation of the full string, not
        /// forty.
        /// </summary>
        private void TextBoxVoucherNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!VoucherNumberInterpretationIsProcessing)
            {
                VoucherNumberInterpretationIsProcessing = true;
                VoucherReadTimer.Interval = new TimeSpan(0, 0, 1);
                VoucherReadTimer.Start();
            }
        }

        private void LogoutonUnAuthorizedAccess()
        {
        }
    }
}
