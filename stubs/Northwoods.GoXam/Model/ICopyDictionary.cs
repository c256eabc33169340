// Stand-in for Northwoods GoXam's ICopyDictionary: the result of copying parts, mapping each original data object to its copy.
namespace Northwoods.GoXam.Model
{
    public interface ICopyDictionary
    {
        /// <summary>The data that was copied.</summary>
        IDataCollection SourceCollection { get; }

        /// <summary>The copy made of the given original link data, or null.</summary>
        object FindCopiedLink(object linkData);
    }
}
