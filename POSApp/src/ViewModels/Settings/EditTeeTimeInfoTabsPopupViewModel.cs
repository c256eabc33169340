/*
 * View model for a popup that manages the tee seasons of the selected course. OnViewLoaded fetches
 * the course's tee-time settings, and on the UI thread it fills Seasons and builds one
 * SettingsSection per season, selecting the first. Adding checks the form fields (SeasonName,
 * StartDate, EndDate), while updating checks the edited row's own fields. Both report any problems
 * before they send anything. On a 200 reply, add and update show the server's Message, through
 * AlertManager on status 1 or HandleResponseMessage otherwise, and then reload. Delete asks for
 * confirmation and reloads only on status 1. The row flags IsVisibility and IsSeqEnabled move a
 * row into edit mode and back out of it. TeeSeasonInfo is a bindable row type that carries the
 * same flags.
 */
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using MvvmValidation;
using Newtonsoft.Json.Linq;
using POSApp.Data.Repository;
using POSApp.Views.Settings;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using MahApps.Metro.SimpleChildWindow;
using Newtonsoft.Json;
using System.Net;
using System.Windows.Threading;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    public class EditTeeTimeInfoTabsPopupViewModel : ViewModelBase
    {
        #region Public Properties/Commands

        private ObservableCollection<Models.SettingsSection> sections;
        public ObservableCollection<Models.SettingsSection> Sections
        {
            get => sections;
            set
            {
                sections = value;
                this.RaisePropertyChanged(nameof(Sections));
            }
        }

        /// <summary>
        /// Created in the constructor. The only other use is in OnUpdateSeason, which sets its
        /// IsVisibility. The setter raises no change notification.
        /// </summary>
        private TeeSeason objSettingsSection;
        public TeeSeason ObjSettingsSection
        {
            get => objSettingsSection;
            set
            {
                objSettingsSection = value;
            }
        }

        private bool isSuccess;
        public bool IsSuccess
        {
            get => isSuccess;
            set
            {
                isSuccess = value;
                this.RaisePropertyChanged(nameof(IsSuccess));
            }
        }

        private bool isDeleteSuccess;
        public bool IsDeleteSuccess
        {
            get => isDeleteSuccess;
            set
            {
                isDeleteSuccess = value;
                this.RaisePropertyChanged(nameof(IsDeleteSuccess));
            }
        }

        /// <summary>
        /// Title in the add form; cleared together with both dates after an add returns status 1.
        /// </summary>
        private string seasonName;

        public string SeasonName
        {
            get
            {
                return seasonName;
            }
            set
            {
                seasonName = value;
                this.RaisePropertyChanged(nameof(SeasonName));
            }
        }

        public ICommand ViewLoadedCommand { get; set; }

        public ICommand EditSeasonCommand { get; set; }
        public ICommand DeleteSeasonCommand { get; set; }

        public ICommand UpdateSeasonCommand { get; set; }

        public ICommand SaveSeasonCommand { get; set; }

        /// <summary>
        /// Reset to an empty collection at the start of every load callback, so any failed load
        /// (401, 404, error status) leaves the list empty instead of showing the old data.
        /// </summary>
        private ObservableCollection<TeeSeason> seasons;
        public ObservableCollection<TeeSeason> Seasons
        {
            get => seasons;
            set
            {
                seasons = value;
                this.RaisePropertyChanged(nameof(Seasons));
            }
        }

        private Models.SettingsSection selectedSection;
        public Models.SettingsSection SelectedSection
        {
            get => selectedSection;
            set
            {
                selectedSection = value;
                this.RaisePropertyChanged(nameof(SelectedSection));
            }
        }

        /// <summary>
        /// Both dates are required for add. Equal dates pass the range check; only a StartDate
        /// later than EndDate is rejected.
        /// </summary>
        private DateTime? startDate;

        public DateTime? StartDate
        {
            get => startDate;
            set
            {
                startDate = value;
                this.RaisePropertyChanged(nameof(StartDate));
            }
        }

        private DateTime? endDate;
        public DateTime? EndDate
        {
            get => endDate;
            set
            {
                endDate = value;
                this.RaisePropertyChanged(nameof(EndDate));
            }
        }
        bool isBusy;

        public ICommand CancelSeasonCommand { get; set; }        

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                this.RaisePropertyChanged(nameof(IsBusy));
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// OnViewLoaded takes no parameter, so it uses the non-generic DelegateCommand. The row
        /// handlers take an object because the view passes the clicked TeeSeason.
        /// </summary>
        public EditTeeTimeInfoTabsPopupViewModel()
        {
            ObjSettingsSection = new TeeSeason();
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            EditSeasonCommand = new DelegateCommand<object>(OnEditSeason);
            UpdateSeasonCommand = new DelegateCommand<object>(OnUpdateSeason);
            SaveSeasonCommand = new DelegateCommand<object>(OnSaveSeason);
            DeleteSeasonCommand = new DelegateCommand<object>(OnDeleteSeason);
            CancelSeasonCommand = new DelegateCommand<object>(OnCancelSeason);
        }

        /// <summary>
        /// Cancel reloads from the server, which replaces every row and so drops edits that were
        /// not saved.
        /// </summary>
        private void OnCancelSeason(object obj)
        {
            OnViewLoaded();
        }

        /// <summary>
        /// Loads by the course ID, given as a string, rather than by club. The callback is async so
        /// that each dispatcher call can be awaited before IsBusy is cleared.
        /// </summary>
        private void OnViewLoaded()
        {
            Int64 courseID = ApplicationData.Instance.SelectedCourse.ID;
            IsBusy = true;
            DataAccess.GetTeeTimeSettings(courseID.ToString(), async (response) =>
            {
                TeeTimeSettingsResponse objDataList = null;
                Seasons = new ObservableCollection<TeeSeason>();
                // A 401 logs out and stops. IsBusy is cleared on this path and on every early
                // return below, as well as at the end of the success path.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    IsBusy = false;
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                // A 404 leaves objDataList null. It also falls into the else branch below, so it
                // reaches HandleUnprocessableResponseErrorMessage and the null alert, like any
                // other non-200 code.
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    objDataList = null;
                }

                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Deserializing a body of "null" also gives null, which takes the same failure
                    // path below.
                    objDataList = Newtonsoft.Json.JsonConvert.DeserializeObject<TeeTimeSettingsResponse>(response.Content);
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage();
                }

                if (objDataList == null)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert("Failed to Save Course Details. Try again later.");
                    }));
                    IsBusy = false;
                    return;
                }

                // Only status 0 is treated as a failure. Any other value, 2 for example, goes on
                // to fill the list.
                if (objDataList.Status == 0)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert($"Error: {objDataList.Message}");
                    }));
                    IsBusy = false;
                    return;
                }

                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // count numbers the sections in server order: three seasons give sections
                    // built with 1, 2 and 3 and their titles, each pointing at
                    // "Views.Settings.TeeTimeView".
                    int count = 0;
                    Sections = new ObservableCollection<Models.SettingsSection>();
                    Seasons = objDataList.Record.TeeSeasons;
                    foreach (var item in objDataList.Record.TeeSeasons)
                    {
                        count++;
                        var section = new Models.SettingsSection(count, item.Title, null, "Views.Settings.TeeTimeView", "");
                        Sections.Add(section);
                    }
                    // With no seasons, FirstOrDefault leaves SelectedSection null.
                    SelectedSection = Sections.FirstOrDefault();

                    IsBusy = false;
                }));
            });
        }

        private void OnSaveSeason(object obj)
        {
            string result = string.Empty;

            // All problems are collected before reporting. For example, a blank title with no
            // StartDate gives "Unable to Add Tee Season :", then " - Season Title is Empty", then
            // " - Please select Start Date", each on its own line. The order check runs only when
            // both dates are set.
            if (String.IsNullOrWhiteSpace(SeasonName))
            {
                result += $"{Environment.NewLine}{" - Season Title is Empty"}";
            }

            if (StartDate == null)
            {
                result += $"{Environment.NewLine}{" - Please select Start Date"}";
            }

            if (EndDate == null)
            {
                result += $"{Environment.NewLine}{" - Please select End Date"}";
            }

            if (StartDate != null && EndDate != null)
            {
                if (StartDate > EndDate)
                {
                    result += $"{Environment.NewLine}{" - End Date should be same or after Start Date"}";
                }
            }

            if (!String.IsNullOrEmpty(result))
            {
                HandleResponseMessage("Unable to Add Tee Season :" + result);
                return;
            }

            // The body pairs the form fields with the selected course's ID. IsBusy is not touched
            // on this path.
            POSDataAccess.SaveSeasonSetting(new { Title = SeasonName, CourseId = ApplicationData.Instance.SelectedCourse.ID, StartDate = StartDate, EndDate = EndDate }, (response) =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var rawObject = JObject.Parse(response.Content);
                        long status = long.Parse(rawObject.SelectToken("Status").Value<JValue>().ToString());
                        var message = rawObject.SelectToken("Message").Value<JValue>().ToString();
                        // Status 1 shows the message through AlertManager, and any other status
                        // goes through HandleResponseMessage. The form is cleared only on status
                        // 1, but the list reloads after every 200 reply.
                        if (status == 1)
                        {
                            AlertManager.ShowAlert(message);
                        }
                        else
                        {
                            HandleResponseMessage(message);
                        }                        
                        if (status == 1)
                        {
                            IsSuccess = true;
                            SeasonName = string.Empty;
                            StartDate = null;
                            EndDate = null;
                        }
                        OnViewLoaded();
                    }));
                }
                else
                {
                    // Any code other than 200 or 401 goes to the shared error handler, with no
                    // reload.
                    HandleUnprocessableResponseErrorMessage();
                }
            });
        }

        private void OnDeleteSeason(object obj)
        {
            // Precondition: the parameter must be a TeeSeason; for any other value the cast gives
            // null and reading ID throws.
            TeeSeason objset = obj as TeeSeason;
            long id = objset.ID;

            if (MessageBox.Show("Do you want to delete tee season?", "Fenvoria", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                POSDataAccess.DeleteSeasonSetting(id, (response) =>
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var rawObject = JObject.Parse(response.Content);
                            long status = long.Parse(rawObject.SelectToken("Status").Value<JValue>().ToString());
                            AlertManager.ShowAlert(rawObject.SelectToken("Message").Value<JValue>().ToString());
                            // The row leaves edit mode whatever the status. The reload runs only
                            // on status 1, so after a rejected delete the row keeps its current
                            // values on screen.
                            objset.IsVisibility = true;

                            if (status == 1)
                            {
                                IsDeleteSuccess = true;
                                OnViewLoaded();
                            }
                        }));
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage();
                    }
                });

            }
        }

        private void OnUpdateSeason(object obj)
        {
            // Update checks the row's own fields, not the add form, and reports problems with
            // RadWindow.Alert instead of HandleResponseMessage.
            var objset = obj as TeeSeason;

            string result = string.Empty;

            if (String.IsNullOrWhiteSpace(objset.Title))
            {
                result += $"{Environment.NewLine}{" - Season Title is Empty"}";
            }

            if (objset.StartDate == null)
            {
                result += $"{Environment.NewLine}{" - Please select Start Date"}";
            }

            if (objset.EndDate == null)
            {
                result += $"{Environment.NewLine}{" - Please select End Date"}";
            }

            if (objset.StartDate != null && objset.EndDate != null)
            {
                if (objset.StartDate > objset.EndDate)
                {
                    result += $"{Environment.NewLine}{" - End Date should be same or after Start Date"}";
                }
            }

            // Every added line contains text, so this check treats a non-empty result the same way
            // IsNullOrEmpty would.
            if (!String.IsNullOrWhiteSpace(result))
            {
                RadWindow.Alert("Unable to Add Tee Season :" + result);
                return;
            }

            // The body carries the row's ID and Position along with its title and dates, and no
            // CourseId.
            POSDataAccess.UpdateSeasonSetting(new { ID = objset.ID, Title = objset.Title, StartDate = objset.StartDate, EndDate = objset.EndDate, Position = objset.Position }, (response) =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var rawObject = JObject.Parse(response.Content);
                        long status = long.Parse(rawObject.SelectToken("Status").Value<JValue>().ToString());
                        var message = rawObject.SelectToken("Message").Value<JValue>().ToString();
                        // Puts the row back into display mode once any 200 reply arrives, before
                        // the status is checked.
                        objset.IsVisibility = true;
                        if (status == 1)
                        {
                            AlertManager.ShowAlert(message);
                        }
                        else
                        {
                            HandleResponseMessage(message);
                        }
                        if (status == 1)
                        {
                            IsSuccess = true;
                        }
                        OnViewLoaded();
                    }));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage();
                }
            });

            // Runs as soon as the request has been issued, before the reply. It sets the flag on
            // ObjSettingsSection; the edited row's own flag is set in the reply handler.
            ObjSettingsSection.IsVisibility = true;
        }

        /// <summary>
        /// Puts the row into edit mode, with IsVisibility false and IsSeqEnabled true, and sends
        /// nothing to the server.
        /// </summary>
        private void OnEditSeason(object obj)
        {
            TeeSeason objset = obj as TeeSeason;
            objset.IsVisibility = false;
            objset.IsSeqEnabled = true;
        }
        #endregion
    }

    /// <summary>
    /// Bindable season row. Only IsVisibility and IsSeqEnabled raise change notifications; the
    /// other properties are plain auto-properties.
    /// </summary>
    public class TeeSeasonInfo : ViewModelBase
    {
        /// <summary>
        /// Starts true, so a new row is in display mode until an edit turns this flag off.
        /// </summary>
        private bool isVisibility = true;
        public int ID { get; set; }
        public int? Position { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string Title { get; set; }
        public bool IsVisibility
        {
            get => isVisibility;
            set
            {
                isVisibility = value;
                this.RaisePropertyChanged(nameof(IsVisibility));
            }
        }

        private bool isSeqEnabled;

        public bool IsSeqEnabled
        {
            get
            {
                return isSeqEnabled;
            }
            set
            {
                isSeqEnabled = value;
                this.RaisePropertyChanged(nameof(IsSeqEnabled));
            }
        }

        public int? OriginalPosition { get; set; }
        public DateTime? OriginalStartDate { get; set; }
        public DateTime? OriginalEndDate { get; set; }
        public string OriginalTitle { get; set; }
    }
}
