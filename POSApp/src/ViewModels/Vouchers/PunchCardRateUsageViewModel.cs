/*
 * Shows the usage history of one punch card rate as a paged, searchable list that can be exported
 * to Excel or opened as an order receipt. The constructor binds each command to a handler. View
 * load, search and clear reset the filters or the page, then call PopulateRecords, which asks the
 * server for one page and fills PunchCardUsageList on the UI dispatcher. Page 1 replaces the list,
 * while LedgerGetNextPage moves to the next page so its rows are appended. The busy flag, page
 * counters and search mode are shared by all these paths.
 */
using POSApp.Behaviours;
using POSApp.Data;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Views.VoucherSection;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using POSApp.Data.DataModels;
using POSApp.DialogWindows;
using RestSharp;

namespace POSApp.ViewModels.Vouchers
{
    [Export(typeof(PunchCardRateUsageViewModel))]
    public class PunchCardRateUsageViewModel : ViewModelBase
    {
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Supplies the card id, rate id and usage strategy id sent with every page request.
        /// </summary>
        private PunchCardRate punchCardRate;
        /// <summary>
        /// Set by a search, and cleared once that search returns rows or the filters are cleared.
        /// </summary>
        private bool usagesSearchMode;
        private PunchCardRateUsageView punchCardRateUsageView;

        /// <summary>
        /// PopulateRecords sets the page size back to 50 before each request, and each server reply
        /// overwrites the current page and the total page count.
        /// </summary>
        private int? usagePageSize = 50;
        private int? usageTotalPages = 0;
        private int? usageCurrentPage = 0;

        public ObservableCollection<PunchCardUsage> PunchCardUsageList { get { return _PunchCardUsageList; } set { _PunchCardUsageList = value; RaisePropertyChanged("PunchCardUsageList"); } }
        private ObservableCollection<PunchCardUsage> _PunchCardUsageList;

        public List<ActionStatus> ActionStatusList { get { return _ActionStatusList; } set { _ActionStatusList = value; RaisePropertyChanged("ActionStatusList"); } }
        private List<ActionStatus> _ActionStatusList;
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand ExcelExportAllCommand { get; set; }
        public ICommand OpenUsageReceiptCommand { get; set; }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        private DateTime? usageStartDate;

        public DateTime? UsageStartDate
        {
            get { return usageStartDate; }
            set { usageStartDate = value; RaisePropertyChanged("UsageStartDate"); }
        }
        private DateTime? usageEndDate;

        public DateTime? UsageEndDate
        {
            get { return usageEndDate; }
            set { usageEndDate = value; RaisePropertyChanged("UsageEndDate"); }
        }
        private Visibility nextButtonVisibility;

        public Visibility NextButtonVisibility
        {
            get { return nextButtonVisibility; }
            set { nextButtonVisibility = value; RaisePropertyChanged("NextButtonVisibility"); }
        }

        public int? UsageTotalPages
        {
            get { return usageTotalPages; }
            set { usageTotalPages = value; RaisePropertyChanged("UsageTotalPages"); }
        }

        private bool usageShouldScrollToTop;
        public bool UsageShouldScrollToTop
        {
            get { return usageShouldScrollToTop; }
            set { usageShouldScrollToTop = value; RaisePropertyChanged("UsageShouldScrollToTop"); }
        }
        private string usageSearchTerm;

        public string UsageSearchTerm
        {
            get { return usageSearchTerm; }
            set { usageSearchTerm = value; RaisePropertyChanged("UsageSearchTerm"); }
        }
        public int? UsageCurrentPage
        {
            get { return usageCurrentPage; }
            set { usageCurrentPage = value; RaisePropertyChanged("UsageCurrentPage"); }
        }

        private int ledgerIndex;

        public int LedgerIndex
        {
            get { return ledgerIndex; }
            set { ledgerIndex = value; RaisePropertyChanged("LedgerIndex"); }
        }

        public int? UsagePageSize
        {
            get { return usagePageSize; }
            set { usagePageSize = value; RaisePropertyChanged("UsagePageSize"); }
        }

        public ViewOptions ViewOption { get; set; }

        /// <summary>
        /// Keeps the rate whose usages are listed and the view that will own the receipt dialog,
        /// and binds each command to its handler. Nothing is fetched until ViewLoadedCommand runs.
        /// </summary>
        public PunchCardRateUsageViewModel(PunchCardRate punchCardData, PunchCardRateUsageView punchCardUsage)
        {
            punchCardRateUsageView = punchCardUsage;
            punchCardRate = punchCardData;
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SearchCommand = new DelegateCommand(OnSearch);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            OpenUsageReceiptCommand = new DelegateCommand<PunchCardUsage>(OnUsageReceipt);
            ExcelExportAllCommand = new DelegateCommand(ExportAll);
        }

        private void ViewLoaded()
        {
            // Each load starts again at page 1 with no date filter, but the search term is left as
            // it was.
            UsageCurrentPage = 1;
            UsageStartDate = null;
            UsageEndDate = null;
            UsagePageSize = UsagePageSize;
            PopulateRecords();
        }
        /// <summary>
        /// Requests page UsageCurrentPage of the usage list, filtered by the search term and dates.
        /// IsBusy stays true until the server's callback runs, whatever status that callback gets.
        /// </summary>
        private void PopulateRecords()
        {
            IsBusy = true;
            UsagePageSize = 50;
            // Page 1 means a fresh result, so the old rows are dropped and the scroll position is
            // reset. Later pages keep the rows and append to them.
            if (UsageCurrentPage == 1)
            {
                UsageShouldScrollToTop = true;
                PunchCardUsageList = null;
            }
            POSDataAccess.GetPunchCardRateUsage(punchCardRate.PunchCardId, punchCardRate.Id, punchCardRate.PunchCardRateUsageStrategyId, UsageSearchTerm, UsageCurrentPage, UsagePageSize, UsageStartDate, UsageEndDate, (xx) =>
            {
                IsBusy = false;
                // An unauthorized reply ends the session and skips everything below.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    try
                    {
                    // Deserializing and changing the bound collection are posted to the
                    // application dispatcher, so the bound collection is changed on the UI thread.
                    // The outer catch covers only the posting, and the inner catch covers the work
                    // itself.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                          try
                          {
                            var result = JsonConvert.DeserializeObject<PunchCardUsageListResponseBody>(xx.Content);
                            // The server's page and total page count replace the local values.
                            UsageCurrentPage = result.Page;
                            UsageTotalPages = result.TotalPages;
                            if (result.Record != null)
                            {
                                // Rows are used only when the reply is non-empty and has status 1;
                                // otherwise the current list stays as it is. For example, page 1
                                // with 50 rows creates a list of 50, and page 2 with 50 more rows
                                // appends them to make 100.
                                if (result.Record.PunchCardUsages.Count != 0 && result.Status == 1)
                                {
                                    if (PunchCardUsageList == null)
                                    {
                                        PunchCardUsageList = new System.Collections.ObjectModel.ObservableCollection<PunchCardUsage>(result.Record.PunchCardUsages);
                                    }
                                    else
                                    {
                                        PunchCardUsageList.AddRange(result.Record.PunchCardUsages);
                                    }

                                    if (usagesSearchMode)
                                    {
                                    usagesSearchMode = false;
                                    }
                                }
                            }
                          }
                          catch (Exception ex)
                          {
                              MessageBox.Show(ex.Message);
                          }
                        }));

                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
                else
                {
                    // Any status other than OK or Unauthorized ends with this generic message.
                    MessageBox.Show("Something went wrong");
                }

            });
        }
        /// <summary>
        /// Starts a new search from page 1 with an empty list.
        /// </summary>
        private void OnSearch()
        {
            usagesSearchMode = true;
            PunchCardUsageList = null;
            if (usagesSearchMode)
                UsageCurrentPage = 1;
            // Convert.ToDateTime turns a null date into DateTime.MinValue, so a start date with no
            // end date compares as greater. The inner null check keeps that case from showing a
            // warning. The request below runs whether or not the warning is shown.
            if (Convert.ToDateTime(UsageStartDate) > Convert.ToDateTime(UsageEndDate))
            {
                if (UsageEndDate != null)
                {
                    MessageBox.Show("Start date is greater than end date.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            PopulateRecords();
        }
        /// <summary>
        /// Resets the term, both dates and the paging, then fetches page 1 without filters.
        /// </summary>
        private void OnClearSearch()
        {
            UsageSearchTerm = string.Empty;
            UsageStartDate = null;
            UsageEndDate = null;
            UsageCurrentPage = 1;
            usagesSearchMode = false;
            UsagePageSize = UsagePageSize;
            PunchCardUsageList = new ObservableCollection<PunchCardUsage>();
            PopulateRecords();
        }
        /// <summary>
        /// Fetches the page after the current one. Because this is not page 1, PopulateRecords
        /// keeps the loaded rows and appends the new ones.
        /// </summary>
        public void LedgerGetNextPage()
        {
            UsageCurrentPage = UsageCurrentPage + 1;
            PopulateRecords();
        }
        /// <summary>
        /// Opens the order receipt for a usage as a modal dialog owned by the usage view. A usage
        /// without a positive order id only gets a message.
        /// </summary>
        void OnUsageReceipt(PunchCardUsage punchCardUsage)
        {
            if (punchCardUsage.OrderId > 0)
            {
                ReceiptPopupView receiptPopup = new ReceiptPopupView(punchCardUsage.OrderId, EventAggregator);
                receiptPopup.Owner = punchCardRateUsageView;
                receiptPopup.ShowDialog();
            }
            else
            {
                MessageBox.Show("Order not found.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        /// <summary>
        /// Exports only the rows loaded so far, not every page on the server, and does nothing
        /// while the list is null.
        /// </summary>
        private void ExportAll()
        {
            if (PunchCardUsageList != null)
            {
                // Each row is reduced to its order id, a local redemption time written as day,
                // short month name, year and 12-hour time, the rounds used and the description.
                // The date filters are passed in as text.
                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(PunchCardUsageList.Select(x => new { x.OrderId, RedemptionTime = Convert.ToDateTime(x.CreatedAt).ToLocalTime().ToString("dd MMM yyyy, h:mm tt") ?? string.Empty, x.RoundUsed, x.Description }).ToList()), "Punchcard Rate Usage", "PunchcardRteUsage", "PunchcardRateUsage", UsageStartDate.ToString(), UsageEndDate.ToString(), false, null);
            }
        }

    }
}
