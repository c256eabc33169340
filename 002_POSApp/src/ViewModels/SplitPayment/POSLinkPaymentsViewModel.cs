using System.ComponentModel.Composition;

namespace POSApp.ViewModels.SplitPayment
{
    [Export(typeof(POSLinkPaymentsViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class POSLinkPaymentsViewModel : ViewModelBase
    {
    }
}