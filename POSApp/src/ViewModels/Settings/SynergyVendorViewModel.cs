/*
 * Shows a club's vendor list fetched through POSDataAccess, lets the user edit a vendor in a modal
 * popup, and starts a vendor sync on the server. Loading the view works out whether sync can be
 * enabled from three Synergy settings, then fetches the vendor list. A sync request returns a
 * status and a sync id. The list is reloaded at once when the status is "aptech"; otherwise the
 * sync id is polled with growing delays until the server reports it completed. Any 401 reply at
 * any step logs the user out. Every other non-200 reply goes to the shared error handler.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Common;
using POSApp.DialogWindows;
using POSApp.Data;
using POSApp.Data.Repository;
using POSApp.Properties;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using POSApp.Data.DataModels.Settings;
using POSApp.DialogWindows.Settings;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// This has no PartCreationPolicy attribute, so MEF applies its default creation policy when it
    /// shares or creates instances.
    /// </summary>
    [Export(typeof(SynergyVendorViewModel))]
    public class SynergyVendorViewModel : ViewModelBase
    {

        #region Variable Declaration

        private bool isBusy;
        private ObservableCollection<QuickBooks> quickBooksVendor;
        private bool isSaveEnable;
        private long? id;
        private bool activateSynergySync;
        /// <summary>
        /// The open edit popup is kept here so the after-edit handler can close it.
        /// </summary>
        EditQuickBooksVendorPopup objEditQuickBooksVendorPopup;
        #endregion
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public ObservableCollection<QuickBooks> QuickBooksVendor
        {
            get => quickBooksVendor;
            set
            {
                quickBooksVendor = value;
                RaisePropertyChanged("QuickBooksVendor");
            }
        }
        public bool IsSaveEnable
        {
            get => isSaveEnable;
            set
            {
                isSaveEnable = value;
                RaisePropertyChanged("IsSaveEnable");
            }
        }
        public bool IsReadOnlyModeRow
        {
            get => this.GetPropertyValue<bool>(nameof(IsReadOnlyModeRow));
            set => this.SetPropertyValue<bool>(value, nameof(IsReadOnlyModeRow));
        }

        public long? Id
        {
            get => id;
            set
            {
                id = value;
                RaisePropertyChanged("Id");
            }
        }

        public bool ActivateSynergySync
        {
            get => activateSynergySync;
            set
            {
                activateSynergySync = value;
                RaisePropertyChanged("ActivateSynergySync");
            }
        }



        public ICommand SyncVendorsCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand EditVendorCommand { get; set; }

        [Import]
        public IEventAggregator eventAggregator { get; set; }
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }


        /// <summary>
        /// Save starts out enabled. Data loads only when the view runs ViewLoadedCommand.
        /// </summary>
        public SynergyVendorViewModel()
        {
            IsSaveEnable = true;
            this.ViewLoadedCommand = new DelegateCommand(this.OnViewLoaded);
            this.EditVendorCommand = new DelegateCommand<object>(this.OnEditVendor);
            this.SyncVendorsCommand = new DelegateCommand(this.OnSyncVendors);
        }


        private async void OnSyncVendors()
        {
            await SyncVendors();
        }

        /// <summary>
        /// The company and subledger codes are read from the current settings for each call, so
        /// changes made in settings apply to the next sync without reloading the view.
        /// </summary>
        private async Task SyncVendors()
        {
            var user_id = ApplicationData.Instance.CurrentUser.Id;
            var ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            var SynergyCompanyCode = ApplicationData.Instance.Settings.SynergyCompanyCode;
            var SynergySubledgerCode = ApplicationData.Instance.Settings.SynergySubledgerCode;

            this.IsBusy = true;

            var response = await POSDataAccess.SyncSynergyVendors(user_id, ClubID, SynergyCompanyCode, SynergySubledgerCode);

            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                IsBusy = false;
                return;
            }

            if (response.StatusCode == HttpStatusCode.OK)
            {
                var responseBody = JsonConvert.DeserializeObject<SyncResponseBody>(response.Content);
                // The status is lower-cased before it is compared, so "Aptech" or "APTECH" also
                // skips polling and reloads the list directly.
                if (responseBody != null && responseBody.Record != null && responseBody.Record.SyncResponse.Status.ToString().ToLower() == "aptech")
                {
                    LoadQBVendorsList();

                }
                else
                if (responseBody != null && responseBody.Record != null)
                {
                    // The loop allows up to six polls, for attempts 0 through 5. A completed poll
                    // breaks out while retryAttempts is still 5 or less. Only running out of
                    // attempts leaves it at 6.
                    int retryAttempts = 0;
                    while (retryAttempts <= 5)
                    {
                        if (await GetSyncMessage(ClubID, responseBody.Record.SyncResponse.SyncID))
                        {
                            isBusy = false;
                            break;
                        }
                        retryAttempts++;
                        // The delay grows with each attempt, 500 ms, 1000 ms and so on up to 3000
                        // ms, about 10.5 s in total, and Task.Delay waits without blocking the
                        // calling thread.
                        await Task.Delay(TimeSpan.FromMilliseconds(retryAttempts * 500));
                    }
                    // This check tells a timeout apart from success. A break leaves the counter at
                    // 5 or less, so no message is shown.
                    if (retryAttempts > 5)
                    {
                        IsBusy = false;
                        MessageBox.Show("Processing Sync Results In Progress - Try back in 1 minute");
                    }
                }
            
            }
            else
            {
                HandleUnprocessableResponseErrorMessage(true);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Returns true only when the reply is 200 and the record's status is "completed" in any
        /// letter case. In that case the vendor list has already been reloaded. A 401, an error, or
        /// a status that is still pending all return false, so the caller keeps polling.
        /// </summary>
        private async Task<bool> GetSyncMessage(long ClubID, string batchid)
        {
            var SynergyCompanyCode = ApplicationData.Instance.Settings.SynergyCompanyCode;
            var SynergySubledgerCode = ApplicationData.Instance.Settings.SynergySubledgerCode;

            var retVal = false;

            var response = await POSDataAccess.GetSynergySyncMessage(ClubID, batchid);

            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                IsBusy = false;
                return IsBusy;
            }

            if (response.StatusCode == HttpStatusCode.OK)
            {
                var responseBody = JsonConvert.DeserializeObject<SyncResponseBody>(response.Content);
                if (responseBody != null && responseBody.Record != null && responseBody.Record.SyncResponse.Status.ToLower() == "completed")
                {
                    LoadQBVendorsList();
                    retVal = true;
                }
            }
            else
            {
                HandleUnprocessableResponseErrorMessage(true);
                IsBusy = false;
            }
            return retVal;
        }



        #region Events
        private void OnViewLoaded()
        {
            EnableSynergySync();
            LoadQBVendorsList();
        }
        #endregion
        #region Methods
        /// <summary>
        /// Sync is enabled only when EnableSynergyAccounting parses as true and both the company
        /// name and the subledger code are non-empty. For example, "True" with a name set and an
        /// empty subledger gives false. The flag must be "true" or "false" in any case, because
        /// Convert.ToBoolean throws FormatException on any other text.
        /// </summary>
        private void EnableSynergySync()
        {
            bool b = false;
            bool s = false;
            bool p = false;

            if (!string.IsNullOrEmpty(ApplicationData.Instance.Settings.EnableSynergyAccounting))
            {
                p = Convert.ToBoolean(ApplicationData.Instance.Settings.EnableSynergyAccounting.ToString());
            }

            if (!string.IsNullOrEmpty(ApplicationData.Instance.Settings.SynergyCompanyName))
            {
                b = (!string.IsNullOrEmpty(ApplicationData.Instance.Settings.SynergyCompanyName));
            }
            if (!string.IsNullOrEmpty(ApplicationData.Instance.Settings.SynergySubledgerCode))
            {
                s = (!string.IsNullOrEmpty(ApplicationData.Instance.Settings.SynergySubledgerCode));
            }

            ActivateSynergySync = (p && b && s) ? true : false;

        }
        /// <summary>
        /// IsBusy is set here as well as by the callers, because the view-load and after-edit paths
        /// call this directly. Each branch of the callback clears it again.
        /// </summary>
        private void LoadQBVendorsList()
        {
            IsBusy = true;

            // The try covers only starting the request. Exceptions thrown inside the callback
            // after this method returns are not caught here.
            try
            {
                POSDataAccess.GetQuickBooksVendor(ApplicationData.Instance.SelectedCourse.Club.ClubId, async (x) =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }

                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        // The list is parsed and assigned on the UI dispatcher, because a new
                        // ObservableCollection is bound to the view.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var response = JsonConvert.DeserializeObject<QuickBooksVendorResponseBody>(x.Content);

                            if (response != null && response.Record != null)
                            {
                                // Replacing the whole collection, rather than clearing it and
                                // adding items, raises one change notification for the view. If
                                // Record is null, the previous list stays on screen.
                                QuickBooksVendor = new ObservableCollection<QuickBooks>(response.Record.QuickBooksVendors);
                            }
                            IsBusy = false;

                        }));
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                        IsBusy = false;
                    }
                });
            }
            catch (Exception ex)
            {
                HandleResponseMessage(ex.Message);
            }
        }

        /// <summary>
        /// The row passed by the command goes into the popup. The popup's DataContext is assumed to
        /// be an EditQuickBooksVendorPopupViewModel so the after-edit event can be handled.
        /// </summary>
        private void OnEditVendor(object obj)
        {
            objEditQuickBooksVendorPopup = new EditQuickBooksVendorPopup(this.eventAggregator, obj);
            objEditQuickBooksVendorPopup.Owner = Application.Current.MainWindow;

            EditQuickBooksVendorPopupViewModel vm = objEditQuickBooksVendorPopup.DataContext as EditQuickBooksVendorPopupViewModel;
            // Subscribing before ShowDialog matters, because ShowDialog blocks until the popup
            // closes and the event must be wired while it is still open.
            vm.AfterEditQuickBooksVendor += Vm_AfterEditQuickBooksVendor;

            objEditQuickBooksVendorPopup.ShowDialog();
        }

        /// <summary>
        /// The event may be raised off the UI thread, so closing the popup and reloading the list
        /// are passed to the dispatcher.
        /// </summary>
        private void Vm_AfterEditQuickBooksVendor(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                objEditQuickBooksVendorPopup.Close();
                LoadQBVendorsList();
            }));
        }


        #endregion
    }


}
