/*
 * Loads the sales-by-employee report for the selected course and date range into the grid, and
 * exports the same report to Excel. Both paths send the same anonymous request to
 * POSDataAccess.GetSalesByEmployeeReportData and store the returned handle in
 * CurrentDataLoadRequestHandle. The response callback logs out on Unauthorized, deserializes a
 * SalesByEmployeeResponce on OK, does nothing more when aborted, and shows an error box otherwise.
 * SpinnerVisibility is shown before each request and collapsed in the outcome branches.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Report
{
    [Export(typeof(SalesByEmployeeReportViewModel))]
    public class SalesByEmployeeReportViewModel : DataGridViewModelBase
    {
        #region Constructor
        public SalesByEmployeeReportViewModel()
        {
            InitCommand();
        }
        #endregion

        #region Commands
        public ICommand ExportAllEmployeeReportIntoExcelCommand { get; set; }
        #endregion

        #region Methods
        private void InitCommand()
        {
            // No CanExecute predicate is given, so the command stays enabled.
            ExportAllEmployeeReportIntoExcelCommand = new DelegateCommand(ExportAllEmployeeReportIntoExcel);
        }

        /// <summary>
        /// Fetches the report and replaces DataSource with its rows, sorted by employee name.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            var request = new
            {
                courseId = ApplicationData.Instance.SelectedCourse.ID,
                startDate = APIStartDate,
                enddate = APIEndDate
            };
            CurrentDataLoadRequestHandle = POSDataAccess.GetSalesByEmployeeReportData(request, (IRestResponse xx) =>
            {
                // Unauthorized is checked before OK so that an expired session logs out instead of
                // falling through to the error message.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    SpinnerVisibility = Visibility.Collapsed;
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var record = JsonConvert.DeserializeObject<SalesByEmployeeResponce>(xx.Content);
                    if (record.Record is not null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                        // Rows are ordered by EmployeeName ascending, so rows for "Bob" and then
                        // "Amy" are shown as Amy, Bob.
                        DataSource = new ObservableCollection<object>(record.Record.SalesByEmployee.OrderBy(y => y.EmployeeName).ToList());
                        ShowViewComponents();
                        SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    // Runs whether or not Record is null, so the view and spinner are reset even
                    // when there is nothing to show.
                    ShowViewComponents();
                    SpinnerVisibility = Visibility.Collapsed;
                }
                else if (xx.ResponseStatus == ResponseStatus.Aborted)
                {
                    ShowViewComponents();
                    SpinnerVisibility = Visibility.Collapsed;
                }
                else
                {
                    ShowViewComponents();
                    SpinnerVisibility = Visibility.Collapsed;
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        /// <summary>
        /// Builds the request from the current course and dates, not from the rows in the grid, so
        /// the export is fetched again from the server.
        /// </summary>
        private void ExportAllEmployeeReportIntoExcel()
        {
            SpinnerVisibility = Visibility.Visible;
            var request = new
            {
                courseId = ApplicationData.Instance.SelectedCourse.ID,
                startDate = APIStartDate,
                enddate = APIEndDate
            };
            ExportAllItemIntoExcelBySearch(request);
        }

        /// <summary>
        /// The exported rows keep the order returned by the server; unlike the grid, they are not
        /// sorted by name.
        /// </summary>
        private void ExportAllItemIntoExcelBySearch(object requestBody)
        {
            SpinnerVisibility = Visibility.Visible;
            CurrentDataLoadRequestHandle = POSDataAccess.GetSalesByEmployeeReportData(requestBody, (IRestResponse xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The spinner is collapsed through the dispatcher as soon as the status is OK,
                    // before the workbook is written.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        SpinnerVisibility = Visibility.Collapsed;
                    }));
                    var TimeClockList = JsonConvert.DeserializeObject<SalesByEmployeeResponce>(xx.Content);
                    if (TimeClockList.Record is not null)
                    {
                        // Projects each row to five columns. TotalDiscount and DiscountPercentage
                        // treat null as 0 and are rounded to two decimals, so 12.346 becomes
                        // 12.35. The title and names, the date range, false and null are then
                        // passed to WriteDataTableToExcel.
                        ExcelUtility.WriteDataTableToExcel(
                                  ListToDatatableConvertUtility.ConvertToDataTable(new ObservableCollection<SalesByEmployee>(TimeClockList.Record.SalesByEmployee.ToList()).Select(voucher =>
                                            new
                                            {
                                                voucher.EmployeeName,
                                                voucher.TotalSale,
                                                voucher.Refund,
                                                TotalDiscount = Math.Round(voucher.TotalDiscount.GetValueOrDefault(), 2),
                                                DiscountPercentage = Math.Round(voucher.DiscountPercentage.GetValueOrDefault(), 2),

                                            }).ToList()),
                       "SALES BY EMPLOYEE", "EmployeeReport", "EmployeeReport", APIStartDate, APIEndDate, false, null);
                        SpinnerVisibility = Visibility.Collapsed;
                    }
                }
                else if (xx.ResponseStatus == ResponseStatus.Aborted)
                {
                    // An aborted request only hides the spinner and shows no message.
                    SpinnerVisibility = Visibility.Collapsed;
                }
                else
                {
                    SpinnerVisibility = Visibility.Collapsed;
                    MessageBox.Show("Something went wrong");
                }
            });
        }
        #endregion

    }
}
