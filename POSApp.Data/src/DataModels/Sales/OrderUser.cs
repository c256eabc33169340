/*
 * Contact details of an order's user: first and last name, email and mobile number.
 */
namespace POSApp.Data.DataModels.Sales
{
    public class OrderUser
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string MobileNo { get; set; }
    }
}
