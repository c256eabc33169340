/*
 * Holds only the outlet name. ReceiptPrintDto refers to it as Outlet.
 */
namespace POSApp.Data.DataModels.Sales
{
    public class ReceiptOutlet
    {
        public string Name { get; set; }
    }
}
