/*
 * Collects the parts of an order paid with custom payment types and keeps their running total. The
 * constructor builds the list of types to choose from out of application data, leaving out deleted
 * types and the type tied to the first TswIntegration entry. OnAddCash checks the amount and
 * identifier against the pending amount and adds the entry locally. OnAddCash1 sends the payment
 * to the server first and adds the entry in the StartPaymentEventRaised callback. Both commands do
 * nothing unless PaymentReady is true, and each add or delete raises AfterAdd with the new total
 * as its sender.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.RequestBody;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel.Composition;
using POSApp.ViewModels.Payment;
using POSApp.Data.DataModels.Settings;
using System.Windows;
using Application = System.Windows.Application;

namespace POSApp.ViewModels.SplitPayment
{
	[Export(typeof(CustomPaymentViewModel))]
	public class CustomPaymentViewModel : PaymentBaseViewModel, IPaymentInterface
	{
		private ObservableCollection<SplitPaymentByCustomPaymentMethod> amounts;
		private decimal? totalAmount;
		private decimal? amount;
		private string paymentIdentifier;
		private CustomPaymentTypesRadioButtonList selelctedCustomPaymentTypeId;
		private List<CustomPaymentTypesRadioButtonList> customPaymentTypeRadioButtonList;
		public ICommand AddCashCommand { get; set; }
		public ICommand DeleteCashCommand { get; set; }
		public event EventHandler AfterAdd;
		public event EventHandler InitiatePayment;
		public decimal? Amt { get { return amount; } set { amount = value; RaisePropertyChanged("Amt"); } }
		public string PaymentIdentifier { get { return paymentIdentifier; } set { paymentIdentifier = value; RaisePropertyChanged("PaymentIdentifier"); } }
		public ObservableCollection<SplitPaymentByCustomPaymentMethod> Amounts
		{
			get { return amounts; }
			set { amounts = value; }
		}
		public CustomPaymentTypesRadioButtonList SelelctedCustomPaymentTypeId { get { return selelctedCustomPaymentTypeId; } set { selelctedCustomPaymentTypeId = value; RaisePropertyChanged("SelelctedCustomPaymentTypeId"); } }
		public decimal? TotalAmount
		{
			get { return totalAmount; }
			set { totalAmount = value; RaisePropertyChanged("TotalAmount"); }
		}
		/// <summary>
		/// This class never sets it, but it caps each added amount; if it is null, every add fails
		/// the cap check.
		/// </summary>
		public decimal? TotalPendingAmount { get; set; }
		public List<CustomPaymentTypesRadioButtonList> CustomPaymentTypeRadioButtonList { get { return customPaymentTypeRadioButtonList; } set { customPaymentTypeRadioButtonList = value; RaisePropertyChanged("CustomPaymentTypeRadioButtonList"); } }
		public CustomPaymentViewModel()
		{
			Amounts = new ObservableCollection<SplitPaymentByCustomPaymentMethod>();

			AddCashCommand = new DelegateCommand(OnAddCash);
			DeleteCashCommand = new DelegateCommand<object>(OnDeleteCash);
			CustomPaymentTypeSetup();
		}

		public void CustomPaymentTypeSetup()
		{
			var customTypes = ApplicationData.Instance.CustomPaymentTypes;
			// With no custom types, CustomPaymentTypeRadioButtonList stays null and the
			// TswIntegration filter below is skipped.
			if (customTypes != null && customTypes.Count > 0)
			{
				var custlist = customTypes.Where(x => x.IsDeleted == false).ToList();
				CustomPaymentTypeRadioButtonList = new List<CustomPaymentTypesRadioButtonList>();
				foreach (var item in custlist)
				{
					CustomPaymentTypeRadioButtonList.Add(new CustomPaymentTypesRadioButtonList
					{
						Id = item.Id,
						Name = item.Name,
						IsChecked = false,
						CustomPaymentIdentifier = null
					});
				}
			}
			// Removes the one type whose Id equals the first TswIntegration entry's
			// CustomPaymentTypeId; the break stops the loop right after Remove, because going on
			// with a foreach over a changed list would throw.
			if (CustomPaymentTypeRadioButtonList != null && ApplicationData.Instance.TswIntegration!=null && ApplicationData.Instance.TswIntegration.Count() > 0)
			{
				foreach (var item in CustomPaymentTypeRadioButtonList)
				{
					if (ApplicationData.Instance.TswIntegration[0].CustomPaymentTypeId == item.Id)
					{
						CustomPaymentTypeRadioButtonList.Remove(item);
						break;
					}
				}
			}
		}

		private void OnDeleteCash(object obj)
		{
			var payment = obj as SplitPaymentByCustomPaymentMethod;

			// The command passes the row as an object; anything that is not a
			// SplitPaymentByCustomPaymentMethod is ignored.
			if (PaymentReady && payment != null)
			{
				Amounts.Remove(payment);                
				// Subtracts the removed amount, for example 50 - 20 gives 30; if either value is
				// null the difference is null and the total becomes 0.
				TotalAmount = (TotalAmount - payment.Amount) ?? 0M;

				if (AfterAdd != null)
					AfterAdd(TotalAmount, null);
			}
		}

		public void OnAddCash()
		{
			if (PaymentReady)
			{
				if (Amt != null && !String.IsNullOrEmpty(PaymentIdentifier))
				{
					// Amt is known to be non-null here; if TotalPendingAmount is null the
					// comparison is false and the error below is shown.
					if (Amt <= TotalPendingAmount)
					{
						SplitPaymentByCustomPaymentMethod payments = new SplitPaymentByCustomPaymentMethod();
						payments.PaymentIdentifier = paymentIdentifier;
						// SelelctedCustomPaymentTypeId must be set before adding; a null selection
						// shows a warning and keeps the inputs.
						if (SelelctedCustomPaymentTypeId == null)
						{
							HandleResponseMessage("Please select a custom payment type.", null);
							return;
						}
						payments.CustomPaymentTypeId = SelelctedCustomPaymentTypeId.Id;
						payments.Amount = amount;
						Amounts.Add(new SplitPaymentByCustomPaymentMethod { Amount = Amt, CustomPaymentTypeId = SelelctedCustomPaymentTypeId.Id, PaymentIdentifier = paymentIdentifier });
						// Recomputes from every entry rather than adding to the old total; Sum
						// skips null amounts, so 10 and 15.5 give 25.5.
						TotalAmount = Amounts.Sum(a => a.Amount);

						// Clearing the inputs readies the form for the next entry.
						Amt = null;
						SelelctedCustomPaymentTypeId = null;
						PaymentIdentifier = null;

						if (AfterAdd != null)
							AfterAdd(TotalAmount, null);
					}
					else
					{
						HandleResponseMessage("Amount cannot be greater than pending amount.", null);
					}
				}
				else if (MessageBox.Show("Please enter amount and Payment Identifier", "Warning", MessageBoxButton.OK) == MessageBoxResult.OK)
				{
					Amt = null;
					PaymentIdentifier = null;
				}
			}
		}
		/// <summary>
		/// Server-backed version of OnAddCash: it runs the same checks, then starts a payment
		/// request and leaves adding the entry to StartPaymentEventRaised.
		/// </summary>
		public void OnAddCash1()
		{
			if (PaymentReady)
			{
				if (Amt != null && !String.IsNullOrEmpty(PaymentIdentifier))
				{
					if (Amt <= TotalPendingAmount)
					{
						BeginPayment();
						POSOrder = ApplicationData.Instance.GetPosOrderFromIndex();

						// The cast is fine because Amt was checked for null above.
						var paymentRequest = SetPaymentMethodsBeforeComplete(PaymentMethodEnum.CustomPayments, (decimal)Amt, null);

						InitiatePaymentBeforeComplete(paymentRequest, StartPaymentEventRaised);
					}
					else
					{
						HandleResponseMessage("Amount cannot be greater than pending amount.", null);
					}
				}
				else if (MessageBox.Show("Please enter amount and Payment Identifier", "Warning", MessageBoxButton.OK) == MessageBoxResult.OK)
				{
					Amt = null;
					PaymentIdentifier = null;
				}
			}
		}
		/// <summary>
		/// Callback for the request sent in OnAddCash1; the entry is added only when Status is 1
		/// and a Record is returned.
		/// </summary>
		void StartPaymentEventRaised(OrderPaymentResponseBody paymentRespone)
		{
			if (paymentRespone != null && paymentRespone.Status == 1 && paymentRespone.Record != null)
			{
				UpdatePaymentDetailsOnPOS(paymentRespone);
				SplitPaymentByCustomPaymentMethod payments = new SplitPaymentByCustomPaymentMethod();
				payments.PaymentIdentifier = paymentIdentifier;
				payments.CustomPaymentTypeId = SelelctedCustomPaymentTypeId.Id;
				payments.Amount = amount;
				var paymentRequest = SetPaymentMethodsAfterComplete(payments, (decimal)Amt, CommonConstants.PaymentMethodStatus.Success, PaymentMethodEnum.CustomPayments, null, null, null,null);

				// Sends the completed payment, with status Success, on to
				// PaymentCompleteEventRaised.
				UpdatePaymentAfterComplete(paymentRequest, PaymentCompleteEventRaised);

				// The collection and inputs are changed through the UI dispatcher. The queued
				// action reads Amt, the selected type and the identifier when it runs, clears them
				// only after building the entry, and stores the server's Record.Id as PaymentId so
				// the row can be matched to the payment.
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					Amounts.Add(new SplitPaymentByCustomPaymentMethod { Amount = Amt, CustomPaymentTypeId = SelelctedCustomPaymentTypeId.Id, PaymentIdentifier = paymentIdentifier, PaymentId= paymentRespone.Record.Id });
					TotalAmount = Amounts.Sum(a => a.Amount);
					Amt = null;
					SelelctedCustomPaymentTypeId = null;
					PaymentIdentifier = null;

					if (AfterAdd != null)
						AfterAdd(TotalAmount, null);
				}));
			}
			else
			{
				// A null response or a failed status also ends here; a message is shown only if
				// the response has one.
				if (paymentRespone != null && !string.IsNullOrEmpty(paymentRespone.Message))
					MessageBox.Show(paymentRespone.Message);
				EndPayment();
			}
		}
	}
}
