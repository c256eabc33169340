// Stand-in for Northwoods GoXam's GraphLinksModelNodeData: the base of the application's node data, with change notification and XML saving.
using System;
using System.ComponentModel;
using System.Windows;
using System.Xml.Linq;

namespace Northwoods.GoXam.Model
{
    /// <summary>
    /// Besides Text, a node keeps the Key and Location read from a saved diagram and writes them
    /// back, so saved floor plans keep their node positions and link ends.
    /// </summary>
    [Serializable]
    public class GraphLinksModelNodeData<NodeKey> : INotifyPropertyChanged, INodeModelData
    {
        private string text;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public string Text
        {
            get { return text; }
            set
            {
                if (text != value)
                {
                    string old = text;
                    text = value;
                    RaisePropertyChanged(nameof(Text), old, value);
                }
            }
        }

        internal NodeKey Key { get; set; }

        internal Point Location { get; set; } = new Point(double.NaN, double.NaN);

        Point INodeModelData.Location
        {
            get { return Location; }
        }

        /// <summary>Writes Key, Location and Text as attributes of a new element with the given name.</summary>
        public virtual XElement MakeXElement(XName n)
        {
            var element = new XElement(n);
            element.Add(XHelper.AttributeKey("Key", Key));
            element.Add(XHelper.AttributePoint("Location", Location));
            element.Add(XHelper.Attribute("Text", Text, null));
            return element;
        }

        /// <summary>Reads Key, Location and Text back from an element written by MakeXElement.</summary>
        public virtual void LoadFromXElement(XElement e)
        {
            Key = XHelper.ReadKey<NodeKey>("Key", e);
            Location = XHelper.ReadPoint("Location", e);
            Text = XHelper.Read("Text", e, (string)null);
        }

        /// <summary>Raises PropertyChanged for a property whose value went from oldval to newval.</summary>
        protected void RaisePropertyChanged(string pname, object oldval, object newval)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pname));
        }

        object IModelData.CopyData()
        {
            var copy = (GraphLinksModelNodeData<NodeKey>)MemberwiseClone();
            copy.PropertyChanged = null;
            copy.Key = default(NodeKey);
            return copy;
        }
    }
}
