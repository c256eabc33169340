namespace POSApp.Models
{
    /// <summary>
    /// An account of the QuickBooks chart of accounts: its account number as the back-office code, and its name.
    /// </summary>
    public class ChartOfAccount
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
