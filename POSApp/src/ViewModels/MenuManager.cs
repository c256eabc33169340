using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Prices and taxes of the menu items on an order.
    /// </summary>
    public class MenuManager
    {
        /// <summary>
        /// The menu price, or Amount when the price is overridden; null counts as 0.
        /// </summary>
        public double GetPriceFromItem(MenuComboItem menuItem)
        {
            if (menuItem == null)
                return 0;
            return (double)(menuItem.PriceOverride ? menuItem.Amount ?? 0 : menuItem.Price ?? 0);
        }

        public decimal? GetBasePriceFromMenuItem(MenuComboItem menuItem)
        {
            return menuItem?.Price;
        }

        public decimal? GetPriceOrderItem(object item)
        {
            if (item is OrderDetailMenuItem orderDetailMenuItem)
                return (decimal)GetPriceFromItem(orderDetailMenuItem.MenuItem);
            if (item is ComboOrderDetail comboOrderDetail)
                return comboOrderDetail.Price;
            if (item is EventItem eventItem)
                return eventItem.Price;
            return null;
        }

        /// <summary>
        /// One tax entry per menu tax, each on the whole amount; all 0 when tax exempt.
        /// </summary>
        public List<MenuTax> calculateMenuTaxAmountByTaxType(decimal amount, bool taxExempt, List<MenuTax> taxes)
        {
            var result = new List<MenuTax>();
            if (taxes == null)
                return result;
            foreach (MenuTax tax in taxes)
            {
                result.Add(new MenuTax()
                {
                    Rate = tax.Rate,
                    TaxRate = tax.Rate,
                    TaxAmount = taxExempt ? 0 : Math.Round(amount * tax.Rate / 100, 2, MidpointRounding.AwayFromZero)
                });
            }
            return result;
        }

        /// <summary>
        /// Tax on a combo's discounted amount at the order's line tax rates (each tax once); 0 when the
        /// order is tax exempt.
        /// </summary>
        public decimal CalculateTaxForMenuItemDiscount(decimal amount, POSOrder order, Combo combo)
        {
            if (order == null || order.TaxExempt == "All" || order.OrderLineItemTaxes == null)
                return 0;
            return order.OrderLineItemTaxes
                .GroupBy(t => t.TaxId)
                .Sum(g => Math.Round(amount * (g.First().TaxPercentage ?? 0) / 100, 2, MidpointRounding.AwayFromZero));
        }
    }
}
