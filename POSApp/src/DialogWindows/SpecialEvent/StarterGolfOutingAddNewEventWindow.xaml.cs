/*
 * Edits a golf outing event in a window that also holds a floor plan diagram built from a shape
 * palette. The second constructor creates the view model and calls Load, which builds the palette
 * and an empty editable workspace, then LoadFloorPlan requests the event's saved plan XML and
 * loads it on the UI dispatcher. Stored link routes are put back by LoadLinkRoutes once layout
 * completes. Save_Click writes the diagram back to XML and posts it, and PrintBtn_Click renders it
 * to PNG and PDF. SavedXML is copied into the static GolfOutingAddNewEventViewModel.savedXML after
 * each load or save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using POSApp.Controls;
using System.Windows.Media.Imaging;
using iTextSharp.text.pdf;
using iTextSharp.text;
using MahApps.Metro.Controls;
using POSApp.Data.DataModels;
using POSApp.ViewModels.EventManager;
using POSApp.Views.EventManager;
using POSApp.Data.Repository;
using RestSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;


namespace POSApp.DialogWindows.SpecialEvent
{
    [Export]
    public partial class StarterGolfOutingAddNewEventWindow : Window
    {
        /// <summary>
        /// Local paging counters copied from the view model by the constructors; Scr_ScrollChanged
        /// moves currentpage up or down alongside the view model's own paging.
        /// </summary>
        int currentpage = 0;
        int totalpages = 1;
        int count = 1;

        /// <summary>
        /// The event being edited; the second constructor also hands it to the view model.
        /// </summary>
        BanquetEvent eventobj;
        /// <summary>
        /// Floor plan XML, either as last received from the server or as last produced by
        /// Save_Click; Load_Click parses it again on demand.
        /// </summary>
        private  string savedXML;
        private long? floorPlanId;
        private long? terminalLocationId;
        /// <summary>
        /// Set in LoadFloorPlan from viewModel.Eventobj.ID and used in the PDF file name when
        /// printing.
        /// </summary>
        private long? eventId;
        private ObservableCollection<TerminalLocation> locations;

        public string SavedXML
        {
            get { return savedXML; }
            set
            {
                savedXML = value;
                RaisePropertyChanged("SavedXML");
            }
        }
        public long? FloorPlanId
        {
            get { return floorPlanId; }
            set
            {
                floorPlanId = value;
                RaisePropertyChanged("FloorPlanId");
            }
        }
        public long? TerminalLocationId
        {
            get { return terminalLocationId; }
            set
            {
                terminalLocationId = value;
                RaisePropertyChanged("TerminalLocationId");
            }
        }
        public long? EventId
        {
            get { return eventId; }
            set
            {
                eventId = value;
                RaisePropertyChanged("EventId");
            }
        }

        public ObservableCollection<TerminalLocation> Locations
        {
            get { return locations; }
            set
            {
                locations = value;
                RaisePropertyChanged("Locations");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises only when a handler is attached; property names are passed as literals, so
        /// renaming a property means updating its string too.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Does not call Load, so neither diagram model is built here; the counters are copied only
        /// if DataContext already holds the view model.
        /// </summary>
        public StarterGolfOutingAddNewEventWindow(BanquetEvent eventobj)
        {
            InitializeComponent();
            this.eventobj = eventobj;
            if (viewModel != null)
            {
                currentpage = viewModel.CurrentPage;
                totalpages = viewModel.TotalPages;
            }
        }

        /// <summary>
        /// This constructor builds its own view model and loads the plan. The other constructor
        /// reads the page counters only when the MEF import has already set viewModel.
        /// </summary>
        public StarterGolfOutingAddNewEventWindow(BanquetEvent eventobj, IEventAggregator eventAggregator)
        {
            // Load must run after viewModel is assigned, because LoadFloorPlan reads
            // viewModel.Eventobj.ID; the viewModel setter also makes it the DataContext for
            // bindings.
            this.InitializeComponent();
            this.eventAggregator = eventAggregator;
            this.eventobj = eventobj;
            viewModel = new StarterGolfOutingAddNewEventViewModel(eventobj, eventAggregator);
            viewModel.EventAggregator = this.eventAggregator;
            currentpage = viewModel.CurrentPage;
            totalpages = viewModel.TotalPages;
            Load();
        }
        /// <summary>
        /// Requests the club's terminal locations; non-OK responses are ignored. On OK it fills
        /// Locations, then on the UI dispatcher picks the current terminal's location when a
        /// terminal id is set, or else the first location.
        /// </summary>
        private void PopulateTerminals()
        {
            var locationsRequest = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId
            };
            POSDataAccess.GetLocationsByClub(ApplicationData.Instance.SelectedCourse.Club.ClubId,
                (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var res = JsonConvert.DeserializeObject<TerminalResponseBody>(xx.Content);
                        Locations = new ObservableCollection<TerminalLocation>(res.Record.TerminalLocations);
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (ApplicationData.Instance.SelectedTerminalId != 0)
                            {
                                // If no location matches, this yields null and the
                                // SelectedLocation setter skips choosing a terminal.
                                SelectedLocation = Locations.Where(x => x.Id == ApplicationData.Instance.CurrentTerminal.TerminalLocationId).FirstOrDefault();
                            }
                            else
                            {
                                SelectedLocation = Locations.FirstOrDefault();
                            }
                        }));
                    }
                    return;
                });
        }
        /// <summary>
        /// Selecting a location cascades into SelectedTerminal, which in turn can reload the
        /// diagrams. The "All" location ends with no terminal. Other locations prefer the current
        /// terminal, then fall back to the first terminal, then to null. The change notification
        /// for this property is raised only after that cascade.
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
                        // With an empty list, FirstOrDefault gives null, so the SelectedTerminal
                        // setter skips Load.
                        SelectedLocation.Terminals = new List<Terminal>();
                        SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault();
                    }
                    else
                    {
                        if (ApplicationData.Instance.CurrentTerminal != null)
                        {
                            var terminal = SelectedLocation.Terminals.FirstOrDefault(p => p.Id == ApplicationData.Instance.CurrentTerminal.Id);
                            if (terminal != null)
                            { SelectedTerminal = terminal; }
                            else
                            {
                                if (SelectedLocation.Terminals.Count > 0)
                                { SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault(); }
                                else
                                {
                                    SelectedLocation.Terminals.Clear();
                                    SelectedTerminal = null;
                                }
                            }
                        }
                        else
                        { SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault(); }
                    }
                }
                RaisePropertyChanged("SelectedLocation");
            }
        }
        private TerminalLocation selectedLocation;

        /// <summary>
        /// Notifies first; then, for a non-null terminal, records its location id and calls Load,
        /// which rebuilds both diagram models and requests the floor plan again.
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
        Terminal selectedTerminal;

        /// <summary>
        /// Builds a fresh palette and workspace on every call, so any unsaved workspace edits are
        /// replaced. The palette holds six node templates: three labelled shapes, a thick black
        /// trapezoid, and two path figures taken from application resources. It also holds three
        /// link templates. LoadFloorPlan then fills the workspace asynchronously.
        /// </summary>
        void Load()
        {
            var model = new MyModel();
            // The palette links have point lists but no end nodes, so links without connections
            // are allowed here.
            model.ValidUnconnectedLinks = Northwoods.GoXam.Model.ValidUnconnectedLinks.Allowed;
            model.NodesSource = new ObservableCollection<MyData>
            {
                new MyData { Text="T1", Color="White", Thickness=1 },
                new MyData { Text="D1", Color="White", Figure=Northwoods.GoXam.NodeFigure.Rectangle, Thickness=1 },
                new MyData { Text="C1", Color="White", Figure=Northwoods.GoXam.NodeFigure.Ellipse, Thickness=1 },
                new MyData { Text="", Color="Black", Figure=Northwoods.GoXam.NodeFigure.Trapezoid, Thickness=5 },
                new MyData { Text="", Color="White", FigurePath=Convert.ToString(System.Windows.Application.Current.Resources["Arm_Chair"]) },
                new MyData { Text="", Color="White", FigurePath=Convert.ToString(System.Windows.Application.Current.Resources["Door"]) }
            };
            model.LinksSource = new ObservableCollection<MyLinkData>
            {
                new MyLinkData { Points = new List<Point> { new Point(0, 0), new Point(25, 0), new Point(25, 25), new Point(50, 25) } },
                new MyLinkData { Points = new List<Point> { new Point(50, 50), new Point(25, 50), new Point(25, 75), new Point(0, 75) } },
                new MyLinkData { Points = new List<Point> { new Point(50, 50), new Point(0, 50) } }
            };
            myPalette.Model = model;

            //populating workarea
            var workspacemodel = new MyModel();
            // The workspace is editable and has undo, while the palette model keeps its defaults.
            workspacemodel.Modifiable = true;
            workspacemodel.ValidUnconnectedLinks = Northwoods.GoXam.Model.ValidUnconnectedLinks.Allowed;

            myDiagram.LayoutCompleted += LoadLinkRoutes;

            myDiagram.Model = workspacemodel;
            workspacemodel.HasUndoManager = true;

            LoadFloorPlan();

            // LoadFloorPlan's callback copies SavedXML again once the server's plan has been
            // applied.
            GolfOutingAddNewEventViewModel.savedXML = SavedXML;
        }
        /// <summary>
        /// Returns early unless the workspace model is a MyModel. Route-point updating is switched
        /// off until LoadLinkRoutes has reapplied the stored points. A plan is applied only when
        /// the response is OK, Status is 1 and FloorPlans is present.
        /// </summary>
        private void LoadFloorPlan()
        {
            var model = myDiagram.Model as MyModel;
            if (model == null)
            {
                return;
            }

            myDiagram.LayoutCompleted += LoadLinkRoutes;
            myDiagram.PartManager.UpdatesRouteDataPoints = false;

            // viewModel must already be set here, since the event id comes from it.
            this.EventId = viewModel.Eventobj.ID;

            var currentClubDetails = DataAccess.GetClub();

            POSDataAccess.GetFloorPlanForEvent(currentClubDetails.ClubId, this.EventId, async (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<FloorPlanResponse>(xx.Content);
                    if (response.Status == 1)
                    {
                        // Awaiting the dispatcher operation waits until the UI work has finished,
                        // so the static copy below sees the newly loaded SavedXML.
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                if (response.Record.FloorPlans != null)
                                {
                                    FloorPlanId = response.Record.FloorPlans?.ID;
                                    SavedXML = response.Record.FloorPlans?.FloorPlan;
                                    XElement xml = XElement.Parse(SavedXML);
                                    myDiagram.LayoutCompleted += LoadLinkRoutes;
                                    myDiagram.PartManager.UpdatesRouteDataPoints = false;
                                    model.Load(xml, "Node", "Link");
                                }
                            }
                            catch (System.Exception ex)
                            {
                                MessageBox.Show(ex.ToString());
                            }

                            // Cleared even after a parse or load error, so a failed load does not
                            // leave the model flagged as edited.
                            model.IsModified = false;
                        }));
                    }
                    GolfOutingAddNewEventViewModel.savedXML = SavedXML;
                }
                return;
            });
        }
        /// <summary>
        /// Copies each link's current route points into its MyLinkData so they are serialized with
        /// the model. The "Node" and "Link" element names match those used by model.Load.
        /// Unauthorized and other non-OK responses are ignored. On OK, the server's Message is
        /// shown and a Status of 1 clears IsModified.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            var model = myDiagram.Model as MyModel;
            if (model == null)
            {
                return;
            }

            foreach (var link in myDiagram.Links)
            {
                var data = link.Data as MyLinkData;
                if (data != null)
                {
                    data.Points = link.Route.Points;
                }
            }
            XElement xml = model.Save("Diagram", "Node", "Link");
            SavedXML = xml.ToString();
            var currentClubDetails = Data.Repository.DataAccess.GetClub();

            GolfOutingAddNewEventViewModel.savedXML = SavedXML;

            POSDataAccess.SaveEventFloorPlan(new { TerminalLocationId = ApplicationData.Instance.SelectedCourse.ID, EventId = viewModel.Eventobj.ID, Data = new { ClubId = currentClubDetails.ClubId, FloorPlan = SavedXML } }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var respContent = JObject.Parse(xx.Content);
                        // Status is read as a token and parsed as a long; a response without it
                        // throws here on the UI thread.
                        var responseStatus = long.Parse(respContent.SelectToken("Status").Value<JValue>().ToString());
                        if (responseStatus == 1)
                            model.IsModified = false;
                        AlertManager.ShowAlert(respContent.SelectToken("Message").Value<JValue>().ToString(), null,
                                2000);
                    }));
                }
                return;
            });

        }

        /// <summary>
        /// Renders the full diagram bounds at scale 1 and 96 dpi, and the bitmap callback writes
        /// C:\temp\FloorPlanForEvent.png. After the print dialog returns true, a PDF is made from
        /// that PNG. Any exception in this handler is caught and ignored.
        /// </summary>
        private void PrintBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Rect bounds = myDiagram.Panel.DiagramBounds;
                double w = bounds.Width;
                double h = bounds.Height;
                double scale = 1;

                // bitmap size scaled so that it is about 96 dpi
                myDiagram.Panel.MakeBitmap(new Size(w, h), 96, new Point(bounds.X, bounds.Y), scale,
                  (bmp) =>
                  {
                      var enc = new PngBitmapEncoder();
                      enc.Frames.Add(BitmapFrame.Create(bmp));
                      Directory.CreateDirectory("C:\\temp");
                      using (var stream = File.Create("C:\\temp\\FloorPlanForEvent.png"))
                      {
                          enc.Save(stream);
                      }
                  });
                // create a PrintDialog
                var printDlg = new PrintDialog();
                // show the dialog and capture the result, hopefully positive
                var result = printDlg.ShowDialog();
                if (result == true)
                {
                    //create PDF copy
                    var cnt = count.ToString();
                    string pdfFolderPath = "C:\\FloorPlanPDF";

                    if (!Directory.Exists(pdfFolderPath))
                        Directory.CreateDirectory(pdfFolderPath);

                    // For example, eventId 42 gives C:\FloorPlanPDF\FloorPlanForEvent_42.pdf; a
                    // null eventId gives FloorPlanForEvent_.pdf.
                    string pdfPath = Path.GetFullPath("C:\\FloorPlanPDF\\FloorPlanForEvent_" + eventId + ".pdf");

                    createPdfFromImage(Path.GetFullPath("C:\\temp\\FloorPlanForEvent.png"), pdfPath);
                }
            }
            catch (Exception ex)
            {
            }
        }



        /// <summary>
        /// Lays one image on a landscape A4 page with zero margins, scaled to fit the page while
        /// keeping its proportions. Two writers listen to the same document: one writes the file
        /// and one writes a compressed copy into the memory stream. Closing the document finishes
        /// both writers, and then Explorer opens the PDF.
        /// </summary>
        public static void createPdfFromImage(string imageFile, string pdfFile)
        {


            using (var stream = new MemoryStream())
            {
                Document doc = new Document(PageSize.A4.Rotate(), 0, 0, 0, 0);
                PdfWriter writercnt = PdfWriter.GetInstance(doc, new FileStream(pdfFile, FileMode.Create));
                PdfWriter writer = PdfWriter.GetInstance(doc, stream);
                writer.SetFullCompression();
                doc.Open();
                using (var imageStream = new FileStream(imageFile, FileMode.Open))
                {
                    iTextSharp.text.Image png = iTextSharp.text.Image.GetInstance(imageStream);
                    png.ScaleToFit(doc.PageSize.Width, doc.PageSize.Height);
                    doc.Add(png);
                }
                doc.Close();

                Process.Start("explorer.exe", pdfFile);
            }
        }
        /// <summary>
        /// Backed by DataContext, so MEF's import and the second constructor both set the view
        /// model through this setter; the getter returns null when DataContext holds another type.
        /// </summary>
        [Import]
        public StarterGolfOutingAddNewEventViewModel viewModel
        {
            get { return this.DataContext as StarterGolfOutingAddNewEventViewModel; }
            set { this.DataContext = value; }

        }
        public GolfOutingManagerView BanquetManagerviewModel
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
            ItemsControl temp = this.InstructionList;
        }
        /// <summary>
        /// Loads the next page when scrolled to the bottom, or when the content is shorter than the
        /// viewport, which makes the scrollable range negative. For example, an extent of 1000 with
        /// a viewport of 400 gives a range of 600, and an offset of exactly 600 requests a page if
        /// CurrentPage is below TotalPages. At the top, only the local counter goes back.
        /// </summary>
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            double ActualHeight = svCommunication.VerticalOffset;
            double TotalHeight = svCommunication.ExtentHeight - svCommunication.ViewportHeight;

            if (TotalHeight < 0 || ActualHeight == TotalHeight)
            {
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                    currentpage++;
                }
            }
            else
            {
                if (ActualHeight == 0)
                {
                    if (viewModel.CurrentPage > 1)
                    {
                        currentpage--;
                    }

                }

            }
        }
        /// <summary>
        /// Depth-first search that checks each child before descending into it, and returns the
        /// first visual of type T or null.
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
        IEventAggregator eventAggregator;
        GolfOutingManagerView banquetManagerviewModel;

        /// <summary>
        /// The view model saves first, then the window closes.
        /// </summary>
        private void btnSaveBanquetEventDetails_Click(object sender, RoutedEventArgs e)
        {
            this.viewModel.OnSaveGolfOutingEventDetails();
            BanquetManagerviewModel = new GolfOutingManagerView();
            this.Close();
        }

        private void CustomBusyIndicator_Loaded(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Each validator builds the text as it would read with the typed characters inserted at
        /// the caret, and cancels the input when that fails the pattern. Here "12" plus "." gives
        /// "12.", which passes, while a leading "." or a second "." is rejected.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[0-9]+[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }
        /// <summary>
        /// Digits only; any other typed character is cancelled.
        /// </summary>
        private void OnlyNumbers(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[0-9]+$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }
        /// <summary>
        /// Letters A–Z in either case only.
        /// </summary>
        private void StringValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[a-zA-Z]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }


        /// <summary>
        /// Starts the Windows touch keyboard on each touch entry, if the executable exists at that
        /// path.
        /// </summary>
        private void RadTimePicker_TouchEnter(object sender, TouchEventArgs e)
        {
            string tabTipPath = "C:\\Program Files\\Common Files\\Microsoft Shared\\ink\\TabTip.exe";
            if (System.IO.File.Exists(tabTipPath))
            {
                Process.Start(tabTipPath);
            }
        }

        /// <summary>
        /// Strips spaces and moves the caret to the end, and an empty box becomes "0". Setting Text
        /// raises this handler again, but the second pass finds nothing to change; for example, "1
        /// 2" becomes "12".
        /// </summary>
        private void NoofCart_TextChanged(object sender, TextChangedEventArgs e)
        {
            float result;
            var txt = sender as TextBox;
            e.Handled = !float.TryParse(txt.Text, out result);

            if (txt.Text.Contains(" "))
            {
                string str = txt.Text;
                txt.Text = str.Replace(" ", string.Empty);
                txt.Select(txt.Text.Length, 0);
            }
            if (string.IsNullOrEmpty(txt.Text))
            {
                txt.Text = "0";
            }
        }

        /// <summary>
        /// A lone "." only marks the rate invalid. Other text is converted with the current
        /// culture; on success the rate is stored, marked valid and recalculated via OnTextChanged.
        /// If conversion fails, a message is shown and the flag is left as it was.
        /// </summary>
        private void menurate_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;

            if (!string.IsNullOrEmpty(txt.Text))
            {
                try
                {
                    if (txt.Text == ".")
                    {
                        viewModel.IsValidInputForMenuRate = false;
                    }
                    else
                    {
                        viewModel.SellingPrice = Convert.ToDecimal(txt.Text);
                        viewModel.IsValidInputForMenuRate = true;
                        viewModel.OnTextChanged();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }


        }

        /// <summary>
        /// Same flow as menurate_LostFocus, but for the add-ons rate and OnTextAddOnsChanged.
        /// </summary>
        private void addonrate_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;

            if (!string.IsNullOrEmpty(txt.Text))
            {
                try
                {
                    if (txt.Text == ".")
                    {
                        viewModel.IsValidInputForAddonRate = false;
                    }
                    else
                    {
                        viewModel.SellingPriceAddOns = Convert.ToDecimal(txt.Text);
                        viewModel.IsValidInputForAddonRate = true;
                        viewModel.OnTextAddOnsChanged();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Reapplies SavedXML to the workspace. A null or malformed string makes XElement.Parse
        /// throw, and the error is shown in a message box.
        /// </summary>
        private void Load_Click(object sender, RoutedEventArgs e)
        {
            var model = myDiagram.Model as MyModel;
            if (model == null)
            {
                return;
            }

            try
            {
                XElement xml = XElement.Parse(SavedXML);
                myDiagram.LayoutCompleted += LoadLinkRoutes;
                myDiagram.PartManager.UpdatesRouteDataPoints = false;
                model.Load(xml, "Node", "Link");
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            model.IsModified = false;
        }

        /// <summary>
        /// Unsubscribes itself, writes each link's stored points onto its route, and then turns
        /// route-point updating back on. Several subscriptions may be added before one layout;
        /// because an event invokes a snapshot of its handlers, all of them run and each removes
        /// one subscription.
        /// </summary>
        private void LoadLinkRoutes(object s, EventArgs e)
        {
            myDiagram.LayoutCompleted -= LoadLinkRoutes;
            foreach (var link in myDiagram.Links)
            {
                var data = link.Data as MyLinkData;
                if (data != null && data.Points != null)
                    link.Route.Points = (IList<Point>)data.Points;
            }
            myDiagram.PartManager.UpdatesRouteDataPoints = true;
        }
        /// <summary>
        /// Clears the search text whenever the menu search box loses focus.
        /// </summary>
        private void menuSearchBox_LostFocus(object sender, RoutedEventArgs e)
        {
            (sender as Telerik.Windows.Controls.RadAutoCompleteBox).SearchText = null;
        }





    }
}
