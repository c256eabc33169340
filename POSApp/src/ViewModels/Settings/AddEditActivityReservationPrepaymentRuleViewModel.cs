/*
 * Backs a dialog that adds or edits an activity reservation prepayment rule, made of a date range,
 * a time window, weekdays, a prepayment behaviour with a 0-or-100 percentage, a resource type and
 * a set of class types. The constructor fills the fixed behaviour and percentage lists and starts
 * two asynchronous loads whose results are applied on the UI dispatcher. It then either copies a
 * stored rule (ID above zero) into the properties or sets add-mode defaults. Property setters
 * chain: choosing a behaviour resets the percentage option, and choosing an option snaps the
 * percentage to 0 or 100. OnSave validates in a fixed order, posts an anonymous payload, and
 * closes the view only when the server answers with status 1.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using POSApp.DialogWindows.Settings;
using System.Windows;
using System.Windows.Input;
using Forms = System.Windows.Forms;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The NonShared policy makes MEF create a new instance for each import, so no form state
    /// carries over from one opening of the dialog to the next.
    /// </summary>
    [Export(typeof(AddEditActivityReservationPrepaymentRuleViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddEditActivityReservationPrepaymentRuleViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        private AddEditActivityReservationPrepaymentRuleView _view;
        /// <summary>
        /// True only when the constructor received a rule with an ID above zero; the dispatched
        /// list loads read it to decide whether to restore the stored selections.
        /// </summary>
        private bool IsInEditMode;
        /// <summary>
        /// In edit mode this is the rule passed in; in add mode it is a freshly created rule, so
        /// OnSave and the load callbacks can read its ID and ClassTypes without a null check for
        /// the rule itself.
        /// </summary>
        private ReservationPrepaymentRule _editingRule;
        /// <summary>
        /// Used to preselect a resource type only when no stored resource type is being restored;
        /// it is matched by ID against the loaded list, not assigned directly.
        /// </summary>
        private ReservationResourceType _selectedResourceTypeFromCaller;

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
            // The value is stored before OnBehaviourChanged runs, because that method reads
            // SelectedPrePaymentBehaviour to decide what to do.
            set { SetPropertyValue(value); OnBehaviourChanged(); }
        }
        public decimal PrePaymentPercentage
        {
            get { return GetPropertyValue<decimal>(); }
            set
            {
                // Out-of-range values are clamped rather than rejected: 150 is stored as 100 and
                // -5 as 0.
                if (value < 0) value = 0;
                else if (value > 100) value = 100;
                SetPropertyValue(value);
            }
        }
        public bool IsPercentageEnabled
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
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
                SetPropertyValue(value);
                // Only the two fixed option strings change the percentage; any other string is
                // stored and PrePaymentPercentage is left as it was.
                if (value == "0%")
                    PrePaymentPercentage = 0m;
                else if (value == "100%")
                    PrePaymentPercentage = 100m;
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

        public ObservableCollection<ReservationResourceType> ReservationResourceTypeList
        {
            get { return GetPropertyValue<ObservableCollection<ReservationResourceType>>(); }
            set { SetPropertyValue(value); }
        }

        public ReservationResourceType SelectedReservationResourceType
        {
            get { return GetPropertyValue<ReservationResourceType>(); }
            set { SetPropertyValue(value); }
        }

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }

        [ImportingConstructor]
        public AddEditActivityReservationPrepaymentRuleViewModel(
            AddEditActivityReservationPrepaymentRuleView view, 
            ReservationPrepaymentRule rule, 
            IEventAggregator eventAggregator, 
            ReservationResourceType selectedResourceType = null)
        {
            _view = view;
            EventAggregator = eventAggregator;
            _selectedResourceTypeFromCaller = selectedResourceType;

            PrePaymentBehaviourList = new ObservableCollection<string>
            {
                "No prepayment",
                "Require card without prepayment",
                "Prepayment required"
            };

            PercentageOptions = new ObservableCollection<string>
            {
                "0%",
                "100%"
            };

            SaveCommand = new DelegateCommand(OnSave);
            CancelCommand = new DelegateCommand(OnCancel);

            // Both loads answer asynchronously and apply their results through the dispatcher,
            // where they read IsInEditMode and _editingRule; the mode block below assigns those
            // fields.
            PopulateClassTypes();
            PopulateResourceTypes();

            // A rule with ID 0 or less counts as new, so an unsaved rule opens the dialog in add
            // mode and its field values are not loaded.
            if (rule != null && rule.ID > 0)
            {
                // Edit mode
                Title = "Edit Activity Reservation Prepayment Rule";
                _editingRule = rule;
                LoadFromRule(rule);
                IsInEditMode = true;
            }
            else
            {
                // Add mode
                Title = "Add Activity Reservation Prepayment Rule";
                _editingRule = new ReservationPrepaymentRule();
                // Both dates take the current date and time; OnSave compares only their date
                // parts, so these equal defaults pass the range check.
                StartDate = DateTime.Now;
                EndDate = DateTime.Now;
                // Setting the behaviour runs OnBehaviourChanged, which disables the percentage and
                // sets it to 0.
                SelectedPrePaymentBehaviour = "No prepayment";
                IsInEditMode = false;
            }
        }

        /// <summary>
        /// Keeps the percentage consistent with the behaviour. With "Prepayment required" and a
        /// current percentage of 40, the option becomes "100%" and its setter raises the percentage
        /// to 100. Any other behaviour disables the field and forces 0 and "0%".
        /// </summary>
        private void OnBehaviourChanged()
        {
            if (SelectedPrePaymentBehaviour == "Prepayment required")
            {
                IsPercentageEnabled = true;
                SelectedPercentageOption = PrePaymentPercentage > 0 ? "100%" : "0%";
            }
            else
            {
                IsPercentageEnabled = false;
                PrePaymentPercentage = 0;
                SelectedPercentageOption = "0%";
            }
        }

        private void LoadFromRule(ReservationPrepaymentRule rule)
        {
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
            // Setting the option snaps the loaded value: a stored 25 becomes option "100%" and
            // percentage 100, and a stored 0 stays 0.
            SelectedPercentageOption = PrePaymentPercentage > 0 ? "100%" : "0%";
            // The behaviour is set last because its setter runs OnBehaviourChanged, which can
            // override the percentage: a rule holding 100 with "No prepayment" ends at 0.
            SelectedPrePaymentBehaviour = rule.PrePaymentBehaviour;
        }

        private void PopulateClassTypes()
        {
            // The response callback only checks the status, while deserializing and assigning
            // happen in the dispatcher action. Failures there are caught by the inner handler, and
            // the outer handler covers only the code that runs before BeginInvoke.
            POSDataAccess.GetClassTypeSettings(ApplicationData.Instance.SelectedCourse.ID, true, (x) =>
            {
                try
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                var res = JsonConvert.DeserializeObject<ClassTypeResponse>(x.Content);
                                // Archived class types are dropped. A stored rule's archived class
                                // type is therefore neither shown nor included in the IDs that
                                // OnSave builds from this collection.
                                ClassTypeList = new ObservableCollection<ClassType>(res.Record.Settings.Where(f => !f.IsArchived));

                                if (IsInEditMode && _editingRule.ClassTypes != null)
                                {
                                    // Each loaded class type is set selected or unselected
                                    // according to whether its ID appears among the stored rule's
                                    // class type IDs.
                                    var selectedClassTypeIds = _editingRule.ClassTypes.Select(c => c.ClassTypeId).ToList();
                                    foreach (var classType in ClassTypeList)
                                    {
                                        classType.IsSelected = selectedClassTypeIds.Contains(classType.ID);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Forms.MessageBox.Show(ex.Message, "Error", Forms.MessageBoxButtons.OK, Forms.MessageBoxIcon.Error);
                            }
                        }));
                    }
                    else
                    {
                        // A non-OK status is handed to the shared error handler, and ClassTypeList
                        // stays null; OnSave then falls back to the stored rule's class types.
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                }
                catch (Exception ex)
                {
                    Forms.MessageBox.Show(ex.Message, "Error", Forms.MessageBoxButtons.OK, Forms.MessageBoxIcon.Error);
                }
            });
        }

        private void PopulateResourceTypes()
        {
            // A non-OK status has no else branch here, so the list and the selection stay unset
            // and OnSave stops at its resource-type alert.
            POSDataAccess.GetResourceType(ApplicationData.Instance.SelectedCourse.Club.ClubId, (x) =>
            {
                try
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                var resourceRes = JsonConvert.DeserializeObject<ReservationResourceTypeResponse>(x.Content);
                                ReservationResourceTypeList = new ObservableCollection<ReservationResourceType>(resourceRes.Record.ReservationResourceTypes);
                                
                                // Matching by ID picks the instance from the loaded list, so the
                                // selection is one of ReservationResourceTypeList's own objects.
                                // If no ID matches, the selection stays null.
                                if (IsInEditMode && _editingRule.ReservationResourceTypeId.HasValue)
                                {
                                    // Edit mode - use rule's resource type
                                    foreach (var resourceType in ReservationResourceTypeList)
                                    {
                                        if (resourceType.ID == _editingRule.ReservationResourceTypeId.Value)
                                        {
                                            SelectedReservationResourceType = resourceType;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // Otherwise use selected resource type from caller
                                    if (_selectedResourceTypeFromCaller != null)
                                    {
                                        // Reached when adding, or when editing a rule without a
                                        // resource type ID; the caller's type is selected only if
                                        // its ID is present in the loaded list.
                                        foreach (var resourceType in ReservationResourceTypeList)
                                        {
                                            if (resourceType.ID == _selectedResourceTypeFromCaller.ID)
                                            {
                                                SelectedReservationResourceType = resourceType;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Forms.MessageBox.Show(ex.Message, "Error", Forms.MessageBoxButtons.OK, Forms.MessageBoxIcon.Error);
                            }
                        }));
                    }
                }
                catch (Exception ex)
                {
                    Forms.MessageBox.Show(ex.Message, "Error", Forms.MessageBoxButtons.OK, Forms.MessageBoxIcon.Error);
                }
            });
        }

        /// <summary>
        /// The checks run in a fixed order, and the first one that fails shows a two-second alert
        /// and returns before anything is sent.
        /// </summary>
        public void OnSave()
        {
            // Validate dates
            if (!StartDate.HasValue)
            {
                AlertManager.ShowAlert("Please select a start date.", duration: 2000);
                return;
            }

            if (!EndDate.HasValue)
            {
                AlertManager.ShowAlert("Please select an end date.", duration: 2000);
                return;
            }

            // Only calendar dates are compared, so the same day with different clock times passes.
            if (EndDate.Value.Date < StartDate.Value.Date)
            {
                AlertManager.ShowAlert("End date must be on or after start date.", duration: 2000);
                return;
            }

            // Validate times
            if (!StartTime.HasValue)
            {
                AlertManager.ShowAlert("Please select a start time.", duration: 2000);
                return;
            }

            if (!EndTime.HasValue)
            {
                AlertManager.ShowAlert("Please select an end time.", duration: 2000);
                return;
            }

            // The start must be strictly earlier than the end. For example, 09:00 to 09:00 is
            // rejected, and so is a window crossing midnight such as 22:00 to 02:00.
            if (StartTime.Value >= EndTime.Value)
            {
                AlertManager.ShowAlert("Start time must be less than end time.", duration: 2000);
                return;
            }

            // Validate days of week
            if (!Monday && !Tuesday && !Wednesday && !Thursday && !Friday && !Saturday && !Sunday)
            {
                AlertManager.ShowAlert("Please select at least one day of the week.", duration: 2000);
                return;
            }

            // No class type selected sends an empty list, not null; an unloaded list keeps the
            // stored rule's class types.
            var selectedClassTypeIds = ClassTypeList?.Where(c => c.IsSelected).Select(c => c.ID).ToList() ?? _editingRule.ClassTypes?.Select(c => c.ClassTypeId).ToList() ?? new List<long>();

            if (string.IsNullOrEmpty(SelectedPrePaymentBehaviour))
            {
                AlertManager.ShowAlert("Please select a prepayment behaviour.", duration: 2000);
                return;
            }

            if (SelectedReservationResourceType == null)
            {
                AlertManager.ShowAlert("Please select a resource type.", duration: 2000);
                return;
            }

            // Catches any percentage other than 0 or 100 that reached PrePaymentPercentage without
            // passing through the option setter.
            if (SelectedPrePaymentBehaviour == "Prepayment required" && 
                PrePaymentPercentage != 0 && PrePaymentPercentage != 100)
            {
                AlertManager.ShowAlert("Prepayment percentage must be 0 or 100 for activity prepayment rules.", duration: 2000);
                return;
            }

            // Build save request
            long ruleId = _editingRule?.ID ?? 0;

            // The payload carries both the full dates and their month and day parts; the ?.
            // operators yield values here because the checks above already required both dates.
            POSDataAccess.SaveActivityReservationPrepaymentRule(
                new
                {
                    ID = ruleId,
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    CourseId = ApplicationData.Instance.SelectedCourse.ID,
                    ReservationResourceTypeId = (long?)SelectedReservationResourceType.ID,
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
                    ClassTypeIds = selectedClassTypeIds
                },
                (x) =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var res = JsonConvert.DeserializeObject<UpdateClassRuleSettingResModel>(x.Content);
                            // A status other than 1 shows the server message and leaves the dialog
                            // open for correction; status 1 shows the message and closes the view.
                            if (res.Status != 1)
                            {
                                AlertManager.ShowAlert(res.Message, duration: 2000);
                                return;
                            }

                            AlertManager.ShowAlert(res.Message, duration: 2000);
                            _view.Close();
                        }));
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // A non-OK HTTP status shows only a generic message, and the dialog
                            // stays open.
                            MessageBox.Show("Something went wrong");
                        }));
                    }
                });
        }

        public void OnCancel()
        {
            _view.Close();
        }

        public void OnImportsSatisfied()
        {
        }
    }
}
