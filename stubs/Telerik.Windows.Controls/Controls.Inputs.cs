// Stand-in for Telerik UI for WPF: text, number, date, time, colour and selection inputs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Telerik.Windows.Controls
{
    /// <summary>A combo box; with IsFilteringEnabled an editable one shows only the items containing its text.</summary>
    public class RadComboBox : ComboBox
    {
        /// <summary>
        /// Filtering matches items that contain the typed text, ignoring case, and keeps the
        /// selected item shown. Telerik's combo box chooses its match with TextSearchMode; this
        /// stub never reads it.
        /// </summary>
        public RadComboBox()
        {
            AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler((s, e) =>
            {
                if (!IsFilteringEnabled || !IsEditable) return;
                var text = Text ?? string.Empty;
                Items.Filter = item => SelectedItem == item || ItemText.Of(item, DisplayMemberPath).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
                if (text.Length > 0) IsDropDownOpen = true;
            }));
        }

        public bool IsFilteringEnabled { get; set; }
    }

    public class RadComboBoxItem : ComboBoxItem { }

    /// <summary>A text box whose WatermarkContent is shown as its tool tip.</summary>
    public class RadWatermarkTextBox : TextBox
    {
        /// <summary>
        /// In this stub the watermark becomes the tool tip. Telerik's box shows it inside the empty
        /// text area instead.
        /// </summary>
        public static readonly DependencyProperty WatermarkContentProperty = DependencyProperty.Register(
            nameof(WatermarkContent), typeof(object), typeof(RadWatermarkTextBox),
            new PropertyMetadata(null, (d, e) => ((FrameworkElement)d).ToolTip = e.NewValue));

        public object WatermarkContent { get => GetValue(WatermarkContentProperty); set => SetValue(WatermarkContentProperty, value); }
    }

    /// <summary>A watermark box whose Password is its text.</summary>
    public class RadPasswordBox : RadWatermarkTextBox
    {
        public static readonly RoutedEvent PasswordChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(PasswordChanged), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RadPasswordBox));

        /// <summary>
        /// The password is the plain Text here, so typed characters show unmasked, unlike Telerik,
        /// which hides them.
        /// </summary>
        public string Password { get => Text; set => Text = value; }

        public event RoutedEventHandler PasswordChanged { add => AddHandler(PasswordChangedEvent, value); remove => RemoveHandler(PasswordChangedEvent, value); }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            RaiseEvent(new RoutedEventArgs(PasswordChangedEvent, this));
        }
    }

    /// <summary>A text box holding a nullable number in Value.</summary>
    public class RadMaskedNumericInput : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(double?), typeof(RadMaskedNumericInput),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadMaskedNumericInput));

        private bool syncing;

        public double? Value { get => (double?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

        public event RadRoutedEventHandler ValueChanged { add => AddHandler(ValueChangedEvent, value); remove => RemoveHandler(ValueChangedEvent, value); }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (syncing) return;
            syncing = true;
            Value = double.TryParse(Text, out var number) ? number : (double?)null;
            syncing = false;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var input = (RadMaskedNumericInput)d;
            if (!input.syncing)
            {
                input.syncing = true;
                input.Text = ((double?)e.NewValue)?.ToString() ?? string.Empty;
                input.syncing = false;
            }
            input.RaiseEvent(new RadRoutedEventArgs(ValueChangedEvent, input));
        }
    }

    public enum TextSearchMode
    {
        /// <summary>
        /// Only StartsWith exists in this stub. Telerik's enum also has Contains and case-sensitive
        /// modes.
        /// </summary>
        StartsWith,
    }

    /// <summary>Finds the items whose text (the property at textSearchPath, or the item itself) starts with the search text, ignoring case.</summary>
    public class FilteringBehavior
    {
        /// <summary>
        /// This stub ignores escapedItems and textSearchMode and always matches the start of the
        /// text, ignoring case. Telerik's behaviour also honours the Contains modes and leaves out
        /// the escaped items.
        /// </summary>
        public virtual IEnumerable<object> FindMatchingItems(string searchText, IList items, IEnumerable<object> escapedItems, string textSearchPath, TextSearchMode textSearchMode)
        {
            if (string.IsNullOrEmpty(searchText)) return Enumerable.Empty<object>();
            return items.Cast<object>().Where(item => ItemText.Of(item, textSearchPath).StartsWith(searchText, StringComparison.OrdinalIgnoreCase)).ToList();
        }
    }

    /// <summary>
    /// An editable combo box whose typed SearchText shows, in the drop-down, the items that its
    /// FilteringBehavior matches; WatermarkContent is its tool tip.
    /// </summary>
    public class RadAutoCompleteBox : ComboBox
    {
        public static readonly DependencyProperty WatermarkContentProperty = DependencyProperty.Register(
            nameof(WatermarkContent), typeof(object), typeof(RadAutoCompleteBox),
            new PropertyMetadata(null, (d, e) => ((FrameworkElement)d).ToolTip = e.NewValue));

        private bool filtering;

        public RadAutoCompleteBox()
        {
            IsEditable = true;
            IsTextSearchEnabled = false;
            AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler((s, e) => Filter()));
        }

        public object WatermarkContent { get => GetValue(WatermarkContentProperty); set => SetValue(WatermarkContentProperty, value); }

        public string SearchText { get => Text; set => Text = value ?? string.Empty; }

        public FilteringBehavior FilteringBehavior { get; set; } = new FilteringBehavior();

        private void Filter()
        {
            if (filtering || ItemsSource == null) return;
            var text = SearchText;
            if (SelectedItem != null && ItemText.Of(SelectedItem, DisplayMemberPath) == text) return;
            filtering = true;
            try
            {
                var all = ItemsSource.Cast<object>().ToList();
                var matches = new HashSet<object>(FilteringBehavior?.FindMatchingItems(text, all, Enumerable.Empty<object>(), DisplayMemberPath, TextSearchMode.StartsWith) ?? all);
                Items.Filter = item => matches.Contains(item);
                SearchText = text;
                IsDropDownOpen = matches.Count > 0 && !string.IsNullOrEmpty(text);
            }
            finally
            {
                filtering = false;
            }
        }
    }

    /// <summary>The text of an item: the value of its property at a path, or the item itself.</summary>
    internal static class ItemText
    {
        public static string Of(object item, string path)
        {
            if (item == null) return string.Empty;
            object value = item;
            if (!string.IsNullOrEmpty(path))
                foreach (var name in path.Split('.'))
                    value = value?.GetType().GetProperty(name)?.GetValue(value);
            return value?.ToString() ?? string.Empty;
        }
    }

    /// <summary>A date picker whose SelectedValue is the chosen date and time.</summary>
    public class RadDateTimePicker : DatePicker
    {
        public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.Register(
            nameof(SelectedValue), typeof(DateTime?), typeof(RadDateTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedValueChanged));

        public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(SelectionChanged), RoutingStrategy.Bubble, typeof(SelectionChangedEventHandler), typeof(RadDateTimePicker));

        public DateTime? SelectedValue { get => (DateTime?)GetValue(SelectedValueProperty); set => SetValue(SelectedValueProperty, value); }

        public event SelectionChangedEventHandler SelectionChanged { add => AddHandler(SelectionChangedEvent, value); remove => RemoveHandler(SelectionChangedEvent, value); }

        protected override void OnSelectedDateChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectedDateChanged(e);
            if (SelectedDate?.Date != SelectedValue?.Date)
                SelectedValue = SelectedDate?.Date + (SelectedValue?.TimeOfDay ?? TimeSpan.Zero);
        }

        private static void OnSelectedValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (RadDateTimePicker)d;
            var value = (DateTime?)e.NewValue;
            if (picker.SelectedDate?.Date != value?.Date) picker.SelectedDate = value?.Date;
            picker.RaiseEvent(new SelectionChangedEventArgs(SelectionChangedEvent,
                e.OldValue == null ? new object[0] : new[] { e.OldValue }, value == null ? new object[0] : new object[] { value }));
        }
    }

    public class RadTimePicker : RadDateTimePicker
    {
        public static readonly DependencyProperty SelectedTimeProperty = DependencyProperty.Register(
            nameof(SelectedTime), typeof(TimeSpan?), typeof(RadTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// In this stub SelectedTime is stored on its own and does not follow SelectedValue. In
        /// Telerik it is the time part of SelectedValue.
        /// </summary>
        public TimeSpan? SelectedTime { get => (TimeSpan?)GetValue(SelectedTimeProperty); set => SetValue(SelectedTimeProperty, value); }
    }

    public class RadDatePicker : RadDateTimePicker { }

    /// <summary>A calendar that raises SelectionChanged when its selected dates change.</summary>
    public class RadCalendar : Calendar
    {
        public event SelectionChangedEventHandler SelectionChanged;

        protected override void OnSelectedDatesChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectedDatesChanged(e);
            SelectionChanged?.Invoke(this, e);
        }
    }

    /// <summary>
    /// In this stub this is an empty combo box with no palette and no SelectedColor, unlike
    /// Telerik's colour picker.
    /// </summary>
    public class RadColorPicker : ComboBox { }
}
