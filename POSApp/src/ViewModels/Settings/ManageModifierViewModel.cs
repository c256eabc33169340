/*
 * Backs a settings screen for inventory categories. It loads chart-of-accounts entries, account
 * classifications and departments for the current club, lists categories filtered by department
 * and search text, and adds, edits or deletes a category through POSDataAccess. Each server call
 * takes a callback that checks the HTTP status: it logs out on 401, parses JSON on 200 and reports
 * other statuses through HandleUnprocessableResponseErrorMessage. Add and edit share one set of
 * form fields and send a null id when the "-- Select --" entry at index 0 is chosen.
 * ViewLoadedCommand must run first, because until then Accounts and AccountClassifications are
 * empty and Departments is null.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel.Composition;
using Telerik.Windows.Controls;
using POSApp.ViewModels;
using POSApp.Data.Repository;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Events;
using POSApp.Extensions;
using POSApp.Common;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    public class ManageModifierViewModel : ViewModelBase
    {
        [Import]
        public IEventAggregator eventAggregator { get; set; }
        /// <summary>
        /// Shared by every load and save call. Each call sets it true when it starts and false in
        /// its own callback, so it is not a counter and shows whichever call changed it last.
        /// </summary>
        private bool isBusy;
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
        /// Sent as Quickbooksync in add and edit requests. OnEditCategory copies it from the chosen
        /// row, and a successful save, a clear or a cancel resets it to false.
        /// </summary>
        private bool isQuickbookSync;

        public bool IsQuickbookSync
        {
            get { return isQuickbookSync; }
            set { isQuickbookSync = value;
                RaisePropertyChanged(nameof(IsQuickbookSync));
            }
        }

        private bool isEditEnable = true;
        /// <summary>
        /// After LoadAccounts succeeds, index 0 holds a "-- Select --" entry with no Id, and the
        /// save methods treat choosing it as choosing no account. LoadCategories hands this same
        /// collection instance to each loaded row as AccountNames.
        /// </summary>
        private ObservableCollection<ChartOfAccounts> accounts;
        public ObservableCollection<ChartOfAccounts> Accounts
        {
            get
            {
                return this.accounts;
            }
            set
            {
                this.accounts = value;
                this.RaisePropertyChanged("Accounts");
            }
        }
        private ChartOfAccounts selectedAccount;
        public ChartOfAccounts SelectedAccount
        {
            get
            {
                return this.selectedAccount;
            }
            set
            {
                this.selectedAccount = value;
                this.RaisePropertyChanged("SelectedAccount");
            }
        }
        /// <summary>
        /// Laid out like Accounts: after LoadAccountClassification, index 0 is a "-- Select --"
        /// entry with no Id. Each category row gets this instance as ClassNames.
        /// </summary>
        private ObservableCollection<ChartOfAccountClassifications> accountClassifications;
        public ObservableCollection<ChartOfAccountClassifications> AccountClassifications
        {
            get
            {
                return this.accountClassifications;
            }
            set
            {
                this.accountClassifications = value;
                this.RaisePropertyChanged("AccountClassifications");
            }
        }

        private ChartOfAccountClassifications selectedAccountClassification;
        public ChartOfAccountClassifications SelectedAccountClassification
        {
            get
            {
                return this.selectedAccountClassification;
            }
            set
            {
                this.selectedAccountClassification = value;
                this.RaisePropertyChanged("SelectedAccountClassification");
            }
        }

        /// <summary>
        /// Created in the constructor with IsReadOnlyModeRow set to true; no other method here
        /// reads or changes it.
        /// </summary>
        private InventoryCategory invCategory;

        public InventoryCategory InvCategory
        {
            get { return invCategory; }
            set { invCategory = value;
                RaisePropertyChanged("InvCategory");
            }
        }

        /// <summary>
        /// Departments with their SubDepartments. The form uses them, and OnEditCategory matches a
        /// row's department and sub-department against them by name. Stays null until
        /// LoadDepartmentAndSubDepartment succeeds.
        /// </summary>
        private ObservableCollection<InventoryDepartment> departments;

        public ObservableCollection<InventoryDepartment> Departments
        {
            get { return departments; }
            set { departments = value;
                RaisePropertyChanged("Departments");
            }
        }
        private ObservableCollection<InventoryDepartment> searchOptionDepartments;

        /// <summary>
        /// Filter list for the category grid. The setter inserts the shared DepartmentAll item at
        /// index 0 of whatever collection is assigned, so the assigned collection must be non-null
        /// and must not already contain that item.
        /// </summary>
        public ObservableCollection<InventoryDepartment> SearchOptionDepartments
        {
            get { return searchOptionDepartments; }
            set
            {
                searchOptionDepartments = value;
                searchOptionDepartments.Insert(0, DepartmentAll);
                RaisePropertyChanged("SearchOptionDepartments");
            }
        }

        /// <summary>
        /// One instance serves as both the first filter entry and the default DepartmentOption, so
        /// a selection of "All" matches it by reference. LoadCategories sends an empty department
        /// filter when the option's Name is "All".
        /// </summary>
        private InventoryDepartment DepartmentAll = new InventoryDepartment
        {
            Name = "All"
        };
        private bool isEnabledSubDepartment;
        public bool IsEnabledSubDepartment
        {
            get
            {
                return isEnabledSubDepartment;
            }
            set
            {
                isEnabledSubDepartment = value;
                RaisePropertyChanged("IsEnabledSubDepartment");
            }
        }

        private InventoryDepartment selectedDepartment;

        public InventoryDepartment SelectedDepartment
        {
            get
            {
                return selectedDepartment;
            }
            set
            {
                selectedDepartment = value;
                // Any assignment enables the sub-department field, including null, so clearing the
                // department does not disable it.
                IsEnabledSubDepartment = true;
                RaisePropertyChanged("SelectedDepartment");
            }
        }

        private bool isEnabledCategory;
        public bool IsEnabledCategory
        {
            get
            {
                return isEnabledCategory;
            }
            set
            {
                isEnabledCategory = value;
                RaisePropertyChanged("IsEnabledCategory");
            }
        }

        public bool IsEditEnable
        {
            get { return isEditEnable; }
            set { isEditEnable = value;
                RaisePropertyChanged(nameof(IsEditEnable));
            }
        }

        private InventorySubDepartment selectedSubDepartment;

        public InventorySubDepartment SelectedSubDepartment
        {
            get
            {
                return selectedSubDepartment;
            }
            set
            {
                selectedSubDepartment = value;
                // Likewise, any assignment enables the category input, including null.
                IsEnabledCategory = true;
                RaisePropertyChanged("SelectedSubDepartment");
            }
        }

        private ObservableCollection<InventoryCategory> categories;

        public ObservableCollection<InventoryCategory> Categories
        {
            get
            {
                return categories;
            }
            set
            {
                categories = value;
                RaisePropertyChanged("Categories");
            }
        }

        /// <summary>
        /// Department filter passed to every LoadCategories call. It starts as DepartmentAll and
        /// returns to it on clear.
        /// </summary>
        private InventoryDepartment departmentOption;

        public InventoryDepartment DepartmentOption
        {
            get { return departmentOption; }
            set { departmentOption = value;
                RaisePropertyChanged("DepartmentOption");
            }
        }
        private string categoryName;

        public string CategoryName
        {
            get { return categoryName; }
            set { categoryName = value;
                RaisePropertyChanged("CategoryName");
            }
        }
        private int displayorder;
        public int DisplayOrder
        {
            get { return displayorder; }
            set { displayorder = value;
                RaisePropertyChanged(nameof(DisplayOrder));
            }
        }

        /// <summary>
        /// Sent with every LoadCategories request. It is emptied before the reload that follows a
        /// delete, a department change or a clear, so those reloads are unfiltered by text.
        /// </summary>
        private string searchTerm;

        public string SearchTerm
        {
            get { return searchTerm; }
            set { searchTerm = value;
                RaisePropertyChanged("SearchTerm");
            }
        }

        /// <summary>
        /// The row being edited. OnSaveEditCategory reads its ID, so OnEditCategory must set it
        /// before that command runs.
        /// </summary>
        private InventoryCategory selectedCategoryForEdit;

        public InventoryCategory SelectedCategoryForEdit
        {
            get
            {
                return selectedCategoryForEdit;
            }
            set
            {
                selectedCategoryForEdit = value;
                RaisePropertyChanged("SelectedCategoryForEdit");
            }
        }

        private bool isEditCategoryVisible;

        /// <summary>
        /// Flipped together with IsDeleteCategoryVisible. Entering edit mode shows edit and hides
        /// delete, and a successful edit save or a cancel reverses both.
        /// </summary>
        public bool IsEditCategoryVisible
        {
            get { return isEditCategoryVisible; }
            set { isEditCategoryVisible = value;
                RaisePropertyChanged("IsEditCategoryVisible");
            }
        }
        private bool isDeleteCategoryVisible = true;

        public bool IsDeleteCategoryVisible
        {
            get { return isDeleteCategoryVisible; }
            set { isDeleteCategoryVisible = value;
                RaisePropertyChanged(nameof(IsDeleteCategoryVisible));
            }
        }
        /// <summary>
        /// One-shot flag. OnEditCategory sets it before changing SelectedDepartment, and the next
        /// DepartmentChangedCommand clears it and returns without resetting the search or reloading
        /// the list.
        /// </summary>
        private bool isFromCode;

        public bool IsFromCode
        {
            get { return isFromCode; }
            set { isFromCode = value;
                RaisePropertyChanged("IsFromCode");
            }
        }

        public ICommand CancelCategoryCommand { get; set; }
        public ICommand SaveEditCategoryCommand { get; set; }
        public ICommand SaveCategoryCommand { get; set; }
        public ICommand AddCategoryCommand { get; set; }
        public ICommand EditCategoryCommand { get; set; }
        public ICommand DeleteCategoryCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand DepartmentChangedCommand { get; set; }
        public ICommand QuickbookSyncCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        /// <summary>
        /// Creates empty lookup collections so bindings and the Count checks in the save methods
        /// work before the view loads. It then starts the filter on DepartmentAll and wires each
        /// command to its handler; no server call happens here.
        /// </summary>
        public ManageModifierViewModel(IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;

            this.Accounts = new ObservableCollection<ChartOfAccounts>();
            this.AccountClassifications = new ObservableCollection<ChartOfAccountClassifications>();
            ViewLoadedCommand = new DelegateCommand(ViewLoadedHandler);

            Categories = new ObservableCollection<InventoryCategory>();
            InvCategory = new InventoryCategory();

            InvCategory.IsReadOnlyModeRow = true;
            // With the filter on All, the first reload sends an empty department name.
            DepartmentOption = DepartmentAll;

            SaveCategoryCommand = new DelegateCommand(OnSaveCategory);

            AddCategoryCommand = new DelegateCommand(OnAddCategory);
            // The generic commands receive the grid row as their parameter, and the handlers cast
            // it to InventoryCategory.
            EditCategoryCommand = new DelegateCommand<object>(OnEditCategory);
            DeleteCategoryCommand = new DelegateCommand<object>(OnDeleteCategory);
            SearchCommand = new DelegateCommand(OnSearchCommand);
            ClearSearchCommand = new DelegateCommand(OnClearCommand);
            DepartmentChangedCommand = new DelegateCommand(OnDepartmentChangedCommand);
            QuickbookSyncCommand = new DelegateCommand(OnCheckQuickBookSyncCommand);
            SaveEditCategoryCommand = new DelegateCommand(OnSaveEditCategory);
            CancelCategoryCommand = new DelegateCommand(OnCancelCategory);
        }

        /// <summary>
        /// Replaces the lookup collections with fresh empty ones, then starts the three loads. The
        /// loads run independently, so their callbacks can finish in any order. The category list
        /// itself is not requested here.
        /// </summary>
        private void ViewLoadedHandler()
        {
            this.Accounts = new ObservableCollection<ChartOfAccounts>();
            this.AccountClassifications = new ObservableCollection<ChartOfAccountClassifications>();
            LoadAccountClassification();
            LoadAccounts();
            LoadDepartmentAndSubDepartment();
        }

        private void OnCheckQuickBookSyncCommand()
        {
        }

        /// <summary>
        /// Resets the form to its defaults. Account and classification return to index 0, which is
        /// the placeholder once loaded or null while the list is empty. The filter returns to All
        /// with no search text, and the list is reloaded.
        /// </summary>
        private void OnClearCommand()
        {
            IsEditCategoryVisible = false;
            IsQuickbookSync = false;
            SearchTerm = string.Empty;
            CategoryName = string.Empty;
            SelectedAccount = Accounts.FirstOrDefault();
            SelectedAccountClassification = AccountClassifications.FirstOrDefault();
            SelectedDepartment = null;
            SelectedSubDepartment = null;
            DepartmentOption = DepartmentAll;
            DisplayOrder = 0;
            LoadCategories(DepartmentOption);
        }

        private void OnSearchCommand()
        {
            LoadCategories(DepartmentOption);
        }

        /// <summary>
        /// Reloads the list for the current DepartmentOption with the search text cleared. The
        /// exception is the one call right after OnEditCategory, which only consumes IsFromCode.
        /// </summary>
        private void OnDepartmentChangedCommand()
        {
            if (IsFromCode)
            {
                IsFromCode = false;
                return;
            }

            SearchTerm = string.Empty;
            LoadCategories(DepartmentOption);
        }

        private void OnSaveCategory()
        {
            
        }

        /// <summary>
        /// After the user confirms, sends only the category Id. On Status 1 it clears the search,
        /// reloads the list and, on the dispatcher, publishes EventRefreshInventoryMenuItems with
        /// true and shows a confirmation. Any other Status passes the server message to
        /// HandleResponseMessage.
        /// </summary>
        private void OnDeleteCategory(object obj)
        {
            if (MessageBox.Show("Do you want to delete ?", "Delete", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                POSDataAccess.DeleteCategory(new { Id = (obj as InventoryCategory).ID }, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {

                        // Parsing and the reload run on the callback's thread; only the event
                        // publish and the alert go through the dispatcher, while LoadCategories
                        // dispatches its own collection updates.
                        var _resp_data = JsonConvert.DeserializeObject<InventoryCategoryResponseBody>(xx.Content);
                        if (_resp_data.Status == 1)
                        {
                            SearchTerm = string.Empty;
                            LoadCategories(DepartmentOption);

                            Application.Current.Dispatcher.BeginInvoke(
                                       new System.Action(() =>
                                       {
                                           eventAggregator.GetEvent<EventRefreshInventoryMenuItems>().Publish(true);

                                           AlertManager.ShowAlert("Category Deleted Successfully");
                                       }
                                   ));
                        }
                        else
                        {
                            HandleResponseMessage(_resp_data.Message);
                        }
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                });
            }
        }

        /// <summary>
        /// Copies a row into the form for editing. The row's department and sub-department names
        /// and its account and classification ids are read first, then matched. Department is
        /// matched by Name in Departments, sub-department by Name in that department's
        /// SubDepartments, and account and classification by Id. A name with no match leaves that
        /// selection null. If Departments has not loaded, only SelectedCategoryForEdit changes.
        /// </summary>
        public void OnEditCategory(object obj)
        {
            IsBusy = true;

            SelectedCategoryForEdit = obj as InventoryCategory;
            string department = SelectedCategoryForEdit.Department;
            string subDepartment = SelectedCategoryForEdit.SubDepartmentName;
            var accountName = SelectedCategoryForEdit.SelectedAccount?.Id;
            var classificationName = SelectedCategoryForEdit.SelectedAccountClassification?.Id;
            if (Departments != null)
            {
                IsQuickbookSync = SelectedCategoryForEdit.IsQuickBookSync;
                // Set just before SelectedDepartment, so the department change that follows
                // neither clears the search nor reloads the list.
                IsFromCode = true;
                SelectedDepartment = Departments.FirstOrDefault(x => x.Name == department);

                SelectedSubDepartment = SelectedDepartment?.SubDepartments.FirstOrDefault(x => x.Name == subDepartment);
                CategoryName = SelectedCategoryForEdit.Name;
                // A row with no account gives a null id here. That null id matches the "-- Select
                // --" entry, whose Id is also null. The same holds for the classification on the
                // next line.
                SelectedAccount = Accounts.FirstOrDefault(x => x.Id == accountName);
                SelectedAccountClassification = AccountClassifications.FirstOrDefault(x => x.Id == classificationName);
                IsDeleteCategoryVisible = false;
                IsEditCategoryVisible = true;
                DisplayOrder = SelectedCategoryForEdit.DisplayOrder;
            }
            IsBusy = false;
        }

        /// <summary>
        /// Checks for a department, a sub-department and a non-blank name, then sends the form
        /// along with SelectedCategoryForEdit.ID. Every exit clears IsBusy: each failed check, the
        /// 401 and non-OK branches, and the dispatcher action after an OK response.
        /// </summary>
        private void OnSaveEditCategory()
        {
            IsBusy = true;
            if (SelectedDepartment == null)
            {
                MessageBox.Show("Please select department.", "Add Category", MessageBoxButton.OK);
                IsBusy = false;
                return;
            }
            else if (SelectedSubDepartment == null)
            {
                MessageBox.Show("Please select subdepartment.", "Add Category", MessageBoxButton.OK);
                IsBusy = false;
                return;
            }
            else if (string.IsNullOrEmpty(CategoryName?.Trim()))
            {
                MessageBox.Show("Please enter category.", "Add Category", MessageBoxButton.OK);
                IsBusy = false;
                return;
            }
            // The placeholder at index 0 becomes a null AccountId in the request. The test
            // compares references, so any other entry keeps its own Id. With an empty list the
            // test is skipped, and a null SelectedAccount also yields null.
            if (Accounts.Count > 0 && SelectedAccount == Accounts[0])
            {
                SelectedAccount.Id = null;
            }
            if (AccountClassifications.Count > 0 && SelectedAccountClassification == AccountClassifications[0])
            {
                SelectedAccountClassification.Id = null;
            }
            // Needs ApplicationData.Instance.SelectedCourse and its Club to be set. ClubId scopes
            // every request this class makes.
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            long Id = SelectedCategoryForEdit.ID;
            string categoryName = CategoryName.Trim();
            int subDepartmentID = SelectedSubDepartment.ID;
            string department = SelectedDepartment.Name;
            long? AccountID = SelectedAccount?.Id;
            long? classId = SelectedAccountClassification?.Id;
            // Status "A" and ShowQuickCategory true are fixed values, the same in the add request.
            // The name is sent trimmed, e.g. "  Drinks " becomes "Drinks".
            string status = "A";
            bool ShowQuickCategory = true;
            int displayOrder = DisplayOrder;
            POSDataAccess.EditCategory((new
            {
                ClubId = clubId,
                Id,
                Name = categoryName,
                SubDepartmentID = subDepartmentID,
                Department = department,
                AccountId = AccountID,
                classId,
                Quickbooksync = IsQuickbookSync,
                Status = status,
                ShowQuickCategory,
                DisplayOrder = displayOrder
            }), (xx) =>
            {
                // A 401 logs out and clears the busy flag. Any status other than 200 goes to
                // HandleUnprocessableResponseErrorMessage with true.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                                 new System.Action(() =>
                                 {
                                     var _resp_data = JsonConvert.DeserializeObject<InventoryCategoryResponseBody>(xx.Content);

                                     // On Status 1 the form returns to add mode with default
                                     // values and the menu refresh event is published. Any other
                                     // Status only shows the message and leaves the form filled.
                                     if (_resp_data.Status == 1)
                                     {

                                         CategoryName = "";

                                         SelectedDepartment = null;
                                         // Assigning the backing field skips the setter. No
                                         // SelectedSubDepartment change notification is raised and
                                         // IsEnabledCategory is left as it was.
                                         selectedSubDepartment = null;

                                         SelectedAccount = Accounts.FirstOrDefault();
                                         SelectedAccountClassification = AccountClassifications.FirstOrDefault();
                                         LoadCategories(DepartmentOption);
                                         AlertManager.ShowAlert(_resp_data.Message);
                                         IsDeleteCategoryVisible = true;
                                         IsEditCategoryVisible = false;
                                         IsQuickbookSync = false;
                                         DisplayOrder = 0;

                                         eventAggregator.GetEvent<EventRefreshInventoryMenuItems>().Publish(true);
                                     }
                                     else
                                     {
                                         AlertManager.ShowAlert(_resp_data.Message);
                                     }

                                     IsBusy = false;
                                 }
                             ));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                    IsBusy = false;
                }
            });

        }

        /// <summary>
        /// Nulls the lookups and the sync flag first. OnClearCommand then puts account and
        /// classification back to index 0 and reloads the list, and the buttons return to add mode
        /// last.
        /// </summary>
        private void OnCancelCategory()
        {
            SelectedAccountClassification = null;
            SelectedAccount = null;
            IsQuickbookSync = false;
            OnClearCommand();
            IsDeleteCategoryVisible = true;
            IsEditCategoryVisible = false;
        }

        /// <summary>
        /// Runs the same checks as editing but never sets IsBusy. A null name and a whitespace-only
        /// name are checked separately, and the whitespace case also empties the field, e.g. "   "
        /// becomes "".
        /// </summary>
        private void OnAddCategory()
        {
            if (SelectedDepartment == null)
            {
                MessageBox.Show("Please select department.", "Add Category", MessageBoxButton.OK);
                return;
            }
            else if (SelectedSubDepartment == null)
            {
                MessageBox.Show("Please select subdepartment.", "Add Category", MessageBoxButton.OK);
                return;
            }
            else if (this.CategoryName == null)
            {
                MessageBox.Show("Please enter category.", "Add Category", MessageBoxButton.OK);
                return;
            }
            else if (string.IsNullOrEmpty(CategoryName.Trim()))
            {
                MessageBox.Show("Please enter category.", "Add Category", MessageBoxButton.OK);
                CategoryName = string.Empty;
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
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            string categoryName = CategoryName.Trim();
            int subDepartmentID = SelectedSubDepartment.ID;
            string department = SelectedDepartment.Name;
            long? AccountID = SelectedAccount?.Id;
            long? classId = SelectedAccountClassification?.Id;
            string status = "A";
            bool ShowQuickCategory = true;
            int displayOrder = DisplayOrder;
            // The body matches the edit request except that it has no Id field.
            POSDataAccess.AddCategory((new
            {
                ClubId = clubId,
                Name = categoryName,
                SubDepartmentID = subDepartmentID,
                Department = department,
                AccountId = AccountID,
                classId,
                Quickbooksync = IsQuickbookSync,
                Status = status,
                ShowQuickCategory,
                DisplayOrder = displayOrder
            }), (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                                 new System.Action(() =>
                                 {
                                     // The add response is parsed, and only Status 1 resets the
                                     // form and shows the success alert. Any other value shows
                                     // the server message.
                                     var _resp_data = JsonConvert.DeserializeObject<InventoryCategoryResponseBody>(xx.Content);
                                     if (_resp_data.Status != 1)
                                     {
                                         AlertManager.ShowAlert(_resp_data.Message);
                                         return;
                                     }

                                     // On success only the form is cleared. DepartmentOption and
                                     // SearchTerm are kept, so the reload shows the same filtered
                                     // view as before.
                                     CategoryName = "";

                                     SelectedAccount = Accounts.FirstOrDefault();
                                     SelectedAccountClassification = AccountClassifications.FirstOrDefault();
                                     SelectedDepartment = null;
                                     selectedSubDepartment = null;

                                     LoadCategories(DepartmentOption);
                                     IsQuickbookSync = false;
                                     DisplayOrder = 0;
                                     AlertManager.ShowAlert("Category added successfully");
                                 }
                             ));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }
        /// <summary>
        /// Fetches the club's categories filtered by dept and the current SearchTerm, with
        /// SubDepartment always empty. On the dispatcher it replaces Categories and links each row
        /// to the shared lookups. Rows are matched to SelectedAccount by ChartOfAccountId and to
        /// SelectedAccountClassification by ChartOfAccountClassificationId. A row whose id is not
        /// in the lookups gets null.
        /// </summary>
        private void LoadCategories(InventoryDepartment dept)
        {
            IsBusy = true;
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // Department filter trace: dept "All" sends ""; dept "Bar" sends "Bar"; a null dept
            // makes dept?.Name null, which is not "All", so null is sent.
            POSDataAccess.GetCategories(new { ClubId = clubId, Department = dept?.Name != "All" ? dept?.Name : string.Empty, SubDepartment = "", SearchTerm }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                        new System.Action(() =>
                        {
                            
                            var _resp_data = JsonConvert.DeserializeObject<InventoryCategoryResponseBody>(xx.Content);
                            // Replacing the collection raises a single Categories change, after
                            // which the loop fills in the lookups on the new items.
                            Categories = new ObservableCollection<InventoryCategory>(_resp_data.Record.Categories);
                            foreach (var item in Categories)
                            {
                                item.AccountNames = Accounts;
                                item.ClassNames = AccountClassifications;
                                item.SelectedAccountClassification = AccountClassifications.Where(x => x.Id == item.ChartOfAccountClassificationId).FirstOrDefault();
                                item.SelectedAccount = Accounts.Where(x => x.Id == item.ChartOfAccountId).FirstOrDefault();
                            }
                            IsBusy = false;
                        }
                    ));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Requests products for the club and keeps only the departments. Departments and
        /// SearchOptionDepartments are both filled from that list, and the second gets
        /// DepartmentAll at index 0 through its setter.
        /// </summary>
        private void LoadDepartmentAndSubDepartment()
        {
            IsBusy = true;
            var param = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId
            };
            POSDataAccess.GetProducts(param, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // This callback sets Departments directly and clears IsBusy on success. The
                    // busy flag is shared with the other loads started alongside it.
                    var _resp_data = JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);

                    // Two separate collections over the same department objects, so inserting
                    // "All" into the filter list leaves the form's list without it.
                    Departments = new ObservableCollection<InventoryDepartment>(_resp_data.Record.Departments);
                    SearchOptionDepartments = new ObservableCollection<InventoryDepartment>(_resp_data.Record.Departments);
                    IsBusy = false;
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                    IsBusy = false;
                }
            });
        }
        /// <summary>
        /// Loads the club's chart of accounts. On the dispatcher it replaces Accounts with the
        /// server list plus a "-- Select --" entry at index 0, then selects that entry. A missing
        /// Record or list goes to HandleResponseMessage instead.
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
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // A response body is processed only when Content is non-null, and in that case
                    // IsBusy is cleared inside the dispatcher action.
                    if (xx.Content != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(
                            new System.Action(() =>
                            {
                                var _resp_data = JsonConvert.DeserializeObject<ChartofAccountsResponseBody>(xx.Content);
                                IsBusy = false;

                                if (_resp_data.Record != null)
                                {
                                    if (_resp_data.Record.ChartOfAccounts != null)
                                    {
                                        // Assigning a new collection means rows loaded earlier
                                        // still point at the previous Accounts instance until
                                        // LoadCategories runs again.
                                        this.Accounts = new ObservableCollection<ChartOfAccounts>(_resp_data.Record.ChartOfAccounts);
                                        Accounts.Insert(0, new ChartOfAccounts { Name = "-- Select --" });
                                        SelectedAccount = Accounts.FirstOrDefault();
                                    }
                                    else
                                        HandleResponseMessage(_resp_data.Message);
                                }
                                else
                                    HandleResponseMessage(_resp_data.Message);
                            }
                        ));
                    }
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Follows the same flow as LoadAccounts for account classifications, with its own "--
        /// Select --" entry inserted at index 0 and selected.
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
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    if (xx.Content != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(
                               new System.Action(() =>
                               {
                                   var _resp_data = JsonConvert.DeserializeObject<ChartofAccountClassificationResponseBody>(xx.Content);
                                   IsBusy = false;
                                   if (_resp_data.Record != null)
                                   {
                                       if (_resp_data.Record.ChartOfAccountClassifications != null)
                                       {
                                           AccountClassifications = new ObservableCollection<ChartOfAccountClassifications>(_resp_data.Record.ChartOfAccountClassifications);
                                           // The entry has no Id. The save methods detect it by
                                           // position, and OnEditCategory matches it when a row
                                           // has no classification.
                                           AccountClassifications.Insert(0, new ChartOfAccountClassifications { Name = "-- Select --" });
                                           SelectedAccountClassification = AccountClassifications.FirstOrDefault();
                                       }
                                       else
                                           HandleResponseMessage(_resp_data.Message);
                                   }
                                   else
                                       HandleResponseMessage(_resp_data.Message);
                               }
                       ));
                    }
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                    IsBusy = false;
                }
            });
        }

    }
}
