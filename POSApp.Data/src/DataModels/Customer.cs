/*
 * Holds a customer for sales: identity and contact fields, card wallets, credit vouchers, discount
 * rules and pricing schedules, and billing and tax flags.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class Customer
    {
        public long CustomerId { get; set; }
        public long GolferId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string MobileNo { get; set; }
        public string Gender { get; set; }
        public List<Spreedly.CustomerWalletDetails> CustomerWallets { get; set; }
        public string MembershipId { get; set; }

        public string Address { get; set; }
        /// <summary>
        /// Unlike CustomerWallets and CustomerCreditVouchers, these two lists start empty, so they
        /// can be enumerated without a null check unless null is assigned.
        /// </summary>
        public List<CustomerDiscountRule> CustomerDiscountRule { get; set; } = new List<CustomerDiscountRule>();
        public List<MultipleInventoryPricingSchedule> MultipleInventoryPricingSchedule { get; set; } = new List<MultipleInventoryPricingSchedule>();
        public List<Voucher> CustomerCreditVouchers { get; set; }
        public bool IsBillingAccountInPOS { get; set; }
        public bool TaxExempt { get; set; }
    }
}
