/*
 * Drives a terminal variance report screen: it loads a club's terminal locations, turns the chosen
 * location and terminal into filter IDs, fetches report rows for a date range through
 * POSDataAccess and can save the same report as a PDF in the user's Downloads folder. There are
 * two ways in. The parameterless constructor wires ViewLoadedCommand, whose handler sets both
 * dates to today and loads locations; the location load then selects the "All" entry and runs the
 * first search. The four-argument constructor instead fetches a day-end closing report at once and
 * reloads locations only after that report arrives. Server replies come back in callbacks, where
 * Unauthorized logs the user out and only OK changes the report rows.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using RestSharp;
using System.Windows.Input;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels.Settings;
using System.ComponentModel.Composition;
using System.Linq;
using POSApp.Config;
using System.Collections.Generic;
using POSApp.Common;
using System.Net;
using System.Windows;
using Newtonsoft.Json;
using System.Windows.Controls;
using POSApp.Data.Repository;
using System.Net.NetworkInformation;
using System.Net.Mail;
using Newtonsoft.Json.Linq;
using System.IO;
using Microsoft.Web.WebView2.Wpf;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Exported through MEF under its own concrete type, so importers ask for this class rather
    /// than an interface.
    /// </summary>
    [Export(typeof(TerminalVarianceReportViewModel))]
    public class TerminalVarianceReportViewModel : ViewModelBase
    {
        #region properties

        bool isBusy;
        DateTime _startDate;
        DateTime _endDate;
        /// <summary>
        /// Last dates sent to the report service, formatted as yyyy-MM-dd by the search and
        /// populate methods.
        /// </summary>
        string fromDate;
        string toDate;
        /// <summary>
        /// Starts true so the download button is usable before ViewLoaded runs.
        /// </summary>
        private bool isDownloadEnabled = true;

        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }

        }
        public ICommand ViewLoadedCommand { get; set; }

        public ICommand SearchTermainalVarianceCommand { get; set; }

        public ICommand DownloadTermainalVarianceCommand { get; set; }

        public ICommand ClearSearchTermainalVarianceCommand { get; set; }
        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                RaisePropertyChanged("StartDate");
            }
        }
        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                RaisePropertyChanged("EndDate");
            }
        }
        ObservableCollection<TerminalVarianceReport> terminalVarianceReports;
        public ObservableCollection<TerminalVarianceReport> TerminalVarianceReports
        {
            get
            {
                return terminalVarianceReports;
            }
            set
            {
                terminalVarianceReports = value;
                RaisePropertyChanged("TerminalVarianceReports");
            }
        }
        private ObservableCollection<TerminalLocation> locations;
        public ObservableCollection<TerminalLocation> Locations
        {
            get { return locations; }
            set
            {
                locations = value;
                RaisePropertyChanged("Locations");
            }
        }
        private TerminalLocation selectedLocation;
        /// <summary>
        /// Setting a location also rebuilds its terminal choices and picks the first one, so the
        /// terminal drop-down always begins on an "All" entry.
        /// </summary>
        public TerminalLocation SelectedLocation
        {
            get
            {
                return selectedLocation;
            }

            set
            {
                selectedLocation = value;
                if (SelectedLocation != null)
                {
                    // The synthetic "All" location carries no real terminals, so its list is
                    // replaced with a single "All" terminal.
                    if (SelectedLocation.Title == "All")
                    {
                        SelectedLocation.Terminals = new List<Terminal>();
                        SelectedLocation.Terminals.Add(new Terminal { Title = "All" }); SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault();
                    }
                    else
                    {
                        // The "All" terminal is inserted into the location's own Terminals list,
                        // so this check stops a second copy being added each time the same
                        // location is selected again.
                        if (!SelectedLocation.Terminals.Any(x=>x.Title =="All"))
                        {
                            SelectedLocation.Terminals.Insert(0, new Terminal { Title = "All" });
                        }
                        SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault();
                    }

                }
                RaisePropertyChanged("SelectedLocation");
            }
        }
        private int? varianceLocationId;
        public int? VarianceLocationId
        {
            get
            {
                return varianceLocationId;
            }
            set
            {
                varianceLocationId = value;
                RaisePropertyChanged("VarianceLocationId");
            }
        }
        private int? varianceTerminalId;
        /// <summary>
        /// Holds 0 for "all terminals", otherwise the chosen terminal's Id; it stays null until a
        /// search, populate or download first maps the selection.
        /// </summary>
        public int? VarianceTerminalId
        {
            get { return varianceTerminalId; }
            set
            {
                varianceTerminalId = value;
                RaisePropertyChanged("VarianceTerminalId");
            }
        }
        public bool IsDownloadEnabled
        {
            get { return isDownloadEnabled; }
            set
            {
                isDownloadEnabled = value;
                RaisePropertyChanged("IsDownloadEnabled");
            }
        }

        private Terminal selectedTerminal;
        public Terminal SelectedTerminal
        {
            get
            {
                return selectedTerminal;
            }

            set
            {
                selectedTerminal = value;
                RaisePropertyChanged("SelectedTerminal");
            }
        }
        #endregion
        /// <summary>
        /// Filled in by MEF composition after construction, not by either constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public Microsoft.Practices.ServiceLocation.IServiceLocator ServiceLocator { get; set; }
        public TerminalVarianceReportViewModel()
        {
            // Gives SelectedTerminal a non-null value before any location has been chosen and the
            // location setter replaces it.
            SelectedTerminal = new Terminal();
            InitCommand();
        }
        /// <summary>
        /// These four fields are set only by the day-end constructor and keep its arguments.
        /// </summary>
        long clubId;
        string startdate;
        string enddate;
        int? terminalId;
        /// <summary>
        /// Opens the view for one day-end closing. Only the command properties for search, clear
        /// and download are created here; ViewLoadedCommand stays null, so the today-dates load in
        /// ViewLoaded does not run through that command.
        /// </summary>
        public TerminalVarianceReportViewModel(long clubId, string startdate, string enddate, int? terminalId)
        {
            this.clubId = clubId;
            this.startdate  = startdate;
            this.enddate = enddate;
            this.terminalId = terminalId;
            SearchTermainalVarianceCommand = new DelegateCommand(OnSearchTermainalVariance);
            ClearSearchTermainalVarianceCommand = new DelegateCommand(OnClearSearchTermainalVariance);
            DownloadTermainalVarianceCommand = new DelegateCommand(OnDownloadTermainalVariance);
            // Convert.ToInt32 on a null terminalId gives 0; for example, null becomes 0 and is
            // then passed on as an int? value of 0.
            LoadReportThroughDayEndClosing(clubId, startdate, enddate, Convert.ToInt32(terminalId));
        }
        void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SearchTermainalVarianceCommand = new DelegateCommand(OnSearchTermainalVariance);
            ClearSearchTermainalVarianceCommand = new DelegateCommand(OnClearSearchTermainalVariance);
            DownloadTermainalVarianceCommand = new DelegateCommand(OnDownloadTermainalVariance);
        }

        /// <summary>
        /// Resets both dates to today, so a one-day range, and reloads locations; the location
        /// callback then starts PopulateRecords, so the rows are refetched as well.
        /// </summary>
        private void ViewLoaded()
        {
            EndDate = DateTime.Today;
            StartDate = DateTime.Today;
            IsDownloadEnabled = true;
            PopulateTerminals();
        }
        /// <summary>
        /// On OK the rows, the location list and the date pickers are all filled from this one
        /// day-end request, so the screen shows the same range the closing covered.
        /// </summary>
        private void LoadReportThroughDayEndClosing(long clubId,string startdate,string enddate,int? terminalId)
        {
            IsBusy = true;
            // The terminal filter is the day-end closing's own terminal.
            POSDataAccess.GetTerminalVarianceReportDayEnding(clubId, startdate, enddate, Convert.ToInt32(terminalId), (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The reply is deserialized and the bound properties are set on the UI
                    // dispatcher, because the callback may run off the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        TerminalVarianceReportResponseBody record = JsonConvert.DeserializeObject<TerminalVarianceReportResponseBody>(xx.Content);
                        if (record.Record.Report != null)
                        {
                            TerminalVarianceReports = new ObservableCollection<TerminalVarianceReport>(record.Record.Report);
                            // Reloading locations resets the selection to the "All" entry, so the
                            // filter controls match the unfiltered state rather than the day-end
                            // terminal.
                            PopulateTerminalsForDayEndClosing();
                            // Convert.ToDateTime parses the given strings with the current
                            // culture; a "2024-03-01" style value is read as a date at midnight.
                            StartDate = Convert.ToDateTime(startdate);
                            EndDate =  Convert.ToDateTime(enddate);
                        }
                        else
                        {
                            TerminalVarianceReports = new ObservableCollection<TerminalVarianceReport>();
                        }
                        IsBusy = false;
                    }));
                }
                // Runs for every status other than Unauthorized, including OK, so IsBusy can turn
                // false before the queued dispatcher work has set the rows.
                IsBusy = false;
            });
        }
        public void OnSearchTermainalVariance()
        {
            // Equal dates pass this check, so a search with both pickers on the same day asks for
            // that single day.
            if (StartDate > EndDate)
            {
                MessageBox.Show("Start date should be samller than End date");
                return;
            }
            try
            {
                IsBusy = true;
                fromDate = StartDate.ToString("yyyy-MM-dd");
                toDate = EndDate.ToString("yyyy-MM-dd");
               
                // A null SelectedCourse or Club here throws, and the catch block below shows the
                // message and clears IsBusy.
                var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                // Maps the selection to service IDs, where 0 means no filter. "All" location gives
                // 0 and 0; location 7 with the "All" terminal gives 7 and 0; location 7 with
                // terminal 12 gives 7 and 12. With no location selected, the IDs keep whatever the
                // previous call left in them.
                if (SelectedLocation != null && SelectedLocation.Title == "All")
                {
                    VarianceLocationId = 0;
                    VarianceTerminalId = 0;
        
                }
                else if (SelectedLocation != null && SelectedLocation.Title != "All")
                {
                    VarianceLocationId = SelectedLocation.Id;
                    if (SelectedTerminal.Title == "All")
                    {
                        VarianceTerminalId = 0;
                    }
                    else
                    {
                        VarianceTerminalId = SelectedTerminal.Id;
                    }

                }

                POSDataAccess.GetTerminalVarianceReport(clubId, fromDate, toDate, VarianceLocationId, VarianceTerminalId, (xx) =>
                {
                    #region Response
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Unlike the day-end load, this search deserializes and replaces
                        // TerminalVarianceReports directly inside the callback instead of queuing
                        // the work on the dispatcher.
                        TerminalVarianceReportResponseBody record = JsonConvert.DeserializeObject<TerminalVarianceReportResponseBody>(xx.Content);
                        // A reply with no report list clears the grid with an empty collection
                        // instead of leaving the previous rows on screen.
                        if (record.Record.Report != null)
                        {
                            TerminalVarianceReports = new ObservableCollection<TerminalVarianceReport>(record.Record.Report);
                        }
                        else
                        {
                            TerminalVarianceReports = new ObservableCollection<TerminalVarianceReport>();
                        }
                        IsBusy = false;
                    }
                    #endregion
                    IsBusy = false;
                });
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.Message);
                IsBusy = false;
            }
        }
        /// <summary>
        /// Clearing means the same as first load: today's dates, a fresh location list with "All"
        /// selected, and a new search.
        /// </summary>
        public void OnClearSearchTermainalVariance()
        {
            ViewLoaded();
        }
        public void OnDownloadTermainalVariance()
        {
            string pathDownload;
            string url;

            try
            {
                // Turned off while the request is prepared so a second click cannot start a
                // parallel download; it is turned back on right after the download has been
                // started.
                IsDownloadEnabled = false;
                if (SelectedLocation != null && SelectedLocation.Title == "All")
                {
                    VarianceLocationId = 0;
                    VarianceTerminalId = 0;
                }
                else if (SelectedLocation != null && SelectedLocation.Title != "All")
                {
                    VarianceLocationId = SelectedLocation.Id;
                    if (SelectedTerminal.Title == "All")
                    {
                        VarianceTerminalId = 0;
                    }
                    else
                    {
                        VarianceTerminalId = SelectedTerminal.Id;
                    }
                }
                // The PDF always goes to the Downloads folder under the user profile, whatever the
                // browser or system download setting is.
                var pathUser = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                pathDownload = System.IO.Path.Combine(pathUser, "Downloads");
                    // The name uses day, month, two-digit year, then a 12-hour clock hour, minutes
                    // and seconds; for example 15:04:05 becomes 030405. Two downloads in the same
                    // second share one name.
                    pathDownload = pathDownload+ "\\TerminalVarianceReport_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".pdf";
                // The query string is built by hand from the same dates and IDs the search uses; a
                // null ID prints as an empty value.
                url = RestConfig.EndPoint + RestConfig.TerminalDayEndClosingExportReport + "?clubId=" + ApplicationData.Instance.SelectedCourse.Club.ClubId.ToString() + "&startDate=" + StartDate.ToString("yyyy-MM-dd") + "&endDate=" + EndDate.ToString("yyyy-MM-dd") + "&terminalLocationId=" + VarianceLocationId.ToString() + "&TerminalId=" + VarianceTerminalId.ToString();
                
                IsBusy = true;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // WebClient is used instead of POSDataAccess so the file streams straight
                        // to disk, so the key, user token and version headers are added here by
                        // hand.
                        WebClient websi = new WebClient
                        {
                            Headers =
                        {
                            { RestConfig.ApiKey,
                            RestConfig.ApiKeyValue },
                            { RestConfig.APIUserTokenKey,RestConfig.APIUserTokenValue },
                            { RestConfig.POSVersionKey,RestConfig.POSVersionValue }
                        }
                        };
                        // On a successful completion the file is opened with whatever program the
                        // system has set for PDFs.
                        websi.DownloadFileCompleted += (sender, e) =>
                        {
                            // IsBusy set at the start of the download stays on until this handler
                            // runs, whether the download worked or failed.
                            IsBusy = false;
                            if (e.Error == null && !e.Cancelled)
                            {
                                AlertManager.ShowAlert("download complete", null, 2000);
                                System.Diagnostics.Process.Start(pathDownload);
                            }
                            else
                            {
                                MessageBox.Show("Something went wrong");
                            }
                        };
                        // DownloadFileAsync returns at once, so the line after it re-enables the
                        // button while the file is still being written.
                        websi.DownloadFileAsync(new Uri(url), pathDownload);
                    IsDownloadEnabled = true;
                }));
            }
            catch (Exception exc)      
            {
                System.Windows.Forms.MessageBox.Show(exc.Message);
                IsDownloadEnabled = true;
            }
        }
        /// <summary>
        /// Does the same ID mapping and fetch as the search, but without the date-order check, and
        /// it is called from the location load instead of by a command.
        /// </summary>
        private void PopulateRecords()
        {
            try
            {
                IsBusy = true;
                fromDate = StartDate.ToString("yyyy-MM-dd");
                toDate = EndDate.ToString("yyyy-MM-dd");
                var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

                if (SelectedLocation != null && SelectedLocation.Title == "All")
                {
                    VarianceLocationId = 0;
                    VarianceTerminalId = 0;
                }
                else if (SelectedLocation != null && SelectedLocation.Title != "All")
                {
                    VarianceLocationId = SelectedLocation.Id;
                    if (SelectedTerminal.Title == "All")
                    {
                        VarianceTerminalId = 0;
                    }
                    else
                    {
                        VarianceTerminalId = SelectedTerminal.Id;
                    }
                }


                POSDataAccess.GetTerminalVarianceReport(clubId, fromDate, toDate, VarianceLocationId, VarianceTerminalId, (xx) =>
                {
                    // On Unauthorized the user is logged out and IsBusy is left as it was.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        TerminalVarianceReportResponseBody record = JsonConvert.DeserializeObject<TerminalVarianceReportResponseBody>(xx.Content);
                        if (record.Record.Report != null)
                        {
                            TerminalVarianceReports = new ObservableCollection<TerminalVarianceReport>(record.Record.Report);
                        }
                        else
                        {
                            TerminalVarianceReports = new ObservableCollection<TerminalVarianceReport>();
                        }
                        // IsBusy is cleared only for an OK reply; other statuses leave it set.
                        IsBusy = false;
                    }
                });
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.Message);
            }
        }
        /// <summary>
        /// Gets the club's locations, puts a synthetic "All" location first and then chains into
        /// PopulateRecords, so the first rows shown are for every location and terminal.
        /// </summary>
        public void PopulateTerminals()
        {
            try
            {
                POSDataAccess.GetLocationsByClub(ApplicationData.Instance.SelectedCourse.Club.ClubId, (c) =>
                {
                    if (c.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (c.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            TerminalResponseBody record = JsonConvert.DeserializeObject<TerminalResponseBody>(c.Content);
                            Locations = new ObservableCollection<TerminalLocation>(record.Record.TerminalLocations);
                            // The "All" entry is added on the client, so it has no Id and is
                            // recognised only by its Title elsewhere in this class.
                            Locations.Insert(0, new TerminalLocation { Title = "All" });
                            // With a terminal set on this device, choosing the terminal and
                            // loading rows is queued as a second dispatcher step, so it runs after
                            // the work that the location setter's property changes caused.
                            if (ApplicationData.Instance.SelectedTerminalId != 0)
                            {
                                // Since "All" was inserted at index 0, FirstOrDefault returns that
                                // entry here whenever this line runs.
                                SelectedLocation = Locations.FirstOrDefault();
                                if (SelectedLocation != null)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        // For the "All" location this is the single "All" terminal
                                        // the location setter just created.
                                        SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault();
                                        PopulateRecords();
                                    }));
                                }
                                else
                                {
                                    IsDownloadEnabled = false;
                                }
                            }
                            else
                            {
                                // Here the location setter has already chosen the first terminal,
                                // so records load straight away without a second dispatcher step.
                                SelectedLocation = Locations.FirstOrDefault();
                                PopulateRecords();
                            }
                        }));
                    }
                });
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Same location load as PopulateTerminals but without the follow-up fetch, so the rows
        /// already set by the day-end request stay on screen.
        /// </summary>
        public void PopulateTerminalsForDayEndClosing()
        {
            try
            {
                POSDataAccess.GetLocationsByClub(ApplicationData.Instance.SelectedCourse.Club.ClubId, (c) =>
                {
                    if (c.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (c.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            TerminalResponseBody record = JsonConvert.DeserializeObject<TerminalResponseBody>(c.Content);
                            Locations = new ObservableCollection<TerminalLocation>(record.Record.TerminalLocations);
                            Locations.Insert(0, new TerminalLocation { Title = "All" });
                            // Always selects the synthetic "All" location, not the terminal passed
                            // to the day-end constructor.
                            SelectedLocation = Locations.FirstOrDefault();
                            if (SelectedLocation != null)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // Queued after the setter's own choice of terminal and sets
                                    // the same first entry again, the "All" terminal for the "All"
                                    // location.
                                    SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault();
                                }));
                            }
                        }));
                    }
                });
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.Message);
            }
        }
    }
}
