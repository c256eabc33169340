/*
 * Loads the selected course's customers from the server one page at a time into DataSource, and
 * opens popups to view, edit or add a customer. After an edit, add, delete or import, the list
 * reloads from page one with the current search and sort. SetSortingAPIParamFromSelectedColumn
 * turns a grid column caption into the API sort field, and ExecuteDataLoad sends that field with
 * the page to load. Every server callback logs out on a 401 reply and otherwise does its UI work
 * through the dispatcher. Excel export writes only the rows already loaded, not every page on the
 * server.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Config;
using POSApp.Models;
using POSApp.Data;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Customers;
using POSApp.ViewModels.Report;
using POSApp.Views.CRM;

namespace POSApp.ViewModels.CRM
{
    /// <summary>
    /// Pages through the active customers on the server, opens, adds and deletes customers, and
    /// bulk-imports customers (plain or GHIN) from a tab-separated file.
    /// </summary>
    [Export(typeof(CRMCustomerViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CRMCustomerViewModel : DataGridViewModelBase
    {
        public ICommand AddCustomerCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand BulkImportCommand { get; set; }
        public ICommand GHINBulkImportCommand { get; set; }
        public ICommand ExcelExportCommand { get; set; }

        [ImportingConstructor]
        public CRMCustomerViewModel()
        {
            this.isPaged = true;
            this.ViewEditCommand = new DelegateCommand<object>(this.OnViewEdit);
            AddCustomerCommand = new DelegateCommand(OnAddCustomer);
            DeleteCommand = new DelegateCommand<object>(OnDelete);
            // Both import commands share OnBulkImport, and the flag chooses the GHIN endpoint or
            // the plain one.
            BulkImportCommand = new DelegateCommand(() => OnBulkImport(false));
            GHINBulkImportCommand = new DelegateCommand(() => OnBulkImport(true));
            ExcelExportCommand = new DelegateCommand(OnExcelExport);
        }

        public override void OnViewEdit(object obj)
        {
            try
            {
                // The row's type is not known here, so it is serialized to JSON and read back to
                // get CustomerId; a row without a numeric CustomerId throws and is handled by the
                // catch below.
                AddCustomerPopUp addCustomerPopUp = new AddCustomerPopUp((long)JObject.Parse(JsonConvert.SerializeObject(obj))["CustomerId"], this.EventAggregator);
                addCustomerPopUp.viewModel.ModalTitle = "CUSTOMER PROFILE";
                // A save in the popup raises AfterUpdate, which reloads the list from page one
                // through After_Update.
                addCustomerPopUp.viewModel.AfterUpdate += new EventHandler(this.After_Update);
                addCustomerPopUp.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }

        private void After_Update(object sender, EventArgs e)
        {
            // Runs after any save in a customer popup, so the grid shows the change while keeping
            // the current search and sort.
            LoadFirstPageWithCurrentParams();
        }

        private void OnAddCustomer()
        {
            var popup = new AddCustomerPopUp(this.EventAggregator, false);
            popup.viewModel.ModalTitle = "ADD CUSTOMER";
            // The main window owns the popup, so the dialog stays in front of it.
            popup.Owner = Application.Current.MainWindow;
            popup.viewModel.AfterUpdate += new EventHandler(After_Update);
            popup.viewModel.IsGeneralTabSelected = true;
            popup.ShowDialog();
        }

        /// <summary>
        /// Maps a grid column caption to the API's sort field name. Any other caption leaves
        /// Sorting as it was, so the previous sort stays in effect.
        /// </summary>
        public override void SetSortingAPIParamFromSelectedColumn(string columnName)
        {
            if (columnName == "CustomerID")
            {
                Sorting = "ID";
            }
            else if (columnName == "First Name")
            {
                Sorting = "FirstName";
            }
            else if (columnName == "Last Name")
            {
                Sorting = "LastName";
            }
            else if (columnName == "Email ID")
            {
                Sorting = "Email";
            }
            else if (columnName == "Contact No")
            {
                Sorting = "MobileNo";
            }
            else if (columnName == "MemberShip")
            {
                Sorting = "MemberShipId";
            }
        }

        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            // Only an empty string means no sort has been chosen yet. The default is ID
            // descending, which puts the highest IDs first.
            if (Sorting == string.Empty)
            {
                Sorting = "ID";
                Order = "Descending";
            }
            // The handle of the request is kept in CurrentDataLoadRequestHandle. The callback's UI
            // updates go through the dispatcher.
            CurrentDataLoadRequestHandle = POSDataAccess.SearchCustomerTask(this.SearchText, (long)ApplicationData.Instance.SelectedCourse.ID, Sorting, pageToLoad, pageSize, Order, false, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<CustomerListResponseBody>(xx.Content);
                        if (result.Status == 1)
                        {
                            // The first page, or a load with no collection yet, starts a new
                            // collection. A later page appends, so pageToLoad 3 adds its records
                            // after those of pages 1 and 2.
                            if (DataSource == null || this.pageToLoad == 1)
                            {
                                DataSource = new ObservableCollection<object>();
                            }
                            DataSource.AddRange(result.Record.Cast<object>());
                            // The page number comes from the server's reply rather than from
                            // pageToLoad.
                            this.CurrentPage = result.Page;
                            TotalPages = result.TotalPages;
                        }
                    }
                    // Runs for every reply that is not a 401, including failed ones, so the
                    // spinner is hidden even when nothing was loaded.
                    ShowViewComponents();
                    SpinnerVisibility = Visibility.Collapsed;
                }));
            });
        }

        public void OnDelete(object obj)
        {
            // No is the default button, so pressing Enter does not delete.
            var answer = MessageBox.Show("Are you sure you want to delete customer?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            if (answer != MessageBoxResult.Yes)
                return;
            // CustomerId is read with the same JSON round trip as in OnViewEdit.
            POSDataAccess.DeleteCustomer((long)JObject.Parse(JsonConvert.SerializeObject(obj))["CustomerId"], x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        // The server's Message field is shown, and the list reloads from page one
                        // so the deleted row disappears.
                        AlertManager.ShowAlert((string)JObject.Parse(x.Content)["Message"]);
                        LoadFirstPageWithCurrentParams();
                    }
                    else
                    {
                        HandleResponseMessage("Something went wrong");
                    }
                }));
            });
        }

        public void OnBulkImport(bool ghin)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.DefaultExt = ".tsv";
            if (dialog.ShowDialog() != true)
                return;
            byte[] data = File.ReadAllBytes(dialog.FileName);
            // The file length and the configured MaxAllowedContentLength are converted by
            // CommonFunctions helpers and then compared. A larger value stops the import with a
            // message, before any upload.
            decimal fileBytes = CommonFunctions.ConvertToMegaBytes(data.LongLength);
            decimal maxAllowedContentLength = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
            if (fileBytes > maxAllowedContentLength)
            {
                MessageBox.Show("File size must " + maxAllowedContentLength.ToString() + " MB or below ");
                return;
            }
            // One callback serves both endpoints. On HTTP 200 it shows a success text when Status
            // is 1, or the server's message otherwise, and reloads page one in either case.
            Action<RestSharp.IRestResponse> callback = xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<CustomerImportExport>(xx.Content);
                        AlertManager.ShowAlert(response.Status == 1 ? "File uploaded successfully!" : response.Message);
                        LoadFirstPageWithCurrentParams();
                    }
                    else
                    {
                        HandleResponseMessage("Something went wrong");
                    }
                }));
            };
            // The club comes from the selected course, so a course and its club must be set before
            // an import.
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            if (ghin)
                POSDataAccess.CustomersGHINBulkImport(clubId, dialog.FileName, RestConfig.APIUserTokenValue, RestConfig.POSVersionValue, data, callback);
            else
                POSDataAccess.CustomersBulkImport(clubId, dialog.FileName, RestConfig.APIUserTokenValue, RestConfig.POSVersionValue, data, callback);
        }
    
        /// <summary>
        /// Exports the loaded customers to Excel, one CustomerForExcel row each.
        /// </summary>
        public void OnExcelExport()
        {
            // Only the CourseCustomer rows already in DataSource are exported; OfType skips rows
            // of other types. A null DataSource gives an empty sheet. CreatedOn is written as a
            // two-digit day, a short month name and a four-digit year.
            var rows = (DataSource ?? new ObservableCollection<object>()).OfType<CourseCustomer>().Select(c => new CustomerForExcel
            {
                CustomerId = c.CustomerId?.ToString(),
                GolferId = c.GolferId.ToString(),
                FirstName = c.FirstName,
                LastName = c.LastName,
                Email = c.Email,
                Gender = c.Gender,
                MobileNo = c.MobileNo,
                CreatedOn = c.CreatedAt?.ToString("dd MMM yyyy"),
            }).ToList();
            ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(rows), "Customers", "Customers", "Customers", string.Empty, string.Empty);
        }
    }
}
