/*
 * Gateway sale reply with the sale data, error messages and validation failures. Its success,
 * error and validation flags come as text, not bool.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.FirstPay
{
    public class FirstPaySaleResponse
    {
        public FirstPaySaleData data { get; set; }
        public string isSuccess { get; set; }
        public string isError { get; set; }
        public List<string> errorMessages { get; set; }
        public string validationHasFailed { get; set; }
        public List<FirstPayErrorDetails> validationFailures { get; set; }
    }
}
