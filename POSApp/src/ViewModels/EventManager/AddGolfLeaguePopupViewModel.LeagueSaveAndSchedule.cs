/*
 * Backs the golf league popup's save, edit and schedule actions, moving data between the bound
 * form properties and the POS web service. LoadOnEdit fetches a saved league and fills the title,
 * dates, two customer slots, hole-group selections and weekday checkboxes. OnSaveGolfLeague checks
 * those same properties and sends them back. The schedule handlers work on one row of
 * SchedulesList at a time, in the order edit, then save or cancel. Each row's hole group is
 * switched between the TeeSheetResource display value and its key on the way in and out. Every
 * service callback handles 401 by logging out and applies OK results on the UI dispatcher.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels.CRM;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Customers;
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
        #region Private Properties

        /// <summary>
        /// Refresh Customers
        /// </summary>
        public void refreshCustomers()
        {
            // Copies the current profile into whichever customer slot holds its ID; if both slots
            // hold the same ID, both are refreshed, and the shared FirstName/LastName end up from
            // the second block.
            if (CustomerProfileDetails != null)
            {
                if (CustomerId1 == CustomerProfileDetails.ID)
                {
                    CustomerName1 = CustomerProfileDetails.FirstName + " " + CustomerProfileDetails.LastName;
                    CustomerId1 = Convert.ToInt32(CustomerProfileDetails.ID);
                    FirstName = CustomerProfileDetails.FirstName;
                    LastName = CustomerProfileDetails.LastName;
                    MobileNo1 = CustomerProfileDetails.MobileNo;
                    Email1 = CustomerProfileDetails.Email;
                    // Address is an object flattened by GetFullAddress into the single display
                    // string the form binds to.
                    Address1 = CustomerProfileDetails.Address.GetFullAddress();
                    // The slot number doubles as the customer's sequence, so slot 1 is always
                    // sequence 1 and slot 2 sequence 2, matching how LoadOnEdit assigns slots.
                    Sequence1 = 1;
                }
                if (CustomerId2 == CustomerProfileDetails.ID)
                {
                    CustomerName2 = CustomerProfileDetails.FirstName + " " + CustomerProfileDetails.LastName;
                    CustomerId2 = Convert.ToInt32(CustomerProfileDetails.ID);
                    FirstName = CustomerProfileDetails.FirstName;
                    LastName = CustomerProfileDetails.LastName;
                    MobileNo2 = CustomerProfileDetails.MobileNo;
                    Email2 = CustomerProfileDetails.Email;
                    Address2 = CustomerProfileDetails.Address.GetFullAddress();
                    Sequence2 = 2;
                }
            }
        }

        /// <summary>
        /// Refresh
        /// </summary>
        private void Refresh()
        {
            // Clears the visible form fields back to empty or null. Customer IDs, tax-exempt
            // fields and hole-group selections are left as they are.
            EventTitle = string.Empty;
            EventStartDate = null;
            EventEndDate = null;
            EventStartTime = null;
            EventEndTime = null;
            CustomerName1 = string.Empty;
            Address1 = string.Empty;
            Email1 = string.Empty;
            MobileNo1 = string.Empty;
            CustomerName2 = string.Empty;
            Address2 = string.Empty;
            Email2 = string.Empty;
            MobileNo2 = string.Empty;
            DepositedAmount = null;
            BalanceAmount = null;
            AccountManager = string.Empty;
            // WeeklyOccurrences is cleared alongside the day checkboxes so the comma list and the
            // ticks stay in step.
            WeeklyOccurrences = string.Empty;
            IsCheckedSunday = false;
            IsCheckedMonday = false;
            IsCheckedTuesday = false;
            IsCheckedWednesday = false;
            IsCheckedThursday = false;
            IsCheckedFriday = false;
            IsCheckedSaturday = false;
        }

        private void ViewLoaded(object obj)
        {

        }

        #endregion
        #region Public Property
        private void LoadOnEdit(BanquetEvent eventObj)
        {
            // Starts from an empty day list; the weekday flags are re-ticked from the server's
            // WeeklyOccurrence string further down.
            WeeklyOccurrences = string.Empty;

            IsEditMode = true;
            // The response callback is not assumed to run on the UI thread, so all property
            // updates are done inside the Dispatcher.BeginInvoke below.
            POSDataAccess.GetGolfLeagueDetailById(eventObj.ID, delegate (IRestResponse xx)
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)delegate
                    {
                        GolfLeagueEditResponse golfLeagueEditResponse = JsonConvert.DeserializeObject<GolfLeagueEditResponse>(xx.Content);
                        // GolfEvent starts as an empty object and is replaced only when the
                        // response carries a Record, so the reads below work on the empty object
                        // rather than on null.
                        GolfEvent = new GolfLeagueEditResponse.GolfLeaguEvent();
                        if (golfLeagueEditResponse.Record != null)
                        {
                            GolfEvent = golfLeagueEditResponse.Record.Event;
                        }

                        EditCustomerList = new ObservableCollection<GF_Customer>(GolfEvent.Customers);

                        EditBanquetProfile = GolfEvent.BanquetProfile;
                        EditGolfLeagueProfile = GolfEvent.GolfLeagueProfile;

                        EventTitle = GolfEvent.Title;
                        EventStartDate = GolfEvent.StartDate;
                        EventEndDate = GolfEvent.EndDate;
                        EventStartTime = GolfEvent.StartTime;
                        EventEndTime = GolfEvent.EndTime;
                        TaxExempt = GolfEvent.IsTaxExempt;
                        TaxExemptReason = GolfEvent.TaxExemptReason;

                        if (EditGolfLeagueProfile != null)
                        {
                            IsRotateFrontAndBack = EditGolfLeagueProfile.RotateFrontAndBack;
                            var firstInstanceSelectedRes = EditGolfLeagueProfile.FirstInstanceSelectedCourses;
                            var rotateSelectedRes = EditGolfLeagueProfile.RotatationSelectedCourses;

                            // Two stored formats are handled: when neither JSON selection string
                            // is present, the profile's single FirstWeekHoleGroup/RotateHoleGroup
                            // keys are matched by name alone; otherwise the JSON lists are matched
                            // by hole group and course.
                            if (rotateSelectedRes == null && firstInstanceSelectedRes == null)
                            {

                                var oldgolfLeagueProfile = golfLeagueEditResponse.Record.Event?.GolfLeagueProfile;
                                var firstWeekHoleGroup = EditGolfLeagueProfile.FirstWeekHoleGroup;
                                var rotateHoleGroup = EditGolfLeagueProfile.RotateHoleGroup;
                                foreach (var gshGroup in FirstInstanceResourceList)
                                {
                                    // Key comparison ignores case, so a stored "front" still
                                    // selects a list entry keyed "Front".
                                    if (gshGroup.Key.ToLower() == firstWeekHoleGroup.ToLower())
                                    {
                                        gshGroup.IsSelected = true;
                                    }
                                }
                                if (IsRotateFrontAndBack)
                                {
                                    foreach (var gshGroup in RotateResourceList)
                                    {
                                        if (gshGroup.Key.ToLower() == rotateHoleGroup.ToLower())
                                        {
                                            gshGroup.IsSelected = true;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                List<GolfLeagueSelectedResource> fISR = null, rISR = null;
                                // Each entry is a course ID plus hole group name, the same shape
                                // OnSaveGolfLeague serializes.
                                fISR = JsonConvert.DeserializeObject<List<GolfLeagueSelectedResource>>(firstInstanceSelectedRes);
                                // The rotate list is parsed only when its string is non-empty;
                                // otherwise rISR stays null.
                                if (rotateSelectedRes != null && rotateSelectedRes.Count() > 0)
                                {
                                    rISR = JsonConvert.DeserializeObject<List<GolfLeagueSelectedResource>>(rotateSelectedRes);
                                }
                                foreach (var rs in FirstInstanceResourceList)
                                {
                                    foreach (var fsr in fISR)
                                    {
                                        if (rs.Key.ToLower() == fsr.HoleGroups.ToLower())
                                        {
                                            // CourseId is a string on the list entries and a
                                            // number in the saved JSON, so the number is converted
                                            // before comparing; course 12 matches the list entry
                                            // "12".
                                            if (rs.CourseId == fsr.CourseId.ToString())
                                            {
                                                rs.IsSelected = true;
                                            }
                                        }
                                    }
                                }
                                if (IsRotateFrontAndBack)
                                {
                                    foreach (var rs in RotateResourceList)
                                    {
                                        foreach (var rsr in rISR)
                                        {
                                            if (rs.Key.ToLower() == rsr.HoleGroups.ToLower())
                                            {
                                                if (rs.CourseId == rsr.CourseId.ToString())
                                                {
                                                    rs.IsSelected = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // WeeklyOccurrence is a comma list such as "Monday,Thursday", split
                            // into names that each tick one checkbox.
                            var weeklyOccurrences = EditGolfLeagueProfile.WeeklyOccurrence?.Split(',');

                            if (weeklyOccurrences != null)
                            {
                                foreach (var item in weeklyOccurrences)
                                {
                                    UpdateWeeksAsPerWeeklyOccurrence(item);
                                }
                            }
                        }

                        if (EditBanquetProfile != null)
                        {
                            DepositedAmount = EditBanquetProfile.DepositedAmount;
                            BalanceAmount = EditBanquetProfile.BalanceAmount;
                            AccountManager = EditBanquetProfile.AccountManager;
                        }

                        // Slot 1 takes the first customer with Sequence 1 while the slot is empty;
                        // every other customer goes to slot 2, so with more than two customers the
                        // last one wins slot 2.
                        foreach (var cus in EditCustomerList)
                        {
                            if (EditCustomer1 == null)
                            {
                                // Order in the list does not matter for slot 1: for [sequence 2,
                                // sequence 1], the first pass fills slot 2 and the second fills
                                // slot 1.
                                if (cus.Sequence == 1)
                                {
                                    EditCustomer1 = cus;
                                    CustomerId1 = EditCustomer1.ID;
                                    CustomerName1 = EditCustomer1.Name;
                                    Address1 = EditCustomer1.Address;
                                    Email1 = EditCustomer1.Email;
                                    MobileNo1 = EditCustomer1.MobileNo;
                                    Sequence1 = EditCustomer1.Sequence;
                                    // continue keeps the customer just placed in slot 1 from also
                                    // being written into slot 2.
                                    continue;
                                }
                            }
                            EditCustomer2 = cus;
                            CustomerId2 = EditCustomer2.ID;
                            CustomerName2 = EditCustomer2.Name;
                            Address2 = EditCustomer2.Address;
                            Email2 = EditCustomer2.Email;
                            MobileNo2 = EditCustomer2.MobileNo;
                            Sequence2 = EditCustomer2.Sequence;
                        }


                    });

                }
                else
                {
                    // Any status other than 401 or 200 ends here and the form keeps its current
                    // values.
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        /// <summary>
        /// Save button handler: validates the form, builds the request from the bound properties,
        /// and posts it. IsSaveEnable is turned off first so a second click cannot start another
        /// save while this one runs.
        /// </summary>
        public void OnSaveGolfLeague(object obj)
        {
            IsSaveEnable = false;
            // Customers are collected before validation, so they are built even when a check below
            // stops the save.
            ObservableCollection<GF_Customer> customers = LoadCustomers();
            // Checks run in a fixed order: title, at least one day, a first-week hole group, then
            // a rotate hole group when rotating. The first failure shows its message, re-enables
            // Save and returns.
            if (string.IsNullOrEmpty(EventTitle))
            {
                MessageBox.Show("Please enter name of league");
                IsSaveEnable = true;
                return;
            }
            if (string.IsNullOrEmpty(WeeklyOccurrences))
            {
                MessageBox.Show("Please select at least one day");
                IsSaveEnable = true;
                return;
            }

            List<GolfLeagueSelectedResource> fISR = new List<GolfLeagueSelectedResource>();
            List<GolfLeagueSelectedResource> rISR = new List<GolfLeagueSelectedResource>();
            string rISRs = null;
            if (FirstInstanceResourceList.Any(x => x.IsSelected))
            {
                // Selected entries become course ID and hole group pairs; CourseId is parsed as a
                // long, matching the numeric form LoadOnEdit reads back.
                fISR = FirstInstanceResourceList
                .Where(item => item.IsSelected)
                .Select(item => new GolfLeagueSelectedResource()
                {
                    CourseId = long.Parse(item.CourseId),
                    HoleGroups = item.Key
                })
                .ToList();
            }
            else
            {
                MessageBox.Show("Please Select Hole Group");
                IsSaveEnable = true;
                return;
            }
            // The rotate list is only read and serialized when rotation is on; otherwise rISRs
            // stays null and is sent as null.
            if (IsRotateFrontAndBack)
            {
                if (RotateResourceList.Any(x => x.IsSelected))
                {
                    rISR = RotateResourceList
                    .Where(item => item.IsSelected)
                    .Select(item => new GolfLeagueSelectedResource()
                    {
                        CourseId = long.Parse(item.CourseId),
                        HoleGroups = item.Key
                    })
                    .ToList();

                    if (rISR.Count() > 0)
                    {
                        rISRs = JsonConvert.SerializeObject(rISR);
                    }
                    else
                    {
                        rISRs = null;
                    }
                }
                else
                {
                    MessageBox.Show("Please Select Rotate Hole Group");
                    IsSaveEnable = true;
                    return;
                }
            }
            var selectedFIS = FirstInstanceResourceList.Where(x => x.IsSelected).ToList();
            var selectedRAT = RotateResourceList.Where(x => x.IsSelected).ToList();

            // With rotation on, both selections must cover the same set of courses, compared by
            // course ID only. Course 5 Front with course 5 Back passes; course 5 with course 7
            // fails.
            if (IsRotateFrontAndBack)
            {
                foreach (var item in selectedFIS)
                {
                    if (!selectedRAT.Any(x => x.CourseId == item.CourseId))
                    {
                        MessageBox.Show("Selection Mismatch: Please Check Rotate Selection.");
                        IsSaveEnable = true;
                        return;
                    }
                }

                foreach (var item in selectedRAT)
                {
                    if (!selectedFIS.Any(x => x.CourseId == item.CourseId))
                    {
                        MessageBox.Show("Selection Mismatch: Please Check Rotate Selection.");
                        IsSaveEnable = true;
                        return;
                    }
                }
            }

            // An event ID of 0 marks a new league; once a save succeeds, Eventobj is set and later
            // saves send its ID as an update.
            var data = new AddGolfLeagueEventRequestBody(
                ApplicationData.Instance.SelectedCourse.ID,
                Eventobj != null ? Eventobj.ID : 0,
                EventTitle,
                EventStartDate,
                EventEndDate,
                EventStartTime,
                EventEndTime,
                customers,
                new GolfLeagueData(SelectedWeekHoleGroup, IsRotateFrontAndBack, WeeklyOccurrences, SelectedWeekAllHoleGrouop,
                JsonConvert.SerializeObject(fISR), rISRs),
                new BanquetData(TotalAmount.ToString(), DepositedAmount, BalanceAmount, AccountManager), TaxExempt, TaxExemptReason);

            // IsBusy is cleared as soon as the callback runs, before the status is checked.
            IsBusy = true;
            IsSaveEnable = false;
            POSDataAccess.AddGolfLeagueEvent(data, delegate (IRestResponse xx)
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsSaveEnable = true;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)delegate
                    {

                        // Status and Message are read straight from the raw JSON before the full
                        // body is deserialized; Status 1 means success.
                        var vr = JObject.Parse(xx.Content);
                        var vStatus = long.Parse(vr.SelectToken("Status").Value<JValue>().ToString());
                        var vMessage = vr.SelectToken("Message").Value<JValue>().ToString();
                        if (vStatus == 1)
                        {
                            AlertManager.ShowAlert(vMessage, null, 2000);
                        }
                        else
                        {
                            // Any status other than 1 passes the server's message to
                            // HandleResponseMessage and only re-enables Save.
                            HandleResponseMessage(vMessage);
                        }
                        if (vStatus == 1)
                        {
                            GolfOutingEditResponseBody eventResponse = JsonConvert.DeserializeObject<GolfOutingEditResponseBody>(xx.Content);
                            // The Record check covers only the first-add block; the IsEditMode
                            // block below runs either way.
                            if (eventResponse.Record != null)
                                if (Eventobj == null)
                                {
                                    // On a first save the returned event is kept, made the
                                    // application's current event, and the popup switches to edit
                                    // mode before AfterAdd is raised.
                                    Eventobj = eventResponse.Record.Event;
                                    ApplicationData.Instance.CurrentSelectedEventId = Eventobj.ID;
                                    IsEditMode = true;
                                    AfterAdd?.Invoke(null, null);
                                }
                            // Because IsEditMode was just set, a first save also raises the edit
                            // events. The same content is parsed again as GolfLeagueEditResponse
                            // to hand the event to AfterEdit.
                            if (IsEditMode)
                            {
                                GolfLeagueEditResponse eventResponse1 = JsonConvert.DeserializeObject<GolfLeagueEditResponse>(xx.Content);
                                if (AfterEdit != null)
                                {
                                    AfterEdit(eventResponse1.Record.Event, null);
                                }
                                if (AfterEditOnTeeSheetGolfLeague != null)
                                {
                                    AfterEditOnTeeSheetGolfLeague(null, null);
                                }
                            }
                            IsSaveEnable = true;
                            // Other tabs are enabled only after a successful save, since they need
                            // a saved event.
                            IsOtherTabsEnable = true;
                        }
                        else
                        {
                            IsSaveEnable = true;
                        }


                    });
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                    IsSaveEnable = true;
                }
            });
        }

        /// <summary>
        /// Puts a schedule row into edit mode. It first stores a snapshot of its fields in
        /// CloneLeagueScheduleType, which OnCancelEventSchedule restores from, so this must run
        /// before a cancel on a saved row.
        /// </summary>
        private void OnEditEventSchedule(GolfLeagueScheduleData golfLeagueSchedule)
        {
            golfLeagueSchedule.CloneLeagueScheduleType = new GolfLeagueScheduleData
            {
                ID = golfLeagueSchedule.ID,
                Date = golfLeagueSchedule.Date,
                HoleGroup = golfLeagueSchedule.HoleGroup,
                IsActive = golfLeagueSchedule.IsActive,
                EventId = golfLeagueSchedule.EventId,
                StartTime = golfLeagueSchedule.StartTime,
                EndTime = golfLeagueSchedule.EndTime
            };

            // Rows show the lower-cased display value. For editing, the text is mapped back to its
            // TeeSheetResource key by matching either value or key, ignoring case. If the lookup
            // yields no key, the current text is kept. "ResourceSpecific" is left untouched.
            if (golfLeagueSchedule.HoleGroup != "ResourceSpecific")
            {
                golfLeagueSchedule.HoleGroup = ApplicationData.Instance.TeeSheetResource.Where(x => x.Value.ToLower() == golfLeagueSchedule.HoleGroup.ToLower() || x.Key.ToLower() == golfLeagueSchedule.HoleGroup.ToLower()).FirstOrDefault().Key?.ToLower() ?? golfLeagueSchedule.HoleGroup;
            }
            golfLeagueSchedule.IsReadOnlyModeRow = false;
        }

        /// <summary>
        /// A row with ID 0 or less was never saved, so cancelling removes it; a saved row gets
        /// every field back from the snapshot taken in OnEditEventSchedule.
        /// </summary>
        private void OnCancelEventSchedule(GolfLeagueScheduleData LeagueSchedule)
        {
            if (LeagueSchedule.ID<=0)
            {
                SchedulesList.Remove(LeagueSchedule);
            }
            else
            {
                LeagueSchedule.ID = LeagueSchedule.CloneLeagueScheduleType.ID;
                LeagueSchedule.Date = LeagueSchedule.CloneLeagueScheduleType.Date;
                LeagueSchedule.HoleGroup = LeagueSchedule.CloneLeagueScheduleType.HoleGroup;
                LeagueSchedule.IsActive = LeagueSchedule.CloneLeagueScheduleType.IsActive;
                LeagueSchedule.EventId = LeagueSchedule.CloneLeagueScheduleType.EventId;
                LeagueSchedule.StartTime = LeagueSchedule.CloneLeagueScheduleType.StartTime;
                LeagueSchedule.EndTime = LeagueSchedule.CloneLeagueScheduleType.EndTime;
            }


            // Either way the row returns to read-only display.
            LeagueSchedule.IsReadOnlyModeRow = true;
        }

        /// <summary>
        /// Saves one edited row. A new GolfLeagueScheduleData built from the row's seven fields is
        /// sent, while the original row object is kept to update from the response.
        /// </summary>
        private void OnSaveEventSchedule(Object obj)
        {
            GolfLeagueScheduleData leagueScheduleobj = obj as GolfLeagueScheduleData;
            var leagueScheduleData = new GolfLeagueScheduleData
            (
                leagueScheduleobj.ID,
                leagueScheduleobj.HoleGroup,
                leagueScheduleobj.IsActive,
                leagueScheduleobj.EventId,
                leagueScheduleobj.Date,
                leagueScheduleobj.StartTime,
                leagueScheduleobj.EndTime
            );

            IsBusy = true;
            // Only this row is sent; the rest of SchedulesList is not resent or reloaded.
            POSDataAccess.UpdateGolfLeagueSchedule(leagueScheduleData, delegate (IRestResponse xx)
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)delegate
                    {
                        var vr = JObject.Parse(xx.Content);
                        var vStatus = long.Parse(vr.SelectToken("Status").Value<JValue>().ToString());
                        var vMessage = vr.SelectToken("Message").Value<JValue>().ToString();
                        if (vStatus == 1)
                        {
                            // The row was sent with the hole group key; it shows the lower-cased value again.
                            leagueScheduleobj.HoleGroup = ApplicationData.Instance.TeeSheetResource.Where(x => x.Key.ToLower() == leagueScheduleobj.HoleGroup.ToLower()).FirstOrDefault().Value?.ToLower() ?? leagueScheduleobj.HoleGroup;
                            // On success the hole group shown is the key's display value
                            // lower-cased. If the key is not found, the text stays as sent.
                            AlertManager.ShowAlert(vMessage, null, 2000);
                        }
                        else
                        {
                            HandleResponseMessage(vMessage);
                        }
                        // Once the service answered OK, the row goes back to read-only even when
                        // Status was not 1. On other HTTP failures it stays editable.
                        leagueScheduleobj.IsReadOnlyModeRow = true;
                    });
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });

        }

        /// <summary>
        /// Asks the service to rebuild the league's schedule. Eventobj must already be set, so this
        /// only applies to a saved league.
        /// </summary>
        private void OnResetEventSchedule()
        {
            IsBusy = true;
            // The body is an anonymous object with a single eventId field.
            POSDataAccess.ResetGolfLeagueSchedule(new { eventId = Eventobj.ID }, delegate (IRestResponse xx)
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)delegate
                    {

                        GolfLeagueScheduleResponseBody GolfLeaguecheduleResponse = JsonConvert.DeserializeObject<GolfLeagueScheduleResponseBody>(xx.Content);
                        if (GolfLeaguecheduleResponse.Status == 1)
                        {
                            // The list is replaced only when Status is 1 and a schedule came back;
                            // otherwise the current rows stay.
                            if (GolfLeaguecheduleResponse.Record.GolfLeagueSchedule != null)
                            {
                                ObservableCollection<GolfLeagueScheduleData> CloneLeagueScheduleList = new ObservableCollection<GolfLeagueScheduleData>();
                                CloneLeagueScheduleList.AddRange(GolfLeaguecheduleResponse.Record.GolfLeagueSchedule);
                                SchedulesList.Clear();

                                foreach (GolfLeagueScheduleData schedule in CloneLeagueScheduleList)
                                {
                                    // Incoming hole groups are keys and are mapped to lower-cased
                                    // display values. A key with no match keeps its original text.
                                    schedule.HoleGroup = ApplicationData.Instance.TeeSheetResource.Where(x => x.Key.ToLower() == schedule.HoleGroup.ToLower())?.FirstOrDefault().Value?.ToLower() ?? schedule.HoleGroup;
                                    // Because mapped values are lower-cased, this exact-case check
                                    // only matches a hole group the lookup above left unchanged.
                                    if (schedule.HoleGroup == "ResourceSpecific")
                                    {
                                        schedule.IsSpecificResources = false;
                                    }
                                }

                                // Assigning a new collection to SchedulesList, rather than
                                // refilling the old one, replaces the bound rows in one step.
                                SchedulesList = CloneLeagueScheduleList;
                                AlertManager.ShowAlert("Reset Schedule Successfully", null, 2000);
                            }
                        }

                    });

                }
                else
                {
                    // Non-OK responses show the transport's ErrorMessage for 2000 ms instead of a
                    // message box.
                    AlertManager.ShowAlert(xx.ErrorMessage, null, 2000);
                }
            });
        }
        #endregion

        #region On View Customer Profile First
        /// <summary>
        /// A null CustomerId1 means no customer is attached to slot 1, so no profile can be opened.
        /// </summary>
        public void ViewCustomerProfile(object obj)
        {
            if (CustomerId1 == null)
            {
                MessageBox.Show("Anonymous customer.");
                return;
            }
            // The nullable ID is narrowed to int for the popup, which only opens for IDs above
            // zero.
            OpenCustomerProfilePopup(Convert.ToInt32(CustomerId1.Value));
        }
        #endregion

        #region On View Customer Profile Second
        /// <summary>
        /// Same as ViewCustomerProfile, but for the second customer slot.
        /// </summary>
        public void ViewCustomerProfileSecond(object obj)
        {
            if (CustomerId2 == null)
            {
                MessageBox.Show("Anonymous customer.");
                return;
            }
            OpenCustomerProfilePopupSecond(Convert.ToInt32(CustomerId2.Value));
        }
        #endregion

        #region Open Customer Profile Popup First
        /// <summary>
        /// Opens the customer editor modally over the main window for slot 1. When it closes with a
        /// false result after a successful general save, the edited name, phone, email and address
        /// are copied back into slot 1.
        /// </summary>
        private void OpenCustomerProfilePopup(int customerId)
        {
            if (customerId > 0)
            {
                var popup = new AddCustomerPopUp(Convert.ToInt64(customerId), EventAggregator);
                popup.Owner = Application.Current.MainWindow;
                var result = popup.ShowDialog();
                // ShowDialog returns a nullable bool, and the slot is refreshed on the false
                // result together with IsGeneralSaveSuccess.
                if (!result.Value)
                {
                    if (popup.viewModel.IsGeneralSaveSuccess)
                    {
                        CustomerData customerData = new CustomerData();
                        CustomerName1 = popup.viewModel.Customer.FirstName + " " + popup.viewModel.Customer.LastName;
                        // CustomerId comes from the popup's view model and is cast to int to fit
                        // the slot property.
                        CustomerId1 = (int)(popup.viewModel.CustomerId);
                        FirstName = popup.viewModel.Customer.FirstName;
                        LastName = popup.viewModel.Customer.LastName;
                        MobileNo1 = popup.viewModel.Customer.MobileNo;
                        Email1 = popup.viewModel.Customer.Email;
                        Address1 = popup.viewModel.Address.GetFullAddress().ToString();
                        customerData.GolferID = 0;
                        customerData.CustomerId = (int)(popup.viewModel.CustomerId);
                        customerData.CourseMemberShip = popup.viewModel.CourseMemberShip;
                    }
                }

            }
        }
        #endregion

        #region Open Customer Profile Second
        /// <summary>
        /// Mirror of OpenCustomerProfilePopup that writes the saved details into customer slot 2.
        /// The shared FirstName/LastName are overwritten here too.
        /// </summary>
        private void OpenCustomerProfilePopupSecond(int customerId)
        {
            if (customerId > 0)
            {
                var popup = new AddCustomerPopUp(Convert.ToInt64(customerId), EventAggregator);
                popup.Owner = Application.Current.MainWindow;
                var result = popup.ShowDialog();
                if (!result.Value)
                {
                    if (popup.viewModel.IsGeneralSaveSuccess)
                    {
                        CustomerData customerData = new CustomerData();
                        CustomerId2 = (int)(popup.viewModel.CustomerId);
                        CustomerName2 = popup.viewModel.Customer.FirstName + " " + popup.viewModel.Customer.LastName;
                        FirstName = popup.viewModel.Customer.FirstName;
                        LastName = popup.viewModel.Customer.LastName;
                        MobileNo2 = popup.viewModel.Customer.MobileNo;
                        Email2 = popup.viewModel.Customer.Email;
                        Address2 = popup.viewModel.Address.GetFullAddress().ToString();
                        customerData.GolferID = 0;
                        customerData.CustomerId = (int)(popup.viewModel.CustomerId);
                        customerData.CourseMemberShip = popup.viewModel.CourseMemberShip;
                    }
                }

            }
        }
        #endregion

        #region After update drop payment for add appointment popup
        /// <summary>
        /// Event handler that reprices the selected player in the appointment dialog, and only when
        /// both that dialog's view model and its selected player are present.
        /// </summary>
        private void After_Update(object sender, EventArgs args)
        {
            if (editAppointmentDialogVm != null && editAppointmentDialogVm.SelectedPlayer != null)
            {
                editAppointmentDialogVm.GetCustomerPrice(editAppointmentDialogVm.SelectedPlayer, false, false);
            }
        }
        #endregion
        #region Get Updated Membership Details
        /// <summary>
        /// Requests membership details only for a customer ID above zero, using the selected
        /// course's club ID.
        /// </summary>
        public void GetUpdatedMembershipDetails(int? customerId)
        {
            if (customerId.HasValue && customerId > 0)
            {
                POSDataAccess.GetMembershipDetails(Convert.ToInt64(customerId),  ApplicationData.Instance.SelectedCourse.Club.ClubId, delegate (IRestResponse xx)
                {
                });
            }
        }
        #endregion

        #region RegionSetWeeklyOccurrences
        /// <summary>
        /// Appends a day to the comma list: "" plus Monday gives "Monday", then Friday gives
        /// "Monday,Friday".
        /// </summary>
        private void SetWeeklyOccurrences(string day)
        {
            if (!string.IsNullOrEmpty(WeeklyOccurrences))
            {
                WeeklyOccurrences += "," + day;
            }
            else
            {
                WeeklyOccurrences = day;
            }
        }
        #endregion

        #region RegionResetWeeklyOccurrences
        /// <summary>
        /// Removes every exact match of the day, then rebuilds the comma list from what is left.
        /// For example, "Monday,Friday,Sunday" minus Friday gives "Monday,Sunday".
        /// </summary>
        private void ResetWeeklyOccurrences(string day)
        {
            var listOfDays = WeeklyOccurrences?.Split(',');
            listOfDays = listOfDays.Where(val => val != day).ToArray();

            if (listOfDays != null)
            {
                // The list is rebuilt from empty. Removing the only day leaves an empty string,
                // which OnSaveGolfLeague then rejects with "select at least one day".
                WeeklyOccurrences = string.Empty;
                foreach (var item in listOfDays)
                {
                    if (!string.IsNullOrEmpty(WeeklyOccurrences))
                    {
                        WeeklyOccurrences += "," + item;
                    }
                    else
                    {
                        WeeklyOccurrences = item;
                    }

                }
            }
        }
        #endregion

        #region UpdateWeeksAsPerWeeklyOccurrence
        /// <summary>
        /// Ticks the checkbox for an exact, case-sensitive English day name; any other text is
        /// ignored. It only ever sets flags to true, and clearing them is left to Refresh.
        /// </summary>
        private void UpdateWeeksAsPerWeeklyOccurrence(string day)
        {
            switch (day)
            {
                case "Sunday":
                    IsCheckedSunday = true;
                    break;
                case "Monday":
                    IsCheckedMonday = true;
                    break;
                case "Tuesday":
                    IsCheckedTuesday = true;
                    break;
                case "Wednesday":
                    IsCheckedWednesday = true;
                    break;
                case "Thursday":
                    IsCheckedThursday = true;
                    break;
                case "Friday":
                    IsCheckedFriday = true;
                    break;
                case "Saturday":
                    IsCheckedSaturday = true;
                    break;
            }
        }
        #endregion
    }
}
