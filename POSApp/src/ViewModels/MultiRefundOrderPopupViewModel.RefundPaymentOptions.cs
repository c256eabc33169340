/*
 * Builds and sends refund requests for a multi-order refund popup. OnPayRefundAmount loads the
 * line items, checks for a membership id, then picks a handler by RefundType. Each handler builds
 * an anonymous request with the shared order fields plus its own tender field, and passes it to
 * RefundRaincheckOrderPayment, which posts through POSDataAccess.AddRefund4Pax.
 * RefundMultiOrderPayment posts through MultiRefundPayment instead, and can hand the reply to
 * RefundPax. Both senders set a busy state with StartRefundProcessing and clear it with
 * RefundProcessingFinished, log out on a 401, and on success raise AfterRefund, clear the entered
 * ids and close refundOrderPopup.
 */
using Newtonsoft.Json;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Web.Script.Serialization;
using System.Windows;
namespace POSApp.ViewModels
{
    public partial class MultiRefundOrderPopupViewModel : ViewModelBase
    {
        #region OnRefund
        /// <summary>
        /// Sends a refund through POSDataAccess.MultiRefundPayment and handles the reply in a
        /// callback. Unlike RefundRaincheckOrderPayment, success here depends on a Status of 1 in
        /// the response body, and the reply can be handed to RefundPax for terminal processing.
        /// </summary>
        public void RefundMultiOrderPayment(object requestbody)
        {
            try
            {
                // Sets the busy state that the error and completion branches below clear with
                // RefundProcessingFinished.
                StartRefundProcessing();

                ApplicationLogger.Info("Initiated refund transaction request : ");
                // The whole request object is logged as JSON before it is sent, so the log shows
                // exactly what reached the server.
                ApplicationLogger.Info(JsonConvert.SerializeObject(requestbody));
                POSDataAccess.MultiRefundPayment(requestbody, async (response) =>
                {
                    // A 401 logs the user out and returns at once, so none of the parsing or UI
                    // handling below runs for that reply.
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // Parsing and all UI work in this branch run through the application
                        // dispatcher, which is the thread that owns the alerts and the popup
                        // window.
                        await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // The body is read first in the PAX response shape, only to find out
                            // whether the server wants a terminal payment.
                            var validaterefund = JsonConvert.DeserializeObject<RefundOrderResponseBodyPAX>(response.Content);
                            if(validaterefund != null)
                            {
                                // A reply with Status 1 and Message "poslinkpayments" is passed,
                                // with the original request, to RefundPax. Any other reply,
                                // including Status 1 with a different message, is parsed again
                                // below as a normal refund response.
                                if(validaterefund.Status == 1 && validaterefund.Message == "poslinkpayments")
                                {
                                   RefundPax(requestbody, validaterefund);
                                }
                                else
                                {
                                    try
                                    {
                                        var refundOrderResponseBody = JsonConvert.DeserializeObject<RefundOrderResponseBody>(response.Content);

                                        ApplicationLogger.Info("Refunded transaction response : ");
                                        ApplicationLogger.Info(response.Content);
                                        // The null-conditional chain logs the refunded order's
                                        // payment methods, or the JSON text null when any link in
                                        // the chain is missing.
                                        ApplicationLogger.Info(JsonConvert.SerializeObject(refundOrderResponseBody?.Record?.RefundedOrder?.PaymentMethods));
                                        ApplicationLogger.Info(refundOrderResponseBody.Message);

                                        if (refundOrderResponseBody != null)
                                        {
                                            // Status 1 is success. Any other value shows the
                                            // server's message in a MessageBox and leaves the
                                            // popup open so the refund can be tried again.
                                            if (refundOrderResponseBody.Status == 1)
                                            {
                                                AlertManager.ShowAlert(refundOrderResponseBody.Message);
                                                // AfterRefund is raised with null sender and args,
                                                // so subscribers cannot rely on either.
                                                if (AfterRefund != null)
                                                {
                                                    AfterRefund(null, null);
                                                }
                                                // A receipt is printed only when receipt printing is
                                                // on and the response includes the refunded order.
                                                // Otherwise the refund completes without printing.
                                                if (ShouldRefundReceiptPrint)
                                                {
                                                    if (refundOrderResponseBody.Record.RefundedOrder != null)
                                                    {
                                                        var print = new PrintReciept(refundOrderResponseBody.Record.RefundedOrder);
                                                        print.PrintAfterRefund();
                                                    }
                                                }
                                                // The membership id, voucher numbers and event id
                                                // are cleared before the popup closes, so they start
                                                // empty the next time a refund is entered.
                                                _MembershipId = string.Empty;
                                                CreditVoucherNumber = string.Empty;
                                                RaincheckVoucherNumber = string.Empty;
                                                EventChargeEventId = string.Empty;
                                                refundOrderPopup.Close();
                                            }
                                            else
                                            {
                                                MessageBox.Show(refundOrderResponseBody.Message);
                                                RefundProcessingFinished();
                                            }
                                        }
                                        // Reached after both the success and failure branches, so
                                        // the busy state is cleared even after the popup has
                                        // closed.
                                        RefundProcessingFinished();
                                    }
                                    catch (Exception exe)
                                    {
                                        MessageBox.Show("Internal Server Error Occurred");
                                        RefundProcessingFinished();
                                    }
                                }
                            }
                            else
                            {
                                // A body that parses to null ends the busy state with no message
                                // to the user.
                                RefundProcessingFinished();
                            }
                        }));
                    }
                    else
                    {
                        // Any status other than 401 or 200 shows a generic error and ends the busy
                        // state.
                        MessageBox.Show("Internal Server Error Occurred");
                        RefundProcessingFinished();
                    }
                });
            }
            catch (Exception ex)
            {
                // This catch sees only exceptions thrown while the request is being started.
                // Exceptions thrown later inside the dispatched callback are handled by the inner
                // catch.
                MessageBox.Show("Internal Server Error Occurred");
                RefundProcessingFinished();
            }
        }
        /// <summary>
        /// Builds the common request with no tender-specific field, in the same shape as the
        /// default branch of OnPayRefundAmount, and sends it through RefundRaincheckOrderPayment.
        /// </summary>
        private void OnOtherPaymentOption(ObservableCollection<MultiRefundRequestBody> lineItems)
        {
            var requestbody = new
            {
                OrderId = OrderId,
                MachineToken = ApplicationData.Instance.CurrentUser.Id,
                Type = RefundType,
                Amount = RefundAmount,
                Description = Description,
                RefundTax = RefundTax,
                TerminalId = ApplicationData.Instance.TerminalId,
                LineItems = lineItems,
                LoyaltyPoint = LoyaltyPoint,
                RefundServiceCharge = RefundServiceCharge
            };
            RefundRaincheckOrderPayment(requestbody);
        }
        private void OnPayRefundAmount()
        {
            // The payment popup is hidden while the refund is sent. The membership check below
            // reopens it when input is missing.
            ShowPaymentPopup = false;
            var lineItems = new ObservableCollection<MultiRefundRequestBody>();
            // LoadLineItems replaces the empty collection created above. A null or empty result
            // means there is nothing left to refund.
            lineItems = LoadLineItems();
            if (lineItems != null && lineItems.Count > 0)
            {
                // The membership id is required when the membership-id option is on and the order
                // has none of its own. The popup is reopened so it can be entered.
                if (IsMembershipIdPayment && string.IsNullOrEmpty(Order.MemberShipID) && string.IsNullOrEmpty(_MembershipId))
                {
                    HandleResponseMessage("Please enter Membership Id");
                    ShowPaymentPopup = true;
                    return;
                }
                // A refund type with a field of its own goes to its handler, which attaches the
                // membership id, voucher number, check number, custom payment or event id. Every
                // other type is sent from here without a tender-specific field.
                if (RefundType == RefundTypeValues.Membership)
                {
                    OnMembership(lineItems);
                }
                else if (RefundType == RefundTypeValues.RefundVoucher)
                {
                    OnCreditVoucher(lineItems);
                }
                else if (RefundType == RefundTypeValues.RaincheckVoucher)
                {
                    OnRaincheckVoucher(lineItems);
                }
                else if (RefundType == RefundTypeValues.Check)
                {
                    OnCheck(lineItems);
                }
                else if (RefundType == RefundTypeValues.Custom)
                {
                    OnCustom(lineItems);
                }
                else if (RefundType == MultiRefundTypeValues.EventCharge)
                {
                    OnEventCharge(lineItems);
                }
                else
                {
                    // Types without a dedicated handler, for example a plain cash refund type,
                    // send the common fields only.
                    var requestPayment = new
                    {
                        OrderId = OrderId,
                        MachineToken = ApplicationData.Instance.CurrentUser.Id,
                        Type = RefundType,
                        Amount = RefundAmount,
                        Description = Description,
                        RefundTax = RefundTax,
                        TerminalId = ApplicationData.Instance.TerminalId,
                        LineItems = lineItems,
                        LoyaltyPoint = LoyaltyPoint,
                        RefundServiceCharge = RefundServiceCharge
                    };

                    RefundRaincheckOrderPayment(requestPayment);

                }
            }
            else
            {
                // Shown when LoadLineItems returns null or no items, and no request is sent.
                MessageBox.Show("Selected items are already refunded");
            }
        }
        /// <summary>
        /// Sends a membership refund. MembershipId is filled only when the order has no id of its
        /// own. For example, an order with MemberShipID "M1" sends null, while an order with none
        /// sends the id the user typed into _MembershipId.
        /// </summary>
        private void OnMembership(ObservableCollection<MultiRefundRequestBody> lineItems)
        {
            var refundmembership = new
            {
                OrderId = OrderId,
                MachineToken = ApplicationData.Instance.CurrentUser.Id,
                Type = RefundType,
                Amount = RefundAmount,
                Description = Description,
                MembershipId = (string.IsNullOrEmpty(Order.MemberShipID) ? _MembershipId : null),
                RefundTax = RefundTax,
                TerminalId = ApplicationData.Instance.TerminalId,
                LineItems = lineItems,
                LoyaltyPoint = LoyaltyPoint,
                RefundServiceCharge = RefundServiceCharge
            };
            RefundRaincheckOrderPayment(refundmembership);
        }
        /// <summary>
        /// Sends a refund to a credit voucher, adding the CreditVoucherNumber the user entered to
        /// the common fields.
        /// </summary>
        private void OnCreditVoucher(ObservableCollection<MultiRefundRequestBody> lineItems)
        {
            var refundmCreditvoucher = new
            {
                OrderId = OrderId,
                MachineToken = ApplicationData.Instance.CurrentUser.Id,
                Type = RefundType,
                Amount = RefundAmount,
                Description = Description,
                CreditVoucherNumber = CreditVoucherNumber,
                RefundTax = RefundTax,
                TerminalId = ApplicationData.Instance.TerminalId,
                LineItems = lineItems,
                LoyaltyPoint = LoyaltyPoint,
                RefundServiceCharge = RefundServiceCharge
            };
            RefundRaincheckOrderPayment(refundmCreditvoucher);
        }
        /// <summary>
        /// Sends a refund to a raincheck voucher, adding the RaincheckVoucherNumber the user
        /// entered to the common fields.
        /// </summary>
        private void OnRaincheckVoucher(ObservableCollection<MultiRefundRequestBody> lineItems)
        {
            var refundmRaincheckvoucher = new
            {
                OrderId = OrderId,
                MachineToken = ApplicationData.Instance.CurrentUser.Id,
                Type = RefundType,
                Amount = RefundAmount,
                Description = Description,
                RaincheckVoucherNumber = RaincheckVoucherNumber,
                RefundTax = RefundTax,
                TerminalId = ApplicationData.Instance.TerminalId,
                LineItems = lineItems,
                LoyaltyPoint = LoyaltyPoint,
                RefundServiceCharge = RefundServiceCharge
            };
            RefundRaincheckOrderPayment(refundmRaincheckvoucher);
        }

        /// <summary>
        /// The shared sender used by every handler in this file. It posts through
        /// POSDataAccess.AddRefund4Pax and judges success by the HTTP status code, not by a Status
        /// field in the body.
        /// </summary>
        public void RefundRaincheckOrderPayment(object requestbody)
        {
            try
            {
                StartRefundProcessing();

                ApplicationLogger.Info("Initiated refund transaction request : ");
                ApplicationLogger.Info(JsonConvert.SerializeObject(requestbody));
                // No dispatcher is used in this callback. The alerts, message boxes and the popup
                // close are called from wherever POSDataAccess invokes it.
                POSDataAccess.AddRefund4Pax(requestbody, (response) =>
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    // The busy state ends as soon as any reply other than a 401 arrives, before
                    // the body is parsed. This differs from RefundMultiOrderPayment, which ends it
                    // after handling the reply.
                    RefundProcessingFinished();
                    try
                    {
                        // Only the BaseResponseBody shape is read. No refunded order comes back on
                        // this path, so no receipt is printed here.
                        var refundOrderResponseBody = JsonConvert.DeserializeObject<Data.DataModels.BaseResponseBody>(response.Content);
                        ApplicationLogger.Info("Refunded transaction response : ");
                        ApplicationLogger.Info(response.Content);
                        ApplicationLogger.Info(refundOrderResponseBody.Message);

                        if (refundOrderResponseBody != null)
                        {
                            // A 200 counts as success whatever the body contains. Any other status
                            // shows the body's Message in a MessageBox and leaves the popup open.
                            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                AlertManager.ShowAlert(refundOrderResponseBody.Message);
                                if (AfterRefund != null)
                                {
                                    AfterRefund(null, null);
                                }
                                // The entered ids are reset here as on the other success path, so
                                // the next refund starts with empty fields.
                                _MembershipId = string.Empty;
                                CreditVoucherNumber = string.Empty;
                                RaincheckVoucherNumber = string.Empty;
                                EventChargeEventId = string.Empty;
                                refundOrderPopup.Close();
                            }
                            else
                            {
                                MessageBox.Show(refundOrderResponseBody.Message);
                                RefundProcessingFinished();
                            }
                        }
                    }
                    catch (Exception exe)
                    {
                        // Reached when the response content cannot be deserialized or a UI call
                        // inside this block throws.
                        MessageBox.Show("Internal Server Error Occurred");
                        RefundProcessingFinished();
                    }

                });
            }
            catch (Exception ex)
            {
                // An exception thrown while sending shows the error and ends the busy state set
                // by StartRefundProcessing.
                MessageBox.Show("Internal Server Error Occurred");
                RefundProcessingFinished();
            }
        }
        /// <summary>
        /// Sends the common request with no extra field, leaving the tender to be identified by
        /// RefundType alone.
        /// </summary>
        private void OnLoyalty(ObservableCollection<MultiRefundRequestBody> lineItems)
        {
            var refundmLoyalty = new
            {
                OrderId = OrderId,
                MachineToken = ApplicationData.Instance.CurrentUser.Id,
                Type = RefundType,
                Amount = RefundAmount,
                Description = Description,
                RefundTax = RefundTax,
                TerminalId = ApplicationData.Instance.TerminalId,
                LineItems = lineItems,
                LoyaltyPoint = LoyaltyPoint,
                RefundServiceCharge = RefundServiceCharge
            };
            RefundRaincheckOrderPayment(refundmLoyalty);
        }
        /// <summary>
        /// Sends the same common request as OnLoyalty. Only the RefundType value set by the caller
        /// tells the server which tender this is.
        /// </summary>
        private void OnTeeBookingPayment(ObservableCollection<MultiRefundRequestBody> lineItems)
        {
            var refundmLoyalty = new
            {
                OrderId = OrderId,
                MachineToken = ApplicationData.Instance.CurrentUser.Id,
                Type = RefundType,
                Amount = RefundAmount,
                Description = Description,
                RefundTax = RefundTax,
                TerminalId = ApplicationData.Instance.TerminalId,
                LineItems = lineItems,
                LoyaltyPoint = LoyaltyPoint,
                RefundServiceCharge = RefundServiceCharge
            };
            RefundRaincheckOrderPayment(refundmLoyalty);
        }
        /// <summary>
        /// Sends a check refund, adding the CheckNo entered in the popup to the common fields.
        /// </summary>
        private void OnCheck(ObservableCollection<MultiRefundRequestBody> lineItems)
        {
            var refundmCheck = new
            {
                OrderId = OrderId,
                MachineToken = ApplicationData.Instance.CurrentUser.Id,
                Type = RefundType,
                Amount = RefundAmount,
                Description = Description,
                CheckNo = CheckNo,
                RefundTax = RefundTax,
                TerminalId = ApplicationData.Instance.TerminalId,
                LineItems = lineItems,
                LoyaltyPoint = LoyaltyPoint,
                RefundServiceCharge = RefundServiceCharge
            };
            RefundRaincheckOrderPayment(refundmCheck);
        }
        /// <summary>
        /// Sends a custom-payment refund. The checked entry in CustomPaymentTypeRadioButtonList
        /// supplies both CustomPaymentName, from its CustomPaymentIdentifier, and CustomPaymentId,
        /// and the list is searched once for each field.
        /// </summary>
        private void OnCustom(ObservableCollection<MultiRefundRequestBody> lineItems)
        {
            var refundmCheck = new
            {
                OrderId = OrderId,
                MachineToken = ApplicationData.Instance.CurrentUser.Id,
                Type = RefundType,
                Amount = RefundAmount,
                Description = Description,
                CustomPaymentName = CustomPaymentTypeRadioButtonList.Where(x => x.IsChecked).FirstOrDefault().CustomPaymentIdentifier,
                CustomPaymentId = CustomPaymentTypeRadioButtonList.Where(x => x.IsChecked).FirstOrDefault().Id,
                RefundTax = RefundTax,
                TerminalId = ApplicationData.Instance.TerminalId,
                LineItems = lineItems,
                LoyaltyPoint = LoyaltyPoint,
                RefundServiceCharge = RefundServiceCharge
            };
            RefundRaincheckOrderPayment(refundmCheck);
        }
        /// <summary>
        /// Sends an event-charge refund. EventChargeEventId is parsed as a long, so "42" sends 42
        /// while an empty or non-numeric entry sends null. UserId comes from the current PIN-lock
        /// user's Id when that user exists and the Id parses as a long, and is null otherwise.
        /// </summary>
        private void OnEventCharge(ObservableCollection<MultiRefundRequestBody> lineItems)
        {
            var refundmEventCharge = new
            {
                OrderId = OrderId,
                MachineToken = ApplicationData.Instance.CurrentUser.Id,
                Type = RefundType,
                Amount = RefundAmount,
                Description = Description,
                EventChargeEventId = long.TryParse(EventChargeEventId, out long id) ? (long?)id : null,
                RefundTax = RefundTax,
                TerminalId = ApplicationData.Instance.TerminalId,
                LineItems = lineItems,
                LoyaltyPoint = LoyaltyPoint,
                RefundServiceCharge = RefundServiceCharge,
                UserId = ApplicationData.Instance.CurrentPinLockUser != null && long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out long userId) ? (long?)userId : null,

            };
            RefundRaincheckOrderPayment(refundmEventCharge);
        }
        #endregion OnRefund
    }
}
