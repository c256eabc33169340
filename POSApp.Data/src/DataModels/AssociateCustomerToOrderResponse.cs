/*
 * Result of associating a customer with an order. Records bundles that customer's discount rules,
 * wallets, credit vouchers and pricing schedules, plus membership, flag and service-charge
 * details, under the usual Status and Message.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels.Spreedly;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class AssociateCustomerToOrderResponse
    {
        public Records Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class Records
    {
        public List<CustomerDiscountRule> CustomerDiscountRuleList { get; set; }
        public List<CustomerWalletDetails> CustomerWallets { get; set; }
        public List<Voucher> CustomerCreditVouchers { get; set; }
        public List<MultipleInventoryPricingSchedule> MultipleInventoryPricingSchedule { get; set; }

        /// <summary>
        /// Held as a string here, unlike the integer MembershipId in AddMembershipRecord.
        /// </summary>
        public string MembershipId { get; set; }

        /// <summary>
        /// Nullable, so a missing count can be told apart from a count of zero.
        /// </summary>
        public long? ActiveFlagsCount { get; set; }

        /// <summary>
        /// Indicates whether the customer is exempt from service charge or not
        /// </summary>
        public bool? ServiceChargeExempt { get; set; }
    }
}
