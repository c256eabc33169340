/*
 * Loads a paged inter-club voucher reconciliation batch summary for the selected course, filtered
 * by a date range and optionally by another club of the management company, and exports the same
 * query to an Excel sheet. ViewLoaded resets the filters, starts the inherited PopulateRecords and
 * refills the club list. ExecuteDataLoad sends the request and, on the UI dispatcher, appends rows
 * to DataSource and updates the total, page and page count. The export reissues the request with
 * the current API parameters and writes the returned rows through ExcelUtility.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.Behaviours;
using POSApp.Common;
using System.Net;
using Newtonsoft.Json;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// NonShared gives each import its own instance, so filter and paging state is not shared
    /// between views.
    /// </summary>
    [Export(typeof(VoucherReconciliationBatchReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VoucherReconciliationBatchReportViewModel : DataGridViewModelBase
    {
        #region Private Properties

        /// <summary>
        /// Clubs offered as the booking club filter: the management company's clubs minus the
        /// selected course's own club.
        /// </summary>
        private ObservableCollection<Club> _MCOClubs;
        /// <summary>
        /// Optional filter; null sends a null BookingClubId, and SetDefaultParams restores null.
        /// </summary>
        private Club _selectedClub;
        /// <summary>
        /// Batch total from the last successful page response.
        /// </summary>
        private decimal totalVoucherAmount;

        #endregion
        public ICommand ExcelExportCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ObservableCollection<Club> MCOClubs
        {
            get { return _MCOClubs; }
            set
            {
                _MCOClubs = value;
                RaisePropertyChanged("MCOClubs");
            }
        }
        public Club SelectedClub
        {
            get { return _selectedClub; }
            set
            {
                _selectedClub = value;
                RaisePropertyChanged("SelectedClub");
            }
        }
        public decimal TotalVoucherAmount
        {
            get { return totalVoucherAmount; }
            set
            {
                totalVoucherAmount = value;
                RaisePropertyChanged("TotalVoucherAmount");
            }
        }

        public VoucherReconciliationBatchReportViewModel()
        {
            // Paging is switched on for the inherited grid logic before any load;
            // ViewLoadedCommand is declared by the base class.
            isPaged = true;
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            ExcelExportCommand = new DelegateCommand(OnExcelExport);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
        }

        #region Events

        /// <summary>
        /// Defaults are reset before the inherited PopulateRecords runs, so the load sees the
        /// cleared filters.
        /// </summary>
        private void ViewLoaded()
        {
            SetDefaultParams();
            PopulateRecords();
            LoadMcoClubs();
        }
        
        #region MCO Functionality
        private void LoadMcoClubs()
        {
            // A new collection is built on every load; for example, with clubs A, B and C and the
            // course in B, the filter offers A and C, and if the course's club is absent the full
            // list stays.
            MCOClubs = new ObservableCollection<Club>();
            MCOClubs.AddRange(ApplicationData.Instance.ManagementCompany.Clubs);
            var currentclub = MCOClubs.Where(x => x.ClubId == ApplicationData.Instance.SelectedCourse.Club.ClubId).FirstOrDefault();
            if (currentclub != null)
            {
                MCOClubs.Remove(currentclub);
            }
        }
        #endregion

        #endregion

        #region Methods

        protected override void SetDefaultParams()
        {
            // Both dates become now, so the default range covers one day.
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            SelectedClub = null;
        }
        
        protected override void GenerateAPIParams()
        {
            // A null date yields a null API value instead of a formatted string.
            APIStartDate = StartDate?.ToString("yyyy-MM-dd");
            APIEndDate = EndDate?.ToString("yyyy-MM-dd");
        }

        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            // IsFirstLoad is true here and false in the export; pageToLoad and pageSize come from
            // the base paging state.
            var reportParameters = new
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                IsFirstLoad = true,
                PageNumber = pageToLoad,
                PageSize = pageSize,
                StartDate = APIStartDate,
                EndDate = APIEndDate,
                BookingClubId = SelectedClub?.ClubId
            };

            CurrentDataLoadRequestHandle = POSDataAccess.GetVoucherReconciliationBatchSummaryData(reportParameters, (xx =>
            {
                // Unauthorized logs out; OK is parsed and applied through the UI dispatcher; an
                // aborted request only hides the spinner; any other outcome shows a generic error
                // box.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    LogoutonUnAuthorizedAccess();
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    InterClubVoucherReconciliationBatchSummaryResponseBody response = JsonConvert.DeserializeObject<InterClubVoucherReconciliationBatchSummaryResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // A status other than 1 leaves the grid unchanged but still shows the view
                        // and hides the spinner.
                        if (response.Status == 1)
                        {
                            // A null Record becomes an empty page instead of throwing.
                            ObservableCollection<object> sampleData = new ObservableCollection<object>(response.Record?.Cast<object>() ?? Enumerable.Empty<object>());
                            // Page 1 starts a new collection and later pages append, so rows
                            // accumulate; if pageSize is 20, loading page 2 brings the grid to at
                            // most 40 rows.
                            if (DataSource == null || pageToLoad == 1)
                            {
                                DataSource = new ObservableCollection<object>();
                            }

                            DataSource.AddRange(sampleData);
                            // A null or empty Totals gives a total of 0.
                            TotalVoucherAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0;
                            CurrentPage = response.Page;
                            TotalPages = response.TotalPages;
                        }
                        ShowViewComponents();
                        SpinnerVisibility = Visibility.Collapsed;
                    }));
                }
                else if (xx.ResponseStatus == RestSharp.ResponseStatus.Aborted)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ShowViewComponents();
                        SpinnerVisibility = Visibility.Collapsed;
                    }));
                } else
                {
                    SpinnerVisibility = Visibility.Collapsed;
                    MessageBox.Show("Something went wrong");
                }
            }));
        }
       
        /// <summary>
        /// Reformats the API dates from the current pickers, then reruns the full load, which
        /// resets the dates to today and clears the club filter; the catch rethrows unchanged.
        /// </summary>
        public void OnClearSearch()
        {
            try
            {
                GenerateAPIParams();
                ViewLoaded();
            }
            catch (Exception)
            {
                throw;
            }
        }
        public void OnExcelExport()
        {
            var res = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // Same query as ExecuteDataLoad except that IsFirstLoad is false; it uses the API
            // dates from the last GenerateAPIParams call and the current page number and size.
            var reportParameters = new
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                IsFirstLoad = false,
                PageNumber = pageToLoad,
                PageSize = pageSize,
                StartDate = APIStartDate,
                EndDate = APIEndDate,
                BookingClubId = SelectedClub?.ClubId
            };
            try
            {
                POSDataAccess.GetVoucherReconciliationBatchSummaryData(reportParameters, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        LogoutonUnAuthorizedAccess();
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        InterClubVoucherReconciliationBatchSummaryResponseBody response = JsonConvert.DeserializeObject<InterClubVoucherReconciliationBatchSummaryResponseBody>(xx.Content);
                        // Only a status-1 response with records is exported; other outcomes, apart
                        // from Unauthorized, produce no file and no message.
                        if (response.Status == 1)
                        {
                            if (response.Record != null)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    ObservableCollection<InterClubVoucherReconciliationBatchData> sampleData = new ObservableCollection<InterClubVoucherReconciliationBatchData>(response.Record.ToList());
                                    if (sampleData != null)
                                    {
                                        // Rows are projected to a fixed column set, with batch
                                        // dates converted to local time and written as day, short
                                        // month name, year and 12-hour time; the file name carries
                                        // a creation timestamp, and the API date range is passed
                                        // along to the sheet.
                                        ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(
                                        (from x in sampleData
                                         select x).Select(x => new
                                         {
                                             x.Id,
                                             x.Club,
                                             x.PayToClub,
                                             FromDate = Convert.ToDateTime(x.FromDate).ToLocalTime().ToString("dd MMM yyyy, h:mm tt") ?? string.Empty,
                                             ToDate = Convert.ToDateTime(x.ToDate).ToLocalTime().ToString("dd MMM yyyy, h:mm tt") ?? string.Empty,
                                             x.SettlementAmount,
                                             x.TransactionType
                                         }).ToList()),
                                        "Inter Club Reconciliation Batch", @"InterClubReconciliationBatch_" + DateTime.Now.ToString("ddMMyyhhmmss"),
                                        "InterClubReconciliationBatch",
                                        APIStartDate,
                                        APIEndDate);
                                    }
                                }));
                            }
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                // Exceptions thrown while issuing the request appear in an error box.
                MessageBox.Show(ex.Message, "EllaRex", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion
    }
}
