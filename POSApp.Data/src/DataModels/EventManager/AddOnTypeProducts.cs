using System.Collections.ObjectModel;
using System.ComponentModel;

namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// The add-on products of one type, like MealTypeProducts for menus. Only Total raises a
    /// notice.
    /// </summary>
    public class AddOnTypeProducts : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public ObservableCollection<EventProductsClass> Products { get; set; }

        private decimal? total;

        public decimal? Total { get { return this.total; } set { this.total = value; this.RaisePropertyChanged("Total"); } }
    }
}
