// Stand-in for Northwoods GoXam's Part: what a diagram shows for one data object of its model.
using System.Collections.Generic;
using System.Windows;

namespace Northwoods.GoXam
{
    /// <summary>
    /// The stand-in draws parts itself, so a part has no element of its own: SelectionElement is
    /// null, nothing is selected by the user, and nothing can be rotated. Adornments are only
    /// kept by category.
    /// </summary>
    public class Part
    {
        private readonly Dictionary<string, Adornment> adornments = new Dictionary<string, Adornment>();

        internal Part()
        {
        }

        /// <summary>The model data this part stands for.</summary>
        public object Data { get; internal set; }

        public bool IsSelected { get; internal set; }

        public FrameworkElement SelectionElement
        {
            get { return null; }
        }

        public DataTemplate RotateAdornmentTemplate
        {
            get { return null; }
        }

        internal Diagram Diagram { get; set; }

        public static bool IsVisibleElement(FrameworkElement element)
        {
            return element != null && element.IsVisible;
        }

        public bool CanRotate()
        {
            return false;
        }

        public Adornment GetAdornment(string category)
        {
            adornments.TryGetValue(category ?? string.Empty, out Adornment adornment);
            return adornment;
        }

        /// <summary>Stores the adornment for the category; null removes it.</summary>
        public void SetAdornment(string category, Adornment adornment)
        {
            if (adornment == null)
            {
                adornments.Remove(category ?? string.Empty);
            }
            else
            {
                adornment.Diagram = Diagram;
                adornments[category ?? string.Empty] = adornment;
            }
        }

        public Adornment MakeAdornment(FrameworkElement selectionElement, DataTemplate template)
        {
            return new Adornment { Diagram = Diagram };
        }

        /// <summary>The spot of the element, in diagram coordinates when the element is inside the diagram.</summary>
        public Point GetElementPoint(FrameworkElement element, Spot spot)
        {
            if (element == null)
            {
                return new Point(double.NaN, double.NaN);
            }
            var point = new Point(
                spot.X * element.ActualWidth + spot.OffsetX,
                spot.Y * element.ActualHeight + spot.OffsetY);
            if (Diagram != null && element.IsDescendantOf(Diagram))
            {
                point = element.TranslatePoint(point, Diagram);
            }
            return point;
        }
    }
}
