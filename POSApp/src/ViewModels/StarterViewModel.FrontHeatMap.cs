/*
 * Builds the front-nine rows of the starter heat map: one row per tee-time interval from StartTime
 * up to EndTime, each holding a time label and five cell codes. For each slot, the cells are first
 * filled from the appointments that start in that slot, one cell per member in order. Any cells
 * still empty are then filled from the group bookings, blocked slots and event schedules in the
 * booking response held by ApplicationData, when their HoleGroup is front and their time range
 * covers the slot start. Each pass writes only cells that still equal the empty string, so
 * whichever pass reaches a cell first decides its code. The rows go into HeatMapTeebookingSlots,
 * and UpdateDataEvent is raised afterwards whether the build succeeded or failed.
 */
using log4net;
using Microsoft.Practices.Prism.Events;
using Microsoft.Web.WebView2.Wpf;
using MvvmValidation;
using Newtonsoft.Json;
using POSApp;
using POSApp.ApplicationModules.Logging;
using POSApp.Data.DataModels;
using POSApp.Models;
using POSApp.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Web.UI.WebControls;
using System.Windows;
using System.Windows.Forms.VisualStyles;
using System.Windows.Threading;
using Telerik.Windows.Controls.ScheduleView;


namespace POSApp.ViewModels

{
    public partial class StarterViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
        
    {
        /// <summary>
        /// Takes no arguments. It reads the slot range, interval and appointments from members of
        /// this view model, and the blocked, group and event lists from ApplicationData.Instance.
        /// If any of these are missing, the failure lands in the catch and leaves an empty
        /// collection rather than a partial one.
        /// </summary>
        public void addFrontData()
        {
            // A fresh collection is assigned instead of clearing the old one, so rows from an
            // earlier call never mix with this run.
            HeatMapTeebookingSlots = new ObservableCollection<StarterHeatMapTeeBookingData>();

            try
            {
                // Convert.ToInt32 throws when MaxNumber cannot be converted, which sends the whole
                // build to the catch before any row is added.
                int max = Convert.ToInt32(ApplicationData.Instance.TeeSheetSettings.MaxNumber);
                var array = ApplicationData.Instance.TeeSheetSettings.PlayerValidationList;
                // Serializing and deserializing through Json.NET turns the response's blocked
                // slots into a new List<TeeBlockedSlot>, so the filtering below works on its own
                // objects. A null response list round-trips to null, and the first Where on it
                // inside the loop throws, landing in the catch.
                List<TeeBlockedSlot> BlockedList = JsonConvert.DeserializeObject<List<TeeBlockedSlot>>(JsonConvert.SerializeObject(ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBlockedSlots));
                // The same round trip for group bookings; each item's StartTime and EndTime are
                // strings that are parsed for every slot further down.
                List<TeeGroupBookingSlot> GroupBookingList = JsonConvert.DeserializeObject<List<TeeGroupBookingSlot>>(JsonConvert.SerializeObject(ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots));
                // The same round trip for event schedules, whose FenvoriaEventType decides the
                // colour code an event writes.
                List<EventSchedule> EventSchedules = JsonConvert.DeserializeObject<List<EventSchedule>>(JsonConvert.SerializeObject(ApplicationData.Instance.TeeBookingsOnDateResponse.Record.EventSchedules));

                // These hold the five cell codes of the row being built. The empty string means a
                // cell is still free, and every fill pass below tests for exactly that value.
                string col1Front = "";
                string col2Front = "";
                string col3Front = "";
                string col4Front = "";
                string col5Front = "";


                // Slots run from StartTime inclusive to EndTime exclusive, in steps of
                // TeeTimeInterval.Interval minutes. With a 07:00 start, a 09:00 end and a
                // 10-minute interval, the loop yields 12 rows, 07:00 through 08:50.
                TimeSpan currentSlotTime = StartTime;
                currentSlotTime = StartTime;
                while (currentSlotTime < EndTime)
                {
                    // GroupfoundEvents starts false for each slot. It is set true while
                    // appointments are written and false again right after, so it is false at
                    // every !GroupfoundEvents test below and those tests never exclude an item.
                    bool GroupfoundEvents = false;
                    // The slot start is placed on today's date only so it can be formatted; 13:10
                    // becomes "01:10 PM", with the AM/PM text taken from the current culture.
                    var timeFront = new DateTime(DateTime.Today.Add(currentSlotTime).Ticks).ToString("hh:mm tt");
                    // The interval value is cast to int and used as minutes; the slot covers
                    // currentSlotTime up to but not including nextSlotTime.
                    TimeSpan nextSlotTime = currentSlotTime.Add(new TimeSpan(0, (int)TeeTimeInterval.Interval, 0));

                    // Only the time of day of each appointment start is compared, and its date is
                    // ignored. With a 10-minute interval, an appointment at 07:05 falls in the
                    // 07:00 slot, while one at exactly 07:10 belongs to the next slot.
                    var appointments = Appointments
                    .Where(x => x.Start.TimeOfDay >= currentSlotTime && x.Start.TimeOfDay < nextSlotTime).ToList();

                    // HoleGroup is matched without regard to case here and in the group passes
                    // below, so a group booking stored as "Front" colours its slots.
                    var GroupintervalList = GroupBookingList
                        .Where(x => x.HoleGroup.ToLower() == "front".ToLower()).ToList();
                    // Blocked slots and event schedules are narrowed to the front group in the
                    // same way. None of these three filters depends on the slot, so every
                    // iteration builds the same lists.
                    var Blockinterval = BlockedList.Where(x => x.HoleGroup.ToLower() == "front".ToLower()).ToList();
                    var EventScheduleinterval = EventSchedules.Where(x => x.HoleGroup.ToLower() == "front".ToLower()).ToList();

                    // This branch handles slots with at least one appointment. Member cells come
                    // first, then the group, blocked and event passes run inside the branch. After
                    // the branch, the blocked, event and group passes run again for every slot, in
                    // a different order.
                    if (appointments.Count > 0)
                    {
                        GroupfoundEvents = true;
                        // j counts members across all appointments in the slot, not per
                        // appointment, so appointments of 3 and 2 members fill cells 1-3 and 4-5.
                        // A sixth or later member matches no case and is dropped, while j keeps
                        // growing.
                        var j = 0;
                        foreach (var app in appointments)
                        {
                            // This is true when the appointment started more than an hour before
                            // now, comparing full date and time. At 10:00 now, a start of 08:55
                            // counts because 09:00 is later, but a start of 09:05 does not.
                            if (DateTime.Now.AddHours(-1).CompareTo(app.Start) > 0)
                            {
                                // Only past appointments still in the Reserved status are shown as
                                // no-shows. A past appointment in any other status falls through
                                // to the check-in path below.
                                if (app.Status == SortByFilter.Reserved.ToString())
                                {
                                    // Every member of such an appointment takes a NoShow cell at
                                    // the next free positions of the shared j counter.
                                    foreach (var member in app.MemBerList)
                                    {
                                        switch (j)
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
                                        j++;
                                    }
                                    // The continue skips the check-in loop, so these cells keep
                                    // NoShow instead of being overwritten by each member's
                                    // CheckInStatus.
                                    continue;
                                }
                            }

                            // Other appointments show each member's CheckInStatus. An empty status
                            // leaves the cell free for the passes below. A null status makes the
                            // cell null, which no pass treats as free because they compare with
                            // "".
                            foreach (var member in app.MemBerList)
                            {
                                switch (j)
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
                                j++;
                            }
                        }
                        GroupfoundEvents = false;
                        //***********************Group

                        if (GroupintervalList != null && GroupintervalList.Count > 0)
                        {
                            // Each group item whose range covers the slot start fills every
                            // still-empty cell. With a 2-member appointment under a group booking,
                            // cells 1-2 hold check-in states and cells 3-5 become GroupBooking. A
                            // later covering item then finds nothing left to fill.
                            foreach (var item in GroupintervalList)
                            {
                                var startTimeString = item.StartTime;
                                var endTimeString = item.EndTime;

                                // TimeSpan.Parse reads a string such as "08:00" as eight hours. A
                                // string it cannot parse throws FormatException and abandons the
                                // whole map through the catch.
                                TimeSpan startTimeSpan = TimeSpan.Parse(startTimeString);
                                TimeSpan endTimeSpan = TimeSpan.Parse(endTimeString);

                                // The range test is half-open and checks the slot start only. A
                                // booking from "08:00" to "09:00" covers the 08:00 through 08:50
                                // slots of a 10-minute sheet but not 09:00. A booking starting at
                                // 08:05 first shows in the 08:10 slot.
                                if (startTimeSpan <= currentSlotTime && endTimeSpan > currentSlotTime && item.HoleGroup.ToLower() == "front" && !GroupfoundEvents)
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
                        //******************Blocked
                        if (Blockinterval != null && Blockinterval.Count > 0)
                        {
                            // In booked slots the blocked pass runs after the group pass, so a
                            // block only fills cells that neither members nor a group booking
                            // took.
                            foreach (var item in Blockinterval)
                            {
                                var startTimeString = item.StartTime;
                                var endTimeString = item.EndTime;

                                TimeSpan startTimeSpan = TimeSpan.Parse(startTimeString);
                                TimeSpan endTimeSpan = TimeSpan.Parse(endTimeString);

                                // This is the same half-open test as for group bookings. No
                                // HoleGroup check is made here because the list was already
                                // narrowed to front.
                                if (startTimeSpan <= currentSlotTime && endTimeSpan > currentSlotTime )
                                {
                                    // BlockType is matched exactly and case-sensitively against
                                    // five values, each mapped to its own cell code. A block of
                                    // any other type leaves the cells untouched, and one item can
                                    // enter at most one of these branches.
                                    if (item.BlockType == "NoTeeTimesBlock" && !GroupfoundEvents)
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
                                    if (item.BlockType == "9HolesOnlyBlock" && !GroupfoundEvents)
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
                                    if (item.BlockType == "18HolesOnlyBlock" && !GroupfoundEvents)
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
                                    if (item.BlockType == "NoOnlineBookings" && !GroupfoundEvents)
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
                                    if (item.BlockType == "TurnTimesOnlyBlock" && !GroupfoundEvents)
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
                        // Events
                        if (EventScheduleinterval != null && EventScheduleinterval.Count > 0)
                        {
                            // Events fill last in a booked slot. When a block of one of the five
                            // known types covers the same slot, all cells are already taken and
                            // the event adds nothing.
                            foreach (var item in EventScheduleinterval)
                            {
                                var startTimeString = item.StartTime;
                                var endTimeString = item.EndTime;
                                TimeSpan startTimeSpan = TimeSpan.Parse(startTimeString);
                                TimeSpan endTimeSpan = TimeSpan.Parse(endTimeString);
                                if (startTimeSpan <= currentSlotTime && endTimeSpan > currentSlotTime )
                                {

                                    // GolfOuting and an empty FenvoriaEventType both give
                                    // GolfOutingColor, and GolfLeague gives GolfLeagueColor. Any
                                    // other type leaves the cells free.
                                    if (item.FenvoriaEventType == "GolfOuting")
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
                                    // This test uses == "", so a null FenvoriaEventType does not
                                    // match here. The later events pass uses String.IsNullOrEmpty
                                    // and does colour such slots.
                                    if (item.FenvoriaEventType == "")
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
                                    if (item.FenvoriaEventType == "GolfLeague")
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
                    // This pass runs for every slot, with or without appointments. In a booked
                    // slot, a covering block of a known type already filled every free cell in the
                    // pass above, so this repeat leaves the cells as they are. In a slot without
                    // appointments, it sets the order as blocks, then events, then group bookings.
                    if (Blockinterval != null && Blockinterval.Count > 0)
                    {
                        // In a slot with no appointments, a covering block takes all five cells
                        // before events and group bookings are checked. A block over a
                        // group-booked empty slot therefore shows the block's code, not
                        // GroupBooking.
                        foreach (var item in Blockinterval)
                        {
                            var startTimeString = item.StartTime;
                            var endTimeString = item.EndTime;

                            TimeSpan startTimeSpan = TimeSpan.Parse(startTimeString);
                            TimeSpan endTimeSpan = TimeSpan.Parse(endTimeString);

                            if (startTimeSpan <= currentSlotTime && endTimeSpan > currentSlotTime)
                            {
                                // A NoTeeTimesBlock writes the plain BlockedSlot code, while the
                                // other block types write a code that keeps the type name.
                                if (item.BlockType == "NoTeeTimesBlock" && !GroupfoundEvents)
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
                                if (item.BlockType == "9HolesOnlyBlock" && !GroupfoundEvents)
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
                                if (item.BlockType == "18HolesOnlyBlock" && !GroupfoundEvents)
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
                                // The code written here is NoOnlineBookingBlockedSlot, without the
                                // plural s of the block type it matches.
                                if (item.BlockType == "NoOnlineBookings" && !GroupfoundEvents)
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
                                if (item.BlockType == "TurnTimesOnlyBlock" && !GroupfoundEvents)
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
                    // Events
                    if (EventScheduleinterval != null && EventScheduleinterval.Count > 0)
                    {
                        // For an empty slot, events come after blocks, so an event only shows
                        // where no known block covers the slot start.
                        foreach (var item in EventScheduleinterval)
                        {
                            var startTimeString = item.StartTime;
                            var endTimeString = item.EndTime;
                            TimeSpan startTimeSpan = TimeSpan.Parse(startTimeString);
                            TimeSpan endTimeSpan = TimeSpan.Parse(endTimeString);
                            if (startTimeSpan <= currentSlotTime && endTimeSpan > currentSlotTime)
                            {

                                // The first covering event with a known type claims every free
                                // cell. Of two overlapping events, only the one earlier in the
                                // list shows.
                                if (item.FenvoriaEventType == "GolfOuting")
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
                                // Here a null type and an empty type both count as an outing,
                                // unlike the == "" test in the pass inside the appointment branch.
                                if (String.IsNullOrEmpty(item.FenvoriaEventType))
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
                                if (item.FenvoriaEventType == "GolfLeague")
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
                    // For slots without appointments, group bookings come last and colour only the
                    // cells that blocks and events left free. In a booked slot, a covering group
                    // booking already filled every free cell in the first run, so this repeat
                    // changes nothing.
                    if (GroupintervalList != null && GroupintervalList.Count > 0)
                    {
                        foreach (var item in GroupintervalList)
                        {
                            var startTimeString = item.StartTime;
                            var endTimeString = item.EndTime;

                            TimeSpan startTimeSpan = TimeSpan.Parse(startTimeString);
                            TimeSpan endTimeSpan = TimeSpan.Parse(endTimeString);

                            // A group range is tested against the slot start. A booking from 08:05
                            // to 08:35 on a 10-minute sheet colours the 08:10, 08:20 and 08:30
                            // rows.
                            if (startTimeSpan <= currentSlotTime && endTimeSpan > currentSlotTime && item.HoleGroup.ToLower() == "front" && !GroupfoundEvents)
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
                    // Every slot gets a row, including slots where all five cells stayed empty, so
                    // the rows line up one per interval across the range.
                    HeatMapTeebookingSlots.Add(new StarterHeatMapTeeBookingData
                    {
                        FrontSlotDetails = new StarterFrontSlotDetails()
                        {
                            TimeFront = timeFront,
                            col1Front = col1Front,
                            col2Front = col2Front,
                            col3Front = col3Front,
                            col4Front = col4Front,
                            col5Front = col5Front,

                        }
                    });

                    // Resetting the cells to empty is required because every pass treats only ""
                    // as free. Without it, the next slot would inherit this slot's codes and no
                    // pass could overwrite them.
                    timeFront = "";
                    col1Front = "";
                    col2Front = "";
                    col3Front = "";
                    col4Front = "";
                    col5Front = "";

                    // Advancing to nextSlotTime ends the loop once the start reaches EndTime. With
                    // a 07:00 to 07:25 range and a 10-minute interval, the slots are 07:00, 07:10
                    // and 07:20.
                    currentSlotTime = nextSlotTime;
                }
                
            }
            catch(Exception ex)
            {
                // Any failure, such as a bad time string, a null list or field, or a failed
                // conversion, is logged here, and the rows built so far are discarded.
                ApplicationLogger.Error(ex);
                // Assigning a new empty collection gives the view no rows, rather than a map cut
                // off at the failing slot.
                HeatMapTeebookingSlots = new ObservableCollection<StarterHeatMapTeeBookingData>();
            }
            // This is raised after both the success and failure paths so listeners can refresh.
            // The null-conditional call does nothing when no handler is attached.
            UpdateDataEvent?.Invoke(this, new StarterLoadEventArgs());
        }
    }
}
