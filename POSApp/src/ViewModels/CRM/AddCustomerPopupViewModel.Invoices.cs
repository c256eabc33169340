/*
 * Drives the invoice, payment-ledger and playing-history parts of the customer popup. It builds
 * action menus, loads the customer's invoices one page at a time from the server, and routes each
 * chosen action (pay, cash pay, download, mail, regenerate) to its command. Filter, clear and
 * next-page methods set the lowercase page counter invoicecurrentpage and then call
 * InvoicePopulateRecords, whose response callback merges rows into InvoiceMembershipList through
 * the UI Dispatcher and drops repeated Ids. A request answered with Unauthorized logs the user
 * out. After a payment, RefreshPaymentLedger reloads payment history, ledger, purchase history and
 * invoices.
 */
using MahApps.Metro.SimpleChildWindow;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Members;
using POSApp.Events;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.CRM
{
    public partial class AddCustomerPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region "Invoice"


        /// <summary>
        /// Builds the per-invoice action menu and the page-size choices, then starts an invoice
        /// load. Each Id is a StatusAction value that DoOnActionSelection switches on, so an entry
        /// added here with no matching case does nothing when picked. The label "Pay" maps to Due,
        /// which runs the cash-charge command, while "Pay Now" maps to Pay.
        /// </summary>
        public void PopulateStatusData()
        {
            var _statusList = new List<ActionStatus>();

            _statusList.Add(new ActionStatus { Id = (int)StatusAction.Pay, Action = "Pay Now" });
            _statusList.Add(new ActionStatus { Id = (int)StatusAction.Due, Action = "Pay" });
            _statusList.Add(new ActionStatus { Id = (int)StatusAction.Download, Action = "Download" });
            _statusList.Add(new ActionStatus { Id = (int)StatusAction.SendMail, Action = "Send Mail" });
            // Re-Generate is offered only when ApplicationData.Instance.IsMinimumAvailable is
            // false.
            if (!ApplicationData.Instance.IsMinimumAvailable)
            {
                _statusList.Add(new ActionStatus { Id = (int)StatusAction.ReGenerate, Action = "Re-Generate" });
            }

            ActionStatusList = _statusList;
            var _recordList = new List<int> { 10, 20, 30 };

            DisplayRecordList = _recordList;
            // The load uses whatever invoicecurrentpage holds; when it is 1, the list is emptied
            // first.
            InvoicePopulateRecords();
        }
        /// <summary>
        /// Builds the menu for minimum-spend rules. Its Ids are matched in
        /// DoOnActionMinimumSelection. Unlike PopulateStatusData, it loads no data.
        /// </summary>
        public void MinimumPopulateStatusData()
        {
            var _statusList = new List<ActionStatus>();
            _statusList.Add(new ActionStatus { Id = (int)StatusAction.Edit, Action = "Edit" });
            _statusList.Add(new ActionStatus { Id = (int)StatusAction.Delete, Action = "Delete" });
            _statusList.Add(new ActionStatus { Id = (int)StatusAction.Ledger, Action = "Ledger" });
            MinimumActionStatusList = _statusList;
        }


        /// <summary>
        /// Runs the command that matches the picked invoice action and passes it SelectedInvoice. A
        /// null selection gives a null Id, and an Id with no case falls through, so either does
        /// nothing. For example, picking "Pay" (Id of StatusAction.Due) runs
        /// InvoiceCashChargeNowCommand.
        /// </summary>
        private void DoOnActionSelection()
        {
            switch (SelectedActionItem?.Id)
            {
                case (int)StatusAction.Download: DownloadInvoiceCommand.Execute(SelectedInvoice); break;
                case (int)StatusAction.Pay: InvoiceChargeNowCommand.Execute(SelectedInvoice); break;
                case (int)StatusAction.Due: InvoiceCashChargeNowCommand.Execute(SelectedInvoice); break;
                case (int)StatusAction.SendMail: SendInvoiceMailCommand.Execute(SelectedInvoice); break;
                case (int)StatusAction.ReGenerate: ReGenerateInvoiceCommand.Execute(SelectedInvoice); break;
            }

        }

        /// <summary>
        /// Same dispatch for minimum-spend rules, using SelectedMinimumSpendRule as the parameter.
        /// </summary>
        private void DoOnActionMinimumSelection()
        {
            switch (MinimumSelectedActionItem?.Id)
            {

                case (int)StatusAction.Edit: EditMinimumSpendRuleCommand.Execute(SelectedMinimumSpendRule); break;
                case (int)StatusAction.Delete: DeleteMinimumSpendRuleCommand.Execute(SelectedMinimumSpendRule); break;
                case (int)StatusAction.Ledger:
                    // Ledger opens a modal MinimumLedgerPopupView owned by addCustomerPopUp and
                    // hands it the shared EventAggregator. ShowDialog blocks here until the window
                    // closes.
                    MinimumLedgerPopupView reports_view = new MinimumLedgerPopupView(SelectedMinimumSpendRule, EventAggregator) { Owner = addCustomerPopUp }; reports_view.ShowDialog(); break;
            }

        }

        /// <summary>
        /// Requests page invoicecurrentpage of invoices for User.ID, filtered by InvoiceSearchTerm
        /// and the optional date range, with a payment-due flag of 1. Page 1 starts a fresh list.
        /// Any later page is appended to the rows already shown and merged by Id. The callback
        /// checks the status code first, then deserializes the body. All changes to the bound
        /// collection are queued on Application.Current.Dispatcher.
        /// </summary>
        private void InvoicePopulateRecords()
        {
            try
            {
                // Page 1 means a new listing: the view is asked to scroll to the top and the old
                // rows are dropped, so the callback will create a new collection.
                if (invoicecurrentpage == 1)
                {
                    InvoiceShouldScrollToTop = true;
                    InvoiceMembershipList = null;
                }
                IsBusy = true;
                // Copies the private counter into the bound property so the view shows the
                // requested page while the request runs.
                InvoiceCurrentPage = invoicecurrentpage;
                // An unset date stays null, so no bound is sent. A set date is sent as a
                // four-digit year, month and day joined by hyphens.
                invoiceFromDate = InvoiceStartDate == null ? null : Convert.ToDateTime(InvoiceStartDate).ToString("yyyy-MM-dd");
                invoiceToDate = InvoiceEndDate == null ? null : Convert.ToDateTime(InvoiceEndDate).ToString("yyyy-MM-dd");
                // Zero pages until the response reports the real count.
                InvoiceTotalPages = 0;
                int? isPaymentDue = 1;
                POSDataAccess.GetInvoiceForMember(InvoiceSearchTerm, User.ID, invoiceFromDate, invoiceToDate, InvoiceCurrentPage, invoicepagesize, isPaymentDue, xx =>
                {
                    // Unauthorized logs out and leaves the callback before anything else is
                    // updated.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<MembershipInvoiceResponseBody>(xx.Content);

                        // A null Record marks the result empty (InvoiceIsRecordNull) instead of
                        // changing the list.
                        if (response.Record != null)
                        {
                            InvoiceIsRecordNull = false;
                            //Begin Invoke
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // The list is null after a page-1 reset or after a filter cleared
                                // it, so it is recreated before rows are added.
                                if (InvoiceMembershipList == null)
                                    InvoiceMembershipList = new ObservableCollection<MembershipInvoice>();
                                InvoiceMembershipList.AddRange(response.Record.MembershipInvoices.ToList());

                                var newlist = InvoiceMembershipList;
                                // Removes repeated Ids and keeps the first row found for each, in
                                // list order. For example, if the list holds Ids 7 and 8 and the
                                // new page returns 8 and 9, the merged list is 7, 8, 9, and the
                                // earlier row 8 is kept.
                                var query = from x in InvoiceMembershipList select x.Id;

                                var CombineDailyRatesList = new ObservableCollection<MembershipInvoice>();
                                //Fetch distinct ones   
                                foreach (var b in query.Distinct())
                                {
                                    CombineDailyRatesList.Add(newlist.Where(c => c.Id == b).FirstOrDefault());
                                }

                                // Clears and refills the same collection instead of assigning a
                                // new one, so the bound instance stays the same.
                                InvoiceMembershipList.Clear();
                                InvoiceMembershipList.AddRange(CombineDailyRatesList);

                                if (InvoiceMembershipList.Count > 0)
                                {
                                    // Only the first row is flagged, and its isEnable copies
                                    // ButtonChargeNowEnabled. The other rows keep the values they
                                    // arrived with.
                                    InvoiceMembershipList[0].flag = true;
                                    InvoiceMembershipList[0].isEnable = ButtonChargeNowEnabled;
                                }
                                // The server's page number is written to the bound
                                // InvoiceCurrentPage. The private invoicecurrentpage used for the
                                // next request is not changed here.
                                InvoiceTotalPages = response.TotalPages;
                                InvoiceCurrentPage = response.Page;
                                if (invoiceIsSearchMode)
                                {
                                    invoiceIsSearchMode = false;
                                }
                                // Busy is cleared inside the queued work and also at the end of
                                // the callback, which runs right after that work is queued.
                                IsBusy = false;
                            }));
                        }
                        else
                        {
                            // With no Record, the body's Status and Message are still read, and
                            // the empty flag is raised.
                            IsBusy = false;
                            var resData = JObject.Parse(xx.Content);
                            Int64 status = Int64.Parse(((resData.SelectToken("Status")).Value<JValue>()).ToString());
                            string message = (((resData.SelectToken("Message")).Value<JValue>()).ToString());
                            InvoiceIsRecordNull = true;
                        }
                    }
                    else
                    {
                        // Any status other than OK or Unauthorized shows a generic message, and
                        // the current list is kept.
                        MessageBox.Show("Something went wrong");
                    }
                    IsBusy = false;
                }
                );
            }
            catch (Exception ex)
            {
                // Reports exceptions thrown while building or sending the request.
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Restarts the listing at page 1 with the current search term and dates. The list is
        /// cleared before the date check, so a rejected range leaves the grid empty.
        /// </summary>
        private void InvoiceFilter()
        {
            invoiceIsSearchMode = true;
            InvoiceMembershipList = null;
            if (invoiceIsSearchMode)
            {
                invoicecurrentpage = 1;
                InvoiceTotalPages = null;
            }
            // The order check runs only when an end date is set. With no start date,
            // Convert.ToDateTime(null) gives DateTime.MinValue, which is never later than an end
            // date.
            if ((Convert.ToDateTime(InvoiceStartDate) > Convert.ToDateTime(InvoiceEndDate)) && InvoiceEndDate != null)
            {
                MessageBox.Show("Start date is greater than end date.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }


            InvoicePopulateRecords();
        }
        /// <summary>
        /// Resets the search term, the date pickers and the date strings, returns to page 1 in the
        /// all view, and reloads. Because InvoicePopulateRecords rebuilds the date strings from the
        /// now-null pickers, the request carries no date bounds.
        /// </summary>
        private void InvoiceClearSearch()
        {
            InvoiceSearchTerm = string.Empty;
            InvoiceTotalPages = null;
            invoicecurrentpage = 1;
            invoiceToDate = null;
            invoiceFromDate = null;
            InvoiceStartDate = null;
            InvoiceEndDate = null;
            InvoiceShouldScrollToTop = true;
            InvoiceIsAllViewSelected = true;

            InvoicePopulateRecords();
        }
        /// <summary>
        /// The page counter moves forward and the next page is loaded, with or without a search
        /// term.
        /// </summary>
        public void InvoiceGetNextPage()
        {
            // The counter is advanced without comparing it to InvoiceTotalPages. Since it is now
            // above 1, the load appends to the rows already shown.
            invoicecurrentpage++;
            if (string.IsNullOrEmpty(InvoiceSearchTerm) == true)
            {
                if (InvoiceIsAllViewSelected == true)
                {
                    InvoicePopulateRecords();
                }
                else
                {
                    InvoicePopulateRecords();
                }
            }
            else
            {
                InvoicePopulateRecords();
            }
        }
        /// <summary>
        /// Fetches invoices with the overload that takes no search term or due flag, using the
        /// current page, page size and date strings. When the body's Status is 1 and it has a
        /// Record, the fetched page is stored in InvoiceCollection. The spreadsheet itself is built
        /// from InvoiceMembershipList, the rows already loaded on screen.
        /// </summary>
        private void InvoiceExcelExportAll()
        {
            try
            {
                IsBusy = true;
                InvoiceCurrentPage = invoicecurrentpage;
                POSDataAccess.GetInvoiceForMember(User.ID, invoiceFromDate, invoiceToDate, InvoiceCurrentPage, invoicepagesize, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<MembershipInvoiceResponseBody>(xx.Content);
                        if (response.Status == 1)
                        {
                            if (response.Record != null)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    InvoiceCollection = new ObservableCollection<MembershipInvoice>(response.Record.MembershipInvoices);
                                    if (InvoiceMembershipList != null)
                                    {
                                        // Each row becomes an anonymous object whose property
                                        // names become the column names. Start, end and
                                        // payment-due dates are written as day, short month name
                                        // and four-digit year, or as an empty string when missing.
                                        // The Id column is null unless the Id is positive, and
                                        // ClubId appears under the column Profile_ID. The date
                                        // strings are passed along with the table.
                                        ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(InvoiceMembershipList.Select(x => new { ID = x.Id > 0 ? x.Id : null, OpeningBalance = x.OpeningBalance != null ? x.OpeningBalance : null, ClosingBalance = x.ClosingBalance != null ? x.ClosingBalance : null, Start_Date = x.StartDate != null ? x.StartDate.Value.ToString("dd-MMM-yyyy") : string.Empty, End_Date = x.EndDate != null ? x.EndDate.Value.ToString("dd-MMM-yyyy") : string.Empty, Course_Membership_ID = x.CourseMembershipId != null ? x.CourseMembershipId : null, Membership_ID = x.MembershipId != null ? x.MembershipId : null, Profile_ID = x.ClubId != null ? x.ClubId : null, Payment_DueDate = x.PaymentDueDate != null ? Convert.ToDateTime(x.PaymentDueDate).ToString("dd-MMM-yyyy") : string.Empty }).ToList()), "Invoice", "Invoice ", "Invoice", invoiceFromDate, invoiceToDate, false);
                                        IsBusy = false;
                                    }
                                    else
                                    {
                                        IsBusy = false;
                                        // Shown when no invoice list has been loaded on screen.
                                        MessageBox.Show("No membership invoices exist for this Course Membership Id!");
                                    }

                                }));
                            }
                        }
                        else
                        {
                            // A Status other than 1 shows the Message text from the response body.
                            IsBusy = false;
                            var resData = JObject.Parse(xx.Content);
                            string message = (((resData.SelectToken("Message")).Value<JValue>()).ToString());
                            MessageBox.Show(message);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                }
                );
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
        /// <summary>
        /// Starts the listing again from page 1 with the current filters. No date-order check is
        /// done before the reload.
        /// </summary>
        private void ShowAccuralInvoice()
        {
            invoiceIsSearchMode = true;
            InvoiceMembershipList = null;
            if (invoiceIsSearchMode)
            {
                invoicecurrentpage = 1;
                InvoiceTotalPages = null;
            }
            InvoicePopulateRecords();
        }
        /// <summary>
        /// Same page-1 restart and reload as the accrual view, with no date-order check.
        /// </summary>
        private void ShowCashInvoice()
        {
            invoiceIsSearchMode = true;
            InvoiceMembershipList = null;
            if (invoiceIsSearchMode)
            {
                invoicecurrentpage = 1;
                InvoiceTotalPages = null;
            }
            InvoicePopulateRecords();
        }
        /// <summary>
        /// Reloads the list filtered by the invoice's account type and is used for cash invoices
        /// from EditChargeNow. Like InvoicePopulateRecords it changes the bound collection
        /// through the Dispatcher.
        /// </summary>
        private void ChargeCash(MembershipInvoice invoice)
        {
            try
            {
                invoiceIsSearchMode = true;
                InvoiceMembershipList = null;
                if (invoiceIsSearchMode)
                {
                    invoicecurrentpage = 1;
                    InvoiceTotalPages = null;
                }

                if (invoicecurrentpage == 1)
                {
                    // The counter is 1 at this point, so the view scrolls to the top and the list
                    // starts empty.
                    InvoiceShouldScrollToTop = true;
                    InvoiceMembershipList = null;
                }
                IsBusy = true;
                InvoiceCurrentPage = invoicecurrentpage;
                invoiceFromDate = InvoiceStartDate == null ? null : Convert.ToDateTime(InvoiceStartDate).ToString("yyyy-MM-dd");
                invoiceToDate = InvoiceEndDate == null ? null : Convert.ToDateTime(InvoiceEndDate).ToString("yyyy-MM-dd");
                // The last argument is the invoice's AccountType, where InvoicePopulateRecords
                // passes a payment-due flag of 1.
                POSDataAccess.GetInvoiceForMember(InvoiceSearchTerm, User.ID, invoiceFromDate, invoiceToDate, InvoiceCurrentPage, invoicepagesize, invoice.AccountType, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<MembershipInvoiceResponseBody>(xx.Content);

                        // A null MembershipInvoices counts as empty here, the same as a null
                        // Record.
                        if (response.Record != null && response.Record.MembershipInvoices != null)
                        {
                            InvoiceIsRecordNull = false;
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                            if (InvoiceMembershipList == null)
                                InvoiceMembershipList = new ObservableCollection<MembershipInvoice>();
                            InvoiceMembershipList.AddRange(response.Record.MembershipInvoices.ToList());

                            var newlist = InvoiceMembershipList;
                            var query = from x in InvoiceMembershipList select x.Id;

                            var CombineDailyRatesList = new ObservableCollection<MembershipInvoice>();
                            //Fetch distinct ones   
                            foreach (var b in query.Distinct())
                            {
                                CombineDailyRatesList.Add(newlist.Where(c => c.Id == b).FirstOrDefault());
                            }

                            InvoiceMembershipList.Clear();
                            InvoiceMembershipList.AddRange(CombineDailyRatesList);

                            if (InvoiceMembershipList.Count > 0)
                            {
                                InvoiceMembershipList[0].flag = true;
                                InvoiceMembershipList[0].isEnable = ButtonChargeNowEnabled;
                            }

                            //Update Info Header Values
                            InvoiceTotalPages = response.TotalPages;
                            InvoiceCurrentPage = response.Page;
                            if (invoiceIsSearchMode)
                            {
                                invoiceIsSearchMode = false;
                            }
                            }));
                        }
                        else
                        {
                            InvoiceIsRecordNull = true;
                        }
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                    // Busy is cleared only here, after the callback has queued the Dispatcher
                    // work. The queued work itself does not touch IsBusy.
                    IsBusy = false;
                }
                );
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
        /// <summary>
        /// Cash invoices go to ChargeCash. Any other account type opens the payment popup for
        /// User.MemberShipId, prefilled with what is still owed on this invoice. On OK, the amount
        /// typed in the popup is charged against the invoice Id, and every section is reloaded.
        /// </summary>
        private void EditChargeNow(MembershipInvoice membershipInvoice)
        {
            try
            {
                if (membershipInvoice.AccountType == (int)AccountType.Cash)
                {
                    ChargeCash(membershipInvoice);
                }
                else
                {
                    MembershipPaymentPopup paymentcontrol = new MembershipPaymentPopup(null);
                    paymentcontrol.vm.MembershipIdObj.MembershipId = User.MemberShipId;
                    // The membership field is locked, but the amount field is left editable. The
                    // amount charged is read back from that text box, not taken from the prefilled
                    // value.
                    paymentcontrol.MembershipId.IsEnabled = false;

                    // Amount owed is ClosingBalance minus PaidAmount, with a null PaidAmount
                    // counted as 0. For example, 150.00 closing minus 40.00 paid gives 110.00.
                    decimal _RemainingAmount = (decimal)membershipInvoice.ClosingBalance - (membershipInvoice.PaidAmount != null ? (decimal)membershipInvoice.PaidAmount : 0);
                    paymentcontrol.vm.MembershipIdObj.PaymentAmount = _RemainingAmount;
                    paymentcontrol.vm.ClosingBalance = _RemainingAmount;
                    paymentcontrol.MembershipAmount.IsEnabled = true;

                    paymentcontrol.ShowDialog();
                    // The result is compared with the CreditVoucherPopup.Ok constant, so any other
                    // result skips the charge.
                    if (paymentcontrol.Result == CreditVoucherPopup.Ok)
                    {
                        MembershipPaymentEvent membershipPaymentEvent = new MembershipPaymentEvent();
                        membershipPaymentEvent.Customer = new GF_Customer();
                        membershipPaymentEvent.Customer.ID = (long)User.CustomerId;
                        membershipPaymentEvent.Customer.Email = User.Email;
                        membershipPaymentEvent.Customer.FirstName = User.FirstName;
                        membershipPaymentEvent.Customer.LastName = User.LastName;
                        // A new OrderViewModel performs this charge. The cash path uses the shared
                        // ApplicationData.Instance.OrderViewModel instead.
                        OrderViewModel orderViewModel = new OrderViewModel();
                        orderViewModel.ChargeNowPayment(this, membershipPaymentEvent, User.MemberShipId, paymentcontrol.MembershipAmount.Text.ToString().Trim(), membershipInvoice.Id);
                        RefreshPaymentLedger();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// For cash invoices only, charges the amount owed straight away, without a popup. Any
        /// other account type does nothing.
        /// </summary>
        private void InvoiceCashChargeNow(MembershipInvoice membershipInvoice)
        {
            try
            {
                if (membershipInvoice.AccountType == (int)AccountType.Cash)
                {

                    // Amount owed is ClosingBalance minus PaidAmount, with a null PaidAmount
                    // counted as 0. It is then capped at CurrentOutstanding, and a null
                    // CurrentOutstanding counts as 0. For example, 200 closing minus 50 paid gives
                    // 150, and an outstanding of 120 lowers the charge to 120.
                    decimal _RemainingAmount = (decimal)membershipInvoice.ClosingBalance - (membershipInvoice.PaidAmount != null ? (decimal)membershipInvoice.PaidAmount : 0);

                    if (_RemainingAmount > membershipInvoice.CurrentOutstanding.GetValueOrDefault())
                        _RemainingAmount = membershipInvoice.CurrentOutstanding.GetValueOrDefault();

                    MembershipPaymentEvent membershipPaymentEvent = new MembershipPaymentEvent();
                    membershipPaymentEvent.Customer = new GF_Customer();
                    membershipPaymentEvent.Customer.ID = (long)User.CustomerId;
                    membershipPaymentEvent.Customer.Email = User.Email;
                    membershipPaymentEvent.Customer.FirstName = User.FirstName;
                    membershipPaymentEvent.Customer.LastName = User.LastName;
                    // The amount is passed as text from decimal.ToString, which uses the current
                    // culture. The invoice Id, account type and event aggregator go along with it.
                    ApplicationData.Instance.OrderViewModel.CashChargeNowPayment(this, membershipPaymentEvent, User.MemberShipId, _RemainingAmount.ToString().Trim(), membershipInvoice.Id, membershipInvoice.AccountType, EventAggregator);
                    return;
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Saves the invoice PDF in the Downloads folder of the user profile, under a name stamped
        /// with the current time, then opens it when done. Download is disabled while the file
        /// transfers and re-enabled from the completion handler.
        /// </summary>
        private void DownloadInvoice(MembershipInvoice membershipInvoice)
        {
            IsDownloadEnable = false;
            try
            {
                var userProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                var pathDownload = System.IO.Path.Combine(userProfilePath, "Downloads");
                // The stamp is two-digit day, month and year followed by a 12-hour clock hour,
                // minutes and seconds.
                pathDownload = pathDownload + "\\" + "Invoice Download" + DateTime.Now.ToString("ddMMyyhhmmss") + ".pdf";
                // The invoice is chosen by the invoiceId query parameter added to the configured
                // endpoint and download path.
                string UrlRequest = RestConfig.EndPoint + RestConfig.DownloadInvoice + "?invoiceId=" + membershipInvoice.Id.ToString();
                IsBusy = true;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The WebClient is created on the Dispatcher and carries the API key, user
                    // token and POS version headers from RestConfig.
                    var webClient = new WebClient() { Headers = { { RestConfig.ApiKey, RestConfig.ApiKeyValue }, { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue }, { RestConfig.POSVersionKey, RestConfig.POSVersionValue } } };
                    webClient.DownloadFileCompleted += (sender, e) =>
                    {
                        IsBusy = false;

                        // Once the download finishes, completion is reported and the saved PDF is
                        // opened with the default viewer, but only when the download succeeded.
                        if (e.Error == null && !e.Cancelled)
                        {
                            AlertManager.ShowAlert("download complete");
                            Process.Start(pathDownload);
                        }
                        else
                        {
                            MessageBox.Show("Something went wrong");
                        }
                        // Download is re-enabled whether the transfer succeeded, failed or was
                        // cancelled.
                        IsDownloadEnable = true;
                    };
                    webClient.DownloadFileAsync(new Uri(UrlRequest), pathDownload);
                }));
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Asks the server to mail the invoice. On OK, the body's Status and Message are read, and
        /// the message is shown as an alert only when Status is 1. A parse failure is reported
        /// through HandleExceptionErrorMessage.
        /// </summary>
        private void SendInvoiceMail(MembershipInvoice membershipInvoice)
        {
            IsBusy = true;
            POSDataAccess.SendInvoiceMail(membershipInvoice, (xxx) =>
            {
                try
                {
                    if (xxx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xxx.StatusCode == HttpStatusCode.OK)
                    {
                        var resData = JObject.Parse(xxx.Content);
                        Int64 status = Int64.Parse(((resData.SelectToken("Status")).Value<JValue>()).ToString());
                        string message = (((resData.SelectToken("Message")).Value<JValue>()).ToString());
                        if (status == 1)
                        {
                            AlertManager.ShowAlert(message);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                    IsBusy = false;
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    HandleExceptionErrorMessage(true, ex);
                }
            }
            );
        }

        /// <summary>
        /// Asks the server to rebuild the invoice, sending Id 0 when the Id is null. When the
        /// body's Status is 1, the message is shown and the invoice list is reloaded at the current
        /// page counter.
        /// </summary>
        private void ReGenerateInvoice(MembershipInvoice membershipInvoice)
        {
            IsBusy = true;
            POSDataAccess.RegenerateInvoice(membershipInvoice.Id.GetValueOrDefault(), (xxx) =>
            {
                try
                {
                    if (xxx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xxx.StatusCode == HttpStatusCode.OK)
                    {
                        var resData = JObject.Parse(xxx.Content);
                        Int64 status = Int64.Parse(((resData.SelectToken("Status")).Value<JValue>()).ToString());
                        string message = (((resData.SelectToken("Message")).Value<JValue>()).ToString());
                        if (status == 1)
                        {
                            AlertManager.ShowAlert(message);

                            InvoicePopulateRecords();
                        }
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                    IsBusy = false;
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    HandleExceptionErrorMessage(true, ex);
                }
            }
            );
        }

        #endregion

        #region  Membership Ledger

        /// <summary>
        /// Filled in by MEF composition through [Import], so it stays null until the part's imports
        /// are satisfied. The minimum ledger popup and the cash charge both receive it.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator
        {
            get;
            set;
        }
        /// <summary>
        /// When set, OnOpenChargeNowPopup prefills the payment with this amount and locks the
        /// amount field.
        /// </summary>
        public decimal? ProrateAmount
        {
            get { return prorateAmount; }
            set { prorateAmount = value; RaisePropertyChanged(nameof(ProrateAmount)); }
        }

        public ICommand OpenChargeNowPopup { get; set; }
        /// <summary>
        /// Opens the payment popup for User.MemberShipId, not tied to any invoice. On OK, it
        /// charges the amount typed in the popup through the ChargeNowPayment overload that takes
        /// no invoice Id, then reloads every section.
        /// </summary>
        private void OnOpenChargeNowPopup()
        {
            try
            {
                MembershipPaymentPopup paymentcontrol = new MembershipPaymentPopup(null);
                paymentcontrol.vm.MembershipIdObj.MembershipId = User.MemberShipId;
                paymentcontrol.MembershipId.IsEnabled = false;
                if (ProrateAmount != null)
                {
                    paymentcontrol.vm.MembershipIdObj.PaymentAmount = ProrateAmount;
                    paymentcontrol.MembershipAmount.IsEnabled = false;
                }
                paymentcontrol.ShowDialog();
                if (paymentcontrol.Result == CreditVoucherPopup.Ok)
                {
                    MembershipPaymentEvent membershipPaymentEvent = new MembershipPaymentEvent();
                    membershipPaymentEvent.Customer = new GF_Customer();
                    membershipPaymentEvent.Customer.ID = (long)User.CustomerId;
                    membershipPaymentEvent.Customer.Email = User.Email;
                    membershipPaymentEvent.Customer.FirstName = User.FirstName;
                    membershipPaymentEvent.Customer.LastName = User.LastName;
                    OrderViewModel orderViewModel = new OrderViewModel();
                    orderViewModel.ChargeNowPayment(this, membershipPaymentEvent, User.MemberShipId, paymentcontrol.MembershipAmount.Text.ToString().Trim());
                    RefreshPaymentLedger();
                }
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Reloads payment history, ledger, purchase history and invoices, in that order, after
        /// clearing each one's date filters. Payment history also loses its search term and gets a
        /// new collection at page 1. Invoice paging is not reset here, so the invoice load uses
        /// whatever invoicecurrentpage currently holds.
        /// </summary>
        public void RefreshPaymentLedger()
        {
            #region "Ledger"
            PaymentHistoryStartDate = null;
            PaymentHistoryEndDate = null;
            PaymentHistorySearchTerm = null;
            PaymentHistoryMembershipLedgerList = new System.Collections.ObjectModel.ObservableCollection<MembershipLedger>();
            PaymentHistoryShouldScrollToTop = true;
            paymenthistoryurrentPage = 1;
            PaymentHistoryPageSize = paymentHistorypagesize;
            paymentHistoryFromDate = null;
            paymentHistoryToDate = null;
            // Reads the club from ApplicationData.Instance.SelectedCourse, so a course with a club
            // must already be selected.
            PaymentHistoryPopulateRecords(ApplicationData.Instance.SelectedCourse.Club.ClubId, paymenthistoryurrentPage, PaymentHistoryPageSize);

            LedgerStartDate = null;
            LedgerEndDate = null;
            LedgerPopulateRecords();


            // Purchase history gets a new empty collection before LoadPurchaseHistoryData fills
            // it.
            CustomerOrders = new ObservableCollection<CustomerOrder>();
            LoadPurchaseHistoryData();


            InvoiceStartDate = null;
            InvoiceEndDate = null;
            InvoicePopulateRecords();
            #endregion
        }

        #endregion
        #region "Playing History"

        /// <summary>
        /// Like the other playing-history properties, it stores to its backing field and raises
        /// PropertyChanged under its own name, with no checks.
        /// </summary>
        public int PlayingHistoryIndex
        {
            get { return playingHistoryIndex; }
            set
            {
                playingHistoryIndex = value;
                RaisePropertyChanged(nameof(PlayingHistoryIndex));
            }
        }



        public int PlayingHistoryCurrentPage
        {
            get { return playingHistoryCurrentPage; }
            set { playingHistoryCurrentPage = value; RaisePropertyChanged(nameof(PlayingHistoryCurrentPage)); }
        }

        public int? PlayingHistoryTotalPages
        {
            get { return playingHistoryTotalPages; }
            set { playingHistoryTotalPages = value; RaisePropertyChanged(nameof(PlayingHistoryTotalPages)); }
        }



        public CustomersProfileDashboard PlayingHistoryDashboardProfile
        {
            get { return playingHistoryDashboardProfile; }
            set
            {
                playingHistoryDashboardProfile = value; RaisePropertyChanged(nameof(PlayingHistoryDashboardProfile));
            }
        }

        public string PlayingHistorySearchTerm
        {
            get { return playingHistorySearchTerm; }
            set
            {
                playingHistorySearchTerm = value; RaisePropertyChanged(nameof(PlayingHistorySearchTerm));
            }
        }

        public DateTime? PlayingHistoryStartDate
        {
            get { return playingHistoryStartDate; }
            set
            {
                playingHistoryStartDate = value; RaisePropertyChanged(nameof(PlayingHistoryStartDate));


            }
        }
        #endregion"Playing History"
    }


}
