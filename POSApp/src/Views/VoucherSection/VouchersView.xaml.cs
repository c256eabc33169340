namespace POSApp.Views.VoucherSection
{
    using System.Windows.Controls;

    using POSApp.ViewModels.Vouchers;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Vouchers view
    /// </summary>
    [Export]
    public partial class VouchersView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VouchersView"/> class.
        /// </summary>
        public VouchersView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the VoucherViewModel.
        /// </summary>
        [Import]
        public VouchersSectionViewModel viewModel
        {
            // The view model is held only as the DataContext; a DataContext of another type reads
            // back as null.
            get { return this.DataContext as VouchersSectionViewModel; }
            set { this.DataContext = value; }
        }
    }
}
