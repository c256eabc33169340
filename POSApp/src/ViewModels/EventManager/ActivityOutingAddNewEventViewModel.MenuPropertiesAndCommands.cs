/*
 * Holds the bindable state of an event-editing screen: each property keeps its value in a backing
 * field and calls RaisePropertyChanged with its own name after storing it. Two parallel four-level
 * pickers, one for add-ons and one for menu items, cascade Department to SubDepartment to Category
 * to Product by rebuilding the next level's list whenever a level is selected. Picking a product
 * fills in its price and remarks and clears the matching search selection. The tab flags (add-ons,
 * instructions, payment, venue schedule, ledger) start a load each time they are set to true. The
 * ICommand properties are plain settable slots that hold no logic here.
 */
#region 

using MahApps.Metro.SimpleChildWindow;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Events;
using Microsoft.Win32;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net.Mail;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Telerik.Windows.Controls;
using static System.Net.Mime.MediaTypeNames;

#endregion

namespace POSApp.ViewModels.EventManager
{
    public partial class ActivityOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Properties

        /// <summary>
        /// Declared with the plain EventHandler signature, so subscribers receive only a sender and
        /// an EventArgs, not the edited golfer.
        /// </summary>
        public event EventHandler AfterEditGolferDetails;

        public GolfOutingGolfersDetail GolfOutingGolfer
        {
            get
            {
                return golfOutingGolfer;
            }
            set
            {
                // The setter does not compare old and new values, so assigning the same object
                // still raises a notification; every setter below follows this pattern.
                golfOutingGolfer = value;
                RaisePropertyChanged(nameof(this.GolfOutingGolfer));
            }
        }

        /// <summary>
        /// Assigning a new collection raises BanquetInstructions; adding or removing items in the
        /// existing collection is reported by ObservableCollection itself, with no call through
        /// this setter.
        /// </summary>
        public ObservableCollection<BanquetInstruction> BanquetInstructions
        {
            get
            {
                return banquetInstructions;
            }
            set
            {
                banquetInstructions = value;
                RaisePropertyChanged(nameof(this.BanquetInstructions));
            }
        }

        public ObservableCollection<BanquetMenu> BanquetMenus
        {
            get
            {
                return banquetMenus;
            }
            set
            {
                banquetMenus = value;
                RaisePropertyChanged(nameof(this.BanquetMenus));
            }
        }

        public ObservableCollection<MenuItem> MenuItems
        {
            get
            {
                return menuItems;
            }
            set
            {
                menuItems = value;
                RaisePropertyChanged(nameof(this.MenuItems));
            }
        }

        /// <summary>
        /// MenuItems1 has its own backing field, as do MenuItems2 and MenuItems3, so replacing one
        /// of these lists leaves MenuItems and the other lists unchanged.
        /// </summary>
        public ObservableCollection<MenuItem> MenuItems1
        {
            get
            {
                return menuItems1;
            }
            set
            {
                menuItems1 = value;
                RaisePropertyChanged(nameof(this.MenuItems1));
            }
        }

        public ObservableCollection<MenuItem> MenuItems2
        {
            get
            {
                return menuItems2;
            }
            set
            {
                menuItems2 = value;
                RaisePropertyChanged(nameof(this.MenuItems2));
            }
        }

        public ObservableCollection<MenuItem> MenuItems3
        {
            get
            {
                return menuItems3;
            }
            set
            {
                menuItems3 = value;
                RaisePropertyChanged(nameof(this.MenuItems3));
            }
        }

        public ObservableCollection<BanquetAmenities> BanquetAmenities
        {
            get
            {
                return banquetAmenities;
            }
            set
            {
                banquetAmenities = value;
                RaisePropertyChanged(nameof(this.BanquetAmenities));
            }
        }

        public ObservableCollection<GF_Customer> CustomerList
        {
            get
            {
                return customerList;
            }
            set
            {
                customerList = value;
                RaisePropertyChanged(nameof(this.CustomerList));
            }
        }

        public ObservableCollection<EventActivity> EventActivities
        {
            get
            {
                return eventActivities;
            }
            set
            {
                eventActivities = value;
                RaisePropertyChanged(nameof(this.EventActivities));
            }
        }

        public ObservableCollection<EventProductsClass> EventProductsList
        {
            get
            {
                return eventProductsList;
            }
            set
            {
                eventProductsList = value;
                RaisePropertyChanged(nameof(this.EventProductsList));
            }
        }

        public ObservableCollection<MealTypeProducts> MenuProductsList
        {
            get
            {
                return menuProductsList;
            }
            set
            {
                menuProductsList = value;
                RaisePropertyChanged(nameof(this.MenuProductsList));
            }
        }

        /// <summary>
        /// Holds the choices offered, while SelectedGratuityApplicable holds the chosen value;
        /// neither setter checks the chosen value against this list.
        /// </summary>
        public ObservableCollection<string> GratuityApplicable
        {
            get
            {
                return gratuityApplicable;
            }
            set
            {
                gratuityApplicable = value;
                RaisePropertyChanged(nameof(this.GratuityApplicable));
            }
        }

        public ObservableCollection<string> GratuityApplicableAddOns
        {
            get
            {
                return gratuityApplicableAddOns;
            }
            set
            {
                gratuityApplicableAddOns = value;
                RaisePropertyChanged(nameof(this.GratuityApplicableAddOns));
            }
        }

        public ObservableCollection<InventoryProducts> EventProducts
        {
            get
            {
                return eventProducts;
            }
            set
            {
                eventProducts = value;
                RaisePropertyChanged(nameof(this.EventProducts));
            }
        }

        public ObservableCollection<AddOnTypeProducts> EventAddOnProductsList
        {
            get
            {
                return eventAddOnProductsList;
            }
            set
            {
                eventAddOnProductsList = value;
                RaisePropertyChanged(nameof(this.EventAddOnProductsList));
            }
        }

        /// <summary>
        /// Stored as a free string and separate from SelectedMealType, so the add-on and menu
        /// sections can hold different meal types at the same time.
        /// </summary>
        public string SelectedAddOnMealType
        {
            get
            {
                return selectedAddOnMealType;
            }
            set
            {
                selectedAddOnMealType = value;
                RaisePropertyChanged(nameof(this.SelectedAddOnMealType));
            }
        }

        public ObservableCollection<EventAddOn> AddOnProductsList
        {
            get
            {
                return addOnProductsList;
            }
            set
            {
                addOnProductsList = value;
                RaisePropertyChanged(nameof(this.AddOnProductsList));
            }
        }

        public ObservableCollection<EventProductsClass> EventAddOnsProducts
        {
            get
            {
                return eventAddOnsProducts;
            }
            set
            {
                eventAddOnsProducts = value;
                RaisePropertyChanged(nameof(this.EventAddOnsProducts));
            }
        }

        /// <summary>
        /// Top level of the add-on picker; selecting an entry through SelectedAddOnsDepartment
        /// fills SubDepartment, which then fills Category, which fills Product.
        /// </summary>
        public ObservableCollection<Data.DataModels.EventManager.Department> Department
        {
            get
            {
                return department;
            }
            set
            {
                department = value;
                RaisePropertyChanged(nameof(this.Department));
            }
        }

        public ObservableCollection<Data.DataModels.EventManager.SubDepartment> SubDepartment
        {
            get
            {
                return subDepartment;
            }
            set
            {
                subDepartment = value;
                RaisePropertyChanged(nameof(this.SubDepartment));
            }
        }

        public ObservableCollection<Data.DataModels.EventManager.Category> Category
        {
            get
            {
                return category;
            }
            set
            {
                category = value;
                RaisePropertyChanged(nameof(this.Category));
            }
        }

        public ObservableCollection<Data.DataModels.EventManager.Product> Product
        {
            get
            {
                return product;
            }
            set
            {
                product = value;
                RaisePropertyChanged(nameof(this.Product));
            }
        }

        /// <summary>
        /// Selecting a department rebuilds the sub-department list from that department; the
        /// selected value is stored before the list is rebuilt, so the getter already returns the
        /// new department while the list changes.
        /// </summary>
        public Data.DataModels.EventManager.Department SelectedAddOnsDepartment
        {
            get
            {
                return selectedAddOnsDepartment;
            }
            set
            {
                selectedAddOnsDepartment = value;
                // The list is reset to empty first, so a null department, or a department whose
                // SubDepartments is null, leaves an empty list rather than the previous
                // department's children.
                SubDepartment = new ObservableCollection<Data.DataModels.EventManager.SubDepartment>();
                if (selectedAddOnsDepartment != null && selectedAddOnsDepartment.SubDepartments != null)
                {
                    // The ObservableCollection constructor copies the items into a new collection,
                    // so adding or removing entries here does not change the department's own
                    // SubDepartments list.
                    SubDepartment = new ObservableCollection<Data.DataModels.EventManager.SubDepartment>(selectedAddOnsDepartment.SubDepartments);
                }

                // Raised after the child list is replaced, so a listener reacting to the new
                // selection already sees the matching SubDepartment list.
                RaisePropertyChanged(nameof(this.SelectedAddOnsDepartment));
            }
        }

        /// <summary>
        /// Same cascade one level down: the selected sub-department's Categories become the
        /// Category list, or an empty list when either the selection or its Categories is null.
        /// </summary>
        public Data.DataModels.EventManager.SubDepartment SelectedAddOnsSubDepartment
        {
            get
            {
                return selectedAddOnsSubDepartment;
            }
            set
            {
                selectedAddOnsSubDepartment = value;
                Category = new ObservableCollection<Data.DataModels.EventManager.Category>();
                if (selectedAddOnsSubDepartment != null && selectedAddOnsSubDepartment.Categories != null)
                {
                    Category = new ObservableCollection<Data.DataModels.EventManager.Category>(selectedAddOnsSubDepartment.Categories);
                }

                RaisePropertyChanged(nameof(this.SelectedAddOnsSubDepartment));
            }
        }

        /// <summary>
        /// Last cascade step before a product: Product is reset to empty and then filled from the
        /// category's Products when both are present.
        /// </summary>
        public Data.DataModels.EventManager.Category SelectedAddOnsCategory
        {
            get
            {
                return selectedAddOnsCategory;
            }
            set
            {
                selectedAddOnsCategory = value;
                Product = new ObservableCollection<Data.DataModels.EventManager.Product>();
                if (selectedAddOnsCategory != null && selectedAddOnsCategory.Products != null)
                {
                    Product = new ObservableCollection<Data.DataModels.EventManager.Product>(selectedAddOnsCategory.Products);
                }

                RaisePropertyChanged(nameof(this.SelectedAddOnsCategory));
            }
        }

        /// <summary>
        /// Choosing a product resets SellingPriceAddOns to null and QuantityAddOns to 0, then
        /// copies the product's UnitPrice and EventDescription. For example, a product with
        /// UnitPrice 12.50 leaves SellingPriceAddOns at 12.50 and QuantityAddOns at 0.
        /// </summary>
        public Data.DataModels.EventManager.Product SelectedAddOnsProduct
        {
            get
            {
                return selectedAddOnsProduct;
            }
            set
            {
                selectedAddOnsProduct = value;
                // The reset runs on every assignment, so re-selecting the same product also sets
                // the quantity back to 0.
                SellingPriceAddOns = null;
                QuantityAddOns = 0;

                if (selectedAddOnsProduct != null)
                {
                    // The search selection is cleared before the price is written, so the
                    // product's UnitPrice and description below are the last values this setter
                    // leaves in place.
                    SelectedSearchedAddOnsMenuItem = null;
                    this.SellingPriceAddOns = selectedAddOnsProduct.UnitPrice;
                    // RemarksAddOns is only written when a product is chosen; clearing the product
                    // leaves the previous remarks in place.
                    this.RemarksAddOns = selectedAddOnsProduct.EventDescription;
                }
                else
                {
                    // Repeats the reset made at the top of the setter, so a null product ends with
                    // no price and a zero quantity.
                    SellingPriceAddOns = null;
                    QuantityAddOns = 0;
                }

                RaisePropertyChanged(nameof(this.SelectedAddOnsProduct));
            }
        }

        /// <summary>
        /// Top level of the menu picker. It has its own backing fields, separate from the add-on
        /// Department lists, so selecting in one picker does not change the other.
        /// </summary>
        public ObservableCollection<Data.DataModels.EventManager.Department> MenuDepartment
        {
            get
            {
                return menuDepartment;
            }
            set
            {
                menuDepartment = value;
                RaisePropertyChanged(nameof(this.MenuDepartment));
            }
        }

        public ObservableCollection<Data.DataModels.EventManager.SubDepartment> MenuSubDepartment
        {
            get
            {
                return menuSubDepartment;
            }
            set
            {
                menuSubDepartment = value;
                RaisePropertyChanged(nameof(this.MenuSubDepartment));
            }
        }

        public ObservableCollection<Data.DataModels.EventManager.Category> MenuCategory
        {
            get
            {
                return manuCategory;
            }
            set
            {
                manuCategory = value;
                RaisePropertyChanged(nameof(this.MenuCategory));
            }
        }

        public ObservableCollection<Data.DataModels.EventManager.Product> MenuProduct
        {
            get
            {
                return menuProduct;
            }
            set
            {
                menuProduct = value;
                RaisePropertyChanged(nameof(this.MenuProduct));
            }
        }

        /// <summary>
        /// Mirrors SelectedAddOnsDepartment: MenuSubDepartment is reset to empty and then filled
        /// from the department's SubDepartments when both are non-null.
        /// </summary>
        public Data.DataModels.EventManager.Department SelectedMenuDepartment
        {
            get
            {
                return selectedMenuDepartment;
            }
            set
            {
                selectedMenuDepartment = value;
                // Starting from an empty list means a null department, or missing SubDepartments,
                // shows no sub-departments instead of the previous ones.
                MenuSubDepartment = new ObservableCollection<Data.DataModels.EventManager.SubDepartment>();
                if (selectedMenuDepartment != null && selectedMenuDepartment.SubDepartments != null)
                {
                    MenuSubDepartment = new ObservableCollection<Data.DataModels.EventManager.SubDepartment>(selectedMenuDepartment.SubDepartments);
                }

                RaisePropertyChanged(nameof(this.SelectedMenuDepartment));
            }
        }

        /// <summary>
        /// Fills MenuCategory from the selected sub-department's Categories, or leaves it empty
        /// when the selection or its Categories is null.
        /// </summary>
        public Data.DataModels.EventManager.SubDepartment SelectedMenuSubDepartment
        {
            get
            {
                return selectedMenuSubDepartment;
            }
            set
            {
                selectedMenuSubDepartment = value;
                MenuCategory = new ObservableCollection<Data.DataModels.EventManager.Category>();
                if (selectedMenuSubDepartment != null && selectedMenuSubDepartment.Categories != null)
                {
                    MenuCategory = new ObservableCollection<Data.DataModels.EventManager.Category>(selectedMenuSubDepartment.Categories);
                }

                RaisePropertyChanged(nameof(this.SelectedMenuSubDepartment));
            }
        }

        /// <summary>
        /// Fills MenuProduct from the selected category's Products, or leaves it empty when the
        /// selection or its Products is null.
        /// </summary>
        public Data.DataModels.EventManager.Category SelectedMenuCategory
        {
            get
            {
                return selectedMenuCategory;
            }
            set
            {
                selectedMenuCategory = value;
                MenuProduct = new ObservableCollection<Data.DataModels.EventManager.Product>();
                if (selectedMenuCategory != null && selectedMenuCategory.Products != null)
                {
                    MenuProduct = new ObservableCollection<Data.DataModels.EventManager.Product>(selectedMenuCategory.Products);
                }

                RaisePropertyChanged(nameof(this.SelectedMenuCategory));
            }
        }

        /// <summary>
        /// Menu counterpart of SelectedAddOnsProduct. It writes SellingPrice, Quantity and Remarks
        /// instead of the add-on fields and clears SelectedSearchedMenuItem rather than the add-on
        /// search item.
        /// </summary>
        public Data.DataModels.EventManager.Product SelectedMenuProduct
        {
            get
            {
                return selectedMenuProduct;
            }
            set
            {
                selectedMenuProduct = value;
                // Price and quantity are reset before the null check, so any product change starts
                // with Quantity 0 and no price.
                SellingPrice = null;
                Quantity = 0;

                if (selectedMenuProduct != null)
                {
                    // Cleared before SellingPrice and Remarks are set, so the product's values are
                    // the last ones written by this setter.
                    SelectedSearchedMenuItem = null;
                    this.SellingPrice = selectedMenuProduct.UnitPrice;
                    this.Remarks = selectedMenuProduct.EventDescription;
                }
                else
                {
                    // Remarks is not cleared on this path; only price and quantity are reset when
                    // the product is cleared.
                    SellingPrice = null;
                    Quantity = 0;
                }

                RaisePropertyChanged(nameof(this.SelectedMenuProduct));
            }
        }

        /// <summary>
        /// Options for SelectedMealType; the setter replaces the whole list and does not check
        /// whether the current SelectedMealType is still present.
        /// </summary>
        public ObservableCollection<string> MealType
        {
            get
            {

                return mealType;
            }
            set
            {
                mealType = value;
                RaisePropertyChanged(nameof(this.MealType));
            }
        }

        public string OnlinePaymentLink
        {
            get
            {
                return onlinePaymentLink;
            }
            set
            {
                onlinePaymentLink = value;
                RaisePropertyChanged(nameof(this.OnlinePaymentLink));
            }
        }

        public string OnlinePaymentLink1
        {
            get
            {
                return onlinePaymentLink1;
            }
            set
            {
                onlinePaymentLink1 = value;
                RaisePropertyChanged(nameof(this.OnlinePaymentLink1));
            }
        }

        /// <summary>
        /// Plain string selection; nothing here ties it to MealType or loads products when it
        /// changes.
        /// </summary>
        public string SelectedMealType
        {
            get
            {
                return selectedMealType;
            }
            set
            {
                selectedMealType = value;
                RaisePropertyChanged(nameof(this.SelectedMealType));
            }
        }

        /// <summary>
        /// Kept separate from SelectedGratuityApplicableAddOns, so the menu and add-on sections
        /// each hold their own gratuity choice.
        /// </summary>
        public string SelectedGratuityApplicable
        {
            get
            {
                return selectedGratuityApplicable;
            }
            set
            {
                selectedGratuityApplicable = value;
                RaisePropertyChanged(nameof(this.SelectedGratuityApplicable));
            }
        }

        public string SelectedGratuityApplicableAddOns
        {
            get
            {
                return selectedGratuityApplicableAddOns;
            }
            set
            {
                selectedGratuityApplicableAddOns = value;
                RaisePropertyChanged(nameof(this.SelectedGratuityApplicableAddOns));
            }
        }

        public string MealTypeProductsDetails
        {
            get
            {
                return mealTypeProductsDetails;
            }
            set
            {
                mealTypeProductsDetails = value;
                RaisePropertyChanged(nameof(this.MealTypeProductsDetails));
            }
        }

        /// <summary>
        /// A List, not an ObservableCollection, so adding or removing products does not notify the
        /// view; only assigning a new list through this setter raises EventProductList.
        /// </summary>
        public List<EventProducts> EventProductList
        {
            get
            {
                return eventProductList;
            }
            set
            {
                eventProductList = value;
                RaisePropertyChanged(nameof(this.EventProductList));
            }
        }

        public EventProducts SelectedEventProduct
        {
            get
            {
                return selectedEventProduct;
            }
            set
            {
                selectedEventProduct = value;
                RaisePropertyChanged(nameof(this.SelectedEventProduct));
            }
        }

        /// <summary>
        /// Also a plain List: changes to its contents are not reported, so a refreshed view needs a
        /// new list to be assigned.
        /// </summary>
        public List<EventProductsClass> AddOnsProductList
        {
            get
            {
                return addOnsProductList;
            }
            set
            {
                addOnsProductList = value;
                RaisePropertyChanged(nameof(this.AddOnsProductList));
            }
        }

        public EventProductsClass SelectedAddOnsEventProduct
        {
            get
            {
                return selectedAddOnsEventProduct;
            }
            set
            {
                selectedAddOnsEventProduct = value;
                RaisePropertyChanged(nameof(this.SelectedAddOnsEventProduct));
            }
        }

        /// <summary>
        /// Nullable: null means no total has been set. C# lifted arithmetic turns any sum or
        /// product that involves null into null rather than zero.
        /// </summary>
        public decimal? Total
        {
            get
            {
                return total;
            }
            set
            {
                total = value;
                RaisePropertyChanged(nameof(this.Total));
            }
        }

        public decimal? SellingPrice
        {
            get
            {
                return sellingPrice;
            }
            set
            {
                sellingPrice = value;
                RaisePropertyChanged(nameof(this.SellingPrice));
            }
        }

        public decimal? TotalCost
        {
            get
            {
                return totalCost;
            }
            set
            {
                totalCost = value;
                RaisePropertyChanged(nameof(this.TotalCost));
            }
        }

        /// <summary>
        /// Nullable long: SelectedMenuProduct always sets it to 0, never null, so null only appears
        /// if it is assigned from elsewhere.
        /// </summary>
        public long? Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                quantity = value;
                RaisePropertyChanged(nameof(this.Quantity));
            }
        }

        public string Remarks
        {
            get
            {
                return remarks;
            }
            set
            {
                remarks = value;
                RaisePropertyChanged(nameof(this.Remarks));
            }
        }

        /// <summary>
        /// Add-on counterpart of Total, with its own backing field, so the menu total and the
        /// add-on total are stored independently.
        /// </summary>
        public decimal? TotalAddOns
        {
            get
            {
                return totalAddOns;
            }
            set
            {
                totalAddOns = value;
                RaisePropertyChanged(nameof(this.TotalAddOns));
            }
        }

        public decimal? SellingPriceAddOns
        {
            get
            {
                return sellingPriceAddOns;
            }
            set
            {
                sellingPriceAddOns = value;
                RaisePropertyChanged(nameof(this.SellingPriceAddOns));
            }
        }

        public decimal? TotalCostAddOns
        {
            get
            {
                return totalCostAddOns;
            }
            set
            {
                totalCostAddOns = value;
                RaisePropertyChanged(nameof(this.TotalCostAddOns));
            }
        }

        public long? QuantityAddOns
        {
            get
            {
                return quantityAddOns;
            }
            set
            {
                quantityAddOns = value;
                RaisePropertyChanged(nameof(this.QuantityAddOns));
            }
        }

        public string RemarksAddOns
        {
            get
            {
                return remarksAddOns;
            }
            set
            {
                remarksAddOns = value;
                RaisePropertyChanged(nameof(this.RemarksAddOns));
            }
        }

        /// <summary>
        /// The menu section and the add-on section each have their own edit flag, so one section
        /// can be in edit mode while the other is not.
        /// </summary>
        public bool IsEditModeOn
        {
            get
            {
                return isEditModeOn;
            }
            set
            {
                isEditModeOn = value;
                RaisePropertyChanged(nameof(this.IsEditModeOn));
            }
        }

        public bool IsEditModeOnAddOns
        {
            get
            {
                return isEditModeOnAddOns;
            }
            set
            {
                isEditModeOnAddOns = value;
                RaisePropertyChanged(nameof(this.IsEditModeOnAddOns));
            }
        }

        /// <summary>
        /// Setting this to true calls AddOnsListPopulate every time, even if the flag was already
        /// true; setting it to false only stores the value and raises the notification.
        /// </summary>
        public bool IsAddOnsSelected
        {
            get
            {
                return isAddOnsSelected;
            }
            set
            {
                isAddOnsSelected = value;
                // The load runs before RaisePropertyChanged, so bindings on IsAddOnsSelected
                // update only after AddOnsListPopulate has returned.
                if (isAddOnsSelected)
                {
                    AddOnsListPopulate();
                }

                RaisePropertyChanged(nameof(this.IsAddOnsSelected));
            }
        }

        /// <summary>
        /// On true, LoadFunctionSheet runs first and InstructionListPopulate second, both before
        /// the notification is raised. Setting false loads nothing.
        /// </summary>
        public bool IsInstructionsSelected
        {
            get
            {
                return isInstructionsSelected;
            }
            set
            {
                isInstructionsSelected = value;
                if (isInstructionsSelected)
                {
                    // Keep this order if more steps are added: the instruction list is filled
                    // after the function sheet call has returned.
                    LoadFunctionSheet();
                    InstructionListPopulate();
                }

                RaisePropertyChanged(nameof(this.IsInstructionsSelected));
            }
        }

        /// <summary>
        /// Each assignment of true calls LoadPayments again, so switching back to the payment tab
        /// reloads the payments.
        /// </summary>
        public bool IsPaymentSelected
        {
            get
            {
                return isPaymentSelected;
            }
            set
            {
                isPaymentSelected = value;
                if (isPaymentSelected)
                {
                    LoadPayments();
                }

                RaisePropertyChanged(nameof(this.IsPaymentSelected));
            }
        }

        /// <summary>
        /// Searched by SelectedDepartmentInstruction. It must be non-null, and each entry needs a
        /// non-null Department, or the lookup there throws.
        /// </summary>
        public ObservableCollection<EventInstructions> EventInstructionList
        {
            get
            {
                return eventInstructionList;
            }
            set
            {
                eventInstructionList = value;
                RaisePropertyChanged(nameof(this.EventInstructionList));
            }
        }

        /// <summary>
        /// A plain List: edits to its entries are not reported, and only a new list assigned here
        /// raises DepartmentsInstruction.
        /// </summary>
        public List<DepartmentsInstruction> DepartmentsInstruction
        {
            get
            {
                return departmentsInstruction;
            }
            set
            {
                departmentsInstruction = value;
                RaisePropertyChanged(nameof(this.DepartmentsInstruction));
            }
        }

        /// <summary>
        /// Selecting a department sets Instruction from the first match in EventInstructionList. If
        /// there is none, it uses the matching EventTypeDepartments default. If neither matches, it
        /// uses an empty string. Both lookups trim the department name and ignore case.
        /// </summary>
        public DepartmentsInstruction SelectedDepartmentInstruction
        {
            get
            {
                return selectedDepartmentInstruction;
            }

            set
            {
                selectedDepartmentInstruction = value;

                // Stays null when nothing is selected; the lookups below then find no match,
                // because string.Equals with a null argument returns false.
                string selectedDepartment = null;

                if (selectedDepartmentInstruction != null)
                {
                    // Trimming lets a stored name with extra spaces still match. For example, "
                    // Kitchen " becomes "Kitchen" and matches an entry whose Department is
                    // "KITCHEN". A null name stays null.
                    selectedDepartment = (selectedDepartmentInstruction.DeprtmentName != null) ? selectedDepartmentInstruction.DeprtmentName.Trim() : selectedDepartmentInstruction.DeprtmentName;
                }

                // FirstOrDefault takes the first match, so with duplicate department entries the
                // earlier one wins.
                var eventInstructionExists = EventInstructionList.Where(p => p.Department.Equals(selectedDepartment, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                // A saved instruction for the department takes precedence over the event type's
                // default text.
                if (eventInstructionExists != null)
                {
                    Instruction = eventInstructionExists.Instructions;
                }
                else
                {
                    // Fallback to the event type's default. EventTypeDepartments must be non-null,
                    // and each Title non-null, for this Where to run.
                    var eventType = EventTypeDepartments.Where(p => p.Title.Equals(selectedDepartment, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                    if (eventType != null)
                    {
                        Instruction = eventType.DefaultInstructions;
                    }
                    else
                    {
                        // Neither list has the department, so the instruction text is cleared
                        // rather than keeping the previous department's text.
                        Instruction = string.Empty;
                    }
                }

                // The delete control is shown only while a department is selected; a null
                // selection collapses it.
                if (selectedDepartmentInstruction != null)
                {
                    DeleteInstructionVisibility = Visibility.Visible;
                }
                else
                {
                    DeleteInstructionVisibility = Visibility.Collapsed;
                }

                RaisePropertyChanged(nameof(this.SelectedDepartmentInstruction));
            }
        }

        /// <summary>
        /// Source of default instructions, matched by Title against the trimmed selected department
        /// name in SelectedDepartmentInstruction.
        /// </summary>
        public ObservableCollection<EventTypeDepartment> EventTypeDepartments
        {
            get
            {
                return eventTypeDepartments;
            }
            set
            {
                eventTypeDepartments = value;
                RaisePropertyChanged(nameof(this.EventTypeDepartments));
            }
        }

        public ObservableCollection<string> InstructionsCollection
        {
            get
            {
                return instructionsCollection;
            }
            set
            {
                instructionsCollection = value;
                RaisePropertyChanged(nameof(this.InstructionsCollection));
            }
        }

        public ObservableCollection<DepartmentToInstructions> DepartmentToInstructions
        {
            get
            {
                return departmentToInstructions;
            }
            set
            {
                departmentToInstructions = value;
                RaisePropertyChanged(nameof(this.DepartmentToInstructions));
            }
        }

        /// <summary>
        /// Setting this to true calls LoadEventVenueSchedule before the notification is raised;
        /// false only stores the flag.
        /// </summary>
        public bool IsVenueScheduleSelected
        {
            get
            {
                return _isVenueScheduleSelected;
            }
            set
            {
                _isVenueScheduleSelected = value;
                if (_isVenueScheduleSelected)
                {
                    LoadEventVenueSchedule();
                }

                RaisePropertyChanged(nameof(this.IsVenueScheduleSelected));
            }
        }

        /// <summary>
        /// Replacing the list raises EventVenueSchedulesList; item changes are reported by the
        /// collection itself.
        /// </summary>
        public ObservableCollection<EventVenueScheduleData> EventVenueSchedulesList
        {
            get
            {
                return _eventVenueSchedulesList;
            }
            set
            {
                _eventVenueSchedulesList = value;
                RaisePropertyChanged(nameof(this.EventVenueSchedulesList));
            }
        }

        /// <summary>
        /// Separate from the schedule list, with its own backing field, so replacing resources does
        /// not replace schedules.
        /// </summary>
        public ObservableCollection<EventVenueResourcesAndTypes> EventVenueResourcesAndTypesList
        {
            get
            {
                return _eventVenueResourcesAndTypesList;
            }
            set
            {
                _eventVenueResourcesAndTypesList = value;
                RaisePropertyChanged(nameof(this.EventVenueResourcesAndTypesList));
            }
        }

        /// <summary>
        /// Each assignment of true reloads the ledgers through LoadEventLedgers; false leaves
        /// EventLedgerList as it is.
        /// </summary>
        public bool IsLedgerSelected
        {
            get
            {
                return isLedgerSelected;
            }
            set
            {
                isLedgerSelected = value;
                if (isLedgerSelected)
                {
                    LoadEventLedgers();
                }

                RaisePropertyChanged(nameof(this.IsLedgerSelected));
            }
        }

        /// <summary>
        /// Replacing the list raises EventLedgerList; setting IsLedgerSelected to false does not
        /// clear it.
        /// </summary>
        public ObservableCollection<EventLedgerData> EventLedgerList
        {
            get
            {
                return eventLedgerList;
            }
            set
            {
                eventLedgerList = value;
                RaisePropertyChanged(nameof(this.EventLedgerList));
            }
        }

        public ObservableCollection<EventNotesList> EventNotes
        {
            get
            {
                return eventNotes;
            }
            set
            {
                eventNotes = value;
                RaisePropertyChanged(nameof(this.EventNotes));
            }
        }

        public long? Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                RaisePropertyChanged(nameof(this.Id));
            }
        }

        public string Notes
        {
            get
            {
                return notes;
            }
            set
            {
                notes = value;
                RaisePropertyChanged(nameof(this.Notes));
            }
        }

        /// <summary>
        /// Every command is an auto-property with a public setter, so each holds null until
        /// something assigns it, and a later assignment replaces the previous command without
        /// notifying bindings.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }

        public ICommand SaveGolfOutingEventDetailsCommand { get; set; }

        public ICommand SaveGolflerDetailCommand { get; set; }

        public ICommand EditGolflerDetailCommand { get; set; }

        public ICommand DeleteGolflerDetailCommand { get; set; }

        public ICommand SaveFunctionSheetCommand { get; set; }

        public ICommand TextChangedCommand { get; set; }

        public ICommand TextChangedMenuCommand { get; set; }

        /// <summary>
        /// Only slots are declared here; what each add, edit or delete command reads from the
        /// selection and price properties above depends on the ICommand assigned to it.
        /// </summary>
        public ICommand AddToSheetCommand { get; set; }

        public ICommand AddSearchedItemToSheetCommand { get; set; }

        public ICommand AddSearchedItemToSheetAddOnsCommand { get; set; }

        public ICommand EditEventItemCommand { get; set; }

        public ICommand DeleteEventItemCommand { get; set; }

        public ICommand AddToSheetAddOnsCommand { get; set; }

        public ICommand TextChangedAddOnsCommand { get; set; }

        public ICommand TextChangedTotalCostAddOnsCommand { get; set; }

        public ICommand EditAddOnsEventItemCommand { get; set; }

        public ICommand DeleteAddOnsEventItemCommand { get; set; }

        public ICommand AddAttachmentCommand { get; set; }

        public ICommand SaveInstructionCommand { get; set; }

        public ICommand AddCommentCommand { get; set; }

        public ICommand DownloadFunctionSheetCommand { get; set; }

        public ICommand OpenManageDepartmentCommand { get; set; }

        public ICommand AddNewDepartmentCommand { get; set; }

        public ICommand RemoveDepartmentCommand { get; set; }

        public ICommand UpdateGolfOutingEventDetailsCommand { get; set; }

        public ICommand DeleteAttachmentCommand { get; set; }

        public ICommand DownloadAttachmentCommand { get; set; }

        public ICommand DownloadGolfOutingEventCommand { get; set; }

        public ICommand DownloadGolfOutingEventSummaryCommand { get; set; }

        public ICommand EventPaymentCommand { get; set; }

        public ICommand FinalPaymentCommand { get; set; }

        public ICommand OpenSearchFirstCustomerPopupCommand { get; set; }

        public ICommand OpenSearchSecondCustomerPopupCommand { get; set; }

        public ICommand DeletedSecondCustomerCommand { get; set; }

        public ICommand OpenAddFirstCustomerPopupCommand { get; set; }

        public ICommand OpenAddSecondCustomerPopupCommand { get; set; }

        public ICommand SubmitCommand { get; set; }

        public ICommand SaveGolflerCommand { get; set; }

        public ICommand ClearCommand { get; set; }

        public ICommand ViewCustomerProfileCommand { get; set; }

        public ICommand ViewCustomerProfileCommandSecond { get; set; }

        public ICommand RestcEventScheduleCommand { get; set; }

        public ICommand DownloadBanquetManagerEventInvocieCommand { get; set; }

        public ICommand DownloadBanquetManagerEventInvocie2Command { get; set; }

        public ICommand EmailGolfOutingEventInvoiceCommand { get; set; }

        public ICommand CheckedHolesSelectionCommand { get; set; }

        public ICommand EditEventScheduleCommand { get; set; }

        public ICommand SaveEventScheduleCommand { get; set; }

        public ICommand CancelEventScheduleCommand { get; set; }

        public ICommand DeleteEventScheduleCommand { get; set; }

        public ICommand OpenManageResourcesCommand { get; set; }

        public ICommand AddEventVenueScheduleCommand { get; set; }

        public ICommand SaveEventVenueScheduleCommand { get; set; }

        public ICommand CancelEventVenueScheduleCommand { get; set; }

        public ICommand EditEventVenueScheduleCommand { get; set; }

        public ICommand DeleteEventVenueScheduleCommand { get; set; }

        /// <summary>
        /// Close, post and reopen are separate slots, so each can be assigned and replaced on its
        /// own.
        /// </summary>
        public ICommand CloseEventCommand { get; set; }

        public ICommand PostRevenueCommand { get; set; }

        public ICommand ReOpenEventCommand { get; set; }

        public ICommand AddEventScheduleCommand { get; set; }

        public ICommand CheckedResourceCommand { get; set; }

        public ICommand LoadEventLedgerCommand { get; set; }

        public ICommand OpenLedgerReceiptCommand { get; set; }

        public ICommand MakeAdjustmentCommand { get; set; }

        public ICommand ViewLoadEventTimeLineCommand { get; set; }

        public ICommand AddEventTimeLineCommand { get; set; }

        public ICommand EditEventTimeLineCommand { get; set; }

        public ICommand DeleteEventTimeLineCommand { get; set; }

        public ICommand SaveEventTimeLineCommand { get; set; }

        public ICommand CancelEventTimeLineCommand { get; set; }

        public ICommand InstructionTimeLineCommand { get; set; }

        public ICommand AddNewEventNoteCommand { get; set; }

        public ICommand EditEventNoteCommand { get; set; }

        public ICommand RemoveEventNoteCommnad { get; set; }

        public ICommand VenueTimeLineCommand { get; set; }

        public ICommand DownloadBEOCommand { get; set; }

        /// <summary>
        /// Last command slot. Like the others, it does not raise a change notification when it is
        /// reassigned.
        /// </summary>
        public ICommand TemplateListSelectedCheckedCommand { get; set; }

        #endregion
    }
}
