namespace POSApp.Data.DataModels
{
    public class POSOrder
    {
        public long ID { get; set; }
        public long CourseID { get; set; }
    }
}
