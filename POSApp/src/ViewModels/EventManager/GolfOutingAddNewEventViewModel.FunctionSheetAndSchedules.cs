/*
 * Loads a golf outing event's function sheet, tee schedule and venue schedule from the server and
 * turns each response into bindable view-model properties, and lets single schedule rows be
 * edited, cancelled or saved. Each server call goes through POSDataAccess with a callback that
 * follows one pattern: Unauthorized logs the user out, OK deserializes the JSON body inside a
 * Dispatcher.BeginInvoke, and any other status shows a message. A row switches between editing and
 * read-only through IsReadOnlyModeRow. Entering edit takes a snapshot, cancel either restores from
 * that snapshot or removes an unsaved row (Id of zero or less), and a successful save reloads the
 * whole list from the server. OnImportsSatisfied wires event-aggregator subscriptions that refresh
 * customer and venue data from outside this view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using POSApp.Common;
using POSApp.Events;
using System.Linq;
using Microsoft.Practices.Prism;


namespace POSApp.ViewModels.EventManager
{
    public partial class GolfOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, IPartImportsSatisfiedNotification
    {

        /// <summary>
        /// Fetches the event's function sheet and rebuilds the meal, instruction, add-on, course
        /// and customer properties from one response. IsBusy is cleared on every path except Unauthorized.
        /// </summary>
        private void LoadFunctionSheet()
        {
            // Set before the request goes out. The Unauthorized branch returns without clearing
            // it.
            IsBusy = true;
            POSDataAccess.GetFunctionSheetList(new
            {
                EventId = Eventobj.ID
            }, (xx) =>
            {
                // Checked before OK. LogoutonUnAuthorizedAccess runs on the callback's thread, not
                // through the dispatcher.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The collections built below are bound to the UI, so they are created and
                    // changed on the dispatcher thread rather than on the thread that runs the
                    // callback.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Every step below reads through Record.Details, so each nested part
                            // of the response has to be present for the rest of the block to run.
                            FunctionSheetResponseBody response = JsonConvert.DeserializeObject<FunctionSheetResponseBody>(xx.Content);
                            // A new collection is built from the response's meal list, so later
                            // changes to FunctionSheetMeals do not alter the deserialized list.
                            FunctionSheetMeals = new ObservableCollection<MealTypeProducts>(response.Record.Details.Menu.Meals);
                            // Reset to an empty collection on each load. The second loop then
                            // fills it with the products of every meal.
                            FunctionSheetMenus = new ObservableCollection<EventProductsClass>();
                            foreach (MealTypeProducts item in FunctionSheetMeals)
                            {
                                // The comparison is exact and case-sensitive. Every meal whose
                                // type is neither "Lunch" nor "Dinner", including an empty or null
                                // type, falls to the breakfast branch below.
                                if (item.MealType == "Lunch")
                                {
                                    // On the first match the collection is a copy of the meal's
                                    // Products list. Later meals of the same type are appended to it.
                                    if (FunctionSheetLunchCollection == null)
                                    {
                                        FunctionSheetLunchCollection = new ObservableCollection<EventProductsClass>(item.Products);
                                    }
                                    else
                                    {
                                        FunctionSheetLunchCollection.AddRange(item.Products);
                                    }
                                }
                                else if (item.MealType == "Dinner")
                                {
                                    // Same first-copy-then-append rule as the lunch branch, for
                                    // meals typed exactly "Dinner".
                                    if (FunctionSheetDinnerCollection == null)
                                    {
                                        FunctionSheetDinnerCollection = new ObservableCollection<EventProductsClass>(item.Products);
                                    }
                                    else
                                    {
                                        FunctionSheetDinnerCollection.AddRange(item.Products);
                                    }
                                }
                                else
                                {
                                    // Catch-all branch: any other MealType value lands in the
                                    // breakfast collection.
                                    if (FunctionSheetBreakfastCollection == null)
                                    {
                                        FunctionSheetBreakfastCollection = new ObservableCollection<EventProductsClass>(item.Products);
                                    }
                                    else
                                    {
                                        FunctionSheetBreakfastCollection.AddRange(item.Products);
                                    }
                                }
                            }



                            // Second pass over the same meals. It stamps each meal's Total and
                            // flattens all products into one menu list. Example: a meal whose
                            // products have totals 10 and 15 gets Total 25, and both products are
                            // appended to FunctionSheetMenus.
                            foreach (MealTypeProducts item in FunctionSheetMeals)
                            {
                                // A meal with no products sums to 0.
                                item.Total = item.Products.Sum(x => x.Total);
                                if (FunctionSheetMenus == null)
                                {
                                    FunctionSheetMenus = item.Products;
                                }
                                else
                                {
                                    FunctionSheetMenus.AddRange(item.Products);
                                }
                            }

                            // The menu section is shown only when at least one product was
                            // gathered across all meals.
                            if (FunctionSheetMenus != null & FunctionSheetMenus.Count != 0)
                            {
                                MenuVisibility = true;
                            }
                            else
                            {
                                MenuVisibility = false;
                            }

                            // Instructions arrive as a flat list, one department and one
                            // instruction text per entry. The block below regroups them per
                            // department.
                            FunctionSheetInstructionsList = new ObservableCollection<EventInstructions>(
                                response.Record.Details.Instruction.EventInstructions);

                            // When the list is empty, DepartmentToInstructions is not rebuilt and
                            // keeps whatever it held before. Only the visibility flag changes.
                            if (FunctionSheetInstructionsList != null && FunctionSheetInstructionsList.Count != 0)
                            {
                                InstructionVisibility = true;
                                // Rebuilt from scratch, so groups from an earlier load are
                                // dropped.
                                DepartmentToInstructions = new ObservableCollection<DepartmentToInstructions>();
                                // Groups by exact Department value, in order of first appearance.
                                // Example: (Kitchen, "A"), (Bar, "B"), (Kitchen, "C") gives two
                                // groups, Kitchen with A and C, then Bar with B.
                                foreach (var item in FunctionSheetInstructionsList)
                                {
                                    // A department seen for the first time gets a new group seeded
                                    // with this entry's instruction.
                                    if (!DepartmentToInstructions.Any(p => p.Department == item.Department))
                                    {
                                        DepartmentToInstructions dph = new DepartmentToInstructions();
                                        dph.Instructions = new List<Instruction>();
                                        dph.Department = item.Department;

                                        dph.Instructions.Add(new Instruction()
                                        {
                                            Name = item.Instructions
                                        });

                                        DepartmentToInstructions.Add(dph);
                                    }
                                    else
                                    {
                                        // The Any check above guarantees a match here, so the
                                        // instruction is appended to the group created earlier.
                                        var existingDeptToInstruction = DepartmentToInstructions.Where(p => p.Department == item.Department).FirstOrDefault();
                                        existingDeptToInstruction.Instructions.Add(new Instruction()
                                        {
                                            Name = item.Instructions

                                        });
                                    }
                                }
                            }
                            else
                            {
                                InstructionVisibility = false;
                            }

                            // Add-ons are copied into their own collection, and AddOnsVisibility
                            // follows whether any came back.
                            FunctionSheetAddOns = new ObservableCollection<AddOnTypeProducts>(
                                response.Record.Details.AddOn.Products);
                            if (FunctionSheetAddOns != null && FunctionSheetAddOns.Count != 0)
                            {
                                AddOnsVisibility = true;
                            }
                            else
                            {
                                AddOnsVisibility = false;
                            }

                            // Course, banquet profile, event detail and customers are taken
                            // straight from the same response and do not depend on the meal or
                            // instruction steps above.
                            CourseDetails = response.Record.Course;
                            FunctionSheetBanquetProfile = response.Record.Details.EventBanquetProfile;
                            FunctionSheetEventDetail = response.Record.Details;
                            FunctionSheetCustomer = new ObservableCollection<UserModel>(
                                response.Record.Details.Customers);

                            // The first customer in the response, or null when the response lists
                            // none.
                            FunctionSheetSingleCustomer = FunctionSheetCustomer.FirstOrDefault();
                            // Cleared only after every property above is set, so the busy state
                            // covers the whole rebuild.
                            IsBusy = false;
                        }));
                }
                else
                {
                    // Any status other than OK or Unauthorized, including a failed connection,
                    // ends here with a generic message and no property changes.
                    IsBusy = false;
                    MessageBox.Show("Something went wrong");
                }
            });
        }
        private void OnSaveFunctionSheet(object obj)
        {
        }
        private void OnDownloadFunctionSheet()
        {
        }



        #region Event Schedule

        /// <summary>
        /// Called by MEF once this part's imports are composed, so EventAggregator is available
        /// here and not necessarily in the constructor.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // The subscription token is stored in UpdateCustomerSubscribeToken. Each published
            // customer profile replaces CustomerProfileDetails.
            UpdateCustomerSubscribeToken = EventAggregator.GetEvent<UpdateCustomerEvent>().
            Subscribe((customerProfile) =>
            {
                CustomerProfileDetails = customerProfile;
            });
            // Whenever the venue type and venue refresh event is published, LoadVenueAndVenuType
            // is called again. This subscription's token is not kept.
            EventAggregator.GetEvent<VenueTypeAndVenueRefresh>().Subscribe(x => LoadVenueAndVenuType());

        }

        /// <summary>
        /// Reads the tee schedule for the current event and replaces SchedulesList. Unlike
        /// LoadFunctionSheet, it does not touch IsBusy.
        /// </summary>
        private void LoadSchedule()
        {
            POSDataAccess.GetGolfOutingManagerSchedule(Eventobj.ID, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The schedule collection is bound to the UI, so it is built on the dispatcher
                    // thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        GolfLeagueScheduleResponseBody response = JsonConvert.DeserializeObject<GolfLeagueScheduleResponseBody>(xx.Content);
                        // When Status is not 1 or the schedule is null, SchedulesList is left as
                        // it was and no message is shown.
                        if (response.Status == 1 && response.Record.GolfLeagueSchedule != null)
                        {
                            ObservableCollection<GolfLeagueScheduleData> golfOutingSchedules = new ObservableCollection<GolfLeagueScheduleData>();
                            golfOutingSchedules.AddRange(response.Record.GolfLeagueSchedule);
                            foreach (var schedule in golfOutingSchedules)
                            {
                                // Maps the stored HoleGroup key to its display text through
                                // TeeSheetResource. The key is matched case-insensitively and the
                                // value is lowercased. Example: HoleGroup "X" with an entry whose
                                // Key is "x" and Value is "Y" becomes "y". When the matched value
                                // is null, the `??` keeps the original HoleGroup.
                                schedule.HoleGroup = ApplicationData.Instance.TeeSheetResource.Where(x => x.Key.ToLower() ==
                                schedule.HoleGroup.ToLower())
                                    ?.FirstOrDefault().Value?.ToLower() ?? schedule.HoleGroup;

                                // Compared after the mapping step, so it sees the mapped,
                                // lowercased text when a TeeSheetResource entry matched and the
                                // original text when none did.
                                if (schedule.HoleGroup == "ResourceSpecific")
                                    schedule.IsSpecificResources = false;
                            }
                            // A new collection is assigned rather than the old one being refilled,
                            // so anything bound to SchedulesList sees a property change.
                            SchedulesList = golfOutingSchedules;
                        }
                    }));
                }
                else
                {
                    MessageBox.Show(xx.ErrorMessage);
                }
            });
        }

        /// <summary>
        /// Asks the server to regenerate the event's schedule and shows the result in place of the
        /// current list.
        /// </summary>
        private void OnResetEventSchedule()
        {
            IsBusy = true;
            POSDataAccess.ReScheduleGolfOutingEvents(new
            {
                EventId = Eventobj.ID,
            }, (xx) =>
            {
                // Cleared on the callback thread before the status is checked, so it is false on
                // every path, including Unauthorized.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        GolfLeagueScheduleResponseBody response = JsonConvert.DeserializeObject<GolfLeagueScheduleResponseBody>(xx.Content);
                        // As in LoadSchedule, a non-1 Status or a null schedule leaves the list
                        // unchanged and shows no success alert.
                        if (response.Status == 1 && response.Record.GolfLeagueSchedule != null)
                        {
                            ObservableCollection<GolfLeagueScheduleData> golfOutingSchedules = new ObservableCollection<GolfLeagueScheduleData>();
                            golfOutingSchedules.AddRange(response.Record.GolfLeagueSchedule);
                            // Empties the old collection instance before SchedulesList is pointed
                            // at the new one, so any holder of the old reference sees it empty.
                            SchedulesList.Clear();
                            foreach (var schedule in golfOutingSchedules)
                            {
                                // The same key-to-display mapping as LoadSchedule, so a reset list
                                // looks the same as a freshly loaded one.
                                schedule.HoleGroup = ApplicationData.Instance.TeeSheetResource.Where(x => x.Key.ToLower() ==
                                schedule.HoleGroup.ToLower())
                                    ?.FirstOrDefault().Value?.ToLower() ?? schedule.HoleGroup;

                                if (schedule.HoleGroup == "ResourceSpecific")
                                    schedule.IsSpecificResources = false;

                            }
                            SchedulesList = golfOutingSchedules;
                            AlertManager.ShowAlert("Reset Schedule Successfully");
                        }
                    }));
                }
                else
                {
                    // Non-OK responses show the transport error through AlertManager rather than a
                    // MessageBox.
                    AlertManager.ShowAlert(xx.ErrorMessage);
                }
            });
        }

        /// <summary>
        /// Puts a schedule row into edit mode. It must run before OnCancelEventSchedule cancels a
        /// saved row, because cancel restores from the clone made here.
        /// </summary>
        private void OnEditEventSchedule(GolfLeagueScheduleData golfOutingSchedule)
        {
            // Snapshot of the editable fields, taken before HoleGroup is converted below, so
            // cancel brings back the display form the row had.
            golfOutingSchedule.CloneLeagueScheduleType = new GolfLeagueScheduleData
            {
                ID = golfOutingSchedule.ID,
                Date = golfOutingSchedule.Date,
                HoleGroup = golfOutingSchedule.HoleGroup,
                IsActive = golfOutingSchedule.IsActive,
                EventId = golfOutingSchedule.EventId,
                StartTime = golfOutingSchedule.StartTime,
                EndTime = golfOutingSchedule.EndTime
            };

            // Reverse of the load mapping: the displayed text is matched case-insensitively
            // against either Value or Key, and the matching Key, lowercased, becomes HoleGroup so
            // the editor works with keys. The `??` keeps the current text when the match yields a
            // null Key.
            if (golfOutingSchedule.HoleGroup != "ResourceSpecific")
                golfOutingSchedule.HoleGroup = ApplicationData.Instance.TeeSheetResource.Where(x => x.Value.ToLower() == golfOutingSchedule.HoleGroup.ToLower() || x.Key.ToLower() == golfOutingSchedule.HoleGroup.ToLower()).FirstOrDefault().Key?.ToLower() ?? golfOutingSchedule.HoleGroup; ;

            // Turning this off is what switches the row into its editable template.
            golfOutingSchedule.IsReadOnlyModeRow = false;
        }

        private void OnCancelEventSchedule(GolfLeagueScheduleData OutingSchedule)
        {
            // A row with ID of zero or less is treated as never saved, so cancelling removes it
            // from the list instead of restoring it.
            if (OutingSchedule.ID <= 0)
            {
                SchedulesList.Remove(OutingSchedule);
            }
            else
            {
                // Copies back every field captured by OnEditEventSchedule, including HoleGroup in
                // its pre-edit display form.
                OutingSchedule.ID = OutingSchedule.CloneLeagueScheduleType.ID;
                OutingSchedule.Date = OutingSchedule.CloneLeagueScheduleType.Date;
                OutingSchedule.HoleGroup = OutingSchedule.CloneLeagueScheduleType.HoleGroup;
                OutingSchedule.IsActive = OutingSchedule.CloneLeagueScheduleType.IsActive;
                OutingSchedule.EventId = OutingSchedule.CloneLeagueScheduleType.EventId;
                OutingSchedule.StartTime = OutingSchedule.CloneLeagueScheduleType.StartTime;
                OutingSchedule.EndTime = OutingSchedule.CloneLeagueScheduleType.EndTime;
            }

            // Both branches end with the row read-only. For a removed row this only affects the
            // detached object.
            OutingSchedule.IsReadOnlyModeRow = true;
        }

        /// <summary>
        /// Sends one schedule row to the server. The argument is expected to be a
        /// GolfLeagueScheduleData, because its members are read right after the `as` cast.
        /// </summary>
        private void OnSaveEventSchedule(object obj)
        {
            var OutingScheduleobj = obj as GolfLeagueScheduleData;


            // Only these seven fields are sent. HoleGroup goes as it currently stands on the row,
            // which after OnEditEventSchedule is the lowercased key.
            var para = new
            {
                OutingScheduleobj.ID,
                HoleGroup = OutingScheduleobj.HoleGroup,
                IsActive = OutingScheduleobj.IsActive,
                EventId = OutingScheduleobj.EventId,
                Date = OutingScheduleobj.Date,
                StartTime = OutingScheduleobj.StartTime,
                EndTime = OutingScheduleobj.EndTime
            };

            IsBusy = true;
            POSDataAccess.UpdateGolfOutingSchedule(para, (xx) =>
            {
                // Cleared on the callback thread before the status check, so it is false even when
                // the Unauthorized branch logs out.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        GolfLeagueScheduleResponseBody response = JsonConvert.DeserializeObject<GolfLeagueScheduleResponseBody>(xx.Content);
                        // A null response skips the success branch. The else branch then reads
                        // response.Message.
                        if (response != null && response.Status == 1)
                        {
                            AlertManager.ShowAlert("Add Successfully");
                            // The row goes back to read-only only on success. On failure it stays
                            // editable with the user's values.
                            OutingScheduleobj.IsReadOnlyModeRow = true;
                            // Reloads the full schedule from the server, which replaces
                            // SchedulesList with new row objects.
                            LoadSchedule();
                        }
                        else
                        {
                            AlertManager.ShowAlert(response.Message);
                        }
                    }));
                }
                else if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else
                {
                    IsBusy = false;
                    MessageBox.Show("Server Error");
                }
            });
        }

        #endregion

        #region Event Venue Scheduling


        /// <summary>
        /// Saves one venue schedule row after checking it locally: a venue must be picked, all four
        /// date and time parts must be set, and the end must come after the start.
        /// </summary>
        public void OnSaveEventVenueSchedule(object obj)
        {
            // Expected to be an EventVenueScheduleData. The validation below reads its members
            // right after the `as` cast.
            var EventVenueScheduleobj = obj as EventVenueScheduleData;


            if (EventVenueScheduleobj.SelectEventVenue == null)
            {
                AlertManager.ShowAlert("Please Select Event Venue ");
                return;
            }
            // All four parts are required. Any missing one stops the save with an alert before a
            // request is made.
            if (EventVenueScheduleobj.StartDate == null || EventVenueScheduleobj.StartTime == null ||
               EventVenueScheduleobj.EndDate == null || EventVenueScheduleobj.EndTime == null)
            {
                AlertManager.ShowAlert("Please Select StartDateTime and EndDateTime ");
                return;
            }


            // Date and time are joined by formatting the date with ToShortDateString, appending
            // the time's ToString, and parsing the combined text. This relies on the current
            // culture reading back its own short date format.
            var StartDateTime = Convert.ToDateTime(Convert.ToDateTime(EventVenueScheduleobj.StartDate).ToShortDateString()
                + " " + EventVenueScheduleobj.StartTime.ToString());
            var EndDateTime = Convert.ToDateTime(Convert.ToDateTime(EventVenueScheduleobj.EndDate).ToShortDateString()
                + " " + EventVenueScheduleobj.EndTime.ToString());


            // Rejects an end equal to the start as well as one before it, since Compare returns 0
            // for equal values.
            if (DateTime.Compare(StartDateTime, EndDateTime) >= 0)
            {
                AlertManager.ShowAlert("End Date of venue should be after start Date of venue !");
                return;
            }


            // The row's Id is sent as is, so an unsaved row sends its own zero or negative Id.
            // EventTimelineId is null when no timeline is selected, and ClubId comes from the
            // globally selected course.
            var data = new
            {
                EventVenueScheduleobj.Id,
                EventId = Eventobj.ID,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                VenueId = EventVenueScheduleobj.SelectEventVenue.Id,
                StartDateTime = StartDateTime,
                EndDateTime = EndDateTime,
                Notes = EventVenueScheduleobj.Notes,
                EventTimelineId = EventVenueScheduleobj.SelectEventTimeline?.Id,
                SetUpMinutes = EventVenueScheduleobj.SetUpMinutes,
                TearDownMinutes = EventVenueScheduleobj.TearDownMinutes,
            };



            IsBusy = true;
            POSDataAccess.AddVenueCenter(data, (xx) =>
            {
                // Cleared before the status check on the callback thread, as in
                // OnSaveEventSchedule.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        VenueCenterResponseBody response = JsonConvert.DeserializeObject<VenueCenterResponseBody>(xx.Content);
                        // Whether the server reports success or failure, the row is set to
                        // read-only and the list is reloaded below.
                        if (response.Status == 1)
                        {
                            AlertManager.ShowAlert("Success");
                        }
                        else
                        {
                            AlertManager.ShowAlert(response.Message);
                        }
                        EventVenueScheduleobj.IsReadOnlyModeRow = true;
                        // Reloading replaces EventVenueSchedulesList, so the edited row object is
                        // dropped and replaced by whatever the server returns.
                        LoadEventVenueSchedule();
                    }));
                }
                else
                {
                    MessageBox.Show(xx.ErrorMessage);
                }
            });
        }




        /// <summary>
        /// Reads all venue schedules for the current event and rebuilds EventVenueSchedulesList. It
        /// does not touch IsBusy.
        /// </summary>
        private void LoadEventVenueSchedule()
        {
            POSDataAccess.GetEventVenueSchedule(Eventobj.ID, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        EventVenueScheduleResponseBody response = JsonConvert.DeserializeObject<EventVenueScheduleResponseBody>(xx.Content);
                        // A non-1 Status or a null list leaves the current list in place.
                        if (response.Status == 1 && response.Record.EventVenueSchedules != null)
                        {
                            // A fresh collection is assigned first. Each returned schedule is then
                            // passed to AddReadOnlyEventVenueSchedule in server order.
                            EventVenueSchedulesList = new ObservableCollection<EventVenueScheduleData>();
                            response.Record.EventVenueSchedules.ToList().ForEach(AddReadOnlyEventVenueSchedule);
                        }
                    }));
                }
                else
                {
                    MessageBox.Show(xx.ErrorMessage);
                }

            });
        }


        /// <summary>
        /// Ends editing of a venue schedule row. Rows never saved are removed, and saved rows take
        /// back their values from EventVenueScheduleDataBackup.
        /// </summary>
        public void OnCancelEventVenueSchedule(EventVenueScheduleData eventVenueScheduleData)
        {

            // An Id of zero or less marks a row that has not been saved, so it is removed instead
            // of restored.
            if (eventVenueScheduleData.Id <= 0)
            {
                EventVenueSchedulesList.Remove(eventVenueScheduleData);
            }
            else
            {

                // Restoring a saved row reads EventVenueScheduleDataBackup, so that backup must
                // already be set on the row.
                eventVenueScheduleData.Id = eventVenueScheduleData.EventVenueScheduleDataBackup.Id;
                eventVenueScheduleData.ClubId = eventVenueScheduleData.EventVenueScheduleDataBackup.ClubId;
                eventVenueScheduleData.CustomerId = eventVenueScheduleData.EventVenueScheduleDataBackup.CustomerId;
                eventVenueScheduleData.SelectEventTimeline = eventVenueScheduleData.EventVenueScheduleDataBackup.SelectEventTimeline;
                eventVenueScheduleData.SelectEventVenueType = eventVenueScheduleData.EventVenueScheduleDataBackup.SelectEventVenueType;
                eventVenueScheduleData.SelectEventVenue = eventVenueScheduleData.EventVenueScheduleDataBackup.SelectEventVenue;
                eventVenueScheduleData.Notes = eventVenueScheduleData.EventVenueScheduleDataBackup.Notes;

                // The combined start value and its separate date and time parts are all restored,
                // so the editor's date and time fields agree with StartDateTime again.
                eventVenueScheduleData.StartDateTime = eventVenueScheduleData.EventVenueScheduleDataBackup.StartDateTime;
                eventVenueScheduleData.StartDate = eventVenueScheduleData.EventVenueScheduleDataBackup.StartDate;
                eventVenueScheduleData.StartTime = eventVenueScheduleData.EventVenueScheduleDataBackup.StartTime;

                // The end fields are restored the same way as the start fields.
                eventVenueScheduleData.EndDateTime = eventVenueScheduleData.EventVenueScheduleDataBackup.EndDateTime;
                eventVenueScheduleData.EndDate = eventVenueScheduleData.EventVenueScheduleDataBackup.EndDate;
                eventVenueScheduleData.EndTime = eventVenueScheduleData.EventVenueScheduleDataBackup.EndTime;

                eventVenueScheduleData.SetUpMinutes = eventVenueScheduleData.EventVenueScheduleDataBackup.SetUpMinutes;
                eventVenueScheduleData.TearDownMinutes = eventVenueScheduleData.EventVenueScheduleDataBackup.TearDownMinutes;


                eventVenueScheduleData.EventId = eventVenueScheduleData.EventVenueScheduleDataBackup.EventId;
                eventVenueScheduleData.EventTimelineId = eventVenueScheduleData.EventVenueScheduleDataBackup.EventTimelineId;

                // The raw venue ids and title are restored alongside the selected venue objects
                // above, so both forms match the backup.
                eventVenueScheduleData.VenueId = eventVenueScheduleData.EventVenueScheduleDataBackup.VenueId;
                eventVenueScheduleData.VenueTypeId = eventVenueScheduleData.EventVenueScheduleDataBackup.VenueTypeId;
                eventVenueScheduleData.VenueTitle = eventVenueScheduleData.EventVenueScheduleDataBackup.VenueTitle;
            }
            // Set on both paths. A removed row is already out of the list, so this only affects
            // that detached object.
            eventVenueScheduleData.IsReadOnlyModeRow = true;
        }

        #endregion
    }
}
