using POSApp.Data.DataModels.Sales;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace POSApp.ViewModels
{
    public partial class MultiRefundOrderPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Adds up the checked rows that are not already returned: the unit prices with their
        /// options, tax and service charge, and the loyalty points they earned.
        /// </summary>
        public void OnCalculateRefundAmount()
        {
            var rows = MenuItemsCollection?.SelectMany(x => x.OrderItem ?? new ObservableCollection<MultiOrderedItemDetails>())
                .Where(x => x.IsChecked && x.ItemStatus != "Returned").ToList() ?? new List<MultiOrderedItemDetails>();
            CheckedItemsCount = rows.Count;
            RefundAmount = rows.Sum(x => x.UnitPrice);
            RefundTax = rows.Sum(x => x.Tax);
            RefundServiceCharge = rows.Sum(x => x.ServiceCharge);
            LoyaltyPoint = rows.Sum(x => (decimal?)x.UnitLoyaltyPoint);
            Totalrefund = RefundAmount + Convert.ToDouble(RefundTax) + Convert.ToDouble(RefundServiceCharge);
        }

        /// <summary>
        /// The tenders a refund can go to besides the order's own payments.
        /// </summary>
        private List<SplitRefundPayment> BuildRefundOptions(OrderDetail order)
        {
            return MultiRefundTypeValues.Get()
                .Where(type => type != MultiRefundTypeValues.CreditCard)
                .Select(type => new SplitRefundPayment
                {
                    Title = type,
                    Type = type,
                    Amount = 0,
                    AppliedToPaymentMethodId = "Not Applied"
                }).ToList();
        }

        /// <summary>
        /// A refund row for one payment of the order; a payment with nothing left to refund gives
        /// null.
        /// </summary>
        private SplitRefundPayment CreateRefundRow(PaymentMethods2 payment, string identifier, string appliedTo)
        {
            if (payment == null || !(payment.Amount > 0))
            {
                return null;
            }
            return new SplitRefundPayment
            {
                Id = payment.Id,
                Amount = payment.Amount,
                Title = string.IsNullOrEmpty(payment.Title) ? payment.Type : payment.Title,
                Type = payment.Type,
                Identifier = identifier,
                AppliedToPaymentMethodId = appliedTo
            };
        }
    }
}
