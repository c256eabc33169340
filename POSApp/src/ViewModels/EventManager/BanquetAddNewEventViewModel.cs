/*
 * Holds the screen state for creating or editing one banquet event: menu and add-on line entry,
 * per-department instructions, the function sheet, attachments, communication, payments and the
 * event ledger. Nearly every member is a bindable property whose setter stores a backing field and
 * then calls RaisePropertyChanged with the property's own name, which keeps the window in step.
 * Two parallel department, sub-department, category and product cascades, one for the menu panel
 * and one for the add-on panel, each replace the next list down and prefill price and remarks from
 * the chosen product. Tab flags such as IsAttachmentSelected, IsCommunicationSelected,
 * IsFunctionSheetSelected, IsPaymentSelected and IsLedgerSelected trigger a reload only when set
 * to true. The constructor stores the window, event and aggregator, creates the commands, hides
 * the delete-instruction action and then loads the instruction list.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using RestSharp;
using POSApp.DialogWindows.SpecialEvent;
using System.Net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;

namespace POSApp.ViewModels.EventManager
{
    public partial class BanquetAddNewEventViewModel : AddNewEventViewModelBase, IPartImportsSatisfiedNotification, IEventSheetViewModel
    {
        /// <summary>
        /// These private fields back the public properties further down. Writing a field directly
        /// skips RaisePropertyChanged, so the bound view keeps showing the old value; assign
        /// through the property instead.
        /// </summary>
        private String _BanquetManagerPopupTitle;
        private Int32 _currentPage;
        private string _selectedPath;
        private Int32 _totalPages;
        /// <summary>
        /// Two near-identical names back different properties with different item types:
        /// addOnProductsList (EventAddOn items, behind AddOnProductsList) and addOnsProductList (a
        /// plain List of EventProductsClass, behind AddOnsProductList). Check which one a binding
        /// uses before changing either.
        /// </summary>
        private ObservableCollection<EventAddOn> addOnProductsList;
        private List<Data.DataModels.EventManager.EventProductsClass> addOnsProductList;
        private String bEO_NO;
        private Decimal balance;
        private ObservableCollection<BanquetAmenities> banquetAmenities;
        /// <summary>
        /// Nullable, so null means no booking date has been set yet, distinct from any real date.
        /// </summary>
        private Nullable<DateTime> booking_Date;
        private ObservableCollection<Category> category;
        private String commentForCommunication;
        private ObservableCollection<EventMessages> communicationList;
        private Clubhouse courseDetails;
        private ObservableCollection<GF_Customer> customerList;
        /// <summary>
        /// The default value of the Visibility enum is Visible, which is why the constructor sets
        /// DeleteInstructionVisibility to Collapsed before any department can be selected.
        /// </summary>
        private System.Windows.Visibility deleteInstructionVisibility;
        private String depEventType;
        private ObservableCollection<Department> department;
        private String departmentName;
        private ObservableCollection<DepartmentToInstructions> departmentToInstructions;
        private List<DepartmentsInstruction> departmentsInstruction;
        /// <summary>
        /// Int32 with no initializer, so the menu display sequence starts at 0 until a value is
        /// assigned.
        /// </summary>
        private Int32 displaySequence;
        private Int32 displaySequenceAddOns;
        private GF_EventBanquetProfile editBanquetProfile;
        private GF_Customer editCustomer1;
        private GF_Customer editCustomer2;
        private ObservableCollection<GF_Customer> editCustomerList;
        /// <summary>
        /// eventAddOnProductsList holds AddOnTypeProducts while eventAddOnsProducts holds
        /// EventProductsClass; the similar names do not mean they hold the same data.
        /// </summary>
        private ObservableCollection<AddOnTypeProducts> eventAddOnProductsList;
        private ObservableCollection<EventProductsClass> eventAddOnsProducts;
        private Decimal eventAmount;
        private ObservableCollection<EventAttachment> eventAttachmentList;
        private ObservableCollection<EventInstructions> eventInstructionList;
        private ObservableCollection<EventLedgerData> eventLedgerList;
        private ObservableCollection<MealTypeProducts> eventMenuList;
        /// <summary>
        /// eventProductList is a plain List of EventProducts, while eventProductsList below is an
        /// ObservableCollection of EventProductsClass; they back EventProductList and
        /// EventProductsList respectively.
        /// </summary>
        private List<EventProducts> eventProductList;
        private ObservableCollection<InventoryProducts> eventProducts;
        private ObservableCollection<EventProductsClass> eventProductsList;
        private ObservableCollection<EventTransaction> eventTransactionsList;
        /// <summary>
        /// The banquet event this view model works on; the constructor assigns it through the
        /// Eventobj property.
        /// </summary>
        private BanquetEvent eventobj;
        private ObservableCollection<AddOnTypeProducts> functionSheetAddOns;
        private GF_EventBanquetProfile functionSheetBanquetProfile;
        private ObservableCollection<EventProductsClass> functionSheetBreakfastCollection;
        private ObservableCollection<UserModel> functionSheetCustomer;
        private ObservableCollection<EventProductsClass> functionSheetDinnerCollection;
        private EventDetail functionSheetEventDetail;
        private ObservableCollection<EventInstructions> functionSheetInstructionsList;
        private ObservableCollection<EventProductsClass> functionSheetLunchCollection;
        private ObservableCollection<MealTypeProducts> functionSheetMeals;
        private ObservableCollection<EventProductsClass> functionSheetMenuItemList;
        private ObservableCollection<EventProductsClass> functionSheetMenus;
        private UserModel functionSheetSingleCustomer;
        private ObservableCollection<String> gratuityApplicable;
        private ObservableCollection<String> gratuityApplicableAddOns;
        private String instruction;
        private Boolean isAttachmentSelected;
        private Boolean isCheckedSelected;
        private Boolean isCommunicationSelected;
        private Boolean isEditModeOn;
        private Boolean isEditModeOnAddOns;
        private Boolean isFunctionSheetSelected;
        private Boolean isLedgerSelected;
        private Boolean isPaymentSelected;
        /// <summary>
        /// Note the spelling: this field backs the MenuCategory property, so a search for a field
        /// named menuCategory finds nothing.
        /// </summary>
        private ObservableCollection<Category> manuCategory;
        private ObservableCollection<String> mealType;
        private String mealTypeProductsDetails;
        private ObservableCollection<Department> menuDepartment;
        private ObservableCollection<MenuItem> menuItems1;
        private ObservableCollection<MenuItem> menuItems2;
        private ObservableCollection<MenuItem> menuItems3;
        private ObservableCollection<Data.DataModels.EventManager.Product> menuProduct;
        private ObservableCollection<MealTypeProducts> menuProductsList;
        private ObservableCollection<SubDepartment> menuSubDepartment;
        private POSApp.Data.DataModels.OrderLineItem orderLineItemObj;
        private ObservableCollection<Data.DataModels.EventManager.Product> product;
        /// <summary>
        /// Quantities are nullable Int64, but the product setters reset them to 0, so null only
        /// appears if something assigns it explicitly.
        /// </summary>
        private Int64? quantity;
        private Int64? quantityAddOns;
        private String remarks;
        private String remarksAddOns;
        private String selectedAddOnMealType;
        private Category selectedAddOnsCategory;
        private Department selectedAddOnsDepartment;
        private EventProductsClass selectedAddOnsEventProduct;
        private Data.DataModels.EventManager.Product selectedAddOnsProduct;
        private SubDepartment selectedAddOnsSubDepartment;
        private EventTimeLineDetails selectedAddOnsTimelineItem;
        /// <summary>
        /// The current department selection; its setter rewrites Instruction and
        /// DeleteInstructionVisibility each time it changes.
        /// </summary>
        private DepartmentsInstruction selectedDepartmentInstruction;
        private EventProducts selectedEventProduct;
        private String selectedGratuityApplicable;
        private String selectedGratuityApplicableAddOns;
        private String selectedMealType;
        private Category selectedMenuCategory;
        private Department selectedMenuDepartment;
        private Data.DataModels.EventManager.Product selectedMenuProduct;
        private SubDepartment selectedMenuSubDepartment;
        private EventTimeLineDetails selectedTimelineItem;
        /// <summary>
        /// Menu price and totals use nullable decimals so an empty entry field can be told apart
        /// from a price of zero.
        /// </summary>
        private Decimal? sellingPrice;
        private Decimal? sellingPriceAddOns;
        private ObservableCollection<SubDepartment> subDepartment;
        private ObservableCollection<EventTimeLineDetails> timelineItem;
        private Decimal? total;
        private Decimal? totalAddOns;
        private Decimal? totalCost;
        private Decimal? totalCostAddOns;

        /// <summary>
        /// The numbered menu item lists back separate item groups on the screen. Each setter
        /// replaces the whole collection and raises a change notification.
        /// </summary>
        public ObservableCollection<MenuItem> MenuItems1
        {
            get { return menuItems1; }
            // The string passed to RaisePropertyChanged must match the property name exactly.
            // Renaming a property without updating this string silently stops its bindings from
            // refreshing.
            set { menuItems1 = value; RaisePropertyChanged("MenuItems1"); }
        }

        public ObservableCollection<MenuItem> MenuItems2
        {
            get { return menuItems2; }
            set { menuItems2 = value; RaisePropertyChanged("MenuItems2"); }
        }

        public ObservableCollection<MenuItem> MenuItems3
        {
            get { return menuItems3; }
            set { menuItems3 = value; RaisePropertyChanged("MenuItems3"); }
        }

        public ObservableCollection<BanquetAmenities> BanquetAmenities
        {
            get { return banquetAmenities; }
            // Assigning a new collection replaces the whole list; changes made inside an existing
            // collection are reported by the collection itself rather than by this setter.
            set { banquetAmenities = value; RaisePropertyChanged("BanquetAmenities"); }
        }
        public ObservableCollection<GF_Customer> CustomerList
        {
            get { return customerList; }
            // Replacing CustomerList raises a notification for the property; adding or removing
            // customers inside the existing collection does not go through this setter.
            set { customerList = value; RaisePropertyChanged("CustomerList"); }
        }
        public ObservableCollection<EventProductsClass> EventProductsList
        {
            get { return eventProductsList; }
            // An ObservableCollection, so in-place adds and removes reach the view through its own
            // collection-changed events, unlike the plain List properties further down.
            set { eventProductsList = value; RaisePropertyChanged("EventProductsList"); }
        }
        public ObservableCollection<MealTypeProducts> MenuProductsList
        {
            get { return menuProductsList; }
            set { menuProductsList = value; RaisePropertyChanged("MenuProductsList"); }
        }
        public ObservableCollection<InventoryProducts> EventProducts
        {
            get { return eventProducts; }
            set { eventProducts = value; RaisePropertyChanged("EventProducts"); }
        }
        public ObservableCollection<AddOnTypeProducts> EventAddOnProductsList
        {
            get { return eventAddOnProductsList; }
            set { eventAddOnProductsList = value; RaisePropertyChanged("EventAddOnProductsList"); }
        }
        public ObservableCollection<EventAddOn> AddOnProductsList
        {
            get { return addOnProductsList; }
            set { addOnProductsList = value; RaisePropertyChanged("AddOnProductsList"); }
        }
        public ObservableCollection<EventProductsClass> EventAddOnsProducts
        {
            get { return eventAddOnsProducts; }
            set { eventAddOnsProducts = value; RaisePropertyChanged("EventAddOnsProducts"); }
        }
        public ObservableCollection<Department> Department
        {
            get { return department; }
            // Top list of the add-on cascade; SelectedAddOnsDepartment reads its SubDepartments
            // from whichever item is picked from it.
            set { department = value; RaisePropertyChanged("Department"); }
        }

        public ObservableCollection<SubDepartment> SubDepartment
        {
            get { return subDepartment; }
            // SelectedAddOnsDepartment always replaces this collection rather than mutating it, so
            // handlers hooked to CollectionChanged on an old instance stop hearing about later
            // changes.
            set { subDepartment = value; RaisePropertyChanged("SubDepartment"); }
        }
        public ObservableCollection<Category> Category
        {
            get { return category; }
            // Refilled only by SelectedAddOnsSubDepartment; the department setter does not clear
            // it, so it can still list categories from the previously chosen sub-department.
            set { category = value; RaisePropertyChanged("Category"); }
        }

        public ObservableCollection<Data.DataModels.EventManager.Product> Product
        {
            get { return product; }
            // Refilled by SelectedAddOnsCategory; it is the list SelectedAddOnsProduct is chosen
            // from.
            set { product = value; RaisePropertyChanged("Product"); }
        }

        public Department SelectedAddOnsDepartment
        {
            get { return selectedAddOnsDepartment; }
            // Each level of the add-on cascade replaces the collection below it with a new one. It
            // is never left null, because a null selection or missing SubDepartments gives an
            // empty collection. The lower selections themselves are not cleared here; the view's
            // bindings react to the replaced list.
            set
            {
                selectedAddOnsDepartment = value;
                // Replacing the collection before the null checks means a department with no
                // SubDepartments still leaves an empty, non-null list for the view to bind to.
                SubDepartment = new ObservableCollection<SubDepartment>();
                if (selectedAddOnsDepartment != null && selectedAddOnsDepartment.SubDepartments != null)
                {
                    // The ObservableCollection constructor copies the items into a new list, so
                    // adding to or removing from SubDepartment does not change the department's
                    // own SubDepartments; the item objects themselves are shared.
                    SubDepartment = new ObservableCollection<SubDepartment>(selectedAddOnsDepartment.SubDepartments);
                }
                // The selection notification is raised after the child list is replaced, so
                // anything reacting to SelectedAddOnsDepartment already sees the new SubDepartment
                // collection.
                RaisePropertyChanged("SelectedAddOnsDepartment");
            }
        }

        public SubDepartment SelectedAddOnsSubDepartment
        {
            get { return selectedAddOnsSubDepartment; }
            // Same cascade step, from sub-department to categories. A null SubDepartment or a null
            // Categories list yields an empty Category collection.
            set
            {
                selectedAddOnsSubDepartment = value;
                Category = new ObservableCollection<Category>();
                if (selectedAddOnsSubDepartment != null && selectedAddOnsSubDepartment.Categories != null)
                {
                    // Copies the sub-department's Categories into a fresh collection; the Category
                    // objects themselves are shared, not cloned.
                    Category = new ObservableCollection<Category>(selectedAddOnsSubDepartment.Categories);
                }
                RaisePropertyChanged("SelectedAddOnsSubDepartment");
            }
        }

        public Category SelectedAddOnsCategory
        {
            get { return selectedAddOnsCategory; }
            // Last cascade step, from category to products. Product always receives a fresh
            // collection, so bindings are notified even when the category has the same products.
            set
            {
                selectedAddOnsCategory = value;
                Product = new ObservableCollection<Data.DataModels.EventManager.Product>();
                if (selectedAddOnsCategory != null && selectedAddOnsCategory.Products != null)
                {
                    // Copies the category's Products into a new collection for the add-on product
                    // picker.
                    Product = new ObservableCollection<Data.DataModels.EventManager.Product>(selectedAddOnsCategory.Products);
                }
                RaisePropertyChanged("SelectedAddOnsCategory");
            }
        }

        public Data.DataModels.EventManager.Product SelectedAddOnsProduct
        {
            get { return selectedAddOnsProduct; }
            // Choosing an add-on product resets the price and quantity before filling them from
            // the product. The quantity always restarts at 0, and the price becomes the product's
            // UnitPrice. Clearing the product leaves the price null and the quantity 0.
            set
            {
                selectedAddOnsProduct = value;

                // Each of these assignments raises its own notification. For a product with
                // UnitPrice 12.50 a bound view first sees a null price and quantity 0, then the
                // price 12.50 with quantity still 0.
                SellingPriceAddOns = null;
                QuantityAddOns = 0;

                if (selectedAddOnsProduct != null)
                {
                    // Picking from the department tree clears the searched add-on item, so only
                    // one source drives the add-on entry fields at a time.
                    SelectedSearchedAddOnsMenuItem = null;
                    // UnitPrice is copied as is. TotalAddOns and TotalCostAddOns are not touched
                    // by this setter, so they keep whatever values they held before.
                    SellingPriceAddOns = selectedAddOnsProduct.UnitPrice;
                    // Remarks are overwritten with the product's EventDescription. Text typed
                    // before picking a product is lost.
                    RemarksAddOns = selectedAddOnsProduct.EventDescription;
                }
                else
                {
                    SellingPriceAddOns = null;
                    QuantityAddOns = 0;
                }
                // Raised last, after price, quantity and remarks have their new values, so a
                // listener on SelectedAddOnsProduct reads a consistent set of entry fields.
                RaisePropertyChanged("SelectedAddOnsProduct");
            }
        }

        public ObservableCollection<Department> MenuDepartment
        {
            get { return menuDepartment; }
            // Top list of the menu cascade, kept separate from Department so the two panels can
            // browse different departments at once.
            set { menuDepartment = value; RaisePropertyChanged("MenuDepartment"); }
        }
        public ObservableCollection<SubDepartment> MenuSubDepartment
        {
            get { return menuSubDepartment; }
            // Replaced by SelectedMenuDepartment with a copy of the chosen department's
            // SubDepartments, or with an empty collection when there is none.
            set { menuSubDepartment = value; RaisePropertyChanged("MenuSubDepartment"); }
        }
        public ObservableCollection<Category> MenuCategory
        {
            get { return manuCategory; }
            // Backed by the field spelled manuCategory; refilled by SelectedMenuSubDepartment.
            set { manuCategory = value; RaisePropertyChanged("MenuCategory"); }
        }
        public ObservableCollection<Data.DataModels.EventManager.Product> MenuProduct
        {
            get { return menuProduct; }
            // Refilled by SelectedMenuCategory; SelectedMenuProduct is chosen from this list.
            set { menuProduct = value; RaisePropertyChanged("MenuProduct"); }
        }
        public Department SelectedMenuDepartment
        {
            get { return selectedMenuDepartment; }
            // The menu section has its own cascade, separate from the add-on one. Changing a menu
            // department never touches SubDepartment, Category or Product.
            set
            {
                selectedMenuDepartment = value;
                // Starts the menu cascade step with an empty list so the sub-department picker is
                // never bound to null.
                MenuSubDepartment = new ObservableCollection<SubDepartment>();
                if (selectedMenuDepartment != null && selectedMenuDepartment.SubDepartments != null)
                {
                    MenuSubDepartment = new ObservableCollection<SubDepartment>(selectedMenuDepartment.SubDepartments);
                }
                RaisePropertyChanged("SelectedMenuDepartment");
            }
        }
        public SubDepartment SelectedMenuSubDepartment
        {
            get { return selectedMenuSubDepartment; }
            // A null sub-department or missing Categories gives an empty MenuCategory collection,
            // not null.
            set
            {
                selectedMenuSubDepartment = value;
                MenuCategory = new ObservableCollection<Category>();
                if (selectedMenuSubDepartment != null && selectedMenuSubDepartment.Categories != null)
                {
                    // Copies the sub-department's Categories into a new collection for the menu
                    // category picker.
                    MenuCategory = new ObservableCollection<Category>(selectedMenuSubDepartment.Categories);
                }
                RaisePropertyChanged("SelectedMenuSubDepartment");
            }
        }
        public Category SelectedMenuCategory
        {
            get { return selectedMenuCategory; }
            // A null category or missing Products gives an empty MenuProduct collection.
            set
            {
                selectedMenuCategory = value;
                MenuProduct = new ObservableCollection<Data.DataModels.EventManager.Product>();
                if (selectedMenuCategory != null && selectedMenuCategory.Products != null)
                {
                    // Copies the category's Products into a new collection for the menu product
                    // picker.
                    MenuProduct = new ObservableCollection<Data.DataModels.EventManager.Product>(selectedMenuCategory.Products);
                }
                RaisePropertyChanged("SelectedMenuCategory");
            }
        }
        public Data.DataModels.EventManager.Product SelectedMenuProduct
        {
            get { return selectedMenuProduct; }
            // This mirrors SelectedAddOnsProduct for the menu section. It writes SellingPrice,
            // Quantity and Remarks, not the AddOns fields, so the two entry panels stay
            // independent.
            set
            {
                selectedMenuProduct = value;

                // Price is reset to null and quantity to 0 before the product is inspected. For a
                // product with UnitPrice 8 the view sees SellingPrice go null then 8, while
                // Quantity ends at 0.
                SellingPrice = null;
                Quantity = 0;

                if (selectedMenuProduct != null)
                {
                    // Picking from the tree clears the searched menu item so the two selection
                    // paths do not both drive the entry fields.
                    SelectedSearchedMenuItem = null;
                    // UnitPrice is copied into SellingPrice; Total and TotalCost are not
                    // recomputed by this setter.
                    SellingPrice = selectedMenuProduct.UnitPrice;
                    // Overwrites any remarks already typed in the menu panel with the product's
                    // EventDescription, which may itself be null.
                    Remarks = selectedMenuProduct.EventDescription;
                }
                else
                {
                    SellingPrice = null;
                    Quantity = 0;
                }
                RaisePropertyChanged("SelectedMenuProduct");
            }
        }
        public ObservableCollection<String> MealType
        {
            get { return mealType; }
            // The meal type choices as plain strings; SelectedMealType and SelectedAddOnMealType
            // hold one string each, and nothing here checks that the selection is one of these
            // entries.
            set { mealType = value; RaisePropertyChanged("MealType"); }
        }
        public ObservableCollection<EventTimeLineDetails> TimelineItem
        {
            get { return timelineItem; }
            // Shared source for both SelectedTimelineItem (menu panel) and
            // SelectedAddOnsTimelineItem (add-on panel).
            set { timelineItem = value; RaisePropertyChanged("TimelineItem"); }
        }
        public ObservableCollection<String> GratuityApplicable
        {
            get { return gratuityApplicable; }
            // Choices for the menu panel's gratuity setting; the add-on panel has its own list in
            // GratuityApplicableAddOns.
            set { gratuityApplicable = value; RaisePropertyChanged("GratuityApplicable"); }
        }

        public ObservableCollection<String> GratuityApplicableAddOns
        {
            get { return gratuityApplicableAddOns; }
            set { gratuityApplicableAddOns = value; RaisePropertyChanged("GratuityApplicableAddOns"); }
        }
        public String SelectedAddOnMealType
        {
            get { return selectedAddOnMealType; }
            set { selectedAddOnMealType = value; RaisePropertyChanged("SelectedAddOnMealType"); }
        }
        public String SelectedMealType
        {
            get { return selectedMealType; }
            // Holds the menu panel's meal type as a string; setting it triggers nothing besides
            // the change notification.
            set { selectedMealType = value; RaisePropertyChanged("SelectedMealType"); }
        }
        public EventTimeLineDetails SelectedTimelineItem
        {
            get { return selectedTimelineItem; }
            set { selectedTimelineItem = value; RaisePropertyChanged("SelectedTimelineItem"); }
        }
        public String SelectedGratuityApplicable
        {
            get { return selectedGratuityApplicable; }
            // The chosen gratuity option for the menu line, stored as the string shown in
            // GratuityApplicable.
            set { selectedGratuityApplicable = value; RaisePropertyChanged("SelectedGratuityApplicable"); }
        }

        public String SelectedGratuityApplicableAddOns
        {
            get { return selectedGratuityApplicableAddOns; }
            set { selectedGratuityApplicableAddOns = value; RaisePropertyChanged("SelectedGratuityApplicableAddOns"); }
        }
        public String MealTypeProductsDetails
        {
            get { return mealTypeProductsDetails; }
            // A plain string with no logic of its own; it is only stored and announced to the
            // view.
            set { mealTypeProductsDetails = value; RaisePropertyChanged("MealTypeProductsDetails"); }
        }

        /// <summary>
        /// This is a plain List, so adding to it in place does not refresh the view. Assign a new
        /// list to trigger RaisePropertyChanged.
        /// </summary>
        public List<EventProducts> EventProductList
        {
            get { return eventProductList; }
            set
            {
                eventProductList = value;
                // The notification fires only when a new list is assigned, even if it holds the
                // same items as before.
                RaisePropertyChanged("EventProductList");
            }
        }

        public EventProducts SelectedEventProduct
        {
            get { return selectedEventProduct; }
            set
            {
                selectedEventProduct = value;
                // Setting this only stores the selection; it does not copy any of the product's
                // values into the entry fields.
                RaisePropertyChanged("SelectedEventProduct");
            }
        }

        /// <summary>
        /// This is also a plain List. Replace the list rather than mutating it so bindings update.
        /// </summary>
        public List<Data.DataModels.EventManager.EventProductsClass> AddOnsProductList
        {
            get { return addOnsProductList; }
            set
            {
                addOnsProductList = value;
                // As with EventProductList, items added to the existing list stay invisible to
                // bindings until a new list is assigned.
                RaisePropertyChanged("AddOnsProductList");
            }
        }

        public EventProductsClass SelectedAddOnsEventProduct
        {
            get { return selectedAddOnsEventProduct; }
            set
            {
                selectedAddOnsEventProduct = value;
                // Stores the selected add-on line only; price, quantity and remarks are not filled
                // from it here.
                RaisePropertyChanged("SelectedAddOnsEventProduct");
            }
        }

        public EventTimeLineDetails SelectedAddOnsTimelineItem
        {
            get { return selectedAddOnsTimelineItem; }
            // Chosen from the same TimelineItem list as SelectedTimelineItem but stored
            // separately, so the two panels can point at different timeline entries.
            set { selectedAddOnsTimelineItem = value; RaisePropertyChanged("SelectedAddOnsTimelineItem"); }
        }
        /// <summary>
        /// These nullable decimals keep null as a distinct "no value" state. Product selection sets
        /// the price to null, not to zero.
        /// </summary>
        public Decimal? Total
        {
            get { return total; }
            // Total is stored as given; it is not derived here from SellingPrice and Quantity, so
            // whoever sets the price or quantity must also update it.
            set { total = value; RaisePropertyChanged("Total"); }

        }
        public Decimal? SellingPrice
        {
            get { return sellingPrice; }
            set { sellingPrice = value; RaisePropertyChanged("SellingPrice"); }

        }
        public Decimal? TotalCost
        {
            get { return totalCost; }
            set
            {
                totalCost = value;

                // No calculation happens in this setter; TotalCost holds whatever value was last
                // assigned.
                RaisePropertyChanged("TotalCost");
            }

        }
        /// <summary>
        /// A nullable Int64 quantity. Product selection resets it to 0, not to null.
        /// </summary>
        public Int64? Quantity
        {
            get { return quantity; }
            // The menu product setter resets this to 0, so a fresh selection shows 0 rather than
            // an empty box.
            set { quantity = value; RaisePropertyChanged("Quantity"); }

        }
        public String Remarks
        {
            get { return remarks; }
            // Overwritten by SelectedMenuProduct with the product's EventDescription whenever a
            // product is chosen.
            set { remarks = value; RaisePropertyChanged("Remarks"); }
        }
        public Int32 DisplaySequence
        {
            get { return displaySequence; }
            // Non-nullable, so it reads 0 until a value is assigned.
            set { displaySequence = value; RaisePropertyChanged("DisplaySequence"); }
        }

        /// <summary>
        /// These are the add-on counterparts of Total, SellingPrice and TotalCost, kept separate
        /// from the menu values.
        /// </summary>
        public Decimal? TotalAddOns
        {
            get { return totalAddOns; }
            // Like Total, this is only stored; nothing in the setter multiplies price by quantity.
            set { totalAddOns = value; RaisePropertyChanged("TotalAddOns"); }

        }
        public Decimal? SellingPriceAddOns
        {
            get { return sellingPriceAddOns; }
            // Set to null and then to the product's UnitPrice by SelectedAddOnsProduct.
            set { sellingPriceAddOns = value; RaisePropertyChanged("SellingPriceAddOns"); }

        }
        public Decimal? TotalCostAddOns
        {
            get { return totalCostAddOns; }
            set
            {
                totalCostAddOns = value;

                // Stored without any calculation; TotalCostAddOns keeps its last assigned value
                // across product changes.
                RaisePropertyChanged("TotalCostAddOns");
            }

        }
        public Int64? QuantityAddOns
        {
            get { return quantityAddOns; }
            // Reset to 0 by SelectedAddOnsProduct on every selection, including when the product
            // is cleared.
            set { quantityAddOns = value; RaisePropertyChanged("QuantityAddOns"); }

        }
        public String RemarksAddOns
        {
            get { return remarksAddOns; }
            // Overwritten with the add-on product's EventDescription when a product is picked from
            // the tree.
            set { remarksAddOns = value; RaisePropertyChanged("RemarksAddOns"); }
        }
        public Int32 DisplaySequenceAddOns
        {
            get { return displaySequenceAddOns; }
            // Non-nullable Int32 that reads 0 until assigned.
            set { displaySequenceAddOns = value; RaisePropertyChanged("DisplaySequenceAddOns"); }
        }
        /// <summary>
        /// The menu and add-on panels track edit mode independently.
        /// </summary>
        public Boolean IsEditModeOn
        {
            get { return isEditModeOn; }
            set
            {
                isEditModeOn = value;
                // Only stores the flag and notifies; switching modes does not clear or reload any
                // entry field.
                RaisePropertyChanged("IsEditModeOn");
            }
        }
        public Boolean IsEditModeOnAddOns
        {
            get { return isEditModeOnAddOns; }
            set
            {
                isEditModeOnAddOns = value;
                // Independent of IsEditModeOn, so one panel can be in edit mode while the other is
                // not.
                RaisePropertyChanged("IsEditModeOnAddOns");
            }
        }

        public Boolean IsCheckedSelected
        {
            get { return isCheckedSelected; }
            set
            {
                isCheckedSelected = value;
                // A plain flag with no side effects in its setter.
                RaisePropertyChanged("IsCheckedSelected");
            }
        }
        /// <summary>
        /// SelectedDepartmentInstruction searches this list directly, so it must be populated
        /// before a department is selected.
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
                // Replacing this list does not re-run the lookup for the current department, so
                // Instruction keeps its old text until SelectedDepartmentInstruction is set again.
                RaisePropertyChanged("EventInstructionList");
            }
        }
        /// <summary>
        /// These are the entries shown for choosing a department; each name is trimmed before it is
        /// matched against EventInstructionList.
        /// </summary>
        public List<DepartmentsInstruction> DepartmentsInstruction
        {
            get { return departmentsInstruction; }
            set
            {
                departmentsInstruction = value;
                // Assigning a new list leaves SelectedDepartmentInstruction as it was, even if the
                // old selection is not in the new list.
                RaisePropertyChanged("DepartmentsInstruction");
            }
        }
        public DepartmentsInstruction SelectedDepartmentInstruction
        {
            get { return selectedDepartmentInstruction; }
            // Setting this loads the Instruction text for the chosen department, so Instruction
            // changes whenever the selection does.
            set
            {
                selectedDepartmentInstruction = value;
                string selectedDepartment = null;
                if (selectedDepartmentInstruction != null)
                {
                    // Only the name used for matching is trimmed; the DepartmentsInstruction
                    // object keeps its original text. A DeprtmentName of "  Bar  " is matched as
                    // "Bar", and a null name stays null.
                    selectedDepartment = selectedDepartmentInstruction.DeprtmentName != null ? selectedDepartmentInstruction.DeprtmentName.Trim() : selectedDepartmentInstruction.DeprtmentName;
                }
                // Existing event instructions win over defaults. The department name is matched
                // after trimming and ignoring case, so "Kitchen " and "kitchen" find the same
                // entry. When nothing is selected, selectedDepartment stays null and
                // string.Equals(null) is false, so no entry matches.
                var item = EventInstructionList.Where(p => p.Department.Equals(selectedDepartment, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                // The saved text is copied as is, so a matching entry whose Instructions is null
                // leaves Instruction null rather than falling back to the default.
                if (item != null)
                {
                    Instruction = item.Instructions;
                }
                else
                {
                    // Only when the event has no saved instruction for this department does the
                    // event type's DefaultInstructions fill the editor. A saved but empty
                    // instruction still takes priority over the default.
                    var eventTypeDepartment = EventTypeDepartments.Where(p => p.Title.Equals(selectedDepartment, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    // EventTypeDepartments is enumerated only on this path, so it must hold a list
                    // whenever a department has no saved instruction. Titles are compared
                    // case-insensitively against the trimmed name, as with saved instructions.
                    if (eventTypeDepartment != null)
                    {
                        // The default text is copied into the editor; the event's instruction list
                        // itself is not changed by this.
                        Instruction = eventTypeDepartment.DefaultInstructions;
                    }
                    else
                    {
                        // With no saved instruction and no default, the editor is cleared rather
                        // than left showing the text of the previously selected department.
                        Instruction = string.Empty;
                    }
                }
                // The delete action is shown only while a department is selected, so it cannot run
                // without a target.
                if (selectedDepartmentInstruction != null)
                {
                    // Visibility follows the selection itself, not whether a saved instruction
                    // exists, so the delete action shows even when the editor holds only default
                    // text.
                    DeleteInstructionVisibility = Visibility.Visible;
                }
                else
                {
                    DeleteInstructionVisibility = Visibility.Collapsed;
                }
                // Raised after Instruction and DeleteInstructionVisibility are updated, so
                // listeners on the selection see both already changed.
                RaisePropertyChanged("SelectedDepartmentInstruction");
            }
        }
        /// <summary>
        /// This holds the editor text for the currently selected department. It is rewritten
        /// whenever the department selection changes.
        /// </summary>
        public String Instruction
        {
            get { return instruction; }
            // Editing this text does not write back to EventInstructionList; it only holds what
            // the editor currently shows.
            set { instruction = value; RaisePropertyChanged("Instruction"); }
        }

        public String DepEventType
        {
            get { return depEventType; }
            // A plain string property whose setter only notifies.
            set { depEventType = value; RaisePropertyChanged("DepEventType"); }
        }
        public Boolean IsAttachmentSelected
        {
            get { return isAttachmentSelected; }
            set
            {
                isAttachmentSelected = value;
                // Attachments reload every time the tab is selected, so files added elsewhere
                // appear. Deselecting does nothing.
                if (isAttachmentSelected)
                {
                    // The load runs before the notification, so if it throws, isAttachmentSelected
                    // is already true but no notification for it is raised.
                    LoadAttachmentsCollection();
                }
                RaisePropertyChanged("IsAttachmentSelected");
            }
        }

        /// <summary>
        /// This holds the file path picked on the attachments tab.
        /// </summary>
        public string SelectedPath
        {
            get
            {
                return _selectedPath;
            }
            set
            {
                _selectedPath = value;
                // Only stores the path; nothing here checks that the file exists.
                RaisePropertyChanged("SelectedPath");

            }
        }

        public Boolean IsCommunicationSelected
        {
            get { return isCommunicationSelected; }
            set
            {
                isCommunicationSelected = value;
                // The message list is replaced with an empty collection before it is repopulated,
                // so each selection shows a fresh list without duplicates from earlier loads.
                if (isCommunicationSelected)
                {
                    // The empty list is assigned first so the view clears immediately, then
                    // CommunicationListPopulate fills the new collection.
                    CommunicationList = new ObservableCollection<EventMessages>();
                    CommunicationListPopulate();
                }
                RaisePropertyChanged("IsCommunicationSelected");
            }
        }
        public ObservableCollection<EventMessages> CommunicationList
        {
            get { return communicationList; }
            set
            {
                communicationList = value;
                // Replaced by IsCommunicationSelected each time the communication tab is selected.
                RaisePropertyChanged("CommunicationList");
            }
        }
        public String CommentForCommunication
        {
            get { return commentForCommunication; }
            set
            {
                commentForCommunication = value;
                // Holds the text of the comment being composed; the setter only notifies.
                RaisePropertyChanged("CommentForCommunication");
            }
        }
        /// <summary>
        /// Paging state; TotalPages and CurrentPage raise notifications independently and are not
        /// checked against each other here.
        /// </summary>
        public Int32 TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;
                // Nothing prevents TotalPages from being 0 or smaller than CurrentPage.
                RaisePropertyChanged("TotalPages");
            }
        }
        public Int32 CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                // Only stores the page number; it does not trigger loading of that page.
                RaisePropertyChanged("CurrentPage");
            }
        }
        public Boolean IsFunctionSheetSelected
        {
            get { return isFunctionSheetSelected; }
            set
            {
                isFunctionSheetSelected = value;

                // The three meal collections are recreated before LoadFunctionSheet runs, so items
                // from a previous load are not appended a second time.
                if (isFunctionSheetSelected)
                {
                    // All three meal collections are reset before loading, so a meal with no items
                    // shows an empty list rather than the previous load's items.
                    FunctionSheetLunchCollection = new ObservableCollection<EventProductsClass>();
                    FunctionSheetDinnerCollection = new ObservableCollection<EventProductsClass>();
                    FunctionSheetBreakfastCollection = new ObservableCollection<EventProductsClass>();

                    // Runs after the collections are fresh, so LoadFunctionSheet works on the new
                    // empty instances; the tab flag notification follows the load.
                    LoadFunctionSheet();
                }
                RaisePropertyChanged("IsFunctionSheetSelected");
            }
        }
        public ObservableCollection<MealTypeProducts> EventMenuList
        {
            get { return eventMenuList; }
            set
            {
                eventMenuList = value;
                // Assigning a new collection notifies the view; this setter does not rebuild the
                // meal collections below.
                RaisePropertyChanged("EventMenuList");
            }
        }
        public ObservableCollection<EventProductsClass> FunctionSheetMenuItemList
        {
            get { return functionSheetMenuItemList; }
            set
            {
                functionSheetMenuItemList = value;
                // Stored and announced only; the setter does no filtering or grouping.
                RaisePropertyChanged("FunctionSheetMenuItemList");
            }
        }
        public ObservableCollection<EventInstructions> FunctionSheetInstructionsList
        {
            get { return functionSheetInstructionsList; }
            set
            {
                functionSheetInstructionsList = value;
                // Separate from EventInstructionList, so changes to the editor's instruction list
                // are not mirrored here by this setter.
                RaisePropertyChanged("FunctionSheetInstructionsList");
            }
        }
        public ObservableCollection<DepartmentToInstructions> DepartmentToInstructions
        {
            get { return departmentToInstructions; }
            set
            {
                departmentToInstructions = value;
                RaisePropertyChanged("DepartmentToInstructions");
            }
        }
        public ObservableCollection<MealTypeProducts> FunctionSheetMeals
        {
            get { return functionSheetMeals; }
            set
            {
                functionSheetMeals = value;
                // A plain collection property; the setter only stores the list and notifies.
                RaisePropertyChanged("FunctionSheetMeals");
            }
        }
        public ObservableCollection<EventProductsClass> FunctionSheetMenus
        {
            get { return functionSheetMenus; }
            set
            {
                functionSheetMenus = value;
                RaisePropertyChanged("FunctionSheetMenus");
            }
        }
        public ObservableCollection<EventProductsClass> FunctionSheetLunchCollection
        {
            get { return functionSheetLunchCollection; }
            set
            {
                functionSheetLunchCollection = value;
                // Recreated empty each time IsFunctionSheetSelected becomes true.
                RaisePropertyChanged("FunctionSheetLunchCollection");
            }
        }
        public ObservableCollection<EventProductsClass> FunctionSheetDinnerCollection
        {
            get { return functionSheetDinnerCollection; }
            set
            {
                functionSheetDinnerCollection = value;
                // Recreated empty together with the lunch and breakfast collections before each
                // function sheet load.
                RaisePropertyChanged("FunctionSheetDinnerCollection");
            }
        }
        public ObservableCollection<EventProductsClass> FunctionSheetBreakfastCollection
        {
            get { return functionSheetBreakfastCollection; }
            set
            {
                functionSheetBreakfastCollection = value;
                // Reset in the same step as the lunch and dinner collections, before
                // LoadFunctionSheet runs.
                RaisePropertyChanged("FunctionSheetBreakfastCollection");
            }
        }
        public ObservableCollection<AddOnTypeProducts> FunctionSheetAddOns
        {
            get { return functionSheetAddOns; }
            set
            {
                functionSheetAddOns = value;
                // Add-on items for the function sheet, kept apart from the add-on entry lists used
                // on the add-on panel.
                RaisePropertyChanged("FunctionSheetAddOns");
            }
        }
        public Clubhouse CourseDetails
        {
            get { return courseDetails; }
            set
            {
                courseDetails = value;
                // Holds a Clubhouse object for display; the setter only stores and notifies.
                RaisePropertyChanged("CourseDetails");
            }
        }
        public GF_EventBanquetProfile FunctionSheetBanquetProfile
        {
            get { return functionSheetBanquetProfile; }
            set
            {
                functionSheetBanquetProfile = value;
                // Kept separate from EditBanquetProfile, so the function sheet and the edit form
                // can hold different profile objects.
                RaisePropertyChanged("FunctionSheetBanquetProfile");
            }
        }
        public EventDetail FunctionSheetEventDetail
        {
            get { return functionSheetEventDetail; }
            set
            {
                functionSheetEventDetail = value;
                RaisePropertyChanged("FunctionSheetEventDetail");
            }
        }
        public ObservableCollection<UserModel> FunctionSheetCustomer
        {
            get { return functionSheetCustomer; }
            set
            {
                functionSheetCustomer = value;
                // A collection of UserModel entries, while FunctionSheetSingleCustomer holds one
                // entry; neither setter keeps the other in step.
                RaisePropertyChanged("FunctionSheetCustomer");
            }
        }
        public UserModel FunctionSheetSingleCustomer
        {
            get { return functionSheetSingleCustomer; }
            set
            {
                functionSheetSingleCustomer = value;
                RaisePropertyChanged("FunctionSheetSingleCustomer");
            }
        }
        public BanquetEvent Eventobj
        {
            get { return eventobj; }
            set
            {
                eventobj = value;
                // The constructor sets this through the property, so a notification is raised
                // during construction, before any view is bound.
                RaisePropertyChanged("Eventobj");
            }
        }
        public ObservableCollection<GF_Customer> EditCustomerList
        {
            get { return editCustomerList; }
            // The edit form's customer list, separate from CustomerList.
            set { editCustomerList = value; RaisePropertyChanged("EditCustomerList"); }
        }
        public GF_EventBanquetProfile EditBanquetProfile
        {
            get { return editBanquetProfile; }
            // The profile being edited, separate from FunctionSheetBanquetProfile.
            set { editBanquetProfile = value; RaisePropertyChanged("EditBanquetProfile"); }
        }

        public GF_Customer EditCustomer1
        {
            get { return editCustomer1; }
            set
            {
                editCustomer1 = value;
                // EditCustomer1 and EditCustomer2 are independent slots; nothing here stops both
                // from holding the same customer.
                RaisePropertyChanged("EditCustomer1");
            }
        }
        public GF_Customer EditCustomer2
        {
            get { return editCustomer2; }
            set
            {
                editCustomer2 = value;
                RaisePropertyChanged("EditCustomer2");
            }
        }
        public String BEO_NO
        {
            get { return bEO_NO; }
            set
            {
                // A plain string; no format or uniqueness is checked in the setter.
                bEO_NO = value; RaisePropertyChanged("BEO_NO");
            }
        }
        public Nullable<DateTime> Booking_Date
        {
            get { return booking_Date; }
            set
            {
                booking_Date = value;
                // Stored as given, including null.
                RaisePropertyChanged("Booking_Date");
            }
        }
        public String DepartmentName
        {
            get { return departmentName; }
            set
            {
                departmentName = value;
                // A plain string with no link to SelectedDepartmentInstruction.
                RaisePropertyChanged("DepartmentName");
            }
        }
        public ObservableCollection<EventAttachment> EventAttachmentList
        {
            get { return eventAttachmentList; }
            set
            {
                eventAttachmentList = value;
                // The list shown on the attachments tab, which IsAttachmentSelected reloads.
                RaisePropertyChanged("EventAttachmentList");
            }
        }
        public String BanquetManagerPopupTitle
        {
            get { return _BanquetManagerPopupTitle; }
            set
            {
                _BanquetManagerPopupTitle = value;
                // Title text for the banquet manager popup; the setter only stores and notifies.
                RaisePropertyChanged("BanquetManagerPopupTitle");
            }
        }
        /// <summary>
        /// These commands have public setters and are assigned in InitCommand during construction,
        /// so bindings read them once they exist.
        /// </summary>
        public ICommand OpenManageDepartmentCommand { get; set; }
        public ICommand AddNewDepartmentCommand { get; set; }
        public ICommand RemoveDepartmentCommand { get; set; }
        /// <summary>
        /// This is raised for listeners outside the view model after an edit.
        /// </summary>
        public event EventHandler AfterEdit;
        /// <summary>
        /// This is driven by SelectedDepartmentInstruction: Visible with a selection, Collapsed
        /// without.
        /// </summary>
        public System.Windows.Visibility DeleteInstructionVisibility
        {
            // Set by SelectedDepartmentInstruction and once by the constructor; it can also be set
            // directly, which would drift from the selection.
            get { return deleteInstructionVisibility; }
            set
            {
                deleteInstructionVisibility = value;
                RaisePropertyChanged("DeleteInstructionVisibility");
            }

        }
        public Boolean IsPaymentSelected
        {
            get { return isPaymentSelected; }
            set
            {
                isPaymentSelected = value;
                // Payments load only when the tab becomes selected; setting the flag to false
                // keeps the last list.
                if (isPaymentSelected)
                {
                    // Runs before the flag notification; setting the flag to true again reloads
                    // the payments.
                    LoadPayments();
                }
                RaisePropertyChanged("IsPaymentSelected");
            }
        }

        public Boolean IsLedgerSelected
        {
            get { return isLedgerSelected; }
            set
            {
                isLedgerSelected = value;
                // The ledger reloads on each selection of the tab, and setting false does nothing.
                if (isLedgerSelected)
                {
                    // Runs before the notification, so a failing load leaves the flag field true
                    // with no notification raised.
                    LoadEventLedgers();
                }
                RaisePropertyChanged("IsLedgerSelected");
            }
        }

        public POSApp.Data.DataModels.OrderLineItem OrderLineItemObj
        {
            get { return orderLineItemObj; }
            set
            {
                // Uses the fully qualified OrderLineItem type from POSApp.Data.DataModels; the
                // setter only stores and notifies.
                orderLineItemObj = value;
                RaisePropertyChanged("OrderLineItemObj");
            }
        }
        /// <summary>
        /// This is a non-nullable decimal, so it starts at 0 rather than null, unlike the line-item
        /// totals.
        /// </summary>
        public Decimal EventAmount
        {
            get { return eventAmount; }
            set
            {
                eventAmount = value;
                // Stored as given; this setter does not recompute Balance or the other money
                // figures.
                RaisePropertyChanged("EventAmount");
            }
        }
        public ObservableCollection<EventTransaction> EventTransactionsList
        {
            get { return eventTransactionsList; }
            set
            {
                eventTransactionsList = value;
                // Holds the payment transactions; no reload happens in this setter.
                RaisePropertyChanged("EventTransactionsList");
            }
        }
        public ObservableCollection<EventLedgerData> EventLedgerList
        {
            get { return eventLedgerList; }
            set
            {
                eventLedgerList = value;
                // Holds ledger rows; IsLedgerSelected reloads it when the ledger tab is selected.
                RaisePropertyChanged("EventLedgerList");
            }
        }
        /// <summary>
        /// Non-nullable like EventAmount. It holds 0 until a value is assigned.
        /// </summary>
        public Decimal Balance
        {
            get { return balance; }
            set
            {
                balance = value;
                // Not derived from EventAmount or the payments in this setter; it holds whatever
                // was last assigned.
                RaisePropertyChanged("Balance");
            }
        }
        /// <summary>
        /// The window passed to the constructor; it is stored once and never reassigned here.
        /// </summary>
        private POSApp.DialogWindows.SpecialEvent.BanquetAddNewEventWindow banquetAddNewEventWindow;
        /// <summary>
        /// Backing field for the EventTimeLine property declared below the constructor.
        /// </summary>
        private ObservableCollection<EventTimeLineDetails> eventTimeLine;
        /// <summary>
        /// Static, so one value is shared by every instance of this view model rather than held per
        /// event.
        /// </summary>
        public static string savedXML;
        /// <summary>
        /// Field for the venue timeline popup; it is not assigned by the constructor.
        /// </summary>
        private POSApp.DialogWindows.SpecialEvent.EventVenueTimelinePopup eventVenueTimelinePopup;

        /// <summary>
        /// MEF can fill this import, and the constructor also assigns it directly, so either path
        /// can supply the aggregator.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Called by MEF once imports are set.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }

        /// <summary>
        /// Takes the window, the event to show and the event aggregator; the aggregator may be
        /// null.
        /// </summary>
        public BanquetAddNewEventViewModel(BanquetAddNewEventWindow banquetAddNewEventWindow, BanquetEvent eventobj, IEventAggregator eventAggregator)
        {
            this.banquetAddNewEventWindow = banquetAddNewEventWindow;
            this.EventAggregator = eventAggregator;
            // Assigned before InitCommand and InstructionListPopulate, so both can rely on
            // Eventobj holding the passed event.
            this.Eventobj = eventobj;
            // OnImportsSatisfied is called by hand only when an aggregator was passed in,
            // mirroring what MEF does after it satisfies the imports.
            if (eventAggregator != null)
            {
                this.OnImportsSatisfied();
            }
            // Commands are created before the instruction list loads, so they exist before any
            // binding can invoke them.
            InitCommand();
            // No department is selected yet, so the delete action starts hidden rather than at the
            // enum's default of Visible.
            DeleteInstructionVisibility = Visibility.Collapsed;
            // Runs last, once the window, event, aggregator and commands are all in place.
            InstructionListPopulate();
        }

        /// <summary>
        /// Creates the commands the window binds to.
        /// </summary>
        private void InitCommand()
        {
            // Prism DelegateCommands built without a can-execute delegate, so all three always
            // report that they can execute.
            OpenManageDepartmentCommand = new DelegateCommand(OnOpenManageDepartment);
            AddNewDepartmentCommand = new DelegateCommand(OnAddNewDepartment);
            RemoveDepartmentCommand = new DelegateCommand(OnRemoveDepartment);
        }

        public ObservableCollection<EventTimeLineDetails> EventTimeLine
        {
            get { return eventTimeLine; }
            // The same pattern as the other collections: the setter replaces the list and
            // notifies.
            set { eventTimeLine = value; RaisePropertyChanged("EventTimeLine"); }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            // Only stores the flag; nothing in this setter blocks commands while busy.
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        private ObservableCollection<EventVenueResourcesAndTypes> eventVenueResourcesAndTypesList;
        public ObservableCollection<EventVenueResourcesAndTypes> EventVenueResourcesAndTypesList
        {
            get { return eventVenueResourcesAndTypesList; }
            // Holds venue resources and types; the setter only stores and notifies.
            set { eventVenueResourcesAndTypesList = value; RaisePropertyChanged("EventVenueResourcesAndTypesList"); }
        }

        private ObservableCollection<EventVenueScheduleData> eventVenueSchedulesList;
        public ObservableCollection<EventVenueScheduleData> EventVenueSchedulesList
        {
            get { return eventVenueSchedulesList; }
            // Holds venue schedule data for display; no loading happens in this setter.
            set { eventVenueSchedulesList = value; RaisePropertyChanged("EventVenueSchedulesList"); }
        }

        private POSApp.Data.DataModels.Settings.InventoryProducts selectedSearchedAddOnsMenuItem;
        public POSApp.Data.DataModels.Settings.InventoryProducts SelectedSearchedAddOnsMenuItem
        {
            get { return selectedSearchedAddOnsMenuItem; }
            // Setting this does not clear SelectedAddOnsProduct; the clearing only goes the other
            // way, from the tree selection to the searched item.
            set { selectedSearchedAddOnsMenuItem = value; RaisePropertyChanged("SelectedSearchedAddOnsMenuItem"); }
        }

        private POSApp.Data.DataModels.Settings.InventoryProducts selectedSearchedMenuItem;
        public POSApp.Data.DataModels.Settings.InventoryProducts SelectedSearchedMenuItem
        {
            get { return selectedSearchedMenuItem; }
            // As with the add-on search, choosing a searched menu item leaves SelectedMenuProduct
            // untouched, while choosing a tree product clears this.
            set { selectedSearchedMenuItem = value; RaisePropertyChanged("SelectedSearchedMenuItem"); }
        }

        private ObservableCollection<POSApp.Data.DataModels.Settings.EventTypeDepartment> eventTypeDepartments;
        public ObservableCollection<POSApp.Data.DataModels.Settings.EventTypeDepartment> EventTypeDepartments
        {
            get { return eventTypeDepartments; }
            // Used by SelectedDepartmentInstruction as the fallback source of DefaultInstructions
            // when the event has no saved instruction for a department.
            set { eventTypeDepartments = value; RaisePropertyChanged("EventTypeDepartments"); }
        }

        
        private bool menuVisibility;
        /// <summary>
        /// Plain bool flags, unlike DeleteInstructionVisibility, which holds a Visibility value.
        /// </summary>
        public bool MenuVisibility
        {
            get { return menuVisibility; }
            set { menuVisibility = value; RaisePropertyChanged("MenuVisibility"); }
        }

        private bool instructionVisibility;
        /// <summary>
        /// A bool flag whose setter only stores and notifies.
        /// </summary>
        public bool InstructionVisibility
        {
            get { return instructionVisibility; }
            set { instructionVisibility = value; RaisePropertyChanged("InstructionVisibility"); }
        }

        private bool addOnsVisibility;
        /// <summary>
        /// Same bool pattern as MenuVisibility and InstructionVisibility.
        /// </summary>
        public bool AddOnsVisibility
        {
            get { return addOnsVisibility; }
            set { addOnsVisibility = value; RaisePropertyChanged("AddOnsVisibility"); }
        }

        private decimal depositedBalance;
        /// <summary>
        /// DepositedBalance, Applied, Liability and RemainBalance are independent decimals; no
        /// setter here derives one from another.
        /// </summary>
        public decimal DepositedBalance
        {
            get { return depositedBalance; }
            set { depositedBalance = value; RaisePropertyChanged("DepositedBalance"); }
        }

        private decimal applied;
        /// <summary>
        /// Stored as given; it does not change RemainBalance or Liability.
        /// </summary>
        public decimal Applied
        {
            get { return applied; }
            set { applied = value; RaisePropertyChanged("Applied"); }
        }

        private decimal liability;
        /// <summary>
        /// A non-nullable decimal that reads 0 until assigned.
        /// </summary>
        public decimal Liability
        {
            get { return liability; }
            set { liability = value; RaisePropertyChanged("Liability"); }
        }

        private decimal remainBalance;
        /// <summary>
        /// Not computed in this setter from DepositedBalance and Applied; it holds the last
        /// assigned value.
        /// </summary>
        public decimal RemainBalance
        {
            get { return remainBalance; }
            set { remainBalance = value; RaisePropertyChanged("RemainBalance"); }
        }

        private DateTime? finalPaymentDate;
        /// <summary>
        /// Nullable, so null means no final payment date is set.
        /// </summary>
        public DateTime? FinalPaymentDate
        {
            get { return finalPaymentDate; }
            set { finalPaymentDate = value; RaisePropertyChanged("FinalPaymentDate"); }
        }

        private bool isEventFinalize;
        /// <summary>
        /// Only stores the flag; PostRevenueEnable, CloseEventEnable and ReOpenEventEnable are not
        /// updated from it here.
        /// </summary>
        public bool IsEventFinalize
        {
            get { return isEventFinalize; }
            set { isEventFinalize = value; RaisePropertyChanged("IsEventFinalize"); }
        }

        private bool postRevenueEnable;
        /// <summary>
        /// PostRevenueEnable, CloseEventEnable and ReOpenEventEnable are separate flags, and
        /// nothing here keeps them mutually consistent.
        /// </summary>
        public bool PostRevenueEnable
        {
            get { return postRevenueEnable; }
            set { postRevenueEnable = value; RaisePropertyChanged("PostRevenueEnable"); }
        }

        private bool closeEventEnable;
        /// <summary>
        /// A bool flag whose setter only stores and notifies.
        /// </summary>
        public bool CloseEventEnable
        {
            get { return closeEventEnable; }
            set { closeEventEnable = value; RaisePropertyChanged("CloseEventEnable"); }
        }

        private bool reOpenEventEnable;
        /// <summary>
        /// Independent of CloseEventEnable; both can be true at once as far as these setters go.
        /// </summary>
        public bool ReOpenEventEnable
        {
            get { return reOpenEventEnable; }
            set { reOpenEventEnable = value; RaisePropertyChanged("ReOpenEventEnable"); }
        }

        private long instructionId;
        /// <summary>
        /// A long that reads 0 until assigned; SelectedDepartmentInstruction does not set it.
        /// </summary>
        public long InstructionId
        {
            get { return instructionId; }
            set { instructionId = value; RaisePropertyChanged("InstructionId"); }
        }
    }
}
