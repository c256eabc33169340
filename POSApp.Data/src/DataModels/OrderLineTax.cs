/*
 * A tax on an order line: its rate and, when known, its amount.
 */
namespace POSApp.Data.DataModels
{
    public class OrderLineTax
    {
        public decimal? TaxAmount { get; set; }
        public decimal TaxRate { get; set; }
    }
}
