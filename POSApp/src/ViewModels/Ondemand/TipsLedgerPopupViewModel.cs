/*
 * Shows a paged grid of on-demand orders for the selected course in a popup and opens a receipt
 * dialog for a picked order. The constructor keeps the start and end date strings and calls
 * InitCommand. InitCommand binds the receipt command, enables paging and calls OnClearSearch,
 * which clears the dates and calls PopulateRecords. SetDefaultParams parses the kept strings into
 * FromDate and ToDate, and GenerateAPIParams formats those dates for the request. ExecuteDataLoad
 * calls the order history endpoint and adds each returned page to DataSource through the UI
 * dispatcher.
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
    [Export(typeof(TipsLedgerPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TipsLedgerPopupViewModel: DataGridViewModelBase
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
        /// These strings stay unparsed until SetDefaultParams. Convert.ToDateTime then throws on
        /// unreadable text and turns null into DateTime.MinValue.
        /// </summary>
        private string onDemandOrderStartDate;
        private string onDemandOrderEndDate;
        [ImportingConstructor]
        public TipsLedgerPopupViewModel(string StartDate, string EndDate, IEventAggregator eventAggregator)
        {
            onDemandOrderStartDate = StartDate;
            onDemandOrderEndDate = EndDate;
            
            InitCommand();
        }

        private void InitCommand()
        {
            OpenReceiptCommand = new DelegateCommand<object>(OpenReceiptDetails);
            // Paging is enabled before OnClearSearch, so PopulateRecords already sees it.
            isPaged = true;
            OnClearSearch();
        }
        public void OpenReceiptDetails(object customerOrder)
        {
            // The as cast yields null for any argument that is not a CustomerOrder.
            Data = customerOrder as CustomerOrder;
            // An order without an ID opens receipt 0 through GetValueOrDefault, and ShowDialog
            // keeps the popup modal until the window closes.
            var window = new ReceiptPopupView(Data.ID.GetValueOrDefault(),EventAggregator);
            window.ShowDialog();
        }
        protected override void OnClearSearch()
        {
          
            FromDate = null;
            ToDate = null;
         // The date filter is emptied first, then records are populated again.
         PopulateRecords();
        }
        protected override void SetDefaultParams()
        {
            FromDate = Convert.ToDateTime(onDemandOrderStartDate);
            ToDate = Convert.ToDateTime(onDemandOrderEndDate);
        }
        protected override void GenerateAPIParams()
        {
            // Each date becomes zero-padded year-month-day text, while a null date is passed on as
            // null.
            APIStartDate = FromDate.HasValue ? FromDate.Value.ToString("yyyy-MM-dd") : null;
            APIEndDate = ToDate.HasValue ? ToDate.Value.ToString("yyyy-MM-dd") : null;
        }
        public override void ExecuteDataLoad()
        {
            try
            {
                SpinnerVisibility = Visibility.Visible;
                // The anonymous object holds the course ID, the date range, the page size and
                // pageToLoad, and the lambda receives the server reply.
                POSApp.Data.Repository.POSDataAccess.GetOnDemandOrderHistoryList(new { CourseID = ApplicationData.Instance.SelectedCourse.ID, StartDate = APIStartDate, EndDate = APIEndDate, PageSize = PageSize, Page = pageToLoad }, xx =>
                {
                    // An unauthorized reply logs the user out, and the spinner is hidden without
                    // going through the dispatcher.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        SpinnerVisibility = Visibility.Collapsed;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Deserialization happens on the callback's thread; only the UI-bound
                        // updates are queued with BeginInvoke.
                        ListOfCourseOrderResponseModel response = JsonConvert.DeserializeObject<ListOfCourseOrderResponseModel>(xx.Content);
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (response.Status == 1)
                            {
                                // New rows are added to the existing DataSource, which is created
                                // if it is null, so pages accumulate. For example, pages of 25 and
                                // 10 rows give 35 rows.
                                var newData = new ObservableCollection<dynamic>(response.Record.ToList());
                                if (DataSource == null)
                                {
                                    DataSource = new ObservableCollection<dynamic>();
                                }
                                DataSource.AddRange(newData);
                                // The displayed page and page count come from the response, not
                                // from pageToLoad.
                                CurrentPage = (int)response.Page;
                                TotalPages = (int?)response.TotalPages;
                            }
                            // This runs even when Status is not 1, so a failure reported by the
                            // server still restores the view and hides the spinner.
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else if (xx.ResponseStatus == RestSharp.ResponseStatus.Aborted)
                    {
                        // A canceled request changes no data and only restores the view, on the UI
                        // thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else
                    {
                        // Every other outcome also restores the view, directly on the callback's
                        // thread.
                        ShowViewComponents();
                        SpinnerVisibility = Visibility.Collapsed;
                    }
                });
            }
            catch (Exception ex)
            {
                // An exception raised while the request is being set up or sent is shown in an
                // error box captioned with the AppDisplayName app setting.
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
