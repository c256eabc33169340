/*
 * Shows cancellation policy content for a class type in an HTML editor and opens a context menu
 * from a button. The view model is built from the handler and the class type. It supplies
 * PostContentXaml, which becomes the editor's body once the editor has loaded. The window also
 * keeps the handler.
 */
using POSApp.Controls;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels;

using SpiceLogic.WpfHtmlEditor;
using System;
using System.Windows;
using System.Windows.Controls;


namespace POSApp.DialogWindows
{
    public partial class CancellationPolicyPopup : Window
    {
        private EventHandler eventHandler { get; set; }

        public CancellationPolicyPopup(EventHandler eventHandler, ClassType classType)
        {
            this.InitializeComponent();
            this.DataContext = new CancellationPolicyPopupViewModel(eventHandler, classType);
            this.eventHandler = eventHandler;
        }
        public CancellationPolicyPopupViewModel viewModel
        {
            get
            {
                return this.DataContext as CancellationPolicyPopupViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();

        }

        private void Editor_Loaded(object sender, RoutedEventArgs e)
        {
            // This runs on the editor's Loaded event. By then the constructor has already set the
            // view model as DataContext, so viewModel is not null here.
            this.Editor.BodyHtml = viewModel.PostContentXaml;
        }

        private void Editor_HtmlChanged(object sender, EventArgs e)
        {

        }

        protected void Button_Click(object sender, RoutedEventArgs e)
        {
            // Marking the click as handled stops it from bubbling further. The menu is the window
            // resource with the key cmButton, and it opens against the clicked button.
            e.Handled = true;
            Button b = sender as Button;

            ContextMenu contextMenu = this.FindResource(
              "cmButton") as ContextMenu;

            contextMenu.PlacementTarget = b;
            contextMenu.IsOpen = true;
        }

    }
}
