/*
 * Shows the selected course's promo codes from the data already cached in ApplicationData,
 * labelling each code with what it discounts. ViewLoaded rebuilds the list only after a club
 * change. Create and edit open a modal window and, when it returns true, rebuild the list from the
 * cache without a server request. Delete asks for confirmation and calls DataAccess; on success it
 * removes the code from both the bound collection and the cached course list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Views.Settings;
using RestSharp;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(PromoCodeViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PromoCodeViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region  Props 
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand CreatePromoCodeCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// Club id the list was last built for, where zero means it has not been built yet.
        /// </summary>
        private long clubId;

        private ObservableCollection<PromoCodeInfo> promoCodes;
        public ObservableCollection<PromoCodeInfo> PromoCodes
        {
            get { return promoCodes; }
            set
            {
                promoCodes = value;
                RaisePropertyChanged("PromoCodes");
            }
        }

        private bool isControlEnabled = true;
        public bool IsControlsEnabled
        {
            get { return isControlEnabled; }
            set
            {
                isControlEnabled = value;
                RaisePropertyChanged("IsControlsEnabled");
            }
        }

        #endregion
        #region Constructor
        [ImportingConstructor]
        public PromoCodeViewModel()
        {
            this.CreatePromoCodeCommand = new DelegateCommand(this.OpenCreatePromoCodeDialog);
            this.EditCommand = new DelegateCommand<object>(this.Edit);
            this.DeleteCommand = new DelegateCommand<object>(this.Delete);
            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
            this.PromoCodes = new ObservableCollection<PromoCodeInfo>();
        }
        #endregion

        #region Methods
        private void ViewLoaded()
        {
            // This is to refresh Promo Code listing after club switch. 
            if (clubId == 0 || ApplicationData.Instance.SelectedCourse.Club.ClubId != clubId)
            {
                this.RefreshPromoCodes();
            }
        }

        /// <summary>
        /// Builds the list only from the course data in ApplicationData, so it shows whatever the
        /// cache holds at that moment.
        /// </summary>
        private void RefreshPromoCodes()
        {
            clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // The collection is cleared first and replaced only when the cache has codes, so an
            // empty cache leaves an empty list on screen.
            PromoCodes.Clear();

            // ToList copies the list but not its items, so the Item labels set below are written
            // onto the cached PromoCodeInfo objects.
            var promoList = ApplicationData.Instance.SelectedCourse.PromoCodes.ToList();
            var cateList = ApplicationData.Instance.SelectedCourse.CategoryList.ToList();
            var menuItemList = ApplicationData.Instance.SelectedCourse.MenuItemList.ToList();

            if (promoList != null && promoList.Any())
            {
                foreach (var code in promoList)
                {
                    // Codes with DiscountType "A" are labelled "Amount". Other codes with
                    // ReferenceType "C" take a category name, and all others take a menu item
                    // name.
                    if (code.DiscountType == "A")
                    {
                        code.Item = "Amount";
                    }
                    else if (code.ReferenceType == "C")
                    {
                        // Ids are compared as strings. For example, ReferenceID 15 matches the
                        // category whose ID is "15". When nothing matches, Item keeps its earlier
                        // value.
                        var cat = cateList.FirstOrDefault(c => c.ID == code.ReferenceID.ToString());
                        if (cat != null)
                        {
                            code.Item = cat.Name;
                        }
                    }
                    else
                    {
                        var menu = menuItemList.FirstOrDefault(m => m.ID == code.ReferenceID.ToString());
                        if (menu != null)
                        {
                            code.Item = menu.Name;
                        }
                    }
                }

                // A new collection is assigned so the setter notifies the view.
                PromoCodes = new ObservableCollection<PromoCodeInfo>(promoList);
            }
        }

        /// <summary>
        /// ShowDialog blocks until the window closes. Only an explicit true result triggers a
        /// rebuild, and that rebuild reads the cache.
        /// </summary>
        private void OpenCreatePromoCodeDialog()
        {
            AddEditPromoCodeWindow promoCodeModal = new AddEditPromoCodeWindow(WindowMode.Add, null);
            promoCodeModal.ShowDialog();
            if (promoCodeModal.DialogResult.GetValueOrDefault())
            {
                this.RefreshPromoCodes();
            }
        }

        private void Edit(object obj)
        {
            var promoCode = obj as PromoCodeInfo;
            AddEditPromoCodeWindow promoCodeModal = new AddEditPromoCodeWindow(WindowMode.Edit, promoCode);
            promoCodeModal.ShowDialog();
            if (promoCodeModal.DialogResult.GetValueOrDefault())
            {
                this.RefreshPromoCodes();
            }
        }

        private void Delete(object obj)
        {
            var promoCode = obj as PromoCodeInfo;

            // No is the default button, and any answer other than Yes returns before a request is
            // made.
            if (MessageBox.Show("Do you want to delete Promo Code '" + promoCode.PromoTitle + "' ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }
            IsControlsEnabled = false;
            // The logged-in user's id is written onto the row object itself before that object is
            // sent with the delete.
            promoCode.UserId = DataAccess.GetLoggedInUser().Id;

            DataAccess.DeletePromoCode(promoCode, (x) =>
            {

                // On Unauthorized the callback logs out and returns, leaving IsControlsEnabled
                // false.
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                BaseResponseBody response = null;

                if (x.StatusCode == HttpStatusCode.NotFound)
                {
                    response = null;
                }

                if (x.StatusCode == HttpStatusCode.OK)
                {
                    response = JsonConvert.DeserializeObject<BaseResponseBody>(x.Content);
                }
                else
                {
                    // Non-OK replies get the shared error handling and then also the failure
                    // alert, because response is still null.
                    HandleUnprocessableResponseErrorMessage(true);
                }

                if (response == null)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        RadWindow.Alert("Failed to Delete Promo Code. Try again later.");
                        IsControlsEnabled = true;
                    }));

                    return;

                }
                else if (response.Status == 0 && response.Message != "success")
                {
                    // Status 0 counts as a failure only when Message is not "success". For
                    // example, Status 0 with "success" removes the code.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        RadWindow.Alert("Error: " + response.Message);
                        IsControlsEnabled = true;
                    }));

                    return;
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        PromoCodes.Remove(promoCode);

                        // Writing the reduced list back to the cache stops a later rebuild from
                        // bringing the deleted code back.
                        ApplicationData.Instance.SelectedCourse.PromoCodes = PromoCodes.ToList();

                        MessageBox.Show("Promo Code Deleted Successfully!", "Fenvoria");

                        IsControlsEnabled = true;
                    }));

                }
            });

        }
        #endregion

        /// <summary>
        /// Empty body required by IPartImportsSatisfiedNotification. MEF calls it once the imports
        /// are set.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}
