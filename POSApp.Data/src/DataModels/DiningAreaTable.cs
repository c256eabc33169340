namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The table an order sits at; SplitType and SplitCount say how its bill is split.
    /// </summary>
    public class DiningAreaTable
    {
        public string SplitType { get; set; }

        public int? SplitCount { get; set; }
    }
}
