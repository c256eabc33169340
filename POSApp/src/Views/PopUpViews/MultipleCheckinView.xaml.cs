/*
 * Code-behind for a WPF user control whose constructor builds the content declared in its XAML
 * through InitializeComponent; it keeps no state of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.PopUpViews
{
    /// <summary>
    /// Interaction logic for MultipleCheckinView.xaml
    /// </summary>
    public partial class MultipleCheckinView : UserControl
    {
        public MultipleCheckinView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
