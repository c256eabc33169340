/*
 * Lists chart animation styles, with None as the default zero value.
 */
namespace POSApp.Models
{
    public enum CartesianAnimation
    {
        None,
        Drop,
        DropWithDelay,
        Rise,
        RiseWithDelay,
        Stretch,
        StackedBars
    }
}
