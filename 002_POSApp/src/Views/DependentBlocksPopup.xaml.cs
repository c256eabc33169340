using System.Windows;

namespace POSApp.Views
{
    public partial class DependentBlocksPopup : Window
    {
    }
}
