/*
 * Collects cash portions of a split payment. The add command checks the entered amount against
 * TotalPendingAmount, appends a row to Amounts, recomputes TotalAmount as the sum of all rows and
 * clears the entry. The delete command removes a row and subtracts its amount. Both then raise
 * AfterAdd with the new total as sender and null event args, so a listener can recompute what is
 * still owed. TotalPendingAmount is set from outside and must hold a value before any add can
 * pass.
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
  public class CashViewModel : PaymentBaseViewModel, IPaymentInterface
  {
    /// <summary>
    /// Rows entered so far, each added with PaymentId 0.
    /// </summary>
    private ObservableCollection<SplitPaymentByCash> amounts;
    private decimal? totalAmount;
    private decimal? amount;

    public ICommand AddCashCommand { get; set; }

    public ICommand DeleteCashCommand { get; set; }

    public decimal? Amt
    {
      get
      {
        return amount;
      }
      set
      {
        amount = value;
        RaisePropertyChanged("Amt");
      }
    }

    public event EventHandler AfterAdd;

    public ObservableCollection<SplitPaymentByCash> Amounts
    {
      get
      {
        return amounts;
      }
      set
      {
        amounts = value;
      }
    }

    public decimal? TotalAmount
    {
      get
      {
        return totalAmount;
      }
      set
      {
        totalAmount = value;
        RaisePropertyChanged("TotalAmount");
      }
    }

    /// <summary>
    /// Upper bound for one entry; a null value makes every add fail the check in OnAddCash.
    /// </summary>
    public decimal? TotalPendingAmount { get; set; }

    public SplitPaymentModeWindowViewModel splitPaymentModeWindowViewModel { get; set; }

    public event EventHandler InitiatePayment;

    public CashViewModel()
    {
      this.Amounts = new ObservableCollection<SplitPaymentByCash>();
      this.AddCashCommand = new DelegateCommand(new Action(this.OnAddCash));
      this.DeleteCashCommand = new DelegateCommand<object>(new Action<object>(this.OnDeleteCash));
    }

    private void OnDeleteCash(object obj)
    {
      SplitPaymentByCash other = obj as SplitPaymentByCash;
      // Ignored while the base class's PaymentReady is false or the argument is not a cash row.
      if (!this.PaymentReady || other == null)
        return;
      SplitPaymentByCash paymentByCash = obj as SplitPaymentByCash;
      this.Amounts.Remove(paymentByCash);
      decimal? amount = paymentByCash.Amount;
      decimal? totalAmount = this.TotalAmount;
      decimal? nullable1 = amount;
      // Running-total subtraction: a total of 50 with a removed 20 gives 30, and a null on either
      // side yields a null total.
      decimal? nullable2 = totalAmount.HasValue & nullable1.HasValue ? new decimal?(totalAmount.GetValueOrDefault() - nullable1.GetValueOrDefault()) : new decimal?();
      this.TotalAmount = nullable2;
      if (this.AfterAdd == null)
        return;
      this.AfterAdd((object) this.TotalAmount, (EventArgs) null);
    }

    private void OnAddCash()
    {
      if (this.PaymentReady)
      {
        decimal? amt = this.Amt;
        if (amt.HasValue)
        {
          amt = this.Amt;
          decimal? pendingAmount = this.TotalPendingAmount;
          // Both values must be present; with pending 40, an entry of 40 is accepted and 45 is
          // rejected, and a null pending rejects all entries.
          if (amt.GetValueOrDefault() <= pendingAmount.GetValueOrDefault() && amt.HasValue & pendingAmount.HasValue)
          {
            this.Amounts.Add(new SplitPaymentByCash()
            {
              Amount = this.Amt,
              PaymentId = 0L
            });
            // The total is recomputed from all rows rather than added to; Sum skips null amounts.
            this.TotalAmount = this.Amounts.Sum<SplitPaymentByCash>((Func<SplitPaymentByCash, decimal?>) (a => a.Amount));
            this.Amt = new decimal?();
            if (this.AfterAdd == null)
              return;
            this.AfterAdd((object) this.TotalAmount, (EventArgs) null);
            return;
          }
          this.HandleResponseMessage("Amount cannot be greater than pending amount.", (OrderPaymentResponseBody) null);
          return;
        }
      }
      // Reached both when no amount is entered and when PaymentReady is false.
      int num = (int) MessageBox.Show("Please Enter Amount");
      this.Amt = new decimal?();
    }
  }
}
