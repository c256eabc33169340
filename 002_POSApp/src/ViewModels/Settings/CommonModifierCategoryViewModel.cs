using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(CommonModifierCategoryViewModel))]
    public class CommonModifierCategoryViewModel : ViewModelBase
    {
    }
}
