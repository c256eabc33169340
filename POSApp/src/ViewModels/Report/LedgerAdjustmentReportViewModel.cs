/*
 * Builds a ledger adjustment report screen. It fetches a club's chart of accounts to fill a filter
 * list headed by an "All" entry, then asks the data layer for report rows between a start and end
 * date for the chosen account. GenerateAPIParams turns the dates into API strings before
 * ExecuteDataLoad sends them. Results arrive in callbacks that update DataSource and the spinner,
 * mostly through the UI dispatcher. Loaded rows can be written to an Excel file along with the
 * same date range.
 */
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Win32;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.Models;
using static POSApp.Models.JournalEntry;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Exported to MEF under its own concrete type, so importers must ask for
    /// LedgerAdjustmentReportViewModel rather than the base class.
    /// </summary>
    [Export(typeof(LedgerAdjustmentReportViewModel))]

    public class LedgerAdjustmentReportViewModel : DataGridViewModelBase
    {
        #region Properties
        public ICommand ExcelExportCommand { get; set; }
        private ObservableCollection<ChartOfAccounts> subDepartments;
        public ObservableCollection<ChartOfAccounts> SubDepartments
        {
            get { return this.subDepartments; }
            set { this.subDepartments = value; this.RaisePropertyChanged(nameof(this.SubDepartments)); }
        }

        
        /// <summary>
        /// Backing field for the account filter; its Id is sent as chartOfAccountsChildId when data
        /// loads.
        /// </summary>
        ChartOfAccounts selectedChartOfAccounts;

        public ChartOfAccounts SelectedChartOfAccounts
        {
            get { return this.selectedChartOfAccounts; }
            set
            {
                // Each assignment replaces SubDepartments with a new list holding only an "All"
                // entry, whatever account is chosen, then raises the change notice for the
                // selection.
                this.selectedChartOfAccounts = value;
                this.SubDepartments = new ObservableCollection<ChartOfAccounts>();
                if (this.selectedChartOfAccounts != null && this.selectedChartOfAccounts.CodeAndName != null)
                {
                    this.SubDepartments = new ObservableCollection<ChartOfAccounts>();
                }
                SubDepartments.Insert(0, new ChartOfAccounts()
                {
                    CodeAndName = "All"
                });
                this.RaisePropertyChanged(nameof(this.SelectedChartOfAccounts));
            }
        }

        private ObservableCollection<ChartOfAccounts> chartOfAccountList;
        public ObservableCollection<ChartOfAccounts> ChartOfAccountList
        {
            get { return this.chartOfAccountList; }
            set { this.chartOfAccountList = value; this.RaisePropertyChanged(nameof(this.ChartOfAccountList)); }
        }

          /// <summary>
          /// Holds only the accounts returned by the server, without the "All" entry that
          /// ChartOfAccountList carries at index 0.
          /// </summary>
          private ObservableCollection<ChartOfAccounts> chartOfAccountList1;
        public ObservableCollection<ChartOfAccounts> ChartOfAccountList1
        {
            get { return this.chartOfAccountList1; }
            set { this.chartOfAccountList1 = value; this.RaisePropertyChanged(nameof(this.ChartOfAccountList1)); }
        }

        #endregion


        #region Constructor

        public LedgerAdjustmentReportViewModel()
        {
            // Marks the grid as paged; ExecuteDataLoad relies on this by appending each later page
            // to a non-empty DataSource.
            isPaged = true;
            // Must run before the next line, because FirstOrDefault on a null list would throw;
            // here it yields the "All" entry with Id 0.
            this.ListType();
            this.SelectedChartOfAccounts = this.ChartOfAccountList.FirstOrDefault();
            this.ExcelExportCommand = new DelegateCommand(this.OnExcelExport);
            // Starts the asynchronous fetch. Server accounts are appended after "All", so the
            // default selection stays "All".
            this.LoadChartOfAccounts();
        }
       #endregion

        protected override void SetDefaultParams()
        {
            this.StartDate = DateTime.Now;
            this.EndDate = DateTime.Now;
            // Index 0 always holds "All", so this reset picks that entry even after the server
            // accounts have been appended.
            this.SelectedChartOfAccounts = this.ChartOfAccountList.FirstOrDefault();
        }

        #region Common Members

        protected override void GenerateAPIParams()
        {
            // A null date stays null through the null-conditional. Otherwise the format gives a
            // four-digit year, a two-digit month and a two-digit day joined by hyphens.
            APIStartDate = StartDate?.ToString("yyyy-MM-dd");
            APIEndDate = EndDate?.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Does nothing when no data has been loaded. Each row is read dynamically and flattened
        /// into text columns. The date is converted to local time and printed as day, short month
        /// name, year and 12-hour clock time, and the amount gets a leading dollar sign. The API
        /// date strings are passed along with the sheet.
        /// </summary>
        private void OnExcelExport()
        {
            if (DataSource != null)
            {
                ExcelUtility.WriteDataTableToExcel(
                ListToDatatableConvertUtility.ConvertToDataTable(
                        DataSource.Select((dynamic x) => new
                        {
                            Date = x.Date?.ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                            MembershipId = x.MembershipId ?? null,
                            Name = x.Name ?? null,
                            ChartOfAccount = x.ChartOfAccount ?? null,
                            Notes = x.Notes ?? null,
                            Amount = "$" + x.Amount ?? null,
                        }).ToList()
                )
                , "Membership Adjustment Report", "MembershipAdjustmentReport", "MembershipAdjustmentReport" , this.APIStartDate, this.APIEndDate);
            }
        }
        /// <summary>
        /// Resets the account list to one entry, "All" with Id 0, which is the no-filter choice
        /// sent in the report request.
        /// </summary>
        private void ListType()
        {
            this.ChartOfAccountList = new ObservableCollection<ChartOfAccounts>();
            this.ChartOfAccountList.Insert(0, new ChartOfAccounts()
            {
                Id = 0,
                CodeAndName = "All"
            });
        }
        void LoadChartOfAccounts()
        {
            try
            {
                // The callback marshals its work onto the UI dispatcher because it replaces and
                // extends bound collections. The try block covers only starting the request; the
                // callback runs later, outside it.
                JournalEntry.GetChartOfAccounts(ApplicationData.Instance.SelectedCourse.Club.ClubId, async x =>
                {
                    await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        var response = JsonConvert.DeserializeObject<ChartOfAccountsBody>(x.Content);

                        // A null body or any status other than 1 leaves both lists as they were.
                        if (response != null && response.Status == 1)
                        {
                            if (response.Record.ChartOfAccounts != null)
                            {
                                this.ChartOfAccountList1 = new ObservableCollection<ChartOfAccounts>(response.Record.ChartOfAccounts);
                                // Appends after the "All" entry, so index 0 keeps the no-filter
                                // choice.
                                this.ChartOfAccountList.AddRange(this.ChartOfAccountList1);
                            }
                            else
                            {
                                // When the record holds no accounts, the filter keeps just its
                                // "All" entry.
                                this.ChartOfAccountList1 = new ObservableCollection<ChartOfAccounts>();
                            }                          
                        }
                    }));
                });
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Sample Sync App", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }
        #endregion

        #region Data Load

        public override void ExecuteDataLoad()
        {
            // Shown before the request. Every path below, including the catch, collapses it again.
            this.SpinnerVisibility = Visibility.Visible;

            try
            {

                // The selected account's Id is sent as-is, so choosing "All" sends 0.
                CurrentDataLoadRequestHandle = POSDataAccess.GetLedgerAdjustmentReportData(new
                {
                    clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    startDate = this.APIStartDate,
                    endDate = this.APIEndDate,
                    chartOfAccountsChildId = this.SelectedChartOfAccounts.Id,
                },
                        (xx) =>
                        {
                            if (xx.StatusCode == HttpStatusCode.OK)
                            {
                                // Only an HTTP 200 body is parsed. Any other code skips straight
                                // to restoring the view.
                                var response = JsonConvert.DeserializeObject<LedgerAdjustmentResponce>(xx.Content);
                                if (response.Status == 1)
                                {
                                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                    {
                                        // A non-empty grid means an earlier page is showing, so
                                        // the new rows are appended. An empty or null grid is
                                        // replaced outright.
                                        if (this.DataSource != null && this.DataSource.Count > 0)
                                        {
                                            this.DataSource.AddRange(response.Record);
                                        }
                                        else
                                        {
                                            this.DataSource = new ObservableCollection<object>(response.Record);
                                        }
                                        this.ShowViewComponents();
                                        this.SpinnerVisibility = Visibility.Collapsed;
                                    }));
                                }
                                else
                                {
                                    // A status other than 1 adds no rows but still restores the
                                    // view and hides the spinner.
                                    this.ShowViewComponents();
                                    this.SpinnerVisibility = Visibility.Collapsed;
                                }

                            }
                            else
                            {
                                // Aborted requests restore the view through the dispatcher. Other
                                // failures do so directly on the callback's thread.
                                if (xx.ResponseStatus == RestSharp.ResponseStatus.Aborted)
                                {
                                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                    {
                                        this.ShowViewComponents();
                                        this.SpinnerVisibility = Visibility.Collapsed;
                                    }));
                                }
                                else
                                {
                                    this.ShowViewComponents();
                                    this.SpinnerVisibility = Visibility.Collapsed;
                                }

                            }
                        });

            }
            catch (Exception ex)
            {
                // Errors thrown while building or starting the request land here. The view is
                // restored before the error message is shown.
                this.ShowViewComponents();
                this.SpinnerVisibility = Visibility.Collapsed;
                this.HandleExceptionErrorMessage(true, ex);
            }
        }

        #endregion



    }

}
