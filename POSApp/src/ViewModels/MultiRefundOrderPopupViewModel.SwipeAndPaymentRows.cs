/*
 * Reads voucher numbers from USB MagTek swipe readers and prepares the refund rows shown by the
 * multi-payment refund popup. InitiateCardSwipe asks for the USB device list, OnDeviceList creates
 * and opens one reader per listed device, and StopSwipeDetection closes them; mTSCRA and
 * m_SCRAList hold this shared reader state. A swipe's track 2 is cut to the part before '=' and
 * written into the credit or raincheck voucher number, whichever voucher payment is active.
 * PreparePaymentMethods first strips voided card charges from the order, then builds the refund
 * options and, except for a tee-sheet raincheck, the tip-eligible payment rows.
 */
using MTLIB;
using MTSCRANET;
using POSApp.Common;
using POSApp.Data.DataModels.Sales;
using POSApp.DialogWindows;
using POSApp.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using POSApp.Data;

namespace POSApp.ViewModels
{
    public partial class MultiRefundOrderPopupViewModel : ViewModelBase
    {
        #region Properties


        #endregion

        #region Private Members
        /// <summary>
        /// Card payment types whose successful "Void" rows are paired with their original "Charge"
        /// and both removed in RemoveVoidedCardTransactions; void rows of other types stay in the
        /// order.
        /// </summary>
        private static readonly string[] VoidableCardTypes = {
            PaymentNames.EVOSnapCard,
            PaymentNames.Card,
            PaymentNames.Mercury,
            PaymentNames.NexioCard,
            PaymentNames.Paytrace,
            PaymentNames.EMerchantPay,
            PaymentNames.EvoCard,
            PaymentNames.Paya,          
            PaymentNames.EvoSnap
        };
        #endregion

        #region Events
        /// <summary>
        /// Rain check voucher read success callback.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RainCheckVoucherSwipeDetected(object sender, SwipeEventHandlerArguments e)
        {
            var cardDataDAO = (sender as SwipeCardData);
            // Track 2 keeps only the text before the first '=', then loses leading spaces and
            // every ';', so ";4000123=999" becomes "4000123".
            string formattedSwipeData = cardDataDAO.Track2.Split('=')[0];
            formattedSwipeData = formattedSwipeData.TrimStart();
            formattedSwipeData = formattedSwipeData.Replace(";", "");
            // The voucher number is only replaced while the property is non-null; a null property
            // keeps ignoring swipes.
            if (this.RaincheckVoucherNumber != null)
            {
                this.RaincheckVoucherNumber = formattedSwipeData;
            }
        }


        /// <summary>
        /// Each call replaces mTSCRA and resets m_SCRAList; readers are added only when the library
        /// raises OnDeviceList with the USB devices found.
        /// </summary>
        public void InitiateCardSwipe()
        {
            mTSCRA = new MTSCRANET.MTSCRA();
            m_SCRAList = new List<MTSCRA>();
            // The handler is attached before requestDeviceList so the returned list reaches
            // OnDeviceList.
            mTSCRA.OnDeviceList += new MTSCRA.DeviceListHandler(OnDeviceList);
            mTSCRA.setConnectionType(MTConnectionType.USB);
            mTSCRA.requestDeviceList(MTConnectionType.USB);
        }

        /// <summary>
        /// Closes each reader opened in OnDeviceList; does nothing if the list is null or empty.
        /// </summary>
        public void StopSwipeDetection()
        {
            if (m_SCRAList != null && m_SCRAList.Count > 0)
            {
                m_SCRAList.ForEach(s => s.closeDevice());
            }
        }

        private void OnDeviceList(object sender, MTConnectionType connectionType, List<MTDeviceInformation> deviceList)
        {
            if (deviceList.Count > 0)
            {
                foreach (MTDeviceInformation mtdevice in deviceList)
                {
                    // Every device gets its own reader bound to its address, so a swipe on any
                    // attached reader reaches OnDataReceived.
                    MTSCRA scraITem = new MTSCRA();
                    scraITem.setAddress(mtdevice.Address);
                    scraITem.OnDataReceived += new MTSCRA.DataReceivedHandler(OnDataReceived);
                    scraITem.setConnectionType(MTConnectionType.USB);
                    scraITem.requestDeviceList(MTConnectionType.USB);
                    m_SCRAList.Add(scraITem);
                }
                // Devices are opened only after all are in m_SCRAList, which is the list
                // StopSwipeDetection later closes.
                m_SCRAList.ForEach(s => s.openDevice());
            }

        }
        private void OnDataReceived(object sender, IMTCardData cardData)
        {
            CardData data = new CardData
            {
                isHID = true,
                Track1 = cardData.getTrack1(),
                Track2 = cardData.getTrack2(),
                Track3 = cardData.getTrack3(),
                KSN = cardData.getKSN(),
                Track1Masked = cardData.getTrack1Masked(),
                Track2Masked = cardData.getTrack2Masked(),
                Track3Masked = cardData.getTrack3Masked()
            };
            // Encrypted swipes are rejected here with a message and change no voucher field.
            if (data.IsHIDSwipeKSNUsable())
            {
                MessageBox.Show("Please use unencrypted Magtek device..");
                return;
            }
            else if (data.DoesHIDSwipeHasCardTrackNo())
            {
                // When both voucher flags are set, the credit voucher takes the swipe and the
                // raincheck voucher is left unchanged.
                if (this.IsCreditVoucherPayment)
                {
                    // Same parsing as RainCheckVoucherSwipeDetected: ";4000123=999" gives
                    // "4000123".
                    string formattedSwipeData = data.Track2.Split('=')[0];
                    formattedSwipeData = formattedSwipeData.TrimStart();
                    formattedSwipeData = formattedSwipeData.Replace(";", "");
                    if (this.CreditVoucherNumber != null)
                    {
                        this.CreditVoucherNumber = formattedSwipeData;
                    }
                }
                else if (this.IsRaincheckVoucherPayment)
                {
                    string formattedSwipeData = data.Track2.Split('=')[0];
                    formattedSwipeData = formattedSwipeData.TrimStart();
                    formattedSwipeData = formattedSwipeData.Replace(";", "");
                    if (this.RaincheckVoucherNumber != null)
                    {
                        this.RaincheckVoucherNumber = formattedSwipeData;
                    }
                }

            }
            else
            {
                // Swipes without a usable card track number only show this message.
                MessageBox.Show("Unknown format of swipe string");
            }
        }
#endregion
#region Private Methods
        private void PreparePaymentMethods(OrderDetail orderFromResponse)
        {
            // Voided pairs are removed first so neither BuildRefundOptions nor BuildPaymentRows
            // offers a charge that was already voided.
            RemoveVoidedCardTransactions(orderFromResponse);
            List<SplitRefundPayment> refundSplitList = this.BuildRefundOptions(orderFromResponse);

            if (IsRaincheckFromTeeSheet)
            {
                // A tee-sheet raincheck has no tip rows and offers only the raincheck voucher
                // option, with its amount locked.
                PaymentTypeListForAddTips = new List<SplitRefundPayment>();
                this.RefundOptionsForMultiPayment = refundSplitList.Where(x => x.Type == MultiRefundTypeValues.RaincheckVoucher).ToList();
                var val = this.RefundOptionsForMultiPayment.FirstOrDefault(x => x.Type == MultiRefundTypeValues.RaincheckVoucher);
                if (val != null)
                {
                    val.IsAmountReadOnly = true;
                }

            }
            else
            {
                this.PaymentTypeListForAddTips = this.BuildPaymentRows(orderFromResponse);
                // The restriction applies only when the setting is on and the order's payment type
                // is neither "multiple" nor "interclub"; for example, setting true and type "card"
                // leaves only EventCharge options, while type "multiple" keeps all options.
                bool isRestrictedRefundPayment = Convert.ToBoolean(ApplicationData.Instance.Settings.RestrictRefundsToOriginalPayment) && (orderFromResponse.PaymentTypeString != "multiple" && orderFromResponse.PaymentTypeString != "interclub");
                this.RefundOptionsForMultiPayment = isRestrictedRefundPayment ? refundSplitList.Where(x => x.Type == MultiRefundTypeValues.EventCharge).ToList() : refundSplitList;
            }
        }
        /// <summary>
        /// Remove voided card transaction rows from order Entity
        /// </summary>
        /// <param name="order">Order entity object</param>
        private void RemoveVoidedCardTransactions(OrderDetail order)
        {
            foreach (var cardType in VoidableCardTypes)
            {
                // ToList takes a snapshot, so removals inside the loop don't alter the sequence
                // being enumerated.
                foreach (var voided in order.PaymentMethods2.Where(x =>
                                                        x.Type == cardType
                                                        && x.Status == CommonConstants.PaymentMethodStatus.Success
                                                        && x.Payment.TransactionType == "Void"
                ).ToList())
                {
                    // The original charge is the same card type whose ReferenceNumber equals the
                    // void's STIN.
                    var orgPayment = order.PaymentMethods2.Where(x => x.Type == cardType && x.Payment.ReferenceNumber == voided.Payment.STIN
                                                                                            && x.Payment.TransactionType =="Charge").FirstOrDefault();
                    order.PaymentMethods2.Remove(orgPayment);
                    order.PaymentMethods2.Remove(voided);
                }
            }
        }

        /// <summary>
        /// Return available payment methods list who are free to refund
        /// </summary>
        /// <param name="order">Order entity object</param>
        /// <returns></returns>
        private List<SplitRefundPayment> BuildPaymentRows(OrderDetail order)
        {
            List<SplitRefundPayment> returnValue = new List<SplitRefundPayment>();
            // appliedTipPaymentIds are payments a tip was applied to; allReadyHasTipPaymentIds are
            // the payment methods that are tip records themselves.
            var appliedTipPaymentIds = order.OrderTips.Select(t => t.AppliedToPaymentMethodId).ToList();
            var allReadyHasTipPaymentIds  = order.OrderTips.Select(t => t.PaymentMethodId).ToList();

            foreach (PaymentMethods2 pm in order.PaymentMethods2.Where(x => x.Status == CommonConstants.PaymentMethodStatus.Success))
            {
                // Member point credits cannot be refunded. Handle this separately to allow them to be applied to refund remaining amount.
                if (pm.Type == "loyalty")
                {
                    // A null LoyaltyPoints counts as 0, and a zero or negative amount adds no row.
                    decimal amount = Convert.ToDecimal(pm.Payment.LoyaltyPoints ?? 0);
                    if (amount > 0)
                    {
                        returnValue.Add(new SplitRefundPayment()
                        {
                            Id = pm.Id,
                            Amount = amount,
                            Title = "Loyalty Points",
                            Type = "loyalty",
                            AppliedToPaymentMethodId = "Not Applied",
                            AmountPrefix = "",
                            IsAmountReadOnly = true
                        });
                    }
                }
                else
                {
                    string appliedTo = "Not Applied";
                    // A payment that received a tip is "Applied"; a payment that is itself a tip
                    // gets an empty marker unless it is a tip or tip void, which is skipped; any
                    // other payment is "Not Applied".
                    if (appliedTipPaymentIds.Contains(pm.Id))
                    {
                        appliedTo = "Applied";
                    }else if(allReadyHasTipPaymentIds.Contains(pm.Id))
                    {
                        if(pm.TransactionType == "tip" || pm.TransactionType == "tipvoid")
                        {
                            continue;// not allow refund tip and void tip
                        }
                        appliedTo = "";
                    }

                    SplitRefundPayment refund = this.CreateRefundRow(pm, pm.GetPaymentIdentifire(), appliedTo);
                    // CreateRefundRow can return null, and such payments get no refund row.
                    if (refund != null) returnValue.Add(refund);
                }
            }

            return returnValue;
        }

#endregion
    }
}
