using POSApp.Data.DataModels;
using POSApp.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace POSApp.Managers
{
    /// <summary>
    /// Taxes of register lines when the tax editor (UseModifyTaxEditor) sets the rates on the order.
    /// </summary>
    public class TaxRateEditorViewManager
    {
        private readonly MenuManager menuManager = new MenuManager();

        /// <summary>
        /// Tax on the prices of a line's selected options at the order's line tax rates; 0 when the
        /// order is tax exempt.
        /// </summary>
        public decimal calculateMenuTaxFromSelectedOptions(List<MenuOption> selectedOptions, POSOrder order)
        {
            if (selectedOptions == null)
                return 0;
            return menuManager.CalculateTaxForMenuItemDiscount(selectedOptions.Sum(o => o.Price ?? 0), order, null);
        }
    }
}
