/*
 * Loads distribution engine settings for one hole count and the selected date from a REST
 * endpoint, and fills the view model's display collections. The method empties every collection,
 * then posts the holes, date and location key. In the callback it stores the unfiltered class
 * rules and rack rates, and builds filtered lists by hole count, weekday and the cart/walk
 * toggles. Schedules and override rates are narrowed to the selected date, and scheduled rates
 * missing from the filtered lists are added back with the schedule's times. LoadChannelDataEvent
 * is raised once everything is filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using RestSharp;
using POSApp.Data.DataModels.Settings;
using POSApp.Views;
using static Telerik.Windows.Controls.CollectionExtensions;

// ========================================================================================================================================
namespace POSApp.ViewModels
{
    // ====================================================================================================================================
    public partial class ReserveTeeViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        // ================================================================================================================================
        public RelayCommand DistributionButtonClick { get { return new RelayCommand(p => DistributionEngineInfo((long)p)); } }

        // ================================================================================================================================
        public void DistributionEngineInfo(long holeCheck) // Populate Distribution Engine Information/Settings for Display
        {
            // IsBusy is cleared only inside the callback, on the early returns for a bad status or
            // an empty record, or after the event is raised.
            IsBusy = true;

            // - Start clean
            DistributionClass.Clear();
            // Clearing first makes a repeated click replace the previous results instead of
            // appending to them; if the request later fails the checks, the lists stay empty.
            DistributionClassRule.Clear();
            DistributionRackRate.Clear();
            DistributionSlots.Clear();
            ChannelClassRuleOverrideRules.Clear();
            ChannelRackRateOverrideRules.Clear();
            NonFilterDistributionClassRule.Clear();
            NonFilterDistributionRackRate.Clear();
            RackRateScheduleDistributionEngineList.Clear();
            ClassRateScheduleDistributionEngineList.Clear();

            // - Hole Checks
            var selectedHoleCheck = holeCheck;

            // Call the Send Rest Method
            SendRestRequest("DistributionEngine/GetIntervalDetailsForChannel", Method.POST, new
            {
                HolesID = selectedHoleCheck,
                StartTime = SelectedDistributionEnginDate.Date,
                LocationKey = App.Location.LocationClientKey
            }, (xx) =>
            {
                // Deserialized response
                var response = Newtonsoft.Json.JsonConvert.DeserializeObject<DistributionEngineResponse>(xx.Content);
                // A status other than 1 or a null record returns without raising
                // LoadChannelDataEvent, leaving the cleared collections empty.
                if (response.Status != 1) { IsBusy = false; return; }
                if (response.Record == null) { IsBusy = false; return; }

                // Populate the Local Model variables
                DistributionTeeBookingData = response.Record.TeeBookingData;

                // local variable to quickly add to DistributionClass
                List<ClassType> newDistributionClasses = response.Record.DistributionClassList.ToList();
                // Classes are shown as returned, with no hole, weekday or cart filtering.
                DistributionClass.AddRange(newDistributionClasses);

                // Apply class rule on Source on the UI side.
                foreach (var item in response.Record.DistributionClassRuleList)
                {
                    // This copy keeps every class rule from the response, whatever its holes,
                    // weekday or cart flag.
                    NonFilterDistributionClassRule.Add(item);
                }

                var response_DistributionClassRuleList = response.Record.DistributionClassRuleList;
                // These Where queries are deferred; the weekday and cart filters below stack onto
                // them, and nothing is evaluated until the AddRange calls.
                var distributionEnginClassRule = response_DistributionClassRuleList.Where(x => x.Holes == selectedHoleCheck);
                foreach (var item in response.Record.DistributionRackRatelist)
                {
                    NonFilterDistributionRackRate.Add(item);
                }
                var distributionEnginRackRate = response.Record.DistributionRackRatelist.ToList().Where(x => x.Holes == selectedHoleCheck);
                // Rack schedules are matched on month and day bounds through
                // DetermineDateBetweenRange, while class rate schedules on the next line use full
                // StartDate and EndDate values, inclusive at both ends.
                var classRuleSchedule = response.Record.RackScheduleList.ToList().Where(a => Models.CommonFunctions.DetermineDateBetweenRange(this.SelectedDistributionEnginDate.Date, a.StartMonth, a.StartDay, a.EndMonth, a.EndDay));
                var classRateSchedule = response.Record.ClassRateScheduleList.ToList().Where(a => a.StartDate <= this.SelectedDistributionEnginDate.Date && a.EndDate >= this.SelectedDistributionEnginDate.Date);
                var dateOfWeekNow = SelectedDistributionEnginDate.DayOfWeek;
                // Narrows all four queries to rows flagged for the selected date's weekday, for
                // example a Tuesday date keeps only rows whose Tuesday flag is true.
                switch (dateOfWeekNow)
                {
                    case DayOfWeek.Sunday:
                        distributionEnginClassRule = distributionEnginClassRule.Where(x => x.Sunday == true);
                        distributionEnginRackRate = distributionEnginRackRate.Where(x => x.Sunday == true);
                        classRateSchedule = classRateSchedule.Where(x => x.Sunday == true);
                        classRuleSchedule = classRuleSchedule.Where(x => x.Sunday);
                        break;
                    case DayOfWeek.Monday:
                        distributionEnginClassRule = distributionEnginClassRule.Where(x => x.Monday == true);
                        distributionEnginRackRate = distributionEnginRackRate.Where(x => x.Monday == true);
                        classRateSchedule = classRateSchedule.Where(x => x.Monday == true);
                        classRuleSchedule = classRuleSchedule.Where(x => x.Monday);
                        break;
                    case DayOfWeek.Tuesday:
                        distributionEnginClassRule = distributionEnginClassRule.Where(x => x.Tuesday == true);
                        distributionEnginRackRate = distributionEnginRackRate.Where(x => x.Tuesday == true);
                        classRateSchedule = classRateSchedule.Where(x => x.Tuesday == true);
                        classRuleSchedule = classRuleSchedule.Where(x => x.Tuesday);
                        break;
                    case DayOfWeek.Wednesday:
                        distributionEnginClassRule = distributionEnginClassRule.Where(x => x.Wednesday == true);
                        distributionEnginRackRate = distributionEnginRackRate.Where(x => x.Wednesday == true);
                        classRateSchedule = classRateSchedule.Where(x => x.Wednesday == true);
                        classRuleSchedule = classRuleSchedule.Where(x => x.Wednesday);
                        break;
                    case DayOfWeek.Thursday:
                        distributionEnginClassRule = distributionEnginClassRule.Where(x => x.Thursday == true);
                        distributionEnginRackRate = distributionEnginRackRate.Where(x => x.Thursday == true);
                        classRateSchedule = classRateSchedule.Where(x => x.Thursday == true);
                        classRuleSchedule = classRuleSchedule.Where(x => x.Thursday);
                        break;
                    case DayOfWeek.Friday:
                        distributionEnginClassRule = distributionEnginClassRule.Where(x => x.Friday == true);
                        distributionEnginRackRate = distributionEnginRackRate.Where(x => x.Friday == true);
                        classRateSchedule = classRateSchedule.Where(x => x.Friday == true);
                        classRuleSchedule = classRuleSchedule.Where(x => x.Friday);
                        break;
                    case DayOfWeek.Saturday:
                        distributionEnginClassRule = distributionEnginClassRule.Where(x => x.Saturday == true);
                        distributionEnginRackRate = distributionEnginRackRate.Where(x => x.Saturday == true);
                        classRateSchedule = classRateSchedule.Where(x => x.Saturday == true);
                        classRuleSchedule = classRuleSchedule.Where(x => x.Saturday);
                        break;
                }
                // ============================================================================================
                #region Filtering Class Rule and Rack rates
                if ((DistributionEnginCartChecked == true && DistributionEnginWalkChecked == false))
                {
                    // With only Cart checked, only IsCart rows remain; when both toggles or
                    // neither are checked, neither branch runs and cart and walk rows both stay.
                    distributionEnginClassRule = distributionEnginClassRule.Where(b => b.IsCart == true);
                    distributionEnginRackRate = distributionEnginRackRate.Where(x => x.IsCart == true);
                }
                else if ((DistributionEnginCartChecked == false && DistributionEnginWalkChecked == true))
                {
                    distributionEnginClassRule = distributionEnginClassRule.Where(b => b.IsCart == false);
                    distributionEnginRackRate = distributionEnginRackRate.Where(x => x.IsCart == false);
                }
                #endregion
                // ============================================================================================
                DistributionClassRule.AddRange(distributionEnginClassRule);
                // The deferred queries are enumerated here, using the toggle and date values
                // current at this moment.
                DistributionRackRate.AddRange(distributionEnginRackRate);
                // Attaches each displayed class rule to its ClassType through ClassTypeID, setting
                // both the object and the name; a rule whose ClassTypeID matches no class keeps
                // its previous values.
                foreach (var classData in DistributionClass)
                {
                    var distributionClassRuleWithClassTypeID = DistributionClassRule.Where(a => a.ClassTypeID == classData.ID).ToList();
                    foreach (var item in distributionClassRuleWithClassTypeID)
                    {
                        item.SelectClassType = classData;
                        item.ClassTypeName = classData.ClassTypeName;
                    }
                }
                // Slots are copied as returned, without hole or date filtering.
                var distributionEnginSlot = response.Record.DistributionSlotList.ToList();
                DistributionSlots.AddRange(distributionEnginSlot);
                // Override rates are split by which ID is set, each within an inclusive date
                // window; a row with both RackRateId and ClassRuleId set lands in both lists.
                var distributionRateRule = response.Record.ReservationOverrideRatesList.ToList().Where(a => a.RackRateId != null && (a.StartDate <= SelectedDistributionEnginDate.Date && a.EndDate >= SelectedDistributionEnginDate.Date)).ToList();
                ChannelRackRateOverrideRules.AddRange(distributionRateRule);
                var distributionRateRuleClass = response.Record.ReservationOverrideRatesList.ToList().Where(a => a.ClassRuleId != null && (a.StartDate <= SelectedDistributionEnginDate.Date && a.EndDate >= SelectedDistributionEnginDate.Date)).ToList();
                ChannelClassRuleOverrideRules.AddRange(distributionRateRuleClass);
                // classRuleSchedule and classRateSchedule are deferred, so these AddRange calls
                // and the loops below each run the filters again.
                RackRateScheduleDistributionEngineList.AddRange(classRuleSchedule);
                ClassRateScheduleDistributionEngineList.AddRange(classRateSchedule);
                // A schedule whose rack rate did not survive filtering brings that rate back from
                // the full response list, matched only on holes and ID, so the weekday and
                // cart/walk filters do not apply to it; e.g. with only Cart checked, a scheduled
                // walk rate ID 12 is dropped at the cart filter but re-added here.
                foreach (var schedule in classRuleSchedule)
                {
                    // Skipping rates already present avoids duplicates and keeps the times of
                    // rates that passed the filters.
                    if (DistributionRackRate.Where(a => a.ID == schedule.RackRateId).Any()) { continue; }
                    var ratePrice = response.Record.DistributionRackRatelist.ToList().FirstOrDefault(a => a.Holes == selectedHoleCheck && a.ID == schedule.RackRateId);
                    if (ratePrice == null) { continue; }
                    // The rate is the deserialized object itself, not a copy, so the schedule's
                    // times also appear on the same instance in NonFilterDistributionRackRate.
                    ratePrice.StartTime = schedule.StartTime;
                    ratePrice.EndTime = schedule.EndTime;
                    DistributionRackRate.Add(ratePrice);
                }

                // Same back-fill for class rules: a class rate schedule whose rule was filtered
                // out re-adds that rule from the full list, matched on holes and ID, with the
                // schedule's start and end times.
                foreach (var schedule in classRateSchedule)
                {
                    // Rules already in DistributionClassRule are left as they are, so no rule
                    // appears twice.
                    if (DistributionClassRule.Where(a => a.ID == schedule.ClassRuleId).Any()) { continue; }
                    var classPrice = response.Record.DistributionClassRuleList.ToList().FirstOrDefault(a => a.Holes == selectedHoleCheck && a.ID == schedule.ClassRuleId);
                    if (classPrice == null) { continue; }
                    // As with rack rates, this writes onto the instance also held in
                    // NonFilterDistributionClassRule.
                    classPrice.StartTime = schedule.StartTime;
                    classPrice.EndTime = schedule.EndTime;
                    DistributionClassRule.Add(classPrice);
                }
                // Raised only after every collection is filled; the null-conditional call means
                // having no subscriber is not an error.
                LoadChannelDataEvent?.Invoke(this, new LoadEventArgs());

                // Cleared last, so any busy indicator covers the whole load.
                IsBusy = false;
            });
        }
    }
}
