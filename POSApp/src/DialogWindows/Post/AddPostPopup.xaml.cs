/*
 * A window for composing a post in an HTML editor, bound to an AddPostPopupViewModel built from
 * the given post and event handler. When the editor loads, the window fills the editor body from
 * the view model's PostContentXaml and appends a PDF button to the editor's second toolbar. That
 * button opens a file picker limited to .pdf files. The chosen file is turned into an HTML string
 * by the view model's static converter and inserted into the editor. Button_Click separately opens
 * the "cmButton" context menu anchored to whichever button raised it.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Win32;
using POSApp.Controls;
using POSApp.Models;
using POSApp.Properties;
using POSApp.ViewModels.POSTS;
using SpiceLogic.WpfHtmlEditor.EditorEventArgs;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using POSApp.Data.DataModels.POSTS;

namespace POSApp.DialogWindows.Post
{
    /// <summary>
    /// Interaction logic for AddPostPopup.xaml
    /// </summary>
    public partial class AddPostPopup : Window
    {
        /// <summary>
        /// This holds the handler passed to the constructor, which also goes to the view model.
        /// </summary>
        private EventHandler eventHandler { get; set; }

        public AddPostPopup(Data.DataModels.POSTS.Post postObj, EventHandler eventHandler)
        {
            InitializeComponent();
            // The DataContext is set here, so viewModel reads this instance from the moment
            // construction finishes.
            this.DataContext = new AddPostPopupViewModel(postObj, eventHandler);
            this.eventHandler = eventHandler;
        }

        public AddPostPopupViewModel viewModel
        {
            get { return this.DataContext as AddPostPopupViewModel; }
            set { this.DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void AddPdf_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // The filter string is a description, then a pipe, then the file pattern.
            openFileDialog.Filter = "PDF Files | *.pdf";

            bool? result = openFileDialog.ShowDialog();
            // ShowDialog returns a nullable bool, and only true means a file was picked;
            // cancelling the picker skips the insert.
            if (result == true)
            {
                string filePath = openFileDialog.FileName;
                // The conversion is a static call, so it does not read the bound view model's
                // state.
                string htmlContent = AddPostPopupViewModel.ConvertPdfToHtmlString(filePath);

                Editor.Content.InsertHtml(htmlContent, false);
            }
        }

        private void Editor_StatusChanged(object sender, StatusChangedEventArgs e)
        {

        }

        private void Editor_FTPUpload_Completed(object sender, RoutedEventArgs e)
        {

        }

        private void Editor_Loaded(object sender, RoutedEventArgs e)
        {
            // This runs on the editor's Loaded event, which is when the body is loaded from the
            // view model and the toolbar button is added.
            Editor.BodyHtml = viewModel.PostContentXaml;
            SetPDFButton();
            eventHandler = eventHandler;
        }

        private void SetPDFButton()
        {
            // This converts the GDI bitmap resource pdf_icon into a WPF BitmapSource through its
            // HBITMAP handle, so it can be used as an Image source.
            var imageSource = Imaging.CreateBitmapSourceFromHBitmap(
            POSApp.Properties.Resources.pdf_icon.GetHbitmap(),
            IntPtr.Zero,
            System.Windows.Int32Rect.Empty,
            BitmapSizeOptions.FromEmptyOptions()
        );
            // The icon is 20 by 20, with a 5-pixel right margin that separates it from the text
            // beside it.
            var icon = new Image
            {
                Source = imageSource,
                Width = 20,
                Height = 20,
                Margin = new Thickness(0, 0, 5, 0),
                VerticalAlignment = VerticalAlignment.Center
            };

            // 📝 PDF Text
            var textBlock = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                FontWeight = FontWeights.Medium,
                Foreground = Brushes.Black
            };

            // 🟡 Full content panel inside button
            var contentPanel = new StackPanel
            {
                Orientation = System.Windows.Controls.Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Center
            };

            // The horizontal panel lays out its children in the order they are added, so the icon
            // sits left of the text.
            contentPanel.Children.Add(icon);
            contentPanel.Children.Add(textBlock);

            // 🔵 Button with icon + text
            var btnAddPDF = new Button
            {
                Content = contentPanel,
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(1),
                Background = Brushes.Transparent,
                Padding = new Thickness(6, 3, 6, 3),
                Margin = new Thickness(2),
                Cursor = Cursors.Hand,
                ToolTip = "Attach a PDF"
            };

            // 🎯 Hover effect
            btnAddPDF.MouseEnter += (s, o) =>
            {
                // On hover the button gets a light grey background (RGB 230,230,230) and a blue
                // border. MouseLeave restores the transparent background and grey border it was
                // created with.
                btnAddPDF.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(230, 230, 230));

                btnAddPDF.BorderBrush = Brushes.DodgerBlue;
            };

            btnAddPDF.MouseLeave += (s, o) =>
            {
                btnAddPDF.Background = Brushes.Transparent;
                btnAddPDF.BorderBrush = Brushes.Gray;
            };


            // Clicking this button runs the same PDF picker and insert path as AddPdf_Click.
            btnAddPDF.Click += AddPdf_Click;


            // The button is appended after the toolbar's existing items.
            Editor.Toolbar2.ToolBar.Items.Add(btnAddPDF);
        }


        private void Editor_HtmlChanged(object sender, EventArgs e)
        {

        }

        protected void Button_Click(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops the click from bubbling to parent elements.
            e.Handled = true;
            var btn = sender as Button;
            // The menu is looked up from this window's resources and upward.
            var cm = this.FindResource("cmButton") as ContextMenu;
            // Anchoring the menu to the clicked button before opening it positions the menu
            // relative to that button.
            cm.PlacementTarget = btn;
            cm.IsOpen = true;
        }
    }
}
