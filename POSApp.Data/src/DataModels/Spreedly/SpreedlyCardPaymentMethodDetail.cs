/*
 * Holds the card fields of a Spreedly tokenization reply; CreditOrDebit is the one member not
 * named in the payload's lower-case style.
 */
namespace POSApp.Data.DataModels.Spreedly
{
    /// <summary>
    /// A tokenized card as Spreedly returns it; the lower-case names match the payload.
    /// </summary>
    public class SpreedlyCardPaymentMethodDetail
    {
        public string token { get; set; }
        public string created_at { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string full_name { get; set; }
        public string address2 { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string zip { get; set; }
        public string number { get; set; }
        public string card_type { get; set; }
        /// <summary>
        /// Month and year are plain ints, so each stays 0 when the reply gives no value for it.
        /// </summary>
        public int month { get; set; }
        public int year { get; set; }
        public string CreditOrDebit { get; set; }
    }
}
