/*
 * One tax entry of an order, as a nullable amount.
 */
namespace POSApp.Data.DataModels
{
    public class OrderTax
    {
        public decimal? TaxAmount { get; set; }
    }
}
