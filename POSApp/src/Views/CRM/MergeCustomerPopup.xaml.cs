using POSApp.Events;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;

namespace POSApp.Views.CRM
{
    /// <summary>
    /// Interaction logic for MergeCustomerPopup.xaml
    /// </summary>
    public partial class MergeCustomerPopup : Window
    {
        public MergeCustomerPopup()
        {
            InitializeComponent();
            // The view model is created directly, so MEF does not fill its imports here; the
            // aggregator is set by hand and OnImportsSatisfied is run for this instance.
            viewModel = new MergeCustomerViewModel { EventAggregator = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<Microsoft.Practices.Prism.Events.IEventAggregator>() };
            viewModel.OnImportsSatisfied();
            // The view model raises CloseAfterSuccess after a successful merge, and this handler
            // closes the window.
            viewModel.CloseAfterSuccess += () => Close();

            this.DataContext = viewModel;
        }

        [Import]
        public MergeCustomerViewModel viewModel
        {
            get { return this.DataContext as MergeCustomerViewModel; }
            set { this.DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #region keyboard interaction

        private void ddlClassTypeGeneral_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var combo = sender as Telerik.Windows.Controls.RadComboBox;
            /// check key code fro left , right , down , up button
            if ((e.Key == System.Windows.Input.Key.Down) || (e.Key == System.Windows.Input.Key.Up) || (e.Key == System.Windows.Input.Key.Left) || (e.Key == System.Windows.Input.Key.Right))
            {
                if (!combo.IsDropDownOpen)
                {
                    combo.IsDropDownOpen = true;
                }
            }
        }
        #endregion


    }
}
