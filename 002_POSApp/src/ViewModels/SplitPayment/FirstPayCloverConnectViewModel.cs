using System.ComponentModel.Composition;

namespace POSApp.ViewModels.SplitPayment
{
    [Export(typeof(FirstPayCloverConnectViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FirstPayCloverConnectViewModel : ViewModelBase
    {
    }
}