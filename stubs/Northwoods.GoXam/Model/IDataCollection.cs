// Stand-in for Northwoods GoXam's IDataCollection: a set of node and link data, here the data a copy started from.
using System.Collections.Generic;

namespace Northwoods.GoXam.Model
{
    public interface IDataCollection
    {
        IEnumerable<object> Links { get; }
    }
}
