/*
 * Loads and saves one club's Aptech integration settings for a settings view, using POSDataAccess.
 * When the view reports that it has loaded, a blank record that carries the selected club's id is
 * bound first. The server's record replaces it when one comes back. Saving checks the client base
 * URL, posts the record's fields with the club id, and on success fetches the settings again so
 * the view shows what the server stored. IsBusy is set before each request and cleared in each
 * branch of that request's callback.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using RestSharp;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;

using Telerik.Windows.Controls;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.Repository;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using System.Net;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared creation means MEF builds a new instance for each import, so every view gets its
    /// own record and busy state.
    /// </summary>
    [Export(typeof(AptechIntegrationViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AptechIntegrationViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Variable Declaration
        private bool isBusy;

        /// <summary>
        /// The record the view edits. ViewLoaded seeds it, the fetch callback replaces it, and
        /// SaveAptech reads its fields to build the request.
        /// </summary>
        AptechIntegration aptechIntegrationRec;
        private string aptechAPIBaseURL;
        private string aptechAPILoginUserName;
        private string aptechAPILoginPassword;
        private DateTime createdAt;
        private DateTime updatedAt;

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveAptechCommand { get; set; }

        #endregion

        #region View Model Property
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public AptechIntegration AptechIntegrationRec
        {
            get => aptechIntegrationRec;
            set
            {
                aptechIntegrationRec = value;
                RaisePropertyChanged("AptechIntegrationRec");
            }
        }

        public string AptechAPIBaseURL
        {
            get => aptechAPIBaseURL;
            set
            {
                aptechAPIBaseURL = value;
                RaisePropertyChanged("AptechAPIBaseURL");
            }
        }

        public string AptechAPILoginUserName
        {
            get => aptechAPILoginUserName;
            set
            {
                aptechAPILoginUserName = value;
                RaisePropertyChanged("AptechAPILoginUserName");
            }
        }

        public string AptechAPILoginPassword
        {
            get => aptechAPILoginPassword;
            set
            {
                aptechAPILoginPassword = value;
                RaisePropertyChanged("AptechAPILoginPassword");
            }
        }

        public DateTime CreatedAt
        {
            get => createdAt;
            set
            {
                createdAt = value;
                RaisePropertyChanged("CreatedAt");
            }
        }

        public DateTime UpdatedAt
        {
            get => updatedAt;
            set
            {
                updatedAt = value;
                RaisePropertyChanged("UpdatedAt");
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// This only wires the commands. No data is requested until the view runs
        /// ViewLoadedCommand.
        /// </summary>
        [ImportingConstructor]
        public AptechIntegrationViewModel()
        {
            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
            this.SaveAptechCommand = new DelegateCommand(this.SaveAptech);
        }
        #endregion

        #region Events

        /// <summary>
        /// The fresh record with the club id keeps the bound form non-null and tied to the right
        /// club while the request is running. If no record comes back, this blank one stays.
        /// </summary>
        void ViewLoaded()
        {
            AptechIntegrationRec = new AptechIntegration();
            aptechIntegrationRec.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
             IsBusy = true;
            GetAptechSettingByClubId();

        }
        
        #endregion

        #region Methods
        /// <summary>
        /// On HTTP 200 the body is parsed as an AptechResponse. If Status is 1, the record is
        /// replaced only when Record is non-null, so a club with no saved settings keeps the blank
        /// seed. Any other Status shows the server's Message. A non-200 reply only clears IsBusy
        /// and shows no alert.
        /// </summary>
        void GetAptechSettingByClubId()
        {
            POSDataAccess.GetAptechIntegration(ApplicationData.Instance.SelectedCourse.Club.ClubId, async xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    AptechResponse AptechObj = JsonConvert.DeserializeObject<AptechResponse>(xx.Content);

                    if (AptechObj.Status == 1)
                    {
                        if (AptechObj.Record != null)
                        {
                            AptechIntegrationRec = AptechObj.Record.aptechIntegration;
                        }
                        IsBusy = false;

                    }
                    else
                    {
                        IsBusy = false;
                        AlertManager.ShowAlert(AptechObj.Message);
                    }

                }
                else
                {
                    IsBusy = false;
                }
            });

        }

        /// <summary>
        /// The client base URL is checked before IsBusy is set, so a blank or whitespace value
        /// returns at once and leaves the busy state untouched.
        /// </summary>
        void SaveAptech()
        {
            if (string.IsNullOrWhiteSpace(AptechIntegrationRec.AptechClientBaseUrl))
            {
                AlertManager.ShowAlert("AptechClientBaseUrl is required");
                return;
            }

            IsBusy = true;

            // The payload takes its values from AptechIntegrationRec, not from this class's own
            // string properties. ClubId is converted to a 64-bit integer with Convert.ToInt64.
            POSDataAccess.SaveAptechIntegration(new
                                {ClubId= Convert.ToInt64(ApplicationData.Instance.SelectedCourse.Club.ClubId),
                                    AptechAPIBaseURL=AptechIntegrationRec.AptechAPIBaseURL,
                                    AptechAPILoginUserName = AptechIntegrationRec.AptechAPILoginUserName,
                                    AptechAPILoginPassword = AptechIntegrationRec.AptechAPILoginPassword,
                                    AptechClientBaseUrl = AptechIntegrationRec.AptechClientBaseUrl
                                }, xx =>
            {
                // This is cleared first so that every outcome below, success or failure, ends the
                // busy state.
                IsBusy = false;

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    AptechResponse AptechObj = JsonConvert.DeserializeObject<AptechResponse>(xx.Content);

                    if (AptechObj.Status == 1)
                    {
                        // The settings are fetched again before the success alert so the view
                        // picks up what the server actually saved.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            GetAptechSettingByClubId();
                            AlertManager.ShowAlert("Aptech Integration Settings have been saved successfully.");
                        }));
                    }
                    else
                    {
                        AlertManager.ShowAlert(AptechObj.Message);
                    }
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert("Something went wrong");
                    }));
                }
            });

        }
        #endregion

        #region Implement IPartImportsSatisfiedNotification interface

        public void OnImportsSatisfied() { }

        #endregion
    }
}
