/*
 * Card data whose lower snake-case names match gateway fields, with month and year kept as
 * strings. CreditRequestBody accepts only this type or a subclass that has a parameterless
 * constructor.
 */
namespace POSApp.Data.DataModels
{
    public class CreditCardDetail
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string full_name { get; set; }
        public string number { get; set; }
        public string month { get; set; }
        public string year { get; set; }
        public string CreditOrDebit { get; set; }
        public string creditCardToken { get; set; }
        public string cardType { get; set; }
    }
}
