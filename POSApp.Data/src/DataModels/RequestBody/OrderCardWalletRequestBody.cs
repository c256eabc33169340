/*
 * Request body that stores a card for an order. It carries the holder's first and last name, the
 * card name, number, type and expiry, a card token and its type, credit or debit, the provider,
 * whether the card becomes the default, and the creation time.
 */
using System;

namespace POSApp.Data.DataModels.RequestBody
{
    public class OrderCardWalletRequestBody
    {
        public long OrderId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CCName { get; set; }
        public string CCNumber { get; set; }
        public string CardType { get; set; }
        public int ExpMonth { get; set; }
        public int ExpYear { get; set; }
        public string SpreedlyToken { get; set; }
        public string TokenType { get; set; }
        public string CreditOrDebit { get; set; }
        public bool IsDefault { get; set; }
        public string PaymentServiceProvider { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
