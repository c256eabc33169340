// Stand-in for Northwoods GoXam's ValidUnconnectedLinks: whether a model keeps links that lack a node at one or both ends.
namespace Northwoods.GoXam.Model
{
    public enum ValidUnconnectedLinks
    {
        /// <summary>A link may lack a node at one end.</summary>
        Allowed = 1,

        /// <summary>A link may lack nodes at both ends.</summary>
        All = 2,
    }
}
