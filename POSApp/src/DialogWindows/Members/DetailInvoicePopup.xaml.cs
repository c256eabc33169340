/*
 * Shows a single membership invoice in a dialog whose data context is a
 * DetailInvoicePopupViewModel built from the invoice passed in. The window listens for the view
 * model's AfterNullRecord event and closes itself when the view model reports that the record is
 * null. The close button closes it directly.
 */
using System.ComponentModel.Composition;
using System.Windows;

using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Members;
namespace POSApp.DialogWindows.Members
{
    /// <summary>
    /// Interaction logic for DetailInvoicePopup.xaml
    /// </summary>
    public partial class DetailInvoicePopup : Window
    {
        MembershipInvoice selectedMember;
        public DetailInvoicePopup(MembershipInvoice selectedMember)
        {
            InitializeComponent();
            SelectedMember = selectedMember;
            // Assigning viewModel writes DataContext, because the property is backed by
            // DataContext.
            this.viewModel = new DetailInvoicePopupViewModel(SelectedMember);
            // The handler is subscribed after the view model's constructor returns, so it only
            // sees events raised after that point.
            this.viewModel.AfterNullRecord += ViewModel_AfterNullRecord;
        }

        public MembershipInvoice SelectedMember { get => selectedMember; set => selectedMember = value; }

        private void ViewModel_AfterNullRecord(object sender, System.EventArgs e)
        {
            // The event alone does not close the window; the window closes only while IsRecordNull
            // is true.
            if (this.viewModel.IsRecordNull)
            {
                this.Close();
            }
        }

        #region Properties

        /// <summary>
        /// Specifies the view model for this view
        /// </summary>
        public DetailInvoicePopupViewModel viewModel { get => this.DataContext as DetailInvoicePopupViewModel; set => this.DataContext = value; }

        #endregion

        #region Event Handlers

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }



        #endregion
    }
}
