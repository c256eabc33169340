// Stand-in for Northwoods GoXam's IDiagramModel: a model a Diagram can show (the application only passes it around).
namespace Northwoods.GoXam.Model
{
    public interface IDiagramModel
    {
    }
}
