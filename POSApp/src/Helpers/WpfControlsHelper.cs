using System.Windows;
using System.Windows.Media;

namespace POSApp.Helpers
{
    public static class WpfControlsHelper
    {
        /// <summary>
        /// Walks up the visual tree from element and returns the first parent of type T, or null
        /// when there is none.
        /// </summary>
        public static T FindAncestor<T>(DependencyObject element) where T : DependencyObject
        {
            var current = element == null ? null : VisualTreeHelper.GetParent(element);
            while (current != null)
            {
                if (current is T found)
                    return found;
                current = VisualTreeHelper.GetParent(current);
            }
            return null;
        }
    }
}
