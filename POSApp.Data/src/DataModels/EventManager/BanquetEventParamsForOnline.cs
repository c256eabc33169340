namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// The whole filtered event list, archived or not, without paging.
    /// </summary>
    public class BanquetEventParamsForOnline : ManageEvents
    {
        public bool IsArchived { get; set; }

        public BanquetEventParamsForOnline(long clubId, string type, string searchText, string startDate, string endDate, bool isArchived)
            : base(clubId, type, searchText, startDate, endDate)
        {
            IsArchived = isArchived;
        }
    }
}
