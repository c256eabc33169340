/*
 * Two entity shapes, each with a [Key] Id. CashRounding records the rounding applied to one order:
 * the rounded amount, payment method, denomination and rule text. CashRoundingRule holds a
 * denomination and rule text, with a club id and a terminal location id that may both be null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;

namespace POSApp.Data.DataModels
{
    public class CashRounding
    {
        [Key]
        public long Id { get; set; }
        public long ClubId { get; set; }
        public long OrderId { get; set; }
        public decimal? RoundedAmount { get; set; }
        public long? RoundedPaymentMethodId { get; set; }
        public decimal? Denomination { get; set; }
        public string RoundingRule { get; set; }
    }

    public class CashRoundingRule
    {
        [Key]
        public long Id { get; set; }
        public decimal Denomination { get; set; }
        public string RoundingRule { get; set; }
        public Nullable<long> ClubId { get; set; }
        public Nullable<long> TerminalLocationId { get; set; }
    }
}
