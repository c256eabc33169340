/*
 * The payment method part of an authorization reply: card type, full name and a list of any errors
 * returned.
 */
using System.Collections.Generic;
using System;
namespace POSApp.Data.DataModels.Spreedly
{
    public class SpreedlyAuthorizationPaymentMethod
    {
        public string card_type { get; set; }
        public string full_name { get; set; }
        public List<SpreedlyErrorDetails> errors { get; set; }
    }
}
