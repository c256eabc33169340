/*
 * Drives a reporting dashboard by holding a date range, announcing it to chart views through an
 * event, and loading summary figures for tiles and an optional Excel export. Each period command
 * (day, week, month, year) sets FromDate and ToDate relative to today and calls GetDashBoardData,
 * which first publishes the range through reloadCharts and then requests the block data. The block
 * request resets every figure to null and posts the course and dates. Its callback then fills the
 * figure properties, the Departments tile collection and an export row list from the same
 * response. Exporting raises a flag and re-runs that request, so the Excel file is written from
 * freshly loaded rows. The region manager, service locator and event aggregator arrive by MEF
 * property import, so they are usable only after composition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Events;
using POSApp.Behaviours;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using RestSharp;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Exported through MEF so the container creates it and fills its imported properties; the view
    /// binds to the properties below, most of which raise change notification when set.
    /// </summary>
    [Export]
    public class DashBoardReportLandingViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only by ExportAllDepartmentIntoExcel and read in the block-data callback, where it
        /// makes that response also be written to Excel before it is cleared again.
        /// </summary>
        private bool isExportAllButtonPressed = false;
        /// <summary>
        /// Set true when the view loads; this class only writes it, for the view's default checkbox
        /// binding.
        /// </summary>
        private bool isDefaultAllChecked = false;
        private string _ChartDateFormat;
        private string _CategoryMode;
        private string currentView;
        /// <summary>
        /// The nullable figures start null and are set back to null before each request, so a bound
        /// tile shows an empty value until the response arrives instead of the previous period's
        /// number.
        /// </summary>
        private decimal? _GrossSales;
        private int? _AllTeeTimes;
        private int? _Checkin;
        private int? _AllCartsSold;
        private int? _FoodDrinkItemsSold;
        private int? _AlcoholItemsSold;
        private int? _ProshopSales;
        private decimal? _ProfitMargin;
        private int? _EighteenHoleteeTimes;
        private int? _Cancelled;
        private int? _EighteenHoleCartsSold;
        private decimal? _FoodDrinkProfit;
        private decimal? _AlcoholProfit;
        private decimal? _ProshopProfit;
        private decimal? _NetSales;
        private int? _NineHoleTeeTimes;
        private int? _NoShow;
        private int? _NineHoleCartSold;
        private decimal? _FoodDrinkGrossSales;
        private decimal? _AlcoholGrossSales;
        private decimal? _ProshopGrossSales;
        /// <summary>
        /// Bounds of the reporting period: only their date part is sent to the server, while the
        /// full difference between them picks the chart grouping in reloadCharts.
        /// </summary>
        private DateTime _FromDate;
        private DateTime _ToDate;
        private bool isBusy;
        private bool isWeek;
        private ObservableCollection<DashboardDepartmentModel> _departments;
        /// <summary>
        /// Starts at one row; the block-data callback switches it to two when more than nine tiles
        /// are shown.
        /// </summary>
        private int _uniformGridRows = 1;


        /// <summary>
        /// The string parameter of ViewLoaded and SectionChanged is the view name handed to
        /// DoNavigateToView for the dashboard region.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SectionChangedCommand { get; set; }
        public ICommand GetDashboardDataCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand ExportAllDepartmentIntoExcelCommand { get; set; }
        /// <summary>
        /// Imported properties are filled by MEF after the constructor runs, so only the command
        /// handlers, not the constructor, may use them.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// The initial range runs from seven days ago to one second before tomorrow, the end of
        /// today. ViewLoaded replaces it with the week range before any data is fetched, and no
        /// request is made here; the constructor only wires commands to handlers.
        /// </summary>
        [ImportingConstructor]
        public DashBoardReportLandingViewModel()
        {
            FromDate = DateTime.Today.AddDays(-7);
            ToDate = DateTime.Today.AddDays(1).AddSeconds(-1);
            ViewLoadedCommand = new DelegateCommand<string>(ViewLoaded);
            SectionChangedCommand = new DelegateCommand<string>(SectionChanged);
            GetDashboardDataCommand = new DelegateCommand(GetDashBoardData);
            WeekViewCommand = new DelegateCommand(GetDataForWeek);
            MonthViewCommand = new DelegateCommand(GetDataForMonth);
            YearViewCommand = new DelegateCommand(GetDataForYear);
            DayViewCommand = new DelegateCommand(GetDataForDay);
            ExportAllDepartmentIntoExcelCommand = new DelegateCommand(ExportAllDepartmentIntoExcel);
        }

        /// <summary>
        /// Switches the displayed section and republishes the current range so the charts now shown
        /// load data for it; tile figures are not refetched because the range has not changed.
        /// </summary>
        void SectionChanged(string prm)
        {
            DoNavigateToView(prm, RegionManager, ServiceLocator, RegionEnums.DashBoardRegion.ToString());
            reloadCharts();
        }
        /// <summary>
        /// Entry point when the view appears. It marks the default checkbox and the week toggle,
        /// navigates, then loads the last seven days including today. Navigating first lets a chart
        /// view placed in the region be subscribed by the time the range is published.
        /// </summary>
        void ViewLoaded(string prm)
        {
            IsDefaultAllChecked = true;
            IsWeek = true;
            DoNavigateToView(prm, RegionManager, ServiceLocator, RegionEnums.DashBoardRegion.ToString());
            GetDataForWeek();
        }

        public bool IsDefaultAllChecked
        {
            get
            {
                return isDefaultAllChecked;
            }

            set
            {
                isDefaultAllChecked = value;
                RaisePropertyChanged("IsDefaultAllChecked");
            }
        }
        /// <summary>
        /// ChartDateFormat, CategoryMode and CurrentView store the value without raising
        /// PropertyChanged, so a binding reads them once and does not see later assignments.
        /// </summary>
        public string ChartDateFormat
        {
            get
            {
                return _ChartDateFormat;
            }

            set
            {
                _ChartDateFormat = value;
            }
        }
        public string CategoryMode
        {
            get
            {
                return _CategoryMode;
            }

            set
            {
                _CategoryMode = value;
            }
        }
        public string CurrentView
        {
            get
            {
                return currentView;
            }

            set
            {
                currentView = value;
            }
        }

        public decimal? GrossSales
        {
            get { return _GrossSales; }
            set
            {
                _GrossSales = value;
                RaisePropertyChanged("GrossSales");
            }
        }

        public int? AllTeeTimes
        {
            get { return _AllTeeTimes; }
            set
            {
                _AllTeeTimes = value;
                RaisePropertyChanged("AllTeeTimes");
            }
        }

        public int? Checkin
        {
            get { return _Checkin; }
            set
            {
                _Checkin = value;
                RaisePropertyChanged("Checkin");
            }
        }

        public int? AllCartsSold
        {
            get { return _AllCartsSold; }
            set
            {
                _AllCartsSold = value;
                RaisePropertyChanged("AllCartsSold");
            }
        }

        public int? FoodDrinkItemsSold
        {
            get { return _FoodDrinkItemsSold; }
            set
            {
                _FoodDrinkItemsSold = value;
                RaisePropertyChanged("FoodDrinkItemsSold");
            }
        }

        public int? AlcoholItemsSold
        {
            get { return _AlcoholItemsSold; }
            set
            {
                _AlcoholItemsSold = value;
                RaisePropertyChanged("AlcoholItemsSold");
            }
        }

        public int? ProshopSales
        {
            get { return _ProshopSales; }
            set
            {
                _ProshopSales = value;
                RaisePropertyChanged("ProshopSales");
            }
        }

        /// <summary>
        /// Holds the margin as the server sends it; the summary tile appends "%" when displaying
        /// it.
        /// </summary>
        public decimal? ProfitMargin
        {
            get { return _ProfitMargin; }
            set
            {
                _ProfitMargin = value;
                RaisePropertyChanged("ProfitMargin");
            }
        }

        public int? EighteenHoleteeTimes
        {
            get { return _EighteenHoleteeTimes; }
            set
            {
                _EighteenHoleteeTimes = value;
                RaisePropertyChanged("EighteenHoleteeTimes");
            }
        }

        public int? Cancelled
        {
            get { return _Cancelled; }
            set
            {
                _Cancelled = value;
                RaisePropertyChanged("Cancelled");
            }
        }

        public int? EighteenHoleCartsSold
        {
            get { return _EighteenHoleCartsSold; }
            set
            {
                _EighteenHoleCartsSold = value;
                RaisePropertyChanged("EighteenHoleCartsSold");
            }
        }

        public decimal? FoodDrinkProfit
        {
            get { return _FoodDrinkProfit; }
            set
            {
                _FoodDrinkProfit = value;
                RaisePropertyChanged("FoodDrinkProfit");
            }
        }

        public decimal? AlcoholProfit
        {
            get { return _AlcoholProfit; }
            set
            {
                _AlcoholProfit = value;
                RaisePropertyChanged("AlcoholProfit");
            }
        }

        public decimal? ProshopProfit
        {
            get { return _ProshopProfit; }
            set
            {
                _ProshopProfit = value;
                RaisePropertyChanged("ProshopProfit");
            }
        }

        public decimal? NetSales
        {
            get { return _NetSales; }
            set
            {
                _NetSales = value;
                RaisePropertyChanged("NetSales");
            }
        }

        public int? NineHoleTeeTimes
        {
            get { return _NineHoleTeeTimes; }
            set
            {
                _NineHoleTeeTimes = value;
                RaisePropertyChanged("NineHoleTeeTimes");
            }
        }

        public int? NoShow
        {
            get { return _NoShow; }
            set
            {
                _NoShow = value;
                RaisePropertyChanged("NoShow");
            }
        }

        public int? NineHoleCartSold
        {
            get { return _NineHoleCartSold; }
            set
            {
                _NineHoleCartSold = value;
                RaisePropertyChanged("NineHoleCartSold");
            }
        }

        public decimal? FoodDrinkGrossSales
        {
            get { return _FoodDrinkGrossSales; }
            set
            {
                _FoodDrinkGrossSales = value;
                RaisePropertyChanged("FoodDrinkGrossSales");
            }
        }

        public decimal? AlcoholGrossSales
        {
            get { return _AlcoholGrossSales; }
            set
            {
                _AlcoholGrossSales = value;
                RaisePropertyChanged("AlcoholGrossSales");
            }
        }

        public decimal? ProshopGrossSales
        {
            get { return _ProshopGrossSales; }
            set
            {
                _ProshopGrossSales = value;
                RaisePropertyChanged("ProshopGrossSales");
            }
        }

        /// <summary>
        /// Neither date setter checks the order of the bounds. If ToDate were before FromDate,
        /// reloadCharts would see a negative span whose Days is at most 1 and would choose hourly
        /// grouping.
        /// </summary>
        public DateTime FromDate
        {
            get { return _FromDate; }
            set
            {
                _FromDate = value;
                RaisePropertyChanged("FromDate");

            }
        }

        public DateTime ToDate
        {
            get { return _ToDate; }
            set
            {
                _ToDate = value;
                RaisePropertyChanged("ToDate");
            }
        }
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
        public string Grouping { get; private set; }
        /// <summary>
        /// Set true on view load to mark week as the selected period; the period commands do not
        /// change it.
        /// </summary>
        public bool IsWeek
        {
            get
            {
                return isWeek;
            }

            set
            {
                isWeek = value;
                RaisePropertyChanged("IsWeek");
            }
        }
        /// <summary>
        /// Replaced as a whole collection on each successful response rather than edited in place,
        /// so its single PropertyChanged rebinds the whole tile panel.
        /// </summary>
        public ObservableCollection<DashboardDepartmentModel> Departments
        {
            get
            {
                return _departments;
            }
            set
            {
                _departments = value;
                RaisePropertyChanged("Departments");
            }
        }

        public int UniformGridRows
        {
            get
            {
                return _uniformGridRows;
            }

            set
            {
                _uniformGridRows = value;
                RaisePropertyChanged("UniformGridRows");
            }
        }

        #region Private MethodS
        /// <summary>
        /// Both bounds are today at midnight, so the span is zero days and reloadCharts also
        /// chooses "hour".
        /// </summary>
        private void GetDataForDay()
        {
            FromDate = DateTime.Today;
            ToDate = DateTime.Today;
            Grouping = "hour";
            GetDashBoardData();
        }

        /// <summary>
        /// Seven calendar days, today and the six before it; the span of 6 days gives "date" in
        /// reloadCharts.
        /// </summary>
        private void GetDataForWeek()
        {
            FromDate = DateTime.Today.AddDays(-6);
            ToDate = DateTime.Today;
            Grouping = "date";
            GetDashBoardData();
        }

        /// <summary>
        /// Thirty calendar days; the span of 29 days is within the 60-day limit, so charts group by
        /// date.
        /// </summary>
        private void GetDataForMonth()
        {
            FromDate = DateTime.Today.AddDays(-29);
            ToDate = DateTime.Today;
            Grouping = "date";
            GetDashBoardData();
        }


        /// <summary>
        /// 365 calendar days; the span of 364 days exceeds 60, so charts group by month.
        /// </summary>
        private void GetDataForYear()
        {
            FromDate = DateTime.Today.AddDays(-364);
            ToDate = DateTime.Today;
            Grouping = "month";
            GetDashBoardData();
        }

        /// <summary>
        /// Charts are told the range first, then the tile figures are requested; both read the
        /// current FromDate and ToDate, so callers must set the dates before calling.
        /// </summary>
        private void GetDashBoardData()
        {
            reloadCharts();
            GetBottomBlockData();
        }

        /// <summary>
        /// Requests the summary figures and department breakdown for the current period and turns
        /// the response into tile models and export rows.
        /// </summary>
        private void GetBottomBlockData()
        {
            //Reset all the variables
            GrossSales = null;
            NetSales = null;
            ProfitMargin = null;
            AllTeeTimes = null;
            NineHoleTeeTimes = null;
            EighteenHoleteeTimes = null;
            Checkin = null;
            NoShow = null;
            Cancelled = null;
            AllCartsSold = null;
            NineHoleCartSold = null;
            EighteenHoleCartsSold = null;
            FoodDrinkItemsSold = null;
            FoodDrinkGrossSales = null;
            FoodDrinkProfit = null;
            AlcoholItemsSold = null;
            AlcoholGrossSales = null;
            AlcoholProfit = null;
            ProshopSales = null;
            ProshopGrossSales = null;
            ProshopProfit = null;

            // Dates are sent as yyyy-MM-dd, dropping the time of day, so the constructor's
            // 23:59:59 upper bound is sent as that same date.
            var dashboardBlocksBody = new DashboardBlocksBody
            {
                CourseId = App.CourseId,
                FromDate = FromDate.ToString("yyyy-MM-dd"),
                ToDate = ToDate.ToString("yyyy-MM-dd")
            };

            // The callback gets a response with StatusCode and Content. A 401 ends the session and
            // stops, 200 fills the figures, and any other status shows the unprocessable-response
            // message.
            POSDataAccess.GetDashBoardBLockData(dashboardBlocksBody, x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (x.StatusCode == HttpStatusCode.OK)
                {
                    // Figures are read from the "Record" object by path. SelectToken returns null
                    // for a missing path, and Convert.ToDecimal or Convert.ToInt32 turns a null
                    // object into 0, so an absent field shows as zero.
                    var log = JObject.Parse(x.Content);

                    //Setiing export data in List
                    List<DashBoardExportData> dashBoardExportDataList = new List<DashBoardExportData>();

                    // Each figure is stored on its property and appended to the export list in the
                    // same step, so the Excel rows follow the order of these assignments.
                    GrossSales = Convert.ToDecimal(log.SelectToken("Record.GrossSale"));
                    dashBoardExportDataList.Add(new DashBoardExportData()
                    {
                        Key = "Gross Sale",
                        Value = GrossSales
                    });

                    NetSales = Convert.ToDecimal(log.SelectToken("Record.NetSales"));
                    dashBoardExportDataList.Add(new DashBoardExportData()
                    {
                        Key = "Net Sales",
                        Value = NetSales
                    });

                    ProfitMargin = Convert.ToDecimal(log.SelectToken("Record.ProfitMargin"));
                    dashBoardExportDataList.Add(new DashBoardExportData()
                    {
                        Key = "Profit Margin",
                        Value = ProfitMargin
                    });

                    AllTeeTimes = Convert.ToInt32(log.SelectToken("Record.AllTeeTimes"));
                    dashBoardExportDataList.Add(new DashBoardExportData()
                    {
                        Key = "All Tee Times",
                        Value = AllTeeTimes
                    });

                    NineHoleTeeTimes = Convert.ToInt32(log.SelectToken("Record.Hole_9TeeTimes"));
                    dashBoardExportDataList.Add(new DashBoardExportData()
                    {
                        Key = "Hole 9 Tee Times",
                        Value = NineHoleTeeTimes
                    });

                    EighteenHoleteeTimes = Convert.ToInt32(log.SelectToken("Record.Hole_18TeeTimes"));
                    dashBoardExportDataList.Add(new DashBoardExportData()
                    {
                        Key = "Hole 18 Tee Times",
                        Value = EighteenHoleteeTimes
                    });

                    Checkin = Convert.ToInt32(log.SelectToken("Record.CheckedInTeeTimes"));
                    dashBoardExportDataList.Add(new DashBoardExportData()
                    {
                        Key = "Checked In Tee Times",
                        Value = Checkin
                    });

                    NoShow = Convert.ToInt32(log.SelectToken("Record.NoShowTeeTimes"));
                    dashBoardExportDataList.Add(new DashBoardExportData()
                    {
                        Key = "No Show Tee Times",
                        Value = NoShow
                    });

                    Cancelled = Convert.ToInt32(log.SelectToken("Record.CancelledTeeTimes"));
                    dashBoardExportDataList.Add(new DashBoardExportData()
                    {
                        Key = "Cancelled Tee Times",
                        Value = Cancelled
                    });

                    AllCartsSold = Convert.ToInt32(log.SelectToken("Record.AllCartsSold"));
                    dashBoardExportDataList.Add(new DashBoardExportData()
                    {
                        Key = "All Carts Sold",
                        Value = AllCartsSold
                    });

                    NineHoleCartSold = Convert.ToInt32(log.SelectToken("Record.Hole_9CartsSold"));
                    dashBoardExportDataList.Add(new DashBoardExportData()
                    {
                        Key = "Hole 9 Carts Sold",
                        Value = NineHoleCartSold
                    });

                    EighteenHoleCartsSold = Convert.ToInt32(log.SelectToken("Record.Hole_18CartsSold"));
                    dashBoardExportDataList.Add(new DashBoardExportData()
                    {
                        Key = "Hole 18 Carts Sold",
                        Value = EighteenHoleCartsSold
                    });

                    // This local list shadows the Departments property; the bound collection
                    // changes only at the assignment to this.Departments below.
                    var Departments = new List<DashboardDepartmentModel>();
                    // The first four tiles reuse the department tile shape: ItemsSold, GrossSales
                    // and ProfitMargin are just the three slot captions here, not their literal
                    // meanings. The middle slot is captioned "Net Sales" and shows NetSales.
                    Departments.Add(new DashboardDepartmentModel()
                    {
                        ItemsSold = "Gross Sale",
                        ItemsSoldValue = "$" + GrossSales.ToString(),
                        ItemsSoldColor = "#8cc051",

                        GrossSales = "Net Sales",
                        GrossSalesValue = "$" + NetSales.ToString(),
                        GrossSalesColor = "#bfee86",

                        ProfitMargin = "Profit Margin %",
                        ProfitMarginValue = ProfitMargin.ToString() + "%",
                        ProfitMarginColor = "#dffac3"
                    });

                    // Fixed tiles use hand-picked hex colours, strongest for the first slot and
                    // lighter for the other two, whereas server departments get generated colours
                    // further down.
                    Departments.Add(new DashboardDepartmentModel()
                    {
                        ItemsSold = "All Tee Times",
                        ItemsSoldValue = AllTeeTimes.ToString(),
                        ItemsSoldColor = "#f57373",

                        GrossSales = "9 Hole Tee Times",
                        GrossSalesValue = NineHoleTeeTimes.ToString(),
                        GrossSalesColor = "#faa6a6",

                        ProfitMargin = "18 Hole Tee Times",
                        ProfitMarginValue = EighteenHoleteeTimes.ToString(),
                        ProfitMarginColor = "#fed2d3"
                    });

                    Departments.Add(new DashboardDepartmentModel()
                    {
                        ItemsSold = "Check In",
                        ItemsSoldValue = Checkin.ToString(),
                        ItemsSoldColor = "#5ab5fb",

                        GrossSales = "No Show",
                        GrossSalesValue = NoShow.ToString(),
                        GrossSalesColor = "#90ceff",

                        ProfitMargin = "Cancelled",
                        ProfitMarginValue = Cancelled.ToString(),
                        ProfitMarginColor = "#c8e4fa"
                    });

                    Departments.Add(new DashboardDepartmentModel()
                    {
                        ItemsSold = "All Carts Sold",
                        ItemsSoldValue = AllCartsSold.ToString(),
                        ItemsSoldColor = "#a597ee",

                        GrossSales = "9 Hole Carts Sold",
                        GrossSalesValue = NineHoleCartSold.ToString(),
                        GrossSalesColor = "#c7bdfa",

                        ProfitMargin = "18 Hole Carts Sold",
                        ProfitMarginValue = EighteenHoleCartsSold.ToString(),
                        ProfitMarginColor = "#dcd5fe"
                    });

                    // Department tiles come from the server's DepartmentSummaryReports array,
                    // mapped onto DashboardDepartmentModel by property name.
                    List<DashboardDepartmentModel> departments = JsonConvert.DeserializeObject<List<DashboardDepartmentModel>>(log.SelectToken("Record.DepartmentSummaryReports").ToString());


                    // The fixed seed of 10 makes the colour sequence the same on every refresh, so
                    // a department keeps its colour as long as the server returns departments in
                    // the same order.
                    Random ran = new Random(10);
                    departments.ForEach(d =>
                    {
                        // Random.Next(255) yields 0 to 254 for each channel.
                        Color color = Color.FromArgb(ran.Next(255), ran.Next(255), ran.Next(255));
                        // One base colour is used at three opacities: alpha 255, 178 and 128.
                        // Color.Name for a colour built from ARGB values is its hex ARGB text, so
                        // alpha 178 (0xB2) on a base of 10, 20, 30 gives "#b20a141e".
                        d.ItemsSoldColor = "#" + Color.FromArgb(255, color).Name;
                        d.GrossSalesColor = "#" + Color.FromArgb(178, color).Name;
                        d.ProfitMarginColor = "#" + Color.FromArgb(128, color).Name;

                        // Export values are converted from the raw strings before the "$" and "%"
                        // marks below are added; converting afterwards would make
                        // Convert.ToDecimal fail on text such as "$120".
                        dashBoardExportDataList.Add(new DashBoardExportData()
                        {
                            Key = d.ItemsSold,
                            Value = Convert.ToDecimal(d.ItemsSoldValue)
                        });

                        dashBoardExportDataList.Add(new DashBoardExportData()
                        {
                            Key = d.GrossSales,
                            Value = Convert.ToDecimal(d.GrossSalesValue)
                        });

                        dashBoardExportDataList.Add(new DashBoardExportData()
                        {
                            Key = d.ProfitMargin,
                            Value = Convert.ToDecimal(d.ProfitMarginValue)
                        });

                        // Only the second and third slots get currency and percent marks; the
                        // first slot's value is shown as received.
                        d.GrossSalesValue = "$" + d.GrossSalesValue;
                        d.ProfitMarginValue = d.ProfitMarginValue + "%";
                    });

                    // DashboardDepartmentModel does not override equality, so Union compares
                    // references and keeps every server department after the four fixed tiles;
                    // only the same instance appearing twice would be dropped.
                    Departments = Departments.Union(departments).ToList();
                    // Copied into an ObservableCollection and assigned to the property, so one
                    // change notification swaps the whole tile set.
                    var dpartments = new ObservableCollection<DashboardDepartmentModel>(Departments);
                    this.Departments = (dpartments);

                    // Four fixed tiles plus more than five departments exceed nine, for example 4
                    // + 6 = 10 gives two rows; with nine or fewer tiles the value is left as it
                    // was.
                    if (this.Departments.Count > 9)
                    {
                        UniformGridRows = 2;
                    }


                    // Export writes the list built from this response, in the order its rows were
                    // added, with the period bounds passed as text; the flag is then cleared so
                    // ordinary refreshes do not export.
                    if (isExportAllButtonPressed)
                    {
                        ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable<DashBoardExportData>(dashBoardExportDataList), "DashBoardReport", "", "Dashboard Report", FromDate.ToString(), ToDate.ToString());
                        isExportAllButtonPressed = false;
                    }
                }
                else
                {
                    // Reached for any status other than 200 and 401; the figures stay null from
                    // the reset above.
                    HandleUnprocessableResponseErrorMessage();
                }
            });
        }
        /// <summary>
        /// Publishes the current range to chart subscribers, with a grouping chosen from the length
        /// of the range.
        /// </summary>
        private void reloadCharts()
        {
            DateRange range = new DateRange();
            range.fromDate = this.FromDate;
            range.toDate = this.ToDate;
            // TimeSpan.Days counts whole days and drops the rest, so the constructor's range of 7
            // days 23:59:59 gives 7 and thus "date".
            var diff = range.toDate - range.fromDate;

            // Spans of 0 or 1 day group by hour, 2 to 60 days by date, longer by month: Day gives
            // 0, Week 6, Month 29 and Year 364.
            if (diff.Days <= 1)
            {
                range.grouping = "hour";
            }
            else if (diff.Days <= 60)
            {
                range.grouping = "date";
            }
            else
            {
                range.grouping = "month";
            }

            EventAggregator.GetEvent<ReportsDashBoardDateChangedEvent>().Publish(range);
        }

        /// <summary>
        /// Reuses the normal load. The flag makes this fresh request's callback write the file, so
        /// the export matches the current period rather than earlier screen values; the chart range
        /// is not republished.
        /// </summary>
        private void ExportAllDepartmentIntoExcel()
        {
            isExportAllButtonPressed = true;
            GetBottomBlockData();
        }

        #endregion
    }

    /// <summary>
    /// Request body for the block data; CourseId comes from App.CourseId and the dates are already
    /// formatted strings.
    /// </summary>
    public class DashboardBlocksBody
    {
        public string CourseId { get; set; }

        public string FromDate { get; set; }

        public string ToDate { get; set; }
    }
    /// <summary>
    /// One export row, a caption with its number; each fixed figure and each department slot adds
    /// one.
    /// </summary>
    public class DashBoardExportData
    {
        public string Key { get; set; }
        public decimal? Value { get; set; }
    }
    /// <summary>
    /// One dashboard tile with three caption, value and colour slots. The property names are slot
    /// positions reused by the fixed summary tiles, and the values hold display text once
    /// decorated.
    /// </summary>
    public class DashboardDepartmentModel
    {
        public string ItemsSold { get; set; }
        public string ItemsSoldValue { get; set; }
        public string ItemsSoldColor { get; set; }
        public string GrossSales { get; set; }
        public string GrossSalesValue { get; set; }
        public string GrossSalesColor { get; set; }
        public string ProfitMargin { get; set; }
        public string ProfitMarginValue { get; set; }
        public string ProfitMarginColor { get; set; }
    }
}
