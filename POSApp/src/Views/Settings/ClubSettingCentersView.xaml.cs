/*
 * Code-behind for a MEF-exported club settings centers view whose DataContext is the imported
 * ClubSettingCentersViewModel. Once MEF has satisfied the imports, the view checks the
 * rdBtnRegister radio button so that option starts selected.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.ViewModels.Settings;
using RestSharp;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for ClubSettingCentersView.xaml
    /// </summary>
    [Export]
    public partial class ClubSettingCentersView : UserControl, IPartImportsSatisfiedNotification
    {
        #region Properties
        [Import]
        public ClubSettingCentersViewModel viewModel
        {
            get { return this.DataContext as ClubSettingCentersViewModel; }
            set { this.DataContext = value; }
        }
        #endregion
        #region Constructor
        public ClubSettingCentersView()
        {
            InitializeComponent();
        }
        #endregion
        #region Public Methods
        public void OnImportsSatisfied()
        {
            // MEF calls this only after every import is set, so the view model is already the
            // DataContext when this check takes effect.
            rdBtnRegister.IsChecked = true;
        }
        #endregion
    }
}
