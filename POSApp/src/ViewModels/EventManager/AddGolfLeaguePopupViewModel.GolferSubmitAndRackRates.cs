/*
 * Sizes and clears the fee type rows of the golf league popup, and loads the league's golfer
 * details and rate lists from the server. OnSubmit grows or shrinks GolfleagueFeeTypesList to
 * match TypeOfGolfers. When OnSubmit drops rows, or OnClear blanks one, the row's share is taken
 * off the running GolfLeagueGolfer.TotalLeagueFee and GolfersPerWeek totals.
 * LoadGolfLeagueGolfersDetails replaces GolfLeagueGolfer and the rows with the server's record and
 * matches each row's rack rate and class rule against LeagueRackRates and ClassRules, which
 * GetRackRateClassRateForLeague fills; rows get those selections only if the lists are loaded by
 * then. Server results are applied through the WPF dispatcher.
 */
using POSApp.Data.DataModels.EventManager;
using static POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.ViewModels.EventManager;
using POSApp.ViewModels.Settings;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels.EventManager
{
    public partial class AddGolfLeaguePopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {

        /// <summary>
        /// Checks that TypeOfGolfers is from 1 to 10, then adds or removes rows at the end of the
        /// list until the count matches it; new rows are numbered by SeqNo from 1 upward.
        /// </summary>
        private void OnSubmit()
        {

            // The schedule is loaded first because each new row's TotalDays is the count of active
            // schedules.
            if (SchedulesList == null || !SchedulesList.Any()) {
                LoadSchedule();
            }

            // On a missing or zero count the field is put back to the current row count, or zero
            // if there are no rows, and the list is left as it is.
            if (TypeOfGolfers == null || TypeOfGolfers == 0)
            {
                MessageBox.Show("Please enter 'Number of Fee Types'");
                if (GolfleagueFeeTypesList != null && GolfleagueFeeTypesList.Count > 0)
                {
                    TypeOfGolfers = GolfleagueFeeTypesList.Count;
                }
                else
                {
                    TypeOfGolfers = 0;
                }
                return;
            }

            // For example, entering 12 while 4 rows exist shows the message and sets the count
            // back to 4.
            if ((TypeOfGolfers) > 10)
            {
                MessageBox.Show("Number of Fee Types should not exceed to 10");
                if (GolfleagueFeeTypesList != null && GolfleagueFeeTypesList.Count > 0)
                {
                    TypeOfGolfers = GolfleagueFeeTypesList.Count;
                }
                else
                {
                    TypeOfGolfers = 0;
                }
                return;
            }

            // New rows take their tax percentage from the default tee time tax setting, their tax
            // exemption from the event, and their TotalDays from the active schedules.
            if (GolfleagueFeeTypesList == null || GolfleagueFeeTypesList.Count == 0)
            {
                GolfleagueFeeTypesList = new ObservableCollection<GolfleagueFeeType>();

                if (TypeOfGolfers > 0)
                {
                    for (int i = 1; i <= TypeOfGolfers; i++)
                    {
                        GolfleagueFeeTypesList.Add(new GolfleagueFeeType()
                        {
                            SeqNo = i,
                            Title = null,
                            TotalGolfers = null,
                            PricePerGolfer = null,
                            IncludeCart = false,
                            TotalCarts = null,
                            PricePerCart = null,
                            TaxPercentage = ApplicationData.Instance.Settings.DefaultTeeTimeTax,
                            TotalDays = SchedulesList != null ? SchedulesList.Count(x => x.IsActive) : 0,
                            IsTaxExempt = Eventobj.IsTaxExempt
                        });
                    }
                }
            }
            else if (GolfleagueFeeTypesList.Count > 0)
            {
                if (TypeOfGolfers > GolfleagueFeeTypesList.Count)
                {
                    // Only the missing rows are appended and existing rows keep their values; with
                    // 3 rows and a count of 5, rows with SeqNo 4 and 5 are added.
                    for (int i = GolfleagueFeeTypesList.Count + 1; i <= TypeOfGolfers; i++)
                    {
                        GolfleagueFeeTypesList.Add(new GolfleagueFeeType()
                        {
                            SeqNo = i,
                            Title = null,
                            TotalGolfers = null,
                            PricePerGolfer = null,
                            IncludeCart = false,
                            TotalCarts = null,
                            PricePerCart = null,
                            TaxPercentage = ApplicationData.Instance.Settings.DefaultTeeTimeTax,
                            TotalDays = SchedulesList != null ? SchedulesList.Count(x => x.IsActive) : 0,
                            IsTaxExempt = Eventobj.IsTaxExempt
                        });
                    }
                }

                if (TypeOfGolfers < GolfleagueFeeTypesList.Count)
                {
                    // Using for loop so that we can remove item of list easily
                    decimal? getPricePerGolfer = 0m;
                    decimal? getTotalLeagueFee = 0m;
                    // Walks backwards from the last row down to index TypeOfGolfers, so each
                    // removal at the end leaves the indexes still to visit unchanged; 5 rows and a
                    // count of 2 removes indexes 4, 3 and 2.
                    for (int i = GolfleagueFeeTypesList.Count - 1; i >= TypeOfGolfers; i--)
                    {
                        var itemToDelete = GolfleagueFeeTypesList[i];
                        // The two running values are reset per row, so a row with a null price or
                        // golfer count does not reuse the previous row's figure.
                        getPricePerGolfer = 0m;
                        getTotalLeagueFee = 0m;
                        if (itemToDelete.PricePerGolfer != null)
                        {
                            // Price per golfer for the whole league, e.g. 10 weeks times 1 day a
                            // week times 20 gives 200.
                            getPricePerGolfer = (GolfLeagueGolfer.NumberOfWeeks * GolfLeagueGolfer.DaysPerWeek) * itemToDelete.PricePerGolfer;
                        }
                        if (itemToDelete.TotalGolfers != null)
                        {
                            // With 8 golfers the example gives 1600; if PricePerGolfer was null
                            // this stays 0 because the price stayed 0.
                            getTotalLeagueFee = getPricePerGolfer * (decimal?)(itemToDelete.TotalGolfers);
                        }
                        // A row with no golfer count subtracts 0, so TotalLeagueFee is unchanged
                        // by it.
                        GolfLeagueGolfer.TotalLeagueFee = GolfLeagueGolfer.TotalLeagueFee - getTotalLeagueFee;
                        if (itemToDelete.TotalGolfers is object)
                        {
                            // Takes the row's golfers off the weekly total, which was built as the
                            // sum of the rows' TotalGolfers when the details were loaded.
                            GolfLeagueGolfer.GolfersPerWeek = GolfLeagueGolfer.GolfersPerWeek - (itemToDelete.TotalGolfers);
                        }

                        GolfleagueFeeTypesList.Remove(itemToDelete);
                    }
                }

            }
        }

        /// <summary>
        /// The command parameter is the row itself; the fee is taken from the list row with the
        /// same Id, while the fields that are blanked are those of the parameter object.
        /// </summary>
        private void OnClear(object obj)
        {
            var selectedobj = obj as GolfleagueFeeType;

            // Matching is by Id, so if several rows share an Id only the first one's figures are
            // subtracted.
            var item = GolfleagueFeeTypesList.Where(x => x.Id == selectedobj.Id).FirstOrDefault();
            if (item is object)
            {
                decimal? getPricePerGolfer = default;
                decimal? getTotalLeagueFee = default;
                // A row with a null price or golfer count gives a null product, which is taken
                // as zero.
                getPricePerGolfer = (GolfLeagueGolfer.NumberOfWeeks * GolfLeagueGolfer.DaysPerWeek) * item.PricePerGolfer;

                // Same formula as in OnSubmit, e.g. 200 per golfer times 8 golfers gives 1600 to
                // subtract.
                getTotalLeagueFee = getPricePerGolfer * (decimal?)(item.TotalGolfers);
                GolfLeagueGolfer.TotalLeagueFee = GolfLeagueGolfer.TotalLeagueFee - (getTotalLeagueFee ?? 0m);
            }
            // Runs even when no matching row is found; a null TotalGolfers is taken as zero.
            GolfLeagueGolfer.GolfersPerWeek = GolfLeagueGolfer.GolfersPerWeek - (selectedobj.TotalGolfers ?? 0);

            // Every entered value and both rate selections are blanked; SeqNo, Id, TaxPercentage
            // and TotalDays are left, so the row stays in place and can be filled again.
            selectedobj.Title = null;
            selectedobj.TotalGolfers = null;
            selectedobj.PricePerGolfer = null;
            selectedobj.IncludeCart = false;
            selectedobj.TotalCarts = null;
            selectedobj.PricePerCart = null;
            selectedobj.TaxExempt = false;
            selectedobj.RackRateId = null;
            selectedobj.ClassRuleId = null;
            selectedobj.SelectedRackLeagueRates = null;
            selectedobj.SelectedClassRateItem = null;

        }

        /// <summary>
        /// Starts from an empty GolfLeagueGolfer, which stays in place when the server has no
        /// record for the event.
        /// </summary>
        private void LoadGolfLeagueGolfersDetails()
        {
            GolfLeagueGolfer = new GolferDetailRootObject();
            POSDataAccess.GetGolfLeagueGolfersDetail(Eventobj.ID, (xx) =>
            {
                // A 401 logs the user out and stops; any other status except OK shows a generic
                // message.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Deserializing and updating bound collections and visibility properties
                    // happen on the UI dispatcher, not on the thread that runs the callback.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var rawData = Newtonsoft.Json.JsonConvert.DeserializeObject<GolfLeagueGolfersDetailResponseBody>(xx.Content);

                        // No record means the league has no golfer details yet, so Save is shown
                        // and Edit hidden.
                        if (rawData.Record == null)
                        {
                            this.IsSaveVisible = Visibility.Visible;
                            this.IsEditVisible = Visibility.Collapsed;
                            var result = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                            long statusCode = long.Parse(result.SelectToken("Status").Value<Newtonsoft.Json.Linq.JValue>().ToString());
                            string responseMessage = result.SelectToken("Message").Value<Newtonsoft.Json.Linq.JValue>().ToString();
                        }
                        else
                        {
                            GolfLeagueGolfer = rawData.Record.GolfLeagueGolfersDetail;
                            // The rows become a new collection over the record's fee types and are
                            // renumbered 1 to n in the order the server sent them.
                            GolfleagueFeeTypesList = new ObservableCollection<GolfleagueFeeType>(GolfLeagueGolfer.GolfleagueFeeTypes);
                            int i = 1;
                            foreach (GolfleagueFeeType item in GolfleagueFeeTypesList)
                            {
                                item.SeqNo = i;
                                i++;
                            }
                            // Sum over the nullable golfer counts skips nulls, so rows without a
                            // count add nothing and all null rows give 0.
                            GolfLeagueGolfer.GolfersPerWeek = GolfLeagueGolfer.GolfleagueFeeTypes.Sum(x => x.TotalGolfers);
                            GolfleagueFeeTypesList.ToList().ForEach(s =>
                            {
                                // Only positive ids are looked up; an id with no match, or a rate
                                // list that is not loaded yet, leaves the selection unset.
                                if (s.RackRateId != null)
                                {
                                    if (s.RackRateId > 0)
                                    {
                                        if (LeagueRackRates != null)
                                        {
                                            s.SelectedRackLeagueRates = LeagueRackRates.FirstOrDefault(a => a.ID == s.RackRateId);
                                        }

                                    }

                                }


                                // Class rules are resolved the same way as rack rates, against
                                // ClassRules by ID.
                                if (s.ClassRuleId != null)
                                {
                                    if (s.ClassRuleId > 0)
                                    {
                                        if (ClassRules != null)
                                        {
                                            s.SelectedClassRateItem = ClassRules.FirstOrDefault(a => a.ID == s.ClassRuleId);
                                        }
                                    }
                                }

                            });
                            // Setting the count to the loaded row count means a later OnSubmit
                            // with the same count adds or removes nothing.
                            TypeOfGolfers = GolfleagueFeeTypesList.Count();
                            // With a record loaded the popup switches to edit mode: Edit shown,
                            // Save hidden.
                            this.IsEditVisible = Visibility.Visible;
                            this.IsSaveVisible = Visibility.Collapsed;
                        }
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        /// <summary>
        /// Fetches the league rack rates and class rules for the club of the selected course.
        /// </summary>
        private void GetRackRateClassRateForLeague()
        {

            POSDataAccess.GetRackRateClassRateForLeague(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        var rawData = Newtonsoft.Json.JsonConvert.DeserializeObject<GolfLeagueRateListResponseBody>(xx.Content);

                        if (rawData.Record is object)
                        {
                            // A null RackRates list is skipped in the same way as an empty one.
                            if (rawData.Record.RackRates != null && rawData.Record.RackRates.Count != 0)
                            {
                                var filterdRate = rawData.Record.RackRates.AsEnumerable();
                                // Display names are rewritten in place to add Ride or Walk and the
                                // rate, e.g. a cart rate named Twilight becomes "Twilight - Ride -
                                // $" followed by the rate.
                                filterdRate.ToList().ForEach(item => item.RACKName = item.RACKName + " - " + (item.IsCart ? "Ride" : "Walk") + " - $" + item.Rate.ToString());
                                // Two separate collections hold the same RACKRate objects; when
                                // the server sends none, the lists from an earlier load are kept.
                                this.LeagueRackRates = new ObservableCollection<RACKRate>(); this.LeagueRackRates.AddRange(filterdRate);
                                this.SearchRackLeagueRates = new ObservableCollection<RACKRate>(); this.SearchRackLeagueRates.AddRange(filterdRate);

                            }
                        }

                        if (rawData.Record is object)
                        {
                            if (rawData.Record.ClassRules != null && rawData.Record.ClassRules.Count != 0)
                            {
                                var filterdRate = rawData.Record.ClassRules.AsEnumerable();
                                filterdRate.ToList().ForEach(item =>
                                {
                                    item.ClassTypeName = item.ClassTypeName + " - " + (item.IsCart ? "Ride" : "Walk") + " - $" + item.Rate.ToString();
                                    // Built from the already extended ClassTypeName, with " | "
                                    // and the Title appended only when the Title has visible text.
                                    item.SelectedClassTypeNameOrTitle = !string.IsNullOrWhiteSpace(item.Title) ? item.ClassTypeName + " | " + item.Title : item.ClassTypeName;
                                });

                                // Class rules get a single collection and no search copy, unlike
                                // rack rates.
                                this.ClassRules = new ObservableCollection<ClassRuleInfo>(); this.ClassRules.AddRange(filterdRate);
                            }
                        }

                    }));
                }
                else
                {
                    // Any status other than OK or 401 shows a generic message and leaves both rate
                    // lists as they were.
                    MessageBox.Show("Something went wrong");
                }

            });

        }

    }


}
