namespace POSApp.Data.DataModels.Settings
{
    public class MembershipClass
    {
        public long ID { get; set; }
        public bool IsrowEnabled { get; set; }
        public string Title { get; set; }
    }
}
