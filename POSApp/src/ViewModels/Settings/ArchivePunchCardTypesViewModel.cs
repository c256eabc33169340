/*
 * Shows a paged, sortable grid of punch card types for the selected club, and lets the user
 * unarchive or edit a row. ExecuteDataLoad sends a search request. On the UI dispatcher, it
 * appends the returned records to DataSource and updates the page counters. Unarchiving a row and
 * finishing an edit both call LoadFirstPageWithCurrentParams to refresh the grid. Rows arrive as
 * plain objects and become PunchCardType through a JSON round trip before their fields are read.
 * An Unauthorized reply to any request logs the user out instead of showing data.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using MvvmValidation;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Settings;
using POSApp.ViewModels.CRM;
using POSApp.ViewModels.Report;
using POSApp.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism;
using POSApp.DialogWindows.CRM;
using ResponseStatus = RestSharp.ResponseStatus;
using CustomerImport = POSApp.Data.DataModels.CRM.CustomerImportExport.CustomerImport;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported through MEF so the container can compose it; the import-notification hook at the
    /// end of the class is empty.
    /// </summary>
    [Export(typeof(ArchivePunchCardTypesViewModel))]

    public class ArchivePunchCardTypesViewModel : DataGridViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Bound to a row action; the command parameter is the row object, which
        /// OnUnarchivePunchCardType converts to find the type's Id.
        /// </summary>
        public ICommand UnarchiveCommand { get; set; }
        /// <summary>
        /// State for import results; each public property below raises PropertyChanged with its own
        /// name when assigned. Replacing a collection notifies bindings, while changes inside a
        /// collection rely on ObservableCollection's own events.
        /// </summary>
        private ObservableCollection<CustomerImport> importSuccessRecords;
        private ObservableCollection<FailedToUpload> importFailedRecords;
        private int successCount;
        private int failedCount;
        private bool importResponseChildWindow;

        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public ObservableCollection<CustomerImport> ImportSuccessRecords
        {
            get { return importSuccessRecords; }
            set { importSuccessRecords = value;
                RaisePropertyChanged("ImportSuccessRecords"); }
        }
        public ObservableCollection<FailedToUpload> ImportFailedRecords
        {
            get { return importFailedRecords; }
            set { importFailedRecords = value;
                RaisePropertyChanged("ImportFailedRecords"); }
        }
        public int SuccessCount
        {
            get { return successCount; }
            set { successCount = value;
                RaisePropertyChanged("SuccessCount"); }
        }
        public int FailedCount
        {
            get { return failedCount; }
            set { failedCount = value;
                RaisePropertyChanged("FailedCount"); }
        }
        public bool ImportResponseChildWindow
        {
            get { return importResponseChildWindow; }
            set {
                importResponseChildWindow = value;
                RaisePropertyChanged("ImportResponseChildWindow");
            }
        }



        [ImportingConstructor]
        public ArchivePunchCardTypesViewModel()
        {
            InitCommand();
        }

        private void InitCommand()
        {
            // Paging is switched on here, in the constructor path, so it is already set before any
            // load runs.
            isPaged = true;
            UnarchiveCommand = new DelegateCommand<Object>(OnUnarchivePunchCardType);
        }

        /// <summary>
        /// Turns a grid column header into the sort field the API expects, for example "Contact No"
        /// becomes "MobileNo" and "Email ID" becomes "Email". A header not listed here leaves
        /// Sorting as it was.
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
        private void OnUnarchivePunchCardType(Object obj)
        {
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            // The row arrives as object, so it is serialized and read back as PunchCardType to get
            // a typed Id. If the row has no matching Id property, Id keeps its default.
            var selectedType = JsonConvert.DeserializeObject<PunchCardType>(JsonConvert.SerializeObject(obj));
            POSDataAccess.UnarchivePunchCardType(selectedType.Id, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Logging out ends handling of this reply; no alert is shown and the grid is
                    // not reloaded.
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var responseContent = JObject.Parse(xx.Content);
                        // Status is parsed as a long from its string form, so a non-numeric value
                        // would make long.Parse throw inside this callback.
                        var status = long.Parse(responseContent.SelectToken("Status").Value<JValue>().ToString());
                        var respMessage = responseContent.SelectToken("Message").Value<JValue>().ToString();
                        // The alert and the reload go through the dispatcher because this callback
                        // may run off the UI thread, and both touch bound UI state.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert(respMessage);
                            LoadFirstPageWithCurrentParams();
                        }), null);
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                }

            });
          
           
        }

        public override void ExecuteDataLoad()
        {
            try
            {
                SpinnerVisibility = Visibility.Visible;

                // With no sort column chosen, the default is newest first by ID; an initial load
                // sends Sorting "ID" and Order "Descending".
                if (Sorting == string.Empty)
                {
                    Sorting = "ID";
                    Order = "Descending";
                }


                // Sends the search text, the club, the page number, the page size and a fixed true
                // flag; the callback below handles the reply.
                CurrentDataLoadRequestHandle = POSDataAccess.SearchPunchCardTypesTask(SearchText, ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    pageToLoad, pageSize, true,
                    (xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }

                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            PunchCardTypeListResponseBody result = JsonConvert.DeserializeObject<PunchCardTypeListResponseBody>(xx.Content);
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (result.Status == 1)
                                {
                                    // Records are appended, not replaced, so DataSource keeps its
                                    // earlier rows plus this page. A Status other than 1 adds
                                    // nothing but still shows the view and hides the spinner.
                                    var list = new ObservableCollection<object>(result.Record.ToList());
                                    if (DataSource == null)
                                        DataSource = new ObservableCollection<object>();
                                    DataSource.AddRange(list);
                                    CurrentPage = result.Page;
                                    TotalPages = result.TotalPages;
                                }
                                ShowViewComponents();
                                SpinnerVisibility = Visibility.Collapsed;
                            }), null);

                        }
                        else if (xx.ResponseStatus == ResponseStatus.TimedOut)
                        {
                            {
                                // On a timeout the view is restored without any message, and the
                                // rows already shown stay in place.
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {

                                    ShowViewComponents();
                                    SpinnerVisibility = Visibility.Collapsed;
                                }), null);
                            }
                        }
                        else
                        {
                            // Any other failure hides the spinner and shows a generic message
                            // without changing DataSource.
                            SpinnerVisibility = Visibility.Collapsed;
                            MessageBox.Show("Something went wrong");
                        }

                    });
            }
            catch (Exception ex)
            {
                // Shows exceptions thrown while starting the request, with the configured
                // application display name as the caption.
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings.Get("AppDisplayName"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        public override void OnViewEdit(object obj)
        {

            try
            {

                // The row is converted the same way as for unarchiving. After_Update is subscribed
                // before ShowDialog, which blocks until the popup closes, so a save made in the
                // dialog reloads the grid from page one.
                var view = new PunchCardTypeAddEditPopupView(JsonConvert.DeserializeObject<PunchCardType>(JsonConvert.SerializeObject(obj)));
                view.viewModel.ScreenTitle = "EDIT PUNCHCARD";
                view.Owner = Application.Current.MainWindow;
                view.viewModel.AfterUpdate += After_Update;
                view.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings.Get("AppDisplayName"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private void After_Update(object sender, EventArgs e)
        {
            LoadFirstPageWithCurrentParams();
        }
        public void OnImportsSatisfied()
        {
        }
    }
}
