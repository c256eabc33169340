/*
 * Card fields named in lower case, all held as strings including month and year. CreditOrDebit
 * alone is Pascal-case.
 */
namespace POSApp.Data.DataModels.Spreedly
{
    public class SpreedlyCreditCardDetail
    {
        public string full_name { get; set; }
        public string number { get; set; }
        public string month { get; set; }
        public string year { get; set; }
        public string verification_value { get; set; }
        public string CreditOrDebit { get; set; }
    }
}
