/*
 * Overrides ScheduleView slot selection so the base logic receives a new Slot built from the
 * current one.
 */
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.Behaviours
{
    public class CustomSlotSelectionBehavior : SlotSelectionBehavior
    {
        protected override Slot GetSelectionOverride(SlotSelectionState state, Slot currentSlot)
        {
            // AddMinutes(0) leaves End unchanged, so the copy keeps the same start and end.
            Slot modifiedSlot = new Slot(currentSlot.Start, currentSlot.End.AddMinutes(0));
            return base.GetSelectionOverride(state, modifiedSlot);
        }
    }
}
