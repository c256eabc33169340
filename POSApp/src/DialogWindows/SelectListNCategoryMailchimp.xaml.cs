/*
 * Dialog that lets the user pick either a Mailchimp list or a list category, depending on the
 * constructor flag, and then exposes the chosen item's id through Selected. The constructor
 * creates the view model, which becomes the DataContext. The view model's close request is routed
 * to the same handler as the close button, which copies the id before closing the window.
 */
using MTSCRANET;
using POSApp.Controls;
using POSApp.Data;
using POSApp.Models;
using POSApp.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for SelectListNCategoryMailchimp.xaml
    /// </summary>
    public partial class SelectListNCategoryMailchimp : Window
    {
        private string selected;
        /// <summary>
        /// Stays null if the dialog closes with no item selected.
        /// </summary>
        public string Selected
        {
            set { selected = value; }
            get { return selected; }
        }
        public SelectListNCategoryMailchimp(bool isListCategory, MailChimpModel mailChimpModel)
        {
            viewModel = new SelectListNCategoryMailchimpViewModel(isListCategory, mailChimpModel);            
            InitializeComponent();
            viewModel.OnRequestClose += (s, e) => this.CloseBtn_Click(s, e);
            // Only in category mode is the list grid hidden and the category grid shown; otherwise
            // the XAML's default visibility applies.
            if (isListCategory)
            {
                this.MailchimpListRGV.Visibility = Visibility.Collapsed;
                this.MailchimpListCategoryRGV.Visibility = Visibility.Visible;
            }
        }

        [System.ComponentModel.Composition.Import]
        public SelectListNCategoryMailchimpViewModel viewModel
        {
            get { return DataContext as SelectListNCategoryMailchimpViewModel; }
            set { this.DataContext = value; }
        }

        private void CloseBtn_Click(object sender, EventArgs e)
        {
            if (viewModel.isListCategory)
            {
                if (viewModel.SelectedmailChimpListCategory != null)
                {
                    this.Selected = viewModel.SelectedmailChimpListCategory.id;
                }
            }
            else
            {
                if (viewModel.SelectedMailChimpList != null)
                {
                    this.Selected = viewModel.SelectedMailChimpList.id;
                }
            }
            this.Close();
        }
    }
}
