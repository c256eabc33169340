/*
 * Row model for one tender in a split refund, deserialized from JSON with the original amount, the
 * amount to refund and the amount already refunded. RefundAmount1 and IsAmountReadOnly raise
 * PropertyChanged so a view can edit them. IdentifierWatermark derives a hint label for the
 * identifier box from the tender Type.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace POSApp.Data.DataModels.Sales
{
    public class SplitRefundPayment : INotifyPropertyChanged
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("amount", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<decimal> Amount { get; set; }

        [JsonProperty("refund_amount", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<decimal> RefundAmount { get; set; }

        [JsonProperty("already_refunded", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<decimal> AlreadyRefunded { get; set; }

        [JsonProperty("identifier", NullValueHandling = NullValueHandling.Ignore)]
        public string Identifier { get; set; }

        private string refundAmount1;
        /// <summary>
        /// Text form of the refund amount as entered in the view, kept apart from the decimal
        /// RefundAmount; nothing here converts between the two.
        /// </summary>
        public string RefundAmount1
        {
            get { return refundAmount1; }
            set
            {
                refundAmount1 = value;

                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs("RefundAmount1"));
                }
            }
        }

        /// <summary>
        /// CustomPaymentTypeId, RefundTendorType and RefundTendorTypeMatch carry no JsonProperty,
        /// so default Newtonsoft settings use their C# names.
        /// </summary>
        public long CustomPaymentTypeId { get; set; }

        /// <summary>
        /// Typed as object, so it holds whatever JSON token type the payload sends.
        /// </summary>
        [JsonProperty("applied_to_payment_method_id", NullValueHandling = NullValueHandling.Ignore)]
        public object AppliedToPaymentMethodId { get; set; }

        [JsonProperty("refund_identifier", NullValueHandling = NullValueHandling.Ignore)]
        public string RefundIdentifier { get; set; }

        [JsonIgnore]
        public string  IdentifierWatermark
        {
            // Lower-cases Type, treating null as empty, and maps it to a label; an unknown or
            // missing type gives an empty string. For example, Type "Check" becomes "check" and
            // returns "Check Number". "credit voucher" and "credit_voucher" are separate keys with
            // different labels.
            get
            {
                switch ((this.Type??"").ToLower())
                {
                    case "event_charge":
                        return "Event ID";
                    case "raincheck voucher":
                        return "Raincheck Voucher Number";
                    case "credit voucher":
                        return "Refund Voucher Number";
                    case "credit_voucher":
                        return "Voucher Number";
                    case "membership_id":
                        return "Membership Id";
                    case "check":
                        return "Check Number";
                    case "custom":
                        return "Payment Identifier";
                    default:
                        return "";
                }
            }
        }

        private bool isAmountReadOnly;

        [JsonIgnore]
        public bool IsAmountReadOnly
        {
            get
            {
                return this.isAmountReadOnly;
            }
            set
            {
                this.isAmountReadOnly = value;
                
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs("IsAmountReadOnly"));
                }
            }
        }

        /// <summary>
        /// Display-only currency prefix that defaults to a dollar sign and is excluded from JSON.
        /// </summary>
        [JsonIgnore]
        public string AmountPrefix { get; set; } = "$";

        public event PropertyChangedEventHandler PropertyChanged;
        public string RefundTendorType { get; set; }
        public string RefundTendorTypeMatch { get; set; }
    }
}
