using System.Windows.Controls;
using POSApp.ViewModels;

namespace POSApp.Views
{
    /// <summary>
    /// The lottery sheet; its schedule's drag and drop moves requests into allotted tee times.
    /// </summary>
    public class LotterySheetView : UserControl
    {
        public LotterySheetViewModel viewModel
        {
            get { return DataContext as LotterySheetViewModel; }
            set { DataContext = value; }
        }
    }
}
