/*
 * Decides whether a refund applies to an ordered item and returns a boolean. values[0] is a
 * collection of OrderedItemDetails, and only its first entry is checked; values[2] is the
 * review-cart flag. values[1], an OrderMenuOptionDetail, and values[4], an OrderDetail, are read
 * only when five or more values are bound. Those exclusions can return false first. After them the
 * result is true only in review-cart mode for an editable first item of one of four types, and any
 * exception gives false.
 */
using POSApp.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace POSApp.Converter
{
    public class BoolToVisibilityMultiValueRefundConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                ObservableCollection<OrderedItemDetails> OrderItemData = values[0] as ObservableCollection<OrderedItemDetails>;
                // An unboxing cast, so a values[2] that is not a bool throws and the catch turns
                // it into false.
                bool isReviewCart = (bool)values[2];

                // The exclusions below read values[4], so they run only when at least five values
                // are bound.
                if (values.Length >= 5)
                {
                    var orderDetail = (POSApp.Data.DataModels.Sales.OrderDetail)values[4];

                    // Finds the tee booking whose Id equals the first ordered item's ItemId; an
                    // empty collection makes FirstOrDefault null and the member access throws,
                    // giving false.
                    var teeBooking = orderDetail.TeeBookings.Where(a => a.Id == OrderItemData.FirstOrDefault().ItemId).FirstOrDefault();
                    if (teeBooking != null && teeBooking.ReservationResourceId != null && teeBooking != null)
                    {
                        // A booking tied to a reservation resource, meaning an id above zero,
                        // never gets a refund here.
                        if (teeBooking.ReservationResourceId > 0)
                        {
                            return false;
                        }
                    }

                    // This and the two lookups below each find the order line whose ID matches
                    // values[1], and return false when its ItemType is one of three fixed types.
                    var teeGroupBookingCheckin = (POSApp.Data.DataModels.Sales.OrderMenuOptionDetail)values[1];
                    var orderDetaiTGBC = orderDetail.ItemsOrdered.Where(a => a.ID == teeGroupBookingCheckin.ID).FirstOrDefault();
                    if (orderDetaiTGBC != null && orderDetaiTGBC.ItemType == "GF_TeeGroupBookingCheckin")
                    {
                        return false;
                    }

                    var refundEventCheckin = (POSApp.Data.DataModels.Sales.OrderMenuOptionDetail)values[1];
                    var orderDetailRW = orderDetail.ItemsOrdered.Where(a => a.ID == refundEventCheckin.ID).FirstOrDefault();
                    if (orderDetailRW != null && orderDetailRW.ItemType == "GF_OrderDetails")
                    {
                        return false;
                    }

                    var refundMembershipCheckin = (POSApp.Data.DataModels.Sales.OrderMenuOptionDetail)values[1];
                    var orderDetailRefundMembershipCheckin = orderDetail.ItemsOrdered.Where(a => a.ID == refundMembershipCheckin.ID).FirstOrDefault();
                    if (orderDetailRefundMembershipCheckin != null && orderDetailRefundMembershipCheckin.ItemType == "GF_MembershipPayment")
                    {
                        return false;
                    }


                }

                // All four checks need review-cart mode and an editable first item; the two tee
                // types are tested on ItemType, membership on IsTypeMembership and event on
                // IsTypeEvent.
                if (isReviewCart && OrderItemData.FirstOrDefault().IsEditable && OrderItemData.FirstOrDefault().ItemType == "GF_TeeBookingMemberOrderLine")
                {
                    return true;
                }

                if (isReviewCart && OrderItemData.FirstOrDefault().IsEditable && OrderItemData.FirstOrDefault().ItemType == "GF_TeebookingTransaction")
                {
                    return true;
                }

                if (isReviewCart && OrderItemData.FirstOrDefault().IsEditable && OrderItemData.FirstOrDefault().IsTypeMembership == "GF_MembershipPayment")
                {
                    return true;
                }

                if (isReviewCart && OrderItemData.FirstOrDefault().IsEditable && OrderItemData.FirstOrDefault().IsTypeEvent == "GF_EventTransaction")
                {
                    return true;
                }



                // For example, with isReviewCart false every check above fails and the result is
                // false.
                return false;
            }

            catch (Exception)
            {
                // A failed cast, a null entry or fewer than three bound values all end here as
                // false.
                return false;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // ConvertBack throws, so the binding must be one-way.
            throw new NotImplementedException();
        }
    }
}
