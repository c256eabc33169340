/*
 * Runs card-present payments through a SOAP POS service: a status check, then one transaction.
 * Progress text and the raw result are sent to static event handlers. Both service calls take
 * credentials from the newest payment account of the selected course, and only when that account
 * has swipe enabled. SoundPaymentsStartPayment chains CheckConnection and ProcessPayment. Screens
 * listen on the two static events and can drop every subscriber at once through the clear methods.
 * One shared object is reached through the instance property.
 */
using MTSCRANET;
using MTLIB;
using PusherClient;
using System;
using System.Globalization;
using System.Linq;
using POSApp.ApplicationModules.Logging;
using POSApp.Data.DataModels.Settings;
using POSApp.IxdaVan;
using POSApp.Common;
namespace POSApp.Handler
{
    public class SoundPaymentsHandler
    {
        public bool FirstPayCredetialStatus { get; set; }
        /// <summary>
        /// One client is created with the shared instance and reused for every status check and
        /// transaction.
        /// </summary>
        POSApp.IxdaVan.PosServiceSoapClient SPClient = new POSApp.IxdaVan.PosServiceSoapClient();
        private static SoundPaymentsHandler _instance;

        /// <summary>
        /// Static, so subscribers stay attached across payments until a clear method removes them;
        /// DisplayMessage passes its text as the sender with null arguments.
        /// </summary>
        public static EventHandler MessageFromSoundPaymentsEvent;
        public static EventHandler SoundPaymentsResponseEvent;

        /// <summary>
        /// Holds the last status text produced by CheckConnection or ProcessPayment before it is
        /// logged and displayed.
        /// </summary>
        private string displayMsg = "";
        private SoundPaymentsHandler()
        {

        }
        long amountCharged { get; set; }
        protected bool InTransaction { get; set; }


        public void DisplayMessage(string displayMsg)
        {
            if (MessageFromSoundPaymentsEvent != null)
            {
                MessageFromSoundPaymentsEvent(displayMsg, null);
            }
        }


        /// <summary>
        /// Returns true only when ResultCode equals the OK code and ResultMsg is the Success or the
        /// OK text; any other pair is shown as a "ResultCode : ... Result Msg: ..." line. When no
        /// qualifying account exists, reading the credentials from null throws; that exception,
        /// like any other here, is logged, shown and turned into false.
        /// </summary>
        public bool CheckConnection()
        {
            try
            {

                ApplicationLogger.Debug("Checking Device ...");
                DisplayMessage("Checking Device ...");
                SoundPaymentAccounts soundPaymentAccounts = GetSoundPaymentsAccountForCardPresentTransaction();
                var status = SPClient.StatusCheck(soundPaymentAccounts.POSUsername, soundPaymentAccounts.POSPassword, soundPaymentAccounts.POSId, soundPaymentAccounts.SerialNo, "");

                ApplicationLogger.Debug("Status ResultCode" + status.ResultCode);
                ApplicationLogger.Debug("Status ResultMsg" + status.ResultMsg);
                ApplicationLogger.Debug("Status ExtData" + status.ExtData);


                bool DeviceStatus = false;

                if (status.ResultCode == CommonConstants.SPResultCode.OK)
                {
                    if (status.ResultMsg == CommonConstants.SPResultMsg.Success || status.ResultMsg == CommonConstants.SPResultMsg.OK)
                    {
                        displayMsg = "Device is online";
                        DeviceStatus = true;
                    }
                    else
                    {
                        displayMsg = "ResultCode :" + status.ResultCode + " Result Msg:" + status.ResultMsg;
                        DeviceStatus = false;
                    }
                }
                else
                {
                    displayMsg = "ResultCode :" + status.ResultCode + " Result Msg:" + status.ResultMsg;
                    DeviceStatus = false;
                }

                ApplicationLogger.Debug(displayMsg);
                DisplayMessage(displayMsg);
                return DeviceStatus;
            }
            catch (Exception e)
            {
                ApplicationLogger.Error(e.Message);
                DisplayMessage(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Applies the same success rule as CheckConnection. The raw service result goes to
        /// SoundPaymentsResponseEvent as the sender, or null if the call failed before that point.
        /// </summary>
        public bool ProcessPayment(decimal AmountCharged, long OrderId, string TransactionType)
        {
            // Keeps listeners from hearing about one payment twice: if a handler or the later
            // message display throws after the result was raised, the catch does not raise a
            // second, null result.
            bool responseRaised = false;
            try
            {
                
                ApplicationLogger.Debug("Process Payment");
                ApplicationLogger.Debug("Amount : " + AmountCharged.ToString() + " | OrderId : " + OrderId.ToString() + " | TransactionType : " + TransactionType);
                SoundPaymentAccounts soundPaymentAccounts = GetSoundPaymentsAccountForCardPresentTransaction();

                // The amount is sent in the invariant culture's decimal format, for example 12.50
                // becomes "12.50". OrderId is sent as the reference.
                var result = SPClient.SimpleTransact(soundPaymentAccounts.POSUsername, soundPaymentAccounts.POSPassword, soundPaymentAccounts.POSId, soundPaymentAccounts.SerialNo, "", "300", "Credit", TransactionType, AmountCharged.ToString(CultureInfo.InvariantCulture), "", "", "", "", OrderId.ToString(), "", "T", "", "", "");

                ApplicationLogger.Debug("Status ResultCode" + result.ResultCode);
                ApplicationLogger.Debug("Status ResultMsg" + result.ResultMsg);
                ApplicationLogger.Debug("Status ExtData" + result.ExtData);

                bool DeviceStatus = false;

                if (result.ResultCode == CommonConstants.SPResultCode.OK)
                {
                    if (result.ResultMsg == CommonConstants.SPResultMsg.Success || result.ResultMsg == CommonConstants.SPResultMsg.OK)
                    {
                        displayMsg = "Payment Processed";
                        DeviceStatus = true;
                    }
                    else
                    {
                        displayMsg = "ResultCode :" + result.ResultCode + " Result Msg:" + result.ResultMsg;
                        DeviceStatus = false;
                    }
                }
                else
                {
                    displayMsg = "ResultCode :" + result.ResultCode + " Result Msg:" + result.ResultMsg;
                    DeviceStatus = false;
                }

                if (SoundPaymentsResponseEvent != null)
                {
                    responseRaised = true;
                    SoundPaymentsResponseEvent(result, null);
                }
                DisplayMessage(displayMsg);
                return DeviceStatus;
            }
            catch (Exception e)
            {
                ApplicationLogger.Error(e.Message);
                DisplayMessage(e.Message);
                if (!responseRaised && SoundPaymentsResponseEvent != null)
                {
                    SoundPaymentsResponseEvent(null, null);
                }
                return false;
            }
        }

        /// <summary>
        /// A failed status check raises SoundPaymentsResponseEvent with null, so a waiting screen
        /// learns that the payment never started. After a successful check, ProcessPayment raises
        /// the event itself.
        /// </summary>
        public void SoundPaymentsStartPayment(decimal AmountCharged, long OrderId, string TransactionType)
        {
            try
            {
                if (CheckConnection())
                {
                    ApplicationLogger.Debug("Device Connected...");
                    DisplayMessage("Device Connected ...");
                    DisplayMessage("Processing Payment...");
                    if (ProcessPayment(AmountCharged, OrderId, TransactionType))
                    {

                    }
                }
                else
                {
                    if (SoundPaymentsResponseEvent != null)
                    {
                        SoundPaymentsResponseEvent(null, null);
                    }
                }
            }
            catch (Exception e)
            {
                DisplayMessage(e.Message);
            }
        }
        /// <summary>
        /// Created on first read and then kept for the rest of the process.
        /// </summary>
        public static SoundPaymentsHandler instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SoundPaymentsHandler();
                }
                return _instance;
            }
        }



        /// <summary>
        /// Only the account with the highest Id is considered. For example, with Id 3 (swipe off)
        /// and Id 2 (swipe on) the result is null, because Id 2 is never looked at. Null is also
        /// returned when no course is selected or the course has no accounts.
        /// </summary>
        public static SoundPaymentAccounts GetSoundPaymentsAccountForCardPresentTransaction()
        {

            if (ApplicationData.Instance.SelectedCourse != null && ApplicationData.Instance.SelectedCourse.SoundPaymentAccounts != null && ApplicationData.Instance.SelectedCourse.SoundPaymentAccounts.Count > 0)
            {
                SoundPaymentAccounts soundPaymentsaccounts = ApplicationData.Instance.SelectedCourse.SoundPaymentAccounts.OrderByDescending(x => x.Id).FirstOrDefault();
                if (soundPaymentsaccounts.UseSwipe)
                {
                    return soundPaymentsaccounts;
                }
            }

            return null;
        }

        /// <summary>
        /// True exactly when the lookup above returns a swipe-enabled newest account.
        /// </summary>
        public static bool HasSoundPaymentsAccountForCardPresentTransaction()
        {
            bool hasSoundPaymentsAccountForCardPresentTransaction = false;
            if (GetSoundPaymentsAccountForCardPresentTransaction() != null)
            {
                hasSoundPaymentsAccountForCardPresentTransaction = true;
            }
            return hasSoundPaymentsAccountForCardPresentTransaction;
        }


        /// <summary>
        /// Listeners attached before this call receive nothing afterwards; a screen must subscribe
        /// again to hear later payments.
        /// </summary>
        public static void ClearAllDelegatesOfTheEventHandler()
        {
            ClearAllDelegatesOfSoundPaymentsResponseEvent();
            ClearAllDelegatesOfMessageFromSoundPaymentsEvent();
        }

        public static void ClearAllDelegatesOfSoundPaymentsResponseEvent()
        {
            if (SoundPaymentsResponseEvent != null)
            {
                // GetInvocationList returns a copy, so removing entries while looping over it is
                // allowed; once the last one is removed the field is null.
                foreach (Delegate del in SoundPaymentsResponseEvent.GetInvocationList())
                {
                    SoundPaymentsResponseEvent -= (EventHandler)del;
                }
            }
        }

        public static void ClearAllDelegatesOfMessageFromSoundPaymentsEvent()
        {
            if (MessageFromSoundPaymentsEvent != null)
            {
                foreach (Delegate del in MessageFromSoundPaymentsEvent.GetInvocationList())
                {
                    MessageFromSoundPaymentsEvent -= (EventHandler)del;
                }
            }
        }
    }
}
