/*
 * Drives a WPF report of Clover card payments for the selected course. The course's Clover
 * merchant accounts fill a picker, and each data load asks the Clover data-access layer for one
 * page of payments in the chosen date range, optionally filtered by an external payment id. Each
 * returned page is appended to both PaymentData and the base grid's DataSource, and then every
 * loaded element gets derived dollar amounts, a local date and a club order id. Row commands
 * refund, void or download one payment, and a successful refund or void reloads from page one.
 * Export makes its own request for page one with size 100 and writes the rows to an Excel sheet,
 * while the private callLoadAPI flag decides whether another load request is sent at all.
 */
using Microsoft.Practices.Prism.Commands;
using RestSharp;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.DataAccessHelper;
using POSApp.Models;
using POSApp.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Application;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Registered with MEF as an export of its own concrete type.
    /// </summary>
    [Export(typeof(CloverPaymentsReportViewModel))]
    public class CloverPaymentsReportViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// InitCommand runs at construction and reads ApplicationData.Instance.SelectedCourse at
        /// once, so the course must already be set when this view model is created; a null course
        /// makes the constructor throw.
        /// </summary>
        public CloverPaymentsReportViewModel()
        {
            InitCommand();
        }
        /// <summary>
        /// Holds every element loaded since the last page-one load. LoadPaymentData walks this
        /// whole collection, and the grid's DataSource receives the same element instances.
        /// </summary>
        private ObservableCollection<elements> paymentData;
        public ObservableCollection<elements> PaymentData
        {
            get { return paymentData; }
            set
            {
                paymentData = value;
                RaisePropertyChanged("PaymentData");
            }
        }
        /// <summary>
        /// Filled only while an export callback runs, and cleared once the sheet has been written.
        /// </summary>
        private ObservableCollection<ExcelPaymentData> excelPaymentData;
        public ObservableCollection<ExcelPaymentData> ExcelPaymentData
        {
            get { return excelPaymentData; }
            set { excelPaymentData = value; RaisePropertyChanged("ExcelPaymentData"); }
        }
        /// <summary>
        /// Holds one entry per distinct merchant id among the course's Clover accounts, built in
        /// InitCommand.
        /// </summary>
        private List<cloverMerchantID> merchantIDList;
        public List<cloverMerchantID> MerchantIDList
        {
            get
            { return merchantIDList; }
            set
            { merchantIDList = value; RaisePropertyChanged("MerchantIDList"); }
        }
        /// <summary>
        /// Supplies the terminal id and merchant id for every load, refund, void and export. While
        /// it is null, ExecuteDataLoad and the export return without sending a request.
        /// </summary>
        private cloverMerchantID selectedMerchantID;
        public cloverMerchantID SelectedMerchantID
        {
            get
            { return selectedMerchantID; }
            set
            { selectedMerchantID = value; RaisePropertyChanged("SelectedMerchantID"); }
        }
        /// <summary>
        /// Optional filter sent with each load and export. ExecuteDataLoad turns blank or
        /// whitespace-only values into null before sending.
        /// </summary>
        private string _SearchExternalPaymentID;
        public string SearchExternalPaymentID
        {
            get { return _SearchExternalPaymentID; }
            set
            {
                _SearchExternalPaymentID = value;
                RaisePropertyChanged("SearchExternalPaymentID");
            }
        }
        /// <summary>
        /// Refund and void set this from the chosen row's club order id, and the void confirmation
        /// text shows it.
        /// </summary>
        private long? cloverOrderID;

        public long? CloverOrderID
        {
            get { return cloverOrderID; }
            set { cloverOrderID = value; RaisePropertyChanged("CloverOrderID"); }
        }

        /// <summary>
        /// The row commands receive the clicked elements item as their parameter. The export
        /// command takes no parameter.
        /// </summary>
        public ICommand RefundOrderCommand { get; set; }
        public ICommand VoidOrderCommand { get; set; }
        public ICommand PaymentDetailsCommand { get; set; }
        public ICommand ExportToExcelCommand { get; set; }
        /// <summary>
        /// Builds the merchant picker from the course's Clover accounts and selects the first
        /// entry. Accounts that share a merchant id collapse into one entry, whose name and
        /// terminal come from the first matching account. For example, two accounts with merchant
        /// id M and terminals 5 and 9 give a single entry with terminal 5. The method then clears
        /// the search and creates the commands.
        /// </summary>
        private void InitCommand()
        {
            var clubConnectAccounts = ApplicationData.Instance.SelectedCourse.CloverConnectAccounts.ToList();
            // Projecting to an anonymous type with one property lets Distinct compare merchant ids
            // by value.
            var merchantIds = ApplicationData.Instance.SelectedCourse.CloverConnectAccounts.Select(d => new { MerchantId = d.MerchantId }).Distinct().ToList();
            MerchantIDList = new List<cloverMerchantID>();
            callLoadAPI = true;
            foreach (var objMerchant in merchantIds)
            {
                var clubAccount = ApplicationData.Instance.SelectedCourse.CloverConnectAccounts.Where(x => x.MerchantId == objMerchant.MerchantId).FirstOrDefault();
                if (clubAccount != null)
                {
                    MerchantIDList.Add(new cloverMerchantID() { MerchantID = clubAccount.MerchantId, MerchantName = clubAccount.MerchantName, TerminalID = clubAccount.TerminalId });
                }

            }
            // When the course has no accounts, the selection stays null, so loads do nothing.
            if (MerchantIDList != null && MerchantIDList.Count() > 0)
            {
                SelectedMerchantID = MerchantIDList.First();
            }

            SearchExternalPaymentID = null;
            isPaged = true;
            RefundOrderCommand = new Telerik.Windows.Controls.DelegateCommand(OnRefundOrder);
            VoidOrderCommand = new Telerik.Windows.Controls.DelegateCommand(OnVoidOrder);
            PaymentDetailsCommand = new Telerik.Windows.Controls.DelegateCommand(DownloadPaymentDetails);
            // Export uses the parameterless Prism DelegateCommand, while the row commands use
            // Telerik's command type, which passes the clicked row through.
            ExportToExcelCommand = new DelegateCommand(OnCloverPaymentsReportExport);
        }
        /// <summary>
        /// Requests the page held in pageToLoad and merges the result into the grid. A missing or
        /// empty DataSource always reopens loading. This is how the reload after a refund or void
        /// gets past the callLoadAPI gate once the data source has been cleared.
        /// </summary>
        public override void ExecuteDataLoad()
        {

            if (this.DataSource == null)
            {
                callLoadAPI = true;
                this.currentPage = this.pageToLoad;
            }
            else if (this.DataSource.Count == 0)
            {
                callLoadAPI = true;
                this.currentPage = this.pageToLoad;
            }
            // After a short page has cleared callLoadAPI, further calls stop here until the
            // parameters are regenerated or the data source is emptied.
            if (!callLoadAPI)
                return;
            try
            {
                // Only an empty string triggers the default sort. A null Sorting is left as it is.
                if (string.Empty == Sorting)
                {
                    //default sorting
                    this.Sorting = "ID";
                    this.Order = "Descending";
                }
                if (selectedMerchantID == null)
                    return;
                // APIEndDate is rebuilt from EndDate on every load, replacing the value
                // GenerateAPIParams set.
                APIEndDate = Convert.ToDateTime(EndDate).ToString("yyyy-MM-dd");

                this.currentPage = pageToLoad;
                // Blank input is passed as null rather than as whitespace.
                if (string.IsNullOrWhiteSpace(SearchExternalPaymentID))
                {
                    SearchExternalPaymentID = null;
                }
                SpinnerVisibility = Visibility.Visible;
                {

                    // The request handle is stored in CurrentDataLoadRequestHandle, and the
                    // response is handled in the callback below.
                    this.CurrentDataLoadRequestHandle = CloverConnectDataAccess.GetCloverPaymentTransactionList(
                     selectedMerchantID.TerminalID, ApplicationData.Instance.SelectedCourse.Club.ClubId, selectedMerchantID.MerchantID, SearchExternalPaymentID, APIStartDate, APIEndDate, pageToLoad, PageSize, (x) =>
                     {
                         // A 401 response logs the user out and hides the spinner without touching
                         // the collections.
                         if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                         {
                             this.LogoutonUnAuthorizedAccess();
                             this.SpinnerVisibility = Visibility.Collapsed;
                             return;
                         }
                         if (x.StatusCode == System.Net.HttpStatusCode.OK)
                         {
                             var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CloverConnectResponsecustom>(x.Content);
                             // A success response without a report body ends the load and leaves
                             // the collections unchanged.
                             if (response.CloverPaymentReportResponse == null)
                             {
                                 this.SpinnerVisibility = Visibility.Collapsed;
                                 return;
                             }
                             else
                             {
                                 // Page one starts a fresh PaymentData and later pages append to
                                 // it. After a refund or void reload, only the newly fetched rows
                                 // remain.
                                 if (this.PaymentData == null || pageToLoad == 1)
                                 {
                                     this.PaymentData = new ObservableCollection<elements>();
                                 }
                                 Telerik.Windows.Controls.CollectionExtensions.AddRange(this.PaymentData, response.CloverPaymentReportResponse.elements);
                                 // The page is copied into a separate collection and added to
                                 // DataSource as objects, so both collections reference the same
                                 // elements.
                                 var tempData = new ObservableCollection<elements>(response.CloverPaymentReportResponse.elements);
                                 if (this.DataSource == null)
                                 {
                                     this.DataSource = new ObservableCollection<object>();
                                 }
                                 Telerik.Windows.Controls.CollectionExtensions.AddRange<object>(this.DataSource, tempData);
                                 ShowViewComponents();
                                 this.SpinnerVisibility = Visibility.Collapsed;

                                 // An empty result skips the derived fields and leaves TotalPages
                                 // unchanged.
                                 if (PaymentData.Count == 0)
                                     return;
                                 LoadPaymentData();
                                 // Reporting one more page than has been loaded lets the grid
                                 // request the next one. For example, after page 3, TotalPages
                                 // becomes 4.
                                 this.TotalPages = pageToLoad + 1;
                                 this.SpinnerVisibility = Visibility.Collapsed;
                                 // A page with fewer than 100 elements is treated as the last one,
                                 // and clearing callLoadAPI makes later calls return early. A page
                                 // of 100 keeps loading open, while a page of 37 closes it.
                                 if (tempData.Count < 100)
                                 {
                                     this.callLoadAPI = false;
                                     return;
                                 }
                             }
                         }
                         else
                         {
                             // A timeout only restores the view and hides the spinner on the UI
                             // dispatcher. Any other non-OK status shows a generic message.
                             if (x.ResponseStatus == RestSharp.ResponseStatus.TimedOut)
                             {
                                 Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                 {
                                     ShowViewComponents();
                                     this.SpinnerVisibility = Visibility.Collapsed;
                                 }));
                             }
                             else
                             {
                                 this.SpinnerVisibility = Visibility.Collapsed;
                                 MessageBox.Show("Something went wrong");
                             }
                         }
                     });
                    this.SpinnerVisibility = Visibility.Collapsed;

                }



            }



            catch (Exception exception)
            {
                // Exceptions raised while preparing or starting the request are shown with the
                // configured AppDisplayName as the caption.
                MessageBox.Show(exception.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Fills display fields on every loaded element from its raw Clover values. Amounts arrive
        /// in cents, so an amount of 1250 becomes 12.50. createdTime is taken as milliseconds since
        /// the Unix epoch in UTC, converted to local time and formatted as day, short month name
        /// and four-digit year. Because the loop covers all of PaymentData, earlier pages are
        /// recomputed each time a new page arrives.
        /// </summary>
        private void LoadPaymentData()
        {
            try
            {
                DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
                
                double addMiliSeconds = 0;
                foreach (var orderData in PaymentData)
                {
                    // The per-element try skips an element that fails partway and carries on with
                    // the rest. Fields set before the failure keep their new values.
                    try
                    {
                        if (orderData == null)
                        {
                            continue;
                        }
                        // Convert.ToDecimal runs before the division, so the result keeps cents
                        // instead of truncating, as 1250 becoming 12.50 shows.
                        orderData.dollaramount = Convert.ToDecimal(orderData.amount) / 100;
                        orderData.dollartipAmount = Convert.ToDecimal(orderData.tipAmount) / 100;
                        orderData.cloverConnectOrderID = orderData.order.id;
                        addMiliSeconds = Convert.ToDouble(orderData.createdTime);
                        dtDateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
                        dtDateTime = dtDateTime.AddMilliseconds(addMiliSeconds).ToLocalTime();
                        orderData.orderdate = dtDateTime.ToString("dd MMM yyyy");
                        // The club order id is the second underscore-separated part, taken only
                        // when there are at least three parts. "X_4521_Y" gives 4521, while
                        // "X_4521" leaves cluborderID unchanged.
                        if (orderData.externalPaymentId != null)
                        {
                            var strArray = orderData.externalPaymentId.Split('_');

                            if (strArray.Count() > 2)
                            {
                                orderData.cluborderID = Convert.ToInt64(strArray[1]);
                            }
                        }
                    }
                    catch (Exception ex)
                    { }
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Fetches the full payment details for the clicked row and offers to save them as a JSON
        /// file. The save dialog appears only when the call reports IsSuccess and carries a
        /// paymentResponse, and cancelling it writes nothing. Any other outcome shows the server's
        /// error message, or a generic alert when that message is null or empty. Exceptions outside
        /// the file-write block are caught and the method simply returns.
        /// </summary>
        private async void DownloadPaymentDetails(object obj)
        {
            try
            {
                var selectedorder = obj as elements;
                if (selectedorder != null)
                {
                    CloverConnectDataAccess objClover = new CloverConnectDataAccess();
                    CloverConnectResponsecustom Details = await objClover.GetPaymentDetailsAsync(selectedorder?.id);

                    if (Details is object && (Details?.paymentResponse is object) && Details.IsSuccess)
                    {
                        using (System.Windows.Forms.SaveFileDialog objletter = new System.Windows.Forms.SaveFileDialog())
                        {
                            // The suggested file name is "Response_" followed by the payment id.
                            objletter.FileName = "Response_" + selectedorder?.id;
                            objletter.DefaultExt = ".json";
                            objletter.Filter = "Json (.json)|*.json";
                            objletter.FilterIndex = 1;
                            if (objletter.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                try
                                {
                                    // Only paymentResponse is serialized, not the whole response
                                    // wrapper.
                                    string updatedData = Newtonsoft.Json.JsonConvert.SerializeObject(Details?.paymentResponse);

                                    System.IO.File.WriteAllText(objletter.FileName, updatedData);
                                    // The success alert is queued on the UI dispatcher.
                                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                    {
                                        AlertManager.ShowAlert("File Downloaded Successfully ...!", duration: 2000);
                                    }));
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message);
                                }
                            }
                        }
                        return;
                    }
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        string message = Details?.errorResponse?.message;
                        if (message != "" && message != null)
                        {
                            AlertManager.ShowAlert(message, duration: 2000);
                        }
                        else
                        {
                            AlertManager.ShowAlert("File Can Not Downloaded ...!", duration: 2000);
                        }
                    }));
                }
            }
            catch (Exception)
            {
                return;
            }
        }
        /// <summary>
        /// Opens the refund popup with the row's dollar amount and club order id, then acts on the
        /// popup's refundAmount. A refundAmount of zero means there is nothing to refund, and the
        /// method stops. An amount equal to the payment's dollar amount marks a full refund: for a
        /// 12.50 payment, entering 12.50 is full and 5.00 is partial. The request carries both the
        /// Clover order id and the payment id.
        /// </summary>
        private void OnRefundOrder(object obj)
        {

            // The command parameter must be an elements row, because the lines below dereference
            // it.
            var selectedorder = obj as elements;
            bool isFullRefund = false;
            decimal paymentAmount = Convert.ToDecimal(selectedorder.dollaramount);
            long? ClvOrderID = selectedorder.cluborderID;
            DialogWindows.RefundCloverOrderPopup objMsg = new DialogWindows.RefundCloverOrderPopup(selectedorder.dollaramount, ClvOrderID);
            objMsg.ShowDialog();
            this.CloverOrderID = selectedorder.cluborderID;
            if (objMsg.refundAmount == 0)
            {

                return;
            }
            if (objMsg.refundAmount == paymentAmount)
            {
                isFullRefund = true;
            }

            {
                this.CurrentDataLoadRequestHandle = CloverConnectDataAccess.RefundCloverPayment(SelectedMerchantID.TerminalID, objMsg.refundAmount, SelectedMerchantID.MerchantID, ApplicationData.Instance.SelectedCourse.Club.ClubId, selectedorder.order.id, selectedorder.id, isFullRefund, (x) =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {

                        this.LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CloverConnectResponsecustom>(x.Content);

                        this.SpinnerVisibility = Visibility.Collapsed;
                        // An error message containing "FAIL" is reported as an already-refunded
                        // payment. Any other error text is shown as it is.
                        if (response.errorResponse != null)
                        {
                            if (response.errorResponse.message.Contains("FAIL"))
                            {
                                AlertManager.ShowAlert("Payment already refunded!", duration: 2000);
                            }
                            else
                            {
                                AlertManager.ShowAlert(response.errorResponse.message, duration: 2000);
                            }
                        }
                        // Success requires payment.result to be exactly "SUCCESS". Resetting to
                        // page one and clearing DataSource makes ExecuteDataLoad reopen loading
                        // and rebuild PaymentData from scratch.
                        if (response.paymentResponse != null && response.paymentResponse.payment.result == "SUCCESS")
                        {
                            AlertManager.ShowAlert("Payment refunded Successfully!", duration: 2000);
                            this.pageToLoad = 1;
                            this.DataSource?.Clear();
                            this.ExecuteDataLoad();
                            return;
                        }
                    }
                    else
                    {
                        // Failure handling matches the load: on a timeout the view is restored on
                        // the UI dispatcher, and otherwise a generic message is shown.
                        if (x.ResponseStatus == RestSharp.ResponseStatus.TimedOut)
                        {
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                ShowViewComponents();
                                this.SpinnerVisibility = Visibility.Collapsed;
                            }));
                        }
                        else
                        {
                            this.SpinnerVisibility = Visibility.Collapsed;
                            MessageBox.Show("Something went wrong");
                        }
                    }
                });
                // The reload is started from the refund callback once the refund succeeds.
            }
        }
        /// <summary>
        /// Method to void the selected payment
        /// </summary>
        /// <param name="obj"></param>
        private void OnVoidOrder(object obj)
        {
            // As with refunds, the parameter must be an elements row.
            var selectedorder = obj as elements;
            this.CloverOrderID = selectedorder.cluborderID;
            // No is the default button, and only Yes goes on to send the void request.
            if (MessageBox.Show("Do you want to void order " + CloverOrderID.ToString() + "?", "Confirm Void", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
            {
                return;
            }

            // The void request carries the Clover order id and payment id but no amount.
            this.CurrentDataLoadRequestHandle = CloverConnectDataAccess.VoidCloverPayment(SelectedMerchantID.TerminalID, selectedMerchantID.MerchantID, ApplicationData.Instance.SelectedCourse.Club.ClubId, selectedorder.order.id, selectedorder.id, (x) =>
            {
                if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CloverConnectResponsecustom>(x.Content);

                    this.SpinnerVisibility = Visibility.Collapsed;
                    if (response.errorResponse != null)
                    {
                        // An error message containing "FAIL" is reported as an already-voided
                        // payment. Any other error text is shown as it is.
                        if (response.errorResponse.message.Contains("FAIL"))
                        {
                            AlertManager.ShowAlert("Payment already voided!", duration: 2000);
                        }
                        else
                        {
                            AlertManager.ShowAlert(response.errorResponse.message, duration: 2000);
                        }
                    }
                    // On "SUCCESS", the same page-one reset as for refunds rebuilds the report.
                    if (response.paymentResponse != null && response.paymentResponse.payment.result == "SUCCESS")
                    {
                        AlertManager.ShowAlert("Payment voided.", duration: 2000);
                        this.pageToLoad = 1;
                        this.DataSource?.Clear();
                        this.ExecuteDataLoad();
                        return;
                    }
                }
                else
                {
                    if (x.ResponseStatus == RestSharp.ResponseStatus.TimedOut)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            ShowViewComponents();
                            this.SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else
                    {
                        this.SpinnerVisibility = Visibility.Collapsed;
                        MessageBox.Show("Something went wrong");
                    }
                }
            });
            // As with refunds, the reload starts from the void callback once the void succeeds.
        }
        /// <summary>
        /// Builds an Excel sheet from its own request for page one with a page size of 100,
        /// independent of the grid's paging. Each element is converted the same way LoadPaymentData
        /// does it: cents to dollars, epoch milliseconds to a local date, and the underscore-split
        /// club order id. The rows go into new ExcelPaymentData objects instead of the grid's
        /// elements. The sheet header uses StartDate and EndDate, so both must have values when the
        /// response arrives.
        /// </summary>
        private void OnCloverPaymentsReportExport()
        {
            try
            {
                DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
                double addMiliSeconds = 0;
                ExcelPaymentData = new ObservableCollection<ExcelPaymentData>();
                this.SpinnerVisibility = Visibility.Visible;
                {
                    // Without a merchant, the export sends no request.
                    if (selectedMerchantID == null)
                        return;
                    // Like ExecuteDataLoad, the export rebuilds APIEndDate from EndDate before
                    // sending.
                    APIEndDate = Convert.ToDateTime(EndDate).ToString("yyyy-MM-dd");
                    this.CurrentDataLoadRequestHandle = CloverConnectDataAccess.ExportCloverPaymentTransactions(
                     selectedMerchantID.TerminalID, ApplicationData.Instance.SelectedCourse.Club.ClubId, selectedMerchantID.MerchantID, SearchExternalPaymentID, APIStartDate, APIEndDate, 1, 100, (x) =>
                     {
                         if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                         {
                             this.LogoutonUnAuthorizedAccess();
                             return;
                         }
                         if (x.StatusCode == System.Net.HttpStatusCode.OK)
                         {
                             var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CloverConnectResponsecustom>(x.Content);
                             if (response.CloverPaymentReportResponse == null)
                             {
                                 return;
                             }
                             else
                             {
                                 foreach (var objData in response.CloverPaymentReportResponse.elements)
                                 {
                                     addMiliSeconds = Convert.ToDouble(objData.createdTime);
                                     dtDateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
                                     dtDateTime = dtDateTime.AddMilliseconds(addMiliSeconds).ToLocalTime();
                                     // Rows whose external id has fewer than three parts get 0 as
                                     // the club order id instead of null.
                                     long cluborderID = 0;
                                     if (objData.externalPaymentId != null)
                                     {
                                         var strArray = objData.externalPaymentId.Split('_');

                                         if (strArray.Count() > 2)
                                         {
                                             cluborderID = Convert.ToInt64(strArray[1]);
                                         }
                                     }
                                     ExcelPaymentData.Add(new ExcelPaymentData()
                                     {
                                         cloverConnectOrderID = objData.order.id,
                                         cluborderID = cluborderID,
                                         Amount = Convert.ToDecimal(objData.amount) / 100,
                                         PaymentDate = dtDateTime.ToString("dd MMM yyyy"),
                                         PaymentID = objData.id,
                                         externalPaymentId = objData.externalPaymentId,
                                         tipAmount = Convert.ToDecimal(objData.tipAmount) / 100
                                     });
                                 }

                                 // When no rows were produced, no file is written.
                                 if (ExcelPaymentData.Count == 0)
                                     return;
                                 // The rows are converted to a DataTable and passed with the
                                 // report title, sheet names and formatted date range to the Excel
                                 // writer.
                                 ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable<POSApp.Models.ExcelPaymentData>(ExcelPaymentData), "Clover Payments Report", "CloverPaymentsReport", "CloverPaymentsReport", this.StartDate.Value.ToString("dd MMM yyyy"), this.EndDate.Value.ToString("dd MMM yyyy"), false, selectedColumns: null);
                                 SpinnerVisibility = Visibility.Collapsed;
                                 // The collection is cleared after writing, and it is also
                                 // replaced at the start of each export, so rows never carry over
                                 // from one export to the next.
                                 ExcelPaymentData.Clear();
                                 this.SpinnerVisibility = Visibility.Collapsed;

                                 return;
                             }
                         }
                         else
                         {
                             if (x.ResponseStatus == RestSharp.ResponseStatus.TimedOut)
                             {
                                 Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                 {
                                     ShowViewComponents();
                                     this.SpinnerVisibility = Visibility.Collapsed;
                                 }));
                             }
                             else
                             {
                                 this.SpinnerVisibility = Visibility.Collapsed;
                                 MessageBox.Show("Something went wrong");
                             }
                         }
                     });
                    this.SpinnerVisibility = Visibility.Collapsed;

                }
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Resets the report to today's date range with no merchant selected. While
        /// SelectedMerchantID is null, loads return before sending any request. The search is set
        /// to an empty string, which ExecuteDataLoad later turns into null.
        /// </summary>
        protected override void SetDefaultParams()
        {
            this.StartDate = DateTime.Now;
            this.EndDate = DateTime.Now;
            this.callLoadAPI = true;
            SearchExternalPaymentID = "";
            SelectedMerchantID = null;
        }
        /// <summary>
        /// Formats the dates as yyyy-MM-dd for the API, and a null date gives a null value. It also
        /// turns paging and loading back on, so a new search runs even after a short last page has
        /// cleared callLoadAPI.
        /// </summary>
        protected override void GenerateAPIParams()
        {
            this.APIStartDate = StartDate?.ToString("yyyy-MM-dd");
            this.APIEndDate = EndDate?.ToString("yyyy-MM-dd");
            this.isPaged = true;
            this.callLoadAPI = true;
        }
        /// <summary>
        /// ExecuteDataLoad reads this gate. InitCommand, both parameter hooks and any load that
        /// finds DataSource empty set it to true. It is cleared only when a page returns fewer than
        /// 100 elements.
        /// </summary>
        private bool callLoadAPI;
        /// <summary>
        /// Entry in the merchant picker. TerminalID is nullable and is passed unchanged to every
        /// data-access call.
        /// </summary>
        public class cloverMerchantID
        {
            public string MerchantID { get; set; }
            public string MerchantName { get; set; }
            public Int64? TerminalID { get; set; }

        }
    }
}
