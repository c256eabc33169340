/*
 * Sends card payments to CardConnect over REST, either to the gateway or to the account's
 * terminal, and wraps each reply in a CardConnectResponsecustom. Gateway requests use Basic auth
 * from the account's CardPointe user name and password. Terminal requests use the account's
 * authorization key and, after a connect, a session key. Each terminal payment or tip call first
 * opens a session through ConnectAsync and returns a failed connect as its own result. Otherwise
 * it posts with the key taken from the reply header. Replies pass through ToResponse, and the
 * callback methods then send the result to exactly one callback through Report.
 */
using Newtonsoft.Json;
using POSApp.ApplicationModules.Logging;
using POSApp.Config;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace POSApp.DataAccessHelper
{
    /// <summary>
    /// Talks to CardConnect: the CardPointe gateway for card-not-present payments, tokens, voids
    /// and funding, and the Bolt terminal (found by the account's HSN) for card-present payments
    /// and tips. The merchant account is the sale account unless a call names one.
    /// </summary>
    public class CardConnectDataAccess
    {
        /// <summary>
        /// Raised by AuthBolt without callbacks; the sender is a CardConnectResponsecustom.
        /// </summary>
        public static EventHandler CardConnectResponseEvent;

        /// <summary>
        /// Removes every subscriber of the static CardConnectResponseEvent, so a window that
        /// subscribed for one AuthBolt is not also handed the outcome of a later one.
        /// </summary>
        public static void ClearAllDelegatesOfTheEventHandler()
        {
            CardConnectResponseEvent = null;
        }

        /// <summary>
        /// Has the same effect as ClearAllDelegatesOfTheEventHandler.
        /// </summary>
        public static void ClearAllDelegatesOfCardConnectResponseEvent()
        {
            CardConnectResponseEvent = null;
        }

        private static string BaseUrl(CardConnectAccount account)
        {
            // A null account, or an IsProduction of false or null, selects the development URL;
            // only an explicit true selects production.
            return account?.IsProduction == true ? RestConfig.CardConnectBaseURLProd : RestConfig.CardConnectBaseURLDev;
        }

        private static RestRequest GatewayRequest(CardConnectAccount account, string resource, Method method, object body)
        {
            var request = new RestRequest(resource, method);
            // Credentials are "user:password" in ASCII, Base64-encoded. A missing user name or
            // password becomes empty, so a null account sends only the colon.
            string credentials = Convert.ToBase64String(Encoding.ASCII.GetBytes((account?.CardPointeUserName ?? "") + ":" + (account?.CardPointePassword ?? "")));
            request.AddHeader("Authorization", "Basic " + credentials);
            request.AddHeader("Content-Type", "application/json");
            if (body != null)
            {
                // The body goes out as Json.NET-serialized raw JSON. The inquiry calls pass null,
                // so their GET requests carry no body.
                request.AddParameter("application/json", JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            }
            return request;
        }

        private static RestRequest BoltRequest(CardConnectAccount account, string resource, object body, string sessionKey)
        {
            var request = new RestRequest(resource, Method.POST);
            // Terminal calls send the account's authorization key as the header value itself, not
            // as Basic credentials.
            request.AddHeader("Authorization", account?.AuthorizationKey ?? "");
            request.AddHeader("Content-Type", "application/json");
            // Connect passes null because no session exists yet; the payment and tip calls pass
            // the key that Connect returned.
            if (!string.IsNullOrEmpty(sessionKey))
            {
                request.AddHeader("X-CardConnect-SessionKey", sessionKey);
            }
            request.AddParameter("application/json", JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            return request;
        }

        /// <summary>
        /// Turns a gateway or terminal reply into the app's wrapper: an approved ("A") reply is a
        /// success; anything else carries the processor's text or the HTTP error.
        /// </summary>
        private static CardConnectResponsecustom ToResponse(IRestResponse response)
        {
            // StatusCode is copied before branching, so it is present on success, on an HTTP
            // failure and on a parse failure alike.
            var result = new CardConnectResponsecustom { StatusCode = response?.StatusCode };
            try
            {
                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    result.paymentResponse = JsonConvert.DeserializeObject<CCAuthResponse>(response.Content);
                    // An HTTP 200 alone is not a success: only respstat "A" is. A declined reply
                    // keeps the processor's resptext as Message, and an empty body deserializes to
                    // null, which also leaves IsSuccess false.
                    result.IsSuccess = result.paymentResponse?.respstat == "A";
                    result.Message = result.paymentResponse?.resptext;
                }
                else
                {
                    // The error text is the transport error if there is one, else the response
                    // body, else a fixed message.
                    result.errorResponse = new AuthErrorResponse { errorMessage = response?.ErrorMessage ?? response?.Content ?? "Empty response received from CardConnect." };
                    result.Message = result.errorResponse.errorMessage;
                }
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error("CardConnectDataAccess : " + ex.Message);
                result.IsSuccess = false;
                result.errorResponse = new AuthErrorResponse { errorMessage = ex.Message };
                result.Message = ex.Message;
            }
            return result;
        }

        private static AuthErrorResponse ToError(CardConnectResponsecustom response)
        {
            // The message comes from the error text first, then the processor's resptext, then
            // Message. The errors list repeats it once under the key "CardConnect".
            var message = response?.errorResponse?.errorMessage ?? response?.paymentResponse?.resptext ?? response?.Message;
            return new AuthErrorResponse
            {
                errorMessage = message,
                errors = new List<ErrorDetails> { new ErrorDetails { key = "CardConnect", message = message } }
            };
        }

        private static void Report(CardConnectResponsecustom response, Action<CCAuthResponse> callback, Action<AuthErrorResponse> errorCallback)
        {
            // Exactly one of the two callbacks is considered, and either may be null.
            if (response.IsSuccess)
            {
                callback?.Invoke(response.paymentResponse);
            }
            else
            {
                errorCallback?.Invoke(ToError(response));
            }
        }

        private object GatewayAuthBody(CardConnectAccount account, AuthRequest request)
        {
            // A stored token takes the place of the card number whenever one is set. The currency
            // is fixed to USD.
            return new
            {
                merchid = account?.MerchantId,
                account = string.IsNullOrEmpty(request.token) ? request.account : request.token,
                expiry = request.expiry,
                cvv2 = request.cvv2,
                name = request.name,
                track = request.TrackData,
                amount = request.amount,
                currency = "USD",
                orderid = request.orderid,
                capture = string.IsNullOrEmpty(request.capture) ? "Y" : (request.capture == "false" ? "N" : request.capture),
                ecomind = request.CCecomind,
                cof = request.CCcof,
                cofscheduled = request.CCcofscheduled,
                receipt = "Y"
            };
        }

        /// <summary>
        /// Card-not-present authorization on the gateway.
        /// </summary>
        public void Auth(AuthRequest request, Action<CCAuthResponse> callback, Action<AuthErrorResponse> errorCallback)
        {
            var account = CommonFunctions.GetCardConnectAccountForSale();
            var client = new RestClient(BaseUrl(account));
            // The callbacks run when the request completes, not before Auth returns.
            client.ExecuteAsync(GatewayRequest(account, "cardconnect/rest/auth", Method.PUT, GatewayAuthBody(account, request)), response =>
            {
                Report(ToResponse(response), callback, errorCallback);
            });
        }

        /// <summary>
        /// Tokenizes the card (number or track data) through a zero-amount authorization.
        /// </summary>
        public void AuthTokenize(AuthRequest request, Action<CCAuthResponse> callback, Action<AuthErrorResponse> errorCallback)
        {
            // This changes the caller's request object, which still holds an amount of "0" after
            // the call.
            request.amount = "0";
            Auth(request, callback, errorCallback);
        }

        /// <summary>
        /// Card-present authorization on the Bolt terminal; the outcome is raised through
        /// CardConnectResponseEvent.
        /// </summary>
        public async void AuthBolt(AuthRequest request)
        {
            // The event fires for every outcome, including a failed connect, with the response as
            // the sender.
            var response = await AuthBoltInsertSwipeTapOnReaderAsync(request);
            CardConnectResponseEvent?.Invoke(response, EventArgs.Empty);
        }

        public async void AuthBolt(AuthRequest request, Action<CCAuthResponse> callback, Action<AuthErrorResponse> errorCallback)
        {
            // Same flow as the overload above, but the result goes to the callbacks instead of the
            // event.
            var response = await AuthBoltInsertSwipeTapOnReaderAsync(request);
            Report(response, callback, errorCallback);
        }

        /// <summary>
        /// The terminal reads the card (insert, swipe or tap).
        /// </summary>
        public Task<CardConnectResponsecustom> AuthBoltInsertSwipeTapOnReaderAsync(AuthRequest request)
        {
            return BoltAsync("api/v3/authCard", request);
        }

        /// <summary>
        /// The card number is keyed in on the terminal.
        /// </summary>
        public Task<CardConnectResponsecustom> AuthBoltauthManualAsync(AuthRequest request)
        {
            return BoltAsync("api/v3/authManual", request);
        }

        private async Task<CardConnectResponsecustom> BoltAsync(string resource, AuthRequest request)
        {
            var account = CommonFunctions.GetCardConnectAccountForSale();
            var connect = await ConnectAsync(account);
            // A failed connect is returned unchanged, so no payment request reaches the terminal
            // and the caller sees the fixed connect error.
            if (!connect.IsSuccess)
            {
                return connect;
            }
            // Capture is false only when request.capture is exactly "false"; null, empty or "Y"
            // all capture. Signature and beep are on only when the account flag is true, so a null
            // account turns both off.
            var body = new
            {
                merchantId = account?.MerchantId,
                hsn = account?.HSN,
                amount = request.amount,
                orderId = request.orderid,
                capture = request.capture == "false" ? false : true,
                includeSignature = account?.SignAndTipOnDevice == true,
                includeAmountDisplay = true,
                beep = account?.ReaderBeepSound == true
            };
            var client = new RestClient(BaseUrl(account));
            // The session key that ConnectAsync left in Message goes into the
            // X-CardConnect-SessionKey header.
            var response = await client.ExecuteTaskAsync(BoltRequest(account, resource, body, connect.Message));
            return ToResponse(response);
        }

        /// <summary>
        /// Opens a session with the account's terminal. On success Message holds the session key.
        /// </summary>
        public CardConnectResponsecustom Connect(CardConnectAccount account)
        {
            // Blocks the calling thread until ConnectAsync finishes.
            return ConnectAsync(account).Result;
        }

        private async Task<CardConnectResponsecustom> ConnectAsync(CardConnectAccount account)
        {
            var client = new RestClient(BaseUrl(account));
            var response = await client.ExecuteTaskAsync(BoltRequest(account, "api/v2/connect", new { merchantId = account?.MerchantId, hsn = account?.HSN, force = true }, null));
            var result = new CardConnectResponsecustom { StatusCode = response?.StatusCode };
            if (response != null && response.StatusCode == HttpStatusCode.OK)
            {
                // Only the part before the first ';' of the header value is kept, so "key;rest"
                // yields "key". If the header appears more than once, the last one wins.
                foreach (var header in response.Headers)
                {
                    if (string.Equals(header.Name, "X-CardConnect-SessionKey", StringComparison.OrdinalIgnoreCase))
                    {
                        result.Message = Convert.ToString(header.Value)?.Split(';')[0];
                    }
                }
                // A 200 reply without a session-key header still counts as a failed connect.
                result.IsSuccess = !string.IsNullOrEmpty(result.Message);
            }
            if (!result.IsSuccess)
            {
                // Every failed connect reports this fixed text, not the HTTP error.
                result.errorResponse = new AuthErrorResponse { errorMessage = "Unable to connect to the card terminal." };
            }
            return result;
        }

        /// <summary>
        /// Asks the customer for a tip on the terminal; tipResponse holds the tip entered.
        /// </summary>
        public async Task<CardConnectResponsecustom> ReadTipFromDeviceAsync(CCReadTipRequest request)
        {
            var account = CommonFunctions.GetCardConnectAccountForSale();
            // Like BoltAsync, a tip request needs a fresh session and returns a failed connect as
            // it is.
            var connect = await ConnectAsync(account);
            if (!connect.IsSuccess)
            {
                return connect;
            }
            var client = new RestClient(BaseUrl(account));
            var response = await client.ExecuteTaskAsync(BoltRequest(account, "api/v3/tip", new { merchantId = account?.MerchantId, hsn = account?.HSN, amount = request.amount, tipPercentPresets = request.tipPercentPresets }, connect.Message));
            var result = new CardConnectResponsecustom { StatusCode = response?.StatusCode };
            if (response != null && response.StatusCode == HttpStatusCode.OK)
            {
                result.tipResponse = JsonConvert.DeserializeObject<CCReadTipResponse>(response.Content);
                // Success here means only that the body parsed to a non-null object; unlike
                // payments, no respstat is checked.
                result.IsSuccess = result.tipResponse != null;
            }
            else
            {
                result.errorResponse = new AuthErrorResponse { errorMessage = response?.ErrorMessage ?? response?.Content };
            }
            return result;
        }

        /// <summary>
        /// Voids a gateway transaction by its retrieval reference.
        /// </summary>
        public CardConnectResponsecustom VoidPayment(CardConnectAccount account, string retref, string merchid)
        {
            var client = new RestClient(BaseUrl(account));
            // A non-empty merchid overrides the account's merchant id, so a void can target a
            // transaction made under another merchant. The call is synchronous.
            var response = client.Execute(GatewayRequest(account, "cardconnect/rest/void", Method.PUT, new { merchid = string.IsNullOrEmpty(merchid) ? account?.MerchantId : merchid, retref = retref }));
            var result = ToResponse(response);
            // A void counts as done only when its reply carries respstat "A".
            if (result.paymentResponse != null)
            {
                result.IsSuccess = result.paymentResponse.respstat == "A";
            }
            return result;
        }

        /// <summary>
        /// Reads the funding (deposit) data of one merchant for a day, to check its credentials.
        /// </summary>
        public async Task<CardConnectResponsecustom> GetCardConnectFundingDataAsync(CardConnectAccount account, string userName, string password, string merchantId, DateTime date)
        {
            var client = new RestClient(BaseUrl(account));
            // Only month and day are sent, so 2 March becomes "0302" with no year.
            var request = new RestRequest("cardconnect/rest/funding?merchid=" + merchantId + "&date=" + date.ToString("MMdd"), Method.GET);
            // Uses the user name and password given here instead of the account's, so credentials
            // can be checked before they are stored.
            request.AddHeader("Authorization", "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes((userName ?? "") + ":" + (password ?? ""))));
            var response = await client.ExecuteTaskAsync(request);
            // Any 200 is a success and Message holds the raw body, which is not parsed.
            return new CardConnectResponsecustom
            {
                StatusCode = response?.StatusCode,
                IsSuccess = response != null && response.StatusCode == HttpStatusCode.OK,
                Message = response?.Content
            };
        }

        /// <summary>
        /// The gateway transaction made for an order id (the payment's transaction key).
        /// </summary>
        public CardConnectResponsecustom InquireByOrderid(CardConnectAccount account, string orderId)
        {
            var client = new RestClient(BaseUrl(account));
            // The path is the order id followed by the account's merchant id. IsSuccess follows
            // the found transaction's respstat through ToResponse.
            return ToResponse(client.Execute(GatewayRequest(account, "cardconnect/rest/inquireByOrderid/" + orderId + "/" + account?.MerchantId, Method.GET, null)));
        }

        /// <summary>
        /// The gateway transaction with this retrieval reference.
        /// </summary>
        public CardConnectResponsecustom InquireByretref(CardConnectAccount account, string retref)
        {
            var client = new RestClient(BaseUrl(account));
            // Same as InquireByOrderid, but looks the transaction up by retrieval reference.
            return ToResponse(client.Execute(GatewayRequest(account, "cardconnect/rest/inquire/" + retref + "/" + account?.MerchantId, Method.GET, null)));
        }
    }
}
