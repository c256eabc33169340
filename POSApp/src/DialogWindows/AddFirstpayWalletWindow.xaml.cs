/*
 * Collects a card, either typed into the form or swiped on USB readers, and asks
 * FirstPayDataAccess to tokenize it, then attaches the tokenized card as a wallet to a POS order.
 * The constructor fills the combo boxes and starts reader discovery. OnDeviceList opens one MTSCRA
 * per reported device and routes its swipes to OnDataReceived. Manual entry and a usable swipe
 * both build a FirstPayCreditRequestBody and pass the same success and error callbacks. On
 * success, an unsaved order is saved first, the card's last four digits are posted as a wallet,
 * and the order is handed to the order view model before the window closes.
 */
using MTLIB;
using MTSCRANET;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.FirstPay;
using POSApp.Data.DataModels.RequestBody;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DataAccessHelper;
using POSApp.Models;
using RestSharp;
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
using static POSApp.Common.CommonConstants;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for AddFirstpayWalletWindow.xaml
    /// </summary>
    public partial class AddFirstpayWalletWindow : Window
    {
        #region Private Variables
        /// <summary>
        /// Used only to request the USB device list. The readers that actually receive swipes are
        /// the ones kept in m_SCRAList.
        /// </summary>
        private MTSCRA m_SCRA;
        /// <summary>
        /// Holds one reader per device reported to OnDeviceList, and StopSwipeDetection closes each
        /// of them. It is null until InitiateCardSwipe runs.
        /// </summary>
        private List<MTSCRA> m_SCRAList;
        private CardData cardData;
        #endregion

        #region INotifyPropertyChanged
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Holds the last recognized swipe. It is set only from OnDataReceived, in both the KSN
        /// branch and the plain branch.
        /// </summary>
        public CardData CardData
        {
            get
            {
                return cardData;
            }
            private set
            {
                cardData = value;
            }
        }

        private FirstPayAccount firstPayAccount;
        /// <summary>
        /// Supplies the merchant key and processor ID copied into every tokenization request. Both
        /// are read with ?., so a null account sends null values rather than throwing.
        /// </summary>
        public FirstPayAccount FirstPayAccount
        {
            get { return firstPayAccount; }
            set
            {
                firstPayAccount = value;
                RaisePropertyChanged(nameof(FirstPayAccount));
            }
        }

        public CardSwipeCustomEventHandler CardSwipeDetectedEventHandler;

        private CardSwipeDialogResult result;
        /// <summary>
        /// Starts as Cancel in the constructor and becomes CardSwipe when a swipe is recognized,
        /// including the KSN branch. Manual entry never changes it.
        /// </summary>
        public CardSwipeDialogResult Result
        {
            get
            {
                return result;
            }
            private set
            {
                result = value;
            }
        }

        private POSOrder pOSOrder;
        /// <summary>
        /// The order the wallet is attached to. Its ID decides whether the success callback saves
        /// it first, and its CustomerName is overwritten with the cardholder's full name.
        /// </summary>
        public POSOrder POSOrder
        {
            get { return pOSOrder; }
            set
            {
                pOSOrder = value;
                RaisePropertyChanged(nameof(POSOrder));
            }
        }

        private int? _RegisterTabNumber;
        public int? RegisterTabNumber
        {
            get { return _RegisterTabNumber; }
            set
            {
                _RegisterTabNumber = value;
                RaisePropertyChanged(nameof(RegisterTabNumber));
            }
        }
        #endregion

        /// <summary>
        /// Only starts discovery: the device list arrives later through OnDeviceList, which opens
        /// the readers. Each call replaces m_SCRAList with an empty list, so StopSwipeDetection
        /// closes only readers added after the latest call.
        /// </summary>
        public void InitiateCardSwipe()
        {
            m_SCRA = new MTSCRA();
            m_SCRAList = new List<MTSCRA>();
            m_SCRA.OnDeviceList += new MTSCRA.DeviceListHandler(OnDeviceList);
            m_SCRA.setConnectionType(MTConnectionType.USB);
            m_SCRA.requestDeviceList(MTConnectionType.USB);
        }

        public AddFirstpayWalletWindow(Customer customer, int? aRegisterTabNumber, int? aSeatTabNumber, POSOrder aPOSOrder)
        {
            InitializeComponent();
            FirstPayAccount = CommonFunctions.GetFPAccountForSale();
            refreshLogo.Visibility = Visibility.Visible;
            POSOrder = aPOSOrder;
            RegisterTabNumber = aRegisterTabNumber;

            // Cancel is the starting value, so a window closed before any recognized swipe reports
            // Cancel.
            Result = CardSwipeDialogResult.Cancel;

            // Index 0 of the year, month and credit/debit lists is a placeholder, which
            // ButtonOk_Click rejects by testing SelectedIndex 0. Years run for 50 entries from the
            // current year: for a current year Y, the list is Y to Y+49.
            List<string> yearsDataSource = new List<string>();
            yearsDataSource.Add("YY");
            Enumerable.Range(DateTime.Today.Year, 50).ToList().ForEach(x => yearsDataSource.Add(x.ToString()));
            ComboBoxYear.ItemsSource = yearsDataSource;

            List<string> monthsDataSource = new List<string>();
            monthsDataSource.Add("MM");
            // The "00" format pads single digits, so 1 becomes "01" and the month text is always
            // two characters.
            Enumerable.Range(1, 12).ToList().ForEach(x => monthsDataSource.Add(x.ToString("00")));
            ComboBoxMonth.ItemsSource = monthsDataSource;
            InitiateCardSwipe();

            List<string> creditordebitList = new List<string>();
            creditordebitList.Add("Select");
            creditordebitList.Add("Credit");
            creditordebitList.Add("Debit");
            DebitOrCreditTypeList.ItemsSource = creditordebitList;
        }

        /// <summary>
        /// Checks the fields in a fixed order and stops at the first failure with a message: name,
        /// number, expiry, CVV, then credit/debit. Only after all five pass does it build
        /// CCInformation and start tokenization.
        /// </summary>
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            string ccNumber = RadWatermarkTextBoxCCNumber.Text;
            string cvv2 = RadWatermarkTextBoxCVV2.Text;
            string ccName = (RadWatermarkTextBoxCCName.Text ?? "").Trim();
            if (0 == ccName.Length)
            {
                MessageBox.Show($"Cardholder name is mandatory");
                return;
            }
            // TrimStart('0') makes an all-zero number count as empty, so "0000" is rejected just
            // like an empty field.
            if (0 == ccNumber.TrimStart('0').Length)
            {
                MessageBox.Show($"Valid card number is mandatory");
                return;
            }
            if (0 == ComboBoxMonth.SelectedIndex || 0 == ComboBoxYear.SelectedIndex)
            {
                MessageBox.Show($"Card expiration date is mandatory");
                return;
            }
            // Only the length is tested here, which must be 3 or 4 characters.
            if (cvv2.Length < 3 || cvv2.Length > 4)
            {
                MessageBox.Show($"Valid CVV is mandatory");
                return;
            }
            if (0 == DebitOrCreditTypeList.SelectedIndex)
            {
                MessageBox.Show($"Select Credit or Debit option");
                return;
            }

            string creditordebit = DebitOrCreditTypeList.SelectedItem.ToString();
            string expirationMonth = ComboBoxMonth.SelectedItem.ToString();
            // Substring(2, 2) keeps characters three and four of the four-digit year, giving the
            // two-digit year sent to the API.
            string expirationyear = ComboBoxYear.SelectedItem.ToString().Substring(2, 2);
            string firstName, lastName;
            // Split(' ') keeps empty entries. With more than two parts, the first two words joined
            // by a space form the first name and only the third word becomes the last name. For
            // example, "A B C D" gives "A B" and "C", with D dropped, and "A  B" (two spaces)
            // splits into three parts, giving first name "A " and last name "B".
            string[] nameElements = ccName.Split(' ');
            if (nameElements.Count() > 2)
            {
                firstName = nameElements[0] + " " + nameElements[1];
                lastName = nameElements[2];
            }
            else if (nameElements.Count() == 2)
            {
                firstName = nameElements[0];
                lastName = nameElements[1];
            }
            else
            {
                firstName = nameElements[0];
                lastName = "";
            }

            // CCExpiration is month followed by two-digit year, for example "07" + "31" = "0731".
            // The request body itself uses the separate ExpirationMonth and ExpirationYear values.
            CCInformation ccInformation = new CCInformation() { CCName = ccName, CCNumber = ccNumber, CCExpiration = expirationMonth + expirationyear, CVV2 = cvv2, ExpirationMonth = expirationMonth, ExpirationYear = expirationyear};
            HandleFirstPayManualInput(ccInformation, firstName, lastName, creditordebit);
        }


        /// <summary>
        /// At 19 characters the key is marked handled without the digit check. Below that,
        /// handleForNonNumericKey decides.
        /// </summary>
        private void RadWatermarkTextBoxCCNumber_KeyDown(object sender, KeyEventArgs e)
        {
            if (RadWatermarkTextBoxCCNumber.Text.Length == 19)
            {
                e.Handled = true;
                return;
            }
            handleForNonNumericKey(e);
        }

        /// <summary>
        /// Top-row and numeric-keypad digit keys stay unhandled, and any other key gets Handled =
        /// true. The test looks only at e.Key and not at modifier keys.
        /// </summary>
        public void handleForNonNumericKey(KeyEventArgs e)
        {
            //Allow users to enter only Numbers in the text box
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)) { return; }
            e.Handled = true;
        }

        /// <summary>
        /// Only the length is checked here: at five characters the key is marked handled.
        /// ButtonOk_Click still requires 3 or 4 characters.
        /// </summary>
        private void RadWatermarkTextBoxCVV2_KeyDown(object sender, KeyEventArgs e)
        {
            if (RadWatermarkTextBoxCVV2.Text.Length == 5)
            {
                e.Handled = true;
                return;
            }
        }

        private void RadWatermarkTextBoxCCName_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            handleShortcutCommands(e);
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
        /// Marking copy, cut and paste as handled during the preview phase stops those commands
        /// from executing in the card fields.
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
            Close();
        }

        /// <summary>
        /// Split always returns at least one element, so this returns the text up to the first
        /// space, or "" for empty text.
        /// </summary>
        public string GetCardHolderFirstName()
        {
            string[] nameComponents = RadWatermarkTextBoxCCName.Text.Split(' ');
            if (nameComponents.Count() > 0)
            {
                return nameComponents[0];
            }
            return "";
        }

        /// <summary>
        /// Joins every word after the first, so "A B C" gives "B C". ButtonOk_Click splits the same
        /// text differently, sending "A B" and "C".
        /// </summary>
        public string GetCardHolderLastName()
        {
            string[] nameComponents = RadWatermarkTextBoxCCName.Text.Split(' ');
            if (nameComponents.Count() > 1)
            {
                nameComponents = nameComponents.Skip(1).ToArray();
                if (nameComponents.Count() > 0)
                {
                    return string.Join(" ", nameComponents);
                }
            }
            return "";
        }

        /// <summary>
        /// Readers are closed after the base handler, so opened devices are released whenever the
        /// window closes, whether or not a card was processed.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            StopSwipeDetection();
        }

        /// <summary>
        /// The null and empty checks cover a window whose discovery never ran or found no devices.
        /// Only readers in m_SCRAList are closed, not the discovery object m_SCRA.
        /// </summary>
        public void StopSwipeDetection()
        {
            if (m_SCRAList != null && m_SCRAList.Count > 0)
            {
                m_SCRAList.ForEach(s =>
                {
                    s.closeDevice();
                });
            }
        }

        /// <summary>
        /// Builds and wires one MTSCRA per device to OnDataReceived, and opens them all only after
        /// the list is complete. An empty device list adds nothing, leaving manual entry as the
        /// only path.
        /// </summary>
        protected void OnDeviceList(object sender, MTConnectionType connectionType, List<MTDeviceInformation> deviceList)
        {
            if (deviceList.Count > 0)
            {
                foreach (MTDeviceInformation Info in deviceList)
                {
                    MTSCRA scra = new MTSCRA();
                    scra.setAddress(Info.Address);
                    scra.OnDataReceived += new MTSCRA.DataReceivedHandler(OnDataReceived);
                    scra.setConnectionType(MTConnectionType.USB);
                    scra.requestDeviceList(MTConnectionType.USB);
                    m_SCRAList.Add(scra);
                }
                m_SCRAList.ForEach(s =>
                {
                    s.openDevice();
                });
            }
        }

        /// <summary>
        /// Copies the raw tracks, masked tracks and KSN into a CardData flagged as HID, and lets
        /// CardData decide the format. The KSN case is tested first: it stores and interprets the
        /// data and sets Result, but only shows a message and sends nothing. A plain swipe needs
        /// Credit or Debit chosen first; otherwise that swipe is dropped after the prompt and the
        /// card must be swiped again.
        /// </summary>
        protected void OnDataReceived(object sender, IMTCardData cardData)
        {
            CardData processedCardData = new CardData();

            processedCardData.isHID = true;
            processedCardData.Track1 = cardData.getTrack1();
            processedCardData.Track2 = cardData.getTrack2();
            processedCardData.Track3 = cardData.getTrack3();
            processedCardData.KSN = cardData.getKSN();
            processedCardData.Track1Masked = cardData.getTrack1Masked();
            processedCardData.Track2Masked = cardData.getTrack2Masked();
            processedCardData.Track3Masked = cardData.getTrack3Masked();

            if (processedCardData.IsHIDSwipeKSNUsable())
            {
                this.CardData = processedCardData;
                this.CardData.InterpretHIDSwipeDataForKSN();
                Result = CardSwipeDialogResult.CardSwipe;
                MessageBox.Show("KSN Detected. please use unecrypted Swiper");
            }
            else if (processedCardData.IsHIDSwipeUsable())
            {
                this.CardData = processedCardData;
                this.CardData.InterpretHIDSwipeData();
                Result = CardSwipeDialogResult.CardSwipe;
                if (0 == DebitOrCreditTypeList.SelectedIndex)
                {
                    MessageBox.Show($"Select Credit or Debit option");
                    return;
                }

                string creditordebit = DebitOrCreditTypeList.SelectedItem.ToString();
                HandleHIDSwipeFirstPay(this.CardData, creditordebit);

            }
            else
            {
                MessageBox.Show("Unknown format of swipe string");
            }
        }

        /// <summary>
        /// Fills only the credit_card part of a new request body, from the validated form values.
        /// The outcome is delivered through FirstPayCCTokenGeneratedCompleteEvent on success or
        /// FirstPayManualPaymentErrorEvent on failure.
        /// </summary>
        private void HandleFirstPayManualInput(CCInformation ccInformation, string firstName, string lastName, string creditdebit)
        {
            FirstPayCreditRequestBody paymentRequestBody = new FirstPayCreditRequestBody();
            #region Credit card details
            paymentRequestBody.payment_method.credit_card.merchantKey = FirstPayAccount?.RestAPIMerchantKey;
            paymentRequestBody.payment_method.credit_card.processorId = FirstPayAccount?.RestAPIProcessorID;
            paymentRequestBody.payment_method.credit_card.first_name = firstName;
            paymentRequestBody.payment_method.credit_card.last_name = lastName;
            paymentRequestBody.payment_method.credit_card.full_name = ccInformation.CCName;
            paymentRequestBody.payment_method.credit_card.number = ccInformation.CCNumber;
            paymentRequestBody.payment_method.credit_card.verification_value = ccInformation.CVV2;
            paymentRequestBody.payment_method.credit_card.year = ccInformation.ExpirationYear;
            paymentRequestBody.payment_method.credit_card.month = ccInformation.ExpirationMonth;
            paymentRequestBody.payment_method.credit_card.CreditOrDebit = creditdebit;
            #endregion

            FirstPayDataAccess firstPayDataAccess = new FirstPayDataAccess();
            firstPayDataAccess.GenerateFirstPayCCToken(paymentRequestBody, FirstPayCCTokenGeneratedCompleteEvent, FirstPayManualPaymentErrorEvent);
        }

        /// <summary>
        /// Track 1 is split on '^', and the first four characters of its third field are read as
        /// YYMM: "2812…" gives year "28" and month "12". The card number is the part of Track 2
        /// before '=', with leading whitespace and every ';' removed. No verification value is set
        /// for swiped cards.
        /// </summary>
        private void HandleHIDSwipeFirstPay(CardData cardData, string creditOrDebit)
        {
            string fullName = cardData.FullName;
            string[] expirationdata = cardData.Track1.Split('^');
            string expirationyear = expirationdata[2].Substring(0, 2);
            string expirationmonth = expirationdata[2].Substring(2, 2);
            string cardnumber = cardData.Track2.Split('=')[0];
            cardnumber = cardnumber.TrimStart();
            cardnumber = cardnumber.Replace(";", "");


            FirstPayCreditRequestBody paymentRequestBody = new FirstPayCreditRequestBody();
            #region Credit card details
            paymentRequestBody.payment_method.credit_card.merchantKey = FirstPayAccount?.RestAPIMerchantKey;
            paymentRequestBody.payment_method.credit_card.processorId = FirstPayAccount?.RestAPIProcessorID;
            paymentRequestBody.payment_method.credit_card.first_name = cardData.FirstName;
            paymentRequestBody.payment_method.credit_card.last_name = cardData.LastName;
            paymentRequestBody.payment_method.credit_card.full_name = fullName;
            paymentRequestBody.payment_method.credit_card.number = cardnumber;
            paymentRequestBody.payment_method.credit_card.year = expirationyear;
            paymentRequestBody.payment_method.credit_card.month = expirationmonth;
            paymentRequestBody.payment_method.credit_card.CreditOrDebit = creditOrDebit;
            #endregion

            FirstPayDataAccess firstPayDataAccess = new FirstPayDataAccess();
            firstPayDataAccess.GenerateFirstPayCCToken(paymentRequestBody, FirstPayCCTokenGeneratedCompleteEvent, FirstPayManualPaymentErrorEvent);
        }

        /// <summary>
        /// This is an async void callback, so any exception is caught here and its message shown. The
        /// finally block always re-enables the window, on the dispatcher thread, whatever the
        /// outcome.
        /// </summary>
        public async void FirstPayCCTokenGeneratedCompleteEvent(IFirstPayRequest paymentResponse)
        {
            try
            {
                if (paymentResponse != null)
                {
                    // The as cast yields null for any other response type, and the next line then
                    // throws into the catch below.
                    FirstPayCreditRequestBody response = paymentResponse as FirstPayCreditRequestBody;

                    POSOrder.CustomerName = response.payment_method.credit_card.full_name;

                    // An ID of 0 marks an order that has not been saved yet. Saving it first means
                    // BuildFirstPayCardWalletRequest, which reads POSOrder.ID for OrderId, runs
                    // only after the save.
                    if (POSOrder.ID == 0)
                    {
                        CreateOrderRequestBody createOrderRequestBody = POSOrder.CreateOrderRequestForInitialSave();
                        var result = await POSOrder.SaveForIdAsync(createOrderRequestBody);
                        // If the save returns null, or returns a null Record, or the wallet post
                        // is not 200 OK, no message is shown and the window stays open. The
                        // finally block then only re-enables it.
                        if (result != null)
                        {
                            if (result.Record != null)
                            {
                                OrderCardWalletRequestBody walletRequestBody = BuildFirstPayCardWalletRequest(paymentResponse);
                                var walletResponse = await AddWalletAgainstOrder1(walletRequestBody);
                                if (walletResponse.StatusCode == HttpStatusCode.OK)
                                {
                                    // The order update and Close run through the dispatcher, so
                                    // they happen on the UI thread whichever thread this callback
                                    // resumes on.
                                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        POSOrder.hasWalletForOrder = true;
                                        POSOrder.CustomerName = response.payment_method.credit_card.full_name;
                                        ApplicationData.Instance.OrderViewModel.AddOrder(POSOrder);
                                        Close();
                                    }));
                                    // Returning still runs the finally block, which re-enables the
                                    // window that was just closed.
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        // An already saved order goes straight to the wallet post. CustomerName
                        // was set above, so on success only the wallet flag is added before the
                        // order is handed on.
                        OrderCardWalletRequestBody walletRequestBody = BuildFirstPayCardWalletRequest(paymentResponse);
                        var walletResponse = await AddWalletAgainstOrder1(walletRequestBody);
                        if (walletResponse.StatusCode == HttpStatusCode.OK)
                        {
                            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                POSOrder.hasWalletForOrder = true;
                                ApplicationData.Instance.OrderViewModel.AddOrder(POSOrder);
                                Close();
                            }));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBox.Show(ex.Message);
                }));
            }
            finally
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.IsEnabled = true;
                }));
            }
        }

        public async Task<IRestResponse> AddWalletAgainstOrder1(OrderCardWalletRequestBody customerCardWalletRequestBody)
        {
            // Cuts CCNumber on the passed object down to its last four characters before sending,
            // so the caller's request body changes too. A number shorter than four characters
            // makes Substring throw.
            customerCardWalletRequestBody.CCNumber = customerCardWalletRequestBody.CCNumber.Substring(customerCardWalletRequestBody.CCNumber.Length - 4, 4);

            // A new RestClient is built for each call, and the request is created by
            // Utility.CreateSecureRequest against the AddWalletAgainstOrder route.
            var _client1 = new RestClient(RestConfig.EndPoint);
            var _request1 = Utility.CreateSecureRequest(RestConfig.AddWalletAgainstOrder, Method.POST, customerCardWalletRequestBody);
            // execute the request
            var source = new CancellationTokenSource();
            return await _client1.ExecuteTaskAsync(_request1, source.Token);
        }

        private OrderCardWalletRequestBody BuildFirstPayCardWalletRequest(IFirstPayRequest FirstPayResponseBody)
        {
            bool isDefault = true;
            // The response is expected to be a FirstPayCreditRequestBody. Any other type gives
            // null and throws below, which the caller's catch reports.
            FirstPayCreditRequestBody obj = FirstPayResponseBody as FirstPayCreditRequestBody;
            // IsDefault is always true, so every wallet added here is marked as the default.
            // Convert.ToInt32 turns "07" into 7 and a null string into 0, and it throws on
            // non-numeric text. The creditCardToken and cardType values come from the response,
            // not from anything this window filled in.
            OrderCardWalletRequestBody walletRequestBody = new OrderCardWalletRequestBody()
            {
                FirstName = obj.payment_method.credit_card.first_name,
                LastName = obj.payment_method.credit_card.last_name,
                CCName = obj.payment_method.credit_card.full_name,
                CreatedOn = DateTime.UtcNow,
                CCNumber = obj.payment_method.credit_card.number,
                CardType = obj.payment_method.credit_card.cardType,
                ExpMonth = Convert.ToInt32(obj.payment_method.credit_card.month),
                ExpYear = Convert.ToInt32(obj.payment_method.credit_card.year),
                SpreedlyToken = obj.payment_method.credit_card.creditCardToken,
                OrderId = POSOrder.ID,
                IsDefault = isDefault,
                CreditOrDebit = obj.payment_method.credit_card.CreditOrDebit,
                PaymentServiceProvider = CommonConstants.PaymentMethod.FirstPayPayment
            };
            return walletRequestBody;
        }

        /// <summary>
        /// Runs entirely on the dispatcher: it re-enables the window and lists each error message
        /// on its own line. The generic fallback text appears only when errors is empty, because
        /// AppendLine adds a line break even for a null or empty message.
        /// </summary>
        public async void FirstPayManualPaymentErrorEvent(FirstPayErrorResponse paymentResponse)
        {
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.IsEnabled = true;

                StringBuilder errorMessageBuilder = new StringBuilder();
                foreach (FirstPayErrorDetails errorDetail in paymentResponse.errors)
                {
                    errorMessageBuilder.AppendLine(errorDetail.message);
                }

                if (string.IsNullOrEmpty(errorMessageBuilder.ToString()))
                {
                    errorMessageBuilder.AppendLine("Internal Server Error Occurred");
                }

                MessageBox.Show(errorMessageBuilder.ToString());
            }));
        }

    }
}
