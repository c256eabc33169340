/*
 * Exposes the bindable state of the golf outing event editor: pickers, collections, totals, tab
 * flags and payment figures that a WPF view binds to. Almost every setter stores the value and
 * then calls RaisePropertyChanged with the property name as a string literal, so a rename must
 * change the literal too or the view stops refreshing. Two four-level product pickers, one for
 * add-ons and one for menus, cascade department to sub-department to category to product. Each
 * level rebuilds the list of options for the level below it. Choosing a product seeds its price
 * and resets its quantity. Setting the attachment, communication or function sheet flag to true
 * reloads that tab's data, and choosing an instruction department loads that department's
 * instruction text.
 */
using POSApp.Data.DataModels.EventManager;
using System.ComponentModel.Composition;
using System.Windows;
using System.Collections.Generic;
using System;
using POSApp.Data.DataModels.Settings;
using System.Linq;
using System.Collections.ObjectModel;
using POSApp.Data.DataModels;
using PdfSharp.Pdf;
using PdfSharp.Drawing;
using PdfSharp;
using Telerik.Windows.Controls;
using POSApp.Extensions;
using System.Printing;
using System.Windows.Documents;
using System.Web;
using System.Net.Http;
using Newtonsoft.Json;
using System.ComponentModel.Design;
using Microsoft.Win32;
using PusherClient;
using System.Windows.Input;
using System.Windows.Controls;
using POSApp.Views.EventManager;
using FileHelpers;
using System.Windows.Media.Animation;
using POSApp.Views.Settings;


namespace POSApp.ViewModels.EventManager
{
    public partial class StarterGolfOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, IPartImportsSatisfiedNotification
    {
        #region command        
        /// <summary>
        /// Commands are plain auto-properties that raise no change notification, so each must be
        /// assigned before the view binds to it; swapping in a new command later would not reach
        /// controls already bound to the old one.
        /// </summary>
        public ICommand DownloadAttachmentCommand { get; set; }
        public ICommand DownloadGolfOutingEventCommand { get; set; }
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
        public ICommand EmailGolfOutingEventInvoiceCommand { get; set; }
        public ICommand CheckedHolesSelectionCommand { get; set; }
        public ICommand EditEventScheduleCommand { get; set; }
        public ICommand SaveEventScheduleCommand { get; set; }
        public ICommand CancelEventScheduleCommand { get; set; }
        
        #endregion

        #region events
        /// <summary>
        /// Field-like events are null while nobody subscribes, so a raiser has to check for null or
        /// use ?.Invoke before calling them.
        /// </summary>
        public event EventHandler AfterEditGolferDetails;
        public event EventHandler AfterEdit;
        #endregion

        #region collections
        /// <summary>
        /// Each collection setter replaces the whole instance and notifies under its own name.
        /// Adding to or removing from an ObservableCollection already notifies the view by itself,
        /// so the setter matters only when a new collection is swapped in.
        /// </summary>
        public ObservableCollection<BanquetInstruction> BanquetInstructions
        {
            get { return banquetInstructions; }
            set
            {
                banquetInstructions = value;
                RaisePropertyChanged("BanquetInstructions");
            }
        }
        public ObservableCollection<BanquetMenu> BanquetMenus
        {
            get { return banquetMenus; }
            set
            {
                banquetMenus = value;
                RaisePropertyChanged("BanquetMenus");
            }
        }
        public ObservableCollection<MenuItem> MenuItems
        {
            get { return menuItems; }
            set
            {
                menuItems = value;
                RaisePropertyChanged("MenuItems");
            }
        }
        /// <summary>
        /// MenuItems1, MenuItems2 and MenuItems3 are kept apart from MenuItems and from each other,
        /// each with its own backing field and notification name, so filling one leaves the others
        /// unchanged.
        /// </summary>
        public ObservableCollection<MenuItem> MenuItems1
        {
            get { return menuItems1; }
            set
            {
                menuItems1 = value;
                RaisePropertyChanged("MenuItems1");
            }
        }
        public ObservableCollection<MenuItem> MenuItems2
        {
            get { return menuItems2; }
            set
            {
                menuItems2 = value;
                RaisePropertyChanged("MenuItems2");
            }
        }
        public ObservableCollection<MenuItem> MenuItems3
        {
            get { return menuItems3; }
            set
            {
                menuItems3 = value;
                RaisePropertyChanged("MenuItems3");
            }
        }
        public ObservableCollection<BanquetAmenities> BanquetAmenities
        {
            get { return banquetAmenities; }
            set
            {
                banquetAmenities = value;
                RaisePropertyChanged("BanquetAmenities");
            }
        }
        /// <summary>
        /// Customer search results; EditCustomerList further down holds a separate set of customers
        /// for editing.
        /// </summary>
        public ObservableCollection<GF_Customer> CustomerList
        {
            get { return customerList; }
            set
            {
                customerList = value;
                RaisePropertyChanged("CustomerList");
            }
        }
        public ObservableCollection<EventActivity> EventActivities
        {
            get { return eventActivities; }
            set
            {
                eventActivities = value;
                RaisePropertyChanged("EventActivities");
            }
        }
        /// <summary>
        /// EventProductsList and EventAddOnsProducts share the EventProductsClass item type but are
        /// independent collections with separate notifications.
        /// </summary>
        public ObservableCollection<EventProductsClass> EventProductsList
        {
            get { return eventProductsList; }
            set
            {
                eventProductsList = value;
                RaisePropertyChanged("EventProductsList");
            }
        }
        public ObservableCollection<MealTypeProducts> MenuProductsList
        {
            get { return menuProductsList; }
            set
            {
                menuProductsList = value;
                RaisePropertyChanged("MenuProductsList");
            }
        }
        /// <summary>
        /// Option lists for the gratuity choice; the chosen values are held in
        /// SelectedGratuityApplicable and SelectedGratuityApplicableAddOns, and those setters only
        /// store and notify.
        /// </summary>
        public ObservableCollection<string> GratuityApplicable
        {
            get { return gratuityApplicable; }
            set
            {
                gratuityApplicable = value;
                RaisePropertyChanged("GratuityApplicable");
            }
        }
        public ObservableCollection<string> GratuityApplicableAddOns
        {
            get { return gratuityApplicableAddOns; }
            set
            {
                gratuityApplicableAddOns = value;
                RaisePropertyChanged("GratuityApplicableAddOns");
            }
        }
        public ObservableCollection<InventoryProducts> EventProducts
        {
            get { return eventProducts; }
            set
            {
                eventProducts = value;
                RaisePropertyChanged("EventProducts");
            }
        }
        public ObservableCollection<AddOnTypeProducts> EventAddOnProductsList
        {
            get { return eventAddOnProductsList; }
            set
            {
                eventAddOnProductsList = value;
                RaisePropertyChanged("EventAddOnProductsList");
            }
        }
        public ObservableCollection<EventAddOn> AddOnProductsList
        {
            get { return addOnProductsList; }
            set
            {
                addOnProductsList = value;
                RaisePropertyChanged("AddOnProductsList");
            }
        }
        public ObservableCollection<EventProductsClass> EventAddOnsProducts
        {
            get { return eventAddOnsProducts; }
            set
            {
                eventAddOnsProducts = value;
                RaisePropertyChanged("EventAddOnsProducts");
            }
        }
        /// <summary>
        /// Department, SubDepartment, Category and Product hold the options for each level of the
        /// add-on product picker. The SelectedAddOns setters below rebuild them rather than editing
        /// them in place.
        /// </summary>
        public ObservableCollection<Department> Department
        {
            get { return department; }
            set
            {
                department = value;
                RaisePropertyChanged("Department");
            }
        }
        public ObservableCollection<SubDepartment> SubDepartment
        {
            get { return subDepartment; }
            set
            {
                subDepartment = value;
                RaisePropertyChanged("SubDepartment");
            }
        }
        public ObservableCollection<Category> Category
        {
            get { return category; }
            set
            {
                category = value;
                RaisePropertyChanged("Category");
            }
        }
        public ObservableCollection<Product> Product
        {
            get { return product; }
            set
            {
                product = value;
                RaisePropertyChanged("Product");
            }
        }
        /// <summary>
        /// Choosing an add-on department rebuilds the sub-department options. It does not clear
        /// SelectedAddOnsSubDepartment, Category or Product, so those lower levels keep their old
        /// contents until a new sub-department is chosen.
        /// </summary>
        public Department SelectedAddOnsDepartment
        {
            get
            {
                return selectedAddOnsDepartment;
            }

            set
            {
                selectedAddOnsDepartment = value;
                // Resetting to an empty list first means a null department, or one whose
                // SubDepartments is null, leaves the view with no options instead of the previous
                // department's children.
                SubDepartment = new ObservableCollection<SubDepartment>();

                if (selectedAddOnsDepartment != null && selectedAddOnsDepartment.SubDepartments != null)
                {
                    // The ObservableCollection constructor copies the items into a new list. Later
                    // additions to this list do not change the department's own SubDepartments,
                    // and the reverse also holds. For example, a department with 3 sub-departments
                    // yields a 3-item list.
                    SubDepartment = new ObservableCollection<SubDepartment>(selectedAddOnsDepartment.SubDepartments);
                }
                // Notification is raised only after the dependent list has been rebuilt, so a
                // handler reacting to the selection already sees the matching sub-departments.
                RaisePropertyChanged("SelectedAddOnsDepartment");
            }
        }
        public SubDepartment SelectedAddOnsSubDepartment
        {
            get
            {
                return selectedAddOnsSubDepartment;
            }

            set
            {
                selectedAddOnsSubDepartment = value;
                Category = new ObservableCollection<Category>();

                // Same null-guard pattern as the department level: a sub-department with no
                // Categories yields an empty Category list rather than a null one.
                if (selectedAddOnsSubDepartment != null && selectedAddOnsSubDepartment.Categories != null)
                {
                    Category = new ObservableCollection<Category>(selectedAddOnsSubDepartment.Categories);
                }
                RaisePropertyChanged("SelectedAddOnsSubDepartment");
            }
        }
        public Category SelectedAddOnsCategory
        {
            get
            {
                return selectedAddOnsCategory;
            }

            set
            {
                selectedAddOnsCategory = value;
                Product = new ObservableCollection<Product>();

                // A category with null Products leaves Product as an empty collection, so a bound
                // list never gets a null source from this setter.
                if (selectedAddOnsCategory != null && selectedAddOnsCategory.Products != null)
                {
                    Product = new ObservableCollection<Product>(selectedAddOnsCategory.Products);
                }
                RaisePropertyChanged("SelectedAddOnsCategory");
            }
        }
        /// <summary>
        /// Choosing an add-on product starts a new line entry: price and quantity are cleared, then
        /// the price is seeded from the product.
        /// </summary>
        public Product SelectedAddOnsProduct
        {
            get
            {
                return selectedAddOnsProduct;
            }

            set
            {
                selectedAddOnsProduct = value;
                // Price is cleared and quantity set to 0, not null, before the branch, so the
                // add-on price and quantity never carry over from the previously chosen product.
                SellingPriceAddOns = null;
                QuantityAddOns = 0;
                if (selectedAddOnsProduct != null)
                {
                    // Clearing the searched add-on menu item means the product picked from the
                    // tree and a menu item picked by search are not both selected at once. For
                    // example, a product with UnitPrice 12.50 leaves SellingPriceAddOns at 12.50,
                    // QuantityAddOns at 0 and SelectedSearchedAddOnsMenuItem at null.
                    SelectedSearchedAddOnsMenuItem = null;
                    SellingPriceAddOns = selectedAddOnsProduct.UnitPrice;
                }
                else
                {
                    // When the selection is cleared, price is null and quantity is 0, the same as
                    // the resets above.
                    SellingPriceAddOns = null;
                    QuantityAddOns = 0;
                }
                RaisePropertyChanged("SelectedAddOnsProduct");
            }
        }
        /// <summary>
        /// MenuDepartment, MenuSubDepartment, MenuCategory and MenuProduct mirror the add-on picker
        /// lists but are separate instances, so browsing one picker never changes the other's
        /// options.
        /// </summary>
        public ObservableCollection<Department> MenuDepartment
        {
            get { return menuDepartment; }
            set
            {
                menuDepartment = value;
                RaisePropertyChanged("MenuDepartment");
            }
        }
        public ObservableCollection<SubDepartment> MenuSubDepartment
        {
            get { return menuSubDepartment; }
            set
            {
                menuSubDepartment = value;
                RaisePropertyChanged("MenuSubDepartment");
            }
        }
        /// <summary>
        /// The MenuCategory property is backed by the field manuCategory, not by a field spelled
        /// after the property.
        /// </summary>
        public ObservableCollection<Category> MenuCategory
        {
            get { return manuCategory; }
            set
            {
                manuCategory = value;
                RaisePropertyChanged("MenuCategory");
            }
        }
        public ObservableCollection<Product> MenuProduct
        {
            get { return menuProduct; }
            set
            {
                menuProduct = value;
                RaisePropertyChanged("MenuProduct");
            }
        }
        /// <summary>
        /// Selecting a menu department rebuilds MenuSubDepartment using the same reset-then-copy
        /// steps as SelectedAddOnsDepartment. The lower menu levels keep their contents until their
        /// own parent is chosen.
        /// </summary>
        public Department SelectedMenuDepartment
        {
            get
            {
                return selectedMenuDepartment;
            }

            set
            {
                selectedMenuDepartment = value;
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
            get
            {
                return selectedMenuSubDepartment;
            }

            set
            {
                selectedMenuSubDepartment = value;
                MenuCategory = new ObservableCollection<Category>();

                // A null sub-department or null Categories leaves MenuCategory as an empty
                // collection.
                if (selectedMenuSubDepartment != null && selectedMenuSubDepartment.Categories != null)
                {
                    MenuCategory = new ObservableCollection<Category>(selectedMenuSubDepartment.Categories);
                }
                RaisePropertyChanged("SelectedMenuSubDepartment");
            }
        }
        public Category SelectedMenuCategory
        {
            get
            {
                return selectedMenuCategory;
            }

            set
            {
                selectedMenuCategory = value;
                MenuProduct = new ObservableCollection<Product>();

                if (selectedMenuCategory != null && selectedMenuCategory.Products != null)
                {
                    MenuProduct = new ObservableCollection<Product>(selectedMenuCategory.Products);
                }
                RaisePropertyChanged("SelectedMenuCategory");
            }
        }
        /// <summary>
        /// Choosing a menu product resets SellingPrice to null and Quantity to 0. When a product is
        /// chosen, it then clears SelectedSearchedMenuItem and seeds SellingPrice from UnitPrice.
        /// For example, UnitPrice 30 gives SellingPrice 30 and Quantity 0.
        /// </summary>
        public Product SelectedMenuProduct
        {
            get
            {
                return selectedMenuProduct;
            }

            set
            {
                selectedMenuProduct = value;
                SellingPrice = null;
                Quantity = 0;
                if (selectedMenuProduct != null)
                {
                    // Clearing the searched menu item keeps the picked product as the only
                    // selected source for the menu line.
                    SelectedSearchedMenuItem = null;
                    SellingPrice = selectedMenuProduct.UnitPrice;
                }
                else
                {
                    SellingPrice = null;
                    Quantity = 0;
                }
                RaisePropertyChanged("SelectedMenuProduct");
            }
        }

        /// <summary>
        /// Meal type options as plain strings; SelectedMealType only stores and notifies, and
        /// nothing in this setter filters the menu lists.
        /// </summary>
        public ObservableCollection<string> MealType
        {
            get { return mealType; }
            set
            {
                mealType = value;
                RaisePropertyChanged("MealType");
            }
        }
      
        /// <summary>
        /// Payment link text kept as a bindable string; the setter does not check its format.
        /// </summary>
        public string OnlinePaymentLink
        {
            get
            {
                return onlinePaymentLink;
            }
            set
            {
                onlinePaymentLink = value;
                RaisePropertyChanged("OnlinePaymentLink");
            }
        }

        public string SelectedMealType
        {
            get
            {
                return selectedMealType;
            }

            set
            {
                selectedMealType = value;
                RaisePropertyChanged("SelectedMealType");
            }
        }

        public string SelectedGratuityApplicable
        {
            get
            {
                return selectedGratuityApplicable;
            }

            set
            {
                selectedGratuityApplicable = value;
                RaisePropertyChanged("SelectedGratuityApplicable");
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
                RaisePropertyChanged("SelectedGratuityApplicableAddOns");
            }
        }

        /// <summary>
        /// Free-text summary of meal type products; stored and notified only.
        /// </summary>
        public string MealTypeProductsDetails
        {
            get
            {
                return mealTypeProductsDetails;
            }
            set
            {
                mealTypeProductsDetails = value;
                RaisePropertyChanged("MealTypeProductsDetails");
            }
        }
        /// <summary>
        /// EventProductList is a List, not an ObservableCollection. Adding to it in place raises no
        /// change notification, so the list must be reassigned through the setter for the view to
        /// refresh.
        /// </summary>
        public List<EventProducts> EventProductList
        {
            get { return eventProductList; }
            set
            {
                eventProductList = value;
                RaisePropertyChanged("EventProductList");
            }
        }
        /// <summary>
        /// The current row in the event product list; setting it has no side effects beyond
        /// notification.
        /// </summary>
        public EventProducts SelectedEventProduct
        {
            get { return selectedEventProduct; }
            set
            {
                selectedEventProduct = value;
                RaisePropertyChanged("SelectedEventProduct");
            }
        }

        /// <summary>
        /// Same rule as EventProductList: AddOnsProductList is a List, so only reassignment
        /// refreshes bound controls.
        /// </summary>
        public List<EventProductsClass> AddOnsProductList
        {
            get { return addOnsProductList; }
            set
            {
                addOnsProductList = value;
                RaisePropertyChanged("AddOnsProductList");
            }
        }
        public EventProductsClass SelectedAddOnsEventProduct
        {
            get { return selectedAddOnsEventProduct; }
            set
            {
                selectedAddOnsEventProduct = value;
                RaisePropertyChanged("SelectedAddOnsEventProduct");
            }
        }

        /// <summary>
        /// Total, SellingPrice, TotalCost and Quantity are nullable and none of these setters
        /// recomputes another. Changing Quantity or SellingPrice does not update Total or TotalCost
        /// here, so whatever sets them must also recompute the totals.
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
                RaisePropertyChanged("Total");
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
                RaisePropertyChanged("SellingPrice");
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
                RaisePropertyChanged("TotalCost");
            }
        }

        /// <summary>
        /// Quantity is a nullable long. The product setters reset it to 0, while a null value can
        /// still come from the view or other callers.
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
                RaisePropertyChanged("Quantity");
            }
        }
        /// <summary>
        /// Remarks for the menu line entry; RemarksAddOns is its add-on counterpart.
        /// </summary>
        public string Remarks
        {
            get
            {
                return remarks;
            }
            set
            {
                remarks = value;
                RaisePropertyChanged("Remarks");
            }
        }
        /// <summary>
        /// Add-on counterparts of the menu line fields above. As with the menu fields, the price,
        /// quantity and total setters do not recompute one another.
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
                RaisePropertyChanged("TotalAddOns");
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
                RaisePropertyChanged("SellingPriceAddOns");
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
                RaisePropertyChanged("TotalCostAddOns");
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
                RaisePropertyChanged("QuantityAddOns");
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
                RaisePropertyChanged("RemarksAddOns");
            }
        }
        /// <summary>
        /// Edit-mode flags for the menu line and the add-on line are independent, so one grid can
        /// be in edit mode while the other is not.
        /// </summary>
        public bool IsEditModeOn
        {
            get { return isEditModeOn; }
            set
            {
                isEditModeOn = value;
                RaisePropertyChanged("IsEditModeOn");
            }
        }

        public bool IsEditModeOnAddOns
        {
            get { return isEditModeOnAddOns; }
            set
            {
                isEditModeOnAddOns = value;
                RaisePropertyChanged("IsEditModeOnAddOns");
            }
        }
        /// <summary>
        /// EventInstructionList must not be null when SelectedDepartmentInstruction is set, because
        /// that setter calls Where on it and Where throws ArgumentNullException on a null source.
        /// </summary>
        public ObservableCollection<EventInstructions> EventInstructionList
        {
            get { return eventInstructionList; }
            set
            {
                eventInstructionList = value;
                RaisePropertyChanged("EventInstructionList");
            }
        }
        /// <summary>
        /// Department names offered for instructions. This is a List, so it refreshes in the view
        /// only when reassigned.
        /// </summary>
        public List<string> DepartmentsInstruction
        {
            get { return departmentsInstruction; }
            set
            {
                departmentsInstruction = value;
                RaisePropertyChanged("DepartmentsInstruction");
            }
        }

        /// <summary>
        /// Selecting an instruction department fills Instruction with that department's saved text,
        /// or with an empty string if it has none. The delete control is visible whenever any
        /// department is selected.
        /// </summary>
        public string SelectedDepartmentInstruction
        {
            get
            {
                return selectedDepartmentInstruction;
            }
            set
            {
                selectedDepartmentInstruction = value;
                // The match uses ordinary string equality on Department, which is case-sensitive.
                // If several entries share a department, FirstOrDefault returns the first one in
                // list order.
                var SelectInstruction = EventInstructionList.Where(p => p.Department == selectedDepartmentInstruction).FirstOrDefault();
                if (SelectInstruction != null)
                {
                    Instruction = SelectInstruction.Instructions;
                }
                else
                {
                    // For example, choosing a department with no saved entry sets Instruction to
                    // "" but still shows the delete control, since the selection itself is not
                    // null.
                    Instruction = string.Empty;
                }
                // Visibility depends only on whether a selection exists, not on whether an
                // instruction was found.
                if (selectedDepartmentInstruction != null)
                {
                    DeleteInstructionVisibility = Visibility.Visible;
                }
                else
                {
                    DeleteInstructionVisibility = Visibility.Collapsed;
                }

                // Instruction and DeleteInstructionVisibility are updated before this
                // notification, so a listener on the selection already sees the loaded text and
                // visibility.
                RaisePropertyChanged("SelectedDepartmentInstruction");
            }
        }

        public string Instruction
        {
            get
            {
                return instruction;
            }
            set
            {
                instruction = value;
                RaisePropertyChanged("Instruction");
            }
        }
        /// <summary>
        /// Each time the flag is set to true the attachments are loaded again, including a repeated
        /// true. Setting it to false does nothing except notify, so the loaded list stays in place.
        /// </summary>
        public bool IsAttachmentSelected
        {
            get { return isAttachmentSelected; }
            set
            {
                isAttachmentSelected = value;
                if (isAttachmentSelected)
                {
					LoadAttachmentsCollection();
                }
                RaisePropertyChanged("IsAttachmentSelected");
            }
        }

        public string SelectedPath
        {
            get { return _selectedPath; }
            set
            {
                _selectedPath = value;
                RaisePropertyChanged("SelectedPath");
            }
        }
        /// <summary>
        /// Selecting the communication tab resets paging to page 1 and replaces CommunicationList
        /// with an empty collection before populating it. Reopening the tab therefore never shows
        /// messages from an earlier load or starts on a later page.
        /// </summary>
        public bool IsCommunicationSelected
        {
            get { return isCommunicationSelected; }
            set
            {
                isCommunicationSelected = value;
                if (isCommunicationSelected)
                {
                    // CurrentPage is reset before CommunicationListPopulate runs, so the
                    // population step sees page 1.
                    CurrentPage = 1;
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
                RaisePropertyChanged("CommunicationList");
            }
        }

        /// <summary>
        /// Draft text for a new communication comment; stored and notified only.
        /// </summary>
        public string CommentForCommunication
        {
            get { return commentForCommunication; }
            set
            {
                commentForCommunication = value;
                RaisePropertyChanged("CommentForCommunication");
            }
        }
        /// <summary>
        /// TotalPages and CurrentPage are plain paging values. Neither setter clamps CurrentPage to
        /// the range 1..TotalPages, so callers must keep them consistent.
        /// </summary>
        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;
                RaisePropertyChanged("TotalPages");
            }
        }

        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                RaisePropertyChanged("CurrentPage");
            }
        }
        /// <summary>
        /// Opening the function sheet tab first gives the lunch, dinner and breakfast collections
        /// fresh empty instances and then calls LoadFunctionSheet. Entries from an earlier visit
        /// are not merged with the new load.
        /// </summary>
        public bool IsFunctionSheetSelected
        {
            get { return isFunctionSheetSelected; }
            set
            {
                isFunctionSheetSelected = value;

                if (isFunctionSheetSelected)
                {
                    // The three meal collections are recreated before LoadFunctionSheet runs, so
                    // it fills empty lists rather than lists still holding items from the previous
                    // load.
                    FunctionSheetLunchCollection = new ObservableCollection<EventProductsClass>();
                    FunctionSheetDinnerCollection = new ObservableCollection<EventProductsClass>();
                    FunctionSheetBreakfastCollection = new ObservableCollection<EventProductsClass>();
                    LoadFunctionSheet();
                }
                RaisePropertyChanged("IsFunctionSheetSelected");
            }
        }

        /// <summary>
        /// Menu and meal data shown on the function sheet. These collections are independent of the
        /// editing lists above, even where they share item types.
        /// </summary>
        public ObservableCollection<MealTypeProducts> EventMenuList
        {
            get { return eventMenuList; }
            set
            {
                eventMenuList = value;
                RaisePropertyChanged("EventMenuList");
            }
        }
        public ObservableCollection<EventProductsClass> FunctionSheetMenuItemList
        {
            get { return functionSheetMenuItemList; }
            set
            {
                functionSheetMenuItemList = value;
                RaisePropertyChanged("FunctionSheetMenuItemList");
            }
        }
        public ObservableCollection<EventInstructions> FunctionSheetInstructionsList
        {
            get { return functionSheetInstructionsList; }
            set
            {
                functionSheetInstructionsList = value;
                RaisePropertyChanged("FunctionSheetInstructionsList");
            }
        }
        public ObservableCollection<MealTypeProducts> FunctionSheetMeals
        {
            get { return functionSheetMeals; }
            set
            {
                functionSheetMeals = value;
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
                RaisePropertyChanged("FunctionSheetLunchCollection");
            }
        }
        public ObservableCollection<EventProductsClass> FunctionSheetDinnerCollection
        {
            get { return functionSheetDinnerCollection; }
            set
            {
                functionSheetDinnerCollection = value;
                RaisePropertyChanged("FunctionSheetDinnerCollection");
            }
        }
        public ObservableCollection<EventProductsClass> FunctionSheetBreakfastCollection
        {
            get { return functionSheetBreakfastCollection; }
            set
            {
                functionSheetBreakfastCollection = value;
                RaisePropertyChanged("FunctionSheetBreakfastCollection");
            }
        }
        /// <summary>
        /// Add-ons listed on the function sheet, kept apart from EventAddOnProductsList, which has
        /// the same item type.
        /// </summary>
        public ObservableCollection<AddOnTypeProducts> FunctionSheetAddOns
        {
            get { return functionSheetAddOns; }
            set
            {
                functionSheetAddOns = value;
                RaisePropertyChanged("FunctionSheetAddOns");
            }
        }

        /// <summary>
        /// Course or clubhouse details for display; the setter only stores and notifies.
        /// </summary>
        public Clubhouse CourseDetails
        {
            get { return courseDetails; }
            set
            {
                courseDetails = value;
                RaisePropertyChanged("CourseDetails");
            }
        }

        public GF_EventBanquetProfile FunctionSheetBanquetProfile
        {
            get { return functionSheetBanquetProfile; }
            set
            {
                functionSheetBanquetProfile = value;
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
        /// <summary>
        /// GolfEvent and Eventobj are both BanquetEvent properties, but each has its own backing
        /// field and notification, so setting one does not change the other.
        /// </summary>
        public BanquetEvent GolfEvent
        {
            get { return golfEvent; }
            set
            {
                golfEvent = value;
                RaisePropertyChanged("GolfEvent");
            }
        }
        /// <summary>
        /// FunctionSheetCustomer holds a list of customers and FunctionSheetSingleCustomer holds
        /// one. Neither setter updates the other.
        /// </summary>
        public ObservableCollection<UserModel> FunctionSheetCustomer
        {
            get { return functionSheetCustomer; }
            set
            {
                functionSheetCustomer = value;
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
                RaisePropertyChanged("Eventobj");
            }
        }

        /// <summary>
        /// Editing state for the event's customers and banquet profile. EditCustomer1 and
        /// EditCustomer2 are two separate customer slots with no link between their setters.
        /// </summary>
        public ObservableCollection<GF_Customer> EditCustomerList
        {
            get { return editCustomerList; }
            set
            {
                editCustomerList = value;
                RaisePropertyChanged("EditCustomerList");
            }
        }

        public GF_EventBanquetProfile EditBanquetProfile
        {
            get { return editBanquetProfile; }
            set
            {
                editBanquetProfile = value;
                RaisePropertyChanged("EditBanquetProfile");
            }
        }

        public GF_Customer EditCustomer1
        {
            get { return editCustomer1; }
            set
            {
                editCustomer1 = value;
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

        /// <summary>
        /// Registration, Breakfast, Lunch and Dinner are free-text strings with no parsing or
        /// validation in their setters.
        /// </summary>
        public string Registration
        {
            get
            {
                return registration;
            }
            set
            {
                registration = value;
                RaisePropertyChanged("Registration");
            }
        }

        public string Breakfast
        {
            get
            {
                return breakfast;
            }
            set
            {
                breakfast = value;
                RaisePropertyChanged("Breakfast");
            }
        }

        public string Lunch
        {
            get
            {
                return lunch;
            }
            set
            {
                lunch = value;
                RaisePropertyChanged("Lunch");
            }
        }

        public string Dinner
        {
            get
            {
                return dinner;
            }
            set
            {
                dinner = value;
                RaisePropertyChanged("Dinner");
            }
        }
        /// <summary>
        /// Set by SelectedDepartmentInstruction: Visible when a department is selected, Collapsed
        /// when the selection is null.
        /// </summary>
        public Visibility DeleteInstructionVisibility
        {
            get { return deleteInstructionVisibility; }
            set
            {
                deleteInstructionVisibility = value;
                RaisePropertyChanged("DeleteInstructionVisibility");
            }
        }
        /// <summary>
        /// Attachment list shown on the attachment tab; replaced as a whole through this setter.
        /// </summary>
        public ObservableCollection<EventAttachment> EventAttachmentList
        {
            get { return eventAttachmentList; }
            set
            {
                eventAttachmentList = value;
                RaisePropertyChanged("EventAttachmentList");
            }
        }
        /// <summary>
        /// The current order line item object, stored and notified with no side effects.
        /// </summary>
        public OrderLineItem OrderLineItemObj
        {
            get { return orderLineItemObj; }
            set
            {
                orderLineItemObj = value;
                RaisePropertyChanged("OrderLineItemObj");
            }
        }
        /// <summary>
        /// EventAmount, Balance, DepositedBalance and RemainBalance are non-nullable decimals that
        /// default to 0. None of these setters derives one from another, so whoever changes one
        /// must also update the rest.
        /// </summary>
        public decimal EventAmount
        {
            get { return eventAmount; }
            set
            {
                eventAmount = value;
                RaisePropertyChanged("EventAmount");
            }
        }
        /// <summary>
        /// Transactions recorded against the event; replacing the collection refreshes any bound
        /// grid.
        /// </summary>
        public ObservableCollection<EventTransaction> EventTransactionsList
        {
            get { return eventTransactionsList; }
            set
            {
                eventTransactionsList = value;
                RaisePropertyChanged("EventTransactionsList");
            }
        }
        public decimal Balance
        {
            get { return balance; }
            set
            {
                balance = value;
                RaisePropertyChanged("Balance");
            }
        }

        public decimal DepositedBalance
        {
            get { return depositedBalance; }
            set
            {
                depositedBalance = value;
                RaisePropertyChanged("DepositedBalance");
            }
        }

        /// <summary>
        /// Nullable, so no final payment date is represented as null rather than as a default date.
        /// </summary>
        public DateTime? FinalPaymentDate
        {
            get { return finalPaymentDate; }
            set
            {
                finalPaymentDate = value;
                RaisePropertyChanged("FinalPaymentDate");
            }
        }

        public decimal RemainBalance
        {
            get { return remainBalance; }
            set
            {
                remainBalance = value;
                RaisePropertyChanged("RemainBalance");
            }
        }
        #region Button Enable Disbale Properties Function

        /// <summary>
        /// IsValidInputForMenuRate and IsValidInputForAddonRate are flags that bound buttons can
        /// use for enabling. These setters only store and notify; the validity itself is not
        /// computed here.
        /// </summary>
        public bool IsValidInputForMenuRate
        {
            get { return isValidInputForMenuRate; }
            set
            {
                isValidInputForMenuRate = value;
                RaisePropertyChanged("IsValidInputForMenuRate");
            }
        }
        public bool IsValidInputForAddonRate
        {
            get { return isValidInputForAddonRate; }
            set
            {
                isValidInputForAddonRate = value;
                RaisePropertyChanged("IsValidInputForAddonRate");
            }
        }
        #endregion
        #endregion
    }
   
}
