/*
 * Answer that carries the customer dashboard figures in Record, with Status and Message.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class CustomersProfileDashboardResponse : BaseResponseBody
    {
        public CustomersProfileDashboard Record { get; set; }
    }
}
