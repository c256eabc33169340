/*
 * Loads the club's membership payment records from the server, page by page, into
 * MembershipLedgerList, filtered by SearchTerm. The constructor, the search command and the clear
 * command all restart at page 1. That start swaps in an empty collection and sets
 * ShouldScrollToTop. GetNextPage appends the page after CurrentPage. Each successful reply is
 * applied on the UI dispatcher, where the rows are added, CurrentPage and TotalPages are taken
 * from the server and IsBusy is cleared.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Member;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Members
{
    /// <summary>
    /// Pages through the membership payments of the club, with a search term.
    /// </summary>
    [Export(typeof(PaymentHistoryViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PaymentHistoryViewModel : ViewModelBase
    {
        /// <summary>
        /// Number of rows asked for in each request, passed to the server together with the page
        /// number.
        /// </summary>
        const int PageSize = 50;
        public ICommand SearchCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }

        public PaymentHistoryViewModel()
        {
            SearchCommand = new DelegateCommand(OnSearch);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            MembershipLedgerList = new ObservableCollection<MembershipLedger>();
            CurrentPage = 1;
            TotalPages = 0;
            // The first load runs at construction, so the list fills as soon as the view model
            // exists, provided a course with a club is selected.
            LoadPage(1);
        }

        ObservableCollection<MembershipLedger> membershipLedgerList;
        public ObservableCollection<MembershipLedger> MembershipLedgerList
        {
            get { return membershipLedgerList; }
            set { membershipLedgerList = value; RaisePropertyChanged("MembershipLedgerList"); }
        }

        string searchTerm;
        public string SearchTerm
        {
            get { return searchTerm; }
            set { searchTerm = value; RaisePropertyChanged("SearchTerm"); }
        }

        bool shouldScrollToTop;
        public bool ShouldScrollToTop
        {
            get { return shouldScrollToTop; }
            set { shouldScrollToTop = value; RaisePropertyChanged("ShouldScrollToTop"); }
        }

        bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        int? currentPage;
        public int? CurrentPage
        {
            get { return currentPage; }
            set { currentPage = value; RaisePropertyChanged("CurrentPage"); }
        }

        int? totalPages;
        public int? TotalPages
        {
            get { return totalPages; }
            set { totalPages = value; RaisePropertyChanged("TotalPages"); }
        }

        void OnSearch()
        {
            LoadPage(1);
        }

        void OnClearSearch()
        {
            SearchTerm = null;
            LoadPage(1);
        }

        public void GetNextPage()
        {
            // While a load is running IsBusy turns this into a no-op, so repeated calls from the
            // view can't start overlapping requests; with CurrentPage null it asks for page 1.
            if (!IsBusy)
                LoadPage((CurrentPage ?? 0) + 1);
        }

        void LoadPage(int page)
        {
            // Without a selected course and club no request is made, and IsBusy keeps its previous
            // value.
            if (ApplicationData.Instance.SelectedCourse?.Club == null)
                return;
            IsBusy = true;
            // Page 1 starts a fresh list: a new collection instance replaces the old one, raising
            // MembershipLedgerList changed, and the view is asked to scroll to the top; any other
            // page appends to the current collection.
            if (page == 1)
            {
                ShouldScrollToTop = true;
                MembershipLedgerList = new ObservableCollection<MembershipLedger>();
            }
            POSDataAccess.GetMembershipListByClubId(SearchTerm, ApplicationData.Instance.SelectedCourse.Club.ClubId, "GF_MembershipPayment", page, PageSize, null, null, true, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<MembershipLedgerResponseBody>(xx.Content);
                    // Rows are added on the UI dispatcher because the collection is bound to the
                    // view, while this callback is not guaranteed to run on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Only a reply with Status 1 and a record is applied; anything else leaves
                        // the rows and page counters unchanged, though IsBusy is still cleared
                        // below.
                        if (response.Record != null && response.Status == 1)
                        {
                            if (response.Record.MembershipLedgers != null)
                            {
                                foreach (var item in response.Record.MembershipLedgers)
                                {
                                    MembershipLedgerList.Add(item);
                                }
                            }
                            TotalPages = response.TotalPages;
                            // Page numbering follows the server's reply, so the next GetNextPage
                            // asks for response.Page + 1.
                            CurrentPage = response.Page;
                        }
                        IsBusy = false;
                    }));
                }
                else
                {
                    // Any status other than 401 or 200 ends the load with a generic message.
                    IsBusy = false;
                    HandleResponseMessage("Something went wrong");
                }
            });
        }
    }
}
