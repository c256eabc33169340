namespace POSApp.Data.DataModels
{
    /// <summary>
    /// A modifier option chosen for a line item of the register's order.
    /// </summary>
    public class POSLineItemModifier
    {
    }
}
