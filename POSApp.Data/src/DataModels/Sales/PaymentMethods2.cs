/*
 * Builds a display identifier for a recorded payment and decides whether signature and tip prompts
 * apply, all keyed off the Type string. Payment holds a loosely typed object. GetPaymentIdentifire
 * re-parses its string form into a JObject and, for card processor types, digs into a nested
 * JsonResponse string, while simpler types read one named member dynamically. The three
 * applicability checks switch over the same type names with different case lists, so a type
 * missing from a list yields false. Each method catches every exception and returns a fallback
 * value instead of throwing to its caller.
 */
using System;

using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Models;

namespace POSApp.Data.DataModels.Sales
{
    /// <summary>
    /// Type selects the branch in every method, so a new payment kind needs a case in each switch
    /// it should take part in; otherwise it falls through to an empty identifier or false.
    /// </summary>
    public class PaymentMethods2
    {
        public long Id { get; set; }
        public string Status { get; set; }
        public bool IsActive { get; set; }
        public string Type { get; set; }
        public long OrderId { get; set; }
        public decimal? Amount { get; set; }
        public int? SequenceNumber { get; set; }
        public long? TerminalID { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifyDate { get; set; }
        public string ModifyBy { get; set; }
        public string TransactionType { get; set; }
        /// <summary>
        /// Read two ways: its ToString() output is parsed as JSON, and members such as MembershipId
        /// or JsonResponse are bound at runtime, so a missing member throws and is caught by the
        /// enclosing method.
        /// </summary>
        public dynamic Payment { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string AmountShownOnReceipt { get; set; }
        public bool IsDescriptionVisible { get; set; }

        /// <summary>
        /// Returns "" when Type is unknown or when any step throws, because each branch assigns the
        /// result only as its last action. For example, a null Payment fails at Payment.ToString()
        /// and yields "". It can also return null: for ACH card types, or when the JSON lacks the
        /// requested key.
        /// </summary>
        public string GetPaymentIdentifire()
        {
            string paymentIdentnfire = "";
            try
            {
                JObject pObj = null;
                // Parsed up front for every type, including the ones that read Payment
                // dynamically, so a Payment whose string form is not valid JSON makes even a
                // membership_id lookup return "".
                pObj = JObject.Parse(Payment.ToString());
                string jsonResponse = string.Empty;
                string STIN;
                switch (Type)
                {
                    case "membership_id":
                        paymentIdentnfire = Convert.ToString(Payment.MembershipId);
                        break;
                    case "credit_voucher":
                        paymentIdentnfire = Convert.ToString(Payment.VoucherNumber);
                        break;
                    case "firstpay":
                        // A missing STIN key gives null here, and the Contains call below then
                        // throws, so the result is "".
                        STIN = (string)pObj["STIN"];
                        // STIN picks the response layout. A Spreedly marker reads the card number
                        // from the transaction object. A FirstPayToken or ACHToken marker reads
                        // data.maskedPan from the embedded response. Anything else uses MaskedPan
                        // or falls back to ReferenceNumber.
                        if (STIN.Contains("Spreedly"))
                        {
                            paymentIdentnfire = (string)pObj["transaction"]["payment_method"]["number"];
                        }
                        else if (STIN.Contains("FirstPayToken") || STIN.Contains("ACHToken"))
                        {
                            var json = (string)pObj["JsonResponse"];
                            // No embedded response for a token payment leaves the result at ""
                            // rather than falling back to a reference number as the other firstpay
                            // path does.
                            if (json == null)
                            {
                                break;
                            }
                            JObject responseObj = JObject.Parse(json);
                            paymentIdentnfire = (string)responseObj["data"]["maskedPan"];
                        }
                        else
                        {
                            // JsonResponse is itself a JSON string inside the payment JSON, so it
                            // is parsed a second time before its fields can be read.
                            jsonResponse = (string)pObj["JsonResponse"];
                            if (jsonResponse != null)
                            {
                                JObject first = JObject.Parse(jsonResponse);
                                paymentIdentnfire = (string)first["MaskedPan"];
                            }
                            else
                            {
                                paymentIdentnfire = (string)pObj["ReferenceNumber"];
                            }
                        }
                        break;
                    case "soundpayments":
                        // Same two-level lookup as plain firstpay, but the key is spelled
                        // MaskedPAN. JToken key lookup is case-sensitive, so the spelling must
                        // match the response exactly.
                        jsonResponse = (string)pObj["JsonResponse"];
                        if (jsonResponse != null)
                        {
                            JObject sound = JObject.Parse(jsonResponse);
                            paymentIdentnfire = (string)sound["MaskedPAN"];
                        }
                        else
                        {
                            paymentIdentnfire = (string)pObj["ReferenceNumber"];
                        }
                        break;

                    case "poslinkpayments":
                        // This processor stores its account field under BogusAccountNum, and its
                        // fallback key is RefNum rather than ReferenceNumber.
                        jsonResponse = (string)pObj["JsonResponse"];
                        if (jsonResponse != null)
                        {
                            JObject poslinkResponse = JObject.Parse(jsonResponse);
                            paymentIdentnfire = (string)poslinkResponse["BogusAccountNum"];
                        }
                        else
                        {
                            paymentIdentnfire = (string)pObj["RefNum"];
                        }
                        break;

                    case "cardconnect":
                        jsonResponse = (string)pObj["JsonResponse"];

                        // The null test comes first so that TransactionType is only read when a
                        // response exists. With no response, or when TransactionType is "resale",
                        // the retrieval reference retref is returned instead of a card number.
                        if (jsonResponse != null && !TransactionType.Equals("resale"))
                        {
                            JObject cardConnectResponse = JObject.Parse(jsonResponse);
                            string last4 = (string)cardConnectResponse["account"];
                            // The account number is masked before the ACH check, but the masked
                            // value is used only for non-ACH cards.
                            last4 = CardConnectAccount.AddMaskToAccountNo(last4);
                            string cardType = (string)pObj["CardType"];

                            // Comparison is exact and case-sensitive, so "ach" would still return
                            // the masked account.
                            if (!string.IsNullOrEmpty(cardType) && cardType.Equals("ACH"))
                            {
                                paymentIdentnfire = null;
                            }
                            else
                            {
                                paymentIdentnfire = last4;
                            }
                        }
                        else
                        {
                            paymentIdentnfire = (string)pObj["retref"];
                        }
                        break;

                    case "cloverconnect":
                        // The embedded response is deserialized into a typed object rather than
                        // walked as a JObject. The null-conditional chain below therefore
                        // tolerates missing payment or cardTransaction sections.
                        CloverConnectAuthResponse cloverResponse = JsonConvert.DeserializeObject<CloverConnectAuthResponse>((string)pObj["JsonResponse"]);

                        if (cloverResponse != null && !TransactionType.Equals("resale"))
                        {
                            string cardNo = CloverConnectAccount.AddMaskToCardNo(cloverResponse?.payment?.cardTransaction?.last4, true);
                            // When masking last4 produces an empty string, the first six digits
                            // are masked instead, with the second argument flipped to false.
                            if (cardNo == "")
                            {
                                cardNo = CloverConnectAccount.AddMaskToCardNo(cloverResponse?.payment?.cardTransaction?.first6, false);
                            }
                            string cloverCardType = (string)pObj["CardType"];

                            if (!string.IsNullOrEmpty(cloverCardType) && cloverCardType.Equals("ACH"))
                            {
                                paymentIdentnfire = null;
                            }
                            else
                            {
                                paymentIdentnfire = cardNo;
                            }
                        }
                        else
                        {
                            paymentIdentnfire = (string)pObj["retref"];
                        }
                        break;
                    // custom, event_deposit, teebookingpayment and interclub each read a single
                    // member directly from the dynamic Payment, and Convert.ToString turns a null
                    // member into "".
                    case "custom":
                        paymentIdentnfire = Convert.ToString(Payment.CustomPaymentIdentifier);
                        break;

                    case "event_deposit":
                        paymentIdentnfire = Convert.ToString(Payment.EventId);
                        break;

                    case "teebookingpayment":
                        paymentIdentnfire = Convert.ToString(Payment.TeeBookingId);
                        break;
                    case "interclub":
                        paymentIdentnfire = Convert.ToString(Payment.Identifier);
                        break;

                    // Explicitly empty so that unknown types can be told apart from the null that
                    // the ACH and missing-key paths return.
                    default:
                        paymentIdentnfire = "";
                        break;
                }

                return paymentIdentnfire;
            }
            catch (Exception ex)
            {
                // By this point the result is still "" in every branch, since assignments happen
                // only after the step that can throw.
                return paymentIdentnfire;
            }
        }

        /// <summary>
        /// Kept separately from the applicability checks, which never read it.
        /// </summary>
        public PaymentSignature PaymentSignature { get; set; }

        /// <summary>
        /// The nullable Amount is compared with a lifted operator. A null or zero Amount is not
        /// greater than zero, so for example Amount = null on a cardconnect payment returns false,
        /// while 12.50 returns true.
        /// </summary>
        public bool IsSignatureApplicable()
        {
            try
            {
                bool applicable = false;
                // Every listed type uses the same positive-amount rule. teebookingpayment is
                // absent here, so it never needs a signature.
                switch (Type)
                {
                    case "membership_id":
                        if (this.Amount > 0) { applicable = true; }
                        break;
                    case "credit_voucher":
                        if (this.Amount > 0) { applicable = true; }
                        break;
                    case "firstpay":
                        if (this.Amount > 0) { applicable = true; }
                        break;
                    case "soundpayments":
                        if (this.Amount > 0) { applicable = true; }
                        break;
                    case "poslinkpayments":
                        if (this.Amount > 0) { applicable = true; }
                        break;
                    case "cardconnect":
                        if (this.Amount > 0) { applicable = true; }
                        break;
                    case "cloverconnect":
                        if (this.Amount > 0) { applicable = true; }
                        break;
                    case "custom":
                        if (this.Amount > 0) { applicable = true; }
                        break;
                    case "event_deposit":
                        if (this.Amount > 0) { applicable = true; }
                        break;
                    case "interclub":
                        if (this.Amount > 0) { applicable = true; }
                        break;
                }
                return applicable;
            }
            catch (Exception ex)
            {
                // Nothing in the try block is expected to throw, so this is only a guard that
                // returns false.
                return false;
            }
        }

        /// <summary>
        /// Unlike IsSignatureApplicable, this ignores Amount entirely, so refunds and zero amounts
        /// return true for the listed types. event_deposit, interclub and teebookingpayment are
        /// absent, so they return false.
        /// </summary>
        public bool IsSignatureApplicable2()
        {
            try
            {
                bool applicable = false;
                switch (Type)
                {
                    case "membership_id":
                        applicable = true;
                        break;
                    case "credit_voucher":
                        applicable = true;
                        break;
                    case "firstpay":
                        applicable = true;
                        break;
                    case "soundpayments":
                        applicable = true;
                        break;
                    case "poslinkpayments":
                        applicable = true;
                        break;
                    case "cardconnect":
                        applicable = true;
                        break;
                    case "cloverconnect":
                        applicable = true;
                        break;
                    case "custom":
                        applicable = true;
                        break;
                }
                return applicable;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the same positive-amount rule as IsSignatureApplicable but covers fewer types:
        /// event_deposit, interclub and teebookingpayment never allow a tip.
        /// </summary>
        public bool IsTipApplicable()
        {
            try
            {
                bool applicable = false;
                switch (Type)
                {
                    case "membership_id":
                        if (this.Amount > 0)
                        { applicable = true; }
                        break;
                    case "credit_voucher":
                        if (this.Amount > 0)
                        { applicable = true; }
                        break;
                    case "firstpay":
                        if (this.Amount > 0)
                        { applicable = true; }
                        break;
                    case "soundpayments":
                        if (this.Amount > 0)
                        { applicable = true; }
                        break;
                    case "poslinkpayments":
                        if (this.Amount > 0)
                        { applicable = true; }
                        break;
                    case "cardconnect":
                        if (this.Amount > 0)
                        { applicable = true; }
                        break;
                    case "cloverconnect":
                        // A positive cloverconnect amount allows a tip unless the embedded
                        // response shows an authorization-only card transaction.
                        if (this.Amount > 0)
                        {
                            applicable = true;
                            // The type check is an exact match on "AUTH". Any other value, or a
                            // response missing payment or cardTransaction, leaves the tip allowed.
                            // A JsonResponse that fails to deserialize throws, and the catch then
                            // returns false.
                            if (Payment != null && Payment?.JsonResponse != null && JsonConvert.DeserializeObject<CloverConnectAuthResponse>((string)Convert.ToString(Payment.JsonResponse))?.payment?.cardTransaction?.type == "AUTH")
                            {
                                applicable = false;
                            }
                        }
                        break;
                    case "custom":
                        if (this.Amount > 0) { applicable = true; }
                        break;
                }
                return applicable;
            }
            catch (Exception ex)
            {
                // Any failure, such as a malformed JsonResponse on a cloverconnect payment,
                // disallows the tip rather than allowing it.
                return false;
            }
        }
    }

}
