/*
 * Backs a four-tab report screen for items, customers, sales and receipts, where each tab is
 * filled from a POSDataAccess request and can be exported to an .iif file. Tab selection, the
 * day/week/month/year range buttons, the filter commands and the clear commands all lead into one
 * of the Populate methods. Those set IsBusy, usually call SetStartEndDates to fill the bound date
 * pickers and the shared fromDate/toDate strings, and send a request keyed by the selected club.
 * The callbacks log out on 401, and on 200 they deserialize the JSON body and replace the bound
 * collection. The Is*TabSelected flags decide which tab a filter, clear or export acts on, and
 * OnExportToIIF writes that tab's collection with FileHelpers, then opens the file in Excel
 * through COM.
 */
using FileHelpers;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;
using POSApp.Models;
using POSApp.Data.DataModels.Report;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.ServiceLocation;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Exported under its own type for MEF composition, so the view can import it. RegionManager
    /// and ServiceLocator are [Import] properties, which MEF fills after the constructor has run,
    /// so they cannot be used inside the constructor.
    /// </summary>
    [Export(typeof(QuickbooksInventoryViewModel))]
    public class QuickbooksInventoryViewModel : ViewModelBase
    {

        /// <summary>
        /// Holds the TabItem the view binds as selected. The tab-dependent logic in this class uses
        /// the four Is*TabSelected flags instead of this value.
        /// </summary>
        private TabItem isTabItemSelected;
        private ObservableCollection<QBInventoryExport> qbInventoryExportData;
        private ObservableCollection<QBCustomerExport> qbCustomerExportData;
        private ObservableCollection<QBSaleExport> qbSalesExportData;
        private ObservableCollection<QBReportExport> qbReportsExportData;
        /// <summary>
        /// Set to true when a request starts. It is cleared through the UI dispatcher only when the
        /// 200 branch of a callback runs.
        /// </summary>
        private bool isBusy;
        /// <summary>
        /// These four flags back the day/week/month/year buttons used for the customer range; code
        /// here only ever sets one of them to true and never clears the others.
        /// </summary>
        private bool isDayViewSelected;
        private bool isWeekViewSelected;
        private bool isMonthViewSelected;
        private bool isYearViewSelected;
        /// <summary>
        /// The sales and receipt range buttons each get their own four flags, set the same way as
        /// the customer ones above.
        /// </summary>
        private bool isSalesDayViewSelected;
        private bool isSalesWeekViewSelected;
        private bool isSalesMonthViewSelected;
        private bool isSalesYearViewSelected;
        private bool isReceiptDayViewSelected;
        private bool isReceiptWeekViewSelected;
        private bool isReceiptMonthViewSelected;
        private bool isReceiptYearViewSelected;
        /// <summary>
        /// These four tab flags drive data loading: their setters start a request when a flag turns
        /// true, and OnFilter, OnClearSearch and OnExportToIIF branch on them.
        /// </summary>
        private bool isItemTabSelected;
        private bool isCustomerTabSelected;
        private bool isSalesTabSelected;
        private bool isReceiptTabSelected;
        /// <summary>
        /// The three picker pairs are bound to the item/customer, sales and receipt tabs.
        /// SetStartEndDates overwrites all three pairs together for any named range, so picking a
        /// sales range also resets the customer pickers.
        /// </summary>
        private DateTime _startDate;
        private DateTime _endDate;
        private DateTime _salesStartDate;
        private DateTime _salesEndDate;
        private DateTime _receiptStartDate;
        private DateTime _receiptEndDate;
        /// <summary>
        /// These two strings hold "yyyy-MM-dd" dates and are shared by every tab. SetStartEndDates
        /// writes them, and PopulateCustomers, PopulateSales and PopulateReceiptReports send them,
        /// so whichever call ran last decides their value.
        /// </summary>
        string fromDate;
        string toDate;
        string searchText;
        string searchSalesText;
        string searchReceiptText;
        /// <summary>
        /// Last order id typed on the customer tab. It is sent by PopulateCustomers and is the only
        /// filter PopulateCustomersByLastOrderId sends.
        /// </summary>
        string searchLastOrderId;
        string searchCustomer;
        /// <summary>
        /// Sales-tab order id, sent as salesId by both sales requests.
        /// </summary>
        string searchLastOrderIdSales;

        #region IoC

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        #endregion

        #region ICommands

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand ExportToIIFCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand FilterLastOrderIdCommand { get; set; }
        public ICommand SalesFilterCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand SalesDayViewCommand { get; set; }
        public ICommand SalesMonthViewCommand { get; set; }
        public ICommand SalesWeekViewCommand { get; set; }
        public ICommand SalesYearViewCommand { get; set; }
        public ICommand ReceiptsDayViewCommand { get; set; }
        public ICommand ReceiptsMonthViewCommand { get; set; }
        public ICommand ReceiptsWeekViewCommand { get; set; }
        public ICommand ReceiptsYearViewCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand ClearSalesSearchCommand { get; set; }
        public ICommand ClearReceiptSearchCommand { get; set; }
        public ICommand OpenCustomerCommand { get; set; }
        public ICommand OpenSalesCommand { get; set; }
        public ICommand OpenReceiptCommand { get; set; }

        #endregion

        #region Properties


        public TabItem IsTabItemSelected
        {
            get { return isTabItemSelected; }
            set
            {
                isTabItemSelected = value;
                RaisePropertyChanged("IsTabItemSelected");
            }
        }

        /// <summary>
        /// Records the range last chosen through a range command. The Populate methods take the
        /// range as a parameter and do not read this property.
        /// </summary>
        public ViewOptions ViewOption { get; set; }
        public ObservableCollection<QBInventoryExport> QBInventoryExportData
        {
            get { return qbInventoryExportData; }
            set
            {
                qbInventoryExportData = value;
                RaisePropertyChanged("QBInventoryExportData");
            }
        }
        public ObservableCollection<QBCustomerExport> QBCustomerExportData
        {
            get { return qbCustomerExportData; }
            set
            {
                qbCustomerExportData = value;
                RaisePropertyChanged("QBCustomerExportData");
            }
        }
        public ObservableCollection<QBSaleExport> QBSalesExportData
        {
            get { return qbSalesExportData; }
            set
            {
                qbSalesExportData = value;
                RaisePropertyChanged("QBSalesExportData");
            }
        }
        public ObservableCollection<QBReportExport> QBReportsExportData
        {
            get { return qbReportsExportData; }
            set
            {
                qbReportsExportData = value;
                RaisePropertyChanged("QBReportsExportData");
            }
        }
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        public bool IsDayViewSelected
        {
            get { return isDayViewSelected; }
            set
            {
                isDayViewSelected = value;
                RaisePropertyChanged("IsDayViewSelected");
            }
        }
        public bool IsWeekViewSelected
        {
            get { return isWeekViewSelected; }
            set
            {
                isWeekViewSelected = value;
                RaisePropertyChanged("IsWeekViewSelected");
            }
        }
        public bool IsMonthViewSelected
        {
            get { return isMonthViewSelected; }
            set
            {
                isMonthViewSelected = value;
                RaisePropertyChanged("IsMonthViewSelected");
            }
        }
        public bool IsYearViewSelected
        {
            get { return isYearViewSelected; }
            set
            {
                isYearViewSelected = value;
                RaisePropertyChanged("IsYearViewSelected");
            }
        }
        public bool IsSalesDayViewSelected
        {
            get { return isSalesDayViewSelected; }
            set
            {
                isSalesDayViewSelected = value;
                RaisePropertyChanged("IsSalesDayViewSelected");
            }
        }
        public bool IsSalesWeekViewSelected
        {
            get { return isSalesWeekViewSelected; }
            set
            {
                isSalesWeekViewSelected = value;
                RaisePropertyChanged("IsSalesWeekViewSelected");
            }
        }
        public bool IsSalesMonthViewSelected
        {
            get { return isSalesMonthViewSelected; }
            set
            {
                isSalesMonthViewSelected = value;
                RaisePropertyChanged("IsSalesMonthViewSelected");
            }
        }
        public bool IsSalesYearViewSelected
        {
            get { return isSalesYearViewSelected; }
            set
            {
                isSalesYearViewSelected = value;
                RaisePropertyChanged("IsSalesYearViewSelected");
            }
        }
        public bool IsReceiptDayViewSelected
        {
            get { return isReceiptDayViewSelected; }
            set
            {
                isReceiptDayViewSelected = value;
                RaisePropertyChanged("IsReceiptDayViewSelected");
            }
        }
        public bool IsReceiptWeekViewSelected
        {
            get { return isReceiptWeekViewSelected; }
            set
            {
                isReceiptWeekViewSelected = value;
                RaisePropertyChanged("IsReceiptWeekViewSelected");
            }
        }
        public bool IsReceiptMonthViewSelected
        {
            get { return isReceiptMonthViewSelected; }
            set
            {
                isReceiptMonthViewSelected = value;
                RaisePropertyChanged("IsReceiptMonthViewSelected");
            }
        }
        public bool IsReceiptYearViewSelected
        {
            get { return isReceiptYearViewSelected; }
            set
            {
                isReceiptYearViewSelected = value;
                RaisePropertyChanged("IsReceiptYearViewSelected");
            }
        }

        /// <summary>
        /// Turning this flag on clears the item search and reloads the full item list before
        /// bindings are notified. Turning it off only stores the value.
        /// </summary>
        public bool IsItemTabSelected
        {
            get { return isItemTabSelected; }
            set
            {
                isItemTabSelected = value;
                if (isItemTabSelected)
                {
                    SearchText = string.Empty;
                    OnPopulateItems();
                }

                RaisePropertyChanged("IsItemTabSelected");
            }
        }

        /// <summary>
        /// Turning this flag on clears both customer filters and loads the last seven days, with
        /// the week button marked selected.
        /// </summary>
        public bool IsCustomerTabSelected
        {
            get { return isCustomerTabSelected; }
            set
            {
                isCustomerTabSelected = value;

                if (IsCustomerTabSelected)
                {
                    SearchCustomer = string.Empty;
                    SearchLastOrderId = string.Empty;
                    OnPopulateCustomers();
                }

                RaisePropertyChanged("IsCustomerTabSelected");
            }
        }

        /// <summary>
        /// Unlike the customer tab, this keeps SearchSalesText and SearchLastOrderIdSales, and it
        /// reloads today's sales with the day button marked.
        /// </summary>
        public bool IsSalesTabSelected
        {
            get { return isSalesTabSelected; }
            set
            {
                isSalesTabSelected = value;

                if (isSalesTabSelected)
                    OnPopulateSales();

                RaisePropertyChanged("IsSalesTabSelected");
            }
        }

        /// <summary>
        /// Turning this flag on loads today's receipts, with the receipt day button marked.
        /// </summary>
        public bool IsReceiptTabSelected
        {
            get { return isReceiptTabSelected; }
            set
            {
                isReceiptTabSelected = value;
                if (isReceiptTabSelected)
                    OnPopulateReceipts();

                RaisePropertyChanged("IsReceiptTabSelected");
            }
        }
       
        /// <summary>
        /// Bound to the item/customer date pickers. PopulateCustomers reads this range back only
        /// when it is called with ViewOptions.None.
        /// </summary>
        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                RaisePropertyChanged("StartDate");
            }
        }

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
        /// The sales pickers, sent directly, formatted as "yyyy-MM-dd", by PopulateSalesForOrderId.
        /// </summary>
        public DateTime SalesStartDate
        {
            get { return _salesStartDate; }
            set
            {
                _salesStartDate = value;
                RaisePropertyChanged("SalesStartDate");
            }
        }

        public DateTime SalesEndDate
        {
            get { return _salesEndDate; }
            set
            {
                _salesEndDate = value;
                RaisePropertyChanged("SalesEndDate");
            }
        }

        public DateTime ReceiptStartDate
        {
            get { return _receiptStartDate; }
            set
            {
                _receiptStartDate = value;
                RaisePropertyChanged("ReceiptStartDate");
            }
        }

        public DateTime ReceiptEndDate
        {
            get { return _receiptEndDate; }
            set
            {
                _receiptEndDate = value;
                RaisePropertyChanged("ReceiptEndDate");
            }
        }
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }
        public string SearchSalesText
        {
            get { return searchSalesText; }
            set
            {
                searchSalesText = value;
                RaisePropertyChanged("SearchSalesText");
            }
        }
        public string SearchReceiptText
        {
            get { return searchReceiptText; }
            set
            {
                searchReceiptText = value;
                RaisePropertyChanged("SearchReceiptText");
            }
        }

        public string SearchLastOrderId
        {
            get { return searchLastOrderId; }
            set
            {
                searchLastOrderId = value;
                RaisePropertyChanged("SearchLastOrderId");
            }
        }
        public string SearchCustomer
        {
            get { return searchCustomer; }
            set
            {
                searchCustomer = value;
                RaisePropertyChanged("SearchCustomer");
            }
        }
        public string SearchLastOrderIdSales
        {
            get { return searchLastOrderIdSales; }
            set
            {
                searchLastOrderIdSales = value;
                RaisePropertyChanged("SearchLastOrderIdSales");
            }
        }
        #endregion

        #region ICommand Methods

        /// <summary>
        /// Wires each command to its handler. The handlers run on the UI thread, and each one sets
        /// flags and search strings before calling a Populate method.
        /// </summary>
        public QuickbooksInventoryViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            

            FilterCommand = new DelegateCommand(OnFilter);
            FilterLastOrderIdCommand = new DelegateCommand(OnFilterLastOrderId);
            SalesFilterCommand = new DelegateCommand(OnSalesFilter);
            DayViewCommand = new DelegateCommand(OnDayView);
            WeekViewCommand = new DelegateCommand(OnWeekViewView);
            MonthViewCommand = new DelegateCommand(OnMonthView);
            YearViewCommand = new DelegateCommand(OnYearView);

            SalesDayViewCommand = new DelegateCommand(OnSalesDayView);
            SalesWeekViewCommand = new DelegateCommand(OnSalesWeekViewView);
            SalesMonthViewCommand = new DelegateCommand(OnSalesMonthView);
            SalesYearViewCommand = new DelegateCommand(OnSalesYearView);

            ReceiptsDayViewCommand = new DelegateCommand(OnReceiptDayView);
            ReceiptsWeekViewCommand = new DelegateCommand(OnReceiptWeekViewView);
            ReceiptsMonthViewCommand = new DelegateCommand(OnReceiptMonthView);
            ReceiptsYearViewCommand = new DelegateCommand(OnReceiptYearView);

            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            ClearSalesSearchCommand = new DelegateCommand(OnClearSalesSearch);
            ClearReceiptSearchCommand = new DelegateCommand(OnClearReceiptSearch);
            ExportToIIFCommand = new DelegateCommand(OnExportToIIF);
        }

        /// <summary>
        /// Runs the sales filter: it checks the sales picker range, then requests sales for the
        /// picked dates and the order id, with an empty customer.
        /// </summary>
        private void OnSalesFilter()
        {
            // Convert.ToDateTime returns a DateTime argument unchanged, so this is a plain
            // comparison. Only a strictly later start is rejected, so equal dates, meaning a
            // single day, pass.
            if (Convert.ToDateTime(SalesStartDate) > Convert.ToDateTime(SalesEndDate))
            {
                MessageBox.Show("Start Date should be less than End Date", "Fenvoria"); return;
            }

            // These are cleared here, but SetStartEndDates(ViewOptions.None) inside
            // PopulateSalesForOrderId refills them from StartDate/EndDate. The sales request
            // itself sends SalesStartDate/SalesEndDate instead.
            fromDate = string.Empty;
            toDate = string.Empty;
            SearchSalesText = string.Empty;
            // Assigning the property to itself keeps its value and raises PropertyChanged for it
            // again.
            SearchLastOrderIdSales = SearchLastOrderIdSales;
            PopulateSalesForOrderId(ViewOptions.None);
           
        }

        private void OnPopulateItems()
        {
            PopulateItems();
        }

        /// <summary>
        /// Used when the customer tab is selected: marks the week button and loads the last seven
        /// days.
        /// </summary>
        private void OnPopulateCustomers()
        {
            IsWeekViewSelected = true;
            PopulateCustomers(ViewOptions.WeekView);
        }

        private void OnPopulateSales()
        {
            IsSalesDayViewSelected = true;
            PopulateSales(ViewOptions.DayView);
        }

        private void OnPopulateReceipts()
        {
            IsReceiptDayViewSelected = true;
            PopulateReceiptReports(ViewOptions.DayView);
        }
        /// <summary>
        /// Bound to the view's loaded event. It marks the day button and loads the item list, which
        /// takes no date range.
        /// </summary>
        void OnViewLoaded()
        {
            IsDayViewSelected = true;
            PopulateItems();
        }

        /// <summary>
        /// Fetches sales for a named range. SetStartEndDates first turns the range into
        /// fromDate/toDate, then the request sends those along with SearchSalesText as customer and
        /// SearchLastOrderIdSales as salesId. For example, WeekView on the 10th of a month sends
        /// the 4th through the 10th.
        /// </summary>
        private void PopulateSales(ViewOptions viewType)
        {
            IsBusy = true;
            SetStartEndDates(viewType);

            POSDataAccess.GetQBSalesExportData(new { clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, startDate = fromDate, endDate = toDate, customer = SearchSalesText, salesId = SearchLastOrderIdSales
            },
                (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {

                        // BeginInvoke only queues the IsBusy reset onto the UI dispatcher and
                        // returns at once, so the collection is replaced below without waiting for
                        // it.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                        }));

                        // The body is parsed into the response wrapper, and a new
                        // ObservableCollection is assigned rather than the old one being changed.
                        // The property setter's change notification makes the grid rebind.
                        var response = Newtonsoft.Json.JsonConvert.DeserializeObject<QBSalesExportResponseBody>(xx.Content);
                        QBSalesExportData = new ObservableCollection<QBSaleExport>(response.Record.QBSalesReport);
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true, null);
                    }

                });
        }

        /// <summary>
        /// Differs from PopulateSales in what it sends: the sales pickers, formatted as
        /// "yyyy-MM-dd", as the date range, and an empty customer. SearchLastOrderIdSales is the
        /// only text filter.
        /// </summary>
        private void PopulateSalesForOrderId(ViewOptions viewType)
        {
            IsBusy = true;
            SetStartEndDates(viewType);

            POSDataAccess.GetQBSalesExportData(new { clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, startDate = SalesStartDate.ToString("yyyy-MM-dd"), endDate = SalesEndDate.ToString("yyyy-MM-dd"), customer = "", salesId = SearchLastOrderIdSales
            },
                (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                        }));

                        var response = Newtonsoft.Json.JsonConvert.DeserializeObject<QBSalesExportResponseBody>(xx.Content);
                        QBSalesExportData = new ObservableCollection<QBSaleExport>(response.Record.QBSalesReport);
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true, null);
                    }

                });
        }


        /// <summary>
        /// Fetches receipts for a range. Only the club and fromDate/toDate are sent;
        /// SearchReceiptText is not part of the request.
        /// </summary>
        private void PopulateReceiptReports(ViewOptions viewType)
        {
            IsBusy = true;
            SetStartEndDates(viewType);

            // The parameter names here are fromDate/toDate, where the sales and customer requests
            // use startDate/endDate.
            POSDataAccess.GetQBReportsExportData(new { clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, fromDate = fromDate, toDate = toDate },
                (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                        }));

                        var response = Newtonsoft.Json.JsonConvert.DeserializeObject<QBReportsExportResponseBody>(xx.Content);
                        QBReportsExportData = new ObservableCollection<QBReportExport>(response.Record.QBReceiptsReport);
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true, null);
                    }

                });
        }

        /// <summary>
        /// The customer range commands clear SearchText and SearchLastOrderId, but keep
        /// SearchCustomer, which is still sent with the new range.
        /// </summary>
        private void OnDayView()
        {
            ViewOption = ViewOptions.DayView;
            SearchText = string.Empty;
            SearchLastOrderId = string.Empty;
            PopulateCustomers(ViewOption);
        }

        private void OnWeekViewView()
        {
            ViewOption = ViewOptions.WeekView;
            SearchText = string.Empty;
            SearchLastOrderId = string.Empty;
            PopulateCustomers(ViewOption);
        }

        private void OnMonthView()
        {
            ViewOption = ViewOptions.MonthView;
            SearchText = string.Empty;
            SearchLastOrderId = string.Empty;
            PopulateCustomers(ViewOption);
        }

        private void OnYearView()
        {
            ViewOption = ViewOptions.YearView;
            SearchText = string.Empty;
            SearchLastOrderId = string.Empty;
            PopulateCustomers(ViewOption);
        }


        /// <summary>
        /// The sales range commands keep both sales search strings, so a typed customer or order id
        /// still narrows the new range.
        /// </summary>
        private void OnSalesDayView()
        {
            ViewOption = ViewOptions.DayView;
            PopulateSales(ViewOption);
        }

        private void OnSalesWeekViewView()
        {
            ViewOption = ViewOptions.WeekView;
            PopulateSales(ViewOption);
        }

        private void OnSalesMonthView()
        {
            ViewOption = ViewOptions.MonthView;
            PopulateSales(ViewOption);
        }

        private void OnSalesYearView()
        {
            ViewOption = ViewOptions.YearView;
            PopulateSales(ViewOption);
        }

        /// <summary>
        /// The receipt range commands just reload receipts for the chosen span.
        /// </summary>
        private void OnReceiptDayView()
        {
            ViewOption = ViewOptions.DayView;
            PopulateReceiptReports(ViewOption);
        }

        private void OnReceiptWeekViewView()
        {
            ViewOption = ViewOptions.WeekView;
            PopulateReceiptReports(ViewOption);
        }

        private void OnReceiptMonthView()
        {
            ViewOption = ViewOptions.MonthView;
            PopulateReceiptReports(ViewOption);
        }

        private void OnReceiptYearView()
        {
            ViewOption = ViewOptions.YearView;
            PopulateReceiptReports(ViewOption);
        }

        /// <summary>
        /// Acts only on the item and customer tabs. The two checks are independent, so if both
        /// flags are true both lists reload.
        /// </summary>
        private void OnClearSearch()
        {
            if(IsItemTabSelected)
            { 
                    SearchText = string.Empty;
                    PopulateItems();
            }
            if (IsCustomerTabSelected)
            {
                // Resets the customer tab to its default state: the week button is marked, both
                // filters are empty and the last seven days are loaded.
                IsWeekViewSelected = true;

                SearchCustomer = string.Empty;
                SearchLastOrderId = string.Empty;
                PopulateCustomers(ViewOptions.WeekView);
            }
        }

        /// <summary>
        /// Clears the sales search strings and reloads the last seven days of sales, with the week
        /// button marked.
        /// </summary>
        private void OnClearSalesSearch()
        {

            if (Convert.ToDateTime(ReceiptStartDate) > Convert.ToDateTime(ReceiptEndDate))
            {
                MessageBox.Show("Start Date should be less than End Date", "Fenvoria"); return;
            }
            
            IsSalesWeekViewSelected = true;

            SearchSalesText = string.Empty;
            SearchLastOrderIdSales = string.Empty;
            PopulateSales(ViewOptions.WeekView);
        }

        /// <summary>
        /// Clears the receipt search text and reloads the last seven days of receipts.
        /// </summary>
        private void OnClearReceiptSearch()
        {
            IsReceiptWeekViewSelected = true;

            SearchReceiptText = string.Empty;

            PopulateReceiptReports(ViewOptions.WeekView);
        }

        /// <summary>
        /// Applies the item/customer filter. It rejects a start picker later than the end picker,
        /// then reloads whichever tabs are flagged.
        /// </summary>
        private void OnFilter()
        {
            if (Convert.ToDateTime(_startDate) > Convert.ToDateTime(_endDate))
            {
                MessageBox.Show("Start Date should be less than End Date", "Fenvoria"); return;
            }

            // Self-assignment keeps the value and raises PropertyChanged for SearchText again.
            SearchText = SearchText;

            if (IsItemTabSelected)
                {
                    PopulateItems();
                }

            // ViewOptions.None makes SetStartEndDates keep the picked StartDate/EndDate, so the
            // customer query uses the picked dates plus SearchCustomer, with the order id cleared.
            if (IsCustomerTabSelected)
            {
                    SearchLastOrderId = string.Empty;
                    PopulateCustomers(ViewOptions.None);
            }
            // On the sales and receipt tabs this filter ignores the pickers and reloads the last
            // seven days.
            if (IsSalesTabSelected)
            {
                IsWeekViewSelected = true;
                PopulateSales(ViewOptions.WeekView);
            }
            if (IsReceiptTabSelected)
            {
                IsWeekViewSelected = true;
                PopulateReceiptReports(ViewOptions.WeekView);
            }
        }

        /// <summary>
        /// Looks records up by the typed last order id. On the customer tab, dates and the item
        /// search are dropped so that only the order id filters.
        /// </summary>
        private void OnFilterLastOrderId()
        {
            SearchLastOrderId = SearchLastOrderId;

            if (IsItemTabSelected)
            {
                { PopulateItems(); }
            }

            if (IsCustomerTabSelected)
            {
                SearchText = string.Empty;
                // Nulled here, and PopulateCustomersByLastOrderId does not call SetStartEndDates,
                // so these stay null until the next range-based load.
                fromDate = null;
                toDate = null;
                PopulateCustomersByLastOrderId();
            }
            if (IsSalesTabSelected)
            {
                IsWeekViewSelected = true;

                PopulateSales(ViewOptions.WeekView);
            }
            if (IsReceiptTabSelected)
            {
                IsWeekViewSelected = true;
                PopulateReceiptReports(ViewOptions.WeekView);

            }
        }

        /// <summary>
        /// Fetches the item list using only the club id and SearchText; no date range is involved.
        /// The result replaces QBInventoryExportData.
        /// </summary>
        private void PopulateItems()
        {
            IsBusy = true;
            // ApplicationData.Instance.SelectedCourse.Club is dereferenced while the request is
            // being built, so a course must already be selected.
            POSDataAccess.GetQBInventoryExportData(new { clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, searchText = SearchText },
             (xx) =>
             {
                 if (xx.StatusCode == HttpStatusCode.Unauthorized)
                 {
                     LogoutonUnAuthorizedAccess();
                 }
                 else if(xx.StatusCode == HttpStatusCode.OK)
                 {
                     Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                     {
                         IsBusy = false;
                     }));

                     var response = Newtonsoft.Json.JsonConvert.DeserializeObject<QBInventoryExportResponseBody>(xx.Content);
                     QBInventoryExportData = new ObservableCollection<QBInventoryExport>(response.Record.QBInventoryExport);
                 }
                 else
                 {
                     HandleUnprocessableResponseErrorMessage(true, null);
                 }

             }
            );
        }
        /// <summary>
        /// Fetches customers for a range. It sends fromDate/toDate, SearchCustomer and
        /// SearchLastOrderId together, so all of them narrow the result.
        /// </summary>
        private void PopulateCustomers(ViewOptions viewType)
        {
            IsBusy = true;
            SetStartEndDates(viewType);

            POSDataAccess.GetQBCustomersExportData(new
            {
                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                startDate = fromDate,
                endDate = toDate,
                customer = SearchCustomer,
                lastOrderId = SearchLastOrderId
            },
            (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                    }));

                    var response = Newtonsoft.Json.JsonConvert.DeserializeObject<QBCustomerExportResponseBody>(xx.Content);

                    // When the body has no Record, the previous customer list stays on screen.
                    if (response.Record != null)
                    {
                        QBCustomerExportData = new ObservableCollection<QBCustomerExport>(response.Record.QBCustomerExport);
                    }
                    
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true, null);
                }

            }
            );
        }

        /// <summary>
        /// Order-id-only customer lookup: the dates and customer are sent as empty strings, and the
        /// bound pickers and fromDate/toDate are left untouched.
        /// </summary>
        private void PopulateCustomersByLastOrderId()
        {
            IsBusy = true;
            POSDataAccess.GetQBCustomersExportData(new
            {
                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                startDate = "",
                endDate = "",
                customer = "",
                lastOrderId = SearchLastOrderId
            },
            (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                    }));

                    var response = Newtonsoft.Json.JsonConvert.DeserializeObject<QBCustomerExportResponseBody>(xx.Content);

                    // Same guard as in PopulateCustomers: a body without Record leaves the current
                    // list in place.
                    if (response.Record != null)
                    {
                        QBCustomerExportData = new ObservableCollection<QBCustomerExport>(response.Record.QBCustomerExport);
                    }
                }
            }
            );
        }

        /// <summary>
        /// Turns a range into picker values and the fromDate/toDate strings. Each named range ends
        /// at now and starts N days back, inclusive, and it sets all three picker pairs at once.
        /// The "yyyy-MM-dd" format drops the time of day.
        /// </summary>
        private void SetStartEndDates(ViewOptions viewType)
        {
            switch (viewType)
            {
                // Today only: every picker pair and both strings hold the current date.
                case ViewOptions.DayView:
                    StartDate = DateTime.Now;
                    EndDate = DateTime.Now;

                    SalesStartDate = DateTime.Now;
                    SalesEndDate = DateTime.Now;

                    ReceiptStartDate = DateTime.Now;
                    ReceiptEndDate = DateTime.Now;

                    fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");

                    break;

                // AddDays(-6) gives seven calendar days including today. For example, on the 10th
                // the range runs from the 4th through the 10th.
                case ViewOptions.WeekView:
                    StartDate = DateTime.Now.AddDays(-6);
                    EndDate = DateTime.Now;

                    SalesStartDate = DateTime.Now.AddDays(-6);
                    SalesEndDate = DateTime.Now;

                    ReceiptStartDate = DateTime.Now.AddDays(-6);
                    ReceiptEndDate = DateTime.Now;

                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");

                    break;

                // AddDays(-29) gives thirty days including today. For example, on the 30th of a
                // month the range starts on the 1st.
                case ViewOptions.MonthView:
                    StartDate = DateTime.Now.AddDays(-29);
                    EndDate = DateTime.Now;

                    SalesStartDate = DateTime.Now.AddDays(-29);
                    SalesEndDate = DateTime.Now;

                    ReceiptStartDate = DateTime.Now.AddDays(-29);
                    ReceiptEndDate = DateTime.Now;

                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-29).ToString("yyyy-MM-dd");
                    break;

                // AddDays(-364) gives 365 days including today, which can be one day short of a
                // full year when the span contains a leap day.
                case ViewOptions.YearView:
                    StartDate = DateTime.Now.AddDays(-364);
                    EndDate = DateTime.Now;

                    SalesStartDate = DateTime.Now.AddDays(-364);
                    SalesEndDate = DateTime.Now;

                    ReceiptStartDate = DateTime.Now.AddDays(-364);
                    ReceiptEndDate = DateTime.Now;

                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-364).ToString("yyyy-MM-dd");
                    break;

                // Keeps whatever StartDate/EndDate the user picked and only formats them. The
                // sales and receipt pickers are not touched.
                case ViewOptions.None:
                    {
                        toDate = EndDate.ToString("yyyy-MM-dd");
                        fromDate = StartDate.ToString("yyyy-MM-dd");
                    }
                    break;

                // Any other enum value falls back to today, but it sets only the item/customer
                // pickers and the strings.
                default:
                    StartDate = DateTime.Now;
                    EndDate = DateTime.Now;
                    fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
            }
        }

        /// <summary>
        /// Writes the current tab's rows to an .iif file in the user's Downloads folder, then opens
        /// that file in Excel.
        /// </summary>
        private void OnExportToIIF()
        { 
           // The name uses the fixed "QB_Customers_" prefix for every tab, plus the time stamp in
           // "ddMMyyhhmmss" format. That is day, month, two-digit year and a 12-hour clock hour,
           // with no AM/PM marker.
           var fileName = 
                System.IO.Path.Combine(Environment.GetFolderPath(
                Environment.SpecialFolder.UserProfile), "Downloads") + @"\QB_Customers_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".iif";
            
            // Only the first flagged tab, checked in the order item, customer, sales, receipt, is
            // exported.
            if (IsItemTabSelected)
            {
                // The FileHelpers engine writes one record per WriteNext, using the record layout
                // defined on the export class. BeginWriteFile opens the file, and disposing it at
                // the end of the using block flushes and closes it before Excel opens it.
                var engine = new FileHelperAsyncEngine<QBInventoryExport>();
                using (engine.BeginWriteFile(fileName))
                {
                    foreach (var customer in QBInventoryExportData)
                    {
                        engine.WriteNext(customer);
                    }
                }
            }
            else if (IsCustomerTabSelected)
            {
                var engine = new FileHelperAsyncEngine<QBCustomerExport>();
                using (engine.BeginWriteFile(fileName))
                {
                    foreach (var customer in QBCustomerExportData)
                    {
                        engine.WriteNext(customer);
                    }
                }
            }
            else if(IsSalesTabSelected)
            {
                // The sales and receipt branches follow the same write pattern, using their own
                // record types.
                var engine = new FileHelperAsyncEngine<QBSaleExport>();
                using (engine.BeginWriteFile(fileName))
                {
                    foreach (var sales in QBSalesExportData)
                    {
                        engine.WriteNext(sales);
                    }
                }
            }
            else if (IsReceiptTabSelected)
            {
                var engine = new FileHelperAsyncEngine<QBReportExport>();
                using (engine.BeginWriteFile(fileName))
                {
                    foreach (var receipts in QBReportsExportData)
                    {
                        engine.WriteNext(receipts);
                    }
                }
            }

            // Creates a COM object from a fixed CLSID and casts it to the Excel Application
            // interface. The cast fails if that class is not registered on the machine.
            Excel.Application app = (Excel.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
            // Making the instance visible leaves an Excel window open for the user; this method
            // keeps no reference to it and does not close it.
            app.Visible = true;
            app.Workbooks.Open(fileName);
        }
        #endregion

    }
}
