/*
 * Works out the amounts of a multi-item refund from the rows the user checks, and builds those
 * rows and the refund tender options. The Load* methods turn an ordered item, a tee booking, a
 * booking deposit or a group booking into per-unit refund rows. The check, uncheck and quantity
 * commands change a row and then rerun OnCalculateRefundAmount, which produces every refund total
 * here. OnRefundOrder recalculates once more and then chooses between a split refund over several
 * tenders and a refund to a single type.
 */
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
        /// Adds up the checked rows that are not already returned: unit price, tax, service charge
        /// and loyalty points, each times the row's quantity.
        /// </summary>
        public void OnCalculateRefundAmount()
        {
            // Rows from every menu group are flattened together; a group with a null OrderItem
            // adds nothing, and a null MenuItemsCollection gives zeros throughout.
            var rows = MenuItemsCollection?.SelectMany(x => x.OrderItem ?? new ObservableCollection<MultiOrderedItemDetails>())
                .Where(x => x.IsChecked && x.ItemStatus != "Returned").ToList() ?? new List<MultiOrderedItemDetails>();
            CheckedItemsCount = rows.Count;
            // Each sum is the per-unit value times the quantity: two checked units at 10.00 with
            // 0.80 tax and 1.00 service charge give 20.00, 1.60 and 2.00, so Totalrefund is 23.60.
            RefundAmount = rows.Sum(x => x.UnitPrice * (double)x.Quantity);
            RefundTax = rows.Sum(x => x.Tax * x.Quantity);
            RefundServiceCharge = rows.Sum(x => x.ServiceCharge * x.Quantity);
            LoyaltyPoint = rows.Sum(x => (decimal?)x.UnitLoyaltyPoint * x.Quantity);
            // Tax and service charge are decimal and are converted to double here, so Totalrefund
            // is a double.
            Totalrefund = RefundAmount + Convert.ToDouble(RefundTax) + Convert.ToDouble(RefundServiceCharge);
        }

        /// <summary>
        /// The tenders a refund can go to besides the order's own payments.
        /// </summary>
        private List<SplitRefundPayment> BuildRefundOptions(OrderDetail order)
        {
            // Every refund type except credit card becomes an extra option with a zero amount,
            // marked "Not Applied" so it is tied to no payment of the order.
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
            // A null payment, or one whose amount is not above zero, gives no row and leaves the
            // caller a null to skip.
            if (payment == null || !(payment.Amount > 0))
            {
                return null;
            }
            // The row's title falls back to the payment type when the payment has no title.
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

        /// <summary>
        /// The refund tender picked in the list becomes the selected one.
        /// </summary>
        private void OnRefundPaymentTypeSelected(object paymentType)
        {
            // Any non-empty text counts as a selection; a null parameter clears it and sets
            // IsTypeSelected to false.
            SelectedRefundPayment = paymentType?.ToString();
            IsTypeSelected = !string.IsNullOrEmpty(SelectedRefundPayment);
        }

        /// <summary>
        /// A parameter that is not a row still triggers a recalculation.
        /// </summary>
        private void OnItemChecked_(object item)
        {
            var row = item as MultiOrderedItemDetails;
            if (row != null)
            {
                row.IsChecked = true;
            }
            OnCalculateRefundAmount();
        }

        private void OnItemUnChecked_(object item)
        {
            var row = item as MultiOrderedItemDetails;
            if (row != null)
            {
                row.IsChecked = false;
            }
            OnCalculateRefundAmount();
        }

        /// <summary>
        /// The row refunds one unit less, down to one.
        /// </summary>
        private void OnQtyDecreaseCommand(object item)
        {
            var row = item as MultiOrderedItemDetails;
            // The quantity never drops below one here; to leave a row out of the refund it has to
            // be unchecked instead.
            if (row == null || row.Quantity <= 1)
            {
                return;
            }
            row.Quantity -= 1;
            OnCalculateRefundAmount();
        }

        /// <summary>
        /// The row refunds one unit more, up to the quantity that was ordered.
        /// </summary>
        private void OnQtyIncreaseCommand(object item)
        {
            var row = item as MultiOrderedItemDetails;
            if (row == null)
            {
                return;
            }
            // The limit is the absolute ordered quantity, so an item stored as -3 still allows
            // three; a row whose item is not found in OrderedItems has a limit of 0 and can't
            // grow.
            var ordered = Math.Abs(OrderedItems?.FirstOrDefault(x => x.ID == row.ItemId)?.Quantity ?? 0);
            if (row.Quantity + 1 > ordered)
            {
                return;
            }
            row.Quantity += 1;
            OnCalculateRefundAmount();
        }

        /// <summary>
        /// The refund type a payment or refund option type is sent as; card payments of every
        /// gateway are refunded as "Credit Card".
        /// </summary>
        private string ChangePaymentType(string type)
        {
            // Matching ignores case; a null type, or any value not listed here, falls through to
            // CreditCard.
            switch (type?.ToLower())
            {
                case "cash":
                    return MultiRefundTypeValues.Cash;
                case "check":
                    return MultiRefundTypeValues.Check;
                case "membership_id":
                    return MultiRefundTypeValues.Membership;
                case "gift voucher":
                case "gift_voucher":
                    return MultiRefundTypeValues.GiftVoucher;
                case "credit_voucher":
                case "credit voucher":
                    return MultiRefundTypeValues.RefundVoucher;
                case "raincheck voucher":
                    return MultiRefundTypeValues.RaincheckVoucher;
                case "loyalty":
                    return MultiRefundTypeValues.Loyalty;
                case "custom":
                    return MultiRefundTypeValues.Custom;
                case "event_deposit":
                case "event_charge":
                    return MultiRefundTypeValues.EventCharge;
                default:
                    return MultiRefundTypeValues.CreditCard;
            }
        }

        /// <summary>
        /// Refunds the checked items: across several tenders when the refund is split, else to
        /// the one refund type chosen.
        /// </summary>
        private void OnRefundOrder()
        {
            // Recalculated first, so CheckedItemsCount reflects the current checks before it is
            // tested.
            OnCalculateRefundAmount();
            if (CheckedItemsCount == 0)
            {
                HandleResponseMessage("Please select items to refund", null);
                return;
            }
            if (IsRefundByMultiplePayments)
            {
                OnMultiPaymentOption(LoadLineItems());
            }
            else
            {
                OnPayRefundAmount();
            }
        }

        /// <summary>
        /// The refund row of an ordered item, for all of its quantity.
        /// </summary>
        private ObservableCollection<MultiOrderedItemDetails> LoadOrderItems(long itemId, string itemType)
        {
            var rows = new ObservableCollection<MultiOrderedItemDetails>();
            var item = OrderedItems?.FirstOrDefault(x => x.ID == itemId);
            if (item == null)
            {
                return rows;
            }
            // Taking the absolute value with a floor of 1 keeps the divisor positive: a quantity
            // of -2 with 3.00 tax gives a row of 2 units at 1.50 tax each, and a quantity of 0
            // gives 1 unit.
            decimal quantity = Math.Max(1, Math.Abs(item.Quantity));
            rows.Add(new MultiOrderedItemDetails
            {
                ItemId = item.ID,
                ItemName = item.Title,
                Title = item.Title,
                ItemType = itemType,
                Quantity = quantity,
                UnitPrice = item.UnitPrice,
                Tax = item.TaxAmount / quantity,
                ServiceCharge = item.ServiceCharge / quantity,
                UnitLoyaltyPoint = item.LoyaltyPoint,
                ComboOrderDetails = item.ComboOrderDetails,
                OrderMenuOptionDetails = item.OrderMenuOptionDetail,
                IsEditable = true
            });
            return rows;
        }

        private ObservableCollection<MultiOrderedItemDetails> LoadTeeBookingOrderItems(long teeBookingId)
        {
            return LoadTeeBookingRows(teeBookingId, false);
        }

        /// <summary>
        /// A tee booking deposit is refunded as one row of the deposit amount.
        /// </summary>
        private ObservableCollection<MultiOrderedItemDetails> LoadTeeBookingDepositOrderItems(long teeBookingId)
        {
            return LoadTeeBookingRows(teeBookingId, true);
        }

        private ObservableCollection<MultiOrderedItemDetails> LoadTeeBookingRows(long teeBookingId, bool deposit)
        {
            var rows = new ObservableCollection<MultiOrderedItemDetails>();
            foreach (var booking in TeeBookingOrderItem.Where(x => x.ItemId == teeBookingId))
            {
                // A deposit is always one unit; otherwise price, tax and service charge are split
                // over the quantity, so a booking of 80.00 for 4 gives 20.00 per unit.
                int quantity = deposit ? 1 : Math.Max(1, booking.Quantity);
                rows.Add(new MultiOrderedItemDetails
                {
                    ItemId = booking.ItemId,
                    ItemName = booking.ItemName,
                    Title = booking.ItemName,
                    ItemType = deposit ? "GF_TeebookingTransaction" : "GF_TeeBookingMemberOrderLine",
                    Quantity = quantity,
                    UnitPrice = booking.UnitPrice / quantity,
                    Tax = booking.Tax / quantity,
                    ServiceCharge = booking.ServiceCharge / quantity,
                    UnitLoyaltyPoint = booking.UnitLoyaltyPoint,
                    OrderMenuOptionDetails = booking.OrderMenuOptionDetails,
                    IsEditable = true
                });
            }
            return rows;
        }

        private ObservableCollection<MultiOrderedItemDetails> LoadTeeGroupBookingOrderItems(long teeGroupBookingId)
        {
            var rows = new ObservableCollection<MultiOrderedItemDetails>();
            foreach (var group in TeeGroupBookingOrderItem.Where(x => x.ItemId == teeGroupBookingId))
            {
                // UnitPrice is copied as it is, while tax and service charge are divided by the
                // quantity, taken as at least 1.
                rows.Add(new MultiOrderedItemDetails
                {
                    ItemId = group.ItemId,
                    ItemName = group.ItemName,
                    Title = group.ItemName,
                    ItemType = "GF_TeeGroupBookingCheckin",
                    Quantity = Math.Max(1, group.Quantity),
                    UnitPrice = group.UnitPrice,
                    Tax = group.Tax / Math.Max(1, group.Quantity),
                    ServiceCharge = group.ServiceCharge / Math.Max(1, group.Quantity),
                    OrderMenuOptionDetails = group.OrderMenuOptionDetails,
                    IsEditable = true
                });
            }
            return rows;
        }

        /// <summary>
        /// Totalcost and Totalitems cover the rows that are not yet returned; the refund amounts
        /// start from the rows already checked.
        /// </summary>
        private void LoadCostDetails()
        {
            // Returned rows are left out of the totals whether or not they are checked.
            var rows = MenuItemsCollection?.SelectMany(x => x.OrderItem ?? new ObservableCollection<MultiOrderedItemDetails>())
                .Where(x => x.ItemStatus != "Returned").ToList() ?? new List<MultiOrderedItemDetails>();
            Totalitems = Convert.ToDouble(rows.Sum(x => x.Quantity));
            // The cost of each row is its unit price plus per-unit tax and service charge, times
            // its quantity.
            Totalcost = rows.Sum(x => (x.UnitPrice + Convert.ToDouble(x.Tax) + Convert.ToDouble(x.ServiceCharge)) * (double)x.Quantity);
            // The refund totals are refreshed so they match the rows just counted.
            OnCalculateRefundAmount();
        }
    }
}
