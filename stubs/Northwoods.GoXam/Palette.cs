// Stand-in for Northwoods GoXam's Palette: a Diagram that shows the pieces a user can pick from.
namespace Northwoods.GoXam
{
    public class Palette : Diagram
    {
    }
}
