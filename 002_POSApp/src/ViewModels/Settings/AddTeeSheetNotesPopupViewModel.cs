using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AddTeeSheetNotesPopupViewModel))]
    public class AddTeeSheetNotesPopupViewModel : ViewModelBase
    {
    }
}
