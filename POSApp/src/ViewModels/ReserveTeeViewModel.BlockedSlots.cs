/*
 * Turns stored blocked slots, event schedules and group-booking slots into TeeBlockSlot
 * appointments for SelectedDate, in three variants that differ only in which resource-type
 * collection, configured implementation name and resource type string they use. Every method walks
 * its input list, parses the stored start and end strings, keeps only their time of day on
 * SelectedDate's date, copies the record's identifiers and text, and adds a resource only when the
 * configured implementation name appears among the matching resource types. Visibility flags are
 * then computed from the filled block through the GetBlockSlotVisibility, GetClockiconVisibility
 * and GetTwoCirclingArrowsnVisibility helpers. SelectedDate, the resource-type collections,
 * ApplicationData settings and ShowBlockSlot are read on each call, and an empty input list yields
 * an empty collection.
 */
#region references

using POSApp.Data.DataModels;
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

#endregion

namespace POSApp.ViewModels
{

    public partial class ReserveTeeViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Private Methods
        /// <summary>
        /// Builds one block per event schedule for the front resource. Records with an EventId
        /// become EventSchedule blocks and the rest become BlockedSlot blocks.
        /// </summary>
        private ObservableCollection<Slot> CreateEventScheduleSlotsFront(List<EventSchedule> dataItem)
        {
            var tSlots = new ObservableCollection<Slot>();

            TeeBlockSlot block;
            DateTime start, end;

            foreach (var item in dataItem)
            {
                // The TryParse results are not checked. A string that fails to parse leaves the
                // default DateTime, whose time of day is zero, so that edge lands at midnight of
                // SelectedDate.
                DateTime.TryParse(item.StartTime, out start);
                DateTime.TryParse(item.EndTime, out end);

                // Only TimeOfDay is kept, so any date in the stored string is dropped. For
                // example, a start of 07:10 and an end of 08:00 on a SelectedDate of some day give
                // a block from 07:10 to 08:00 on that day.
                block = new TeeBlockSlot(SelectedDate.Date.Add(start.TimeOfDay), SelectedDate.Date.Add(end.TimeOfDay));

                block.Id = item.ID;

                block.HoleGroup = item.HoleGroup;

                block.Description = item.Description;

                block.FenvoriaEventType = item.FenvoriaEventType;


                // The type depends only on whether EventId has a value, so an event schedule
                // without an EventId is treated like a plain blocked slot.
                block.Type = item.EventId.HasValue
                    ? TeeBlockSlotType.EventSchedule
                    : TeeBlockSlotType.BlockedSlot;
                block.EventId = item.EventId;

                block.EventScheduleId = item.EventScheduleId;


                // Where plus FirstOrDefault is non-null exactly when some resource type owns a
                // resource whose name equals FrontImplementation. The comparison is ordinal and
                // case-sensitive. When no resource type matches, the block is returned with no
                // resource added.
                if (FrontResourceTypes.Where(x => x.Resources.Any(y => y.ResourceName == ApplicationData.Instance.Settings.FrontImplementation)).FirstOrDefault() != null)
                {
                    block.Resources.Add(new Resource(ApplicationData.Instance.Settings.FrontImplementation, "FrontCommon"));
                }


                // This runs after Type, EventId and Resources are set, so the helper receives the
                // finished block and its computed type.
                block.BlockSlotVisibilityForEvent = GetBlockSlotVisibility(block, block.Type);

                tSlots.Add(block);
            }
            return tSlots;
        }


        /// <summary>
        /// Builds front-resource blocks for group-booking slots. Each slot must carry its
        /// TeeGroupBooking, because it is dereferenced without a null check.
        /// </summary>
        private ObservableCollection<Slot> CreateGroupBookingSlotsFront(List<TeeGroupBookingSlot> dataItem)
        {
            var tSlots = new ObservableCollection<Slot>();

            TeeBlockSlot block;
            DateTime start, end;

            foreach (var item in dataItem)
            {
                DateTime.TryParse(item.StartTime, out start);
                DateTime.TryParse(item.EndTime, out end);

                block = new TeeBlockSlot(SelectedDate.Date.Add(start.TimeOfDay), SelectedDate.Date.Add(end.TimeOfDay));

                block.Id = item.ID;

                block.HoleGroup = item.HoleGroup;
                // A blank booking description falls back to the customer's name. If Customer is
                // null, both ?. parts give null, which concatenation treats as empty, so the
                // description becomes a single space. A missing LastName gives, for example, "Ann
                // ".
                if (string.IsNullOrWhiteSpace(item.TeeGroupBooking.Description))
                {
                    block.Description = item.TeeGroupBooking.Customer?.FirstName + " " + item.TeeGroupBooking.Customer?.LastName;
                }
                else
                {
                    block.Description = item.TeeGroupBooking.Description;
                }

                // This uses the same front-resource match as the event-schedule variant and adds
                // the same "FrontCommon" resource when it matches.
                if (FrontResourceTypes.Where(x => x.Resources.Any(y => y.ResourceName == ApplicationData.Instance.Settings.FrontImplementation)).FirstOrDefault() != null)
                {
                    block.Resources.Add(new Resource(ApplicationData.Instance.Settings.FrontImplementation, "FrontCommon"));
                }


                // Group bookings always get the GroupBooking type, whatever their EventId or
                // description, and only the group-booking visibility flag is set.
                block.Type = TeeBlockSlotType.GroupBooking;

                block.BlockSlotVisibilityForGroupBooking = GetBlockSlotVisibility(block, TeeBlockSlotType.GroupBooking);

                tSlots.Add(block);
            }
            return tSlots;
        }


        /// <summary>
        /// Builds back-resource blocks for blocked slots. Unlike event schedules, a blocked slot
        /// with an EventId becomes an Event block rather than an EventSchedule block.
        /// </summary>
        private ObservableCollection<Slot> CreateBlockedSlotsBack(List<TeeBlockedSlot> dataItem)
        {
            var tSlots = new ObservableCollection<Slot>();

            TeeBlockSlot block;
            DateTime start, end;

            foreach (var item in dataItem)
            {
                DateTime.TryParse(item.StartTime, out start);
                DateTime.TryParse(item.EndTime, out end);

                block = new TeeBlockSlot(SelectedDate.Date.Add(start.TimeOfDay), SelectedDate.Date.Add(end.TimeOfDay));

                block.Id = item.ID;

                block.HoleGroup = item.HoleGroup;

                block.Description = item.Description;

                block.Type = item.EventId.HasValue
                    ? TeeBlockSlotType.Event
                    : TeeBlockSlotType.BlockedSlot;
                block.EventId = item.EventId;
                // BlockType, IsVirtual and the repetition rule are copied before the icon and
                // visibility helpers run, so those helpers can read them from the block.
                block.BlockType = item.BlockType;
                block.IsVirtual = item.IsVirtual;
                block.TeeBlockedSlotRepetitionRule = item.TeeBlockedSlotRepetitionRule;

                // A block is attached to the BackImplementation resource only when some back
                // resource type owns a resource with that exact name.
                if (BackResourceTypes.Where(x => x.Resources.Any(y => y.ResourceName == ApplicationData.Instance.Settings.BackImplementation)).FirstOrDefault() != null)
                {
                    block.Resources.Add(new Resource(ApplicationData.Instance.Settings.BackImplementation, "BackCommon"));
                }

                // Only the exact string "NoTeeTimesBlock" makes the block read-only. A null or
                // differently cased BlockType leaves it editable.
                if (block.BlockType != "NoTeeTimesBlock")
                {
                    block.IsReadOnly = false;
                }
                else
                {
                    block.IsReadOnly = true;
                }
                // The clock and circling-arrow icon visibilities are both derived from the
                // finished block, after its repetition rule and virtual flag have been copied.
                block.ClockiconVisibility = GetClockiconVisibility(block);
                block.TwocirclingarrowsVisibility = GetTwoCirclingArrowsnVisibility(block);

                block.ShowBlockSlotVisibility = ShowBlockSlot;


                // At most one of the per-type visibility properties is set, the one matching
                // BlockType. An unrecognised or null BlockType sets none, leaving them all at
                // their defaults. This chain passes the block type as a string rather than a
                // TeeBlockSlotType.
                if (block.BlockType == "9HolesOnlyBlock")
                {
                    block.BlockSlotVisibility = GetBlockSlotVisibility(block, "9HolesOnlyBlock");
                }
                else if (block.BlockType == "18HolesOnlyBlock")
                {
                    block.BlockSlotVisibilityFor18 = GetBlockSlotVisibility(block, "18HolesOnlyBlock");
                }
                else if (block.BlockType == "NoOnlineBookings")
                {
                    block.BlockSlotVisibilityForNoOnline = GetBlockSlotVisibility(block, "NoOnlineBookings");
                }
                else if (block.BlockType == "InstructionsBlock")
                {
                    block.BlockSlotVisibilityForInstruction = GetBlockSlotVisibility(block, "InstructionsBlock");
                }
                else if (block.BlockType == "NoTeeTimesBlock")
                {
                    block.BlockSlotVisibilityForNoTeeTimes = GetBlockSlotVisibility(block, "NoTeeTimesBlock");
                }
                else if (block.BlockType == "TurnTimesOnlyBlock")
                {
                    block.BlockSlotVisibilityForTurnTimes = GetBlockSlotVisibility(block, "TurnTimesOnlyBlock");
                }
                else if (block.BlockType == "LotteryScheduleBlock")
                {
                    block.BlockSlotVisibilityForLottery = GetBlockSlotVisibility(block, "LotteryScheduleBlock");
                }


                tSlots.Add(block);
            }
            return tSlots;
        }

        /// <summary>
        /// This back-resource event-schedule variant mirrors the front variant, differing only in
        /// the resource-type collection, the BackImplementation name and the "BackCommon" type
        /// string.
        /// </summary>
        private ObservableCollection<Slot> CreateEventScheduleBlockedSlotsBack(List<EventSchedule> dataItem)
        {
            var tSlots = new ObservableCollection<Slot>();

            TeeBlockSlot block;
            DateTime start, end;

            foreach (var item in dataItem)
            {
                DateTime.TryParse(item.StartTime, out start);
                DateTime.TryParse(item.EndTime, out end);

                block = new TeeBlockSlot(SelectedDate.Date.Add(start.TimeOfDay), SelectedDate.Date.Add(end.TimeOfDay));

                block.Id = item.ID;

                block.HoleGroup = item.HoleGroup;

                block.Description = item.Description;

                block.FenvoriaEventType = item.FenvoriaEventType;


                block.Type = item.EventId.HasValue
                    ? TeeBlockSlotType.EventSchedule
                    : TeeBlockSlotType.BlockedSlot;
                block.EventId = item.EventId;

                block.EventScheduleId = item.EventScheduleId;


                if (BackResourceTypes.Where(x => x.Resources.Any(y => y.ResourceName == ApplicationData.Instance.Settings.BackImplementation)).FirstOrDefault() != null)
                {
                    block.Resources.Add(new Resource(ApplicationData.Instance.Settings.BackImplementation, "BackCommon"));
                }


                // block.Type is passed here, so the same helper is asked for either EventSchedule
                // or BlockedSlot visibility, depending on EventId.
                block.BlockSlotVisibilityForEvent = GetBlockSlotVisibility(block, block.Type);

                tSlots.Add(block);
            }
            return tSlots;
        }

        /// <summary>
        /// Builds back-resource blocks for group-booking slots, and TeeGroupBooking must be present
        /// on each slot.
        /// </summary>
        private ObservableCollection<Slot> CreateGroupBookingSlotsBack(List<TeeGroupBookingSlot> dataItem)
        {
            var tSlots = new ObservableCollection<Slot>();

            TeeBlockSlot block;
            DateTime start, end;

            foreach (var item in dataItem)
            {
                DateTime.TryParse(item.StartTime, out start);
                DateTime.TryParse(item.EndTime, out end);

                block = new TeeBlockSlot(SelectedDate.Date.Add(start.TimeOfDay), SelectedDate.Date.Add(end.TimeOfDay));

                block.Id = item.ID;

                block.HoleGroup = item.HoleGroup;

                // Unlike the front variant, there is no customer-name fallback, so a blank booking
                // description stays blank on the block.
                block.Description = item.TeeGroupBooking.Description;

                block.Type = TeeBlockSlotType.GroupBooking;

                // The resource is added only when BackImplementation is found among the back
                // resource types.
                if (BackResourceTypes.Where(x => x.Resources.Any(y => y.ResourceName == ApplicationData.Instance.Settings.BackImplementation)).FirstOrDefault() != null)
                {
                    block.Resources.Add(new Resource(ApplicationData.Instance.Settings.BackImplementation, "BackCommon"));
                }

                block.BlockSlotVisibilityForGroupBooking = GetBlockSlotVisibility(block, TeeBlockSlotType.GroupBooking);

                tSlots.Add(block);
            }
            return tSlots;
        }


        /// <summary>
        /// This middle-resource blocked-slot variant repeats the back logic, but it matches
        /// MiddleImplementation within MiddleResourceTypes and tags the resource "MiddleCommon".
        /// </summary>
        private ObservableCollection<Slot> CreateBlockedSlotsMiddle(List<TeeBlockedSlot> dataItem)
        {
            var tSlots = new ObservableCollection<Slot>();

            TeeBlockSlot block;
            DateTime start, end;

            foreach (var item in dataItem)
            {
                DateTime.TryParse(item.StartTime, out start);
                DateTime.TryParse(item.EndTime, out end);

                block = new TeeBlockSlot(SelectedDate.Date.Add(start.TimeOfDay), SelectedDate.Date.Add(end.TimeOfDay));

                block.Id = item.ID;

                block.HoleGroup = item.HoleGroup;

                block.Description = item.Description;

                block.Type = item.EventId.HasValue
                    ? TeeBlockSlotType.Event
                    : TeeBlockSlotType.BlockedSlot;
                block.EventId = item.EventId;
                block.BlockType = item.BlockType;
                block.IsVirtual = item.IsVirtual;
                block.TeeBlockedSlotRepetitionRule = item.TeeBlockedSlotRepetitionRule;

                if (MiddleResourceTypes.Where(x => x.Resources.Any(y => y.ResourceName == ApplicationData.Instance.Settings.MiddleImplementation)).FirstOrDefault() != null)
                {
                    block.Resources.Add(new Resource(ApplicationData.Instance.Settings.MiddleImplementation, "MiddleCommon"));
                }

                // As with the back variant, only an exact "NoTeeTimesBlock" value makes the block
                // read-only.
                if (block.BlockType != "NoTeeTimesBlock")
                {
                    block.IsReadOnly = false;
                }
                else
                {
                    block.IsReadOnly = true;
                }
                block.ClockiconVisibility = GetClockiconVisibility(block);
                block.TwocirclingarrowsVisibility = GetTwoCirclingArrowsnVisibility(block);

                block.ShowBlockSlotVisibility = ShowBlockSlot;


                // Exactly one visibility property is set when BlockType matches a known string,
                // and none are set otherwise.
                if (block.BlockType == "9HolesOnlyBlock")
                {
                    block.BlockSlotVisibility = GetBlockSlotVisibility(block, "9HolesOnlyBlock");
                }
                else if (block.BlockType == "18HolesOnlyBlock")
                {
                    block.BlockSlotVisibilityFor18 = GetBlockSlotVisibility(block, "18HolesOnlyBlock");
                }
                else if (block.BlockType == "NoOnlineBookings")
                {
                    block.BlockSlotVisibilityForNoOnline = GetBlockSlotVisibility(block, "NoOnlineBookings");
                }
                else if (block.BlockType == "InstructionsBlock")
                {
                    block.BlockSlotVisibilityForInstruction = GetBlockSlotVisibility(block, "InstructionsBlock");
                }
                else if (block.BlockType == "NoTeeTimesBlock")
                {
                    block.BlockSlotVisibilityForNoTeeTimes = GetBlockSlotVisibility(block, "NoTeeTimesBlock");
                }
                else if (block.BlockType == "TurnTimesOnlyBlock")
                {
                    block.BlockSlotVisibilityForTurnTimes = GetBlockSlotVisibility(block, "TurnTimesOnlyBlock");
                }
                else if (block.BlockType == "LotteryScheduleBlock")
                {
                    block.BlockSlotVisibilityForLottery = GetBlockSlotVisibility(block, "LotteryScheduleBlock");
                }


                tSlots.Add(block);
            }
            return tSlots;
        }


        /// <summary>
        /// Builds middle-resource blocks from event schedules. The type is EventSchedule when
        /// EventId has a value and BlockedSlot otherwise.
        /// </summary>
        private ObservableCollection<Slot> CreateEventScheduleBlockedSlotsMiddle(List<EventSchedule> dataItem)
        {
            var tSlots = new ObservableCollection<Slot>();

            TeeBlockSlot block;
            DateTime start, end;

            foreach (var item in dataItem)
            {
                DateTime.TryParse(item.StartTime, out start);
                DateTime.TryParse(item.EndTime, out end);

                block = new TeeBlockSlot(SelectedDate.Date.Add(start.TimeOfDay), SelectedDate.Date.Add(end.TimeOfDay));

                block.Id = item.ID;

                block.HoleGroup = item.HoleGroup;

                block.Description = item.Description;

                block.FenvoriaEventType = item.FenvoriaEventType;


                block.Type = item.EventId.HasValue
                    ? TeeBlockSlotType.EventSchedule
                    : TeeBlockSlotType.BlockedSlot;
                block.EventId = item.EventId;

                block.EventScheduleId = item.EventScheduleId;

                // If MiddleImplementation is not found among the middle resource types, the block
                // keeps an empty resource list.
                if (MiddleResourceTypes.Where(x => x.Resources.Any(y => y.ResourceName == ApplicationData.Instance.Settings.MiddleImplementation)).FirstOrDefault() != null)
                {
                    block.Resources.Add(new Resource(ApplicationData.Instance.Settings.MiddleImplementation, "MiddleCommon"));
                }


                block.BlockSlotVisibilityForEvent = GetBlockSlotVisibility(block, block.Type);

                tSlots.Add(block);
            }
            return tSlots;
        }

        /// <summary>
        /// Builds middle-resource blocks for group-booking slots, copying the booking description
        /// as-is with no customer-name fallback.
        /// </summary>
        private ObservableCollection<Slot> CreateGroupBookingSlotsMiddle(List<TeeGroupBookingSlot> dataItem)
        {
            var tSlots = new ObservableCollection<Slot>();

            TeeBlockSlot block;
            DateTime start, end;

            foreach (var item in dataItem)
            {
                DateTime.TryParse(item.StartTime, out start);
                DateTime.TryParse(item.EndTime, out end);

                block = new TeeBlockSlot(SelectedDate.Date.Add(start.TimeOfDay), SelectedDate.Date.Add(end.TimeOfDay));

                block.Id = item.ID;

                block.HoleGroup = item.HoleGroup;

                block.Description = item.TeeGroupBooking.Description;

                block.Type = TeeBlockSlotType.GroupBooking;

                if (MiddleResourceTypes.Where(x => x.Resources.Any(y => y.ResourceName == ApplicationData.Instance.Settings.MiddleImplementation)).FirstOrDefault() != null)
                {
                    block.Resources.Add(new Resource(ApplicationData.Instance.Settings.MiddleImplementation, "MiddleCommon"));
                }

                // Only the group-booking visibility flag is computed, after the type and resource
                // have been set on the block.
                block.BlockSlotVisibilityForGroupBooking = GetBlockSlotVisibility(block, TeeBlockSlotType.GroupBooking);

                tSlots.Add(block);
            }
            return tSlots;
        }
        #endregion
    }
}
