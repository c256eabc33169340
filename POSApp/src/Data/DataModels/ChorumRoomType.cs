/*
 * Room type record with an id, code, description, guest limit and image link, bindable so a WPF
 * view can show its image.
 */
using System.Windows.Media;

namespace POSApp.Data.DataModels
{
    public class ChorumRoomType : System.ComponentModel.INotifyPropertyChanged
    {
        public long Id { get; set; }
        public string ImageUrl { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public int MaxGuests { get; set; }
        private ImageSource imageSource;
        /// <summary>
        /// The only property that raises PropertyChanged, so a bound view refreshes when the image
        /// is assigned after binding; changes to the other properties are not announced.
        /// </summary>
        public ImageSource ImageSource
        {
            get { return imageSource; }
            set { imageSource = value; OnPropertyChanged("ImageSource"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
