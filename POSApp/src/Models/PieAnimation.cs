/*
 * Bit flags for pie animations. Members combine with |, and None (0) means no animation.
 */
namespace POSApp.Models
{
    using System;

    [Flags]
    public enum PieAnimation
    {
        None = 0,
        StartAngle = 1,
        SweepAngle = 2,
        RadiusFactor = 4,
        Slice = 8
    }
}
