/*
 * Hosts the third-party integration section and swaps the ThirdParty region's content by view
 * name. Both commands take the view name as their parameter and pass its string form, with the
 * imported region manager and service locator, to the base class's DoNavigateToView. The load
 * command navigates only the first time, guarded by IsViewLoaded, so later loads keep the section
 * the user last chose.
 */
using POSApp.Common;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Data.Repository;
using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using Telerik.Windows.Controls;
using POSApp.Models;
using System.Windows.Controls;
using System.Linq.Expressions;

namespace POSApp.ViewModels.Settings
{
  [Export(typeof(ThirdPartyIntegrationViewModel))]
  [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
  public class ThirdPartyIntegrationViewModel : ViewModelBase, IPartImportsSatisfiedNotification
  {
    public ICommand SectionChangedCommand { get; set; }

    [Import]
    public IRegionManager RegionManager { get; set; }

    [Import]
    public IServiceLocator ServiceLocator { get; set; }

    [Import]
    public IEventAggregator EventAggregator { get; set; }

    public ICommand ViewLoadedCommand { get; set; }

    #region constructor
    [ImportingConstructor]
    public ThirdPartyIntegrationViewModel()
    {
      SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
      ViewLoadedCommand = new DelegateCommand<object>(ViewLoaded);


    }
    #endregion


    #region methods

    private void SectionChanged(object prm)
    {
      // prm must be non-null, since its ToString result is used as the view name.
      DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.ThirdParty.ToString());
    }

    private void ViewLoaded(object prm)
    {

      // Because the view model is NonShared, each new instance starts with IsViewLoaded false and
      // navigates once.
      if (!IsViewLoaded)
      {
        DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.ThirdParty.ToString());
        IsViewLoaded = true;
      }
    }

    #endregion

    public void OnImportsSatisfied()  //no need to do anything at current moment
    {

    }

    /// <summary>
    /// Private flag set after the first navigation; nothing in the class resets it.
    /// </summary>
    bool IsViewLoaded { get; set; }
  }
}
