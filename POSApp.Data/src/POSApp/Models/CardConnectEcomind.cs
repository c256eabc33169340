namespace POSApp.Models
{
    /// <summary>
    /// CardConnect e-commerce indicator; E marks an e-commerce (card not present) transaction.
    /// </summary>
    public class CardConnectEcomind
    {
        public static string E => "E";
    }
}
