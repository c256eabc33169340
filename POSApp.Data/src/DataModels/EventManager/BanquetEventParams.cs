namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// One page of an event list, archived or not.
    /// </summary>
    public class BanquetEventParams : ManageEvents
    {
        public bool IsArchived { get; set; }

        public BanquetEventParams(long clubId, string type, string searchText, string startDate, string endDate, int pageSize, int pageNo, bool isArchived)
            : base(clubId, type, searchText, startDate, endDate, pageSize, pageNo)
        {
            IsArchived = isArchived;
        }
    }
}
