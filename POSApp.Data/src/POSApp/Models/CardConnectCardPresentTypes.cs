namespace POSApp.Models
{
    /// <summary>
    /// CP means card present and CNP card not present, as CardConnect expects them.
    /// </summary>
    public class CardConnectCardPresentTypes
    {
        public static string CP => "CP";
        public static string CNP => "CNP";
    }
}
