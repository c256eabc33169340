/*
 * Lists a club's archived inventory items and lets the user filter, copy, clone, unarchive, edit
 * and export them. The constructor asks the server for all products and departments, adds an "All"
 * entry to the front of each level of the department, sub-department and category lists, and
 * selects it. GenerateAPIParams turns the current selections into the API fields that
 * ExecuteDataLoad sends with isArchived set to true. The response fills DataSource and the
 * per-department counts. Copying posts a new item and then copies the source item's pricing
 * schedules or combo components onto the new record. Server replies arrive in callbacks, and their
 * UI work is marshalled through the application dispatcher.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Events;
using POSApp.ViewModels.Report;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// MEF exports this view model, and NonShared gives each importer its own instance, so each
    /// instance has its own filter state and loaded lists.
    /// </summary>
    [Export(typeof(InventoryArchivedViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class InventoryArchivedViewModel : DataGridViewModelBase
    {
        #region Fields
        /// <summary>
        /// Set to false by InitCommand and by the close command; no other method here sets it.
        /// </summary>
        private bool isAddInventoryItemPopUp;
        private bool isEnabledSubDepartment;
        private bool isEnabledCategory;

        /// <summary>
        /// A snapshot of the filter selection taken by GenerateAPIParams. ExecuteDataLoad reads
        /// these fields rather than the Selected* properties, so a new selection only reaches the
        /// server after GenerateAPIParams runs again. An empty name or a null ID means that level
        /// is not filtered.
        /// </summary>
        string APIDepartmentName;
        long? APISubDepartmentID;
        long? APICategoryID;

        /// <summary>
        /// The unfiltered product list from LoadDepartments. OnCopyInventoryItem searches it for
        /// existing names; the grid shows DataSource instead.
        /// </summary>
        private ObservableCollection<InventoryProducts> products;
        private ObservableCollection<InventoryDepartment> departments;
        private ObservableCollection<InventorySubDepartment> subDepartments;
        private ObservableCollection<InventoryCategory> categories;

        /// <summary>
        /// Reset to 0 whenever the parent selection changes, and index 0 always holds the "All"
        /// entry inserted at the front of the rebuilt list.
        /// </summary>
        int subDepartmentIndex;
        int categoryIndex;

        InventoryDepartment selectedDepartment;
        InventorySubDepartment selectedSubDepartment;
        InventoryCategory selectedCategory;

        /// <summary>
        /// Filled while a COMBO item is being copied, then read by AddComboInventoryItem to
        /// recreate each component on the new item.
        /// </summary>
        public ObservableCollection<InventoryComboDetails> inventoryComboList;
        private bool isBusy;

        /// <summary>
        /// One entry per department returned by the last ExecuteDataLoad, holding the number of
        /// loaded rows in that department.
        /// </summary>
        private ObservableCollection<InventoryDepartmentCount> inventoryDepartmentCount;

        /// <summary>
        /// Holds the pricing schedules of the item being copied. GetInventoryPricingSchedules
        /// replaces it on each fetch, and addInventorypricingSchedule reads it. Unlike the other
        /// properties, its value is stored through the base class's GetPropertyValue and
        /// SetPropertyValue.
        /// </summary>
        public ObservableCollection<InvPricingSchedule> PricingSchedules
        {
            get { return GetPropertyValue<ObservableCollection<InvPricingSchedule>>(); }
            set { SetPropertyValue(value); }
        }

        #endregion

        #region Properties
        public bool IsAddInventoryItemPopUp
        {
            get { return isAddInventoryItemPopUp; }
            set
            {
                isAddInventoryItemPopUp = value;
                RaisePropertyChanged("IsAddInventoryItemPopUp");
            }
        }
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
        public ObservableCollection<InventoryProducts> Products
        {
            get
            {
                return products;
            }
            set
            {
                products = value;
                RaisePropertyChanged("Products");
            }
        }
        public ObservableCollection<InventoryDepartment> Departments
        {
            get
            {
                return departments;
            }
            set
            {
                departments = value;
                RaisePropertyChanged("Departments");
            }
        }
        public ObservableCollection<InventorySubDepartment> SubDepartments
        {
            get
            {
                return subDepartments;
            }
            set
            {
                subDepartments = value;
                RaisePropertyChanged("SubDepartments");
            }
        }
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
        public int SubDepartmentIndex
        {
            get
            {
                return subDepartmentIndex;
            }
            set
            {
                subDepartmentIndex = value;
                RaisePropertyChanged("SubDepartmentIndex");
            }
        }
        public int CategoryIndex
        {
            get
            {
                return categoryIndex;
            }
            set
            {
                categoryIndex = value;
                RaisePropertyChanged("CategoryIndex");
            }
        }
        /// <summary>
        /// Selecting a department rebuilds the sub-department list and points SubDepartmentIndex at
        /// its "All" entry. For example, a department with sub-departments Bar and Grill yields
        /// [All, Bar, Grill] with index 0.
        /// </summary>
        public InventoryDepartment SelectedDepartment
        {
            get
            {
                return selectedDepartment;
            }
            set
            {
                selectedDepartment = value;
                IsEnabledSubDepartment = true;
                // The list is created empty first, so a null department or a department with null
                // SubDepartments still ends up with a list that holds only "All".
                SubDepartments = new ObservableCollection<InventorySubDepartment>();
                if (selectedDepartment != null && selectedDepartment.SubDepartments != null)
                {
                    SubDepartments = new ObservableCollection<InventorySubDepartment>(selectedDepartment.SubDepartments);
                }
                // This placeholder has only a Name and a default ID. GenerateAPIParams recognises
                // it by the name "All" and sends no sub-department filter for it.
                SubDepartments.Insert(0, new InventorySubDepartment() { Name = "All" });
                SubDepartmentIndex = 0;
                RaisePropertyChanged("SelectedDepartment");
            }
        }
        /// <summary>
        /// Same cascade one level down: the category list is rebuilt from the chosen
        /// sub-department, "All" goes in front, and CategoryIndex is reset to 0.
        /// </summary>
        public InventorySubDepartment SelectedSubDepartment
        {
            get
            {
                return selectedSubDepartment;
            }
            set
            {
                selectedSubDepartment = value;
                IsEnabledCategory = true;
                Categories = new ObservableCollection<InventoryCategory>();
                if (selectedSubDepartment != null && selectedSubDepartment.Categories != null)
                {
                    Categories = new ObservableCollection<InventoryCategory>(selectedSubDepartment.Categories);
                }
                // Like the sub-department placeholder, this entry is matched by name in
                // GenerateAPIParams and never sent as an ID.
                Categories.Insert(0, new InventoryCategory() { Name = "All" });
                CategoryIndex = 0;
                RaisePropertyChanged("SelectedSubDepartment");
            }
        }
        public InventoryCategory SelectedCategory
        {
            get
            {
                return selectedCategory;
            }
            set
            {
                selectedCategory = value;
                RaisePropertyChanged("SelectedCategory");
            }
        }

        public ObservableCollection<InventoryComboDetails> InventoryComboList
        {
            get
            {
                return inventoryComboList;
            }
            set
            {
                inventoryComboList = value;
                RaisePropertyChanged("InventoryComboList");
            }
        }

        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public ObservableCollection<InventoryDepartmentCount> InventoryDepartmentCount
        {
            get
            {
                return inventoryDepartmentCount;
            }
            set
            {
                inventoryDepartmentCount = value;
                RaisePropertyChanged("InventoryDepartmentCount");
            }
        }

        #endregion

        #region Commands
        public ICommand ViewInventoryItemCommand { get; set; }
        public ICommand CopyInventoryItemCommand { get; set; }
        public ICommand CLoneInventoryItemCommand { get; set; }
        public ICommand UnArchiveInventoryItemCommand { get; set; }
        public ICommand CloseAddInventoryItemPopUpCommand { get; set; }
        public ICommand AddModifierCommand { get; set; }
        public ICommand EditModifierCommand { get; set; }
        public ICommand DeleteModifierCommand { get; set; }
        public ICommand BackCommand { get; set; }
        public ICommand NextCommand { get; set; }
        public ICommand ExportToExcelCommand { get; set; }
        public ICommand ChangeLogCommand { get; set; }
        public ICommand AddInventoryItemCommand { get; set; }
        #endregion

        #region View Initializations
        /// <summary>
        /// MEF sets this imported property after the constructor has run. It is null during
        /// construction and is only read later, from command handlers and response callbacks.
        /// </summary>
        [Import]
        public IEventAggregator eventAggregator { get; set; }
        /// <summary>
        /// LoadDepartments only starts a request; Departments and Products stay null until its
        /// response is handled on the dispatcher.
        /// </summary>
        public InventoryArchivedViewModel()
        {
            LoadDepartments();
            InitCommand();
        }

        /// <summary>
        /// Builds every command and starts with the sub-department and category pickers disabled;
        /// selecting a department enables the next picker.
        /// </summary>
        private void InitCommand()
        {
            IsAddInventoryItemPopUp = false;
            IsEnabledSubDepartment = false;
            IsEnabledCategory = false;

            CloseAddInventoryItemPopUpCommand = new DelegateCommand(OnCloseAddInventoryItemPopUp);
            ViewInventoryItemCommand = new DelegateCommand<object>(OnViewInventoryItem);
            CopyInventoryItemCommand = new DelegateCommand<InventoryProducts>(OnCopyInventoryItem);
            CLoneInventoryItemCommand = new DelegateCommand<object>(OnInventoryItemClone);
            UnArchiveInventoryItemCommand = new DelegateCommand<object>(OnUnArchiveInventoryItem);
            AddModifierCommand = new DelegateCommand(OnAddModifier);
            EditModifierCommand = new DelegateCommand<object>(OnEditModifier);
            DeleteModifierCommand = new DelegateCommand<object>(OnDeleteModifier);
            BackCommand = new DelegateCommand(OnBack);
            NextCommand = new DelegateCommand(OnNext);
            ExportToExcelCommand = new DelegateCommand(OnExportToExcelCommand);
            ChangeLogCommand = new DelegateCommand<object>(OnChangeLogItem);
            AddInventoryItemCommand = new DelegateCommand(OnAddInventoryItem);
        }
        #endregion

        #region Command Actions    
        /// <summary>
        /// Builds a unique copy name, resolves the item's category tree from Departments by name,
        /// posts the new item, and then copies combo components or pricing schedules onto the
        /// record the server returns.
        /// </summary>
        public void OnCopyInventoryItem(InventoryProducts InventoryItem)
        {
            int count = 0;
            string copyName;
            // Collects every loaded name that contains the source name as a case-sensitive
            // substring, including the item itself, so "Iced Tea" also counts toward "Tea". If
            // Products is null, the list is empty.
            var ProductsNames = Products?.Where(x => x.Name.Contains(InventoryItem.Name)).Select(x => x.Name).ToList() ?? new List<string>();
            // More than one match means a copy may already exist. With "Tea" and "Tea Copy"
            // loaded, this produces "Tea Copy1". If "Tea Copy1" is also present, it produces "Tea
            // Copy2". Only one collision is checked. With only "Tea" loaded, the else branch gives
            // "Tea Copy".
            if (ProductsNames.Count > 1)
            {
                count = count + 1;
                copyName = InventoryItem.Name + " Copy" + count;
                if (ProductsNames.Contains(copyName))
                {
                    count = count + 1;
                    copyName = InventoryItem.Name + " Copy" + count;
                }
            }
            else
            {
                copyName = InventoryItem.Name + " Copy";
            }
            // The limit applies to the final name, suffix included, and a longer name only shows
            // an alert.
            if (copyName.Length <= 128)
            {
                // These locals shadow the Selected* properties. If no department matches, the ?.
                // chain leaves both later lookups null, which falls into the not-found alert
                // below.
                var SelectedDepartment = Departments?.Where(p => p.Name == InventoryItem.Department).FirstOrDefault();
                var SelctedSubDepartment = SelectedDepartment?.SubDepartments?.Where(p => p.Name == InventoryItem.SubDepartmentName).FirstOrDefault();
                var SelectedCategory = SelctedSubDepartment?.Categories?.Where(p => p.Name == InventoryItem.Category).FirstOrDefault();
                if (SelctedSubDepartment == null || SelectedCategory == null)
                {
                    AlertManager.ShowAlert("Department, sub-department or category of this item was not found");
                    return;
                }
                // The new record gets Status "A", and DepartmentID carries the sub-department's
                // ID. The CategoryName comes from the matched category, and the other fields are
                // copied from the source item.
                POSDataAccess.AddMenuItem(new
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    DepartmentName = InventoryItem.Department,
                    DepartmentID = SelctedSubDepartment.ID,
                    SubDepartmentName = InventoryItem.SubDepartmentName,
                    CategoryID = SelectedCategory.ID,
                    CategoryName = SelectedCategory.Name,
                    Name = copyName,
                    Description = InventoryItem.Description,
                    PurchasePrice = InventoryItem.PurchasePrice,
                    Quantity = InventoryItem.Quantity,
                    SellingPrice = InventoryItem.SellingPrice,
                    DiscountedFloorPrice = InventoryItem.DiscountedFloorPrice,
                    SKU = InventoryItem.SKU,
                    Status = "A",
                    GLCode = InventoryItem.GLCode,
                    COGGLCode = InventoryItem.COGGLCode,
                    INVGLCode = InventoryItem.INVGLCode,
                    PLU = InventoryItem.PLU,
                    AssetAccount = InventoryItem.AssetAccount,
                    COGSAccount = InventoryItem.COGSAccount,
                    IncomeAccount = InventoryItem.IncomeAccount,
                    TaxGroupId = InventoryItem?.TaxGroup?.Id,
                    ServiceChargeTaxGroupId = InventoryItem?.ServiceChargeTaxGroup?.Id,
                    ChartOfAccountId = InventoryItem.ChartOfAccountId,

                    COGSAccountId = InventoryItem.COGSAccountId,
                    IncomeAccountId = InventoryItem.IncomeAccountId,
                    
                    ChartOfAccountClassificationId = InventoryItem.ChartOfAccountClassificationId,
                    IsQuickbookSync = InventoryItem.IsQuickbookSync,
                    RegisterVisibility = InventoryItem.RegisterVisibility,
                    Manufacturer = InventoryItem.Manufacturer,
                    Vendor = InventoryItem.Vendor,
                    Modifiers = InventoryItem.Modifiers,
                    InventoryType = InventoryItem.InventoryType,
                    PosRegisterColor = InventoryItem.PosRegisterColor,
                    Loyalty = InventoryItem.Loyalty,
                    ServiceCharge = InventoryItem.ServiceCharge,
                    RateID = InventoryItem.RateID,
                    ItemType = InventoryItem.ItemType,
                    InventorySubType=InventoryItem.InventorySubType,
                    PreprationTime =InventoryItem.PreprationTime,
                    AvailableForOnDemand =InventoryItem.AvailableForOnDemand

                }, (xx) =>
                {
                    // A 401 logs the user out. Only a 200 reply is parsed; other status codes
                    // produce no message here.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var result = JsonConvert.DeserializeObject<InventoryManagementUpdateResponseBody>(xx.Content);
                            if (result.Status)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {

                                    // The follow-up copy depends on the type. COMBO items get
                                    // their components copied. INVENTORY, PART, SERV, COMPTAX and
                                    // OTHC items get their pricing schedules copied. Any other
                                    // type gets neither. Both follow-ups use the source ID to read
                                    // and the returned Record.ID to write.
                                    if (InventoryItem.InventoryType == "COMBO")
                                        GetInventoryCombo(InventoryItem.ID, result.Record.ID);
                                    if (InventoryItem.InventoryType == "INVENTORY")
                                        GetInventoryPricingSchedules(InventoryItem.ID, result.Record.ID);
                                    else if (InventoryItem.InventoryType == "PART")
                                        GetInventoryPricingSchedules(InventoryItem.ID, result.Record.ID);
                                    else if (InventoryItem.InventoryType == "SERV")
                                        GetInventoryPricingSchedules(InventoryItem.ID, result.Record.ID);
                                    else if (InventoryItem.InventoryType == "COMPTAX")
                                        GetInventoryPricingSchedules(InventoryItem.ID, result.Record.ID);
                                    else if (InventoryItem.InventoryType == "OTHC")
                                        GetInventoryPricingSchedules(InventoryItem.ID, result.Record.ID);

                                    // The success alert, the events and the reload happen right
                                    // away. They do not wait for the schedule or combo requests
                                    // started above.
                                    AlertManager.ShowAlert("Item copied successfully");
                                    eventAggregator.GetEvent<EventRefreshInventoryMenuItems>().Publish(true);
                                    eventAggregator.GetEvent<EventMenuItemUpdated>().Publish(true);
                                    // The reload reuses the API fields from the last
                                    // GenerateAPIParams, so the current filters stay in place.
                                    ExecuteDataLoad();
                                }));
                            }
                            else
                            {
                                HandleResponseMessage(result.Message);
                            }
                        }));
                    }
                });
            }
            else
            {
                AlertManager.ShowAlert("product name length should not be more than 128 characters ");
            }
        }

        /// <summary>
        /// Reads the pricing schedules of the existing item and then saves a copy of each under
        /// newInventoryID. IsBusy is raised before the request goes out.
        /// </summary>
        private void GetInventoryPricingSchedules(long exiInventoryId, long newInventoryID)
        {
            IsBusy = true;
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            POSDataAccess.GetInventoryPricingSchedules(exiInventoryId, clubId, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The collection is replaced on the callback path, before the reply's status
                    // is checked, and only filled later on the dispatcher.
                    PricingSchedules = new ObservableCollection<InvPricingSchedule>();
                    var response = JsonConvert.DeserializeObject<InventoryPricingSchedule>(xx.Content);
                    // Status is read through the BaseResponseBody view of the response and
                    // compared to 1.
                    if (((BaseResponseBody)response).Status == 1)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Saving starts in the same dispatcher action, after the list is
                            // filled, so addInventorypricingSchedule sees every fetched schedule.
                            response.Record.Settings.ToList().ForEach(item => PricingSchedules.Add(item));
                            addInventorypricingSchedule(newInventoryID);
                        }));
                        IsBusy = false;
                    }
                    
                }
            });
        }
        /// <summary>
        /// Sends one SaveInvPricingSchedule request per schedule in PricingSchedules, all for the
        /// same new item. Each request is independent, so some can succeed while others fail.
        /// </summary>
        private void addInventorypricingSchedule(long newInventoryID)
        {
            foreach (InvPricingSchedule item in PricingSchedules)
            {
                long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                long inventoryItemId = newInventoryID;
                // Dates go out as yyyy-MM-dd, and a null date is sent as null through ?.. Times
                // are formatted as two-digit hours and minutes separated by a colon, for example
                // 09:05.
                POSDataAccess.SaveInvPricingSchedule(new
                {
                    clubID = clubId,
                    inventoryItemID = inventoryItemId,
                    startDate = item.StartDate?.ToString("yyyy-MM-dd"),
                    endDate = item.EndDate?.ToString("yyyy-MM-dd"),
                    startTime = item.StartTime.ToString(@"hh\:mm"),
                    endTime = item.EndTime.ToString(@"hh\:mm"),
                    salePrice = item.SalePrice,
                    monday = item.Monday,
                    tuesday = item.Tuesday,
                    wednesday = item.Wednesday,
                    thursday = item.Thursday,
                    friday = item.Friday,
                    saturday = item.Saturday,
                    sunday = item.Sunday
                }, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<InventoryPricingScheduleResponseBody>(xx.Content);
                        // A success is silent; a failed save shows the server's message, one alert
                        // per failed schedule.
                        if (!response.Status)
                        {
                            AlertManager.ShowAlert(response.Message);
                        }
                    }
                });
            }
        }
        /// <summary>
        /// Fetches the components of the source combo by its ID and copies them into
        /// InventoryComboList, then recreates them under inventoryItemID. A null Record or an empty
        /// component list adds nothing.
        /// </summary>
        private void GetInventoryCombo(long courseFooditemDetailId, long inventoryItemID)
        {
            POSDataAccess.GetInventoryCombo(courseFooditemDetailId, (xp) =>
            {
                // A 401 logs out. A reply with a Status other than 1 goes to
                // HandleResponseMessage.
                if (xp.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xp.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        InventoryComboDetailResponse record = JsonConvert.DeserializeObject<InventoryComboDetailResponse>(xp.Content);
                        if (record.Status == 1)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (record.Record != null)
                                {
                                    InventoryComboList = new ObservableCollection<InventoryComboDetails>();
                                    InventoryComboList.Clear();
                                    if (record.Record.InventoryComboDetail.Count > 0)
                                    {
                                        foreach (var item in record.Record.InventoryComboDetail)
                                        {
                                            InventoryComboList.Add(item);
                                        }
                                        AddComboInventoryItem(inventoryItemID);
                                    }
                                }
                            }));
                        }
                        else { HandleResponseMessage(record.Message); }
                    }));
                }
            });
        }
        /// <summary>
        /// Sends one AddInventoryCombo request per component, carrying the component's
        /// CourseFoodItemDetailId and Quantity. In the anonymous payload, the second member takes
        /// its name, model, from the local variable.
        /// </summary>
        private void AddComboInventoryItem(long inventoryItemID)
        {
            foreach (var items in InventoryComboList)
            {
                InventoryComboDetail model = new InventoryComboDetail();
                model.CourseFoodItemDetailId = items.CourseFoodItemDetailId;
                model.Quantity = items.Quantity;
                POSDataAccess.AddInventoryCombo(new
                {
                    InventoryItemID = inventoryItemID,
                    model
                },
                (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var result = JsonConvert.DeserializeObject<InventoryComboResponseBody>(xx.Content);
                        }));
                    }
                    else
                    {
                        // Any status other than 401 or 200 is reported through the shared
                        // unprocessable-response handler, once per failed component.
                        HandleUnprocessableResponseErrorMessage();
                    }
                });
            }
        }
        /// <summary>
        /// Passes the command parameter straight to CloneInventoryItem, so the server builds the
        /// copy. On success it refreshes like OnCopyInventoryItem does but starts no schedule or
        /// combo follow-up.
        /// </summary>
        private void OnInventoryItemClone(object obj)
        {
            POSDataAccess.CloneInventoryItem(obj, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var result = JsonConvert.DeserializeObject<InventoryManagementUpdateResponseBody>(xx.Content);
                        if (result.Status)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AlertManager.ShowAlert("Item copied successfully");
                                eventAggregator.GetEvent<EventRefreshInventoryMenuItems>().Publish(true);
                                eventAggregator.GetEvent<EventMenuItemUpdated>().Publish(true);
                                ExecuteDataLoad();
                            }));
                        }
                        else
                        {
                            HandleResponseMessage(result.Message);
                        }
                    }));
                }
            });
        }
        /// <summary>
        /// Exports the rows currently in DataSource, which is the filtered page and not the full
        /// product list. The anonymous property names become the column names. Nothing happens if
        /// no data has loaded.
        /// </summary>
        private void OnExportToExcelCommand()
        {
            if (DataSource != null)
            {
                var listDataSource = ListToDatatableConvertUtility.ConvertToDataTable(DataSource.Cast<InventoryProducts>().Select(x => new
                {
                    Department = x.Department,
                    SubDepartment = x.SubDepartmentName,
                    Category = x.Category,
                    InventoryType = x.InventoryType,
                    PLU = x.PLU,
                    Name = x.Name,
                    Vendor = x.Vendor,
                    Quantity = x.Quantity,
                    PurchasePrice = x.PurchasePrice,
                    SellingPrice = x.SellingPrice,
                    DiscountedFloorPrice = x.DiscountedFloorPrice,

                }).ToList());
                ExcelUtility.WriteDataTableToExcel(listDataSource, "Archieved Inventory Management", "Archieved InventoryManagement", "Archieved InventoryManagement");
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Clears the search text and selects the first department. Once LoadDepartments has run,
        /// that entry is "All", and setting it rebuilds the sub-department list.
        /// </summary>
        protected override void SetDefaultParams()
        {
            SearchText = string.Empty;
            if (Departments != null)
            {
                SelectedDepartment = Departments.FirstOrDefault();
            }
        }

        /// <summary>
        /// Turns the selections into API fields. A null selection or an "All" entry becomes an
        /// empty name or a null ID. For example, department Bar with sub-department and category
        /// both "All" gives APIDepartmentName "Bar" and null for both IDs. The department is sent
        /// by name; the lower levels are sent by ID.
        /// </summary>
        protected override void GenerateAPIParams()
        {
            APIDepartmentName = SelectedDepartment != null && SelectedDepartment.Name != "All" ? SelectedDepartment.Name : string.Empty;
            APISearchText = SearchText;
            if (SelectedSubDepartment != null && SelectedSubDepartment.Name != "All")
            {
                APISubDepartmentID = SelectedSubDepartment.ID;
            }
            else
            {
                APISubDepartmentID = null;
            }
            if (SelectedCategory != null && SelectedCategory.Name != "All")
            {
                APICategoryID = SelectedCategory.ID;
            }
            else
            {
                APICategoryID = null;
            }
        }

        /// <summary>
        /// Only archived items are requested. The filters come from the API fields set in
        /// GenerateAPIParams.
        /// </summary>
        /// <summary>
        /// This screen lists archived items; the inventory management screen lists the others.
        /// </summary>
        protected virtual bool IsArchivedList
        {
            get { return true; }
        }

        /// <summary>
        /// The request handle is stored in CurrentDataLoadRequestHandle. An aborted request only
        /// restores the view and hides the spinner, without showing an error message.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            // The parameter names are shifted by one level: the sub-department ID goes out as
            // departmentId and the category ID as subDepartmentId.
            var parameters = new
            {
                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                name = APIDepartmentName,
                departmentId = APISubDepartmentID,
                subDepartmentId = APICategoryID,
                searchString = APISearchText,
                isArchived = IsArchivedList
            };
            CurrentDataLoadRequestHandle = POSDataAccess.GetProducts3(parameters, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    SpinnerVisibility = Visibility.Collapsed;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    InventoryManagementResponseBody record = JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // DataSource wraps the same product objects, so setting Quantity to null
                        // on SERV items afterwards changes the rows the grid holds.
                        DataSource = new ObservableCollection<object>(record.Record.Products);
                        foreach (var item in record.Record.Products)
                        {
                            if (item.InventoryType== "SERV")
                            {
                                item.Quantity = null;
                            }
                        }
                        // Counts only the rows in this response, matched to each returned
                        // department by name. For example, Bar with three rows and Golf with none
                        // gives [Bar: 3, Golf: 0].
                        var inventoryCount = new List<InventoryDepartmentCount>();
                        foreach (var department in record.Record.Departments)
                        {
                            inventoryCount.Add(new InventoryDepartmentCount {
                                Key = department.Name,
                                Value = DataSource.Cast<InventoryProducts>().Where(x => x.Department == department.Name).Count()
                            });
                        }
                        InventoryDepartmentCount = new ObservableCollection<InventoryDepartmentCount>(inventoryCount);
                        // The view components are shown and the spinner hidden only after
                        // DataSource and the counts are in place.
                        ShowViewComponents();
                        SpinnerVisibility = Visibility.Collapsed;
                    }));
                }
                else if (xx.ResponseStatus == RestSharp.ResponseStatus.Aborted)
                {
                    ShowViewComponents();
                    SpinnerVisibility = Visibility.Collapsed;
                }
                else
                {
                    ShowViewComponents();
                    SpinnerVisibility = Visibility.Collapsed;
                    HandleUnprocessableResponseErrorMessage();
                }
            });
        }
        /// <summary>
        /// Requests every product for the club with no filters. The reply supplies Products, used
        /// for copy-name checks, and the department tree behind the cascading pickers.
        /// </summary>
        private void LoadDepartments()
        {
            SpinnerVisibility = Visibility.Visible;
            POSDataAccess.GetProducts(new
            {
                ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId
            }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Products = new ObservableCollection<InventoryProducts>(result.Record.Products);
                        Departments = new ObservableCollection<InventoryDepartment>(result.Record.Departments);
                        // "All" is inserted before the selection, so selecting the first entry
                        // picks "All" and cascades "All" down through the sub-department and
                        // category lists.
                        Departments.Insert(0, new InventoryDepartment() { Name = "All" });
                        SelectedDepartment = Departments.FirstOrDefault();
                        SpinnerVisibility = Visibility.Collapsed;
                    }));
                }
                else
                {
                    SpinnerVisibility = Visibility.Collapsed;
                    HandleUnprocessableResponseErrorMessage();
                }
            });
        }
        #endregion

        #region checked
        private bool isSearch;
        public bool IsSearch
        {
            get
            {
                return isSearch;
            }
            set
            {
                isSearch = value;
                RaisePropertyChanged("IsSearch");
            }
        }

        /// <summary>
        /// Opens the change log for the given item as a modal window owned by the main window;
        /// ShowDialog blocks until the window is closed.
        /// </summary>
        private void OnChangeLogItem(object obj)
        {
            var objChangeLogWindow = new ChangeLogInventryPopup(obj);
            objChangeLogWindow.Owner = System.Windows.Application.Current.MainWindow;
            objChangeLogWindow.ShowDialog();
        }

        private void OnViewInventoryItem(object obj)
        {
        }

        EditInventoryItemPopup objEditInventoryItemPopup = null;
        public InventoryProducts editItemObj = null;
        public AddInventoryItemPopup objAddInventoryItemPopup = null;
        /// <summary>
        /// Opens the edit window modally and listens for AfterEditInventory. When that event fires,
        /// the list reloads its first page and the window closes. After ShowDialog returns, the
        /// list reloads again with the current parameters. The DataContext is expected to be an
        /// EditInventoryItemPopupViewModel.
        /// </summary>
        public override void OnViewEdit(object obj)
        {
            objEditInventoryItemPopup = new EditInventoryItemPopup(obj, eventAggregator);
            objEditInventoryItemPopup.Owner = Application.Current.MainWindow;
            (objEditInventoryItemPopup.DataContext as EditInventoryItemPopupViewModel).AfterEditInventory += Vm_AfterEditInventory;
            objEditInventoryItemPopup.ShowDialog();
            ExecuteDataLoad();
        }
        void Vm_AfterEditInventory(object sender, EventArgs e)
        {
            LoadFirstPageWithCurrentParams();
            objEditInventoryItemPopup.Close();
        }

        //InventoryProducts UnArchive
        private void OnUnArchiveInventoryItem(object obj)
        {
            // The command parameter is read as an InventoryProducts, and only its ID is sent.
            POSDataAccess.UnArchiveInventoryItem(new
            {
                ID = (obj as InventoryProducts).ID

            }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var Model = JsonConvert.DeserializeObject<RootObject>(xx.Content);

                    // On Status 1, the alert is queued on the dispatcher and the list reload
                    // starts right away from this callback. Any other status shows the server's
                    // message prefixed with "Error: ".
                    if (Model.Status == 1)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert("Item UnArchive sucessfully");
                        }));
                        ExecuteDataLoad();
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert("Error: " + Model.Message);
                        }));
                    }
                    // These refresh events go out after any 200 reply, whether or not the
                    // unarchive succeeded.
                    eventAggregator.GetEvent<EventRefreshInventoryMenuItems>().Publish(true);
                    eventAggregator.GetEvent<EventMenuItemUpdated>().Publish(true);
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage();
                }
            });
        }
        private void OnAddModifier()
        {
        }
        private void OnEditModifier(object obj)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                AlertManager.ShowAlert("Modifier edited successfully");
            }));
        }
        private void OnDeleteModifier(object obj)
        {
        }
        #endregion
        /// <summary>
        /// Opens the add-item window modally and listens for its view model's AfterSave so the list
        /// can reload after a save.
        /// </summary>
        private void OnAddInventoryItem()
        {
            objAddInventoryItemPopup = new AddInventoryItemPopup(eventAggregator)
            {
                Owner = Application.Current.MainWindow
            };
            objAddInventoryItemPopup.viewModel.AfterSave += ObjAddInventoryItemPopupViewModel_AfterSave;
            objAddInventoryItemPopup.ShowDialog();
        }
        private void OnCloseAddInventoryItemPopUp()
        {
            IsAddInventoryItemPopUp = false;
        }
        private void ObjAddInventoryItemPopupViewModel_AfterSave(object sender, EventArgs e)
        {
            // The sender is read as a bool flag: true reloads the list with the current filters,
            // and false leaves the list as it is.
            if ((bool)sender)
                ExecuteDataLoad();
        }

        private void OnBack()
        {

        }

        private void OnNext()
        {

        }
    }
}
