/*
 * Backs a settings screen for a club's voucher types. It fetches the selected club's voucher types
 * and chart of accounts through POSDataAccess callbacks, and exposes them with fixed dropdown
 * choices as bindable collections. Rows switch between edit and read-only mode through
 * IsReadOnlyModeRow, and Add and Edit first revert other rows being edited. Save and the popups'
 * AfterUpdate event reload everything through OnLoad, while Remove drops the row locally. Both
 * paths write the list into ApplicationData.Instance.ClubVoucherTypes, which OnLoad also reads to
 * carry ActiveForRole flags across reloads.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using POSApp.Common;
using POSApp.DialogWindows.Settings;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared makes MEF create a new instance for each import, so each screen gets its own list
    /// and selection state.
    /// </summary>
    [Export(typeof(ClubVoucherTypeSettingsViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ClubVoucherTypeSettingsViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Grid rows: OnLoad replaces the whole collection with the server's, while Add, Cancel and
        /// Remove change it in place. Add, Edit and Save enumerate it, so OnLoad must have filled
        /// it before they run.
        /// </summary>
        public ObservableCollection<ClubVoucherType> clubVoucherTypesList { get => GetPropertyValue<ObservableCollection<ClubVoucherType>>(); set => SetPropertyValue(value); }

        /// <summary>
        /// Options for the account dropdowns, rebuilt by each LoadChartOfAccounts callback with a
        /// "-- Select --" placeholder (null Id) as the first entry.
        /// </summary>
        private ObservableCollection<ClubVoucherTypeChartOfAccounts> chartOfAccountsList;
        public ObservableCollection<ClubVoucherTypeChartOfAccounts> ChartOfAccountsList
        {
            get => chartOfAccountsList;
            set
            {
                chartOfAccountsList = value;
                RaisePropertyChanged("ChartOfAccountsList");
            }
        }

        private ObservableCollection<string> listVoucherTypes;
        public ObservableCollection<string> ListVoucherTypes
        {
            get { return listVoucherTypes; }
            set
            {
                listVoucherTypes = value;
                RaisePropertyChanged("ListVoucherTypes");
            }
        }

        /// <summary>
        /// True/false choices for the online-availability dropdown, true listed first.
        /// </summary>
        private ObservableCollection<bool> availableOnlineCheck;
        public ObservableCollection<bool> AvailableOnlineCheck
        {
            get { return availableOnlineCheck; }
            set
            {
                availableOnlineCheck = value;
                RaisePropertyChanged("AvailableOnlineCheck");
            }
        }

        private ObservableCollection<bool> availableForPOSSaleCheck;
        public ObservableCollection<bool> AvailableForPOSSaleCheck
        {
            get { return availableForPOSSaleCheck; }
            set
            {
                availableForPOSSaleCheck = value;
                RaisePropertyChanged("AvailableForPOSSaleCheck");
            }
        }

        private ObservableCollection<bool> availableForPOSSaleForSpecificRolesCheck;
        public ObservableCollection<bool> AvailableForPOSSaleForSpecificRolesCheck
        {
            get { return availableForPOSSaleForSpecificRolesCheck; }
            set
            {
                availableForPOSSaleForSpecificRolesCheck = value;
                RaisePropertyChanged("AvailableForPOSSaleForSpecificRolesCheck");
            }
        }

        private string selectedVoucherTypeModifier;
        public string SelectedVoucherTypeModifier
        {
            get { return selectedVoucherTypeModifier; }
            set
            {
                selectedVoucherTypeModifier = value;
                RaisePropertyChanged("SelectedVoucherTypeModifier");
            }
        }
        /// <summary>
        /// Starts collapsed; OnLoad shows it only when the selected club is the management
        /// company's HQ club.
        /// </summary>
        private Visibility mcoSubGroupVisibility = Visibility.Collapsed;
        public Visibility MCOSubGroupVisibility
        {
            get { return mcoSubGroupVisibility; }
            set
            {
                mcoSubGroupVisibility = value;
                RaisePropertyChanged("MCOSubGroupVisibility");
            }
        }
        /// <summary>
        /// Set true before server calls and cleared at the start of their callbacks.
        /// </summary>
        public bool IsBusy { get => GetPropertyValue<bool>();set => SetPropertyValue(value); }

        /// <summary>
        /// Five fixed voucher names, filled only after OnLoad gets a non-empty voucher type list.
        /// </summary>
        private List<VoucherList> voucherName;

        public List<VoucherList> VoucherName
        {
            get { return voucherName; }
            set
            {
                voucherName = value;
                RaisePropertyChanged("VoucherName");
            }
        }
        /// <summary>
        /// Screen-level account selection, reset to the placeholder every time the chart of
        /// accounts loads; JsonIgnore keeps it out of Newtonsoft serialization.
        /// </summary>
        [JsonIgnore]
        public ClubVoucherTypeChartOfAccounts SelectedChartOfAccount { get => GetPropertyValue<ClubVoucherTypeChartOfAccounts>(); set => SetPropertyValue(value); }

        public ICommand AddCommand { get; set; }
        public ICommand OnLoadCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand RemoveCommand { get; set; }
        public ICommand ExpirationStrategyCommand { get; set; }
        public ICommand MCOSubGroupCommand { get; set; }
        public ICommand ClubVoucherTypeDepartmentCommand { get; set; }
        /// <summary>
        /// The chart-of-accounts request starts here but finishes in a callback, so
        /// ChartOfAccountsList can still be null when OnLoad maps accounts. OnLoad allows for this
        /// with ?. and requests the accounts again at its end.
        /// </summary>
        public ClubVoucherTypeSettingsViewModel()
        {
            LoadChartOfAccounts();
            ListModifier();
            AvailableOnlineData();
            AvailableForPOSSaleCheckData();
            AvailableForPOSSaleForSpecificRolesCheckData();
            OnLoadCommand = new DelegateCommand(OnLoad);
            AddCommand = new DelegateCommand(Add);
            SaveCommand = new DelegateCommand<ClubVoucherType>(Save);
            EditCommand = new DelegateCommand<ClubVoucherType>(Edit);
            CancelCommand = new DelegateCommand<ClubVoucherType>(Cancel);
            RemoveCommand = new DelegateCommand<ClubVoucherType>(Remove);
            ExpirationStrategyCommand = new DelegateCommand<object>(ExpirationStrategy);
            ClubVoucherTypeDepartmentCommand = new DelegateCommand<object>(ClubVoucherTypeDepartment);
            MCOSubGroupCommand = new DelegateCommand<ClubVoucherType>(OnManagementCompanySubGroup); 
        }

        private void ListModifier()   // adding type here since we cannot get it from hq
        {
            ListVoucherTypes = new ObservableCollection<string>() { "Gift" };
        }

        // available for online
        private void AvailableOnlineData()
        {
            var availableOnline = new List<bool>();
            availableOnline.Add(true);
            availableOnline.Add(false);
            AvailableOnlineCheck = new ObservableCollection<bool>(availableOnline);
        }
        // available for pos sale dropdown
        private void AvailableForPOSSaleCheckData()
        {
            var availableForPOS = new List<bool>();
            availableForPOS.Add(true);
            availableForPOS.Add(false);
            AvailableForPOSSaleCheck = new ObservableCollection<bool>(availableForPOS);
        }

        private void AvailableForPOSSaleForSpecificRolesCheckData()
        {
            var availableForPOSSpecificRoles = new List<bool>();
            availableForPOSSpecificRoles.Add(true);
            availableForPOSSpecificRoles.Add(false);
            AvailableForPOSSaleForSpecificRolesCheck = new ObservableCollection<bool>(availableForPOSSpecificRoles);
        }

        /// <summary>
        /// A row with Id 0 is an unsaved new row; finding one stops Add, so only one new row is
        /// pending at a time. Rows seen before it that are in edit mode are reverted through
        /// Cancel.
        /// </summary>
        void Add()
        {
            foreach (var item in clubVoucherTypesList)
            {
                if (item.Id == 0)
                    return;

                if (!item.IsReadOnlyModeRow)
                    Cancel(item);
            }

            // The new row goes on top, bound to the selected club, editable, with POS sale on and
            // role-specific sale off.
            clubVoucherTypesList.Insert(0, new ClubVoucherType() { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, IsDeleted = false, IsReadOnlyModeRow = false, AvailableForPOSSale = true, AvailableForPOSSaleForSpecificRoles = false });
        }
        /// <summary>
        /// Saved rows (Id &gt; 0) get back the values captured by Backup in Edit and return to
        /// read-only mode. Unsaved rows have nothing to restore, so they are removed.
        /// </summary>
        void Cancel(ClubVoucherType item)
        {
            if (item.Id > 0)
            {
                item.Reset();
                item.IsReadOnlyModeRow = true;
            }
            else
                clubVoucherTypesList.Remove(item);
        }
        /// <summary>
        /// Only a Yes in the confirmation box sends the delete. In the callback, a non-OK HTTP
        /// status does nothing further, and Status 0 shows the server message and keeps the row.
        /// Otherwise the row is removed on the UI thread and the shared app data is pointed at this
        /// list.
        /// </summary>
        void Remove(ClubVoucherType item)
        {
            var result = System.Windows.Forms.MessageBox.Show("Are you sure, you want to remove the Club Voucher Type? ", "Delete Confirmation", System.Windows.Forms.MessageBoxButtons.YesNo);
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                IsBusy = true;
                POSDataAccess.DeleteClubVoucherType(item.Id, item.ClubId, xx => { IsBusy = false; if (xx.StatusCode == System.Net.HttpStatusCode.OK) { var data = JsonConvert.DeserializeObject<ClubVoucherTypeResponse>(xx.Content); if (data.Status == 0) { AlertManager.ShowAlert(data.Message); return; } if (ApplicationData.Instance.ClubVoucherTypes != null && ApplicationData.Instance.ClubVoucherTypes.Count == 0) { ApplicationData.Instance.ClubVoucherTypes = null; } RunOnMainThread(() => { clubVoucherTypesList.Remove(item); });  ApplicationData.Instance.ClubVoucherTypes = clubVoucherTypesList;  AlertManager.ShowAlert(data.Message); } });
            }
        }
        /// <summary>
        /// The callback is marshalled onto the UI dispatcher. It builds a fresh collection with the
        /// placeholder first, then appends the server's accounts. A non-OK status leaves data null,
        /// so only the placeholder remains and an alert shows. The try covers only starting the
        /// request, not the callback.
        /// </summary>
        private void LoadChartOfAccounts()
        {
            try
            {
                POSDataAccess.GetChartOfAccounts(ApplicationData.Instance.SelectedCourse.Club.ClubId, async x => { await Application.Current.Dispatcher.BeginInvoke(new Action(() => { var data = x.StatusCode == HttpStatusCode.OK ? JsonConvert.DeserializeObject<ClubVoucherTypeChartOfAccountsBody>(x.Content) : null; ChartOfAccountsList = new ObservableCollection<ClubVoucherTypeChartOfAccounts>(); ChartOfAccountsList.Add(new ClubVoucherTypeChartOfAccounts { CodeAndName = "-- Select --", Id = null }); SelectedChartOfAccount = ChartOfAccountsList.FirstOrDefault(); if (data?.Record != null) { foreach (var temp in data.Record.ChartOfAccounts) { ChartOfAccountsList.Add(temp); } } else { AlertManager.ShowAlert(data?.Message); } })); });
            }
            catch (Exception ex)
            {
                AlertManager.ShowAlert(ex.Message);
            }
        }
        public void OnLoad()
        {
                // The MCO sub-group column is shown only for the HQ club and is not collapsed
                // again here.
                if (ApplicationData.Instance.SelectedCourse.Club.ClubId == ApplicationData.Instance.ManagementCompany.HQClubId)
                {
                    MCOSubGroupVisibility = Visibility.Visible;
                }
                IsBusy = true;
                POSDataAccess.GetClubVoucherTypes(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
                {
                    IsBusy = false; if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // An empty shared list is treated like none, so the ActiveForRole
                        // carry-over below is skipped.
                        if (ApplicationData.Instance.ClubVoucherTypes != null && ApplicationData.Instance.ClubVoucherTypes.Count == 0)
                        {
                            ApplicationData.Instance.ClubVoucherTypes = null;
                        }
                        // Holds the previous shared list so its ActiveForRole flags can be copied
                        // onto the freshly loaded items.
                        ObservableCollection<ClubVoucherType> club_voucher_types_active_for_role = new ObservableCollection<ClubVoucherType>();
                        club_voucher_types_active_for_role = ApplicationData.Instance.ClubVoucherTypes;
                        clubVoucherTypesList = new ObservableCollection<ClubVoucherType>();
                        var data = JsonConvert.DeserializeObject<ClubVoucherTypeResponse>(xx.Content); if (data.Status == 0) { AlertManager.ShowAlert(data.Message); return; } if (data.Record.ClubVoucherTypes != null)
                        {
                            clubVoucherTypesList = data.Record?.ClubVoucherTypes;

                            ApplicationData.Instance.ClubVoucherTypes = data.Record?.ClubVoucherTypes;	// this is storing in app data

                            foreach (var item in ApplicationData.Instance.ClubVoucherTypes)
                            {
                                // A flag carries over only when both Id and Name match. For
                                // example, an old Id 5 "Gift" with ActiveForRole true marks the
                                // new Id 5 "Gift". If the new row is named "Gift 2", it keeps
                                // whatever the server sent.
                                if (club_voucher_types_active_for_role != null && club_voucher_types_active_for_role.Where(aa => aa.Id == item.Id && aa.Name == item.Name).Select(bb => bb.ActiveForRole).FirstOrDefault() == true)
                                {
                                    item.ActiveForRole = true;
                                }
                            }
                            // Turns the stored account ids into dropdown objects. An id with no
                            // matching option, or a chart list not yet loaded, yields null.
                            foreach (var temp in clubVoucherTypesList)
                            {
                                temp.SelectedChartOfAccount = ChartOfAccountsList?.Where(x => x.Id == temp.LiabilityChartOfAccountId).FirstOrDefault();
                                temp.SelectedChartOfAccountForExpiration = ChartOfAccountsList?.Where(x => x.Id == temp.ExpirationIncomeChartOfAccountId).FirstOrDefault();

                                // A null LiabilityChartOfAccountId matches the placeholder's null
                                // Id. Clearing its CodeAndName makes the row show no text instead
                                // of the prompt.
                                if (temp.SelectedChartOfAccount?.CodeAndName == "-- Select --")
                                {
                                    temp.SelectedChartOfAccount.CodeAndName = null;
                                }
                            }
                            VoucherName = new List<VoucherList>();
                            VoucherName.Add(new VoucherList() { VoucherType = "Gift Card" });
                            VoucherName.Add(new VoucherList() { VoucherType = "Refund" });
                            VoucherName.Add(new VoucherList() { VoucherType = "Rain Check" });
                            VoucherName.Add(new VoucherList() { VoucherType = "Credit books" });
                            VoucherName.Add(new VoucherList() { VoucherType = "Awards" });
                            // Refreshes the account options; its callback replaces
                            // ChartOfAccountsList after the rows above were already mapped.
                            LoadChartOfAccounts();
                        }
                    }
                });

        }
        /// <summary>
        /// Checks run in order, and the first failure alerts and stops: empty name, then duplicate
        /// name, then missing voucher type. The account ids are copied from the selections before
        /// the voucher type check, so a row failing that check still has its ids updated.
        /// </summary>
        public void Save(ClubVoucherType clubVoucherTypes)
        {


            if (string.IsNullOrWhiteSpace(clubVoucherTypes.Name))
            {
                AlertManager.ShowAlert("Club Voucher Type cannot be empty");
                return;
            }

            // The comparison ignores case and skips the row itself. For example, saving "gift"
            // while another row with a different Id is named "Gift" is rejected, but re-saving
            // "Gift" on its own row passes.
            if (clubVoucherTypesList.FirstOrDefault(x => x.Name.ToLower() == clubVoucherTypes.Name.ToLower() && x.Id != clubVoucherTypes.Id) != null)
            {
                AlertManager.ShowAlert("Club Voucher Type already exists");
                return;
            }

            if (clubVoucherTypes.SelectedChartOfAccount != null)
            {

                // Choosing the placeholder stores its null Id, the same as having no selection.
                clubVoucherTypes.LiabilityChartOfAccountId = clubVoucherTypes.SelectedChartOfAccount.Id;
            }
            else
            {
                clubVoucherTypes.LiabilityChartOfAccountId = null;
            }
            if (clubVoucherTypes.SelectedChartOfAccountForExpiration != null)
            {

                clubVoucherTypes.ExpirationIncomeChartOfAccountId = clubVoucherTypes.SelectedChartOfAccountForExpiration.Id;
            }
            else
            {
                clubVoucherTypes.ExpirationIncomeChartOfAccountId = null;
            }

            if (string.IsNullOrWhiteSpace(clubVoucherTypes.VoucherType))
            {
                AlertManager.ShowAlert("Select Voucher Type");
                return;
            }

            // On success the row returns to read-only mode and OnLoad reloads the whole list from
            // the server. Status 0 shows the server message and leaves the row editable.
            POSDataAccess.AddUpdateClubVocherType(clubVoucherTypes, xx => { IsBusy = false; if (xx.StatusCode == HttpStatusCode.OK) { var data = JsonConvert.DeserializeObject<ClubVoucherTypeResponse>(xx.Content); if (data.Status == 0) { AlertManager.ShowAlert(data.Message); return; } clubVoucherTypes.IsReadOnlyModeRow = true; OnLoad(); AlertManager.ShowAlert(data.Message); } });
        }
        /// <summary>
        /// Uses the same guard as Add: if an unsaved new row exists, editing is refused. Backup
        /// records the row's current values so Cancel can restore them.
        /// </summary>
        void Edit(ClubVoucherType item)
        {
            foreach (var t in clubVoucherTypesList)
            {
                if (t.Id == 0)
                    return;

                if (!t.IsReadOnlyModeRow)
                    Cancel(t);
            }
            item.Backup();
            item.IsReadOnlyModeRow = false;

        }

        /// <summary>
        /// BeginInvoke queues the action on the UI thread and returns before it runs.
        /// </summary>
        void RunOnMainThread(Action action)
        {
            Application.Current.Dispatcher.BeginInvoke(action);
        }

        #region IPartImportsSatisfiedNotification Members

        /// <summary>
        /// Required by IPartImportsSatisfiedNotification, which MEF calls once imports are set;
        /// nothing is done here.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }

        #endregion
        /// <summary>
        /// Serializing and deserializing with JavaScriptSerializer gives the dialog a separate
        /// ClubVoucherType copy, so its edits don't touch the grid row. The dialog is modal, and
        /// its AfterUpdate reloads the list through OnLoad.
        /// </summary>
        private void ClubVoucherTypeDepartment(object obj)
        {
            var javaScriptSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            string serializedObject = javaScriptSerializer.Serialize(obj);
            ClubVoucherTypesDepartment department = new ClubVoucherTypesDepartment(javaScriptSerializer.Deserialize<ClubVoucherType>(serializedObject));
            department.Owner = Application.Current.MainWindow;
            department.viewModel.AfterUpdate += After_Update;
            department.ShowDialog();
        }
        /// <summary>
        /// Same copy-and-dialog pattern as ClubVoucherTypeDepartment, opening the expiration
        /// strategy popup owned by the main window.
        /// </summary>
        public void ExpirationStrategy(object obj)
        {
            var javaScriptSerializer = new JavaScriptSerializer();
            string serializedObject = javaScriptSerializer.Serialize(obj);
            ClubVoucherTypeExpirationStrategyPopup strategy = new ClubVoucherTypeExpirationStrategyPopup(javaScriptSerializer.Deserialize<ClubVoucherType>(serializedObject));
            strategy.Owner = Application.Current.MainWindow;
            strategy.viewModel.AfterUpdate += After_Update;
            strategy.ShowDialog();
        }
        /// <summary>
        /// Shared handler for both popups' AfterUpdate events; it reloads voucher types and
        /// accounts from the server.
        /// </summary>
        void After_Update(object sender, EventArgs args)
        {
            OnLoad();
        }

        /// <summary>
        /// Passes only the voucher type's Id to the dialog. The dialog has no owner set, and the
        /// list is not reloaded after it closes.
        /// </summary>
        private void OnManagementCompanySubGroup(ClubVoucherType obj)
        {
            VoucherTypeManagementCompanySubGroup mcoGroup = new VoucherTypeManagementCompanySubGroup(obj.Id);
            mcoGroup.ShowDialog();
        }
    }

    /// <summary>
    /// One entry of the VoucherName list, holding just the display name.
    /// </summary>
    public class VoucherList : Bindable
    {
        public string VoucherType { get; set; }
    }
}
