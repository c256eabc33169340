/*
 * Loads a paged, searchable list of customer wallet cards for the selected club and exports the
 * full matching list to Excel. The filter values bound to the UI are copied into API fields by
 * GenerateAPIParams, and both ExecuteDataLoad and OnExcelExport read only those copies, so an edit
 * takes effect only after that copy is made. Each request shows the spinner, and its callback
 * marshals collection and export work onto the UI dispatcher before collapsing the spinner again.
 */
using ResponseStatus = RestSharp.ResponseStatus;
using POSApp.Common;
using POSApp.Behaviours;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Spreedly;
using POSApp.Data.Repository;
using POSApp.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using System.Windows;
using System.Net;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using RestSharp;
using RestSharp.Authenticators;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Microsoft.Practices.ServiceLocation;
using System.Printing;
using Rh.DateRange.Picker;
using System.Security.RightsManagement;
using POSApp.Data;

namespace POSApp.ViewModels.Report
{
    [Export(typeof(MemberWithSavedCardViewModel))]
    public class MemberWithSavedCardViewModel : DataGridViewModelBase
    {
        private List<string> _cardFilterOptions;
        private string _selectedCardFilterOptions;
        /// <summary>
        /// Copy of SelectedCardFilterOptions taken in GenerateAPIParams, sent as ExpirationType by
        /// both the load and the export.
        /// </summary>
        private string APISelectedCardFilterOptions;
        public ICommand ExcelExportCommand { get; set; }

        public MemberWithSavedCardViewModel()
        {
            this.InitCommand();
        }

        private void InitCommand()
        {

            this.isPaged = true;
            // The option text itself is sent to the server, so these strings must match what the
            // API expects; SetDefaultParams picks the first one, "All".
            this.CardFilterOptions = new List<string> { "All", "Expired Cards", "Non Expired Cards" };
            this.ExcelExportCommand = new DelegateCommand(this.OnExcelExport);
        }

        public List<string> CardFilterOptions
        {
            get { return _cardFilterOptions; }
            set
            {
                _cardFilterOptions = value;
                RaisePropertyChanged("CardFilterOptions");
            }
        }

        public string SelectedCardFilterOptions
        {
            get { return _selectedCardFilterOptions; }
            set
            {
                _selectedCardFilterOptions = value;
                RaisePropertyChanged("SelectedCardFilterOptions");
            }
        }

        protected override void SetDefaultParams()
        {
            SearchText = string.Empty;
            // FirstOrDefault yields "All" with the list built in InitCommand, and null only if
            // that list were empty.
            SelectedCardFilterOptions = CardFilterOptions.FirstOrDefault();
        }

        protected override void GenerateAPIParams()
        {
            APISearchText = SearchText;
            // Snapshotting here keeps an in-flight or later page request consistent even if the
            // user changes the combo box before paging further.
            APISelectedCardFilterOptions = SelectedCardFilterOptions;
        }

        public override void ExecuteDataLoad()
        {

            SpinnerVisibility = Visibility.Visible;
            SavedCardMemberPaging _filterModel = new SavedCardMemberPaging();
            _filterModel.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            _filterModel.SearchText = APISearchText.Trim();
            // For example, choosing "Expired Cards" sends ExpirationType "Expired Cards" unchanged
            // after trimming.
            _filterModel.ExpirationType = APISelectedCardFilterOptions.Trim();
            _filterModel.Page = pageToLoad;
            _filterModel.PageSize = PageSize;

            try
            {
                // The handle is kept on the base class, and the callback may run off the UI
                // thread, which is why collection updates go through Dispatcher.BeginInvoke.
                this.CurrentDataLoadRequestHandle = POSDataAccess.GetGolferWalletCard(_filterModel, (result) =>
                {
                    if (result.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<CustomerCardDetailResponsebody>(result.Content);

                        // Status 1 is treated as success; any other status leaves DataSource
                        // untouched and only restores the view.
                        if (response.Status == 1)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                // A non-empty source means a later page is being fetched, so rows
                                // are appended: a second page of 20 after a first of 20 gives 40
                                // rows; an empty or null source is replaced with a fresh
                                // collection.
                                if (DataSource != null && DataSource.Count > 0)
                                {
                                    DataSource.AddRange(response.Record.CustomerWallets);
                                }
                                else
                                {
                                    DataSource = new ObservableCollection<object>(response.Record.CustomerWallets);
                                }

                                // The page numbers reported by the server, not pageToLoad, drive
                                // further paging.
                                CurrentPage = response.Page;
                                TotalPages = response.TotalPages;
                                this.ShowViewComponents();
                                SpinnerVisibility = Visibility.Collapsed;
                            }));
                        }
                        else
                        {
                            // The view is restored directly on the callback thread here, unlike
                            // the success and timeout branches.
                            this.ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }
                    }
                    else if (result.ResponseStatus == ResponseStatus.TimedOut)
                    {
                        // A timeout arrives without an OK status code, so it is checked separately
                        // and only restores the view.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            this.ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else
                    {

                        this.ShowViewComponents();
                        SpinnerVisibility = Visibility.Collapsed;
                    }
                });
            }
            catch (Exception ee)
            {
                // This catch sees only exceptions thrown while issuing the request; exceptions
                // raised later inside the callback do not reach it.
                this.ShowViewComponents();
                SpinnerVisibility = Visibility.Collapsed;
                this.HandleExceptionErrorMessage(true, ee);
            }
        }


        public void OnExcelExport(object obj)
        {


            SpinnerVisibility = Visibility.Visible;

            // Unlike the paged filter, this carries no Page or PageSize, so the export asks for
            // every matching record in one call.
            var _filterModel = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SearchText = APISearchText.Trim(),
                ExpirationType = APISelectedCardFilterOptions.Trim()
            };
            try
            {
                // The export reuses CurrentDataLoadRequestHandle, replacing any handle stored by a
                // page load.
                this.CurrentDataLoadRequestHandle = POSDataAccess.GetGolferWalletCardExport(_filterModel, (result) =>
                {
                    if (result.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<CustomerCardDetailResponsebody>(result.Content);

                        if (response.Status == 1)
                        {

                            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {

                                // Copying into a dynamic collection lets the projection below read
                                // properties by name at run time.
                                var allCustomerWallets = new ObservableCollection<dynamic>();
                                allCustomerWallets.AddRange<object>(response.Record.CustomerWalletsExport);

                                if (allCustomerWallets != null)
                                {
                                    // Each record becomes seven columns boxed as object; the file
                                    // name ends with a ddMMyyhhmmss timestamp, which uses a
                                    // 12-hour hour, so morning and afternoon exports at the same
                                    // clock time get the same name.
                                    ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(allCustomerWallets.Select(x => new
                                    {
                                        CustomerId = x.CustomerId as object,
                                        MembershipID = x.MembershipID as object,
                                        CustomerName = x.CustomerName as object,
                                        DisplayName = x.DisplayName as object,
                                        DisplayAccount = x.DisplayAccount as object,
                                        AdditionalInfo = x.AdditionalInfo as object,
                                        CreatedDate = x.CreatedDate as object
                                    }).ToList()), "Customer with Saved Cards List", "customer_with_saved_cards_list_" + DateTime.Now.ToString("ddMMyyhhmmss"), "customer_with_saved_cards_list");

                                    // The success alert is raised before the spinner is hidden,
                                    // both on the UI thread.
                                    POSApp.Common.AlertManager.ShowAlert("Exported Successfully");
                                    SpinnerVisibility = Visibility.Collapsed;
                                }

                            }));
                        }
                        else
                        {
                            // A non-success status hides the spinner without any alert, so the
                            // user gets no file and no message.
                            SpinnerVisibility = Visibility.Collapsed;
                        }
                    }
                    else if (result.ResponseStatus == ResponseStatus.TimedOut)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {

                            // On timeout only the spinner is reset; no view components are shown
                            // here, unlike in ExecuteDataLoad.
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else
                    {
                        SpinnerVisibility = Visibility.Collapsed;
                    }
                });

            }
            catch (Exception ee)
            {
                // Exceptions thrown while starting the export request are reported through the
                // base class handler after hiding the spinner.
                SpinnerVisibility = Visibility.Collapsed;
                this.HandleExceptionErrorMessage(true, ee);
            }



        }

    }
}
