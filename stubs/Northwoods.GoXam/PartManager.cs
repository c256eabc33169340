// Stand-in for Northwoods GoXam's PartManager: keeps a diagram's parts in step with its model's data.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Northwoods.GoXam.Model;

namespace Northwoods.GoXam
{
    /// <summary>
    /// Each diagram has one. It is told of every Link made for link data (OnLinkAdded) and of
    /// every route change (UpdateRouteDataPoints, which copies the route into the link data's
    /// Points while UpdatesRouteDataPoints is true).
    /// </summary>
    public class PartManager
    {
        public bool UpdatesRouteDataPoints { get; set; }

        /// <summary>The diagram whose parts this manager keeps.</summary>
        public Diagram Diagram { get; internal set; }

        /// <summary>
        /// Copies the data of the given parts into the destination model's collections (when they
        /// are lists) and returns which copy was made of which original.
        /// </summary>
        public virtual ICopyDictionary CopyParts(IEnumerable<Part> coll, IDiagramModel destmodel)
        {
            var copies = new CopyDictionary();
            foreach (Part part in coll ?? Enumerable.Empty<Part>())
            {
                if (!(part?.Data is IModelData data))
                {
                    continue;
                }
                object copy = data.CopyData();
                IEnumerable target = part is Link ? (destmodel as IModelSource)?.LinksSource : (destmodel as IModelSource)?.NodesSource;
                if (target is IList list && !list.IsReadOnly && !list.IsFixedSize)
                {
                    list.Add(copy);
                }
                if (part is Link)
                {
                    copies.AddLink(part.Data, copy);
                }
            }
            return copies;
        }

        /// <summary>The diagram's Link for the link data, when the model is the diagram's; otherwise null.</summary>
        public Link FindLinkForData(object linkdata, IDiagramModel model)
        {
            if (Diagram == null || linkdata == null || model != Diagram.Model)
            {
                return null;
            }
            return Diagram.Links.FirstOrDefault(l => l.Data == linkdata);
        }

        /// <summary>Called after the diagram has made a Link for a link data object.</summary>
        protected internal virtual void OnLinkAdded(Link link)
        {
        }

        /// <summary>Called when a link's route changes.</summary>
        protected internal virtual void UpdateRouteDataPoints(Link link)
        {
            if (UpdatesRouteDataPoints && link?.Data is ILinkModelData data)
            {
                data.Points = new List<Point>(link.Route.Points);
            }
        }
    }
}
