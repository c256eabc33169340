/*
 * Manages the function-sheet items and golf fee types of a golf outing being edited: it validates
 * contact fields, builds activity rows, keeps quantity, unit price and total in step, loads a
 * sheet row into the editor, and posts, searches and deletes items through POSDataAccess. Each
 * server call passes a callback that checks the HTTP status first: Unauthorized leads to
 * LogoutonUnAuthorizedAccess, and OK moves the UI work onto the WPF dispatcher. After a successful
 * add or delete, Refresh reloads the menu list and clears the editor fields, so the next item
 * starts blank. OnSubmit separately reconciles the fee-type rows with the requested TypeOfGolfers
 * count, adjusting league totals when rows are dropped.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Windows;
using static POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse;
using Controls = System.Windows.Controls;
using POSApp.Models;
using Microsoft.Win32;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using RestSharp;
using Newtonsoft.Json;
using Telerik.Windows.Controls.GridView;
using System.Windows.Controls;
using System.Net;

namespace POSApp.ViewModels.EventManager
{
    public partial class GolfOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, IPartImportsSatisfiedNotification
    {

        /// <summary>
        /// Only fields that hold text are checked, so a blank email or phone passes. Every failure
        /// adds one message, and all of them are shown together in a single box, one per line; for
        /// example, an invalid Email1 and an invalid MobileNo2 give a two-line box and a false
        /// result.
        /// </summary>
        private bool isEventValid()
        {
            List<string> arr = new List<string>();
            var isValid = true;
            if (!string.IsNullOrEmpty(Email1))
            {
                if (!POSApp.Models.CommonFunctions.IsEmailValid(Email1))
                {
                    arr.Add("Enter valid Email for first customer ");
                    isValid = false;
                }
            }
            if (!string.IsNullOrEmpty(Email2))
            {
                if (!POSApp.Models.CommonFunctions.IsEmailValid(Email2))
                {
                    arr.Add("Enter valid Email for second customer ");
                    isValid = false;
                }
            }


            if (!string.IsNullOrEmpty(MobileNo1))
            {
                if (!POSApp.Models.CommonFunctions.IsValidPhoneNumber(MobileNo1))
                {
                    arr.Add("Enter valid phone number for first customer");
                    isValid = false;
                }
            }
            if (!string.IsNullOrEmpty(MobileNo2))
            {
                if (!POSApp.Models.CommonFunctions.IsValidPhoneNumber(MobileNo2))
                {
                    arr.Add("Enter vaild phone number for second customer");
                    isValid = false;
                }
            }
            if (!isValid)
            {
                MessageBox.Show(String.Join("\n", arr));
            }
            return isValid;
        }
        /// <summary>
        /// Rebuilds EventActivities in place with five fixed rows, in the order Registration,
        /// Prize, BreakFast, Lunch, Dinner, taking each row's location and amount from the matching
        /// view-model properties. It returns that same collection, typed as object.
        /// </summary>
        object LoadEventActivities()
        {
            EventActivities.Clear();
            EventActivities.Add(new EventActivity { Title = "Registration", Location = RegistrationLocation, Amount = RegistrationAmount });
            EventActivities.Add(new EventActivity { Title = "Prize", Location = PrizeLocation, Amount = PrizeAmount });
            EventActivities.Add(new EventActivity { Title = "BreakFast", Location = BreakFastLocation, Amount = BreakFastAmount });
            EventActivities.Add(new EventActivity { Title = "Lunch", Location = LunchLocation, Amount = LunchAmount });
            EventActivities.Add(new EventActivity { Title = "Dinner", Location = DinnerLocation, Amount = DinnerAmount });
            return EventActivities;

        }
        public void OnTextChanged()
        {

            // A null Quantity also passes this lifted comparison, and then the product below is 0
            // because both operands fall back to 0.
            if (Quantity != 0)
            {
                // Forward calculation from quantity and unit price: a Quantity of 3 at a
                // SellingPrice of 12.50 gives a TotalCost of 37.50.
                TotalCost = (Quantity ?? 0) * (SellingPrice ?? 0);
            }
            else
            {
                TotalCost = 0;
                Quantity = 0;
            }
        }
        public void OnTextMenuChanged()
        {

            // This is the reverse of OnTextChanged: the unit price is derived from the total. The
            // null-or-zero check keeps the division from running with a zero divisor.
            if ((Quantity ?? 0) != 0)
            {
                // For example, a TotalCost of 100 with a Quantity of 4 sets SellingPrice to 25.
                SellingPrice = (this.TotalCost ?? 0) / (Quantity ?? 0);
            }
            else
            {
                TotalCost = 0;
                Quantity = 0;
            }
        }
        /// <summary>
        /// Switches the editor into edit mode and copies the chosen sheet row into the selection
        /// properties. OnAddToSheet later reads those properties back, and SelectedMenuItem.Id
        /// tells the server which row to update. The argument is expected to be an
        /// EventProductsClass.
        /// </summary>
        public void OnEditEventItem(object itemevent)
        {
            IsEditModeOn = true;
            SelectedMenuItem = itemevent as EventProductsClass;
            var dept = SelectedMenuItem.Department;
            var subdept = SelectedMenuItem.SubDepartment;
            var category = SelectedMenuItem.Category;
            var item = SelectedMenuItem.Item;
            var meal = SelectedMenuItem.MealType;
            var gratuity = SelectedMenuItem.GratuityApplicable;
            var timelineitem = SelectedMenuItem.TimelineItem;

            // Lookups match on the display name, so a name that is missing from the loaded lists
            // leaves that selection null. OnAddToSheet then refuses to submit until it is chosen
            // again.
            SelectedMenuDepartment = MenuDepartment.FirstOrDefault(x => x.Name == dept);
            SelectedMenuSubDepartment = MenuSubDepartment.FirstOrDefault(x => x.Name == subdept);
            SelectedMenuCategory = MenuCategory.FirstOrDefault(x => x.Name == category);
            SelectedMenuProduct = MenuProduct.FirstOrDefault(x => x.Name == item);
            // TimelineItem may itself be null, so the null-conditional leaves SelectedTimelineItem
            // null instead of throwing.
            SelectedTimelineItem = TimelineItem?.FirstOrDefault(x => x.Title == timelineitem);
            SelectedTaxExemptMenu = SelectedMenuItem.TaxExempt;
            Quantity = SelectedMenuItem.Quantity;
            TotalCost = SelectedMenuItem.SubTotal;
            SelectedMealType = meal;
            if (SelectedTimelineItem != null)
            {
                // Writes the row's stored title and timeline id onto the matched timeline entry,
                // which is an object in the shared TimelineItem list; a null EventTimelineId
                // becomes 0.
                SelectedTimelineItem.Title = timelineitem ?? null;
                SelectedTimelineItem.Id = SelectedMenuItem.EventTimelineId ?? default(long);
            }
            SelectedGratuityApplicable = gratuity;
            SellingPrice = SelectedMenuItem.UnitPrice;
            Remarks = SelectedMenuItem.PreparationInstructions;
            DisplaySequence = SelectedMenuItem.DisplaySequence;
        }
        /// <summary>
        /// Builds a single EventProducts record from the editor state and sends it to the server.
        /// Meal type, product, category and sub-department must all be selected; the department is
        /// not checked.
        /// </summary>
        private void OnAddToSheet()
        {
            IsBusy = true;
            if (SelectedMealType != null && SelectedMenuProduct != null && SelectedMenuCategory != null && SelectedMenuSubDepartment != null)
            {
                // Searches every menu of the selected course for the item whose
                // CourseFoodItemDetailID equals the chosen product's ID. If nothing matches, the
                // result is null and the non-combo tax path is used.
                var selectedMenu = ApplicationData.Instance.SelectedCourse.Menus.SelectMany(menu => menu.SubCategory
                                    .SelectMany(subCategory => subCategory.MenuItems
                                    .Where(menuItem =>
                                        menuItem.CourseFoodItemDetailID == SelectedMenuProduct.ID)
                                        ))
                                    .FirstOrDefault();
                decimal? subTotalMenuTax = 0;
                // A combo item is taxed per component, using each component's own selling price.
                // Any other product is taxed on the entered SellingPrice using only its first tax
                // group.
                if (selectedMenu?.ComboInventoryDetails != null && selectedMenu.ComboInventoryDetails.Count > 0)
                {
                    foreach (var comboItem in selectedMenu.ComboInventoryDetails)
                    {
                        decimal totalPerTax = 0;
                        if (comboItem.TaxGroup != null)
                        {
                            foreach (var taxes in comboItem.TaxGroup.Taxes)
                            {
                                // Tax is rounded per unit before it is multiplied by quantity. For
                                // example, a component at 10.00 with a 7.5% tax gives 0.75, and a
                                // Quantity of 4 gives 3.00.
                                totalPerTax = totalPerTax + Math.Round(comboItem.SellingPrice * (taxes.Percentage ?? 0) / 100, 2, MidpointRounding.AwayFromZero) * (Quantity ?? 0);
                            }
                        }
                        subTotalMenuTax = subTotalMenuTax + totalPerTax;
                    }
                }
                else
                if (SelectedMenuProduct.TaxGroup != null && SelectedMenuProduct.TaxGroup.Count() > 0)
                {
                    
                    foreach (var taxes in SelectedMenuProduct.TaxGroup.FirstOrDefault().Taxes)
                    {
                        // For example, 9.99 at 8.25% is 0.824175, which rounds to 0.82 per unit,
                        // and a Quantity of 3 adds 2.46.
                        subTotalMenuTax = subTotalMenuTax + Math.Round((SellingPrice ?? 0) * (taxes.Percentage ?? 0) / 100, 2, MidpointRounding.AwayFromZero) * (Quantity ?? 0);
                    }
                   
                }
                
                EventProductList = new List<EventProducts>();
                SelectedEventProduct = new EventProducts();
                // When editing, this carries the Id and EventId of the row being edited; when
                // SelectedMenuItem is null, both become 0.
                SelectedEventProduct.Id = SelectedMenuItem?.Id ?? 0;
                SelectedEventProduct.EventId = SelectedMenuItem?.EventId ?? 0;
                SelectedEventProduct.MealType = SelectedMealType;
                SelectedEventProduct.ProductId = SelectedMenuProduct.ID;
                SelectedEventProduct.MenuItemId = null;
                SelectedEventProduct.CostPrice = SelectedMenuProduct.CostPrice;
                SelectedEventProduct.UnitListPrice = SelectedMenuProduct.UnitListPrice;
                SelectedEventProduct.UnitPrice = Convert.ToDecimal(SellingPrice);
                SelectedEventProduct.Quantity = Quantity;
                SelectedEventProduct.DiscountAmount = SelectedMenuProduct.DiscountedFloorPrice;
                SelectedEventProduct.TimelineItem = SelectedTimelineItem?.Title ?? null;
                SelectedEventProduct.EventTimelineId = SelectedTimelineItem?.Id;
                // An explicit per-item choice takes priority; otherwise the item inherits the
                // event's exemption as "Yes" or "No".
                if (SelectedTaxExemptMenu != null)
                {
                    SelectedEventProduct.TaxExempt = SelectedTaxExemptMenu;
                }
                else
                {
                    SelectedEventProduct.TaxExempt = (Eventobj.IsTaxExempt ? "Yes" : "No");
                }
                // Tax is dropped whenever the item's flag is "Yes", whether or not the event
                // itself is exempt. An item whose flag is anything else keeps its computed tax,
                // even on an exempt event.
                if (Eventobj.IsTaxExempt && SelectedEventProduct.TaxExempt == "Yes")
                {
                    subTotalMenuTax = 0;
                    SelectedEventProduct.TaxAmount = 0;
                }
                else if (SelectedEventProduct.TaxExempt == "Yes")
                {
                    subTotalMenuTax = 0;
                    SelectedEventProduct.TaxAmount = 0;
                }
                else
                {
                    SelectedEventProduct.TaxAmount = subTotalMenuTax;
                }
                // SubTotal is taken from the TotalCost field rather than recomputed from price and
                // quantity. Total then adds the tax on top: a TotalCost of 37.50 with 3.00 of tax
                // gives 40.50.
                SelectedEventProduct.SubTotal = TotalCost;
                selectedEventProduct.Total = (SelectedEventProduct.SubTotal) + (subTotalMenuTax);
                SelectedEventProduct.PreparationInstructions = Remarks;
                SelectedEventProduct.GratuityApplicable = SelectedGratuityApplicable;
                SelectedEventProduct.ProductType = "Menu";
                SelectedEventProduct.DisplaySequence = DisplaySequence;
                EventProductList.Add(SelectedEventProduct);
                // The payload always carries exactly one product in EventProductList, paired with
                // the event's ID.
                var cls = new { EventId = Eventobj.ID, EventProductList };
                // The rate check happens after the record is built but before any request is sent,
                // and it clears IsBusy itself because the callback never runs on this path.
                if (!IsValidInputForMenuRate)
                {
                    MessageBox.Show("Please enter valid rate");
                    IsBusy = false;
                    return;
                }
                // Status, Message and the success alerts are read from the JSON body only when the
                // HTTP status is OK.
                POSDataAccess.AddToSheetEvent(cls, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                            JObject jObject = JObject.Parse(xx.Content);
                            var status = long.Parse(jObject.SelectToken("Status").Value<JValue>().ToString());
                            var message = jObject.SelectToken("Message").Value<JValue>().ToString();
                            // Refresh runs before the status check, so the editor is cleared even
                            // when the server rejects the item.
                            Refresh();
                            // A Status of 1 means success. In edit mode, success also leaves edit
                            // mode and replaces SelectedMenuItem with a blank row, so the next add
                            // creates a new item.
                            if (status == 1)
                            {
                                if (!IsEditModeOn)
                                {
                                    AlertManager.ShowAlert("New Item Added Successfully", null, 2000);
                                }
                                else
                                {
                                    IsEditModeOn = false;
                                    SelectedMenuItem = new EventProductsClass();
                                    AlertManager.ShowAlert("Item Updated Successfully", null, 2000);
                                }
                            }
                            else
                            {
                                IsBusy = false;
                                HandleResponseMessage(message, null);
                            }



                        }));
                    }
                    else
                    {
                        IsBusy = false;
                        MessageBox.Show("Something went wrong");
                    }
                    // Runs for every status except Unauthorized, on the callback's own thread, and
                    // it can run before the dispatched block above has finished.
                    SelectedSearchedMenuItem = null;
                });
            }
            else
            {

                // Any of the four required selections being null ends up here, and no request is
                // sent.
                HandleResponseMessage("Please select all the fields", null);
                IsBusy = false;

            }
        }
        /// <summary>
        /// Loads the product list for the selected course's club and fills ListOfSearchItem, sorted
        /// by name.
        /// </summary>
        private void OnSearch()
        {
            try
            {
                IsBusy = true;
                POSDataAccess.GetProducts(new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId }, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            InventoryManagementResponseBody responseTblApi = Newtonsoft.Json.JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);

                            // When Record is null, the previous search list is left unchanged, but
                            // IsBusy is still cleared below.
                            if (responseTblApi.Record != null)
                            {

                                // When a menu is selected and sub-departments are loaded, only
                                // products whose SubDepartmentId belongs to one of those
                                // sub-departments are kept. In every other case, including a null
                                // MenuSubDepartment, the full list is shown.
                                if (IsMenuSelected && MenuSubDepartment != null)
                                {
                                    if (MenuSubDepartment != null)
                                    {
                                        IEnumerable<long> SubDepartmentIds = MenuSubDepartment.Select(s => s.ID);
                                        ListOfSearchItem = new ObservableCollection<InventoryProducts>(responseTblApi.Record.Products.Where(x => SubDepartmentIds.Contains(x.SubDepartmentId)).OrderBy(x => x.Name));
                                    }
                                }
                                else
                                {
                                    ListOfSearchItem = new ObservableCollection<InventoryProducts>(responseTblApi.Record.Products.OrderBy(x => x.Name));
                                }
                            }

                            IsBusy = false;
                        }));

                    }
                    else
                    {
                        IsBusy = false;
                        return;
                    }
                });


            }
            catch (Exception EX)
            {
                IsBusy = false;
                HandleResponseMessage(EX.Message, null);
            }
        }

        private void OnDeleteEventItem(object obj)
        {
            var selectedItem = obj as EventProductsClass;
            // The confirmation box defaults to Yes; choosing No leaves the item and all state
            // untouched.
            if (MessageBox.Show("Do you want delete item?", "Fenvoria", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
            {

                // The row is deleted on the server by its Id alone. On OK, the editor is reset and
                // leaves edit mode, in case the deleted row was the one being edited, and the
                // server's message is shown as a timed alert.
                POSDataAccess.DeleteItemFromEventList(new { id = selectedItem.Id }, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                            Refresh();
                            IsEditModeOn = false;
                            SelectedMenuItem = new EventProductsClass();

                            JObject jObject = JObject.Parse(xx.Content);
                            var message = jObject.SelectToken("Message").Value<JValue>().ToString();
                            AlertManager.ShowAlert(message, null, 2000);
                        }));
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
        }

        /// <summary>
        /// Resets the item editor after a server change. BEO_NO comes from BEO when it has visible
        /// text, and otherwise from the event's ID; for example, a blank BEO with event ID 512
        /// gives "512". The department selection is not cleared here.
        /// </summary>
        private void Refresh()
        {
            var _beo = BEO;
            if (!string.IsNullOrWhiteSpace(_beo))
                BEO_NO = _beo;
            else
                BEO_NO = Convert.ToString(Eventobj.ID);

            // The menu list is reloaded before the selections are cleared, so the editor is left
            // empty against the refreshed list.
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
        /// Matches GolfleagueFeeTypesList to TypeOfGolfers, which must be between 1 and 10. An
        /// out-of-range value shows a message and resets the count to the current number of rows,
        /// or to 0 when there are none. Otherwise, rows are added or trailing rows removed until
        /// the two agree.
        /// </summary>
        private void OnSubmit()
        {
            if (TypeOfGolfers is null || TypeOfGolfers == 0)
            {
                MessageBox.Show("Please enter 'Number of Fee Types'");

                if (GolfleagueFeeTypesList != null && GolfleagueFeeTypesList.Count > 0)
                {
                    TypeOfGolfers = GolfleagueFeeTypesList.Count;
                }
                else
                {
                    TypeOfGolfers = 0;
                }
            }
            else if (TypeOfGolfers > 10)
            {

                MessageBox.Show("Number of Fee Types should not exceed to 10");
                if (GolfleagueFeeTypesList != null && GolfleagueFeeTypesList.Count > 0)
                {
                    TypeOfGolfers = GolfleagueFeeTypesList.Count;
                }
                else
                {
                    TypeOfGolfers = 0;
                }

                return;


            }
            else
            {
                // With no rows yet, one blank row is created for each fee type, with SeqNo
                // numbered from 1.
                if (GolfleagueFeeTypesList is null || GolfleagueFeeTypesList.Count == 0)
                {
                    GolfleagueFeeTypesList = new ObservableCollection<GolfleagueFeeType>();
                    if (TypeOfGolfers > 0)
                    {
                        for (int i = 1; i <= TypeOfGolfers; i++)
                        {
                            GolfleagueFeeTypesList.Add(new GolfleagueFeeType()
                            {
                                SeqNo = i,
                                Title = null,
                                TotalGolfers = default(int?),
                                PricePerGolfer = default(decimal?),
                                IncludeCart = false,
                                TotalCarts = default(int?),
                                PricePerCart = default(decimal?),
                                GratuityAmountGolfer = false
                            });
                        }
                    }
                }
                else if (GolfleagueFeeTypesList.Count > 0)
                {
                    if (TypeOfGolfers > GolfleagueFeeTypesList.Count)
                    {
                        // Growing only appends rows and keeps the existing ones: going from 3 rows
                        // to 5 adds rows with SeqNo 4 and 5.
                        for (int i = GolfleagueFeeTypesList.Count + 1; i <= TypeOfGolfers; i++)
                        {
                            GolfleagueFeeTypesList.Add(new GolfleagueFeeType()
                            {
                                SeqNo = i,
                                Title = null,
                                TotalGolfers = default(int?),
                                PricePerGolfer = default(decimal?),
                                IncludeCart = false,
                                TotalCarts = default(int?),
                                PricePerCart = default(decimal?),
                                GratuityAmountGolfer = false
                            });
                        }
                    }
                    if (TypeOfGolfers < GolfleagueFeeTypesList.Count)
                    {
                        decimal? temp = 0;
                        decimal? temp1 = 0;
                        // Rows are removed from the end, walking indexes downward, so each index
                        // stays valid after the Remove below. Shrinking from 5 rows to 3 removes
                        // indexes 4 and 3.
                        for (int i = GolfleagueFeeTypesList.Count - 1; i >= TypeOfGolfers; i--)
                        {

                            var item = GolfleagueFeeTypesList[i];
                            temp = 0;
                            temp1 = 0;

                            if (item.PricePerGolfer != null)
                            {
                                // A row's league fee is weeks times days per week times price per
                                // golfer, multiplied again by its golfer count below. With 10
                                // weeks, 1 day and a price of 50, temp is 500; with 4 golfers,
                                // temp1 is 2000.
                                temp = (GolfLeagueGolfer.NumberOfWeeks * GolfLeagueGolfer.DaysPerWeek);
                                temp = (temp * item.PricePerGolfer);
                            }

                            if (item.TotalGolfers != null)
                            {
                                temp1 = (temp * item.TotalGolfers);
                            }

                            // The league total is reduced by temp1 whether or not this row set a
                            // price or a golfer count; temp1 is 0 for a row without them.
                            GolfLeagueGolfer.TotalLeagueFee = GolfLeagueGolfer.TotalLeagueFee - temp1;

                            if (item.TotalGolfers != null)
                            {
                                // The removed row's golfers also come off the weekly golfer count;
                                // in the example above, GolfersPerWeek drops by 4.
                                GolfLeagueGolfer.GolfersPerWeek = GolfLeagueGolfer.GolfersPerWeek - item.TotalGolfers;
                            }

                            GolfleagueFeeTypesList.Remove(item);
                        }
                    }
                }
            }
        }
    }
}
