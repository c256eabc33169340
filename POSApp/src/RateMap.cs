/*
 * A two-value enumeration whose members are None and Loaded.
 */
namespace POSApp
{
    public enum RateMap
    {
        None, Loaded
    }
}
