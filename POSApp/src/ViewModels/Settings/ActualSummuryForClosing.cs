/*
 * PayType holds a payment id, payment type name and amount, and raises a property change
 * notification on every assignment, even when the value is unchanged, so bound views refresh.
 * ActualSummuryForClosing is a plain key and value pair of strings that raises no notifications.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Microsoft.Practices.ServiceLocation;
using MvvmValidation;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Models;

namespace POSApp.ViewModels.Settings
{
    public class PayType : ViewModelBase
    {
        int id;
        string paymentType;
        decimal amount;
        public int Id
        {
            get { return id; }
            set
            {
                id = value;
                this.RaisePropertyChanged("Id");
            }
        }


        public string PaymentType
        {
            get { return paymentType; }
            set
            {
                paymentType = value;
                this.RaisePropertyChanged("PaymentType");
            }
        }


        public decimal Amount
        {
            get { return amount; }
            set
            {
                amount = value;
                this.RaisePropertyChanged("Amount");
            }
        }
    }

    /// <summary>
    /// Both properties are plain auto-properties, so views bound to them are not told of later
    /// changes.
    /// </summary>
    public class ActualSummuryForClosing
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
