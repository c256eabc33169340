/*
 * Defines plain data classes and a user control with no behaviour of its own. The data classes
 * hold line items with a rate and quantity, their sub-items, and a customer name. The control is
 * exported through MEF, and its import callback does nothing.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views
{
    public class CustomData
    {
        public string Item { get; set; }
        public decimal Rate { get; set; }
        public int Qty { get; set; }
        /// <summary>
        /// Sub-items nest one level under a CustomData row. The list is not created here, so it
        /// stays null until assigned.
        /// </summary>
        public List<CustomDataItems> Items { get; set;}
    }
    public class CustomDataItems
    {
        public string SubItem { get; set; }
        public decimal Rate { get; set; }
        public int Qty { get; set; }
    }
    public class Customer
    {
        public string Name { get; set; }
    }
    [Export]
    public partial class OtherSubMenuView : UserControl, IPartImportsSatisfiedNotification
    {
        public OtherSubMenuView()
        {
            InitializeComponent();
        }

        public void OnImportsSatisfied()
        {
        }
    }
}
