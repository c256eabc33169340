/*
 * A selectable player number with notifying IsChecked and Visibility properties. Visibility holds
 * text and starts as "Collapsed"; Id raises no notification.
 */
namespace POSApp.ViewModels
{
    public class StarterPlayerNum : ViewModelBase
    {
        private bool _isChecked;
        private string _visibility = "Collapsed";

        public int Id { get; set; }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                RaisePropertyChanged(nameof(IsChecked));
            }
        }

        public string Visibility
        {
            get => _visibility;
            set
            {
                _visibility = value;
                RaisePropertyChanged(nameof(Visibility));
            }
        }
    }
}
