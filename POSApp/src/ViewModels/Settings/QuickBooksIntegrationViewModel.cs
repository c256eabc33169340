/*
 * A view model for the QuickBooks integration screen that navigates sub-views into the
 * QuickBookIntegration region. Its commands take a view name as a parameter. Choosing the sync
 * view first opens a QuickBooks Desktop connection and requests that the club's QuickBooks Online
 * account be disconnected. Only then does it navigate; if the connection fails, an error box is
 * shown instead. ViewLoaded navigates to the starting view only once per instance, and a new
 * instance is created for each import.
 */
using POSApp.Models;
using POSApp.App_Code;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using RestSharp;
using POSApp.Data.Repository;
using Microsoft.Practices.Prism;
using log4net;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using System.Net;
using System.Windows;
namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Represents the QuickBooksIntegration View Model.
    /// </summary>
    [Export(typeof(ViewModels.Settings.QuickBooksIntegrationViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class QuickBooksIntegrationViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region [Properties]

        /// <summary>
        /// Quickbooks section changed command section changed command
        /// </summary>
        public ICommand SectionChangedCommand { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }

        #endregion

        #region [Private Variables]

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(QuickBooksIntegrationViewModel));
        private bool IsViewLoaded { get; set; }

        #endregion

        #region [Constructor]

        /// <summary>
        /// Initializes a new instance of the <see cref="QuickBooksIntegrationViewModel"/> class.
        /// </summary>
        [ImportingConstructor()]
        public QuickBooksIntegrationViewModel()
        {
            // Both commands take an object parameter whose string form is the view name passed to
            // DoNavigateToView.
            this.SectionChangedCommand = new DelegateCommand<object>(this.SectionChanged);
            this.ViewLoadedCommand = new DelegateCommand<object>(this.ViewLoaded);
        }

        #endregion


        #region [Methods]

        /// <summary>
        /// This function to change current displayed section;
        /// </summary>
        /// <param name="prm"></param>
        private void SectionChanged(object prm)
        {
            // Only the sync view needs a live desktop connection. Every other section name
            // navigates directly.
            if (prm?.ToString() == "Views.Settings.SyncWithQuickBooksView")
            {
                //Check the connection with Quickbooks
                if (GlobalClass.OpenQuickBooksDesktopConnection())
                {
                    // The disconnect request is started before navigating, and its result arrives
                    // through the callback, so navigation does not wait for it.
                    OnDisconnectQBOnline();
                    this.DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.QuickBookIntegration.ToString());
                }
                else
                {
                    MessageBox.Show("Failed to establish connection with Quickbooks.", "Fairway Desk QuickBooks Connection", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            else
            {
                this.DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.QuickBookIntegration.ToString());
            }
        }

        /// <summary>
        /// QuickBooks Online Account Disconnect
        /// </summary>
        public void OnDisconnectQBOnline()
        {
            try
            {
                // Data for the disconnect request is taken from DataAccess.GetClub().ClubId, not
                // from this object.
                ClubIntegratedApplication<long> objClubIntegratedApplication = new ClubIntegratedApplication<long>(ApplicationData.Instance.SelectedCourse.Club.ClubId);
                POSDataAccess.DisconnectQBOnline(DataAccess.GetClub().ClubId, (xx =>
                {
                    // A 401 ends the callback silently, with no message and no error handling.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // The response is parsed on the UI thread. A body that deserializes to
                            // null, or a status other than 1, shows nothing.
                            QBODisconnectResponse objQBODisconnectResponse = JsonConvert.DeserializeObject<QBODisconnectResponse>(xx.Content);
                            if (objQBODisconnectResponse != null)
                            {
                                if (objQBODisconnectResponse.Status == 1)
                                {
                                    MessageBox.Show("QuickBooks Online account disconnected.", "QuickBooks Online", MessageBoxButton.OK, MessageBoxImage.Information);
                                }
                            }
                        }));
                    }
                    else
                    {
                        // Every status other than 200 and 401 goes to the shared error handler.
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                }));
            }
            catch (Exception e)
            {
                // Exceptions thrown within this try are logged with their message and not
                // rethrown.
                logger.Error("Error in QuickBooks Online account disconnect" + e.Message, e);
            }
        }

        /// <summary>
        /// On Tab Quickbooks Control loaded
        /// </summary>
        /// <param name="prm"></param>
        private void ViewLoaded(object prm)
        {
            // The flag makes later Loaded events of the same instance skip navigation, so a
            // sub-view the user already chose is not replaced.
            if (!this.IsViewLoaded)
            {
                this.DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.QuickBookIntegration.ToString());
                this.IsViewLoaded = true;
            }
        }
        #endregion

        #region "IPartImportsSatisfiedNotification"

        /// <summary>
        /// Executed when all imports are satisfied.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }

        #endregion
    }
}
