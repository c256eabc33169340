/*
 * Shows an HTML template read-only: the HTML passed to the constructor is loaded into the Editor
 * control once, after its components exist.
 */
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.CRM
{
    /// <summary>
    /// Interaction logic for ViewTemplatePopUp.xaml
    /// </summary>
    public partial class ViewTemplatePopUp : Window
    {
        public ViewTemplatePopUp(string html)
        {
            InitializeComponent();
            Editor.DocumentHtml = html;
        }
    }
}
