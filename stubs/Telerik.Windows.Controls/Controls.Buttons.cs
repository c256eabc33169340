// Stand-in for Telerik UI for WPF: buttons, including the drop-down kinds that open a popup.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class RadButton : Button { }

    public class RadRadioButton : RadioButton { }

    /// <summary>A button whose click opens DropDownContent in a popup below it; the popup shares the button's DataContext.</summary>
    public class RadDropDownButton : Button
    {
        public static readonly DependencyProperty DropDownContentProperty = DependencyProperty.Register(
            nameof(DropDownContent), typeof(object), typeof(RadDropDownButton));

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(RadDropDownButton),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged));

        public static readonly RoutedEvent DropDownOpenedEvent = EventManager.RegisterRoutedEvent(
            nameof(DropDownOpened), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RadDropDownButton));

        private readonly Popup popup;

        public RadDropDownButton()
        {
            var presenter = new ContentPresenter();
            presenter.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(DropDownContent)) { Source = this });
            popup = new Popup { Child = presenter, PlacementTarget = this, Placement = PlacementMode.Bottom, StaysOpen = false };
            popup.SetBinding(Popup.IsOpenProperty, new Binding(nameof(IsOpen)) { Source = this, Mode = BindingMode.TwoWay });
            AddLogicalChild(popup);
        }

        public object DropDownContent { get => GetValue(DropDownContentProperty); set => SetValue(DropDownContentProperty, value); }

        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }

        public event RoutedEventHandler DropDownOpened { add => AddHandler(DropDownOpenedEvent, value); remove => RemoveHandler(DropDownOpenedEvent, value); }

        protected override void OnClick()
        {
            base.OnClick();
            if (DropDownContent != null) IsOpen = !IsOpen;
        }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue) ((UIElement)d).RaiseEvent(new RoutedEventArgs(DropDownOpenedEvent, d));
        }
    }

    /// <summary>
    /// Any click on this split button toggles the drop-down, as on RadDropDownButton; Telerik's
    /// RadSplitButton has a separate arrow part that opens the drop-down while its main part only
    /// clicks.
    /// </summary>
    public class RadSplitButton : RadDropDownButton { }
}
