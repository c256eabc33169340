/*
 * Builds the row number label for a POS order shown in a TextBlock. The binding must pass the
 * control itself, and the converter reads the order from its DataContext. It joins the order's
 * position in ApplicationData.Instance.POSOrders with its position among linked orders in
 * AllPOSOrders, returning a plain int or a string such as 3 | 2.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace POSApp.Converter
{
    public class AddSequenceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
          System.Globalization.CultureInfo culture)
        {
            TextBlock currruntControll = value as TextBlock;
            var order = currruntControll.DataContext as POSApp.Data.DataModels.POSOrder;
            int outerindex = 0;
            // An order with no PrimaryOrderId is a primary. It gets a plain number, or inner 1
            // when secondary orders point to it; at POSOrders index 2 with one secondary it shows
            // 3 | 1.
            if (order.PrimaryOrderId == null)
            {
                var secondaryOrders = ApplicationData.Instance.AllPOSOrders.Where(z => z.PrimaryOrderId == order.ID).ToList();
                outerindex = ApplicationData.Instance.POSOrders.IndexOf(currruntControll.DataContext as POSApp.Data.DataModels.POSOrder);
                if (secondaryOrders.Count == 0)
                {
                    return outerindex + 1;
                }
                else
                {
                    return (outerindex + 1) + " | " + (1);
                }
            }

            var primaryOrder = ApplicationData.Instance.AllPOSOrders.Where(x => x.ID == order.PrimaryOrderId).FirstOrDefault();
            // IndexOf returns -1 when the primary is not in POSOrders, which makes the outer part
            // 0.
            outerindex = ApplicationData.Instance.POSOrders.IndexOf(primaryOrder);
            if (!primaryOrder.IsDeleted && !primaryOrder.IsCompleted)
            {
                // OrderBy puts the primary first, because its PrimaryOrderId is null, so
                // secondaries count from 2. A primary at index 2 with secondaries A and B labels
                // them 3 | 2 and 3 | 3.
                int innerindex = ApplicationData.Instance.AllPOSOrders.Where(x => x.PrimaryOrderId == primaryOrder?.ID || x.ID == primaryOrder?.ID).OrderBy(x => x.PrimaryOrderId).ToList().IndexOf(order) + 1;
                return (outerindex + 1) + " | " + innerindex;
            }
            else
            {
                // Once the primary is deleted or completed only the secondaries are counted, so
                // the first secondary shows inner 1.
                var orders = ApplicationData.Instance.AllPOSOrders.Where(x => x.PrimaryOrderId == primaryOrder?.ID).ToList();
                int innerindex = orders.IndexOf(order) + 1;
                return (outerindex + 1) + " | " + innerindex;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
          System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
