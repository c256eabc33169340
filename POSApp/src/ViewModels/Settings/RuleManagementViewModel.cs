using Microsoft.Practices.Prism.Events;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The class rate management screen: the guest rate screen's logic with isGuestRate off, so
    /// loads, saves, exports and imports work on class rates.
    /// </summary>
    [Export(typeof(RuleManagementViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RuleManagementViewModel : GuestRulesManagementViewModel
    {
        [ImportingConstructor]
        public RuleManagementViewModel(IEventAggregator eventAggregator) : base(eventAggregator)
        {
            isGuestRate = false;
        }
    }
}
