/*
 * Backs the activity settings screen: it offers fixed choices for default activity duration,
 * durations available online and days that need a card hold, plus fields for the online due
 * percentage, the online cancellation window and a card-details switch. The constructor seeds the
 * percentage, the cancellation window and the card switch from the cached
 * ApplicationData.Instance.Settings and wires each command to a save method. OnViewLoaded fetches
 * the club's settings from the server into DefaultAppSetting and copies them into the three
 * selections. Every save builds an anonymous body with the club id and the logged-in staff id and
 * posts it; the reply is handled on the UI dispatcher, its message is shown, and status 1 writes
 * the saved value back into DefaultAppSetting or the cached settings.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.ViewModels;
using POSApp.Views.Settings;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using POSApp.Data.DataModels.Helpers;
using System.Windows;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Property setters raise PropertyChanged under the property's own name so WPF bindings
    /// refresh; IsBusy is set before every request and cleared in each reply branch.
    /// </summary>
    internal class ActivitySettingsViewModel : ViewModelBase
    {
        #region Public Properties
        /// <summary>
        /// Backing field for CardDetailsRequiredforPartiallyPaidActivityBookings, which the
        /// constructor fills from the cached settings.
        /// </summary>
        bool cardDetailsRequiredforPartiallyPaidActivityBookings;
        /// <summary>
        /// Holds the record from the last successful settings fetch, and successful saves through
        /// UpdateAppSettings write their returned values back into it.
        /// </summary>
        public AppSettingsInfo DefaultAppSetting { get; set; }
        public System.Windows.Input.ICommand ViewLoadedCommand { get; set; }
        public System.Windows.Input.ICommand SelectedActivityDurationCommand { get; }
        public System.Windows.Input.ICommand ActivityDuePercentageCommand { get; }
        public System.Windows.Input.ICommand CardRequiredForPartiallyBookingsCommand { get; set; }
        public System.Windows.Input.ICommand OnlineActivitiesCancellationWindowCommand { get; set; }
        public System.Windows.Input.ICommand ActivitiesDurationAvailableOnlineCommand { get; set; }
        public System.Windows.Input.ICommand RequireCreditCardToHoldActivityReservationsForSpecificDaysCommand { get; set; }

        /// <summary>
        /// Builds the option lists before the selections, because each Load method also resets its
        /// selection to an empty list.
        /// </summary>
        public ActivitySettingsViewModel()
        {
            // The label text depends only on whether the environment string equals the value
            // compared here; every other value gets the second label.
            if (CommonFunctions.GetEnvironment() == "CC25")
            {
                ActivitiesText = "SCHEDULE";
            }
            else
            {
                ActivitiesText = "ACTIVITY";
            }
            ViewLoadedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnViewLoaded);
            DefaultActivityDurationList = new List<int>();
            LoadActivityDurationList();

            SelectedActivityDurationCommand = new DelegateCommand(SaveSelectedActivityDuration);
            ActivityDuePercentageCommand = new DelegateCommand(OnActivityOnlineBookingPercentage);
            // The cached percentage is held as text because the input binds to a string, and it is
            // sent back as that same string.
            OnlineDuePercentage = ApplicationData.Instance.Settings.DefaultReservationsMinimumOnlineDuePercentage.ToString();
            CardRequiredForPartiallyBookingsCommand = new DelegateCommand(OnCardDetailsRequiredforPartiallyPaidActivityBookings);
            GetOnlineActivitiesCancellationWindow = ApplicationData.Instance.Settings.OnlineActivitiesCancellationWindow;
            OnlineActivitiesCancellationWindowCommand = new DelegateCommand(OnlineActivitiesCancellationWindow);
            LoadActivitiesDurationAvailableOnlineList();
            ActivitiesDurationAvailableOnlineCommand = new DelegateCommand(SaveActivitiesDurationAvailableOnline);

            // The command is created only after the list and the empty selection exist, so a save
            // before any server load joins an empty list.
            LoadRequireCreditCardToHoldActivityReservationsForSpecificDaysList();
            RequireCreditCardToHoldActivityReservationsForSpecificDaysCommand = new DelegateCommand(SaveRequireCreditCardToHoldActivityReservationsForSpecificDays);

            // A null cached value reads as false; otherwise the value is turned to text and parsed
            // as a bool, so it must read as "True" or "False" in any case, e.g. true becomes
            // "True" and then true.
            if (ApplicationData.Instance.Settings.CardDetailsRequiredforPartiallyPaidActivityBookings == null)
            {
                CardDetailsRequiredforPartiallyPaidActivityBookings = false;
            }
            else
            {
                CardDetailsRequiredforPartiallyPaidActivityBookings = Convert.ToBoolean(ApplicationData.Instance.Settings.CardDetailsRequiredforPartiallyPaidActivityBookings.ToString());
            }
        }
        /// <summary>
        /// Changing this only updates the bound switch; the value reaches the server only when
        /// CardRequiredForPartiallyBookingsCommand runs.
        /// </summary>
        public bool CardDetailsRequiredforPartiallyPaidActivityBookings
        {
            get { return cardDetailsRequiredforPartiallyPaidActivityBookings; }
            set
            {
                cardDetailsRequiredforPartiallyPaidActivityBookings = value;
                RaisePropertyChanged("CardDetailsRequiredforPartiallyPaidActivityBookings");
            }
        }
        private int selectedDefaultActivityDuration;
        /// <summary>
        /// Bound to the selection among DefaultActivityDurationList and sent by
        /// SaveSelectedActivityDuration as its string form.
        /// </summary>
        public int SelectedDefaultActivityDuration
        {
            get => this.selectedDefaultActivityDuration;
            set
            {
                this.selectedDefaultActivityDuration = value;
                RaisePropertyChanged("SelectedDefaultActivityDuration");
            }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        private bool isPercentageEnabled;
        /// <summary>
        /// The shared enable flag for the percentage and the cancellation window inputs; both of
        /// those saves clear it while their request runs.
        /// </summary>
        public bool IsPercentageEnabled
        {
            get { return isPercentageEnabled; }
            set
            {
                isPercentageEnabled = value;
                RaisePropertyChanged(nameof(IsPercentageEnabled));
            }
        }

        string onlineDuePercentage;
        public string OnlineDuePercentage
        {
            get { return onlineDuePercentage; }
            set
            {
                onlineDuePercentage = value;
                RaisePropertyChanged(nameof(OnlineDuePercentage));
            }
        }

        string getOnlineActivitiesCancellationWindow;
        /// <summary>
        /// Seeded in the constructor and re-read on each view load from the cached settings, which
        /// the cancellation window save updates on status 1.
        /// </summary>
        public string GetOnlineActivitiesCancellationWindow
        {
            get { return getOnlineActivitiesCancellationWindow; }
            set
            {
                getOnlineActivitiesCancellationWindow = value;
                RaisePropertyChanged(nameof(GetOnlineActivitiesCancellationWindow));
            }
        }
        private bool isSaveEnabled;
        /// <summary>
        /// Nothing in this class sets it to false; UpdateAppSettings sets it true unless status 1
        /// arrives with no Record.
        /// </summary>
        public bool IsSaveEnabled
        {
            get => isSaveEnabled;
            set
            {
                isSaveEnabled = value;
                RaisePropertyChanged(nameof(IsSaveEnabled));

            }
        }
        private string _ActivitiesText;
        public string ActivitiesText
        {
            get { return _ActivitiesText; }
            set
            {
                _ActivitiesText = value;
                RaisePropertyChanged(nameof(ActivitiesText));
            }
        }

        public List<int> ActivitiesDurationAvailableOnlineList { get; set; }
        private List<int> selectedActivitiesDurationAvailableOnline;
        public List<int> SelectedActivitiesDurationAvailableOnline
        {
            get => this.selectedActivitiesDurationAvailableOnline;
            set
            {
                this.selectedActivitiesDurationAvailableOnline = value;
                RaisePropertyChanged("SelectedActivitiesDurationAvailableOnline");
            }
        }

        public List<string> RequireCreditCardToHoldActivityReservationsForSpecificDaysList { get; set; }
        private List<string> selectedRequireCreditCardToHoldActivityReservationsForSpecificDays;
        public List<string> SelectedRequireCreditCardToHoldActivityReservationsForSpecificDays
        {
            get => this.selectedRequireCreditCardToHoldActivityReservationsForSpecificDays;
            set
            {
                this.selectedRequireCreditCardToHoldActivityReservationsForSpecificDays = value;
                RaisePropertyChanged("SelectedRequireCreditCardToHoldActivityReservationsForSpecificDays");
            }
        }
        #endregion

        #region"Data Binding & Methods"   
        /// <summary>
        /// The server fetch runs asynchronously, so the cancellation window is refreshed from the
        /// cache at once, before the fetch completes.
        /// </summary>
        public void OnViewLoaded()
        {
            LoadAppSettings();
            GetOnlineActivitiesCancellationWindow = ApplicationData.Instance.Settings.OnlineActivitiesCancellationWindow;
        }     

        private void LoadAppSettings()
        {
            // The callback may run off the UI thread, so the success path hops to the dispatcher
            // before it touches bound properties.
            DataAccess.GetAppSettings(ApplicationData.Instance.SelectedCourse.Club.ClubId, async (x) =>
            {
                // An unauthorized reply logs out and stops; an OK reply with no data or no Record
                // leaves DefaultAppSetting and the selections as they were.
                if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var data = x.FetchResponse<AppSettingsResponse>("Get App Settings");
                        if (data != null)
                        {
                            if (data.Record != null)
                            {
                                DefaultAppSetting = data.Record;
                                // DefaultAppSetting stays null until this first successful load;
                                // SaveUpdatedSettings skips the copy while it is null.
                                LoadUISettings();
                            }
                        }
                    }));
                }
                else
                {
                    // Any status other than OK or Unauthorized goes to the shared error handler
                    // and changes no state.
                    HandleUnprocessableResponseErrorMessage();
                }
            });
        }

        /// <summary>
        /// Must only run after DefaultAppSetting is set; LoadAppSettings calls it right after that
        /// assignment.
        /// </summary>
        private void LoadUISettings()
        {
            
            // Only null is skipped; any non-null text must parse as an int or int.Parse throws,
            // e.g. "15" becomes 15 and selects 15 in the list.
            if (DefaultAppSetting.DefaultActivityDuration != null)
            {
                this.SelectedDefaultActivityDuration = int.Parse(DefaultAppSetting.DefaultActivityDuration);
            }
            // Splits the comma list into ints, e.g. "30,90,120" becomes [30, 90, 120]; each piece
            // must parse as an int.
            if (!string.IsNullOrEmpty(DefaultAppSetting.ActivitiesDurationAvailableOnline))
            {
                var str = DefaultAppSetting.ActivitiesDurationAvailableOnline;
                SelectedActivitiesDurationAvailableOnline = new List<int>(str.Split(',').Select(int.Parse));
            }
            // Splits the comma list as is, e.g. "Monday,Friday" becomes ["Monday", "Friday"]; the
            // names are not checked here.
            if (!string.IsNullOrEmpty(DefaultAppSetting.RequireCreditCardToHoldActivityReservationsForSpecificDays))
            {
                var str = DefaultAppSetting.RequireCreditCardToHoldActivityReservationsForSpecificDays;
                SelectedRequireCreditCardToHoldActivityReservationsForSpecificDays = new List<string>(str.Split(','));
            }
        }

        /// <summary>
        /// Copies the three fields that UpdateAppSettings saves from the server's saved record, so
        /// the local copy matches what the server stored.
        /// </summary>
        private void SaveUpdatedSettings(RegisterSettingsResponse response)
        {
            if (DefaultAppSetting == null)
            {
                return;
            }
            DefaultAppSetting.DefaultActivityDuration = response.DefaultActivityDuration;
            DefaultAppSetting.ActivitiesDurationAvailableOnline = response.ActivitiesDurationAvailableOnline;
            DefaultAppSetting.RequireCreditCardToHoldActivityReservationsForSpecificDays = response.RequireCreditCardToHoldActivityReservationsForSpecificDays;
        }

        /// <summary>
        /// Shared by the duration, online-lengths and card-days saves. Any other reply than OK
        /// clears IsBusy, and unauthorized logs out.
        /// The server's Message is shown whatever the Status is.
        /// </summary>
        private void UpdateAppSettings(object requestBody)
        {
            // Set again here because callers also set it; the reply branches below are what clear
            // it.
            IsBusy = true;
            POSDataAccess.SaveAppSettings(
            requestBody,
             (xx) =>
             {
                 if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                 {
                     LogoutonUnAuthorizedAccess();
                     IsBusy = false;
                     return;
                 }
                 if (xx.StatusCode == HttpStatusCode.OK)
                 {
                     System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                     {
                         IsBusy = false;
                         // Reads Message and Status from the raw JSON first, so the alert appears
                         // even when the typed body is not needed.
                         Newtonsoft.Json.Linq.JObject results = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                         string message = results.SelectToken("Message").Value<JValue>().ToString();
                         // Status arrives as JSON text and is parsed as a long; 1 is taken as
                         // success, any other value only shows the message.
                         long status = long.Parse(results.SelectToken("Status").Value<JValue>().ToString());
                         AlertManager.ShowAlert(message);
                         if (status == 1)
                         {
                             // The same content is deserialized a second time into the typed body
                             // to reach the saved Record.
                             RegisterSettingsResponseBody savedUserOneClubAndCourseSettingsResponseBody = JsonConvert.DeserializeObject<RegisterSettingsResponseBody>(xx.Content);
                             if (savedUserOneClubAndCourseSettingsResponseBody.Record != null)
                             {
                                 SaveUpdatedSettings(savedUserOneClubAndCourseSettingsResponseBody.Record);
                                 IsSaveEnabled = true;
                             }
                         }
                         else
                         {
                             IsSaveEnabled = true;
                         }
                     }));
                 }
                 else
                 {
                     IsBusy = false;
                     HandleUnprocessableResponseErrorMessage();
                 }
             });
        }

        /// <summary>
        /// The fixed duration choices, set once by LoadActivityDurationList in the constructor.
        /// </summary>
        public List<int> DefaultActivityDurationList
        {
            get => this._defaultActivityDurationList;
            set
            {
                this._defaultActivityDurationList = value;
                RaisePropertyChanged(nameof(DefaultActivityDurationList));
            }
        }
        List<int> _defaultActivityDurationList;
        /// <summary>
        /// Sends only the selected default duration, as text, through the shared UpdateAppSettings
        /// path.
        /// </summary>
        private void SaveSelectedActivityDuration()
        {
            IsBusy = true;
            var loggedInUser = DataAccess.GetLoggedInUser();
            // The user id is converted to a double and then truncated to long in the body, e.g. 42
            // becomes 42.0 and then 42.
            var staffId = Convert.ToDouble(loggedInUser.Id);
            var requestBody = new
            {
                ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                StaffId = (long)staffId,
                DefaultActivityDuration = SelectedDefaultActivityDuration.ToString(),
            };
            UpdateAppSettings(requestBody);
        }

        private void LoadActivityDurationList()
        {
            // The selection is not limited to these values; LoadUISettings can set any parsed int
            // from the server.
            this.DefaultActivityDurationList = new List<int>() { 5, 10, 15, 30, 60 };
        }
        /// <summary>
        /// Posts the percentage text through its own endpoint and handles the reply itself, without
        /// UpdateAppSettings.
        /// </summary>
        private void OnActivityOnlineBookingPercentage()
        {
            IsBusy = true;
            // This disables the percentage input while the request runs. It is re-enabled after any
            // reply but unauthorized, whatever the Status is.
            IsPercentageEnabled = false;
            var loggedInUser = DataAccess.GetLoggedInUser();
            var staffId = Convert.ToDouble(loggedInUser.Id);
            var requestBody = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                StaffId = (long)staffId,
                DefaultReservationsMinimumOnlineDuePercentage = OnlineDuePercentage
            };
            POSDataAccess.SaveActivityOnlineBookingSetting(requestBody,
                (xx) =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var data = JsonConvert.DeserializeObject<AppSettingsResponse>(xx.Content);
                            // The server message is shown whatever the status, before IsBusy is
                            // cleared.
                            AlertManager.ShowAlert(data.Message);
                            IsBusy = false;
                            // Only status 1 stores the server's returned percentage into the
                            // cached settings; the bound text is left as typed either way.
                            if (data.Status == 1)
                            {
                                this.IsPercentageEnabled = true;
                                ApplicationData.Instance.Settings.DefaultReservationsMinimumOnlineDuePercentage = data.Record.DefaultReservationsMinimumOnlineDuePercentage;
                            }
                            else
                            {
                                this.IsPercentageEnabled = true;
                            }
                        }));

                    }
                    else
                    {
                        IsBusy = false;
                        IsPercentageEnabled = true;
                    }
                });
        }

        /// <summary>
        /// Sends the current switch value as "True" or "False" through the general app settings
        /// endpoint, but handles the reply itself.
        /// </summary>
        private void OnCardDetailsRequiredforPartiallyPaidActivityBookings()
        {
            IsBusy = true;
            var loggedInUser = DataAccess.GetLoggedInUser();
            var staffId = Convert.ToDouble(loggedInUser.Id);
            var requestBody = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                StaffId = (long)staffId,
                CardDetailsRequiredforPartiallyPaidActivityBookings = CardDetailsRequiredforPartiallyPaidActivityBookings.ToString(),
            };
            POSDataAccess.SaveAppSettings(requestBody,
                (xx) =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var data = JsonConvert.DeserializeObject<AppSettingsResponse>(xx.Content);
                            AlertManager.ShowAlert(data.Message);
                            IsBusy = false;
                            // On status 1 the cache takes the server's value, so the next
                            // construction of this view model seeds the switch from it; other
                            // statuses leave the switch as toggled.
                            if (data.Status == 1)
                            {
                                ApplicationData.Instance.Settings.CardDetailsRequiredforPartiallyPaidActivityBookings = data.Record.CardDetailsRequiredforPartiallyPaidActivityBookings;
                            }
                        }));
                    }
                    else
                    {
                        IsBusy = false;
                    }
                });
        }

        /// <summary>
        /// Saves the cancellation window text through a separate website settings endpoint, reusing
        /// the percentage enable flag for its input.
        /// </summary>
        private void OnlineActivitiesCancellationWindow()
        {
            IsBusy = true;
            IsPercentageEnabled = false;
            var loggedInUser = DataAccess.GetLoggedInUser();
            var staffId = Convert.ToDouble(loggedInUser.Id);       
            var requestBody = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                StaffId = (long)staffId,
                OnlineActivitiesCancellationWindow = GetOnlineActivitiesCancellationWindow
            };
            POSDataAccess.SaveTeetimeWebsiteSetting(requestBody,
                (xx) =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var data = JsonConvert.DeserializeObject<AppSettingsResponse>(xx.Content);
                            AlertManager.ShowAlert(data.Message);
                            IsBusy = false;
                            // Status 1 stores the server's value in the cache, which OnViewLoaded
                            // copies back into the bound text on the next load.
                            if (data.Status == 1)
                            {
                                this.IsPercentageEnabled = true;
                                ApplicationData.Instance.Settings.OnlineActivitiesCancellationWindow = data.Record.OnlineActivitiesCancellationWindow;
                            }
                            else
                            {
                                this.IsPercentageEnabled = true;
                            }
                        }));

                    }
                    else
                    {
                        IsBusy = false;
                        IsPercentageEnabled = true;
                    }
                });
        }

        /// <summary>
        /// These fixed values are the choices; the selection starts empty and LoadUISettings
        /// replaces it with the server's list.
        /// </summary>
        private void LoadActivitiesDurationAvailableOnlineList()
        {
            this.ActivitiesDurationAvailableOnlineList = new List<int>() { 30, 60, 90, 120, 150, 180, 210, 240 };
            this.SelectedActivitiesDurationAvailableOnline = new List<int>();
        }

        private void SaveActivitiesDurationAvailableOnline()
        {
            IsBusy = true;
            var loggedInUser = DataAccess.GetLoggedInUser();
            var staffId = Convert.ToDouble(loggedInUser.Id);
            // Sorts ascending before joining, e.g. a selection of [90, 30, 150] is sent as
            // "30,90,150"; the sorted list is also assigned back, so the bound selection shows it
            // in order.
            this.SelectedActivitiesDurationAvailableOnline = this.SelectedActivitiesDurationAvailableOnline.OrderBy(x => Convert.ToInt32(x)).ToList();
            var ActivitiesDurationAvailableOnlineString = string.Join(",", this.SelectedActivitiesDurationAvailableOnline);
            var requestBody = new
            {
                ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                StaffId = (long)staffId,
                ActivitiesDurationAvailableOnline = ActivitiesDurationAvailableOnlineString
            };
            UpdateAppSettings(requestBody);
        }

        /// <summary>
        /// Day names are stored as text; the save sorts them by DayOfWeek value rather than by this
        /// list's Monday-first order.
        /// </summary>
        private void LoadRequireCreditCardToHoldActivityReservationsForSpecificDaysList()
        {
            this.RequireCreditCardToHoldActivityReservationsForSpecificDaysList = new List<string>() { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };
            this.SelectedRequireCreditCardToHoldActivityReservationsForSpecificDays = new List<string>();
        }

        private void SaveRequireCreditCardToHoldActivityReservationsForSpecificDays()
        {
            IsBusy = true;
            var loggedInUser = DataAccess.GetLoggedInUser();
            var staffId = Convert.ToDouble(loggedInUser.Id);
            // Each name is parsed as a DayOfWeek, where Sunday is 0, so ["Monday", "Sunday"] is
            // sent as "Sunday,Monday"; a name that is not a DayOfWeek member makes Enum.Parse
            // throw.
            this.SelectedRequireCreditCardToHoldActivityReservationsForSpecificDays = this.SelectedRequireCreditCardToHoldActivityReservationsForSpecificDays.OrderBy(x => Enum.Parse(typeof(DayOfWeek), x)).ToList();
            var RequireCreditCardToHoldActivityReservationsForSpecificDaysString = string.Join(",", this.SelectedRequireCreditCardToHoldActivityReservationsForSpecificDays);
            var requestBody = new
            {
                ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                StaffId = (long)staffId,
                RequireCreditCardToHoldActivityReservationsForSpecificDays = RequireCreditCardToHoldActivityReservationsForSpecificDaysString
            };
            // Sends only the day list; a successful reply copies it into DefaultAppSetting through
            // SaveUpdatedSettings.
            UpdateAppSettings(requestBody);
        }
        #endregion
    }
}
