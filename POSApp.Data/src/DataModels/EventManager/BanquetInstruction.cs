/*
 * Declares a type with no members, so its instances carry no data of their own.
 */
namespace POSApp.Data.DataModels.EventManager
{
    public class BanquetInstruction
    {
    }
}
