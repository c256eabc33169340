/*
 * Response body for an event's menu, nested as Record.Menu: departments, then meals grouped by
 * meal type, each group with its products and a total.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace POSApp.Data.DataModels.EventManager
{
    public class EventMenuResponseBody : BaseResponseBody
    {
        public RecordMenu Record { get; set; }
    }

    public class RecordMenu
    {
        public EventMenu Menu { get; set; }
    }
    public class EventMenu
    {
        public List<Department> Departments { get; set; }

        public List<MealTypeProducts> Meals { get; set; }

        public decimal? GratuityAmount { get; set; }

        /// <summary>
        /// Non-nullable, so it reads 0 when the payload omits it, unlike the nullable
        /// GratuityAmount.
        /// </summary>
        public decimal GratuityTax { get; set; }
    }

    /// <summary>
    /// Only Total notifies; assigning a new Products collection raises nothing, and no member
    /// recomputes Total from the products.
    /// </summary>
    public class MealTypeProducts : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public string MealType { get; set; }

        public ObservableCollection<EventProductsClass> Products { get; set; }

        private decimal? total;

        public decimal? Total { get { return this.total; } set { this.total = value; this.RaisePropertyChanged("Total"); } }
    }
}
