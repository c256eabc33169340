using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AddEditMemberPortalBuilderViewModel))]
    public class AddEditMemberPortalBuilderViewModel : ViewModelBase
    {
    }
}
