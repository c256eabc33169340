/*
 * Three access states held for vendor, purchase-order and inventory-receiving permissions.
 */
namespace POSApp
{
    public enum AccessType
    {
        Allowed, NotAllowed, ComingSoonToUpdatedPOS
    }
}
