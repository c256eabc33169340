namespace POSApp.Data.DataModels
{
    public class MenuComboItem
    {
        public long ID { get; set; }
    }
}
