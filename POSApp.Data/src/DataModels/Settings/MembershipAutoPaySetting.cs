namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// Auto-pay of a membership: Type "fixed_amount" pays Amount, any other type pays the balance.
    /// </summary>
    public class MembershipAutoPaySetting
    {
        public string Type { get; set; }
        public decimal? Amount { get; set; }
    }
}
