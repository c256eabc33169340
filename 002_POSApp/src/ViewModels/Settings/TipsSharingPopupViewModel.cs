using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(TipsSharingPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TipsSharingPopupViewModel : ViewModelBase
    {
    }
}