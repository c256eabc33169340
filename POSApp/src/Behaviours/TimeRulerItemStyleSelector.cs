/*
 * Gives Telerik time ruler lines separate styles for major and minor ticks through the two style
 * properties. Every other ruler item keeps the base selector's choice.
 */
using Telerik.Windows.Controls;

namespace POSApp.Behaviours
{
    public class TimeRulerItemStyleSelector : OrientedTimeRulerItemStyleSelector
    {
        public System.Windows.Style MinorTickLineStyle { get; set; }

        public System.Windows.Style MajorTickLineStyle { get; set; }

        public override System.Windows.Style SelectStyle(object item, System.Windows.DependencyObject container, ViewDefinitionBase activeViewDeifinition)
        {

            if (container is TimeRulerLine)
            {
                var tickItem = item as TickData;
                // Any tick type other than Major falls through to MinorTickLineStyle.
                if (tickItem.Type == TickType.Major)
                    return MajorTickLineStyle;

                return MinorTickLineStyle;
            }

            return base.SelectStyle(item, container, activeViewDeifinition);
        }
    }
}
