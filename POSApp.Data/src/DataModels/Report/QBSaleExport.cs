/*
 * Declares no members, so an instance carries no data of its own.
 */
namespace POSApp.Data.DataModels.Report
{
    public class QBSaleExport
    {
    }
}
