using System.ComponentModel.Composition;

namespace POSApp.ViewModels
{
    [Export(typeof(PaymentsViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PaymentsViewModel : ViewModelBase
    {
    }
}