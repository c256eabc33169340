/*
 * Works out the paired tee-turn slot for an 18-hole tee booking in the add/edit popup. When 18
 * holes are chosen and turn times are blocked, it derives the turn's start and end from the
 * booking's start and picks hole groups for the original tee and the turn tee; otherwise it turns
 * the turn slot off and only settles the booking's hole group. Hole groups are chosen by taking
 * the first TeesheetResourcesList entry that contains a configured Front, Middle or Back name, so
 * a name that matches nothing leaves that selection null. RotateTee gives the next tee in a
 * three-step cycle, and the two private setters copy times from another instance of this view
 * model.
 */
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    public partial class TeeBookingAddEditPopupViewModel : AddEditTeeBookingPopupViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Fills the turn and hole-group properties from the number of holes chosen, the edit flag,
        /// the configured resource layout and HoleGroup (1 front, 2 back, 3 middle, going by the
        /// names each case uses). It must run after StartTime, Interval, HoleGroup and, in edit
        /// mode, the existing slot lists and selections are set, because it reads all of them.
        /// </summary>
        public void HolesCheckedTeeTrunOn(string num)
        {
            // A tee turn is only set up for the "18" choice with blocked turn times; if Settings
            // is missing, the null-conditional gives null, which Convert.ToBoolean turns into
            // false.
            if (num == "18" && Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes))
            {
                TeeTurnSlotAvailability = true;
                // The gap between the first tee time and the turn is in minutes and falls back to
                // "120" when the setting is empty; a non-numeric setting would make
                // Convert.ToInt32 throw further down.
                var durationForTeeTurn = string.IsNullOrEmpty(ApplicationData.Instance.Settings?.DefaultBlockTurnTime) ? "120" : ApplicationData.Instance.Settings?.DefaultBlockTurnTime;

                // Editing reuses the stored slots to rebuild the turn, while a new booking
                // computes it from scratch.
                if (IsEdit)
                {
                    if (TeeBookingSlotsforTeeTurnExistingList.Count() > 0)
                    {
                        foreach (var slot in TeeBookingSlotsforTeeTurnExistingList)
                        {
                            // Maps the slot's stored group name through the resource dictionary
                            // with a case-insensitive key match. If no key matches, FirstOrDefault
                            // yields a default pair whose Value is null, so the slot's own
                            // HoleGroup text is used instead.
                            var _holeGroup = ApplicationData.Instance.TeeSheetResourceImplementation.Where(x => x.Key.ToLower() == slot.HoleGroup.ToLower()).FirstOrDefault().Value?.ToLower() ?? slot.HoleGroup;

                            // With only one stored slot there is no turn slot to read back, so the
                            // turn is recalculated the same way as for a new booking.
                            if (TeeBookingSlotsforTeeTurnExistingList.Count() == 1)
                            {
                                if (slot.ID == SelectedTeeBookingSlotsforTeeTurn.ID)
                                {
                                    ExistingTeeTurnStartTime = StartTime;

                                    // Example: StartTime "08:00" and a duration of "120" give a
                                    // turn start of "10:00"; with Interval 10 the turn end is
                                    // "10:10".
                                    TeeTurnStartTime = Convert.ToDateTime(StartTime).AddMinutes(Convert.ToInt32(durationForTeeTurn)).ToString("HH:mm", CultureInfo.InvariantCulture);
                                    TeeTurnEndTime = Convert.ToDateTime(TeeTurnStartTime).AddMinutes(Interval).ToString("HH:mm", CultureInfo.InvariantCulture);

                                    // In the three-group layout the turn moves back to front,
                                    // front to middle and middle to back. A slot group other than
                                    // these three names leaves every selection unchanged.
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
                                        // In a front-only layout the booking, the existing slot
                                        // and the turn all use the front group, whatever group the
                                        // slot recorded.
                                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                        SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                    }
                                    else
                                    {
                                        // In other layouts back and front swap, and middle turns
                                        // to front.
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
                            }
                            else
                            {
                                // With two or more stored slots, the selected one is the original
                                // booking and keeps its own group, matched case-insensitively.
                                if (slot.ID == SelectedTeeBookingSlotsforTeeTurn.ID)
                                {
                                    ExistingTeeTurnStartTime = StartTime;

                                    SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(_holeGroup));
                                    SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(_holeGroup));
                                }
                                else
                                {
                                    // Any other stored slot is taken as the turn and supplies its
                                    // stored start time and group; if several such slots exist,
                                    // the last one in the list wins.
                                    TeeTurnStartTime = slot.StartTime;
                                    TeeTurnEndTime = Convert.ToDateTime(TeeTurnStartTime).AddMinutes(Interval).ToString("HH:mm", CultureInfo.InvariantCulture);

                                    SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(_holeGroup));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // For a new booking the turn time is computed exactly as in the single-slot
                    // edit case above.
                    ExistingTeeTurnStartTime = StartTime;
                    TeeTurnStartTime = Convert.ToDateTime(StartTime).AddMinutes(Convert.ToInt32(durationForTeeTurn)).ToString("HH:mm", CultureInfo.InvariantCulture);
                    TeeTurnEndTime = Convert.ToDateTime(TeeTurnStartTime).AddMinutes(Interval).ToString("HH:mm", CultureInfo.InvariantCulture);

                    // The three-group layout picks the turn tee with RotateTee and then maps that
                    // name through TeeSheetResource, instead of using the fixed pairs applied to
                    // edits.
                    if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
                    {
                        string nextTee = null;
                        // A HoleGroup outside 1 to 3 leaves nextTee null, so the turn selection
                        // below becomes null and the existing-group selection is left unchanged.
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
                        }

                        // Swaps the rotated tee name for its configured display value. If no key
                        // matches, the rotated name is kept as it is.
                        foreach (var tee in ApplicationData.Instance.TeeSheetResource)
                        {
                            if (tee.Key == nextTee)
                            {
                                nextTee = tee.Value;
                                break;
                            }
                        }

                        if (HoleGroup == 2)
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                            // The null guard covers RotateTee returning null when a rotation
                            // schedule is set but does not contain the tee; the turn selection
                            // then becomes null instead of throwing.
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => nextTee != null && s.Contains(nextTee));
                        }
                        else if (HoleGroup == 1)
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => nextTee != null && s.Contains(nextTee));
                        }
                        else if (HoleGroup == 3)
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => nextTee != null && s.Contains(nextTee));
                        }
                    }
                    else
                    {
                        // This branch tests Settings.TeeSheetResource, not the
                        // TeeSheetResourceImplementation value tested above; when it is "Front",
                        // both selections use the front group.
                        if (ApplicationData.Instance.Settings.TeeSheetResource == "Front")
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        }
                        else if (HoleGroup == 2)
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
                // Without a tee turn, only the booking's own hole group is settled and the turn
                // times are left as they are.
                TeeTurnSlotAvailability = false;

                if (IsEdit)
                {
                    if (ExistingTeeBookingSlotsList.Count > 0)
                    {
                        foreach (var slot in ExistingTeeBookingSlotsList)
                        {
                            if (slot.ID == SelectedTeeBookingSlots.ID)
                            {
                                // When no booking group has been selected yet, it comes from the
                                // stored slot's group name. A name other than back, front or
                                // middle leaves both selections null.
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
                                    // The existing group is resolved first, while
                                    // SelectedTeeBookingHoleGroup still holds the earlier text;
                                    // the next line then replaces that text with the full list
                                    // entry it matches.
                                    SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(SelectedTeeBookingHoleGroup.ToLower()));
                                    SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(SelectedTeeBookingHoleGroup.ToLower()));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A new booking without a turn takes its group straight from HoleGroup, and
                    // leaves it unchanged for any value outside 1 to 3.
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
        /// Returns the tee that follows teeType. With a rotation schedule the order is FirstTee,
        /// then TenthTee, then NineteenthTee, then back to FirstTee, and a name not in the schedule
        /// gives null. Without a schedule the fixed cycle is Front, Middle, Back, Front.
        /// </summary>
        public string RotateTee(string teeType)
        {
            // When two schedule entries hold the same name, the earliest matching check wins, so
            // FirstTee is tested before TenthTee.
            if (TeeRotationSchedule != null)
            {
                if (TeeRotationSchedule.FirstTee == teeType)
                    return TeeRotationSchedule.TenthTee;
                else if (TeeRotationSchedule.TenthTee == teeType)
                    return TeeRotationSchedule.NineteenthTee;
                else if (TeeRotationSchedule.NineteenthTee == teeType)
                    return TeeRotationSchedule.FirstTee;
                else
                    return null;
            }
            else
            {
                // Any name other than "Front" or "Middle", including null, rotates to "Front", so
                // this path never returns null.
                if (teeType == "Front")
                {
                    teeType = "Middle";
                }
                else if (teeType == "Middle")
                {
                    teeType = "Back";
                }
                else
                {
                    teeType = "Front";
                }
                return teeType;
            }
        }
        /// <summary>
        /// Copies the turn start from another view model and normalises it to "HH:mm", then sets
        /// the end Interval minutes later; a null source time parses to midnight, giving "00:00".
        /// </summary>
        private void SetTeeTurnSlot(TeeBookingAddEditPopupViewModel teeTurnSlot)
        {
            TeeTurnStartTime = Convert.ToDateTime(teeTurnSlot.TeeTurnStartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
            TeeTurnEndTime = Convert.ToDateTime(TeeTurnStartTime).AddMinutes(Interval).ToString("HH:mm", CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Moves the booking's own StartTime and EndTime to the other view model's stored pre-turn
        /// start, with the end again Interval minutes after it.
        /// </summary>
        private void SetExistingTeeTurnSlot(TeeBookingAddEditPopupViewModel teeTurnSlot)
        {
            StartTime = Convert.ToDateTime(teeTurnSlot.ExistingTeeTurnStartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
            EndTime = Convert.ToDateTime(teeTurnSlot.ExistingTeeTurnStartTime).AddMinutes(Interval).ToString("HH:mm", CultureInfo.InvariantCulture);
        }
    }
}
