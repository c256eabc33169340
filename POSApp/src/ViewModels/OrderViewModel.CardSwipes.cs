/*
 * Runs the payment step of an order for check, card, credit-voucher, membership, wallet and
 * divide-and-pay payments. Most of these flows gather details from a dialog or a server reply, set
 * the request's payment type and PaymentMethods2 list, and hand it to PlaceOrder2 with receipt
 * choices read from paymentModeWindow. Card payments branch on the configured gateway: the
 * Authorize.net HID swipe gateway leads to a CardWindow and an Authorize.Net auth-and-capture
 * charge, built by CreateAuthorizeNetTransactionRequest and sent by PayWithAuthorizeNet; otherwise
 * a PaymentCardSwipe2 form copies card fields straight onto the request. Server replies arrive in
 * callbacks, and UI work in them is sent to the application dispatcher. EventAggregator events
 * such as TransactionProcessEvent and CardWindowCloseEvents tell other parts of the app when
 * processing starts or ends and when a dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shell;
using System.Windows.Threading;
using AuthorizeNet.Api.Contracts.V1;
using AuthorizeNet.Api.Controllers;
using AuthorizeNet.Api.Controllers.Bases;
using MvvmValidation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.ApplicationModules;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Members;
using POSApp.Models;
using POSApp.ViewModels.Payment;
using POSApp.Views;
using Microsoft.Practices.Prism.Commands;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.Repository;
using POSApp.Extensions;
using POSLink;
using RestSharp;
using POSApp.Events;
using PusherClient;
using System.Printing;
using System.Threading;
using POSApp.Services;

namespace POSApp.ViewModels
{
    #region OrderViewModel

    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {

        #region Private Methods       

        /// <summary>
        /// Shows a modal check dialog and places the order only from its OK handler; cancelling
        /// closes the dialog after publishing an event, and the request body is not placed.
        /// </summary>
        private void InitiateCheckSwipe(CreateOrderRequestBody orderRequestBody)
        {
            var checksModeWindow = new ChecksModeWindow(null, POSOrder)
            {
                Owner = Application.Current.MainWindow
            };
            checksModeWindow.ButtonOk.Click += (sender, e) =>
            {
                // PaymentType is set before the check number is tested, so a blank entry still
                // leaves the request marked as a check payment while the dialog stays open for
                // another try.
                orderRequestBody.PaymentType = CommonConstants.PaymentMethod.CheckPayment;

                // A blank or whitespace-only check number shows a warning and returns from the
                // handler, which keeps the dialog open; nothing is placed.
                if (string.IsNullOrWhiteSpace(checksModeWindow.TextBoxCheckNo.Text))
                {
                    MessageBox.Show("Please enter check number!", "Fenvoria", MessageBoxButton.OK,
                        MessageBoxImage.Exclamation);
                    return;
                }

                orderRequestBody.CheckNumber = checksModeWindow.TextBoxCheckNo.Text;
                // CreatePaymentMethodOrder builds the method list for the order; only entries
                // whose Type is "check" get the check number as their payment data, and any other
                // entries keep what the builder gave them.
                orderRequestBody.PaymentMethods2 = CreatePaymentMethodOrder("check");
                orderRequestBody.PaymentMethods2.ForEach(m =>
                {
                    if (m.Type == "check")
                    {
                        var paymentData = new {PaymentType = 0, CheckNumber = checksModeWindow.TextBoxCheckNo.Text};
                        m.Payment = paymentData;
                    }
                });
                // The order is placed before the dialog closes, with the three receipt choices
                // taken from the payment mode window and the payments already applied to the
                // order.
                PlaceOrder2(orderRequestBody, paymentModeWindow.ShouldPrintReciept, paymentModeWindow.ShouldPrintMerchantReceipt, paymentModeWindow.ShouldPrintCustomerReceipt, AlreadyAppliedPayments);

                checksModeWindow.Close();
            };
            checksModeWindow.ButtonClose.Click += (sender, e) =>
            {
                // Cancelling publishes CancelCheckPaymentEvent with no payload before closing;
                // PaymentType may already have been set by an earlier OK attempt with a blank
                // number.
                EventAggregator.GetEvent<CancelCheckPaymentEvent>().Publish(null);
                checksModeWindow.Close();
            };
            checksModeWindow.ShowDialog();
        }

        /// <summary>
        /// Chooses a full or partial card payment, then uses the Authorize.net HID flow when that
        /// gateway is configured and a CP account exists; in every other case it opens the manual
        /// swipe/entry form.
        /// </summary>
        private void InitiateCardSwipe(CreateOrderRequestBody orderRequestBody)
        {
            EventAggregator.GetEvent<BeforeCardSwipeEvent>().Publish(POSOrder);
            // Full payment is chosen when the amount paid equals the grand total or at least one
            // custom cash payment is applied; e.g. GrandTotal 50, AmountPaid 30 and no cash
            // payments takes the partial branch.
            var cashpaychecked = (CountCustomCashPayment >= 1);
            if (orderRequestBody.AmountPaid == orderRequestBody.GrandTotal || cashpaychecked == true)
            {
                orderRequestBody.PaymentType = CommonConstants.PaymentMethod.CreditCardFull;
                orderRequestBody.PaymentMethods2 = CreatePaymentMethodOrder("credit_card");
            }
            else
            {
                // A MyRecord payment type is kept as is; any other type becomes CreditCardPartial.
                if (orderRequestBody.PaymentType != CommonConstants.PaymentType.MyRecord)
                    orderRequestBody.PaymentType = CommonConstants.PaymentMethod.CreditCardPartial;

                // Partial card payments drop any member info from the request.
                if (orderRequestBody.MemberInfo != null)
                    orderRequestBody.MemberInfo = null;

                orderRequestBody.PaymentMethods2 = CreatePaymentMethodOrder("partial_credit_card");
            }

            // The HID path is used only when the gateway name equals this exact string.
            var ahHidEnabled = PGManager.Instance.CCPGName == "Authorize.net HID Card Swipe" ? true : false;

            if (ahHidEnabled)
            {
                // Only the first linked Authorize.Net account of type CP is used; a course with no
                // account list or no CP account gives null.
                var authorizeNetAccount =
                    ApplicationData.Instance.SelectedCourse.AuthorizeNetAccounts?.FirstOrDefault(a => a.AccountType == POSApp.Notations.AuthorizeNetAccountType.CP);

                // When no CP account is found, the message is shown and control leaves this block,
                // falling through to the manual card form below.
                if (authorizeNetAccount == null)
                {
                    MessageBox.Show(
                        "Authorize Net Account not found. Go to setup page and link your Authorize NET Account with Fenvoria");
                }
                else
                {
                    // MemberName comes from the first booking's invitee and is null when there is
                    // no booking or player reference; IsGuest is true when the customer's first
                    // name contains "guest" in any casing.
                    var memberOptions = new MemberNoOptions
                    {
                        MemberNumber = POSOrder.MembershipId,
                        MemberName = POSOrder.BookingDetails.FirstOrDefault()?.PlayerReference?.Invitee.DisplayName,
                        IsGuest = (POSOrder.Customer.FirstName.ToLower().Contains("guest"))
                    };
                    // ClubNo is filled only when the AuthorizeNet2 gateway is set up;
                    // Convert.ToInt64 turns the club id into a long.
                    if (PGManager.Instance.IsPGSetup(CommonConstants.PG.AuthorizeNet2))
                    {
                        memberOptions.ClubNo = Convert.ToInt64(ApplicationData.Instance.SelectedCourse.Club.ClubId);
                    }
                    var cardData = new CardData();
                    var cardWindow = new CardWindow(POSOrder.Customer, memberOptions);
                    // Swiping closes the card window first, marks the card data as HID, and then
                    // passes Order, the CP account and the receipt flag to
                    // InitiateAuthorizeNetHIDCardSwipe.
                    cardWindow.BtnSwipeCard.Click += (sender, args) =>
                    {
                        Thread.CurrentThread.IsBackground = true;
                        EventAggregator.GetEvent<CardWindowCloseEvents>().Publish(null);
                        cardWindow.Close();
                        cardData.isHID = true;
                        InitiateAuthorizeNetHIDCardSwipe(Order, cardData, authorizeNetAccount, paymentModeWindow.ShouldPrintReciept);
                        return;
                    };

                    // Closing counts as a cancel: PaymentCancelled is set and the order is
                    // unlocked before the window closes.
                    cardWindow.BtnClose.Click += (sender, args) =>
                    {
                        EventAggregator.GetEvent<CardWindowCloseEvents>().Publish(null);
                        PaymentCancelled = true;
                        UnlockOrder(Order);
                        cardWindow.Close();
                    };

                    cardWindow.ShowInTaskbar = false;
                    cardWindow.Owner = Application.Current.MainWindow;

                    // Dims the main window behind the modal card window: ARGB (150, 0, 0, 0) is
                    // black at about 59% opacity (150/255), with a 3-unit border.
                    Application.Current.MainWindow.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                    Application.Current.MainWindow.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                    Application.Current.MainWindow.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(150, 0, 0, 0));
                    Application.Current.MainWindow.BorderThickness = new Thickness(3);

                    // ShowDialog blocks until the card window closes; the return that follows
                    // keeps the manual form below from opening on the HID path.
                    cardWindow.ShowDialog();

                    return;
                }
            }

            // Manual card path, also reached from the HID branch when no CP account exists.
            var paymentCardWindow = new PaymentCardSwipe2(null, "Enter Card Info", "Swipe Card/Enter Card Info!", CommonConstants.GreenColor);
            // On submit, the card fields are copied to the request body and mirrored on POSOrder,
            // the order is marked as unencrypted mag-stripe data, and the order is placed before
            // the form closes; Expiry is joined as month "/" year, e.g. "07" and "27" give
            // "07/27".
            paymentCardWindow.Submit += (sender, args) =>
            {
                EventAggregator.GetEvent<CardWindowCloseEvents>().Publish(null);
                EventAggregator.GetEvent<SwipeCardMagStripeSubmitEvent>().Publish(null);
                orderRequestBody.CardNo = paymentCardWindow.CardNo;
                orderRequestBody.CardName = paymentCardWindow.FirstName + " " + paymentCardWindow.LastName;
                orderRequestBody.Expiry = paymentCardWindow.ExpiryMonth + "/" + paymentCardWindow.ExpiryYear;
                orderRequestBody.CVV = paymentCardWindow.Cvv;
                orderRequestBody.ZipCode = paymentCardWindow.ZipCode;
                orderRequestBody.Type = paymentCardWindow.CardType;
                orderRequestBody.Token = paymentCardWindow.CardToken;
                orderRequestBody.CardCountryCode = paymentCardWindow.CardCountryCode;
                orderRequestBody.CardState = paymentCardWindow.State;
                orderRequestBody.IsCardSwipe = true;
                POSOrder.CardType = paymentCardWindow.CardType;
                POSOrder.CardHolderName = paymentCardWindow.FirstName + " " + paymentCardWindow.LastName;
                POSOrder.CardNumber = paymentCardWindow.CardNo;
                POSOrder.DataType = CommonConstants.DataType.MagStripe;
                POSOrder.Encrypted = false;
                PlaceOrder2(orderRequestBody, paymentModeWindow.ShouldPrintReciept, paymentModeWindow.ShouldPrintMerchantReceipt, paymentModeWindow.ShouldPrintCustomerReceipt, AlreadyAppliedPayments);
                paymentCardWindow.Close();
            };
            // Closed and Cancel publish the same two close events as Submit, so listeners hear
            // them however the form ends.
            paymentCardWindow.Closed += (sender, args) =>
            {
                EventAggregator.GetEvent<CardWindowCloseEvents>().Publish(null);
                EventAggregator.GetEvent<SwipeCardMagStripeSubmitEvent>().Publish(null);
                paymentCardWindow.Close();
            };
            paymentCardWindow.Cancel += (sender, args) =>
            {
                EventAggregator.GetEvent<CardWindowCloseEvents>().Publish(null);
                EventAggregator.GetEvent<SwipeCardMagStripeSubmitEvent>().Publish(null);
                paymentCardWindow.Close();
            };

            paymentCardWindow.Owner = Application.Current.MainWindow;
            paymentCardWindow.ShowDialog();
        }

        /// <summary>
        /// Charges the card entered in a CardWindow through Authorize.Net for Order.GrandTotal. An
        /// approved transaction stores the transaction id and card type on Order and places it; any
        /// other outcome clears the processing flag and shows a failure message.
        /// </summary>
        private void InitiateCardSwipe3(AuthorizeNetAccount authorizeNetAccount, CardWindow cardWindow)
        {
            EventAggregator.GetEvent<TransactionProcessEvent>().Publish(true);
            Thread.CurrentThread.IsBackground = true;

            createTransactionResponse response = null;
            POSApp.Models.CCInformation ccInformation;
            // For order-collect orders the card details are also copied into
            // OrderCollectInformation with IsCardSent false, including the entered amount; Partial
            // holds that amount as a string and PartialState the partial checkbox.
            if (Order.ISOrderCollectCardPayment == true)
            {
                ccInformation = new POSApp.Models.CCInformation
                {
                    CardCountryCode = cardWindow.CardCountryCode,
                    CCNumber = cardWindow.CardNo,
                    BankName = cardWindow.BankName,
                    City = cardWindow.City,
                    Company = cardWindow.Company,
                    CVV2 = cardWindow.Cvv,
                    CCExpiration = cardWindow.Expiry,
                    ExpirationMonth = cardWindow.ExpiryMonth,
                    ExpirationYear = cardWindow.ExpiryYear,
                    State = cardWindow.State,
                    Email = cardWindow.Email,
                    Type = cardWindow.CardType,
                    ZipCode = cardWindow.ZipCode,
                    Address = cardWindow.Address,
                    Token = cardWindow.CardToken,
                    Country = cardWindow.Country,
                    Partial = cardWindow.Amount.ToString(),
                    PartialState = cardWindow.IsPartialChecked,
                };
                ccInformation.OrderCollectInformation.CardHolderName = cardWindow.FirstName + " " + cardWindow.LastName;
                ccInformation.OrderCollectInformation.CardNo = cardWindow.CardNo;
                ccInformation.OrderCollectInformation.BankName = cardWindow.BankName;
                ccInformation.OrderCollectInformation.City = cardWindow.City;
                ccInformation.OrderCollectInformation.CVV = cardWindow.Cvv;
                ccInformation.OrderCollectInformation.Expiry = cardWindow.Expiry;
                ccInformation.OrderCollectInformation.ExpiryMonth = cardWindow.ExpiryMonth;
                ccInformation.OrderCollectInformation.ExpiryYear = cardWindow.ExpiryYear;
                ccInformation.OrderCollectInformation.PaymentAmount = cardWindow.Amount;
                ccInformation.OrderCollectInformation.State = cardWindow.State;
                ccInformation.OrderCollectInformation.Email = cardWindow.Email;
                ccInformation.OrderCollectInformation.Type = cardWindow.CardType;
                ccInformation.OrderCollectInformation.ZipCode = cardWindow.ZipCode;
                ccInformation.OrderCollectInformation.Token = cardWindow.CardToken;
                ccInformation.OrderCollectInformation.MobileNumber = cardWindow.PhoneNumber;
                ccInformation.OrderCollectInformation.IsCardSent = false;

                // Only the order-collect branch publishes CardWindowCloseEvents here.
                EventAggregator.GetEvent<CardWindowCloseEvents>().Publish(null);
            }
            else
            {
                // Other orders carry only card and billing fields, with no amount or partial data.
                ccInformation = new POSApp.Models.CCInformation
                {
                    Address = cardWindow.Address,
                    Type = cardWindow.CardType,
                    CardCountryCode = cardWindow.CardCountryCode,
                    CCNumber = cardWindow.CardNo,
                    City = cardWindow.City,
                    Country = cardWindow.Country,
                    Token = cardWindow.CardToken,
                    Company = cardWindow.Company,
                    CVV2 = cardWindow.Cvv,
                    Email = cardWindow.Email,
                    ExpirationMonth = cardWindow.ExpiryMonth,
                    ExpirationYear = cardWindow.ExpiryYear,
                    CCExpiration = cardWindow.Expiry,
                    State = cardWindow.State,
                    ZipCode = cardWindow.ZipCode,
                };
            }

            // StartTransactionProcessing2 and TransactionProcessingFinished2 bracket the blocking
            // gateway call on a successful call.
            StartTransactionProcessing2();

            try
            {
                // The amount charged is Order.GrandTotal; a null account makes
                // CreateAuthorizeNetTransactionRequest throw, and that exception, like any gateway
                // exception, is caught and its message shown.
                response = PayWithAuthorizeNetCard(POSOrder.Customer, Order.GrandTotal, ccInformation, cardWindow.FirstName, cardWindow.LastName, authorizeNetAccount);
            }
            catch (Exception e)
            {
                EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                MessageBox.Show(e.Message);
                return;
            }

            TransactionProcessingFinished2();

            // Success needs both an Ok result code and transaction messages; an Ok result without
            // transaction messages is logged as failed and falls through to the failure message.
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

                        // The gateway's transaction id is stored on Order before placing, so it
                        // travels with the placed order.
                        Order.AuthorizeNetTransactionId = response.transactionResponse.transId;
                        // The account type reported by the gateway replaces the card type on the
                        // order.
                        Order.CardType = response.transactionResponse?.accountType;

                        // For an anonymous order, the card holder's name from the window becomes
                        // the customer name before placing.
                        if (IsOrderAnonymous(Order))
                        {
                            Order.Customer.FirstName = cardWindow.FirstName;
                            Order.Customer.LastName = cardWindow.LastName;
                        }

                        // Order itself is placed here, not a request body built in this method.
                        PlaceOrder2(Order, paymentModeWindow.ShouldPrintReciept, paymentModeWindow.ShouldPrintMerchantReceipt, paymentModeWindow.ShouldPrintCustomerReceipt, AlreadyAppliedPayments);
                        return;
                    }
                    else
                    {
                        Console.WriteLine("Failed Transaction.");
                        if (response.transactionResponse != null && response.transactionResponse.errors != null)
                        {
                            Console.WriteLine("Error Code: " + response.transactionResponse.errors[0].errorCode);
                            Console.WriteLine("Error message: " + response.transactionResponse.errors[0].errorText);
                        }
                    }
                }
                else
                {
                    Console.WriteLine("Failed Transaction.");

                    // Error details come from the transaction errors when present, otherwise from
                    // the top-level result messages.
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

            // Every path that reaches here (null response, non-Ok result, or Ok without
            // transaction messages) clears the processing flag and shows the same failure message.
            EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
            MessageBox.Show("AuthorizeNet payment failed");
        }

        /// <summary>
        /// Validates the voucher with the server and, if usable, makes it the order's payment
        /// method and places the order. The course's CheckValidVoucherId setting picks the request
        /// and reply shape: when true, the request also carries the amount to charge and the reply
        /// holds a list of records; otherwise only the id is sent and the reply has an availability
        /// flag.
        /// </summary>
        private async Task HandleCreditVoucher(CreateOrderRequestBody orderRequestBody)
        {

            // Any value other than true takes the second branch.
            if (ApplicationData.Instance.CurrentCourseSettings.VoucherConfiguration.CheckValidVoucherId == true)
            {
                var requestObject = new
                {
                    VoucherId = orderRequestBody.VoucherId,
                    AmountToCharge = orderRequestBody.GrandTotal
                };
                var response = await POSDataAccess.ValidateCreditVoucher(requestObject);

                // A 401 ends processing and logs out; any other non-200 status shows the generic
                // unprocessable message and ends processing.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    TransactionProcessingFinished();
                    //performs logout if any one edits the token after some time
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (response.StatusCode != HttpStatusCode.OK)
                {
                    HandleUnprocessableResponseErrorMessage(true, null);
                    TransactionProcessingFinished();
                    return;
                }

                var xx = response;
                CreditVoucherAvailabilityResponse2 creditVoucherResponse =
                    JsonConvert.DeserializeObject<CreditVoucherAvailabilityResponse2>(xx.Content);
                // The voucher is used only when Status is 1, exactly one record comes back and the
                // message is not "Voucher balance insufficient"; the record's id then replaces the
                // id typed in. Any other reply shows the server message, or a default text when it
                // is null.
                if (creditVoucherResponse.Status == 1)
                {
                    if (creditVoucherResponse.Record.Count == 1)
                    {
                        if (creditVoucherResponse.Message != "Voucher balance insufficient")
                        {
                            orderRequestBody.VoucherId = creditVoucherResponse.Record[0].Id;
                            orderRequestBody.PaymentMethods2 = CreatePaymentMethodOrder("credit_voucher");
                            orderRequestBody.PaymentMethods2.ForEach(m =>
                            {
                                if (m.Type == "credit_voucher")
                                {
                                    var paymentData = new { PaymentType = 0, VoucherId = creditVoucherResponse.Record[0].Id };
                                    m.Payment = paymentData;
                                }
                            });
                            // After placing, StartTransactionProcessing is called and the method
                            // returns; only the rejection paths call TransactionProcessingFinished
                            // here.
                            PlaceOrder2(orderRequestBody, paymentModeWindow.ShouldPrintReciept, paymentModeWindow.ShouldPrintMerchantReceipt, paymentModeWindow.ShouldPrintCustomerReceipt, AlreadyAppliedPayments);
                            StartTransactionProcessing();
                            return;
                        }
                    }
                }
                MessageBox.Show(creditVoucherResponse.Message ?? "Voucher validation failed", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Warning);
                TransactionProcessingFinished();
            }
            else if (ApplicationData.Instance.CurrentCourseSettings.VoucherConfiguration.CheckValidVoucherId != true)
            {
                var requestObject = new
                {
                    VoucherId = orderRequestBody.VoucherId
                };

                var response = await POSDataAccess.ValidateCreditVoucher(requestObject);

                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    TransactionProcessingFinished();
                    //performs logout if any one edits the token after some time
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (response.StatusCode != HttpStatusCode.OK)
                {
                    HandleUnprocessableResponseErrorMessage(true, null);
                    TransactionProcessingFinished();
                    return;
                }

                var xx = response;
                CreditVoucherAvailabilityResponse creditVoucherResponse =
                    JsonConvert.DeserializeObject<CreditVoucherAvailabilityResponse>(xx.Content);
                if (creditVoucherResponse.Status == 1)
                {
                    // In this branch usability is the Availabilty flag, and the voucher id keeps
                    // the value already on the request.
                    if (creditVoucherResponse.Record.Availabilty == true)
                    {
                        orderRequestBody.PaymentMethods2 = CreatePaymentMethodOrder("credit_voucher");
                        orderRequestBody.PaymentMethods2.ForEach(m =>
                        {
                            if (m.Type == "credit_voucher")
                            {
                                var paymentData = new { PaymentType = 0, VoucherId = orderRequestBody.VoucherId };
                                m.Payment = paymentData;
                            }
                        });
                        PlaceOrder2(orderRequestBody, paymentModeWindow.ShouldPrintReciept, paymentModeWindow.ShouldPrintMerchantReceipt, paymentModeWindow.ShouldPrintCustomerReceipt, AlreadyAppliedPayments);
                        StartTransactionProcessing();
                        return;
                    }
                }
                MessageBox.Show(creditVoucherResponse.Message ?? "Voucher validation failed", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Warning);
                TransactionProcessingFinished();
            }
        }

        /// <summary>
        /// Wraps the card number, expiry string and CVV into an Authorize.Net credit card payment
        /// and sends an auth-and-capture request for the given amount; the result comes straight
        /// from PayWithAuthorizeNet, and exceptions from building the request reach the caller.
        /// </summary>
        public createTransactionResponse PayWithAuthorizeNetCard(POSApp.Data.DataModels.Customer customer, decimal amount, POSApp.Models.CCInformation ccInformation, string firstName,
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

            return PayWithAuthorizeNet(transactionRequest);
        }

        /// <summary>
        /// Sends the request synchronously and returns the gateway's response, which may be null.
        /// </summary>
        private createTransactionResponse PayWithAuthorizeNet(transactionRequestType transactionRequest)
        {
            var request = new createTransactionRequest();
            request.transactionRequest = transactionRequest;
            var controller = new createTransactionController(request);
            // Execute runs on the calling thread, so a caller on the UI thread waits until the
            // gateway answers.
            controller.Execute();
            return controller.GetApiResponse();
        }

        /// <summary>
        /// Throws if no account is supplied. The billing name is taken from the arguments.
        /// </summary>
        private transactionRequestType CreateAuthorizeNetTransactionRequest(POSApp.Data.DataModels.Customer customer, decimal amount, string firstName, string lastName,
            AuthorizeNetAccount authorizeNetAccount, paymentType paymentType)
        {
            // The null check runs before the static SDK settings below are touched, so a missing
            // account leaves the previous settings in place.
            if (authorizeNetAccount == null)
            {
                throw new Exception("AuthorizeNet account detail not available");
            }
            // RunEnvironment and MerchantAuthentication are static on ApiOperationBase, so each
            // request overwrites them for every later SDK call in the process; an IsProduction of
            // null counts as production.
            ApiOperationBase<ANetApiRequest, ANetApiResponse>.RunEnvironment = (authorizeNetAccount.IsProduction ?? true) ? AuthorizeNet.Environment.PRODUCTION : AuthorizeNet.Environment.SANDBOX;
            ApiOperationBase<ANetApiRequest, ANetApiResponse>.MerchantAuthentication = new merchantAuthenticationType()
            {
                name = authorizeNetAccount.APILoginID,
                ItemElementName = ItemChoiceType.transactionKey,
                Item = authorizeNetAccount.APITransactionKey,
            };
            // The billing address holds only name, email and phone; no street or zip is sent.
            customerAddressType anetCustomer = new customerAddressType
            {
                firstName = firstName,
                lastName = lastName,
                email = customer.Email,
                phoneNumber = customer.MobileNo
            };
            // authCaptureTransaction authorizes and captures the amount in one step.
            return new transactionRequestType
            {
                transactionType = transactionTypeEnum.authCaptureTransaction.ToString(),
                amount = amount,
                payment = paymentType,
                billTo = anetCustomer
            };
        }

        #region Membership Payment
        /// <summary>
        /// Verifies a membership id through the server and, when it is available, switches the
        /// request to a membership payment, checks the club's active membership flags, and places
        /// the order, showing the flag popup first when flags exist. A caller-supplied callBack
        /// replaces all of this default handling. Only the REST call is awaited; the reply is
        /// handled in the callback, which moves UI work onto the dispatcher.
        /// </summary>
        private async Task HandleMembershipPayment(AddClientTransactionRequestBody addClientTransactionRequestBody, CreateOrderRequestBody orderRequestBody,
            MembershipIdWindow membershipIdWindow, Action<IRestResponse> callBack = null)
        {
            if (callBack == null)
            {
                callBack = (xx) =>
                {
                    // A 401 ends processing, logs out and clears the processing flag.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        TransactionProcessingFinished2();
                        //performs logout if any one edits the token after some time
                        LogoutonUnAuthorizedAccess();
                        EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        TransactionProcessingFinished2();
                        // The verify reply is parsed on the dispatcher because the rest of the
                        // flow opens windows and places the order.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var response = JsonConvert.DeserializeObject<CreditVoucherAvailabilityResponse>(xx.Content);
                            if (response.Status == 1 && response.Record.Availabilty == true)
                            {
                                var paymentData = new { PaymentType = 0, MembershipId = membershipIdWindow.MembershipId };
                                // The membership method replaces the whole PaymentMethods2 list,
                                // unlike the check and voucher paths, which edit a list built by
                                // CreatePaymentMethodOrder.
                                var method = CreatePaymentMethodForOrder3("membership_id");
                                method.Payment = paymentData;
                                orderRequestBody.PaymentMethods2 = new List<PaymentMethods2>
                                {
                                    method
                                };
                                orderRequestBody.PaymentType = CommonConstants.PaymentMethod.MembershipPayment;
                                orderRequestBody.MemberShipID = membershipIdWindow.MembershipId;
                                // Flags are checked for the club, the grand total and
                                // MembershipsIds; a non-200 reply, a Status other than 1, an
                                // unavailable record or a null flag list all place the order
                                // without the popup.
                                POSDataAccess.GetActiveMembershipFlags(new { clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, amount = orderRequestBody.GrandTotal, memberShipIds = MembershipsIds }, (x) =>
                                {
                                    if (x.StatusCode == HttpStatusCode.OK)
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            var flagmemberResponse = JsonConvert.DeserializeObject<FlagMemberResponse>(x.Content);

                                            if (flagmemberResponse.Status == 1 && flagmemberResponse.Record.Availabilty == true)
                                            {
                                                if (flagmemberResponse.Record.MembershipFlags != null)
                                                {
                                                    // With at least one flag, the popup is shown modally
                                                    // and the order is placed only if a flag
                                                    // deactivation succeeded; otherwise the callback
                                                    // returns without placing. An empty flag list skips
                                                    // the popup and places the order.
                                                    if (flagmemberResponse.Record.MembershipFlags.Count > 0)
                                                    {
                                                        objMembershipFlagAlertPopup = new MembershipFlagAlertPopup(MembershipsIds, null, orderRequestBody.GrandTotal);
                                                        //Hide Bypasss Button if user dont have IsCanDeleteMembershipFlag permissions
                                                        if (ApplicationData.Instance.CanDeleteFlags() == false)
                                                        {
                                                            objMembershipFlagAlertPopup.DeactivateAllBtn.Visibility = Visibility.Collapsed;
                                                        }
                                                        objMembershipFlagAlertPopup.DeactivateAllBtn.Click += (sender1, e1) =>
                                                        {
                                                            DeactivateAllBtn_Click(sender1, e1);
                                                        };

                                                        objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.AfterDeactivateFlag += ObjMembershipFlagAlertPopupViewModel_AfterDeactivateFlag1;

                                                        objMembershipFlagAlertPopup.Owner = Application.Current.MainWindow;

                                                        objMembershipFlagAlertPopup.ShowDialog();

                                                        if (!objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.IsDeactivateSuccess)
                                                        {
                                                            return;
                                                        }
                                                    }
                                                    PlaceOrder2(orderRequestBody, paymentModeWindow.ShouldPrintReciept, paymentModeWindow.ShouldPrintMerchantReceipt, paymentModeWindow.ShouldPrintCustomerReceipt, AlreadyAppliedPayments);
                                                }
                                                else
                                                {
                                                    PlaceOrder2(orderRequestBody, paymentModeWindow.ShouldPrintReciept, paymentModeWindow.ShouldPrintMerchantReceipt, paymentModeWindow.ShouldPrintCustomerReceipt, AlreadyAppliedPayments);
                                                }
                                            }
                                            else
                                            {
                                                PlaceOrder2(orderRequestBody, paymentModeWindow.ShouldPrintReciept, paymentModeWindow.ShouldPrintMerchantReceipt, paymentModeWindow.ShouldPrintCustomerReceipt, AlreadyAppliedPayments);
                                            }
                                        }));
                                    }
                                    else
                                    {
                                        // In this branch PlaceOrder2 runs without going through
                                        // the dispatcher, as the other branches do.
                                        PlaceOrder2(orderRequestBody, paymentModeWindow.ShouldPrintReciept, paymentModeWindow.ShouldPrintMerchantReceipt, paymentModeWindow.ShouldPrintCustomerReceipt, AlreadyAppliedPayments);
                                    }
                                });
                            }
                            else
                            {
                                // A rejected membership id shows the server message and clears the
                                // processing flag; quick-pay and cash charge-now orders also
                                // publish POSOrderPlacedSuccessfullyEvent with no payload.
                                MessageBox.Show(response.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Warning);
                                EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                                if (POSOrder.ISQuickPayFromTeeSheet || POSOrder.ISCashChargeNowPayment)
                                {
                                    if (EventAggregator != null)
                                    {
                                        EventAggregator.GetEvent<POSOrderPlacedSuccessfullyEvent>()
                                            .Publish(null);
                                    }
                                }
                                TransactionProcessingFinished2();

                            }
                        }));

                    }
                    else
                    {
                        // Any status other than 200 or 401 ends the same way as a rejected id,
                        // after the generic unprocessable message.
                        HandleUnprocessableResponseErrorMessage(true, null);

                        EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                        if (POSOrder.ISQuickPayFromTeeSheet || POSOrder.ISCashChargeNowPayment)
                        {
                            if (EventAggregator != null)
                            {
                                EventAggregator.GetEvent<POSOrderPlacedSuccessfullyEvent>()
                                    .Publish(null);
                            }
                        }

                        TransactionProcessingFinished2();

                    }
                };
            }

            // Task.Run moves the REST call off the caller's thread; awaiting it waits only until
            // CallRHApi returns.
            await Task.Run(() =>
            {
                RestHelper.CallRHApi(new VerifyMembershipIdControllerRequest()
                {
                    body = addClientTransactionRequestBody
                }, new RestCallback() { prediction = callBack }, CommonConstants.Membership.VerifyMemberShipIdURI, RestSharp.Method.POST,
              null);
            });
        }
        #endregion

        /// <summary>
        /// When the wallet reply has a Record with tip details, the tip is applied on the POS and
        /// Order is rebuilt from the matching POS order. In every case, including a parse failure
        /// that is only logged, Order is then placed with the stored receipt flags.
        /// </summary>
        private async Task ProcessWalletPaymentResponse(IRestResponse xx, JObject responseJson)
        {
            try
            {
                // An absent or empty Record skips the tip update and places Order unchanged.
                if (responseJson["Record"] != null && !string.IsNullOrEmpty(responseJson["Record"]?.ToString()))
                {
                    var paymentResponse = JsonConvert.DeserializeObject<OrderPaymentResponseBody>(xx.Content);
                    if (paymentResponse?.Record.TipDetails != null)
                    {
                        // Each dispatcher step is awaited, so the tip is applied before POSOrder
                        // is looked up and Order rebuilt.
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UpdatePaymentDetailsOnPOSWithTip(paymentResponse);
                        }));

                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // A null or zero OrderId keeps the current POSOrder; otherwise
                            // POSOrder becomes the matching order from AllPOSOrders, or null if
                            // none matches.
                            if (paymentResponse?.Record?.OrderId != null && paymentResponse?.Record?.OrderId != 0)
                            {
                                POSOrder = ApplicationData.Instance.AllPOSOrders?
                                    .Where(x => x.ID == paymentResponse?.Record?.OrderId)
                                    .FirstOrDefault();
                            }

                            Order = CreateOrder();
                        }));
                    }
                }
            }
            catch (Exception e)
            {
                ApplicationLogger.Info("WalletPaymentEvent - ");
                ApplicationLogger.Info(e?.ToString());
            }

            PlaceOrder2(Order, IsshouldPrintReceipt, IsshouldPrintMarchantReceipt, IsshouldPrintCustomerReceipt, Order.AlreadyAppliedPayments);
        }

        #region Public Methods


        /// <summary>
        /// When true, DivideMoney empties the shared modifier list on POSViewModel.
        /// </summary>
        public bool IsDivideChecked { get; set; }

        /// <summary>
        /// Custom cash payments already applied to the order; one or more makes the card pay the rest in full.
        /// </summary>
        public int CountCustomCashPayment { get; set; }

        /// <summary>
        /// Builds the divided payment from the divide-and-pay window, hides the window, and sends
        /// the payment to the server. On an accepted reply it updates POSOrder, runs the
        /// after-payment handling and closes the window; on any other reply the window stays
        /// hidden.
        /// </summary>
        public void DivideMoney(bool shouldPrintReceipt, bool shouldPrintMerchantReceipt, bool shouldPrintCustomerReceipt, bool? isIntendedAsAPartialPayment)
        {
            var createOrderRequestBody = divideAndPayWindow.DivideAndPay();

            divideAndPayWindow.Hide();
            // IsDivideChecked replaces AllModifierOptionsInfo with an empty list; otherwise the
            // list is kept as is.
            POSViewModel.Instance.AllModifierOptionsInfo = IsDivideChecked
                ? new List<POSLineItemModifier>()
                : POSViewModel.Instance.AllModifierOptionsInfo;

            // TransactionProcessEvent true is published before the request is sent.
            EventAggregator.GetEvent<TransactionProcessEvent>().Publish(true);

            POSDataAccess.PlaceDivideAndPayOrder(createOrderRequestBody.DividedPayment, async x =>
            {
                ApplicationLogger.Info("Received response from server to place divide pay order");
                ApplicationLogger.Info("Status Code : " + x.StatusCode.ToString());

                // The reply is handled on the dispatcher at Normal priority; because the handler
                // is an async lambda passed as an Action, the outer await ends once the handler
                // reaches its first await.
                await Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var jsonData = x.Content;

                        // The reply is parsed twice: as a JContainer for the raw Status and
                        // Message, and as a typed CreateOrderResponseBody for the record.
                        var responseJson = JsonConvert.DeserializeObject<JContainer>(jsonData);

                        CreateOrderResponseBody createOrderResponse =
                        JsonConvert.DeserializeObject<CreateOrderResponseBody>(jsonData);

                        // A null JSON result ends the handling with no message.
                        if (responseJson == null)
                            return;

                        ApplicationLogger.Info("Order ID : " + createOrderResponse?.Record?.ID.ToString());

                        // Status true means the divided order was accepted;
                        // HandleAfterPaymentResponse2 finishes before the window closes.
                        if ((bool)responseJson["Status"])
                        {
                            UpdatePOSOrderWithResponse(createOrderResponse);
                            await HandleAfterPaymentResponse2(createOrderRequestBody, createOrderResponse, shouldPrintReceipt, shouldPrintMerchantReceipt, shouldPrintCustomerReceipt, isIntendedAsAPartialPayment, null);
                            
                            divideAndPayWindow.Close();
                        }
                        else
                        {
                            // The server message is appended to "Error: ", shown in a WinForms
                            // message box and logged as an error.
                            var msg = "Error: " + responseJson["Message"];
                            System.Windows.Forms.MessageBox.Show(msg,
                                "Fenvoria");

                            ApplicationLogger.Error(msg);
                        }
                    }
                    else
                    {
                        // Any status other than 200 or 401 shows the generic unprocessable
                        // message.
                        HandleUnprocessableResponseErrorMessage(true, null);
                    }
                }), DispatcherPriority.Normal, null);
            });
        }
        #endregion
        #endregion
    }

    #endregion
}
