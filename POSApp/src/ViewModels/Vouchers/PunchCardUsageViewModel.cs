/*
 * Lists one punch card's usage history page by page and lets the user filter it, export it and
 * open receipts. The card and owning view come from the constructor. Each load path resets paging
 * or filters and then calls PopulateRecords, which asks POSDataAccess.GetPunchCardUsage for one
 * page and, on the UI dispatcher, either starts a new PunchCardUsageList or appends to it. A null
 * list before a request marks a fresh listing. UsageCurrentPage and UsageTotalPages are
 * overwritten from each OK response, and LedgerGetNextPage is the public entry for loading more.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using MahApps.Metro.Controls;
using POSApp.Behaviours;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using Newtonsoft.Json;
using POSApp.Views.VoucherSection;
using POSApp.DialogWindows;
using POSApp.Models;
using RestSharp;
namespace POSApp.ViewModels.Vouchers
{
    [Export(typeof(PunchCardUsageViewModel))]
    public class PunchCardUsageViewModel : ViewModelBase
    {
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Supplies the Id sent with every usage request.
        /// </summary>
        private PunchCard punchCard;

        private bool usagesSearchMode;
        /// <summary>
        /// Becomes Owner of the receipt dialog, so the dialog opens modally over this view.
        /// </summary>
        private PunchCardUsageView punchCardUsageView;
        private ObservableCollection<PunchCardUsage> _PunchCardUsageList;
        public ObservableCollection<PunchCardUsage> PunchCardUsageList
        {
            get { return _PunchCardUsageList; }
            set { _PunchCardUsageList = value; RaisePropertyChanged("PunchCardUsageList"); }
        }
        private List<ActionStatus> _ActionStatusList;
        public List<ActionStatus> ActionStatusList { get { return _ActionStatusList; } set { _ActionStatusList = value; RaisePropertyChanged("ActionStatusList"); } }
        // commands
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand ExcelExportAllCommand { get; set; }
        public ICommand OpenUsageReceiptCommand { get; set; }

        public PunchCardUsageViewModel(PunchCard punchCardData, PunchCardUsageView punchCardUsage)
        {
            this.punchCardUsageView = punchCardUsage;
            this.punchCard = punchCardData;
            // initialize commands
            this.ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            this.SearchCommand = new DelegateCommand(OnSearch);
            this.ClearSearchCommand = new DelegateCommand(OnClearSearch);
            this.OpenUsageReceiptCommand = new DelegateCommand<PunchCardUsage>(OnUsageReceipt);
            this.ExcelExportAllCommand = new DelegateCommand(ExportAll);
        }
        private bool isBusy;
        private DateTime? usageStartDate;
        private DateTime? usageEndDate;
        private Visibility nextButtonVisibility;
        private bool usageShouldScrollToTop;
        private string usageSearchTerm;
        private int ledgerIndex;
        /// <summary>
        /// Paging state passed straight into the request; PopulateRecords forces the page size back
        /// to 50 before each call, so a bound change to UsagePageSize does not reach the server.
        /// </summary>
        private int? usagePageSize = 50;
        private int? usageTotalPages = 0;
        private int? usageCurrentPage = 0;

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }
        public DateTime? UsageStartDate
        {
            get { return usageStartDate; }
            set { usageStartDate=value;RaisePropertyChanged("UsageStartDate"); }
        }
        public DateTime? UsageEndDate
        {
            get { return usageEndDate; }
            set { usageEndDate=value;RaisePropertyChanged("UsageEndDate"); }
        }
        public Visibility NextButtonVisibility
        {
            get { return nextButtonVisibility; }
            set { nextButtonVisibility = value; RaisePropertyChanged("NextButtonVisibility"); }
        }
        public int? UsageTotalPages { get { return usageTotalPages; } set { usageTotalPages = value; RaisePropertyChanged("UsageTotalPages"); } }
        public bool UsageShouldScrollToTop { get { return usageShouldScrollToTop; } set { usageShouldScrollToTop = value; RaisePropertyChanged("UsageShouldScrollToTop"); } }
        public string UsageSearchTerm { get { return usageSearchTerm; } set { usageSearchTerm = value; RaisePropertyChanged("UsageSearchTerm"); } }
        public int? UsageCurrentPage { get { return usageCurrentPage; } set { usageCurrentPage = value; RaisePropertyChanged("UsageCurrentPage"); } }
        public int LedgerIndex { get { return ledgerIndex; } set { ledgerIndex = value; RaisePropertyChanged("LedgerIndex"); } }
        public int? UsagePageSize { get { return usagePageSize; } set { usagePageSize = value; RaisePropertyChanged("UsagePageSize"); } }
        public ViewOptions ViewOption { get; set; }
        /// <summary>
        /// Starts a fresh listing at page 1 with no date range; the search term is left as it was,
        /// so text typed earlier still filters the reload.
        /// </summary>
        private void ViewLoaded()
        {
            UsageCurrentPage = 1;
            UsageStartDate = null;
            UsageEndDate = null;
            // Assigns the value to itself, which only raises PropertyChanged for UsagePageSize.
            UsagePageSize = UsagePageSize;
                 PopulateRecords();
        }
        
        private void PopulateRecords()
        {
            IsBusy = true;
            UsagePageSize = 50;
            // Page 1 means a new listing: the list is dropped and the view is asked to scroll to
            // the top, so the response builds a new collection; any other page is appended.
            if (UsageCurrentPage == 1)
            {
                UsageShouldScrollToTop = true;
                PunchCardUsageList = null;
            }
            // The callback runs when the request completes; IsBusy is cleared first, so it drops
            // for every status, including Unauthorized and errors.
            POSDataAccess.GetPunchCardUsage(punchCard.Id, UsageSearchTerm, UsageCurrentPage, UsagePageSize, UsageStartDate, UsageEndDate, (xx) =>
            {
                IsBusy = false;
                // An Unauthorized response logs the user out and skips all list and paging
                // updates.
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    try
                    {
                        // The list and paging properties are bound to the view, so they are
                        // updated on the UI dispatcher. Deserialization runs inside the queued
                        // action, so a parse failure there is handled inside that action.
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                          try
                          {
                            var res = Newtonsoft.Json.JsonConvert.DeserializeObject<PunchCardUsageListResponseBody>(xx.Content);
                            // Paging is taken from the response before the record check, so a page
                            // with no records or a Status other than 1 still updates
                            // UsageCurrentPage and UsageTotalPages while leaving the list
                            // untouched.
                            UsageCurrentPage = res.Page;
                            UsageTotalPages = res.TotalPages;

                            // Records apply only when the record block exists, holds at least one
                            // usage and Status equals 1; an empty page 1 therefore leaves the list
                            // null.
                            if (res.Record != null && res.Record.PunchCardUsages.Count > 0 && res.Status == 1)
                            {
                                if (PunchCardUsageList == null)
                                {
                                    PunchCardUsageList = new ObservableCollection<PunchCardUsage>(res.Record.PunchCardUsages);
                                }
                                else
                                {
                                    // Appends each later page, so after pages 1 and 2 with a page
                                    // size of 50 the list holds up to 100 rows.
                                    PunchCardUsageList.AddRange(res.Record.PunchCardUsages);
                                }
                                if (usagesSearchMode)
                                {
                                    usagesSearchMode = false;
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
                        // Catches only failures in queuing the dispatcher action; parse and update
                        // errors are caught inside the action.
                        MessageBox.Show(ex.Message);
                    }
                }
                else
                {
                    // Any other status shows a generic message and leaves the list and paging as
                    // they were.
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        private void OnSearch()
        {
            usagesSearchMode = true;
            PunchCardUsageList = null;
            if (usagesSearchMode)
            {
                UsageCurrentPage = 1;
            }
            // A null date converts to DateTime.MinValue, so a missing start never triggers this
            // and a missing end is screened out by the inner check; the warning does not stop the
            // request, which still runs with the reversed range.
            if (Convert.ToDateTime(UsageStartDate) > Convert.ToDateTime(UsageEndDate))
            {
                if (UsageEndDate != null)
                {
                    System.Windows.MessageBox.Show("Start date is greater than end date.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            PopulateRecords();
        }
        /// <summary>
        /// Resets the term, dates and paging, then reloads; the empty collection set here is
        /// replaced with null again by PopulateRecords because the page is 1.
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
        /// Advances one page, for example from 2 to 3, and appends the result; the caller decides
        /// whether more pages exist, since no comparison with UsageTotalPages is made here.
        /// </summary>
        public void LedgerGetNextPage()
        {
            UsageCurrentPage = UsageCurrentPage + 1;
            PopulateRecords();
        }
        private void OnUsageReceipt(PunchCardUsage punchCardUsage)
        {
            // A usage with an OrderId of zero or less has no order to show, so only a message
            // appears and no dialog opens.
            if(punchCardUsage.OrderId<=0)
            {
                System.Windows.MessageBox.Show("Order not found.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            new ReceiptPopupView(punchCardUsage.OrderId, this.EventAggregator) { Owner = punchCardUsageView }.ShowDialog();
        }
        private void ExportAll()
        {
            // Exports only the rows loaded so far, not every page the server holds; with no list
            // loaded nothing happens.
            if (PunchCardUsageList != null)
            {
                // CreatedAt is converted to local time and formatted as day, abbreviated month,
                // year, then 12-hour time with AM or PM.
                var result = from x in PunchCardUsageList select new { x.Id, x.PunchCardRateId, x.OrderId, CreatedAt = Convert.ToDateTime(x.CreatedAt).ToLocalTime().ToString("dd MMM yyyy, h:mm tt") ?? string.Empty, x.RoundUsed, x.Description };
                // A null filter date gives an empty string from ToString, so the export carries
                // empty range labels when no dates are set.
                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(result.ToList()), "Punchcard Usage", "PunchCardUsage", "PunchCardUsage", UsageStartDate.ToString(), UsageEndDate.ToString(), false);
            }
        }
    }
}
