/*
 * Code-behind for a settings user control whose imported view model is kept only as the
 * DataContext. A button click passes two values back to that view model for saving: the selected
 * course's club id and the view model's own API key.
 */
using FileHelpers;
using log4net;
using Microsoft.Practices.Prism.Events;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class CriticalImpactView : UserControl, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        [Import]
        public CriticalImpactViewModel viewModel
        {
            // The as cast returns null when DataContext holds another type or nothing.
            get { return this.DataContext as ViewModels.Settings.CriticalImpactViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Left empty, so no extra setup runs after the import setter fills DataContext.
        /// </summary>
        public void OnImportsSatisfied()
        {
           
        }
        public CriticalImpactView()
        {
            InitializeComponent();
        }
        

    /// <summary>
    /// Saves the API key for the club of the selected course; it fails if no course is selected.
    /// </summary>
    private void SaveCriticalImpact_click(object sender, RoutedEventArgs e)
        {
            viewModel.SaveCriticalImpact(ApplicationData.Instance.SelectedCourse.Club.ClubId,viewModel.Apikey);
        }
    }
}
