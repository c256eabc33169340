/*
 * Response body whose Record is its own type, so payloads can nest.
 */
namespace POSApp.Data.DataModels
{
    public class AddCustomerResponseBody
    {
        public AddCustomerResponseBody Record { get; set; }
        public int Id { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
}
