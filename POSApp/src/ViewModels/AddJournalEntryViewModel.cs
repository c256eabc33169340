/*
 * Builds and saves one journal entry mapping that ties either a transaction type or a
 * sub-department to debit or credit accounts, plus optional class, vendor, location, memo and
 * item-cost flag. The constructor fires five lookup requests, and each reply replaces one list on
 * the UI thread and then re-runs PopulateEditJournalEntry. In edit mode the stored values are
 * therefore selected whatever order the replies arrive in. Terminal locations come from
 * application data instead. OnSaveJournalEntry checks the entity and accounts, sends an add or
 * update request, and only a reply with status 1 raises AfterAddJournalEntry and closes the popup.
 */
using POSApp.App_Code;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.DialogWindows;
using POSApp.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using static POSApp.Models.JournalEntry;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Adds or edits one journal entry setup, for a transaction type or a sub-department: the
    /// debit and credit accounts, class, vendor, location, memo and item-cost flag. The lookup
    /// lists are loaded from QuickBooks when the popup opens.
    /// </summary>
    public class AddJournalEntryViewModel : ViewModelBase
    {
        /// <summary>
        /// The popup is closed after a successful save.
        /// </summary>
        private readonly AddJournalEntryPopup addJournalEntryPopup;
        /// <summary>
        /// The entry being edited. Its EntityType picks the starting toggle, and its ids select the
        /// lookup values in edit mode.
        /// </summary>
        private readonly JournalEntryList journalEntryList;
        /// <summary>
        /// "Add" creates a new entry with ID 0; any other value updates the entry's own ID.
        /// </summary>
        private readonly string mode;

        /// <summary>
        /// This is raised only when the server reports status 1, just before the popup closes.
        /// </summary>
        public event EventHandler AfterAddJournalEntry;

        public ObservableCollection<TransactionTypes> TransactionList { get; set; } = new ObservableCollection<TransactionTypes>();
        public ObservableCollection<DepartmentTypes> DepartmentList { get; set; } = new ObservableCollection<DepartmentTypes>();
        public ObservableCollection<JournalEntry.ChartOfAccounts> ChartOfAccountsList { get; set; } = new ObservableCollection<JournalEntry.ChartOfAccounts>();
        public ObservableCollection<ChartOfClasses> ChartOfClassesList { get; set; } = new ObservableCollection<ChartOfClasses>();
        public ObservableCollection<QBVendors> QBVendorsList { get; set; } = new ObservableCollection<QBVendors>();
        public ObservableCollection<TerminalLocation> Locations { get; set; } = new ObservableCollection<TerminalLocation>();

        public TransactionTypes SelectedTransactionType
        {
            get { return GetPropertyValue<TransactionTypes>(); }
            // Picking a transaction type copies its Description, and clearing it sets the
            // description to null.
            set { SetPropertyValue(value); TransactionDescription = value?.Description; }
        }

        public DepartmentTypes SelectedSuDepartment
        {
            get { return GetPropertyValue<DepartmentTypes>(); }
            set { SetPropertyValue(value); }
        }

        public JournalEntry.ChartOfAccounts SelectedCreditAccount
        {
            get { return GetPropertyValue<JournalEntry.ChartOfAccounts>(); }
            set { SetPropertyValue(value); }
        }

        public JournalEntry.ChartOfAccounts SelectedDebitAccount
        {
            get { return GetPropertyValue<JournalEntry.ChartOfAccounts>(); }
            set { SetPropertyValue(value); }
        }

        public ChartOfClasses SelectedClass
        {
            get { return GetPropertyValue<ChartOfClasses>(); }
            set { SetPropertyValue(value); }
        }

        public QBVendors SelectedVendor
        {
            get { return GetPropertyValue<QBVendors>(); }
            set { SetPropertyValue(value); }
        }

        public TerminalLocation SelectedLocation
        {
            get { return GetPropertyValue<TerminalLocation>(); }
            set { SetPropertyValue(value); }
        }

        public string TransactionDescription
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        public string Memo
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        public bool IsItemCost
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool IsTransactionTypeChecked
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool IsSubDeptChecked
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public AddJournalEntryViewModel(AddJournalEntryPopup addJournalEntryPopup, JournalEntryList journalEntryList, string mode)
        {
            this.addJournalEntryPopup = addJournalEntryPopup;
            this.journalEntryList = journalEntryList;
            this.mode = mode;
            // The sub-department toggle starts checked only for an EntityType of exactly
            // "SubDepartment". A null entry or any other type starts on transaction type.
            IsSubDeptChecked = journalEntryList?.EntityType == "SubDepartment";
            IsTransactionTypeChecked = !IsSubDeptChecked;
            LoadLists();
        }

        /// <summary>
        /// The club id is read from the selected course on each use, so a course with a club must
        /// be selected.
        /// </summary>
        private long ClubId => ApplicationData.Instance.SelectedCourse.Club.ClubId;

        private void LoadLists()
        {
            // Each lookup reply goes through OnLoaded, and a reply without a Record gives an empty
            // list.
            GetTransactionTypes(ClubId, x => OnLoaded<TransactionTypesBody>(x, body =>
                TransactionList = new ObservableCollection<TransactionTypes>(body.Record?.TransactionTypes ?? new System.Collections.Generic.List<TransactionTypes>())));
            GetDepartmets(ClubId, x => OnLoaded<DepartmentTypesBody>(x, body =>
                DepartmentList = new ObservableCollection<DepartmentTypes>(body.Record?.DepartmentTypes ?? new System.Collections.Generic.List<DepartmentTypes>())));
            GetChartOfAccounts(ClubId, x => OnLoaded<ChartOfAccountsBody>(x, body =>
                ChartOfAccountsList = new ObservableCollection<JournalEntry.ChartOfAccounts>(body.Record?.ChartOfAccounts ?? new System.Collections.Generic.List<JournalEntry.ChartOfAccounts>())));
            GetChartOfClasses(ClubId, x => OnLoaded<ChartOfClassesBody>(x, body =>
                ChartOfClassesList = new ObservableCollection<ChartOfClasses>(body.Record?.ChartOfAccountClassifications ?? new System.Collections.Generic.List<ChartOfClasses>())));
            GetQBVendors(ClubId, x => OnLoaded<QBVendorsBody>(x, body =>
                QBVendorsList = new ObservableCollection<QBVendors>(body.Record?.QBVendorList ?? new System.Collections.Generic.List<QBVendors>())));
            // Locations are filled at once, so they can be selected before any reply arrives.
            Locations = new ObservableCollection<TerminalLocation>(ApplicationData.Instance.TerminalLocations ?? new System.Collections.Generic.List<TerminalLocation>());
        }

        /// <summary>
        /// Applies one lookup reply on the UI thread, then selects the edited entry's values.
        /// </summary>
        private void OnLoaded<T>(RestSharp.IRestResponse x, Action<T> apply) where T : class
        {
            // A non-OK reply is dropped silently, and its list stays empty.
            if (x.StatusCode != HttpStatusCode.OK)
            {
                return;
            }
            var body = JsonConvert.DeserializeObject<T>(x.Content);
            // The list replacement and selection run on the UI thread through the dispatcher.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                apply(body);
                // The lookup lists are plain auto-properties that raise no notification. An empty
                // property name therefore tells the view to refresh every binding.
                RaisePropertyChanged(string.Empty);
                // This runs after every reply. Selections from lists not yet loaded come out null
                // and are set again when their reply arrives, and Memo and IsItemCost are
                // reapplied each time.
                PopulateEditJournalEntry();
            }));
        }

        private void PopulateEditJournalEntry()
        {
            // Nothing is preselected in add mode or without an entry.
            if (mode == "Add" || journalEntryList == null)
            {
                return;
            }
            // Both the transaction type and the sub-department are looked up by EntityID; on save,
            // only the one for the checked toggle is read.
            SelectedTransactionType = TransactionList.FirstOrDefault(c => c.Id == journalEntryList.EntityID);
            SelectedSuDepartment = DepartmentList.FirstOrDefault(c => c.DepartmentId == journalEntryList.EntityID);
            SelectedCreditAccount = ChartOfAccountsList.FirstOrDefault(c => c.Id == journalEntryList.CreditChartofAccountID);
            SelectedDebitAccount = ChartOfAccountsList.FirstOrDefault(c => c.Id == journalEntryList.DebitChartofAccountID);
            SelectedClass = ChartOfClassesList.FirstOrDefault(c => c.Id == journalEntryList.ClassificationID);
            SelectedVendor = QBVendorsList.FirstOrDefault(c => c.Id == journalEntryList.VendorID);
            SelectedLocation = Locations.FirstOrDefault(c => c.Id == journalEntryList.TerminalLocationId);
            Memo = journalEntryList.Memo;
            IsItemCost = journalEntryList.UseItemCost;
        }

        public void Clear()
        {
            SelectedTransactionType = null;
            SelectedSuDepartment = null;
            SelectedCreditAccount = null;
            SelectedDebitAccount = null;
            SelectedClass = null;
            SelectedVendor = null;
            SelectedLocation = null;
            Memo = null;
            IsItemCost = false;
        }

        public void OnSaveJournalEntry()
        {
            // The entity id comes from whichever toggle is checked, and a missing selection stops
            // the save with an alert.
            long? entityId = IsSubDeptChecked ? SelectedSuDepartment?.DepartmentId : SelectedTransactionType?.Id;
            if (entityId == null)
            {
                AlertManager.ShowAlert(IsSubDeptChecked ? "Please select a sub department" : "Please select a transaction type");
                return;
            }
            // At least one of debit or credit is required; either one alone passes.
            if (SelectedDebitAccount == null && SelectedCreditAccount == null)
            {
                AlertManager.ShowAlert("Please select a debit or credit account");
                return;
            }
            // Unselected optional lookups are sent as null ids.
            var body = new
            {
                ID = mode == "Add" ? 0 : journalEntryList.ID,
                EntityID = entityId,
                EntityType = IsSubDeptChecked ? "SubDepartment" : "TransactionType",
                DebitChartofAccountID = SelectedDebitAccount?.Id,
                CreditChartofAccountID = SelectedCreditAccount?.Id,
                ClassificationID = SelectedClass?.Id,
                VendorID = SelectedVendor?.Id,
                TerminalLocationId = SelectedLocation?.Id,
                Memo,
                UseItemCost = IsItemCost,
                ClubID = ClubId,
                UserID = GlobalClass.LoggedInUserID,
                Date = DateTime.Now
            };
            Action<RestSharp.IRestResponse> callback = x =>
            {
                // A non-OK reply leaves content null, which shows the generic message. An OK reply
                // with a status other than 1 shows the server's Message.
                var content = x.StatusCode == HttpStatusCode.OK ? JsonConvert.DeserializeObject<QuickBooksJournalEntryBody>(x.Content) : null;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (content?.Status == 1)
                    {
                        AfterAddJournalEntry?.Invoke(this, EventArgs.Empty);
                        addJournalEntryPopup.Close();
                    }
                    else
                    {
                        MessageBox.Show(content?.Message ?? "Something went wrong");
                    }
                }));
            };
            // The mode picks the add or update request; both share the same body and callback.
            if (mode == "Add")
            {
                SaveJournalEnrty(body, callback);
            }
            else
            {
                UpdateJournalEnrty(body, callback);
            }
        }
    }
}
