/*
 * Shows the selected club's pending clock-ins as a list that grows while it is scrolled, fetched
 * 50 rows per page. Refresh runs both on view load and on the refresh command: it empties the
 * list, resets paging and loads page 1. NextPageCommandHandler, called by the view, fetches the
 * page after CurrentPage while one remains. Each reply appends its rows on the UI dispatcher and
 * takes CurrentPage and TotalPages from the server, so the server's counts decide when paging
 * stops.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The users' clock-ins still waiting for a clock-out, loaded page by page as the list is
    /// scrolled down.
    /// </summary>
    [Export(typeof(UserLogTimePendingListViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class UserLogTimePendingListViewModel : ViewModelBase
    {
        private const int PageSize = 50;

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand RefreshCommand { get; set; }

        private ObservableCollection<UserLogTimePending> pendingList = new ObservableCollection<UserLogTimePending>();
        public ObservableCollection<UserLogTimePending> PendingList
        {
            get { return pendingList; }
            set { pendingList = value; RaisePropertyChanged("PendingList"); }
        }

        public int CurrentPage { get; set; }
        /// <summary>
        /// Starting at 1 while CurrentPage is 0 lets the first next-page call through before any
        /// reply has been seen.
        /// </summary>
        public int TotalPages { get; set; } = 1;

        /// <summary>
        /// Set when the list is reloaded from the first page, so the view scrolls back to the top.
        /// </summary>
        public bool ShouldScrollTop { get; set; }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        [ImportingConstructor]
        public UserLogTimePendingListViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(Refresh);
            RefreshCommand = new DelegateCommand(Refresh);
        }

        private void Refresh()
        {
            CurrentPage = 0;
            TotalPages = 1;
            // Assigning a new collection raises PendingList, so the view rebinds to an empty list.
            PendingList = new ObservableCollection<UserLogTimePending>();
            ShouldScrollTop = true;
            LoadPage(1);
        }

        public void NextPageCommandHandler()
        {
            // IsBusy blocks a second request while one is pending, and CurrentPage < TotalPages
            // stops at the end: after page 3 of 3, further scrolling does nothing.
            if (!IsBusy && CurrentPage < TotalPages)
            {
                LoadPage(CurrentPage + 1);
            }
        }

        private void LoadPage(int page)
        {
            IsBusy = true;
            POSDataAccess.GetPendingListByUser(new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Page = page,
                PageSize = PageSize
            }, x =>
            {
                // Cleared on every reply, including unauthorized and unreadable ones, so paging is
                // never left blocked.
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                var response = x.FetchResponse<UserLogTimePendingListResponse>("Get Pending List");
                if (response != null && response.Record != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        foreach (var item in response.Record)
                        {
                            PendingList.Add(item);
                        }
                        // The page counts come from the reply, not from the page number that was
                        // requested.
                        CurrentPage = response.Page;
                        TotalPages = response.TotalPages;
                    }));
                }
            });
        }
    }
}
