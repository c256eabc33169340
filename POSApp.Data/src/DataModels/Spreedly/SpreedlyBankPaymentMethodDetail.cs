namespace POSApp.Data.DataModels.Spreedly
{
    /// <summary>
    /// A tokenized bank account as Spreedly returns it; the lower-case names match the payload.
    /// </summary>
    public class SpreedlyBankPaymentMethodDetail
    {
        public string token { get; set; }
        public string created_at { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string full_name { get; set; }
        public string routing_number_display_digits { get; set; }
        public string account_number_display_digits { get; set; }
        public string account_type { get; set; }
        public string account_holder_type { get; set; }
    }
}
