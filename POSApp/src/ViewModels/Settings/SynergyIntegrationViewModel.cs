using log4net;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.App_Code;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// This class represents a Synergy Integration ViewModel 
    /// </summary>
    [Export(typeof(SynergyIntegrationViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SynergyIntegrationViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Properties

        /// <summary>
        /// The logger
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(SynergyIntegrationViewModel));

        /// <summary>
        /// This property represents instance of ICommand
        /// </summary>
        public ICommand SectionChangedCommand { get; set; }

        /// <summary>
        /// This property represents object of IRegionManager to be used in the ViewModel
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// This property represents reference of IServiceLocator 
        /// </summary>
        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// This property represents reference of IEventAggregator.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// This property represents the view loaded command
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// This property represents the flag if view is loaded once.
        /// </summary>
        private bool IsViewLoaded { get; set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        [ImportingConstructor]
        public SynergyIntegrationViewModel()
        {
            // Both commands take the target view name as an object parameter and use its string
            // form.
            this.SectionChangedCommand = new DelegateCommand<object>(this.SectionChanged);
            this.ViewLoadedCommand = new DelegateCommand<object>(this.ViewLoaded);

        }

        #endregion Constructor

        #region Private Methods

        /// <summary>
        /// The method triggers the navigation to a section view
        /// </summary>
        /// <param name="prm">The prm.</param>
        private void SectionChanged(object prm)
        {
            //Load the view when user clicks on it
            if (prm?.ToString() == "Views.Settings.SyncWithQuickBooksView")
            {
                // The desktop connection must open before anything else. On failure the user stays
                // on the current section and the online account is left connected.
                if (!GlobalClass.OpenQuickBooksDesktopConnection())
                {
                    MessageBox.Show("Failed to establish connection with Quickbooks.", "Fennotra Synergy QuickBooks Connection", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                // The online disconnect is sent without waiting for its response, so navigation
                // below goes ahead whether or not the disconnect succeeds.
                OnDisconnectQBOnline();
                // Desktop sync opens in its own region, while every other section opens in the
                // integration region below.
                DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.QuickBookIntegration.ToString());
                return;
            }
            DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.SynergyIntegration.ToString());
        }

        #region Rest Method

        /// <summary>
        /// Disconnect QuickBooksOnline
        /// </summary>
        /// <returns></returns>
        public void OnDisconnectQBOnline()
        {
            try
            {
                // The club id here comes from the data layer, not from the selected course used by
                // the settings screen.
                POSApp.Data.Repository.POSDataAccess.DisconnectQBOnline(DataAccess.GetClub().ClubId,
                (xx) =>
                {
                    // A 401 here returns silently, with no logout and no message, unlike the
                    // settings saves.
                    if (xx.StatusCode.Equals(HttpStatusCode.Unauthorized))
                    {
                        return;
                    }
                    if (xx.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        // The confirmation appears only when the body parses and Status is 1; any
                        // other 200 response shows nothing.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            QBODisconnectResponse response = JsonConvert.DeserializeObject<QBODisconnectResponse>(xx.Content);
                            if (response != null && response.Status == 1)
                            {
                                MessageBox.Show("QuickBooks Online account disconnected.", "QuickBooks Online", MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                        }));
                        return;
                    }
                    // Reached for every status other than 401 and 200.
                    HandleUnprocessableResponseErrorMessage(true, null);
                });
            }
            catch (Exception exception)
            {
                // This catch covers only exceptions raised while the request is being started.
                // Exceptions thrown inside the response callback are not caught here.
                logger.Error("Error in QuickBooks Online account disconnect" + exception.Message, exception);
            }
        }
        #endregion

        /// <summary>
        /// This method navigates to the specified view the first time the view is loaded
        /// </summary>
        /// <param name="prm">The prm.</param>
        private void ViewLoaded(object prm)
        {
            //Load the view specified
            if (!IsViewLoaded)
            {
                // Navigation happens only on the first load, so reloading the view keeps the
                // section the user picked instead of resetting to the default one.
                DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.SynergyIntegration.ToString());
                this.IsViewLoaded = true;
            }
        }

        /// <summary>
        /// Called when [imports satisfied].
        /// </summary>
        public void OnImportsSatisfied()
        {

        }

        #endregion Private Methods
    }
}
