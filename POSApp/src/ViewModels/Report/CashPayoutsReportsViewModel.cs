/*
 * Drives a WPF cash payout report screen. It loads pages of payouts for the selected club and a
 * date range from the server through POSDataAccess, and lets the user page, search, filter, edit,
 * void, delete and export rows. Range buttons, the filter and the load command build a
 * CashPayoutRequestBody from FromDate, ToDate, SearchText and the paging state, then hand it to
 * PopulateRecords; the next and previous commands go through GetPagingData instead. Both callbacks
 * replace CashPayoutList with the returned page, update TotalPages and CurrentPage, and recompute
 * the pager buttons through SetControlVisibility. IsBusy is raised before requests and lowered
 * from the response callbacks, with some UI updates sent through the application dispatcher.
 */
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Win32;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Settings;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using System.Collections.ObjectModel;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// The view model is exported to the MEF container under its own type, so views can import it
    /// by that type.
    /// </summary>
    [Export(typeof(CashPayoutsReportsViewModel))]
    public class CashPayoutsReportsViewModel : ViewModelBase
    {
        /// <summary>
        /// Backs ShouldShowDeleteOption. The constructor sets it from the selected club, and
        /// nothing else in this class changes it.
        /// </summary>
        private Visibility shouldShowDeleteOption;

        #region Public members
        /// <summary>
        /// Filled by MEF property injection after the constructor has run, so the constructor
        /// cannot use it.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        /// <summary>
        /// Load
        /// </summary>

        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// Opens a modal edit dialog for the row passed as the command parameter. See OnEdit.
        /// </summary>
        public ICommand EditCommand { get; set; }

        /// <summary>
        /// Voids the row passed as the command parameter, then reloads the week view on success.
        /// </summary>
        public ICommand VoidCommand { get; set; }

        /// <summary>
        /// Asks for confirmation, then deletes the row passed as the command parameter on the
        /// server and removes it from CashPayoutList.
        /// </summary>
        public ICommand DeleteCommand { get; set; }

        /// <summary>
        /// The pager commands change CurrentPage before they send a request. The visibility
        /// properties below hide each button when it cannot move further.
        /// </summary>
        public ICommand PreviousPageCommand { get; set; }

        public ICommand NextPageCommand { get; set; }

        /// <summary>
        /// Exports only the rows currently held in CashPayoutList, which is the page on screen.
        /// </summary>
        public ICommand ExportCashPayoutsReportIntoExcelCommand { get; set; }

        /// <summary>
        /// Fetches the list again from the server with no paging fields set, then exports what
        /// comes back.
        /// </summary>
        public ICommand ExportAllCashPayoutReportIntoExcelCommand { get; set; }

        /// <summary>
        /// Opens ChangeLogPopup for the row passed as the parameter.
        /// </summary>
        public ICommand ChangeLogCommand { get; set; }

        /// <summary>
        /// Bound by the view to show or hide the delete action; it holds either Visible or
        /// Collapsed.
        /// </summary>
        public Visibility ShouldShowDeleteOption
        {
            get => shouldShowDeleteOption;
            set
            {
                shouldShowDeleteOption = value;
                RaisePropertyChanged(nameof(ShouldShowDeleteOption));
            }
        }

        /// <summary>
        /// View Options
        /// </summary>
        public ViewOptions ViewOption { get; set; }

        /// <summary>
        /// Report search term
        /// </summary>
        private string searchText;
        /// <summary>
        /// Sent as SearchTerm by the load, range, filter and paging requests. GetByDateSelection
        /// and OnClearSearch empty it before they query.
        /// </summary>
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }

        /// <summary>
        /// Backs CashPayoutList. Responses replace the whole collection instead of changing its
        /// contents, so the setter's change notification is what refreshes the grid.
        /// </summary>
        ObservableCollection<Data.DataModels.CashPayout> _cashPayoutList;

        /// <summary>
        /// Observable Collection of Cash Payouts
        /// </summary>
        public ObservableCollection<Data.DataModels.CashPayout> CashPayoutList
        {
            get
            {
                return _cashPayoutList;
            }
            set
            {
                _cashPayoutList = value;
                RaisePropertyChanged(nameof(CashPayoutList));
            }
        }

        /// <summary>
        /// Getter/Setter for from date
        /// </summary>
        private DateTime fromDate;
        /// <summary>
        /// Start of the report range. Most commands store it as a midnight value by formatting to
        /// "yyyy-MM-dd" and parsing it back.
        /// </summary>
        public DateTime FromDate
        {
            get { return fromDate; }
            set
            {
                fromDate = value;
                RaisePropertyChanged("FromDate");
            }
        }

        /// <summary>
        /// Getter/Setter for todate
        /// </summary>
        private DateTime toDate;
        /// <summary>
        /// End of the report range. The range buttons set it to today at midnight.
        /// </summary>
        public DateTime ToDate
        {
            get { return toDate; }
            set
            {
                toDate = value;
                RaisePropertyChanged("ToDate");
            }
        }

        bool _IsBusy;

        /// <summary>
        /// Property to intiate busy window
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        /// <summary>
        /// Stores visibility of Previous Button 
        /// </summary>
        private Visibility previousButtonVisibility;
        public Visibility PreviousButtonVisibility
        {
            get { return previousButtonVisibility; }
            set
            {
                previousButtonVisibility = value;
                RaisePropertyChanged("PreviousButtonVisibility");
            }
        }

        /// <summary>
        /// Stores visibility of Next Button 
        /// </summary>
        private Visibility nextButtonVisibility;
        public Visibility NextButtonVisibility
        {
            get { return nextButtonVisibility; }
            set
            {
                nextButtonVisibility = value;
                RaisePropertyChanged("NextButtonVisibility");
            }
        }

        /// <summary>
        /// Backs TotalPages, which is read from each list or paging response and compared with
        /// CurrentPage in SetControlVisibility.
        /// </summary>
        int _totalPages;

        /// <summary>
        /// Property to bind with total pages returned from api
        /// </summary>
        public int TotalPages
        {
            get
            {
                return _totalPages;
            }
            set
            {
                _totalPages = value;
                RaisePropertyChanged(nameof(TotalPages));
            }
        }

        /// <summary>
        /// Backs PageSize. The constructor sets it to 25, and requests pass it as the page size.
        /// </summary>
        int _pageSize;

        /// <summary>
        /// Property to bind with PageSize
        /// </summary>
        public int PageSize
        {
            get
            {
                return _pageSize;
            }
            set
            {
                _pageSize = value;
                RaisePropertyChanged(nameof(PageSize));
            }
        }

        /// <summary>
        /// Backs CurrentPage. The pager handlers change it before their request, and responses
        /// overwrite it with the server's page when that page is within TotalPages.
        /// </summary>
        int _currentPage;

        /// <summary>
        /// Property to bind with CurrentPage
        /// </summary>
        public int CurrentPage
        {
            get
            {
                return _currentPage;
            }
            set
            {
                _currentPage = value;
                RaisePropertyChanged(nameof(CurrentPage));
            }
        }

        bool isWeekButtonSelected;
        /// <summary>
        /// Marks the week button as selected. OnView and OnClearSearch set it true, since both load
        /// the seven-day range.
        /// </summary>
        public bool IsWeekButtonSelected
        {
            get
            {
                return isWeekButtonSelected;
            }
            set
            {
                isWeekButtonSelected = value;
                RaisePropertyChanged(nameof(IsWeekButtonSelected));
            }
        }
        #endregion

        #region Commands
        public ICommand FilterCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand GetByDateCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        #endregion

        #region Constructor and destructor

        /// <summary>
        /// MEF calls this parameterless constructor. Imported properties are still null while it
        /// runs.
        /// </summary>
        [ImportingConstructor]
        public CashPayoutsReportsViewModel()
        {
            // Paged requests send this size, so each page holds at most 25 payouts.
            PageSize = 25;
            ViewLoadedCommand = new DelegateCommand(OnView);
            FilterCommand = new DelegateCommand<object>(OnFilter);
            DayViewCommand = new DelegateCommand(GetDataForDay);
            WeekViewCommand = new DelegateCommand(GetDataForWeek);
            MonthViewCommand = new DelegateCommand(GetDataForMonth);
            YearViewCommand = new DelegateCommand(GetDataForYear);
            GetByDateCommand = new DelegateCommand(GetByDateSelection);
            ClearSearchCommand = new DelegateCommand<object>(OnClearSearch);
            EditCommand = new DelegateCommand<object>(OnEdit);
            DeleteCommand = new DelegateCommand<object>(OnDelete);
            ExportCashPayoutsReportIntoExcelCommand = new DelegateCommand(ExportCashPayoutsReportIntoExcel);
            NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            PreviousPageCommand = new DelegateCommand(PreviousPageCommandHandler);
            VoidCommand = new DelegateCommand<object>(VoidCashPayOut);
            ChangeLogCommand = new DelegateCommand<object>(OnChangeLogItem);
            CurrentPage = 1;
            // Formatting to "yyyy-MM-dd" and parsing back drops the time of day. These starting
            // dates are overwritten when the view-loaded command runs OnView.
            FromDate = Convert.ToDateTime(DateTime.Today.AddDays(-6).ToString("yyyy-MM-dd"));
            ToDate = Convert.ToDateTime(DateTime.Today.AddDays(+1).ToString("yyyy-MM-dd"));
            ExportAllCashPayoutReportIntoExcelCommand = new DelegateCommand(ExportAllCashPayoutReport);

            // Reads the club of the selected course as the object is built, so a course must
            // already be selected. The delete option is shown only for this one club id and
            // collapsed for any other.
            if(ApplicationData.Instance.SelectedCourse.Club.ClubId == 20008L)
            {
                ShouldShowDeleteOption = Visibility.Visible;
            } else
            {
                ShouldShowDeleteOption = Visibility.Collapsed;
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Export All Cash Payout report event handler.
        /// </summary>
        private void ExportAllCashPayoutReport()
        {
            if (string.IsNullOrEmpty(SearchText))
            {
                CashPayoutRequestBody cashPayoutRequestBody = new CashPayoutRequestBody()
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,                  
                    FromDate = Convert.ToDateTime(FromDate.ToString("yyyy-MM-dd")),
                    ToDate = Convert.ToDateTime(ToDate.ToString("yyyy-MM-dd")),
                };
                ExportAllCashPayoutReportIntoExcel(cashPayoutRequestBody);
            }
            else
            {
                var cashPayoutRequestBody = new CashPayoutRequestBody()
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    SearchTerm = SearchText,
                    FromDate = Convert.ToDateTime(FromDate.ToString("yyyy-MM-dd")),
                    ToDate = Convert.ToDateTime(ToDate.ToString("yyyy-MM-dd")),
                };
                ExportAllCashPayoutReportIntoExcel(cashPayoutRequestBody);
            }
        }

        /// <summary>
        /// On View Loaded
        /// </summary>
        private void OnView()
        {
            FromDate = Convert.ToDateTime(DateTime.Today.AddDays(-6).ToString("yyyy-MM-dd"));
            ToDate = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd"));
            IsWeekButtonSelected = true;
            // "PageIndex = CurrentPage = 1" resets the bound page number and sends the same value
            // in one step.
            var cashPayoutRequestBody = new CashPayoutRequestBody()
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SearchTerm = SearchText,
                FromDate = Convert.ToDateTime(FromDate.ToString("yyyy-MM-dd")),
                ToDate = Convert.ToDateTime(ToDate.ToString("yyyy-MM-dd")),
                PageIndex = CurrentPage = 1,
                PageSize = PageSize
            };
            IsBusy = true;
            PopulateRecords(cashPayoutRequestBody);
            // Runs with the page count held before the request. The response callback runs it
            // again once TotalPages is updated.
            SetControlVisibility();
        }

        /// <summary>
        /// Clear Search Text from search
        /// </summary>
        /// <param name="obj"></param>
        private void OnClearSearch(object obj)
        {
            SearchText = string.Empty;
            var cashPayoutRequestBody = new CashPayoutRequestBody()
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SearchTerm = string.Empty,
                FromDate = FromDate = Convert.ToDateTime(DateTime.Today.AddDays(-6).ToString("yyyy-MM-dd")),
                ToDate = ToDate = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd")),
                PageIndex = 1,
                PageSize = PageSize
            };
            // CurrentPage is not reset here. The page number in the response replaces it when it
            // falls within TotalPages.
            IsBusy = true;
            IsWeekButtonSelected = true;
            PopulateRecords(cashPayoutRequestBody);
            SetControlVisibility();
        }

        /// <summary>
        /// Edit Cash Payout
        /// </summary>
        private void OnEdit(object cashPayoutObj)
        {
            if (cashPayoutObj is Data.DataModels.CashPayout)
            {

                var Cashpayout = cashPayoutObj as Data.DataModels.CashPayout;
                // SelectedType is seeded from Type, so the dialog opens with the current type
                // chosen.
                var CPayout = new Data.DataModels.CashPayout()
                {
                    Id = Cashpayout.Id,
                    ClubId = Cashpayout.ClubId,
                    TerminalId = Cashpayout.TerminalId,
                    CourseId = Cashpayout.CourseId,
                    RecipientFirstName = Cashpayout.RecipientFirstName,
                    RecipientLastName = Cashpayout.RecipientLastName,
                    Amount = Cashpayout.Amount,
                    Notes = Cashpayout.Notes,
                    SelectedType = Cashpayout.Type,
                    Type = Cashpayout.Type,
                    ValidityStatus = Cashpayout.ValidityStatus,
                    CreatedAt = Cashpayout.CreatedAt,
                    UpdatedAt = Cashpayout.UpdatedAt
                };
                var edit = new EditCashPayoutPopup(CPayout);
                // A new CashpayoutViewModel over the copy supplies only the list of payout types
                // for the combo box. The save handler reads the view model from the dialog's
                // DataContext instead.
                CashpayoutViewModel viewModel = new CashpayoutViewModel(CPayout);
                edit.Type.ItemsSource = viewModel.PayoutType;
                edit.Type.SelectedItem = Cashpayout.Type;
                edit.Owner = Application.Current.MainWindow;
                // On Save, the dialog's view model gets a reference back to this screen and saves
                // the copy. The copy then takes the original's slot in CashPayoutList, found by
                // reference, before the dialog closes with an Ok result.
                edit.SaveCashPayoutBtn.Click += (sender, e) => {
                    (edit.DataContext as CashpayoutViewModel).cashPayoutsReportsViewModel = this;
                    (edit.DataContext as CashpayoutViewModel).OnSaveEdit(CPayout);
                    var index = CashPayoutList.IndexOf(Cashpayout);
                    CashPayoutList[index] = CPayout;
                    edit.Result = CashPayoutPopup.Ok;
                    edit.Close();
                };
                // Modal, owned by the main window, so this method returns only after the dialog
                // has closed.
                edit.ShowDialog();
            }
        }

        /// <summary>
        /// Delete Cash Payout
        /// </summary>
        private void OnDelete(object cashPayoutObj)
        {
            if (System.Windows.MessageBox.Show("Are you sure you want to delete Cash Payout?", "Delete", MessageBoxButton.YesNo,
                MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                var cashPayout = cashPayoutObj as Data.DataModels.CashPayout;
                POSDataAccess.DeleteCashPayout(cashPayout.Id, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            var content = xx.Content;
                            // A reply that is not 1 in Status counts as a refused delete, even
                            // with HTTP 200.
                            var status = JsonConvert.DeserializeObject<RootObject>(content);
                            if(status.Status == 1)
                            {
                                Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                                    AlertManager.ShowAlert("Cash Payout Deleted Sucessfully", null, 2000);
                                }));
                                // Removes the row by reference on the UI thread, so the grid
                                // updates without a reload.
                                Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                                    CashPayoutList.Remove(cashPayout);
                                }));
                            } else
                            {
                                Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                                    RadWindow.Alert("Error: Cash Payout can not be deleted ");
                                }));
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Something went wrong");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Event handler for Range selection between from and to dates
        /// </summary>
        private void GetByDateSelection()
        {
            // If both dates are today, it falls through to the day view. Any other single day is
            // queried as a range, so the chosen date is kept.
            if (FromDate == ToDate && ToDate == DateTime.Today)
            {
                GetDataForDay();
                return;
            }

            IsBusy = true;
            SearchText = string.Empty;
            CashPayoutRequestBody cashPayoutRequestBody = new CashPayoutRequestBody()
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SearchTerm = SearchText,
                FromDate = FromDate,
                ToDate = ToDate
            };
            PopulateRecords(cashPayoutRequestBody);
        }

        /// <summary>
        /// Event handler to get cash payouts report year view records
        /// </summary>
        private void GetDataForYear()
        {
            IsBusy = true;
            FromDate = Convert.ToDateTime(DateTime.Today.AddDays(-364).ToString("yyyy-MM-dd"));
            ToDate = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd"));
            CurrentPage = 1;
            var cashPayoutRequestBody = new CashPayoutRequestBody()
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SearchTerm = SearchText,
                FromDate = FromDate,
                ToDate = ToDate,
                PageSize = PageSize,
                PageIndex = CurrentPage
            };
            PopulateRecords(cashPayoutRequestBody);
            SetControlVisibility();
        }

        /// <summary>
        /// Event handler to get cash payouts report month view records
        /// </summary>
        private void GetDataForMonth()
        {
            IsBusy = true;
            FromDate = Convert.ToDateTime(DateTime.Today.AddDays(-29).ToString("yyyy-MM-dd"));
            ToDate = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd"));
            CurrentPage = 1;
            var cashPayoutRequestBody = new CashPayoutRequestBody()
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SearchTerm = SearchText,
                FromDate = FromDate,
                ToDate = ToDate,
                PageSize = PageSize,
                PageIndex = CurrentPage
            };
            PopulateRecords(cashPayoutRequestBody);
            SetControlVisibility();
        }

        /// <summary>
        /// Event handler to get cash payouts report week view records
        /// </summary>
        private void GetDataForWeek()
        {
            IsBusy = true;
            FromDate = Convert.ToDateTime(DateTime.Today.AddDays(-6).ToString("yyyy-MM-dd"));
            ToDate = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd"));
            CurrentPage = 1;
            var cashPayoutRequestBody = new CashPayoutRequestBody()
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SearchTerm = SearchText,
                FromDate = FromDate,
                ToDate = ToDate,
                PageSize = PageSize,
                PageIndex = CurrentPage
            };
            PopulateRecords(cashPayoutRequestBody);
            SetControlVisibility();
        }

        /// <summary>
        /// Event handler to get cash payouts review day view records
        /// </summary>
        private void GetDataForDay()
        {
            IsBusy = true;
            var fromdate = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd"));
            var todate = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd"));
            FromDate = fromdate;
            ToDate = todate;
            CurrentPage = 1;
            var cashPayoutRequestBody = new CashPayoutRequestBody()
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SearchTerm = SearchText,
                FromDate = FromDate,
                ToDate = ToDate,
                PageSize = PageSize,
                PageIndex = CurrentPage
            };
            PopulateRecords(cashPayoutRequestBody);
            SetControlVisibility();
        }

        /// <summary>
        /// Filter Request
        /// </summary>
        /// <param name="obj"></param>
        private void OnFilter(object obj)
        {
            if (Convert.ToDateTime(FromDate) > Convert.ToDateTime(ToDate))
            {
                System.Windows.MessageBox.Show("From date should be less than To date", "Fenvoria");
                return;
            }
            IsBusy = true;
            var cashPayoutRequestBody = new CashPayoutRequestBody()
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SearchTerm = SearchText,
                FromDate = Convert.ToDateTime(FromDate.ToString("yyyy-MM-dd")),
                ToDate = Convert.ToDateTime(ToDate.ToString("yyyy-MM-dd")),
                PageSize = PageSize,
                PageIndex = 1
            };
            PopulateRecords(cashPayoutRequestBody);
        }

        /// <summary>
        /// Populate Cash Payout Data
        /// </summary>
        /// <param name="cashPayoutRequestBody"></param>
        public void PopulateRecords(CashPayoutRequestBody cashPayoutRequestBody)
        {
            // The callback replaces the whole list, as GetPagingData does.
            POSDataAccess.GetCashpayoutsListData(cashPayoutRequestBody, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        try
                        {
                            // Only the busy flag is cleared through the dispatcher here. The list
                            // and the page fields below are assigned directly inside the callback.
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                IsBusy = false;
                            }));
                            // Parse into model 
                            var raw = JsonConvert.DeserializeObject<CashPayoutsResponseBody>(xx.Content);
                            CashPayoutList = new ObservableCollection<Data.DataModels.CashPayout>(raw.Record.CashPayoutSummary);
                            TotalPages = raw.TotalPages;
                            // The server's page number is accepted only within range. With Page 3
                            // and TotalPages 2, CurrentPage keeps its old value.
                            CurrentPage = (raw.Page <= TotalPages) ? raw.Page : CurrentPage;
                            SetControlVisibility();
                        }
                        catch (Exception ex)
                        {
                            System.Windows.MessageBox.Show(ex.Message);
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                    }
                }
            });

        }

        /// <summary>
        /// Event handler for next page
        /// </summary>
        public void NextPageCommandHandler()
        {
            GetNextPage();
        }

        /// <summary>
        /// Event handler for previous page
        /// </summary>
        private void PreviousPageCommandHandler()
        {
            GetPreviousPage();
        }

        /// <summary>
        /// Method to call next page
        /// </summary>
        public void GetNextPage()
        {
            // Paging sends the current search term, so next and previous pages stay filtered
            // by SearchText.
            var ss = new CashPayoutRequestBody
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SearchTerm = SearchText,
                FromDate = FromDate,
                ToDate = ToDate,
                PageIndex = ++CurrentPage,
                PageSize = PageSize
            };
            IsBusy = true;
            GetPagingData(ss);
        }

        /// <summary>
        /// Method to call previous page
        /// </summary>
        private void GetPreviousPage()
        {
            var ss = new CashPayoutRequestBody
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SearchTerm = SearchText,
                FromDate = FromDate,
                ToDate = ToDate,
                PageIndex = --CurrentPage,
                PageSize = PageSize
            };
            IsBusy = true;
            GetPagingData(ss);
        }

        /// <summary>
        /// Get Pagination Data
        /// </summary>
        /// <param name="cashPayoutRequestBody"></param>
        private void GetPagingData(CashPayoutRequestBody cashPayoutRequestBody)
        {
            POSDataAccess.GetCashPayoutPagingData(cashPayoutRequestBody, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var record = JsonConvert.DeserializeObject<CashPayoutsResponseBody>(xx.Content);
                        // A body Status other than 1 is dropped silently, and the busy flag is
                        // cleared.
                        if (record.Status == 1)
                        {
                            try
                            {
                                // If there is no list yet, an empty one is created first.
                                if (CashPayoutList == null)
                                    CashPayoutList = new ObservableCollection<Data.DataModels.CashPayout>();
                                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    IsBusy = false;
                                    // Records are swapped, not appended. Each page fetched
                                    // replaces the one shown.
                                    CashPayoutList = new ObservableCollection<Data.DataModels.CashPayout>(record.Record.CashPayoutSummary);
                                    TotalPages = record.TotalPages;
                                    // Same range rule as in PopulateRecords: a page beyond
                                    // TotalPages leaves the page number that was already set.
                                    CurrentPage = (record.Page <= TotalPages) ? record.Page : CurrentPage;
                                }));
                                SetControlVisibility();
                            }
                            catch (Exception ex)
                            {
                                System.Windows.MessageBox.Show(ex.Message);
                            }
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                IsBusy = false;
                            }));
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                    }
                }
            });
        }

        /// <summary>
        /// Method to enable and disable next and previous button
        /// </summary>
        private void SetControlVisibility()
        {
            NextButtonVisibility = CurrentPage < TotalPages ? Visibility.Visible : Visibility.Collapsed;
            PreviousButtonVisibility = CurrentPage > 1 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The parameter must be a CashPayout, because its Id is read right after the cast. A 401
        /// logs out, and any other non-OK status shows a message.
        /// </summary>
        public void VoidCashPayOut(object cashPayout)
        {
            IsBusy = true;  
           POSDataAccess.GetVoidCashPayOutData((cashPayout as Data.DataModels.CashPayout).Id, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            IsBusy = false;
                        }));
                        var record = JsonConvert.DeserializeObject<CashPayoutsResponseBody>(xx.Content);
                        if (record.Status == 1)
                        {
                            try
                            {
                                // On a Status of 1, the screen reloads through OnView. The range
                                // goes back to the last seven days at page 1 and the week button
                                // is selected again, whatever range was shown before.
                                OnView();
                            }
                            catch (Exception ex)
                            {
                                System.Windows.MessageBox.Show(ex.Message);
                            }
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                    }
                }
            });
        }

        /// <summary>
        /// Export to Excel
        /// </summary>
        public void ExportCashPayoutsReportIntoExcel()
        {
            var excelData = CashPayoutList.Select(x => new
            {
                Id = x.Id,
                CreatedAt = x.CreatedAt?.ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                RecipientName = x.RecipientFirstName + "  " + x.RecipientLastName,
                Amount = x.Amount,
                Notes = x.Notes,
                ValidityStatus = x.ValidityStatus,
                Type = x.Type,
            }).ToList();

            // These use the default DateTime string for the current culture, not the "yyyy-MM-dd"
            // form the requests use.
            var fromDate = FromDate.ToString();
            var toDate = ToDate.ToString();
            ExcelUtility.WriteDataTableToExcel(
                ListToDatatableConvertUtility.ConvertToDataTable(excelData),
                worksheetName: "Cash Payout Report",
                ReporType: "CashPayoutsReport",
                saveAsLocation: "CashPayoutsReport",
                from: fromDate,
                to: toDate,
                isFolder: false
            );
        }

        /// <summary>
        /// This method retrieve all cash payout data and export it into excel.
        /// </summary>
        private void ExportAllCashPayoutReportIntoExcel(CashPayoutRequestBody cashPayoutRequestBody)
        {
            var allCashPayoutList = new ObservableCollection<Data.DataModels.CashPayout>();

            POSDataAccess.GetCashpayoutsListData(cashPayoutRequestBody, (xx) =>
            {
                // The busy flag is raised only once the response arrives, and cleared after the
                // file is written or on 401.
                IsBusy = true;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                }
                else
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        try
                        {
                            // Parse into model 
                            var raw = JsonConvert.DeserializeObject<CashPayoutsResponseBody>(xx.Content);
                            allCashPayoutList = new ObservableCollection<Data.DataModels.CashPayout>(raw.Record.CashPayoutSummary);
                            var CashPayoutExcelData = allCashPayoutList.Select(x => new
                            {
                                CashPayoutId = x.Id,
                                CreatedAt = x.CreatedAt?.ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                                RecipientName = x.RecipientFirstName + " " + x.RecipientLastName,
                                Amount = x.Amount,
                                Notes = x.Notes,
                                ValidityStatus = x.ValidityStatus,
                                Type = x.Type,
                            }).ToList();

                            ExcelUtility.WriteDataTableToExcel(
                                ListToDatatableConvertUtility.ConvertToDataTable(CashPayoutExcelData),
                                worksheetName: "Cash Payout Report",
                                ReporType: "CashPayoutReport",
                                saveAsLocation: "CashPayoutReport",
                                from: FromDate.ToString(),
                                to: ToDate.ToString(),
                                isFolder: false
                            );
                            IsBusy = false;
                        }
                        catch (Exception ex)
                        {
                            System.Windows.MessageBox.Show(ex.Message);
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                    }
                }
            });
        }

        /// <summary>
        /// Hands the row object to ChangeLogPopup without checking its type, and opens it as a
        /// modal dialog owned by the main window.
        /// </summary>
        private void OnChangeLogItem(object obj)
        {
            ChangeLogPopup changeLogPopup = new ChangeLogPopup(obj);
            changeLogPopup.Owner = Application.Current.MainWindow;
            changeLogPopup.ShowDialog();
        }
        #endregion
    }
}
