// Stand-in for Northwoods GoXam's Link: the part for one link data object, with the route it is drawn along.
namespace Northwoods.GoXam
{
    public class Link : Part
    {
        internal Link()
        {
            Route = new Route(this);
        }

        public Route Route { get; }
    }
}
