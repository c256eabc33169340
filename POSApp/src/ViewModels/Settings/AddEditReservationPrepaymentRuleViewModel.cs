/*
 * Backs the dialog that adds or edits one reservation prepayment rule: date range, time window,
 * weekdays, class types, and a prepayment behaviour with a percentage and an optional flat fee.
 * The constructor reads the PrepaidTeeTimeLiability setting first, because the percentage setter
 * and the behaviour logic both consult it. It then starts the class-type load and either copies an
 * existing rule or applies add-mode defaults. Setting SelectedPrePaymentBehaviour runs
 * OnBehaviourChanged, which enables or resets the percentage and fee. OnSave validates, posts the
 * rule, and closes the dialog only on a Status of 1.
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
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared creation gives each import its own instance, so these fields belong to one open
    /// dialog.
    /// </summary>
    [Export(typeof(AddEditReservationPrepaymentRuleViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddEditReservationPrepaymentRuleViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Fields
        
        /// <summary>
        /// The dialog this model closes on cancel or after a successful save.
        /// </summary>
        private AddEditReservationPrepaymentRuleView _view;
        /// <summary>
        /// The class-type callback reads this to decide whether to pre-select the stored class
        /// types.
        /// </summary>
        private bool IsInEditMode = false;
        /// <summary>
        /// Holds the existing rule in edit mode, or a fresh ReservationPrepaymentRule in add mode.
        /// OnSave takes the ID and the fallback class types from it.
        /// </summary>
        private ReservationPrepaymentRule _editingRule;
        
        #endregion

        #region MEF Imports

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }
        
        #endregion

        #region Properties
        
        public string Title
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        public DateTime? StartDate
        {
            get { return GetPropertyValue<DateTime?>(); }
            set { SetPropertyValue(value); }
        }

        public DateTime? EndDate
        {
            get { return GetPropertyValue<DateTime?>(); }
            set { SetPropertyValue(value); }
        }

        public TimeSpan? StartTime
        {
            get { return GetPropertyValue<TimeSpan?>(); }
            set { SetPropertyValue(value); }
        }

        public TimeSpan? EndTime
        {
            get { return GetPropertyValue<TimeSpan?>(); }
            set { SetPropertyValue(value); }
        }

        public bool Monday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool Tuesday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool Wednesday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool Thursday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool Friday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool Saturday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool Sunday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public string SelectedPrePaymentBehaviour
        {
            get { return GetPropertyValue<string>(); }
            set 
            { 
                // This runs OnBehaviourChanged on every set, including during LoadFromRule, so it
                // can overwrite a percentage and fee that were just copied in.
                SetPropertyValue(value);
                // Automatically adjust percentage options based on behaviour
                OnBehaviourChanged();
            }
        }

        public decimal PrePaymentPercentage
        {
            get { return GetPropertyValue<decimal>(); }
            set 
            { 
                // Clamped to 0–100 only when the liability setting is on: 150 is stored as 100 and
                // -5 as 0. With the setting off, any value is stored as given.
                if (IsPrepaidTeeTimeLiability && value < 0) value = 0;
                else if (IsPrepaidTeeTimeLiability && value > 100) value = 100;
                SetPropertyValue(value); 
            }
        }

        public bool IsPercentageEnabled
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
        public decimal? PrePaymentFixedAmount
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Filled once from app settings in the constructor. The percentage setter,
        /// OnBehaviourChanged, LoadFromRule and OnSave all read it.
        /// </summary>
        public bool IsPrepaidTeeTimeLiability
        {
            get => GetPropertyValue<bool>();
            set => SetPropertyValue(value);
        }

        /// <summary>
        /// Set to "0%" and "100%" only when the liability setting is off. Otherwise the constructor
        /// leaves it unset.
        /// </summary>
        public ObservableCollection<string> PercentageOptions
        {
            get { return GetPropertyValue<ObservableCollection<string>>(); }
            set { SetPropertyValue(value); }
        }

        public string SelectedPercentageOption
        {
            get { return GetPropertyValue<string>(); }
            set 
            { 
                // Only the two fixed labels change PrePaymentPercentage. Any other string is
                // stored without touching it.
                SetPropertyValue(value);
                // Update PrePaymentPercentage based on selected option
                if (value == "0%")
                {
                    PrePaymentPercentage = 0;
                }
                else if (value == "100%")
                {
                    PrePaymentPercentage = 100;
                }
            }
        }

        public ObservableCollection<string> PrePaymentBehaviourList
        {
            get { return GetPropertyValue<ObservableCollection<string>>(); }
            set { SetPropertyValue(value); }
        }

        public ObservableCollection<ClassType> ClassTypeList
        {
            get { return GetPropertyValue<ObservableCollection<ClassType>>(); }
            set { SetPropertyValue(value); }
        }

        #endregion

        #region Commands

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        
        #endregion

        #region Constructors

        [ImportingConstructor]
        public AddEditReservationPrepaymentRuleViewModel(AddEditReservationPrepaymentRuleView view, ReservationPrepaymentRule rule, IEventAggregator eventAggregator)
        {
            _view = view;
            this.EventAggregator = eventAggregator;

            // Initialize PrePaymentBehaviourList with the three options
            PrePaymentBehaviourList = new ObservableCollection<string>
            {
                "No prepayment",
                "Require card without prepayment",
                "Prepayment required"
            };

            SaveCommand = new DelegateCommand(OnSave);
            CancelCommand = new DelegateCommand(OnCancel);

            // This must run before any rule values or the default behaviour are applied, since
            // those setters read IsPrepaidTeeTimeLiability.
            InitializePrepaidTeeTimeLiability();
            // Populate class types
            PopulateClassTypes();

            // Only a rule with a positive ID counts as an edit. A null rule or an ID of 0 starts a
            // new rule, and the values passed in are ignored.
            if (rule != null && rule.ID > 0)
            {
                Title = "Edit Reservation Prepayment Rule";
                _editingRule = rule;
                LoadFromRule(rule);
                // This flag is set after PopulateClassTypes has started. The class-type marking
                // reads it when its dispatched callback runs, not when the request begins.
                IsInEditMode = true;
            }
            else
            {
                Title = "Add Reservation Prepayment Rule";
                _editingRule = new ReservationPrepaymentRule();
                // Set defaults
                StartDate = DateTime.Now;
                EndDate = DateTime.Now;
                // This default also runs OnBehaviourChanged. That disables the percentage, sets it
                // to 0, clears the flat fee and, without the liability setting, selects "0%".
                SelectedPrePaymentBehaviour = "No prepayment";
                IsInEditMode = false;
            }
        }

        #endregion

        #region Private Methods

        private void InitializePrepaidTeeTimeLiability()
        {
            var appSettings = ApplicationData.Instance.AppSettings;
            if (appSettings != null)
            {
                var setting = appSettings.FirstOrDefault(s => s.Name == "PrepaidTeeTimeLiability");
                // The setting counts as on for "1" or "true" in any letter case. A missing setting
                // or any other value leaves it off, and null AppSettings skips the assignment.
                IsPrepaidTeeTimeLiability = setting != null && (setting.Value == "1" || setting.Value?.ToLower() == "true");
            }
            // With the liability setting on, no fixed options are built, and the percentage is
            // limited only by its clamping setter.
            if(!IsPrepaidTeeTimeLiability)
               PercentageOptions = new ObservableCollection<string> { "0%", "100%" };
        }

        private void OnBehaviourChanged()
        {
            // Automatically set percentage options based on behaviour
            if (SelectedPrePaymentBehaviour == "Prepayment required")
            {
                // Enable dropdown for "Prepayment required"
                IsPercentageEnabled = true;
                // Without the liability setting, the percentage snaps to an option. A stored 40
                // selects "100%", which sets the percentage to 100, while 0 stays at "0%".
                if (!IsPrepaidTeeTimeLiability)
                    SelectedPercentageOption = PrePaymentPercentage > 0 ? "100%" : "0%";
            }
            else
            {
                // Any other behaviour, including null, wipes the percentage and flat fee, so these
                // values are not kept under a behaviour that does not require prepayment.
                IsPercentageEnabled = false;
                PrePaymentPercentage = 0;
                PrePaymentFixedAmount = null;
                if (!IsPrepaidTeeTimeLiability)
                    SelectedPercentageOption = "0%";
            }
        }

        private void LoadFromRule(ReservationPrepaymentRule rule)
        {
            // Percentage and fee are copied before the behaviour so that OnBehaviourChanged sees
            // the stored amounts. For a behaviour other than required prepayment, they are then
            // reset to 0 and null.
            StartDate = rule.StartDate;
            EndDate = rule.EndDate;
            StartTime = rule.StartTime;
            EndTime = rule.EndTime;
            Monday = rule.Monday;
            Tuesday = rule.Tuesday;
            Wednesday = rule.Wednesday;
            Thursday = rule.Thursday;
            Friday = rule.Friday;
            Saturday = rule.Saturday;
            Sunday = rule.Sunday;
            PrePaymentPercentage = rule.PrePaymentPercentage;
            PrePaymentFixedAmount = rule.PrePaymentFixedAmount;
            // Without the liability setting, a stored 40% selects "100%" here, so the loaded rule
            // shows and saves 100.
            if (!IsPrepaidTeeTimeLiability)
                SelectedPercentageOption = PrePaymentPercentage > 0 ? "100%" : "0%";
            SelectedPrePaymentBehaviour = rule.PrePaymentBehaviour;
        }
        
        private void PopulateClassTypes()
        {
            // Requests the class types for the selected course. A non-OK status goes to
            // HandleUnprocessableResponseErrorMessage and leaves ClassTypeList unset, which OnSave
            // treats as not loaded.
            POSDataAccess.GetClassTypeSettings(ApplicationData.Instance.SelectedCourse.ID, true, xx =>
            {
                try
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                // Parsing runs inside the dispatched action, so a malformed body
                                // is caught and shown by the inner handler.
                                ClassTypeResponse ClassTypeResult = Newtonsoft.Json.JsonConvert.DeserializeObject<ClassTypeResponse>(xx.Content);

                                // Filter out archived class types for display
                                ClassTypeList = new ObservableCollection<ClassType>(
                                    ClassTypeResult.Record.Settings.Where(f => !f.IsArchived));

                                // Mark selected class types based on stored rule
                                if (IsInEditMode && _editingRule.ClassTypes != null)
                                {
                                    // Stored selections are matched by ClassTypeId against each
                                    // loaded ID. Archived types were filtered out above, so a
                                    // stored archived type is neither shown nor sent back on save.
                                    var selectedIds = _editingRule.ClassTypes.Select(c => c.ClassTypeId).ToList();
                                    foreach (var classType in ClassTypeList)
                                    {
                                        classType.IsSelected = selectedIds.Contains(classType.ID);
                                    }
                                }
                            }
                            catch (Exception exp)
                            {
                                System.Windows.Forms.MessageBox.Show(exp.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                            }
                        }));
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                }
                catch (Exception exp)
                {
                    System.Windows.Forms.MessageBox.Show(exp.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
            });
        }

        /// <summary>
        /// The checks run in this order, and the first failure shows a single alert and returns
        /// without saving.
        /// </summary>
        public void OnSave()
        {
            // Validate selected dates
            if (!StartDate.HasValue)
            {
                AlertManager.ShowAlert("Please select a start date.", null);
                return;
            }

            if (!EndDate.HasValue)
            {
                AlertManager.ShowAlert("Please select an end date.", null);
                return;
            }

            // Only the date parts are compared, so a range that starts and ends on the same day is
            // allowed.
            if (EndDate.Value.Date < StartDate.Value.Date)
            {
                AlertManager.ShowAlert("End date must be on or after start date.", null);
                return;
            }

            // Validate selected times
            if (!StartTime.HasValue)
            {
                AlertManager.ShowAlert("Please select a start time.", null);
                return;
            }

            if (!EndTime.HasValue)
            {
                AlertManager.ShowAlert("Please select an end time.", null);
                return;
            }

            // Validate that startTime is less than endTime
            if (StartTime.Value >= EndTime.Value)
            {
                // Equal times fail too, so 09:00 to 09:00 is rejected.
                AlertManager.ShowAlert("Start time must be less than end time.", null);
                return;
            }

            // Validate at least one day is selected
            if (!Monday && !Tuesday && !Wednesday && !Thursday && !Friday && !Saturday && !Sunday)
            {
                AlertManager.ShowAlert("Please select at least one day of the week.", null);
                return;
            }

            // Get selected class types
            var selectedClassTypes = ClassTypeList?.Where(c => c.IsSelected).Select(c => c.ID).ToList();
            // A class list that did not load keeps the stored rule's class types.
            if (selectedClassTypes == null)
                selectedClassTypes = _editingRule.ClassTypes?.Select(c => c.ClassTypeId).ToList();
            // A loaded list with nothing ticked gives an empty list, not null, so the fallback
            // applies only when the list never loaded. This last step keeps ClassTypeIds from ever
            // being null.
            if (selectedClassTypes == null)
                selectedClassTypes = new List<long>();

            // Validate prepayment behaviour
            if (string.IsNullOrEmpty(SelectedPrePaymentBehaviour))
            {
                AlertManager.ShowAlert("Please select a prepayment behaviour.", null);
                return;
            }

            if (IsPrepaidTeeTimeLiability && SelectedPrePaymentBehaviour == "Prepayment required" && (PrePaymentPercentage < 0 || PrePaymentPercentage > 100))
            {
                AlertManager.ShowAlert("Prepayment percentage must be between 0 and 100.", null);
                return;
            }
            // Validate Fixed deposit amount: only when requiring prepayment, amount not negative
            if (PrePaymentFixedAmount.HasValue)
            {
                if (PrePaymentFixedAmount.Value < 0)
                {
                    AlertManager.ShowAlert("Flat fee deposit cannot be negative.", null);
                    return;
                }
                // A flat fee of 0 still counts as set, so it also requires the "Prepayment
                // required" behaviour.
                if (SelectedPrePaymentBehaviour != "Prepayment required")
                {
                    AlertManager.ShowAlert("Flat fee deposit can only be set when prepayment is required.", null);
                    return;
                }
            }

            // Set the ID if editing
            var ruleId = _editingRule != null ? _editingRule.ID : 0;

            // Get club ID and course ID from ApplicationData
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // The course ID is narrowed to int for the payload, while the club ID is sent as read.
            var courseId = (int)ApplicationData.Instance.SelectedCourse.ID;

            // The payload carries both the month and day parts and the full dates. ClassTypeId is
            // sent as null, and the chosen class types go in ClassTypeIds.
            POSDataAccess.SaveReservationPrepaymentRule(new
            {
                ID = ruleId,
                ClubId = clubId,
                CourseId = courseId,
                ClassTypeId = (long?)null,
                StartMonth = StartDate?.Month,
                StartDay = StartDate?.Day,
                EndMonth = EndDate?.Month,
                EndDay = EndDate?.Day,
                StartTime,
                EndTime,
                StartDate,
                EndDate,
                Monday,
                Tuesday,
                Wednesday,
                Thursday,
                Friday,
                Saturday,
                Sunday,
                PrePaymentBehaviour = SelectedPrePaymentBehaviour,
                PrePaymentPercentage,
                PrePaymentFixedAmount,
                ClassTypeIds = selectedClassTypes
            }, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<UpdateClassRuleSettingResModel>(xx.Content);
                        // A Status other than 1 shows the server message and keeps the dialog open
                        // for correction. On success the same message is shown and the dialog
                        // closes.
                        if (result.Status != 1)
                        {
                            AlertManager.ShowAlert(result.Message, null);
                            return;
                        }
                        AlertManager.ShowAlert(result.Message, null);
                        _view.Close();
                    }));
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Any non-OK HTTP status gives a generic message and leaves the dialog
                        // open.
                        MessageBox.Show("Something went wrong");
                    }));
                }
            });
        }

        public void OnCancel()
        {
            // Closes without sending anything to the server.
            _view.Close();
        }

        #endregion

        #region IPartImportsSatisfiedNotification Members

        public void OnImportsSatisfied() { }

        #endregion
    }
}
