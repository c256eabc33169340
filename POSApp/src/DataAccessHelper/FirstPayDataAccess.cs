/*
 * Sends FirstPay card requests over REST and turns each reply into either a success callback or a
 * FirstPayErrorResponse for the error callback. Each public method picks a FirstPayAccount through
 * CommonFunctions, formats its SpreedlyGatewayToken into a RestConfig URL template, builds a body
 * and hands it to Utility.SendRequest against RestConfig.FirstPayBaseUrl, together with a response
 * handler. The handlers parse the body with DataAccessUtility, branch on the HTTP status and map
 * each failure to a single FirstPayErrorDetails entry through the same cascade: unparsed body,
 * isError, validationHasFailed, then a generic message. Purchase and the FirstPayReqeust token
 * overload read the selected order from ApplicationData.Instance, so SelectedPOSOrderIndex must
 * point at a valid entry of POSOrders before either is called.
 */
using POSApp.ApplicationModules.Logging;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.FirstPay;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Net;

namespace POSApp.DataAccessHelper
{
    /// <summary>
    /// Has no fields, so each call depends only on its arguments and on the shared ApplicationData,
    /// CommonFunctions and RestConfig values.
    /// </summary>
    public class FirstPayDataAccess {

        /// <summary>
        /// Posts requestBody as a sale to the gateway. The outcome arrives through callback or
        /// errorCallback rather than a return value, and setup failures, including a missing
        /// merchant account, are reported through errorCallback instead of being thrown.
        /// </summary>
        public void Purchase(FirstPayReqeust requestBody, Action<FirstPaySaleResponse> callback, Action<FirstPayErrorResponse> errorCallback)
        {
            try
            {
                // Both callbacks are required. The ArgumentNullException lands in this method's
                // own catch, which reports only through errorCallback, so a null errorCallback
                // makes the call return with nothing reported.
                if (callback == null)
                    throw new ArgumentNullException("callback");

                if (errorCallback == null)
                    throw new ArgumentNullException("errorCallback");

                // An out-of-range SelectedPOSOrderIndex throws here, and the catch below turns
                // that into an error report with key "Exception".
                var _pOSOrder = ApplicationData.Instance.POSOrders[ApplicationData.Instance.SelectedPOSOrderIndex];
                FirstPayAccount fpAccount = null;
                // Cash charge-now payments use the club merchant account, and every other order
                // uses the sale account. If the chosen lookup returns null, the
                // KeyNotFoundException below stops the request before anything is sent.
                if (_pOSOrder.ISCashChargeNowPayment)
                {
                    fpAccount = CommonFunctions.GetFPAccountForClub();
                }
                else
                {
                    fpAccount = CommonFunctions.GetFPAccountForSale();
                }
                if (fpAccount == null)
                {
                    throw new KeyNotFoundException("FirstPay Merchant Account Not Configured");
                }
                string gatewayToken = fpAccount.SpreedlyGatewayToken;
                // The gateway token fills the placeholder in the FirstPayPurchase template, so the
                // URL path selects the merchant's gateway.
                string purchaseUrl = String.Format(RestConfig.FirstPayPurchase, gatewayToken);

                // Records the order id before the request goes out, so the reply logged in the
                // handler can be matched to a sale.
                ApplicationLogger.Error("FirstPayDataAccess Purchase : " + requestBody.orderId);

                // SendRequest receives the base URL, a POST request built from requestBody, the
                // reply handler below and the value 90000.
                Utility.SendRequest(
                    RestConfig.FirstPayBaseUrl,
                    Utility.CreateRequest(
                        purchaseUrl,
                        Method.POST,
                        requestBody
                    ),
                    (IRestResponse x) =>
                    {
                        // Null when the body does not parse. The OK and Created branch passes it
                        // on unchecked, so callback can receive null.
                        FirstPaySaleResponse saleResponse = DataAccessUtility<FirstPaySaleResponse>.DesearlizeResponse(x);
                        // Starts empty. Each failure branch below adds exactly one entry before
                        // errorCallback sees it.
                        FirstPayErrorResponse errResponse = new FirstPayErrorResponse
                        {
                            errors = new List<FirstPayErrorDetails>()
                        };
                        ApplicationLogger.Error("Response");
                        ApplicationLogger.Error(x.Content);
                        // The status code decides success or failure, and the body only shapes the
                        // error text.
                        switch (x.StatusCode)
                        {
                            // Any 200 or 201 counts as a sale, whatever the body says. isError and
                            // validationHasFailed are examined only in the default branch.
                            case HttpStatusCode.OK:
                            case HttpStatusCode.Created:
                                if (callback != null)
                                    callback(saleResponse);
                                else
                                {
                                    ApplicationLogger.Error("Flow Error FirstPayDataAccess Purchase - created, but callback is null");

                                    ApplicationLogger.Error("RequestBody Body");
                                    ApplicationLogger.Error("Response");
                                    ApplicationLogger.Error(x.Content);
                                }
                                break;
                            // A 504 gets a fixed "timeout" entry whatever the body holds, so
                            // callers can tell a gateway timeout from a declined or invalid sale
                            // by its key.
                            case HttpStatusCode.GatewayTimeout:
                                ApplicationLogger.Error("Request failed in FirstPayDataAccess Purchase - Switch GatewayTimeout");

                                ApplicationLogger.Error("RequestBody Body");
                                ApplicationLogger.Error("Response");
                                ApplicationLogger.Error(x.Content);
                                errResponse.errors.Add(new FirstPayErrorDetails
                                {
                                    attribute = "",
                                    key = "timeout",
                                    message = "Response from gateway timed out."
                                });
                                if (errorCallback != null)
                                    errorCallback(errResponse);
                                break;
                            // Every other status, for example 400 or 500, ends here and is turned
                            // into one error entry.
                            default:
                                ApplicationLogger.Error("Request failed in FirstPayDataAccess Purchase - Switch Default");

                                ApplicationLogger.Error("RequestBody Body");
                                ApplicationLogger.Error("Response");
                                ApplicationLogger.Error(x.Content);
                                // With no parsed body, the message falls back to RestSharp's
                                // ErrorMessage, the transport-level error text for the request.
                                if (saleResponse == null)
                                {
                                    errResponse.errors.Add(new FirstPayErrorDetails
                                    {
                                        attribute = "",
                                        key = "response_message",
                                        message = x.ErrorMessage
                                    });
                                }
                                else if (saleResponse.isError == "true")
                                {
                                    // The flags are compared as strings, so only the exact
                                    // lowercase value "true" selects this branch, and only the
                                    // first entry of errorMessages is reported.
                                    errResponse.errors.Add(new FirstPayErrorDetails
                                    {
                                        attribute = "",
                                        key = "response_message",
                                        message = saleResponse.errorMessages[0].ToString()
                                    });
                                }
                                else if (saleResponse.validationHasFailed == "true")
                                {
                                    // Reports the first validation failure under the gateway's own
                                    // key rather than "response_message".
                                    errResponse.errors.Add(new FirstPayErrorDetails
                                    {
                                        attribute = "",
                                        key = saleResponse.validationFailures[0].key,
                                        message = saleResponse.validationFailures[0].message
                                    });
                                }
                                else
                                {
                                    // Reached when a body parsed but neither flag is "true", for
                                    // instance a 500 whose JSON carries neither flag.
                                    errResponse.errors.Add(new FirstPayErrorDetails
                                    {
                                        attribute = "",
                                        key = "response_message",
                                        message = "Unknown problem occurred during transaction."
                                    });
                                }
                                if (errorCallback != null)
                                    errorCallback(errResponse);
                                break;
                        }
                    }, 90000
                );
            }
            catch (Exception err)
            {
                // Catches failures raised while this method sets up the call, such as null
                // callbacks, a bad order index or a missing account, and converts them into a
                // one-entry error report instead of rethrowing.
                ApplicationLogger.Error("Excetion in FirstPayDataAccess Purchase");
                ApplicationLogger.Error("RequestBody Body");
                ApplicationLogger.Error("Exception");
                ApplicationLogger.Error(err);
                if (errorCallback != null)
                    errorCallback(new FirstPayErrorResponse
                    {
                        errors = new List<FirstPayErrorDetails>
                        {
                            new FirstPayErrorDetails
                            {
                                // The "Exception" key marks failures raised on this side of the
                                // request, as opposed to the gateway-derived keys in the handler.
                                // attribute is left unset here.
                                key = "Exception",
                                message = err.Message
                            }
                        }
                    });
            }
        }


        /// <summary>
        /// Exchanges the card details in requestBody for a gateway credit card token and hands the
        /// same requestBody back through callback with creditCardToken filled in. Unlike Purchase,
        /// setup failures are logged and rethrown to the caller.
        /// </summary>
        public void GenerateFirstPayCCToken(FirstPayReqeust requestBody, Action<FirstPayReqeust> callback, Action<FirstPayErrorResponse> errorCallback)
        {
            try
            {
                if (callback == null)
                    throw new ArgumentNullException("callback");

                if (errorCallback == null)
                    throw new ArgumentNullException("errorCallback");

                // Uses the same account choice as Purchase: the selected order's
                // ISCashChargeNowPayment flag picks the club or sale account.
                var _pOSOrder = ApplicationData.Instance.POSOrders[ApplicationData.Instance.SelectedPOSOrderIndex];
                FirstPayAccount fpAccount = null;
                if (_pOSOrder.ISCashChargeNowPayment)
                {
                    fpAccount = CommonFunctions.GetFPAccountForClub();
                }
                else
                {
                    fpAccount = CommonFunctions.GetFPAccountForSale();
                }
                if (fpAccount == null)
                {
                    throw new KeyNotFoundException("FirstPay Merchant Account Not Configured");
                }
                string gatewayToken = fpAccount.SpreedlyGatewayToken;
                string generateCCTokenUrl = String.Format(RestConfig.FirstPayGenerateCCToken, gatewayToken);
                // Only merchant and card fields are copied into the token request, and nameOnCard
                // comes from ownerName. No other field of requestBody is sent.
                FirstPayCCTokenReqeust ccTokenRequest = new FirstPayCCTokenReqeust
                {
                    merchantKey = requestBody.merchantKey,
                    processorId = requestBody.processorId,
                    cardNumber = requestBody.cardNumber,
                    cardExpMonth = requestBody.cardExpMonth,
                    cardExpYear = requestBody.cardExpYear,
                    nameOnCard = requestBody.ownerName
                };
                Utility.SendRequest(
                    RestConfig.FirstPayBaseUrl,
                    Utility.CreateRequest(
                        generateCCTokenUrl,
                        Method.POST,
                        ccTokenRequest
                    ),
                    (IRestResponse x) =>
                    {
                        // Holds the token reply, or null when the body does not parse.
                        FirstPayCCTokenResponse saleResponse = DataAccessUtility<FirstPayCCTokenResponse>.DesearlizeResponse(x);
                        FirstPayErrorResponse errResponse = new FirstPayErrorResponse
                        {
                            errors = new List<FirstPayErrorDetails>()
                        };
                        switch (x.StatusCode)
                        {
                            // Success needs a parsed body with a data object, whose token is
                            // handed back; a reply without one goes to errorCallback.
                            case HttpStatusCode.OK:
                            case HttpStatusCode.Created:
                                if (saleResponse == null || saleResponse.data == null)
                                {
                                    errResponse.errors.Add(new FirstPayErrorDetails
                                    {
                                        attribute = "",
                                        key = "response_message",
                                        message = "Error in generating token"
                                    });
                                    if (errorCallback != null)
                                        errorCallback(errResponse);
                                    // Leaves the switch at once, so callback is never called after
                                    // errorCallback for the same reply.
                                    break;
                                }
                                if (callback != null)
                                {
                                    // Writes into the caller's own object, so callback receives
                                    // the same instance, updated. A data object whose token is
                                    // empty or null is still passed through here.
                                    requestBody.creditCardToken = saleResponse.data.creditCardToken;
                                    callback(requestBody);
                                }
                                break;
                            // Handled as in Purchase: one fixed "timeout" entry regardless of the
                            // body.
                            case HttpStatusCode.GatewayTimeout:
                                ApplicationLogger.Error("Request failed in FirstPayDataAccess GenerateFirstPayCCToken - Switch GatewayTimeout");

                                ApplicationLogger.Error("RequestBody Body");
                                ApplicationLogger.Error("Response");
                                ApplicationLogger.Error(x.Content);
                                errResponse.errors.Add(new FirstPayErrorDetails
                                {
                                    attribute = "",
                                    key = "timeout",
                                    message = "Response from gateway timed out."
                                });
                                if (errorCallback != null)
                                    errorCallback(errResponse);
                                break;
                            default:
                                ApplicationLogger.Error("Request failed in FirstPayDataAccess GenerateFirstPayCCToken - Switch Default");

                                ApplicationLogger.Error("RequestBody Body");
                                ApplicationLogger.Error("Response");
                                ApplicationLogger.Error(x.Content);
                                // The error cascade mirrors Purchase: unparsed body first, then
                                // isError, then validationHasFailed, otherwise a generic message.
                                // Exactly one entry is added.
                                if (saleResponse == null)
                                {
                                    errResponse.errors.Add(new FirstPayErrorDetails
                                    {
                                        attribute = "",
                                        key = "response_message",
                                        message = x.ErrorMessage
                                    });
                                }
                                else if (saleResponse.isError == "true")
                                {
                                    errResponse.errors.Add(new FirstPayErrorDetails
                                    {
                                        attribute = "",
                                        key = "response_message",
                                        message = saleResponse.errorMessages[0].ToString()
                                    });
                                }
                                else if (saleResponse.validationHasFailed == "true")
                                {
                                    errResponse.errors.Add(new FirstPayErrorDetails
                                    {
                                        attribute = "",
                                        key = saleResponse.validationFailures[0].key,
                                        message = saleResponse.validationFailures[0].message
                                    });
                                }
                                else
                                {
                                    errResponse.errors.Add(new FirstPayErrorDetails
                                    {
                                        attribute = "",
                                        key = "response_message",
                                        message = "Unknown problem occurred during transaction."
                                    });
                                }
                                if (errorCallback != null)
                                    errorCallback(errResponse);
                                break;
                        }
                    }, 90000
                );
            }
            catch (Exception err)
            {
                ApplicationLogger.Error("Excetion in FirstPayDataAccess GenerateFirstPayCCToken");
                ApplicationLogger.Error("RequestBody Body");
                ApplicationLogger.Error("Exception");
                ApplicationLogger.Error(err);
                // Rethrows after logging, so a missing account, a null callback or a bad order
                // index reaches the caller as an exception, and neither callback is invoked.
                throw err;
            }
        }

        /// <summary>
        /// Tokenizes the card held in a FirstPayCreditRequestBody for a customer wallet, always
        /// under the club account. It returns the same body through callback with creditCardToken
        /// and cardType set, and setup failures are logged and rethrown.
        /// </summary>
        public void GenerateFirstPayCCTokenForCustomerWallet(IFirstPayRequest requestBody, Action<IFirstPayRequest> callback, Action<FirstPayErrorResponse> errorCallback)
        {
            try
            {
                if (callback == null)
                    throw new ArgumentNullException("callback");

                if (errorCallback == null)
                    throw new ArgumentNullException("errorCallback");

                // Wallet cards always go to the club account. No order state is read, so this
                // works without a selected POS order.
                FirstPayAccount fpAccount = CommonFunctions.GetFPAccountForClub();
                if (fpAccount == null)
                {
                    throw new KeyNotFoundException("FirstPay Merchant Account Not Configured");
                }
                string gatewayToken = fpAccount.SpreedlyGatewayToken;
                // Uses the same URL template as the other token paths; only the gateway token
                // differs between accounts.
                string generateCCTokenUrl = String.Format(RestConfig.FirstPayGenerateCCToken, gatewayToken);
                // The as cast yields null for any other IFirstPayRequest type. The initializer
                // below then throws NullReferenceException, which the catch logs and rethrows.
                var request = requestBody as FirstPayCreditRequestBody;
                // cardExpYear keeps the year from its third character on, so "2027" is sent as
                // "27". A year shorter than two characters throws ArgumentOutOfRangeException.
                FirstPayCCTokenReqeust ccTokenRequest = new FirstPayCCTokenReqeust
                {
                    merchantKey = request.payment_method.credit_card.merchantKey,
                    processorId = request.payment_method.credit_card.processorId,
                    cardNumber = request.payment_method.credit_card.number,
                    cardExpMonth = request.payment_method.credit_card.month,
                    cardExpYear = request.payment_method.credit_card.year.Substring(2),
                    nameOnCard = request.payment_method.credit_card.full_name
                };
                Utility.SendRequest(
                    RestConfig.FirstPayBaseUrl,
                    Utility.CreateRequest(
                        generateCCTokenUrl,
                        Method.POST,
                        ccTokenRequest
                    ),
                    (IRestResponse x) =>
                    {
                        // Null when the body does not parse, which sends a 200 or 201 reply to the
                        // failure path below.
                        FirstPayCCTokenResponse saleResponse = DataAccessUtility<FirstPayCCTokenResponse>.DesearlizeResponse(x);
                        FirstPayErrorResponse errResponse = new FirstPayErrorResponse
                        {
                            errors = new List<FirstPayErrorDetails>()
                        };

                        switch (x.StatusCode)
                        {
                            case HttpStatusCode.OK:
                            case HttpStatusCode.Created:
                                // Success needs a parsed body, a data object and a non-blank
                                // token. A whitespace-only token counts as failure, so exactly one
                                // of the two callbacks below runs.
                                bool success = false;
                                if (saleResponse != null && saleResponse.data != null)
                                {
                                   if(!string.IsNullOrWhiteSpace(saleResponse.data.creditCardToken)) success = true;
                                }
                                if (!success)
                                {
                                    errResponse.errors.Add(new FirstPayErrorDetails
                                    {
                                        attribute = "",
                                        key = "response_message",
                                        message = "Error in generating token"
                                    });
                                    if (errorCallback != null)
                                        errorCallback(errResponse);
                                }
                                if (success && callback != null)
                                {
                                    // Writes the token and card type into the caller's own
                                    // credit_card object. requestBody is then set to that same
                                    // instance, so callback gets the original object, updated.
                                    request.payment_method.credit_card.creditCardToken = saleResponse.data.creditCardToken;
                                    request.payment_method.credit_card.cardType = saleResponse.data.cardType;
                                    requestBody = request;
                                    callback(requestBody);
                                }
                                break;
                            case HttpStatusCode.GatewayTimeout:
                                // The log text names GenerateFirstPayCCToken, so wallet failures
                                // appear under that label in the logs.
                                ApplicationLogger.Error("Request failed in FirstPayDataAccess GenerateFirstPayCCToken - Switch GatewayTimeout");

                                ApplicationLogger.Error("RequestBody Body");
                                ApplicationLogger.Error("Response");
                                ApplicationLogger.Error(x.Content);
                                errResponse.errors.Add(new FirstPayErrorDetails
                                {
                                    attribute = "",
                                    key = "timeout",
                                    message = "Response from gateway timed out."
                                });
                                if (errorCallback != null)
                                    errorCallback(errResponse);
                                break;
                            default:
                                ApplicationLogger.Error("Request failed in FirstPayDataAccess GenerateFirstPayCCToken - Switch default");

                                ApplicationLogger.Error("RequestBody Body");
                                ApplicationLogger.Error("Response");
                                ApplicationLogger.Error(x.Content);
                                // Uses the same one-entry error cascade as Purchase, reading only
                                // the first errorMessages or validationFailures entry.
                                if (saleResponse == null)
                                {
                                    errResponse.errors.Add(new FirstPayErrorDetails
                                    {
                                        attribute = "",
                                        key = "response_message",
                                        message = x.ErrorMessage
                                    });
                                }
                                else if (saleResponse.isError == "true")
                                {
                                    errResponse.errors.Add(new FirstPayErrorDetails
                                    {
                                        attribute = "",
                                        key = "response_message",
                                        message = saleResponse.errorMessages[0].ToString()
                                    });
                                }
                                else if (saleResponse.validationHasFailed == "true")
                                {
                                    errResponse.errors.Add(new FirstPayErrorDetails
                                    {
                                        attribute = "",
                                        key = saleResponse.validationFailures[0].key,
                                        message = saleResponse.validationFailures[0].message
                                    });
                                }
                                else
                                {
                                    errResponse.errors.Add(new FirstPayErrorDetails
                                    {
                                        attribute = "",
                                        key = "response_message",
                                        message = "Unknown problem occurred during transaction."
                                    });
                                }
                                if (errorCallback != null)
                                    errorCallback(errResponse);
                                break;
                        }
                    }, 90000
                );
            }
            catch (Exception err)
            {
                // Rethrown like the other token methods, so callers must catch setup failures
                // themselves.
                ApplicationLogger.Error("Excetion in FirstPayDataAccess GenerateFirstPayCCToken");
                ApplicationLogger.Error("RequestBody Body");
                ApplicationLogger.Error("Exception");
                ApplicationLogger.Error(err);
                throw err;
            }
        }

        /// <summary>
        /// Does the same work as the wallet method except for the account: tokens are created under
        /// the sale account, and the selected order is not read. The body must be a
        /// FirstPayCreditRequestBody, and setup failures are logged and rethrown.
        /// </summary>
        public void GenerateFirstPayCCToken(IFirstPayRequest requestBody, Action<IFirstPayRequest> callback, Action<FirstPayErrorResponse> errorCallback)
        {
            try
            {
                if (callback == null)
                    throw new ArgumentNullException("callback");

                if (errorCallback == null)
                    throw new ArgumentNullException("errorCallback");

                // Uses the sale account whatever the order's payment type, unlike the
                // FirstPayReqeust overload, which checks ISCashChargeNowPayment.
                FirstPayAccount fpAccount = CommonFunctions.GetFPAccountForSale();
                if (fpAccount == null)
                {
                    throw new KeyNotFoundException("FirstPay Merchant Account Not Configured");
                }
                string gatewayToken = fpAccount.SpreedlyGatewayToken;
                string generateCCTokenUrl = String.Format(RestConfig.FirstPayGenerateCCToken, gatewayToken);
                // Any other IFirstPayRequest type gives null here, and the initializer below then
                // throws inside the try.
                var request = requestBody as FirstPayCreditRequestBody;
                // The year is cut to its last two digits as in the wallet method: "2027" becomes
                // "27".
                FirstPayCCTokenReqeust ccTokenRequest = new FirstPayCCTokenReqeust
                {
                    merchantKey = request.payment_method.credit_card.merchantKey,
                    processorId = request.payment_method.credit_card.processorId,
                    cardNumber = request.payment_method.credit_card.number,
                    cardExpMonth = request.payment_method.credit_card.month,
                    cardExpYear = request.payment_method.credit_card.year.Substring(2),
                    nameOnCard = request.payment_method.credit_card.full_name
                };
                Utility.SendRequest(
                    RestConfig.FirstPayBaseUrl,
                    Utility.CreateRequest(
                        generateCCTokenUrl,
                        Method.POST,
                        ccTokenRequest
                    ),
                    (IRestResponse x) =>
                    {
                        FirstPayCCTokenResponse saleResponse = DataAccessUtility<FirstPayCCTokenResponse>.DesearlizeResponse(x);
                        FirstPayErrorResponse errResponse = new FirstPayErrorResponse
                        {
                            errors = new List<FirstPayErrorDetails>()
                        };

                        switch (x.StatusCode)
                        {
                            case HttpStatusCode.OK:
                            case HttpStatusCode.Created:
                                // Success requires a parsed body, a data object and a non-blank
                                // token. Otherwise errorCallback alone is called.
                                bool success = false;
                                if (saleResponse != null && saleResponse.data != null)
                                {
                                   if(!string.IsNullOrWhiteSpace(saleResponse.data.creditCardToken)) success = true;
                                }
                                if (!success)
                                {
                                    errResponse.errors.Add(new FirstPayErrorDetails
                                    {
                                        attribute = "",
                                        key = "response_message",
                                        message = "Error in generating token"
                                    });
                                    if (errorCallback != null)
                                        errorCallback(errResponse);
                                }
                                if (success && callback != null)
                                {
                                    // Updates the caller's credit_card in place before handing the
                                    // same instance to callback.
                                    request.payment_method.credit_card.creditCardToken = saleResponse.data.creditCardToken;
                                    request.payment_method.credit_card.cardType = saleResponse.data.cardType;
                                    requestBody = request;
                                    callback(requestBody);
                                }
                                break;
                            case HttpStatusCode.GatewayTimeout:
                                ApplicationLogger.Error("Request failed in FirstPayDataAccess GenerateFirstPayCCToken - Switch GatewayTimeout");

                                ApplicationLogger.Error("RequestBody Body");
                                ApplicationLogger.Error("Response");
                                ApplicationLogger.Error(x.Content);
                                errResponse.errors.Add(new FirstPayErrorDetails
                                {
                                    attribute = "",
                                    key = "timeout",
                                    message = "Response from gateway timed out."
                                });
                                if (errorCallback != null)
                                    errorCallback(errResponse);
                                break;
                            default:
                                // Any other status is mapped through the shared cascade to one
                                // error entry.
                                ApplicationLogger.Error("Request failed in FirstPayDataAccess GenerateFirstPayCCToken - Switch default");

                                ApplicationLogger.Error("RequestBody Body");
                                ApplicationLogger.Error("Response");
                                ApplicationLogger.Error(x.Content);
                                if (saleResponse == null)
                                {
                                    errResponse.errors.Add(new FirstPayErrorDetails
                                    {
                                        attribute = "",
                                        key = "response_message",
                                        message = x.ErrorMessage
                                    });
                                }
                                else if (saleResponse.isError == "true")
                                {
                                    errResponse.errors.Add(new FirstPayErrorDetails
                                    {
                                        attribute = "",
                                        key = "response_message",
                                        message = saleResponse.errorMessages[0].ToString()
                                    });
                                }
                                else if (saleResponse.validationHasFailed == "true")
                                {
                                    errResponse.errors.Add(new FirstPayErrorDetails
                                    {
                                        attribute = "",
                                        key = saleResponse.validationFailures[0].key,
                                        message = saleResponse.validationFailures[0].message
                                    });
                                }
                                else
                                {
                                    errResponse.errors.Add(new FirstPayErrorDetails
                                    {
                                        attribute = "",
                                        key = "response_message",
                                        message = "Unknown problem occurred during transaction."
                                    });
                                }
                                if (errorCallback != null)
                                    errorCallback(errResponse);
                                break;
                        }
                    }, 90000
                );
            }
            catch (Exception err)
            {
                ApplicationLogger.Error("Excetion in FirstPayDataAccess GenerateFirstPayCCToken");
                ApplicationLogger.Error("RequestBody Body");
                ApplicationLogger.Error("Exception");
                ApplicationLogger.Error(err);
                // Rethrows after logging, so setup failures surface to the caller and neither
                // callback runs.
                throw err;
            }
        }
    }
}
