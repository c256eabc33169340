/*
 * Manages the menu items on an activity outing's function sheet: it checks contact fields, builds
 * the fixed activity list, keeps quantity, unit price and total in step, loads a sheet row into
 * the editor, prices and posts an item, searches products, deletes rows, resets the editor, and
 * resizes the fee-type list. Server calls go through POSDataAccess with callbacks, and OK
 * responses are handed to the UI dispatcher before view-model properties change. OnEditEventItem
 * sets IsEditModeOn and SelectedMenuItem, and OnAddToSheet reads both for the row ids and for the
 * alert it shows. Refresh clears the editor after each successful save or delete.
 */
using Microsoft.Reporting.WinForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using PusherClient;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using MessageBox = System.Windows.MessageBox;
using MenuItem = POSApp.Models.MenuItem;
using System.Collections.ObjectModel;
using System.Web.UI.WebControls;
using Telerik.Windows.Controls;
using RestSharp;
using System.CodeDom;
using System.Security.RightsManagement;


namespace POSApp.ViewModels.EventManager
{
    public partial class ActivityOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Emails and phone numbers are checked only when filled in, so empty fields pass. Every
        /// failure is collected first, so the user sees all problems in one message box, one per
        /// line, and the method returns false if any check failed.
        /// </summary>
        private bool isEventValid()
        {
            List<string> validationErrors = new List<string>();
            bool isValid = true;
            if (!string.IsNullOrEmpty(Email1) && !CommonFunctions.IsEmailValid(Email1))
            {
                validationErrors.Add("Enter valid Email for first customer ");
                isValid = false;
            }
            if (!string.IsNullOrEmpty(Email2) && !CommonFunctions.IsEmailValid(Email2))
            {
                validationErrors.Add("Enter valid Email for second customer ");
                isValid = false;
            }
            if (!string.IsNullOrEmpty(MobileNo1) && !CommonFunctions.IsValidPhoneNumber(MobileNo1))
            {
                validationErrors.Add("Enter valid phone number for first customer");
                isValid = false;
            }
            if (!string.IsNullOrEmpty(MobileNo2) && !CommonFunctions.IsValidPhoneNumber(MobileNo2))
            {
                validationErrors.Add("Enter vaild phone number for second customer");
                isValid = false;
            }
            // The box is shown only when at least one check failed; a valid form returns true
            // silently.
            if (!isValid){
               MessageBox.Show(string.Join("\n", validationErrors));
            }
            return isValid;
        }

        /// <summary>
        /// Rebuilds EventActivities from the five fixed location and amount pairs, always in the
        /// same order. Clearing first keeps repeated calls from adding duplicate rows. It returns
        /// the same collection, typed as object.
        /// </summary>
        private object LoadEventActivities()
        {
            EventActivities.Clear();
            EventActivities.Add(new EventActivity { Title = "Registration", Location = RegistrationLocation, Amount = RegistrationAmount });
            EventActivities.Add(new EventActivity { Title = "Prize", Location = PrizeLocation, Amount = PrizeAmount });
            EventActivities.Add(new EventActivity { Title = "BreakFast", Location = BreakFastLocation, Amount = BreakFastAmount });
            EventActivities.Add(new EventActivity { Title = "Lunch", Location = LunchLocation, Amount = LunchAmount });
            EventActivities.Add(new EventActivity { Title = "Dinner", Location = DinnerLocation, Amount = DinnerAmount });
            return EventActivities;
        }
        /// <summary>
        /// Derives the line total from quantity and unit price, with a missing price counted as 0;
        /// for example, Quantity 4 and SellingPrice 12.50 give TotalCost 50.00. A null Quantity is
        /// not equal to 0, so it takes the first branch and yields a total of 0 without resetting
        /// Quantity.
        /// </summary>
        public void OnTextChanged()
        {
            if (Quantity != 0)
            {
                TotalCost = Quantity.GetValueOrDefault() * SellingPrice.GetValueOrDefault();
            }
            else{
                decimal zero = 0;
                TotalCost = zero;
                Quantity = 0;
            }
        }

        /// <summary>
        /// Works the other way round, deriving the unit price from the total; for example,
        /// TotalCost 50 and Quantity 4 give SellingPrice 12.5. A null Quantity counts as 0 here, so
        /// the division is skipped, the total is zeroed and Quantity becomes 0.
        /// </summary>
        public void OnTextMenuChanged()
        {
            if (Quantity.GetValueOrDefault() != 0)
            {
                SellingPrice = TotalCost.GetValueOrDefault()/(decimal)Quantity;
            }
            else
            {
                decimal zero = 0;
                TotalCost = zero;
                Quantity = 0;
            }
        }
        /// <summary>
        /// Copies a sheet row into the editor fields and turns on edit mode, so the next
        /// OnAddToSheet sends this row's Id and EventId and the server updates the row instead of
        /// adding one.
        /// </summary>
        public void OnEditEventItem(object itemevent)
        {
            IsEditModeOn = true;
            SelectedMenuItem = itemevent as EventProductsClass;
           string Department = SelectedMenuItem.Department;
           string SubDepartment =  SelectedMenuItem.SubDepartment;
           string Category = SelectedMenuItem.Category;
            string item = SelectedMenuItem.Item;
            string MealType = SelectedMenuItem.MealType;
            string GratuityApplicable = SelectedMenuItem.GratuityApplicable;
            string timelineItem = SelectedMenuItem.TimelineItem;
            // The lookups match on display name against the lists currently loaded, and the first
            // match wins. A name missing from a list leaves that selection null, and OnAddToSheet
            // then asks the user to select all the fields.
            SelectedMenuDepartment = MenuDepartment.FirstOrDefault(x => x.Name == Department);
            SelectedMenuSubDepartment =  MenuSubDepartment.FirstOrDefault(x => x.Name == SubDepartment);
            SelectedMenuCategory = MenuCategory.FirstOrDefault(x => x.Name == Category);
            SelectedMenuProduct = MenuProduct.FirstOrDefault(x => x.Name == item);
            SelectedTimelineItem = TimelineItem?.FirstOrDefault(x => x.Title == timelineItem);
            SelectedTaxExemptMenu = SelectedMenuItem.TaxExempt;
            Quantity = SelectedMenuItem.Quantity;
            TotalCost = SelectedMenuItem.SubTotal;
            SelectedMealType = MealType;
            // The matched timeline entry is changed in place, inside the TimelineItem list, so its
            // Id becomes the row's stored EventTimelineId, and that Id is what OnAddToSheet sends.
            if (SelectedTimelineItem != null)
            {
                SelectedTimelineItem.Title = timelineItem;
                SelectedTimelineItem.Id = SelectedMenuItem.EventTimelineId.GetValueOrDefault();
            }
            SelectedGratuityApplicable = GratuityApplicable;
            SellingPrice = SelectedMenuItem.UnitPrice;
            Remarks = SelectedMenuItem.PreparationInstructions;
            DisplaySequence = SelectedMenuItem.DisplaySequence;
        }

        /// <summary>
        /// Builds one EventProducts from the editor and posts it to the server. Meal type, product,
        /// category and sub-department must all be selected. Id and EventId come from
        /// SelectedMenuItem, so they are 0 when it is null.
        /// </summary>
        private void OnAddToSheet()
        {
            decimal? TaxAmount = 0;
            IsBusy = true;
            if (SelectedMealType != null && SelectedMenuProduct != null && SelectedMenuCategory != null && SelectedMenuSubDepartment != null)
            {
                // Searches every menu and subcategory of the selected course for the first menu
                // item whose CourseFoodItemDetailID equals the product ID; the result is null when
                // there is no match.
                POSApp.Models.MenuItem allMenuItems = ApplicationData.Instance.SelectedCourse.Menus.SelectMany(menu =>
                menu.SubCategory.SelectMany(subCategory => subCategory.MenuItems.Where(menuItem => menuItem.CourseFoodItemDetailID == SelectedMenuProduct.ID))).FirstOrDefault();

                // For a combo, tax comes from each component's own selling price and tax group,
                // not from the entered SellingPrice. Each tax is rounded per unit to cents and
                // then multiplied by quantity; for example, a 10.00 component at 7.5% gives 0.75
                // per unit, which is 2.25 for quantity 3.
                if (allMenuItems?.ComboInventoryDetails != null && allMenuItems.ComboInventoryDetails.Count > 0)
                {
                    foreach (ComboDetail comboInventoryDetail in allMenuItems.ComboInventoryDetails)
                    {
                        decimal TaxRateC = 0;
                        if (comboInventoryDetail.TaxGroup != null)
                        {
                            foreach (GF_Tax tax in comboInventoryDetail.TaxGroup.Taxes)
                            {
                                TaxRateC += Math.Round((comboInventoryDetail.SellingPrice * (tax.Percentage ?? 0)) / 100, 2, MidpointRounding.AwayFromZero) * Quantity.GetValueOrDefault();
                            }
                        }
                        TaxAmount = TaxAmount + TaxRateC;
                    }
                }
                else if (SelectedMenuProduct.TaxGroup != null && Enumerable.Count(SelectedMenuProduct.TaxGroup) > 0)
                {
                    // Only the first tax group is used. Each tax is worked out on one unit at the
                    // entered price, rounded to cents away from zero, then multiplied by quantity;
                    // for example, 19.99 at 8.25% is 1.649175, which rounds to 1.65 and gives 3.30
                    // for quantity 2.
                    foreach (GF_Tax tax in SelectedMenuProduct.TaxGroup.FirstOrDefault().Taxes)
                    {
                        TaxAmount = TaxAmount + (Math.Round(((SellingPrice ?? 0) * (tax.Percentage ?? 0)) / 100, 2, MidpointRounding.AwayFromZero) * Quantity.GetValueOrDefault());
                    }
                }
                // A new one-element list is built on each call and sent wrapped together with the
                // event ID, so each request carries exactly one item.
                EventProductList = new List<EventProducts>();
                SelectedEventProduct = new EventProducts();
                SelectedEventProduct.Id = SelectedMenuItem?.Id ?? 0;
                SelectedEventProduct.EventId = SelectedMenuItem?.EventId ?? 0;
                SelectedEventProduct.MealType = SelectedMealType;
                SelectedEventProduct.ProductId = SelectedMenuProduct.ID;
                SelectedEventProduct.MenuItemId = null;
                SelectedEventProduct.CostPrice = SelectedMenuProduct.CostPrice;
                SelectedEventProduct.UnitListPrice = SelectedMenuProduct.UnitListPrice;
                // A null SellingPrice converts to 0 here.
                SelectedEventProduct.UnitPrice = Convert.ToDecimal(SellingPrice);
                SelectedEventProduct.Quantity = Quantity;
                SelectedEventProduct.DiscountAmount = SelectedMenuProduct.DiscountedFloorPrice;
                SelectedEventProduct.TimelineItem = SelectedTimelineItem?.Title;
                SelectedEventProduct.EventTimelineId = SelectedTimelineItem?.Id;
                // An explicit tax-exempt choice on the row wins; otherwise the item takes the
                // event's flag, as "Yes" or "No".
                if (SelectedTaxExemptMenu != null)
                {
                    SelectedEventProduct.TaxExempt = SelectedTaxExemptMenu;
                }
                else
                {
                    SelectedEventProduct.TaxExempt = Eventobj.IsTaxExempt ? "Yes" : "No";
                }
                // Tax is zeroed whenever the item's flag is "Yes", whatever the event's flag. An
                // item set to "No" on an exempt event still carries the computed tax.
                if (Eventobj.IsTaxExempt && SelectedEventProduct.TaxExempt == "Yes")
                {
                    decimal zero = 0;
                    TaxAmount = zero;
                    SelectedEventProduct.TaxAmount = zero;
                }
                else if (SelectedEventProduct.TaxExempt == "Yes")
                {
                    decimal zero = 0;
                    TaxAmount = zero;
                    SelectedEventProduct.TaxAmount = zero;
                }
                else
                {
                    SelectedEventProduct.TaxAmount = TaxAmount;
                }
                // SubTotal is TotalCost as entered, not recomputed from price and quantity, and
                // Total adds the tax; for example, 39.98 plus 3.30 tax gives 43.28.
                SelectedEventProduct.SubTotal =TotalCost;
                selectedEventProduct.Total = SelectedEventProduct.SubTotal + TaxAmount;
                SelectedEventProduct.PreparationInstructions = Remarks;
                SelectedEventProduct.GratuityApplicable = SelectedGratuityApplicable;
                SelectedEventProduct.ProductType = "Menu";
                SelectedEventProduct.DisplaySequence = DisplaySequence;
                EventProductList.Add(SelectedEventProduct);
                var productlist = new
                {
                    EventId = Eventobj.ID,
                    EventSelectedProducts = EventProductList
                };
                // The rate check runs after the payload is built but before any request, so an
                // invalid rate clears IsBusy and nothing is sent.
                if (!(IsValidInputForMenuRate))
                {
                    MessageBox.Show("Please enter valid rate");
                    IsBusy = false;
                    return;
                }

                // A 401 logs the user out and stops. An OK response is parsed on the UI thread,
                // and any other status shows a generic error.
                POSDataAccess.AddToSheetEvent(productlist, (xx) =>
                {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        JObject json = JObject.Parse(xx.Content);
                        // The body must carry Status and Message tokens, and Status 1 means the
                        // server accepted the item.
                        long Status = long.Parse(((JValue)json.SelectToken("Status")).ToString());
                        string Message = ((JValue)json.SelectToken("Message")).ToString();
                        // Refresh runs before Status is checked, so the editor is cleared even
                        // when the server rejects the item.
                        Refresh();
                    


                        if (Status == 1)
                        {
                            if (!IsEditModeOn)
                            {
                                AlertManager.ShowAlert("New Item Added Successfully");
                            }
                            else
                            {                                
                                // Leaving edit mode and replacing SelectedMenuItem with an empty
                                // row means the next add no longer carries this row's ids.
                                IsEditModeOn = false;
                                SelectedMenuItem = new EventProductsClass();
                                AlertManager.ShowAlert("Item Updated Successfully");
                            }
                        }
                        else
                        {
                            IsBusy = false;
                            HandleResponseMessage(Message);
                        }
                    }), new object[0]);

                }
                else
                {
                    IsBusy = false;
                    MessageBox.Show("Something went wrong");
                }
                    // This runs in the callback itself, not through the dispatcher, for every
                    // response except a 401.
                    SelectedSearchedMenuItem = null;
                });
            }
            else
            {
                HandleResponseMessage("Please select all the fields");
                IsBusy = false;
            }
        }

        /// <summary>
        /// Fetches every product of the current club and then filters on the UI thread. The catch
        /// covers only starting the request, not work done later in the callback.
        /// </summary>
        private void OnSearch()
        {
            try
            {
                IsBusy = true;
                POSDataAccess.GetProducts(new
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId
                }, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            InventoryManagementResponseBody product = JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);
                            // When Record is null, ListOfSearchItem keeps its previous contents.
                            if (product.Record != null)
                            {
                                // In menu mode, with sub-departments loaded, only products whose
                                // SubDepartmentId belongs to a loaded sub-department are kept;
                                // both branches sort by name.
                                if (IsMenuSelected && MenuSubDepartment != null)
                                {
                                    if (MenuSubDepartment != null)
                                    {
                                        var SubDepartmentIds = MenuSubDepartment.Select(s => s.ID);
                                        ListOfSearchItem = new ObservableCollection<InventoryProducts>(product.Record.Products.Where(x => SubDepartmentIds.Contains( x.SubDepartmentId)).OrderBy(x => x.Name));
                                    }
                                }
                                else
                                {
                                    ListOfSearchItem = new ObservableCollection<InventoryProducts>(product.Record.Products.OrderBy(x => x.Name));
                                }
                            }
                            IsBusy = false;
                        }), new object[0]);
                    }
                    else
                    {
                        IsBusy = false;
                    }

                });
            }
            catch (Exception e)
            {
                IsBusy = false;
                HandleResponseMessage(e.Message);
            }
        }

        /// <summary>
        /// Asks for confirmation, with Yes as the default button, then deletes the row on the
        /// server by its Id.
        /// </summary>
        private void OnDeleteEventItem(object obj)
        {
            EventProductsClass selectedRow = obj as EventProductsClass;
            var result = MessageBox.Show("Do you want delete item?", "Fenvoria", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
            if (result == MessageBoxResult.Yes)
            {
                POSDataAccess.DeleteItemFromEventList(new
                {
                    EventProductId = selectedRow.Id

                }, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // On success the editor is reloaded and edit mode ends, so a row that was
                        // open for editing is not saved again by mistake.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                            Refresh();
                            IsEditModeOn = false;
                            SelectedMenuItem = new EventProductsClass();
                            AlertManager.ShowAlert("Item deleted successfully");
                        }), new object[0]);
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                });
            }

        }

        /// <summary>
        /// Sets BEO_NO from the BEO header when it is not blank, and from the event ID otherwise.
        /// It then reloads the menu list and clears the editor selections; Quantity goes back to 0
        /// rather than null.
        /// </summary>
        private void Refresh()
        {
            string headerValue = BEO;
            if (!string.IsNullOrWhiteSpace(headerValue))
            {
                BEO_NO = headerValue;
            }
            else
            {
                BEO_NO = Convert.ToString(Eventobj.ID);
            }
            MenuListPopulate();
            SelectedMenuSubDepartment = null;
            SelectedMenuCategory = null;
            SelectedMenuProduct = null;
            SelectedMealType = null;
            SellingPrice = null;
            Quantity = 0;
            TotalCost = null;
            Remarks = string.Empty;
            SelectedGratuityApplicable = null;
            SelectedSearchedMenuItem = null;
            SelectedTimelineItem = null;
            DisplaySequence = 0;
            SelectedTaxExemptMenu = null;
            SelectedTaxExemptAddOns = null;
        }

        /// <summary>
        /// Makes GolfleagueFeeTypesList match TypeOfGolfers, which must be from 1 to 10. Outside
        /// that range, a message is shown and TypeOfGolfers is set back to the list's current
        /// count, or 0 when the list is empty.
        /// </summary>
        private void OnSubmit()
        {
            if (TypeOfGolfers == null || TypeOfGolfers == 0)
            {
                MessageBox.Show("Please enter 'Number of Fee Types'");
                if (GolfleagueFeeTypesList != null && GolfleagueFeeTypesList.Count > 0)
                    TypeOfGolfers = GolfleagueFeeTypesList.Count;
                else
                    TypeOfGolfers = 0;
            }
            else if (TypeOfGolfers > 10)
            {
                MessageBox.Show("Number of Fee Types should not exceed to 10");
                if (GolfleagueFeeTypesList != null && GolfleagueFeeTypesList.Count > 0)
                    TypeOfGolfers = GolfleagueFeeTypesList.Count;
                else
                    TypeOfGolfers = 0;
            }
            else
            {
                // With no existing list, creates TypeOfGolfers blank fee types numbered 1 to N.
                if (GolfleagueFeeTypesList == null || GolfleagueFeeTypesList.Count == 0)
                {
                    GolfleagueFeeTypesList = new ObservableCollection<GolfLeagueEditResponse.GolfleagueFeeType>();
                    if (TypeOfGolfers > 0)
                    {
                        for (int i = 1; i <= TypeOfGolfers; i++)
                        {
                            GolfleagueFeeTypesList.Add(new GolfLeagueEditResponse.GolfleagueFeeType { SeqNo = i, Title = null, TotalGolfers = null, PricePerGolfer = null, IncludeCart = false, TotalCarts = null, PricePerCart = null, GratuityAmountGolfer = false });
                        }
                    }
                }
                else if (GolfleagueFeeTypesList.Count > 0)
                {
                    // When growing, the new blank entries continue the numbering; for example, 3
                    // existing entries and TypeOfGolfers 5 add SeqNo 4 and 5.
                    if (TypeOfGolfers > GolfleagueFeeTypesList.Count)
                    {
                        for (int i = GolfleagueFeeTypesList.Count + 1; i <= TypeOfGolfers; i++)
                        {
                            GolfleagueFeeTypesList.Add(new GolfLeagueEditResponse.GolfleagueFeeType { SeqNo = i, Title = null, TotalGolfers = null, PricePerGolfer = null, IncludeCart = false, TotalCarts = null, PricePerCart = null, GratuityAmountGolfer = false });
                        }
                    }
                    // When shrinking, entries are removed from the end backwards down to index
                    // TypeOfGolfers, so the indices still to visit stay valid. Each removed type's
                    // share comes off the league totals.
                    if (TypeOfGolfers < GolfleagueFeeTypesList.Count)
                    {
                        decimal? feetypeGolferFee = 0;
                        decimal? feetypeTotalLeagueFee = 0;
                        for (int i = GolfleagueFeeTypesList.Count - 1; i >= TypeOfGolfers; i--)
                        {
                            GolfLeagueEditResponse.GolfleagueFeeType feeType = GolfleagueFeeTypesList[i];
                            // Both amounts are reset for each entry, so a removed entry with no
                            // price or golfer count subtracts 0, not the previous entry's fee.
                            feetypeGolferFee = 0;
                            feetypeTotalLeagueFee = 0;
                            if (feeType.PricePerGolfer != null)
                            {
                                // The removed fee is weeks times days per week times price per
                                // golfer times golfers; for example, 10 weeks, 2 days a week, a 25
                                // price and 4 golfers give 500 per golfer, so 2000 is subtracted
                                // from TotalLeagueFee.
                                decimal? TotalWeeks = (GolfLeagueGolfer.NumberOfWeeks * GolfLeagueGolfer.DaysPerWeek);
                                feetypeGolferFee = TotalWeeks * feeType.PricePerGolfer;
                            }
                            if (feeType.TotalGolfers != null)
                            {
                                feetypeTotalLeagueFee = feetypeGolferFee * feeType.TotalGolfers;
                            }
                            GolfLeagueGolfer.TotalLeagueFee = GolfLeagueGolfer.TotalLeagueFee - feetypeTotalLeagueFee;
                            if (feeType.TotalGolfers != null)
                            {
                                // GolfersPerWeek is reduced only when the removed type has a
                                // golfer count.
                                GolfLeagueGolfer.GolfersPerWeek = GolfLeagueGolfer.GolfersPerWeek - feeType.TotalGolfers;
                            }
                            GolfleagueFeeTypesList.Remove(feeType);
                        }
                    }
                }
            }
        }
    }
}
