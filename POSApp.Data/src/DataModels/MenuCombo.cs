using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// A menu entry that sells a combo: its items, the options chosen, its taxes and the
    /// sub-categories its options come from.
    /// </summary>
    public class MenuCombo
    {
        public Combo Combo { get; set; }

        public List<MenuComboItem> MenuItems { get; set; }

        public List<MenuOption> SelectedOptions { get; set; }

        public List<MenuTax> MenuTaxes { get; set; }

        public List<SubCategory> SubCategory { get; set; }
    }
}
