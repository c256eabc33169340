/*
 * Shows a paged list of punch cards for the selected club, fetched 50 at a time through
 * POSDataAccess with the current search text. It also lets the user open a card, view a ledger,
 * unarchive a card, or export every matching card to Excel. Each load follows the same callback
 * pattern: a 401 logs the user out, and a 200 is deserialized and, when its Status is 1, appended
 * to PunchcardList on the dispatcher. Anything else shows a generic error. Clearing the search
 * nulls the list and queues a fresh load, so both the clear path and the unarchive path restart at
 * page one.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Views.Reports;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using POSApp.Behaviours;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.ViewModels.Report;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using System.Data;



namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// NonShared gives each import its own instance, so search text, paging and list state are not
    /// shared between views.
    /// </summary>
    [Export(typeof(ArchivePunchCardsViewModel))]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class ArchivePunchCardsViewModel : DataGridViewModelBase
    {
        #region Properties
        /// <summary>
        /// Null until the first successful reply creates the collection; resets set it back to null
        /// so the next load starts a new collection.
        /// </summary>
        private ObservableCollection<PunchCard>? _punchcards;

        private string? _searchText;
        [Import] public IRegionManager RegionManager { get; set; }
        [Import] public IServiceLocator ServiceLocator { get; set; }
        public ICommand ExportAllPunchcardReportCommand { get; set; }
        public ICommand DeleteCommand { get; set; }

        /// <summary>
        /// Declared with new, hiding the base member of the same name, so code holding this object
        /// as DataGridViewModelBase reaches the base member, not this list.
        /// </summary>
        public new ObservableCollection<PunchCard>? PunchcardList
        {
            get => _punchcards;
            set
            {
                _punchcards = value;
                RaisePropertyChanged("PunchcardList");
            }
        }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand ViewCommand { get; set; }
        public ICommand UsageCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand UnloadedCommand { get; }
        /// <summary>
        /// Only OnUnloaded uses it here: it closes the card swipe and drops the reference.
        /// </summary>
        public POSApp.Handler.MultipleMTSCRAHandler? multipleMTSCRAHandler { get; set; }
        public new string? SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }
        /// <summary>
        /// Set by OnFilter and cleared only when a filtered page arrives with Status 1, so it stays
        /// true after a failed or unauthorized search.
        /// </summary>
        private bool _isSearch;

        public bool IsSearch
        {
            get => _isSearch;
            set
            {
                _isSearch = value;
                RaisePropertyChanged("IsSearch");
            }
        }

        private bool searchFocus;
        [Import] public IEventAggregator EventAggregator { get; set; }
        public bool SearchFocus
        {
            get => searchFocus;
            set
            {
                searchFocus = value;
                RaisePropertyChanged("SearchFocus");
            }
        }

        /// <summary>
        /// Every clear sets this to true, and the setter raises PropertyChanged even when the value
        /// is unchanged, so each clear notifies the view again.
        /// </summary>
        private bool _shouldScrollToTop;
        public bool ShouldScrollToTop
        {
            get => _shouldScrollToTop;
            set
            {
                _shouldScrollToTop = value;
                RaisePropertyChanged("ShouldScrollToTop");
            }
        }
        private bool _IsBusy;
        private int _totalPages;

        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;
                RaisePropertyChanged("TotalPages");
            }
        }
        #endregion

        /// <summary>
        /// Pages are one-based: every reset writes 1, and OnFilter asks for page 1.
        /// </summary>
        private int _currentPage = 1;

        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                RaisePropertyChanged("CurrentPage");
            }
        }

        /// <summary>
        /// OnClearSearch already queues the first load here, which is why ViewLoaded reloads only
        /// when a list from an earlier load exists. ViewEditCommand, which is not declared in this
        /// class, is bound to the same OnView handler as ViewCommand.
        /// </summary>
        [ImportingConstructor]
        public ArchivePunchCardsViewModel()
        {
            SearchText = string.Empty;
            CurrentPage = 1;
            PunchcardList = null;
            OnClearSearch();
            InitCommand();

            ViewCommand = new DelegateCommand<object>(OnView);
            ViewEditCommand = new DelegateCommand<object>(OnView);
            UsageCommand = new DelegateCommand<object>(OnUsage);
            DeleteCommand = new DelegateCommand<object>(OnUnArchive);
            FilterCommand = new DelegateCommand(OnFilter);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            UnloadedCommand = new DelegateCommand(OnUnloaded);

            ExportAllPunchcardReportCommand = new DelegateCommand(ExportAllPunchcard);
        }

        /// <summary>
        /// On a repeat load of the view, with rows already present, this restarts from page one
        /// with an empty search; on the first load it only focuses the search box.
        /// </summary>
        private void ViewLoaded()
        {
            if (PunchcardList != null)
            {
                CurrentPage = 1;
                OnClearSearch();
            }
            SearchFocus = true;
        }

        #region Commands

        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
        }

        /// <summary>
        /// Nulling the list first makes the queued PopulateRecords build a new collection instead
        /// of appending to the old rows. The load is posted with BeginInvoke, so the method returns
        /// at once and the fetch runs after the current dispatcher work.
        /// </summary>
        protected override void OnClearSearch()
        {
            ShouldScrollToTop = true;
            SearchText = string.Empty;
            CurrentPage = 1;
            PunchcardList = null;

            Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                await PopulateRecords();
            }));
        }

        /// <summary>
        /// Existing rows are emptied in place before page 1 is requested, because replies append
        /// rather than replace; when the list is null the Clear is skipped.
        /// </summary>
        private void OnFilter()
        {
            IsSearch = true;
            PunchcardList?.Clear();
            FilterRecordsAndSearch(1);
            SearchFocus = true;
        }

        /// <summary>
        /// Works like PopulateRecords, except that it takes the page number explicitly and clears
        /// IsSearch on success.
        /// </summary>
        private void FilterRecordsAndSearch(int pageNumber)
        {
            IsBusy = true;

            CurrentPage = pageNumber;
            int perPage = 50;
            // The page size of 50 is fixed both here and in PopulateRecords.
            POSDataAccess.SearchPunchCardsTask(SearchText, ApplicationData.Instance.SelectedCourse.Club.ClubId, CurrentPage, perPage, true,null,
    (xx => {

        if (xx.StatusCode == HttpStatusCode.Unauthorized)
        {
            LogoutonUnAuthorizedAccess();
        }
        else if (xx.StatusCode == HttpStatusCode.OK)
        {
            PunchCardListResponseBody result =
                JsonConvert.DeserializeObject<PunchCardListResponseBody>(xx.Content);
            // The collection change is posted to the dispatcher so the bound ObservableCollection
            // is modified on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (result.Status == 1)
                {
                    ObservableCollection<PunchCard> collection = new ObservableCollection<PunchCard>(result.Record.ToList());

                    if (PunchcardList == null)
                        PunchcardList = new ObservableCollection<PunchCard>();

                    // Rows are appended, so a caller that wants only this page must empty or null
                    // PunchcardList first, as OnFilter and OnClearSearch do.
                    PunchcardList.AddRange(collection);
                    IsSearch = false;


                    // The reply's page overrides the requested one: asking for page 3 when the
                    // reply says Page 2 leaves CurrentPage at 2.
                    CurrentPage = result.Page;
                    TotalPages = result.TotalPages;
                }
            }));
        }
        else
        {
            MessageBox.Show("Something went wrong");
        }
        // This runs when the callback body ends, which can be before the dispatched append above,
        // so IsBusy may turn false slightly before the rows appear.
        IsBusy = false;
    }));
        }

        private void OnView(object? punchcard)
        {
            // Because of the as cast, a parameter that is not a PunchCard reaches the dialog as
            // null; ShowDialog blocks until the dialog closes.
            var view = new PunchCardAddEditView(punchcard as PunchCard, EventAggregator);
            view.Owner = Application.Current.MainWindow;
            view.ShowDialog();
        }

        private void OnUsage(object? voucher)
        {
            // The command parameter is passed on as a Voucher via an as cast, so it arrives as
            // null if it is some other type.
            var view = new VoucherLedgerView(voucher as Voucher);
            view.Owner = Application.Current.MainWindow;
            view.ShowDialog();
        }

        private void OnUnArchive(object? punchCard)
        {
            // No request is sent unless the user answers Yes.
            MessageBoxResult mb = MessageBox.Show("Confirm UnArchive?", "UnArchive",
             MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (mb == MessageBoxResult.Yes)
            {
                POSDataAccess.UnArchivePunchCard((punchCard as PunchCard).Id,
                    new Action<IRestResponse>(xx =>
                    {

                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            RootObject Model = JsonConvert.DeserializeObject<RootObject>(xx.Content);


                            if (Model.Status == 1)
                            {
                                // Both alerts are posted to the dispatcher, so they are shown on
                                // the UI thread whatever thread the callback runs on.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    AlertManager.ShowAlert("Success", null, 2000);
                                }));
                                // After a successful unarchive, the list reloads from page one
                                // with an empty search.
                                OnClearSearch();
                            }
                            else
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    RadWindow.Alert("Error: " + Model.Message);
                                }));
                            }
                        }
                        else
                        {
                            MessageBox.Show("Something went wrong");
                        }
                    }));
            }
        }

        /// <summary>
        /// Loads CurrentPage using the current SearchText, without touching IsSearch. The method is
        /// async but awaits nothing, so its task completes when the request call returns, not when
        /// the reply arrives.
        /// </summary>
        public async Task PopulateRecords()
        {
            IsBusy = true;
            int perPage = 50;
            POSDataAccess.SearchPunchCardsTask(SearchText, ApplicationData.Instance.SelectedCourse.Club.ClubId, CurrentPage, perPage, true,null,
    (xx => {

        if (xx.StatusCode == HttpStatusCode.Unauthorized)
        {
            LogoutonUnAuthorizedAccess();
        }
        else if (xx.StatusCode == HttpStatusCode.OK)
        {
            PunchCardListResponseBody result =
                JsonConvert.DeserializeObject<PunchCardListResponseBody>(xx.Content);
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (result.Status == 1)
                {
                    ObservableCollection<PunchCard> collection = new ObservableCollection<PunchCard>(result.Record.ToList());

                    if (PunchcardList == null)
                        PunchcardList = new ObservableCollection<PunchCard>();


                    PunchcardList.AddRange(collection);

                    CurrentPage = result.Page;
                    TotalPages = result.TotalPages;
                }
            }));
        }
        else
        {
            MessageBox.Show("Something went wrong");
        }
        IsBusy = false;
    }));
        }

        #endregion



        private void ExportAllPunchcard()
        {
            GetDataToExportAllIntoExcel();
        }
        private void GetDataToExportAllIntoExcel()
        {
            bool? active = true;
            // Requests every matching card in one reply, with no page or page size, filtered by
            // the same SearchText and with active fixed at true.
            POSDataAccess.SearchPunchCardsExportTask(SearchText, active, ApplicationData.Instance.SelectedCourse.Club.ClubId, null,
                (xx => {
                    // The busy flag is set only once the response has arrived, and cleared
                    // whatever the outcome.
                    IsBusy = true;

                    ObservableCollection<PunchCard> collection = new ObservableCollection<PunchCard>();
                    try
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            PunchCardListResponseBody sales =
                                JsonConvert.DeserializeObject<PunchCardListResponseBody>(xx.Content);
                            // The collection starts empty and is filled only from this reply, so
                            // each export contains exactly one response's records.
                            collection.AddRange(sales.Record.ToList());
                            GenerateReportWithData(collection);
                            IsBusy = false;
                        }
                        else
                        {
                            MessageBox.Show("Something went wrong");
                        }
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                    finally
                    {
                        IsBusy = false;
                    }

                }));
        }
        /// <summary>
        /// Projects each card to seven columns and passes them to ExcelUtility as a sheet named
        /// Punchcards. A null collection writes nothing, while an empty one still reaches the
        /// writer.
        /// </summary>
        internal static void GenerateReportWithData(ObservableCollection<PunchCard>? collection)
        {
            if (collection != null)
            {
                var temp = collection.Select(punchcard => new
                {
                    Id = punchcard.Id,
                    CardNumber = punchcard.PunchcardNumber,
                    ExpirationDate = punchcard.ExpirationDate?.ToString("dd MMM yyyy"),
                    CustomerName = punchcard.CustomerName,
                    Title = punchcard.Title,
                    Description = punchcard.Description,
                    Total = punchcard.Total
                }).ToList();
                DataTable dataTable1 = temp.ConvertToDataTable(); ;
                ExcelUtility.WriteDataTableToExcel(dataTable1, "Punchcards", "Punchcards", "Punchcards", null, null, false, null);
            }
        }

        /// <summary>
        /// Closing and then nulling the handler makes any later unload do nothing.
        /// </summary>
        private void OnUnloaded()
        {
            if (multipleMTSCRAHandler != null)
            {
                multipleMTSCRAHandler.CloseCardSwipe();
                multipleMTSCRAHandler = null;
            }
        }

        /// <summary>
        /// The base load hook runs the same path as the filter command, reloading page one with
        /// whatever SearchText currently holds.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            OnFilter();
        }

    }
}
