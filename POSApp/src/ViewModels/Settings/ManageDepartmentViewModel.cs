/*
 * Loads a club's departments, its chart of accounts and its account classifications through
 * POSDataAccess, and lets the user link a department to one account, one classification and a
 * QuickBooks sync flag. ViewLoadedHandler starts the three loads. Each load's callback fills the
 * shared Accounts, AccountClassifications or DepartmentsList collections and repeats the step that
 * ties every DepartmentsList entry to those collections, so the links come out the same whichever
 * response arrives last. OnAdd and OnEditSave post the current selection for the selected club,
 * reset the inputs and call PopulateData again. OnEditRow and OnSelection fill the inputs from a
 * stored entry.
 */
using log4net;
using Microsoft.Practices.Prism.Commands;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using Rh.DateRange.Picker;
using RestSharp;
using Telerik.Windows.Controls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Input;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// View model for the department mapping screen. The view drives it through the ICommand
    /// properties and reads the observable properties, each of which raises PropertyChanged when
    /// set.
    /// </summary>
    public class ManageDepartmentViewModel : ViewModelBase
    {
        /// <summary>
        /// Entry passed to EditRowCommand. OnEditRow copies its values into the editable
        /// selections.
        /// </summary>
        private ManageDepartment selectedDepartmentForEdit;
        private bool isEditButtonsVisible;
        /// <summary>
        /// Departments the user can pick from, filled from Record.Departments. OnEditRow searches
        /// it by name.
        /// </summary>
        private ObservableCollection<ManageDepartment> departments;
        /// <summary>
        /// Entries from Record.DepartmentList, each holding its stored account id, classification
        /// id and sync flag. OnSelection searches it by department Id.
        /// </summary>
        private ObservableCollection<ManageDepartment> departmentsList;
        private ManageDepartment selectedDepartment;
        private object selectedSubDepartment;
        /// <summary>
        /// Nullable sync flag. OnAdd and OnEditSave send false unless it is exactly true.
        /// </summary>
        private bool? isQuickbookSync;
        private ObservableCollection<ChartOfAccounts> accounts;
        private ChartOfAccounts selectedAccount;
        private ObservableCollection<ChartOfAccountClassifications> accountClassifications;
        private ChartOfAccountClassifications selectedAccountClassification;
     
        private bool isBusy;
        /// <summary>
        /// Starts true and is set to false only while an existing entry is being edited, so the
        /// department choice stays fixed until save or cancel.
        /// </summary>
        private bool isComboboxEnable = true;
        /// <summary>
        /// Wires each command the view uses to its handler. The department-changed and edit-row
        /// commands take the view's argument as an object.
        /// </summary>
        public ManageDepartmentViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoadedHandler);
            EditRowCommand = new DelegateCommand<object>(OnEditRow);
            DepartmentChangedCommand= new DelegateCommand<object>(OnSelection);
            CancelCommand = new DelegateCommand(OnCancel);
            SaveDepartmentCommand = new DelegateCommand(OnAdd);
            EditSaveCommand = new DelegateCommand(OnEditSave);

        }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand QuickbookSyncCommand { get; set; }
        public ICommand EditRowCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand DeleteSeasonCommand { get; set; }
        public ICommand UpdateSeasonCommand { get; set; }
        public ICommand SaveDepartmentCommand { get; set; }
       
        public ICommand EditSaveCommand { get; set; }
        public ICommand DepartmentChangedCommand { get; set; }

        /// <summary>
        /// Bound to whether the department selector can be changed. OnEditRow clears it, and
        /// OnEditSave and OnCancel set it back.
        /// </summary>
        public bool IsComboboxEnable
        {
            get { return this.isComboboxEnable; }
            set
            {
                this.isComboboxEnable = value;
                RaisePropertyChanged(nameof(this.IsComboboxEnable));
            }
        }
       
        /// <summary>
        /// Gets or sets the SelectedDepartmentForEdit object value.
        /// </summary>
        public ManageDepartment SelectedDepartmentForEdit
        {
            get { return this.selectedDepartmentForEdit; }
            set
            {
                this.selectedDepartmentForEdit = value;
                RaisePropertyChanged(nameof(this.SelectedDepartmentForEdit));
            }
        }
        /// <summary>
        /// True only between OnEditRow and the next successful OnEditSave or OnCancel. The view
        /// uses it to choose between the add flow and the edit flow.
        /// </summary>
        public bool IsEditButtonsVisible
        {
            get { return this.isEditButtonsVisible; }
            set
            {
                this.isEditButtonsVisible = value;
                RaisePropertyChanged(nameof(this.IsEditButtonsVisible));
            }
        }
        
        /// <summary>
        /// Gets or sets the Departments object value.
        /// </summary>
        public ObservableCollection<ManageDepartment> Departments
        {
            get { return this.departments; }
            set
            {
                this.departments = value;
                RaisePropertyChanged(nameof(this.Departments));
            }
        }
        /// <summary>
        /// Gets or sets the DepartmentsList object value.
        /// </summary>
        public ObservableCollection<ManageDepartment> DepartmentsList
        {
            get { return this.departmentsList; }
            set
            {
                this.departmentsList = value;
                RaisePropertyChanged(nameof(this.DepartmentsList));
            }
        }
        /// <summary>
        /// Gets or sets the SelectedDepartment object value.
        /// </summary>
        public ManageDepartment SelectedDepartment
        {
            get { return this.selectedDepartment; }
            set
            {
                this.selectedDepartment = value;
                RaisePropertyChanged(nameof(this.SelectedDepartment));
            }
        }
        /// <summary>
        /// Gets or sets the SelectedSubDepartment object value.
        /// </summary>
        public object SelectedSubDepartment
        {
            get { return this.selectedSubDepartment; }
            set
            {
                this.selectedSubDepartment = value;
                RaisePropertyChanged(nameof(this.SelectedSubDepartment));
            }
        }
        /// <summary>
        /// Gets or sets the IsQuickbookSync value.
        /// </summary>
        public bool? IsQuickbookSync
        {
            get { return this.isQuickbookSync; }
            set
            {
                this.isQuickbookSync = value;
                RaisePropertyChanged(nameof(this.IsQuickbookSync));
            }
        }
        /// <summary>
        /// Gets or sets the Accounts object value.
        /// </summary>
        public ObservableCollection<ChartOfAccounts> Accounts
        {
            get { return this.accounts; }
            set
            {
                this.accounts = value;
                RaisePropertyChanged(nameof(this.Accounts));
            }
        }
        /// <summary>
        /// Gets or sets the SelectedAccount object value.
        /// </summary>
        public ChartOfAccounts SelectedAccount
        {
            get { return this.selectedAccount; }
            set
            {
                this.selectedAccount = value;
                RaisePropertyChanged(nameof(this.SelectedAccount));
            }
        }
        /// <summary>
        /// Gets or sets the AccountClassifications object value.
        /// </summary>
        public ObservableCollection<ChartOfAccountClassifications> AccountClassifications
        {
            get { return this.accountClassifications; }
            set
            {
                this.accountClassifications = value;
                RaisePropertyChanged(nameof(this.AccountClassifications));
            }
        }
        /// <summary>
        /// Gets or sets the SelectedAccountClassification object value.
        /// </summary>
        public ChartOfAccountClassifications SelectedAccountClassification
        {
            get { return this.selectedAccountClassification; }
            set
            {
                this.selectedAccountClassification = value;
                RaisePropertyChanged(nameof(this.SelectedAccountClassification));
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether an asynchronous operation is busy indicator.
        /// </summary>
        public bool IsBusy
        {
            get { return this.isBusy; }
            set
            {
                this.isBusy = value;
                RaisePropertyChanged(nameof(this.IsBusy));
            }
        }


        /// <summary>
        /// Creates empty collections before any request starts. This lets the linking loops in
        /// PopulateData, and the placeholder lookups in OnCancel, work on empty lists instead of
        /// null ones if they run before the account data arrives.
        /// </summary>
        private void ViewLoadedHandler()
        {
            Accounts = new ObservableCollection<ChartOfAccounts>();
            AccountClassifications = new ObservableCollection<ChartOfAccountClassifications>();
            IsEditButtonsVisible = false;
            LoadAccountClassification();
            LoadAccounts();
            PopulateData();
        }
        /// <summary>
        /// Fetches the department lists for the selected club and replaces both Departments and
        /// DepartmentsList with new collections. Any links made to the old entries are therefore
        /// rebuilt here.
        /// </summary>
        private void PopulateData()
        {
            this.IsBusy = true;
            try
            {
                POSDataAccess.GetDepartments(ApplicationData.Instance.SelectedCourse.Club.ClubId, result =>
               {
                   // An unauthorized response logs the user out and stops the callback without
                   // touching the current lists.
                   if (result.StatusCode == HttpStatusCode.Unauthorized)
                   {
                       LogoutonUnAuthorizedAccess();
                       this.IsBusy = false;
                       return;
                   }

                   else if (result.StatusCode == HttpStatusCode.OK)
                   {
                       var data = Newtonsoft.Json.JsonConvert.DeserializeObject<DepartmentResponseBody>(result.Content);


                       // A null Record means the server sent a message instead of data. That
                       // message is shown, and both lists keep their previous contents.
                       if (data.Record != null)
                       {
                           Departments = new ObservableCollection<ManageDepartment>(data.Record.Departments);
                           DepartmentsList = new ObservableCollection<ManageDepartment>(data.Record.DepartmentList);

                           // Each entry gets the shared account and classification collections as
                           // its choices. Its stored ids are then resolved to the matching
                           // objects, and an id with no match gives null. Example: an entry whose
                           // ChartOfAccountId is 7 gets the account with Id 7 as its
                           // SelectedAccount.
                           foreach (var item in DepartmentsList)
                           {
                               item.AccountNames = Accounts;
                               item.ClassNames = AccountClassifications;
                               item.SelectedAccountClassification = AccountClassifications.Where(x => x.Id == item.ChartOfAccountClassificationId).FirstOrDefault();
                               item.SelectedAccount = Accounts.Where(x => x.Id == item.ChartOfAccountId).FirstOrDefault();
                           }
                        }
                       else
                       {
                           this.HandleResponseMessage(data.Message);
                           this.IsBusy = false;
                       }

                       this.IsBusy = false;
                   }
                   else
                   {
                       // Any status other than OK or Unauthorized shows the generic
                       // unprocessable-response message.
                       this.HandleUnprocessableResponseErrorMessage(true);
                       this.IsBusy = false;
                   }


               });
            }

            catch (Exception ex)
            {
                // Shows the exception text and clears the busy flag so the screen does not stay
                // locked.
                this.HandleResponseMessage(ex.Message);
                this.IsBusy = false;
            }
        }
        /// <summary>
        /// Fetches the chart of accounts for the selected club and rebuilds Accounts with a
        /// placeholder at index 0. It relinks the department entries if they have already loaded.
        /// </summary>
        private void LoadAccounts()
        {
            this.IsBusy = true;
            try
            {
                POSDataAccess.GetAccounts(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
                {
                   
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        this.IsBusy = false;
                        return;
                    }
                    
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The busy flag is cleared as soon as an OK response arrives, before the
                        // content is parsed.
                        this.IsBusy = false;
                        // OK with null content ends the callback without any message, and Accounts
                        // stays as it was.
                        if (xx.Content != null)
                        {
                            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ChartofAccountsResponseBody>(xx.Content);
                            if (data.Record != null)
                            {
                                if (data.Record.ChartOfAccounts != null)
                                {
                                    this.Accounts = new ObservableCollection<ChartOfAccounts>(data.Record.ChartOfAccounts);
                                    // The placeholder is created without an Id, so it has a null
                                    // Id. Index 0 is where OnAdd and OnEditSave look for it, and a
                                    // lookup by a null id can resolve to it.
                                    this.Accounts.Insert(0, new ChartOfAccounts { Name = "-- Select --"});
                                    // Starts the account selector on the placeholder.
                                    SelectedAccount = Accounts.FirstOrDefault();
                                    // DepartmentsList is still null if the departments response
                                    // has not arrived. In that case PopulateData does the linking
                                    // when it does arrive.
                                    if (DepartmentsList != null)
                                    {
                                        foreach (var item in DepartmentsList)
                                        {
                                            item.AccountNames = Accounts;
                                            item.ClassNames = AccountClassifications;
                                            item.SelectedAccountClassification = AccountClassifications.Where(x => x.Id == item.ChartOfAccountClassificationId).FirstOrDefault();
                                            item.SelectedAccount = Accounts.Where(x => x.Id == item.ChartOfAccountId).FirstOrDefault();
                                        }
                                    }

                                }
                                else
                                {
                                    this.HandleResponseMessage(data.Message);
                                }

                                // Returns here whether or not the account list was present, so the
                                // Record-null message below is shown only when Record itself is
                                // null.
                                return;
                            }

                            this.HandleResponseMessage(data.Message);
                            return;
                        }

                        return;
                    }

                    // Reached for every status except OK and Unauthorized.
                    this.HandleUnprocessableResponseErrorMessage(true);
                    this.IsBusy = false;
                });
            }
           
                catch (Exception ex)
                {
                    this.HandleResponseMessage(ex.Message);
                    this.IsBusy = false;

                }
        }
        /// <summary>
        /// Same flow as LoadAccounts, applied to classifications. A placeholder is inserted at
        /// index 0, and the department entries are relinked if present.
        /// </summary>
        private void LoadAccountClassification()
        {
            this.IsBusy = true;
            try
            {
                POSDataAccess.GetAccountClassifications(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
                {
                   
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        this.IsBusy = false;
                        return;
                    }

                    // Only an OK status is handled past this point. Any other status leaves the
                    // callback with no message.
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        this.IsBusy = false;
                        if (xx.Content != null)
                        {
                            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ChartofAccountClassificationResponseBody>(xx.Content);
                            if (data.Record != null)
                            {
                                if (data.Record.ChartOfAccountClassifications != null)
                                {
                                    this.AccountClassifications = new ObservableCollection<ChartOfAccountClassifications>(data.Record.ChartOfAccountClassifications);
                                    // The classification placeholder also has a null Id and sits
                                    // at index 0, mirroring the accounts list.
                                    this.AccountClassifications.Insert(0, new ChartOfAccountClassifications { Name = "-- Select --" });
                                    SelectedAccountClassification = AccountClassifications.FirstOrDefault();
                                    if (DepartmentsList != null)
                                    {
                                        foreach (var item in DepartmentsList)
                                        {
                                            item.AccountNames = Accounts;
                                            item.ClassNames = AccountClassifications;
                                            item.SelectedAccountClassification = AccountClassifications.Where(x => x.Id == item.ChartOfAccountClassificationId).FirstOrDefault();
                                            item.SelectedAccount = Accounts.Where(x => x.Id == item.ChartOfAccountId).FirstOrDefault();
                                        }
                                    }
                                }
                                else
                                {
                                    this.HandleResponseMessage(data.Message);
                                }

                                return;
                            }

                            this.HandleResponseMessage(data.Message);
                            return;
                        }

                        // Reached only when an OK response has null content.
                        this.HandleUnprocessableResponseErrorMessage(true);
                        this.IsBusy = false;
                    }
                });
            }

            catch (Exception ex)
            {
                this.HandleResponseMessage(ex.Message);
                this.IsBusy = false;
            }
        }
        /// <summary>
        /// Validates that a department is chosen, then posts a new mapping for it. On success it
        /// resets the inputs and reloads the lists.
        /// </summary>
        private void OnAdd()
        {

            try
            {
                this.IsBusy = true;
                // Without a department there is no GolfDepartmentId to send, so the user is warned
                // and nothing is posted.
                if (this.SelectedDepartment == null)
                {
                    MessageBox.Show("Please select department.", "Manage Department", MessageBoxButton.OK);
                    this.IsBusy = false;
                    return;
                }
                if (SelectedAccount != null)
                {
                    // Reference comparison with the placeholder. Choosing "-- Select --" sets its
                    // Id to null, so the request carries no account id.
                    if (SelectedAccount == Accounts[0])
                    {
                        SelectedAccount.Id = null;
                    }
                }
                if (SelectedAccountClassification != null)
                {
                    if (SelectedAccountClassification == AccountClassifications[0])
                    {
                        SelectedAccountClassification.Id = null;
                    }
                }
                // Anonymous payload. RowTimeStamp and ClassType are fixed strings, and each id is
                // null when nothing is selected. Worked example for the sync flag: null gives
                // false, false gives false, and true gives true.
                POSDataAccess.AddDepartmentData(new
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    ChartOfAccountId = SelectedAccount?.Id,
                    ChartOfAccountClassificationId = SelectedAccountClassification?.Id,
                    GolfDepartmentId = SelectedDepartment.Id,
                    RowTimeStamp = "GF_Department",
                    IsQuickBookSync = IsQuickbookSync == true ? IsQuickbookSync : false,
                    ClassType = "Department"
                }, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        this.IsBusy = false;
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Marshals the success handling onto the UI dispatcher, so the bound
                        // properties and the alert are updated on the UI thread whichever thread
                        // runs the callback.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            var result = Newtonsoft.Json.JsonConvert.DeserializeObject<InventoryCategoryResponseBody>(xx.Content);
                            
                            // Reset the inputs/fields
                            SelectedAccount = Accounts.FirstOrDefault();
                            SelectedAccountClassification = AccountClassifications.FirstOrDefault();
                            IsQuickbookSync = false;
                            // Reloads the department lists so the new mapping shows up in
                            // DepartmentsList.
                            PopulateData();
                            AlertManager.ShowAlert("Department added successfully", null, 2000);
                            this.IsBusy = false;
                        }));
                        return;
                    }

                    // Reached for every status except OK and Unauthorized.
                    this.HandleUnprocessableResponseErrorMessage(true);
                    this.IsBusy = false;
                });
            }

            catch (Exception ex)
            {
                this.HandleResponseMessage(ex.Message);
            }
        }
        /// <summary>
        /// Same validation and payload as OnAdd, but sent through EditSaveDepartmentData. On
        /// success it also leaves edit mode and turns the department selector back on.
        /// </summary>
        private void OnEditSave()
        {
            try
            {
                this.IsBusy = true;
                 
                if (this.SelectedDepartment == null)
                {
                    MessageBox.Show("Please select department.", "Manage Department", MessageBoxButton.OK);
                    this.IsBusy = false;
                    return;
                }
                if (SelectedAccount != null)
                {
                    // Same placeholder check as in OnAdd. A placeholder selection goes out as a
                    // null account id.
                    if (SelectedAccount == Accounts[0])
                    {
                        SelectedAccount.Id = null;
                    }
                }
                if (SelectedAccountClassification != null)
                {
                    if (SelectedAccountClassification == AccountClassifications[0])
                    {
                        SelectedAccountClassification.Id = null;
                    }
                }
                POSDataAccess.EditSaveDepartmentData(new
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    ChartOfAccountId = SelectedAccount?.Id,
                    ChartOfAccountClassificationId = SelectedAccountClassification?.Id,
                    GolfDepartmentId = SelectedDepartment.Id,
                    RowTimeStamp = "GF_Department",
                    IsQuickBookSync = IsQuickbookSync == true ? IsQuickbookSync : false,
                    ClassType = "Department"
                }, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        this.IsBusy = false;
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            var result = Newtonsoft.Json.JsonConvert.DeserializeObject<InventoryCategoryResponseBody>(xx.Content);
                            // Reset the inputs/fields
                            SelectedAccount = Accounts.FirstOrDefault();
                            SelectedAccountClassification = AccountClassifications.FirstOrDefault();
                            // Hides the edit buttons so the screen goes back to the add flow.
                            IsEditButtonsVisible = false;
                           
                            IsQuickbookSync = false;
                            IsComboboxEnable = true;

                            // On this success path the busy flag is cleared by the PopulateData
                            // callback, not here.
                            PopulateData();
                            AlertManager.ShowAlert("Department Updated successfully", null, 2000);
                        }));
                        
                        return;
                    }

                    this.HandleUnprocessableResponseErrorMessage(true);
                    this.IsBusy = false;
                });
            }

            catch (Exception ex)
            {
                this.HandleResponseMessage(ex.Message);
                this.IsBusy = false;
            }
        }
        /// <summary>
        /// Leaves edit mode without saving. It puts both selectors back on their placeholders,
        /// clears the sync flag and the department, and turns the department selector back on.
        /// </summary>
        private void OnCancel()
        {

            // Reset the inputs/fields
            SelectedAccount = Accounts.FirstOrDefault();
            SelectedAccountClassification = AccountClassifications.FirstOrDefault();
            IsComboboxEnable = true;
            IsQuickbookSync = false;
            SelectedDepartment = null;
            IsEditButtonsVisible = false;
        }

        /// <summary>
        /// Copies a row into the editable selections and switches to edit mode. An argument that is
        /// not a ManageDepartment leaves everything unchanged.
        /// </summary>
        private void OnEditRow(object obj)
        {
            this.IsBusy = true;
            
            this.SelectedDepartmentForEdit = obj as ManageDepartment;
            if (SelectedDepartmentForEdit != null)
            {
                // The row's values are read first and then matched against the shared collections,
                // so the selectors hold the very objects they display. The department is matched
                // by Name and the account and classification by Id. Example: a row whose
                // SelectedAccount has Id 12 selects the entry in Accounts with Id 12, or null if
                // none has it.
                string department = SelectedDepartmentForEdit.Name;
                long? accountName = SelectedDepartmentForEdit.SelectedAccount?.Id;
                long? classificationName = SelectedDepartmentForEdit.SelectedAccountClassification?.Id;
                this.IsQuickbookSync = SelectedDepartmentForEdit.IsQuickBookSync;
                this.SelectedDepartment = this.Departments.FirstOrDefault(x => x.Name == department);
                this.SelectedAccount = this.Accounts.FirstOrDefault(x => x.Id == accountName);
                this.SelectedAccountClassification = this.AccountClassifications.FirstOrDefault(x => x.Id == classificationName);
                this.IsEditButtonsVisible = true;
                // Locks the department selector so an edit cannot move the mapping to another
                // department.
                IsComboboxEnable = false;
            }

            this.IsBusy = false;
        }
        /// <summary>
        /// Runs when the department selection changes. It fills the account, classification and
        /// sync flag from the stored entry with the same Id.
        /// </summary>
        private void OnSelection(object obj)
        {

            if (SelectedDepartment != null)
            {
                var selecteddept = SelectedDepartment;
                var selecteditem = DepartmentsList.FirstOrDefault(c => c.Id == selecteddept.Id);
                // If the department has no stored entry, the current account, classification and
                // sync selections are kept as they are.
                if (selecteditem == null)
                {
                    return;
                }
                var AccountClassificationId = selecteditem.ChartOfAccountClassificationId;
                var accountid= selecteditem.ChartOfAccountId;
                // Uses the entry's raw stored ids, not its resolved objects. An id that is missing
                // from the list gives a null selection.
                this.SelectedAccount = this.Accounts.FirstOrDefault(x => x.Id == accountid);
                this.SelectedAccountClassification = this.AccountClassifications.FirstOrDefault(x => x.Id == AccountClassificationId);
                this.IsQuickbookSync = selecteditem.IsQuickBookSync;
            }
        
            

    }
}
}
