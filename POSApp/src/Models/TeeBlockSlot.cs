/*
 * Represents a blocked period on a Telerik ScheduleView tee sheet as a Slot. It adds event,
 * schedule and resource ids, the hole group, text type names and a TeeBlockSlotType, plus a set of
 * Visibility and bool flags that the view binds to. Each flag setter stores the value and then
 * raises property-change notification through the inherited RaisePropertyChanged, so an assignment
 * after the slot is bound updates the view. Copy and CopyFrom carry Start, End, Id, Description,
 * HoleGroup and Type plus whatever the Slot base copies. The event ids, type strings, repetition
 * rule and every visibility flag are not copied.
 */
using System;
using System.Windows;
using POSApp.Data.DataModels;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.Models
{
    public class TeeBlockSlot : Slot
    {
        /// <summary>
        /// Only this constructor marks the slot read-only; it is the one Copy uses.
        /// </summary>
        public TeeBlockSlot(DateTime start, DateTime end) : base(start, end)
        {
            IsReadOnly = true;
        }

        /// <summary>
        /// Leaves Start, End and IsReadOnly to the Slot base, so the caller has to set the time
        /// range.
        /// </summary>
        public TeeBlockSlot()
        {
        }
        
        public long Id { get; set; }
        public long? EventId { get; set; }
        public long? EventScheduleId { get; set; }
        public string HoleGroup { get; set; }        
        public string Description { get; set; }
        /// <summary>
        /// Kept apart from Type; GolferEventType.GetEnumType and GetEventType convert between a
        /// name like this and Type, but no member here keeps the two in step.
        /// </summary>
        public string FenvoriaEventType { get; set; }
        public string GolflerEventType { get; set; }    // eventType 
        public string BlockType { get; set; }    
        public bool IsVirtual { get; set; }
        public TeeBlockSlotType Type { get; set; }
        public long? ReservationResourceId { get; set; }
        public long? EventScheduleResourceId { get; set; }        
        public RepetitionRule TeeBlockedSlotRepetitionRule { get; set; }
        /// <summary>
        /// Each Visibility backing field starts Collapsed, so every indicator stays hidden until a
        /// caller sets it.
        /// </summary>
        private Visibility clockiconVisibility = Visibility.Collapsed;
        private Visibility twocirclingarrowsVisibility = Visibility.Collapsed;

        public Visibility ClockiconVisibility
        {
            get => clockiconVisibility;
            set
            {
                clockiconVisibility = value;
                // The name passed here must match the property name exactly; a literal that drifts
                // after a rename raises notification for a property that does not exist, and the
                // bound view does not refresh.
                RaisePropertyChanged("ClockiconVisibility");
            }
        }

        public Visibility TwocirclingarrowsVisibility
        {
            get => twocirclingarrowsVisibility;
            set
            {
                twocirclingarrowsVisibility = value;
                RaisePropertyChanged("TwocirclingarrowsVisibility");
            }
        }

        private Visibility blockSlotVisibility = Visibility.Collapsed;
        public Visibility BlockSlotVisibility
        {
            get => blockSlotVisibility;
            set
            {
                blockSlotVisibility = value;
                RaisePropertyChanged("BlockSlotVisibility");
            }
        }
        
        private Visibility blockSlotVisibilityFor18 = Visibility.Collapsed;

        public Visibility BlockSlotVisibilityFor18
        {
            get => blockSlotVisibilityFor18;
            set
            {
                blockSlotVisibilityFor18 = value;
                RaisePropertyChanged("BlockSlotVisibilityFor18");
            }
        }

        /// <summary>
        /// Unlike its neighbours this flag is a bool, so it starts false and binds as a true/false
        /// value, not as a Visibility.
        /// </summary>
        private bool showBlockSlotVisibility;

        public bool ShowBlockSlotVisibility
        {
            get => showBlockSlotVisibility;
            set
            {
                showBlockSlotVisibility = value;
                RaisePropertyChanged("ShowBlockSlotVisibility");
            }
        }

        private Visibility blockSlotVisibilityForNoOnline = Visibility.Collapsed;
        public Visibility BlockSlotVisibilityForNoOnline
        {
            get { return blockSlotVisibilityForNoOnline; }
            set
            {
                blockSlotVisibilityForNoOnline = value;
                RaisePropertyChanged("BlockSlotVisibilityForNoOnline");
            }
        }
        
        private Visibility blockSlotVisibilityForInstruction = Visibility.Collapsed;
        public Visibility BlockSlotVisibilityForInstruction
        {
            get { return blockSlotVisibilityForInstruction; }
            set
            {
                blockSlotVisibilityForInstruction = value;
                RaisePropertyChanged("BlockSlotVisibilityForInstruction");
            }
        }

        private Visibility blockSlotVisibilityForNoTeeTimes = Visibility.Collapsed;
        public Visibility BlockSlotVisibilityForNoTeeTimes
        {
            get => blockSlotVisibilityForNoTeeTimes;
            set
            {
                blockSlotVisibilityForNoTeeTimes = value;
                RaisePropertyChanged("BlockSlotVisibilityForNoTeeTimes");
            }
        }
        
        private Visibility blockSlotVisibilityForTurnTimes = Visibility.Collapsed;
        public Visibility BlockSlotVisibilityForTurnTimes
        {
            get => blockSlotVisibilityForTurnTimes;
            set
            {
                blockSlotVisibilityForTurnTimes = value;
                RaisePropertyChanged("BlockSlotVisibilityForTurnTimes");
            }
        }

        private Visibility blockSlotVisibilityForEvent = Visibility.Collapsed;
        
        public Visibility BlockSlotVisibilityForEvent
        {
            get => blockSlotVisibilityForEvent;
            set
            {
                blockSlotVisibilityForEvent = value;
                // nameof keeps the notified name tied to the property when it is renamed, which
                // the literal strings above do not.
                RaisePropertyChanged(nameof(BlockSlotVisibilityForEvent));
            }
        }
        
        private Visibility blockSlotVisibilityForGroupBooking = Visibility.Collapsed;
        
        public Visibility BlockSlotVisibilityForGroupBooking
        {
            get => blockSlotVisibilityForGroupBooking;
            set
            {
                blockSlotVisibilityForGroupBooking = value;
                RaisePropertyChanged(nameof(BlockSlotVisibilityForGroupBooking));
            }
        }
        
        private Visibility blockSlotVisibilityForLottery = Visibility.Collapsed;
        
        public Visibility BlockSlotVisibilityForLottery
        {
            get => blockSlotVisibilityForLottery;
            set
            {
                blockSlotVisibilityForLottery = value;
                RaisePropertyChanged(nameof(BlockSlotVisibilityForLottery));
            }
        }

        private Visibility blockSlotVisibilityForShotGunBooking = Visibility.Collapsed;
        
        public Visibility BlockSlotVisibilityForShotGunBooking
        {
            get => blockSlotVisibilityForShotGunBooking;
            set
            {
                blockSlotVisibilityForShotGunBooking = value;
                RaisePropertyChanged(nameof(BlockSlotVisibilityForShotGunBooking));
            }
        }

        private Visibility turnNoteVisibilityForShotGunSlot = Visibility.Collapsed;
        
        public Visibility TurnNoteVisibilityForShotGunSlot
        {
            get => turnNoteVisibilityForShotGunSlot;
            set
            {
                turnNoteVisibilityForShotGunSlot = value;
                RaisePropertyChanged(nameof(TurnNoteVisibilityForShotGunSlot));
            }
        }

        /// <summary>
        /// Builds the new slot through the read-only constructor with the same Start and End, then
        /// fills it through CopyFrom.
        /// </summary>
        public override Slot Copy()
        {
            var slot = new TeeBlockSlot(Start, End);
            slot.CopyFrom(this);
            return slot;
        }

        /// <summary>
        /// Copies four fields and then the base Slot state. Any other Slot type is ignored
        /// completely, base state included, so the target keeps its own values.
        /// </summary>
        public override void CopyFrom(Slot other)
        {
            if (other is TeeBlockSlot teeSlot)
            {
                Description = teeSlot.Description;
                Id = teeSlot.Id;
                HoleGroup = teeSlot.HoleGroup;
                Type = teeSlot.Type;
                // Runs after the own fields are set, so the base copy comes last and can overwrite
                // the Start and End set by Copy's constructor.
                base.CopyFrom(teeSlot);
            }
        }
    }
}
