// Stand-in for Telerik UI for WPF: chart controls and series, which hold their data but draw nothing.
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls.ChartView;

namespace Telerik.Windows.Controls
{
    public abstract class RadChartBase : Control
    {
        public ChartPalette Palette { get; set; } = new ChartPalette();
    }

    public class RadCartesianChart : RadChartBase
    {
        public RadCartesianChart() { Series = new ChartSeriesCollection<CartesianSeries>(this); }

        public ObservableCollection<CartesianSeries> Series { get; }
    }

    public class RadPieChart : RadChartBase
    {
        public RadPieChart() { Series = new ChartSeriesCollection<PieSeries>(this); }

        public ObservableCollection<PieSeries> Series { get; }
    }

    public class RadPolarChart : RadChartBase
    {
        public RadPolarChart() { Series = new ChartSeriesCollection<PolarSeries>(this); }

        public ObservableCollection<PolarSeries> Series { get; }
    }

    /// <summary>Series of a chart; each added series learns its chart.</summary>
    internal sealed class ChartSeriesCollection<T> : ObservableCollection<T> where T : ChartSeries
    {
        private readonly RadChartBase chart;

        public ChartSeriesCollection(RadChartBase chart) { this.chart = chart; }

        protected override void InsertItem(int index, T item)
        {
            item.Chart = chart;
            base.InsertItem(index, item);
        }
    }
}

namespace Telerik.Windows.Controls.ChartView
{
    public enum SeriesPaletteMode
    {
        Series,
        DataPoint,
    }

    public struct PaletteEntry
    {
        public PaletteEntry(Brush fill) { Fill = fill; }

        public Brush Fill { get; }
    }

    /// <summary>A few brushes handed out in turn.</summary>
    public class ChartPalette
    {
        private static readonly Brush[] Fills = { Brushes.SteelBlue, Brushes.Orange, Brushes.SeaGreen, Brushes.IndianRed, Brushes.MediumPurple, Brushes.Goldenrod, Brushes.Gray };

        /// <summary>
        /// Every palette here ignores the series and cycles a fixed list of seven brushes, with the
        /// index wrapped even when negative (index -1 gives 6, Gray, and index 9 gives 2,
        /// SeaGreen); a Telerik palette gives the entries of its own collections.
        /// </summary>
        public PaletteEntry? GetEntry(ChartSeries series, int index) => new PaletteEntry(Fills[((index % Fills.Length) + Fills.Length) % Fills.Length]);
    }

    public abstract class ChartSeries : Control
    {
        public RadChartBase Chart { get; internal set; }
    }

    public abstract class CartesianSeries : ChartSeries { }

    public class BarSeries : CartesianSeries
    {
        public SeriesPaletteMode PaletteMode { get; set; }
    }

    public class BubbleSeries : CartesianSeries
    {
        public SeriesPaletteMode PaletteMode { get; set; }
    }

    public class PieSeries : ChartSeries { }

    public class PolarSeries : ChartSeries { }
}

namespace Telerik.Charting
{
    public abstract class DataPoint
    {
        /// <summary>The series that shows the point.</summary>
        public object Presenter { get; set; }

        public int Index { get; set; }
    }
}
