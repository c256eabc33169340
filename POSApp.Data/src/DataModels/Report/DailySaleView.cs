/*
 * Pairs a bindable list of DailySale rows with a department category and a Visibility value held
 * as a string.
 */
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels.Report
{
    public class DailySaleView
    {
        public ObservableCollection<DailySale> DailySale { get; set; }
        public DepartmentSale DepartmentSale { get; set; }
    }
    public class DepartmentSale
    {
        public string Category { get; set; }
        public string Visibility { get; set; }
    }
}
