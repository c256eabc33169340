/*
 * Fetches the event service type report as a DataTable for the club of the currently selected
 * course, filtered by the search text and date range held in the grid base class. ExecuteDataLoad
 * sends a paged request and stores the returned table in EventServiceTypesDataTable for binding.
 * OnExcelExport sends an unpaged request with the same filters and writes the returned table to an
 * Excel file. Both calls are asynchronous and finish in response callbacks.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.Extensions;
using POSApp.Views;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Data;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Exported through MEF so the composition container can supply this view model by its concrete
    /// type.
    /// </summary>
    [Export(typeof(EventServiceTypeReportViewModel))]
    public class EventServiceTypeReportViewModel : DataGridViewModelBase
    {
        private DataTable _eventServiceTypesDataTable;
        public ICommand ExcelExportCommand { get; set; }
        /// <summary>
        /// Bound table of report rows; the setter raises change notification so bindings refresh
        /// each time a response replaces the whole table.
        /// </summary>
        public DataTable EventServiceTypesDataTable
        {
            get { return _eventServiceTypesDataTable; }
            set
            {
                _eventServiceTypesDataTable = value;
                RaisePropertyChanged(() => EventServiceTypesDataTable);
            }
        }

        [ImportingConstructor]
        public EventServiceTypeReportViewModel()
        {
            // Marks the report as paged; ExecuteDataLoad sends PageSize and pageToLoad with each
            // request.
            isPaged = true;
            ExcelExportCommand = new DelegateCommand(OnExcelExport);
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
        }

        public void OnExcelExport()
        {
            SpinnerVisibility = System.Windows.Visibility.Visible;
            // Unlike ExecuteDataLoad, this anonymous request carries no PageSize or PageIndex and
            // passes the API date strings without conversion.
            POSDataAccess.GetEventServiceTypeReportListData(new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, SearchTerm = APISearchText, FromDate = APIStartDate, ToDate = APIEndDate }, (IRestResponse xx) =>
            {
                // A 401 ends the session through LogoutonUnAuthorizedAccess and skips both the
                // export and the error box.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The paged load's response shape is reused, so the exported sheet holds
                        // exactly the table the server returned, and that table also replaces the
                        // bound contents.
                        var response = JsonConvert.DeserializeObject<EventServiceTypeReportModelResponse>(xx.Content);
                        EventServiceTypesDataTable = response.Record.EventsData;
                        ExcelUtility.WriteDataTableToExcel(EventServiceTypesDataTable, "Event Service Type Report", "EventServiceTypeReport", "EventServiceTypeReport", APIStartDate, APIEndDate, false, null);
                        SpinnerVisibility = System.Windows.Visibility.Collapsed;
                        return;
                    }
                }
                // Reached for every status other than 200 and 401.
                MessageBox.Show("Something went wrong");
            });
            SpinnerVisibility = System.Windows.Visibility.Collapsed;
        }

        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = System.Windows.Visibility.Visible;
            try
            {

                // Trim and Convert.ToDateTime run inside the try, so a null search text or an
                // unparseable date is caught below and reported instead of escaping.
                EventServiceTypeReportRequestBody body = new EventServiceTypeReportRequestBody()
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    SearchTerm = APISearchText.Trim(),
                    FromDate = Convert.ToDateTime(APIStartDate),
                    ToDate = Convert.ToDateTime(APIEndDate),
                    PageSize = PageSize,
                    PageIndex = pageToLoad
                };
                CurrentDataLoadRequestHandle = POSDataAccess.GetEventServiceTypeReportListData(body, (IRestResponse xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<EventServiceTypeReportModelResponse>(xx.Content);
                        EventServiceTypesDataTable = response.Record.EventsData;
                        SpinnerVisibility = System.Windows.Visibility.Collapsed;
                        return;
                    }

                    // On failure the view components are shown again; a timeout marshals that work
                    // through the application dispatcher, while other failures run it directly in
                    // the callback.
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
