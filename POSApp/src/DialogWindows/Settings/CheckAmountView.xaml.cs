using POSApp.ViewModels.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows;
using System.Windows.Markup;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for CheckAmountView.xaml
    /// </summary>
    public partial class CheckAmountView : Window, INotifyPropertyChanged, IComponentConnector
    {
        /// <summary>
        /// Total of the rows other than the one being changed, taken again at each change; the
        /// changed row's value adds to it.
        /// </summary>
        public decimal prevAmount;
        /// <summary>
        /// A flag more than an amount: 0 means the row's value replaces the total while no other row
        /// holds an amount, and any other value means it adds to prevAmount. btnAddCheckAmt_Click
        /// sets it to 1.
        /// </summary>
        public decimal nullAmount;
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public List<decimal> CheckAmounts { get; set; }

        public CheckAmountViewmodel viewModel
        {
            get
            {
                return (DataContext as CheckAmountViewmodel);
            }
            set
            {
                DataContext = value;
                RaisePropertyChanged("viewModel");
            }
        }

        public CheckAmountView()
        {
            InitializeComponent();
            CheckAmounts = new List<decimal>();
            viewModel = new CheckAmountViewmodel();
            prevAmount = viewModel.CheckAmount;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void TextBox_TargetUpdated(object sender, DataTransferEventArgs e)
        {

        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The list is rebuilt on every change, so it only ever holds the current value and
                // final equals result.
                CheckAmounts = new List<decimal>();
                var MainComponent = (sender as TextBox).Text;

                if (viewModel.CheckAmount == 0)
                {
                    nullAmount = viewModel.CheckAmount;
                }


                prevAmount = viewModel.PaymentModes.Where(x => x != (sender as FrameworkElement).DataContext).Sum(x => x.DayEndPaymentAmount);

                // Text that is not a number, such as a lone ".", counts as an empty field.
                if (decimal.TryParse(MainComponent, out decimal result))
                {
                    CheckAmounts.Add(result);
                    decimal final = CheckAmounts.Sum();
                    decimal overAllSum = prevAmount;


                    if (nullAmount == 0 && prevAmount == 0)
                    {
                        viewModel.CheckAmount = final;
                    }
                    else
                    {
                        // Adds to the total loaded at the first change after Add. For example, 150
                        // in the first row is the total, so after Add, typing 40 shows 150 + 40 =
                        // 190.
                        overAllSum += final;
                        viewModel.CheckAmount = overAllSum;
                    }
                }
                else
                {
                    // An empty field clears only this row's share of the total.
                    viewModel.CheckAmount = prevAmount;
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            // Tests the text as it would read with the typed characters inserted at the caret, and
            // rejects the keystroke if that fails the pattern. For example, ".5", "12." and "3.25"
            // pass, and "1.2.3" does not.
            e.Handled = !regex.IsMatch((sender as RadMaskedNumericInput).Text.Insert((sender as RadMaskedNumericInput).SelectionStart, e.Text));
        }

        private void btnAddCheckAmt_Click(object sender, RoutedEventArgs e)
        {
            // A new row is added only when the last row is not 0. LastOrDefault gives null on an
            // empty list, which throws here.
            if (viewModel.PaymentModes.LastOrDefault().DayEndPaymentAmount != 0)
            {
                viewModel.NewPaymentMode = new DayEndPaymentMode();
                viewModel.PaymentModes.Add(viewModel.NewPaymentMode);
                // nullAmount = 1 switches later changes to add onto the other rows' total.
                prevAmount = 0;
                nullAmount = 1;
            }
        }

        private void txtamount_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // Replaces the collection instead of clearing it, so any binding to the old collection
            // keeps the old rows. prevAmount and nullAmount are left as they are.
            viewModel.PaymentModes = new System.Collections.ObjectModel.ObservableCollection<DayEndPaymentMode>();
            viewModel.PaymentModes.Add(new DayEndPaymentMode());
            viewModel.CheckAmount = 0;
        }

        private void txtamount_ValueChanged(object sender, RadRoutedEventArgs e)
        {
            try
            {
                CheckAmounts = new List<decimal>();
                // A cleared input has a null Value, which gives an empty string and so the
                // empty-field branch below.
                var MainComponent = Convert.ToString((sender as RadMaskedNumericInput).Value);

                if (viewModel.CheckAmount == 0)
                {
                    nullAmount = viewModel.CheckAmount;
                }


                prevAmount = viewModel.PaymentModes.Where(x => x != (sender as FrameworkElement).DataContext).Sum(x => x.DayEndPaymentAmount);

                if (!String.IsNullOrEmpty(MainComponent))
                {
                    decimal result = Convert.ToDecimal(MainComponent);
                    CheckAmounts.Add(result);
                    decimal final = CheckAmounts.Sum();
                    decimal overAllSum = prevAmount;


                    if (nullAmount == 0 && prevAmount == 0)
                    {
                        viewModel.CheckAmount = final;
                    }
                    else
                    {
                        overAllSum += final;
                        viewModel.CheckAmount = overAllSum;
                    }
                }
                else
                {
                    viewModel.CheckAmount = prevAmount;
                }
            }
            catch (Exception)
            {

                throw;
            }
        }
    }
}
