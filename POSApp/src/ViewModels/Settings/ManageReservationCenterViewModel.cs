/*
 * Backs the reservation center screen, whose sections are shown in the ManageReservationCenter
 * region. The constructor sets the ActivitiesText label once, from the environment string that
 * CommonFunctions.GetEnvironment returns. ViewLoaded navigates to the view named by its parameter
 * only on the first load, and SectionChanged navigates on every section change. Unlike the class
 * center, this view model does not record which section was chosen last.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Common;
using POSApp.Data.DataModels.Helpers;
using POSApp.Events;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(ManageReservationCenterViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ManageReservationCenterViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        public ICommand SectionChangedCommand { get; set; }
        /// <summary>
        /// Backing field for ActivitiesText, the label the view binds to.
        /// </summary>
        private string _ActivitiesText;

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }
        public string ActivitiesText
        {
            get { return _ActivitiesText; }
            set
            {
                _ActivitiesText = value;
                RaisePropertyChanged("ActivitiesText");
            }
        }

        [ImportingConstructor]
        public ManageReservationCenterViewModel()
        {
            // Only the exact string "CC25" gives "Schedule"; any other value, null included, gives
            // "Activity". The label is not checked again after construction.
            if (CommonFunctions.GetEnvironment() == "CC25")
            {
                ActivitiesText = "Schedule";
            }
            else
            {
                ActivitiesText = "Activity";
            }
            // Both commands use the ToString of their parameter as the view name, so a null
            // parameter throws.
            SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
            this.ViewLoadedCommand = new DelegateCommand<object>(ViewLoaded);
           
        }

        private void SectionChanged(object prm)
        {
            // The chosen section is not stored anywhere, and ViewLoaded does not navigate again
            // after the first load.
            this.DoNavigateToView(prm.ToString(), RegionManager,
                                    ServiceLocator, RegionEnums.ManageReservationCenter.ToString());
        }

        /// <summary>
        /// Invoked after View is Loaded
        /// </summary>
        /// <param name="prm"></param>
        private void ViewLoaded(object prm)
        {
            // Only the first load navigates; IsViewLoaded stays true for the life of this
            // NonShared instance.
            if (!IsViewLoaded)
            {
                DoNavigateToView(prm.ToString(), RegionManager,
                                    ServiceLocator, RegionEnums.ManageReservationCenter.ToString());
                IsViewLoaded = true;
            }

        }

        /// <summary>
        /// Method executes after the properties are satisfied by MefBootStrapper
        /// </summary>
        public void OnImportsSatisfied()
        {

        }

        private bool IsViewLoaded { get; set; }
    }
}
