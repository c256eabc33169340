/*
 * Runs the inter-club voucher reconciliation report. On view load it resets dates and filters,
 * starts a record load, and fills the club and voucher-type pickers from ApplicationData.
 * ExecuteDataLoad sends the course, date strings, page position and optional club and voucher-type
 * filters to POSDataAccess, then applies the returned page on the UI dispatcher. OnExcelExport
 * repeats the request with paging off and writes the rows to a spreadsheet. Both requests read the
 * APIStartDate and APIEndDate strings that GenerateAPIParams builds.
 */
using ResponseStatus = RestSharp.ResponseStatus;
using POSApp.Common;
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Extensions;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZXing;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// MEF exports this view model as non-shared, so every import gets a fresh instance with its
    /// own filters and loaded pages.
    /// </summary>
    [Export(typeof(InterClubVoucherReconciliationReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class InterClubVoucherReconciliationReportViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// Clubs offered as a filter, filled by LoadMcoClubs without the current course's club.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.Club> _MCOClubs;
        private POSApp.Data.DataModels.Club _selectedClub;

        private ObservableCollection<ClubVoucherType> clubVoucherTypes;
        private ClubVoucherType _selectedClubVoucherType;
        private decimal totalVoucherAmount;

        public ObservableCollection<POSApp.Data.DataModels.Club> MCOClubs
        {
            get => _MCOClubs;
            set
            {
                _MCOClubs = value;
                RaisePropertyChanged("MCOClubs");
            }
        }

        public POSApp.Data.DataModels.Club SelectedClub
        {
            get => _selectedClub;
            set
            {
                _selectedClub = value;
                RaisePropertyChanged("SelectedClub");
            }
        }

        public ObservableCollection<ClubVoucherType> ClubVoucherTypes
        {
            get => clubVoucherTypes;
            set
            {
                clubVoucherTypes = value;
                RaisePropertyChanged("ClubVoucherTypes");
            }
        }

        public ClubVoucherType SelectedClubVoucherType
        {
            get => _selectedClubVoucherType;
            set
            {
                _selectedClubVoucherType = value; RaisePropertyChanged("SelectedClubVoucherType");
            }
        }

        public decimal TotalVoucherAmount
        {
            get => totalVoucherAmount;
            set
            {
                totalVoucherAmount = value; RaisePropertyChanged("TotalVoucherAmount");
            }
        }

        public ICommand ExcelExportCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }

        public InterClubVoucherReconciliationReportViewModel()
        {
            // Sets the inherited paging flag; ExecuteDataLoad always asks for paged data, while
            // the Excel export turns paging off.
            isPaged = true;
            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
            ExcelExportCommand = new DelegateCommand(this.OnExcelExport);
            ClearSearchCommand = new DelegateCommand(this.OnClearSearch);
        }

        private void ViewLoaded()
        {
            // Defaults are set before PopulateRecords runs, so that load starts from today's dates
            // with no club or voucher-type filter.
            SetDefaultParams();
            PopulateRecords();
            LoadMcoClubs();
            LoadClubVoucherTypes();
        }

        private void LoadMcoClubs()
        {
            MCOClubs = new ObservableCollection<POSApp.Data.DataModels.Club>();
            MCOClubs.AddRange(ApplicationData.Instance.ManagementCompany.Clubs);
            // Removes the current course's club so the picker lists only other clubs of the
            // management company; if it is absent nothing is removed.
            POSApp.Data.DataModels.Club defaultClub = MCOClubs.Where(x => x.ClubId == ApplicationData.Instance.SelectedCourse.Club.ClubId).FirstOrDefault();
            if (defaultClub != null)
            {
                MCOClubs.Remove(defaultClub);
            }
            
        }

        private void LoadClubVoucherTypes()
        {
            ClubVoucherTypes = new ObservableCollection<ClubVoucherType>();
            // The HQ club is offered its own voucher types; every other club is offered the HQ's
            // voucher types instead.
            if(ApplicationData.Instance.ManagementCompany.HQClubId == ApplicationData.Instance.SelectedCourse.Club.ClubId)
            {
                ClubVoucherTypes.AddRange(ApplicationData.Instance.ClubVoucherTypes);
            }
            else
            {
                ClubVoucherTypes.AddRange(ApplicationData.Instance.HqClubVoucherTypes);
            }


        }

        protected override void SetDefaultParams()
        {
            // Both ends of the range start at the current moment, and GenerateAPIParams keeps only
            // the date part; null selections go out as null ClubId and ClubVoucherTypeId.
            this.StartDate = DateTime.Now;
            this.EndDate = DateTime.Now;
            this.SelectedClub = null;
            SelectedClubVoucherType = null;
        }

        protected override void GenerateAPIParams()
        {
            // Dates are sent as yyyy-MM-dd strings, dropping the time of day; a missing date is
            // sent as null.
            APIStartDate = StartDate != null ? ((DateTime)StartDate).ToString("yyyy-MM-dd") : null;
            APIEndDate = EndDate != null ? ((DateTime)EndDate).ToString("yyyy-MM-dd") : null;
        }

        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;

            // The handle is kept in CurrentDataLoadRequestHandle; the callback routes on HTTP
            // status code first, then on the RestSharp response status.
            this.CurrentDataLoadRequestHandle = POSDataAccess.GetInterClubVoucherReconciliationSummaryData(new
            {
                courseId = ApplicationData.Instance.SelectedCourse.ID,
                paging = true,
                pageToLoad = pageToLoad,
                pageSize = pageSize,
                APIStartDate = APIStartDate,
                APIEndDate = APIEndDate,
                ClubId = SelectedClub?.ClubId,
                ClubVoucherTypeId = SelectedClubVoucherType?.Id
            }, new Action<IRestResponse>(xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The response is deserialized in the callback, and the bound-property updates
                    // below are posted to the WPF dispatcher.
                    InterClubVoucherReconciliationSummaryResponseBody result = JsonConvert.DeserializeObject<InterClubVoucherReconciliationSummaryResponseBody>(xx.Content);

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // On a non-success API status the existing rows and total stay unchanged,
                        // but the view is still shown and the spinner hidden.
                        if (result.Status == (int)Enums.APIResponseStatus.Success)
                        {
                            // A null Record list becomes an empty page instead of throwing.
                            ObservableCollection<object> records = new ObservableCollection<object>(result.Record?.Cast<object>().ToList() ?? Enumerable.Empty<object>());
                            // Page 1 starts a new collection and later pages are appended, so with
                            // a page size of 50, loading pages 1 and 2 gives 100 rows.
                            if (DataSource == null || pageToLoad == 1)
                            {
                                DataSource = new ObservableCollection<object>();
                            }

                            DataSource.AddRange(records);
                            // Convert.ToString returns an empty string for null, so a missing
                            // Totals value yields 0 instead of a conversion error.
                            TotalVoucherAmount = Convert.ToString(result.Totals) != "" ? Convert.ToDecimal(result.Totals) : 0;

                            CurrentPage = result.Page;
                            TotalPages = result.TotalPages;
                        }
                        ShowViewComponents();
                        SpinnerVisibility = Visibility.Collapsed;
                    }));
                }
                else if (xx.ResponseStatus == ResponseStatus.Aborted)
                {
                    // An aborted request shows no error; it only restores the view and hides the
                    // spinner.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ShowViewComponents();
                        SpinnerVisibility = Visibility.Collapsed;
                    }));
                }
                else
                {
                    // Any other failure hides the spinner and shows a generic message.
                    SpinnerVisibility = Visibility.Collapsed;
                    MessageBox.Show("Something went wrong");
                }
            }));
        }

        public void OnClearSearch()
        {
            try
            {
                // Rebuilds the API date strings, then reruns the full load path, which resets
                // dates and filters to defaults and reloads the pickers.
                GenerateAPIParams();
                ViewLoaded();

            }
            catch (Exception)
            {

                throw;
            }
        }

        public void OnExcelExport()
        {
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            try
            {
                // Same request as ExecuteDataLoad but with paging = false, so the whole filtered
                // result is asked for; this request's handle is not stored.
                POSDataAccess.GetInterClubVoucherReconciliationSummaryData(new
                {
                    courseId = ApplicationData.Instance.SelectedCourse.ID,
                    paging = false,
                    pageToLoad = pageToLoad,
                    pageSize = pageSize,
                    APIStartDate = APIStartDate,
                    APIEndDate = APIEndDate,
                    ClubId = SelectedClub?.ClubId,
                    ClubVoucherTypeId = SelectedClubVoucherType?.Id
                }, new Action<IRestResponse>(xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        InterClubVoucherReconciliationSummaryResponseBody response = JsonConvert.DeserializeObject<InterClubVoucherReconciliationSummaryResponseBody>(xx.Content);
                        // Nothing is written, and no message is shown, when the status is not
                        // success or Record is null.
                        if (response.Status == (int)Enums.APIResponseStatus.Success && response.Record != null)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ObservableCollection<InterClubVoucherReconciliationData> records = new ObservableCollection<InterClubVoucherReconciliationData>(response.Record.ToList());
                                if (records != null)
                                {

                                    // Rows are projected to a fixed column set, with OrderDate
                                    // parsed, shifted to local time and formatted as day, short
                                    // month, year and 12-hour time; the file name gets a
                                    // ddMMyyhhmmss timestamp suffix.
                                    ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(records.Select(x => x).ToList().Select(x => new
                                    {
                                        x.Id,
                                        x.Club,
                                        x.PayToClub,
                                        x.OrderId,
                                        OrderDate = Convert.ToDateTime(x.OrderDate).ToLocalTime().ToString("dd MMM yyyy, h:mm tt") ?? string.Empty,
                                        x.VoucherNumber,
                                        x.Amount,
                                        x.TransactionType
                                    }).ToList()),
                                     "Inter Club Reconciliation",
                                     "InterClubReconciliation_" + DateTime.Now.ToString("ddMMyyhhmmss"),
                                     "InterlLubReconciliation", APIStartDate, APIEndDate);
                                }
                            }));
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Greenline Register", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
