/*
 * Sends requests either straight to the Clover terminal's REST endpoints or to the club's own API.
 * Device calls build a request with DeviceRequest, carrying the account's bearer token, device id
 * and POS id, and send it with Execute or ExecuteAsync to the base URL picked by the account's
 * production flag. ToResponse then turns the reply into a CloverConnectResponsecustom and lets a
 * per-call reader fill the matching typed property. Most device calls look up the sale's account
 * themselves, while Welcome, Cancel and VoidTransaction take it as an argument. Club API calls
 * build their requests with ClubRequest and hand the raw reply to the caller's callback unparsed.
 */
using Newtonsoft.Json;
using POSApp.ApplicationModules.Logging;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace POSApp.DataAccessHelper
{
    /// <summary>
    /// Talks to the club's Clover terminal through Clover's REST Pay Display API: payments, tips,
    /// signatures, gift cards, receipt options and printing. The device and POS ids and the token
    /// come from the Clover Connect account of the sale.
    /// </summary>
    public class CloverConnectDataAccess
    {
        private const string CloverBaseUrlProd = "https://api.clover.com/";
        private const string CloverBaseUrlDev = "https://sandbox.dev.clover.com/";

        /// <summary>
        /// Raised by AuthMachine without callbacks; the sender is a CloverConnectResponsecustom.
        /// </summary>
        public static EventHandler CloverConnectResponseEvent;

        /// <summary>
        /// Drops every subscriber at once; without this, handlers added earlier stay attached and
        /// each is called again for every later callback-less payment.
        /// </summary>
        public static void ClearAllDelegatesOfTheEventHandler()
        {
            CloverConnectResponseEvent = null;
        }

        /// <summary>
        /// Base URL of the Clover environment of the account; it ends with a slash.
        /// </summary>
        public static string GetCloverConnectBaseUrl_authorize_GetCode(CloverConnectAccount account)
        {
            // A null account, or one whose IsProduction is not true, goes to the sandbox, so only
            // an explicit production flag reaches the live environment.
            return account?.IsProduction == true ? CloverBaseUrlProd : CloverBaseUrlDev;
        }

        private static RestRequest DeviceRequest(CloverConnectAccount account, string resource, Method method, object body)
        {
            var request = new RestRequest(resource, method);
            // Missing account values become empty header values rather than an exception, so a
            // null account still yields a request that is sent, and its error reply is then
            // handled by ToResponse.
            request.AddHeader("Authorization", "Bearer " + (account?.XCloverAuthorization ?? ""));
            request.AddHeader("X-Clover-Device-Id", account?.XCloverDeviceId ?? "");
            request.AddHeader("X-POS-Id", account?.XPOSID ?? "");
            request.AddHeader("Content-Type", "application/json");
            // A null body sends no request body at all, as Welcome, Cancel and the GET lookups do;
            // otherwise the object is serialized to JSON with Newtonsoft.
            if (body != null)
            {
                request.AddParameter("application/json", JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            }
            return request;
        }

        private static IRestResponse Execute(CloverConnectAccount account, string resource, Method method, object body)
        {
            // A new client is made on every call, pointed at the environment of the account passed
            // in.
            var client = new RestClient(GetCloverConnectBaseUrl_authorize_GetCode(account));
            return client.Execute(DeviceRequest(account, resource, method, body));
        }

        private static Task<IRestResponse> ExecuteAsync(CloverConnectAccount account, string resource, Method method, object body)
        {
            var client = new RestClient(GetCloverConnectBaseUrl_authorize_GetCode(account));
            return client.ExecuteTaskAsync(DeviceRequest(account, resource, method, body));
        }

        /// <summary>
        /// Wraps a reply: a 2xx status is a success and read with read; otherwise errorResponse
        /// holds the error Clover sent.
        /// </summary>
        private static CloverConnectResponsecustom ToResponse(IRestResponse response, Action<CloverConnectResponsecustom, string> read)
        {
            var result = new CloverConnectResponsecustom { StatusCode = response?.StatusCode };
            try
            {
                // A null response gives 0, which falls to the error branch; e.g. 200 or 201 counts
                // as success, while 400 or 0 is an error.
                int status = (int)(response?.StatusCode ?? 0);
                if (status >= 200 && status < 300)
                {
                    result.IsSuccess = true;
                    // An empty 2xx body skips the reader, leaving the typed property null while
                    // IsSuccess stays true, so callers must check the property as well as the
                    // flag.
                    if (!string.IsNullOrEmpty(response.Content))
                    {
                        // read is null for calls that expect no payload, such as PrintText,
                        // Welcome and Cancel.
                        read?.Invoke(result, response.Content);
                    }
                }
                else
                {
                    // With no body, RestSharp's ErrorMessage is used, and the fixed text when that
                    // is null too; a body that is not valid JSON throws here and lands in the
                    // catch below.
                    result.errorResponse = string.IsNullOrEmpty(response?.Content)
                        ? new CloverConnectAuthErrorResponse { message = response?.ErrorMessage ?? "Empty response received from the terminal." }
                        : JsonConvert.DeserializeObject<CloverConnectAuthErrorResponse>(response.Content);
                    // Message copies the error text so callers can read a single field for both
                    // error and exception cases.
                    result.Message = result.errorResponse?.message;
                }
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error("CloverConnectDataAccess : " + ex.Message);
                // This also covers a reader that throws on a malformed 2xx body: IsSuccess is
                // reset to false, so a success with unreadable content is reported as a failure
                // carrying the exception's message.
                result.IsSuccess = false;
                result.Message = ex.Message;
            }
            return result;
        }

        private static void ReadPayment(CloverConnectResponsecustom result, string content)
        {
            // Shared reader for payments, voids and both payment lookups, all of which return a
            // payment object.
            result.paymentResponse = JsonConvert.DeserializeObject<CloverConnectAuthResponse>(content);
        }

        /// <summary>
        /// Takes a card payment on the terminal; the outcome is raised through
        /// CloverConnectResponseEvent.
        /// </summary>
        public async void AuthMachine(CloverConnectAuthRequest request)
        {
            // The account is looked up at call time, so each payment goes to the terminal of the
            // sale's current Clover account.
            var account = CommonFunctions.GetCloverConnectAccountForSale();
            var response = ToResponse(await ExecuteAsync(account, "connect/v1/payments", Method.POST, request), ReadPayment);
            // Success and failure both raise the event, with the response as sender; subscribers
            // tell them apart by IsSuccess, and with no subscriber the result is dropped.
            CloverConnectResponseEvent?.Invoke(response, EventArgs.Empty);
        }

        /// <summary>
        /// This overload does not raise CloverConnectResponseEvent; exactly one of the two
        /// callbacks runs, and either may be null.
        /// </summary>
        public async void AuthMachine(CloverConnectAuthRequest request, Action<CloverConnectResponsecustom> callback, Action<CloverConnectResponsecustom> errorCallback)
        {
            var account = CommonFunctions.GetCloverConnectAccountForSale();
            var response = ToResponse(await ExecuteAsync(account, "connect/v1/payments", Method.POST, request), ReadPayment);
            if (response.IsSuccess)
            {
                callback?.Invoke(response);
            }
            else
            {
                errorCallback?.Invoke(response);
            }
        }

        /// <summary>
        /// Reads a card on the terminal and returns its token, for storing it in a wallet.
        /// </summary>
        public async Task<CloverConnectResponsecustom> AuthCloverMachineTokenAsync()
        {
            var account = CommonFunctions.GetCloverConnectAccountForSale();
            // Same endpoint and options as ReadGiftCard, but awaited, with the reply read into
            // AuthCloverAuthTokenResponse; cardNotPresent is set to false.
            return ToResponse(await ExecuteAsync(account, "connect/v1/device/read-card-data", Method.POST, new { deviceOptions = new deviceOptions { cardNotPresent = false } }),
                (result, content) => result.AuthCloverAuthTokenResponse = JsonConvert.DeserializeObject<AuthCloverAuthTokenResponse>(content));
        }

        public async Task<CloverConnectResponsecustom> ReadTipAsync(ReadTipRequest request)
        {
            var account = CommonFunctions.GetCloverConnectAccountForSale();
            return ToResponse(await ExecuteAsync(account, "connect/v1/device/read-tip", Method.POST, request),
                (result, content) => result.ReadTipResponse = JsonConvert.DeserializeObject<ReadTipResponse>(content));
        }

        public async Task<CloverConnectResponsecustom> ReadSignatureAsync(SignatureRequest request)
        {
            var account = CommonFunctions.GetCloverConnectAccountForSale();
            return ToResponse(await ExecuteAsync(account, "connect/v1/device/read-signature", Method.POST, request),
                (result, content) => result.SignatureResponse = JsonConvert.DeserializeObject<SignatureResponse>(content));
        }

        /// <summary>
        /// Asks the customer on the terminal how the receipt should be delivered.
        /// </summary>
        public async Task<CloverConnectResponsecustom> DeliveryOptionAsync(List<DeliveryOption> deliveryOptions)
        {
            var account = CommonFunctions.GetCloverConnectAccountForSale();
            // The list is wrapped in an anonymous object, so the body becomes a JSON object with a
            // deliveryOptions array.
            return ToResponse(await ExecuteAsync(account, "connect/v1/device/receipt-options", Method.POST, new { deliveryOptions = deliveryOptions }),
                (result, content) => result.DeliveryOptionResponse = JsonConvert.DeserializeObject<DeliveryOptionResponse>(content));
        }

        /// <summary>
        /// Prints lines of text on the terminal's printer.
        /// </summary>
        public CloverConnectResponsecustom PrintText(string[] lines)
        {
            var account = CommonFunctions.GetCloverConnectAccountForSale();
            // Blocks the calling thread until the terminal replies; with no reader, only
            // IsSuccess, StatusCode and the error fields are filled.
            return ToResponse(Execute(account, "connect/v1/device/print", Method.POST, new { text = lines }), null);
        }

        /// <summary>
        /// Reads a gift card on the terminal; CloveGiftCardResponse holds its tracks.
        /// </summary>
        public CloverConnectResponsecustom ReadGiftCard()
        {
            var account = CommonFunctions.GetCloverConnectAccountForSale();
            // Synchronous, unlike AuthCloverMachineTokenAsync, so the calling thread waits while
            // the card is presented.
            return ToResponse(Execute(account, "connect/v1/device/read-card-data", Method.POST, new { deviceOptions = new deviceOptions { cardNotPresent = false } }),
                (result, content) => result.CloveGiftCardResponse = JsonConvert.DeserializeObject<CloveGiftCardResponse>(content));
        }

        public CloverConnectResponsecustom Welcome(CloverConnectAccount account)
        {
            // Welcome and Cancel use the account passed in rather than the sale's account.
            return ToResponse(Execute(account, "connect/v1/device/welcome", Method.POST, null), null);
        }

        public CloverConnectResponsecustom Cancel(CloverConnectAccount account)
        {
            return ToResponse(Execute(account, "connect/v1/device/cancel", Method.POST, null), null);
        }

        /// <summary>
        /// Voids a terminal payment by its Clover payment id.
        /// </summary>
        public CloverConnectResponsecustom VoidTransaction(CloverConnectAccount account, string paymentId)
        {
            // The void reason is always USER_CANCEL, and the reply is read as a payment.
            return ToResponse(Execute(account, "connect/v1/payments/" + paymentId + "/void", Method.POST, new { voidReason = "USER_CANCEL" }), ReadPayment);
        }

        /// <summary>
        /// The terminal payment made for a transaction key (sent as its external payment id).
        /// </summary>
        public async Task<CloverConnectResponsecustom> GetPaymentDetailsByTransactionKeyAsync(string transactionKey)
        {
            var account = CommonFunctions.GetCloverConnectAccountForSale();
            // The key is appended to the query string as given; a null key yields an empty
            // externalPaymentId value.
            return ToResponse(await ExecuteAsync(account, "connect/v1/payments?externalPaymentId=" + transactionKey, Method.GET, null), ReadPayment);
        }

        /// <summary>
        /// The terminal payment with the given Clover payment id.
        /// </summary>
        public async Task<CloverConnectResponsecustom> GetPaymentDetailsAsync(string paymentId)
        {
            var account = CommonFunctions.GetCloverConnectAccountForSale();
            return ToResponse(await ExecuteAsync(account, "connect/v1/payments/" + paymentId, Method.GET, null), ReadPayment);
        }

        /// <summary>
        /// A club API request carrying the usual headers; the club's server talks to Clover for
        /// the merchant's payment history, refunds and voids.
        /// </summary>
        private static RestRequest ClubRequest(string resource, Method method)
        {
            var request = new RestRequest(resource, method);
            // Authentication here comes from RestConfig, not from a Clover account, so these calls
            // need no terminal credentials.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            return request;
        }

        /// <summary>
        /// One page of the merchant's Clover payments between the dates (yyyy-MM-dd), optionally
        /// only those with the given external payment id. The reply is a CloverConnectResponsecustom.
        /// </summary>
        public static RestRequestAsyncHandle GetCloverPaymentTransactionList(long? terminalId, long clubId, string merchantId, string externalPaymentId, string startDate, string endDate, int page, int pageSize, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = ClubRequest(RestConfig.GetCloverPaymentTransactionList, Method.GET);
            // On a GET, RestSharp sends these parameters in the query string.
            request.AddParameter("terminalId", terminalId);
            request.AddParameter("clubId", clubId);
            request.AddParameter("merchantId", merchantId);
            request.AddParameter("externalPaymentId", externalPaymentId);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            // The callback gets the raw IRestResponse without passing through ToResponse, so the
            // caller must check the status and parse the body; the returned handle can abort the
            // request.
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same query as GetCloverPaymentTransactionList, for the Excel export.
        /// </summary>
        public static RestRequestAsyncHandle ExportCloverPaymentTransactions(long? terminalId, long clubId, string merchantId, string externalPaymentId, string startDate, string endDate, int page, int pageSize, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // Differs from GetCloverPaymentTransactionList only in the resource it calls.
            var request = ClubRequest(RestConfig.ExportCloverPaymentTransactions, Method.GET);
            request.AddParameter("terminalId", terminalId);
            request.AddParameter("clubId", clubId);
            request.AddParameter("merchantId", merchantId);
            request.AddParameter("externalPaymentId", externalPaymentId);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Refunds a Clover payment, in full or the given amount.
        /// </summary>
        public static RestRequestAsyncHandle RefundCloverPayment(long? terminalId, decimal amount, string merchantId, long clubId, string orderId, string paymentId, bool isFullRefund, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = ClubRequest(RestConfig.RefundCloverPayment, Method.POST);
            // Amount is sent whatever FullRefund holds; the property names here are the JSON names
            // the club API receives.
            request.AddParameter("application/json", JsonConvert.SerializeObject(new
            {
                TerminalId = terminalId,
                Amount = amount,
                MerchantId = merchantId,
                ClubId = clubId,
                OrderId = orderId,
                PaymentId = paymentId,
                FullRefund = isFullRefund
            }), ParameterType.RequestBody);
            // As with the list calls, the reply reaches the callback unparsed.
            return client.ExecuteAsync(request, callback);
        }

        public static RestRequestAsyncHandle VoidCloverPayment(long? terminalId, string merchantId, long clubId, string orderId, string paymentId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = ClubRequest(RestConfig.VoidCloverPayment, Method.POST);
            // Same body as the refund, without Amount or FullRefund.
            request.AddParameter("application/json", JsonConvert.SerializeObject(new
            {
                TerminalId = terminalId,
                MerchantId = merchantId,
                ClubId = clubId,
                OrderId = orderId,
                PaymentId = paymentId
            }), ParameterType.RequestBody);
            return client.ExecuteAsync(request, callback);
        }

    }
}
