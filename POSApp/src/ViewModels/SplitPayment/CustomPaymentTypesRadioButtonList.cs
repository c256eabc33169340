/*
 * One choice in the custom payment type list: id, name, checked and visible flags, and identifier.
 */
namespace POSApp.ViewModels.SplitPayment
{
	public class CustomPaymentTypesRadioButtonList
	{
		public long Id { get; set; }
		public string Name { get; set; }
		public bool IsChecked { get; set; }
		public string CustomPaymentIdentifier { get; set; }
		public bool IsVisible { get; set; }
	}
}
