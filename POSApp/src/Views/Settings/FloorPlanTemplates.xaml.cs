/*
 * Drives a floor-plan template editor built on a GoXam diagram: a palette of node shapes and
 * freestanding link shapes feeds a modifiable diagram, and the diagram is stored as XML text on
 * the server. Picking a template in the grid parses its XML into the diagram, and the save
 * handlers write link route points into the link data before serializing, so that routes survive
 * the round trip. While the model loads, route-point updates are switched off; LoadLinkRoutes runs
 * once after the next layout, pushes the stored points back onto each link and switches updates on
 * again. Server calls run through POSDataAccess callbacks, and work on the model or alerts is
 * marshalled to the UI dispatcher.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using Northwoods.GoXam;
using Northwoods.GoXam.Model;
using Northwoods.GoXam.Tool;
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.ViewModels.Settings;
using RestSharp;
using POSApp.Data;
using System.Collections.ObjectModel;
using WebSocketSharp;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class FloorPlanTemplates : UserControl
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name when any handler is attached; the properties
        /// below call it from every setter.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public FloorPlanTemplates()
        {
            InitializeComponent();
            // Assigning viewModel sets the DataContext, so bindings have a view model before Load
            // builds the diagram models.
            viewModel = new FloorPlanTemplatesViewModel();
            Load();

        }

        #region Properties

        /// <summary>
        /// Holds the most recent serialized diagram XML; the save paths and the server response in
        /// SaveFloorPlan set it, and Load_Click parses it back.
        /// </summary>
        String savedXML;
        public String SavedXML
        {
            get { return savedXML; }
            set { savedXML = value; RaisePropertyChanged("SavedXML"); }
        }

        /// <summary>
        /// SaveFloorPlan sends this backing field as the record Id, so a null value is passed to
        /// the server as is.
        /// </summary>
        long? floorPlanId;
        public long? FloorPlanId
        {
            get { return floorPlanId; }
            set { floorPlanId = value; RaisePropertyChanged("FloorPlanId"); }
        }


        FloorPlanTemplate floorPlanTemplateObj;
        public FloorPlanTemplate FloorPlanTemplateObj
        {
            get { return floorPlanTemplateObj; }
            set
            {
                floorPlanTemplateObj = value;
                RaisePropertyChanged("FloorPlanTemplateObj");
            }
        }


        string title;
        public String Title
        {
            get { return title; }
            set { title = value; RaisePropertyChanged("Title"); }
        }

        string floorPlanType;
        public String FloorPlanType
        {
            get { return floorPlanType; }
            set { floorPlanType = value; RaisePropertyChanged("FloorPlanType"); }
        }

        string floorPlan;
        public String FloorPlan
        {
            get { return floorPlan; }
            set { floorPlan = value; RaisePropertyChanged("FloorPlan"); }
        }

        private ObservableCollection<FloorPlanTemplate> floorPlanTemplateEdit;
        public ObservableCollection<FloorPlanTemplate> FloorPlanTemplateEdit
        {
            get { return floorPlanTemplateEdit; }
            set
            {
                floorPlanTemplateEdit = value;
                RaisePropertyChanged("FloorPlanTemplateEdit");
            }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        private ObservableCollection<FloorPlanTemplate> floorPlanTemplateCount;
        public ObservableCollection<FloorPlanTemplate> FloorPlanTemplateCount
        {
            get
            {
                return floorPlanTemplateCount;
            }
            set
            {
                floorPlanTemplateCount = value;
                RaisePropertyChanged("FloorPlanTemplateCount");

            }
        }
        private GF_FloorPlanTemplate floorPlanTemplateTitle;
        public GF_FloorPlanTemplate FloorPlanTemplateTitle
        {
            get
            {
                return floorPlanTemplateTitle;
            }
            set
            {
                floorPlanTemplateTitle = value;
                RaisePropertyChanged("FloorPlanTemplateTitle");

            }
        }

        /// <summary>
        /// Sent with the diagram by SaveFloorPlan alongside the club id.
        /// </summary>
        long? terminalLocationId;
        public long? TerminalLocationId
        {
            get { return terminalLocationId; }
            set
            {
                terminalLocationId = value;
                RaisePropertyChanged("TerminalLocationId"); ;
            }
        }
        #endregion

        /// <summary>
        /// Builds two separate models: a read-only palette offering six node templates and three
        /// link shapes, and an empty modifiable diagram with undo enabled. It also runs again from
        /// the grid handler to reset the editor when a template has no stored floor plan.
        /// </summary>
        void Load()
        {
            // This model is the Palette model
            var paletteModel = new MyModel { ValidUnconnectedLinks = ValidUnconnectedLinks.Allowed };
            paletteModel.NodesSource = new ObservableCollection<MyData>()
            {
                new MyData { Text="T1",Color="White",Thickness=1},
                new MyData { Text="D1",Color="White",Figure=NodeFigure.Roundrect,Thickness=1},
                new MyData { Text="C1",Color="White", Figure=NodeFigure.RoundSquare,Thickness=1},
                new MyData { Text="", Color="Black",Figure= NodeFigure.HexagonalPulley,Thickness=5},
                new MyData { Text="",Color="White",FigurePath=Convert.ToString(Application.Current.Resources["Arm_Chair"])},
                new MyData { Text="",Color="White",FigurePath=Convert.ToString(Application.Current.Resources["Door"])},
            };
            // Each link carries its own route, for example the first runs from (0,0) right to
            // (25,0), down to (25,25) and right to (50,25), giving a step shape.
            paletteModel.LinksSource = new ObservableCollection<MyLinkData>()
            {
                new MyLinkData {Points = new System.Collections.Generic.List<Point>{
                    new Point(0, 0), new Point(25, 0), new Point(25, 25), new Point(50, 25)}},
                new MyLinkData {Points = new System.Collections.Generic.List<Point>{
                new Point(50, 50), new Point(25, 50), new Point(25, 75), new Point(0, 75)}},
                new MyLinkData {Points = new System.Collections.Generic.List<Point>{
                new Point(50, 50), new Point(0, 50)}},
            };
            myFloorPalette.Model = paletteModel;
            // This is the Diagram model
            var diagramModel = new MyModel { Modifiable = true, ValidUnconnectedLinks = ValidUnconnectedLinks.Allowed };
            // The handler detaches itself on first use, so it is hooked before the model is
            // assigned to catch the layout that follows.
            myDiagram.LayoutCompleted += LoadLinkRoutes;
            myDiagram.Model = diagramModel;
            diagramModel.HasUndoManager = true;

            LoadFloorPlanTemplate();
        }
        /// <summary>
        /// Requests the club's template list and, on HTTP 200 with Status 1 in the body, clears the
        /// diagram's modified flag on the UI thread; other responses leave the model as it is.
        /// </summary>
        private void LoadFloorPlanTemplate()

        {
            var model = myDiagram.Model as MyModel;
            if (model == null) return;

            myDiagram.LayoutCompleted += LoadLinkRoutes;
            // Switched off until LoadLinkRoutes runs, so the layout's own routing does not
            // overwrite points stored in link data.
            myDiagram.PartManager.UpdatesRouteDataPoints = false;
            POSDataAccess.GetFloorPlanTemplateList(DataAccess.GetClub().ClubId, async xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {

                    FloorPlanTemplateResponseBody newFloorPlanTemplateBody = JsonConvert.DeserializeObject<FloorPlanTemplateResponseBody>(xx.Content);
                    if (newFloorPlanTemplateBody.Status == 1)
                    {


                        await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                       {
                           model.IsModified = false;
                       }));


                    }
                }
            });
        }
        /// <summary>
        /// Runs after a layout: unsubscribes first so it fires once per subscription, then copies
        /// each link's stored Points onto its route and switches route-data updates back on.
        /// </summary>
        private void LoadLinkRoutes(object s, EventArgs e)
        {
            myDiagram.LayoutCompleted -= LoadLinkRoutes;
            foreach (Link link in myDiagram.Links)
            {
                var data = link.Data as MyLinkData;
                if (data != null && data.Points != null)
                {
                    // Links whose data has no Points keep whatever route the layout computed.
                    link.Route.Points = (IList<Point>)data.Points;
                }
            }
            myDiagram.PartManager.UpdatesRouteDataPoints = true;
        }
        /// <summary>
        /// When this control is composed through MEF, the import setter replaces the DataContext
        /// set in the constructor.
        /// </summary>
        [Import]
        public FloorPlanTemplatesViewModel viewModel
        {
            get { return this.DataContext as FloorPlanTemplatesViewModel; }
            set { DataContext = value; }
        }

        #region models
        /// <summary>
        /// Type arguments are the node data, node key type, port key type and link data, so node
        /// keys and port ids are strings.
        /// </summary>
        public class MyModel : GraphLinksModel<MyData, string, string, MyLinkData>
        {
            public MyModel()
            {
            }
        }

        [Serializable]
        public class MyData : GraphLinksModelNodeData<string>
        {
            private NodeFigure _Figure = NodeFigure.Ellipse;
            /// <summary>
            /// Holds the value of an application resource, looked up in Load for the chair and door
            /// palette items, as text.
            /// </summary>
            private String _FigurePath;
            private String _Color = "White";
            private double _Width = 30;
            private double _Height = 30;
            private double _Thickness = 5;
            private double _Angle;
            /// <summary>
            /// Kept as a four-part comma-separated string rather than a Thickness value, and
            /// written to XML as text.
            /// </summary>
            private string _BorderThickness = "1,1,1,1";
            public NodeFigure Figure
            {
                get { return _Figure; }
                set { if (_Figure != value) { var old = _Figure; _Figure = value; RaisePropertyChanged("Figure", old, value); } }
            }
            public String FigurePath
            {
                get { return _FigurePath; }
                set { if (_FigurePath != value) { var old = _FigurePath; _FigurePath = value; RaisePropertyChanged("FigurePath", old, value); } }
            }

            public String Color
            {
                get { return _Color; }
                set { if (_Color != value) { var old = _Color; _Color = value; RaisePropertyChanged("Color", old, value); } }
            }
            public double Width
            {
                get { return _Width; }
                set { if (_Width != value) { var old = _Width; _Width = value; RaisePropertyChanged("Width", old, value); } }
            }

            public double Height
            {
                get { return _Height; }
                set { if (_Height != value) { var old = _Height; _Height = value; RaisePropertyChanged("Height", old, value); } }
            }

            public double Thickness
            {
                get { return _Thickness; }
                set
                {
                    if (_Thickness != value)
                    {
                        var old = _Thickness; _Thickness = value; RaisePropertyChanged("Thickness", old, value);
                    }
                }
            }

            public double Angle
            {
                get { return _Angle; }
                set { if (_Angle != value) { var old = _Angle; _Angle = value; RaisePropertyChanged("Angle", old, value); } }
            }

            public string BorderThickness
            {
                get { return _BorderThickness; }
                set
                {
                    if (_BorderThickness != value)
                    {
                        var old = _BorderThickness;
                        _BorderThickness = value;
                       
                        RaisePropertyChanged("BorderThickness", old, value);
                    }
                }
            }

            /// <summary>
            /// Extends the base node element with one attribute per visual property; the third
            /// argument of each call is the same default that LoadFromXElement reads back when the
            /// attribute is absent.
            /// </summary>
            public override XElement MakeXElement(XName n)
            {
                var e = base.MakeXElement(n);
                e.Add(XHelper.AttributeEnum("Figure", Figure, NodeFigure.Ellipse));
                e.Add(XHelper.Attribute("FigurePath", FigurePath?.ToString(), ""));
                e.Add(XHelper.Attribute("Color", Color, "White"));
                // Width and Height use 50 here and in LoadFromXElement, while a new MyData starts
                // at 30, so a node loaded from XML without these attributes comes back 50 by 50.
                e.Add(XHelper.Attribute("Width", Width, 50.0));
                e.Add(XHelper.Attribute("Height", Height, 50.0));
                e.Add(XHelper.Attribute("Angle", Angle, 0.0));
                e.Add(XHelper.Attribute("Thickness", Thickness, 5.0));
                e.Add(XHelper.Attribute("BorderThickness", BorderThickness, "1,1,1,1"));
                return e;
            }
            /// <summary>
            /// Restores the base node fields first, then each visual property, falling back to the
            /// defaults paired with MakeXElement; setting through the properties raises change
            /// notifications for each value that differs.
            /// </summary>
            public override void LoadFromXElement(XElement e)
            {
                var geometry = (Geometry)Application.Current.Resources["Arm_Chair"];
                base.LoadFromXElement(e);
                Figure = XHelper.ReadEnum("Figure", e, NodeFigure.Ellipse);
                FigurePath = XHelper.Read("FigurePath", e, "");
                Color = XHelper.Read("Color", e, "White");
                Width = XHelper.Read("Width", e, 50.0);
                Height = XHelper.Read("Height", e, 50.0);
                Angle = XHelper.Read("Angle", e, 0.0);
                Thickness = XHelper.Read("Thickness", e, 5.0);
                BorderThickness = XHelper.Read("BorderThickness", e, "1,1,1,1");

            }
        }

        [Serializable]

        public class MyLinkData : GraphLinksModelLinkData<string, string> { }
        #endregion
        #region parts

        /// <summary>
        /// Keeps link routes in the link data: routes are copied on paste, applied when a link
        /// appears, and written back whenever a route changes while UpdatesRouteDataPoints is true.
        /// </summary>
        public class CustomPartManager : PartManager
        {
            public CustomPartManager()
            {
                UpdatesRouteDataPoints = true;  // so that link data remembers changes to the route points
            }

            // When copying, remember the points of routes.
            public override Northwoods.GoXam.Model.ICopyDictionary CopyParts(IEnumerable<Part> coll, IDiagramModel destmodel)
            {
                var copydict = base.CopyParts(coll, destmodel);
                foreach (var link in copydict.SourceCollection.Links)
                {
                    MyLinkData linkdata = link as MyLinkData;
                    Link partlink = FindLinkForData(linkdata, Diagram.Model);
                    if (partlink != null && partlink.Route.PointsCount > 1)
                    {
                        // find the link in the copydict
                        MyLinkData copyLinkdata = copydict.FindCopiedLink(linkdata) as MyLinkData;
                        if (copyLinkdata != null)
                        {
                            // A new list is made so that the copy and the original do not share
                            // one point collection.
                            copyLinkdata.Points = new List<Point>(partlink.Route.Points);
                            Link copyPartLink = FindLinkForData(copyLinkdata, Diagram.Model);
                            if (copyPartLink != null)
                            {
                                copyPartLink.Route.Points = (IList<Point>)copyLinkdata.Points;
                            }
                        }
                    }
                }
                return copydict;
            }

            /// <summary>
            /// A link created for data that already has Points takes those points as its route
            /// instead of a computed one.
            /// </summary>
            protected override void OnLinkAdded(Link link)
            {
                base.OnLinkAdded(link);
                MyLinkData data = link.Data as MyLinkData;
                if (data != null && data.Points != null)
                {
                    link.Route.Points = (IList<Point>)data.Points;
                }
            }

            /// <summary>
            /// Stores a fresh copy of the route's points in the link data on each route change;
            /// while UpdatesRouteDataPoints is false, as during a model load, the data is left
            /// untouched.
            /// </summary>
            protected override void UpdateRouteDataPoints(Link link)
            {
                if (!UpdatesRouteDataPoints) return;
                MyLinkData data = link.Data as MyLinkData;
                if (data != null)
                {
                    data.Points = new List<Point>(link.Route.Points);
                }
            }
        }

        #endregion
        public class Content { public List<Object> Data { get; set; } }

        /// <summary>
        /// Rotation tool whose handle sits above the selected node and whose angle is offset by 90
        /// degrees.
        /// </summary>
        public class CustomRotatingTool : RotatingTool
        {
            private const string ToolCategory = "Rotate";

            /// <summary>
            /// Links never get a rotate handle; for a node that is selected, rotatable and visible,
            /// the handle is reused or built from the part's template or GoXam's default, and for
            /// any other node the handle is cleared by setting it to null.
            /// </summary>
            public override void UpdateAdornments(Part part)
            {
                if (part == null || part is Link) return;
                Adornment adornment = null;
                if (part.IsSelected)
                {
                    FrameworkElement selectionElement = part.SelectionElement;
                    if (selectionElement != null && part.CanRotate() && Part.IsVisibleElement(selectionElement))
                    {
                        adornment = part.GetAdornment(ToolCategory);
                        if (adornment == null)
                        {
                            DataTemplate template = part.RotateAdornmentTemplate;
                            if (template == null)
                            {
                                template = Northwoods.GoXam.Diagram.FindDefault<DataTemplate>("DefaultRotateAdornmentTemplate");
                            }
                            adornment = part.MakeAdornment(selectionElement, template);
                            if (adornment != null)
                            {
                                adornment.Category = ToolCategory;
                                adornment.LocationSpot = Spot.Center;
                            }
                        }
                        if (adornment != null)
                        {
                            // Spot (0.5, 0) with offset (0, -30) is the top centre of the
                            // selection element moved 30 units up, so the handle floats above the
                            // node.
                            adornment.Location = part.GetElementPoint(selectionElement, new Spot(0.5, 0, 0, -30));
                        }
                    }
                }
                part.SetAdornment(ToolCategory, adornment);
            }

            protected override void DoRotate(double newangle)
            {
                // Every angle is shifted by 90 degrees: a drag that computes 0 sets the node to
                // 90, and one that computes 270 sets it to 360.
                base.DoRotate(newangle + 90);
            }

            public override void DoCancel()
            {
                // Restores OriginalAngle through the base method directly, bypassing the 90-degree
                // offset in DoRotate.
                base.DoRotate(OriginalAngle);
                StopTool();
            }
        }

        /// <summary>
        /// Loads the selected template into the editor: with stored XML it parses and loads the
        /// diagram; without XML it resets the editor through Load. In both cases the template
        /// becomes the view model's current object and the view model reloads its list.
        /// </summary>
        public void radgridview_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (radgridview.SelectedItem != null)
            {
                FloorPlanTemplate floorPlanObj = (FloorPlanTemplate)radgridview.SelectedItem;


                if (floorPlanObj.FloorPlan != null)
                {


                    TitleText.Text = floorPlanObj.Title;
                    var _id = floorPlanObj.Id;


                    MyModel model = myDiagram.Model as MyModel;
                    if (model == null) return;


                    // A parse or load failure is shown as the full exception text, and the code
                    // after the catch still clears the modified flag and records the selection.
                    try
                    {


                        XElement root = XElement.Parse(floorPlanObj.FloorPlan);
                        myDiagram.LayoutCompleted += LoadLinkRoutes;
                        // Route-data updates stay off until LoadLinkRoutes re-enables them after
                        // the next layout.
                        myDiagram.PartManager.UpdatesRouteDataPoints = false;
                        model.Load<MyData, MyLinkData>(root, "Node", "Link");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                    model.IsModified = false;
                    viewModel.FloorPlanTemplateObj = floorPlanObj;


                    viewModel.LoadFloorPlanTemplist();
                }
                else
                {
                    FloorPlanTemplate floorPlanObj1 = (FloorPlanTemplate)radgridview.SelectedItem;

                    TitleText.Text = floorPlanObj1.Title;
                    var _id = floorPlanObj1.Id;
                    FloorPlan = null;
                    if (myDiagram.Model as MyModel == null) return;


                    // Save_Click later reads this object's Id, so an empty template can also be
                    // saved from this state.
                    viewModel.FloorPlanTemplateObj = floorPlanObj;
                    Load();
                    viewModel.LoadFloorPlanTemplist();


                }
            }
        }

        /// <summary>
        /// Requires a non-empty title and a template chosen in the grid, whose Id becomes the
        /// record Id; it serializes the diagram, enables LoadButton and sends title and XML to the
        /// edit endpoint.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            Title = TitleText.Text;
            if (Title == "")
            {
                MessageBox.Show("Plese Enter Floor Plan Title...!");
                return;
            }
            var model = myDiagram.Model as MyModel;
            if (model == null) return;
            foreach (Link link in myDiagram.Links)
            {
                var data = link.Data as MyLinkData;
                if (data != null)
                {
                    // Copies each current route into the link data so that model.Save writes the
                    // points into the XML.
                    data.Points = link.Route.Points;
                }
            }
            XElement root = model.Save<MyData, MyLinkData>("Diagram", "Node", "Link");
            SavedXML = root.ToString();
            LoadButton.IsEnabled = true;
            long clubId = DataAccess.GetClub().ClubId;
            int FloorPlanTemplateId = viewModel.FloorPlanTemplateObj.Id;
            POSDataAccess.EditFloorPlanTemplate(new { clubId = clubId, Title = Title, FloorPlan = SavedXML, Id = FloorPlanTemplateId }, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The reply is handled on the UI dispatcher because it touches the model and
                    // shows alerts.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {

                        JObject obj = JObject.Parse(xx.Content);
                        // The status and message are read as JSON tokens; on status 1 the model is
                        // marked unmodified, the message is shown and the response record's
                        // FloorPlanTemplate becomes FloorPlanTemplateTitle, or an empty one when
                        // the record is null.
                        long status = long.Parse((obj.SelectToken("Status")).Value<JValue>().ToString());
                        string message = (obj.SelectToken("Message")).Value<JValue>().ToString();
                        if (status == 1)
                        {
                            model.IsModified = false;
                            AlertManager.ShowAlert(message);
                        }
                        if (status == 1)
                        {
                            GF_FloorPlanTemplate.SaveFloorPlanResponseBody response = JsonConvert.DeserializeObject<GF_FloorPlanTemplate.SaveFloorPlanResponseBody>(xx.Content);
                            FloorPlanTemplateTitle = new GF_FloorPlanTemplate();
                            if (response.Record != null)
                            {
                                FloorPlanTemplateTitle = response.Record.FloorPlanTemplate;
                            }


                        }


                    }));
                }
            });
        }

        /// <summary>
        /// Reloads the diagram from SavedXML, which LoadButton only offers after a save has filled
        /// it; a parse failure shows the exception text and the model is still marked unmodified.
        /// </summary>
        private void Load_Click(object sender, RoutedEventArgs e)
        {
            var model = myDiagram.Model as MyModel;
            if (model == null) return;
            try
            {
                XElement root = XElement.Parse(SavedXML);

                myDiagram.LayoutCompleted += LoadLinkRoutes;

                myDiagram.PartManager.UpdatesRouteDataPoints = false;
                model.Load<MyData, MyLinkData>(root, "Node", "Link");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            model.IsModified = false;


        }



        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ClearFloorPlanTemplate();
        }
        /// <summary>
        /// Empties the diagram's node and link collections, marks the model modified and
        /// immediately saves the now empty plan through SaveFloorPlan.
        /// </summary>
        private void ClearFloorPlanTemplate()
        {
            MyModel model = myDiagram.Model as MyModel;
            if (model == null) return;
            ((ObservableCollection<MyData>)model.NodesSource).Clear();
            ((ObservableCollection<MyLinkData>)model.LinksSource).Clear();
            myDiagram.UpdateLayout();
            model.IsModified = true;
            SaveFloorPlan();
        }
        /// <summary>
        /// Serializes the diagram the same way as Save_Click, then posts it with floorPlanId, the
        /// club and the terminal location to the floor-plan endpoint.
        /// </summary>
        private void SaveFloorPlan()
        {
            var model = myDiagram.Model as MyModel;
            if (model == null) return;
            foreach (Link link in myDiagram.Links)
            {
                var data = link.Data as MyLinkData;
                if (data != null)
                {
                    data.Points = link.Route.Points;
                }
            }
            XElement root = model.Save<MyData, MyLinkData>("Diagram", "Node", "Link");
            SavedXML = root.ToString();
            LoadButton.IsEnabled = true;

            long clubId = DataAccess.GetClub().ClubId;

            POSDataAccess.SaveFloorPlan(new { Id = floorPlanId, clubId = clubId, FloorPlan = SavedXML, TerminalLocationId = TerminalLocationId }, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {

                    FloorPlanResponse response = JsonConvert.DeserializeObject<FloorPlanResponse>(xx.Content);

                    // On status 1 SavedXML is replaced with the XML the server returns, so
                    // Load_Click afterwards loads the server's copy; either way the server's
                    // message is shown.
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
            }

);



        }
    }
}
