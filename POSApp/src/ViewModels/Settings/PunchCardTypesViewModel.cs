/*
 * Shows the selected club's non-deleted punch card types in a grid that loads one page at a time.
 * ExecuteDataLoad requests each page and appends it to DataSource. Add and edit open a modal
 * popup, and delete calls the web service; all three then reload from page one through
 * LoadFirstPageWithCurrentParams. Server callbacks run off the UI thread, so grid, spinner and
 * alert updates are marshalled through the application dispatcher, and in both server calls an
 * Unauthorized status logs the user out. After each successful page load the shared
 * ApplicationData punch card type collection is rebuilt or extended, and
 * EventClubPunchCardTypesRefresh is published.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using CustomerImport = POSApp.Data.DataModels.CRM.CustomerImportExport.CustomerImport;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Events;
using POSApp.ViewModels.Report;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Paged list of active punch card types. It also keeps the application-wide punch card type
    /// cache up to date.
    /// </summary>
    [Export(typeof(PunchCardTypesViewModel))]
    public class PunchCardTypesViewModel : DataGridViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Both commands are created in InitCommand, which the constructor calls, so they exist
        /// before any view binds to them.
        /// </summary>
        public ICommand AddPunchCardTypeCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        /// <summary>
        /// MEF sets this after the constructor has run, so it can only be used later, as in the
        /// ExecuteDataLoad callback.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Each property below raises PropertyChanged with its own name on every set, even when the
        /// value is unchanged.
        /// </summary>
        private ObservableCollection<CustomerImport> importSuccessRecords;
        public ObservableCollection<CustomerImport> ImportSuccessRecords
        {
            get
            {
                return importSuccessRecords;
            }
            set
            {
                importSuccessRecords = value;
                RaisePropertyChanged("ImportSuccessRecords");
            }
        }

        private ObservableCollection<FailedToUpload> importFailedRecords;
        public ObservableCollection<FailedToUpload> ImportFailedRecords
        {
            get
            {
                return importFailedRecords;
            }
            set
            {
                importFailedRecords = value;
                RaisePropertyChanged("ImportFailedRecords");
            }
        }

        private int successCount;
        public int SuccessCount
        {
            get
            {
                return successCount;
            }
            set
            {
                successCount = value;
                RaisePropertyChanged("SuccessCount");
            }
        }

        private int failedCount;
        public int FailedCount
        {
            get
            {
                return failedCount;
            }
            set
            {
                failedCount = value;
                RaisePropertyChanged("FailedCount");
            }
        }

        private bool importResponseChildWindow;
        public bool ImportResponseChildWindow
        {
            get
            {
                return importResponseChildWindow;
            }
            set
            {
                importResponseChildWindow = value;
                RaisePropertyChanged("ImportResponseChildWindow");
            }
        }

        [ImportingConstructor]
        public PunchCardTypesViewModel()
        {
            InitCommand();
        }
        private void InitCommand()
        {
            // Marks the grid as paged; ExecuteDataLoad passes pageToLoad and pageSize to the
            // search.
            this.isPaged = true;
            AddPunchCardTypeCommand = new DelegateCommand(OnAddPunchCardType);
            // The generic command passes the bound row as the parameter, which OnDelete converts
            // to a PunchCardType.
            DeleteCommand = new DelegateCommand<Object>(OnDelete);
        }


        /// <summary>
        /// Maps a grid column header to the API sort field. Headers not listed here leave Sorting
        /// unchanged.
        /// </summary>
        public override void SetSortingAPIParamFromSelectedColumn(string columnName)
        {
            // Headers must match exactly, case and spaces included. For example, "Email ID" sets
            // Sorting to "Email", but "Email" or "email id" leaves it as it was.
            if (columnName == "CustomerID")
            {
                Sorting = "ID";
                return;
            }
            if (columnName == "First Name")
            {
                Sorting = "FirstName";
                return;
            }
            if (columnName == "Last Name")
            {
                Sorting = "LastName";
                return;
            }
            if (columnName == "Email ID")
            {
                Sorting = "Email";
                return;
            }
            if (columnName == "Contact No")
            {
                Sorting = "MobileNo";
                return;
            }
            if (columnName == "MemberShip")
            {
                Sorting = "MemberShipId";
                return;
            }
        }
        /// <summary>
        /// Delete the selected punch card type
        /// </summary>
        /// <param name="obj"></param>
        public void OnDelete(Object obj)
        {
            // Nothing is sent unless the user picks Yes, and No is the default result.
            if (MessageBox.Show("Are you sure you want to delete Punchcard Type?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                // The row object is round-tripped through JSON so that any bound row shape can be
                // read as a PunchCardType by matching property names.
                var temp = JsonConvert.SerializeObject(obj);
                // Only Id is used. If the row has no matching Id property, the deserialized Id
                // keeps its default value.
                PunchCardType punchCardType = JsonConvert.DeserializeObject<PunchCardType>(temp);

                POSDataAccess.DeletePunchCardType(punchCardType.Id, xx =>
                {
                    // Unauthorized logs the user out, and no error message is shown.
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // The body must be JSON with Status and Message keys. SelectToken returns
                        // null for a missing key, so such a body throws inside this callback
                        // before any alert.
                        JObject responceData = JObject.Parse(xx.Content);
                        // Status is parsed but not used further. Only the server Message is shown,
                        // and the list reloads whether the delete succeeded or not.
                        long status = long.Parse(responceData.SelectToken("Status").Value<JValue>().ToString());
                        string message = responceData.SelectToken("Message").Value<JValue>().ToString();

                        // The alert and the reload touch bound state, so they are queued on the UI
                        // thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert(message, null, 2000);
                            // Reloading from page one drops the appended pages, so the deleted row
                            // disappears instead of the list growing again.
                            this.LoadFirstPageWithCurrentParams();
                        }));
                        return;
                    }
                    // Any status other than Unauthorized or OK ends here, with a generic message
                    // shown from the callback thread.
                    MessageBox.Show("Something went wrong");


                });
            }
        }

        /// <summary>
        /// Requests page pageToLoad, of pageSize rows, of non-deleted types for the selected club,
        /// filtered by SearchText. The request handle is stored in CurrentDataLoadRequestHandle,
        /// and the results are applied later on the dispatcher.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            try
            {
                SpinnerVisibility = Visibility.Visible;

                // With no column chosen, results default to newest ID first.
                if (Sorting == string.Empty)
                {
                    Sorting = "ID";
                    Order = "Descending";
                }
                // create record for calling api to search
                CurrentDataLoadRequestHandle = POSDataAccess.SearchPunchCardTypesTask(this.SearchText, ApplicationData.Instance.SelectedCourse.Club.ClubId, this.pageToLoad, this.pageSize, isDeleted: false, xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // Deserialization happens on the response thread; only the collection and
                        // view updates are sent to the dispatcher.
                        var punchCardTypes = JsonConvert.DeserializeObject<PunchCardTypeListResponseBody>(xx.Content);
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // A Status other than 1 leaves DataSource, paging and the cache
                            // unchanged, publishes nothing, and still hides the spinner below.
                            if (punchCardTypes.Status == 1)
                            {
                                //Build ObservableCollection starts
                                ObservableCollection<object> temp = new ObservableCollection<object>(punchCardTypes.Record.ToList());
                                // Pages are appended to DataSource, so a reload must clear it
                                // first. LoadFirstPageWithCurrentParams is used for that on
                                // refresh.
                                if (DataSource == null)
                                    DataSource = new ObservableCollection<object>();
                                DataSource.AddRange(temp);
                                // The server's page numbers, not the requested ones, become the
                                // current position and page count.
                                CurrentPage = punchCardTypes.Page;
                                TotalPages = punchCardTypes.TotalPages;
                                //Build ObservableCollection ends

                                // Refresh the club punch card types
                                if (string.IsNullOrEmpty(this.SearchText))
                                {
                                    // Equal counts mean this is the only page loaded so far. For
                                    // example, with page 1 holding 20 rows, DataSource has 20 and
                                    // temp has 20, so the cache is replaced. After page 2,
                                    // DataSource has 40 against temp's 20, so only types whose Id
                                    // is not yet cached are added, and only if a cache already
                                    // exists. A search with text leaves the cache alone, since its
                                    // results are filtered.
                                    if (DataSource.Count == temp.Count)
                                        ApplicationData.Instance.ClubPunchCardTypes = new ObservableCollection<PunchCardType>(punchCardTypes.Record.ToList());
                                    else if (ApplicationData.Instance.ClubPunchCardTypes != null)
                                        foreach (var cardType in punchCardTypes.Record)
                                            if (!ApplicationData.Instance.ClubPunchCardTypes.Any(t => t.Id == cardType.Id))
                                                ApplicationData.Instance.ClubPunchCardTypes.Add(cardType);
                                }

                                // Published after every page with Status 1, even when a search
                                // left the cache untouched.
                                EventAggregator.GetEvent<EventClubPunchCardTypesRefresh>().Publish(true);
                            }
                            // This runs for both Status 1 and other statuses, so the view is
                            // always restored once an OK response is handled.
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                        return;
                    }
                    // An aborted request, for example one superseded by a newer search, just
                    // restores the view and shows no error.
                    if (xx.ResponseStatus == RestSharp.ResponseStatus.Aborted)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                        return;
                    }
                    // This runs on the response thread and not the dispatcher.
                    SpinnerVisibility = Visibility.Collapsed;
                    // Reached for any status other than Unauthorized or OK when the request was
                    // not aborted.
                    MessageBox.Show("Something went wrong");
                });

            }
            catch (Exception ex)
            {
                // This only catches errors raised while starting the request. Errors inside the
                // later callback are not caught here.
                MessageBox.Show(ex.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The popup is modal and receives null for a new type. AfterUpdate reloads the list from
        /// page one once the popup saves.
        /// </summary>
        private void OnAddPunchCardType()
        {
            try
            {
                PunchCardTypeAddEditPopupView customerAddNewWindow = new PunchCardTypeAddEditPopupView(null);
                customerAddNewWindow.viewModel.ScreenTitle = "ADD PUNCHCARD";
                customerAddNewWindow.Owner = Application.Current.MainWindow;
                // A new popup is created on each call, so this handler is attached once per window
                // and does not pile up.
                customerAddNewWindow.viewModel.AfterUpdate += After_Update;
                // ShowDialog blocks until the popup closes; the reload happens through AfterUpdate
                // and not after this line.
                customerAddNewWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                // Failures while building or showing the popup go to the base class handler,
                // unlike the edit path, which shows a message box.
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Edit opens the same popup as Add, but passes a copy of the row rather than the bound
        /// object.
        /// </summary>
        public override void OnViewEdit(Object obj)
        {
            try
            {
                var temp = JsonConvert.SerializeObject(obj);
                // Because the popup edits this copy, unsaved changes never show in the grid. The
                // grid changes only when After_Update reloads it.
                PunchCardType punchCardType = JsonConvert.DeserializeObject<PunchCardType>(temp);

                PunchCardTypeAddEditPopupView customerAddNewWindow = new PunchCardTypeAddEditPopupView(punchCardType);
                customerAddNewWindow.viewModel.ScreenTitle = "EDIT PUNCHCARD";
                customerAddNewWindow.Owner = Application.Current.MainWindow;
                customerAddNewWindow.viewModel.AfterUpdate += After_Update;
                customerAddNewWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private void After_Update(object sender, EventArgs e)
        {
            // Reloads from the first page with the current search and sort, so an added or edited
            // type appears where the server places it.
            LoadFirstPageWithCurrentParams();
        }
        public void OnImportsSatisfied()
        {

        }
    }
}
