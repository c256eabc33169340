namespace POSApp.Models
{
    /// <summary>
    /// CardConnect scheduled card-on-file indicator; N marks a transaction that is not scheduled.
    /// </summary>
    public class CardConnectcofscheduled
    {
        public static string N => "N";
    }
}
