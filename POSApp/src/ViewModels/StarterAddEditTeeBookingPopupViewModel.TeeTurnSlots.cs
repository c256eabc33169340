/*
 * Works out which course resource group a tee booking uses and, for 18-hole bookings when the
 * BlockTurnTimes setting is on, a second "turn" slot: its start and end times and the resource
 * group it moves to. HolesCheckedTeeTrunOn is the entry point for a change in the number of holes;
 * it reads global settings from ApplicationData.Instance, and in edit mode the stored slot lists,
 * then writes the view model's time strings, the three selected hole-group strings and
 * TeeTurnSlotAvailability. SetTeeBookingGroupSlot does the group mapping again from a chosen group
 * name. SetTeeTurnSlot and SetExistingTeeTurnSlot rebuild start/end pairs from another instance's
 * stored start times. Times are kept as "HH:mm" strings, and each end time is its start time plus
 * Interval minutes.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using POSApp.Data.DataModels;
using POSApp.Models;
using POSApp.Properties;
using POSApp.Data;
using System.Windows;
using Telerik.Windows.Controls;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    public partial class StarterAddEditTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The num argument is compared as a string, so only exactly "18" counts as an 18-hole
        /// booking. Every other value, "9" included, goes to the else branch and clears
        /// TeeTurnSlotAvailability.
        /// </summary>
        public void HolesCheckedTeeTrunOn(string num)
        {
            // Convert.ToBoolean turns a null BlockTurnTimes, or a missing Settings object, into
            // false. Both the 18 holes and the setting are needed for a turn slot to be offered.
            if (num == "18" && Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes))
            {
                TeeTurnSlotAvailability = true;
                // The block length is in minutes, and 120 is used when the setting is null or
                // empty. A setting that is not numeric makes Convert.ToInt32 below throw a
                // FormatException.
                string blockTime = string.IsNullOrEmpty(ApplicationData.Instance.Settings?.DefaultBlockTurnTime) ? "120" : ApplicationData.Instance.Settings?.DefaultBlockTurnTime;
                // When editing, the turn slot comes from slots already saved for this booking.
                // When adding, it is calculated from the booking's own StartTime and HoleGroup
                // code.
                if (IsEdit)
                {
                    // An empty list leaves every time and group field as it was. Only
                    // TeeTurnSlotAvailability has been set by this point.
                    if (TeeBookingSlotsforTeeTurnExistingList.Count() > 0)
                    {
                        foreach (var slot in TeeBookingSlotsforTeeTurnExistingList)
                        {
                            // Maps the slot's stored hole group through the
                            // TeeSheetResourceImplementation key/value pairs, matching the key
                            // case-insensitively, and takes the lowercased value. If no key
                            // matches, FirstOrDefault gives a default pair with a null Value, so
                            // the slot's own HoleGroup is used exactly as stored.
                            var holegroup = ApplicationData.Instance.TeeSheetResourceImplementation.Where(x => x.Key.ToLower() == slot.HoleGroup.ToLower())?.FirstOrDefault().Value?.ToLower() ?? slot.HoleGroup;
                            // A single saved slot means only the booking itself exists and no turn
                            // slot has been saved yet. The turn time is then derived from the
                            // block length, the same way as for a new booking.
                            if (TeeBookingSlotsforTeeTurnExistingList.Count() == 1)
                            {
                                // The loop only acts on the slot whose ID matches the selected
                                // one. SelectedTeeBookingSlotsforTeeTurn must be non-null here, or
                                // reading its ID throws.
                                if (slot.ID == SelectedTeeBookingSlotsforTeeTurn.ID)
                                {
                                    // The current start is kept as the existing slot's start so
                                    // that SetExistingTeeTurnSlot can restore it later.
                                    ExistingTeeTurnStartTime = StartTime;
                                    // Example: StartTime "09:00", blockTime "120" and Interval 10
                                    // give TeeTurnStartTime "11:00" and TeeTurnEndTime "11:10".
                                    // Formatting as HH:mm drops the date, so "23:00" plus 120
                                    // minutes becomes "01:00".
                                    DateTime StartTimes = Convert.ToDateTime(StartTime);
                                    StartTimes = StartTimes.AddMinutes(Convert.ToInt32(blockTime));
                                    TeeTurnStartTime = StartTimes.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                                    // The formatted turn start is parsed back so that the end time
                                    // is measured from the same minute that was stored in
                                    // TeeTurnStartTime.
                                    StartTimes = Convert.ToDateTime(TeeTurnStartTime);
                                    StartTimes = StartTimes.AddMinutes(Interval);
                                    TeeTurnEndTime = StartTimes.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                                    
                                    // In the three-group layout the turn moves one group along a
                                    // cycle: back goes to front, front goes to middle and middle
                                    // goes to back. The booking and the existing slot both stay on
                                    // the slot's own group.
                                    if(ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
                                    {
                                        // The slot's HoleGroup is compared with the literal names,
                                        // ignoring case. Any other value leaves the three selected
                                        // groups unchanged.
                                        if(slot.HoleGroup.ToLower() == "back")
                                        {
                                            // Each selected group is the first resource-list entry
                                            // that contains the configured name, and it is null if
                                            // no entry does. Contains is case-sensitive here,
                                            // unlike the ToLower comparisons used elsewhere.
                                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                                            SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                        }
                                        else if (slot.HoleGroup.ToLower() == "front")
                                        {
                                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                            SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                                        }
                                        else if (slot.HoleGroup.ToLower() == "middle")
                                        {
                                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                                            SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                                        }
                                    }
                                    else if(ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front")
                                    {
                                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                        SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));

                                    }
                                    else if (slot.HoleGroup.ToLower() == "back")
                                    {
                                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                                        SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                    }
                                    else if (slot.HoleGroup.ToLower() == "front")
                                    {
                                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                        SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                                    }
                                    else if (slot.HoleGroup.ToLower() == "middle")
                                    {
                                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                                        SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                    }
                                }
                            }
                            
                            else
                            {
                                // With two or more saved slots, the one matching the selected ID
                                // is the booking itself and any other slot is its turn. Only the
                                // turn slot's times are taken from storage.
                                if(slot.ID == SelectedTeeBookingSlotsforTeeTurn.ID)
                                {
                                    ExistingTeeTurnStartTime = StartTime;
                                    // The mapped holegroup is found with a case-insensitive
                                    // substring match against the resource list. The first entry
                                    // that contains it is chosen.
                                    SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(holegroup));
                                    SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(holegroup));

                                }
                                else
                                {
                                    // The turn start comes from the saved slot's own StartTime,
                                    // with no block offset added. Only the end time is
                                    // recalculated, as start plus Interval.
                                    TeeTurnStartTime = slot.StartTime;
                                    DateTime StartTimes = Convert.ToDateTime(TeeTurnStartTime);
                                    StartTimes = StartTimes.AddMinutes(Interval);
                                    TeeTurnEndTime = StartTimes.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                                    SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(holegroup));
                                }

                                
                            }
                        }
                    }
                }
                else
                {
                    // For a new booking the turn starts blockTime minutes after StartTime. This is
                    // the same calculation as the single-slot edit case.
                    ExistingTeeTurnStartTime = StartTime;
                    DateTime StartTimes = Convert.ToDateTime(StartTime);
                    StartTimes = StartTimes.AddMinutes(Convert.ToInt32(blockTime));
                    TeeTurnStartTime = StartTimes.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                    StartTimes = Convert.ToDateTime(TeeTurnStartTime);
                    StartTimes = StartTimes.AddMinutes(Interval);
                    TeeTurnEndTime = StartTimes.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);

                    // HoleGroup is an integer code: 1 is front, 2 is back and 3 is middle, the
                    // same codes SetTeeBookingGroupSlot assigns. The turn mappings match the edit
                    // branch above, but here SelectedTeeBookingHoleGroup is left unchanged.
                    if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
                    {
                        // A code outside 1 to 3 leaves both selected groups as they were.
                        if (HoleGroup == 2)
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        }
                        else if (HoleGroup == 1)
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                        }
                        else if (HoleGroup == 3)
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                        }
                    }
                    else if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front")
                    {
                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                    }
                    else
                    {
                        if (HoleGroup == 2)
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        }
                        else if (HoleGroup == 1)
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                        }
                        else if (HoleGroup == 3)
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));

                        }
                    }
                }
            }
            else
            {
                // Without an 18-hole blocked booking no turn slot is shown. Only the booking's own
                // group is resolved, and the turn fields are left untouched.
                TeeTurnSlotAvailability = false;

                if(IsEdit)
                {
                    // The existing slots are searched for the selected booking slot.
                    // SelectedTeeBookingSlots must be non-null when the list is not empty.
                    if (ExistingTeeBookingSlotsList.Count() > 0)
                    {
                        foreach (var slot in ExistingTeeBookingSlotsList)
                        {
                            if (slot.ID == SelectedTeeBookingSlots.ID)
                            {
                               
                                    // If no group has been chosen yet, it is taken from the saved
                                    // slot's HoleGroup. An unrecognised value leaves both groups
                                    // null.
                                    if (SelectedTeeBookingHoleGroup == null)
                                    {
                                        if (slot.HoleGroup.ToLower() == "back")
                                        {
                                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                                            SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                                        }
                                        else if (slot.HoleGroup.ToLower() == "front")
                                        {
                                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                            SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                        }
                                        else if(slot.HoleGroup.ToLower() == "middle")
                                        {
                                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                                            SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                                        }
                                    }
                                    else
                                    {
                                        // A group that is already chosen is matched again,
                                        // case-insensitively, to the resource-list entry that
                                        // contains it. Both lines read SelectedTeeBookingHoleGroup
                                        // before the second assignment, so both get the same
                                        // entry.
                                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(SelectedTeeBookingHoleGroup.ToLower()));
                                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(SelectedTeeBookingHoleGroup.ToLower()));
                                    
                                    }

                                }
                
                        }
                    }
                }
                else
                {
                    // For a new booking the group comes from the HoleGroup code. A code outside 1
                    // to 3 leaves SelectedTeeBookingHoleGroup unchanged.
                    if(HoleGroup == 2)
                    {
                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                    }
                    else if(HoleGroup == 1)
                    {
                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                    }
                    else if(HoleGroup == 3)
                    {
                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                    }
                }

                
            }
        }



        /// <summary>
        /// Copies the turn start time from the given instance, normalised to "HH:mm", and sets this
        /// instance's turn end to start plus this instance's Interval. For example, "7:05 AM" with
        /// Interval 8 gives "07:05" and "07:13". Convert.ToDateTime parses the start using the
        /// current culture.
        /// </summary>
        private void SetTeeTurnSlot(StarterAddEditTeeBookingPopupViewModel teeTurnSlot)
        {
            DateTime StartTime = Convert.ToDateTime(teeTurnSlot.TeeTurnStartTime);
            TeeTurnStartTime = StartTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
            // The normalised string is parsed again so that the end time is measured from the
            // stored minute value.
            StartTime = Convert.ToDateTime(TeeTurnStartTime);
            StartTime = StartTime.AddMinutes(Interval);
            TeeTurnEndTime = StartTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);

        }

        /// <summary>
        /// Restores the booking's own StartTime and EndTime from the ExistingTeeTurnStartTime saved
        /// on the given instance. The local StartTime hides the property of the same name, so the
        /// property has to be written through this.
        /// </summary>
        private void SetExistingTeeTurnSlot(StarterAddEditTeeBookingPopupViewModel teeTurnSlot)
        {
            DateTime StartTime = Convert.ToDateTime(teeTurnSlot.ExistingTeeTurnStartTime);
            StartTime = Convert.ToDateTime(teeTurnSlot.ExistingTeeTurnStartTime);
            this.StartTime = StartTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
            // The end time is the restored start plus Interval minutes and is formatted as
            // "HH:mm", so a start near midnight wraps past midnight.
            StartTime = StartTime.AddMinutes(Interval);
            EndTime = StartTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);

        }


        /// <summary>
        /// Maps the chosen SelectedTeeBookingHoleGroup name to resource-list entries and HoleGroup
        /// codes. The number of holes is read from the given instance, but every other value comes
        /// from this one. SelectedTeeBookingHoleGroup must be non-null on every path, because
        /// ToLower is called on it directly.
        /// </summary>
        private void SetTeeBookingGroupSlot(StarterAddEditTeeBookingPopupViewModel teeBookingSlot)
        {
            if (teeBookingSlot.NumOfHolesChecked == 18)
            {
                // A turn group is worked out only for new 18-hole bookings with blocked turn
                // times. When editing, the groups come from the saved slots in
                // HoleGroupsCheckedTeeTrunOn, so here only the HoleGroup code is set.
                if (Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) && !IsEdit)
                {
                    // This branch does not update the HoleGroup code. It sets only the existing
                    // group and the turn group, using the same cycle and swap rules as
                    // HolesCheckedTeeTrunOn.
                    if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
                    {
                        // The chosen name is compared with the literals "back", "front" and
                        // "middle". A list entry with extra text would match none of them and
                        // would leave the groups unchanged.
                        if (SelectedTeeBookingHoleGroup.ToLower() == "back")
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        }
                        else if (SelectedTeeBookingHoleGroup.ToLower() == "front")
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                        }
                        else if (SelectedTeeBookingHoleGroup.ToLower() == "middle")
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                        }
                    }
                    else if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front")
                    {
                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                    }
                    else
                    {
                        if (SelectedTeeBookingHoleGroup.ToLower() == "back")
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        }
                        else if (SelectedTeeBookingHoleGroup.ToLower() == "front")
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                        }

                        else if (SelectedTeeBookingHoleGroup.ToLower() == "middle")
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        }
                    }
                }
                else
                {
                    // Sets the HoleGroup code that HolesCheckedTeeTrunOn reads when adding a
                    // booking: front is 1, back is 2 and middle is 3.
                    if (SelectedTeeBookingHoleGroup.ToLower() == "back")
                    {
                        HoleGroup = 2;
                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                    }
                    else if (SelectedTeeBookingHoleGroup.ToLower() == "front")
                    {
                        HoleGroup = 1;
                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                    }
                    else if (SelectedTeeBookingHoleGroup.ToLower() == "middle")
                    {
                        HoleGroup = 3;
                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                    }
                }
            }
            else
            {
                // For bookings that are not 18 holes, the same code and existing-group mapping is
                // used. No turn group is set.
                if (SelectedTeeBookingHoleGroup.ToLower() == "back")
                {
                    HoleGroup = 2;
                    SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                }
                else if (SelectedTeeBookingHoleGroup.ToLower() == "front")
                {
                    HoleGroup = 1;
                    SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                }
                else if (SelectedTeeBookingHoleGroup.ToLower() == "middle")
                {
                    HoleGroup = 3;
                    SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                }
            }
        }
    }
}
