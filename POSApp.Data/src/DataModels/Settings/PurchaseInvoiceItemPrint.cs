namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// One received item sent to label printing; BitImage holds its rendered barcode.
    /// </summary>
    public class PurchaseInvoiceItemPrint
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string FullName { get; set; }
        public string PLU { get; set; }
        public string Barcode { get; set; }
        public string BarcodeType { get; set; }
        public decimal? SellingPrice { get; set; }
        public int ReceivedQunatity { get; set; }
        public long TotalQuantity { get; set; }
        public System.Drawing.Bitmap BitImage { get; set; }
    }
}
