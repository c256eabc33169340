namespace POSApp.Data.DataModels
{
    /// <summary>
    /// Answer to saving a cash payout; Record is the payout as saved.
    /// </summary>
    public class CashPayoutResBody : BaseResponseBody
    {
    }
}
