/*
 * Lets the user view, add, change and delete the Oracle segment values (Dept, Div, Func, Fund,
 * Future, Natura, Project) attached to each chart-of-accounts row of the currently selected club.
 * Loading the view fetches all accounts with their extensions and replaces Accounts. The row
 * commands all act on the row's ChartOfAccounts item. Edit creates an extension if the row has
 * none, backs it up and unlocks the row. Save sends an update when the extension already has an Id
 * and an add otherwise. Cancel restores the backup or drops the new row, and Remove deletes the
 * extension on the server. Each request callback branches on the HTTP status: 401 logs out, 200
 * parses the JSON body, and anything else shows a generic error.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported to MEF under its own type, so the RegionManager and ServiceLocator properties
    /// marked Import are filled in when the container composes it.
    /// </summary>
    [Export(typeof(ChartOfAccountsOracleExtensionViewModel))]
    public class ChartOfAccountsOracleExtensionViewModel : ViewModelBase
    {
        #region Declaration
        private bool isBusy;
        private ObservableCollection<ChartOfAccounts> accounts;
        private bool isSaveEnable = false;
        /// <summary>
        /// Set by OnRemoveOracleExtension to the id of the extension it deletes; this is the
        /// extension id, not the account id.
        /// </summary>
        private long? id = null;
        private string chartOfAccountName = null;
        #endregion

        #region Properties 
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }

        public ObservableCollection<ChartOfAccounts> Accounts
        {
            get
            {
                return accounts;
            }
            set
            {
                accounts = value;
                this.RaisePropertyChanged("Accounts");

            }
        }

        public bool IsSaveEnable
        {
            get
            {
                return isSaveEnable;
            }
            set
            {
                isSaveEnable = value;
                this.RaisePropertyChanged("IsSaveEnable");
            }
        }
        /// <summary>
        /// Kept in the base class property store by name rather than in a field; the edit mode that
        /// the row commands switch lives on each ChartOfAccounts item instead.
        /// </summary>
        public bool IsReadOnlyModeRow
        {
            get
            {
                return this.GetPropertyValue<bool>("IsReadOnlyModeRow");
            }
            set
            {
                this.SetPropertyValue<bool>(value, "IsReadOnlyModeRow");
            }
        }
        public long? Id
        {
            get { return id; }
            set
            {
                id = value;
                this.RaisePropertyChanged("Id");
            }
        }
        public string ChartOfAccountName
        {
            get
            {
                return chartOfAccountName;
            }
            set
            {
                chartOfAccountName = value;
                this.RaisePropertyChanged("ChartOfAccountName");
            }
        }
        #endregion

        #region Command
        /// <summary>
        /// Gets the ViewLoadedCommand (Command wrapper for binding on EventToCommand TwoWayBinding) for the view. 
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand EditCommand { get; set; }
        /// <summary>
        /// Bound with the clicked row's ChartOfAccounts as its parameter, like Edit, Save and
        /// Cancel.
        /// </summary>
        public ICommand RemoveCommnad { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        #endregion

        #region Interface

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        #endregion

        #region Constructor

        public ChartOfAccountsOracleExtensionViewModel()
        {
            IsSaveEnable = true;
            this.ViewLoadedCommand = new DelegateCommand(this.OnViewLoaded);
            this.EditCommand = new DelegateCommand<ChartOfAccounts>(this.OnEditChartOfAccount);
            this.RemoveCommnad = new DelegateCommand<ChartOfAccounts>(this.OnRemoveOracleExtension);
            this.SaveCommand = new DelegateCommand<ChartOfAccounts>(this.OnSaveOracleExtension);
            this.CancelCommand = new DelegateCommand<ChartOfAccounts>(this.OnCancelEdit);
        }
        #endregion

        #region Event Methods
        /// <summary>
        /// On View Loaded
        /// </summary>
        private void OnViewLoaded()
        {
            // This is also called after every successful add, update and delete, so the grid
            // always shows the server's copy of the list after a change.
            this.LoadAccountNameList();
        }

        /// <summary>
        /// Load the chart of accounts with their Oracle extensions
        /// </summary>
        private void LoadAccountNameList()
        {

            try
            {
                // The club id comes from the currently selected course; the lambda receives the
                // HTTP response and picks its branch from StatusCode.
                POSApp.Data.Repository.POSDataAccess.GetAccountsOfOracleExtension(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        this.IsBusy = false;
                    }
                    else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // Only the OK branch hops to the WPF dispatcher, so the bound Accounts
                        // collection is replaced and notified on the UI thread whatever thread
                        // runs the callback.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var accountResponse = JsonConvert.DeserializeObject<ChartofAccountsResponseBody>(xx.Content);
                            // If the body or its Record is null, Accounts keeps its previous
                            // contents, but IsBusy is still cleared below.
                            if (accountResponse != null)
                            {
                                if (accountResponse.Record != null)
                                {
                                    // The whole collection is replaced, so any row still being
                                    // edited is discarded and comes back as the server sent it.
                                    Accounts = new ObservableCollection<ChartOfAccounts>(accountResponse.Record.ChartOfAccounts);
                                }
                            }
                            this.IsBusy = false;
                        }), new object[0]);
                    }
                    else
                    {
                        this.HandleUnprocessableResponseErrorMessage(true);
                        this.IsBusy = false;
                    }
                }));
            }
            catch (Exception ex)
            {
                // Only exceptions raised while starting the request are reported here, as a
                // message built from the exception text.
                this.HandleResponseMessage(ex.Message);
            }
        }
        /// <summary>
        /// Creates a new extension on the server for a row. OnSaveOracleExtension calls it when the
        /// row's extension Id is not greater than zero, for example 0 for an extension just made in
        /// OnEditChartOfAccount.
        /// </summary>
        private void OnAddOracelExtension(ChartOfAccounts item)
        {
            this.IsBusy = true;
            var ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // ChartOfAccountId is the account row's own Id; every other field is copied from its
            // extension. The extension must be non-null, which OnEditChartOfAccount guarantees for
            // edited rows.
            var data = new
            {
                Id=item.ChartOfAccountsOracleExtension.Id, 
                ClubId=item.ChartOfAccountsOracleExtension.ClubId, 
                ChartOfAccountId=item.Id,
                Dept=item.ChartOfAccountsOracleExtension.Dept,
                Div=item.ChartOfAccountsOracleExtension.Div,
                Func=item.ChartOfAccountsOracleExtension.Func,
                Fund=item.ChartOfAccountsOracleExtension.Fund,
                Future=item.ChartOfAccountsOracleExtension.Future,
                Natura=item.ChartOfAccountsOracleExtension.Natura,
                Project=item.ChartOfAccountsOracleExtension.Project,
            };
            try
            {
                POSApp.Data.Repository.POSDataAccess.AddOracleExtension(data, (xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        this.IsBusy = false;
                    }
                    else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var updateOracleExtension = JsonConvert.DeserializeObject<OracleExtensionResponseBody>(xx.Content);
                            // On failure IsBusy is cleared and the row stays in edit mode, so the
                            // user can correct the values and save again.
                            if (updateOracleExtension.Status)
                            {
                                POSApp.Common.AlertManager.ShowAlert(updateOracleExtension.Message, null, 2000);
                                // Reloading on success brings back the server-assigned extension
                                // Id, so a later save of the same row goes down the update path
                                // instead of adding again.
                                OnViewLoaded();
                                this.IsBusy = false;
                            }
                            else
                            {
                                POSApp.Common.AlertManager.ShowAlert(updateOracleExtension.Message, null, 2000);
                                this.IsBusy = false;
                                return;
                            }
                        }), new object[0]);
                    }
                    else
                    {
                        this.HandleUnprocessableResponseErrorMessage(true);
                        this.IsBusy = false;
                    }
                }));
            }
            catch (Exception ex)
            {
                this.HandleResponseMessage(ex.Message);
            }
        }
        /// <summary>
        /// Prepares a row for editing. A missing extension is created and stamped with the current
        /// club id, then the values are snapshotted so Cancel can put them back.
        /// </summary>
        private void OnEditChartOfAccount(ChartOfAccounts item)
        {
            if (item.ChartOfAccountsOracleExtension == null)
            {
                item.ChartOfAccountsOracleExtension = new ChartOfAccountsOracleExtension();
                item.ChartOfAccountsOracleExtension.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            }
            // The backup is taken after a missing extension is created, so cancelling an edit of a
            // new extension restores that empty object, not null.
            item.BackupOracleExtension();
            if (item.IsReadOnlyModeRow)
            {
                item.IsReadOnlyModeRow = false;

            }
            IsSaveEnable = true;
        }
        /// <summary>
        /// Only an extension that already exists on the server (Id greater than 0) is deleted. For
        /// a null extension or an Id of 0 or null nothing happens.
        /// </summary>
        private void OnRemoveOracleExtension(ChartOfAccounts item)
        {
            if (item.ChartOfAccountsOracleExtension != null && item.ChartOfAccountsOracleExtension.Id > 0)
            {
                this.Id = item.ChartOfAccountsOracleExtension!=null? item.ChartOfAccountsOracleExtension.Id:0;
                try
                {
                    POSApp.Data.Repository.POSDataAccess.DeleteOracleExtension(this.Id, (xx =>
                    {
                        if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            this.LogoutonUnAuthorizedAccess();
                            this.IsBusy = false;
                        }
                        else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var account= JsonConvert.DeserializeObject<ChartofAccountsResponseBody>(xx.Content);
                                // Only a reply with Status true shows the server message and
                                // reloads the list.
                                if (account.Status)
                                {
                                POSApp.Common.AlertManager.ShowAlert(account.Message, null, 2000);
                                    OnViewLoaded();
                                    this.IsBusy = false;
                                }
                            }), new object[0]);
                        }
                    }));
                }
                catch (Exception ex)
                {
                    this.HandleResponseMessage(ex.Message);
                }
            }
        }
        /// <summary>
        /// Chooses update or add by the extension's Id. For example, Id 15 sends
        /// UpdateOracleExtension with that Id, while Id 0 goes to OnAddOracelExtension.
        /// </summary>
        private void OnSaveOracleExtension(ChartOfAccounts item)
        {
            if (item.ChartOfAccountsOracleExtension.Id>0)
            {
                var data = new
                {
                    Id = item.ChartOfAccountsOracleExtension.Id,
                    ClubId = item.ChartOfAccountsOracleExtension.ClubId,
                    ChartOfAccountId = item.Id,
                    Dept = item.ChartOfAccountsOracleExtension.Dept,
                    Div = item.ChartOfAccountsOracleExtension.Div,
                    Func = item.ChartOfAccountsOracleExtension.Func,
                    Fund = item.ChartOfAccountsOracleExtension.Fund,
                    Future = item.ChartOfAccountsOracleExtension.Future,
                    Natura = item.ChartOfAccountsOracleExtension.Natura,
                    Project = item.ChartOfAccountsOracleExtension.Project,
                };
                POSApp.Data.Repository.POSDataAccess.UpdateOracleExtension(data, (xx =>
                {
                    // IsBusy is cleared first, so every status branch below ends with it false.
                    this.IsBusy = false;
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var updateOracleExtension = JsonConvert.DeserializeObject<OracleExtensionResponseBody>(xx.Content);
                        if (updateOracleExtension.Status)
                        {
                            // The row is locked before the reload, and the reload then replaces
                            // the whole Accounts collection with fresh data.
                            item.IsReadOnlyModeRow = true;
                            this.OnViewLoaded();
                        }
                        // Success and failure both end by showing the server's Message; the return
                        // only keeps a failed save from showing it twice.
                        if (!updateOracleExtension.Status)
                        {
                            POSApp.Common.AlertManager.ShowAlert(updateOracleExtension.Message, null, 2000);
                            return;
                        }
                        POSApp.Common.AlertManager.ShowAlert(updateOracleExtension.Message, null, 2000);
                    }
                    else if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        this.HandleUnprocessableResponseErrorMessage(true);
                    }
                }));
            }
            else
            {
                this.OnAddOracelExtension(item);
            }
        }
        /// <summary>
        /// Rows whose account Id is above 0 get their backed-up extension restored and are locked
        /// again. Any other row is taken out of Accounts.
        /// </summary>
        private void OnCancelEdit(ChartOfAccounts item)
        {
            if(item.Id>0)
            {
                item.ResetOracleExtension();
                item.IsReadOnlyModeRow = true;
            }
            else
            {
            Accounts.Remove(item);
            }
        }

        #endregion
    }
}
