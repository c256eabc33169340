// Stand-in for Rh.DateRange.Picker's DateRangePicker: two WPF DatePickers that choose a From and a To date.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Rh.DateRange.Picker
{
    /// <summary>
    /// Report views read and set the range through From and To; both start at today. The control
    /// does not reorder the dates: callers check that From is not after To.
    /// </summary>
    public class DateRangePicker : UserControl
    {
        public static readonly DependencyProperty FromProperty = DependencyProperty.Register(
            nameof(From), typeof(DateTime), typeof(DateRangePicker),
            new FrameworkPropertyMetadata(DateTime.Today, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ToProperty = DependencyProperty.Register(
            nameof(To), typeof(DateTime), typeof(DateRangePicker),
            new FrameworkPropertyMetadata(DateTime.Today, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public DateRangePicker()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(MakeDatePicker(FromProperty));
            panel.Children.Add(new TextBlock { Text = " - ", VerticalAlignment = VerticalAlignment.Center });
            panel.Children.Add(MakeDatePicker(ToProperty));
            Content = panel;
        }

        public DateTime From
        {
            get { return (DateTime)GetValue(FromProperty); }
            set { SetValue(FromProperty, value); }
        }

        public DateTime To
        {
            get { return (DateTime)GetValue(ToProperty); }
            set { SetValue(ToProperty, value); }
        }

        private DatePicker MakeDatePicker(DependencyProperty dateProperty)
        {
            var picker = new DatePicker();
            picker.SetBinding(DatePicker.SelectedDateProperty, new Binding(dateProperty.Name)
            {
                Source = this,
                Mode = BindingMode.TwoWay,
            });
            return picker;
        }
    }
}
