/*
 * Plain data holder for one selectable payment-type option, with its check state, WPF visibility
 * and an optional sort position.
 */
using System.Windows;

namespace POSApp.DialogWindows
{
    public class PaymentTypesRadioButtonList
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public bool IsChecked { get; set; }
        public string Identifier { get; set; }
        public Visibility IsVisible { get; set; }
        public int? DisplayOrder { get; set; }
    }
}
