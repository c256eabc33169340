/*
 * Drives a window that receives stock against one purchase order and records it as a vendor
 * invoice. The constructor starts InitializeAsync, which awaits the product load into Items, then
 * the vendor load, and then selects the order's vendor. The first successful product response also
 * requests the order's open lines, which are matched against Items and appended to
 * PurchaseOrderReceiveItems. Further lines come from the product search (AllProducts, narrowed by
 * SelectedVendor) or from a product created in the add-item popup, and rows can be removed,
 * printed as barcode labels, or validated and posted as one invoice request. Server calls go
 * through POSDataAccess with response callbacks, most collection updates are queued on the
 * application dispatcher, and the owning window (poreceiveInventoryInvoice) supplies the grid,
 * closes the view and recalculates totals after lines change.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.DialogWindows.Settings;
using POSApp.Events;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels.Settings.PurchaseOrders;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Printing;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;
using ZXing;
using FileHelpers;
using Telerik.Windows.Controls;
using POSApp.Helpers;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The parameterless constructor assigns nothing, so an instance made with it has no commands,
    /// no line collection and no owning window; the receive flow needs the three-argument
    /// constructor.
    /// </summary>
    public class POReceiveInventoryInvoiceViewModel : ViewModelBase

    {
        /// <summary>
        /// Filled by MEF when the instance is composed through it; neither constructor assigns
        /// these two.
        /// </summary>
        [Import] public IRegionManager RegionManager { get; set; }
        [Import] public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// Sent unchanged as SearchTerm in the OnSearchInventoryItem request, together with the
        /// department, sub-department and category filters.
        /// </summary>
        private string searchTerm;
        public string SearchTerm
        {
            get
            {
                return searchTerm;
            }

            set
            {
                searchTerm = value;
                RaisePropertyChanged("SearchTerm");
            }
        }

        /// <summary>
        /// Cleared by OnCloseAddInventoryItemPopUp; the add-item popup opened by
        /// OnOpenAddInventoryItemPopUp is a modal window and does not read this flag.
        /// </summary>
        private bool isAddInventoryItemPopUp;
        public bool IsAddInventoryItemPopUp
        {
            get
            {
                return isAddInventoryItemPopUp;
            }

            set
            {
                isAddInventoryItemPopUp = value;
                RaisePropertyChanged("IsAddInventoryItemPopUp");
            }
        }

        /// <summary>
        /// Set to true by the SelectedDepartment setter on every selection, including the "All"
        /// placeholder and null.
        /// </summary>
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

        /// <summary>
        /// Set to true by the SelectedSubDepartment setter, which also runs on every department
        /// change, because that setter selects a sub-department.
        /// </summary>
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

        /// <summary>
        /// Product list for the inventory search (LoadProducts, OnSearchInventoryItem); the receive
        /// lines are built from Items and AllProducts instead.
        /// </summary>
        private ObservableCollection<InventoryProducts> products;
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

        /// <summary>
        /// Server departments with an "All" entry that LoadProducts inserts at index 0.
        /// </summary>
        private ObservableCollection<InventoryDepartment> departments;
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

        /// <summary>
        /// Rebuilt by the SelectedDepartment setter, with an "All" entry always at index 0.
        /// </summary>
        private ObservableCollection<InventorySubDepartment> subDepartments;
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

        /// <summary>
        /// Rebuilt by the SelectedSubDepartment setter, with an "All" entry always at index 0.
        /// </summary>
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

        private InventoryDepartment selectedDepartment;
        public InventoryDepartment SelectedDepartment
        {
            get
            {
                return selectedDepartment;
            }

            // Changing the department cascades. The sub-department list is rebuilt and its "All"
            // entry is selected, and that selection rebuilds and resets the category list. For
            // example, a department with sub-departments A and B gives SubDepartments [All, A, B],
            // SelectedSubDepartment All, and Categories with "All" first. The SelectedDepartment
            // notification is raised only after the cascade has finished.
            set
            {
                selectedDepartment = value;
                IsEnabledSubDepartment = true;
                // An empty collection is assigned first, so a null department, or one whose
                // SubDepartments is null, still ends up with a list holding just the "All" entry.
                SubDepartments = new ObservableCollection<InventorySubDepartment>();
                if (selectedDepartment != null && selectedDepartment.SubDepartments != null)
                {
                    SubDepartments = new ObservableCollection<InventorySubDepartment>(
                    selectedDepartment.SubDepartments);
                }
                // The placeholder has only a Name set; OnSearchInventoryItem recognises it by that
                // name and then sends no sub-department filter.
                SubDepartments.Insert(0, new InventorySubDepartment()
                {
                    Name = "All",
                });
                // Assigning through the property rather than the field is what runs the category
                // rebuild.
                SelectedSubDepartment = SubDepartments.First();

                RaisePropertyChanged("SelectedDepartment");
            }
        }

        private InventorySubDepartment selectedSubDepartment;
        public InventorySubDepartment SelectedSubDepartment
        {
            get
            {
                return selectedSubDepartment;
            }

            // Mirrors the department setter one level down. Categories come from the chosen
            // sub-department, with an "All" entry at index 0 that is selected at once. The "All"
            // sub-department placeholder is created with only a Name, so selecting it builds the
            // category list from that bare object.
            set
            {
                selectedSubDepartment = value;
                IsEnabledCategory = true;
                Categories = new ObservableCollection<InventoryCategory>();
                // A null sub-department or a null category list leaves only the "All" entry.
                if (selectedSubDepartment != null && selectedSubDepartment.Categories != null)
                {
                    Categories = new ObservableCollection<InventoryCategory>(
                    selectedSubDepartment.Categories);
                }
                Categories.Insert(0, new InventoryCategory()
                {
                    Name = "All",
                });
                // The "All" category maps to a null CategoryId in OnSearchInventoryItem.
                SelectedCategory = Categories.First();

                RaisePropertyChanged("SelectedSubDepartment");
            }
        }

        private InventoryCategory selectedCategory;
        public InventoryCategory SelectedCategory
        {
            get
            {
                return selectedCategory;
            }

            // A plain selection; unlike the two setters above, it triggers no further rebuild.
            set
            {
                selectedCategory = value;
                RaisePropertyChanged("SelectedCategory");
            }
        }

        private int proShopCount;
        public int ProShopCount
        {
            get
            {
                return proShopCount;
            }

            set
            {
                proShopCount = value;
                RaisePropertyChanged("ProShopCount");
            }
        }

        private int kitchenCount;
        public int KitchenCount
        {
            get
            {
                return kitchenCount;
            }

            set
            {
                kitchenCount = value;
                RaisePropertyChanged("KitchenCount");
            }
        }

        private int golfCount;
        public int GolfCount
        {
            get
            {
                return golfCount;
            }

            set
            {
                golfCount = value;
                RaisePropertyChanged("GolfCount");
            }
        }

        string _selectedPath;
        public string SelectedPath
        {
            get
            {
                return _selectedPath;
            }

            set
            {
                _selectedPath = value;
                RaisePropertyChanged("SelectedPath");
            }
        }

        private bool isImportResponseOpen;
        public bool IsImportResponseOpen
        {
            get
            {
                return isImportResponseOpen;
            }

            set
            {
                isImportResponseOpen = value;
                RaisePropertyChanged("IsImportResponseOpen");
            }
        }

        private readonly ZXing.Presentation.BarcodeReader reader = new ZXing.Presentation.BarcodeReader();
        private Type Renderer { get; set; }
        private ZXing.Common.EncodingOptions EncodingOptions { get; set; }

        /// <summary>
        /// Per-department product counts filled by LoadProducts and keyed by department name; the
        /// "All" placeholder has no entry.
        /// </summary>
        private ObservableCollection<InventoryDepartmentCount> inventoryDepartmentCount;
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

        private ObservableCollection<InventoryProducts> bulkImportSuccessData;
        public ObservableCollection<InventoryProducts> BulkImportSuccessData
        {
            get
            {
                return bulkImportSuccessData;
            }

            set
            {
                bulkImportSuccessData = value;
                RaisePropertyChanged("BulkImportSuccessData");
            }
        }

        private ObservableCollection<FailedToUpload> bulkImportFailureData;
        public ObservableCollection<FailedToUpload> BulkImportFailureData
        {
            get
            {
                return bulkImportFailureData;
            }

            set
            {
                bulkImportFailureData = value;
                RaisePropertyChanged("BulkImportFailureData");
            }
        }

        private bool isAddItemVisibility;
        public bool IsAddItemVisibility
        {
            get
            {
                return isAddItemVisibility;
            }
            set
            {
                isAddItemVisibility = value;
                RaisePropertyChanged("IsAddItemVisibility");
            }
        }

        public ICommand CloseCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddSearchItemCommand { get; set; }
        public ICommand OpenAddInventoryItemPopUpCommand { get; set; }
        public ICommand CloseAddInventoryItemPopUpCommand { get; set; }
        public ICommand PrintLabelCommand { get; set; }
        public ICommand DeleteItemCommand { get; set; }
        public ICommand PrintAllCommand { get; set; }
        public ICommand AddPurchaseInvoiceCommand { get; set; }
        public ICommand OpenGeneratebarcodePopUpCommand { get; set; }
        public ICommand PrintBarcodeLabel { get; set; }
        public ICommand CheckBoxSelectAll { get; set; }
        public ICommand CheckBoxSelectAllChecked { get; set; }
        public ICommand CheckBoxSelectAllUnChecked { get; set; }

        /// <summary>
        /// Raised with a null sender and null arguments after any OK save response is processed,
        /// whether or not the server reported Status 1.
        /// </summary>
        public event EventHandler AfterAddPurchaseInvoice;

        /// <summary>
        /// Set to 1 just before the grid's header check box is unchecked, each time a line with a
        /// barcode is added by search or by the add-item popup.
        /// </summary>
        public int uncheck;

        /// <summary>
        /// Makes LoadPOReceivedInventoryDetails run at most once per instance. It is set before the
        /// request is sent, so a failed request is not repeated when LoadItems runs again.
        /// </summary>
        private bool poLinesRequested;

        /// <summary>
        /// The owning window, used to close the view, to reach its dataGrid and to call
        /// CalculateTotals after the line list changes.
        /// </summary>
        private POReceiveInventoryInvoice poreceiveInventoryInvoice;
        private ReceiveItemPrintLablePopup ReceiveInventoryInvoicePrintPopup;
        /// <summary>
        /// Kept in a field so ObjAddInventoryItemPopupViewModel_AfterSave can close the popup it
        /// belongs to.
        /// </summary>
        public AddInventoryItemPopup objAddInventoryItemPopup;
        public ReceiveItemPrintLablePopup objPrintLabelPopup;

        /// <summary>
        /// The three-argument constructor also assigns this from its parameter; the popups and the
        /// inventory refresh event use this instance.
        /// </summary>
        [Import] public IEventAggregator eventAggregator { get; set; }

        /// <summary>
        /// Set to true when a request is issued and cleared from that request's response handling.
        /// </summary>
        private bool isBusy;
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

        /// <summary>
        /// Receivable products from LoadItems, excluding the COMBO and SERV types and sorted by
        /// Name. FilterItemsByVendor narrows this list into AllProducts, and
        /// LoadPOReceivedInventoryDetails looks purchase-order lines up in it by ID.
        /// </summary>
        private ObservableCollection<InventoryProducts> items;
        /// <summary>
        /// Gets or sets items in observable collection.
        /// </summary>
        public ObservableCollection<InventoryProducts> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
                this.RaisePropertyChanged("Items");
            }
        }
        /// <summary>
        /// The product chosen in the search box; OnAddSearchItem turns it into a receive line and
        /// sets it back to null on each of its paths.
        /// </summary>
        private InventoryProducts selectedItem;
        /// <summary>
        /// Gets or sets SelectedItem.
        /// </summary>
        public InventoryProducts SelectedItem
        {
            get
            {
                return this.selectedItem;
            }
            set
            {
                this.selectedItem = value;
                this.RaisePropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// Carries only the total label count for the print popup; OnPrintBarcodeLabel replaces it
        /// each time it runs.
        /// </summary>
        private PurchaseInvoiceItemPrint purchaseInvoiceItemPrintQyt;
        /// <summary>
        /// Gets or sets PurchaseInvoiceItemPrintQyt.
        /// </summary>
        public PurchaseInvoiceItemPrint PurchaseInvoiceItemPrintQyt
        {
            get
            {
                return this.purchaseInvoiceItemPrintQyt;
            }
            set
            {
                this.purchaseInvoiceItemPrintQyt = value;
                this.RaisePropertyChanged("PurchaseInvoiceItemPrintQyt");
            }
        }

        /// <summary>
        /// Turned off while Items is loading and while a line is being added, then turned back on
        /// when that work ends.
        /// </summary>
        private bool isAddItemEnabled = true;

        public bool IsAddItemEnabled
        {
            get
            {
                return isAddItemEnabled;
            }
            set
            {
                isAddItemEnabled = value;
                RaisePropertyChanged("IsAddItemEnabled");
            }
        }

        /// <summary>
        /// Vendors for the invoice from LoadVendors; an empty collection when the server sends no
        /// vendor list.
        /// </summary>
        private ObservableCollection<Vendor> vendors;
        /// <summary>
        /// Gets or sets vendors in observable collection.
        /// </summary>
        public ObservableCollection<Vendor> Vendors
        {
            get
            {
                return vendors;
            }
            set
            {
                vendors = value;
                this.RaisePropertyChanged("Vendors");
            }
        }

        private Vendor selectedVendor;
        /// <summary>
        /// Gets or sets SelectedVendor.
        /// </summary>
        public Vendor SelectedVendor
        {
            get
            {
                return this.selectedVendor;
            }
            // Setting the vendor, including setting it to null in Reset, re-filters the searchable
            // products through FilterItemsByVendor after the change is announced.
            set
            {
                this.selectedVendor = value;
                this.RaisePropertyChanged("SelectedVendor");
                FilterItemsByVendor();
            }
        }

        private ObservableCollection<InventoryProducts> allProducts;
        /// <summary>
        /// Gets or sets AllProducts.
        /// </summary>
        public ObservableCollection<InventoryProducts> AllProducts
        {
            get
            {
                return allProducts;
            }
            set
            {
                allProducts = value;
                this.RaisePropertyChanged("AllProducts");
            }
        }

        /// <summary>
        /// Rebuilds AllProducts from Items for the current vendor, ordered by FullName. A product
        /// matches when its Vendor is exactly equal, case included, to the vendor's Title, so with
        /// a vendor titled "North" a product whose Vendor is "north" is left out. With no vendor
        /// selected, the list holds only products that have no vendor at all, not every product.
        /// </summary>
        private void FilterItemsByVendor()
        {
            // Before Items has loaded, or when it is empty, the search list is set to an empty
            // collection rather than left null.
            if (Items == null || !Items.Any())
            {
                AllProducts = new ObservableCollection<InventoryProducts>();
                return;
            }

            if (selectedVendor != null)
            {
                AllProducts = new ObservableCollection<InventoryProducts>(
                    Items.Where(x => x.Vendor == selectedVendor.Title)
                         .OrderBy(x => x.FullName));
            }
            else
            {
                AllProducts = new ObservableCollection<InventoryProducts>(
                    Items.Where(x => string.IsNullOrEmpty(x.Vendor))
                         .OrderBy(x => x.FullName));
            }
        }

        /// <summary>
        /// Filter for the vendor box. A vendor matches when its trimmed, lower-cased Title contains
        /// the trimmed, lower-cased typed text, so typing " ab " finds a vendor titled "Cab
        /// Supplies".
        /// </summary>
        public AutoCompleteFilterPredicate<object> VendorsFilter
        {
            get
            {
                return (searchText, obj) =>
               {
                   return (obj as Vendor).Title.ToString().Trim().ToLower().Contains(searchText.ToString().Trim().ToLower());
               };
            }
        }

        /// <summary>
        /// Search rule for the product box: empty or one-character input offers nothing, two
        /// characters match on PLU only, and three or more match on Name or PLU. All matching is by
        /// case-insensitive substring.
        /// </summary>
        public class CustomFilteringBehavior : FilteringBehavior
        {
            public ObservableCollection<InventoryProducts> Items { get; private set; }

            public override IEnumerable<object> FindMatchingItems(string searchText, System.Collections.IList items, IEnumerable<object> escapedItems, string textSearchPath, TextSearchMode textSearchMode)
            {
                if (string.IsNullOrEmpty(searchText))
                {
                    return new List<InventoryProducts>();
                }
                else if (searchText.Length == 2)
                {
                    // Two-character input searches PLU alone: "ab" finds a product with PLU
                    // "AB12", but not one named "Absorb" whose PLU lacks "ab".
                    IList<InventoryProducts> newLst = new List<InventoryProducts>();
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (!string.IsNullOrEmpty((items[i] as InventoryProducts).PLU) && (items[i] as InventoryProducts).PLU.ToLower().Contains(searchText.ToLower()))
                        {
                            newLst.Add(items[i] as InventoryProducts);
                        }
                    }
                    return newLst;
                }
                else if (searchText.Length >= 3)
                {
                    // Three or more characters also search the name, so "abs" now finds "Absorb".
                    // The three branches below give the same result as matching Name or PLU while
                    // passing over whichever of them is null or empty; a product with neither
                    // never matches.
                    IList<InventoryProducts> newLst = new List<InventoryProducts>();
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (!string.IsNullOrEmpty((items[i] as InventoryProducts).PLU) && !string.IsNullOrEmpty((items[i] as InventoryProducts).Name))
                        {
                            if ((items[i] as InventoryProducts).Name.ToLower().Contains(searchText.ToLower()) || (items[i] as InventoryProducts).PLU.ToLower().Contains(searchText.ToLower()))
                            {
                                newLst.Add(items[i] as InventoryProducts);
                            }
                        }
                        else if (!string.IsNullOrEmpty((items[i] as InventoryProducts).Name))
                        {
                            if ((items[i] as InventoryProducts).Name.ToLower().Contains(searchText.ToLower()))
                            {
                                newLst.Add(items[i] as InventoryProducts);
                            }
                        }
                        else if (!string.IsNullOrEmpty((items[i] as InventoryProducts).PLU) && (items[i] as InventoryProducts).PLU.ToLower().Contains(searchText.ToLower()))
                        {
                            newLst.Add(items[i] as InventoryProducts);
                        }
                    }
                    return newLst;
                }
                else
                {
                    // A single character falls through to here and returns no matches.
                    return new List<InventoryProducts>();
                }
            }
        }

        /// <summary>
        /// The receive lines shown in the window's grid. The window's CalculateTotals and the save,
        /// print and delete handlers all work on this same collection.
        /// </summary>
        private ObservableCollection<PurchaseOrderInvoiceItem> purchaseOrderReceiveItems;
        /// <summary>
        /// Gets or sets PurchaseOrderReceiveItems.
        /// </summary>

        public ObservableCollection<PurchaseOrderInvoiceItem> PurchaseOrderReceiveItems
        {
            get
            {
                return purchaseOrderReceiveItems;
            }
            set
            {
                purchaseOrderReceiveItems = value;
                RaisePropertyChanged("PurchaseOrderReceiveItems");
            }
        }

        /// <summary>
        /// Rebuilt from the checked rows on each label print and handed to the print popup.
        /// </summary>
        private ObservableCollection<PurchaseInvoiceItemPrint> purchaseInvoiceItemsp;
        /// <summary>
        /// Gets or sets PurchaseInvoiceItemPrint.
        /// </summary>
        public ObservableCollection<PurchaseInvoiceItemPrint> PurchaseInvoiceItemsp
        {
            get
            {
                return purchaseInvoiceItemsp;
            }
            set
            {
                purchaseInvoiceItemsp = value;
                this.RaisePropertyChanged("PurchaseInvoiceItemsp");
            }
        }

        /// <summary>
        /// Clears the received quantity of the first line; on an empty collection the indexer
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public void set()
        {
            PurchaseOrderReceiveItems[0].PurchaseQuantity = null;
        }

        /// <summary>
        /// Copied from the purchase order during InitializeAsync, sent as PurchaseOrderNumber on
        /// save and cleared by Reset.
        /// </summary>
        private string poNumber;
        public string PONumber
        {
            get
            {
                return poNumber;
            }
            set
            {
                poNumber = value;
                RaisePropertyChanged("PONumber");
            }
        }

        /// <summary>
        /// Identifies the order whose open lines LoadPOReceivedInventoryDetails requests, and is
        /// sent back as PurchaseOrderID on save.
        /// </summary>
        private long _PurchaseOrderId;
        public long PurchaseOrderId
        {
            get { return _PurchaseOrderId; }
            set
            {
                _PurchaseOrderId = value;
                RaisePropertyChanged("PurchaseOrderId");
            }
        }

        private decimal? intendedInvoiceShippingCost;
        public decimal? IntendedInvoiceShippingCost
        {
            get
            {
                return intendedInvoiceShippingCost;
            }
            set
            {
                intendedInvoiceShippingCost = value;
                RaisePropertyChanged("IntendedInvoiceShippingCost");
            }
        }

        /// <summary>
        /// Sent as ShippingCost exactly as entered, possibly null, while PmTotal adds it with null
        /// counted as 0.
        /// </summary>
        private decimal? invoiceShippingCost;
        public decimal? InvoiceShippingCost
        {
            get
            {
                return invoiceShippingCost;
            }
            set
            {
                invoiceShippingCost = value;
                RaisePropertyChanged("InvoiceShippingCost");
            }
        }

        private decimal? totalQuantityReceived;
        /// <summary>
        /// Gets or sets TotalQuantityReceived.
        /// </summary>
        public decimal? TotalQuantityReceived
        {
            get
            {
                return totalQuantityReceived;
            }
            set
            {
                totalQuantityReceived = value;
                RaisePropertyChanged("TotalQuantityReceived");
            }
        }

        private decimal? productCostTotal;
        /// <summary>
        /// Gets or sets ProductCostTotal.
        /// </summary>
        public decimal? ProductCostTotal
        {
            get
            {
                return productCostTotal;
            }
            set
            {
                productCostTotal = value;
                RaisePropertyChanged("ProductCostTotal");
            }
        }

        private decimal? invoiceTotalAmount;
        /// <summary>
        /// Gets or sets InvoiceTotalAmount.
        /// </summary>
        public decimal? InvoiceTotalAmount
        {
            get
            {
                return invoiceTotalAmount;
            }
            set
            {
                invoiceTotalAmount = value;
                RaisePropertyChanged("InvoiceTotalAmount");
            }
        }


        private string invoiceNumber;
        public string InvoiceNumber
        {
            get { return invoiceNumber; }
            set
            {
                invoiceNumber = value;
                RaisePropertyChanged("InvoiceNumber");
            }
        }
        /// <summary>
        /// Starts as today's date and is sent on save as text in yyyy-MM-dd form.
        /// </summary>
        private DateTime receiveDate;
        public DateTime ReceiveDate
        {
            get { return receiveDate; }
            set
            {
                receiveDate = value;
                RaisePropertyChanged("ReceiveDate");
            }
        }
        /// <summary>
        /// Optional; passed as vInvoiceDate as the DateTime? itself, unlike ReceiveDate, which is
        /// formatted as text.
        /// </summary>
        private DateTime? invoiceDate;
        public DateTime? InvoiceDate
        {
            get { return invoiceDate; }
            set
            {
                invoiceDate = value;
                RaisePropertyChanged("InvoiceDate");
            }
        }
        /// <summary>
        /// Recomputed by OnAddPurchaseInvoice as the sum of received quantity times unit cost over
        /// the lines it saves; the constructor and Reset set it to 0.
        /// </summary>
        private decimal? subTotal;
        /// <summary>
        /// Gets or sets SubTotal.
        /// </summary>
        public decimal? SubTotal
        {
            get
            {
                return subTotal;
            }
            set
            {
                subTotal = value;
                RaisePropertyChanged("SubTotal");
            }
        }

        /// <summary>
        /// Turned off when a save starts, then turned back on after validation errors, after an OK
        /// response and after other non-401 responses.
        /// </summary>
        bool isSaveEnabled = true;

        public bool IsSaveEnabled
        {
            get
            {
                return isSaveEnabled;
            }
            set
            {
                isSaveEnabled = value;
                RaisePropertyChanged("IsSaveEnabled");
            }
        }

        /// <summary>
        /// A plain value with no change notification, so a binding to it is not refreshed when it
        /// changes.
        /// </summary>
        int isMessage;

        public int IsMessage
        {
            get
            {
                return isMessage;
            }
            set
            {
                isMessage = value;
            }
        }


        /// <summary>
        /// Notifies through the PropertyChanged event declared below rather than
        /// RaisePropertyChanged, so only handlers attached to that event learn of changes.
        /// </summary>
        bool _IsSelected;
        /// <summary>
        /// Gets or sets IsSelected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this._IsSelected;
            }
            set
            {
                this._IsSelected = value;
                this.OnChanged("IsSelected");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnChanged(string prop)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        /// <summary>
        /// The product returned by the add-item popup; OnAddNewItemInInventory reads it and sets it
        /// back to null once the line is added.
        /// </summary>
        private InventoryProducts _SavedInventoryProduct;
        public InventoryProducts SavedInventoryProduct
        {
            get { return _SavedInventoryProduct; }
            set
            {
                _SavedInventoryProduct = value;
                RaisePropertyChanged("SavedInventoryProduct");
            }
        }

        /// <summary>
        /// Set to true when OnSearchInventoryItem starts.
        /// </summary>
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

        public POReceiveInventoryInvoiceViewModel(POReceiveInventoryInvoice poreceiveInventoryInvoice, PurchaseOrder purchaseOrder,IEventAggregator eventAggregator)
        {
            // A Create_Inventory value of 0 shows the add-new-item control; any other value hides
            // it.
            if (ApplicationData.Instance.Create_Inventory == 0)
                IsAddItemVisibility = true;
            else
                IsAddItemVisibility = false;

            // InitializeAsync is started and not awaited. It runs until its first pending await,
            // which comes after the product request is issued, and the constructor then continues
            // with the assignments below.
            InitializeAsync(purchaseOrder);

            this.poreceiveInventoryInvoice = poreceiveInventoryInvoice;
            this.eventAggregator = eventAggregator;
            PurchaseOrderId = purchaseOrder.Id;
            decimal tempDecimal = 0.0M;
            SubTotal = tempDecimal;

            // Created here because LoadPOReceivedInventoryDetails, the search add and the popup
            // add all append to this collection rather than replace it.
            PurchaseOrderReceiveItems = new ObservableCollection<PurchaseOrderInvoiceItem>();

            // Defaults the receive date to today; SelectedItem starts empty, so the add button has
            // nothing to add yet.
            ReceiveDate = DateTime.Today;
            SelectedItem = null;
            InitCommand();
        }

        public POReceiveInventoryInvoiceViewModel()
        {

        }

        /// <summary>
        /// Both OpenGeneratebarcodePopUpCommand and PrintBarcodeLabel end in OnPrintBarcodeLabel
        /// with the same parameter.
        /// </summary>
        private void InitCommand()
        {
            CloseCommand = new DelegateCommand(OnClose);
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            AddSearchItemCommand = new DelegateCommand(OnAddSearchItem);
            OpenAddInventoryItemPopUpCommand = new DelegateCommand(OnOpenAddInventoryItemPopUp);
            CloseAddInventoryItemPopUpCommand = new DelegateCommand(OnCloseAddInventoryItemPopUp);
            PrintLabelCommand = new DelegateCommand<object>(OnPrintLabel);
            DeleteItemCommand = new DelegateCommand<object>(OnDeleteItem);
            PrintAllCommand = new DelegateCommand<object>(OnPrintAll);
            AddPurchaseInvoiceCommand = new DelegateCommand(OnAddPurchaseInvoice);
            PrintBarcodeLabel = new DelegateCommand<object>(OnPrintBarcodeLabel);
            OpenGeneratebarcodePopUpCommand = new DelegateCommand<object>(OnOpenPrintLabelPopUp);
        }

        /// <summary>
        /// Asks for confirmation, then deletes the product on the server by ID. A reply with Status
        /// 1 shows a success alert and re-runs the product search with the current filters; any
        /// other status shows an alert saying the item cannot be deleted. Once the HTTP status is
        /// OK, the inventory menu refresh event is published for either outcome.
        /// </summary>
        private void OnDeleteInventoryItem(object obj)
        {
            if (System.Windows.MessageBox.Show("Are you sure you want to delete Item?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // The ID is wrapped in an anonymous object, so the request carries a property
                // named ID.
                POSDataAccess.DeleteInventoryItem(new { (obj as InventoryProducts).ID }, delegate (IRestResponse xx)
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var content = xx.Content;
                        RootObject myDeserializedObj = (RootObject)JsonConvert.DeserializeObject(xx.Content, typeof(RootObject));
                        if (myDeserializedObj.Status == 1)
                        {
                            // Alerts are queued on the application dispatcher so they open on the
                            // UI thread, whichever thread runs the callback.
                            Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                                AlertManager.ShowAlert("Item Deleted sucessfully");
                            }));
                            OnSearchInventoryItem();
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                                RadWindow.Alert("Error: Item can not be deleted as orders have been placed here already");
                            }));
                        }

                        eventAggregator.GetEvent<EventRefreshInventoryMenuItems>().Publish(true);
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                });
            }
        }

        /// <summary>
        /// Searches products on the server with the current term and filters, replacing Products
        /// with the result. Each "All" placeholder becomes an empty department name or a null ID.
        /// For example, department "All", sub-department ID 5 and category "All" give Department
        /// "", SubDepartmentId 5 and CategoryId null. All three selections must already be set, as
        /// LoadProducts does; a null selection makes building the request throw.
        /// </summary>
        private void OnSearchInventoryItem()

        {
            IsBusy = true;
            IsSearch = true;
            POSDataAccess.SearchProducts(new
            {
                ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SearchTerm,
                Department = SelectedDepartment.Name != "All" ? SelectedDepartment.Name : string.Empty,
                SubDepartmentId = SelectedSubDepartment.Name != "All" ? (object)SelectedSubDepartment.ID : null,
                CategoryId = selectedCategory.Name != "All" ? (object)selectedCategory.ID : null
            }, delegate (IRestResponse xx)
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var inventoryManagementResponseBody = (InventoryManagementResponseBody)JsonConvert.DeserializeObject(xx.Content, typeof(InventoryManagementResponseBody));
                    // Products is replaced here inside the callback itself rather than through the
                    // dispatcher, and IsBusy is cleared only on this OK path.
                    Products = new ObservableCollection<InventoryProducts>(
                        inventoryManagementResponseBody.Record.Products);

                    IsBusy = false;
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }

        private void OnAddModifier()
        {
        }

        private void OnEditModifier(object obj)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() => { AlertManager.ShowAlert("Modifier edited successfully"); }));
        }

        private void OnDeleteModifier(object obj)
        {
        }

        private void OnCloseAddInventoryItemPopUp()
        {
            IsAddInventoryItemPopUp = false;
        }

        /// <summary>
        /// Shows the add-item popup modally and waits for it to close. A product saved there comes
        /// back through the popup view model's SavedInventoryProduct. It is added as a receive
        /// line, and then Items and Vendors are reloaded so the search list includes the new
        /// product. The AfterSave handler is attached to each new popup, so it closes that popup
        /// after a successful save.
        /// </summary>
        public void OnOpenAddInventoryItemPopUp()
        {
            objAddInventoryItemPopup = new AddInventoryItemPopup(eventAggregator);

            objAddInventoryItemPopup.Owner = Application.Current.MainWindow;
            var viewModel = objAddInventoryItemPopup.viewModel;
            objAddInventoryItemPopup.viewModel.AfterSave += new EventHandler(ObjAddInventoryItemPopupViewModel_AfterSave);
            objAddInventoryItemPopup.ShowDialog();
            // Read after ShowDialog returns, so it holds whatever the popup saved before closing,
            // or null.
            SavedInventoryProduct = viewModel.SavedInventoryProduct;
            if (SavedInventoryProduct != null)
            {
                OnAddNewItemInInventory();
                LoadItems();
                LoadVendors();
            }
        }

        /// <summary>
        /// Adds the product created in the popup as a receive line. A line whose Title equals the
        /// product's Name counts as a duplicate, so a second product with the same name is rejected
        /// even if its ID differs. Unlike a search-added line, this one is pre-filled with the
        /// product's quantity as the received quantity and its purchase price as the unit cost,
        /// with an in-stock quantity of 0.
        /// </summary>
        public void OnAddNewItemInInventory()
        {
            IsAddItemEnabled = false;
            int num = 0;
            for (int i = 0; i < PurchaseOrderReceiveItems.Count; i++)
            {
                if (PurchaseOrderReceiveItems[i].Title == SavedInventoryProduct.Name)
                {
                    num = 1;
                    break;
                }
            }
            if (num == 1)
            {
                System.Windows.Forms.MessageBox.Show("Item already exist", "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                IsAddItemEnabled = true;
                return;
            }
            // For example, a new product with Quantity 12 and PurchasePrice 3.50 yields
            // PurchaseQuantity 12, UnitCost 3.50 and InStockQuantity 0, so the line already passes
            // the both-values check on save.
            PurchaseOrderReceiveItems.Add(new PurchaseOrderInvoiceItem
            {
                VendorItemId = ((long)SavedInventoryProduct.ID).ToString(),
                CourseFoodItemDetailId = SavedInventoryProduct.ID,
                Title = SavedInventoryProduct.Name,
                InStockQuantity = 0L,
                TotalQuantity = (long?)SavedInventoryProduct.Quantity,
                CurrentUnitCost = SavedInventoryProduct.PurchasePrice,
                PLU = SavedInventoryProduct.PLU,
                Barcode = SavedInventoryProduct.Barcode,
                BarcodeType = SavedInventoryProduct.BarcodeType,
                PurchaseQuantity = (long?)SavedInventoryProduct.Quantity,
                UnitCost = SavedInventoryProduct.PurchasePrice,
                Id = (long)SavedInventoryProduct.ID,
                SellingPrice = SavedInventoryProduct.SellingPrice
            });
            // For a barcoded product, uncheck is set to 1, and the select-all check box in the
            // header of the grid's first column is then set to unchecked.
            if (!string.IsNullOrWhiteSpace(SavedInventoryProduct.Barcode))
            {
                uncheck = 1;
                (poreceiveInventoryInvoice.dataGrid.Columns[0].Header as CheckBox).IsChecked = false;
            }
            SavedInventoryProduct = null;
            IsAddItemEnabled = true;
        }

        /// <summary>
        /// The popup view model raises AfterSave with a boxed bool as sender. A value of true
        /// reloads Products and closes the popup, which ends ShowDialog in
        /// OnOpenAddInventoryItemPopUp. A sender of any other type makes the cast throw.
        /// </summary>
        private void ObjAddInventoryItemPopupViewModel_AfterSave(object sender, EventArgs e)
        {
            if ((bool)sender)
            {
                LoadProducts();
                objAddInventoryItemPopup.Close();
            }
        }

        /// <summary>
        /// Opens the modifier popup modally, owned by the main window.
        /// </summary>
        private void OnOpenManageModifierPopUp()
        {
            var objManageModifierPopup = new ManageModifierPopup(eventAggregator);
            objManageModifierPopup.Owner = Application.Current.MainWindow;
            objManageModifierPopup.ShowDialog();
        }

        private void OnBack()
        {
        }

        private void OnNext()
        {
        }

        /// <summary>
        /// Performs the same action as the print-barcode command, passing the command parameter
        /// through.
        /// </summary>
        public void OnOpenPrintLabelPopUp(object obj)
        {
            OnPrintBarcodeLabel(obj);
        }

        /// <summary>
        /// Closes the owning window without checking for unsaved lines.
        /// </summary>
        private void OnClose()
        {
            poreceiveInventoryInvoice.Close();
        }

        private void OnViewLoaded()
        {
        }

        /// <summary>
        /// Fetches every product for the club and rebuilds Products, Departments and the
        /// per-department counts on the UI dispatcher. Selecting the inserted "All" department
        /// cascades through the sub-department and category setters, so all three filters start at
        /// "All".
        /// </summary>
        public void LoadProducts()
        {
            IsBusy = true;
            POSDataAccess.GetProducts(new { ApplicationData.Instance.SelectedCourse.Club.ClubId }, delegate (IRestResponse xx)
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        var inventoryManagementResponseBody = (InventoryManagementResponseBody)JsonConvert.DeserializeObject(xx.Content, typeof(InventoryManagementResponseBody));
                        // Without a Record, the handler only clears IsBusy and leaves the lists as
                        // they were.
                        if (inventoryManagementResponseBody.Record != null)
                        {
                            Products = new ObservableCollection<InventoryProducts>(inventoryManagementResponseBody.Record.Products);

                            Departments = new ObservableCollection<InventoryDepartment>(inventoryManagementResponseBody.Record.Departments);

                            Departments.Insert(0, new InventoryDepartment()
                            {
                                Name = "All",
                            });
                            SelectedDepartment = Departments.First();

                            // The counts come from the server's department list, not from
                            // Departments, so the "All" placeholder gets no entry. For example,
                            // departments Golf and Kitchen with three Golf products and one
                            // Kitchen product give Golf 3 and Kitchen 1. Products whose Department
                            // matches no server department are not counted.
                            var dCount = new List<InventoryDepartmentCount>();
                            foreach (var department in inventoryManagementResponseBody.Record.Departments)
                            {
                                dCount.Add(new InventoryDepartmentCount
                                {
                                    Key = department.Name,
                                    Value = Products.Where(x => x.Department == department.Name).Count(),
                                });
                            }
                            InventoryDepartmentCount = new ObservableCollection<InventoryDepartmentCount>(dCount);
                            IsBusy = false;
                        }

                        IsBusy = false;
                    }));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }

        /// <summary>
        /// Turns the callback-based product request into an awaitable Task through a
        /// TaskCompletionSource. The task completes with true after Items is set, with false on a
        /// 401 or another failure status, or with the exception raised while reading the response.
        /// The result value is not inspected; a faulted task lands in the catch below, which shows
        /// the message and re-enables the add button.
        /// </summary>
        public async Task LoadItems()
        {
            try
            {
                IsAddItemEnabled = false;
                IsBusy = true;
                // Completed either from the response callback or from the dispatcher work it
                // queues; each path sets it exactly once.
                var tcs = new TaskCompletionSource<bool>();
                POSDataAccess.GetProducts(new { ApplicationData.Instance.SelectedCourse.Club.ClubId }, delegate
                    (IRestResponse xx)
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        tcs.SetResult(false);
                    }
                    else
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            try
                            {
                                {
                                    var inventoryManagementResponseBody = (InventoryManagementResponseBody)JsonConvert.DeserializeObject(xx.Content, typeof(InventoryManagementResponseBody));
                                    if (inventoryManagementResponseBody?.Record?.Products != null)
                                    {
                                        // A product whose InventoryType is "COMBO" or "SERV" is
                                        // left out; any other type, null included, is kept. A
                                        // response with no product list leaves Items unchanged but
                                        // still completes the task with true.
                                        Items = new ObservableCollection<InventoryProducts>(inventoryManagementResponseBody.Record.Products.Where(x => x.InventoryType != "COMBO" && x.InventoryType != "SERV").OrderBy(x => x.Name));
                                    }
                                    // The task completes only after Items is assigned, so
                                    // InitializeAsync sees the new list when it goes on to load
                                    // vendors and select the vendor.
                                    tcs.SetResult(true);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A deserialization or collection error is passed to the awaiting
                                // caller instead of being lost on the dispatcher.
                                tcs.SetException(ex);
                            }
                            finally
                            {
                                IsBusy = false;
                                IsAddItemEnabled = true;
                            }
                        }));
                        // The purchase-order lines are requested only after the item list's
                        // dispatcher work is queued, because matching them needs Items.
                        // They are requested once, so a later item reload does not add them again.
                        if (!poLinesRequested)
                        {
                            poLinesRequested = true;
                            LoadPOReceivedInventoryDetails();
                        }
                    }
                    else
                    {
                        // Other statuses only restore the busy and add flags; no message is shown
                        // for them here.
                        IsBusy = false;
                        IsAddItemEnabled = true;
                        tcs.SetResult(false);
                    }
                });
                // Resumes when the task completes; a task completed with an exception rethrows it
                // here.
                await tcs.Task;
            }
            catch (System.Exception e)
            {
                // Shows the exception message and restores the busy and add flags.
                System.Windows.Forms.MessageBox.Show(e.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                IsBusy = false;
                IsAddItemEnabled = true;
            }
        }

        /// <summary>
        /// Loads invoice vendors with the same TaskCompletionSource pattern as LoadItems. With
        /// Status 1, Vendors is replaced on the dispatcher (empty when the server sends none), and
        /// the task completes only after that. Another Status shows the server's message, and any
        /// other HTTP status shows a generic one, both from the callback itself; a 401 logs out.
        /// </summary>
        public async Task LoadVendors()
        {
            try
            {
                IsBusy = true;
                var tcs = new TaskCompletionSource<bool>();
                POSDataAccess.GetVendorsForInvoice(ApplicationData.Instance.SelectedCourse.Club.ClubId, delegate (IRestResponse x)
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        tcs.SetResult(false);
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {
                        // Deserialized outside the dispatcher; content.Status decides between the
                        // two branches below.
                        var content = (VendorResponseBody)JsonConvert.DeserializeObject(x.Content, typeof(VendorResponseBody));
                        if (content.Status == 1)
                        {
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                if (content.Record.Vendors != null)
                                {
                                    Vendors = new ObservableCollection<Vendor>(content.Record.Vendors);
                                }
                                else
                                {
                                    Vendors = new ObservableCollection<Vendor>();
                                }

                                IsBusy = false;
                                tcs.SetResult(true);
                            }));
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show(content.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                            IsBusy = false;
                            tcs.SetResult(false);
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                        IsBusy = false;
                        tcs.SetResult(false);
                    }
                });
                await tcs.Task;

            }
            catch (System.Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Adds SelectedItem as a new receive line after a duplicate check. A line counts as a
        /// duplicate only when both its product ID and its Title equal the product's, so adding
        /// product 7 "Gloves" twice shows "Item already exist" and adds nothing. On success, the
        /// totals are recalculated through the owning window; each path clears SelectedItem and
        /// re-enables the add button.
        /// </summary>
        public void OnAddSearchItem()
        {
            IsAddItemEnabled = false;
            if (SelectedItem == null)
            {
                IsAddItemEnabled = true;
                SelectedItem = null;
                return;
            }
            else
            {
                int num = 0;
                for (int i = 0; i < PurchaseOrderReceiveItems.Count; i++)
                {
                    if (PurchaseOrderReceiveItems[i].CourseFoodItemDetailId == SelectedItem.ID && PurchaseOrderReceiveItems[i].Title.Equals(SelectedItem.Name))
                    {
                        num = 1;
                        break;
                    }
                }
                if (num == 1)
                {
                    System.Windows.Forms.MessageBox.Show("Item already exist", "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    IsAddItemEnabled = true;
                    SelectedItem = null;
                    return;
                }
                PurchaseOrderReceiveItems.Add(NewReceiveLine(SelectedItem));
                if (!string.IsNullOrWhiteSpace(SelectedItem.Barcode))
                {
                    uncheck = 1;
                    (poreceiveInventoryInvoice.dataGrid.Columns[0].Header as CheckBox).IsChecked = false;
                }
                SelectedItem = null;
                IsAddItemEnabled = true;
                poreceiveInventoryInvoice.CalculateTotals();
            }
        }

        /// <summary>
        /// A received line for the product, with no received quantity or unit cost yet.
        /// </summary>
        internal static PurchaseOrderInvoiceItem NewReceiveLine(InventoryProducts product)
        {
            // Both stock fields start at the product's current Quantity, while PurchaseQuantity
            // and UnitCost stay null. OnAddPurchaseInvoice leaves such a line out until at least
            // one of them is entered, and rejects it if only one is. Id is the product ID here,
            // whereas lines from the purchase order use the order line's ID.
            return new PurchaseOrderInvoiceItem
            {
                VendorItemId = ((long)product.ID).ToString(),
                CourseFoodItemDetailId = product.ID,
                Title = product.Name,
                InStockQuantity = (long?)product.Quantity,
                TotalQuantity = (long?)product.Quantity,
                CurrentUnitCost = product.PurchasePrice,
                PLU = product.PLU,
                Barcode = product.Barcode,
                BarcodeType = product.BarcodeType,
                Id = (long)product.ID,
                SellingPrice = product.SellingPrice,
            };
        }

        private void OnPrintLabel(object obj)
        {
        }

        public void OnDeleteItem(object obj)
        {
            // A parameter that is not a PurchaseOrderInvoiceItem becomes null, and Remove then
            // finds nothing.
            var s = obj as PurchaseOrderInvoiceItem;
            PurchaseOrderReceiveItems.Remove(s);
            // Totals are recalculated even when nothing was removed.
            poreceiveInventoryInvoice.CalculateTotals();
        }

        private void OnPrintAll(object obj)
        {
        }

        /// <summary>
        /// The order matters. Items must be loaded before SelectedVendor is set, because the vendor
        /// setter filters Items into AllProducts, and Vendors must be loaded before the order's
        /// vendor can be looked up in it. A vendor ID not found in the list selects null, which
        /// leaves only vendorless products searchable.
        /// </summary>
        public async Task InitializeAsync(PurchaseOrder purchaseOrder)
        {
            await LoadItems();
            await LoadVendors();
            if (purchaseOrder != null)
            {
                SelectedVendor = Vendors.FirstOrDefault(v => v.Id == purchaseOrder.VendorId);
                PONumber = purchaseOrder.PONumber;
            }
        }

        /// <summary>
        /// Builds one print entry per checked row and opens the label popup for them. Each entry's
        /// TotalQuantity is the running sum up to that row: checked rows with 3 and 5 received give
        /// entries (3, total 3) and (5, total 8), and PurchaseInvoiceItemPrintQyt.TotalQuantity 8.
        /// A checked row without a received quantity blocks printing with a request to enter it. No
        /// checked rows, or a sum of 0, asks the user to select items. Any exception ends the
        /// method with no message.
        /// </summary>
        private void OnPrintBarcodeLabel(object obj)
        {
            try
            {
                PurchaseInvoiceItemsp = new ObservableCollection<PurchaseInvoiceItemPrint>();
                PurchaseInvoiceItemPrintQyt = new PurchaseInvoiceItemPrint();
                bool searched = false;
                // An empty grid stops before any row is read, showing a message.
                if (PurchaseOrderReceiveItems.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show("Please add atleast one item", "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    IsSaveEnabled = true;
                    return;
                }
                else
                {
                    int TotalQuantity = 0;
                    // The selection and received quantity are read from each row itself, which the
                    // grid's check box and received-quantity box are bound to.
                    for (int i = 0; i < PurchaseOrderReceiveItems.Count; i++)
                    {
                        if (PurchaseOrderReceiveItems[i].IsCheckedCheckBox == true)
                        {
                            long ReceivedQunatity = 0;
                            if (PurchaseOrderReceiveItems[i].PurchaseQuantity != null)
                            {
                                ReceivedQunatity = PurchaseOrderReceiveItems[i].PurchaseQuantity.Value;
                            }
                            else
                            {
                                searched = true;
                            }
                            // A null or empty barcode is passed on as an empty string.
                            string _barcode = "";
                            if (PurchaseOrderReceiveItems[i].Barcode != null && PurchaseOrderReceiveItems[i].Barcode != "")
                            {
                                _barcode = PurchaseOrderReceiveItems[i].Barcode;
                            }

                            string barcodeType = "";
                            // Convert.ToInt32 throws OverflowException for a quantity beyond the
                            // int range, which ends the method through the empty catch without a
                            // popup.
                            TotalQuantity = TotalQuantity + Convert.ToInt32(ReceivedQunatity);

                            PurchaseInvoiceItemsp.Add(
                                new PurchaseInvoiceItemPrint()
                                {
                                    ReceivedQunatity = Convert.ToInt32(ReceivedQunatity),
                                    TotalQuantity = Convert.ToInt32(TotalQuantity),
                                    PLU = PurchaseOrderReceiveItems[i].PLU,
                                    Barcode = _barcode,
                                    BarcodeType = barcodeType,
                                    Id = PurchaseOrderReceiveItems[i].Id,
                                    SellingPrice = PurchaseOrderReceiveItems[i].SellingPrice,
                                    Name = PurchaseOrderReceiveItems[i].Title,
                                });
                        }
                    }
                    if (searched == true || TotalQuantity == 0)
                    {
                        if (searched == true)
                        {
                            System.Windows.MessageBox.Show("Please enter Received Quantity for Selected Items for Printing Labels!");
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Please Select Items for Printing Labels!");
                        }
                    }
                    else
                    {
                        PurchaseInvoiceItemPrintQyt.TotalQuantity = Convert.ToInt64(TotalQuantity);
                        // The command parameter is passed on as InventoryProducts; a parameter of
                        // any other type becomes null.
                        var objNewMenuPopup = new ReceiveItemPrintLablePopup(obj as InventoryProducts, PurchaseInvoiceItemsp, purchaseInvoiceItemPrintQyt);

                        objNewMenuPopup.ShowDialog();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Validates the receive lines and posts them as one purchase invoice. Lines with neither a
        /// received quantity nor a unit cost are left out. Each remaining line needs both values, a
        /// quantity that is not negative and not above RemainingQuantity, a unit cost above 0, and
        /// a NewCost not below 0. Validation failures are thrown as exceptions and shown by the
        /// final catch, which re-enables saving. For example, lines of 4 × 2.50 and 2 × 10.00 with
        /// shipping 5 give PmSubTotal 30.00 and PmTotal 35.00.
        /// </summary>
        public void OnAddPurchaseInvoice()
        {
            try
            {
                IsSaveEnabled = false;
                if (PurchaseOrderReceiveItems.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show("Please add atleast one item", "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    IsSaveEnabled = true;
                    return;
                }

                // The window recalculates its totals first; NewCost, TotalCost and the other
                // per-line figures sent below are read from the lines, not computed here.
                poreceiveInventoryInvoice.CalculateTotals();
                // Reset to 0 because the loop adds onto the current value.
                SubTotal = 0.0M;

                // Keeps a line when either value is present, so a half-filled line reaches the
                // both-values check below instead of being dropped without notice.
                var itemsToSaved = PurchaseOrderReceiveItems
                    .Where(x => x.PurchaseQuantity.HasValue || x.UnitCost.HasValue)
                    .ToList();

                if (!itemsToSaved.Any())
                {
                    throw new Exception("Please enter at least one item with Received Qty and Unit Cost.");
                }

                foreach (var item in itemsToSaved)
                {
                    if (item.PurchaseQuantity == null && item.UnitCost == null)
                    {
                        continue;
                    }

                    // Exactly one of the two values being present is an error; having both present
                    // passes.
                    if (item.PurchaseQuantity == null && item.UnitCost != null || item.PurchaseQuantity != null && item.UnitCost == null)
                    {
                        throw new Exception("Please enter both Received Qty and Unit Cost.");
                    }

                    decimal? purchaseQuantity = item.PurchaseQuantity;
                    decimal? remainingQuantity = item.RemainingQuantity;

                    // If RemainingQuantity is null, the lifted comparison is false and no limit
                    // applies. Lines from the purchase order carry ordered minus already received;
                    // for example, 10 − 4 = 6, which rejects a receipt of 7.
                    if (purchaseQuantity > remainingQuantity)
                    {
                        throw new Exception("Received Quantity cannot be greater than Remaining Quantity.");
                    }

                    // A quantity of 0 passes; only negative values are rejected.
                    if (item.PurchaseQuantity < 0)
                    {
                        throw new Exception("Please enter valid Received qty.");
                    }

                    // Unlike the quantity, a cost of exactly 0 is rejected.
                    if (item.UnitCost <= 0.0M)
                    {
                        throw new Exception("Please enter valid Unit Cost.");
                    }

                    if (item.NewCost < 0.0M)
                    {
                        throw new Exception("New Item Cost is Invalid.");
                    }

                    // For example, a line with 4 received at 2.50 adds 10.00.
                    SubTotal = SubTotal + ((decimal)item.PurchaseQuantity * item.UnitCost.GetValueOrDefault());
                }

                // With no vendor selected, the invoice is sent with an empty supplier name and
                // supplier ID 0.
                string supplierName = "";
                long supplierID = 0;
                if (SelectedVendor != null)
                {
                    supplierName = SelectedVendor.Title;
                    supplierID = SelectedVendor.Id;
                }

                // Each line is sent with CourseFoodOrderItemId 0, and PurchaseOrderItemId ties it
                // to its purchase-order line. The property names, including PurchaseOrderQantity,
                // become the request's field names.
                var itemsList = itemsToSaved.Select(i => new
                {
                    CourseFoodOrderItemId = 0,
                    i.Title,
                    i.PurchaseQuantity,
                    i.CourseFoodItemDetailId,
                    i.InStockQuantity,
                    i.OtherCost,
                    i.TotalCost,
                    i.UnitCost,
                    i.VendorItemId,
                    i.TotalQuantity,
                    i.NewCost,
                    i.ShippingCost,
                    i.ProductCost,
                    PurchaseOrderItemId = i.PurchaseOrderItemId,
                    i.Notes,
                    i.Description,
                    i.PLU,
                    i.Barcode,
                    i.BarcodeType,
                    OnHandQuantity = i.OnHandQuantity,
                    OnHandCost = i.OnHandCost,
                    PurchaseOrderQantity = i.PurchaseOrderQantity,
                    PurchaseOrderCost = i.PurchaseOrderCost,
                    PurchaseOrderAlreadyReceivedQuantity = i.PurchaseOrderAlreadyReceivedQuantity,
                    RemainingQuantity = i.RemainingQuantity,
                }).ToList();
                // PmSubTotal is the sum computed above, and PmTotal adds the shipping cost with
                // null counted as 0. ReceivedQty, tQty and ctNmbr are sent as the fixed values
                // shown.
                var request = new
                {
                    supplierName,
                    supplierID,
                    InvoiceNumber = this.InvoiceNumber,
                    PurchaseOrderNumber = this.PONumber,
                    ReceivalDate = ReceiveDate.ToString("yyyy-MM-dd"),
                    ShippingCost = InvoiceShippingCost,
                    ReceivedQty = 0,
                    tQty = 0,
                    ctNmbr = "",
                    vInvoiceDate = InvoiceDate,
                    PmSubTotal = SubTotal,
                    PmTotal = SubTotal + InvoiceShippingCost.GetValueOrDefault(),
                    CourseID = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    Items = itemsList,
                    PurchaseOrderID = PurchaseOrderId
                };

                IsBusy = true;
                // On a 401, the handler logs out and returns, leaving IsBusy true and saving
                // disabled.
                POSDataAccess.AddPurchaseInvoiceData(request, delegate (IRestResponse xx)
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // Status is read as a string and parsed. A missing Status is taken as
                            // 0, and a missing Message is replaced by a default text.
                            var responseData = JObject.Parse(xx.Content);

                            long status = long.Parse(responseData.SelectToken("Status")?.Value<string>() ?? "0");
                            string Message = responseData.SelectToken("Message")?.Value<string>() ?? "Operation completed";

                            // Only Status 1 closes the window; the alert, AfterAddPurchaseInvoice
                            // and Reset run for any OK response.
                            if (status == 1)
                            {
                                poreceiveInventoryInvoice.Close();
                            }

                            AlertManager.ShowAlert(Message);
                            if (AfterAddPurchaseInvoice != null)
                            {
                                AfterAddPurchaseInvoice(null, null);
                            }
                            IsBusy = false;
                            IsSaveEnabled = true;
                            // Clears the vendor, order number and subtotal but keeps the lines in
                            // the grid.
                            Reset();
                        }));
                    }

                    else
                    {
                        // Other statuses show an error and keep the entered invoice fields so the
                        // save can be retried.
                        HandleUnprocessableResponseErrorMessage(true);
                        IsBusy = false;
                        IsSaveEnabled = true;
                    }
                });
            }
            catch (System.Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                IsBusy = false;
                IsSaveEnabled = true;
            }
        }

        /// <summary>
        /// Clearing SelectedVendor also re-filters AllProducts to vendorless products through its
        /// setter.
        /// </summary>
        private void Reset()
        {
            SelectedItem = null;
            SelectedVendor = null;
            PONumber = "";
            decimal tempDecimal = 0.0M;
            SubTotal = tempDecimal;
        }

        /// <summary>
        /// Returns the cell at the given row and column index of the owning window's grid, or null
        /// when the row container cannot be obtained. A row's cells presenter can be missing when
        /// its cells are virtualized, so the column is scrolled into view and the search is
        /// repeated.
        /// </summary>
        public DataGridCell GetCell(int row, int column)
        {
            DataGridRow rowContainer = GetRow(row);
            if (rowContainer != null)
            {
                DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(rowContainer);
                if (presenter == null)
                {
                    /* bring the column into view
                     * in case it has been virtualized */
                    poreceiveInventoryInvoice.dataGrid.ScrollIntoView(rowContainer, poreceiveInventoryInvoice.dataGrid.Columns[column]);
                    presenter = GetVisualChild<DataGridCellsPresenter>(rowContainer);
                }
                DataGridCell cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
                return cell;
            }
            return null;
        }

        /// <summary>
        /// ContainerFromIndex returns null for a row whose container has not been generated, so the
        /// layout is updated and the row scrolled into view before the second attempt. An index
        /// outside dataGrid.Items throws on the scroll.
        /// </summary>
        public DataGridRow GetRow(int index)
        {
            DataGridRow row = (DataGridRow)poreceiveInventoryInvoice.dataGrid.ItemContainerGenerator.ContainerFromIndex(index);
            if (row == null)
            {
                poreceiveInventoryInvoice.dataGrid.UpdateLayout();
                poreceiveInventoryInvoice.dataGrid.ScrollIntoView(poreceiveInventoryInvoice.dataGrid.Items[index]);
                row = (DataGridRow)poreceiveInventoryInvoice.dataGrid.ItemContainerGenerator.ContainerFromIndex(index);
            }
            return row;
        }

        /// <summary>
        /// Depth-first search of the visual tree below parent, returning the first T found in child
        /// order, or null when there is none. For a DataGridRow, for example, it descends through
        /// the row's template until it reaches the DataGridCellsPresenter.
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

        public class PrintBabrcodeProp
        {
            public string Quantity { get; set; }
            public string Barcode { get; set; }

        }

        /// <summary>
        /// Requests the purchase order's lines and appends each open one as a receive line. Each
        /// line is matched to Items by product ID and skipped when no product matches. Its
        /// remaining quantity is ordered minus already received, so ordered 10 with 4 received adds
        /// a line with RemainingQuantity 6, while ordered 5 with 5 received is skipped. The
        /// appending runs on the dispatcher after the Items assignment queued by LoadItems.
        /// </summary>
        private void LoadPOReceivedInventoryDetails()
        {
            try
            {
                IsBusy = true;
                POSDataAccess.GetPOReceivedInventoryDetails(PurchaseOrderId, delegate (IRestResponse xx)
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = (PurchaseOrderReceivedResponse)JsonConvert.DeserializeObject(xx.Content, typeof(PurchaseOrderReceivedResponse));

                        if (response.Status == 1)
                        {
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                foreach (var poReceivedItem in response.Record.Items)
                                {
                                    var item = Items.FirstOrDefault(x => x.ID == poReceivedItem.CourseFoodItemDetailId);
                                    if (item != null)
                                    {
                                        var remainingQuantity = poReceivedItem.PurchaseOrderQantity - poReceivedItem.PurchaseOrderAlreadyReceivedQuantity;
                                        // If either quantity is null, the remaining value is null,
                                        // the comparison is false, and the line is still added.
                                        if (!(remainingQuantity <= 0))
                                        {
                                            // Id and PurchaseOrderItemId both take the order
                                            // line's ID, while the product's own ID goes to
                                            // CourseFoodItemDetailId and VendorItemId.
                                            PurchaseOrderReceiveItems.Add(new PurchaseOrderInvoiceItem
                                            {
                                                VendorItemId = ((long)item.ID).ToString(),
                                                CourseFoodItemDetailId = item.ID,
                                                Title = item.Name,
                                                Notes = poReceivedItem.Notes,
                                                InStockQuantity = (long?)item.Quantity,
                                                TotalQuantity = (long?)item.Quantity,
                                                CurrentUnitCost = item.PurchasePrice,
                                                PLU = item.PLU,
                                                Barcode = item.Barcode,
                                                BarcodeType = item.BarcodeType,
                                                Id = poReceivedItem.Id,
                                                SellingPrice = item.SellingPrice,
                                                PurchaseOrderQantity = poReceivedItem.PurchaseOrderQantity,
                                                PurchaseOrderCost = poReceivedItem.PurchaseOrderCost,
                                                PurchaseOrderAlreadyReceivedQuantity = poReceivedItem.PurchaseOrderAlreadyReceivedQuantity,
                                                RemainingQuantity = poReceivedItem.PurchaseOrderQantity - poReceivedItem.PurchaseOrderAlreadyReceivedQuantity,
                                                PurchaseOrderItemId = poReceivedItem.Id,
                                            });
                                            // Totals are recalculated after each appended line.
                                            poreceiveInventoryInvoice.CalculateTotals();
                                        }
                                    }
                                }
                            }));
                        }
                        else
                        {
                            // Shown from the callback itself, outside the dispatcher.
                            System.Windows.Forms.MessageBox.Show(response.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        }
                    }

                });
            }
            catch (System.Exception e)
            {
                // Catches only errors raised while sending the request; exceptions inside the
                // response callback are not handled here.
                System.Windows.Forms.MessageBox.Show(e.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }
    }

}
