/*
 * Drives the window for creating or editing a purchase order. It loads the vendor list and the
 * club's product catalog through POSDataAccess, narrows the catalog to the chosen vendor, lets the
 * user build order lines, validates the form and posts it back. The constructor either sets up a
 * blank order dated today or passes an existing order to InitializeAsync, which loads vendors,
 * then products, and then maps the saved lines against the products it has just loaded. Server
 * calls report through callbacks; LoadVendors and LoadItems turn them into awaitable tasks with a
 * TaskCompletionSource and move UI updates onto the dispatcher. The view model also reaches into
 * its view: it reads the grid and search box, asks the view to recalculate totals after each line
 * change, and closes the view after a successful save.
 */
using log4net;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels.Settings.PurchaseOrders;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Events;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using POSApp.ViewModels.Report;
using ZXing.Presentation;
using System.Text;
using System.Net.Mail;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Keeps the whole order form as bindable properties. Some setters cascade into other state: a
    /// store change rebuilds the PO number, a vendor change refilters the product picker, and a
    /// department change resets sub-departments and categories. Create and edit use the same
    /// instance; Id stays null for a new order and holds the saved order's id when editing.
    /// </summary>
    public class AddPurchaseOrderViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// Marked for MEF import, so it has a value only if a container composes this instance;
        /// nothing in this class assigns it.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        private bool isBusy;
        private string searchTerm;
        private bool isAddInventoryItemPopUp;
        private ObservableCollection<InventoryProducts> products;
        private ObservableCollection<InventoryDepartment> departments;
        private ObservableCollection<InventorySubDepartment> subDepartments;
        private ObservableCollection<InventoryCategory> categories;
        private InventoryDepartment selectedDepartment;
        private InventorySubDepartment selectedSubDepartment;
        private InventoryCategory selectedCategory;
        private ObservableCollection<InventoryDepartmentCount> inventoryDepartmentCount;
        private string _selectedStore;
        public int uncheck;
        private AddPurchaseOrderView addPurchaseOrderView;
        /// <summary>
        /// Catalog products with COMBO and SERV types removed, sorted by Name. FilterItemsByVendor
        /// uses it as its source, and LoadPurchaseOrderItems uses it to fill PLU, cost, price and
        /// barcode on saved lines.
        /// </summary>
        private ObservableCollection<InventoryProducts> items;
        private InventoryProducts selectedItem;
        private PurchaseInvoiceItemPrint purchaseInvoiceItemPrintQyt;

        private ObservableCollection<Vendor> vendors;
        private Vendor selectedVendor;
        /// <summary>
        /// The vendor-filtered subset of Items that feeds the product picker. FilterItemsByVendor
        /// rebuilds it whenever the vendor or Items changes.
        /// </summary>
        private ObservableCollection<InventoryProducts> allProducts;

        private ObservableCollection<PurchaseInvoiceItemPrint> purchaseInvoiceItemsp;



        /// <summary>
        /// Always the concatenation of POInitials and the user-entered part, for example prefix
        /// "AB" with "1001" gives "AB1001". Only UpdatePONumber and Reset write it.
        /// </summary>
        private string poNumber;
        private string _userEnteredPONumber;
        private string _poInitials;
        private string invoiceNumber;
        private DateTime? pODate;
        private DateTime? _shipDate;
        private decimal? subTotal;
        private long? vendorId;
        private long? id;

        private InventoryProducts _SavedInventoryProduct;
        /// <summary>
        /// Set to 1 by the save callback once a response has been parsed, whether or not the save
        /// succeeded.
        /// </summary>
        private int isMessage = 0;
        private decimal? totalQuantityReceived;
        private decimal? productCostTotal;
        private decimal? invoiceTotalAmount;
        private string _emailId;
        private string _comment;

        private ObservableCollection<string> status;
        private string confirmationstatus;

        private bool isSaveVisibility;
        private bool isSubmitVisibility;

        private string _windowTitle;
        private readonly BarcodeReader reader = new BarcodeReader();


        /// <summary>
        /// Starts true. LoadItems and both add paths clear it while they run so the add button
        /// cannot start a second add, and set it back when they finish.
        /// </summary>
        private bool isAddItemEnabled = true;
        public bool IsAddItemEnabled
        {
            get => isAddItemEnabled;
            set
            {
                isAddItemEnabled = value;
                RaisePropertyChanged(nameof(IsAddItemEnabled));
            }
        }




        /// <summary>
        /// Vendor selection is locked while the order has any line, because lines are picked from
        /// the selected vendor's filtered list. Deleting the last line or calling Reset unlocks it.
        /// </summary>
        private bool isVendorSelectionEnabled = true;


        public bool IsVendorSelectionEnabled
        {
            get => isVendorSelectionEnabled;
            set
            {
                isVendorSelectionEnabled = value;
                RaisePropertyChanged(nameof(IsVendorSelectionEnabled));
            }
        }


        public string SearchTerm
        {
            get => searchTerm;
            set
            {
                searchTerm = value;
                RaisePropertyChanged("SearchTerm");
            }
        }

        public bool IsAddInventoryItemPopUp
        {
            get => isAddInventoryItemPopUp;
            set
            {
                isAddInventoryItemPopUp = value;
                RaisePropertyChanged("IsAddInventoryItemPopUp");
            }
        }



        public ObservableCollection<InventoryProducts> Products
        {
            get => products;
            set
            {
                products = value;
                RaisePropertyChanged("Products");
            }
        }


        public ObservableCollection<InventoryDepartment> Departments
        {
            get => departments;
            set
            {
                departments = value;
                RaisePropertyChanged("Departments");
            }
        }


        public ObservableCollection<InventorySubDepartment> SubDepartments
        {
            get => subDepartments;
            set
            {
                subDepartments = value;
                RaisePropertyChanged("SubDepartments");
            }
        }


        public ObservableCollection<InventoryCategory> Categories
        {
            get => categories;
            set
            {
                categories = value;
                RaisePropertyChanged("Categories");
            }
        }




        /// <summary>
        /// Choosing a department rebuilds the sub-department list from that department, puts an
        /// "All" entry first and selects it. That selection cascades into SelectedSubDepartment, so
        /// the category list is reset as well. A null department, or one with no sub-departments,
        /// leaves a list that holds only "All".
        /// </summary>
        public InventoryDepartment SelectedDepartment
        {
            get => selectedDepartment;
            set
            {
                selectedDepartment = value;
                IsEnabledSubDepartment = true;
                // A fresh empty list is created first, so the "All" insert below always has a list
                // to go into even when the department gives none.
                SubDepartments = new ObservableCollection<InventorySubDepartment>();
                if (selectedDepartment != null && selectedDepartment.SubDepartments != null)
                {
                    SubDepartments = new ObservableCollection<InventorySubDepartment>(selectedDepartment.SubDepartments);
                }
                // The "All" entry is built here with only a Name. OnSearchInventoryItem compares
                // Name to "All" to decide whether to send a filter id or null.
                SubDepartments.Insert(0, new InventorySubDepartment { Name = "All" });
                SelectedSubDepartment = SubDepartments.First();
                RaisePropertyChanged("SelectedDepartment");
            }
        }


        private bool isEnabledSubDepartment;

        public bool IsEnabledSubDepartment
        {
            get => isEnabledSubDepartment;
            set
            {
                isEnabledSubDepartment = value;
                RaisePropertyChanged("IsEnabledSubDepartment");
            }
        }

        private bool isEnabledCategory;
        public bool IsEnabledCategory
        {
            get => isEnabledCategory;
            set
            {
                isEnabledCategory = value;
                RaisePropertyChanged("IsEnabledCategory");
            }
        }

        /// <summary>
        /// Works like SelectedDepartment one level down: it rebuilds Categories from the chosen
        /// sub-department, puts "All" first and selects it, so every department or sub-department
        /// change ends with category "All".
        /// </summary>
        public InventorySubDepartment SelectedSubDepartment
        {
            get => selectedSubDepartment;
            set
            {
                selectedSubDepartment = value;
                IsEnabledCategory = true;
                Categories = new ObservableCollection<InventoryCategory>();
                if (selectedSubDepartment != null && selectedSubDepartment.Categories != null)
                {
                    Categories = new ObservableCollection<InventoryCategory>(selectedSubDepartment.Categories);
                }
                Categories.Insert(0, new InventoryCategory { Name = "All" });
                SelectedCategory = Categories.First();
                RaisePropertyChanged("SelectedSubDepartment");
            }
        }


        public InventoryCategory SelectedCategory
        {
            get => selectedCategory;
            set
            {
                selectedCategory = value;
                RaisePropertyChanged("SelectedCategory");
            }
        }



        public ObservableCollection<InventoryDepartmentCount> InventoryDepartmentCount
        {
            get => inventoryDepartmentCount;
            set
            {
                inventoryDepartmentCount = value;
                RaisePropertyChanged("InventoryDepartmentCount");
            }
        }


        public ObservableCollection<string> StoreList { get; set; }

        /// <summary>
        /// Nothing runs when the same store is set again. Any real change re-reads the prefix and
        /// recomposes PONumber, so the user-entered digits are kept and only the prefix is swapped.
        /// </summary>
        public string SelectedStore
        {
            get => _selectedStore;
            set
            {
                if (_selectedStore != value)
                {
                    _selectedStore = value;
                    RaisePropertyChanged(nameof(SelectedStore));
                    // When the store changes, update the prefix.
                    UpdatePOInitials();
                    // Refresh the PO number with the new prefix.
                    UpdatePONumber();
                }
            }
        }


        /// <summary>
        /// InitCommand assigns all the command properties as the last step of the constructor, so
        /// they are still null while the earlier constructor steps run.
        /// </summary>
        public ICommand CloseCommand { get; set; }
        public ICommand SubmitCommand { get; set; }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddSearchItemCommand { get; set; }

        public ICommand OpenAddInventoryItemPopUpCommand { get; set; }

        public ICommand CloseAddInventoryItemPopUpCommand { get; set; }

        public ICommand DeleteItemCommand { get; set; }




        /// <summary>
        /// Held in a field so ObjAddInventoryItemPopupViewModel_AfterSave can close the dialog that
        /// OnOpenAddInventoryItemPopUp opened.
        /// </summary>
        public AddInventoryItemPopup objAddInventoryItemPopup;

        public ReceiveItemPrintLablePopup objPrintLabelPopup;


        [Import]
        public IEventAggregator eventAggregator { get; set; }

        /// <summary>
        /// Raised with a null sender and null args after every OK save response, whether the server
        /// accepted or rejected the order.
        /// </summary>
        public event EventHandler AfterAddPurchaseOrder;

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        public ObservableCollection<InventoryProducts> Items
        {
            get => items;
            set
            {
                items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }


        public InventoryProducts SelectedItem
        {
            get => selectedItem;
            set
            {
                selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }


        private bool isSubmitMode = true;
        public PurchaseInvoiceItemPrint PurchaseInvoiceItemPrintQyt
        {
            get => purchaseInvoiceItemPrintQyt;
            set
            {
                purchaseInvoiceItemPrintQyt = value;
                RaisePropertyChanged("PurchaseInvoiceItemPrintQyt");

            }
        }
        public ObservableCollection<Vendor> Vendors
        {
            get => vendors;
            set
            {
                vendors = value;
                RaisePropertyChanged(nameof(Vendors));
            }
        }



        /// <summary>
        /// Every assignment refilters AllProducts, including setting null from Reset, which leaves
        /// the picker with no product list.
        /// </summary>
        public Vendor SelectedVendor
        {
            get => selectedVendor;
            set
            {
                selectedVendor = value;
                RaisePropertyChanged(nameof(SelectedVendor));
                FilterItemsByVendor();

            }
        }

        public ObservableCollection<InventoryProducts> AllProducts
        {
            get => allProducts;
            set
            {
                allProducts = value;
                RaisePropertyChanged(nameof(AllProducts));
            }
        }

        /// <summary>
        /// Builds the picker list from Items. If Items is null or empty, the result is an empty
        /// list. If a vendor is chosen, the result holds products whose Vendor string equals the
        /// vendor's Title, without COMBO or SERV types, sorted by FullName. For example, vendor
        /// Title "Acme" keeps a product with Vendor "Acme" and drops one with Vendor "acme",
        /// because the comparison is exact.
        /// </summary>
        private void FilterItemsByVendor()
        {
            if (Items == null || !Items.Any())
            {
                AllProducts = new ObservableCollection<InventoryProducts>(); // Empty collection
                return;
            }

            if (selectedVendor != null)
            {
                AllProducts = new ObservableCollection<InventoryProducts>(
                    Items.Where(x => x.InventoryType != "COMBO" && x.InventoryType != "SERV" && x.Vendor == selectedVendor.Title)
                         .OrderBy(x => x.FullName)
                );
            }
            else
            {
                // Items are loaded but no vendor is chosen, so the picker receives null rather
                // than a list, and no product can be offered until a vendor is set.
                AllProducts = null;
            }
        }


        /// <summary>
        /// The order lines shown in the grid. LoadPurchaseOrderItems and Reset replace the whole
        /// collection, while the two add paths append to it and OnDeleteItem removes from it.
        /// </summary>
        private ObservableCollection<PurchaseOrderItem> purchaseOrderItems;
        public ObservableCollection<PurchaseOrderItem> PurchaseOrderItems
        {
            get => purchaseOrderItems;
            set
            {
                purchaseOrderItems = value;
                RaisePropertyChanged(nameof(PurchaseOrderItems));
            }
        }

        public ObservableCollection<PurchaseInvoiceItemPrint> PurchaseInvoiceItemsp
        {
            get => purchaseInvoiceItemsp;
            set
            {
                purchaseInvoiceItemsp = value;
                RaisePropertyChanged(nameof(PurchaseInvoiceItemsp));
            }
        }

        /// <summary>
        /// Clears the ordered quantity of the first line only. PurchaseOrderItems must hold at
        /// least one line, or the index throws.
        /// </summary>
        public void set()
        {
            PurchaseOrderItems[0].PurchaseQuantity = null;
        }

        public string PONumber
        {
            get => poNumber;
            set
            {
                poNumber = value;
                RaisePropertyChanged(nameof(PONumber));
            }
        }

        /// <summary>
        /// Every set recomposes PONumber, so typing in the number box and loading a saved order
        /// both keep PONumber in step with the prefix.
        /// </summary>
        public string UserEnteredPONumber
        {
            get => _userEnteredPONumber;
            set
            {
                _userEnteredPONumber = value;
                RaisePropertyChanged(nameof(UserEnteredPONumber));

                // Recalculate PONumber whenever the user-entered portion changes.
                UpdatePONumber();
            }
        }

        /// <summary>
        /// C# string concatenation treats null as empty, so a missing prefix gives just the user
        /// part: a null prefix with "1001" gives "1001", and a prefix "AB" with a null user part
        /// gives "AB".
        /// </summary>
        private void UpdatePONumber()
        {
            //  combine _poInitials with _userEnteredPONumber
            PONumber = POInitials + UserEnteredPONumber;
        }

        /// <summary>
        /// The setter is private, so only UpdatePOInitials, driven by a store change, can change
        /// the prefix.
        /// </summary>
        public string POInitials
        {
            get => _poInitials;
            private set
            {
                _poInitials = value;
                RaisePropertyChanged(nameof(POInitials));
            }
        }

        /// <summary>
        /// Reads the prefix from application settings each time the store changes. The
        /// constructor's first SelectedStore assignment runs it, so the prefix is in place before
        /// InitializeAsync tries to strip it from a saved PO number.
        /// </summary>
        private void UpdatePOInitials()
        {
            POInitials = ApplicationData.Instance.Settings.CourseIdentifiers;
        }


        public string InvoiceNumber
        {
            get => invoiceNumber;
            set
            {
                invoiceNumber = value;
                RaisePropertyChanged(nameof(InvoiceNumber));
            }
        }

        public DateTime? PODate
        {
            get => pODate;
            set
            {
                pODate = value;
                RaisePropertyChanged(nameof(PODate));
            }
        }

        public DateTime? ExpectedShippingDate
        {
            get => _shipDate;
            set
            {
                _shipDate = value;
                RaisePropertyChanged(nameof(ExpectedShippingDate));
            }
        }


        public decimal? SubTotal
        {
            get => subTotal;
            set
            {
                subTotal = value;
                RaisePropertyChanged(nameof(SubTotal));
            }
        }



        private bool isSaveEnabled = true;
        public bool IsSaveEnabled
        {
            get => isSaveEnabled;
            set
            {
                isSaveEnabled = value;
                RaisePropertyChanged(nameof(IsSaveEnabled));
            }
        }





        public long? VendorId
        {
            get => vendorId;
            set
            {
                vendorId = value;
                RaisePropertyChanged(nameof(VendorId));
            }
        }

        public long? Id
        {
            get => id;
            set
            {
                id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }

        public bool IsValidEmail(string email)
        {
            try
            {
                var addr = new System.Net.Mail.MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises this class's own PropertyChanged event for the given name; the properties here
        /// notify through RaisePropertyChanged instead.
        /// </summary>
        private void OnChanged(string prop)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        public InventoryProducts SavedInventoryProduct
        {
            get => _SavedInventoryProduct;
            set
            {
                _SavedInventoryProduct = value;
                RaisePropertyChanged("SavedInventoryProduct");
            }
        }

        /// <summary>
        /// A plain accessor with no change notification; the save callback writes the backing field
        /// directly.
        /// </summary>
        public int IsMessage
        {
            get => isMessage;
            set
            {
                isMessage = value;
            }
        }

        public decimal? TotalQuantityReceived
        {
            get => totalQuantityReceived;
            set
            {
                totalQuantityReceived = value;
                RaisePropertyChanged(nameof(TotalQuantityReceived));
            }
        }

        public decimal? ProductCostTotal
        {
            get => productCostTotal;
            set
            {
                productCostTotal = value;
                RaisePropertyChanged(nameof(ProductCostTotal));
            }
        }

        public decimal? InvoiceTotalAmount
        {
            get => invoiceTotalAmount;
            set
            {
                invoiceTotalAmount = value;
                RaisePropertyChanged(nameof(InvoiceTotalAmount));
            }
        }

        /// <summary>
        /// Holds a comma-separated list of addresses that OnAddPurchaseOrder splits and checks one
        /// by one. It notifies only when the text actually changes.
        /// </summary>
        public string PONotificationEmails
        {
            get => _emailId;
            set
            {
                if (_emailId != value)
                {
                    _emailId = value;
                    RaisePropertyChanged(nameof(PONotificationEmails));
                }
            }
        }

        public string Comment
        {
            get => _comment;
            set
            {
                if (_comment != value)
                {
                    _comment = value;
                    RaisePropertyChanged(nameof(Comment));
                }
            }
        }

        public ObservableCollection<string> Status
        {
            get => status;
            set
            {
                status = value;
                RaisePropertyChanged(nameof(Status));
            }
        }

        /// <summary>
        /// Replaces the status list with four fixed entries. Their order matters: the constructor
        /// and Reset rely on "Initial" being first when they pick a default through FirstOrDefault.
        /// </summary>
        public void StatusGet()
        {
            Status = new ObservableCollection<string>();
            Status.Add("Initial");
            Status.Add("Issued");
            Status.Add("Partial/BackOrdered");
            Status.Add("Closed");
        }

        public string ConfirmationStatus
        {
            get => confirmationstatus;
            set
            {
                confirmationstatus = value;
                RaisePropertyChanged(nameof(ConfirmationStatus));
            }
        }

        public bool IsSaveVisibility
        {
            get => isSaveVisibility;
            set
            {
                isSaveVisibility = value;
                RaisePropertyChanged(nameof(IsSaveVisibility));
            }
        }
        public bool IsSubmitVisibility
        {
            get => isSubmitVisibility;
            set
            {
                isSubmitVisibility = value;
                RaisePropertyChanged(nameof(IsSubmitVisibility));
            }
        }

        public bool IsSubmitMode
        {
            get => isSubmitMode;
            set
            {
                isSubmitMode = value;
                RaisePropertyChanged(nameof(IsSubmitMode));
            }
        }

        public string WindowTitle
        {
            get => _windowTitle;
            set
            {
                _windowTitle = value;
                RaisePropertyChanged(nameof(WindowTitle));
            }
        }


        private bool isAddItemVisibility;

        /// <summary>
        /// Set once in the constructor from the application's Create_Inventory flag. It is true
        /// only when that flag equals zero.
        /// </summary>
        public bool IsAddItemVisibility
        {
            get => isAddItemVisibility;
            set
            {
                isAddItemVisibility = value;
                RaisePropertyChanged(nameof(IsAddItemVisibility));
            }
        }



        /// <summary>
        /// The order of steps matters. The store is set first so the PO prefix exists, then the
        /// status list is built, then the form is filled, then a default status is picked, and the
        /// commands are created last. A null aggregator throws before anything else is set. The
        /// addPurchaseOrderView argument is dereferenced later on the new-order path, so that path
        /// needs a view.
        /// </summary>
        public AddPurchaseOrderViewModel(PurchaseOrder purchaseOrder, AddPurchaseOrderView addPurchaseOrderView, IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
            this.addPurchaseOrderView = addPurchaseOrderView;



            // The store list holds a single entry, the selected course's club name, so it is the
            // only store that can be chosen.
            StoreList = new ObservableCollection<string>();
            // Populate StoreList with club names obtained from your app data.
            StoreList.Add(ApplicationData.Instance.SelectedCourse.Club.ClubName);

            // Show the Add Item button only when inventory creation is allowed
            if (ApplicationData.Instance.Create_Inventory == (byte)0)
            {
                IsAddItemVisibility = true;
            }
            else
            {
                IsAddItemVisibility = false;
            }

            // The backing field starts as null, so this assignment counts as a change and runs
            // UpdatePOInitials and UpdatePONumber immediately.
            SelectedStore = StoreList.FirstOrDefault();
            // The status list must exist before the default-status step below reads its first
            // entry.
            StatusGet();


            if (purchaseOrder != null)
            {
                // Not awaited. InitializeAsync runs synchronously until its first await inside
                // LoadVendors and then returns here, so the constructor finishes while vendors and
                // products are still loading.
                InitializeAsync(purchaseOrder);
            }
            else
            {
                //set current date for po date on page load             

                PODate = DateTime.SpecifyKind(DateTime.Now.Date, DateTimeKind.Unspecified);

                SelectedItem = null;

                PurchaseOrderItems = new ObservableCollection<PurchaseOrderItem>();

                SubTotal = 0;

                // Replaces the search box's default matching with the PLU and name rules of
                // CustomFilteringBehavior.
                addPurchaseOrderView.CompleteBoxSearch.FilteringBehavior = new CustomFilteringBehavior();



            }

            //po status
            if (string.IsNullOrEmpty(ConfirmationStatus))
            {
                // On the edit path this runs before InitializeAsync resumes, so ConfirmationStatus
                // is still empty here and gets "Initial". It is overwritten later with the saved
                // order's Status once loading completes.
                ConfirmationStatus = Status.FirstOrDefault();
            }

            InitCommand();
        }




        /// <summary>
        /// Wires each UI command to its handler. SubmitCommand passes its command parameter through
        /// to OnAddPurchaseOrder, and AddSearchItemCommand is typed for a product list.
        /// </summary>
        private void InitCommand()
        {
            CloseCommand = new DelegateCommand(OnClose);
            SubmitCommand = new DelegateCommand<object>(parameter => OnAddPurchaseOrder(parameter));
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            AddSearchItemCommand = new DelegateCommand<List<InventoryProducts>>(OnAddSearchItem);

            OpenAddInventoryItemPopUpCommand = new DelegateCommand(OnOpenAddInventoryItemPopUp);
            CloseAddInventoryItemPopUpCommand = new DelegateCommand(OnCloseAddInventoryItemPopUp);
            DeleteItemCommand = new DelegateCommand<object>(OnDeleteItem);
        }



        public event EventHandler AfterUpdate;

        /// <summary>
        /// Called only after the server reports status 1, just before the view closes, so
        /// AfterUpdate listeners hear only about successful saves.
        /// </summary>
        private void RaiseAfterUpdate()
        {
            AfterUpdate?.Invoke(this, EventArgs.Empty);
        }





        /// <summary>
        /// Edit purchase order
        /// </summary>
        /// <param name="purchaseOrder"></param>
        public async Task InitializeAsync(PurchaseOrder purchaseOrder)
        {
            // Steps run in order because each one needs the previous result. Vendors and products
            // load before SelectedVendor is set, so the vendor filter has Items to work on.
            // POInitials must already be set so the prefix can be stripped from the saved PO
            // number. Items must be loaded before the lines are mapped, because line details are
            // looked up in Items.
            if (purchaseOrder != null)
            {
                Id = purchaseOrder.Id;
                // The saved store replaces the current one only when the current store name
                // contains it. For example, current "North Club" and saved "North" passes; any
                // other saved value leaves the current store in place.
                if (!string.IsNullOrEmpty(purchaseOrder.Store) && SelectedStore.Contains(purchaseOrder.Store))
                {
                    SelectedStore = purchaseOrder.Store;
                }
                // Load vendors and wait for completion
                await LoadVendors();

                // Find and set SelectedVendor based on VendorId
                VendorId = purchaseOrder.VendorId;
                // No match leaves SelectedVendor null. The setter then runs FilterItemsByVendor
                // against the Items that LoadVendors has already loaded.
                SelectedVendor = Vendors.FirstOrDefault(v => v.Id == VendorId);

                InvoiceNumber = purchaseOrder.InvoiceNumber;

                // Handle PO Number 
                if (!string.IsNullOrEmpty(purchaseOrder.PONumber))
                {
                    // Strips the current prefix so only the user part is editable. For example,
                    // prefix "AB" and saved "AB1001" give UserEnteredPONumber "1001", and PONumber
                    // is recomposed to "AB1001".
                    if (!string.IsNullOrEmpty(POInitials) && purchaseOrder.PONumber.StartsWith(POInitials))
                    {
                        UserEnteredPONumber = purchaseOrder.PONumber.Substring(POInitials.Length);
                    }
                    else
                    {
                        // Fallback: In edit mode the static prefix might not match if settings changed.
                        // In that case, just use the entire number.
                        UserEnteredPONumber = purchaseOrder.PONumber;
                    }
                }
                else
                {
                    UserEnteredPONumber = string.Empty;
                }


                // Plain copies of the saved header fields. Setting ConfirmationStatus here
                // replaces the "Initial" default chosen in the constructor.
                PODate = purchaseOrder.PODate;
                ExpectedShippingDate = purchaseOrder.ExpectedShippingDate;
                PONotificationEmails = purchaseOrder.PONotificationEmails;
                Comment = purchaseOrder.Comment;
                SubTotal = purchaseOrder.Subtotal;
                ConfirmationStatus = purchaseOrder.Status;

                // Wait for items to load
                await LoadItems();

                // Populate purchase order items
                LoadPurchaseOrderItems(purchaseOrder.Items);
            }
            else
            {
                SelectedItem = null;

                PurchaseOrderItems = new ObservableCollection<PurchaseOrderItem>();

                SubTotal = 0;

                addPurchaseOrderView.CompleteBoxSearch.FilteringBehavior = new CustomFilteringBehavior();


            }
        }

        /// <summary>
        /// Rebuilds the grid lines from the saved order. Quantities, costs, notes and barcode flags
        /// come from the saved line. PLU, current unit cost, selling price and barcode are looked
        /// up live in Items by CourseFoodItemDetailId, so they show today's catalog values. A
        /// product that is missing from Items gives null for these fields, except selling price,
        /// which becomes 0. poItems must not be null.
        /// </summary>
        private void LoadPurchaseOrderItems(List<PurchaseOrderItem> poItems)
        {
            PurchaseOrderItems = new ObservableCollection<PurchaseOrderItem>(
                poItems.Select(item => new PurchaseOrderItem
                {
                    Id = item.Id,
                    Title = item.Title,
                    PLU = Items?.FirstOrDefault(i => i.ID == item.CourseFoodItemDetailId)?.PLU,
                    CourseFoodItemDetailId = item.CourseFoodItemDetailId,
                    PurchaseQuantity = item.PurchaseQuantity,
                    InStockQuantity = item.InStockQuantity,
                    TotalQuantity = item.TotalQuantity,
                    ProductCost = item.ProductCost,
                    UnitCost = item.UnitCost,
                    CurrentUnitCost = Items?.FirstOrDefault(i => i.ID == item.CourseFoodItemDetailId)?.PurchasePrice,
                    SellingPrice = Items?.FirstOrDefault(i => i.ID == item.CourseFoodItemDetailId)?.SellingPrice ?? 0, // Fetch from Items
                    NewCost = item.NewCost,
                    IsCheckedCheckBox = item.IsCheckedCheckBox,
                    IsEnableBarcode = item.IsEnableBarcode,
                    BarcodeType = item.BarcodeType,
                    Barcode = Items?.FirstOrDefault(i => i.ID == item.CourseFoodItemDetailId)?.Barcode,
                    Notes = item.Notes,
                })
            );

            // Disable vendor selection if there are items in the purchase order
            if (PurchaseOrderItems.Count > 0)
            {
                // A loaded order with lines keeps the vendor locked, which matches the rule used
                // when lines are added by hand.
                IsVendorSelectionEnabled = false;
            }
        }






        /// <summary>
        /// Asks for confirmation, then asks the server to delete the inventory product. obj must be
        /// an InventoryProducts, or reading ID throws. A Status of 1 in the body means the deletion
        /// worked; the code shows an alert and reruns the search. Any other Status means the
        /// product has orders, and the user is told so.
        /// </summary>
        private void OnDeleteInventoryItem(object obj)
        {
            if (MessageBox.Show("Are you sure you want to delete Item?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {

                POSDataAccess.DeleteInventoryItem(new
                {
                    id = (obj as InventoryProducts).ID
                },
                (xx) =>
                {
                    // An unauthorized response logs the user out and skips all further handling,
                    // including the refresh event.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var content = xx.Content;
                        var xxx = Newtonsoft.Json.JsonConvert.DeserializeObject<RootObject>(content);
                        if (xxx.Status==1)
                        {
                            // The callback can run off the UI thread, so alerts are posted to the
                            // dispatcher.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AlertManager.ShowAlert("Item Deleted sucessfully");
                            }));
                            OnSearchInventoryItem();
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                RadWindow.Alert("Error: Item can not be deleted as orders have been placed here already");
                            }));
                        }
                        // Published for any HTTP OK reply, including a deletion the server
                        // refused, so inventory menus refresh either way.
                        eventAggregator.GetEvent<EventRefreshInventoryMenuItems>().Publish(true);
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage();
                    }
                });
            }
        }

        private bool isSearch;
        public bool IsSearch
        {
            get => isSearch;
            set
            {
                isSearch = value;
                RaisePropertyChanged(nameof(IsSearch));
            }
        }

        /// <summary>
        /// Sends the current search term and the department, sub-department and category filters.
        /// An "All" selection becomes an empty department name or a null id. For example,
        /// department "Grocery" with sub-department and category both "All" sends departmentName
        /// "Grocery" with null ids. SelectedDepartment, SelectedSubDepartment and SelectedCategory
        /// must all be set, as LoadProducts does, or the Name checks throw.
        /// </summary>
        private void OnSearchInventoryItem()
        {
            IsBusy = true;
            object dep = null;
            object cat = null;
            IsSearch = true;

            if (SelectedSubDepartment.Name != "All")
                dep = SelectedSubDepartment.ID;
            else
                dep = null;
            if (SelectedCategory.Name != "All")
                cat = selectedCategory.ID;
            else
                cat = null;


            POSDataAccess.SearchProducts(new
            {
                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                searchTerm = SearchTerm,
                departmentName = SelectedDepartment.Name != "All" ? SelectedDepartment.Name : string.Empty,
                subDepartmentId = dep,
                categoryId = cat,
            }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var content = xx.Content;
                    var inventoryByDep = Newtonsoft.Json.JsonConvert.DeserializeObject<InventoryManagementResponseBody>(content);
                    // The search result replaces Products wholesale; Departments and the counts
                    // are left as they were.
                    Products = new ObservableCollection<InventoryProducts>(inventoryByDep.Record.Products);
                    IsBusy = false;
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage();
                }
            });



        }


        private void OnCloseAddInventoryItemPopUp()
        {
            IsAddInventoryItemPopUp = false;
        }
        /// <summary>
        /// Opens the add-product dialog modally, so execution waits at ShowDialog until the dialog
        /// closes. The AfterSave handler is attached before the dialog is shown so a save can close
        /// it. After the dialog closes, a product saved in it is offered as a new order line, and
        /// the catalog is reloaded so the new product shows up in Items and the vendor-filtered
        /// picker.
        /// </summary>
        public async void OnOpenAddInventoryItemPopUp()
        {
            objAddInventoryItemPopup = new AddInventoryItemPopup(eventAggregator);
            objAddInventoryItemPopup.Owner = Application.Current.MainWindow;
            AddInventoryItemPopupViewModel objAddInventoryItemPopupViewModel = objAddInventoryItemPopup.viewModel;
            objAddInventoryItemPopup.viewModel.AfterSave += ObjAddInventoryItemPopupViewModel_AfterSave;
            objAddInventoryItemPopup.ShowDialog();


            // The view model reference taken before ShowDialog is read here, after the dialog has
            // closed, to get whatever product the dialog saved.
            SavedInventoryProduct = objAddInventoryItemPopupViewModel.SavedInventoryProduct;
            if (SavedInventoryProduct != null)
            {
                OnAddNewItemInInventory();


                //Refresh Newly Added Item in Inventory
                await LoadItems();

            }
        }

        /// <summary>
        /// Checks run in this order and the first failure wins: a duplicate title already on the
        /// order, a vendor that differs from the selected one, then an empty vendor. With no vendor
        /// selected, a product with a null Vendor passes the mismatch test, because null equals
        /// null, and is stopped by the empty-vendor check. A product with Vendor "" fails the
        /// mismatch test first. SavedInventoryProduct is cleared only when the line is added.
        /// </summary>
        public void OnAddNewItemInInventory()
        {
            // Disable the button to prevent multiple clicks
            IsAddItemEnabled = false;

            // Check if the item already exists
            if (PurchaseOrderItems.Any(x => x.Title == SavedInventoryProduct.Name))
            {
                System.Windows.Forms.MessageBox.Show("Item already exist", "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }

            // Check if the vendor matches
            else if (SavedInventoryProduct.Vendor != selectedVendor?.Title)
            {
                System.Windows.Forms.MessageBox.Show("New Item vendor is not matched with the PO vendor", "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }

            // Check if the vendor is empty
            else if (string.IsNullOrEmpty(SavedInventoryProduct.Vendor))
            {
                System.Windows.Forms.MessageBox.Show("Item without vendor is not valid for PO", "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }

            // Add the item to the collection if all checks pass
            else
            {
                // A product just created has no stock, so in-stock starts at 0. Total quantity and
                // the cost fields are left for the user to fill in the grid.
                PurchaseOrderItems.Add(new PurchaseOrderItem
                {
                    CourseFoodItemDetailId = SavedInventoryProduct.ID,
                    Title = SavedInventoryProduct.Name,
                    InStockQuantity = 0,
                    PLU = SavedInventoryProduct.PLU,

                    // Added these three proeprties so that they will be mapped and visible in the Add PO grid
                    Barcode = SavedInventoryProduct.Barcode,
                    BarcodeType = SavedInventoryProduct.BarcodeType,
                    SellingPrice = SavedInventoryProduct.SellingPrice
                });

                // Clear the saved item reference
                SavedInventoryProduct = null;
            }

            // Re-enable the button after processing
            IsAddItemEnabled = true;
        }

        /// <summary>
        /// The popup passes a bool as sender, not the source object. True means the save worked, so
        /// the product catalog is reloaded and the dialog is closed, which lets ShowDialog in
        /// OnOpenAddInventoryItemPopUp return. Any sender that is not a bool makes the cast throw.
        /// </summary>
        private void ObjAddInventoryItemPopupViewModel_AfterSave(object sender, EventArgs e)
        {
            if ((bool)sender == true)
            {
                LoadProducts();
                objAddInventoryItemPopup.Close();
            }
        }

        private void OnClose()
        {
            addPurchaseOrderView.Close();

        }
        /// <summary>
        /// LoadVendors finishes by awaiting LoadItems, so one load fills both the vendor list and
        /// the product list.
        /// </summary>
        private async void OnViewLoaded()
        {
            GetClubs();
            await LoadVendors();


        }

        /// <summary>
        /// Fetches the club's catalog and fills Products, the department cascade and the
        /// per-department counts. The counts loop over the server's department list, not over
        /// Departments, so the inserted "All" entry gets no count. For example, departments A and B
        /// with products in A, A and B give A:2 and B:1. Products whose department is not in the
        /// list are not counted.
        /// </summary>
        public void LoadProducts()
        {
            IsBusy = true;
            POSDataAccess.GetProducts(new
            {
                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId
            },
            (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // All parsing and collection replacement run on the dispatcher, because the
                    // bound collections belong to the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var content = xx.Content;
                        var inventoryByDep = Newtonsoft.Json.JsonConvert.DeserializeObject<InventoryManagementResponseBody>(content);
                        if (inventoryByDep.Record != null)
                        {
                            Products = new ObservableCollection<InventoryProducts>(inventoryByDep.Record.Products);
                            Departments = new ObservableCollection<InventoryDepartment>(inventoryByDep.Record.Departments);
                            Departments.Insert(0, new InventoryDepartment { Name = "All" });
                            // Selecting "All" here runs the setter cascade, which leaves
                            // sub-department and category both on "All".
                            SelectedDepartment = Departments.First();


                            List<InventoryDepartmentCount> inventoryDepartmentCounts = new List<InventoryDepartmentCount>();
                            foreach (var department in inventoryByDep.Record.Departments)
                            {
                                inventoryDepartmentCounts.Add(new InventoryDepartmentCount
                                {
                                    Key = department.Name,
                                    Value = Products.Where(x => x.Department == department.Name).Count()
                                });
                            }
                            InventoryDepartmentCount = new ObservableCollection<InventoryDepartmentCount>(inventoryDepartmentCounts);

                            IsBusy = false;
                        }

                        IsBusy = false;
                    }));


                }
                else
                {
                    HandleUnprocessableResponseErrorMessage();
                }
            });
        }

        /// <summary>
        /// Turns the callback-based GetProducts into an awaitable task. Every callback path
        /// completes the task source: false on unauthorized or a non-OK status, true after Items is
        /// rebuilt, or an exception if parsing fails. Callers such as InitializeAsync can then rely
        /// on Items once the await returns. The bool result is not read; the await only waits. An
        /// exception set on the task is rethrown at the await and shown by the outer catch.
        /// </summary>
        public async Task LoadItems()
        {
            try
            {

                IsAddItemEnabled = false;
                IsBusy = true;


                // The task source is completed only by the callback, so the await below lasts
                // until the server answers.
                var tcs = new TaskCompletionSource<bool>(); // To wait until the task is done

                POSDataAccess.GetProducts(new
                {
                    clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId
                },
                    (xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            tcs.SetResult(false);
                            return;
                        }

                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                try
                                {
                                    var content = xx.Content;

                                    var inventoryByDep = Newtonsoft.Json.JsonConvert.DeserializeObject<InventoryManagementResponseBody>(content);

                                    if (inventoryByDep?.Record?.Products != null)
                                    {
                                        // Combo and service products can never become order lines.
                                        // The picker re-sorts by FullName after filtering, so this
                                        // Name sort mainly affects lookups in Items.
                                        Items = new ObservableCollection<InventoryProducts>(
                                            inventoryByDep.Record.Products
                                                .Where(x => x.InventoryType != "COMBO" && x.InventoryType != "SERV")
                                                .OrderBy(x => x.Name)
                                        );

                                        // Filter items based on the selected vendor
                                        FilterItemsByVendor();
                                    }

                                    // Completed only after Items and AllProducts are updated, so
                                    // code that resumes after the await sees the new data.
                                    tcs.SetResult(true); // Indicate the task has completed
                                }
                                catch (Exception ex)
                                {
                                    tcs.SetException(ex); // Indicate an error occurred
                                }
                                finally
                                {
                                    IsBusy = false;
                                    IsAddItemEnabled = true;

                                }
                            }));
                        }
                        else
                        {
                            // A non-OK response shows no message here; it only restores the flags
                            // and completes the task with false.
                            IsBusy = false;
                            IsAddItemEnabled = true;


                            tcs.SetResult(false); // Indicate the task has completed without success
                        }
                    });

                // Wait for the asynchronous task to complete
                await tcs.Task;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                IsBusy = false;
                IsAddItemEnabled = true;

            }
        }
        /// <summary>
        /// Loads the vendor list and then the product catalog, so awaiting this method waits for
        /// both. The whole callback, including the status checks, runs on the dispatcher. A reply
        /// with Status other than 1, or with no vendors, leaves an empty list and shows the
        /// server's message if there is one. The false result from a failed call is not inspected,
        /// so LoadItems still runs after it; only an exception skips it.
        /// </summary>
        public async Task LoadVendors()
        {
            try
            {
                IsBusy = true;

                var tcs = new TaskCompletionSource<bool>(); // To wait until the task is done

                POSDataAccess.GetVendorsForInvoice(ApplicationData.Instance.SelectedCourse.Club.ClubId, (x) =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            if (x.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                LogoutonUnAuthorizedAccess();
                                tcs.SetResult(false);
                                return;
                            }

                            if (x.StatusCode == HttpStatusCode.OK)
                            {
                                var content = x.Content;

                                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<VendorResponseBody>(content);

                                if (result.Status == 1 && result.Record?.Vendors != null)
                                {
                                    Vendors = new ObservableCollection<Vendor>(result.Record.Vendors);
                                }
                                else
                                {
                                    Vendors = new ObservableCollection<Vendor>();
                                    if (!string.IsNullOrEmpty(result.Message))
                                    {
                                        System.Windows.Forms.MessageBox.Show(result.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                                    }
                                }

                                tcs.SetResult(true); // Indicate the task has completed
                            }
                            else
                            {
                                MessageBox.Show("Something went wrong while loading vendors.");

                                tcs.SetResult(false); // Indicate the task has completed without success
                            }
                        }
                        catch (Exception ex)
                        {
                            tcs.SetException(ex); // Indicate an error occurred
                        }
                        finally
                        {
                            IsBusy = false;
                        }
                    }));
                });
                // Exceptions set on the task source surface here and go to the catch below, which
                // skips the item load.
                await tcs.Task; // Wait for the vendors to be loaded
                await LoadItems(); // Wait for the items to be loaded
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                IsBusy = false;
            }
        }


        /// <summary>
        /// Add Multiple Items
        /// </summary>
        /// <param name="selectedItem"></param>
        public void OnAddSearchItem(List<InventoryProducts> selectedItem)
        {
            // Disable the button to prevent multiple clicks
            IsAddItemEnabled = false;

            // The list passed by AddSearchItemCommand is not read; the new line comes from
            // SelectedItem. The collection is created on first use, since the edit path may not
            // have set one yet.
            if (PurchaseOrderItems == null)
            {
                PurchaseOrderItems = new ObservableCollection<PurchaseOrderItem>();
            }

            // Nothing is selected in the picker, so the user is warned, the add button is
            // re-enabled and the method returns.
            if (SelectedItem == null)
            {
                System.Windows.Forms.MessageBox.Show("Please select an item.", "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                IsAddItemEnabled = true;
                return;
            }

            List<InventoryProducts> items = new List<InventoryProducts>();

            if (SelectedItem != null)
            {
                items.Add(SelectedItem);
            }

            foreach (var item in items)
            {
                // Both in-stock and total quantity start from the product's current quantity cast
                // to long. If the quantity has a fraction, the cast drops it, so 12.7 becomes 12.
                // Purchase quantity and unit cost are left empty for the user; OnAddPurchaseOrder
                // rejects the order until they are filled. Unlike OnAddNewItemInInventory, there
                // is no duplicate-title check here.
                PurchaseOrderItems.Add(new PurchaseOrderItem
                {
                    CourseFoodItemDetailId = item.ID,
                    Title = item.Name ?? string.Empty,
                    InStockQuantity = item.Quantity.HasValue ? (long)item.Quantity : (long?)null,
                    TotalQuantity = item.Quantity.HasValue ? (long)item.Quantity : (long?)null,
                    CurrentUnitCost = item.PurchasePrice,
                    PLU = item.PLU,
                    Barcode = item.Barcode,
                    BarcodeType = item.BarcodeType,
                    SellingPrice = item.SellingPrice,
                    Notes = string.Empty,
                    
                });
            }

            // From now on the vendor cannot change while lines exist, so every line stays from the
            // same vendor.
            IsVendorSelectionEnabled = false; // Disable vendor selection after adding items

            // Reset the selected item after adding it to the list
            SelectedItem = null;
            IsAddItemEnabled = true;

            // Check if addPurchaseOrderView is not null before calling the Calculatetotals method.
            if (addPurchaseOrderView != null)
            {
                // The view computes the displayed totals from the grid, so it is asked to
                // recalculate after each line change.
                addPurchaseOrderView.CalculateTotals();
            }
        }

        /// <summary>
        /// Delete Item in PurchaseOrderItems
        /// </summary>
        /// <param name="obj"></param>
        public void OnDeleteItem(object obj)
        {
            // An argument that is not a PurchaseOrderItem becomes null, and Remove then finds
            // nothing and changes nothing.
            PurchaseOrderItem purchaseOrderItem = obj as PurchaseOrderItem;

            PurchaseOrderItems.Remove(purchaseOrderItem);


            // When the last line is removed, the vendor is unlocked so a different vendor can be
            // chosen.
            if (PurchaseOrderItems.Count == 0)
            {
                IsVendorSelectionEnabled = true; // Re-enable vendor selection
            }
            addPurchaseOrderView.CalculateTotals();
        }

        /// <summary>
        /// Checks the form in two stages. Header checks collect every problem into one message.
        /// Line checks then stop at the first bad line, either by throwing into the catch below or
        /// by returning. The subtotal is then recomputed and the order is posted. On status 1 the
        /// form is reset and the window closed; otherwise the server's message is shown and the
        /// form is kept.
        /// </summary>
        public void OnAddPurchaseOrder(object parameter)
        {


            try
            {
                // Save is disabled for the whole attempt. Every exit path (validation failure, a
                // bad cost, the catch and each response branch) turns it back on.
                IsSaveEnabled = false;

                // Validation
                StringBuilder errorMessages = new StringBuilder();

                // Ensure vendor is selected
                if (SelectedVendor == null)
                {
                    errorMessages.AppendLine("- Please Select Vendor.");
                }


                // Ensure at least one item is in the purchase order
                if (PurchaseOrderItems.Count == 0)
                {
                    errorMessages.AppendLine("- Please add at least one item.");

                }
                // The user-entered part is checked, not PONumber, so the prefix alone does not
                // count as a PO number.
                if (string.IsNullOrEmpty(UserEnteredPONumber))
                {
                    errorMessages.AppendLine("- Please add PO Number.");

                }

                // Validate dates
                if (!PODate.HasValue)
                {
                    errorMessages.AppendLine("- Please select PO Date.");
                }
                // Only a PO date later than the ship date is rejected, and equal dates pass. For
                // example, a PO dated the 5th with shipping on the 3rd fails. A missing ship date
                // skips the check.
                if (PODate.HasValue && ExpectedShippingDate.HasValue && PODate > ExpectedShippingDate)
                {
                    errorMessages.AppendLine("- PO Date must be earlier than Ship Date.");

                }


                // Validate status
                if (ConfirmationStatus == null)
                {
                    errorMessages.AppendLine("- Please select Status.");

                }


                if (!string.IsNullOrWhiteSpace(PONotificationEmails))
                {
                    var emails = PONotificationEmails.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var email in emails)
                    {
                        var trimmedEmail = email.Trim();
                        if (!IsValidEmail(trimmedEmail))
                        {
                            errorMessages.AppendLine("- Invalid email address: " + trimmedEmail);
                        }
                    }
                }

                if (errorMessages.Length > 0)
                {
                    System.Windows.Forms.MessageBox.Show("Please fix the following errors:\n\n" + errorMessages.ToString(), "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    IsSaveEnabled = true;
                    return;
                }





                // The subtotal is rebuilt from the lines here, so the value sent to the server
                // does not depend on what the view last displayed.
                SubTotal = 0;

                for (int i = 0; i < PurchaseOrderItems.Count; i++)
                {
                    // Convert.ToString turns a null quantity into an empty string, so an unfilled
                    // quantity throws. The message is shown by the catch below.
                    if (string.IsNullOrWhiteSpace(System.Convert.ToString(PurchaseOrderItems[i].PurchaseQuantity)))
                    {
                        throw new Exception("Unable to Submit Input Purchase Order:- Ordered Qty is Empty");
                    }
                    if (string.IsNullOrWhiteSpace(System.Convert.ToString(PurchaseOrderItems[i].UnitCost)))
                    {
                        throw new Exception("Unable to Submit Input Purchase Order:- Ordered Unit Cost is Empty");
                    }

                    // Ensure proper decimal format (Decimal places)
                    var unitCostString = Convert.ToString(PurchaseOrderItems[i].UnitCost);
                    // Counts the digits after the first '.' in the cost text. For example, 12.345
                    // gives 3 and is rejected, 12.5 gives 1, and 12 gives 0. This check returns
                    // instead of throwing, so the lines after it are not checked.
                    var decimalParts = unitCostString.Split('.');
                    int? decimalCount = decimalParts.Count() >= 2 ? decimalParts[1]?.Length : 0;

                    if ((decimalCount > 2) || (PurchaseOrderItems[i].UnitCost == null))
                    {
                        MessageBox.Show("Please enter Valid Received Unit Cost", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                        IsSaveEnabled = true;
                        return;
                    }

                    if (PurchaseOrderItems[i].NewCost < 0)
                    {
                        throw new Exception("Unable to Submit Input Purchase Order:- New Item Cost is Invalid");
                    }
                    // A negative quantity is allowed as long as it does not take stock below zero.
                    // For example, with 5 in stock, -3 passes (5 - 3 = 2) but -6 fails (-1). If
                    // InStockQuantity is null the sum is null, the comparison is false, and the
                    // line passes.
                    if (PurchaseOrderItems[i].PurchaseQuantity < 0)
                    {
                        if (PurchaseOrderItems[i].PurchaseQuantity + PurchaseOrderItems[i].InStockQuantity < 0)
                        {
                            throw new Exception("Unable to Submit Input Purchase Order:- Received Quantity is Invalid");
                        }
                    }
                    // Accumulates quantity times unit cost. For example, lines of 3 × 4.50 and 2 ×
                    // 10 give a subtotal of 33.50.
                    SubTotal = SubTotal + (System.Convert.ToDecimal(PurchaseOrderItems[i].PurchaseQuantity) * System.Convert.ToDecimal(PurchaseOrderItems[i].UnitCost));

                }
                if (SelectedVendor != null)
                {
                    VendorId = SelectedVendor.Id;
                }
                //Add/Update PurchaseOrder

                IsBusy = true;

                // Id decides the action: null sends a new order, and a value updates the saved
                // one. Total is sent equal to Subtotal, and the lines are sent as they sit in the
                // grid.
                POSDataAccess.AddPurchaseOrder(
                    new
                    {
                        Id = Id,  //long?
                        VendorId,  //  long?
                        PONumber, //string
                        Store = SelectedStore, //string    
                        PODate,  // DateTime?
                        ExpectedShippingDate, // DateTime?
                        PONotificationEmails, //string
                        Comment, //string
                        Subtotal = SubTotal, // decimal?
                        Status = ConfirmationStatus, // string
                        Total = SubTotal,  //  decimal?
                        ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,  // Long
                        items = PurchaseOrderItems, //PO Items
                    },
                    (xx) =>
                    {
                        // An unauthorized reply logs the user out and returns without touching the
                        // busy or save flags.
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }

                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {

                                var content = xx.Content;

                                JObject jsonObject = JObject.Parse(content);
                                // Reads Status and Message from the top level of the response
                                // JSON; a status of 1 means the server accepted the order.
                                long status = long.Parse(jsonObject.SelectToken("Status").Value<JValue>().ToString());
                                string Message = jsonObject.SelectToken("Message").Value<JValue>().ToString();
                                isMessage = 1;

                                if (status == 1)
                                {
                                    AlertManager.ShowAlert(Message);
                                    // Reset runs before the window closes, so the form is cleared
                                    // even if AfterAddPurchaseOrder handlers read this view model.
                                    Reset();
                                }
                                else
                                {
                                    MessageBox.Show(Message, "Information", MessageBoxButton.OK, MessageBoxImage.Information);

                                }

                                // Listeners hear about both accepted and rejected saves; only
                                // AfterUpdate, raised below, is limited to success.
                                AfterAddPurchaseOrder?.Invoke(null, null);
                                IsBusy = false;
                                IsSaveEnabled = true;

                                // Close The Window
                                if (status == 1)
                                {
                                    // Raised before Close so AfterUpdate listeners run while the
                                    // view is still open.
                                    RaiseAfterUpdate();
                                    addPurchaseOrderView.Close();
                                }
                                



                            }));
                        }

                        else
                        {
                            // Any other status is a failed save, so the error is shown and
                            // listeners are not told of an update.
                            IsBusy = false;
                            IsSaveEnabled = true;
                            HandleUnprocessableResponseErrorMessage();
                        }
                    });
            }
            catch (Exception ex)
            {
                // Catches the per-line validation throws above as well as failures while building
                // or sending the request. Those exceptions are raised before any server call, so
                // the message shown is the validation text.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

                IsBusy = false;
                IsSaveEnabled = true;


            }
        }




        /// <summary>
        /// Puts the form back to a blank order and unlocks the vendor. Setting SelectedVendor to
        /// null runs the filter, so the picker is emptied. Setting UserEnteredPONumber to ""
        /// recomposes PONumber to the prefix alone. The status list is rebuilt but
        /// ConfirmationStatus is left null, so a later save needs a status chosen again.
        /// </summary>
        private void Reset()
        {
            Id = null;
            VendorId = null;
            InvoiceNumber = null;
            PODate = null;
            ExpectedShippingDate = null;

            PONotificationEmails = "";
            Comment = "";

            SelectedItem = null;
            SelectedVendor = null;

            Status = null;
            PONumber = "";
            SubTotal = 0;
            SubTotal = null;
            UserEnteredPONumber = "";
            InvoiceTotalAmount = null;
            TotalQuantityReceived = null;

            // A new collection replaces the old one, so the grid drops all lines.
            PurchaseOrderItems = new ObservableCollection<PurchaseOrderItem>();
            StatusGet();

            ConfirmationStatus = null;

            IsVendorSelectionEnabled = true; // Re-enable vendor selection
        }


        public void GetClubs()
        {
            var club = ApplicationData.Instance.SelectedCourse.Club;
        }

        /// <summary>
        /// Rows that are scrolled out of view may have no container because of virtualization, so
        /// ContainerFromIndex returns null for them. The grid is then laid out, the item is
        /// scrolled into view so a row is generated, and the lookup is tried once more. The result
        /// can still be null, and index must be within the grid's Items.
        /// </summary>
        public DataGridRow GetRow(int index)
        {
            var row = (DataGridRow)addPurchaseOrderView.dataGrid.ItemContainerGenerator.ContainerFromIndex(index);
            if (row == null)
            {
                // May be virtualized, bring into view and try again.
                addPurchaseOrderView.dataGrid.UpdateLayout();
                addPurchaseOrderView.dataGrid.ScrollIntoView(addPurchaseOrderView.dataGrid.Items[index]);
                row = (DataGridRow)addPurchaseOrderView.dataGrid.ItemContainerGenerator.ContainerFromIndex(index);


            }
            return row;
        }
        /// <summary>
        /// Searches the visual tree depth first and returns the first descendant of type T,
        /// checking each child before going into its children. It returns null when nothing
        /// matches.
        /// </summary>
        public T GetVisualChild<T>(Visual parent) where T : Visual
        {

            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }

                if (child != null)
                {
                    break;
                }

            }

            return child;

        }

        /// <summary>
        /// The data-load entry point runs the same vendor and product load as the view's loaded
        /// command.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            OnViewLoaded();
        }

        /// <summary>
        /// Matching rules for the product search box, all case-insensitive through ToLower. Empty
        /// text or a single character matches nothing. Exactly two characters match on PLU only.
        /// Three or more characters match on name or PLU, skipping whichever field is empty. Every
        /// entry in items must be an InventoryProducts, or the casts return null and the property
        /// reads throw.
        /// </summary>
        public class CustomFilteringBehavior : FilteringBehavior
        {
            public ObservableCollection<InventoryProducts> Items { get; private set; }

            public override IEnumerable<object> FindMatchingItems(string searchText, IList items, IEnumerable<object> escapedItems, string textSearchPath, TextSearchMode textSearchMode)
            {
                if (string.IsNullOrEmpty(searchText))
                {
                    return new List<InventoryProducts>();
                }

                // With two characters only the PLU is searched. For example, "ab" matches PLU
                // "XAB1" but not a product named "Abbey" whose PLU lacks "ab".
                if (searchText.Length == 2)
                {
                    IList<InventoryProducts> list1 = new List<InventoryProducts>();
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (!string.IsNullOrEmpty((items[i] as InventoryProducts).PLU) && (items[i] as InventoryProducts).PLU.ToLower().Contains(searchText.ToLower()))
                        {
                            list1.Add((items[i] as InventoryProducts));
                        }
                    }

                    return list1;
                }


                if (searchText.Length >= 3)
                {
                    IList<InventoryProducts> list1 = new List<InventoryProducts>();
                    for (int i = 0; i < items.Count; i++)
                    {
                        // The three branches together mean "name or PLU contains the text", so a
                        // product with only one of the two fields set can still match on that
                        // field.
                        if (!string.IsNullOrEmpty((items[i] as InventoryProducts).PLU) && !string.IsNullOrEmpty((items[i] as InventoryProducts).Name))
                        {
                            if ((items[i] as InventoryProducts).Name.ToLower().Contains(searchText.ToLower())
                                || (items[i] as InventoryProducts).PLU.ToLower().Contains(searchText.ToLower()))
                            {
                                list1.Add((items[i] as InventoryProducts));
                            }
                        }
                        else if (!string.IsNullOrEmpty((items[i] as InventoryProducts).Name))
                        {
                            if ((items[i] as InventoryProducts).Name.ToLower().Contains(searchText.ToLower()))
                            {
                                list1.Add((items[i] as InventoryProducts));
                            }
                        }
                        else if (!string.IsNullOrEmpty((items[i] as InventoryProducts).PLU)
                            && (items[i] as InventoryProducts).PLU.ToLower().Contains(searchText.ToLower()))
                        {
                            list1.Add((items[i] as InventoryProducts));
                        }
                    }

                    return list1;
                }

                // Only a single character can reach this point, and it returns an empty list, so
                // suggestions start at two characters.
                return new List<InventoryProducts>();
            }
        }


    }
}
