/*
 * Window whose code-behind does nothing but load its XAML-defined content in the constructor; it
 * declares no fields, properties or event handlers.
 */
using log4net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for POSLinkPaxPaymentWindow.xaml
    /// </summary>
    public partial class POSLinkPaxPaymentWindow : Window
    {

        public POSLinkPaxPaymentWindow()
        {
            InitializeComponent();
        }
    }
}
