/*
 * Interprets one JSON message from a payment terminal, chosen by its Response field, and reports
 * the outcome through a callback along with a flag that asks for the connection to be closed. A
 * non-empty DisplayOnlyMessage marks a progress update. Failures and final results clear it and
 * carry their text in ResponseMessage. An approval is kept in a static field so that it outlives
 * this instance and can be completed by a later signature or card-removal message. Any exception
 * ends in an internal-error message with a close request.
 */
using Newtonsoft.Json.Linq;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;

namespace POSApp.Handler
{
    public class TerminalMessageHandler : ITerminalMessageHandler
    {
        /// <summary>
        /// Rebuilt at the start of each OnMessage call, so nothing in it carries over to the next
        /// message.
        /// </summary>
        private FirstPayResponseDetails response { get; set; }
        /// <summary>
        /// Static, so an approval stored while handling one message can still be read when a later
        /// message arrives, such as SignaturePoints or Chip Card Removed. It is set back to null
        /// once the final approval has been sent.
        /// </summary>
        private static FirstPayResponseDetails approvalResponse { get; set; }
        private bool IsCloseSocket { get; set; }

        /// <summary>
        /// An empty string produces no callback at all. A message without a Response field throws
        /// inside the try and is reported as an internal error.
        /// </summary>
        public void OnMessage(string responseMessage, FirstPayTerminalType firstPayTerminalType, System.Action<FirstPayResponseDetails, bool> CallWebSocketHandler)
        {
            string returnMessage = responseMessage;
            ApplicationLogger.Error("TerminalMessageHandler OnMessage");
            ApplicationLogger.Error(responseMessage);
            response = new FirstPayResponseDetails();
            IsCloseSocket = false;
            try
            {
                if (returnMessage.Length > 0)
                {

                    JObject o = JObject.Parse(returnMessage);
                    // Stored on the per-call response, so failures and progress updates built from
                    // this message carry its JSON.
                    response.FirstPayJsonResponse = o.ToString();


                    string returnResponse = o["Response"].ToString();

                    // Response values not listed below fall to the default branch.
                    switch (returnResponse)
                    {
                        case "CardRead":
                            ApplicationLogger.Error("CardRead");
                            // A CardRead message without Message text is ignored.
                            if (o["Message"] != null)
                            {
                                switch (o["Message"].ToString())
                                {
                                    case "Card Inserted":
                                        ApplicationLogger.Debug("Card Inserted");
                                        // Progress only: IsCloseSocket is still false here, so the
                                        // socket stays open.
                                        response.DisplayOnlyMessage = "Card Inserted - Confirming Amount...";
                                        CallWebSocketHandler(response, IsCloseSocket);
                                        break;
                                    case "Transaction Cancelled":
                                        ApplicationLogger.Debug("Transaction Cancelled");
                                        // SetResponseFailed empties DisplayOnlyMessage, so the
                                        // receiver treats this as a final result rather than
                                        // progress text.
                                        SetResponseFailed();
                                        response.ResponseMessage = "Transaction has been Cancelled by user";
                                        IsCloseSocket = true;
                                        CallWebSocketHandler(response, IsCloseSocket);
                                        break;
                                    case "Receipt DataSent Successfully":
                                        // Logged only; no callback is made.
                                        ApplicationLogger.Debug("Receipt DataSent Successfully");
                                        break;
                                    // Behaves the same as the default branch: the terminal's own
                                    // text is shown as progress.
                                    case "Chip Card Detected, Please Insert Card":
                                        ApplicationLogger.Debug("Chip Card Detected, Please Insert Card");
                                        response.DisplayOnlyMessage = o["Message"].ToString();
                                        CallWebSocketHandler(response, IsCloseSocket);
                                        break;
                                    default:
                                        response.DisplayOnlyMessage = o["Message"].ToString();
                                        CallWebSocketHandler(response, IsCloseSocket);
                                        break;
                                }
                            }
                            break;

                        // Card data and settlement messages are logged without a callback.
                        case "CardData":
                            ApplicationLogger.Error("CardData");
                            break;
                        case "TransactionSent":
                            ApplicationLogger.Error("TransactionSent");
                            if (o["Message"] != null)
                            {
                                // Either text ends the transaction as a failure without setting a
                                // ResponseMessage. Any other TransactionSent text besides the
                                // processing notice is ignored.
                                if (o["Message"].ToString() == "Not a Valid Message from Pos" | o["Message"].ToString() == "Not a Valid JSON from Pos - Connection Closed")
                                {
                                    SetResponseFailed();
                                    IsCloseSocket = true;
                                    CallWebSocketHandler(response, IsCloseSocket);
                                }
                                else if (o["Message"].ToString() == "Transaction Processing, Do Not remove card")
                                {
                                    response.DisplayOnlyMessage = o["Message"].ToString();
                                    CallWebSocketHandler(response, IsCloseSocket);
                                }
                            }
                            break;
                        case "AuthorizationResponse":
                            ApplicationLogger.Debug("AuthorizationResponse");
                            // Status is read as text: "0" is declined, "1" is approved, "2" and
                            // "3" fail with the terminal's reason, and anything else fails without
                            // a reason. A missing Status field throws and ends in the
                            // internal-error path.
                            switch (o["Status"].ToString())
                            {
                                case "0":
                                    SetResponseDeclined();
                                    IsCloseSocket = true;
                                    CallWebSocketHandler(response, IsCloseSocket);
                                    break;
                                case "1":
                                    {
                                        // Built as a separate static object rather than on
                                        // response, so it can outlive this message and be
                                        // completed later.
                                        approvalResponse = new FirstPayResponseDetails();
                                        approvalResponse.FirstPaySTIN = o["STIN"].ToString();
                                        approvalResponse.CardholderName = o["CardHolderName"].ToString();
                                        approvalResponse.CardType = o["CardBrand"].ToString();
                                        approvalResponse.PaymentType = CommonConstants.PaymentMethod.FirstPayPayment;
                                        approvalResponse.FirstPayApprovalCode = o["ApprovalCode"].ToString();
                                        approvalResponse.FirstPayJsonResponse = o.ToString();
                                        approvalResponse.PaymentStatus = CommonConstants.PaymentMethodStatus.Success;
                                        approvalResponse.ResponseMessage = "Transaction Approved";
                                        // Takes reference_number from the first element of
                                        // AdditionalData. If this field or any of the fields read
                                        // above is missing, the code throws and ends in the
                                        // internal-error path.
                                        approvalResponse.FirstPayReferenceNumber = o["AdditionalData"][0]["reference_number"].ToString();

                                        // Example texts: a chip read gives "Transaction Approved -
                                        // Remove Card" on any terminal type; a non-chip read on
                                        // TerminaliSC250 gives "Transaction Approved - Waiting on
                                        // Signature..."; all other cases keep "Transaction
                                        // Approved".
                                        if (o["CardEntryMethod"].ToString() == "Chip Read")
                                        {
                                            approvalResponse.ResponseMessage += " - Remove Card";
                                        }
                                        else if (firstPayTerminalType == FirstPayTerminalType.TerminaliSC250)
                                        {
                                            approvalResponse.ResponseMessage += " - Waiting on Signature...";
                                        }

                                        // For TerminaliPP320 the approval is final at once:
                                        // DisplayOnlyMessage stays empty, so the receiver reports
                                        // it as a result, and the socket is closed. The break
                                        // leaves the switch before the progress path below.
                                        if (firstPayTerminalType == FirstPayTerminalType.TerminaliPP320)
                                        {
                                            IsCloseSocket = true;
                                            CallWebSocketHandler(approvalResponse, IsCloseSocket);

                                            // Remove the object after call closes the socket
                                            approvalResponse = null;

                                            break;
                                        }

                                        // For other terminal types the approval goes out as
                                        // progress text and the socket stays open. The only place
                                        // that later sends this object as a final result is the
                                        // SignaturePoints branch.
                                        approvalResponse.DisplayOnlyMessage = approvalResponse.ResponseMessage;
                                        CallWebSocketHandler(approvalResponse, IsCloseSocket);

                                        break;
                                    }
                                case "2":
                                    SetResponseFailed();
                                    response.ResponseMessage = BuildResponseMessage(o["AuthResponseText"]?.ToString(),
                                                                                    o["ErrorText"]?.ToString());
                                    IsCloseSocket = true;
                                    CallWebSocketHandler(response, IsCloseSocket);
                                    break;
                                case "3":
                                    SetResponseFailed();
                                    response.ResponseMessage = BuildResponseMessage(o["AuthResponseText"]?.ToString(),
                                                                                    o["ErrorText"]?.ToString());
                                    IsCloseSocket = true;
                                    CallWebSocketHandler(response, IsCloseSocket);
                                    break;
                                default:
                                    SetResponseFailed();
                                    IsCloseSocket = true;
                                    CallWebSocketHandler(response, IsCloseSocket);
                                    break;
                            }
                            break;
                        case "TerminalStatus":
                            ApplicationLogger.Error("TerminalStatus");

                            // Compared without regard to case, so "device not attached" also
                            // matches; any other Online value is ignored. A TerminalStatus message
                            // without an Online field throws and ends in the internal-error path.
                            if (o["Online"].ToString().ToLower() == "Device Not Attached".ToLower())
                            {
                                SetResponseFailed();
                                response.ResponseMessage = o["Online"].ToString();
                                IsCloseSocket = true;
                                CallWebSocketHandler(response, IsCloseSocket);
                            }
                            break;

                        case "SettleResponse":
                            ApplicationLogger.Error("SettleResponse");
                            break;
                        case "TransactionComplete":
                            ApplicationLogger.Error("TransactionComplete");
                            if (o["Message"] != null)
                            {
                                switch (o["Message"].ToString())
                                {
                                    case "Chip Card Removed":
                                        ApplicationLogger.Error("Chip Card Removed");
                                        // With no stored approval, card removal is reported as a
                                        // cancelled transaction and the socket is closed.
                                        if (approvalResponse == null)
                                        {
                                            response.DisplayOnlyMessage = string.Empty;
                                            response.ResponseMessage = "Chip Card Removed - Transaction Cancelled";
                                            IsCloseSocket = true;
                                            CallWebSocketHandler(response, IsCloseSocket);
                                        }
                                        else if (firstPayTerminalType == FirstPayTerminalType.TerminaliSC250)
                                        {
                                            response.DisplayOnlyMessage = "Waiting on Signature...";
                                            CallWebSocketHandler(response, IsCloseSocket);
                                        }
                                        break;
                                    case "Error Card read":
                                        ApplicationLogger.Error("Error Card read");
                                        response.DisplayOnlyMessage = "Error reading card. Please check card";
                                        // Progress only: the socket stays open and the transaction
                                        // is not ended.
                                        IsCloseSocket = false;
                                        CallWebSocketHandler(response, IsCloseSocket);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            break;
                        case "SignatureData":
                            {
                                ApplicationLogger.Error("SignatureData");
                                // The terminal's text is shown as progress. A SignatureData
                                // message without Message throws and ends in the internal-error
                                // path.
                                response.DisplayOnlyMessage = o["Message"].ToString();
                                IsCloseSocket = false;
                                CallWebSocketHandler(response, IsCloseSocket);
                                break;
                            }
                        case "SignaturePoints":
                            {
                                ApplicationLogger.Error("SignaturePoints");
                                var points = o["sigpoints"].ToString();

                                // Signature points that arrive with no pending approval are
                                // dropped. Otherwise the approval receives the points, loses its
                                // progress text, and is sent as the final result.
                                if (approvalResponse != null)
                                {
                                    approvalResponse.SignaturePoints = points;
                                    approvalResponse.DisplayOnlyMessage = string.Empty;
                                    approvalResponse.ResponseMessage = "Transaction Approved - Signature Captured";
                                    IsCloseSocket = true;
                                    CallWebSocketHandler(approvalResponse, IsCloseSocket);

                                    // Remove the object after call closes the socket
                                    approvalResponse = null;
                                }
                                break;
                            }
                        default:
                            ApplicationLogger.Error("default");
                            // Only an unknown Response whose Message is exactly "Transaction
                            // Cancelled" produces a callback; every other unknown message is only
                            // logged.
                            if (o["Message"] != null && o["Message"].ToString().Length > 0 && o["Message"].ToString() == "Transaction Cancelled")
                            {
                                SetResponseFailed();
                                response.ResponseMessage = o["Message"].ToString();
                                IsCloseSocket = true;
                                CallWebSocketHandler(response, IsCloseSocket);
                            }
                            break;
                    }

                }
            }
            catch (System.Exception e)
            {
                ApplicationLogger.Error("TerminalMessageHandler OnMessage Exception");
                ApplicationLogger.Error(e);
                // Sent as progress text with the close flag set, so the receiver shows it and
                // closes the socket but passes on no payment result.
                response.DisplayOnlyMessage = "An internal error has occurred - Please cancel and try again";
                IsCloseSocket = true;
                CallWebSocketHandler(response, IsCloseSocket);
            }
        }

        /// <summary>
        /// Marks a failure without touching ResponseMessage, so callers set their own text
        /// afterwards. Clearing DisplayOnlyMessage makes the outcome a final result. Does nothing
        /// when response is null.
        /// </summary>
        private void SetResponseFailed()
        {
            if (response != null)
            {
                response.PaymentStatus = CommonConstants.PaymentMethodStatus.Failed;
                response.FirstPayApprovalCode = "Cancel";
                response.FirstPaySTIN = "0";
                response.DisplayOnlyMessage = string.Empty;
            }
        }

        /// <summary>
        /// Same as SetResponseFailed, but with the Declined code and the fixed message "Transaction
        /// Declined".
        /// </summary>
        private void SetResponseDeclined()
        {
            if (response != null)
            {
                response.PaymentStatus = CommonConstants.PaymentMethodStatus.Failed;
                response.FirstPayApprovalCode = "Declined";
                response.FirstPaySTIN = "0";
                response.DisplayOnlyMessage = string.Empty;
                response.ResponseMessage = "Transaction Declined";
            }
        }

        /// <summary>
        /// Joins the two texts with a colon. Examples: ("Declined", "Card expired") gives
        /// "Declined:Card expired"; (null, "Card expired") gives ":Card expired"; ("Declined",
        /// null) gives "Declined"; two empty inputs give an empty string.
        /// </summary>
        private string BuildResponseMessage(string authorizationText, string errorText)
        {
            string responseMessage = string.Empty;

            if (!string.IsNullOrEmpty(authorizationText))
            {
                responseMessage = authorizationText;
            }

            if (!string.IsNullOrEmpty(errorText))
            {
                responseMessage = responseMessage + "" + ":" + errorText;
            }
            return responseMessage;
        }
    }
}
