using System.Collections.Generic;

namespace POSApp.Data.DataModels.FirstPay
{
    /// <summary>
    /// Reply of the FirstPay card tokenizer; data carries the card token and the card type.
    /// </summary>
    public class FirstPayCCTokenResponse
    {
        public FirstPaySaleData data { get; set; }
        public string isError { get; set; }
        public List<string> errorMessages { get; set; }
        public string validationHasFailed { get; set; }
        public List<FirstPayErrorDetails> validationFailures { get; set; }
    }
}
