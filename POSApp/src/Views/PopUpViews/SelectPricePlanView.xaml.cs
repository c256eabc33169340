using System.Windows.Controls;

namespace POSApp.Views.PopUpViews
{
    /// <summary>
    /// Interaction logic for SelectPricePlanView.xaml
    /// </summary>
    public partial class SelectPricePlanView : UserControl
    {
        /// <summary>
        /// Plain view with no code-behind logic of its own.
        /// </summary>
        public SelectPricePlanView()
        {
            InitializeComponent();
        }
    }
}
