/*
 * Carries a CustomPaymentTypeRecord in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class CustomPaymentTypeResponse : BaseResponseBody
    {
        public CustomPaymentTypeRecord Record { get; set; }
    }
}
