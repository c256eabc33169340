/*
 * Works out the tee-turn part of a multi-player tee booking. When 18 holes are chosen and blocked
 * turn times are enabled, HolesCheckedTeeTrunOn derives a second slot. Its start is the booking
 * start plus a configured turn gap, and it is played from a hole group chosen by the tee layout.
 * Otherwise it switches tee-turn availability off and only resolves the booking's own hole group.
 * Edit mode reads groups and times from existing slot lists, while a new booking uses the numeric
 * HoleGroup. RotateTee supplies the next tee in a cycle, and the two Set helpers copy times from
 * another instance of this view model, recomputing end times with this instance's Interval.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    public partial class AddMultiPlayerTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Takes the selected hole count as text. Every path writes shared view-model properties
        /// rather than returning a value, so callers read TeeTurnStartTime, TeeTurnEndTime and the
        /// Selected hole-group properties afterwards.
        /// </summary>
        public void HolesCheckedTeeTrunOn(string num)
        {
            // Only the exact string "18" can enable a turn; "9", null or any other text takes the
            // no-turn branch. A null result from the Settings ?. chain converts to false, so
            // missing settings also disable the turn.
            if (num == "18" && Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes))
            {
                TeeTurnSlotAvailability = true;
                // The turn gap is in minutes, kept as text. An empty or null DefaultBlockTurnTime
                // falls back to 120. It is parsed with Convert.ToInt32, so a non-numeric setting
                // throws FormatException.
                var turnt = string.IsNullOrEmpty(ApplicationData.Instance.Settings?.DefaultBlockTurnTime)
                    ? "120"
                    : ApplicationData.Instance.Settings?.DefaultBlockTurnTime;
                if (IsEdit)
                {
                    // With an empty existing turn-slot list, edit mode only switches availability
                    // on and leaves all times and groups as they were.
                    if (TeeBookingSlotsforTeeTurnExistingList.Count() > 0)
                    {
                        foreach (var slot in TeeBookingSlotsforTeeTurnExistingList)
                        {
                            // Maps the slot's stored hole group to a configured name through a key
                            // match that ignores case, lower-cased for the Contains searches
                            // below. When no mapped value comes back, the slot's own HoleGroup
                            // text is used instead.
                            var teeType = ApplicationData.Instance.TeeSheetResourceImplementation.Where(x => x.Key.ToLower() == slot.HoleGroup.ToLower()).FirstOrDefault().Value?.ToLower() ?? slot.HoleGroup;
                            // With exactly one existing slot, the turn is computed from StartTime
                            // and that slot's hole group. With several, the turn time and group
                            // are read from the slots that are not selected.
                            if (TeeBookingSlotsforTeeTurnExistingList.Count() == 1)
                            {
                                // Only the selected slot drives the calculation; if its ID
                                // differs, a single-slot list changes nothing.
                                if (slot.ID == SelectedTeeBookingSlotsforTeeTurn.ID)
                                {
                                    ExistingTeeTurnStartTime = StartTime;
                                    // Example: StartTime "08:00", turn gap "120" and Interval 10
                                    // give TeeTurnStartTime "10:00" and TeeTurnEndTime "10:10".
                                    // Only hours and minutes are kept, so a start of "23:30" gives
                                    // a turn of "01:30" with the date dropped.
                                    var dateTime = Convert.ToDateTime(StartTime);
                                    dateTime = dateTime.AddMinutes(Convert.ToInt32(turnt));
                                    TeeTurnStartTime = dateTime.ToString("HH:mm", CultureInfo.InvariantCulture);
                                    // The end is computed from the already formatted start, so any
                                    // seconds are discarded before Interval is added.
                                    dateTime = Convert.ToDateTime(TeeTurnStartTime);
                                    dateTime = dateTime.AddMinutes(Interval);
                                    TeeTurnEndTime = dateTime.ToString("HH:mm", CultureInfo.InvariantCulture);

                                    // Three-tee layout: the turn moves back to front, front to
                                    // middle and middle to back, while the existing and booking
                                    // groups stay on the slot's own tee. Matching uses
                                    // case-sensitive Contains against the implementation names,
                                    // and FirstOrDefault yields null when nothing matches.
                                    if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
                                    {
                                        if (slot.HoleGroup.ToLower() == "back")
                                        {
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
                                    else if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front")
                                    {
                                        // Single-tee layout: existing, booking and turn groups all
                                        // resolve to the front resource.
                                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                        SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                    }
                                    else if (slot.HoleGroup.ToLower() == "back")
                                    {
                                        // Any other layout is treated as two tees: back turns to
                                        // front, front turns to back, and middle also turns to
                                        // front.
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
                                // Several slots: the selected slot supplies the existing start
                                // time and booking group, and every other slot supplies the turn.
                                // With more than two slots, each later non-selected slot
                                // overwrites the turn values, so the last one wins.
                                if (slot.ID == SelectedTeeBookingSlotsforTeeTurn.ID)
                                {
                                    ExistingTeeTurnStartTime = StartTime;
                                    // Unlike the single-slot path, this search lower-cases each
                                    // resource name before matching the mapped teeType.
                                    SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(teeType));
                                    SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(teeType));

                                }
                                else
                                {
                                    // The turn start is taken as stored on the slot and is not
                                    // recomputed from the turn gap; only the end is derived by
                                    // adding Interval.
                                    TeeTurnStartTime = slot.StartTime;
                                    var dateTime = Convert.ToDateTime(TeeTurnStartTime);
                                    dateTime = dateTime.AddMinutes(Interval);
                                    TeeTurnEndTime = dateTime.ToString("HH:mm", CultureInfo.InvariantCulture);
                                    SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(teeType));
                                }
                            }

                        }
                    }
                }
                else
                {
                    // New booking: the same start-plus-gap arithmetic as the single-slot edit
                    // path, but SelectedTeeBookingHoleGroup is not assigned anywhere in this
                    // branch.
                    ExistingTeeTurnStartTime = StartTime;
                    var dateTime = Convert.ToDateTime(StartTime);
                    dateTime = dateTime.AddMinutes(Convert.ToInt32(turnt));

                    TeeTurnStartTime = dateTime.ToString("HH:mm", CultureInfo.InvariantCulture);
                    dateTime = Convert.ToDateTime(TeeTurnStartTime);
                    dateTime = dateTime.AddMinutes(Interval);
                    TeeTurnEndTime = dateTime.ToString("HH:mm", CultureInfo.InvariantCulture);

                    if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
                    {
                        // HoleGroup 1, 2 and 3 stand for front, back and middle. Without a
                        // rotation schedule, 1 gives "Middle", 2 gives "Front" and 3 gives "Back".
                        // Any other HoleGroup leaves nextTee null, and none of the assignments
                        // below run.
                        string nextTee = null;
                        switch (HoleGroup)
                        {
                            case 1:
                                nextTee = RotateTee("Front");
                                break;
                            case 2:
                                nextTee = RotateTee("Back");
                                break;
                            case 3:
                                nextTee = RotateTee("Middle");
                                break;
                            default:
                                break;
                        }
                        // Translates the rotated tee through TeeSheetResource by exact key match;
                        // if no key matches, the RotateTee result is kept for the Contains search.
                        foreach (var item in ApplicationData.Instance.TeeSheetResource)
                        {
                            if (item.Key == nextTee)
                            {
                                nextTee = item.Value;
                                break;
                            }
                        }
                        // The existing group follows the booking's own HoleGroup, and the turn
                        // group is the first resource containing the translated nextTee.
                        if (HoleGroup == 2)
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(nextTee));
                        }
                        else if (HoleGroup == 1)
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(nextTee));
                        }
                        else if (HoleGroup == 3)
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(nextTee));
                        }
                    }
                    else if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front")
                    {
                        // Single-tee layout: the turn stays on the front resource.
                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                    }
                    else if (HoleGroup == 2)
                    {
                        // Two-tee layout, the same pairing as in edit mode: back turns to front,
                        // front turns to back, and middle turns to front.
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
            else
            {
                // No turn: availability is switched off, but turn times and the turn group set by
                // an earlier call are not cleared here.
                TeeTurnSlotAvailability = false;
                if (IsEdit)
                {
                    // In edit mode, only the slot whose ID matches SelectedTeeBookingSlots changes
                    // anything; an empty list leaves the groups untouched.
                    if (ExistingTeeBookingSlotsList.Count > 0)
                    {
                        foreach (var slot in ExistingTeeBookingSlotsList)
                        {
                            if (slot.ID == SelectedTeeBookingSlots.ID)
                            {
                                // With no booking group chosen yet, it comes from the stored
                                // slot's hole group text (back, front or middle, ignoring case).
                                // Any other text leaves both properties unset.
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
                                    else if (slot.HoleGroup.ToLower() == "middle")
                                    {
                                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                                    }
                                }
                                else
                                {
                                    // A group is already chosen, so both properties are
                                    // re-resolved to the first resource whose name contains it,
                                    // ignoring case. The existing group is assigned first, while
                                    // SelectedTeeBookingHoleGroup still holds the value being
                                    // searched for.
                                    SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(SelectedTeeBookingHoleGroup.ToLower()));
                                    SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(SelectedTeeBookingHoleGroup.ToLower()));

                                }
                            }
                        }
                    }
                }
                else
                {
                    // A new booking without a turn picks the resource from the numeric HoleGroup
                    // (2 back, 1 front, 3 middle). Any other value leaves the selection unchanged.
                    if (HoleGroup == 2)
                    {
                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));

                    }

                    else if (HoleGroup == 1)
                    {
                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));

                    }

                    else if (HoleGroup == 3)
                    {
                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));

                    }
                }
            }

        }

        /// <summary>
        /// Returns the tee that follows teeType. With a rotation schedule on the linked reserve-tee
        /// view model, the cycle is FirstTee, TenthTee, NineteenthTee and back to FirstTee, using
        /// exact, case-sensitive string equality. Without a schedule, the fixed cycle is Front,
        /// Middle, Back, and any other input yields "Front".
        /// </summary>
        public string RotateTee(string teeType)
        {
            if (reserveTeeViewModelObj.TeeRotationSchedule != null)
            {
                // The checks run in order, so if two schedule entries hold the same tee, the
                // earlier match decides the result.
                if (reserveTeeViewModelObj.TeeRotationSchedule.FirstTee == teeType)
                {
                    return reserveTeeViewModelObj.TeeRotationSchedule.TenthTee;
                }
                else if (reserveTeeViewModelObj.TeeRotationSchedule.TenthTee == teeType)
                {
                    return reserveTeeViewModelObj.TeeRotationSchedule.NineteenthTee;
                }
                else if (reserveTeeViewModelObj.TeeRotationSchedule.NineteenthTee == teeType)
                {
                    return reserveTeeViewModelObj.TeeRotationSchedule.FirstTee;
                }
            }
            else
            { 
            // Example without a schedule: "Front" gives "Middle", "Middle" gives "Back", and
            // "Back", "front" or null all give "Front".
            if (teeType == "Front")
            {
                return "Middle";
            }
            else if (teeType == "Middle")
            {
                return "Back";
            }
            else
            {
                return "Front";
            }
            }
            // Reached only when a schedule exists but teeType matches none of its three entries,
            // so the input comes back unchanged.
            return teeType;
        }
        /// <summary>
        /// Copies the turn start from another instance and normalises it to HH:mm. The end comes
        /// from this instance's Interval, not the source's. Example: a source start of "9:05" with
        /// Interval 8 gives "09:05" and "09:13".
        /// </summary>
        private void SetTeeTurnSlot(AddMultiPlayerTeeBookingPopupViewModel teeTurnSlot)
        {
            var dateTime = Convert.ToDateTime(teeTurnSlot.TeeTurnStartTime);
            TeeTurnStartTime = dateTime.ToString("HH:mm", CultureInfo.InvariantCulture);
            dateTime = Convert.ToDateTime(TeeTurnStartTime);
            dateTime = dateTime.AddMinutes(Interval);
            TeeTurnEndTime = dateTime.ToString("HH:mm", CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Restores this instance's booking times from the source's ExistingTeeTurnStartTime, which
        /// HolesCheckedTeeTrunOn saves from StartTime before computing a turn. StartTime becomes
        /// that time in HH:mm, and EndTime is that time plus this instance's Interval.
        /// </summary>
        private void SetExistingTeeTurnSlot(AddMultiPlayerTeeBookingPopupViewModel teeTurnSlot)
        {
            var dateTime = Convert.ToDateTime(teeTurnSlot.ExistingTeeTurnStartTime);
            StartTime = dateTime.ToString("HH:mm", CultureInfo.InvariantCulture);
            // The value is parsed again from the source rather than from the formatted StartTime,
            // so any seconds it holds are kept when Interval is added.
            dateTime = Convert.ToDateTime(teeTurnSlot.ExistingTeeTurnStartTime);
            dateTime = dateTime.AddMinutes(Interval);
            EndTime = dateTime.ToString("HH:mm", CultureInfo.InvariantCulture);
        }
    }
}
