/*
 * A voucher deposit with a face amount (DepositAmount) and the amount actually paid
 * (PaymentAmount), which notifies bound views when either changes. Discount is their difference.
 * The percentage and dollar helpers recompute PaymentAmount from DepositAmount, rounded to cents
 * away from zero, and ResetPrice clears any discount by copying the deposit back. A null deposit
 * counts as zero in every calculation except Discount.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace POSApp.Data.DataModels
{
    public class VoucherDeposit : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private decimal? _depositAmount;
        private decimal? _paymentAmount;
        public long Id { get; set; }
        public string VoucherNumber { get; set; }
        public long CreditVoucherId { get; set; }
        public long? OrderId { get; set; }

        public Voucher Voucher { get; set; }

        public decimal? DepositAmount
        {
            get { return _depositAmount; }
            set { _depositAmount = value; RaisePropertyChanged("DepositAmount"); }
        }

        public decimal? PaymentAmount
        {
            get { return _paymentAmount; }
            set { _paymentAmount = value; RaisePropertyChanged("PaymentAmount"); }
        }

        [NotMapped]
        public decimal? Discount
        {
            get
            {
                var voucherPrice = DepositAmount;
                var paymentPrice = PaymentAmount;
                // Null if either amount is null; otherwise DepositAmount minus PaymentAmount, for
                // example 100 and 80 give 20.
                return (voucherPrice != null) && (paymentPrice != null) ? voucherPrice - paymentPrice : (decimal?)null;
            }
        }
        public decimal GetPercentageDiscount(decimal discountPercentage)
        {
            // Returns the discount amount without changing state: 33.33 at 15 percent is 4.9995,
            // which rounds away from zero to 5.00.
            return decimal.Round(((DepositAmount ?? 0) * discountPercentage) / 100, 2,
                         MidpointRounding.AwayFromZero);
        }
        public void PercentageDiscount(decimal percentage)
        {
            // 50.00 at 10 percent sets PaymentAmount to 45.00. Setting the property raises its
            // change notification.
            PaymentAmount = decimal.Round((DepositAmount ?? 0) - ((DepositAmount ?? 0) * percentage) / 100, 2,
                MidpointRounding.AwayFromZero);
        }
        public void DollarDiscount(decimal percentage, decimal unitTotal)
        {
            // Subtracts DepositAmount times the first argument divided by unitTotal: deposit 40,
            // argument 10, unitTotal 80 gives 40 - 5 = 35.00. A unitTotal of zero throws
            // DivideByZeroException from decimal division.
            PaymentAmount = decimal.Round((DepositAmount ?? 0) - ((DepositAmount ?? 0) * percentage) / unitTotal, 2,
                MidpointRounding.AwayFromZero);
        }
        public decimal GetReceiptAmount()
        {
            // The receipt shows the deposit, not the discounted payment, and a null deposit reads
            // as 0.
            return DepositAmount ?? 0;
        }
        public void ResetPrice()
        {
            // Goes through the property setter, so bound views see PaymentAmount change. Discount
            // is recomputed on its next read.
            PaymentAmount = DepositAmount;
        }
    }
}
