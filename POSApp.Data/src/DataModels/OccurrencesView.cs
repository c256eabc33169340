namespace POSApp.Data.DataModels
{
    /// <summary>
    /// One choice of how a booking repeats: "Daily" or "Weekly".
    /// </summary>
    public class OccurrencesView
    {
        public string ViewOccurrenc { get; set; }
    }
}
