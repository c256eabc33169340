using Microsoft.Practices.Prism.Events;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The class rate management screen: the guest rate screen's logic with isGuestRate off, so
    /// loads, saves, exports and imports work on class rates.
    /// </summary>
    public class RuleManagementViewModel : GuestRulesManagementViewModel
    {
        public RuleManagementViewModel(IEventAggregator eventAggregator) : base(eventAggregator)
        {
            isGuestRate = false;
        }
    }
}
