/*
 * Answer that carries the customer groups record alongside Status and Message.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class CustomersGroupResponseBody : BaseResponseBody
    {
        public CustomersGroupRecord Record { get; set; }
    }
}
