/*
 * Loads missed on-demand orders for the selected club page by page, shows them in a grid, opens a
 * receipt for a chosen order and exports the loaded rows to Excel. The constructor stores the two
 * date strings, wires the commands and triggers a first load through OnClearSearch. FromDate and
 * ToDate are turned into APIStartDate and APIEndDate, which ExecuteDataLoad sends with pageToLoad
 * and PageSize. Each successful page is appended to DataSource on the UI thread, and the export
 * reads whatever DataSource holds when it runs.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Models;
using POSApp.ViewModels.Report;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Ondemand
{
    [Export(typeof(MissedOrderPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MissedOrderPopupViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// Holds the order last opened with OpenReceiptDetails.
        /// </summary>
        private CustomerOrder data;
        public CustomerOrder Data
        {
            get => data;
            set
            {
                data = value;
                RaisePropertyChanged("Data");
            }
        }

        /// <summary>
        /// Raw strings from the constructor. SetDefaultParams parses them with Convert.ToDateTime,
        /// so a null string becomes DateTime.MinValue and text that is not a date throws
        /// FormatException.
        /// </summary>
        private string onDemandOrderStartDate;
        private string onDemandOrderEndDate;
        public ICommand OpenReceiptCommand { get; set; }

        public ICommand ExportMissedOrdersInToExcelCommand { get; set; }

        [ImportingConstructor]
        public MissedOrderPopupViewModel(string StartDate, string EndDate, IEventAggregator eventAggregator)
        {
            onDemandOrderStartDate = StartDate;
            onDemandOrderEndDate = EndDate;
            InitCommand();
        }

        private void InitCommand()
        {
            OpenReceiptCommand = new DelegateCommand<object>(OpenReceiptDetails);
            ExportMissedOrdersInToExcelCommand = new DelegateCommand(ExportMissedOrders);
            // Set before OnClearSearch, so paging is already on when the first load runs.
            isPaged = true;
            OnClearSearch();
        }

        public void OpenReceiptDetails(object customerOrder)
        {
            // The command parameter must be a CustomerOrder, because Data.ID is read on the next
            // line. An order without an ID opens the receipt with ID 0.
            Data = customerOrder as CustomerOrder;
            ReceiptPopupView win = new ReceiptPopupView(Data.ID.GetValueOrDefault(), EventAggregator);
            // ShowDialog blocks here until the receipt window closes.
            win.ShowDialog();
        }

        protected override void OnClearSearch()
        {
            // Clearing both dates before reloading makes GenerateAPIParams send null date strings.
            FromDate = null;
            ToDate = null;
            PopulateRecords();

        }

        protected override void SetDefaultParams()
        {
            FromDate = Convert.ToDateTime(onDemandOrderStartDate);
            ToDate = Convert.ToDateTime(onDemandOrderEndDate);
        }

        protected override void GenerateAPIParams()
        {
            // The yyyy-MM-dd format drops the time of day, so any time on the same day gives the
            // same string. A null date gives a null string rather than an empty one.
            APIStartDate = FromDate == null ? default(string) : FromDate.Value.ToString("yyyy-MM-dd");
            APIEndDate = ToDate == null ? default(string) : ToDate.Value.ToString("yyyy-MM-dd");
        }

        public override void ExecuteDataLoad()
        {

            try
            {
                SpinnerVisibility = Visibility.Visible;
                // Two filters go as empty strings. The response is handled in the callback, and
                // grid updates are marshalled to the dispatcher.
                POSDataAccess.GetMissedOrders(ApplicationData.Instance.SelectedCourse.Club.ClubId, "", APIStartDate, APIEndDate,"", pageToLoad, PageSize, (xx) =>
                {
                    // On Unauthorized the user is logged out, and DataSource is left as it was.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        SpinnerVisibility = Visibility.Collapsed;
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        ListOfMissedOrderResponseModel response = JsonConvert.DeserializeObject<ListOfMissedOrderResponseModel>(xx.Content);
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // Any Status other than 1 adds no rows but still restores the view.
                            if (response.Status == 1)
                            {
                                ObservableCollection<object> resValue = new ObservableCollection<object>(response.Record.Orders.ToList());
                                if (DataSource == null)
                                {
                                    DataSource = new ObservableCollection<object>();
                                }
                                // Rows are appended, not replaced, so after loading page 1 and
                                // then page 2 the grid holds the orders of both.
                                DataSource.AddRange(resValue);
                                CurrentPage = response.Page;
                                TotalPages = response.TotalPages;
                            }
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                           
                            
                        }));

                        return;
                    }

                    if (xx.ResponseStatus == ResponseStatus.Aborted)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                           
                        }));

                        return;
                    }
                    // Any other status or transport result leaves DataSource unchanged and only
                    // restores the view.
                    ShowViewComponents();
                    SpinnerVisibility = Visibility.Collapsed;
                   
                });
                
            }
            catch (Exception ex)
            {
                // Catches only exceptions raised while this call runs, not those raised later
                // inside the callback.
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void ExportMissedOrders()
        {
            SpinnerVisibility = Visibility.Visible;
            if (DataSource != null)
            {
                // Each item is cast to CustomerOrder, and x.User is read for every row. An item of
                // another type throws InvalidCastException.
                var resValue = from CustomerOrder x in DataSource
                               select new
                               {
                                   // A golfer ID takes precedence: GolferID "42" exports as "G42".
                                   // Otherwise CustomerId gets a "C" prefix, and an order with
                                   // neither gets "". Dates are converted to local time. The name
                                   // parts are joined with two spaces, so a user with no names
                                   // exports as "  ".
                                   ID = x.ID,
                                   OrderDate = string.IsNullOrEmpty(x.OrderDate) ? "" : Convert.ToDateTime(x.OrderDate).ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                                   CustomerId = !string.IsNullOrEmpty(x.GolferID) ? "G" + x.GolferID : (!string.IsNullOrEmpty(x.CustomerId) ? "C" + x.CustomerId : ""),
                                   CustomerName = (string.IsNullOrEmpty(x.User.FirstName) ? string.Empty : x.User.FirstName) + "  " + (string.IsNullOrEmpty(x.User.LastName) ? string.Empty : x.User.LastName),
                                   EmailAddress = x.User.Email,
                                   MobileNumber = x.User.MobileNo,
                                   Subtotal = x.Subtotal == null ? null : x.Subtotal,
                                   DiscountAmt = x.DiscountAmt == null ? null : x.DiscountAmt,
                                   TaxAmount = x.TaxAmount == null ? null : x.TaxAmount,
                                   Service = x.ServiceCharge == null ? null : x.ServiceCharge,
                                   GrandTotal = x.GrandTotal == null ? null : x.GrandTotal,
                                   Tip = x.Tip == null ? null : x.Tip,
                                   PaymentType = x.PaymentType == null ? null : x.PaymentType,
                                   PaidAt = string.IsNullOrEmpty(x.PaidAt) ? "" : Convert.ToDateTime(x.PaidAt).ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                                   StatusString = x.StatusString,
                                   PaymentStatus = x.PaymentStatus,
                               };
                // Only pages already loaded into DataSource are written, not every page on the
                // server.
                ExcelUtility.WriteDataTableToExcel(resValue.ToList().ConvertToDataTable(), "Missed Orders", "MissedOrders", "MissedOrders", StartDate.ToString(), EndDate.ToString());
            }

            // The spinner is hidden even when DataSource was null and nothing was exported.
            SpinnerVisibility = Visibility.Collapsed;
        }
    }
}
