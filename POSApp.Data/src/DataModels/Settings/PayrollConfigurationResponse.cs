/*
 * Response whose Record is the club's single payroll configuration.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class PayrollConfigurationResponse : BaseResponseBody
    {
        public PayrollConfiguration Record { get; set; }
    }
}
