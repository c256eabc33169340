using System.Collections.ObjectModel;

namespace POSApp.Printing
{
    /// <summary>
    /// A named group of receipts or labels (for example "Terminal" or "RESERVATION LABEL") with
    /// the printer connections that print it.
    /// </summary>
    public class PrintGroup : Bindable
    {
        public int PrintGroupName_Id { get; set; }
        public string PrintGroupName { get; set; }
        public string GroupName { get; set; }
        public int? SortOrder { get; set; }
        public ObservableCollection<PrinterConnection> printers { get; set; } = new ObservableCollection<PrinterConnection>();
    }
}
