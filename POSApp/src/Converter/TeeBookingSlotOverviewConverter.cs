/*
 * Builds a one-line summary of a tee appointment: the organiser's surname and first name, or the
 * class of an anonymous organiser, followed by the number of golfers.
 */
using POSApp.ViewModels;
using System;
using System.Linq;

namespace POSApp.Converter
{
    class TeeBookingSlotOverviewConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value is customAppt)
                {
                    customAppt appt = (customAppt)value;
                    int count = appt.MemBerList.Count();
                    string countWithStr = count.ToString() + (count <= 1 ? " Golfers" : " Golfers");

                    // The first IsOrganiser member is used, and with none the result is null. An
                    // anonymous organiser with an empty ClassOrRack gives an empty string, and any
                    // exception also gives an empty string.
                    var Organiser = appt.MemBerList.Where(member => member.IsOrganiser).FirstOrDefault();
                    if (Organiser != null && Organiser.IsAnonymous == true)
                    {
                        return string.IsNullOrEmpty(Organiser.ClassOrRack) ? string.Empty : Organiser.ClassOrRack + "," + countWithStr;
                    }

                    // The name order is last then first, so three members give "Last First, 3
                    // Golfers".
                    return Organiser == null ? null : Organiser.LastName + " " + Organiser.FirstName + ", " + countWithStr;
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
