namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The kind of order line for a walk-up sale. An order line whose ItemType is this type's
    /// assembly-qualified name is of this kind.
    /// </summary>
    public class WalkUpOrderLineItem
    {
    }
}
