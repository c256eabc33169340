/*
 * Sends payment requests to the Spreedly REST API through Utility.SendRequest, using the
 * configured base URL, an endpoint and an authenticator built from the Spreedly key and access
 * secret. Each public method reports its result through a success callback or an error callback
 * taking SpreedlyErrorResponse. An exception raised while preparing a request becomes a single
 * error detail with key Exception. AuthorizeCard and Purchase read shared state from
 * ApplicationData.Instance (the selected course, or the selected POS order), so that state must be
 * set before they are called.
 */
using RestSharp;
using System;
using System.Linq;
using POSApp.Config;
using System.Net;
using POSApp.Data.Repository;
using System.Collections.Generic;

using POSApp.Data.DataModels.Spreedly;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels;
using POSApp.Models;

namespace POSApp.DataAccessHelper
{
    /// <summary>
    /// Holds no fields; every call builds its own request and response handler.
    /// </summary>
    public class SpreedlyDataAccess
    {
        /// <summary>
        /// The runtime type of the request picks the flow. SpreedlyCreditRequestBody goes down the
        /// card path; any other type, including null, goes down the bank path and sends the result
        /// of the bank cast as the body.
        /// </summary>
        public void CreatePaymentMethod(ISpreedlyRequest spreedlyRequestBody, Action<ISpreedlyPaymentMethodResponse> callback, Action<SpreedlyErrorResponse> errorCallback)
        {
            // Both locals are captured by the response handler below, so they must be set before
            // the request is sent.
            string CreditDebit;
            bool isBank = false;
            try
            {
                // If either callback is missing, the throw lands in the catch below. Only a
                // missing callback with a present errorCallback produces a report; a missing
                // errorCallback means nothing is reported at all.
                if (callback == null)
                    throw new ArgumentNullException("callback");
                if (errorCallback == null)
                    throw new ArgumentNullException("errorCallback");
                CreditDebit = null;

                object RequestBody;
                if (spreedlyRequestBody is SpreedlyCreditRequestBody)
                {
                    RequestBody = spreedlyRequestBody as SpreedlyCreditRequestBody;
                    // Checks each level of the path, so a request without payment_method or
                    // credit_card leaves CreditDebit null instead of throwing.
                    if (spreedlyRequestBody != null &&
                        (((SpreedlyCreditRequestBody)spreedlyRequestBody) != null) &&
                        (((SpreedlyCreditRequestBody)spreedlyRequestBody).payment_method != null) &&
                        (((SpreedlyCreditRequestBody)spreedlyRequestBody).payment_method.credit_card) != null)
                    {
                        // Keeps the credit or debit flag from the request so it can be copied onto
                        // the deserialized card response later.
                        CreditDebit = ((SpreedlyCreditRequestBody)spreedlyRequestBody).payment_method.credit_card.CreditOrDebit;
                    }
                }
                else
                {
                    RequestBody = spreedlyRequestBody as SpreedlyBankRequestBody;
                    isBank = true;
                }
                
                // Builds a POST to the payment method endpoint and passes a handler that maps the
                // response status to one of the two callbacks.
                Utility.SendRequest(
                                    RestConfig.SpreedlyBaseUrl,
                                    Utility.CreateRequest(RestConfig.SpreedlyPaymentMethod, Method.POST, RequestBody),
                                    Utility.CreateAuthenticator(RestConfig.SpreedlyKey, RestConfig.SpreedlyAccessSecret),
                                    x =>
                                    {
                                        // 201 reaches callback; 422 and any other status,
                                        // including 200, reach errorCallback.
                                        if (x.StatusCode == HttpStatusCode.Created)
                                        {
                                            // Both response types are assigned to this interface,
                                            // so callback gets either shape through one type.
                                            ISpreedlyPaymentMethodResponse data;
                                            if (isBank)
                                            {
                                                data = DataAccessUtility<SpreedlyBankMethodResponse>.DesearlizeResponse(x);
                                            }
                                            else
                                            {
                                                SpreedlyCardMethodResponse tempdata = DataAccessUtility<SpreedlyCardMethodResponse>.DesearlizeResponse(x);
                                                // Each level is checked so a body with no
                                                // transaction or payment_method is still passed on,
                                                // just without the flag.
                                                if (tempdata != null && tempdata.transaction != null && tempdata.transaction.payment_method != null)
                                                {
                                                    // Copies the value taken from the request; it stays
                                                    // null for card requests that carried no credit_card
                                                    // data.
                                                    tempdata.transaction.payment_method.CreditOrDebit = CreditDebit;
                                                }
                                                
                                                data = tempdata;
                                            }
                                                
                                            callback(data);
                                        }

                                        //422 is code for an error
                                        else if (x.StatusCode == (HttpStatusCode)422)
                                        {
                                            // For 422 the response body itself is deserialized as
                                            // the error list and passed on unchanged.
                                            SpreedlyErrorResponse data = DataAccessUtility<SpreedlyErrorResponse>.DesearlizeResponse(x);
                                            errorCallback(data);
                                        }
                                        else
                                        {
                                            // Any other status gets one synthesized detail; a 500,
                                            // for example, gives message Unexpected response
                                            // status: 500 with key error.
                                            var unexpected = new SpreedlyErrorResponse() { errors = new List<SpreedlyErrorDetails>() };
                                            unexpected.errors.Add(new SpreedlyErrorDetails() { attribute = "", key = "error", message = "Unexpected response status: " + (int)x.StatusCode });
                                            errorCallback(unexpected);
                                        }
                                    });
            }
            catch (Exception ex)
            {
                // The caught exception is reduced to its message under key Exception, with no
                // attribute set.
                if (errorCallback != null)
                {
                    var error1 = new SpreedlyErrorDetails() { key = "Exception", message = ex.Message };
                    var fullError = new SpreedlyErrorResponse() { errors = new List<SpreedlyErrorDetails>() };
                    fullError.errors.Add(error1);
                    errorCallback(fullError);
                }
            }
        }

        /// <summary>
        /// Authorizes a card against the gateway of the first FirstPay account of
        /// ApplicationData.Instance.SelectedCourse.
        /// </summary>
        public void AuthorizeCard(AuthorizeCreditCardRequest requestBody, Action<SpreedlyAuthorizationResponse> callback, Action<SpreedlyErrorResponse> errorCallback)
        {
            try
            {
                if (callback == null)
                    throw new ArgumentNullException("callback");
                if (errorCallback == null)
                    throw new ArgumentNullException("errorCallback");
                // With no FirstPay accounts the KeyNotFoundException is caught below, and
                // errorCallback receives its message, FirstPay Merchant Account Not Configured.
                if (!ApplicationData.Instance.SelectedCourse.FirstPayAccounts.Any())
                {
                    throw new KeyNotFoundException("FirstPay Merchant Account Not Configured");
                }

                // Only the first account is used, even when the course has several.
                string gatewayToken = ApplicationData.Instance.SelectedCourse.FirstPayAccounts.FirstOrDefault().SpreedlyGatewayToken;
                // string.Format puts the gateway token into the configured authorize endpoint
                // template.
                string endpoint = string.Format(RestConfig.SpreedlyAuthorizeCard, gatewayToken);


                Utility.SendRequest(
                                   RestConfig.SpreedlyBaseUrl,
                                   Utility.CreateRequest(endpoint, Method.POST, requestBody),
                                   Utility.CreateAuthenticator(RestConfig.SpreedlyKey, RestConfig.SpreedlyAccessSecret),
                                   x =>
                                   {
                                       // The body is deserialized before the status is checked, so
                                       // the 201 and 422 branches both use this one object.
                                       SpreedlyAuthorizationResponse data = DataAccessUtility<SpreedlyAuthorizationResponse>.DesearlizeResponse(x);

                                       // As with payment methods, 201 reaches callback and every
                                       // other status reaches errorCallback.
                                       if (x.StatusCode == HttpStatusCode.Created)
                                       {
                                           if (callback != null)
                                           {
                                               callback(data);
                                           }

                                       }
                                       //422 is code for an error
                                       else if (x.StatusCode == (HttpStatusCode)422)
                                       {
                                           // Unlike CreatePaymentMethod, a 422 here is reported
                                           // from the transaction's message_key and message, not
                                           // from an errors list in the body.
                                           SpreedlyErrorResponse err = new SpreedlyErrorResponse() { errors = new List<SpreedlyErrorDetails>() };
                                           err.errors.Add(new SpreedlyErrorDetails()
                                           {
                                               attribute = "",
                                               key = data.transaction.message_key,
                                               message = data.transaction.message
                                           });
                                          
                                           if (errorCallback != null)
                                           {
                                               errorCallback(err);
                                           }
                                       }
                                       else
                                       {
                                           // Other statuses get the same synthesized detail as in
                                           // CreatePaymentMethod, keyed error with the numeric
                                           // status in the message.
                                           var unexpected = new SpreedlyErrorResponse() { errors = new List<SpreedlyErrorDetails>() };
                                           unexpected.errors.Add(new SpreedlyErrorDetails() { attribute = "", key = "error", message = "Unexpected response status: " + (int)x.StatusCode });
                                           if (errorCallback != null)
                                           {
                                               errorCallback(unexpected);
                                           }
                                       }
                                   });
            }
            catch (Exception ex)
            {
                if (errorCallback != null)
                {
                    var error1 = new SpreedlyErrorDetails() { key = "Exception", message = ex.Message };
                    var fullError = new SpreedlyErrorResponse() { errors = new List<SpreedlyErrorDetails>() };
                    fullError.errors.Add(error1);
                    errorCallback(fullError);
                }
            }
        }

        public void CaptureFunds(CaptureFundsRequest requestBody, Action<SpreedlyCaptureFundsResponse> callback, Action<SpreedlyErrorResponse> errorCallback)
        {
            try
            {
                if (callback == null)
                    throw new ArgumentNullException("callback");
                if (errorCallback == null)
                    throw new ArgumentNullException("errorCallback");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The merchant account lookup selects the account; the request itself goes to that
        /// account's gateway token.
        /// </summary>
        public void Purchase(AuthorizeCreditCardRequest requestBody, Action<SpreedlyAuthorizationResponse> callback, Action<SpreedlyErrorResponse> errorCallback)
        {
            // Purchase differs from AuthorizeCard in two ways: the account depends on the current
            // order instead of the first course account, and 200 also counts as success.
            try
            {
                if (callback == null)
                    throw new ArgumentNullException("callback");
                if (errorCallback == null)
                    throw new ArgumentNullException("errorCallback");
                // Reads the current order from POSOrders at SelectedPOSOrderIndex. An index out of
                // range throws, and the catch below turns it into an error report.
                var POSOrder = ApplicationData.Instance.POSOrders[ApplicationData.Instance.SelectedPOSOrderIndex];
                FirstPayAccount fpAccount = null;
                // Cash charge now payments use the club account; all other orders use the sale
                // account.
                if (POSOrder.ISCashChargeNowPayment)
                {
                    fpAccount = CommonFunctions.GetFPAccountForClub();
                }
                else
                {
                    fpAccount = CommonFunctions.GetFPAccountForSale();
                }
                // A missing account for the chosen kind ends the call with the FirstPay Merchant
                // Account Not Configured error, and no request is sent.
                if (fpAccount == null)
                {
                    throw new KeyNotFoundException("FirstPay Merchant Account Not Configured");
                }

                string gatewayToken = fpAccount.SpreedlyGatewayToken;
                // string.Format puts the chosen account's gateway token into the configured
                // purchase endpoint template.
                string endpoint = string.Format(RestConfig.SpreedlyPurchase, gatewayToken);

                // Unlike the other calls, this SendRequest also gets the extra argument 30000.
                Utility.SendRequest(
                                   RestConfig.SpreedlyBaseUrl,
                                   Utility.CreateRequest(endpoint, Method.POST, requestBody),
                                   Utility.CreateAuthenticator(RestConfig.SpreedlyKey, RestConfig.SpreedlyAccessSecret),
                                   x =>
                                   {
                                       // The error response starts with an empty list, so each
                                       // branch either adds to it or replaces it.
                                       SpreedlyAuthorizationResponse data = DataAccessUtility<SpreedlyAuthorizationResponse>.DesearlizeResponse(x);
                                       SpreedlyErrorResponse err = new SpreedlyErrorResponse() { errors = new List<SpreedlyErrorDetails>() };

                                       // As with the other calls, every status reaches exactly one
                                       // callback.
                                       switch (x.StatusCode)
                                       {
                                           //200 and 201 are both success codes
                                           case HttpStatusCode.Created:
                                           // Both 200 and 201 pass the deserialized body to
                                           // callback as a successful purchase.
                                           case HttpStatusCode.OK:
                                               //Successful purchase
                                               if (callback != null)
                                               {
                                                   callback(data);
                                               }

                                               break;
                                           // A 504 gets a fixed detail keyed timeout and ignores
                                           // the body.
                                           case HttpStatusCode.GatewayTimeout:
                                               //504 Gateway timeout
                                               err.errors.Add(new SpreedlyErrorDetails()
                                               {
                                                   attribute = "",
                                                   key = "timeout",
                                                   message = "Response from gateway timed out."
                                               });
                                               if (errorCallback != null)
                                               {
                                                   errorCallback(err);
                                               }
                                               break;
                                           // Errors are chosen in order: the payment method's own
                                           // error list, then the gateway response message, then a
                                           // generic detail. For example, a 422 whose transaction
                                           // has no payment method errors but a response message
                                           // of Declined yields one detail keyed response_message
                                           // with message Declined.
                                           default:
                                               //Uh-oh.  Something bad happened.
                                               if (data.transaction?.payment_method?.errors?.Any() == true)
                                               {
                                                   // This replaces the empty list with the payment
                                                   // method's list object itself.
                                                   err.errors = data.transaction.payment_method.errors;
                                               }
                                               else if (data.transaction?.response?.message != null)
                                               {
                                                   err.errors.Add(new SpreedlyErrorDetails()
                                                   {
                                                       attribute = "",
                                                       key = "response_message",
                                                       message = data.transaction.response.message
                                                   });
                                               }
                                               else
                                               {
                                                   err.errors = new List<SpreedlyErrorDetails>();
                                                   err.errors.Add(new SpreedlyErrorDetails()
                                                   {
                                                       attribute = "",
                                                       key = "error",
                                                       message = "Unknown problem occurred during transaction."
                                                   });
                                               }
                                               if (errorCallback != null)
                                               {
                                                   errorCallback(err);
                                               }
                                               break;
                                       }
                                   }, 30000);
            }
            catch (Exception ex)
            {
                // As in the other methods, the exception message becomes one detail keyed
                // Exception, and nothing is reported when errorCallback is null.
                if (errorCallback != null)
                {
                    var error1 = new SpreedlyErrorDetails() { key = "Exception", message = ex.Message };
                    var fullError = new SpreedlyErrorResponse() { errors = new List<SpreedlyErrorDetails>() };
                    fullError.errors.Add(error1);
                    errorCallback(fullError);
                }
            }
        }


    }
}
