/*
 * Shows the event charge summary report as a paged grid built on DataGridViewModelBase. The base
 * class's search, sort and refresh paths fill the API fields and call ExecuteDataLoad. That method
 * sends the club, the trimmed search text, the saved date range, the event type and pageToLoad.
 * Each successful page is appended to DataSource on the UI dispatcher, and CurrentPage is set from
 * the response, so the next LoadNextPage asks for the following page. EventType is read directly
 * when the request is built, so a new drop-down choice applies to the next load even without a
 * search.
 */
using ResponseStatus = RestSharp.ResponseStatus;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using POSApp.Behaviours;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using RestSharp;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using POSApp.Common;

namespace POSApp.ViewModels.Report
{
    [Export(typeof(EventChargeSummaryViewModel))]
    public class EventChargeSummaryViewModel : DataGridViewModelBase
    {
        string _eventType;
        public ICommand ExcelExportCommand
        {
            get;
            set;
        }
        public ICommand EventTypeSelectionCommand { get; set; }

        public string EventType
        {
            get { return _eventType; }
            set { _eventType = value; RaisePropertyChanged("EventType"); }
        }

        /// <summary>
        /// Holds only the page from the latest response; DataSource is the collection that builds
        /// up across pages.
        /// </summary>
        private ObservableCollection<EventChargeSummaryModel> _EventChargeList;
        public ObservableCollection<EventChargeSummaryModel> EventChargeList
        {
            get { return _EventChargeList; }
            set { _EventChargeList = value; RaisePropertyChanged("EventChargeList"); }
        }
        /// <summary>
        /// Replaced by each successful response, so it reflects the last page received.
        /// </summary>
        private EventChargeSummaryModel _Totals;
        public EventChargeSummaryModel Totals
        {
            get { return _Totals; }
            set { _Totals = value; RaisePropertyChanged("Totals"); }
        }

        [ImportingConstructor]
        public EventChargeSummaryViewModel()
        {
            // Paged report: each successful response is appended to DataSource.
            this.isPaged = true;
            // Exports from DataSource, not from EventChargeList, so every page received so far is
            // written.
            this.ExcelExportCommand = new DelegateCommand(OnExcelExport);
            EventTypeSelectionCommand = new DelegateCommand<object>(EventTypeSelection);
            var als = ApplicationData.Instance.SelectedCourse.Club.ClubId;
        }

        /// <summary>
        /// Exports all rows loaded into DataSource across the received pages. The date range
        /// comes from the last search, not from the pickers.
        /// </summary>
        public void OnExcelExport()
        {
            this.SpinnerVisibility = Visibility.Visible;

            if (this.DataSource != null)
            {

                // OfType keeps only EventChargeSummaryModel rows and skips any other item. The
                // order of the anonymous type's properties sets the sheet's column order.
                var query = (from c in this.DataSource.OfType<EventChargeSummaryModel>()
                             select new { c.EventStartDate, c.EventName, c.EventType, c.AddonCharges, c.MenuCharges, c.GolferCharges, c.EventCharges, c.SubTotal, c.ServiceCharge, c.Tax, c.TotalCharges, c.PaymentReceived,c.BalanceDue }).ToList();

                // The spinner is hidden right after this call returns. It is also hidden when
                // DataSource is null and nothing is written.
                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(query.ToList()), "Event Charge Summary", "EventChargeSummary", "EventChargeSummary", this.APIStartDate, this.APIEndDate);
            }
            this.SpinnerVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Overrides the base defaults, so SearchText, StartDate2 and EndDate2 are not reset here.
        /// </summary>
        protected override void SetDefaultParams()
        {
            // Both ends of the range default to now, so a first load asks for today only. "All" is
            // sent to the API as the event type.
            this.StartDate = DateTime.Now;
            this.EndDate = DateTime.Now;
            this.EventType = "All";
        }

        public override void ExecuteDataLoad()
        {
            this.SpinnerVisibility = Visibility.Visible;
            try
            {
                // The dates are parsed back from the yyyy-MM-dd strings that GenerateAPIParams
                // saved, not read from the pickers. If APISearchText is null, Trim throws and the
                // catch below handles it.
                EventPaymentsReportRequestBody requestParameters = new EventPaymentsReportRequestBody()
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    SearchTerm = this.APISearchText.Trim(),
                    FromDate = Convert.ToDateTime(this.APIStartDate),
                    ToDate = Convert.ToDateTime(this.APIEndDate),
                    PageSize = this.PageSize,
                    PageIndex = pageToLoad,
                    EventType = this.EventType               
                };

                // The handle is kept so AbortRequestCommand can cancel this request. An abort then
                // reaches the callback with ResponseStatus.Aborted.
                CurrentDataLoadRequestHandle = POSDataAccess.GetEventChargeListData(requestParameters, new Action<IRestResponse>(xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<EventChargeSummaryModelResponce>(xx.Content);
                        // Status 1 is the only value treated as success. Any other value shows the
                        // server's Message and leaves the existing rows untouched.
                        if (response.Status == 1)
                        {
                            // These are assigned on the callback thread, after the Status check.
                            EventChargeList = new ObservableCollection<EventChargeSummaryModel>(response.Record.EventCharges);
                            Totals= response.Record.Totals;
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (this.DataSource != null && this.DataSource.Count > 0)
                                {
                                    // AddRange comes from Telerik's collection extensions. It
                                    // appends the new page when rows already exist; otherwise a
                                    // new collection is assigned.
                                    this.DataSource.AddRange(this.EventChargeList);
                                }
                                else
                                {
                                    this.DataSource = new ObservableCollection<object>(this.EventChargeList);
                                }
                                // The page number comes from the server. For example, if Page is
                                // 2, SetNextPageToLoad asks for page 3 next time.
                                this.CurrentPage = response.Page;
                                this.TotalPages = response.TotalPages;
                                this.ShowViewComponents();

                                this.SpinnerVisibility = Visibility.Collapsed;
                            }));
                        }
                        else
                        {
                            // This branch and the final else run on the callback thread, not
                            // through the dispatcher as the success and abort paths do.
                            MessageBox.Show(response.Message);
                            this.ShowViewComponents();
                            this.SpinnerVisibility = Visibility.Collapsed;
                        }
                    }
                    else if (xx.ResponseStatus == ResponseStatus.Aborted)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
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
                }));
            }
            catch (Exception e)
            {
                // Runs only for exceptions raised while the request is being built or sent.
                this.ShowViewComponents();
                this.SpinnerVisibility = Visibility.Collapsed;

                HandleExceptionErrorMessage(true, e);
            }
        }

        /// <summary>
        /// This Method Implement for Event Type
        /// </summary>
        /// <param name="radDropDownButton"></param>
        public void EventTypeSelection(object radDropDownButton)
        {
            // The argument must be a RadDropDownButton; otherwise the cast gives null and this
            // throws.
            this.EventType = (radDropDownButton as RadDropDownButton).Content.ToString();
            (radDropDownButton as RadDropDownButton).IsOpen = false;
            if (EventType == GroupByValues.Date)
            {
                EventType = GroupByValues.Date;
            }
        }
    }
}
