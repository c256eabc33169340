namespace POSApp.Models
{
    /// <summary>
    /// A toast shown by the notification view; Id tells the toasts apart.
    /// </summary>
    public class Notification
    {
        public int Id { get; set; }
    }
}
