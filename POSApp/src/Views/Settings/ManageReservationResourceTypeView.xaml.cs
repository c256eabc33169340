/*
 * Code-behind for the reservation resource type control. It builds its own view model in the
 * constructor, and MEF can replace it through the imported property. That property's setter raises
 * PropertyChanged("viewModel"), so bindings that point at the view itself refresh.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class ManageReservationResourceTypeView : UserControl, INotifyPropertyChanged
    {
        #region Constructor
        public ManageReservationResourceTypeView()
        {
            InitializeComponent();
            // Gives the control a DataContext even when it is created without MEF; a later import
            // passes through the same setter and overwrites it.
            viewModel = new ManageReservationResourceTypeViewModel();
        }
        #endregion Constructor

        #region Event
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion Event

        #region Method
        public void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, and raising it does nothing.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion Method

        #region Import/Export
        [Import]
        public Microsoft.Practices.Prism.Events.IEventAggregator EventAggregator { get; set; }

        [Import]
        public ManageReservationResourceTypeViewModel viewModel
        {
            get { return this.DataContext as ManageReservationResourceTypeViewModel; }
            set
            {
                this.DataContext = value;
                RaisePropertyChanged("viewModel");
            }
        }
        #endregion
    }
}
