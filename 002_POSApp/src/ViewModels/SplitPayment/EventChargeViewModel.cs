using System.ComponentModel.Composition;

namespace POSApp.ViewModels.SplitPayment
{
    [Export(typeof(EventChargeViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class EventChargeViewModel : ViewModelBase
    {
    }
}