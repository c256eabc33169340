/*
 * Creates and edits shotgun bookings on the tee sheet and shows them as scheduler appointments.
 * InitiateShotGunBooking fills the dialog fields: it resets the ids, reads start and end times
 * from the front, back or middle selected slot, derives a player count and sets the default hole
 * mode. ShotGunBookingHandler then validates those fields and builds a request with one main slot,
 * plus a turn slot for 18 holes when turn times are blocked. The request goes to BookShotGunSlots
 * or EditShotGunSlots. A successful create merges the returned record into the cached bookings for
 * the date through AddUpdateTeeShotGunBooking, which then refreshes counts, appointments and
 * filters.
 */
using ResponseStatus = RestSharp.ResponseStatus;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels
{
    public partial class ReserveTeeViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Opens the shotgun dialog in create mode. holeGroup 1, 2 or 3 takes times and resource
        /// from SelectedSlot, SelectedSlotBack or SelectedSlotMiddle; any other value keeps
        /// whatever start and end times were already set.
        /// </summary>
        public void InitiateShotGunBooking(int holeGroup)
        {
            ExecuteWithPinIfRequired(() =>
            {
                // Clearing the remembered booking stops the handler's two-slot check from reusing
                // a turn slot id left over from an earlier booking.
                teeShotGunBooking = null;
                GetTeeSheetResourcesList();
                // A null setting counts as false. Otherwise the setting's text form goes through
                // Convert.ToBoolean(string), which accepts only "True" or "False" text,
                // case-insensitive, and throws FormatException for anything else.
                if (ApplicationData.Instance.Settings.CanCreateBookingsInPast == null)
                {
                    this.CanCreateBookingsInPast = false;
                }
                else
                {
                    this.CanCreateBookingsInPast = Convert.ToBoolean(ApplicationData.Instance.Settings.CanCreateBookingsInPast.ToString());
                }
                // Only whole past dates are rejected here. A start time earlier today is rejected
                // later, by the handler.
                if (!this.CanCreateBookingsInPast)
                {
                    if (this.SelectedDate < DateTime.Now.Date)
                    {
                        this.HandleResponseMessage("Reserve date should be later than today.");
                        return;
                    }
                }

                // Zero means no existing booking or slot. The handler copies these ids into the
                // request Id, each slot's ShotGunId and the main slot's Id.
                TeeShotGunBookingId = 0;
                TeeShotGunBookingSlotId = 0;
                TeeShotGunBooking1SlotId = 0;
                TeeShotGunBooking2SlotId = 0;
                // Fallback order for the default hole mode: the course-specific setting, then the
                // general one, then "18".
                string courseSelectedHoles = string.Empty;
                if (ApplicationData.Instance.Settings.DefaultHolesSelectionForCourse != null)
                {
                    courseSelectedHoles = ApplicationData.Instance.Settings.DefaultHolesSelectionForCourse;
                }
                else if (ApplicationData.Instance.Settings.DefaultSelectHoles != null)
                {
                    courseSelectedHoles = ApplicationData.Instance.Settings.DefaultSelectHoles;
                }
                else
                {
                    courseSelectedHoles = "18";
                }

                HoleGroup = holeGroup;
                switch (HoleGroup)
                {
                    case 1:
                        // Only the time of day is kept. The handler rejoins it to SelectedDate
                        // when it builds the request.
                        this.ShotGunSelectedStartTime = ((DateSpan)SelectedSlot).Start.TimeOfDay;
                        this.ShotGunSelectedEndTime = ((DateSpan)SelectedSlot).End.TimeOfDay;
                        // Takes the first resource name that contains the configured front name,
                        // or null if none does.
                        SelectedTeeGroupBookingHole = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        break;
                    case 2:
                        this.ShotGunSelectedStartTime = ((DateSpan)SelectedSlotBack).Start.TimeOfDay;
                        this.ShotGunSelectedEndTime = ((DateSpan)SelectedSlotBack).End.TimeOfDay;
                        SelectedTeeGroupBookingHole = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                        break;
                    case 3:
                        this.ShotGunSelectedStartTime = ((DateSpan)SelectedSlotMiddle).Start.TimeOfDay;
                        this.ShotGunSelectedEndTime = ((DateSpan)SelectedSlotMiddle).End.TimeOfDay;
                        SelectedTeeGroupBookingHole = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                        break;
                    default:
                        break;
                }

                // The number of tee intervals in the window. Example: 08:00 to 09:00 with a
                // 10-minute interval gives 3,600,000 / 600,000 = 6. With MaxNumber 4 that makes 24
                // golfers. Convert.ToInt32 rounds to the nearest even number, so 2.5 intervals
                // becomes 2. An empty window with a zero interval gives NaN, and a non-empty one
                // gives infinity; Convert.ToInt32 throws OverflowException for both.
                double teeGroupCount = (ShotGunSelectedEndTime - ShotGunSelectedStartTime).TotalMilliseconds / new TimeSpan(0, TeeTimeInterval.Interval.Value, 0).TotalMilliseconds;
                int playersPerSlotCount = ApplicationData.Instance.TeeSheetSettings.MaxNumber;
                NumberOfShotGunGolflers = Convert.ToInt32(teeGroupCount) * playersPerSlotCount;
                ShotGunTeeSheetDisplayName = string.Empty;

                // The kick-off defaults to the start time, so it passes the handler's range check,
                // unless the start is midnight, because TimeSpan.Zero is rejected there.
                SelectedShotGunKickOffTime = ShotGunSelectedStartTime;

                // The matching checkbox command is run as well as the flag being set. A value
                // other than "18" or "9" leaves both hole flags as they were.
                if (courseSelectedHoles == "18")
                {
                    Is18hole = true;
                    this.IsShotGun18holeCheckedCommand.Execute(18);
                }
                else if (courseSelectedHoles == "9")
                {
                    Is9hole = true;
                    this.IsShotGun9holeCheckedCommand.Execute(9);
                }

                // IsTeeShotGunBookingPopupForEdit is false, so submitting this dialog goes to
                // BookShotGunSlots rather than EditShotGunSlots.
                IsShotGunBookingDialogOpen = true;
                this.IsTeeShotGunBookingPopupForEdit = false;
            });
        }

        /// <summary>
        /// Checks run in a fixed order. On the first failure the method shows a message and returns
        /// with the dialog still open, because IsShotGunBookingDialogOpen is cleared only after
        /// every check before it has passed.
        /// </summary>
        private void ShotGunBookingHandler(object prm)
        {
            // OnShotGunTextChanged is called when the per-slot maximum is exceeded. Validation
            // carries on either way.
            if (Convert.ToInt32(ApplicationData.Instance.TeeSheetSettings.MaxNumber) < this.NumberOfGolflers)
            {
                OnShotGunTextChanged();
            }
            // Slot times are sent as 24-hour "HH:mm" text; for example, 13:05 on any date becomes
            // "13:05".
            DateTime StartTime = this.SelectedDate.Date.Add(ShotGunSelectedStartTime);
            var timeStart = StartTime.ToString("HH:mm");
            DateTime EndTime = this.SelectedDate.Date.Add(ShotGunSelectedEndTime);
            var timeEnd = EndTime.ToString("HH:mm");

            if (ApplicationData.Instance.Settings.CanCreateBookingsInPast == null)
            {
                this.CanCreateBookingsInPast = false;
            }
            else
            {
                this.CanCreateBookingsInPast = Convert.ToBoolean(ApplicationData.Instance.Settings.CanCreateBookingsInPast.ToString());
            }
            if (!this.CanCreateBookingsInPast)
            {
                // Only a start time earlier today is checked here. Earlier dates are handled by
                // the date check when the dialog opens.
                if (this.SelectedDate == DateTime.Now.Date && this.ShotGunSelectedStartTime < DateTime.Now.TimeOfDay)
                {
                    this.HandleResponseMessage("Start time should be later than now.");
                    return;
                }
            }
            // Equal start and end times are rejected too, not only an end before the start.
            if (this.ShotGunSelectedEndTime <= this.ShotGunSelectedStartTime)
            {
                this.HandleResponseMessage("End time cannot be smaller than start time.");
                return;
            }

            // TimeSpan.Zero is treated as "not chosen", so midnight cannot be a kick-off time.
            // Both ends of the start-end range are allowed.
            if (SelectedShotGunKickOffTime == TimeSpan.Zero)
            {
                this.HandleResponseMessage("Please select a valid Online Display Start Time.");
                return;
            }
            else if (SelectedShotGunKickOffTime < ShotGunSelectedStartTime)
            {
                this.HandleResponseMessage("Online Display Start Time cannot be earlier than the Start Time.");
                return;
            }
            else if (SelectedShotGunKickOffTime > ShotGunSelectedEndTime)
            {
                this.HandleResponseMessage("Online Display Start Time cannot be later than the End Time.");
                return;
            }

            if (this.NumberOfShotGunGolflers <= 0)
            {
                this.HandleResponseMessage("Number of golfler should be more than zero.");
                return;
            }

            // From here on, any early return has to clear IsBusy itself. Otherwise the busy state
            // stays on until a server callback clears it.
            IsShotGunBookingDialogOpen = false;
            IsBusy = true;
            List<TeeShotGunBookingSlot> teeShotGunBookingSlots = new List<TeeShotGunBookingSlot>();
            TeeShotGunBookingSlot teeShotGunBookingSlot = null;
            teeShotGunBookingSlot = new TeeShotGunBookingSlot();
            // The main slot always uses TeeShotGunBooking1SlotId, which is 0 for a new booking.
            teeShotGunBookingSlot.Id = TeeShotGunBooking1SlotId;
            teeShotGunBookingSlot.StartTime = timeStart;
            teeShotGunBookingSlot.EndTime = timeEnd;
            // HoleGroup is set only when the chosen hole is one of the sheet's resources. It is
            // lowercased here and mapped to a resource key further down.
            foreach (var item in this.TeesheetResourcesList)
            {
                if (item == SelectedShotGunBookingHole)
                {
                    teeShotGunBookingSlot.HoleGroup = SelectedShotGunBookingHole.ToLower();
                }
            }

            teeShotGunBookingSlot.ShotGunId = TeeShotGunBookingId;
            teeShotGunBookingSlots.Add(teeShotGunBookingSlot);
            // The turn slot object is always created, but it is added to the request only for 18
            // holes with turn-time blocking on.
            TeeShotGunBookingSlot teeShotGunBooking1 = new TeeShotGunBookingSlot();
            if (Is18hole == true)
            {
                // If Settings or BlockTurnTimes is null, Convert.ToBoolean(object) returns false,
                // so no turn slot is built.
                if (Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes))
                {
                    // Turn times are held as text and parsed with TimeSpan.Parse, which throws
                    // FormatException for text that is not a valid time.
                    DateTime StartTimeTurn = this.SelectedDate.Date.Add(TimeSpan.Parse(ShotGunTurnSelectedStartTime));
                    var turnTimeStart = StartTimeTurn.ToString("HH:mm");

                    DateTime EndTimeTurn = this.SelectedDate.Date.Add(TimeSpan.Parse(ShotGunTurnSelectedEndTime));
                    var turnTimeEnd = EndTimeTurn.ToString("HH:mm");

                    // The dialog is already closed at this point, so the message appears without
                    // it. IsBusy is reset because nothing else would clear it on this path.
                    if (TimeSpan.Parse(ShotGunTurnSelectedEndTime) <= TimeSpan.Parse(ShotGunTurnSelectedStartTime))
                    {
                        IsBusy = false;
                        this.HandleResponseMessage("Turn End time cannot be smaller than Turn start time.");
                        return;
                    }
                    // The turn slot keeps its id only when the remembered booking already has two
                    // slots, that is, an existing turn slot. Otherwise its Id keeps its default
                    // value.
                    if (teeShotGunBooking != null && teeShotGunBooking.TeeShotGunBookingSlots.Count == 2)
                    {
                        teeShotGunBooking1.Id = TeeShotGunBooking2SlotId;
                    }
                    teeShotGunBooking1.ShotGunId = TeeShotGunBookingId;
                    teeShotGunBooking1.StartTime = turnTimeStart;
                    teeShotGunBooking1.EndTime = turnTimeEnd;
                    foreach (var item in this.TeesheetResourcesList)
                    {
                        if (item == SelectedShotGunBookingHole)
                        {
                            // The membership test uses the main hole selection, but the turn slot
                            // takes its hole group from the separate turn selection.
                            teeShotGunBooking1.HoleGroup = SelectedTurnTeeShotGunBookingHoleGroup.ToLower();
                        }
                    }
                    teeShotGunBooking1.ShotGunId = TeeShotGunBookingId;
                    teeShotGunBookingSlots.Add(teeShotGunBooking1);
                }
            }

            long course = ApplicationData.Instance.SelectedCourse.ID;
            long club = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // CurrentPinLockAdminUserId is null when no PIN user is set or when that user's id is
            // not numeric. TerminalId and CurrentUserId are read directly from the current
            // terminal and user.
            TeeShotGunBookingRequestBody shotGunBookingSlots = new TeeShotGunBookingRequestBody()
            {
                Id = TeeShotGunBookingId,
                ClubId = club,
                CourseId = course,
                TeeDate = SelectedDate.ToString("yyyy-MM-dd"),
                Title = ShotGunTeeSheetDisplayName,
                ShotGunKickOffTime = SelectedShotGunKickOffTime,
                Holes = NoOfHolesSelected,
                FoursomesPerHole = NumberOfShotGunGolflers,
                TeeShotGunBookingSlots = teeShotGunBookingSlots,
                CurrentPinLockAdminUserId = ApplicationData.Instance.CurrentPinLockUser != null ? long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out long locAdminUserId) ? locAdminUserId : (long?)null : null,
                TerminalId = (long)ApplicationData.Instance.CurrentTerminal.Id,
                CurrentUserId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id)
            };

            // Changes each slot's HoleGroup from a display value to its resource key, matching the
            // Value case-insensitively and lowercasing the Key. If the matched Key is null, ??
            // keeps the slot's current value.
            foreach (var slot in shotGunBookingSlots.TeeShotGunBookingSlots)
            {
                slot.HoleGroup = ApplicationData.Instance.TeeSheetResource
                                            .Where(x => x.Value.ToLower() == slot.HoleGroup.ToLower())
                                            .FirstOrDefault().Key?.ToLower() ?? slot.HoleGroup;
            }

            // The edit flag, not the booking id, decides whether this is a create or an update
            // request.
            if (IsTeeShotGunBookingPopupForEdit)
            {
                EditShotGunSlots(shotGunBookingSlots);
            }
            else
            {
                BookShotGunSlots(shotGunBookingSlots);
            }
        }

        /// <summary>
        /// Sends a create request. The callback marshals every UI change through the WPF dispatcher
        /// with BeginInvoke.
        /// </summary>
        private void BookShotGunSlots(TeeShotGunBookingRequestBody teeShotGunBookingRequestBody)
        {
            POSDataAccess.AddTeeShotGunBooking(teeShotGunBookingRequestBody, (x) =>
            {
                // The busy indicator is cleared first, so it goes off for every outcome, including
                // unauthorized responses.
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // A 401 logs the user out, and the response is not read any further.
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                // Only a completed transport with HTTP 200 is deserialized. Within that, Status 1
                // means success and any other status shows the server's message. Every other
                // response gets a generic error box.
                if (x.ResponseStatus == ResponseStatus.Completed && x.StatusCode == HttpStatusCode.OK)
                {
                    var response = Newtonsoft.Json.JsonConvert.DeserializeObject<TeeShotGunBookingResponseBody>(x.Content);
                    if (response.Status == 1)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Merges the returned booking into the cache, then clears all three
                            // slot selections so the next booking starts with no selection.
                            AddUpdateTeeShotGunBooking(response.Record);
                            this.SelectedSlot = null;
                            this.SelectedSlotBack = null;
                            this.SelectedSlotMiddle = null;
                            POSApp.Common.AlertManager.ShowAlert("ShotGun booking successfully.");
                        }));
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RadWindow.Alert(response.Message);
                        }));
                    }
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show("Something went wrong");
                    }));
                }
            });

        }

        /// <summary>
        /// Brings the cached bookings for the date in line with a server record. When the cache or
        /// its Record is null, the merge is skipped, but the view refresh below still runs.
        /// </summary>
        private void AddUpdateTeeShotGunBooking(TeeShotGunBookingResponseRecord teeShotGunBookingResponseRecord)
        {
            if (ApplicationData.Instance.TeeBookingsOnDateResponse != null && ApplicationData.Instance.TeeBookingsOnDateResponse.Record != null)
            {
                // The first flag is true when no cached booking has this id. The second is true
                // when no cached booking has both this id and the same hole count. For an existing
                // booking, that means its hole count has changed.
                bool TeeShotGunBookingToBeAdded = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeShotGunBookings.Where(x => x.Id == teeShotGunBookingResponseRecord.TeeShotGunBooking.Id).Count() == 0;
                bool ShotGunBookingToBeAddedWithSlots = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeShotGunBookings.Where(x => x.Id == teeShotGunBookingResponseRecord.TeeShotGunBooking.Id && x.Holes == teeShotGunBookingResponseRecord.TeeShotGunBooking.Holes).Count() == 0;

                // A new booking is appended together with all of its returned slots.
                if (TeeShotGunBookingToBeAdded)
                {
                    ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeShotGunBookings.Add(teeShotGunBookingResponseRecord.TeeShotGunBooking);
                    ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeShotGunBookingSlots.AddRange(teeShotGunBookingResponseRecord.TeeShotGunBookingSlots);
                }
                else
                {
                    // When the hole count changes, slots are reconciled before the replacement.
                    // For an 18-hole slot, a cached slot with the same id under a 9-hole booking
                    // is swapped for it. For any other hole count, the first cached slot of the
                    // same booking with a different id is removed. Example: changing from 18 to 9
                    // holes drops the turn slot that the server no longer returns.
                    if (ShotGunBookingToBeAddedWithSlots)
                    {
                        foreach (var teeShotGunBookingSlot in teeShotGunBookingResponseRecord.TeeShotGunBookingSlots)
                        {
                            if (teeShotGunBookingSlot.TeeShotGunBooking.Holes == 18)
                            {
                                var existingSlot = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeShotGunBookingSlots.Where(x => x.Id == teeShotGunBookingSlot.Id && x.TeeShotGunBooking.Holes == 9).FirstOrDefault();
                                if (existingSlot != null)
                                {
                                    ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeShotGunBookingSlots.Remove(existingSlot);
                                }
                                ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeShotGunBookingSlots.Add(teeShotGunBookingSlot);
                            }
                            else
                            {
                                var existingSlot = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeShotGunBookingSlots.Where(x => x.TeeShotGunBooking.Id == teeShotGunBookingSlot.TeeShotGunBooking.Id).Where(x => x.Id != teeShotGunBookingSlot.Id).FirstOrDefault();
                                ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeShotGunBookingSlots.Remove(existingSlot);
                            }
                        }
                    }
                    // The booking and each slot whose id is already cached are then overwritten in
                    // place. A returned slot with no cached match is not added at this step.
                    ReplaceTeeShotGunBooking(teeShotGunBookingResponseRecord.TeeShotGunBooking);
                    ReplaceTeeShotGunBookingSlot(teeShotGunBookingResponseRecord.TeeShotGunBookingSlots);
                }
            }

            // The status counts, appointments and filtered view are rebuilt on the dispatcher, in
            // that order, from the cache updated above.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ShowTeeBookingStatusCounts();
                this.PrepareAppointments();
                ShowTeeBookingsByFiltering();
            }));
        }

        /// <summary>
        /// Turns front-nine shotgun slots into read-write scheduler appointments on SelectedDate.
        /// Each slot's "HH:mm" text is parsed for its time of day; a string that fails
        /// DateTime.TryParse becomes midnight. TimeSpan.Parse is applied to the same text for the
        /// turn note, and it throws on bad input.
        /// </summary>
        private ObservableCollection<Slot> CreateShotGunBookingSlotsFront(List<TeeShotGunBookingSlot> dataItem)
        {
            TeeBlockSlot appointment;
            DateTime slotStartTime;
            DateTime slotEndDate;
            var appointments = new ObservableCollection<Slot>();
            foreach (var slot in dataItem)
            {
                DateTime.TryParse(slot.StartTime, out slotStartTime);
                DateTime.TryParse(slot.EndTime, out slotEndDate);
                appointment = new TeeBlockSlot(this.SelectedDate.Date.Add(slotStartTime.TimeOfDay), this.SelectedDate.Date.Add(slotEndDate.TimeOfDay));
                appointment.Id = slot.Id;
                appointment.HoleGroup = slot.HoleGroup;
                appointment.Description = slot.TeeShotGunBooking.Title;
                appointment.Type = TeeBlockSlotType.ShotGunBooking;
                appointment.IsReadOnly = false;
                // The appointment is tied to the front resource only when FrontResourceTypes holds
                // a resource with the configured front name. Otherwise the appointment has no
                // resource.
                if (FrontResourceTypes.Where(x => x.Resources.Any(y => y.ResourceName == ApplicationData.Instance.Settings.FrontImplementation)).FirstOrDefault() != null)
                {
                    appointment.Resources.Add(new Resource(ApplicationData.Instance.Settings.FrontImplementation, "FrontCommon"));
                }
                appointment.Type = TeeBlockSlotType.ShotGunBooking;

                // Both visibility values are worked out after the type and resource are set, one
                // from the appointment itself and one from the slot's booking, hole group and
                // times.
                appointment.BlockSlotVisibilityForShotGunBooking = GetBlockSlotVisibility(appointment, TeeBlockSlotType.ShotGunBooking);
                appointment.TurnNoteVisibilityForShotGunSlot = this.GetTurnNoteVisibility(slot.TeeShotGunBooking, slot.HoleGroup, TimeSpan.Parse(slot.StartTime), TimeSpan.Parse(slot.EndTime));

                appointments.Add(appointment);
            }
            return appointments;
        }
        /// <summary>
        /// Does the same as the front version, but for the back resource group: it uses the back
        /// implementation name, BackResourceTypes and the "BackCommon" resource type.
        /// </summary>
        private ObservableCollection<Slot> CreateShotGunBookingSlotsBack(List<TeeShotGunBookingSlot> dataItem)
        {
            TeeBlockSlot appointment;
            DateTime slotStartTime;
            DateTime slotEndDate;
            var appointments = new ObservableCollection<Slot>();
            foreach (var slot in dataItem)
            {
                DateTime.TryParse(slot.StartTime, out slotStartTime);
                DateTime.TryParse(slot.EndTime, out slotEndDate);
                appointment = new TeeBlockSlot(this.SelectedDate.Date.Add(slotStartTime.TimeOfDay), this.SelectedDate.Date.Add(slotEndDate.TimeOfDay));
                appointment.Id = slot.Id;
                appointment.HoleGroup = slot.HoleGroup;
                appointment.Description = slot.TeeShotGunBooking.Title;
                appointment.Type = TeeBlockSlotType.ShotGunBooking;
                appointment.IsReadOnly = false;
                if (BackResourceTypes.Where(x => x.Resources.Any(y => y.ResourceName == ApplicationData.Instance.Settings.BackImplementation)).FirstOrDefault() != null)
                {
                    appointment.Resources.Add(new Resource(ApplicationData.Instance.Settings.BackImplementation, "BackCommon"));
                }
                appointment.BlockSlotVisibilityForShotGunBooking = GetBlockSlotVisibility(appointment, TeeBlockSlotType.ShotGunBooking);
                appointment.TurnNoteVisibilityForShotGunSlot = this.GetTurnNoteVisibility(slot.TeeShotGunBooking, slot.HoleGroup, TimeSpan.Parse(slot.StartTime), TimeSpan.Parse(slot.EndTime));

                appointments.Add(appointment);
            }
            return appointments;
        }
        /// <summary>
        /// Does the same as the front version, but for the middle resource group: it uses the
        /// middle implementation name, MiddleResourceTypes and the "MiddleCommon" resource type.
        /// </summary>
        private ObservableCollection<Slot> CreateShotGunBookingSlotsMiddle(List<TeeShotGunBookingSlot> dataItem)
        {
            TeeBlockSlot appointment;
            DateTime slotStartTime;
            DateTime slotEndDate;
            var appointments = new ObservableCollection<Slot>();
            foreach (var slot in dataItem)
            {
                DateTime.TryParse(slot.StartTime, out slotStartTime);
                DateTime.TryParse(slot.EndTime, out slotEndDate);
                appointment = new TeeBlockSlot(this.SelectedDate.Date.Add(slotStartTime.TimeOfDay), this.SelectedDate.Date.Add(slotEndDate.TimeOfDay));
                appointment.Id = slot.Id;
                appointment.HoleGroup = slot.HoleGroup;
                appointment.Description = slot.TeeShotGunBooking.Title;
                appointment.Type = TeeBlockSlotType.ShotGunBooking;
                appointment.IsReadOnly = false;
                if (MiddleResourceTypes.Where(x => x.Resources.Any(y => y.ResourceName == ApplicationData.Instance.Settings.MiddleImplementation)).FirstOrDefault() != null)
                {
                    appointment.Resources.Add(new Resource(ApplicationData.Instance.Settings.MiddleImplementation, "MiddleCommon"));
                }
                appointment.BlockSlotVisibilityForShotGunBooking = GetBlockSlotVisibility(appointment, TeeBlockSlotType.ShotGunBooking);
                appointment.TurnNoteVisibilityForShotGunSlot = this.GetTurnNoteVisibility(slot.TeeShotGunBooking, slot.HoleGroup, TimeSpan.Parse(slot.StartTime), TimeSpan.Parse(slot.EndTime));

                appointments.Add(appointment);
            }
            return appointments;
        }

        /// <summary>
        /// Overwrites the cached booking with the same id at its existing index, so the list order
        /// does not change. With no match, FirstOrDefault gives null, IndexOf returns -1 and
        /// nothing changes.
        /// </summary>
        private void ReplaceTeeShotGunBooking(TeeShotGunBooking teeShotGunBooking)
        {
            var teeShotGunBookingToRemove = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeShotGunBookings.Where(intededTeeGroupBooking => intededTeeGroupBooking.Id == teeShotGunBooking.Id).FirstOrDefault();
            var indexToInsert = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeShotGunBookings.IndexOf(teeShotGunBookingToRemove);
            if (indexToInsert < 0) return;
            ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeShotGunBookings[indexToInsert] = teeShotGunBooking;
        }

        /// <summary>
        /// Replaces each cached slot that has a matching id at its own index. Slots with no match
        /// are skipped, not appended. Adding new slots is left to the caller.
        /// </summary>
        private void ReplaceTeeShotGunBookingSlot(List<TeeShotGunBookingSlot> teeShotGunBookingSlots)
        {
            foreach (var teeShotGunBookingSlot in teeShotGunBookingSlots)
            {
                var teeShotGunBookingSlotToRemove = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeShotGunBookingSlots.Where(intededGroupBookingSlot => intededGroupBookingSlot.Id == teeShotGunBookingSlot.Id).FirstOrDefault();
                var indexToInsert = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeShotGunBookingSlots.IndexOf(teeShotGunBookingSlotToRemove);
                if (indexToInsert >= 0)
                {
                    ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeShotGunBookingSlots[indexToInsert] = teeShotGunBookingSlot;
                }
            }
        }
    }
}
