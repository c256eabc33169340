/*
 * Lists archived customers for the selected course in a paged grid and lets the user open a
 * profile or restore a customer. ExecuteDataLoad calls POSDataAccess.SearchCustomerTask with the
 * search text, sort field, order and page. On the dispatcher it then replaces or extends
 * DataSource and updates CurrentPage and TotalPages. Column headers map to API sort fields through
 * SetSortingAPIParamFromSelectedColumn. Both the profile popup's AfterUpdate and a successful
 * un-archive call LoadFirstPageWithCurrentParams, so the grid reloads from page one with the
 * current search and sort. An Unauthorized reply to either request logs the user out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using POSApp.ViewModels.Report;
using Microsoft.Practices.Prism.Commands;
using POSApp.Data;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Customers;
using POSApp.Common;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism;
using Newtonsoft.Json.Linq;
using System.Windows;
using System.Windows.Input;
using System.Configuration;

namespace POSApp.ViewModels.CRM
{
    /// <summary>
    /// NonShared gives each importer its own instance, so DataSource and paging state are not
    /// shared between views.
    /// </summary>
    [Export(typeof(ArchiveCustomerViewModel))]

    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ArchiveCustomerViewModel : DataGridViewModelBase
    {
        public bool IsInSearchMode;

        public ICommand UnArchiveCustomerCommand { get; set; }

        [ImportingConstructor]
        public ArchiveCustomerViewModel()
        {
            InitCommand();
        }

        private void InitCommand()
        {
            // Marks the grid as paged, which matches ExecuteDataLoad's use of pageToLoad and
            // pageSize.
            this.isPaged = true;
            this.ViewEditCommand = new DelegateCommand<object>(this.OnViewEdit);
            this.UnArchiveCustomerCommand = new DelegateCommand<CourseCustomer>(this.UnArchiveCustomer);
        }

        #region Commands

        public override void OnViewEdit(object obj)
        {
            try
            {
                // Round-trips the row through JSON so CustomerId can be read from any row object
                // that has one. The token is cast to long, so a row without CustomerId throws and
                // ends in the catch below.
                AddCustomerPopUp addCustomerPopUp = new AddCustomerPopUp((long)(JObject.Parse(JsonConvert.SerializeObject(obj))).SelectToken("CustomerId"), this.EventAggregator);
                addCustomerPopUp.viewModel.ModalTitle = "CUSTOMER PROFILE";
                // Subscribes before ShowDialog, so updates made while the modal popup is open
                // reach After_Update and reload the grid.
                addCustomerPopUp.viewModel.AfterUpdate += new EventHandler(this.After_Update);
                addCustomerPopUp.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show((ex.Message), ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        #endregion

        #region Handle Event
        private void After_Update(object sender, EventArgs e)
        {
            LoadFirstPageWithCurrentParams();
        }
        #endregion
        public override void SetSortingAPIParamFromSelectedColumn(string columnName)
        {
            // Maps grid column headers to API sort field names; for example, "Email ID" sets
            // Sorting to "Email". A header not listed here leaves Sorting unchanged.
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
            try
            {
                SpinnerVisibility = Visibility.Visible;
                // With no column sort chosen, the load asks for the newest IDs first: Sorting
                // "ID", Order "Descending".
                if(Sorting == string.Empty)
                {
                    Sorting = "ID";
                    Order = "Descending";
                }
                CurrentDataLoadRequestHandle = POSDataAccess.SearchCustomerTask(this.SearchText, (long)ApplicationData.Instance.SelectedCourse.ID, Sorting, pageToLoad, pageSize, Order, true, (xx =>
                 {
                     if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                     {
                         this.LogoutonUnAuthorizedAccess();
                         return;
                     }
                     if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                     {
                         var result = JsonConvert.DeserializeObject<CustomerListResponseBody>(xx.Content);
                         // DataSource and the paging properties are bound to the view, so they are
                         // updated on the UI thread through the dispatcher.
                         Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                         {
                             // A Status other than 1 keeps the rows already shown and only hides
                             // the spinner.
                             if (result.Status == 1)
                             {
                                 ObservableCollection<object> objectList = new ObservableCollection<object>((result.Record).ToList());
                                 // Page 1, or a first load, starts a fresh collection; later pages
                                 // append. For example, loading page 3 adds its rows after those
                                 // of pages 1 and 2.
                                 if (DataSource == null || this.pageToLoad == 1)
                                 {
                                     DataSource = new ObservableCollection<object>();
                                 }
                                 DataSource.AddRange(objectList);
                                 this.CurrentPage = result.Page;
                                 TotalPages = result.TotalPages;

                             }
                             ShowViewComponents();
                             SpinnerVisibility = Visibility.Collapsed;
                         }));

                         return;
                     }
                     else if (xx.ResponseStatus == RestSharp.ResponseStatus.TimedOut)
                     {
                         Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                         {
                             ShowViewComponents();
                             SpinnerVisibility = Visibility.Collapsed;
                         }));
                         return;
                     }
                     // Any other status, including a failed request with no HTTP status, hides the
                     // spinner and shows a generic error.
                     SpinnerVisibility = Visibility.Collapsed;
                     MessageBox.Show("Something went wrong");
                 }));

            }
            catch (Exception ex)
            {
                MessageBox.Show((ex.Message), ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void UnArchiveCustomer(CourseCustomer courseCustomer)
        {
            this.SpinnerVisibility = Visibility.Visible;
            // Sends only the customer id. The reply is read as a CustomerListResponseBody for its
            // Status and Message.
            POSDataAccess.UnArchiveCustomer(courseCustomer.CustomerId, (xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    CustomerListResponseBody response = JsonConvert.DeserializeObject<CustomerListResponseBody>(xx.Content);
                    if (response.Status == 1)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Shows the server's message, then reloads page one so the grid
                            // reflects the server's current archive list.
                            AlertManager.ShowAlert(response.Message, null, 2000);
                            LoadFirstPageWithCurrentParams();
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else
                    {
                        // A Status other than 1 hides the spinner without showing a message.
                        SpinnerVisibility = Visibility.Collapsed;
                    }
                    return;
                }
                // A non-OK status other than Unauthorized clears the spinner and shows an error.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    SpinnerVisibility = Visibility.Collapsed;
                    MessageBox.Show("Something went wrong");
                }));
                return;
            }));
        }
    }
}
