namespace POSApp.Data.DataModels.Sales
{
    /// <summary>
    /// The receipt printer a text receipt is laid out for; LineWidth is its characters per line.
    /// </summary>
    public class ReceiptPrinterType
    {
        public int LineWidth { get; set; }
    }
}
