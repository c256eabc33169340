/*
 * Shows a terminal sales summary for a chosen location, terminal and date range, and can print it
 * or export it to Excel. Picking a location in SelectedLocation picks a terminal, and the
 * SelectedTerminal setter then starts a data load. That load goes OnLoadTerminalData, then
 * GetTerminalSummaryDataForDate, then PopulateRecords, which posts a request body carrying the
 * shared SelectedTerminals list. Server callbacks move their results onto the WPF dispatcher
 * before updating the summary lists. ViewLoaded must run first so that Locations is filled; the
 * date-range commands and the export read whatever selection and collections are current.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.PrintReceipt;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using Excel = Microsoft.Office.Interop.Excel;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// MEF exports this type with a NonShared policy, so each import gets its own instance with its
    /// own selection state; RegionManager and ServiceLocator are filled in by the container after
    /// the constructor runs.
    /// </summary>
    [Export(typeof(TerminalSummaryViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TerminalSummaryViewModel : ViewModelBase
    {
        #region Private Members
        private DateTime _fromDate;
        private DateTime _toDate;
        private bool _IsBusy;
        private bool _IsWeekView;
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        private TerminalLocation selectedLocation;
        private Terminal selectedTerminal;
        private int _terminalID;
        private List<Summary> _terminalSummaryCollection;
        private List<PaymentSummary> _paymentSummaryCollection;
        private ObservableCollection<TerminalLocation> locations;
        /// <summary>
        /// Terminal ids sent in every summary request. It is rebuilt by the SelectedLocation setter
        /// and by OnLoadTerminalData. MultipleTerminals and the request body hold references to
        /// this same list rather than copies.
        /// </summary>
        List<Data.DataModels.TerminalIdList> SelectedTerminals = new List<Data.DataModels.TerminalIdList>();
        #endregion
        #region Properties

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand DateViewCommand { get; set; }
        public ICommand PrintTerminalSummaryReceiptCommand { get; set; }
        public ICommand ExportTerminalReportIntoExcelCommand { get; set; }
        public ICommand SelectLocationCommand { get; set; }
        public ICommand LoadData { get; set; }

        /// <summary>
        /// Set in OnLoadTerminalData to the same list object as SelectedTerminals, so a later Clear
        /// or Add on that list shows up here as well.
        /// </summary>
        public List<Data.DataModels.TerminalIdList> MultipleTerminals { get; set; }
        public DateTime FromDate
        {
            get { return _fromDate; }
            set
            {
                _fromDate = value;
                RaisePropertyChanged(() => FromDate);
            }
        }

        public DateTime ToDate
        {
            get { return _toDate; }
            set
            {
                _toDate = value;
                RaisePropertyChanged(() => ToDate);
            }
        }

        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public bool IsWeekView
        {
            get { return _IsWeekView; }
            set
            {
                _IsWeekView = value;
                RaisePropertyChanged(() => IsWeekView);
            }
        }

        public TerminalLocation SelectedLocation
        {
            get
            {
                return selectedLocation;
            }
            // Selecting a location cascades. The branch chosen by Title changes the location's
            // Terminals list and then sets SelectedTerminal, whose setter either loads data or
            // clears both summary lists.
            set
            {
                selectedLocation = value;
                if (SelectedLocation != null)
                {
                    // The "All" location gets an empty terminal list, so FirstOrDefault returns
                    // null. SelectedTerminal is then set to null, which empties the summaries
                    // instead of loading anything.
                    if (SelectedLocation.Title == "All")
                    {
                        SelectedLocation.Terminals = new List<Terminal>();
                        SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault();
                    }
                    else if (SelectedLocation.Title == "Virtual")
                    {
                        // The "Virtual" location is given a single synthetic terminal titled
                        // "Virtual". Setting SelectedTerminal to it triggers a load, and
                        // PopulateRecords sends that load to the virtual-terminal endpoint because
                        // of this location's title.
                        SelectedTerminals = new List<Data.DataModels.TerminalIdList>();
                        SelectedLocation.Terminals = new List<Terminal>();
                        SelectedLocation.Terminals.Insert(0, new Terminal() { Title = "Virtual" });
                        SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault();
                        foreach (var itm in SelectedLocation.Terminals)
                        {
                            // These flags are set after the SelectedTerminal assignment above, so
                            // the load triggered by that assignment has already started by the
                            // time the terminal is marked selected.
                            itm.IsSelected = true;
                        }
                    }
                    else if (ApplicationData.Instance.CurrentTerminal != null)
                    {
                        // A terminal titled "All" is inserted at the front only when none with Id
                        // 0 exists. OnLoadTerminalData treats Id 0 as a request for every terminal
                        // in the location.
                        if (SelectedLocation.Terminals.Where(a => a.Id == 0).Count() <= 0)
                        {
                            SelectedLocation.Terminals.Insert(0, new Terminal() { Title = "All" });
                        }

                        // Setting the terminal to null first clears both summary lists. The
                        // assignment further down then causes one fresh load for the new location.
                        SelectedTerminal = null;
                        SelectedTerminals = new List<Data.DataModels.TerminalIdList>();
                        var terminal = SelectedLocation.Terminals.FirstOrDefault();
                        // Every terminal's Id goes into the request list, including any "All"
                        // entry inserted above. For example, terminals 7 and 9 plus the inserted
                        // entry give the ids [0, 7, 9].
                        foreach (var itm in SelectedLocation.Terminals)
                        {
                            SelectedTerminals.Add(new Data.DataModels.TerminalIdList() { TerminalId = Convert.ToInt32(itm.Id) });
                        }
                        // When the list has entries, terminal is its first item, usually the
                        // inserted "All" entry. Assigning it starts the load.
                        if (terminal != null)
                        {
                            SelectedTerminal = terminal;
                        }
                        else
                        {
                            if (SelectedLocation.Terminals.Count > 0)
                            {
                                SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault();
                            }
                            else
                            {
                                SelectedLocation.Terminals.Clear();
                                SelectedTerminal = null;
                            }
                        }
                    }
                    else
                    {
                        // Without a current terminal, the first listed terminal is selected
                        // directly, and no "All" entry is added and SelectedTerminals is not
                        // rebuilt.
                        SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault();
                    }
                }
                RaisePropertyChanged(() => SelectedLocation);
            }
        }
        public Terminal SelectedTerminal
        {
            get
            {
                return selectedTerminal;
            }
            set
            {
                // The change is raised before loading so the view shows the new terminal. A
                // non-null value reloads using the current FromDate and ToDate; null resets both
                // collections to empty lists rather than null.
                selectedTerminal = value;
                RaisePropertyChanged(() => SelectedTerminal);
                if (value != null)
                {
                    OnLoadTerminalData();
                }
                else
                {
                    TerminalSummaryCollection = new List<Summary>();
                    PaymentSummaryCollection = new List<PaymentSummary>();
                }
            }
        }


        public int TerminalID
        {
            get
            {
                return _terminalID;
            }

            set
            {
                _terminalID = value;
                RaisePropertyChanged(() => TerminalID);
            }
        }

        public List<Summary> TerminalSummaryCollection
        {
            get { return _terminalSummaryCollection; }
            set
            {
                _terminalSummaryCollection = value;
                RaisePropertyChanged(() => TerminalSummaryCollection);
            }
        }

        public List<PaymentSummary> PaymentSummaryCollection
        {
            get { return _paymentSummaryCollection; }
            set
            {
                _paymentSummaryCollection = value;
                RaisePropertyChanged(() => PaymentSummaryCollection);
            }
        }

        public ObservableCollection<TerminalLocation> Locations
        {
            get
            {
                return locations;
            }
            set
            {
                locations = value;
                RaisePropertyChanged(() => Locations);
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Both dates start at today's date with no time part. Each command is bound to a private
        /// handler. SelectLocationCommand takes an object parameter and its handler has no body.
        /// </summary>
        public TerminalSummaryViewModel()
        {
            FromDate = DateTime.Today.Date;
            ToDate = DateTime.Today.Date;
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            DateViewCommand = new DelegateCommand(GetTerminalSummaryDataForDate);
            WeekViewCommand = new DelegateCommand(GetTerminalSummaryDataForWeek);
            MonthViewCommand = new DelegateCommand(GetTerminalSummaryDataForMonth);
            YearViewCommand = new DelegateCommand(GetTerminalSummaryDataForYear);
            DayViewCommand = new DelegateCommand(GetTerminalSummaryDataForDay);
            PrintTerminalSummaryReceiptCommand = new DelegateCommand(PrintTerminalSummaryReportReceipt);
            SelectLocationCommand = new DelegateCommand<object>(OnSelectedLocation);
            LoadData = new DelegateCommand(OnLoadTerminalData);
            ExportTerminalReportIntoExcelCommand = new DelegateCommand(ExportTerminalReportIntoExcel);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Resets the range to today and starts the asynchronous location fetch. The summary loads
        /// later, once a location is chosen in the fetch callback.
        /// </summary>
        private void ViewLoaded()
        {
            IsWeekView = true;
            FromDate = DateTime.Today.Date;
            ToDate = DateTime.Today.Date;
            PopulateTerminals();
        }

        /// <summary>
        /// Rebuilds SelectedTerminals from the current terminal before querying. A terminal with a
        /// non-zero Id is queried alone. Id 0 means every terminal in SelectedLocation, and any Id
        /// 0 entries among them are marked selected.
        /// </summary>
        private void OnLoadTerminalData()
        {
            if (SelectedTerminal == null)
            {
                MessageBox.Show("Please Select Terminal", "Fenvoria"); return;
            }
            if (SelectedTerminal.Id != 0)
            {
                SelectedTerminals.Clear();
                SelectedTerminals.Add(new Data.DataModels.TerminalIdList() { TerminalId = Convert.ToInt32(SelectedTerminal.Id) });
            }
            if (SelectedTerminal.Id == 0)
            {
                SelectedTerminals.Clear();
                foreach (var itm in SelectedLocation.Terminals)
                {
                    if (itm.Id == 0)
                    {
                        itm.IsSelected = true;
                    }
                    SelectedTerminals.Add(new Data.DataModels.TerminalIdList() { TerminalId = Convert.ToInt32(itm.Id) });
                }
            }
            // The query always uses the date-range path with the current FromDate and ToDate,
            // whichever range command last set them.
            MultipleTerminals = SelectedTerminals;
            GetTerminalSummaryDataForDate();
        }

        private void OnSelectedLocation(object obj)
        {
        }

        private void PopulateTerminals()
        {
            // Fetches the club's locations. An Unauthorized reply logs the user out, an OK reply
            // fills Locations, and any other status leaves the view unchanged.
            POSDataAccess.GetLocationsByClub(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The response is read as TerminalResponseBody, and its
                    // Record.TerminalLocations becomes the new Locations collection, which
                    // replaces any previous one.
                    TerminalResponseBody terminalResponse = JsonConvert.DeserializeObject<TerminalResponseBody>(xx.Content);

                    Locations = new ObservableCollection<TerminalLocation>(terminalResponse.Record.TerminalLocations);
                    int length = Locations.Count;
                    // The default location is chosen on the UI dispatcher because setting
                    // SelectedLocation cascades into terminal selection, data loading and message
                    // boxes.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // With a non-zero SelectedTerminalId, the location whose Id equals the
                        // current terminal's TerminalLocationId is chosen; if none matches,
                        // SelectedLocation becomes null. Otherwise the first location is used.
                        if (ApplicationData.Instance.SelectedTerminalId != 0)
                        {
                            SelectedLocation = Locations.Where(x => x.Id == ApplicationData.Instance.CurrentTerminal?.TerminalLocationId).FirstOrDefault();
                        }
                        else
                        {
                            SelectedLocation = Locations.FirstOrDefault();
                        }
                    }), System.Array.Empty<object>());
                    // A synthetic "Virtual" location is inserted at the index recorded as the
                    // server's location count, which puts it after the server's locations.
                    Locations.Insert(length, new TerminalLocation() { Title = "Virtual" });
                }
            });

        }


        /// <summary>
        /// Shared by every date-range command. It needs both a location and a terminal, sets
        /// IsBusy, and then calls the virtual or regular summary endpoint depending on the location
        /// title.
        /// </summary>
        private void PopulateRecords(TerminalSummaryRequestBody TerminalSummaryRequestBody)
        {
            if (SelectedLocation == null || SelectedTerminal == null)
            {
                MessageBox.Show("Please Select Terminal", "Fenvoria"); return;
            }
            IsBusy = true;
            // Virtual summaries are requested with the club id added to the body; the regular path
            // sends the body as built by the caller.
            if (SelectedLocation.Title == "Virtual")
            {
                TerminalSummaryRequestBody.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                POSDataAccess.GetVirtualTerminalSummaryData(TerminalSummaryRequestBody, (xx) => {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The reply is handled on the UI thread: IsBusy is cleared, the response
                        // is deserialized, and both collections are replaced with new lists copied
                        // from Record.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;

                            TerminalSummaryResponseBody Viewmodel = JsonConvert.DeserializeObject<TerminalSummaryResponseBody>(xx.Content);
                            // A reply with a null Record shows the terminal prompt and leaves the
                            // previous summary data in place.
                            if (Viewmodel.Record == null)
                            {
                                MessageBox.Show("Please Select Terminal", "Fenvoria");
                                return;
                            }
                            TerminalSummaryCollection = new List<Summary>(Viewmodel.Record.Summary);
                            PaymentSummaryCollection = new List<PaymentSummary>(Viewmodel.Record.PaymentSummary);
                        }));
                    }
                    else
                    {
                        // Statuses other than OK and Unauthorized only show a generic error.
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
            else
            {
                // Same handling as the virtual branch, but it calls the per-terminal summary
                // endpoint.
                POSDataAccess.GetTerminalSummaryData(TerminalSummaryRequestBody, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;

                            TerminalSummaryResponseBody Viewmodel = JsonConvert.DeserializeObject<TerminalSummaryResponseBody>(xx.Content);
                            if (Viewmodel.Record == null)
                            {
                                MessageBox.Show("Please Select Terminal", "Fenvoria");
                                return;
                            }
                            TerminalSummaryCollection = new List<Summary>(Viewmodel.Record.Summary);
                            PaymentSummaryCollection = new List<PaymentSummary>(Viewmodel.Record.PaymentSummary);
                        }));
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                });
            }

        }

        /// <summary>
        /// Validates the user-chosen range and then requests it. For example, FromDate 5 March and
        /// ToDate 3 March is rejected, while equal dates request a single day.
        /// </summary>
        private void GetTerminalSummaryDataForDate()
        {
            if (FromDate.Date > ToDate.Date)
            {
                MessageBox.Show("Start Date should be less or equal than End date", "Fenvoria"); return;
            }
            if (SelectedTerminal==null)
            {
                MessageBox.Show("Please Select Terminal", "Fenvoria"); return;
            }
            // Dates are sent as yyyy-MM-dd strings with the time dropped, and the request carries
            // the SelectedTerminals list itself.
            var summaryRequestBody = new TerminalSummaryRequestBody() { CourseId = ApplicationData.Instance.SelectedCourse.ID, TerminalIdList = SelectedTerminals, FromDate = FromDate.ToString("yyyy-MM-dd"), ToDate = ToDate.ToString("yyyy-MM-dd") }; ;

            PopulateRecords(summaryRequestBody);
        }

        /// <summary>
        /// Sets a seven-day inclusive range ending today. For example, if today is the 10th, the
        /// range runs from the 4th to the 10th. The bound date properties are updated so the view
        /// shows the range that was requested.
        /// </summary>
        private void GetTerminalSummaryDataForWeek()
        {
            FromDate = DateTime.Today.AddDays(-6);
            ToDate = DateTime.Today;
            var summaryRequestBody = new TerminalSummaryRequestBody() { CourseId = Convert.ToInt32(ApplicationData.Instance.SelectedCourse.ID), TerminalIdList = SelectedTerminals, FromDate = DateTime.Today.AddDays(-6).ToString("yyyy-MM-dd"), ToDate = DateTime.Today.ToString("yyyy-MM-dd") };
            PopulateRecords(summaryRequestBody);

        }

        /// <summary>
        /// Thirty-day inclusive range: today minus 29 days through today.
        /// </summary>
        private void GetTerminalSummaryDataForMonth()
        {
            FromDate = DateTime.Today.AddDays(-29);
            ToDate = DateTime.Today;
            var summaryRequestBody = new TerminalSummaryRequestBody() { CourseId = Convert.ToInt32(ApplicationData.Instance.SelectedCourse.ID), TerminalIdList = SelectedTerminals, FromDate = DateTime.Today.AddDays(-29).ToString("yyyy-MM-dd"), ToDate = DateTime.Today.ToString("yyyy-MM-dd") };


            PopulateRecords(summaryRequestBody);

        }

        /// <summary>
        /// 365-day inclusive range: today minus 364 days through today. This is not aligned to the
        /// calendar year.
        /// </summary>
        private void GetTerminalSummaryDataForYear()
        {
            FromDate = DateTime.Today.AddDays(-364);

            ToDate = DateTime.Today;
            var summaryRequestBody = new TerminalSummaryRequestBody() { CourseId = Convert.ToInt32(ApplicationData.Instance.SelectedCourse.ID), TerminalIdList = SelectedTerminals, FromDate = DateTime.Today.AddDays(-364).ToString("yyyy-MM-dd"), ToDate = DateTime.Today.ToString("yyyy-MM-dd") };


            PopulateRecords(summaryRequestBody);

        }

        /// <summary>
        /// A single-day range for today. Like the other range commands it skips the date-order
        /// check, because the range it builds is always ordered.
        /// </summary>
        private void GetTerminalSummaryDataForDay()
        {
            FromDate = DateTime.Today.Date;
            ToDate = DateTime.Today.Date;
            var summaryRequestBody = new TerminalSummaryRequestBody() { CourseId = Convert.ToInt32(ApplicationData.Instance.SelectedCourse.ID), TerminalIdList = SelectedTerminals, FromDate = DateTime.Today.ToString("yyyy-MM-dd"), ToDate = DateTime.Today.ToString("yyyy-MM-dd") };


            PopulateRecords(summaryRequestBody);
        }

        /// <summary>
        /// The location title is dereferenced here, so printing requires a selected location.
        /// </summary>
        private void PrintTerminalSummaryReportReceipt()
        {
            // The terminal title may be null here. The third argument to the receipt is passed as
            // null, and both dates are formatted as yyyy-MM-dd.
            var selectedLocation = SelectedLocation.Title;
            var selectedTerminal = SelectedTerminal?.Title;
            new PrintTerminalSummaryReceipt(TerminalSummaryCollection, PaymentSummaryCollection, null, selectedLocation, selectedTerminal, FromDate.ToString("yyyy-MM-dd"), ToDate.ToString("yyyy-MM-dd"));
        }
        #endregion


        #region Export Report
        /// <summary>
        /// Projects both summary lists into row objects, turning empty strings into null, converts
        /// each to a DataTable, and writes them into a new workbook. Only TerminalSummaryCollection
        /// is checked for null before both lists are read.
        /// </summary>
        private void ExportTerminalReportIntoExcel()
        {
            if (TerminalSummaryCollection == null)
            {
                MessageBox.Show("No data to Export", "Fenvoria"); return;
            }

            var exportTerminalSummaryData = TerminalSummaryCollection.Select(x => new
            {
                Key = !string.IsNullOrEmpty(x.Key) ? x.Key : null,
                Value = !string.IsNullOrEmpty(x.Value) ? x.Value : null
            }).ToList();

            var exportPaymentSummary = PaymentSummaryCollection.Select(x => new
            {
                PaymentType = !string.IsNullOrEmpty(x.PaymentType) ? x.PaymentType : null,
                SaleAmount = !string.IsNullOrEmpty(x.SaleAmount) ? x.SaleAmount : null,
                RefundAmount = !string.IsNullOrEmpty(x.RefundAmount) ? x.RefundAmount : null,
                TotalAmount = !string.IsNullOrEmpty(x.TotalAmount) ? x.TotalAmount : null

            }).ToList();


            // Missing or empty titles become null, and the sheet then leaves the matching value
            // cell blank.
            string selectedLocation = SelectedLocation != null && !string.IsNullOrEmpty(SelectedLocation.Title) ? SelectedLocation.Title : null;
            string selectedTerminal = SelectedTerminal != null && !string.IsNullOrEmpty(SelectedTerminal.Title) ? SelectedTerminal.Title : null;

            var terminalData = exportTerminalSummaryData.ConvertToDataTable();
            var paymentData = exportPaymentSummary.ConvertToDataTable();

            // The dates are passed as culture-dependent DateTime.ToString() text, which
            // WriteDataTableToExcel parses back with Convert.ToDateTime before reformatting them
            // as MM/dd/yyyy.
            if (!WriteDataTableToExcel(terminalData, paymentData, "Terminal Summary", "TerminalSummary", "TERMINALSUMMARY", FromDate.ToString(), ToDate.ToString(), selectedLocation, selectedTerminal))
            {
                MessageBox.Show("Unable to export the report", "Fenvoria");
            }
        }

        /// <summary>
        /// Builds one sheet top to bottom with a running row counter: a header block, then the
        /// terminal summary table, then the payment summary table. The file is saved under the
        /// user's Downloads folder. Any exception quits the Excel instance and returns false;
        /// saveAsLocation and ReporType are not read.
        /// </summary>
        public static bool WriteDataTableToExcel(System.Data.DataTable TerminalSummaryData, System.Data.DataTable exportPaymentSummary, string worksheetName, string saveAsLocation, string ReporType, string fromDate, string toDate, string selectedLocation, string selectedTerminal)
        {
            Excel.Application excel = null;
            Excel.Workbook wbWorkBook;
            Excel.Worksheet wsWorkSheet;
            try
            {
                // Creates a COM object from a fixed CLSID and casts it to Excel.Application. If
                // the cast yields null, the next line throws, which sends control to the catch
                // block.
                excel = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046"))) as Excel.Application;
                excel.Visible = false;
                excel.DisplayAlerts = false;
                wbWorkBook = excel.Workbooks.Add();
                wsWorkSheet = (Excel.Worksheet)wbWorkBook.ActiveSheet;
                wsWorkSheet.Name = worksheetName;

                // Header layout: club name in row 1, address in row 2, generation time in row 3,
                // location in row 5, terminal in row 6, the title in row 8, and From and To in
                // rows 9 and 10. The terminal table header lands in row 12.
                int row = 1;
                wsWorkSheet.Cells[row, 1].Font.Bold = true;
                wsWorkSheet.Cells[row, 1] = ApplicationData.Instance.SelectedCourse.Club.ClubName;
                row++;
                wsWorkSheet.Cells[row, 1] = ApplicationData.Instance.SelectedCourse.Club.Address;
                row++;
                wsWorkSheet.Cells[row, 1] = "Report Generated At";
                // The timestamp uses a 12-hour clock with an AM/PM marker, for example 03/07/2024
                // 02:05 PM.
                wsWorkSheet.Cells[row, 2] = Convert.ToDateTime(DateTime.Now).ToString("MM/dd/yyyy hh:mm tt");
                row++;
                row++;

                wsWorkSheet.Cells[row, 1] = "selected Location";
                wsWorkSheet.Cells[row, 2] = !string.IsNullOrEmpty(selectedLocation) ? selectedLocation : null;
                row++;
                wsWorkSheet.Cells[row, 1] = "selected Terminal";
                wsWorkSheet.Cells[row, 2] = !string.IsNullOrEmpty(selectedTerminal) ? selectedTerminal : null;


                row++;
                row++;
                wsWorkSheet.Cells[row, 1].Font.Bold = true;
                wsWorkSheet.Cells[row, 1].Font.Size = 15;
                wsWorkSheet.Cells[row, 1] = worksheetName;

                row++;
                wsWorkSheet.Cells[row, 1] = "From Date";
                // An empty date string leaves the cell blank; otherwise the text is parsed and
                // rewritten as month/day/year.
                wsWorkSheet.Cells[row, 2] = string.IsNullOrEmpty(fromDate) ? null : Convert.ToDateTime(fromDate).ToString("MM/dd/yyyy");

                row++;
                wsWorkSheet.Cells[row, 1] = "To Date";
                wsWorkSheet.Cells[row, 2] = string.IsNullOrEmpty(toDate) ? null : Convert.ToDateTime(toDate).ToString("MM/dd/yyyy");

                row++;
                row++;

                // Only the header cells of the table are colored, and the colored width matches
                // that table's column count.
                FormattingExcelCells(wsWorkSheet.Range[wsWorkSheet.Cells[row, 1], wsWorkSheet.Cells[row, TerminalSummaryData.Columns.Count]], "#000099", System.Drawing.Color.White, true);
                for (int i = 1; i <= TerminalSummaryData.Columns.Count; i++)
                {
                    wsWorkSheet.Cells[row, i] = TerminalSummaryData.Columns[i - 1].ColumnName;
                }
                row++;
                // Every value is written as text through ToString. With 3 summary rows, the data
                // fills rows 13 to 15, and row is left at 16.
                foreach (System.Data.DataRow dr in TerminalSummaryData.Rows)
                {
                    for (int j = 1; j <= TerminalSummaryData.Columns.Count; j++)
                    {
                        wsWorkSheet.Cells[row, j] = dr[j - 1].ToString();
                    }
                    row++;
                }
                // One blank row separates the tables. Continuing that example, "PAYMENT SUMMARY"
                // goes in row 17, its column header in row 18, and payment rows start at row 19.
                row++;
                wsWorkSheet.Cells[row, 1] = "PAYMENT SUMMARY".ToString();
                wsWorkSheet.Cells[row, 1].Font.Bold = true;
                wsWorkSheet.Cells[row, 1].Font.Size = 12;
                row++;
                FormattingExcelCells(wsWorkSheet.Range[wsWorkSheet.Cells[row, 1], wsWorkSheet.Cells[row, exportPaymentSummary.Columns.Count]], "#000099", System.Drawing.Color.White, true);
                for (int i = 1; i <= exportPaymentSummary.Columns.Count; i++)
                {
                    wsWorkSheet.Cells[row, i] = exportPaymentSummary.Columns[i - 1].ColumnName;
                }

                row++;
                foreach (System.Data.DataRow dr in exportPaymentSummary.Rows)
                {
                    for (int j = 1; j <= exportPaymentSummary.Columns.Count; j++)
                    {
                        wsWorkSheet.Cells[row, j] = dr[j - 1].ToString();
                    }
                    row++;
                }


                // The border and autofit block runs from A1 to the row after the last payment row,
                // and it is as wide as the payment table's column count.
                Excel.Range Range = wsWorkSheet.Range[wsWorkSheet.Cells[1, 1], wsWorkSheet.Cells[row, exportPaymentSummary.Columns.Count]];
                Range.EntireColumn.AutoFit();
                var border = Range.Borders;
                border.LineStyle = Excel.XlLineStyle.xlContinuous;
                border.Weight = 2d;


                // The file name is the Downloads path plus Terminal_ and the current time as
                // ddMMyyhhmmss with a 12-hour hour. For example, 14:05:09 on 7 March 2024 gives
                // Terminal_070324020509.xls.
                string documentFolderLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");

                documentFolderLocation = documentFolderLocation + @"\Terminal_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".xls";

                // Saves with the .xls name built above, passing Type.Missing for the optional
                // arguments that are not set.
                wbWorkBook.SaveAs(documentFolderLocation, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                // On success Excel is made visible and left running so the user can see the saved
                // workbook.
                excel.Visible = true;
                return true;
            }
            catch (Exception)
            {
                // The null check covers a failure during COM creation, when there is no Excel
                // instance to quit.
                if (excel != null)
                {
                    excel.Quit();
                }
                return false;
            }
            finally
            {
                // Only the local references are cleared here; the Excel application reference is
                // left unchanged.
                wsWorkSheet = null;
                wbWorkBook = null;
            }
        }

        /// <summary>
        /// Fills the range's background and sets its font color. IsFontbool can only turn bold on;
        /// passing false leaves the existing weight alone.
        /// </summary>
        public static void FormattingExcelCells(Excel.Range range, string HTMLcolorCode, System.Drawing.Color fontColor, bool IsFontbool)
        {
            // The HTML color string is parsed to a System.Drawing.Color and then turned into the
            // OLE color integer that Excel's Color properties take; for example, "#000099" gives a
            // dark blue.
            range.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml(HTMLcolorCode));
            range.Font.Color = System.Drawing.ColorTranslator.ToOle(fontColor);
            if (IsFontbool)
                range.Font.Bold = IsFontbool;
        }
        #endregion

    }
}
