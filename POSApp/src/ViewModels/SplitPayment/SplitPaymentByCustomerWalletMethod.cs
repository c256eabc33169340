/*
 * One part of an order paid from a customer wallet. Amount and wallet id raise change
 * notifications, while the custom type id and payment id are plain properties.
 */
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.SplitPayment
{
	public class SplitPaymentByCustomerWalletMethod : ViewModelBase
	{
		private decimal? amount;
		private long? walletId;
		public decimal? Amount { get { return amount; } set { amount = value; RaisePropertyChanged("Amount"); } }
		public long? WalletId { get { return walletId; } set { walletId = value; RaisePropertyChanged("WalletId"); } }
		public long? CustomPaymentTypeId { get; set; }
		public long PaymentId { get; set; }
	}
}
