/*
 * A plain data record for one card payment, which CloverConnectViewModel fills and adds to its
 * list of card payments; it raises no change notifications.
 */
using System;

namespace POSApp.ViewModels.SplitPayment
{
    public class PaymentByCardConnect
    {
        public Int64 PaymentId { get; set; }

        public string Name { get; set; }

        public string CardType { get; set; }

        public Decimal? Amount { get; set; }

        public Int64 OrderId { get; set; }

        /// <summary>
        /// The CardConnect-named members are filled from the matching CloverConnect values of the
        /// payment body.
        /// </summary>
        public string CardConnectSTIN { get; set; }

        public string PaymentType { get; set; }

        public string CardConnectApprovalCode { get; set; }

        public string CardConnectJsonResponse { get; set; }

        public string CardConnectReferenceNumber { get; set; }


        public string Signature { get; set; }
    }
}
