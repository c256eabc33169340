/*
 * A dialog window that edits the resource policies of a reservation resource type through an HTML
 * editor. Its data context is an ActivityResourceTypeResourcePoliciesViewModel built from the
 * window itself, the caller's event handler and that resource type. When the editor loads, its
 * body is filled from the view model, and a button can open the "cmButton" context menu beside
 * itself.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels;
using SpiceLogic.WpfHtmlEditor;
using System;
using System.Windows;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for ActivityResourceTypeResourcePolicies.xaml
    /// </summary>
    public partial class ActivityResourceTypeResourcePolicies : Window
    { 
        /// <summary>
        /// Returns null when DataContext holds anything other than this view model type; setting it
        /// replaces the DataContext that every binding reads from.
        /// </summary>
        public ActivityResourceTypeResourcePoliciesViewModel viewModel
        {
            get { return this.DataContext as ActivityResourceTypeResourcePoliciesViewModel; }
            set { this.DataContext = value; }
        }

        private EventHandler eventHandler { get; set; }

        public ActivityResourceTypeResourcePolicies(EventHandler eventHandler, ReservationResourceType reservationResourceType)
        {
            InitializeComponent();
            // The window passes itself to the view model, so the view model can act on this
            // dialog.
            this.DataContext = new ActivityResourceTypeResourcePoliciesViewModel(this, eventHandler, reservationResourceType);
            this.eventHandler = eventHandler;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void Editor_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs only when the editor loads, so it copies PostContentXaml into the editor once;
            // the view model must already be in DataContext, which the constructor guarantees.
            this.Editor.BodyHtml = this.viewModel.PostContentXaml;
        }

        private void Editor_HtmlChanged(object sender, EventArgs e)
        {
        }
        protected void Button_Click(object sender, RoutedEventArgs e)
        {
            // Marking the click handled stops it from bubbling to parent elements.
            e.Handled = true;
            System.Windows.Controls.Button button = sender as System.Windows.Controls.Button;
            var contextMenu = this.FindResource("cmButton") as System.Windows.Controls.ContextMenu;
            // Setting PlacementTarget positions the shared menu next to whichever button was
            // clicked.
            contextMenu.PlacementTarget = button;
            contextMenu.IsOpen = true;
        }
    }
}
