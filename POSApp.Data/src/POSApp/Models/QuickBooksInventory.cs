namespace POSApp.Models
{
    /// <summary>
    /// An item to add to QuickBooks; the account refs are account full names.
    /// </summary>
    public class QuickBooksInventory
    {
        public string Name { get; set; }
        public decimal? SalesPrice { get; set; }
        public string IncomeAccountRef { get; set; }
        public string COGSAccountRef { get; set; }
        public string AssetAccountRef { get; set; }
    }
}
