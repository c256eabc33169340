/*
 * Carries a DiscountRecordBody in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class DiscountResponseBody : BaseResponseBody
    {
        public DiscountRecordBody Record { get; set; }
    }
}
