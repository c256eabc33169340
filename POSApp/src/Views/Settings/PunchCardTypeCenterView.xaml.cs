/*
 * Code-behind whose view model is injected by MEF into viewModel and kept as the DataContext. Once
 * all imports are set, the first radio button is checked so the view opens with that option
 * selected.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for PunchCardTypeCenterView.xaml
    /// </summary>
    [Export]
    public partial class PunchCardTypeCenterView : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public PunchCardTypeCenterViewModel viewModel
        {
            get
            {
                return this.DataContext as PunchCardTypeCenterViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        public PunchCardTypeCenterView()
        {
            InitializeComponent();
        }
        
        public void OnImportsSatisfied()
        {
            // Runs after the constructor, so rdBtn1 already exists from InitializeComponent.
            this.rdBtn1.IsChecked = true;
        }

    }
}
