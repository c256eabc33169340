/*
 * Collects a floor plan template title from the bound view and sends it to the server as a new
 * record when SaveCommand runs. The constructor wires both commands through InitCommand.
 * OnSaveCommand checks the title, raises IsBusy and passes an anonymous payload and a response
 * callback to POSDataAccess.SaveFloorPlanTemplate. On HTTP 200 the callback moves to the UI
 * dispatcher and reads the Status and Message fields of the JSON body. When Status is 1 it raises
 * AfterAddFloorPlanTitle with the saved template; a 401 logs the user out and any other status
 * shows a generic error.
 */
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Telerik.Windows.Controls;
using System.Collections.ObjectModel;
using POSApp.Data.DataModels;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// MEF exports the class under its own concrete type, so importers must ask for
    /// AddFloorPlanTemplateViewModel rather than ViewModelBase.
    /// </summary>
    [Export(typeof(AddFloorPlanTemplateViewModel))]
    public class AddFloorPlanTemplateViewModel : ViewModelBase
    {
        #region ICommand
        public ICommand ViewLoadedCommand { get; set; }
        /// <summary>
        /// Runs OnSaveCommand; the command parameter the view passes is ignored by the handler.
        /// </summary>
        public ICommand SaveCommand { get; set; }

        #endregion

        #region Objects
        private bool isBusy;
        private string floorPlanTemplateName;
        /// <summary>
        /// Holds the template the server returns after a successful save; this object is passed as
        /// the sender of AfterAddFloorPlanTitle.
        /// </summary>
        private GF_FloorPlanTemplate floorPlanTemplateTitle;
        private ObservableCollection<FloorPlanTemplate> floorPlanTemplates;
        #endregion

        #region Properties

        /// <summary>
        /// True while a request is in flight. The setter raises PropertyChanged on every
        /// assignment, even when the value does not change.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;

                RaisePropertyChanged("IsBusy");
            }
        }

        public string FloorPlanTemplateName
        {
            get { return floorPlanTemplateName; }
            set
            {
                floorPlanTemplateName = value;

                RaisePropertyChanged("FloorPlanTemplateName");
            }
        }

        public GF_FloorPlanTemplate FloorPlanTemplateTitle
        {
            get { return floorPlanTemplateTitle; }
            set
            {
                floorPlanTemplateTitle = value;
                RaisePropertyChanged("FloorPlanTemplateTitle");
            }
        }

        private bool isSaveEnable = true;

        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set
            {
                isSaveEnable = value;

                RaisePropertyChanged("IsSaveEnable");
            }
        }



        public ObservableCollection<FloorPlanTemplate> FloorPlanTemplates
        {
            get { return floorPlanTemplates; }
            set
            {
                floorPlanTemplates = value;
                RaisePropertyChanged("FloorPlanTemplates");
            }
        }
        #endregion

        #region Constructor
        public AddFloorPlanTemplateViewModel()
        {

            // Allocated here so bindings start with an empty collection rather than null.
            FloorPlanTemplates = new ObservableCollection<FloorPlanTemplate>();

            InitCommand();
        }


        #endregion

        /// <summary>
        /// Raised on the UI thread only after a response whose Status is 1. The sender argument is
        /// the saved GF_FloorPlanTemplate, not this view model, and the EventArgs argument is null.
        /// </summary>
        public event EventHandler AfterAddFloorPlanTitle;


        #region Private Methods
        private void InitCommand()
        {
            // No CanExecute delegate is supplied, so the DelegateCommand wrappers report both
            // commands as always executable.
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            SaveCommand = new DelegateCommand(OnSaveCommand);
        }

        private void OnViewLoaded(object obj)
        {


        }

        private void OnSaveCommand(object obj)
        {
            try
            {
                IsSaveEnable = true;
                // Checks the backing field: null and empty titles are rejected, but a
                // whitespace-only title such as three spaces passes and is sent.
                if (string.IsNullOrEmpty(floorPlanTemplateName))
                {
                    MessageBox.Show("Plese Enter Title", "Golfer");
                    IsSaveEnable = true;
                    return;
                }
                IsBusy = true;

                // Id is always sent as 0. ClubID is read through the selected course, so a null
                // SelectedCourse or Club throws here and is handled by the catch below.
                POSDataAccess.SaveFloorPlanTemplate(new
                {
                    Id = 0,
                    ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    Title = FloorPlanTemplateName
                }, delegate (RestSharp.IRestResponse xx)
                {

                    // Any status other than 200 or 401 goes to the generic error handler below,
                    // which also clears IsBusy.
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK || xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else
                        {
                            // BeginInvoke queues the work on the UI dispatcher and returns at
                            // once, so the property changes, alerts and event run on the UI
                            // thread. Exceptions thrown inside the queued action are outside this
                            // method's try block.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                IsBusy = false;
                                JObject jObject = JObject.Parse(xx.Content);
                                // Status is read as text and parsed as a long. For example,
                                // {"Status":1,"Message":"Saved"} gives status 1 and message
                                // "Saved"; a missing token or a non-numeric value throws.
                                long status = long.Parse(jObject.SelectToken("Status").Value<JValue>().ToString());
                                string message = jObject.SelectToken("Message").Value<JValue>().ToString();
                                // Status 1 is shown as an alert. Any other value goes to
                                // HandleResponseMessage and skips the success block below.
                                if (status == (long)1)
                                    AlertManager.ShowAlert(message);
                                else
                                    HandleResponseMessage(message);
                                if (status == 1)
                                {
                                    // The same body is deserialized a second time into the typed
                                    // response so that Record can be read.
                                    GF_FloorPlanTemplate.SaveFloorPlanResponseBody saveFloorPlanResponseBody = JsonConvert.DeserializeObject<GF_FloorPlanTemplate.SaveFloorPlanResponseBody>(xx.Content);
                                    // An empty template is assigned first, so subscribers still
                                    // receive a non-null object when Record is null.
                                    FloorPlanTemplateTitle = new GF_FloorPlanTemplate();
                                    if (saveFloorPlanResponseBody.Record != null)
                                    {
                                        FloorPlanTemplateTitle = saveFloorPlanResponseBody.Record.FloorPlanTemplate;
                                    }
                                    if (AfterAddFloorPlanTitle != null)
                                        AfterAddFloorPlanTitle(this.FloorPlanTemplateTitle, null);
                                    IsBusy = false;
                                }

                            }));

                        }
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage();
                        IsBusy = false;

                        IsSaveEnable = true;

                    }

                });
            }
            catch (Exception ex)
            {
                // Reached only by failures in the synchronous part, such as the course lookup or
                // an exception thrown by SaveFloorPlanTemplate itself.
                MessageBox.Show(ex.Message, "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                IsSaveEnable = true;
            }

        }

        #region Events


        #endregion
        #endregion
    }
}
