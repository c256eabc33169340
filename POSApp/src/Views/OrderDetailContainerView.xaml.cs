/*
 * Order detail control that creates its own view model once, exposes it read-only, and makes it
 * the DataContext right after the XAML is initialized.
 */
using POSApp.ViewModels;
using System.Windows.Controls;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for OrderDetailContainerView.xaml
    /// </summary>
    public partial class OrderDetailContainerView : UserControl
    {
        public OrderDetailContainerViewModel orderDetailContainerViewModel { get; } = new OrderDetailContainerViewModel();

        public OrderDetailContainerView()
        {
            InitializeComponent();
            DataContext = orderDetailContainerViewModel;
        }
    }
}
