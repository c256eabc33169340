/*
 * Drives a liability report screen. It keeps a start date, a customer filter, a selected club and
 * one flag per tab, asks POSDataAccess.GetLiabilityAccounts for the matching liability records,
 * and exposes the result as LiabilityList for binding. OnViewLoaded has to run first, because it
 * fills Clubs before Eventtype is set, and the Eventtype setter picks SelectedClub out of Clubs.
 * Selecting a tab sets Eventtype and reruns the date search, and the search command reruns the
 * query with the typed customer. Each reply is parsed as JSON and applied on the UI dispatcher:
 * the record goes into LiabilityDetails and the selected tab's list is copied into LiabilityList,
 * which the export command writes to a spreadsheet.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Behaviours;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Exported to MEF under its own type, so the container can build it and fill the [Import]
    /// properties below.
    /// </summary>
    [Export(typeof(LiabiltyAccountViewModel))]
    public class LiabiltyAccountViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for IsBusy. Each request sets it to true before it is sent, and the reply
        /// branches below set it back to false.
        /// </summary>
        private bool isBusy;
        /// <summary>
        /// Only _startDate reaches the server, formatted as a yyyy-MM-dd string when each request
        /// is built.
        /// </summary>
        DateTime _startDate;
        DateTime _endDate;
        /// <summary>
        /// Customer text sent with every request. The date search and the initial load blank it,
        /// while the name search sends it as typed.
        /// </summary>
        string searchCustomer;
        /// <summary>
        /// Event type text sent with every request. It is empty for EventType.All and otherwise the
        /// enum member's name as given by ToString.
        /// </summary>
        string searchEventType;
        /// <summary>
        /// Defines if the all tab is selected
        /// </summary>
        private bool isAllTabSelected;
        /// <summary>
        /// Defines if the Online Event tab is selected
        /// </summary>
        private bool isOnlineEventTabSelected;
        /// <summary>
        /// Defines if the Banquet tab is selected
        /// </summary>
        private bool isBanquetTabSelected;
        /// <summary>
        /// Defines if the Golf Outing tab is selected
        /// </summary>
        private bool isGolfOutingTabSelected;
        /// <summary>
        /// Defines if the Golf League tab is selected
        /// </summary>
        private bool isGolfLeagueTabSelected;
        /// <summary>
        /// Defines if the Activity Outing tab is selected
        /// </summary>
        private bool isActivityOutingTabSelected;
        /// <summary>
        /// Defines if the Activity league tab is selected
        /// </summary>
        private bool isActivityLeagueTabSelected;
        /// <summary>
        /// Defines if the Tee Time tab is selected
        /// </summary>
        private bool isTeeTimeTabSelected;
        /// <summary>
        /// Defines if the Gift Card tab is selected
        /// </summary>
        private bool isGiftCardTabSelected;

        /// <summary>
        /// The rows currently shown. Each applied reply rebuilds this list from liabilityDetails,
        /// and the export reads its rows from here.
        /// </summary>
        private IEnumerable<LiablityEventModel> liabilityList;

        /// <summary>
        /// Last record returned by the server. It stays null until a reply carrying a record has
        /// been applied, and the All tab setter checks it to decide whether to search.
        /// </summary>
        private Liability liabilityDetails;

        /// <summary>
        /// Filled by MEF composition after the constructor has run, so neither import is available
        /// inside the constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                // Raises PropertyChanged on every assignment, even when the value is unchanged, so
                // a busy indicator bound to it is refreshed each time.
                isBusy = value;
                RaisePropertyChanged("IsBusy");

            }
        }
        /// <summary>
        /// Gets/sets Startdate
        /// </summary>
        public DateTime Startdate
        {
            get
            {
                return _startDate;
            }
            set
            {
                // Any time of day stored here is dropped when requests format it as yyyy-MM-dd, so
                // two times on the same day fetch the same data.
                _startDate = value;
                RaisePropertyChanged(nameof(Startdate));
            }
        }

        /// <summary>
        /// Gets/sets enddate
        /// </summary>
        public DateTime Enddate
        {
            get
            {
                return _endDate;
            }
            set
            {
                _endDate = value;
                RaisePropertyChanged(nameof(Enddate));
            }
        }
        /// <summary>
        /// Gets and sets the SearchCustomer
        /// </summary>
        public string SearchCustomer
        {
            get { return searchCustomer; }
            set
            {
                searchCustomer = value;
                RaisePropertyChanged("SearchCustomer");
            }
        }
        /// <summary>
        /// Gets and sets the SearchEventType
        /// </summary>
        public string SearchEventType
        {
            get { return searchEventType; }
            set
            {
                searchEventType = value;
                RaisePropertyChanged("SearchEventType");
            }
        }
        /// <summary>
        /// Gets/ sets if All tab is selected
        /// </summary>
        public bool IsAllTabSelected
        {
            get
            {
                return isAllTabSelected;
            }

            set
            {
                // The flag is stored before any search, because the reply callback reads the tab
                // flags to decide which list to show.
                isAllTabSelected = value;
                // Searches only once a reply has been stored. On a first load, OnViewLoaded issues
                // its own request just before setting this flag, and LiabilityDetails is still
                // null then, so setting the flag does not send a second request.
                if (value && LiabilityDetails !=null)
                {
                    // Setting Eventtype also resets SelectedClub to the current club and
                    // recomputes ClubDropDownEnabled, before the search reads SelectedClub to
                    // build the club ids.
                    Eventtype = EventType.All;
                    SearchLiabilityAccountsCollectionByDate(Eventtype);
                }
                RaisePropertyChanged("IsAllTabSelected");
            }
        }

        /// <summary>
        /// Gets/ sets if Online Event tab is selected
        /// </summary>
        public bool IsOnlineEventTabSelected
        {
            get
            {
                return isOnlineEventTabSelected;
            }

            set
            {
                // Setting false only stores the flag. Setting true always starts a date search,
                // with no check for earlier data, and the same holds for the other specific tabs
                // below.
                isOnlineEventTabSelected = value;
                if (value)
                {
                    // Eventtype is set before the search because GetSelectedClubIds reads
                    // SelectedClub, which the Eventtype setter has just reset.
                    Eventtype = EventType.Online;
                    SearchLiabilityAccountsCollectionByDate(Eventtype);
                }
                RaisePropertyChanged("IsOnlineEventTabSelected");
            }
        }


        /// <summary>
        /// Gets/ sets if Banquet tab is selected
        /// </summary>
        public bool IsBanquetTabSelected
        {
            get
            {
                return isBanquetTabSelected;
            }

            set
            {
                isBanquetTabSelected = value;
                if (value)
                {
                    // Same pattern as the Online tab: the type is chosen, then a date search runs,
                    // which also blanks SearchCustomer.
                    Eventtype = EventType.Banquet;
                    SearchLiabilityAccountsCollectionByDate(Eventtype);
                }
                RaisePropertyChanged("IsBanquetTabSelected");
            }
        }

        /// <summary>
        /// Gets/ sets if Golf Outing tab is selected
        /// </summary>
        public bool IsGolfOutingTabSelected
        {
            get
            {
                return isGolfOutingTabSelected;
            }

            set
            {
                isGolfOutingTabSelected = value;
                if (value)
                {
                    Eventtype = EventType.GolfOuting;
                    SearchLiabilityAccountsCollectionByDate(Eventtype);
                }
                RaisePropertyChanged("IsGolfOutingTabSelected");
            }
        }

        /// <summary>
        /// Gets/ sets if Golf League tab is selected
        /// </summary>
        public bool IsGolfLeagueTabSelected
        {
            get
            {
                return isGolfLeagueTabSelected;
            }

            set
            {
                isGolfLeagueTabSelected = value;
                if (value)
                {
                    Eventtype = EventType.GolfLeague;
                    SearchLiabilityAccountsCollectionByDate(Eventtype);
                }
                RaisePropertyChanged("IsGolfLeagueTabSelected");
            }
        }

        /// <summary>
        /// Gets/ sets if Activity Outing tab is selected
        /// </summary>
        public bool IsActivityOutingTabSelected
        {
            get
            {
                return isActivityOutingTabSelected;
            }

            set
            {
                isActivityOutingTabSelected = value;
                if (value)
                {
                    // EventType.ActivityOuting is sent to the server by its enum name, as
                    // "ActivityOuting".
                    Eventtype = EventType.ActivityOuting;
                    SearchLiabilityAccountsCollectionByDate(Eventtype);
                }
                RaisePropertyChanged("IsActivityOutingTabSelected");
            }
        }

        /// <summary>
        /// Gets/ sets if Activity League tab is selected
        /// </summary>
        public bool IsActivityLeagueTabSelected
        {
            get
            {
                return isActivityLeagueTabSelected;
            }

            set
            {
                isActivityLeagueTabSelected = value;
                if (value)
                {
                    Eventtype = EventType.ActivityLeague;
                    SearchLiabilityAccountsCollectionByDate(Eventtype);
                }
                RaisePropertyChanged("IsActivityLeagueTabSelected");
            }
        }

        /// <summary>
        /// Gets/ sets if Tee Time tab is selected
        /// </summary>
        public bool IsTeeTimeTabSelected
        {
            get
            {
                return isTeeTimeTabSelected;
            }

            set
            {
                isTeeTimeTabSelected = value;
                if (value)
                {
                    Eventtype = EventType.TeeTime;
                    SearchLiabilityAccountsCollectionByDate(Eventtype);
                }
                RaisePropertyChanged("IsTeeTimeTabSelected");
            }
        }

        /// <summary>
        /// Gets/ sets if Gift Card tab is selected
        /// </summary>
        public bool IsGiftCardTabSelected
        {
            get
            {
                return isGiftCardTabSelected;
            }

            set
            {
                isGiftCardTabSelected = value;
                if (value)
                {
                    // This is the only type for which ClubDropDownEnabled can become true, and
                    // then only when the management company shares gift cards.
                    Eventtype = EventType.GiftCard;
                    SearchLiabilityAccountsCollectionByDate(Eventtype);
                }
                RaisePropertyChanged("IsGiftCardTabSelected");
            }
        }

        /// <summary>
        /// Gets/ sets the liabilityList
        /// </summary>
        public IEnumerable<LiablityEventModel> LiabilityList
        {
            get
            {
                return liabilityList;
            }
            set
            {
                // Callers assign a new ObservableCollection each time instead of changing this one
                // in place, so bindings see the whole new list through this notification.
                liabilityList = value;
                RaisePropertyChanged("LiabilityList");
            }
        }

        /// <summary>
        /// Holds the eight category lists from the last reply. The tab flags choose which of these
        /// lists is copied into LiabilityList.
        /// </summary>
        public Liability LiabilityDetails
        {
            get
            {
                return liabilityDetails;
            }
            set
            {
                liabilityDetails = value;
                RaisePropertyChanged("LiabilityDetails");
            }
        }

        /// <summary>
        /// Gets and sets the ViewOption
        /// </summary>
        public ViewOptions ViewOption { get; set; }

        private EventType _eventtype;
        public EventType Eventtype
        {
            get { return _eventtype; }
            set
            {
                // Stores the type first, then snaps SelectedClub back to the current club. Clubs
                // must already be filled, because that lookup uses Single.
                _eventtype = value;
                SetSelectedClubToCurrentClub();
                // True only when both parts hold. For example, shared gift cards with
                // EventType.GiftCard gives true, while shared gift cards with EventType.Banquet,
                // or GiftCard without sharing, gives false.
                ClubDropDownEnabled = ApplicationData.Instance.ManagementCompany.HasCommonGiftCards && value == EventType.GiftCard;

            }
        }
        private bool _clubDropDownEnabled;

        public bool ClubDropDownEnabled
        {
            get { return _clubDropDownEnabled; }
            set
            {
                // Raises PropertyChanged only when the value actually changes, so repeated
                // Eventtype assignments do not trigger redundant notifications.
                if (_clubDropDownEnabled != value)
                {
                    _clubDropDownEnabled = value;
                    RaisePropertyChanged(nameof(ClubDropDownEnabled));
                }
            }
        }
        private IEnumerable<Club> _clubs;

        /// <summary>
        /// Filled by SetClubs during view load. SelectedClub is always one of its entries, as
        /// chosen by SetSelectedClubToCurrentClub.
        /// </summary>
        public IEnumerable<Club> Clubs
        {
            get { return _clubs; }
            set
            {
                _clubs = value;
                RaisePropertyChanged(nameof(Clubs));
            }
        }

        private Club _selectedClub;

        /// <summary>
        /// The club whose ids are sent with each request. An entry whose ClubName is "All" stands
        /// for every club of the management company.
        /// </summary>
        public Club SelectedClub
        {
            get { return _selectedClub; }
            set
            {
                _selectedClub = value;
                RaisePropertyChanged(nameof(SelectedClub));
            }
        }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AllViewCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand SearchLiabilityAccountCommand { get; set; }
        public ICommand ClearSearchLiabilityAccountCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand ExportToExcelCommand { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public LiabiltyAccountViewModel()
        {
            // ViewLoadedCommand must run before the other three commands, because it fills Clubs
            // and SelectedClub, which the search and clear handlers read.
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            SearchCommand = new DelegateCommand(OnSearch);
            ExportToExcelCommand = new DelegateCommand(OnExportToExcelCommand);
        }
        /// <summary>
        /// On View Loaded
        /// </summary>
        private void OnViewLoaded()
        {
            // Order matters here: the date and clubs are set first, then Eventtype, whose setter
            // picks SelectedClub from Clubs, and then the request, which reads both.
            Startdate = DateTime.Now;
            SetClubs();
            Eventtype = EventType.All;
            SearchLiabilityAccountsCollectionByDate(Eventtype);
            // Set after the request is issued. On a first load the All tab setter skips its own
            // search, so this only records the flag that the reply callback reads.
            IsAllTabSelected = true;
        }

        private void SetClubs()
        {
            // Both the management company and the current course's club id come from the shared
            // ApplicationData instance.
            var Mc = ApplicationData.Instance.ManagementCompany;
            long currentClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            if (Mc.HasCommonGiftCards)
            {
                // Copies the list so that RemoveAll below leaves the management company's own
                // Clubs unchanged.
                var clubs = new List<Club>(Mc.Clubs);
                if (ApplicationData.Instance.ShowGlobalView == CommonClubsForGiftCards.No)
                {
                    // With the global view off, only the current club remains. For example, clubs
                    // 5, 7 and 9 with current club 7 leave just 7.
                    clubs.RemoveAll(x => x.ClubId != currentClubId);
                }
                // Prepends an entry named "All", which GetSelectedClubIds recognises by name. With
                // clubs 5, 7 and 9 and the global view on, the dropdown reads All, 5, 7, 9.
                Clubs = new[] { new Club { ClubName = "All" } }.Concat(clubs);
            }
            else
            {
                // Without shared gift cards only the current club is offered, so the list has at
                // most one entry.
                Clubs = Mc.Clubs.Where(x => x.ClubId == currentClubId).ToArray();
            }
        }

        private void OnSearch()
        {
            // Keeps both the typed customer text and the current tab's type for the new query.
            SearchLiabilityAccountsCollectionByName(Eventtype);
        }

        private long[] GetSelectedClubIds()
        {
            // A specific club sends just its own id. "All" sends every club id of the management
            // company, not only those shown in Clubs, so with clubs 5, 7 and 9 and "All" selected,
            // the ids 5, 7 and 9 are sent.
            return SelectedClub.ClubName != "All"
                ? new[] { SelectedClub.ClubId }
                : ApplicationData.Instance.ManagementCompany.Clubs.Select(x => x.ClubId).ToArray();
        }

        private void SetSelectedClubToCurrentClub()
        {
            // Single throws if Clubs is null, has no entry with the current club's id, or has more
            // than one. SetClubs keeps the current club in the list whenever the management
            // company lists it.
            SelectedClub = Clubs.Single(x => x.ClubId == ApplicationData.Instance.SelectedCourse.Club.ClubId);
        }

        /// <summary>
        /// On Clear Search
        /// </summary>
        private void OnClearSearchLiabilityAccount()
        {

        }

        /// <summary>
        /// Blanks both search texts, requests accounts for the start date and the selected clubs,
        /// and when the reply arrives shows the list for whichever tab flag is then set.
        /// </summary>
        public void LoadLiabilityAccountsCollection(ViewOptions viewType)
        {
            try
            {
                // Set before the request is sent, so the view is marked busy while the reply is
                // pending.
                IsBusy = true;
                SearchCustomer = "";
                SearchEventType = "";
                // The server receives the date as year-month-day digits only; hours and minutes
                // are discarded.
                string startDate = Startdate.ToString("yyyy-MM-dd");
                // The lambda handles the HTTP reply. A 401 logs out, a 200 is parsed and applied,
                // and any other status shows a generic error.
                POSDataAccess.GetLiabilityAccounts(GetSelectedClubIds(), startDate, SearchEventType, SearchCustomer, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // Ends the session through LogoutonUnAuthorizedAccess and leaves
                        // LiabilityDetails and LiabilityList unchanged.
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The body holds a Record with the eight category lists, plus a Message
                        // that is shown when Record is null.
                        LiabilityResponseBody response = Newtonsoft.Json.JsonConvert.DeserializeObject<LiabilityResponseBody>(xx.Content);
                        if (response != null)
                        {
                            // Moves the property changes and message boxes onto the WPF
                            // dispatcher, so bound collections are replaced on the UI thread
                            // whichever thread runs the callback.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                LiabilityDetails = new Liability();
                                // Replaces the previous record. A null Record leaves
                                // LiabilityDetails null, which also makes the All tab setter skip
                                // its search afterwards.
                                LiabilityDetails = response.Record;
                                if (LiabilityDetails != null)
                                {
                                    if (IsAllTabSelected)
                                    {
                                        // Union merges the eight categories in this order and
                                        // drops items that compare equal. Every list must be
                                        // non-null, or Union throws ArgumentNullException.
                                        var allLists = LiabilityDetails.OnlineEvents
                                        .Union(LiabilityDetails.Banquets)
                                        .Union(LiabilityDetails.GolfOutings)
                                        .Union(LiabilityDetails.GolfLeagues)
                                        .Union(LiabilityDetails.ActivityOutings)
                                        .Union(LiabilityDetails.ActivityLeagues)
                                        .Union(LiabilityDetails.TeeTimes)
                                        .Union(LiabilityDetails.GiftCards);
                                        if (allLists != null)
                                        {
                                            LiabilityList = new ObservableCollection<LiablityEventModel>(allLists);
                                        }
                                    }





                                    // The tab checks run in sequence, and each copies its category
                                    // into a fresh ObservableCollection. When more than one flag
                                    // is true, the last matching check decides LiabilityList.
                                    if (IsOnlineEventTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.OnlineEvents);
                                    }
                                    if (IsBanquetTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.Banquets);
                                    }
                                    if (IsGolfOutingTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.GolfOutings);
                                    }
                                    if (IsGolfLeagueTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.GolfLeagues);
                                    }
                                    if (IsTeeTimeTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.TeeTimes);
                                    }
                                    if (IsGiftCardTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.GiftCards);
                                    }
                                    if (IsOnlineEventTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.OnlineEvents);
                                    }
                                    if (IsActivityOutingTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.ActivityOutings);
                                    }
                                    if (IsActivityLeagueTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.ActivityLeagues);
                                    }
                                }
                                else
                                {
                                    // Record was null, so the server's Message appears as a stop
                                    // dialog and LiabilityList keeps its previous rows.
                                    MessageBox.Show(response.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Stop);
                                }
                                // Runs after both the record branch and the message branch, so the
                                // busy state ends once the reply has been applied.
                                IsBusy = false;
                            }));
                        }

                    }
                    else
                    {
                        // Any status other than 200 or 401 ends the busy state and shows a generic
                        // message without reading the body.
                        IsBusy = false;
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {
                // Catches exceptions thrown while the request is being prepared or issued, for
                // example from GetSelectedClubIds when SelectedClub is null.
                MessageBox.Show(ex.Message);
            }
        }

        #region Search with name

        /// <summary>
        /// Searches the liability accounts based on the parameters
        /// </summary>
        public void SearchLiabilityAccountsCollectionByName(EventType Eventtype)
        {
            try
            {
                // Uses the same request and reply handling as LoadLiabilityAccountsCollection, but
                // keeps the typed customer text and narrows the query by event type.
                IsBusy = true;
                SearchCustomer = SearchCustomer;
                // EventType.All sends an empty type string, the same value the initial load sends.
                // Every other type sends its enum name, so EventType.GiftCard sends "GiftCard".
                if (Eventtype == EventType.All)
                {
                    SearchEventType = "";
                }
                else
                {
                    SearchEventType = Eventtype.ToString();
                }
                string startDate = Startdate.ToString("yyyy-MM-dd");
                // Club ids come from SelectedClub, which the user may have changed since the
                // Eventtype setter last reset it.
                POSDataAccess.GetLiabilityAccounts(GetSelectedClubIds(), startDate, SearchEventType, SearchCustomer, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // Nothing follows in this branch, so it ends the callback just as the
                        // return in the load method does.
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        LiabilityResponseBody response = Newtonsoft.Json.JsonConvert.DeserializeObject<LiabilityResponseBody>(xx.Content);
                        if (response != null)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                LiabilityDetails = new Liability();
                                LiabilityDetails = response.Record;
                                if (LiabilityDetails != null)
                                {
                                    // The list is chosen by the tab flags in the same sequence as
                                    // the load method, so the last true flag decides.
                                    if (IsAllTabSelected)
                                    {
                                        var allLists = LiabilityDetails.OnlineEvents
                                        .Union(LiabilityDetails.Banquets)
                                        .Union(LiabilityDetails.GolfOutings)
                                        .Union(LiabilityDetails.GolfLeagues)
                                        .Union(LiabilityDetails.ActivityOutings)
                                        .Union(LiabilityDetails.ActivityLeagues)
                                        .Union(LiabilityDetails.TeeTimes)
                                        .Union(LiabilityDetails.GiftCards);
                                        if (allLists != null)
                                        {
                                            LiabilityList = new ObservableCollection<LiablityEventModel>(allLists);
                                        }
                                    }
                                    if (IsOnlineEventTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.OnlineEvents);
                                    }
                                    if (IsBanquetTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.Banquets);
                                    }
                                    if (IsGolfOutingTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.GolfOutings);
                                    }
                                    if (IsGolfLeagueTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.GolfLeagues);
                                    }
                                    if (IsTeeTimeTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.TeeTimes);
                                    }
                                    if (IsGiftCardTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.GiftCards);
                                    }
                                    if (IsOnlineEventTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.OnlineEvents);
                                    }
                                    if (IsActivityOutingTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.ActivityOutings);
                                    }
                                    if (IsActivityLeagueTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.ActivityLeagues);
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(response.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Stop);
                                }
                                IsBusy = false;
                            }));
                        }
                    }
                    else
                    {
                        IsBusy = false;
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Runs on tab changes. It sends an empty customer filter together with the chosen type,
        /// then applies the reply just as the name search does.
        /// </summary>
        public void SearchLiabilityAccountsCollectionByDate(EventType Eventtype)
        {
            try
            {
                IsBusy = true;
                // Clearing the text here also empties any search box bound to SearchCustomer,
                // because the setter raises PropertyChanged.
                SearchCustomer = string.Empty;
                if (Eventtype == EventType.All)
                {
                    SearchEventType = "";
                }
                else
                {
                    SearchEventType = Eventtype.ToString();
                }
                string startDate = Startdate.ToString("yyyy-MM-dd");
                POSDataAccess.GetLiabilityAccounts(GetSelectedClubIds(), startDate, SearchEventType, SearchCustomer, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The same parsing as the other two searches: the Record lists fill
                        // LiabilityDetails, and Message is used when Record is null.
                        LiabilityResponseBody response = Newtonsoft.Json.JsonConvert.DeserializeObject<LiabilityResponseBody>(xx.Content);
                        if (response != null)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                LiabilityDetails = new Liability();
                                LiabilityDetails = response.Record;
                                if (LiabilityDetails != null)
                                {
                                    if (IsAllTabSelected)
                                    {
                                        // The All tab merges the eight categories. Union needs
                                        // every one of them to be non-null and drops any item that
                                        // compares equal to one already taken.
                                        var allLists = LiabilityDetails.OnlineEvents
                                        .Union(LiabilityDetails.Banquets)
                                        .Union(LiabilityDetails.GolfOutings)
                                        .Union(LiabilityDetails.GolfLeagues)
                                        .Union(LiabilityDetails.ActivityOutings)
                                        .Union(LiabilityDetails.ActivityLeagues)
                                        .Union(LiabilityDetails.TeeTimes)
                                        .Union(LiabilityDetails.GiftCards);
                                        if (allLists != null)
                                        {
                                            LiabilityList = new ObservableCollection<LiablityEventModel>(allLists);
                                        }
                                    }
                                    if (IsOnlineEventTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.OnlineEvents);
                                    }
                                    if (IsBanquetTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.Banquets);
                                    }
                                    if (IsGolfOutingTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.GolfOutings);
                                    }
                                    if (IsGolfLeagueTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.GolfLeagues);
                                    }
                                    if (IsTeeTimeTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.TeeTimes);
                                    }
                                    if (IsGiftCardTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.GiftCards);
                                    }
                                    if (IsOnlineEventTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.OnlineEvents);
                                    }
                                    if (IsActivityOutingTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.ActivityOutings);
                                    }
                                    if (IsActivityLeagueTabSelected)
                                    {
                                        LiabilityList = new ObservableCollection<LiablityEventModel>(LiabilityDetails.ActivityLeagues);
                                    }
                                }
                                else
                                {
                                    // A null Record shows the server's Message, and the rows from
                                    // the previous reply stay on screen.
                                    MessageBox.Show(response.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Stop);
                                }
                                IsBusy = false;
                            }));
                        }
                    }
                    else
                    {
                        // Non-200, non-401 replies are reported without looking at the body.
                        IsBusy = false;
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// On Clear Search
        /// </summary>
        private void OnClearSearch()
        {
            // Resets the filters to their load-time values: today's date, no customer text and the
            // current club.
            Startdate = DateTime.Now;
            SearchCustomer = string.Empty;
            // Called directly because Eventtype is not reassigned here, so its setter would not
            // reset the club.
            SetSelectedClubToCurrentClub();
            // The name search then sends the just-cleared customer text and keeps the current
            // tab's type.
            SearchLiabilityAccountsCollectionByName(Eventtype);
        }

        /// <summary>
        /// On Export to Excel Command
        /// </summary>
        private void OnExportToExcelCommand()
        {
            // Export runs only after a reply with a record. The rows come from LiabilityList, so
            // the file holds just the current tab's list.
            if (LiabilityDetails != null)
            {
                // Each row becomes text columns. Dates are converted to local time and written
                // with the MMM-dd-yyyy pattern, and a null date stays null. Amounts are "$"
                // followed by the value's default ToString under the current culture. The file
                // name gets a day-month-year-hour-minute-second suffix, with hh on the 12-hour
                // clock.
                ExcelUtility.WriteDataTableToExcel(
                    ListToDatatableConvertUtility.ConvertToDataTable(LiabilityList.Select(x => new
                    {
                        DateOfAccured = x.DateOfAccured?.ToLocalTime().ToString("MMM-dd-yyyy"),
                        Type = x.Type ?? null,
                        Title = x.Title ?? null,
                        CustomerName = x.CustomerName ?? null,
                        ClubName = x.ClubName ?? null,
                        Total = "$" + x.Total.ToString(),
                        DepositedAmount = "$" + x.DepositedAmount.ToString(),
                        BalanceDue = "$" + x.BalanceDue.ToString(),
                        CreditDue = "$" + x.CreditDue.ToString(),
                        AnticipatedDate = x.AnticipatedDate?.ToLocalTime().ToString("MMM-dd-yyyy")

                    }).ToList()), "Liability Report", "liability_report_" + DateTime.Now.ToString("ddMMyyhhmmss"), "liability_report");
            }
        }

    }

}
