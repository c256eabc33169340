/*
 * Hosts the add/edit dialog for a course event. The constructor stores the event and the window
 * mode, then builds an AddEditEventViewModel and hands it this window through IAddEditEventWindow,
 * so the view model can close the window or set its dialog result. Two buttons open context menus
 * defined as resources, placed under the clicked button.
 */
using System.Windows;
using System.Windows.Controls;
using POSApp.Data;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for AddEditEventsWindow.xaml
    /// </summary>
    public partial class AddEditEventsWindow : Window, IAddEditEventWindow
    {
        public AddEditEventsWindow(WindowMode mode, CourseEvent user = null)
        {
            InitializeComponent();
            // Event and Mode are assigned before the view model is created, so both already hold
            // their values when the view model receives this window.
            Event = user;
            Mode = mode;
            DataContext = new AddEditEventViewModel(this);
        }
        public AddEditEventViewModel viewModel
        {
            // Returns null if DataContext holds anything other than an AddEditEventViewModel.
            get { return DataContext as AddEditEventViewModel; }
            set { DataContext = value; }
        }
        public CourseEvent Event { get; set; }
        public WindowMode Mode { get; set; }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        protected void Button_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            var button = sender as Button;
            var contextMenu = FindResource("cmButton") as ContextMenu;
            contextMenu.PlacementTarget = button;
            contextMenu.IsOpen = true;
        }

        protected void BTN_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            var button = sender as Button;
            var contextMenu = FindResource("cmBtn") as ContextMenu;
            contextMenu.PlacementTarget = button;
            contextMenu.IsOpen = true;
        }

        #region IWindow implementation
        void IAddEditEventWindow.Close()
        {
            this.Close();
        }

        bool? IAddEditEventWindow.DialogResult
        {
            get { return DialogResult; }
            set { DialogResult = value; }
        }
        #endregion
    }
}
