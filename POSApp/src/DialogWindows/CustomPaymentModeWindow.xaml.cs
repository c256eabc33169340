using System;
using System.ComponentModel;
using System.Windows;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;


namespace POSApp.DialogWindows
{
    /// <summary>
    /// This class is used for custom payment mode
    /// </summary>
    public partial class CustomPaymentModeWindow : Window
    {
        /// <summary>
        /// Backing fields for the bindable properties below; each setter raises PropertyChanged
        /// with the property name.
        /// </summary>
        private CustomPaymentTypes customPaymentType;
        private string _WindowTitle;
        private POSOrder pOSOrder;
        private int? _RegisterTabNumber;

        /// <summary>
        /// PropertyChanged is declared here, but the class does not implement
        /// INotifyPropertyChanged, so WPF bindings do not listen to it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This method is used to raised property changed event
        /// </summary>
        /// <param name="propertyName">The parameter propertyName indicates the property (string) which is modified.</param>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// This method is used to get/set CustomPaymentType 
        /// </summary>
        public CustomPaymentTypes CustomPaymentType
        {
            get { return customPaymentType; }
            set
            {
                customPaymentType = value;
                this.RaisePropertyChanged("CustomPaymentType");
            }
        }
        /// <summary>
        /// This method is used to get/set WindowTitle
        /// </summary>
        public string WindowTitle
        {
            get { return _WindowTitle; }
            set { _WindowTitle = value; this.RaisePropertyChanged("WindowTitle"); }
        }
        /// <summary>
        /// This method is used to get/set POSOrder
        /// </summary>
        public POSOrder POSOrder
        {
            get { return pOSOrder; }
            set { pOSOrder = value; this.RaisePropertyChanged("POSOrder"); }
        }
        /// <summary>
        /// This method is to know the RegisterTabNumber
        /// </summary>
        public int? RegisterTabNumber
        {
            get { return _RegisterTabNumber; }
            set { _RegisterTabNumber = value; this.RaisePropertyChanged("RegisterTabNumber"); }
        }

        /// <summary>
        /// This method is constructor for CustomPaymentModeWindow class.
        /// </summary>
        /// <param name="customPaymentTypes">the parameter customPaymentTypes indicates the CustomPaymentType</param>
        /// <param name="aRegisterTabNumber">the parameter aRegisterTabNumber indicates the RegisterTabNumber</param>
        /// <param name="aPOSOrder">the parameter aPOSOrder indicates the POSOrder</param>
        public CustomPaymentModeWindow(CustomPaymentTypes customPaymentTypes,int aRegisterTabNumber, POSOrder aPOSOrder)
        {
            // Any exception during setup is swallowed, so the window can open with some fields
            // unset.
            try
            {
                this.InitializeComponent();
                POSOrder = aPOSOrder;
                RegisterTabNumber = aRegisterTabNumber;
                // Assigned before the header is read, because the header uses the backing field's
                // Name.
                CustomPaymentType = customPaymentTypes;
                groupBox.Header = customPaymentType.Name;
            }
            catch (Exception) { }
        }
        /// <summary>
        /// This method is event handler for ButtonClose.
        /// </summary>
        /// <param name="sender">the parameter sender indicates the object sender</param>
        /// <param name="e">the parameter e indicates the RoutedEventArgs</param>
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
