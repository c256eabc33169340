/*
 * Backs the dialog that creates or edits a pricing schedule for a chosen slice of inventory.
 * Inventory is picked through a department, sub-department, category and product cascade, plus a
 * separate list of class types. The constructor starts two asynchronous loads whose responses are
 * applied on the UI dispatcher; in edit mode each level re-reads the schedule's saved JSON
 * selection criteria, ticks the matching items, then fills the next level. Each level keeps a full
 * list, a search-filtered copy and a selected list; ticking or unticking an item updates its
 * selected list, prunes lower-level selections whose parent is gone, and rebuilds the next level.
 * Save validates the form, serializes the selections back into the criteria JSON, posts the
 * schedule, and on success publishes an update event and closes the view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Events;
using RestSharp;
using System;
using System.Net;
using System.ComponentModel.Composition;
using WebSocket4Net;
using System.Windows.Input;
using Newtonsoft.Json;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported to MEF under its own type; NonShared makes the container build a fresh instance for
    /// each request, so loaded lists and selections never carry over from one dialog to the next.
    /// </summary>
    [Export(typeof(AddEditMultipleInventoryPricingScheduleViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddEditMultipleInventoryPricingScheduleViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Kept so Save can close the dialog once the server reports a successful save.
        /// </summary>
        AddEditMultipleInventoryPricingScheduleView addEditMultipleInventoryPricingScheduleView;

        /// <summary>
        /// In edit mode this is the same instance passed to the constructor, so Save writes ClubId,
        /// ValueType and InventorySelectionCriteria straight into the caller's object.
        /// </summary>
        POSApp.Data.DataModels.MultipleInventoryPricingSchedule pricingSchedule;

        CombinedInventoryWithClassType combinedInventory;

        /// <summary>
        /// List shown in the department dropdown; OnTextSearch always rebuilds it from the full
        /// Departments list, never from its own previous contents.
        /// </summary>
        ObservableCollection<MultipleInventoryDepartment> filteredDepartments;
        /// <summary>
        /// Every department from the server response, each carrying its own SubDepartments tree,
        /// which UpdateSubDepartments reads.
        /// </summary>
        ObservableCollection<MultipleInventoryDepartment> departments;

        /// <summary>
        /// Search-filtered view of SubDepartments, rebuilt by UpdateSubDepartments and by
        /// OnTextSearch.
        /// </summary>
        ObservableCollection<MultipleInventorySubDepartment> filteredSubDepartments;
        /// <summary>
        /// Distinct sub-departments of the selected departments, holding the same instances found
        /// in each department's SubDepartments list.
        /// </summary>
        ObservableCollection<MultipleInventorySubDepartment> subDepartments;

        /// <summary>
        /// Search-filtered view of Categories, rebuilt by UpdateCategories and by OnTextSearch.
        /// </summary>
        ObservableCollection<InventoryCategory> filteredCategories;
        /// <summary>
        /// Distinct categories of the selected sub-departments, holding the same instances as each
        /// sub-department's Categories list.
        /// </summary>
        ObservableCollection<InventoryCategory> categories;

        /// <summary>
        /// Search-filtered view of Products, rebuilt by UpdateProducts and by OnTextSearch.
        /// </summary>
        ObservableCollection<InventoryProducts> filteredProducts;
        /// <summary>
        /// Every product from the server except those with InventoryType "COMBO"; the source that
        /// Products and the product pruning steps are computed from.
        /// </summary>
        ObservableCollection<InventoryProducts> allproducts;
        /// <summary>
        /// Products whose Category text equals the Name of some selected category.
        /// </summary>
        ObservableCollection<InventoryProducts> products;

        /// <summary>
        /// Plain lists of ticked items; these are what Save serializes, and each uncheck handler
        /// prunes the lower lists so a child never stays selected without a selected parent.
        /// </summary>
        List<MultipleInventoryDepartment> selectedDepartmentList;
        List<MultipleInventorySubDepartment> selectedSubDepartmentList;

        List<InventoryCategory> selectedCategoriesList;
        List<InventoryProducts> selectedProductsList;

        /// <summary>
        /// Raised to true only after the server answers with Status 1.
        /// </summary>
        bool isPriceScheduleSaved;

        /// <summary>
        /// Each of these flags is set to true the first time its level is rebuilt and is never set
        /// back to false in this class.
        /// </summary>
        bool isSubDepartmentEnabled;
        bool isCategoriesEnabled;
        bool isProductsEnabled;

        /// <summary>
        /// When true, UpdateSubDepartments and UpdateCategories each go on to rebuild the next
        /// level, so one department change refreshes the whole chain.
        /// </summary>
        bool isEditModeOn;

        /// <summary>
        /// Bound open state of each dropdown; closing one with search text present clears that
        /// text.
        /// </summary>
        bool isDepartmentDropDownOpen;
        bool isSubDepartmentDropDownOpen;
        bool isCategoryDropDownOpen;
        bool isProductDropDownOpen;

        /// <summary>
        /// Search texts; each setter opens its dropdown and refilters through OnTextSearch.
        /// </summary>
        string searchDepartment;
        string searchSubDepartment;
        string searchCategory;
        string searchProduct;

        /// <summary>
        /// Fixed choices set in the constructor; the chosen string is copied into
        /// PricingSchedule.ValueType by Save.
        /// </summary>
        ObservableCollection<string> valueTypeList;
        string selectedValueType;

        /// <summary>
        /// Class types are a flat list with no parent level, so ticking one never prunes or
        /// rebuilds anything else.
        /// </summary>
        ObservableCollection<ClassType> classTypeList;
        ObservableCollection<ClassType> filteredClassTypeList;
        List<ClassType> selectedClassTypeList;
        bool isClassTypeDownOpen;
        string searchClassType;

        [Import]
        public Microsoft.Practices.Prism.Regions.IRegionManager RegionManager { get; set; }

        [Import]
        public Microsoft.Practices.ServiceLocation.IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// Gets or sets the event aggregator.
        /// </summary>
        /// <value>
        /// The event aggregator.
        /// </value>
        [Import]
        public Microsoft.Practices.Prism.Events.IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Set once in the constructor to the add or the edit title.
        /// </summary>
        public string Header
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        public MultipleInventoryPricingSchedule PricingSchedule
        {
            get { return pricingSchedule; }
            set
            {
                pricingSchedule = value;
                RaisePropertyChanged("PricingSchedule");
            }
        }

        public CombinedInventoryWithClassType CombinedInventory
        {
            get { return combinedInventory; }
            set
            {
                combinedInventory = value;
                RaisePropertyChanged("CombinedInventory");
            }
        }

        public ObservableCollection<MultipleInventoryDepartment> FilteredDepartments
        {
            get { return filteredDepartments; }
            set
            {
                filteredDepartments = value;
                RaisePropertyChanged("FilteredDepartments");
            }
        }

        public ObservableCollection<MultipleInventoryDepartment> Departments
        {
            get { return departments; }
            set
            {
                departments = value;
                RaisePropertyChanged("Departments");
            }
        }

        public ObservableCollection<MultipleInventorySubDepartment> FilteredSubDepartments
        {
            get { return filteredSubDepartments; }
            set
            {
                filteredSubDepartments = value;
                RaisePropertyChanged("FilteredSubDepartments");
            }
        }

        public ObservableCollection<MultipleInventorySubDepartment> SubDepartments
        {
            get { return subDepartments; }
            set
            {
                subDepartments = value;
                RaisePropertyChanged("SubDepartments");
            }
        }

        public ObservableCollection<InventoryCategory> FilteredCategories
        {
            get { return filteredCategories; }
            set
            {
                filteredCategories = value;
                RaisePropertyChanged("FilteredCategories");
            }
        }

        public ObservableCollection<InventoryCategory> Categories
        {
            get { return categories; }
            set
            {
                categories = value;
                RaisePropertyChanged("Categories");
            }
        }

        public ObservableCollection<InventoryProducts> FilteredProducts
        {
            get { return filteredProducts; }
            set
            {
                filteredProducts = value;
                RaisePropertyChanged("FilteredProducts");
            }
        }

        public ObservableCollection<InventoryProducts> AllProducts
        {
            get { return allproducts; }
            set
            {
                allproducts = value;
                RaisePropertyChanged("AllProducts");
            }
        }

        public ObservableCollection<InventoryProducts> Products
        {
            get { return products; }
            set
            {
                products = value;
                RaisePropertyChanged("AllProducts");
            }
        }

        /// <summary>
        /// A plain List, so Add and Remove on it raise no change notification; only assigning a new
        /// list does.
        /// </summary>
        public List<MultipleInventoryDepartment> SelectedDepartmentList
        {
            get { return selectedDepartmentList; }
            set
            {
                selectedDepartmentList = value;
                RaisePropertyChanged("SelectedDepartmentList");
            }
        }

        public List<MultipleInventorySubDepartment> SelectedSubDepartmentList
        {
            get { return selectedSubDepartmentList; }
            set
            {
                selectedSubDepartmentList = value;
                RaisePropertyChanged("SelectedSubDepartmentList");
            }
        }

        public List<InventoryCategory> SelectedCategoriesList
        {
            get { return selectedCategoriesList; }
            set
            {
                selectedCategoriesList = value;
                RaisePropertyChanged("SelectedCategoriesList");
            }
        }

        public List<InventoryProducts> SelectedProductsList
        {
            get { return selectedProductsList; }
            set
            {
                selectedProductsList = value;
                RaisePropertyChanged("SelectedProductsList");
            }
        }

        /// <summary>
        /// Lets the caller see after the dialog closes whether a save went through.
        /// </summary>
        public bool IsPriceScheduleSaved
        {
            get { return isPriceScheduleSaved; }
            set
            {
                isPriceScheduleSaved = value;
                RaisePropertyChanged("IsPriceScheduleSaved");
            }
        }

        /// <summary>
        /// Set by UpdateSubDepartments once the sub-department level has been filled.
        /// </summary>
        public bool IsSubDepartmentEnabled
        {
            get { return isSubDepartmentEnabled; }
            set
            {
                isSubDepartmentEnabled = value;
                RaisePropertyChanged("IsSubDepartmentEnabled");
            }
        }

        public bool IsCategoriesEnabled
        {
            get { return isCategoriesEnabled; }
            set
            {
                isCategoriesEnabled = value;
                RaisePropertyChanged("IsCategoriesEnabled");
            }
        }

        public bool IsProductsEnabled
        {
            get { return isProductsEnabled; }
            set
            {
                isProductsEnabled = value;
                RaisePropertyChanged("IsProductsEnabled");
            }
        }

        public bool IsEditModeOn
        {
            get { return isEditModeOn; }
            set
            {
                isEditModeOn = value;
                RaisePropertyChanged("IsEditModeOn");
            }
        }

        /// <summary>
        /// Department dropdown state; closing it also drops any search filter.
        /// </summary>
        public bool IsDepartmentDropDownOpen
        {
            get { return isDepartmentDropDownOpen; }
            set
            {
                isDepartmentDropDownOpen = value;
                RaisePropertyChanged("IsDepartmentDropDownOpen");
                // Clearing goes through the SearchDepartment setter, so FilteredDepartments is
                // rebuilt from the full Departments list. Blank or whitespace text is left alone,
                // since it already shows everything.
                if (isDepartmentDropDownOpen == false && !string.IsNullOrWhiteSpace(SearchDepartment))
                {
                    SearchDepartment = string.Empty;
                }
            }
        }

        public bool IsSubDepartmentDropDownOpen
        {
            get { return isSubDepartmentDropDownOpen; }
            set
            {
                isSubDepartmentDropDownOpen = value;
                RaisePropertyChanged("IsSubDepartmentDropDownOpen");
                if (isSubDepartmentDropDownOpen == false && !string.IsNullOrWhiteSpace(SearchSubDepartment))
                {
                    SearchSubDepartment = string.Empty;
                }
            }
        }

        public bool IsCategoryDropDownOpen
        {
            get { return isCategoryDropDownOpen; }
            set
            {
                isCategoryDropDownOpen = value;
                RaisePropertyChanged("IsCategoryDropDownOpen");
                if (isCategoryDropDownOpen == false && !string.IsNullOrWhiteSpace(SearchCategory))
                {
                    SearchCategory = string.Empty;
                }
            }
        }

        public bool IsProductDropDownOpen
        {
            get { return isProductDropDownOpen; }
            set
            {
                isProductDropDownOpen = value;
                RaisePropertyChanged("IsProductDropDownOpen");
                if (isProductDropDownOpen == false && !string.IsNullOrWhiteSpace(SearchProduct))
                {
                    SearchProduct = string.Empty;
                }
            }
        }

        /// <summary>
        /// Department search text, updated as the user types.
        /// </summary>
        public string SearchDepartment
        {
            get { return searchDepartment; }
            set
            {
                searchDepartment = value;
                RaisePropertyChanged("SearchDepartment");
                // The dropdown is opened before filtering so the narrowed list is visible while
                // typing; OnTextSearch then rebuilds FilteredDepartments from this value.
                IsDepartmentDropDownOpen = true;
                OnTextSearch("Department");
            }
        }

        /// <summary>
        /// Sub-department search text; it follows the same open-then-filter order as
        /// SearchDepartment, using the "SubDepartment" key.
        /// </summary>
        public string SearchSubDepartment
        {
            get { return searchSubDepartment; }
            set
            {
                searchSubDepartment = value;
                RaisePropertyChanged("SearchSubDepartment");
                IsSubDepartmentDropDownOpen = true;
                OnTextSearch("SubDepartment");
            }
        }

        /// <summary>
        /// Category search text; it uses the "Category" key in OnTextSearch.
        /// </summary>
        public string SearchCategory
        {
            get { return searchCategory; }
            set
            {
                searchCategory = value;
                RaisePropertyChanged("SearchCategory");
                IsCategoryDropDownOpen = true;
                OnTextSearch("Category");
            }
        }

        /// <summary>
        /// Product search text; it filters Products, not AllProducts, so only products of selected
        /// categories can match.
        /// </summary>
        public string SearchProduct
        {
            get { return searchProduct; }
            set
            {
                searchProduct = value;
                RaisePropertyChanged("SearchProduct");
                IsProductDropDownOpen = true;
                OnTextSearch("Product");
            }
        }

        public ObservableCollection<string> ValueTypeList
        {
            get { return valueTypeList; }
            set
            {
                valueTypeList = value;
                RaisePropertyChanged("ValueTypeList");
            }
        }

        /// <summary>
        /// In edit mode it is seeded from the saved ValueType; Save refuses to run while it is
        /// null.
        /// </summary>
        public string SelectedValueType
        {
            get { return selectedValueType; }
            set
            {
                selectedValueType = value;
                RaisePropertyChanged("SelectedValueType");
            }
        }

        public ObservableCollection<ClassType> ClassTypeList
        {
            get { return classTypeList; }
            set
            {
                classTypeList = value;
                RaisePropertyChanged("ClassTypeList");
            }
        }

        public ObservableCollection<ClassType> FilteredClassTypeList
        {
            get { return filteredClassTypeList; }
            set
            {
                filteredClassTypeList = value;
                RaisePropertyChanged("FilteredClassTypeList");
            }
        }

        public List<ClassType> SelectedClassTypeList
        {
            get { return selectedClassTypeList; }
            set
            {
                selectedClassTypeList = value;
                RaisePropertyChanged("SelectedClassTypeList");
            }
        }

        /// <summary>
        /// Class type dropdown state; closing it clears a non-blank SearchClassType the same way
        /// the other dropdowns do.
        /// </summary>
        public bool IsClassTypeDownOpen
        {
            get { return isClassTypeDownOpen; }
            set
            {
                isClassTypeDownOpen = value;
                RaisePropertyChanged("IsClassTypeDownOpen");
                if (isClassTypeDownOpen == false && !string.IsNullOrWhiteSpace(SearchClassType))
                {
                    SearchClassType = string.Empty;
                }
            }
        }

        /// <summary>
        /// Class type search text; it matches against ClassTypeName through the "Class Type" key.
        /// </summary>
        public string SearchClassType
        {
            get { return searchClassType; }
            set
            {
                searchClassType = value;
                RaisePropertyChanged("SearchClassType");
                IsClassTypeDownOpen = true;
                OnTextSearch("Class Type");
            }
        }

        /// <summary>
        /// Get-only, so it can be assigned only in the constructor.
        /// </summary>
        public ICommand SaveCommand { get; }
        /// <summary>
        /// Checked commands receive the toggled item as object and ignore anything of another type;
        /// Search commands receive a string key naming the dropdown to open.
        /// </summary>
        public ICommand CheckedDepartmentsCommand { get; set; }
        public ICommand SearchDepartmentsCommand { get; set; }

        public ICommand CheckedSubDepartmentsCommand { get; set; }
        public ICommand SearchSubDepartmentsCommand { get; set; }

        public ICommand CheckedProductsCommand { get; set; }
        public ICommand SearchProductsCommand { get; set; }

        public ICommand CheckedCategoriesCommand { get; set; }
        public ICommand SearchCategoriesCommand { get; set; }

        public ICommand CheckedClassTypeCommand { get; set; }
        public ICommand SearchClassTypeCommand { get; set; }

        /// <summary>
        /// MEF uses this constructor and supplies the view, the schedule to edit (or none) and the
        /// event aggregator.
        /// </summary>
        [ImportingConstructor]
        public AddEditMultipleInventoryPricingScheduleViewModel(AddEditMultipleInventoryPricingScheduleView addEditMultipleInventoryPricing, MultipleInventoryPricingSchedule multipleInventoryPricingScheduleData, IEventAggregator eventAggregator)
        {
            addEditMultipleInventoryPricingScheduleView = addEditMultipleInventoryPricing;
            EventAggregator = eventAggregator;

            // A schedule with Id greater than zero is treated as existing; null or Id 0 falls
            // through to add mode with a fresh schedule.
            if (multipleInventoryPricingScheduleData != null && multipleInventoryPricingScheduleData.Id > 0)
            {
                Header = "EDIT MULTIPLE INVENTORY PRICING SCHEDULE VIEW";
                IsEditModeOn = true;

                // Both loads return before their data arrives; they take the saved criteria JSON
                // so the ticks can be restored once the lists come back.
                LoadProducts(multipleInventoryPricingScheduleData.InventorySelectionCriteria);
                LoadClassType(multipleInventoryPricingScheduleData.InventorySelectionCriteria);

                // Assigned after the loads start; this is safe because their results are applied
                // later through the dispatcher.
                PricingSchedule = multipleInventoryPricingScheduleData;
                SelectedValueType = multipleInventoryPricingScheduleData.ValueType;
            }
            else
            {
                Header = "ADD MULTIPLE INVENTORY PRICING SCHEDULE VIEW";

                // Without criteria the loads only fill the lists, and no level is ticked.
                LoadProducts();
                LoadClassType();

                PricingSchedule = new MultipleInventoryPricingSchedule();

                // A new schedule starts with a one-hour window, 07:00 to 08:00, which already
                // passes Save's check that EndTime is later than StartTime.
                PricingSchedule.StartTime = new TimeSpan(7, 0, 0);
                PricingSchedule.EndTime = new TimeSpan(8, 0, 0);
            }

            // These strings are sent as-is in ValueType, so changing their wording changes what
            // Save posts.
            ValueTypeList = new ObservableCollection<string>()
            {
                "Decrease Rate Percent",
                "Increase Rate Percent",
                "Decrease Rate Fixed Amount",
                "Increase Rate Fixed Amount",
                "Flat Rate"
            };

            // The load callbacks add restored ticks to these lists through Dispatcher.BeginInvoke,
            // so the lists must exist before those queued callbacks run.
            SelectedDepartmentList = new List<MultipleInventoryDepartment>();
            SelectedSubDepartmentList = new List<MultipleInventorySubDepartment>();
            SelectedCategoriesList = new List<InventoryCategory>();
            SelectedProductsList = new List<InventoryProducts>();
            SelectedClassTypeList = new List<ClassType>();

            // All five Search commands share OnSearch and differ only in the string parameter
            // bound to them.
            SaveCommand = new DelegateCommand(Save);
            CheckedDepartmentsCommand = new DelegateCommand<object>(OnDepartmentsChecked);
            SearchDepartmentsCommand = new DelegateCommand<string>(OnSearch);

            CheckedSubDepartmentsCommand = new DelegateCommand<object>(OnSubDepartmentsChecked);
            SearchSubDepartmentsCommand = new DelegateCommand<string>(OnSearch);

            CheckedCategoriesCommand = new DelegateCommand<object>(OnCategoriesChecked);
            SearchCategoriesCommand = new DelegateCommand<string>(OnSearch);

            CheckedProductsCommand = new DelegateCommand<object>(OnProductsChecked);
            SearchProductsCommand = new DelegateCommand<string>(OnSearch);

            CheckedClassTypeCommand = new DelegateCommand<object>(OnClassTypeChecked);
            SearchClassTypeCommand = new DelegateCommand<string>(OnSearch);
        }

        /// <summary>
        /// Fetches the club's inventory tree, fills AllProducts and Departments, and in edit mode
        /// restores the saved department ticks before cascading into the lower levels.
        /// </summary>
        void LoadProducts(string inventorySelectionCriteria = null)
        {
            // The request is keyed by the selected course's club id; the callback receives the raw
            // response.
            POSDataAccess.GetProducts3(new { ApplicationData.Instance.SelectedCourse.Club.ClubId }, (response) =>
            {
                // An unauthorized status logs the user out, and nothing is loaded.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (response.StatusCode == HttpStatusCode.OK)
                {
                    // The response is parsed and applied on the WPF dispatcher so the bound
                    // collections are created on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        MultipleInventoryManagementResponseBody multipleInventoryManagementResponseBody =
                            JsonConvert.DeserializeObject<MultipleInventoryManagementResponseBody>(response.Content);

                        #region Department, SubDepartment, Category and Product

                        // With a null Record the dialog keeps empty lists, and no cascade runs.
                        if (multipleInventoryManagementResponseBody.Record != null)
                        {
                            // Products whose InventoryType is exactly "COMBO" are left out, so
                            // they can never be offered or selected.
                            AllProducts = new ObservableCollection<InventoryProducts>(multipleInventoryManagementResponseBody.Record.Products.Where(product => product.InventoryType != "COMBO"));

                            Departments = new ObservableCollection<MultipleInventoryDepartment>(multipleInventoryManagementResponseBody.Record.Departments);
                            // The filtered list starts as a full copy so the dropdown shows every
                            // department before any search.
                            FilteredDepartments = new ObservableCollection<MultipleInventoryDepartment>(Departments);

                            if(inventorySelectionCriteria != null)
                            {
                                // Departments in the saved criteria are matched by Id, while the
                                // lower levels use ID, matching the keys Save writes.
                                CombinedInventoryWithClassType combinedInventory = JsonConvert.DeserializeObject<CombinedInventoryWithClassType>(inventorySelectionCriteria);
                                
                                foreach (var department in FilteredDepartments)
                                {
                                    if (combinedInventory.Departments.Any(d => d.Id == department.Id))
                                    {
                                        department.IsSelected = true;
                                        SelectedDepartmentList.Add(department);
                                    }
                                }

                                // Passing the criteria on lets UpdateSubDepartments restore its
                                // ticks; because IsEditModeOn is true, it continues into
                                // categories and then products.
                                UpdateSubDepartments(inventorySelectionCriteria);
                            }
                        }

                        #endregion
                    }));
                }
                else
                {
                    // Any status other than OK or Unauthorized is handed to the shared error
                    // handler.
                    HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }

        /// <summary>
        /// Validates the form in a fixed order and stops at the first failure with an alert. It
        /// then builds the selection JSON, posts the schedule and handles the reply on the
        /// dispatcher.
        /// </summary>
        void Save()
        {
            // ClubId is written before validation, so it is set on the schedule even when a check
            // later stops the save.
            PricingSchedule.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            // Only a null title is rejected here; an empty string passes this check.
            if (PricingSchedule.Title == null)
            {
                AlertManager.ShowAlert("Please enter Title");
                return;
            }
            else if (PricingSchedule.StartDate == null)
            {
                AlertManager.ShowAlert("Please select Start Date");
                return;
            }
            else if (PricingSchedule.EndDate == null)
            {
                AlertManager.ShowAlert("Please select End Date");
                return;
            }
            else if (PricingSchedule.EndDate < PricingSchedule.StartDate)
            {
                AlertManager.ShowAlert("Start Date can't be greater than End date");
                return;
            }

            // The time window is checked apart from the dates: 07:00 to 07:00 or 09:00 to 08:00 is
            // rejected on any date range.
            if(PricingSchedule.EndTime <= PricingSchedule.StartTime)
            {
                AlertManager.ShowAlert("End Time should be later than Start Time");
                return;
            }

            // The value type lives on this view model, while the amount lives on the schedule;
            // both must be set.
            if (SelectedValueType == null)
            {
                AlertManager.ShowAlert("Please select Value Type");
                return;
            }
            else if (PricingSchedule.ValueAmount == null)
            {
                AlertManager.ShowAlert("Please enter Value Amount");
                return;
            }
            else if(string.IsNullOrWhiteSpace(PricingSchedule.WeekDisplayText))
            {
                AlertManager.ShowAlert("Day of the Week is invaild");
                return;
            }

            // Departments are the only required level; sub-departments, categories, products and
            // class types may all be empty.
            if (SelectedDepartmentList == null || SelectedDepartmentList.Count == 0)
            {
                AlertManager.ShowAlert("Please select Department");
                return;
            }

            #region Object Creation

            // Each level is reduced to its id and name before serializing; departments use the key
            // Id and the other levels ID, which is what the load path later compares against.
            var combinedInventoryWithClassType = new 
            {
                Departments = (SelectedDepartmentList ?? new List<MultipleInventoryDepartment>()).Select(department => new
                {
                    Id = department.Id,
                    Name = department.Name
                }),
                SubDepartments = (SelectedSubDepartmentList ?? new List<MultipleInventorySubDepartment>()).Select(subDepartment => new
                {
                    ID = subDepartment.ID,
                    Name = subDepartment.Name
                }),
                Categories = (SelectedCategoriesList ?? new List<InventoryCategory>()).Select(category => new
                {
                    ID = category.ID,
                    Name = category.Name
                }),
                Products = (SelectedProductsList ?? new List<InventoryProducts>()).Select(product => new
                {
                    ID = product.ID,
                    Name = product.Name
                }),
                classTypes = (SelectedClassTypeList ?? new List<ClassType>()).Select(classType => new
                {
                    ID = classType.ID,
                    ClassTypeName = classType.ClassTypeName
                })
            };

            #endregion

            // Compact JSON is stored on the schedule, and the load methods parse this same string
            // back to restore selections.
            PricingSchedule.InventorySelectionCriteria = JsonConvert.SerializeObject(combinedInventoryWithClassType, Formatting.None);
            // The chosen value type is copied onto the schedule only here, just before posting.
            PricingSchedule.ValueType = SelectedValueType;

            // Posts the whole schedule; the reply is handled only when its status is OK.
            POSDataAccess.AddEditMultipleInventoryPricingScheduleData(PricingSchedule, (response) =>
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // The body is read as a status and message pair; Status 1 means the save
                        // was accepted.
                        UpdateClassRuleSettingResModel resData = JsonConvert.DeserializeObject<UpdateClassRuleSettingResModel>(response.Content);
                        if (resData.Status == 1)
                        {
                            AlertManager.ShowAlert("Pricing Schedule Saved Successfully!");

                            // The flag and the published event let the caller refresh its list. They
                            // run only when the save succeeded.
                            IsPriceScheduleSaved = true;
                            EventAggregator.GetEvent<EventMenuItemUpdated>().Publish(true);
                            // Closing the view comes last, after the flag and the event, so
                            // listeners see a consistent state.
                            addEditMultipleInventoryPricingScheduleView.Close();
                        }
                        else
                        {
                            // On a rejected save the server's message is shown and the dialog
                            // stays open for correction.
                            MessageBox.Show(resData.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }));
                }
            });
        }

        /// <summary>
        /// Runs after a department checkbox changes; the item's IsSelected already holds the new
        /// state.
        /// </summary>
        void OnDepartmentsChecked(object obj)
        {
            var data = obj as MultipleInventoryDepartment;
            if (data == null)
                return;

            if (data.IsSelected)
            {
                // Adding checks Id first, so ticking the same department twice keeps one entry.
                if (!SelectedDepartmentList.Any(d=> d.Id == data.Id))
                    SelectedDepartmentList.Add(data);
            }
            else
            {
                // Removal looks the entry up by Name, not Id.
                var itemToRemove = SelectedDepartmentList.FirstOrDefault(s => s.Name == data.Name);
                if (itemToRemove != null)
                {
                    #region Getting Valid Subdepartments 
                    
                    // The department is removed first so the surviving sub-departments are
                    // computed only from departments still ticked.
                    SelectedDepartmentList.Remove(itemToRemove);

                    // Get all valid sub-departments after removing the department
                    var validSubDepartments = SelectedDepartmentList
                                                    .SelectMany(department => department.SubDepartments ?? Enumerable.Empty<MultipleInventorySubDepartment>())
                                                    .ToList();

                    #endregion

                    if (validSubDepartments != null)
                    {
                        #region Removing Invalid Subdepartments From List : SelectedSubDepartmentList

                        // Reconstruct SelectedSubDepartmentList to only contain valid items
                        SelectedSubDepartmentList.RemoveAll(sub => !validSubDepartments.Contains(sub));

                        // Update IsSelected properties in SubDepartments collection
                        foreach (var department in FilteredDepartments)
                        {
                            // Departments with a null SubDepartments list are treated as having
                            // none.
                            foreach (var subDepartment in department.SubDepartments ?? Enumerable.Empty<MultipleInventorySubDepartment>())
                            {
                                if (!SelectedSubDepartmentList.Contains(subDepartment))
                                {
                                    subDepartment.IsSelected = false;
                                }
                            }
                        }

                        #endregion

                        #region Getting Valid Categories After Removing SubDepartments

                        // Get all valid categories after removing the sub-departments
                        var validCategories = SelectedSubDepartmentList
                                                    .SelectMany(category => category.Categories)
                                                    .ToList();

                        #endregion

                        if (validCategories != null)
                        {
                            #region Removing Invalid Categories From List : SelectedCategoriesList

                            // Reconstruct SelectedCategoriesList to only contain valid items
                            SelectedCategoriesList.RemoveAll(sub => !validCategories.Contains(sub));

                            // Update IsSelected properties in Categories collection
                            foreach (var subDepartment in SubDepartments)
                            {
                                // Flags are cleared on the current SubDepartments items, the same
                                // instances the category list was built from.
                                foreach (var category in subDepartment.Categories)
                                {
                                    if (!SelectedCategoriesList.Contains(category))
                                    {
                                        category.IsSelected = false;
                                    }
                                }
                            }

                            #endregion

                            #region Getting Valid Products After Removing Categories

                            // Get all valid products after removing the categories
                            var validProducts = AllProducts
                                                    .Where(product => SelectedCategoriesList.Any(category => category.Name == product.Category))
                                                    .ToList();

                            #endregion

                            if (validProducts != null)
                            {
                                #region Removing Invalid Products From List : SelectedProductsList

                                // Reconstruct SelectedProductsList to only contain valid items
                                SelectedProductsList.RemoveAll(sub => !validProducts.Contains(sub));

                                // Every product outside SelectedProductsList is unticked,
                                // including those not in the current Products list.
                                foreach (var product in AllProducts)
                                {
                                    if (!SelectedProductsList.Contains(product))
                                    {
                                        product.IsSelected = false;
                                    }
                                }

                                #endregion
                            }
                        }
                    }
                }
            }

            // Runs for both tick and untick; in edit mode it also rebuilds categories and products
            // through the cascade.
            UpdateSubDepartments();
        }

        /// <summary>
        /// Rebuilds the sub-department list from the ticked departments, optionally restores saved
        /// ticks, and in edit mode continues into categories.
        /// </summary>
        void UpdateSubDepartments(string inventorySelectionCriteria = null)
        {
            IsSubDepartmentEnabled = true;

            // Sub-departments are de-duplicated by ID: if two ticked departments both list ID 5,
            // only the first one met is kept.
            SubDepartments = new ObservableCollection<MultipleInventorySubDepartment>();
            foreach (var department in SelectedDepartmentList)
            {
                if (department.SubDepartments != null)
                {
                    foreach (var subDepartment in department.SubDepartments)
                    {
                        if (!SubDepartments.Any(sd => sd.ID == subDepartment.ID))
                        {
                            SubDepartments.Add(subDepartment);
                        }
                    }
                }
            }

            // The filter is reset to the full list, so a previous search is dropped whenever the
            // level is rebuilt.
            FilteredSubDepartments = new ObservableCollection<MultipleInventorySubDepartment>(SubDepartments);

            if (inventorySelectionCriteria != null)
            {
                // The same criteria JSON is parsed again at each level; a null SubDepartments
                // section leaves no sub-department ticked.
                CombinedInventoryWithClassType combinedInventory = JsonConvert.DeserializeObject<CombinedInventoryWithClassType>(inventorySelectionCriteria);

                if (combinedInventory.SubDepartments != null)
                {
                    foreach (var subDepartment in SubDepartments)
                    {
                        if (combinedInventory.SubDepartments.Any(d => d.ID == subDepartment.ID))
                        {
                            subDepartment.IsSelected = true;
                            SelectedSubDepartmentList.Add(subDepartment);
                        }
                    }
                }
            }

            // In add mode the chain stops here; categories are rebuilt only when a sub-department
            // checkbox fires.
            if (IsEditModeOn)
            {
                UpdateCategories(inventorySelectionCriteria);
            }

            RaisePropertyChanged(nameof(SubDepartments));
        }

        /// <summary>
        /// Mirrors OnDepartmentsChecked one level lower: it adds by ID, removes by Name, then
        /// prunes categories and products.
        /// </summary>
        void OnSubDepartmentsChecked(object obj)
        {
            var data = obj as MultipleInventorySubDepartment;
            if (data == null)
                return;

            if (data.IsSelected)
            {
                if (!SelectedSubDepartmentList.Any(d => d.ID == data.ID))
                    SelectedSubDepartmentList.Add(data);
            }
            else
            {
                // Removal matches by Name, as in the department handler.
                var itemToRemove = SelectedSubDepartmentList.FirstOrDefault(s => s.Name == data.Name);
                if (itemToRemove != null)
                {
                    #region Getting Valid Categories After Removing SubDepartments

                    // Removed before collecting categories so only those of the sub-departments
                    // still ticked count as valid.
                    SelectedSubDepartmentList.Remove(itemToRemove);

                    // Get all valid categories after removing the sub-departments
                    var validCategories = SelectedSubDepartmentList
                                                .SelectMany(category => category.Categories)
                                                .ToList();
                    #endregion

                    if (validCategories != null)
                    {
                        #region Removing Invalid Categories From List : SelectedCategoriesList

                        // Reconstruct SelectedCategoriesList to only contain valid items
                        SelectedCategoriesList.RemoveAll(sub => !validCategories.Contains(sub));

                        // Update IsSelected properties in Categories collection
                        foreach (var subDepartment in SubDepartments)
                        {
                            // Flags are cleared on the categories of every listed sub-department,
                            // not only those in the removed one.
                            foreach (var category in subDepartment.Categories)
                            {
                                if (!SelectedCategoriesList.Contains(category))
                                {
                                    category.IsSelected = false;
                                }
                            }
                        }

                        #endregion

                        #region Getting Valid Products After Removing Categories

                        // Get all valid products after removing the categories
                        var validProducts = AllProducts
                                                .Where(product => SelectedCategoriesList.Any(category => category.Name == product.Category))
                                                .ToList();

                        #endregion

                        if (validProducts != null)
                        {
                            #region Removing Invalid Products From List : SelectedProductsList

                            // Reconstruct SelectedProductsList to only contain valid items
                            SelectedProductsList.RemoveAll(sub => !validProducts.Contains(sub));

                            // Clears IsSelected on any product no longer in the selected list, so
                            // checkboxes shown later match it.
                            foreach (var product in AllProducts)
                            {
                                if (!SelectedProductsList.Contains(product))
                                {
                                    product.IsSelected = false;
                                }
                            }

                            #endregion
                        }
                    }
                }
            }

            // Always rebuilds categories afterwards, whether the sub-department was ticked or
            // unticked.
            UpdateCategories();
        }

        /// <summary>
        /// Rebuilds the category list from the ticked sub-departments, optionally restores saved
        /// ticks, and in edit mode continues into products.
        /// </summary>
        void UpdateCategories(string inventorySelectionCriteria = null)
        {
            IsCategoriesEnabled = true;

            // Categories are de-duplicated by ID across sub-departments; a sub-department with
            // null Categories adds nothing.
            Categories = new ObservableCollection<InventoryCategory>();
            foreach (var subDepartment in SelectedSubDepartmentList)
            {
                if (subDepartment.Categories != null)
                {
                    foreach (var catergory in subDepartment.Categories)
                    {
                        if (!Categories.Any(c => c.ID == catergory.ID))
                        {
                            Categories.Add(catergory);
                        }
                    }
                }
            }

            // The category filter is reset to the full rebuilt list.
            FilteredCategories = new ObservableCollection<InventoryCategory>(Categories);

            if (inventorySelectionCriteria != null)
            {
                CombinedInventoryWithClassType combinedInventory = JsonConvert.DeserializeObject<CombinedInventoryWithClassType>(inventorySelectionCriteria);

                if (combinedInventory.Categories != null)
                {
                    foreach (var category in Categories)
                    {
                        // Saved categories are matched by ID and ticked only if they appear under
                        // a currently selected sub-department.
                        if (combinedInventory.Categories.Any(d => d.ID == category.ID))
                        {
                            category.IsSelected = true;
                            SelectedCategoriesList.Add(category);
                        }
                    }
                }
            }

            // As with sub-departments, add mode stops here and leaves products to
            // OnCategoriesChecked.
            if (IsEditModeOn)
            {
                UpdateProducts(inventorySelectionCriteria);
            }

            RaisePropertyChanged(nameof(Categories));
        }

        /// <summary>
        /// Handles a category checkbox: it adds by ID, removes by Name, prunes products of removed
        /// categories, then rebuilds products.
        /// </summary>
        void OnCategoriesChecked(object obj)
        {
            var data = obj as InventoryCategory;
            if (data == null)
                return;

            if (data.IsSelected)
            {
                if (!SelectedCategoriesList.Any(d => d.ID == data.ID))
                    SelectedCategoriesList.Add(data);
            }
            else
            {
                // Removal matches by Name, as at the other levels.
                var itemToRemove = SelectedCategoriesList.FirstOrDefault(s => s.Name == data.Name);

                if (itemToRemove != null)
                {
                    // Removed first so the product filter below sees only the categories still
                    // selected.
                    SelectedCategoriesList.Remove(itemToRemove);

                    #region Removing Invalid Products From : SelectedProductsList

                    // Filter products based on valid categories
                    var validProducts = AllProducts
                                            .Where(product => SelectedCategoriesList.Any(category => category.Name == product.Category))
                                            .ToList();

                    #endregion

                    if (validProducts != null)
                    {
                        #region  Reconstruct SelectedProductsList to only contain valid items

                        // Products whose Category no longer names a selected category leave the
                        // selection.
                        SelectedProductsList.RemoveAll(sub => !validProducts.Contains(sub));

                        foreach (var product in AllProducts)
                        {
                            if (!SelectedProductsList.Contains(product))
                            {
                                product.IsSelected = false;
                            }
                        }

                        #endregion
                    }
                }
            }

            // Rebuilds Products on every tick or untick, so the product dropdown tracks the
            // selected categories.
            UpdateProducts();
        }

        /// <summary>
        /// The last level of the cascade: it builds Products from AllProducts by category name and,
        /// with criteria, restores saved product ticks by ID.
        /// </summary>
        void UpdateProducts(string inventorySelectionCriteria = null)
        {
            IsProductsEnabled = true;

            Products = new ObservableCollection<InventoryProducts>();
            foreach (InventoryProducts product in AllProducts)
            {
                // Products are linked to categories by text, not ID: a product with Category
                // "Drinks" is listed while any selected category is named "Drinks".
                if (SelectedCategoriesList.Any(category => category.Name == product.Category))
                {
                    Products.Add(product);
                }
            }

            // The product filter is reset to the full rebuilt list.
            FilteredProducts = new ObservableCollection<InventoryProducts>(Products);

            if (inventorySelectionCriteria != null)
            {
                CombinedInventoryWithClassType combinedInventory = JsonConvert.DeserializeObject<CombinedInventoryWithClassType>(inventorySelectionCriteria);

                if (combinedInventory.Products != null)
                {
                    // Only products already in the rebuilt list can be restored, so a saved
                    // product whose category is no longer selected stays unticked.
                    foreach (var product in Products)
                    {
                        if (combinedInventory.Products.Any(d => d.ID == product.ID))
                        {
                            product.IsSelected = true;
                            SelectedProductsList.Add(product);
                        }
                    }
                }
            }

            RaisePropertyChanged(nameof(Products));
        }

        /// <summary>
        /// Handles a product checkbox; products have no lower level, so nothing is pruned or
        /// rebuilt.
        /// </summary>
        void OnProductsChecked(object obj)
        {
            var data = obj as InventoryProducts;
            if (data == null)
                return;

            if (data.IsSelected)
            {
                // De-duplicates by Name and stores a new object carrying only ID and Name, the two
                // fields Save writes for products.
                if (!SelectedProductsList.Any(p => p.Name == data.Name))
                    SelectedProductsList.Add(new InventoryProducts() { ID = data.ID, Name = data.Name});
            }
            else
            {
                // Unticking removes the stored entry whose Name matches.
                var itemToRemove = SelectedProductsList.FirstOrDefault(s => s.Name == data.Name);
                if (itemToRemove != null)
                {
                    SelectedProductsList.Remove(itemToRemove);
                }
            }
        }

        /// <summary>
        /// Refilters one dropdown, chosen by the same string keys the search setters and OnSearch
        /// use; an unknown key changes nothing.
        /// </summary>
        void OnTextSearch(string type)
        {
            switch(type)
            {
                case "Department":
                    {
                        // Blank or whitespace text restores the full list.
                        if (string.IsNullOrWhiteSpace(SearchDepartment))
                        {
                            FilteredDepartments = new ObservableCollection<MultipleInventoryDepartment>(Departments);
                        }
                        else
                        {
                            // Filtering always starts from the full list, so deleting characters
                            // widens the results again.
                            FilteredDepartments = new ObservableCollection<MultipleInventoryDepartment>(Departments);

                            // Both sides are lowercased, making the match a case-insensitive
                            // substring test: "bev" matches "Beverages".
                            string lowerSearchText = SearchDepartment.ToLower();

                            List<MultipleInventoryDepartment> collection = FilteredDepartments.Where(d =>
                                                                d.Name.ToLower().Contains(lowerSearchText)).ToList();

                            FilteredDepartments = new ObservableCollection<MultipleInventoryDepartment>(collection);
                        }

                        break;
                    }
                    case "SubDepartment":
                    {
                        if (string.IsNullOrWhiteSpace(SearchSubDepartment))
                        {
                            // Sub-departments are filtered from the current SubDepartments, so
                            // only children of ticked departments can appear.
                            FilteredSubDepartments = new ObservableCollection<MultipleInventorySubDepartment>(SubDepartments);
                        }
                        else
                        {
                            FilteredSubDepartments = new ObservableCollection<MultipleInventorySubDepartment>(SubDepartments);

                            string lowerSearchText = SearchSubDepartment.ToLower();

                            List<MultipleInventorySubDepartment> collection = FilteredSubDepartments.Where(d =>
                                                                                            d.Name.ToLower().Contains(lowerSearchText)).ToList();

                            FilteredSubDepartments = new ObservableCollection<MultipleInventorySubDepartment>(collection);
                        }

                        break;
                    }
                case "Category":
                    {
                        if (string.IsNullOrWhiteSpace(SearchCategory))
                        {
                            // Categories are filtered from the current Categories list built by
                            // UpdateCategories.
                            FilteredCategories = new ObservableCollection<InventoryCategory>(Categories);
                        }
                        else
                        {
                            FilteredCategories = new ObservableCollection<InventoryCategory>(Categories);

                            string lowerSearchText = SearchCategory.ToLower();

                            List<InventoryCategory> collection = FilteredCategories.Where(d =>
                                                                d.Name.ToLower().Contains(lowerSearchText)).ToList();

                            FilteredCategories = new ObservableCollection<InventoryCategory>(collection);
                        }

                        break;
                    }
                case "Product":
                    {
                        if (string.IsNullOrWhiteSpace(SearchProduct))
                        {
                            // Products are filtered from Products, not AllProducts.
                            FilteredProducts = new ObservableCollection<InventoryProducts>(Products);
                        }
                        else
                        {
                            FilteredProducts = new ObservableCollection<InventoryProducts>(Products);

                            string lowerSearchText = SearchProduct.ToLower();

                            List<InventoryProducts> collection = FilteredProducts.Where(d =>
                                                                d.Name.ToLower().Contains(lowerSearchText)).ToList();

                            FilteredProducts = new ObservableCollection<InventoryProducts>(collection);
                        }

                        break;
                    }

                case "Class Type":
                    {
                        if (string.IsNullOrWhiteSpace(SearchClassType))
                        {
                            // Class types are the one level that filters on ClassTypeName instead
                            // of Name.
                            FilteredClassTypeList = new ObservableCollection<ClassType>(ClassTypeList);
                        }
                        else
                        {
                            FilteredClassTypeList = new ObservableCollection<ClassType>(ClassTypeList);

                            string lowerSearchText = SearchClassType.ToLower();

                            List<ClassType> collection = FilteredClassTypeList.Where(d =>
                                                                d.ClassTypeName.ToLower().Contains(lowerSearchText)).ToList();

                            FilteredClassTypeList = new ObservableCollection<ClassType>(collection);
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Opens the dropdown named by the command parameter; the keys must match those in
        /// OnTextSearch, and an unknown key does nothing.
        /// </summary>
        void OnSearch(string type)
        {
            switch (type)
            {
                case "Department":
                    {
                        IsDepartmentDropDownOpen = true;
                        break;
                    }
                case "SubDepartment":
                    {
                        IsSubDepartmentDropDownOpen = true;
                        break;
                    }
                case "Category":
                    {
                        IsCategoryDropDownOpen = true;
                        break;
                    }
                case "Product":
                    {
                        IsProductDropDownOpen = true;
                        break;
                    }
                case "Class Type":
                    {
                        IsClassTypeDownOpen = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Required by IPartImportsSatisfiedNotification; the view model does all its setup in the
        /// constructor, so nothing happens here.
        /// </summary>
        public void OnImportsSatisfied()
        {
           
        }

        #region Class Type Functions

        /// <summary>
        /// Fetches the class types for the selected course, fills the full and filtered lists, and
        /// in edit mode ticks the saved ones by ID.
        /// </summary>
        void LoadClassType(string inventorySelectionCriteria = null)
        {
            // The course ID is passed as a nullable long, and the request asks for active
            // settings.
            var courseId = (long?)ApplicationData.Instance.SelectedCourse.ID;
            bool isActive = true;
            POSDataAccess.GetClassTypeSettings(courseId, isActive, (response) =>
            {
                // The outer try covers only the synchronous part of the callback; exceptions are
                // shown as a message box instead of escaping the callback.
                try
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // Needed separately because this lambda runs later on the dispatcher,
                            // outside the outer try's reach.
                            try
                            {
                                ClassTypeResponse classTypeResponse = JsonConvert.DeserializeObject<ClassTypeResponse>(response.Content);

                                ClassTypeList = new ObservableCollection<ClassType>(classTypeResponse.Record.Settings);
                                // The filter starts as a full copy so every class type is shown
                                // before any search.
                                FilteredClassTypeList = new ObservableCollection<ClassType>(ClassTypeList);

                                if (inventorySelectionCriteria != null)
                                {
                                    CombinedInventoryWithClassType combinedInventory = JsonConvert.DeserializeObject<CombinedInventoryWithClassType>(inventorySelectionCriteria);

                                    // Saved class types are matched by ID against the freshly
                                    // loaded list.
                                    foreach (var classType in FilteredClassTypeList)
                                    {
                                        if (combinedInventory.ClassTypes.Any(d => d.ID == classType.ID))
                                        {
                                            classType.IsSelected = true;
                                            SelectedClassTypeList.Add(classType);
                                        }
                                    }
                                }
                            }
                            catch (Exception innerException)
                            {
                                System.Windows.Forms.MessageBox.Show(innerException.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                            }
                        }));
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
            });
        }

        /// <summary>
        /// Handles a class type checkbox: it adds by ID and removes by ClassTypeName, with no
        /// cascade since class types have no children.
        /// </summary>
        void OnClassTypeChecked(object obj)
        {
            var data = obj as ClassType;
            if (data == null)
                return;

            if (data.IsSelected)
            {
                if (!SelectedClassTypeList.Any(d => d.ID == data.ID))
                    SelectedClassTypeList.Add(data);
            }
            else
            {
                var itemToRemove = SelectedClassTypeList.FirstOrDefault(s => s.ClassTypeName == data.ClassTypeName);
                if (itemToRemove != null)
                {
                    SelectedClassTypeList.Remove(itemToRemove);
                }
            }
        }

        #endregion Class Type Functions
    }
}
