/*
 * Routes the club settings screen's section choices into the ClubSettingCenter region. Both
 * commands turn their parameter into a string and pass it to ViewModelBase's DoNavigateToView,
 * along with the imported region manager and service locator. The load command navigates only on
 * the first load of this instance, so a later load keeps the section chosen last. A non-shared MEF
 * policy gives each import its own instance and its own first-load flag.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(ClubSettingCentersViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ClubSettingCentersViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        public ICommand SectionChangedCommand { get; set; }

        public ICommand ViewLoadedCommand { get; set; }

        //Properties for MEF support
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [ImportingConstructor]
        public ClubSettingCentersViewModel()
        {
            SectionChangedCommand = new DelegateCommand<object>(SectionChangeHandler);
            ViewLoadedCommand = new DelegateCommand<object>(ViewLoadedHandler);
        }
        private void SectionChangeHandler(object prm)
        {
            // A null parameter throws here, because ToString is called on it directly.
            DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.ClubSettingCenter.ToString());
        }
        /// <summary>
        /// This flag is public and settable, so outside code can clear it to make the next load
        /// navigate again.
        /// </summary>
        public bool _hasViewLoadedPreviously { get; set; }

        private void ViewLoadedHandler(object prm)
        {
            if (!_hasViewLoadedPreviously)
            {
                DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.ClubSettingCenter.ToString());
                _hasViewLoadedPreviously = true;
            }
        }
        public void OnImportsSatisfied()
        {
        }
    }
}
