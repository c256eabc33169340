/*
 * View model behind the campaign-creation screen, whose only working action is going back. The
 * back command stores 1 under "CustomerView" in the app-wide App.LastViewNumberLookup and then
 * swaps the layout region's content for a CRMView. The region manager and service locator it
 * navigates with are MEF property imports, so they are set after the constructor has built the
 * commands. ViewLoaded and OnImportsSatisfied do nothing.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using POSApp.Events;
using POSApp.ViewModels;
using POSApp.Views;
using POSApp.Extensions;
using POSApp.Data;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Regions;
using POSApp.Data.DataModels;
using System.Windows;
using System.Dynamic;
using System.Collections.Generic;
using POSApp.DialogWindows;
using POSApp.Models;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using log4net;
using POSApp.Helpers;

namespace POSApp.ViewModels
{
    /// <summary>
    /// No PartCreationPolicy is given, so MEF's Any policy applies and the importer decides whether
    /// one instance is shared.
    /// </summary>
    [Export(typeof(CreateCampaignViewModel))]
    public class CreateCampaignViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {


        #region Properties
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand BackCommand { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Runs before MEF fills the imported properties, so it only builds commands and touches no
        /// import.
        /// </summary>
        [ImportingConstructor]
        public CreateCampaignViewModel()
        {
            InitCommand();
        }

        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            BackCommand = new DelegateCommand(MoveBack);
        }
        #endregion

        #region Methods
        private void ViewLoaded()
        {
        }

        private void MoveBack()
        {
            // CustomerViewModel.CreateCampaign writes 2 under the same key when it opens this
            // screen, so the entry records which of the two views was shown last; indexer
            // assignment adds or overwrites the key.
            App.LastViewNumberLookup["CustomerView"] = 1;
            NavigateToView();
        }
        private void NavigateToView()
        {
            // The view is resolved from the container on every back navigation.
            CRMView view = (CRMView)ServiceLocator.GetInstance(typeof(CRMView));
            IRegion targetRegion = RegionManager.Regions[RegionEnums.LayOutRegion.ToString()];
            // Removes views while iterating a snapshot of ActiveViews, a live view of the region,
            // so removal does not disturb the enumeration.
            foreach (var v in new List<object>(targetRegion.ActiveViews))
            {
                RegionManager.Regions[RegionEnums.LayOutRegion.ToString()].Remove(v);
            }

            // The view must be added to the region before it can be activated; Activate then makes
            // it an active view.
            targetRegion.Add(view);
            targetRegion.Activate(view);
        }


        #endregion


        /// <summary>
        /// Wire up events.
        /// </summary>
        public void OnImportsSatisfied()
        {

        }




    }




}
