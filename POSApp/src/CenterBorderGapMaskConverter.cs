/*
 * Builds a VisualBrush that is opaque black everywhere except a transparent notch at the top
 * centre of a control. Left and right columns share the leftover width equally and are fully
 * black. The middle column is gapWidth wide and black only in its lower half. For example,
 * gapWidth 40, width 200 and height 100 give columns 80, 40, 80 and rows 50, 50, leaving a 40 by
 * 50 notch.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace POSApp
{
    class CenterBorderGapMaskConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Type doubleType = typeof(double);
            // Needs exactly three non-null doubles: gap width, control width and control height. A
            // boxed int fails the IsAssignableFrom test, and any mismatch returns UnsetValue so
            // the binding falls back.
            if (values == null || values.Length != 3 ||
                values[0] == null || values[1] == null || values[2] == null ||
                !doubleType.IsAssignableFrom(values[0].GetType()) ||
                !doubleType.IsAssignableFrom(values[1].GetType()) ||
                !doubleType.IsAssignableFrom(values[2].GetType()))
            {
                return DependencyProperty.UnsetValue;
            }
            double gapWidth = (double)values[0];
            double controlWidth = (double)values[1];
            double controlHeight = (double)values[2];
            // A zero-sized control gets no brush at all rather than a degenerate grid.
            if (controlWidth == 0.0 || controlHeight == 0.0)
                return null;
            Grid grid = new Grid { Width = controlWidth, Height = controlHeight };
            System.Windows.Controls.ColumnDefinition column1 = new System.Windows.Controls.ColumnDefinition();
            System.Windows.Controls.ColumnDefinition column2 = new System.Windows.Controls.ColumnDefinition();
            System.Windows.Controls.ColumnDefinition column3 = new System.Windows.Controls.ColumnDefinition();
            column1.Width = new GridLength(1.0, GridUnitType.Star);
            column2.Width = new GridLength(gapWidth);
            column3.Width = new GridLength(1.0, GridUnitType.Star);
            grid.ColumnDefinitions.Add(column1);
            grid.ColumnDefinitions.Add(column2);
            grid.ColumnDefinitions.Add(column3);
            RowDefinition row1 = new RowDefinition();
            RowDefinition row2 = new RowDefinition();
            // The top row is exactly half the height, so the notch depth scales with the control.
            row1.Height = new GridLength(controlHeight / 2.0);
            row2.Height = new GridLength(1.0, GridUnitType.Star);
            grid.RowDefinitions.Add(row1);
            grid.RowDefinitions.Add(row2);
            System.Windows.Shapes.Rectangle rect1 = new System.Windows.Shapes.Rectangle();
            System.Windows.Shapes.Rectangle rect2 = new System.Windows.Shapes.Rectangle();
            System.Windows.Shapes.Rectangle rect3 = new System.Windows.Shapes.Rectangle();
            rect1.Fill = Brushes.Black;
            rect2.Fill = Brushes.Black;
            rect3.Fill = Brushes.Black;
            Grid.SetRowSpan(rect1, 2);
            Grid.SetRow(rect1, 0);
            Grid.SetColumn(rect1, 0);
            Grid.SetRow(rect2, 1);
            Grid.SetColumn(rect2, 1);
            Grid.SetRowSpan(rect3, 2);
            Grid.SetRow(rect3, 0);
            Grid.SetColumn(rect3, 2);
            grid.Children.Add(rect1);
            grid.Children.Add(rect2);
            grid.Children.Add(rect3);
            return new VisualBrush { Visual = grid };
        }
        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, CultureInfo culture)
        {
            // One-way only: DoNothing leaves the sources untouched.
            return new object[1] { Binding.DoNothing };
        }
    }
}
