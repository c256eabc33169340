/*
 * Shows a paged customer flags report for the selected club's date range and exports that range to
 * an Excel workbook. ExecuteDataLoad requests one page at a time and adds each page's records to
 * the grid through the UI dispatcher. GetDataIntoExcel fetches the export data in a separate call
 * and passes the records to GenerateReportWithData, which flattens them into a table for
 * ExcelUtility. IsBusy tracks the export, and SpinnerVisibility tracks the grid load.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Spreedly;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using RestSharp;
using System.Net;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Exported to MEF by its concrete type, so the container builds it and fills the Import
    /// properties after the constructor has run.
    /// </summary>
    [Export(typeof(CustomerFlagsReportViewModel))]
    public class CustomerFlagsReportViewModel : DataGridViewModelBase
    {
        #region Private Member
        private bool _IsBusy;
        private bool isWeekSeleted = false;
        #endregion

        #region Imports
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        #endregion

        #region Commands
        public ICommand CustomerFlagsReportExportIntoExcelCommand { get; set; }
        public ICommand OpenReceiptCommand { get; set; }
        public ICommand ExcelExportCommand { get; set; }
        #endregion

        #region Public Member
       
        public ViewOptions ViewOption { get; set; }
        /// <summary>
        /// Raises change notification so bound views can react while an export is running.
        /// </summary>
        public bool IsBusy
        {
            get { return _IsBusy; }
            set { _IsBusy = value; RaisePropertyChanged("IsBusy"); }
        }
        public bool IsWeekSelected
        {
            get { return isWeekSeleted; }
            set
            {
                isWeekSeleted = value;
                RaisePropertyChanged("IsWeekSelected");
            }
        }

        private bool _shouldScrollToTop;
        public bool ShouldScrollToTop
        {
            get
            {
                return _shouldScrollToTop;
            }
            set
            {
                _shouldScrollToTop = value;
                RaisePropertyChanged("ShouldScrollToTop");
            }
        }
        #endregion

        /// <summary>
        /// InitCommand runs first so paging is on before the dates and commands are set; both dates
        /// start at the current time, so the first load covers a single day.
        /// </summary>
        public CustomerFlagsReportViewModel()
        {
            InitCommand();
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            ExcelExportCommand = new DelegateCommand(ExportAll);
            SearchCommand = new DelegateCommand(OnSearch);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            RefreshRecordsCommand = new DelegateCommand(RefreshRecords);
        }

        /// <summary>
        /// Starts an asynchronous paged request and keeps its handle in
        /// CurrentDataLoadRequestHandle; the grid changes only inside the callback.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            try
            {
                CurrentDataLoadRequestHandle = POSDataAccess.GetCustomersFlagReport(ApplicationData.Instance.SelectedCourse.Club.ClubId,APIStartDate,APIEndDate, pageToLoad, pageSize, xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // The paged load and the export both deserialize into the same response
                        // body type.
                        var response = JsonConvert.DeserializeObject<POSApp.Data.DataModels.Spreedly.CustomerFlagsReportResponsebody>(xx.Content);
                        // A status other than 1 in an HTTP 200 reply adds no records but still
                        // hides the spinner.
                        if (response.Status == 1)
                        {
                            App.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // A grid that already has rows gets the new page appended, so
                                // scrolling through pages builds one growing list; an empty or
                                // null source is replaced instead. For example, with 50 rows
                                // loaded, a page of 50 more gives 100 rows.
                                if (DataSource != null && DataSource.Count > 0)
                                    DataSource.AddRange(response.Record.ToList());
                                else
                                    DataSource = new ObservableCollection<object>(response.Record.ToList());
                                // The server's page numbers replace the local ones, so the next
                                // page to request comes from the reply.
                                CurrentPage = response.Page;
                                TotalPages = response.TotalPages;
                                ShowViewComponents();
                                SpinnerVisibility = System.Windows.Visibility.Collapsed;
                            }));
                        }
                        else
                        {
                            ShowViewComponents();
                            SpinnerVisibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        // An aborted request, such as a cancelled earlier load, only restores the
                        // view on the dispatcher and reports no error.
                        if (xx.ResponseStatus == ResponseStatus.Aborted)
                        {
                            App.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ShowViewComponents();
                                SpinnerVisibility = System.Windows.Visibility.Collapsed;                              
                            }));
                        }
                        else
                        {
                            ShowViewComponents();
                            SpinnerVisibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                ShowViewComponents();
                SpinnerVisibility = System.Windows.Visibility.Collapsed;
                HandleExceptionErrorMessage(true, ex);
            }
        }

        private void ExportAll()
        {           
            GetDataIntoExcel();
        }

        private void GetDataIntoExcel()
        {
            // IsBusy is set inside the callback, so it turns true only after the server has
            // replied, not while the request is waiting.
            POSDataAccess.GetCustomerFlagExport(ApplicationData.Instance.SelectedCourse.Club.ClubId, APIStartDate, APIEndDate, xx =>
            {
                IsBusy = true;
                var downloadedData = new ObservableCollection<POSApp.Data.DataModels.Spreedly.CustomerFlagData>();
                try
                {
                    // A 401 logs the user out and returns before any workbook is built.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        IsBusy = false;
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<POSApp.Data.DataModels.Spreedly.CustomerFlagsReportResponsebody>(xx.Content);
                        // Every record from one response goes into the workbook; this path does
                        // not request pages.
                        downloadedData.AddRange(response.Record.ToList());
                        GenerateReportWithData(downloadedData);
                        IsBusy = false;
                    }
                    else
                    {
                        // Failures here are shown as a message box and IsBusy is reset.
                        IsBusy = false;
                        MessageBox.Show("Something went wrong");
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    MessageBox.Show(ex.Message);
                }
            });
        }

        /// <summary>
        /// A null collection writes no workbook and leaves IsBusy unchanged.
        /// </summary>
        private void GenerateReportWithData(ObservableCollection<POSApp.Data.DataModels.Spreedly.CustomerFlagData> collection)
        {
            if(collection != null)
            {
                // Projects each record into a flat anonymous row, so the table's columns follow
                // the order of these properties.
                var dt = ListToDatatableConvertUtility.ConvertToDataTable((from customerflagdata in collection
                                                    select new
                                                    {
                                                        ID=customerflagdata.ID,
                                                        CustomerID = customerflagdata.CustomerID,
                                                        FirstName = customerflagdata.FirstName,
                                                        LastName = customerflagdata.LastName,
                                                        MemberShipId = customerflagdata.MemberShipId,
                                                        FlagType = customerflagdata.FlagType,
                                                        FlagNote = customerflagdata.FlagNote,
                                                        Status = customerflagdata.Status,
                                                        CreatedDate = customerflagdata.CreatedDate.ToString("MM/dd/yyyy"),
                                                    }).ToList());
                // The export is tied to the same APIStartDate and APIEndDate as the grid request.
                ExcelUtility.WriteDataTableToExcel(dt, "CustomerFlags", "CustomerFlags", "CustomerFlags", APIStartDate, APIEndDate, false);
                IsBusy = false;
            }            
        }

        /// <summary>
        /// Opens a delimited text file in a new Excel instance, which stays hidden and shows no
        /// alerts until the file has been parsed.
        /// </summary>
        protected void OpenCustomerExcelExportInExcel(string filePath)
        {
            var excelApplication = new Microsoft.Office.Interop.Excel.Application();
            excelApplication.Visible = false;
            excelApplication.DisplayAlerts = false;

            var missing = System.Reflection.Missing.Value;
            // Seven column and format pairs, all with format value 2, so the first seven columns
            // are parsed the same way.
            int[,] columnFormat = { { 0, 2 }, { 1, 2}, { 2, 2 }, {3, 2 },{ 4, 2 }, {5, 2 }, { 6, 2}};


            excelApplication.Workbooks.OpenText(filePath, 437, 1, Microsoft.Office.Interop.Excel.XlTextParsingType.xlDelimited, Microsoft.Office.Interop.Excel.XlTextQualifier.xlTextQualifierNone, false, true, false, false, false, false, missing, columnFormat, missing, missing, missing, missing, missing);

            // The application becomes visible only after OpenText has finished.
            excelApplication.Visible = true;
        }

        private void OpenReceiptDetails(CustomerFlagData customerFlagData)
        {
            // Passes the flag record's ID to the popup; ShowDialog blocks until the popup is
            // closed.
            var receiptPopupView = new ReceiptPopupView(customerFlagData.ID, EventAggregator);
            receiptPopupView.ShowDialog();
        }

        private void InitCommand()
        {
            // Turns on paging for the base class, so ExecuteDataLoad is used with pageToLoad and
            // pageSize.
            isPaged = true;
        }
    }
}
