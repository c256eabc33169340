using System.ComponentModel.Composition;

namespace POSApp.ViewModels
{
    [Export(typeof(PunchCardWindowViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PunchCardWindowViewModel : ViewModelBase
    {
    }
}