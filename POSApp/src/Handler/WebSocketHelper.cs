/*
 * Runs one card transaction over a secure WebSocket to a payment terminal service and turns the
 * terminal's replies into application events. ConnectToWebSocket replaces any earlier connection.
 * Once the socket opens, it sends a card-reader request built from the selected account, the
 * amount and the order id. Each incoming message goes to a new TerminalMessageHandler, which calls
 * TerminalMessageCallBack. That method raises progress text or a final result on the static events
 * and closes the socket when asked to. CancelTransaction ends the transaction and drops all event
 * subscribers.
 */
using WebSocketSharp;
using Newtonsoft.Json.Linq;
using POSApp.ApplicationModules.Logging;
using POSApp.Data.DataModels.Settings;
using System.Configuration;
using System;
using POSApp.Common;

namespace POSApp.Handler
{
   public class WebSocketHelper
    {
        public WebSocketSharp.WebSocket webSocketClient;
        FirstPayResponseDetails response { get; set; }
        private static WebSocketHelper _instance;

        public string WebSocketHost = ConfigurationSettings.AppSettings.Get("FirstPayWebSocketHost");
        /// <summary>
        /// Static and shared by every screen. MessageFromFirstPayEvent carries text as the sender,
        /// and FirstPayResponseEvent carries a FirstPayResponseDetails as the sender; both pass
        /// null arguments.
        /// </summary>
        public static EventHandler MessageFromFirstPayEvent;
        public static EventHandler FirstPayResponseEvent ;
        /// <summary>
        /// Amount of the current transaction; TerminalMessageCallBack copies it into each final
        /// result.
        /// </summary>
        private decimal AmountCharged  { get; set; }
        /// <summary>
        /// Set when the card-reader request is sent and cleared when the socket closes;
        /// CancelTransaction uses it to decide whether to send a cancel request.
        /// </summary>
        protected bool InTransaction { get; set; }


        public void ConnectToWebSocket(decimal aAmountCharged, long OrderId, FirstPayTerminalType firstPayTerminalType)
        {
            try
            {
                if (webSocketClient != null)
                {
                    webSocketClient.Close();
                }

                webSocketClient = new WebSocket("wss://secure.wsstxn.com:9999");
                webSocketClient.SslConfiguration.EnabledSslProtocols = System.Security.Authentication.SslProtocols.Tls12;

                webSocketClient.OnOpen += (sender, e) =>
                {
                    if (MessageFromFirstPayEvent != null)
                    {
                        MessageFromFirstPayEvent("Connecting", null);
                    }

                    FirstPayAccount firstPayAccount = GetFirstPayAccountDetail();

                    // Without an account nothing is sent, the socket stays open and InTransaction
                    // stays false, so a later cancel only closes the socket.
                    if (firstPayAccount != null)
                    {
                        // The amount is kept with its cents, so 12.75 is later copied into
                        // AmountPaid as 12.75, the same as the request sends.
                        AmountCharged = aAmountCharged;
                        // The amount is written with two decimal places using the current
                        // culture's separator (12.5 becomes 12.50 with a "." separator), and
                        // OrderId goes into AdditionalData as transId.
                        var message = "{\"Request\":\"EnableCardReader\"," +
                                                               "\"readers\":\"MS\"," +
                                                               "\"prompt\":\"Please Tap, Insert or Swipe\"," +
                                                               "\"transactionType\":\"SALE\"," +
                                                               "\"transactionSuperType\":\"Credit\"," +
                                                               "\"amount\":\"" + aAmountCharged.ToString("0.00") + "\"," +
                                                               "\"ManualMode\":\"0\"," +
                                                               "\"SigFlag\":\"0\"," +
                                                               "\"accountId\":\"" + firstPayAccount.RestAPIProcessorID + "\"," +
                                                               "\"V\":\"1\"," +
                                                               "\"M\":\"1\"," +
                                                               "\"D\":\"1\"," +
                                                               "\"A\":\"1\"," +
                                                               "\"AdditionalData\":[{\"transId\":\"" + OrderId + "\"}]}";
                        InTransaction = true;

                        webSocketClient.Send(message);
                    }
                };

                // Clearing the field lets CloseWebSocket and DisposeInstance treat the connection
                // as gone.
                webSocketClient.OnClose += (sender, e) =>
                {
                    InTransaction = false;
                    webSocketClient = null;
                };

                webSocketClient.OnError += (sender, e) =>
                {
                    if (MessageFromFirstPayEvent != null)
                    {
                        MessageFromFirstPayEvent(e.Message, null);
                    }
                };
                webSocketClient.OnMessage += (sender, e) =>
                {
                    string returnMessage = e.Data;
                    // The formatted JSON starts with "{", so IndexOf cannot return 0. The test
                    // therefore passes only when "Online" appears nowhere in the text, and any
                    // message containing it is dropped here. Text that is not valid JSON makes
                    // Parse throw inside this handler rather than in ConnectToWebSocket.
                    if (JObject.Parse(returnMessage).ToString().IndexOf("Online") <= 0)
                    {
                        // A new handler is created for each message; only its static approval
                        // field links one message to the next.
                        ITerminalMessageHandler objTerminalMessageHandler = new TerminalMessageHandler();
                        objTerminalMessageHandler.OnMessage(returnMessage, firstPayTerminalType, this.TerminalMessageCallBack);
                    }
                };
                webSocketClient.Connect();
            }
            catch (Exception)
            {
                // Exceptions from setup or Connect reach the caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// The course's account list only has to be non-empty. The account itself comes from the
        /// club lookup or the sale lookup, chosen by the current order's ISCashChargeNowPayment
        /// flag. SelectedPOSOrderIndex must point at an existing order.
        /// </summary>
        public FirstPayAccount GetFirstPayAccountDetail()
        {
            if (ApplicationData.Instance.SelectedCourse != null && ApplicationData.Instance.SelectedCourse.FirstPayAccounts != null && ApplicationData.Instance.SelectedCourse.FirstPayAccounts.Count > 0)
            {
                if (ApplicationData.Instance.POSOrders[ApplicationData.Instance.SelectedPOSOrderIndex].ISCashChargeNowPayment)
                {
                    return POSApp.Models.CommonFunctions.GetFPAccountForClub(); ;
                }
                else
                {
                    return POSApp.Models.CommonFunctions.GetFPAccountForSale(); ;
                }
            }
            return null;
        }

        public static WebSocketHelper instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new WebSocketHelper();
                }
                return _instance;
            }
        }

        /// <summary>
        /// A non-empty DisplayOnlyMessage is progress text and goes only to
        /// MessageFromFirstPayEvent. Otherwise the details are a final result: the stored amount is
        /// written into AmountPaid, any ResponseMessage is shown, and the details are raised on
        /// FirstPayResponseEvent. Whichever branch runs, the socket is then closed when the flag
        /// asks for it.
        /// </summary>
        public void TerminalMessageCallBack(FirstPayResponseDetails firstPayResponseDetails, bool isWebSocketClose)
        {
            if (!string.IsNullOrEmpty(firstPayResponseDetails.DisplayOnlyMessage))
            {
                MessageFromFirstPayEvent(firstPayResponseDetails.DisplayOnlyMessage, null);
            }
            else
            {
                firstPayResponseDetails.AmountPaid = AmountCharged;
                if (!string.IsNullOrEmpty(firstPayResponseDetails.ResponseMessage))
                {
                    if (MessageFromFirstPayEvent != null)
                    {
                        MessageFromFirstPayEvent(firstPayResponseDetails.ResponseMessage, null);

                    }
                }
                if (FirstPayResponseEvent != null)
                {
                    FirstPayResponseEvent(firstPayResponseDetails, null);

                }
            }
            if (isWebSocketClose)
            {
                CloseWebSocket();
            }
        }

        /// <summary>
        /// Sends the cancel request only while a transaction is in progress. It then closes the
        /// socket and removes every subscriber of both events, so screens must subscribe again
        /// before the next ConnectToWebSocket.
        /// </summary>
        public void CancelTransaction()
        {
            if (InTransaction)
            {
                webSocketClient.Send(BuildTransCancelRequest());
            
            }
            CloseWebSocket();
            ClearAllDelegatesOfTheEventHandler();

        }

        protected string BuildTransCancelRequest()
        {
            return "{\"Request\":\"TransCancel\"}";
        }

        public void CloseWebSocket()
        {
            if (this.webSocketClient != null)
            {
                this.webSocketClient.Close();
            }
        }

        /// <summary>
        /// Reading instance creates the object if none exists yet, so the outer test always passes;
        /// the client is then closed and cleared directly.
        /// </summary>
        public static void DisposeInstance()
        {
            if (instance != null)
            {
                if (instance.webSocketClient != null)
                {
                    instance.webSocketClient.Close();
                    instance.webSocketClient = null;
                }
            }
        }

        public static void ClearAllDelegatesOfTheEventHandler()
        {
            ClearAllDelegatesOfFirstPayResponseEvent();
            ClearAllDelegatesOfMessageFromFirstPayEvent();
        }

        /// <summary>
        /// GetInvocationList returns a copy, so removing entries while looping over it is allowed;
        /// the field ends up null.
        /// </summary>
        public static void ClearAllDelegatesOfFirstPayResponseEvent()
        {
            if (FirstPayResponseEvent != null)
            {
                foreach (Delegate del in FirstPayResponseEvent.GetInvocationList())
                {
                    FirstPayResponseEvent -= (EventHandler)del;
                }
            }
        }

        public static void ClearAllDelegatesOfMessageFromFirstPayEvent()
        {
            if (MessageFromFirstPayEvent != null)
            {
                foreach (Delegate del in MessageFromFirstPayEvent.GetInvocationList())
                {
                    MessageFromFirstPayEvent -= (EventHandler)del;
                }
            }
        }
    }
}
