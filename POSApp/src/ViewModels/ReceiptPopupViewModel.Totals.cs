/*
 * Derives the receipt's display values. ShowPaymentsDetails fills each payment's title and amount
 * text, and UpdateTotal recomputes every total from MenuItems, OrderTips and PaymentMethods, with
 * a missing list counting as zero.
 */
namespace POSApp.ViewModels
{
    using POSApp.Common;
    using System;
    using System.Linq;
    using ViewModelBase = POSApp.ViewModelBase;

    public partial class ReceiptPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Fills the receipt text of each payment: its title with the card or reference number,
        /// and the amount.
        /// </summary>
        private void ShowPaymentsDetails()
        {
            if (this.PaymentMethods == null)
            {
                return;
            }
            foreach (var payment in this.PaymentMethods)
            {
                string identifier = payment.GetPaymentIdentifire();
                // A Card payment with identifier 1234 gets the title "Card 1234"; with no
                // identifier the title is just "Card".
                payment.Title = string.IsNullOrEmpty(identifier) ? payment.Type : payment.Type + " " + identifier;
                // A null amount becomes 0 through Convert, so it shows as "$ 0.00".
                payment.AmountShownOnReceipt = "$ " + Convert.ToDecimal(payment.Amount).ToString("0.00");
                payment.IsDescriptionVisible = !string.IsNullOrEmpty(payment.Description);
            }
        }

        /// <summary>
        /// Receipt totals from the shown lines, the tips and the successful payments.
        /// </summary>
        private void UpdateTotal()
        {
            var lines = this.MenuItems ?? new System.Collections.Generic.List<Data.DataModels.Sales.OrderDetailMenuItem>();
            this.TotalItems = lines.Sum(x => x.Quantity);
            this.TotalAmount = lines.Sum(x => x.Amount);
            this.TaxAmount = lines.Sum(x => x.TaxAmount);
            this.ServiceCharge = lines.Sum(x => x.ServiceCharge);
            this.DiscountAmount = lines.Sum(x => x.DiscountAmount);
            decimal tips = this.OrderTips?.Sum(x => x.Amount ?? 0) ?? 0;
            // DiscountAmount is summed above but is not part of this sum.
            this.GrandTotal = this.TotalAmount + this.TaxAmount + this.ServiceCharge + tips;
            // Only payments with Success status count: one of 20 that succeeded and one of 10 that
            // failed give Paid 20.
            this.Paid = this.PaymentMethods?.Where(x => x.Status == CommonConstants.PaymentMethodStatus.Success).Sum(x => x.Amount ?? 0) ?? 0;
            // A null refund line total or refund tax counts as 0.
            this.GrandRefundTotal = (this._TotalAmountOrderRefundLineItem ?? 0) + (this.RefundTaxAmount ?? 0);
        }
    }
}
