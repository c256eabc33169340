/*
 * Maps a status name bound in WPF to the brush used to paint it, so the view can color items by
 * state. Only one-way conversion is supported.
 */
using System;
using System.Globalization;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows;

namespace POSApp.Views
{
    public class NameToColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
           System.Globalization.CultureInfo culture)
        {
            // The `as` cast turns null or any non-string value into null, which no case matches,
            // so it falls to the default. Matching is exact and case-sensitive.
            switch (value as string)
            {
                case "CheckedIn":
                    // Each call builds a new BrushConverter and parses the hex string into a new
                    // brush. Eight-digit codes such as #FFED5D5D carry alpha first.
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#49AF14");

                case "Reserved":
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#F29E30");

                case "NoShow":
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#E60000");
                case "GroupBooking":
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#FFEE58");
                case "BlockedSlot":
                    // This status uses a named WPF color instead of a hex string.
                    return new SolidColorBrush(Colors.Gray);
                case "Cancelled":
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#ff8f88");
                case "9HolesOnlyBlockedSlot":
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#9BDDF9");
                case "18HolesOnlyBlockedSlot":
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#FFA5A1");
                case "NoOnlineBookingBlockedSlot": //No Online Booking
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#BFD3DB");
                case "EventBlock": //Event blocked slot
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#FFED5D5D");

                case "GolfOutingColor":
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#0071BC");

                case "GolfLeagueColor":
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#9575CD");

                case "TurnTimesOnlyBlockedSlot":   // Turn times only
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#e6b3ff");

                default:
                    // UnsetValue tells the binding that no value was produced, so it uses its
                    // FallbackValue or the property's default.
                    return DependencyProperty.UnsetValue;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // A TwoWay binding that writes back would throw here.
            throw new NotSupportedException();
        }
    }
}
