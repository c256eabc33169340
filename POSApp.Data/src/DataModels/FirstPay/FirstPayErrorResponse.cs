/*
 * Error reply from the gateway: a list of error details.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.FirstPay
{
    public class FirstPayErrorResponse
    {
        public List<FirstPayErrorDetails> errors { get; set; }
    }
}
