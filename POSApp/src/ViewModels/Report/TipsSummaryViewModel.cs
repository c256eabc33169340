/*
 * Backs the tips summary report. ExecuteDataLoad requests rows for the selected club, date range
 * and optional time window, and on success replaces DataSource on the UI dispatcher. Two row
 * commands open modal tip or service charge order popups for one admin user or for the totals row.
 * The export command reloads the first page, projects DataSource into a DataTable and hands it to
 * the base async writer, which this class overrides to build an Excel workbook via COM and save it
 * in the user's Downloads folder.
 */
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Behaviours;
using POSApp.Controls;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Helpers;
using POSApp.Models;
using POSApp.ViewModels;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// MEF exports the view model under its own concrete type, so importers must ask for
    /// TipsSummaryViewModel rather than the base class.
    /// </summary>
    [Export(typeof(TipsSummaryViewModel))]

    public class TipsSummaryViewModel : DataGridViewModelBase
    {
        public ICommand ExportTipsSummaryInToExcelCommand { get; set; }
        public ICommand ServiceChargePopupCommand { get; set; }
        public ICommand TipOrderPopupCommand { get; set; }
        public ViewOptions ViewOption { get; set; }
        /// <summary>
        /// Null means no start-time filter: null is sent to the API and the Start Time row is left
        /// out of the Excel header.
        /// </summary>
        public TimeSpan? SelectedStartTime { get => GetPropertyValue<TimeSpan?>(); set => SetPropertyValue(value); }
        public TimeSpan? SelectedEndTime { get => GetPropertyValue<TimeSpan?>(); set => SetPropertyValue(value); }

        public TipsSummaryViewModel()
        {

            InitCommand();
        }
        /// <summary>
        /// Export takes no parameter, while both popup commands take the bound row object as their
        /// parameter.
        /// </summary>
        private void InitCommand()
        {
            ExportTipsSummaryInToExcelCommand = new DelegateCommand(ExportTipsSummary);
            ServiceChargePopupCommand = new DelegateCommand<object>(ShowServiceChargePopup);
            TipOrderPopupCommand = new DelegateCommand<object>(ShowTipOrderPopup);

        }
        /// <summary>
        /// The row arrives as an untyped object, so it is round-tripped through JSON to read
        /// AdminUserId and Name without knowing its class.
        /// </summary>
        public void ShowServiceChargePopup(object obj)
        {
            JObject rss = JObject.Parse(JsonConvert.SerializeObject(obj));
            long AdminUserId = (long)rss.SelectToken("AdminUserId");
            string NameChek = (string)rss.SelectToken("Name");

            // A row with AdminUserId 0 whose Name is "Total" in any casing, such as "TOTAL", is
            // passed to the popup as -1; a 0 row with any other name stays 0.
            if (AdminUserId == 0)
            {
                if (NameChek?.ToLower() == "Total".ToLower())
                {
                    AdminUserId = -1;
                }
            }
            ServiceChargeOrderPopup servicechargeview = new ServiceChargeOrderPopup(AdminUserId, APIStartDate, APIEndDate, EventAggregator);
            servicechargeview.ShowDialog();
        }
        /// <summary>
        /// Reads the row the same way as ShowServiceChargePopup and applies the same "Total" to -1
        /// rule before opening the tip order popup.
        /// </summary>
        public void ShowTipOrderPopup(object obj)
        {
            JObject rss = JObject.Parse(JsonConvert.SerializeObject(obj));
            long AdminUserId = (long)rss.SelectToken("AdminUserId");
            string NameChek = (string)rss.SelectToken("Name");

            if (AdminUserId == 0)
            {
                if (NameChek?.ToLower() == "Total".ToLower())
                {
                    AdminUserId = -1;
                }
            }
            TipOrderPopup servicechargeview = new TipOrderPopup(AdminUserId, APIStartDate, APIEndDate, EventAggregator);
            servicechargeview.ShowDialog();
        }


        /// <summary>
        /// Both dates default to the current moment and both times to null, so the first load
        /// covers today with no time window.
        /// </summary>
        protected override void SetDefaultParams()
        {
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            SelectedStartTime = null;
            SelectedEndTime = null;
        }
        /// <summary>
        /// The spinner is shown before the request and each of the four response branches hides it
        /// again.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            long ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            CurrentDataLoadRequestHandle = POSDataAccess.GetTipsSummaryData(ClubId, APIStartDate, APIEndDate, SelectedStartTime, SelectedEndTime,
            (xx) =>
            {

                // Unauthorized is tested first, so a 401 response triggers logout and never
                // reaches the generic error branch.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    SpinnerVisibility = Visibility.Collapsed;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Deserializing runs on the callback thread, while the collection swap and
                    // view updates are posted to the UI dispatcher because bound controls must
                    // change there.
                    TipsSummaryResponseBody TipsSummaryResponseBody = JsonConvert.DeserializeObject<TipsSummaryResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        DataSource = new ObservableCollection<object>(TipsSummaryResponseBody.Record.Records);
                        ShowViewComponents();
                        SpinnerVisibility = Visibility.Collapsed;
                    }));
                }
                else if (xx.ResponseStatus == ResponseStatus.TimedOut)
                {
                    ShowViewComponents();
                    SpinnerVisibility = Visibility.Collapsed;
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                    SpinnerVisibility = Visibility.Collapsed;
                }

            });
        }
        /// <summary>
        /// The spinner stays visible for the whole export and is hidden after the awaited write;
        /// when DataSource is null no file is written.
        /// </summary>
        private async void ExportTipsSummary()
        {
            SpinnerVisibility = Visibility.Visible;
            LoadFirstPageWithCurrentParams();
            if (DataSource != null)
            {
                // The projection fixes the seven Excel columns and their order, from Name to
                // TipBalance; the record type is read through dynamic, so a renamed property fails
                // only at run time.
                var result = ListToDatatableConvertUtility.ConvertToDataTable(DataSource.Select((dynamic x) => new
                {
                    Name = x.Name,
                    AdminUserId = x.AdminUserId,
                    TotalServiceCharge = x.TotalServiceCharge,
                    CashTip = x.CashTip,
                    NonCashTip = x.NonCashTip,
                    TipShared = x.TipShared,
                    TipBalance = x.TipBalance,

                }).ToList());
                await WriteDataTableToExcelAsync(result, "Tips Summary", "TipsSummary", "TipsSummary", APIStartDate, APIEndDate);
            }
            SpinnerVisibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Row layout with no time filter: 1 club name, 2 address, 3 generation time, 4 blank, 5
        /// report title, 6 from date, 7 to date, 8 blank, 9 column headers, data from row 10. Each
        /// selected time adds one row before the blank and shifts everything below it down.
        /// </summary>
        public override bool WriteDataTableToExcel(System.Data.DataTable dataTable,
                                        string worksheetName, string saveAsLocation, string ReporType, string fromDate, string toDate)
        {
            Microsoft.Office.Interop.Excel.Application excel = null;
            Microsoft.Office.Interop.Excel.Workbook excelworkBook;
            Microsoft.Office.Interop.Excel.Worksheet excelSheet;
            try
            {

                // The CLSID is resolved to a COM type and instantiated, and the object is cast to
                // the Excel Application interface.
                Guid clsid = new Guid("00024500-0000-0000-C000-000000000046");

                System.Type excelType = Marshal.GetTypeFromCLSID(clsid);
                excel = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(excelType);

                // Excel stays hidden and silent while cells are filled, so SaveAs does not stop on
                // prompts.
                excel.Visible = false;
                excel.DisplayAlerts = false;

                excelworkBook = excel.Workbooks.Add(Type.Missing);

                excelSheet = (Microsoft.Office.Interop.Excel.Worksheet)excelworkBook.ActiveSheet;
                excelSheet.Name = worksheetName;


                #region Header Of Excel

                int cellRowIndex = 1;

                excelSheet.Cells[cellRowIndex, 1].Font.Bold = true;
                excelSheet.Cells[cellRowIndex, 1] = ApplicationData.Instance.SelectedCourse.Club.ClubName;

                cellRowIndex++;
                excelSheet.Cells[cellRowIndex, 1] = ApplicationData.Instance.SelectedCourse.Club.Address;

                cellRowIndex++;
                excelSheet.Cells[cellRowIndex, 1] = "Report Generated At";
                excelSheet.Cells[cellRowIndex, 2] = Convert.ToDateTime(System.DateTime.Now).ToString("MM/dd/yyyy hh:mm tt");

                cellRowIndex++;

                cellRowIndex++;
                excelSheet.Cells[cellRowIndex, 1].Font.Bold = true;
                excelSheet.Cells[cellRowIndex, 1].Font.Size = 15;
                excelSheet.Cells[cellRowIndex, 1] = worksheetName;

                cellRowIndex++;
                excelSheet.Cells[cellRowIndex, 1] = "From Date";
                // fromDate and toDate arrive as strings and are parsed with the current culture
                // before being reformatted as MM/dd/yyyy.
                excelSheet.Cells[cellRowIndex, 2] = Convert.ToDateTime(fromDate).ToString("MM/dd/yyyy");

                cellRowIndex++;
                excelSheet.Cells[cellRowIndex, 1] = "To Date";
                excelSheet.Cells[cellRowIndex, 2] = Convert.ToDateTime(toDate).ToString("MM/dd/yyyy");

                if (SelectedStartTime != null)
                {
                    cellRowIndex++;
                    excelSheet.Cells[cellRowIndex, 1] = "Start Time";
                    // The TimeSpan is added to today's date only so it can be formatted; a 14:30
                    // start is written as "02:30 PM".
                    excelSheet.Cells[cellRowIndex, 2] = DateTime.Today.Add((TimeSpan)SelectedStartTime).ToString("hh:mm tt");
                }
                if (SelectedEndTime != null)
                {
                    cellRowIndex++;
                    excelSheet.Cells[cellRowIndex, 1] = "End Time";
                    excelSheet.Cells[cellRowIndex, 2] = DateTime.Today.Add((TimeSpan)SelectedEndTime).ToString("hh:mm tt");
                }
                #endregion
                // The two increments leave one blank row between the header block and the column
                // headings.
                cellRowIndex++;
                cellRowIndex++;
                // Write column headders in excel on cells
                FormattingExcelCells(excelSheet.Range[excelSheet.Cells[cellRowIndex, 1], excelSheet.Cells[cellRowIndex, dataTable.Columns.Count]], "#000099", System.Drawing.Color.White, true);
                // The header range was styled as dark blue with bold white text before the names
                // are written; its width equals the DataTable column count.
                for (int Idx = 0; Idx < dataTable.Columns.Count; Idx++)
                {
                    excelSheet.Cells[cellRowIndex, Idx + 1] = dataTable.Columns[Idx].ColumnName;
                }

                cellRowIndex++;

                // Write datatable inside excel on cells
                foreach (System.Data.DataRow datarow in dataTable.Rows)
                {
                    for (int i = 1; i <= dataTable.Columns.Count; i++)
                    {
                        // Every value is written as text through ToString, so the amounts reach
                        // Excel as strings rather than numbers.
                        excelSheet.Cells[cellRowIndex, i] = datarow[i - 1].ToString();
                    }
                    //Next Row
                    cellRowIndex++;
                }

                // The AutoFit range runs from row 1 to one row past the last data row and covers
                // the header text too, which can widen the first column.
                excelSheet.Range[excelSheet.Cells[1, 1], excelSheet.Cells[cellRowIndex, dataTable.Columns.Count]].EntireColumn.AutoFit();
                var folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                // A timestamp to the second makes the name unique per export, for example
                // TipsSummary_20240105_143210.xls.
                string fpath = folderPath + "\\" + saveAsLocation + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xls";
                excelworkBook.SaveAs(fpath, Type.Missing,
                             Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                // On success Excel is made visible and not quit, so the saved workbook is left
                // open for the user.
                excel.Visible = true;
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a failed save, is reduced to false with no message; the
                // Excel instance created before the failure is quit.
                if (excel != null)
                {
                    excel.Quit();
                }
                return false;
            }
            finally
            {
                excelSheet = null;
                excelworkBook = null;
            }
        }

        public static void FormattingExcelCells(Microsoft.Office.Interop.Excel.Range range, string HTMLcolorCode, System.Drawing.Color fontColor, bool IsFontbool)
        {
            // Interior.Color and the font colour both take OLE colour values, so each colour is
            // converted first.
            range.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml(HTMLcolorCode));
            range.Font.Color = System.Drawing.ColorTranslator.ToOle(fontColor);
            // When false, the existing bold setting of the range is left as it is rather than
            // being cleared.
            if (IsFontbool == true)
            {
                range.Font.Bold = IsFontbool;
            }
        }

    }
}
