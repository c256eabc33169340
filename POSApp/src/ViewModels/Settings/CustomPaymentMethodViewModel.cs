/*
 * Manages an editable list of the selected club's custom payment types, each optionally linked to
 * a debit chart-of-accounts entry. The constructor requests the accounts; OnLoad fetches the
 * payment types, caches them all in ApplicationData.Instance.CustomPaymentTypes, shows the
 * non-deleted ones, matches each to an account and then requests the accounts again. Rows switch
 * between read-only and edit mode: Edit takes a backup, Cancel restores or discards, and Save and
 * Remove call the server and reload the list on success. Server responses are JSON with a Status
 * and Message, and failures are shown as short alerts.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Application = System.Windows.Application;
using MessageBox = System.Windows.Forms.MessageBox;
using POSApp.DialogWindows;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared gives each import its own instance with its own lists and busy flag.
    /// </summary>
    [Export(typeof(CustomPaymentMethodViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CustomPaymentMethodViewModel : ViewModelBase, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        public CustomPaymentMethodViewModel()
        {
            // The accounts arrive asynchronously, so ChartOfAccountsList can still be null when
            // OnLoad or Save match accounts; those paths treat null as no match.
            LoadChartOfAccounts();
            #region Commands
            OnLoadCommand = new DelegateCommand(OnLoad);
            AddCommand = new DelegateCommand(Add);
            SaveCommand = new DelegateCommand<CustomPaymentTypes>(Save);
            EditCommand = new DelegateCommand<CustomPaymentTypes>(Edit);
            CancelCommand = new DelegateCommand<CustomPaymentTypes>(Cancel);
            RemoveCommand = new DelegateCommand<CustomPaymentTypes>(Remove);
            SpecificEntityJournalEntryCommand = new DelegateCommand<CustomPaymentTypes>(OnSpecificEntityJournalEntry);

            #endregion
        }

        #region Properties

        /// <summary>
        /// After OnLoad this holds only types whose IsDeleted is false; Add and Cancel change it
        /// locally without any server call.
        /// </summary>
        ObservableCollection<CustomPaymentTypes> customPaymentTypeList;
        public ObservableCollection<CustomPaymentTypes> CustomPaymentTypeList
        {
            get
            {
                return customPaymentTypeList;
            }
            set
            {
                customPaymentTypeList = value;
                RaisePropertyChanged("CustomPaymentTypeList");
            }
        }

        /// <summary>
        /// Stays null until the first successful accounts response; a reply without accounts gives
        /// an empty list instead.
        /// </summary>
        ObservableCollection<CustomPaymentTypeChartOfAccounts> chartOfAccountsList;
        public ObservableCollection<CustomPaymentTypeChartOfAccounts> ChartOfAccountsList
        {
            get
            {
                return chartOfAccountsList;
            }
            set
            {
                chartOfAccountsList = value;
                RaisePropertyChanged("ChartOfAccountsList");
            }
        }
        #endregion


        /// <summary>
        /// Set true before a server call and cleared as the call's callback starts, whatever the
        /// outcome.
        /// </summary>
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue<bool>(value); }
        }
        #region Commands
        public ICommand AddCommand { get; set; }
        public ICommand OnLoadCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand RemoveCommand { get; set; }

        public ICommand SpecificEntityJournalEntryCommand { get; set; }
        #endregion
        #region Methods

        /// <summary>
        /// Requests the accounts for the selected club and replaces the whole list when the reply
        /// arrives.
        /// </summary>
        void LoadChartOfAccounts()
        {
            try
            {
                POSDataAccess.GetChartOfAccounts(ApplicationData.Instance.SelectedCourse.Club.ClubId, async (x) =>
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // A null body is turned into an empty string, and a null result ends the
                        // update with the previous list kept.
                        var result = JsonConvert.DeserializeObject<CustomPaymentTypeChartOfAccountsBody>(x.Content ?? string.Empty);
                        if (result == null)
                            return;
                        // Status 1 marks success here; any other status shows its Message for 2000
                        // ms.
                        if (result.Status == 1)
                        {
                            if (result.Record.ChartOfAccounts != null)
                            {
                                ChartOfAccountsList = new ObservableCollection<CustomPaymentTypeChartOfAccounts>(result.Record.ChartOfAccounts);
                            }
                            else
                            {
                                ChartOfAccountsList = new ObservableCollection<CustomPaymentTypeChartOfAccounts>();
                            }
                        }
                        else
                        {
                            AlertManager.ShowAlert(result.Message, null, 2000);
                        }
                    }));
                });
            }
            catch (Exception ex)
            {
                // Catches only exceptions raised while the request is started; the callback runs
                // later, outside this try.
                AlertManager.ShowAlert(ex.Message, null, 2000);
            }
        }
        void Add()
        {
            var customPaymentType = new CustomPaymentTypes()
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                IsDeleted = false,
                IsReadOnlyModeRow = false
            };
            // Inserted at the top so the new editable row is visible first; the list is created
            // here when OnLoad has not filled it yet.
            if (CustomPaymentTypeList == null) CustomPaymentTypeList = new ObservableCollection<CustomPaymentTypes>();
            // Inserted at index 0 so the new editable row is shown at the top of the list.
            CustomPaymentTypeList.Insert(0, customPaymentType);
        }

        void Cancel(CustomPaymentTypes item)
        {
            // An Id above zero marks a saved row, which is restored from the backup taken in Edit
            // and made read-only; an unsaved row is removed from the list.
            if (item.Id > 0)
            {
                item.Reset();
                item.IsReadOnlyModeRow = true;
            }
            else
            {
                CustomPaymentTypeList.Remove(item);
            }
        }
        void Remove(CustomPaymentTypes item)
        {
            var s = MessageBox.Show("Are you sure, you want to remove the Custom PaymentType? ", "Delete Confirmation", MessageBoxButtons.YesNo);

            // Any answer except Yes leaves the row and the server untouched.
            if (s == DialogResult.Yes)
            {
                IsBusy = true;
                POSDataAccess.DeleteCustomPaymentType(item.Id, item.ClubId, (xx) =>
                {
                    this.IsBusy = false;

                    // A non-OK HTTP status ends the call with no alert; Status 0 in the body shows
                    // the server's message.
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var res = JsonConvert.DeserializeObject<Data.DataModels.ObjectResponseBody>(xx.Content);
                        if (res.Status == 0)
                        {
                            AlertManager.ShowAlert(res.Message, null, 2000);
                        }
                        else
                        {

                            // The row is removed on the UI dispatcher at once; the following
                            // OnLoad then replaces the whole list from the server.
                            RunOnMainThread(() =>
                            {
                                CustomPaymentTypeList.Remove(item);
                            });

                            OnLoad();
                            AlertManager.ShowAlert(res.Message, null, 2000);
                        }

                    }

                });
            }
        }
        /// <summary>
        /// Reloads the types for the selected club, replacing both the shared cache and the
        /// displayed list.
        /// </summary>
        public void OnLoad()
        {
            IsBusy = true;
            POSDataAccess.GetCustomPaymentTypes(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var res = JsonConvert.DeserializeObject<CustomPaymentTypeResponse>(xx.Content);
                    if (res.Status == 0)
                    {
                        AlertManager.ShowAlert(res.Message, null, 2000);
                    }
                    else
                    {
                        if (res.Record.customPaymentTypes != null)
                        {
                            // A filled cache is cleared before it is replaced; the next line
                            // overwrites it in every case.
                            if (ApplicationData.Instance.CustomPaymentTypes != null && ApplicationData.Instance.CustomPaymentTypes.Count > 0)
                            {
                                ApplicationData.Instance.CustomPaymentTypes = null;
                            }

                            ApplicationData.Instance.CustomPaymentTypes = res.Record.customPaymentTypes.ToList();

                            // Deleted types stay in the app-wide cache but are hidden from the
                            // editable rows.
                            var tempCustomPaymentTypeList = res.Record.customPaymentTypes.Where(x => !x.IsDeleted).ToList();
                            CustomPaymentTypeList = new ObservableCollection<CustomPaymentTypes>(tempCustomPaymentTypeList);

                            foreach (var temp in CustomPaymentTypeList)
                            {
                                // If the accounts have not arrived yet, or no account has the
                                // matching Id, the method is left with no selected account.
                                temp.SelectedChartOfAccount = ChartOfAccountsList == null ? null : ChartOfAccountsList.Where(x => x.Id == temp.DebitChartOfAccountId).FirstOrDefault();

                            }
                            // Accounts are requested again after each load; the matching above
                            // used whatever account list was present at that moment.
                            LoadChartOfAccounts();


                        }
                    }
                }
            });
        }

        public void Save(CustomPaymentTypes customPaymentTypes)
        {
            // Only a null Name is rejected. The duplicate check is an exact, case-sensitive match
            // against other rows: a new row named "Cash" clashes with a saved "Cash" whose Id is
            // 5, but editing row 5 and keeping "Cash" passes because the Id is the same.
            if (customPaymentTypes.Name == null)
            {
                AlertManager.ShowAlert("Custom PaymentType cannot be empty", null, 2000);
            }

            else if (CustomPaymentTypeList.FirstOrDefault(x => x.Name != null && x.Name == customPaymentTypes.Name && x.Id != customPaymentTypes.Id) != null)
            {
                AlertManager.ShowAlert("Custom PaymentType already exists", null, 2000);
            }
            else
            {
                // The chosen account is copied into DebitChartOfAccountId; with no choice, null is
                // sent and the row has no account link.
                if (customPaymentTypes.SelectedChartOfAccount != null)
                {
                    customPaymentTypes.DebitChartOfAccountId = customPaymentTypes.SelectedChartOfAccount.Id;
                }
                else
                {
                    customPaymentTypes.DebitChartOfAccountId = null;
                }
                POSDataAccess.AddUpdateCustomPaymentType(customPaymentTypes, (xx) =>
                {
                    this.IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var res = JsonConvert.DeserializeObject<CustomPaymentTypeResponse>(xx.Content);

                        if (res.Status == 0)
                        {
                            AlertManager.ShowAlert(res.Message, null, 2000);
                        }
                        else
                        {

                            // The account is matched again from the saved Id and the row is made
                            // read-only before OnLoad replaces the list.
                            customPaymentTypes.SelectedChartOfAccount = ChartOfAccountsList == null ? null : ChartOfAccountsList.Where(x => x.Id == customPaymentTypes.DebitChartOfAccountId).FirstOrDefault();
                            customPaymentTypes.IsReadOnlyModeRow = true;
                            OnLoad();
                            AlertManager.ShowAlert(res.Message, null, 2000);
                        }

                    }
                });
            }
        }
        void Edit(CustomPaymentTypes item)
        {
            // The backup lets Cancel return a saved row to its values from before editing.
            item.Backup();
            item.IsReadOnlyModeRow = false;
        }

        private void RunOnMainThread(Action action)
        {
            // BeginInvoke queues the action on the UI thread and returns without waiting for it.
            Application.Current.Dispatcher.BeginInvoke(action);
        }
        #endregion

        #region Properties Accessor START 
        public void OnImportsSatisfied()
        {
        }

        /// <summary>
        /// Kept in a field so ViewModel_AfterAddVendor can close the same popup that raised the
        /// event.
        /// </summary>
        public SpecificEntityJournalEntryPopup objSpecificEntityJournalEntryPopup;
        public SpecificEntityJournalEntryViewModel objSpecificEntityJournalEntryViewModel;

        public void OnSpecificEntityJournalEntry(CustomPaymentTypes obj)
        {
            // The handler is attached before ShowDialog, which blocks until the popup closes, so
            // an entry added in the popup is not missed.
            objSpecificEntityJournalEntryPopup = new SpecificEntityJournalEntryPopup(obj);
            objSpecificEntityJournalEntryPopup.Owner = Application.Current.MainWindow;
            objSpecificEntityJournalEntryPopup.viewModel.AfterAddJournalEntry += ViewModel_AfterAddVendor;
            objSpecificEntityJournalEntryPopup.ShowDialog();
        }

        private void ViewModel_AfterAddVendor(object sender, EventArgs e)
        {
            // Runs on the dispatcher, closes the popup, then reloads the payment types and the
            // accounts.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                objSpecificEntityJournalEntryPopup.Close();
                OnLoad();
                LoadChartOfAccounts();
            }));
        }
        #endregion
    }
}
