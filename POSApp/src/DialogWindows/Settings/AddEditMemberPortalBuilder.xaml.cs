/*
 * Dialog for adding or editing a member portal section. The constructor creates an
 * AddEditMemberPortalBuilderViewModel from the MemberPortalSectionlist, the refresh event handler
 * and the window, and makes it the DataContext. The window also implements INotifyPropertyChanged
 * with its own PropertyChanged event, and its close button simply closes the window.
 */
using POSApp.Models;
using POSApp.ViewModels.Settings;
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddEditMemberPortalBuilder.xaml
    /// </summary>
    public partial class AddEditMemberPortalBuilder : Window, INotifyPropertyChanged
    {
        #region Properties
        EventHandler refreshMemberPortalBuilderListEvent;
        #endregion
        #region Constructors
        public AddEditMemberPortalBuilder(MemberPortalSectionlist memberPortalSectionlist, EventHandler RefreshMemberPortalBuilderListEvent)
        {
            this.InitializeComponent();
            // The refresh handler is handed straight to the view model together with the window,
            // so any list refresh after saving is triggered from the view model.
            this.DataContext = new AddEditMemberPortalBuilderViewModel(memberPortalSectionlist, RefreshMemberPortalBuilderListEvent, this);
        }
        #endregion
        #region Methods
        public AddEditMemberPortalBuilderViewModel viewModel
        {
            // viewModel is a typed view of DataContext: setting it replaces the DataContext, and
            // the getter returns null if DataContext is not an
            // AddEditMemberPortalBuilderViewModel.
            set { this.DataContext = value; }
            get { return this.DataContext as AddEditMemberPortalBuilderViewModel; }
        }
        #endregion

        #region Trigger
        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            // The null check skips raising the event when nothing has subscribed, since invoking a
            // null delegate would throw a NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Envent Handlers
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

    }
}
