/*
 * Builds the tee-sheet heat map: one row per tee-time interval from StartTime up to EndTime, with
 * five columns for the front and five for the back. In each row, players from that row's bookings
 * take columns by position, and group bookings, blocked slots and events from the day's booking
 * response fill only the columns still empty. Each column holds a status or colour key, the ID of
 * what claimed it, and a kind. Rows go into a new HeatMapTeebookingSlots, which is replaced by an
 * empty one if anything throws, and UpdateDataEvent is raised afterwards either way.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Newtonsoft.Json;
using POSApp.ApplicationModules;
using POSApp.ApplicationModules.Logging;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Models;
using POSApp.Views;

namespace POSApp.ViewModels
{

    public partial class ReserveTeeViewModel : TeeSheetViewModelBase,
        IPartImportsSatisfiedNotification
    {

        /// <summary>
        /// Reads StartTime, EndTime, TeeTimeInterval, Appointments, AppointmentsBack and
        /// ApplicationData.Instance, so all of these must be loaded before it is called. Any
        /// exception during the build is logged and leaves an empty collection instead of the rows
        /// built so far. Such exceptions include a null slot list in the day's response while rows
        /// are being built, a null HoleGroup, or a time string that TimeSpan.Parse rejects. Callers
        /// learn that the build has finished only through UpdateDataEvent, which fires on success
        /// and on failure alike.
        /// </summary>
        public void addFrontBackData()
        {
            // Assigned before the try, so the property holds a new collection rather than the
            // previous rows even when the loop builds no row. Each pass of the loop appends one
            // row to this instance, in time order.
            HeatMapTeebookingSlots = new ObservableCollection<HeatMapTeeBookingData>();
            try
            {
                string MaxNumber = Convert.ToInt32(ApplicationData.Instance.TeeSheetSettings.MaxNumber).ToString();
                List<PlayerValidationModel> playerValidations = ApplicationData.Instance.TeeSheetSettings.PlayerValidationList;
                // Serialising and then deserialising converts the response record's slot lists
                // into the data-model types used below, matching JSON properties by name, and
                // gives this method new objects rather than the ones held by ApplicationData. A
                // null list comes back as null, and the first Where on it inside the loop throws
                // into the catch. When the loop builds no row, that list is never touched.
                var teeBlockedSlots = JsonConvert.DeserializeObject<List<TeeBlockedSlot>>(JsonConvert.SerializeObject(ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBlockedSlots));
                // Group booking slots carry StartTime and EndTime as strings, plus a HoleGroup and
                // an ID. The times are parsed afresh on every row where a pass reads them, so a
                // malformed value fails on the first such row and ends the whole build.
                var teeGroupBookingSlots = JsonConvert.DeserializeObject<List<TeeGroupBookingSlot>>(JsonConvert.SerializeObject(ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots));
                // Event schedules are converted the same way. Besides their times, HoleGroup and
                // ID, they carry the event type that picks the colour key on rows without
                // bookings.
                var eventSchedule = JsonConvert.DeserializeObject<List<POSApp.Data.DataModels.EventSchedule>>(JsonConvert.SerializeObject(ApplicationData.Instance.TeeBookingsOnDateResponse.Record.EventSchedules));

                // Sixteen strings describe the front side of one row. The first is the time label.
                // For each of columns one to five there is a col value (a player's check-in
                // status, NoShow, or a block, group or event key), a tag with the ID of the
                // booking or slot that set it, and a type of GroupBooking, BlockedSlot or
                // EventBooking. The type stays empty when a player fills the column. An empty col
                // is what marks a column as free, and every fill pass tests exactly that.
                string timeFront = "";
                string col1Front = "";
                string col2Front = "";
                string col3Front = "";
                string col4Front = "";
                string col5Front = "";
                string tag1Front = "";
                string tag2Front = "";
                string tag3Front = "";
                string tag4Front = "";
                string tag5Front = "";
                string type1Front = "";
                string type2Front = "";
                string type3Front = "";
                string type4Front = "";
                string type5Front = "";

                // The back side has its own sixteen strings, filled from AppointmentsBack and from
                // slots whose HoleGroup is "back". A row's front and back columns therefore never
                // affect each other, and one side can be fully blocked while the other shows
                // players.
                string timeBack = "";
                string col1Back = "";
                string col2Back = "";
                string col3Back = "";
                string col4Back = "";
                string col5Back = "";
                string tag1Back = "";
                string tag2Back = "";
                string tag3Back = "";
                string tag4Back = "";
                string tag5Back = "";
                string type1Back = "";
                string type2Back = "";
                string type3Back = "";
                string type4Back = "";
                string type5Back = "";
                // Row times run from StartTime up to but not including EndTime. Example: StartTime
                // 07:00, EndTime 08:00 and a 10-minute interval give six rows, 07:00 through
                // 07:50. If StartTime is not before EndTime, no row is built and the collection
                // stays empty.
                TimeSpan currentSlotTime = StartTime;
                currentSlotTime = StartTime;
                // The interval must be positive. Each pass moves currentSlotTime forward by it at
                // the end, and with zero the time never reaches EndTime.
                while (currentSlotTime < EndTime)
                {
                    // isSlotExists is set true when the booked branch starts and false again
                    // before any check reads it. So every !isSlotExists term on the front side
                    // holds whenever it is tested.
                    bool isSlotExists = false;
                    DateTime today = DateTime.Today;
                    // The date from DateTime.Today is added only so that the TimeSpan can be
                    // formatted as a clock time. The date itself plays no part in the label.
                    DateTime currentDateTime = today.Add(currentSlotTime);
                    // "hh:mm tt" gives a 12-hour clock with a leading zero and the current
                    // culture's AM/PM designator, so 13:30 becomes "01:30 PM". Front and back
                    // share the same label for the row.
                    timeFront = timeBack = currentDateTime.ToString("hh:mm tt");
                    // The TimeSpan constructor takes days, hours, minutes and seconds, so
                    // Interval, converted to int, is read as minutes. With 15, the 07:00 row's
                    // next time is 07:15. That value bounds this row's bookings and then becomes
                    // the next row's start.
                    TimeSpan nextSlotTime = currentSlotTime.Add(new TimeSpan(0, 0, (int)TeeTimeInterval.Interval, 0));

                    // Only the time of day of each start is compared, over this row's half-open
                    // window. With a 10-minute interval, a booking starting at 07:14 lands on the
                    // 07:10 row and one at 07:20 on the next row. Bookings starting outside
                    // StartTime to EndTime appear on no row at all.
                    var fAppointment = Appointments
                         .Where(x => x.Start.TimeOfDay >= currentSlotTime && x.Start.TimeOfDay < nextSlotTime).ToList();
                    // The three front filters keep entries whose HoleGroup is "front" in any
                    // casing. They do not depend on the row; whether a slot covers the row is
                    // tested inside each pass. A null HoleGroup makes ToLower throw and ends the
                    // build in the catch.
                    var groupSlotFront = teeGroupBookingSlots
                        .Where(x => x.HoleGroup.ToLower() == ("front".ToLower())).ToList();
                    var blockSlotFront = teeBlockedSlots
                        .Where(x => x.HoleGroup.ToLower() == ("front".ToLower())).ToList();
                    var eventSlotFront = eventSchedule
                        .Where(x => x.HoleGroup.ToLower() == ("front".ToLower())).ToList();
                    // A row with at least one front booking places its players first, then offers
                    // the remaining columns to group bookings, blocks and events in that order. A
                    // row without bookings is filled only by the three passes that follow this
                    // branch.
                    if (fAppointment.Count > 0)
                    {
                        isSlotExists = true;
                        // front counts players across all of this row's front bookings, so each
                        // booking continues where the previous one stopped. Example: bookings of
                        // three and three players fill columns one to three, then four and five.
                        // The sixth player reaches the default case and is not shown.
                        int front = 0;
                        foreach (var booking in fAppointment)
                        {

                            // A booking shows as NoShow when it is still Reserved and started more
                            // than an hour ago. Example: at 10:30 the cut-off is 09:30, so a
                            // Reserved 09:15 booking shows NoShow while a 09:45 one shows its
                            // members' statuses. This test uses the full date and time of Start,
                            // not only the time of day. Status is compared with the string form of
                            // SortByFilter.Reserved.
                            if (DateTime.Now.AddHours(-1).CompareTo(booking.Start) > 0 && booking.Status == SortByFilter.Reserved.ToString())
                            {
                                // Every member of a no-show booking gets the same NoShow col and
                                // the booking's ID as tag. The type stays empty, as for any player
                                // column.
                                foreach (var member in booking.MemBerList)
                                {
                                    switch (front)
                                    {
                                        case 0:

                                            col1Front = "NoShow";
                                            tag1Front = booking.ID.ToString();
                                            break;

                                        case 1:

                                            col2Front = "NoShow";
                                            tag2Front = booking.ID.ToString();
                                            break;

                                        case 2:

                                            col3Front = "NoShow";
                                            tag3Front = booking.ID.ToString();
                                            break;

                                        case 3:

                                            col4Front = "NoShow";
                                            tag4Front = booking.ID.ToString();
                                            break;

                                        case 4:

                                            col5Front = "NoShow";
                                            tag5Front = booking.ID.ToString();
                                            break;

                                        // From the sixth member on, nothing is written but the
                                        // counter still rises. Any later booking in the same row
                                        // is therefore dropped too.
                                        default: break;
                                    }
                                    // Incremented after the switch, so the first player lands in
                                    // case 0, which is column one.
                                    front++;
                                }
                            }
                            else
                            {
                                // Each member's CheckInStatus is copied unchanged. An empty status
                                // leaves the column free for the passes below, which then
                                // overwrite both its col and its tag. A null status does not equal
                                // "", so it keeps the column from every pass.
                                foreach (var member in booking.MemBerList)
                                {
                                    switch (front)
                                    {
                                        case 0:

                                            // The tag is written once per member, but always with
                                            // the booking's ID. A booking's players therefore
                                            // share one tag, and whatever reads the tag gets the
                                            // booking, not the member.
                                            col1Front = member.CheckInStatus;
                                            tag1Front = booking.ID.ToString();
                                            break;

                                        case 1:

                                            col2Front = member.CheckInStatus;
                                            tag2Front = booking.ID.ToString();
                                            break;

                                        case 2:

                                            col3Front = member.CheckInStatus;
                                            tag3Front = booking.ID.ToString();
                                            break;

                                        case 3:

                                            col4Front = member.CheckInStatus;
                                            tag4Front = booking.ID.ToString();
                                            break;

                                        case 4:

                                            col5Front = member.CheckInStatus;
                                            tag5Front = booking.ID.ToString();
                                            break;

                                        default: break;
                                    }
                                    front++;
                                }
                            }
                        }
                        // After all players are placed, the remaining columns go first to a
                        // covering group booking, then to a covering block, then to a covering
                        // event. Each step fills every column still free. So once a group booking,
                        // a block of a known kind or an event covers the row, the later steps find
                        // no free column.
                        isSlotExists = false;

                        // Example: two players in columns one and two, plus a group booking from
                        // 07:00 to 08:00, on the 07:20 row. This gives GroupBooking in columns
                        // three to five, each tagged with the group's ID and typed GroupBooking.
                        if (groupSlotFront != null && groupSlotFront.Count > 0)
                        {
                            // When several group bookings cover the row, the first in list order
                            // takes all the free columns and the rest find none.
                            foreach (var slot in groupSlotFront)
                            {
                                string SlotstartTime = slot.StartTime;
                                string SlotendTime = slot.EndTime;
                                // TimeSpan.Parse reads strings such as "07:00" or "07:00:00". One
                                // it rejects throws, and the catch then discards every row built
                                // so far.
                                TimeSpan start = TimeSpan.Parse(SlotstartTime);
                                TimeSpan end = TimeSpan.Parse(SlotendTime);
                                // HoleGroup is compared to "front" ignoring case here, as the
                                // list was filtered, so an entry stored as "Front" is drawn. Start
                                // is inclusive and end exclusive, and only the row's start time is
                                // tested.
                                if (start <= currentSlotTime && end > currentSlotTime && slot.HoleGroup.ToLower() == ("front") && !isSlotExists)
                                {
                                    // Each column is tested on its own, so only the gaps are
                                    // filled and player columns keep their status and booking ID.
                                    // The order of the five tests does not change the outcome.
                                    if (col1Front == "")
                                    {
                                        col1Front = "GroupBooking";
                                        type1Front = "GroupBooking";
                                        tag1Front = slot.ID.ToString();
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "GroupBooking";
                                        type2Front = "GroupBooking";
                                        tag2Front = slot.ID.ToString();
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "GroupBooking";
                                        type3Front = "GroupBooking";
                                        tag3Front = slot.ID.ToString();
                                    }

                                    if (col4Front == "")
                                    {
                                        col4Front = "GroupBooking";
                                        type4Front = "GroupBooking";
                                        tag4Front = slot.ID.ToString();
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "GroupBooking";
                                        type5Front = "GroupBooking";
                                        tag5Front = slot.ID.ToString();
                                    }


                                }
                            }

                        }
                        // Blocks come after group bookings here. When both cover a booked row, the
                        // group has already taken the free columns and the block has nothing left
                        // to fill.
                        if (blockSlotFront != null && blockSlotFront.Count > 0)
                        {
                            foreach (var slot in blockSlotFront)
                            {
                                string SlotstartTime = slot.StartTime;
                                string SlotendTime = slot.EndTime;
                                TimeSpan start = TimeSpan.Parse(SlotstartTime);
                                TimeSpan end = TimeSpan.Parse(SlotendTime);
                                // Example with a 10-minute interval: a block from 08:05 to 08:15
                                // covers only the 08:10 row, because the 08:00 row starts before
                                // 08:05 and the 08:20 row starts after the end.
                                if (start <= currentSlotTime && end > currentSlotTime)
                                {
                                    // A block has a single BlockType, so at most one of these five
                                    // branches runs for it. They differ only in the col value, and
                                    // all of them use the type BlockedSlot. A BlockType that
                                    // matches none of the five strings draws nothing and leaves
                                    // the columns for the event step.
                                    if (slot.BlockType == "NoTeeTimesBlock" && !isSlotExists)
                                    {
                                        if (col1Front == "")
                                        {
                                            col1Front = "BlockedSlot";
                                            type1Front = "BlockedSlot";
                                            tag1Front = slot.ID.ToString();
                                        }
                                        if (col2Front == "")
                                        {
                                            col2Front = "BlockedSlot";
                                            type2Front = "BlockedSlot";
                                            tag2Front = slot.ID.ToString();
                                        }
                                        if (col3Front == "")
                                        {
                                            col3Front = "BlockedSlot";
                                            type3Front = "BlockedSlot";
                                            tag3Front = slot.ID.ToString();
                                        }

                                        if (col4Front == "")
                                        {
                                            col4Front = "BlockedSlot";
                                            type4Front = "BlockedSlot";
                                            tag4Front = slot.ID.ToString();
                                        }
                                        if (col5Front == "")
                                        {
                                            col5Front = "BlockedSlot";
                                            type5Front = "BlockedSlot";
                                            tag5Front = slot.ID.ToString();
                                        }


                                    }
                                    // The BlockType comparisons are exact and case-sensitive,
                                    // unlike the HoleGroup filter. A value stored as
                                    // "9holesonlyblock" would match none of the branches and show
                                    // nothing.
                                    if (slot.BlockType == "9HolesOnlyBlock" && !isSlotExists)
                                    {
                                        if (col1Front == "")
                                        {
                                            col1Front = "9HolesOnlyBlockedSlot";
                                            type1Front = "BlockedSlot";
                                            tag1Front = slot.ID.ToString();
                                        }
                                        if (col2Front == "")
                                        {
                                            col2Front = "9HolesOnlyBlockedSlot";
                                            type2Front = "BlockedSlot";
                                            tag2Front = slot.ID.ToString();
                                        }
                                        if (col3Front == "")
                                        {
                                            col3Front = "9HolesOnlyBlockedSlot";
                                            type3Front = "BlockedSlot";
                                            tag3Front = slot.ID.ToString();
                                        }

                                        if (col4Front == "")
                                        {
                                            col4Front = "9HolesOnlyBlockedSlot";
                                            type4Front = "BlockedSlot";
                                            tag4Front = slot.ID.ToString();
                                        }
                                        if (col5Front == "")
                                        {
                                            col5Front = "9HolesOnlyBlockedSlot";
                                            type5Front = "BlockedSlot";
                                            tag5Front = slot.ID.ToString();
                                        }
                                    }
                                    // 18HolesOnlyBlock also uses the type BlockedSlot, so code
                                    // that reads only the type cannot tell the block kinds apart.
                                    // Only the col value does.
                                    if (slot.BlockType == "18HolesOnlyBlock" && !isSlotExists)
                                    {
                                        if (col1Front == "")
                                        {
                                            col1Front = "18HolesOnlyBlockedSlot";
                                            type1Front = "BlockedSlot";
                                            tag1Front = slot.ID.ToString();
                                        }
                                        if (col2Front == "")
                                        {
                                            col2Front = "18HolesOnlyBlockedSlot";
                                            type2Front = "BlockedSlot";
                                            tag2Front = slot.ID.ToString();
                                        }
                                        if (col3Front == "")
                                        {
                                            col3Front = "18HolesOnlyBlockedSlot";
                                            type3Front = "BlockedSlot";
                                            tag3Front = slot.ID.ToString();
                                        }

                                        if (col4Front == "")
                                        {
                                            col4Front = "18HolesOnlyBlockedSlot";
                                            type4Front = "BlockedSlot";
                                            tag4Front = slot.ID.ToString();
                                        }
                                        if (col5Front == "")
                                        {
                                            col5Front = "18HolesOnlyBlockedSlot";
                                            type5Front = "BlockedSlot";
                                            tag5Front = slot.ID.ToString();
                                        }
                                    }
                                    // The stored value NoOnlineBookings becomes the col value
                                    // NoOnlineBookingBlockedSlot, without the plural s. Anything
                                    // keyed on col must use that spelling.
                                    if (slot.BlockType == "NoOnlineBookings" && !isSlotExists)
                                    {
                                        if (col1Front == "")
                                        {
                                            col1Front = "NoOnlineBookingBlockedSlot";
                                            type1Front = "BlockedSlot";
                                            tag1Front = slot.ID.ToString();
                                        }
                                        if (col2Front == "")
                                        {
                                            col2Front = "NoOnlineBookingBlockedSlot";
                                            type2Front = "BlockedSlot";
                                            tag2Front = slot.ID.ToString();
                                        }
                                        if (col3Front == "")
                                        {
                                            col3Front = "NoOnlineBookingBlockedSlot";
                                            type3Front = "BlockedSlot";
                                            tag3Front = slot.ID.ToString();
                                        }

                                        if (col4Front == "")
                                        {
                                            col4Front = "NoOnlineBookingBlockedSlot";
                                            type4Front = "BlockedSlot";
                                            tag4Front = slot.ID.ToString();
                                        }
                                        if (col5Front == "")
                                        {
                                            col5Front = "NoOnlineBookingBlockedSlot";
                                            type5Front = "BlockedSlot";
                                            tag5Front = slot.ID.ToString();
                                        }
                                    }
                                    // This is the last of the five kinds. Since a block matches
                                    // only one kind, the order of these checks does not change the
                                    // result.
                                    if (slot.BlockType == "TurnTimesOnlyBlock" && !isSlotExists)
                                    {
                                        if (col1Front == "")
                                        {
                                            col1Front = "TurnTimesOnlyBlockedSlot";
                                            type1Front = "BlockedSlot";
                                            tag1Front = slot.ID.ToString();
                                        }
                                        if (col2Front == "")
                                        {
                                            col2Front = "TurnTimesOnlyBlockedSlot";
                                            type2Front = "BlockedSlot";
                                            tag2Front = slot.ID.ToString();
                                        }
                                        if (col3Front == "")
                                        {
                                            col3Front = "TurnTimesOnlyBlockedSlot";
                                            type3Front = "BlockedSlot";
                                            tag3Front = slot.ID.ToString();
                                        }

                                        if (col4Front == "")
                                        {
                                            col4Front = "TurnTimesOnlyBlockedSlot";
                                            type4Front = "BlockedSlot";
                                            tag4Front = slot.ID.ToString();
                                        }
                                        if (col5Front == "")
                                        {
                                            col5Front = "TurnTimesOnlyBlockedSlot";
                                            type5Front = "BlockedSlot";
                                            tag5Front = slot.ID.ToString();
                                        }
                                    }
                                }
                            }

                        }

                        // Inside a booked slot, every covering event is drawn as the generic
                        // "EventBlock", whatever its FenvoriaEventType. The type-specific colours
                        // are applied only in the unconditional pass below.
                        if (eventSlotFront != null && eventSlotFront.Count > 0)
                        {
                            // Events come last in a booked row, so they show only in columns left
                            // free by both group bookings and blocks. Each such column gets the
                            // type EventBooking and the event's ID as its tag.
                            foreach (var slot in eventSlotFront)
                            {
                                string SlotstartTime = slot.StartTime;
                                string SlotendTime = slot.EndTime;
                                TimeSpan start = TimeSpan.Parse(SlotstartTime);
                                TimeSpan end = TimeSpan.Parse(SlotendTime);
                                if (start <= currentSlotTime && end > currentSlotTime && !isSlotExists)
                                {

                                    if (col1Front == "")
                                    {
                                        col1Front = "EventBlock";
                                        // EventBooking is the type of every event column, whether
                                        // it is drawn here as EventBlock or below with a
                                        // type-specific colour key.
                                        type1Front = "EventBooking";
                                        tag1Front = slot.ID.ToString();
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "EventBlock";
                                        type2Front = "EventBooking";
                                        tag2Front = slot.ID.ToString();
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "EventBlock";
                                        type3Front = "EventBooking";
                                        tag3Front = slot.ID.ToString();
                                    }

                                    if (col4Front == "")
                                    {
                                        col4Front = "EventBlock";
                                        type4Front = "EventBooking";
                                        tag4Front = slot.ID.ToString();
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "EventBlock";
                                        type5Front = "EventBooking";
                                        tag5Front = slot.ID.ToString();
                                    }

                                }
                            }
                        }

                    }
                    // This pass and the two after it run on every row. On a row with bookings, the
                    // steps above have already given every free column to these same slots
                    // wherever they cover the row, so nothing changes there. These three passes
                    // therefore decide only rows without front bookings, in the order blocks, then
                    // events, then group bookings.
                    if (blockSlotFront != null && blockSlotFront.Count > 0)
                    {
                        foreach (var slot in blockSlotFront)
                        {
                            string SlotstartTime = slot.StartTime;
                            string SlotendTime = slot.EndTime;
                            TimeSpan start = TimeSpan.Parse(SlotstartTime);
                            TimeSpan end = TimeSpan.Parse(SlotendTime);
                            if (start <= currentSlotTime && end > currentSlotTime)
                            {

                                // Example on a row without bookings: a NoTeeTimesBlock from 12:00
                                // to 13:00 fills all five columns of each row from 12:00 up to the
                                // last row before 13:00. Each column gets BlockedSlot and the
                                // block's ID, so events and group bookings in that hour do not
                                // show.
                                if (slot.BlockType == "NoTeeTimesBlock")
                                {
                                    // On a row with no front booking, all five columns are still
                                    // empty when this pass starts, so the first covering block of
                                    // a known kind fills all five.
                                    if (col1Front == "")
                                    {
                                        col1Front = "BlockedSlot";
                                        type1Front = "BlockedSlot";
                                        tag1Front = slot.ID.ToString();
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "BlockedSlot";
                                        type2Front = "BlockedSlot";
                                        tag2Front = slot.ID.ToString();
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "BlockedSlot";
                                        type3Front = "BlockedSlot";
                                        tag3Front = slot.ID.ToString();
                                    }

                                    if (col4Front == "")
                                    {
                                        col4Front = "BlockedSlot";
                                        type4Front = "BlockedSlot";
                                        tag4Front = slot.ID.ToString();
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "BlockedSlot";
                                        type5Front = "BlockedSlot";
                                        tag5Front = slot.ID.ToString();
                                    }

                                }
                                // A 9HolesOnlyBlock is drawn with its own col value but the shared
                                // type BlockedSlot. Like every block kind, it claims every free
                                // column of the row.
                                if (slot.BlockType == "9HolesOnlyBlock")
                                {
                                    if (col1Front == "")
                                    {
                                        col1Front = "9HolesOnlyBlockedSlot";
                                        type1Front = "BlockedSlot";
                                        tag1Front = slot.ID.ToString();
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "9HolesOnlyBlockedSlot";
                                        type2Front = "BlockedSlot";
                                        tag2Front = slot.ID.ToString();
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "9HolesOnlyBlockedSlot";
                                        type3Front = "BlockedSlot";
                                        tag3Front = slot.ID.ToString();
                                    }

                                    if (col4Front == "")
                                    {
                                        col4Front = "9HolesOnlyBlockedSlot";
                                        type4Front = "BlockedSlot";
                                        tag4Front = slot.ID.ToString();
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "9HolesOnlyBlockedSlot";
                                        type5Front = "BlockedSlot";
                                        tag5Front = slot.ID.ToString();
                                    }
                                }
                                if (slot.BlockType == "18HolesOnlyBlock")
                                {
                                    if (col1Front == "")
                                    {
                                        col1Front = "18HolesOnlyBlockedSlot";
                                        type1Front = "BlockedSlot";
                                        tag1Front = slot.ID.ToString();
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "18HolesOnlyBlockedSlot";
                                        type2Front = "BlockedSlot";
                                        tag2Front = slot.ID.ToString();
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "18HolesOnlyBlockedSlot";
                                        type3Front = "BlockedSlot";
                                        tag3Front = slot.ID.ToString();
                                    }

                                    if (col4Front == "")
                                    {
                                        col4Front = "18HolesOnlyBlockedSlot";
                                        type4Front = "BlockedSlot";
                                        tag4Front = slot.ID.ToString();
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "18HolesOnlyBlockedSlot";
                                        type5Front = "BlockedSlot";
                                        tag5Front = slot.ID.ToString();
                                    }
                                }
                                if (slot.BlockType == "NoOnlineBookings")
                                {
                                    if (col1Front == "")
                                    {
                                        col1Front = "NoOnlineBookingBlockedSlot";
                                        type1Front = "BlockedSlot";
                                        tag1Front = slot.ID.ToString();
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "NoOnlineBookingBlockedSlot";
                                        type2Front = "BlockedSlot";
                                        tag2Front = slot.ID.ToString();
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "NoOnlineBookingBlockedSlot";
                                        type3Front = "BlockedSlot";
                                        tag3Front = slot.ID.ToString();
                                    }

                                    if (col4Front == "")
                                    {
                                        col4Front = "NoOnlineBookingBlockedSlot";
                                        type4Front = "BlockedSlot";
                                        tag4Front = slot.ID.ToString();
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "NoOnlineBookingBlockedSlot";
                                        type5Front = "BlockedSlot";
                                        tag5Front = slot.ID.ToString();
                                    }
                                }
                                // When any of these kinds has filled the row, the event and group
                                // passes below find no free column.
                                if (slot.BlockType == "TurnTimesOnlyBlock")
                                {
                                    if (col1Front == "")
                                    {
                                        col1Front = "TurnTimesOnlyBlockedSlot";
                                        type1Front = "BlockedSlot";
                                        tag1Front = slot.ID.ToString();
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "TurnTimesOnlyBlockedSlot";
                                        type2Front = "BlockedSlot";
                                        tag2Front = slot.ID.ToString();
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "TurnTimesOnlyBlockedSlot";
                                        type3Front = "BlockedSlot";
                                        tag3Front = slot.ID.ToString();
                                    }

                                    if (col4Front == "")
                                    {
                                        col4Front = "TurnTimesOnlyBlockedSlot";
                                        type4Front = "BlockedSlot";
                                        tag4Front = slot.ID.ToString();
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "TurnTimesOnlyBlockedSlot";
                                        type5Front = "BlockedSlot";
                                        tag5Front = slot.ID.ToString();
                                    }
                                }
                            }
                        }
                    }
                    // Events are coloured by FenvoriaEventType here: "GolfOuting" and a null or
                    // empty type share "GolfOutingColor", and "GolfLeague" gets "GolfLeagueColor".
                    // Any other type string draws nothing in this pass.
                    if (eventSlotFront != null && eventSlotFront.Count > 0)
                    {
                        // Because blocks ran first, an event is drawn here only on rows that no
                        // block of a known kind covers. With two covering events, the first in
                        // list order takes all five columns.
                        foreach (var slot in eventSlotFront)
                        {
                            string SlotstartTime = slot.StartTime;
                            string SlotendTime = slot.EndTime;
                            TimeSpan start = TimeSpan.Parse(SlotstartTime);
                            TimeSpan end = TimeSpan.Parse(SlotendTime);
                            if (start <= currentSlotTime && end > currentSlotTime)
                            {



                                // Outing events and events without a type produce identical
                                // columns. Only the tag, which holds the event's ID, tells them
                                // apart.
                                if (slot.FenvoriaEventType == "GolfOuting")
                                {
                                    if (col1Front == "")
                                    {
                                        col1Front = "GolfOutingColor";
                                        tag1Front = slot.ID.ToString();
                                        type1Front = "EventBooking";
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "GolfOutingColor";
                                        tag2Front = slot.ID.ToString();
                                        type2Front = "EventBooking";
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "GolfOutingColor";
                                        tag3Front = slot.ID.ToString();
                                        type3Front = "EventBooking";
                                    }

                                    if (col4Front == "")
                                    {
                                        col4Front = "GolfOutingColor";
                                        tag4Front = slot.ID.ToString();
                                        type4Front = "EventBooking";
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "GolfOutingColor";
                                        tag5Front = slot.ID.ToString();
                                        type5Front = "EventBooking";
                                    }
                                }

                                if (string.IsNullOrEmpty(slot.FenvoriaEventType))
                                {
                                    if (col1Front == "")
                                    {
                                        col1Front = "GolfOutingColor";
                                        tag1Front = slot.ID.ToString();
                                        // The three type branches cannot overlap: a type equal to
                                        // "GolfOuting" or "GolfLeague" is not empty, and the ==
                                        // tests are false for null. So each event reaches at most
                                        // one branch.
                                        type1Front = "EventBooking";
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "GolfOutingColor";
                                        tag2Front = slot.ID.ToString();
                                        type2Front = "EventBooking";
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "GolfOutingColor";
                                        tag3Front = slot.ID.ToString();
                                        type3Front = "EventBooking";
                                    }

                                    if (col4Front == "")
                                    {
                                        col4Front = "GolfOutingColor";
                                        tag4Front = slot.ID.ToString();
                                        type4Front = "EventBooking";
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "GolfOutingColor";
                                        tag5Front = slot.ID.ToString();
                                        type5Front = "EventBooking";
                                    }
                                }
                                // The match is exact and case-sensitive. "golfleague" or any other
                                // spelling takes none of the branches, which leaves the row's
                                // columns to a covering group booking.
                                if (slot.FenvoriaEventType == "GolfLeague")
                                {
                                    if (col1Front == "")
                                    {
                                        col1Front = "GolfLeagueColor";
                                        type1Front = "EventBooking";
                                        tag1Front = slot.ID.ToString();
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "GolfLeagueColor";
                                        type2Front = "EventBooking";
                                        tag2Front = slot.ID.ToString();
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "GolfLeagueColor";
                                        type3Front = "EventBooking";
                                        tag3Front = slot.ID.ToString();
                                    }

                                    if (col4Front == "")
                                    {
                                        col4Front = "GolfLeagueColor";
                                        type4Front = "EventBooking";
                                        tag4Front = slot.ID.ToString();
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "GolfLeagueColor";
                                        type5Front = "EventBooking";
                                        tag5Front = slot.ID.ToString();
                                    }
                                }
                            }
                        }
                    }
                    // Group bookings come last, so on a row without bookings they show only where
                    // neither a known block kind nor a drawn event covers the row. Example with a
                    // 10-minute interval: a group from 09:00 to 10:00 and a GolfLeague event from
                    // 09:30 to 10:00 give GroupBooking on the 09:00 to 09:20 rows and
                    // GolfLeagueColor on the 09:30 to 09:50 rows.
                    if (groupSlotFront != null && groupSlotFront.Count > 0)
                    {
                        foreach (var slot in groupSlotFront)
                        {
                            string SlotstartTime = slot.StartTime;
                            string SlotendTime = slot.EndTime;
                            TimeSpan start = TimeSpan.Parse(SlotstartTime);
                            TimeSpan end = TimeSpan.Parse(SlotendTime);
                            // Same case-ignoring "front" test as the booked-branch group check.
                            // Here isSlotExists is still false, so that part of the condition
                            // always holds.
                            if (start <= currentSlotTime && end > currentSlotTime && slot.HoleGroup.ToLower() == ("front") && !isSlotExists)
                            {
                                // GroupBooking serves as both the col value and the type, whereas
                                // for blocks and events the col value names the specific kind.
                                if (col1Front == "")
                                {
                                    col1Front = "GroupBooking";
                                    type1Front = "GroupBooking";
                                    tag1Front = slot.ID.ToString();
                                }
                                if (col2Front == "")
                                {
                                    col2Front = "GroupBooking";
                                    type2Front = "GroupBooking";
                                    tag2Front = slot.ID.ToString();
                                }
                                if (col3Front == "")
                                {
                                    col3Front = "GroupBooking";
                                    type3Front = "GroupBooking";
                                    tag3Front = slot.ID.ToString();
                                }

                                if (col4Front == "")
                                {
                                    col4Front = "GroupBooking";
                                    type4Front = "GroupBooking";
                                    tag4Front = slot.ID.ToString();
                                }
                                if (col5Front == "")
                                {
                                    col5Front = "GroupBooking";
                                    type5Front = "GroupBooking";
                                    tag5Front = slot.ID.ToString();
                                }
                            }
                        }

                    }
                    // Cleared before the back side so that only back bookings set the flag. The
                    // back side then follows the front's steps with its own lists and strings.
                    isSlotExists = false;
                    // Back bookings come from AppointmentsBack over the same half-open window as
                    // the front. A booking's time of day decides its row on each side
                    // independently.
                    var aAppointment = AppointmentsBack
                         .Where(x => x.Start.TimeOfDay >= currentSlotTime && x.Start.TimeOfDay < nextSlotTime).ToList();
                    // The back filters mirror the front's, with "back" in any casing. A slot whose
                    // HoleGroup is neither word appears on neither side.
                    var groupSlotBack = teeGroupBookingSlots.Where(x => x.HoleGroup.ToLower() == ("back".ToLower())).ToList();
                    var blockSlotBack = teeBlockedSlots.Where(x => x.HoleGroup.ToLower() == ("back".ToLower())).ToList();
                    var eventSlotBack = eventSchedule
                        .Where(x => x.HoleGroup.ToLower() == ("back".ToLower())).ToList();
                    // Players are placed as on the front. The group, block and event steps,
                    // however, sit inside the loop over bookings and run after each booking.
                    if (aAppointment.Count > 0)
                    {
                        isSlotExists = true;
                        // back counts players across the row's back bookings exactly as front
                        // does. With six or more players, the sixth and later are not shown.
                        int back = 0;

                        foreach (var booking in aAppointment)
                        {

                            // The same no-show rule as on the front: still Reserved and started
                            // more than an hour before now, judged on the full date and time.
                            if (DateTime.Now.AddHours(-1).CompareTo(booking.Start) > 0 && booking.Status == SortByFilter.Reserved.ToString())
                            {

                                foreach (var member in booking.MemBerList)
                                {
                                    switch (back)
                                    {
                                        case 0:
                                            // No-show players on the back also get no type, so
                                            // such a column's type stays empty unless a later step
                                            // rewrites the column.
                                            col1Back = "NoShow";
                                            tag1Back = booking.ID.ToString();

                                            break;

                                        case 1:
                                            col2Back = "NoShow";
                                            tag2Back = booking.ID.ToString();

                                            break;

                                        case 2:
                                            col3Back = "NoShow";
                                            tag3Back = booking.ID.ToString();

                                            break;

                                        case 3:
                                            col4Back = "NoShow";
                                            tag4Back = booking.ID.ToString();

                                            break;

                                        case 4:
                                            col5Back = "NoShow";
                                            tag5Back = booking.ID.ToString();

                                            break;
                                        default: break;
                                    }
                                    back++;
                                }
                            }
                            else
                            {
                                // An empty or null CheckInStatus behaves here as it does on the
                                // front: empty frees the column for the steps below, and null
                                // blocks it.
                                foreach (var member in booking.MemBerList)
                                {
                                    switch (back)
                                    {
                                        case 0:
                                            col1Back = member.CheckInStatus;
                                            tag1Back = booking.ID.ToString();

                                            break;

                                        case 1:
                                            col2Back = member.CheckInStatus;
                                            tag2Back = booking.ID.ToString();

                                            break;

                                        case 2:
                                            col3Back = member.CheckInStatus;
                                            tag3Back = booking.ID.ToString();

                                            break;

                                        case 3:
                                            col4Back = member.CheckInStatus;
                                            tag4Back = booking.ID.ToString();

                                            break;

                                        case 4:
                                            col5Back = member.CheckInStatus;
                                            tag5Back = booking.ID.ToString();

                                            break;
                                        default: break;
                                    }
                                    back++;
                                }
                            }

                            // Cleared inside the booking loop, so the steps below run once per
                            // booking. Example: two bookings of two players each and a covering
                            // group booking. After the first booking, columns three to five become
                            // GroupBooking. The second booking then writes its players over
                            // columns three and four; their col and tag change to that booking's
                            // status and ID, while their type stays GroupBooking.
                            isSlotExists = false;
                            // With a single back booking, this step gives the same result as on
                            // the front. Results differ only once a later booking in the same row
                            // follows it.
                            if (groupSlotBack != null && groupSlotBack.Count > 0)
                            {
                                foreach (var slot in groupSlotBack)
                                {
                                    string SlotstartTime = slot.StartTime;
                                    string SlotendTime = slot.EndTime;
                                    TimeSpan start = TimeSpan.Parse(SlotstartTime);
                                    TimeSpan end = TimeSpan.Parse(SlotendTime);
                                    // "back" test ignoring case, matching the front's "front"
                                    // check and the filter.
                                    if (start <= currentSlotTime && end > currentSlotTime && slot.HoleGroup.ToLower() == "back" && !isSlotExists)
                                    {
                                        if (col1Back == "")
                                        {
                                            col1Back = "GroupBooking";
                                            type1Back = "GroupBooking";
                                            tag1Back = slot.ID.ToString();
                                        }
                                        if (col2Back == "")
                                        {
                                            col2Back = "GroupBooking";
                                            type2Back = "GroupBooking";
                                            tag2Back = slot.ID.ToString();
                                        }
                                        if (col3Back == "")
                                        {
                                            col3Back = "GroupBooking";
                                            type3Back = "GroupBooking";
                                            tag3Back = slot.ID.ToString();
                                        }

                                        if (col4Back == "")
                                        {
                                            col4Back = "GroupBooking";
                                            type4Back = "GroupBooking";
                                            tag4Back = slot.ID.ToString();
                                        }
                                        if (col5Back == "")
                                        {
                                            col5Back = "GroupBooking";
                                            type5Back = "GroupBooking";
                                            tag5Back = slot.ID.ToString();
                                        }
                                    }
                                }

                            }
                            // As on the front, blocks follow group bookings. A block covering a
                            // row that a group already covers finds no free column.
                            if (blockSlotBack != null && blockSlotBack.Count > 0)
                            {
                                foreach (var slot in blockSlotBack)
                                {
                                    string SlotstartTime = slot.StartTime;
                                    string SlotendTime = slot.EndTime;
                                    TimeSpan start = TimeSpan.Parse(SlotstartTime);
                                    TimeSpan end = TimeSpan.Parse(SlotendTime);
                                    if (start <= currentSlotTime && end > currentSlotTime)
                                    {
                                        // Each BlockType maps to the same col value as on the
                                        // front, all with the type BlockedSlot. A kind outside the
                                        // five draws nothing.
                                        if (slot.BlockType == "NoTeeTimesBlock" && !isSlotExists)
                                        {
                                            if (col1Back == "")
                                            {
                                                col1Back = "BlockedSlot";
                                                type1Back = "BlockedSlot";
                                                tag1Back = slot.ID.ToString();
                                            }
                                            if (col2Back == "")
                                            {
                                                col2Back = "BlockedSlot";
                                                type2Back = "BlockedSlot";
                                                tag2Back = slot.ID.ToString();
                                            }
                                            if (col3Back == "")
                                            {
                                                col3Back = "BlockedSlot";
                                                type3Back = "BlockedSlot";
                                                tag3Back = slot.ID.ToString();
                                            }

                                            if (col4Back == "")
                                            {
                                                col4Back = "BlockedSlot";
                                                type4Back = "BlockedSlot";
                                                tag4Back = slot.ID.ToString();
                                            }
                                            if (col5Back == "")
                                            {
                                                col5Back = "BlockedSlot";
                                                type5Back = "BlockedSlot";
                                                tag5Back = slot.ID.ToString();
                                            }
                                        }
                                        if (slot.BlockType == "9HolesOnlyBlock" && !isSlotExists)
                                        {
                                            if (col1Back == "")
                                            {
                                                col1Back = "9HolesOnlyBlockedSlot";
                                                type1Back = "BlockedSlot";
                                                tag1Back = slot.ID.ToString();
                                            }
                                            if (col2Back == "")
                                            {
                                                col2Back = "9HolesOnlyBlockedSlot";
                                                type2Back = "BlockedSlot";
                                                tag2Back = slot.ID.ToString();
                                            }
                                            if (col3Back == "")
                                            {
                                                col3Back = "9HolesOnlyBlockedSlot";
                                                type3Back = "BlockedSlot";
                                                tag3Back = slot.ID.ToString();
                                            }

                                            if (col4Back == "")
                                            {
                                                col4Back = "9HolesOnlyBlockedSlot";
                                                type4Back = "BlockedSlot";
                                                tag4Back = slot.ID.ToString();
                                            }
                                            if (col5Back == "")
                                            {
                                                col5Back = "9HolesOnlyBlockedSlot";
                                                type5Back = "BlockedSlot";
                                                tag5Back = slot.ID.ToString();
                                            }
                                        }
                                        if (slot.BlockType == "18HolesOnlyBlock" && !isSlotExists)
                                        {
                                            if (col1Back == "")
                                            {
                                                col1Back = "18HolesOnlyBlockedSlot";
                                                type1Back = "BlockedSlot";
                                                tag1Back = slot.ID.ToString();
                                            }
                                            if (col2Back == "")
                                            {
                                                col2Back = "18HolesOnlyBlockedSlot";
                                                type2Back = "BlockedSlot";
                                                tag2Back = slot.ID.ToString();
                                            }
                                            if (col3Back == "")
                                            {
                                                col3Back = "18HolesOnlyBlockedSlot";
                                                type3Back = "BlockedSlot";
                                                tag3Back = slot.ID.ToString();
                                            }

                                            if (col4Back == "")
                                            {
                                                col4Back = "18HolesOnlyBlockedSlot";
                                                type4Back = "BlockedSlot";
                                                tag4Back = slot.ID.ToString();
                                            }
                                            if (col5Back == "")
                                            {
                                                col5Back = "18HolesOnlyBlockedSlot";
                                                type5Back = "BlockedSlot";
                                                tag5Back = slot.ID.ToString();
                                            }
                                        }
                                        if (slot.BlockType == "NoOnlineBookings" && !isSlotExists)
                                        {
                                            if (col1Back == "")
                                            {
                                                col1Back = "NoOnlineBookingBlockedSlot";
                                                type1Back = "BlockedSlot";
                                                tag1Back = slot.ID.ToString();
                                            }
                                            if (col2Back == "")
                                            {
                                                col2Back = "NoOnlineBookingBlockedSlot";
                                                type2Back = "BlockedSlot";
                                                tag2Back = slot.ID.ToString();
                                            }
                                            if (col3Back == "")
                                            {
                                                col3Back = "NoOnlineBookingBlockedSlot";
                                                type3Back = "BlockedSlot";
                                                tag3Back = slot.ID.ToString();
                                            }

                                            if (col4Back == "")
                                            {
                                                col4Back = "NoOnlineBookingBlockedSlot";
                                                type4Back = "BlockedSlot";
                                                tag4Back = slot.ID.ToString();
                                            }
                                            if (col5Back == "")
                                            {
                                                col5Back = "NoOnlineBookingBlockedSlot";
                                                type5Back = "BlockedSlot";
                                                tag5Back = slot.ID.ToString();
                                            }
                                        }
                                        if (slot.BlockType == "TurnTimesOnlyBlock" && !isSlotExists)
                                        {
                                            if (col1Back == "")
                                            {
                                                col1Back = "TurnTimesOnlyBlockedSlot";
                                                type1Back = "BlockedSlot";
                                                tag1Back = slot.ID.ToString();
                                            }
                                            if (col2Back == "")
                                            {
                                                col2Back = "TurnTimesOnlyBlockedSlot";
                                                type2Back = "BlockedSlot";
                                                tag2Back = slot.ID.ToString();
                                            }
                                            if (col3Back == "")
                                            {
                                                col3Back = "TurnTimesOnlyBlockedSlot";
                                                type3Back = "BlockedSlot";
                                                tag3Back = slot.ID.ToString();
                                            }

                                            if (col4Back == "")
                                            {
                                                col4Back = "TurnTimesOnlyBlockedSlot";
                                                type4Back = "BlockedSlot";
                                                tag4Back = slot.ID.ToString();
                                            }
                                            if (col5Back == "")
                                            {
                                                col5Back = "TurnTimesOnlyBlockedSlot";
                                                type5Back = "BlockedSlot";
                                                tag5Back = slot.ID.ToString();
                                            }
                                        }
                                    }
                                }

                            }

                            // Back events in a booked row are also drawn as the generic
                            // EventBlock, whatever their type. The type-specific colours appear
                            // only on rows without back bookings.
                            if (eventSlotBack != null && eventSlotBack.Count > 0)
                            {
                                foreach (var slot in eventSlotBack)
                                {
                                    string SlotstartTime = slot.StartTime;
                                    string SlotendTime = slot.EndTime;
                                    TimeSpan start = TimeSpan.Parse(SlotstartTime);
                                    TimeSpan end = TimeSpan.Parse(SlotendTime);
                                    if (start <= currentSlotTime && end > currentSlotTime && !isSlotExists)
                                    {

                                        if (col1Back == "")
                                        {
                                            col1Back = "EventBlock";
                                            type1Back = "EventBooking";
                                            tag1Back = slot.ID.ToString();
                                        }
                                        if (col2Back == "")
                                        {
                                            col2Back = "EventBlock";
                                            type2Back = "EventBooking";
                                            tag2Back = slot.ID.ToString();
                                        }
                                        if (col3Back == "")
                                        {
                                            col3Back = "EventBlock";
                                            type3Back = "EventBooking";
                                            tag3Back = slot.ID.ToString();
                                        }

                                        if (col4Back == "")
                                        {
                                            col4Back = "EventBlock";
                                            type4Back = "EventBooking";
                                            tag4Back = slot.ID.ToString();
                                        }
                                        if (col5Back == "")
                                        {
                                            col5Back = "EventBlock";
                                            type5Back = "EventBooking";
                                            tag5Back = slot.ID.ToString();
                                        }

                                    }
                                }
                            }
                        }
                    }
                    // As on the front, these three passes change nothing on a row with back
                    // bookings. The steps above ran after the last booking and already gave every
                    // free column to the covering slots. These passes shape rows without back
                    // bookings: blocks first, then events, then group bookings.
                    if (blockSlotBack != null && blockSlotBack.Count > 0)
                    {
                        foreach (var slot in blockSlotBack)
                        {
                            string SlotstartTime = slot.StartTime;
                            string SlotendTime = slot.EndTime;
                            TimeSpan start = TimeSpan.Parse(SlotstartTime);
                            TimeSpan end = TimeSpan.Parse(SlotendTime);
                            if (start <= currentSlotTime && end > currentSlotTime)
                            {

                                // Example on a row without back bookings: a covering
                                // NoTeeTimesBlock sets all five back columns to BlockedSlot with
                                // the block's ID, while the front columns of the same row may
                                // still show players.
                                if (slot.BlockType == "NoTeeTimesBlock")
                                {
                                    if (col1Back == "")
                                    {
                                        col1Back = "BlockedSlot";
                                        type1Back = "BlockedSlot";
                                        tag1Back = slot.ID.ToString();
                                    }
                                    if (col2Back == "")
                                    {
                                        col2Back = "BlockedSlot";
                                        type2Back = "BlockedSlot";
                                        tag2Back = slot.ID.ToString();
                                    }
                                    if (col3Back == "")
                                    {
                                        col3Back = "BlockedSlot";
                                        type3Back = "BlockedSlot";
                                        tag3Back = slot.ID.ToString();
                                    }

                                    if (col4Back == "")
                                    {
                                        col4Back = "BlockedSlot";
                                        type4Back = "BlockedSlot";
                                        tag4Back = slot.ID.ToString();
                                    }
                                    if (col5Back == "")
                                    {
                                        col5Back = "BlockedSlot";
                                        type5Back = "BlockedSlot";
                                        tag5Back = slot.ID.ToString();
                                    }

                                }
                                if (slot.BlockType == "9HolesOnlyBlock")
                                {
                                    if (col1Back == "")
                                    {
                                        col1Back = "9HolesOnlyBlockedSlot";
                                        type1Back = "BlockedSlot";
                                        tag1Back = slot.ID.ToString();
                                    }
                                    if (col2Back == "")
                                    {
                                        col2Back = "9HolesOnlyBlockedSlot";
                                        type2Back = "BlockedSlot";
                                        tag2Back = slot.ID.ToString();
                                    }
                                    if (col3Back == "")
                                    {
                                        col3Back = "9HolesOnlyBlockedSlot";
                                        type3Back = "BlockedSlot";
                                        tag3Back = slot.ID.ToString();
                                    }

                                    if (col4Back == "")
                                    {
                                        col4Back = "9HolesOnlyBlockedSlot";
                                        type4Back = "BlockedSlot";
                                        tag4Back = slot.ID.ToString();
                                    }
                                    if (col5Back == "")
                                    {
                                        col5Back = "9HolesOnlyBlockedSlot";
                                        type5Back = "BlockedSlot";
                                        tag5Back = slot.ID.ToString();
                                    }
                                }
                                if (slot.BlockType == "18HolesOnlyBlock")
                                {
                                    if (col1Back == "")
                                    {
                                        col1Back = "18HolesOnlyBlockedSlot";
                                        type1Back = "BlockedSlot";
                                        tag1Back = slot.ID.ToString();
                                    }
                                    if (col2Back == "")
                                    {
                                        col2Back = "18HolesOnlyBlockedSlot";
                                        type2Back = "BlockedSlot";
                                        tag2Back = slot.ID.ToString();
                                    }
                                    if (col3Back == "")
                                    {
                                        col3Back = "18HolesOnlyBlockedSlot";
                                        type3Back = "BlockedSlot";
                                        tag3Back = slot.ID.ToString();
                                    }

                                    if (col4Back == "")
                                    {
                                        col4Back = "18HolesOnlyBlockedSlot";
                                        type4Back = "BlockedSlot";
                                        tag4Back = slot.ID.ToString();
                                    }
                                    if (col5Back == "")
                                    {
                                        col5Back = "18HolesOnlyBlockedSlot";
                                        type5Back = "BlockedSlot";
                                        tag5Back = slot.ID.ToString();
                                    }
                                }
                                if (slot.BlockType == "NoOnlineBookings")
                                {
                                    if (col1Back == "")
                                    {
                                        col1Back = "NoOnlineBookingBlockedSlot";
                                        type1Back = "BlockedSlot";
                                        tag1Back = slot.ID.ToString();
                                    }
                                    if (col2Back == "")
                                    {
                                        col2Back = "NoOnlineBookingBlockedSlot";
                                        type2Back = "BlockedSlot";
                                        tag2Back = slot.ID.ToString();
                                    }
                                    if (col3Back == "")
                                    {
                                        col3Back = "NoOnlineBookingBlockedSlot";
                                        type3Back = "BlockedSlot";
                                        tag3Back = slot.ID.ToString();
                                    }

                                    if (col4Back == "")
                                    {
                                        col4Back = "NoOnlineBookingBlockedSlot";
                                        type4Back = "BlockedSlot";
                                        tag4Back = slot.ID.ToString();
                                    }
                                    if (col5Back == "")
                                    {
                                        col5Back = "NoOnlineBookingBlockedSlot";
                                        type5Back = "BlockedSlot";
                                        tag5Back = slot.ID.ToString();
                                    }
                                }
                                if (slot.BlockType == "TurnTimesOnlyBlock")
                                {
                                    if (col1Back == "")
                                    {
                                        col1Back = "TurnTimesOnlyBlockedSlot";
                                        type1Back = "BlockedSlot";
                                        tag1Back = slot.ID.ToString();
                                    }
                                    if (col2Back == "")
                                    {
                                        col2Back = "TurnTimesOnlyBlockedSlot";
                                        type2Back = "BlockedSlot";
                                        tag2Back = slot.ID.ToString();
                                    }
                                    if (col3Back == "")
                                    {
                                        col3Back = "TurnTimesOnlyBlockedSlot";
                                        type3Back = "BlockedSlot";
                                        tag3Back = slot.ID.ToString();
                                    }

                                    if (col4Back == "")
                                    {
                                        col4Back = "TurnTimesOnlyBlockedSlot";
                                        type4Back = "BlockedSlot";
                                        tag4Back = slot.ID.ToString();
                                    }
                                    if (col5Back == "")
                                    {
                                        col5Back = "TurnTimesOnlyBlockedSlot";
                                        type5Back = "BlockedSlot";
                                        tag5Back = slot.ID.ToString();
                                    }
                                }
                            }
                        }
                    }

                    // Back events use the same type mapping as the front. A null or empty type is
                    // drawn as GolfOutingColor, and an unknown type draws nothing and leaves the
                    // columns to a group booking.
                    if (eventSlotBack != null && eventSlotBack.Count > 0)
                    {
                        foreach (var slot in eventSlotBack)
                        {
                            string SlotstartTime = slot.StartTime;
                            string SlotendTime = slot.EndTime;
                            TimeSpan start = TimeSpan.Parse(SlotstartTime);
                            TimeSpan end = TimeSpan.Parse(SlotendTime);
                            if (start <= currentSlotTime && end > currentSlotTime)
                            {



                                if (slot.FenvoriaEventType == "GolfOuting")
                                {
                                    if (col1Back == "")
                                    {
                                        col1Back = "GolfOutingColor";
                                        type1Back = "EventBooking";
                                        tag1Back = slot.ID.ToString();
                                    }
                                    if (col2Back == "")
                                    {
                                        col2Back = "GolfOutingColor";
                                        type2Back = "EventBooking";
                                        tag2Back = slot.ID.ToString();
                                    }
                                    if (col3Back == "")
                                    {
                                        col3Back = "GolfOutingColor";
                                        type3Back = "EventBooking";
                                        tag3Back = slot.ID.ToString();
                                    }

                                    if (col4Back == "")
                                    {
                                        col4Back = "GolfOutingColor";
                                        type4Back = "EventBooking";
                                        tag4Back = slot.ID.ToString();
                                    }
                                    if (col5Back == "")
                                    {
                                        col5Back = "GolfOutingColor";
                                        type5Back = "EventBooking";
                                        tag5Back = slot.ID.ToString();
                                    }
                                }

                                if (string.IsNullOrEmpty(slot.FenvoriaEventType))
                                {
                                    if (col1Back == "")
                                    {
                                        col1Back = "GolfOutingColor";
                                        type1Back = "EventBooking";
                                        tag1Back = slot.ID.ToString();
                                    }
                                    if (col2Back == "")
                                    {
                                        col2Back = "GolfOutingColor";
                                        type2Back = "EventBooking";
                                        tag2Back = slot.ID.ToString();
                                    }
                                    if (col3Back == "")
                                    {
                                        col3Back = "GolfOutingColor";
                                        type3Back = "EventBooking";
                                        tag3Back = slot.ID.ToString();
                                    }

                                    if (col4Back == "")
                                    {
                                        col4Back = "GolfOutingColor";
                                        type4Back = "EventBooking";
                                        tag4Back = slot.ID.ToString();
                                    }
                                    if (col5Back == "")
                                    {
                                        col5Back = "GolfOutingColor";
                                        type5Back = "EventBooking";
                                        tag5Back = slot.ID.ToString();
                                    }
                                }

                                if (slot.FenvoriaEventType == "GolfLeague")
                                {
                                    if (col1Back == "")
                                    {
                                        col1Back = "GolfLeagueColor";
                                        type1Back = "EventBooking";
                                        tag1Back = slot.ID.ToString();
                                    }
                                    if (col2Back == "")
                                    {
                                        col2Back = "GolfLeagueColor";
                                        type2Back = "EventBooking";
                                        tag2Back = slot.ID.ToString();
                                    }
                                    if (col3Back == "")
                                    {
                                        col3Back = "GolfLeagueColor";
                                        type3Back = "EventBooking";
                                        tag3Back = slot.ID.ToString();
                                    }

                                    if (col4Back == "")
                                    {
                                        col4Back = "GolfLeagueColor";
                                        type4Back = "EventBooking";
                                        tag4Back = slot.ID.ToString();
                                    }
                                    if (col5Back == "")
                                    {
                                        col5Back = "GolfLeagueColor";
                                        type5Back = "EventBooking";
                                        tag5Back = slot.ID.ToString();
                                    }
                                }
                            }
                        }
                    }
                    // Back group bookings come last and show only where no known block kind or
                    // drawn event covers the row. As with the other steps, the first covering
                    // group in list order takes all the free columns.
                    if (groupSlotBack != null && groupSlotBack.Count > 0)
                    {
                        foreach (var slot in groupSlotBack)
                        {
                            string SlotstartTime = slot.StartTime;
                            string SlotendTime = slot.EndTime;
                            TimeSpan start = TimeSpan.Parse(SlotstartTime);
                            TimeSpan end = TimeSpan.Parse(SlotendTime);
                            if (start <= currentSlotTime && end > currentSlotTime && slot.HoleGroup.ToLower() == "back" && !isSlotExists)
                            {
                                if (col1Back == "")
                                {
                                    col1Back = "GroupBooking";
                                    type1Back = "GroupBooking";
                                    tag1Back = slot.ID.ToString();
                                }
                                if (col2Back == "")
                                {
                                    col2Back = "GroupBooking";
                                    type2Back = "GroupBooking";
                                    tag2Back = slot.ID.ToString();
                                }
                                if (col3Back == "")
                                {
                                    col3Back = "GroupBooking";
                                    type3Back = "GroupBooking";
                                    tag3Back = slot.ID.ToString();
                                }

                                if (col4Back == "")
                                {
                                    col4Back = "GroupBooking";
                                    type4Back = "GroupBooking";
                                    tag4Back = slot.ID.ToString();
                                }
                                if (col5Back == "")
                                {
                                    col5Back = "GroupBooking";
                                    type5Back = "GroupBooking";
                                    tag5Back = slot.ID.ToString();
                                }
                            }
                        }
                    }


                    // The row is added only after both sides are complete, so each entry pairs the
                    // front and back columns of the same time label.
                    HeatMapTeebookingSlots.Add(new HeatMapTeeBookingData
                    {
                        FrontSlotDetails = new FrontSlotDetails
                        {
                            TimeFront = timeFront,
                            col1Front = col1Front,
                            col2Front = col2Front,
                            col3Front = col3Front,
                            col4Front = col4Front,
                            col5Front = col5Front,
                            tag1Front = tag1Front,
                            tag2Front = tag2Front,
                            tag3Front = tag3Front,
                            tag4Front = tag4Front,
                            tag5Front = tag5Front,
                            type1Front = type1Front,
                            type2Front = type2Front,
                            type3Front = type3Front,
                            type4Front = type4Front,
                            type5Front = type5Front,
                        },
                        BackSlotDetails = new BackSlotDetails
                        {
                            TimeBack = timeBack,
                            col1Back = col1Back,
                            col2Back = col2Back,
                            col3Back = col3Back,
                            col4Back = col4Back,
                            col5Back = col5Back,
                            tag1Back = tag1Back,
                            tag2Back = tag2Back,
                            tag3Back = tag3Back,
                            tag4Back = tag4Back,
                            tag5Back = tag5Back,
                            type1Back = type1Back,
                            type2Back = type2Back,
                            type3Back = type3Back,
                            type4Back = type4Back,
                            type5Back = type5Back,
                        },
                    });

                    // All strings are reset after each row because they live outside the loop.
                    // Without this reset, the next row would start with full columns, every == ""
                    // test would fail, and the previous row's values would repeat.
                    timeFront = "";
                    col1Front = "";
                    col2Front = "";
                    col3Front = "";
                    col4Front = "";
                    col5Front = "";
                    tag1Front = "";
                    tag2Front = "";
                    tag3Front = "";
                    tag4Front = "";
                    tag5Front = "";
                    type1Front = "";
                    type2Front = "";
                    type3Front = "";
                    type4Front = "";
                    type5Front = "";

                    // The back strings are reset for the same reason. Both time labels are reset
                    // as well, although each row assigns them again at the top.
                    timeBack = "";
                    col1Back = "";
                    col2Back = "";
                    col3Back = "";
                    col4Back = "";
                    col5Back = "";
                    tag1Back = "";
                    tag2Back = "";
                    tag3Back = "";
                    tag4Back = "";
                    tag5Back = "";
                    type1Back = "";
                    type2Back = "";
                    type3Back = "";
                    type4Back = "";
                    type5Back = "";

                    // Moves to the next row's start. The loop ends when this reaches or passes
                    // EndTime, so a final partial interval still gets a row if it starts before
                    // EndTime. Example: 07:00 to 07:25 with 10 minutes gives rows at 07:00, 07:10
                    // and 07:20.
                    currentSlotTime = nextSlotTime;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, and the new empty collection replaces the one holding
                // partial rows. The property therefore ends up empty rather than holding the rows
                // built before the failure.
                ApplicationLogger.Error(ex);
                HeatMapTeebookingSlots = new ObservableCollection<HeatMapTeeBookingData>();
            }
            // Raised after the try and catch, so subscribers are told on success and on failure
            // alike. The ?. operator skips the call when no handler is attached.
            UpdateDataEvent?.Invoke(this, new LoadEventArgs());

        }
    }
}
