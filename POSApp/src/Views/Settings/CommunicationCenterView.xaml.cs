/*
 * Code-behind for a settings user control that MEF creates and exports. The imported view model is
 * kept only as the DataContext. Once the imports are satisfied, a radio button is checked so that
 * the view opens on that choice.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class CommunicationCenterView : UserControl,System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        [Import]
        public CommunicationCenterViewModel viewModel
        {
            // The as cast returns null when DataContext holds another type or nothing.
            get { return this.DataContext as CommunicationCenterViewModel; }
            set { this.DataContext = value; }

        }
        public CommunicationCenterView()
        {        
            InitializeComponent();        
        }
        /// <summary>
        /// Runs after MEF imports are in place, so the emails tab starts selected.
        /// </summary>
        public void OnImportsSatisfied()
        {
            this.rdBtnClubEmails.IsChecked = true;
        }
    }
}
