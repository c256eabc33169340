namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// Filter of an event list request. Without a page size and number the whole filtered list
    /// is asked for.
    /// </summary>
    public class ManageEvents
    {
        public long ClubId { get; set; }
        public string Type { get; set; }
        public string SearchText { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public int? PageSize { get; set; }
        public int? PageNo { get; set; }

        public ManageEvents(long clubId, string type, string searchText, string startDate, string endDate, int? pageSize = null, int? pageNo = null)
        {
            ClubId = clubId;
            Type = type;
            SearchText = searchText;
            StartDate = startDate;
            EndDate = endDate;
            PageSize = pageSize;
            PageNo = pageNo;
        }
    }
}
