/*
 * A plain data record for one accounting distribution line: a translation code, reference,
 * description and a double amount.
 */
namespace POSApp.Models
{
    public class AccountDistribution
    {
        public string TranslationCode { get; set; }
        public string Reference { get; set; }
        public string Description { get; set; }
        public double Amount { get; set; }
    }
}
