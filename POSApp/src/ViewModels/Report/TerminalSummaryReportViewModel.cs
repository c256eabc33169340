/*
 * Loads the terminal locations for the current club and requests a per-terminal summary report for
 * a chosen date range, exposing both to a WPF view. When the view loads, PopulateTerminals fills
 * Locations and then, on the UI thread, sets SelectedLocation. That setter picks a
 * SelectedTerminal, and a non-null terminal starts OnLoadTerminalData, which runs the date-range
 * request through PopulateRecords into TerminalSummaryCollection. The day, week, month and year
 * commands overwrite FromDate and ToDate with fixed windows ending today and send their own
 * requests. IsBusy is shared by every request and is set and cleared only inside PopulateRecords.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// NonShared gives each import its own instance, so selection and date state are not shared
    /// between views; the imported services are set by property injection after the constructor has
    /// run.
    /// </summary>
    [Export(typeof(TerminalSummaryReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TerminalSummaryReportViewModel : ViewModelBase
    {
        #region Services
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        #endregion
        #region Properties
        #region BackingFields
        /// <summary>
        /// Dates are kept as strings: the range commands write them as "yyyy-MM-dd", and the date
        /// command parses them back with Convert.ToDateTime.
        /// </summary>
        private string _fromDate;
        private string _toDate;
        private bool _IsWeekView;
        private bool _IsBusy;
        private TerminalLocation selectedLocation;
        private Terminal selectedTerminal;
        /// <summary>
        /// Copied from SelectedTerminal.Id only in OnLoadTerminalData, and 0 when no terminal is
        /// selected; the date request reads this value, not SelectedTerminal.
        /// </summary>
        private int _terminalID;


        private List<POSApp.Data.DataModels.Summary> _terminalSummaryCollection;
        private ObservableCollection<TerminalLocation> locations;


        #endregion
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand DateViewCommand { get; set; }

        public ICommand SelectLocationCommand { get; set; }

        public ICommand LoadData { get; set; }
        #region public
        public string FromDate { get { return _fromDate; } set { _fromDate = value; RaisePropertyChanged("FromDate"); } }
        public string ToDate { get { return _toDate; } set { _toDate = value; RaisePropertyChanged("ToDate"); } }
        public bool IsWeekView { get { return _IsWeekView; } set { _IsWeekView = value; RaisePropertyChanged("IsWeekView"); } }
        public bool IsBusy { get { return _IsBusy; } set { _IsBusy = value; RaisePropertyChanged("IsBusy"); } }
        /// <summary>
        /// Every branch for a non-null location ends by assigning SelectedTerminal, so changing the
        /// location either starts a report request or clears the report; a null location leaves the
        /// current terminal and report as they are.
        /// </summary>
        public TerminalLocation SelectedLocation { 
            get { return selectedLocation; } 
            set 
            { 
                selectedLocation = value;
                if (SelectedLocation != null)
                {
                    // The "All" location gets an empty terminal list, so FirstOrDefault yields
                    // null and the report is cleared instead of being requested.
                    if(SelectedLocation.Title=="All")
                    {
                        SelectedLocation.Terminals = new List<Terminal>();
                        SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault();
                    }
                     else if (ApplicationData.Instance.CurrentTerminal!=null)
                    {
                        // Prefers the terminal this application is running on, but only if it
                        // belongs to the chosen location; otherwise the location's first terminal
                        // is used.
                        var current = SelectedLocation.Terminals.FirstOrDefault(p => p.Id == ApplicationData.Instance.CurrentTerminal.Id);
                        if (current != null)
                        {
                            SelectedTerminal = current;
                        }
                        else if(SelectedLocation.Terminals.Count>0)
                        {
                            SelectedTerminal =SelectedLocation.Terminals. FirstOrDefault();
                        }
                        else
                        {
                            // The list is already empty in this branch; assigning null empties the
                            // report.
                            SelectedLocation.Terminals.Clear();
                            SelectedTerminal = null;
                        }
                    }
                     else
                    {
                        SelectedTerminal =SelectedLocation.Terminals. FirstOrDefault();
                    }
                }
                // Raised after SelectedTerminal has been assigned, so the terminal's request has
                // already started when the location change is announced.
                RaisePropertyChanged("SelectedLocation");
            } 
        }
        /// <summary>
        /// A non-null value starts a date-range request, while null sets an empty list rather than
        /// null, so bound views show no rows.
        /// </summary>
        public Terminal SelectedTerminal
        {
            get { return selectedTerminal; }
            set
            {
                selectedTerminal = value;
                RaisePropertyChanged("SelectedTerminal");
                if (value != null)
                {
                    OnLoadTerminalData();
                }
                else
                {
                    TerminalSummaryCollection = new List<POSApp.Data.DataModels.Summary>();
                }
                
            }
        }
        public int TerminalID { get { return _terminalID; } set { _terminalID = value; RaisePropertyChanged("TerminalID"); } }

        public List<POSApp.Data.DataModels.Summary> TerminalSummaryCollection
        {
            get { return _terminalSummaryCollection; }
            set
            {
                _terminalSummaryCollection = value;
                RaisePropertyChanged("TerminalSummaryCollection");
            }
        }
        public ObservableCollection<TerminalLocation> Locations
        {
            get { return locations; }
            set
            {
                locations = value;
                RaisePropertyChanged("Locations");
            }
        }

       
        #endregion

        /// <summary>
        /// DateViewCommand and LoadData both end in the date-range request, but LoadData first
        /// refreshes TerminalID from SelectedTerminal.
        /// </summary>
        public TerminalSummaryReportViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            DateViewCommand = new DelegateCommand(GetTerminalSummaryDataForDate);
            WeekViewCommand = new DelegateCommand(GetTerminalSummaryDataForWeek);
            MonthViewCommand = new DelegateCommand(GetTerminalSummaryDataForMonth);
            YearViewCommand= new DelegateCommand(GetTerminalSummaryDataForYear);
            DayViewCommand= new DelegateCommand(GetTerminalSummaryDataForDay);
            SelectLocationCommand = new DelegateCommand<object>(OnSelectedLocation);
            LoadData= new DelegateCommand(OnLoadTerminalData);

        }

       

        #endregion
        private void ViewLoaded()
        {
            PopulateTerminals();
        }
        /// <summary>
        /// TerminalID must be refreshed before the request is built, because
        /// GetTerminalSummaryDataForDate sends TerminalID and not SelectedTerminal.Id.
        /// </summary>
        private void OnLoadTerminalData()
        {
            TerminalID = SelectedTerminal != null ? SelectedTerminal.Id : 0;

            GetTerminalSummaryDataForDate();
        }

        private void OnSelectedLocation(object obj)
        {
            
        }

        /// <summary>
        /// Locations is assigned inside the response callback, while the default selection is
        /// marshalled to the dispatcher because its setter cascades into a request and into bound
        /// properties. Statuses other than 401 and 200 are ignored, so the location list simply
        /// stays empty.
        /// </summary>
        private void PopulateTerminals()
        {
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            var dataPoint = new POSGenericDataPoint<long>(clubId);
            POSDataAccess.GetLocationsByClub(ApplicationData.Instance.SelectedCourse.Club.ClubId, new Action<IRestResponse>(xx =>
            {
                // A 401 logs the user out and stops, with no selection made.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var model = JsonConvert.DeserializeObject<TerminalResponseBody>(xx.Content);
                    
                    Locations = new ObservableCollection<TerminalLocation>(model.Record.TerminalLocations);
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        if (ApplicationData.Instance.SelectedTerminalId != 0)
                        {
                            // With a stored terminal id, the location holding the current terminal
                            // is chosen; if none matches, SelectedLocation becomes null and no
                            // terminal or report is selected.
                            SelectedLocation = Locations.Where(x => x.Id == ApplicationData.Instance.CurrentTerminal.TerminalLocationId).FirstOrDefault();
                        }
                        else
                        {
                            // Without a stored terminal id, the first location is used, which is
                            // null when the list is empty.
                            SelectedLocation = Locations.FirstOrDefault();
                        }
                    }));

                }
            }));

        }

        /// <summary>
        /// IsBusy is set here and cleared once the response has been handled, whatever its status.
        /// </summary>
        private void PopulateRecords(TerminalSummaryRequestBody TerminalSummaryRequestBody )
        {
            IsBusy = true;
            POSDataAccess.GetTerminalSummaryData(TerminalSummaryRequestBody, new Action<IRestResponse>(xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    IsBusy = false;
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Deserialization and the collection update run on the dispatcher; IsBusy is
                    // cleared there, and not before the switch, so the busy state lasts until the
                    // rows are set.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        IsBusy = false;
                        var model = JsonConvert.DeserializeObject<TerminalSummaryResponseBody>(xx.Content);
                        // A response with no Record is treated like a missing terminal and shows
                        // the same prompt, leaving the previous rows in place.
                        if (model.Record==null)
                        {
                            MessageBox.Show("Please Select Terminal", "Fenvoria");
                            return;
                        }
                        // A new list is built so that the setter raises a change notification for
                        // the view.
                        TerminalSummaryCollection = new List<POSApp.Data.DataModels.Summary>(model.Record.Summary);
                    }));
                }
                else
                {
                    // Any status other than 401 or 200 clears the busy flag and shows a generic
                    // error, leaving the previous rows in place.
                    IsBusy = false;
                    MessageBox.Show("Something went wrong");
                }
            }));
        }

        private void GetTerminalSummaryDataForDate()
        {
            // The range is checked before the terminal, so a start on day 10 with an end on day 1
            // is rejected even when no terminal is chosen; equal dates pass.
            if (Convert.ToDateTime(FromDate) > Convert.ToDateTime(ToDate))
            {
                MessageBox.Show("Start Date should be less or equal than End date", "Fenvoria");
                return;
            }
            // Unlike the fixed-window commands, the custom range refuses to send a request without
            // a terminal.
            if(SelectedTerminal==null)
            {
                MessageBox.Show("Please Select Terminal", "Fenvoria");
                return;
            }
            var reportRequestBody = new TerminalSummaryRequestBody
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                TerminalId = TerminalID,
                FromDate = FromDate,
                ToDate = ToDate
            };
            PopulateRecords(reportRequestBody);
        }

        private void GetTerminalSummaryDataForWeek()
        {
            // FromDate and ToDate are updated so the view shows the window, and the request
            // recomputes the same strings; AddDays(-6) plus today gives a 7-day inclusive range.
            FromDate = DateTime.Today.AddDays(-6).ToString("yyyy-MM-dd");
            ToDate = DateTime.Today.ToString("yyyy-MM-dd");
            var terminalSummaryRequestBody = new TerminalSummaryRequestBody
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                TerminalId=SelectedTerminal==null? 0: TerminalID,
                FromDate =DateTime.Today.AddDays(-6).ToString("yyyy-MM-dd"),
                ToDate = DateTime.Today.ToString("yyyy-MM-dd"),
                
            };
            
            PopulateRecords(terminalSummaryRequestBody);
        }

        private void GetTerminalSummaryDataForMonth()
        {
            // AddDays(-29) with today included gives a 30-day window.
            FromDate = DateTime.Today.AddDays(-29).ToString("yyyy-MM-dd");
            ToDate = DateTime.Today.ToString("yyyy-MM-dd");
            var terminalSummaryRequestBody = new TerminalSummaryRequestBody
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                TerminalId = SelectedTerminal == null ? 0 : TerminalID,
                FromDate = DateTime.Today.AddDays(-29).ToString("yyyy-MM-dd"),
                ToDate = DateTime.Today.ToString("yyyy-MM-dd"),

            };

            PopulateRecords(terminalSummaryRequestBody);
        }

        private void GetTerminalSummaryDataForYear()
        {
            // AddDays(-364) with today included gives a 365-day window.
            FromDate = DateTime.Today.AddDays(-364).ToString("yyyy-MM-dd");
            ToDate = DateTime.Today.ToString("yyyy-MM-dd");
            var terminalSummaryRequestBody = new TerminalSummaryRequestBody
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                TerminalId = SelectedTerminal == null ? 0 : TerminalID,
                FromDate = DateTime.Today.AddDays(-364).ToString("yyyy-MM-dd"),
                ToDate = DateTime.Today.ToString("yyyy-MM-dd"),

            };

            PopulateRecords(terminalSummaryRequestBody);
        }

        private void GetTerminalSummaryDataForDay()
        {
            // Both bounds are today, so the request covers a single day.
            FromDate =  DateTime.Today.ToString("yyyy-MM-dd");
            ToDate =  DateTime.Today.ToString("yyyy-MM-dd");
            var terminalSummaryRequestBody = new TerminalSummaryRequestBody
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                TerminalId = SelectedTerminal == null ? 0 : TerminalID,
                FromDate = DateTime.Today.ToString("yyyy-MM-dd"),
                ToDate = DateTime.Today.ToString("yyyy-MM-dd"),

            };

            PopulateRecords(terminalSummaryRequestBody);
        }
    }
    }
