using System.Windows;
using POSApp.Data.DataModels;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for ChecksModeWindow.xaml
    /// </summary>
    public partial class ChecksModeWindow : Window
    {
        #region Event

        /// <summary>
        /// This event fires when a property is changed
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This event handles raising the property changed event
        /// </summary>
        /// <param name="propertyName">string</param>
        public void RaisePropertyChanged(string propertyName)
        {
            // Reading the field once into a local would guard against a handler being removed
            // between the null test and the call; as written, the test and the invoke read
            // PropertyChanged separately.
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion

        private POSOrder pOSOrder = null;
        /// <summary>
        /// POSOrder
        /// </summary>
        public POSOrder POSOrder
        {
            get 
            {
                return pOSOrder;
            }
            set
            {
                pOSOrder = value;
                // The window does not implement INotifyPropertyChanged, so bindings only see this
                // event if they subscribe to PropertyChanged by hand.
                RaisePropertyChanged("POSOrder");
            }
        }


        private int? _RegisterTabNumber = null;
        public int? RegisterTabNumber
        {
            get
            {
                return _RegisterTabNumber;
            }
            set
            {
                _RegisterTabNumber = value;
                RaisePropertyChanged("RegisterTabNumber");
            }
        }

        /// <summary>
        /// consturctor
        /// </summary>
        /// <param name="aRegisterTabNumber"></param>
        /// <param name="aPOSOrder"></param>
        public ChecksModeWindow(int? aRegisterTabNumber,POSOrder aPOSOrder)
        {
            InitializeComponent();
            // Both properties are set after InitializeComponent, so each raise happens once the
            // XAML elements exist. No handler can be attached yet, so these raises reach nobody.
            POSOrder = aPOSOrder;
            RegisterTabNumber = aRegisterTabNumber;
        }


        /// <summary>
        /// This event handles the Close button click action
        /// </summary>
        /// <param name="sender">system generated</param>
        /// <param name="e">system generated</param>
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // Close does not set DialogResult, so a caller using ShowDialog gets false.
            this.Close();
        }
    }
}
