/*
 * Switches a rotation-schedule area between a daily view and a seasonal view by navigating the
 * RotationSchedule region through the base class's DoNavigateToView. The region manager and
 * service locator are MEF property imports, so the commands work only after composition has filled
 * them. On load, if neither selection flag is true, the daily option is flagged and its view is
 * shown.
 */
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;


namespace POSApp.ViewModels.Settings
{
  [Export(typeof(TeeSheetRotationScheduleViewModel))]
  [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
  public class TeeSheetRotationScheduleViewModel : ViewModelBase
  {
    [Import]
    public IRegionManager RegionManager { get; set; }

    [Import]
    public IServiceLocator ServiceLocator { get; set; }

    /// <summary>
    /// These two flags are bound state; the command handlers below navigate without changing them.
    /// </summary>
    public bool IsDailyRotationSelected { get { return GetPropertyValue<bool>("IsDailyRotationSelected"); } set { SetPropertyValue<bool>(value, "IsDailyRotationSelected"); } }
    public bool IsSeasonalScheduleSelected { get { return GetPropertyValue<bool>("IsSeasonalScheduleSelected"); } set { SetPropertyValue<bool>(value, "IsSeasonalScheduleSelected"); } }

    public ICommand ViewLoadedCommand { get; set; }
    public ICommand SeasonalScheduleCommand { get; set; }
    public ICommand DailyRotationCommand { get; set; }

    public TeeSheetRotationScheduleViewModel()
    {

        ViewLoadedCommand = new DelegateCommand(ViewLoaded);
        DailyRotationCommand = new DelegateCommand(OnDailyRotation);
        SeasonalScheduleCommand = new DelegateCommand(OnSeasonalSchedule);

    }

    private void ViewLoaded()
    {
        // A default is picked only when nothing is selected yet; if either flag is already true,
        // loading the view does not navigate.
        if (IsDailyRotationSelected == false && IsSeasonalScheduleSelected == false)
        {
            IsDailyRotationSelected = true;
            OnDailyRotation();
        }
    }

    private void OnDailyRotation()
    {
      // The string is the view name handed to the navigation helper, and the region name comes
      // from the RegionEnums value as text.
      DoNavigateToView("Views.Settings.DailyRotationScheduleView", RegionManager, ServiceLocator, RegionEnums.RotationSchedule.ToString());
    }
    private void OnSeasonalSchedule()
    {
      DoNavigateToView("Views.Settings.SeasonalScheduleView", RegionManager, ServiceLocator, RegionEnums.RotationSchedule.ToString());
    }
    }
}
