/*
 * Shows a paged grid of service charge orders for one admin user over a date range, built on
 * DataGridViewModelBase. The constructor keeps the user ID and the two date strings.
 * SetDefaultParams parses those strings into StartDate and EndDate, and GenerateAPIParams formats
 * the dates as "yyyy-MM-dd" strings. ExecuteDataLoad parses those strings back into DateTime
 * values for the request, together with PageSize and pageToLoad. Each successful page is appended
 * to DataSource on the dispatcher and the paging counters are updated. These overrides depend on
 * the dates being set before GenerateAPIParams runs, and on the API strings being set before
 * ExecuteDataLoad runs.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.ViewModels.Report;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;

namespace POSApp.ViewModels
{
    [Export(typeof(ServiceChargeOrderViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ServiceChargeOrderViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// Sent with every page request, so all pages belong to the same admin user.
        /// </summary>
        long AdminUserId;
        string serviceChargeOrderStartDate;
        string serviceChargeOrderEndDate;

        [ImportingConstructor]
        public ServiceChargeOrderViewModel(long AdminUserId,string ServiceChargeOrderStartDate,string ServiceChargeOrderEndDate,IEventAggregator eventAggregator)
        {
            this.AdminUserId = AdminUserId;
            serviceChargeOrderStartDate = ServiceChargeOrderStartDate;
            serviceChargeOrderEndDate = ServiceChargeOrderEndDate;
            InitCommand();
        }

        void InitCommand()
        {
           

            // Switches the base grid into paged loading, which uses PageSize and pageToLoad in the
            // request below.
            isPaged = true;
        }

        /// <summary>
        /// Resets both bounds to the current date and time rather than to the constructor's range,
        /// then reloads.
        /// </summary>
        protected override void OnClearSearch()
        {
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            PopulateRecords();
        }

        protected override void SetDefaultParams()
        {
            // Convert.ToDateTime uses the current culture. A null string gives DateTime.MinValue,
            // and unparseable text throws FormatException.
            StartDate = Convert.ToDateTime(serviceChargeOrderStartDate);
            EndDate = Convert.ToDateTime(serviceChargeOrderEndDate);
        }

        protected override void GenerateAPIParams()
        {
            // A null StartDate gives a null APIStartDate. That later becomes DateTime.MinValue
            // through Convert.ToDateTime in ExecuteDataLoad.
            APIStartDate = StartDate?.ToString("yyyy-MM-dd");
            APIEndDate = EndDate?.ToString("yyyy-MM-dd");

        }

        public override void ExecuteDataLoad()
        {
            try
            {
                SpinnerVisibility = Visibility.Visible;

                // The "yyyy-MM-dd" strings are parsed back into DateTime here, so the request
                // carries midnight of each chosen day.
                var requestBody = new ServiceChargeOrderRequestBody()
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    AdminUserId = AdminUserId,
                    StartDate = Convert.ToDateTime(APIStartDate),
                    EndDate = Convert.ToDateTime(APIEndDate),
                    PageSize = PageSize,
                    Page = pageToLoad
                };


                CurrentDataLoadRequestHandle = POSDataAccess.GetServiceChargeOrderData(requestBody, response =>
                {

                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        // Collapsed directly on the callback thread, unlike the success branch,
                        // which goes through the dispatcher.
                        SpinnerVisibility = Visibility.Collapsed;
                    }
                    else if (response.StatusCode == HttpStatusCode.OK)
                    {
                        var ServiceChargeOrderResponse
                       = JsonConvert.DeserializeObject<ServiceChargeOrderResponseBody>(response.Content);

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Only Status 1 adds rows. Any other status leaves DataSource
                            // unchanged but still restores the view.
                            if (ServiceChargeOrderResponse.Status == 1)
                            {

                                var dataSource = new ObservableCollection<object>(ServiceChargeOrderResponse.Record.Orders.ToList());
                                // The first page creates the collection; later pages reuse it.
                                if (DataSource == null)
                                {
                                    DataSource = new ObservableCollection<object>();
                                }

                                // Pages accumulate: a 20-row first page and a 20-row second page
                                // leave 40 rows in the grid.
                                DataSource.AddRange(dataSource);

                                // Taken from the response rather than from pageToLoad, so the grid
                                // follows what the server returned.
                                CurrentPage = ServiceChargeOrderResponse.Page;
                                TotalPages = ServiceChargeOrderResponse.TotalPages;
                            }
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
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
                        // Other failures show no message and just restore the view.
                        ShowViewComponents();
                        SpinnerVisibility = Visibility.Collapsed;
                    }
                });
            }
            catch (Exception ex)
            {
                // Catches only errors raised while the request is built and started. Exceptions
                // inside the later callback are not caught here.
                MessageBox.Show(ex.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
