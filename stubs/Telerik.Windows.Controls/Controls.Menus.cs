// Stand-in for Telerik UI for WPF: menu items and the context menu with its attached property.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    /// <summary>A menu item whose Click carries RadRoutedEventArgs.</summary>
    public class RadMenuItem : MenuItem
    {
        public static new readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
            nameof(Click), RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadMenuItem));

        public new event RadRoutedEventHandler Click { add => AddHandler(ClickEvent, value); remove => RemoveHandler(ClickEvent, value); }

        protected override void OnClick()
        {
            base.OnClick();
            RaiseEvent(new RadRoutedEventArgs(ClickEvent, this));
        }
    }

    /// <summary>
    /// A context menu that raises Opening (handled means stay closed) and remembers the element
    /// that was under the mouse when it opened.
    /// </summary>
    public class RadContextMenu : ContextMenu
    {
        public static new readonly DependencyProperty ContextMenuProperty = DependencyProperty.RegisterAttached(
            "ContextMenu", typeof(RadContextMenu), typeof(RadContextMenu),
            new PropertyMetadata(null, (d, e) => { if (d is FrameworkElement element) element.ContextMenu = (ContextMenu)e.NewValue; }));

        public static readonly RoutedEvent OpeningEvent = EventManager.RegisterRoutedEvent(
            nameof(Opening), RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadContextMenu));

        private DependencyObject clickedElement;

        public static RadContextMenu GetContextMenu(DependencyObject element) => (RadContextMenu)element.GetValue(ContextMenuProperty);

        public static void SetContextMenu(DependencyObject element, RadContextMenu value) => element.SetValue(ContextMenuProperty, value);

        public event RadRoutedEventHandler Opening { add => AddHandler(OpeningEvent, value); remove => RemoveHandler(OpeningEvent, value); }

        /// <summary>The element the menu opens for.</summary>
        public UIElement UIElement => PlacementTarget;

        public T GetClickedElement<T>() where T : DependencyObject =>
            clickedElement as T ?? clickedElement?.ParentOfType<T>();

        protected override void OnOpened(RoutedEventArgs e)
        {
            clickedElement = PlacementTarget?.InputHitTest(Mouse.GetPosition(PlacementTarget)) as DependencyObject;
            base.OnOpened(e);
            var opening = new RadRoutedEventArgs(OpeningEvent, this);
            RaiseEvent(opening);
            if (opening.Handled) IsOpen = false;
        }
    }
}
