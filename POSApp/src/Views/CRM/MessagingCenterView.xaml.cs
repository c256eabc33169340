/*
 * An MEF-exported view whose imported MessagingCenterViewModel becomes its DataContext. After MEF
 * has set that import, OnImportsSatisfied checks rdBtn1, so the view opens with that button
 * selected.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Events;
using POSApp.ViewModels.CRM;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.CRM
{
    /// <summary>
    /// Interaction logic for MessagingCenterView.xaml
    /// </summary>
    [Export]
    public partial class MessagingCenterView : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public MessagingCenterViewModel viewModel
        {
            get { return this.DataContext as MessagingCenterViewModel; }
            set { this.DataContext = value; }
        }

        public MessagingCenterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs after the import is assigned, so anything reacting to the check already sees the
        /// bound view model.
        /// </summary>
        public void OnImportsSatisfied()
        {
            this.rdBtn1.IsChecked = true;
        }
    }
}
