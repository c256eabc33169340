using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Backs the embed frames screen. The view builds its link list itself from the selected
    /// club and courses; the view model only supplies the binding source.
    /// </summary>
    [Export(typeof(FrameViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FrameViewModel : ViewModelBase
    {
    }
}
