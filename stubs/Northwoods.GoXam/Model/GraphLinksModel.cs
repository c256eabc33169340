// Stand-in for Northwoods GoXam's GraphLinksModel: node and link data collections for a Diagram, saved to and loaded from XML.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;

namespace Northwoods.GoXam.Model
{
    /// <summary>
    /// NodesSource and LinksSource hold the data; a change to either collection marks the model
    /// modified and tells the diagram to redraw. Load replaces both with new ObservableCollections
    /// of the elements read; Save writes every node and link element under one root element.
    /// Modifiable and HasUndoManager are kept as settings only: the stand-in has no editing tools
    /// and no undo.
    /// </summary>
    public class GraphLinksModel<NodeType, NodeKey, PortKey, LinkType> : IDiagramModel, IModelSource
        where NodeType : GraphLinksModelNodeData<NodeKey>
        where LinkType : GraphLinksModelLinkData<NodeKey, PortKey>
    {
        private IEnumerable nodesSource = new ObservableCollection<NodeType>();
        private IEnumerable linksSource = new ObservableCollection<LinkType>();

        public GraphLinksModel()
        {
            Watch(nodesSource);
            Watch(linksSource);
        }

        private EventHandler changed;

        event EventHandler IModelSource.Changed
        {
            add { changed += value; }
            remove { changed -= value; }
        }

        public IEnumerable NodesSource
        {
            get { return nodesSource; }
            set
            {
                Unwatch(nodesSource);
                nodesSource = value ?? new ObservableCollection<NodeType>();
                Watch(nodesSource);
                changed?.Invoke(this, EventArgs.Empty);
            }
        }

        public IEnumerable LinksSource
        {
            get { return linksSource; }
            set
            {
                Unwatch(linksSource);
                linksSource = value ?? new ObservableCollection<LinkType>();
                Watch(linksSource);
                changed?.Invoke(this, EventArgs.Empty);
            }
        }

        public ValidUnconnectedLinks ValidUnconnectedLinks { get; set; }

        public bool Modifiable { get; set; }

        public bool HasUndoManager { get; set; }

        /// <summary>Set when node or link data are added or removed; callers clear it after saving or loading.</summary>
        public bool IsModified { get; set; }

        public void Load<NodeDataType, LinkDataType>(XElement root, XName nodename, XName linkname)
            where NodeDataType : NodeType, new()
            where LinkDataType : LinkType, new()
        {
            LoadCore(root, nodename, linkname, () => new NodeDataType(), () => new LinkDataType());
        }

        /// <summary>Loads with the model's own node and link types.</summary>
        public void Load(XElement root, XName nodename, XName linkname)
        {
            LoadCore(root, nodename, linkname, Activator.CreateInstance<NodeType>, Activator.CreateInstance<LinkType>);
        }

        public XElement Save<NodeDataType, LinkDataType>(XName rootname, XName nodename, XName linkname)
            where NodeDataType : NodeType
            where LinkDataType : LinkType
        {
            return new XElement(rootname,
                nodesSource.OfType<NodeDataType>().Select(n => n.MakeXElement(nodename)),
                linksSource.OfType<LinkDataType>().Select(l => l.MakeXElement(linkname)));
        }

        /// <summary>Saves with the model's own node and link types.</summary>
        public XElement Save(XName rootname, XName nodename, XName linkname)
        {
            return Save<NodeType, LinkType>(rootname, nodename, linkname);
        }

        private void LoadCore(XElement root, XName nodename, XName linkname, Func<NodeType> newNode, Func<LinkType> newLink)
        {
            if (root == null)
            {
                throw new ArgumentNullException(nameof(root));
            }
            var nodes = new ObservableCollection<NodeType>();
            foreach (XElement element in root.Elements(nodename))
            {
                NodeType node = newNode();
                node.LoadFromXElement(element);
                nodes.Add(node);
            }
            var links = new ObservableCollection<LinkType>();
            foreach (XElement element in root.Elements(linkname))
            {
                LinkType link = newLink();
                link.LoadFromXElement(element);
                links.Add(link);
            }
            Unwatch(nodesSource);
            nodesSource = nodes;
            Watch(nodesSource);
            LinksSource = links;
        }

        private void Watch(IEnumerable source)
        {
            if (source is INotifyCollectionChanged observable)
            {
                observable.CollectionChanged += OnSourceCollectionChanged;
            }
        }

        private void Unwatch(IEnumerable source)
        {
            if (source is INotifyCollectionChanged observable)
            {
                observable.CollectionChanged -= OnSourceCollectionChanged;
            }
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsModified = true;
            changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
