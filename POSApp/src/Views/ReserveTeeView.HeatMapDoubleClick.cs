/*
 * Handles a double-click on a cell of the tee-sheet heat map and opens the editor that fits the
 * clicked slot. The clicked column's SortMemberPath selects the hole group (front, middle or back)
 * and one of five positions, and that position's type and tag values are read from the selected
 * row. Event, group and blocked slots are matched by tag against the view model's special-slot
 * list for that group and routed to the block, outing or group-booking editor. A numeric tag names
 * an existing appointment and opens the booking editor, moved to the earliest leg for tee-turn
 * bookings; any other tag falls through to the add-booking dialog at the row's time. The grid's
 * DataContext view model, the viewModel field and ApplicationData.Instance supply all lists and
 * settings read here.
 */
using POSApp.Data;
using POSApp.Models;
using POSApp.ViewModels;
using POSApp.Views;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using System;
using System.ComponentModel.Composition;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DataTable = System.Data.DataTable;
using POSApp.Data.DataModels;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for ReserveTeeView.xaml
    /// </summary>
    public partial class ReserveTeeView : UserControl
    {
        /// <summary>
        /// Every path ends in one editor or dialog call and then returns, so at most one window
        /// opens per double-click.
        /// </summary>
        private void HeatMapDataGridView_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
            // SelectedIndex is -1 when no row is selected, and the handler then does nothing.
            // Below, SelectedItem is cast to HeatMapTeeBookingData for each slot read, so every
            // row bound to this grid is expected to be of that type.
            if (grid.SelectedIndex >= 0)
            {
                // The column is identified only by substrings of its SortMemberPath.
                // String.Contains is case-sensitive, which is why each group name is tested in
                // both capitalised and lower-case form. For example, a path containing "Front" and
                // "3" reads type3Front and tag3Front.
                string colHead = grid.CurrentCell.Column.SortMemberPath;
                // An empty time means the add-booking dialog at the end is skipped. It stays empty
                // when the column name matches no hole group.
                string time = "";
                // The group code sent to the editors is 1 for front, 3 for middle and 2 for back,
                // as set in each branch.
                int groupID = 0;
                ReserveTeeViewModel vm = null;
                int bookingId = 0;
                string slotName = null;
                string addingType = null;
                string tagname = null;
                // Front is tested first, so a path naming more than one group is treated as front.
                if (colHead.Contains("Front") || colHead.Contains("front"))
                {
                    // Digits are tested from 1 upward, so a path containing both "1" and "2"
                    // resolves to position 1. If no digit from 1 to 5 is present, slotName and
                    // tagname stay null and the special-slot branch is skipped.
                    if (colHead.Contains("1"))
                    {
                        slotName = ((HeatMapTeeBookingData)grid.SelectedItem).FrontSlotDetails.type1Front.ToString();
                        tagname = ((HeatMapTeeBookingData)grid.SelectedItem).FrontSlotDetails.tag1Front.ToString();
                    }
                    else if (colHead.Contains("2"))
                    {
                        slotName = ((HeatMapTeeBookingData)grid.SelectedItem).FrontSlotDetails.type2Front.ToString();
                        tagname = ((HeatMapTeeBookingData)grid.SelectedItem).FrontSlotDetails.tag2Front.ToString();
                    }
                    else if (colHead.Contains("3"))
                    {
                        slotName = ((HeatMapTeeBookingData)grid.SelectedItem).FrontSlotDetails.type3Front.ToString();
                        tagname = ((HeatMapTeeBookingData)grid.SelectedItem).FrontSlotDetails.tag3Front.ToString();
                    }
                    else if (colHead.Contains("4"))
                    {
                        slotName = ((HeatMapTeeBookingData)grid.SelectedItem).FrontSlotDetails.type4Front.ToString();
                        tagname = ((HeatMapTeeBookingData)grid.SelectedItem).FrontSlotDetails.tag4Front.ToString();
                    }
                    else if (colHead.Contains("5"))
                    {
                        slotName = ((HeatMapTeeBookingData)grid.SelectedItem).FrontSlotDetails.type5Front.ToString();
                        tagname = ((HeatMapTeeBookingData)grid.SelectedItem).FrontSlotDetails.tag5Front.ToString();
                    }
                    // Special slots are recognised by these exact type strings. For them the tag
                    // holds the Id of a TeeBlockSlot, not an appointment ID.
                    if (slotName == "EventBooking" || slotName == "GroupBooking" || slotName == "BlockedSlot")
                    {
                        // Special slots for front cells are looked up in SpecialSlots; the middle
                        // and back branches use SpecialSlotsMiddle and SpecialSlotsBack.
                        vm = grid.DataContext as ReserveTeeViewModel;
                        var slotsList = vm.SpecialSlots;

                        TeeBlockSlot specialEvent = null;
                        // The loop scans the whole list without stopping, so if several slots
                        // share the Id the last one wins. If none matches, specialEvent stays
                        // null. Convert.ToInt32 throws FormatException when the tag is not
                        // numeric.
                        foreach (TeeBlockSlot groupSlot in slotsList)
                        {
                            if (groupSlot.Id == Convert.ToInt32(tagname))
                            {
                                specialEvent = groupSlot;

                            }
                        }
                        // Routing here goes by the found slot's Type, not by the cell's type
                        // string.
                        if (specialEvent.Type == TeeBlockSlotType.BlockedSlot)
                        {
                            if (ApplicationData.Instance.ManageBlocks == CYTARIAConstants.UnRestrictActionType.Restrict) //Only users who have the rights to modify the block slot will be able to update or else only system admin will have the rights to modify.
                                return;
                            EditTeeBlockedSlot(specialEvent);
                            return;

                        }
                        else
                        {
                            // The check-in flag is set to false before EditGolfOuting runs, so
                            // that call sees it cleared on this path. EventId is nullable, and
                            // .Value throws InvalidOperationException when it has no value.
                            if (specialEvent.Type == TeeBlockSlotType.GolfOuting || specialEvent.Type == TeeBlockSlotType.GolfLeague)
                            {
                                IsGolfLeagueChekinMode = false;
                                EditGolfOuting(specialEvent.EventId.Value);
                            }
                            else if (specialEvent.Type == TeeBlockSlotType.GroupBooking)
                            {
                                // Group bookings go through the viewModel field rather than the
                                // grid's DataContext. A special slot of any other Type opens
                                // nothing but still returns.
                                viewModel.InitiateEditTeeGroupBooking(specialEvent);
                            }
                        }
                        // Returning here keeps special cells from ever reaching the add-booking
                        // dialog below.
                        return;

                    }
                    // The row's front time is kept only for the add-dialog path, used when the tag
                    // below does not parse as an integer.
                    time = ((HeatMapTeeBookingData)grid.SelectedItem).FrontSlotDetails.TimeFront.ToString();
                    groupID = 1;
                    // This reads the same tag as tagname above. Here it is tried as an appointment
                    // ID rather than a block slot Id.
                    if (colHead.Contains("1"))
                    {
                        addingType = ((HeatMapTeeBookingData)grid.SelectedItem).FrontSlotDetails.tag1Front.ToString();
                    }
                    else if (colHead.Contains("2"))
                    {
                        addingType = ((HeatMapTeeBookingData)grid.SelectedItem).FrontSlotDetails.tag2Front.ToString();
                    }
                    else if (colHead.Contains("3"))
                    {
                        addingType = ((HeatMapTeeBookingData)grid.SelectedItem).FrontSlotDetails.tag3Front.ToString();
                    }
                    else if (colHead.Contains("4"))
                    {
                        addingType = ((HeatMapTeeBookingData)grid.SelectedItem).FrontSlotDetails.tag4Front.ToString();
                    }
                    else if (colHead.Contains("5"))
                    {
                        addingType = ((HeatMapTeeBookingData)grid.SelectedItem).FrontSlotDetails.tag5Front.ToString();
                    }
                    // A tag that parses as an integer means the cell holds an existing booking.
                    // For example, tag "245" selects the appointment with ID 245 from the front
                    // list. A null, empty or non-numeric tag falls through to the add-booking
                    // dialog.
                    if (int.TryParse(addingType, out bookingId))
                    {
                        var FrontAppId = Convert.ToInt32(addingType);
                        vm = grid.DataContext as ReserveTeeViewModel;
                        // The lookup expects the tag to match an appointment in the front
                        // Appointments list.
                        customAppt front = vm.Appointments.Where(a => a.ID == FrontAppId).FirstOrDefault();
                        // SelectedAppointment must be set before the slot query, because that
                        // query filters on vm.SelectedAppointment.TeeBookingId.
                        vm.SelectedAppointment = front;
                        // This collects every slot of the same tee booking for the day, ordered by
                        // start time of day. The earliest slot is the booking's starting leg. A
                        // slot without a TeeBooking entry is skipped.
                        var existSlot = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.Where(x => x.TeeBooking.FirstOrDefault()?.Id == vm.SelectedAppointment.TeeBookingId).OrderBy(s => Convert.ToDateTime(s.StartTime).TimeOfDay).ToList();
                        // A tee-turn booking spans more than one hole group, so the editor is
                        // opened on the earliest slot's appointment. That appointment is searched
                        // for in the list that matches the slot's HoleGroup, compared in lower
                        // case, and appointment IDs are matched against slot IDs. For example, a
                        // booking with an 08:00 back slot and a 10:10 front slot, double-clicked
                        // on the front cell, selects the back-list appointment for the 08:00 slot.
                        if (front.IsTeeTurn == true)
                        {
                            if (existSlot.FirstOrDefault().HoleGroup.ToLower() == "back")
                            {
                                vm.SelectedAppointment = vm.AppointmentsBack.FirstOrDefault(s => s.ID == existSlot.FirstOrDefault().ID);
                            }
                            else if (existSlot.FirstOrDefault().HoleGroup.ToLower() == "front")
                            {
                                vm.SelectedAppointment = vm.Appointments.FirstOrDefault(s => s.ID == existSlot.FirstOrDefault().ID);

                            }
                            else if (existSlot.FirstOrDefault().HoleGroup.ToLower() == "middle")
                            {
                                vm.SelectedAppointment = vm.AppointmentsMiddle.FirstOrDefault(s => s.ID == existSlot.FirstOrDefault().ID);

                            }
                            // If the HoleGroup is none of the three names, SelectedAppointment is
                            // unchanged, so front stays the clicked appointment.
                            front = vm.SelectedAppointment;
                        }

                        // The group code passed is the clicked cell's group (1), even when the
                        // appointment was taken from another group's list above.
                        EditTeeBookingSlot(front, vm, (int)groupID);//1 for front
                        return;
                    }
                }
                else if (colHead.Contains("Middle") || colHead.Contains("middle"))
                {
                    // Same position mapping as the front branch, reading the MiddleSlotDetails
                    // fields.
                    if (colHead.Contains("1"))
                    {
                        slotName = ((HeatMapTeeBookingData)grid.SelectedItem).MiddleSlotDetails.type1Middle.ToString();
                        tagname = ((HeatMapTeeBookingData)grid.SelectedItem).MiddleSlotDetails.tag1Middle.ToString();

                    }
                    else if (colHead.Contains("2"))
                    {
                        slotName = ((HeatMapTeeBookingData)grid.SelectedItem).MiddleSlotDetails.type2Middle.ToString();
                        tagname = ((HeatMapTeeBookingData)grid.SelectedItem).MiddleSlotDetails.tag2Middle.ToString();
                    }
                    else if (colHead.Contains("3"))
                    {
                        slotName = ((HeatMapTeeBookingData)grid.SelectedItem).MiddleSlotDetails.type3Middle.ToString();
                        tagname = ((HeatMapTeeBookingData)grid.SelectedItem).MiddleSlotDetails.tag3Middle.ToString();
                    }
                    else if (colHead.Contains("4"))
                    {
                        slotName = ((HeatMapTeeBookingData)grid.SelectedItem).MiddleSlotDetails.type4Middle.ToString();
                        tagname = ((HeatMapTeeBookingData)grid.SelectedItem).MiddleSlotDetails.tag4Middle.ToString();
                    }
                    else if (colHead.Contains("5"))
                    {
                        slotName = ((HeatMapTeeBookingData)grid.SelectedItem).MiddleSlotDetails.type5Middle.ToString();
                        tagname = ((HeatMapTeeBookingData)grid.SelectedItem).MiddleSlotDetails.tag5Middle.ToString();
                    }
                    // Middle special slots are matched by tag Id in SpecialSlotsMiddle, with the
                    // same routing as for front cells.
                    if (slotName == "EventBooking" || slotName == "GroupBooking" || slotName == "BlockedSlot")
                    {
                        vm = grid.DataContext as ReserveTeeViewModel;
                        var slotsList = vm.SpecialSlotsMiddle;

                        TeeBlockSlot specialEvent = null;
                        foreach (TeeBlockSlot groupSlot in slotsList)
                        {
                            // The last matching Id wins, and a non-numeric tag throws
                            // FormatException, as in the front branch.
                            if (groupSlot.Id == Convert.ToInt32(tagname))
                            {
                                specialEvent = groupSlot;

                            }
                        }
                        if (specialEvent.Type == TeeBlockSlotType.BlockedSlot)
                        {
                            // The same ManageBlocks restriction applies to blocked slots in the
                            // middle group.
                            if (ApplicationData.Instance.ManageBlocks == CYTARIAConstants.UnRestrictActionType.Restrict) //Only users who have the rights to modify the block slot will be able to update or else only system admin will have the rights to modify.
                                return;
                            EditTeeBlockedSlot(specialEvent);
                            return;

                        }
                        else
                            if (specialEvent.Type == TeeBlockSlotType.GolfOuting || specialEvent.Type == TeeBlockSlotType.GolfLeague)
                        {
                            // As in the front branch, the check-in flag is set to false before the
                            // outing editor opens.
                            IsGolfLeagueChekinMode = false;
                            EditGolfOuting(specialEvent.EventId.Value);
                        }
                        else if (specialEvent.Type == TeeBlockSlotType.GroupBooking)
                        {
                            viewModel.InitiateEditTeeGroupBooking(specialEvent);
                        }

                        return;

                    }
                    // Middle cells use TimeMiddle for the add dialog and group code 3.
                    time = ((HeatMapTeeBookingData)grid.SelectedItem).MiddleSlotDetails.TimeMiddle.ToString();
                    groupID = 3;
                    if (colHead.Contains("1"))
                    {
                        addingType = ((HeatMapTeeBookingData)grid.SelectedItem).MiddleSlotDetails.tag1Middle.ToString();
                    }
                    else if (colHead.Contains("2"))
                    {
                        addingType = ((HeatMapTeeBookingData)grid.SelectedItem).MiddleSlotDetails.tag2Middle.ToString();
                    }
                    else if (colHead.Contains("3"))
                    {
                        addingType = ((HeatMapTeeBookingData)grid.SelectedItem).MiddleSlotDetails.tag3Middle.ToString();
                    }
                    else if (colHead.Contains("4"))
                    {
                        addingType = ((HeatMapTeeBookingData)grid.SelectedItem).MiddleSlotDetails.tag4Middle.ToString();
                    }
                    else if (colHead.Contains("5"))
                    {
                        addingType = ((HeatMapTeeBookingData)grid.SelectedItem).MiddleSlotDetails.tag5Middle.ToString();
                    }
                    // A numeric tag is looked up as an appointment ID in AppointmentsMiddle.
                    if (int.TryParse(addingType, out bookingId))
                    {
                        var MiddleAppId = Convert.ToInt32(addingType);
                        vm = grid.DataContext as ReserveTeeViewModel;
                        customAppt middle = (vm.AppointmentsMiddle.Where(a => a.ID == MiddleAppId).FirstOrDefault());
                        vm.SelectedAppointment = middle;
                        // The booking's slots are ordered by time of day only; the date part of
                        // StartTime, parsed with the current culture, plays no part in the order.
                        var existSlot = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.Where(x => x.TeeBooking.FirstOrDefault()?.Id == vm.SelectedAppointment.TeeBookingId).OrderBy(s => Convert.ToDateTime(s.StartTime).TimeOfDay).ToList();
                        // Tee-turn handling matches the front branch: the earliest slot decides
                        // which group's list supplies the appointment.
                        if (middle.IsTeeTurn == true)
                        {
                            if (existSlot.FirstOrDefault().HoleGroup.ToLower() == "back")
                            {
                                vm.SelectedAppointment = vm.AppointmentsBack.FirstOrDefault(s => s.ID == existSlot.FirstOrDefault().ID);
                            }
                            else if (existSlot.FirstOrDefault().HoleGroup.ToLower() == "front")
                            {
                                vm.SelectedAppointment = vm.Appointments.FirstOrDefault(s => s.ID == existSlot.FirstOrDefault().ID);

                            }
                            else if (existSlot.FirstOrDefault().HoleGroup.ToLower() == "middle")
                            {
                                vm.SelectedAppointment = vm.AppointmentsMiddle.FirstOrDefault(s => s.ID == existSlot.FirstOrDefault().ID);

                            }
                            middle = vm.SelectedAppointment;

                        }
                        // Both paths leave SelectedAppointment equal to the appointment handed to
                        // the editor.
                        vm.SelectedAppointment = middle;
                        EditTeeBookingSlot(middle, vm, (int)groupID);//3 for middle
                        return;
                    }

                }
                else if (colHead.Contains("Back") || colHead.Contains("back"))
                {
                    // Same position mapping, reading the BackSlotDetails fields.
                    if (colHead.Contains("1"))
                    {
                        slotName = ((HeatMapTeeBookingData)grid.SelectedItem).BackSlotDetails.type1Back.ToString();
                        tagname = ((HeatMapTeeBookingData)grid.SelectedItem).BackSlotDetails.tag1Back.ToString();

                    }
                    else if (colHead.Contains("2"))
                    {
                        slotName = ((HeatMapTeeBookingData)grid.SelectedItem).BackSlotDetails.type2Back.ToString();
                        tagname = ((HeatMapTeeBookingData)grid.SelectedItem).BackSlotDetails.tag2Back.ToString();
                    }
                    else if (colHead.Contains("3"))
                    {
                        slotName = ((HeatMapTeeBookingData)grid.SelectedItem).BackSlotDetails.type3Back.ToString();
                        tagname = ((HeatMapTeeBookingData)grid.SelectedItem).BackSlotDetails.tag3Back.ToString();
                    }
                    else if (colHead.Contains("4"))
                    {
                        slotName = ((HeatMapTeeBookingData)grid.SelectedItem).BackSlotDetails.type4Back.ToString();
                        tagname = ((HeatMapTeeBookingData)grid.SelectedItem).BackSlotDetails.tag4Back.ToString();
                    }
                    else if (colHead.Contains("5"))
                    {
                        slotName = ((HeatMapTeeBookingData)grid.SelectedItem).BackSlotDetails.type5Back.ToString();
                        tagname = ((HeatMapTeeBookingData)grid.SelectedItem).BackSlotDetails.tag5Back.ToString();
                    }
                    // Back special slots are matched against SpecialSlotsBack.
                    if (slotName == "EventBooking" || slotName == "GroupBooking" || slotName == "BlockedSlot")
                    {
                        vm = grid.DataContext as ReserveTeeViewModel;
                        var slotsList = vm.SpecialSlotsBack;

                        TeeBlockSlot specialEvent = null;
                        foreach (TeeBlockSlot groupSlot in slotsList)
                        {
                            // The last matching Id wins, and a non-numeric tag throws
                            // FormatException.
                            if (groupSlot.Id == Convert.ToInt32(tagname))
                            {
                                specialEvent = groupSlot;

                            }
                        }
                        if (specialEvent.Type == TeeBlockSlotType.BlockedSlot)
                        {
                            // The same ManageBlocks restriction applies to blocked slots in the
                            // back group.
                            if (ApplicationData.Instance.ManageBlocks == CYTARIAConstants.UnRestrictActionType.Restrict) //Only users who have the rights to modify the block slot will be able to update or else only system admin will have the rights to modify.
                                return;
                            EditTeeBlockedSlot(specialEvent);
                            return;

                        }
                        else
                            if (specialEvent.Type == TeeBlockSlotType.GolfOuting || specialEvent.Type == TeeBlockSlotType.GolfLeague)
                        {
                            IsGolfLeagueChekinMode = false;
                            EditGolfOuting(specialEvent.EventId.Value);
                        }
                        else if (specialEvent.Type == TeeBlockSlotType.GroupBooking)
                        {
                            viewModel.InitiateEditTeeGroupBooking(specialEvent);
                        }

                        return;

                    }
                    // Back cells use TimeBack for the add dialog and group code 2.
                    time = ((HeatMapTeeBookingData)grid.SelectedItem).BackSlotDetails.TimeBack.ToString();
                    groupID = 2;
                    if (colHead.Contains("1"))
                    {
                        addingType = ((HeatMapTeeBookingData)grid.SelectedItem).BackSlotDetails.tag1Back.ToString();
                    }
                    else if (colHead.Contains("2"))
                    {
                        addingType = ((HeatMapTeeBookingData)grid.SelectedItem).BackSlotDetails.tag2Back.ToString();
                    }
                    else if (colHead.Contains("3"))
                    {
                        addingType = ((HeatMapTeeBookingData)grid.SelectedItem).BackSlotDetails.tag3Back.ToString();
                    }
                    else if (colHead.Contains("4"))
                    {
                        addingType = ((HeatMapTeeBookingData)grid.SelectedItem).BackSlotDetails.tag4Back.ToString();
                    }
                    else if (colHead.Contains("5"))
                    {
                        addingType = ((HeatMapTeeBookingData)grid.SelectedItem).BackSlotDetails.tag5Back.ToString();
                    }
                    // A numeric tag is looked up as an appointment ID in AppointmentsBack.
                    if (int.TryParse(addingType, out bookingId))
                    {
                        var BackAppId = Convert.ToInt32(addingType);
                        vm = grid.DataContext as ReserveTeeViewModel;
                        customAppt back = vm.AppointmentsBack.Where(a => a.ID == BackAppId).FirstOrDefault();
                        vm.SelectedAppointment = back;
                        // The booking's slots are ordered by time of day, so the first entry is
                        // the earliest leg.
                        var existSlot = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.Where(x => x.TeeBooking.FirstOrDefault()?.Id == vm.SelectedAppointment.TeeBookingId).OrderBy(s => Convert.ToDateTime(s.StartTime).TimeOfDay).ToList();
                        // For a tee-turn booking the earliest leg's list (front, middle or back)
                        // supplies the appointment that the editor receives.
                        if (back.IsTeeTurn == true)
                        {
                            if (existSlot.FirstOrDefault().HoleGroup.ToLower() == "back")
                            {
                                vm.SelectedAppointment = vm.AppointmentsBack.FirstOrDefault(s => s.ID == existSlot.FirstOrDefault().ID);
                            }
                            else if (existSlot.FirstOrDefault().HoleGroup.ToLower() == "front")
                            {
                                vm.SelectedAppointment = vm.Appointments.FirstOrDefault(s => s.ID == existSlot.FirstOrDefault().ID);

                            }
                            else if (existSlot.FirstOrDefault().HoleGroup.ToLower() == "middle")
                            {
                                vm.SelectedAppointment = vm.AppointmentsMiddle.FirstOrDefault(s => s.ID == existSlot.FirstOrDefault().ID);

                            }
                            back = vm.SelectedAppointment;
                        }
                        vm.SelectedAppointment = back;
                        // The back group code 2 is passed even if the appointment now comes from
                        // the front or middle list.
                        EditTeeBookingSlot(back, vm, (int)groupID);//2 for Back
                        return;
                    }
                }

                // Reached only when a hole group matched and the cell's tag was not an integer.
                if (time != "" && time != null)
                {
                    // Only the hour and minute of the row time are kept. They are placed on
                    // viewModel.SelectedDate with seconds set to zero, so "07:30" becomes 07:30:00
                    // on the selected day.
                    DateTime current = Convert.ToDateTime(time, System.Globalization.CultureInfo.InvariantCulture);
                    DateTime startDate = new DateTime(viewModel.SelectedDate.Year, viewModel.SelectedDate.Month, viewModel.SelectedDate.Day, current.Hour, current.Minute, 0);
                    // Only the minute component of the interval is used, so any whole hours in the
                    // interval do not lengthen the slot. For example, a 10-minute interval builds
                    // "00:10:00", and a 07:30 start gets a 07:40 end.
                    var NewIntervalTime = "00:" + viewModel.Interval.Interval.Minutes.ToString() + ":00";
                    DateTime endDate = startDate.Add(TimeSpan.Parse(NewIntervalTime));

                    // The group code tells the dialog which hole group the new booking starts in.
                    ShowAddTeeBookingDialog(viewModel, startDate, endDate, groupID);
                    // The static dirty flag is cleared once the dialog call returns.
                    EditAppointmentDialogViewModel.isDirty = false;
                }
            }
        }
    }
}
