/*
 * Checks a payment's status over REST and reads card swipes from a USB reader, passing the track
 * data to a subscriber. FirstPayPaymentProcessor sends a secure GET for one payment id, waits up
 * to 45 seconds, and reads a status from the returned record, keeping "unverified" otherwise.
 * MTSCRAHandler must be started with InitiateCardSwipe: that hooks the reader callbacks and
 * requests a USB device list, OnDeviceList opens the first device, and OnDataReceived turns each
 * swipe into a SwipeCardData and raises CardSwipeDetectedEventHandler. CloseCardSwipe unhooks the
 * callbacks and closes the device. SwipeCardData's checks report whether the track text splits
 * into the expected caret-separated fields.
 */
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.ViewModels;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Input;
using Color = System.Windows.Media.Color;
using Key = System.Windows.Input.Key;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;
namespace POSApp.Handler

{
    public class FirstPayPaymentProcessor : IPaymentProcessor
    {
        public async Task<string> VerifyPaymentStatusAsync(long paymentId)
        {
            // Returned unchanged on a timeout, a null response or record, or any exception.
            string status = "unverified";
            try
            {
                var request = POSApp.Data.Repository.Utility.CreateSecureRequest(RestConfig.VerifyPaymentStatus + "/" + paymentId.ToString(), Method.GET, null);

                // The same id goes into both the URL path and a query parameter named
                // paymentmethodid.
                request.AddParameter("paymentmethodid", paymentId);
                var getStatusResponse = POSApp.Data.Repository.Utility.SendRequestAsync<ObjectResponseBody>(request);
                // Task.Wait blocks the calling thread for up to 45 seconds; if the task is not
                // done by then, no result is read.
                if (getStatusResponse.Wait(45000))
                {
                    ObjectResponseBody dataResponse = getStatusResponse.Result;
                    if (dataResponse?.Record != null)
                    {
                        // If Record is not a JObject, tResponse is null and the next line throws;
                        // the catch then leaves status as "unverified".
                        var tResponse = dataResponse.Record as Newtonsoft.Json.Linq.JObject;
                        status = (tResponse.ToObject<PaymentStatus>()).Status;
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return status;
        }
    }

     public class MTSCRAHandler
    {
        #region delegates
        /// <summary>
        /// On a swipe the sender is the SwipeCardData itself, not the handler instance.
        /// </summary>
        public delegate void CardSwipeEventHandler(Object sender,SwipeEventHandlerArguments e);
        #endregion

        #region fields
        private MTSCRANET.MTSCRA mTSCRA;
        private MTLIB.MTDeviceInformation mTDevice;
        private SwipeCardData swipeCardData;

        /// <summary>
        /// Static, so it is shared by all handler instances; the message text is passed as the
        /// sender and the event args as null.
        /// </summary>
        public static EventHandler MessageFromCardSwipe;
        public CardSwipeEventHandler CardSwipeDetectedEventHandler;
        #endregion

        #region properties
        /// <summary>
        /// Set once per InitiateCardSwipe and copied into every swipe's event args until the next
        /// call.
        /// </summary>
        bool printReceipt { get; set; }
        #endregion 
        #region methods

        public void InitiateCardSwipe(bool receiptRequired)
        {
            // The callbacks are attached before requestDeviceList, so the device list is delivered
            // to OnDeviceList.
            this.mTSCRA = new MTSCRANET.MTSCRA();
            this.mTSCRA.OnDeviceList += new MTSCRANET.MTSCRA.DeviceListHandler(OnDeviceList);
            this.mTSCRA.OnDataReceived += new MTSCRANET.MTSCRA.DataReceivedHandler(OnDataReceived);
            this.mTSCRA.setConnectionType(MTLIB.MTConnectionType.USB);
            this.mTSCRA.requestDeviceList(MTLIB.MTConnectionType.USB);
            this.printReceipt = receiptRequired;
        }
        public void CloseCardSwipe()
        {
            if(this.mTSCRA != null)
            {
                // Removing with new delegate instances works because delegates compare equal by
                // target and method. If InitiateCardSwipe was never called, this whole block is
                // skipped.
                this.mTSCRA.OnDeviceList -= new MTSCRANET.MTSCRA.DeviceListHandler(OnDeviceList);
                this.mTSCRA.OnDataReceived -= new MTSCRANET.MTSCRA.DataReceivedHandler(OnDataReceived);
                this.mTSCRA.closeDevice();
            }
        }
        private void OnDeviceList(object sender, MTLIB.MTConnectionType connectionType, List<MTLIB.MTDeviceInformation> deviceList)
        {
            // An empty list opens no device, so no swipes arrive. When several readers are listed,
            // only the first is used.
            if (deviceList.Count > 0)
            {
                this.mTDevice = deviceList[0];
                this.mTSCRA.setAddress(mTDevice.Address);
                this.mTSCRA.openDevice();
            }
        }
        /// <summary>
        /// Runs on each swipe. A masked track 1 that parses is tried first, and raw track data is
        /// tried next. Both paths pass the receipt flag.
        /// </summary>
        private void OnDataReceived(object sender, MTLIB.IMTCardData cardData)
        {
            SwipeCardData swipeCardData = new SwipeCardData();
            swipeCardData.Track1 = cardData.getTrack1();
            swipeCardData.Track2 = cardData.getTrack2();
            swipeCardData.Track3 = cardData.getTrack3();
            swipeCardData.Track1Masked = cardData.getTrack1Masked();
            swipeCardData.Track2Masked = cardData.getTrack2Masked();
            swipeCardData.Track3Masked = cardData.getTrack3Masked();
            // Kept in the field, so the last swipe stays available after the event.
            this.swipeCardData = swipeCardData;

            // The masked track is tried first because its check needs the full caret layout,
            // including the expiry field.
            if (swipeCardData.IsHIDSwipeUsableMasked())
            {
                if(this.CardSwipeDetectedEventHandler != null)
                {
                    this.CardSwipeDetectedEventHandler.Invoke(this.swipeCardData, new SwipeEventHandlerArguments(printReceipt));
                }
            }
            else if ((this.swipeCardData.Track1 != null && this.swipeCardData.Track1.Length > 0) || (this.swipeCardData.Track2 != null && this.swipeCardData.Track2.Length > 0))
            {
                if (this.CardSwipeDetectedEventHandler != null)
                {
                    SwipeEventHandlerArguments e = new SwipeEventHandlerArguments(printReceipt);
                    this.CardSwipeDetectedEventHandler.Invoke(this.swipeCardData, e);
                }
            }
            else
            {
                try
                {
                    // With no subscriber the static event is null and Invoke throws; that
                    // exception, or one thrown by a subscriber, leads to the dialog below.
                    MessageFromCardSwipe.Invoke("Unknown format of swipe string",null);

                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show("Unable to get swipe data. Please try Again","Fenvoria",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
            }
        }
        #endregion
    }
 
    /// <summary>
    /// Holds the raw and masked text of the three tracks. The two checks parse but do not keep the
    /// name, expiry and card number.
    /// </summary>
    public class SwipeCardData
    {
        public string Track1 { get; set; }
        public string Track2 { get; set; }
        public string Track3 { get; set; }
        public string Track1Masked { get; set; }
        public string Track2Masked { get; set; }
        public string Track3Masked { get; set; }

        public bool IsHIDSwipeUsable()
        {
            try
            {
                // Only "" is rejected here; a null track gets past this test, throws at IndexOf,
                // and the catch returns false.
                if (Track1 != "" && Track2 != "")
                {
                    // parse name
                    if (Track1.IndexOf('^') == -1) { return false; }
                    string[] dataSplit = Track1.Split('^');
                    // The slash is removed, not turned into a space, and the empty TrimEnd array
                    // trims whitespace. "SMITH/ANN MRS" becomes "SMITHANN MRS", so name has two
                    // parts, fName "SMITHANN" and title "MRS".
                    string[] name = dataSplit[1].Replace("/", "").TrimEnd(new char[] { }).Split(' ');
                    string fName, lName, title;

                    if (name.Count() > 2)
                    {
                        fName = name[0] + " " + name[1];
                        title = name[2];
                    }
                    else if (name.Count() == 2)
                    {
                        fName = name[0];
                        title = name[1];
                    }
                    else
                    {
                        fName = name[0];
                    }

                    // parse card exp
                    if (dataSplit.Length > 2 && !string.IsNullOrEmpty(dataSplit[2]) && dataSplit[2].Length >= 4)
                    {
                        string expMonth = dataSplit[2].Substring(0, 2).TrimStart(new char[] { });
                        string expYear = dataSplit[2].Substring(2, 2);
                    }

                    // parse card number
                    string cardNumber = (Track2.Split('=')[0]).TrimStart(new char[] { }).Replace(";", "");
                    // True means only that parsing did not throw.
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (ApplicationException appEx)
            {
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        public bool IsHIDSwipeUsableMasked()
        {
            try
            {
                // A null Track1Masked passes this test, then throws at IndexOf and returns false.
                if (this.Track1Masked != "")
                {
                    // parse name
                    if (Track1Masked.IndexOf('^') == -1) { return false; }
                    string[] dataSplit = Track1Masked.Split('^');
                    string[] name = dataSplit[1].Replace("/", "").TrimEnd(new char[] { }).Split(' ');
                    string fName, lName, title;

                    if (name.Count() > 2)
                    {
                        fName = name[0] + " " + name[1];
                        title = name[2];
                    }
                    else if (name.Count() == 2)
                    {
                        fName = name[0];
                        title = name[1];
                    }
                    else
                    {
                        fName = name[0];
                    }

                    // parse card exp
                    string expMonth = dataSplit[2].Substring(0, 2);
                    string expYear = dataSplit[2].Substring(2, 2);

                    // parse card number
                    string cardNumber = (dataSplit[0]).TrimStart(new char[] { }).Replace("%B", "");
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (ApplicationException appEx)
            {
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
    /// <summary>
    /// Carries only the receipt flag from InitiateCardSwipe to the swipe subscriber.
    /// </summary>
    public class SwipeEventHandlerArguments : EventArgs
    {
        public bool ShouldPrintReceipt { get; set; }

        public SwipeEventHandlerArguments(bool shouldPrintReceipt)
        {
            ShouldPrintReceipt = shouldPrintReceipt;
        }
    }
}
