/*
 * Hosts the add, edit or display dialog for a membership. The window passes itself, as
 * IAddEditMembershipWindow, to a DetailsMembershipPopViewModel, which becomes its data context.
 * When the view model raises AfterSubmit, the window closes only if the view model then reports
 * IsValid. The close button closes it unconditionally.
 */
using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Members;

/// <summary>
/// The <see cref="POSApp.DialogWindows"/> namespace.
/// </summary>
namespace POSApp.DialogWindows.Members
{
    /// <summary>
    /// Interaction logic for DetailsMembershipPop.xaml
    /// </summary>
    public partial class DetailsMembershipPop : Window, IAddEditMembershipWindow
    {

        #region Properties

        public DetailsMembershipPopViewModel viewModel { get; set; }
        public Membership Membership { get; set; }
        public WindowMode Mode { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// The constructor of class <see cref="DetailsMembershipPop"/>
        /// </summary>
        /// <param name="mode">Specifies the window mode i.e Display,Add,Edit</param>
        /// <param name="user">Specifies the user</param>
        public DetailsMembershipPop(WindowMode mode, Membership user = null)
        {
            InitializeComponent();
            // Membership and Mode are set before the view model is created, because the view model
            // is handed this window and can read them during its construction. Membership stays
            // null when the caller omits it.
            this.Membership = user;
            this.Mode = mode;
            this.viewModel = new DetailsMembershipPopViewModel(this);
            this.DataContext = viewModel;
            this.viewModel.AfterSubmit += ViewModel_AfterSubmit;
        }

        private void ViewModel_AfterSubmit(object sender, System.EventArgs e)
        {
            // A submit that leaves IsValid false keeps the dialog open.
            if (this.viewModel.IsValid)
            {
                this.Close();
            }
        }

        #endregion

        #region Event Handlers

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion
    }
}
