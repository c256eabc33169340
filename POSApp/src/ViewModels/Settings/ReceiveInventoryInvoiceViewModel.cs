/*
 * Holds the header, lines and totals of an inventory receipt entered against a vendor invoice, and
 * posts them as a purchase invoice. It shares state with the ReceiveInventoryInvoice window in
 * both directions: it calls the window's CalculateTotals after every added or removed line, and it
 * unchecks the window's data grid select-all checkbox. The constructor starts loading the product
 * list for the item box. OnAddSearchItem turns the chosen product into a line and RemoveItem drops
 * one. Save checks the input, sends the complete lines and raises AfterAddPurchaseInvoice when the
 * server reports status 1.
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
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using RestSharp;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Receives inventory on a vendor invoice that has no purchase order: the lines and totals
    /// of the invoice, saved as a purchase invoice. The totals are worked out by the window.
    /// </summary>
    public class ReceiveInventoryInvoiceViewModel : ViewModelBase
    {
        /// <summary>
        /// The owning window; OnAddSearchItem and RemoveItem reach into it, so it must exist for as
        /// long as this view model is used.
        /// </summary>
        private readonly ReceiveInventoryInvoice receiveInventoryInvoice;
        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// Raised with a null sender and null arguments, and only after the server answers a save
        /// with status 1.
        /// </summary>
        public event EventHandler AfterAddPurchaseInvoice;

        public ICommand SaveCommand { get; set; }
        public ICommand RemoveItemCommand { get; set; }

        /// <summary>
        /// Set to 1 when a row change, not the user, unchecks the select-all header.
        /// </summary>
        public int uncheck;

        private ObservableCollection<PurchaseOrderInvoiceItem> purchaseInvoiceItems = new ObservableCollection<PurchaseOrderInvoiceItem>();
        public ObservableCollection<PurchaseOrderInvoiceItem> PurchaseInvoiceItems
        {
            get { return purchaseInvoiceItems; }
            set { purchaseInvoiceItems = value; RaisePropertyChanged("PurchaseInvoiceItems"); }
        }

        private ObservableCollection<InventoryProducts> items;
        public ObservableCollection<InventoryProducts> Items
        {
            get { return items; }
            set { items = value; RaisePropertyChanged("Items"); }
        }

        private InventoryProducts selectedItem;
        public InventoryProducts SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; RaisePropertyChanged("SelectedItem"); }
        }

        private string supplierName;
        public string SupplierName
        {
            get { return supplierName; }
            set { supplierName = value; RaisePropertyChanged("SupplierName"); }
        }

        private long? supplierID;
        public long? SupplierID
        {
            get { return supplierID; }
            set { supplierID = value; RaisePropertyChanged("SupplierID"); }
        }

        private string invoiceNumber;
        public string InvoiceNumber
        {
            get { return invoiceNumber; }
            set { invoiceNumber = value; RaisePropertyChanged("InvoiceNumber"); }
        }

        /// <summary>
        /// Both dates start at the moment the view model is built.
        /// </summary>
        private DateTime receiveDate = DateTime.Now;
        public DateTime ReceiveDate
        {
            get { return receiveDate; }
            set { receiveDate = value; RaisePropertyChanged("ReceiveDate"); }
        }

        private DateTime? invoiceDate = DateTime.Now;
        public DateTime? InvoiceDate
        {
            get { return invoiceDate; }
            set { invoiceDate = value; RaisePropertyChanged("InvoiceDate"); }
        }

        private decimal? intendedInvoiceShippingCost;
        /// <summary>
        /// The shipping cost typed for the whole invoice, which the window spreads over the lines.
        /// </summary>
        public decimal? IntendedInvoiceShippingCost
        {
            get { return intendedInvoiceShippingCost; }
            set { intendedInvoiceShippingCost = value; RaisePropertyChanged("IntendedInvoiceShippingCost"); }
        }

        /// <summary>
        /// The shipping amount that Save sends; IntendedInvoiceShippingCost itself is not part of
        /// the request.
        /// </summary>
        private decimal? invoiceShippingCost;
        public decimal? InvoiceShippingCost
        {
            get { return invoiceShippingCost; }
            set { invoiceShippingCost = value; RaisePropertyChanged("InvoiceShippingCost"); }
        }

        /// <summary>
        /// ProductCostTotal, InvoiceTotalAmount and TotalQuantityReceived are not computed in this
        /// class; Save sends the first two as they stand.
        /// </summary>
        private decimal? productCostTotal;
        public decimal? ProductCostTotal
        {
            get { return productCostTotal; }
            set { productCostTotal = value; RaisePropertyChanged("ProductCostTotal"); }
        }

        private decimal? invoiceTotalAmount;
        public decimal? InvoiceTotalAmount
        {
            get { return invoiceTotalAmount; }
            set { invoiceTotalAmount = value; RaisePropertyChanged("InvoiceTotalAmount"); }
        }

        private decimal? totalQuantityReceived;
        public decimal? TotalQuantityReceived
        {
            get { return totalQuantityReceived; }
            set { totalQuantityReceived = value; RaisePropertyChanged("TotalQuantityReceived"); }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        public ReceiveInventoryInvoiceViewModel(ReceiveInventoryInvoice receiveInventoryInvoice, IEventAggregator eventAggregator)
        {
            this.receiveInventoryInvoice = receiveInventoryInvoice;
            this.eventAggregator = eventAggregator;
            SaveCommand = new DelegateCommand(Save);
            RemoveItemCommand = new DelegateCommand<object>(RemoveItem);
            LoadItems();
        }

        /// <summary>
        /// The products offered in the item box, without combos and services, sorted by name.
        /// </summary>
        private void LoadItems()
        {
            // The reply body is parsed on the UI thread. A non-OK reply or a missing product list
            // leaves Items as it was, which is null until a load succeeds.
            POSDataAccess.GetProducts(new { ApplicationData.Instance.SelectedCourse.Club.ClubId }, delegate (IRestResponse xx)
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    var response = JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);
                    if (response?.Record?.Products != null)
                        Items = new ObservableCollection<InventoryProducts>(response.Record.Products.Where(x => x.InventoryType != "COMBO" && x.InventoryType != "SERV").OrderBy(x => x.Name));
                }));
            });
        }

        /// <summary>
        /// Adds the product chosen in the item box as a line with no quantity or unit cost yet.
        /// </summary>
        public void OnAddSearchItem()
        {
            if (SelectedItem == null)
                return;
            // A line counts as a duplicate only when both the product id and the title match the
            // chosen product; the selection is then cleared and nothing is added.
            if (PurchaseInvoiceItems.Any(i => i.CourseFoodItemDetailId == SelectedItem.ID && i.Title == SelectedItem.Name))
            {
                System.Windows.Forms.MessageBox.Show("Item already exist", "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                SelectedItem = null;
                return;
            }
            PurchaseInvoiceItems.Add(POReceiveInventoryInvoiceViewModel.NewReceiveLine(SelectedItem));
            // uncheck is set before the header changes, so whatever reacts to that change already
            // sees 1. The header of column 0 must be a CheckBox; otherwise the cast gives null and
            // the next line throws.
            if (!string.IsNullOrWhiteSpace(SelectedItem.Barcode))
            {
                uncheck = 1;
                (receiveInventoryInvoice.dataGrid.Columns[0].Header as System.Windows.Controls.CheckBox).IsChecked = false;
            }
            // Clearing the selection lets the item box pick again. The totals are recalculated
            // only after the line is in the collection.
            SelectedItem = null;
            receiveInventoryInvoice.CalculateTotals();
        }

        private void RemoveItem(object obj)
        {
            // Anything other than a line object is ignored.
            var item = obj as PurchaseOrderInvoiceItem;
            if (item == null)
                return;
            PurchaseInvoiceItems.Remove(item);
            receiveInventoryInvoice.CalculateTotals();
        }

        /// <summary>
        /// Only lines with a received quantity and a unit cost are sent.
        /// </summary>
        private void Save()
        {
            if (string.IsNullOrWhiteSpace(InvoiceNumber))
            {
                AlertManager.ShowAlert("Please enter the invoice number");
                return;
            }
            // A line needs both values to be non-null, and zero counts as filled. Example:
            // quantity 0 with unit cost 2.50 is sent, while quantity 4 with no cost is dropped
            // without a warning.
            var itemsToSave = PurchaseInvoiceItems.Where(i => i.PurchaseQuantity != null && i.UnitCost != null).ToList();
            if (itemsToSave.Count == 0)
            {
                AlertManager.ShowAlert("Please enter the quantity and unit cost of at least one item");
                return;
            }
            // Every line goes out with CourseFoodOrderItemId 0; the other members copy the line's
            // fields under the same names.
            var itemsList = itemsToSave.Select(i => new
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
                i.Notes,
                i.Description,
                i.PLU,
                i.Barcode,
                i.BarcodeType,
                i.OnHandQuantity,
                i.OnHandCost
            }).ToList();
            // ReceivalDate is formatted as a date only, so the time of day is dropped.
            // vInvoiceDate is passed as the DateTime value itself and may be null.
            var request = new
            {
                supplierName = SupplierName,
                supplierID = SupplierID,
                InvoiceNumber = InvoiceNumber,
                ReceivalDate = ReceiveDate.ToString("yyyy-MM-dd"),
                ShippingCost = InvoiceShippingCost,
                vInvoiceDate = InvoiceDate,
                PmSubTotal = ProductCostTotal,
                PmTotal = InvoiceTotalAmount,
                CourseID = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Items = itemsList
            };
            IsBusy = true;
            // IsBusy clears on every reply. Non-OK replies other than Unauthorized go to
            // HandleUnprocessableResponseErrorMessage and skip the alert below.
            POSDataAccess.AddPurchaseInvoiceData(request, delegate (IRestResponse xx)
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    HandleUnprocessableResponseErrorMessage(true, xx);
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    var responseData = JObject.Parse(xx.Content);
                    // A missing Status token reads as 0, so no event is raised. A missing Message
                    // shows the fallback text, and the alert appears whatever the status.
                    long status = long.Parse(responseData.SelectToken("Status")?.Value<string>() ?? "0");
                    AlertManager.ShowAlert(responseData.SelectToken("Message")?.Value<string>() ?? "Operation completed");
                    if (status == 1)
                    {
                        AfterAddPurchaseInvoice?.Invoke(null, null);
                    }
                }));
            });
        }
    }
}
