/*
 * Loads the event payments report for the selected course's club into a paged data grid, and can
 * export the same report to an Excel file. ExecuteDataLoad overrides the grid base-class loader.
 * It requests one page filtered by search text and date range, appends the rows to DataSource and
 * updates the page counters. OnExcelExport, bound to ExcelExportCommand, requests the report
 * without page parameters and writes the rows to a spreadsheet. Both paths call
 * POSDataAccess.GetEventPaymentsReportListData, deserialize the reply into
 * EventPaymentsReportModelResponce and replace EventPaymentsList with the returned rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;

using POSApp.Behaviours;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;

using RestSharp;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Exported through MEF under its own concrete type, so importers must ask for
    /// EventPaymentsReportViewModel rather than the base class.
    /// </summary>
    [Export(typeof(EventPaymentsReportViewModel))]
    public class EventPaymentsReportViewModel : DataGridViewModelBase
    {
        #region Fields
        /// <summary>
        /// Backing field for EventPaymentsList; it is replaced with a new collection on each
        /// successful response.
        /// </summary>
        ObservableCollection<EventPaymentsReportModel> _EventPaymentsList;
        #endregion

        #region Properties

        public ICommand ExcelExportCommand { get; set; }

        /// <summary>
        /// Raises a change notification on every assignment, including assignment to null, so bound
        /// views pick up each replaced collection.
        /// </summary>
        public ObservableCollection<EventPaymentsReportModel> EventPaymentsList
        {
            get { return _EventPaymentsList; }
            set
            {
                _EventPaymentsList = value;
                RaisePropertyChanged("EventPaymentsList");
            }
        }
        #endregion

        #region Constructor
        [ImportingConstructor]
        public EventPaymentsReportViewModel()
        {
            // Turns on paging in the base class; ExecuteDataLoad is the paged loader and sends
            // PageSize and pageToLoad with each request.
            isPaged = true;
            ExcelExportCommand = new DelegateCommand(OnExcelExport);
            long ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
        }
        #endregion

        #region Methods

        public void OnExcelExport()
        {
            SpinnerVisibility = Visibility.Visible;
            EventPaymentsList?.Clear();
            // Unlike ExecuteDataLoad, this request passes the search text and dates as they are
            // and includes no page size or index.
            POSDataAccess.GetEventPaymentsReportListData(
                   new
                   {
                       ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                       SearchTerm = APISearchText,
                       FromDate = APIStartDate,
                       ToDate = APIEndDate
                   },
                   (response) =>
                   {
                       // Unauthorized is checked first, so a 401 logs the user out and never
                       // reaches the error message box below.
                       if (response.StatusCode == HttpStatusCode.Unauthorized)
                       {
                           this.LogoutonUnAuthorizedAccess();
                           return;

                       }

                       if (response.StatusCode == HttpStatusCode.OK)
                       {
                           Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                           {
                               // Deserialization, list replacement and the Excel write all run on
                               // the UI dispatcher, because EventPaymentsList is bound to the
                               // view.
                               var jsonContent = JsonConvert.DeserializeObject<EventPaymentsReportModelResponce>(response.Content);
                               EventPaymentsList = jsonContent.Record != null ? new ObservableCollection<EventPaymentsReportModel>(jsonContent.Record.EventPaymentsReport) : null;
                               if (EventPaymentsList != null)
                               {



                                   // Projects each row to the exported columns. PaymentDate is
                                   // converted to local time and formatted as day, abbreviated
                                   // month, year, then 12-hour time with AM/PM; a null date gives
                                   // a null cell.
                                   ExcelUtility.WriteDataTableToExcel(EventPaymentsList.Select(x => new
                                   {
                                       Id = x.Id,
                                       CourseEventId = x.CourseEventId,

                                       PaymentDate = x.PaymentDate?.ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                                       Title = x.Title,
                                       DepositedAmount = x.DepositedAmount,
                                       Type = x.Type,
                                   }).ToList().ConvertToDataTable(), "Event Payments Report", "EventPaymentsReport", "EventPaymentsReport", APIStartDate, APIEndDate, false);

                               }
                           }));
                       }
                       else
                       {
                           MessageBox.Show("Something went wrong");
                       }
                   });
            SpinnerVisibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Execute Data Load
        /// </summary>
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            try
            {
                // Exceptions raised while building the request are caught below, for example a
                // FormatException from Convert.ToDateTime on an unparsable date or a null search
                // text on Trim.
                EventPaymentsReportRequestBody requestBody = new EventPaymentsReportRequestBody
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    SearchTerm = APISearchText.Trim(),
                    FromDate = Convert.ToDateTime(APIStartDate),
                    ToDate = Convert.ToDateTime(APIEndDate),
                    PageSize = PageSize,
                    PageIndex = pageToLoad

                };
                // The returned handle is kept in the base-class property
                // CurrentDataLoadRequestHandle.
                CurrentDataLoadRequestHandle = POSDataAccess.GetEventPaymentsReportListData(
                    requestBody,
                    (response) =>
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            var jsonContent = JsonConvert.DeserializeObject<EventPaymentsReportModelResponce>(response.Content);
                            if (jsonContent.Record != null)
                                EventPaymentsList = new ObservableCollection<EventPaymentsReportModel>(jsonContent.Record.EventPaymentsReport);


                            // Status 1 marks a successful payload; any other status just restores
                            // the view without touching DataSource.
                            if (jsonContent.Status == 1)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // Pages accumulate. If DataSource is null or empty, the page
                                    // starts a new collection; otherwise it is appended. For
                                    // example, after page 1 holds 20 rows, page 2's rows are added
                                    // after them.
                                    if (DataSource != null && DataSource.Count > 0)
                                    {
                                        DataSource.AddRange(jsonContent.Record.EventPaymentsReport);
                                    }
                                    else
                                    {
                                        DataSource = new ObservableCollection<object>(jsonContent.Record.EventPaymentsReport);
                                    }
                                    // The page counters come from the server reply rather than
                                    // from pageToLoad.
                                    CurrentPage = jsonContent.Page;
                                    TotalPages = jsonContent.TotalPages;
                                    ShowViewComponents();
                                    SpinnerVisibility = Visibility.Collapsed;
                                }));
                            }
                            else
                            {
                                ShowViewComponents();
                                SpinnerVisibility = Visibility.Collapsed;
                            }
                        }
                        else if (response.ResponseStatus == ResponseStatus.Aborted)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ShowViewComponents();
                                SpinnerVisibility = Visibility.Collapsed;
                            }));
                        }
                        else
                        {
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }
                    });
            }
            catch (Exception exp)
            {
                ShowViewComponents();
                SpinnerVisibility = Visibility.Collapsed;
                // The boolean argument is passed through to the base-class error handler together
                // with the caught exception.
                HandleExceptionErrorMessage(true, exp);
            }
        }
        #endregion
    }



}
