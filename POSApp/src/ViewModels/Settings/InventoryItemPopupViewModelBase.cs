/*
 * Shares the save and close logic of the inventory item dialogs, which pass in their window, the
 * event aggregator and the product being edited. SaveCommand checks for a name and sends Product
 * to POSDataAccess.SaveInventoryItem. When the server reports success, it hands the reply to the
 * subclass through OnSaved on the UI dispatcher. CloseCommand closes the window given to the
 * constructor. GetAllPrinter stands apart from the save path and queries WMI for the installed
 * printers.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Data;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// What the add and edit inventory item dialogs share: the product, its save and the printer
    /// list of the label printing popups opened from them.
    /// </summary>
    public abstract class InventoryItemPopupViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Window closed by CloseCommand. It may be null, in which case closing does nothing.
        /// </summary>
        private readonly Window view;

        public IEventAggregator EventAggregator { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand CloseCommand { get; set; }

        public InventoryProducts Product
        {
            get { return GetPropertyValue<InventoryProducts>(); }
            set { SetPropertyValue(value); }
        }
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        protected InventoryItemPopupViewModelBase(Window view, IEventAggregator eventAggregator, InventoryProducts product)
        {
            this.view = view;
            EventAggregator = eventAggregator;
            Product = product;
            SaveCommand = new DelegateCommand(OnSave);
            CloseCommand = new DelegateCommand(() => this.view?.Close());
        }

        /// <summary>
        /// Runs on the UI thread after the server accepted the save.
        /// </summary>
        protected abstract void OnSaved(InventoryManagementUpdateResponseBody response);

        private void OnSave()
        {
            // An empty or whitespace-only name stops the save before any server call.
            if (string.IsNullOrWhiteSpace(Product.Name))
            {
                AlertManager.ShowAlert("Please enter item name", null, 2000);
                return;
            }
            IsBusy = true;
            POSDataAccess.SaveInventoryItem(Product, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                // A non-OK reply clears the busy flag but shows no message and leaves the dialog
                // open.
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<InventoryManagementUpdateResponseBody>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The server's message is shown for both outcomes; only Status true lets the
                    // subclass react.
                    AlertManager.ShowAlert(response.Message, null, 2000);
                    if (response.Status)
                    {
                        OnSaved(response);
                    }
                }));
            });
        }

        /// <summary>
        /// Lists the installed printers through WMI: Name holds a display text with status flags,
        /// PrinterName the raw name used for printing.
        /// </summary>
        public DataTable GetAllPrinter()
        {
            System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT * from Win32_Printer");
            var dataTable = new DataTable();
            dataTable.Columns.Add("Name");
            dataTable.Columns.Add("PrinterName");
            // Adds one row per printer; with no printers the table has its two columns and no
            // rows.
            foreach (var printer in searcher.Get())
            {
                var name = printer.GetPropertyValue("Name");
                var row = dataTable.NewRow();
                row["PrinterName"] = Convert.ToString(name);
                // Example: a printer named Office with Status OK, Default True and Network False
                // gets the Name text "Office (Status: OK, Default: True, Network: False" and the
                // PrinterName "Office".
                row["Name"] = string.Format("{0} (Status: {1}, Default: {2}, Network: {3}", name, printer.GetPropertyValue("Status"), printer.GetPropertyValue("Default"), printer.GetPropertyValue("Network"));
                dataTable.Rows.Add(row);
            }
            return dataTable;
        }
    }
}
