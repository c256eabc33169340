/*
 * Backs a settings screen that loads and saves one integration record for the club of the
 * currently selected course. On view load, CapPetrolIntegrationRec is set to a blank record
 * carrying the club id, then replaced by the server's record when one comes back. Saving posts the
 * club id and the record's ClubUSGAId, and on success reloads the record so the bound view shows
 * what the server stored. IsBusy is set true when the view loads and when a save starts, and each
 * response branch sets it false. Both requests read the club from ApplicationData.Instance, so a
 * course with a club must be selected first.
 */
using Microsoft.Practices.Prism.Commands;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// With the NonShared policy, MEF creates a separate instance for each import, so each view
    /// gets its own record and busy state.
    /// </summary>
    [Export(typeof(CapPetrolIntegrationViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CapPetrolIntegrationViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Public Properties
        public ICommand ViewLoadedCommand { get; set; }

        public ICommand SaveCapPetrolCommand { get; set; }

        private bool isBusy;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged;
        /// the other properties follow the same pattern.
        /// </summary>
        public bool IsBusy
        {
            get { return this.isBusy; }
            set
            {
                this.isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }

        private CapPetrolIntegration capPetrolIntegrationRec;
        public CapPetrolIntegration CapPetrolIntegrationRec
        {
            get { return this.capPetrolIntegrationRec; }
            set
            {
                this.capPetrolIntegrationRec = value;
                this.RaisePropertyChanged("CapPetrolIntegrationRec");
            }
        }

        private string clubUSGAId;
        public string ClubUSGAId
        {
            get { return this.clubUSGAId; }
            set
            {
                this.clubUSGAId = value;
                this.RaisePropertyChanged("ClubUSGAId");
            }
        }

        private DateTime createdAt;
        public DateTime CreatedAt
        {
            get { return this.createdAt; }
            set
            {
                this.createdAt = value;
                this.RaisePropertyChanged("CreatedAt");
            }
        }

        private DateTime updatedAt;
        public DateTime UpdatedAt
        {
            get { return this.updatedAt; }
            set
            {
                this.updatedAt = value;
                this.RaisePropertyChanged("UpdatedAt");
            }
        }

        private bool isDeleted;
        public bool IsDeleted
        {
            get { return this.isDeleted; }
            set
            {
                this.isDeleted = value;
                this.RaisePropertyChanged("IsDeleted");
            }
        }
        #endregion

        #region Constructor
        [ImportingConstructor]
        public CapPetrolIntegrationViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SaveCapPetrolCommand = new DelegateCommand(SaveCapPetrol);
        }

        #endregion

        #region Private Method
        private void ViewLoaded()
        {
            // A blank record is set before the fetch so bindings have a non-null object, and Save
            // can still read ClubUSGAId if the server returns no record.
            CapPetrolIntegrationRec = new CapPetrolIntegration();
            capPetrolIntegrationRec.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            IsBusy = true;
            GetCapPetrolSettingByClubId();
        }

        private void GetCapPetrolSettingByClubId()
        {
            // Only an HTTP 200 response body is deserialized as a CapResponse; the callback
            // handles every other status separately.
            POSDataAccess.GetCapPetrolIntegration(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var result = Newtonsoft.Json.JsonConvert.DeserializeObject<CapResponse>(xx.Content);
                    // Status 1 is treated as success; a null Record on success leaves the blank
                    // record from ViewLoaded in place.
                    if (result.Status == 1)
                    {
                        if (result.Record != null)
                        {
                            CapPetrolIntegrationRec = result.Record.CapIntegration;
                        }
                        IsBusy = false;
                    }
                    else
                    {
                        IsBusy = false;
                        Common.AlertManager.ShowAlert(result.Message);
                    }
                }
                else
                {
                    // A non-200 load response clears the busy flag without an alert, so the form
                    // keeps whatever record it already held.
                    IsBusy = false;
                }
            });
        }
        private void SaveCapPetrol()
        {
            IsBusy = true;
            // The body sends clubId converted to a 64-bit integer, and takes the id from the bound
            // record, not from this class's ClubUSGAId property.
            POSDataAccess.SaveCapPetrolIntegration(new
            {
                clubId = Convert.ToInt64(ApplicationData.Instance.SelectedCourse.Club.ClubId),
                clubUSGAId = CapPetrolIntegrationRec.ClubUSGAId
            }, (xx) =>
            {
                // The flag is cleared before the response is inspected, so the busy state ends on
                // every outcome of a save.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var result = Newtonsoft.Json.JsonConvert.DeserializeObject<CapResponse>(xx.Content);
                    if (result.Status == 1)
                    {
                        // After a successful save, the reload and alert are queued on the
                        // application dispatcher, so the record is refreshed with the server's
                        // stored values.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            GetCapPetrolSettingByClubId();
                            Common.AlertManager.ShowAlert("Cap Patrol Saved Successfully");
                        }));
                    }
                    else
                    {
                        Common.AlertManager.ShowAlert(result.Message);
                    }
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Telerik.Windows.Controls.RadWindow.Alert("Something went wrong");
                    }));
                }
            });
        }
        #endregion

        #region Public Method
        public void OnImportsSatisfied()
        {

        }

        #endregion
    }
}
