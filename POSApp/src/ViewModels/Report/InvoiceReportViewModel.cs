/*
 * Backs a paged membership-invoice report grid by keeping a date range, search text and
 * payment-status filter, and asking POSDataAccess.GetMembershipInvoice for one page at a time.
 * Each page's records are appended to DataSource on the UI dispatcher. The same query, unpaged,
 * feeds an Excel export, and choosing an action can download one invoice PDF into the user's
 * Downloads folder and open it. Loading and export parse APIStartDate and APIEndDate, which
 * GenerateAPIParams fills from StartDate and EndDate, so that step must have run before either. An
 * unauthorized response logs the user out in both list requests.
 */
using ResponseStatus = RestSharp.ResponseStatus;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Exported to MEF under its concrete type, so importers ask for InvoiceReportViewModel itself
    /// rather than a base type.
    /// </summary>
    [Export(typeof(InvoiceReportViewModel))]
    public class InvoiceReportViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// Set to true by DownloadInvoice and cleared by its completion handler, so it reflects
        /// only an invoice download in progress.
        /// </summary>
        private bool _IsBusy = false;
        public bool IsBusy
        {
            get => _IsBusy;
            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        private List<String> _paymentStatusFilterOptions;
        private string _selectedPaymentStatusFilterOptions;
        /// <summary>
        /// Status value sent to the server; ExecuteDataLoad and OnExcelExport both copy the current
        /// selection into it just before issuing their requests.
        /// </summary>
        private string APISelectedPaymentStatusFilterOptions;

        /// <summary>
        /// Null assignments are ignored, so clearing the selection keeps the old value and triggers
        /// nothing; every non-null assignment runs DoOnActionSelection.
        /// </summary>
        public ActionStatus SelectedActionItem
        {
            get { return GetPropertyValue<ActionStatus>("SelectedActionItem"); }
            set
            {
                if (value != null)
                {
                    SetPropertyValue(value, "SelectedActionItem");
                    DoOnActionSelection();
                }

            }
        }

        public ICommand ExcelExportCommand { get; set; }
        public ICommand DownloadInvoiceCommand { get; set; }
        public List<string> PaymentStatusFilterOptions
        {
            get { return _paymentStatusFilterOptions; }
            set
            {
                _paymentStatusFilterOptions = value;
                RaisePropertyChanged("PaymentStatusFilterOptions");
            }
        }
        public string SelectedPaymentStatusFilterOptions
        {
            get { return _selectedPaymentStatusFilterOptions; }
            set
            {
                _selectedPaymentStatusFilterOptions = value;
                RaisePropertyChanged("SelectedPaymentStatusFilterOptions");
            }
        }
        /// <summary>
        /// Turns paging on and fills the three payment-status choices; SetDefaultParams takes the
        /// first of them, so this list must exist before defaults are applied.
        /// </summary>
        private void InitCommand()
        {
            this.isPaged = true;
            PaymentStatusFilterOptions = new List<String>() { "All", "Paid", "Unpaid" };
        }
        /// <summary>
        /// Commands are wired here; the download command is typed to InvoiceReportDetails, the
        /// record type the report returns.
        /// </summary>
        public InvoiceReportViewModel()
        {
            this.isPaged = true;
            this.InitCommand();
            this.ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            this.ExcelExportCommand = new DelegateCommand(OnExcelExport);
            DownloadInvoiceCommand = new DelegateCommand<InvoiceReportDetails>(DownloadInvoice);
        }

        /// <summary>
        /// Loads only when no rows exist yet, so returning to a view that is already loaded keeps
        /// its rows and filters.
        /// </summary>
        void ViewLoaded()
        {
            if (DataSource == null)
            {
                this.SetDefaultParams();
                this.PopulateRecords();
            }
        }

        protected override void SetDefaultParams()
        {
            // Default range runs from midnight on the first day of the current month to the
            // current moment; on the 15th at noon it covers the 1st through noon on the 15th.
            StartDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            EndDate = DateTime.Now;
            this.SearchText = string.Empty;
            // Picks the first option, "All", so the first load is unfiltered by payment status.
            SelectedPaymentStatusFilterOptions = PaymentStatusFilterOptions.FirstOrDefault();
        }

        /// <summary>
        /// Dates are formatted as year-month-day, so the time of day is dropped; an EndDate of now
        /// becomes today's date, which ExecuteDataLoad parses back to midnight.
        /// </summary>
        protected override void GenerateAPIParams()
        {
            this.APIStartDate = StartDate != null ? ((DateTime)StartDate).ToString("yyyy-MM-dd") : null;
            this.APIEndDate = EndDate != null ? ((DateTime)EndDate).ToString("yyyy-MM-dd") : null;
            this.APISearchText = this.SearchText;
            APISelectedPaymentStatusFilterOptions = SelectedPaymentStatusFilterOptions;
        }
        MembershipInvoice _SelectedInvoice;
        public MembershipInvoice SelectedInvoice
        {
            get => _SelectedInvoice;
            set
            {
                _SelectedInvoice = value;
                RaisePropertyChanged("SelectedInvoice");
            }
        }
        /// <summary>
        /// Requests page pageToLoad of size pageSize with paging on, then appends the returned
        /// records rather than replacing them, so successive pages build up in the grid.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            try
            {
                this.SpinnerVisibility = Visibility.Visible;

                var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                // DateTime.Parse throws on a null string, so a missing API date ends up in the
                // catch block below instead of sending a request.
                var startDate = DateTime.Parse(this.APIStartDate);
                var endDate = DateTime.Parse(this.APIEndDate);
                APISelectedPaymentStatusFilterOptions = SelectedPaymentStatusFilterOptions;

                CurrentDataLoadRequestHandle = POSDataAccess.GetMembershipInvoice(this.SearchText, clubId, startDate, endDate,APISelectedPaymentStatusFilterOptions, true, this.pageToLoad, this.pageSize, Order, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The response is deserialized in the callback, but every change to bound
                        // properties goes through the dispatcher because the grid binds to
                        // DataSource.
                        var result = JsonConvert.DeserializeObject<InvoiceReportDetailsResponseBody>(xx.Content);
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // Only a status of 1 adds rows; any other status still reaches the
                            // lines that restore the view and hide the spinner.
                            if (result.Status == 1)
                            {
                                var res = new ObservableCollection<object>(result.Record.ToList());

                                if (this.DataSource == null)
                                {
                                    this.DataSource = new ObservableCollection<object>();
                                }

                                this.DataSource.AddRange(res);

                                // Server-reported page numbers drive the pager, so CurrentPage
                                // follows what was actually returned.
                                this.CurrentPage = result.Page;
                                this.TotalPages = result.TotalPages;
                            }

                            //Finish the cycle
                            this.ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }));

                    }
                    else if (xx.ResponseStatus == ResponseStatus.TimedOut)
                    {
                        // A timeout restores the view quietly, without a message.
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            this.ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else
                    {
                        this.SpinnerVisibility = Visibility.Collapsed;
                        MessageBox.Show("Something went wrong");
                    }
                });

            }
            catch (Exception ex)
            {
                // Reports exceptions thrown while preparing the request, for example an unparsable
                // date or no selected course, under the configured application name.
                MessageBox.Show(ex.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"],
                       MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Saves the invoice PDF named by the record's Id into the user's Downloads folder, shows
        /// an alert, and opens the file.
        /// </summary>
        void DownloadInvoice(InvoiceReportDetails membershipInvoice)
        {
            string pathDownload;
            string url;
            try
            {
                var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                pathDownload = System.IO.Path.Combine(folderPath, "Downloads");
                // The file name is "Invoice Download" followed directly by a day, month, two-digit
                // year, 12-hour hour, minute and second stamp.
                pathDownload = pathDownload + "\\" + "Invoice Download" + DateTime.Now.ToString("ddMMyyhhmmss") + ".pdf";

                // The invoice is chosen only by the invoiceId query parameter appended to the
                // configured endpoint and download path.
                url = RestConfig.EndPoint + RestConfig.DownloadInvoice + "?invoiceId=" + membershipInvoice.Id.ToString();

                IsBusy = true;
                SpinnerVisibility = Visibility.Visible;
                // The client is created and started on the UI dispatcher; WebClient raises
                // DownloadFileCompleted on the context that started it, so the handler can update
                // bound properties directly.
                App.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // Sends the same API key, user token and POS version headers that RestConfig
                    // supplies for other calls.
                    var webClient = new System.Net.WebClient()
                    {
                        Headers = {
                                    { RestConfig.ApiKey, RestConfig.ApiKeyValue },
                                    { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue },
                                    { RestConfig.POSVersionKey, RestConfig.POSVersionValue },

                                 },
                    };
                    // Runs even when the download failed or was cancelled, so completion is
                    // reported and the file opened only when the download succeeded.
                    webClient.DownloadFileCompleted += (object sender, System.ComponentModel.AsyncCompletedEventArgs e) =>
                    {
                        IsBusy = false;
                        SpinnerVisibility = Visibility.Collapsed;
                        if (e.Error == null && !e.Cancelled)
                        {
                            AlertManager.ShowAlert("Download Complete");
                            // Opening the saved path hands the PDF to whatever application the
                            // system associates with that file type.
                            System.Diagnostics.Process.Start(pathDownload);
                        }
                        else
                        {
                            MessageBox.Show("Something went wrong");
                        }
                    };
                    webClient.DownloadFileAsync(new Uri(url), pathDownload);
                }));
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Only action Id 1 triggers a download of SelectedInvoice; any other action Id does
        /// nothing here.
        /// </summary>
        void DoOnActionSelection()
        {
            if (SelectedActionItem.Id == 1)
            {
                DownloadInvoiceCommand.Execute(SelectedInvoice);
            }
        }

        /// <summary>
        /// Runs the same query as the grid, but with paging off, page 1 and no page size, and
        /// writes the returned records to a new Excel file.
        /// </summary>
        public void OnExcelExport()
        {
            try
            {
                var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                var startDate = DateTime.Parse(this.APIStartDate);
                var endDate = DateTime.Parse(this.APIEndDate);
                APISelectedPaymentStatusFilterOptions = SelectedPaymentStatusFilterOptions;

                POSDataAccess.GetMembershipInvoice(this.SearchText, clubId, startDate, endDate, APISelectedPaymentStatusFilterOptions, false, 1, null, Order, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<InvoiceReportDetailsResponseBody>(xx.Content);
                        // A null Record or a status other than 1 produces no file and no message.
                        if (response.Status == 1 && response.Record != null)
                        {
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                var exportInvoiceList = new ObservableCollection<InvoiceReportDetails>(response.Record.ToList());
                                if (exportInvoiceList != null)
                                {
                                    // Each record becomes one row with underscore-named columns;
                                    // Member_Name joins first and last name with a single space,
                                    // and the file name carries the same kind of timestamp as
                                    // invoice downloads.
                                    ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(exportInvoiceList.Select(x => new
                                    {
                                        ID = x.Id ?? default(int?),
                                        Member_Name = (x.FirstName + " " + x.LastName),
                                        Membership_No = x.MembershipId ?? default(string),
                                        Opening_Membership_Balance = x.OpeningBalance ?? default(double?),
                                        Closing_Membership_Balance = x.ClosingBalance ?? default(double?),
                                        Start_Date = (DateTime?)x.StartDate ?? default(DateTime?),
                                        End_Date = (DateTime?)x.EndDate ?? default(DateTime?),
                                        Payment_Due_Date = (DateTime?)x.PaymentDueDate ?? default(DateTime?),
                                        Paid_Date = (DateTime?)x.PaidDate ?? default(DateTime?),
                                        Paid_Amount = x.PaidAmount ?? default(decimal?)

                                    }).ToList()), "Membership Invoice", "membership_invoice_" + DateTime.Now.ToString("ddMMyyhhmmss"), "customer_lockers");
                                }
                            }));
                        }
                    }
                });

            }
            catch (Exception ex)
            {
                // As in ExecuteDataLoad, reports exceptions raised while preparing the export
                // request.
                MessageBox.Show(ex.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"],
                       MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
