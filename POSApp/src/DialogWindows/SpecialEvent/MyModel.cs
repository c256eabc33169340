/*
 * Defines GoXam diagram data with string node and port keys. Nodes carry shape, path, colour,
 * size, angle and border settings, and links carry route points. Each node setter raises a change
 * notification with the old and new values only when the value actually differs. Node settings are
 * written to and read from XML attributes. The part manager keeps link routes and link data in
 * step in both directions: stored points are applied to links when they are added, live route
 * changes are written back to the data, and routes are carried over when links are copied.
 */
using Northwoods.GoXam.Model;
using System;
using System.Xml.Linq;
using System.Windows.Media;
using Northwoods.GoXam;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// The type arguments are, in order, the node data type, the node key type (string), the port
    /// key type (string) and the link data type.
    /// </summary>
    public class MyModel : GraphLinksModel<MyData, string, string, MyLinkData>
    {
        #region Constructors

        public MyModel()
            : base()
        {
        }


        #endregion // Constructors
    }

    [Serializable]
    public class MyData : GraphLinksModelNodeData<string>
    {
        public MyData()
        {
        }

        // Type of shape
        private NodeFigure _Figure = NodeFigure.Circle;
        /// <summary>
        /// Passes both the old and the new figure to the model's change notification, and only when
        /// they differ, so setting the same value twice raises nothing.
        /// </summary>
        public NodeFigure Figure
        {
            get { return _Figure; }
            set
            {
                if (_Figure != value)
                {
                    NodeFigure oldvalue = _Figure;
                    _Figure = value;
                    RaisePropertyChanged("Figure", oldvalue, value);
                }
            }
        }

        private string _FigurePath;
        public string FigurePath
        {
            get { return _FigurePath; }
            set
            {
                if (_FigurePath != value)
                {
                    string oldvalue = _FigurePath;
                    _FigurePath = value;
                    RaisePropertyChanged("FigurePath", oldvalue, value);
                }
            }
        }


        // Color of shape
        private string _Color = "White";
        /// <summary>
        /// Held as a string, not a Brush, so it serialises as a plain attribute.
        /// </summary>
        public string Color
        {
            get { return _Color; }
            set
            {
                if (_Color != value)
                {
                    string oldvalue = _Color;
                    _Color = value;
                    RaisePropertyChanged("Color", oldvalue, value);
                }
            }
        }

        // width of shape
        private double _Width = 30.0;
        /// <summary>
        /// The field starts at 30, but the XML default is 50. A node of width 30 therefore writes
        /// Width="30", while a node of width 50 writes no attribute and reads back as 50.
        /// </summary>
        public double Width
        {
            get { return _Width; }
            set
            {
                if (_Width != value)
                {
                    double oldvalue = _Width;
                    _Width = value;
                    RaisePropertyChanged("Width", oldvalue, value);
                }
            }
        }

        // Height of shape
        private double _Height = 30.0;
        public double Height
        {
            get { return _Height; }
            set
            {
                if (_Height != value)
                {
                    double oldvalue = _Height;
                    _Height = value;
                    RaisePropertyChanged("Height", oldvalue, value);
                }
            }
        }

        // Thickness of Line Figure
        private double _Thickness = 5.0; // Default thickness
        public double Thickness
        {
            get { return _Thickness; }
            set
            {
                if (_Thickness != value)
                {
                    double oldvalue = _Thickness;
                    _Thickness = value;
                    RaisePropertyChanged("Thickness", oldvalue, value);
                }
            }
        }

        // Angle of Figure
        private double _Angle = 0.0;
        public double Angle
        {
            get { return _Angle; }
            set
            {
                if (_Angle != value)
                {
                    double oldvalue = _Angle;
                    _Angle = value;
                    RaisePropertyChanged("Angle", oldvalue, value);
                }
            }
        }

        // BorderThickness of Shape
        private string _BorderThickness = "1,1,1,1"; // Default thickness
        public string BorderThickness
        {
            get { return _BorderThickness; }
            set
            {
                if (_BorderThickness != value)
                {
                    string oldvalue = _BorderThickness;
                    _BorderThickness = value;
                    RaisePropertyChanged("BorderThickness", oldvalue, value);
                }
            }
        }

        #region Serialization

        // Override methods used for serialization
        public override XElement MakeXElement(XName n)
        {
            // The base element carries the key and link data. Each attribute below is compared
            // with the given default, and a value equal to its default can be left out of the
            // element.
            XElement e = base.MakeXElement(n);
            e.Add(XHelper.AttributeEnum<NodeFigure>("Figure", Figure, NodeFigure.Circle));
            // A null path gives null, which is treated like the empty default.
            e.Add(XHelper.Attribute("FigurePath", FigurePath?.ToString(), ""));
            e.Add(XHelper.Attribute("Color", Color, "White"));
            e.Add(XHelper.Attribute("Width", Width, 50.0));
            e.Add(XHelper.Attribute("Height", Height, 50.0));
            e.Add(XHelper.Attribute("Angle", Angle, 0.0));
            e.Add(XHelper.Attribute("Thickness", Thickness, 5.0));
            e.Add(XHelper.Attribute("BorderThickness", BorderThickness, "1,1,1,1"));
            return e;
        }

        public override void LoadFromXElement(XElement e)
        {
            Geometry Arm_Chair_Figure = (Geometry)System.Windows.Application.Current.Resources["Arm_Chair"];

            // The base load runs first, then each setting is read. A missing attribute falls back
            // to the default passed to Read, for example 5.0 for Thickness.
            base.LoadFromXElement(e);
            Figure = XHelper.ReadEnum<NodeFigure>("Figure", e, NodeFigure.Circle);
            FigurePath = XHelper.Read("FigurePath", e, "");
            Color = XHelper.Read("Color", e, "White");
            Width = XHelper.Read("Width", e, 50.0);
            Height = XHelper.Read("Height", e, 50.0);
            Angle = XHelper.Read("Angle", e, 0.0);
            Thickness = XHelper.Read("Thickness", e, 5.0);
            BorderThickness = XHelper.Read("BorderThickness", e, "1,1,1,1");
        }
        #endregion // Serialization

    }

    /// <summary>
    /// Adds nothing to the base link data. Its inherited Points property holds the stored route.
    /// </summary>
    [Serializable]
    public class MyLinkData : GraphLinksModelLinkData<string, string>
    {
        public MyLinkData()
        {
        }
    }
        #region CustomPartManager
        // This class updates the LinkData with any changes to the Link Route
        public class CustomPartManager : PartManager
        {
            #region Constructors

            public CustomPartManager()
                : base()
            {
                // With this flag on, the base manager calls UpdateRouteDataPoints whenever a link
                // route changes, so the link data always holds the current points.
                UpdatesRouteDataPoints = true;
            }

            #endregion

            // Copy and paste links
            public override Northwoods.GoXam.Model.ICopyDictionary CopyParts(System.Collections.Generic.IEnumerable<Northwoods.GoXam.Part> coll, Northwoods.GoXam.Model.IDiagramModel destmodel)
            {
                {
                    // This is so that when the links are copied, the route is copied as well
                    Northwoods.GoXam.Model.ICopyDictionary IDic = base.CopyParts(coll, destmodel);
                    // Walks the links that were copied, finds each original's Link part in this
                    // diagram, and copies its route into the copied data.
                    foreach (object link in IDic.SourceCollection.Links)
                    {
                        var MyValue = link as MyLinkData;
                        var myLink = this.FindLinkForData(MyValue, Diagram.Model);
                        // Routes with zero or one point are not copied.
                        if (myLink != null && myLink.Route.PointsCount > 1)
                        {
                            var copyMyValue = IDic.FindCopiedLink(MyValue) as MyLinkData;
                            if (copyMyValue != null)
                            {
                                // A new list ensures the copy and the original do not share one
                                // point list.
                                copyMyValue.Points = new System.Collections.Generic.List<System.Windows.Point>(myLink.Route.Points);
                                // The copy has a part here only when pasting into this same model.
                                // Otherwise only the data carries the points, and OnLinkAdded
                                // applies them once the link appears.
                                var newPointsLink = this.FindLinkForData(copyMyValue, Diagram.Model);
                                if (newPointsLink != null)
                                    newPointsLink.Route.Points = (System.Collections.Generic.IList<System.Windows.Point>)copyMyValue.Points;
                            }
                        }
                    }
                    // The dictionary maps each original to its copy for the caller.
                    return IDic;
                }
            }

            protected override void OnLinkAdded(Northwoods.GoXam.Link link)
            {
                // The base handling runs first, then any stored points replace the route of the
                // new link.
                base.OnLinkAdded(link);
                // If the link data has routing information, update the route
                var MyValue = link.Data as MyLinkData;
                if (MyValue != null && MyValue.Points != null)
                {
                    // The cast works for the List<Point> values that this class stores in Points.
                    link.Route.Points = (System.Collections.Generic.IList<System.Windows.Point>)MyValue.Points;
                }
            }

            protected override void UpdateRouteDataPoints(Northwoods.GoXam.Link link)
            {
                // Lets route syncing be switched off by clearing the flag set in the constructor.
                if (UpdatesRouteDataPoints == false)
                    return;
                var MyValue = link.Data as MyLinkData;
                if (MyValue != null)
                {
                    // Stores a snapshot of the route, so later changes to the route's own list do
                    // not change the data's list.
                    MyValue.Points = new System.Collections.Generic.List<System.Windows.Point>(link.Route.Points);
                }
            }
        }
    #endregion // CustomPartManager
}
