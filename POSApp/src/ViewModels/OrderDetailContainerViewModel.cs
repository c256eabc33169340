using Microsoft.Practices.Prism.Commands;
using System;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Raised when the order detail container asks for its items to be cleared; Index is the
    /// register tab the container shows.
    /// </summary>
    public delegate void ClearItemsRequestHandler(int Index, object sender, EventArgs e);

    /// <summary>
    /// Backs the order detail container of the order view: its Clear button asks the order view
    /// model, through ClearItemsRequest, to empty the cart.
    /// </summary>
    public class OrderDetailContainerViewModel : ViewModelBase
    {
        public event ClearItemsRequestHandler ClearItemsRequest;

        public ICommand ClearItemsCommand { get; set; }

        public OrderDetailContainerViewModel()
        {
            ClearItemsCommand = new DelegateCommand<object>(sender => ClearItemsRequest?.Invoke(ApplicationData.Instance.SelectedPOSOrderIndex, sender, EventArgs.Empty));
        }
    }
}
