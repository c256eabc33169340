/*
 * Carries a ClubVoucherTypeChartOfAccountsRecord in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class ClubVoucherTypeChartOfAccountsBody : BaseResponseBody
    {
        public ClubVoucherTypeChartOfAccountsRecord Record { get; set; }
    }
}
