using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AddEditEventViewModel))]
    public class AddEditEventViewModel : ViewModelBase
    {
    }
}
