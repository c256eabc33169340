/*
 * Loads one member's invoices from a remote service, 25 per page, limited to a date window picked
 * by the All, Day, Week, Month or Year commands, and exposes them for binding. Each view command
 * clears the list and resets to page 1, then calls PopulateRecords. PopulateRecords gets its date
 * strings from SetStartEndDates. On a successful reply it either creates the collection or appends
 * to it on the UI dispatcher. The paging methods refetch using whichever view flag is set, so
 * later pages are appended to the earlier ones. The loaded rows can be exported to a spreadsheet,
 * and a single invoice can be downloaded as a PDF, either directly or through the action list.
 */
using System;
using Microsoft.Practices.Prism;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.Windows.Input;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.Repository;
using RestSharp;
using POSApp.Data.DataModels.Member;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using POSApp.Common;
using System.Net;
using POSApp.Models;
using System.Windows.Controls;
using System.Net.Http;
using POSApp.Behaviours;
using System.Data;
using Newtonsoft.Json.Linq;
using System.IO;
using POSApp.Views.Members;
using POSApp.Config;

namespace POSApp.ViewModels.Members
{
    [Export(typeof(InvoiceViewModel))]
    public class InvoiceViewModel : ViewModelBase
    {


        #region Private Members

        private bool _IsBusy;

        /// <summary>
        /// The member whose ID goes into every invoice request. The constructor sets it, and
        /// PopulateRecords reads its ID with no null check.
        /// </summary>
        private POSApp.Data.DataModels.Settings.Membership selectedMember;
        private DateTime _startDate;
        private DateTime _endDate;
        /// <summary>
        /// These hold dates as yyyy-MM-dd text and are sent as the request range. SetStartEndDates
        /// fills both before every request, and the All view sets both to empty strings.
        /// </summary>
        private string fromDate;
        private string toDate;
        private string _searchText;

        private int _totalPages;

        /// <summary>
        /// Only OnClearSearch sets this, always to true. Nothing in this class sets it back to
        /// false.
        /// </summary>
        private bool _shouldScrollToTop;

        /// <summary>
        /// Acts as a switch for PopulateRecords. Null means the next response builds a fresh
        /// collection; non-null means the response rows are appended to it.
        /// </summary>
        private ObservableCollection<MembershipInvoice> membershipInvoiceData;
        private bool isRecordNull;

        #endregion

        #region Public Bindable Properties
        public bool IsBusy
        {
            get => _IsBusy;
            set
            {
                _IsBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }
        public Membership SelectedMember
        {
            get => selectedMember;
            set
            {
                selectedMember = value;
                RaisePropertyChanged(() => SelectedMember);
            }
        }

        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                _startDate = value;
                RaisePropertyChanged(() => StartDate);
            }
        }

        public DateTime EndDate
        {
            get => _endDate;
            set
            {
                _endDate = value;
                RaisePropertyChanged(() => EndDate);
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                RaisePropertyChanged(() => SearchText);
            }
        }

        public List<ActionStatus> ActionStatusList
        {
            // Stored through the base class's property storage rather than a field, like
            // SelectedActionItem.
            get { return GetPropertyValue<List<ActionStatus>>(() => ActionStatusList); }
            set { SetPropertyValue(value, () => ActionStatusList); }
        }

        public ActionStatus SelectedActionItem
        {
            get { return GetPropertyValue<ActionStatus>(() => SelectedActionItem); }
            set
            {
                // Null assignments are dropped, so clearing the selection in the view neither
                // stores null nor triggers an action. A non-null value is stored first, so
                // DoOnActionSelection reads the new item.
                if (value != null)
                {
                    SetPropertyValue(value, () => SelectedActionItem);
                    DoOnActionSelection();
                }
            }
        }

        public int TotalPages
        {
            // Page count as reported by the most recent successful response.
            get => _totalPages; set
            {
                _totalPages = value;
                RaisePropertyChanged(() => TotalPages);
            }
        }

        public int CurrentPage
        {
            // A 1-based page number sent with each request. It is overwritten by the page number
            // the response reports.
            get => _currentPage; set
            {
                _currentPage = value;
                RaisePropertyChanged(() => CurrentPage);
            }
        }

        public bool ShouldScrollToTop
        {
            get => _shouldScrollToTop;
            set
            {
                _shouldScrollToTop = value;
                RaisePropertyChanged(() => ShouldScrollToTop);
            }
        }

        public ObservableCollection<MembershipInvoice> MembershipInvoiceData
        {
            get => membershipInvoiceData; set
            {
                membershipInvoiceData = value;
                RaisePropertyChanged(() => MembershipInvoiceData);
            }
        }

        public bool IsRecordNull
        {
            get => isRecordNull;
            set
            {
                isRecordNull = value;
                RaisePropertyChanged(() => IsRecordNull);

            }
        }


        private bool _IsAllViewSelected;

        /// <summary>
        /// The five view flags below are checked by GetNextPage and GetPreviousPage, in the order
        /// All, Day, Week, Month, Year, to pick the range to refetch. In this class only
        /// IsAllViewSelected is ever assigned, so the other flags change only through their public
        /// setters.
        /// </summary>
        public bool IsAllViewSelected
        {
            get => _IsAllViewSelected;
            set
            {
                _IsAllViewSelected = value;
                RaisePropertyChanged(() => IsAllViewSelected);
            }
        }


        private bool _IsDayViewSelected;

        public bool IsDayViewSelected
        {
            get => _IsDayViewSelected;
            set
            {
                _IsDayViewSelected = value;
                RaisePropertyChanged(() => IsDayViewSelected);
            }
        }

        private bool _IsWeekViewSelected;
        public bool IsWeekViewSelected
        {
            get => _IsWeekViewSelected;
            set
            {
                _IsWeekViewSelected = value;
                RaisePropertyChanged(() => IsWeekViewSelected);
            }
        }


        private bool _IsMonthViewSelected;
        public bool IsMonthViewSelected
        {
            get => _IsMonthViewSelected;
            set
            {
                _IsMonthViewSelected = value;
                RaisePropertyChanged(() => IsMonthViewSelected);
            }
        }


        private bool _IsYearViewSelected;
        public bool IsYearViewSelected
        {
            get => _IsYearViewSelected;
            set
            {
                _IsYearViewSelected = value;
                RaisePropertyChanged(() => IsYearViewSelected);
            }
        }

        private MembershipInvoice _SelectedInvoice;
        /// <summary>
        /// The invoice handed to the download when the Download action is chosen from
        /// ActionStatusList.
        /// </summary>
        public MembershipInvoice SelectedInvoice
        {
            get => _SelectedInvoice;
            set
            {
                _SelectedInvoice = value;
                RaisePropertyChanged(() => SelectedInvoice);
            }
        }

        #endregion

        #region  Commands
        /// <summary>
        /// The last range chosen by a view command. The paging methods do not read it; they use the
        /// Is*ViewSelected flags instead.
        /// </summary>
        public ViewOptions ViewOption { get; set; }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AllViewCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand FilterCommand { get; set; }

        public ICommand ExcelExportAll { get; set; }
        /// <summary>
        /// Takes the invoice as its command parameter, so it can be bound per row and also called
        /// from DoOnActionSelection.
        /// </summary>
        public ICommand DownloadInvoiceCommand { get; set; }
        #endregion

        #region Imported Properties

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        #endregion


        #region Constructor
        /// <summary>
        /// Starts at 1, so the first request after loading asks for page 1.
        /// </summary>
        private int _currentPage = 1;
        /// <summary>
        /// MEF supplies the Membership when it composes this view model. Commands are created here
        /// so they exist before the view binds to them.
        /// </summary>
        [ImportingConstructor]
        public InvoiceViewModel(Membership selectedMember)
        {
            this.SelectedMember = selectedMember;
            InitCommand();
        }
        #endregion

        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            AllViewCommand = new DelegateCommand(OnAllView);
            DayViewCommand = new DelegateCommand(OnDayView);
            WeekViewCommand = new DelegateCommand(OnWeekViewView);
            MonthViewCommand = new DelegateCommand(OnMonthView);
            YearViewCommand = new DelegateCommand(OnYearView);
            SearchCommand = new DelegateCommand(OnSearch);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            FilterCommand = new DelegateCommand(OnFilter);
            ExcelExportAll = new DelegateCommand(ExportInvoicesIntoExcel);
            DownloadInvoiceCommand = new DelegateCommand<MembershipInvoice>(DownloadInvoice);
        }

        /// <summary>
        /// PopulateRecords only starts the request; its callback runs later. IsAllViewSelected is
        /// therefore set before any rows arrive, which lets paging continue in All mode.
        /// </summary>
        private void ViewLoaded()
        {
            PopulateStatusData();
            PopulateRecords(ViewOptions.All);
            IsAllViewSelected = true;
        }
        /// <summary>
        /// Increments the page first and then refetches using the first view flag found true. If no
        /// flag is set, ViewOptions.None reuses the current StartDate and EndDate. The list is not
        /// cleared, so the new page is appended. For example, page 1 of Week plus this call
        /// requests page 2 for the range from six days ago through today.
        /// </summary>
        public void GetNextPage()
        {
            CurrentPage = CurrentPage + 1;
            if (IsAllViewSelected)
            {
                PopulateRecords(ViewOptions.All);
                return;
            }
            if (IsDayViewSelected)
            {
                PopulateRecords(ViewOptions.DayView);
                return;
            }
            if (IsWeekViewSelected)
            {
                PopulateRecords(ViewOptions.WeekView);
                return;
            }
            if (IsMonthViewSelected)
            {
                PopulateRecords(ViewOptions.MonthView);
                return;
            }
            if (IsYearViewSelected)
            {
                PopulateRecords(ViewOptions.YearView);
                return;
            }
            PopulateRecords(ViewOptions.None);
        }
        /// <summary>
        /// Decrements the page and refetches, checking the flags in the same order as GetNextPage.
        /// The list is not cleared here either, so the returned page is added to what is already
        /// shown.
        /// </summary>
        public void GetPreviousPage()
        {
            CurrentPage = CurrentPage - 1;
            if (IsAllViewSelected)
            {
                PopulateRecords(ViewOptions.All);
                return;
            }
            if (IsDayViewSelected)
            {
                PopulateRecords(ViewOptions.DayView);
                return;
            }
            if (IsWeekViewSelected)
            {
                PopulateRecords(ViewOptions.WeekView);
                return;
            }
            if (IsMonthViewSelected)
            {
                PopulateRecords(ViewOptions.MonthView);
                return;
            }
            if (IsYearViewSelected)
            {
                PopulateRecords(ViewOptions.YearView);
                return;
            }
            PopulateRecords(ViewOptions.None);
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
        /// Sets IsAllViewSelected so later paging stays in All mode. SearchText is emptied here but
        /// is not part of the request that PopulateRecords sends.
        /// </summary>
        private void OnClearSearch()
        {
            MembershipInvoiceData = null;
            ShouldScrollToTop = true;
            SearchText = string.Empty;
            CurrentPage = 1;
            IsAllViewSelected = true;
            OnAllView();
        }

        /// <summary>
        /// Both this and OnSearch simply reload the All view from page 1 through OnAllView.
        /// </summary>
        private void OnFilter()
        {
            OnAllView();
        }

        private void OnSearch()
        {
            OnAllView();
        }

        /// <summary>
        /// Each view handler nulls the list so the next response replaces it instead of appending.
        /// CurrentPage is reset to 1 so the new list starts from the first page.
        /// </summary>
        private void OnAllView()
        {
            MembershipInvoiceData = null;
            CurrentPage = 1;
            ViewOption = ViewOptions.All;
            PopulateRecords(ViewOption);
        }

        private void OnDayView()
        {
            MembershipInvoiceData = null;
            CurrentPage = 1;
            ViewOption = ViewOptions.DayView;
            PopulateRecords(ViewOption);
        }

        private void OnWeekViewView()
        {
            MembershipInvoiceData = null;
            CurrentPage = 1;
            ViewOption = ViewOptions.WeekView;
            PopulateRecords(ViewOption);
        }

        private void OnMonthView()
        {
            MembershipInvoiceData = null;
            CurrentPage = 1;
            ViewOption = ViewOptions.MonthView;
            PopulateRecords(ViewOption);
        }

        private void OnYearView()
        {
            MembershipInvoiceData = null;
            CurrentPage = 1;
            ViewOption = ViewOptions.YearView;
            PopulateRecords(ViewOption);
        }
        /// <summary>
        /// Builds a new one-item list and assigns it, so the setter replaces any earlier list. Id 1
        /// is the value DoOnActionSelection checks for.
        /// </summary>
        public void PopulateStatusData()
        {
            var statuses = new List<ActionStatus>();
            statuses.Add(new ActionStatus()
            {
                Id = 1,
                Action = "Download",
            });

            ActionStatusList = statuses;
        }
        /// <summary>
        /// Sets IsBusy and computes the date strings before the call, so the request matches the
        /// chosen view. The callback branches on the HTTP status: Unauthorized logs out, OK is
        /// parsed, and anything else shows a generic error.
        /// </summary>
        private void PopulateRecords(ViewOptions viewType)
        {
            IsBusy = true;
            SetStartEndDates(viewType);
            POSDataAccess.GetInvoiceForMember(SelectedMember.ID, fromDate, toDate, CurrentPage, 25, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The body is read as MembershipInvoiceResponseBody, and a non-null Record
                    // carries the page of invoices.
                    var response = JsonConvert.DeserializeObject<MembershipInvoiceResponseBody>(xx.Content);

                    if (response.Record != null)
                    {
                        // The collection change is queued onto the UI dispatcher because a bound
                        // ObservableCollection has to be changed on the thread that owns the view.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (MembershipInvoiceData == null)
                            {
                                MembershipInvoiceData = new ObservableCollection<MembershipInvoice>(response.Record.MembershipInvoices);

                            }
                            else
                            {
                                // AddRange comes from the Prism collection extensions and appends
                                // the rows in response order.
                                MembershipInvoiceData.AddRange(response.Record.MembershipInvoices);
                            }
                        }));
                        // These assignments run right away, while the collection update above is
                        // only queued. As a result, TotalPages, CurrentPage and IsBusy can update
                        // before the new rows appear.
                        TotalPages = response.TotalPages;
                        CurrentPage = response.Page;
                        IsBusy = false;
                        IsRecordNull = false;

                    }
                    else
                    {
                        IsBusy = false;
                        // With no Record, the body is parsed as raw JSON to read its Status and
                        // Message fields. Only the Message text is passed to
                        // HandleResponseMessage.
                        JObject json = JObject.Parse(xx.Content);
                        var obj1Token = json.SelectToken("Status");
                        long Success = long.Parse(obj1Token.Value<JValue>().ToString());
                        var obj2Token = json.SelectToken("Message");
                        var message = obj2Token.Value<JValue>().ToString();
                        HandleResponseMessage(message);
                        // Marks the result as empty, so the view can show a no-records state;
                        // a later response with records sets it back to false.
                        IsRecordNull = true;
                    }

                }
                else
                {
                    IsBusy = false;
                    MessageBox.Show("Something went wrong");
                }

            });
        }

        /// <summary>
        /// Each case sets the bound StartDate and EndDate together with the yyyy-MM-dd strings that
        /// are sent. For a current day D, Week gives D-6 to D (seven days inclusive), Month gives
        /// D-30 to D, and Year gives D-364 to D (365 days).
        /// </summary>
        private void SetStartEndDates(ViewOptions viewType)
        {
            switch (viewType)
            {
                case ViewOptions.DayView:
                    StartDate = DateTime.Now;
                    EndDate = DateTime.Now;
                    fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.WeekView:
                    StartDate = DateTime.Now.AddDays(-6);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = (DateTime.Now.AddDays(-6)).ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.MonthView:
                    StartDate = DateTime.Now.AddDays(-30);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = (DateTime.Now.AddDays(-30)).ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.YearView:
                    StartDate = DateTime.Now.AddDays(-364);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = (DateTime.Now.AddDays(-364)).ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.None:
                    // Keeps the dates already bound. The self-assignments only raise change
                    // notifications before the values are formatted.
                    StartDate = StartDate;
                    EndDate = EndDate;
                    toDate = EndDate.ToString("yyyy-MM-dd");
                    fromDate = StartDate.ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.All:
                    // The bound dates are reset to now, and empty strings are sent for both ends
                    // of the range.
                    StartDate = DateTime.Now;
                    EndDate = DateTime.Now;
                    toDate = "";
                    fromDate = "";
                    break;
                default:
                    // Any other value falls back to today only, as DayView does.
                    StartDate = DateTime.Now;
                    EndDate = DateTime.Now;
                    fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
            }
        }


        /// <summary>
        /// Exports only the rows loaded so far, which is every page fetched into
        /// MembershipInvoiceData, not the full server result. An Id of zero or less becomes an
        /// empty cell, and dates are written as dd-MMM-yyyy. When the collection is null, nothing
        /// is written. The current StartDate and EndDate are passed along as the report range.
        /// </summary>
        private void ExportInvoicesIntoExcel()
        {
            IsBusy = true;
            if (MembershipInvoiceData != null)
            {
                var alldata = ListToDatatableConvertUtility.ConvertToDataTable(MembershipInvoiceData.Select(x => new
                {
                    #region ContactDataSource

                    Id = x.Id > 0 ? (int?)x.Id : null,
                    OpeningBalance = x.OpeningBalance == null ? (double?)null : x.OpeningBalance,
                    ClosingBalance = x.ClosingBalance == null ? (double?)null : x.ClosingBalance,
                    StartDate = Convert.ToDateTime(x.StartDate).ToString("dd-MMM-yyyy") ?? null,
                    EndDate = Convert.ToDateTime(x.EndDate).ToString("dd-MMM-yyyy") ?? null,
                    CourseMembershipId = x.CourseMembershipId == null ? (int?)null : x.CourseMembershipId,
                    MembershipId = x.MembershipId ?? null,
                    ClubId = x.ClubId == null ? (int?)null : x.ClubId,
                    PaymentDueDate = Convert.ToDateTime(x.PaymentDueDate).ToString("dd-MMM-yyyy") ?? null

                    #endregion

                }).ToList());
                ExcelUtility.WriteDataTableToExcel(alldata, "Invoice", "Invoice ", "Invoice", StartDate.ToString(), EndDate.ToString());
            }
            IsBusy = false;
        }


        /// <summary>
        /// Builds a timestamped PDF path in the user's Downloads folder and a URL carrying the
        /// invoice Id. It then queues the download onto the UI dispatcher. The try only covers work
        /// done before queuing, such as reading membershipInvoice.Id. Exceptions there are caught
        /// and ignored, and IsBusy is left untouched because it has not yet been set. Errors inside
        /// the queued action happen later and are outside the try.
        /// </summary>
        private void DownloadInvoice(MembershipInvoice membershipInvoice)
        {
            try
            {
                string userprofileFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                string pathDownload = System.IO.Path.Combine(userprofileFolderPath, "Downloads");
                // The ddMMyyhhmmss stamp uses a 12-hour hour and has no separators, so downloads
                // made in different seconds get distinct names.
                pathDownload = pathDownload + "\\Invoice Download" + DateTime.Now.ToString("ddMMyyhhmmss") + ".pdf";
                string url = RestConfig.EndPoint + RestConfig.DownloadInvoice + "?invoiceId=" + membershipInvoice.Id;
                IsBusy = true;
                // Because WebClient is created and started on the UI thread, its completion event
                // is raised back on that thread's context. That is why the handler can set IsBusy
                // and show dialogs directly.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The request carries three header pairs taken from RestConfig: the API key,
                    // the user token and the POS version.
                    System.Net.WebClient webClient = new System.Net.WebClient
                    {
                        Headers =
                    {
                        {
                            RestConfig.ApiKey,
                            RestConfig.ApiKeyValue
                        },
                        {
                            RestConfig.APIUserTokenKey,
                            RestConfig.APIUserTokenValue
                        },
                        {
                            RestConfig.POSVersionKey,
                            RestConfig.POSVersionValue
                        }
                    }
                    };
                    // Runs even when the download fails or is cancelled, so completion is
                    // reported and the saved file opened only when the download succeeded.
                    webClient.DownloadFileCompleted += (sender, e) =>
                    {
                        IsBusy = false;
                        if (e.Error == null && !e.Cancelled)
                        {
                            AlertManager.ShowAlert("download complete");
                            // Process.Start with a file path opens the saved PDF in the program
                            // associated with that file type.
                            System.Diagnostics.Process.Start(pathDownload);
                        }
                        else
                        {
                            MessageBox.Show("Something went wrong");
                        }
                    };
                    webClient.DownloadFileAsync(new Uri(url), pathDownload);
                }));

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Only the action with Id 1 does anything. It runs the download command with
        /// SelectedInvoice, which may be null if no row is selected.
        /// </summary>
        private void DoOnActionSelection()
        {
            if (SelectedActionItem.Id == 1)
            {
                DownloadInvoiceCommand.Execute(SelectedInvoice);
            }
        }


    }
}
