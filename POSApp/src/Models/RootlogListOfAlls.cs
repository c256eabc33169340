namespace POSApp.Models
{
    /// <summary>
    /// Reply of the server banking report: one page of rows and the totals of the whole range.
    /// </summary>
    public class RootlogListOfAlls
    {
        public LogListOfAlls Record { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
    }
}
