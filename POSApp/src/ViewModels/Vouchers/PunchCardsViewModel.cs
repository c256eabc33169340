/*
 * Lists a club's punch cards page by page, 50 per request, and appends each page to one bound
 * collection. A new search therefore first sets the collection to null and asks for page 1, while
 * scrolling further asks for the next page. Server calls answer through callbacks, and list
 * changes are made on the UI dispatcher. The same search text drives both the list and the export,
 * and a bulk import that stores at least one card clears the search and reloads from page 1.
 * Viewing a card or its usage opens a modal window owned by the main window.
 */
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
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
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
        /// <summary>
        /// Handed to the add/edit window that a card is opened in.
        /// </summary>
        [Import] public IEventAggregator EventAggregator { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand ViewCommand { get; set; }
        public ICommand UsageCommand { get; set; }
        public ICommand BulkImportCommand { get; set; }
        public ICommand BulkExportCommand { get; set; }

        public PunchCardsViewModel()
        {
            FilterCommand = new DelegateCommand(OnFilter);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            ViewCommand = new DelegateCommand<object>(OnView);
            UsageCommand = new DelegateCommand<object>(OnUsage);
            BulkImportCommand = new DelegateCommand(OnBulkImport);
            BulkExportCommand = new DelegateCommand(OnBulkExport);
            // The first page is requested from the constructor, before MEF sets the
            // EventAggregator import; LoadPage does not use it.
            OnClearSearch();
        }

        /// <summary>
        /// Null means the next reply starts a new list; otherwise each reply is appended to it.
        /// </summary>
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

        /// <summary>
        /// Taken from the server's reply, so it holds the last page actually received, not the one
        /// last asked for.
        /// </summary>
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

        bool isImportResponseOpen;
        public bool IsImportResponseOpen
        {
            get { return isImportResponseOpen; }
            set { isImportResponseOpen = value; RaisePropertyChanged("IsImportResponseOpen"); }
        }

        ObservableCollection<FailedToUpload> failureData;
        public ObservableCollection<FailedToUpload> FailureData
        {
            get { return failureData; }
            set { failureData = value; RaisePropertyChanged("FailureData"); }
        }

        /// <summary>
        /// Reloads from page 1 with empty search text.
        /// </summary>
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
            // The busy check keeps repeated scroll events from requesting the same next page again
            // while a request is still out.
            if (!IsBusy)
                LoadPage(CurrentPage + 1);
        }

        void LoadPage(int page)
        {
            // Without a selected club nothing is requested, and IsBusy keeps its current value.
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
                        // A reply whose Status is not 1 changes nothing, not even the page
                        // counters.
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
                // IsBusy is cleared on every path, including a 401 and a failure, and this runs on
                // the callback thread rather than through the dispatcher.
                IsBusy = false;
            });
        }

        void OnView(object punchcard)
        {
            var view = new PunchCardAddEditView(punchcard as PunchCard, EventAggregator);
            view.Owner = Application.Current.MainWindow;
            view.ShowDialog();
        }

        void OnUsage(object punchcard)
        {
            var view = new POSApp.Views.VoucherSection.PunchCardUsageView(punchcard as PunchCard);
            view.Owner = Application.Current.MainWindow;
            view.ShowDialog();
        }
        /// <summary>
        /// Uploads a tab-separated file of punch cards; the rejected rows are shown in the import
        /// panel and the list reloads when some were stored.
        /// </summary>
        void OnBulkImport()
        {
            // The filter offers both .tsv and .csv files, and the content is sent as read,
            // whatever its format.
            var dlg = new Microsoft.Win32.OpenFileDialog { DefaultExt = ".tsv", Filter = "Excel files (.tsv, .csv) | *.tsv; *.csv;" };
            if (dlg.ShowDialog() != true)
                return;
            // The whole file is read into memory before the upload; IsBusy is set only after a
            // file is picked, so cancelling the dialog leaves it unchanged.
            byte[] fileContents = System.IO.File.ReadAllBytes(dlg.FileName);
            IsBusy = true;
            POSDataAccess.BulkImportPunchcard(ApplicationData.Instance.SelectedCourse.Club.ClubId, dlg.FileName, RestConfig.APIUserTokenValue, RestConfig.POSVersionValue, fileContents, xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    // A non-OK status and an OK reply without a Record end the same way, with the
                    // generic message.
                    var result = xx.StatusCode == HttpStatusCode.OK ? JsonConvert.DeserializeObject<PunchcardBulkImportModel>(xx.Content) : null;
                    if (result?.Record == null)
                    {
                        HandleResponseMessage("Something went wrong");
                        return;
                    }
                    // A null Failure list becomes an empty one, and the import panel opens even
                    // when no row was rejected.
                    FailureData = new ObservableCollection<FailedToUpload>(result.Record.Failure ?? new System.Collections.Generic.List<FailedToUpload>());
                    IsImportResponseOpen = true;
                    // Success?.Count is null when Success is null, and null > 0 is false, so only
                    // an import that stored at least one card triggers the reload; that reload
                    // also clears the search text.
                    if (result.Record.Success?.Count > 0)
                        OnClearSearch();
                }));
            });
        }

        /// <summary>
        /// Writes the active punch cards that match the search to an Excel sheet.
        /// </summary>
        void OnBulkExport()
        {
            // Uses the current SearchText; unlike the list load, the export sets no busy flag.
            POSDataAccess.SearchPunchCardsExportTask(SearchText, false, ApplicationData.Instance.SelectedCourse.Club.ClubId, null, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    HandleResponseMessage("Something went wrong");
                    return;
                }
                var result = JsonConvert.DeserializeObject<PunchCardListResponseBody>(xx.Content);
                // The report is generated straight from the reply callback, not through the
                // dispatcher, and a null Record passes an empty collection.
                ArchivePunchCardsViewModel.GenerateReportWithData(new ObservableCollection<PunchCard>(result.Record ?? new System.Collections.Generic.List<PunchCard>()));
            });
        }
    }
}
