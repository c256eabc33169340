/*
 * Settings view whose view model is created in the constructor and exposed through a read-only
 * property that reads the DataContext back.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.Common;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for CourseTeeSheetSetting.xaml
    /// </summary>
    [Export]
    public partial class CourseTeeSheetSetting : UserControl
    {
        public CourseTeeSheetSettingViewModel viewModel { 
            get { 
                return this.DataContext as CourseTeeSheetSettingViewModel; 
            }
        }

        public CourseTeeSheetSetting()
        {
            // Set before InitializeComponent, so bindings declared in the XAML resolve against
            // this view model as soon as they are created.
            this.DataContext = new CourseTeeSheetSettingViewModel();
            InitializeComponent();
        }
    }
}
