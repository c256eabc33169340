/*
 * Backs a reports screen: the constructor loads the "Reports" settings sections, selects the first
 * one, and drops one named section unless the environment is one of the two checked names. Three
 * menu-group flags are kept mutually exclusive, so opening one closes the other two. On the first
 * view load the dashboard group opens and the report navigation region is pointed at the selected
 * section. Per-report visibility flags are filled from a server response whose option names carry
 * a "VISIBILITY:" prefix, and change notifications are raised by hand because those flags are
 * auto-properties.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using RestSharp;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Helpers;
using POSApp.Data.Repository;
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Input;
using POSApp.ViewModels;
using Newtonsoft.Json;
using CommonFunctions = POSApp.Data.DataModels.Helpers.CommonFunctions;

namespace POSApp.ViewModels
{
    [Export(typeof(ReportsViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ReportsViewModel : ViewModelBase
    {
        private SettingsSection selectedSection;
        /// <summary>
        /// Guards ViewLoaded so that later load events do not reopen the dashboard group or
        /// navigate again.
        /// </summary>
        private Boolean hasViewLoadedPreviously = false;
        public List<SettingsSection> Sections { get; set; }
        public SettingsSection SelectedSection
        {
            get
            {
                return selectedSection;
            }
            set
            {
                selectedSection = value;
                RaisePropertyChanged("SelectedSection");
            }
        }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SectionChangedCommand { get; set; }
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [ImportingConstructor]
        public ReportsViewModel()
        {
            Sections = GetSections("Reports");
            SelectedSection = Sections.FirstOrDefault();
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SectionChangedCommand = new DelegateCommand(SectionChanged);
            var environment = CommonFunctions.GetEnvironment();
            var isCCEnv = false;
            if(environment == "CC25" || environment == "Local")
            {
                isCCEnv = true;
            }
            if (!isCCEnv)
            {

                // Iterates over a ToList copy because removing from Sections while enumerating
                // Sections itself would throw.
                foreach (var item in Sections.ToList())
                {
                    if (item.Name == "ZaltaRia Corporate Reconciliation")
                    {
                        Sections.Remove(item);
                    }
                }
            }
        }

        bool _IsDashboardMenuGroupOpen = false;
        public bool IsDashboardMenuGroupOpen
        {
            get
            {
                return _IsDashboardMenuGroupOpen;
            }
            set
            {
                // Only an opening value closes the other groups. Setting IsSalesMenuGroupOpen to
                // true sets the other two to false, and their setters do nothing more on false, so
                // the calls do not recurse.
                if (value)
                {
                    IsSalesMenuGroupOpen = false;
                    IsBookingMenuGroupOpen = false;
                }
                _IsDashboardMenuGroupOpen = value;
                RaisePropertyChanged("IsDashboardMenuGroupOpen");
            }
        }

        bool _IsSalesMenuGroupOpen = false;
        public bool IsSalesMenuGroupOpen
        {
            get
            {
                return _IsSalesMenuGroupOpen;
            }
            set
            {
                if (value)
                {
                    IsDashboardMenuGroupOpen = false;
                    IsBookingMenuGroupOpen = false;
                }
                _IsSalesMenuGroupOpen = value;
                RaisePropertyChanged("IsSalesMenuGroupOpen");
            }
        }

        bool _IsBookingMenuGroupOpen = false;
        public bool IsBookingMenuGroupOpen
        {
            get
            {
                return _IsBookingMenuGroupOpen;
            }
            set
            {
                if (value)
                {
                    IsDashboardMenuGroupOpen = false;
                    IsSalesMenuGroupOpen = false;
                }
                _IsBookingMenuGroupOpen = value;
                RaisePropertyChanged("IsBookingMenuGroupOpen");
            }
        }

        public Boolean QuintileReportVisible { get; set; }
        public Boolean OnHandReportVisible { get; set; }
        public Boolean GamePlanReportVisible { get; set; }
        public Boolean SalesByItemReportVisible { get; set; }
        public Boolean TerminalSummaryReportVisible { get; set; }
        public Boolean PaymentSummaryReportVisible { get; set; }
        public Boolean RoundsPlayReportVisible { get; set; }
        public Boolean VoidReturnReportVisible { get; set; }
        public Boolean AgingReportVisible { get; set; }
        public Boolean MirReportVisible { get; set; }

        private void ViewLoaded()
        {
            // The first call opens the dashboard group and shows the selected section; every later
            // call does nothing.
            if (!hasViewLoadedPreviously)
            {
                IsDashboardMenuGroupOpen = true;

                SectionChanged();

                hasViewLoadedPreviously = true;
            }
        }

        private void LoadReportOptions()
        {
            // The callback runs when the request completes. The flags change only on HTTP 200 with
            // Status 1; any other reply leaves them at their previous values.
            POSDataAccess.GetReportOptions(ApplicationData.Instance.SelectedCourse.Club.ClubId, "VISIBILITY:", null, rsp =>
            {
                if (rsp.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var res = JsonConvert.DeserializeObject<GetReportOptionsResponse>(rsp.Content);
                    if (res.Status == 1)
                    {
                        QuintileReportVisible = GetBoolValueReportOption(res, "QuintileReport");
                        OnHandReportVisible = GetBoolValueReportOption(res, "OnHandReport");
                        GamePlanReportVisible = GetBoolValueReportOption(res, "GamePlanReport");
                        SalesByItemReportVisible = GetBoolValueReportOption(res, "SalesByItemReport");
                        TerminalSummaryReportVisible = GetBoolValueReportOption(res, "TerminalSummaryReport");
                        PaymentSummaryReportVisible = GetBoolValueReportOption(res, "PaymentSummaryReport");
                        RoundsPlayReportVisible = GetBoolValueReportOption(res, "RoundsPlayReport");
                        VoidReturnReportVisible = GetBoolValueReportOption(res, "VoidReturnReport");
                        AgingReportVisible = GetBoolValueReportOption(res, "AgingReport");
                        // Auto-properties raise nothing themselves, so each flag is announced here
                        // after all of them are set.
                        RaisePropertyChanged("QuintileReportVisible");
                        RaisePropertyChanged("OnHandReportVisible");
                        RaisePropertyChanged("GamePlanReportVisible");
                        RaisePropertyChanged("SalesByItemReportVisible");
                        RaisePropertyChanged("TerminalSummaryReportVisible");
                        RaisePropertyChanged("PaymentSummaryReportVisible");
                        RaisePropertyChanged("RoundsPlayReportVisible");
                        RaisePropertyChanged("VoidReturnReportVisible");
                        RaisePropertyChanged("AgingReportVisible");
                    }
                }
            });
        }

        private void MenuSelected(object prm)
        {
            Assembly _assembly = Assembly.GetExecutingAssembly();
            // Builds a type name from the executing assembly's name and the parameter text.
            // Type.GetType returns null when no such type is found in that assembly.
            NavigateToView(Type.GetType(_assembly.GetName().Name + "." + prm.ToString()));
        }

        private void NavigateToView(Type T)
        {
            // Create an instance of the page via the ServiceLocator
            var dynamicView = ServiceLocator.GetInstance(T);

            IRegion region = RegionManager.Regions[RegionEnums.ReportNavigationRegion.ToString()];
            // Copies the active views with ToList before removing them, since removing changes the
            // collection being read. This leaves the region showing only the new view.
            foreach (var view in region.ActiveViews.ToList())
            {
                RegionManager.Regions[RegionEnums.ReportNavigationRegion.ToString()].Remove((object)view);
            }
            // Adding and then activating makes the new instance the active view of the report
            // region.
            region.Add(dynamicView);
            region.Activate(dynamicView);
        }

        private void SectionChanged()
        {
            // Does nothing when there are no sections, because SelectedSection is then null from
            // FirstOrDefault.
            if (SelectedSection != null)
            {
                DoNavigateToView(selectedSection.QualifiedName, RegionManager, ServiceLocator, RegionEnums.ReportNavigationRegion.ToString());
            }
        }

        internal static Boolean GetBoolValueReportOption(GetReportOptionsResponse rsp, String key)
        {
            Boolean res = false;
            // Matches "VISIBILITY:" plus the key without regard to case, so "QuintileReport" finds
            // "visibility:quintilereport". SingleOrDefault throws if two records match. A missing
            // record gives a null Value, and TryParse then fails, so the result is false. A Value
            // of "True" gives true, while "yes" gives false.
            return ((Boolean.TryParse(rsp.Record.SingleOrDefault(x => x.Name.ToLower() == ("VISIBILITY:" + key).ToLower())?.Value, out res)) && res);
        }
    }
}
