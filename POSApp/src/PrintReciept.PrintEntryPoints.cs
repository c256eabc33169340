using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using POSApp.Common;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.Repository;

namespace POSApp
{
    public partial class PrintReciept
    {
        /// <summary>
        /// Reprints the order's merchant and customer copies.
        /// </summary>
        public bool Print()
        {
            return PrintMerchantAndCustomerCopy();
        }

        public bool PrintAfterRefund()
        {
            return PrintMerchantAndCustomerCopy();
        }

        /// <summary>
        /// One call covers both copies of a completed sale, then the voucher balances when the
        /// setting asks for them.
        /// </summary>
        public void PrintAfterSale3(bool shouldPrintMerchantReceipt, bool shouldPrintCustomerReceipt)
        {
            PrintMerchantCopyAfterPartialPayments3(shouldPrintMerchantReceipt);
            PrintCustomerCopy3(shouldPrintCustomerReceipt);
            PrintPaymentVoucherBalancesIfSettingIsEnabled();
        }

        public void PrintAfterPartialPayments2(bool shouldPrintMerchantReceipt, bool shouldPrintCustomerReceipt)
        {
            PrintMerchantCopyAfterPartialPayments3(shouldPrintMerchantReceipt);
            PrintCustomerCopy3(shouldPrintCustomerReceipt);
        }

        public void PrintAfterSaleForTipAndSignEnabledTerminals3(bool shouldPrintMerchantReceipt, bool shouldPrintCustomerReceipt)
        {
            PrintAfterSale3(shouldPrintMerchantReceipt, shouldPrintCustomerReceipt);
        }

        public void PrintAfterPartialPaymentForTipAndSignEnabledTerminals(bool shouldPrintMerchantReceipt, bool shouldPrintCustomerReceipt)
        {
            PrintAfterPartialPayments2(shouldPrintMerchantReceipt, shouldPrintCustomerReceipt);
        }

        /// <summary>
        /// The slips that follow a completed sale besides its receipt copies, which the payment
        /// already printed: the vouchers sold with it, with the customer copy.
        /// </summary>
        public void PrintAfterSaleCompletionReceipts(bool shouldPrintMerchantReceipt, bool shouldPrintCustomerReceipt)
        {
            PrintVouchersOnly(shouldPrintCustomerReceipt);
        }

        /// <summary>
        /// Prints the tip slip of the register order.
        /// </summary>
        public bool PrintTipsRecipt()
        {
            try
            {
                PrintDocument printDocument = new PrintDocument();
                printDocument.PrintPage += generateMerchantTipReceipt;
                printDocument.Print();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Merchant copies are printed unless the terminal's location is set to "DoNotPrint".
        /// </summary>
        private bool shouldPrintMerchantReceipt()
        {
            return ApplicationData.Instance.CurrentTerminal?.TerminalLocation?.DefaultMerchantReceiptPrintBehaviour != "DoNotPrint";
        }

        /// <summary>
        /// Card gateways take the customer's signature on the merchant copy, so only their
        /// payments get one.
        /// </summary>
        private bool shouldPrintMerchantReceipt(PaymentMethodEnum? paymentGateway)
        {
            switch (paymentGateway)
            {
                case PaymentMethodEnum.CardPayment:
                case PaymentMethodEnum.BluePayPayment:
                case PaymentMethodEnum.AuthorizeNetPayment:
                case PaymentMethodEnum.BasysPaymentMethod:
                case PaymentMethodEnum.FirstPayPayment:
                case PaymentMethodEnum.SoundPayments:
                case PaymentMethodEnum.POSLinkPayments:
                case PaymentMethodEnum.CardConnectPayment:
                case PaymentMethodEnum.CloverConnectPayment:
                    return shouldPrintMerchantReceipt();
                default:
                    return false;
            }
        }

        private void PrintFullMerchantCopy()
        {
            PrintOrderCopy("Merchant Copy", currentlyPrintingPaymentMethod, false, true);
        }

        private void PrintCompactMerchantCopy()
        {
            PrintOrderCopy("Merchant Copy", currentlyPrintingPaymentMethod, true, true);
        }

        private void PrintFullCustomerCopy()
        {
            PrintOrderCopy("Customer Copy", null, false, false);
        }

        private void PrintCompactCustomerCopy()
        {
            PrintOrderCopy("Customer Copy", null, true, false);
        }

        /// <summary>
        /// Prints one copy of the order: the club heading, the sale number and date, the items
        /// (left out of the compact copy), the totals and the payments, which for a merchant copy
        /// is the one payment being signed for, followed by a signature line.
        /// </summary>
        private void PrintOrderCopy(string title, PaymentMethods2 payment, bool compact, bool signatureLine)
        {
            PrintDocument printDocument = new PrintDocument();
            printDocument.PrintPage += (sender, e) => DrawOrderCopy(e.Graphics, title, payment, compact, signatureLine);
            printDocument.Print();
        }

        private void DrawOrderCopy(Graphics g, string title, PaymentMethods2 payment, bool compact, bool signatureLine)
        {
            var font = new Font("Arial", 8);
            var bold = new Font("Arial", 8, FontStyle.Bold);
            float y = 5;
            Action<string, Font> line = (text, lineFont) =>
            {
                g.DrawString(text ?? string.Empty, lineFont, Brushes.Black, 5, y);
                y += 15;
            };
            var club = DataAccess.GetClub();
            line(club != null && !string.IsNullOrEmpty(club.ClubName) ? club.ClubName : printData.Course?.COURSE_NAME, bold);
            if (!compact && club != null)
            {
                line(club.FullAddrress(), font);
                line(club.Phone, font);
            }
            line(title, bold);
            line("Sales No. #" + printData.ID, font);
            line(printData.OrderDate.ToLocalTime().ToString("MM/dd/yyyy, h:mm tt"), font);
            if (printData.Status == "V")
                line("Void Order", bold);
            if (!compact && printData.ItemsOrdered != null)
            {
                foreach (var item in printData.ItemsOrdered)
                    line(string.Format("{0} x {1}   ${2:#,0.00}", item.Quantity, item.Title, item.Amount), font);
            }
            line(string.Format("Sub Total: ${0:#,0.00}", printData.Subtotal ?? 0), font);
            line(string.Format("Tax: ${0:#,0.00}", printData.TaxAmount ?? 0), font);
            line(string.Format("Total: ${0:#,0.00}", printData.GrandTotal ?? 0), bold);
            IEnumerable<PaymentMethods2> payments = payment != null
                ? new List<PaymentMethods2> { payment }
                : (IEnumerable<PaymentMethods2>)printData.PaymentMethods2 ?? new List<PaymentMethods2>();
            foreach (var paid in payments)
                line(string.Format("{0}   ${1:#,0.00}   {2}", paid.Type, paid.Amount ?? 0, paid.Status), font);
            if (signatureLine)
            {
                y += 15;
                line("X______________________________", font);
            }
        }
    }
}
