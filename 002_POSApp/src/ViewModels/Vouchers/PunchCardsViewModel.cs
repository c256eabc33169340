using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.Views.Reports;

namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// Pages through the club's active punch cards, searches them and opens a card or its usage.
    /// </summary>
    [Export(typeof(PunchCardsViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PunchCardsViewModel : ViewModelBase
    {
        [Import] public IEventAggregator EventAggregator { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand ViewCommand { get; set; }
        public ICommand UsageCommand { get; set; }

        public PunchCardsViewModel()
        {
            FilterCommand = new DelegateCommand(OnFilter);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            ViewCommand = new DelegateCommand<object>(OnView);
            UsageCommand = new DelegateCommand<object>(OnUsage);
            OnClearSearch();
        }

        ObservableCollection<PunchCard> punchcardList;
        public ObservableCollection<PunchCard> PunchcardList
        {
            get { return punchcardList; }
            set { punchcardList = value; RaisePropertyChanged("PunchcardList"); }
        }

        string searchText;
        public string SearchText
        {
            get { return searchText; }
            set { searchText = value; RaisePropertyChanged("SearchText"); }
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

        int currentPage = 1;
        public int CurrentPage
        {
            get { return currentPage; }
            set { currentPage = value; RaisePropertyChanged("CurrentPage"); }
        }

        int totalPages;
        public int TotalPages
        {
            get { return totalPages; }
            set { totalPages = value; RaisePropertyChanged("TotalPages"); }
        }

        void OnClearSearch()
        {
            ShouldScrollToTop = true;
            SearchText = string.Empty;
            PunchcardList = null;
            LoadPage(1);
        }

        void OnFilter()
        {
            ShouldScrollToTop = true;
            PunchcardList = null;
            LoadPage(1);
        }

        public void GetNextPage()
        {
            if (!IsBusy)
                LoadPage(CurrentPage + 1);
        }

        void LoadPage(int page)
        {
            if (ApplicationData.Instance.SelectedCourse?.Club == null)
                return;
            IsBusy = true;
            POSDataAccess.SearchPunchCardsTask(SearchText, ApplicationData.Instance.SelectedCourse.Club.ClubId, page, 50, false, null, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<PunchCardListResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (result.Status == 1)
                        {
                            if (PunchcardList == null)
                                PunchcardList = new ObservableCollection<PunchCard>();
                            PunchcardList.AddRange(result.Record.ToList());
                            CurrentPage = result.Page;
                            TotalPages = result.TotalPages;
                        }
                    }));
                }
                else
                {
                    HandleResponseMessage("Something went wrong");
                }
                IsBusy = false;
            });
        }

        void OnView(object punchcard)
        {
            var view = new PunchCardAddEditView(punchcard as PunchCard, EventAggregator);
            view.Owner = Application.Current.MainWindow;
            view.ShowDialog();
        }

        void OnUsage(object voucher)
        {
            var view = new VoucherLedgerView(voucher as Voucher);
            view.Owner = Application.Current.MainWindow;
            view.ShowDialog();
        }
    }
}
