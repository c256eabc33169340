/*
 * One part of an order paid with a custom payment type. Amount and identifier raise change
 * notifications for bound views, while the type id and the server payment id are plain properties.
 */
using System;

namespace POSApp.ViewModels.SplitPayment
{
	public class SplitPaymentByCustomPaymentMethod : ViewModelBase
	{
		private decimal? amount;
		private string paymentIdentifier;
		public decimal? Amount
		{
			get { return amount; }
			set { amount = value; RaisePropertyChanged("Amount"); }
		}
		public string PaymentIdentifier
		{
			get { return paymentIdentifier; }
			set { paymentIdentifier = value; RaisePropertyChanged("PaymentIdentifier"); }
		}
		public Nullable<long> CustomPaymentTypeId { get; set; }
		public long PaymentId { get; set; }
	}
}
