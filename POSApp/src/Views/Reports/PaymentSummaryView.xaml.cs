namespace POSApp.Views.Reports
{
    using POSApp.ViewModels.Report;

    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PaymentSummaryView.xaml
    /// </summary>
    /// 
    [Export]
    public partial class PaymentSummaryView : UserControl
    {
        #region Constructors and Destructors
        public PaymentSummaryView()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Import

        /// <summary>
        ///     Gets or sets the view model.
        /// </summary>
        /// <value>
        ///     The view model.
        /// </value>
        [Import]
        public PaymentSummaryViewModel viewModel
        {
            get
            {
                return this.DataContext as PaymentSummaryViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        #endregion
    }
}
