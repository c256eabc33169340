/*
 * Provides small per-line helpers for order data, with a holder that pairs a REST response with
 * its view model. The helpers test order lines by payment type and item type, and they recompute
 * each option's total as its unit price times the parent line's quantity. Further helpers pick out
 * approved refunds and read their total, tax and type. ResponseState keeps an IRestResponse
 * together with the ReceiptPopupViewModel that owns it.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Models;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Security.Cryptography;
using ZXing;

namespace POSApp.ViewModels
{
    public partial class ReceiptPopupViewModel : ViewModelBase, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Holds no fields, so each method reads or changes only the object passed to it.
        /// </summary>
        [Serializable]
        private sealed class OrderItemSelectors
        {
            internal bool IsNotFinalPayment(OrderDetailMenuItem x)
            {
                // When Item is null the comparison is null != "Final Payment", which is true, so
                // lines with no Item count as not being a final payment.
                return x.Item?.PaymentType != "Final Payment";
            }

            internal bool IsTeeBookingMemberOrderLine(OrderDetailMenuItem x)
            {
                return x.ItemType == "GF_TeeBookingMemberOrderLine";
            }

            internal bool IsNotTeeBookingItem(OrderDetailMenuItem x)
            {
                // Leaves out both tee-booking item types, while IsTeeBookingMemberOrderLine
                // matches only the member order line type.
                return x.ItemType != "GF_TeeBookingMemberOrderLine" && x.ItemType != "GF_TeebookingTransaction";
            }

            internal void UpdateOptionTotals(OrderDetailMenuItem x)
            {
                x.OrderMenuOptionDetail.ForEach(delegate (OrderMenuOptionDetail y)
                {
                    // The old total is overwritten, so calling this again gives the same result.
                    // Example: UnitPrice 2.50 with Quantity 3 gives 7.50.
                    y.TotalMenuOptionPrice = (y.UnitPrice * (decimal)x.Quantity);
                });
            }

            internal void UpdateCategoryOptionTotals(OrderDetailMenuItem x)
            {
                List<OrderMenuOptionDetailCategory> orderMenuOptionDetailCategories = x.OrderMenuOptionDetailCategories;
                // The category list and each category's option list may be null; a null list is
                // skipped.
                if (orderMenuOptionDetailCategories != null)
                {
                    orderMenuOptionDetailCategories.ForEach(delegate (OrderMenuOptionDetailCategory a)
                    {
                        List<OrderMenuOptionDetail> orderMenuOptionDetail = a.OrderMenuOptionDetail;
                        if (orderMenuOptionDetail != null)
                        {
                            orderMenuOptionDetail.ForEach(delegate (OrderMenuOptionDetail y)
                            {
                                // Uses the quantity of the outer order line x, since categories
                                // have no quantity of their own.
                                y.TotalMenuOptionPrice = (y.UnitPrice * (decimal)x.Quantity);
                            });
                        }
                    });
                }
            }

            internal void UpdateComboOptionTotals(ComboOrderDetailmenuItem x)
            {
                // Applies the same unit price times quantity rule to a combo line, using the combo
                // line's own Quantity.
                x.ComboMenuOptionDetail.ForEach(delegate (OrderMenuOptionDetail y)
                {
                    y.TotalMenuOptionPrice = (y.UnitPrice * (decimal)x.Quantity);
                });
            }

            internal void UpdateComboCategoryOptionTotals(ComboOrderDetailmenuItem x)
            {
                List<OrderMenuOptionDetailCategory> comboMenuOptionDetailCategories = x.ComboMenuOptionDetailCategories;
                if (comboMenuOptionDetailCategories != null)
                {
                    comboMenuOptionDetailCategories.ForEach(delegate (OrderMenuOptionDetailCategory a)
                    {
                        List<OrderMenuOptionDetail> orderMenuOptionDetail = a.OrderMenuOptionDetail;
                        if (orderMenuOptionDetail != null)
                        {
                            orderMenuOptionDetail.ForEach(delegate (OrderMenuOptionDetail y)
                            {
                                y.TotalMenuOptionPrice = (y.UnitPrice * (decimal)x.Quantity);
                            });
                        }
                    });
                }
            }

            internal bool IsApproved(OrderRefundItem x)
            {
                // The match is an exact, case-sensitive comparison, so only the status "A" counts
                // as approved.
                return x.Status == "A";
            }

            internal decimal? GetRefundTotal(OrderRefundItem x)
            {
                // Returns a nullable value, so a refund with no total passes null on to the
                // caller.
                return x.RefundTotal;
            }

            internal decimal? GetRefundTax(OrderRefundItem x)
            {
                return x.RefundTax;
            }

            internal string GetRefundType(OrderRefundItem x)
            {
                return x.RefundType;
            }
        }

        private sealed class ResponseState
        {
            public IRestResponse Response;

            public ReceiptPopupViewModel Owner;
        }
    }
}
