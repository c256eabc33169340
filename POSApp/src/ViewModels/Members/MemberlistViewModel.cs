/*
 * Lists the club's memberships page by page in the shared grid. From there a member's customer
 * profile can be opened, the loaded rows exported to Excel, or a tab-separated customer file
 * uploaded. ExecuteDataLoad fetches one page, starts a new row set for page 1 and appends later
 * pages, and takes the page numbers from the server. The profile popup and the bulk import both
 * end with LoadFirstPageWithCurrentParams, so the list is rebuilt from page 1 after a change.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels.CRM;
using POSApp.Views.Members;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Customers;
using POSApp.ViewModels.Report;

namespace POSApp.ViewModels.Members
{
    /// <summary>
    /// Pages through the memberships of the club and opens a member's profile.
    /// </summary>
    [Export(typeof(MemberlistViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MemberlistViewModel : DataGridViewModelBase
    {
        [ImportingConstructor]
        public MemberlistViewModel()
        {
            this.isPaged = true;
            this.ViewEditCommand = new DelegateCommand<object>(this.OnViewEdit);
            ExcelExportCommand = new DelegateCommand(OnExcelExport);
            BulkImportCommand = new DelegateCommand(OnBulkImport);
        }

        public ICommand ExcelExportCommand { get; set; }
        public ICommand BulkImportCommand { get; set; }

        /// <summary>
        /// Exports the loaded members to Excel, one CustomerForExcel row each.
        /// </summary>
        public void OnExcelExport()
        {
            // Only rows already loaded are exported, and only those that are Membership objects.
            // With no DataSource the export has no rows, and a null CustomerId stays null.
            var rows = (DataSource ?? new ObservableCollection<object>()).OfType<Membership>().Select(m => new CustomerForExcel
            {
                CustomerId = m.CustomerId?.ToString(),
                FirstName = m.FirstName,
                LastName = m.LastName,
                Email = m.Email,
            }).ToList();
            ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(rows), "Members", "Members", "Members", string.Empty, string.Empty);
        }

        /// <summary>
        /// Imports customers (members included) from a tab-separated file.
        /// </summary>
        public void OnBulkImport()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.DefaultExt = ".tsv";
            // A cancelled or closed dialog returns false or null, and nothing is read or uploaded.
            if (dialog.ShowDialog() != true)
                return;
            // The whole file is read into memory and sent with its path, the API token and the app
            // version.
            byte[] data = File.ReadAllBytes(dialog.FileName);
            POSDataAccess.CustomersBulkImport(ApplicationData.Instance.SelectedCourse.Club.ClubId, dialog.FileName, RestConfig.APIUserTokenValue, RestConfig.POSVersionValue, data, xx =>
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
                        // Status 1 shows a fixed success text; any other status shows the server's
                        // message. The list reloads from page 1 either way.
                        AlertManager.ShowAlert(response.Status == 1 ? "File uploaded successfully!" : response.Message);
                        LoadFirstPageWithCurrentParams();
                    }
                    else
                    {
                        // A non-OK HTTP reply shows a generic message and leaves the list as it
                        // is.
                        HandleResponseMessage("Something went wrong");
                    }
                }));
            });
        }

        public override void OnViewEdit(object obj)
        {
            var membership = obj as Membership;
            // Rows that are not memberships, or that have no customer id, cannot open a profile,
            // so the click is ignored.
            if (membership?.CustomerId == null)
                return;
            AddCustomerPopUp addCustomerPopUp = new AddCustomerPopUp(Convert.ToInt64(membership.CustomerId), this.EventAggregator);
            addCustomerPopUp.viewModel.ModalTitle = "CUSTOMER PROFILE";
            // Each update made in the profile reloads the list from page 1, so the edit shows up.
            addCustomerPopUp.viewModel.AfterUpdate += (s, e) => LoadFirstPageWithCurrentParams();
            addCustomerPopUp.ShowDialog();
        }

        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            DataAccess.ListMembershipsV2(ApplicationData.Instance.SelectedCourse.Club.ClubId, pageToLoad, pageSize, xx =>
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
                        var result = JsonConvert.DeserializeObject<MembershipsListingResponseBody>(xx.Content);
                        if (result != null && result.Status == 1)
                        {
                            // Loading page 1 starts a new collection, so a reload drops the old
                            // rows; page 2 and later pages are added to the rows already shown.
                            if (DataSource == null || this.pageToLoad == 1)
                            {
                                DataSource = new ObservableCollection<object>();
                            }
                            DataSource.AddRange(result.Record.Cast<object>());
                            // The page numbers come from the server's reply rather than from
                            // pageToLoad.
                            this.CurrentPage = result.Page;
                            TotalPages = result.TotalPages;
                        }
                    }
                    // Runs on every reply except Unauthorized, so the spinner is also hidden after
                    // a failed load.
                    ShowViewComponents();
                    SpinnerVisibility = Visibility.Collapsed;
                }));
            });
        }
    }
}
