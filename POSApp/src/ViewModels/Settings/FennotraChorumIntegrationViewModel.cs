/*
 * Backs a settings screen that loads, edits and saves the Chorum integration record for the
 * selected club, and triggers room type, member sync and transaction import actions. On view load
 * it fetches custom payment types and then the chart of accounts before fetching the saved record,
 * so both dropdown lists exist when the saved payment type and account are matched by id. Server
 * replies arrive in callbacks, and bound properties are mostly updated through the WPF dispatcher.
 * IsBusy and the two Is...Enabled flags are shared by every operation to drive busy indicators and
 * button state.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using MvvmValidation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Extensions;
using POSApp.Models;
using POSApp.ViewModels.Settings;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported to MEF under its concrete type; NonShared means each import gets a fresh instance,
    /// so the field state below is never shared between screens.
    /// </summary>
    [Export(typeof(FennotraChorumIntegrationViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]

    public class FennotraChorumIntegrationViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Local objects

        /// <summary>
        /// Set true before a request and reset in its callback; several operations write this one
        /// flag, so an operation that finishes first can clear it while another is still running.
        /// </summary>
        private bool isBusy;
        private FennotraChorumIntegration fennotraChorumRec;
        private string serviceUrl;
        private string partnerCode;
        private string hotelCode;
        private string partnerToken;
        private CustomPaymentTypes customPaymentType;
        private string departmentCode;
        private string memberChargeCode;
        /// <summary>
        /// Starts true so the Save button is usable at once; SaveSettings clears it only while a
        /// save request is outstanding.
        /// </summary>
        private bool isSaveSettingsEnabled = true;
        /// <summary>
        /// Starts true; OnSyncMembers clears it and re-enables it in a queued dispatcher action.
        /// </summary>
        private bool isSyncMembersEnabled = true;
        /// <summary>
        /// Holds only the non-deleted payment types for the dropdown; the full list including
        /// deleted ones goes to ApplicationData.
        /// </summary>
        private ObservableCollection<CustomPaymentTypes> customPaymentTypeList;
        /// <summary>
        /// Filled by LoadRoomTypesTestData from the constructor, one item per dispatcher action,
        /// with duplicates by Id skipped.
        /// </summary>
        private ObservableCollection<RoomTypeInfo> roomTypes;
        #endregion
        #region Public Properties
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveSettingsCommand { get; set; }
        public ICommand SyncMembersCommand { get; set; }
        public ICommand ImportTransactionsCommand { get; set; }
        public ICommand EditRoomTypeCommand { get; set; }
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        public FennotraChorumIntegration FennotraChorumRec
        {
            get { return fennotraChorumRec; }
            set
            {
                fennotraChorumRec = value;
                RaisePropertyChanged("FennotraChorumRec");
            }
        }
        public string ServiceUrl
        {
            get { return serviceUrl; }
            set
            {
                serviceUrl = value;
                RaisePropertyChanged("ServiceUrl");
            }
        }
        public string PartnerCode
        {
            get { return partnerCode; }
            set
            {
                partnerCode = value;
                RaisePropertyChanged("PartnerCode");
            }
        }
        public string HotelCode
        {
            get { return hotelCode; }
            set
            {
                hotelCode = value;
                RaisePropertyChanged("HotelCode");
            }
        }
        public string PartnerToken
        {
            get { return partnerToken; }
            set
            {
                partnerToken = value;
                RaisePropertyChanged("PartnerToken");
            }
        }
        public CustomPaymentTypes CustomPaymentType
        {
            get { return customPaymentType; }
            set
            {
                customPaymentType = value;
                RaisePropertyChanged("CustomPaymentType");
            }
        }
        public string DepartmentCode
        {
            get { return departmentCode; }
            set
            {
                departmentCode = value;
                RaisePropertyChanged("DepartmentCode");
            }
        }
        public string MemberChargeCode
        {
            get { return memberChargeCode; }
            set
            {
                memberChargeCode = value;
                RaisePropertyChanged("MemberChargeCode");
            }
        }
        public bool IsSaveSettingsEnabled
        {
            get { return isSaveSettingsEnabled; }
            set
            {
                isSaveSettingsEnabled = value;
                RaisePropertyChanged("IsSaveSettingsEnabled");
            }
        }
        public bool IsSyncMembersEnabled
        {
            get { return isSyncMembersEnabled; }
            set
            {
                isSyncMembersEnabled = value;
                RaisePropertyChanged("IsSyncMembersEnabled");
            }
        }
        /// <summary>
        /// The setter is private because the list is replaced wholesale by GetCustomPaymentTypeList
        /// rather than edited item by item.
        /// </summary>
        public ObservableCollection<CustomPaymentTypes> CustomPaymentTypeList
        {
            get { return customPaymentTypeList; }
            private set
            {
                customPaymentTypeList = value;
                RaisePropertyChanged("CustomPaymentTypeList");
            }
        }

        public ObservableCollection<RoomTypeInfo> RoomTypes
        {
            get { return roomTypes; }
            set
            {
                roomTypes = value;
                RaisePropertyChanged("RoomTypes");
            }
        }

        private ObservableCollection<CustomPaymentTypeChartOfAccounts> chartOfAccountsList;
        /// <summary>
        /// Replaced with a new collection on every load; on failure it becomes empty rather than
        /// null, so bindings and the id lookup below always have a list once loading has run.
        /// </summary>
        public ObservableCollection<CustomPaymentTypeChartOfAccounts> ChartOfAccountsList
        {
            get { return chartOfAccountsList; }
            set
            {
                chartOfAccountsList = value;
                RaisePropertyChanged("ChartOfAccountsList");
            }
        }

        private CustomPaymentTypeChartOfAccounts selectedChartOfAccount;
        /// <summary>
        /// Raises both names so controls bound by object and by id stay in step.
        /// </summary>
        public CustomPaymentTypeChartOfAccounts SelectedChartOfAccount
        {
            get { return selectedChartOfAccount; }
            set
            {
                selectedChartOfAccount = value;
                RaisePropertyChanged("SelectedChartOfAccount");
                RaisePropertyChanged("SelectedChartOfAccountId");
            }
        }

        /// <summary>
        /// Id view of the selection. The getter returns 0 when nothing is selected. The setter
        /// looks the id up in ChartOfAccountsList, so setting 7 selects the account with Id 7, and
        /// an id with no match (or a null list) clears the selection, after which the getter reads
        /// 0. Notifications fire only when the resolved object actually changes.
        /// </summary>
        public long SelectedChartOfAccountId
        {
            get { return SelectedChartOfAccount?.Id ?? 0; }
            set
            {
                var found = ChartOfAccountsList?.FirstOrDefault(x => x.Id == value);
                if (selectedChartOfAccount != found)
                {
                    selectedChartOfAccount = found;
                    RaisePropertyChanged("SelectedChartOfAccount");
                    RaisePropertyChanged("SelectedChartOfAccountId");
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// MEF builds the instance through this parameterless constructor; the [Import] properties
        /// are set only after it returns, so the constructor must not use RegionManager,
        /// ServiceLocator or EventAggregator.
        /// </summary>
        [ImportingConstructor]
        public FennotraChorumIntegrationViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SaveSettingsCommand = new DelegateCommand(OnSaveSettings);
            SyncMembersCommand = new DelegateCommand(OnSyncMembers);
            ImportTransactionsCommand = new DelegateCommand(OnImportTransactions);
            EditRoomTypeCommand = new DelegateCommand<RoomTypeInfo>(OnEditRoomType);
            // Runs at construction and reads SelectedCourse.Club.ClubId without null checks, so a
            // selected course with a club must exist when the view model is created.
            LoadRoomTypesTestData();
        }
     
        /// <summary>
        /// Replaces RoomTypes with an empty collection at once, then fills it when the server
        /// replies. A reply with Status 0 shows its message and adds nothing; a non-OK HTTP status
        /// is ignored silently.
        /// </summary>
        private void LoadRoomTypesTestData()
        {
            RoomTypes = new ObservableCollection<RoomTypeInfo>();

            POSDataAccess.GetRoomTypes(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<RoomTypeResponse>(xx.Content);
                    if (response.Status == 0)
                    {
                        AlertManager.ShowAlert(response.Message);
                        return;
                    }
                    else
                    {
                        foreach (var roomType in response.Record)
                        {
                            // Each record is added in its own dispatcher action because
                            // ObservableCollection bound to WPF must change on the UI thread; the
                            // Any check keeps one entry per Id even if the same record appears
                            // twice.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (!RoomTypes.Any(rt => rt.Id == roomType.Id))
                                {
                                    RoomTypes.Add(roomType);
                                }
                            }), new object[0]);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// A null argument, as when the command fires with no row bound, does nothing; otherwise
        /// the room type opens in a modal editor owned by the main window, so it stays on top and
        /// blocks the screen until closed.
        /// </summary>
        private void OnEditRoomType(RoomTypeInfo roomType)
        {
            if (roomType == null) return;
            var win = new ChorumRoomTypeEditWindow(roomType)
            {
                Owner = Application.Current.MainWindow
            };
            win.ShowDialog();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Asks for a date (default today), then requests that day's transactions. Each outcome
        /// maps to one alert: no club, dialog cancelled (silent), null response, 401, Status 1
        /// (server message or a default), any other status (server message or "Import failed."),
        /// and unparseable content.
        /// </summary>
        private void OnImportTransactions()
        {
            var clubId = ApplicationData.Instance?.SelectedCourse?.Club?.ClubId;
            // Both a missing chain and ClubId 0 count as no club; the request is never sent for
            // them.
            if (!clubId.HasValue || clubId.Value == 0)
            {
                AlertManager.ShowAlert("No club selected.");
                return;
            }

            var win = new ImportTransactionsDateWindow(DateTime.Today)
            {
                Owner = Application.Current.MainWindow
            };
            // ShowDialog returns bool?, so comparing with true treats both false and null as
            // cancel.
            if (win.ShowDialog() != true || !win.SelectedDate.HasValue)
            {
                return;
            }

            DateTime importDate = win.SelectedDate.Value;

            IsBusy = true;
            POSDataAccess.GetChorumTransactions(clubId, importDate, response =>
            {
                // All handling moves to the dispatcher so IsBusy and the alert run on the UI
                // thread whatever thread the callback uses.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    if (response == null)
                    {
                        AlertManager.ShowAlert("Request failed. Please try again.");
                        return;
                    }

                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        AlertManager.ShowAlert("Unauthorized access.");
                        return;
                    }

                    try
                    {
                        var result = JsonConvert.DeserializeObject<RootObject>(response.Content);
                        if (result != null && result.Status == 1)
                        {
                            AlertManager.ShowAlert(string.IsNullOrEmpty(result.Message)
                                ? "Transactions imported successfully."
                                : result.Message);
                        }
                        else
                        {
                            AlertManager.ShowAlert(result?.Message ?? "Import failed.");
                        }
                    }
                    catch
                    {
                        // Reached when the body cannot be parsed; an OK status is still reported
                        // as completed, so a 200 with a non-JSON body reads as success.
                        AlertManager.ShowAlert(
                            response.StatusCode == HttpStatusCode.OK
                                ? "Import completed."
                                : "Import failed. Please try again.");
                    }
                }));
            });
        }

        /// <summary>
        /// Load the chart of accounts of the selected club.
        /// </summary>
        private Task LoadChartOfAccountsAsync()
        {
            // Returns a task that completes with false immediately when no club is selected, and
            // with true once a request has returned and ChartOfAccountsList has been set, even if
            // that list is empty because of an error.
            var clubId = ApplicationData.Instance?.SelectedCourse?.Club?.ClubId;
            var tcs = new TaskCompletionSource<bool>();
            if (!clubId.HasValue || clubId.Value == 0)
            {
                tcs.TrySetResult(false);
                return tcs.Task;
            }
            POSDataAccess.GetChartOfAccounts(clubId.Value, xx =>
            {
                try
                {
                    if (xx != null && xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Parsing happens off the dispatcher; a parse exception drops into the
                        // catch and falls through to the empty-list path below.
                        var response = JsonConvert.DeserializeObject<CustomPaymentTypeChartOfAccountsBody>(xx.Content);
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (response?.Status == 1 && response.Record?.ChartOfAccounts != null)
                            {
                                ChartOfAccountsList = new ObservableCollection<CustomPaymentTypeChartOfAccounts>(
                                    response.Record.ChartOfAccounts);
                            }
                            else
                            {
                                ChartOfAccountsList = new ObservableCollection<CustomPaymentTypeChartOfAccounts>();
                            }
                            // The result is set inside the same dispatcher action that assigns the
                            // list, so code awaiting this task sees the list already in place.
                            tcs.TrySetResult(true);
                        }));
                        // Returning here skips the fallback below; without it the list would be
                        // overwritten with an empty one.
                        return;
                    }
                }
                catch { }
                // Covers a null response, a non-OK status and a parse failure alike: the list
                // becomes empty and the task still completes with true.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ChartOfAccountsList = new ObservableCollection<CustomPaymentTypeChartOfAccounts>();
                    tcs.TrySetResult(true);
                }));
            });
            return tcs.Task;
        }
        /// <summary>
        /// Get Custom Payments items with filter include only not deleted items
        /// </summary>
        public async Task GetCustomPaymentTypeList()
        {
            // IsBusy is cleared both in the callback and in the finally block, so the flag is
            // reset even when the callback throws.
            IsBusy = true;
            var tcs = new TaskCompletionSource<bool>();

            try
            {
                POSDataAccess.GetCustomPaymentTypes(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
                {
                    try
                    {
                        IsBusy = false;
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            CustomPaymentTypeResponse response = JsonConvert.DeserializeObject<CustomPaymentTypeResponse>(xx.Content);
                            if (response.Status == 0)
                            {
                                AlertManager.ShowAlert(response.Message);
                                tcs.TrySetResult(false);
                                return;
                            }
                            else if (response.Record.customPaymentTypes != null)
                            {

                                // Whatever the current value, ApplicationData ends up holding the
                                // full server list, deleted items included; only the filtered copy
                                // below goes to the dropdown.
                                if (ApplicationData.Instance.CustomPaymentTypes != null && ApplicationData.Instance.CustomPaymentTypes.Count > 0)
                                {
                                    ApplicationData.Instance.CustomPaymentTypes = null;
                                }
                                ApplicationData.Instance.CustomPaymentTypes = response.Record.customPaymentTypes.ToList();


                                // Filtered before entering the dispatcher action so the action
                                // captures a ready list and does not re-read the response.
                                var customPaymentTypes = response.Record.customPaymentTypes.Where(x => !x.IsDeleted).ToList();
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    CustomPaymentTypeList = new ObservableCollection<CustomPaymentTypes>(customPaymentTypes);
                                    // customPaymentTypeId is set only after the saved record has
                                    // loaded in ViewLoaded, so on the first load it is 0 and no
                                    // selection is made here; a later call uses it to reselect the
                                    // saved type in the new list.
                                    if (customPaymentTypeId > 0)
                                    {
                                        CustomPaymentType = CustomPaymentTypeList.SingleOrDefault(e => e.Id == customPaymentTypeId);
                                    }
                                }));
                            }
                        }

                        // Reached for a non-OK status, a null record list and a successful load
                        // alike, so a true result means only that no error alert was shown.
                        tcs.TrySetResult(true);
                    }
                    catch (Exception ex)
                    {
                        // Faults the task so the exception is rethrown at the await below instead
                        // of being lost inside the callback.
                        tcs.TrySetException(ex);
                    }
                });

                // ConfigureAwait(false) lets the finally block run on any thread, which is why it
                // resets IsBusy through the dispatcher.
                await tcs.Task.ConfigureAwait(false);
            }
            finally
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { IsBusy = false; }));
            }
        }
        /// <summary>
        /// On load View
        /// </summary>
        private async void ViewLoaded()
        {
            IsBusy = true;
            long id = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // Payment types and then the chart of accounts are awaited before the saved record is
            // requested, so the lookups in the callback below can find matching items.
            await GetCustomPaymentTypeList();
            await LoadChartOfAccountsAsync();
            POSDataAccess.GetFennotraChorumIntegration(id, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {

                        // Deserialised inside the dispatcher action; a null response or a Status
                        // other than 1 leaves the fields unchanged but still clears IsBusy.
                        var response = JsonConvert.DeserializeObject<FennotraChorumResponse>(xx.Content);
                        if (response != null && response.Status == 1)
                        {
                           
                            ServiceUrl = response.Record.fennotraChorumIntegration.ServiceUrl;
                            PartnerCode = response.Record.fennotraChorumIntegration.PartnerCode;
                            HotelCode = response.Record.fennotraChorumIntegration.HotelCode;
                            PartnerToken = response.Record.fennotraChorumIntegration.PartnerToken;
                            // Matches the saved id against the filtered list; if the saved type is
                            // deleted, or the list is null, the selection is null. The id is also
                            // kept in customPaymentTypeId for later reloads of the list.
                            CustomPaymentType = customPaymentTypeList?.SingleOrDefault(e => e.Id == response.Record.fennotraChorumIntegration.CustomPaymentType);
                            customPaymentTypeId = response.Record.fennotraChorumIntegration.CustomPaymentType;
                            DepartmentCode = response.Record.fennotraChorumIntegration.DepartmentCode;
                            MemberChargeCode = response.Record.fennotraChorumIntegration.MemberChargeCode;
                            // A null ChartOfAccountID becomes 0, which clears the selection unless
                            // an account has Id 0.
                            SelectedChartOfAccountId = response.Record.fennotraChorumIntegration.ChartOfAccountID ?? 0;
                        }
                        IsBusy = false;
                    }));
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                    }));
                }

            });
        }
        /// <summary>
        /// Last payment type id read from the saved record; 0 means none loaded yet.
        /// </summary>
        private long customPaymentTypeId = 0;
        /// <summary>
        /// On Save settings
        /// </summary>

        private void OnSaveSettings()
        {
            // Sends 0 as the payment type id when none is selected and passes the current
            // chart-of-accounts id, which is 0 when nothing is selected.
            SaveSettings(ApplicationData.Instance.SelectedCourse.Club.ClubId, ServiceUrl, PartnerCode, HotelCode, PartnerToken, CustomPaymentType?.Id ?? 0, DepartmentCode, MemberChargeCode, SelectedChartOfAccountId);
        }
        /// <summary>
        /// Sync Members
        /// </summary>
        public void SyncMembers(long clubId)
        {
            // Shows the Message field of the reply body whatever the HTTP status.
            POSDataAccess.SyncMemberToChorum(clubId, (xx) =>
            {
                AlertManager.ShowAlert(JsonConvert.DeserializeObject<Response>(xx.Content).Message);
            });
        }
        /// <summary>
        /// Save Settings
        /// </summary>
        public void SaveSettings(
            long clubId,
            string serviceUrl,
            string partnerCode,
            string hotelCode,
            string partnerToken,
            long PaymentTypeId,
            string departmentCode,
            string memberChargeCode,
            long? ChartofAccountID
           )
        {

            // Checks run in field order and stop at the first empty value, so only one alert shows
            // at a time; memberChargeCode, the payment type and the account are not checked.
            if (string.IsNullOrEmpty(serviceUrl))
            {
                AlertManager.ShowAlert("Service URL is required");
                return;
            }
            if (string.IsNullOrEmpty(partnerCode))
            {
                AlertManager.ShowAlert("Partner Code is required");
                return;
            }
            if (string.IsNullOrEmpty(hotelCode))
            {
                AlertManager.ShowAlert("Hotel Code is required");
                return;
            }

            if (string.IsNullOrEmpty(partnerToken))
            {
                AlertManager.ShowAlert("Partner Token is required");
                return;
            }
            if (string.IsNullOrEmpty(departmentCode))
            {
                AlertManager.ShowAlert("Department Code is required");
                return;
            }
          
            // Disabling Save before the request stops a second click from sending a duplicate save
            // while the first is pending.
            IsSaveSettingsEnabled = false;
            IsBusy = true;
            // The anonymous object's member names come from the parameter names, so renaming a
            // parameter changes the field names handed to the data layer.
            POSDataAccess.SaveFennotraChorumIntegration(new
            {
                clubId,
                serviceUrl,
                partnerCode,
                hotelCode,
                partnerToken,
                PaymentTypeId,
                departmentCode,
                memberChargeCode,
                ChartofAccountID
            }, (xx) =>
            {
                // Busy and Save state are restored before the status is examined, so the button
                // comes back on both success and failure.
                IsBusy = false;
                IsSaveSettingsEnabled = true;
                if (xx.StatusCode == HttpStatusCode.OK)
                {

                    var response = JsonConvert.DeserializeObject<RootObject>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Any Status other than 1 shows the server's message.
                        if (response.Status == 1)
                        {
                            AlertManager.ShowAlert("Settings saved successfully!");
                        }
                        else
                        {
                            AlertManager.ShowAlert(response.Message);

                        }
                    }));

                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        AlertManager.ShowAlert("Failed to save settings. Please try again.");
                    }));

                }
            });
        }
        /// <summary>
        /// On Import Satisfied
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
        /// <summary>
        /// On Sync Members
        /// </summary>
        public void OnSyncMembers()
        {
            // Disables the button and sets busy, then queues one dispatcher action that shows the
            // start alert and restores both flags; this method sends no request itself.
            IsSyncMembersEnabled = false;
            IsBusy = true;

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                AlertManager.ShowAlert("Member sync started.");
                IsBusy = false;
                IsSyncMembersEnabled = true;
            }));
        }
        #endregion
    }

}
