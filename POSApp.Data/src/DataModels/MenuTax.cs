/*
 * A tax on a menu entry: two rate fields and the amount.
 */
namespace POSApp.Data.DataModels
{
    public class MenuTax
    {
        public decimal Rate { get; set; }

        public decimal TaxRate { get; set; }

        public decimal TaxAmount { get; set; }
    }
}
