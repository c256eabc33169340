/*
 * Window that binds itself to a new OrderRecallviewModel and hands the view model this window; all
 * behaviour lives in that view model.
 */
using POSApp.ViewModels;
using System.Windows;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for OrderSearchView.xaml
    /// </summary>
    public partial class OrderSearchView : Window
    {
        public OrderSearchView()
        {
            InitializeComponent();
            DataContext = new OrderRecallviewModel(this);
        }
    }
}
