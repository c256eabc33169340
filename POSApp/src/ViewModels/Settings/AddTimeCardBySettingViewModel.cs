/*
 * Backs a dialog in which an admin adds a time card for a club user. On load, it fetches the
 * selected club's users through DataAccess and keeps only active ones, sorted by first name.
 * Choosing a user clears that user's role list and requests it again. Saving checks the form,
 * joins each picked date with a time of day, and posts the entry through
 * POSDataAccess.UpdateLogEntry. On success it resets the form and closes the dialog, and replies
 * that change bound properties are applied through the WPF dispatcher.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using RestSharp;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using Newtonsoft.Json;
using System.Net;
using System.ComponentModel;
using System.Collections.ObjectModel;
using POSApp.DialogWindows.Settings;
using POSApp.Models;
using log4net;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared makes MEF build a fresh instance for each import, so form state is not carried
    /// from one dialog to the next.
    /// </summary>
    [Export(typeof(AddTimeCardBySettingViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddTimeCardBySettingViewModel : ViewModelBase
    {
        /// <summary>
        /// The dialog window this model drives; SaveTimeCards closes it after the server accepts
        /// the entry.
        /// </summary>
        AddTimeCardBySetting AddTimeCardBySettingView;

        private bool _IsBusy;
        private DateTime _startDate1;
        /// <summary>
        /// Null means no clock-out; SaveTimeCards accepts that only when
        /// ApplicationData.Instance.CanOrderDelete is true.
        /// </summary>
        private DateTime? _endDate1;
        private string description = "";
        private CourseUser logselecteduser = null;
        private ObservableCollection<CourseUser> allUsers = null;
        private decimal? cashtip = null;
        private ObservableCollection<AdminUserAdditionalRoleListResponse> additionalRolesList = null;
        private AdminUserAdditionalRoleListResponse selectedAdditionalJobRoleTimeCard = null;
        /// <summary>
        /// Set by RefreshAllUsers for the user request; the save and role requests read the club id
        /// from ApplicationData again.
        /// </summary>
        private long clubId;


        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;

                RaisePropertyChanged("IsBusy");
            }
        }
        public DateTime StartDate1
        {
            get { return _startDate1; }
            set
            {
                _startDate1 = value;
                RaisePropertyChanged("StartDate1");
            }
        }
        public DateTime? EndDate1
        {
            get { return _endDate1; }
            set
            {
                _endDate1 = value;
                RaisePropertyChanged("EndDate1");
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                RaisePropertyChanged("Description");
            }
        }
        /// <summary>
        /// Changing the user resets and reloads the roles the new time card can be filed under.
        /// </summary>
        public CourseUser LogSelectedUser
        {
            get { return logselecteduser; }
            set
            {
                // The list is emptied before the request is sent, so roles of the previous user
                // stay hidden while the new reply is pending.
                logselecteduser = value;
                if (AdditionalRolesList == null)
                {
                    AdditionalRolesList = new ObservableCollection<AdminUserAdditionalRoleListResponse>();
                }
                if (AdditionalRolesList != null)
                {
                    AdditionalRolesList.Clear();
                }

                // With a null user no request is made, and the role list stays empty.
                if (LogSelectedUser != null)
                {
                    GetAdditionalRoleList();
                }
                RaisePropertyChanged("LogSelectedUser");
            }
        }
        public ObservableCollection<CourseUser> AllUsers
        {
            get { return allUsers; }
            set
            {
                allUsers = value;
                RaisePropertyChanged("AllUsers");
            }
        }
        /// <summary>
        /// Only the hour, minute and second of this value are used, joined with StartDate1 when
        /// saving.
        /// </summary>
        public TimeSpan StartTime
        {
            get { return this.GetPropertyValue<TimeSpan>("StartTime"); }
            set { this.SetPropertyValue(value, "StartTime"); }
        }
        public TimeSpan EndTime
        {
            get { return this.GetPropertyValue<TimeSpan>("EndTime"); }
            set { this.SetPropertyValue(value, "EndTime"); }
        }
        public decimal? CashTip
        {
            get { return cashtip; }
            set
            {
                cashtip = value;
                RaisePropertyChanged("CashTip");
            }
        }
        public ObservableCollection<AdminUserAdditionalRoleListResponse> AdditionalRolesList
        {
            get { return additionalRolesList; }
            set
            {
                additionalRolesList = value;
                RaisePropertyChanged("AdditionalRolesList");
            }
        }
        public AdminUserAdditionalRoleListResponse SelectedAdditionalJobRoleTimeCard
        {
            get { return selectedAdditionalJobRoleTimeCard; }
            set
            {
                selectedAdditionalJobRoleTimeCard = value;
                RaisePropertyChanged("SelectedAdditionalJobRoleTimeCard");
            }
        }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveDayCommand { get; set; }

        #region "Constructor"
        [ImportingConstructor]
        public AddTimeCardBySettingViewModel(AddTimeCardBySetting addTimeCardBySetting)
        {
            this.AddTimeCardBySettingView = addTimeCardBySetting;
            // Formatting to "yyyy-MM-dd" and parsing back drops the time part, so if today is the
            // 10th this gives the 4th at 00:00. ViewLoad later calls ClearTimeCards, which moves
            // it to today.
            StartDate1 = Convert.ToDateTime(DateTime.Today.AddDays(-6).ToString("yyyy-MM-dd"));
            EndDate1 = null;
            InitCommand();
        }
        #endregion

        #region "Methods"
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoad);
            SaveDayCommand = new DelegateCommand(SaveTimeCards);
        }

        public void ViewLoad()
        {
            // ClearTimeCards also calls RefreshAllUsers, so loading the view sends the users
            // request twice.
            RefreshAllUsers();
            ClearTimeCards();
        }
        private void RefreshAllUsers()
        {
            clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            // The callback runs when the reply arrives. Unauthorized logs out, any status other
            // than OK shows the generic error, and only OK goes on to fill the list.
            DataAccess.GetCourseUsers(clubId, async x =>
            {
                CourseUsersResponse users = null;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (x.StatusCode == HttpStatusCode.OK)
                {
                    users = JsonConvert.DeserializeObject<CourseUsersResponse>(x.Content);
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                    return;
                }

                // AllUsers is bound to the view, so the collection is rebuilt on the UI thread.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    string clubname = ApplicationData.Instance.SelectedCourse.Club.ClubName;
                    AllUsers = new ObservableCollection<CourseUser>();
                    // Stamps the club name on every returned record before the filter below picks
                    // from the same users.Record items.
                    foreach (var r in users.Record)
                    {
                        r.CourseName = clubname;
                        AllUsers.Add(r);
                    }

                    // Replaces the collection with users whose Status is "A", ordered by
                    // FirstName; inactive users never reach the picker.
                    AllUsers = new ObservableCollection<CourseUser>(users.Record.Where(a => a.Status == "A").OrderBy(o => o.FirstName));
                }));
            });
        }
        public void ClearTimeCards()
        {
            // Resets to today at midnight, not the six-days-back default the constructor sets.
            StartDate1 = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd"));
            EndDate1 = null;
            Description = string.Empty;
            StartTime = TimeSpan.Zero;
            EndTime = TimeSpan.Zero;
            RefreshAllUsers();
        }
        public void SaveTimeCards()
        {
            // This flag decides whether an open time card, one with no end date, may be saved.
            bool checkuserisSuperAdmin = ApplicationData.Instance.CanOrderDelete;

            if (!checkuserisSuperAdmin)
            {
                if (EndDate1 == null)
                {
                    AlertManager.ShowAlert("Please select End Date");
                    return;
                }
            }

            if (string.IsNullOrWhiteSpace(Description))
            {
                AlertManager.ShowAlert("Comment cannot be empty");
                return;
            }
            if (LogSelectedUser == null)
            {
                AlertManager.ShowAlert("Selected User cannot be empty");
                return;
            }
            if (SelectedAdditionalJobRoleTimeCard == null)
            {
                AlertManager.ShowAlert("Selected Role cannot be empty");
                return;
            }

            // Example: StartDate1 on the 4th and StartTime 08:30:00. StartTime.ToString() gives
            // "08:30:00", which parses as today at 08:30. Only its hour, minute and second are
            // taken, giving the 4th at 08:30:00.
            var SelectedStartDate = Convert.ToDateTime(StartDate1.Date.ToString("yyyy-MM-dd"));
            var StartTime1 = Convert.ToDateTime(StartTime.ToString());
            DateTime DateTimeToPost = new DateTime(SelectedStartDate.Year, SelectedStartDate.Month, SelectedStartDate.Day, StartTime1.Hour, StartTime1.Minute, StartTime1.Second);
            DateTime currentutcDatetime = DateTime.UtcNow;

            // The built value has an unspecified kind, so ToUniversalTime treats it as local time
            // before comparing with UtcNow.
            if (DateTimeToPost.ToUniversalTime() > currentutcDatetime)
            {
                AlertManager.ShowAlert("Clock-in time cannot be in the future.");
                return;
            }

            // Stays null only for a CanOrderDelete user who left the end date empty. The entry is
            // then posted without a clock-out.
            DateTime? DateTimeToPost1 = null;
            if (checkuserisSuperAdmin)
            {
                if (EndDate1 != null)
                {

                    var SelectedEndDate = Convert.ToDateTime(EndDate1.Value.Date.ToString("yyyy-MM-dd"));
                    var EndTime1 = Convert.ToDateTime(EndTime.ToString());
                    DateTimeToPost1 = new DateTime(SelectedEndDate.Year, SelectedEndDate.Month, SelectedEndDate.Day, EndTime1.Hour, EndTime1.Minute, EndTime1.Second);

                }
            }
            else
            {
                if (EndDate1 == null)
                {
                    AlertManager.ShowAlert("Please select End Date");
                    return;
                }
                else
                {
                    var SelectedEndDate = Convert.ToDateTime(EndDate1.Value.Date.ToString("yyyy-MM-dd"));
                    var EndTime1 = Convert.ToDateTime(EndTime.ToString());
                    DateTimeToPost1 = new DateTime(SelectedEndDate.Year, SelectedEndDate.Month, SelectedEndDate.Day, EndTime1.Hour, EndTime1.Minute, EndTime1.Second);

                }
            }

            // The end must be strictly later than the start. Example: same date with EndTime left
            // at zero gives midnight, which is not after 08:30, so the save is refused.
            if (DateTimeToPost1 != null && DateTimeToPost1 <= DateTimeToPost)
            {
                AlertManager.ShowAlert("End Time should be later than Start Time");
                return;
            }

            // The admin note, action and approved status are fixed, marking the entry as added and
            // approved by an admin; ClockOutTime may be null.
            POSDataAccess.UpdateLogEntry(new
            {
                UserID = LogSelectedUser.ID,
                ClockInTime = DateTimeToPost,
                ClockOutTime = DateTimeToPost1,
                UserNote = Description,
                Tip = CashTip,
                AdminNote = "AdminAdded",
                AdminAction = "AdminAdded",
                ApprovalStatus = "approved",
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                RoleId = SelectedAdditionalJobRoleTimeCard.RoleId
            }, xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Cleared on every reply, whether it succeeded or not.
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var responsebody = JsonConvert.DeserializeObject<ClockTabResponseBody>(xx.Content);
                        // Status 1 is the only value treated as success; otherwise the server's
                        // Message is shown and the form is kept.
                        if (responsebody.Status == 1)
                        {
                            // The form is reset, which also starts a new users request, before the
                            // window closes and the confirmation appears.
                            ClearTimeCards();
                            // Close Window 
                            AddTimeCardBySettingView.Close();
                            AlertManager.ShowAlert("Time card added successfully.");
                        }
                        else
                        {
                            AlertManager.ShowAlert(responsebody.Message);
                        }
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                }));
            });
        }

        public void GetAdditionalRoleList()
        {
            // The user ID is converted to long for the roles request.
            long selecteduserid = Convert.ToInt64(LogSelectedUser.ID);
            POSDataAccess.GetAdditionalRoles(ApplicationData.Instance.SelectedCourse.Club.ClubId, selecteduserid, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;

                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Only the OK branch moves to the UI thread before replacing the bound role
                    // list.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var output1 = JsonConvert.DeserializeObject<AdditionalRoleResponseBody>(xx.Content);
                        // A null body or Record leaves the list as the LogSelectedUser setter
                        // emptied it.
                        if (output1 != null && output1.Record != null)
                        {
                            AdditionalRolesList = new ObservableCollection<AdminUserAdditionalRoleListResponse>(output1.Record);
                        }
                        IsBusy = false;

                    }));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                    IsBusy = false;

                }
            });
        }


        #endregion
    }
}
