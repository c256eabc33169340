/*
 * A settings view whose view model comes from MEF and lives in DataContext; a button click opens
 * the shared cmButton context menu anchored to that button.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;

using POSApp.ViewModels.Settings;
using System.Windows;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for MealTypeView.xaml
    /// </summary>
    [Export]
    public partial class MealTypeView : UserControl
    {
        [Import]
        public MealTypeViewModel viewModel
        {
            get { return DataContext as MealTypeViewModel; }
            set { DataContext = value; }
        }

        public MealTypeView()
        {
            InitializeComponent();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Stops the click from bubbling up to parent elements.
            e.Handled = true;
            Button button = sender as Button;
            // FindResource searches this control, then its ancestors and the application
            // resources, and throws if the key is absent.
            ContextMenu contextMenu = this.FindResource("cmButton") as ContextMenu;
            contextMenu.PlacementTarget = button;
            contextMenu.IsOpen = true;
        }


    }
}
