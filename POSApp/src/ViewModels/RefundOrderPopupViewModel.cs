/*
 * Reads voucher numbers from magnetic card swipes for the refund popup and handles the server's
 * answer to a refund request. InitiateCardSwipe asks for the list of USB readers. OnDeviceList
 * then opens one reader object per device found and routes its swipes to OnDataReceived, and
 * StopSwipeDetection closes them. Each swipe handler cuts the card number out of the track data
 * and stores it as the credit or raincheck voucher number. HandleRefundResponse clears the busy
 * state, logs out on 401, and on 200 parses the body on the UI dispatcher before closing the
 * popup, optionally printing and clearing the voucher fields.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel.Composition;
using MTLIB;
using MTSCRANET;
using Newtonsoft.Json;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.DialogWindows;
using POSApp.Handler;
using RestSharp;

#endregion

namespace POSApp.ViewModels
{
    [Export(typeof(RefundOrderPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class RefundOrderPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Handles a swipe whose sender carries the card tracks. Unmasked track 2 is tried first
        /// and masked track 1 is the fallback.
        /// </summary>
        private void VoucherSwipeDetected(object sender, SwipeEventHandlerArguments e)
        {
            SwipeCardData swipeCardData = sender as SwipeCardData;
           
            { 
            string voucherNumber = "";
            if (swipeCardData.IsHIDSwipeUsable())
            {

                // Keeps the track 2 text before the first field separator, then removes leading
                // spaces and every ';' sentinel, leaving the card number.
                voucherNumber = swipeCardData.Track2.Split((char)61)[0];
                voucherNumber = voucherNumber.TrimStart();
                voucherNumber = voucherNumber.Replace(";", "");
                    
            }
            else if (swipeCardData.IsHIDSwipeUsableMasked())
            {
                // Masked track 1 holds the number before the first '^', and the "%B" prefix is
                // removed, so "%B1234^NAME" gives "1234".
                voucherNumber = swipeCardData.Track1Masked.Split('^')[0];
                voucherNumber = voucherNumber.TrimStart();
                voucherNumber = voucherNumber.Replace("%B", "");

            }
            #region Insert Credit Voucher
            // The number is stored only when the property is already non-null, so a null field
            // stays null. If neither track check passes, an empty string is stored.
            if (CreditVoucherNumber != null)
            {
                CreditVoucherNumber = voucherNumber;
            }
           
            #endregion
        }

        }
        /// <summary>
        /// Raincheck swipes read only track 2 and have no masked fallback.
        /// </summary>
        private void RainCheckVoucherSwipeDetected(object sender, SwipeEventHandlerArguments e)
        {
            // Keeps the text before the first '=' with leading spaces and ';' removed, so
            // ";5555=2501" gives "5555".
            var track2 = (sender as SwipeCardData).Track2.Split('=')[0];
            track2 = track2.TrimStart();
            track2 = track2.Replace(";", "");

                #region Insert Credit Voucher
            if (RaincheckVoucherNumber != null)
            {
                RaincheckVoucherNumber = track2;
            }

            #endregion
        }
        #region SwipeData
        /// <summary>
        ///  Initiate Card Swipe - HID
        /// </summary>
        public void InitiateCardSwipe()
        {


            // Only the device list is requested here. The readers that deliver swipes are created
            // in OnDeviceList once the list arrives.
            mTSCRA = new MTSCRA();
            // The list is replaced on each call, so readers opened by an earlier call are no
            // longer reachable by StopSwipeDetection.
            m_SCRAList = new List<MTSCRA>();
            mTSCRA.OnDeviceList += OnDeviceList;
            mTSCRA.setConnectionType(MTConnectionType.USB);
            mTSCRA.requestDeviceList(MTConnectionType.USB);


        }
        public void StopSwipeDetection()
        {

            // Does nothing when no device list arrived or the list was empty.
            if (m_SCRAList != null && m_SCRAList.Count > 0)
            {
                m_SCRAList.ForEach(s => s.closeDevice());
            }
        }

        private void OnDeviceList(object sender, MTConnectionType connectionType, List<MTDeviceInformation> deviceList)
        {
            // An empty device list opens no readers, so no swipes arrive.
            if (deviceList.Count > 0)
            {

                foreach (MTDeviceInformation device in deviceList)
                {
                    // Each device gets its own reader bound to its address, and all of them share
                    // the OnDataReceived handler.
                    MTSCRA mTSCRA_2 = new MTSCRA();

                    mTSCRA_2.setAddress(device.Address);
                    mTSCRA_2.OnDataReceived += OnDataReceived;
                    mTSCRA_2.setConnectionType(MTConnectionType.USB);
                    mTSCRA_2.requestDeviceList(MTConnectionType.USB);
                    m_SCRAList.Add(mTSCRA_2);
                }
                // Devices are opened only after every reader has been added to the list.
                m_SCRAList.ForEach(s => s.openDevice());
            }
        }

        private void OnDataReceived(object sender, IMTCardData cardData)
        {
            // Copies the tracks, the masked tracks and the key serial number into a CardData so
            // that its swipe checks can run on one object.
            CardData objData = new CardData();
            objData.isHID = true;
            objData.Track1 = cardData.getTrack1();
            objData.Track2 = cardData.getTrack2();
            objData.Track3 = cardData.getTrack3();
            objData.KSN = cardData.getKSN();
            objData.Track1Masked = cardData.getTrack1Masked();
            objData.Track2Masked = cardData.getTrack2Masked();
            objData.Track3Masked = cardData.getTrack3Masked();
            CardData array2Data = objData;


            // Swipes with a usable key serial number are rejected with a message, and no voucher
            // number is set.
            if (objData.IsHIDSwipeKSNUsable())
            {
                System.Windows.MessageBox.Show("Please use unencrypted Magtek device..");
                return;
            }

            if (objData.DoesHIDSwipeHasCardTrackNo())
            {
                #region Insert Credit Voucher
                // The credit voucher path wins when both flags are set. With neither flag set, a
                // valid swipe is ignored.
                if (IsCreditVoucherPayment)
                {
                    // Same parsing as the raincheck path: text before the first separator, with
                    // leading spaces and ';' removed.
                    var parseTrack2 = array2Data.Track2.Split((char)61);
                    var modifiedTrack2 = parseTrack2[0];
                    modifiedTrack2 = modifiedTrack2.TrimStart();
                    modifiedTrack2 = modifiedTrack2.Replace(";", "");
                    if (CreditVoucherNumber != null)
                    {
                        CreditVoucherNumber = modifiedTrack2;
                    }
                }
                else if (IsRaincheckVoucherPayment)
                {
                    var parseTrack2 = array2Data.Track2.Split((char)61);
                    var modifiedTrack2 = parseTrack2[0];
                    modifiedTrack2 = modifiedTrack2.TrimStart();
                    modifiedTrack2 = modifiedTrack2.Replace(";", "");
                    if (RaincheckVoucherNumber != null)
                    {
                        RaincheckVoucherNumber = modifiedTrack2;
                    }
                }
                #endregion
            }
            else
            {
                // Shown when the swipe has no card track number.
                System.Windows.MessageBox.Show("Unknown format of swipe string");
            }
        }
        #endregion

        /// <summary>
        /// Statuses other than 401 and 200 only clear the busy state and show no message.
        /// </summary>
        private void HandleRefundResponse(IRestResponse xx)
        {
            // Every answer ends the busy state the refund set.
            IsBusy = false;
            if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
            }
            else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // The work runs on the UI dispatcher because it touches the popup, alerts and
                // bound properties.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    // A body that deserializes to null skips all handling after the logging.
                    var content = JsonConvert.DeserializeObject<RefundOrderResponseBody>(xx.Content);


                    ApplicationLogger.Info($"Refunded transaction response : ");
                    ApplicationLogger.Info(xx.Content);
                    ApplicationLogger.Info(JsonConvert.SerializeObject(content?.Record?.RefundedOrder?.PaymentMethods));
                    ApplicationLogger.Info(content?.Message);

                    if (content != null)
                    {
                        // Status 1 is the success case. Any other status shows the server message
                        // in a message box and leaves the popup open.
                        if (content.Status == 1)
                        {
                            AlertManager.ShowAlert(content.Message, null);

                            if (AfterRefund != null)
                            {
                                // Listeners are notified with a null sender and null args before
                                // the popup closes.
                                AfterRefund(null, null);
                            }
                            refundOrderPopup.Close();

                            // Printing needs both the checkbox ticked and a refunded order in the
                            // record.
                            if (shouldPrintRefundReceipt.IsChecked == true && content.Record.RefundedOrder != null)
                            {
                                new PrintReciept(content.Record.RefundedOrder).PrintAfterRefund();
                            }

                            // Membership and both voucher numbers are cleared so the next refund
                            // starts empty. Setting the vouchers to empty also keeps them
                            // non-null, so later swipes can still fill them.
                            _MembershipId = string.Empty;
                            CreditVoucherNumber = string.Empty;
                            RaincheckVoucherNumber = string.Empty;
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(content.Message);
                        }
                    }

                }));

            }
        }

        /// <summary>
        /// This builds one refund option line from an ordered item. The intended refund amount
        /// starts at zero, and the holes and their return choices come from the tee booking matched
        /// by the item's TeeBookingId; an item with no matching booking gets 0 holes.
        /// </summary>
        OrderMenuOptionDetail orderedeet(OrderDetailMenuItem x)
        {
            // The list price is converted to double while the unit price becomes decimal, so the
            // two price fields use different numeric types.
            return new OrderMenuOptionDetail
            {

                ID = x.ID,
                MenuOptionName = x.Title,
                MenuOptionPrice = Convert.ToDouble(x.UnitListPrice),
                UnitDiscount = x.DiscountAmount,
                UnitPrice = Convert.ToDecimal(x.UnitPrice),
                IntendedRefundAmount = Convert.ToDecimal(0),
                Tax = x.TaxAmount,
                ServiceCharge = x.ServiceCharge,
                ComboOrderDetails = x.ComboOrderDetails,
                Holes = TeeBookingsList.FirstOrDefault(y => y.Id == x.Item?.TeeBookingId)?.Holes ?? 0,
                NoOfHolesToReturn = FillDropDown(TeeBookingsList.FirstOrDefault(y => y.Id == x.Item?.TeeBookingId)?.Holes ?? 0),
            };
        }
    }
}
