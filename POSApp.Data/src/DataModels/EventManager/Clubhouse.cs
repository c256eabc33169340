/*
 * Declares a type with no members; FunctionSheetData.Course holds one as the course.
 */
namespace POSApp.Data.DataModels.EventManager
{
    public class Clubhouse
    {
    }
}
