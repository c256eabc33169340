/*
 * Request bodies for storing a card or bank account and for authorizing and capturing payments
 * through Spreedly. Lower-case snake_case property names match the JSON field names of that API
 * when serialized by name. Each constructor creates its nested objects, so a caller can fill
 * fields such as payment_method.credit_card directly after construction. CaptureFundsRequest is
 * the exception: it has no nested object and only carries a transaction token and format.
 */
namespace POSApp.Data.DataModels.Spreedly
{
    public class SpreedlyCreditRequestBody : ISpreedlyRequest
    {
        public SpreedlyCreditRequestBody()
        {
            // Pre-creating the payment method avoids a null when the caller sets card fields
            // straight away.
            this.payment_method = new SpreedlyCreditPaymentMethod();
        }

        public SpreedlyCreditPaymentMethod payment_method { get; set; }
    }

    public class AuthorizeCreditCardRequest
    {
        public AuthorizeCreditCardRequest()
        {
            // The transaction, and through its own constructor its credit_card, exist right after
            // construction.
            this.transaction = new SpreedlyRequestTransaction();
        }

        public SpreedlyRequestTransaction transaction { get; set; }
    }

    public class CaptureFundsRequest
    {
        public CaptureFundsRequest()
        {
        }
        public string transaction_token { get; set; }
        public string format { get; set; }
    }

    public class SpreedlyRequestTransaction
    {
        public SpreedlyRequestTransaction()
        {
            this.credit_card = new SpreedlyCreditCardDetail();
        }
        public SpreedlyCreditCardDetail credit_card { get; set; }

        public string order_id { get; set; }
        /// <summary>
        /// The amount is sent as a string, so the caller decides its formatting before it goes on
        /// the wire.
        /// </summary>
        public string amount { get; set; }
        public string currency_code { get; set; }
        /// <summary>
        /// Lets the request state whether a card without a holder name is acceptable.
        /// </summary>
        public bool allow_blank_name { get; set; }
    }

    public class SpreedlyCreditPaymentMethod
    {
        public SpreedlyCreditPaymentMethod()
        {
            this.credit_card = new SpreedlyCreditCardDetail();
        }
        public SpreedlyCreditCardDetail credit_card { get; set; }
    }

    public class SpreedlyBankRequestBody : ISpreedlyRequest
    {
        public SpreedlyBankRequestBody()
        {
            this.payment_method = new SpreedlyBankPaymentMethod();
        }

        public SpreedlyBankPaymentMethod payment_method { get; set; }
    }
    public class SpreedlyBankPaymentMethod
    {
        public SpreedlyBankPaymentMethod()
        {
            // Only bank_account is pre-created; retained and email keep their defaults (false and
            // null) unless set.
            this.bank_account = new SpreedlyBankAccountDetail();
        }

        public SpreedlyBankAccountDetail bank_account { get; set; }
        public bool retained { get; set; }
        public string email { get; set; }

    }

    public class SpreedlyBankAccountDetail
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string bank_routing_number { get; set; }
        public string bank_account_number { get; set; }
        public string bank_account_type { get; set; }
        public string bank_account_holder_type { get; set; }
    }
}
