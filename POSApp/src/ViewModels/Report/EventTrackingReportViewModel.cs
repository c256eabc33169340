/*
 * Builds a flat report of events and their orders for the selected club and terminal location, and
 * exports it to Excel. ExecuteDataLoad sends the date range and location to
 * POSDataAccess.GetEventOrdersTracking. On the UI dispatcher, its callback expands each event into
 * a summary row and, when the event has orders, adds a header row, one row per order and a total
 * row. These rows fill EventTrackingReportDataToDisplayList and are copied into DataSource for the
 * grid. ExportIntoExcel checks the dates, sets a pending flag and reloads, and the load callback
 * writes the sheet from the fresh rows.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using POSApp.Views.Settings;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Media;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Report
{
    [Export(typeof(EventTrackingReportViewModel))]
    public class EventTrackingReportViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// A public field with no change notification. ExportIntoExcel sets it to true, and nothing
        /// here resets it.
        /// </summary>
        public bool ShouldScrollTop = false;

        public EventTrackingReportViewModel()
        {
            ExportIntoExcelCommand = new DelegateCommand(ExportIntoExcel);
        }

        private List<EventTrackingOrderDataToDisplayList> _EventTrackingReportDataToDisplayList;

        public List<EventTrackingOrderDataToDisplayList> EventTrackingReportDataToDisplayList
        {
            get
            {
                return _EventTrackingReportDataToDisplayList;
            }
            set
            {

                _EventTrackingReportDataToDisplayList = value;
                RaisePropertyChanged("EventTrackingReportDataToDisplayList");
            }
        }



        /// <summary>
        /// The list is replaced before the request is sent, so rows from an earlier load are gone
        /// even if this request fails. params_ carries the API date strings, the club and the
        /// terminal location. A missing selected course or current terminal throws here before any
        /// request is made.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            var params_ = new
            {
                StartDate = APIStartDate,
                EndDate = APIEndDate,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                TerminalLocationId = ApplicationData.Instance.CurrentTerminal.TerminalLocationId
            };

            EventTrackingReportDataToDisplayList = new List<EventTrackingOrderDataToDisplayList>();


            POSDataAccess.GetEventOrdersTracking(params_, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {

                    // Deserialized on the callback thread. Building the rows and updating the grid
                    // happen on the dispatcher.
                    EventTrackingOrderReportResponseBody response = JsonConvert.DeserializeObject<EventTrackingOrderReportResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(

                    () =>
              {

                             SpinnerVisibility = Visibility.Collapsed;

                             if (response.Record != null)
                         {
                             // For example, an event with two orders of 10 and 15 yields five
                             // rows: its summary, the header, two OrderEntries rows and a Total
                             // row with Amount 25. An event whose OrdersData is null yields only
                             // its summary row.
                             foreach (var evnt in response.Record.EventsData)
                             {
                                 EventTrackingReportDataToDisplayList.Add(new EventTrackingOrderDataToDisplayList
                                 {
                                     FenvoriaEventType = evnt.FenvoriaEventType,
                                     Title = evnt.Title,
                                     Rowtype = "Summary"
                                 });
                                 if (evnt.OrdersData != null)
                                 {
                                     // Column captions are stored as data values in an ordinary
                                     // row. The grid and the export therefore show them inline,
                                     // once per event that has orders.
                                     EventTrackingReportDataToDisplayList.Add(new EventTrackingOrderDataToDisplayList
                                     {
                                         Rowtype = "OrdersHearders",
                                         Title = "OrderId",
                                         CustomerName = "Customer Name",
                                         TerminalLocationName = "Terminal Location Name",
                                         Date = "Date",
                                         PaymentType = "Payment Type",
                                         Amount = "Amount",
                                     });

                                     foreach (var order in evnt.OrdersData)
                                     {
                                         EventTrackingReportDataToDisplayList.Add(new EventTrackingOrderDataToDisplayList
                                         {
                                             FenvoriaEventType = "Order",
                                             Title = order.OrderId.ToString(),
                                             CustomerName = order.CustomerName,
                                             TerminalLocationName = order.TerminalLocationName,
                                             Date = order.PaidAt.ToString(),
                                             PaymentType = order.PaymentType,
                                             Amount = order.Amount.ToString(),
                                             Rowtype = "OrderEntries"
                                         });
                                     }
                                     EventTrackingReportDataToDisplayList.Add(new EventTrackingOrderDataToDisplayList
                                     {
                                         PaymentType = "Total Amount",
                                         Amount = evnt.OrdersData.Sum(x => x.Amount).ToString(),
                                         Rowtype = "Total"
                                     });
                                 }
                             }

                             // DataSource is replaced, not appended, so each load shows only this
                             // response's rows.
                             DataSource = new ObservableCollection<object>(EventTrackingReportDataToDisplayList);
                             ShowViewComponents();
                             // The export runs only after a non-null Record has been loaded. The
                             // flag is cleared first so that WriteExport runs once per request.
                             if (_exportPending)
                             {
                                 _exportPending = false;
                                 WriteExport();
                             }
                         }
                             // Cleared on every OK path, so a pending export is dropped when
                             // Record is null.
                             _exportPending = false;
                             SpinnerVisibility = Visibility.Collapsed;
                     }));

                }
                else
                {
                    // A non-OK status also drops any pending export.
                    _exportPending = false;
                    SpinnerVisibility = Visibility.Collapsed;
                    HandleUnprocessableResponseErrorMessage();
                }
            });


        }

        public void ExportIntoExcel()
        {
            // Convert.ToDateTime turns a null date into DateTime.MinValue. An empty To date with
            // any From date set fails this check, while an empty From date always passes it.
            if (Convert.ToDateTime(StartDate) > Convert.ToDateTime(EndDate))
            {
                MessageBox.Show("From date should be less than To date", "Fenvoria");
            }
            else
            {
                // Resets paging to page 1 with 50 rows. The request built in ExecuteDataLoad
                // carries no page values.
                PageSize = 50;
                var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                CurrentPage = 1;
                if (EventTrackingReportDataToDisplayList.Count > 0)
                {
                    EventTrackingReportDataToDisplayList.Clear();
                }
                ShouldScrollTop = true;

                // ExecuteDataLoad returns before the response arrives, so the file is written
                // from the load callback once DataSource holds the fresh rows.
                _exportPending = true;
                ExecuteDataLoad();
                // ExecuteDataLoad returns at once, so the spinner stays up until the callback or
                // WriteExport hides it.
                SpinnerVisibility = Visibility.Visible;
            }
        }

        private bool _exportPending;

        /// <summary>
        /// Reads each DataSource row through dynamic, so every row must expose these property names
        /// or this throws at run time. Summary, header and total rows are written too, so the sheet
        /// follows the grid's layout.
        /// </summary>
        private void WriteExport()
        {
            DataTable dataTable = ListToDatatableConvertUtility.ConvertToDataTable(this.DataSource.Select(x => new
            {
                FenvoriaEventType = ((dynamic)x).FenvoriaEventType,
                Title = ((dynamic)x).Title,
                OrderId = ((dynamic)x).CustomerName,
                CoctailWaiter = ((dynamic)x).TerminalLocationName,
                Date = ((dynamic)x).Date,
                PaymentType = ((dynamic)x).PaymentType,
                Amount = ((dynamic)x).Amount
            }).ToList());

            bool openLocation = false;
            ExcelUtility.WriteDataTableToExcel(dataTable, "EventTracking ", "EventTracking",
                    "EventTracking", APIStartDate, APIEndDate, openLocation);

            SpinnerVisibility = Visibility.Collapsed;
        }


        public System.Windows.Input.ICommand ExportIntoExcelCommand { get; set; }
    }

}
