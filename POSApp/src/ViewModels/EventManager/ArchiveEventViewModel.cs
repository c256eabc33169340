/*
 * Loads archived events for the selected club from a remote service one page at a time and exposes
 * them to a WPF view in two lists. Online events fill AllEvents as CourseEvent items, while
 * banquet, golf outing and golf league events share CalendarEvents as BanquetEvent items. Each tab
 * setter arms a per-type "loaded first time" flag, and the matching OnPopulate method reads that
 * flag to decide whether to restart at page one with an emptied list. It then requests a page and
 * merges the results on the UI dispatcher, skipping IDs it already holds. Edit dialogs either
 * patch the edited item in place or trigger a reload, and un-archiving reloads the affected type
 * from page one.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.DialogWindows.Settings;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.Models;
using POSApp.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data.Repository;
using POSApp.Views.Settings;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using System.Windows;
using Xceed.Wpf.Toolkit;
using System.Net;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Registered with MEF under its own type. The imported EventAggregator is filled in by
    /// composition after the constructor runs, so it is only read later, when an edit dialog is
    /// opened.
    /// </summary>
    [Export(typeof(ArchiveEventViewModel))]
    public class ArchiveEventViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts true and is only ever assigned true in this class, so the guard in GetNextPage
        /// lets every next-page request through.
        /// </summary>
        private bool isLoadedFirstTime = true;
        /// <summary>
        /// Sent as the page size in every GetArchiveEvent request. The handler that runs after an
        /// online edit resets it to 25.
        /// </summary>
        public int? pageSize = 25;
        public int? currentPage = 1;
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        DateTime currentSelectedDate;
        /// <summary>
        /// The four per-type flags share one rule. When a flag is true, the next load of that type
        /// resets CurrentPage to 1 and empties that type's list before requesting. A successful
        /// load clears the flag, so later calls append further pages instead. The online and league
        /// flags start true, the banquet and outing flags start false.
        /// </summary>
        bool isOnlineLoadedFirstTime;
        bool isBanquetLoadedFirstTime;
        bool isOutingLoadedFirstTime;
        bool isBusy;
        bool iscolmn;
        bool isLeagueLoadedFirstTime = true;
        System.Windows.Visibility previousButtonVisibility;
        System.Windows.Visibility nextButtonVisibility;
        bool isAllTabSelected;
        bool isOnlineEventsTabSelected;
        bool isBanquetsTabSelected;
        bool isGolfOutingTabSelected;
        bool isGolfLeagueTabSelected;
        ObservableCollection<BanquetEvent> banquetEventList;
        ObservableCollection<BanquetEvent> calendarEvents;
        ObservableCollection<CourseEvent> allEvents;
        /// <summary>
        /// These dialog windows are kept in fields so the AfterEdit handlers, which receive only
        /// the edited data, can close the dialog that raised them.
        /// </summary>
        BanquetAddNewEventWindow banquetAddNewEventWindow;
        GolfOutingAddNewEventWindow golfOutingAddNewEventWindow;
        AddGolfLeague addgolfleague;
        AddEditEventsWindow window;
        private int? _currentPage = 1;
        public int? CurrentPage
        {
            get => _currentPage;
            // Recomputes both paging button visibilities from the new page and the current
            // TotalPages. With TotalPages 3, setting page 3 collapses Next, and setting page 1
            // collapses Previous. At start TotalPages is 0, so page 1 leaves Next visible. Because
            // only this setter reads TotalPages, the load callbacks assign TotalPages before
            // CurrentPage, so the visibility reflects the new total.
            set
            {
                _currentPage = value;
                if (CurrentPage == TotalPages)
                {
                    NextButtonVisibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    NextButtonVisibility = System.Windows.Visibility.Visible;
                }
                if (CurrentPage == 1)
                {
                    PreviousButtonVisibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    PreviousButtonVisibility = System.Windows.Visibility.Visible;
                }
                RaisePropertyChanged(() => this.CurrentPage);
            }
        }
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged(() => this.IsBusy);
            }
        }
        public DateTime CurrentSelectedDate
        {
            get { return currentSelectedDate; }
            set
            {
                currentSelectedDate = value;
                RaisePropertyChanged(() => this.CurrentSelectedDate);
            }
        }
        private int? _totalPages = 0;
        /// <summary>
        /// Assigning this does not refresh button visibility by itself. The visibility only changes
        /// on the next CurrentPage assignment.
        /// </summary>
        public int? TotalPages
        {
            get => _totalPages;
            set
            {
                _totalPages = value;
                RaisePropertyChanged(() => this.TotalPages);
            }
        }
        /// <summary>
        /// Set false after online records are merged and true after banquet, outing or league
        /// records are merged. It therefore records which of the two lists was filled most
        /// recently.
        /// </summary>
        public bool Iscolmn
        {
            get { return iscolmn; }
            set
            {
                iscolmn = value;
                RaisePropertyChanged(() => this.Iscolmn);
            }
        }
        public System.Windows.Visibility PreviousButtonVisibility
        {
            get { return previousButtonVisibility; }
            set
            {
                previousButtonVisibility = value;
                RaisePropertyChanged(() => this.PreviousButtonVisibility);
            }
        }

        public System.Windows.Visibility NextButtonVisibility
        {
            get { return nextButtonVisibility; }
            set
            {
                nextButtonVisibility = value;
                RaisePropertyChanged(() => this.NextButtonVisibility);
            }
        }
        public bool IsAllTabSelected
        {
            get { return isAllTabSelected; }
            set
            {
                // Selecting the All tab arms the online flag, so the online load that follows
                // starts again from page 1 with an emptied AllEvents.
                isAllTabSelected = value;
                if (IsAllTabSelected)
                {
                    isOnlineLoadedFirstTime = true;
                }
                RaisePropertyChanged(() => this.IsAllTabSelected);
            }
        }

        public bool IsOnlineEventsTabSelected
        {
            get { return isOnlineEventsTabSelected; }
            set
            {
                isOnlineEventsTabSelected = value;
                // Only a true value has side effects: it arms this type's flag and clears the All
                // tab. Deselecting a tab leaves every flag unchanged. The three setters below
                // follow the same pattern.
                if (IsOnlineEventsTabSelected)
                {
                    isOnlineLoadedFirstTime = true;
                    IsAllTabSelected = false;
                }
                RaisePropertyChanged(() => this.IsOnlineEventsTabSelected);
            }
        }
        public bool IsBanquetsTabSelected
        {
            get { return isBanquetsTabSelected; }
            set
            {
                isBanquetsTabSelected = value;
                if (IsBanquetsTabSelected)
                {
                    isBanquetLoadedFirstTime = true;
                    IsAllTabSelected = false;
                }
                RaisePropertyChanged(() => this.IsBanquetsTabSelected);
            }
        }
        public bool IsGolfOutingTabSelected
        {
            get { return isGolfOutingTabSelected; }
            set
            {
                isGolfOutingTabSelected = value;
                if (isGolfOutingTabSelected)
                {
                    isOutingLoadedFirstTime = true;
                    IsAllTabSelected = false;
                }
                RaisePropertyChanged(() => this.IsGolfOutingTabSelected);
            }
        }
        public bool IsGolfLeagueTabSelected
        {
            get { return isGolfLeagueTabSelected; }
            set
            {
                isGolfLeagueTabSelected = value;
                if (isGolfLeagueTabSelected)
                {
                    isLeagueLoadedFirstTime = true;
                    IsAllTabSelected = false;
                }
                RaisePropertyChanged(() => this.IsGolfLeagueTabSelected);
            }
        }

        /// <summary>
        /// In this class this list is only ever cleared, which happens in the un-archive callback.
        /// </summary>
        public ObservableCollection<BanquetEvent> BanquetEventList
        {
            get { return banquetEventList; }
            set
            {
                banquetEventList = value;
                RaisePropertyChanged(() => this.BanquetEventList);
            }
        }

        /// <summary>
        /// One list shared by the banquet, golf outing and golf league loads. Switching among those
        /// three types restarts it only when the target type's flag is armed.
        /// </summary>
        public ObservableCollection<BanquetEvent> CalendarEvents
        {
            get { return calendarEvents; }
            set
            {
                calendarEvents = value;
                RaisePropertyChanged(() => this.CalendarEvents);
            }
        }
        public ObservableCollection<CourseEvent> AllEvents
        {
            get { return allEvents; }
            set
            {
                allEvents = value;
                RaisePropertyChanged(() => this.AllEvents);
            }
        }
        /// <summary>
        /// DeleteEventCommand is bound to OnDeleteEvent, which un-archives the event rather than
        /// deleting it.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand DeleteEventCommand { get; set; }
        public ICommand EditEventCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand SubscribeCommand { get; set; }
        public ICommand OnlineEventCommand { get; set; }
        public ICommand BanquetEventCommand { get; set; }
        public ICommand GolfOutingCommand { get; set; }
        public ICommand GolfLeagueCommand { get; set; }
        /// <summary>
        /// Arms the online flag before the view loads, so the first online request starts at page
        /// 1. It also binds each command to its handler.
        /// </summary>
        public ArchiveEventViewModel()
        {
            CurrentSelectedDate = DateTime.Now;
            isOnlineLoadedFirstTime = true;
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            SubscribeCommand = new DelegateCommand<object>(SubscribeEvent);
            DeleteEventCommand = new DelegateCommand<object>(OnDeleteEvent);
            EditEventCommand = new DelegateCommand<object>(OnEditEvent);
            EditCommand = new DelegateCommand<object>(EditEvent);
            OnlineEventCommand = new DelegateCommand(OnPopulateOnlineEvents);
            BanquetEventCommand = new DelegateCommand(OnPopulateBanquets);
            GolfOutingCommand = new DelegateCommand(OnPopulateGolfOuting);
            GolfLeagueCommand = new DelegateCommand(OnPopulateGolfLeague);
        }

        /// <summary>
        /// Selecting the All tab also arms the online flag, and the first page of online events is
        /// then requested.
        /// </summary>
        private void OnViewLoaded()
        {
            IsAllTabSelected = true;
            OnPopulateOnlineEvents();
        }

        /// <summary>
        /// Clears CalendarEvents on every call so the view shows only online events. AllEvents is
        /// emptied only when the online flag is armed; otherwise the next page is merged into the
        /// existing list.
        /// </summary>
        public void OnPopulateOnlineEvents()
        {
            if (isOnlineLoadedFirstTime)
            {
                CurrentPage = 1;
                AllEvents = null;
            }
            CalendarEvents = null;
            IsBusy = true;
            // The anonymous object's member names, CourseID, Type, pageSize and CurrentPage,
            // become the request values. CurrentPage is read when the call is made, so GetNextPage
            // must raise it before calling this method.
            POSApp.Data.Repository.POSDataAccess.GetArchiveEvent(new { CourseID = ApplicationData.Instance.SelectedCourse.Club.ClubId, Type = "Online", pageSize, CurrentPage }, yy =>
            {
                // The response is handled in this order. A 401 logs the user out. A 200 is parsed
                // and merged. Any other status clears IsBusy and shows a generic message box.
                IsBusy = true;
                if (yy.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                if (yy.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    CourseEventListResponse res = JsonConvert.DeserializeObject<CourseEventListResponse>(yy.Content);

                    // Any Status other than 1 on a 200 response ends the call with IsBusy cleared
                    // and nothing merged or shown.
                    if (res.Status == 1)
                    {
                        // The merge is queued on the application dispatcher so the bound
                        // collection and paging properties change on the UI thread. IsBusy is
                        // cleared below as soon as the work is queued, which can be before the
                        // merge has run.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {

                                // A null or empty Record merges nothing and leaves the online flag
                                // armed, so the next online call restarts at page 1 again.
                                if (res.Record != null && res.Record.Count > 0)
                                {
                                    var rr = new ObservableCollection<CourseEvent>(res.Record);
                                    if (AllEvents == null)
                                    {
                                        AllEvents = new ObservableCollection<CourseEvent>();
                                    }
                                    foreach (CourseEvent data in rr)
                                    {

                                        // Records are deduplicated by ID. If page 2 returns an
                                        // event already added from page 1, the list keeps only the
                                        // first copy.
                                        if (!AllEvents.Any(x => x.ID == data.ID))
                                        {
                                            AllEvents.Add(data);

                                        }

                                    }
                                    // The page number comes from the server rather than from the
                                    // requested value. TotalPages is assigned first so the
                                    // CurrentPage setter computes Next visibility against the new
                                    // total.
                                    this.TotalPages = res.TotalPages;
                                    this.CurrentPage = res.Page;
                                    this.Iscolmn = false;

                                    isOnlineLoadedFirstTime = false;
                                }
                            }


                                ));

                    }
                    IsBusy = false;
                    return;
                }
                IsBusy = false;
                System.Windows.MessageBox.Show("Something went wrong");
                return;
            });
        }
        /// <summary>
        /// Works like OnPopulateOnlineEvents with Type "Banquet", except that it fills
        /// CalendarEvents from res.Record.Events and always clears AllEvents. Unlike the online
        /// path, it runs the merge and clears the flag after any Status 1 reply, even when no
        /// events come back.
        /// </summary>
        public void OnPopulateBanquets()
        {
            if (isBanquetLoadedFirstTime)
            {
                CurrentPage = 1;
                CalendarEvents = null;
            }
            AllEvents = null;
            IsBusy = true;
            POSApp.Data.Repository.POSDataAccess.GetArchiveEvent(new { CourseID = ApplicationData.Instance.SelectedCourse.Club.ClubId, Type = "Banquet", pageSize, CurrentPage }, xx =>
            {
                IsBusy = true;
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    BanquetEventResponse res = JsonConvert.DeserializeObject<BanquetEventResponse>(xx.Content);

                    if (res.Status == 1)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                           {
                               if (CalendarEvents == null)
                               {
                                   CalendarEvents = new ObservableCollection<BanquetEvent>();
                               }
                               foreach (BanquetEvent data in res.Record.Events.ToList())

                               {

                                   // This reads the backing field, which at this point holds the
                                   // same collection as CalendarEvents because of the null check
                                   // just above.
                                   if (!this.calendarEvents.Any(x => x.ID == data.ID))
                                   {
                                       CalendarEvents.Add(data);

                                   }

                               }
                               this.TotalPages = res.TotalPages;
                               this.CurrentPage = res.Page;
                               this.Iscolmn = true;

                               // Clearing the flag makes the next call for this type, such as a
                               // next-page request, append to CalendarEvents instead of resetting
                               // it.
                               isBanquetLoadedFirstTime = false;
                            }
                            ));
                    }

                    IsBusy = false;

                    return;
                }
                IsBusy = false;
                System.Windows.MessageBox.Show("Something went wrong");
                return;
            });
        }
        /// <summary>
        /// Same flow as OnPopulateBanquets, but with Type "GolfOuting" and the outing flag. It
        /// shares CalendarEvents with the other two calendar types.
        /// </summary>
        public void OnPopulateGolfOuting()
        {
            if (isOutingLoadedFirstTime)
            {
                CurrentPage = 1;
                CalendarEvents = null;
            }
            AllEvents = null;
            IsBusy = true;
            POSApp.Data.Repository.POSDataAccess.GetArchiveEvent(new { CourseID = ApplicationData.Instance.SelectedCourse.Club.ClubId, Type = "GolfOuting", pageSize, CurrentPage }, xx =>
            {
                IsBusy = true;
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    BanquetEventResponse res = JsonConvert.DeserializeObject<BanquetEventResponse>(xx.Content);

                    if (res.Status == 1)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (CalendarEvents == null)
                            {
                                CalendarEvents = new ObservableCollection<BanquetEvent>();
                            }
                            foreach (BanquetEvent data in res.Record.Events.ToList())

                            {

                                if (!this.calendarEvents.Any(x => x.ID == data.ID))
                                {
                                    CalendarEvents.Add(data);

                                }

                            }
                            this.TotalPages = res.TotalPages;
                            this.CurrentPage = res.Page;
                            this.Iscolmn = true;
                            isOutingLoadedFirstTime = false;
                            }
                            ));
                    }

                    IsBusy = false;

                    return;
                }
                IsBusy = false;
                System.Windows.MessageBox.Show("Something went wrong");
                return;
            });
        }
        /// <summary>
        /// Same flow as OnPopulateBanquets, but with Type "GolfLeague" and the league flag. Because
        /// that flag starts true, the first league load always begins at page 1.
        /// </summary>
        public void OnPopulateGolfLeague()
        {
            if (isLeagueLoadedFirstTime)
            {
                CurrentPage = 1;
                CalendarEvents = null;
            }
            AllEvents = null;
            IsBusy = true;
            POSApp.Data.Repository.POSDataAccess.GetArchiveEvent(new { CourseID = ApplicationData.Instance.SelectedCourse.Club.ClubId, Type = "GolfLeague", pageSize, CurrentPage }, xx =>
            {
                IsBusy = true;
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    BanquetEventResponse res = JsonConvert.DeserializeObject<BanquetEventResponse>(xx.Content);

                    if (res.Status == 1)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (CalendarEvents == null)
                            {
                                CalendarEvents = new ObservableCollection<BanquetEvent>();
                            }
                            foreach (BanquetEvent data in res.Record.Events.ToList())

                            {

                                if (!this.calendarEvents.Any(x => x.ID == data.ID))
                                {
                                    CalendarEvents.Add(data);

                                }
                            }
                            this.TotalPages = res.TotalPages;
                            this.CurrentPage = res.Page;
                            this.Iscolmn = true;
                            isLeagueLoadedFirstTime = false;
                            }
                            ));
                    }

                    IsBusy = false;

                    return;
                }
                IsBusy = false;
                System.Windows.MessageBox.Show("Something went wrong");
                return;
            });
        }
        /// <summary>
        /// Raises CurrentPage by one, then reloads whichever tab is selected, checking in the order
        /// banquets, outing, league, and falling back to online for the All and Online tabs. The
        /// previous successful load cleared that tab's flag, so the new page is appended. For
        /// example, at page 2 this requests page 3, and the reply's Page then overwrites
        /// CurrentPage.
        /// </summary>
        public void GetNextPage()
        {
            if (isLoadedFirstTime)
            {
                CurrentPage = CurrentPage + 1;
                if (IsBanquetsTabSelected)
                {
                    OnPopulateBanquets();
                }
                else if (IsGolfOutingTabSelected)
                {
                    OnPopulateGolfOuting();
                }
                else if (IsGolfLeagueTabSelected)
                {
                    OnPopulateGolfLeague();
                }
                else
                {
                    this.OnPopulateOnlineEvents();
                }

            }
        }
        /// <summary>
        /// Only lowers the page number and updates button visibility. No request is made and the
        /// records already loaded stay in the list.
        /// </summary>
        public void GetPreviousPage()
        {
            CurrentPage = CurrentPage - 1;
        }
        /// <summary>
        /// Chooses one of three modal dialogs by the event's FenvoriaEventType, and the three type
        /// strings are distinct, so at most one branch runs. Each dialog's view model raises
        /// AfterEdit, and the matching handler below patches the list item and closes the dialog.
        /// The handler is subscribed before ShowDialog because ShowDialog blocks until the dialog
        /// closes.
        /// </summary>
        private void OnEditEvent(object obj)
        {

            BanquetEvent banquetEvent = obj as BanquetEvent;
            if (banquetEvent.FenvoriaEventType == "Banquet")
            {

                banquetAddNewEventWindow = new BanquetAddNewEventWindow(banquetEvent, EventAggregator);
                banquetAddNewEventWindow.DataContext = banquetAddNewEventWindow.viewModel;
                banquetAddNewEventWindow.viewModel.AfterEdit += new EventHandler(this.ViewModel_AfterEditBanquet);
                banquetAddNewEventWindow.Owner = System.Windows.Application.Current.MainWindow;
                banquetAddNewEventWindow.ShowDialog();

            }
            if (banquetEvent.FenvoriaEventType == "GolfOuting")
            {
                golfOutingAddNewEventWindow = new GolfOutingAddNewEventWindow(banquetEvent, EventAggregator);
                golfOutingAddNewEventWindow.DataContext = golfOutingAddNewEventWindow.viewModel;
                golfOutingAddNewEventWindow.viewModel.AfterEdit += new EventHandler(this.ViewModel_AfterEditGolfOuting);
                golfOutingAddNewEventWindow.Owner = System.Windows.Application.Current.MainWindow;
                golfOutingAddNewEventWindow.ShowDialog();

            }
            if (banquetEvent.FenvoriaEventType == "GolfLeague")
            {
                // The league dialog also reports golfer fee changes through
                // AfterEditGolferDetails, which updates the listed event's amounts without closing
                // the dialog.
                addgolfleague = new AddGolfLeague(banquetEvent, EventAggregator);
                addgolfleague.viewModel.IsOtherTabsEnable = true;
                addgolfleague.viewModel.AfterEdit += new EventHandler(this.ViewModel_AfterEdiGolfLeaguet);
                addgolfleague.viewModel.AfterEditGolferDetails += new EventHandler(this.ViewModel_AfterEditGolferDetails);
                addgolfleague.Owner = System.Windows.Application.Current.MainWindow;
                addgolfleague.ShowDialog();


            }
        }

        /// <summary>
        /// Opens the online event editor in Edit mode. Its AfterEdit handler reloads the list and
        /// closes the window. When ShowDialog returns with a true DialogResult, the online list is
        /// reloaded once more.
        /// </summary>
        private void EditEvent(object obj)
        {
            CourseEvent courseEvent = obj as CourseEvent;


            window = new AddEditEventsWindow(WindowMode.Edit, courseEvent);
            window.Owner = System.Windows.Application.Current.MainWindow;
            var dd = window.DataContext;
            window.viewModel.AfterEdit += new EventHandler(this.ViewModel_AfterEditonline);
            window.Owner = System.Windows.Application.Current.MainWindow;
            window.ShowDialog();
            if (window.DialogResult.GetValueOrDefault())
            {

                OnPopulateOnlineEvents();
            }
        }

        /// <summary>
        /// Updates the listed league event's amounts from the golfer details the dialog reports,
        /// matched by EventId. The balance is the total minus the deposit, with a null deposit
        /// treated as 0, and floored at 0. A total of 500 with a deposit of 650 gives -150 and is
        /// stored as 0. A total of 500 with no deposit gives 500. A null total makes the comparison
        /// false, so 0 is stored.
        /// </summary>
        private void ViewModel_AfterEditGolferDetails(object sender, EventArgs e)
        {
            var xx = sender as GolfLeagueEditResponse.GolferDetailRootObject;
            if (xx != null)
            {
                BanquetEvent EditedItem = this.CalendarEvents.Where(x => x.ID == xx.EventId).FirstOrDefault();
                if (EditedItem != null && EditedItem.EventBanquetProfile != null)
                {
                    EditedItem.EventBanquetProfile.TotalAmount = xx.TotalLeagueFee;
                    decimal? bl = EditedItem.EventBanquetProfile.TotalAmount - (EditedItem.EventBanquetProfile.DepositedAmount ?? 0);
                    EditedItem.EventBanquetProfile.BalanceAmount = bl > 0 ? bl : 0;
                }
            }
        }

        /// <summary>
        /// Resets paging and replaces AllEvents with an empty list, so the reload fills it from
        /// page 1 even when the online flag is not armed. The reload and the window close are
        /// queued on the dispatcher, and the blocked ShowDialog in EditEvent returns once the close
        /// runs.
        /// </summary>
        private void ViewModel_AfterEditonline(object sender, EventArgs e)
        {
            pageSize = 25;
            CurrentPage = 1;
            AllEvents = new ObservableCollection<CourseEvent>();
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.OnPopulateOnlineEvents();
                isLoadedFirstTime = true;
                window.Close();
            }
             ));
        }
        /// <summary>
        /// The dialog passes the edited event as sender. Its values are copied into the instance
        /// already held by CalendarEvents, found by ID, so the bound row updates without a reload.
        /// The dialog is then closed, which returns control from ShowDialog in OnEditEvent.
        /// </summary>
        private void ViewModel_AfterEditBanquet(object sender, EventArgs e)
        {

            BanquetEvent data = sender as BanquetEvent;

            if (data != null)
            {
                BanquetEvent EditedItem = this.CalendarEvents.Where(x => x.ID == data.ID).FirstOrDefault();
                this.deepcopy(EditedItem, data);
            }
            isLoadedFirstTime = true;
            banquetAddNewEventWindow.Close();
        }
        /// <summary>
        /// Same in-place update and close as the banquet handler, for the golf outing dialog.
        /// </summary>
        private void ViewModel_AfterEditGolfOuting(object sender, EventArgs e)
        {
            BanquetEvent data = sender as BanquetEvent;

            if (data != null)
            {
                BanquetEvent EditedItem = this.CalendarEvents.Where(x => x.ID == data.ID).FirstOrDefault();
                this.deepcopy(EditedItem, data);
            }
            isLoadedFirstTime = true;
            golfOutingAddNewEventWindow.Close();
        }
        /// <summary>
        /// Same in-place update and close as the banquet handler, for the golf league dialog.
        /// </summary>
        private void ViewModel_AfterEdiGolfLeaguet(object sender, EventArgs e)
        {
            BanquetEvent data = sender as BanquetEvent;

            if (data != null)
            {
                BanquetEvent EditedItem = this.CalendarEvents.Where(x => x.ID == data.ID).FirstOrDefault();
                this.deepcopy(EditedItem, data);
            }
            isLoadedFirstTime = true;
            addgolfleague.Close();
        }

        /// <summary>
        /// Shows the subscriber list for an online event as a modal popup owned by the main window.
        /// Nothing in this view model changes afterwards.
        /// </summary>
        private void SubscribeEvent(object obj)
        {
            CourseEvent courseEvent = obj as CourseEvent;
            int Id = courseEvent.ID;
            SubscribersListPopup dialog = new SubscribersListPopup(courseEvent);
            dialog.Owner = System.Windows.Application.Current.MainWindow;

            dialog.ShowDialog();


        }

        /// <summary>
        /// Accepts either a CourseEvent or a BanquetEvent, and the ID is taken from whichever cast
        /// succeeded. After the user confirms, the event is un-archived on the server. On a 200
        /// reply, the Status and Message fields are read from the JSON body.
        /// </summary>
        private void OnDeleteEvent(object obj)
        {
            CourseEvent courseEvent = obj as CourseEvent;
            BanquetEvent eventobj = obj as BanquetEvent;
            long id = 0;
            if (courseEvent == null)
            {
                id = eventobj.ID;
            }

            if (eventobj == null)
            {
                id = courseEvent.ID;
            }
            MessageBoxResult reason = System.Windows.MessageBox.Show("Are you sure?", "UnArchive Confirmation", System.Windows.MessageBoxButton.YesNo);
            if (reason == System.Windows.MessageBoxResult.Yes)
            {
                IsBusy = true;
                POSApp.Data.Repository.POSDataAccess.UnArchiveEvent(id, xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        JObject objBody = JObject.Parse(xx.Content);

                        long status = long.Parse(((JValue)objBody.SelectToken("Status")).ToString());
                        String message = ((JValue)objBody.SelectToken("Message")).ToString();
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                           {
                               {
                                   this.BanquetEventList = null;
                                   CurrentPage = 1;
                                   // Arming all four flags makes the next load of any type restart
                                   // at page 1 with an emptied list, because the un-archived event
                                   // should no longer appear in the archive pages already loaded.
                                   isOnlineLoadedFirstTime = isBanquetLoadedFirstTime = isOutingLoadedFirstTime = isLeagueLoadedFirstTime = true;
                                   // Only the list that held the event is reloaded: the calendar
                                   // type named by FenvoriaEventType for a BanquetEvent, or the
                                   // online list for a CourseEvent.
                                   if (courseEvent == null)
                                   {
                                       if (eventobj.FenvoriaEventType == "Banquet")
                                       {
                                           OnPopulateBanquets();
                                       }
                                       if (eventobj.FenvoriaEventType == "GolfOuting")
                                       {
                                           OnPopulateGolfOuting();
                                       }
                                       if (eventobj.FenvoriaEventType == "GolfLeague")
                                       {
                                           OnPopulateGolfLeague();
                                       }
                                   }
                                   if (eventobj == null)
                                   {
                                       this.OnPopulateOnlineEvents();
                                   }
                                   // The server's Message text is shown as an alert for 2000 ms
                                   // once the reload has been started.
                                   POSApp.Common.AlertManager.ShowAlert(message, null, 2000);
                                   IsBusy = false;
                               }
                           }));
                        return;
                    }
                    System.Windows.MessageBox.Show("Something went wrong");
                    return;
                });
            }
        }
        /// <summary>
        /// Assigns each listed property from data onto eventData one by one, so the object already
        /// bound in CalendarEvents reflects the edit. Reference-typed values such as
        /// EventBanquetProfile are assigned as references, so both instances share them afterwards.
        /// Any property missing from this list keeps its old value.
        /// </summary>
        void deepcopy(BanquetEvent eventData, BanquetEvent data)
        {
            eventData.Title = data.Title;
            eventData.AddOn = data.AddOn;
            eventData.BannerImage = data.BannerImage;
            eventData.CourseId = data.CourseId;
            eventData.Customers = data.Customers;
            eventData.EndDate = data.EndDate;
            eventData.EndTime = data.EndTime;
            eventData.EventActivities = data.EventActivities;
            eventData.EventBanquetProfile = data.EventBanquetProfile;
            eventData.EventDescription = data.EventDescription;
            eventData.FenvoriaEventType = data.FenvoriaEventType;
            eventData.ID = data.ID;
            eventData.Instruction = data.Instruction;
            eventData.Menu = data.Menu;
            eventData.SignUpFee = data.SignUpFee;
            eventData.StartDate = data.StartDate;
            eventData.StartTime = data.StartTime;
            eventData.Status = data.Status;
            eventData.Type = data.Type;
            eventData.Venue = data.Venue;
            eventData.IsTaxExempt = data.IsTaxExempt;
        }
    }
}
