/*
 * An empty type with no members that carries no data.
 */
namespace POSApp.Data.DataModels
{
    public class TipApplied
    {
    }
}
