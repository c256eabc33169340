namespace POSApp.Models
{
    /// <summary>
    /// A toast shown by the notification view; Id tells the toasts apart.
    /// </summary>
    public class Notification
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
