/*
 * Carries a CustomPaymentTypeChartOfAccountsRecord in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class CustomPaymentTypeChartOfAccountsBody : BaseResponseBody
    {
        public CustomPaymentTypeChartOfAccountsRecord Record { get; set; }
    }
}
