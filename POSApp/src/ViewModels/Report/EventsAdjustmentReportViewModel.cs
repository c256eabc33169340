/*
 * Shows ledger adjustments for events of the selected course's club, filtered by a date range and
 * one chart-of-accounts entry, with paging and Excel export. Construction first builds an account
 * list that holds only an "All" entry with Id 0 and selects it. It then requests the club's
 * accounts asynchronously and appends them behind that entry when they arrive. ExecuteDataLoad
 * sends the club, dates, selected account Id and paging values, and appends each returned page to
 * DataSource. OnExcelExport sends the same filters with GetAll set false and writes the projected
 * rows to Excel.
 */
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using static POSApp.Models.JournalEntry;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Exported through MEF under its concrete type.
    /// </summary>
    [Export(typeof(EventsAdjustmentReportViewModel))]
    public class EventsAdjustmentReportViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// Rows of the latest page or export response; ExecuteDataLoad replaces it with just the
        /// current page, while DataSource accumulates pages.
        /// </summary>
        private ObservableCollection<LedgerAdjustment> _EventLedgerList;
        private ObservableCollection<ChartOfAccounts> subDepartments;
        private ChartOfAccounts selectedChartOfAccounts;
        /// <summary>
        /// Account choices for the filter: index 0 is the "All" entry added by ListType, followed
        /// by the accounts loaded from the server.
        /// </summary>
        private ObservableCollection<ChartOfAccounts> chartOfAccountList;
        /// <summary>
        /// Only the accounts returned by the server, without the "All" entry; it is empty when the
        /// response has no account list.
        /// </summary>
        private ObservableCollection<ChartOfAccounts> chartOfAccountList1;

        public ICommand ExcelExportCommand { get; set; }
        public ObservableCollection<LedgerAdjustment> EventLedgerList
        {
            get { return _EventLedgerList; }
            set
            {
                _EventLedgerList = value;
                RaisePropertyChanged(() => EventLedgerList);
            }
        }
        public ObservableCollection<ChartOfAccounts> SubDepartments
        {
            get { return subDepartments; }
            set
            {
                subDepartments = value;
                RaisePropertyChanged(() => SubDepartments);
            }
        }
        public ChartOfAccounts SelectedChartOfAccounts
        {
            get { return selectedChartOfAccounts; }
            set
            {
                selectedChartOfAccounts = value;

                // Every assignment, including null, rebuilds SubDepartments so that it ends with
                // exactly one entry, "All", before the change notification is raised.
                SubDepartments = new ObservableCollection<ChartOfAccounts>();
                if (selectedChartOfAccounts != null && selectedChartOfAccounts.CodeAndName != null)
                {
                    SubDepartments = new ObservableCollection<ChartOfAccounts>();
                }

                SubDepartments.Insert(0, new ChartOfAccounts { CodeAndName = "All" });

                RaisePropertyChanged(() => SelectedChartOfAccounts);
               
            }
        }
        public ObservableCollection<ChartOfAccounts> ChartOfAccountList
        {
            get { return chartOfAccountList; }
            set
            {
                chartOfAccountList = value;
                RaisePropertyChanged(() => ChartOfAccountList);
            }
        }
        public ObservableCollection<ChartOfAccounts> ChartOfAccountList1
        {
            get { return chartOfAccountList1; }
            set
            {
                chartOfAccountList1 = value;
                RaisePropertyChanged(() => ChartOfAccountList1);
            }
        }

        public EventsAdjustmentReportViewModel()
        {
            isPaged = true;
            // ListType must run before the selection below because it creates ChartOfAccountList.
            // The selection is therefore the "All" entry with Id 0, since accounts arrive later
            // from LoadChartOfAccounts.
            ListType();
            SelectedChartOfAccounts = ChartOfAccountList.FirstOrDefault();
            ExcelExportCommand = new DelegateCommand(OnExcelExport);

            LoadChartOfAccounts();
        }

        /// <summary>
        /// Resets both dates to the current moment and the account filter to the list's first
        /// entry, which stays the "All" entry because loaded accounts are appended after it.
        /// </summary>
        protected override void SetDefaultParams()
        {
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;

            SelectedChartOfAccounts = ChartOfAccountList.FirstOrDefault();

        }


        /// <summary>
        /// Formats each date as four-digit year, month and day joined by hyphens, with the time
        /// dropped; a null date yields a null API value through the null-conditional operator.
        /// </summary>
        protected override void GenerateAPIParams()
        {
            APIStartDate = this.StartDate?.ToString("yyyy-MM-dd");
            APIEndDate = this.EndDate?.ToString("yyyy-MM-dd");
          
        }

        private void OnExcelExport()
        {
            SpinnerVisibility = System.Windows.Visibility.Visible;
            // Empties the current rows before the export request; the null-conditional skips this
            // when nothing has been loaded yet.
            EventLedgerList?.Clear();

            // Uses the same filters as ExecuteDataLoad but no paging values; reading
            // SelectedChartOfAccounts.Id requires a selection to exist.
            var request= new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                FromDate = APIStartDate,
                ToDate = APIEndDate,
                AccountId = SelectedChartOfAccounts.Id,
                GetAll = false
            };

            CurrentDataLoadRequestHandle = POSDataAccess.GetEventLedgerAdjustmentReportData(request, (IRestResponse xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Deserialising, replacing EventLedgerList and writing the file all run on
                        // the application dispatcher. A null Record leaves EventLedgerList null,
                        // and no file is written.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var response = JsonConvert.DeserializeObject<LedgerAdjustmentResponce>(xx.Content);
                            EventLedgerList = response.Record != null ? new ObservableCollection<LedgerAdjustment>(response.Record) : null;
                            if (EventLedgerList != null)
                            {
                                // Each row is projected into the exported columns. The date is
                                // converted to local time and shown as two-digit day, abbreviated
                                // month, four-digit year and 12-hour time with AM/PM; a null date
                                // stays null. The amount is prefixed with a dollar sign using
                                // default number formatting, so 12.5 becomes "$12.5" under a
                                // culture with a dot decimal separator.
                                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(EventLedgerList.Select(x => new
                                {
                                    Date = x.Date?.ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                                    ResID = x.EventId,
                                    Member = x.Name,
                                    Account = x.ChartOfAccount,
                                    Notes = x.Notes,
                                    Amount = "$"+x.Amount.ToString()
                                }).ToList()), "Event Adjustment Report", "EventAdjustmentReport", "EventAdjustmentReport", APIStartDate, APIEndDate, false, null); ;
                            }
                            

                        }));
                        return;
                    }
                    // Shown for every status other than 200 and 401.
                    MessageBox.Show("Something went wrong");
                    return;
                }
            });
            SpinnerVisibility = System.Windows.Visibility.Collapsed;
        }

        private void ListType()
        {
            ChartOfAccountList = new ObservableCollection<ChartOfAccounts>();           
            ChartOfAccountList.Insert(0, new ChartOfAccounts { Id = 0, CodeAndName = "All" });
           
        }
        /// <summary>
        /// Requests the club's chart of accounts. A non-200 status or a model whose Status is not 1
        /// leaves both lists unchanged; on success the server accounts are appended after "All" in
        /// ChartOfAccountList.
        /// </summary>
        private void LoadChartOfAccounts()
        {
            try
            {
                POSApp.Models.JournalEntry.GetChartOfAccounts(ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    async x =>
                    {
                        // The callback moves to the application dispatcher before touching the
                        // bound collections.
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (x.StatusCode != HttpStatusCode.OK)
                                return;
                            ChartOfAccountsBody model;
                            model = JsonConvert.DeserializeObject<ChartOfAccountsBody>(x.Content);
                            if (model != null && model.Status == 1)
                            {
                                if(model.Record.ChartOfAccounts != null)
                                {
                                    ChartOfAccountList1 = new ObservableCollection<ChartOfAccounts>(model.Record.ChartOfAccounts);
                                    // AddRange appends, so each response adds its accounts after
                                    // whatever the list already holds.
                                    ChartOfAccountList.AddRange(ChartOfAccountList1);
                                }
                                else
                                {
                                    ChartOfAccountList1 = new ObservableCollection<ChartOfAccounts>();
                                }
                            }

                        }));
                    });
            }
            catch (Exception exp)
            {
                System.Windows.Forms.MessageBox.Show(exp.Message, "POS QB Sync App", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = System.Windows.Visibility.Visible;

            try
            {
                // Account Id 0 from the "All" entry is sent as it is; PageIndex comes from the
                // inherited pageToLoad.
                var request = new
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    FromDate = APIStartDate,
                    ToDate = APIEndDate,
                    AccountId = SelectedChartOfAccounts.Id,
                    PageSize = PageSize,
                    PageIndex = pageToLoad
                };

                CurrentDataLoadRequestHandle = POSDataAccess.GetEventLedgerAdjustmentReportData(request, (IRestResponse xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<LedgerAdjustmentResponce>(xx.Content);
                        // EventLedgerList holds only this page, even when Status is not 1; a null
                        // Record gives an empty collection.
                        EventLedgerList = new ObservableCollection<LedgerAdjustment>(response.Record ?? Enumerable.Empty<LedgerAdjustment>());
                        if (response.Status == 1)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // A further page is appended when DataSource already has rows;
                                // otherwise a new collection starts. CurrentPage and TotalPages
                                // then come from the response.
                                if (DataSource != null && DataSource.Count > 0)
                                {
                                    DataSource.AddRange(response.Record);
                                }
                                else
                                {
                                    DataSource = new ObservableCollection<object>(response.Record);
                                }

                                CurrentPage = response.Page;
                                TotalPages = response.TotalPages;
                                ShowViewComponents();
                                SpinnerVisibility = System.Windows.Visibility.Collapsed;
                            }));
                        }
                        else
                        {
                            // A Status other than 1 only shows the view components again, leaving
                            // DataSource and the paging values untouched.
                            ShowViewComponents();
                            SpinnerVisibility = System.Windows.Visibility.Collapsed;
                        }
                        return;
                    }

                    // A timeout restores the view through the application dispatcher, while other
                    // failures do it directly in the callback.
                    if (xx.ResponseStatus == ResponseStatus.TimedOut)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ShowViewComponents();
                            SpinnerVisibility = System.Windows.Visibility.Collapsed;
                        }));
                        return;
                    }
                    else
                    {
                        ShowViewComponents();
                        SpinnerVisibility = System.Windows.Visibility.Collapsed;
                        return;
                    }
                });
            }
            catch (Exception exp)
            {
                ShowViewComponents();
                SpinnerVisibility = System.Windows.Visibility.Collapsed;
                this.HandleExceptionErrorMessage(true, exp);
            }
        }
    }
}
