/*
 * Keeps the mapping between the selected club's chart of accounts and unit codes in step with the
 * server. The list is fetched when the view loads. Edit unlocks a row and takes a backup of its
 * mapping. Save sends the mapping to update or add, depending on its Id, and Remove deletes it by
 * Id. After a successful add, update or delete, OnViewLoaded reloads the list, replacing the whole
 * collection. Every server callback logs the user out on a 401 reply, and IsBusy drives the busy
 * indicator throughout.
 */
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using POSApp.Data;
using POSApp.Data.DataModels.Settings;
using RestSharp;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using System.Net;
using Newtonsoft.Json;
using POSApp.Properties;
using POSApp.Common;
using POSApp.Data.Repository;
using Telerik.Windows.Controls;
using POSApp.ViewModels;
using System.Runtime.CompilerServices;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Lists the chart of accounts for the club and lets each row be edited inline to map it to a
    /// unit code; a row is created when it has no mapping id yet and updated when it has one.
    /// </summary>
    [Export(typeof(ChartOfAccountsGreatPlainsExtensionViewModel))]
    public class ChartOfAccountsGreatPlainsExtensionViewModel : ViewModelBase
    {

        #region Variable Declaration

        private bool isBusy;
        private ObservableCollection<ChartOfAccounts> accounts;
        private bool isSaveEnable;
        /// <summary>
        /// Holds the mapping id last sent for deletion; OnRemoveGreatPlainsExtension sets it just
        /// before passing it to the delete request.
        /// </summary>
        private long? id;
        private string chartOfAccountName;
        


        /// <summary>
        /// MEF fills these imports after the constructor has run, so they are still null inside the
        /// constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        #endregion


        #region View Model Property
        /// <summary>
        /// Raising the change notification lets a bound busy indicator follow each request as it
        /// starts and ends.
        /// </summary>
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public ObservableCollection<ChartOfAccounts> Accounts
        {
            get => accounts;
            set
            {
                accounts = value;
                RaisePropertyChanged("Accounts");
            }
        }
        /// <summary>
        /// Set true in the constructor and again on every edit.
        /// </summary>
        public bool IsSaveEnable
        {
            get => isSaveEnable;
            set
            {
                isSaveEnable = value;
                RaisePropertyChanged("IsSaveEnable");
            }
        }
        /// <summary>
        /// Stored through the base class's property helpers instead of a backing field; the row
        /// commands change the flag on each ChartOfAccounts row, not this one.
        /// </summary>
        public bool IsReadOnlyModeRow
        {
            get => this.GetPropertyValue<bool>(nameof(IsReadOnlyModeRow));
            set => this.SetPropertyValue<bool>(value, nameof(IsReadOnlyModeRow));
        }

        /// <summary>
        /// Nullable because it stays null until a delete has been started.
        /// </summary>
        public long? Id
        {
            get => id;
            set
            {
                id = value;
                RaisePropertyChanged("Id");
            }
        }

        public string ChartOfAccountName
        {
            get => chartOfAccountName;
            set
            {
                chartOfAccountName = value;
                RaisePropertyChanged("ChartOfAccountName");
            }
        }

        #endregion

        #region Command Property

        /// <summary>
        /// Every command except ViewLoaded receives the ChartOfAccounts row that the view passes as
        /// the command parameter.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand RemoveCommnad { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        #endregion

        /// <summary>
        /// The generic DelegateCommand&lt;ChartOfAccounts&gt; casts the command parameter to the
        /// row type before calling the handler.
        /// </summary>
        public ChartOfAccountsGreatPlainsExtensionViewModel()
        {
            IsSaveEnable = true;
            this.ViewLoadedCommand = new DelegateCommand(this.OnViewLoaded);
            this.EditCommand = new DelegateCommand<ChartOfAccounts>(this.OnEditChartOfAccount);
            this.RemoveCommnad = new DelegateCommand<ChartOfAccounts>(this.OnRemoveGreatPlainsExtension);
            this.SaveCommand = new DelegateCommand<ChartOfAccounts>(this.OnSaveGreatPlainsExtension);
            this.CancelCommand = new DelegateCommand<ChartOfAccounts>(this.OnCancelEdit);
        }

        /// <summary>
        /// Also serves as the reload after every successful add, update and delete, so each change
        /// ends with a fresh collection.
        /// </summary>
        private void OnViewLoaded()
        {
            LoadAccountNameList();
        }

        /// <summary>
        /// Replaces the whole Accounts collection, so the edit state of every row is reset by a
        /// reload.
        /// </summary>
        private void LoadAccountNameList()
        {
            // The reply arrives in a callback, so this catch sees only errors thrown while the
            // request is being started.
            try
            {
                POSDataAccess.GetAccountsOfGreatPainsExtension(ApplicationData.Instance.SelectedCourse.Club.ClubId, async (x) =>
                {
                    // A 401 reply logs the user out and stops here, leaving the list as it was.
                    if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }

                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        // Accounts is bound to the view, so it is replaced on the dispatcher
                        // thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var response = JsonConvert.DeserializeObject<ChartofAccountsResponseBody>(x.Content);

                            // A null body or Record keeps the previous list on screen.
                            if (response != null && response.Record != null)
                            {
                                Accounts = new ObservableCollection<ChartOfAccounts>(response.Record.ChartOfAccounts);
                            }
                            IsBusy = false;

                        }));
                    }
                    else
                    {
                        // Every status other than 401 and OK shows the shared error message.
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
        /// Creates a new mapping; the Id value is sent as it is, which is 0 or less for a new row.
        /// </summary>
        private void OnAddGreatPlainsExtension(ChartOfAccounts item)
        {
            // Set before the request; both replies in the OK path and every non-OK reply clear it
            // again.
            IsBusy = true;
            var clubID = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // Serialized as the request body. For example, a new row whose mapping Id is 0 sends
            // Id 0, the current ClubId, the account's own Id as ChartOfAccountsId, and the unit
            // code as text.
            var obj = new
            {
                Id = Convert.ToInt32(item.ChartOfAccountsGreatPlainsExtension.Id),
                ClubId = Convert.ToInt64(item.ChartOfAccountsGreatPlainsExtension.ClubId),
                ChartOfAccountsId = item.Id,
                UnitCode = Convert.ToString(item.ChartOfAccountsGreatPlainsExtension.UnitCode)
            };
            try
            {
                POSDataAccess.AddGreatPainsExtension(obj, async (x) =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }

                    // Only an OK reply is deserialized; its Status field decides between success
                    // and failure.
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var response = JsonConvert.DeserializeObject<GreatPlainsExtensionResponseBody>(x.Content);
                            // On failure the message is shown and the busy flag is cleared.
                            if (response.Status)
                            {
                                AlertManager.ShowAlert(response.Message);
                                // The reload swaps in a new collection, so the row just saved
                                // appears read-only without being reset by hand.
                                this.OnViewLoaded();
                                IsBusy = false;
                            }
                            else
                            {
                                AlertManager.ShowAlert(response.Message);
                                IsBusy = false;
                            }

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
        /// A row without a mapping gets a new one for the current club, so the Save path can read
        /// its Id and ClubId; the backup taken next is what Cancel restores.
        /// </summary>
        private void OnEditChartOfAccount(ChartOfAccounts item)
        {
            // A row with no mapping yet gets a fresh one here, so the backup and the Save path
            // both have an object to work on.
            if (item.ChartOfAccountsGreatPlainsExtension == null)
            {
                item.ChartOfAccountsGreatPlainsExtension = new ChartOfAccountsGreatPlainsExtension();
                item.ChartOfAccountsGreatPlainsExtension.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            }
            // Taken after the null check, so even a freshly created mapping has a copy for Cancel
            // to restore.
            item.BackupGreatPlainsExtension();
            // Unlocking the row lets its unit code cell be edited inline.
            if (item.IsReadOnlyModeRow == true)
            {
                item.IsReadOnlyModeRow = false;
            }
            IsSaveEnable = true;
        }

        private void OnRemoveGreatPlainsExtension(ChartOfAccounts item)
        {
            // Only mappings that already exist on the server (Id greater than 0) can be deleted;
            // other rows are ignored.
            if (item.ChartOfAccountsGreatPlainsExtension != null && item.ChartOfAccountsGreatPlainsExtension.Id > 0)
            {
                // Stored in the Id property, which raises a change notification, and then passed
                // to the delete call.
                Id = Convert.ToInt64(item.ChartOfAccountsGreatPlainsExtension.Id);
                try
                {
                    POSDataAccess.DeleteGreatPlainsExtension(Id, async (x) =>
                    {
                        if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            IsBusy = false;
                            return;
                        }

                        if (x.StatusCode == HttpStatusCode.OK)
                        {
                            // The reply is read as ChartofAccountsResponseBody, the same type the
                            // list load uses, and only its Status and Message are used.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var response = JsonConvert.DeserializeObject<ChartofAccountsResponseBody>(x.Content);
                                // A reply with a false Status gives no alert, and the busy flag
                                // stays unchanged.
                                if (response.Status == true)
                                {
                                    AlertManager.ShowAlert(response.Message);
                                    this.OnViewLoaded();
                                    IsBusy = false;
                                }

                            }));
                        }

                    });
                }
                catch (Exception ex)
                {
                    HandleResponseMessage(ex.Message);
                }
            }

        }

        private void OnSaveGreatPlainsExtension(ChartOfAccounts item)
        {
            // Id greater than 0 means the row is already stored, so it is updated; otherwise it
            // goes to the add path.
            if (item.ChartOfAccountsGreatPlainsExtension.Id > 0)
            {
                // Same body shape as the add path. For example, a mapping with Id 7 sends Id 7, so
                // the server updates that record.
                var obj = new
                {
                    Id = Convert.ToInt32(item.ChartOfAccountsGreatPlainsExtension.Id),
                    ClubId = Convert.ToInt64(item.ChartOfAccountsGreatPlainsExtension.ClubId),
                    ChartOfAccountsId = item.Id,
                    UnitCode = Convert.ToString(item.ChartOfAccountsGreatPlainsExtension.UnitCode)
                };

                // This callback does its work without a dispatcher hop, unlike the add and delete
                // callbacks.
                POSDataAccess.UpdateGreatPainsExtension(obj, async (x) =>
                {
                    // Cleared at once for every reply; a 401 reply logs out.
                    IsBusy = false;
                    if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                            var response = JsonConvert.DeserializeObject<GreatPlainsExtensionResponseBody>(x.Content);
                            if (response.Status)
                            {
                                // The row is made read-only before the reload, but the reload
                                // replaces the collection anyway.
                                item.IsReadOnlyModeRow = true;

                                this.OnViewLoaded();
                            }

                            // The server's message is shown whatever the Status, so the user sees
                            // a reply in both outcomes.
                            if (!response.Status)
                            {
                                AlertManager.ShowAlert(response.Message);
                            }
                            else
                            {
                            AlertManager.ShowAlert(response.Message);


                            }
                    }
                    else
                    {
                        // Any status other than 401 and OK shows the shared error message.
                        HandleUnprocessableResponseErrorMessage(true);
                    }


                });

            }
            else
            {
                // The add path sets and clears IsBusy on its own.
                this.OnAddGreatPlainsExtension(item);
            }
        }

        /// <summary>
        /// An existing row is rolled back to its backup and made read-only again; a row with no Id
        /// is taken out of the list.
        /// </summary>
        private void OnCancelEdit(ChartOfAccounts item)
        {

            // Tests the account's own Id rather than the mapping Id, so this branch depends on
            // whether the row came from the server list.
            if (item.Id > 0)
            {
                // Restores the copy taken by BackupGreatPlainsExtension when the edit began.
                item.ResetGreatPlainsExtension();
                item.IsReadOnlyModeRow = true;
            }
            else
            {
                // Removing the row from the ObservableCollection takes it out of the bound grid at
                // once.
                Accounts.Remove(item);
            }
        }

       
        
    }
}
