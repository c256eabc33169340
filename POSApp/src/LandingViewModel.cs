/*
 * View model for the landing screen, exported non-shared so every import gets its own instance.
 * Once the view loads, ViewLoadedCommand runs NavigateToView, which clears the top region and
 * shows a TopMenuView resolved from the service locator. GetCourseName fills SelectedCourseText
 * from the stored club, and IsCollapable is mirrored into the ApplicationData singleton so other
 * code can read it.
 */
using Microsoft.Practices.Prism.Commands;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Input;
using RestSharp;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using MahApps.Metro.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;


using POSApp.Data.DataModels;
using POSApp.Events;
using POSApp.Views;
using POSApp.Data.Repository;


namespace POSApp
{
    [Export(typeof(LandingViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LandingViewModel : ViewModelBase
    {

        #region Private and Public members
        MahApps.Metro.Controls.MetroWindow owindow;
        private bool isCollapable;
        /// <summary>
        /// Invoked from the view's Loaded handler; InitCommand assigns it, so it exists as soon as
        /// the constructor returns.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand LoginCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public bool IsCollapable
        {
            get
            {
                return isCollapable;
            }
            set
            {
                // Raises change notification without an equality check, then copies the value into
                // shared application state.
                isCollapable = value; RaisePropertyChanged("IsCollapable");
                ApplicationData.Instance.IsTopMenuCollapable = this.isCollapable;
            }
        }
        #endregion
        #region Constructor
        [ImportingConstructor]
        public LandingViewModel()
        {
            InitCommand();
        }
        private void Otime_Tick(object sender, EventArgs e)
        {
            this.owindow.WindowState = System.Windows.WindowState.Maximized;
            this.owindow.ShowTitleBar = true;
        }
        #endregion
        #region Properties
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        #endregion
        #region Other methods
        public void OnImportsSatisfied()
        {
            // you can use this method as the [constructor] for your class
        }
        string selectedCourseText;
        public string SelectedCourseText
        {
            get { return selectedCourseText; }
            set
            {
                selectedCourseText = value;
                RaisePropertyChanged("SelectedCourseText");

            }
        }


        string clubLogo;
        public string ClubLogo
        {
            get { return clubLogo; }
            set
            {
                clubLogo = value;
                RaisePropertyChanged("ClubLogo");

            }
        }
        private void NavigateToView()
        {
            // Does nothing when no region with the TopRegion name has been registered yet.
            if (RegionManager.Regions.ContainsRegionWithName(RegionEnums.TopRegion.ToString()))
            {
                // Resolved through the container, so whether this is a new or reused TopMenuView
                // depends on how that view is exported.
                var topMenuVieww = this.ServiceLocator.GetInstance(typeof(Views.TopMenuView));
                var activeTopToDelete = RegionManager.Regions[RegionEnums.TopRegion.ToString()];
                // Enumerates a copy because removing views changes ActiveViews, which would
                // otherwise break the enumeration.
                foreach (var view in new List<object>(activeTopToDelete.ActiveViews))
                {
                    RegionManager.Regions[RegionEnums.TopRegion.ToString()].Remove(view);
                }
                // Adding then activating makes the new top menu the region's visible view.
                activeTopToDelete.Add(topMenuVieww);
                activeTopToDelete.Activate(topMenuVieww);

            }
        }
        private void GetTemperature()
        {


        }
        #endregion
        #region CommandExecution
        public void GetCourseName()
        {
           Club club = DataAccess.GetClub();
            // A null club leaves the previous course text in place.
            if (club != null)
            {
                SelectedCourseText = club.ClubName;
            }

        }
        private void InitCommand()
        {

            // No CanExecute delegate is given, so the command is always enabled.
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
        }
        
        private void ViewLoaded()
        {
            NavigateToView();
        }
       
       
        #endregion

    }
}
