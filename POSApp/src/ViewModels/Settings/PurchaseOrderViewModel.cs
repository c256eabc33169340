/*
 * Backs a purchase-order screen with three lists: open purchase orders, closed purchase orders and
 * vendors. Each list is filled by server calls through POSDataAccess, whose callbacks parse the
 * JSON reply and apply it on the UI dispatcher. Picking a tab or a day, week, month or year view
 * sets a date range and a page, then starts a load. The order loads first request a vendor page so
 * each order's vendor title can be looked up in Vendors. CurrentPage and TotalPages are shared by
 * the open and closed lists. Modal popups for orders, vendors and inventory report back through
 * events that reload the screen, and bulk import and export move vendor TSV files to and from the
 * server.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels.Settings.PurchaseOrders;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Models;
using POSApp.ViewModels.Report;
using RestSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Vendorimport = POSApp.Data.DataModels.CRM.VendorImportExport.Vendorimport;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported through MEF, so the container creates the instance and fills the [Import]
    /// properties after the constructor has run.
    /// </summary>
    [Export(typeof(PurchaseOrderViewModel))]
    public class PurchaseOrderViewModel : DataGridViewModelBase
    {
        #region Properties

        /// <summary>
        /// Set true when a request starts and set back to false by the response handlers. Several
        /// loads share this one flag, so the first response to finish clears it even while another
        /// request is still pending.
        /// </summary>
        private bool isBusy;
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Stops LoadNextVendorReceipts once a response reports its page as the last one. Each
        /// preset view command sets it back to false, because a new date range starts again from
        /// page 1.
        /// </summary>
        private bool isAllDataLoaded;
        public bool IsAllDataLoaded
        {
            get { return isAllDataLoaded; }
            set
            {
                isAllDataLoaded = value;
                RaisePropertyChanged("IsAllDataLoaded");
            }
        }

        /// <summary>
        /// Set by LoadNextVendors when a response's page equals its total pages. It is reset
        /// whenever the vendor list restarts from page 1, so incremental loading can begin again.
        /// </summary>
        private bool isAllVendorsLoaded;
        public bool IsAllVendorsLoaded
        {
            get { return isAllVendorsLoaded; }
            set
            {
                isAllVendorsLoaded = value;
                RaisePropertyChanged("IsAllVendorsLoaded");
            }
        }

        /// <summary>
        /// Set true each time the vendor list reloads from page 1. The next LoadNextVendors call
        /// then only clears it instead of fetching page 2, because LoadVendors is already bringing
        /// page 1.
        /// </summary>
        private bool isVendorsLoadedFirstTime;
        public bool IsVendorsLoadedFirstTime
        {
            get { return isVendorsLoadedFirstTime; }
            set
            {
                isVendorsLoadedFirstTime = value;
                RaisePropertyChanged("IsVendorsLoadedFirstTime");
            }
        }

        /// <summary>
        /// The four view flags pick the date range LoadNextVendorReceipts uses. Day wins over week,
        /// week over month, and anything else falls back to year. This class itself only ever sets
        /// IsYearViewSelected.
        /// </summary>
        private bool isDayViewSelected;
        public bool IsDayViewSelected
        {
            get { return isDayViewSelected; }
            set
            {
                isDayViewSelected = value;
                RaisePropertyChanged("IsDayViewSelected");
            }
        }

        private bool isWeekViewSelected;
        public bool IsWeekViewSelected
        {
            get { return isWeekViewSelected; }
            set
            {
                isWeekViewSelected = value;
                RaisePropertyChanged("IsWeekViewSelected");
            }
        }

        private bool isMonthViewSelected;
        public bool IsMonthViewSelected
        {
            get { return isMonthViewSelected; }
            set
            {
                isMonthViewSelected = value;
                RaisePropertyChanged("IsMonthViewSelected");
            }
        }

        private bool isYearViewSelected;
        public bool IsYearViewSelected
        {
            get { return isYearViewSelected; }
            set
            {
                isYearViewSelected = value;
                RaisePropertyChanged("IsYearViewSelected");
            }
        }

        /// <summary>
        /// The setter does not compare the old and new values. Every set to true reloads the open
        /// list for the past year, even when the tab was already selected.
        /// </summary>
        private bool isPOTabSelected;

        public bool IsPOTabSelected
        {
            get { return isPOTabSelected; }
            set
            {
                isPOTabSelected = value;
                RaisePropertyChanged("IsPOTabSelected");
                if (IsPOTabSelected)
                {
                    // Resetting the vendor-list page means the LoadVendors call inside
                    // LoadVendorReceipts asks for page 1.
                    CurrentPageVendorList = 1;
                    LoadVendorReceipts(ViewOptions.YearView);
                }
            }
        }

        private bool isVendorListTabSelected;

        public bool IsVendorListTabSelected
        {
            get { return isVendorListTabSelected; }
            set
            {
                isVendorListTabSelected = value;
                RaisePropertyChanged("IsVendorListTabSelected");
                if (IsVendorListTabSelected)
                {
                    // Marking the first load lets the first incremental LoadNextVendors call skip,
                    // since LoadVendors below already requests page 1.
                    IsVendorsLoadedFirstTime = true;
                    IsAllVendorsLoaded = false;
                    CurrentPageVendorList = 1;
                    LoadVendors();
                }
            }
        }

        private bool isClosedPOTabSelected;
        public bool IsClosedPOTabSelected
        {
            get { return isClosedPOTabSelected; }
            set
            {
                isClosedPOTabSelected = value;
                RaisePropertyChanged("IsClosedPOTabSelected");
                if(IsClosedPOTabSelected)
                {
                    // Like the open-order tab, every set to true reloads closed orders for the
                    // past year, with the vendor page reset to 1.
                    CurrentPageVendorList = 1;
                    LoadClosedPO(ViewOptions.YearView);
                }
            }
        }

        private bool isWeekViewFirstTime;
        public bool IsWeekViewFirstTime
        {
            get { return isWeekViewFirstTime; }
            set
            {
                isWeekViewFirstTime = value;
                RaisePropertyChanged("IsWeekViewFirstTime");
            }
        }

        /// <summary>
        /// Start of the range, sent as yyyy-MM-dd. SetStartEndDates overwrites it for the preset
        /// views, while OnSearch and OnSearchClosedPO send it as the user left it.
        /// </summary>
        private DateTime _startDate;
        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                RaisePropertyChanged("StartDate");
            }
        }

        /// <summary>
        /// End of the range, formatted the same way. A search is refused when it falls before
        /// StartDate.
        /// </summary>
        private DateTime _endDate;
        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                RaisePropertyChanged("EndDate");
            }
        }

        /// <summary>
        /// Vendor text filter for the two purchase-order searches and for LoadNextVendorReceipts.
        /// It is separate from SearchVendorOnList, which filters the vendor tab.
        /// </summary>
        private string searchVendor;
        public string SearchVendor
        {
            get { return searchVendor; }
            set
            {
                searchVendor = value;
                RaisePropertyChanged("SearchVendor");
            }
        }

        /// <summary>
        /// PO filter text passed to both purchase-order searches. It is cleared by every view
        /// change and by OnViewLoaded.
        /// </summary>
        private string searchPO;
        public string SearchPO
        {
            get
            {
                return searchPO;
            }
            set
            {
                searchPO = value;
                RaisePropertyChanged("SearchPO");
            }
        }
        /// <summary>
        /// Serves both as the vendor tab's rows and as the lookup table for vendor titles on
        /// orders. A vendor-tab search therefore also changes which orders get a RefName on the
        /// next order load.
        /// </summary>
        private ObservableCollection<Vendor> vendors;
        public ObservableCollection<Vendor> Vendors
        {
            get
            {
                return vendors;
            }
            set
            {
                vendors = value;
                RaisePropertyChanged("Vendors");
            }
        }

        /// <summary>
        /// Open purchase orders. Full loads and searches replace the whole collection, while
        /// LoadNextVendorReceipts appends to it.
        /// </summary>
        private ObservableCollection<PurchaseOrder> vendorReceipts;
        public ObservableCollection<PurchaseOrder> VendorReceipts
        {
            get
            {
                return vendorReceipts;
            }
            set
            {
                vendorReceipts = value;
                RaisePropertyChanged("VendorReceipts");
            }
        }

        /// <summary>
        /// Closed purchase orders, replaced by LoadClosedPO and OnSearchClosedPO.
        /// </summary>
        private ObservableCollection<PurchaseOrder> closedPOOrders;
        public ObservableCollection<PurchaseOrder> ClosedPOOrders
        {
            get { return closedPOOrders; }
            set
            {
                closedPOOrders = value;
                RaisePropertyChanged("ClosedPOOrders");
            }
        }

        /// <summary>
        /// Shared by the open and closed lists. Every order response writes it, so it holds
        /// whatever the response applied last reported.
        /// </summary>
        private int _totalPages;
        public int TotalPages
        {
            get
            {
                return _totalPages;
            }
            set
            {
                _totalPages = value;
                RaisePropertyChanged("TotalPages");
            }
        }

        /// <summary>
        /// Taken from each order response's Page rather than from the page that was requested. It
        /// is reset to 1 before loads start.
        /// </summary>
        private int _currentPage = 1;
        public int CurrentPage
        {
            get
            {
                return _currentPage;
            }
            set
            {
                _currentPage = value;
                RaisePropertyChanged("CurrentPage");
            }
        }
        private int _currentVendorPage = 1;
        public int CurrentVendorPage
        {
            get
            {
                return _currentVendorPage;
            }
            set
            {
                _currentVendorPage = value;
                RaisePropertyChanged("CurrentVendorPage");
            }
        }

        /// <summary>
        /// Page size sent with every paged request, vendor pages included. OnViewLoaded and the
        /// day, week and month views use 100; the year view uses 15.
        /// </summary>
        private int? pageSize = 100;
        public int? PageSize
        {
            get
            {
                return pageSize;
            }
            set
            {
                pageSize = value;
                RaisePropertyChanged("PageSize");
            }
        }

        /// <summary>
        /// Vendor-list paging, kept apart from the order paging. LoadNextVendors advances it, and
        /// each vendor response sets it again from its own values.
        /// </summary>
        private int _totalPagesVendorList;
        public int TotalPagesVendorList
        {
            get
            {
                return _totalPagesVendorList;
            }
            set
            {
                _totalPagesVendorList = value;
                RaisePropertyChanged("TotalPagesVendorList");
            }
        }

        /// <summary>
        /// Vendor page to request next. The tab setters, the clear and after-save handlers, and
        /// each vendor response write it.
        /// </summary>
        private int _currentPageVendorList = 1;
        public int CurrentPageVendorList
        {
            get
            {
                return _currentPageVendorList;
            }
            set
            {
                _currentPageVendorList = value;
                RaisePropertyChanged("CurrentPageVendorList");
            }
        }

        /// <summary>
        /// Cleared while the add-inventory dialog is open and restored after it closes. ShowDialog
        /// blocks until then, so a bound button stays disabled for exactly that time.
        /// </summary>
        private bool isAddInventoryEnable = true;

        public bool IsAddInventoryEnable
        {
            get
            {
                return isAddInventoryEnable;
            }
            set
            {
                isAddInventoryEnable = value;
                RaisePropertyChanged("IsAddInventoryEnable");
            }
        }

        /// <summary>
        /// Cleared while the receive-inventory dialog is open and restored when ShowDialog returns.
        /// </summary>
        private bool isInputPurchaseOrderEnable = true;
        public bool IsInputPurchaseOrderEnable
        {
            get { return isInputPurchaseOrderEnable; }
            set
            {
                isInputPurchaseOrderEnable = value;
                RaisePropertyChanged("IsInputPurchaseOrderEnable");
            }
        }

        /// <summary>
        /// Cleared while the invoice popup is open and restored when ShowDialog returns.
        /// </summary>
        private bool isVendorInvoiceEnabled = true;
        public bool IsVendorInvoiceEnabled
        {
            get
            {
                return isVendorInvoiceEnabled;
            }
            set
            {
                isVendorInvoiceEnabled = value;
                RaisePropertyChanged("IsVendorInvoiceEnabled");
            }
        }

        /// <summary>
        /// Vendor-tab filter. LoadVendors and LoadNextVendors send null when it is empty, while
        /// OnSearchVendorList passes it as it is.
        /// </summary>
        private string searchVendorOnList;
        public string SearchVendorOnList
        {
            get
            {
                return searchVendorOnList;
            }
            set
            {
                searchVendorOnList = value;
                RaisePropertyChanged("SearchVendorOnList");
            }
        }

        /// <summary>
        /// Selected course ID, copied once in InitCommand. Bulk import and export identify the
        /// course by this ID, whereas the list loads use the course's Club.ClubId read fresh each
        /// time.
        /// </summary>
        private int selectedCourse;
        public int SelectedCourse
        {
            get
            {
                return selectedCourse;
            }
            set
            {
                selectedCourse = value;
                RaisePropertyChanged("SelectedCourse");
            }
        }

        /// <summary>
        /// Copied from RestConfig when the commands are set up. It goes with the bulk import call
        /// and in the bulk export request headers.
        /// </summary>
        private string aPIUserTokenValue = "";

        public string APIUserTokenValue
        {
            get { return aPIUserTokenValue; }
            set
            {
                aPIUserTokenValue = value;
                RaisePropertyChanged("APIUserTokenValue");
            }
        }

        /// <summary>
        /// POS version copied from RestConfig at setup and sent with import and export next to the
        /// user token.
        /// </summary>
        private string pOSVersionValue = "";

        public string POSVersionValue
        {
            get { return pOSVersionValue; }
            set
            {
                pOSVersionValue = value;
                RaisePropertyChanged("POSVersionValue");
            }
        }

        /// <summary>
        /// Set true after a successful import and after an export finishes, just before an alert.
        /// This class never sets it back to false.
        /// </summary>
        private bool isTestTrue;

        public bool IsTestTrue
        {
            get { return isTestTrue; }
            set
            {
                isTestTrue = value;
                RaisePropertyChanged("IsTestTrue");
            }
        }

        /// <summary>
        /// Full path of the file last chosen for import. It is passed to the upload call together
        /// with the file bytes.
        /// </summary>
        private string selectedPath;

        public string SelectedPath
        {
            get { return selectedPath; }
            set
            {
                selectedPath = value;
                RaisePropertyChanged("SelectedPath");
            }
        }
        /// <summary>
        /// Set true once the import counts and record lists are filled, so they are ready when the
        /// result window opens.
        /// </summary>
        private bool importResponseChildWindow;

        public bool ImportResponseChildWindow
        {
            get { return importResponseChildWindow; }
            set
            {
                importResponseChildWindow = value;
                RaisePropertyChanged("ImportResponseChildWindow");
            }
        }

        /// <summary>
        /// Number of rows the server rejected in the last import. Set to 0 when the response has no
        /// failure list.
        /// </summary>
        private int failedCount;

        public int FailedCount
        {
            get { return failedCount; }
            set
            {
                failedCount = value;
                RaisePropertyChanged("FailedCount");
            }
        }

        /// <summary>
        /// Rows the import rejected, as returned by the server. Replaced by an empty collection
        /// when the response omits them.
        /// </summary>
        private ObservableCollection<FailedToUpload> importFailedRecords;

        public ObservableCollection<FailedToUpload> ImportFailedRecords
        {
            get { return importFailedRecords; }
            set
            {
                importFailedRecords = value;
                RaisePropertyChanged("ImportFailedRecords");
            }
        }

        /// <summary>
        /// Number of rows accepted in the last import, matching ImportSuccessRecords.
        /// </summary>
        private int successCount;

        public int SuccessCount
        {
            get { return successCount; }
            set
            {
                successCount = value;
                RaisePropertyChanged("SuccessCount");
            }
        }

        /// <summary>
        /// Rows the import accepted. Replaced by an empty collection when the response omits them.
        /// </summary>
        private ObservableCollection<Vendorimport> importSuccessRecords;

        public ObservableCollection<Vendorimport> ImportSuccessRecords
        {
            get { return importSuccessRecords; }
            set
            {
                importSuccessRecords = value;
                RaisePropertyChanged("ImportSuccessRecords");
            }
        }


        /// <summary>
        /// Checkbox item for filtering open orders by status. OnSearch sends the names of the items
        /// that are selected.
        /// </summary>
        public class ApprovalStatus : INotifyPropertyChanged
        {
            private string _statusName;
            private bool _isSelected;

            public string StatusName
            {
                get { return _statusName; }
                set { _statusName = value; OnPropertyChanged("StatusName"); }
            }

            public bool IsSelected
            {
                get { return _isSelected; }
                set
                {
                    // Only a real change raises PropertyChanged. Copying a value onto itself in
                    // OnStatusCheckedBox therefore stays silent.
                    if (_isSelected != value)
                    {
                        _isSelected = value;
                        OnPropertyChanged("IsSelected");
                    }
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// The null-conditional call skips raising the event when nothing has subscribed yet.
            /// </summary>
            protected void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Status checkboxes shown in the view. OnSearch reads IsSelected on these items to build
        /// its status filter.
        /// </summary>
        private ObservableCollection<ApprovalStatus> _ApprovalStatuses;

        public ObservableCollection<ApprovalStatus> ApprovalStatuses
        {
            get { return _ApprovalStatuses; }
            set
            {
                _ApprovalStatuses = value;
                RaisePropertyChanged("ApprovalStatuses");
            }
        }

        /// <summary>
        /// Leaves ApprovalStatuses as a new collection of three unselected statuses, so every
        /// OnViewLoaded drops earlier check marks. The assignment after the if/else replaces
        /// whatever that branch produced, and it raises a change notification for the bound list.
        /// </summary>
        public void LoadStatses()
        {
            if (ApprovalStatuses == null)
            {
                ApprovalStatuses = new ObservableCollection<ApprovalStatus>();
            }
            else
            {
                ApprovalStatuses.Clear();
            }

            ApprovalStatuses = new ObservableCollection<ApprovalStatus>();
            ApprovalStatuses.Add(new ApprovalStatus { StatusName = "Initial", IsSelected = false });
            ApprovalStatuses.Add(new ApprovalStatus { StatusName = "Issued", IsSelected = false });
            ApprovalStatuses.Add(new ApprovalStatus { StatusName = "Partial/BackOrdered", IsSelected = false });
        }


        /// <summary>
        /// Starts as an empty list of ApprovalStatus. The status filter in OnSearch reads
        /// IsSelected on ApprovalStatuses, not this list.
        /// </summary>
        private IList _selectedApprovalStatuses = new List<ApprovalStatus>();
        public IList SelectedApprovalStatuses
        {
            get { return _selectedApprovalStatuses; }
            set
            {
                _selectedApprovalStatuses = value;
                RaisePropertyChanged("SelectedApprovalStatuses");
            }
        }

        /// <summary>
        /// Command handler for a status checkbox; the argument must be an ApprovalStatus or the
        /// cast throws. Each item in ApprovalStatuses with the same name takes the argument's
        /// IsSelected. When the argument is itself in the list, the assignment changes nothing and
        /// raises no event.
        /// </summary>
        public void OnStatusCheckedBox(object obj)
        {
            ApprovalStatus status = (ApprovalStatus)obj;
            {
                foreach (ApprovalStatus status2 in ApprovalStatuses)
                {
                    if (status2.StatusName == status.StatusName)
                    {
                        status2.IsSelected = status.IsSelected;
                    }
                }
            }
        }

        /// <summary>
        /// The visibility flags are fixed in the constructor from permission bytes. OnViewLoaded
        /// then uses them to choose which tab opens.
        /// </summary>
        private bool isPurchaseOrderListVisibility;

        public bool IsPurchaseOrderListVisibility
        {
            get { return isPurchaseOrderListVisibility; }
            set
            {
                isPurchaseOrderListVisibility = value;
                RaisePropertyChanged("IsPurchaseOrderListVisibility");
            }
        }

        private bool isNewPurchaseOrderVisibility;

        public bool IsNewPurchaseOrderVisibility
        {
            get { return isNewPurchaseOrderVisibility; }
            set
            {
                isNewPurchaseOrderVisibility = value;
                RaisePropertyChanged("IsNewPurchaseOrderVisibility");
            }
        }

        private bool isReceiveInventoryVisibility;

        public bool IsReceiveInventoryVisibility
        {
            get { return isReceiveInventoryVisibility; }
            set
            {
                isReceiveInventoryVisibility = value;
                RaisePropertyChanged("IsReceiveInventoryVisibility");
            }
        }

        private bool isVendorVisibility;

        public bool IsVendorVisibility
        {
            get { return isVendorVisibility; }
            set
            {
                isVendorVisibility = value;
                RaisePropertyChanged("IsVendorVisibility");
            }
        }

        private bool isClosed_PO_Visibility;

        public bool IsClosed_PO_Visibility
        {
            get { return isClosed_PO_Visibility; }
            set
            {
                isClosed_PO_Visibility = value;
                RaisePropertyChanged("IsClosed_PO_Visibility");
            }
        }

        /// <summary>
        /// MEF fills these properties after construction, so the constructor and InitCommand cannot
        /// use them. eventAggregator is handed to each order and inventory popup.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator eventAggregator { get; set; }

        #endregion

        #region Commands

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddVendorCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand ClearClosedPOCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand SearchClosedPOCommand { get; set; }
        public ICommand DownloadCommand { get; set; }
        /// <summary>
        /// Last preset view chosen. The view commands set it, but this class does not read it.
        /// </summary>
        public ViewOptions ViewOption { get; set; }
        public ICommand NewPurchaseOrderCommand { get; set; }
        public ICommand DeleteVendorCommand { get; set; }
        public ICommand AddInventoryCommand { get; set; }
        public ICommand EditVendorCommand { get; set; }
        public ICommand DownloadVendorCommand { get; set; }
        public ICommand ViewPOInvoiceCommand { get; set; }
        public ICommand SearchVendorListCommand { get; set; }
        public ICommand ClearSearchVendorListCommand { get; set; }
        public ICommand EditPOCommand { get; set; }
        public ICommand CheckedStatusCommand { get; set; }
        public ICommand ReceiveInventoryCommand { get; set; }
        public ICommand BulkExportCommand { get; set; }
        public ICommand BulkImportCommand { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// A permission byte of zero turns the matching view on. The order list shows when either
        /// order permission is zero; new orders and closed orders follow Manage_Purchase_Orders;
        /// receiving follows the receive permission; vendors follow Manage_Vendors. Both dates
        /// start as today until a preset view sets a range.
        /// </summary>
        public PurchaseOrderViewModel()
        {
            if ((byte)ApplicationData.Instance.Manage_Purchase_Orders == 0 || (byte)ApplicationData.Instance.Receive_Inventory_Through_Purchase_Orders == 0)
            {
                IsPurchaseOrderListVisibility = true;
            }
            if ((byte)ApplicationData.Instance.Manage_Purchase_Orders == 0)
            {
                IsNewPurchaseOrderVisibility = true;
            }
            if ((byte)ApplicationData.Instance.Receive_Inventory_Through_Purchase_Orders == 0)
            {
                IsReceiveInventoryVisibility = true;
            }
            if ((byte)ApplicationData.Instance.Manage_Vendors == 0)
            {
                IsVendorVisibility = true;
            }
            if ((byte)ApplicationData.Instance.Manage_Purchase_Orders == 0)
            {
                IsClosed_PO_Visibility = true;
            }

            IsAllDataLoaded = false;
            IsAllVendorsLoaded = false;
            StartDate = DateTime.Today;
            EndDate = DateTime.Today;
            InitCommand();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Binds each command to its handler; the DelegateCommand&lt;object&gt; ones receive the
        /// row or item from the view as their parameter. Token, version and course ID are copied
        /// here once. Later changes in RestConfig or in the selected course are therefore not seen
        /// by import and export.
        /// </summary>
        private void InitCommand()
        {
            //intialize the commands here 
            this.ViewLoadedCommand = new DelegateCommand(this.OnViewLoaded);
            this.AddVendorCommand = new DelegateCommand(this.OnAddVendor);
            this.DayViewCommand = new DelegateCommand(this.OnDayView);
            this.MonthViewCommand = new DelegateCommand(this.OnMonthView);
            this.WeekViewCommand = new DelegateCommand(this.OnWeekView);
            this.YearViewCommand = new DelegateCommand(this.OnYearView);
            this.ClearSearchCommand = new DelegateCommand(this.OnClearSearch);
            this.ClearClosedPOCommand = new DelegateCommand(this.OnClearSearchClosedPO);
            this.SearchCommand = new DelegateCommand(this.OnSearch);
            this.SearchClosedPOCommand = new DelegateCommand(this.OnSearchClosedPO);
            this.DownloadCommand = new DelegateCommand(this.OnDownloadView);
            this.NewPurchaseOrderCommand = new DelegateCommand(this.OnNewPurchaseOrder);
            this.DeleteVendorCommand = new DelegateCommand<object>(this.OnDeleteVendor);
            this.AddInventoryCommand = new DelegateCommand(this.OnAddInventory);
            this.EditVendorCommand = new DelegateCommand<object>(this.OnEditVendor);
            this.DownloadVendorCommand = new DelegateCommand(this.OnDownloadVendor);
            this.ViewPOInvoiceCommand = new DelegateCommand<object>(this.OnViewPOInvoice);
            this.SearchVendorListCommand = new DelegateCommand(this.OnSearchVendorList);
            this.ClearSearchVendorListCommand = new DelegateCommand(this.OnClearSearchVendorList);
            this.EditPOCommand = new DelegateCommand<object>(this.OnEditPO);
            this.ReceiveInventoryCommand = new DelegateCommand<object>(this.OnReceiveInvetory);
            this.CheckedStatusCommand = new DelegateCommand<object>(this.OnStatusCheckedBox);
            this.BulkExportCommand = new DelegateCommand(this.OnBulkExport);
            this.BulkImportCommand = new DelegateCommand(this.OnBulkImport);

            APIUserTokenValue = RestConfig.APIUserTokenValue;
            POSVersionValue = RestConfig.POSVersionValue;
            SelectedCourse = ApplicationData.Instance.SelectedCourse.ID;
        }

        /// <summary>
        /// Resets statuses, search text and paging before choosing a tab, because the tab setters
        /// start loads that read CurrentPage and PageSize. The order list wins when it is visible.
        /// The vendor tab is chosen only when the order list is hidden and vendors are visible.
        /// </summary>
        public void OnViewLoaded()
        {
            LoadStatses();
            IsYearViewSelected = true;
            SearchVendor = string.Empty;
            SearchPO = string.Empty;
            CurrentPage = 1;
            PageSize = 100;

            // Dynamically adjust the tab selection based on visibility

            if (IsPurchaseOrderListVisibility)
            {
                // Setting this to true reloads even when the tab is already selected. This is how
                // After_Update and OnClearSearch refresh the open list.
                IsPOTabSelected = true;
            }
            else if (IsVendorVisibility && IsPurchaseOrderListVisibility == false)
            {
                IsVendorListTabSelected = true;
            }
            else if (IsPurchaseOrderListVisibility && IsPurchaseOrderListVisibility == false && IsVendorVisibility == false)
            {
                IsClosedPOTabSelected = true;
            }


        }

        /// <summary>
        /// Uploads a vendor file the user picks and shows the per-row results. The whole file is
        /// read into memory first. Its size in megabytes is then compared with the configured limit
        /// after ConvertTokiloBytes; above the limit, a message names that limit and nothing is
        /// sent.
        /// </summary>
        public void OnBulkImport()
        {
            try
            {
                OpenFileDialog fileExplorer = new OpenFileDialog();
                // DefaultExt only supplies an extension for names typed without one. It does not
                // restrict which files can be chosen.
                fileExplorer.DefaultExt = ".tsv";
                // ShowDialog returns bool?. Cancelling gives false, and the method then does
                // nothing.
                if ((bool)fileExplorer.ShowDialog())
                {
                    string file = fileExplorer.FileName;
                    SelectedPath = file;
                    FileStream fileStream = File.OpenRead(file);
                    // Files longer than int.MaxValue bytes make the conversions throw
                    // OverflowException, which the catch below reports.
                    byte[] readFile = new byte[fileStream.Length];
                    int noBytesRead = fileStream.Read(readFile, 0, Convert.ToInt32(fileStream.Length));
                    decimal dates = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fileStream.Length));
                    decimal dates1 = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                    if (dates > dates1)
                    {
                        MessageBox.Show("File size must " + dates1.ToString() + " MB or below ");
                        return;
                    }

                    fileStream.Close();

                    IsBusy = true;

                    // The course ID, path, cached token and version, and file bytes go to the
                    // upload call. The callback receives the raw REST response and branches on its
                    // HTTP status.
                    POSDataAccess.VendorsBulkImport(SelectedCourse, SelectedPath, APIUserTokenValue, POSVersionValue,
                     readFile, x =>
                     {
                         if (x.StatusCode == HttpStatusCode.Unauthorized)
                         {
                             LogoutonUnAuthorizedAccess();
                         }
                         else if (x.StatusCode == HttpStatusCode.OK)
                         {
                             var content = JsonConvert.DeserializeObject<VendorImportExport>(x.Content);
                             // A success status fills the result lists. Each list falls back to
                             // empty with a zero count when the response omits it, so the result
                             // window gets a collection either way.
                             if (content.Status == (int)BaseResponseStatus.Success)
                             {
                                 IsTestTrue = true;
                                 AlertManager.ShowAlert("File uploaded successfully!", duration: 2000);
                                 if (content.Record.Success != null)
                                 {
                                     ImportSuccessRecords = new ObservableCollection<Vendorimport>(content.Record.Success);
                                     SuccessCount = ImportSuccessRecords.Count();
                                 }
                                 else
                                 {
                                     ImportSuccessRecords = new ObservableCollection<Vendorimport>();
                                     SuccessCount = 0;
                                 }

                                 if (content.Record.Failure != null)
                                 {
                                     ImportFailedRecords = new ObservableCollection<FailedToUpload>(content.Record.Failure);
                                     FailedCount = ImportFailedRecords.Count();
                                 }
                                 else
                                 {
                                     ImportFailedRecords = new ObservableCollection<FailedToUpload>();
                                     FailedCount = 0;
                                 }

                                 IsBusy = false;
                                 ImportResponseChildWindow = true;
                                 // Reloads the vendor tab with the current filter and vendor page,
                                 // so imported vendors appear without leaving the screen.
                                 LoadVendors();
                             }
                             else
                             {
                                 // An OK response whose body reports a non-success status shows
                                 // the server's own message.
                                 System.Windows.MessageBox.Show(content.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                             }
                             IsBusy = false;
                         }
                         else
                         {
                             // Responses that are neither OK nor Unauthorized show RestSharp's
                             // ErrorMessage when present, otherwise a generic upload-failed
                             // message.
                             if (x.ErrorMessage != null)
                             {
                                 System.Windows.MessageBox.Show(x.ErrorMessage, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                             }
                             else
                             {
                                 System.Windows.MessageBox.Show("Something went wrong \n File Upload Failed", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                             }

                         }
                     });
                }
            }
            catch (Exception ee)
            {
                // Failures before the upload starts, such as file access errors, clear the busy
                // flag and show the exception text.
                IsBusy = false;
                System.Windows.Forms.MessageBox.Show(ee.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Downloads the vendors matching the vendor-tab filter to the user's Downloads folder as a
        /// TSV, then tries to open the file in Excel with column formats applied. The file name
        /// carries the course ID and the UTC time to the second, as
        /// Vendor_&lt;course&gt;_&lt;yyyy&gt;_&lt;MM&gt;_&lt;dd&gt;_&lt;HH&gt;_&lt;mm&gt;_&lt;ss&gt;.tsv.
        /// Exports made in different seconds therefore never share a name.
        /// </summary>
        public void OnBulkExport()
        {
            string pathDownload;
            try
            {
                pathDownload = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                DateTime dt = DateTime.UtcNow;
                // The name starts with a backslash because it is joined to the folder by string
                // concatenation rather than by Path.Combine.
                string filename = "\\Vendor_" + SelectedCourse.ToString() + "_" + dt.ToString("yyyy") + "_" + dt.ToString("MM") + "_" + dt.ToString("dd") + "_" + dt.ToString("HH") + "_" + dt.ToString("mm") + "_" + dt.ToString("ss") + ".tsv";
                pathDownload = pathDownload + filename;
                string searchterm = SearchVendorOnList;

                // The filter is URL-escaped, and a null filter becomes an empty searchTerm, so the
                // query string is always well formed.
                var url = RestConfig.EndPoint + RestConfig.VendorsBulkExport + "?clubId=" + SelectedCourse + "&searchTerm=" + Uri.EscapeDataString(searchterm ?? string.Empty);
                IsBusy = true;
                // The headers carry the API key, the user token and the POS version.
                WebClient webClient = new WebClient
                {
                    Headers = { { RestConfig.ApiKey, RestConfig.ApiKeyValue },
                    { RestConfig.APIUserTokenKey, APIUserTokenValue },
                    { RestConfig.POSVersionKey, POSVersionValue }}
                };
                // Runs when the asynchronous download finishes. It clears busy, shows an alert,
                // then opens the file in a hidden Excel instance for formatting.
                webClient.DownloadFileCompleted += delegate
                {
                    IsBusy = false;
                    IsTestTrue = true;
                    AlertManager.ShowAlert(string.Format("Export complete"), duration: 2000);
                    try
                    {
                        Microsoft.Office.Interop.Excel.Application xlApp = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
                        xlApp.Visible = false;
                        xlApp.DisplayAlerts = false;
                        // Type.Missing fills every optional COM parameter of Workbooks.Open.
                        xlApp.Workbooks.Open(pathDownload, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        Microsoft.Office.Interop.Excel.Worksheet worksheet = (Microsoft.Office.Interop.Excel.Worksheet)xlApp.Worksheets[1];  // worksheet is 1-base
                        // Columns 1, 3 and 4 get the text format @, and columns 2 and 5 the
                        // whole-number format 0.
                        worksheet.Columns[1, Type.Missing].NumberFormat = "@";
                        worksheet.Columns[2, Type.Missing].NumberFormat = "0";
                        worksheet.Columns[3, Type.Missing].NumberFormat = "@";
                        worksheet.Columns[4, Type.Missing].NumberFormat = "@";
                        worksheet.Columns[5, Type.Missing].NumberFormat = "0";

                        // Excel is made visible only after formatting, so the user first sees the
                        // finished sheet.
                        xlApp.Visible = true;
                    }
                    catch (Exception exx)
                    {
                        // An Excel failure is reported together with the download path, because
                        // the file itself is already saved.
                        IsBusy = false;
                        System.Windows.MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                };
                // Returns at once; busy stays on until the completion handler runs.
                webClient.DownloadFileAsync(new Uri(url), pathDownload);
            }
            catch (Exception ee)
            {
                IsBusy = false;
                System.Windows.MessageBox.Show(ee.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }


        /// <summary>
        /// Opens the invoice popup for the clicked order's Id, so obj must be a PurchaseOrder. The
        /// enable flag is cleared for the length of the modal dialog.
        /// </summary>
        private void OnViewPOInvoice(object obj)
        {
            IsVendorInvoiceEnabled = false;
            var invoicePopup = new PurchaseInvoicePopup((obj as PurchaseOrder).Id)
            {
                Owner = Application.Current.MainWindow
            };
            invoicePopup.ShowDialog();
            IsVendorInvoiceEnabled = true;
        }

        /// <summary>
        /// Opens the shared order dialog on the chosen order. Edit mode shows Submit but hides
        /// Save, and After_Update reloads the screen after a change.
        /// </summary>
        private void OnEditPO(object obj)
        {
            try
            {
                AddPurchaseOrderView addPurchaseOrderView = new AddPurchaseOrderView(obj as PurchaseOrder, eventAggregator)
                {
                    Owner = Application.Current.MainWindow
                };
                addPurchaseOrderView.viewModel.WindowTitle = "Edit Purchase Order";
                addPurchaseOrderView.viewModel.IsSubmitVisibility = true;
                addPurchaseOrderView.viewModel.IsSaveVisibility = false;
                addPurchaseOrderView.viewModel.AfterUpdate += After_Update;
                addPurchaseOrderView.ShowDialog();

            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }

        }

        private AddPurchaseOrderView addPurchaseOrderView;

        /// <summary>
        /// Kept in a field so the AfterSave handler can close the dialog it belongs to.
        /// </summary>
        public AddInventoryItemPopup objAddInventoryItemPopup;
        private POReceiveInventoryInvoice receiveInventoryInvoice;
        /// <summary>
        /// Opens the receive-inventory dialog for the chosen order. The subscription is guarded
        /// because the dialog's view model can be null; in that case no reload follows the dialog.
        /// </summary>
        private void OnReceiveInvetory(object obj)
        {
            IsInputPurchaseOrderEnable = false;
            PurchaseOrder receiveInventoryOrder = obj as PurchaseOrder;

            receiveInventoryInvoice = new POReceiveInventoryInvoice(eventAggregator, receiveInventoryOrder)
            {
                Owner = Application.Current.MainWindow,
            };
            if (receiveInventoryInvoice.viewModel != null)
            {
                receiveInventoryInvoice.viewModel.AfterAddPurchaseInvoice += After_Update1;
            }
            receiveInventoryInvoice.ShowDialog();
            IsInputPurchaseOrderEnable = true;
        }

        /// <summary>
        /// Opens the add-inventory popup modally. Its AfterSave event closes it when the save
        /// reports true.
        /// </summary>
        private void OnAddInventory()
        {
            IsAddInventoryEnable = false;
            objAddInventoryItemPopup = new AddInventoryItemPopup(eventAggregator)
            {
                Owner = Application.Current.MainWindow
            };
            objAddInventoryItemPopup.viewModel.AfterSave += ObjAddInventoryItemPopupViewModel_AfterSave;
            objAddInventoryItemPopup.ShowDialog();
            IsAddInventoryEnable = true;
        }

        /// <summary>
        /// The popup raises AfterSave with a boxed bool as sender. True closes the popup, and any
        /// other sender type makes the cast throw.
        /// </summary>
        private void ObjAddInventoryItemPopupViewModel_AfterSave(object sender, EventArgs e)
        {
            if ((bool)sender)
            {
                objAddInventoryItemPopup.Close();
            }
        }

        /// <summary>
        /// A null order puts the shared dialog in add mode, with both Save and Submit shown.
        /// </summary>
        private void OnNewPurchaseOrder()
        {
            try
            {
                AddPurchaseOrderView addPurchaseOrderView = new AddPurchaseOrderView(null, eventAggregator)
                {
                    Owner = Application.Current.MainWindow
                };
                addPurchaseOrderView.viewModel.WindowTitle = "Add Purchase Order";
                addPurchaseOrderView.viewModel.IsSubmitVisibility = true;
                addPurchaseOrderView.viewModel.IsSaveVisibility = true;
                addPurchaseOrderView.viewModel.AfterUpdate += After_Update;
                addPurchaseOrderView.ShowDialog();

            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Queues the reload on the UI dispatcher instead of running it inside the dialog's event.
        /// LoadFirstPageWithCurrentParams runs first, then OnViewLoaded resets the filters and
        /// reselects the tab, which starts that tab's own load.
        /// </summary>
        private void After_Update1(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                LoadFirstPageWithCurrentParams();
                OnViewLoaded();
            }));
        }

        /// <summary>
        /// Same reload as After_Update1, used by the add and edit order dialogs.
        /// </summary>
        private void After_Update(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                LoadFirstPageWithCurrentParams();
                OnViewLoaded();
            }));
        }

        private void OnDownloadView()
        {

        }
        /// <summary>
        /// Searches open orders by the user's own StartDate to EndDate, vendor text, PO text and
        /// checked statuses, and replaces VendorReceipts with the returned page. An end date before
        /// the start stops the search with a warning; equal dates are allowed.
        /// </summary>
        private void OnSearch()
        {
            if (StartDate > EndDate)
            {
                System.Windows.Forms.MessageBox.Show("Start date should be less than end date", "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }

            try
            {
                IsBusy = true;
                // The club ID is read from the selected course on every search, so a course change
                // takes effect on the next request.
                long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                string fromDate = StartDate.ToString("yyyy-MM-dd");
                string toDate = EndDate.ToString("yyyy-MM-dd");

                // Create a list of the selected approval statuses
                List<string> approvalStatuses = ApprovalStatuses
                .Where(s => s.IsSelected)
                .Select(x => x.StatusName)
                .ToList();

                // Convert the sequence to a JSON array string

                string jsonArray = JsonConvert.SerializeObject(approvalStatuses);
                // Statuses are sent as one comma-separated string. For example, Initial and Issued
                // checked gives "Initial,Issued", and nothing checked gives an empty string.
                string selectedStatuses = string.Join(",", approvalStatuses);

                POSDataAccess.SearchPurchaseOrderData(clubId, SearchVendor, selectedStatuses, SearchPO, fromDate, toDate, CurrentPage, PageSize, x =>
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var content = JsonConvert.DeserializeObject<PurchaseOrderResponseBody>(x.Content);

                        if (content.Status == (int)BaseResponseStatus.Success)
                        {
                            // The collection is replaced on the UI dispatcher because WPF bindings
                            // require collection changes on that thread.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                VendorReceipts = new ObservableCollection<PurchaseOrder>(content.Record);

                                var storeName = ApplicationData.Instance.SelectedCourse.Club.ClubName;

                                // Vendor titles come only from the vendor page currently loaded,
                                // so an order whose vendor is not on that page gets a null
                                // RefName. With Vendors empty, neither RefName nor Store is set.
                                if (Vendors != null && Vendors.Count > 0)
                                {
                                    foreach (var po in VendorReceipts)
                                    {
                                        if (po != null && po.VendorId > 0)
                                        {
                                            var vendor = Vendors.Where(v => v.Id == po.VendorId).FirstOrDefault();
                                            po.RefName = vendor?.Title;
                                        }

                                        po.Store = storeName;
                                    }
                                }

                                TotalPages = content.TotalPages;
                                // Paging comes from the response, so the view shows the page the
                                // server actually returned.
                                CurrentPage = content.Page;

                                IsBusy = false;
                            }));
                        }
                        else
                        {
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                        IsBusy = false;
                    }
                });
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Same flow as OnSearch but for closed orders and without the status filter. The result
        /// page fills ClosedPOOrders.
        /// </summary>
        private void OnSearchClosedPO()
        {
            if (StartDate > EndDate)
            {
                System.Windows.Forms.MessageBox.Show("Start date should be less than end date", "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }

            try
            {
                IsBusy = true;
                long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                string fromDate = StartDate.ToString("yyyy-MM-dd");
                string toDate = EndDate.ToString("yyyy-MM-dd");

                POSDataAccess.SearchClosedPurchaseOrderData(clubId, SearchVendor, SearchPO, fromDate, toDate, CurrentPage, PageSize, x =>
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var content = JsonConvert.DeserializeObject<PurchaseOrderResponseBody>(x.Content);

                        if (content.Status == (int)BaseResponseStatus.Success)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ClosedPOOrders = new ObservableCollection<PurchaseOrder>(content.Record);

                                var storeName = ApplicationData.Instance.SelectedCourse.Club.ClubName;

                                if (Vendors != null && Vendors.Count > 0)
                                {
                                    foreach (var po in ClosedPOOrders)
                                    {
                                        if (po != null && po.VendorId > 0)
                                        {
                                            var vendor = Vendors.Where(v => v.Id == po.VendorId).FirstOrDefault();
                                            po.RefName = vendor?.Title;
                                        }

                                        po.Store = storeName;
                                    }
                                }

                                TotalPages = content.TotalPages;
                                CurrentPage = content.Page;

                                IsBusy = false;
                            }));
                        }
                        else
                        {
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                        IsBusy = false;
                    }
                });
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

        }


        /// <summary>
        /// Clearing reuses OnViewLoaded, which resets filters and statuses and reselects the
        /// default tab, reloading it.
        /// </summary>
        private void OnClearSearch()
        {
            OnViewLoaded();
        }

        /// <summary>
        /// Resets the filters and paging, then reloads closed orders for the past year. The open
        /// list is left as it is.
        /// </summary>
        public void OnClearSearchClosedPO()
        {
            IsYearViewSelected = true;
            SearchVendor = string.Empty;
            SearchPO = string.Empty;
            CurrentPage = 1;
            PageSize = 100;
            LoadClosedPO(ViewOptions.YearView);
        }

        /// <summary>
        /// Each preset view resets the filters and the page, then reloads both open and closed
        /// orders for its range. Both loads set the dates and request vendors, and each writes
        /// TotalPages and CurrentPage, so those hold whichever result is applied last.
        /// </summary>
        private void OnYearView()
        {
            IsAllDataLoaded = false;
            ViewOption = ViewOptions.YearView;
            SearchVendor = string.Empty;
            SearchPO = string.Empty;
            CurrentPage = 1;
            // The year view asks for pages of 15; the day, week and month views use 100.
            PageSize = 15;
            LoadVendorReceipts(ViewOptions.YearView);
            LoadClosedPO(ViewOptions.YearView);
        }

        /// <summary>
        /// Week range: today and the six days before it.
        /// </summary>
        private void OnWeekView()
        {
            IsAllDataLoaded = false;
            SearchPO = string.Empty;
            ViewOption = ViewOptions.WeekView;
            SearchVendor = string.Empty;
            CurrentPage = 1;
            PageSize = 100;
            LoadVendorReceipts(ViewOptions.WeekView);
            LoadClosedPO(ViewOptions.WeekView);
        }

        /// <summary>
        /// Month range: today and the thirty days before it.
        /// </summary>
        private void OnMonthView()
        {
            IsAllDataLoaded = false;
            ViewOption = ViewOptions.MonthView;
            SearchVendor = string.Empty;
            SearchPO = string.Empty;
            CurrentPage = 1;
            PageSize = 100;
            LoadVendorReceipts(ViewOptions.MonthView);
            LoadClosedPO(ViewOptions.MonthView);
        }

        /// <summary>
        /// Day range: today only.
        /// </summary>
        private void OnDayView()
        {
            IsAllDataLoaded = false;
            SearchPO = string.Empty;
            ViewOption = ViewOptions.DayView;
            SearchVendor = string.Empty;
            CurrentPage = 1;
            PageSize = 100;
            LoadVendorReceipts(ViewOptions.DayView);
            LoadClosedPO(ViewOptions.DayView);
        }

        /// <summary>
        /// Loads the first page of open orders for a preset range. The range is set from viewType,
        /// a vendor page is requested for the title lookup, then the order request runs. Because
        /// the method is async void, callers do not wait for it, and exceptions are caught only by
        /// its own try/catch.
        /// </summary>
        private async void LoadVendorReceipts(ViewOptions viewType)
        {
            try
            {
                IsBusy = true;
                SetStartEndDates(viewType);
                long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                string fromdate = StartDate.ToString("yyyy-MM-dd");
                string todate = EndDate.ToString("yyyy-MM-dd");

                // LoadVendors contains no await, so this await completes as soon as the vendor
                // request has been issued. Vendors is filled by its own callback, and the lookup
                // below uses whatever Vendors holds when the order response is applied.
                await LoadVendors();

                POSDataAccess.GetVendorPurchaseOrder(clubId, fromdate, todate, CurrentPage, PageSize, x =>
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var content = JsonConvert.DeserializeObject<PurchaseOrderResponseBody>(x.Content);

                        if (content.Status == (int)BaseResponseStatus.Success)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                VendorReceipts = new ObservableCollection<PurchaseOrder>(content.Record);

                                var storeName = ApplicationData.Instance.SelectedCourse.Club.ClubName;

                                if (Vendors != null && Vendors.Count > 0)
                                {
                                    foreach (var po in VendorReceipts)
                                    {
                                        if (po != null && po.VendorId > 0)
                                        {
                                            var vendor = Vendors.Where(v => v.Id == po.VendorId).FirstOrDefault();
                                            po.RefName = vendor?.Title;
                                        }

                                        po.Store = storeName;
                                    }
                                }

                                // Paging from this response overwrites the values the closed-order
                                // load may have written.
                                TotalPages = content.TotalPages;
                                CurrentPage = content.Page;

                                IsBusy = false;
                            }));
                        }
                        else
                        {
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong while loading purchase orders.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        IsBusy = false;
                    }
                });
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Closed-order counterpart of LoadVendorReceipts. It fills ClosedPOOrders for the preset
        /// range and uses the same vendor title lookup.
        /// </summary>
        private async void LoadClosedPO(ViewOptions viewType)
        {
            try
            {
                IsBusy = true;
                SetStartEndDates(viewType);
                long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                string fromdate = StartDate.ToString("yyyy-MM-dd");
                string todate = EndDate.ToString("yyyy-MM-dd");

                await LoadVendors();

                POSDataAccess.GetClosedPurchaseOrder(clubId, fromdate, todate, CurrentPage, PageSize, x =>
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var content = JsonConvert.DeserializeObject<PurchaseOrderResponseBody>(x.Content);

                        if (content.Status == (int)BaseResponseStatus.Success)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ClosedPOOrders = new ObservableCollection<PurchaseOrder>(content.Record);

                                var storeName = ApplicationData.Instance.SelectedCourse.Club.ClubName;

                                if (Vendors != null && Vendors.Count > 0)
                                {
                                    foreach (var po in ClosedPOOrders)
                                    {
                                        if (po != null && po.VendorId > 0)
                                        {
                                            var vendor = Vendors.Where(v => v.Id == po.VendorId).FirstOrDefault();
                                            po.RefName = vendor?.Title;
                                        }

                                        po.Store = storeName;
                                    }
                                }

                                TotalPages = content.TotalPages;
                                CurrentPage = content.Page;

                                IsBusy = false;
                            }));
                        }
                        else
                        {
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                        IsBusy = false;
                    }
                });
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Fetches a page of open orders for the selected view's range and vendor filter, and
        /// appends it for incremental loading. It requests CurrentPage as it stands; the page is
        /// not advanced here. When a response's page equals its total pages, for example page 3 of
        /// 3, IsAllDataLoaded blocks further calls.
        /// </summary>
        public void LoadNextVendorReceipts()
        {
            if (IsAllDataLoaded)
                return;
            try
            {
                IsBusy = true;
                // Rebuilds the date range from the view flags, so an appended page matches the
                // range the list was loaded with.
                if (IsDayViewSelected)
                {
                    SetStartEndDates(ViewOptions.DayView);
                }
                else if (IsWeekViewSelected)
                {
                    SetStartEndDates(ViewOptions.WeekView);
                }
                else if (IsMonthViewSelected)
                {
                    SetStartEndDates(ViewOptions.MonthView);
                }
                else
                {
                    SetStartEndDates(ViewOptions.YearView);
                }
                long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                string fromDate = StartDate.ToString("yyyy-MM-dd");
                string toDate = EndDate.ToString("yyyy-MM-dd");
                // An empty vendor filter is sent as null.
                string searchTerm = string.IsNullOrEmpty(SearchVendor) ? null : SearchVendor;

                POSDataAccess.SearchPurchaseInvoiceData(clubId, searchTerm, fromDate, toDate, CurrentPage, PageSize, x =>
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var content = JsonConvert.DeserializeObject<PurchaseOrderResponseBody>(x.Content);

                        if (content.Status == (int)BaseResponseStatus.Success)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (content.Record != null)
                                {
                                    // An empty list is replaced rather than appended to. Otherwise
                                    // the Prism AddRange extension adds the new orders to the
                                    // existing collection. Appended orders receive no RefName or
                                    // Store.
                                    if (VendorReceipts.Count == 0)
                                    {
                                        VendorReceipts = new ObservableCollection<PurchaseOrder>(content.Record);
                                    }
                                    else
                                    {
                                        VendorReceipts.AddRange(content.Record);
                                    }
                                }
                                TotalPages = content.TotalPages;
                                CurrentPage = content.Page;

                                IsBusy = false;
                                // Compared after the busy flag is cleared. A response reporting
                                // page 2 of 5 leaves loading open; page 5 of 5 closes it.
                                if (content.TotalPages == content.Page)
                                {
                                    IsAllDataLoaded = true;
                                }
                            }));
                        }
                        else
                        {
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                        IsBusy = false;
                    }
                });
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void OnDownloadVendor()
        {

        }

        /// <summary>
        /// A null vendor with mode "Add" opens the vendor popup empty. The instance is kept in
        /// addVendorPopupView so ViewModel_AfterAddVendor can close it.
        /// </summary>
        private void OnAddVendor()
        {

            addVendorPopupView = new AddVendorPopupView(null, "Add")
            {
                Owner = Application.Current.MainWindow
            };
            addVendorPopupView.viewModel.AfterAddVendor += ViewModel_AfterAddVendor;
            addVendorPopupView.ShowDialog();

        }

        private AddVendorPopupView addVendorPopupView;
        /// <summary>
        /// After a save, closes the popup and restarts the vendor list at page 1 with the
        /// first-time flag set. The next LoadNextVendors call therefore does not fetch page 1
        /// twice.
        /// </summary>
        private void ViewModel_AfterAddVendor(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                addVendorPopupView.Close();
                CurrentPageVendorList = 1;
                IsAllVendorsLoaded = false;
                IsVendorsLoadedFirstTime = true;
                LoadVendors();
            }));
        }

        /// <summary>
        /// Loads one vendor page (CurrentPageVendorList, PageSize) with the vendor-tab filter and
        /// replaces Vendors with it in reverse order; a response A, B, C becomes C, B, A. It
        /// returns a Task so the order loads can await it, but the list is set later, from the
        /// callback.
        /// </summary>
        private async Task LoadVendors()
        {
            try
            {
                IsBusy = true;
                string searchString = string.IsNullOrEmpty(SearchVendorOnList) ? null : SearchVendorOnList;//Don't send empty strings on the request. They are each a null and not matched with the api and the query behaves differently
                POSDataAccess.GetVendors(ApplicationData.Instance.SelectedCourse.Club.ClubId, searchString, CurrentPageVendorList, PageSize, x =>
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var content = JsonConvert.DeserializeObject<VendorResponseBody>(x.Content);

                        // A non-success status in an OK response leaves Vendors as it was.
                        if (content.Status == (int)BaseResponseStatus.Success)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (content.Record.Vendors != null)
                                {
                                    Vendors = new ObservableCollection<Vendor>(Enumerable.Reverse(content.Record.Vendors));
                                }
                                else
                                {
                                    Vendors = new ObservableCollection<Vendor>();
                                }
                                TotalPagesVendorList = content.TotalPages;
                                // The response's page replaces the requested one, keeping
                                // LoadNextVendors counting from what the server returned.
                                CurrentPageVendorList = content.Page;
                                IsBusy = false;
                            }));
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                        IsBusy = false;
                    }
                });

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }



        /// <summary>
        /// Appends the next vendor page for incremental loading. The first call after a reload only
        /// clears IsVendorsLoadedFirstTime. Later calls move CurrentPageVendorList from, say, 1 to
        /// 2, request that page and append it, until a response's page equals its total pages.
        /// </summary>
        public void LoadNextVendors()
        {
            if (IsVendorsLoadedFirstTime)
            {
                // Do not load next here since it will already be loaded
                IsVendorsLoadedFirstTime = false;
                return;
            }
            if (IsAllVendorsLoaded)
                return;
            try
            {
                // The page is advanced before the request, and the response's Page then overwrites
                // it.
                CurrentPageVendorList++;
                IsBusy = true;
                string searchString = string.IsNullOrEmpty(SearchVendorOnList) ? null : SearchVendorOnList;//Don't send empty strings on the request. They are each a null and not matched with the api and the query behaves differently
                POSDataAccess.GetVendors(ApplicationData.Instance.SelectedCourse.Club.ClubId, searchString, CurrentPageVendorList, PageSize, x =>
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var content = JsonConvert.DeserializeObject<VendorResponseBody>(x.Content);

                        if (content.Status == (int)BaseResponseStatus.Success)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (content.Record.Vendors != null)
                                {
                                    if (Vendors == null || Vendors.Count == 0)
                                    {
                                        Vendors = new ObservableCollection<Vendor>(content.Record.Vendors);
                                    }
                                    else
                                    {
                                        // Appended pages keep the server's order, unlike the first
                                        // page from LoadVendors, which is reversed.
                                        Vendors.AddRange(content.Record.Vendors);
                                    }
                                }
                                else
                                {
                                    // A response without a vendor list replaces Vendors with an
                                    // empty collection, dropping the pages already loaded.
                                    Vendors = new ObservableCollection<Vendor>();
                                }
                                TotalPagesVendorList = content.TotalPages;
                                CurrentPageVendorList = content.Page;
                                if (content.TotalPages == content.Page)
                                {
                                    IsAllVendorsLoaded = true;
                                }
                                IsBusy = false;
                            }));
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                        IsBusy = false;
                    }
                });
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the same popup in "Edit" mode with the clicked vendor. The same after-save handler
        /// closes it and reloads from page 1.
        /// </summary>
        private void OnEditVendor(object obj)
        {
            Vendor selectedVendor = obj as Vendor;
            addVendorPopupView = new AddVendorPopupView(selectedVendor, "Edit")
            {
                Owner = Application.Current.MainWindow
            };
            addVendorPopupView.viewModel.AfterAddVendor += ViewModel_AfterAddVendor;

            addVendorPopupView.ShowDialog();
        }

        /// <summary>
        /// obj must be a Vendor. Its Id is read before the question, so a wrong argument fails
        /// before any confirmation, and only a Yes answer sends the delete.
        /// </summary>
        private void OnDeleteVendor(object obj)
        {
            try
            {
                var vendorId = (obj as Vendor).Id;
                if (MessageBox.Show("Are you sure you want to delete?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    IsBusy = true;
                    POSDataAccess.DeleteVendor(vendorId, xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            IsBusy = false;
                        }
                        else
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            // On OK, the server's Message is shown as an alert and the current
                            // vendor page is reloaded on the UI dispatcher.
                            JObject res = JObject.Parse(xx.Content);
                            long responseType = long.Parse(res.SelectToken("Status").Value<JValue>().ToString());
                            string message = res.SelectToken("Message").Value<JValue>().ToString();
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AlertManager.ShowAlert(message, duration: 2000);
                                LoadVendors();
                                IsBusy = false;
                            }));
                        }
                        else
                        {
                            // Other status codes show the Message field read from the JSON body.
                            JObject res = JObject.Parse(xx.Content);
                            string message = res.SelectToken("Message").Value<JValue>().ToString();
                            MessageBox.Show(message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                            IsBusy = false;
                        }

                    });
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Searches vendors by SearchVendorOnList without paging arguments and replaces Vendors in
        /// the server's order. The page numbers are taken from the response, and the filter is
        /// passed even when empty, unlike LoadVendors.
        /// </summary>
        private void OnSearchVendorList()
        {
            try
            {
                IsBusy = true;

                POSDataAccess.SearchVendors(ApplicationData.Instance.SelectedCourse.Club.ClubId, SearchVendorOnList, x =>
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var content = JsonConvert.DeserializeObject<VendorResponseBody>(x.Content);

                        if (content.Status == (int)BaseResponseStatus.Success)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (content.Record.Vendors != null)
                                {
                                    Vendors = new ObservableCollection<Vendor>(content.Record.Vendors);
                                }
                                else
                                {
                                    Vendors = new ObservableCollection<Vendor>();
                                }
                                TotalPagesVendorList = content.TotalPages;
                                CurrentPageVendorList = content.Page;
                                IsBusy = false;
                            }));
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                        IsBusy = false;
                    }
                });

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Clears the vendor filter and restarts the vendor list exactly as selecting the vendor
        /// tab does.
        /// </summary>
        private void OnClearSearchVendorList()
        {
            SearchVendorOnList = string.Empty;
            CurrentPageVendorList = 1;
            IsAllVendorsLoaded = false;
            IsVendorsLoadedFirstTime = true;
            LoadVendors();
        }

        /// <summary>
        /// Sets the range for a preset view, counting back from now. Week is now minus 6 days,
        /// seven calendar days with today; month is minus 30 (31 days); year is minus 364 (365
        /// days). Callers format both ends as yyyy-MM-dd, which drops the time of day; None leaves
        /// the dates alone, and any other value falls back to today.
        /// </summary>
        private void SetStartEndDates(ViewOptions viewType)
        {
            switch (viewType)
            {
                case ViewOptions.DayView:
                    StartDate = DateTime.Now;
                    EndDate = DateTime.Now;
                    break;
                case ViewOptions.WeekView:
                    StartDate = DateTime.Now.AddDays(-6);
                    EndDate = DateTime.Now;
                    break;
                case ViewOptions.MonthView:
                    StartDate = DateTime.Now.AddDays(-30);
                    EndDate = DateTime.Now;
                    break;
                case ViewOptions.YearView:
                    StartDate = DateTime.Now.AddDays(-364);
                    EndDate = DateTime.Now;
                    break;
                case ViewOptions.None:
                    break;
                default:
                    StartDate = DateTime.Now;
                    EndDate = DateTime.Now;
                    break;
            }
        }
        /// <summary>
        /// Base-class hook for loading data. It runs the same reset and tab selection as the view's
        /// loaded command.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            OnViewLoaded();
        }

        /// <summary>
        /// Handles a vendor-page response the same way as the callback in LoadVendors: the list is
        /// reversed, empty when missing, paged from the response and applied on the UI dispatcher.
        /// </summary>
        private void RHandlerVendorPage(IRestResponse x)
        {
            if (x.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
            }
            else if (x.StatusCode == HttpStatusCode.OK)
            {
                var content = JsonConvert.DeserializeObject<VendorResponseBody>(x.Content);

                if (content.Status == (int)BaseResponseStatus.Success)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (content.Record.Vendors != null)
                        {
                            Vendors = new ObservableCollection<Vendor>(Enumerable.Reverse(content.Record.Vendors));
                        }
                        else
                        {
                            Vendors = new ObservableCollection<Vendor>();
                        }
                        TotalPagesVendorList = content.TotalPages;
                        CurrentPageVendorList = content.Page;
                        IsBusy = false;
                    }));
                }
            }
            else
            {
                System.Windows.MessageBox.Show("Something went wrong");
                IsBusy = false;
            }
        }

        #endregion
    }
}
