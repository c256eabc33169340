/*
 * Collects card payments for one split-payment tab, either from a swipe on a USB card reader or
 * from typed card details, and charges them through the Basys path when the selected course has a
 * BasysAccount, otherwise through Authorize.Net. A swipe starts in OnAddAmountForSwipe or
 * InitiateCardSwipe, which opens the reader; OnDataReceived then turns the tracks into a CardData
 * and routes it to a gateway. Typed details go through OnCardSubmit. Each approved charge is
 * appended to Cards, Amount becomes the sum of all entries and AfterAdd reports that total, while
 * BeforeAdd and CancelAdd bracket attempts. PaymentByCard is the entry being filled in, and most
 * paths end in FinishTransaction, which resets the view, installs a blank entry and closes the
 * reader.
 */
using Microsoft.Practices.Prism.Commands;
using log4net;
using MTLIB;
using MTSCRANET;
using POSApp.Common;
using POSApp.DialogWindows;
using POSApp.Models;
using POSApp.Notations;
using POSApp.ViewModels.Payment;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;
using AuthorizeNet.Api.Contracts.V1;
using POSApp.Data.DataModels;
using AuthorizeNet.Api.Controllers;
using AuthorizeNet.Api.Controllers.Bases;
using MvvmValidation;
using System.Windows.Input;
using System.Windows;
using System.Security.Cryptography;
using Newtonsoft.Json;
using System.Windows.Controls;

using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
namespace POSApp.ViewModels.SplitPayment
{
    public class CardViewModel : PaymentBaseViewModel, IPaymentInterface
    {

        #region Private Fields      
        /// <summary>
        /// Running total of the approved entries in Cards. It is recomputed by summing after each
        /// approval and reduced on deletion.
        /// </summary>
        private decimal? amount;
        private string firstName;
        private string lastName;
        private string cardNumber;
        private string expiredMonth;
        private RadComboBoxItem expireMonth;
        private RadComboBoxItem expiredYear;
        private int cvvNo;
        private bool isEnterCardDetails;
        private string cardType;
        private RadComboBoxItem selectedCardType;
        private CardInfoViewModel paymentByCard;
        /// <summary>
        /// Last swipe's track data, kept so PaymentModelEventRaised can read the cardholder name
        /// once the asynchronous Basys result arrives.
        /// </summary>
        private CardData cardData;
        private bool cardGridVisibility;
        private bool amountVisibility;
        private bool isCardTabSelected;
        private int cardTabControlSelectedIndex;
        private ObservableCollection<CardInfoViewModel> cards;
        private string paymentType;
        private bool isCheckedCardSwipe;

        /// <summary>
        /// Reader object, created on the first InitiateCardSwipe and reused afterwards so its event
        /// handlers are attached only once.
        /// </summary>
        private MTSCRANET.MTSCRA m_SCRA;
        /// <summary>
        /// First reader reported by the device list; its address is what later openDevice calls
        /// connect to.
        /// </summary>
        MTLIB.MTDeviceInformation device = null;
        #endregion

        #region PublicProperties
        /// <summary>
        /// The setter is private and raises no change notification; the value is replaced on each
        /// swipe in OnDataReceived.
        /// </summary>
        public CardData CardData
        {
            get { return cardData; }
            private set
            {
                cardData = value;
            }
        }
        public bool CardGridVisibility
        {
            get { return cardGridVisibility; }
            set
            {
                cardGridVisibility = value;
                RaisePropertyChanged(nameof(CardGridVisibility));
            }
        }
        public bool AmountVisibility
        {
            get { return amountVisibility; }
            set
            {
                amountVisibility = value;
                RaisePropertyChanged(nameof(AmountVisibility));
            }
        }

        public decimal? TotalPendingAmount { get; set; }
        public ICommand AddCashCommand { get; set; }
        public ICommand AddCashForSwipeCommand { get; set; }
        public ICommand CardViewGotFocusCommand { get; set; }
        public ICommand CardViewLostFocusCommand { get; set; }
        public ICommand AddAnotherCardCommand { get; set; }
        public ICommand DeleteCashCommand { get; set; }
        #endregion


        #region Constructor
        /// <summary>
        /// Every action is bound as a command. ShowDefaultView then puts the tab into its idle
        /// state, amount entry shown and card grid hidden, before any swipe can start.
        /// </summary>
        public CardViewModel()
        {
            Cards = new ObservableCollection<CardInfoViewModel>();
            PaymentByCard = new CardInfoViewModel();
            AddCashCommand = new DelegateCommand(OnCardSubmit);
            AddCashForSwipeCommand = new DelegateCommand(OnAddAmountForSwipe);
            AddAnotherCardCommand = new DelegateCommand(AddAnotherCard);
            DeleteCashCommand = new DelegateCommand<object>(OnDeleteCash);
            ShowDefaultView();
        }
        /// <summary>
        /// Idle state. IsCheckedCardSwipe set to true marks that no swipe is waiting, which keeps
        /// the IsCardTabSelected setter from reopening the reader.
        /// </summary>
        private void ShowDefaultView()
        {
            IsCheckedCardSwipe = true;
            AmountVisibility = true;
            CardGridVisibility = false;
        }
        #endregion

        #region Actions

        /// <summary>
        /// Removes the entry passed as the command parameter and subtracts its amount from the
        /// total. For example, a total of 50 minus a deleted 20 gives 30. Nullable arithmetic gives
        /// a null total if either side is null. Listeners get the new total through AfterAdd, just
        /// as they do after a charge.
        /// </summary>
        private void OnDeleteCash(object obj)
        {          
            var removedItem = obj as CardInfoViewModel;
            Cards.Remove(removedItem);
            Amount = Amount - removedItem.Amount;
            if (AfterAdd != null)
                AfterAdd(Amount, null);           
        }

        /// <summary>
        /// Replaces the entry under edit with a blank one. Entries already charged stay in Cards.
        /// </summary>
        private void AddAnotherCard()
        {
            PaymentByCard = new CardInfoViewModel();
        }
        #endregion

        #region MS Card Swipe
        /// <summary>
        /// BeforeAdd is raised with no amount before the reader is touched. On the first call the
        /// reader is only asked for its USB device list, and the session opens later in
        /// OnDeviceList when that list arrives. Later calls reopen the existing device at the
        /// address stored then.
        /// </summary>
        public void InitiateCardSwipe()
        {
            if (this.BeforeAdd != null)
                this.BeforeAdd(null, null);

            if (m_SCRA == null)
            {
                m_SCRA = new MTSCRANET.MTSCRA();
                // plugged-in devices (USB, serial) connection
                m_SCRA.OnDeviceList += new MTSCRA.DeviceListHandler(OnDeviceList);
                // store card data returned
                m_SCRA.OnDataReceived += new MTSCRA.DataReceivedHandler(OnDataReceived);
                m_SCRA.setConnectionType(MTConnectionType.USB);
                m_SCRA.requestDeviceList(MTConnectionType.USB);
            }
            else
            {
                m_SCRA.openDevice();
            }
        }
        /// <summary>
        /// Also raises CancelAdd. FinishTransaction calls this, so listeners receive CancelAdd
        /// after successful charges too, following AfterAdd.
        /// </summary>
        public void StopCardSwipeDetection()
        {
            if (m_SCRA != null)
                m_SCRA.closeDevice();

            if (this.CancelAdd != null)
                this.CancelAdd(null, null);
        }
        /// <summary>
        /// Only the first device is used. An empty list leaves the reader unopened and shows no
        /// message, so swipes are never delivered.
        /// </summary>
        protected void OnDeviceList(object sender, MTConnectionType connectionType, List<MTDeviceInformation> deviceList)
        {
            if (deviceList.Count > 0)
            {
                device = deviceList[0];
                m_SCRA.setAddress(device.Address);
                m_SCRA.openDevice();//Open session to card reader
            }
        }
        /// <summary>
        /// Runs when the reader delivers a swipe. Swipes that arrive while the card tab is not
        /// selected are dropped without any feedback.
        /// </summary>
        protected void OnDataReceived(object sender, IMTCardData cardData)

        {
            if (!IsCardTabSelected)
                return;

            // Both raw and masked tracks are copied. The raw tracks go to the gateway, and the
            // masked track 1 is preferred later for reading the cardholder name.
            var cardinfo = new CardData();
            cardinfo.Track1 = cardData.getTrack1();
            cardinfo.Track2 = cardData.getTrack2();
            cardinfo.Track3 = cardData.getTrack3();
            cardinfo.Track1Masked = cardData.getTrack1Masked();
            cardinfo.Track2Masked = cardData.getTrack2Masked();
            cardinfo.Track3Masked = cardData.getTrack3Masked();
            CardData = cardinfo;
          
            // && binds tighter than ||, so the swipe is accepted when either track 1 or track 2
            // has text. Track 3 alone is rejected.
            if (CardData.Track1 != null && CardData.Track1.Length > 0 ||
                CardData.Track2 != null && CardData.Track2.Length > 0)
            {
                if (ApplicationData.Instance.SelectedCourse.BasysAccount != null)
                {
                    PaymentType = CommonConstants.PaymentMethod.BasysPaymentMethod;
                    PaymentsViewModel paymentsViewModel = new PaymentsViewModel();
                    paymentsViewModel.PaymentsModelEvent += PaymentModelEventRaised;
                    // The reader is closed before the Basys charge starts, so a second swipe
                    // cannot arrive while this one is being processed. A null amount is sent as 0.
                    StopCardSwipeDetection();
                    paymentsViewModel.BasysSwipePayment(CardData, PaymentByCard.Amount.GetValueOrDefault(), null);    
                }
                else
                {

                    PaymentType = CommonConstants.PaymentMethod.AuthorizeNetPayment;
                    // Swiped cards need an account of type CP; the first such account on the
                    // selected course is used.
                    AuthorizeNetAccount authorizeNetAccount =
                      ApplicationData.Instance.SelectedCourse.AuthorizeNetAccounts
                      .Where(account => account.AccountType == AuthorizeNetAccountType.CP).FirstOrDefault();
                    if (authorizeNetAccount == null)
                    {                        
                        MessageBox.Show("AuthorizeNet account detail not available 6");
                        return;
                    }

                    InitiateAuthorizeNetHIDCardSwipe(CardData, authorizeNetAccount, true);
                }

            }
            else
            {
                //Unknown format of swipe string
                MessageBox.Show("Unknown format of swipe string");
            }
        }

        private void AddNameToCustomerFromSwipeString(POSOrder order, string swipeString)
        {
            // Customer names are filled in only for an anonymous order, so an order with a known
            // customer is never renamed from a card.
            if (!IsOrderAnonymous(order))
                return;

            // The name is the second caret-separated field. A string with no caret leaves the
            // customer unchanged.
            var all1 = swipeString.Split('^');
            if (all1.Count() < 2)
                return;

            // The '/' becomes a space, and the first two tokens are taken in order as last and
            // first name. For example, "A^SMITH/ANN^1" gives last "SMITH" and first "ANN". Any
            // further tokens are ignored.
            var names = all1[1].Replace('/', ' ').Trim().Split(' ');
            if (names.Count() < 1) return;

            var lastName = names[0];
            lastName = lastName.Trim();

            var firstName = "";
            if (names.Count() >= 2)
            {
                firstName = names[1];
                firstName = firstName.Trim();
            }

            // If either token is all digits, nothing is stored. For example, "B^1234/ANN^" gives
            // last name "1234", so neither name is written.
            if (IsDigitsOnly(firstName) || IsDigitsOnly(lastName))
                return;

            // Blank tokens do not overwrite existing values. "B^SMITH^" sets only the last name.
            if (!string.IsNullOrWhiteSpace(firstName))
                order.Customer.FirstName = firstName;

            if (!string.IsNullOrWhiteSpace(lastName))
                order.Customer.LastName = lastName;
        }

        /// <summary>
        /// The first branch is covered by the second, so the result depends only on CustomerId and
        /// the four contact fields. For example, GolferId 5 with CustomerId 0 and all contact
        /// fields blank counts as anonymous.
        /// </summary>
        private bool IsOrderAnonymous(POSOrder order)
        {
            if (order.Customer.GolferId != 0 && order.Customer.CustomerId != 0)
                return false;
            else if (order.Customer.CustomerId != 0)
                return false;
            else if (!String.IsNullOrWhiteSpace(order.Customer.Email) || !String.IsNullOrWhiteSpace(order.Customer.FirstName) || !String.IsNullOrWhiteSpace(order.Customer.LastName) || !String.IsNullOrWhiteSpace(order.Customer.MobileNo))
                return false;

            return true;
        }

        /// <summary>
        /// Only ASCII '0' to '9' count as digits, so any other character makes the result false.
        /// </summary>
        bool IsDigitsOnly(string str)
        {
            // Empty or blank input returns false, so a missing first name does not stop the last
            // name from being stored.
            if (string.IsNullOrWhiteSpace(str))
                return false;

            foreach (char c in str)
            {
                if (c < '0' || c > '9')
                    return false;
            }

            return true;
        }
        /// <summary>
        /// The amount is read from the form before PaymentByCard is replaced with a blank entry.
        /// The charged amount is therefore whatever was entered when the card was swiped, and the
        /// same new entry is filled in and added on success.
        /// </summary>
        private void InitiateAuthorizeNetHIDCardSwipe(CardData cardData, AuthorizeNetAccount authorizeNetAccount, bool shouldPrintReceipt)
        {
            createTransactionResponse response = null;
            decimal swipedCardAmount = PaymentByCard.Amount.GetValueOrDefault();
            PaymentByCard = new CardInfoViewModel();
            if (this.BeforeAdd != null)
                this.BeforeAdd(Amount, null);                     

            // A thrown error, including the unreadable-track exception from
            // PayWithAuthorizeNetHIDCardSwipe, raises CancelAdd and returns without
            // FinishTransaction, so the view and reader stay as they were.
            try
            {
                response = PayWithAuthorizeNetHIDCardSwipe(POSOrder.Customer, swipedCardAmount, cardData,authorizeNetAccount);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                if (this.CancelAdd != null)
                    this.CancelAdd(Amount, null);
                return;
            }

            if (response != null)
            {
                // Success requires both an Ok overall result and transaction messages. An Ok
                // result with no transaction messages falls through to the failure handling below.
                if (response.messages.resultCode == messageTypeEnum.Ok)
                {
                    if (response.transactionResponse.messages != null)
                    {
                        Console.WriteLine("Successfully created transaction with Transaction ID: " + response.transactionResponse.transId);
                        Console.WriteLine("Response Code: " + response.transactionResponse.responseCode);
                        Console.WriteLine("Message Code: " + response.transactionResponse.messages[0].code);
                        Console.WriteLine("Description: " + response.transactionResponse.messages[0].description);
                        Console.WriteLine("Success, Auth Code : " + response.transactionResponse.authCode);                        
                        PaymentByCard.TransactionId = response.transactionResponse.transId;
                        PaymentByCard.Amount = swipedCardAmount;
                        // The masked track 1 is preferred for the name. The raw track is used only
                        // when the masked one is blank.
                        string forNameFromSwipeString = string.IsNullOrWhiteSpace(cardData.Track1Masked) ? cardData.Track1 : cardData.Track1Masked;
                        AddNameToCustomerFromSwipeString(POSOrder, forNameFromSwipeString);
                        // On this entry FirstName holds the full display name, "First Last", taken
                        // from the order's customer after the swipe name may have been copied
                        // there. It is not the typed first name.
                        PaymentByCard.FirstName = POSOrder.Customer.FirstName + " " +POSOrder.Customer.LastName;                                          
                        Cards.Add(PaymentByCard);
                        // The total is re-summed over all entries rather than incremented, so it
                        // stays equal to the list after deletions.
                        Amount = Cards.Sum(a => a.Amount);
                        if (this.AfterAdd != null)
                        {
                            this.AfterAdd(Amount, null);
                        }
                        FinishTransaction();
                        return;
                    }
                    else
                    {
                        Console.WriteLine("Failed Transaction.");
                        if (response.transactionResponse.errors != null)
                        {
                            Console.WriteLine("Error Code: " + response.transactionResponse.errors[0].errorCode);
                            Console.WriteLine("Error message: " + response.transactionResponse.errors[0].errorText);
                        }
                    }
                }
                else
                {
                    Console.WriteLine("Failed Transaction.");
                    if (response.transactionResponse != null && response.transactionResponse.errors != null)
                    {
                        Console.WriteLine("Error Code: " + response.transactionResponse.errors[0].errorCode);
                        Console.WriteLine("Error message: " + response.transactionResponse.errors[0].errorText);
                    }
                    else
                    {
                        Console.WriteLine("Error Code: " + response.messages.message[0].code);
                        Console.WriteLine("Error message: " + response.messages.message[0].text);
                    }
                }
            }
            else
            {
                Console.WriteLine("Null Response.");
            }           
            // Every failure path (unsuccessful result, missing transaction messages, null
            // response) ends here: the view is reset, listeners are told the add was cancelled,
            // and a message is shown.
            FinishTransaction();
         
            if (this.CancelAdd != null)
                this.CancelAdd(null, null);

            MessageBox.Show("AuthorizeNet payment failed");
        }
        /// <summary>
        /// The order matters. The view resets first, then a blank entry replaces the form, and only
        /// then is the reader closed and CancelAdd raised.
        /// </summary>
        private void FinishTransaction()
        {
            ShowDefaultView();
            ClearValues();
            StopCardSwipeDetection();    
        }

        /// <summary>
        /// Track 1 is sent when present, otherwise track 2. If neither has text, an exception is
        /// thrown and the caller shows it. Billing names come from the order's customer, which may
        /// still be blank for an anonymous order, because the name is read from the swipe only
        /// after approval.
        /// </summary>
        public createTransactionResponse PayWithAuthorizeNetHIDCardSwipe(Customer customer, decimal amount, CardData cardData, AuthorizeNetAccount authorizeNetAccount)
        {
            creditCardTrackType cardSwipeType = null;
            if (cardData.Track1 != null && cardData.Track1.Length > 0)
            {
                cardSwipeType = new creditCardTrackType()
                {
                    ItemElementName = ItemChoiceType1.track1,
                    Item = cardData.Track1
                };
            }
            else if (cardData.Track2 != null && cardData.Track2.Length > 0)
            {
                cardSwipeType = new creditCardTrackType()
                {
                    ItemElementName = ItemChoiceType1.track2,
                    Item = cardData.Track2
                };
            }
            else
            {
                throw new Exception("Unknown format of swipe string");
            }

            paymentType cardPaymentType = new paymentType { Item = cardSwipeType };

            transactionRequestType transactionRequest = CreateAuthorizeNetTransactionRequest(customer, amount,customer.FirstName,customer.LastName,authorizeNetAccount, cardPaymentType);
            // Retail device and market details are attached only on this swipe path; typed-card
            // requests do not carry them.
            transactionRequest.retail = new transRetailInfoType()
            {
                deviceType = "1",
                marketType = "2"
            };
            createTransactionResponse response = PayWithAuthorizeNet(transactionRequest);
            return response;
        }

        /// <summary>
        /// Clearing IsCheckedCardSwipe marks a swipe as pending. If the user leaves the tab and
        /// selects it again, the IsCardTabSelected setter reopens the reader.
        /// </summary>
        private void OnAddAmountForSwipe()
        {
            CardGridVisibility = true;
            AmountVisibility = false;
            IsCheckedCardSwipe = false;
            InitiateCardSwipe();
        }
        #endregion

        #region Card Submit        
        private void OnCardSubmit()
        {            
            // A null amount makes the first comparison false, so the explicit null test is what
            // catches it. An invalid amount is reset to 0 in the form.
            if (PaymentByCard.Amount <= 0 || PaymentByCard.Amount == null)
            {                
                MessageBox.Show("Please enter a valid amount");
                PaymentByCard.Amount = 0;
            }
            else
            {
                // The selected combo box items supply the expiry month, year and card type as
                // text. A missing selection becomes an empty string, which fails the
                // required-field check below.
                PaymentByCard.ExpiredMonth = (PaymentByCard.ExpiredMonthComboBox == null) ? string.Empty : PaymentByCard.ExpiredMonthComboBox.Content.ToString();
                PaymentByCard.ExpiredYear = (PaymentByCard.ExpiredYearComboBox == null) ? string.Empty : PaymentByCard.ExpiredYearComboBox.Content.ToString();
                PaymentByCard.CardType = (PaymentByCard.SelectedCardType == null) ? string.Empty : PaymentByCard.SelectedCardType.Content.ToString();
                // A CVV of 0 counts as missing, as do empty names, an empty card number and an
                // empty expiry month or year.
                if (PaymentByCard.Amount != null && !String.IsNullOrEmpty(PaymentByCard.FirstName) &&
                    !String.IsNullOrEmpty(PaymentByCard.LastName) && !String.IsNullOrEmpty(PaymentByCard.CardNumber) && PaymentByCard.ExpiredMonth != "" &&
                    PaymentByCard.ExpiredYear != "" && PaymentByCard.CvvNo != 0)
                {
                    if (ApplicationData.Instance.SelectedCourse.BasysAccount != null)
                {
                    PaymentType = CommonConstants.PaymentMethod.BasysPaymentMethod;
                    String expirationMonth = PaymentByCard.ExpiredMonth;
                    // Characters 2 and 3 of the year are kept. For example, "2027" becomes "27",
                    // and with month "05" the expiration is "0527". The year text needs at least
                    // four characters, or Substring throws.
                    var expirationYear = PaymentByCard.ExpiredYear.ToString().Substring(2, 2);                    
                    CCInformation cCInformation = new CCInformation()
                    {
                        CCExpiration = expirationMonth + expirationYear,
                        CCNumber = PaymentByCard.CardNumber,
                        CVV2 = PaymentByCard.CvvNo.ToString()
                    };
                    PaymentsViewModel paymentsViewModel = new PaymentsViewModel();
                    paymentsViewModel.PaymentsModelEvent += PaymentModelEventRaised;
                    string cardHolderName = PaymentByCard.FirstName + " " + PaymentByCard.LastName;
                    // The cast cannot fail here because null amounts were rejected above. The
                    // result arrives through PaymentModelEventRaised.
                    paymentsViewModel.BasysManualCardPayment(cCInformation, (decimal)PaymentByCard.Amount, cardHolderName);
                }
                else
                {

                    PaymentType = CommonConstants.PaymentMethod.AuthorizeNetPayment;
                    MakeAuthorizeCardPayment(PaymentByCard);
                }

            }

                else
                {                    
                    MessageBox.Show("Please enter all fields");
                }
            }
        }

        /// <summary>
        /// Handles results from both the Basys swipe path and the typed-card path. The response is
        /// cast to BasysPaymentResponse without a check.
        /// </summary>
        private void PaymentModelEventRaised(object response, EventArgs args)
        {
            BasysPaymentResponse basysPaymentResponse = (BasysPaymentResponse)response;
            if (basysPaymentResponse.Result == BasysPaymentStatus.Approved)
            {
                // Only the swipe path reaches here with no names on the entry. The name is then
                // read from the last swipe and split on spaces: the first token becomes the first
                // name, the second the last name, and any further tokens are dropped.
                if (string.IsNullOrEmpty(PaymentByCard.FirstName) && string.IsNullOrEmpty(PaymentByCard.LastName))
                {
                    string cardHolderName;
                    cardHolderName = string.IsNullOrWhiteSpace(cardData.Track1Masked) ? cardData.Track1 : cardData.Track1Masked;
                    PaymentsViewModel paymentsViewModel = new PaymentsViewModel();
                    var shortname = paymentsViewModel.GetCustomerNameWithSwipeString(cardHolderName);
                    var name = shortname.Split(' ');
                    PaymentByCard.FirstName = name.Count() > 0 ? name?[0].ToString() : null;
                    PaymentByCard.LastName = name.Count() > 1 ? name?[1].ToString() : null;
                }
                // The card's names are copied onto the order only for an anonymous customer, which
                // is the same rule the swipe and typed Authorize.Net paths follow.
                if(IsOrderAnonymous(POSOrder))
                {
                    POSOrder.Customer.FirstName = PaymentByCard.FirstName;
                    POSOrder.Customer.LastName = PaymentByCard.LastName;
                      }
                // The Basys reference becomes the entry's transaction id, and the entry is added
                // to Cards under the same re-summing rule as the other paths.
                PaymentByCard.TransactionId = basysPaymentResponse.PNRef;
                Cards.Add(PaymentByCard);
                Amount = Cards.Sum(a => a.Amount);
                // FinishTransaction is called inside this block, so the view resets here only when
                // AfterAdd has a listener.
                if (AfterAdd != null)
                {
                    this.AfterAdd(Amount, null);
                    FinishTransaction();
                }              
            }
            else
            {
                // On a decline the gateway's response message is shown, and the form and reader
                // are reset.
                MessageBox.Show(basysPaymentResponse.RespMSG, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Hand);
                FinishTransaction();
            }
        }
        /// <summary>
        /// Typed cards need an account of type CNP; the first such account is used. In practice
        /// card is PaymentByCard, so the assignments below update the same object that gets added
        /// to Cards.
        /// </summary>
        private void MakeAuthorizeCardPayment(CardInfoViewModel card)
        {
            AuthorizeNetAccount authorizeNetAccount =
                    ApplicationData.Instance.SelectedCourse.AuthorizeNetAccounts
                    .Where(account => account.AccountType == AuthorizeNetAccountType.CNP).FirstOrDefault();
            if (authorizeNetAccount == null)
            {              
                MessageBox.Show("AuthorizeNet account detail not available 7");
                return;
            }
            // The expiration is built as month plus the last two year digits, as on the Basys
            // path. For example, "05" and "2027" give "0527".
            string expirationMonth = card.ExpiredMonth;
            var expirationYear = card.ExpiredYear.ToString().Substring(2, 2);

           
            CCInformation cCInformation = new CCInformation()
            {
                CCExpiration = expirationMonth + expirationYear,
                CCNumber = card.CardNumber,
                CVV2 = card.CvvNo.ToString()
            };
            createTransactionResponse response = null;

            // If an exception is thrown, only a message is shown and the method returns without a
            // reset, so the typed details stay in the form.
            try
            {
                response = PayWithAuthorizeNetCard(POSOrder.Customer, card.Amount.GetValueOrDefault(), cCInformation,card.FirstName,card.LastName, authorizeNetAccount);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return;
            }

            if (response != null)
            {
                if (response.messages.resultCode == messageTypeEnum.Ok)
                {
                    if (response.transactionResponse.messages != null)
                    {
                        Console.WriteLine("Successfully created transaction with Transaction ID: " + response.transactionResponse.transId);
                        Console.WriteLine("Response Code: " + response.transactionResponse.responseCode);
                        Console.WriteLine("Message Code: " + response.transactionResponse.messages[0].code);
                        Console.WriteLine("Description: " + response.transactionResponse.messages[0].description);
                        Console.WriteLine("Success, Auth Code : " + response.transactionResponse.authCode);

                        // Typed names are copied onto the order only for an anonymous customer.
                        // The entry's FirstName then becomes the full name read back from the
                        // order's customer.
                        if (IsOrderAnonymous(POSOrder))
                        {
                            POSOrder.Customer.FirstName = card.FirstName;
                            POSOrder.Customer.LastName = card.LastName;
                        }
                        PaymentByCard.TransactionId = response.transactionResponse.transId;
                        PaymentByCard.Amount = card.Amount;
                        PaymentByCard.FirstName = POSOrder.Customer.FirstName + " " + POSOrder.Customer.LastName;
                        Cards.Add(PaymentByCard);
                        Amount = Cards.Sum(a => a.Amount);
                        if (this.AfterAdd != null)
                        {
                            this.AfterAdd(Amount, null);
                        }
                        FinishTransaction();
                        return;
                    }
                    else
                    {
                        Console.WriteLine("Failed Transaction.");
                        if (response.transactionResponse.errors != null)
                        {
                            Console.WriteLine("Error Code: " + response.transactionResponse.errors[0].errorCode);
                            Console.WriteLine("Error message: " + response.transactionResponse.errors[0].errorText);
                        }
                    }
                }
                else
                {
                    Console.WriteLine("Failed Transaction.");
                    if (response.transactionResponse != null && response.transactionResponse.errors != null)
                    {
                        Console.WriteLine("Error Code: " + response.transactionResponse.errors[0].errorCode);
                        Console.WriteLine("Error message: " + response.transactionResponse.errors[0].errorText);
                    }
                    else
                    {
                        Console.WriteLine("Error Code: " + response.messages.message[0].code);
                        Console.WriteLine("Error message: " + response.messages.message[0].text);
                    }
                }
            }
            else
            {
                Console.WriteLine("Null Response.");
            }
            // Failure paths reset the form and reader before the message. Unlike the swipe path,
            // no separate CancelAdd is raised here beyond the one from FinishTransaction.
            FinishTransaction();
            MessageBox.Show("AuthorizeNet payment failed");
        }

        /// <summary>
        /// Builds a keyed-card payment from the number, the month-plus-year expiration text and the
        /// CVV, and shares the request and charge steps with the swipe path.
        /// </summary>
        public createTransactionResponse PayWithAuthorizeNetCard(Customer customer, decimal amount, CCInformation ccInformation, string firstName,
            string lastName, AuthorizeNetAccount authorizeNetAccount)
        {

            creditCardType cardType = new creditCardType
            {
                cardNumber = ccInformation.CCNumber,
                expirationDate = ccInformation.CCExpiration,
                cardCode = ccInformation.CVV2
            };
            paymentType cardPaymentType = new paymentType { Item = cardType };
            transactionRequestType transactionRequest =
                CreateAuthorizeNetTransactionRequest(customer, amount, firstName, lastName, authorizeNetAccount, cardPaymentType);

            createTransactionResponse response = PayWithAuthorizeNet(transactionRequest);
            return response;
        }

        /// <summary>
        /// Runs the charge synchronously on the calling thread and returns the controller's
        /// response object. The callers handle a null response as a failure.
        /// </summary>
        private createTransactionResponse PayWithAuthorizeNet(transactionRequestType transactionRequest)
        {
            var request = new createTransactionRequest();
            request.transactionRequest = transactionRequest;

            // instantiate the controller that will call the service
            var controller = new createTransactionController(request);
            controller.Execute();
            return controller.GetApiResponse();

        }

        /// <summary>
        /// Sets the Authorize.Net SDK's static environment and merchant credentials, which every
        /// later controller uses, so this must run before PayWithAuthorizeNet. An IsProduction
        /// value of null selects production. The request is an authorize-and-capture charge whose
        /// billing names come from the arguments, with email and phone from the customer.
        /// </summary>
        private transactionRequestType CreateAuthorizeNetTransactionRequest(Customer customer, decimal amount, string firstName, string lastName,
            AuthorizeNetAccount authorizeNetAccount, paymentType paymentType)
        {
            if (authorizeNetAccount == null)
            {
                throw new Exception("AuthorizeNet account detail not available 8");
            }
            ApiOperationBase<ANetApiRequest, ANetApiResponse>.RunEnvironment = (authorizeNetAccount.IsProduction ?? true) ? AuthorizeNet.Environment.PRODUCTION : AuthorizeNet.Environment.SANDBOX;

            ApiOperationBase<ANetApiRequest, ANetApiResponse>.MerchantAuthentication = new merchantAuthenticationType()
            {
                name = authorizeNetAccount.APILoginID,
                ItemElementName = ItemChoiceType.transactionKey,
                Item = authorizeNetAccount.APITransactionKey,
            };

            customerAddressType anetCustomer = new customerAddressType
            {
                firstName = firstName,
                lastName = lastName,
                email = customer.Email,
                phoneNumber = customer.MobileNo
            };



            transactionRequestType transactionRequest = new transactionRequestType
            {
                transactionType = transactionTypeEnum.authCaptureTransaction.ToString(),
                amount = amount,
                payment = paymentType,
                billTo = anetCustomer
            };

            return transactionRequest;
        }
        #endregion

        /// <summary>
        /// Gives the form a blank entry. Previously charged entries stay in Cards.
        /// </summary>
        private void ClearValues()
        {
            PaymentByCard = new CardInfoViewModel();
        }
        #region Public Properties

        /// <summary>
        /// The setter raises no change notification. Leaving the tab closes the reader and resets
        /// the view. Returning to the tab reopens the reader only when a swipe was pending.
        /// OnDataReceived also reads this flag to drop swipes made elsewhere.
        /// </summary>
        public bool IsCardTabSelected
        {
            get
            {
                return isCardTabSelected;
            }
            set
            {
                isCardTabSelected = value;
                if (!IsCardTabSelected)
                {
                    StopCardSwipeDetection();
                    ShowDefaultView();
                }
                else
                {
                    if (!IsCheckedCardSwipe)
                    {
                        InitiateCardSwipe();
                    }
                }
            }
        }

        /// <summary>
        /// Selecting index 0 while a swipe is pending only resets the view. Every other case,
        /// including index 0 with no pending swipe, closes the reader and raises CancelAdd.
        /// </summary>
        public int CardTabControlSelectedIndex
        {
            get { return cardTabControlSelectedIndex; }
            set
            {
                cardTabControlSelectedIndex = value;
                RaisePropertyChanged(nameof(CardTabControlSelectedIndex));
                if (value == 0 && !IsCheckedCardSwipe)
                {
                    ShowDefaultView();
                }
                else
                {
                    StopCardSwipeDetection();
                }
            }
        }

        /// <summary>
        /// Must be set before any charge. Its customer supplies billing details and receives names
        /// read from cards.
        /// </summary>
        public POSOrder POSOrder { get; set; }

        /// <summary>
        /// BeforeAdd fires when a swipe starts and before an Authorize.Net swipe charge. AfterAdd
        /// carries the new total after approvals and deletions. CancelAdd fires whenever the reader
        /// is stopped or an attempt fails.
        /// </summary>
        public event EventHandler BeforeAdd;
        public event EventHandler AfterAdd;
        public event EventHandler CancelAdd;
        public event EventHandler InitiatePayment;         
        public ObservableCollection<CardInfoViewModel> Cards
        {
            get { return cards; }
            set
            {
                cards = value;
                RaisePropertyChanged(nameof(Cards));
            }
        }
        /// <summary>
        /// Records which gateway the latest attempt used. It is set before each charge and raises
        /// no change notification.
        /// </summary>
        public string PaymentType
        {
            get { return paymentType; }
            set { paymentType = value; }
        }        
        public string FirstName
        {
            get { return firstName; }
            set
            {
                firstName = value;
                RaisePropertyChanged(nameof(FirstName));
            }
        }
        public string LastName
        {
            get { return lastName; }
            set
            {
                lastName = value;
                RaisePropertyChanged(nameof(LastName));
            }
        }
        public string CardNumber
        {
            get { return cardNumber; }
            set
            {
                cardNumber = value;
                RaisePropertyChanged(nameof(CardNumber));
            }
        }
        public string ExpiredMonth
        {
            get { return expiredMonth; }
            set
            {
                expiredMonth = value;
                RaisePropertyChanged(nameof(ExpiredMonth));
            }
        }
        public RadComboBoxItem ExpiredYear
        {
            get { return expiredYear; }
            set
            {
                expiredYear = value;
                RaisePropertyChanged(nameof(ExpiredYear));
            }
        }
        public int CvvNo
        {
            get { return cvvNo; }
            set
            {
                cvvNo = value;
                RaisePropertyChanged(nameof(CvvNo));
            }
        }
        public decimal? Amount
        {
            get { return amount; }
            set
            {
                amount = value;
                RaisePropertyChanged(nameof(Amount));
            }
        }

        /// <summary>
        /// True means the idle view with no pending swipe. False means a swipe was started and the
        /// reader should be reopened when the tab is selected again.
        /// </summary>
        public bool IsCheckedCardSwipe
        {
            get { return isCheckedCardSwipe; }
            set
            {
                isCheckedCardSwipe = value;
                RaisePropertyChanged(nameof(IsCheckedCardSwipe));
            }
        }
        public string CardType
        {
            get { return cardType; }
            set
            {
                cardType = value;
                RaisePropertyChanged(nameof(CardType));
            }
        }

        public RadComboBoxItem ExpireMonth
        {
            get { return expireMonth; }
            set { expireMonth = value; }
        }
        public RadComboBoxItem SelectedCardType
        {
            get { return selectedCardType; }
            set
            {
                selectedCardType = value;
                RaisePropertyChanged(nameof(SelectedCardType));
            }
        }

        /// <summary>
        /// Holds the entry being filled in. It is replaced after each attempt, and the change
        /// notification makes the bound form show the new, usually blank, entry.
        /// </summary>
        public CardInfoViewModel PaymentByCard
        {
            get
            {
                return paymentByCard;
            }
            set
            {
                paymentByCard = value;
                RaisePropertyChanged(nameof(PaymentByCard));
            }
        }
        #endregion
    }
}
