// Stand-in for Northwoods GoXam's Route: the points a link is drawn through.
using System.Collections.Generic;
using System.Windows;

namespace Northwoods.GoXam
{
    /// <summary>
    /// Setting Points redraws the diagram and lets its PartManager copy the new route into the
    /// link data (see PartManager.UpdatesRouteDataPoints).
    /// </summary>
    public class Route
    {
        private readonly Link link;
        private IList<Point> points = new List<Point>();

        internal Route(Link link)
        {
            this.link = link;
        }

        public IList<Point> Points
        {
            get { return points; }
            set
            {
                points = value ?? new List<Point>();
                Diagram diagram = link.Diagram;
                if (diagram != null)
                {
                    diagram.PartManager.UpdateRouteDataPoints(link);
                    diagram.InvalidateVisual();
                }
            }
        }

        /// <summary>Sets the points without telling the PartManager, for a route read from link data.</summary>
        internal void SetPointsQuietly(IList<Point> value)
        {
            points = value ?? new List<Point>();
        }

        public int PointsCount
        {
            get { return points.Count; }
        }
    }
}
