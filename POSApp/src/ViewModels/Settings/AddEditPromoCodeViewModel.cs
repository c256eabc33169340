/*
 * Backs a dialog that creates or edits a promo code for the currently selected course, exposing
 * each field as a property that raises change notifications for binding. The constructor wires
 * four commands and calls LoadInfo. LoadInfo fills the category, menu and discount-type lists and,
 * in edit mode, copies the PromoCodeInfo held by the window into the fields. Submit runs Validate,
 * which gathers every problem into a single alert, and only then SavePromoCode. SavePromoCode
 * builds a PromoCodeInfo from the fields, sends it through DataAccess and handles the reply in a
 * callback. The callback moves alerts and cache changes onto the UI dispatcher, and
 * IsControlsEnabled stays false while a save is pending.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Reaches its window only through IAddEditPromoCodeWindow, which supplies Mode, the PromoCode
    /// being edited, DialogResult and Close.
    /// </summary>
    public class AddEditPromoCodeViewModel : ViewModelBase
    {
        #region Properties

        private string title;
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        private string promoTitle;
        public string PromoTitle
        {
            get
            {
                return promoTitle;
            }
            set
            {
                promoTitle = value;
                RaisePropertyChanged("PromoTitle");
            }
        }

        private string promoCode;
        public string PromoCode
        {
            get
            {
                return promoCode;
            }
            set
            {
                promoCode = value;
                RaisePropertyChanged("PromoCode");
            }
        }

        private DateTime? expiryDate;
        public DateTime? ExpiryDate
        {
            get
            {
                return expiryDate;
            }
            set
            {
                expiryDate = value;
                RaisePropertyChanged("ExpiryDate");
            }
        }

        private List<IDNamePair> discountTypes;
        public List<IDNamePair> DiscountTypes
        {
            get
            {
                return discountTypes;
            }
            set
            {
                discountTypes = value;
                RaisePropertyChanged("DiscountTypes");
            }
        }

        /// <summary>
        /// Holds an entry of DiscountTypes whose ID is "P" or "A". That ID sets the discount label
        /// and whether the category/menu section is visible. It also decides whether a reference is
        /// validated and whether ReferenceID is sent.
        /// </summary>
        private IDNamePair selectedDicountType;
        public IDNamePair SelectedDicountType
        {
            get
            {
                return selectedDicountType;
            }
            set
            {
                selectedDicountType = value;
                RaisePropertyChanged("SelectedDicountType");
            }
        }

        /// <summary>
        /// Kept as raw text so the box accepts any input. Validate checks it with Decimal.TryParse,
        /// and GetPromoCodeInfo converts it with Convert.ToDecimal.
        /// </summary>
        private string discount;
        public string Discount
        {
            get
            {
                return discount;
            }
            set
            {
                discount = value;
                RaisePropertyChanged("Discount");
            }
        }

        private string discountTypeText;
        public string DiscountTypeText
        {
            get
            {
                return discountTypeText;
            }
            set
            {
                discountTypeText = value;
                RaisePropertyChanged("DiscountTypeText");
            }
        }

        /// <summary>
        /// LoadInfo sets IsMenuSelected to the negation of this value. After that, only
        /// IsCategorySelected is read by this class to choose between category and menu.
        /// </summary>
        private bool isCategorySelected;
        public bool IsCategorySelected
        {
            get
            {
                return isCategorySelected;
            }
            set
            {
                isCategorySelected = value;
                RaisePropertyChanged("IsCategorySelected");
            }
        }

        private bool isMenuSelected;
        public bool IsMenuSelected
        {
            get
            {
                return isMenuSelected;
            }
            set
            {
                isMenuSelected = value;
                RaisePropertyChanged("IsMenuSelected");
            }
        }

        private string selectCategoryOrMenuText;
        public string SelectCategoryOrMenuText
        {
            get
            {
                return selectCategoryOrMenuText;
            }
            set
            {
                selectCategoryOrMenuText = value;
                RaisePropertyChanged("SelectCategoryOrMenuText");
            }
        }

        private List<IDNamePair> categories;
        public List<IDNamePair> Categories
        {
            get
            {
                return categories;
            }
            set
            {
                categories = value;
                RaisePropertyChanged("Categories");
            }
        }

        private IDNamePair selectedCategory;
        public IDNamePair SelectedCategory
        {
            get
            {
                return selectedCategory;
            }
            set
            {
                selectedCategory = value;
                RaisePropertyChanged("SelectedCategory");
            }
        }

        private List<IDNamePair> menus;
        public List<IDNamePair> Menus
        {
            get
            {
                return menus;
            }
            set
            {
                menus = value;
                RaisePropertyChanged("Menus");
            }
        }

        private IDNamePair selectedMenu;
        public IDNamePair SelectedMenu
        {
            get
            {
                return selectedMenu;
            }
            set
            {
                selectedMenu = value;
                RaisePropertyChanged("SelectedMenu");
            }
        }

        private bool isOneTimeUse;
        public bool IsOneTimeUse
        {
            get
            {
                return isOneTimeUse;
            }
            set
            {
                isOneTimeUse = value;
                RaisePropertyChanged("IsOneTimeUse");
            }
        }

        private bool isActive;
        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                isActive = value;
                RaisePropertyChanged("IsActive");
            }
        }

        /// <summary>
        /// True only while the selected discount type is "P", because only percentage discounts
        /// carry a category or menu reference.
        /// </summary>
        private bool isPromoTypeSectionVisible;
        public bool IsPromoTypeSectionVisible
        {
            get
            {
                return isPromoTypeSectionVisible;
            }
            set
            {
                isPromoTypeSectionVisible = value;
                RaisePropertyChanged("IsPromoTypeSectionVisible");
            }
        }

        /// <summary>
        /// Starts true. SavePromoCode sets it false before the request, and each reply branch that
        /// shows an alert or closes the window sets it back to true.
        /// </summary>
        private bool isControlEnabled = true;
        public bool IsControlsEnabled
        {
            get
            {
                return isControlEnabled;
            }
            set
            {
                isControlEnabled = value;
                RaisePropertyChanged("IsControlsEnabled");
            }
        }

        public ICommand SubmitCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand DiscountTypeChangedCommand { get; set; }
        public ICommand PromoTypeChangedCommand { get; set; }
        private IAddEditPromoCodeWindow window;
        #endregion Properties

        /// <summary>
        /// The window must be assigned before LoadInfo runs, because LoadInfo reads window.Mode.
        /// </summary>
        public AddEditPromoCodeViewModel(IAddEditPromoCodeWindow window)
        {
            this.window = window;
            SubmitCommand = new DelegateCommand(Submit);
            CancelCommand = new DelegateCommand(Cancel);
            DiscountTypeChangedCommand = new DelegateCommand(DiscountTypeChanged);
            PromoTypeChangedCommand = new DelegateCommand(PromoTypeChanged);

            // The window's PromoCode is read only in edit mode; add mode ignores it.
            LoadInfo(window.PromoCode);
        }

        /// <summary>
        /// Updates only the prompt text. IsMenuSelected is not recomputed here.
        /// </summary>
        private void PromoTypeChanged()
        {
            SelectCategoryOrMenuText = IsCategorySelected ? "Select Category" : "Select Menu Item";
        }

        /// <summary>
        /// Ignores a cleared selection. For example, choosing "A" hides the reference section and
        /// shows "Discount (in $)".
        /// </summary>
        private void DiscountTypeChanged()
        {
            if (SelectedDicountType != null)
            {
                IsPromoTypeSectionVisible = SelectedDicountType.ID == "P";
                DiscountTypeText = SelectedDicountType.ID == "P" ? "Discount (in %)" : "Discount (in $)";
            }
        }

        private void LoadInfo(PromoCodeInfo promoCode)
        {
            // ToList gives this dialog its own list objects, separate from the course's
            // collections.
            Categories = ApplicationData.Instance.SelectedCourse.CategoryList.ToList();
            Menus = ApplicationData.Instance.SelectedCourse.MenuItemList.ToList();

            DiscountTypes = new List<IDNamePair>()
            {
                new IDNamePair("P", "Percentage"),
                new IDNamePair("A", "Amount")
            };
            if (window.Mode == WindowMode.Add)
            {
                Title = "CREATE PROMO CODE";
                IsCategorySelected = true; //Category selected by default

                // The first entry is "P", so a new code starts as a percentage discount with the
                // reference section visible.
                SelectedDicountType = DiscountTypes.FirstOrDefault();
            }
            else
            {
                Title = "UPDATE PROMO CODE";
                PromoTitle = promoCode.PromoTitle;
                PromoCode = promoCode.PromoCode;
                ExpiryDate = promoCode.ExpiryDate;

                // Matches the stored code letter against the two fixed entries by ID.
                SelectedDicountType = DiscountTypes.FirstOrDefault(d => d.ID == promoCode.DiscountType);

                Discount = promoCode.Discount.ToString();

                IsCategorySelected = promoCode.ReferenceType == "C";

                // Both lookups use the same ReferenceID, turned into a string to compare with the
                // string IDs. Only the one that matches IsCategorySelected is used on save.
                SelectedCategory = Categories.FirstOrDefault(c => c.ID == promoCode.ReferenceID.ToString());

                SelectedMenu = Menus.FirstOrDefault(m => m.ID == promoCode.ReferenceID.ToString());

                IsOneTimeUse = promoCode.IsOneTimeUse;
                IsActive = promoCode.IsActive;
            }

            // Runs in both modes so the labels and visibility match the loaded values without
            // waiting for a command. For example, editing an "A" code with ReferenceType "M" gives
            // IsMenuSelected true, "Select Menu Item", "Discount (in $)" and a hidden section.
            IsMenuSelected = !IsCategorySelected;
            SelectCategoryOrMenuText = IsCategorySelected ? "Select Category" : "Select Menu Item";
            DiscountTypeText = SelectedDicountType.ID == "P" ? "Discount (in %)" : "Discount (in $)";
            IsPromoTypeSectionVisible = SelectedDicountType.ID == "P";
        }

        private void Submit()
        {
            // When validation fails, Validate has already shown its alert and nothing is sent.
            if (Validate())
            {
                SavePromoCode();
            }
        }

        /// <summary>
        /// Checks every rule before alerting, adding each failure on a new line that starts with "
        /// - ". For example, an empty title with discount "abc" in add mode alerts "Unable to Add
        /// Promo Code :" followed by two lines.
        /// </summary>
        private bool Validate()
        {
            bool IsValid = true;
            var message = string.Empty;
            if (string.IsNullOrWhiteSpace(PromoTitle))
            {
                message += string.Format("{0}{1}", Environment.NewLine, " - Promo Title is Empty");
                IsValid = false;
            }
            if (string.IsNullOrWhiteSpace(PromoCode))
            {
                message += string.Format("{0}{1}", Environment.NewLine, " - Promo Code is Empty");
                IsValid = false;
            }
            if (ExpiryDate == null)
            {
                message += string.Format("{0}{1}", Environment.NewLine, " - Expiry Date is not selected");
                IsValid = false;
            }
            if (string.IsNullOrWhiteSpace(Discount))
            {
                message += string.Format("{0}{1}", Environment.NewLine, " - Discount is Empty");
                IsValid = false;
            }
            else
            {
                decimal discount;
                if (!Decimal.TryParse(Discount, out discount))
                {
                    message += string.Format("{0}{1}", Environment.NewLine, " - Discount is Invalid");
                    IsValid = false;
                }
            }
            // A reference is required only for percentage discounts, matching the section's
            // visibility. Amount discounts skip this check, and GetPromoCodeInfo leaves
            // ReferenceID unset for them.
            if (SelectedDicountType != null && SelectedDicountType.ID == "P")
            {
                if (IsCategorySelected)
                {
                    if (SelectedCategory == null)
                    {
                        message += string.Format("{0}{1}", Environment.NewLine, " - Category not selected");
                        IsValid = false;
                    }
                }
                else
                {
                    if (SelectedMenu == null)
                    {
                        message += string.Format("{0}{1}", Environment.NewLine, " -  Menu Item not selected");
                        IsValid = false;
                    }
                }
            }
            if (!IsValid)
            {
                Telerik.Windows.Controls.RadWindow.Alert("Unable to " + window.Mode + " Promo Code :" + message);
            }
            return IsValid;
        }

        private void SavePromoCode()
        {
            // Disabled before the request so the form cannot be resubmitted while the reply is
            // pending.
            IsControlsEnabled = false;
            var promoCode = GetPromoCodeInfo();
            // The reply arrives in a callback, so every UI change below goes through
            // Application.Current.Dispatcher.
            DataAccess.SavePromoCode(promoCode, async x =>
            {
                // On Unauthorized the user is logged out, and the controls are left disabled.
                if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else
                {
                    PromoCodeUpdateResponse response = null;
                    if (x.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        response = null;
                    }
                    // Only a 200 reply is deserialized. Any other status leaves response null, so
                    // after the error handler runs the generic failure alert below is also shown.
                    if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        response = JsonConvert.DeserializeObject<PromoCodeUpdateResponse>(x.Content);
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(alertUser: true, response: null);
                    }

                    if (response == null)
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Telerik.Windows.Controls.RadWindow.Alert("Failed to Save Membership. Try again later.");
                            IsControlsEnabled = true;
                        }));
                    }
                    else if (response.Status == 0 && response.Message != "success")
                    {
                        // Status 0 with a message other than "success" is treated as a rejection
                        // and shows the server's message. Any other parsed reply counts as
                        // success.
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Telerik.Windows.Controls.RadWindow.Alert("Error: " + response.Message);
                            IsControlsEnabled = true;
                        }));
                    }
                    else
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsControlsEnabled = true;
                            // The cached list can be null for a course that has no promo codes
                            // yet.
                            if (ApplicationData.Instance.SelectedCourse.PromoCodes == null)
                            {
                                ApplicationData.Instance.SelectedCourse.PromoCodes = new List<PromoCodeInfo>();
                            }
                            // An edit removes the old entry with the same ID, adds the record
                            // returned by the server, and re-sorts by ID. An add only appends that
                            // record.
                            if (window.Mode == WindowMode.Edit)
                            {
                                List<PromoCodeInfo> list = ApplicationData.Instance.SelectedCourse.PromoCodes;
                                PromoCodeInfo item = list.FirstOrDefault(p => p.ID == window.PromoCode.ID);
                                list.Remove(item);
                                list.Add(response.Record);
                                ApplicationData.Instance.SelectedCourse.PromoCodes = list.OrderBy(c => c.ID).ToList();
                            }
                            else
                            {
                                ApplicationData.Instance.SelectedCourse.PromoCodes.Add(response.Record);
                            }
                            MessageBox.Show("Promo Code " + (window.Mode == WindowMode.Add ? "Added" : "Updated") + " Successfully!", "Fenvoria");
                            // Setting DialogResult to true tells the caller that a save happened
                            // before the window closes.
                            window.DialogResult = true;
                            window.Close();
                        }));
                    }
                }
            });
        }

        /// <summary>
        /// Relies on Validate having passed, since Trim, ExpiryDate.Value, Convert.ToDecimal and
        /// SelectedDicountType.ID all assume non-empty fields.
        /// </summary>
        private PromoCodeInfo GetPromoCodeInfo()
        {
            PromoCodeInfo promoCode = new PromoCodeInfo();
            if (window.Mode == WindowMode.Edit)
            {
                // The ID is copied only in edit mode, so a new code keeps the default ID.
                promoCode.ID = window.PromoCode.ID;
            }
            // The course is identified by its Club's ClubId.
            promoCode.CourseID = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            promoCode.PromoTitle = PromoTitle.Trim();
            promoCode.PromoCode = PromoCode.Trim();
            promoCode.ExpiryDate = ExpiryDate.Value;
            promoCode.DiscountType = SelectedDicountType.ID;
            promoCode.Discount = Convert.ToDecimal(Discount);
            // Sends "C" for a category and "M" for a menu item, based on the switch.
            promoCode.PromoType = IsCategorySelected ? "C" : "M";
            if (SelectedDicountType.ID != "A")
            {
                // The selected item's string ID is converted to a long. Convert.ToInt64 throws if
                // that ID is not numeric.
                promoCode.ReferenceID = IsCategorySelected ? Convert.ToInt64(SelectedCategory.ID) : Convert.ToInt64(SelectedMenu.ID);
            }
            promoCode.IsOneTimeUse = IsOneTimeUse;
            promoCode.IsActive = IsActive;
            // Records the logged-in user's Id as a string.
            promoCode.UserId = DataAccess.GetLoggedInUser().Id.ToString();
            return promoCode;
        }

        /// <summary>
        /// Closes without setting DialogResult or saving anything.
        /// </summary>
        private void Cancel()
        {
            window.Close();
        }
    }
}
