/*
 * Runs credit sales, voids, refunds and tip adjustments on a PAX terminal through the POSLink
 * library, each as one ProcessTrans call on a freshly built PaymentRequest. Every operation
 * attaches a CommSetting and LogManagement that are rebuilt on each call from the selected
 * course's POSLink account with the highest Id. It then maps the transport code and the terminal's
 * ResultCode to a text that the shared displayMsg field carries to a single DisplayMessage call.
 * Void and tip call themselves again on ResultCode 100009 with a higher attempt count. Callers
 * reach the handler through the static instance property and detach subscribers from the two
 * static events with the Clear methods.
 */
using POSApp.ApplicationModules.Logging;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSLink;
using System;
using POSApp.Common;
using POSApp.ViewModels;
using Newtonsoft.Json;
using System.Linq;

namespace POSApp.Handler
{
    /// <summary>
    /// A lazy singleton that drives the PAX terminal through POSLink. Its events are static, so
    /// subscribers stay attached until they are cleared explicitly.
    /// </summary>
    public class POSLinkPaxPaymentsHandler
    {
        #region Fields

        /// <summary>
        /// Backing field for the instance property. It stays null until the first read of that
        /// property.
        /// </summary>
        static POSLinkPaxPaymentsHandler _instance;

        /// <summary>
        /// Raised by DisplayMessage. The message text travels as the sender argument, so
        /// subscribers must cast sender to string to read it.
        /// </summary>
        public static EventHandler MessageFromPOSLinkPaxPaymentsEvent;
        /// <summary>
        /// Only ProcessPayment raises this. The sender is the terminal's PaymentResponse, or null
        /// on timeout and transport errors. Void, refund and tip do not raise it.
        /// </summary>
        public static EventHandler POSLinkPaxPaymentsResponseEvent;
        /// <summary>
        /// This is shared state across calls. Each result path overwrites it before it is shown,
        /// but concurrent calls would race on it.
        /// </summary>
        string displayMsg = "";
        /// <summary>
        /// Filled once in the constructor. It is null when there is no account or the chosen
        /// account has UseSwipe off. The transaction methods in this class do not read it and look
        /// up the account again through POSLinkSetting.
        /// </summary>
        public POSLinkAccounts PPCreds { get; set; }
        public bool FirstPayCredetialStatus { get; set; }

        #endregion Fields

        #region Constructor
        private POSLinkPaxPaymentsHandler()
        {
            // Snapshot taken when the singleton is built. It is not refreshed if the selected
            // course or its accounts change later.
            PPCreds = GetPOSLinkPaxPaymentsAccountDetail();
        }

        #endregion Constructor
        #region Properties

        private long amountCharged { get; set; }

        protected bool InTransaction { get; set; }

        #endregion Properties
        #region Methods
        /// <summary>
        ///  Simply displat the message by EventHandler
        /// </summary>
        /// <param name="displayMsg"></param>
        public void DisplayMessage(string displayMsg)
        {
            // The null check lets the handler run with no subscribers attached, where invoking a
            // null delegate would throw.
            if (MessageFromPOSLinkPaxPaymentsEvent != null)
            {
                // EventArgs is passed as null, so subscribers must not dereference their second
                // argument.
                MessageFromPOSLinkPaxPaymentsEvent.Invoke(displayMsg, null);
            }
        }
        /// <summary>
        /// Uses the account with the highest Id. Blank fields keep the CommSetting defaults. The
        /// whole setting is logged as JSON.
        /// </summary>
        private CommSetting POSLinkSetting()
        {
            // If no course is selected or the course has no accounts, these defaults are returned
            // unchanged, apart from being logged.
            CommSetting cs = new CommSetting();
            if (ApplicationData.Instance.SelectedCourse != null && ApplicationData.Instance.SelectedCourse.POSLinkPaymentAccounts != null && ApplicationData.Instance.SelectedCourse.POSLinkPaymentAccounts.Count > 0)
            {
                // Example: if the accounts have Ids 3 and 7, the account with Id 7 supplies the
                // settings, whatever order the list is in.
                POSLinkAccounts firstPayCredentials = ApplicationData.Instance.SelectedCourse.POSLinkPaymentAccounts.OrderByDescending(x => x.Id).FirstOrDefault();
                
                // A null or empty value leaves the CommSetting default in place. The same rule
                // applies to each field below.
                if (firstPayCredentials?.DesiIP != null && firstPayCredentials?.DesiIP != "")
                    cs.DestIP = firstPayCredentials.DesiIP;
                if (firstPayCredentials?.CommType != null && firstPayCredentials?.CommType != "")
                    cs.CommType = firstPayCredentials.CommType;


                // The timeout is always set to "-1", whatever the account config says.
                cs.TimeOut = "-1";
                // SerialPort and DestPort are filled by two separate if statements. The
                // indentation of the second does not make it depend on the first.
                if (firstPayCredentials?.SerialNo != null && firstPayCredentials?.SerialNo != "")
                    cs.SerialPort = firstPayCredentials.SerialNo;
                    if (firstPayCredentials?.PORT != null && firstPayCredentials?.PORT != "")
                    cs.DestPort = firstPayCredentials.PORT;
               


            }

            // The setting is serialised and logged on every transaction, because each request
            // method calls POSLinkSetting again.
            var _json = JsonConvert.SerializeObject(cs);

            ApplicationLogger.Info("POSLink Communication setting : " + _json);

            return cs;

        }


        /// <summary>
        /// Builds the POSLink logging switch from the same highest-Id account as POSLinkSetting, so
        /// both settings always come from one account.
        /// </summary>
        private LogManagement GetLogSetting()
        {
            LogManagement lm = new LogManagement();

            // Uses the account with the highest Id, the same pick used elsewhere.
            if (ApplicationData.Instance?.SelectedCourse?.POSLinkPaymentAccounts?.OrderByDescending(x => x.Id).FirstOrDefault()?.LogOnOff == true)
            {

                // With logging on, POSLink is pointed at a fixed file name and folder. Neither
                // value comes from the account.
                lm.LogSwitchMode = true;
                lm.LogFileName = "POSLinkLog.txt";
                lm.LogFilePath = "C:\\cc_pos_logs\\";
            }
            else
            {
                // This is reached when no course or account exists or LogOnOff is false. The
                // null-conditional chain then yields null, and null compared with true is false.
                lm.LogSwitchMode = false;
            }
            return lm;
        }
        /// <summary>
        /// Runs a credit transaction of the given type. It returns true only when the terminal's
        /// result code is "000000". The response event is raised on every path except an exception,
        /// with null when there is no terminal response.
        /// </summary>
        public bool ProcessPayment(decimal AmountCharged, long OrderId,string TransactionType)
        {
            try
            {
                #region Debit Payment
                // Logged before the request is built, so the attempt is recorded even if building
                // or sending it throws.
                ApplicationLogger.Info("POSLink Attempt Process Payment : Order ID=" + OrderId.ToString() + ",Amount=" + AmountCharged.ToString());

                PosLink paymentTransaction = new PosLink();
                ProcessTransResult ptr = new ProcessTransResult();
                PaymentRequest payRequest = new PaymentRequest();
                // The amount is sent in cents as a whole-number string. For example, 12.345
                // becomes 1234.5, and "F0" formats that as "1235".
                payRequest.Amount = (AmountCharged * 100).ToString("F0");
                // The tender is always credit. TransactionType only chooses the transaction type
                // parsed below.
                payRequest.TenderType = payRequest.ParseTenderType(CommonConstants.POSLinkTenderType.CREDIT);
                // The caller's string is passed straight to the library parser. No check here
                // limits it to known types.
                payRequest.TransType = payRequest.ParseTransType(TransactionType);
                // The order id is sent as the ECR reference number. Void, refund and tip send the
                // same order id as ECRRefNum.
                payRequest.ECRRefNum = Convert.ToString(OrderId);
                paymentTransaction = new PosLink();
                // These settings are read fresh from the current course at call time. This differs
                // from PPCreds, which was captured when the singleton was built.
                paymentTransaction.CommSetting = POSLinkSetting();
                paymentTransaction.LogManageMent = GetLogSetting();
                paymentTransaction.PaymentRequest = payRequest;
                string _json = JsonConvert.SerializeObject(payRequest);
                ApplicationLogger.Info($"POSLink Payment Request :{_json}");
                // The returned Code describes only the exchange with the terminal. The terminal's
                // own approval is in PaymentResponse, which is inspected only when Code is OK.
                ptr = paymentTransaction.ProcessTrans();
                bool IsSuccess = false;
                if (ptr.Code == ProcessTransResultCode.OK)
                {
                    PaymentResponse paymentResponse = paymentTransaction.PaymentResponse;
                    // Success also needs a non-null ResultTxt. A "000000" response with null text
                    // falls into the next branch and is reported as a failure.
                    if (paymentResponse != null && paymentResponse.ResultTxt != null && paymentResponse.ResultCode == "000000")
                    {
                        displayMsg = "Payment Processed";
                        IsSuccess = true;
                    }
                    else if (paymentResponse != null)
                    {
                        displayMsg = "ResultCode :" + paymentResponse.ResultCode + " Result Msg:" + paymentResponse.ResultTxt;
                        IsSuccess = false;
                    }
                    else
                    {
                        // This branch is reached only when paymentResponse is null. The
                        // dereference throws, and the outer catch returns false without raising
                        // the response event.
                        displayMsg = "ResultCode :" + paymentResponse.ResultCode + " Result Msg:" + paymentResponse.ResultTxt;
                        IsSuccess = false;
                    }
                    // The response is logged after the branch, so the log line follows the message
                    // decision for both approvals and declines.
                    var posLinkResponseJson = JsonConvert.SerializeObject(paymentResponse);
                    ApplicationLogger.Info("POSLink Payment Processed Response :" + posLinkResponseJson);

                    if (POSLinkPaxPaymentsResponseEvent != null)
                    {
                        // The response event fires before DisplayMessage below, so subscribers get
                        // the PaymentResponse before the result text.
                        POSLinkPaxPaymentsResponseEvent.Invoke(paymentResponse, null);
                    }
                }
                else if (ptr.Code == ProcessTransResultCode.Timeout)
                {
                    // A timeout is reported with a fixed text and no library message. Subscribers
                    // receive a null response.
                    displayMsg = "Timeout";
                    ApplicationLogger.Error("POSLink transaction has been timeout.");
                    ApplicationLogger.Error("Order ID = " + OrderId.ToString());
                    if (POSLinkPaxPaymentsResponseEvent != null)
                    {
                        POSLinkPaxPaymentsResponseEvent.Invoke(null, null);
                    }
                    IsSuccess = false;
                }
                else
                {
                    // For transport codes other than OK and Timeout, the library's own message is
                    // shown unchanged.
                    displayMsg = ptr.Msg;
                    ApplicationLogger.Error("POSLink transaction : " + ptr.Msg);
                    if (POSLinkPaxPaymentsResponseEvent != null)
                    {
                        POSLinkPaxPaymentsResponseEvent.Invoke(null, null);
                    }
                    IsSuccess = false;
                }


                // This is the one display point for every path that does not throw. It shows
                // whichever text the branch above stored in displayMsg.
                DisplayMessage(displayMsg);
                ApplicationLogger.Info("POSLink transaction : " + displayMsg);
                #endregion Debit Payment
                return IsSuccess;
            }
            catch (Exception ee)
            {

                // On an exception the exception text is shown instead, and the response event is
                // not raised.
                DisplayMessage(ee.Message);
                ApplicationLogger.Error(ee);
                return false;
            }
        }

        /// <summary>
        /// Voids a prior transaction. The first attempt sends a plain VOID. Retries happen only on
        /// result code 100009, and allow up to 3 attempts in total. A retry sends VOIDSALE for
        /// "Charge" or VOIDRETURN for "Credit", compared case-insensitively, and adds a Force flag.
        /// Any other type on a retry leaves TransType unset.
        /// </summary>
        public paxResponsecustom VoidTransaction(string OrigRefNum, long OrderID, string AuthoCode,int attemptCount, string TransactionType)
        {
            try
            {
                // The attempt count decides the request type below. Any value of 1 or less sends a
                // plain VOID.
                ApplicationLogger.Info($"POSLink void attempt {attemptCount} |  Order ID : {OrderID},Reference number={OrigRefNum}, Auth Code={AuthoCode},  Transaction Type : {TransactionType}");


                PosLink paymentTransaction = new PosLink();
                ProcessTransResult ptr = new ProcessTransResult();
                PaymentRequest payRequest = new PaymentRequest();
                PaymentResponse paymentResponse = null;

                payRequest.TenderType = payRequest.ParseTenderType(CommonConstants.POSLinkTenderType.CREDIT);
                payRequest.OrigRefNum = OrigRefNum;
                payRequest.ECRRefNum = Convert.ToString(OrderID);
                payRequest.AuthCode = AuthoCode;
                // Example: a call with attemptCount 1 sends VOID. On 100009 it recurses with 2,
                // which sends VOIDSALE or VOIDRETURN with Force. A further 100009 leads to attempt
                // 3. If attempt 3 also gets 100009, the next index is 4, and the method stops
                // retrying.
                if (attemptCount > 1)
                {
                    if (TransactionType?.ToLower() == "Charge".ToLower())
                        payRequest.TransType = payRequest.ParseTransType(CommonConstants.POSLinkTransType.VOIDSALE);
                    else if(TransactionType?.ToLower() ==  "Credit".ToLower())
                        payRequest.TransType = payRequest.ParseTransType(CommonConstants.POSLinkTransType.VOIDRETURN);
                    // The Force flag is added on every retry, even when TransactionType matched
                    // neither Charge nor Credit and no type was set.
                    payRequest.ExtData = "<Force>T</Force>";

                }
                else
                {
                    payRequest.TransType = payRequest.ParseTransType(CommonConstants.POSLinkTransType.VOID);
                }
                paymentTransaction = new PosLink();
                paymentTransaction.CommSetting = POSLinkSetting();
                paymentTransaction.LogManageMent = GetLogSetting();
                paymentTransaction.PaymentRequest = payRequest;
                string _json = JsonConvert.SerializeObject(payRequest);
                ApplicationLogger.Info("POSLink Void Request :" + _json);
                ptr = paymentTransaction.ProcessTrans();

                // The wrapper returns the transport result, the terminal response and the display
                // text together. Callers can then read the raw codes as well as IsSuccess.
                paxResponsecustom paxResponse = new paxResponsecustom();
                paxResponse.posLink = ptr;
                paxResponse.IsSuccess = false;
                // Success means result code "000000" or "100021"; both are treated as processed.
                // Code "100003" and all other outcomes return IsSuccess false.
                if (ptr.Code == ProcessTransResultCode.OK)
                {
                    paymentResponse = paymentTransaction.PaymentResponse;
                    // The terminal response is stored before any check, so callers also get it for
                    // declined or unrecognised result codes.
                    paxResponse.paymentResponse = paymentTransaction.PaymentResponse;
                    if (paymentResponse != null && paymentResponse.ResultTxt != null && paymentResponse.ResultCode == "000000")
                    {
                        displayMsg = "Payment Processed";
                        paxResponse.IsSuccess = true;
                    }
                    else if (paymentResponse != null && paymentResponse.ResultCode == "100021")
                    {
                        displayMsg = "Payment Processed";
                        paxResponse.IsSuccess = true;
                    }
                    else if (paymentResponse != null && paymentResponse.ResultCode == "100003")
                    {
                        // IsSuccess stays false here. Only the message differs from the generic
                        // failure text.
                        displayMsg = "Transaction must have been closed";
                    }
                    else if (paymentResponse != null && paymentResponse.ResultCode == "100009")
                    {
                        ApplicationLogger.Info("RECEIVE ERROR while appliying VOID");
                        ApplicationLogger.Info("_poslink Void Response :");
                        ApplicationLogger.Info(JsonConvert.SerializeObject(paymentTransaction.PaymentResponse));
                        try
                        {
                            int nextAttemptIndex = attemptCount + 1;
                            // A caller that starts with attemptCount 3 or more gets no retry at
                            // all on 100009.
                            if (nextAttemptIndex <= 3)
                            {
                                ApplicationLogger.Info("Reattempting void");
                                // The retry's result is returned directly, so only the last
                                // attempt is shown and logged.
                                return VoidTransaction(OrigRefNum, OrderID, AuthoCode, nextAttemptIndex, TransactionType);
                            }
                            else
                            {
                                ApplicationLogger.Info("Attempt Limit reached. Aborting.");
                                // Example: after the third 100009 the message reads "ResultCode
                                // :100009 Result Msg:" followed by the terminal's text.
                                displayMsg = "ResultCode :" + paymentResponse.ResultCode + " Result Msg:" + paymentResponse.ResultTxt;
                            }
                        }
                        catch (Exception ex)
                        {

                            ApplicationLogger.Error(ex);
                        }

                    }
                    else
                    {
                        // This dereferences paymentResponse. If it is null, the outer catch
                        // returns null instead of a response object.
                        displayMsg = "ResultCode :" + paymentResponse.ResultCode + " Result Msg:" + paymentResponse.ResultTxt;
                    }
                }
                else
                {
                    try
                    {
                        // Code is an enum, so ToString gives its member name rather than a number,
                        // for example "Timeout".
                        displayMsg = "ResultCode :" + ptr.Code.ToString() + " Result Msg:" + ptr.Msg;

                    }
                    catch (Exception ex)
                    {
                    }
                }
                // After a retry this code runs only inside the final recursive call. Earlier
                // attempts return that call's object without showing anything.
                DisplayMessage(displayMsg);
                // Each path that reaches here stored a value in displayMsg, either earlier in this
                // call or in a prior call.
                paxResponse.Message = displayMsg.ToString();
                var posLinkResponseJson = JsonConvert.SerializeObject(paxResponse);
                ApplicationLogger.Info("Void POSLink Response :" + posLinkResponseJson);
                return paxResponse;
            }
            catch (Exception ee)
            {

                DisplayMessage(ee.Message);
                // The exception text is shown and logged before null is returned.
                ApplicationLogger.Error(ee);
                // Callers must handle null, which is returned on any exception, separately from a
                // failed response.
                return null;
            }
        }


        /// <summary>
        /// Refunds the given amount against the original reference. IsSuccess starts as true and is
        /// cleared on each failure path, so only code "000000" with non-null text stays true.
        /// </summary>
        public paxResponsecustom RefundTransaction(decimal AmountCharged, string OrigRefNum, long OrderID)
        {
            try
            {
                #region Refund Transaction

                // The reference number of the original transaction is logged with the amount, so a
                // refund can be matched to its sale in the log.
                ApplicationLogger.Info("POSLink Attempt RefundTransaction : Order ID=" + OrderID.ToString() + ",Amount=" + AmountCharged.ToString() + ",Reference number=" + OrigRefNum);
                PosLink paymentTransaction = new PosLink();
                ProcessTransResult ptr = new ProcessTransResult();
                PaymentRequest payRequest = new PaymentRequest();
                PaymentResponse paymentResponse = null;
                payRequest.TenderType = payRequest.ParseTenderType(CommonConstants.POSLinkTenderType.CREDIT);
                // A refund sends RETURN with the original reference. Unlike void and tip, it sends
                // no AuthCode.
                payRequest.TransType = payRequest.ParseTransType(CommonConstants.POSLinkTransType.RETURN);
                payRequest.OrigRefNum = OrigRefNum;
                payRequest.ECRRefNum = Convert.ToString(OrderID);
                // Same cents conversion as a sale. For example, 20.50 becomes 2050.0 and is
                // formatted as "2050".
                payRequest.Amount = (AmountCharged * 100).ToString("F0");
                paymentTransaction = new PosLink();
                paymentTransaction.CommSetting = POSLinkSetting();
                paymentTransaction.LogManageMent = GetLogSetting();
                paymentTransaction.PaymentRequest = payRequest;
                string _json = JsonConvert.SerializeObject(payRequest);
                ApplicationLogger.Info($"POSLink Payment Refund :{_json}");
                ptr = paymentTransaction.ProcessTrans();
                paxResponsecustom paxResponse = new paxResponsecustom();
                // Starting at true means each failure branch below must clear the flag itself. The
                // OK-and-"000000" branch leaves it set.
                paxResponse.IsSuccess = true;
                paxResponse.posLink = ptr;
                if (ptr.Code == ProcessTransResultCode.OK)
                {
                    // Kept on the wrapper for the caller, even when the result code is a decline.
                    paxResponse.paymentResponse = paymentTransaction.PaymentResponse;
                    paymentResponse = paymentTransaction.PaymentResponse;
                    if (paymentResponse != null && paymentResponse.ResultTxt != null && paymentResponse.ResultCode == "000000")
                    {
                        displayMsg = "Payment Processed";
                    }

                    else if (paymentResponse != null)
                    {
                        // Any non-"000000" code, or "000000" with null text, lands here. Refunds
                        // have no retry or special handling for 100003 or 100009.
                        displayMsg = "ResultCode :" + paymentResponse.ResultCode + "" + " Result Msg:" + paymentResponse.ResultTxt + "";
                        paxResponse.IsSuccess = false;
                    }
                    else
                    {
                        // Reached only when paymentResponse is null. This throws, and the method
                        // returns null.
                        displayMsg = "ResultCode :" + paymentResponse.ResultCode + "" + " Result Msg:" + paymentResponse.ResultTxt + "";
                        paxResponse.IsSuccess = false;
                    }

                }
                else
                {
                    try
                    {
                        // For a transport failure the message carries the enum name and the
                        // library text. No terminal response is attached.
                        displayMsg = "ResultCode :" + ptr.Code.ToString() + "" + " Result Msg:" + ptr.Msg + "";
                        paxResponse.IsSuccess = false;

                    }
                    catch (Exception ex)
                    {
                    }
                }
                // Refunds show their result only through the message event.
                // POSLinkPaxPaymentsResponseEvent is not raised.
                DisplayMessage(displayMsg);
                paxResponse.Message = displayMsg.ToString();
                var posLinkResponseJson = JsonConvert.SerializeObject(paxResponse);
                ApplicationLogger.Info("Refund POSLink Response :" + posLinkResponseJson);
                #endregion Refund Transaction
                return paxResponse;
            }
            catch (Exception ee)
            {

                DisplayMessage(ee.Message);
                ApplicationLogger.Error(ee);
                return null;
            }
        }
        /// <summary>
        /// Adjusts a prior sale by the tip amount in cents. The amount uses the same ×100 "F0"
        /// rounding as sales. On code 100009 it retries like a void, up to 3 attempts, but without
        /// a Force flag.
        /// </summary>
        public paxResponsecustom AddTip(decimal TipAmount, string OrigRefNum, long OrderID, string AuthoCode,int attemptCount)
        {
            try
            {
                #region Tip
                // The attempt number is logged first, so each recursive retry leaves its own log
                // line.
                ApplicationLogger.Info("POSLink AddTip Attempt " + attemptCount.ToString() + " |  Order ID : " + OrderID.ToString() + ",Amount=" + TipAmount.ToString() + ",Reference number=" + OrigRefNum + ", Auth Code=" + AuthoCode);

                PosLink paymentTransaction = new PosLink();
                ProcessTransResult ptr = new ProcessTransResult();
                PaymentRequest payRequest = new PaymentRequest();
                PaymentResponse paymentResponse = null;
                // The tip amount goes in the Amount field of an ADJUST request. Example: 3.00 is
                // sent as "300".
                payRequest.Amount = (TipAmount * 100).ToString("F0");
                payRequest.TenderType = payRequest.ParseTenderType(CommonConstants.POSLinkTenderType.CREDIT);
                payRequest.TransType = payRequest.ParseTransType(CommonConstants.POSLinkTransType.ADJUST);
                payRequest.OrigRefNum = OrigRefNum;
                payRequest.ECRRefNum = Convert.ToString(OrderID);
                // The original AuthCode and reference number are sent so the terminal can find the
                // sale to adjust.
                payRequest.AuthCode = AuthoCode;
                paymentTransaction = new PosLink();
                paymentTransaction.CommSetting = POSLinkSetting();
                paymentTransaction.LogManageMent = GetLogSetting();
                paymentTransaction.PaymentRequest = payRequest;
                string _json = JsonConvert.SerializeObject(payRequest);
                ApplicationLogger.Info($"POSLink Tip Request :{_json}");
                ptr = paymentTransaction.ProcessTrans();

                paxResponsecustom paxResponse = new paxResponsecustom();
                paxResponse.posLink = ptr;
                paxResponse.IsSuccess = false;
                if (ptr.Code == ProcessTransResultCode.OK)
                {
                    paymentResponse = paymentTransaction.PaymentResponse;
                    paxResponse.paymentResponse = paymentTransaction.PaymentResponse;
                    if (paymentResponse != null && paymentResponse.ResultTxt != null && paymentResponse.ResultCode == "000000")
                    {
                        paxResponse.IsSuccess = true;
                        displayMsg = "Payment Processed";
                    }
                    else if (paymentResponse != null && paymentResponse.ResultCode == "100003")
                    {
                        // Code 100003 is reported as an invalid reference and is not retried.
                        displayMsg = "Reference number is invalid, transaction must have been closed or voided, prior to adjusting.";
                    }
                    else if (paymentResponse != null && paymentResponse.ResultCode == "100009")
                    {
                        ApplicationLogger.Info("RECEIVE ERROR while appliying TIP");
                        ApplicationLogger.Info("_poslink PaymentResponse Response :");
                        ApplicationLogger.Info(JsonConvert.SerializeObject(paymentTransaction.PaymentResponse));
                        try
                        {
                            int nextAttemptIndex = attemptCount + 1;
                            if (nextAttemptIndex <= 3)
                            {
                                ApplicationLogger.Info("Reattempting Tip Add");
                                // The retry resends the same ADJUST with identical data and
                                // returns its result. Only the attempt number changes.
                                return AddTip(TipAmount, OrigRefNum, OrderID, AuthoCode, nextAttemptIndex);
                            }
                            else
                            {
                                ApplicationLogger.Info("Attempt Limit reached. Aborting.");
                                // Reached only after attempt 3 gets 100009. The result stays a
                                // failure and carries the terminal's code and text.
                                displayMsg = "ResultCode :" + paymentResponse.ResultCode + "" + " Result Msg:" + paymentResponse.ResultTxt + "";
                            }
                        }
                        catch (Exception ex)
                        {

                            ApplicationLogger.Error(ex);
                        }
                    }
                    else
                    {
                        // Like the void method, this branch is also taken when paymentResponse is
                        // null. The dereference then throws, and the outer catch returns null.
                        displayMsg = "ResultCode :" + paymentResponse.ResultCode + "" + " Result Msg:" + paymentResponse.ResultTxt + "";
                    }
                }
                else
                {
                    try
                    {
                        // The transport outcome and library message are reported. IsSuccess stays
                        // false from its initial value.
                        displayMsg = "ResultCode :" + ptr.Code.ToString() + "" + " Result Msg:" + ptr.Msg + "";
                    }
                    catch (Exception ex)
                    {
                    }
                }
                DisplayMessage(displayMsg);
                paxResponse.Message = displayMsg.ToString();
                var posLinkResponseJson = JsonConvert.SerializeObject(paxResponse);
                ApplicationLogger.Info("POSLink Response :" + posLinkResponseJson);
                #endregion Tip
                // Tips, like voids, report only through the returned object and the message event.
                return paxResponse;
            }
            catch (Exception ee)
            {

                DisplayMessage(ee.Message);
                ApplicationLogger.Error(ee);
                return null;
            }
        }
        /// <summary>
        /// The "Processing Payment..." message is raised on a separate thread, so it can reach
        /// subscribers after, or alongside, the result message from ProcessPayment. The result of
        /// ProcessPayment is discarded here.
        /// </summary>
        public void POSLinkPaxPaymentsStartPayment(decimal AmountCharged, long OrderId,string TransactionType)
        {
            try
            {
                ApplicationLogger.Info("Actual POSLink payment process has been started.");
                // The thread runs only the message, and it is not joined. Subscribers may
                // therefore be invoked from a non-UI thread.
                System.Threading.Thread t = new System.Threading.Thread(() => { DisplayMessage("Processing Payment..."); });

                t.Start();
                // The payment runs on the calling thread, which waits until ProcessPayment
                // returns.
                ProcessPayment(AmountCharged, OrderId, TransactionType);
            }
            catch (Exception ee)
            {

                DisplayMessage(ee.Message);
                ApplicationLogger.Error(ee);
            }
        }

        /// <summary>
        /// This lazy initialisation has no locking. Concurrent first access can create two
        /// instances, each reading the account config in its own constructor.
        /// </summary>
        public static POSLinkPaxPaymentsHandler instance
        {
            get
            {
                if (_instance == null)
                    _instance = new POSLinkPaxPaymentsHandler();

                // Every later read returns the same object, so PPCreds stays as first loaded.
                return _instance;
            }
        }

 

        #endregion Methods
        #region Methods

        /// <summary>
        /// Uses the account with the highest Id and returns it only if UseSwipe is set. Otherwise
        /// it returns null, as it does when there are no accounts.
        /// </summary>
        public POSLinkAccounts GetPOSLinkPaxPaymentsAccountDetail()
        {
            // The same course and account checks as POSLinkSetting. Both methods therefore pick
            // the same account when one exists.
            if (ApplicationData.Instance.SelectedCourse != null && ApplicationData.Instance.SelectedCourse.POSLinkPaymentAccounts != null && ApplicationData.Instance.SelectedCourse.POSLinkPaymentAccounts.Count > 0)
            {
                POSLinkAccounts firstPayCredentials = ApplicationData.Instance.SelectedCourse.POSLinkPaymentAccounts.OrderByDescending(x => x.Id).FirstOrDefault();

                // The account is returned only when UseSwipe is set. The other settings do not
                // affect this choice.
                if (firstPayCredentials.UseSwipe)
                    return firstPayCredentials;
                else
                    return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Detaches all subscribers from both static events. The singleton and its PPCreds are left
        /// as they are.
        /// </summary>
        public static void ClearAllDelegatesOfTheEventHandler()
        {
            ClearAllDelegatesOfPOSLinkPaxPaymentsResponseEvent();
            // After both calls, raising either event does nothing until new handlers subscribe.
            ClearAllDelegatesOfMessageFromPOSLinkPaxPaymentsEvent();
            return;
        }
        public static void ClearAllDelegatesOfPOSLinkPaxPaymentsResponseEvent()
        {
            ApplicationLogger.Info($"POSLink Attempt ClearAllDelegatesOfPOSLinkPaxPaymentsResponseEvent.");
            if (POSLinkPaxPaymentsResponseEvent != null)
            {
                // GetInvocationList returns a copy, so removing each delegate while looping is
                // allowed. Afterwards the event is null.
                foreach (var del in POSLinkPaxPaymentsResponseEvent.GetInvocationList())
                {
                    POSLinkPaxPaymentsResponseEvent -= (EventHandler)del;
                }
            }
        }
        public static void ClearAllDelegatesOfMessageFromPOSLinkPaxPaymentsEvent()
        {
            // Each subscriber is removed one by one, in the same way as for the response event
            // above.
            ApplicationLogger.Info($"POSLink Attempt ClearAllDelegatesOfMessageFromPOSLinkPaxPaymentsEvent.");
            if (MessageFromPOSLinkPaxPaymentsEvent != null)
            {
                foreach (var del in MessageFromPOSLinkPaxPaymentsEvent.GetInvocationList())
                {
                    MessageFromPOSLinkPaxPaymentsEvent -= (EventHandler)del;
                }
            }
        }
        #endregion Methods
    }
}
