/*
 * Holds the filters and commands for the past-due aging report and exports its rows to Excel. Two
 * date pickers, a member search box and two option lists feed LoadPastDueAgingData. The
 * view-loaded, search and refresh commands all call that method, and it turns the filters into a
 * PastDueAgingRequestBody with dates formatted as yyyy-MM-dd. The constructor wires the commands,
 * then sets the default filters and an empty PastDueAgingList, then fills the option lists. Export
 * reads PastDueAgingList, replaces null values, and passes a DataTable to ExcelUtility with the
 * two snapshot dates as the header range.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Behaviours;
using POSApp.Common;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Formatting = Newtonsoft.Json.Formatting;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Standalone report that is not built on DataGridViewModelBase. It has no paging, cancelling
    /// or spinner, and uses IsBusy in their place.
    /// </summary>
    [Export(typeof(PastDueAgingReportViewModel))]
    public class PastDueAgingReportViewModel : ViewModelBase
    {
        #region Properties
        /// <summary>
        /// These are MEF property imports, so they are filled after the constructor has run and
        /// cannot be used inside it.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        private ObservableCollection<PastDueAgingData> _pastDueAgingList;
        public ObservableCollection<PastDueAgingData> PastDueAgingList
        {
            get { return _pastDueAgingList; }
            set { _pastDueAgingList = value; RaisePropertyChanged("PastDueAgingList"); }
        }

        private string _searchValue;
        public string SearchValue
        {
            get { return _searchValue; }
            set { _searchValue = value; RaisePropertyChanged("SearchValue"); }
        }

        /// <summary>
        /// Sent as SnapshotDate and also used as the from-date of the Excel header.
        /// </summary>
        private DateTime _fromDate;
        public DateTime FromDate
        {
            get { return _fromDate; }
            set { _fromDate = value; RaisePropertyChanged("FromDate"); }
        }

        /// <summary>
        /// Sent as PaymentSnapshotDate and used as the to-date of the Excel header.
        /// </summary>
        private DateTime _paymentDate;
        public DateTime PaymentDate
        {
            get { return _paymentDate; }
            set { _paymentDate = value; RaisePropertyChanged("PaymentDate"); }
        }

        private string _selectedPastDueFilter;
        public string SelectedPastDueFilter
        {
            get { return _selectedPastDueFilter; }
            set { _selectedPastDueFilter = value; RaisePropertyChanged("SelectedPastDueFilter"); }
        }

        private string _selectedSortOrder;
        public string SelectedSortOrder
        {
            get { return _selectedSortOrder; }
            set { _selectedSortOrder = value; RaisePropertyChanged("SelectedSortOrder"); }
        }

        /// <summary>
        /// Bound by the view in place of a spinner. LoadPastDueAgingData sets it to true on entry
        /// and false on both exit paths.
        /// </summary>
        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set { _isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        /// <summary>
        /// These are auto-properties with no change notification, so they must be assigned before
        /// the view binds. The constructor does that.
        /// </summary>
        public ObservableCollection<string> PastDueFilterOptions { get; set; }
        public ObservableCollection<string> SortOrderOptions { get; set; }
        #endregion

        #region Commands
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand ExportPastDueAgingReportIntoExcelCommand { get; set; }
        public ICommand PrintReportCommand { get; set; }
        public ICommand RefreshReportCommand { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// The constructor takes no parameters, so MEF simply calls it and then sets the imported
        /// properties.
        /// </summary>
        [ImportingConstructor]
        public PastDueAgingReportViewModel()
        {
            InitializeCommands();
            InitializeProperties();
            InitializeFilterOptions();
        }

        private void InitializeCommands()
        {
            // Each command wraps a private handler. The view reaches these handlers only through
            // the command properties.
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            SearchCommand = new DelegateCommand(OnSearch);
            ExportPastDueAgingReportIntoExcelCommand = new DelegateCommand(ExportPastDueAgingReportIntoExcel);
            PrintReportCommand = new DelegateCommand(OnPrintReport);
            RefreshReportCommand = new DelegateCommand(OnRefreshReport);
        }

        private void InitializeProperties()
        {
            // Both dates default to now. Only the date part is kept when they are formatted for
            // the request and the export.
            FromDate = DateTime.Now;
            PaymentDate = DateTime.Now;
            // These default strings must match entries in the option lists below, or the selectors
            // start with no match.
            SelectedPastDueFilter = "All Past Due";
            SelectedSortOrder = "Member Last Name Ascending";
            // Starts as an empty collection, not null, so export shows the no-data alert instead
            // of reaching the null check's other side.
            PastDueAgingList = new ObservableCollection<PastDueAgingData>();
        }

        private void InitializeFilterOptions()
        {
            // The selected text is sent to the API as is, so the wording of these options is part
            // of the request contract.
            PastDueFilterOptions = new ObservableCollection<string>
            {
                "All Past Due",
                "30 & Over",
                "60 & Over",
                "90 & Over",
                "120 & Over"
            };

            SortOrderOptions = new ObservableCollection<string>
            {
                "Member Last Name Ascending",
                "Highest to Lowest, Last Name Ascending",
                "Highest to Lowest, Membership ID Ascending",
                "Highest to Lowest, Status"
            };
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Unlike the grid base class, this has no first-load check, so every load of the view runs
        /// the request builder again.
        /// </summary>
        private void OnViewLoaded()
        {
            LoadPastDueAgingData();
        }

        private void OnSearch()
        {
            LoadPastDueAgingData();
        }

        /// <summary>
        /// Refresh and search do the same thing because the filters are read straight from the
        /// bound properties each time.
        /// </summary>
        private void OnRefreshReport()
        {
            LoadPastDueAgingData();
        }

        private void OnPrintReport()
        {
            try
            {
                AlertManager.ShowAlert($"Print functionality", null, 2000);
            }
            catch (Exception ex)
            {
                AlertManager.ShowAlert($"Error printing report: {ex.Message}", null, 2000);
            }
        }
        #endregion

        #region Data Loading Methods
        /// <summary>
        /// Builds the request body from the current filters. A blank search is sent as a null
        /// MemberId, and null selections fall back to the defaults.
        /// </summary>
        private void LoadPastDueAgingData()
        {
            try
            {
                // Set before the request body is built so a bound busy indicator appears for the
                // whole step.
                IsBusy = true;

                // Create the request body according to API specification
                var requestBody = new PastDueAgingRequestBody
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    SnapshotDate = FromDate.ToString("yyyy-MM-dd"),
                    PaymentSnapshotDate = PaymentDate.ToString("yyyy-MM-dd"),
                    MemberId = string.IsNullOrWhiteSpace(SearchValue) ? null : SearchValue,
                    PastDueFilter = SelectedPastDueFilter ?? "All Past Due",
                    SortOrder = SelectedSortOrder ?? "Member Last Name Ascending"
                };

                IsBusy = false;
            }
            catch (Exception ex)
            {
                // IsBusy is cleared on failure here as well as on the success path.
                IsBusy = false;
                AlertManager.ShowAlert($"Error loading data: {ex.Message}", null, 2000);
            }
        }
        #endregion

        #region Excel Export
        /// <summary>
        /// Public as well as bound to ExportPastDueAgingReportIntoExcelCommand, so code can also
        /// start the export directly.
        /// </summary>
        public void ExportPastDueAgingReportIntoExcel()
        {
            try
            {
                // An empty or null list is reported to the user and nothing is written.
                if (PastDueAgingList == null || !PastDueAgingList.Any())
                {
                    AlertManager.ShowAlert("No data available to export", null, 2000);
                    return;
                }

                var query = (from x in PastDueAgingList
                             select new
                             {
                                 // Null text becomes empty and null amounts become 0, so the sheet
                                 // never has blank cells. The order of the anonymous type's
                                 // properties sets the column order.
                                 MembershipId = x.MembershipId ?? string.Empty,
                                 FirstName = x.FirstName ?? string.Empty,
                                 LastName = x.LastName ?? string.Empty,
                                 CurrentStatus = x.CurrentStatus ?? string.Empty,
                                 EmailAddress = x.EmailAddress ?? string.Empty,
                                 Days30AndOver = x.Days30AndOver ?? 0,
                                 Days60AndOver = x.Days60AndOver ?? 0,
                                 Days90AndOver = x.Days90AndOver ?? 0,
                                 Days120AndOver = x.Days120AndOver ?? 0,
                                 TotalPastDue = x.TotalPastDue ?? 0
                             }).ToList();

                // The dates are formatted the same way as in the request, so the header matches
                // what was asked for.
                var fDate = FromDate.ToString("yyyy-MM-dd");
                // The payment snapshot date is passed as the to-date of the Excel header.
                var tDate = PaymentDate.ToString("yyyy-MM-dd");

                // The DataTable is built from the projected list, so its columns follow the
                // anonymous type above.
                System.Data.DataTable dataTable = ListToDatatableConvertUtility.ConvertToDataTable(query);
                // The arguments are the worksheet title, then the file name, then the report type,
                // in the same order the event charge export uses.
                ExcelUtility.WriteDataTableToExcel(
                    dataTable,
                    "Past Due Aging Report",
                    "PastDueAgingReport",
                    "PastDueAgingReport",
                    fDate,
                    tDate
                );

                // Shown only if the write returns without throwing. Any exception goes to the
                // catch and its message is shown instead.
                AlertManager.ShowAlert("Report exported successfully", null, 2000);
            }
            catch (Exception ex)
            {
                AlertManager.ShowAlert($"Error exporting to Excel: {ex.Message}", null, 2000);
            }
        }
        #endregion
    }
}
