/*
 * Rounds a sale total to a cash denomination under a named rule, then turns the result into a
 * rounding detail record. Calculate divides the total into denomination-sized steps, rounds the
 * step count as the rule says, and multiplies back, so a rule name it does not recognise leaves
 * the total unchanged. BuildCashRoundingDetail takes that result and returns a CashRounding only
 * when an adjustment was actually made.
 */
using POSApp.Data.DataModels;
using System;

namespace POSApp.Common
{
    public class CashRoundingResult
    {
        public decimal RoundedTotal { get; set; }
        public decimal Adjustment { get; set; }
        public decimal Denomination { get; set; }
        public string RoundingRule { get; set; }
    }

    public static class CashRoundingHelper
    {
        public static CashRoundingResult Calculate(decimal total, CashRoundingRule rule)
        {
            // A missing rule or a zero or negative denomination returns null, which also keeps the
            // division below from running with a zero divisor.
            if (rule == null || rule.Denomination <= 0) return null;

            var d = rule.Denomination;
            decimal rounded;
            switch (rule.RoundingRule)
            {
                case "AlwaysRoundUp":
                    // Example: total 10.02 with denomination 0.05 is 200.4 steps, the ceiling is
                    // 201, and 201 × 0.05 gives 10.05.
                    rounded = Math.Ceiling(total / d) * d;
                    break;
                case "AlwaysRoundDown":
                    rounded = Math.Floor(total / d) * d;
                    break;
                case "RoundMidpointUp":
                    rounded = Math.Round(total / d, MidpointRounding.AwayFromZero) * d;
                    break;
                case "RoundMidpointDown":
                    // Exact midpoints go to the lower step: 10.025 becomes 200.5 steps and
                    // rounds to 200, which is 10.00, while AwayFromZero gives 10.05.
                    rounded = Math.Ceiling(total / d - 0.5m) * d;
                    break;
                default:
                    rounded = total;
                    break;
            }
            // Adjustment is signed: it is positive when rounding went up and negative when it went
            // down.
            var adj = rounded - total;
            return new CashRoundingResult
            {
                RoundedTotal = rounded,
                Adjustment = adj,
                Denomination = d,
                RoundingRule = rule.RoundingRule
            };
        }

        public static CashRounding BuildCashRoundingDetail(CashRoundingResult result)
        {
            // A zero adjustment gives null, so no detail is built when rounding changed nothing.
            if (result == null || result.Adjustment == 0) return null;
            return new CashRounding
            {
                RoundedAmount = result.Adjustment,
                Denomination = result.Denomination,
                RoundingRule = result.RoundingRule
            };
        }
    }
}
