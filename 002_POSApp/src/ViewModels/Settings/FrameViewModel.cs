using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(FrameViewModel))]
    public class FrameViewModel : ViewModelBase
    {
    }
}
