/*
 * A WPF user control for editing a floor plan with a GoXam palette and diagram, where the plan is
 * stored on a server for each terminal location. Load fills the palette with stock shapes and
 * links, gives the diagram an empty editable model, and asks the server for the saved plan. The
 * plan travels as XML built by MyData.MakeXElement and read back by MyData.LoadFromXElement. Link
 * route points are written into MyLinkData before each save. After each load, LoadLinkRoutes
 * copies them back onto the routes once layout completes, while PartManager.UpdatesRouteDataPoints
 * is off. CustomPartManager keeps link data points and drawn routes in step on copy, add and
 * reroute.
 */
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.Xml.Linq;
using System.ComponentModel.Composition;
using System.ComponentModel;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using RestSharp;
using Newtonsoft.Json.Linq;
using Northwoods.GoXam;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Northwoods.GoXam.Tool;
using Northwoods.GoXam.Model;
using System.Windows.Threading;
using System.Printing;
using System.Windows.Documents;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class FloorPlanView : UserControl
    {
        /// <summary>
        /// Last plan XML either produced by a save or received from the server; Load_Click rebuilds
        /// the diagram from it.
        /// </summary>
        private string savedXML;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached, so setting a property with no
        /// listeners does nothing beyond storing the value.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The setter raises a change notification even when the new text equals the old one.
        /// </summary>
        public string SavedXML
        {
            get { return savedXML; }
            set
            {
                savedXML = value;
                RaisePropertyChanged("SavedXML");
            }
        }

        /// <summary>
        /// Server-side ID of the loaded plan, sent back as FloorPlanObjectId on every save; it
        /// stays null until a load returns a plan.
        /// </summary>
        private long? floorPlanId;
        public long? FloorPlanId
        {
            get { return floorPlanId; }
            set
            {
                floorPlanId = value;
                RaisePropertyChanged("FloorPlanId");
            }
        }

        /// <summary>
        /// Location whose plan is fetched and saved; it is part of both server requests.
        /// </summary>
        private long? terminalLocationId;
        public long? TerminalLocationId
        {
            get { return terminalLocationId; }
            set
            {
                terminalLocationId = value;
                RaisePropertyChanged("TerminalLocationId");
            }
        }
        /// <summary>
        /// The location is stored before Load runs because LoadFloorPlan sends it to the server.
        /// InitializeComponent must come first so that myPalette, myDiagram and LoadButton exist.
        /// </summary>
        public FloorPlanView(long? terminalLocationId)
        {
            TerminalLocationId = terminalLocationId;
            InitializeComponent();
            Load();
        }

        /// <summary>
        /// The palette and diagram get separate model instances. Only the diagram model is
        /// modifiable and has an undo manager, so palette items are templates that get dragged into
        /// the diagram.
        /// </summary>
        private void Load()
        {
            var model = new MyModel();
            model.ValidUnconnectedLinks = ValidUnconnectedLinks.Allowed;

            // Six palette nodes: three labelled shapes, a thick black right triangle, and two
            // nodes drawn from the geometry resources Arm_Chair and Door. ClearFloorPlan matches
            // the last three by these exact property values.
            model.NodesSource = new ObservableCollection<MyData>(){
                new MyData { Text = "T1", Color = "White", Thickness = 1 },
                new MyData { Text = "D1", Color = "White", Figure = NodeFigure.Rectangle, Thickness = 1 },
                new MyData { Text = "C1", Color = "White", Figure = NodeFigure.Circle, Thickness = 1 },
                new MyData { Text = "", Color = "Black", Figure = NodeFigure.TriangleRight, Thickness = 5 },
                new MyData { Text = "", Color = "White", FigurePath =System.Convert.ToString( Application.Current.Resources["Arm_Chair"]) },
                new MyData { Text = "", Color = "White", FigurePath =System.Convert.ToString( Application.Current.Resources["Door"]) },
            };
            // Each link carries fixed route points. The first goes right from (0,0) to (25,0),
            // down to (25,25) and right to (50,25), giving a step. The third is a straight 50-unit
            // segment from (50,50) to (0,50).
            model.LinksSource = new ObservableCollection<MyLinkData>(){
                new MyLinkData { Points = new List<Point>() { new Point(0, 0), new Point(25, 0), new Point(25, 25), new Point(50, 25) } },
                new MyLinkData { Points = new List<Point>() { new Point(50, 50), new Point(25, 50), new Point(25, 75), new Point(0, 75) } },
                new MyLinkData { Points = new List<Point>() { new Point(50, 50), new Point(0, 50) } },
            };
            myPalette.Model = model;
            var dmodel = new MyModel();
            dmodel.Modifiable = true;
            dmodel.ValidUnconnectedLinks = ValidUnconnectedLinks.Allowed;
            // LoadLinkRoutes unhooks itself after running once, so each load that wants saved
            // routes restored hooks it again.
            myDiagram.LayoutCompleted += LoadLinkRoutes;
            myDiagram.Model = dmodel;
            dmodel.HasUndoManager = true;
            LoadFloorPlan();
        }

        #region Load & Save

        /// <summary>
        /// Sends the request and returns at once. The diagram is filled later in the callback, on
        /// the dispatcher, and only when the HTTP status is OK and the response Status is 1; any
        /// other reply leaves the diagram empty without a message.
        /// </summary>
        private void LoadFloorPlan()
        {
            var model = myDiagram.Model as MyModel;
            if (model == null) return;
            myDiagram.LayoutCompleted += LoadLinkRoutes;
            // Turning off route-to-data updates stops the layout pass from overwriting the stored
            // link points before LoadLinkRoutes copies them onto the routes.
            myDiagram.PartManager.UpdatesRouteDataPoints = false;

            POSDataAccess.GetFloorPlan(DataAccess.GetClub().ClubId, TerminalLocationId, async xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<FloorPlanResponse>(xx.Content);

                    // Status 1 is the only value treated as success here; other values are
                    // ignored.
                    if (response.Status == 1)
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                // A location with no saved plan leaves FloorPlanId null, so the
                                // next save sends no object ID.
                                if (response.Record.FloorPlans != null)
                                {
                                    FloorPlanId = response.Record.FloorPlans?.ID;
                                    SavedXML = response.Record.FloorPlans?.FloorPlan;
                                    // XElement.Parse throws on malformed or null XML; the catch
                                    // shows the full exception text in a message box.
                                    var x = XElement.Parse(SavedXML);
                                    myDiagram.LayoutCompleted += LoadLinkRoutes;
                                    myDiagram.PartManager.UpdatesRouteDataPoints = false;
                                    model.Load<MyData, MyLinkData>(x, "Node", "Link");
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.ToString());
                            }
                            // Runs even when parsing or loading failed, so the model is marked
                            // unmodified in both cases.
                            model.IsModified = false;
                        }));
                    }
                }
            });
        }

        /// <summary>
        /// Reads the current drawn routes into the link data, serializes the model to XML, and
        /// posts it with the club, location and plan ID.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            var model = myDiagram.Model as MyModel;
            if (model == null) return;
            // Routes can differ from the data after edits, so the points are copied here before
            // Save reads MyLinkData.
            foreach (var link in myDiagram.Links)
            {
                var data = link.Data as MyLinkData;
                if (data != null) data.Points = link.Route.Points;
            }
            // Root element Diagram, with one Node element per MyData and one Link element per
            // MyLinkData; loading expects the same Node and Link names.
            var x = model.Save<MyData, MyLinkData>("Diagram", "Node", "Link");
            SavedXML = x.ToString();
            LoadButton.IsEnabled = true;
            long clubId = DataAccess.GetClub().ClubId;
            // The local SavedXML is set before the request, so Load_Click can restore this version
            // even if the server rejects it.
            POSDataAccess.SaveFloorPlan(new { FloorPlanObjectId = FloorPlanId, ClubId = clubId, FloorPlan = SavedXML, TerminalLocationId = TerminalLocationId }, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<FloorPlanResponse>(xx.Content);

                    // On success SavedXML is replaced by the plan text the server returns. On
                    // failure the server message is still shown, while the local XML stays as
                    // saved above.
                    if (response.Status == 1)
                    {
                        SavedXML = response.Record.FloorPlans.FloorPlan;
                        // Clearing the modified flag is posted through the application dispatcher
                        // instead of being set directly in the callback.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => model.IsModified = false));
                        AlertManager.ShowAlert(response.Message);
                    }
                    else
                    {
                        AlertManager.ShowAlert(response.Message);                        
                    }
                }
            });
        }

        /// <summary>
        /// Restores the diagram from SavedXML, which holds the last loaded or saved plan;
        /// LoadButton is enabled only after a save.
        /// </summary>
        private void Load_Click(object sender, RoutedEventArgs e)
        {
            var model = myDiagram.Model as MyModel;
            if (model == null) return;
            try
            {
                // Same sequence as the load callback: parse, hook LoadLinkRoutes, suspend
                // route-to-data updates, then load the Node and Link elements.
                var x = XElement.Parse(SavedXML);
                myDiagram.LayoutCompleted += LoadLinkRoutes;
                myDiagram.PartManager.UpdatesRouteDataPoints = false;
                model.Load<MyData, MyLinkData>(x, "Node", "Link");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            // Also runs after a failed parse, so the model is marked unmodified even when nothing
            // was loaded.
            model.IsModified = false;
        }

        /// <summary>
        /// Runs after the layout that follows a load. It puts each link's stored points back onto
        /// its route and then switches route-to-data updates back on.
        /// </summary>
        void LoadLinkRoutes(object s, EventArgs e)
        {
            // Unhooking first means later layouts, caused for example by moving nodes, keep their
            // own routing and do not snap back to the saved points.
            myDiagram.LayoutCompleted -= LoadLinkRoutes;
            foreach (var link in myDiagram.Links)
            {
                var data = link.Data as MyLinkData;
                if (data != null && data.Points != null)
                {
                    // Links whose data has no points keep the route the diagram computed.
                    link.Route.Points = (IList<Point>)data.Points;
                }
            }
            // From here on, rerouting a link writes its points back into the link data, which the
            // next save reads.
            myDiagram.PartManager.UpdatesRouteDataPoints = true;
        }
        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {

            ClearFloorPlan();
        }

        /// <summary>
        /// Rebuilds the model from the current nodes and then saves it to the server right away
        /// without asking for confirmation.
        /// </summary>
        private void ClearFloorPlan()
        {
            var model = myDiagram.Model as MyModel;
            if (model == null) return;


            // Selects nodes matching the thick right triangle (Thickness 5), or an unlabelled
            // white node whose FigurePath equals the Arm_Chair or Door resource string.
            var elementsToRemove = model.NodesSource.Cast<MyData>()
            .Where(node =>
                            (node.Figure == NodeFigure.TriangleRight && node.Thickness == 5) ||
                            (node.Text == "" && node.Color == "White" && node.FigurePath == Convert.ToString(Application.Current.Resources["Arm_Chair"])) ||
                            (node.Text == "" && node.Color == "White" && node.FigurePath == Convert.ToString(Application.Current.Resources["Door"])))
            .ToList();
            // Every current link is captured, so the Except below leaves the new link collection
            // empty.
            var list2Remove = model.LinksSource.Cast<MyLinkData>().ToList();

            // NodesSource becomes exactly the nodes selected above; all other nodes are dropped
            // from the model.
            model.NodesSource = new ObservableCollection<MyData>(elementsToRemove);
            model.LinksSource = new ObservableCollection<MyLinkData>(model.LinksSource.Cast<MyLinkData>().Except(list2Remove));

            myDiagram.UpdateLayout();
            // Marked modified because the model's contents were replaced.
            model.IsModified = true;

            // SaveFloorPlan reads link routes from myDiagram.Links, which at this point reflects
            // the new link collection.
            SaveFloorPlan();
        }

        /// <summary>
        /// Same steps as Save_Click, except that the modified flag is not reset after a successful
        /// reply.
        /// </summary>
        private void SaveFloorPlan()
        {
            var model = myDiagram.Model as MyModel;
            if (model == null) return;

            // Route points are copied into the data before serializing, for the same reason as in
            // Save_Click.
            foreach (var link in myDiagram.Links)
            {
                var data = link.Data as MyLinkData;
                if (data != null) data.Points = link.Route.Points;
            }
            var x = model.Save<MyData, MyLinkData>("Diagram", "Node", "Link");
            SavedXML = x.ToString();
            LoadButton.IsEnabled = true;

            long clubId = DataAccess.GetClub().ClubId;
            POSDataAccess.SaveFloorPlan(new { FloorPlanObjectId = FloorPlanId, ClubId = clubId, FloorPlan = SavedXML, TerminalLocationId = TerminalLocationId }, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<FloorPlanResponse>(xx.Content);

                    if (response.Status == 1)
                    {
                        SavedXML = response.Record.FloorPlans.FloorPlan;
                        AlertManager.ShowAlert(response.Message);
                    }
                    else
                    {
                        AlertManager.ShowAlert(response.Message);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Graph model with string node keys and string port parameters, holding MyData nodes and
    /// MyLinkData links.
    /// </summary>
    public class MyModel : GraphLinksModel<MyData, string, string, MyLinkData> { }

    /// <summary>
    /// Node data for the floor plan. Each property raises a change event with old and new values,
    /// and the same set of properties is written to and read from XML.
    /// </summary>
    [Serializable]
    public class MyData : GraphLinksModelNodeData<string>
    {
        /// <summary>
        /// None means no built-in figure is chosen; the XML writer uses None as its default for
        /// Figure.
        /// </summary>
        private NodeFigure _Figure = NodeFigure.None;
        private string _FigurePath;

        private string _Color = "White";
        private double _Width = 30;
        private double _Height = 30;
        private double _Thickness = 5;
        private double _Angle = 0;
        /// <summary>
        /// Border thickness is kept as text in the four-value form "1,1,1,1".
        /// </summary>
        private string _BorderThickness = "1,1,1,1";

        /// <summary>
        /// <value>Gets or sets the NodeFigure used to specify the node shape.</value>
        /// </summary>
        public NodeFigure Figure
        {
            get { return _Figure; }
            set
            {
                // Equal values are ignored, so no change event and no undo record are produced
                // when nothing changes.
                if (_Figure != value)
                {
                    NodeFigure old = _Figure;
                    _Figure = value;
                    this.RaisePropertyChanged("Figure", old, value);
                }
            }
        }
        /// <summary>
        /// Holds geometry text taken from a resource; ClearFloorPlan compares it with the Arm_Chair
        /// and Door resources to recognise furniture and doors.
        /// </summary>
        public string FigurePath
        {
            get { return _FigurePath; }
            set
            {
                if (_FigurePath != value)
                {
                    string old = _FigurePath;
                    _FigurePath = value;
                    this.RaisePropertyChanged("FigurePath", old, value);
                }
            }
        }

        public string Color
        {
            get { return _Color; }
            set
            {
                if (_Color != value)
                {
                    string old = _Color;
                    _Color = value;
                    this.RaisePropertyChanged("Color", old, value);
                }
            }
        }
        public double Width
        {
            get { return _Width; }
            set
            {
                if (_Width != value)
                {
                    double old = _Width;
                    _Width = value;
                    this.RaisePropertyChanged("Width", old, value);
                }
            }
        }
        public double Height
        {
            get { return _Height; }
            set
            {
                if (_Height != value)
                {
                    double old = _Height;
                    _Height = value;
                    this.RaisePropertyChanged("Height", old, value);
                }
            }
        }
        public double Thickness
        {
            get { return _Thickness; }
            set
            {
                if (_Thickness != value)
                {
                    double old = _Thickness;
                    _Thickness = value;
                    this.RaisePropertyChanged("Thickness", old, value);
                }
            }
        }
        public double Angle
        {
            get { return _Angle; }
            set
            {
                if (_Angle != value)
                {
                    double old = _Angle;
                    _Angle = value;
                    this.RaisePropertyChanged("Angle", old, value);
                }
            }
        }

        public string BorderThickness
        {
            get { return _BorderThickness; }
            set
            {
                if (_BorderThickness != value)
                {
                    string old = _BorderThickness;
                    _BorderThickness = value;
                    this.RaisePropertyChanged("BorderThickness", old, value);
                }
            }
        }

        /// <summary>
        /// Adds the shape and size properties to the base node element. Each default passed here
        /// matches the fallback that LoadFromXElement uses for the same attribute.
        /// </summary>
        public override XElement MakeXElement(XName n)
        {
            var x = base.MakeXElement(n);
            // The enum is written by name, and ReadEnum parses it back with None as the fallback.
            x.Add(XHelper.AttributeEnum<NodeFigure>("Figure", Figure, NodeFigure.None));
            x.Add(XHelper.Attribute("FigurePath", FigurePath?.ToString(), ""));
            x.Add(XHelper.Attribute("Color", Color, "White"));
            x.Add(XHelper.Attribute("Width", Width, 50.0));
            x.Add(XHelper.Attribute("Height", Height, 50.0));
            x.Add(XHelper.Attribute("Angle", Angle, 0.0));
            x.Add(XHelper.Attribute("Thickness", Thickness, 5.0));
            x.Add(XHelper.Attribute("BorderThickness", BorderThickness, "1,1,1,1"));
            return x;
        }

        public override void LoadFromXElement(XElement e)
        {
            var geo = (Geometry)Application.Current.Resources["Arm_Chair"];
            // The base call reads the key and other base node fields before the custom attributes
            // below.
            base.LoadFromXElement(e);
            Figure = XHelper.ReadEnum<NodeFigure>("Figure", e, NodeFigure.None);
            // A missing FigurePath comes back as an empty string, not null, so it never matches
            // the resource strings in ClearFloorPlan.
            FigurePath = XHelper.Read("FigurePath", e, "");

            Color = XHelper.Read("Color", e, "White");
            Width = XHelper.Read("Width", e, 50.0);
            Height = XHelper.Read("Height", e, 50.0);
            Angle = XHelper.Read("Angle", e, 0.0);
            Thickness = XHelper.Read("Thickness", e, 5.0);
            BorderThickness = XHelper.Read("BorderThickness", e, "1,1,1,1");
        }
    }

    /// <summary>
    /// Link data with string node keys and string port parameters; its Points list is what the save
    /// and load code copies to and from routes.
    /// </summary>
    [Serializable]
    public class MyLinkData : GraphLinksModelLinkData<string, string> { }
    #region MyPartManager

    /// <summary>
    /// Part manager that keeps link data points and drawn routes in step. It writes routes into
    /// data only while UpdatesRouteDataPoints is true, and FloorPlanView turns that flag off during
    /// loads.
    /// </summary>
    public class CustomPartManager : PartManager
    {
        public CustomPartManager()
        {
            // Starts with route-to-data updates on, so edits are recorded in link data unless a
            // load turns them off.
            base.UpdatesRouteDataPoints = true;
        }


        // when copying:

        public override ICopyDictionary CopyParts(IEnumerable<Part> coll, IDiagramModel destmodel)
        {
            // call the original method first
            var d = base.CopyParts(coll, destmodel);
            // now copy any Link.DataRoutePoints to Link.Route.Points
            foreach (var linkdata in d.SourceCollection.Links)
            {
                // Each source link's data is used to find the drawn link in this diagram's model.
                var link = linkdata as MyLinkData;
                var oldlink = base.FindLinkForData(link, base.Diagram.Model);
                // Only links with at least two route points are copied; shorter routes have no
                // shape worth copying.
                if (oldlink != null && oldlink.Route.PointsCount > 1)
                {
                    // get the new Link from the newdata, and assign Links its route points
                    var newlink = d.FindCopiedLink(link) as MyLinkData;
                    if (newlink != null)
                    {
                        // overcome some internal problems trying to synchronize RoutePoints to Data's points
                        newlink.Points = new List<Point>(oldlink.Route.Points);
                        var newrlink = base.FindLinkForData(newlink, base.Diagram.Model);
                        if (newrlink != null)
                        {
                            newrlink.Route.Points = (IList<Point>)newlink.Points;
                        }
                    }
                }
            }
            return d;
        }

        // when a link is added to the diagram:

        protected override void OnLinkAdded(Link link)
        {
            // The base method runs first so the link is part of the diagram before its route is
            // set from the data.
            base.OnLinkAdded(link);
            var data = link.Data as MyLinkData;
            if (data != null && data.Points != null)
            {
                // obtain the points from the data
                link.Route.Points = (IList<Point>)data.Points;
            }
        }

        // when the link changes, also update the data

        protected override void UpdateRouteDataPoints(Link link)
        {
            // The flag check means a route computed during a load cannot replace the points saved
            // in the data.
            if (!base.UpdatesRouteDataPoints) return;

            MyLinkData data = link.Data as MyLinkData;
            if (data != null)
            {
                // The data gets a fresh list, so later route changes do not alter a list the data
                // already holds.
                data.Points = new List<Point>(link.Route.Points);
            }
        }
    }
    #endregion

    /// <summary>
    /// Holds a list of untyped values under Data.
    /// </summary>
    public class Content
    {
        public List<object> Data { get; set; }
    }
}
