// Stand-in for Xceed.Wpf.Toolkit.Primitives' ItemSelectionChangedEventArgs: raised by CheckComboBox when the user checks or unchecks an item.
using System.Windows;

namespace Xceed.Wpf.Toolkit.Primitives
{
    public class ItemSelectionChangedEventArgs : RoutedEventArgs
    {
        public ItemSelectionChangedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }
}
