/*
 * Fetches distribution-engine data for the selected date from a REST endpoint and fills this view
 * model's collections. The request runs asynchronously. Its callback replaces every collection,
 * then moves parsing onto the UI dispatcher. There, class rules, rack rates and both schedule
 * lists are narrowed by hole count, date window, weekday and the cart/walk choice, while full
 * unfiltered copies of class rules and rack rates are kept alongside. IsBusy is set before the
 * request and cleared on the non-OK, bad-status, null-record and success paths.
 * LoadChannelDataEvent is raised only after a complete load.
 */
namespace POSApp.ViewModels
{
    #region NameSpaces

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Telerik.Windows.Controls;
    using Newtonsoft.Json;
    using POSApp.Data.DataModels;
    using POSApp.Data.DataModels.Settings;
    using POSApp.Models;
    using POSApp.Views;
    using RestSharp;

    #endregion

    public partial class ReserveTeeViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Private Methods
        
        /// <summary>
        /// Load distribution engine data for the selected date
        /// </summary>
        private void GetDistributionData()
        {
            // Raised before the request goes out; the callback clears it once the response has
            // been handled.
            IsBusy = true;

            // Only the date part of the selected date is sent, formatted as year-month-day,
            // together with the booking club id.
            var client = new RestClient($"{EngineUrl}POSV2/ReserveTee/GetReserveTeeDistributionData?ClubID={SystemData.BookingClubID}&Date={SelectedDistributionEnginDate.Date.ToString("yyyy-MM-dd")}");
            // A timeout of -1 sets no time limit, so IsBusy can stay set until the server answers.
            client.Timeout = -1;
            var request = new RestRequest(Method.GET);
            request.AddHeader("Authorization", "Bearer " + BaseModel.SystemData.Token);
            request.AddHeader("DEVICEID", POSApp.Models.CommonFunctions.GetDeviceID());
            request.AddHeader("SYSTEMNAME", POSApp.Models.CommonFunctions.GetClubName());
            // The callback may run off the UI thread, which is why all parsing and collection
            // filling is posted to the dispatcher below.
            client.ExecuteAsync(request, xx =>
            {
                // Every collection is replaced with a new empty instance on each response, before
                // the status check, so a failed or rejected call leaves them all empty rather than
                // holding the previous date's data.
                DistributionClass = new ObservableCollection<ClassType>();
                DistributionClassRule = new ObservableCollection<ClassRuleInfo>();
                DistributionSlots = new ObservableCollection<ChannelSlot>();
                DistributionRackRate = new ObservableCollection<RACKRate>();
                ChannelRackRateOverrideRules = new ObservableCollection<ReservationRateOverrideRules>();
                ChannelClassRuleOverrideRules = new ObservableCollection<ReservationRateOverrideRules>();
                RackRateScheduleDistributionEngineList = new ObservableCollection<RackRateSchedule>();
                ClassRateScheduleDistributionEngineList = new ObservableCollection<ClassRateSchedule>();
                NonFilterDistributionClassRule = new ObservableCollection<ClassRuleInfo>();
                NonFilterDistributionRackRate = new ObservableCollection<RACKRate>();
                // Only an HTTP 200 response is parsed; any other status just clears the busy flag.
                if(xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var responseData = JsonConvert.DeserializeObject<DistributionEngineResponse>(xx.Content);

                        // A body status other than 1 is treated as a failure; the collections stay
                        // empty and no load event is raised.
                        if(responseData.Status != 1)
                        {
                            IsBusy = false;
                            return;
                        }

                        if(responseData.Record == null)
                        {
                            IsBusy = false;
                            return;
                        }

                        DistributionTeeBookingData = responseData.Record.TeeBookingData;

                        var classtypes = responseData.Record.DistributionClassList.ToList();
                        DistributionClass.AddRange(classtypes);

                        foreach (var classrule in responseData.Record.DistributionClassRuleList)
                        {
                            // Every class rule is kept here regardless of hole count, date,
                            // weekday or cart filter.
                            NonFilterDistributionClassRule.Add(classrule);
                        }

                        // This query is deferred, so it is only evaluated at the AddRange below.
                        // It keeps rules matching the selected hole count whose start and end
                        // dates include the selected date, with both bounds inclusive.
                        var classrules = responseData.Record.DistributionClassRuleList.Where(a => a.Holes == selectedHoleCheck && a.StartDate <= SelectedDistributionEnginDate.Date && a.EndDate >= SelectedDistributionEnginDate.Date);

                        foreach (var rackrate in responseData.Record.DistributionRackRatelist)
                        {
                            NonFilterDistributionRackRate.Add(rackrate);
                        }

                        // Rack rates are bounded by month and day values rather than full dates,
                        // so the date check is delegated to DetermineDateBetweenRange.
                        var rackrates = responseData.Record.DistributionRackRatelist.ToList().Where(a => a.Holes == selectedHoleCheck && POSApp.Models.CommonFunctions.DetermineDateBetweenRange(SelectedDistributionEnginDate.Date, a.StartMonth, a.StartDay, a.EndMonth, a.EndDay));

                        // Rack-rate schedules use the same month/day range check, but not a hole
                        // filter.
                        var rackrateschedulelist = responseData.Record.RackScheduleList.ToList().Where(a => CommonFunctions.DetermineDateBetweenRange(SelectedDistributionEnginDate.Date, a.StartMonth, a.StartDay, a.EndMonth, a.EndDay));
                        // Class-rate schedules use full inclusive start and end dates, like class
                        // rules.
                        var classrateschedulelist = responseData.Record.ClassRateScheduleList.ToList().Where(a => a.StartDate <= SelectedDistributionEnginDate.Date && a.EndDate >= SelectedDistributionEnginDate.Date);

                        // Narrows all four sequences by the flag for the selected weekday. For
                        // example, a Tuesday date keeps only entries whose Tuesday flag is true.
                        // The default branch is never reached for a valid DayOfWeek value.
                        switch (SelectedDistributionEnginDate.DayOfWeek)
                        {
                            case DayOfWeek.Sunday:
                                classrules = classrules.Where(x => x.Sunday);
                                rackrates = rackrates.Where(x => x.Sunday);
                                classrateschedulelist = classrateschedulelist.Where(x => x.Sunday);
                                rackrateschedulelist = rackrateschedulelist.Where(x => x.Sunday);
                                break;
                            case DayOfWeek.Monday:
                                classrules = classrules.Where(x => x.Monday);
                                rackrates = rackrates.Where(x => x.Monday);
                                classrateschedulelist = classrateschedulelist.Where(x => x.Monday);
                                rackrateschedulelist = rackrateschedulelist.Where(x => x.Monday);
                                break;
                            case DayOfWeek.Tuesday:
                                classrules = classrules.Where(x => x.Tuesday);
                                rackrates = rackrates.Where(x => x.Tuesday);
                                classrateschedulelist = classrateschedulelist.Where(x => x.Tuesday);
                                rackrateschedulelist = rackrateschedulelist.Where(x => x.Tuesday);
                                break;
                            case DayOfWeek.Wednesday:
                                classrules = classrules.Where(x => x.Wednesday);
                                rackrates = rackrates.Where(x => x.Wednesday);
                                classrateschedulelist = classrateschedulelist.Where(x => x.Wednesday);
                                rackrateschedulelist = rackrateschedulelist.Where(x => x.Wednesday);
                                break;
                            case DayOfWeek.Thursday:
                                classrules = classrules.Where(x => x.Thursday);
                                rackrates = rackrates.Where(x => x.Thursday);
                                classrateschedulelist = classrateschedulelist.Where(x => x.Thursday);
                                rackrateschedulelist = rackrateschedulelist.Where(x => x.Thursday);
                                break;
                            case DayOfWeek.Friday:
                                classrules = classrules.Where(x => x.Friday);
                                rackrates = rackrates.Where(x => x.Friday);
                                classrateschedulelist = classrateschedulelist.Where(x => x.Friday);
                                rackrateschedulelist = rackrateschedulelist.Where(x => x.Friday);
                                break;
                            case DayOfWeek.Saturday:
                                classrules = classrules.Where(x => x.Saturday);
                                rackrates = rackrates.Where(x => x.Saturday);
                                classrateschedulelist = classrateschedulelist.Where(x => x.Saturday);
                                rackrateschedulelist = rackrateschedulelist.Where(x => x.Saturday);
                                break;
                            default:
                                break;
                        }

                        // Cart/walk narrowing applies only when exactly one option is checked. If
                        // both or neither are checked, rules and rates of either kind stay.
                        // Schedules are never narrowed by this choice.
                        if (DistributionEnginCartChecked && !DistributionEnginWalkChecked)
                        {
                            classrules = classrules.Where(b => b.IsCart == true);
                            rackrates = rackrates.Where(x => x.IsCart == true);
                        }

                        else if (!DistributionEnginCartChecked && DistributionEnginWalkChecked)
                        {
                            classrules = classrules.Where(b => b.IsCart == false);
                            rackrates = rackrates.Where(x => x.IsCart == false);
                        }

                        // The deferred filters built above are enumerated here, using the
                        // selection values at this point.
                        DistributionClassRule.AddRange(classrules);
                        DistributionRackRate.AddRange(rackrates);

                        // Links each shown rule to its class type by ClassTypeID. A rule whose
                        // ClassTypeID matches no loaded class keeps its existing SelectClassType
                        // and ClassTypeName.
                        foreach(var classData in DistributionClass)
                        {
                            foreach (var i in DistributionClassRule.Where(a => a.ClassTypeID == classData.ID).ToList())
                            {
                                i.SelectClassType = classData;
                                i.ClassTypeName = classData.ClassTypeName;
                            }
                        }

                        var slots = responseData.Record.DistributionSlotList.ToList();
                        // Slots are taken unfiltered.
                        DistributionSlots.AddRange(slots);

                        //overridechannelrackrates
                        var overridechannelrackrate = responseData.Record.ReservationOverrideRatesList.ToList().Where(a => a.RackRateId.HasValue && (a.StartDate <= SelectedDistributionEnginDate.Date && a.EndDate >= SelectedDistributionEnginDate.Date));
                        // Only overrides that carry a rack rate id and whose inclusive date range
                        // covers the selected date are kept. An override that carries both ids
                        // lands in both override lists.
                        ChannelRackRateOverrideRules.AddRange(overridechannelrackrate);

                        //overridechannelclassrules
                        var overridechannelclassrules = responseData.Record.ReservationOverrideRatesList.ToList().Where(a => a.ClassRuleId.HasValue && (a.StartDate <= SelectedDistributionEnginDate.Date && a.EndDate >= SelectedDistributionEnginDate.Date));
                        ChannelClassRuleOverrideRules.AddRange(overridechannelclassrules);

                        // The schedule lists are enumerated here, after the weekday filter.
                        RackRateScheduleDistributionEngineList.AddRange(rackrateschedulelist);
                        ClassRateScheduleDistributionEngineList.AddRange(classrateschedulelist);

                        // A schedule can bring in a rack rate that the filters dropped. It is
                        // looked up in the full list by id and hole count only, ignoring date,
                        // weekday and cart filters. Its times are then overwritten with the
                        // schedule's. For example, if rate 5 was removed by the weekday filter but
                        // a schedule references it, rate 5 is added with that schedule's StartTime
                        // and EndTime. When several schedules reference the same missing rate, the
                        // first one adds it and the rest find it already present and skip.
                        foreach (var schedule in rackrateschedulelist)
                        {
                            if (!DistributionRackRate.Where(a => a.ID == schedule.RackRateId).Any())
                            {
                                var existingrr = responseData.Record.DistributionRackRatelist.ToList().FirstOrDefault(a => a.Holes == selectedHoleCheck && a.ID == schedule.RackRateId);
                                if(existingrr != null)
                                {
                                    existingrr.StartTime = schedule.StartTime;
                                    existingrr.EndTime = schedule.EndTime;
                                    DistributionRackRate.Add(existingrr);
                                }
                            }
                        }

                        // The same back-fill runs for class rules. A rule referenced by a current
                        // class-rate schedule is added with the schedule's times if it is not
                        // already shown.
                        foreach (var schedule in classrateschedulelist)
                        {
                            if (!DistributionClassRule.Where(a => a.ID == schedule.ClassRuleId).Any())
                            {
                                var existingcr = responseData.Record.DistributionClassRuleList.ToList().FirstOrDefault(a => a.Holes == selectedHoleCheck && a.ID == schedule.ClassRuleId);

                                if(existingcr != null)
                                {
                                    existingcr.StartTime = schedule.StartTime;
                                    existingcr.EndTime = schedule.EndTime;
                                    DistributionClassRule.Add(existingcr);
                                }
                            }
                        }

                        // Raised only after every collection is filled, so listeners see the
                        // complete data. The busy flag is cleared afterwards.
                        LoadChannelDataEvent?.Invoke(this, new LoadEventArgs());
                        IsBusy = false;
                    }));
                }
                else
                {
                    // Runs on the dispatcher because IsBusy is likely bound to the UI. The
                    // collections already replaced above stay empty.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => IsBusy = false));
                }
            });
        }

        #endregion
    }
}
