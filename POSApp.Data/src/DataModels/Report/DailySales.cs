/*
 * Holds a list of daily sales and finds the largest Amount among them.
 */
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels.Report
{
    public class DailySales
    {
        public ObservableCollection<DailySale> dailySales;

        /// <summary>
        /// Returns 0 for an empty list. The dailySales field must be assigned before the call.
        /// </summary>
        public double FindMaxValue()
        {
            if (dailySales.Count == 0)
                return 0;

            // Starting at double.MinValue lets any amount replace it, so amounts -5 and -2 give
            // -2.
            double maxValue = double.MinValue;

            foreach (DailySale sale in this.dailySales)
            {
                double saleAmt = sale.Amount;
                if (saleAmt > maxValue)
                {
                    maxValue = saleAmt;
                }
            }

            return maxValue;
        }


    }
}
