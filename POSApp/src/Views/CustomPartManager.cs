/*
 * Extends the diagram's part manager so that each link's route points are kept in its MyLinkData.
 * Route changes are written into the data, and a newly added link takes its route from the data.
 * After a copy, each copied link receives its source link's points.
 */
namespace POSApp.Views
{
    using Northwoods.GoXam;
    using Northwoods.GoXam.Model;
    using Northwoods.GoXam.Tool;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Keeps link route points in sync with the link data
    /// </summary>
    public class CustomPartManager : Northwoods.GoXam.PartManager
    {
        /// <summary>
        /// UpdateRouteDataPoints does nothing while this flag is false, so it is turned on here.
        /// </summary>
        public CustomPartManager()
        {
            UpdatesRouteDataPoints = true;
        }

        /// <summary>
        /// After the base copy, the manager checks each source link whose route has at least two
        /// points. That link's copy gets its own list of those points in its data, and the copy's
        /// link, if one is found, is rerouted to that list.
        /// </summary>
        public override ICopyDictionary CopyParts(IEnumerable<Part> coll, IDiagramModel destmodel)
        {
            ICopyDictionary cd = base.CopyParts(coll, destmodel);
            foreach (object o in cd.SourceCollection.Links)
            {
                MyLinkData ld = o as MyLinkData;
                // The lookup uses this diagram's model, so a source link not found here is
                // skipped.
                var l = FindLinkForData(ld, this.Diagram.Model);
                if (l != null && l.Route.PointsCount > 1)
                {
                    MyLinkData ld2 = cd.FindCopiedLink(ld) as MyLinkData;
                    if (ld2 != null)
                    {
                        // update the points on the copied link and the copied link data
                        ld2.Points = new List<Point>(l.Route.Points);
                        var l2 = FindLinkForData(ld2, this.Diagram.Model);
                        if (l2 != null)
                            l2.Route.Points = ld2.Points as IList<Point>;
                    }
                }
            }
            return cd;
        }

        /// <summary>
        /// Saved points are applied only when the data has them; otherwise the base route stays.
        /// </summary>
        protected override void OnLinkAdded(Link link)
        {
            base.OnLinkAdded(link);
            MyLinkData ld = link.Data as MyLinkData;
            if (ld != null)
            {
                if (ld.Points != null)
                    link.Route.Points = ld.Points as IList<Point>;                
            }
        }

        /// <summary>
        /// A new list is stored so later route edits don't change the data through a shared list.
        /// </summary>
        protected override void UpdateRouteDataPoints(Link link)
        {
            if (!UpdatesRouteDataPoints) return;
            MyLinkData ld = link.Data as MyLinkData;
            if (ld != null)
                ld.Points = new List<Point>(link.Route.Points);
        }
 
    }
}
