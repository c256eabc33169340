namespace POSApp
{
    /// <summary>
    /// The voucher service site the register talks to.
    /// </summary>
    public class SiteInfo
    {
        public string APIBaseURL { get; set; }
    }
}
