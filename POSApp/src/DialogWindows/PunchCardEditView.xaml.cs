/*
 * Dialog for editing one punch card. The constructor builds a PunchCardEditViewModel from the card
 * it is given, then reloads that card by Id through PunchCard.Details and keeps the reloaded copy
 * in PunchcardData. The print button uses that copy, and the save button asks the view model to
 * save and then closes the window.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using POSApp.ViewModels;
using POSApp.Data.DataModels;
using Microsoft.Practices.Prism.Events;
using POSApp.Common;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for PunchCardEditView.xaml
    /// </summary>
    [Export]
    public partial class PunchCardEditView : Window
    {

        PunchCardEdit _result;

        [Import]
        public Microsoft.Practices.Prism.Regions.IRegionManager RegionManager { get; set; }

        [Import]
        public Microsoft.Practices.ServiceLocation.IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public PunchCardEdit Result
        {
            get { return _result; }
            set { _result = value; }
        }

        bool isPunchCardResult;
        public bool IsPunchCardResult
        {
            get { return isPunchCardResult; }
            set { isPunchCardResult = value; }
        }
        /// <summary>
        /// The setter stores the view model as the window's DataContext and the getter reads it
        /// back, so this property and DataContext always refer to the same object.
        /// </summary>
        [Import]
        public PunchCardEditViewModel viewModel
        {
            get { return this.DataContext as PunchCardEditViewModel; }
            set { this.DataContext = value; }
        }

        public PunchCardEditView(PunchCard punchCard, IEventAggregator eventAggregator)
        {
            InitializeComponent();

            // The view model gets the caller's card object, which is read before the reload below.
            // This window is passed as two separate arguments.
            this.viewModel = new PunchCardEditViewModel(this, punchCard, eventAggregator, this);
            // The local variable is reassigned to the fresh record fetched by Id. The view model
            // still holds the original object.
            punchCard = PunchCard.Details(punchCard.Id);
            this.PunchcardData = punchCard;
        }

        private void PrintViewPunchcardBtn_Click(object sender, RoutedEventArgs e)
        {
            // Printing uses PunchcardData, the copy reloaded in the constructor, and not whatever
            // the view model has edited.
            new PrintReciept(this.PunchcardData);
        }

        private void SavePunchCardBtn_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as POSApp.ViewModels.PunchCardEditViewModel).OnEditPunchCard(null);
            // The window closes as soon as OnEditPunchCard(null) returns.
            this.Close();
        }

        private POSApp.Data.DataModels.PunchCard _punchcardData;
        public POSApp.Data.DataModels.PunchCard PunchcardData
        {
            get
            {
                return this._punchcardData;
            }
            set
            {
                this._punchcardData = value;
            }

        }


    }
}
