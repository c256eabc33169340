/*
 * Carries one customer's payment method for the wallet. It holds the billing name and address, the
 * card fields (number, type, expiry and tokens) and the bank fields (routing and account numbers,
 * account type and holder type), all side by side in one flat body. IsDefault marks the method as
 * the customer's default.
 */
using System;

namespace POSApp.Data.DataModels.Spreedly
{
    /// <summary>
    /// Adds a tokenized card or bank account to a customer's wallet.
    /// </summary>
    public class CustomerCardWalletRequestBody
    {
        public long CustomerId { get; set; }
        public string MembershipID { get; set; }
        public string CCName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zipcode { get; set; }
        /// <summary>
        /// CreatedOn is a non-nullable DateTime, so if it is never set it is sent as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public string CCNumber { get; set; }
        public string CardType { get; set; }
        public string CardSafeToken { get; set; }
        /// <summary>
        /// ExpMonth and ExpYear are plain ints, so an expiry that is never set is sent as 0.
        /// </summary>
        public int ExpMonth { get; set; }
        public int ExpYear { get; set; }
        public string SpreedlyToken { get; set; }
        public string RoutingNumber { get; set; }
        public string AccountNumber { get; set; }
        public string AccountType { get; set; }
        public string AccountHolderType { get; set; }
        public bool IsDefault { get; set; }
    }
}
