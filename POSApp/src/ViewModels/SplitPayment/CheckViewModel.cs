/*
 * Collects check portions of a split payment, each needing both an amount and a check number.
 * Adding validates the pair and checks the amount against TotalPendingAmount, then appends a row
 * to Amounts, sets TotalAmount to the sum of rows and clears both entry fields. Deleting removes a
 * row and subtracts its amount. After either change AfterAdd fires with the new total as sender.
 * The commands keep the cash-named properties AddCashCommand and DeleteCashCommand.
 */
using Microsoft.Practices.Prism.Commands;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.RequestBody;
using POSApp.ViewModels.Payment;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.SplitPayment
{
   public class CheckViewModel : PaymentBaseViewModel, IPaymentInterface
  {
      private ObservableCollection<SplitPaymentByCheck> amounts;
      private decimal? totalAmount;
      private decimal? amount;
      /// <summary>
      /// Check number the user is typing; a blank or null value blocks an add.
      /// </summary>
      private string checkNo;

      public ICommand AddCashCommand { get; set; }

      public ICommand DeleteCashCommand { get; set; }

      public decimal? Amt
      {
          get
          {
              return this.amount;
          }
          set
          {
              this.amount = value;
              this.RaisePropertyChanged("Amt");
          }
      }
      public string CheckNo
      {
          get
          {
              return this.checkNo;
          }
          set
          {
              this.checkNo = value;
              this.RaisePropertyChanged("CheckNo");
          }
      }
      public event EventHandler AfterAdd;

      public ObservableCollection<SplitPaymentByCheck> Amounts
      {
          get
          {
              return this.amounts;
          }
          set
          {
              this.amounts = value;
          }
      }

      public decimal? TotalAmount
      {
          get
          {
              return this.totalAmount;
          }
          set
          {
              this.totalAmount = value;
              this.RaisePropertyChanged("TotalAmount");
          }
      }

      public SplitPaymentModeWindowViewModel splitPaymentModeWindowViewModel { get; set; }

      /// <summary>
      /// Upper bound for one check; when it is null, no add passes.
      /// </summary>
      public decimal? TotalPendingAmount { get; set; }

      public event EventHandler InitiatePayment;

    public CheckViewModel()
    {
      this.Amounts = new ObservableCollection<SplitPaymentByCheck>();
      this.AddCashCommand = new DelegateCommand(new Action(this.OnAddCash));
      // DeleteCashCommand takes the row to remove as its parameter.
      this.DeleteCashCommand = new DelegateCommand<object>(new Action<object>(this.OnDeleteCash));
    }
      private void OnDeleteCash(object obj)
      {
          // Nothing happens until PaymentReady, from the base class, is true.
          if (this.PaymentReady)
          {
              SplitPaymentByCheck item = obj as SplitPaymentByCheck;
              if (item != null)
              {
                  this.Amounts.Remove(item);
                  decimal? amount = item.Amount;
                  decimal? totalAmount = this.TotalAmount;
                  decimal? nullable1 = amount;
                  decimal? nullable2;
                  // A total of 80 with a removed 30 gives 50. If either value is null, the
                  // difference is null here, and the next step turns it into 0 rather than the
                  // null that CashViewModel keeps.
                  if (!(totalAmount.HasValue & nullable1.HasValue))
                  {
                      nullable2 = new decimal?();
                      nullable1 = nullable2;
                  }
                  else
                      nullable1 = new decimal?(totalAmount.GetValueOrDefault() - nullable1.GetValueOrDefault());
                  nullable2 = nullable1;
                  this.TotalAmount = new decimal?(nullable2.GetValueOrDefault());
                  if (this.AfterAdd != null)
                      this.AfterAdd((object)this.TotalAmount, (EventArgs)null);
              }
          }
      }

      private void OnAddCash()
      {
          if (!this.PaymentReady)
              return;
          decimal? amt = this.Amt;
          if (amt.HasValue && !string.IsNullOrEmpty(this.CheckNo))
          {
              amt = this.Amt;
              decimal? pendingAmount = this.TotalPendingAmount;
              // The amount must not exceed pending and both must have values: pending 100 accepts
              // 100 and rejects 100.01.
              if (amt.GetValueOrDefault() <= pendingAmount.GetValueOrDefault() && amt.HasValue & pendingAmount.HasValue)
              {
                  this.Amounts.Add(new SplitPaymentByCheck()
                  {
                      Amount = this.Amt,
                      CheckNumber = this.CheckNo,
                      PaymentId = 0L
                  });
                  // The total is the sum of all rows with null amounts skipped, so rows of 30 and
                  // 20 give 50.
                  this.TotalAmount = this.Amounts.Sum<SplitPaymentByCheck>((Func<SplitPaymentByCheck, decimal?>)(a => a.Amount));
                  this.Amt = new decimal?();
                  // Clears the number along with Amt so the next check starts empty.
                  this.CheckNo = null;
                  if (this.AfterAdd != null)
                      this.AfterAdd((object)this.TotalAmount, (EventArgs)null);
              }
              else
                  this.HandleResponseMessage("Amount cannot be greater than pending amount.", null);
          }
          else if (MessageBox.Show("Please enter amount and checkNumber", "Warning", MessageBoxButton.OK) == MessageBoxResult.OK)
          {
              // The entry fields are cleared only when the warning returns OK.
              this.Amt = new decimal?();
              this.CheckNo = (string)null;
          }
      }
  }
}
