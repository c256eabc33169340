/*
 * Window code-behind whose constructor only loads the XAML-defined layout through
 * InitializeComponent; the class adds no fields, handlers or other logic.
 */
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using System.ComponentModel.Composition;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using POSApp.Services;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for LoyaltyModeWindow.xaml
    /// </summary>
    public partial class LoyaltyModeWindow : Window
    {
        public LoyaltyModeWindow()
        {
            InitializeComponent();
        }
    }
}
