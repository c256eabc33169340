// Stand-in for Northwoods GoXam's Adornment: a handle (such as the rotate handle) that belongs to another part.
using System.Windows;

namespace Northwoods.GoXam
{
    public class Adornment : Part
    {
        internal Adornment()
        {
        }

        public string Category { get; set; }

        /// <summary>Which spot of the adornment sits at Location.</summary>
        public Spot LocationSpot { get; set; }

        public Point Location { get; set; }
    }
}
