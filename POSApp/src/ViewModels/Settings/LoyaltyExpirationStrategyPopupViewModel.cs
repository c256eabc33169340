/*
 * Backs a popup that loads, edits and saves one club's loyalty expiration strategy. When the view
 * loads, the selected course's club id is used to fetch the stored strategy. Its fields fill the
 * bound properties, and the strategy name decides which of three input groups is enabled. On save,
 * only the inputs of the selected strategy are checked. All values are then sent in one payload.
 * On success, AfterUpdate is raised, the server message is shown and the popup closes.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Helpers;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(LoyaltyExpirationStrategyPopupViewModel))]
    public class LoyaltyExpirationStrategyPopupViewModel : ViewModelBase
    {
        #region Variables

        bool isBusy;
        ObservableCollection<string> strategies;
        /// <summary>
        /// Raised with a null sender and null arguments, only after the server reports status 1 on
        /// save.
        /// </summary>
        public event EventHandler AfterUpdate;
        string selectedStrategy;
        int? selectedYears;
        int? selectedMonths;
        int? selectedDays;
        DateTime? classTypeExpirationSchedule;
        DateTime? classTypeNoYearExpirationSchedule;
        bool isEnableExpireAfter;
        bool isEnableOnSpecificDate;
        bool isEnableNoYearOnSpecificDate;
        bool isSaveEnable;
        /// <summary>
        /// The popup window, which is closed after a successful save.
        /// </summary>
        LoyaltyExpirationStrategyPopup loyaltyExpirationStrategyPopup;
        #endregion

        #region Properties

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }


        public string LoyaltyExpirationStrategyTitle
        {
            get { return this.GetPropertyValue<string>("LoyaltyExpirationStrategyTitle"); }
            set { this.SetPropertyValue<string>(value, "LoyaltyExpirationStrategyTitle"); }
        }
        public ObservableCollection<string> Strategies
        {
            get { return strategies; }
            set
            {
                strategies = value;
                RaisePropertyChanged("Strategies");
            }
        }
        /// <summary>
        /// Each of the three known names turns on exactly one input group and turns off the other
        /// two. Any other value leaves the three flags as they were.
        /// </summary>
        public string SelectedStrategy
        {
            get { return selectedStrategy; }
            set
            {
                selectedStrategy = value;
                // This comparison ignores case, so a stored name that differs only in casing still
                // enables its group.
                if (string.Equals(SelectedStrategy, "On Specific Date", StringComparison.OrdinalIgnoreCase))
                {
                    IsEnableOnSpecificDate = true;
                    IsEnableExpireAfter = false;
                    IsEnableNoYearOnSpecificDate = false;
                }
                else if (string.Equals(SelectedStrategy, "Expire After Days", StringComparison.OrdinalIgnoreCase))
                {
                    IsEnableExpireAfter = true;
                    IsEnableOnSpecificDate = false;
                    IsEnableNoYearOnSpecificDate = false;
                }
                else if (string.Equals(SelectedStrategy, "Expires On Specific Date Each Year", StringComparison.OrdinalIgnoreCase))
                {
                    IsEnableExpireAfter = false;
                    IsEnableOnSpecificDate = false;
                    IsEnableNoYearOnSpecificDate = true;
                }
                RaisePropertyChanged("SelectedStrategy");
            }
        }
        public int? SelectedYears
        {
            get { return selectedYears; }
            set
            {
                selectedYears = value;
                RaisePropertyChanged("SelectedYears");
            }
        }
        public int? SelectedMonths
        {
            get { return selectedMonths; }
            set
            {
                selectedMonths = value;
                RaisePropertyChanged("SelectedMonths");
            }
        }
        public int? SelectedDays
        {
            get { return selectedDays; }
            set
            {
                selectedDays = value;
                RaisePropertyChanged("SelectedDays");
            }
        }
        public DateTime? ClassTypeExpirationSchedule
        {
            get { return classTypeExpirationSchedule; }
            set
            {
                classTypeExpirationSchedule = value;
                RaisePropertyChanged("ClassTypeExpirationSchedule");
            }
        }
        public DateTime? ClassTypeNoYearExpirationSchedule
        {
            get { return classTypeNoYearExpirationSchedule; }
            set
            {
                classTypeNoYearExpirationSchedule = value;
                RaisePropertyChanged("ClassTypeNoYearExpirationSchedule");
            }
        }
        public bool IsEnableExpireAfter
        {
            get { return isEnableExpireAfter; }
            set
            {
                isEnableExpireAfter = value;
                RaisePropertyChanged("IsEnableExpireAfter");
            }
        }
        public bool IsEnableOnSpecificDate
        {
            get { return isEnableOnSpecificDate; }
            set
            {
                isEnableOnSpecificDate = value;
                RaisePropertyChanged("IsEnableOnSpecificDate");
            }
        }
        public bool IsEnableNoYearOnSpecificDate
        {
            get { return isEnableNoYearOnSpecificDate; }
            set
            {
                isEnableNoYearOnSpecificDate = value;
                RaisePropertyChanged("IsEnableNoYearOnSpecificDate");
            }
        }
        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set
            {
                isSaveEnable = value;
                RaisePropertyChanged("IsSaveEnable");
            }
        }
        /// <summary>
        /// Stays null until a stored record is loaded. The save payload sends it as it is.
        /// </summary>
        public long? Id
        {
            get { return this.GetPropertyValue<long?>("Id"); }
            set { this.SetPropertyValue<long?>(value, "Id"); }
        }
        /// <summary>
        /// Set from the selected course's club each time the strategy is loaded.
        /// </summary>
        public long ClubId
        {
            get { return this.GetPropertyValue<long>("ClubId"); }
            set { this.SetPropertyValue<long>(value, "ClubId"); }
        }
        #endregion
        #region Commands

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        #endregion
        #region Constructors

        public LoyaltyExpirationStrategyPopupViewModel(LoyaltyExpirationStrategyPopup loyaltyExpirationStrategyPopup)
        {
            this.loyaltyExpirationStrategyPopup = loyaltyExpirationStrategyPopup;
            LoyaltyExpirationStrategyTitle = "Loyalty Expiration Strategy";
            IsSaveEnable = true;
            // The order matters: the first entry becomes the default strategy when nothing is
            // stored.
            Strategies = new ObservableCollection<string>();
            Strategies.Add("On Specific Date");
            Strategies.Add("Expire After Days");
            // These display strings must match the literals tested in SelectedStrategy and
            // OnSaveCommand. Otherwise no input group is enabled and no validation applies.
            Strategies.Add("Expires On Specific Date Each Year");
            InitCommand();
        }
        #endregion 
        #region Methods
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            SaveCommand = new DelegateCommand(OnSaveCommand);
        }
        private void OnViewLoaded(object obj)
        {
            OnLoadLoyaltyExpirationStrategy();
        }
        #region GetLoyaltyExpiryStrategy
        /// <summary>
        /// Fetches the stored strategy and copies it into the bound properties. Only an HTTP OK
        /// response is handled, so any other response leaves every field as it was.
        /// </summary>
        private void OnLoadLoyaltyExpirationStrategy()
        {
            // Requires ApplicationData to have a selected course whose Club is set. Otherwise the
            // property access throws before any request is sent.
            ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            POSDataAccess.GetLoyaltyExpirationStrategy(ClubId, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<LoyaltyExpirationStrategyResponse>(xx.Content);
                    // Status 1 with a record means a stored strategy exists. Any other status, or
                    // a missing record, falls through to the default below.
                    if (result.Status == 1 && result.Record != null)
                    {
                        LoyaltyExpirationStrategy record = result.Record;
                        Id = record.Id;
                        // Fields for every strategy are copied, not just the active one, so
                        // switching strategies in the popup shows the stored values for that
                        // group.
                        ClassTypeExpirationSchedule = record.ExpiresOnSpecificDate;
                        SelectedYears = record.ExpiresAfterActivationDateYears;
                        SelectedMonths = record.ExpiresAfterActivationDateMonth;
                        SelectedDays = record.ExpiresAfterActivationDateDays;
                        // The each-year date is built only when both month and day are stored. The
                        // current year is passed along with them because the bound property is a
                        // full date. On save, only its month and day are sent back.
                        if (record.ExpiresOnSpecificDateEachYearMonth != null)
                        {
                            if (record.ExpiresOnSpecificDateEachYearDay != null)
                            {
                                ClassTypeNoYearExpirationSchedule = CommonFunctions.GenerateDateFromYearandDay(DateTime.Today.Year, record.ExpiresOnSpecificDateEachYearMonth.Value, record.ExpiresOnSpecificDateEachYearDay.Value);
                            }
                        }
                        // An empty stored strategy falls back to the first list entry, "On
                        // Specific Date".
                        if (string.IsNullOrEmpty(record.ExpirationStrategy))
                            SelectedStrategy = Strategies.Select(x => x).FirstOrDefault();
                        else
                            SelectedStrategy = record.ExpirationStrategy.Equals("ExpiresOnSpecificDateEachYear") ? "Expires On Specific Date Each Year" : record.ExpirationStrategy;
                    }
                    else
                    {
                        // Used when the server gives a non-1 status or no record.
                        SelectedStrategy = Strategies.Select(x => x).FirstOrDefault();
                    }
                }
            });

        }

        /// <summary>
        /// Checks the inputs that belong to the selected strategy, then sends every field to the
        /// server. The result arrives in a callback that reports the outcome and closes the popup
        /// on success.
        /// </summary>
        private void OnSaveCommand(object obj)
        {
            try
            {
                IsBusy = true;
                // Day and month stay null unless the each-year strategy is chosen and has a date.
                int? day = null;
                int? month = null;
                // The display name is sent as the strategy, except in the each-year case, which is
                // rewritten below into the server form that the load step maps back.
                var strategy = SelectedStrategy;
                // These comparisons are exact and case-sensitive, unlike the ones in the
                // SelectedStrategy setter.
                if (SelectedStrategy == "On Specific Date")
                {
                    if (ClassTypeExpirationSchedule == null)
                    {
                        AlertManager.ShowAlert("Loyalty ExpirationSchedule cannot be empty");
                        IsBusy = false;
                        return;
                    }

                }

                if (SelectedStrategy == "Expire After Days")
                {
                    // Any one of years, months or days is enough. Example: years null, months 6
                    // and days null passes validation.
                    if (SelectedYears == null && SelectedMonths == null && SelectedDays == null)
                    {
                        AlertManager.ShowAlert("Loyalty ExpirationSchedule cannot be empty");
                        IsBusy = false;
                        return;
                    }
                }

                if (SelectedStrategy == "Expires On Specific Date Each Year")
                {
                    if (ClassTypeNoYearExpirationSchedule != null)
                    {
                        strategy = "ExpiresOnSpecificDateEachYear";
                        // Only the day and month of the picked date are kept, and the year is
                        // dropped. Example: 15 March of any year sends day 15 and month 3.
                        day = ClassTypeNoYearExpirationSchedule?.Day;
                        month = ClassTypeNoYearExpirationSchedule?.Month;
                    }
                    else
                    {
                        AlertManager.ShowAlert("Loyalty ExpirationSchedule cannot be empty");
                        IsBusy = false;
                        return;
                    }
                }

                // The payload sends the values of every input group, whichever strategy is
                // selected. ClubId is read again from ApplicationData rather than from the ClubId
                // property.
                POSDataAccess.SaveLoyaltyExpirationStrategy(new
                {
                    Id = Id,
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    ExpirationStrategy = strategy,
                    ExpiresOnSpecificDate = ClassTypeExpirationSchedule,
                    ExpiresAfterActivationDateYears = SelectedYears,
                    ExpiresAfterActivationDateMonth = SelectedMonths,
                    ExpiresAfterActivationDateDays = SelectedDays,
                    ExpiresOnSpecificDateEachYearDay = day,
                    ExpiresOnSpecificDateEachYearMonth = month
                }, xx =>
                {
                    // An unauthorized response triggers logout on the UI dispatcher.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            LogoutonUnAuthorizedAccess();
                        }));
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The OK path runs on the dispatcher because it changes bound properties,
                        // shows alerts and closes the window.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                            JObject result = JObject.Parse(xx.Content);
                            // Status and Message are read as raw JSON tokens, and Status is parsed
                            // to a long before it is compared with 1.
                            var status = Int64.Parse(result.SelectToken("Status").Value<JValue>().ToString());
                            var message = result.SelectToken("Message").Value<JValue>().ToString();
                            if (status == 1)
                            {
                                // AfterUpdate fires before the alert is shown and before the popup
                                // closes.
                                if(AfterUpdate!=null)
                                AfterUpdate.Invoke(null, null);
                                AlertManager.ShowAlert(message);
                                loyaltyExpirationStrategyPopup.Close();
                            }
                            else
                            {
                                // On a non-1 status, the server message is handed to
                                // HandleResponseMessage and the popup stays open for another
                                // attempt.
                                HandleResponseMessage(message);
                            }
                        }));
                    }
                    else
                    {
                        // Any other status code gets the generic error handling. IsBusy is then
                        // cleared here directly, not through the dispatcher.
                        HandleUnprocessableResponseErrorMessage(true);
                        IsBusy = false;
                    }
                });
            }
            catch (Exception ex)
            {
                // Exceptions thrown inside this try block, such as from the checks or from
                // starting the request, are shown in an error dialog.
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion
        #endregion
    }
}
