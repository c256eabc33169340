/*
 * Edits how one class type expires: on a specific date or after a span of years, months and days
 * from activation. The constructor copies the class type's stored values into bindable properties,
 * fills the two strategy choices and selects the stored strategy or the first choice. Each time
 * the strategy is set, the two enable flags the view binds to are toggled. Saving posts every
 * field to the server. When the response reports success, AfterUpdate is raised and a confirmation
 * alert is shown. Other responses go to the base class's message handlers.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.ComponentModel.Composition;
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Events;
using System.Windows.Input;
using System.Windows;
using RestSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data;
using POSApp.Data.Repository;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(ClassTypeClubExpirationStrategyViewModel))]
    public class ClassTypeClubExpirationStrategyViewModel : ViewModelBase
    {
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public string ClassExpirationStrategyTitle
        {
            get { return GetPropertyValue<string>("ClassExpirationStrategyTitle"); }
            set { SetPropertyValue(value, "ClassExpirationStrategyTitle"); }
        }

        private ObservableCollection<string> strategies;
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
        /// Only the two strings in Strategies change the enable flags, and the match ignores case,
        /// so "on specific date" enables the date field and disables the duration fields. Any other
        /// value leaves both flags as they were. A stored strategy such as "Never" would therefore
        /// leave both false after construction.
        /// </summary>
        private string selectedStrategy;
        public string SelectedStrategy
        {
            get { return selectedStrategy; }
            set
            {
                selectedStrategy = value;
                if (string.Equals(SelectedStrategy, "On Specific Date", StringComparison.OrdinalIgnoreCase))
                {
                    IsEnableOnSpecificDate = true;
                    IsEnableExpireAfter = false;
                }
                else if (string.Equals(SelectedStrategy, "Expire After Days", StringComparison.OrdinalIgnoreCase))
                {
                    IsEnableExpireAfter = true;
                    IsEnableOnSpecificDate = false;
                }
                RaisePropertyChanged("SelectedStrategy");
            }
        }

        /// <summary>
        /// Years, months and days are nullable. A stored null stays null and is sent as null on
        /// save.
        /// </summary>
        private int? selectedYears;    
        public int? SelectedYears
        {
            get { return selectedYears; }
            set
            {
                selectedYears = value;
                RaisePropertyChanged("SelectedYears");
            }
        }
        private int? selectedMonths;
        public int? SelectedMonths
        {
            get { return selectedMonths; }
            set
            {
                selectedMonths = value;
                RaisePropertyChanged("SelectedMonths");
            }
        }
        private int? selectedDays;
        public int? SelectedDays
        {
            get { return selectedDays; }
            set
            {
                selectedDays = value;
                RaisePropertyChanged("SelectedDays");
            }
        }

        private DateTime? classTypeExpirationSchedule;
        public DateTime? ClassTypeExpirationSchedule
        {
            get { return classTypeExpirationSchedule; }
            set
            {
                classTypeExpirationSchedule = value;
                RaisePropertyChanged("ClassTypeExpirationSchedule");
            }
        }

        private bool isEnableExpireAfter;
        public bool IsEnableExpireAfter
        {
            get { return isEnableExpireAfter; }
            set
            {
                isEnableExpireAfter = value;
                RaisePropertyChanged("IsEnableExpireAfter");
            }
        }

        private bool isEnableOnSpecificDate;
        public bool IsEnableOnSpecificDate
        {
            get { return isEnableOnSpecificDate; }
            set
            {
                isEnableOnSpecificDate = value;               
                RaisePropertyChanged("IsEnableOnSpecificDate");
            }
        }

        /// <summary>
        /// Source of the starting values and of the ID sent on save. The save does not write the
        /// edited values back into this object.
        /// </summary>
        private ClassType classTypeForExpirationStrategy;

        /// <summary>
        /// Raised only when a save returns Status 1. Sender and arguments are both null, so
        /// handlers cannot rely on them.
        /// </summary>
        public event EventHandler AfterUpdate;

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveCommand { get; set; }

        /// <summary>
        /// The date and duration fields are set before the strategy. The strategy setter then only
        /// switches which group is enabled and does not clear any values.
        /// </summary>
        public ClassTypeClubExpirationStrategyViewModel(ClassType classType)
        {
            classTypeForExpirationStrategy = classType;

            ClassTypeExpirationSchedule = classTypeForExpirationStrategy.ExpiresOnSpecificDate;
            SelectedYears = classTypeForExpirationStrategy.ExpiresAfterActivationDateYears;
            SelectedMonths = classTypeForExpirationStrategy.ExpiresAfterActivationDateMonth;
            SelectedDays= classTypeForExpirationStrategy.ExpiresAfterActivationDateDays;


            ClassExpirationStrategyTitle = "Class Expiration Strategy For " + classType.ClassTypeName;

            Strategies = new ObservableCollection<string>();
            Strategies.Add("On Specific Date");
            Strategies.Add("Expire After Days");

            // A null or empty stored strategy falls back to the first option added above, "On
            // Specific Date", which enables the date field.
            SelectedStrategy = string.IsNullOrEmpty(classTypeForExpirationStrategy.ExpirationStrategy) ? Strategies.Select(x => x).FirstOrDefault() : classTypeForExpirationStrategy.ExpirationStrategy;

            InitCommand();
        }

        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            SaveCommand = new DelegateCommand(OnSaveCommand);
        }

        private void OnViewLoaded(object obj)
        {
        }
        /// <summary>
        /// The try/catch reports an exception thrown inside the SaveClassTypeExpirationStrategy
        /// call as an error box. Code queued to the dispatcher runs outside it.
        /// </summary>
        private void OnSaveCommand(object obj)
        {
            try
            {
                IsBusy = true;

                // Both the specific date and the year/month/day values are sent whichever strategy
                // is selected. MonthAfterActivation reads the backing field, which holds the same
                // value as SelectedMonths.
                POSDataAccess.SaveClassTypeExpirationStrategy(new { Id = classTypeForExpirationStrategy.ID, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId ,ExpirationStrategy = SelectedStrategy, OnSpecificDate = ClassTypeExpirationSchedule, YearsAfterActivation = SelectedYears ,MonthAfterActivation=selectedMonths, DaysAfterActivation = SelectedDays },
                (xx) =>
                {
                    // The unauthorized branch logs out and returns without clearing IsBusy.
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            IsBusy = false;

                            // Status and Message are read as tokens from the raw JSON. long.Parse
                            // needs Status to be numeric text, so a body such as
                            // {"Status":"1","Message":"Saved"} parses to 1.
                            JObject result = JObject.Parse(xx.Content);
                            long Status = long.Parse(result.SelectToken("Status").Value<JValue>().ToString());
                            string Message = result.SelectToken("Message").Value<JValue>().ToString();

                            // On success, listeners are notified before the confirmation alert.
                            // The 2000 passed to ShowAlert is its third argument.
                            if (Status == 1)
                            {
                                if (AfterUpdate != null)
                                {
                                    AfterUpdate(null, null);
                                }

                                POSApp.Common.AlertManager.ShowAlert(Message, null, 2000);
                            }
                            else
                            {
                                HandleResponseMessage(Message, null);
                            }
                        }));

                    }
                    else
                    {
                        // A non-200, non-401 status goes to the base handler with true and null.
                        // The busy flag is then cleared on the callback's own thread.
                        HandleUnprocessableResponseErrorMessage(true, null);
                        IsBusy = false;
                    }
                });

            }
            catch (Exception ex)
            {
                // The exception's message is shown in an error box titled "Fenvoria". IsBusy is
                // not cleared here.
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

    }
}
