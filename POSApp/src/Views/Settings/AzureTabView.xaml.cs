/*
 * MEF-exported settings tab whose only logic is binding the imported AzureTabViewModel as its
 * DataContext.
 */
using Microsoft.Practices.Prism.Events;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using POSApp.ViewModels.Settings;
using POSApp.Config;
using POSApp.Data.DataModels.Settings;
using System.Windows;
/// <summary> 
/// Description: Ability to Connect to Azure PMS
/// </summary>
namespace POSApp.Views.Settings
{
    [Export]
    public partial class AzureTabView : System.Windows.Controls.UserControl, IPartImportsSatisfiedNotification
    {
        public AzureTabView()
        {
            InitializeComponent();
        }

        [Import]
        public AzureTabViewModel viewModel
        {
            get
            {
                // The as-cast returns null rather than throwing when DataContext holds something
                // other than an AzureTabViewModel.
                return this.DataContext as AzureTabViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        /// <summary>
        /// MEF calls this once the viewModel import has been set; the body is empty, so nothing
        /// happens at that point.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}
