/*
 * Backs a popup that sets or changes the journal entry tied to one entity, identified by an id and
 * an entity type string. When the view raises ViewLoadedCommand, two server requests start. One is
 * a chain of five lookup loads, each handled through the UI dispatcher; the other fetches any
 * entry already stored for the entity. Both paths call PopulateEditJournalEntries, which in edit
 * mode matches stored ids against whichever lists have arrived, so the selections fill in step by
 * step. OnSaveJournalEntry checks the debit and credit choices, sends a save or an update
 * depending on whether a stored record was found, and raises AfterAddJournalEntry when the server
 * reports success.
 */
using POSApp.App_Code;
using Microsoft.Practices.Prism.Commands;
using POSApp.DialogWindows;
using POSApp.Models;
using static POSApp.Models.JournalEntry;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using POSApp.Data.DataModels.Settings;
using ChartOfAccounts = POSApp.Models.JournalEntry.ChartOfAccounts;
using SpecificEntityJournalEntry = POSApp.Models.JournalEntry.SpecificEntityJournalEntry;
using JournalEntry = POSApp.Models.JournalEntry;

namespace POSApp.ViewModels
{
    /// <summary>
    /// View model for the popup that sets the journal entry of one entity; it loads lookup lists
    /// from the server and either saves a new entry or updates the existing one.
    /// </summary>
    public class SpecificEntityJournalEntryViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Id of the entity being edited; it is sent as EntityID in the save and update payloads
        /// and is used to look up the stored entry. As a public field, writing it directly raises
        /// no change notice.
        /// </summary>
        public long entityId;
        /// <summary>
        /// Backing field for IsBusy; only the stored-entry lookup sets and clears it, and the five
        /// list loads leave it alone.
        /// </summary>
        bool isBusy;
        /// <summary>
        /// Entity type string, passed to the stored-entry lookup and sent as EntityType on save and
        /// update.
        /// </summary>
        public string entitytype;
        /// <summary>
        /// Backing field for Title, set to the add or edit heading once the stored-entry lookup
        /// answers. Writing this public field directly skips the PropertyChanged notice that the
        /// Title setter raises.
        /// </summary>
        public string title;
        /// <summary>
        /// Backing field for BtnContent, which becomes "Save" or "Update" in the same callback that
        /// sets the title.
        /// </summary>
        public string btnContent;
        /// <summary>
        /// These visibility flags are copied from the constructor arguments, all false by default,
        /// and are exposed through the matching Visible properties; Validate and the save payload
        /// do not consult them.
        /// </summary>
        public bool debitvisible;
        public bool creditvisible;
        public bool classvisible;
        public bool vendorvisible;
        public bool memovisible;
        public bool useritemvisible;
        public bool terminallocationvisible;
        readonly SpecificEntityJournalEntryPopup objAddJournalEntryPopup;
        readonly ILookup<string, string> _targets;

        ObservableCollection<QuickBooksJournalEntry> addedRecordList;
        ObservableCollection<TransactionTypes> transactionList;
        /// <summary>
        /// Holds null in add mode and "Edit" once a stored record has been loaded;
        /// PopulateEditJournalEntries compares it with that literal.
        /// </summary>
        string mode;
        /// <summary>
        /// The stored record found for this entity, or null when none exists. OnSaveJournalEntry
        /// uses its nullness to choose between a save and an update.
        /// </summary>
        SpecificEntityJournalEntry editJournalEntryList;
        ObservableCollection<DepartmentTypes> departmentList;
        ObservableCollection<ChartOfAccounts> chartOfAccountsList;
        ObservableCollection<ChartOfClasses> chartOfClassesList;
        ObservableCollection<QBVendors> qBVendorList;
        ObservableCollection<TerminalLocation> locations;

        /// <summary>
        /// Current form selections. Each starts null and is filled either by the user or by
        /// PopulateEditJournalEntries from the stored ids.
        /// </summary>
        TerminalLocation selectedLocation;
        TransactionTypes selectedTransactionType;
        DepartmentTypes selectedSuDepartment;
        ChartOfAccounts selectedCreditAccount;
        ChartOfAccounts selectedDebitAccount;
        ChartOfClasses selectedClass;
        QBVendors selectedVendor;
        /// <summary>
        /// Follows SelectedTransactionType through that property's setter; Clear also resets it.
        /// </summary>
        string transactionDescription;
        string memo;
        /// <summary>
        /// Switches the validation rule between needing one account and needing both accounts.
        /// </summary>
        bool isItemCost;

        /// <summary>
        /// Settable, but the constructor assigns a DelegateCommand that runs OnViewLoaded;
        /// replacing it would stop the loads from starting.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// Raised once per successful save or update, through the dispatcher, with a null sender
        /// and null args.
        /// </summary>
        public event EventHandler AfterAddJournalEntry;

        /// <summary>
        /// The seven optional flags only decide which fields the form shows. No server call happens
        /// in the constructor.
        /// </summary>
        public SpecificEntityJournalEntryViewModel(SpecificEntityJournalEntryPopup objSpecificEntityJournalEntryPopup, string entitytype, long entityid,
                                bool debitvisible = false,
                                        bool creditvisible = false,
                                                bool classvisible = false,
                                                        bool vendorvisible = false,
                                                                bool memovisible = false,
                                                                bool useritemvisible = false,
                                                                bool terminallocationvisible = false)
        {
            objAddJournalEntryPopup = objSpecificEntityJournalEntryPopup;
            // This assigns the field to itself, so Mode stays null until LoadJournalEntries finds
            // an existing record and sets it to "Edit".
            Mode = mode;
            // Stored before the command is built, so OnViewLoaded always has the id and type when
            // the view runs it.
            entityId = entityid;
            this.entitytype = entitytype;

            // The flags go straight into the backing fields, so no PropertyChanged is raised for
            // them; no handler can be attached yet while the constructor runs.
            this.debitvisible = debitvisible;
            this.creditvisible = creditvisible;
            this.classvisible = classvisible;
            this.vendorvisible = vendorvisible;
            this.memovisible = memovisible;
            this.useritemvisible = useritemvisible;
            this.terminallocationvisible = terminallocationvisible;

            // The lists start as empty collections rather than null, so the FirstOrDefault calls
            // in PopulateEditJournalEntries work even if the stored record arrives before any
            // list.
            TransactionList = new ObservableCollection<TransactionTypes>();
            DepartmentList = new ObservableCollection<DepartmentTypes>();
            ChartOfAccountsList = new ObservableCollection<ChartOfAccounts>();
            ChartOfClassesList = new ObservableCollection<ChartOfClasses>();
            QBVendorsList = new ObservableCollection<QBVendors>();
            Locations = new ObservableCollection<TerminalLocation>();

            // Loading starts only from the view's loaded command, never from the constructor, so
            // the lists stay empty until the view raises it.
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);

        }

        /// <summary>
        /// The null check lets setters run before any binding has subscribed, as happens during the
        /// constructor.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Properties
        /// <summary>
        /// Each setter in this region stores the value and raises PropertyChanged with the
        /// property's own name, without checking whether the value changed.
        /// </summary>
        public ObservableCollection<QuickBooksJournalEntry> AddedRecordList
        {
            get
            {
                return this.addedRecordList;
            }

            set
            {
                this.addedRecordList = value;
                this.RaisePropertyChanged("AddedRecordList");
            }
        }

        /// <summary>
        /// Each load replaces the whole collection rather than adding to it, so the view picks up
        /// the new list through the change notice.
        /// </summary>
        public ObservableCollection<TransactionTypes> TransactionList
        {
            get
            {
                return this.transactionList;
            }

            set
            {
                this.transactionList = value;
                this.RaisePropertyChanged("TransactionList");
            }
        }

        /// <summary>
        /// Any value other than "Edit", including null, makes PopulateEditJournalEntries do
        /// nothing.
        /// </summary>
        public string Mode
        {
            get
            {
                return this.mode;
            }

            set
            {
                this.mode = value;
                this.RaisePropertyChanged("Mode");
            }
        }

        /// <summary>
        /// Holds one record, the Record field of the stored-entry response, not a collection.
        /// </summary>
        public SpecificEntityJournalEntry EditJournalEntryList
        {
            get
            {
                return this.editJournalEntryList;
            }

            set
            {
                this.editJournalEntryList = value;
                this.RaisePropertyChanged("EditJournalEntryList");
            }
        }

        public ObservableCollection<DepartmentTypes> DepartmentList
        {
            get
            {
                return this.departmentList;
            }

            set
            {
                this.departmentList = value;
                this.RaisePropertyChanged("DepartmentList");
            }
        }

        public ObservableCollection<ChartOfAccounts> ChartOfAccountsList
        {
            get
            {
                return this.chartOfAccountsList;
            }

            set
            {
                this.chartOfAccountsList = value;
                this.RaisePropertyChanged("ChartOfAccountsList");
            }
        }

        public ObservableCollection<ChartOfClasses> ChartOfClassesList
        {
            get
            {
                return this.chartOfClassesList;
            }

            set
            {
                this.chartOfClassesList = value;
                this.RaisePropertyChanged("ChartOfClassesList");
            }
        }

        public ObservableCollection<QBVendors> QBVendorsList
        {
            get
            {
                return this.qBVendorList;
            }

            set
            {
                this.qBVendorList = value;
                this.RaisePropertyChanged("QBVendorsList");
            }
        }
        public ObservableCollection<TerminalLocation> Locations
        {
            get
            {
                return locations;
            }

            set
            {
                locations = value;
                this.RaisePropertyChanged("Locations");
            }
        }
        public TerminalLocation SelectedLocation
        {
            get
            {
                return this.selectedLocation;
            }

            set
            {
                this.selectedLocation = value;
                this.RaisePropertyChanged("SelectedLocation");
            }
        }

        public TransactionTypes SelectedTransactionType
        {
            get
            {
                return this.selectedTransactionType;
            }

            set
            {
                this.selectedTransactionType = value;
                this.RaisePropertyChanged("SelectedTransactionType");
                // Choosing a transaction type also refreshes the shown description; null clears it
                // to an empty string.
                GetTransactionTypeDescription(this.selectedTransactionType);
            }
        }

        public DepartmentTypes SelectedSuDepartment
        {
            get
            {
                return this.selectedSuDepartment;
            }

            set
            {
                this.selectedSuDepartment = value;
                this.RaisePropertyChanged("SelectedSuDepartment");
            }
        }

        /// <summary>
        /// The Id of this selection is sent as CreditChartofAccountID; with no selection, null is
        /// sent.
        /// </summary>
        public ChartOfAccounts SelectedCreditAccount
        {
            get
            {
                return this.selectedCreditAccount;
            }

            set
            {
                this.selectedCreditAccount = value;
                this.RaisePropertyChanged("SelectedCreditAccount");
            }
        }

        /// <summary>
        /// The Id of this selection is sent as DebitChartofAccountID; with no selection, null is
        /// sent.
        /// </summary>
        public ChartOfAccounts SelectedDebitAccount
        {
            get
            {
                return this.selectedDebitAccount;
            }

            set
            {
                this.selectedDebitAccount = value;
                this.RaisePropertyChanged("SelectedDebitAccount");
            }
        }

        public ChartOfClasses SelectedClass
        {
            get
            {
                return this.selectedClass;
            }

            set
            {
                this.selectedClass = value;
                this.RaisePropertyChanged("SelectedClass");
            }
        }

        public QBVendors SelectedVendor
        {
            get
            {
                return this.selectedVendor;
            }

            set
            {
                this.selectedVendor = value;
                this.RaisePropertyChanged("SelectedVendor");
            }
        }

        public string TransactionDescription
        {
            get
            {
                return this.transactionDescription;
            }

            set
            {
                this.transactionDescription = value;
                this.RaisePropertyChanged("TransactionDescription");
            }
        }

        public string Memo
        {
            get
            {
                return this.memo;
            }

            set
            {
                this.memo = value;
                this.RaisePropertyChanged("Memo");
            }
        }

        /// <summary>
        /// Turning this on makes Validate require both the debit and the credit account.
        /// </summary>
        public bool IsItemCost
        {
            get
            {
                return this.isItemCost;
            }

            set
            {
                this.isItemCost = value;
                this.RaisePropertyChanged("IsItemCost");
            }
        }
        /// <summary>
        /// True from the start of LoadJournalEntries until its callback or catch clears it.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return this.isBusy;
            }

            set
            {
                this.isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }
        /// <summary>
        /// Stays null until the stored-entry lookup answers, unless something else sets it.
        /// </summary>
        public string Title
        {
            get
            {
                return this.title;
            }

            set
            {
                this.title = value;
                this.RaisePropertyChanged("Title");
            }
        }
        public string BtnContent
        {
            get
            {
                return this.btnContent;
            }

            set
            {
                this.btnContent = value;
                this.RaisePropertyChanged("BtnContent");
            }
        }
        /// <summary>
        /// The initial values of this and the following visibility properties come from the
        /// constructor flags.
        /// </summary>
        public bool DebitVisible
        {
            get
            {
                return this.debitvisible;
            }
            set
            {
                this.debitvisible = value;
                this.RaisePropertyChanged("DebitVisible");
            }
        }
        public bool CreditVisible
        {
            get
            {
                return this.creditvisible;
            }
            set
            {
                this.creditvisible = value;
                this.RaisePropertyChanged("CreditVisible");
            }
        }
        public bool ClassVisible
        {
            get
            {
                return this.classvisible;
            }

            set
            {
                this.classvisible = value;
                this.RaisePropertyChanged("ClassVisible");
            }
        }
        public bool VendorVisible
        {
            get
            {
                return this.vendorvisible;
            }

            set
            {
                this.vendorvisible = value;
                this.RaisePropertyChanged("VendorVisible");
            }
        }
        public bool MemoVisible
        {
            get
            {
                return this.memovisible;
            }

            set
            {
                this.memovisible = value;
                this.RaisePropertyChanged("MemoVisible");
            }
        }
        public bool UserItemVisible
        {
            get
            {
                return this.useritemvisible;
            }

            set
            {
                this.useritemvisible = value;
                this.RaisePropertyChanged("UserItemVisible");
            }
        }
        public bool TerminalLocationVisible
        {
            get
            {
                return this.terminallocationvisible;
            }

            set
            {
                this.terminallocationvisible = value;
                this.RaisePropertyChanged("TerminalLocationVisible");
            }
        }

        #endregion

        # region methods

        /// <summary>
        /// Two independent server calls start here: the lookup chain and the existing-entry lookup.
        /// Either may answer first, which is why each list load calls PopulateEditJournalEntries
        /// again.
        /// </summary>
        public void OnViewLoaded()
        {
            LoadTransactionTypes();
            // entityId and entitytype are the values given to the constructor. Running this again
            // starts both requests again and replaces every list.
            LoadJournalEntries(entityId, entitytype);
        }

        /// <summary>
        /// For example, a type whose Description is "Fees" makes TransactionDescription "Fees"; a
        /// null type gives an empty string.
        /// </summary>
        private void GetTransactionTypeDescription(TransactionTypes transactionTypes)
        {
            if (transactionTypes != null)
            {
                TransactionDescription = transactionTypes.Description;
            }
            else
            {
                TransactionDescription = string.Empty;
            }
        }

        private void LoadTransactionTypes()
        {
            try
            {
                // Each lookup is chained from the previous one's callback, in this order:
                // transaction types, departments, accounts, classes, vendors. The next request
                // starts after the dispatcher has run the current result, whatever that result's
                // status.
                var objGetTransactionType = JournalEntry.GetTransactionTypes(ApplicationData.Instance.SelectedCourse.Club.ClubId, async (x) =>
                {
                    // BeginInvoke queues the list update on the UI thread, where the bound
                    // collections live. Awaiting it holds back the next load until that queued
                    // work has finished.
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // A Status other than 1 leaves the current list unchanged, but the chain
                        // still goes on to the next load.
                        var content = JsonConvert.DeserializeObject<TransactionTypesBody>(x.Content);

                        if (content.Status == 1)
                        {
                            // A null list from the server becomes an empty collection, so later
                            // FirstOrDefault lookups never see a null source.
                            if (content.Record.TransactionTypes != null)
                                TransactionList = new ObservableCollection<TransactionTypes>(content.Record.TransactionTypes);
                            else
                                TransactionList = new ObservableCollection<TransactionTypes>();

                            // This selects the transaction type of a record that arrived before
                            // this list; in add mode the call changes nothing.
                            PopulateEditJournalEntries();
                        }
                    }));

                    // LoadDepartments is reached only from this callback, so if this request never
                    // answers, no later list loads.
                    LoadDepartments();

                });
            }
            catch (Exception ex)
            {
                // This catch covers only errors thrown while the request starts, such as a null
                // selected course. Because the chain continues only from the callback, an error
                // here also stops departments, accounts, classes and vendors from loading.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Linkside QB Sync App",
                              System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Second step of the lookup chain; it starts the chart of accounts load after it finishes.
        /// </summary>
        private void LoadDepartments()
        {
            try
            {
                // Like every lookup in the chain, this request is scoped by the ClubId of the
                // selected course's club.
                var objGetDepartments = JournalEntry.GetDepartmets(ApplicationData.Instance.SelectedCourse.Club.ClubId, async (x) =>
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var content = JsonConvert.DeserializeObject<DepartmentTypesBody>(x.Content);

                        if (content.Status == 1)
                        {
                            if (content.Record.DepartmentTypes != null)
                                DepartmentList = new ObservableCollection<DepartmentTypes>(content.Record.DepartmentTypes);
                            else
                                DepartmentList = new ObservableCollection<DepartmentTypes>();

                            // This fills SelectedSuDepartment for a record that was already
                            // loaded.
                            PopulateEditJournalEntries();
                        }
                    }));

                    // This runs whether or not the department response had Status 1.
                    LoadChartOfAccounts();
                });
            }
            catch (Exception ex)
            {
                // An error here leaves accounts, classes and vendors unloaded, because each is
                // started from the previous callback.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Linkside QB Sync App",
                              System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Third step of the chain; the same account list serves both the debit and the credit
        /// selection.
        /// </summary>
        private void LoadChartOfAccounts()
        {
            try
            {
                var objGetDepartments = JournalEntry.GetChartOfAccounts(ApplicationData.Instance.SelectedCourse.Club.ClubId, async (x) =>
                        {
                            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // Only this step checks the HTTP status and a null body. A non-200
                                // answer leaves the account list as it was, and because the return
                                // leaves only the dispatched action, LoadChartOfClasses still
                                // runs.
                                if (x.StatusCode != HttpStatusCode.OK)
                                    return;
                                var content = JsonConvert.DeserializeObject<ChartOfAccountsBody>(x.Content);

                                if (content != null && content.Status == 1)
                                {
                                    if (content.Record.ChartOfAccounts != null)
                                        ChartOfAccountsList = new ObservableCollection<ChartOfAccounts>(content.Record.ChartOfAccounts);
                                    else
                                        ChartOfAccountsList = new ObservableCollection<ChartOfAccounts>();

                                    // Fills both the debit and the credit selection, since both
                                    // come from this one list.
                                    PopulateEditJournalEntries();
                                }
                            }));

                            LoadChartOfClasses();
                        });
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Linkside QB Sync App",
                              System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Fourth step of the chain; the classes come from the ChartOfAccountClassifications field
        /// of the response.
        /// </summary>
        private void LoadChartOfClasses()
        {
            try
            {
                var objGetDepartments = JournalEntry.GetChartOfClasses(ApplicationData.Instance.SelectedCourse.Club.ClubId, async (x) =>
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var content = JsonConvert.DeserializeObject<ChartOfClassesBody>(x.Content);

                        if (content.Status == 1)
                        {
                            if (content.Record.ChartOfAccountClassifications != null)
                                ChartOfClassesList = new ObservableCollection<ChartOfClasses>(content.Record.ChartOfAccountClassifications);
                            else
                                ChartOfClassesList = new ObservableCollection<ChartOfClasses>();

                            // Fills SelectedClass from the record's ClassificationID when a record
                            // is already loaded.
                            PopulateEditJournalEntries();
                        }
                    }));

                    // Starts the vendor load, the last step of the chain.
                    LoadQBVendors();
                });
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Linkside QB Sync App",
                              System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Last step of the chain; nothing is loaded after the vendors.
        /// </summary>
        private void LoadQBVendors()
        {
            try
            {
                var objGetDepartments = JournalEntry.GetQBVendors(ApplicationData.Instance.SelectedCourse.Club.ClubId, async (x) =>
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var content = JsonConvert.DeserializeObject<QBVendorsBody>(x.Content);

                        if (content.Status == 1)
                        {
                            if (content.Record.QBVendorList != null)
                                QBVendorsList = new ObservableCollection<QBVendors>(content.Record.QBVendorList);
                            else
                                QBVendorsList = new ObservableCollection<QBVendors>();
                            
                            // Being last in the chain, this often runs after the stored record has
                            // arrived, and it then sets every selection again.
                            PopulateEditJournalEntries();
                        }
                    }));
                });
            }
            catch (Exception ex)
            {
                // An error here affects only the vendor list; the earlier lists are already in
                // place.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Linkside QB Sync App",
                              System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// This runs after every lookup list and after the existing entry arrive, so selections
        /// appear once both the list and the record are present. Lists not yet loaded are empty, so
        /// their selection is set to null for now and filled in on a later call.
        /// </summary>
        public void PopulateEditJournalEntries()
        {
            // In add mode Mode is null, so nothing is selected automatically.
            if (Mode == "Edit")
            {
                // Both the transaction type and the department are matched against the entry's
                // EntityID, not against separate fields.
                SelectedTransactionType = TransactionList.FirstOrDefault(c => c.Id == EditJournalEntryList.EntityID);
                // EditJournalEntryList is set before Mode becomes "Edit", so it is non-null
                // whenever this block runs.
                SelectedSuDepartment = DepartmentList.FirstOrDefault(c => c.DepartmentId == EditJournalEntryList.EntityID);

                // Each selection falls back to null when no item has the stored id.
                SelectedCreditAccount = ChartOfAccountsList.FirstOrDefault(c => c.Id == EditJournalEntryList.CreditChartofAccountID);
                // Every call reassigns every selection, so a choice the user makes before the last
                // list arrives is replaced by the stored value. If debit and credit store the same
                // id, both selections point to the same list item.
                SelectedDebitAccount = ChartOfAccountsList.FirstOrDefault(c => c.Id == EditJournalEntryList.DebitChartofAccountID);

                // A class or vendor whose list has not arrived yet is set to null here and filled
                // in when that list's load calls this method again.
                SelectedClass = ChartOfClassesList.FirstOrDefault(c => c.Id == EditJournalEntryList.ClassificationID);
                SelectedVendor = QBVendorsList.FirstOrDefault(c => c.Id == EditJournalEntryList.VendorID);

                // The stored memo is taken as it is, null included; Clear uses an empty string
                // instead.
                Memo = EditJournalEntryList.Memo ?? null;
                // Setting SelectedTransactionType above also sets TransactionDescription through
                // its setter.
                IsItemCost = EditJournalEntryList.UseItemCost;
            }
        }

        /// <summary>
        /// Resets the form to empty selections. Mode and EditJournalEntryList are left unchanged,
        /// so a later save still updates the same record.
        /// </summary>
        public void Clear()
        {
                // Setting SelectedTransactionType to null also empties TransactionDescription
                // through its setter before the explicit reset below.
                SelectedSuDepartment = null;
                SelectedTransactionType = null;
                SelectedDebitAccount = null;
                SelectedCreditAccount = null;
                SelectedClass = null;
                SelectedVendor = null;
                // Resetting item cost brings back the rule where one account is enough.
                IsItemCost = false;
                TransactionDescription = "";
                // After Clear, a save sends an empty memo rather than null.
                Memo = "";
        }

        /// <summary>
        /// Validation runs in both branches before any request; when it fails, Validate shows a
        /// warning and nothing is sent.
        /// </summary>
        public void OnSaveJournalEntry()
        {
            // Nullable ids, so any unselected account, class or vendor is sent as null rather than
            // 0.
            long? DebitId = null;
            long? CreditId = null;
            long? VendorId = null;
            long? ClassId = null;

            // For example, a debit account with Id 15 and no credit account give DebitId 15 and
            // CreditId null in the payload.
            if (SelectedDebitAccount != null)
                DebitId = SelectedDebitAccount.Id;

            if (SelectedCreditAccount != null)
                CreditId = SelectedCreditAccount.Id;

            if (SelectedClass != null)
                ClassId = SelectedClass.Id;

            if (SelectedVendor != null)
                VendorId = SelectedVendor.Id;


            // Whether to insert or update depends only on whether an existing record was loaded,
            // not on Mode.
            if (EditJournalEntryList == null)
            {
                // On failure, Validate has already shown its own warning, so nothing more happens
                // here.
                if (Validate())
                {
                    // Every field is sent on save; ClubID is cast to long, and the date is the
                    // local time of this machine.
                    var savejournalEntries = JournalEntry.SaveJournalEnrty(new
                                                                        {
                                                                            EntityID = entityId,
                                                                            EntityType = entitytype,
                                                                            DebitChartofAccountID = DebitId,
                                                                            CreditChartofAccountID = CreditId,
                                                                            ClassificationID = ClassId,
                                                                            VendorID = VendorId,
                                                                            Memo,
                                                                            UseItemCost = IsItemCost,
                                                                            ClubID = (long)ApplicationData.Instance.SelectedCourse.Club.ClubId,
                                                                            UserID = GlobalClass.LoggedInUserID,
                                                                            Date = DateTime.Now
                                                                        },
                        (x) =>
                        {
                            // Only HTTP 200 is read; any other status shows a generic message
                            // without reading the body.
                            if (x.StatusCode == HttpStatusCode.OK)
                            {
                                // The body is read only after the HTTP 200 check; Status 1 means
                                // success and any other value carries a Message.
                                var content = JsonConvert.DeserializeObject<QuickBooksJournalEntryBody>(x.Content);

                                if (content.Status == 1)
                                {
                                    // Subscribers are raised on the UI thread with null sender and
                                    // args, so handlers must not rely on either.
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        if (AfterAddJournalEntry != null)
                                            AfterAddJournalEntry(null, null);
                                    }));
                                }
                                else
                                {
                                    // A server-side failure (Status other than 1) shows the
                                    // server's message and leaves the popup open.
                                    System.Windows.Forms.MessageBox.Show(content.Message, "Linkside QB Sync App",
                                                                     System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                                }
                            }
                            else
                            {
                                // This uses the WPF message box with fixed text and runs on the
                                // callback's thread, not through the dispatcher.
                                MessageBox.Show("Something went wrong");
                            }
                        });
                }
            }
            else
            {
                // This branch runs whenever a stored record was loaded, even if Clear has since
                // emptied the form.
                if (Validate())
                {
                    // Same payload as the save branch plus the existing record's ID, which tells
                    // the server which entry to update.
                    var updatejournalEntry = JournalEntry.UpdateJournalEnrty(new
                                                                                        {
                                                                                            ID = EditJournalEntryList.ID,
                                                                                            EntityID = entityId,
                                                                                            EntityType = entitytype,
                                                                                            DebitChartofAccountID = DebitId,
                                                                                            CreditChartofAccountID = CreditId,
                                                                                            ClassificationID = ClassId,
                                                                                            VendorID = VendorId,
                                                                                            Memo,
                                                                                            UseItemCost = IsItemCost,
                                                                                            ClubID = (long)ApplicationData.Instance.SelectedCourse.Club.ClubId,
                                                                                            UserID = GlobalClass.LoggedInUserID,
                                                                                            Date = DateTime.Now
                                                                                        },
                        (x) =>
                        {
                            // The response handling matches the save branch: HTTP 200 with Status
                            // 1 raises AfterAddJournalEntry, and anything else shows a message.
                            if (x.StatusCode == HttpStatusCode.OK)
                            {
                                var content = JsonConvert.DeserializeObject<QuickBooksJournalEntryBody>(x.Content);

                                if (content.Status == 1)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        if (AfterAddJournalEntry != null)
                                            AfterAddJournalEntry(null, null);
                                    }));
                                }
                                else
                                {
                                    System.Windows.Forms.MessageBox.Show(content.Message, "Linkside QB Sync App",
                                                                     System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                                }
                            }
                            else
                            {
                                MessageBox.Show("Something went wrong");
                            }
                        });
                }
            }

        }

        /// <summary>
        /// Rules: without item cost, at least one of debit or credit is required; with item cost,
        /// both are required. Every failed rule adds one line to a single warning box.
        /// </summary>
        private bool Validate()
        {
            // Starts true, and each failed rule only sets it to false.
            bool isValidate = true;
            // Each failed rule appends a newline and then its text, so the warning starts with a
            // blank line.
            string errorMessage = string.Empty;

            // With item cost off, one account is enough, e.g. debit set and credit null passes.
            if (!IsItemCost && (SelectedDebitAccount == null && SelectedCreditAccount == null))
            {
                // The two rules depend on opposite values of IsItemCost, so at most one line is
                // ever added.
                errorMessage += string.Format("{0}{1}", Environment.NewLine, " - Select Credit/Debit Account");
                isValidate = false;
            }

            if (IsItemCost)
            {
                // For example, with item cost on, a debit set and no credit, this fails with the
                // "Select Credit and Debit Account" line.
                if (SelectedDebitAccount == null || SelectedCreditAccount == null)
                {
                    errorMessage += string.Format("{0}{1}", Environment.NewLine, " - Select Credit and Debit Account");
                    isValidate = false;
                }
            }

            // The warning appears only on failure; a passing check shows nothing.
            if (!isValidate)
                MessageBox.Show(errorMessage, "Linkside QB Sync App", MessageBoxButton.OK, MessageBoxImage.Warning);

            // Callers send their request only when this is true.
            return isValidate;
        }

        #endregion

        #region Entry Posting Implementation

        // implement entry--> debit field
        ChartOfAccounts isSelectedDebit;
        public ChartOfAccounts IsSelectedDebit
        {
            get
            {
                return this.isSelectedDebit;
            }

            set
            {
                this.isSelectedDebit = value;
                this.RaisePropertyChanged("IsSelectedDebit");
            }
        }

        /// <summary>
        /// Asks the server for the existing entry of this entity and type. A null Record means add
        /// mode; otherwise the form switches to edit mode.
        /// </summary>
        public void LoadJournalEntries(Int64 Id,string entity)
        {
            // Runs alongside the lookup chain, so the stored record may arrive before, between or
            // after the lists.
            try
            {
                // IsBusy is cleared in both branches of the callback and in the catch.
                IsBusy = true;
                // The club id, the entity id and the entity type together identify the stored
                // entry.
                var objTaxGroupJournalEntry = JournalEntry.TaxSpecificJournalEntry(ApplicationData.Instance.SelectedCourse.Club.ClubId, Id,entity, (x) =>
                {                   
                        // This callback is not sent through the dispatcher, unlike the list loads,
                        // so the property changes happen on the callback's thread.
                        var content = JsonConvert.DeserializeObject<JournalEntriesResponseBody>(x.Content);

                        // Only Record decides the mode; the response Status is not checked, so any
                        // response without a Record gives add mode.
                        if (content.Record != null)
                        {
                            EditJournalEntryList = content.Record;
                            // Mode becomes "Edit" after EditJournalEntryList is set, so
                            // PopulateEditJournalEntries sees both.
                            Mode = "Edit";
                            Title = "Edit Specific Entity Journal Entry";
                            BtnContent = "Update";
                            // Fills whatever lookup lists have already arrived; the rest are
                            // filled as their loads finish.
                            PopulateEditJournalEntries();
                            // IsBusy is cleared only after the available selections have been
                            // filled.
                            IsBusy = false;
                        }
                        else
                        {
                            Title = "Add Specific Entity Journal Entry";
                            BtnContent = "Save";
                            IsBusy = false;
                        }                 
                });
            }
            catch (Exception ex)
            {
                // This catch covers only errors raised while the request starts; the title and
                // button text then stay unset.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Linkside QB Sync App",
                             System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                // Cleared here as well, so a failed start does not leave the busy state on.
                IsBusy = false;
            }
        }
        #endregion

        #region Implement INotifyPropertyChanged
        /// <summary>
        /// Bindings attach here; RaisePropertyChanged calls it only when at least one handler is
        /// attached.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion Implement INotifyPropertyChanged
    }
}
