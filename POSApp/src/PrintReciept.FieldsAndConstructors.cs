using System.Collections.Generic;
using Newtonsoft.Json;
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
        private readonly bool isSelectPiPin;
        private readonly Voucher creditVoucher;
        private readonly PunchCard punchCard;
        private readonly ReceiptPrinterType receiptPrinterType = new ReceiptPrinterType { LineWidth = 42 };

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
        public PrintReciept(OrderDetail printData, List<PaymentMethods2> recentPayments, bool? isIntendedAsAPartialPayment)
        {
            this.printData = printData;
            if (recentPayments != null)
                RecentPayments.AddRange(recentPayments);
            this.isIntendedAsAPartialPayment = isIntendedAsAPartialPayment == true;
        }

        /// <summary>
        /// Receipts of the order record the server returned on saving; the record is read as the
        /// order it describes.
        /// </summary>
        public PrintReciept(CreateOrderRequestBody orderRecord)
            : this(ToOrderDetail(orderRecord))
        {
        }

        public PrintReciept(CreateOrderRequestBody orderRecord, List<PaymentMethods2> recentPayments, bool? isIntendedAsAPartialPayment)
            : this(ToOrderDetail(orderRecord), recentPayments, isIntendedAsAPartialPayment)
        {
        }

        private static OrderDetail ToOrderDetail(CreateOrderRequestBody orderRecord)
        {
            return orderRecord == null ? null : JsonConvert.DeserializeObject<OrderDetail>(JsonConvert.SerializeObject(orderRecord));
        }

        /// <summary>
        /// Prints the balance slip of a credit voucher.
        /// </summary>
        public PrintReciept(Voucher voucher)
        {
            creditVoucher = voucher;
            if (creditVoucher != null)
                PrintCreditVoucherPopupUIReceipt();
        }

        /// <summary>
        /// Prints the slip of a punch card with its remaining rounds.
        /// </summary>
        public PrintReciept(PunchCard punchCard)
        {
            this.punchCard = punchCard;
            if (this.punchCard != null)
                PrintPunchCardReceipt();
        }

        /// <summary>
        /// Prints the shift close-out report of an employee's shift summary.
        /// </summary>
        public PrintReciept(EmployeeShiftSummary employeeShiftSummary)
        {
            this.employeeShiftSummary = employeeShiftSummary;
            if (this.employeeShiftSummary != null)
                PrintEmployeeShiftSummary();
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

        /// <summary>
        /// A Select Pi PIN slip (the flag tells it from the eRange slip of the same item).
        /// </summary>
        public PrintReciept(string itemName, long? pin, bool isSelectPiPin)
        {
            pinItemName = itemName;
            pinNumber = pin?.ToString();
            this.isSelectPiPin = isSelectPiPin;
        }
    }
}
