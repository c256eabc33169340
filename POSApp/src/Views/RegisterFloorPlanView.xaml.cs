/*
 * Shows a GoXam palette of six node shapes and three link shapes beside an editable diagram, and
 * fills the diagram from a floor plan fetched over REST for one terminal location. The constructor
 * starts Load, which builds both models and then awaits LoadFloorPlan. The fetched XML becomes
 * diagram nodes and links, and the pending orders are kept here and on the view held by
 * ApplicationData. Saved link routes survive because route updates stay off until LoadLinkRoutes
 * copies each link's stored points back after layout.
 */
using Northwoods.GoXam;
using Northwoods.GoXam.Model;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Events;
using POSApp.Config;
using RestSharp;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.ViewModels;
using System.Threading;
using System.ComponentModel;
using POSApp.Data.DataModels.Helpers;
using System.Windows.Markup;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for RegisterFloorPlanView.xaml
    /// </summary>
    [Export]
    public partial class RegisterFloorPlanView : UserControl
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Floor plan XML from the last fetch that carried one.
        /// </summary>
        private string savedXML;
        private long? floorPlanId;
        private long? terminalLocationId;
        public string SavedXML
        {
            get
            {
                return this.savedXML;
            }
            set
            {
                this.savedXML = value;
                this.RaisePropertyChanged("SavedXML");
            }

        }
        public long? FloorPlanId
        {
            get
            {
                return this.floorPlanId;
            }
            set
            {
                this.floorPlanId = value;
                this.RaisePropertyChanged("FloorPlanId");
            }
        }
        public long? TerminalLocationId
        { 
            get
            {
                return this.terminalLocationId;
            }
            set
            {
                this.terminalLocationId = value;
                this.RaisePropertyChanged("TerminalLocationId");
            }
        }
        /// <summary>
        /// Starts empty and is replaced as a whole by each successful load.
        /// </summary>
        List<PendingOrders> floorPlansPendingOrders;
        public List<PendingOrders> FloorPlansPendingOrders
        {
            get
            {
                return floorPlansPendingOrders;
            }
            set
            {
                floorPlansPendingOrders = value;
                this.RaisePropertyChanged("FloorPlansPendingOrders");
            }
        }
        Customer customer;
        public Customer Customer
        {
            get
            {
                return customer;
            }
            private set
            {
                customer = value;
            }
        }
        Customer orignalCustomer;
        public bool TableSelectedToClose;
        public RegisterOtherSubMenuViewModel registerOtherSubMenuViewModel;
        private string tabName;
        public string TabName 
        { 
            get
            {
                return tabName;
            }
            set
            {
                tabName = value;
                RaisePropertyChanged("TabName");
            }
        }
        private string tableNumber;
        public string TableNumber
        {
            get
            {
                return tableNumber;
            }
            set
            {
                tableNumber = value;
                RaisePropertyChanged("TableNumber");
            }
        }
        private bool isOpen;
        public bool IsOpen
        { 
            get
            {
                return isOpen;
            }
            set
            {
                isOpen = value;
                RaisePropertyChanged("IsOpen");
            }
        }

        public TabTableManagementPopup TabTableManagementPopup { get; set; }

        public RegisterFloorPlanView(long terminalLocationId, Customer selectedCustomer, RegisterOtherSubMenuViewModel RegisterOtherSubMenuViewModel)
        {
            // Set before Load starts, since the floor plan request sends it.
            this.TerminalLocationId = terminalLocationId;
            this.InitializeComponent();
            FloorPlansPendingOrders = new List<PendingOrders>();
            // Load is async void and runs synchronously up to its first await inside
            // LoadFloorPlan, so both models exist when this call returns, while the floor plan
            // arrives later.
            this.Load();
            this.TableSelectedToClose = false;
            this.registerOtherSubMenuViewModel = RegisterOtherSubMenuViewModel;
        }
        private async void Load()
        {
            // Six palette nodes: three labelled shapes, a black square with Thickness 5, and two
            // figures whose path strings come from the "Arm_Chair" and "Door" application
            // resources. Allowed lets links stand without end nodes.
            var paletteModel = new MyModel
            {
                ValidUnconnectedLinks = ValidUnconnectedLinks.Allowed,
                NodesSource = new ObservableCollection<MyData>
            {
                new MyData {Text="T1", Color="White", Thickness= 1},
                new MyData {Text="D1", Color="White", Figure= NodeFigure.Decision,Thickness= 1},
                new MyData {Text="C1", Color="White", Figure= NodeFigure.Ellipse,Thickness= 1},
                new MyData { Text = "", Figure = NodeFigure.Square, Color="Black",Thickness= 5},
                new MyData { Text = "", Color = "White", FigurePath = System.Convert.ToString(Application.Current.Resources["Arm_Chair"]) },
                new MyData { Text = "", Color = "White", FigurePath = System.Convert.ToString(Application.Current.Resources["Door"]) },
            },
                LinksSource = new ObservableCollection<MyLinkData>
            {
                 new MyLinkData
                {
                    // Link templates with fixed routes: a stepped path from (0,0) to (50,25), a
                    // stepped leftward one from (50,50) to (0,75), and a straight one from (50,50)
                    // to (0,50).
                    Points = new List<Point>
                    {
                        new Point(0, 0),
                        new Point(25, 0),
                        new Point(25, 25),
                        new Point(50, 25)
                    }
                },
                new MyLinkData
                {
                    Points = new List<Point>
                    {
                        new Point(50, 50),
                        new Point(25, 50),
                        new Point(25, 75),
                        new Point(0, 75)
                    }
                },
               new MyLinkData
                {
                    Points = new List<Point>
                    {
                        new Point(50, 50),
                        new Point(0, 50)

                    }
                },
            }
            };

            myPalette.Model = paletteModel;

            // create the Model
            var myModel = new MyModel
            {
                Modifiable = true,
                ValidUnconnectedLinks = ValidUnconnectedLinks.Allowed
            };

            // Subscribed before the model is assigned, so the first layout can restore stored
            // routes.
            myDiagram.LayoutCompleted += LoadLinkRoutes;

            // have diagram use the Model
            myDiagram.Model = myModel;

            // enable Ctrl-Z to undo and Ctrl-Y to redo
            myModel.HasUndoManager = true;

            await LoadFloorPlan();
        }
       private async Task LoadFloorPlan()
        {
            // Only a MyModel can be filled; any other model returns before a request is sent.
            MyModel model = myDiagram.Model as MyModel;
            if (model == null) return;

            // (re) load the diagram.
            myDiagram.LayoutCompleted += LoadLinkRoutes;
            // Off until LoadLinkRoutes turns it back on, so routes computed by layout are not
            // written into the link data before the stored points are restored.
            myDiagram.PartManager.UpdatesRouteDataPoints = false;

            var request = new RestRequest(RestConfig.GetFloorPlan, Method.GET);
            // The club comes from DataAccess, not from the constructor; both values are sent as
            // parameters of the GET request.
            var clubID2 = DataAccess.GetClub().ClubId;
            request.AddParameter("ClubId", clubID2);
            request.AddParameter("TerminalLocationId", TerminalLocationId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var cancellationTokenSource = new CancellationTokenSource();
            var client = new RestClient(RestConfig.EndPoint);
            var response = await client.ExecuteTaskAsync(request, cancellationTokenSource.Token);
            // A reply other than OK, or an empty body, gives a null response object, and then
            // nothing is loaded and IsModified is left untouched.
            var myFloorPlanResponse = response.StatusCode == System.Net.HttpStatusCode.OK ? JsonConvert.DeserializeObject<FloorPlanResponse>(response.Content) : null;
            // Only a response with a Record is processed; anything else leaves the diagram as it
            // was.
            if(myFloorPlanResponse?.Record !=null)
            {
                try
                {
                    // Status 1 with a floor plan is the only case that changes the diagram; other
                    // statuses still reach the IsModified reset.
                    if (myFloorPlanResponse.Status == 1 && myFloorPlanResponse.Record.FloorPlans != null)
                    {
                        FloorPlanId = myFloorPlanResponse.Record.FloorPlans?.ID;
                        SavedXML = myFloorPlanResponse.Record.FloorPlans?.FloorPlan;
                        // XElement.Parse throws on null or malformed XML; FloorPlanId and SavedXML
                        // are already updated by then, but the pending orders and the diagram are
                        // not.
                        var diagramData = XElement.Parse(SavedXML);
                        FloorPlansPendingOrders = myFloorPlanResponse.Record.PendingOrders;
                        // Copied onto the view held by ApplicationData.Instance, taking the
                        // location Id from the response rather than from this view's own value.
                        ApplicationData.Instance.RegisterFloorPlanView.FloorPlansPendingOrders = FloorPlansPendingOrders;
                        ApplicationData.Instance.RegisterFloorPlanView.TerminalLocationId = myFloorPlanResponse.Record.FloorPlans?.TerminalLocationId;
                        myDiagram.LayoutCompleted += LoadLinkRoutes;
                        myDiagram.PartManager.UpdatesRouteDataPoints = false;
                        // Reads child elements named Node and Link from the XML into MyData and
                        // MyLinkData objects.
                        model.Load<MyData, MyLinkData>(diagramData, "Node", "Link");
                    }
                }
                catch(Exception ex)
                {
                    // Any failure in this block is shown as the full exception text, and the
                    // method carries on.
                    MessageBox.Show(ex.ToString());
                }
                // the model is now considered unmodified
                model.IsModified = false;
            }
        }
        // We must restore the link paths here
        // after the "official" route has been calculated for all of the Links.
        void LoadLinkRoutes(object s, EventArgs e)
        {
            // Detaches one subscription; the handler can be attached up to three times (once in
            // Load, twice in LoadFloorPlan), and each run removes one.
            myDiagram.LayoutCompleted -= LoadLinkRoutes;
            foreach (var link in myDiagram.Links)
            {
                var data = link.Data as MyLinkData;
                if (data != null && data.Points != null)
                {
                    // Stored points replace the layout's route; links without stored points keep
                    // the computed one.
                    link.Route.Points = (IList<Point>)data.Points;
                }
            }
            // Later route changes flow into the link data again.
            myDiagram.PartManager.UpdatesRouteDataPoints = true;
        }

        public void AfterTablebook(string tableNumber)
        {
            // Only records the table number and raises its change notification.
            TableNumber = tableNumber;
        }
    }
}
