/*
 * Backs a popup that edits the list of item associations linked to one entity, given by EntityId
 * and EntityType, within the selected club. The constructor fills LsItemList from the selected
 * course's items and starts loading the saved rows from the server. Users add rows, edit, cancel
 * and save single rows, and delete rows, all in memory; loadlsitemslist refills each row's name
 * and selection and recomputes TotalItemPrice after each such change. SaveItems sends the whole
 * list in one call and, on success, clears and reloads it from the server. Server callbacks touch
 * Items only through the application dispatcher.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.LightSpeed;
using POSApp.Data.Repository;
using POSApp.ViewModels;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using Microsoft.Practices.Prism.Commands;
using Telerik.Windows.Controls;

using Newtonsoft.Json;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels
{
    /// <summary>
    /// NonShared makes the MEF container build a separate instance for each import, so each popup
    /// gets its own lists and edit state.
    /// </summary>
    [Export(typeof(LsItemsAssociationPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LsItemsAssociationPopupViewModel : ViewModelBase
    {

        private ObservableCollection<LSItemsAssociation> items;
        /// <summary>
        /// Holds each row's price from when editing began, keyed by the row object, so
        /// CancelHandler can restore it. SaveHandler, CancelHandler and a successful SaveItems drop
        /// the entries.
        /// </summary>
        private readonly Dictionary<LSItemsAssociation, decimal?> editPrices = new Dictionary<LSItemsAssociation, decimal?>();
        public ICommand AddItemCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand SaveItemsCommand { get; set; }

        /// <summary>
        /// Sorted item list with a placeholder whose itemID is "0" at index 0; every check for
        /// "nothing chosen" compares itemID with "0".
        /// </summary>
        public List<Item> LsItemList
        {
            get { return this.GetPropertyValue<List<Item>>(nameof(LsItemList)); }
            set { this.SetPropertyValue(value, nameof(LsItemList)); }
        }


        public ObservableCollection<LSItemsAssociation> Items
        {
            get { return items; }
            set { items = value; RaisePropertyChanged("Items"); }
        }

        public bool IsBusy
        {
            get { return this.GetPropertyValue<bool>(nameof(IsBusy)); }
            set { this.SetPropertyValue<bool>(value, nameof(IsBusy)); }
        }

        private string itemName;

        public string ItemName
        {
            get { return itemName; }
            set
            {
                itemName = value;

                RaisePropertyChanged("ItemName");
            }
        }


        private Item _SelectedLsItem1;

        public Item SelectedLsItem1
        {
            get { return _SelectedLsItem1; }
            set
            {
                _SelectedLsItem1 = value;
                if (_SelectedLsItem1 != null)
                {

                    // Fills the price from the item's price entry whose useType is "Default". If
                    // the item, its prices or that entry is missing, the chain yields a null
                    // string and Convert.ToDecimal turns it into 0, so the placeholder gives a
                    // price of 0.
                    ItemPrice = Convert.ToDecimal(LsItemList.Where(x => x.itemID == _SelectedLsItem1?.itemID).FirstOrDefault()?.Prices?.ItemPrice.Where(y => y.useType == "Default")?.FirstOrDefault()?.amount.ToString());

                }
                RaisePropertyChanged("SelectedLsItem1");
            }
        }


        private decimal? itemPrice;

        public decimal? ItemPrice
        {
            get { return itemPrice; }
            set
            {
                itemPrice = value;

                RaisePropertyChanged("ItemPrice");
            }
        }
        private Int64? entityId;

        public Int64? EntityId
        {
            get { return entityId; }
            set
            {
                entityId = value;

                RaisePropertyChanged("EntityId");
            }
        }


        private string entityType;

        public string EntityType
        {
            get { return entityType; }
            set
            {
                entityType = value;

                RaisePropertyChanged("EntityType");
            }
        }


        private decimal? totalitemPrice;

        public decimal? TotalItemPrice
        {
            get { return totalitemPrice; }
            set
            {
                totalitemPrice = value;

                RaisePropertyChanged("TotalItemPrice");
            }
        }

        private decimal? componentRate;

        public decimal? ComponentRate
        {
            get { return componentRate; }
            set
            {
                componentRate = value;

                RaisePropertyChanged("ComponentRate");
            }
        }



        /// <summary>
        /// Rows are added later through Dispatcher.BeginInvoke, so resetting TotalItemPrice here
        /// does not erase a loaded total; loadlsitemslist recomputes it once the rows arrive.
        /// </summary>
        [ImportingConstructor]
        public LsItemsAssociationPopupViewModel(Int64 EntityID, string Entitytype)
        {
            this.AddItemCommand = new DelegateCommand(() => AddItems());
            this.SaveItemsCommand = new DelegateCommand(() => SaveItems());
            this.DeleteCommand = new DelegateCommand<LSItemsAssociation>(DeleteItems);
            this.EditCommand = new DelegateCommand<LSItemsAssociation>(EditHandler);
            this.SaveCommand = new DelegateCommand<LSItemsAssociation>(SaveHandler);
            this.CancelCommand = new DelegateCommand<LSItemsAssociation>(CancelHandler);
            Items = new ObservableCollection<LSItemsAssociation>();

            this.EntityId = EntityID;
            this.EntityType = Entitytype;
            PopulateLSitemListData();

            PopulateItems();
            TotalItemPrice = 0;
            SelectedLsItem1 = null;


        }

        /// <summary>
        /// PopulateItems appends to Items without clearing it first.
        /// </summary>
        private void ViewLoaded()
        {
            IsBusy = true;
            PopulateLSitemListData();
            this.PopulateItems();
        }

        /// <summary>
        /// Asks the server for the saved rows of this entity and appends them; IsBusy stays true
        /// until the response is handled.
        /// </summary>
        public void PopulateItems()
        {
            IsBusy = true;

            // 401 logs the user out, 200 with a record adds the rows, 200 without a record just
            // ends the busy state, and any other status shows the general error.
            POSDataAccess.GetLsItemsAssociation(ApplicationData.Instance.SelectedCourse.Club.ClubId, this.EntityId, this.EntityType, (xx) =>
            {

                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    IsBusy = false;
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var responseBody = JsonConvert.DeserializeObject<LSItemsAssociationListResponse>(xx.Content);

                    if (responseBody.Record != null)
                    {

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                       {
                           // Names, selections and the total are refreshed after the append, so
                           // loaded rows show their item descriptions.
                           Items.AddRange(responseBody.Record.LSItemsAssociations.ToList());
                           loadlsitemslist();


                           // IsBusy is cleared here once the rows are in.
                           IsBusy = false;
                       }), new object[0]);

                    }
                    else
                    {
                        IsBusy = false;
                    }
                }
                else
                {
                    IsBusy = false;
                    HandleUnprocessableResponseErrorMessage(true);
                }


            });
        }
        /// <summary>
        /// Adds a row in memory only; nothing reaches the server until SaveItems.
        /// </summary>
        public void AddItems()
        {
            if (SelectedLsItem1 == null || SelectedLsItem1.itemID == "0")
            {
                AlertManager.ShowAlert("Select Item");
                return;
            }
            // The null test is needed on its own because a comparison with null is false; a price
            // of 0 passes.
            if (ItemPrice < 0 || ItemPrice == null)
            {
                AlertManager.ShowAlert("Item Price is Mandatory");
                return;
            }
            LSItemsAssociation item = new LSItemsAssociation()
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                LSItemId = Convert.ToInt64(SelectedLsItem1.itemID),

                Price = ItemPrice,
                EntityId = EntityId,
                EntityType = EntityType

            };

            if (item != null)
            {
                Items.Add(item);
                loadlsitemslist();

                SelectedLsItem1 = null;
                // Clearing the inputs readies the form for the next row.
                ItemPrice = null;
            }
        }


        /// <summary>
        /// Copies the selected course's items, sorts them by description and puts the placeholder
        /// first.
        /// </summary>
        public void PopulateLSitemListData()
        {

            LsItemList = new List<Item>();
            foreach (var item in ApplicationData.Instance.SelectedCourse.LsItems)
            {
                LsItemList.Add(item);
            }

            LsItemList = LsItemList.OrderBy(x => x.description).ToList();
            LsItemList.Insert(0, new Item() { itemID = "0", archived = null, avgCost = null, categoryID = null, createTime = DateTime.Now, CustomFieldValues = null, customSku = null, defaultCost = null, defaultVendorID = null, departmentID = null, description = "-- Select Item --", discountable = null, ean = null, itemMatrixID = null, itemType = null, manufacturerID = null, manufacturerSku = null, modelYear = null, Prices = null, publishToEcom = null, seasonID = null, serialized = null, systemSku = null, tax = null, taxClassID = null, timeStamp = DateTime.Now, upc = null });
        }


        private void DeleteItems(LSItemsAssociation item)
        {
            if (MessageBox.Show("Are you sure, you want to remove the Item?", "Delete", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                IsBusy = true;
                Items.Remove(item);
                // If either value is null, the total becomes null.
                TotalItemPrice = TotalItemPrice - item.Price;
                IsBusy = false;
            }
        }


        /// <summary>
        /// Rows with no selection get the placeholder, so the item picker in the row has a value to
        /// show.
        /// </summary>
        private void EditHandler(LSItemsAssociation item)
        {

            if (item.SelectedLsItem == null)
            {
                item.SelectedLsItem = LsItemList.Where(X => X.itemID == "0").FirstOrDefault();
            }
            // Only the first Edit stores a price, so clicking Edit again while editing keeps the
            // true original.
            if (!editPrices.ContainsKey(item))
            {
                editPrices[item] = item.Price;
            }
            item.IsReadOnlyModeRow = false;
        }

        private void CancelHandler(LSItemsAssociation item)
        {
            decimal? originalPrice;
            if (editPrices.TryGetValue(item, out originalPrice))
            {
                item.Price = originalPrice;
                editPrices.Remove(item);
            }
            // Clearing the selection lets loadlsitemslist set it again from the unchanged
            // LSItemId, reverting any item picked during editing; a row with no LSItemId keeps a
            // null selection.
            item.SelectedLsItem = null;
            loadlsitemslist();
            SelectedLsItem1 = null;
            ItemPrice = null;
            item.IsReadOnlyModeRow = true;
        }

        private void SaveHandler(LSItemsAssociation item)
        {

            // Rejects both no selection and the placeholder. Convert.ToInt64 below throws if
            // itemID is not numeric.
            if (item.SelectedLsItem == null || item.SelectedLsItem.itemID == "0")
            {
                AlertManager.ShowAlert("Select Item");
                return;
            }
            if (item.SelectedLsItem != null && Convert.ToInt64(item.SelectedLsItem.itemID) > 0)
            {
                item.LSItemId = Convert.ToInt64(item.SelectedLsItem.itemID);

            }
            else
            {
                item.LSItemId = null;
            }

            LSItemsAssociation saveitem = new LSItemsAssociation()
            {
                Id = item.Id,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                LSItemId = Convert.ToInt64(item.SelectedLsItem.itemID),

                Price = item.Price,
                EntityId = item.EntityId,
                EntityType = item.EntityType

            };
            if (saveitem != null)
            {
                // Removing and reinserting at the same index makes the collection raise remove and
                // add events, so the grid redraws the edited row in place.
                var index = Items.ToList().IndexOf(item);
                Items.Remove(item);
                Items.Insert(index, item);
                // Dropping the stored price commits the edit; a later Cancel can no longer restore
                // the old price.
                editPrices.Remove(item);
                loadlsitemslist();
                SelectedLsItem1 = null;
                ItemPrice = null;
                item.IsReadOnlyModeRow = true;
            }

        }


        /// <summary>
        /// Recomputes TotalItemPrice from zero on each call. Example: prices 5 and 7.5 give 12.5,
        /// but one null price makes the total null.
        /// </summary>
        private void loadlsitemslist()
        {
            TotalItemPrice = 0;
            foreach (var lsitem in Items)
            {
                // Matches by turning LSItemId into a string, so a null LSItemId matches no item
                // and the name becomes null.
                lsitem.LSItemName = LsItemList.Where(x => x.itemID == Convert.ToString(lsitem.LSItemId)).Select(x => x.description).FirstOrDefault();

                if (lsitem.LSItemId.HasValue)
                {
                    // SingleOrDefault throws if two list entries share the same itemID.
                    lsitem.SelectedLsItem = LsItemList.SingleOrDefault(t => t.itemID == Convert.ToString(lsitem.LSItemId));
                }

                TotalItemPrice = TotalItemPrice + lsitem.Price;
            }


        }

        /// <summary>
        /// Each row sends only Id, LSItemId and Price; the club, entity id and entity type are sent
        /// once for the whole list.
        /// </summary>
        public void SaveItems()
        {
            List<LSItemsAssociation> Lsitems = new List<LSItemsAssociation>();
            foreach (var item in Items)
            {
                Lsitems.Add(new LSItemsAssociation()
                {
                    Id = item.Id,
                    LSItemId = item.LSItemId,

                    Price = item.Price

                });

            }
            var itemAssocdata = new ItemsAssociation()
            {


                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                EntityId = this.EntityId,
                EntityType = this.EntityType,
                LSItemsAssociations = Lsitems,

            };
            POSDataAccess.SaveLsItemsAssociation(itemAssocdata, (xx) =>
            {

                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                   
                    var responseBody = JsonConvert.DeserializeObject<LSItemsAssociationResponsebody>(xx.Content);

                    // A Status of 1 means success; any other value shows the server message and
                    // leaves the local rows and stored prices as they are.
                    if (responseBody.Status == 1)
                    {

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Clearing first is needed because PopulateItems appends, so the
                            // reload would otherwise duplicate rows.
                            Items.Clear();
                            editPrices.Clear();
                            PopulateItems();
                            SelectedLsItem1 = null;
                            ItemPrice = null;
                            AlertManager.ShowAlert(responseBody.Message);



                        }), new object[0]);
                    }
                    else
                    {
                        AlertManager.ShowAlert(responseBody.Message);
                    }
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }
    }
}
