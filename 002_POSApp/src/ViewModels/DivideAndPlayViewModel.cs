using System.ComponentModel.Composition;

namespace POSApp.ViewModels
{
    [Export(typeof(DivideAndPlayViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DivideAndPlayViewModel : ViewModelBase
    {
    }
}