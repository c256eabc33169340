namespace POSApp
{
    /// <summary>
    /// The bearer token of the voucher service site.
    /// </summary>
    public class TokenInfo
    {
        public string AccessToken { get; set; }
    }
}
