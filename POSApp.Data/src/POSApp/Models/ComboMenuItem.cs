using System.Collections.Generic;

namespace POSApp.Models
{
    /// <summary>
    /// A menu item that sells a combo; Items are its sub-items.
    /// </summary>
    public class ComboMenuItem : MenuItem
    {
        public List<MenuItem> Items { get; set; }
    }
}
