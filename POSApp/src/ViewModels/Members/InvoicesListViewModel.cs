/*
 * Presents a paged, searchable list of a club's membership invoices and opens an invoice's detail
 * dialog when the "View" action is chosen for the selected row. Loading the view clears the
 * search, requests page 1 and fills the action list. PopulateRecords sends the search text, club
 * id, date strings and page number to POSDataAccess, and its callback either replaces or extends
 * MembershipInvoiceData on the UI dispatcher. The date strings sent with each request are held in
 * fields that only SetStartEndDates assigns.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Members;
using POSApp.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Members
{
    /// <summary>
    /// Exported to MEF under its concrete type, so the container builds it and fills the [Import]
    /// properties below.
    /// </summary>
    [Export(typeof(InvoicesListViewModel))]
    public class InvoicesListViewModel : ViewModelBase
    {

        #region Variables

        private bool isBusy = false;
        /// <summary>
        /// One-based page number sent to the server; the value 1 also tells PopulateRecords to
        /// discard the current list and start over.
        /// </summary>
        private int currentPage;
        private int totalPages;
        private DateTime _startDate;
        private DateTime _endDate;
        /// <summary>
        /// Dates in yyyy-MM-dd form passed to the invoice query; they stay null until
        /// SetStartEndDates assigns them.
        /// </summary>
        private string fromDate;
        private string toDate;

        /// <summary>
        /// Set to true on every page-1 load; this class never sets it back to false.
        /// </summary>
        private bool _shouldScrollToTop = false;

        private string _searchText;

        private bool isDayViewSelected;
        private bool isWeekViewSelected;
        private bool isMonthViewSelected;
        private bool isYearViewSelected;

        private ObservableCollection<MembershipInvoice> membershipInvoiceData;
        private ObservableCollection<ActionStatus> _ActionStatusList;
        private MembershipInvoice selectedMember;
        private ActionStatus _SelectedActionItem;


        #endregion

        #region Properties
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public int CurrentPage
        {
            get { return currentPage; }
            set { currentPage = value; RaisePropertyChanged("CurrentPage"); }
        }

        public int TotalPages
        {
            get { return totalPages; }
            set { totalPages = value; RaisePropertyChanged("TotalPages"); }
        }

        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; RaisePropertyChanged("StartDate"); }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set { _endDate = value; RaisePropertyChanged("EndDate"); }
        }


        public bool ShouldScrollToTop
        {
            get { return _shouldScrollToTop; }
            set { _shouldScrollToTop = value; RaisePropertyChanged("ShouldScrollToTop"); }
        }


        public string SearchText
        {
            get { return _searchText; }
            set { _searchText = value; RaisePropertyChanged("SearchText"); }
        }

        public bool IsDayViewSelected
        {
            get { return isDayViewSelected; }
            set { isDayViewSelected = value; RaisePropertyChanged("IsDayViewSelected"); }
        }

        public bool IsWeekViewSelected
        {
            get { return isWeekViewSelected; }
            set { isWeekViewSelected = value; RaisePropertyChanged("IsWeekViewSelected"); }
        }

        public bool IsMonthViewSelected
        {
            get { return isMonthViewSelected; }
            set { isMonthViewSelected = value; RaisePropertyChanged("IsMonthViewSelected"); }
        }

        public bool IsYearViewSelected
        {
            get { return isYearViewSelected; }
            set { isYearViewSelected = value; RaisePropertyChanged("IsYearViewSelected"); }
        }


        public ObservableCollection<MembershipInvoice> MembershipInvoiceData
        {
            get { return membershipInvoiceData; }
            set { membershipInvoiceData = value; RaisePropertyChanged("MembershipInvoiceData"); }
        }

        public ObservableCollection<ActionStatus> ActionStatusList
        {
            get { return _ActionStatusList; }
            set { _ActionStatusList = value; RaisePropertyChanged("ActionStatusList"); }
        }


        public MembershipInvoice SelectedMember
        {
            get { return selectedMember; }
            set
            {
                selectedMember = value;
                RaisePropertyChanged("SelectedMember");
            }

        }

        /// <summary>
        /// Choosing an action runs it immediately, but only when an invoice is also selected; with
        /// no selected invoice, the choice is stored and nothing happens.
        /// </summary>
        public ActionStatus SelectedActionItem
        {
            get { return _SelectedActionItem; }
            set
            {
                _SelectedActionItem = value;
                RaisePropertyChanged("SelectedActionItem");
                if (value != null && SelectedMember != null)
                {
                    DoOnActionSelection();
                }
            }
        }

        public ICommand ViewLoadedCommand { get; set; }

        public ICommand SearchCommand { get; set; }

        public ICommand ClearSearchCommand { get; set; }

        #endregion

        /// <summary>
        /// MEF fills these imports after the constructor has run, so the constructor and
        /// InitCommands must not use them.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ViewOptions ViewOption { get; set; }


        /// <summary>
        /// Commands are created here so they already exist when the view binds to them.
        /// </summary>
        [ImportingConstructor]
        public InvoicesListViewModel()
        {
            InitCommands();
        }
        private void InitCommands()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SearchCommand = new DelegateCommand(SearchInvoice);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
        }

        /// <summary>
        /// Runs on view load: it clears the search, requests page 1 with no search text, then
        /// builds the action list. The request is asynchronous, so the action list is usually ready
        /// before the invoices arrive.
        /// </summary>
        private void ViewLoaded()
        {
            SearchText = string.Empty;
            OnClearSearch();
            PopulateStatusData();
        }
        private void OnClearSearch()
        {
            SearchText = string.Empty;
            CurrentPage = 1;

            PopulateRecords();

            IsYearViewSelected = true;
        }
        private void SearchInvoice()
        {
            CurrentPage = 1;

            PopulateRecords();
            IsYearViewSelected = true;
        }
        /// <summary>
        /// The page always advances, but records are fetched only when no search text is set. With
        /// search text, the page number changes and nothing is loaded. CurrentPage is not checked
        /// against TotalPages here, so callers must keep it in range.
        /// </summary>
        public void GetNextPage()
        {
            CurrentPage += 1;
            if (string.IsNullOrEmpty(SearchText))
            {
                PopulateRecords();
            }
        }

        /// <summary>
        /// Moving back also fetches through PopulateRecords. Because the target page is not 1, its
        /// items are appended to the existing list rather than replacing it. For example, going
        /// from page 3 to page 2 adds page 2's rows after the rows already shown.
        /// </summary>
        public void GetPreviousPage()
        {
            CurrentPage -= 1;
            if (string.IsNullOrEmpty(SearchText))
            {
                PopulateRecords();
            }
        }
        private void NextPageCommandHandler()
        {
            GetNextPage();
        }

        private void PreviousPageCommandHandler()
        {
            GetPreviousPage();
        }

        /// <summary>
        /// ShowDialog opens the detail window modally and blocks until the user closes it.
        /// </summary>
        private void ViewInvoices(MembershipInvoice selectedMember)
        {
            DetailInvoicePopup viewInvoice = new DetailInvoicePopup(selectedMember);
            viewInvoice.ShowDialog();
        }

        /// <summary>
        /// Requests one page of 30 invoices for the selected course's club and handles each
        /// outcome. A 401 response logs the user out. A 200 response with a Record fills the list
        /// and updates the paging values. A 200 response without a Record shows the server's
        /// Message. Any other status goes to the shared error handler.
        /// </summary>
        public void PopulateRecords()
        {
            IsBusy = true;
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            int perPage = 30;
            // Clearing the collection on page 1 makes the callback build a fresh one, so a new
            // search never mixes with earlier results.
            if (CurrentPage == 1)
            {
                MembershipInvoiceData = null;
                ShouldScrollToTop = true;

            }
            POSDataAccess.GetInvoicesListDetails(SearchText, clubId, fromDate, toDate, CurrentPage, perPage, (response) =>
            {
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var res = JsonConvert.DeserializeObject<MembershipInvoiceResponseBody>(response.Content);
                    if (res.Record != null)
                    {
                        // The collection is created or changed on the UI thread through the
                        // dispatcher. BeginInvoke only queues that work, so TotalPages,
                        // CurrentPage and IsBusy are updated before the new rows appear.
                        Application.Current.Dispatcher.BeginInvoke(
                           new Action(() =>
                           {
                               // A null or empty list is replaced with a new collection; otherwise
                               // the page is appended. For example, page 1 creates 30 rows and
                               // page 2 then brings the total to 60.
                               if (MembershipInvoiceData == null || MembershipInvoiceData.Count() == 0)
                               {
                                   MembershipInvoiceData = new ObservableCollection<MembershipInvoice>(res.Record.MembershipInvoices);

                               }
                               else
                               {
                                   MembershipInvoiceData.AddRange(res.Record.MembershipInvoices);
                               }
                           }
                           ));

                        TotalPages = res.TotalPages;
                        // CurrentPage is replaced by the page number the server reports, so the
                        // server's value wins over the one that was requested.
                        CurrentPage = res.Page;
                        IsBusy = false;
                    }
                    else
                    {
                        IsBusy = false;
                        // Used when the body has no Record: both Status and Message must be
                        // present, and Status must parse as a long or an exception is thrown. Only
                        // the message is shown to the user.
                        JObject jsonData = JObject.Parse(response.Content);
                        var status = long.Parse(jsonData.SelectToken("Status").Value<JValue>().ToString());
                        var message = jsonData.SelectToken("Message").Value<JValue>().ToString();

                        MessageBox.Show(message);
                    }

                }
                else
                {
                    IsBusy = false;
                    HandleUnprocessableResponseErrorMessage(true, null);
                }
            });
        }

        /// <summary>
        /// Builds the action menu with a single "View" entry whose Id 11 is the value
        /// DoOnActionSelection checks for.
        /// </summary>
        public void PopulateStatusData()
        {
            ObservableCollection<ActionStatus> res = new ObservableCollection<ActionStatus>();

            res.Add(new ActionStatus()
            {
                Id = 11,
                Action = "View"
            });

            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            ActionStatusList = res;
        }

        private void DoOnActionSelection()
        {
            // Dispatch is by Id rather than label, so any other id does nothing.
            if (SelectedActionItem.Id == 11)
            {
                ViewInvoices(SelectedMember);
            }
        }

        /// <summary>
        /// Turns a preset range into StartDate, EndDate and the matching yyyy-MM-dd strings, each
        /// ending today. Each offset counts back from today, so the ranges include both ends.
        /// </summary>
        private void SetStartEndDates(ViewOptions viewType)
        {
            switch (viewType)
            {
                case ViewOptions.DayView:
                    {

                        StartDate = DateTime.Now;
                        EndDate = DateTime.Now;
                        fromDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                        toDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                        break;

                    }
                case ViewOptions.WeekView:
                    {

                        // Today minus 6 days through today gives 7 calendar days.
                        StartDate = DateTime.Now.AddDays(-6);
                        EndDate = DateTime.Now;
                        toDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                        fromDate = System.DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
                        break;

                    }
                case ViewOptions.MonthView:
                    {

                        // Today minus 30 days through today gives 31 calendar days.
                        StartDate = DateTime.Now.AddDays(-30);
                        EndDate = DateTime.Now;
                        toDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                        fromDate = System.DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd");
                        break;

                    }
                case ViewOptions.YearView:
                    {

                        // Today minus 364 days through today gives 365 calendar days.
                        StartDate = DateTime.Now.AddDays(-364);
                        EndDate = DateTime.Now;

                        toDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                        fromDate = System.DateTime.Now.AddDays(-364).ToString("yyyy-MM-dd");
                        break;

                    }
                // Uses whatever StartDate and EndDate already hold, for example a range picked by
                // the user, and only reformats them into strings.
                case ViewOptions.None:
                    {

                        toDate = EndDate.ToString("yyyy-MM-dd");
                        fromDate = StartDate.ToString("yyyy-MM-dd");
                        break;

                    }
                // Any value not listed above falls back to the same single-day range as DayView.
                default:
                    {

                        StartDate = DateTime.Now;
                        EndDate = DateTime.Now;
                        fromDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                        toDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                        break;

                    }
            }

        }
    }



}
