/*
 * Loads the product summary grid for the course, using the base class's date range and search text
 * plus the checked weekdays. Each load sends the names of the checked days and hands the reply's
 * ProductSummary rows to the base class's ShowRows.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Sales of each product in the date range, limited to the days of the week that are selected
    /// (none selected = every day).
    /// </summary>
    [Export(typeof(ProductSummaryViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ProductSummaryViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// One weekday checkbox; IsSelected raises its change so the checkbox and this entry stay
        /// in step.
        /// </summary>
        public class DayOfWeekItem : ViewModelBase
        {
            private bool isSelected;

            public string Name { get; set; }

            public bool IsSelected
            {
                get { return isSelected; }
                set
                {
                    isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Seven entries made from the DayOfWeek enum names in value order, Sunday first; the names
        /// are sent as they are, for example "Monday".
        /// </summary>
        public ObservableCollection<DayOfWeekItem> DaysOfWeek { get; } = new ObservableCollection<DayOfWeekItem>(
            Enum.GetNames(typeof(DayOfWeek)).Select(day => new DayOfWeekItem { Name = day }));

        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            // The checked names are read at the moment of the load, so a newly ticked day takes
            // effect on the next load; with no ticks, an empty list is sent.
            var body = new
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                StartDate = APIStartDate,
                EndDate = APIEndDate,
                SearchTerm = APISearchText,
                DaysOfWeek = DaysOfWeek.Where(day => day.IsSelected).Select(day => day.Name).ToList()
            };
            // A reply whose Record is null passes null rows to ShowRows; the request handle is
            // kept in CurrentDataLoadRequestHandle.
            CurrentDataLoadRequestHandle = POSDataAccess.GetProductSummaryData(body, xx => ShowRows<ProductSummaryReportResponseBody>(xx, response => response.Record?.ProductSummary));
        }
    }
}
