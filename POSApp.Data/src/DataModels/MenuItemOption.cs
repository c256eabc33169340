/*
 * A menu item option; it carries only its unit price.
 */
namespace POSApp.Data.DataModels
{
    public class MenuItemOption
    {
        public decimal UnitPrice { get; set; }
    }
}
