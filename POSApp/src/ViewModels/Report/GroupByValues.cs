/*
 * Static properties that each return a fixed grouping key string: date, chart of account, order
 * then COA, or COA then order.
 */
namespace POSApp.ViewModels.Report
{
    public class GroupByValues
    {
        public static string Date
        {
            get { return "Date";  }
        }

        public static string ChartOfAccount
        {
            get { return "ChartOfAccount"; }
        }

        public static string OrderThenCOA
        {
            get { return "OrderThenCOA"; }
        }

        public static string COAThenOrder
        {
            get { return "COAThenOrder"; }
        }
    }
}
