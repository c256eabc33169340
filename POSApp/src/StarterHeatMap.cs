/*
 * A two-value enumeration whose members are Hide and Show.
 */
namespace POSApp
{
    public enum StarterHeatMap
    {
        Hide, Show
    }
}
