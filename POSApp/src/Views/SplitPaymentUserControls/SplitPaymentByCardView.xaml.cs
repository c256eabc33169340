/*
 * Card payment panel for a split payment that builds its own CardViewModel as the DataContext and
 * starts the ChangeColor storyboard from its resources. The expiry-year combo box is filled in
 * code, and Enter in either combo box moves focus to the next control.
 */
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp.Views.SplitPaymentUserControls
{
    /// <summary>
    /// Interaction logic for SplitPaymentByCardView.xaml
    /// </summary>
    
    public partial class SplitPaymentByCardView : UserControl
    {
        public SplitPaymentByCardView()
        {{
                InitializeComponent();
                (this.FindResource("ChangeColor") as System.Windows.Media.Animation.Storyboard).Begin();
                this.DataContext = new POSApp.ViewModels.SplitPayment.CardViewModel();
                List<RadComboBoxItem> yearsDataSource = new List<RadComboBoxItem>();
                // Yields fifty consecutive years starting with the current one, so if the year is
                // Y the list runs from Y to Y+49.
                Enumerable.Range(DateTime.Today.Year, 50).ToList().ForEach((x) =>
                {
                    yearsDataSource.Add(new RadComboBoxItem() { Content = x.ToString() });
                });
                this.ComboBoxYear.ItemsSource = yearsDataSource;
            } }
        private void RadComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var control = sender as Telerik.Windows.Controls.RadComboBox;
            if (control != null)
            {
                if (e.Key == Key.Return)
                {
                    // Moving focus on Return lets the keyboard step through the fields without a
                    // mouse.
                    control.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }
        private void ComboBoxYear_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var control = sender as Telerik.Windows.Controls.RadComboBox;
            if (control != null)
            {
                if (e.Key == Key.Return)
                {
                    control.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }
    }
}
