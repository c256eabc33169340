namespace POSApp.Services
{
    /// <summary>
    /// An extended price of a terminal's standard pricing.
    /// </summary>
    public class TermExtPricing
    {
        public string Name { get; set; }
    }
}
