/*
 * Drives a paged grid of signed cart agreements for the selected club and exports the same records
 * to Excel. When the view loads, the filters are reset and records are populated. ExecuteDataLoad
 * asks POSDataAccess.GetSignedCartAgreement for one page, and its callback deserializes the JSON
 * and appends the rows to DataSource on the UI dispatcher. The export path calls the same data
 * access method without paging and turns the records into a DataTable for ExcelUtility. Both paths
 * read the club from ApplicationData and the dates from the API fields that GenerateAPIParams
 * fills, so those fields must be set before either path runs.
 */
using ResponseStatus = RestSharp.ResponseStatus;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Behaviours;
using POSApp.Views.Settings;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Data;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// MEF exports the class under its own type. Paging, search and spinner state are inherited
    /// from DataGridViewModelBase.
    /// </summary>
    [Export(typeof(CartAgreementReportViewModel))]
    public class CartAgreementReportViewModel : DataGridViewModelBase
    {
        #region Private Fields

        private bool _IsBusy;
        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        #endregion


        #region Commands
        public ICommand ExcelExportCommand { get; set; }
        #endregion

        /// <summary>
        /// Bound per row. The command parameter must be a CartAgreementSignature, which
        /// DelegateCommand&lt;T&gt; hands to ViewCartAgreement.
        /// </summary>
        public ICommand ViewCartAgreementCommand { get; set; }
        private void InitCommand()
        {
            isPaged = true;
        }
        #region Constructors
        /// <summary>
        /// isPaged is set before the commands are created. ViewLoadedCommand, inherited from the
        /// base class, is wired here so the first load waits until the view reports that it has
        /// loaded.
        /// </summary>
        public CartAgreementReportViewModel()
        {
            isPaged = true;
            InitCommand();
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);

            ExcelExportCommand = new DelegateCommand(OnExcelExport);
            ViewCartAgreementCommand = new DelegateCommand<CartAgreementSignature>(ViewCartAgreement);


        }

        /// <summary>
        /// Filters are reset before every load, so each time the view loads it shows the last month
        /// with an empty search and drops any earlier filter input.
        /// </summary>
        private void ViewLoaded()
        {
            SetDefaultParams();
            PopulateRecords();
        }



        /// <summary>
        /// Both ends carry the current time of day. AddMonths clamps the day: on the 31st, a
        /// previous month of 30 days gives a start on its 30th.
        /// </summary>
        protected override void SetDefaultParams()
        {
            SearchText = string.Empty;
            StartDate = DateTime.Now.AddMonths(-1);
            EndDate = DateTime.Now;
        }


        /// <summary>
        /// Converts the filters to the month-first strings the API receives; for example, March 5
        /// becomes 03-05 followed by the four-digit year. A null date stays null through the ?.
        /// operator.
        /// </summary>
        protected override void GenerateAPIParams()
        {
            APISearchText = SearchText;
            APIStartDate = StartDate?.ToString("MM-dd-yyyy");
            APIEndDate = EndDate?.ToString("MM-dd-yyyy");

        }

        /// <summary>
        /// Requests the page given by pageToLoad and pageSize and stores the returned handle in
        /// CurrentDataLoadRequestHandle. The search term comes from SearchText directly, while the
        /// dates come from APIStartDate and APIEndDate.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            try
            {
                SpinnerVisibility = Visibility.Visible;

                // If no course is selected this throws before any request is sent. The catch below
                // then shows the message.
                var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;


                CurrentDataLoadRequestHandle = POSDataAccess.GetSignedCartAgreement(
                                         this.SearchText,
                                         clubId,
                                         true,
                                         pageToLoad,
                                         pageSize,
                                         APIStartDate,
                                         APIEndDate,
                                         responseBody =>
                                         {
                                             // Unauthorized is checked first and ends the
                                             // callback, so the logout is followed by no spinner
                                             // reset or message.
                                             if (responseBody.StatusCode == HttpStatusCode.Unauthorized)
                                             {
                                                 LogoutonUnAuthorizedAccess();
                                                 return;
                                             }
                                             if (responseBody.StatusCode == HttpStatusCode.OK)
                                             {

                                                 // Deserialization runs on the callback thread. Only
                                                 // the updates to bound state below are marshalled to
                                                 // the UI dispatcher, which owns those bindings.
                                                 CartAgreementReportDetailsResponseBody extractionLogs = JsonConvert.DeserializeObject<CartAgreementReportDetailsResponseBody>(responseBody.Content);

                                                 Application.Current.Dispatcher.BeginInvoke(
                                                 new Action(
                                                     () =>
                                                     {
                                                         // Status 1 is the only success value. Any other
                                                         // value leaves the grid unchanged but still shows
                                                         // the view and hides the spinner.
                                                         if (extractionLogs.Status == 1)
                                                         {
                                                             var list = new ObservableCollection<object>(extractionLogs.Record.ToList());

                                                             if (DataSource == null)
                                                                 DataSource = new ObservableCollection<object>();

                                                             // Rows are appended rather than replaced, so
                                                             // successive pages accumulate in DataSource.
                                                             // CurrentPage and TotalPages come from the response,
                                                             // not from the requested page.
                                                             DataSource.AddRange(list);
                                                             CurrentPage = extractionLogs.Page;
                                                             TotalPages = extractionLogs.TotalPages;
                                                         }
                                                         ShowViewComponents();
                                                         SpinnerVisibility = Visibility.Collapsed;

                                                     }));
                                             }
                                             else if (responseBody.ResponseStatus == ResponseStatus.Aborted)
                                             {
                                                 // An aborted request shows no error. The view is
                                                 // restored as if the load had returned nothing.
                                                 Application.Current.Dispatcher.BeginInvoke(
                                                 new Action(
                                                     () =>
                                                     {
                                                         ShowViewComponents();
                                                         SpinnerVisibility = Visibility.Collapsed;
                                                     }));

                                             }
                                             else
                                             {
                                                 // Every other outcome ends here with a generic
                                                 // message, including a failed transport that brings
                                                 // no HTTP status.
                                                 SpinnerVisibility = Visibility.Collapsed;
                                                 MessageBox.Show("Something went wrong");
                                             }
                                         });

            }
            catch (Exception ex)
            {
                // This handler catches exceptions raised while the request is being started.
                // Failures inside the callback after this method has returned do not reach it.
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Opens a window for one agreement, passing the participant, reservation and customer ids.
        /// ShowDialog blocks this handler until the window closes.
        /// </summary>
        private void ViewCartAgreement(CartAgreementSignature cartAgreementSignature)
        {
            long participantId = (long)cartAgreementSignature.ReservationParticipantId;
            CartAgreementItemView cartAgreementItemView = new CartAgreementItemView(EventAggregator, participantId, cartAgreementSignature.ReservationId, cartAgreementSignature.CustomerId);
            cartAgreementItemView.ShowDialog();
        }
        /// <summary>
        /// Fetches the whole matching set in one call (flag false, page 1, no page size) and writes
        /// it to a file. DataSource is not touched, so the grid keeps its pages. A non-OK,
        /// non-Unauthorized status produces no message.
        /// </summary>
        public void OnExcelExport()
        {
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            try
            {
                POSDataAccess.GetSignedCartAgreement(
                                         this.SearchText,
                                         clubId,
                                         false,
                                         1,
                                         null,
                                         APIStartDate,
                                         APIEndDate,
                                         responseBody =>
                                         {
                                             if (responseBody.StatusCode == HttpStatusCode.Unauthorized)
                                             {
                                                 LogoutonUnAuthorizedAccess();
                                                 return;
                                             }
                                             if (responseBody.StatusCode == HttpStatusCode.OK)
                                             {


                                                 var response = JsonConvert.DeserializeObject
                                                     <CartAgreementReportDetailsResponseBody>(responseBody.Content);

                                                 // An empty successful response with a null Record
                                                 // writes no file.
                                                 if (response.Status == 1 && response.Record != null)
                                                 {
                                                     Application.Current.Dispatcher.BeginInvoke(
                                                                                                 new Action(
                                                                                                     () =>
                                                                                                     {
                                                                                                         var summaryList = new ObservableCollection<CartAgreementSignature>(
                                                                                    response.Record.ToList());

                                                                                                         if (summaryList != null)
                                                                                                         {
                                                                                                             // Each record becomes display strings. TeeDate is
                                                                                                             // written day-month-year, StartTime uses the 12-hour
                                                                                                             // clock (14:05 becomes 02:05 PM), and Name is joined
                                                                                                             // by one space, so a null first name leaves a
                                                                                                             // leading space.
                                                                                                             DataTable dataTable1 =
                                                                     ListToDatatableConvertUtility.ConvertToDataTable(summaryList.Select(x => new
                                                                     {
                                                                         Id = x.Id,
                                                                         TeeDate = x.TeeDate.ToString("dd-MM-yyyy"),
                                                                         StartTime = x.StartTime.ToString("hh:mm tt"),
                                                                         CartNumber = x.CartNumber,
                                                                         ReservationId = (long?)x.ReservationId,
                                                                         ReservationParticipantId = (long?)x.ReservationParticipantId,
                                                                         Name = (x.FirstName + ' ' + x.LastName),
                                                                         CartAgreement = x.CartAgreement,


                                                                     }).ToList());

                                                                                                             // The file name carries a day, month, two-digit year
                                                                                                             // and 12-hour time stamp. For example, 09:07:03 on
                                                                                                             // day 5 of month 3 in a year ending 24 gives
                                                                                                             // cart_agreement_050324090703.
                                                                                                             ExcelUtility.WriteDataTableToExcel(dataTable1,
                                                                     "Cart Agreement", "cart_agreement_"
                                                                     + DateTime.Now.ToString("ddMMyyhhmmss"), "cart_agreement");
                                                                                                         }
                                                                                                     }));

                                                 }
                                             }

                                         });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion
    }


}
