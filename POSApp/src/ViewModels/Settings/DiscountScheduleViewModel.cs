/*
 * Backs a settings screen for the time schedules of one Discount, plus a separate paged list of
 * clock-in and clock-out records for a selected user. Schedules are fetched from the server for
 * the current discount and club, filtered in memory by the date, time and weekday search fields,
 * and edited inline: Add inserts an editable row, Edit snapshots a row into Clone, Cancel restores
 * that snapshot or drops an unsaved row, Save validates and posts, and Remove confirms and
 * deletes. Server replies arrive in POSDataAccess callbacks, and most list changes made in them
 * are queued through Application.Current.Dispatcher.BeginInvoke. Clock records grow page by page
 * through GetNextPage, which merges each page into ClockTabList without duplicate Ids.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported to MEF under its own type.
    /// </summary>
    [Export(typeof(DiscountScheduleViewModel))]
    public class DiscountScheduleViewModel : ViewModelBase
    {

        #region Variables

        bool isBusy;
        /// <summary>
        /// Parent discount whose schedules this screen shows; its Id scopes both the fetch and
        /// every save.
        /// </summary>
        Discount discounts;

        #endregion
        #region Properties

        public ObservableCollection<DiscSchedule> DiscountSchedules
        {
            get { return GetPropertyValue<ObservableCollection<DiscSchedule>>(); }
            set { SetPropertyValue(value); }
        }

        public IEventAggregator eventAggregator { get; set; }

        #endregion
        #region Pagination

        private int _totalPages;
        private Visibility previousButtonVisibility;
        private Visibility nextButtonVisibility;
        private CourseUser _SelectedUserInfo;
        /// <summary>
        /// ClockTabList holds the merged clock records of all loaded pages, while ClockTabList1
        /// holds only the latest page while it is converted and merged.
        /// </summary>
        private ObservableCollection<ClockTab> clacktablist;
        private ObservableCollection<ClockTab> clacktablist1;

        /// <summary>
        /// Setting the page recomputes both button visibilities: with TotalPages 3, page 3
        /// collapses Next and page 1 collapses Previous.
        /// </summary>
        public int CurrentPage { get => _currentPage; set { 
                
                _currentPage = value;
                NextButtonVisibility = CurrentPage == TotalPages ? Visibility.Collapsed : Visibility.Visible;
                PreviousButtonVisibility =  CurrentPage == 1 ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged(nameof(CurrentPage));
            } }
        /// <summary>
        /// Also collapses both buttons when CurrentPage is past TotalPages, e.g. TotalPages 0 with
        /// CurrentPage 1.
        /// </summary>
        public int TotalPages { get => _totalPages; set { 
                
                _totalPages = value;
                NextButtonVisibility = CurrentPage == TotalPages || CurrentPage > TotalPages ? Visibility.Collapsed : Visibility.Visible;
                PreviousButtonVisibility = CurrentPage == 1 || CurrentPage > TotalPages ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged(nameof(TotalPages));
            } }

        public Visibility PreviousButtonVisibility { get => previousButtonVisibility; set { previousButtonVisibility = value; RaisePropertyChanged(nameof(PreviousButtonVisibility)); } }
        public Visibility NextButtonVisibility { get => nextButtonVisibility; set { nextButtonVisibility = value; RaisePropertyChanged(nameof(NextButtonVisibility)); } }

        /// <summary>
        /// User whose clock records LoadNextPagedate requests.
        /// </summary>
        public CourseUser SelectedUserInfo { get => _SelectedUserInfo; set { _SelectedUserInfo = value; RaisePropertyChanged(nameof(SelectedUserInfo)); } }

        /// <summary>
        /// Starts at 1, so the first GetNextPage call requests page 2.
        /// </summary>
        private int _currentPage = 1;

        public ObservableCollection<ClockTab> ClockTabList { get => clacktablist; set { clacktablist = value;   RaisePropertyChanged(nameof(ClockTabList)); } }
        public ObservableCollection<ClockTab> ClockTabList1 { get => clacktablist1; set { clacktablist1 = value; } }

        #endregion
        #region IsBusy

        public bool IsBusy { get => isBusy; set { isBusy = value; RaisePropertyChanged("IsBusy"); } }

        #endregion
        #region Filters

        public Discount Discounts { get => discounts; set { discounts = value; RaisePropertyChanged("Discounts"); } }

        /// <summary>
        /// Search filters read by GetDiscountSchedule; each one that is set narrows the fetched
        /// schedules, while null or false leaves that filter off.
        /// </summary>
        public DateTime? SelectedDate
        {
            get { return GetPropertyValue<DateTime?>(); }
            set { SetPropertyValue(value); }
        }

        public TimeSpan? SelectedTime
        {
            get { return GetPropertyValue<TimeSpan?>(); }
            set { SetPropertyValue(value); }
        }
        public bool SearchMonday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool SearchTuesday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool SearchWednesday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool SearchThursday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool SearchFriday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool SearchSaturday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool SearchSunday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        #endregion
        #region Command

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddDiscountScheduleCommand { get; set; }
        public ICommand EditDiscountScheduleCommand { get; set; }
        public ICommand PostDiscountScheduleCommand { get; set; }
        public ICommand SaveDiscountScheduleCommand { get; set; }
        public ICommand CancelDiscountScheduleCommand { get; set; }
        public ICommand RemoveDiscountScheduleCommand { get; set; }
        #endregion
        #region Constructor

        /// <summary>
        /// Leaves the commands and DiscountSchedules unset; only the other constructor wires them.
        /// </summary>
        public DiscountScheduleViewModel() { }

        /// <summary>
        /// The argument is cast with as, so anything but a Discount leaves Discounts null, and
        /// loading and saving both read Discounts.Id.
        /// </summary>
        public DiscountScheduleViewModel(object discountScheduleViewModel)
        {
            this.Discounts = discountScheduleViewModel as Discount;

            this.ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            this.AddDiscountScheduleCommand = new DelegateCommand(AddDiscountScheduleHandler);
            this.EditDiscountScheduleCommand = new DelegateCommand<DiscSchedule>(OnEditDiscountSchedule);
            this.SaveDiscountScheduleCommand = new DelegateCommand<DiscSchedule>(SaveDiscountSchedule);
            this.CancelDiscountScheduleCommand = new DelegateCommand<DiscSchedule>(OnCancelDiscountSchedule);
            this.RemoveDiscountScheduleCommand = new DelegateCommand<DiscSchedule>(OnRemoveDiscountSchedule);

            this.DiscountSchedules = new ObservableCollection<DiscSchedule>();
        }
        #endregion
        #region Private

        /// <summary>
        /// Each view load refetches the list with whatever search filters are currently set.
        /// </summary>
        private void OnViewLoaded()
        {
            GetDiscountSchedule();
        }

        /// <summary>
        /// The new row goes to the top of the list, editable at once, spanning 07:00 to 08:00 with
        /// no dates and no weekdays. No Id is assigned here, and Save, Cancel and Remove branch on
        /// Id to tell unsaved rows from stored ones.
        /// </summary>
        void AddDiscountScheduleHandler()
        {
            DiscSchedule discSchedule = new DiscSchedule
            {
                StartDate = null,
                EndDate = null,
                StartTime = new TimeSpan(07, 00, 00),
                EndTime = new TimeSpan(08, 00, 00),
                Monday = false,
                Tuesday = false,
                Wednesday = false,
                Thursday = false,
                Friday = false,
                Saturday = false,
                Sunday = false,
                CreatedAt = DateTime.Now,
                IsReadOnlyModeRow = false,
            };

            this.DiscountSchedules.Insert(0, discSchedule);

        }

        /// <summary>
        /// Validates the row, then posts it with the parent discount and club ids; on a successful
        /// reply the row turns read-only again.
        /// </summary>
        public void SaveDiscountSchedule(DiscSchedule discSchedule)
        {
            try
            {
                if (discSchedule == null)
                    return;

                // Lifted nullable comparison: if either date is null the test is false, so
                // open-ended ranges pass and only a set EndDate before a set StartDate is
                // rejected.
                if (discSchedule.EndDate < discSchedule.StartDate)
                {
                    AlertManager.ShowAlert("EndDate should be greater than or equal to StartDate");
                    return;
                }

                // Equal times fail too: 08:00 to 08:00 is refused, while the default 07:00 to
                // 08:00 passes.
                if (discSchedule.EndTime <= discSchedule.StartTime)
                {
                    AlertManager.ShowAlert("EndTime should be greater than StartTime");
                    return;
                }

                if (string.IsNullOrWhiteSpace(discSchedule.WeekDisplayText))
                {
                    AlertManager.ShowAlert("Day of the Week is invaild");
                    return;
                }

                // Stamped before the request, so the row keeps this time even if the server
                // rejects it.
                discSchedule.UpdatedAt = DateTime.UtcNow;

                // Dates go out as yyyy-MM-dd or null, and times as hh:mm from the TimeSpan hour
                // and minute parts, e.g. seven hours becomes 07:00.
                POSDataAccess.PostDiscountSchedule(new
                {
                    InternalId = discSchedule.Id,
                    GolfClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    DiscountId = Discounts.Id,
                    StartDate = discSchedule.StartDate?.ToString("yyyy-MM-dd"),
                    EndDate = discSchedule.EndDate?.ToString("yyyy-MM-dd"),
                    StartTime = discSchedule.StartTime.ToString(@"hh\:mm"),
                    EndTime = discSchedule.EndTime.ToString(@"hh\:mm"),
                    Monday = discSchedule.Monday,
                    Tuesday = discSchedule.Tuesday,
                    Wednesday = discSchedule.Wednesday,
                    Thursday = discSchedule.Thursday,
                    Friday = discSchedule.Friday,
                    Saturday = discSchedule.Saturday,
                    Sunday = discSchedule.Sunday,
                }, (xx) =>
                {
                    // Only an HTTP 200 is examined; any other status code leaves the row as it
                    // was, with no message.
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<DiscountScheduleResponseBody>(xx.Content);
                        // The body's own Status flag decides success; false shows the server
                        // message and keeps the row editable.
                        if (response.Status == false)
                        {
                            AlertManager.ShowAlert(response.Message);
                            return;
                        }

                        discSchedule.IsReadOnlyModeRow = true;
                        AlertManager.ShowAlert(response.Message);
                        // Id 0 marks a row created by Add; reloading replaces it with the stored
                        // record, and clearing filters first keeps it from being hidden.
                        if (discSchedule.Id == 0)
                        {
                            ClearSearchHandler();
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // Catches failures raised while validating, building or sending the request and
                // shows their message in an error box.
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Fetches all schedules for the discount and club, then filters them in memory; IsBusy
        /// marks the request in progress.
        /// </summary>
        void GetDiscountSchedule()
        {
            IsBusy = true;
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            POSDataAccess.GetDiscountSchedule(Discounts.Id.Value, clubId, (xx) =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The list is replaced before the Status check, so a reply whose Status is not
                    // 1 leaves the screen empty.
                    DiscountSchedules = new ObservableCollection<DiscSchedule>();
                    var response = JsonConvert.DeserializeObject<DiscountSchedule>(xx.Content);
                    if (response.Status != 1)
                        return;

                    // Filtering and adding are queued to the UI dispatcher and read the search
                    // fields as they are when that work runs.
                    Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        IEnumerable<DiscSchedule> filteredData = response.Record.Settings.AsEnumerable();
                        if (SelectedDate.HasValue)
                        {
                            // A schedule with a null StartDate or EndDate fails this test under
                            // lifted comparison, so picking a date hides open-ended rows.
                            filteredData = filteredData.Where(p => p.StartDate <= SelectedDate && p.EndDate >= SelectedDate);
                        }

                        if (SelectedTime.HasValue)
                        {
                            // Inclusive at both ends: a 07:00 to 08:00 schedule matches both 07:00
                            // and 08:00.
                            filteredData = filteredData.Where(p => p.StartTime <= SelectedTime && p.EndTime >= SelectedTime);
                        }

                        // Weekday filters combine with AND: ticking Monday and Friday keeps only
                        // schedules that run on both days.
                        if (SearchMonday)
                        {
                            filteredData = filteredData.Where(p => p.Monday == true);
                        }

                        if (SearchTuesday)
                        {
                            filteredData = filteredData.Where(p => p.Tuesday == true);
                        }

                        if (SearchWednesday)
                        {
                            filteredData = filteredData.Where(p => p.Wednesday == true);
                        }

                        if (SearchThursday)
                        {
                            filteredData = filteredData.Where(p => p.Thursday == true);
                        }

                        if (SearchFriday)
                        {
                            filteredData = filteredData.Where(p => p.Friday == true);
                        }

                        if (SearchSaturday)
                        {
                            filteredData = filteredData.Where(p => p.Saturday == true);
                        }

                        if (SearchSunday)
                        {
                            filteredData = filteredData.Where(p => p.Sunday == true);
                        }

                        filteredData.ToList().ForEach((item) =>
                        {
                            DiscountSchedules.Add(item);
                        });

                    }));

                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Called after a new schedule is saved: resets every filter, then reloads from the server.
        /// </summary>
        private void ClearSearchHandler()
        {
            ClearSearchFilter();
            GetDiscountSchedule();
        }

        void ClearSearchFilter()
        {
            SelectedDate = null;
            SelectedTime = null;
            SearchMonday = false;
            SearchTuesday = false;
            SearchWednesday = false;
            SearchThursday = false;
            SearchFriday = false;
            SearchSaturday = false;
            SearchSunday = false;
        }

        /// <summary>
        /// Copies the editable fields into Clone before unlocking the row so Cancel can restore
        /// them; Id and timestamps are not copied.
        /// </summary>
        void OnEditDiscountSchedule(DiscSchedule discount)
        {
            discount.Clone = new DiscSchedule
            {
                DiscountId = discount.DiscountId,
                StartDate = discount.StartDate,
                EndDate = discount.EndDate,
                StartTime = discount.StartTime,
                EndTime = discount.EndTime,
                Monday = discount.Monday,
                Tuesday = discount.Tuesday,
                Wednesday = discount.Wednesday,
                Thursday = discount.Thursday,
                Friday = discount.Friday,
                Saturday = discount.Saturday,
                Sunday = discount.Sunday
            };
            discount.IsReadOnlyModeRow = false;
        }

        /// <summary>
        /// Stored rows (Id above 0) are deleted on the server and removed locally only when the
        /// reply has Status 1; unsaved rows are just removed.
        /// </summary>
        private void OnRemoveDiscountSchedule(DiscSchedule schedule)
        {
            if (schedule == null)
                return;

            // Uses the Windows Forms message box; only Yes continues.
            if (System.Windows.Forms.MessageBox.Show("Are you sure, you want to remove the Discount Schedule? ", "Delete Confirmation", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {


                if (schedule.Id > 0)
                {
                    POSDataAccess.DeleteDiscountSchedule(schedule.Id, (xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            var response = JsonConvert.DeserializeObject<ObjectResponseBody>(xx.Content);
                            if (response.Status != 1)
                                return;

                            // Removal and the alert are queued to the UI dispatcher.
                            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                            {
                                DiscountSchedules.Remove(schedule);
                                AlertManager.ShowAlert(response.Message);

                            }));
                        }
                    });
                }
                else
                {
                    DiscountSchedules.Remove(schedule);
                    AlertManager.ShowAlert("Success");
                }
            }
        }

        /// <summary>
        /// For a stored row this needs Clone set by OnEditDiscountSchedule: it copies each field
        /// back, drops the snapshot and locks the row. An unsaved row is removed instead.
        /// </summary>
        void OnCancelDiscountSchedule(DiscSchedule discSchedule)
        {
            if (discSchedule.Id > 0)
            {
                discSchedule.DiscountId = discSchedule.Clone.DiscountId;
                discSchedule.StartDate = discSchedule.Clone.StartDate;
                discSchedule.EndDate = discSchedule.Clone.EndDate;
                discSchedule.StartTime = discSchedule.Clone.StartTime;
                discSchedule.EndTime = discSchedule.Clone.EndTime;
                discSchedule.Monday = discSchedule.Clone.Monday;
                discSchedule.Tuesday = discSchedule.Clone.Tuesday;
                discSchedule.Wednesday = discSchedule.Clone.Wednesday;
                discSchedule.Thursday = discSchedule.Clone.Thursday;
                discSchedule.Friday = discSchedule.Clone.Friday;
                discSchedule.Saturday = discSchedule.Clone.Saturday;
                discSchedule.Sunday = discSchedule.Clone.Sunday;

                discSchedule.Clone = null;
                discSchedule.IsReadOnlyModeRow = true;
            }
            else
            {
                DiscountSchedules.Remove(discSchedule);
            }
        }

        /// <summary>
        /// The page number is advanced first, so the request asks for the new page.
        /// </summary>
        public void GetNextPage()
        {

            CurrentPage = CurrentPage + 1;
            LoadNextPagedate();
        }

        /// <summary>
        /// Requests 25 clock records of the selected user for CurrentPage; SelectedUserInfo must be
        /// set before calling.
        /// </summary>
        public void LoadNextPagedate()
        {
            long pagesize = 25;
            long? userId = SelectedUserInfo.ID;
            long? clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            POSDataAccess.GetUsersLogTime(userId, CurrentPage, pagesize, clubId, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                    {
                         // Each record of the page then gets split date and time fields, a worked
                         // duration and an edit flag.
                         var response = JsonConvert.DeserializeObject<ClockTabResponseBodyList>(xx.Content);
                        ClockTabList1 = new ObservableCollection<ClockTab>(response.Record.RecordlogList);

                        string strTimeZoneId = ApplicationData.Instance.SelectedCourse.Club.TimeZoneId;

                       

                        foreach (ClockTab clocktab in ClockTabList1)
                        {
                            var clockInTime = Convert.ToDateTime(clocktab.ClockInTime);
                            var culture = System.Globalization.CultureInfo.InvariantCulture;
                            // Formatting to day, month and year and parsing back with the
                            // invariant culture drops the time of day, leaving midnight of the
                            // clock-in day.
                            clocktab.StartDate = Convert.ToDateTime(clockInTime.ToString("dd MMM yyyy ", culture), culture);
                            clocktab.StartTime = clockInTime.TimeOfDay;

                            // Records still clocked in get no end fields and no Diff.
                            if (clocktab.ClockOutTime != null)
                            {
                                var clockouttime = Convert.ToDateTime(clocktab.ClockOutTime);
                                clocktab.EndDate = Convert.ToDateTime(clockouttime.ToString("dd MMM yyyy", culture), culture);
                                clocktab.EndTime = clockouttime.TimeOfDay;

                                var timediff = Convert.ToDateTime(clocktab.ClockOutTime) - Convert.ToDateTime(clocktab.ClockInTime);
                                // Hours include whole days, so 22:30 to 01:15 the next day gives
                                // 02:45, and a 30-hour span gives 30:00.
                                clocktab.Diff = string.Format("{0:00}:{1:00}", (timediff.Days * 24) + timediff.Hours, timediff.Minutes);
                            }
                            // Editing is offered only when the payroll centre is visible.
                            if (ApplicationData.Instance.PayrollCenter == Visibility.Collapsed)
                            {
                                clocktab.EditVisible = false;
                            }
                            else
                            {
                                clocktab.EditVisible = true;
                            }
                        }

                        if (ClockTabList == null)
                            ClockTabList = new ObservableCollection<ClockTab>();
                        // The page is appended, then the list is rebuilt with one entry per Id,
                        // keeping the first occurrence: with Ids 1 and 2 loaded and a page of 2
                        // and 3, the result is 1, 2, 3 with the earlier 2.
                        ClockTabList.AddRange(ClockTabList1.ToList());

                        // temp is the same collection, not a copy, so uniqueItems must be fully
                        // built before Clear empties it.
                        var temp = ClockTabList;

                        var uniqueids = ClockTabList.Select(z => z.Id).Distinct();

                        var uniqueItems = new ObservableCollection<ClockTab>();

                        foreach (var id in uniqueids)
                        {
                            uniqueItems.Add(temp.Where(c => c.Id == id).FirstOrDefault());
                        }
                        ClockTabList.Clear();

                        ClockTabList.AddRange(uniqueItems);

                        // TotalPages is set before CurrentPage, so the button visibility left in
                        // place is the one the CurrentPage setter computes.
                        TotalPages = response.totalpages;
                        CurrentPage = response.page;

                    }));
                }
                else
                {
                    // A non-200 reply shows a generic message, and CurrentPage stays advanced.
                    MessageBox.Show("Something went wrong");
                }

            });
        }
        #endregion
    }
}
