namespace POSApp.Models
{
    /// <summary>
    /// A QuickBooks class: its ListID as the back-office code, and its name.
    /// </summary>
    public class Classifications
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
