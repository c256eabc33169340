/*
 * Backs a settings grid of event-type departments (shown to users as instruction sets) for the
 * currently selected club, filtered by one of six tabs. The six tab flags act as one radio group:
 * setting any of them to true clears the other five, moves the highlight colour to that tab,
 * stores the matching event-type filter and reloads the grid. ExecuteDataLoad sends the club id
 * and the stored filter to POSDataAccess and puts the returned records into DataSource. Adding or
 * editing opens a modal popup whose AfterUpdate event reloads the grid. Deleting asks for
 * confirmation, calls the delete endpoint and reloads only when the server reports success.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Telerik.Windows.Controls;
using POSApp.Common;
using POSApp.DialogWindows.Settings;
using POSApp.Data;
using POSApp.ViewModels.Report;
using Microsoft.Practices.Prism.Commands;
using POSApp.Data.DataModels.Settings;
using RestSharp;
using System.Net;
using POSApp.Data.Repository;
using Newtonsoft.Json;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls.GridView;
using Newtonsoft.Json.Converters;
using MessageBox = System.Windows.Forms.MessageBox;
using System.Web.Script.Serialization;
using POSApp.Data.DataModels;
using ResponseStatus = RestSharp.ResponseStatus;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported to MEF under its own concrete type, so an import has to request
    /// DepartmentsViewModel itself and not the base class.
    /// </summary>
    [Export(typeof(DepartmentsViewModel))]
    public class DepartmentsViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// Starts as true so the All tab is selected when the view opens; allTabForegroundColor
        /// starts highlighted to match.
        /// </summary>
        private Boolean isAllTabChecks = true;
        public Boolean IsAllTabChecks
        {
            get { return isAllTabChecks; }
            // Only a true value cascades. Setting true clears the other five flags, and each of
            // their setters, given false, just stores the value and raises its notification, so
            // the setters do not recurse back into each other. Setting false only stores and
            // notifies, with no recolour or reload. The old value is not compared, so setting true
            // again reloads again.
            set
            {
                isAllTabChecks = value;
                if (isAllTabChecks == true)
                {
                    IsBanquetChecks = false;
                    IsGolfOutingChecks = false;
                    IsGolfLeagueChecks = false;
                    IsActivityOutingChecks = false;
                    IsActivityLeagueChecks = false;
                    AllTabForegroundColor = "#FF262676";
                    BanquetForegroundColor = "#A9A9A9";
                    GolfOutingForegroundColor = "#A9A9A9";
                    GolfLeagueForegroundColor = "#A9A9A9";
                    ActivityOutingForegroundColor = "#A9A9A9";
                    ActivityLeagueForegroundColor = "#A9A9A9";
                    // Clears the filter, so ExecuteDataLoad sends null as the event type for this
                    // tab.
                    APIEventType = null;
                    // Called after APIEventType is assigned, so a load that reads the field picks
                    // up the new tab.
                    LoadFirstPageWithCurrentParams();
                }
                this.RaisePropertyChanged("IsAllTabChecks");
            }
        }
        /// <summary>
        /// Filter sent with each load request: null for the All tab, or one of the five fixed names
        /// assigned by the other tab setters.
        /// </summary>
        private String APIEventType;
        private Boolean isBanquetChecks = false;
        public Boolean IsBanquetChecks
        {
            get { return isBanquetChecks; }
            set
            {
                isBanquetChecks = value;
                // Same cascade as IsAllTabChecks. Example: selecting Banquet stores false in the
                // other five flags and raises their notifications, greys their colours, sets
                // "Banquet" and reloads once.
                if (isBanquetChecks == true)
                {
                    IsAllTabChecks = false;                   
                    IsGolfOutingChecks = false;
                    IsGolfLeagueChecks = false;
                    IsActivityOutingChecks = false;
                    IsActivityLeagueChecks = false;
                    BanquetForegroundColor = "#FF262676";
                    AllTabForegroundColor = "#A9A9A9";
                    GolfOutingForegroundColor = "#A9A9A9";
                    GolfLeagueForegroundColor = "#A9A9A9";
                    ActivityOutingForegroundColor = "#A9A9A9";
                    ActivityLeagueForegroundColor = "#A9A9A9";
                    APIEventType = "Banquet";
                    LoadFirstPageWithCurrentParams();
                }
                this.RaisePropertyChanged("IsBanquetChecks");
            }
        }
        private Boolean isGolfOutingChecks = false;
        public Boolean IsGolfOutingChecks
        {
            get { return isGolfOutingChecks; }
            set
            {
                isGolfOutingChecks = value;
                if (isGolfOutingChecks == true)
                {
                    IsBanquetChecks = false;
                    IsAllTabChecks = false;                    
                    IsGolfLeagueChecks = false;
                    IsActivityOutingChecks = false;
                    IsActivityLeagueChecks = false;                    
                    GolfOutingForegroundColor = "#FF262676";
                    AllTabForegroundColor = "#A9A9A9";
                    BanquetForegroundColor = "#A9A9A9";
                    GolfLeagueForegroundColor = "#A9A9A9";
                    ActivityOutingForegroundColor = "#A9A9A9";
                    ActivityLeagueForegroundColor = "#A9A9A9";
                    APIEventType = "GolfOuting";
                    LoadFirstPageWithCurrentParams();
                }
                this.RaisePropertyChanged("IsGolfOutingChecks");
            }
        }
        private Boolean isGolfLeagueChecks = false;
        public Boolean IsGolfLeagueChecks
        {
            get { return isGolfLeagueChecks; }
            set
            {
                isGolfLeagueChecks = value;
                if (isGolfLeagueChecks == true)
                {
                    IsBanquetChecks = false;
                    IsGolfOutingChecks = false;
                    IsAllTabChecks = false;
                    IsActivityOutingChecks = false;
                    IsActivityLeagueChecks = false;
                    GolfLeagueForegroundColor = "#FF262676";
                    AllTabForegroundColor = "#A9A9A9";
                    BanquetForegroundColor = "#A9A9A9";
                    GolfOutingForegroundColor = "#A9A9A9";
                    ActivityOutingForegroundColor = "#A9A9A9";
                    ActivityLeagueForegroundColor = "#A9A9A9";
                    APIEventType = "GolfLeague";
                    LoadFirstPageWithCurrentParams();
                }
                this.RaisePropertyChanged("IsGolfLeagueChecks");
            }
        }
        private Boolean isActivityOutingChecks = false;
        public Boolean IsActivityOutingChecks
        {
            get { return isActivityOutingChecks; }
            set
            {
                isActivityOutingChecks = value;
                if (isActivityOutingChecks == true)
                {
                    IsBanquetChecks = false;
                    IsGolfOutingChecks = false;
                    IsGolfLeagueChecks = false;
                    IsAllTabChecks = false; 
                    IsActivityLeagueChecks = false;
                    ActivityOutingForegroundColor = "#FF262676";
                    AllTabForegroundColor = "#A9A9A9";
                    BanquetForegroundColor = "#A9A9A9";
                    GolfOutingForegroundColor = "#A9A9A9";
                    GolfLeagueForegroundColor = "#A9A9A9";
                    ActivityLeagueForegroundColor = "#A9A9A9";
                    APIEventType = "ActivityOuting";
                    LoadFirstPageWithCurrentParams();
                }
                this.RaisePropertyChanged("IsActivityOutingChecks");
            }
        }
        private Boolean isActivityLeagueChecks = false;
        public Boolean IsActivityLeagueChecks
        {
            get { return isActivityLeagueChecks; }
            set
            {
                isActivityLeagueChecks = value;
                if (isActivityLeagueChecks == true)
                {
                    IsBanquetChecks = false;
                    IsGolfOutingChecks = false;
                    IsGolfLeagueChecks = false;
                    IsActivityOutingChecks = false;
                    IsAllTabChecks = false;
                    ActivityLeagueForegroundColor = "#FF262676";
                    AllTabForegroundColor = "#A9A9A9";
                    BanquetForegroundColor = "#A9A9A9";
                    GolfOutingForegroundColor = "#A9A9A9";
                    GolfLeagueForegroundColor = "#A9A9A9";
                    ActivityOutingForegroundColor = "#A9A9A9";
                    APIEventType = "ActivityLeague";
                    LoadFirstPageWithCurrentParams();
                }
                this.RaisePropertyChanged("IsActivityLeagueChecks");
            }
        }

        /// <summary>
        /// Each tab colour is a hex colour string. The selected tab gets "#FF262676" and every
        /// other tab gets "#A9A9A9"; the tab setters keep exactly one tab highlighted.
        /// </summary>
        private String allTabForegroundColor = "#FF262676";
        public String AllTabForegroundColor
        {
            get
            {
                return allTabForegroundColor;
            }
            set
            {
                allTabForegroundColor = value;
                this.RaisePropertyChanged("AllTabForegroundColor");
            }
        }
        private String banquetForegroundColor = "#A9A9A9";
        public String BanquetForegroundColor
        {
            get
            {
                return banquetForegroundColor;
            }
            set
            {
                banquetForegroundColor = value;
                this.RaisePropertyChanged("BanquetForegroundColor");
            }
        }
        private String golfOutingForegroundColor = "#A9A9A9";
        public String GolfOutingForegroundColor
        {
            get
            {
                return golfOutingForegroundColor;
            }
            set
            {
                golfOutingForegroundColor = value;
                this.RaisePropertyChanged("GolfOutingForegroundColor");
            }
        }
        private String golfLeagueForegroundColor = "#A9A9A9";
        public String GolfLeagueForegroundColor
        {
            get
            {
                return golfLeagueForegroundColor;
            }
            set
            {
                golfLeagueForegroundColor = value;
                this.RaisePropertyChanged("GolfLeagueForegroundColor");
            }
        }

        private String activityOutingForegroundColor = "#A9A9A9";
        public String ActivityOutingForegroundColor
        {
            get
            {
                return activityOutingForegroundColor;
            }
            set
            {
                activityOutingForegroundColor = value;
                this.RaisePropertyChanged("ActivityOutingForegroundColor");
            }
        }
        private String activityLeagueForegroundColor = "#A9A9A9";
        public String ActivityLeagueForegroundColor
        {
            get
            {
                return activityLeagueForegroundColor;
            }
            set
            {
                activityLeagueForegroundColor = value;
                this.RaisePropertyChanged("ActivityLeagueForegroundColor");
            }
        }
        /// <summary>
        /// Commands are created here so they exist before any binding reads them.
        /// </summary>
        public DepartmentsViewModel()
        {
            InitCommand();
        }

        public ICommand AddEventTypeDepartmentCommand { get; set; }
        public ICommand DeleteCommand { get; set; }

        public void InitCommand()
        {
            // Sets the base-class isPaged field to false before the commands are built.
            isPaged = false;
            // Two different DelegateCommand types are used: Telerik's for Add, and Prism's generic
            // one for Delete so the grid row can be passed as the parameter.
            AddEventTypeDepartmentCommand = new Telerik.Windows.Controls.DelegateCommand(OnAddEventTypeDepartment);
            DeleteCommand = new DelegateCommand<object>(OnDeleteDepartment);
        }

        public override void ExecuteDataLoad()
        {
            // The spinner is shown before the request starts, and each branch of the callback
            // collapses it again.
            SpinnerVisibility = Visibility.Visible;
            Int64 ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            String EventType = APIEventType;
            // The request handle is kept in the base-class property. A request that ends as
            // aborted comes back through this same callback with ResponseStatus.Aborted.
            CurrentDataLoadRequestHandle = POSDataAccess.GetEventTypeDepartments(ClubId, EventType, delegate (IRestResponse xx)
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // On success the spinner is collapsed through the application dispatcher with
                    // BeginInvoke. The error branches below set it directly instead.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.SpinnerVisibility = Visibility.Collapsed;
                    }));

                    // The response body is parsed with Json.NET, and
                    // Record.EventTypeDepartmentRecord becomes the rows of the grid.
                    EventTypeDepartmentResponseBody bodyResult = JsonConvert.DeserializeObject<EventTypeDepartmentResponseBody>(xx.Content);

                    // The records are wrapped as plain objects, so later handlers receive untyped
                    // rows and have to convert them back to EventTypeDepartment.
                    DataSource = new ObservableCollection<Object>(bodyResult.Record.EventTypeDepartmentRecord);

                    ShowViewComponents();
                }
                else
                {
                    // An unauthorized response logs the user out, and nothing else is shown.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        this.SpinnerVisibility = Visibility.Collapsed;
                        return;
                    }
                    // An aborted request shows the view components again without an error message.
                    if (xx.ResponseStatus == ResponseStatus.Aborted)
                    {
                        ShowViewComponents();
                        this.SpinnerVisibility = Visibility.Collapsed;
                        return;
                    }
                    // Any other status gets the generic error message.
                    this.HandleUnprocessableResponseErrorMessage(true);
                    this.SpinnerVisibility = Visibility.Collapsed;
                }
            });
        }

        /// <summary>
        /// Opens the popup with a null item, which gives an empty form for a new record.
        /// After_Update is subscribed before the modal ShowDialog call, so a save made while the
        /// dialog is open reloads the grid. Exceptions from building or showing the window are
        /// reported through HandleExceptionErrorMessage.
        /// </summary>
        private void OnAddEventTypeDepartment(object obj)
        {
            try
            {
                AddEditEventTypeDepartmentPopupView newwindow = new AddEditEventTypeDepartmentPopupView(null, EventAggregator)
                {
                    Owner = App.Current.MainWindow
                };
                // The title is set on the popup's view model after construction, so the add form
                // gets this text.
                newwindow.viewModel.ScreenTitle = "ADD EVENT TYPE INSTRUCTION SET";

                newwindow.viewModel.AfterUpdate += After_Update;
                newwindow.ShowDialog();
            }
            catch (Exception ex)
            {
                this.HandleExceptionErrorMessage(true, ex);
            }
        }




        /// <summary>
        /// The grid row arrives as an untyped object. Serializing it to JSON and deserializing it
        /// as EventTypeDepartment copies its matching properties into a new instance, so the popup
        /// edits that copy and not the object held in DataSource. The grid shows saved changes only
        /// after the AfterUpdate reload.
        /// </summary>
        public override void OnViewEdit(object item)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();

            var departMent = js.Serialize(item);

            EventTypeDepartment departMentItems = js.Deserialize<EventTypeDepartment>(departMent);

            AddEditEventTypeDepartmentPopupView newwindow = new AddEditEventTypeDepartmentPopupView(departMentItems, EventAggregator)
            {
                Owner = App.Current.MainWindow
            };

            newwindow.viewModel.AfterUpdate += After_Update;
            newwindow.ShowDialog();
        }

        /// <summary>
        /// Shared by the add and edit popups: any update reloads the first page so the grid shows
        /// server state.
        /// </summary>
        private void After_Update(object sender, EventArgs e)
        {
            LoadFirstPageWithCurrentParams();
        }
        /// <summary>
        /// Converts the row with the same JSON round trip used for editing, so its Id and Title can
        /// be read as typed properties.
        /// </summary>
        private void OnDeleteDepartment(object item)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();

            var departMent = js.Serialize(item);

            EventTypeDepartment departMentItems = js.Deserialize<EventTypeDepartment>(departMent);
            DialogResult result;
            // Uses the Windows Forms MessageBox through the alias at the top of the file. Only Yes
            // sends the delete request; any other answer does nothing.
            result = MessageBox.Show("Are you sure, you want to remove the Instruction Set? ", "Delete Confirmation", MessageBoxButtons.YesNo);


            // The club id is read before the answer is checked, so it is read even when the user
            // declines.
            Int64 ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            if (result == DialogResult.Yes)
            {
                // The record's Id, the club and the record's Title are sent together to the delete
                // endpoint.
                POSDataAccess.DeleteEventTypeDepartment((long)departMentItems.Id, ClubId, departMentItems.Title,
                delegate (IRestResponse xx)
                {
                    // An OK response is read for its status. An expired session logs the user
                    // out, and any other failure shows the generic error.
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        ObjectResponseBody bodyResult = JsonConvert.DeserializeObject<ObjectResponseBody>(xx.Content);
                        // An OK response still carries its own status field. Status 1 means the
                        // delete succeeded: the grid reloads and the server's message is shown.
                        // Any other status shows the server's message and leaves the grid
                        // unchanged.
                        if (bodyResult.Status != 1)
                        {
                            AlertManager.ShowAlert(bodyResult.Message);
                        }
                        else
                        {
                            LoadFirstPageWithCurrentParams();
                            AlertManager.ShowAlert(bodyResult.Message);
                        }
                    }
                    else if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        this.HandleUnprocessableResponseErrorMessage(true);
                    }
                });
            }
        }
    }
}
