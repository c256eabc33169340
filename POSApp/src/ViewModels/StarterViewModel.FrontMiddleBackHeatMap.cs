/*
 * Builds the starter screen's heat map. It makes one row for each tee-time slot from StartTime up
 * to EndTime, and each row has a front, a middle and a back side with a time label and five status
 * columns. For each slot and side, appointments that start inside the slot put their members'
 * check-in status, or NoShow, into the columns in order. Group bookings, blocked slots and event
 * schedules from the day's bookings response then fill any columns still empty, and the first
 * filler to reach a column keeps it. The rows go into HeatMapTeebookingSlots, and UpdateDataEvent
 * is raised whether building succeeds or fails.
 */
using POSApp.ApplicationModules.Logging;
using POSApp.Data.DataModels;
using POSApp.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Threading;

namespace POSApp.ViewModels
{
    public partial class StarterViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Starter SCreen
        /// <summary>
        /// Rebuilds HeatMapTeebookingSlots from scratch and then raises UpdateDataEvent. It reads
        /// StartTime, EndTime, TeeTimeInterval, the Appointments, AppointmentsMiddle and
        /// AppointmentsBack collections, and the tee sheet data held in ApplicationData.Instance,
        /// so all of these must be loaded before the call. The loop handles one slot per pass and
        /// builds the front, middle and back sides in that order, each in its own set of local
        /// strings, before it appends the finished row. Any exception leaves the collection empty
        /// rather than half built.
        /// </summary>
        public void addFrontMiddleBackData()
        {
            // A new collection instance is assigned instead of clearing the old one, so anything
            // still holding the previous collection keeps the previous rows. Each pass of the slot
            // loop below appends exactly one row to this new instance.
            HeatMapTeebookingSlots = new ObservableCollection<StarterHeatMapTeeBookingData>();
            // All the work, from copying the response lists to appending rows, sits in this try. A
            // failure at any step falls to the catch and leaves an empty heat map, for example a
            // null response Record, a null HoleGroup on any copied entry, or a time string that
            // TimeSpan.Parse rejects.
            try
            {
                var Interval1 = Convert.ToInt32(ApplicationData.Instance.TeeSheetSettings.MaxNumber);
                var playersbookingsettings = ApplicationData.Instance.TeeSheetSettings.PlayerValidationList;

                // The Newtonsoft.Json round trip builds new lists of new TeeBlockedSlot objects,
                // so the filtering below works on copies and never touches the objects held by the
                // shared response. If TeeBookingsOnDateResponse or its Record is null, this
                // property access throws and the catch takes over.
                var TeeBookingBlockedSlotsList1 = JsonConvert.DeserializeObject<List<TeeBlockedSlot>>(JsonConvert.SerializeObject(ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBlockedSlots));
                // Group bookings are copied the same way. Each copy keeps its HoleGroup and its
                // StartTime and EndTime strings, and those strings are parsed again for every slot
                // below.
                var TeeGroupBookingSlotList1 = JsonConvert.DeserializeObject<List<TeeGroupBookingSlot>>(JsonConvert.SerializeObject(ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots));
                // Event schedules are copied the same way. Each one has a HoleGroup, string start
                // and end times, and an event type that is later used to choose the colour marker.
                var eventSchedulesList1 = JsonConvert.DeserializeObject<List<EventSchedule>>(JsonConvert.SerializeObject(ApplicationData.Instance.TeeBookingsOnDateResponse.Record.EventSchedules));


                // These eighteen strings are the cells of the row being built: a time label and
                // five columns for each of the front, middle and back sides. An empty string means
                // the column is still free. Every overlay below writes only into a column that
                // equals "" exactly, so whatever fills a column first keeps it.
                string col1Front = "";
                string col2Front = "";
                string col3Front = "";
                string col4Front = "";
                string col5Front = "";
                string TimeFront = "";

                string TimeMiddle = "";
                string col1Middle = "";
                string col2Middle = "";
                string col3Middle = "";
                string col4Middle = "";
                string col5Middle = "";


                string TimeBack = "";
                string col1Back = "";
                string col2Back = "";
                string col3Back = "";
                string col4Back = "";
                string col5Back = "";
                // currentSlotTime is the start of the slot being built, as a time of day. It moves
                // forward by one interval at the bottom of each pass.
                TimeSpan currentSlotTime = this.StartTime;
                currentSlotTime = this.StartTime;
                // A slot gets a row only while its start is before EndTime, so EndTime itself
                // never gets a row. With StartTime 07:00, EndTime 08:00 and a 10-minute interval,
                // the rows are 07:00, 07:10 and so on up to 07:50, six in all. With EndTime 07:55
                // the last row is still 07:50, and its window reaches 08:00.
                while (currentSlotTime < EndTime)
                {
                    // nextSlotTime is the exclusive end of this slot and bounds the appointment
                    // windows below. Interval.Value is a number of minutes: with 10, a 07:00 slot
                    // ends at 07:10. Blocks, events and group bookings do not use this end; they
                    // test only the slot start.
                    var nextSlotTime = currentSlotTime.Add(new TimeSpan(0, TeeTimeInterval.Interval.Value, 0));

                    // bligSlot is true only while a side's appointment members are being placed.
                    // Each side sets it back to false before it runs its overlay checks.
                    bool bligSlot = false;
                    // DateTime.Today only supplies a date, so that the time of day can be
                    // formatted with a 12-hour clock. The date itself does not appear in the
                    // label.
                    var todaysslot = DateTime.Today;
                    // "hh:mm tt" gives a zero-padded 12-hour time followed by the current
                    // culture's AM/PM designator. For example, 07:00 becomes "07:00 AM" and 13:30
                    // becomes "01:30 PM". All three sides get the same label for the slot.
                    TimeFront = todaysslot.Add(currentSlotTime).ToString("hh:mm tt");
                    TimeMiddle = todaysslot.Add(currentSlotTime).ToString("hh:mm tt");
                    TimeBack = todaysslot.Add(currentSlotTime).ToString("hh:mm tt");


                    // Only the time of day of each appointment's Start is compared, and the window
                    // is half-open. For a 07:10 slot with a 10-minute interval, starts at 07:10
                    // and 07:19 count here, and a start at 07:20 goes to the next row. An
                    // appointment that starts before StartTime, or at or after the last slot's
                    // end, appears in no row.
                    var APointmentsList = Appointments.Where(x => x.Start.TimeOfDay >= currentSlotTime && x.Start.TimeOfDay < nextSlotTime).ToList();
                    // The front lists are picked from the copies by HoleGroup "front", ignoring
                    // letter case. The filter does not depend on the slot, so every pass produces
                    // the same three front lists. An entry whose HoleGroup is null makes ToLower
                    // throw, and through the catch the whole heat map comes out empty.
                    var TeeGroupBookingList = TeeGroupBookingSlotList1.Where(x => x.HoleGroup.ToLower() == "front".ToLower()).ToList();
                    var TeeBookingBlockedSlotsList = TeeBookingBlockedSlotsList1.Where(x => x.HoleGroup.ToLower() == "front".ToLower()).ToList();
                    var eventSchedulesList = eventSchedulesList1.Where(x => x.HoleGroup.ToLower() == "front".ToLower()).ToList();

                    #region FrontReserveValidation

                    // The front side takes the appointment path only when at least one front
                    // appointment starts inside this slot. Otherwise its columns stay empty until
                    // the overlay passes after this region fill them.
                    if (APointmentsList.Count > 0)
                    {
                        bligSlot = true;
                        // Mindex is shared by every appointment in the slot and is never reset
                        // between them, so members are laid across the five columns in appointment
                        // order. If appointment A has two members and B has three, A fills columns
                        // 1 and 2 and B fills columns 3 to 5. A sixth member still increments
                        // Mindex but is written to no column.
                        int Mindex = 0;

                        // Appointments are visited in the order of the Appointments collection.
                        // That order decides which booking gets the first columns when more than
                        // one booking starts in the same slot.
                        foreach (var Appointment in APointmentsList)
                        {
                            // CompareTo is positive when one hour before now is later than Start,
                            // that is, when the appointment started more than an hour ago. At
                            // 10:30, a 09:15 start qualifies because 09:30 is later than 09:15,
                            // but a 09:45 start does not. Start is compared as a full DateTime, so
                            // its date counts: a start on an earlier date always qualifies and one
                            // on a later date never does.
                            if (DateTime.Now.AddHours(-1).CompareTo(Appointment.Start) > 0)
                            {
                                // Only an appointment whose Status text equals
                                // SortByFilter.Reserved.ToString() exactly, by case-sensitive
                                // comparison, takes the NoShow path. Any other status, even on an
                                // appointment more than an hour late, falls through and shows its
                                // members' own check-in statuses.
                                if (Appointment.Status == SortByFilter.Reserved.ToString())
                                {
                                    // Each member of a late reserved appointment takes the next
                                    // column and marks it NoShow. It advances the same shared
                                    // index that the normal path uses, so a following appointment
                                    // continues in the next column.
                                    foreach (var Member in Appointment.MemBerList)
                                    { 
                                        // The five index tests map index 0 to 4 onto columns 1 to
                                        // 5. An index of 5 or more matches none of them, so that
                                        // member is counted but not shown.
                                        if (Mindex == 0)
                                        {
                                            col1Front = "NoShow";
                                        }
                                        if (Mindex == 1)
                                        {
                                            col2Front = "NoShow";
                                        }
                                        if (Mindex == 2)
                                        {
                                            col3Front = "NoShow";
                                        }
                                        if (Mindex == 3)
                                        {
                                            col4Front = "NoShow";
                                        }
                                        if (Mindex == 4)
                                        {
                                            col5Front = "NoShow";
                                        }
                                        Mindex++;

                                    }
                                    // continue skips the normal member loop below. Without it, the
                                    // same late reserved appointment would be written a second
                                    // time with its members' own statuses, in the next columns.
                                    continue;
                                }
                                
                            }

                                // The normal path copies each member's CheckInStatus into the next
                                // column and overwrites whatever was there. A null status is
                                // stored as null, and null does not equal "", so no later overlay
                                // fills that column. An empty status leaves the column free for
                                // group bookings, blocks and events.
                                foreach (var Member in Appointment.MemBerList)
                                {
                                if (Mindex == 0)
                                {
                                    col1Front = Member.CheckInStatus;
                                }
                                if (Mindex == 1)
                                {
                                    col2Front = Member.CheckInStatus;
                                }
                                if (Mindex == 2)
                                {
                                    col3Front = Member.CheckInStatus;
                                }
                                if (Mindex == 3)
                                {
                                    col4Front = Member.CheckInStatus;
                                }
                                if (Mindex == 4)
                                {
                                    col5Front = Member.CheckInStatus;
                                }
                                // The index is incremented for every member, including those past
                                // the fifth, so it can grow beyond 4. Once it does, later members
                                // in the slot write nothing.
                                Mindex++;
                            }
                        }
                        // bligSlot is reset before the overlays, so every bligSlot == false test
                        // in the rest of this branch holds. The overlays can then fill the columns
                        // that members left empty.
                        bligSlot = false;
                        // Inside the appointment branch the fill order is group booking, then
                        // blocked slot, then event. Take one two-member appointment in a slot that
                        // a front group booking covers: columns 3 to 5 become GroupBooking, and
                        // the block and event checks after it find nothing left to fill.
                        if (TeeGroupBookingList != null && TeeGroupBookingList.Count > 0)
                        {
                            foreach (var GroupSlot in TeeGroupBookingList)
                            {
                                var start_time = GroupSlot.StartTime;
                                var end_time = GroupSlot.EndTime;
                                // TimeSpan.Parse reads a time-of-day string such as "08:00" or
                                // "08:00:00". A null or malformed value throws, and through the
                                // catch the whole heat map comes out empty.
                                var gStart = TimeSpan.Parse(start_time);
                                var gEnd = TimeSpan.Parse(end_time);
                                // A group booking covers the slot when its start is at or before
                                // the slot and its end is after it; the end is exclusive. The
                                // "front" test ignores case, as the filter above does.
                                if ((gStart <= currentSlotTime) && (gEnd > currentSlotTime) && (GroupSlot.HoleGroup.ToLower() == "front") && bligSlot == false)
                                {
                                    // Each column is tested on its own, so columns that members
                                    // hold keep their status and only the remaining empty columns
                                    // take the marker.
                                    if (col1Front == "")
                                    {
                                        col1Front = "GroupBooking";
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "GroupBooking";
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "GroupBooking";
                                    }
                                    if (col4Front == "")
                                    {
                                        col4Front = "GroupBooking";
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "GroupBooking";
                                    }
                                }
                            }
                        }
                        // Blocked slots use the same coverage test on the slot start only, with
                        // the end excluded. A block from 08:00 to 09:00 covers the 08:00 and 08:50
                        // rows but not the 09:00 row. With a 10-minute interval, a block from
                        // 08:05 to 08:08 covers no row at all, because no slot start falls inside
                        // it.
                        if (TeeBookingBlockedSlotsList != null && TeeBookingBlockedSlotsList.Count > 0)
                        {
                            foreach (var BlockedSlot in TeeBookingBlockedSlotsList)
                            {
                                var start_time = BlockedSlot.StartTime;
                                var end_time = BlockedSlot.EndTime;
                                var blStart = TimeSpan.Parse(start_time);
                                var blEnd = TimeSpan.Parse(end_time);
                                // Coverage is blStart <= currentSlotTime < blEnd. A block whose
                                // end is not after its start never covers any slot.
                                if ((blStart <= currentSlotTime) && (blEnd > currentSlotTime))
                                {
                                    // Five block types are recognised, and each has its own
                                    // marker. A block of any other type can cover the slot and
                                    // still change nothing. Because every marker fills only empty
                                    // columns, when several blocks cover one slot the first
                                    // matching block in list order decides the marker.
                                    if (BlockedSlot.BlockType == "NoTeeTimesBlock" && bligSlot == false)
                                    {
                                        if (col1Front == "")
                                        {
                                            col1Front = "BlockedSlot";
                                        }
                                        if (col2Front == "")
                                        {
                                            col2Front = "BlockedSlot";
                                        }
                                        if (col3Front == "")
                                        {
                                            col3Front = "BlockedSlot";
                                        }
                                        if (col4Front == "")
                                        {
                                            col4Front = "BlockedSlot";
                                        }
                                        if (col5Front == "")
                                        {
                                            col5Front = "BlockedSlot";
                                        }
                                    }

                                    // A 9HolesOnlyBlock gets its own marker. That marker lands
                                    // only in columns that members, a group booking or an earlier
                                    // block have not already filled.
                                    if (BlockedSlot.BlockType == "9HolesOnlyBlock" && bligSlot == false)
                                    {
                                        if (col1Front == "")
                                        {
                                            col1Front = "9HolesOnlyBlockedSlot";
                                        }
                                        if (col2Front == "")
                                        {
                                            col2Front = "9HolesOnlyBlockedSlot";
                                        }
                                        if (col3Front == "")
                                        {
                                            col3Front = "9HolesOnlyBlockedSlot";
                                        }
                                        if (col4Front == "")
                                        {
                                            col4Front = "9HolesOnlyBlockedSlot";
                                        }
                                        if (col5Front == "")
                                        {
                                            col5Front = "9HolesOnlyBlockedSlot";
                                        }
                                    }

                                    // 18HolesOnlyBlock follows the same rule with its own marker.
                                    if (BlockedSlot.BlockType == "18HolesOnlyBlock" && bligSlot == false)
                                    {
                                        if (col1Front == "")
                                        {
                                            col1Front = "18HolesOnlyBlockedSlot";
                                        }
                                        if (col2Front == "")
                                        {
                                            col2Front = "18HolesOnlyBlockedSlot";
                                        }
                                        if (col3Front == "")
                                        {
                                            col3Front = "18HolesOnlyBlockedSlot";
                                        }
                                        if (col4Front == "")
                                        {
                                            col4Front = "18HolesOnlyBlockedSlot";
                                        }
                                        if (col5Front == "")
                                        {
                                            col5Front = "18HolesOnlyBlockedSlot";
                                        }
                                    }

                                    // The marker text, NoOnlineBookingBlockedSlot, is not just the
                                    // block type text with a suffix added: the final s of
                                    // NoOnlineBookings is dropped. Compare against the marker when
                                    // reading the columns.
                                    if (BlockedSlot.BlockType == "NoOnlineBookings" && bligSlot == false)
                                    {
                                        if (col1Front == "")
                                        {
                                            col1Front = "NoOnlineBookingBlockedSlot";
                                        }
                                        if (col2Front == "")
                                        {
                                            col2Front = "NoOnlineBookingBlockedSlot";
                                        }
                                        if (col3Front == "")
                                        {
                                            col3Front = "NoOnlineBookingBlockedSlot";
                                        }
                                        if (col4Front == "")
                                        {
                                            col4Front = "NoOnlineBookingBlockedSlot";
                                        }
                                        if (col5Front == "")
                                        {
                                            col5Front = "NoOnlineBookingBlockedSlot";
                                        }
                                    }

                                    // TurnTimesOnlyBlock is the last recognised type. Any block
                                    // type outside these five leaves the columns for the event
                                    // check.
                                    if (BlockedSlot.BlockType == "TurnTimesOnlyBlock" && bligSlot == false)
                                    {
                                        if (col1Front == "")
                                        {
                                            col1Front = "TurnTimesOnlyBlockedSlot";
                                        }
                                        if (col2Front == "")
                                        {
                                            col2Front = "TurnTimesOnlyBlockedSlot";
                                        }
                                        if (col3Front == "")
                                        {
                                            col3Front = "TurnTimesOnlyBlockedSlot";
                                        }
                                        if (col4Front == "")
                                        {
                                            col4Front = "TurnTimesOnlyBlockedSlot";
                                        }
                                        if (col5Front == "")
                                        {
                                            col5Front = "TurnTimesOnlyBlockedSlot";
                                        }
                                    }

                                }
                            }
                        }
                        // Inside the appointment branch, a covering front event fills the free
                        // columns with the generic EventBlock marker, whatever its event type. The
                        // type-specific colours further down apply only to columns that are still
                        // empty at that point.
                        if (eventSchedulesList != null && eventSchedulesList.Count > 0)
                        {
                            foreach (var slot in eventSchedulesList)
                            {
                                var startTime = slot.StartTime;
                                var endTime = slot.EndTime;
                                var Start = TimeSpan.Parse(startTime);
                                var End = TimeSpan.Parse(endTime);
                                // Events use the same coverage test: the start is included and the
                                // end is excluded.
                                if (Start <= currentSlotTime && End > currentSlotTime && bligSlot == false)
                                {
                                    if (col1Front == "")
                                    {
                                        col1Front = "EventBlock";
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "EventBlock";
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "EventBlock";
                                    }
                                    if (col4Front == "")
                                    {
                                        col4Front = "EventBlock";
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "EventBlock";
                                    }
                                }
                            }
                        }
                    }
                    #endregion FrontReserveValidation

                    // This pass runs for every slot, with or without appointments. When the
                    // appointment branch has already run, every case this pass can match has
                    // filled its columns, so in practice it decides the front columns only for
                    // slots that had no appointments. In those slots a blocked slot takes
                    // precedence over events and group bookings.
                    if (TeeBookingBlockedSlotsList != null && TeeBookingBlockedSlotsList.Count > 0)
                    {
                        foreach (var BlockedSlot in TeeBookingBlockedSlotsList)
                        {
                            var start_time = BlockedSlot.StartTime;
                            var end_time = BlockedSlot.EndTime;
                            var blStart = TimeSpan.Parse(start_time);
                            var blEnd = TimeSpan.Parse(end_time);
                            // As before, only the slot start has to fall inside the block: blStart
                            // <= currentSlotTime < blEnd.
                            if ((blStart <= currentSlotTime) && (blEnd > currentSlotTime))
                            {
                                // bligSlot is always false here. It was set false at the top of
                                // the pass or at the end of the appointment branch.
                                if (BlockedSlot.BlockType == "NoTeeTimesBlock" && bligSlot == false)
                                {
                                    if (col1Front == "")
                                    {
                                        col1Front = "BlockedSlot";
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "BlockedSlot";
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "BlockedSlot";
                                    }
                                    if (col4Front == "")
                                    {
                                        col4Front = "BlockedSlot";
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "BlockedSlot";
                                    }
                                }

                                // A 9-holes-only block marks all five free columns for the slot.
                                // In a slot without appointments that is all five columns, unless
                                // an earlier block in the list matched first.
                                if (BlockedSlot.BlockType == "9HolesOnlyBlock" && bligSlot == false)
                                {
                                    if (col1Front == "")
                                    {
                                        col1Front = "9HolesOnlyBlockedSlot";
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "9HolesOnlyBlockedSlot";
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "9HolesOnlyBlockedSlot";
                                    }
                                    if (col4Front == "")
                                    {
                                        col4Front = "9HolesOnlyBlockedSlot";
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "9HolesOnlyBlockedSlot";
                                    }
                                }

                                // The 18-holes-only marker, under the same first-block-wins rule.
                                if (BlockedSlot.BlockType == "18HolesOnlyBlock" && bligSlot == false)
                                {
                                    if (col1Front == "")
                                    {
                                        col1Front = "18HolesOnlyBlockedSlot";
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "18HolesOnlyBlockedSlot";
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "18HolesOnlyBlockedSlot";
                                    }
                                    if (col4Front == "")
                                    {
                                        col4Front = "18HolesOnlyBlockedSlot";
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "18HolesOnlyBlockedSlot";
                                    }
                                }

                                // NoOnlineBookings again maps to the NoOnlineBookingBlockedSlot
                                // marker.
                                if (BlockedSlot.BlockType == "NoOnlineBookings" && bligSlot == false)
                                {
                                    if (col1Front == "")
                                    {
                                        col1Front = "NoOnlineBookingBlockedSlot";
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "NoOnlineBookingBlockedSlot";
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "NoOnlineBookingBlockedSlot";
                                    }
                                    if (col4Front == "")
                                    {
                                        col4Front = "NoOnlineBookingBlockedSlot";
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "NoOnlineBookingBlockedSlot";
                                    }
                                }

                                // TurnTimesOnlyBlock marker. Blocks of unknown types fall through
                                // to the event and group passes.
                                if (BlockedSlot.BlockType == "TurnTimesOnlyBlock" && bligSlot == false)
                                {
                                    if (col1Front == "")
                                    {
                                        col1Front = "TurnTimesOnlyBlockedSlot";
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "TurnTimesOnlyBlockedSlot";
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "TurnTimesOnlyBlockedSlot";
                                    }
                                    if (col4Front == "")
                                    {
                                        col4Front = "TurnTimesOnlyBlockedSlot";
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "TurnTimesOnlyBlockedSlot";
                                    }
                                }

                            }
                        }
                    }
                    // Events that cover the slot colour the remaining empty columns according to
                    // the event type. With no appointments and no covering block, an outing from
                    // 08:00 to 10:00 fills all five front columns of each row from 08:00 to 09:50
                    // with GolfOutingColor.
                    if (eventSchedulesList != null && eventSchedulesList.Count > 0)
                    {
                        foreach (var slot in eventSchedulesList)
                        {
                            var startTime = slot.StartTime;
                            var endTime = slot.EndTime;
                            var Start = TimeSpan.Parse(startTime);
                            var End = TimeSpan.Parse(endTime);
                            // Unlike the earlier overlay tests, this coverage test has no bligSlot
                            // condition.
                            if (Start <= currentSlotTime && End > currentSlotTime)
                            {
                                // GolfOuting, and a null or empty event type, both give
                                // GolfOutingColor. GolfLeague gives GolfLeagueColor. Any other
                                // event type leaves the columns free for the group booking pass
                                // below. The comparisons are case-sensitive, so "golfouting"
                                // matches none of them.
                                if (slot.FenvoriaEventType == "GolfOuting")
                                {
                                    if (col1Front == "")
                                    {
                                        col1Front = "GolfOutingColor";
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "GolfOutingColor";
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "GolfOutingColor";
                                    }
                                    if (col4Front == "")
                                    {
                                        col4Front = "GolfOutingColor";
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "GolfOutingColor";
                                    }
                                }

                                // A missing or empty event type is shown with the same colour as
                                // an outing.
                                if(string.IsNullOrEmpty(slot.FenvoriaEventType)) 
                                {
                                    if (col1Front == "")
                                    {
                                        col1Front = "GolfOutingColor";
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "GolfOutingColor";
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "GolfOutingColor";
                                    }
                                    if (col4Front == "")
                                    {
                                        col4Front = "GolfOutingColor";
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "GolfOutingColor";
                                    }
                                }


                                // A league colours only the columns that no outing, unnamed event
                                // or block has already filled. If two events overlap, the one
                                // earlier in the list takes the columns.
                                if (slot.FenvoriaEventType == "GolfLeague")
                                {
                                    if (col1Front == "")
                                    {
                                        col1Front = "GolfLeagueColor";
                                    }
                                    if (col2Front == "")
                                    {
                                        col2Front = "GolfLeagueColor";
                                    }
                                    if (col3Front == "")
                                    {
                                        col3Front = "GolfLeagueColor";
                                    }
                                    if (col4Front == "")
                                    {
                                        col4Front = "GolfLeagueColor";
                                    }
                                    if (col5Front == "")
                                    {
                                        col5Front = "GolfLeagueColor";
                                    }
                                }
                            }
                        }
                    }

                    // In slots without appointments, group bookings come last, so they show only
                    // where no block or typed event covered the slot. In slots with appointments
                    // they were already applied inside the branch, ahead of blocks and events.
                    if (TeeGroupBookingList != null && TeeGroupBookingList.Count > 0)
                    {
                        foreach (var GroupSlot in TeeGroupBookingList)
                        {
                            var start_time = GroupSlot.StartTime;
                            var end_time = GroupSlot.EndTime;
                            var gStart = TimeSpan.Parse(start_time);
                            var gEnd = TimeSpan.Parse(end_time);
                            // The "front" test ignores case here too, as the filter does.
                            if ((gStart <= currentSlotTime) && (gEnd > currentSlotTime) && (GroupSlot.HoleGroup.ToLower() == "front") && bligSlot == false)
                            {
                                if (col1Front == "")
                                {
                                    col1Front = "GroupBooking";
                                }
                                if (col2Front == "")
                                {
                                    col2Front = "GroupBooking";
                                }
                                if (col3Front == "")
                                {
                                    col3Front = "GroupBooking";
                                }
                                if (col4Front == "")
                                {
                                    col4Front = "GroupBooking";
                                }
                                if (col5Front == "")
                                {
                                    col5Front = "GroupBooking";
                                }
                            }
                        }
                    }

                    #region MiddleReserveValidation

                    // The middle side starts with bligSlot cleared. It repeats the front steps,
                    // using AppointmentsMiddle and the middle lists, and writes into the middle
                    // columns.
                    bligSlot = false;

                    // The middle side uses the same half-open window [currentSlotTime,
                    // nextSlotTime) on the time of day, over AppointmentsMiddle. Middle bookings
                    // therefore never touch the front or back columns.
                    var APointmentsListMiddle = AppointmentsMiddle.Where(x => x.Start.TimeOfDay >= currentSlotTime && x.Start.TimeOfDay < nextSlotTime).ToList();

                    // The middle lists are picked from the same copies by HoleGroup "middle",
                    // ignoring case. An entry whose HoleGroup names another side is not seen here,
                    // so a front block never marks the middle columns.
                    var TeeGroupBookingListMiddle = TeeGroupBookingSlotList1.Where(x => x.HoleGroup.ToLower() == "middle".ToLower()).ToList();
                    var TeeBookingBlockedSlotsListMiddle = TeeBookingBlockedSlotsList1.Where(x => x.HoleGroup.ToLower() == "middle".ToLower()).ToList();
                    var eventSchedulesListMiddle = eventSchedulesList1.Where(x => x.HoleGroup.ToLower() == "middle".ToLower()).ToList();


                    // The appointment path gives members first claim on the middle columns for
                    // this slot only. The front result above is already fixed in its own variables
                    // and is not affected.
                    if (APointmentsListMiddle.Count > 0)
                    {
                        bligSlot = true;
                        // This Mindex is a new local counter for the middle side. It starts again
                        // at column 1, whatever the front side used.
                        int Mindex = 0;
                        foreach (var Appointment in APointmentsListMiddle)
                        {
                            // The late test is the same: the appointment's Start is more than one
                            // hour before now, judged on the full date and time.
                            if (DateTime.Now.AddHours(-1).CompareTo(Appointment.Start) > 0)
                            {
                                if (Appointment.Status == SortByFilter.Reserved.ToString())
                                {

                                    // A late reserved middle appointment marks its members'
                                    // columns NoShow, in member order.
                                    foreach (var Member in Appointment.MemBerList)
                                    {
                                        if (Mindex == 0)
                                        {
                                            col1Middle = "NoShow";
                                        }
                                        if (Mindex == 1)
                                        {
                                            col2Middle = "NoShow";
                                        }
                                        if (Mindex == 2)
                                        {
                                            col3Middle = "NoShow";
                                        }
                                        if (Mindex == 3)
                                        {
                                            col4Middle = "NoShow";
                                        }
                                        if (Mindex == 4)
                                        {
                                            col5Middle = "NoShow";
                                        }
                                        Mindex++;
                                    }
                                    // This skips the normal copy for this appointment only. The
                                    // next middle appointment continues from the current Mindex.
                                    continue;
                                }
                                
                            }

                                // Other middle appointments copy CheckInStatus member by member. A
                                // slot with three two-member appointments fills columns 1 to 5 and
                                // drops the last member.
                                foreach (var Member in Appointment.MemBerList)
                            {
                                if (Mindex == 0)
                                {
                                    col1Middle = Member.CheckInStatus;
                                }
                                if (Mindex == 1)
                                {
                                    col2Middle = Member.CheckInStatus;
                                }
                                if (Mindex == 2)
                                {
                                    col3Middle = Member.CheckInStatus;
                                }
                                if (Mindex == 3)
                                {
                                    col4Middle = Member.CheckInStatus;
                                }
                                if (Mindex == 4)
                                {
                                    col5Middle = Member.CheckInStatus;
                                }
                                Mindex++;
                            }
                        }
                        // bligSlot is cleared so the middle overlays inside this branch can run.
                        // They fill only what members left empty.
                        bligSlot = false;
                        // Inside the middle appointment branch the order is GroupBooking, then
                        // block markers, then EventBlock, each filling empty columns only.
                        if (TeeGroupBookingListMiddle != null && TeeGroupBookingListMiddle.Count > 0)
                        {
                            foreach (var GroupSlot in TeeGroupBookingListMiddle)
                            {
                                var start_time = GroupSlot.StartTime;
                                var end_time = GroupSlot.EndTime;
                                var gStart = TimeSpan.Parse(start_time);
                                var gEnd = TimeSpan.Parse(end_time);
                                // The group must cover the slot (start <= slot < end) and be
                                // "middle" in any case.
                                if ((gStart <= currentSlotTime) && (gEnd > currentSlotTime) && (GroupSlot.HoleGroup.ToLower() == "middle") && bligSlot == false)
                                {
                                    if (col1Middle == "")
                                    {
                                        col1Middle = "GroupBooking";
                                    }
                                    if (col2Middle == "")
                                    {
                                        col2Middle = "GroupBooking";
                                    }
                                    if (col3Middle == "")
                                    {
                                        col3Middle = "GroupBooking";
                                    }
                                    if (col4Middle == "")
                                    {
                                        col4Middle = "GroupBooking";
                                    }
                                    if (col5Middle == "")
                                    {
                                        col5Middle = "GroupBooking";
                                    }
                                }
                            }
                        }
                        // Middle blocked slots use the same five block types and markers as the
                        // front side. Other block types are ignored.
                        if (TeeBookingBlockedSlotsListMiddle != null && TeeBookingBlockedSlotsListMiddle.Count > 0)
                        {
                            foreach (var BlockedSlot in TeeBookingBlockedSlotsListMiddle)
                            {
                                var start_time = BlockedSlot.StartTime;
                                var end_time = BlockedSlot.EndTime;
                                var blStart = TimeSpan.Parse(start_time);
                                var blEnd = TimeSpan.Parse(end_time);
                                // The block must cover the slot start. A range that ends exactly
                                // at the slot start, such as 07:00 to 08:00 for the 08:00 row,
                                // does not count.
                                if ((blStart <= currentSlotTime) && (blEnd > currentSlotTime))
                                {
                                    if (BlockedSlot.BlockType == "NoTeeTimesBlock" && bligSlot == false)
                                    {
                                        if (col1Middle == "")
                                        {
                                            col1Middle = "BlockedSlot";
                                        }
                                        if (col2Middle == "")
                                        {
                                            col2Middle = "BlockedSlot";
                                        }
                                        if (col3Middle == "")
                                        {
                                            col3Middle = "BlockedSlot";
                                        }
                                        if (col4Middle == "")
                                        {
                                            col4Middle = "BlockedSlot";
                                        }
                                        if (col5Middle == "")
                                        {
                                            col5Middle = "BlockedSlot";
                                        }
                                    }

                                    if (BlockedSlot.BlockType == "9HolesOnlyBlock" && bligSlot == false)
                                    {
                                        if (col1Middle == "")
                                        {
                                            col1Middle = "9HolesOnlyBlockedSlot";
                                        }
                                        if (col2Middle == "")
                                        {
                                            col2Middle = "9HolesOnlyBlockedSlot";
                                        }
                                        if (col3Middle == "")
                                        {
                                            col3Middle = "9HolesOnlyBlockedSlot";
                                        }
                                        if (col4Middle == "")
                                        {
                                            col4Middle = "9HolesOnlyBlockedSlot";
                                        }
                                        if (col5Middle == "")
                                        {
                                            col5Middle = "9HolesOnlyBlockedSlot";
                                        }
                                    }

                                    if (BlockedSlot.BlockType == "18HolesOnlyBlock" && bligSlot == false)
                                    {
                                        if (col1Middle == "")
                                        {
                                            col1Middle = "18HolesOnlyBlockedSlot";
                                        }
                                        if (col2Middle == "")
                                        {
                                            col2Middle = "18HolesOnlyBlockedSlot";
                                        }
                                        if (col3Middle == "")
                                        {
                                            col3Middle = "18HolesOnlyBlockedSlot";
                                        }
                                        if (col4Middle == "")
                                        {
                                            col4Middle = "18HolesOnlyBlockedSlot";
                                        }
                                        if (col5Middle == "")
                                        {
                                            col5Middle = "18HolesOnlyBlockedSlot";
                                        }
                                    }

                                    if (BlockedSlot.BlockType == "NoOnlineBookings" && bligSlot == false)
                                    {
                                        if (col1Middle == "")
                                        {
                                            col1Middle = "NoOnlineBookingBlockedSlot";
                                        }
                                        if (col2Middle == "")
                                        {
                                            col2Middle = "NoOnlineBookingBlockedSlot";
                                        }
                                        if (col3Middle == "")
                                        {
                                            col3Middle = "NoOnlineBookingBlockedSlot";
                                        }
                                        if (col4Middle == "")
                                        {
                                            col4Middle = "NoOnlineBookingBlockedSlot";
                                        }
                                        if (col5Middle == "")
                                        {
                                            col5Middle = "NoOnlineBookingBlockedSlot";
                                        }
                                    }

                                    if (BlockedSlot.BlockType == "TurnTimesOnlyBlock" && bligSlot == false)
                                    {
                                        if (col1Middle == "")
                                        {
                                            col1Middle = "TurnTimesOnlyBlockedSlot";
                                        }
                                        if (col2Middle == "")
                                        {
                                            col2Middle = "TurnTimesOnlyBlockedSlot";
                                        }
                                        if (col3Middle == "")
                                        {
                                            col3Middle = "TurnTimesOnlyBlockedSlot";
                                        }
                                        if (col4Middle == "")
                                        {
                                            col4Middle = "TurnTimesOnlyBlockedSlot";
                                        }
                                        if (col5Middle == "")
                                        {
                                            col5Middle = "TurnTimesOnlyBlockedSlot";
                                        }
                                    }

                                }
                            }
                        }
                        // Inside the appointment branch, middle events give EventBlock whatever
                        // their type.
                        if (eventSchedulesListMiddle != null && eventSchedulesListMiddle.Count > 0)
                        {
                            foreach (var slot in eventSchedulesListMiddle)
                            {
                                var startTime = slot.StartTime;
                                var endTime = slot.EndTime;
                                var Start = TimeSpan.Parse(startTime);
                                var End = TimeSpan.Parse(endTime);
                                if (Start <= currentSlotTime && End > currentSlotTime && bligSlot == false)
                                {
                                    if (col1Middle == "")
                                    {
                                        col1Middle = "EventBlock";
                                    }
                                    if (col2Middle == "")
                                    {
                                        col2Middle = "EventBlock";
                                    }
                                    if (col3Middle == "")
                                    {
                                        col3Middle = "EventBlock";
                                    }
                                    if (col4Middle == "")
                                    {
                                        col4Middle = "EventBlock";
                                    }
                                    if (col5Middle == "")
                                    {
                                        col5Middle = "EventBlock";
                                    }
                                }
                            }
                        }
                    }
                    #endregion MiddleReserveValidation

                    // This middle block pass runs for every slot. As on the front side, it adds
                    // markers only where the appointment branch did not run.
                    if (TeeBookingBlockedSlotsListMiddle != null && TeeBookingBlockedSlotsListMiddle.Count > 0)
                    {
                        foreach (var BlockedSlot in TeeBookingBlockedSlotsListMiddle)
                        {
                            var start_time = BlockedSlot.StartTime;
                            var end_time = BlockedSlot.EndTime;
                            var blStart = TimeSpan.Parse(start_time);
                            var blEnd = TimeSpan.Parse(end_time);
                            // Coverage is decided on the slot start alone, exactly as on the front
                            // side.
                            if ((blStart <= currentSlotTime) && (blEnd > currentSlotTime))
                            {
                                if (BlockedSlot.BlockType == "NoTeeTimesBlock" && bligSlot == false)
                                {
                                    if (col1Middle == "")
                                    {
                                        col1Middle = "BlockedSlot";
                                    }
                                    if (col2Middle == "")
                                    {
                                        col2Middle = "BlockedSlot";
                                    }
                                    if (col3Middle == "")
                                    {
                                        col3Middle = "BlockedSlot";
                                    }
                                    if (col4Middle == "")
                                    {
                                        col4Middle = "BlockedSlot";
                                    }
                                    if (col5Middle == "")
                                    {
                                        col5Middle = "BlockedSlot";
                                    }
                                }

                                if (BlockedSlot.BlockType == "9HolesOnlyBlock" && bligSlot == false)
                                {
                                    if (col1Middle == "")
                                    {
                                        col1Middle = "9HolesOnlyBlockedSlot";
                                    }
                                    if (col2Middle == "")
                                    {
                                        col2Middle = "9HolesOnlyBlockedSlot";
                                    }
                                    if (col3Middle == "")
                                    {
                                        col3Middle = "9HolesOnlyBlockedSlot";
                                    }
                                    if (col4Middle == "")
                                    {
                                        col4Middle = "9HolesOnlyBlockedSlot";
                                    }
                                    if (col5Middle == "")
                                    {
                                        col5Middle = "9HolesOnlyBlockedSlot";
                                    }
                                }

                                if (BlockedSlot.BlockType == "18HolesOnlyBlock" && bligSlot == false)
                                {
                                    if (col1Middle == "")
                                    {
                                        col1Middle = "18HolesOnlyBlockedSlot";
                                    }
                                    if (col2Middle == "")
                                    {
                                        col2Middle = "18HolesOnlyBlockedSlot";
                                    }
                                    if (col3Middle == "")
                                    {
                                        col3Middle = "18HolesOnlyBlockedSlot";
                                    }
                                    if (col4Middle == "")
                                    {
                                        col4Middle = "18HolesOnlyBlockedSlot";
                                    }
                                    if (col5Middle == "")
                                    {
                                        col5Middle = "18HolesOnlyBlockedSlot";
                                    }
                                }

                                if (BlockedSlot.BlockType == "NoOnlineBookings" && bligSlot == false)
                                {
                                    if (col1Middle == "")
                                    {
                                        col1Middle = "NoOnlineBookingBlockedSlot";
                                    }
                                    if (col2Middle == "")
                                    {
                                        col2Middle = "NoOnlineBookingBlockedSlot";
                                    }
                                    if (col3Middle == "")
                                    {
                                        col3Middle = "NoOnlineBookingBlockedSlot";
                                    }
                                    if (col4Middle == "")
                                    {
                                        col4Middle = "NoOnlineBookingBlockedSlot";
                                    }
                                    if (col5Middle == "")
                                    {
                                        col5Middle = "NoOnlineBookingBlockedSlot";
                                    }
                                }

                                if (BlockedSlot.BlockType == "TurnTimesOnlyBlock" && bligSlot == false)
                                {
                                    if (col1Middle == "")
                                    {
                                        col1Middle = "TurnTimesOnlyBlockedSlot";
                                    }
                                    if (col2Middle == "")
                                    {
                                        col2Middle = "TurnTimesOnlyBlockedSlot";
                                    }
                                    if (col3Middle == "")
                                    {
                                        col3Middle = "TurnTimesOnlyBlockedSlot";
                                    }
                                    if (col4Middle == "")
                                    {
                                        col4Middle = "TurnTimesOnlyBlockedSlot";
                                    }
                                    if (col5Middle == "")
                                    {
                                        col5Middle = "TurnTimesOnlyBlockedSlot";
                                    }
                                }

                            }
                        }
                    }
                    // Middle events colour the free columns by event type, after blocks have had
                    // their turn.
                    if (eventSchedulesListMiddle != null && eventSchedulesListMiddle.Count > 0)
                    {
                        foreach (var slot in eventSchedulesListMiddle)
                        {
                            var startTime = slot.StartTime;
                            var endTime = slot.EndTime;
                            var Start = TimeSpan.Parse(startTime);
                            var End = TimeSpan.Parse(endTime);
                            // There is no bligSlot test here. Start is included and End is
                            // excluded.
                            if (Start <= currentSlotTime && End > currentSlotTime)
                            {
                                // GolfOuting gives GolfOutingColor. An event with no type, checked
                                // next, gets the same colour.
                                if (slot.FenvoriaEventType == "GolfOuting")
                                {
                                    if (col1Middle == "")
                                    {
                                        col1Middle = "GolfOutingColor";
                                    }
                                    if (col2Middle == "")
                                    {
                                        col2Middle = "GolfOutingColor";
                                    }
                                    if (col3Middle == "")
                                    {
                                        col3Middle = "GolfOutingColor";
                                    }
                                    if (col4Middle == "")
                                    {
                                        col4Middle = "GolfOutingColor";
                                    }
                                    if (col5Middle == "")
                                    {
                                        col5Middle = "GolfOutingColor";
                                    }
                                }

                                if (string.IsNullOrEmpty(slot.FenvoriaEventType))
                                {
                                    if (col1Middle == "")
                                    {
                                        col1Middle = "GolfOutingColor";
                                    }
                                    if (col2Middle == "")
                                    {
                                        col2Middle = "GolfOutingColor";
                                    }
                                    if (col3Middle == "")
                                    {
                                        col3Middle = "GolfOutingColor";
                                    }
                                    if (col4Middle == "")
                                    {
                                        col4Middle = "GolfOutingColor";
                                    }
                                    if (col5Middle == "")
                                    {
                                        col5Middle = "GolfOutingColor";
                                    }
                                }


                                // GolfLeague maps to GolfLeagueColor. Other event types leave the
                                // columns for the group pass.
                                if (slot.FenvoriaEventType == "GolfLeague")
                                {
                                    if (col1Middle == "")
                                    {
                                        col1Middle = "GolfLeagueColor";
                                    }
                                    if (col2Middle == "")
                                    {
                                        col2Middle = "GolfLeagueColor";
                                    }
                                    if (col3Middle == "")
                                    {
                                        col3Middle = "GolfLeagueColor";
                                    }
                                    if (col4Middle == "")
                                    {
                                        col4Middle = "GolfLeagueColor";
                                    }
                                    if (col5Middle == "")
                                    {
                                        col5Middle = "GolfLeagueColor";
                                    }
                                }
                            }
                        }
                    }
                    // Middle group bookings are applied last. They fill only the columns still
                    // empty after blocks and events.
                    if (TeeGroupBookingListMiddle != null && TeeGroupBookingListMiddle.Count > 0)
                    {
                        foreach (var GroupSlot in TeeGroupBookingListMiddle)
                        {
                            var start_time = GroupSlot.StartTime;
                            var end_time = GroupSlot.EndTime;
                            var gStart = TimeSpan.Parse(start_time);
                            var gEnd = TimeSpan.Parse(end_time);
                            // The "middle" test ignores case, as the filter does.
                            if ((gStart <= currentSlotTime) && (gEnd > currentSlotTime) && (GroupSlot.HoleGroup.ToLower() == "middle") && bligSlot == false)
                            {
                                if (col1Middle == "")
                                {
                                    col1Middle = "GroupBooking";
                                }
                                if (col2Middle == "")
                                {
                                    col2Middle = "GroupBooking";
                                }
                                if (col3Middle == "")
                                {
                                    col3Middle = "GroupBooking";
                                }
                                if (col4Middle == "")
                                {
                                    col4Middle = "GroupBooking";
                                }
                                if (col5Middle == "")
                                {
                                    col5Middle = "GroupBooking";
                                }
                            }
                        }
                    }

                    #region BackReserveValidation
                    // The back side repeats the same steps, using AppointmentsBack and the back
                    // lists, and writes into the back columns.
                    bligSlot = false;

                    // Back appointments use the same half-open window on the time of day.
                    var APointmentsListBack = AppointmentsBack.Where(x => x.Start.TimeOfDay >= currentSlotTime && x.Start.TimeOfDay < nextSlotTime).ToList();

                    // The back lists are selected by HoleGroup "back", ignoring case, from the
                    // same copies the other sides use.
                    var TeeGroupBookingListBack = TeeGroupBookingSlotList1.Where(x => x.HoleGroup.ToLower() == "back".ToLower()).ToList();
                    var TeeBookingBlockedSlotsListBack = TeeBookingBlockedSlotsList1.Where(x => x.HoleGroup.ToLower() == "back".ToLower()).ToList();
                    var eventSchedulesListBack = eventSchedulesList1.Where(x => x.HoleGroup.ToLower() == "back".ToLower()).ToList();

                   

                    // The back side takes the appointment path only when at least one back
                    // appointment starts inside the slot.
                    if (APointmentsListBack.Count > 0)
                    {
                        bligSlot = true;
                        // Bindex does the job Mindex does on the other sides. It is one counter
                        // across all back appointments in the slot, so at most five members are
                        // shown.
                        int Bindex = 0;
                        foreach (var Appointment in APointmentsListBack)
                        {
                            // The late test is identical: the appointment started more than an
                            // hour before now.
                            if (DateTime.Now.AddHours(-1).CompareTo(Appointment.Start) > 0)
                            {
                                if (Appointment.Status == SortByFilter.Reserved.ToString())
                                {
                                    foreach (var Member in Appointment.MemBerList)
                                    {
                                        if (Bindex == 0)
                                        {
                                            col1Back = "NoShow";
                                        }
                                        if (Bindex == 1)
                                        {
                                            col2Back = "NoShow";
                                        }
                                        if (Bindex == 2)
                                        {
                                            col3Back = "NoShow";
                                        }
                                        if (Bindex == 3)
                                        {
                                            col4Back = "NoShow";
                                        }
                                        if (Bindex == 4)
                                        {
                                            col5Back = "NoShow";
                                        }
                                        Bindex++;
                                    }
                                    // The late reserved back appointment is done, so the loop
                                    // moves to the next appointment without copying statuses.
                                    continue;
                                }
                                
                            }

                            // Normal back members copy CheckInStatus into the next index. Index 5
                            // and above are counted but not stored.
                            foreach (var Member in Appointment.MemBerList)
                            {
                                if (Bindex == 0)
                                {
                                    col1Back = Member.CheckInStatus;
                                }
                                if (Bindex == 1)
                                {
                                    col2Back = Member.CheckInStatus;
                                }
                                if (Bindex == 2)
                                {
                                    col3Back = Member.CheckInStatus;
                                }
                                if (Bindex == 3)
                                {
                                    col4Back = Member.CheckInStatus;
                                }
                                if (Bindex == 4)
                                {
                                    col5Back = Member.CheckInStatus;
                                }
                                Bindex++;
                            }
                        }
                        // bligSlot is cleared before the back overlays.
                        bligSlot = false;
                        // Group booking, then blocks, then EventBlock fill the empty back columns.
                        if (TeeGroupBookingListBack != null && TeeGroupBookingListBack.Count > 0)
                        {
                            foreach (var GroupSlot in TeeGroupBookingListBack)
                            {
                                var start_time = GroupSlot.StartTime;
                                var end_time = GroupSlot.EndTime;
                                var gStart = TimeSpan.Parse(start_time);
                                var gEnd = TimeSpan.Parse(end_time);
                                // The group must cover the slot and be "back" in any case.
                                if ((gStart <= currentSlotTime) && (gEnd > currentSlotTime) && (GroupSlot.HoleGroup.ToLower() == "back") && bligSlot == false)
                                {
                                    if (col1Back == "")
                                    {
                                        col1Back = "GroupBooking";
                                    }
                                    if (col2Back == "")
                                    {
                                        col2Back = "GroupBooking";
                                    }
                                    if (col3Back == "")
                                    {
                                        col3Back = "GroupBooking";
                                    }
                                    if (col4Back == "")
                                    {
                                        col4Back = "GroupBooking";
                                    }
                                    if (col5Back == "")
                                    {
                                        col5Back = "GroupBooking";
                                    }
                                }
                            }
                        }
                        // Back block types and markers match those of the other sides.
                        if (TeeBookingBlockedSlotsListBack != null && TeeBookingBlockedSlotsListBack.Count > 0)
                        {
                            foreach (var BlockedSlot in TeeBookingBlockedSlotsListBack)
                            {
                                var start_time = BlockedSlot.StartTime;
                                var end_time = BlockedSlot.EndTime;
                                var blStart = TimeSpan.Parse(start_time);
                                var blEnd = TimeSpan.Parse(end_time);
                                if ((blStart <= currentSlotTime) && (blEnd > currentSlotTime))
                                {
                                    if (BlockedSlot.BlockType == "NoTeeTimesBlock" && bligSlot == false)
                                    {
                                        if (col1Back == "")
                                        {
                                            col1Back = "BlockedSlot";
                                        }
                                        if (col2Back == "")
                                        {
                                            col2Back = "BlockedSlot";
                                        }
                                        if (col3Back == "")
                                        {
                                            col3Back = "BlockedSlot";
                                        }
                                        if (col4Back == "")
                                        {
                                            col4Back = "BlockedSlot";
                                        }
                                        if (col5Back == "")
                                        {
                                            col5Back = "BlockedSlot";
                                        }
                                    }

                                    if (BlockedSlot.BlockType == "9HolesOnlyBlock" && bligSlot == false)
                                    {
                                        if (col1Back == "")
                                        {
                                            col1Back = "9HolesOnlyBlockedSlot";
                                        }
                                        if (col2Back == "")
                                        {
                                            col2Back = "9HolesOnlyBlockedSlot";
                                        }
                                        if (col3Back == "")
                                        {
                                            col3Back = "9HolesOnlyBlockedSlot";
                                        }
                                        if (col4Back == "")
                                        {
                                            col4Back = "9HolesOnlyBlockedSlot";
                                        }
                                        if (col5Back == "")
                                        {
                                            col5Back = "9HolesOnlyBlockedSlot";
                                        }
                                    }

                                    if (BlockedSlot.BlockType == "18HolesOnlyBlock" && bligSlot == false)
                                    {
                                        if (col1Back == "")
                                        {
                                            col1Back = "18HolesOnlyBlockedSlot";
                                        }
                                        if (col2Back == "")
                                        {
                                            col2Back = "18HolesOnlyBlockedSlot";
                                        }
                                        if (col3Back == "")
                                        {
                                            col3Back = "18HolesOnlyBlockedSlot";
                                        }
                                        if (col4Back == "")
                                        {
                                            col4Back = "18HolesOnlyBlockedSlot";
                                        }
                                        if (col5Back == "")
                                        {
                                            col5Back = "18HolesOnlyBlockedSlot";
                                        }
                                    }

                                    if (BlockedSlot.BlockType == "NoOnlineBookings" && bligSlot == false)
                                    {
                                        if (col1Back == "")
                                        {
                                            col1Back = "NoOnlineBookingBlockedSlot";
                                        }
                                        if (col2Back == "")
                                        {
                                            col2Back = "NoOnlineBookingBlockedSlot";
                                        }
                                        if (col3Back == "")
                                        {
                                            col3Back = "NoOnlineBookingBlockedSlot";
                                        }
                                        if (col4Back == "")
                                        {
                                            col4Back = "NoOnlineBookingBlockedSlot";
                                        }
                                        if (col5Back == "")
                                        {
                                            col5Back = "NoOnlineBookingBlockedSlot";
                                        }
                                    }

                                    if (BlockedSlot.BlockType == "TurnTimesOnlyBlock" && bligSlot == false)
                                    {
                                        if (col1Back == "")
                                        {
                                            col1Back = "TurnTimesOnlyBlockedSlot";
                                        }
                                        if (col2Back == "")
                                        {
                                            col2Back = "TurnTimesOnlyBlockedSlot";
                                        }
                                        if (col3Back == "")
                                        {
                                            col3Back = "TurnTimesOnlyBlockedSlot";
                                        }
                                        if (col4Back == "")
                                        {
                                            col4Back = "TurnTimesOnlyBlockedSlot";
                                        }
                                        if (col5Back == "")
                                        {
                                            col5Back = "TurnTimesOnlyBlockedSlot";
                                        }
                                    }

                                }
                            }
                        }
                        // Back events inside the appointment branch use the EventBlock marker.
                        if (eventSchedulesListBack != null && eventSchedulesListBack.Count > 0)
                        {
                            foreach (var slot in eventSchedulesListBack)
                            {
                                var startTime = slot.StartTime;
                                var endTime = slot.EndTime;
                                var Start = TimeSpan.Parse(startTime);
                                var End = TimeSpan.Parse(endTime);
                                // The same start-included, end-excluded coverage test as on the
                                // other sides.
                                if (Start <= currentSlotTime && End > currentSlotTime && bligSlot == false)
                                {
                                    if (col1Back == "")
                                    {
                                        col1Back = "EventBlock";
                                    }
                                    if (col2Back == "")
                                    {
                                        col2Back = "EventBlock";
                                    }
                                    if (col3Back == "")
                                    {
                                        col3Back = "EventBlock";
                                    }
                                    if (col4Back == "")
                                    {
                                        col4Back = "EventBlock";
                                    }
                                    if (col5Back == "")
                                    {
                                        col5Back = "EventBlock";
                                    }
                                }
                            }
                        }
                    }
                    #endregion BackReserveValidation

                    // This back block pass runs for every slot. It sets the back columns when no
                    // back appointments started in the slot.
                    if (TeeBookingBlockedSlotsListBack != null && TeeBookingBlockedSlotsListBack.Count > 0)
                    {
                        foreach (var BlockedSlot in TeeBookingBlockedSlotsListBack)
                        {
                            var start_time = BlockedSlot.StartTime;
                            var end_time = BlockedSlot.EndTime;
                            var blStart = TimeSpan.Parse(start_time);
                            var blEnd = TimeSpan.Parse(end_time);
                            // Only the slot start has to fall within the block.
                            if ((blStart <= currentSlotTime) && (blEnd > currentSlotTime))
                            {
                                if (BlockedSlot.BlockType == "NoTeeTimesBlock" && bligSlot == false)
                                {
                                    if (col1Back == "")
                                    {
                                        col1Back = "BlockedSlot";
                                    }
                                    if (col2Back == "")
                                    {
                                        col2Back = "BlockedSlot";
                                    }
                                    if (col3Back == "")
                                    {
                                        col3Back = "BlockedSlot";
                                    }
                                    if (col4Back == "")
                                    {
                                        col4Back = "BlockedSlot";
                                    }
                                    if (col5Back == "")
                                    {
                                        col5Back = "BlockedSlot";
                                    }
                                }

                                if (BlockedSlot.BlockType == "9HolesOnlyBlock" && bligSlot == false)
                                {
                                    if (col1Back == "")
                                    {
                                        col1Back = "9HolesOnlyBlockedSlot";
                                    }
                                    if (col2Back == "")
                                    {
                                        col2Back = "9HolesOnlyBlockedSlot";
                                    }
                                    if (col3Back == "")
                                    {
                                        col3Back = "9HolesOnlyBlockedSlot";
                                    }
                                    if (col4Back == "")
                                    {
                                        col4Back = "9HolesOnlyBlockedSlot";
                                    }
                                    if (col5Back == "")
                                    {
                                        col5Back = "9HolesOnlyBlockedSlot";
                                    }
                                }

                                if (BlockedSlot.BlockType == "18HolesOnlyBlock" && bligSlot == false)
                                {
                                    if (col1Back == "")
                                    {
                                        col1Back = "18HolesOnlyBlockedSlot";
                                    }
                                    if (col2Back == "")
                                    {
                                        col2Back = "18HolesOnlyBlockedSlot";
                                    }
                                    if (col3Back == "")
                                    {
                                        col3Back = "18HolesOnlyBlockedSlot";
                                    }
                                    if (col4Back == "")
                                    {
                                        col4Back = "18HolesOnlyBlockedSlot";
                                    }
                                    if (col5Back == "")
                                    {
                                        col5Back = "18HolesOnlyBlockedSlot";
                                    }
                                }

                                if (BlockedSlot.BlockType == "NoOnlineBookings" && bligSlot == false)
                                {
                                    if (col1Back == "")
                                    {
                                        col1Back = "NoOnlineBookingBlockedSlot";
                                    }
                                    if (col2Back == "")
                                    {
                                        col2Back = "NoOnlineBookingBlockedSlot";
                                    }
                                    if (col3Back == "")
                                    {
                                        col3Back = "NoOnlineBookingBlockedSlot";
                                    }
                                    if (col4Back == "")
                                    {
                                        col4Back = "NoOnlineBookingBlockedSlot";
                                    }
                                    if (col5Back == "")
                                    {
                                        col5Back = "NoOnlineBookingBlockedSlot";
                                    }
                                }

                                if (BlockedSlot.BlockType == "TurnTimesOnlyBlock" && bligSlot == false)
                                {
                                    if (col1Back == "")
                                    {
                                        col1Back = "TurnTimesOnlyBlockedSlot";
                                    }
                                    if (col2Back == "")
                                    {
                                        col2Back = "TurnTimesOnlyBlockedSlot";
                                    }
                                    if (col3Back == "")
                                    {
                                        col3Back = "TurnTimesOnlyBlockedSlot";
                                    }
                                    if (col4Back == "")
                                    {
                                        col4Back = "TurnTimesOnlyBlockedSlot";
                                    }
                                    if (col5Back == "")
                                    {
                                        col5Back = "TurnTimesOnlyBlockedSlot";
                                    }
                                }

                            }
                        }
                    }
                    // Back events colour the free columns by event type.
                    if (eventSchedulesListBack != null && eventSchedulesListBack.Count > 0)
                    {
                        foreach (var slot in eventSchedulesListBack)
                        {
                            var startTime = slot.StartTime;
                            var endTime = slot.EndTime;
                            var Start = TimeSpan.Parse(startTime);
                            var End = TimeSpan.Parse(endTime);
                            // No bligSlot test is applied to back events either.
                            if (Start <= currentSlotTime && End > currentSlotTime)
                            {
                                // An outing colours the free back columns.
                                if (slot.FenvoriaEventType == "GolfOuting")
                                {
                                    if (col1Back == "")
                                    {
                                        col1Back = "GolfOutingColor";
                                    }
                                    if (col2Back == "")
                                    {
                                        col2Back = "GolfOutingColor";
                                    }
                                    if (col3Back == "")
                                    {
                                        col3Back = "GolfOutingColor";
                                    }
                                    if (col4Back == "")
                                    {
                                        col4Back = "GolfOutingColor";
                                    }
                                    if (col5Back == "")
                                    {
                                        col5Back = "GolfOutingColor";
                                    }
                                }

                                // A null or empty event type is coloured as an outing.
                                if (string.IsNullOrEmpty(slot.FenvoriaEventType))
                                {
                                    if (col1Back == "")
                                    {
                                        col1Back = "GolfOutingColor";
                                    }
                                    if (col2Back == "")
                                    {
                                        col2Back = "GolfOutingColor";
                                    }
                                    if (col3Back == "")
                                    {
                                        col3Back = "GolfOutingColor";
                                    }
                                    if (col4Back == "")
                                    {
                                        col4Back = "GolfOutingColor";
                                    }
                                    if (col5Back == "")
                                    {
                                        col5Back = "GolfOutingColor";
                                    }
                                }


                                // A league colours whatever free back columns remain.
                                if (slot.FenvoriaEventType == "GolfLeague")
                                {
                                    if (col1Back == "")
                                    {
                                        col1Back = "GolfLeagueColor";
                                    }
                                    if (col2Back == "")
                                    {
                                        col2Back = "GolfLeagueColor";
                                    }
                                    if (col3Back == "")
                                    {
                                        col3Back = "GolfLeagueColor";
                                    }
                                    if (col4Back == "")
                                    {
                                        col4Back = "GolfLeagueColor";
                                    }
                                    if (col5Back == "")
                                    {
                                        col5Back = "GolfLeagueColor";
                                    }
                                }
                            }
                        }
                    }
                    // Back group bookings come last and take only the columns still empty.
                    if (TeeGroupBookingListBack != null && TeeGroupBookingListBack.Count > 0)
                    {
                        foreach (var GroupSlot in TeeGroupBookingListBack)
                        {
                            var start_time = GroupSlot.StartTime;
                            var end_time = GroupSlot.EndTime;
                            var gStart = TimeSpan.Parse(start_time);
                            var gEnd = TimeSpan.Parse(end_time);
                            // The "back" test ignores case, as the filter does.
                            if ((gStart <= currentSlotTime) && (gEnd > currentSlotTime) && (GroupSlot.HoleGroup.ToLower() == "back") && bligSlot == false)
                            {
                                if (col1Back == "")
                                {
                                    col1Back = "GroupBooking";
                                }
                                if (col2Back == "")
                                {
                                    col2Back = "GroupBooking";
                                }
                                if (col3Back == "")
                                {
                                    col3Back = "GroupBooking";
                                }
                                if (col4Back == "")
                                {
                                    col4Back = "GroupBooking";
                                }
                                if (col5Back == "")
                                {
                                    col5Back = "GroupBooking";
                                }
                            }
                        }
                    }

                    // One row is appended per slot, in slot order, so a row's index gives its
                    // slot's position from StartTime. With a 07:00 start and a 10-minute interval,
                    // index 3 is the 07:30 row. Each side gets its own detail object with the time
                    // label and five column values, and a column nobody filled stays "".
                    HeatMapTeebookingSlots.Add(
                                 new StarterHeatMapTeeBookingData()
                                 {
                                     FrontSlotDetails = new StarterFrontSlotDetails()
                                     {
                                         TimeFront = TimeFront,
                                         col1Front = col1Front,
                                         col2Front = col2Front,
                                         col3Front = col3Front,
                                         col4Front = col4Front,
                                         col5Front = col5Front
                                     },
                                     MiddleSlotDetails = new StarterMiddleSlotDetails()
                                     {
                                         TimeMiddle = TimeMiddle,
                                         col1Middle = col1Middle,
                                         col2Middle = col2Middle,
                                         col3Middle = col3Middle,
                                         col4Middle = col4Middle,
                                         col5Middle = col5Middle
                                     },
                                     BackSlotDetails = new StarterBackSlotDetails()
                                     {
                                         TimeBack = TimeBack,
                                         col1Back = col1Back,
                                         col2Back = col2Back,
                                         col3Back = col3Back,
                                         col4Back = col4Back,
                                         col5Back = col5Back
                                     }
                                 }
                            );

                    // All eighteen cells are reset after the row is added. The reset is needed
                    // because every overlay writes only into "" columns. Without it, a status from
                    // this slot would carry into the next slot and stop blocks, events and group
                    // bookings from marking that column.
                    TimeFront = "";
                    col1Front = "";
                    col2Front = "";
                    col3Front = "";
                    col4Front = "";
                    col5Front = "";

                    // The middle cells are cleared for the next slot.
                    TimeMiddle = "";
                    col1Middle = "";
                    col2Middle = "";
                    col3Middle = "";
                    col4Middle = "";
                    col5Middle = "";

                    // The back cells are cleared for the next slot.
                    TimeBack = "";
                    col1Back = "";
                    col2Back = "";
                    col3Back = "";
                    col4Back = "";
                    col5Back = "";
                    // The loop moves to the next slot and ends once this value reaches or passes
                    // EndTime.
                    currentSlotTime = nextSlotTime;
                }
            }
            catch (Exception exError)
            {
                // The exception is logged through ApplicationLogger.Error before the partial
                // result is thrown away.
                ApplicationLogger.Error(exError);
                // Rows added before the failure are discarded by assigning a new empty collection,
                // so the screen shows no slots rather than a day cut short.
                HeatMapTeebookingSlots = new ObservableCollection<StarterHeatMapTeeBookingData>();
            }
            // The event is raised after the try/catch, so listeners hear about both a full rebuild
            // and a failed, empty one. The null-conditional call skips it when nobody has
            // subscribed.
            UpdateDataEvent?.Invoke(this, new Views.StarterLoadEventArgs());
        }

        #endregion
    }
}
