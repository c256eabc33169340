/*
 * Builds a tee-sheet booking report in a new Excel workbook through COM interop, saves it under
 * the user's Downloads folder and then shows Excel. OnExportToExcelWithoutColor reads the view
 * model's Appointments, AppointmentsMiddle and AppointmentsBack collections, their matching
 * special-slot lists, StartTime, EndTime, TeeTimeInterval and the course's player-validation list.
 * After three merged title rows, each visible section is written in order (front, middle, back) as
 * a resource-name row, a column-header row and one row per tee-time interval, with a blank row
 * after each. Column widths, alignment, borders and row heights are applied only after all
 * sections are written, because they depend on the final row and column. IsBusy stays set while
 * the sheet is built and is cleared on the Excel-creation failure path and at the end.
 */
using Microsoft.Office.Interop.Excel;
using MvvmValidation;
using POSApp.ApplicationModules.Logging;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Extensions;
using POSApp.Models;
using Telerik.Windows.Controls.ScheduleView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Media;
using Telerik.Windows.Controls;
using POSApp.Controls;
using System.Windows.Controls;
using Path = System.IO.Path;
using Telerik.Windows.Controls.GridView;
using System.Windows;
using Xceed.Wpf.Toolkit;


namespace POSApp.ViewModels
{
    public partial class StarterViewModel : TeeSheetViewModelBase, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        private void OnExportToExcelWithoutColor()
        {
            // IsBusy is raised before any work so the view can show progress. It is cleared again
            // on the early return when Excel cannot be created and after the save.
            IsBusy = true;
            System.Collections.ObjectModel.ObservableCollection<starterCustomAppt> appointments = Appointments;
            new ListtoDataTable().ToDataTable(appointments);
            string sheetName = "TeeSheetBookingSlot";
            string downloadsFolder = "Downloads";
            string courseName = ApplicationData.Instance.SelectedCourse.COURSE_NAME;
            List<PlayerValidationModel> playerValidationList = ApplicationData.Instance.TeeSheetSettings.PlayerValidationList;
            // Character code of the last column letter, the Notes column. 66 is 'B' (Time in A,
            // count in B), then one Golfer column per player-validation entry, then Cart and
            // Notes. Example: 4 entries gives 66 + 4 + 2 = 72, which is 'H', so Golfer is C–F,
            // Cart is G and Notes is H.
            int lastColumnCode = 66 + playerValidationList.Count<PlayerValidationModel>() + 2;
            Microsoft.Office.Interop.Excel.Application application;
            try
            {
                // Creates the Excel application as a COM object from its class id and casts it to
                // the interop Application interface. This throws when the class is not registered,
                // which is the case the catch below reports.
                application = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
            }
            catch (Exception exception)
            {
                // On failure the error is logged and the user is told to install Excel. IsBusy is
                // cleared before returning because the normal reset at the end of the method is
                // never reached.
                ApplicationLogger.Error(exception);
                System.Windows.MessageBox.Show("There was an error in generating the excel file. Please make sure Microsoft Excel is installed on this system.", "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                IsBusy = false;
                return;
            }
            // Excel stays hidden while cells are filled and is only made visible after the save.
            // With DisplayAlerts off, merges and the save run without prompting the user.
            application.Visible = false;
            application.DisplayAlerts = false;
            Workbook workbook = application.Workbooks.Add(System.Reflection.Missing.Value);
            Microsoft.Office.Interop.Excel.Worksheet worksheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.ActiveSheet;
            worksheet.Name = sheetName;
            // Every cell starts out centered. The Cart and Notes columns are switched to left/top
            // alignment near the end of the method.
            worksheet.Cells.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            worksheet.Cells.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;
            int row = 1;
            // Title rows 1–3 each hold a single bold value in column A, merged across A through
            // the Notes column so the text spans the whole table width.
            worksheet.Cells[row, 1] = $"Course Name : {courseName}";
            worksheet.Cells[row, 1].Font.Bold = true;
            // Convert.ToChar turns the numeric code into a one-letter column name, so the merge
            // runs from A to the letter computed from lastColumnCode.
            Microsoft.Office.Interop.Excel.Range range = worksheet.Range[worksheet.Cells[row, "A"], worksheet.Cells[row, Convert.ToChar(lastColumnCode).ToString()]];
            range.Merge(Type.Missing);
            row++;
            DateTime selectedDate = SelectedDate;
            worksheet.Cells[row, 1] = $"Date : {selectedDate.ToString("MM/dd/yyyy")}";
            worksheet.Cells[row, 1].Font.Bold = true;
            range = worksheet.Range[worksheet.Cells[row, "A"], worksheet.Cells[row, Convert.ToChar(lastColumnCode).ToString()]];
            range.Merge(Type.Missing);
            row++;
            DateTime generatedAt = DateTime.Now;
            // The generation timestamp uses a 12-hour clock with an AM/PM marker, unlike the
            // date-only row above.
            worksheet.Cells[row, 1] = $"Generated at : {generatedAt.ToString("MM/dd/yyyy hh:mm tt")}";
            worksheet.Cells[row, 1].Font.Bold = true;
            range = worksheet.Range[worksheet.Cells[row, "A"], worksheet.Cells[row, Convert.ToChar(lastColumnCode).ToString()]];
            range.Merge(Type.Missing);
            row++;
            int column = 1;
            // The slot cursor is reset to StartTime again at the start of each section, because
            // every section walks the same time range.
            TimeSpan currentSlotTime = StartTime;
            if (FrontAppointmentVisibility == Visibility.Visible)
            {
                // The section title comes from the first resource of the first front resource
                // type, so the code expects at least one of each here.
                string frontResourceName = FrontResourceTypes.FirstOrDefault().Resources.FirstOrDefault().ResourceName;
                worksheet.Cells[row, 1] = frontResourceName.ToUpper();
                worksheet.Cells[row, 1].Font.Bold = true;
                range = worksheet.Range[worksheet.Cells[row, "A"], worksheet.Cells[row, Convert.ToChar(lastColumnCode).ToString()]];
                range.Merge(Type.Missing);
                row++;
                column = 1;
                // The column-header row is laid out as Time, #, one Golfer per validation entry,
                // Cart, Notes. After it, column holds the index of the Notes column (4 + entry
                // count), and the slot rows rely on that.
                worksheet.Cells[row, column] = "Time";
                worksheet.Cells[row, column].Font.Bold = true;
                column++;
                worksheet.Cells[row, column] = "#";
                worksheet.Cells[row, column].Font.Bold = true;
                column++;
                // Only the number of validation entries matters here. Each entry adds one Golfer
                // header, and nothing is read from the entries themselves.
                foreach (PlayerValidationModel playerValidation in playerValidationList)
                {
                    worksheet.Cells[row, column] = "Golfer";
                    worksheet.Cells[row, column].Font.Bold = true;
                    column++;
                }
                worksheet.Cells[row, column] = "Cart";
                worksheet.Cells[row, column].Font.Bold = true;
                column++;
                worksheet.Cells[row, column] = "Notes";
                worksheet.Cells[row, column].Font.Bold = true;
                // Only this header cell gets WrapText through its Style. The whole Cart/Notes
                // column is set to wrap after every section is written.
                worksheet.Cells[row, column].Style.WrapText = true;
                row++;
                // The second increment leaves an empty row between the header and the first time
                // row.
                row++;
                currentSlotTime = StartTime;
                // Walks the day in fixed steps. Example: StartTime 07:00, EndTime 09:00 and a
                // 10-minute interval give rows for 07:00, 07:10 … 08:50, with 09:00 itself
                // excluded.
                while (currentSlotTime < EndTime)
                {
                    TeeBlockSlot blockSlot = null;
                    TeeBlockSlot describedSlot = null;
                    bool hasBookings = false;
                    DateTime today = DateTime.Today;
                    // The TimeSpan is added to today's date only so it can be formatted as a
                    // 12-hour time such as "07:10 AM". The date part is not shown.
                    DateTime slotDateTime = today.Add(currentSlotTime);
                    worksheet.Cells[row, 1] = slotDateTime.ToString("hh:mm tt");
                    // Interval is nullable and read with .Value, so it must be set. It also has to
                    // be positive for the loop to move toward EndTime.
                    TimeSpan nextSlotTime = currentSlotTime.Add(new TimeSpan(0, TeeTimeInterval.Interval.Value, 0));
                    // Appointments are grouped by their start time of day in the half-open window
                    // [current, next). With 10-minute steps, a 07:15 start lands in the 07:10 row.
                    List<starterCustomAppt> slotAppointments = Appointments.Where<starterCustomAppt>((starterCustomAppt x) => x.Start.TimeOfDay >= currentSlotTime && x.Start.TimeOfDay < nextSlotTime).ToList<starterCustomAppt>();
                    if (slotAppointments.Count > 0)
                    {
                        hasBookings = true;
                        // Column B gets the total number of group members over every appointment
                        // in the window, not the number of appointments.
                        worksheet.Cells[row, 2] = slotAppointments.Sum<starterCustomAppt>((starterCustomAppt x) => x.MemBerList.Count<TeeBookingGroupMember>());
                        // playerColumn is declared outside the appointment loop. Members of every
                        // appointment in the window therefore fill consecutive Golfer columns from
                        // C, one member per column.
                        int playerColumn = 3;
                        List<string> notes = new List<string>();
                        string carts = "";
                        foreach (starterCustomAppt appointment in slotAppointments)
                        {
                            foreach (TeeBookingGroupMember member in appointment.MemBerList)
                            {
                                string playerName = "";
                                // When a member has neither first nor last name, ClassOrRack is
                                // written in place of a name.
                                if (string.IsNullOrEmpty(member.FirstName) && string.IsNullOrEmpty(member.LastName))
                                {
                                    playerName = member.ClassOrRack;
                                }
                                else
                                {
                                    playerName = string.Concat(member.FirstName, " ", member.LastName);
                                }
                                worksheet.Cells[row, playerColumn] = playerName;
                                worksheet.Cells[row, playerColumn].Font.Bold = true;
                                playerColumn++;
                                if (!string.IsNullOrEmpty(member.CartNumber))
                                {
                                    // Builds a comma-and-space list of cart numbers across all
                                    // members and appointments in the window. Example: carts "12"
                                    // then "14" become "12, 14", and members with no cart add
                                    // nothing.
                                    carts = (string.IsNullOrEmpty(carts) ? member.CartNumber : string.Concat(carts, ", ", member.CartNumber));
                                }
                            }
                            if (!string.IsNullOrEmpty(appointment.Notes))
                            {
                                notes.Add(appointment.Notes);
                            }
                            // carts is cumulative, so writing it after each appointment keeps
                            // overwriting the Cart cell (column - 1) with the longer list. The
                            // last write holds every cart in the window.
                            if (!string.IsNullOrEmpty(carts))
                            {
                                worksheet.Cells[row, column - 1] = carts;
                            }
                        }
                        if (notes.Count > 0)
                        {
                            // Non-empty notes of all appointments in the window are joined with a
                            // bare comma into the Notes column.
                            worksheet.Cells[row, column] = string.Join(",", notes);
                        }
                    }
                    // Special slots are sorted by start, and only those whose time of day covers
                    // the current row's start time are kept. The code below uses just the first
                    // one, so when slots overlap the earliest-starting one decides the row.
                    List<Slot> slotsAtTime = (
                        from p in (
                            from x in SpecialSlots
                            orderby x.Start
                            select x)
                        where p.Start.TimeOfDay <= currentSlotTime
                        where p.End.TimeOfDay > currentSlotTime
                        select p).ToList<Slot>();
                    // Visits each Golfer column (3 through 2 + entry count) so the special slot
                    // can color every player cell of the row.
                    for (int slotColumn = 3; slotColumn <= 2 + playerValidationList.Count<PlayerValidationModel>(); slotColumn++)
                    {
                        if (slotsAtTime != null && slotsAtTime.Count > 0)
                        {
                            // On the first Golfer column both trackers are null, so blockSlot
                            // takes the slot. On later columns describedSlot is set to the same
                            // slot instead, which lets the description step below tell the first
                            // column from the rest.
                            if (blockSlot == null && describedSlot == null)
                            {
                                blockSlot = slotsAtTime.FirstOrDefault<Slot>() as TeeBlockSlot;
                            }
                            else
                            {
                                describedSlot = slotsAtTime.FirstOrDefault<Slot>() as TeeBlockSlot;
                            }
                            // The slot kind is chosen by comparing the string form of Type. A
                            // blocked slot is filled only when the time has no bookings, a group
                            // booking is always filled, and any other kind gets the third fill.
                            if (blockSlot.Type.ToString() == "BlockedSlot")
                            {
                                if (!hasBookings)
                                {
                                    // ColorTranslator.ToOle converts the RGB color to the OLE
                                    // color integer that Excel's Interior.Color expects.
                                    worksheet.Cells[row, slotColumn].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(114, 108, 112));
                                }
                            }
                            else if (blockSlot.Type.ToString() == "GroupBooking")
                            {
                                worksheet.Cells[row, slotColumn].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(34, 139, 34));
                            }
                            else
                            {
                                worksheet.Cells[row, slotColumn].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(222, 83, 88));
                            }
                            // A special slot over a time that already has bookings gets no description. This
                            // keeps the player names visible instead of writing over them.
                            if (blockSlot != null && !hasBookings)
                            {
                                if (describedSlot != blockSlot)
                                {
                                    // Only on the first Golfer column (describedSlot still differs
                                    // from blockSlot) is the slot's description written. The cells
                                    // C through the last Golfer column are then merged so the text
                                    // spans the player area.
                                    worksheet.Cells[row, slotColumn] = (slotsAtTime.FirstOrDefault<Slot>() as TeeBlockSlot).Description;
                                    // lastColumnCode - 2 is the letter of the last Golfer column.
                                    // Example: 72 - 2 = 70, which is 'F', so C:F is merged.
                                    range = worksheet.Range[worksheet.Cells[row, "C"], worksheet.Cells[row, Convert.ToChar(lastColumnCode - 2).ToString()]];
                                    range.Merge(Type.Missing);
                                    // The description is drawn in a light grey, non-bold font so
                                    // it reads differently from the bold player names.
                                    worksheet.Cells[row, slotColumn].Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(190, 190, 190));
                                    worksheet.Cells[row, slotColumn].Font.Bold = false;
                                    // Marks the description as written. From here on describedSlot
                                    // equals blockSlot, so the later columns take the else branch.
                                    describedSlot = slotsAtTime.FirstOrDefault<Slot>() as TeeBlockSlot;
                                }
                                else
                                {
                                    // The remaining Golfer columns of a described row are cleared,
                                    // so the description shows only once in the merged block.
                                    worksheet.Cells[row, slotColumn] = "";
                                }
                            }
                        }
                    }
                    // Each time row is followed by a blank row, so data rows sit two apart.
                    currentSlotTime = nextSlotTime;
                    row++;
                    row++;
                }
                // Adds one more empty row between the front section and whatever section follows.
                row++;
            }
            // The middle section repeats the front layout and rules, but reads AppointmentsMiddle
            // and SpecialSlotsMiddle and labels column B "Count".
            if (MiddleAppointmentVisibility == Visibility.Visible)
            {
                // The section title comes from the first resource of the first middle resource
                // type, so at least one of each is expected.
                string middleResourceName = MiddleResourceTypes.FirstOrDefault().Resources.FirstOrDefault().ResourceName;
                worksheet.Cells[row, 1] = middleResourceName.ToUpper();
                worksheet.Cells[row, 1].Font.Bold = true;
                range = worksheet.Range[worksheet.Cells[row, "A"], worksheet.Cells[row, Convert.ToChar(lastColumnCode).ToString()]];
                range.Merge(Type.Missing);
                row++;
                column = 1;
                worksheet.Cells[row, column] = "Time";
                worksheet.Cells[row, column].Font.Bold = true;
                column++;
                worksheet.Cells[row, column] = "Count";
                worksheet.Cells[row, column].Font.Bold = true;
                column++;
                foreach (PlayerValidationModel playerValidation in playerValidationList)
                {
                    worksheet.Cells[row, column] = "Golfer";
                    worksheet.Cells[row, column].Font.Bold = true;
                    column++;
                }
                worksheet.Cells[row, column] = "Cart";
                worksheet.Cells[row, column].Font.Bold = true;
                column++;
                worksheet.Cells[row, column] = "Notes";
                // As in the front section, column again ends on the Notes index (4 + entry count),
                // which the slot rows below use for Cart (column - 1) and Notes.
                worksheet.Cells[row, column].Style.WrapText = true;
                worksheet.Cells[row, column].Font.Bold = true;
                row++;
                row++;
                currentSlotTime = StartTime;
                // Walks the same StartTime to EndTime range in TeeTimeInterval steps, two rows per
                // slot.
                while (currentSlotTime < EndTime)
                {
                    bool hasBookings = false;
                    TeeBlockSlot blockSlot = null;
                    TeeBlockSlot describedSlot = null;
                    DateTime today = DateTime.Today;
                    DateTime slotDateTime = today.Add(currentSlotTime);
                    worksheet.Cells[row, 1] = slotDateTime.ToString("hh:mm tt");
                    TimeSpan nextSlotTime = currentSlotTime.Add(new TimeSpan(0, TeeTimeInterval.Interval.Value, 0));
                    // Middle bookings are bucketed by start time of day in the half-open window
                    // [current, next), the same way as the front section.
                    List<starterCustomAppt> slotAppointments = AppointmentsMiddle.Where<starterCustomAppt>((starterCustomAppt x) => x.Start.TimeOfDay >= currentSlotTime && x.Start.TimeOfDay < nextSlotTime).ToList<starterCustomAppt>();
                    if (slotAppointments.Count > 0)
                    {
                        hasBookings = true;
                        worksheet.Cells[row, 2] = slotAppointments.Sum<starterCustomAppt>((starterCustomAppt x) => x.MemBerList.Count<TeeBookingGroupMember>());
                        int playerColumn = 3;
                        List<string> notes = new List<string>();
                        string carts = "";
                        foreach (starterCustomAppt appointment in slotAppointments)
                        {
                            foreach (TeeBookingGroupMember member in appointment.MemBerList)
                            {
                                string playerName = "";
                                if (string.IsNullOrEmpty(member.FirstName) && string.IsNullOrEmpty(member.LastName))
                                {
                                    playerName = member.ClassOrRack;
                                }
                                else
                                {
                                    playerName = string.Concat(member.FirstName, " ", member.LastName);
                                }
                                worksheet.Cells[row, playerColumn] = playerName;
                                worksheet.Cells[row, playerColumn].Font.Bold = true;
                                playerColumn++;
                                if (!string.IsNullOrEmpty(member.CartNumber))
                                {
                                    carts = (string.IsNullOrEmpty(carts) ? member.CartNumber : string.Concat(carts, ", ", member.CartNumber));
                                }
                            }
                            if (!string.IsNullOrEmpty(appointment.Notes))
                            {
                                notes.Add(appointment.Notes);
                            }
                            if (!string.IsNullOrEmpty(carts))
                            {
                                worksheet.Cells[row, column - 1] = carts;
                            }
                        }
                        if (notes.Count > 0)
                        {
                            worksheet.Cells[row, column] = string.Join(",", notes);
                        }
                    }
                    // The covering special slot is looked up in SpecialSlotsMiddle, and the
                    // earliest-starting match decides the row's fill and description.
                    List<Slot> slotsAtTime = (
                        from p in (
                            from x in SpecialSlotsMiddle
                            orderby x.Start
                            select x)
                        where p.Start.TimeOfDay <= currentSlotTime
                        where p.End.TimeOfDay > currentSlotTime
                        select p).ToList<Slot>();
                    for (int slotColumn = 3; slotColumn <= 2 + playerValidationList.Count<PlayerValidationModel>(); slotColumn++)
                    {
                        if (slotsAtTime != null && slotsAtTime.Count > 0)
                        {
                            if (blockSlot == null && describedSlot == null)
                            {
                                blockSlot = slotsAtTime.FirstOrDefault<Slot>() as TeeBlockSlot;
                            }
                            else
                            {
                                describedSlot = slotsAtTime.FirstOrDefault<Slot>() as TeeBlockSlot;
                            }
                            if (blockSlot.Type.ToString() == "BlockedSlot")
                            {
                                if (!hasBookings)
                                {
                                    worksheet.Cells[row, slotColumn].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(114, 108, 112));
                                }
                            }
                            else if (blockSlot.Type.ToString() == "GroupBooking")
                            {
                                worksheet.Cells[row, slotColumn].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(34, 139, 34));
                            }
                            else
                            {
                                worksheet.Cells[row, slotColumn].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(222, 83, 88));
                            }
                            // As in the front section, a row with bookings keeps its player names
                            // and gets no description.
                            if (blockSlot != null && !hasBookings)
                            {
                                if (describedSlot != blockSlot)
                                {
                                    worksheet.Cells[row, slotColumn] = (slotsAtTime.FirstOrDefault<Slot>() as TeeBlockSlot).Description;
                                    range = worksheet.Range[worksheet.Cells[row, "C"], worksheet.Cells[row, Convert.ToChar(lastColumnCode - 2).ToString()]];
                                    range.Merge(Type.Missing);
                                    worksheet.Cells[row, slotColumn].Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(190, 190, 190));
                                    worksheet.Cells[row, slotColumn].Font.Bold = false;
                                    describedSlot = slotsAtTime.FirstOrDefault<Slot>() as TeeBlockSlot;
                                }
                                else
                                {
                                    worksheet.Cells[row, slotColumn] = "";
                                }
                            }
                        }
                    }
                    // Advances to the next interval and leaves a blank row after this one.
                    currentSlotTime = nextSlotTime;
                    row++;
                    row++;
                }
                row++;
            }
            // backHeaderRow starts at the current row so it still points somewhere when the back
            // section is hidden. When the section is shown, it is moved to the back column-header
            // row.
            int backHeaderRow = row;
            // The back section repeats the middle section's layout with AppointmentsBack and
            // SpecialSlotsBack. Unlike the other sections, no extra row is added after it.
            if (BackAppointmentVisibility == Visibility.Visible)
            {
                string backResourceName = BackResourceTypes.FirstOrDefault().Resources.FirstOrDefault().ResourceName;
                worksheet.Cells[row, 1] = backResourceName.ToUpper();
                worksheet.Cells[row, 1].Font.Bold = true;
                range = worksheet.Range[worksheet.Cells[row, "A"], worksheet.Cells[row, Convert.ToChar(lastColumnCode).ToString()]];
                range.Merge(Type.Missing);
                row++;
                column = 1;
                // Records the back column-header row so its Notes header can be re-centered after
                // the column formatting below.
                backHeaderRow = row;
                worksheet.Cells[row, column] = "Time";
                worksheet.Cells[row, column].Font.Bold = true;
                column++;
                worksheet.Cells[row, column] = "Count";
                worksheet.Cells[row, column].Font.Bold = true;
                column++;
                foreach (PlayerValidationModel playerValidation in playerValidationList)
                {
                    worksheet.Cells[row, column] = "Golfer";
                    worksheet.Cells[row, column].Font.Bold = true;
                    column++;
                }
                worksheet.Cells[row, column] = "Cart";
                worksheet.Cells[row, column].Font.Bold = true;
                column++;
                worksheet.Cells[row, column] = "Notes";
                worksheet.Cells[row, column].Style.WrapText = true;
                worksheet.Cells[row, column].Font.Bold = true;
                row++;
                row++;
                currentSlotTime = StartTime;
                // Walks StartTime to EndTime again, so the back section lists the same time rows
                // as the other visible sections.
                while (currentSlotTime < EndTime)
                {
                    bool hasBookings = false;
                    TeeBlockSlot blockSlot = null;
                    TeeBlockSlot describedSlot = null;
                    DateTime today = DateTime.Today;
                    DateTime slotDateTime = today.Add(currentSlotTime);
                    worksheet.Cells[row, 1] = slotDateTime.ToString("hh:mm tt");
                    TimeSpan nextSlotTime = currentSlotTime.Add(new TimeSpan(0, TeeTimeInterval.Interval.Value, 0));
                    // Back bookings are grouped by start time of day in the half-open window
                    // [current, next).
                    List<starterCustomAppt> slotAppointments = AppointmentsBack.Where<starterCustomAppt>((starterCustomAppt x) => x.Start.TimeOfDay >= currentSlotTime && x.Start.TimeOfDay < nextSlotTime).ToList<starterCustomAppt>();
                    if (slotAppointments.Count > 0)
                    {
                        hasBookings = true;
                        worksheet.Cells[row, 2] = slotAppointments.Sum<starterCustomAppt>((starterCustomAppt x) => x.MemBerList.Count<TeeBookingGroupMember>());
                        int playerColumn = 3;
                        List<string> notes = new List<string>();
                        string carts = "";
                        foreach (starterCustomAppt appointment in slotAppointments)
                        {
                            foreach (TeeBookingGroupMember member in appointment.MemBerList)
                            {
                                string playerName = "";
                                if (string.IsNullOrEmpty(member.FirstName) && string.IsNullOrEmpty(member.LastName))
                                {
                                    playerName = member.ClassOrRack;
                                }
                                else
                                {
                                    playerName = string.Concat(member.FirstName, " ", member.LastName);
                                }
                                worksheet.Cells[row, playerColumn] = playerName;
                                worksheet.Cells[row, playerColumn].Font.Bold = true;
                                playerColumn++;
                                if (!string.IsNullOrEmpty(member.CartNumber))
                                {
                                    carts = (string.IsNullOrEmpty(carts) ? member.CartNumber : string.Concat(carts, ", ", member.CartNumber));
                                }
                            }
                            if (!string.IsNullOrEmpty(appointment.Notes))
                            {
                                notes.Add(appointment.Notes);
                            }
                            if (!string.IsNullOrEmpty(carts))
                            {
                                // The cumulative cart list is rewritten into the Cart column after
                                // each appointment, so the final value covers the whole window.
                                worksheet.Cells[row, column - 1] = carts;
                            }
                        }
                        if (notes.Count > 0)
                        {
                            worksheet.Cells[row, column] = string.Join(",", notes);
                        }
                    }
                    // The covering special slot comes from SpecialSlotsBack, ordered by start, and
                    // only the first match is used.
                    List<Slot> slotsAtTime = (
                        from p in (
                            from x in SpecialSlotsBack
                            orderby x.Start
                            select x)
                        where p.Start.TimeOfDay <= currentSlotTime
                        where p.End.TimeOfDay > currentSlotTime
                        select p).ToList<Slot>();
                    for (int slotColumn = 3; slotColumn <= 2 + playerValidationList.Count<PlayerValidationModel>(); slotColumn++)
                    {
                        if (slotsAtTime != null && slotsAtTime.Count > 0)
                        {
                            if (blockSlot == null && describedSlot == null)
                            {
                                blockSlot = slotsAtTime.FirstOrDefault<Slot>() as TeeBlockSlot;
                            }
                            else
                            {
                                describedSlot = slotsAtTime.FirstOrDefault<Slot>() as TeeBlockSlot;
                            }
                            if (blockSlot.Type.ToString() == "BlockedSlot")
                            {
                                if (!hasBookings)
                                {
                                    worksheet.Cells[row, slotColumn].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(114, 108, 112));
                                }
                            }
                            else if (blockSlot.Type.ToString() == "GroupBooking")
                            {
                                worksheet.Cells[row, slotColumn].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(34, 139, 34));
                            }
                            else
                            {
                                worksheet.Cells[row, slotColumn].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(222, 83, 88));
                            }
                            // Rows with bookings keep their player names. Otherwise the
                            // description goes into the first Golfer column and the rest of the
                            // merged block is cleared.
                            if (blockSlot != null && !hasBookings)
                            {
                                if (describedSlot != blockSlot)
                                {
                                    worksheet.Cells[row, slotColumn] = (slotsAtTime.FirstOrDefault<Slot>() as TeeBlockSlot).Description;
                                    range = worksheet.Range[worksheet.Cells[row, "C"], worksheet.Cells[row, Convert.ToChar(lastColumnCode - 2).ToString()]];
                                    range.Merge(Type.Missing);
                                    worksheet.Cells[row, slotColumn].Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(190, 190, 190));
                                    worksheet.Cells[row, slotColumn].Font.Bold = false;
                                    describedSlot = slotsAtTime.FirstOrDefault<Slot>() as TeeBlockSlot;
                                }
                                else
                                {
                                    worksheet.Cells[row, slotColumn] = "";
                                }
                            }
                        }
                    }
                    // Moves to the next interval, leaving one blank row between time rows.
                    currentSlotTime = nextSlotTime;
                    row++;
                    row++;
                }
            }
            // Formatting runs only after every section is written. Column B is narrowed to fit the
            // player count.
            worksheet.Range["B:B", Type.Missing].EntireColumn.ColumnWidth = 4;
            // The player columns are C through the last Golfer letter (66 + entry count). Example:
            // 4 entries give "C:F".
            string playerColumns = string.Concat("C:", Convert.ToChar(66 + playerValidationList.Count<PlayerValidationModel>()).ToString());
            Microsoft.Office.Interop.Excel.Range playerRange = worksheet.Range[playerColumns, Type.Missing];
            playerRange.EntireColumn.ColumnWidth = 12;
            playerRange.Columns.WrapText = true;
            // Cart and Notes are the two letters after the last Golfer column. Example: 4 entries
            // give "G:H". They are widened, wrapped and aligned left and top so lists of carts and
            // notes read as text.
            string cartNotesColumns = string.Concat(Convert.ToChar(66 + playerValidationList.Count<PlayerValidationModel>() + 1).ToString(), ":", Convert.ToChar(66 + playerValidationList.Count<PlayerValidationModel>() + 2).ToString());
            Microsoft.Office.Interop.Excel.Range cartNotesRange = worksheet.Range[cartNotesColumns, Type.Missing];
            cartNotesRange.EntireColumn.ColumnWidth = 16;
            cartNotesRange.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            cartNotesRange.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignTop;
            cartNotesRange.Columns.WrapText = true;
            // Cell H of the header rows is centered again, because the column-wide left alignment
            // above also hit those header cells. With four Golfer columns, H is the Notes column.
            // When the front section is shown, its header row is row 5, after three title rows and
            // the resource row.
            worksheet.Cells[5, "H"].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            worksheet.Cells[backHeaderRow, "H"].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            // Borders cover A1 to the final row and the current column. After any visible section,
            // column is that section's Notes index. If no section was shown, it is still 1.
            Microsoft.Office.Interop.Excel.Range tableRange = worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[row, column]];
            tableRange.Cells.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            Microsoft.Office.Interop.Excel.Range rowsRange = worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[row, 10]];
            // Row heights are auto-fitted over the whole used height so wrapped names, carts and
            // notes are fully visible. EntireRow makes the column bound of 10 irrelevant.
            rowsRange.EntireRow.AutoFit();
            string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), downloadsFolder);
            DateTime now = DateTime.Now;
            // The file is written as Downloads_<ddMMyyhhmmss>.xls inside the user's Downloads
            // folder, using a 12-hour hour field with no AM/PM marker.
            folderPath = string.Concat(folderPath, "\\", downloadsFolder, "_", now.ToString("ddMMyyhhmmss"), ".xls");
            // DisplayAlerts is off, so SaveAs does not prompt the user.
            workbook.SaveAs(folderPath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            // Excel is shown only after the workbook is saved, leaving the report open for the
            // user. IsBusy is then cleared to end the busy state.
            application.Visible = true;
            IsBusy = false;
        }
    }
}
