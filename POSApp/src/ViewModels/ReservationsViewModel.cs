/*
 * Drives the reservation schedule view. LoadViewData fetches the club's reservation resource
 * types, keeps the types that have resources and turns each resource into one schedule row, then
 * loads the bookings of the selected date. Each load replaces Appointments and SpecialSlots with
 * what the server sent. Every appointment or block is tied to a row by matching its resource id to
 * a title in ReservationResourcesAndTypesCollection, so resources must be loaded before bookings
 * are placed. Cancel, status changes, block saves and deletes, and paste each post to the server
 * and go through AfterChange, which reloads the selected date. Server callbacks queue their UI
 * updates on the application dispatcher.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels
{
    /// <summary>
    /// The activity reservations schedule: the reservation bookings of the course on a schedule with
    /// one resource per reservation resource, with blocks, cancel and copy/cut/paste.
    /// </summary>
    [Export(typeof(ReservationsViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class ReservationsViewModel : ScheduleViewModelBase<ResevationAppt>, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// One of the ReservationBlockType names; the block made by InitiateBlockSlots has this type.
        /// </summary>
        public string blockType = "";

        /// <summary>
        /// The clones stored by ActivitySaveToMemory for PasteActivity; emptied once a cut is
        /// pasted, kept after a copy is pasted.
        /// </summary>
        private List<TeeBookingClone> copiedActivities = new List<TeeBookingClone>();

        private string windowTitile;
        public string WindowTitile
        {
            get { return windowTitile; }
            set { windowTitile = value; RaisePropertyChanged("WindowTitile"); }
        }

        private bool isBlockTeeSlotOpen;
        public bool IsBlockTeeSlotOpen
        {
            get { return isBlockTeeSlotOpen; }
            set { isBlockTeeSlotOpen = value; RaisePropertyChanged("IsBlockTeeSlotOpen"); }
        }

        /// <summary>
        /// The block being made or edited in the block dialog.
        /// </summary>
        private TeeBlockedSlot blockedSlot;
        public TeeBlockedSlot BlockedSlot
        {
            get { return blockedSlot; }
            set { blockedSlot = value; RaisePropertyChanged("BlockedSlot"); }
        }

        /// <summary>
        /// Read by CancelTeeBookingToPOSOrder when it builds the cancel request, so it must be set
        /// before that call.
        /// </summary>
        public bool ShouldSendCancellationEmail { get; set; }

        private Slot selectedSlot;
        public Slot SelectedSlot
        {
            get { return selectedSlot; }
            set { selectedSlot = value; RaisePropertyChanged("SelectedSlot"); }
        }

        /// <summary>
        /// The slot length of the schedule, from the course's tee time interval.
        /// </summary>
        private FixedTickProvider interval;
        public FixedTickProvider Interval
        {
            get { return interval; }
            set { interval = value; RaisePropertyChanged("Interval"); }
        }

        /// <summary>
        /// The blocks and event schedules of the loaded dates.
        /// </summary>
        private ObservableCollection<Slot> specialSlots = new ObservableCollection<Slot>();
        public ObservableCollection<Slot> SpecialSlots
        {
            get { return specialSlots; }
            set { specialSlots = value; RaisePropertyChanged("SpecialSlots"); }
        }

        /// <summary>
        /// Holds only types with at least one resource, as filtered in LoadViewData; ResourceTitle
        /// and InitiateBlockSlots search it to turn resource ids into row titles and back.
        /// </summary>
        private List<ReservationResourcesAndTypes> reservationResourcesAndTypesCollection = new List<ReservationResourcesAndTypes>();
        public List<ReservationResourcesAndTypes> ReservationResourcesAndTypesCollection
        {
            get { return reservationResourcesAndTypesCollection; }
            set { reservationResourcesAndTypesCollection = value; RaisePropertyChanged("ReservationResourcesAndTypesCollection"); }
        }

        /// <summary>
        /// The bookings of the last load, as the server sent them.
        /// </summary>
        public List<TeeBooking> TeeBookings { get; set; } = new List<TeeBooking>();

        /// <summary>
        /// Bound to the save action of the block dialog; runs SaveBlockedSlot.
        /// </summary>
        public System.Windows.Input.ICommand SaveBlockedSlotCommand { get; set; }

        public ReservationsViewModel()
        {
            SaveBlockedSlotCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(SaveBlockedSlot);
        }

        /// <summary>
        /// MEF calls this once the imports are set, so the schedule starts loading as soon as the
        /// part is composed.
        /// </summary>
        public void OnImportsSatisfied()
        {
            LoadViewData();
        }

        /// <summary>
        /// Override of the base date load; reloads only the day of SelectedDate.
        /// </summary>
        protected override void LoadSelectedDate()
        {
            GetReservationTeeBookingData(null, false);
        }

        /// <summary>
        /// Loads the reservation resources of the club, grouped by type, as the schedule's
        /// resources and then the bookings of the selected date.
        /// </summary>
        public void LoadViewData()
        {
            IsBusy = true;
            // Requests the resources by the selected course's club; an answer that IsOkResponse
            // rejects ends the load here, leaving no rows and no bookings.
            POSDataAccess.GetResourcesAndType(ApplicationData.Instance.SelectedCourse.Club.ClubId, x =>
            {
                if (!IsOkResponse(x))
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<ReservationResourcesAndTypeResponse>(x.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ApplicationData.Instance.ReservationResourcesAndTypeResponse = response;
                    // Types with null or empty resource lists are dropped, which keeps every later
                    // SelectMany over ReservationResources free of null lists; a null response or
                    // record gives an empty list.
                    var types = response?.Record?.ReservationResourceTypes?.Where(t => t.ReservationResources != null && t.ReservationResources.Count != 0).ToList() ?? new List<ReservationResourcesAndTypes>();
                    var resources = new ResourceType("Resource");
                    // Each resource becomes a row named by its Title under the single type
                    // "Resource"; appointments and blocks that carry the same title go on that
                    // row. With duplicate titles the lookups elsewhere take the first match.
                    foreach (var resource in types.SelectMany(t => t.ReservationResources))
                    {
                        resources.Resources.Add(new Resource(resource.Title, resources.Name));
                    }
                    ReservationResourcesAndTypesCollection = types;
                    ResourceTypes = new ObservableCollection<ResourceType> { resources };
                    IsViewLoad = true;
                    // The bookings load only after the rows and the lookup collection are set,
                    // because CreateAppointment and CreateBlock place items by looking up titles
                    // there.
                    GetReservationTeeBookingData(null, false);
                }));
            });
        }

        /// <summary>
        /// Loads the bookings of the selected date.
        /// </summary>
        public void GetReservationTeeBookingData(bool? doRefresh, bool isCheckinRequired)
        {
            // Passes a null toDate, so only the day of SelectedDate is requested.
            GetReservationTeeBookingBetweenTwoDates(SelectedDate.Date, null, doRefresh, isCheckinRequired);
        }

        /// <summary>
        /// Loads the bookings and blocks from fromDate to toDate (the one day when toDate is null)
        /// and puts them on the schedule, each on the resource it reserves.
        /// </summary>
        public void GetReservationTeeBookingBetweenTwoDates(DateTime fromDate, DateTime? toDate, bool? doRefresh, bool isCheckinRequired)
        {
            IsBusy = true;
            // Requested for the selected course's ID; fromDate and toDate go to the server as
            // given.
            POSDataAccess.GetReservationTeeBookings(fromDate, toDate, ApplicationData.Instance.SelectedCourse.ID, x =>
            {
                if (!IsOkResponse(x))
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(x.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ApplicationData.Instance.TeeBookingsOnDateResponse = response;
                    var record = response?.Record;
                    // A missing interval leaves the previous Interval in place; a tee time
                    // interval of 10 gives new FixedTickProvider(new DateTimeInterval(10, 0, 0, 0,
                    // 0)).
                    if (record?.TeeTimeInterval?.Interval != null)
                    {
                        Interval = new FixedTickProvider(new DateTimeInterval(record.TeeTimeInterval.Interval.Value, 0, 0, 0, 0));
                    }
                    // Kept so that GetTeeBooking, cancel, status changes and paste can find the
                    // full booking behind an appointment later.
                    TeeBookings = record?.TeeBookings ?? new List<TeeBooking>();
                    var items = new ObservableCollection<ResevationAppt>();
                    foreach (var booking in TeeBookings)
                    {
                        // One appointment per booking slot, so a booking over several slots shows
                        // as several appointments sharing a TeeBookingId; a booking with no slots
                        // shows nothing.
                        foreach (var slot in booking.TeeBookingSlots ?? new List<TeeBookingSlot>())
                        {
                            items.Add(CreateAppointment(booking, slot));
                        }
                    }
                    var blocks = new ObservableCollection<Slot>();
                    foreach (var block in record?.TeeBlockedSlots ?? new List<TeeBlockedSlot>())
                    {
                        blocks.Add(CreateBlock(block));
                    }
                    // Both collections are replaced, not merged, so items from an earlier load
                    // disappear.
                    Appointments = items;
                    SpecialSlots = blocks;
                    IsBusy = false;
                    RaiseLoadComplete();
                }));
            });
        }

        /// <summary>
        /// Builds the appointment for one slot from the booking's day at midnight plus the slot's
        /// time strings: StartTime "07:30" and EndTime "07:40" give 07:30 to 07:40 on the TeeDate's
        /// day. For members and resource, the slot's values take precedence over the booking's.
        /// </summary>
        private ResevationAppt CreateAppointment(TeeBooking booking, TeeBookingSlot slot)
        {
            var date = booking.TeeDate.Date;
            // Uses the slot's own member list when present, otherwise the booking's, otherwise an
            // empty list.
            var members = slot.TeeBookingGroupMember ?? booking.TeeBookingGroupMember ?? new List<TeeBookingGroupMember>();
            // ReservationResourceId becomes text through Convert.ToString, where a null id gives
            // an empty string; TotalAmount is 0 when BookingTotal is null. TimeSpan.Parse throws
            // on a time string it cannot read, which stops the whole load callback.
            var appointment = new ResevationAppt
            {
                ID = slot.ID,
                TeeBookingId = booking.Id,
                Start = date + TimeSpan.Parse(slot.StartTime, CultureInfo.InvariantCulture),
                End = date + TimeSpan.Parse(slot.EndTime, CultureInfo.InvariantCulture),
                AppointmentDate = date,
                HoleGroup = slot.HoleGroup,
                IsVirtual = slot.IsVirtual,
                MemBerList = members,
                Notes = booking.Notes,
                BookingClerkName = booking.BookingClerkName,
                PaymentStatus = booking.PaymentStatus,
                Status = booking.CheckInStatus,
                TeeBookingRepetitionRule = slot.TeeBookingRepetitionRule,
                ReservationResourceId = Convert.ToString(slot.ReservationResourceId ?? booking.ReservationResourceId),
                TotalAmount = Convert.ToDecimal(booking.BookingTotal ?? 0),
                Subject = booking.ReservationResourceName,
                GetAllEvent = EventAggregator,
            };
            // Without a matching resource title the appointment gets no resource and is not tied
            // to any row.
            var resource = ResourceTitle(slot.ReservationResourceId ?? booking.ReservationResourceId);
            if (resource != null)
            {
                appointment.Resources.Add(new Resource(resource, "Resource"));
            }
            return appointment;
        }

        /// <summary>
        /// Places a block the same way CreateAppointment places an appointment, except that the
        /// block's TeeDate is a string parsed with the invariant culture and only its day part is
        /// kept.
        /// </summary>
        private TeeBlockSlot CreateBlock(TeeBlockedSlot block)
        {
            var date = DateTime.Parse(block.TeeDate, CultureInfo.InvariantCulture).Date;
            var slot = new TeeBlockSlot(date + TimeSpan.Parse(block.StartTime, CultureInfo.InvariantCulture), date + TimeSpan.Parse(block.EndTime, CultureInfo.InvariantCulture))
            {
                Id = block.ID,
                EventId = block.EventId,
                HoleGroup = block.HoleGroup,
                Description = block.Description,
                BlockType = block.BlockType,
                IsVirtual = block.IsVirtual,
                ReservationResourceId = block.ReservationResourceId,
                TeeBlockedSlotRepetitionRule = block.TeeBlockedSlotRepetitionRule,
            };
            var resource = ResourceTitle(block.ReservationResourceId);
            if (resource != null)
            {
                slot.Resources.Add(new Resource(resource, "Resource"));
            }
            return slot;
        }

        /// <summary>
        /// Linear search over all resources of all types; a null id, or one not in the collection,
        /// returns null. Until LoadViewData has filled the collection it is empty, so every lookup
        /// returns null.
        /// </summary>
        private string ResourceTitle(long? reservationResourceId)
        {
            return ReservationResourcesAndTypesCollection.SelectMany(t => t.ReservationResources).FirstOrDefault(r => r.ID == reservationResourceId)?.Title;
        }

        /// <summary>
        /// The booking of the last load that has the given slot id, or null.
        /// </summary>
        public TeeBooking GetTeeBooking(int teeBookingSlotId)
        {
            // Matched by slot ID, not booking ID, because appointment IDs are slot IDs (see
            // CreateAppointment). Bookings with null slot lists are skipped, and the first booking
            // holding that slot is returned.
            return TeeBookings.FirstOrDefault(b => b.TeeBookingSlots != null && b.TeeBookingSlots.Any(s => s.ID == teeBookingSlotId));
        }

        /// <summary>
        /// Cancels the booking of the appointment on the server and reloads the schedule.
        /// </summary>
        public void CancelTeeBookingToPOSOrder(ResevationAppt appointment)
        {
            // A null appointment, or one whose slot is not in the last load, cancels nothing.
            var booking = appointment == null ? null : GetTeeBooking(appointment.ID);
            if (booking == null)
            {
                return;
            }
            // Cancels the whole booking, not only the clicked slot; TeeDate is sent as yyyy-MM-dd
            // and the email choice comes from ShouldSendCancellationEmail.
            var body = new MultipleTeeBookingsRequestBody
            {
                TeeBookings = new List<MultipleTeeBookings>
                {
                    new MultipleTeeBookings
                    {
                        ID = booking.Id,
                        CourseId = ApplicationData.Instance.SelectedCourse.ID.ToString(),
                        IsVirtual = booking.IsVirtual,
                        TeeDate = booking.TeeDate.ToString("yyyy-MM-dd"),
                        ShouldSendCancellationEmail = ShouldSendCancellationEmail,
                        PaymentStatus = booking.PaymentStatus,
                    }
                }
            };
            IsBusy = true;
            POSDataAccess.TeeBookingMultipleCancel(body, x => AfterChange(x));
        }

        /// <summary>
        /// Checks the booking of the appointment in.
        /// </summary>
        public void InitiateCheckinTeeBookingToPOSOrder(ResevationAppt appointment)
        {
            // Sends status CheckedIn through ChangeTeeBookingStatus; this schedule opens no order
            // afterwards.
            ChangeTeeBookingStatus(appointment, POSApp.Notations.TeeBookingStatus.CheckedIn);
        }

        /// <summary>
        /// Checks the booking of the appointment in at once.
        /// </summary>
        public void InitiateQuickCheckinTeeBookingToPOSOrder(ResevationAppt appointment)
        {
            // Sends the same CheckedIn status request as InitiateCheckinTeeBookingToPOSOrder.
            ChangeTeeBookingStatus(appointment, POSApp.Notations.TeeBookingStatus.CheckedIn);
        }

        /// <summary>
        /// Puts a checked-in booking back to reserved.
        /// </summary>
        public void InitiateUnCheckinTeeBookingToPOSOrder(ResevationAppt appointment)
        {
            ChangeTeeBookingStatus(appointment, POSApp.Notations.TeeBookingStatus.Reserved);
        }

        /// <summary>
        /// Edits one booking's status on the server. The slot lookup decides which booking; if none
        /// is found, nothing is sent. The reload comes through AfterChange.
        /// </summary>
        private void ChangeTeeBookingStatus(ResevationAppt appointment, string status)
        {
            var booking = appointment == null ? null : GetTeeBooking(appointment.ID);
            if (booking == null)
            {
                return;
            }
            IsBusy = true;
            POSDataAccess.EditTeeBookings(new { id = booking.Id, courseId = booking.CourseId, status, isVirtual = booking.IsVirtual, teeDate = booking.TeeDate }, x => AfterChange(x));
        }

        public void SendTeeBookingEmail(ResevationAppt appointment)
        {
            if (appointment == null) return;
            // Uses TeeBookingId, the booking behind the slot, and answers through AfterSend, which
            // shows a message but does not reload the schedule.
            POSDataAccess.TeeBookingSendEmailAPI(appointment.TeeBookingId, ApplicationData.Instance.SelectedCourse.ID.ToString(), x => AfterSend(x));
        }

        public void SendTeeBookingText(ResevationAppt appointment)
        {
            if (appointment == null) return;
            POSDataAccess.TeeBookingSendTextAPI(appointment.TeeBookingId, ApplicationData.Instance.SelectedCourse.ID.ToString(), x => AfterSend(x));
        }

        public void SendTeeBookingTextAndEmail(ResevationAppt appointment)
        {
            if (appointment == null) return;
            POSDataAccess.TeeBookingSendTextAndEmailAPI(appointment.TeeBookingId, ApplicationData.Instance.SelectedCourse.ID.ToString(), x => AfterSend(x));
        }

        /// <summary>
        /// Tells the user what the server answered to a confirmation sent again.
        /// </summary>
        private void AfterSend(IRestResponse response)
        {
            // A 401 goes to LogoutonUnAuthorizedAccess and shows no alert.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return;
            }
            if (response.StatusCode != HttpStatusCode.OK)
            {
                HandleUnprocessableResponseErrorMessage(true, response);
                return;
            }
            var result = JsonConvert.DeserializeObject<BaseResponseBody>(response.Content);
            // An OK answer shows the server's Message, or an empty alert when the body or its
            // message is null.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => RadWindow.Alert(result?.Message ?? string.Empty)));
        }

        /// <summary>
        /// Opens the block dialog with a new block of blockType over the selected slot.
        /// </summary>
        public void InitiateBlockSlots()
        {
            // Needs a slot chosen on the schedule; with none, the dialog does not open.
            var slot = SelectedSlot;
            if (slot == null)
            {
                return;
            }
            // The resource is the name of the slot's first resource, matched against resource
            // titles below; if there is no resource or no match, ReservationResourceId stays null.
            var resource = slot.Resources.OfType<Resource>().FirstOrDefault()?.ResourceName;
            // Times use the 24-hour HH:mm format, so a slot from 14:00 to 14:10 gives StartTime
            // "14:00" and EndTime "14:10". HoleGroup is "front" for every new block, and ID stays
            // 0, which makes SaveBlockedSlot create rather than edit.
            BlockedSlot = new TeeBlockedSlot
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                TeeDate = slot.Start.ToString("yyyy-MM-dd"),
                StartTime = slot.Start.ToString("HH:mm"),
                EndTime = slot.End.ToString("HH:mm"),
                HoleGroup = "front",
                BlockType = blockType,
                ReservationResourceId = ReservationResourcesAndTypesCollection.SelectMany(t => t.ReservationResources).FirstOrDefault(r => r.Title == resource)?.ID,
            };
            IsBlockTeeSlotOpen = true;
        }

        /// <summary>
        /// Opens the block dialog on an existing block.
        /// </summary>
        public void InitiateEditBlockedSlots(TeeBlockSlot slot)
        {
            // Copies the shown block, including its ID, into a new TeeBlockedSlot, so saving it
            // takes the edit branch of SaveBlockedSlot.
            BlockedSlot = new TeeBlockedSlot
            {
                ID = slot.Id,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                TeeDate = slot.Start.ToString("yyyy-MM-dd"),
                StartTime = slot.Start.ToString("HH:mm"),
                EndTime = slot.End.ToString("HH:mm"),
                Description = slot.Description,
                HoleGroup = slot.HoleGroup,
                BlockType = slot.BlockType,
                EventId = slot.EventId,
                IsVirtual = slot.IsVirtual,
                ReservationResourceId = slot.ReservationResourceId,
                TeeBlockedSlotRepetitionRule = slot.TeeBlockedSlotRepetitionRule,
            };
            // blockType keeps this block's type after the edit, so a later InitiateBlockSlots uses
            // it unless the caller sets blockType again.
            blockType = slot.BlockType;
            IsBlockTeeSlotOpen = true;
        }

        /// <summary>
        /// Saves the block of the block dialog, a new one or an edited one, and reloads.
        /// </summary>
        public void SaveBlockedSlot()
        {
            if (BlockedSlot == null)
            {
                return;
            }
            IsBusy = true;
            // ID 0 means the block has never been saved.
            if (BlockedSlot.ID == 0)
            {
                POSDataAccess.ReservationBlockSlot(BlockedSlot, x => AfterChange(x));
            }
            else
            {
                POSDataAccess.EditReservationBlockedSlot(BlockedSlot, x => AfterChange(x));
            }
            // The dialog closes as soon as the request is sent, before the server answers; a
            // server error reaches the user only through AfterChange.
            IsBlockTeeSlotOpen = false;
        }

        public void DeleteTeeBlockedSlot(TeeBlockSlot slot)
        {
            if (slot == null)
            {
                return;
            }
            IsBusy = true;
            // Sends the block's ID, IsVirtual and the day of its Start as yyyy-MM-dd.
            POSDataAccess.DeleteReservationBlockedSlot(new { ID = slot.Id, slot.IsVirtual, TeeDate = slot.Start.ToString("yyyy-MM-dd") }, x => AfterChange(x));
        }

        /// <summary>
        /// Removes an event's schedule from a resource and reloads.
        /// </summary>
        public void DeleteResourceSchedule(long eventScheduleResourceId)
        {
            IsBusy = true;
            POSDataAccess.DeleteEventScheduleResource(eventScheduleResourceId, x => AfterChange(x));
        }

        /// <summary>
        /// Keeps the copied or cut bookings until they are pasted.
        /// </summary>
        public void ActivitySaveToMemory(List<TeeBookingClone> teeBookingClones)
        {
            // A null or empty list is ignored and the earlier copy is kept; the list object itself
            // is stored, not a copy of it.
            if (teeBookingClones == null || !teeBookingClones.Any())
            {
                return;
            }
            copiedActivities = teeBookingClones;
        }

        /// <summary>
        /// Pastes the copied or cut bookings on the given slot: the first one on the slot's time and
        /// resource, the others moved by the same amount of time.
        /// </summary>
        public void PasteActivity(TeeBookingClone target)
        {
            var first = copiedActivities.FirstOrDefault();
            if (first == null || target == null)
            {
                return;
            }
            // Every pasted booking moves by the gap between the target and the first clone in the
            // list: clones at 08:00 and 08:10 pasted on a 09:30 slot shift by 1:30 and land at
            // 09:30 and 09:40.
            var shift = target.StartTime - first.StartTime;
            // All clones take the target's date, hole group and resource; TeeBookingData is the
            // matching booking from the last load, or null when that booking is no longer loaded.
            var body = copiedActivities.Select(c => new TeeBookingClone
            {
                TeeBookingId = c.TeeBookingId,
                CloneType = c.CloneType,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                TeeDate = target.TeeDate,
                StartTime = c.StartTime + shift,
                EndTime = c.EndTime + shift,
                HoleGroup = target.HoleGroup,
                ReservationResourceId = target.ReservationResourceId,
                TeeBookingData = TeeBookings.FirstOrDefault(b => b.Id == c.TeeBookingId),
            }).ToList();
            // A cut booking can be pasted once; a copied one again and again.
            if (first.CloneType == "Cut")
            {
                // Cleared when the request is sent, not when the server answers.
                copiedActivities = new List<TeeBookingClone>();
            }
            IsBusy = true;
            // All clones go to the server in a single request.
            POSDataAccess.ActivityCopyCutToPaste(body, x => AfterChange(x));
        }

        /// <summary>
        /// After a change on the server: logs out on 401, shows the error of a failed call, and
        /// reloads the schedule.
        /// </summary>
        private void AfterChange(IRestResponse response)
        {
            // An answer that IsOkResponse rejects ends here, with no reload.
            if (!IsOkResponse(response))
            {
                return;
            }
            var result = JsonConvert.DeserializeObject<BaseResponseBody>(response.Content);
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Status 1 counts as success; any other status with a message shows that message,
                // and the reload below runs either way.
                if (result != null && result.Status != 1 && !string.IsNullOrEmpty(result.Message))
                {
                    RadWindow.Alert(result.Message);
                }
                GetReservationTeeBookingData(null, false);
            }));
        }
    }
}
