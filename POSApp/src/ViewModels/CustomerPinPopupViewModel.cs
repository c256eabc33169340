/*
 * Holds the PIN text entered in a customer PIN popup and raises a change notification for the Pin
 * property on each set.
 */
using Microsoft.Practices.Prism.Commands;
using POSApp.Models;
using SuperSocket.ClientEngine.Protocol;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    public class CustomerPinPopupViewModel : ViewModelBase
    {
        public SuperSocket.ClientEngine.Protocol.ICommand SubmitCommand { get; set; }

        private string pin;

        public string Pin
        {
            get { return pin; }
            set
            {
                // The notification is raised on every assignment, even when the new value equals
                // the old one.
                pin = value;
                RaisePropertyChanged("Pin");
            }
        }




        public CustomerPinPopupViewModel()
        {
           
        }
    }
}
