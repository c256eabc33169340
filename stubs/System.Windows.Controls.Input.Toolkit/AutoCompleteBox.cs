// Stand-in for the WPF Toolkit's AutoCompleteBox (System.Windows.Controls.Input.Toolkit): an editable combo box;
// with an ItemFilter it shows only the items that the filter matches against the typed text.
namespace System.Windows.Controls
{
    public delegate bool AutoCompleteFilterPredicate<T>(string search, T item);

    public class AutoCompleteBox : ComboBox
    {
        public static readonly DependencyProperty ItemFilterProperty = DependencyProperty.Register(
            nameof(ItemFilter), typeof(AutoCompleteFilterPredicate<object>), typeof(AutoCompleteBox));

        public AutoCompleteBox()
        {
            IsEditable = true;
            AddHandler(Primitives.TextBoxBase.TextChangedEvent, new TextChangedEventHandler((s, e) =>
            {
                if (ItemFilter == null) return;
                var text = Text ?? string.Empty;
                Items.Filter = item => SelectedItem == item || ItemFilter(text, item);
            }));
        }

        public AutoCompleteFilterPredicate<object> ItemFilter { get => (AutoCompleteFilterPredicate<object>)GetValue(ItemFilterProperty); set => SetValue(ItemFilterProperty, value); }
    }
}
