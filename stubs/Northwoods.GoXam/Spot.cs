// Stand-in for Northwoods GoXam's Spot: a point relative to an element's bounds (fractions of its size plus an offset).
namespace Northwoods.GoXam
{
    public struct Spot
    {
        public Spot(double x, double y, double offsetX, double offsetY)
        {
            X = x;
            Y = y;
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        /// <summary>The middle of the element.</summary>
        public static Spot Center
        {
            get { return new Spot(0.5, 0.5, 0, 0); }
        }

        internal double X { get; }

        internal double Y { get; }

        internal double OffsetX { get; }

        internal double OffsetY { get; }
    }
}
