/*
 * Backs a drawer-action report screen. It loads the club's terminal locations and course users to
 * fill the filter lists, then fetches drawer-action records page by page from POSDataAccess and
 * appends them to DrawerActionList for the grid. The day, week, month and year commands, search,
 * and next-page each build an anonymous request from the current dates, selections, PageSize and
 * CurrentPage, and hand it to PopulateRecords. PopulateRecords' callback updates Page and
 * TotalPages, and their setters drive the pager buttons. Excel export reuses the same service call
 * with PageSize cleared and writes the rows to a workbook instead of the grid.
 */
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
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
using System.Windows.Input;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// MEF creates a new instance for each import because of the NonShared policy, so filter
    /// selections and loaded rows are never shared between two report views.
    /// </summary>
    [Export(typeof(DrawerReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DrawerReportViewModel : ViewModelBase
    {

        public int currentpage = 0;
        

        private bool _shouldScrollToTop = false;
        private bool _IsWeekSelected = false;

        private TerminalLocation selectedLocation;
       
        public static DateTime? fromDate = null;
        public static DateTime? toDate = null;

        private Terminal selectedTerminal;
        private ObservableCollection<TerminalLocation> locations;
        private ObservableCollection<CourseUser> employeeList;
        private CourseUser _selectedEmployee;
        private bool _IsBusy;
        private bool isSearchMode;
        private ObservableCollection<DrawerActionList> drawerActionList;
         private Visibility previousButtonVisibility;
         private Visibility nextButtonVisibility;
         private int _totalPages;
         private int _currentPage=1;

        /// <summary>
        /// The chosen location decides which terminals can be picked. Its setter always leaves
        /// SelectedTerminal on the first entry of that location's Terminals list.
        /// </summary>
        public TerminalLocation SelectedLocation
        {
            get => selectedLocation; set
            {
                selectedLocation = value;
                if (SelectedLocation != null)
                {
                    // "All Locations" is the placeholder that PopulateTerminals inserts with only
                    // a Title, and "Virtual" is matched by title as well. For both, the Terminals
                    // list is replaced with a new list holding a single "All Terminals" entry, so
                    // earlier entries are discarded on every selection.
                    if (SelectedLocation.Title == "All Locations" || SelectedLocation.Title=="Virtual")
                    {
                        SelectedLocation.Terminals = new List<Terminal>();
                        SelectedLocation.Terminals.Insert(0, new Terminal()
                        {
                            Title = "All Terminals",
                        });
                        SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault();
                    }
                    else if (ApplicationData.Instance.CurrentTerminal != null)
                    {
                        // The same location object can be selected many times. A placeholder is
                        // inserted only while no terminal with Id 0 is present, which keeps
                        // repeated selections from adding another "All Terminals" row.
                        if (SelectedLocation.Terminals.Where(a => a.Id == 0).Count() <= 0)
                        {
                            SelectedLocation.Terminals.Insert(0, new Terminal()
                            {
                                Title = "All Terminals",
                            });
                        }
                        SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault();
                    }
                    else
                    {
                        // With no current terminal, the location's own first terminal is selected
                        // and no placeholder is added.
                        SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault();
                    }
                }
                // The notification is raised after SelectedTerminal has already been changed, so a
                // binding that reacts to the new location sees the updated terminal.
                RaisePropertyChanged(nameof(SelectedLocation));
            }
        }
        public Terminal SelectedTerminal
        {
            get => selectedTerminal; set
            {
                selectedTerminal = value;
                RaisePropertyChanged(nameof(SelectedTerminal));
            }
        }
        public ObservableCollection<TerminalLocation> Locations
        {
            get => locations;
            set
            {
                locations = value;
                RaisePropertyChanged(nameof(Locations));
            }
        }
        public ObservableCollection<CourseUser> EmployeeList
        {
            get => employeeList;
            set
            {
                employeeList = value;
                RaisePropertyChanged(nameof(EmployeeList));
            }
        }

        public CourseUser SelectedEmployee
        {
            get => _selectedEmployee;
            set
            {
                _selectedEmployee = value;
                RaisePropertyChanged(nameof(SelectedEmployee));
            }
        }
        public bool IsBusy
        {
            get => _IsBusy;
            set
            {
                _IsBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        public DateTime? FromDate
        {
            get => GetPropertyValue<DateTime?>();
            set => SetPropertyValue(value);
        }

        public DateTime? ToDate
        {
            get => GetPropertyValue<DateTime?>();
            set => SetPropertyValue(value);
        }

        public long? EmployeeID { get; set; }

        public long? TerminalLocationId { get; set; }

        public long? TerminalId { get; set; }

        public string VirtualTermial { get; set; }
        public int? pagesize = 50;
        private int page = 1;
        public int? PageSize { get; set; }

        public int Page
        {
            get => page;
            set { page = value; RaisePropertyChanged(nameof(Page)); }
        }

        public ObservableCollection<DrawerActionList> DrawerActionList
        {
            get => drawerActionList;
            set
            {
                drawerActionList = value;
                RaisePropertyChanged(nameof(DrawerActionList));
            }
        }

       

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SearchCommand { get; set; }

        public ICommand ClearSearchCommand { get; set; }
        public ICommand ExportExcelCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }

        

        public Visibility PreviousButtonVisibility
        {
            get { return previousButtonVisibility; }
            set { previousButtonVisibility = value; RaisePropertyChanged(nameof(PreviousButtonVisibility)); }
        }

        public Visibility NextButtonVisibility
        {
            get { return nextButtonVisibility; }
            set { nextButtonVisibility = value; RaisePropertyChanged(nameof(NextButtonVisibility)); }
        }
        /// <summary>
        /// The total page count comes from each successful page response. Setting it re-evaluates
        /// both pager buttons against CurrentPage.
        /// </summary>
        public int TotalPages
        {
            get => _totalPages;
            set
            {
                _totalPages = value;

                // Next is hidden once CurrentPage reaches or passes the total. For example, with
                // CurrentPage 3 and TotalPages 3, Next collapses. With CurrentPage 1 and
                // TotalPages 3, Next stays visible and Previous collapses.
                if (CurrentPage == TotalPages || CurrentPage > TotalPages)
                    NextButtonVisibility = Visibility.Collapsed;
                else
                    NextButtonVisibility = Visibility.Visible;

                // Previous is also hidden when CurrentPage is beyond TotalPages. This covers a
                // total of 0 pages, where CurrentPage 1 would otherwise leave Previous visible.
                if (CurrentPage == 1 || CurrentPage > TotalPages)
                    PreviousButtonVisibility = Visibility.Collapsed;
                else
                    PreviousButtonVisibility = Visibility.Visible;
                RaisePropertyChanged(nameof(TotalPages));
            }
        }
        /// <summary>
        /// Setting the current page refreshes the pager buttons. Unlike the TotalPages setter, it
        /// compares only for equality.
        /// </summary>
        public int CurrentPage
        {
            get => _currentPage;
            set
            {
                _currentPage = value;
                // Before any response arrives TotalPages is 0, so CurrentPage 1 makes Next visible
                // here. The TotalPages setter corrects this once a page comes back.
                if (CurrentPage == TotalPages)
                    NextButtonVisibility = Visibility.Collapsed;
                else
                    NextButtonVisibility = Visibility.Visible;

                if (CurrentPage == 1)
                    PreviousButtonVisibility = Visibility.Collapsed;
                else
                    PreviousButtonVisibility = Visibility.Visible;

                RaisePropertyChanged(nameof(CurrentPage));
            }
        }

        public bool ShouldScrollToTop
        {
            get { return _shouldScrollToTop; }
            set
            {
                _shouldScrollToTop = value;
                RaisePropertyChanged(nameof(ShouldScrollToTop));
            }
        }

       
        public bool IsWeekSelected
        {
            get => _IsWeekSelected;
            set
            {
                _IsWeekSelected = value;
                RaisePropertyChanged(nameof(IsWeekSelected));
            }
        }
        /// <summary>
        /// The constructor starts both lookup requests before wiring the commands. Both lookups
        /// read ApplicationData.Instance.SelectedCourse.Club, so a course with a club must already
        /// be selected when the view model is created.
        /// </summary>
        [ImportingConstructor]
        public DrawerReportViewModel()
        {
            PopulateTerminals();
            LoadEmployeeList();
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SearchCommand = new DelegateCommand(OnSearch);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            ExportExcelCommand = new DelegateCommand(OnExportExcel);
            DayViewCommand = new DelegateCommand(OnDayView);
            WeekViewCommand = new DelegateCommand(OnWeekView);
            MonthViewCommand = new DelegateCommand(OnMonthView);
            YearViewCommand = new DelegateCommand(OnYearView);
            // Week is the default quick range, which matches the fetch that ViewLoaded performs.
            IsWeekSelected = true;
        }

        /// <summary>
        /// This runs when the view loads. It resets paging to page 1 with 50 rows per page and then
        /// loads the last seven days.
        /// </summary>
        private void ViewLoaded()
        {
            // Pagination Configuration
            CurrentPage = 1;
            PageSize = 50;

            IsWeekSelected = true;
            // At this point TotalPages is still 0 or left over from before, so both buttons
            // usually collapse until the first response sets the real total.
            SetControlVisibility();
            // The location and employee lookups may not have returned yet. In that case this first
            // request carries null terminal and location ids, and EmployeeID 0.
            OnWeekView();
        }

        /// <summary>
        /// Fills Locations from the club's terminal locations and puts an "All Locations" entry
        /// first. The selection of that entry is dispatched to the UI thread, where the
        /// SelectedLocation setter builds its "All Terminals" list.
        /// </summary>
        private void PopulateTerminals()
        {

            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            POSDataAccess.GetLocationsByClub(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                // An unauthorized response logs the user out and leaves Locations untouched. Any
                // status other than OK or Unauthorized is ignored here, so Locations stays as it
                // was.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var records = JsonConvert.DeserializeObject<TerminalResponseBody>(xx.Content);

                    Locations = new ObservableCollection<TerminalLocation>(records.Record.TerminalLocations);
                    Locations.Insert(0, new TerminalLocation()
                    {
                        Title = "All Locations",

                    });
                    int count = Locations.Count;
                    // SelectedLocation is assigned on the dispatcher, so its setter and the
                    // resulting terminal and property notifications run on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        SelectedLocation = Locations.FirstOrDefault();
                    }));
                }
            });
        }
        /// <summary>
        /// Loads the club's course users into EmployeeList and puts an "All Employees" entry first.
        /// The lambda is async so that each dispatcher call can be awaited before the callback
        /// returns.
        /// </summary>
        public void LoadEmployeeList()
        {

            DataAccess.GetCourseUsers((ApplicationData.Instance.SelectedCourse.Club.ClubId),async x =>
            {
                CourseUsersResponse courseUsersResponse = null;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                // A NotFound response leaves the response null. Because NotFound is not OK, the
                // else branch below still calls HandleUnprocessableResponseErrorMessage, and then
                // the null check shows the alert as well.
                if (x.StatusCode == HttpStatusCode.NotFound)
                {
                    courseUsersResponse = null;
                }
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    courseUsersResponse = JsonConvert.DeserializeObject<CourseUsersResponse>(x.Content);
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage();
                }

                // A null response means the status was not OK. Only the alert is shown, and
                // EmployeeList keeps its previous value.
                if (courseUsersResponse == null)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert("Failed to Save Course Details. Try again later.");
                    }));

                    return;
                }

                // A Status of 0 in an OK body is treated as a server-side failure, and its Message
                // is shown to the user.
                if (courseUsersResponse.Status == 0)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert("Error: " + courseUsersResponse.Message);
                    }));
                    return;
                }

                // EmployeeList is rebuilt on the UI thread because it is a bound collection.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    EmployeeList = new ObservableCollection<CourseUser>(courseUsersResponse.Record);
                    // The placeholder uses ID 0 and UserId "0". Requests convert the selected ID
                    // with Convert.ToInt64, so choosing "All Employees" sends EmployeeID 0.
                    CourseUser AllEmpUser = new CourseUser();
                    AllEmpUser.ID = 0;
                    AllEmpUser.UserId = "0";
                    AllEmpUser.FirstName = "All Employees";
                    EmployeeList.Insert(0, AllEmpUser);
                    SelectedEmployee = EmployeeList.FirstOrDefault();
                }));
            });
        }

        /// <summary>
        /// Builds a request with only the club, date range, PageSize and Page. Unlike the other
        /// request builders, it sends no terminal, location or employee filter, and it uses Page
        /// rather than CurrentPage.
        /// </summary>
        public void GetData()
        {
            
            // Convert.ToDateTime turns a null date into DateTime.MinValue. A missing FromDate
            // therefore never fails this check, while a missing ToDate with any FromDate set does
            // fail it and shows the message.
            if (Convert.ToDateTime(FromDate) > Convert.ToDateTime(ToDate))
            {
                HandleResponseMessage("Start Date should be less than End Date");
                return;
            }

            var requestBody = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                StartDate = (FromDate != null) ? ((DateTime)FromDate).ToString("yyyy-MM-dd") : string.Empty,
                EndDate = (ToDate != null) ? ((DateTime)ToDate).ToString("yyyy-MM-dd") : string.Empty,
                PageSize,
                Page
            };

            PopulateRecords(requestBody);
        }


        /// <summary>
        /// Starts a new filtered search. CurrentPage is reset to 1 first, so PopulateRecords clears
        /// the rows already in the grid before adding the new results.
        /// </summary>
        private void OnSearch()
        {

            ShouldScrollToTop = true;
            CurrentPage = 1;
            
            // The date check happens after the page reset. If it fails, CurrentPage is already 1
            // but the grid keeps its old rows.
            if (Convert.ToDateTime(FromDate) > Convert.ToDateTime(ToDate))
            {
                HandleResponseMessage("Start Date should be less than End Date");
                return;
            }
            isSearchMode = true;
            // SelectedTerminal, SelectedLocation and SelectedEmployee may still be null before the
            // lookups finish, so missing selections are sent as null.
            var requestBody1 = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                StartDate = (FromDate != null) ? ((DateTime)FromDate).ToString("yyyy-MM-dd") : string.Empty,
                EndDate = (ToDate != null) ? ((DateTime)ToDate).ToString("yyyy-MM-dd") : string.Empty,
                TerminalId = SelectedTerminal?.Id,
                TerminalLocationId = SelectedLocation?.Id,
                EmployeeID = Convert.ToInt64(SelectedEmployee?.ID),

                PageSize,
                Page = CurrentPage,

            };
            // Calling the Data To Fetch in Grid
            PopulateRecords(requestBody1);
        }
        /// <summary>
        /// Sends a request and appends the returned rows to DrawerActionList. It clears the list
        /// only when CurrentPage is 1, so later pages accumulate under earlier ones instead of
        /// replacing them.
        /// </summary>
        public void PopulateRecords(object requestBody1)
        {

            // IsBusy is set before the call and cleared as soon as any response arrives, whatever
            // its status.
            IsBusy = true;
            // Clear the DrawerActionList collection if data is to be loaded for the first time
            if (CurrentPage == 1 && DrawerActionList != null)
            {
                DrawerActionList.Clear();
                ShouldScrollToTop = true;
            }

            // The response is handled in a callback, and the request body passes through
            // unchanged. Every builder in this class puts Page or CurrentPage into it, and that
            // value decides which page comes back.
            POSDataAccess.GetDrawerActionData(requestBody1, xx =>
            {
                IsBusy = false;

                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    try
                    {
                        // Deserializing and changing the bound collection both happen inside the
                        // dispatched action, so DrawerActionList is only modified on the UI
                        // thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            {
                                var records = JsonConvert.DeserializeObject<DrawerActionResponseBody>(xx.Content);

                                // Rows are applied only when the body reports Status 1. A
                                // different status leaves the grid and the paging values
                                // unchanged, and no message is shown.
                                if (records.Status == 1)
                                {
                                    if (records.Record != null)
                                    {
                                        if (DrawerActionList == null)
                                        {
                                            // The collection is created on the first successful
                                            // response. Before that, DrawerActionList is null,
                                            // which is why the clearing step checks for null.
                                            DrawerActionList = new ObservableCollection<DrawerActionList>();
                                        }
                                        DrawerActionList.AddRange(records.Record);

                                        //Pagination Configuration
                                        Page = records.Page;
                                        // The total comes from the server on every page. The
                                        // TotalPages setter then hides Next when CurrentPage has
                                        // reached this value.
                                        TotalPages = records.TotalPages;

                                    }
                                    IsBusy = false;
                                }


                            }
                        }));
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage();
                }
            });
        }
        /// <summary>
        /// Resets the filters to their "All" entries and reloads the last seven days from page 1.
        /// Location and employee are dereferenced directly, so this needs both lookups to have
        /// completed.
        /// </summary>
        private void OnClearSearch()
        {
            SelectedLocation = Locations.FirstOrDefault();
            SelectedEmployee = EmployeeList.FirstOrDefault();
            CurrentPage = 1;
            OnWeekView();
        }


        /// <summary>
        /// Loads the next page for infinite-scroll style paging. For example, with CurrentPage 1
        /// and TotalPages 3, CurrentPage becomes 2 and page 2 is appended, and both pager buttons
        /// become visible. On the last page CurrentPage stays the same and that page number is
        /// requested again.
        /// </summary>
        public void GetNextPageData()
        {
           
            PageSize = 50;
            if (TotalPages>CurrentPage)
            {
                CurrentPage = CurrentPage + 1;
            }
            // A null SelectedEmployee goes through Convert.ToInt64 on a null value and becomes 0,
            // the same value as "All Employees".
            var requestBody1 = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                StartDate = FromDate.HasValue ? FromDate.Value.ToString("yyyy-MM-dd") : string.Empty,
                EndDate =  ToDate.HasValue ? ToDate.Value.ToString("yyyy-MM-dd") : string.Empty,
                TerminalId = SelectedTerminal?.Id,
                TerminalLocationId = SelectedLocation?.Id,
                EmployeeID = Convert.ToInt64(SelectedEmployee?.ID),
                PageSize,
                Page = CurrentPage,

            };
            PopulateRecords(requestBody1);

        }

        /// <summary>
        /// Exports rows matching the current filters to Excel. PageSize is cleared so the request
        /// carries a null page size instead of 50. GenerateReportWithData sets it back to 50 once
        /// the workbook has been written.
        /// </summary>
        public void OnExportExcel()
        {
           PageSize = null;
           
            var requestBody1 = new
            {

                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                StartDate = FromDate != null ? ((DateTime)FromDate).ToString("yyyy-MM-dd") : string.Empty,
                EndDate = ToDate != null ? ((DateTime)ToDate).ToString("yyyy-MM-dd") : string.Empty,
                TerminalId = SelectedTerminal?.Id,
                TerminalLocationId = SelectedLocation?.Id,
                EmployeeID = Convert.ToInt64(SelectedEmployee?.ID),
                PageSize,
                Page = CurrentPage,

            };

            // The export goes through its own callback and a local collection, so the rows shown
            // in the grid are not touched.
            EmployeeDrawerExcelExportAll(requestBody1);
        }

        /// <summary>
        /// Quick range for today only: FromDate and ToDate are the same day, and the results start
        /// again from page 1.
        /// </summary>
        private void OnDayView()
        {
           FromDate= DateTime.Today;

            ToDate= DateTime.Today;
            CurrentPage = 1;
            PageSize = 50;
            var requestBody1 = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                StartDate = FromDate != null ? ((DateTime)FromDate).ToString("yyyy-MM-dd") : string.Empty,
                EndDate = ToDate != null ? ((DateTime)ToDate).ToString("yyyy-MM-dd") : string.Empty,
                TerminalId = SelectedTerminal?.Id,
                TerminalLocationId = SelectedLocation?.Id,
                EmployeeID = Convert.ToInt64(SelectedEmployee?.ID),
                PageSize,
                Page = CurrentPage,

            };
            PopulateRecords(requestBody1);
        }


        /// <summary>
        /// Quick range for the last seven days, counting today, because the start is six days back.
        /// CurrentPage 1 makes PopulateRecords replace the grid contents.
        /// </summary>
        private void OnWeekView()
        {
            IsWeekSelected = true;
           FromDate= DateTime.Today.AddDays(-6);
            ToDate= DateTime.Today;
            CurrentPage = 1;
            PageSize = 50;

            if (Convert.ToDateTime(FromDate) > Convert.ToDateTime(ToDate))
            {
                HandleResponseMessage("Start Date should be less than End Date");
                return;
            }
            var requestBody1 = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                StartDate = FromDate != null ? ((DateTime)FromDate).ToString("yyyy-MM-dd") : string.Empty,
                EndDate = ToDate != null ? ((DateTime)ToDate).ToString("yyyy-MM-dd") : string.Empty,
                TerminalId = SelectedTerminal?.Id,
                TerminalLocationId = SelectedLocation?.Id,
                EmployeeID = Convert.ToInt64(SelectedEmployee?.ID),
                PageSize,
                Page = CurrentPage,

            };
            PopulateRecords(requestBody1);
        }


        /// <summary>
        /// Quick range for the last thirty days, counting today, because the start is 29 days back.
        /// </summary>
        private void OnMonthView()
        {
            FromDate= DateTime.Today.AddDays(-29);
            ToDate= DateTime.Today;
            CurrentPage = 1;
            PageSize = 50;
            var requestBody1 = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                StartDate = FromDate != null ? ((DateTime)FromDate).ToString("yyyy-MM-dd") : string.Empty,
                EndDate = ToDate != null ? ((DateTime)ToDate).ToString("yyyy-MM-dd") : string.Empty,
                TerminalId = SelectedTerminal?.Id,
                TerminalLocationId = SelectedLocation?.Id,
                EmployeeID = Convert.ToInt64(SelectedEmployee?.ID),
                PageSize,
                Page = CurrentPage,

            };
            PopulateRecords(requestBody1);
        }

        /// <summary>
        /// Quick range for the last 365 days, counting today, because the start is 364 days back.
        /// </summary>
        private void OnYearView()
        {
            FromDate= DateTime.Today.AddDays(-364);
            ToDate = DateTime.Today;
            CurrentPage = 1;
            PageSize = 50;
            var requestBody1 = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                StartDate = FromDate != null ? ((DateTime)FromDate).ToString("yyyy-MM-dd") : string.Empty,
                EndDate = ToDate != null ? ((DateTime)ToDate).ToString("yyyy-MM-dd") : string.Empty,
                TerminalId = SelectedTerminal?.Id,
                TerminalLocationId = SelectedLocation?.Id,
                EmployeeID = Convert.ToInt64(SelectedEmployee?.ID),
                PageSize,
                Page = CurrentPage,

            };
            PopulateRecords(requestBody1);
        }

        /// <summary>
        /// Sets the pager buttons from strict comparisons. Next shows only while more pages remain,
        /// and Previous shows only past page 1. For example, with CurrentPage 1 and TotalPages 0,
        /// both collapse.
        /// </summary>
        private void SetControlVisibility()
        {
            if (TotalPages > CurrentPage)
            {
                NextButtonVisibility = Visibility.Visible;
            }
            else
            {
                NextButtonVisibility = Visibility.Collapsed;
            }

            if (CurrentPage > 1)
            {
                PreviousButtonVisibility = Visibility.Visible;
            }
            else
            {
                PreviousButtonVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Fetches the export rows and writes them to Excel from inside the service callback.
        /// IsBusy is cleared only after a successful OK response has been written.
        /// </summary>
        private void EmployeeDrawerExcelExportAll(object requestBody1)
        {
            IsBusy = true;
            POSDataAccess.GetDrawerActionData(requestBody1, xx =>
            {
               

                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                // A fresh collection holds the export rows, so the export never reads or changes
                // DrawerActionList.
                ObservableCollection<DrawerActionList> drawerActionList = new ObservableCollection<DrawerActionList>();
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var records = JsonConvert.DeserializeObject<DrawerActionResponseBody>(xx.Content);

                    // Unlike PopulateRecords, this path does not check the body's Status or a null
                    // Record before using the rows.
                    drawerActionList.AddRange(records.Record);

                    

                    GenerateReportWithData(drawerActionList);
                    IsBusy = false;

                }

                else
                {
                    HandleUnprocessableResponseErrorMessage();
                }
            });
        }

        /// <summary>
        /// Turns drawer actions into spreadsheet rows with four columns: Id, Terminal, EmployeeName
        /// and CreatedAt. It then writes them through ExcelUtility.
        /// </summary>
        private void GenerateReportWithData(ObservableCollection<DrawerActionList> collection)
        {
            if (collection != null)
            {
                // CreatedAt is converted to local time and formatted as a two-digit day, an
                // abbreviated month name, a four-digit year and 12-hour time with an AM/PM marker.
                // A null CreatedAt gives an empty cell value.
                var query = collection.Select(x => new
                {
                    
                    x.Id,
                    x.Terminal,
                    x.EmployeeName,
                    CreatedAt=x.CreatedAt?.ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                   
                }).ToList();
                string fdate = Convert.ToDateTime(FromDate).ToString("yyyy-MM-dd");
                string tdate = Convert.ToDateTime(ToDate).ToString("yyyy-MM-dd");

                // The date range is passed as the default string form of the nullable dates, and a
                // null date passes an empty string.
                ExcelUtility.WriteDataTableToExcel(
                        ListToDatatableConvertUtility.ConvertToDataTable(query),
                    "EmployeeDrawerReport",
                    "EmployeeDrawerReport",
                    "EmployeeDrawerReport", FromDate.ToString(), ToDate.ToString());
                // Restores the page size that the export cleared, so later paged requests that do
                // not set it themselves send 50 again.
                PageSize = 50;
            }
        }

    }
}
