/*
 * Drives a dialog that creates or edits one class rate rule for the selected course. The
 * constructor defaults a new rule to today's dates and starts LoadClassTypes, which fills the
 * class type list in the background. OnSave validates the class type, dates and rate, then posts
 * the rule with isGuestRate. On a Status of 1 it sets IsRateSaved and closes the view on the
 * dispatcher.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Backs the add/edit class rate dialog of the class and guest rate screens. Saving sends the
    /// rule with the rate kind of the screen it came from; IsRateSaved tells the caller whether
    /// to reload.
    /// </summary>
    [Export(typeof(ClassRateAddEditViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ClassRateAddEditViewModel : ViewModelBase
    {
        /// <summary>
        /// The dialog closed after a successful save or by CloseViewCommand.
        /// </summary>
        private readonly ClassRateAddEditView view;
        /// <summary>
        /// Fixed at construction and sent with every save.
        /// </summary>
        private readonly bool isGuestRate;

        public IEventAggregator EventAggregator { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand CloseViewCommand { get; set; }

        public ClassRuleInfo RuleInfo
        {
            get { return GetPropertyValue<ClassRuleInfo>(); }
            set { SetPropertyValue(value); }
        }
        public ObservableCollection<ClassType> ClassTypes
        {
            get { return GetPropertyValue<ObservableCollection<ClassType>>(); }
            set { SetPropertyValue(value); }
        }
        public ObservableCollection<MenuItem> GreenFeesMenuItems
        {
            get { return GetPropertyValue<ObservableCollection<MenuItem>>(); }
            set { SetPropertyValue(value); }
        }
        public bool IsNewGreenFee
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
        public bool IsRateSaved
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public ClassRateAddEditViewModel(ClassRateAddEditView view, ClassRuleInfo classRuleInfo, bool isGuestRate, IEventAggregator eventAggregator)
        {
            this.view = view;
            this.isGuestRate = isGuestRate;
            EventAggregator = eventAggregator;
            // A rule being edited is used as is, so the caller's ClassRuleInfo receives the
            // dialog's edits; a new rule starts and ends today.
            RuleInfo = classRuleInfo ?? new ClassRuleInfo { StartDate = DateTime.Today, EndDate = DateTime.Today };
            GreenFeesMenuItems = new ObservableCollection<MenuItem>();
            SaveCommand = new DelegateCommand(OnSave);
            CloseViewCommand = new DelegateCommand(() => this.view.Close());
            // Runs last, so RuleInfo is already set when the list arrives and its class type is
            // matched.
            LoadClassTypes();
        }

        /// <summary>
        /// The active class types the rate can be for. A rule being edited keeps its class type,
        /// taken from the loaded list so the picker shows it.
        /// </summary>
        private void LoadClassTypes()
        {
            POSDataAccess.GetClassTypeSettings(ApplicationData.Instance.SelectedCourse.ID, true, xx =>
            {
                // A failed request or a Status other than 1 leaves ClassTypes as it was, unset on
                // first load, with no alert.
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<ClassTypeResponse>(xx.Content);
                if (response.Status != 1)
                {
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var list = new ObservableCollection<ClassType>(response.Record.Settings.Where(f => !f.IsArchived));
                    // Worked case: a rule whose class type has ID 5 is given the list's ID 5
                    // object; if no active type has ID 5, the rule keeps its own object. The
                    // selection is set before ClassTypes so the list arrives already matching it.
                    RuleInfo.SelectClassType = list.FirstOrDefault(t => t.ID == RuleInfo.SelectClassType?.ID) ?? RuleInfo.SelectClassType;
                    ClassTypes = list;
                }));
            });
        }

        private void OnSave()
        {
            var ruleInfo = RuleInfo;
            // Checks run in order and stop at the first failure; nothing is sent until all pass.
            if (ruleInfo.SelectClassType == null)
            {
                AlertManager.ShowAlert("Class Type is invaild", null, 2000);
                return;
            }
            if (ruleInfo.EndDate < ruleInfo.StartDate)
            {
                AlertManager.ShowAlert("EndDate should be greater than or equal to StartDate", null, 2000);
                return;
            }
            // A missing or negative rate is rejected; zero passes.
            if (ruleInfo.Rate == null || ruleInfo.Rate < 0)
            {
                AlertManager.ShowAlert("Rate is invalid", null, 2000);
                return;
            }
            IsBusy = true;
            // Dates go as yyyy-MM-dd and times as two-digit hours and minutes joined by a colon;
            // the remaining rule fields and isGuestRate are sent as held.
            POSDataAccess.UpdateClassRule(new
            {
                ruleInfo.ID,
                courseId = ApplicationData.Instance.SelectedCourse.ID,
                ClassTypeID = ruleInfo.SelectClassType.ID,
                startDate = ruleInfo.StartDate.ToString("yyyy-MM-dd"),
                EndDate = ruleInfo.EndDate.ToString("yyyy-MM-dd"),
                StartTime = ruleInfo.StartTime.ToString("hh\\:mm"),
                EndTime = ruleInfo.EndTime.ToString("hh\\:mm"),
                ruleInfo.Occupancy,
                ruleInfo.ClassCapacity,
                ruleInfo.Holes,
                ruleInfo.Monday,
                ruleInfo.Tuesday,
                ruleInfo.Wednesday,
                ruleInfo.Thursday,
                ruleInfo.Friday,
                ruleInfo.Saturday,
                ruleInfo.Sunday,
                ruleInfo.IsActive,
                ruleInfo.IsCart,
                ruleInfo.Rate,
                ruleInfo.AvailableOnline,
                ruleInfo.CourseFoodItemId,
                isGuestRate
            }, xx =>
            {
                // IsBusy is cleared for every reply; Unauthorized logs out and any other non-OK
                // status returns silently.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var res = JsonConvert.DeserializeObject<UpdateClassRuleSettingResModel>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The server's message is shown for every parsed reply; only Status 1 sets
                    // IsRateSaved before the view closes, so a caller reading it after the view
                    // closes sees true only on success.
                    AlertManager.ShowAlert(res.Message, null, 2000);
                    if (res.Status == 1)
                    {
                        IsRateSaved = true;
                        view.Close();
                    }
                }));
            });
        }
    }
}
