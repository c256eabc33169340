/*
 * Shows and edits the clock-in and clock-out log of one course user, 25 entries per page. The
 * constructor stores the CourseUser passed in and calls LoadData, which fetches the page at
 * CurrentPage and replaces ClockTabList with it. GetNextPage instead advances CurrentPage and has
 * LoadNextPagedate append that page to the list, dropping entries whose Id repeats. Before
 * display, each ClockTab is split into date and time-of-day parts and given a duration text and a
 * tip total. Its editability is then set from the PayrollCenter visibility. Row commands edit,
 * cancel, save and delete single entries, and each save or delete response reloads the current
 * page through LoadData.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using POSApp.Data.Repository;
using System;
using System.Windows;
using System.Windows.Input;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using POSApp.Common;
using Microsoft.Practices.Prism.Commands;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// MEF export with NonShared creation, so each import gets its own instance with its own paging
    /// state.
    /// </summary>
    [Export(typeof(LogTimePopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LogTimePopupViewModel : ViewModelBase
    {
        #region INTERNAL PROPERTIES
        /// <summary>
        /// Stays 0 until a response assigns totalpages to it.
        /// </summary>
        int _totalPages = 0;
        private Visibility previousButtonVisibility;
        private Visibility nextButtonVisibility;
        private POSApp.Data.DataModels.Settings.CourseUser _SelectedUserInfo;
       

        private DateTime clockIntime;
        private DateTime clockOutTime;

        private DateTime _startDate;
        private DateTime _endDate;

        private DateTime admincomment;

        /// <summary>
        /// clacktablist is the list shown for the user. clacktablist1 only holds the page just
        /// fetched by LoadNextPagedate until it is merged into clacktablist.
        /// </summary>
        private ObservableCollection<ClockTab> clacktablist;
        private ObservableCollection<ClockTab> clacktablist1;

        /// <summary>
        /// Pages are counted from 1, and Previous is hidden on page 1.
        /// </summary>
        int _currentPage = 1;
        /// <summary>
        /// Setting the page recomputes both button visibilities against TotalPages as it stands at
        /// that moment. Next collapses only when the page equals TotalPages, and Previous only on
        /// page 1. With TotalPages 3, page 3 shows only Previous and page 2 shows both.
        /// </summary>
        public int CurrentPage
        {
            get
            {
                return _currentPage;
            }
            set
            {
                _currentPage = value;
                NextButtonVisibility = CurrentPage == TotalPages ? Visibility.Collapsed : Visibility.Visible;
                PreviousButtonVisibility = CurrentPage == 1 ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged(nameof(CurrentPage));
            }
        }
        public int TotalPages
        {
            get
            {
                return _totalPages;
            }
            // This setter also collapses both buttons when CurrentPage is past the last page. With
            // TotalPages 0 and CurrentPage 1, 1 > 0 hides Next and page 1 hides Previous, so an
            // empty log shows neither button.
            set
            {
                _totalPages = value; NextButtonVisibility = CurrentPage == TotalPages || CurrentPage > TotalPages ? Visibility.Collapsed : Visibility.Visible;
                PreviousButtonVisibility = CurrentPage == 1 || CurrentPage > TotalPages ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged(nameof(TotalPages));
            }
        }

        public Visibility PreviousButtonVisibility
        {
            get { return previousButtonVisibility; }
            set
            {
                previousButtonVisibility = value;
                RaisePropertyChanged(nameof(PreviousButtonVisibility));
            }
        }

        public Visibility NextButtonVisibility
        {
            get { return nextButtonVisibility; }
            set
            {
                nextButtonVisibility = value;
                RaisePropertyChanged(nameof(NextButtonVisibility));
            }
        }

        public POSApp.Data.DataModels.Settings.CourseUser SelectedUserInfo
        {
            get { return _SelectedUserInfo; }
            set
            {
                _SelectedUserInfo = value;
                RaisePropertyChanged(nameof(SelectedUserInfo));
            }
        }
        /// <summary>
        /// ClockTabs and SelectedTime are stored by ViewModelBase through GetPropertyValue and
        /// SetPropertyValue rather than in fields of this class.
        /// </summary>
        public ObservableCollection<ClockTab> ClockTabs
        {
            get
            {
                return GetPropertyValue<ObservableCollection<ClockTab>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }
        public DateTime ClockInTime
        {
            get { return clockIntime; }
            set
            {
                clockIntime = value;
                RaisePropertyChanged(nameof(ClockInTime));
            }
        }

        public DateTime ClockOutTime
        {
            get { return clockOutTime; }
            set
            {
                clockOutTime = value;
                RaisePropertyChanged(nameof(ClockOutTime));
            }
        }

        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                RaisePropertyChanged(nameof(StartDate));
            }
        }
        public Nullable<TimeSpan> SelectedTime
        {
            get
            {
                return GetPropertyValue<Nullable<TimeSpan>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }
        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                RaisePropertyChanged(nameof(EndDate));
            }
        }

        public DateTime AdminComment
        {
            get { return admincomment; }
            set
            {
                admincomment = value;
                RaisePropertyChanged(nameof(AdminComment));
            }
        }

        public ObservableCollection<ClockTab> ClockTabList
        {
            get { return clacktablist; }
            set
            {
                clacktablist = value;
                RaisePropertyChanged(nameof(ClockTabList));
            }
        }
        /// <summary>
        /// Its setter does not raise PropertyChanged, since the list is only a staging copy read
        /// inside LoadNextPagedate.
        /// </summary>
        public ObservableCollection<ClockTab> ClockTabList1
        {
            get { return clacktablist1; }
            set
            {
                clacktablist1 = value;
            }
        }

        #endregion

        #region INTERFACE PROPERTIES

        #region ICommand Properties
        /// <summary>
        /// Get-only commands, each assigned once in the constructor; each takes the ClockTab row it
        /// acts on as its parameter.
        /// </summary>
        public ICommand SaveCommand { get; }
        public ICommand EditCommand { get; }
        public ICommand RemoveCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand DeleteCommand { get; }

        #endregion

        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// Only a CourseUser argument sets SelectedUserInfo and starts the first load. Any other
        /// object leaves SelectedUserInfo null, yet LoadData and LoadNextPagedate both read
        /// SelectedUserInfo.ID.
        /// </summary>
        public LogTimePopupViewModel(object obj)
        {
            if (obj is POSApp.Data.DataModels.Settings.CourseUser)
            {
                SelectedUserInfo = obj as POSApp.Data.DataModels.Settings.CourseUser;
                LoadData();
                
            }
            SaveCommand = new DelegateCommand<ClockTab>(Save);
            EditCommand = new DelegateCommand<ClockTab>(Edit);
            RemoveCommand = new DelegateCommand<ClockTab>(Remove);
            CancelCommand = new DelegateCommand<ClockTab>(Cancel);
            DeleteCommand = new DelegateCommand<ClockTab>(Delete);
        }


        /// <summary>
        /// Prepares a row for editing: StatusGet and SelectedStatusGet run on the item, Backup is
        /// taken, and only then is the row made writable. Cancel later calls Reset on the same item
        /// for rows whose Id is above 0.
        /// </summary>
        private void Edit(ClockTab item)
        {   
                item.StatusGet();
                item.SelectedStatusGet();
                item.Backup();
                item.IsReadOnlyModeRow = false;
        }

        /// <summary>
        /// An Id above 0 marks a row the server already holds, so it is reset and locked again. A
        /// row with Id 0 or less is only removed from ClockTabList, with no server call.
        /// </summary>
        private void Cancel(ClockTab item)
        {
            if (item.Id > 0)
            {
                item.Reset();
                item.IsReadOnlyModeRow = true;
            }
            else
            {
                ClockTabList.Remove(item);
            }
        }

        /// <summary>
        /// Checks the four date and time parts, rebuilds full clock-in and clock-out DateTimes from
        /// them, and rejects an end that is not after the start. It then sends the update and
        /// reloads the current page whatever the HTTP result.
        /// </summary>
        private void Save(ClockTab item)
        {
            if(item.StartDate == null)
            {
                AlertManager.ShowAlert("Please select Start Date");
                return;
            }
            if (item.EndDate == null)
            {
                AlertManager.ShowAlert("Please select End Date");
                return;
            }
            if (item.StartTime == null)
            {
                AlertManager.ShowAlert("Please select Start Time");
                return;
            }
            if (item.EndTime == null)
            {
                AlertManager.ShowAlert("Please select End Time");
                return;
            }
            // The clock-in moment is the StartDate's calendar day plus StartTime's hours, minutes
            // and seconds, with milliseconds dropped. For example, a StartDate at midnight with
            // StartTime 09:30:15.500 gives that day at 09:30:15.
            var clockintime = item.StartDate;
            clockintime = clockintime.Date;
            // Formatting the day as dd MMM yyyy and parsing it back with the current culture gives
            // that day at midnight. Only its Year, Month and Day are used below.
            var date = Convert.ToDateTime(clockintime.ToString("dd MMM yyyy"));
            DateTime time = Convert.ToDateTime(item.StartTime.ToString());
            DateTime dt = new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);

            // Clock-out is built the same way, from EndDate.Value and EndTime.
            var clockouttime = item.EndDate.Value;
           clockouttime = clockouttime.Date;
            var date1 = Convert.ToDateTime(clockouttime.ToString("dd MMM yyyy"));
            DateTime time1 = Convert.ToDateTime(item.EndTime.ToString());
            DateTime dt1 = new DateTime(date1.Year, date1.Month, date1.Day, time1.Hour, time1.Minute, time1.Second);

            // Equal times are rejected too, because clock-out must be strictly later. For example,
            // a start of 17:00:00 and an end of 17:00:00 on the same day stops here.
            if (dt1 <= dt)
            {
                AlertManager.ShowAlert("End Time should be later than Start Time");
                return;
            }
            else
            {
                // Sends one anonymous object: the rebuilt times, the selected status, both
                // comments, the cash tip, and the club selected now in ApplicationData.
                POSDataAccess.UpdateLogEntry(new { Id = item.Id, ClockInTime = dt, ClockOutTime = dt1, Status = item.SelectedStatus, AdminComment = item.AdminComment,Comment = item.Comment, CashTip = item.CashTip, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId },
            (x) =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                           
                        }));
                        var responseBody = Newtonsoft.Json.JsonConvert.DeserializeObject<ClockTabResponseBody>(x.Content);
                        AlertManager.ShowAlert("Record Updated Successfully");
                    }
                    else
                    {
                        // Any non-OK HTTP status goes to the shared unprocessable-response
                        // handler.
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                    // Runs for both outcomes. A failed update therefore also replaces the rows
                    // with fresh ones from the server, discarding the edits shown in the row.
                    LoadData();
                });
            }
        }
        /// <summary>
        /// Asks for confirmation in a WinForms Yes/No box, and any answer but Yes does nothing. On
        /// Yes, the row's Id goes to DeleteLogUser.
        /// </summary>
        private void Remove(ClockTab item)
        {
            if (System.Windows.Forms.MessageBox.Show("Are you sure, you want to remove the user entry? ", "Delete Confirmation", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                POSDataAccess.DeleteLogUser(item.Id,
                    (x) =>
                    {
                        if (x.StatusCode == System.Net.HttpStatusCode.OK)

                        {
                            var responseBody = Newtonsoft.Json.JsonConvert.DeserializeObject<ClockTabResponseBody>(x.Content);
                            // Both Status branches show the server's message. The reload below
                            // runs even on a non-OK HTTP status, and no message is shown in that
                            // case.
                            if (responseBody.Status != 1)
                                AlertManager.ShowAlert(responseBody.Message);
                            else
                            {
                                AlertManager.ShowAlert(responseBody.Message);
                            }

                        }
                        LoadData();
                    });
            }
        }
        /// <summary>
        /// The page is advanced first so that LoadNextPagedate requests the following page. The
        /// page number in the response then overwrites CurrentPage.
        /// </summary>
        public void GetNextPage()
        {
            CurrentPage = CurrentPage + 1;
            LoadNextPagedate();
        }
        /// <summary>
        /// Fetches the page at CurrentPage and appends it to ClockTabList, whereas LoadData
        /// replaces the list.
        /// </summary>
        public void LoadNextPagedate()
        {
            // Page size, the same 25 used by LoadData.
            int count = 25;

            POSDataAccess.GetUsersLogTime((long)SelectedUserInfo.ID, (long)CurrentPage, count, ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    (x) =>
                    {
                        if (x.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            // Parsing and list updates run inside the dispatcher call, so the
                            // collections change on the UI thread.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var responseBody = Newtonsoft.Json.JsonConvert.DeserializeObject<ClockTabResponseBodyList>(x.Content);
                                ClockTabList1 = new ObservableCollection<ClockTab>(responseBody.Record.RecordlogList);
                                var timezoneid = ApplicationData.Instance.SelectedCourse.Club.TimeZoneId;
                              foreach(var item in ClockTabList1)
                                {
                                    // ClockInTime is converted to a DateTime and split in two.
                                    // StartDate gets its day at midnight through a
                                    // format-and-parse round trip with the invariant culture, and
                                    // StartTime gets its time of day.
                                    DateTime clockintime = Convert.ToDateTime(item.ClockInTime);
                                    var culture = System.Globalization.CultureInfo.InvariantCulture;
                                    item.StartDate = Convert.ToDateTime(clockintime.ToString("dd MMM yyyy ", culture), culture);
                                    item.StartTime = (clockintime).TimeOfDay;
                                    // Rows without a ClockOutTime leave EndDate, EndTime, Diff and
                                    // CreditCashTotal unset.
                                    if(item.ClockOutTime != null)
                                    {
                                        DateTime clockouttime = Convert.ToDateTime(item.ClockOutTime);
                                        item.EndDate = Convert.ToDateTime(clockouttime.ToString("dd MMM yyyy", culture), culture);
                                        item.EndTime = (clockouttime).TimeOfDay;
                                        DateTime clocko = Convert.ToDateTime(item.ClockOutTime);
                                        DateTime clocki = Convert.ToDateTime(item.ClockInTime);

                                        var duration = clocko - clocki;
                                        // Total hours are Days * 24 + Hours, so shifts of a day or
                                        // more do not wrap. For example, 26 h 5 min has Days 1,
                                        // Hours 2 and Minutes 5, giving the text 26:05.
                                        item.Diff = string.Format("{0:00}:{1:00}", duration.Days * 24 + duration.Hours, duration.Minutes);
                                        // Convert.ToDecimal turns a null tip into 0, so a row with
                                        // no cash tip and OrderTips of 4.50 totals 4.50.
                                        item.CreditCashTotal = Convert.ToDecimal(item.CashTip) + Convert.ToDecimal(item.OrderTips);

                                    }
                                    // Row editing follows the app-wide PayrollCenter visibility:
                                    // Collapsed hides it, and any other value shows it.
                                    if (ApplicationData.Instance.PayrollCenter == Visibility.Collapsed)
                                    {
                                        item.EditVisible = false;
                                    }
                                    else
                                    {
                                        item.EditVisible = true;
                                    }
                                }

                                if (ClockTabList == null)
                                {
                                    ClockTabList = new ObservableCollection<ClockTab>();
                                }
                                if (ClockTabList == null)
                                {
                                    ClockTabList = new ObservableCollection<ClockTab>();
                                }
                                // The new page is appended, then rows are deduplicated by Id,
                                // keeping the first occurrence, which is the row already in the
                                // list. For example, existing Ids 1, 2, 3 and a new page with 3, 4
                                // give 1, 2, 3, 3, 4, which ends as 1, 2, 3, 4 with the older 3
                                // kept.
                                this.ClockTabList.AddRange(ClockTabList1.ToList());
                                var details = ClockTabList;
                                var findds = ClockTabList.Select(z => z.Id).Distinct();
                                ObservableCollection<ClockTab> noDupes = new ObservableCollection<ClockTab>();
                                foreach (var id in findds)
                                {
                                    noDupes.Add(details.Where(c => c.Id == id).FirstOrDefault());
                                }
                                // The list is cleared and refilled in place rather than replaced,
                                // so the same collection instance remains the one exposed by
                                // ClockTabList.
                                ClockTabList.Clear();
                                this.ClockTabList.AddRange(noDupes);
                                // TotalPages is set before CurrentPage, so the CurrentPage
                                // setter's visibility check uses the new page count.
                                TotalPages = responseBody.totalpages;
                                CurrentPage = responseBody.page;

                            }));
                        }
                        else
                        {
                            // A non-OK status shows a generic message box and leaves the list and
                            // paging unchanged.
                            MessageBox.Show("Something went wrong");
                        }
                    });
        }
        /// <summary>
        /// Reloads the page at CurrentPage and replaces ClockTabList with it. Rows appended by
        /// LoadNextPagedate and edits not yet saved are therefore dropped. It is called by the
        /// constructor and after each save, remove and delete response.
        /// </summary>
        public void LoadData()
        {
            int count =25;

            POSDataAccess.GetUsersLogTime((long)SelectedUserInfo.ID, (long)CurrentPage,count,ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    (x) =>
                    {
                        if (x.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var responseBody = Newtonsoft.Json.JsonConvert.DeserializeObject<ClockTabResponseBodyList>(x.Content);
                                // A new collection is assigned, which raises PropertyChanged for
                                // ClockTabList. The per-row preparation that follows matches
                                // LoadNextPagedate's.
                                ClockTabList = new ObservableCollection<ClockTab>(responseBody.Record.RecordlogList);
                                var timezoneid = ApplicationData.Instance.SelectedCourse.Club.TimeZoneId;
                                foreach (var item in ClockTabList)
                                {
                                    DateTime clockintime = Convert.ToDateTime(item.ClockInTime);
                                    var culture = System.Globalization.CultureInfo.InvariantCulture;
                                    item.StartDate = Convert.ToDateTime(clockintime.ToString("dd MMM yyyy ", culture), culture);
                                    item.StartTime = (clockintime).TimeOfDay;
                                    if (item.ClockOutTime != null)
                                    {
                                        DateTime clockouttime = Convert.ToDateTime(item.ClockOutTime);
                                        item.EndDate = Convert.ToDateTime(clockouttime.ToString("dd MMM yyyy", culture), culture);
                                        item.EndTime = (clockouttime).TimeOfDay;
                                        DateTime clocko = Convert.ToDateTime(item.ClockOutTime);
                                        DateTime clocki = Convert.ToDateTime(item.ClockInTime);

                                        var duration = clocko - clocki;
                                        item.Diff = string.Format("{0:00}:{1:00}", duration.Days * 24 + duration.Hours, duration.Minutes);
                                        item.CreditCashTotal = Convert.ToDecimal(item.CashTip) + Convert.ToDecimal(item.OrderTips);
                                    }
                                    if (ApplicationData.Instance.PayrollCenter == Visibility.Collapsed)
                                    {
                                        item.EditVisible = false;
                                    }
                                    else
                                    {
                                        item.EditVisible = true;
                                    }
                                }
                                // The server's page values replace the local ones, and both
                                // setters recompute the button visibilities in this order.
                                TotalPages = responseBody.totalpages;
                                CurrentPage = responseBody.page;

                            }));
                        }
                        else
                        {
                            MessageBox.Show("Something went wrong");
                        }
                    });
        }

        /// <summary>
        /// Uses the same confirmation and reload as Remove, but passes the row's Id to
        /// DeleteLogUserRecord instead.
        /// </summary>
        private void Delete(ClockTab item)
        {
            if (System.Windows.Forms.MessageBox.Show("Are you sure, you want to delete the user entry? ", "Delete Confirmation", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                POSDataAccess.DeleteLogUserRecord(item.Id,
                (x) =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.OK)

                    {
                        var responseBody = Newtonsoft.Json.JsonConvert.DeserializeObject<ClockTabResponseBody>(x.Content);
                        if (responseBody.Status != 1)
                            AlertManager.ShowAlert(responseBody.Message);
                        else
                        {
                            AlertManager.ShowAlert(responseBody.Message);
                        }

                    }
                    // The reload happens after any response, including non-OK statuses, which show
                    // no message.
                    LoadData();
                });
            }
        }

        #endregion

    }
}
