// Stand-in for Northwoods GoXam's GraphLinksModelLinkData: the base of the application's link data, holding the route points and saving them as XML.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Xml.Linq;

namespace Northwoods.GoXam.Model
{
    /// <summary>
    /// Besides Points, a link keeps the From and To node keys and ports read from a saved diagram
    /// and writes them back.
    /// </summary>
    [Serializable]
    public class GraphLinksModelLinkData<NodeKey, PortKey> : INotifyPropertyChanged, ILinkModelData
    {
        private IEnumerable<Point> points;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The route the link is drawn through; null until set or loaded.</summary>
        public IEnumerable<Point> Points
        {
            get { return points; }
            set
            {
                if (!Equals(points, value))
                {
                    points = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Points)));
                }
            }
        }

        internal NodeKey From { get; set; }

        internal NodeKey To { get; set; }

        internal PortKey FromPort { get; set; }

        internal PortKey ToPort { get; set; }

        /// <summary>Writes From, To, FromPort, ToPort and Points as attributes of a new element with the given name.</summary>
        internal XElement MakeXElement(XName n)
        {
            var element = new XElement(n);
            element.Add(XHelper.AttributeKey("From", From));
            element.Add(XHelper.AttributeKey("To", To));
            element.Add(XHelper.AttributeKey("FromPort", FromPort));
            element.Add(XHelper.AttributeKey("ToPort", ToPort));
            element.Add(XHelper.AttributePoints("Points", Points));
            return element;
        }

        /// <summary>Reads the link back from an element written by MakeXElement.</summary>
        internal void LoadFromXElement(XElement e)
        {
            From = XHelper.ReadKey<NodeKey>("From", e);
            To = XHelper.ReadKey<NodeKey>("To", e);
            FromPort = XHelper.ReadKey<PortKey>("FromPort", e);
            ToPort = XHelper.ReadKey<PortKey>("ToPort", e);
            Points = XHelper.ReadPoints("Points", e);
        }

        object IModelData.CopyData()
        {
            var copy = (GraphLinksModelLinkData<NodeKey, PortKey>)MemberwiseClone();
            copy.PropertyChanged = null;
            copy.points = points == null ? null : new List<Point>(points);
            return copy;
        }
    }
}
