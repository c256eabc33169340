// Stand-in for Northwoods GoXam's copy dictionary: what PartManager.CopyParts returns.
using System.Collections.Generic;

namespace Northwoods.GoXam.Model
{
    /// <summary>
    /// Lists the originals of copied links and maps each one to its copy; SourceCollection returns
    /// this same object.
    /// </summary>
    internal sealed class CopyDictionary : ICopyDictionary, IDataCollection
    {
        private readonly List<object> links = new List<object>();
        private readonly Dictionary<object, object> copies = new Dictionary<object, object>();

        public IDataCollection SourceCollection
        {
            get { return this; }
        }

        public IEnumerable<object> Links
        {
            get { return links; }
        }

        public object FindCopiedLink(object linkData)
        {
            copies.TryGetValue(linkData, out object copy);
            return copy;
        }

        internal void AddLink(object original, object copy)
        {
            links.Add(original);
            copies[original] = copy;
        }
    }
}
