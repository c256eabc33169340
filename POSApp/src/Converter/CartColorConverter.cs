/*
 * Turns a tee booking group's member list into a colour string. The result is white when any
 * member has a cart number, grey when any member's class contains "Ride", and "Transparent"
 * otherwise, including for a null list.
 */
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;


namespace POSApp.Converter
{
    public class CartColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a List<TeeBookingGroupMember> makes this cast throw, and nothing
            // catches it.
            List<TeeBookingGroupMember> bookingGroupMembers = (List<TeeBookingGroupMember>)value;
            if (bookingGroupMembers == null)
            {
                return "Transparent";
            }
           
            // An assigned cart number takes priority over the ride class; a member
            // with a null ClassName throws.
            if (!string.IsNullOrEmpty(bookingGroupMembers.Where(y => !string.IsNullOrEmpty(y.CartNumber)).Select(x => x.CartNumber).FirstOrDefault()))
            {
                return "#FFFFFF";
            }
            // Contains is case-sensitive, so a class name such as "ride" in lower case does not
            // turn the cart grey.
            if (bookingGroupMembers.Where(y => y.ClassName.Contains("Ride")).Select(x => x).FirstOrDefault() != null)
            {
                return "#808080";
            }
            return "Transparent";
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
