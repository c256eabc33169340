/*
 * Backs a settings screen that lists the tee-time lottery schedules for the selected course,
 * filters and sorts them, and saves a club-wide on/off lottery setting. On load it reads the
 * stored setting and then fetches the list through GetLotterySettings, which applies the date,
 * time and weekday filters on the UI dispatcher and keeps only rows not marked deleted. Add and
 * edit open a modal popup and fetch the list again when it closes. Remove asks for confirmation
 * and calls the server only for saved rows. SortHandler keeps unsaved rows (ID 0) at the top.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported to MEF under its own type, so the composing container creates it and fills the
    /// Import properties below.
    /// </summary>
    [Export(typeof(TeeTimeLotterySystemViewModel))]
    public class TeeTimeLotterySystemViewModel : ViewModelBase
    {
        #region properties

        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Backing field for IsBusy, which is raised around the fetch, the setting save and
        /// sorting.
        /// </summary>
        private bool isBusy;

        private bool lotterySettingEnabled;

        public bool IsBusy
        {
            get { return this.isBusy; }
            set
            {
                this.isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Sort state carried between clicks: clicking the same column again flips SortDirection,
        /// and clicking a new column resets it to ascending.
        /// </summary>
        public ListSortDirection SortDirection { get; set; }
        public string CurrentSortPath { get; set; }

        /// <summary>
        /// Filled from the stored application settings in OnLoaded and sent as text by
        /// OnLotterySetting.
        /// </summary>
        public bool LotterySettingEnabled
        {
            get
            {
                return this.lotterySettingEnabled;
            }

            set
            {
                this.lotterySettingEnabled = value;
                this.RaisePropertyChanged("LotterySettingEnabled");
            }
        }

        
        /// <summary>
        /// Grid source. Fetching and sorting replace the whole collection, while removing a row
        /// changes the current collection in place.
        /// </summary>
        public ObservableCollection<LotterySystemInfo> Lottery
        {
            get { return GetPropertyValue<ObservableCollection<LotterySystemInfo>>(); }
            set { SetPropertyValue<ObservableCollection<LotterySystemInfo>>(value); }
        }
        /// <summary>
        /// Cleared by ClearSearchFilter and counted as an active filter when deciding how to
        /// refresh after add or edit.
        /// </summary>
        public ClassType SelectedClassType
        {
            get { return GetPropertyValue<ClassType>(); }
            set { SetPropertyValue<ClassType>(value); }
        }

        /// <summary>
        /// When set, the fetch keeps only schedules whose start and end dates both exist and
        /// enclose it inclusively, so a schedule running from the 1st to the 31st is kept for a
        /// selected 31st.
        /// </summary>
        public DateTime? SelectedDate
        {
            get { return GetPropertyValue<DateTime?>(); }
            set { SetPropertyValue<DateTime?>(value); }
        }

        public TimeSpan? SelectedTime
        {
            get { return GetPropertyValue<TimeSpan?>(); }
            set { SetPropertyValue<TimeSpan?>(value); }
        }
        /// <summary>
        /// Weekday flags combine with AND: checking Monday and Friday keeps only schedules that run
        /// on both days.
        /// </summary>
        public bool SearchMonday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue<bool>(value); }
        }
        public bool SearchTuesday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue<bool>(value); }
        }
        public bool SearchWednesday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue<bool>(value); }
        }
        public bool SearchThursday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue<bool>(value); }
        }
        public bool SearchFriday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue<bool>(value); }
        }
        public bool SearchSaturday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue<bool>(value); }
        }
        public bool SearchSunday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue<bool>(value); }
        }

        #endregion properties

        #region Commands

        public ICommand ViewLoadedCommand { get; set; }

        public ICommand LotterySettingCommand { get; set; }
        public ICommand AddLotteryScheduleCommand { get; set; }
        public ICommand EditLotteryScheduleCommand { get; set; }
        public ICommand RemoveCommand { get; set; }
        public ICommand SortCommand { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Edit and remove receive the clicked row as the command parameter, and sort receives the
        /// column's property path as a string.
        /// </summary>
        public TeeTimeLotterySystemViewModel()
        {
            this.ViewLoadedCommand = new DelegateCommand(OnLoaded);
            this.LotterySettingCommand = new DelegateCommand(OnLotterySetting);
            this.AddLotteryScheduleCommand = new DelegateCommand(OnAddLotterySchedule);
            this.EditLotteryScheduleCommand = new DelegateCommand<LotterySystemInfo>(OnEditLotterySchedule);
            this.RemoveCommand = new DelegateCommand<LotterySystemInfo>(this.Removehandler);
            this.SortCommand = new DelegateCommand<string>(this.SortHandler);
        }

        /// <summary>
        /// Blank paths are ignored. For example, clicking "StartDate" twice sorts ascending and
        /// then descending, and clicking another column afterwards starts ascending again.
        /// </summary>
        private void SortHandler(string sortPath)
        {
            if (string.IsNullOrWhiteSpace(sortPath))
            {
                return;
            }

            this.IsBusy = true;

            // The comparison ignores case, and a null CurrentSortPath on the first click compares
            // unequal, so the first sort is always ascending.
            if (string.Compare(this.CurrentSortPath, sortPath, true) == 0)
            {
                this.SortDirection = this.SortDirection == ListSortDirection.Ascending
                    ? ListSortDirection.Descending
                    : ListSortDirection.Ascending;
            }
            else
            {
                this.SortDirection = ListSortDirection.Ascending;
            }

            // Rows are split by ID: rows with ID 0 keep their current order at the top, and rows
            // with ID greater than 0 are sorted beneath them. Rows with a negative ID fall into
            // neither list and are not carried into the new collection.
            var lotteryList = this.Lottery.ToList(); 
            var newlyAddedUnitReservesFee = new List<LotterySystemInfo>();

            lotteryList.Where((LotterySystemInfo setting) => setting.ID == 0).ToList().ForEach((LotterySystemInfo Setting) =>
                newlyAddedUnitReservesFee.Add(Setting));
            lotteryList = lotteryList.Where((LotterySystemInfo setting) => setting.ID > 0).ToList();

            // ClassTypeName is read through the row's SelectClassType object. Any other path is
            // looked up by reflection on the row's runtime type.
            if (sortPath == "ClassTypeName")
            {
                newlyAddedUnitReservesFee = newlyAddedUnitReservesFee.Concat(this.SortDirection == ListSortDirection.Ascending
                ? lotteryList.OrderBy(p => p.SelectClassType.ClassTypeName)
                : lotteryList.OrderByDescending(p => p.SelectClassType.ClassTypeName)).ToList();
            }
            else
            {
                // Reflection matches the property name case-sensitively, so the path must spell a
                // public property of the row exactly. GetProperty returns null for an unknown
                // name, and calling GetValue on that null throws.
                newlyAddedUnitReservesFee = newlyAddedUnitReservesFee.Concat(this.SortDirection == ListSortDirection.Ascending
                ? lotteryList.OrderBy(p => p.GetType().GetProperty(sortPath).GetValue(p, null))
                : lotteryList.OrderByDescending(p => p.GetType().GetProperty(sortPath).GetValue(p, null))).ToList();
            }

            // CurrentSortPath is stored only after the rebuild, so the next click compares against
            // the column just sorted.
            this.Lottery = new ObservableCollection<LotterySystemInfo>(newlyAddedUnitReservesFee);
            this.IsBusy = false;
            this.CurrentSortPath = sortPath;
        }


        #endregion

        /// <summary>
        /// A null stored value means disabled. Any other value goes through ToString and
        /// Convert.ToBoolean, so its text must read "True" or "False" (case ignored), or a
        /// FormatException is thrown before the list is fetched.
        /// </summary>
        private void OnLoaded()
        {
            if (ApplicationData.Instance.Settings.LotterySettingEnabled == null)
            {
                LotterySettingEnabled = false;
            }
            else
            {
                LotterySettingEnabled = Convert.ToBoolean(ApplicationData.Instance.Settings.LotterySettingEnabled.ToString());
            }
            this.GetLotterySettings();
        }
        private void OnLotterySetting()
        {
            this.IsBusy = true;
            var loggedInUser = (long)Convert.ToDouble(DataAccess.GetLoggedInUser().Id);

            POSDataAccess.SaveAppSettings(new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                UserId = loggedInUser,
                LotterySettingEnabled = LotterySettingEnabled.ToString()
            },
            (xx) =>
             {
                 // On 401 the user is logged out and the busy flag is cleared. Any status other
                 // than 401 or OK shows the generic error and clears the busy flag.
                 if (xx.StatusCode == HttpStatusCode.Unauthorized)
                 {
                     this.LogoutonUnAuthorizedAccess();
                     this.IsBusy = false;
                     return;
                 }
                 if (xx.StatusCode == HttpStatusCode.OK)
                 {
                     // Parsing and alerts run on the UI dispatcher. The cached setting is updated
                     // only when the response Status is 1; otherwise the message is shown and the
                     // cache stays unchanged.
                     System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                     {
                         var response = Newtonsoft.Json.JsonConvert.DeserializeObject<AppSettingsResponse>(xx.Content);
                         AlertManager.ShowAlert(response.Message, null, 2000);
                         this.IsBusy = false;
                         if (response.Status == 1)
                         {
                                ApplicationData.Instance.Settings.LotterySettingEnabled = response.Record.LotterySettingEnabled;
                         }
                     }));
                 }
                 else
                 {
                     HandleUnprocessableResponseErrorMessage(true);
                     this.IsBusy = false;
                 }
             });
        }

        /// <summary>
        /// Fetches schedules for the selected course id. Filters are read from the current search
        /// properties at the time the dispatcher runs the work.
        /// </summary>
        private void GetLotterySettings()
        {
            this.IsBusy = true;
            POSDataAccess.GetLotteryList(ApplicationData.Instance.SelectedCourse.ID, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // This assignment runs on the callback thread before Status is checked. A
                    // non-1 status therefore leaves an empty list and clears IsBusy.
                    Lottery = new ObservableCollection<LotterySystemInfo>();
                    var response = Newtonsoft.Json.JsonConvert.DeserializeObject<GetLotterySystemModel>(xx.Content);
                    if (response.Status != 1)
                    {
                        this.IsBusy = false;
                        return;
                    }
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The filters chain lazily, each narrowing the previous one, and they are
                        // evaluated only once the collection is built below.
                        var identifier = response.Record.Lotterysetting.AsEnumerable();
                        if (SelectedDate.HasValue)
                        {
                            identifier = identifier.Where(p => p.StartDate.HasValue && p.StartDate <= SelectedDate &&
                                                               p.EndDate.HasValue && p.EndDate >= SelectedDate);
                        }
                        if (SelectedTime.HasValue)
                        {
                            // Both time bounds are inclusive, so a schedule from 07:00 to 09:00 is
                            // kept for a selected 09:00.
                            identifier = identifier.Where(p => p.StartTime.CompareTo(SelectedTime) <= 0 &&
                                                               p.EndTime.CompareTo(SelectedTime) >= 0);
                        }
                        if (SearchMonday)
                        {
                            identifier = identifier.Where(p => p.Monday);
                        }
                        if (SearchTuesday)
                        {
                            identifier = identifier.Where(p => p.Tuesday);
                        }
                        if (SearchWednesday)
                        {
                            identifier = identifier.Where(p => p.Wednesday);
                        }
                        if (SearchThursday)
                        {
                            identifier = identifier.Where(p => p.Thursday);
                        }
                        if (SearchFriday)
                        {
                            identifier = identifier.Where(p => p.Friday);
                        }
                        if (SearchSaturday)
                        {
                            identifier = identifier.Where(p => p.Saturday);
                        }
                        if (SearchSunday)
                        {
                            identifier = identifier.Where(p => p.Sunday);
                        }
                        // Rows flagged IsDeleted are dropped after every other filter.
                        this.Lottery = new ObservableCollection<LotterySystemInfo>(identifier.Where(f => f.IsDeleted == false));
                    }));
                    // Runs on the callback thread right after the dispatcher work is queued, so
                    // IsBusy can clear before the list is rebuilt.
                    this.IsBusy = false;
                }
            });
        }

        /// <summary>
        /// ShowDialog blocks until the popup closes, and the list is refreshed only when the
        /// popup's viewModel is non-null. With any filter set the current filters are kept for the
        /// fetch; otherwise the filters are reset and the list is fetched unfiltered.
        /// </summary>
        private void OnAddLotterySchedule()
        {
            var dialog = new LotterySystemAddEditPopup(null, EventAggregator) { Owner = System.Windows.Application.Current.MainWindow };
            dialog.ShowDialog();

            if (dialog.viewModel != null)
            {
                if (this.SelectedClassType != null || this.SelectedDate != null || this.SelectedTime != null ||
                    this.SearchMonday || this.SearchTuesday || this.SearchWednesday || this.SearchThursday || this.SearchFriday || this.SearchSaturday || this.SearchSunday)
                {
                    GetLotterySettings();
                }
                else
                {
                    ClearSearchHandler();
                }
            }
        }

        /// <summary>
        /// Resets every filter first, so the fetch that follows returns every non-deleted schedule.
        /// </summary>
        private void ClearSearchHandler()
        {
            ClearSearchFilter();
            GetLotterySettings();
        }

        private void ClearSearchFilter()
        {
            this.SelectedClassType = null;
            this.SelectedDate = null;
            this.SelectedTime = null;
            this.SearchMonday = false;
            this.SearchTuesday = false;
            this.SearchWednesday = false;
            this.SearchThursday = false;
            this.SearchFriday = false;
            this.SearchSaturday = false;
            this.SearchSunday = false;
        }

        /// <summary>
        /// Follows the same flow as adding, but passes the row so the popup opens in edit mode.
        /// </summary>
        private void OnEditLotterySchedule(LotterySystemInfo lotteryinfo)
        {
            var dialog = new LotterySystemAddEditPopup(lotteryinfo,EventAggregator) { Owner = System.Windows.Application.Current.MainWindow };
            dialog.ShowDialog();

            if (dialog.viewModel != null)
            {
                if (this.SelectedClassType != null || this.SelectedDate != null || this.SelectedTime != null ||
                    this.SearchMonday || this.SearchTuesday || this.SearchWednesday || this.SearchThursday || this.SearchFriday || this.SearchSaturday || this.SearchSunday)
                {
                    GetLotterySettings();
                }
                else
                {
                    ClearSearchHandler();
                }
            }
        }

        /// <summary>
        /// A null row is ignored. The confirmation uses a WinForms message box and proceeds only on
        /// Yes.
        /// </summary>
        private void Removehandler(LotterySystemInfo lotteryinfo)
        {
            if (lotteryinfo == null)
            {
                return;
            }
            var answer = System.Windows.Forms.MessageBox.Show("Are you sure, you want to remove the Lottery Schedule? ", "Delete Confirmation",
                                                                MessageBoxButtons.YesNo);
            if (answer == DialogResult.Yes)
            {

                // Saved rows are deleted on the server and leave the list only after an OK
                // response with Status 1, handled on the dispatcher. Rows with an ID of 0 or less
                // exist only locally, so they are removed at once with a fixed alert.
                if (lotteryinfo.ID > 0)
                {
                    POSDataAccess.DeleteLotterySchedule(lotteryinfo.ID, (xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            var response = Newtonsoft.Json.JsonConvert.DeserializeObject<ObjectResponseBody>(xx.Content);
                            // Any Status other than 1 returns silently and the row stays in the
                            // list.
                            if (response.Status != 1) return;

                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.Lottery.Remove(lotteryinfo);
                                AlertManager.ShowAlert(response.Message, null, 2000);
                            }));
                        }
                    });
                }
                else
                {
                    this.Lottery.Remove(lotteryinfo);
                    AlertManager.ShowAlert("Success", null, 2000);
                }
            }
        }
    }
}
