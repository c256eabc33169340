namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// The money part of an event save request; TotalAmount goes as text.
    /// </summary>
    public class BanquetData
    {
        public string TotalAmount { get; set; }
        public decimal? DepositedAmount { get; set; }
        public decimal? BalanceAmount { get; set; }
        public string AccountManager { get; set; }

        public BanquetData(string totalAmount, decimal? depositedAmount, decimal? balanceAmount, string accountManager)
        {
            TotalAmount = totalAmount;
            DepositedAmount = depositedAmount;
            BalanceAmount = balanceAmount;
            AccountManager = accountManager;
        }
    }
}
