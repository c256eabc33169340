/*
 * Builds a one-line summary of a reservation from its member list: the organiser's name or class,
 * the member count and the total amount.
 */
using POSApp.ViewModels;
using System;
using System.Linq;

namespace POSApp.Converter
{
    public class ReservationTeeBookingSlotOverviewConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value is ResevationAppt appt)
                {
                    int count = appt.MemBerList.Count();
                    string countWithStr = count.ToString() + (count <= 1 ? " Guest" : " Guest");

                    var totalAmount = appt.TotalAmount;
                    // The first member flagged IsOrganiser is used, and with none the result is
                    // null. For an anonymous organiser, ClassOrRack stands in for the name, and an
                    // empty ClassOrRack gives an empty string.
                    var Organiser = appt.MemBerList.Where(member => member.IsOrganiser).FirstOrDefault();
                    if (Organiser != null && Organiser.IsAnonymous == true)
                    {
                        return string.IsNullOrEmpty(Organiser.ClassOrRack) ? string.Empty : Organiser.ClassOrRack + "," + countWithStr + ",$" + totalAmount;
                    }

                    // Three members and a total of 45 give "First Last, 3 Guest,$45"; the
                    // anonymous form has no space after its commas.
                    return Organiser == null ? null : Organiser.FirstName + " " + Organiser.LastName + ", " + countWithStr + @",$" + totalAmount;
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
