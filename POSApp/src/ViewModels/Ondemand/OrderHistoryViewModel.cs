/*
 * Loads the selected course's on-demand order history into a paged data grid and opens a receipt
 * dialog for an order the user picks. The constructor stores the start and end date strings and
 * then runs InitCommand. InitCommand wires the receipt command, turns paging on and calls
 * OnClearSearch, which clears the date filter and calls PopulateRecords. SetDefaultParams parses
 * the stored strings into FromDate and ToDate, and GenerateAPIParams formats those dates for the
 * request. ExecuteDataLoad sends the request and appends each returned page to DataSource on the
 * UI thread.
 */
using POSApp.Models;
using POSApp.ViewModels.Report;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using POSApp.DialogWindows;
using POSApp.Data.DataModels;
using System.Collections.Generic;

namespace POSApp.ViewModels.Ondemand
{
    [Export(typeof(OrderHistoryViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class OrderHistoryViewModel : DataGridViewModelBase
    {
        public ICommand OpenReceiptCommand { get; set; }
        private CustomerOrder data;
        public CustomerOrder Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
                RaisePropertyChanged("Data");
            }
        }
        /// <summary>
        /// These raw strings are parsed only in SetDefaultParams, by Convert.ToDateTime, which
        /// throws on text it cannot read and gives DateTime.MinValue for null.
        /// </summary>
        private string onDemandOrderStartDate;
        private string onDemandOrderEndDate;

        [ImportingConstructor]
        public OrderHistoryViewModel(string StartDate, string EndDate, IEventAggregator eventAggregator)
        {
            onDemandOrderStartDate = StartDate;
            onDemandOrderEndDate = EndDate;

            InitCommand();
        }

        private void InitCommand()
        {
            OpenReceiptCommand = new DelegateCommand<object>(OpenReceiptDetails);
            // Paging is switched on before OnClearSearch, so it is already set when
            // PopulateRecords runs.
            isPaged = true;
            OnClearSearch();
        }
        public void OpenReceiptDetails(object customerOrder)
        {
            // The command argument is cast with as, so any argument that is not a CustomerOrder
            // leaves Data null.
            Data = customerOrder as CustomerOrder;
            // A null order ID is passed as 0 through GetValueOrDefault, and ShowDialog blocks
            // until the receipt window closes.
            var window = new ReceiptPopupView(Data.ID.GetValueOrDefault(), EventAggregator);
            window.ShowDialog();
        }
        protected override void OnClearSearch()
        {

            FromDate = null;
            ToDate = null;
            // Both dates are nulled before PopulateRecords runs.
            PopulateRecords();
        }
        protected override void SetDefaultParams()
        {
            FromDate = Convert.ToDateTime(onDemandOrderStartDate);
            ToDate = Convert.ToDateTime(onDemandOrderEndDate);
        }
        protected override void GenerateAPIParams()
        {
            // Dates are sent as a four-digit year, a two-digit month and a two-digit day,
            // zero-padded, and a missing date stays null.
            APIStartDate = FromDate.HasValue ? FromDate.Value.ToString("yyyy-MM-dd") : null;
            APIEndDate = ToDate.HasValue ? ToDate.Value.ToString("yyyy-MM-dd") : null;
        }
        public override void ExecuteDataLoad()
        {
            try
            {
                SpinnerVisibility = Visibility.Visible;
                // The anonymous object carries the course, the date range and the paging values,
                // and pageToLoad selects the page requested; the lambda handles the reply.
                POSApp.Data.Repository.POSDataAccess.GetOnDemandOrderHistoryList(new { CourseID = ApplicationData.Instance.SelectedCourse.ID, StartDate = APIStartDate, EndDate = APIEndDate, PageSize = PageSize, Page = pageToLoad }, xx =>
                {
                    // On a 401 the user is logged out, and the spinner is hidden directly here
                    // rather than through the dispatcher.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        SpinnerVisibility = Visibility.Collapsed;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The body is deserialized before the switch to the UI thread; only the
                        // grid and paging updates run inside BeginInvoke.
                        ListOfCourseOrderResponseModel response = JsonConvert.DeserializeObject<ListOfCourseOrderResponseModel>(xx.Content);
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (response.Status == 1)
                            {
                                // Rows are appended rather than replaced, so DataSource builds up
                                // across loads, and it is created on first use. For example, two
                                // loads of 20 rows leave 40 rows.
                                var newData = new ObservableCollection<dynamic>(response.Record.ToList());
                                if (DataSource == null)
                                {
                                    DataSource = new ObservableCollection<dynamic>();
                                }
                                DataSource.AddRange(newData);
                                // CurrentPage and TotalPages are taken from the server reply, not
                                // from pageToLoad.
                                CurrentPage = (int)response.Page;
                                TotalPages = (int?)response.TotalPages;
                            }
                            // This runs whether or not Status was 1, so the view is restored and
                            // the spinner hidden even when the server reports a failure.
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else if (xx.ResponseStatus == RestSharp.ResponseStatus.Aborted)
                    {
                        // An aborted request leaves DataSource untouched and only restores the
                        // view on the UI thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else
                    {
                        // Any other status restores the view without changing the data, and it
                        // does so without the dispatcher.
                        ShowViewComponents();
                        SpinnerVisibility = Visibility.Collapsed;
                    }
                });
            }
            catch (Exception ex)
            {
                // Exceptions thrown while the request is being issued appear in an error box
                // titled with the AppDisplayName setting.
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
