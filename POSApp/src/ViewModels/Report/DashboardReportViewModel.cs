/*
 * Loads dashboard statistics for a course and date range and exposes them as bindable properties
 * for the report view. The date-changed event is subscribed once MEF has filled the imports. Each
 * event calls GetDashBoardData, which sends the course id, dates and grouping through
 * POSDataAccess. The JSON reply is spread over the sales totals, chart series, a chart maximum,
 * pie percentages and a list of today's tee bookings. InitDailySales pads the department series to
 * ten slots so fixed view bindings always find an entry, and the week and month helpers regroup
 * sale rows by CategoryMode.
 */
using Microsoft.Practices.Prism.Commands;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows;
using POSApp.Models;
using Newtonsoft.Json;
using Microsoft.Practices.Prism.Events;
using POSApp.Events;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Input;
using POSApp.Data.Repository;
using RestSharp;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// NonShared means each import gets a new instance, and each instance adds its own subscription
    /// in OnImportsSatisfied.
    /// </summary>
    [Export(typeof(DashboardReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DashboardReportViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Commands

        /// <summary>
        /// Bound from the view; InitCommand assigns this one in the constructor.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }

        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand ExportAllDepartmentIntoExcelCommand { get; set; }

        #endregion
        #region Declaration Area
        /// <summary>
        /// MEF sets the imported services after construction, so they are still null inside the
        /// constructor and first usable in OnImportsSatisfied.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public Microsoft.Practices.ServiceLocation.IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Holds the token returned by the date-changed subscription.
        /// </summary>
        SubscriptionToken AddItemeventToken;

        /// <summary>
        /// Both dates start at the moment of construction until the view or a caller sets them.
        /// </summary>
        DateTime _startDate = DateTime.Now;
        DateTime _endDate = DateTime.Now;

        /// <summary>
        /// Pie-slice data exposed through DashBoardReportLandingViewModel with change notification.
        /// </summary>
        ObservableCollection<POSApp.Models.PieChartData> _DashBoardReportLandingViewModel;
        ObservableCollection<PieChartData> _PieChartItems;
        /// <summary>
        /// Toggled around a dashboard request so the view can show a busy state.
        /// </summary>
        bool _IsBusy;
        double _TotalTeeBookings;
        double _TotalCheckedIn;
        double _TotalSales;
        int _TotalCustomers;
        double totalTeeTimesSold;


        /// <summary>
        /// Series for total sales and tee-time sales, replaced as whole collections on each load.
        /// The FoodBrev and Proshop series are reset to empty collections there.
        /// </summary>
        ObservableCollection<DailySale> _DailyTotalSales;
        ObservableCollection<DailySale> _DailySalesTeeTimes;
        ObservableCollection<DailySale> _DailySalesFoodBrev;
        ObservableCollection<DailySale> _DailySalesProshop;
        /// <summary>
        /// Ten department slots filled in order from InitDailySales; each slot holds whichever
        /// department came back at that position, whatever its Key.
        /// </summary>
        DailySaleView _DailySalesCartFoodBev;
        DailySaleView _DailySalesBanquetFoodBev;
        DailySaleView _DailySalesGolf;
        DailySaleView _DailySalesMembership;
        DailySaleView _DailySalesTennis;
        DailySaleView _DailySalesSpa;
        DailySaleView _DailySalesPool;
        DailySaleView _DailySalesFitness;
        DailySaleView _DailySalesLodging;
        DailySaleView _DailySalesOther;



        /// <summary>
        /// CategoryMode selects how CreateDailySalesData labels and groups rows: "Week", "Month" or
        /// "Day".
        /// </summary>
        string _CategoryMode;
        string _ChartDateFormat;
        /// <summary>
        /// FromDate and ToDate keep the range of the latest request.
        /// </summary>
        DateTime fromDate;
        DateTime toDate;

        #endregion

        #region Properties
        public ObservableCollection<POSApp.Models.PieChartData> DashBoardReportLandingViewModel
        {
            get { return _DashBoardReportLandingViewModel; }
            set
            {
                _DashBoardReportLandingViewModel = value; RaisePropertyChanged("DashBoardReportLandingViewModel");
            }
        }
        public ObservableCollection<PieChartData> PieChartItems
        {
            get { return _PieChartItems; }
            set
            {
                _PieChartItems = value; RaisePropertyChanged("PieChartItems");
            }
        }
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        public double TotalTeeBookings
        {
            get { return _TotalTeeBookings; }
            set
            {
                _TotalTeeBookings = value;
                RaisePropertyChanged("TotalTeeBookings");
            }
        }
        public double TotalCheckedIn
        {
            get { return _TotalCheckedIn; }
            set
            {
                _TotalCheckedIn = value;
                RaisePropertyChanged("TotalCheckedIn");
            }
        }
        public double TotalSales
        {
            get { return _TotalSales; }
            set
            {
                _TotalSales = value;
                RaisePropertyChanged("TotalSales");
            }
        }

        public int TotalCustomers
        {
            get { return _TotalCustomers; }
            set
            {
                _TotalCustomers = value;
                RaisePropertyChanged("TotalCustomers");
            }
        }

        public double TotalTeeTimesSold { get => totalTeeTimesSold; set { totalTeeTimesSold = value; RaisePropertyChanged("TotalTeeTimesSold"); } }
        public ObservableCollection<DailySale> DailyTotalSales
        {
            get { return _DailyTotalSales; }
            set
            {
                _DailyTotalSales = value;
                RaisePropertyChanged("DailyTotalSales");
            }
        }
        public ObservableCollection<DailySale> DailySalesTeeTimes
        {
            get { return _DailySalesTeeTimes; }
            set
            {
                _DailySalesTeeTimes = value;
                RaisePropertyChanged("DailySalesTeeTimes");
            }
        }
        public ObservableCollection<DailySale> DailySalesFoodBrev
        {
            get { return _DailySalesFoodBrev; }
            set
            {
                _DailySalesFoodBrev = value;
                RaisePropertyChanged("DailySalesFoodBrev");
            }
        }
        public ObservableCollection<DailySale> DailySalesProshop
        {
            get { return _DailySalesProshop; }
            set
            {
                _DailySalesProshop = value;
                RaisePropertyChanged("DailySalesProshop");
            }
        }
        public DailySaleView DailySalesCartFoodBev
        {
            get { return _DailySalesCartFoodBev; }
            set
            {
                _DailySalesCartFoodBev = value;
                RaisePropertyChanged("DailySalesCartFoodBev");
            }
        }
        public DailySaleView DailySalesBanquetFoodBev
        {
            get { return _DailySalesBanquetFoodBev; }
            set
            {
                _DailySalesBanquetFoodBev = value;
                RaisePropertyChanged("DailySalesBanquetFoodBev");
            }
        }
        /// <summary>
        /// The *Visibility properties are plain auto-properties without change notification, so the
        /// view only sees values present when it binds.
        /// </summary>
        public DepartmentSale BanquetFoodBevVisibility { get; set; }

        public DailySaleView DailySalesGolf
        {
            get { return _DailySalesGolf; }
            set
            {
                _DailySalesGolf = value;
                RaisePropertyChanged("DailySalesGolf");
            }
        }
        public DepartmentSale GolfVisibility { get; set; }
        public DailySaleView DailySalesMembership
        {
            get { return _DailySalesMembership; }
            set
            {
                _DailySalesMembership = value;
                RaisePropertyChanged("DailySalesMembership");
            }
        }
        public DepartmentSale MembershipVisibility { get; set; }
        public DailySaleView DailySalesTennis
        {
            get { return _DailySalesTennis; }
            set
            {
                _DailySalesTennis = value;
                RaisePropertyChanged("DailySalesTennis");
            }
        }
        public DepartmentSale TennisVisibility { get; set; }
        public DailySaleView DailySalesSpa
        {
            get { return _DailySalesSpa; }
            set
            {
                _DailySalesSpa = value;
                RaisePropertyChanged("DailySalesSpa");
            }
        }
        public DepartmentSale SpaVisibility { get; set; }
        public DailySaleView DailySalesPool
        {
            get { return _DailySalesPool; }
            set
            {
                _DailySalesPool = value;
                RaisePropertyChanged("DailySalesPool");
            }
        }
        public DepartmentSale PoolVisibility { get; set; }
        public DailySaleView DailySalesFitness
        {
            get { return _DailySalesFitness; }
            set
            {
                _DailySalesFitness = value;
                RaisePropertyChanged("DailySalesFitness");
            }
        }
        public DepartmentSale FitnessVisibility { get; set; }
        public DailySaleView DailySalesLodging
        {
            get { return _DailySalesLodging; }
            set
            {
                _DailySalesLodging = value;
                RaisePropertyChanged("DailySalesLodging");
            }
        }
        public DepartmentSale LodgingVisibility { get; set; }
        public DailySaleView DailySalesOther
        {
            get { return _DailySalesOther; }
            set
            {
                _DailySalesOther = value;
                RaisePropertyChanged("DailySalesOther");
            }
        }
        public DepartmentSale OtherVisibility { get; set; }

        /// <summary>
        /// CategoryMode, ChartDateFormat, FromDate and ToDate raise no PropertyChanged, so changing
        /// them does not refresh bindings by itself.
        /// </summary>
        public string CategoryMode { get => _CategoryMode; set { _CategoryMode = value; } }
        public string ChartDateFormat { get => _ChartDateFormat; set { _ChartDateFormat = value; } }
        public DateTime FromDate { get => fromDate; set { fromDate = value; } }
        public DateTime ToDate { get => toDate; set { toDate = value; } }

        ObservableCollection<TodaysTeeBookingModel> _TodaysTeeBookingModelItems;
        /// <summary>
        /// Backs ChartMaximum, the top of the chart value axis computed in GetDashBoardData.
        /// </summary>
        double _ChartMaximum;


        public ObservableCollection<TodaysTeeBookingModel> TodaysTeeBookingModelItems
        {
            get => _TodaysTeeBookingModelItems;
            set
            {
                _TodaysTeeBookingModelItems = value;
                RaisePropertyChanged("TodaysTeeBookingModelItems");
            }
        }

        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                _startDate = value;
                RaisePropertyChanged("StartDate");
            }
        }

        public DateTime EndDate
        {
            get => _endDate;
            set
            {
                _endDate = value;
                RaisePropertyChanged("EndDate");
            }
        }
        #endregion

        /// <summary>
        /// MEF builds the model through this parameterless constructor and only then fills the
        /// [Import] properties.
        /// </summary>
        [ImportingConstructor]
        public DashboardReportViewModel()
        {
            // Day mode and a two-digit day with abbreviated month label are the defaults before
            // any event arrives.
            CategoryMode = "Day";
            ChartDateFormat = "dd MMM";
            ChartMaximum = 0d;
            InitCommand();
        }
        /// <summary>
        /// Set to the largest of 100 and the peak amounts found in the latest response.
        /// </summary>
        public double ChartMaximum { get => _ChartMaximum; set { _ChartMaximum = value; RaisePropertyChanged("ChartMaximum"); } }
      

        #region Methods

        /// <summary>
        /// Creates the view-load command.
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
        }
        private void ViewLoaded()
        {
        }
        #endregion

        /// <summary>
        /// Called by MEF after all imports are set, so EventAggregator is available here. Every
        /// published ReportsDashBoardDateChangedEvent triggers a reload with that event's dates and
        /// grouping.
        /// </summary>
        public void OnImportsSatisfied()
        {
            AddItemeventToken = this.EventAggregator.GetEvent<ReportsDashBoardDateChangedEvent>().Subscribe((x) =>
            {                
                GetDashBoardData(x.fromDate, x.toDate, x.grouping);
            });
        }

        /// <summary>
        /// Starts an asynchronous request; the result is applied in the callback, not before this
        /// method returns. IsBusy goes true at once and is cleared through the dispatcher on the OK
        /// and error paths.
        /// </summary>
        public void GetDashBoardData(DateTime fromDate, DateTime toDate, string aGrouping)
        {
            IsBusy = true;
            this.FromDate = fromDate;
            this.ToDate = toDate;
            // The course id must parse as a long, or long.Parse throws before any request is sent.
            // Dates go as yyyy-MM-dd, so their time of day is dropped.
            POSDataAccess.GetDashBoardData(new { CourseId = long.Parse(App.CourseId), fromDate = fromDate.ToString("yyyy-MM-dd"), toDate = toDate.ToString("yyyy-MM-dd"), Groupby = aGrouping }, (response) =>
            {
                // An unauthorized reply logs the user out.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (response.StatusCode == HttpStatusCode.OK)
                {

                    // Clearing IsBusy is queued on the UI thread and can run before the rest of
                    // this block finishes filling the properties.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                    }));


                    // All later steps read from data.Record, the deserialized body of a successful
                    // reply.
                    var data = JsonConvert.DeserializeObject<DashboardStatResponseBody>(response.Content);
                    // Fresh collections are assigned rather than cleared, so each load raises
                    // PropertyChanged for the new series.
                    DailySalesTeeTimes = new ObservableCollection<DailySale>();
                    DailySalesFoodBrev = new ObservableCollection<DailySale>();
                    DailySalesProshop = new ObservableCollection<DailySale>();
                    DailyTotalSales = new ObservableCollection<DailySale>();
                    List<double> MaxResult = new List<double>();
                    MaxResult.Add(100);
                    // The chart maximum starts at 100, so the value axis never ends below 100 even
                    // when every sale is smaller. Each department then adds its largest single
                    // amount. For example, department peaks of 40 and 75, a total peak of 90 and a
                    // tee-time peak of 60 give a ChartMaximum of 100. Max throws on an empty
                    // sequence, so departments with no item sales are skipped here.
                    foreach (var item in data.Record.DepartmentSolds)
                    {
                        if (item.ItemSales.Any())
                        {
                            MaxResult.Add(new ObservableCollection<DailySale>(item.ItemSales).Max(d => d.Amount));
                        }
                    }


                    // Always returns at least ten entries, so indexes 0 to 9 below exist even when
                    // fewer departments are returned.
                    var dailySales = this.InitDailySales(data.Record.DepartmentSolds);

                    // Mapping is by position only: with departments returned as A, B, C,
                    // DailySalesCartFoodBev shows A, DailySalesBanquetFoodBev shows B,
                    // DailySalesGolf shows C, and the other seven slots are hidden placeholders.
                    // Departments past the tenth are not bound.
                    DailySalesCartFoodBev = dailySales[0];
                    DailySalesBanquetFoodBev = dailySales[1];
                    DailySalesGolf = dailySales[2];
                    DailySalesMembership = dailySales[3];
                    DailySalesTennis = dailySales[4];
                    DailySalesSpa = dailySales[5];
                    DailySalesPool = dailySales[6];
                    DailySalesFitness = dailySales[7];
                    DailySalesLodging = dailySales[8];
                    DailySalesOther = dailySales[9];

                    var salesItem = data.Record.Sales;
                    DailyTotalSales = new ObservableCollection<DailySale>(salesItem);
                    // Unlike the department loop, Max here has no Any guard and throws if Sales or
                    // TeeTimesSales is empty.
                    var tSaleMax = DailyTotalSales.Max(d => d.Amount);
                    MaxResult.Add(tSaleMax);
                    var teeSales = data.Record.TeeTimesSales;
                    DailySalesTeeTimes = new ObservableCollection<DailySale>(teeSales);
                    var teeMax = DailySalesTeeTimes.Max(d => d.Amount);
                    MaxResult.Add(teeMax);
                    // For example, MaxResult of 100, 40, 75, 90 and 60 gives 100, while a
                    // total-sales peak of 250 would raise it to 250.
                    ChartMaximum = MaxResult.Max(d => d);
                    

                    TotalCheckedIn = data.Record.TotalCheckedIn;
                    TotalCustomers = data.Record.TotalCustomers;
                    TotalTeeTimesSold = data.Record.TotalTeeTimesSold;
                    TotalSales = data.Record.TotalSales;
                    TotalTeeBookings = data.Record.TotalTeeBookings;
                    var totalTeeSales = data.Record.TotalTeeTimesSales;
                    // The pie base is tee-time sales plus every department's TotalItemSales.
                    var totalSales = data.Record.TotalTeeTimesSales + data.Record.DepartmentSolds.Sum(a => a.TotalItemSales);
                    var chartItemsList = new List<PieChartData>();
                    // With a zero base, no slices are added and the pie is set to an empty
                    // collection.
                    if (totalSales != 0)
                    {
                        // Each slice is a share of the base as a percentage. For example, tee-time
                        // sales of 200 and departments of 300 and 500 give a base of 1000 and
                        // slices of 20, 30 and 50.
                        chartItemsList.Add(new PieChartData { TotalSalesPercentByCategory = (totalTeeSales / totalSales) * 100, Category = "Tee Times" });
                        foreach (var item in data.Record.DepartmentSolds)
                        {
                            chartItemsList.Add(new PieChartData { TotalSalesPercentByCategory = (item.TotalItemSales / totalSales) * 100, Category = item.Key });
                        }
                    }

                    PieChartItems = new ObservableCollection<PieChartData>(chartItemsList);

                    var teeslots = data.Record.TodaysTeeBookings;
                    // When no bookings come back, TodaysTeeBookingModelItems is set to an empty
                    // collection, so rows from an earlier load are removed.
                    if (teeslots.Count > 0)
                    {
                        // Flattens bookings into one row per tee slot. A booking with two slots
                        // yields two rows that share Carts, Holes, Players, date and name but
                        // differ in StartTime and TeeType.
                        var teeslotList = from x in teeslots
                                          from c in x.TeeBookingSlots
                                          select new TodaysTeeBookingModel()
                                          {
                                              // TeeDate is parsed with the current culture. The
                                              // name comes from the first member marked
                                              // IsOrganiser, and First throws if a booking has no
                                              // organiser.
                                              Carts = x.Carts,
                                              Holes = x.Holes,
                                              Players = x.Players,
                                              TeeDate = DateTime.Parse(x.TeeDate),
                                              StartTime = c.StartTime,
                                              TeeType = c.HoleGroup,
                                              Name = x.TeeBookingGroupMember.Where(v => v.IsOrganiser == true).First().FirstName + " " + x.TeeBookingGroupMember.Where(v => v.IsOrganiser == true).First().LastName
                                          };

                        // The query is enumerated here, so any parse or First exception surfaces
                        // at this assignment.
                        TodaysTeeBookingModelItems = new ObservableCollection<TodaysTeeBookingModel>(teeslotList);
                    }
                    else
                    {
                        TodaysTeeBookingModelItems = new ObservableCollection<TodaysTeeBookingModel>();
                    }

                }
                else
                {
                    // Any status other than OK or Unauthorized clears the busy flag and shows a
                    // generic error box, both on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                    }));

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show("Something went wrong");
                    }));
                }
            }
            );
        }

        /// <summary>
        /// Builds one visible entry per department in input order, keyed by the department's Key,
        /// then pads with placeholders up to ten. For example, 3 departments give 3 visible and 7
        /// hidden entries. With more than ten departments no padding happens and the list is longer
        /// than ten.
        /// </summary>
        public List<DailySaleView> InitDailySales(List<DepartmentSold> departmentSolds)
        {
            List<DailySaleView> list = new List<DailySaleView>();

            for (int i = 0; i < departmentSolds.Count; i++)
            {
                // "Visibility" and "Hidden" are the strings the view reads from
                // DepartmentSale.Visibility.
                list.Add(new DailySaleView
                {
                    DepartmentSale = new DepartmentSale { Category = departmentSolds[i].Key, Visibility = "Visibility" },
                    DailySale = new ObservableCollection<DailySale>(departmentSolds[i].ItemSales)
                });
            }

            //binding rest of UI to empty, hidden entries.
            for (int i = list.Count; i < 10; i++)
            {
                list.Add(new DailySaleView
                {
                    DepartmentSale = new DepartmentSale { Category = string.Empty, Visibility = "Hidden" },
                    DailySale = new ObservableCollection<DailySale>(new List<DailySale>())
                });
            }

            return list;
        }

        /// <summary>
        /// Changes the given items in place by stamping Week, Month or Day fields from each Date.
        /// It then groups for week and month modes. In "Day" mode, and in any unrecognised mode,
        /// the same list instance is returned.
        /// </summary>
        private List<DailySale> CreateDailySalesData(List<DailySale> items)
        {

            items.ForEach(x =>
            {

                if (CategoryMode == "Week")
                {
                    // Stores a label such as "Week 2" from GetWeekNumberOfMonth in Week.
                    x.Week = GetWeekNumberOfMonth(x.Date, CultureInfo.CurrentCulture).ToString();
                }
                else if (CategoryMode == "Month")
                {
                    x.Month = x.Date.ToString("MMM");
                }
                else if (CategoryMode == "Day")
                {
                    // Day mode labels each row with its weekday name and uses that name as the
                    // chart category without merging rows.
                    x.Day = x.Date.DayOfWeek.ToString();
                    x.Category = x.Date.DayOfWeek.ToString();
                }
            });

            if (CategoryMode == "Week")
            {
                // Rows with the same week label are summed into one row. For example, amounts 10
                // and 15 both in "Week 2" become one row of 25 with Category "Week 2".
                var weekData = items.GroupBy(item => item.Week).Select(grp => new DailySale { Amount = grp.Sum(x => x.Amount), Week = grp.Key, Category = grp.Key }).ToList();
                return weekData;
            }
            else if (CategoryMode == "Month")
            {
                // Grouping uses only the abbreviated month name, so rows whose dates share a month
                // name land in one group even across different years.
                var monthData = items.GroupBy(item => item.Month).Select(grp => new DailySale { Amount = grp.Sum(x => x.Amount), Month = grp.Key, Category = grp.Key }).ToList();
                return monthData;
            }
            else
            {
                return items;
            }

        }

        /// <summary>
        /// Returns seven dates from Monday through the following Sunday, counting from the Sunday
        /// on or before today. For example, on a Wednesday (DayOfWeek 3) the list starts two days
        /// ago. On a Sunday (0) it starts tomorrow.
        /// </summary>
        private List<DateTime> GetCurrentWeekDates()
        {
            DateTime today = DateTime.Today;
            var dayOfWeek = (int)today.DayOfWeek;

            DateTime sunday = today.AddDays(-dayOfWeek);
            DateTime monday = sunday.AddDays(1);

            return Enumerable.Range(0, 7).Select(days => monday.AddDays(days)).ToList();
        }

        /// <summary>
        /// The week within the month is the date's week of year minus the first of the month's week
        /// of year, plus one. For example, if the first falls in year-week 9 and the date in
        /// year-week 11, the result is "Week 3". The first of any month is always "Week 1".
        /// </summary>
        public string GetWeekNumberOfMonth(DateTime date, CultureInfo culture)
        {
            DateTime firstMonthDay = new DateTime(date.Year, date.Month, 1);
            int weekNumber = GetWeekNumber(date, culture) - GetWeekNumber(firstMonthDay, culture) + 1;
            return "Week " + weekNumber;
        }

        public int GetWeekNumber(DateTime date, CultureInfo culture)
        {
            // The result depends on the culture's CalendarWeekRule and FirstDayOfWeek, so the same
            // date can get different week numbers under different cultures.
            return culture.Calendar.GetWeekOfYear(date, culture.DateTimeFormat.CalendarWeekRule, culture.DateTimeFormat.FirstDayOfWeek);
        }
    }
}
