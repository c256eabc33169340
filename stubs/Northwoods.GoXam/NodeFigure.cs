// Stand-in for Northwoods GoXam's NodeFigure: the names of the shapes a node can be drawn as.
namespace Northwoods.GoXam
{
    /// <summary>
    /// Only the figures the application names. Saved floor plans store the name; a name not
    /// listed here reads back as the caller's default.
    /// </summary>
    public enum NodeFigure
    {
        None = 0,
        Rectangle,
        Square,
        Roundrect,
        RoundSquare,
        Ellipse,
        Circle,
        TriangleRight,
        Trapezoid,
        Decision,
        Procedure,
        HexagonalPulley,
        XDividedSquare,
        CrossedCircle,
    }
}
