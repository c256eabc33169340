namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The kind of order line for a menu item. An order line whose ItemType is this type's
    /// assembly-qualified name is of this kind.
    /// </summary>
    public class MenuItemOrderLineItem
    {
    }
}
