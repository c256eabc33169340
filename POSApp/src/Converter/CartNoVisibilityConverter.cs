/*
 * Shows the cart-number element in exactly the cases where CartColorConverter returns a colour
 * other than "Transparent": a member has a cart number, or a member's class contains "Ride".
 */
using POSApp.Data.DataModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace POSApp.Converter
{
    class CartNoVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null list is collapsed here, as CartColorConverter gives Transparent for it.
            if (value == null)
            {
                return Visibility.Collapsed;
            }
            List<TeeBookingGroupMember> bookingGroupMembers = (List<TeeBookingGroupMember>)value;

            // The Ride test runs only when no member has a cart number, so a null ClassName throws
            // only in that case.
            if (string.IsNullOrEmpty(bookingGroupMembers.Where(y => !string.IsNullOrEmpty(y.CartNumber)).Select(x => x.CartNumber).FirstOrDefault()))
            {
                if (bookingGroupMembers.Where(y => y.ClassName.Contains("Ride")).Select(x => x).FirstOrDefault() == null)
                {
                    return Visibility.Collapsed;
                }
            }
            // This is reached when a cart number exists or a Ride member is found.
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
