/*
 * Builds the starter heat map, with one row for each tee-time interval from StartTime up to
 * EndTime. Each row carries a time label, five position strings for the front nine and five for
 * the back nine. Within a row, each side first takes member check-in statuses, or NoShow for
 * overdue Reserved bookings, from Appointments or AppointmentsBack. It then fills the positions
 * still empty with labels for group bookings, blocked slots and events, copied from the shared
 * tee-bookings response. Twelve local strings carry the row between these passes and are cleared
 * after it is added, so pass order alone decides what each position shows. The build runs in one
 * try, so a failure leaves an empty collection, and UpdateDataEvent is raised in both cases.
 */
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using POSApp.ApplicationModules.Logging;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Views;
using POSApp.ViewModels;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls.ScheduleView;

using System.Diagnostics.CodeAnalysis;
using MahApps.Metro.Controls;
using Telerik.Windows.Controls;
using System.Windows.Controls;
using System.Net.WebSockets;
using Newtonsoft.Json;



namespace POSApp.ViewModels
{
    public partial class StarterViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Fills HeatMapTeebookingSlots with one StarterHeatMapTeeBookingData per row and then
        /// raises UpdateDataEvent. It reads StartTime, EndTime, TeeTimeInterval, Appointments and
        /// AppointmentsBack from the view model. It reads the blocked, group-booking and event
        /// lists from ApplicationData.Instance.TeeBookingsOnDateResponse.Record. All of these must
        /// hold the data for the day being shown before the call. It takes no arguments and returns
        /// nothing, so the rebuilt collection and the raised event are its only results.
        /// </summary>
        public void addFrontBackData()
        {
            // Rebuilt from scratch on every call so rows from an earlier run never mix with this
            // one. Listeners bound to the old collection only see the new rows when this property
            // is reassigned and its change is raised.
            HeatMapTeebookingSlots = new ObservableCollection<StarterHeatMapTeeBookingData>();
            // Everything from the settings read to the last row sits inside this one try. A throw
            // at any point, in any row, discards every row built so far instead of returning part
            // of the map.
            try
            {

                // Both settings values are read before the response lists are copied. If
                // TeeSheetSettings is null, or Convert.ToInt32 cannot convert MaxNumber, the
                // exception reaches the catch before any row exists.
                int Inter = Convert.ToInt32(ApplicationData.Instance.TeeSheetSettings.MaxNumber);
                var Grouping = ApplicationData.Instance.TeeSheetSettings.PlayerValidationList;
                // The serialize/deserialize round trip turns each list held in the shared response
                // into a fresh List of the local type. Later filtering never works on the
                // response's own collection. A null list serializes to "null" and comes back as
                // null. The Where calls below then throw, and the catch leaves an empty map.
                List<TeeBlockedSlot> teeBlockedSlots = JsonConvert.DeserializeObject<List<TeeBlockedSlot>>(JsonConvert.SerializeObject(ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBlockedSlots));
                // Same round trip as above, for group bookings. A null list here also ends in the
                // catch and an empty map.
                List<TeeGroupBookingSlot> teeGroupBookingSlots = JsonConvert.DeserializeObject<List<TeeGroupBookingSlot>>(JsonConvert.SerializeObject(ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots));
                // Same round trip as above, for event schedules.
                List<EventSchedule> eventSchedules = JsonConvert.DeserializeObject<List<EventSchedule>>(JsonConvert.SerializeObject(ApplicationData.Instance.TeeBookingsOnDateResponse.Record.EventSchedules));

                // Each row is built from these twelve strings. An empty string means "nothing
                // placed at this position yet". Every overlay below tests for exactly "" before
                // writing, so the first source that writes a position decides what it shows.
                string TimeFront = "";
                // col1Front to col5Front hold positions 1 to 5 of the current front row, left to
                // right. The member passes assign them without checking. Every overlay writes only
                // over an exact empty string. A position a member has written with any other value
                // is therefore never relabelled by a group booking, block or event.
                string col1Front = "";
                string col2Front = "";
                string col3Front = "";
                string col4Front = "";
                string col5Front = "";

                // Back-nine counterparts of the front strings. They follow the same
                // empty-means-free rule.
                string TimeBack = "";
                // col1Back to col5Back mirror the front positions. They are filled only from
                // AppointmentsBack and the back-filtered lists. No front pass writes a back
                // string, and no back pass writes a front string.
                string col1Back = "";
                string col2Back = "";
                string col3Back = "";
                string col4Back = "";
                string col5Back = "";


                // The loop walks from StartTime up to but not including EndTime, one interval per
                // row. With a 07:00 start, a 09:00 end and a 10-minute interval there are 12 rows,
                // the last one at 08:50.
                TimeSpan currentSlotTime = StartTime;
                // currentSlotTime is the only loop variable and it advances only at the bottom of
                // the loop body. A continue or early exit added at this level above that point
                // would repeat the same row forever.
                currentSlotTime = StartTime;

                // The loop only ends if nextSlotTime grows. The interval must therefore be at
                // least one minute after the int cast.
                while (currentSlotTime < EndTime)
                {
                    // HasData is declared inside the loop, so each row starts with it false. It is
                    // set true only while a side's member passes run, and it is reset to false
                    // before that side's overlays. Every !HasData test below is therefore
                    // evaluated while the flag is false.
                    var HasData = false;
                    // The 12-hour format with the AM/PM designator turns 13:30 into "01:30 PM".
                    // The designator text follows the current culture. Front and back rows always
                    // share the same label.
                    TimeBack = TimeFront = DateTime.Today.Add(currentSlotTime).ToString("hh:mm tt");
                    // Casting Interval to int drops any fraction of a minute. An interval of 7.5
                    // gives 7-minute rows.
                    TimeSpan nextSlotTime = currentSlotTime.Add(new TimeSpan(0, (int)TeeTimeInterval.Interval, 0));
                    // Appointments fall into a half-open window [currentSlotTime, nextSlotTime).
                    // With 10-minute rows, a 07:05 start lands on the 07:00 row and a 07:10 start
                    // lands on the next row. Only the time of day is compared, so appointments on
                    // any date match.
                    var currentslotAppointments = Appointments.Where(x => x.Start.TimeOfDay >= currentSlotTime && x.Start.TimeOfDay < nextSlotTime).ToList();
                    // These three filters do not depend on the slot time. Matching "front" ignores
                    // case. A null HoleGroup makes ToLower throw, and the whole map then ends up
                    // empty through the catch.
                    var CurrentTeeGroupBookingSlots = teeGroupBookingSlots.Where(x => x.HoleGroup.ToLower() == "front".ToLower()).ToList();
                    // Blocked slots whose HoleGroup is "front" in any case. The list keeps the
                    // order of the response, and that order decides which block wins a position
                    // when several blocks cover the same row.
                    var CurrentTeeBloackedSlots = teeBlockedSlots.Where(x => x.HoleGroup.ToLower() == "front".ToLower()).ToList();
                    // Front event schedules, filtered the same way. Every event in this list that
                    // covers the row is tested, one after another, in list order.
                    var CurrentTeeEventSchedule = eventSchedules.Where(x => x.HoleGroup.ToLower() == "front".ToLower()).ToList();
                    // The per-member and overlay passes in this block run only when at least one
                    // front appointment starts inside this row's window.
                    if (currentslotAppointments.Count > 0)
                    {
                        HasData = true;
                        // The position counter is shared by all appointments in the row. A second
                        // appointment continues after the first one's members. With two members
                        // followed by three members, positions 1 to 5 are filled in that order.
                        // Members past the fifth are counted but not shown.
                        int i = 0;
                        // Appointments are handled in the order Where returns them, which is the
                        // order of Appointments itself. When the row holds more than five members
                        // in total, that order decides which of them take positions 1 to 5.
                        foreach (var slot in currentslotAppointments)
                        {
                            // This is true when the appointment started more than one hour before
                            // now. With now at 10:30, a 09:15 start qualifies and a 09:45 start
                            // does not. Because the comparison uses the full DateTime,
                            // appointments on earlier dates always qualify.
                            if (DateTime.Now.AddHours(-1).CompareTo(slot.Start) > 0)
                            {
                                // A booking still marked Reserved an hour after its start shows
                                // every one of its positions as NoShow. The continue skips the
                                // check-in pass, so check-in status never overwrites NoShow for
                                // that appointment.
                                if (slot.Status == SortByFilter.Reserved.ToString())
                                {
                                    // Example: now is 10:30, and an appointment starting at 09:00
                                    // has Status Reserved and three members, with i at 0.
                                    // Positions 1 to 3 become NoShow and i ends at 3. Positions 4
                                    // and 5 stay empty for the next appointment in the row or for
                                    // the overlays.
                                    foreach (var member in slot.MemBerList)
                                    {
                                        // The switch maps the shared counter to a position. Values
                                        // of 5 and above match no case, so that member is counted
                                        // but nothing is written.
                                        switch (i)
                                        {
                                            case 0:
                                                col1Front = "NoShow";
                                                break;
                                            case 1:
                                                col2Front = "NoShow";
                                                break;
                                            case 2:
                                                col3Front = "NoShow";
                                                break;
                                            case 3:
                                                col4Front = "NoShow";
                                                break;
                                            case 4:
                                                col5Front = "NoShow";
                                                break;
                                        }
                                        // The counter still advances past the fifth member. A
                                        // later appointment in the same row therefore gets no
                                        // position either.
                                        i++;
                                    }
                                    // This continue belongs to the appointment loop, not the row
                                    // loop. Control moves to the next appointment in the same row,
                                    // with i already advanced past this booking's members.
                                    continue;
                                }

                            }
                            // Bookings that are not overdue, or overdue ones that are no longer
                            // Reserved, show each member's check-in status in order. A null or
                            // empty status leaves that position open to the overlays below.
                            foreach (var member in slot.MemBerList)
                            {
                                
                                // Each member's CheckInStatus is copied as it is. An empty status
                                // leaves the position at "", so a later overlay can label it. Any
                                // other value, null included, keeps every overlay away, because
                                // the overlays test for exactly "". Example: a non-empty status at
                                // position 1, "" at position 2, and a NoTeeTimesBlock covering the
                                // row give the status, then BlockedSlot at positions 2 to 5.
                                switch (i)
                                {
                                    case 0:
                                        
                                            col1Front = member.CheckInStatus;
                                        break;
                                    case 1:
                                        
                                            col2Front = member.CheckInStatus;
                                        break;
                                    case 2:

                                            col3Front = member.CheckInStatus;
                                        break;
                                    case 3:

                                            col4Front = member.CheckInStatus;
                                        break;
                                    case 4:

                                            col5Front = member.CheckInStatus;
                                        break;
                                }
                                // The check-in pass shares the same counter as the NoShow pass.
                                // Positions continue across appointments.
                                i++;
                            }

                        }
                        // From here HasData is false. The overlays in this block apply, but only
                        // to positions still holding "". Booked positions keep their status, and
                        // free positions in the same row take the group, block or event label.
                        HasData = false;
                        // Inside a booked row the order is group booking first, then blocks, then
                        // events. Because only empty positions are written, a group booking that
                        // covers the slot takes every free position before a block or event can.
                        if (CurrentTeeGroupBookingSlots != null)
                        {
                            // Where followed by ToList always produces a list, possibly empty. The
                            // outer null test therefore passes for each of these lists, and this
                            // Count test is what skips the pass when nothing matched.
                            if (CurrentTeeGroupBookingSlots.Count > 0)
                            {
                                // Each group booking is tested on its own. When two cover the row,
                                // the first fills every empty position and the second finds
                                // nothing left to write.
                                foreach (var blackedslot in CurrentTeeGroupBookingSlots)
                                {
                                    // StartTime and EndTime arrive as strings. Because the parse
                                    // sits inside the row loop, each entry is parsed again for
                                    // every row.
                                    var strartTime = blackedslot.StartTime;
                                    var endTime = blackedslot.EndTime;
                                    // TimeSpan.Parse reads strings such as "07:30" as 7 h 30 min.
                                    // A value it cannot read throws FormatException. That abandons
                                    // the whole map through the catch rather than skipping the one
                                    // entry.
                                    TimeSpan FromTime = TimeSpan.Parse(strartTime);
                                    // FromTime and ToTime are compared with currentSlotTime, which
                                    // is a time of day. An entry whose EndTime is at or before its
                                    // StartTime passes neither half of the test and covers no row.
                                    TimeSpan ToTime = TimeSpan.Parse(endTime);
                                    // The range is start-inclusive and end-exclusive, checked
                                    // against the row's start only. A booking from 07:00 to 08:00
                                    // covers the 07:50 row but not the 08:00 row. The HoleGroup
                                    // test here ignores case, as the filter above does.
                                    if (FromTime <= currentSlotTime && ToTime > currentSlotTime && blackedslot.HoleGroup.ToLower() == "front" && !HasData)
                                    {
                                        // The five checks are independent, so a row whose members
                                        // took positions 1 and 2 gets the label only at positions
                                        // 3 to 5. Example: a group booking from 07:00 to 08:00 and
                                        // a 07:00 row with two members give member, member,
                                        // GroupBooking, GroupBooking, GroupBooking.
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
                        }
                        // Blocks come second in a booked front row. They can label only positions
                        // that neither a member nor a covering group booking has already taken.
                        if (CurrentTeeBloackedSlots != null)
                        {
                            if (CurrentTeeBloackedSlots.Count > 0)
                            {
                                // The block loop never stops early, so every block covering the
                                // row is checked. Once the first one has filled all the empty
                                // positions, the rest change nothing.
                                foreach (var blackedslot in CurrentTeeBloackedSlots)
                                {
                                    var strartTime = blackedslot.StartTime;
                                    var endTime = blackedslot.EndTime;
                                    TimeSpan FromTime = TimeSpan.Parse(strartTime);
                                    TimeSpan ToTime = TimeSpan.Parse(endTime);
                                    // Only the block's time range is checked here. The BlockType
                                    // tests below pick the label. A BlockType matching none of the
                                    // five names leaves the positions untouched.
                                    if (FromTime <= currentSlotTime && ToTime > currentSlotTime)
                                    {
                                        // When several blocks overlap one row, the first matching
                                        // block in list order wins each empty position. Later
                                        // blocks only reach positions that are still empty.
                                        if (blackedslot.BlockType == "NoTeeTimesBlock" && !HasData)
                                        {
                                            // NoTeeTimesBlock maps to the generic BlockedSlot
                                            // label. The other four block types below each write a
                                            // label of their own.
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

                                        // The label strings written here are what the row exposes
                                        // per position. Renaming one changes what any consumer
                                        // keyed on these exact strings receives.
                                        if (blackedslot.BlockType == "9HolesOnlyBlock" && !HasData)
                                        {
                                            // BlockType comparisons use ordinary string equality,
                                            // so case and spelling must match exactly. A value of
                                            // "9holesonlyblock" would match none of the five tests
                                            // and leave the positions as they were.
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

                                        // A block has one BlockType value, so at most one of these
                                        // five tests writes for any single block.
                                        if (blackedslot.BlockType == "18HolesOnlyBlock" && !HasData)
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

                                        // The type tested is NoOnlineBookings, while the label
                                        // written is NoOnlineBookingBlockedSlot, without the s.
                                        // Both spellings have to stay as they are, one for the
                                        // match and one for whatever reads the label.
                                        if (blackedslot.BlockType == "NoOnlineBookings" && !HasData)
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
                                        // TurnTimesOnlyBlock is the last type tested. In a booked
                                        // row, a block of this type reaches only the positions
                                        // that members, group bookings and earlier blocks left
                                        // empty.
                                        if (blackedslot.BlockType == "TurnTimesOnlyBlock" && !HasData)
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
                        }
                        // In a booked row every overlapping event is shown as EventBlock, whatever
                        // its type. The typed colors below only reach positions that are still
                        // empty.
                        if (CurrentTeeEventSchedule != null)
                        {
                            // This booked-row event pass runs after the blocks. An event shows
                            // here only where no member, group booking or block has written.
                            if (CurrentTeeEventSchedule.Count > 0)
                            {
                                // Every event in the front list is tested against the row and none
                                // ends the loop. Once the first covering event has filled the free
                                // positions, later ones find nothing to write.
                                foreach (var historyItem in CurrentTeeEventSchedule)
                                {
                                    // Events use the same string parsing as the blocks. Parsing
                                    // runs before the range test, so a missing or unreadable time
                                    // on any entry throws even in rows the event would not cover,
                                    // and the whole map ends up empty.
                                    var strartTime = historyItem.StartTime;
                                    var endTime = historyItem.EndTime;

                                    TimeSpan FromTime = TimeSpan.Parse(strartTime);
                                    TimeSpan ToTime = TimeSpan.Parse(endTime);
                                    // The event range uses the same start-inclusive, end-exclusive
                                    // rule against the row start.
                                    if (FromTime <= currentSlotTime && ToTime > currentSlotTime && !HasData)
                                    {
                                        // Example: a 07:00 row with one member, no group booking
                                        // or block, and an event from 06:30 to 09:00 gives member,
                                        // EventBlock, EventBlock, EventBlock, EventBlock.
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
                    }
                    // This block runs for every row, booked or not. In an unbooked row nothing has
                    // been written yet, so the first overlapping block fills all five positions.
                    // In a booked row it only reaches positions that the earlier passes left
                    // empty.
                    if (CurrentTeeBloackedSlots != null)
                    {
                        // In a booked row this pass writes nothing. The first block pass used the
                        // same list, range and order, so wherever a block covers the row its free
                        // positions are already filled. It only changes rows where the appointment
                        // block above was skipped.
                        if (CurrentTeeBloackedSlots.Count > 0)
                        {
                            // Example for an unbooked 08:00 row: block A from 07:30 to 08:30 of
                            // type NoTeeTimesBlock and block B from 08:00 to 09:00 of type
                            // 9HolesOnlyBlock, in that order, give five BlockedSlot positions. The
                            // 08:30 row, covered only by B, gives five 9HolesOnlyBlockedSlot
                            // positions.
                            foreach (var blackedslot in CurrentTeeBloackedSlots)
                            {
                                var strartTime = blackedslot.StartTime;
                                var endTime = blackedslot.EndTime;
                                TimeSpan FromTime = TimeSpan.Parse(strartTime);
                                TimeSpan ToTime = TimeSpan.Parse(endTime);
                                // The same half-open range is used. A block ending at 12:00 does
                                // not mark the 12:00 row.
                                if (FromTime <= currentSlotTime && ToTime > currentSlotTime)
                                {
                                    // In this pass HasData is always false at this point, so the
                                    // test does not change which blocks apply.
                                    if (blackedslot.BlockType == "NoTeeTimesBlock" && !HasData)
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

                                    if (blackedslot.BlockType == "9HolesOnlyBlock" && !HasData)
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

                                    if (blackedslot.BlockType == "18HolesOnlyBlock" && !HasData)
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

                                    if (blackedslot.BlockType == "NoOnlineBookings" && !HasData)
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

                                    if (blackedslot.BlockType == "TurnTimesOnlyBlock" && !HasData)
                                    {
                                        if (col1Front == "" )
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
                    }
                    // Events are applied after blocks in this pass. A row covered by both a block
                    // and an event shows the block on every free position.
                    if (CurrentTeeEventSchedule != null)
                        {
                            // In a booked row, the EventBlock pass above has already filled every
                            // free position wherever an event covers the row. This pass therefore
                            // writes nothing there, and GolfOutingColor and GolfLeagueColor appear
                            // only in rows without front appointments.
                            if (CurrentTeeEventSchedule.Count > 0)
                            {
                                // Events are taken in list order. With a GolfLeague event listed
                                // before an overlapping GolfOuting event, an unbooked row shows
                                // GolfLeagueColor at all five positions.
                                foreach (var historyItem in CurrentTeeEventSchedule)
                                {
                                    var strartTime = historyItem.StartTime;
                                    var endTime = historyItem.EndTime;

                                    TimeSpan FromTime = TimeSpan.Parse(strartTime);
                                    TimeSpan ToTime = TimeSpan.Parse(endTime);
                                    // The event type decides the color label here. An overlapping
                                    // event with any other non-empty type writes nothing.
                                    if (FromTime <= currentSlotTime && ToTime > currentSlotTime)
                                    {
                                    // An event of type GolfOuting paints the free positions with
                                    // the outing color.
                                    if (historyItem.FenvoriaEventType == "GolfOuting")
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
                                    // An event with a null or empty type is drawn with the same
                                    // label as GolfOuting.
                                    if (String.IsNullOrEmpty(historyItem.FenvoriaEventType))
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
                                    // GolfLeague events get their own label. Types are matched
                                    // exactly and case-sensitively.
                                    if (historyItem.FenvoriaEventType == "GolfLeague")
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
                        }
                    // Group bookings come last in this pass. They only reach a row that no block
                    // or event has already filled. The "front" test ignores case here as well.
                    if (CurrentTeeGroupBookingSlots != null)
                        {
                            // In an unbooked row, group bookings get their first and only chance
                            // here. A covering group booking therefore loses to any block or typed
                            // event on that row, while in a booked row it is applied before both.
                            if (CurrentTeeGroupBookingSlots.Count > 0)
                            {
                                // Example: an unbooked 07:20 row covered only by a group booking
                                // from 07:00 to 08:00 gives five GroupBooking positions. At the
                                // 08:00 row the same booking leaves all five positions empty.
                                foreach (var blackedslot in CurrentTeeGroupBookingSlots)
                                {
                                    var strartTime = blackedslot.StartTime;
                                    var endTime = blackedslot.EndTime;
                                    TimeSpan FromTime = TimeSpan.Parse(strartTime);
                                    TimeSpan ToTime = TimeSpan.Parse(endTime);
                                    // The row is covered when the booking starts at or before the
                                    // row start and ends after it.
                                    if (FromTime <= currentSlotTime && ToTime > currentSlotTime && blackedslot.HoleGroup.ToLower() == "front" && !HasData)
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
                        }
                    //back
                    HasData = false;
                    // The back nine repeats the front logic on its own appointment list, writing
                    // only the back strings. HasData is reset before this, so the front result has
                    // no effect on the back overlays.
                    var BacksldotAppointments = AppointmentsBack.Where(x => x.Start.TimeOfDay >= currentSlotTime && x.Start.TimeOfDay < nextSlotTime).ToList();
                    // Matching "back" ignores case here and in the group-booking draw tests below.
                    var CurrentTeeGroupBookingSlotsBack = teeGroupBookingSlots.Where(x => x.HoleGroup.ToLower() == "back".ToLower()).ToList();
                    // Back blocks, filtered on a HoleGroup of "back" in any case. A block whose
                    // HoleGroup is neither front nor back appears in neither list and never marks
                    // a row.
                    var CurrentTeeBloackedSlotsBack = teeBlockedSlots.Where(x => x.HoleGroup.ToLower() == "back".ToLower()).ToList();
                    // Back events, filtered the same way. An event with HoleGroup "front" never
                    // touches the back strings.
                    var CurrentTeeEventScheduleBack = eventSchedules.Where(x => x.HoleGroup.ToLower() == "back".ToLower()).ToList();

                    // The booked back row follows the same order as the front: members first, then
                    // group bookings, then blocks, then EventBlock for any covering event.
                    if (BacksldotAppointments.Count > 0)
                    {
                        HasData = true;
                        // The position counter restarts for the back nine. Front and back
                        // positions are numbered independently.
                        int i = 0;
                        // AppointmentsBack is walked in its own order. A back appointment and a
                        // front appointment at the same time fill their positions independently of
                        // each other.
                        foreach (var slot in BacksldotAppointments)
                        {
                            // Uses the same one-hour rule as the front: a Reserved booking whose
                            // start is more than an hour past is shown as NoShow.
                            if (DateTime.Now.AddHours(-1).CompareTo(slot.Start) > 0)
                            {
                                // The Reserved test is an exact, case-sensitive string compare
                                // with SortByFilter.Reserved.ToString(). An overdue booking with
                                // any other status falls through to the check-in pass.
                                if (slot.Status == SortByFilter.Reserved.ToString())
                                {
                                    // Example: a back appointment at 08:00, with now at 09:30,
                                    // status Reserved and four members, gives NoShow at back
                                    // positions 1 to 4. Position 5 is left empty.
                                    foreach (var member in slot.MemBerList)
                                    {
                                        switch (i)
                                        {
                                            case 0:
                                                col1Back = "NoShow";
                                                break;
                                            case 1:
                                                col2Back = "NoShow";
                                                break;
                                            case 2:
                                                col3Back = "NoShow";
                                                break;
                                            case 3:
                                                col4Back = "NoShow";
                                                break;
                                            case 4:
                                                col5Back = "NoShow";
                                                break;
                                        }
                                        // The counter advances even past the fifth member. A later
                                        // back appointment in the same row may therefore find
                                        // every position already counted.
                                        i++;
                                    }
                                    // The skip here keeps check-in status from replacing NoShow on
                                    // an overdue Reserved booking.
                                    continue;
                                }

                            }
                            // Back members fill positions 1 to 5 in the order of the appointment
                            // list. Members after the fifth are not shown.
                            foreach (var member in slot.MemBerList)
                            {
                                // Back statuses are copied under the same rule as the front. A ""
                                // status stays open for the overlays, and any other value keeps
                                // them away.
                                switch (i)
                                {
                                    case 0:
                                        col1Back = member.CheckInStatus;
                                        break;
                                    case 1:
                                        col2Back = member.CheckInStatus;
                                        break;
                                    case 2:
                                        col3Back = member.CheckInStatus;
                                        break;
                                    case 3:
                                        col4Back = member.CheckInStatus;
                                        break;
                                    case 4:
                                        col5Back = member.CheckInStatus;
                                        break;
                                }
                                i++;
                            }
                        }

                        // As on the front, the overlays below only fill back positions that are
                        // still empty.
                        HasData = false;
                        // This back group-booking pass runs before back blocks and events. Inside
                        // a booked back row, a covering group booking therefore takes the free
                        // positions first.
                        if (CurrentTeeGroupBookingSlotsBack != null)
                        {
                            if (CurrentTeeGroupBookingSlotsBack.Count > 0)
                            {
                                foreach (var blackedslot in CurrentTeeGroupBookingSlotsBack)
                                {
                                    var strartTime = blackedslot.StartTime;
                                    var endTime = blackedslot.EndTime;
                                    TimeSpan FromTime = TimeSpan.Parse(strartTime);
                                    TimeSpan ToTime = TimeSpan.Parse(endTime);
                                    // The back group booking needs a "back" HoleGroup, in any case,
                                    // to be drawn.
                                    if (FromTime <= currentSlotTime && ToTime > currentSlotTime && blackedslot.HoleGroup.ToLower() == "back" && !HasData)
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
                        }
                        // In a booked back row, blocks take only the positions left after members
                        // and group bookings. As on the front, each block type writes its own
                        // label.
                        if (CurrentTeeBloackedSlotsBack != null)
                        {
                            if (CurrentTeeBloackedSlotsBack.Count > 0)
                            {
                                foreach (var blackedslot in CurrentTeeBloackedSlotsBack)
                                {
                                    var strartTime = blackedslot.StartTime;
                                    var endTime = blackedslot.EndTime;
                                    TimeSpan FromTime = TimeSpan.Parse(strartTime);
                                    TimeSpan ToTime = TimeSpan.Parse(endTime);
                                    // Uses the same half-open range against the row start. The
                                    // first matching block wins each free position.
                                    if (FromTime <= currentSlotTime && ToTime > currentSlotTime)
                                    {
                                        if (blackedslot.BlockType == "NoTeeTimesBlock" && !HasData)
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

                                        // Here too an unknown or differently cased BlockType
                                        // writes nothing. That leaves the positions open for the
                                        // back events that follow.
                                        if (blackedslot.BlockType == "9HolesOnlyBlock" && !HasData)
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

                                        if (blackedslot.BlockType == "18HolesOnlyBlock" && !HasData)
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

                                        if (blackedslot.BlockType == "NoOnlineBookings" && !HasData)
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

                                        if (blackedslot.BlockType == "TurnTimesOnlyBlock" && !HasData)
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
                        }
                        // This back EventBlock pass fills every free position wherever an event
                        // covers the row. As a result, the typed back event pass further down
                        // writes nothing in booked back rows.
                        if (CurrentTeeEventScheduleBack != null)
                        {
                            if (CurrentTeeEventScheduleBack.Count > 0)
                            {
                                foreach (var historyItem in CurrentTeeEventScheduleBack)
                                {
                                    var strartTime = historyItem.StartTime;
                                    var endTime = historyItem.EndTime;

                                    // Parsing runs before the range test. An unreadable back event
                                    // time therefore throws in the first row that reaches this
                                    // pass, whether or not the event covers that row.
                                    TimeSpan FromTime = TimeSpan.Parse(strartTime);
                                    TimeSpan ToTime = TimeSpan.Parse(endTime);
                                    // In a booked back row, overlapping events all show as
                                    // EventBlock, whatever their type.
                                    if (FromTime <= currentSlotTime && ToTime > currentSlotTime && !HasData)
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
                    }
                    // Runs for every back row. In an unbooked row the first overlapping block
                    // fills all five positions.
                    if (CurrentTeeBloackedSlotsBack != null)
                    {
                        // In a booked back row this repeats the earlier back block pass with the
                        // same list, range and order, so it writes nothing new. In an unbooked
                        // back row it is the first pass to write.
                        if (CurrentTeeBloackedSlotsBack.Count > 0)
                        {
                            // Blocks are checked in list order and none stops the loop. The first
                            // covering block of a known type wins all five positions of an
                            // unbooked row.
                            foreach (var blackedslot in CurrentTeeBloackedSlotsBack)
                            {
                                var strartTime = blackedslot.StartTime;
                                var endTime = blackedslot.EndTime;
                                TimeSpan FromTime = TimeSpan.Parse(strartTime);
                                TimeSpan ToTime = TimeSpan.Parse(endTime);
                                // Example: a back block from 12:00 to 13:00 with 15-minute rows
                                // marks the 12:00, 12:15, 12:30 and 12:45 rows, and not the 13:00
                                // row.
                                if (FromTime <= currentSlotTime && ToTime > currentSlotTime)
                                {
                                    // In an unbooked back row, HasData is still false from the
                                    // reset above the back appointments. This test therefore never
                                    // blocks a write here.
                                    if (blackedslot.BlockType == "NoTeeTimesBlock" && !HasData)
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

                                    if (blackedslot.BlockType == "9HolesOnlyBlock" && !HasData)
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

                                    if (blackedslot.BlockType == "18HolesOnlyBlock" && !HasData)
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

                                    // The back label for NoOnlineBookings is the same
                                    // NoOnlineBookingBlockedSlot string the front uses, so one
                                    // rule for reading the label covers both nines.
                                    if (blackedslot.BlockType == "NoOnlineBookings" && !HasData)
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

                                    if (blackedslot.BlockType == "TurnTimesOnlyBlock" && !HasData)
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
                    }
                    // Back events come after back blocks, so a block covering the same row takes
                    // precedence.
                    if (CurrentTeeEventScheduleBack != null)
                    {
                        // Back events apply their type labels only where no block has written. An
                        // event whose type is not GolfOuting, GolfLeague, null or empty leaves the
                        // positions for the back group bookings.
                        if (CurrentTeeEventScheduleBack.Count > 0)
                        {
                            foreach (var historyItem in CurrentTeeEventScheduleBack)
                            {
                                var strartTime = historyItem.StartTime;
                                var endTime = historyItem.EndTime;

                                TimeSpan FromTime = TimeSpan.Parse(strartTime);
                                TimeSpan ToTime = TimeSpan.Parse(endTime);
                                // Example: an unbooked back 10:00 row with a GolfLeague event from
                                // 09:00 to 11:00 and no block gives five GolfLeagueColor
                                // positions.
                                if (FromTime <= currentSlotTime && ToTime > currentSlotTime)
                                {
                                    if (historyItem.FenvoriaEventType == "GolfOuting")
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
                                    // A null or empty event type is shown as an outing, as on the
                                    // front.
                                    if (String.IsNullOrEmpty(historyItem.FenvoriaEventType))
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
                                    // An event's type holds one value, so GolfLeague and
                                    // GolfOuting never both write for the same event. The
                                    // null-or-empty test cannot match either name either.
                                    if (historyItem.FenvoriaEventType == "GolfLeague")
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
                    }
                    // Back group bookings are applied last, so they only fill rows with no block
                    // or event.
                    if (CurrentTeeGroupBookingSlotsBack != null)
                    {
                        // This is the last pass for the back nine. Any back position still holding
                        // "" after it goes into the row empty.
                        if (CurrentTeeGroupBookingSlotsBack.Count > 0)
                        {
                            // Group bookings compete among themselves in list order. In an
                            // unbooked row, the first covering group booking fills all five
                            // positions.
                            foreach (var blackedslot in CurrentTeeGroupBookingSlotsBack)
                            {
                                var strartTime = blackedslot.StartTime;
                                var endTime = blackedslot.EndTime;
                                TimeSpan FromTime = TimeSpan.Parse(strartTime);
                                TimeSpan ToTime = TimeSpan.Parse(endTime);
                                // The HoleGroup test repeats the back filter, so for entries in
                                // this list only the time range decides.
                                if (FromTime <= currentSlotTime && ToTime > currentSlotTime && blackedslot.HoleGroup.ToLower() == "back" && !HasData)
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
                    }

                    // Each row always carries both nines, even when only one has data. Consumers
                    // can rely on front and back sharing the time label.
                    HeatMapTeebookingSlots.Add(
                         new StarterHeatMapTeeBookingData
                         {
                             FrontSlotDetails = new StarterFrontSlotDetails
                             {
                                 TimeFront = TimeFront,
                                 col1Front = col1Front,
                                 col2Front = col2Front,
                                 col3Front = col3Front,
                                 col4Front = col4Front,
                                 col5Front = col5Front
                             },
                             BackSlotDetails = new StarterBackSlotDetails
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

                    // All twelve strings return to "" after each row. The empty-string checks
                    // above depend on this, so the next row starts with every position free and no
                    // values carry over between rows.
                    TimeFront = "";
                    col1Front = "";
                    col2Front = "";
                    col3Front = "";
                    col4Front = "";
                    col5Front = "";

                    // Example of why the back reset matters: without it, a back NoShow at position
                    // 2 in the 08:00 row would carry into the 08:10 row. It would show there
                    // itself, and it would stop a covering block from labelling that position.
                    TimeBack = "";
                    col1Back = "";
                    col2Back = "";
                    col3Back = "";
                    col4Back = "";
                    col5Back = "";

                    // The next row starts exactly where this row's window ended, so windows never
                    // overlap or leave gaps.
                    currentSlotTime = nextSlotTime;
                }

            }
            catch (Exception exception)
            {
                // Any failure is logged, including a parse error, a null list or a null HoleGroup.
                ApplicationLogger.Error(exception);
                // The partly built collection is replaced with an empty one, so the map is either
                // complete or empty, never half filled.
                HeatMapTeebookingSlots = new ObservableCollection<StarterHeatMapTeeBookingData>();
            }
            // Listeners are raised on both success and failure. A subscriber has to check whether
            // the collection is empty to tell the two apart.
            UpdateDataEvent?.Invoke(this, new StarterLoadEventArgs());

        }
    }
}
