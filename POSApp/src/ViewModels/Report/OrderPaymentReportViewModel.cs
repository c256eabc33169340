/*
 * Lists a club's card payments in a paged grid, exports the matching payments to an Excel sheet,
 * and marks a single pending, failed or cancelled card payment as paid once its processor confirms
 * it. SetDefaultParams and GenerateAPIParams fill the filters and arm callLoadAPI. ExecuteDataLoad
 * then calls POSDataAccess.GetOrderPaymentsReport, and its callback flattens each
 * AdditionalPaymentDetailsResponse into an OrderPaymentReportDetailsResponse row in OrderPayments
 * and DataSource. OnOrderPaymentsExport sends the same query without paging into
 * ExcelOrderPaymentData. OnPaymentMarkAsPaidOrder re-queries the processor, builds a
 * PaymentRequestBody through SetPaymentMethodsAfterComplete2 and hands it to PaymentBaseViewModel,
 * whose reply comes back to PaymentCompleteEventRaised to reload the grid.
 */
namespace POSApp.ViewModels.Report
{ 
    using ResponseStatus = RestSharp.ResponseStatus;
    using Newtonsoft.Json;
    using POSApp.ApplicationModules.Logging;
    using POSApp.Behaviours;
    using POSApp.Common;
    using POSApp.Data;
    using POSApp.Data.DataModels;
    using POSApp.Data.DataModels.RequestBody;
    using POSApp.Data.DataModels.Settings;
    using POSApp.Data.DataModels.Spreedly;
    using POSApp.Data.Repository;
    using POSApp.DataAccessHelper;
    using POSApp.Handler;
    using POSApp.Models;
    using POSApp.ViewModels.Payment;
    using RestSharp;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Configuration;
    using System.Linq;
    using System.Net;
    using System.Windows;
    using System.Windows.Input;
    using Telerik.Windows.Controls;
    using System.Collections.ObjectModel;
    using Point = System.Windows.Point;
    
    /// <summary>
    /// Exported to the Managed Extensibility Framework under its own type, so importers ask for
    /// OrderPaymentReportViewModel itself. The paging members used below (pageToLoad, currentPage,
    /// PageSize, DataSource, isPaged, Sorting, StartDate, EndDate, APIStartDate, APIEndDate) are
    /// inherited from DataGridViewModelBase.
    /// </summary>
    [Export(typeof(OrderPaymentReportViewModel))]
    public class OrderPaymentReportViewModel : DataGridViewModelBase
    {
        #region Variables

        /// <summary>
        /// Rows gathered across pages for the current filter set. A page-1 reply starts a new
        /// collection and later pages add to it. Its Count also decides whether callLoadAPI stays
        /// armed after a reply.
        /// </summary>
        private ObservableCollection<OrderPaymentReportDetailsResponse> _OrderPayments;

        /// <summary>
        /// Working buffer for one export. It is refilled from the unpaged reply, turned into a
        /// sheet, and then cleared.
        /// </summary>
        private ObservableCollection<OrderPaymentReportDetailsExport> excelOrderPaymentData;

        /// <summary>
        /// Dropdown entries. They are built once by InitCommand, and SetDefaultParams depends on
        /// this list being filled before it runs.
        /// </summary>
        private List<PaymentTypeList> _PaymentTypeList;
        /// <summary>
        /// The Id of SelectedPaymentType, sent to the server as the payment-method filter.
        /// ExecuteDataLoad overwrites it on every load, so a value set directly is replaced on the
        /// next load.
        /// </summary>
        private string _SelectedPaymentTypeString;
        /// <summary>
        /// The dropdown choice. Either null or the entry with a null Id sends no payment-method
        /// filter, because both give a null SelectedPaymentTypeString.
        /// </summary>
        private PaymentTypeList selectedPaymentType;

        /// <summary>
        /// Raw text of the order-id box. It is parsed with Convert.ToInt32 only when a request is
        /// built.
        /// </summary>
        private string _SearchOrderId;
        /// <summary>
        /// Raw text of the card-digits box. It is sent as typed, and only blank text is turned into
        /// null.
        /// </summary>
        private string _SearchFirst6ORLast4;
        /// <summary>
        /// Raw text of the auth-code box. It is sent as typed, and only blank text is turned into
        /// null.
        /// </summary>
        private string _SearchAuthCode;
        /// <summary>
        /// Gate for ExecuteDataLoad. True means the next load queries the server. It is cleared
        /// after a reply that leaves fewer than 100 rows in OrderPayments.
        /// </summary>
        private bool callLoadAPI;

        #endregion

        #region properties

        /// <summary>
        /// Bound to the grid's row list. Replacing the collection on a page-1 reply raises the
        /// change notification, so the binding picks up the new instance.
        /// </summary>
        public ObservableCollection<OrderPaymentReportDetailsResponse> OrderPayments
        {
            get
            {
                return this._OrderPayments;
            }

            set
            {
                this._OrderPayments = value;
                this.RaisePropertyChanged("OrderPayments");
            }
        }

        /// <summary>
        /// Exposed with change notification so a view can observe the export buffer. Its contents
        /// last only for the length of one export reply.
        /// </summary>
        public ObservableCollection<OrderPaymentReportDetailsExport> ExcelOrderPaymentData
        {
            get
            {
                return this.excelOrderPaymentData;
            }

            set
            {
                this.excelOrderPaymentData = value;
                this.RaisePropertyChanged("ExcelOrderPaymentData");
            }
        }

        /// <summary>
        /// Bound as the dropdown's item source. The order of the entries comes from
        /// GetPaymentMethods.
        /// </summary>
        public List<PaymentTypeList> PaymentTypeList
        {
            get
            {
                return this._PaymentTypeList;
            }

            set
            {
                this._PaymentTypeList = value;
                this.RaisePropertyChanged("PaymentTypeList");
            }
        }

        /// <summary>
        /// Written by ExecuteDataLoad from SelectedPaymentType. OnOrderPaymentsExport reads
        /// whatever the last load left here, so a new dropdown choice reaches the export only after
        /// a reload.
        /// </summary>
        public string SelectedPaymentTypeString
        {
            get
            {
                return this._SelectedPaymentTypeString;
            }

            set
            {
                this._SelectedPaymentTypeString = value;
                this.RaisePropertyChanged("SelectedPaymentTypeString");
            }
        }

        /// <summary>
        /// Bound to the dropdown selection. Changing it does not query by itself; the value is read
        /// on the next ExecuteDataLoad.
        /// </summary>
        public PaymentTypeList SelectedPaymentType
        {
            get
            {
                return this.selectedPaymentType;
            }

            set
            {
                this.selectedPaymentType = value;
                this.RaisePropertyChanged("SelectedPaymentType");
            }
        }

        /// <summary>
        /// Kept as a string so the box can be empty. ExecuteDataLoad nulls a blank, zero or
        /// negative value before sending it.
        /// </summary>
        public string SearchOrderId
        {
            get
            {
                return this._SearchOrderId;
            }

            set
            {
                this._SearchOrderId = value;
                this.RaisePropertyChanged("SearchOrderId");
            }
        }

        /// <summary>
        /// Filter on the stored First6 or Last4 card digits. Matching is done by the server.
        /// </summary>
        public string SearchFirst6ORLast4
        {
            get
            {
                return this._SearchFirst6ORLast4;
            }

            set
            {
                this._SearchFirst6ORLast4 = value;
                this.RaisePropertyChanged("SearchFirst6ORLast4");
            }
        }

        /// <summary>
        /// Filter on the approval code stored with the payment.
        /// </summary>
        public string SearchAuthCode
        {
            get
            {
                return this._SearchAuthCode;
            }

            set
            {
                this._SearchAuthCode = value;
                this.RaisePropertyChanged("SearchAuthCode");
            }
        }

        /// <summary>
        /// Stored in the base class's property store through GetPropertyValue and SetPropertyValue,
        /// not in a field.
        /// </summary>
        public bool IsBusy
        {
            get { return this.GetPropertyValue<bool>("IsBusy"); }
            set { this.SetPropertyValue<bool>(value, "IsBusy"); }
        }

        /// <summary>
        /// Row action. Its parameter is expected to be the clicked
        /// OrderPaymentReportDetailsResponse.
        /// </summary>
        public ICommand PaymentMarkAsPaidOrderCommand { get; set; }

        /// <summary>
        /// Takes no parameter; the export reads all of its filters from this view model's
        /// properties.
        /// </summary>
        public ICommand ExportToExcelCommand { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// InitCommand runs synchronously, so the spinner is already collapsed again by the time
        /// the constructor returns.
        /// </summary>
        public OrderPaymentReportViewModel()
        {
            this.SpinnerVisibility = Visibility.Visible;
            this.InitCommand();
            this.SpinnerVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Must run before SetDefaultParams, which searches PaymentTypeList for the null-Id entry.
        /// </summary>
        private void InitCommand()
        {
            this.PaymentTypeList = GetPaymentMethods();
            // Arming the gate here makes the very first ExecuteDataLoad query even if the grid
            // already has an empty DataSource.
            this.callLoadAPI = true;
            // The unqualified DelegateCommand hands its object parameter to
            // OnPaymentMarkAsPaidOrder, so the clicked row reaches the handler. The Prism command
            // below has no parameter.
            this.PaymentMarkAsPaidOrderCommand = new DelegateCommand(OnPaymentMarkAsPaidOrder);
            this.ExportToExcelCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(this.OnOrderPaymentsExport);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs a query only when the grid is empty or callLoadAPI is set. GenerateAPIParams and
        /// SetDefaultParams set callLoadAPI; a short page clears it. Otherwise, repeated paging
        /// requests return without calling the server.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            // With no rows yet, the load is forced and starts at the requested page, whatever
            // callLoadAPI says.
            if (DataSource == null)
            {
                this.callLoadAPI = true;
                this.currentPage = pageToLoad;
            }
            else
            {
                // A non-null but empty grid is treated like no grid. A filter that returned
                // nothing can still be queried again on the next paging request.
                if (DataSource.Count == 0)
                {
                    this.callLoadAPI = true;
                    this.currentPage = pageToLoad;
                }
            }

            // Reached with rows present and the gate cleared by an earlier short reply. Paging
            // requests then stop here without a request.
            if (!this.callLoadAPI)
            {
                return;
            }

            try
            {
                // An empty sort falls back to newest first by ID, so the first load has a stable
                // order.
                if (Sorting == string.Empty)
                {
                    Sorting = "ID";
                    Order = "Descending";
                }

                // The "All Payment Methods" entry has a null Id, so choosing it sends no
                // payment-method filter. The other entries send their CommonConstants method id.
                this.SelectedPaymentTypeString = this.SelectedPaymentType != null ? this.SelectedPaymentType.Id : null;

                if (this.SelectedPaymentTypeString == "All Payment Methods")
                {
                    this.SelectedPaymentType = null;
                }

                // EndDate is reformatted on every load, so a changed end date applies even without
                // GenerateAPIParams. APIStartDate keeps the value from the last GenerateAPIParams.
                // Convert.ToDateTime on a null EndDate gives DateTime.MinValue, which is sent as
                // 0001-01-01.
                this.APIEndDate = Convert.ToDateTime(EndDate).ToString("yyyy-MM-dd");
                // currentPage follows the requested page while the request is in flight.
                // CurrentPage is overwritten with the server's Page when the reply arrives.
                this.currentPage = this.pageToLoad;
                // A blank, zero or negative order id means "no order filter".
                // Convert.ToInt32(null) returns 0, so the call below then passes 0. Text that is
                // not a whole number throws FormatException, which the catch below shows to the
                // user.
                if (string.IsNullOrWhiteSpace(this.SearchOrderId) || Convert.ToInt32(this.SearchOrderId) <= 0)
                {
                    this.SearchOrderId = null;
                }

                // Blank search boxes become null so they are sent as absent filters, not as
                // empty-string matches.
                if (string.IsNullOrWhiteSpace(this.SearchAuthCode))
                {
                    this.SearchAuthCode = null;
                }

                if (string.IsNullOrWhiteSpace(this.SearchFirst6ORLast4))
                {
                    this.SearchFirst6ORLast4 = null;
                }

                this.SpinnerVisibility = Visibility.Visible;
                // The callback may run off the UI thread. The Aborted branch marshals to the
                // Dispatcher before touching the view.
                POSDataAccess.GetOrderPaymentsReport(
                                                   ApplicationData.Instance.SelectedCourse.Club.ClubId,
                                                   Convert.ToInt32(this.SearchOrderId),
                                                   this.APIStartDate,
                                                   this.APIEndDate,
                                                   this.SearchAuthCode,
                                                   this.SearchFirst6ORLast4,
                                                   this.SelectedPaymentTypeString,
                                                   this.pageToLoad,
                                                   this.PageSize,
                                                   (xx) =>
                                                   {
                                                       // A 401 logs the user out and leaves the grid as it
                                                       // was.
                                                       if (xx.StatusCode == HttpStatusCode.Unauthorized)
                                                       {
                                                           this.LogoutonUnAuthorizedAccess();
                                                           this.SpinnerVisibility = Visibility.Collapsed;
                                                       }
                                                       else if (xx.StatusCode == HttpStatusCode.OK)
                                                       {
                                                           var response = JsonConvert.DeserializeObject<AdditionalPaymentDetailsResponseBody>(xx.Content);

                                                           if (string.IsNullOrWhiteSpace(xx.Content))
                                                           {
                                                               this.SpinnerVisibility = Visibility.Collapsed;
                                                               return;
                                                           }

                                                           // Page 1, or the first load, starts a fresh list.
                                                           // Later pages add their records to the rows already
                                                           // held.
                                                           if (this.OrderPayments == null || this.pageToLoad == 1)
                                                           {
                                                               this.OrderPayments = new ObservableCollection<OrderPaymentReportDetailsResponse>();
                                                           }

                                                           // Records are taken in server order, and each
                                                           // becomes exactly one grid row.
                                                           foreach (var payments in response.Record)
                                                           {
                                                               // Only the first linked course user is shown. A
                                                               // payment with no users gets null employee fields,
                                                               // not an error.
                                                               var OrderCourseUsers = payments.OrderCourseUsers?.FirstOrDefault();
                                                               // Card fields use null-conditional reads, so a
                                                               // record without AdditionalPaymentDetails yields a
                                                               // row with those fields null. OrderCourseTerminal is
                                                               // read directly, so every record is expected to
                                                               // carry one.
                                                               var transactionData = new OrderPaymentReportDetailsResponse
                                                               {
                                                                   CourseID = payments.CourseID,
                                                                   PaymentId = payments.PaymentId,
                                                                   OrderId = payments.OrderId,
                                                                   Amount = payments.Amount,
                                                                   CreatedDate = payments.CreatedDate,
                                                                   Type = payments.Type,
                                                                   Status = payments.Status,
                                                                   OrderStatus = payments.OrderStatus,
                                                                   SequenceNumber = payments.SequenceNumber,
                                                                   TransactionKey = payments.AdditionalPaymentDetails?.TransactionKey,
                                                                   TransactionType = payments.AdditionalPaymentDetails?.TransactionType,
                                                                   ApprovalCode = payments.AdditionalPaymentDetails?.ApprovalCode,
                                                                   ReferenceNumber = payments.AdditionalPaymentDetails?.ReferenceNumber,
                                                                   First6 = payments.AdditionalPaymentDetails?.First6,
                                                                   Last4 = payments.AdditionalPaymentDetails?.Last4,
                                                                   CardHolderName = payments.AdditionalPaymentDetails?.CardHolderName,

                                                                   AdminUserId = OrderCourseUsers?.AdminUserId,
                                                                   FirstName = OrderCourseUsers?.FirstName,
                                                                   LastName = OrderCourseUsers?.LastName,
                                                                   UserName = OrderCourseUsers?.UserName,
                                                                   Email = OrderCourseUsers?.Email,
                                                                   Phone = OrderCourseUsers?.Phone,
                                                                   EmployeeColor = OrderCourseUsers?.EmployeeColor,

                                                                   TerminalId = payments.OrderCourseTerminal.TerminalId,
                                                                   CreatedBy = payments.OrderCourseTerminal.CreatedBy,
                                                                   ModifyBy = payments.OrderCourseTerminal.ModifyBy,
                                                               };

                                                               this.OrderPayments.Add(transactionData);
                                                           }


                                                           // The grid list is rebuilt from the whole
                                                           // OrderPayments list, never appended to. For
                                                           // example, page 1 with 100 rows gives 100 rows, and
                                                           // page 2 with 100 more replaces them with all 200.
                                                           // An existing DataSource that is empty is reused as
                                                           // it is.
                                                           if (this.DataSource == null || this.DataSource.Count > 0)
                                                           {
                                                               this.DataSource = new ObservableCollection<object>();
                                                           }

                                                           this.DataSource.AddRange(this.OrderPayments);


                                                           this.ShowViewComponents();

                                                           // Page and TotalPages come from the server reply, so
                                                           // the pager follows what was actually returned, not
                                                           // pageToLoad.
                                                           this.CurrentPage = response.Page;
                                                           this.TotalPages = response.TotalPages;

                                                           this.SpinnerVisibility = Visibility.Collapsed;
                                                           // Fewer than 100 accumulated rows is taken as
                                                           // "nothing more to fetch". Further scroll or page
                                                           // loads are skipped until the filters are
                                                           // regenerated. For example, 37 rows stops paging,
                                                           // while 100 or more keeps callLoadAPI true.
                                                           if (this.OrderPayments.Count < 100)
                                                           {
                                                               this.callLoadAPI = false;
                                                           }
                                                       }
                                                       else if (xx.ResponseStatus == ResponseStatus.Aborted)
                                                       {
                                                           // An aborted request is not reported as an error.
                                                           // Only the view and spinner are restored, on the UI
                                                           // thread.
                                                           Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                           {
                                                               this.ShowViewComponents();
                                                               this.SpinnerVisibility = Visibility.Collapsed;
                                                           }));
                                                       }
                                                       else
                                                       {
                                                           this.SpinnerVisibility = Visibility.Collapsed;
                                                           // Any other status, such as a 500 or a timeout, gets
                                                           // a generic message. The existing rows stay in
                                                           // place.
                                                           MessageBox.Show("Something went wrong");
                                                       }
                                                   });



            }
            catch (Exception e)
            {
                // Catches exceptions raised while the request is being built, such as
                // FormatException from SearchOrderId. The message is shown with the AppDisplayName
                // setting as the caption.
                ApplicationLogger.Error(" OrderPaymentReportViewModel : exception in ExecuteDataLoad : ");
                ApplicationLogger.Error(e);
                MessageBox.Show(e.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// The list order is the dropdown order. The null-Id "All" entry must stay present, because
        /// SetDefaultParams selects the default by finding Id == null.
        /// </summary>
        public static List<PaymentTypeList> GetPaymentMethods()
        {
            // Ids come from CommonConstants.PaymentMethod and the display texts are fixed. The
            // list is rebuilt on every call, so each caller gets its own list.
            var paymentmethods = new List<PaymentTypeList>
                                 {
                                     new PaymentTypeList { Id = null, PaymentType = "All Payment Methods" },
                                     new PaymentTypeList { Id = CommonConstants.PaymentMethod.FirstPayPayment, PaymentType = "FirstPay Payment" },
                                     new PaymentTypeList { Id = CommonConstants.PaymentMethod.POSLink, PaymentType = "POSLink Payment" },
                                     new PaymentTypeList { Id = CommonConstants.PaymentMethod.CardConnectPayment, PaymentType = "Card Connect Payment" },
                                     new PaymentTypeList { Id = CommonConstants.PaymentMethod.CloverConnectPayment, PaymentType = "Clover Connect Payment" },
            };

            return paymentmethods;
        }

        /// <summary>
        /// Exports every matching record in one request. Null page and page size are passed instead
        /// of the grid's paging, so the sheet is not limited to the visible page. It uses the same
        /// filters as the grid, as they stood after the last ExecuteDataLoad.
        /// </summary>
        private void OnOrderPaymentsExport()
        {
            try
            {
                // The buffer is replaced up front, so rows left over from an earlier export that
                // stopped partway are dropped.
                this.ExcelOrderPaymentData = new ObservableCollection<OrderPaymentReportDetailsExport>();
                this.SpinnerVisibility = Visibility.Visible;
                // Formatted the same way as in ExecuteDataLoad. The search texts are read as they
                // are now; this method does not turn blanks into null.
                this.APIEndDate = Convert.ToDateTime(EndDate).ToString("yyyy-MM-dd");
                // As in ExecuteDataLoad, a null SearchOrderId is passed as 0. Text that is not a
                // whole number throws FormatException into the catch below.
                POSDataAccess.GetOrderPaymentsReport(
                                                   ApplicationData.Instance.SelectedCourse.Club.ClubId,
                                                   Convert.ToInt32(this.SearchOrderId),
                                                   this.APIStartDate,
                                                   this.APIEndDate,
                                                   this.SearchAuthCode,
                                                   this.SearchFirst6ORLast4,
                                                   this.SelectedPaymentTypeString,
                                                   null,
                                                   null,
                                                   (xx) =>
                                                   {
                                                       // After a 401 the callback returns right after
                                                       // logging out and writes no rows.
                                                       if (xx.StatusCode == HttpStatusCode.Unauthorized)
                                                       {
                                                           this.LogoutonUnAuthorizedAccess();
                                                           return;
                                                       }

                                                       if (xx.StatusCode == HttpStatusCode.OK)
                                                       {
                                                           var response = JsonConvert.DeserializeObject<AdditionalPaymentDetailsResponseBody>(xx.Content);

                                                           if (string.IsNullOrWhiteSpace(xx.Content))
                                                           {
                                                               this.SpinnerVisibility = Visibility.Collapsed;
                                                               return;
                                                           }

                                                           // Recreated here in case it was cleared or replaced
                                                           // between the request and the reply.
                                                           if (this.ExcelOrderPaymentData == null)
                                                           {
                                                               this.ExcelOrderPaymentData = new ObservableCollection<OrderPaymentReportDetailsExport>();
                                                           }

                                                           // Only the fields declared on
                                                           // OrderPaymentReportDetailsExport are copied.
                                                           // Employee contact details, terminal and admin id do
                                                           // not appear in the sheet.
                                                           foreach (var payments in response.Record)
                                                           {
                                                               var OrderCourseUsers = payments.OrderCourseUsers?.FirstOrDefault();
                                                               var transactionData = new OrderPaymentReportDetailsExport
                                                               {
                                                                   CourseID = payments.CourseID,
                                                                   PaymentId = payments.PaymentId,
                                                                   OrderId = payments.OrderId,
                                                                   Amount = payments.Amount,
                                                                   CreatedDate = payments.CreatedDate,
                                                                   Type = payments.Type,
                                                                   Status = payments.Status,
                                                                   OrderStatus = payments.OrderStatus,
                                                                   SequenceNumber = payments.SequenceNumber,
                                                                   TransactionKey = payments.AdditionalPaymentDetails?.TransactionKey,
                                                                   TransactionType = payments.AdditionalPaymentDetails?.TransactionType,
                                                                   ApprovalCode = payments.AdditionalPaymentDetails?.ApprovalCode,
                                                                   ReferenceNumber = payments.AdditionalPaymentDetails?.ReferenceNumber,
                                                                   First6 = payments.AdditionalPaymentDetails?.First6,
                                                                   Last4 = payments.AdditionalPaymentDetails?.Last4,
                                                                   CardHolderName = payments.AdditionalPaymentDetails?.CardHolderName,
                                                                   FirstName = OrderCourseUsers?.FirstName,
                                                                   LastName = OrderCourseUsers?.LastName,
                                                               };

                                                               this.ExcelOrderPaymentData.Add(transactionData);
                                                           }

                                                           // No sheet is written when nothing matched. The
                                                           // buffer is cleared after writing, so the next
                                                           // export starts empty.
                                                           if (this.ExcelOrderPaymentData.Count > 0)
                                                           {
                                                               // The sheet title shows StartDate and EndDate as
                                                               // chosen on screen (for example "05 Mar 2024"), not
                                                               // the yyyy-MM-dd strings sent to the API.
                                                               ExcelUtility.WriteDataTableToExcel(
                                                                                                  this.ExcelOrderPaymentData.ConvertToDataTable(),
                                                                                                  "Order Payment Report",
                                                                                                  "OrderPaymentReport",
                                                                                                  "OrderPaymentReport",
                                                                                                  StartDate.Value.ToString("dd MMM yyyy"),
                                                                                                  EndDate.Value.ToString("dd MMM yyyy"));
                                                               this.SpinnerVisibility = Visibility.Collapsed;
                                                               this.ExcelOrderPaymentData.Clear();
                                                           }
                                                           // Also reached when nothing matched, so the spinner
                                                           // is collapsed on the empty path as well.
                                                           this.SpinnerVisibility = Visibility.Collapsed;

                                                       }
                                                       else if (xx.ResponseStatus == ResponseStatus.Aborted)
                                                       {
                                                           // Same handling as the aborted load: no message, and
                                                           // the view and spinner are restored through the
                                                           // Dispatcher.
                                                           Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                           {
                                                               this.ShowViewComponents();
                                                               this.SpinnerVisibility = Visibility.Collapsed;
                                                           }));
                                                       }
                                                       else
                                                       {
                                                           this.SpinnerVisibility = Visibility.Collapsed;
                                                           MessageBox.Show("Something went wrong");
                                                       }
                                                   });
            }
            catch (Exception exc)
            {
                // Covers exceptions raised while the request is built. The message is shown with
                // the AppDisplayName caption.
                ApplicationLogger.Error(" OrderPaymentReportViewModel : exception in OnOrderPaymentsExport : ");
                ApplicationLogger.Error(exc);
                MessageBox.Show(exc.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Marks a card payment as paid only after its processor confirms success. Clover payments
        /// are looked up by TransactionKey. CardConnect payments are looked up by TransactionKey,
        /// or by ReferenceNumber when there is no key. The staff member confirms before the update
        /// is posted. Async void: exceptions are only logged in the catch below.
        /// </summary>
        private async void OnPaymentMarkAsPaidOrder(object obj)
        {
            try
            {
                // A parameter that is not a report row becomes null and falls to the final else,
                // which returns without a message.
                OrderPaymentReportDetailsResponse selectedorder = obj as OrderPaymentReportDetailsResponse;

                this.SpinnerVisibility = Visibility.Visible;

                if (selectedorder != null)
                {
                    // An empty TransactionType is allowed through. Only a non-empty type other
                    // than Credit or Charge is rejected.
                    if (!string.IsNullOrEmpty(selectedorder.TransactionType) && selectedorder.TransactionType != "Credit" && selectedorder.TransactionType != "Charge")
                    {
                        MessageBox.Show("Transaction Type is not supported.");
                        this.SpinnerVisibility = Visibility.Collapsed;
                        return;
                    }
                    // Status is compared case-insensitively against pending, failed and cancelled.
                    // A null status matches none of them and is rejected.
                    if (selectedorder.Status?.ToLower() != "pending" && selectedorder.Status?.ToLower() != "failed" && selectedorder.Status?.ToLower() != "cancelled")
                    {
                        MessageBox.Show("Transaction Status is not supported.");
                        this.SpinnerVisibility = Visibility.Collapsed;
                        return;
                    }
                    //Clover
                    if (selectedorder.Type == "cloverconnect")
                    {
                        if (string.IsNullOrEmpty(selectedorder.TransactionKey))
                        {
                            MessageBox.Show("TransactionKey is empty");
                            this.SpinnerVisibility = Visibility.Collapsed;
                            return;
                        }
                        // The lookup is awaited, so the rest of this method runs only after
                        // CloverConnectDataAccess answers.
                        CloverConnectDataAccess cloverConnectDataAccess = new CloverConnectDataAccess();
                        // TransactionKey is known to be non-empty at this point, so ToString just
                        // passes the same text on.
                        CloverConnectResponsecustom clovercardauthCustom = await cloverConnectDataAccess.GetPaymentDetailsByTransactionKeyAsync(selectedorder?.TransactionKey.ToString());

                        // Three outcomes follow. A null result goes to the last else. A result
                        // without paymentResponse or with IsSuccess false goes to the middle else.
                        // Only a successful lookup is checked against MachineSuccess.
                        if (clovercardauthCustom != null)
                        {
                            if (clovercardauthCustom?.paymentResponse != null && clovercardauthCustom.IsSuccess)
                            {
                                this.SpinnerVisibility = Visibility.Collapsed;
                                // Success is only an exact, case-insensitive match of the Clover
                                // result with MachineSuccess. Anything else, including a missing
                                // result, counts as failed.
                                string status = clovercardauthCustom?.paymentResponse?.payment?.result?.ToLower() == CLoverTransactionStatus.MachineSuccess?.ToLower() ? "success" : "failed";
                                if (status == "success")
                                {
                                    // The Windows Forms MessageBox is used here to get a Yes/No
                                    // answer. Any answer but Yes posts nothing.
                                    var result = System.Windows.Forms.MessageBox.Show("Are you sure, you want to Mark Payment As Paid? ", "Update Confirmation", System.Windows.Forms.MessageBoxButtons.YesNo);
                                    if (result == System.Windows.Forms.DialogResult.Yes)
                                    {
                                        this.SpinnerVisibility = Visibility.Visible;
                                        //using card presentEntryType
                                        string paymentcardpresentType = CloverConnectCardPresentTypes.CP;

                                        // Manual pinpad entry and vaulted cards are recorded as
                                        // card-not-present. Every other entry type, including a
                                        // missing one, stays card-present.
                                        if (clovercardauthCustom?.paymentResponse?.payment?.cardTransaction?.entryType == "PINPAD_MANUAL_ENTRY")
                                        {
                                            paymentcardpresentType = CloverConnectCardPresentTypes.CNP;
                                        }
                                        else if (clovercardauthCustom?.paymentResponse?.payment?.cardTransaction?.entryType == "VAULTED")
                                        {
                                            paymentcardpresentType = CloverConnectCardPresentTypes.CNP;
                                        }
                                        // Stays null unless the response carries a non-empty
                                        // tipAmount. A null tip lets the order pass without an
                                        // employee check.
                                        decimal? tiptotal = null;
                                        if (clovercardauthCustom != null)
                                        {
                                            // Clover reports the tip in cents as a string. "250"
                                            // becomes 2.50. A null or empty tip leaves tiptotal
                                            // null, and the tip field is then sent as null.
                                            if ((clovercardauthCustom.paymentResponse?.payment?.tipAmount != null))
                                            {
                                                if (clovercardauthCustom.paymentResponse?.payment?.tipAmount != "")
                                                {
                                                    tiptotal = Convert.ToDecimal(clovercardauthCustom.paymentResponse?.payment?.tipAmount) / 100;
                                                }
                                            }
                                        }

                                        // A tip must be credited to an employee. An order with a
                                        // tip but no AdminUserId stops here, before anything is
                                        // posted.
                                        if (tiptotal.HasValue)
                                        {
                                            if (!selectedorder.AdminUserId.HasValue)
                                            {
                                                this.SpinnerVisibility = Visibility.Collapsed;
                                                MessageBox.Show("This order does not have any employee associated with it.");
                                                return;
                                            }
                                        }
                                        // Missing approval code and reference become "N/A". The
                                        // STIN is the token prefixed with "CloverConnectToken:",
                                        // or just the prefix when there is no token.
                                        CloverConnectPaymentResponse clovercardauth = new CloverConnectPaymentResponse()
                                        {
                                            CloverConnectApprovalCode = clovercardauthCustom?.paymentResponse?.payment?.cardTransaction?.authCode ?? "N/A",
                                            CloverConnectRetref = clovercardauthCustom?.paymentResponse?.payment?.cardTransaction?.referenceId ?? "N/A",
                                            CloverConnectJsonResponse = JsonConvert.SerializeObject(clovercardauthCustom?.paymentResponse) ?? "N/A",
                                            CloverConnectSTIN = "CloverConnectToken:" + clovercardauthCustom?.paymentResponse?.payment?.cardTransaction?.token,
                                            CloverConnectToken = clovercardauthCustom?.paymentResponse?.payment?.cardTransaction?.token,
                                            AmountPaid = Convert.ToDecimal(selectedorder.Amount),
                                            CardType = CloverConnectPaymentHandler.GetCardBrand(clovercardauthCustom?.paymentResponse?.payment?.cardTransaction?.cardType),
                                            tipAmount = tiptotal,
                                            CardPresentType = paymentcardpresentType,
                                        };
                                        // CloverConnect?.ID is read later, so a null account sends
                                        // a null CloverConnectAccountId rather than throwing.
                                        CloverConnectAccount CloverConnect = CommonFunctions.GetCloverConnectAccountForClub();
                                        // The Clover account goes in the last slot and the
                                        // CardConnect slot is null.
                                        // SetPaymentMethodsAfterComplete2 reads only the account
                                        // that matches paymentType.
                                        PaymentRequestBody paymentMethod = this.SetPaymentMethodsAfterComplete2(selectedorder,
                                                                                                                Convert.ToInt64(selectedorder.PaymentId),
                                                                                                                Convert.ToInt32(selectedorder.SequenceNumber),
                                                                                                                Convert.ToInt64(selectedorder.OrderId),
                                                                                                                clovercardauth,
                                                                                                                Convert.ToDecimal(selectedorder.Amount),
                                                                                                                status,
                                                                                                                PaymentMethodEnum.CloverConnectPayment,
                                                                                                                null,
                                                                                                                null,
                                                                                                                CloverConnect);

                                        // A fresh PaymentBaseViewModel is created for each update
                                        // and is used only to post this request.
                                        PaymentBaseViewModel paymentBaseViewModel = new PaymentBaseViewModel();
                                        // The server update reports back through
                                        // PaymentCompleteEventRaised, which shows any message and
                                        // reloads the grid on success.
                                        paymentBaseViewModel.UpdatePaymentAfterComplete(paymentMethod, this.PaymentCompleteEventRaised);
                                        // Collapsed as soon as UpdatePaymentAfterComplete returns.
                                        // Any message and the reload come later through
                                        // PaymentCompleteEventRaised.
                                        this.SpinnerVisibility = Visibility.Collapsed;
                                    }
                                    else
                                    {
                                        // This else pairs with the Yes/No dialog. Answering No
                                        // lands here and shows this failure text, and nothing is
                                        // posted.
                                        this.SpinnerVisibility = Visibility.Collapsed;
                                        MessageBox.Show("Payment is failed, details will not update on server.");
                                    }
                                }
                                else
                                {
                                    this.SpinnerVisibility = Visibility.Collapsed;
                                    // A lookup that returned a message with a non-OK HTTP status
                                    // shows that message. An OK lookup whose payment did not
                                    // succeed shows the generic failure text.
                                    if (!string.IsNullOrEmpty(clovercardauthCustom?.Message))
                                    {
                                        if (clovercardauthCustom.StatusCode != HttpStatusCode.OK)
                                        {
                                            MessageBox.Show(clovercardauthCustom?.Message);
                                        }
                                        else
                                        {
                                            MessageBox.Show("Payment is failed or not found.");
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show("Payment is failed or not found.");
                                    }

                                }
                            }
                            else
                            {
                                // The lookup returned an object, but it carried no paymentResponse
                                // or IsSuccess was false. The server message is preferred over the
                                // generic text.
                                this.SpinnerVisibility = Visibility.Collapsed;
                                if (!string.IsNullOrEmpty(clovercardauthCustom?.Message))
                                {
                                    MessageBox.Show(clovercardauthCustom?.Message);
                                }
                                else
                                {
                                    MessageBox.Show("Transaction is not valid");
                                }
                            }
                        }
                        else
                        {
                            // clovercardauthCustom is null here, so the Message test is always
                            // false and the generic text is what appears.
                            this.SpinnerVisibility = Visibility.Collapsed;
                            if (!string.IsNullOrEmpty(clovercardauthCustom?.Message))
                            {
                                MessageBox.Show(clovercardauthCustom?.Message);
                            }
                            else
                            {
                                MessageBox.Show("Transaction is not valid");
                            }
                        }
                    }
                    else if (selectedorder.Type == "cardconnect")
                    {
                        // At least one identifier is needed to query CardConnect.
                        if (string.IsNullOrEmpty(selectedorder.ReferenceNumber) && string.IsNullOrEmpty(selectedorder.TransactionKey))
                        {
                            MessageBox.Show("TransactionKey and ReferenceNumber is empty");
                            this.SpinnerVisibility = Visibility.Collapsed;
                            return;
                        }
                        CardConnectAccount cardPointMerchantAccount = null;
                        // The sale merchant account is used for both the inquiry and the account
                        // id that is saved.
                        cardPointMerchantAccount = CommonFunctions.GetCardConnectAccountForSale();
                        // A missing merchant account throws here. The catch below only logs it, so
                        // the user sees no message.
                        if (cardPointMerchantAccount == null)
                        {
                            ApplicationLogger.Error("CardConnect Merchant Account Not Configured");
                            throw new KeyNotFoundException("CardConnect Merchant Account Not Configured");
                        }
                        // The empty object is overwritten by the inquiry result, which the check
                        // below allows to be null.
                        CardConnectResponsecustom cardauth = new CardConnectResponsecustom();
                        CardConnectDataAccess cardConnect = new CardConnectDataAccess();
                        // TransactionKey is queried as the CardConnect order id and takes
                        // precedence over the retref.
                        if (!string.IsNullOrEmpty(selectedorder.TransactionKey))
                        {
                            cardauth = cardConnect.InquireByOrderid(cardPointMerchantAccount, selectedorder?.TransactionKey);
                        }
                        else
                        {
                            cardauth = cardConnect.InquireByretref(cardPointMerchantAccount, selectedorder?.ReferenceNumber);
                        }

                        // Only respstat "A" is taken as approved. Declines and retries fall to the
                        // message branch below, which prefers the processor's resptext.
                        if (cardauth != null && (cardauth.paymentResponse?.respstat?.Equals("A") ?? false) && cardauth.IsSuccess)
                        {
                            this.SpinnerVisibility = Visibility.Collapsed;
                            CCAuthResponse cardAuthRsponse = cardauth.paymentResponse;
                            this.SpinnerVisibility = Visibility.Collapsed;
                            // cardauth is non-null on this path, so the status depends only on the
                            // HTTP code. A response marked IsSuccess with a non-OK code becomes
                            // "failed" and goes to the else below.
                            string status = cardauth != null && cardauth?.StatusCode == HttpStatusCode.OK ? "success" : "failed";
                            if (status == "success")
                            {
                                // The receipt data is stored as a JSON string so it goes out
                                // inside CardConnectJsonResponse.
                                if (cardAuthRsponse?.receiptData != null)
                                {
                                    cardAuthRsponse.receipt = JsonConvert.SerializeObject(cardAuthRsponse.receiptData);
                                }

                                // The token is copied into account before the response is
                                // serialized, so the stored JSON carries it under both names.
                                cardAuthRsponse.account = cardAuthRsponse.token;

                                // Asked only after the processor has approved the payment.
                                // Answering No shows the failure text and posts nothing.
                                var result = System.Windows.Forms.MessageBox.Show("Are you sure, you want to Mark Payment As Paid? ", "Update Confirmation", System.Windows.Forms.MessageBoxButtons.YesNo);
                                if (result == System.Windows.Forms.DialogResult.Yes)
                                {
                                    this.SpinnerVisibility = Visibility.Visible;

                                    //using card presentEntryType
                                    string paymentcardpresentType = CardConnectCardPresentTypes.CNP;

                                    // This is the opposite default to Clover. Card-not-present
                                    // unless the entry mode is EMV contact or contactless.
                                    if (cardAuthRsponse?.entrymode == "EMV Contact")
                                    {
                                        paymentcardpresentType = CardConnectCardPresentTypes.CP;
                                    }
                                    else if (cardAuthRsponse?.entrymode == "Contactless")
                                    {
                                        paymentcardpresentType = CardConnectCardPresentTypes.CP;
                                    }

                                    // Missing authcode and retref become "N/A". The JSON already
                                    // holds the receipt string and the copied account field set
                                    // above.
                                    AuthResponse respAuth = new AuthResponse() { CardConnectApprovalCode = cardAuthRsponse?.authcode ?? "N/A", CardConnectRetref = cardAuthRsponse?.retref ?? "N/A", CardConnectJsonResponse = JsonConvert.SerializeObject(cardAuthRsponse) ?? "N/A" };

                                    // The STIN is the token prefixed with "CardConnectToken:", or
                                    // just the prefix when the token is missing.
                                    respAuth.CardConnectSTIN = "CardConnectToken:" + cardAuthRsponse?.token;

                                    respAuth.CardConnectToken = cardAuthRsponse?.token;
                                    respAuth.AmountPaid = Convert.ToDecimal(selectedorder.Amount);
                                    // The card brand is derived from the binInfo product value of
                                    // the inquiry response.
                                    respAuth.CardType = CardConnectPaymentHandler.GetCardBrand(cardAuthRsponse?.binInfo?.product);
                                    respAuth.CardPresentType = paymentcardpresentType;
                                    // The CardConnect account goes in its own slot and the Clover
                                    // slot is null, so the matching account id is saved.
                                    PaymentRequestBody paymentMethod = this.SetPaymentMethodsAfterComplete2(selectedorder,
                                                                                                            Convert.ToInt64(selectedorder.PaymentId),
                                                                                                            Convert.ToInt32(selectedorder.SequenceNumber),
                                                                                                            Convert.ToInt64(selectedorder.OrderId),
                                                                                                            respAuth,
                                                                                                            Convert.ToDecimal(selectedorder.Amount),
                                                                                                            status,
                                                                                                            PaymentMethodEnum.CardConnectPayment,
                                                                                                            null,
                                                                                                            cardPointMerchantAccount,
                                                                                                            null);

                                    PaymentBaseViewModel paymentBaseViewModel = new PaymentBaseViewModel();
                                    paymentBaseViewModel.UpdatePaymentAfterComplete(paymentMethod, this.PaymentCompleteEventRaised);
                                    this.SpinnerVisibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    // Pairs with the Yes/No dialog: answering No lands here and
                                    // nothing is posted.
                                    this.SpinnerVisibility = Visibility.Collapsed;
                                    MessageBox.Show("Payment is failed, details will not update on server.");
                                }
                            }
                            else
                            {
                                // Approved by respstat, but the inquiry's HTTP status was not OK.
                                this.SpinnerVisibility = Visibility.Collapsed;
                                MessageBox.Show("Payment is failed, details will not update on server.");
                            }
                        }
                        else
                        {
                            this.SpinnerVisibility = Visibility.Collapsed;
                            if (!string.IsNullOrEmpty(cardauth?.paymentResponse?.resptext))
                            {
                                MessageBox.Show(cardauth?.paymentResponse?.resptext);
                            }
                            else if (!string.IsNullOrEmpty(cardauth?.Message))
                            {
                                MessageBox.Show(cardauth?.Message);
                            }
                            else
                            {
                                MessageBox.Show("Transaction is not valid");
                            }
                        }
                    }
                    else
                    {
                        // Any Type other than the two exact processor names ends here before any
                        // processor call.
                        MessageBox.Show("Payment type is not Supported!!");
                        this.SpinnerVisibility = Visibility.Collapsed;
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception exc)
            {
                ApplicationLogger.Error(" OrderPaymentReportViewModel : exception in OnPaymentMarkAsPaidOrder : ");
                ApplicationLogger.Error(exc);
            }
        }

        /// <summary>
        /// Builds the update request for a payment that has already been taken. Order, course,
        /// terminal and user fall back to the current session when the row lacks them. response
        /// must be an AuthResponse for CardConnect or a CloverConnectPaymentResponse for Clover.
        /// Any other object leaves the card fields unset without error.
        /// </summary>
        public PaymentRequestBody SetPaymentMethodsAfterComplete2(
                                                                 OrderPaymentReportDetailsResponse selectedorder,
                                                                 long PaymentMethodID,
                                                                 int Sequence,
                                                                 long OrderID,
                                                                 object response,
                                                                 decimal AmountPaid,
                                                                 string paymentStatus,
                                                                 PaymentMethodEnum paymentType,
                                                                 FirstPayAccount firstPayAccount,
                                                                 CardConnectAccount cardConnect,
                                                                 CloverConnectAccount CloverConnect,
                                                                 CustomerWalletDetails customerWalletDetails = null)
        {
            // Starts from defaults, so any field not set below keeps its PaymentRequestBody
            // default.
            var paymentMethod = new PaymentRequestBody();
            // The order id, payment type, amount and status are logged separately so each update
            // can be traced.
            ApplicationLogger.Info("SetPaymentMethodsAfterComplete2 : Order ID - " + OrderID);
            ApplicationLogger.Info("SetPaymentMethodsAfterComplete2 : paymentType - " + paymentType);
            ApplicationLogger.Info("SetPaymentMethodsAfterComplete2 : AmountPaid - " + AmountPaid);
            ApplicationLogger.Info("SetPaymentMethodsAfterComplete2 : paymentStatus - " + paymentStatus);
            // The full processor response is written to the info log, token included.
            ApplicationLogger.Info("SetPaymentMethodsAfterComplete2 : response - " + JsonConvert.SerializeObject(response));

            // The enum's numeric value is sent as PaymentType.
            paymentMethod.PaymentType = (int)paymentType;
            paymentMethod.OrderID = OrderID;
            // Rows without a course id are posted against the currently selected course.
            paymentMethod.CourseID = selectedorder.CourseID ?? ApplicationData.Instance.SelectedCourse.ID;
            // The employee linked to the order is recorded as the modifier. The logged-in user is
            // used only when there is none.
            paymentMethod.ModifyBy = selectedorder.AdminUserId != null ? selectedorder.AdminUserId.ToString() : ApplicationData.Instance.CurrentUser.Id;
            // Falls back to the session terminal. If both are null, .Value throws
            // InvalidOperationException.
            paymentMethod.TerminalID = selectedorder.TerminalId ?? ApplicationData.Instance.TerminalId.Value;
            // AdminUserId is set only when the order has one, so the request keeps its default
            // otherwise.
            if (selectedorder.AdminUserId != null)
            {
                // Inside this check the value is non-null, so the ?? only converts long? to long.
                paymentMethod.AdminUserId = selectedorder.AdminUserId ?? default(long);
            }

            paymentMethod.Amount = AmountPaid;
            // Both callers in this class pass the row's PaymentId here, so PaymentMethodID
            // identifies the payment being updated.
            paymentMethod.PaymentMethodID = PaymentMethodID;
            // Both callers above reach this method only when status is "success", so "success" is
            // the value they send.
            paymentMethod.PaymentStatus = paymentStatus;
            paymentMethod.SequenceNumber = Sequence;

            // Other payment types get only the common fields above.
            switch (paymentType)
            {
                case PaymentMethodEnum.CardConnectPayment:
                    if (response != null)
                    {
                        // An object of another type gives null here, and every CardConnect field
                        // is then left unset.
                        var paymentResponse = response as AuthResponse;
                        if (paymentResponse != null)
                        {
                            paymentMethod.CardConnectApprovalCode = paymentResponse.CardConnectApprovalCode ?? "N/A";
                            paymentMethod.CardConnectRetref = paymentResponse.CardConnectRetref ?? "N/A";
                            paymentMethod.CardConnectJsonResponse = paymentResponse.CardConnectJsonResponse ?? "N/A";
                            paymentMethod.CardConnectSTIN = paymentResponse.CardConnectSTIN ?? "N/A";
                            paymentMethod.CardConnectToken = paymentResponse.CardConnectToken;
                            paymentMethod.CardType = paymentResponse.CardType;
                            // A null merchant account sends a null account id.
                            paymentMethod.CardConnectAccountId = cardConnect?.ID;
                            paymentMethod.CardPresentType = paymentResponse.CardPresentType;
                        }
                    }
                    break;
                case PaymentMethodEnum.CloverConnectPayment:
                    if (response != null)
                    {
                        // An object of another type gives null here, and every CloverConnect field
                        // is then left unset.
                        var paymentResponse = response as CloverConnectPaymentResponse;
                        if (paymentResponse != null)
                        {
                            paymentMethod.CloverConnectApprovalCode = paymentResponse.CloverConnectApprovalCode ?? "N/A";
                            paymentMethod.CloverConnectRetref = paymentResponse.CloverConnectRetref ?? "N/A";
                            paymentMethod.CloverConnectJsonResponse = paymentResponse.CloverConnectJsonResponse ?? "N/A";
                            paymentMethod.CloverConnectSTIN = paymentResponse.CloverConnectSTIN ?? "N/A";
                            paymentMethod.CloverConnectToken = paymentResponse.CloverConnectToken;
                            paymentMethod.CardType = paymentResponse.CardType;
                            paymentMethod.CloverConnectAccountId = CloverConnect?.ID;
                            // The tip is copied only in this case; the CardConnect case sends no
                            // tip.
                            paymentMethod.tipAmount = paymentResponse?.tipAmount;
                        }
                    }
                    break;
            }

            // The finished request is logged in full, processor JSON included, before it is
            // returned.
            ApplicationLogger.Info("SetPaymentMethodsAfterComplete : paymentMethod - " + JsonConvert.SerializeObject(paymentMethod));
            return paymentMethod;
        }

        /// <summary>
        /// Any server message is shown first. Status 1 then rebuilds the API parameters and
        /// reloads, so the marked row shows its new status.
        /// </summary>
        public void PaymentCompleteEventRaised(OrderPaymentResponseBody paymentResponse)
        {
            // The message is shown whatever the status, before any reload.
            if (paymentResponse != null && !string.IsNullOrEmpty(paymentResponse.Message))
            {
                MessageBox.Show(paymentResponse.Message);
            }

            // Any status other than 1, or a null reply, leaves the grid as it is.
            if (paymentResponse != null && paymentResponse.Status == 1)
            {
                // GenerateAPIParams sets callLoadAPI again. Without it, ExecuteDataLoad could
                // return early after a short last page.
                this.GenerateAPIParams();
                // Reloads the page that pageToLoad points at, with the date parameters rebuilt
                // from the current StartDate and EndDate.
                this.ExecuteDataLoad();
            }
        }

        /// <summary>
        /// Defaults are today for both dates, with no order, auth code or card-digit filter. The
        /// null-Id "All" entry is selected.
        /// </summary>
        protected override void SetDefaultParams()
        {
            // The time of day is included here, but GenerateAPIParams keeps only the yyyy-MM-dd
            // part.
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            this.SearchOrderId = null;
            // Empty strings here are turned into null by ExecuteDataLoad before the request is
            // sent.
            this.SearchAuthCode = "";
            this.SearchFirst6ORLast4 = "";
            // Picks the "All Payment Methods" entry. PaymentTypeList must already be filled, which
            // the constructor does through InitCommand.
            this.SelectedPaymentType = this.PaymentTypeList.Where(s => s.Id == null).FirstOrDefault();
            // Arming the gate makes the load after a reset query the server even if the previous
            // filters had stopped paging.
            this.callLoadAPI = true;
        }

        /// <summary>
        /// Dates go to the API as yyyy-MM-dd. A null date leaves that parameter null.
        /// </summary>
        protected override void GenerateAPIParams()
        {
            APIStartDate = this.StartDate?.ToString("yyyy-MM-dd");
            APIEndDate = this.EndDate?.ToString("yyyy-MM-dd");

            // isPaged is set for every set of parameters built here.
            isPaged = true;
            // Rebuilt parameters always re-arm the gate, so the next ExecuteDataLoad queries even
            // after a short last page.
            this.callLoadAPI = true;
        }

        #endregion

        #region supporting class
        /// <summary>
        /// The paged reply. Record holds one page, or every match when page and size are sent as
        /// null.
        /// </summary>
        public class AdditionalPaymentDetailsResponseBody : BaseResponseBody
        {
            /// <summary>
            /// Iterated directly by both callbacks, so an OK reply is expected to include Record.
            /// </summary>
            public List<AdditionalPaymentDetailsResponse> Record { get; set; }

            /// <summary>
            /// Copied into CurrentPage and TotalPages after each load, so the pager follows the
            /// server.
            /// </summary>
            public int? Page { get; set; }
            public int? TotalPages { get; set; }
        }

        /// <summary>
        /// One payment as returned by the server. Card details, users and terminal are nested.
        /// </summary>
        public class AdditionalPaymentDetailsResponse
        {
            public long? CourseID { get; set; }
            /// <summary>
            /// Non-nullable, so a reply without PaymentId or OrderId gives 0 rather than null.
            /// </summary>
            public long PaymentId { get; set; }
            public long OrderId { get; set; }
            public decimal? Amount { get; set; }
            public DateTime? CreatedDate { get; set; }
            public string Status { get; set; }
            public string Type { get; set; }
            public string OrderStatus { get; set; }
            public int? SequenceNumber { get; set; }
            /// <summary>
            /// May be absent. Every read of it uses ?., which leaves the card fields null.
            /// </summary>
            public AdditionalPaymentDetails AdditionalPaymentDetails { get; set; }

            /// <summary>
            /// Only the first entry is used, and a null or empty list gives null employee fields.
            /// </summary>
            public List<OrderCourseUsers> OrderCourseUsers { get; set; }
            /// <summary>
            /// Read without a null check when rows are built, so each record is expected to carry
            /// it.
            /// </summary>
            public OrderCourseTerminal OrderCourseTerminal { get; set; }
        }

        /// <summary>
        /// Base for both row types, so the card fields are declared once and filled the same way.
        /// </summary>
        public class AdditionalPaymentDetails
        {
            /// <summary>
            /// Used as the CloverConnect lookup key and, when present, as the CardConnect order id
            /// for the inquiry.
            /// </summary>
            public string TransactionKey { get; set; }
            public string ApprovalCode { get; set; }
            /// <summary>
            /// Used for the CardConnect retref inquiry only when TransactionKey is empty.
            /// </summary>
            public string ReferenceNumber { get; set; }
            /// <summary>
            /// Mark-as-paid accepts only "Credit", "Charge" or an empty value.
            /// </summary>
            public string TransactionType { get; set; }
            public string First6 { get; set; }
            public string Last4 { get; set; }
            public string CardHolderName { get; set; }
        }

        /// <summary>
        /// A flattened grid row. It inherits the card fields and copies order, first user and
        /// terminal data.
        /// </summary>
        public class OrderPaymentReportDetailsResponse : AdditionalPaymentDetails
        {
            /// <summary>
            /// May be null. SetPaymentMethodsAfterComplete2 then falls back to the selected
            /// course's ID.
            /// </summary>
            public long? CourseID { get; set; }
            public long PaymentId { get; set; }
            public long OrderId { get; set; }
            public decimal? Amount { get; set; }
            public DateTime? CreatedDate { get; set; }
            /// <summary>
            /// Mark-as-paid accepts "pending", "failed" or "cancelled" in any letter case.
            /// </summary>
            public string Status { get; set; }
            /// <summary>
            /// Must be exactly "cloverconnect" or "cardconnect" for mark-as-paid to reach a
            /// processor.
            /// </summary>
            public string Type { get; set; }
            public string OrderStatus { get; set; }
            public int? SequenceNumber { get; set; }

            /// <summary>
            /// Recorded as the modifier when set, and required when the processor reports a tip.
            /// </summary>
            public long? AdminUserId { get; set; }
            public string UserName { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            /// <summary>
            /// First and last name joined by a space. A missing part leaves a stray space, for
            /// example " Smith".
            /// </summary>
            public string Employee
            {
                get { return this.FirstName + " " + this.LastName; }
            }
            public string Email { get; set; }
            public string Phone { get; set; }
            public string EmployeeColor { get; set; }

            /// <summary>
            /// May be null, in which case the session terminal is used in the update request.
            /// </summary>
            public long? TerminalId { get; set; }
            public string CreatedBy { get; set; }
            public string ModifyBy { get; set; }
        }

        /// <summary>
        /// One linked course user as sent by the server. Only its admin id, names and contact
        /// fields are copied to rows.
        /// </summary>
        public class OrderCourseUsers
        {
            public long Id { get; set; }
            public long? OrderId { get; set; }
            public long? AdminUserId { get; set; }
            public string UserName { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Email { get; set; }
            public string Phone { get; set; }
            public string EmployeeColor { get; set; }
            /// <summary>
            /// Joins the first and last names with a space, so a missing part leaves a leading or
            /// trailing space.
            /// </summary>
            public string Employee
            {
                get { return this.FirstName + " " + this.LastName; }
            }
        }
        /// <summary>
        /// Terminal data attached to a payment. Its CourseID is not copied; rows take CourseID from
        /// the payment record itself.
        /// </summary>
        public class OrderCourseTerminal
        {
            public long? TerminalId { get; set; }
            public string CreatedBy { get; set; }
            public string ModifyBy { get; set; }
            public long? CourseID { get; set; }
        }

        /// <summary>
        /// A reduced row for the Excel sheet. Its properties become the sheet columns through
        /// ConvertToDataTable.
        /// </summary>
        public class OrderPaymentReportDetailsExport : AdditionalPaymentDetails
        {
            /// <summary>
            /// Repeats the payment fields of OrderPaymentReportDetailsResponse so the sheet has the
            /// same leading columns as the grid.
            /// </summary>
            public long? CourseID { get; set; }
            public long PaymentId { get; set; }
            public long OrderId { get; set; }
            public decimal? Amount { get; set; }
            public DateTime? CreatedDate { get; set; }
            public string Status { get; set; }
            public string Type { get; set; }
            public string OrderStatus { get; set; }
            public int? SequenceNumber { get; set; }

            /// <summary>
            /// Only the names of the first linked user are exported, without admin id or contact
            /// details.
            /// </summary>
            public string FirstName { get; set; }
            public string LastName { get; set; }
        }

        #endregion
    }
}
