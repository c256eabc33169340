/*
 * Shows a dialog for picking an SVG file, turns it into a named icon and passes it to a view
 * model. The view model lives in DataContext, so whatever instance is assigned last, whether the
 * constructor's or one imported by MEF composition, is the one the XAML bindings and the upload
 * call use. Save closes the dialog with a true result.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Forms;
using System.IO;
using POSApp.Common;
using POSApp.Models;
using POSApp.ViewModels;

using Button = System.Windows.Controls.Button;
using MessageBox = System.Windows.MessageBox;

namespace POSApp.DialogWindows
{
    [Export]
    public partial class SelectIconPopup
    {
        public SelectIconPopup()
        {
            InitializeComponent();
            ViewModel = new SelectIconViewModel();
        }

        [Import]
        public SelectIconViewModel ViewModel
        {
            // Yields null when DataContext holds anything other than a SelectIconViewModel.
            get { return DataContext as SelectIconViewModel; }
            set { DataContext = value; }
        }

        private void OnSelectButtonClicked(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new OpenFileDialog { CheckFileExists = true, Filter = "Svg Icons (*.svg)|*.svg" };
            using (openFileDialog)
            {
                var result = openFileDialog.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        // This is set before the file is parsed, so the chosen path stays visible
                        // even when merging fails.
                        UploadIcon.Text = openFileDialog.FileName;
                        // SafeFileName carries no directory, so for example "C:\icons\cart.svg"
                        // gives the icon name "cart".
                        var iconName = Path.GetFileNameWithoutExtension(openFileDialog.SafeFileName);
                        var iconPathData = SvgHelper.MergePaths(openFileDialog.FileName);
                        ViewModel.UploadIcon(new SvgIcon { Name = iconName, Data = iconPathData });
                    }
                    catch (System.Exception exception)
                    {
                        // Failures from reading or merging the SVG become an alert instead of
                        // escaping the click handler.
                        AlertManager.ShowAlert(exception.Message, null, 2000);
                    }
                }
            }
        }

        private void OnSaveButtonClicked(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and makes that call
            // return true.
            DialogResult = true;
        }
    }
}
