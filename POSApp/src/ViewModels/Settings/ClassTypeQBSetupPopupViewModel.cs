/*
 * A popup view model that edits one class type's chart-of-account mapping rows at the currently
 * selected club. The constructor fetches the account choices first, and only that callback loads
 * the mapping rows, so every row can be matched to an account object by CreditChartofAccountID.
 * Rows are edited inline: IsReadOnlyModeRow switches a row between display and edit, and ID 0
 * marks a row not yet saved. Save, Cancel and Delete each end by reloading the rows from the
 * server. After each load the Add button is enabled only when the row list is empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;


namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared gives each import its own instance, so the row list, account list and busy flag
    /// belong to one popup.
    /// </summary>
    [Export(typeof(ClassTypeQBSetupPopupViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class ClassTypeQBSetupPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Rows for this class type, replaced wholesale on each successful load and changed in
        /// place by Add, Edit, Cancel and Save.
        /// </summary>
        private ObservableCollection<ClassTypeClub> _ClassTypeClubList = new ObservableCollection<ClassTypeClub>();
         /// <summary>
         /// Account choices for the rows; lookups by Id on this list fill each row's
         /// SelectedChartOfAccount.
         /// </summary>
         private ObservableCollection<CustomPaymentTypeChartOfAccounts> chartOfAccountsList = new ObservableCollection<CustomPaymentTypeChartOfAccounts>();

        #region EventAggregator
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        #endregion
        #region Commands
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddClassTypeQBSetupCommand { get; set; }
        public ICommand EditClassTypeQBSetupCommand { get; set; }
        public ICommand SaveClassTypeQBSetupCommand { get; set; }
        public ICommand CancelClassTypeQBSetupCommand { get; set; }
        public ICommand DeleteClassTypeQBSetupCommand { get; set; }
        #endregion
        #region Properties
        public ClassType ClassType { get => this.GetPropertyValue<ClassType>(); set => this.SetPropertyValue(value); }
        public ClassType SelectedClassType { get => this.GetPropertyValue<ClassType>(); set => this.SetPropertyValue(value); }
        public bool IsBusy { get { return this.GetPropertyValue<bool>(); } set { this.SetPropertyValue(value); } }
        public string ClassTypeClubTitle { get { return this.GetPropertyValue<string>(); } set { this.SetPropertyValue(value); } }
        public bool IsReadOnlyModeRow { get { return this.GetPropertyValue<bool>(); } set { this.SetPropertyValue(value); } }
        public ObservableCollection<ClassTypeClub> ClassTypeClubList
        {
            get => _ClassTypeClubList;
            set
            {
                _ClassTypeClubList = value;
                RaisePropertyChanged(nameof(ClassTypeClubList));
            }
        }
        public ObservableCollection<CustomPaymentTypeChartOfAccounts> ChartOfAccountsList
        {
            get => chartOfAccountsList;
            set
            {
                chartOfAccountsList = value;
                RaisePropertyChanged(nameof(ChartOfAccountsList));
            }
        }
        /// <summary>
        /// Starts true and is recomputed after every successful row load, so Add is offered only
        /// when no row exists.
        /// </summary>
        private bool isAddButtonEnabled = true;
        public bool IsAddButtonEnabled
        {
            get => isAddButtonEnabled;
            set
            {
                isAddButtonEnabled = value;
                RaisePropertyChanged(nameof(IsAddButtonEnabled));
            }
        }
        #endregion

        [ImportingConstructor]
        public ClassTypeQBSetupPopupViewModel(ClassType classType)
        {
            ClassType = classType;
            // classType is dereferenced here, so a null argument throws during construction.
            ClassTypeClubTitle = "Chart of Accounts For " + classType.ClassTypeName;
            InitCommand();
        }
         
        #region Implementation
        private void InitCommand()
        {
            // Starts the network load during construction, before any view-loaded event; the row
            // load is chained from this call's callback rather than started here.
            LoadChartOfAccounts();

            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            AddClassTypeQBSetupCommand = new DelegateCommand(Add);
            EditClassTypeQBSetupCommand = new DelegateCommand<ClassTypeClub>(Edit);
            SaveClassTypeQBSetupCommand = new DelegateCommand<ClassTypeClub>(Save);
            CancelClassTypeQBSetupCommand = new DelegateCommand<ClassTypeClub>(Cancel);
            DeleteClassTypeQBSetupCommand = new DelegateCommand<ClassTypeClub>(Delete);
        }

        /// <summary>
        /// Intentionally empty; all loading is already under way from the constructor.
        /// </summary>
        private void ViewLoaded()
        {
        }
         
        private void LoadChartOfAccounts()
        {
            try
            {
                // The callback runs when the request completes; Unauthorized logs out, any other
                // non-OK status shows a generic error, and only OK reaches the dispatcher block.
                POSDataAccess.GetChartOfAccounts(ApplicationData.Instance.SelectedCourse.Club.ClubId, async x =>
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (x.StatusCode != HttpStatusCode.OK)
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                        return;
                    }

                    // Collection changes are marshalled to the UI thread because bound
                    // ObservableCollections must be changed there.
                    await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // Null content becomes an empty string, for which Newtonsoft returns null,
                        // hence the null check that follows.
                        var response = JsonConvert.DeserializeObject<CustomPaymentTypeChartOfAccountsBody>(x.Content ?? string.Empty);
                        if (response == null)
                            return;
                        // On a non-success status the row list is never loaded, so
                        // ClassTypeClubList stays empty.
                        if (response.Status == 1)
                        {
                            // When Status is 1, Record is assumed non-null; a missing account list
                            // gives an empty list instead of null.
                            if (response.Record.ChartOfAccounts != null)
                            {
                                ChartOfAccountsList = new ObservableCollection<CustomPaymentTypeChartOfAccounts>(response.Record.ChartOfAccounts);
                            }
                            else
                            {
                                ChartOfAccountsList = new ObservableCollection<CustomPaymentTypeChartOfAccounts>();
                            }
                        }
                        else
                        {
                            AlertManager.ShowAlert(response.Message, null, 2000);
                            return;
                        }
                        // Rows are loaded only after ChartOfAccountsList is set, so the Id lookup
                        // inside LoadClassTypeQBSetup finds the account objects.
                        LoadClassTypeQBSetup();
                    }));


                });
            }
            catch (Exception ex)
            {
                // Catches only exceptions thrown while starting the request; exceptions inside the
                // async callback do not reach this handler.
                AlertManager.ShowAlert(ex.Message, null, 2000);
            }
        }


        /// <summary>
        /// Public so other code can force a refresh. IsBusy is set here and cleared on the
        /// Unauthorized, OK and exception paths.
        /// </summary>
        public void LoadClassTypeQBSetup()
        {
            IsBusy = true;
            try
            {
                // Uses the class type given to the constructor, not SelectedClassType.
                var classTypeId = ClassType.ID;
                POSDataAccess.GetClassTypeClub(ApplicationData.Instance.SelectedCourse.Club.ClubId, classTypeId, async xx =>                
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Deserialized on the callback thread; only the collection work is sent to
                        // the dispatcher.
                        DClassTypeQBSetupListResponse result = JsonConvert.DeserializeObject<DClassTypeQBSetupListResponse>(xx.Content);
                        await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                        if (result.Record != null)
                        {
                            // A new collection is assigned so the setter raises PropertyChanged
                            // and the view rebinds to the fresh server rows.
                            ClassTypeClubList = new ObservableCollection<ClassTypeClub>();
                            foreach (var rule in result.Record)
                            {
                                // Example: CreditChartofAccountID 5 picks the account with Id 5,
                                // or null if none matches; 0 leaves SelectedChartOfAccount as
                                // deserialized.
                                if (rule.CreditChartofAccountID > 0)
                                {
                                    rule.SelectedChartOfAccount = ChartOfAccountsList.FirstOrDefault(x => x.Id == rule.CreditChartofAccountID); ;
                                }
                                ClassTypeClubList.Add(rule);
                            }
                        }
                        else
                        {
                                 // A null Record shows the server message and leaves the current
                                 // list untouched.
                                 HandleResponseMessage(result.Message);
                                IsBusy = false;
                                return;
                            }
                        }));
                        // Runs once the dispatcher call finishes; if Record was null, ClassTypeClubList
                        // is the previous or initial empty list here.
                        IsBusy = false;
                        // Example: one loaded row gives Count 1, so Add is disabled; an empty list
                        // turns it back on.
                        if (ClassTypeClubList.Count > 0)
                        {
                            IsAddButtonEnabled = false;
                        }
                        else
                        {
                            IsAddButtonEnabled = true;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // Like the accounts load, only synchronous failures while starting the request
                // land here.
                HandleResponseMessage(ex.Message);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Allows only one unsaved row at a time: if an ID 0 row already exists, Add does nothing.
        /// </summary>
        private void Add()
        {
            foreach (var item in ClassTypeClubList)
            {
                if (item.ID == 0)
                {
                    return;
                }
                else if (!item.IsReadOnlyModeRow)
                {
                    // Reverts any other saved row left in edit mode; for ID above 0, Cancel does
                    // not remove the row, so the loop can go on.
                    Cancel(item);
                }
            }

            // The new row defaults to the first account, or null when no accounts loaded, which
            // Save then rejects.
            var model = new ClassTypeClub()
            {
                ClassTypeID = ClassType.ID,
                ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SelectedChartOfAccount = ChartOfAccountsList.FirstOrDefault(),
                IsReadOnlyModeRow = false
            };
            // Inserted at the top in edit mode; its ID stays 0 until Save.
            ClassTypeClubList.Insert(0, model);
        }
        
        /// <summary>
        /// ID 0 creates a record and a positive ID updates one; SelectedChartOfAccount must be set
        /// or nothing is saved.
        /// </summary>
        private void Save(ClassTypeClub classTypeClub)
        {
            // New rows take ClassTypeID from the constructor's ClassType, so this guard fails only
            // if that ID is not positive.
            if (classTypeClub.ClassTypeID <= 0)
            {
                AlertManager.ShowAlert("ClassTypeID is invalid", null, 2000);
                return;
            }
            if (classTypeClub.SelectedChartOfAccount == null)
            {
                AlertManager.ShowAlert("Chart of Account is not selected", null, 2000);
                return;
            }
            IsBusy = true;
            // ClassTypeClubID 0 asks the server to create a record; a positive ID updates that
            // record.
            var requestValue = new
            {
                ClassTypeClubID = classTypeClub.ID,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                CreditChartofAccountID = classTypeClub.SelectedChartOfAccount.Id,
                ClassTypeID = classTypeClub.ClassTypeID
            };
            POSDataAccess.AddUpdateClassTypeClub(requestValue, async xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<ClassTypeQBSetupResponse>(xx.Content);
                    // Record is read before the status check, but it is used only when Status is
                    // 1.
                    var classtypeclub = response.Record;
                    if (response.Status != 1)
                    {
                        IsBusy = false;
                        AlertManager.ShowAlert(response.Message, null, 2000);
                        return;
                    }
                    await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        if (classtypeclub != null)
                        {
                            foreach (var item in ClassTypeClubList)
                            {
                                // The row whose ID matches the returned record takes its account
                                // ID, looks up the account object and returns to read-only mode.
                                if (item.ID == classtypeclub.ID)
                                {
                                    item.ClassTypeID = classtypeclub.ClassTypeID;
                                    item.CreditChartofAccountID = classtypeclub.CreditChartofAccountID;
                                    if (classtypeclub.CreditChartofAccountID > 0)
                                    {
                                        item.SelectedChartOfAccount = ChartOfAccountsList.FirstOrDefault(x => x.Id == classtypeclub.CreditChartofAccountID);
                                    }
                                    item.IsReadOnlyModeRow = true;
                                    AlertManager.ShowAlert("Chart of Account Updated Successfully", null, 2000);
                                }
                                else
                                {
                                    item.ID = classtypeclub.ID;
                                    item.ClassTypeID = classtypeclub.ClassTypeID;
                                    item.CreditChartofAccountID = classtypeclub.CreditChartofAccountID;
                                    if (classtypeclub.CreditChartofAccountID > 0)
                                    {
                                        item.SelectedChartOfAccount = ChartOfAccountsList.FirstOrDefault(x => x.Id == classtypeclub.CreditChartofAccountID);
                                    }
                                    item.IsReadOnlyModeRow = true;
                                    AlertManager.ShowAlert("Chart of Account Added Successfully", null, 2000);
                                }
                            }
                            // Reloads from the server after the in-place updates, so the list ends
                            // up matching the stored records and Add is re-evaluated.
                            LoadClassTypeQBSetup();
                            IsBusy = false;

                        }
                        else
                        {
                            IsBusy = false;
                            return;
                        }
                    }));
                }
            });
        }

        /// <summary>
        /// Before a row enters edit mode, the loop reverts every other row that is being edited.
        /// </summary>
        private void Edit(ClassTypeClub classTypeClub)
        {
            foreach (var item in ClassTypeClubList)
            {
                if (item.ID == 0)
                {
                    // An unsaved row is removed from the list, and the method returns at once
                    // because the collection changed during enumeration; the clicked row stays
                    // read-only.
                    Cancel(item);
                    return;
                }
                else if (!item.IsReadOnlyModeRow)
                {
                    Cancel(item);
                }
            }

            // Re-resolves the account object from CreditChartofAccountID, giving null if no
            // account matches.
            classTypeClub.SelectedChartOfAccount = ChartOfAccountsList.FirstOrDefault(x=> x.Id == classTypeClub?.CreditChartofAccountID);
            // Snapshot of the editable values; Cancel restores from it, so Cancel on a saved row
            // relies on Edit having run first.
            classTypeClub.CloneDiscountRule = new ClassTypeClub()
            {
                ClassTypeID = classTypeClub.ClassTypeID,
                CreditChartofAccountID = classTypeClub.CreditChartofAccountID,
                SelectedChartOfAccount = classTypeClub.SelectedChartOfAccount
            };
            classTypeClub.IsReadOnlyModeRow = false;
        }
        
        private void Cancel(ClassTypeClub classTypeClub)
        {
            // Rows with ID 0 or less exist only in the list, so cancelling one removes it; saved
            // rows are restored from the snapshot that Edit took.
            if (classTypeClub.ID <= 0)
            {
                ClassTypeClubList.Remove(classTypeClub);
            }
            else
            {
                classTypeClub.ClassTypeID = classTypeClub.CloneDiscountRule.ClassTypeID;
                classTypeClub.CreditChartofAccountID = classTypeClub.CloneDiscountRule.CreditChartofAccountID;
                classTypeClub.SelectedChartOfAccount = classTypeClub.CloneDiscountRule.SelectedChartOfAccount;
            }
            classTypeClub.IsReadOnlyModeRow = true;
            // Reload discards any remaining local edits and re-evaluates the Add button.
            LoadClassTypeQBSetup();
        }

        /// <summary>
        /// Deletes by row ID on the server; the list changes only through the reload after a
        /// successful response.
        /// </summary>
        public void Delete(ClassTypeClub classTypeClub)
        {
            IsBusy = true;
            POSDataAccess.DeleteClassTypeClub(classTypeClub.ID, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Only Status and Message are read from the response, so the response type
                    // only needs those fields.
                    var response = JsonConvert.DeserializeObject<DiscountRuleResponse>(xx.Content);
                    if (response.Status != 1)
                    {
                        IsBusy = false;
                        AlertManager.ShowAlert(response.Message, null, 2000);
                    }
                    else
                    {
                        // The reload drops the deleted row; if it was the last row, the empty list
                        // re-enables Add.
                        LoadClassTypeQBSetup();
                        AlertManager.ShowAlert("Chart of Account Deleted Successfully", null, 2000);
                        IsBusy = false;
                    }
                }
            });

        }

        /// <summary>
        /// Required by IPartImportsSatisfiedNotification; does nothing because setup already
        /// happens in the constructor.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
        #endregion
    }
}
