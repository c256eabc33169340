namespace POSApp.Data.DataModels.Sales
{
    public class ReceiptStoreSettings
    {
        /// <summary>
        /// 1 when the terms are printed.
        /// </summary>
        public int PrintTerms { get; set; }
        public ReceiptPrintLabel PrintLabel { get; set; }
    }
}
