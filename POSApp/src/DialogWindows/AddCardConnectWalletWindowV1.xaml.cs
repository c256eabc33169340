/*
 * Attaches a card to a POS order as a stored wallet entry, through one of several entry modes
 * across the CardConnect, Clover and First Pay integrations. IntegrationSetup sets the integration
 * flags and opens a starting mode. Each mode method then hides every panel, reveals the other
 * allowed mode buttons, records SelectedPaymentTypeWindowModes, resizes the window and validates.
 * Each path turns its input into a provider request body, gets a token from a hosted form, a
 * reader, a tokenize call or a HID swipe, and passes it to a completion method. That method saves
 * a new order to get its ID, posts the wallet over REST, flags and re-adds the order, and closes
 * the window.
 */
using MTSCRANET;
using Newtonsoft.Json;
using POSApp.DataAccessHelper;
using POSApp.Models;
using RestSharp;
using SpiceLogic.HtmlEditorControl.FrameworkExtensions.HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for AddCardConnectWalletWindow.xaml
    /// v1 - CardConnect Augsta / HID 
    /// </summary>
    public partial class AddCardConnectWalletWindowV1 : Window
    {

        /// <summary>
        /// Shared by the track-data steps. dispatcherTimer_Tick writes the names and the
        /// credit/debit choice into it. CardConnectCCTokenGeneratedCompleteEventTrackData then adds
        /// the token and expiry and passes this same instance on. Both HandleCardConnect methods
        /// replace it with a new instance, so a reader or hosted-form path discards whatever an
        /// earlier swipe left here.
        /// </summary>
        private POSApp.Data.DataModels.CardConnect.CardConnectCreditRequestBody cardConnectRequestBody = new POSApp.Data.DataModels.CardConnect.CardConnectCreditRequestBody();
        /// <summary>
        /// Replaced with a new instance by HandleCloverConnectManualInput on every Clover read, so
        /// no value carries over from an earlier attempt.
        /// </summary>
        private POSApp.Models.CloverConnectCreditRequestBody CloverConnectRequestBody = new POSApp.Models.CloverConnectCreditRequestBody();
        /// <summary>
        /// One-shot delay for keyboard-emulated swipes. txtTrackData_TextChanged sets a two-second
        /// interval and starts it, and dispatcherTimer_Tick stops it before it reads the track.
        /// </summary>
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();
         /// <summary>
         /// One-shot delay for the hosted-form OK button. ButtonOk_Click starts it, and
         /// dispatcherTimerPay_Tick stops it on its first tick.
         /// </summary>
         private DispatcherTimer dispatcherTimerPay = new DispatcherTimer();

        /// <summary>
        /// Used only to request the USB device list. Its OnDeviceList handler builds the per-device
        /// reader objects that actually deliver swipes.
        /// </summary>
        private MTSCRA m_SCRA;
        /// <summary>
        /// Holds one reader object per device found. OnDeviceList fills the list and opens each
        /// entry, and StopSwipeDetection closes them. It stays null until InitiateCardSwipe first
        /// runs, which StopSwipeDetection checks for.
        /// </summary>
        private List<MTSCRA> m_SCRAList;

        private CardData cardData;
        public CardSwipeCustomEventHandler CardSwipeDetectedEventHandler;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The setters of the integration flags, the accounts, the order, the tab number and the
        /// mode each pass their own property name here. With no subscriber, the ?. skips the call.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        private bool _IsCardConnectIntegration;
        /// <summary>
        /// True only when a CardConnect sale account exists and the selected course lists a
        /// CardConnect account. It decides the startup mode and which buttons ShowAllButtons
        /// offers, and it takes priority over First Pay in both places.
        /// </summary>
        public bool IsCardConnectIntegration
        {
            get
            {
                return _IsCardConnectIntegration;
            }
            set
            {
                _IsCardConnectIntegration = value;
                RaisePropertyChanged("IsCardConnectIntegration");
            }
        }
        private bool _IsFirstPayIntegration;
        /// <summary>
        /// True only when a First Pay sale account exists and the course lists one. It adds the two
        /// First Pay mode buttons, and in IntegrationSetup it also causes the expiry month and year
        /// lists to be filled.
        /// </summary>
        public bool IsFirstPayIntegration
        {
            get
            {
                return _IsFirstPayIntegration;
            }
            set
            {
                _IsFirstPayIntegration = value;
                RaisePropertyChanged("IsFirstPayIntegration");
            }
        }
        private bool _IsCardConnectAllowManualentryfromPOS;
        /// <summary>
        /// Comes from the club-level account, not the sale account. It gates both loading the
        /// hosted form and showing the AddManuallyinPOS button, so that button never appears
        /// without a loaded form behind it.
        /// </summary>
        public bool IsCardConnectAllowManualentryfromPOS
        {
            get
            {
                return _IsCardConnectAllowManualentryfromPOS;
            }
            set
            {
                _IsCardConnectAllowManualentryfromPOS = value;
                RaisePropertyChanged("IsCardConnectAllowManualentryfromPOS");
            }
        }
        private bool _IsCloverConnectIntegration;
        /// <summary>
        /// True only when a Clover sale account exists, the course lists one, and the account has
        /// UseSwipe set.
        /// </summary>
        public bool IsCloverConnectIntegration
        {
            get
            {
                return _IsCloverConnectIntegration;
            }
            set
            {
                _IsCloverConnectIntegration = value;
                RaisePropertyChanged("IsCloverConnectIntegration");
            }
        }


        /// <summary>
        /// The setter is private, so only OnDataReceivedV1 replaces the value. Code outside the
        /// window sees the last swipe that matched a known format.
        /// </summary>
        public CardData CardData
        {
            get { return cardData; }
            private set
            {
                cardData = value;
            }
        }

        private POSApp.Models.CardConnectAccount cardConnectAccount_;

        /// <summary>
        /// Sale account read in IntegrationSetup. A non-empty HSN on it is what lets ShowAllButtons
        /// offer the two CardConnect reader buttons.
        /// </summary>
        public POSApp.Models.CardConnectAccount CardConnectAccount
        {
            get
            {
                return cardConnectAccount_;
            }
            set
            {

                cardConnectAccount_ = value;
                RaisePropertyChanged("CardConnectAccount");
            }
        }


        private POSApp.Data.DataModels.CloverConnectAccount cloverConnectAccount_;
        /// <summary>
        /// Sale account whose UseSwipe flag is the last of three conditions for turning Clover on.
        /// </summary>
        public POSApp.Data.DataModels.CloverConnectAccount CloverConnectAccount
        {
            get
            {
                return cloverConnectAccount_;
            }
            set
            {

                cloverConnectAccount_ = value;
                RaisePropertyChanged("CloverConnectAccount");
            }
        }

        private POSApp.Data.DataModels.Settings.FirstPayAccount FirstPayAccount_;
        /// <summary>
        /// Supplies merchantKey and processorId to every First Pay tokenize request built in this
        /// window, for both manual and HID entry.
        /// </summary>
        public POSApp.Data.DataModels.Settings.FirstPayAccount FirstPayAccount
        {
            get
            {
                return FirstPayAccount_;
            }
            set
            {

                FirstPayAccount_ = value;
                RaisePropertyChanged("FirstPayAccount");
            }
        }

        /// <summary>
        /// OnDataReceivedV1 sets it to CardSwipe for any recognised HID format, including the KSN
        /// case, which stops without tokenizing. The reader, hosted-form and manual paths leave it
        /// at Cancel.
        /// </summary>
        private CardSwipeDialogResult result;
        /// <summary>
        /// Function Discription: this function Handle  Result: return cardswipedialogresult
        /// </summary>
        public CardSwipeDialogResult Result
        {
            get { return result; }
            private set
            {
                result = value;
            }
        }

        private POSApp.Data.DataModels.POSOrder pOSOrder;
        /// <summary>
        /// The order the wallet is stored against. The completion methods overwrite CustomerName
        /// with the card name, read ID into the wallet request, set hasWalletForOrder, and pass the
        /// order back to the order list.
        /// </summary>
        public POSApp.Data.DataModels.POSOrder POSOrder
        {
            get
            {
                return pOSOrder;
            }
            set
            {
                pOSOrder = value;
                RaisePropertyChanged("POSOrder");
            }
        }
        private int? _RegisterTabNumber;
        public int? RegisterTabNumber
        {
            get
            {
                return _RegisterTabNumber;
            }
            set
            {
                _RegisterTabNumber = value;
                RaisePropertyChanged("RegisterTabNumber");
            }
        }

        private string _SelectedPaymentTypeWindowModes;
        /// <summary>
        /// Holds one PaymentTypeWindowModes value, set by each mode method. WindowSetup, the
        /// credit/debit SelectionChanged handler and the Tab filter all branch on it by string
        /// equality.
        /// </summary>
        public string SelectedPaymentTypeWindowModes
        {
            get
            {
                return _SelectedPaymentTypeWindowModes;
            }
            set
            {

                _SelectedPaymentTypeWindowModes = value;
                RaisePropertyChanged("SelectedPaymentTypeWindowModes");
            }
        }

        /// <summary>
        /// InitializeComponent must run before any named control is touched. The credit/debit list
        /// and both timer handlers must exist before IntegrationSetup runs, because the starting
        /// mode validates the list and may begin reading input at once.
        /// </summary>
        public AddCardConnectWalletWindowV1(POSApp.Data.DataModels.Customer customer, int? aRegisterTabNumber, int? aSeatTabNumber, POSApp.Data.DataModels.POSOrder aPOSOrder)
        {
            InitializeComponent();

            refreshLogo.Visibility = Visibility.Visible;
            this.POSOrder = aPOSOrder;
            this.RegisterTabNumber = aRegisterTabNumber;
            // Result starts as Cancel and changes only when a HID swipe is read.
            this.Result = CardSwipeDialogResult.Cancel;

            // Index 0 is the "Select" placeholder. Every validation treats SelectedIndex 0 as no
            // choice, and code further on reads SelectedItem as "Credit" or "Debit".
            List<string> DebitOrCreditTypeList_DataSource = new List<string>();
            DebitOrCreditTypeList_DataSource.Add("Select");
            DebitOrCreditTypeList_DataSource.Add("Credit");
            DebitOrCreditTypeList_DataSource.Add("Debit");

            this.DebitOrCreditTypeList.ItemsSource = DebitOrCreditTypeList_DataSource;
            // Handlers are attached once here. The intervals are set each time a timer is started,
            // not here.
            dispatcherTimer.Tick += dispatcherTimer_Tick;
            dispatcherTimerPay.Tick += dispatcherTimerPay_Tick;
            IntegrationSetup();



        }
        public void IntegrationSetup()
        {
            // Each getter can return null, and a null account turns off its flag below.
            CardConnectAccount = POSApp.Models.CommonFunctions.GetCardConnectAccountForSale();
            CloverConnectAccount = POSApp.Models.CommonFunctions.GetCloverConnectAccountForSale();
            FirstPayAccount = POSApp.Models.CommonFunctions.GetFPAccountForSale();
            // An account counts only when it exists and the selected course also lists at least
            // one account of that kind.
            if (CardConnectAccount!=null)
            {
                // If CardConnectAccounts is null, ?. yields a null count and null > 0 is false, so
                // the flag is cleared instead of the code throwing. The same rule holds for the
                // Clover and First Pay lists below.
                if (ApplicationData.Instance.SelectedCourse.CardConnectAccounts?.Count > 0)
                {
                    IsCardConnectIntegration = true;
                }
                else
                {
                    IsCardConnectIntegration = false;
                }
            }
            else
            {
                IsCardConnectIntegration = false;
            }
            if (CloverConnectAccount != null)
            {
                if (ApplicationData.Instance.SelectedCourse.CloverConnectAccounts?.Count > 0)
                {
                    // Clover is offered only when its account has UseSwipe set. A null account or
                    // flag counts as false.
                    if(CloverConnectAccount?.UseSwipe??false)
                    {
                        IsCloverConnectIntegration = true;
                    }
                    else
                    {
                        IsCloverConnectIntegration = false;
                    }
                   
                }
                else
                {
                    IsCloverConnectIntegration = false;
                }
            }
            else
            {
                IsCloverConnectIntegration = false;
            }
            if (FirstPayAccount != null)
            {
                if (ApplicationData.Instance.SelectedCourse.FirstPayAccounts?.Count > 0)
                {
                    IsFirstPayIntegration = true;
                }
                else
                {
                    IsFirstPayIntegration = false;
                }

            }
            else
            {
                IsFirstPayIntegration = false;
            }

            POSApp.Models.CardConnectAccount CardConnectAccountForClub = new POSApp.Models.CardConnectAccount();
            // This is a separate lookup from the sale account read above. The two accounts may
            // differ, and only this one controls manual entry.
            CardConnectAccountForClub = POSApp.Models.CommonFunctions.GetCardConnectAccountForClub();
            // Manual entry in the POS depends on the club-level CardConnect account, not the sale
            // account.
            if (CardConnectAccountForClub?.AllowManualentryfromPOS == true)
            {
                IsCardConnectAllowManualentryfromPOS = true;
            }
            else
            {
                IsCardConnectAllowManualentryfromPOS = false;
            }

            // The startup mode follows a fixed priority: CardConnect swipe, then Clover (only when
            // First Pay is off), then First Pay manual entry. With none of them, everything is
            // hidden.
            if (IsCardConnectIntegration)
            {
                if (IsCardConnectAllowManualentryfromPOS)
                {
                    // The hosted form is loaded only when manual entry is allowed, so
                    // GetIframeData has no document otherwise.
                    POSApp.Handler.CardConnectPaymentHandler.LoadIFrame(this.CCIframeWebBrowser);
                }
                // Swipe mode is the starting mode even when the hosted form was loaded. The form
                // is reached through the AddManuallyinPOS button that ShowAllButtons shows.
                SwipeonMagtekAugusta();
                
            }
            else if (IsCloverConnectIntegration && !IsFirstPayIntegration)
            {
                // When Clover and First Pay are both on, First Pay manual entry starts instead,
                // and Clover stays reachable through its own button.
                InsertSwipeTapOnReaderClover();
            }
            else if (IsFirstPayIntegration)
            {
                AddManuallyinPOSFirstPay();
            }
            else
            {
                // At construction no mode has been set, so SelectedPaymentTypeWindowModes stays
                // null. Every panel and button stays hidden, and WindowSetup is never called on
                // this branch.
                HideAllComponents();
            }

            if (IsFirstPayIntegration)
            {
                #region Card Expiration Year Month

                // WPF rejects setting ItemsSource while Items still holds entries, so both lists
                // are cleared first.
                ComboBoxYear.Items.Clear();
                ComboBoxMonth.Items.Clear();

                List<string> yearsDataSource = new List<string>();
                yearsDataSource.Add("YY");
                // The year list starts at the current year and has 50 entries after the "YY"
                // placeholder. For example, a current year of 2024 gives 2024–2073.
                Enumerable.Range(DateTime.Today.Year, 50).ToList().ForEach(x => yearsDataSource.Add((x).ToString()));
                // Index 0 of each list is the placeholder that ValidationAddManuallyinPOSFirstPay
                // rejects. AddManuallyinPOSFirstPayAuth later takes the two characters starting at
                // index 2 of the chosen year entry.
                ComboBoxYear.ItemsSource = yearsDataSource;


                List<string> monthsDataSource = new List<string>();
                monthsDataSource.Add("MM");
                // Months are zero-padded "01"–"12", so the month string is always two digits.
                Enumerable.Range(1, 12).ToList().ForEach(x => monthsDataSource.Add((x).ToString("00")));
                ComboBoxMonth.ItemsSource = monthsDataSource;
                #endregion

            }

        }

        /// <summary>
        /// Key events on the credit/debit list are marked handled so keyboard input, including
        /// swipe keystrokes, cannot change the selection. It can only be changed with the mouse.
        /// </summary>
        private void DebitOrCreditTypeList_KeyUp(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private void DebitOrCreditTypeList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private void DebitOrCreditTypeList_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Changing credit/debit clears any pending track data and re-runs the check for the
        /// current mode. In First Pay HID mode it reopens the readers and starts swipe detection
        /// again.
        /// </summary>
        private void DebitOrCreditTypeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the text raises txtTrackData_TextChanged. With empty text it starts no
            // timer, but if the new choice is the placeholder, it writes the select message to the
            // swipe label.
            txtTrackData.Text = "";
            // These are separate ifs, but SelectedPaymentTypeWindowModes holds a single value, so
            // at most one of them runs. Each one only re-validates, except the HID branch at the
            // end, which re-enters the whole mode.
            if (SelectedPaymentTypeWindowModes == PaymentTypeWindowModes.SwipeonMagtekAugusta)
            {
                validationTrackData();
               
            }
            if (SelectedPaymentTypeWindowModes == PaymentTypeWindowModes.AddManuallyinPOS)
            {
                ValidationAddManuallyinPOS();
            }
            if (SelectedPaymentTypeWindowModes == PaymentTypeWindowModes.EnterManuallyOnReader)
            {
                validationAuthManual();
            }

            if (SelectedPaymentTypeWindowModes == PaymentTypeWindowModes.InsertSwipeTapOnReader)
            {
                // Only the message is refreshed. A reader request starts again only through the
                // mode button or the request-again button.
                validationInsertSwipeTapOnReader();
            }
            if (SelectedPaymentTypeWindowModes == PaymentTypeWindowModes.InsertSwipeTapOnReaderClover)
            {
                validationInsertSwipeTapOnReaderClover();
            }
            if (SelectedPaymentTypeWindowModes == PaymentTypeWindowModes.AddManuallyinPOSFirstPay)
            {
                ValidationAddManuallyinPOSFirstPay();
            }
            if (SelectedPaymentTypeWindowModes == PaymentTypeWindowModes.AddManuallyinPOSFirstPayMagTekHID)
            {
                
                // Re-entering the mode runs HideAllComponents, which closes any open readers. If a
                // choice is now made, detection then starts afresh with a new device list.
                AddManuallyinPOSFirstPayMagTekHID();
                

            }


        }

    

        private void ButtonSwipeonMagtekAugusta_Click(object sender, RoutedEventArgs e)
        {
            SwipeonMagtekAugusta();
        }
        /// <summary>
        /// Every mode method follows the same order. It hides everything, lets ShowAllButtons
        /// reveal the permitted buttons, records the mode, shows its own panel, hides its own
        /// button again, and then sizes the window. The mode must be set before WindowSetup,
        /// because WindowSetup reads it.
        /// </summary>
        public void SwipeonMagtekAugusta()
        {
            HideAllComponents();
            ShowAllButtons();
            SelectedPaymentTypeWindowModes = PaymentTypeWindowModes.SwipeonMagtekAugusta;

            spSwipeonMagtekAugusta.Visibility = Visibility.Visible;
            // The current mode's own button stays hidden so only the other modes are offered.
            spButtonSwipeonMagtekAugusta.Visibility = Visibility.Hidden;

            // HideAllComponents disables the track box. It is re-enabled only in this mode, so
            // swipe keystrokes are accepted nowhere else.
            txtTrackData.IsEnabled = true;
            // A keyboard-emulating reader types into whatever control has focus, so focus is put
            // on the track box.
            txtTrackData.Focus();

            WindowSetup();
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // If the placeholder is still selected, this shows the select message and returns
            // false. The swipe itself is handled later by the TextChanged handler and the timer,
            // not by this call.
            validationTrackData();
        }

        private void ButtonAddManuallyinPOS_Click(object sender, RoutedEventArgs e)
        {
            AddManuallyinPOS();

        }
        /// <summary>
        /// Shows the hosted card form together with the cardholder name box. The token is read from
        /// the form only when OK is pressed. WindowSetup gives this mode the tallest window, 520.
        /// </summary>
        public void AddManuallyinPOS()
        {
            HideAllComponents();
            ShowAllButtons();
            SelectedPaymentTypeWindowModes = PaymentTypeWindowModes.AddManuallyinPOS;

            spAddManuallyinPOS.Visibility = Visibility.Visible;
            spButtonAddManuallyinPOS.Visibility = Visibility.Hidden;

            // On this path the name is taken only from this box. dispatcherTimerPay_Tick splits it
            // into first and last names.
            spCardHolderName.Visibility = Visibility.Visible;
            WindowSetup();
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            validationTrackData();
        }

        private void ButtonEnterManuallyOnReader_Click(object sender, RoutedEventArgs e)
        {
            EnterManuallyOnReader();
        }
        /// <summary>
        /// Request again re-runs the full mode setup, so a failed or declined reader attempt starts
        /// a completely new request.
        /// </summary>
        private void ButtonEnterManuallyOnReaderRequestagain_Click(object sender, RoutedEventArgs e)
        {
            EnterManuallyOnReader();
        }
        /// <summary>
        /// If credit/debit is chosen, the controls are disabled and a keyed-entry request is queued
        /// to the reader. Otherwise only the validation message is shown, and nothing is sent.
        /// </summary>
        public void EnterManuallyOnReader()
        {
            HideAllComponents();
            ShowAllButtons();
            SelectedPaymentTypeWindowModes = PaymentTypeWindowModes.EnterManuallyOnReader;

            spEnterManuallyOnReader.Visibility = Visibility.Visible;
            spButtonEnterManuallyOnReader.Visibility = Visibility.Hidden;

            spCardHolderName.Visibility = Visibility.Visible;
            WindowSetup();
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            if (validationAuthManual())
            {
                
                lblEnterManuallyOnReaderMessage.Foreground = Brushes.Red;
                lblEnterManuallyOnReaderMessage.Text = "Please enter card details on reader.";
                // EnterManuallyOnReaderAuth turns these controls back on after the reader replies,
                // whether or not the reply was a success.
                EnabledEnterManuallyOnReaderAuth(false);
                // Auth is posted at Background priority so the prompt and the disabled buttons are
                // drawn before the reader request starts.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new SendOrPostCallback(delegate
                {
                   
                    EnterManuallyOnReaderAuth(); 
                }), null);
            }
        }

        private void ButtonInsertSwipeTapOnReader_Click(object sender, RoutedEventArgs e)
        {
            InsertSwipeTapOnReader();
        }
        private void ButtonInsertSwipeTapOnReaderRequestagain_Click(object sender, RoutedEventArgs e)
        {
            InsertSwipeTapOnReader();
        }
        /// <summary>
        /// The same flow as EnterManuallyOnReader, except that the reader is asked for an insert,
        /// swipe or tap instead of keyed entry.
        /// </summary>
        public void InsertSwipeTapOnReader()
        {
            HideAllComponents();
            ShowAllButtons();
            SelectedPaymentTypeWindowModes = PaymentTypeWindowModes.InsertSwipeTapOnReader;

            spInsertSwipeTapOnReader.Visibility = Visibility.Visible;
            spButtonInsertSwipeTapOnReader.Visibility = Visibility.Hidden;

            spCardHolderName.Visibility = Visibility.Visible;
            WindowSetup();
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            if (validationInsertSwipeTapOnReader())
            {
               
                lblInsertSwipeTapOnReaderMessage.Foreground = Brushes.Red;
                lblInsertSwipeTapOnReaderMessage.Text = "Please insert / swipe / Tap on reader.";
                // InsertSwipeTapOnReaderAuth re-enables these controls once the reader replies.
                EnabledInsertSwipeTapOnReader(false);
                // Background priority lets the prompt render before waiting on the reader.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new SendOrPostCallback(delegate
                { 
                    InsertSwipeTapOnReaderAuth(); 
                }), null);
               
              
            }
           
        }
        /// <summary>
        /// Every mode panel and button is hidden and open HID readers are closed. Each mode method
        /// then shows only its own panel.
        /// </summary>
        public void HideAllComponents()
        {
            // The name panel is hidden by default. The hosted-form, CardConnect reader and First
            // Pay manual modes each show it again.
            spCardHolderName.Visibility = Visibility.Hidden;

            spSwipeonMagtekAugusta.Visibility = Visibility.Hidden;
            spButtonSwipeonMagtekAugusta.Visibility = Visibility.Hidden;

            // A disabled box cannot take keyboard focus, so stray reader keystrokes are not
            // collected outside swipe mode.
            txtTrackData.IsEnabled = false;

            spAddManuallyinPOS.Visibility = Visibility.Hidden;
            spButtonAddManuallyinPOS.Visibility = Visibility.Hidden;

            spEnterManuallyOnReader.Visibility = Visibility.Hidden;
            spButtonEnterManuallyOnReader.Visibility = Visibility.Hidden;

            spInsertSwipeTapOnReader.Visibility = Visibility.Hidden;
            spButtonInsertSwipeTapOnReader.Visibility = Visibility.Hidden;

            spInsertSwipeTapOnReaderClover.Visibility = Visibility.Hidden;
            spButtonInsertSwipeTapOnReaderClover.Visibility = Visibility.Hidden;

            spAddManuallyinPOSFirstPay.Visibility = Visibility.Hidden;
            spButtonAddManuallyinPOSFirstPay.Visibility = Visibility.Hidden;

            spAddManuallyinPOSFirstPayMagTekHID.Visibility = Visibility.Hidden;
            spButtonAddManuallyinPOSFirstPayMagTekHID.Visibility = Visibility.Hidden;

            // Closing the readers here means switching away from HID mode stops further swipe
            // callbacks.
            StopSwipeDetection();



        }
        /// <summary>
        /// Despite its name, this hides every mode button first and then shows only some of them.
        /// With only Clover on, or with no integration on, no branch matches and all buttons stay
        /// hidden.
        /// </summary>
        public void ShowAllButtons()
        {
            spButtonAddManuallyinPOS.Visibility = Visibility.Hidden;
            spButtonSwipeonMagtekAugusta.Visibility = Visibility.Hidden;
            spButtonEnterManuallyOnReader.Visibility = Visibility.Hidden;
            spButtonInsertSwipeTapOnReader.Visibility = Visibility.Hidden;
            spButtonInsertSwipeTapOnReaderClover.Visibility = Visibility.Hidden;
            spButtonAddManuallyinPOSFirstPay.Visibility = Visibility.Hidden;
            spButtonAddManuallyinPOSFirstPayMagTekHID.Visibility = Visibility.Hidden;


            // All buttons are hidden first, then shown by which integrations are on. CardConnect
            // wins over First Pay when both are on.
            if (IsCardConnectIntegration && IsCloverConnectIntegration)
            {
                // This is the same condition under which IntegrationSetup loads the hosted form.
                if(IsCardConnectAllowManualentryfromPOS)
                {
                    spButtonAddManuallyinPOS.Visibility = Visibility.Visible;
                }
                spButtonSwipeonMagtekAugusta.Visibility = Visibility.Visible;
                spButtonInsertSwipeTapOnReaderClover.Visibility = Visibility.Visible;

            }
            else if (IsCardConnectIntegration && !IsCloverConnectIntegration)
            {
                if (IsCardConnectAllowManualentryfromPOS)
                {
                    spButtonAddManuallyinPOS.Visibility = Visibility.Visible;
                }
                spButtonSwipeonMagtekAugusta.Visibility = Visibility.Visible;
                // Reader entry buttons need a non-empty HSN on the CardConnect account, and they
                // are shown only when Clover is off.
                if (CardConnectAccount?.HSN != null)
                {
                    if (CardConnectAccount?.HSN != "")
                    {
                        spButtonEnterManuallyOnReader.Visibility = Visibility.Visible;
                        spButtonInsertSwipeTapOnReader.Visibility = Visibility.Visible;
                    }
                }

            }
            else if (IsFirstPayIntegration && IsCloverConnectIntegration)
            {
                // Reached only when CardConnect is off. Clover reader entry is then offered next
                // to both First Pay modes.
                spButtonInsertSwipeTapOnReaderClover.Visibility = Visibility.Visible;
                spButtonAddManuallyinPOSFirstPay.Visibility = Visibility.Visible;
                spButtonAddManuallyinPOSFirstPayMagTekHID.Visibility = Visibility.Visible;
            }
            else if (IsFirstPayIntegration && !IsCloverConnectIntegration)
            {

                spButtonAddManuallyinPOSFirstPay.Visibility = Visibility.Visible;
                spButtonAddManuallyinPOSFirstPayMagTekHID.Visibility = Visibility.Visible;
            }
        }


        /// <summary>
        /// Height depends on the mode: 520 for the hosted form, 350 for First Pay manual entry, 320
        /// otherwise. Any unmatched mode keeps 320 and the old title.
        /// </summary>
        public void WindowSetup()
        {

            // The default height for modes not listed below, including a null mode.
            double windowHeight = 320;
            if (SelectedPaymentTypeWindowModes == PaymentTypeWindowModes.SwipeonMagtekAugusta)
            {
                this.txtWindowTitle.Text = "Magtek / Augusta - Manage Order Wallets";
                windowHeight = 320;
            }
            else if (SelectedPaymentTypeWindowModes == PaymentTypeWindowModes.AddManuallyinPOS)
            {
                this.txtWindowTitle.Text = "Card Connect - Manage Order Wallets";
                windowHeight = 520;
            }
            else if (SelectedPaymentTypeWindowModes == PaymentTypeWindowModes.EnterManuallyOnReader)
            {
                this.txtWindowTitle.Text = "Card Connect Reader - Manage Order Wallets";
                windowHeight = 320;
            }
            else if (SelectedPaymentTypeWindowModes == PaymentTypeWindowModes.InsertSwipeTapOnReader)
            {
                this.txtWindowTitle.Text = "Card Connect Reader - Manage Order Wallets";
                windowHeight = 320;
            }
            else if (SelectedPaymentTypeWindowModes == PaymentTypeWindowModes.InsertSwipeTapOnReaderClover)
            {
                this.txtWindowTitle.Text = "Clover Reader - Manage Order Wallets";
                windowHeight = 320;
            }
            else if (SelectedPaymentTypeWindowModes == PaymentTypeWindowModes.AddManuallyinPOSFirstPay)
            {
                this.txtWindowTitle.Text = "First Pay - Manage Order Wallets";
                windowHeight = 350;
            }
            else if (SelectedPaymentTypeWindowModes == PaymentTypeWindowModes.AddManuallyinPOSFirstPayMagTekHID)
            {
                this.txtWindowTitle.Text = "First Pay Magtek(HID) - Manage Order Wallets";
                windowHeight = 320;
            }
            // Height is set on every call, so leaving the 520-high form mode shrinks the window
            // again.
            this.Height = windowHeight;

        }
        private void CCIframeWebBrowser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
           
        }
        /// <summary>
        /// Reads the form token first, then checks credit/debit, then checks the token itself. For
        /// example, a token with errorCode "0" and a chosen type returns true. errorCode is
        /// compared as text, so any other value fails, and its errorMessage is shown.
        /// </summary>
        public bool ValidationAddManuallyinPOS()
        {

            // The form is read before the credit/debit check, so it is read even when that check
            // fails.
            POSApp.Models.CCAuthToken objcctoken = GetIframeData();
            lblAddManuallyinPOSMessage.Text = "";
            if (DebitOrCreditTypeList.SelectedIndex == 0)
            {
                DebitOrCreditTypeList.Focus();
                lblAddManuallyinPOSMessage.Foreground = Brushes.Red;
                lblAddManuallyinPOSMessage.Text = "Select credit or debit option";
                return false;
            }
            // A null token means the hosted form has produced nothing yet. Any errorCode other
            // than "0" is a form-side error, and its message is shown.
            if (objcctoken == null)
            {
                lblAddManuallyinPOSMessage.Foreground = Brushes.Red;
                lblAddManuallyinPOSMessage.Text = "Please check card number / Expiration date / CVV.";
                return false;
            }
            else if (objcctoken?.errorCode != "0")
            {
                // OK is turned back on here so the user can correct the form and press it again.
                ButtonOk.IsEnabled = true;
                lblAddManuallyinPOSMessage.Text = objcctoken?.errorMessage + "; Please check Card Number / Expiration Date / CVV.";
                lblAddManuallyinPOSMessage.Foreground = Brushes.Red;
                return false;
            }
            return true;


        }

        /// <summary>
        /// Parses the form's current state on every call, with no caching. The tick after OK
        /// therefore sees any edits made during the two-second wait.
        /// </summary>
        private POSApp.Models.CCAuthToken GetIframeData()
        {
            HtmlDocument doc = new HtmlDocument();
            // The hosted form's page HTML is read back and the JSON in the value attribute of
            // element "mytokens" is parsed as the token. If the element is missing, GetElementbyId
            // returns null and the next access throws.
            string innerHtml = ((dynamic)CCIframeWebBrowser.Document).documentElement.InnerHtml;
            doc.LoadHtml(innerHtml);
            return JsonConvert.DeserializeObject<POSApp.Models.CCAuthToken>(doc.GetElementbyId("mytokens").Attributes["value"].Value);
        }

       
        /// <summary>
        /// The second half of the hosted-form OK. It re-validates, splits the typed name, reads the
        /// token and expiry from the form, and hands a CCInformation to
        /// HandleCardConnectManualInput, which goes on to store the wallet.
        /// </summary>
        private void dispatcherTimerPay_Tick(object sender, EventArgs e)
        {
           
             // The timer is stopped first so it fires once per OK click.
             dispatcherTimerPay.Stop();

            if (ValidationAddManuallyinPOS())
            {

                string creditcardName = (RadWatermarkTextBoxCCName.Text ?? "").Trim();
                // Validation has ruled out index 0, so this is "Credit" or "Debit".
                string CreditOrDebit = DebitOrCreditTypeList.SelectedItem.ToString();
                string first_name;
                string last_name;

                // Name split rule: with three or more words, the first two become the first name
                // and the third the last name, and later words are dropped. For example, "Mary Ann
                // Lee Smith" gives "Mary Ann" / "Lee". With two words they split one each. One
                // word, or an empty name (Split returns a single ""), gives an empty last name.
                string[] nameArray = creditcardName.Split(' ');
                if (nameArray.Count() > 2)
                {
                    first_name = nameArray[0] + " " + nameArray[1]; ;
                    last_name = nameArray[2];
                }
                else if (nameArray.Count() == 2)
                {
                    first_name = nameArray[0]; ;
                    last_name = nameArray[1];
                }
                else
                {
                    first_name = nameArray[0]; ;
                    last_name = "";
                }

                // The form is parsed a second time here, after validation already parsed it. Both
                // reads see the same document unless it changed in between.
                POSApp.Models.CCAuthToken objcctoken = GetIframeData();
                // Form expiry is split with the year first: the first four characters become
                // ExpirationYear, and the rest become ExpirationMonth. CCNumber is the token, so
                // the wallet's last four characters come from the token.
                POSApp.Models.CCInformation cCInformation = new POSApp.Models.CCInformation()
                {
                    CCName = creditcardName,
                    Token = objcctoken.token,
                    CCExpiration = objcctoken.expiry,
                    ExpirationYear = POSApp.Handler.CardConnectPaymentHandler.GetSubString(objcctoken.expiry, 0, 4),
                    ExpirationMonth = POSApp.Handler.CardConnectPaymentHandler.GetSubString(objcctoken.expiry, 4, objcctoken.expiry.Length),
                    CCNumber = objcctoken.token,
                    CCecomind =POSApp.Models.CardConnectEcomind.E,
                    CCcof = POSApp.Models.CardConnectcof.C,
                    CCcofscheduled = POSApp.Models.CardConnectcofscheduled.N
                };
                // From here the flow is shared with EnterManuallyOnReaderAuth through the same
                // builder and completion method.
                HandleCardConnectManualInput(cCInformation, first_name, last_name, CreditOrDebit);
            }
            else
            {
                // If the re-check fails, the controls disabled at OK are turned back on.
                this.EnabledAllButtonsAddManuallyinPOS(true);
            }

        }
        /// <summary>
        /// Nothing is disabled unless validation passes. A failing check leaves its message on
        /// screen and keeps the controls usable.
        /// </summary>
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {

          

            if (ValidationAddManuallyinPOS())
            {
                EnabledAllButtonsAddManuallyinPOS(false);


                // The token is read again two seconds after OK, on the pay timer tick, not at the
                // moment of the click. All controls stay disabled meanwhile.
                dispatcherTimerPay.Interval = new TimeSpan(0, 0, 2);
                dispatcherTimerPay.Start();

             }

        }
        /// <summary>
        /// Only D0–D9 and NumPad0–NumPad9 get through; every other key, including editing keys, is
        /// marked handled.
        /// </summary>
        public void handleForNonNumericKey(KeyEventArgs e)
        {
            if (e.Key >= Key.D0 && e.Key <= Key.D9 || e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
                return;
            }
            else
            {
                e.Handled = true;
            }
        }


        /// <summary>
        /// PreviewExecuted runs before the text box executes the command, so marking it handled
        /// stops the clipboard action.
        /// </summary>
        private void RadWatermarkTextBoxCCName_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            handleShortcutCommands(e);
        }

        /// <summary>
        /// Copy, cut and paste are cancelled on the card fields, so their values can only be typed.
        /// </summary>
        private static void handleShortcutCommands(ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing runs OnClosed, which stops HID detection.
            this.Close();
        }


        /// <summary>
        /// Used by the track-data path after the name box has been filled from the track.
        /// </summary>
        public string GetCardHolderFirstName()
        {
            // The first word is the first name. Split always returns at least one element, so an
            // empty box gives "".
            string[] stringarray = RadWatermarkTextBoxCCName.Text.Split(' ');
            if (stringarray.Count() > 0)
            {
                return stringarray[0];
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Everything after the first word is the last name. For example, "Ann Marie Lee" gives
        /// "Marie Lee". This differs from the three-word rule used on the other paths.
        /// </summary>
        public string GetCardHolderLastName()
        {
            // For example, "Ann" splits into one element, so "" is returned, while "Ann Lee" gives
            // "Lee".
            string[] stringarray = RadWatermarkTextBoxCCName.Text.Split(' ');
            if (stringarray.Count() > 1)
            {
                stringarray = stringarray.Skip(1).ToArray();
                if (stringarray.Count() > 0)
                {
                    return string.Join(" ", stringarray);
                }
            }
            return "";

        }
        /// <summary>
        /// Readers are closed after the window closes so no swipe arrives at a closed dialog.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            // The base close runs first, and the readers are closed after it.
            base.OnClosed(e);
            StopSwipeDetection();
        }

       

        /// <summary>
        /// Switches the hosted form, every mode button, both close buttons, OK and the credit/debit
        /// list together. While OK's two-second wait and the store are pending, nothing can change
        /// mode or close the window.
        /// </summary>
        public void EnabledAllButtonsAddManuallyinPOS(bool IsEnabled)
        {
            CCIframeWebBrowser.IsEnabled = IsEnabled;
            spButtonSwipeonMagtekAugusta.IsEnabled = IsEnabled;
            spButtonEnterManuallyOnReader.IsEnabled = IsEnabled;
            spButtonInsertSwipeTapOnReader.IsEnabled = IsEnabled;
            spButtonInsertSwipeTapOnReaderClover.IsEnabled = IsEnabled;
            spButtonAddManuallyinPOS.IsEnabled = IsEnabled;
           
            ButtonClose.IsEnabled = IsEnabled;
            ButtonCloseHeader.IsEnabled = IsEnabled;


            ButtonOk.IsEnabled = IsEnabled;
            DebitOrCreditTypeList.IsEnabled = IsEnabled;

            spButtonAddManuallyinPOSFirstPay.IsEnabled = IsEnabled;
            spButtonAddManuallyinPOSFirstPayMagTekHID.IsEnabled = IsEnabled;

        }



        /// <summary>
        /// Only the credit/debit choice is checked, because the reader supplies the card details.
        /// </summary>
        private bool validationInsertSwipeTapOnReader()
        {
            if (DebitOrCreditTypeList.SelectedIndex == 0)
            {
                lblInsertSwipeTapOnReaderMessage.Foreground = Brushes.Red;
                lblInsertSwipeTapOnReaderMessage.Text = "Select credit or debit option";
                return false;
            }
            return true;


        }
        /// <summary>
        /// Locks mode switching, both close buttons, request again and the list while the reader is
        /// waiting for a card.
        /// </summary>
        public void EnabledInsertSwipeTapOnReader(bool IsEnabled)
        {
            spButtonSwipeonMagtekAugusta.IsEnabled = IsEnabled;
            spButtonEnterManuallyOnReader.IsEnabled = IsEnabled;
            spButtonInsertSwipeTapOnReader.IsEnabled = IsEnabled;
            spButtonInsertSwipeTapOnReaderClover.IsEnabled = IsEnabled;
            spButtonAddManuallyinPOS.IsEnabled = IsEnabled;
            ButtonClose.IsEnabled = IsEnabled;
            ButtonCloseHeader.IsEnabled = IsEnabled;
            ButtonInsertSwipeTapOnReaderRequestagain.IsEnabled = IsEnabled;
            DebitOrCreditTypeList.IsEnabled = IsEnabled;

        }
        /// <summary>
        /// Queued through the dispatcher, so it starts on the UI thread and, in WPF, resumes there
        /// after the await. That is what lets it write labels directly. A successful reply becomes
        /// a CCInformation for HandleCardConnectInsertSwipeTapOnReader.
        /// </summary>
        private async void InsertSwipeTapOnReaderAuth()
        {
            POSApp.DataAccessHelper.CardConnectDataAccess cx = new POSApp.DataAccessHelper.CardConnectDataAccess();
            // Capture "false" with amount "0" asks the reader for an authorization that is not
            // captured, used here only to get a token.
            POSApp.Models.AuthRequest AuthRequest = new POSApp.Models.AuthRequest()
            {
                capture = "false",
                amount="0"
            };
           
            POSApp.Models.CardConnectResponsecustom lResponsecustom = await cx.AuthBoltInsertSwipeTapOnReaderAsync(AuthRequest);

            // errorCount stays 0 only on success. Any failure leaves errormessage, either the
            // default or text from the reply, to be shown below.
            int errorCount = 0;
            string errormessage = "Unknown error occurred: Empty response received";
            if (lResponsecustom != null)
            {
                if (lResponsecustom.IsSuccess == true)
                {
                   
                    // Clears the waiting prompt before the store starts.
                    lblInsertSwipeTapOnReaderMessage.Text = "";

                    POSApp.Models.CCAuthResponse objcctoken = lResponsecustom.paymentResponse;
                    String month = "";
                    String year = "";
                    String username = "";
                    // Reader expiry is read as MMYY, the opposite order from the hosted form. For
                    // example, "0927" gives month "09" and year "27".
                    month = POSApp.Handler.CardConnectPaymentHandler.GetSubString(objcctoken.expiry, 0, 2);
                    year = POSApp.Handler.CardConnectPaymentHandler.GetSubString(objcctoken.expiry, 2, objcctoken.expiry.Length);
                    username = objcctoken?.name?.ToString();
                    string creditcardName = (RadWatermarkTextBoxCCName.Text ?? "").Trim();
                    if (string.IsNullOrEmpty(creditcardName))
                    {
                        creditcardName = username;
                        RadWatermarkTextBoxCCName.Text = username;
                    }
                    string CreditOrDebit = DebitOrCreditTypeList.SelectedItem.ToString();
                    string first_name;
                    string last_name;

                    // The same name split as the other paths. A typed cardholder name takes
                    // priority, and the name returned by the reader is used only when the box is
                    // empty.
                    string[] nameArray = creditcardName.Split(' ');
                    if (nameArray.Count() > 2)
                    {
                        first_name = nameArray[0] + " " + nameArray[1]; ;
                        last_name = nameArray[2];
                    }
                    else if (nameArray.Count() == 2)
                    {
                        first_name = nameArray[0]; ;
                        last_name = nameArray[1];
                    }
                    else
                    {
                        first_name = nameArray[0]; ;
                        last_name = "";
                    }

                    POSApp.Models.CCInformation cCInformation = new POSApp.Models.CCInformation()
                    {
                        CCName = creditcardName,
                        CCNumber = objcctoken?.token,
                        CCExpiration = objcctoken?.expiry,
                        ExpirationYear = year,
                        ExpirationMonth = month,
                        Token = objcctoken?.token,
                        CCecomind=POSApp.Models.CardConnectEcomind.E,
                        CCcof= POSApp.Models.CardConnectcof.C,
                        CCcofscheduled= POSApp.Models.CardConnectcofscheduled.N
                        
                    };
                    HandleCardConnectInsertSwipeTapOnReader(cCInformation, first_name, last_name, CreditOrDebit);
                }
                else
                {
                    // Error text priority: the processor's errorResponse message first, then the
                    // wrapper Message, then the default "empty response" text.
                    if (lResponsecustom?.errorResponse?.errorMessage != null && lResponsecustom?.errorResponse?.errorMessage != "")
                    {
                        errormessage = lResponsecustom?.errorResponse?.errorMessage;
                    }
                    else if (lResponsecustom?.Message != null && lResponsecustom?.Message != "")
                    {
                        errormessage = lResponsecustom?.Message;
                    }
                    errorCount++;
                }
            }
            else
            {
                errorCount++;
            }


            // HandleCardConnectInsertSwipeTapOnReader calls an async void method, which returns at
            // its first await. This line therefore runs while the order save and wallet post may
            // still be in progress.
            EnabledInsertSwipeTapOnReader(true);
            if (errorCount != 0)
            {
            lblInsertSwipeTapOnReaderMessage.Foreground = Brushes.Red;
            lblInsertSwipeTapOnReaderMessage.Text = errormessage;
             
            }

        }
        /// <summary>
        /// Builds a fresh CardConnect body from the reader result. cardType is always empty, and
        /// the token arrives both as CCNumber and as Token through CCInformation.
        /// </summary>
        private void HandleCardConnectInsertSwipeTapOnReader(POSApp.Models.CCInformation ccInformation, string firstName, string lastName, string creditdebit)
        {
            cardConnectRequestBody = new POSApp.Data.DataModels.CardConnect.CardConnectCreditRequestBody();
            cardConnectRequestBody.payment_method.credit_card.first_name = firstName;
            cardConnectRequestBody.payment_method.credit_card.last_name = lastName;
            cardConnectRequestBody.payment_method.credit_card.full_name = ccInformation.CCName;
            cardConnectRequestBody.payment_method.credit_card.number = ccInformation.CCNumber;

            cardConnectRequestBody.payment_method.credit_card.year = ccInformation.ExpirationYear;
            cardConnectRequestBody.payment_method.credit_card.month = ccInformation.ExpirationMonth;
            cardConnectRequestBody.payment_method.credit_card.CreditOrDebit = creditdebit;
            cardConnectRequestBody.payment_method.credit_card.creditCardToken = ccInformation.Token;
            cardConnectRequestBody.payment_method.credit_card.cardType = "";
            CardConnectCCTokenGeneratedCompleteEventInsertSwipeTapOnReader(cardConnectRequestBody);

        }
        /// <summary>
        /// Completion for the insert/swipe/tap reader path. It updates the order name and saves a
        /// new order when ID is 0. It then builds and posts the wallet request, and on success
        /// flags and re-adds the order and closes. The catch shows any exception in a message box.
        /// </summary>
        public async void CardConnectCCTokenGeneratedCompleteEventInsertSwipeTapOnReader(POSApp.Data.DataModels.CardConnect.ICardConnectRequest paymentResponse)
        {
            try
            {
                if (paymentResponse != null)
                {
                    var cardConnectRequestBody = (paymentResponse as POSApp.Data.DataModels.CardConnect.CardConnectCreditRequestBody);
                    // Set before the initial save, so the name is already on POSOrder when
                    // CreateOrderRequestForInitialSave builds its request.
                    POSOrder.CustomerName = cardConnectRequestBody.payment_method.credit_card.full_name;

                    // A new order (ID 0) is saved first so that POSOrder.ID is set before
                    // BuildCardConnectCardWalletRequest copies it into OrderId. If the save
                    // returns no record, nothing is stored and the window stays open.
                    if (POSOrder.ID == 0)
                    {
                        POSApp.Data.DataModels.CreateOrderRequestBody lrequestbody = POSOrder.CreateOrderRequestForInitialSave();
                        // The response must hold a Record. Otherwise nothing is posted, and
                        // control falls through to re-enabling the controls.
                        POSApp.Data.DataModels.CreateOrderResponseBody lresponse = await POSOrder.SaveForIdAsync(lrequestbody);
                        if (lresponse != null && lresponse.Record != null)
                        {

                            var CustomerCardWalletRequest = BuildCardConnectCardWalletRequest(paymentResponse);
                            // AddWalletAgainstOrder1 cuts CCNumber to its last four characters
                            // before posting.
                            var walletResponse = await AddWalletAgainstOrder1(CustomerCardWalletRequest);
                            // walletResponse.Content is parsed before the status code is checked.
                            // A body that is empty or not JSON ends in the catch, which shows an
                            // error message.
                            var lstandardPOSAPIResponse = JsonConvert.DeserializeObject<POSApp.Models.StandardPOSAPIResponse>(walletResponse.Content);

                            // Only HTTP OK with Status 1 counts as stored. The order is then
                            // flagged, re-added to the order list, and the window closes. Status 0
                            // shows the server message and closes. Any other result leaves the
                            // window open, and the finally block re-enables the controls.
                            if (walletResponse.StatusCode == HttpStatusCode.OK && lstandardPOSAPIResponse.Status == 1)
                            {
                                // The order list and the window are touched on the UI dispatcher
                                // because this method resumes after awaits.
                                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    POSOrder.hasWalletForOrder = true;
                                    POSOrder.CustomerName = cardConnectRequestBody.payment_method.credit_card.full_name;

                                    ApplicationData.Instance.OrderViewModel.AddOrder(POSOrder);
                                    this.Close();
                                }));
                            }
                            else if (walletResponse.StatusCode == HttpStatusCode.OK && lstandardPOSAPIResponse.Status == 0)
                            {
                                // A Status 0 refusal also closes the window, after the user
                                // dismisses the message.
                                System.Windows.Forms.MessageBox.Show(lstandardPOSAPIResponse.Message.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                                this.Close();
                            }
                        }
                    }
                    else
                    {

                        // An order that already has an ID skips the save and posts the wallet
                        // straight away.
                        var CustomerCardWalletRequest = BuildCardConnectCardWalletRequest(paymentResponse);
                        var walletResponse = await AddWalletAgainstOrder1(CustomerCardWalletRequest);
                        var lstandardPOSAPIResponse = JsonConvert.DeserializeObject<POSApp.Models.StandardPOSAPIResponse>(walletResponse.Content);

                        if (walletResponse.StatusCode == HttpStatusCode.OK && lstandardPOSAPIResponse.Status == 1)
                        {
                            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                POSOrder.hasWalletForOrder = true;
                                ApplicationData.Instance.OrderViewModel.AddOrder(POSOrder);
                                this.Close();
                            }));
                        }
                        else if (walletResponse.StatusCode == HttpStatusCode.OK && lstandardPOSAPIResponse.Status == 0)
                        {
                            System.Windows.Forms.MessageBox.Show(lstandardPOSAPIResponse.Message.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                            this.Close();
                        }

                    }

                    EnabledInsertSwipeTapOnReader(true);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Unable to save the card: " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                
            }
            finally
            {
                // This runs whether or not the store succeeded, so the controls become usable
                // again after any failure, including one handled by the catch.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Turns on both the window as a whole and the reader controls.
                    IsEnabled = true;
                    EnabledInsertSwipeTapOnReader(true);
                }));
            }

        }


        /// <summary>
        /// The same credit/debit-only check as the insert/swipe/tap mode, writing to this mode's
        /// label.
        /// </summary>
        private bool validationAuthManual()
        {
            if (DebitOrCreditTypeList.SelectedIndex == 0)
            {

                lblEnterManuallyOnReaderMessage.Foreground = Brushes.Red;
                lblEnterManuallyOnReaderMessage.Text = "Select credit or debit option";
                return false;
            }
            return true;


        }
        /// <summary>
        /// Shaped like InsertSwipeTapOnReaderAuth, except the reader is asked for keyed entry and
        /// no amount is set. The name comes only from the name box, because this path does not read
        /// a name from the reader reply.
        /// </summary>
        private async void EnterManuallyOnReaderAuth()
        {
            POSApp.DataAccessHelper.CardConnectDataAccess cx = new POSApp.DataAccessHelper.CardConnectDataAccess();
            POSApp.Models.AuthRequest AuthRequest = new POSApp.Models.AuthRequest()
            {
                capture = "false",
              
            };
            POSApp.Models.CardConnectResponsecustom lResponsecustom = await cx.AuthBoltauthManualAsync(AuthRequest);
            int errorCount = 0;
            string errormessage = "Unknown error occurred: Empty response received";
            if (lResponsecustom != null)
            {
                if (lResponsecustom.IsSuccess == true)
                {
                    string creditcardName = (RadWatermarkTextBoxCCName.Text ?? "").Trim();
                    string CreditOrDebit = DebitOrCreditTypeList.SelectedItem.ToString();

                    string first_name;
                    string last_name;
                    string[] nameArray = creditcardName.Split(' ');
                    if (nameArray.Count() > 2)
                    {
                        first_name = nameArray[0] + " " + nameArray[1];
                        last_name = nameArray[2];
                    }
                    else if (nameArray.Count() == 2)
                    {
                        first_name = nameArray[0];
                        last_name = nameArray[1];
                    }
                    else
                    {
                        first_name = nameArray[0];
                        last_name = "";
                    }
                    lblEnterManuallyOnReaderMessage.Text = "";
                    String month = "";
                    String year = "";
                    // The same MMYY split as the other reader path. The year call reads
                    // paymentResponse.expiry without ?., so a missing expiry throws here.
                    month = POSApp.Handler.CardConnectPaymentHandler.GetSubString(lResponsecustom.paymentResponse?.expiry, 0, 2);
                    year = POSApp.Handler.CardConnectPaymentHandler.GetSubString(lResponsecustom.paymentResponse.expiry, 2, lResponsecustom.paymentResponse.expiry.Length);


                    POSApp.Models.CCInformation cCInformation = new POSApp.Models.CCInformation()
                    {
                        CCName = creditcardName,
                        CCNumber = lResponsecustom?.paymentResponse?.token,
                        CCExpiration = lResponsecustom?.paymentResponse?.expiry,
                        ExpirationYear = year,
                        ExpirationMonth = month,
                        Token = lResponsecustom?.paymentResponse?.token,
                        CCecomind = POSApp.Models.CardConnectEcomind.E,
                        CCcof = POSApp.Models.CardConnectcof.C,
                        CCcofscheduled = POSApp.Models.CardConnectcofscheduled.N
                    };
                    // Joins the hosted-form path here: both go through
                    // HandleCardConnectManualInput and CardConnectCCTokenGeneratedCompleteEvent.
                    HandleCardConnectManualInput(cCInformation, first_name, last_name, CreditOrDebit);
                }
                else
                {
                    // Same error text priority as the insert/swipe/tap path.
                    if (lResponsecustom?.errorResponse?.errorMessage != null && lResponsecustom?.errorResponse?.errorMessage != "")
                    {
                        errormessage = lResponsecustom?.errorResponse?.errorMessage;
                    }
                    else if(lResponsecustom?.Message != null && lResponsecustom?.Message != "")
                    {
                        errormessage = lResponsecustom?.Message;
                    }
                    errorCount++;
                }
            }
            else
            {
                errorCount++;
            }
            // As on the insert path, this runs once the wallet method reaches its first await, not
            // after the store has finished.
            EnabledEnterManuallyOnReaderAuth(true);
            if (errorCount != 0)
            {
                lblEnterManuallyOnReaderMessage.Foreground = Brushes.Red;
                lblEnterManuallyOnReaderMessage.Text = errormessage;
            }
        }

        /// <summary>
        /// Switches the mode buttons, both close buttons, the request-again button, the list and
        /// both First Pay buttons.
        /// </summary>
        public void EnabledEnterManuallyOnReaderAuth(bool IsEnabled)
        {
            spButtonSwipeonMagtekAugusta.IsEnabled = IsEnabled;
            spButtonEnterManuallyOnReader.IsEnabled = IsEnabled;
            spButtonInsertSwipeTapOnReader.IsEnabled = IsEnabled;
            spButtonInsertSwipeTapOnReaderClover.IsEnabled = IsEnabled;
            spButtonAddManuallyinPOS.IsEnabled = IsEnabled;
            ButtonClose.IsEnabled = IsEnabled;
            ButtonCloseHeader.IsEnabled = IsEnabled;
            ButtonEnterManuallyOnReaderRequestagain.IsEnabled = IsEnabled;
            DebitOrCreditTypeList.IsEnabled = IsEnabled;
            spButtonAddManuallyinPOSFirstPay.IsEnabled = IsEnabled;
            spButtonAddManuallyinPOSFirstPayMagTekHID.IsEnabled = IsEnabled;
        }
        /// <summary>
        /// The same mapping as HandleCardConnectInsertSwipeTapOnReader, but the result goes to the
        /// completion method shared by the hosted-form, keyed-reader and track-data paths.
        /// </summary>
        private void HandleCardConnectManualInput(POSApp.Models.CCInformation ccInformation, string firstName, string lastName, string creditdebit)
        {
            cardConnectRequestBody = new POSApp.Data.DataModels.CardConnect.CardConnectCreditRequestBody();
            cardConnectRequestBody.payment_method.credit_card.first_name = firstName;
            cardConnectRequestBody.payment_method.credit_card.last_name = lastName;
            cardConnectRequestBody.payment_method.credit_card.full_name = ccInformation.CCName;
            cardConnectRequestBody.payment_method.credit_card.number = ccInformation.CCNumber;

            cardConnectRequestBody.payment_method.credit_card.year = ccInformation.ExpirationYear;
            cardConnectRequestBody.payment_method.credit_card.month = ccInformation.ExpirationMonth;
            cardConnectRequestBody.payment_method.credit_card.CreditOrDebit = creditdebit;
            cardConnectRequestBody.payment_method.credit_card.creditCardToken = ccInformation.Token;
            cardConnectRequestBody.payment_method.credit_card.cardType = "";
            CardConnectCCTokenGeneratedCompleteEvent(cardConnectRequestBody);

        }
        /// <summary>
        /// Shared completion for the hosted form, keyed reader entry and the track-data swipe. The
        /// track path passes the cardConnectRequestBody field itself, already holding the names,
        /// token and expiry. Any exception, including an unreadable response body, ends in the
        /// catch's message box.
        /// </summary>
        public async void CardConnectCCTokenGeneratedCompleteEvent(POSApp.Data.DataModels.CardConnect.ICardConnectRequest paymentResponse)
        {
            try
            {
                if (paymentResponse != null)
                {
                    // This local hides the field of the same name, and the lambdas below capture
                    // the local.
                    var cardConnectRequestBody = (paymentResponse as POSApp.Data.DataModels.CardConnect.CardConnectCreditRequestBody);
                    POSOrder.CustomerName = cardConnectRequestBody.payment_method.credit_card.full_name;

                    // The same save-then-store order as the reader path. A new order must get its
                    // ID before the wallet request is built.
                    if (POSOrder.ID == 0)
                    {
                        POSApp.Data.DataModels.CreateOrderRequestBody lrequestbody = POSOrder.CreateOrderRequestForInitialSave();
                        POSApp.Data.DataModels.CreateOrderResponseBody lresponse = await POSOrder.SaveForIdAsync(lrequestbody);
                        if (lresponse != null && lresponse.Record != null)
                        {

                            var CustomerCardWalletRequest = BuildCardConnectCardWalletRequest(paymentResponse);
                            var walletResponse = await AddWalletAgainstOrder1(CustomerCardWalletRequest);
                            var lstandardPOSAPIResponse = JsonConvert.DeserializeObject<POSApp.Models.StandardPOSAPIResponse>(walletResponse.Content);

                            // Status 1 means stored and Status 0 means refused with a message.
                            // Other outcomes keep the window open for another try.
                            if (walletResponse.StatusCode == HttpStatusCode.OK && lstandardPOSAPIResponse.Status == 1)
                            {
                                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    POSOrder.hasWalletForOrder = true;
                                    POSOrder.CustomerName = cardConnectRequestBody.payment_method.credit_card.full_name;

                                    ApplicationData.Instance.OrderViewModel.AddOrder(POSOrder);
                                    this.Close();
                                }));
                            }
                            else if (walletResponse.StatusCode == HttpStatusCode.OK && lstandardPOSAPIResponse.Status == 0)
                            {
                                System.Windows.Forms.MessageBox.Show(lstandardPOSAPIResponse.Message.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                                this.Close();
                            }
                        }
                    }
                    else
                    {

                        var CustomerCardWalletRequest = BuildCardConnectCardWalletRequest(paymentResponse);
                        var walletResponse = await AddWalletAgainstOrder1(CustomerCardWalletRequest);
                        var lstandardPOSAPIResponse = JsonConvert.DeserializeObject<POSApp.Models.StandardPOSAPIResponse>(walletResponse.Content);

                        if (walletResponse.StatusCode == HttpStatusCode.OK && lstandardPOSAPIResponse.Status == 1)
                        {
                            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                POSOrder.hasWalletForOrder = true;
                                ApplicationData.Instance.OrderViewModel.AddOrder(POSOrder);
                                this.Close();
                            }));
                        }
                        else if (walletResponse.StatusCode == HttpStatusCode.OK && lstandardPOSAPIResponse.Status == 0)
                        {
                            System.Windows.Forms.MessageBox.Show(lstandardPOSAPIResponse.Message.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                            this.Close();
                        }

                    }

                    EnabledEnterManuallyOnReaderAuth(true);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Unable to save the card: " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                
            }
            finally
            {
                // Re-enables the keyed-reader set of controls, whichever path called this method,
                // including the hosted-form and track-data paths.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsEnabled = true;
                    EnabledEnterManuallyOnReaderAuth(true);
                }));
            }

        }


        /// <summary>
        /// Changes the passed request before posting it. A new RestClient is built on every call
        /// against the configured endpoint. The response is returned unchecked, and the callers
        /// test its status code and body.
        /// </summary>
        public async Task<IRestResponse> AddWalletAgainstOrder1(POSApp.Data.DataModels.RequestBody.OrderCardWalletRequestBody customerCardWalletRequestBody)
        {

            // Only the last four characters of CCNumber are sent. On the CardConnect paths
            // CCNumber holds the token, so a token ending "…1111" is stored as "1111". A null
            // CCNumber stays null through the ?. chain, but a value shorter than four characters
            // makes Substring throw.
            customerCardWalletRequestBody.CCNumber = customerCardWalletRequestBody?.CCNumber?.Substring(customerCardWalletRequestBody.CCNumber.Length - 4, 4);
            var restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var restRequest = POSApp.Data.Repository.Utility.CreateSecureRequest(POSApp.Config.RestConfig.AddWalletAgainstOrder, Method.POST, customerCardWalletRequestBody);
            var cancellationTokenSource = new CancellationTokenSource();
            return await restClient.ExecuteTaskAsync(restRequest, cancellationTokenSource.Token);
        }

        /// <summary>
        /// Maps the CardConnect body onto the wallet request. OrderId is read from POSOrder at call
        /// time, so callers build it only after any initial save. Month and year go through
        /// Convert.ToInt32: "07" gives 7, "31" gives 31, and a null string gives 0.
        /// </summary>
        private POSApp.Data.DataModels.RequestBody.OrderCardWalletRequestBody BuildCardConnectCardWalletRequest(POSApp.Data.DataModels.CardConnect.ICardConnectRequest CardConnectResponseBody)
        {
            // A wallet added here is always sent as the default.
            bool IsDefault = true;
            var CardConnectResponse_ = (CardConnectResponseBody as POSApp.Data.DataModels.CardConnect.CardConnectCreditRequestBody);
            return new POSApp.Data.DataModels.RequestBody.OrderCardWalletRequestBody
            {

                FirstName = CardConnectResponse_.payment_method.credit_card.first_name,
                LastName = CardConnectResponse_.payment_method.credit_card.last_name,
                CCName = CardConnectResponse_.payment_method.credit_card.full_name,
                CreatedOn = DateTime.UtcNow,
                CCNumber = CardConnectResponse_.payment_method.credit_card.number,
                CardType = CardConnectResponse_.payment_method.credit_card.cardType,
                ExpMonth = Convert.ToInt32(CardConnectResponse_.payment_method.credit_card.month),
                ExpYear = Convert.ToInt32(CardConnectResponse_.payment_method.credit_card.year),
                SpreedlyToken = CardConnectResponse_.payment_method.credit_card.creditCardToken,
                OrderId = POSOrder.ID,
                IsDefault = IsDefault,
                CreditOrDebit = CardConnectResponse_.payment_method.credit_card.CreditOrDebit,
                PaymentServiceProvider = POSApp.Common.CommonConstants.PaymentMethod.CardConnectPayment

            };
        }

        /// <summary>
        /// The second half of a keyboard-emulated swipe. Two seconds after text arrived, it
        /// re-checks the track, fills the shared request body and sends the track to be tokenized.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {

            dispatcherTimer.Stop();
            // The work is posted back to the UI dispatcher at Background priority, because the
            // text box and labels can only be touched on the UI thread.
            new System.Threading.Thread(() =>
            {
                // A foreground thread keeps the process alive until it ends, but it ends right
                // after queuing the delegate. All track handling therefore runs on the UI thread.
                System.Threading.Thread.CurrentThread.IsBackground = false;
                
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new SendOrPostCallback(delegate
                {

                        // The track is checked again at the moment it is read. Fewer than 50
                        // characters, or no credit/debit choice, clears the box and stops.
                        if (validationTrackData())
                        {
                        // Shown before the tokenize call so the user knows a reply is pending.
                        lblSwipeonMagtekAugustaMessage.Text = "Track has been received; Request has been sent to generate token, please wait to receive token from portal.";
                    POSApp.Handler.CardConnectPaymentHandler cardConnectPaymentHandler = new POSApp.Handler.CardConnectPaymentHandler();
                    // The cardholder name comes from the track. The name box, first/last split and
                    // credit/debit choice are filled into the shared request body before
                    // tokenizing. Expiry and token are added later in the success callback.
                    String username = cardConnectPaymentHandler.GetCardHolderNameFromTrack(this.txtTrackData.Text);
                    // Any name typed earlier is overwritten with the name from the track, so the
                    // first and last names below always come from the track.
                    this.RadWatermarkTextBoxCCName.Text = username;
                    cardConnectRequestBody.payment_method.credit_card.first_name = GetCardHolderFirstName();
                    cardConnectRequestBody.payment_method.credit_card.last_name = GetCardHolderLastName();
                    cardConnectRequestBody.payment_method.credit_card.full_name = RadWatermarkTextBoxCCName.Text;
                    cardConnectRequestBody.payment_method.credit_card.CreditOrDebit = DebitOrCreditTypeList?.SelectedItem?.ToString();
                    cardConnectRequestBody.payment_method.credit_card.cardType = "";

                            // The request carries only the track's name and the track text. The
                            // credit/debit choice stays in the shared body.
                            POSApp.Models.AuthRequest authRequest = new POSApp.Models.AuthRequest()
                            {
                               
                                name = username,
                                TrackData = this.txtTrackData.Text
                            };

                    POSApp.DataAccessHelper.CardConnectDataAccess cx = new POSApp.DataAccessHelper.CardConnectDataAccess();
                    // Tokenizing reports back through one of two callbacks: success goes to the
                    // TrackData handler and failure to the error handler.
                    cx.AuthTokenize(authRequest,
                    new Action<POSApp.Models.CCAuthResponse>(CardConnectCCTokenGeneratedCompleteEventTrackData),
                    new Action<POSApp.Models.AuthErrorResponse>(CardConnectManualPaymentErrorEventTrackData)
                    );
                           
                        }
                        else
                        {
                            // Clearing raises TextChanged again, and with empty text no new timer
                            // starts.
                            txtTrackData.Text = "";
                        }

                }), null);

            }).Start();




        }
        /// <summary>
        /// Runs on every text change. That includes each keystroke a reader types and every clear
        /// done elsewhere in the window.
        /// </summary>
        private void txtTrackData_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Without a credit/debit choice, incoming swipe text is not acted on. Focus is kept on
            // the hidden box so the next swipe still lands there.
            if (DebitOrCreditTypeList.SelectedIndex == 0)
            {
                txtTrackData.Focus();
                lblSwipeonMagtekAugustaMessage.Foreground = Brushes.Red;
                lblSwipeonMagtekAugustaMessage.Text = "Select credit or debit option";
                return;
            }
            if (txtTrackData.Text != "")
            {
                lblSwipeonMagtekAugustaMessage.Foreground = Brushes.Green;
                lblSwipeonMagtekAugustaMessage.Text = "Track data has been received!";
                // After track text arrives, the token request waits two seconds so the rest of the
                // keyboard-emulated swipe can finish arriving before the text is read.
                dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
                // Each change that leaves text in the box starts the timer again with a two-second
                // interval.
                dispatcherTimer.Start();
            }
           
        }
       
        /// <summary>
        /// A placeholder choice fails and moves focus to the list. Non-empty text under 50
        /// characters fails and is cleared. Empty text fails only when ButtonAddManuallyinPOS is
        /// visible, and passes otherwise. For example, a 120-character track with Credit chosen
        /// returns true.
        /// </summary>
        private bool validationTrackData()
        {
            lblSwipeonMagtekAugustaMessage.Text = "";
            // Focus goes to the track box first, and stays there unless the placeholder check
            // moves it to the list.
            this.txtTrackData.Focus();
            if (DebitOrCreditTypeList.SelectedIndex == 0)
            {
                DebitOrCreditTypeList.Focus();
                lblSwipeonMagtekAugustaMessage.Foreground = Brushes.Red;
                lblSwipeonMagtekAugustaMessage.Text = "Select credit or debit option";
                return false;
            }
            if (txtTrackData.Text != "")
            {
                // Track data under 50 characters is taken as a partial or bad read. It is cleared
                // so the next swipe starts from empty.
                if ((txtTrackData.Text)?.Length < 50)
                {
                    txtTrackData.Text = "";
                    lblSwipeonMagtekAugustaMessage.Foreground = Brushes.Red;
                    lblSwipeonMagtekAugustaMessage.Text = "Invalid track data, please insert / swipe again on Magtek / Augusta.";
                    return false;
                }
            }

            else if (txtTrackData.Text == "" && ButtonAddManuallyinPOS.Visibility == Visibility.Visible)
            {
                lblSwipeonMagtekAugustaMessage.Text = "Please insert / swipe card on Magtek / Augusta";
                lblSwipeonMagtekAugustaMessage.Foreground = Brushes.Red;
                return false;
            }
            
            return true;
        }


        /// <summary>
        /// The success callback of the track tokenize call. An approved reply adds the token and
        /// expiry to the shared body and continues to CardConnectCCTokenGeneratedCompleteEvent. Any
        /// exception here, such as a null respstat, is swallowed by the empty catch, and only the
        /// finally runs.
        /// </summary>
        public async void CardConnectCCTokenGeneratedCompleteEventTrackData(POSApp.Models.CCAuthResponse paymentResponse)
        {
            try
            {
                // A null reply does nothing except the finally, which re-enables the window.
                if (paymentResponse != null)
                {
                    // Only respstat "A" is treated as approved. Any other value shows resptext,
                    // clears the track and refocuses it for another swipe.
                    if (paymentResponse.respstat.Equals("A"))
                    {
                        // The token is written as both number and creditCardToken, so
                        // AddWalletAgainstOrder1 keeps the token's last four characters.
                        cardConnectRequestBody.payment_method.credit_card.number = paymentResponse.token;
                        cardConnectRequestBody.payment_method.credit_card.creditCardToken = paymentResponse.token;

                        // Track-data expiry is read as MMYY. For example, "1225" gives month "12"
                        // and year "25". Month and year are written into the shared request body
                        // before it is handed on.
                        cardConnectRequestBody.payment_method.credit_card.month = POSApp.Handler.CardConnectPaymentHandler.GetSubString(paymentResponse?.expiry, 0, 2);
                        cardConnectRequestBody.payment_method.credit_card.year = POSApp.Handler.CardConnectPaymentHandler.GetSubString(paymentResponse?.expiry, 2, 4);
                        // Passes the shared field, whose names and credit/debit choice were filled
                        // in dispatcherTimer_Tick before tokenizing.
                        CardConnectCCTokenGeneratedCompleteEvent(cardConnectRequestBody);

                    }
                    else
                    {
                        // A declined reply writes resptext to the swipe label and waits for
                        // another swipe. Nothing is stored.
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            lblSwipeonMagtekAugustaMessage.Foreground = Brushes.Red;
                            lblSwipeonMagtekAugustaMessage.Text = paymentResponse?.resptext;
                            txtTrackData.Text = "";
                            this.txtTrackData.Focus();
                        }));
                    }
                }
            }
            catch (Exception)
            {
                
            }
            finally
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.IsEnabled = true;
                }));
            }

        }


        /// <summary>
        /// The failure callback of the track tokenize call. All its UI work goes through the
        /// dispatcher, and the window is re-enabled before the messages are shown.
        /// </summary>
        public async void CardConnectManualPaymentErrorEventTrackData(POSApp.Models.AuthErrorResponse paymentResponse)
        {
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.IsEnabled = true;
                StringBuilder stringBuilder = new StringBuilder();
                // The error messages are listed one per line, with a generic text when the list
                // gives none. The track is then cleared for the next swipe.
                foreach (POSApp.Models.ErrorDetails errorDetails in paymentResponse.errors)
                {
                    stringBuilder.AppendLine(errorDetails.message);
                }
                if (String.IsNullOrEmpty(stringBuilder.ToString()))
                {
                    stringBuilder.AppendLine("Internal Server Error Occurred");
                }
                lblSwipeonMagtekAugustaMessage.Text = stringBuilder.ToString();
                txtTrackData.Text = "";
                this.txtTrackData.Focus();
            }));

        }

        /// <summary>
        /// PreviewKeyDown tunnels down from the window, so this handler sees Tab before any child
        /// control can move focus.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {



            // Tab is swallowed in swipe mode so focus cannot leave the hidden track box, which
            // receives the reader's keystrokes.
            if (e.Key == Key.Tab && SelectedPaymentTypeWindowModes == PaymentTypeWindowModes.SwipeonMagtekAugusta)
            {

                e.Handled = true;
                return;

            }
        }


        private void ButtonInsertSwipeTapOnReaderClover_Click(object sender, RoutedEventArgs e)
        {
            InsertSwipeTapOnReaderClover();
        }
        private void ButtonInsertSwipeTapOnReaderRequestagainClover_Click(object sender, RoutedEventArgs e)
        {
            InsertSwipeTapOnReaderClover();
        }
        /// <summary>
        /// Clover reader mode. Unlike the CardConnect reader modes, the cardholder name panel is
        /// not shown. The name box is used only if it already holds text; otherwise the name from
        /// the Clover reply fills it.
        /// </summary>
        public void InsertSwipeTapOnReaderClover()
        {
            HideAllComponents();
            ShowAllButtons();
            SelectedPaymentTypeWindowModes = PaymentTypeWindowModes.InsertSwipeTapOnReaderClover;

            spInsertSwipeTapOnReaderClover.Visibility = Visibility.Visible;
            spButtonInsertSwipeTapOnReaderClover.Visibility = Visibility.Hidden;

            WindowSetup();
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            if (validationInsertSwipeTapOnReaderClover())
            {

                lblInsertSwipeTapOnReaderMessageClover.Foreground = Brushes.Red;
                lblInsertSwipeTapOnReaderMessageClover.Text = "Please insert / swipe / Tap on reader.";
                EnabledInsertSwipeTapOnReaderClover(false);
                // The Clover reader request starts after the prompt and the disabled state are
                // shown.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new SendOrPostCallback(delegate
                { 
                    InsertSwipeTapOnReaderAuthClover(); 
                }), null);


            }

        }
        /// <summary>
        /// Asks the Clover reader for a card token, with no request arguments. On success, the
        /// expiry, name and first6 are mapped into CCInformation and sent on with the card-present
        /// token type. On failure, only the Clover error message or the default text is shown.
        /// </summary>
        private async void InsertSwipeTapOnReaderAuthClover()
        {
            POSApp.DataAccessHelper.CloverConnectDataAccess cx = new POSApp.DataAccessHelper.CloverConnectDataAccess();
            POSApp.Models.CloverConnectResponsecustom lCloverConnectResponsecustom = await cx.AuthCloverMachineTokenAsync();

            // Only the success flag is logged, with no card fields.
            POSApp.ApplicationModules.Logging.ApplicationLogger.Info("Clover Connect - AuthManual lCloverConnectResponsecustom : ");
            POSApp.ApplicationModules.Logging.ApplicationLogger.Info("IsSuccess : " + lCloverConnectResponsecustom?.IsSuccess);

            int errorCount = 0;
            string errormessage = "Unknown error occurred: Empty response received";
            if (lCloverConnectResponsecustom != null)
            {
                if (lCloverConnectResponsecustom.IsSuccess == true)
                {
                    string CreditOrDebit = DebitOrCreditTypeList.SelectedItem.ToString();

                    lblInsertSwipeTapOnReaderMessageClover.Text = "";

                    String month = "";
                    String year = "";

                    // Clover expiry is also split as MMYY. For example, "0328" gives month "03"
                    // and year everything from index 2, here "28".
                    month = POSApp.Handler.CloverConnectPaymentHandler.GetSubString(lCloverConnectResponsecustom.AuthCloverAuthTokenResponse.expirationDate, 0, 2);
                    year = POSApp.Handler.CloverConnectPaymentHandler.GetSubString(lCloverConnectResponsecustom.AuthCloverAuthTokenResponse.expirationDate, 2, lCloverConnectResponsecustom.AuthCloverAuthTokenResponse.expirationDate.Length);

                    // The name from the Clover response is used only when no name was typed. It is
                    // written back into the box so the split below sees it.
                    if (RadWatermarkTextBoxCCName.Text == "" || RadWatermarkTextBoxCCName.Text==null)
                    {
                        RadWatermarkTextBoxCCName.Text = lCloverConnectResponsecustom?.AuthCloverAuthTokenResponse?.name;
                    }
                    string creditcardName = (RadWatermarkTextBoxCCName.Text ?? "").Trim();


                    string first_name;
                    string last_name;
                    string[] nameArray = creditcardName.Split(' ');
                    if (nameArray.Count() > 2)
                    {
                        first_name = nameArray[0] + " " + nameArray[1];
                        last_name = nameArray[2];
                    }
                    else if (nameArray.Count() == 2)
                    {
                        first_name = nameArray[0];
                        last_name = nameArray[1];
                    }
                    else
                    {
                        first_name = nameArray[0];
                        last_name = "";
                    }



                    // CCNumber takes the first6 field and Token takes the token. Unlike the
                    // CardConnect paths, no ecomind or cof values are set here.
                    POSApp.Models.CCInformation cCInformation = new POSApp.Models.CCInformation()
                    {
                        CCName = creditcardName,
                        CCNumber = lCloverConnectResponsecustom?.AuthCloverAuthTokenResponse?.first6,
                        CCExpiration = lCloverConnectResponsecustom?.AuthCloverAuthTokenResponse?.expirationDate,
                        ExpirationYear = year,
                        ExpirationMonth = month,
                        Token = lCloverConnectResponsecustom?.AuthCloverAuthTokenResponse?.token
                    };

                    // Clover tokens are tagged with the card-present token type, which is passed
                    // on into the wallet request.
                    HandleCloverConnectManualInput(cCInformation, first_name, last_name, CreditOrDebit, POSApp.Common.CommonConstants.cloverTokenType.clover_CP);

                }
                else
                {
                    // Only errorResponse.message is used. Without it the default "empty response"
                    // text is shown.
                    if (lCloverConnectResponsecustom?.errorResponse?.message != null && lCloverConnectResponsecustom?.errorResponse?.message != "")
                    {
                        errormessage = lCloverConnectResponsecustom?.errorResponse?.message;
                    }
                    errorCount++;
                }
            }
            else
            {
                errorCount++;
            }
            if (errorCount != 0)
            {
                lblInsertSwipeTapOnReaderMessageClover.Foreground = Brushes.Red;
                lblInsertSwipeTapOnReaderMessageClover.Text = errormessage;

            }



            // Re-enabling is queued rather than done inline. It runs after both success and
            // failure, so the buttons return even when the wallet call has already closed the
            // window.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new SendOrPostCallback(delegate
            {  
                EnabledInsertSwipeTapOnReaderClover(true); 
            }), null);

        }
        /// <summary>
        /// Unlike the CardConnect and First Pay senders, this one posts CCNumber unchanged. On the
        /// Clover path that value is the first6 field of the reader response.
        /// </summary>
        public async Task<IRestResponse> AddWalletAgainstOrder1Clover(POSApp.Data.DataModels.RequestBody.OrderCardWalletRequestBody customerCardWalletRequestBody)
        {

            var restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var restRequest = POSApp.Data.Repository.Utility.CreateSecureRequest(POSApp.Config.RestConfig.AddWalletAgainstOrder, Method.POST, customerCardWalletRequestBody);
            var cancellationTokenSource = new CancellationTokenSource();
            return await restClient.ExecuteTaskAsync(restRequest, cancellationTokenSource.Token);
        }
        private bool validationInsertSwipeTapOnReaderClover()
        {
            if (DebitOrCreditTypeList.SelectedIndex == 0)
            {
                lblInsertSwipeTapOnReaderMessageClover.Foreground = Brushes.Red;
                lblInsertSwipeTapOnReaderMessageClover.Text = "Select credit or debit option";
                return false;
            }
            return true;


        }
        /// <summary>
        /// The widest of the toggle sets. Besides the mode and close buttons, it covers both
        /// request-again buttons, the Clover mode button and both First Pay buttons.
        /// </summary>
        public void EnabledInsertSwipeTapOnReaderClover(bool IsEnabled)
        {
            spButtonSwipeonMagtekAugusta.IsEnabled = IsEnabled;
            spButtonEnterManuallyOnReader.IsEnabled = IsEnabled;
            spButtonInsertSwipeTapOnReader.IsEnabled = IsEnabled;
            spButtonAddManuallyinPOS.IsEnabled = IsEnabled;
            ButtonClose.IsEnabled = IsEnabled;
            ButtonCloseHeader.IsEnabled = IsEnabled;
            ButtonInsertSwipeTapOnReaderRequestagain.IsEnabled = IsEnabled;
            ButtonInsertSwipeTapOnReaderRequestagainClover.IsEnabled = IsEnabled;
            spButtonInsertSwipeTapOnReaderClover.IsEnabled = IsEnabled;
            DebitOrCreditTypeList.IsEnabled = IsEnabled;
            spButtonAddManuallyinPOSFirstPay.IsEnabled = IsEnabled;
            spButtonAddManuallyinPOSFirstPayMagTekHID.IsEnabled = IsEnabled;
        }

        /// <summary>
        /// Works like the CardConnect builders, but also records the token type, which
        /// BuildCloverConnectCardWalletRequest copies into TokenType.
        /// </summary>
        private void HandleCloverConnectManualInput(POSApp.Models.CCInformation ccInformation, string firstName, string lastName, string creditdebit, string TokenType)
        {
            CloverConnectRequestBody = new POSApp.Models.CloverConnectCreditRequestBody();
            CloverConnectRequestBody.payment_method.credit_card.first_name = firstName;
            CloverConnectRequestBody.payment_method.credit_card.last_name = lastName;
            CloverConnectRequestBody.payment_method.credit_card.full_name = ccInformation.CCName;
            CloverConnectRequestBody.payment_method.credit_card.number = ccInformation.CCNumber;

            CloverConnectRequestBody.payment_method.credit_card.year = ccInformation.ExpirationYear;
            CloverConnectRequestBody.payment_method.credit_card.month = ccInformation.ExpirationMonth;
            CloverConnectRequestBody.payment_method.credit_card.CreditOrDebit = creditdebit;
            CloverConnectRequestBody.payment_method.credit_card.creditCardToken = ccInformation.Token;
            CloverConnectRequestBody.payment_method.credit_card.cardType = "";
            CloverConnectRequestBody.payment_method.credit_card.TokenType = TokenType;
            CloverConnectCCTokenGeneratedCompleteEvent(CloverConnectRequestBody);

        }

        /// <summary>
        /// Completion for the Clover path. It saves a new order first when ID is 0, posts the
        /// wallet, and closes after any HTTP OK. The finally only re-enables the window. The
        /// buttons come back through the dispatcher call queued at the end of
        /// InsertSwipeTapOnReaderAuthClover.
        /// </summary>
        public async void CloverConnectCCTokenGeneratedCompleteEvent(POSApp.Models.ICloverConnectRequest paymentResponse)
        {
            try
            {
                if (paymentResponse != null)
                {
                    var cloverConnectRequestBody = (paymentResponse as POSApp.Models.CloverConnectCreditRequestBody);
                    POSOrder.CustomerName = cloverConnectRequestBody.payment_method.credit_card.full_name;

                    // Clover and First Pay only check for HTTP OK and do not read a Status field
                    // from the body.
                    if (POSOrder.ID == 0)
                    {
                        POSApp.Data.DataModels.CreateOrderRequestBody lrequestbody = POSOrder.CreateOrderRequestForInitialSave();
                        POSApp.Data.DataModels.CreateOrderResponseBody lresponse = await POSOrder.SaveForIdAsync(lrequestbody);
                        if (lresponse != null && lresponse.Record != null)
                        {

                            var CustomerCardWalletRequest = BuildCloverConnectCardWalletRequest(paymentResponse);
                            // The Clover sender posts CCNumber as given, so the stored number is
                            // the first6 value.
                            var walletResponse = await AddWalletAgainstOrder1Clover(CustomerCardWalletRequest);

                            // Any non-OK response leaves the window open with no message, and the
                            // finally block only re-enables the window.
                            if (walletResponse.StatusCode == HttpStatusCode.OK)
                            {
                                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    POSOrder.hasWalletForOrder = true;
                                    POSOrder.CustomerName = cloverConnectRequestBody.payment_method.credit_card.full_name;

                                    ApplicationData.Instance.OrderViewModel.AddOrder(POSOrder);
                                    this.Close();
                                }));
                            }

                        }
                    }
                    else
                    {

                        var CustomerCardWalletRequest = BuildCloverConnectCardWalletRequest(paymentResponse);
                        var walletResponse = await AddWalletAgainstOrder1Clover(CustomerCardWalletRequest);

                        if (walletResponse.StatusCode == HttpStatusCode.OK)
                        {
                            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                POSOrder.hasWalletForOrder = true;
                                ApplicationData.Instance.OrderViewModel.AddOrder(POSOrder);
                                this.Close();
                            }));
                        }


                    }


                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Unable to save the card: " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.IsEnabled = true;
                }));
            }

        }
        /// <summary>
        /// The same mapping as the CardConnect builder plus TokenType, with PaymentServiceProvider
        /// set to the Clover constant. ExpYear is the expiry text from index 2 onward, converted
        /// with Convert.ToInt32.
        /// </summary>
        private POSApp.Data.DataModels.RequestBody.OrderCardWalletRequestBody BuildCloverConnectCardWalletRequest(POSApp.Models.ICloverConnectRequest CloverConnectResponseBody)
        {
            bool IsDefault = true;
            var CloverConnectResponse_ = (CloverConnectResponseBody as POSApp.Models.CloverConnectCreditRequestBody);
            return new POSApp.Data.DataModels.RequestBody.OrderCardWalletRequestBody
            {

                FirstName = CloverConnectResponse_.payment_method.credit_card.first_name,
                LastName = CloverConnectResponse_.payment_method.credit_card.last_name,
                CCName = CloverConnectResponse_.payment_method.credit_card.full_name,
                CreatedOn = DateTime.UtcNow,
                CCNumber = CloverConnectResponse_.payment_method.credit_card.number,
                CardType = CloverConnectResponse_.payment_method.credit_card.cardType,
                ExpMonth = Convert.ToInt32(CloverConnectResponse_.payment_method.credit_card.month),
                ExpYear = Convert.ToInt32(CloverConnectResponse_.payment_method.credit_card.year),
                SpreedlyToken = CloverConnectResponse_.payment_method.credit_card.creditCardToken,
                OrderId = POSOrder.ID,
                IsDefault = IsDefault,
                CreditOrDebit = CloverConnectResponse_.payment_method.credit_card.CreditOrDebit,
                TokenType = CloverConnectResponse_.payment_method.credit_card.TokenType,
                PaymentServiceProvider = POSApp.Common.CommonConstants.PaymentMethod.CloverConnectPayment

            };
        }





        private void ButtonAddManuallyinPOSFirstPay_Click(object sender, RoutedEventArgs e)
        {
           AddManuallyinPOSFirstPay();

        }
        /// <summary>
        /// Validation runs here and again inside AddManuallyinPOSFirstPayAuth. Controls are
        /// disabled only when it passes, and the First Pay callbacks turn them back on.
        /// </summary>
        private void ButtonOkFirstPay_Click(object sender, RoutedEventArgs e)
        {
            if (ValidationAddManuallyinPOSFirstPay())
            {
                this.EnabledAllButtonsAddManuallyinPOSFirstPay(false);
                AddManuallyinPOSFirstPayAuth();

            }

        }
        private void RadWatermarkTextBoxCCNumber_KeyDown(object sender, KeyEventArgs e)
        {
            // At 19 characters every key is swallowed. Below that, only top-row and keypad digits
            // pass.
            if (RadWatermarkTextBoxCCNumber.Text.Length == 19)
            {

                e.Handled = true;
                return;
            }
            handleForNonNumericKey(e);
        }
        private void RadWatermarkTextBoxCVV2_KeyDown(object sender, KeyEventArgs e)
        {
            // Every key is swallowed once the CVV reaches 5 characters. No digit filter is applied
            // here.
            if (RadWatermarkTextBoxCVV2.Text.Length == 5)
            {

                e.Handled = true;
                return;
            }
        }
        private void RadWatermarkTextBoxCCNumber_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            handleShortcutCommands(e);
        }
        private void RadWatermarkTextBoxCVV2_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            handleShortcutCommands(e);
        }

        /// <summary>
        /// The checks run in order, and the first failure wins: credit/debit, name, card number,
        /// expiry, then CVV. For example, a full form with a two-character CVV gives "Valid CVV is
        /// mandatory". Only the credit/debit failure sets the label red; the other messages keep
        /// the label's current colour.
        /// </summary>
        public bool ValidationAddManuallyinPOSFirstPay()
        {
            lblAddManuallyinPOSMessageFirstPay.Text = "";
            if (DebitOrCreditTypeList.SelectedIndex == 0)
            {
                DebitOrCreditTypeList.Focus();
                lblAddManuallyinPOSMessageFirstPay.Foreground = Brushes.Red;
                lblAddManuallyinPOSMessageFirstPay.Text = "Select credit or debit option";
                return false;
            }

            string creditcardNumber = RadWatermarkTextBoxCCNumber.Text;
            string creditcardCVV2 = RadWatermarkTextBoxCVV2.Text;
            string Name = (RadWatermarkTextBoxCCName.Text ?? "").Trim();
            if (Name.Length == 0)
            {
                lblAddManuallyinPOSMessageFirstPay.Text = "Cardholder name is mandatory";
                return false;
            }

            // TrimStart('0') rejects an empty number and one made only of zeros. For example,
            // "0000" trims to "" and fails.
            if (creditcardNumber.TrimStart('0').Length == 0)
            {
                lblAddManuallyinPOSMessageFirstPay.Text = "Valid card number is mandatory";
                return false;
            }

            // Index 0 in both lists is the "MM"/"YY" placeholder, so it means no expiry was
            // chosen.
            if (ComboBoxMonth.SelectedIndex == 0 || ComboBoxYear.SelectedIndex == 0)
            {
                lblAddManuallyinPOSMessageFirstPay.Text = "Card expiration date is mandatory";
                return false;
            }


            // A CVV must be 3 or 4 characters. The key handler allows up to 5 to be typed, so a
            // 5-character CVV is caught here.
            if (creditcardCVV2.Length < 3 || creditcardCVV2.Length > 4)
            {
                lblAddManuallyinPOSMessageFirstPay.Text = "Valid CVV is mandatory";
                return false;
            }

            if (DebitOrCreditTypeList.SelectedIndex == 0)
            {
                lblAddManuallyinPOSMessageFirstPay.Text = "Select Credit or Debit option";
                return false;
            }
            return true;
        }
        /// <summary>
        /// The same set as the hosted-form toggle, plus ButtonOkFirstPay.
        /// </summary>
        public void EnabledAllButtonsAddManuallyinPOSFirstPay(bool IsEnabled)
        {
            CCIframeWebBrowser.IsEnabled = IsEnabled;
            spButtonSwipeonMagtekAugusta.IsEnabled = IsEnabled;
            spButtonEnterManuallyOnReader.IsEnabled = IsEnabled;
            spButtonInsertSwipeTapOnReader.IsEnabled = IsEnabled;
            spButtonInsertSwipeTapOnReaderClover.IsEnabled = IsEnabled;
            spButtonAddManuallyinPOS.IsEnabled = IsEnabled;
            ButtonClose.IsEnabled = IsEnabled;
            ButtonCloseHeader.IsEnabled = IsEnabled;

            ButtonOk.IsEnabled = IsEnabled;
            DebitOrCreditTypeList.IsEnabled = IsEnabled;

            spButtonAddManuallyinPOSFirstPay.IsEnabled = IsEnabled;
            ButtonOkFirstPay.IsEnabled = IsEnabled;
            spButtonAddManuallyinPOSFirstPayMagTekHID.IsEnabled = IsEnabled;
        }

        /// <summary>
        /// Validation runs on entry, so the first missing field is already named when the panel
        /// appears.
        /// </summary>
        public void AddManuallyinPOSFirstPay()
        {
            HideAllComponents();
            ShowAllButtons();
            SelectedPaymentTypeWindowModes = PaymentTypeWindowModes.AddManuallyinPOSFirstPay;

            spAddManuallyinPOSFirstPay.Visibility = Visibility.Visible;
            spButtonAddManuallyinPOSFirstPay.Visibility = Visibility.Hidden;

            spCardHolderName.Visibility = Visibility.Visible;
            WindowSetup();
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            ValidationAddManuallyinPOSFirstPay();
        }
        /// <summary>
        /// Builds CCInformation straight from the typed fields, including CVV2, and sends it for
        /// First Pay tokenization. No token exists yet at this point.
        /// </summary>
        public void AddManuallyinPOSFirstPayAuth()
        {
            if (ValidationAddManuallyinPOSFirstPay())
            {

                string creditcardNumber = RadWatermarkTextBoxCCNumber.Text;
                string creditcardCVV2 = RadWatermarkTextBoxCVV2.Text;
                string creditcardName = (RadWatermarkTextBoxCCName.Text ?? "").Trim();
                string CreditOrDebit = DebitOrCreditTypeList.SelectedItem.ToString();
                // Month entries are already two digits, from "01" to "12".
                string month = ComboBoxMonth.SelectedItem.ToString();
                // Only the last two digits of the chosen year are sent. For example, "2031"
                // becomes "31". This keeps CCExpiration in MMYY form, e.g. "07" + "31" = "0731".
                string year = ComboBoxYear.SelectedItem.ToString().Substring(2, 2);

                string first_name;
                string last_name;

                string[] nameArray = creditcardName.Split(' ');
                if (nameArray.Count() > 2)
                {
                    first_name = nameArray[0] + " " + nameArray[1]; ;
                    last_name = nameArray[2];
                }
                else if (nameArray.Count() == 2)
                {
                    first_name = nameArray[0]; ;
                    last_name = nameArray[1];
                }
                else
                {
                    first_name = nameArray[0]; ;
                    last_name = "";
                }

                POSApp.Models.CCInformation cCInformation = new POSApp.Models.CCInformation()
                {
                    CCName = creditcardName,
                    CCNumber = creditcardNumber,
                    CCExpiration = month + year,
                    CVV2 = creditcardCVV2,
                    ExpirationMonth = month,
                    ExpirationYear = year
                };
                HandleFirstPayManualInput(cCInformation, first_name, last_name, CreditOrDebit);
            }
        }
        /// <summary>
        /// Uses a local request body rather than a shared field. The tokenize result and any errors
        /// come back through the First Pay callbacks, which the HID paths also use.
        /// </summary>
        private void HandleFirstPayManualInput(POSApp.Models.CCInformation ccInformation, string firstName, string lastName, string creditdebit)
        {

            POSApp.Data.DataModels.FirstPay.FirstPayCreditRequestBody FirstPayCreditRequestBody = new POSApp.Data.DataModels.FirstPay.FirstPayCreditRequestBody();

            // The merchant key and processor ID come from the First Pay sale account. They are
            // null when that account is missing.
            FirstPayCreditRequestBody.payment_method.credit_card.merchantKey = FirstPayAccount?.RestAPIMerchantKey;
            FirstPayCreditRequestBody.payment_method.credit_card.processorId = FirstPayAccount?.RestAPIProcessorID;
            FirstPayCreditRequestBody.payment_method.credit_card.first_name = firstName;
            FirstPayCreditRequestBody.payment_method.credit_card.last_name = lastName;
            FirstPayCreditRequestBody.payment_method.credit_card.full_name = ccInformation.CCName;
            FirstPayCreditRequestBody.payment_method.credit_card.number = ccInformation.CCNumber;
            FirstPayCreditRequestBody.payment_method.credit_card.verification_value = ccInformation.CVV2;
            FirstPayCreditRequestBody.payment_method.credit_card.year = ccInformation.ExpirationYear;
            FirstPayCreditRequestBody.payment_method.credit_card.month = ccInformation.ExpirationMonth;
            FirstPayCreditRequestBody.payment_method.credit_card.CreditOrDebit = creditdebit;
            POSApp.DataAccessHelper.FirstPayDataAccess fx = new POSApp.DataAccessHelper.FirstPayDataAccess();
            // Tokenizing calls back through FirstPayCCTokenGeneratedCompleteEvent on success and
            // FirstPayManualPaymentErrorEvent on failure.
            fx.GenerateFirstPayCCToken(FirstPayCreditRequestBody,
                new Action<POSApp.Data.DataModels.FirstPay.IFirstPayRequest>(FirstPayCCTokenGeneratedCompleteEvent),
                new Action<POSApp.Data.DataModels.FirstPay.FirstPayErrorResponse>(FirstPayManualPaymentErrorEvent)
                );

        }
        /// <summary>
        /// Completion for both First Pay paths, manual and HID. The callback's body is read back as
        /// FirstPayCreditRequestBody. A new order is saved first, the wallet is posted, and any
        /// HTTP OK flags and re-adds the order and closes the window.
        /// </summary>
        public async void FirstPayCCTokenGeneratedCompleteEvent(POSApp.Data.DataModels.FirstPay.IFirstPayRequest paymentResponse)
        {
            try
            {
                if (paymentResponse != null)
                {
                    var FirstPayRequestBody = (paymentResponse as POSApp.Data.DataModels.FirstPay.FirstPayCreditRequestBody);
                    POSOrder.CustomerName = FirstPayRequestBody.payment_method.credit_card.full_name;

                    // A new order is saved first so OrderId is filled in the wallet request.
                    if (POSOrder.ID == 0)
                    {
                        POSApp.Data.DataModels.CreateOrderRequestBody lrequestbody = POSOrder.CreateOrderRequestForInitialSave();
                        POSApp.Data.DataModels.CreateOrderResponseBody lresponse = await POSOrder.SaveForIdAsync(lrequestbody);
                        if (lresponse != null && lresponse.Record != null)
                        {

                            // Built after the save, so OrderId holds the new ID.
                            var CustomerCardWalletRequest = BuildFirstPayCardWalletRequest(paymentResponse);
                            // AddWalletAgainstOrder1FirstPay cuts the number to its last four
                            // characters. On the masked HID path, these are the last four
                            // characters of the masked number.
                            var walletResponse = await AddWalletAgainstOrder1FirstPay(CustomerCardWalletRequest);


                            // Success is judged on HTTP OK alone. The finally block re-enables the
                            // First Pay controls in every case.
                            if (walletResponse.StatusCode == HttpStatusCode.OK)
                            {
                                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    POSOrder.hasWalletForOrder = true;
                                    POSOrder.CustomerName = FirstPayRequestBody.payment_method.credit_card.full_name;

                                    ApplicationData.Instance.OrderViewModel.AddOrder(POSOrder);
                                    this.Close();
                                }));
                            }

                        }
                    }
                    else
                    {

                        var CustomerCardWalletRequest = BuildFirstPayCardWalletRequest(paymentResponse);
                        var walletResponse = await AddWalletAgainstOrder1FirstPay(CustomerCardWalletRequest);


                        if (walletResponse.StatusCode == HttpStatusCode.OK)
                        {
                            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                POSOrder.hasWalletForOrder = true;
                                ApplicationData.Instance.OrderViewModel.AddOrder(POSOrder);
                                this.Close();
                            }));
                        }


                    }


                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Unable to save the card: " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.EnabledAllButtonsAddManuallyinPOSFirstPay(true);

                }));
            }

        }

        public async Task<IRestResponse> AddWalletAgainstOrder1FirstPay(POSApp.Data.DataModels.RequestBody.OrderCardWalletRequestBody customerCardWalletRequestBody)
        {

            // This also cuts CCNumber down to its last four characters, but there is no null check
            // here, so a null number throws. On the manual First Pay path this is the typed card
            // number, so "4111111111111111" becomes "1111".
            customerCardWalletRequestBody.CCNumber = customerCardWalletRequestBody.CCNumber.Substring(customerCardWalletRequestBody.CCNumber.Length - 4, 4);
            var restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var restRequest = POSApp.Data.Repository.Utility.CreateSecureRequest(POSApp.Config.RestConfig.AddWalletAgainstOrder, Method.POST, customerCardWalletRequestBody);
            var cancellationTokenSource = new CancellationTokenSource();
            return await restClient.ExecuteTaskAsync(restRequest, cancellationTokenSource.Token);
        }

        /// <summary>
        /// OrderId is read at call time, after any initial save. SpreedlyToken takes
        /// creditCardToken from the body returned by the tokenize callback. A month of "07" and a
        /// year of "31" become 7 and 31.
        /// </summary>
        private POSApp.Data.DataModels.RequestBody.OrderCardWalletRequestBody BuildFirstPayCardWalletRequest(POSApp.Data.DataModels.FirstPay.IFirstPayRequest FirstPayResponseBody)
        {
            bool IsDefault = true;
            var FirstPayResponse_ = (FirstPayResponseBody as POSApp.Data.DataModels.FirstPay.FirstPayCreditRequestBody);
            return new POSApp.Data.DataModels.RequestBody.OrderCardWalletRequestBody
            {

                FirstName = FirstPayResponse_.payment_method.credit_card.first_name,
                LastName = FirstPayResponse_.payment_method.credit_card.last_name,
                CCName = FirstPayResponse_.payment_method.credit_card.full_name,
                CreatedOn = DateTime.UtcNow,
                CCNumber = FirstPayResponse_.payment_method.credit_card.number,
                CardType = FirstPayResponse_.payment_method.credit_card.cardType,
                ExpMonth = Convert.ToInt32(FirstPayResponse_.payment_method.credit_card.month),
                ExpYear = Convert.ToInt32(FirstPayResponse_.payment_method.credit_card.year),
                SpreedlyToken = FirstPayResponse_.payment_method.credit_card.creditCardToken,
                OrderId = POSOrder.ID,
                IsDefault = IsDefault,
                CreditOrDebit = FirstPayResponse_.payment_method.credit_card.CreditOrDebit,
                PaymentServiceProvider = POSApp.Common.CommonConstants.PaymentMethod.FirstPayPayment
            };
        }

        /// <summary>
        /// The failure callback for both First Pay paths. It re-enables the window and the First
        /// Pay controls, then lists the errors in the manual-entry label, even when the swipe came
        /// from HID mode.
        /// </summary>
        public async void FirstPayManualPaymentErrorEvent(POSApp.Data.DataModels.FirstPay.FirstPayErrorResponse paymentResponse)
        {
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.IsEnabled = true;
                this.EnabledAllButtonsAddManuallyinPOSFirstPay(true);
               
                StringBuilder stringBuilder = new StringBuilder();
                // All error messages are joined line by line. With none, a generic server error is
                // shown instead.
                foreach (POSApp.Data.DataModels.FirstPay.FirstPayErrorDetails errorDetails in paymentResponse.errors)
                {
                    stringBuilder.AppendLine(errorDetails.message);
                }
                if (String.IsNullOrEmpty(stringBuilder.ToString()))
                {
                    stringBuilder.AppendLine("Internal Server Error Occurred");
                }
                lblAddManuallyinPOSMessageFirstPay.Text = stringBuilder.ToString();

            }));

        }

        private void ButtonAddManuallyinPOSFirstPayMagTekHID_Click(object sender, RoutedEventArgs e)
        {
            AddManuallyinPOSFirstPayMagTekHID();

        }
        /// <summary>
        /// OK in HID mode re-enters the whole mode. That closes any open readers and, if
        /// credit/debit is chosen, starts detection again.
        /// </summary>
        private void ButtonOkFirstPayMagTekHID_Click(object sender, RoutedEventArgs e)
        {
            this.AddManuallyinPOSFirstPayMagTekHID();


        }




        /// <summary>
        /// Only credit/debit is checked, because the card details come from the swipe.
        /// </summary>
        public bool ValidationAddManuallyinPOSFirstPayMagTekHID()
        {
            lblAddManuallyinPOSMessageFirstPayMagTekHID.Text = "";
            if (DebitOrCreditTypeList.SelectedIndex == 0)
            {
                DebitOrCreditTypeList.Focus();
                lblAddManuallyinPOSMessageFirstPayMagTekHID.Foreground = Brushes.Red;
                lblAddManuallyinPOSMessageFirstPayMagTekHID.Text = "Select credit or debit option";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Switches the same controls as the First Pay manual toggle.
        /// </summary>
        public void EnabledAllButtonsAddManuallyinPOSFirstPayMagTekHID(bool IsEnabled)
        {
            CCIframeWebBrowser.IsEnabled = IsEnabled;
            spButtonSwipeonMagtekAugusta.IsEnabled = IsEnabled;
            spButtonEnterManuallyOnReader.IsEnabled = IsEnabled;
            spButtonInsertSwipeTapOnReader.IsEnabled = IsEnabled;
            spButtonInsertSwipeTapOnReaderClover.IsEnabled = IsEnabled;
            spButtonAddManuallyinPOS.IsEnabled = IsEnabled;
            ButtonClose.IsEnabled = IsEnabled;
            ButtonCloseHeader.IsEnabled = IsEnabled;

            ButtonOk.IsEnabled = IsEnabled;
            DebitOrCreditTypeList.IsEnabled = IsEnabled;

            spButtonAddManuallyinPOSFirstPay.IsEnabled = IsEnabled;
            ButtonOkFirstPay.IsEnabled = IsEnabled;

            spButtonAddManuallyinPOSFirstPayMagTekHID.IsEnabled = IsEnabled;

        }
        /// <summary>
        /// HID swipe mode for First Pay. The name panel stays hidden because the names come from
        /// CardData after the swipe. Detection starts through InitiateCardSwipe, and the results
        /// arrive in OnDataReceivedV1.
        /// </summary>
        public void AddManuallyinPOSFirstPayMagTekHID()
        {
            HideAllComponents();
            ShowAllButtons();
            SelectedPaymentTypeWindowModes = PaymentTypeWindowModes.AddManuallyinPOSFirstPayMagTekHID;

            spAddManuallyinPOSFirstPayMagTekHID.Visibility = Visibility.Visible;
            spButtonAddManuallyinPOSFirstPayMagTekHID.Visibility = Visibility.Hidden;


            WindowSetup();
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // Detection starts only when credit/debit is chosen. Otherwise the check leaves its
            // message on screen.
            if (this.ValidationAddManuallyinPOSFirstPayMagTekHID())
            {
                lblAddManuallyinPOSMessageFirstPayMagTekHID.Text = "Swipe from an Unencrypted Magtek Device";
                this.InitiateCardSwipe();
            }

        }

        /// <summary>
        /// Called from HideAllComponents on every mode switch, and from OnClosed.
        /// </summary>
        public void StopSwipeDetection()
        {
            // Nothing happens until InitiateCardSwipe has created the list. Every device in it
            // gets closeDevice.
            if (m_SCRAList != null)
            {
                if (m_SCRAList.Count > 0)
                {
                    m_SCRAList.ForEach(s => s.closeDevice());
                }

            }
        }

        /// <summary>
        /// A fresh device list replaces any earlier one, so readers from a previous start are no
        /// longer tracked for closing. The device list is requested over USB and handled in
        /// OnDeviceList.
        /// </summary>
        public void InitiateCardSwipe()
        {
            // Only this object requests the device list. The readers that deliver swipes are
            // created per device in OnDeviceList.
            m_SCRA = new MTSCRA();
            m_SCRAList = new List<MTSCRA>();

            // The handler is attached before the request so the list callback is received.
            m_SCRA.OnDeviceList += OnDeviceList;
            m_SCRA.setConnectionType(MTLIB.MTConnectionType.USB);
            m_SCRA.requestDeviceList(MTLIB.MTConnectionType.USB);


        }
        /// <summary>
        /// Each device gets its own reader object, addressed with the device's Address and wired to
        /// OnDataReceivedV1. Opening waits until every reader is in the list, so all devices found
        /// are opened together.
        /// </summary>
        protected void OnDeviceList(Object sender, MTLIB.MTConnectionType connectionType, List<MTLIB.MTDeviceInformation> deviceList)
        {

            // One MTSCRA is made per device found, each wired to OnDataReceivedV1, and then all
            // are opened. An empty list opens nothing.
            if (deviceList.Count > 0)
            {

                foreach (MTLIB.MTDeviceInformation lMTDeviceInformation in deviceList)
                {

                    MTSCRA lmTSCRA = new MTSCRA();
                    lmTSCRA.setAddress(lMTDeviceInformation.Address);
                    lmTSCRA.OnDataReceived += OnDataReceivedV1;
                    lmTSCRA.setConnectionType(MTLIB.MTConnectionType.USB);
                    lmTSCRA.requestDeviceList(MTLIB.MTConnectionType.USB);
                    m_SCRAList.Add(lmTSCRA);

                }
                m_SCRAList.ForEach(s => s.openDevice());
            }
        }
        /// <summary>
        /// Copies the clear tracks, the masked tracks and the KSN from the device data into a new
        /// CardData, then branches by format. Only a usable clear or masked swipe, with
        /// credit/debit chosen, goes on to First Pay tokenization.
        /// </summary>
        protected void OnDataReceivedV1(Object sender, MTLIB.IMTCardData cardData)
        {
            CardData lcardData = new CardData();
            lcardData.isHID = true;
            lcardData.Track1 = cardData.getTrack1();
            lcardData.Track2 = cardData.getTrack2();
            lcardData.Track3 = cardData.getTrack3();
            lcardData.KSN = cardData.getKSN();
            lcardData.Track1Masked = cardData.getTrack1Masked();
            lcardData.Track2Masked = cardData.getTrack2Masked();
            lcardData.Track3Masked = cardData.getTrack3Masked();
            // The swipe formats are tried in order: KSN (encrypted), then clear track, then masked
            // track. A KSN swipe is recorded but not tokenized, and the user is asked to use an
            // unencrypted swiper.
            if (lcardData.IsHIDSwipeKSNUsable())
            {
                // CardData and Result change only for a recognised format. An unknown format keeps
                // the previous values and only shows a message.
                this.CardData = lcardData;
                this.CardData.InterpretHIDSwipeDataForKSN();
              
                this.Result = CardSwipeDialogResult.CardSwipe;
                lblAddManuallyinPOSMessageFirstPayMagTekHID.Text = "KSN Detected. please use unecrypted Swiper";
            }
           else if (lcardData.IsHIDSwipeUsable())
            {
                this.CardData = lcardData;
                this.CardData.InterpretHIDSwipeData();

                this.Result = CardSwipeDialogResult.CardSwipe;
                // Credit/debit is checked again at swipe time, because the choice may have been
                // cleared since detection started.
                if (this.ValidationAddManuallyinPOSFirstPayMagTekHID())
                {
                    // Validation has just passed, so this is "Credit" or "Debit".
                    string CreditOrDebit = DebitOrCreditTypeList.SelectedItem.ToString();
                    this.HandleHIDSwipeFirstPay(this.CardData, CreditOrDebit);
                }
            }
            else if (lcardData.IsHIDSwipeUsableMasked())
            {
                this.CardData = lcardData;
                this.CardData.InterpretHIDSwipeDataMasked();

                this.Result = CardSwipeDialogResult.CardSwipe;
                if (this.ValidationAddManuallyinPOSFirstPayMagTekHID())
                {
                    string CreditOrDebit = DebitOrCreditTypeList.SelectedItem.ToString();
                    this.HandleHIDSwipeFirstPayMasked(this.CardData, CreditOrDebit);
                }
            }
            else
            {
                lblAddManuallyinPOSMessageFirstPayMagTekHID.Text = "Unknown format of swipe string";
            }
        }
        /// <summary>
        /// Builds a First Pay request from a clear swipe: the expiry from track 1, the number from
        /// track 2, and the names from CardData. No CVV is sent. It uses the same callbacks as
        /// manual entry.
        /// </summary>
        private void HandleHIDSwipeFirstPay(CardData cardData, string creditOrDebit)
        {

            var fullName = cardData.FullName;
            // Track 1 fields are separated by '^'. Field 2 starts with the expiry as YYMM. For
            // example, "2512…" gives year "25" and month "12". A track with fewer than three
            // fields throws.
            var splittedTrack1 = cardData.Track1.Split('^');
            var year = splittedTrack1[2].Substring(0, 2);
            var month = splittedTrack1[2].Substring(2, 2);

            // The card number is the part of track 2 before '='. The ';' start sentinel is then
            // removed. For example, ";4111111111111111=2512…" gives "4111111111111111".
            var cardNumber = cardData.Track2.Split('=')[0];
            // TrimStart with an empty character array trims leading white space only.
            cardNumber = cardNumber.TrimStart(new Char[] { });
            cardNumber = cardNumber.Replace(";", "");
            POSApp.Data.DataModels.FirstPay.FirstPayCreditRequestBody FirstPayCreditRequestBody = new POSApp.Data.DataModels.FirstPay.FirstPayCreditRequestBody();

            FirstPayCreditRequestBody.payment_method.credit_card.merchantKey = FirstPayAccount?.RestAPIMerchantKey;
            FirstPayCreditRequestBody.payment_method.credit_card.processorId = FirstPayAccount?.RestAPIProcessorID;
            FirstPayCreditRequestBody.payment_method.credit_card.first_name = cardData.FirstName;
            FirstPayCreditRequestBody.payment_method.credit_card.last_name = cardData.LastName;
            FirstPayCreditRequestBody.payment_method.credit_card.full_name = fullName;
            FirstPayCreditRequestBody.payment_method.credit_card.number = cardNumber;
            FirstPayCreditRequestBody.payment_method.credit_card.year = year;
            FirstPayCreditRequestBody.payment_method.credit_card.month = month;
            FirstPayCreditRequestBody.payment_method.credit_card.CreditOrDebit = creditOrDebit;
            POSApp.DataAccessHelper.FirstPayDataAccess fx = new POSApp.DataAccessHelper.FirstPayDataAccess();
            fx.GenerateFirstPayCCToken(FirstPayCreditRequestBody,
                new Action<POSApp.Data.DataModels.FirstPay.IFirstPayRequest>(FirstPayCCTokenGeneratedCompleteEvent),
                new Action<POSApp.Data.DataModels.FirstPay.FirstPayErrorResponse>(FirstPayManualPaymentErrorEvent)
                );
        }
        /// <summary>
        /// The masked variant: both the expiry and the number come from the masked track 1, and the
        /// names again come from CardData.
        /// </summary>
        private void HandleHIDSwipeFirstPayMasked(CardData cardData, string creditOrDebit)
        {

            var fullName = cardData.FullName;
            // The masked track 1 is used, so the number comes from field 0 with the "%B" prefix
            // removed. Whatever masking characters the device put in stay in the number.
            var splittedTrack1 = cardData.Track1Masked.Split('^');
            var year = splittedTrack1[2].Substring(0, 2);
            var month = splittedTrack1[2].Substring(2, 2);

            var cardNumber = splittedTrack1[0];
            cardNumber = cardNumber.TrimStart(new Char[] { });
            cardNumber = cardNumber.Replace("%B", "");
            POSApp.Data.DataModels.FirstPay.FirstPayCreditRequestBody FirstPayCreditRequestBody = new POSApp.Data.DataModels.FirstPay.FirstPayCreditRequestBody();

            FirstPayCreditRequestBody.payment_method.credit_card.merchantKey = FirstPayAccount?.RestAPIMerchantKey;
            FirstPayCreditRequestBody.payment_method.credit_card.processorId = FirstPayAccount?.RestAPIProcessorID;
            FirstPayCreditRequestBody.payment_method.credit_card.first_name = cardData.FirstName;
            FirstPayCreditRequestBody.payment_method.credit_card.last_name = cardData.LastName;
            FirstPayCreditRequestBody.payment_method.credit_card.full_name = fullName;
            FirstPayCreditRequestBody.payment_method.credit_card.number = cardNumber;
            FirstPayCreditRequestBody.payment_method.credit_card.year = year;
            FirstPayCreditRequestBody.payment_method.credit_card.month = month;
            FirstPayCreditRequestBody.payment_method.credit_card.CreditOrDebit = creditOrDebit;
            POSApp.DataAccessHelper.FirstPayDataAccess fx = new POSApp.DataAccessHelper.FirstPayDataAccess();
            fx.GenerateFirstPayCCToken(FirstPayCreditRequestBody,
                new Action<POSApp.Data.DataModels.FirstPay.IFirstPayRequest>(FirstPayCCTokenGeneratedCompleteEvent),
                new Action<POSApp.Data.DataModels.FirstPay.FirstPayErrorResponse>(FirstPayManualPaymentErrorEvent)
                );

        }

    }
}
