/*
 * Backs a settings screen that maps each sub-department to a chart-of-accounts entry, an account
 * classification and a QuickBooks sync flag. Loading the view starts three separate server
 * requests for sub-departments, accounts and classifications; each reply is applied on the WPF
 * dispatcher and relinks every sub-department row to whichever account and classification lists
 * are current at that moment. Picking a row through the edit command copies its values into the
 * shared selection properties and locks the department and sub-department selectors. Add and
 * edit-save build the same payload from those selections, post it, and on success reset the form
 * and reload the sub-department list.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    public class ManageSubDepartmentViewModel : ViewModelBase
    {
        /// <summary>
        /// Accounts and AccountClassifications start as empty collections rather than null, so
        /// PopulateSubDepartment and the selection lookups can enumerate them even when the
        /// sub-department reply arrives before the account lists.
        /// </summary>
        public ManageSubDepartmentViewModel()
        {
            Accounts = new ObservableCollection<ChartOfAccounts>();
            AccountClassifications = new ObservableCollection<ChartOfAccountClassifications>();
            ViewLoadedCommand = new DelegateCommand(this.ViewLoadedHandler);
            QuickbookSyncCommand = new DelegateCommand(OnQuickbookSync);
            EditSubDepartmentCommand = new DelegateCommand<object>(OnEditSubDepartment);
            AddCommand = new DelegateCommand(OnAdd);
            EditSaveCommand = new DelegateCommand(OnEditSave);
            CancelCommand = new DelegateCommand(OnCancel);
            this.SubDepartmentChangedCommand = new DelegateCommand(this.OnSubDepartmentChanged);



        }

        #region Commands

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand QuickbookSyncCommand { get; set; }
        public ICommand EditSeasonCommand { get; set; }
        public ICommand CancelSeasonCommand { get; set; }
        public ICommand DeleteSeasonCommand { get; set; }
        public ICommand UpdateSeasonCommand { get; set; }
        public ICommand EditSubDepartmentCommand { get; set; }
        public ICommand DeleteSubDepartmentCommand { get; set; }
        public ICommand AddCommand { get; set; }
        public ICommand EditSaveCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand SubDepartmentChangedCommand { get; set; }
        #endregion

        #region Properties
        private bool isEditCategoryVisible;
        /// <summary>
        /// Starts true so the department and sub-department selectors are usable;
        /// OnEditSubDepartment turns it off and OnCancel or a successful edit-save turns it back
        /// on.
        /// </summary>
        private bool isComboboxEnable = true;
        /// <summary>
        /// Holds the row passed to OnEditSubDepartment; it is only read while that method copies
        /// the row's values into the selection properties.
        /// </summary>
        private SubDepartment subDepartmentForEdit;
        public bool IsEditCategoryVisible
        {
            get { return isEditCategoryVisible; }
            set
            {
                isEditCategoryVisible = value;
                RaisePropertyChanged(nameof(IsEditCategoryVisible));
            }
        }
        public bool IsComboboxEnable
        {
            get { return isComboboxEnable; }
            set
            {
                isComboboxEnable = value;
                RaisePropertyChanged(nameof(IsComboboxEnable));
            }
        }

        public SubDepartment SubDepartmentForEdit
        {
            get { return subDepartmentForEdit; }
            set
            {
                subDepartmentForEdit = value;
                RaisePropertyChanged(nameof(SubDepartmentForEdit));
            }
        }
        private ObservableCollection<SubDepartment> subDepartmentsList;

        /// <summary>
        /// Flat list of every sub-department returned by GetSubDepartment; each item also carries
        /// its own AccountNames, ClassNames and selected account and classification, which the
        /// three loaders keep in step.
        /// </summary>
        public ObservableCollection<SubDepartment> SubDepartmentsList
        {
            get { return subDepartmentsList; }
            set
            {
                subDepartmentsList = value;
                RaisePropertyChanged(nameof(SubDepartmentsList));
            }
        }
        private ObservableCollection<Department> departmentsList;
        /// <summary>
        /// Departments from the same reply, each with its nested SubDepartments;
        /// OnEditSubDepartment searches it by name to find the row's department.
        /// </summary>
        public ObservableCollection<Department> DepartmentsList
        {
            get { return departmentsList; }
            set
            {
                departmentsList = value;
                RaisePropertyChanged(nameof(DepartmentsList));
            }
        }
        private ObservableCollection<NewDepartment> departments;
        public ObservableCollection<NewDepartment> Departments
        {
            get { return departments; }
            set
            {
                departments = value;
                RaisePropertyChanged(nameof(Departments));
            }
        }
        private Department selectedDepartment;
        public Department SelectedDepartment
        {
            get { return selectedDepartment; }
            set
            {
                selectedDepartment = value;
                RaisePropertyChanged(nameof(SelectedDepartment));
            }
        }

        private SubDepartment selectedSubDepartment;
        public SubDepartment SelectedSubDepartment
        {
            get { return selectedSubDepartment; }
            set
            {
                selectedSubDepartment = value;
                RaisePropertyChanged(nameof(SelectedSubDepartment));
            }
        }
        /// <summary>
        /// Nullable so a three-state check box can bind to it; it starts false, and a null value is
        /// sent as false by OnAdd and OnEditSave.
        /// </summary>
        private bool? isQuickbookSync = false;

        public bool? IsQuickbookSync
        {
            get { return isQuickbookSync; }
            set
            {
                isQuickbookSync = value;
                RaisePropertyChanged(nameof(IsQuickbookSync));
            }
        }
        private ObservableCollection<POSApp.Data.DataModels.Settings.ChartOfAccounts> accounts;

        /// <summary>
        /// After LoadAccounts runs, index 0 is always the "-- Select --" placeholder, and OnAdd,
        /// OnEditSave and OnCancel all rely on that position.
        /// </summary>
        public ObservableCollection<POSApp.Data.DataModels.Settings.ChartOfAccounts> Accounts
        {
            get { return accounts; }
            set
            {
                accounts = value;
                RaisePropertyChanged(nameof(Accounts));
            }
        }

        private POSApp.Data.DataModels.Settings.ChartOfAccounts selectedAccount;

        public POSApp.Data.DataModels.Settings.ChartOfAccounts SelectedAccount
        {
            get { return selectedAccount; }
            set
            {
                selectedAccount = value;
                RaisePropertyChanged(nameof(SelectedAccount));
            }
        }
        private ObservableCollection<POSApp.Data.DataModels.Settings.ChartOfAccountClassifications> accountClassifications;

        public ObservableCollection<POSApp.Data.DataModels.Settings.ChartOfAccountClassifications> AccountClassifications
        {
            get { return accountClassifications; }
            set
            {
                accountClassifications = value;
                RaisePropertyChanged(nameof(AccountClassifications));
            }
        }

        private POSApp.Data.DataModels.Settings.ChartOfAccountClassifications selectedAccountClassification;

        public POSApp.Data.DataModels.Settings.ChartOfAccountClassifications SelectedAccountClassification
        {
            get { return selectedAccountClassification; }
            set
            {
                selectedAccountClassification = value;
                RaisePropertyChanged(nameof(SelectedAccountClassification));
            }
        }
        private bool isBusy;

        /// <summary>
        /// One flag shared by every request in this class: each loader sets it when it starts and
        /// clears it when its own reply is handled, so the first reply to finish clears it.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                this.RaisePropertyChanged(nameof(IsBusy));
            }

        }
        #endregion

        #region event handler

        /// <summary>
        /// The three requests are started one after another without waiting, and their replies can
        /// arrive in any order. Each loader relinks the sub-department rows to the current lists,
        /// so the last reply to finish leaves every row with complete account and classification
        /// lists.
        /// </summary>
        private void ViewLoadedHandler()
        {
            PopulateSubDepartment();
            LoadAccountClassification();
            LoadAccounts();
            IsQuickbookSync = false;
        }
        /// <summary>
        /// Puts the form back to its initial state: the placeholder entries are selected, sync is
        /// off, the selectors are unlocked and the edit panel is hidden. The list is reloaded from
        /// the server, which drops any unsaved changes made to the rows.
        /// </summary>
        private void OnCancel()
        {
            SelectedAccountClassification = AccountClassifications.FirstOrDefault();
            SelectedAccount = Accounts.FirstOrDefault();
            IsQuickbookSync = false;
            IsComboboxEnable = true;
            PopulateSubDepartment();
            IsEditCategoryVisible = false;
        }
        /// <summary>
        /// Sends the current selections as an update for the selected sub-department. A null
        /// department or sub-department stops the save with a message before any request is made.
        /// </summary>
        private void OnEditSave()
        {
            try
            {
                IsBusy = true;
                if (SelectedDepartment == null)
                {
                    System.Windows.Forms.MessageBox.Show("Please select department.", "SubDepartment", System.Windows.Forms.MessageBoxButtons.OK);
                    IsBusy = false;
                    return;
                }
                if (SelectedSubDepartment == null)
                {
                    System.Windows.Forms.MessageBox.Show("Please select subdepartment.", "SubDepartment", System.Windows.Forms.MessageBoxButtons.OK);
                    IsBusy = false;
                    return;
                }
                // Index 0 of Accounts is always the "-- Select --" placeholder inserted by
                // LoadAccounts, so choosing it clears its Id and the request carries a null
                // account.
                if (Accounts.Count > 0 && SelectedAccount == Accounts[0])
                {
                    SelectedAccount.Id = null;
                }
                // The classification list follows the same index-0 placeholder rule, which
                // LoadAccountClassification sets up.
                if (AccountClassifications.Count > 0 && SelectedAccountClassification == AccountClassifications[0])
                {
                    SelectedAccountClassification.Id = null;
                }
                

               
                // The club comes from the globally selected course, the same source the loaders
                // use, so reads and writes target the same club.
                var club=ApplicationData.Instance.SelectedCourse.Club.ClubId;
                var account=SelectedAccount?.Id;
                var classification=SelectedAccountClassification?.Id;
                // The sub-department is identified to the server by its CourseMenuID together with
                // the constant table name on the next line.
                var menuId = SelectedSubDepartment.CourseMenuID;
                var menuTableName = "GF_CourseMenu";
                // Turns a null flag into false so the server never receives a missing value: null
                // gives false, true gives true. The result stays a bool?.
                var isQuickbookSync = IsQuickbookSync.HasValue ? IsQuickbookSync : false;
                var deviceKey = "Sub Department";
                // OnAdd builds an object with exactly this shape; only the POSDataAccess method
                // that receives it differs.
                var data = new {
                    club = club,
                    account = account,
                    classification = classification,
                    menuId = menuId,
                    menuTableName = menuTableName,
                    isQuickbookSync = isQuickbookSync,
                    deviceKey = deviceKey
                };
                POSDataAccess.EditSaveSubDepartmentData(data, (xx) =>
                {
                    // On an unauthorized reply the user is logged out and nothing else in the form
                    // changes.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The reply handling is moved onto the UI dispatcher because it changes
                        // bound properties and replaces collections that the view observes.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var content = xx.Content;
                            var jsonString = JsonConvert.DeserializeObject<InventoryCategoryResponseBody>(xx.Content);
                            // Reselecting the first entries puts the placeholders back, because
                            // each list's index 0 is the "-- Select --" item.
                            SelectedAccount = Accounts.FirstOrDefault();
                            SelectedAccountClassification = AccountClassifications.FirstOrDefault();
                            IsEditCategoryVisible = false;
                            IsComboboxEnable = true;
                            IsQuickbookSync = false;
                            // Reloading shows the saved row with its new values. The reload sets
                            // IsBusy again and clears it when its own reply arrives, which ends
                            // the busy state that started at the top of this method.
                            PopulateSubDepartment();
                            POSApp.Common.AlertManager.ShowAlert("SubDepartment updated successfully");
                        }));
                    }
                    else
                    {
                        // Any status other than OK or Unauthorized goes to the shared error
                        // handler, and the form keeps its current selections so the user can try
                        // again.
                        HandleUnprocessableResponseErrorMessage(true);
                        IsBusy = false;
                        return;
                    }
                });
            }
            catch (Exception ex)
            {
                // Catches exceptions thrown while the payload is built and the request is started,
                // for example when no course or club is selected, and passes the exception's
                // message on.
                HandleResponseMessage(ex.Message);
            }
        }
        /// <summary>
        /// Creates the link for the selected sub-department, with the same checks, placeholder
        /// handling and payload as OnEditSave but a different endpoint and a different success
        /// message.
        /// </summary>
        private void OnAdd()
        {
            try
            {
                IsBusy = true;
                if (SelectedDepartment == null)
                {
                    System.Windows.MessageBox.Show("Please select department.", "Add Category");
                    IsBusy = false;
                    return;
                }
                if (SelectedSubDepartment == null)
                {
                    System.Windows.MessageBox.Show("Please select subdepartment.", "Add Category");
                    IsBusy = false;
                    return;
                }
                if (Accounts.Count > 0 && SelectedAccount == Accounts[0])
                {
                    SelectedAccount.Id = null;
                }
                if (AccountClassifications.Count > 0 && SelectedAccountClassification == AccountClassifications[0])
                {
                    SelectedAccountClassification.Id = null;
                }
                var club = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                var account = SelectedAccount?.Id;
                var classification = SelectedAccountClassification?.Id;
                var menuId = SelectedSubDepartment.CourseMenuID;
                var menuTableName = "GF_CourseMenu";
                var isQuickbookSync = IsQuickbookSync.HasValue ? IsQuickbookSync : false;
                var deviceKey = "Sub Department";
                var data = new
                {
                    club = club,
                    account = account,
                    classification = classification,
                    menuId = menuId,
                    menuTableName = menuTableName,
                    isQuickbookSync = isQuickbookSync,
                    deviceKey = deviceKey
                };
                // On success the handler resets the form like OnEditSave but leaves
                // IsComboboxEnable unchanged, since the add path never locks the selectors.
                POSDataAccess.AddSubDepartmentData(data, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var content = xx.Content;
                            var jsonString = JsonConvert.DeserializeObject<InventoryCategoryResponseBody>(xx.Content);
                            SelectedAccount = Accounts.FirstOrDefault();
                            SelectedAccountClassification = AccountClassifications.FirstOrDefault();
                            IsQuickbookSync = false;
                            IsEditCategoryVisible = false;
                            PopulateSubDepartment();
                            POSApp.Common.AlertManager.ShowAlert("SubDepartment added successfully");
                        }));
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                        IsBusy = false;
                        return;
                    }
                });
            }
            catch (Exception ex)
            {
                HandleResponseMessage(ex.Message);
            }
        }
        /// <summary>
        /// Loads one row into the form for editing. Department and sub-department are matched by
        /// name, while account and classification are matched by Id. The selectors are then locked
        /// so the row being edited cannot be swapped while the edit panel is open.
        /// </summary>
        private void OnEditSubDepartment(object obj)
        {
            IsBusy = true;
            SubDepartmentForEdit = obj as SubDepartment;
            var departmentName = SubDepartmentForEdit.Department;
            var subDepartmentName = SubDepartmentForEdit.Name;
            var accountName = SubDepartmentForEdit.SelectedAccount?.Id;
            var classificationName = SubDepartmentForEdit.SelectedAccountClassification?.Id;
            IsQuickbookSync = SubDepartmentForEdit.IsQuickBookSync;
            // Example: a row whose Department is "Food" selects the DepartmentsList entry named
            // "Food". The next line then looks only inside that department's SubDepartments, so
            // two sub-departments with the same name in different departments stay apart.
            SelectedDepartment = DepartmentsList.FirstOrDefault(x => x.Name == departmentName);
            SelectedSubDepartment = SelectedDepartment.SubDepartments.FirstOrDefault(x=>x.Name==subDepartmentName);
            // A row with no account has a null Id here. That matches the placeholder, whose Id is
            // unset, so the form shows "-- Select --".
            SelectedAccount = Accounts.FirstOrDefault(x => x.Id == accountName);
            SelectedAccountClassification = AccountClassifications.FirstOrDefault(x => x.Id == classificationName);
            IsComboboxEnable = false;
            IsEditCategoryVisible = true;
            IsBusy = false;
        }
       
        /// <summary>
        /// Runs when the sub-department selector changes and fills the account, classification and
        /// sync fields from that sub-department's stored values.
        /// </summary>
        private void OnSubDepartmentChanged()
        {
            if (SelectedSubDepartment != null)
            {
                var selectedData = SelectedSubDepartment;
                // The selected item comes from the department's nested SubDepartments, not from
                // SubDepartmentsList, so the stored mapping is found by matching Name against the
                // flat list.
                var d = SubDepartmentsList.FirstOrDefault(c => c.Name == selectedData.Name);
                var AccountClassificationId = d.ChartOfAccountClassificationId;
                var accountid = d.ChartOfAccountId;
                // Example: if the matched entry has ChartOfAccountId 12, the account in Accounts
                // with Id 12 is selected. If no account has that Id, SelectedAccount becomes null.
                SelectedAccount = Accounts.FirstOrDefault(x => x.Id == accountid);
                SelectedAccountClassification = AccountClassifications.FirstOrDefault(x => x.Id == AccountClassificationId);
                IsQuickbookSync = d.IsQuickBookSync;
            }
        }
        private void OnCancel(object obj)
        {
            ViewLoadedHandler();
        }
        /// <summary>
        /// Fetches the club's chart of accounts, replaces Accounts with a new collection, and
        /// relinks every sub-department row to it.
        /// </summary>
        private void LoadAccounts()
        {
            IsBusy = true;
            POSDataAccess.GetAccounts(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    if (xx.Content != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var responseData=JsonConvert.DeserializeObject<ChartofAccountsResponseBody>(xx.Content);
                            if(responseData.Record!=null)
                            {
                            Accounts = new ObservableCollection<ChartOfAccounts>(responseData.Record.ChartOfAccounts);
                            // The placeholder has no Id and always sits at index 0. Selecting it
                            // stands for "no account", and OnAdd and OnEditSave check for it by
                            // that position.
                            Accounts.Insert(0, new ChartOfAccounts { Name = "-- Select --" });
                            SelectedAccount = Accounts.FirstOrDefault();
                           // SubDepartmentsList is null when this reply arrives before the first
                           // sub-department load, and the rows are then linked by
                           // PopulateSubDepartment instead. When it is present, each row gets the
                           // new list and has its selected account and classification found again
                           // by Id.
                           if (SubDepartmentsList != null)
                           {
                               foreach (var item in SubDepartmentsList)
                               {
                                    item.AccountNames = Accounts;
                                    item.ClassNames = AccountClassifications;
                                    item.SelectedAccountClassification = AccountClassifications.Where(x => x.Id == item.ChartOfAccountClassificationId).FirstOrDefault();
                                    item.SelectedAccount = Accounts.Where(x => x.Id == item.ChartOfAccountId).FirstOrDefault();
                                }
                           }
                            }
                            // Runs even when Record is null, so a reply without records clears the
                            // busy state and leaves the current lists as they are.
                            IsBusy = false;
                        }));
                    }
                }
                else
                {
                    // Non-OK replies, other than Unauthorized, are reported through the shared
                    // error handler and leave Accounts unchanged.
                    HandleUnprocessableResponseErrorMessage(true);
                    IsBusy = false;
                }
            });
        }
        /// <summary>
        /// Does the same as LoadAccounts for account classifications, but also checks the nested
        /// classification list for null and reports the server's message when the data is missing.
        /// </summary>
        private void LoadAccountClassification()
        {
            IsBusy = true;
            POSDataAccess.GetAccountClassifications(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    if (xx.Content != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var responseData = JsonConvert.DeserializeObject<ChartofAccountClassificationResponseBody>(xx.Content);
                            if (responseData.Record != null)
                            {
                                // A Record without a classification list leaves the current
                                // collection in place and shows the response message instead.
                                if (responseData.Record.ChartOfAccountClassifications != null)
                                {
                                    AccountClassifications = new ObservableCollection<ChartOfAccountClassifications>(responseData.Record.ChartOfAccountClassifications);
                                    AccountClassifications.Insert(0, new ChartOfAccountClassifications { Name = "-- Select --" });
                                    SelectedAccountClassification = AccountClassifications.FirstOrDefault();
                                    if (SubDepartmentsList != null)
                                    {
                                        foreach (var item in SubDepartmentsList)
                                        {
                                            item.AccountNames = Accounts;
                                            item.ClassNames = AccountClassifications;
                                            item.SelectedAccountClassification = AccountClassifications.Where(x => x.Id == item.ChartOfAccountClassificationId).FirstOrDefault();
                                            item.SelectedAccount = Accounts.Where(x => x.Id == item.ChartOfAccountId).FirstOrDefault();
                                        }
                                    }
                                    else
                                    {
                                        // Reached when sub-departments have not loaded yet. The
                                        // response message is shown and the lambda returns at
                                        // once, which skips the IsBusy reset below.
                                        HandleResponseMessage(responseData.Message);
                                        return;
                                    }
                                }
                                else
                                {
                                    HandleResponseMessage(responseData.Message);
                                }
                            }
                            IsBusy = false;
                        }));
                    }
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                    IsBusy = false;
                }
            });
        }

        private void OnQuickbookSync()
        {     
        }

        /// <summary>
        /// Fetches sub-departments and departments for the club, the one request whose reply builds
        /// both lists that the selectors and row editing use.
        /// </summary>
        private void PopulateSubDepartment()
        {
            try
            {
                IsBusy = true;
                POSDataAccess.GetSubDepartment(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (xx.Content != null)
                            {
                                var reqJsonString = JsonConvert.DeserializeObject<SubDepartmentResponseBody>(xx.Content);
                                if (reqJsonString.Record != null && reqJsonString.Record.SubDepartments != null)
                                {
                                    // Both collections come from the same reply, so the nested
                                    // department lists and the flat list describe the same set of
                                    // sub-departments at the time of the request.
                                    SubDepartmentsList = new ObservableCollection<SubDepartment>(reqJsonString.Record.SubDepartments);
                                    DepartmentsList = new ObservableCollection<Department>(reqJsonString.Record.Departments);
                                    // If the accounts or classifications have not loaded yet,
                                    // these lookups run against the empty or placeholder-only
                                    // collections and give null. The later loader fills them in
                                    // when its reply arrives.
                                    foreach (var item in SubDepartmentsList)
                                    {
                                        item.AccountNames = Accounts;
                                        item.ClassNames = AccountClassifications;
                                        item.SelectedAccountClassification = AccountClassifications.Where(x => x.Id == item.ChartOfAccountClassificationId).FirstOrDefault();
                                        item.SelectedAccount = Accounts.Where(x => x.Id == item.ChartOfAccountId).FirstOrDefault();
                                    }
                                    IsBusy = false;
                                }
                            }
                            // Clears the busy state even when the content or Record is missing, so
                            // an empty reply does not leave the screen marked busy.
                            IsBusy = false;
                        }));
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                        IsBusy = false;
                        return;
                    }
                });
            }
            catch (Exception ex)
            {
                HandleResponseMessage(ex.Message);
            }
        }

        #endregion
    }
}
