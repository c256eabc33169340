/*
 * Drives a settings screen built from a list of sections, each naming a view that is navigated
 * into the settings region. The constructor builds the list, preselects its first entry, may
 * rename one entry for one environment, and wires two commands. The constructor does not navigate,
 * since MEF sets the imported RegionManager and ServiceLocator only after construction. ViewLoaded
 * reselects the first section and shows it, or shows a fixed fallback view when the list is empty.
 * SectionChanged shows whichever section the view has bound into SelectedSection.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data.DataModels.Helpers;
using POSApp.Models;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;


namespace POSApp.ViewModels.Settings
{
    [Export(typeof(SettingsViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SettingsViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Assigned only in the constructor; the setter raises no change notification, so replacing
        /// the list later would not refresh the view.
        /// </summary>
        public List<SettingsSection> Sections { get; set; }

        private SettingsSection selectedSection;
        public SettingsSection SelectedSection
        {
            get { return selectedSection; }
            set
            {
                // No equality check, so assigning the same section again still raises
                // PropertyChanged. Navigation happens only through the commands, never from this
                // setter.
                selectedSection = value;
                RaisePropertyChanged("SelectedSection");
            }
        }

        /// <summary>
        /// Runs SectionChanged, which navigates to the current SelectedSection.
        /// </summary>
        public ICommand SectionChangedCommand { get; set; }

        public ICommand ViewLoadedCommand { get; set; }

        #region IoC

        [Import]
        public IRegionManager RegionManager
        {
            get;
            set;
        }

        [Import]
        public IServiceLocator ServiceLocator
        {
            get;
            set;
        }

        [Import]
        public IEventAggregator EventAggregator
        {
            get;
            set;
        }


        #endregion

        [ImportingConstructor]
        public SettingsViewModel()
        {
            // Sections come from the base class by key; GetAllSections below is not called here.
            Sections = GetSections("Settings");
            // FirstOrDefault gives null on an empty list, which ViewLoaded handles.
            SelectedSection = Sections.FirstOrDefault();
            // In the CC25 environment the section is shown under a different label; the match
            // needs the exact text, including the double space.
            if (Data.DataModels.Helpers.CommonFunctions.GetEnvironment() == "CC25")
            {
                // Renames the existing section objects in place and changes Name only, so
                // QualifiedName and the navigation target stay the same.
                foreach (var sec in Sections)
                {
                    if (sec.Name == "Activity  Center")
                    {
                        sec.Name = "Schedule Center";
                    }
                }
            }
            // Created after Sections and SelectedSection are set, so a command run afterwards sees
            // the prepared list.
            SectionChangedCommand = new DelegateCommand(SectionChanged);
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
        }

        /// <summary>
        /// Each load resets to the first section, dropping any previous selection.
        /// </summary>
        private void ViewLoaded()
        {

            SelectedSection = Sections.FirstOrDefault();

            if (SelectedSection != null)
            {
                // QualifiedName is passed as the view name. The region key is the enum member's
                // name from ToString, for example "SettingsRegion".
                DoNavigateToView(SelectedSection?.QualifiedName, RegionManager, ServiceLocator, RegionEnums.SettingsRegion.ToString());
            }
            else
            {
                // With no sections available, falls back to the general course view so the region
                // is never left empty.
                DoNavigateToView("Views.Settings.GeneralCourseView", RegionManager, ServiceLocator, RegionEnums.SettingsRegion.ToString());
            }

        }

        /// <summary>
        /// Some ids repeat (12 and 14), so ids cannot be relied on as unique keys.
        /// </summary>
        private List<SettingsSection> GetAllSections()
        {
            // Builds new section objects on each call and reads each icon from application
            // resources. A missing key yields null, which casts to a null Geometry. A resource of
            // another type throws InvalidCastException.
            return new List<SettingsSection>()
            {

                new SettingsSection(1, "General Course Info.",(Geometry)Application.Current.Resources["gem_corse_info"], "Views.Settings.GeneralCourseView",""),
                new SettingsSection(2, "Receive Inventory", (Geometry)Application.Current.Resources["gem_corse_info"], "Views.Settings.ReceiveInventoryView",""),
                new SettingsSection(3, "Course User Info", (Geometry)Application.Current.Resources["user_info"], "Views.Settings.CourseUserView",""),
                new SettingsSection(14, "Day End Closing", (Geometry)Application.Current.Resources["register_settings"], "Views.Settings.DayEndClosingView",""),

                    new SettingsSection(5, "Tee Time Info", (Geometry)Application.Current.Resources["tee_times_info"], "Views.Settings.TeeTimeInfoLandingPage",""),

                     new SettingsSection(12, "Membership Class Setting", (Geometry)Application.Current.Resources["membership_setting"], "Views.Settings.MemeberShipSettingsView",""),

                     new SettingsSection(6, "3P Integrations", (Geometry)Application.Current.Resources["payment_center"], "Views.Settings.PaymentCentersView",""),

                   new SettingsSection(9, "Inventory Management", (Geometry)Application.Current.Resources["inventory_Management"], "Views.Settings.InventoryManagementView",""),

                    new SettingsSection(7, "Terminal Management", (Geometry)Application.Current.Resources["terminal_Management"], "Views.Settings.TerminalManagementView",""),

                    new SettingsSection(10, "Manage Roles", (Geometry)Application.Current.Resources["manage_Roles"], "Views.Settings.ManageRolesView",""),
                    new SettingsSection(11, "I-Frames", (Geometry)Application.Current.Resources["i_Frames"], "Views.Settings.FrameView",""),
                    new SettingsSection(12, "Membership Settings", (Geometry)Application.Current.Resources["membershipSettings"], "Views.Settings.MembershipSettingsView",""),

                    new SettingsSection(13, "Register Settings", (Geometry)Application.Current.Resources["register_settings"], "Views.Settings.ClubSettingCentersView",""),
                    new SettingsSection(14, "Tax Management", (Geometry)Application.Current.Resources["register_settings"], "Views.Settings.TaxManagementView",""),
                    new SettingsSection(15, "Event Setting", (Geometry)Application.Current.Resources["register_settings"], "Views.Settings.EventSettingView",""),
                    new SettingsSection(19, "Mobile Apps", (Geometry)Application.Current.Resources["mobile_App"], "Views.Settings.MobileAppBuilderView",""),

                };
        }

        /// <summary>
        /// Reads the backing field after the null check on the property; both refer to the same
        /// value.
        /// </summary>
        private void SectionChanged()
        {
            if (SelectedSection != null)
            {
                // Runs only when a section is selected, so clearing the selection, or an empty
                // list, causes no navigation.
                DoNavigateToView(selectedSection.QualifiedName, RegionManager, ServiceLocator, RegionEnums.SettingsRegion.ToString());
            }
        }

        /// <summary>
        /// No work is done once imports are satisfied. Everything that needs the imports waits for
        /// the commands to run.
        /// </summary>
        public void OnImportsSatisfied()
        {

        }
    }
}
