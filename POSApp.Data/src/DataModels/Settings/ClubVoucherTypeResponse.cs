/*
 * Carries a ClubVoucherTypeRecord in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class ClubVoucherTypeResponse : BaseResponseBody
    {
        public ClubVoucherTypeRecord Record { get; set; }
    }
}
