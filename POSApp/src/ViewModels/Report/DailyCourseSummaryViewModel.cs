/*
 * Loads a daily summary for the selected course and date from a remote service, then exposes it as
 * two bindable collections and a print record, and can print it or export both tables to an Excel
 * workbook. The view-loaded and search commands both run the same load: it sends the course ID and
 * the date, and its callback deserializes the response into the summary and payment-breakdown
 * collections. Printing and export read whatever the last successful load stored. Export does
 * nothing until both collections have been set. When it runs, it flattens them into DataTables and
 * writes them onto one worksheet through Excel automation.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using System.Net;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using System.Windows;
using System.Windows.Controls;
using POSApp.Data.DataModels.Report;
using POSApp.Behaviours;
using System.Data;
using System.Drawing;
using System.IO;
using XL = Microsoft.Office.Interop.Excel;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// NonShared creation gives every MEF import its own instance, so the selected date and loaded
    /// collections are never shared between views.
    /// </summary>
    [Export(typeof(DailyCourseSummaryViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DailyCourseSummaryViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Holds the whole deserialized record, with its Date replaced by the requested date
        /// string; the print command reads only this field.
        /// </summary>
        private DailyCourseSummaryData _dailyCourseSummary;
        private DateTime _selectedtDate;
        private ObservableCollection<DailyCourseSummary> dailyCourseSummaryCollection;
        private ObservableCollection<DailyCourseSummary> dailyCoursePaymentBreakdownCollection;
        private bool _IsBusy;

        #endregion

        #region Import

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        public ICommand SearchCommand { get; set; }
        public ICommand PrintReceiptCommand { get; set; }

        public ICommand DailyCourseSummaryExportIntoExcelCommand { get; set; }

        public ICommand ViewLoadedCommand { get; set; }
        #endregion

        #region Properties

        public DailyCourseSummaryData DailyCourseSummaryPrintData
        {
            get { return _dailyCourseSummary; }
            set { _dailyCourseSummary = value; }
        }

        public DateTime SelectedtDate
        {
            get { return _selectedtDate; }
            set
            {
                _selectedtDate = value;
                RaisePropertyChanged("SelectedtDate");
            }
        }

        public ObservableCollection<DailyCourseSummary> DailyCourseSummaryCollection
        {
            get { return dailyCourseSummaryCollection; }
            set
            {
                dailyCourseSummaryCollection = value;
                RaisePropertyChanged("DailyCourseSummaryCollection");
            }
        }

        public ObservableCollection<DailyCourseSummary> DailyCoursePaymentBreakdownCollection
        {
            get { return dailyCoursePaymentBreakdownCollection; }
            set
            {
                dailyCoursePaymentBreakdownCollection = value;
                RaisePropertyChanged("DailyCoursePaymentBreakdownCollection");
            }
        }

        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        #endregion
        #region Constructor

        public DailyCourseSummaryViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SearchCommand = new DelegateCommand(OnSearch);
            PrintReceiptCommand = new DelegateCommand(DailyCourseSummaryPrintReceipt);
            DailyCourseSummaryExportIntoExcelCommand = new DelegateCommand(DailyCourseSummaryExportIntoExcel);
            // Defaulting to the current date means the first load, triggered when the view loads,
            // fetches the current day's summary.
            SelectedtDate = DateTime.Now;
        }

        #endregion

        #region Methods

        private void ViewLoaded()
        {
            PopulateRecords();
        }

        private void OnSearch()
        {
            PopulateRecords();
        }

        private void PopulateRecords()
        {
            // IsBusy is raised on the calling thread, but the callback resets it through the
            // dispatcher in both branches.
            IsBusy = true;
            // The date is sent as a zero-padded yyyy-MM-dd string, and the same string is later
            // copied into the print record.
            var requestBody1 = new
            {
                Course = ApplicationData.Instance.SelectedCourse.ID,
                Date = SelectedtDate.ToString("yyyy-MM-dd")

            };
            POSDataAccess.GetDailyCourseSummaryData(requestBody1, (xx) =>
            {

                // Only an OK status is parsed. Any other status shows the shared error message and
                // leaves the previously loaded collections and print record unchanged.
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                    }));
                    // Each collection is replaced with a new instance rather than edited in place,
                    // so bindings pick up the change through the property-changed notifications.
                    var result = JsonConvert.DeserializeObject<DailyCourseSummaryResponseBody>(xx.Content);
                    this.DailyCoursePaymentBreakdownCollection = new ObservableCollection<DailyCourseSummary>(result.Record.PaymentSummary);
                    this.DailyCourseSummaryCollection = new ObservableCollection<DailyCourseSummary>(result.Record.Summary);
                    DailyCourseSummaryPrintData = result.Record;
                    // Overwriting Date makes the printout show the date that was queried, whatever
                    // the service returned in that field.
                    DailyCourseSummaryPrintData.Date = requestBody1.Date;
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                    }));
                    HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }

        private void DailyCourseSummaryPrintReceipt()
        {
            // Uses the record from the most recent successful load; the selected date may have
            // changed since then without a new search.
            PrintDailyCourseSummaryReceipt print = new PrintDailyCourseSummaryReceipt(DailyCourseSummaryPrintData);
            print.Print();
        }

        private void DailyCourseSummaryExportIntoExcel()
        {
            // Before any successful load both collections are null, so the export command silently
            // does nothing.
            if (DailyCourseSummaryCollection != null && DailyCoursePaymentBreakdownCollection != null)
            {
                // These projections decide which fields become worksheet columns and in what
                // order; the header row is taken from the DataTable column names.
                var details = DailyCourseSummaryCollection.Select(x => new
                {
                    Key = x.Key,
                    Value = x.Value
                }).ToList();
                var payment = DailyCoursePaymentBreakdownCollection.Select(x => new
                {
                    PaymentType = x.PaymentType,
                    SaleAmount = x.SaleAmount,
                    RefundAmount = x.RefundAmount,
                    TotalAmount = x.TotalAmount,
                }).ToList();

                var selectedDate = SelectedtDate.ToString("yyyy-MM-dd");
                var details1 = details.ConvertToDataTable();
                var payment1 = payment.ConvertToDataTable();

                // The boolean result of the export is discarded, so a failed export gives the user
                // no feedback here.
                WriteDataTableToExcel(details1, payment1, "Daily Course Summary", "DailyCourseSummary", "DailyCourseSummary", selectedDate);
            }
        }

        #endregion

        #region  Export into Excel

        /// <summary>
        /// Lays out a fixed header block, then the two tables one above the other. Row 1 holds the
        /// club name, row 2 the address, row 4 the generation time, row 5 the selected date, row 7
        /// the summary title, row 8 its column headers, and its data starts at row 9. Trace: with
        /// three summary rows, data fills rows 9–11 and row 12 stays blank. The payment title goes
        /// in row 13, its headers in row 14, and payment data from row 15.
        /// </summary>
        public static bool WriteDataTableToExcel(System.Data.DataTable dataTable, System.Data.DataTable paymentBreakDownDataTable, string worksheetName, string saveAsLocation, string ReporType, string date)
        {
            XL.Application excel = null;
            XL.Workbook wb = null;
            XL.Worksheet ws = null;
            XL.Range excelCells = null;
            try
            {
                excel = new XL.Application();
                excel.Visible = false;
                excel.DisplayAlerts = false;
                wb = excel.Workbooks.Add(Type.Missing);
                ws = (XL.Worksheet)wb.ActiveSheet;
                ws.Name = worksheetName;
                // Excel cell indexes are 1-based, so both the row counter and the column loops
                // start at 1.
                int row = 1;
                ws.Cells[row, 1].Font.Bold = true;
                ws.Cells[row, 1] = ApplicationData.Instance.SelectedCourse.Club.ClubName;
                row++;
                ws.Cells[row, 1] = ApplicationData.Instance.SelectedCourse.Club.Address;
                row++;
                row++;
                ws.Cells[row, 1] = "Report Generated At";
                // Shows the current local time on a 12-hour clock with an AM/PM marker.
                ws.Cells[row, 2] = Convert.ToDateTime(DateTime.Now).ToString("MM/dd/yyyy hh:mm tt");
                row++;
                ws.Cells[row, 1] = "Selected Date";
                // The yyyy-MM-dd string is parsed back and shown as MM/dd/yyyy; an empty or null
                // date leaves the cell empty.
                ws.Cells[row, 2] = !string.IsNullOrEmpty(date) ? Convert.ToDateTime(date).ToString("MM/dd/yyyy") : null;
                row++;
                row++;
                ws.Cells[row, 1].Font.Bold = true;
                ws.Cells[row, 1].Font.Size = 12;
                ws.Cells[row, 1] = "DAILY COURSE SUMMARY";
                row++;
                // The coloured header fill spans exactly as many columns as the summary table has.
                FormattingExcelCells(ws.Range[ws.Cells[row, 1], ws.Cells[row, dataTable.Columns.Count]], "#000099", Color.White, true);

                for (int i = 1; i <= dataTable.Columns.Count; i++)
                {
                    ws.Cells[row, i] = dataTable.Columns[i - 1].ColumnName;
                }
                row++;

                foreach (DataRow dataRow in dataTable.Rows)
                {
                    for (int i = 1; i <= dataTable.Columns.Count; i++)
                    {
                        // Values are written through ToString, so numeric amounts land in cells as
                        // text.
                        ws.Cells[row, i] = dataRow[i - 1].ToString();
                    }
                    row++;
                }

                row++;
                ws.Cells[row, 1].Font.Bold = true;
                ws.Cells[row, 1].Font.Size = 12;
                ws.Cells[row, 1] = "PAYMENT BREAKDOWN".ToString();
                row++;
                FormattingExcelCells(ws.Range[ws.Cells[row, 1], ws.Cells[row, paymentBreakDownDataTable.Columns.Count]], "#000099", Color.White, true);
                for (int i = 1; i <= paymentBreakDownDataTable.Columns.Count; i++)
                {
                    ws.Cells[row, i] = paymentBreakDownDataTable.Columns[i - 1].ColumnName;
                }
                row++;

                foreach (DataRow dataRow in paymentBreakDownDataTable.Rows)
                {
                    for (int i = 1; i <= paymentBreakDownDataTable.Columns.Count; i++)
                    {
                        ws.Cells[row, i] = dataRow[i - 1].ToString();
                    }
                    row++;
                }
                // The range runs from A1 to the current row, which is one past the last payment
                // row. Its width comes from the payment table only. With two summary columns and
                // four payment columns, autofit and borders cover four columns, including the
                // empty cells beside the summary rows.
                excelCells = (XL.Range)ws.Range[ws.Cells[1, 1], ws.Cells[row, paymentBreakDownDataTable.Columns.Count]];

                excelCells.EntireColumn.AutoFit();
                XL.Borders border = excelCells.Borders;
                border.LineStyle = XL.XlLineStyle.xlContinuous;
                border.Weight = 2d;

                var filePath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                // The file goes to the Downloads folder under the user profile. Its name is
                // "Course_" plus the current time to the second and a .xls extension, so exports
                // made in different seconds don't collide.
                var saveAsLocation1 = $"{filePath}\\Course_{DateTime.Now.ToString("ddMMyyhhmmss")}" + ".xls";
                wb.SaveAs(saveAsLocation1, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XL.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                // The hidden Excel instance is shown only after a successful save, letting the
                // user view the saved workbook.
                excel.Visible = true;
                return true;
            }
            catch (Exception)
            {
                // Any failure during building or saving quits Excel, if it was started, and
                // reports false without rethrowing.
                if (excel != null)
                {
                    excel.Quit();
                }
                return false;
            }
            finally
            {
                // Clears only the local references; on success the Excel application itself stays
                // open for the user.
                ws = null;
                wb = null;
            }
        }
        /// <summary>
        /// Converts the HTML hex colour, for example "#000099", to the OLE colour value that Excel
        /// expects for the fill. The font colour is converted directly. Bold is only ever switched
        /// on; passing false leaves existing boldness unchanged.
        /// </summary>
        public static void FormattingExcelCells(XL.Range range, string HTMLcolorCode, Color fontColor, bool IsFontbool)
        {
            range.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml(HTMLcolorCode));
            range.Font.Color = System.Drawing.ColorTranslator.ToOle(fontColor);
            if (IsFontbool == true)
            {
                range.Font.Bold = IsFontbool;
            }
        }
        #endregion
    }
}
