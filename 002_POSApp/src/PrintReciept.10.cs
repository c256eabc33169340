using System.Collections.Generic;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Models;

namespace POSApp
{
    /// <summary>
    /// What a receipt print works on: the order (printData, or POSOrderData for a register
    /// order), the payments just taken (RecentPayments), the payment copies being printed, and
    /// the booking, member, starter or shift the slip is about.
    /// </summary>
    public partial class PrintReciept
    {
        private readonly OrderDetail printData;
        private readonly POSOrder POSOrderData;
        private readonly List<PaymentMethods2> RecentPayments = new List<PaymentMethods2>();
        private readonly bool isIntendedAsAPartialPayment;
        private List<PaymentMethods2> primaryPaymentMethods;
        private List<PaymentMethods2> printablePaymentMethods;
        private PaymentMethods2 currentlyPrintingPaymentMethod;
        private string currentstartername;
        private EmployeeShiftSummary employeeShiftSummary;
        private TeeBooking currentBookingForPrint;
        private TeeBooking currentBookingForPrintCartAgreements;
        private TeeBookingGroupMember currenTeeBookingGroupMembertForPrintCartAgreement;
        private TeeGroupBookingCheckin currentTeeGroupBookingCheckin;
        private readonly string pinItemName;
        private readonly string pinNumber;
        private readonly string pinKind;

        /// <summary>
        /// Receipts of a whole order; its payments count as the recent ones.
        /// </summary>
        public PrintReciept(OrderDetail printData)
        {
            this.printData = printData;
            if (printData?.PaymentMethods2 != null)
                RecentPayments.AddRange(printData.PaymentMethods2);
        }

        /// <summary>
        /// Receipts of the payments just taken on an order; a partial payment leaves the order
        /// open.
        /// </summary>
        public PrintReciept(OrderDetail printData, List<PaymentMethods2> recentPayments, bool isIntendedAsAPartialPayment)
        {
            this.printData = printData;
            if (recentPayments != null)
                RecentPayments.AddRange(recentPayments);
            this.isIntendedAsAPartialPayment = isIntendedAsAPartialPayment;
        }

        /// <summary>
        /// Slips of a register order, such as its tips.
        /// </summary>
        public PrintReciept(POSOrder order)
        {
            POSOrderData = order;
        }

        /// <summary>
        /// A PIN slip for an item: the range card PIN (eRange, Select Pi) of the item.
        /// </summary>
        public PrintReciept(string itemName, string pin)
        {
            pinItemName = itemName;
            pinNumber = pin;
        }

        /// <summary>
        /// A PIN slip whose kind names the range system, e.g. "InRange".
        /// </summary>
        public PrintReciept(string itemName, string pin, string kind)
        {
            pinItemName = itemName;
            pinNumber = pin;
            pinKind = kind;
        }
    }
}
