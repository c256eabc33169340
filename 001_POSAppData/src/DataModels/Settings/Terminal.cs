namespace POSApp.Data.DataModels.Settings
{
    public class Terminal
    {
        public int? Id { get; set; }
        public string Title { get; set; }
    }
}
