/*
 * Runs the credit-voucher payment step of an order and a few shared order helpers.
 * DisplayVoucherWindow builds the order request, opens a modal voucher window and, on OK, checks
 * the chosen voucher with the server against the order's grand total. The reply either places the
 * whole order on the voucher, hands off to split payment through AutoconversionPayment2 when the
 * balance falls short, or shows the server's message. The return value is whatever the button
 * handlers have stored in a captured flag by the time the dialog closes. Other members load
 * departments, build a one-user supervisor list, finish a wallet transaction and switch the top
 * menu back to POS.
 */
using Microsoft.Practices.Prism;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using POSApp.Common;
using POSApp.ApplicationModules;
using POSApp.DialogWindows;
using POSApp.Events;
using POSApp.ViewModels.Payment;
using POSApp.Data.Repository;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels.EventManager;
using JsonConvert = Newtonsoft.Json.JsonConvert;
using Newtonsoft.Json.Linq;
using CommonConstants = POSApp.Common.CommonConstants;
using Record = POSApp.Data.DataModels.Record;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        #region VOUCHER FUNCTIONALITY
        /// <summary>
        /// Voucher window for handling credit vouchers and payments
        /// </summary>
        /// <param name="registerTabNumber"></param>
        /// <param name="shouldPrintReceipt"></param>
        /// <param name="shouldPrintMarchantReceipt"></param>
        /// <param name="shouldPrintCustomerReceipt"></param>
        /// <param name="AlreadyAppliedPayments"></param>
        /// <param name="VoucherNo"></param>
        /// <returns></returns>
        public bool DisplayVoucherWindow(int registerTabNumber, bool shouldPrintReceipt, bool shouldPrintMarchantReceipt, bool shouldPrintCustomerReceipt,List<PaymentMethods2> AlreadyAppliedPayments, string VoucherNo = "")
        {
            var ret = false;
            // The request is built once, before the window opens, so every later server call and
            // payment uses the totals as they were at this point.
            CreateOrderRequestBody orderRequestBody = CreateOrder();

            if (POSOrder.ISCashChargeNowPayment == true)
            {
                #region To show membership Amount if Invoice present for this customer
                // Invoice fields are attached only for cash-charge-now payments that have an
                // invoice; other orders go out without them.
                if (InvoiceId != null)
                {
                    orderRequestBody.InvoiceId = InvoiceId;
                    orderRequestBody.InvoiceAmount = Convert.ToDecimal(MemberShipAmount);
                    orderRequestBody.AccountType = Convert.ToInt32(AccountType);
                }
                #endregion
            }

            voucherModeWindow = new CreditVoucherModeWindow(registerTabNumber, POSOrder);
            voucherModeWindow.Owner = Application.Current.MainWindow;
            // The window binds to itself, so its bindings read its own properties rather than this
            // view model.
            voucherModeWindow.DataContext = voucherModeWindow;

            // The default empty string skips preselection; any other value is passed to the window
            // to select that voucher.
            if (VoucherNo != String.Empty)
            {
                voucherModeWindow.SelectVoucher(VoucherNo);
            }

            // Validation failures in this handler return before the server call and leave the
            // window open for another try.
            voucherModeWindow.ButtonOk.Click += (sender, e) =>
            {
                // Without a selected course there is no club id to query, so the click is ignored
                // without a message.
                Record theCourse = ApplicationData.Instance.SelectedCourse;
                if (theCourse == null)
                {
                    ret = false;
                    return;
                }

                long clubId = theCourse.Club.ClubId;
                Voucher selVoucher = voucherModeWindow.SelectedVoucher;
                if (selVoucher == null)
                {
                    MessageBox.Show("Please select Voucher", "Fairway Desk", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    ret = false;
                    return;
                }

                string voucherNumber = selVoucher.voucherNumber;
                if (string.IsNullOrWhiteSpace(voucherNumber))
                {
                    MessageBox.Show("Voucher is invalid!", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    ret = false;
                    return;
                }
                // The voucher's Id is sent as the userId argument, and a value of zero or less is
                // rejected before any request.
                long userId = selVoucher.Id;
                if (userId <= 0)
                {
                    MessageBox.Show("Voucher is invalid!", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    ret = false;
                    return;
                }

                // OK stays disabled while the request is pending so a second click can't send a
                // duplicate check; the multiple-record and error paths re-enable it.
                voucherModeWindow.ButtonOk.IsEnabled = false;

                // The grand total goes with the request so the server can report whether the
                // voucher balance covers the sale.
                POSDataAccess.GetCreditVouchers2(clubId, voucherNumber, userId, orderRequestBody.GrandTotal, xx =>
                {
                    // On 401 the user is logged out and the transaction is marked finished; OK
                    // stays disabled.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                        ret = false;
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        orderRequestBody.PaymentType = CommonConstants.PaymentMethod.CreditVoucherPayment;

                        // The rest of the reply handling touches WPF windows and message boxes, so
                        // it is queued onto the UI dispatcher.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            CreditVoucherAvailabilityResponse2 voucherAvailability = JsonConvert.DeserializeObject<CreditVoucherAvailabilityResponse2>(xx.Content);

                            // Several matching vouchers can't be charged, so the user is sent back
                            // to search and select exactly one.
                            if (voucherAvailability.Status == 1 && voucherAvailability.Record.Count > 1)
                            {
                                MessageBox.Show("More than one voucher found. Please use search to select one voucher", "Fairway Desk", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                voucherModeWindow.ButtonOk.IsEnabled = true;
                                return;
                            }

                            // Exactly one record whose message isn't the insufficient-balance text
                            // means the voucher covers the full order.
                            if (voucherAvailability.Status == 1 && voucherAvailability.Record.Count == 1 && voucherAvailability.Message != "Voucher balance insufficient")
                            {
                                orderRequestBody.VoucherId = voucherAvailability.Record[0].Id;
                                orderRequestBody.PaymentMethods2 = CreatePaymentMethodOrder("credit_voucher");
                                // Only entries of type credit_voucher get the voucher payload;
                                // entries of other types keep their own Payment.
                                foreach (var paymentMethod in orderRequestBody.PaymentMethods2)
                                {
                                    if (paymentMethod.Type == "credit_voucher")
                                    {
                                        var Paymentvoucher = new
                                        {
                                            VTxnRef = 0,
                                            VTransactionId = voucherAvailability.Record[0].Id,
                                        };
                                        paymentMethod.Payment = Paymentvoucher;
                                    }
                                }
                                // The window closes only after PlaceOrder2 returns, and the flag
                                // is set to true so the caller sees success once ShowDialog
                                // returns.
                                PlaceOrder2(orderRequestBody, shouldPrintReceipt, shouldPrintMarchantReceipt, shouldPrintCustomerReceipt, AlreadyAppliedPayments);
                                voucherModeWindow.Close();
                                ret = true;
                                return;
                            }
                            else if (voucherAvailability.Status == 1 && voucherAvailability.Record.Count == 1 && voucherAvailability.Message == "Voucher balance insufficient")
                            {
                                // Insufficient balance: the voucher is kept on the view model so
                                // the split-payment flow can charge what it holds.
                                CreditVoucher selectedVoucher = voucherAvailability.Record.FirstOrDefault();
                                VoucherNumber = voucherNumber;
                                VoucherSelectedByUser = selectedVoucher;

                                // Split payment is only worthwhile when something is owed; a zero
                                // total, or a missing voucher or number, ends the payment instead.
                                if (orderRequestBody.GrandTotal > 0 && !String.IsNullOrEmpty(VoucherNumber) && VoucherSelectedByUser != null)
                                {
                                    voucherModeWindow.ButtonOk.IsEnabled = true;
                                    AutoconversionPayment2(orderRequestBody, selectedVoucher);
                                    ret = true;
                                    return;
                                }
                                else
                                {
                                    EndPayment();
                                    ret = true;
                                    return;
                                }
                            }
                            else
                            {
                                // Any other reply, such as a status other than 1 or zero records,
                                // shows the server's message in the window and lets the user
                                // retry.
                                voucherModeWindow.ButtonOk.IsEnabled = true;
                                voucherModeWindow.LabelErrorMessage.Content = voucherAvailability.Message;
                                return;
                            }
                        }));
                    }
                    else
                    {
                        // A status other than 401 or 200 is reported as an unprocessable response,
                        // and the transaction is marked finished.
                        HandleUnprocessableResponseErrorMessage(true, null);
                        EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                        return;
                    }
                });
            };

            voucherModeWindow.ButtonClose.Click += (sender, e) =>
            {
                // Closing notifies the rest of the app only for tee-sheet quick pay or
                // cash-charge-now orders; other orders publish nothing.
                if (POSOrder.ISQuickPayFromTeeSheet == true || POSOrder.ISCashChargeNowPayment == true)
                {
                    if (EventAggregator != null)
                    {
                        EventAggregator.GetEvent<POSOrderPlacedSuccessfullyEvent>().Publish(null);
                        EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                    }
                }
                else
                    return;
            };
            // Blocks until the window closes, so the handlers above have already run when ret is
            // read.
            voucherModeWindow.ShowDialog();

            return ret;
        }

        /// <summary>
        /// The voucher does not cover the sale: its balance is paid on the voucher tab of the split
        /// payment (see IsAutoConversion in SplitPay) and the rest with other methods.
        /// </summary>
        private void AutoconversionPayment2(CreateOrderRequestBody orderRequestBody, CreditVoucher selectedVoucher)
        {
            // The voucher can pay at most its balance and never more than the sale: balance 30 on
            // a total of 50 gives 30, balance 80 on a total of 50 gives 50.
            RemainingVoucherBalance = Math.Min(Convert.ToDecimal(selectedVoucher.VoucherBalance), orderRequestBody.GrandTotal);
            // Setting IsAutoConversion before SplitPay tells split payment to put
            // RemainingVoucherBalance on its voucher tab.
            IsAutoConversion = true;
            voucherModeWindow.Close();
            SplitPay("Register");
        }
        #endregion
        #region Common Methods
        /// <summary>
        /// Backing field for Departments; the setter raises change notification so bound views
        /// refresh when the whole collection is replaced.
        /// </summary>
        private ObservableCollection<ManageDepartment> departments;
        public ObservableCollection<ManageDepartment> Departments
        {
            get { return departments; }
            set { departments = value; RaisePropertyChanged("Departments"); }
        }

        /// <summary>
        /// Loading Departments By ClubId
        /// </summary>
        public void LoadDepartments()
        {
            // Needs a selected course with a club. A new collection is built only for an OK reply
            // with a record, so failures leave the previous departments in place.
            POSDataAccess.GetDepartments(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    DepartmentResponseBody dep = JsonConvert.DeserializeObject<DepartmentResponseBody>(xx.Content);
                    if (dep.Record != null)
                    {
                        Departments = new ObservableCollection<ManageDepartment>();
                        Departments.AddRange(dep.Record.Departments.Select(w => new ManageDepartment
                        {
                            DepartmentId = w.Id,
                            Name = w.Name
                        }));
                    }
                }
            });
        }

        #region Void R/I Acceptance Report And Void Event Order
        /// <summary>
        /// Preparing the Selected User to Post in R/I Acceptance Report And Void Event
        /// </summary>
        /// <param name="aSelectedUser"></param>
        /// <returns></returns>
        private ObservableCollection<OrderCourseUser> PrepareSelectedEmployeForOrder(User aSelectedUser)
        {
            // Returns null when no user is given, otherwise a one-entry collection with Id 0 and
            // the user's id, name and colour.
            ObservableCollection<OrderCourseUser> aSupervisor = null;
            if (aSelectedUser != null)
            {
                aSupervisor = new ObservableCollection<OrderCourseUser>();
                aSupervisor.Add(new OrderCourseUser
                {
                    Id = 0,
                    AdminUserId = Convert.ToInt64(aSelectedUser.Id),
                    UserName = aSelectedUser.UserName,
                    EmployeeColor = aSelectedUser.EmployeeColor
                });
            }
            return aSupervisor;
        }
        #endregion
        /// <summary>
        /// On EndTransaction Finished, checking status and continue the order placement, based on the user orderplacement decision
        /// </summary>
        /// <param name="xx"></param>
        private void CustomerWalletModeWindow_OnEndTransactionFinished(IRestResponse xx)
        {
            // TransactionProcessingFinished2 runs first on the normal path and again in the catch,
            // so the processing state is cleared even when parsing throws.
            try
            {
                TransactionProcessingFinished2();

                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();

                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JObject.Parse(xx.Content);

                    // Missing or non-numeric Status or Message tokens throw here and end up in the
                    // catch block.
                    var status = long.Parse(response.SelectToken("Status").Value<JValue>().ToString());
                    var message = response.SelectToken("Message").Value<JValue>().ToString();
                    if (status == 1)
                    {
                        // Places the stored Order with the print flags and already-applied
                        // payments that were kept on the view model.
                        PlaceOrder2(Order, IsshouldPrintReceipt, IsshouldPrintMarchantReceipt, IsshouldPrintCustomerReceipt, Order.AlreadyAppliedPayments);
                    }
                    else
                    AlertManager.ShowAlert(message);
                    // The wallet window reference is cleared after any OK reply, whatever its
                    // status, but not after other status codes.
                    customerWalletModeWindow = null;
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            }
            catch (Exception ex)
            {
                TransactionProcessingFinished2();

                System.Windows.Forms.MessageBox.Show(
                    ex.Message, "Fenvoria",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void CreditVoucherWindow_CloseViewModel()
        {
            // Sends the top menu back to the POS tab when the credit voucher window's view model
            // closes.
            EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
        }
        #endregion
    }
}
