using POSApp.Data.DataModels.Sales;
using System;
using System.Collections.Generic;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Class MultiRefundTypeValues.
    /// </summary>
    public static class MultiRefundTypeValues
    {
        /// <summary>
        /// Gets the cash.
        /// </summary>
        /// <value>The cash.</value>
        public static string Cash
        {
            get { return "Cash"; }
        }

        /// <summary>
        /// Gets the refund voucher.
        /// </summary>
        /// <value>The refund voucher.</value>
        public static string RefundVoucher
        {
            get { return "Credit Voucher"; }
        }
        /// <summary>
        /// Gets the credit card.
        /// </summary>
        /// <value>The credit card.</value>
        public static string CreditCard
        {
            // "Credit Card" contains a space, so it does not equal
            // RefundHistoryPaymentType.CreditCard.ToString(), which gives "CreditCard".
            get { return "Credit Card"; }
        }

        /// <summary>
        /// Gets the membership.
        /// </summary>
        /// <value>The membership.</value>
        public static string Membership
        {
            get { return "Membership_Id"; }
        }
        /// <summary>
        /// Gets the check.
        /// </summary>
        /// <value>The check.</value>
        public static string Check
        {
            get { return "Check"; }
        }

        /// <summary>
        /// Gets the gift voucher.
        /// </summary>
        /// <value>The gift voucher.</value>
        public static string GiftVoucher
        {
            get { return "Gift_Voucher"; }
        }//loyalty
        public static string Loyalty
        {
            // This is the only lowercase value, so a case-sensitive comparison against "Loyalty"
            // fails.
            get { return "loyalty"; }
        }
        /// <summary>
        /// Gets the custom.
        /// </summary>
        /// <value>The custom.</value>
        public static string Custom
        {
            get { return "Custom"; }
        }
        public static string RaincheckVoucher
        {
            get { return "Raincheck Voucher"; }
        }
        public static string TeeBookingPayment
        {
            get { return "Tee Booking Payment"; }
        }


        /// <summary>
        /// Gets this instance.
        /// </summary>
        /// <returns>List&lt;System.String&gt;.</returns>
        public static List<string> Get()

        {
            // Lists only Cash, CreditCard and RefundVoucher, not every type in this class. A new
            // list is built on each call, so a caller can change it without affecting others.
            return new List<string>
            { Cash,
                CreditCard,
                RefundVoucher
            };
        }

        public static string EventCharge
        {
            get { return "Event_Charge"; }
        }

       
    }
}
