/*
 * MEF-exported user control that the container can create; construction loads its layout from the
 * XAML markup.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for OrderDetailsView.xaml
    /// </summary>
    [Export]
    public partial class OrderDetailsView : UserControl
    {
        public OrderDetailsView()
        {
            InitializeComponent();
        }
    }
}
