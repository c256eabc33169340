// Stand-in for Telerik UI for WPF: the style selector of a schedule's time ruler and its tick data.
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public enum TickType
    {
        Major,
    }

    public class TickData
    {
        public TickType Type { get; set; }
    }

    public class TimeRulerLine : Control { }

    public class OrientedTimeRulerItemStyleSelector
    {
        public virtual Style SelectStyle(object item, DependencyObject container, ViewDefinitionBase activeViewDefinition) => null;
    }
}
