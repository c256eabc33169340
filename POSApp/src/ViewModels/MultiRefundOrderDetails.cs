/*
 * Groups the item lines of one refund entry under a menu item id. OrderItem notifies when the
 * whole collection is replaced, while MenuItemId is a plain property with no notification.
 */
using POSApp.Data.DataModels.Sales;
using RestSharp.Serialization.Json;
using System.Collections.ObjectModel;
using System.Windows;
using POSApp;
using Newtonsoft.Json;

namespace POSApp.ViewModels
{
    public class MultiRefundOrderDetails : ViewModelBase
    {
        #region MenuItemId

        /// <summary>
        /// MenuItemId
        /// </summary>
        public long? MenuItemId { get; set; }

        #endregion

        #region OrderItem

        /// <summary>
        /// Because this is an ObservableCollection, adding or removing items reports itself without
        /// reassigning this field.
        /// </summary>
        private ObservableCollection<MultiOrderedItemDetails> orderItem;

        /// <summary>
        /// OrderItem
        /// </summary>
        public ObservableCollection<MultiOrderedItemDetails> OrderItem
        {
            get
            {
                return orderItem;
            }
            set
            {
                orderItem = value;
                RaisePropertyChanged("OrderItem");
            }
        }

        #endregion
    }
}
