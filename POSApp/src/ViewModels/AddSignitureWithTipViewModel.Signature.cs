/*
 * Covers the signature and tip steps for payments that allow them. PreparePaymentMethods builds
 * OriginalPaymentMethods and selects the first entry; changing the selection resets the tip and
 * works out IsSigned from SignedForOriginalPaymentMethodIds. AddSigniture and AddTipPax send their
 * data to the server, and on success they set HasSignSaved or HasTipSaved on the UI thread. When
 * the caller asks to finalize, OnFinalize runs only once both flags are set. LoadAllUsers fills
 * the employee list used to credit the tip. OnFinalize saves any pending input, prints when asked
 * and closes the window.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Handler;
using System;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Windows;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Signature and tip steps of the dialog: which payments can take them, saving them, and
    /// finishing the dialog.
    /// </summary>
    public partial class AddSignitureWithTipViewModel : ViewModelBase
    {
        /// <summary>
        /// Lists the order's successful payments that take a signature or a tip; when the dialog
        /// was opened for one payment, only that payment.
        /// </summary>
        private void PreparePaymentMethods(OrderDetail orderDetail)
        {
            // A null order or a null payment list gives an empty list. Only payments with a
            // Success status that take a signature or a tip are kept.
            var payments = orderDetail?.PaymentMethods2?
                .Where(x => x.Status == CommonConstants.PaymentMethodStatus.Success && (x.IsSignatureApplicable() || x.IsTipApplicable()))
                .ToList() ?? new System.Collections.Generic.List<PaymentMethods2>();
            // The comparison with true treats a null ShouldSignAndTipOnSinglePayment as false. If
            // no payment has the given id, the list ends up empty.
            if (ShouldSignAndTipOnSinglePayment == true && SignAndTipOnSinglePaymentMethodID != null)
            {
                payments = payments.Where(x => x.Id == SignAndTipOnSinglePaymentMethodID).ToList();
            }
            // For "poslinkpayments" entries, JsonResponse holds the stored terminal response text.
            // Every other type gets the whole Payment object serialized to JSON.
            OriginalPaymentMethods = new ObservableCollection<OriginalPaymentMethods>(payments.Select(x => new OriginalPaymentMethods
            {
                Id = x.Id,
                Type = x.Type,
                Amount = x.Amount,
                JsonResponse = x.Type == "poslinkpayments" ? Convert.ToString(x.Payment?.JsonResponse) : JsonConvert.SerializeObject(x.Payment)
            }));
            // The first payment is selected, or null when none qualify.
            SelectedPaymentMethodForTip = OriginalPaymentMethods.FirstOrDefault();
        }

        /// <summary>
        /// Rebuilds the list from the order as saved, keeping the selected payment when it is
        /// still there.
        /// </summary>
        private void UpdatePreparedPaymentMethods(OrderDetail orderDetail)
        {
            // The id is read before the rebuild because PreparePaymentMethods replaces the
            // collection and resets the selection to its first entry. If id 12 was selected and is
            // still there, 12 is selected again; if it is gone, the first entry stays selected.
            long? selectedId = SelectedPaymentMethodForTip?.Id;
            PreparePaymentMethods(orderDetail);
            var selected = OriginalPaymentMethods.FirstOrDefault(x => x.Id == selectedId);
            if (selected != null)
            {
                SelectedPaymentMethodForTip = selected;
            }
        }

        /// <summary>
        /// A newly selected payment starts with no tip; one that was already signed here cannot
        /// be signed again.
        /// </summary>
        public void SelectTippingPaymentMethod()
        {
            Tip = null;
            ErrorMessage = null;
            // A null signed-id list counts as not signed.
            IsSigned = SelectedPaymentMethodForTip != null && SignedForOriginalPaymentMethodIds != null && SignedForOriginalPaymentMethodIds.Contains(SelectedPaymentMethodForTip.Id);
        }

        private void LoadAllUsers()
        {
            DataAccess.GetCourseUsers(ApplicationData.Instance.SelectedCourse.Club.ClubId, response =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    HandleUnprocessableResponseErrorMessage(true, null);
                    return;
                }
                CourseUsersResponse courseUsersResponse = JsonConvert.DeserializeObject<CourseUsersResponse>(response.Content);
                // Any status other than 1 leaves the current employee list as it is, and no error
                // is shown.
                if (courseUsersResponse?.Status == 1)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CourseUserList = new ObservableCollection<CourseUser>(courseUsersResponse.Record);
                        // A placeholder is put at index 0 and selected, so no employee is chosen
                        // until the user picks one.
                        CourseUserList.Insert(0, new CourseUser { UserName = "Select Employee" });
                        SelectedUserForTip = CourseUserList.First();
                    }));
                }
            });
        }

        /// <summary>
        /// A tip above the payment amount is saved only when the user confirms it.
        /// </summary>
        private bool PresentAmountWarning()
        {
            // With a payment of 20 and a tip of 25, the user is asked; Yes returns true and No
            // returns false. A null tip or a null amount returns true without asking.
            if (Tip != null && SelectedPaymentMethodForTip?.Amount != null && Tip > SelectedPaymentMethodForTip.Amount)
            {
                return MessageBox.Show("The tip is more than the payment amount. Do you want to continue?", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
            }
            return true;
        }

        /// <summary>
        /// Lets the user enter the tip again.
        /// </summary>
        private void ChangeTip()
        {
            // Clearing HasTipSaved means a later finalize will not count the old tip as saved.
            Tip = null;
            HasTipSaved = false;
            IsAddEnable = true;
            ErrorMessage = null;
        }

        /// <summary>
        /// Saves the signature for the selected payment. A null signature is skipped.
        /// </summary>
        private void AddSigniture(string signature, bool shouldFinalizeAfterTip, string signatureType)
        {
            // With no signature or no selected payment, nothing is sent and the save button is
            // left as it is.
            if (signature == null || SelectedPaymentMethodForTip == null)
            {
                return;
            }
            // The save button stays disabled while the request is in flight. On 401 the callback
            // returns before the re-enable below, so it stays disabled.
            IsSaveEnable = false;
            var body = new PaymentMethodSignature
            {
                ClubId = ApplicationData.Instance.SelectedCourse?.Club?.ClubId,
                PaymentMethodId = SelectedPaymentMethodForTip.Id,
                OrderId = customerOrder?.ID,
                Signature = signature,
                SignatureType = signatureType
            };
            POSDataAccess.AddPaymentMethodSignature(body, response =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsSaveEnable = true;
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        HandleUnprocessableResponseErrorMessage(true, null);
                        return;
                    }
                    var pm_response = JsonConvert.DeserializeObject<PaymentMethodSignatureResponce>(response.Content);
                    if (pm_response?.Status == 1)
                    {
                        // Adding the id and then taking Distinct keeps each payment id in the list
                        // once, and it replaces the list with a new one.
                        SignedForOriginalPaymentMethodIds.Add(SelectedPaymentMethodForTip.Id);
                        SignedForOriginalPaymentMethodIds = SignedForOriginalPaymentMethodIds.Distinct().ToList();
                        ShowSignatureOnCanvas(pm_response);
                        IsSigned = true;
                        HasSignSaved = true;
                        // HasSignSaved was just set, so whether finalizing happens here depends on
                        // the caller's flag and HasTipSaved.
                        if (shouldFinalizeAfterTip && HasSignSaved && HasTipSaved)
                        {
                            OnFinalize();
                        }
                    }
                    else
                    {
                        ErrorMessage = pm_response?.Message;
                    }
                }));
            });
        }

        /// <summary>
        /// The saved signature stays visible: the canvas is locked so it cannot be drawn over.
        /// </summary>
        private void ShowSignatureOnCanvas(PaymentMethodSignatureResponce response)
        {
            // The canvas is locked only when the server echoed a signature back and the window
            // exists.
            if (response?.Record?.Signature != null && addSignitureWithTip != null)
            {
                addSignitureWithTip.myInkCanvas.EditingMode = System.Windows.Controls.InkCanvasEditingMode.None;
            }
        }

        /// <summary>
        /// Adds the tip to a PAX terminal payment on the terminal, then records it on the order.
        /// </summary>
        private void AddTipPax(string jsonResponse, bool shouldFinalizeAfterTip)
        {
            try
            {
                // A null or empty response becomes an empty object, so RefNum and AuthCode are
                // null. Text that is not valid JSON throws and ends in the catch below.
                JObject payment = string.IsNullOrEmpty(jsonResponse) ? new JObject() : JObject.Parse(jsonResponse);
                string refNum = (string)payment["RefNum"];
                string authCode = (string)payment["AuthCode"];
                // A null Tip converts to 0. The tip is rounded to 2 places with decimal.Round's
                // default to-even rounding, so 3.456 becomes 3.46 and 2.345 becomes 2.34.
                decimal tipAmount = decimal.Round(Convert.ToDecimal(Tip), 2);
                paxResponsecustom paxResponse = POSLinkPaxPaymentsHandler.instance.AddTip(tipAmount, refNum, customerOrder.ID, authCode, 1);
                // If the terminal rejects the tip or returns nothing, the server is not called.
                // The UI is unlocked and shows the terminal's message, or a fixed text when there
                // is none.
                if (paxResponse == null || !paxResponse.IsSuccess)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        IsAddEnable = true;
                        ErrorMessage = paxResponse?.Message ?? "The terminal did not take the tip.";
                    }));
                    return;
                }
                // The server gets the same rounded amount the terminal took. AddedById is null
                // when no employee is selected.
                var _tip = new { OrderId = customerOrder.ID, Amount = tipAmount, TerminalId = ApplicationData.Instance.CurrentTerminal?.Id, AddedById = SelectedUserForTip?.ID, SelectedPaymentMethodId = SelectedPaymentMethodForTip.Id };
                POSDataAccess.AddTip(_tip, response =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The busy state and the add button are restored for every response status
                        // before the outcome is checked.
                        IsBusy = false;
                        IsAddEnable = true;
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            HasTipSaved = true;
                            IsTipApplied = true;
                            // Finalizing after the tip also requires the signature to have been
                            // saved already.
                            if (shouldFinalizeAfterTip && HasSignSaved && HasTipSaved)
                            {
                                OnFinalize();
                            }
                        }
                        else if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true, null);
                        }
                    }));
                });
            }
            catch (Exception ex)
            {
                // Any exception thrown before the server callback, whether from parsing or the
                // terminal call, is logged and shown as the error text, and the UI is unlocked.
                ApplicationModules.Logging.ApplicationLogger.Error("AddTipPax : " + ex.Message);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    IsAddEnable = true;
                    ErrorMessage = ex.Message;
                }));
            }
        }

        /// <summary>
        /// Ends the signature and tip step: a tip entered or a signature drawn that is not saved
        /// yet is sent first (with a single payment, saving it finalizes), then the receipt is
        /// printed when asked for and the dialog closes.
        /// </summary>
        public void OnFinalize()
        {
            // The check runs when a tip was entered but not saved, or when a signature is drawn on
            // the canvas while the selected payment is not yet signed.
            if ((Tip != null && !HasTipSaved) || (!IsSigned && addSignitureWithTip?.Signature() != null))
            {
                AddSignatureAndTip();
                // With exactly one payment the method stops here. With more, it goes on to print
                // and close right after starting the saves, without waiting for their replies.
                if (OriginalPaymentMethods.Count == 1)
                {
                    return;
                }
            }
            // Issuccess is set before the print and the close.
            Issuccess = true;
            if (shouldPrintReceipt)
            {
                var print = new PrintReciept(initialOrderDetail, RecentPayments, IsIntendedAsAPartialPayment);
                // A null or false IsIntendedAsAPartialPayment prints the full-sale receipt. Both
                // print methods get shouldPrintReceipt for both of their flags.
                if (IsIntendedAsAPartialPayment == true)
                {
                    print.PrintAfterPartialPaymentForTipAndSignEnabledTerminals(shouldPrintReceipt, shouldPrintReceipt);
                }
                else
                {
                    print.PrintAfterSaleForTipAndSignEnabledTerminals3(shouldPrintReceipt, shouldPrintReceipt);
                }
            }
            // The window is closed only when it exists; the null check skips the call otherwise.
            addSignitureWithTip?.Close();
        }
    }
}
