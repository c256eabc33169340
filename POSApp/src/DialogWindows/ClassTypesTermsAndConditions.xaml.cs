using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for ClassTypesTermsAndConditions.xaml
    /// </summary>
    public partial class ClassTypesTermsAndConditions : Window
    {
        private System.EventHandler eventHandler { get; set; }
        public ClassTypesTermsAndConditions(EventHandler eventHandler, ClassType classType)
        {
            InitializeComponent();
            this.DataContext = new ClassTypesTermsAndConditionsViewModel(eventHandler, classType);
            this.eventHandler = eventHandler;
        }
        /// <summary>
        /// ViewModel for this Dialog Window.
        /// </summary>
        public ClassTypesTermsAndConditionsViewModel viewModel
        {
            // This reads whatever is in DataContext and returns null when it holds another type.
            get { return this.DataContext as ClassTypesTermsAndConditionsViewModel; }
            set { this.DataContext = value; }
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void Editor_Loaded(object sender, RoutedEventArgs e)
        {

            // The HTML is copied into the editor once when it loads. It is not bound, so later
            // changes to PostContentXaml do not appear.
            Editor.BodyHtml = viewModel.PostContentXaml;
            
        }

        private void Editor_HtmlChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The click is marked handled so it stops bubbling. FindResource throws if cmButton is not
        /// found in the window or application resources.
        /// </summary>
        protected void Button_Click(object sender, RoutedEventArgs e)
        {
            // mark button as handled
            e.Handled = true;

            // get the button that was clicked
            Button btn = sender as Button;

            // find the context menu resource
            ContextMenu cm = this.FindResource("cmButton") as ContextMenu;

            // set context menu's PlacementTarget
            cm.PlacementTarget = btn;

            // open the context menu
            cm.IsOpen = true;
        }
    }
        
}
