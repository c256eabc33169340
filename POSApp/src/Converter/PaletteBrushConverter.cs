/*
 * Resolves the fill brush that a Telerik chart's palette gives a data point, so a templated point
 * is painted in the chart's own colour. Convert takes the series from the point's Presenter, gets
 * the palette index from GetPaletteEntryIndex, and reads that palette entry's Fill.
 */
using System;
using Telerik.Charting;
using Telerik.Windows.Controls.ChartView;

namespace POSApp.Converter
{
    public class PaletteBrushConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DataPoint dp = (DataPoint)value;
            ChartSeries series = (ChartSeries)dp.Presenter;
            int index = GetPaletteEntryIndex(dp);
            return series.Chart.Palette.GetEntry(series, index).Value.Fill;
        }
        private int GetPaletteEntryIndex(DataPoint dp)
        {
            ChartSeries series = (ChartSeries)dp.Presenter;

            Telerik.Windows.Controls.RadCartesianChart cartesianChart = series.Chart as Telerik.Windows.Controls.RadCartesianChart;
            Telerik.Windows.Controls.RadPieChart pieChart = series.Chart as Telerik.Windows.Controls.RadPieChart;

            int index;
            if (cartesianChart != null)
            {
                BarSeries barSeries = series as BarSeries;
                BubbleSeries bubbleSeries = series as BubbleSeries;
                // && binds tighter than ||, so this means a bar or bubble series in DataPoint
                // palette mode. Each of its points is coloured by its own Index; every other
                // cartesian series uses its position in the chart's Series list.
                if (barSeries != null && barSeries.PaletteMode == SeriesPaletteMode.DataPoint || bubbleSeries != null && bubbleSeries.PaletteMode == SeriesPaletteMode.DataPoint)
                {
                    index = dp.Index;
                }
                else
                {
                    index = cartesianChart.Series.IndexOf((CartesianSeries)series);
                }
            }
            else if (pieChart != null)
            {
                index = dp.Index;
            }
            else
            {
                // Any chart that is neither cartesian nor pie is cast to RadPolarChart, and
                // another chart type throws here.
                index = ((Telerik.Windows.Controls.RadPolarChart)series.Chart).Series.IndexOf((PolarSeries)series);
            }

            return index;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
