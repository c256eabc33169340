/*
 * Decides whether a split refund applies to an order's first line item and returns the answer as a
 * boxed bool. When an order detail is bound as the fifth value, refunds are blocked first for
 * reservation-linked tee bookings and for tee group check-in, event order and membership payment
 * lines. After that, the group split flag must be true and the first item must be editable and of
 * one of four tee booking, membership or event kinds. Any failure along the way gives false.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using POSApp.ViewModels;
using System.Collections.ObjectModel;
using POSApp.Data.DataModels.Sales;

namespace POSApp.Converter
{
    public class BoolToVisibilityValueRefundConvertorForSplitRefund : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The casts below are unchecked. Wrong types, too few values or an empty item
            // collection throw, and the catch turns that into false.
            try
            {
                var OrderItemData = (ObservableCollection<MultiOrderedItemDetails>)values[0];
                var isGroupSplitTransaction = (bool)values[2];

                // The order detail checks run only when values[4] is supplied.
                if (values.Length >= 5)
                {
                    var orderDetails = (OrderDetail)values[4];
                    // The tee booking is matched on the first item's ItemId. A
                    // ReservationResourceId above zero, such as 7, blocks the refund; null or 0
                    // lets the checks go on.
                    var orderTeeBookingDetail = orderDetails.TeeBookings.Where(a => a.Id == OrderItemData.FirstOrDefault().ItemId).FirstOrDefault();
                    if (orderTeeBookingDetail is not null && orderTeeBookingDetail?.ReservationResourceId is not null and > 0)
                        return false;

                    // values[1] is cast to the selected menu option. Its ID is looked up in
                    // ItemsOrdered once for each blocked ItemType.
                    var teeGroupBookingCheckin = (OrderMenuOptionDetail)values[1];
                    var isRefundForTeeGroupbookingCheckin = orderDetails.ItemsOrdered.FirstOrDefault(a => a.ID == teeGroupBookingCheckin.ID);
                    if (isRefundForTeeGroupbookingCheckin is not null && isRefundForTeeGroupbookingCheckin.ItemType == "GF_TeeGroupBookingCheckin")
                        return false;

                    var refundEventCheckin = (OrderMenuOptionDetail)values[1];
                    var isRefundForEvents = orderDetails.ItemsOrdered.FirstOrDefault(a => a.ID == refundEventCheckin.ID);
                    if (isRefundForEvents is not null && isRefundForEvents.ItemType == "GF_OrderDetails")
                        return false;


                    var refundMembershipCheckin = (OrderMenuOptionDetail)values[1];
                    var refundForMembership = orderDetails.ItemsOrdered.FirstOrDefault(a => a.ID == refundMembershipCheckin.ID);
                    if (refundForMembership is not null && refundForMembership.ItemType == "GF_MembershipPayment")
                        return false;
                }

                // The four checks differ only in the field that is compared: ItemType for the two
                // tee booking kinds, and IsTypeMembership and IsTypeEvent for the other two.
                if (isGroupSplitTransaction && OrderItemData.FirstOrDefault().IsEditable && OrderItemData.FirstOrDefault().ItemType == "GF_TeeBookingMemberOrderLine")
                    return true;

                if (isGroupSplitTransaction && OrderItemData.FirstOrDefault().IsEditable && OrderItemData.FirstOrDefault().ItemType == "GF_TeebookingTransaction")
                    return true;

                if (isGroupSplitTransaction && OrderItemData.FirstOrDefault().IsEditable && OrderItemData.FirstOrDefault().IsTypeMembership == "GF_MembershipPayment")
                    return true;

                if (isGroupSplitTransaction && OrderItemData.FirstOrDefault().IsEditable && OrderItemData.FirstOrDefault().IsTypeEvent == "GF_EventTransaction")
                    return true;

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
