using POSApp.Data.DataModels.Sales;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class CreateOrderRequestBody
    {
        public long ID { get; set; }
        public long? CustomerId { get; set; }
        public long? GolferID { get; set; }
        public Customer Customer { get; set; }
        public bool IsCompleted { get; set; }
        public int AccountType { get; set; }
        public long? InvoiceId { get; set; }
        public decimal InvoiceAmount { get; set; }
        public List<PaymentMethods2> PaymentMethods2 { get; set; }
        public List<PaymentMethods2> AlreadyAppliedPayments { get; set; }
    }
}
