/*
 * A tip for a customer, with the customer's hotel and name.
 */
namespace POSApp.Data.DataModels
{
    public class TipInformation
    {
        public string CustomerHotel { get; set; }

        public string CustomerName { get; set; }

        public decimal TipAmount { get; set; }
    }
}
