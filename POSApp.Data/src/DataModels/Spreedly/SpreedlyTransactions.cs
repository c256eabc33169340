/*
 * Response shapes deserialized from Spreedly transaction and error replies, plus a separate
 * card-token result with PascalCase fields. SpreedlyTransactionBase holds the fields every
 * transaction reply shares. The authorization transaction extends it with the gateway response and
 * the payment method used. The authorization and capture responses both wrap that same
 * authorization transaction type, so callers read both results the same way. Constructors
 * pre-create nested objects, so a freshly built instance has no null transaction, response or
 * payment method until a deserializer overwrites them.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Spreedly
{
    public class SpreedlyAuthorizationResponse
    {
        public SpreedlyAuthorizationResponse()
        {
            this.transaction = new SpreedlyAuthorizationTransaction();
        }
        public SpreedlyAuthorizationTransaction transaction { get; set; }
    }

    public class SpreedlyAuthorizationTransaction : SpreedlyTransactionBase
    {
        public SpreedlyAuthorizationTransaction()
        {
            this.response = new SpreedlyTransactionResponse();
            // Both nested objects are created here, so code reading response or payment_method on
            // a new instance does not hit null.
            this.payment_method = new SpreedlyAuthorizationPaymentMethod();
        }
        public bool retain_on_success { get; set; }
        public bool payment_method_added { get; set; }
       public SpreedlyTransactionResponse response { get; set; }
        public SpreedlyAuthorizationPaymentMethod payment_method { get; set; }
    }

    public class SpreedlyCaptureFundsResponse
    {
        public SpreedlyCaptureFundsResponse()
        {
            // Capture results are read into the authorization transaction shape, which includes
            // retain_on_success and payment_method.
            this.transaction = new SpreedlyAuthorizationTransaction();
        }
        public SpreedlyAuthorizationTransaction transaction { get; set; }

    }

    public class SpreedlyCaptureFundsTransaction : SpreedlyTransactionBase
    {
        /// <summary>
        /// Adds gateway-specific response fields and a reference token to the shared transaction
        /// fields.
        /// </summary>
        public List<string> gateway_specific_response_fields { get; set; }
        public SpreedlyTransactionResponse response { get; set; }
        public string reference_token { get; set; }
    }

    /// <summary>
    /// Card and bank results share one interface but carry different transaction detail types, so
    /// callers pick the concrete type by payment kind.
    /// </summary>
    public class SpreedlyCardMethodResponse:ISpreedlyPaymentMethodResponse
    {
        public SpreedlyCardTransactionDetail transaction { get; set; }

    }

    public class SpreedlyBankMethodResponse:ISpreedlyPaymentMethodResponse
    {
        public SpreedlyBankTransactionDetail transaction { get; set; }
    }


    public class SpreedlyErrorResponse
    {
        /// <summary>
        /// An error reply is a list; each entry names the attribute it concerns, a message and a
        /// key.
        /// </summary>
        public List<SpreedlyErrorDetails> errors { get; set; }
    }

    public class SpreedlyErrorDetails
    {
        public string attribute { get; set; }
        public string message { get; set; }
        public string key { get; set; }
    }

    /// <summary>
    /// Uses PascalCase names unlike the Spreedly shapes and returns a CardSafeToken, the same name
    /// as the wallet field CustomerWalletDetails.CardSafeToken.
    /// </summary>
    public class BasysCardTokenResponse
    {
        public bool Success { get; set; }
        public string RespMSG { get; set; }
        public int Result { get; set; }
        public string ExtData { get; set; }
        public string Message { get; set; }
        public string CardSafeToken { get; set; }
    }

    /// <summary>
    /// Timestamps, amount and latency are all kept as strings, so any parsing or arithmetic is left
    /// to the caller.
    /// </summary>
    public class SpreedlyTransactionBase
    {
        public bool on_test_gateway { get; set; }
        public string created_at { get; set; }
        public string updated_at { get; set; }
        public bool succeeded { get; set; }
        public string state { get; set; }
        public string token { get; set; }
        public string transaction_type { get; set; }
        public string order_id { get; set; }
        public string ip { get; set; }
        public string description { get; set; }
        public string email { get; set; }
        public string merchant_name_desciptor { get; set; }
        public string merchant_location_desciptor { get; set; }
        public List<string> gateway_specific_fields { get; set; }
        public string gateway_transaction_id { get; set; }
        public string gateway_latency_ms { get; set; }
        public string amount { get; set; }
        public string currency_code { get; set; }
        public string message_key { get; set; }
        public string message { get; set; }
        public string gateway_token { get; set; }
        public string gateway_type { get; set; }
    }

    public class SpreedlyTransactionResponse
    {
        /// <summary>
        /// Only success is a bool. Flags such as pending, cancelled and fraud_review arrive as
        /// strings and need parsing before being tested.
        /// </summary>
        public bool success { get; set; }
        public string message { get; set; }
        public string avs_code { get; set; }
        public string avs_message { get; set; }
        public string cvv_code { get; set; }
        public string cvv_message { get; set; }
        public string pending { get; set; }
        public string result_unknown { get; set; }
        public string error_code { get; set; }
        public string error_detail { get; set; }
        public string cancelled { get; set; }
        public string fraud_review { get; set; }
        public string created_at { get; set; }
        public string updated_at { get; set; }

    }
}
