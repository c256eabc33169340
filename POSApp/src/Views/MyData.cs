/*
 * Node data for a floor-plan diagram, holding a figure, an optional figure path, a color, a size,
 * an angle, a thickness and a border thickness. Each property raises a change notification with
 * its old and new values. MakeXElement and LoadFromXElement save and restore these values as XML
 * attributes. During loading, a node whose Text matches a pending order's table number at the
 * current terminal location defaults to yellow instead of white. The node remembers that default
 * so that saving writes the color back the same way.
 */
namespace POSApp.Views
{
    using Northwoods.GoXam;
    using Northwoods.GoXam.Model;
    using Northwoods.GoXam.Tool;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Xml.Linq;

    [Serializable]
    public class MyData : GraphLinksModelNodeData<string>
    {
        /// <summary>
        /// This is the figure a new node starts with, and the default that the Figure attribute is
        /// saved and read against.
        /// </summary>
        private const NodeFigure DefaultFigure = (NodeFigure)47;

        private NodeFigure _Figure = DefaultFigure; //default figure
        public NodeFigure Figure
        {
            get
            {
                return _Figure;
            }

            set
            {
                if (_Figure != value)
                {
                    NodeFigure oldval = _Figure;
                    _Figure = value;
                    // Notifies only on a real change, passing the old and new values to the model.
                    RaisePropertyChanged("Figure", oldval, value);
                }
            }
        }
        private string _FigurePath;
        public string FigurePath
        {
            get
            {
            
                return _FigurePath;  
            }
            set
            {
                if (_FigurePath != value)
                {
                    string oldval = _FigurePath;
                    _FigurePath = value;
                    RaisePropertyChanged("FigurePath", oldval, value);
                }
            }
        }
        private string _Color = "White";
        /// <summary>
        /// This is the default that the Color attribute is saved against. LoadFromXElement switches
        /// it to "Yellow" for a pending-order node loaded without a Color attribute, so that color
        /// is saved back the way it was loaded.
        /// </summary>
        private string _SavedColorDefault = "White";
        public string Color
        {
            get
            {
                return _Color;
            }

            set
            {
                if (_Color != value)
                {
                    string oldval = _Color;
                    _Color = value;
                    RaisePropertyChanged("Color", oldval, value);
                }
            }
        }

        /// <summary>
        /// A new node starts at 30, but the XML default is 50, so a node loaded without a Width
        /// attribute gets 50, not 30.
        /// </summary>
        private double _Width = 30;
        public double Width
        {
            get
            {
                return _Width;
            }

            set
            {
                if (_Width != value)
                {
                    double oldval = _Width;
                    _Width = value;
                    RaisePropertyChanged("Width", oldval, value);
                }
            }
        }
         
        private double _Height = 30;
        public double Height
        {
            get
            {
                return _Height;
            }

            set
            {
                if (_Height != value)
                {
                    double oldval = _Height;
                    _Height = value;
                    RaisePropertyChanged("Height", oldval, value);
                }
            }
        }

        private double _Thickness = 5;
        public double Thickness
        {
            get
            {
                return _Thickness;
            }

            set
            {
                if (_Thickness != value)
                {
                    double oldval = _Thickness;
                    _Thickness = value;
                    RaisePropertyChanged("Thickness", oldval, value);
                }
            }
        }

        private double _Angle;
        public double Angle
        {
            get
            {
                return _Angle;
            }

            set
            {
                if (_Angle != value)
                {
                    double oldval = _Angle;
                    _Angle = value;
                    RaisePropertyChanged("Angle", oldval, value);
                }
            }
        }

        /// <summary>
        /// Held as a comma-separated string, not a number, and saved and read back as text.
        /// </summary>
        private string _BorderThickness = "1,1,1,1";
        public string BorderThickness
        {
            get
            {
                return _BorderThickness;
            }

            set
            {
                if (_BorderThickness != value)
                {
                    string oldval = _BorderThickness;
                    _BorderThickness = value;
                    RaisePropertyChanged("BorderThickness", oldval, value);
                }
            }
        }

        /// <summary>
        /// Each attribute is paired with the same default that LoadFromXElement reads when the
        /// attribute is missing, so values survive a save and reload. Color uses the per-node
        /// default that is set during loading.
        /// </summary>
        public override XElement MakeXElement(XName n)
        {
            XElement e = base.MakeXElement(n);
            e.Add(XHelper.AttributeEnum("Figure", this.Figure, DefaultFigure));
            // The null-conditional keeps a null FigurePath from throwing here.
            e.Add(XHelper.Attribute("FigurePath", this.FigurePath?.ToString(), ""));
            e.Add(XHelper.Attribute("Color", this.Color, _SavedColorDefault));
            e.Add(XHelper.Attribute("Width", this.Width, 50.0));
            e.Add(XHelper.Attribute("Height", this.Height, 50.0));
            e.Add(XHelper.Attribute("Angle", this.Angle, 0.0));
            e.Add(XHelper.Attribute("Thickness", this.Thickness, 5.0));
            e.Add(XHelper.Attribute("BorderThickness", this.BorderThickness, "1,1,1,1"));
            return e;
        }
         
        public override void LoadFromXElement(XElement e)
        {
            var geometry = (System.Windows.Media.Geometry)System.Windows.Application.Current.Resources["Arm_Chair"];
            // The base values load first so that Text is set before the pending-order lookup below
            // uses it.
            base.LoadFromXElement(e);
            this.Figure = XHelper.ReadEnum("Figure", e, DefaultFigure);
            this.FigurePath = XHelper.Read("FigurePath", e, "");
            // A pending order matches when its table number equals this node's Text and its
            // terminal location equals the current view's. Only the first match is used, and no
            // match means the default stays white.
            var terminalLocationId = ApplicationData.Instance.RegisterFloorPlanView.TerminalLocationId;
                var data = ApplicationData.Instance.RegisterFloorPlanView.FloorPlansPendingOrders.Where(x => x.TableNumber == this.Text && x.TerminalLocationId == terminalLocationId).FirstOrDefault();

                if (data != null)
                {
                    // For example, a pending order with no Color attribute gives Color "Yellow"
                    // and a saved default of "Yellow". A pending order with Color="Blue" gives
                    // Color "Blue" and a saved default of "White".
                    _SavedColorDefault = e.Attribute("Color") == null ? "Yellow" : "White";
                    this.Color = XHelper.Read("Color", e, "Yellow");
                }
                else
                {
                    // This branch leaves _SavedColorDefault at its current value, which starts as
                    // "White".
                    this.Color = XHelper.Read("Color", e, "White");
                }
 
       
            this.Width = XHelper.Read("Width", e, 50.0);
            this.Height = XHelper.Read("Height", e, 50.0);
            this.Angle = XHelper.Read("Angle", e, 0.0);
            this.Thickness = XHelper.Read("Thickness", e, 5.0);
            this.BorderThickness = XHelper.Read("BorderThickness", e, "1,1,1,1");
        }





    }
}
