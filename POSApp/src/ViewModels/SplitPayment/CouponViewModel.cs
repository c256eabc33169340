/*
 * Collects coupon portions of a split payment as SplitPaymentByCoupon rows, each holding an amount
 * and a coupon number. Unlike the cash and check models it derives from ViewModelBase, so it has
 * no PaymentReady gate, and coupon rows carry no payment id. Adding validates the amount, the
 * number and the pending limit, appends a row, resets TotalAmount to the sum of rows, clears the
 * entries and raises AfterAdd with the total as sender. Deleting removes a row and subtracts its
 * amount before raising the same event. The file also defines the coupon row type.
 */
using Microsoft.Practices.Prism.Commands;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.RequestBody;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.SplitPayment
{
    public class CouponViewModel : ViewModelBase
    {
        private ObservableCollection<SplitPaymentByCoupon> amounts;
        private decimal? totalAmount;
        private decimal? amount;
        /// <summary>
        /// Coupon number being typed; it must be non-empty for an add.
        /// </summary>
        private string couponNo;

        public ICommand AddCashCommand { get; set; }

        public ICommand DeleteCashCommand { get; set; }

        public decimal? Amt
        {
            get
            {
                return this.amount;
            }
            set
            {
                this.amount = value;
                this.RaisePropertyChanged("Amt");
            }
        }
        public string CouponNo
        {
            get
            {
                return this.couponNo;
            }
            set
            {
                this.couponNo = value;
                this.RaisePropertyChanged("CouponNo");
            }
        }
        public event EventHandler AfterAdd;

        public ObservableCollection<SplitPaymentByCoupon> Amounts
        {
            get
            {
                return this.amounts;
            }
            set
            {
                this.amounts = value;
                // Raises a change notice, so a replaced collection reaches bound views.
                this.RaisePropertyChanged("Amounts");
            }
        }

        public decimal? TotalAmount
        {
            get
            {
                return this.totalAmount;
            }
            set
            {
                this.totalAmount = value;
                this.RaisePropertyChanged("TotalAmount");
            }
        }

        /// <summary>
        /// Pending limit; a lifted comparison against null is false, so a null value rejects every
        /// add.
        /// </summary>
        public decimal? TotalPendingAmount { get; set; }

        public CouponViewModel()
        {
            this.Amounts = new ObservableCollection<SplitPaymentByCoupon>();

            this.AddCashCommand = new DelegateCommand(new Action(this.OnAddCash));
            // DeleteCashCommand passes the row to remove as its parameter.
            this.DeleteCashCommand = new DelegateCommand<object>(new Action<object>(this.OnDeleteCash));
        }
        private void OnDeleteCash(object obj)
        {
            // The argument is expected to be a coupon row. Its amount is subtracted from the
            // running total, so 60 minus 15 gives 45, and a null on either side gives a null
            // total.
            SplitPaymentByCoupon paymentByCoupon = obj as SplitPaymentByCoupon;
            this.Amounts.Remove(paymentByCoupon);
            decimal? amount1 = paymentByCoupon.Amount;
            decimal? totalAmount = this.TotalAmount;
            decimal? nullable1 = amount1;
            decimal? nullable2 = totalAmount.HasValue & nullable1.HasValue ? new decimal?(totalAmount.GetValueOrDefault() - nullable1.GetValueOrDefault()) : new decimal?();
            this.TotalAmount = nullable2;
            if (this.AfterAdd == null)
                return;
            this.AfterAdd((object)this.TotalAmount, (EventArgs)null);
        }

        private void OnAddCash()
        {
            if (this.Amt.HasValue && !string.IsNullOrEmpty(this.CouponNo))
            {
                // Lifted comparison: an amount of 25 with pending 20 shows the error, while an
                // amount of 20 passes.
                if (this.Amt.Value <= TotalPendingAmount)
                {
                    this.Amounts.Add(new SplitPaymentByCoupon()
                    {
                        Amount = this.Amt,
                        CouponNumber = this.CouponNo
                    });
                    // Sum over all rows with nulls skipped, so 10 and 15 give 25.
                    this.TotalAmount = this.Amounts.Sum<SplitPaymentByCoupon>((Func<SplitPaymentByCoupon, decimal?>)(a => a.Amount));
                    this.CouponNo = (string)null;
                    this.Amt = new decimal?();
                    if (this.AfterAdd != null)
                        this.AfterAdd((object)this.TotalAmount, (EventArgs)null);
                }
                else
                {
                    // On rejection, this method leaves the fields as typed.
                    this.HandleResponseMessage("Amount cannot be greater than pending amount.", null);
                    return;
                }
            }
            else
            {
                // Each missing field gets its own warning. The coupon-number warning below then
                // shows in every case, after which both entries are cleared.
                if (!this.Amt.HasValue)
                {
                    string text = "Please enter amount";
                    string caption = "Warning";
                    MessageBoxButton button = MessageBoxButton.OK;
                    int num = (int)MessageBox.Show(text, caption, button);
                }
                if (string.IsNullOrEmpty(this.CouponNo))
                {
                    string text = "Please enter Coupon Number";
                    string caption = "Warning";
                    MessageBoxButton button = MessageBoxButton.OK;
                    int num = (int)MessageBox.Show(text, caption, button);
                }
                string text1 = "Please enter Coupon Number";
                string caption1 = "Warning";
                MessageBoxButton button1 = MessageBoxButton.OK;
                int num1 = (int)MessageBox.Show(text1, caption1, button1);
                this.CouponNo = (string)null;
                this.Amt = new decimal?();
            }
        }
    }
    /// <summary>
    /// Row for one coupon entry; its setters raise change notices so a bound list updates in place.
    /// </summary>
    public class SplitPaymentByCoupon : ViewModelBase
    {
        private decimal? amount;
        private string couponNumber;

        public decimal? Amount
        {
            get
            {
                return amount;
            }
            set
            {
                amount = value;
                RaisePropertyChanged("Amount");
            }
        }
        public string CouponNumber
        {
            get
            {
                return couponNumber;
            }
            set
            {
                couponNumber = value;
                RaisePropertyChanged("CouponNumber");
            }
        }
    }

}
