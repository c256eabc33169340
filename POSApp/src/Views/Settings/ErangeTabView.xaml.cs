/*
 * Settings tab for Erange integration, bound to an imported ErangeTabViewModel. The Url and Bkurl
 * labels and boxes start hidden and are shown only while the integration type selected in the
 * combo box is named "URL". Picking any other type empties both boxes and hides them again. Saving
 * passes the view model's user name and password to SaveErangeSettings, along with the club id of
 * the course selected in ApplicationData.
 */
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.Common;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for ErangeTabView.xaml
    /// </summary>
    [Export]
    public partial class ErangeTabView : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public ErangeTabViewModel viewModel
        {
            get { return this.DataContext as ErangeTabViewModel; }
            set { this.DataContext = value; }
        }
        #region Public Methods
        public void OnImportsSatisfied()
        {
           
        }
        #endregion
        public ErangeTabView()
        {
            InitializeComponent();
            // Hidden, unlike Collapsed, keeps the space these fields take in the layout, so
            // showing them later does not shift the rest of the form.
            textblockUrl.Visibility = System.Windows.Visibility.Hidden;
            textboxUrl.Visibility = System.Windows.Visibility.Hidden;
            textblockBkurl.Visibility = System.Windows.Visibility.Hidden;
            textboxBkurl.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// The password is the one the Password box shows, loaded from the saved setting or typed
        /// over it. SelectedCourse and its Club must be set, or this throws.
        /// </summary>
        private void SaveErange_click(object sender, System.Windows.RoutedEventArgs e)
        {
            viewModel.SaveErangeSettings(viewModel.UserName, viewModel.Password, ApplicationData.Instance.SelectedCourse.Club.ClubId);
        }

        private void RadDropDownButtonIntegrationType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combobox = sender as ComboBox;
            // A null selection, such as when the list is cleared, leaves the fields as they are.
            if(combobox.SelectedItem != null)
            {
                // The match is exact and case-sensitive, so a type named "Url" takes the else
                // branch.
                if ((combobox.SelectedItem as IntegrationType).Name == "URL")
                {
                    textblockUrl.Visibility = System.Windows.Visibility.Visible;
                    textboxUrl.Visibility = System.Windows.Visibility.Visible;
                    textblockBkurl.Visibility = System.Windows.Visibility.Visible;
                    textboxBkurl.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    // Both boxes are emptied before they are hidden, so a URL typed earlier is not
                    // kept once another type is chosen.
                    textboxUrl.Text = "";
                    textboxBkurl.Text = "";
                    textblockUrl.Visibility = System.Windows.Visibility.Hidden;
                    textboxUrl.Visibility = System.Windows.Visibility.Hidden;
                    textblockBkurl.Visibility = System.Windows.Visibility.Hidden;
                    textboxBkurl.Visibility = System.Windows.Visibility.Hidden;
                }
            }
           
        }
    }
}
