/*
 * Loads, saves and exports a club's integration settings. ViewLoaded puts an empty record carrying
 * the selected club id in place, and GetTelviroIntegrationByClubId then replaces it with the
 * server's record when one is returned. Saving sends only the club id and the IsEnable flag and,
 * on success, refetches the record on the UI dispatcher. The sync command posts SyncDate and the
 * course id to the export endpoint and reports the outcome in a message box. The nested classes
 * define the shape that the export reply is deserialized into.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// With the NonShared creation policy, every MEF import gets its own instance, so the loaded
    /// record and SyncDate belong to a single view.
    /// </summary>
    [Export(typeof(TelviroIntegrationViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TelviroIntegrationViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Command

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveTelviroIntegrationCommand { get; set; }
        public ICommand SyncWithMedalliaCommand { get; set; }
        #endregion

        #region Properties
        private Boolean isBusy;
        /// <summary>
        /// Set true at the start of each request and cleared in that request's callback.
        /// </summary>
        public Boolean IsBusy
        {
            get { return isBusy; }
            set { this.isBusy = value; base.RaisePropertyChanged("IsBusy"); }
        }

        private TelviroIntegration telviroIntegrationRec;
        public TelviroIntegration TelviroIntegrationRec
        {
            get { return telviroIntegrationRec; }
            set { telviroIntegrationRec = value; base.RaisePropertyChanged("TelviroIntegrationRec"); }
        }

        private Boolean isDeleted;
        public Boolean IsDeleted
        {
            get { return isDeleted; }
            set { this.isDeleted = value; base.RaisePropertyChanged("isDeleted"); }
        }


        private Boolean isEnable;
        public Boolean IsEnable
        {
            get { return isEnable; }
            set { this.isEnable = value; base.RaisePropertyChanged("IsEnable"); }
        }

        private long clubId;
        public long ClubId
        {
            get { return clubId; }
            set { this.clubId = value; base.RaisePropertyChanged("ClubId"); }
        }
        private DateTime createdAt;
        public DateTime CreatedAt
        {
            get { return createdAt; }
            set { this.createdAt = value; base.RaisePropertyChanged("CreatedAt"); }
        }
        private DateTime updatedAt;
        public DateTime UpdatedAt
        {
            get { return updatedAt; }
            set { this.updatedAt = value; base.RaisePropertyChanged("UpdatedAt"); }
        }
        /// <summary>
        /// Defaults to the moment the view model is created; the sync call sends this value as the
        /// export date.
        /// </summary>
        private DateTime syncDate = DateTime.Now;
        public DateTime SyncDate
        {
            get { return syncDate; }
            set { this.syncDate = value; base.RaisePropertyChanged("SyncDate"); }
        }

        #endregion
        #region Constructor
        [ImportingConstructor]
        public TelviroIntegrationViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SaveTelviroIntegrationCommand = new DelegateCommand(SaveTelviroIntegration);
            SyncWithMedalliaCommand = new DelegateCommand(SyncWithMedallia);
        }


        #endregion

        #region Helper Methods

        private void ViewLoaded()
        {
            // A new record is put in place before the fetch, so bindings to TelviroIntegrationRec
            // have an object while the request is pending; its ClubId comes from the selected
            // club.
            TelviroIntegrationRec = new TelviroIntegration();
            telviroIntegrationRec.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            IsBusy = true;
            GetTelviroIntegrationByClubId();
        }

        //Function to get Telviro Integration Details
        private void GetTelviroIntegrationByClubId()
        {
            POSDataAccess.GetTelviroIntegration(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                //Ok Response
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    TelviroIntegrationResponse response = JsonConvert.DeserializeObject<TelviroIntegrationResponse>(xx.Content);
                    // Status 1 with a null Record keeps the placeholder record, and Status 1 with
                    // a Record swaps in its kempeIntegration member. Any other Status shows the
                    // server's Message as an alert.
                    if (response.Status == 1)
                    {
                        if (response.Record != null)
                        {
                            TelviroIntegrationRec = response.Record.kempeIntegration;
                        }
                        IsBusy = false;
                    }                                      
                    else
                    {
                        IsBusy = false;
                        AlertManager.ShowAlert(response.Message);
                    }
                }
                else
                {
                    IsBusy = false;
                }
            });
        }

        //Function to save telviro integration Details
        private void SaveTelviroIntegration()
        {
            IsBusy = true;
            // Only the club id and the IsEnable flag of the current record are sent, and ClubId is
            // converted to Int64 for the request.
            POSDataAccess.SaveTelviroIntegration(new { ClubId = Convert.ToInt64(ApplicationData.Instance.SelectedCourse.Club.ClubId), IsEnable = TelviroIntegrationRec.IsEnable }, xx =>
            {
                // The busy flag is cleared as soon as any reply arrives, before its status is
                // examined.
                IsBusy = false;
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    TelviroIntegrationResponse response = JsonConvert.DeserializeObject<TelviroIntegrationResponse>(xx.Content);
                    if (response.Status == 1)
                    {
                        // On success the record is refetched on the UI dispatcher, so the view
                        // shows what the server stored, and then a success alert is shown.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            GetTelviroIntegrationByClubId();
                            AlertManager.ShowAlert("Success");
                        }));
                    }
                    else
                    {
                        AlertManager.ShowAlert(response.Message);
                    }
                }
                else
                {
                    // A non-200 reply shows a generic alert through Telerik's RadWindow, invoked
                    // on the UI dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Telerik.Windows.Controls.RadWindow.Alert("Something went wrong");
                    }));
                }
            });
        }


        public void SyncWithMedallia()
        {
            IsBusy = true;
            // The course id comes from App.CourseId as text; long.Parse throws FormatException if
            // that text is not a number, before any request is made.
            POSDataAccess.ExportTelviroMedalliaData(SyncDate, long.Parse(App.CourseId), xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var response = JsonConvert.DeserializeObject<TelviroMedalliaResponseBody>(xx.Content);
                        // Any positive Status counts as success here, so Status 2 reports success
                        // just as Status 1 does; zero or a negative value shows the server's
                        // Message instead.
                        if(response.Status > 0)
                        {
                            MessageBox.Show("Sync With Medallia Successfull.");
                        }
                        else
                        {
                            MessageBox.Show(response.Message);
                        }                       
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
                IsBusy = false;
            });
        }

        public void OnImportsSatisfied()
        {
           
        }

        #endregion

        #region Inner Classes

        /// <summary>
        /// Shape the export reply is deserialized into: Status and Message decide which message box
        /// appears, and Record holds the exported rows.
        /// </summary>
        public class TelviroMedalliaResponseBody
        {
            public List<TelviroMedalliaResponse> Record { get; set; }
            public int Status { get; set; }
            public string Message { get; set; }

        }

        public class TelviroMedalliaResponse
        {
            public List<TelviroMedalliaData> TelviroMedalliaData { get; set; }

        }

        /// <summary>
        /// The property names are the JSON keys themselves, so Json.NET maps them without
        /// attributes; renaming one breaks that mapping.
        /// </summary>
        public class TelviroMedalliaData
        {
            public string first_name { get; set; }
            public string last_name { get; set; }
            public string email { get; set; }
            public string player_type { get; set; }
            public string tee_time_date { get; set; }
            public string start_time { get; set; }
            public string reservation_date { get; set; }
            public long reservation_id { get; set; }
            public string status { get; set; }
            public string property { get; set; }
            public string property_unique_code { get; set; }
            public string course_name { get; set; }
        }

        #endregion
    }
}
