/*
 * Edit dialog for an activity or outing event. It hosts a GoXam diagram on which staff draw the
 * event's floor plan from a palette of tables, seats and doors, and loads, saves, removes and
 * prints that plan through POSDataAccess. The second constructor makes the view model the
 * DataContext, fetches the club's terminal locations and builds the diagram models. Every plan
 * load first hooks LayoutCompleted to LoadLinkRoutes so that saved link bends are put back after
 * layout. Server callbacks switch to the dispatcher before they touch controls. The remaining
 * handlers check text box input and pass edits on to the view model.
 */
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Controls;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.ViewModels.EventManager;
using POSApp.Views.EventManager;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Xml.Serialization;
using Telerik.Windows.Controls;
using Northwoods.GoXam;
using Northwoods.GoXam.Model;
using System.Collections.ObjectModel;
using System.Windows.Media;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.ComponentModel.Composition;
using Telerik.Windows.Controls.ScheduleView;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Media.Imaging;

namespace POSApp.DialogWindows.SpecialEvent
{
    [Export]
    public partial class ActivityOutingAddNewEventWindow : Window
    {
        #region Draw Event Floor Plan
        /// <summary>
        /// Last floor plan XML read from the server by LoadFloorPlan or produced by Save_Click;
        /// Load_Click parses it again to restore that state.
        /// </summary>
        private string savedXML;
        
        public string SavedXML
        {
            get { return savedXML; }
            set
            {
                savedXML = value;
                RaisePropertyChanged("SavedXML");
            }
        }

        private bool isGridVisibility;

        public bool IsGridVisibility
        {
            get { return isGridVisibility; }
            set
            {
                isGridVisibility = value;
                RaisePropertyChanged("IsGridVisibility");
            }
        }

        /// <summary>
        /// Save_Click sets this to true before the save request, and its response callback sets it
        /// back to false.
        /// </summary>
        bool _IsBusy;

        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
            }
        }

        /// <summary>
        /// Load and LoadFloorPlan both reset this to false.
        /// </summary>
        bool isScheduleSelected;

        public bool IsScheduleSelected
        {
            get { return isScheduleSelected; }
            set
            {
                isScheduleSelected = value;
                RaisePropertyChanged("IsScheduleSelected");
            }
        }
        /// <summary>
        /// ID of the event's stored floor plan from the last successful LoadFloorPlan response; it
        /// keeps its earlier value when the server reports no plan.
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
        /// Filled from the selected terminal's location whenever SelectedTerminal gets a non-null
        /// value.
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
        /// Taken from the view model's event in LoadFloorPlan and used in the name of the PDF file
        /// that PrintBtn_Click writes.
        /// </summary>
        private long? eventId;

        public long? EventId
        {
            get { return eventId; }
            set
            {
                eventId = value;
                RaisePropertyChanged("EventId");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Replaced as a whole collection from each GetLocationsByClub response; it is never edited
        /// in place.
        /// </summary>
        ObservableCollection<TerminalLocation> locations;
        public ObservableCollection<TerminalLocation> Locations
        {
            get { return locations; }
            set
            {
                locations = value;
                RaisePropertyChanged("Locations");
            }
        }
        /// <summary>
        /// Local copies of the view model's paging state; Scr_ScrollChanged moves currentpage up or
        /// down.
        /// </summary>
        private int currentpage;
        private int totalpages = 1;
        private int count = 1;
        /// <summary>
        /// Event being edited, as passed to the constructor.
        /// </summary>
        BanquetEvent eventobj = null;
        IEventAggregator eventAggregator;
        /// <summary>
        /// Replaced with a new manager view when the event details are saved.
        /// </summary>
        POSApp.Views.EventManager.GolfOutingManagerView banquetManagerviewModel = null;

        /// <summary>
        /// Builds no view model of its own: it reads paging from whatever view model DataContext
        /// already holds, and it neither loads terminals nor builds the diagram models.
        /// </summary>
        public ActivityOutingAddNewEventWindow(BanquetEvent eventobj)
        {
            InitializeComponent();
            this.eventobj = eventobj;
            currentpage = viewModel.CurrentPage;
            totalpages = viewModel.TotalPages;
        }

        /// <summary>
        /// InitializeComponent must run first so the named controls exist. Assigning viewModel
        /// makes the new view model the DataContext. PopulateTerminals only starts an asynchronous
        /// request, so Load builds the diagram models right away, and they may be rebuilt later
        /// when a terminal gets selected.
        /// </summary>
        public ActivityOutingAddNewEventWindow(BanquetEvent eventobj, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            this.eventAggregator = eventAggregator;
            this.eventobj = eventobj;
            
            viewModel = new ActivityOutingAddNewEventViewModel(this, eventobj, this.eventAggregator);
            viewModel.EventAggregator = this.eventAggregator;
            currentpage = viewModel.CurrentPage;
            totalpages = viewModel.TotalPages;

            PopulateTerminals();
            Load();
        }

        /// <summary>
        /// Sizes the window to 95% of the width and 85% of the height of the working area of the
        /// monitor under the window's centre, then centres it there. TransformFromDevice turns
        /// device pixels into WPF units: at 150% scaling M11 is about 0.667, so a 1920-pixel
        /// working area becomes 1280 units and the window 1216 units wide.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Get current screen
            System.Windows.Forms.Screen currentScreen = System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point((int)(this.Left + this.Width / 2), (int)(this.Top + this.Height / 2)));

            // Get DPI scaling
            PresentationSource source = PresentationSource.FromVisual(this);
            // Without a presentation source the pixel sizes are used unscaled.
            double dpiScaleX = 1.0, dpiScaleY = 1.0;
            if (source != null)
            {
                dpiScaleX = source.CompositionTarget.TransformFromDevice.M11;
                dpiScaleY = source.CompositionTarget.TransformFromDevice.M22;
            }

            // Apply scaling
            double screenWidth = currentScreen.WorkingArea.Width * dpiScaleX;
            double screenHeight = currentScreen.WorkingArea.Height * dpiScaleY;

            this.Width = screenWidth * 0.95;
            this.Height = screenHeight * 0.85;

            // Centres the window in the scaled working area: with 1280 units of screen and a
            // 1216-unit window, Left is the area's scaled left edge plus 32.
            this.Left = currentScreen.WorkingArea.Left * dpiScaleX + (screenWidth - this.Width) / 2;
            this.Top = currentScreen.WorkingArea.Top * dpiScaleY + (screenHeight - this.Height) / 2;
        }


        /// <summary>
        /// Requests the terminal locations for the selected course's club. An Unauthorized reply
        /// returns silently and other non-OK replies are ignored. The default location is chosen on
        /// the dispatcher, because the SelectedLocation setter can lead to Load, which replaces the
        /// diagram models on UI controls.
        /// </summary>
        void PopulateTerminals()
        {
            POSDataAccess.GetLocationsByClub(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    return;
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    TerminalResponseBody Terminals = JsonConvert.DeserializeObject<POSApp.Data.DataModels.Settings.TerminalResponseBody>(xx.Content);
                    Locations = new ObservableCollection<TerminalLocation>(Terminals.Record.TerminalLocations);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // With a terminal selected, picks the location of the current terminal; if
                        // none matches, the result is null and the setter then skips choosing a
                        // terminal.
                        if (ApplicationData.Instance.SelectedTerminalId != 0)
                        {
                            SelectedLocation = Locations.Where(x => x.Id == ApplicationData.Instance.CurrentTerminal.TerminalLocationId).FirstOrDefault();

                        }
                        else
                        {
                            SelectedLocation = Locations.FirstOrDefault();
                        }
                    }));
                }

            }
            );
        }
        #region Proprites
        TerminalLocation selectedLocation;
        /// <summary>
        /// Choosing a location also chooses a terminal. "All" gets an empty terminal list and so a
        /// null terminal. Otherwise the current terminal is used if it belongs to this location,
        /// then the first terminal, then null. A non-null terminal goes on to trigger Load.
        /// </summary>
        public TerminalLocation SelectedLocation
        {
            get { return selectedLocation; }
            set
            {
                selectedLocation = value;
                if (SelectedLocation != null)
                {
                    if (SelectedLocation.Title == "All")
                    {
                        // The list is replaced with an empty one, so FirstOrDefault yields null
                        // and Load is not run again.
                        SelectedLocation.Terminals = new List<Terminal>();
                        SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault();
                    }
                    else if (ApplicationData.Instance.CurrentTerminal != null)
                    {
                        var currentTerminalInLoc = SelectedLocation.Terminals.FirstOrDefault(p => p.Id == ApplicationData.Instance.CurrentTerminal.Id);
                        if (currentTerminalInLoc != null)
                        {
                            SelectedTerminal = currentTerminalInLoc;
                        }
                        else if (SelectedLocation.Terminals.Count > 0)
                        {
                            SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault();
                        }
                        else
                        {
                            SelectedLocation.Terminals.Clear();
                            SelectedTerminal = null;
                        }
                    }
                    else
                    {
                        SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault();
                    }
                }
                RaisePropertyChanged("SelectedLocation");
            }
        }

        Terminal selectedTerminal;
        /// <summary>
        /// A non-null value copies its location ID into TerminalLocationId and runs Load again,
        /// which puts fresh empty models on the palette and the diagram, so anything drawn on the
        /// canvas is dropped. A null value only raises the notification.
        /// </summary>
        public Terminal SelectedTerminal
        {
            get { return selectedTerminal; }
            set
            {
                selectedTerminal = value;
                RaisePropertyChanged("SelectedTerminal");
                if (value != null)
                {
                    terminalLocationId = (long)selectedTerminal.TerminalLocationId;
                    TerminalLocationId = terminalLocationId;
                    Load();
                }
            }
        }
        #endregion
        #region Load Functions
        /// <summary>
        /// Builds two new models on each call. The palette gets six template nodes: three labelled
        /// figures, a thick crossed circle, and two shapes whose path data comes from the
        /// application resources "Arm_Chair" and "Door". It also gets three sample links with fixed
        /// bend points. The diagram gets an empty, modifiable model with undo.
        /// </summary>
        private void Load()
        {
            // create the model data that we want to show
            var model1 = new MyModel()
            {
                ValidUnconnectedLinks = ValidUnconnectedLinks.All,
                NodesSource = new ObservableCollection<MyData>
                    {
                        new MyData { Text = "T1", Color = "White", Thickness = 1},
                        new MyData { Text = "D1", Color = "White", Figure = NodeFigure.XDividedSquare, Thickness=1},
                        new MyData { Text = "C1", Color = "White", Figure = NodeFigure.Procedure, Thickness = 1 },
                        new MyData { Text = "", Color = "Black", Figure = NodeFigure.CrossedCircle, Thickness=5 },
                        new MyData { Text = "", Color = "White" , FigurePath = Convert.ToString(App.Current.Resources["Arm_Chair"])},
                        new MyData { Text = "", Color = "White" , FigurePath = Convert.ToString(App.Current.Resources["Door"])}
                    },
                LinksSource = new ObservableCollection<MyLinkData>
                    {
                        new MyLinkData { Points = new List<Point> { new Point(0, 0), new Point(25, 0),
                                                                    new Point(25,25), new Point(50,25) } },
                        new MyLinkData { Points = new List<Point> { new Point(50, 50), new Point(25, 50),
                                                                    new Point(25,75), new Point(0,75) } },
                        new MyLinkData { Points = new List<Point> { new Point(50, 50), new Point(0, 50)} }
                    }
            };

            // assign the DiagramModel to the Palette.Model

            this.myPalette.Model = model1;

            // create another MyModel for use by the Diagram

            var model = new MyModel()
            {
                Modifiable = true,
                ValidUnconnectedLinks = ValidUnconnectedLinks.All
            };

            // assign the DiagramModel to the Diagram.Model

            myDiagram.LayoutCompleted += LoadLinkRoutes;
            // The LayoutCompleted handler is attached before the model is assigned, so the layout
            // that follows the assignment runs LoadLinkRoutes. That handler removes itself when it
            // runs, so each subscription is used for one layout pass.
            this.myDiagram.Model = model;

            // enable undo/redo
            model.HasUndoManager = true;

            IsScheduleSelected = false;
            // Passes the current SavedXML on to the static savedXML field of
            // GolfOutingAddNewEventViewModel.
            GolfOutingAddNewEventViewModel.savedXML = SavedXML;

        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes of the grids and combo boxes inside the tabs bubble up here too;
            // only the tab control's own selection loads the floor plan and its templates.
            if (e.Source == ActivityOutingEvent && (ActivityOutingEvent.SelectedItem as TabItem).Name == "FloorPlan")
            {
                // Fetches the event's saved plan, then fills the template grid that is shown when
                // the event has no plan.
                LoadFloorPlan();               
                viewModel.LoadFloorPlanTemplist();
            }
        }

        /// <summary>
        /// Replaces the canvas with the selected template's diagram. An empty template design shows
        /// a message and leaves the canvas unchanged, and a parse or load error is shown in full.
        /// IsModified is then cleared, so loading a template is not counted as an edit, and the
        /// template list is reloaded.
        /// </summary>
        public void radgridview_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FloorPlanTemplate template = (FloorPlanTemplate)radgridview.SelectedItem;
            if (template != null)
            {
                var model = this.myDiagram.Model as MyModel;
                if (model == null) return;
                try
                {
                    if (!string.IsNullOrWhiteSpace(template.FloorPlan))
                    {
                        // Load the template diagram from its XML
                        var xml = XElement.Parse(template.FloorPlan);
                        myDiagram.LayoutCompleted += LoadLinkRoutes;
                        // Route data updates stay off while nodes and links load, so the stored
                        // points are not overwritten. LoadLinkRoutes applies the saved points and
                        // then turns the updates back on.
                        this.myDiagram.PartManager.UpdatesRouteDataPoints = false;
                        model.Load<MyData, MyLinkData>(xml, "Node", "Link");
                    }
                    else
                    {
                        MessageBox.Show("Template design not available!");
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
                model.IsModified = false;
                viewModel.LoadFloorPlanTemplist();
            }
        }

        /// <summary>
        /// Fetches the plan stored for the event. A plan, when present, is loaded and the UI
        /// switches to its saved state with Remove and Print shown. With no plan, the template
        /// picker is shown, and the canvas is cleared only when isRemoved is true, as it is after a
        /// deletion. A non-OK status, or a Status other than 1, changes nothing. The callback is
        /// async only so that it can await the dispatcher work.
        /// </summary>
        private void LoadFloorPlan(Boolean isRemoved = false)
        {
            IsScheduleSelected = false;

            var model = this.myDiagram.Model as MyModel;

            if (model == null) return;

            myDiagram.LayoutCompleted += LoadLinkRoutes;
            this.myDiagram.PartManager.UpdatesRouteDataPoints = false;

            // Cast from the view model's event ID; EventId is later used in the request and the
            // PDF name.
            EventId = (long)viewModel.Eventobj.ID;

            POSDataAccess.GetFloorPlanForEvent(DataAccess.GetClub().ClubId, EventId, (async xx =>
            {

                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    FloorPlanResponse res = JsonConvert.DeserializeObject<POSApp.Data.DataModels.FloorPlanResponse>(xx.Content);
                    if (res.Status == 1)
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>

                        {
                            try
                            {
                                // The event has a stored plan: the template picker and title are
                                // hidden and Remove and Print are shown.
                                if (res.Record.FloorPlans != null)
                                {
                                    FloorPlanId = res.Record.FloorPlans?.ID;
                                    SavedXML = res.Record.FloorPlans?.FloorPlan;
                                    // Load the original diagram from RawXml
                                    var xml = XElement.Parse(SavedXML);
                                    myDiagram.LayoutCompleted += LoadLinkRoutes;
                                    this.myDiagram.PartManager.UpdatesRouteDataPoints = false;
                                    model.Load<MyData, MyLinkData>(xml, "Node", "Link");
                                    GidFloorPlanTemplate.Visibility = Visibility.Collapsed;
                                    titleTextGrid.Visibility = Visibility.Collapsed;
                                    RemoveButton.Visibility = Visibility.Visible;
                                    FloorPlanPrintBtn.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    // Only after a removal is the canvas emptied; otherwise, with
                                    // no stored plan, whatever is on the canvas stays.
                                    if (isRemoved)
                                    {
                                        // Load an empty diagram
                                        XElement xml1 = XElement.Parse("<Diagram />"); ;
                                        model.Load<MyData, MyLinkData>(xml1, "Node", "Link");
                                    }
                                    GidFloorPlanTemplate.Visibility = Visibility.Visible;
                                    titleTextGrid.Visibility = Visibility.Visible;
                                    RemoveButton.Visibility = Visibility.Collapsed;
                                    FloorPlanPrintBtn.Visibility = Visibility.Collapsed;
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.ToString());
                            }
                            // Runs after every branch, including after an error, so a plan just
                            // loaded counts as unmodified.
                            model.IsModified = false;
                          }));
                    }
                    // Runs after the awaited dispatcher work, so it passes on the XML just loaded,
                    // or the previous value when the event has no plan.
                    ActivityOutingAddNewEventViewModel.savedXML = SavedXML;
                }
            }));


        }

        #endregion

        #region Floor Plan Option

        /// <summary>
        /// Serialises the diagram and sends it with the course ID as station, the event ID and the
        /// club ID. On OK it shows the server's message and reloads the plan from the server, which
        /// moves the UI into its saved state.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            var model = this.myDiagram.Model as MyModel;
            if (model == null) return;
            IsBusy = true;


            // Copies each link's current route points into its data before serialising, so the XML
            // keeps the exact bends that LoadLinkRoutes restores on the next load.
            foreach (var link in myDiagram.Links)
            {
                var data = link.Data as MyLinkData;
                if (data != null)
                    data.Points = link.Route.Points;
            }

            // Root element "Diagram" with "Node" and "Link" children; the load calls and the Clear
            // and Remove paths use the same element names.
            var xml = model.Save<MyData, MyLinkData>("Diagram", "Node", "Link");
            SavedXML = xml.ToString();

            long clubId = DataAccess.GetClub().ClubId;
            BanquetAddNewEventViewModel.savedXML = SavedXML;

            POSDataAccess.SaveEventFloorPlan(new
            {
                pStationId = ApplicationData.Instance.SelectedCourse.ID,
                pEventId = viewModel.Eventobj.ID,
                pEventFloorPlan = new
                {
                    ClubId = clubId,
                    FloorPlan = SavedXML
                }
            } ,
           (xx => {
               if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                   return;
               else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
               {

                   Application.Current.Dispatcher.BeginInvoke(new Action(() =>

                   {
                       JObject o = JObject.Parse(xx.Content);
                       long status = long.Parse(o.SelectToken("Status").Value<JValue>().ToString());

                       AlertManager.ShowAlert(o.SelectToken("Message").Value<JValue>().ToString());

                       LoadFloorPlan();
                       
                   }));
               }
               // An Unauthorized reply returns before this line, so IsBusy is cleared for every
               // status except that one.
               IsBusy = false;
           }));

        }

        /// <summary>
        /// Renders the diagram's content bounds, not the visible viewport, to a PNG in a temp
        /// folder. It then opens the print dialog; confirming it does not print but writes a
        /// landscape PDF of that PNG, named with the event ID and a timestamp, and opens it.
        /// </summary>
        void PrintBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var rect = this.myDiagram.Panel.DiagramBounds;
                double w = rect.Width;
                double h = rect.Height;
                // Scale 1.0 at 96 dpi gives one pixel per diagram unit: bounds of 800 by 600
                // become an 800 by 600 image.
                double _myDiagramSizeScale = 1.0;
                //just capture the actual design, avoiding void spaces
                myDiagram.Panel.MakeBitmap(new Size(w, h), 96, new Point(rect.X, rect.Y), _myDiagramSizeScale, bmp =>
                {
                    PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
                    pngEncoder.Frames.Add(BitmapFrame.Create(bmp));
                    string Dir = @"C:\temp";
                    if (!Directory.Exists(Dir))
                        Directory.CreateDirectory(Dir);
                    using (Stream fs = System.IO.File.Create(@"C:\temp\FloorPlanForEvent.png"))
                    {
                        pngEncoder.Save(fs);
                    }
                });

                PrintDialog printDialog = new PrintDialog();
                var res = printDialog.ShowDialog();
                if (res == true)
                {
                    string Dir = @"C:\FloorPlanPDF";
                    if (!Directory.Exists(Dir))
                        Directory.CreateDirectory(Dir);
                    // Name parts: the event ID, then day, month, two-digit year, hour, minutes and
                    // seconds.
                    string fileName = Path.GetFullPath(@"C:\FloorPlanPDF\FloorPlanForEvent_" + eventId.ToString() + @"_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".pdf");
                    createPdfFromImage(Path.GetFullPath(@"C:\temp\FloorPlanForEvent.png"), fileName);
                }


            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Writes one landscape A4 page with zero margins that holds the image scaled to fit the
        /// page with its aspect ratio kept. The document is attached to two writers, one for the
        /// file stream and one for a memory stream, and full compression is set only on the
        /// memory-stream writer. When done it opens the PDF through explorer.
        /// </summary>
        public static void createPdfFromImage(string imageFile, string pdfFile)
        {
            using (var ms = new MemoryStream())
            {
                Document mydocument = new iTextSharp.text.Document((iTextSharp.text.PageSize.A4).Rotate(), 0, 0, 0, 0);
                var fs = new FileStream(pdfFile, FileMode.Create);
                PdfWriter.GetInstance(mydocument, fs);
                PdfWriter writerselect = PdfWriter.GetInstance(mydocument, ms);

                writerselect.SetFullCompression();
                mydocument.Open();

                iTextSharp.text.Image iexplorImage;
                using (var imageStream = new FileStream(imageFile, FileMode.Open))
                {
                    // The image is read while its stream is open; the stream is closed before the
                    // image is scaled and added.
                    iexplorImage = iTextSharp.text.Image.GetInstance(imageStream);
                }
                iexplorImage.ScaleToFit(mydocument.PageSize.Width, mydocument.PageSize.Height);
                mydocument.Add(iexplorImage);


                mydocument.Close();

                Process.Start("explorer.exe", pdfFile);

            }
        }

        #endregion

        /// <summary>
        /// Wraps DataContext; it returns null whenever DataContext holds something other than this
        /// view model type.
        /// </summary>
        [Import]
        public ActivityOutingAddNewEventViewModel viewModel { get { return DataContext as ActivityOutingAddNewEventViewModel; } set { DataContext = value; } }

        public POSApp.Views.EventManager.GolfOutingManagerView BanquetManagerviewModel
        {
            get { return banquetManagerviewModel; }
            set { banquetManagerviewModel = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var Instruction = this.InstructionList;
        }




        /// <summary>
        /// At the bottom of the list, or when the content is shorter than the viewport so the
        /// maximum offset is negative, it asks for the next page if any remain. With an extent of
        /// 1200 and a viewport of 400 the maximum is 800, so an offset of exactly 800 loads the
        /// next page. At the top it only lowers the local page counter.
        /// </summary>
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Get the vertical scroll position
            var verticalOffset = svCommunication.VerticalOffset;
            // Get the vertical size of the scrollable content area
            var maxVerticalOffset = svCommunication.ExtentHeight - svCommunication.ViewportHeight;
            if (maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset)
            {
                // Enable pagination only if there are more pages
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                    currentpage++;
                }
            }
            else if (verticalOffset == 0)
            {
                if (viewModel.CurrentPage > 1)
                {
                    currentpage--;
                }
            }
        }

        /// <summary>
        /// Depth-first search that returns the first child of type T in child order, going into
        /// each child's subtree before its later siblings; it returns null when nothing matches.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        /// <summary>
        /// The view model saves the details before the window closes.
        /// </summary>
        private void btnSaveBanquetEventDetails_Click(object sender, RoutedEventArgs e)
        {
            viewModel.OnSaveGolfOutingEventDetails();
            BanquetManagerviewModel = new POSApp.Views.EventManager.GolfOutingManagerView();
            this.Close();

        }

        private void CustomBusyIndicator_Loaded(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Checks the text as it would read with the typed characters inserted at the caret:
        /// digits, at most one dot and at most two decimals. "12.3" plus "4" gives "12.34" and is
        /// accepted; one more digit would be rejected.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            string input = textBox.Text.Insert(textBox.SelectionStart, e.Text);

            Regex regex = new Regex(@"^\d*\.?\d{0,2}$");
            e.Handled = !regex.IsMatch(input);
        }
        /// <summary>
        /// At least one digit and nothing else is allowed.
        /// </summary>
        private void OnlyNumbers(object sender, TextCompositionEventArgs e)
        {
            string input = (sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text);

            Regex regex = new Regex(@"^[0-9]+$");
            e.Handled = !regex.IsMatch(input);
        }


        /// <summary>
        /// ASCII letters only; spaces and digits are rejected, and an empty result would pass.
        /// </summary>
        private void StringValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            string input = (sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text);

            Regex regex = new Regex("^[a-zA-Z]*$");
            e.Handled = !regex.IsMatch(input);
        }
        /// <summary>
        /// Opens the Windows touch keyboard when a touch reaches the time picker, if its program
        /// exists at the usual path.
        /// </summary>
        private void RadTimePicker_TouchEnter(object sender, TouchEventArgs e)
        {
            string tabTipPath = @"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe";
            if (System.IO.File.Exists(tabTipPath))
            {
                Process.Start(tabTipPath);
            }
        }

        /// <summary>
        /// Strips spaces and moves the caret to the end. Setting Text raises this handler again,
        /// and that second pass finds no spaces. An emptied box is set to "0".
        /// </summary>
        private void NoofCart_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox boundTextBox = sender as TextBox;
            float val;
            e.Handled = !float.TryParse(boundTextBox.Text, out val);
            if (boundTextBox.Text.Contains(" "))
            {
                string originalText = boundTextBox.Text;
                boundTextBox.Text = originalText.Replace(" ", string.Empty);
                boundTextBox.Select(boundTextBox.Text.Length, 0);
            }
            if (string.IsNullOrEmpty(boundTextBox.Text))
                boundTextBox.Text = "0";
        }

        /// <summary>
        /// A lone "." marks the rate invalid and stops there. Otherwise the text becomes
        /// SellingPrice, the rate is marked valid and totals are recalculated. If the conversion
        /// fails, its message is shown and the validity flag keeps its previous value. Empty text
        /// does nothing.
        /// </summary>
        private void menurate_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;

            if (!String.IsNullOrEmpty(txt.Text))
            {

                try
                {
                    if (txt.Text == ".")
                    {
                        viewModel.IsValidInputForMenuRate = false;
                        return;
                    }
                    viewModel.SellingPrice = Convert.ToDecimal(txt.Text);
                    viewModel.IsValidInputForMenuRate = true;
                    viewModel.OnTextChanged();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        private void menuqty_LostFocus(object sender, RoutedEventArgs e)
        {
            // Recalculates through the view model's command, with no parameter.
            viewModel.TextChangedCommand.Execute(null);
        }
        private void addonqty_LostFocus(object sender, RoutedEventArgs e)
        {
            viewModel.OnTextAddOnsChanged();
        }
        /// <summary>
        /// Same rules as menurate_LostFocus, applied to the add-on price and the add-on
        /// recalculation.
        /// </summary>
        private void addonrate_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;

            if (!String.IsNullOrEmpty(txt.Text))
            {

                try
                {
                    if (txt.Text == ".")
                    {
                        viewModel.IsValidInputForAddonRate = false;
                        return;
                    }                  
                    viewModel.SellingPriceAddOns = Convert.ToDecimal(txt.Text);
                    viewModel.IsValidInputForAddonRate = true;
                    viewModel.OnTextAddOnsChanged();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        /// <summary>
        /// Restores the last loaded or saved XML and drops unsaved canvas edits. A null or
        /// malformed SavedXML makes the parse throw, and the error is shown.
        /// </summary>
        private void Load_Click(object sender, RoutedEventArgs e)
        {
            var model = this.myDiagram.Model as MyModel;
            if (model == null) return;
            try
            {
                // Load the original diagram from RawXml
                var xml = XElement.Parse(SavedXML);
                myDiagram.LayoutCompleted += LoadLinkRoutes;
                this.myDiagram.PartManager.UpdatesRouteDataPoints = false;
                model.Load<MyData, MyLinkData>(xml, "Node", "Link");

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            model.IsModified = false;


        }
        /// <summary>
        /// Runs after the layout that follows a model load. It first removes itself, then sets each
        /// link's route to the points stored in its data, so links keep their drawn bends instead
        /// of being routed again. Links without stored points keep their computed routes.
        /// </summary>
        private void LoadLinkRoutes(object s, EventArgs e)
        {
            this.myDiagram.LayoutCompleted -= LoadLinkRoutes;

            // restore every ILiveRouteData with previously saved point data
            foreach (Link link in this.myDiagram.Links)
            {
                MyLinkData data = link.Data as MyLinkData;
                if (data != null && data.Points != null)
                {
                    // Turning updates back on only after this, at the end of the method, keeps
                    // these assignments from being replaced by fresh route data during the copy.
                    link.Route.Points = (IList<Point>)data.Points;
                }
            }

            // allow ILiveRouteData to be automatically added for loaded MyLinkData
            this.myDiagram.PartManager.UpdatesRouteDataPoints = true;
        }



        /// <summary>
        /// Clears the search text when the box loses focus, so the next visit starts blank.
        /// </summary>
        private void menuSearchBox_LostFocus(object sender, RoutedEventArgs e)
        {
            ((RadAutoCompleteBox)sender).SearchText = null;
        }


        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the link with the system's default handler; marking it handled stops any
            // further navigation.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            // NavigateUri comes from the payment link the view model sets when the window opens.
            string isValidURL = OnlinePaymentLink.NavigateUri.ToString();
            if (!(string.IsNullOrWhiteSpace(isValidURL)))
            {
                Clipboard.SetText(isValidURL);
                // Shows a short confirmation alert after the copy, with a 1000 timeout value.
                AlertManager.ShowAlert("URL Copied...", "Fairway Desk", 1000);
            }
        }

        private void Copy1_Click(object sender, RoutedEventArgs e)
        {
            // Same as Copy_Click, for the second payment link.
            string isValidURL = OnlinePaymentLink1.NavigateUri.ToString();
            if (!(string.IsNullOrWhiteSpace(isValidURL)))
            {
                Clipboard.SetText(isValidURL);
                AlertManager.ShowAlert("URL Copied...", "Fairway Desk", 1000);
            }
        }
        /// <summary>
        /// Deletes the stored plan after a Yes confirmation and shows the server's message. Only a
        /// Status of 1 reloads with isRemoved set, which empties the canvas and shows the template
        /// picker again.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            if ((!(this.myDiagram.Model is MyModel))) return;
            MessageBoxResult deleteConfirmationMsgresult = MessageBox.Show("Are you sure?", "Remove Confirmation", MessageBoxButton.YesNo);
            if (deleteConfirmationMsgresult == MessageBoxResult.Yes)
            {

                POSDataAccess.DeleteEventFloorPlan(viewModel.Eventobj.ID, (xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        return;
                    else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>

                        {
                            JObject o = JObject.Parse(xx.Content);
                            long status = long.Parse(o.SelectToken("Status").Value<JValue>().ToString());
                            AlertManager.ShowAlert(o.SelectToken("Message").Value<JValue>().ToString());
                            if (status == 1)
                            {
                                LoadFloorPlan(true);
                            }
                        }));
                    }
                }));
            }
        }

        /// <summary>
        /// Empties the canvas by loading a bare Diagram element; the server copy stays as it is
        /// until Save.
        /// </summary>
        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            var model = this.myDiagram.Model as MyModel;
            if (model == null) return;
            XElement xml = XElement.Parse("<Diagram />"); ;
            model.Load<MyData, MyLinkData>(xml, "Node", "Link");
        }
        /// <summary>
        /// Same space stripping as NoofCart_TextChanged, but an emptied box is set to null instead
        /// of "0", so the rate field can stay blank.
        /// </summary>
        private void Rate_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox boundTextBox = sender as TextBox;
            float val;
            e.Handled = !float.TryParse(boundTextBox.Text, out val);
            if (boundTextBox.Text.Contains(" "))
            {
                string originalText = boundTextBox.Text;
                boundTextBox.Text = originalText.Replace(" ", string.Empty);
                boundTextBox.Select(boundTextBox.Text.Length, 0);
            }
            if (string.IsNullOrEmpty(boundTextBox.Text))
                boundTextBox.Text = null;
        }
        #endregion
    }

}
