namespace POSApp.Models
{
    /// <summary>
    /// CardConnect card-on-file indicator; C marks a customer-initiated use of a stored card.
    /// </summary>
    public class CardConnectcof
    {
        public static string C => "C";
    }
}
