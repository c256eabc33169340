using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(JournalEntrySetupViewModel))]
    public class JournalEntrySetupViewModel : ViewModelBase
    {
    }
}
