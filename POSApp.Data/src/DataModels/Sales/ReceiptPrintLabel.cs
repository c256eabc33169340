/*
 * Label texts for the card, trace number and card holder lines of a receipt. ReceiptStoreSettings
 * holds it as PrintLabel.
 */
namespace POSApp.Data.DataModels.Sales
{
    public class ReceiptPrintLabel
    {
        public string Card { get; set; }
        public string TraceNumber { get; set; }
        public string CardHolder { get; set; }
    }
}
