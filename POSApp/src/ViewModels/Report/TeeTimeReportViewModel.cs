/*
 * Fetches tee-time report figures for one course over a date range and exposes them as bindable
 * totals, sales series, a two-slice pie chart and a list of today's bookings. The day, week, month
 * and year commands pick a range and set CategoryMode. Search reuses FromDate and ToDate, and a
 * date-changed event from the aggregator passes its own range. Every path ends in
 * GetDashBoardData, which records the range, raises IsBusy, sends the request and fills the
 * properties in the response callback. The CreateDataFor methods read CategoryMode to label and
 * group DailySale items.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.Events;
using POSApp.Helpers;
using POSApp.Models;
using POSApp.Views;
using RestSharp;

#endregion

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// NonShared creation gives each import its own instance, so each view gets its own totals,
    /// commands and event subscription.
    /// </summary>
    [Export(typeof(TeeTimeReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TeeTimeReportViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Private Fields     

        /// <summary>
        /// Replaced as a whole on each successful load; it holds either two slices or none.
        /// </summary>
        private ObservableCollection<PieChartData> _PieChartItems;
        private bool _IsBusy;
        private double _TotalTeeBookings;
        private double _TotalCheckedIn;
        private double _TotalSales;
        /// <summary>
        /// The two checked-in counts per hole group are ints, while the other totals are doubles.
        /// </summary>
        private int _totalCheckedInHole_9;
        private int _totalCheckedInHole_18;
        private double _TotalSalesHole_9;
        private double _TotalSaleHole_18;
        private double _totalTeeBookingsHole_9;
        private double _totalTeeTimes;
        private double _totalTeeTimesHole_9;
        private double _totalTeeTimesHole_18;

        //Tee Bookings
        private double _totalCheckedInTeeBookings;

        private double _totalCheckedInTeeBookingsHole_9;
        private double _totalCheckedInTeeBookingsHole_18;


        //Tee Time
        private double _totalCheckedInTeeTimes;
        private double _totalNoShowTeeTimes;
        private double _totalCancelledTeeTimes;


        private double _totalTeeBookingsHole_18;
        /// <summary>
        /// Backs TotalTeeBookingSold, which notifies under that name rather than the field's.
        /// </summary>
        private double totalTeeTimesSold;
        private ObservableCollection<DailySale> _DailySalesTeeTimes;
        private ObservableCollection<DailySale> _DailySalesTeeTimesHole_9;
        private ObservableCollection<DailySale> _DailySalesTeeTimesHole_18;
        /// <summary>
        /// Holds "Day", "Week" or "Month". The range methods set it before loading, and the
        /// CreateDataFor methods compare against these exact strings.
        /// </summary>
        private string _CategoryMode;

        /// <summary>
        /// One row per booked slot in today's bookings, rebuilt on each successful load.
        /// </summary>
        private ObservableCollection<TodaysTeeBookingModel> _TodaysTeeBookingModelItems;
        private DateTime? _FromDate;
        private DateTime? _ToDate;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// MEF calls this parameterless constructor, then assigns the [Import] properties, then
        /// calls OnImportsSatisfied.
        /// </summary>
        [ImportingConstructor]
        public TeeTimeReportViewModel()
        {
            // Starts in Day mode, which matches the Monday-to-Sunday range that ViewLoaded
            // requests first.
            CategoryMode = "Day";
            // The commands must exist before the view binds to them, so they are created here and
            // not when the view loads.
            InitCommand();
        }

        #endregion Public Constructors

        #region Public Properties

        public ObservableCollection<PieChartData> PieChartItems
        {
            get => _PieChartItems;
            set
            {
                _PieChartItems = value;
                RaisePropertyChanged("PieChartItems");
            }
        }

        /// <summary>
        /// These imports are assigned after the constructor returns, so they are null inside it;
        /// EventAggregator is first used in OnImportsSatisfied.
        /// </summary>
        [Import] public IRegionManager RegionManager { get; set; }

        [Import] public IServiceLocator ServiceLocator { get; set; }
        [Import] public IEventAggregator EventAggregator { get; set; }

        public bool IsBusy
        {
            get => _IsBusy;
            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public double TotalTeeBookings
        {
            get => _TotalTeeBookings;
            set
            {
                _TotalTeeBookings = value;
                RaisePropertyChanged("TotalTeeBookings");
            }
        }

        public double TotalCheckedIn
        {
            get => _TotalCheckedIn;
            set
            {
                _TotalCheckedIn = value;
                RaisePropertyChanged("TotalCheckedIn");
            }
        }

        public double TotalSales
        {
            get => _TotalSales;
            set
            {
                _TotalSales = value;
                RaisePropertyChanged("TotalSales");
            }
        }

        public int TotalCheckedInHole_9
        {
            get => _totalCheckedInHole_9;
            set
            {
                _totalCheckedInHole_9 = value;
                RaisePropertyChanged("TotalCheckedInHole_9");
            }
        }

        public int TotalCheckedInHole_18
        {
            get => _totalCheckedInHole_18;
            set
            {
                _totalCheckedInHole_18 = value;
                RaisePropertyChanged("TotalCheckedInHole_18");
            }
        }

        public double TotalSalesHole_9
        {
            get => _TotalSalesHole_9;
            set
            {
                _TotalSalesHole_9 = value;
                RaisePropertyChanged("TotalSalesHole_9");
            }
        }

        public double TotalSaleHole_18
        {
            get => _TotalSaleHole_18;
            set
            {
                _TotalSaleHole_18 = value;
                RaisePropertyChanged("TotalSaleHole_18");
            }
        }

        public double TotalTeeBookingsHole_9
        {
            get => _totalTeeBookingsHole_9;
            set
            {
                _totalTeeBookingsHole_9 = value;
                RaisePropertyChanged("TotalTeeBookingsHole_9");
            }
        }

        public double TotalTeeTimes
        {
            get => _totalTeeTimes;
            set
            {
                _totalTeeTimes = value;
                RaisePropertyChanged("TotalTeeTimes");
            }
        }

        public double TotalTeeTimesHole_9
        {
            get => _totalTeeTimesHole_9;
            set
            {
                _totalTeeTimesHole_9 = value;
                RaisePropertyChanged("TotalTeeTimesHole_9");
            }
        }

        public double TotalTeeTimesHole_18
        {
            get => _totalTeeTimesHole_18;
            set
            {
                _totalTeeTimesHole_18 = value;
                RaisePropertyChanged("TotalTeeTimesHole_18");
            }
        }

        public double TotalCheckedInTeeBookings
        {
            get => _totalCheckedInTeeBookings;
            set
            {
                _totalCheckedInTeeBookings = value;
                RaisePropertyChanged("TotalCheckedInTeeBookings");
            }
        }

        public double TotalCheckedInTeeBookingsHole_9
        {
            get => _totalCheckedInTeeBookingsHole_9;
            set
            {
                _totalCheckedInTeeBookingsHole_9 = value;
                RaisePropertyChanged("TotalCheckedInTeeBookingsHole_9");
            }
        }

        public double TotalCheckedInTeeBookingsHole_18
        {
            get => _totalCheckedInTeeBookingsHole_18;
            set
            {
                _totalCheckedInTeeBookingsHole_18 = value;
                RaisePropertyChanged("TotalCheckedInTeeBookingsHole_18");
            }
        }

        public double TotalCheckedInTeeTimes
        {
            get => _totalCheckedInTeeTimes;
            set
            {
                _totalCheckedInTeeTimes = value;
                RaisePropertyChanged("TotalCheckedInTeeTimes");
            }
        }

        public double TotalNoShowTeeTimes
        {
            get => _totalNoShowTeeTimes;
            set
            {
                _totalNoShowTeeTimes = value;
                RaisePropertyChanged("TotalNoShowTeeTimes");
            }
        }

        public double TotalCancelledTeeTimes
        {
            get => _totalCancelledTeeTimes;
            set
            {
                _totalCancelledTeeTimes = value;
                RaisePropertyChanged("TotalCancelledTeeTimes");
            }
        }

        public double TotalTeeBookingsHole_18
        {
            get => _totalTeeBookingsHole_18;
            set
            {
                _totalTeeBookingsHole_18 = value;
                RaisePropertyChanged("TotalTeeBookingsHole_18");
            }
        }

        /// <summary>
        /// Named TotalTeeBookingSold and filled from the response field of the same name, though
        /// its backing field is totalTeeTimesSold.
        /// </summary>
        public double TotalTeeBookingSold
        {
            get => totalTeeTimesSold;
            set
            {
                totalTeeTimesSold = value;
                RaisePropertyChanged("TotalTeeBookingSold");
            }
        }

        public ObservableCollection<DailySale> DailyTeeTimeSales
        {
            get => _DailySalesTeeTimes;
            set
            {
                _DailySalesTeeTimes = value;
                RaisePropertyChanged("DailyTeeTimeSales");
            }
        }

        public ObservableCollection<DailySale> DailySalesTeeTimesHole_9
        {
            get => _DailySalesTeeTimesHole_9;
            set
            {
                _DailySalesTeeTimesHole_9 = value;
                RaisePropertyChanged("DailySalesTeeTimesHole_9");
            }
        }

        public ObservableCollection<DailySale> DailySalesTeeTimesHole_18
        {
            get => _DailySalesTeeTimesHole_18;
            set
            {
                _DailySalesTeeTimesHole_18 = value;
                RaisePropertyChanged("DailySalesTeeTimesHole_18");
            }
        }

        /// <summary>
        /// Assigning this raises no PropertyChanged. Within this class it is read by the
        /// CreateDataFor methods to choose labels and grouping.
        /// </summary>
        public string CategoryMode
        {
            get => _CategoryMode;
            set => _CategoryMode = value;
        }

        public ObservableCollection<TodaysTeeBookingModel> TodaysTeeBookingModelItems
        {
            get => _TodaysTeeBookingModelItems;
            set
            {
                _TodaysTeeBookingModelItems = value;
                RaisePropertyChanged("TodaysTeeBookingModelItems");
            }
        }

        /// <summary>
        /// These keep the last range sent to the server, or the range chosen on the date pickers
        /// for Search. They are set before the request, so they still change when the request
        /// fails.
        /// </summary>
        public DateTime? ToDate
        {
            get => _ToDate;
            set
            {
                _ToDate = value;
                RaisePropertyChanged("ToDate");
            }
        }

        public DateTime? FromDate
        {
            get => _FromDate;
            set
            {
                _FromDate = value;
                RaisePropertyChanged("FromDate");
            }
        }
        #endregion Public Properties

        #region Public Methods

        #region Commands

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand SearchCommand { get; set; }

        #endregion Commands
        #endregion Public Methods

        #region Private Methods

        #region Init Command

        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            WeekViewCommand = new DelegateCommand(GetDataForWeek);
            MonthViewCommand = new DelegateCommand(GetDataForMonth);
            YearViewCommand = new DelegateCommand(GetDataForYear);
            DayViewCommand = new DelegateCommand(GetDataForDay);
            // The lambda reads FromDate and ToDate when the command runs, not when it is created.
            // Search therefore sends whatever the date pickers or the last load left there, and
            // both must have a value.
            SearchCommand = new DelegateCommand(() => GetDashBoardData(FromDate, ToDate));
        }

        #endregion Init Command

        #region Command Actions

        /// <summary>
        /// The first load after the view appears always covers the current Monday-to-Sunday week.
        /// </summary>
        private void ViewLoaded()
        {
            GetDataForDay();
        }

        #endregion Command Actions

        #endregion Private Methods

        /// <summary>
        /// Runs once MEF has set EventAggregator, which is why the subscription happens here and
        /// not in the constructor.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // The event's fromDate and toDate go straight to the loader, and CategoryMode keeps
            // whatever value the last command set.
            EventAggregator.GetEvent<ReportsDashBoardDateChangedEvent>()
                .Subscribe(x => { GetDashBoardData(x.fromDate, x.toDate); });
        }

        /// <summary>
        /// Uses the same current-week range and Day mode as GetDataForWeek.
        /// </summary>
        private void GetDataForDay()
        {
            CategoryMode = "Day";
            var currentWeek = GetCurrentWeekDates();
            GetDashBoardData(currentWeek.First().Date, currentWeek.Last().Date);
        }

        /// <summary>
        /// Uses the current Monday-to-Sunday range with one category per weekday.
        /// </summary>
        private void GetDataForWeek()
        {
            CategoryMode = "Day";
            var currentWeek = GetCurrentWeekDates();
            GetDashBoardData(currentWeek.First().Date, currentWeek.Last().Date);
        }


        private void GetDataForMonth()
        {
            CategoryMode = "Week";
            // The first day of the current month at midnight, so the request starts at the month's
            // start.
            var todayFirstDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            // Moving to the first of next month and stepping back one day gives the month's last
            // day. For a 30-day month that is the 30th, for a 31-day month the 31st.
            var monthEnd = todayFirstDate.AddMonths(1).AddDays(-1);
            GetDashBoardData(todayFirstDate, monthEnd);
        }

        private void GetDataForYear()
        {
            // Month mode, so a year's range would be grouped into twelve month labels.
            CategoryMode = "Month";
            // The range runs from the first of January to the 31st of December of this year.
            var todayFirstDate = new DateTime(DateTime.Today.Year, 1, 1);
            var yearEnd = new DateTime(DateTime.Today.Year, 12, 31);
            GetDashBoardData(todayFirstDate, yearEnd);
        }

        /// <summary>
        /// Every load goes through this method. It stores the range for the date pickers and
        /// Search, sets IsBusy, and sends the request; all results are applied later in the
        /// response callback. Both dates must have a value, since .Value throws
        /// InvalidOperationException on null.
        /// </summary>
        private void GetDashBoardData(DateTime? fromDate, DateTime? toDate)
        {
            // IsBusy is cleared in the callback on both the success and the non-OK path.
            IsBusy = true;
            FromDate = fromDate;
            ToDate = toDate;
            // The request body is an anonymous object. CourseId must parse as a long or long.Parse
            // throws before anything is sent. The dates are sent as yyyy-MM-dd, so any time of day
            // is dropped.
            POSDataAccess.GetTeeTimesReportData(
                new
                {
                    CourseId = long.Parse(App.CourseId), fromDate = fromDate.Value.ToString("yyyy-MM-dd"),
                    toDate = toDate.Value.ToString("yyyy-MM-dd")
                },
                xx =>
                {
                    // Only HTTP 200 counts as success; every other status takes the error branch.
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // IsBusy is cleared through BeginInvoke, which only queues the change, so
                        // it is not ordered with the property assignments that follow.
                        Application.Current.Dispatcher.BeginInvoke((Action)delegate { IsBusy = false; });
                        var channelresult = xx.Content;
                        // Everything below reads from result.Record, so the body must deserialize
                        // to a DashboardStatResponseBody with a Record.
                        var result = JsonConvert.DeserializeObject<DashboardStatResponseBody>(channelresult);

                        DailyTeeTimeSales = new ObservableCollection<DailySale>();
                        DailySalesTeeTimesHole_9 = new ObservableCollection<DailySale>();
                        DailySalesTeeTimesHole_18 = new ObservableCollection<DailySale>();

                        // Copies the server's series into new collections; each assignment raises
                        // PropertyChanged so a bound chart picks up the new instance.
                        DailyTeeTimeSales =
                            new ObservableCollection<DailySale>(result.Record.TeeTimesSales);
                        DailySalesTeeTimesHole_9 =
                            new ObservableCollection<DailySale>(result.Record.TeeTimesSalesHole_9);
                        DailySalesTeeTimesHole_18 =
                            new ObservableCollection<DailySale>(result.Record.TeeTimesSalesHole_18);

                        TotalCheckedIn = result.Record.TotalCheckedIn;
                        // These per-group sale figures are held in locals so the pie chart below
                        // can be built from them.
                        var totalSaleTeeBooking = result.Record.TotalSales;
                        TotalTeeBookingSold = result.Record.TotalTeeBookingSold;


                        TotalCheckedInHole_9 = result.Record.TotalCheckedInHole_9;
                        var totalSaleTeeBookingHole_9 = result.Record.TotalSalesHole_9;
                        TotalCheckedInHole_18 = result.Record.TotalCheckedInHole_18;
                        var totalSaleTeeBookingHole_18 = result.Record.TotalSaleHole_18;


                        // This denominator adds the 9-hole and 18-hole totals. For example, with
                        // 40 for 9 holes and 60 for 18 holes, the denominator is 100, so the
                        // slices come out as 40% and 60%.
                        var totalSaleTeeBookingAllHoles = totalSaleTeeBookingHole_9 +
                                                          totalSaleTeeBookingHole_18;

                        // The sale totals shown on screen come from the same response fields as
                        // the pie chart's locals.
                        TotalSales = result.Record.TotalSales;
                        TotalSalesHole_9 = result.Record.TotalSalesHole_9;
                        TotalSaleHole_18 = result.Record.TotalSaleHole_18;

                        TotalTeeBookings = result.Record.TotalTeeBookings;

                        TotalTeeBookingsHole_9 = result.Record.TotalTeeBookingsHole_9;
                        TotalTeeBookingsHole_18 = result.Record.TotalTeeBookingsHole_18;

                        TotalTeeTimes = result.Record.TotalTeeTimes;

                        TotalTeeTimesHole_9 = result.Record.TotalTeeTimesHole_9;
                        TotalTeeTimesHole_18 = result.Record.TotalTeeTimesHole_18;

                        TotalCheckedInTeeBookings = result.Record.TotalCheckedInTeeBookings;

                        TotalCheckedInTeeBookingsHole_9 = result.Record.TotalCheckedInTeeBookingsHole_9;
                        TotalCheckedInTeeBookingsHole_18 = result.Record.TotalCheckedInTeeBookingsHole_18;

                        TotalCheckedInTeeTimes = result.Record.TotalCheckedInTeeTimes;
                        TotalNoShowTeeTimes = result.Record.TotalNoShowTeeTimes;
                        TotalCancelledTeeTimes = result.Record.TotalCancelledTeeTimes;

                        var pieChartItems = new List<PieChartData>();

                        // When both hole groups sold nothing, no slices are added, which also
                        // avoids dividing by zero.
                        if (totalSaleTeeBookingAllHoles != 0)
                        {
                            pieChartItems.Add(new PieChartData
                            {
                                TotalSalesPercentByCategory =
                                    (totalSaleTeeBookingHole_9 / totalSaleTeeBookingAllHoles) * 100,
                                Category = "Holes - 9"
                            });
                            pieChartItems.Add(new PieChartData
                            {
                                TotalSalesPercentByCategory =
                                    (totalSaleTeeBookingHole_18 / totalSaleTeeBookingAllHoles) * 100,
                                Category = "Holes - 18"
                            });
                        }

                        // Assigned even when the list is empty, so an empty chart replaces slices
                        // from an earlier range.
                        PieChartItems = new ObservableCollection<PieChartData>(pieChartItems);
                        var todayBookings = result.Record.TodaysTeeBookings;

                        // When there are no bookings today, TodaysTeeBookingModelItems is set to
                        // an empty collection, so rows from an earlier load are removed.
                        if (todayBookings.Count > 0)
                        {
                            // Flattens bookings into slot rows. For example, two bookings with one
                            // and two slots give three rows, and each row repeats its booking's
                            // carts, holes, players, date and organiser name.
                            var bookings = todayBookings.SelectMany(x => x.TeeBookingSlots
                                .Select(c => new TodaysTeeBookingModel
                                {
                                    Carts = x.Carts,
                                    Holes = x.Holes,
                                    Players = x.Players,
                                    TeeDate = DateTime.Parse(x.TeeDate),
                                    StartTime = c.StartTime,
                                    TeeType = c.HoleGroup,
                                    Name = x.TeeBookingGroupMember
                                               .Where(v => v.IsOrganiser).First()
                                               .FirstName + " " + x.TeeBookingGroupMember.Where(v => v.IsOrganiser)
                                               .First()
                                               .LastName
                                }));
                            TodaysTeeBookingModelItems = new ObservableCollection<TodaysTeeBookingModel>(bookings);
                        }
                        else
                        {
                            TodaysTeeBookingModelItems = new ObservableCollection<TodaysTeeBookingModel>();
                        }
                    }
                    else
                    {
                        // A non-OK status leaves every report property as it was and only clears
                        // IsBusy.
                        Application.Current.Dispatcher.BeginInvoke((Action)delegate { IsBusy = false; });
                        // The message box is queued on the dispatcher, so it appears after the
                        // busy flag has been cleared.
                        Application.Current.Dispatcher.BeginInvoke((Action)delegate
                        {
                            MessageBox.Show("Something went wrong");
                        });
                    }
                });
        }

      

        /// <summary>
        /// Works in two passes. First it writes a label onto each item in place, which changes the
        /// caller's objects. Then in Week or Month mode it merges items sharing a label into new
        /// DailySale objects with summed Amount. For example, in Week mode, amounts 10 and 5
        /// labelled "Week 1" and 7 labelled "Week 2" become two items, 15 and 7. In Day mode it
        /// returns the same list, with Day and Category set to the weekday name.
        /// </summary>
        private List<DailySale> CreateDataForHole_9(List<DailySale> items)
        {
            items.ForEach(x =>
            {
                // CategoryMode is compared against the exact strings "Week", "Month" and "Day".
                // Any other value leaves the items unlabelled and returns them ungrouped.
                if (CategoryMode == "Week")
                {
                    x.Week = GetWeekNumberOfMonth(x.Date, CultureInfo.CurrentCulture);
                }
                else if (CategoryMode == "Month")
                {
                    // The "MMM" format uses the current culture's abbreviated month name, so
                    // labels change with the culture.
                    x.Month = x.Date.ToString("MMM");
                }
                else if (CategoryMode == "Day")
                {
                    x.Day = x.Date.DayOfWeek.ToString();
                    x.Category = x.Date.DayOfWeek.ToString();
                }
            });

            if (CategoryMode == "Week")
                return items.GroupBy(item => item.Week).Select(grp => new DailySale
                {
                    Amount = grp.Sum(x => x.Amount),
                    Week = grp.Key,
                    Category = grp.Key
                }).ToList();
            else if (CategoryMode == "Month")
                return items.GroupBy(item => item.Month).Select(grp => new DailySale
                {
                    Amount = grp.Sum(x => x.Amount),
                    Month = grp.Key,
                    Category = grp.Key
                }).ToList();

            // Day mode, and any unrecognised mode, returns the input list itself rather than a
            // copy.
            return items;
        }

        /// <summary>
        /// Follows the same labelling and grouping steps as CreateDataForHole_9, on whatever list
        /// is passed in.
        /// </summary>
        private List<DailySale> CreateDataForHole_18(List<DailySale> items)
        {
            items.ForEach(x =>
            {
                if (CategoryMode == "Week")
                {
                    x.Week = GetWeekNumberOfMonth(x.Date, CultureInfo.CurrentCulture);
                }
                else if (CategoryMode == "Month")
                {
                    x.Month = x.Date.ToString("MMM");
                }
                else if (CategoryMode == "Day")
                {
                    x.Day = x.Date.DayOfWeek.ToString();
                    x.Category = x.Date.DayOfWeek.ToString();
                }
            });

            if (CategoryMode == "Week")
                return items.GroupBy(item => item.Week).Select(grp => new DailySale
                {
                    Amount = grp.Sum(x => x.Amount),
                    Week = grp.Key,
                    Category = grp.Key
                }).ToList();
            else if (CategoryMode == "Month")
                return items.GroupBy(item => item.Month).Select(grp => new DailySale
                {
                    Amount = grp.Sum(x => x.Amount),
                    Month = grp.Key,
                    Category = grp.Key
                }).ToList();

            return items;
        }

        /// <summary>
        /// Follows the same labelling and grouping steps as CreateDataForHole_9, for the combined
        /// tee-time series.
        /// </summary>
        private List<DailySale> CreateDataForTeeTimes(List<DailySale> items)
        {
            items.ForEach(x =>
            {
                if (CategoryMode == "Week")
                {
                    x.Week = GetWeekNumberOfMonth(x.Date, CultureInfo.CurrentCulture);
                }
                else if (CategoryMode == "Month")
                {
                    x.Month = x.Date.ToString("MMM");
                }
                else if (CategoryMode == "Day")
                {
                    x.Day = x.Date.DayOfWeek.ToString();
                    x.Category = x.Date.DayOfWeek.ToString();
                }
            });

            if (CategoryMode == "Week")
                return items.GroupBy(item => item.Week).Select(grp => new DailySale
                {
                    Amount = grp.Sum(x => x.Amount),
                    Week = grp.Key,
                    Category = grp.Key
                }).ToList();
            else if (CategoryMode == "Month")
                return items.GroupBy(item => item.Month).Select(grp => new DailySale
                {
                    Amount = grp.Sum(x => x.Amount),
                    Month = grp.Key,
                    Category = grp.Key
                }).ToList();

            return items;
        }

        #region Helpers

        /// <summary>
        /// This walks back to the Sunday before this week's Monday, then starts the week on the
        /// following Monday. On a Sunday, delta is -7, so the seven days run from the Monday six
        /// days earlier to today. On a Wednesday, delta is -3, so the week runs from the Monday two
        /// days earlier to the coming Sunday.
        /// </summary>
        private List<DateTime> GetCurrentWeekDates()
        {
            var today = DateTime.Today;
            // The expression (DayOfWeek + 6) % 7 maps Monday to 0 through Sunday to 6, and the
            // extra -1 steps back one more day. On a Monday, delta is -1, so sunday is yesterday
            // and monday is today.
            int delta = -(((int)today.DayOfWeek + 6) % 7) - 1;
            var sunday = today.AddDays(delta);
            var monday = sunday.AddDays(1);
            // Always seven consecutive dates starting on Monday at midnight, so First() and Last()
            // give the Monday and the Sunday.
            var week = Enumerable.Range(0, 7).Select(days => monday.AddDays(days)).ToList();
            return week;
        }

        /// <summary>
        /// Subtracts the week-of-year of the month's first day from that of the date, then adds 1.
        /// If the 1st falls in week 14 and the date in week 16, the result is "Week 3".
        /// </summary>
        public string GetWeekNumberOfMonth(DateTime date, CultureInfo culture)
        {
            // Both week numbers use the same culture, so the difference counts how many week
            // boundaries of that culture lie between the 1st and the date.
            var weekOfMonth = GetWeekNumber(date, culture) - GetWeekNumber(new DateTime(date.Year, date.Month, 1), culture) + 1;
            return $"Week {weekOfMonth}";
        }

        public int GetWeekNumber(DateTime date, CultureInfo culture)
        {
            // The week number follows the culture's own CalendarWeekRule and FirstDayOfWeek. Two
            // cultures can therefore number the same date differently, which shifts the
            // week-of-month labels.
            return culture.Calendar.GetWeekOfYear(date, culture.DateTimeFormat.CalendarWeekRule,
                   culture.DateTimeFormat.FirstDayOfWeek);
        }

        #endregion
    }
}
