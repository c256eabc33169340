/*
 * Exports the tee sheet and updates group bookings for the starter view. The PDF export downloads
 * a file rendered by the server into the user's Downloads folder. The Excel export uses Office
 * interop to write a DataTable whose second column holds group member lists. Adding or editing a
 * group booking posts to POSDataAccess, and on success AddUpdateTeeGroupBooking merges the
 * returned booking and slots into the shared ApplicationData day record, then rebuilds counts and
 * appointments on the dispatcher. ViewLoaded shows the Front, Middle and Back areas according to
 * the resource setting, checks the boxes by default on the first load, and starts GetData until
 * data is marked loaded.
 */
using ResponseStatus = RestSharp.ResponseStatus;
using Microsoft.Office.Interop.Excel;
using MvvmValidation;
using Newtonsoft.Json;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels
{
    public partial class StarterViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Builds the course and date URL and a timestamped target path, then starts an
        /// asynchronous download whose completion handler clears the busy state and opens the file.
        /// </summary>
        private void OnExportToPdfTeeSheet()
        {
            var teeSheetReport = ApplicationData.Instance.TeeBookingsOnDateResponse.Record;

            // The button stays disabled and the view busy until the completion handler runs, which
            // blocks a second export while one is in flight.
            IsDownloadEnable = false;
            IsBusy = true;
            try
            {
                string pathDownload;
                string downloadPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                pathDownload = Path.Combine(downloadPath, "Downloads");
                // The ddMMyyhhmmss stamp gives twelve digits, with hh on the 12-hour clock, and it
                // is appended straight after the folder with a backslash.
                pathDownload +="\\Tee Sheet Download"+ DateTime.Now.ToString("ddMMyyhhmmss")+ ".pdf";

                // The date goes out as yyyy-MM-dd and the course is the ID of the currently
                // selected course.
                var url = RestConfig.EndPoint + RestConfig.TeeSheetExpotToPdf +
                          "?courseId=" + ApplicationData.Instance.SelectedCourse.ID +"&SelectedDate="+ selectedDate.ToString("yyyy-MM-dd");

                // The WebClient is created and started on the UI dispatcher, so its completion
                // event is raised on the UI thread, and the handler can set bound properties and
                // show dialogs directly.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    WebClient client = new WebClient();
                    // The request carries the same API key, user token and POS version headers as
                    // the other REST calls, taken from RestConfig.
                    client.Headers.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                    client.Headers.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                    client.Headers.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
                    // The completion handler runs whether the download succeeded, failed or was
                    // cancelled, so the alert and Process.Start run only on success.
                    client.DownloadFileCompleted +=
                        new AsyncCompletedEventHandler((sender, e) =>
                        {
                            IsBusy = false;
                            if (e.Error == null && !e.Cancelled)
                            {
                                AlertManager.ShowAlert("download complete");
                                // Process.Start with a file path opens the downloaded PDF in
                                // whatever program the system associates with it.
                                Process.Start(pathDownload);
                            }
                            else
                            {
                                MessageBox.Show("Something went wrong");
                            }
                            // The button is re-enabled after both success and failure.
                            IsDownloadEnable = true;
                            return;
                        });
                    client.DownloadFileAsync(new Uri(url), pathDownload);
                }), null);
            }
            catch (Exception ex)
            {
                // Only errors raised while building the path or URL, or while scheduling the
                // dispatcher call, land here; download failures reach the handler through e.Error.
                ApplicationLogger.Error(ex);
            }

        }

        /// <summary>
        /// Writes the table into a new workbook and saves it under a timestamped GolferHistory name
        /// in the Downloads folder. Row 1 holds ReportType and date, row 2 the headers, and data
        /// starts at row 3. Returns true after saving, and false after logging and quitting Excel
        /// when any step throws.
        /// </summary>
        public static bool WriteDataTableToExcel(System.Data.DataTable dataTable, string worksheetName,
                                                 string saveAsLocation,string ReportType,string date)
        {
            Microsoft.Office.Interop.Excel.Application excel = null;
            Microsoft.Office.Interop.Excel._Workbook workbook;
            Microsoft.Office.Interop.Excel._Worksheet worksheet;
            try
            {


                excel = new Microsoft.Office.Interop.Excel.Application();
                // Excel runs hidden with alerts off so that SaveAs does not stop on a confirmation
                // dialog.
                excel.Visible = false; excel.DisplayAlerts = false;
                workbook = excel.Workbooks.Add(Type.Missing);
                worksheet = (Microsoft.Office.Interop.Excel._Worksheet)workbook.ActiveSheet;
                worksheet.Name = worksheetName;
                worksheet.Cells[1, 1] = ReportType;
                worksheet.Cells[1, 2] = date;
                // The header row is styled across as many columns as the table has: dark blue fill
                // with bold white text.
                FormattingExcelCells(worksheet.Range[worksheet.Cells[2, 1], worksheet.Cells[2, dataTable.Columns.Count]], "#000099", System.Drawing.Color.White, true);
                // Interop cells are 1-based while DataTable columns are 0-based, hence the i - 1
                // when reading column names.
                for (var i = 1; i <= dataTable.Columns.Count; i++)
                {
                    if (i == 1)
                    {
                        worksheet.Cells[2, i] = dataTable.Columns[i - 1].ColumnName;
                    }
                    else if (i == 2)
                    {
                        worksheet.Cells[2, i] = dataTable.Columns[i - 1].ColumnName;
                    }
                }
                // j is the current worksheet row. It starts at 3, below the title row and the
                // header row.
                int j = 3;
                foreach (System.Data.DataRow row in dataTable.Rows)
                {
                    for (var i = 0; i < dataTable.Columns.Count; i++)
                    {
                        if (i == 0)
                        {
                            worksheet.Cells[j, i + 1] = row[i].ToString();
                        }
                        else if (i == 1)
                        {
                            // The second column must hold a List<TeeBookingGroupMember>. Each
                            // member's first name fills one cell to the right, starting at column
                            // 2. For members A, null, C on row 3, B3 is "A", C3 is "Anonymous" and
                            // D3 is "C". Any other type makes the cast throw, and the method
                            // returns false.
                            var rows = (List<TeeBookingGroupMember>)row.ItemArray[i];
                            for (var k = 0; k < rows.Count; k++)
                            {
                                var firstName = rows[k].FirstName == null ? "Anonymous" : rows[k].FirstName;
                                worksheet.Cells[j, k + i + 1] = firstName;
                            }
                        }
                    }
                    j++;
                }
                // After the loop, j is one past the last data row. With two data rows j is 5, so
                // borders are drawn over A1:F5.
                Borders border = worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[j, 6]].Borders;
                border.LineStyle = XlLineStyle.xlContinuous;
                border.Weight = 2d;
                string pathDownload;
                string downloadPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                pathDownload = Path.Combine(downloadPath, "Downloads");
                pathDownload += "\\GolferHistory_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".xls";
                workbook.SaveAs(pathDownload, Type.Missing,
                          Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                          XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                // On success the workbook is made visible and Excel is left running, so the user
                // sees the saved file.
                excel.Visible = true;
                return true;
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(ex);
                // excel is still null if creating the Excel application itself threw, so there is
                // nothing to quit.
                if (excel != null)
                {
                    excel.Quit();
                }
                return false;
            }
            finally
            {
                worksheet = null;
                workbook = null;
            }
        }

        /// <summary>
        /// Colours a range. The fill comes from an HTML colour string and the font colour from a
        /// System.Drawing colour. Bold is set only when the flag is true; false leaves the range's
        /// current bold state unchanged.
        /// </summary>
        public static void FormattingExcelCells(Microsoft.Office.Interop.Excel.Range range, string HTMLcolorCode, System.Drawing.Color fontColor, bool IsFontbool)
        {
            // ColorTranslator.FromHtml parses the "#RRGGBB" string, which is then converted to an
            // OLE colour value for the cell background.
            range.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml(HTMLcolorCode));
            range.Font.Color = System.Drawing.ColorTranslator.ToOle(fontColor);
            if (IsFontbool == true)
            {
                range.Font.Bold = IsFontbool;
            }
        }

        /// <summary>
        /// Sends a group booking edit. The callback logs out on 401. It needs both a completed
        /// transport and HTTP 200 before reading the body, and then body Status 1 to merge the
        /// result. Every UI update is marshalled to the dispatcher.
        /// </summary>
        private void EditMultipleSlots(TeeGroupBookingRequestBody teeGroupBookingRequestBody)
        {
            POSDataAccess.EditTeeGroupBooking(teeGroupBookingRequestBody,
                (response) =>
                {
                    IsBusy = false;
                    // This early return also skips the cart group price reset at the end of the
                    // callback.
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
                    {
                        // A body Status of 1 means success; any other value shows the server's
                        // Message in an alert.
                        TeeGroupBookingResponseBody addTeeGroupBookingResponseBody = JsonConvert.DeserializeObject<TeeGroupBookingResponseBody>(response.Content);

                        if (addTeeGroupBookingResponseBody.Status == 1)
                        {
                            // The merge and the selection reset run on the UI thread because they
                            // touch bound collections and properties. Clearing the front, middle
                            // and back selections drops the slots that were just edited.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AddUpdateTeeGroupBooking(addTeeGroupBookingResponseBody.Record);
                                SelectedSlot = null;
                                SelectedSlotBack = null;
                                SelectedSlotMiddle = null;
                                AlertManager.ShowAlert("Multiple slots edited successfully.");
                            }), null);
                        }
                        else
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                RadWindow.Alert(addTeeGroupBookingResponseBody.Message);
                            }), null);
                        }
                    }
                    else
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBox.Show("Something went wrong");
                        }), null);
                    }
                    // The four cart price flags are cleared on the callback's own thread after
                    // every outcome except Unauthorized.
                    IncludesCartGroupPrice1 = false;
                    IncludesCartGroupPrice2 = false;
                    IncludesCartGroupPrice3 = false;
                    IncludesCartGroupPrice4 = false;
                }
                );
        }

        /// <summary>
        /// Works like EditMultipleSlots, but calls AddTeeGroupBooking and reports a booking message
        /// instead of an edit message.
        /// </summary>
        private void BookMultipleSlots(TeeGroupBookingRequestBody teeGroupBookingRequestBody)
        {
            POSDataAccess.AddTeeGroupBooking(teeGroupBookingRequestBody,
            (response) =>
            {
                IsBusy = false;
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
                {
                    TeeGroupBookingResponseBody addTeeGroupBookingResponseBody = JsonConvert.DeserializeObject<TeeGroupBookingResponseBody>(response.Content);

                    if (addTeeGroupBookingResponseBody.Status == 1)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AddUpdateTeeGroupBooking(addTeeGroupBookingResponseBody.Record);
                            SelectedSlot = null;
                            SelectedSlotBack = null;
                            SelectedSlotMiddle = null;
                            AlertManager.ShowAlert("Multiple slots booked successfully.");
                        }), null);
                    }
                    else
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RadWindow.Alert(addTeeGroupBookingResponseBody.Message);
                        }), null);
                    }
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show("Something went wrong");
                    }), null);
                }
                IncludesCartGroupPrice1 = false;
                IncludesCartGroupPrice2 = false;
                IncludesCartGroupPrice3 = false;
                IncludesCartGroupPrice4 = false;
            }
            );
        }

        /// <summary>
        /// Upserts by booking ID into the shared day record. With no match, the booking is appended
        /// and all its slots are added. With a match, the booking and each slot whose ID is found
        /// are replaced in place. If the day record is missing, nothing is merged, but the view
        /// refresh is still queued.
        /// </summary>
        public void AddUpdateTeeGroupBooking(TeeGroupBookingResponseRecord teeGroupBookingResponseRecord)
        {
            if (ApplicationData.Instance.TeeBookingsOnDateResponse != null && ApplicationData.Instance.TeeBookingsOnDateResponse.Record != null)
            {
                var teeGroupBooking = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookings
                                                     .Where(x => x.ID == teeGroupBookingResponseRecord.TeeGroupBooking.ID).Count();

                if (teeGroupBooking == 0)
                {
                    ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookings.Add(teeGroupBookingResponseRecord.TeeGroupBooking);
                    ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots.AddRange(teeGroupBookingResponseRecord.TeeGroupBookingSlots);
                }
                else
                {
                    ReplaceTeeGroupBooking(teeGroupBookingResponseRecord.TeeGroupBooking);
                    ReplaceTeeGroupBookingSlot(teeGroupBookingResponseRecord.TeeGroupBookingSlots);
                }
            }

            // The refresh order matters: status counts first, then the appointments are rebuilt
            // from the merged data, then the current filters are applied to them.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ShowTeeBookingStatusCounts();
                PrepareAppointments();
                ShowTeeBookingsByFiltering();
            }), null);
        }

        /// <summary>
        /// Replaces the booking with the same ID at its existing index, which keeps the list order.
        /// When no booking matches, the lookup yields null, the index check fails and the method
        /// returns.
        /// </summary>
        private void ReplaceTeeGroupBooking(TeeGroupBooking teeGroupBooking)
        {
            var existingTeeGroupBooking = ApplicationData.Instance.TeeBookingsOnDateResponse.Record
                                                         .TeeGroupBookings
                                                         .Where(intededTeeGroupBooking => intededTeeGroupBooking.ID == teeGroupBooking.ID)
                                                         .FirstOrDefault();

            var teeGroupBookingIndex = ApplicationData.Instance.TeeBookingsOnDateResponse.Record
                                                      .TeeGroupBookings.IndexOf(existingTeeGroupBooking);

            if (teeGroupBookingIndex == -1)
                return;

            ApplicationData.Instance.TeeBookingsOnDateResponse.Record
                           .TeeGroupBookings[teeGroupBookingIndex] = teeGroupBooking;
        }

        /// <summary>
        /// Replaces each incoming slot at the index of the stored slot with the same ID. Incoming
        /// slots whose ID is not already present are skipped, not added.
        /// </summary>
        private void ReplaceTeeGroupBookingSlot(List<TeeGroupBookingSlot> teeGroupBookingSlots)
        {
            foreach (var teeGroupBookingSlot in teeGroupBookingSlots)
            {
                var existingTeeGroupBookingSlot = ApplicationData.Instance.TeeBookingsOnDateResponse.Record
                                                                .TeeGroupBookingSlots
                                                                .Where(intededGroupBookingSlot => intededGroupBookingSlot.ID == teeGroupBookingSlot.ID)
                                                                .FirstOrDefault();

                var slotIndex = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots
                                               .IndexOf(existingTeeGroupBookingSlot);

                if (slotIndex >= 0)
                {
                    ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots[slotIndex] = teeGroupBookingSlot;
                }
            }
        }

        private void AddToList(object prm)
        {
        }
        /// <summary>
        /// Raises change notification on every set. ViewLoaded reads this flag to decide whether to
        /// call GetData.
        /// </summary>
        public bool IsDataLoaded
        {
            get
            {
                return isDataLoaded;
            }
            set
            {
                isDataLoaded = value;
                this.RaisePropertyChanged("IsDataLoaded");
            }
        }

        /// <summary>
        /// Runs when the view loads. LoadResourseType runs first because the titles below read the
        /// first resource of FrontResourceTypes, MiddleResourceTypes and BackResourceTypes. Each of
        /// those must hold at least one type with one resource, or the chained FirstOrDefault calls
        /// throw.
        /// </summary>
        private void ViewLoaded()
        {
            TeesheetResources = ApplicationData.Instance.Settings.TeeSheetResourceImplementation;
            MaxGolfersPerSlot = Convert.ToInt32(ApplicationData.Instance.TeeSheetSettings.MaxNumber);
            LoadResourseType();


            // Every area and checkbox title is collapsed first, so only those that belong to the
            // current setting become visible again below.
            BackAppointmentVisibility = Visibility.Collapsed;
            MiddleAppointmentVisibility = Visibility.Collapsed;
            FrontAppointmentVisibility = Visibility.Collapsed;

            CheckBoxFrontTitleVisibility = Visibility.Collapsed;
            CheckBoxMiddleTitleVisibility = Visibility.Collapsed;
            CheckBoxBackTitleVisibility = Visibility.Collapsed;


            // When the resource setting differs from the one seen at the last load, all three
            // boxes are re-checked, so areas the new layout shows are not hidden by earlier
            // unchecks.
            if (previousSetting != null && previousSetting != ApplicationData.Instance.Settings.TeeSheetResourceImplementation)
            {
                this.IsCheckedFront = true;
                this.IsCheckedMiddle = true;
                this.IsCheckedBack = true;
            }

            // ShowBlockSlot simply follows whether the ManageBlocks control is visible.
            if (ManageBlocks == System.Windows.Visibility.Visible)
            {
                ShowBlockSlot = true;
            }
            else
            {
                ShowBlockSlot = false;
            }

            // Only the Front area is used for the setting "Front", or whenever IsOnly9Hole is
            // true, whatever the setting. The strings must match exactly; any other value falls to
            // the final branch.
            if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front" || IsOnly9Hole == true)
            {

                CheckBoxFrontTitleVisibility = Visibility.Visible;
                FrontTitle = FrontResourceTypes.FirstOrDefault().Resources.FirstOrDefault().ResourceName;

                // IsViewLoaded is false only before the first load completes, so the default
                // checks are applied once and later loads keep the user's choices.
                if (IsViewLoaded == false)
                {
                    this.IsCheckedFront = true;
                }

                if (this.IsCheckedFront)
                {
                    FrontAppointmentVisibility = Visibility.Visible;
                }
            }
            else if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front and Back")
            {

                CheckBoxFrontTitleVisibility = Visibility.Visible;
                CheckBoxBackTitleVisibility = Visibility.Visible;

                if (IsViewLoaded == false)
                {
                    this.IsCheckedFront = true;
                    this.IsCheckedBack = true;
                }

                if (IsCheckedFront)
                {
                    FrontAppointmentVisibility = Visibility.Visible;
                }
                if (IsCheckedBack)
                {
                    BackAppointmentVisibility = Visibility.Visible;
                }
                FrontTitle = FrontResourceTypes.FirstOrDefault().Resources.FirstOrDefault().ResourceName;
                BackTitle = BackResourceTypes.FirstOrDefault().Resources.FirstOrDefault().ResourceName;
            }
            else if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
            {

                CheckBoxFrontTitleVisibility = Visibility.Visible;
                CheckBoxBackTitleVisibility = Visibility.Visible;
                CheckBoxMiddleTitleVisibility = Visibility.Visible;

                if (IsViewLoaded == false)
                {
                    this.IsCheckedFront = true;
                    this.IsCheckedBack = true;
                    this.IsCheckedMiddle = true;
                }

                if (IsCheckedFront)
                {
                    FrontAppointmentVisibility = Visibility.Visible;
                }

                if (IsCheckedBack)
                {
                    BackAppointmentVisibility = Visibility.Visible;

                }

                if (IsCheckedMiddle)
                {
                    MiddleAppointmentVisibility = Visibility.Visible;
                }
                FrontTitle = FrontResourceTypes.FirstOrDefault().Resources.FirstOrDefault().ResourceName;
                BackTitle = BackResourceTypes.FirstOrDefault().Resources.FirstOrDefault().ResourceName;
                MiddleTitle = MiddleResourceTypes.FirstOrDefault().Resources.FirstOrDefault().ResourceName;

            }
            else
            {
                CheckBoxFrontTitleVisibility = Visibility.Visible;
                CheckBoxBackTitleVisibility = Visibility.Visible;

                if (IsViewLoaded == false)
                {
                    this.IsCheckedFront = true;
                    this.IsCheckedBack = true;
                }

                if (IsCheckedFront)
                {
                    FrontAppointmentVisibility = Visibility.Visible;
                }
                if (IsCheckedBack)
                {
                    BackAppointmentVisibility = Visibility.Visible;
                }
                FrontTitle = FrontResourceTypes.FirstOrDefault().Resources.FirstOrDefault().ResourceName;
                BackTitle = BackResourceTypes.FirstOrDefault().Resources.FirstOrDefault().ResourceName;

            }
            // The E-range button follows whether ApplicationData reports that E-range is
            // available.
            if (ApplicationData.Instance.IsErangeAvailable)
            {
                ErangeButtonVisibility = Visibility.Visible;
            }
            else
            {
                ErangeButtonVisibility = Visibility.Collapsed;
            }
            // Set after the layout so that the next call takes the keep-user-choices path.
            IsViewLoaded = true;
            if (!IsDataLoaded)
            {
                GetData();
            }

            // Stores the setting for the change check at the next load.
            previousSetting = ApplicationData.Instance.Settings.TeeSheetResourceImplementation;
        }

        /// <summary>
        /// Raises LoadEvent with new StarterLoadEventArgs. The null-conditional call does nothing
        /// when no handler is attached.
        /// </summary>
        private void AddHeatMapDataGridColumns()
        {
            LoadEvent?.Invoke(this, new Views.StarterLoadEventArgs());
        }
    }
}
