/*
 * View model for the customer screen. It holds search text and a date range that both start at
 * today, and it offers commands to open a customer's orders in a popup and to switch to campaign
 * creation. Switching stores 2 under "CustomerView" in App.LastViewNumberLookup, replaces every
 * active view in the layout region with CreateCampaignView, and then publishes
 * SelectedOrderChanged with a null payload. The search and view-loaded handlers are empty.
 */
using System;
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
using System.Reflection;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using log4net;
using POSApp.Helpers;

namespace POSApp.ViewModels
{
    /// <summary>
    /// NonShared makes MEF build a new instance for each import, so every customer view has its own
    /// search text and dates.
    /// </summary>
    [Export(typeof(CustomerViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CustomerViewModel : ViewModelBase
    {
        #region Props

        private string searchText;
        private DateTime startDate;
        private DateTime endDate;

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand CreateCampaignCommand { get; set; }
        public ICommand SearchCustomersCommand { get; set; }
        public ICommand CustomerOrderCommand { get; set; }

        /// <summary>
        /// Each setter raises PropertyChanged even when the new value equals the old one.
        /// </summary>
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }

        public DateTime StartDate
        {
            get { return startDate; }
            set
            {
                startDate = value;
                RaisePropertyChanged("StartDate");
            }
        }

        public DateTime EndDate
        {
            get { return endDate; }
            set
            {
                endDate = value;
                RaisePropertyChanged("EndDate");
            }
        }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }
        #endregion

        #region Constructors
        [ImportingConstructor]
        public CustomerViewModel()
        {
            InitCommand();
        }

        private void InitCommand()
        {
            // DateTime.Today is midnight of the current day, so the initial range starts and ends
            // on the same date. Because these run from the constructor, the notifications fire
            // before any view can bind.
            StartDate = DateTime.Today;
            EndDate = DateTime.Today;
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            
            CreateCampaignCommand = new DelegateCommand(CreateCampaign);
            SearchCustomersCommand = new DelegateCommand(OnFilterCustomers);
            // The typed command passes the view's command parameter unchanged to the popup's
            // constructor.
            CustomerOrderCommand = new DelegateCommand<object>(OnLoadCustomerOrders);
        }
        #endregion

        #region Methods
        private void ViewLoaded()
        {
        }

        private void OnLoadCustomerOrders(object data)
        {
            // Show is non-modal and returns at once, so each execution opens another window and
            // several order popups can be open together.
            CustomerOrdersViewPopUp customerOrderWindow = new CustomerOrdersViewPopUp(data);
            customerOrderWindow.Show();
        }

        private void CreateCampaign()
        {
            // 2 marks the campaign view as the last one shown; CreateCampaignViewModel.MoveBack
            // writes 1 under the same key.
            App.LastViewNumberLookup["CustomerView"] = 2;
            NavigateToView();
            // Published only after the region swap. The payload is null, so subscribers receive no
            // order.
            EventAggregator.GetEvent<SelectedOrderChanged>().Publish(null);
        }

        private void OnFilterCustomers()
        {
        }

        private void NavigateToView()
        {
            CreateCampaignView view = (CreateCampaignView)ServiceLocator.GetInstance(typeof(CreateCampaignView));
            IRegion targetRegion = RegionManager.Regions[RegionEnums.LayOutRegion.ToString()];
            // The active views are copied before removal, as in
            // CreateCampaignViewModel.NavigateToView.
            foreach (var v in new List<object>(targetRegion.ActiveViews))
            {
                RegionManager.Regions[RegionEnums.LayOutRegion.ToString()].Remove(v);
            }

            targetRegion.Add(view);
            targetRegion.Activate(view);
        }


        #endregion
    }
}
