/*
 * Edits the policy text of one reservation resource type and saves it through the data layer. The
 * constructor takes the dialog, an optional callback and the resource type, and seeds
 * PostContentXaml from the type's existing policies. SavePostCommand runs SaveResourcePolicies,
 * which writes the edited text and a UTC timestamp onto the held resource type and sends it. The
 * response callback closes the dialog and raises the callback on success, or shows an alert
 * otherwise.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels.Settings;
using POSApp.DialogWindows;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels {
    [Export(typeof(ActivityResourceTypeResourcePoliciesViewModel))]
    public class ActivityResourceTypeResourcePoliciesViewModel : ViewModelBase {
        /// <summary>
        /// Dialog window that is closed only after the server reports a successful save.
        /// </summary>
        ActivityResourceTypeResourcePolicies activityResourceTypeResourcePolicies;
        /// <summary>
        /// Raised with null sender and arguments after a successful save, so the caller can react
        /// to the change.
        /// </summary>
        EventHandler eventHandler { get; set; }
        public ICommand SavePostCommand { get; set; }
        byte[] fileBytes;
        string _postContentXaml;
        public ICommand OnLoadCommand { get; set; }
        public ReservationResourceType ReservationResourceTypes {
            get { return GetPropertyValue<ReservationResourceType>(); }
            set { SetPropertyValue(value); }
        }
        public ObservableCollection<ReservationResourceType> ReservationResourceTypeCollection {
            get {
                return GetPropertyValue<ObservableCollection<ReservationResourceType>>();
            }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// Bound policy text; setting it raises a change notification so the bound view refreshes.
        /// </summary>
        public string PostContentXaml {
            get {
                return _postContentXaml;
            }
            set {
                _postContentXaml = value; RaisePropertyChanged("PostContentXaml");
            }
        }
        private bool isBusy;
        public bool IsBusy {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        [ImportingConstructor]
        public ActivityResourceTypeResourcePoliciesViewModel(ActivityResourceTypeResourcePolicies _activityResourceTypeResourcePolicies, EventHandler _eventHandler, ReservationResourceType reservationResourceType) {
            ReservationResourceTypes = reservationResourceType;
            eventHandler = _eventHandler;
            activityResourceTypeResourcePolicies = _activityResourceTypeResourcePolicies;
            // When the type has no policies, PostContentXaml stays null, and a save without edits
            // writes null back.
            if (ReservationResourceTypes.ReservationPolicies != null)
            {
                PostContentXaml = ReservationResourceTypes.ReservationPolicies;
            }
            var ID = ReservationResourceTypes.ID;
            // The command parameter is ignored: SaveResourcePolicies always works on
            // ReservationResourceTypes from the constructor.
            SavePostCommand = new DelegateCommand<ReservationResourceType>(SaveResourcePolicies);
        }
        public void SaveResourcePolicies(ReservationResourceType reservationResourceType) {
            // The object is updated before the request is sent, so its fields hold the new values
            // whatever the server answers.
            ReservationResourceTypes.ReservationPolicies = PostContentXaml;
            ReservationResourceTypes.UpdatedAt = DateTime.UtcNow;
            POSApp.Data.Repository.POSDataAccess.SaveResourceType(ReservationResourceTypes, (restResponse) => {
                // A 401 logs the user out and stops without reading the response body.
                if (restResponse.StatusCode == HttpStatusCode.Unauthorized) {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                if (restResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Only a 200 OK body is parsed; any status other than 401 or 200 clears IsBusy
                    // and shows a generic message.
                    ReservationResourceTypeSaveResponse response = JsonConvert.DeserializeObject<ReservationResourceTypeSaveResponse>(restResponse.Content);
                    // Status 1 means success; any other value shows the server message and leaves
                    // the dialog open for another try.
                    if (response.Status == 1)
                    {
                        // Closing touches the window, so it is invoked on the application's UI
                        // dispatcher together with the success alert.
                        Application.Current.Dispatcher.Invoke(() => {
                            activityResourceTypeResourcePolicies.Close();
                            AlertManager.ShowAlert(response.Message, null, 2000);
                        });
                        // The callback runs only after the dialog has been closed.
                        if (eventHandler != null) {
                            eventHandler.Invoke(null, null);
                        }
                    }
                    else {
                        AlertManager.ShowAlert(response.Message, null, 2000);
                    }
                    IsBusy = false;
                }
                else
                {
                    AlertManager.ShowAlert("Unable to save the resource policies. Please try again.", null, 2000);
                    IsBusy = false;
                }
            });
        }
    }
}
