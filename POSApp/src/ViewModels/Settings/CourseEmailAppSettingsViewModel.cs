/*
 * Navigates the course e-mail settings screen's sections into the CourseAppSetting region through
 * ViewModelBase's DoNavigateToView. SectionChanged navigates on every call. ViewLoaded navigates
 * only until the private IsViewLoaded flag has been set. Both pass the command parameter's string
 * form as the target, so the parameter must not be null.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(CourseEmailAppSettingsViewModel))]
    public class CourseEmailAppSettingsViewModel : ViewModelBase
    {
        public ICommand SectionChangedCommand { get; set; }
        //Properties for MEF support
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }

        [ImportingConstructor]
        public CourseEmailAppSettingsViewModel()
        {
            SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
            ViewLoadedCommand = new DelegateCommand<object>(ViewLoaded);
        }
        private void ViewLoaded(object prm)
        {
            if (!this.IsViewLoaded)
            {
                DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.CourseAppSetting.ToString());
                this.IsViewLoaded = true;
            }
        }
        private void SectionChanged(object prm)
        {
            DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.CourseAppSetting.ToString());
        }
        /// <summary>
        /// This flag is set once and nothing here resets it, so after the first load a view reload
        /// leaves the region on whichever section was last chosen.
        /// </summary>
        private bool IsViewLoaded { get; set; }
    }
}
