/*
 * Backs a dialog that adds or edits a reservation rate override rule for the currently selected
 * course. The constructor copies a passed rule into bound properties, or sets defaults for a new
 * rule. It also starts two asynchronous fetches, one for rack rates and one for class rules, whose
 * results are applied on the UI dispatcher and used to preselect the rule's linked item. A rack
 * rate and a class rule can't both be selected, because setting one clears the other. Save posts a
 * new rule object built from the bound values, and both save and cancel close the view, with
 * IsRateSaved recording which way it closed.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using POSApp.Common;
using POSApp.DialogWindows.Settings;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using Telerik.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared gives every import its own instance, so each dialog gets fresh field state.
    /// </summary>
    [Export(typeof(AddEditReservationRateOverrideRulesViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddEditReservationRateOverrideRulesViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {

        #region Imports
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        #endregion

        #region Properties
        /// <summary>
        /// Kept so that OnSave and OnCancel can close the dialog that owns this view model.
        /// </summary>
        AddEditReservationRateOverrideRulesView AddEditReservationRateOverrideRulesView = null;
        public string Title
        {
            get { return GetPropertyValue<string>("Title"); }
            set { SetPropertyValue(value, "Title"); }
        }

        public ObservableCollection<CartWalkValues> CartWalkList
        {
            get { return GetPropertyValue<ObservableCollection<CartWalkValues>>("CartWalkList"); }
            set { SetPropertyValue(value, "CartWalkList"); }
        }

        /// <summary>
        /// The rule being added or edited. OnEdit reads its field values, and the PopulateList
        /// callbacks read its RackRateId and ClassRuleId to preselect items.
        /// </summary>
        public ReservationRateOverrideRules reservationRateOverrideRules
        {
            get { return GetPropertyValue<ReservationRateOverrideRules>("reservationRateOverrideRules"); }
            set { SetPropertyValue(value, "reservationRateOverrideRules"); }
        }

        private string _ProviderName;
        public string ProviderName
        {
            get { return _ProviderName; }
            set { _ProviderName = value; RaisePropertyChanged("ProviderName"); }
        }

        private string _ProviderIdentifier;
        public string ProviderIdentifier
        {
            get { return _ProviderIdentifier; }
            set { _ProviderIdentifier = value; RaisePropertyChanged("ProviderIdentifier"); }
        }

        private ObservableCollection<ClassType> classRuleList;
        public ObservableCollection<ClassType> ClassRuleList
        {
            get { return classRuleList; }
            set { classRuleList = value; RaisePropertyChanged("ClassRuleList"); }
        }

        private ClassType selectedClassRule;
        public ClassType SelectedClassRule
        {
            get { return selectedClassRule; }
            set
            {
                selectedClassRule = value;
                // Choosing a class rule clears the rack rate. The SelectedRackRate setter then
                // assigns null back here, which skips this branch, so the two setters don't
                // recurse.
                if(SelectedClassRule != null)
                    SelectedRackRate = null;
                RaisePropertyChanged("SelectedClassRule");
            }
        }

        private ObservableCollection<RACKRate> rackRateList;
        /// <summary>
        /// Set to true whenever the constructor receives a rule object, even one with ID zero. It
        /// turns on preselection in the PopulateList callbacks.
        /// </summary>
        private bool IsInEditMode;
        public bool ShouldRefresh;

        public ObservableCollection<RACKRate> RackRateList
        {
            get { return rackRateList; }
            set { rackRateList = value; RaisePropertyChanged("RackRateList"); }
        }

        private RACKRate selectedRackRate;
        private bool isPreventFurtherOverrideFromOtherProviders;
        private bool _IsDistribution;

        public RACKRate SelectedRackRate
        {
            get { return selectedRackRate; }
            set
            {
                selectedRackRate = value;
                // Mirror of the class rule setter: a non-null rack rate clears the class rule, and
                // the null assignment coming back stops the chain.
                if (SelectedRackRate != null)
                    SelectedClassRule = null;                    
                RaisePropertyChanged("SelectedRackRate");
            }
        }

        private DateTime _StartDate;
        public DateTime StartDate
        {
            get { return _StartDate; }
            set { _StartDate = value; RaisePropertyChanged("StartDate"); }
        }

        private DateTime _EndDate;
        public DateTime EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; RaisePropertyChanged("EndDate"); }
        }

        private TimeSpan _StartTime;
        public TimeSpan StartTime
        {
            get { return _StartTime; }
            set { _StartTime = value; RaisePropertyChanged("StartTime"); }
        }

        private TimeSpan _EndTime;
        public TimeSpan EndTime
        {
            get { return _EndTime; }
            set { _EndTime = value; RaisePropertyChanged("EndTime"); }
        }


        private decimal _Rate;
        public decimal Rate
        {
            get { return _Rate; }
            set { _Rate = value; RaisePropertyChanged("Rate"); }
        }

        /// <summary>
        /// True only after a save succeeded; OnCancel sets it to false before closing.
        /// </summary>
        public bool IsRateSaved
        {
            get { return GetPropertyValue<bool>("IsRateSaved"); }
            set { SetPropertyValue(value, "IsRateSaved"); }
        }

        public bool IsPreventFurtherOverrideFromOtherProviders
        {
            get { return isPreventFurtherOverrideFromOtherProviders; }
            set { isPreventFurtherOverrideFromOtherProviders = value; RaisePropertyChanged("IsPreventFurtherOverrideFromOtherProviders"); }
        }

        public bool IsDistribution
        {
            get { return _IsDistribution; }
            set { _IsDistribution = value; RaisePropertyChanged("IsDistribution"); }
        }
        #endregion

        #region Commands
        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        #endregion

        #region Constructor
        [ImportingConstructor]
        public AddEditReservationRateOverrideRulesViewModel(AddEditReservationRateOverrideRulesView addEditReservationRate, ReservationRateOverrideRules reservationRateOverrideRules, IEventAggregator eventAggregator, bool isDistribution = false)
        {
            IsDistribution = isDistribution;
            // The fetches only start here. Their results are applied later through the dispatcher,
            // so the edit-mode check inside them reads IsInEditMode and
            // reservationRateOverrideRules as set further down this constructor.
            PopulateList();
            SaveCommand = new DelegateCommand(OnSave);
            CancelCommand = new DelegateCommand(OnCancel);

            AddEditReservationRateOverrideRulesView = addEditReservationRate;
            EventAggregator = eventAggregator;            

            if(reservationRateOverrideRules != null)
            {
                // An ID above zero gives the Edit title. A passed rule with ID zero or less gets
                // the Add title, but its values are still loaded and preselected the same way.
                if (reservationRateOverrideRules.ID > 0)
                {
                    Title = "Edit Reservation Rate Override Rules";
                    this.reservationRateOverrideRules = reservationRateOverrideRules;
                    OnEdit();
                    IsInEditMode = true;
                }
                else
                {
                    Title = "Add Reservation Rate Override Rules";
                    this.reservationRateOverrideRules = reservationRateOverrideRules;
                    OnEdit();
                    IsInEditMode = true;
                }
            }
            else
            {
                Title = "Add Reservation Rate Override Rules";
                this.reservationRateOverrideRules = new ReservationRateOverrideRules();
                // A new rule starts with both dates set to now. The times and the rate keep their
                // default zero values.
                StartDate = System.DateTime.Now;
                EndDate = System.DateTime.Now;
                IsInEditMode = false;
            }
            
            
        }
        #endregion

        #region Methods
        public void PopulateList()
        {
            // Read once so that both requests use the same course.
            long courseId = ApplicationData.Instance.SelectedCourse.ID;

            POSDataAccess.GetRACKRates(courseId, xx =>
            {
                try
                {
                    // Any status other than OK is dropped without a message, so RackRateList stays
                    // unset and nothing is preselected.
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // Replacing the list and setting the selection are queued on the UI
                        // thread, whichever thread runs this callback.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {

                                RACKRateResponse res = JsonConvert.DeserializeObject<RACKRateResponse>(xx.Content);
                                // The whole collection is replaced, so a single change
                                // notification reaches the bound list.
                                RackRateList = new ObservableCollection<RACKRate>(res.Record.Settings);
                                if (IsInEditMode)
                                {
                                    foreach (RACKRate item in RackRateList)
                                    {
                                        // RackRateId is nullable, and null never equals item.ID,
                                        // so a rule saved with a class rule instead selects
                                        // nothing here. Matching by ID picks the instance from the
                                        // fresh list so the selector can show it.
                                        if (item.ID == reservationRateOverrideRules.RackRateId)
                                        {
                                            SelectedRackRate = item;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Parse and selection errors on the UI thread are reported in a
                                // message box instead of propagating out of the dispatcher action.
                                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            }
                        }));

                    }
                }
                catch (Exception ex)
                {
                    // Catches errors raised before the dispatch is queued, such as reading the
                    // response itself.
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            });

            POSDataAccess.GetClassRules(courseId, xx =>
            {
                try
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {

                                ClassRuleResponse res = JsonConvert.DeserializeObject<ClassRuleResponse>(xx.Content);
                                // Same flow as the rack rate fetch, applied to class rules.
                                ClassRuleList = new ObservableCollection<ClassType>(res.Record.ClassRule);
                                if(IsInEditMode)
                                {
                                    foreach(ClassType item in ClassRuleList)
                                    {
                                        if(item.ID == reservationRateOverrideRules.ClassRuleId)
                                        {
                                            // This clears any rack rate chosen by the other
                                            // callback. For example, a rule holding RackRateId 5
                                            // and ClassRuleId 9 whose rack rates arrive first ends
                                            // with class rule 9 selected and no rack rate, and the
                                            // reverse arrival order gives the reverse result.
                                            SelectedClassRule = item;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            }
                        }));

                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            });
        }

        public void OnSave()
        {            

            // A new object is built from the bound properties, so the held rule isn't modified by
            // saving. Because the selections are exclusive, at most one of RackRateId and
            // ClassRuleId is non-null, and both are null when nothing is chosen.
            ReservationRateOverrideRules rurle = new ReservationRateOverrideRules() {
                ID = reservationRateOverrideRules != null ? reservationRateOverrideRules.ID : 0,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                CourseId = (long)ApplicationData.Instance.SelectedCourse.ID,
                ProviderName = ProviderName,
                ProviderIdentifier = ProviderIdentifier,
                RackRateId = SelectedRackRate == null ? (long?)null : SelectedRackRate.ID,
                ClassRuleId = SelectedClassRule == null ? (long?)null : SelectedClassRule.ID,
                StartDate = StartDate,
                EndDate = EndDate,
                StartTime = StartTime,
                EndTime = EndTime,
                Rate = Rate,
                PreventFurtherOverrideFromOtherProviders = IsPreventFurtherOverrideFromOtherProviders
            };

            // This callback has no try block. A non-OK status shows nothing and leaves the dialog
            // open.
            POSDataAccess.SaveReservationRateOverrideRules(rurle, xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        UpdateClassRuleSettingResModel res = JsonConvert.DeserializeObject<UpdateClassRuleSettingResModel>(xx.Content);

                        // Any Status other than 1 shows the returned message for 2000 ms and
                        // returns, so the dialog stays open for correction and IsRateSaved keeps
                        // its value.
                        if (res.Status != 1)
                        {
                            AlertManager.ShowAlert(res.Message, null, 2000);
                            return;
                        }

                        // Set before Close so that the flag is already true when the view closes.
                        IsRateSaved = true;
                        AlertManager.ShowAlert(res.Message, null, 2000);
                        AddEditReservationRateOverrideRulesView.Close();
                        
                    }));
                }
            });            

        }

        private void OnEdit()
        {
            // Copies every editable field into the bound properties. The rack rate and class rule
            // selections are left for the PopulateList callbacks, which need the fetched lists
            // first.
            ProviderName = reservationRateOverrideRules.ProviderName;
            ProviderIdentifier = reservationRateOverrideRules.ProviderIdentifier;
            StartDate = reservationRateOverrideRules.StartDate;
            EndDate = reservationRateOverrideRules.EndDate;            
            StartTime = reservationRateOverrideRules.StartTime;
            EndTime = reservationRateOverrideRules.EndTime;            
            Rate = reservationRateOverrideRules.Rate;
            // A missing value in the nullable source field is shown as unchecked.
            IsPreventFurtherOverrideFromOtherProviders = reservationRateOverrideRules.PreventFurtherOverrideFromOtherProviders ?? false;
        }

        private void OnCancel()
        {
            // Marks the dialog as closed without saving, even if an earlier save attempt failed.
            IsRateSaved = false;
            AddEditReservationRateOverrideRulesView.Close();
        }
        #endregion

        #region IPartImportsSatisfiedNotification
        /// <summary>
        /// Has no body; setup happens in the importing constructor.
        /// </summary>
        public void OnImportsSatisfied() { }
        #endregion
    }
}
