/*
 * Shows the add/edit dialog for a membership. The window keeps the membership and the window mode,
 * and hands itself to AddEditMembershipViewModel through IAddEditMembershipWindow. Submitting
 * delegates to the view model, and the window closes only when validation passes.
 */
using System.Windows;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for AddEditMembershipWindow.xaml
    /// </summary>
    public partial class AddEditMembershipWindow : Window, IAddEditMembershipWindow
    {
        string password, confirmPassword;
        public AddEditMembershipWindow(WindowMode mode, Membership membership = null)
        {
            InitializeComponent();
            // Null unless the caller passes an existing membership.
            Membership = membership;
            Mode = mode;
            viewModel = new AddEditMembershipViewModel(this);
            DataContext = viewModel;

        }
        public Membership Membership { get; set; }
        public WindowMode Mode { get; set; }
        public AddEditMembershipViewModel viewModel { get; set; }
        /// <summary>
        /// Submit runs first so that IsValid reflects the current input; when IsValid is false the
        /// window stays open for correction.
        /// </summary>
        public void Submit_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Submit();
            if (viewModel.IsValid)
            {
                Close();
            }
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #region IWindow implementation
        void IAddEditMembershipWindow.Close()
        {
            this.Close();
        }

        bool? IAddEditMembershipWindow.DialogResult
        {
            get { return DialogResult; }
            set { DialogResult = value; }
        }
        #endregion
    }
}
