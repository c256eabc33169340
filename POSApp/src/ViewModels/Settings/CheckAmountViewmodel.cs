/*
 * Backs a dialog where the user lists payment amounts for a day-end check and hands their total
 * back to the caller. PaymentModes holds the rows and CheckAmount holds their sum. OnViewLoaded
 * must run first, because PaymentModes stays null until it does. Saving a non-negative total
 * raises AfterSave with the amount. A negative total shows a message and resets the list to one
 * blank row.
 */
using MahApps.Metro.SimpleChildWindow;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using Newtonsoft.Json;
using POSApp.Common;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Remoting.Contexts;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    public class CheckAmountViewmodel : ViewModelBase
    {
        #region Declaration
        private ObservableCollection<DayEndPaymentMode> paymentModes;
        private DayEndPaymentMode newPaymentMode;
        private decimal checkAmount;
        #endregion
        #region Properties
        public ObservableCollection<DayEndPaymentMode> PaymentModes
        {
            get
            {
                return this.paymentModes;
            }
            set
            {
                this.paymentModes = value;
                this.RaisePropertyChanged("PaymentModes");
            }
        }
        public TerminalDayEndClosingPaymentType Obj { get; set; }
        public DayEndPaymentMode NewPaymentMode
        {
            get
            {
                return this.newPaymentMode;
            }
            set
            {
                this.newPaymentMode = value;
                this.RaisePropertyChanged("NewPaymentMode");
            }
        }
        /// <summary>
        /// Recomputed from PaymentModes only on load, on delete and in the negative-amount reset of
        /// OnSaveCheckAmount; adding a row leaves it unchanged.
        /// </summary>
        public decimal CheckAmount
        {
            get
            {
                return this.checkAmount;
            }
            set
            {
                this.checkAmount = value;
                this.RaisePropertyChanged("CheckAmount");
            }
        }
        #endregion
        #region Command
        /// <summary>
        /// Gets the ViewLoadedCommand (Command wrapper for binding on EventToCommand TwoWayBinding) for the view. 
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        /// <summary>
        /// AddCheckAmountCommand.
        /// </summary>
        public ICommand AddCheckAmountCommand { get; set; }
        /// <summary>
        /// SaveCheckAmountCommand.
        /// </summary>
        public ICommand SaveCheckAmountCommand { get; set; }
        /// <summary>
        /// DeleteAmountCommand.
        /// </summary>
        public ICommand DeleteAmountCommand { get; set; }
        /// <summary>
        /// TextChangeCommand.
        /// </summary>
        public ICommand TextChangeCommand { get; set; }
        #endregion


        #region Delegates

        /// <summary>
        /// Raised with the boxed decimal CheckAmount as the sender and null event args, so
        /// subscribers read the amount from the sender.
        /// </summary>
        public event EventHandler AfterSave;
        #endregion
        #region Constructor
        public CheckAmountViewmodel()
        {            
            this.ViewLoadedCommand = new DelegateCommand(this.OnViewLoaded);
            this.AddCheckAmountCommand = new DelegateCommand(this.OnAddCheckAmount);
            this.SaveCheckAmountCommand = new DelegateCommand(this.OnSaveCheckAmount);            
            this.DeleteAmountCommand = new DelegateCommand<object>(this.OnDeleteCheckAmount);
            this.TextChangeCommand = new DelegateCommand<object>(this.OnTextChange);
            // Created once here; OnAddCheckAmount adds this same object reference every time it
            // runs.
            this.NewPaymentMode = new DayEndPaymentMode();
           
        }

        #endregion
        #region Methods
        private void OnTextChange(object obj)
        {
        }
        private void OnViewLoaded()
        {
           
            // The list always starts as one blank row, so the initial total is 0.
            this.PaymentModes = new ObservableCollection<DayEndPaymentMode>();
            this.PaymentModes.Add(new DayEndPaymentMode());
            var enteredAmt = this.PaymentModes.Sum(x => x.DayEndPaymentAmount);
            this.CheckAmount = enteredAmt;

        }
        private void OnSaveCheckAmount()
        {
            // Only a negative total is rejected; zero is passed on through AfterSave. For example,
            // -5 shows the message, resets the list to one blank row and sets CheckAmount to 0.
            if(this.CheckAmount< 0)
            {
                MessageBox.Show("Please enter valid check amount");
                this.PaymentModes = new ObservableCollection<DayEndPaymentMode>();
                this.PaymentModes.Add(new DayEndPaymentMode());
                this.CheckAmount = this.PaymentModes.Sum(x => x.DayEndPaymentAmount);
            }
            else
            {
                // Nothing is raised when there is no subscriber.
                this.AfterSave?.Invoke(this.CheckAmount, null);
            }
           
        }
        private void OnDeleteCheckAmount(object obj)
        {
            DayEndPaymentMode t = obj as DayEndPaymentMode;
            // The row is found by amount value, not by reference. With rows 10, 25 and 10,
            // deleting the third removes the first 10, and the total becomes 35.
            DayEndPaymentMode target = this.PaymentModes.Where((DayEndPaymentMode x) => x.DayEndPaymentAmount == t.DayEndPaymentAmount).FirstOrDefault();
            this.PaymentModes.Remove(target);
            var enteredAmt = this.PaymentModes.Sum(x => x.DayEndPaymentAmount);
            this.CheckAmount = enteredAmt;
            // After the last row is removed a blank row is put back so the grid always has a row
            // to edit. The total was computed just before and is 0 in that case.
            if (this.PaymentModes.Count == 0)
            {
                this.PaymentModes.Add(new DayEndPaymentMode());
            }
        }
        private void OnAddCheckAmount()
        {
            this.PaymentModes.Add(this.NewPaymentMode);
        }
        #endregion
    }

    
    /// <summary>
    /// One payment row: a type label and an amount. Its plain auto-properties raise no change
    /// notifications.
    /// </summary>
    public class DayEndPaymentMode
    {

        #region Properties 
        public string DayEndPaymentType { get; set; }
        public decimal DayEndPaymentAmount { get; set; }
        #endregion
    }
}
