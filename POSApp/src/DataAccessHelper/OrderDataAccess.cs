/*
 * Wraps the POS server's order and payment endpoints. Each method builds a request through
 * Utility, using CreateSecureRequest with a body for POST calls and CreateGetRequest with a
 * parameter dictionary for GET calls, sends it with Utility.SendRequest and handles the reply in a
 * lambda. The instance methods follow one branching rule: 401 calls LogoutonUnAuthorizedAccess,
 * 200 deserializes through DataAccessUtility and passes the result to the caller's callback, and
 * any other status calls HandleUnprocessableResponseErrorMessage. UpdatePayment retries once and
 * hands failed updates to OnUpdatefailedVoidPayment, which reverses a CardConnect or Clover
 * Connect charge and reports the outcome in a message box.
 */
#region Imports

using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.RequestBody;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Models;
using System;
using POSApp.Common;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using static POSApp.ApplicationModules.Logging.ApplicationLogger;
using static POSApp.Common.CommonConstants;

#endregion

namespace POSApp.DataAccessHelper
{
    /// <summary>
    /// Holds no fields, so every call is independent and the only state that flows between steps is
    /// the request body and callback captured by each response lambda.
    /// </summary>
    public class OrderDataAccess : ViewModelBase
    {

        #region Create Order

        /// <summary>
        /// Posts a new order to RestConfig.CreatePOSOrder. The callback receives the parsed order
        /// on 200 and null on any status other than 200 or 401. On 401 the callback is not invoked
        /// at all, so callers must not rely on it firing to leave a waiting state.
        /// </summary>
        public void CreateOrder(CreateOrderRequestBody createOrderRequestBody, Action<CreateOrderResponseBody> callback)
        {
            try
            {
                Info("Initiated function OrderDataAccess-> CreateOrder");
                Info("Create Order URL :" + RestConfig.CreatePOSOrder);

                // The serialized string is only logged; the request is built from the original
                // object, so changes to logging here do not affect what is sent.
                string requestStr = Newtonsoft.Json.JsonConvert.SerializeObject(createOrderRequestBody);
                Debug("OrderDataAccess-> Create Order request");
                Debug(requestStr);
                Info(requestStr);

                Utility.SendRequest(Utility.CreateSecureRequest(RestConfig.CreatePOSOrder, RestSharp.Method.POST, createOrderRequestBody), (x) =>
                {
                    string requestResponse = Newtonsoft.Json.JsonConvert.SerializeObject(x);
                    Info($"OrderDataAccess-> Create Order Response : {requestResponse}");
                    Info($"OrderDataAccess-> StatusCode{x.StatusCode.ToString()}");
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {
                        Debug("Order response");
                        Debug(x.Content);

                        // The result may be null or have a null Record, which is why the following
                        // log line and the copy below use null-conditional access.
                        CreateOrderResponseBody response = DataAccessUtility<CreateOrderResponseBody>.DesearlizeResponse(x);
                        Info($"CreateOrder - Order ID - {response?.Record?.ID}");
                        string responseStr = Newtonsoft.Json.JsonConvert.SerializeObject(response);
                        Info("OrderDataAccess-> Order response :");
                        Info(responseStr);
                        // Copies PaymentMethods2 into AlreadyAppliedPayments before the callback
                        // runs, so the caller sees the payments the server already holds for this
                        // order under that property.
                        if (response?.Record != null)
                            response.Record.AlreadyAppliedPayments = response.Record.PaymentMethods2;
                        callback.Invoke(response);
                    }
                    else
                    {
                        Info($"OrderDataAccess-> ErrorMessage : {x?.ErrorMessage}");
                        Info($"OrderDataAccess-> ErrorException : {x?.ErrorException}");
                        // The error message is shown before the callback gets null, so any
                        // handling the caller does on null happens after the user has been told.
                        HandleUnprocessableResponseErrorMessage();
                        // Wrapping the null callback keeps an exception thrown by the caller's
                        // handler from escaping the response lambda; it is only logged.
                        try
                        {
                            callback.Invoke(null);
                        }
                        catch (Exception ex)
                        {
                            Info($"OrderDataAccess-> callback - Exception ex : {ex?.Message}");
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // Catches failures that reach this level while building or sending the request;
                // the callback is not invoked here, so the caller gets no result.
                Error($"OrderDataAccess-> Create Order Exception : {ex.Message}");
                MessageBox.Show("Internal Server Error Occurred");

            }
            Info("Proccessed function OrderDataAccess-> CreateOrder");
        }
        /// <summary>
        /// Sends the same create-order request as CreateOrder, but without logging, and passes the
        /// caller's cardData through unchanged to the callback together with the parsed order. This
        /// lets a card-swipe flow carry its card details alongside the order. Unlike CreateOrder,
        /// the callback is invoked only on 200; on 401 or any other status it is never called, and
        /// AlreadyAppliedPayments is not filled in.
        /// </summary>
        public void CreateOrderSwipe(CreateOrderRequestBody createOrderRequestBody, CardData cardData, Action<CreateOrderResponseBody, CardData> callback)
        {
            try
            {
                string requestStr = Newtonsoft.Json.JsonConvert.SerializeObject(createOrderRequestBody);
                Utility.SendRequest(Utility.CreateSecureRequest(RestConfig.CreatePOSOrder, RestSharp.Method.POST, createOrderRequestBody), (x) =>
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {
                        CreateOrderResponseBody response = DataAccessUtility<CreateOrderResponseBody>.DesearlizeResponse(x);
                        callback.Invoke(response, cardData);
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage();
                    }
                });
            }
            catch (Exception)
            {
                MessageBox.Show("Internal Server Error Occurred");
            }
        }

        /// <summary>
        /// Posts a payment to a URI the caller supplies, so the same method serves any payment
        /// endpoint. The callback runs only on 200, with whatever DataAccessUtility produced. There
        /// is no retry and no reversal here, unlike UpdatePayment.
        /// </summary>
        public void SavePayment(string paymentRequestUri, PaymentRequestBody paymentRequestBody, Action<OrderPaymentResponseBody> callback)
        {
            try
            {
                Debug("SavePayment");
                // Logs the target method of the callback delegate; the null-conditional keeps a
                // null callback from failing at this point.
                Info("SavePayment - callback : " + Newtonsoft.Json.JsonConvert.SerializeObject(callback?.Method));

                Info("Save Payment URL :" + paymentRequestUri);
                Info("Initiated function OrderDataAccess-> SavePayment : ");
                Info(Newtonsoft.Json.JsonConvert.SerializeObject(paymentRequestBody));
                Utility.SendRequest(Utility.CreateSecureRequest(paymentRequestUri, RestSharp.Method.POST, paymentRequestBody), (x) =>
                {
                    Info("SavePayment-responsestring : ");
                    Info(Newtonsoft.Json.JsonConvert.SerializeObject(x));
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {
                        Debug("Payment response");
                        Debug(x.Content);
                        Info("OrderDataAccess-> SavePayment Payment response :");
                        Info(x.Content);
                        OrderPaymentResponseBody response = DataAccessUtility<OrderPaymentResponseBody>.DesearlizeResponse(x);
                        // The callback is invoked without a null check, so a null callback on a
                        // 200 reply throws inside the response lambda.
                        callback.Invoke(response);
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage();
                    }
                    // Logged after whichever branch ran, including the 401 and error branches.
                    Debug("Status Code - " + x.StatusCode.ToString());
                });
            }
            catch (Exception ex)
            {
                Error("Exception");
                Error(ex.Message);

                MessageBox.Show("Internal Server Error Occurred");
            }
        }
        /// <summary>
        /// Posts a payment update and protects a charge that may already have been taken. Non-200,
        /// non-401 replies are retried once through recursion. After the second failure, the
        /// callback gets null, a reversal is attempted and the error message is shown. Example: the
        /// first call has attemptCount 0 and gets 500, so it recurses with 1; if that also gets
        /// 500, 1 &lt; 1 is false and the final branch runs. At most two requests are sent per call
        /// from outside.
        /// </summary>
        public void UpdatePayment(string paymentRequestUri, PaymentRequestBody paymentRequestBody, Action<OrderPaymentResponseBody> callback, int attemptCount = 0)
        {
            try
            {
                Debug("UpdatePayment - START");
                Info("UpdatePayment - callback : " + Newtonsoft.Json.JsonConvert.SerializeObject(callback?.Method));
                Info("UpdatePayment URL :" + paymentRequestUri);
                Info("Initiated function OrderDataAccess-> UpdatePayment : ");
                Info("OrderDataAccess-> UpdatePayment attemptCount : " + attemptCount);
                Info(Newtonsoft.Json.JsonConvert.SerializeObject(paymentRequestBody));
                Utility.SendRequest(Utility.CreateSecureRequest(paymentRequestUri, RestSharp.Method.POST, paymentRequestBody), (x) =>
                {
                    Info("UpdatePayment-StatusCode : " + x?.StatusCode);
                    Info("UpdatePayment-responsestring : ");
                    Info(Newtonsoft.Json.JsonConvert.SerializeObject(x));
                    // On 401 the user is logged out and a reversal is attempted, but the callback
                    // is not invoked.
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        Info("OrderDataAccess-> UpdatePayment Payment Call OnUpdatefailedVoidPayment 1");
                        OnUpdatefailedVoidPayment(paymentRequestBody);
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {
                        Debug("Payment response");
                        Debug(x.Content);
                        Info("OrderDataAccess-> UpdatePayment Payment response :");
                        Info(x.Content);
                        OrderPaymentResponseBody response = DataAccessUtility<OrderPaymentResponseBody>.DesearlizeResponse(x);
                        // The callback runs before the reversal check, so the caller sees the
                        // server's response even when the charge is about to be reversed.
                        callback.Invoke(response);
                        // Treats a missing Record, or any Record.Status other than
                        // PaymentMethodStatus.Success, as a failed update.
                        // OnUpdatefailedVoidPayment then acts only if the request body itself
                        // reports a successful charge.
                        if (response?.Record == null || response?.Record?.Status != POSApp.Common.CommonConstants.PaymentMethodStatus.Success)
                        {
                            Info($"OrderDataAccess-> UpdatePayment Payment : {response?.Status}");
                            Info($"OrderDataAccess-> UpdatePayment Payment : {response?.Message}");
                            Info("OrderDataAccess-> UpdatePayment Payment Call OnUpdatefailedVoidPayment");
                            OnUpdatefailedVoidPayment(paymentRequestBody);
                        }
                    }
                    else
                    {
                        Info("OrderDataAccess-> UpdatePayment System.Net.HttpStatusCode.OK ELSE PART");
                        Info("OrderDataAccess-> UpdatePayment attemptCount 2 : " + attemptCount);
                        // The counter is checked and incremented on the captured parameter before
                        // the recursive call. Each recursive call captures its own value, so the
                        // limit holds across the chain.
                        if (attemptCount < 1)
                        {
                            attemptCount++;
                            Info("OrderDataAccess-> Re-Attemp UpdatePayment Called ");
                            UpdatePayment(paymentRequestUri, paymentRequestBody, callback, attemptCount);
                        }
                        else
                        {
                            // Unlike the 200 branch, the null callback is guarded here and in the
                            // catch below.
                            if (callback != null)
                            {
                                callback.Invoke(null);
                            }
                            Info("OrderDataAccess-> UpdatePayment Payment Call OnUpdatefailedVoidPayment 2");
                            OnUpdatefailedVoidPayment(paymentRequestBody);
                            // Runs after the reversal attempt, so any message box from
                            // OnUpdatefailedVoidPayment appears before the generic error message.
                            HandleUnprocessableResponseErrorMessage();
                            Info("OrderDataAccess-> UpdatePayment Payment Call HandleUnprocessableResponseErrorMessage ");
                        }
                    }
                    Debug("Status Code - " + x.StatusCode.ToString());
                });

                Info("UpdatePayment - Outer Utility.SendRequest");
            }
            catch (Exception ex)
            {
                Error("UpdatePayment - Exception");
                Error(ex.Message);
                Error(ex.StackTrace);
                // An exception reaching this level still gives the caller a null result before the
                // message box, so a waiting screen can be released.
                if (callback != null)
                {
                    callback.Invoke(null);
                }

                MessageBox.Show("Internal Server Error Occurred");
            }
        }

        /// <summary>
        /// Asks the server whether the membership id may pay. The callback gets the raw response.
        /// </summary>
        public static void ValidateCreditorVoucher(string memberShipId, long clubId, string membershipId, Action<RestSharp.IRestResponse> callback)
        {
            // The dictionary carries both memberShipId and membershipId. The default Dictionary
            // comparer is case-sensitive, so these keys are distinct entries and both values are
            // sent, even when they are equal or one is null.
            var parameters = new Dictionary<string, object>
            {
                { "memberShipId", memberShipId },
                { "clubId", clubId },
                { "membershipId", membershipId }
            };
            // The raw IRestResponse goes straight to the callback. There is no 401 or error
            // handling here, so the caller must check the status code itself.
            Utility.SendRequest(Utility.CreateGetRequest(RestConfig.ValidateCreditorVoucher, RestSharp.Method.GET, parameters), callback);
        }

        /// <summary>
        /// Checks the active membership flags of the given members against an order total.
        /// </summary>
        public static void ValidateMemberFlags(object requestBody, Action<RestSharp.IRestResponse> callback)
        {
            // The request body is typed as object, so any serializable shape is accepted and the
            // response is handed over untouched, with the same caller-side status handling as
            // above.
            Utility.SendRequest(Utility.CreateSecureRequest(RestConfig.ValidateMemberFlags, RestSharp.Method.POST, requestBody), callback);
        }

        /// <summary>
        /// The paymentMethod argument is used as the request URL, not as a method name, so callers
        /// choose the availability endpoint. Parameters go to CreateGetRequest with GET. The
        /// callback runs only on a 200 reply.
        /// </summary>
        public void CheckPaymentAvalibilty(string paymentMethod, Dictionary<string, object> parameters, Action<CreditVoucherAvailabilityResponse> callback)
        {
            try
            {
                Utility.SendRequest(Utility.CreateGetRequest(paymentMethod, RestSharp.Method.GET, parameters), (x) =>
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {
                        CreditVoucherAvailabilityResponse response = DataAccessUtility<CreditVoucherAvailabilityResponse>.DesearlizeResponse(x);
                        callback.Invoke(response);
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage();
                    }
                });

            }
            catch (Exception)
            {
                MessageBox.Show("Internal Server Error Occurred");
            }
        }

        #endregion

        /// <summary>
        /// Requests a server-side void through RestConfig.VoidPayment; the callback runs only on
        /// 200, with the deserialized result.
        /// </summary>
        public void VoidPayment(POSApp.Data.DataModels.PaymentMethodVoidRequest paymentRequestBody, Action<OrderPaymentResponseBody> callback)
        {
            try
            {
                Utility.SendRequest(Utility.CreateSecureRequest(RestConfig.VoidPayment, RestSharp.Method.POST, paymentRequestBody), (x) =>
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {

                        OrderPaymentResponseBody response = DataAccessUtility<OrderPaymentResponseBody>.DesearlizeResponse(x);
                        callback.Invoke(response);
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage();
                    }
                });

            }
            catch (Exception)
            {
                MessageBox.Show("Internal Server Error Occurred");
            }
        }

        /// <summary>
        /// Same flow as VoidPayment, but it posts the PaymentMethodVoidRequestPAX body to
        /// RestConfig.VoidPaymentPAX instead.
        /// </summary>
        public void VoidPaymentPAX(POSApp.ViewModels.PaymentMethodVoidRequestPAX paymentRequestBody, Action<OrderPaymentResponseBody> callback)
        {
            try
            {
                Utility.SendRequest(Utility.CreateSecureRequest(RestConfig.VoidPaymentPAX, RestSharp.Method.POST, paymentRequestBody), (x) =>
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {

                        OrderPaymentResponseBody response = DataAccessUtility<OrderPaymentResponseBody>.DesearlizeResponse(x);
                        callback.Invoke(response);
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage();
                    }
                });

            }
            catch (Exception)
            {
                MessageBox.Show("Internal Server Error Occurred");
            }
        }

        /// <summary>
        /// Reverses a charge that the terminal or gateway approved but the server failed to record.
        /// It reads the saved gateway reply from the request body to find the transaction, voids it
        /// through the matching data access class and tells the user whether the reversal worked.
        /// Every exception is caught and logged, so the calling response lambda continues
        /// afterward.
        /// </summary>
        public void OnUpdatefailedVoidPayment(PaymentRequestBody paymentRequestBody)
        {
            try
            {
                Info("OnUpdatefailedVoidPayment - PaymentStatus : " + paymentRequestBody.PaymentStatus);

                // The comparison is exact and case-sensitive: only the literal "success"
                // continues, and a null status also returns. Nothing was charged in the other
                // cases, so there is nothing to reverse.
                if (paymentRequestBody.PaymentStatus != "success")
                    return;

                Info("OnUpdatefailedVoidPayment - INIT");


                // For POSLink payments the branch only logs; no reversal is attempted and the user
                // is not told.
                if (paymentRequestBody.PaymentType == (int)PaymentMethodEnum.POSLinkPayments)
                {
                    Info("OnUpdatefailedVoidPayment - POSlink");
                }
                else if (paymentRequestBody.PaymentType == (int)PaymentMethodEnum.CardConnectPayment)
                {
                    Info("OnUpdatefailedVoidPayment - Card Connect");
                    // The stored CardConnect reply supplies retref and merchid, which identify the
                    // original transaction for the void; if the JSON is null or lacks them, null
                    // values are passed on.
                    CCAuthResponse ccAuthResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<CCAuthResponse>(paymentRequestBody.CardConnectJsonResponse);
                    CardConnectAccount loginSetting = POSApp.Models.CommonFunctions.GetCardConnectAccountForSale();
                    // Without a configured sale account the method returns after logging, and no
                    // message box is shown.
                    if (loginSetting == null)
                    {
                        Error("Card Connect VoidPayment Merchant Account Not Configured");
                        return;
                    }
                    POSApp.Models.CardConnectResponsecustom response = new CardConnectDataAccess().VoidPayment(loginSetting, ccAuthResponse?.retref, ccAuthResponse?.merchid);

                    // A successful call alone is not enough: the void counts as done only when
                    // respstat is "A". Example: IsSuccess true with respstat "B" shows the
                    // reversal-failed message.
                    if (response?.IsSuccess == true)
                    {
                        string respstat = response?.paymentResponse?.respstat;
                        if (respstat != null && respstat == "A")
                        {
                            MessageBox.Show("Unable to update payment details on server," + Environment.NewLine + "Payment has been reversed.");
                            Info("Unable to update payment details on server," + Environment.NewLine + "Payment has been reversed.");
                        }
                        else
                        {
                            MessageBox.Show("Unable to update payment details on server," + Environment.NewLine + "Payment reversal has failed.");
                            Info("1 - Unable to update payment details on server," + Environment.NewLine + "Payment reversal has failed.");
                        }
                    }
                    else
                    {
                        // When the call itself failed, the failure message is shown unless
                        // respstat is "A". A null response gives a null respstat, which is not
                        // "A", so the failure message is shown.
                        if (response?.paymentResponse?.respstat != "A")
                        {
                            MessageBox.Show("Unable to update payment details on server," + Environment.NewLine + "Payment reversal has failed.");
                            Info("2 - Unable to update payment details on server," + Environment.NewLine + "Payment reversal has failed.");
                        }
                    }


                }
                else if (paymentRequestBody.PaymentType == (int)PaymentMethodEnum.CloverConnectPayment)
                {
                    Info("OnUpdatefailedVoidPayment - Clover Connect");
                    // The Clover Connect reply stored with the payment supplies payment.id, which
                    // is the only identifier passed to VoidTransaction.
                    CloverConnectAuthResponse ccAuthResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<CloverConnectAuthResponse>(paymentRequestBody.CloverConnectJsonResponse);
                    CloverConnectAccount loginSetting = POSApp.Models.CommonFunctions.GetCloverConnectAccountForSale();
                    // As with CardConnect, a missing account ends the reversal with only a log
                    // entry.
                    if (loginSetting == null)
                    {
                        Info("Clover Connect Merchant Account Not Configured");
                        return;
                    }
                    var response = new CloverConnectDataAccess().VoidTransaction(loginSetting, ccAuthResponse?.payment?.id);

                    if (response?.IsSuccess == true)
                    {
                        // Both sides are lowercased, so the result matches MachineSuccess
                        // regardless of case. Null on either side yields null, which only matches
                        // if the other side is also null.
                        if (response.paymentResponse?.payment?.result?.ToString()?.ToLower() == CLoverTransactionStatus.MachineSuccess?.ToString()?.ToLower())
                        {
                            MessageBox.Show("Unable to update payment details on server," + Environment.NewLine + "Payment has been reversed.");
                            Info("Unable to update payment details on server," + Environment.NewLine + "Payment has been reversed.");
                        }
                        else
                        {
                            MessageBox.Show("Unable to update payment details on server," + Environment.NewLine + "Payment reversal has failed.");
                            Info("1 - Unable to update payment details on server," + Environment.NewLine + "Payment reversal has failed.");
                        }
                    }
                    else
                    {
                        // Shows the failure message unless the payment result matches
                        // MachineSuccess under the same case-insensitive rule. When it does match,
                        // the method ends without showing any message.
                        if (response.paymentResponse?.payment?.result?.ToString()?.ToLower() != CLoverTransactionStatus.MachineSuccess?.ToString()?.ToLower())
                        {
                            MessageBox.Show("Unable to update payment details on server," + Environment.NewLine + "Payment reversal has failed.");
                            Info("2 - Unable to update payment details on server," + Environment.NewLine + "Payment reversal has failed.");
                        }

                    }



                }

            }
            catch (Exception ex)
            {
                // Only Info is used here, so failures in the reversal path never reach the caller;
                // they leave no message box and are recorded only at info level.
                Info("OnUpdatefailedVoidPayment - Exception : " + ex.Message);
                Info("OnUpdatefailedVoidPayment - Exception : " + ex.StackTrace);
            }

        }

    }
}
