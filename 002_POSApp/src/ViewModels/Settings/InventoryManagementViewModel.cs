using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The inventory management screen: the archived inventory screen's grid, filters and item
    /// dialogs, loading the items that are not archived.
    /// </summary>
    [Export(typeof(InventoryManagementViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class InventoryManagementViewModel : InventoryArchivedViewModel
    {
        protected override bool IsArchivedList
        {
            get { return false; }
        }
    }
}
