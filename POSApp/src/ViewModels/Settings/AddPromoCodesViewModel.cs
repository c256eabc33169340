/*
 * Backs the dialog for adding or editing a promo code. The constructor copies the incoming record
 * into bindable properties when in edit mode and starts loading the club's discount types. OnSave
 * checks the fields, sends an add or edit request and, on an OK reply, raises After_Add or
 * After_Update and closes the view. Replies arrive in callbacks, so filling ListDiscount, showing
 * success alerts, raising events and closing the dialog are passed to the application dispatcher.
 * The isEdit flag is fixed at construction; it picks the edit or add endpoint and decides whether
 * the original DiscountId is restored once the discount list arrives. SelectedDiscountId stores 0
 * as null, so "no discount" is sent as a null DiscountId.
 */
using Microsoft.Win32;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using POSApp.DialogWindows.Settings;
using POSApp.Models;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Net;
using Newtonsoft.Json;
using System.Windows.Controls;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AddPromoCodesViewModel))]
    public class AddPromoCodesViewModel : ViewModelBase
    {
        AddPromoCodesView addpromocodesview;
        /// <summary>
        /// Record supplied by the caller; in edit mode it is read in the constructor, and its
        /// DiscountId is read again after the discount list has loaded.
        /// </summary>
        PromoCodesResponseModel addpromocodesResponseModel;
        public bool IsSaveSuccessful { get; set; }
        bool isEdit = false;

        private string _code;
        public string Code
        {
            get { return _code; }
            set
            {
                _code = value;
                RaisePropertyChanged(nameof(Code));
            }
        }

        private string _highlight;
        public string Highlight
        {
            get { return _highlight; }
            set
            {
                _highlight = value;
                RaisePropertyChanged(nameof(Highlight));
            }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        private long _id;
        public long ID
        {
            get { return _id; }
            set
            {
                _id = value;
                RaisePropertyChanged(nameof(ID));
            }
        }

        private bool _isSaveEnable;
        public bool IsSaveEnable
        {
            get { return _isSaveEnable; }
            set
            {
                _isSaveEnable = value;
                RaisePropertyChanged(nameof(IsSaveEnable));
            }
        }

        private ObservableCollection<Discount> _listDiscount;
        public ObservableCollection<Discount> ListDiscount
        {
            get { return _listDiscount; }
            set
            {
                _listDiscount = value;
                RaisePropertyChanged(nameof(ListDiscount));
            }
        }

        private long? _selectedDiscountId;
        public long? SelectedDiscountId
        {
            get { return _selectedDiscountId; }
            set
            {
                // For example, a record with DiscountId 0 leaves the selection null, while 7 is
                // kept as 7, and null stays null.
                _selectedDiscountId = value == 0 ? (long?)null : value; // Treat 0 as null for initial state
                RaisePropertyChanged(nameof(SelectedDiscountId));
            }
        }

        /// <summary>
        /// obj is dereferenced before the isEdit check, so it must be non-null in add mode too; its
        /// ID is copied in both modes, while only edit mode copies the text fields, trimming Code
        /// and Highlight but not Description.
        /// </summary>
        [ImportingConstructor]
        public AddPromoCodesViewModel(AddPromoCodesView addpromocodesview, PromoCodesResponseModel obj, bool isEdit, IEventAggregator eventAggregator)
        {
            this.addpromocodesview = addpromocodesview;
            this.addpromocodesResponseModel = obj;
            this.isEdit = isEdit;
            ID = obj.ID;

            if (isEdit)
            {
                Code = obj.Code?.Trim();
                Highlight = obj.Highlight?.Trim();
                Description = obj.Description;
                SelectedDiscountId = obj.DiscountId;
            }

            // LoadDiscount only sends the request; the list and, in edit mode, the restored
            // DiscountId are set later on the dispatcher, after the constructor has returned.
            LoadDiscount();
            // Saving is enabled at once and does not wait for the discount list.
            IsSaveEnable = true;
        }

        /// <summary>
        /// Only the event for the current mode fires, with null sender and null arguments, on the
        /// dispatcher and just before the view closes.
        /// </summary>
        public event EventHandler After_Update;
        public event EventHandler After_Add;

        public void LoadDiscount()
        {
            // The club id here comes from DataAccess.GetClub(), while OnSave sends the club of
            // ApplicationData's selected course.
            long? clubId = DataAccess.GetClub().ClubId;
            POSDataAccess.GetDiscounts(clubId, response =>
            {
                // An unauthorized reply logs out and leaves ListDiscount unchanged; this branch is
                // not passed through the dispatcher.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            // Deserialization sits inside the try, so malformed content shows the
                            // parse error alert and leaves the earlier ListDiscount in place.
                            var test = JsonConvert.DeserializeObject<DiscountResponseBody>(response.Content);
                            if (test?.Record?.DiscountRecord != null)
                            {
                                ListDiscount = new ObservableCollection<Discount>(test.Record.DiscountRecord);
                            }
                            else
                            {
                                // A reply without Record or DiscountRecord still replaces any
                                // earlier list with an empty one, so the selector shows no stale
                                // entries.
                                ListDiscount = new ObservableCollection<Discount>();
                                AlertManager.ShowAlert("No discount types available.", null, 2000);
                            }

                            // Restore DiscountId in Edit Mode
                            if (isEdit && addpromocodesResponseModel != null)
                            {
                                // Reassigning after ListDiscount has been replaced raises a fresh
                                // change notification for the selection against the new items.
                                SelectedDiscountId = addpromocodesResponseModel.DiscountId;
                            }
                        }
                        catch (Exception ex)
                        {
                            AlertManager.ShowAlert($"Error parsing discount types: {ex.Message}", null, 2000);
                        }
                    }));
                }
                else
                {
                    // Any other status goes to the shared error handler without touching the list.
                    HandleUnprocessableResponseErrorMessage();
                }
            });
        }

        public void OnSave()
        {
            // Set true only once the server has answered OK, which then closes the dialog.
            IsSaveSuccessful = false;

            // Whitespace-only input fails these checks; Code is checked before Highlight, so only
            // the first missing field is reported.
            if (string.IsNullOrWhiteSpace(Code))
            {
                AlertManager.ShowAlert("Code is required", null, 2000);
                IsSaveSuccessful = false;
                return;
            }
            if (string.IsNullOrWhiteSpace(Highlight))
            {
                AlertManager.ShowAlert("Highlight is required", null, 2000);
                IsSaveSuccessful = false;
                return;
            }

            // Code and Highlight are trimmed again at send time, so "  SPRING10 " goes out as
            // "SPRING10", while Description is sent as typed. ID is whatever the constructor
            // copied from obj, in add mode as well.
            var args = new { ID = this.ID, Code = this.Code?.Trim(), Highlight = this.Highlight?.Trim(), Description = this.Description, DiscountId = SelectedDiscountId == 0 ? (long?)null : SelectedDiscountId, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId };

            // The catch covers only exceptions raised while the request is being issued; the
            // queued dispatcher actions run after OnSave returns and are outside it.
            try
            {
                if (isEdit)
                {
                    POSDataAccess.EditPromoCodesManagement(args, response =>
                    {
                        // Non-OK replies show the error message in both branches; the dialog gets
                        // no event and stays open.
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            // As in the add branch, the update alert and After_Update run on the
                            // dispatcher.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var value = JsonConvert.DeserializeObject<PromoCodesResponse>(response.Content);
                                AlertManager.ShowAlert(value.Message, null, 2000);
                                // After_Update runs before IsSaveSuccessful is set and before
                                // Close, so its handlers see the dialog still open and the flag
                                // still false.
                                After_Update?.Invoke(null, null);
                                IsSaveSuccessful = true;
                                addpromocodesview.Close();
                            }));
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage();
                        }
                    });
                }
                else
                {
                    POSDataAccess.AddPromoCodesManagement(args, response =>
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var val = JsonConvert.DeserializeObject<PromoCodesResponse>(response.Content);
                                AlertManager.ShowAlert(val.Message, null, 2000);
                                // The order matches the edit branch: After_Add handlers run while
                                // the dialog is open and IsSaveSuccessful is still false.
                                After_Add?.Invoke(null, null);
                                IsSaveSuccessful = true;
                                addpromocodesview.Close();
                            }));
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage();
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown while sending are reported through HandleResponseMessage, not
                // the handler used for non-OK replies.
                HandleResponseMessage(ex.Message);
            }
        }
    }
}
