/*
 * Supplies two constant string values through static read-only properties, each returning text
 * identical to its own property name.
 */
namespace POSApp.ViewModels.Report
{
    public class MuniGroupByValues
    {



        public static string Date
        {
            get
            {
                return "Date";
            }

        }
        public static string ChartOfAccount
        {
            get
            {
                return "ChartOfAccount";
            }
        }
    }
}
