/*
 * Shared add-on and golf-league behaviour for event add/edit screens. Each handler casts the
 * instance to IEventAddOnsViewModel and works only through that interface's properties, so a
 * derived class must implement it or the cast throws InvalidCastException. Add-on and menu lines
 * are loaded from the server and priced: unit price times quantity per line, line totals per
 * group, and gratuity tax added for the grand total. An add-on line is built from the entry
 * fields, taxed and posted, then RefreshAddOns reloads the list and clears the fields; editing a
 * line first parks it in SelectedEvent so the save carries its Id. Golf league fee types are
 * loaded, validated, saved and cleared against the shared GolfLeagueGolfer totals, and the invoice
 * can be emailed or the function sheet downloaded, with each POSDataAccess callback logging out on
 * a 401.
 */
using Microsoft.Practices.Prism;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using static POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// What the golf and activity event add/edit view models share on top of
    /// AddNewEventViewModelBase: the add-on and golfer handlers, run on the members the view model
    /// exposes through IEventAddOnsViewModel.
    /// </summary>
    public abstract class AddNewGolfEventViewModelBase : AddNewEventViewModelBase
    {
        /// <summary>
        /// The add-on line being edited, set by OnEditAddOnsEventItem. OnAddToSheetAddOns copies
        /// its EventId and Id into the line it posts, using 0 while this is null, and a successful
        /// update replaces it with a new EventProductsClass.
        /// </summary>
        protected EventProductsClass SelectedEvent;

        /// <summary>
        /// Raises the view model's AfterEditGolferDetails event after the golfers were saved.
        /// </summary>
        protected virtual void OnAfterEditGolferDetails(object golfersDetail)
        {
        }

        /// <summary>
        /// The event timeline that the add-on and menu lists offer as timeline items.
        /// </summary>
        protected abstract ObservableCollection<EventTimeLineDetails> AddOnsTimeline { get; }

        /// <summary>
        /// Runs the view model's add-on and menu item search again after a list reload.
        /// </summary>
        protected abstract void SearchMenuItems();

        /// <summary>
        /// Loads the event's add-on lines and departments from the server and recomputes their
        /// prices: each product's SubTotal is UnitPrice times Quantity, each add-on type's Total is
        /// the sum of its products' Total values, and the view model's Total is the sum of type
        /// totals plus the gratuity tax. IsBusy is set before the request and cleared in the OK and
        /// failure branches.
        /// </summary>
        public void AddOnsListPopulate()
        {
            IEventAddOnsViewModel vm = (IEventAddOnsViewModel)this;
            vm.IsBusy = true;
            // The request names the event by Eventobj.ID with type "AddOn"; the menu load sends
            // "Menu" instead.
            POSDataAccess.GetAddOnsList(new { EventId = vm.Eventobj.ID, EventType = "AddOn" }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    EventAddOnsResponseBody EventAddOnssResponseBody = JsonConvert.DeserializeObject<EventAddOnsResponseBody>(xx.Content);
                    vm.EventAddOnProductsList = new ObservableCollection<AddOnTypeProducts>(EventAddOnssResponseBody.Record.AddOn.Products);
                    foreach (AddOnTypeProducts addonTypeProduct in vm.EventAddOnProductsList)
                    {
                        foreach (var product in addonTypeProduct.Products)
                        {
                            decimal? UnitPrice = product.UnitPrice;
                            long? Quantity = product.Quantity;
                            // Nullable arithmetic: a null price or a null quantity makes SubTotal
                            // null. Example: UnitPrice 12.50 and Quantity 3 give 37.50.
                            decimal? quantity = Quantity == null ? default(decimal?) : Quantity.GetValueOrDefault();
                            product.SubTotal = UnitPrice * quantity;
                        }
                    }
                    vm.MenuDepartment = new ObservableCollection<Department>(EventAddOnssResponseBody.Record.AddOn.Departments);
                    // The first department becomes the selected one, or null when the response has
                    // none.
                    vm.SelectedMenuDepartment = vm.MenuDepartment.FirstOrDefault();
                    // Starting from a new empty collection, each type's products are appended in
                    // order with Prism's AddRange extension, giving one flat list of add-on lines.
                    vm.EventAddOnsProducts = new ObservableCollection<EventProductsClass>();
                    foreach (AddOnTypeProducts addonTypeProduct in vm.EventAddOnProductsList)
                    {
                        // A type's Total sums the products' Total values as sent by the server,
                        // not the SubTotal just computed; Sum skips null totals.
                        addonTypeProduct.Total = addonTypeProduct.Products.Sum(x => x.Total);
                        if (vm.EventAddOnsProducts == null)
                        {
                            vm.EventAddOnsProducts = addonTypeProduct.Products;
                        }
                        else
                        {
                            vm.EventAddOnsProducts.AddRange(addonTypeProduct.Products);
                        }
                    }

                    // Sum over nullable decimals skips nulls and gives 0 for an empty list.
                    // Example: type totals 100.00 and 50.00 with GratuityTax 15.00 give 165.00.
                    decimal? total = vm.EventAddOnProductsList.Sum(x => x.Total);
                    decimal gratuityTax = EventAddOnssResponseBody.Record.AddOn.GratuityTax;
                    total = total + gratuityTax;//calculating total with gratuity

                    vm.Total = total;
                    vm.GratuityAmountForAddOnProduct = EventAddOnssResponseBody.Record.AddOn.GratuityAmount;
                    vm.GratuityTaxForAddOnProduct = EventAddOnssResponseBody.Record.AddOn.GratuityTax;
                    // Department, which OnEditAddOnsEventItem searches by name, gets its own
                    // collection built from the same list as MenuDepartment.
                    vm.Department = new ObservableCollection<Department>(EventAddOnssResponseBody.Record.AddOn.Departments);
                    // TimelineItem is given the derived class's AddOnsTimeline.
                    vm.TimelineItem = this.AddOnsTimeline;
                    vm.IsBusy = false;
                }
                else
                {
                    System.Windows.MessageBox.Show("Something went wrong");
                    vm.IsBusy = false;
                }
            });

            // These lines sit outside the callback, so the search selection is cleared and the
            // search run again whatever the response.
            vm.SelectedSearchedAddOnsMenuItem = null;
            vm.ListOfSearchItem = null;
            this.SearchMenuItems();
        }

        /// <summary>
        /// Same flow as the add-on load, but over meal groups. It writes the same shared Total and
        /// MenuDepartment properties, so whichever load finishes last wins.
        /// </summary>
        public void MenuListPopulate()
        {
            IEventAddOnsViewModel vm = (IEventAddOnsViewModel)this;
            vm.IsBusy = true;
            POSDataAccess.GetMenuList(new { EventId = vm.Eventobj.ID, EventType = "Menu" }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    EventMenuResponseBody EventMenuResponseBody = JsonConvert.DeserializeObject<EventMenuResponseBody>(xx.Content);
                    // Meals take the place of add-on types here; each product's SubTotal is again
                    // UnitPrice times Quantity, null when either is null.
                    vm.MenuProductsList = new ObservableCollection<MealTypeProducts>(EventMenuResponseBody.Record.Menu.Meals);
                    foreach (MealTypeProducts menuTypeProduct in vm.MenuProductsList)
                    {
                        foreach (var product in menuTypeProduct.Products)
                        {
                            decimal? UnitPrice = product.UnitPrice;
                            long? Quantity = product.Quantity;
                            decimal? quantity = Quantity == null ? default(decimal?) : Quantity.GetValueOrDefault();
                            product.SubTotal = UnitPrice * quantity;
                        }
                    }
                    vm.MenuDepartment = new ObservableCollection<Department>(EventMenuResponseBody.Record.Menu.Departments);
                    vm.SelectedMenuDepartment = vm.MenuDepartment.FirstOrDefault();
                    // EventProductsList, the flat list of menu lines, is rebuilt from empty and
                    // filled meal by meal.
                    vm.EventProductsList = new ObservableCollection<EventProductsClass>();
                    foreach (MealTypeProducts menuTypeProduct in vm.MenuProductsList)
                    {
                        menuTypeProduct.Total = menuTypeProduct.Products.Sum(x => x.Total);
                        if (vm.EventProductsList == null)
                        {
                            vm.EventProductsList = menuTypeProduct.Products;
                        }
                        else
                        {
                            vm.EventProductsList.AddRange(menuTypeProduct.Products);
                        }
                    }

                    // Example: meal totals 240.00 and 60.00 with GratuityTax 30.00 set Total to
                    // 330.00, replacing any total the add-on load set.
                    decimal? total = vm.MenuProductsList.Sum(x => x.Total);
                    decimal gratuityTax = EventMenuResponseBody.Record.Menu.GratuityTax;
                    total = total + gratuityTax;//calculating total with gratuity

                    vm.Total = total;
                    vm.GratuityAmountForMenuProduct = EventMenuResponseBody.Record.Menu.GratuityAmount;
                    vm.GratuityTaxForMenuProduct = EventMenuResponseBody.Record.Menu.GratuityTax;
                    vm.TimelineItem = this.AddOnsTimeline;
                    vm.IsBusy = false;
                }
                else
                {
                    // On a failed load IsBusy is cleared.
                    System.Windows.MessageBox.Show("Something went wrong");
                    vm.IsBusy = false;
                }
            });
            // Runs outside the callback, as in the add-on load.
            vm.SelectedSearchedMenuItem = null;
            vm.ListOfSearchItem = null;
            this.SearchMenuItems();
        }

        /// <summary>
        /// Builds one add-on line from the entry fields, works out its tax and posts it for the
        /// event. The posted line carries SelectedEvent's Id and EventId, which are those of the
        /// line being edited, or 0 while SelectedEvent is null.
        /// </summary>
        public void OnAddToSheetAddOns()
        {
            IEventAddOnsViewModel vm = (IEventAddOnsViewModel)this;
            vm.IsBusy = true;
            decimal? tax = 0;
            // All four pickers must be set; otherwise the user is asked to select all fields and
            // nothing is sent.
            if (vm.SelectedAddOnsProduct != null  && vm.SelectedAddOnsCategory != null && vm.SelectedAddOnsSubDepartment != null && vm.SelectedAddOnsDepartment != null)
            {

                // The selected product is looked up in the current course's menus by
                // CourseFoodItemDetailID. A product not found there gives null, and it is then
                // taxed by its own tax group below.
                var FoodItem = ApplicationData.Instance.SelectedCourse.Menus
                                                    .SelectMany(menu => menu.SubCategory)
                                                    .SelectMany(subCategory => subCategory.MenuItems)
                                                    .Where(menuItem => menuItem.CourseFoodItemDetailID == vm.SelectedAddOnsProduct.ID)
                                                    .FirstOrDefault();

                // A combo with component details is taxed component by component, using each
                // component's own SellingPrice rather than the entered price.
                if (FoodItem?.ComboInventoryDetails != null && FoodItem.ComboInventoryDetails.Count > 0)
                {
                    foreach (var item in FoodItem.ComboInventoryDetails)
                    {
                        decimal tax1 = 0;
                        if(item.TaxGroup != null)
                        {
                            foreach (var gf_tax in item.TaxGroup.Taxes)
                            {
                                // ?? binds looser than *, so a null percentage or quantity drops
                                // that term to 0. Tax is rounded per unit to cents, away from
                                // zero, then multiplied by quantity. Example: SellingPrice 8.00 at
                                // 7.5% gives 0.60, and quantity 3 gives 1.80.
                                tax1 = tax1 + (Math.Round((item.SellingPrice * gf_tax.Percentage ?? 0) / 100, 2, MidpointRounding.AwayFromZero) * vm.QuantityAddOns ?? 0);

                            }
                        }
                        
                        tax = tax + tax1;
                    }
                }
                else
                {
                    // Only the first tax group of a plain product is used, applied to the entered
                    // SellingPriceAddOns. Example: 10.99 at 8.25% is 0.906675, rounded to 0.91;
                    // quantity 2 gives 1.82.
                    if (vm.SelectedAddOnsProduct.TaxGroup != null && vm.SelectedAddOnsProduct.TaxGroup.Count() > 0)
                    {
                        foreach (var gf_tax in vm.SelectedAddOnsProduct.TaxGroup.FirstOrDefault().Taxes)
                        {
                            tax = tax + (Math.Round((vm.SellingPriceAddOns ?? 0) * (gf_tax.Percentage ?? 0) / 100, 2, MidpointRounding.AwayFromZero) * vm.QuantityAddOns ?? 0);
                        }
                    }
                    
                }

                // The line list holds only this one product; the request below sends it together
                // with the event ID.
                vm.AddOnsProductList = new List<EventProductsClass>();
                vm.SelectedAddOnsEventProduct = new EventProductsClass();
                vm.SelectedAddOnsEventProduct.EventId = SelectedEvent != null ? SelectedEvent.EventId : 0;
                vm.SelectedAddOnsEventProduct.Id = SelectedEvent != null ? SelectedEvent.Id : 0;
                vm.SelectedAddOnsEventProduct.MealType = vm.SelectedAddOnMealType;
                vm.SelectedAddOnsEventProduct.ProductId = vm.SelectedAddOnsProduct.ID;
                vm.SelectedAddOnsEventProduct.CostPrice = vm.SelectedAddOnsProduct.CostPrice;
                vm.SelectedAddOnsEventProduct.UnitListPrice = vm.SelectedAddOnsProduct.UnitListPrice;
                vm.SelectedAddOnsEventProduct.UnitPrice = vm.SellingPriceAddOns;
                vm.SelectedAddOnsEventProduct.Quantity = vm.QuantityAddOns;
                vm.SelectedAddOnsEventProduct.DiscountAmount = vm.SelectedAddOnsProduct.DiscountedFloorPrice;
                vm.SelectedAddOnsEventProduct.TimelineItem = vm.SelectedAddOnsTimelineItem?.Title;
                vm.SelectedAddOnsEventProduct.EventTimelineId = vm.SelectedAddOnsTimelineItem?.Id;
                // An explicit tax-exempt choice wins; otherwise the event's IsTaxExempt flag
                // supplies "Yes" or "No".
                if(vm.SelectedTaxExemptAddOns != null)
                {
                    vm.SelectedAddOnsEventProduct.TaxExempt = vm.SelectedTaxExemptAddOns;
                }
                else
                {
                    vm.SelectedAddOnsEventProduct.TaxExempt = vm.Eventobj.IsTaxExempt == true ? "Yes" : "No";
                }
                
                // Any line marked "Yes" has its tax and TaxAmount set to zero, whether or not the
                // event itself is exempt.
                if(vm.Eventobj.IsTaxExempt && vm.SelectedAddOnsEventProduct.TaxExempt == "Yes")
                {
                    tax = 0;
                    vm.SelectedAddOnsEventProduct.TaxAmount = 0;
                }
                else if(vm.SelectedAddOnsEventProduct.TaxExempt == "Yes")
                {
                    tax = 0;
                    vm.SelectedAddOnsEventProduct.TaxAmount = 0;
                }
                else
                {
                    vm.SelectedAddOnsEventProduct.TaxAmount = tax;
                }

                
                // SubTotal is the quantity times price total that OnTextAddOnsChanged keeps, and
                // Total adds the tax. Example: SubTotal 21.98 plus tax 1.82 gives 23.80.
                vm.SelectedAddOnsEventProduct.SubTotal = vm.TotalCostAddOns;
                vm.SelectedAddOnsEventProduct.Total = vm.SelectedAddOnsEventProduct.SubTotal + tax;
                vm.SelectedAddOnsEventProduct.PreparationInstructions = vm.RemarksAddOns;
                vm.SelectedAddOnsEventProduct.DisplaySequence = vm.DisplaySequenceAddOns;
                vm.SelectedAddOnsEventProduct.ProductType = "AddOn";
                vm.SelectedAddOnsEventProduct.GratuityApplicable = vm.SelectedGratuityApplicableAddOns;
                vm.AddOnsProductList.Add(vm.SelectedAddOnsEventProduct);
                var obj = new { EventID = vm.Eventobj.ID, Products = vm.AddOnsProductList };
                // The rate check comes after the line has been built. On a bad rate the new line
                // object is already on the view model, but nothing is sent.
                if (vm.IsValidInputForAddonRate == false)
                {
                    System.Windows.MessageBox.Show("Please enter valid rate");
                    vm.IsBusy = false;
                    return;
                }
                else
                {
                    POSDataAccess.EditItemSheetAddOnEvent(obj, (xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }

                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            // The OK result is handled on the UI dispatcher.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                vm.IsBusy = false;
                                var response = JObject.Parse(xx.Content);
                                // Status and Message are read from the JSON body. Status 1 means
                                // the save went through; any other status passes the message to
                                // HandleResponseMessage.
                                var status = long.Parse(response.SelectToken("Status").Value<JValue>().ToString());
                                var message = response.SelectToken("Message").Value<JValue>().ToString();
                                // RefreshAddOns reloads the list and clears the entry fields
                                // before the status is checked, so the fields are cleared on
                                // success and on a refused save alike.
                                RefreshAddOns();
                                if (status == 1)
                                {
                                    // IsEditModeOnAddOns picks the wording. After an update, edit
                                    // mode ends and SelectedEvent is replaced with a new
                                    // EventProductsClass, whose Id and EventId the next line then
                                    // takes.
                                    if (vm.IsEditModeOnAddOns == false)
                                    {
                                        AlertManager.ShowAlert("New Item Added in AddOns Successfully",
                                            duration: 2000);
                                    }
                                    else
                                    {
                                        vm.IsEditModeOnAddOns = false;
                                        SelectedEvent = new EventProductsClass();
                                        AlertManager.ShowAlert("Item updated in AddOns Successfully",
                                        duration: 2000);
                                    }
                                }
                                else
                                {
                                    vm.IsBusy = false;
                                    HandleResponseMessage(message, null);
                                }
                            }));
                        }
                        else
                        {
                            // A non-OK response also reloads the list, clears the fields and
                            // leaves edit mode.
                            vm.IsBusy = false;
                            RefreshAddOns();
                            System.Windows.MessageBox.Show("Something went wrong");
                            vm.IsEditModeOnAddOns = false;
                        }
                        // Runs for every response except a 401, outside the dispatcher call.
                        vm.SelectedSearchedAddOnsMenuItem = null;
                    });
                }
            }
            else
            {
                System.Windows.MessageBox.Show("Please select all the fields");
                vm.IsBusy = false;
            }
        }

        /// <summary>
        /// Recomputes the add-on line's TotalCostAddOns from quantity and selling price, treating
        /// null as 0. Example: quantity 4 at 2.50 gives 10.00.
        /// </summary>
        public void OnTextAddOnsChanged()
        {
            IEventAddOnsViewModel vm = (IEventAddOnsViewModel)this;
            // A null quantity is not equal to 0, so it takes this branch and gives 0. An explicit
            // 0 resets both quantity and total to 0.
            if (vm.QuantityAddOns != 0)
            {
                vm.TotalCostAddOns = (vm.QuantityAddOns ?? 0) * (vm.SellingPriceAddOns ?? 0);
            }
            else
            {
                vm.TotalCostAddOns = Convert.ToDecimal(0);
                vm.QuantityAddOns = 0;
            }
        }

        /// <summary>
        /// Starts a reload of the add-on list and resets every add-on entry field to its empty
        /// value, leaving the form ready for a new line; the menu tax-exempt choice is cleared too.
        /// </summary>
        public void RefreshAddOns()
        {
            IEventAddOnsViewModel vm = (IEventAddOnsViewModel)this;
            vm.AddOnsListPopulate();
            vm.SelectedAddOnsDepartment = null;
            vm.SelectedAddOnsSubDepartment = null;
            vm.SelectedAddOnsCategory = null;
            vm.SelectedAddOnsProduct = null;
            vm.SellingPriceAddOns = default(decimal?);
            vm.QuantityAddOns = 0;
            vm.TotalCostAddOns = default(decimal?);
            vm.RemarksAddOns = string.Empty;
            vm.SelectedGratuityApplicableAddOns = null;
            vm.SelectedSearchedAddOnsMenuItem = null;
            vm.SelectedAddOnMealType = null;
            vm.SelectedAddOnsTimelineItem = null;
            vm.DisplaySequenceAddOns = 0;
            vm.SelectedTaxExemptAddOns = null;
            vm.SelectedTaxExemptMenu = null;
        }

        /// <summary>
        /// Loads an add-on line into the add-on entry fields for editing, matching its saved
        /// department, sub-department, category and item names back to the lists.
        /// </summary>
        public void OnEditAddOnsEventItem(object itemevent)
        {
            IEventAddOnsViewModel vm = (IEventAddOnsViewModel)this;
            vm.IsEditModeOnAddOns = true;
            // The item comes from the view as an EventProductsClass. SelectedEvent keeps it so
            // that the next OnAddToSheetAddOns sends this line's Id and EventId.
            vm.SelectedAddOnsEventProduct = itemevent as EventProductsClass;
            SelectedEvent = vm.SelectedAddOnsEventProduct;
            // Each picker is matched by name. A name missing from its list leaves that picker
            // null, and OnAddToSheetAddOns then refuses to save until it is chosen again.
            vm.SelectedAddOnsDepartment = vm.Department.FirstOrDefault(x => x.Name == vm.SelectedAddOnsEventProduct.Department);
            vm.SelectedAddOnsSubDepartment = vm.SubDepartment.FirstOrDefault(x => x.Name == vm.SelectedAddOnsEventProduct.SubDepartment);
            vm.SelectedAddOnsCategory = vm.Category.FirstOrDefault(x => x.Name == vm.SelectedAddOnsEventProduct.Category);
            vm.SelectedAddOnsProduct = vm.Product.FirstOrDefault(x => x.Name == vm.SelectedAddOnsEventProduct.Item);
            // TotalCostAddOns takes the stored SubTotal rather than a value recomputed from
            // quantity and price.
            vm.QuantityAddOns = vm.SelectedAddOnsEventProduct.Quantity;
            vm.TotalCostAddOns = vm.SelectedAddOnsEventProduct.SubTotal;
            vm.SelectedAddOnMealType = vm.SelectedAddOnsEventProduct.MealType;
            vm.SelectedGratuityApplicableAddOns = vm.SelectedAddOnsEventProduct.GratuityApplicable;
            vm.SellingPriceAddOns = vm.SelectedAddOnsEventProduct.UnitPrice;
            vm.RemarksAddOns = vm.SelectedAddOnsEventProduct.PreparationInstructions;
        }

        /// <summary>
        /// Deletes an add-on line after confirmation and reloads the add-ons.
        /// </summary>
        protected void OnDeleteAddOnsEventItem(object obj)
        {
            IEventAddOnsViewModel vm = (IEventAddOnsViewModel)this;
            var data = obj as EventProductsClass;
            // The dialog defaults to Yes; any other answer returns before a request is made.
            if (MessageBox.Show("Do you want delete item?", "Fenvoria", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) != MessageBoxResult.Yes)
                return;
            // The line is deleted by its Id.
            POSDataAccess.DeleteItemFromAddOnsEventList(new { itemId = data.Id }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // On success the list is reloaded and the fields cleared on the UI dispatcher,
                    // and edit mode is turned off.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        vm.IsBusy = false;
                        RefreshAddOns();
                        vm.IsEditModeOnAddOns = false;
                        AlertManager.ShowAlert("Item deleted successfully", null, 2000);
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        /// <summary>
        /// Empties one fee-type row and takes its share out of the league totals: its fee over all
        /// weeks and days comes off TotalLeagueFee, and its golfers come off GolfersPerWeek.
        /// </summary>
        protected void OnClear(object obj)
        {
            IEventAddOnsViewModel vm = (IEventAddOnsViewModel)this;
            var selectedobj = obj as GolfleagueFeeType;

            // The fee is computed from the row in GolfleagueFeeTypesList with the same Id; without
            // a match TotalLeagueFee is left alone.
            var item = vm.GolfleagueFeeTypesList.Where(x => x.Id == selectedobj.Id).FirstOrDefault();
            if (item is object)
            {
                decimal? getPricePerGolfer = default;
                decimal? getTotalLeagueFee = default;
                // A row with a null price or golfer count gives a null product, which is taken
                // as zero.
                getPricePerGolfer = (vm.GolfLeagueGolfer.NumberOfWeeks * vm.GolfLeagueGolfer.DaysPerWeek) * item.PricePerGolfer;

                // Example: 10 weeks at 2 days a week and 25.00 per golfer give 500.00 per golfer;
                // 8 golfers make 4000.00 taken off TotalLeagueFee.
                getTotalLeagueFee = getPricePerGolfer * (decimal?)(item.TotalGolfers);
                vm.GolfLeagueGolfer.TotalLeagueFee = vm.GolfLeagueGolfer.TotalLeagueFee - (getTotalLeagueFee ?? 0m);
            }
            // Runs even when no matching row is found; a null TotalGolfers is taken as zero.
            vm.GolfLeagueGolfer.GolfersPerWeek = vm.GolfLeagueGolfer.GolfersPerWeek - (selectedobj.TotalGolfers ?? 0);

            // The row stays in the list with its fields reset, so it must be filled in again
            // before OnSaveGolfler accepts it.
            selectedobj.Title = null;
            selectedobj.TotalGolfers = null;
            selectedobj.PricePerGolfer = null;
            selectedobj.IncludeCart = false;
            selectedobj.TotalCarts = null;
            selectedobj.PricePerCart = null;
            selectedobj.TaxExempt = false;
            selectedobj.RackRateId = null;
            selectedobj.ClassRuleId = null;
            selectedobj.SelectedRackLeagueRates = null;
            selectedobj.SelectedClassRateItem = null;

        }

        /// <summary>
        /// Validates the fee-type rows and posts them with the remarks as the event's golfer
        /// details; on success the view model takes the returned details. IsSaveEnable is turned
        /// off at the start and back on at each validation exit and in each response branch.
        /// </summary>
        protected void OnSaveGolfler()
        {
            IEventAddOnsViewModel vm = (IEventAddOnsViewModel)this;
            vm.IsSaveEnable = false;
            // A missing or zero fee-type count is refused, and the count is reset to the number of
            // existing rows, or 0 when there are none.
            if (vm.TypeOfGolfers == null || vm.TypeOfGolfers == 0)
            {
                MessageBox.Show("Please enter 'Number of Fee Types'");
                if (vm.GolfleagueFeeTypesList != null && vm.GolfleagueFeeTypesList.Count > 0)
                    vm.TypeOfGolfers = vm.GolfleagueFeeTypesList.Count;
                else vm.TypeOfGolfers = 0;
                vm.IsSaveEnable = true;
                return;
            }
            if (vm.GolfleagueFeeTypesList != null)
            {
                // Rows are checked in order and the first failure stops the save. Each needs a
                // title, a golfer count above zero and a price; a price of 0 passes.
                foreach (var obj in vm.GolfleagueFeeTypesList)
                {
                    if (string.IsNullOrEmpty(obj.Title))
                    {
                        MessageBox.Show("Fee Type field is required!");
                        vm.IsSaveEnable = true;
                        return;
                    }
                    else if (obj.TotalGolfers == null || obj.TotalGolfers == 0)
                    {
                        MessageBox.Show("Number of golfers field is required!");
                        vm.IsSaveEnable = true;
                        return;
                    }
                    else if (obj.PricePerGolfer == null)
                    {
                        MessageBox.Show("Price per golfer field is required!");
                        vm.IsSaveEnable = true;
                        return;
                    }
                }

                // The request list is the fee rows followed by the v2 rows, which come from
                // GolfleagueFeeTypesList_v2 or, when that is null, from the loaded
                // GolfLeagueGolfer.
                List<GolfleagueFeeType> listfeetype = new List<GolfleagueFeeType>();
                if (vm.GolfleagueFeeTypesList != null)
                    listfeetype.AddRange(vm.GolfleagueFeeTypesList);
                else if (vm.GolfLeagueGolfer != null && vm.GolfLeagueGolfer.GolfleagueFeeTypes != null)
                    listfeetype.AddRange(vm.GolfLeagueGolfer.GolfleagueFeeTypes);

                if (vm.GolfleagueFeeTypesList_v2 != null)
                    listfeetype.AddRange(vm.GolfleagueFeeTypesList_v2);
                else if (vm.GolfLeagueGolfer != null && vm.GolfLeagueGolfer.GolfleagueFeeTypes_V2 != null)
                    listfeetype.AddRange(vm.GolfLeagueGolfer.GolfleagueFeeTypes_V2);

                var objGolferdetail = new
                {
                    BanquetEventId = vm.Eventobj.ID,
                    Remarks = vm.GolfLeagueGolfer?.Remarks,
                    List_GolfLeague_GolfersFeeType = listfeetype
                };

                vm.IsBusy = true;
                POSDataAccess.AddEditGolfLeagueGolfersDetail(objGolferdetail, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        vm.IsSaveEnable = true;
                        return;
                    }
                    else
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                Newtonsoft.Json.Linq.JObject jResult = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                                var status = long.Parse(jResult.SelectToken("Status").Value<Newtonsoft.Json.Linq.JValue>().ToString());
                                var Message = jResult.SelectToken("Message").Value<Newtonsoft.Json.Linq.JValue>().ToString();
                                // The server's message is shown for any status.
                                POSApp.Common.AlertManager.ShowAlert(Message, null, 2000);
                                if (status == 1)
                                {
                                    var resultBody = Newtonsoft.Json.JsonConvert.DeserializeObject<GolfLeagueGolfersDetailResponseBody>(xx.Content);
                                    // Status 1 replaces GolfLeagueGolfer with the saved details
                                    // and rebuilds GolfersPerWeek as the sum of TotalGolfers, with
                                    // nulls skipped, before the hook runs. Example: rows of 8 and
                                    // 12 golfers give 20.
                                    vm.GolfLeagueGolfer = resultBody.Record.GolfLeagueGolfersDetail;
                                    vm.GolfLeagueGolfer.GolfersPerWeek = vm.GolfLeagueGolfer.GolfleagueFeeTypes.Sum(x => x.TotalGolfers);

                                    this.OnAfterEditGolferDetails(resultBody.Record.GolfLeagueGolfersDetail);
                                }
                                vm.IsSaveEnable = true;
                                vm.IsBusy = false;
                            }), null);
                        }
                        else
                        {
                            MessageBox.Show("Something went wrong");
                            vm.IsSaveEnable = true;
                            vm.IsBusy = false;
                        }
                    }
                });
            }
            else
            {
                // With no fee-type list, nothing is validated or sent.
                vm.IsSaveEnable = true;
            }
        }

        /// <summary>
        /// Fetches the event's saved golfer details and chooses between the Save and Edit buttons.
        /// No record means nothing has been saved yet, so Save shows; a record fills the fee-type
        /// list and shows Edit.
        /// </summary>
        protected void LoadGolfLeagueGolfersDetails()
        {
            IEventAddOnsViewModel vm = (IEventAddOnsViewModel)this;
            // GolfLeagueGolfer is reset to an empty object before the request, so the details
            // start empty until a record arrives.
            vm.GolfLeagueGolfer = new GolferDetailRootObject();
            POSDataAccess.GetGolfLeagueGolfersDetail(vm.Eventobj.ID, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var resultBody = Newtonsoft.Json.JsonConvert.DeserializeObject<GolfLeagueGolfersDetailResponseBody>(xx.Content);
                            if (resultBody.Record == null)
                            {
                                vm.IsSaveVisible = Visibility.Visible;
                                vm.IsEditVisible = Visibility.Collapsed;
                                Newtonsoft.Json.Linq.JObject jResult = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                                var status = long.Parse(jResult.SelectToken("Status").Value<Newtonsoft.Json.Linq.JValue>().ToString());
                                var Message = jResult.SelectToken("Message").Value<Newtonsoft.Json.Linq.JValue>().ToString();
                            }
                            else
                            {
                                vm.GolfLeagueGolfer = resultBody.Record.GolfLeagueGolfersDetail;
                                vm.GolfleagueFeeTypesList = new ObservableCollection<GolfleagueFeeType>(vm.GolfLeagueGolfer.GolfleagueFeeTypes);

                                // Rows are numbered SeqNo 1, 2, 3 and so on, in list order.
                                var counter = 1;
                                foreach (var obj in vm.GolfleagueFeeTypesList)
                                {
                                    obj.SeqNo = counter;

                                    counter++;
                                }
                                // GolfersPerWeek and TypeOfGolfers are derived from the rows
                                // rather than read from the server; the count is the fee-type
                                // count that OnSaveGolfler later checks.
                                vm.GolfLeagueGolfer.GolfersPerWeek = vm.GolfleagueFeeTypesList.Sum(x => x.TotalGolfers);
                                vm.TypeOfGolfers = vm.GolfleagueFeeTypesList.Count();
                                vm.IsEditVisible = Visibility.Visible;
                                vm.IsSaveVisible = Visibility.Collapsed;
                            }
                        }), null);
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                }
            });
        }

        /// <summary>
        /// Asks the server to email the event invoice along with the view model's
        /// OnlinePaymentLink, then shows the server's message.
        /// </summary>
        protected void EmailGolfOutingEventInvoice()
        {
            IEventAddOnsViewModel vm = (IEventAddOnsViewModel)this;
            vm.IsBusy = true;

            POSDataAccess.EmailInvoice(vm.Eventobj.ID, vm.OnlinePaymentLink, response =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    JContainer Jdata = (JContainer)JsonConvert.DeserializeObject(response.Content);
                    // Status 0 and any other value take the same path: IsBusy is cleared and
                    // Message is shown on the UI dispatcher.
                    long statusCode = (long)(((JValue)Jdata.SelectToken(@"Status")).Value);
                    if (statusCode == 0)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {

                            vm.IsBusy = false;
                            AlertManager.ShowAlert(((JValue)Jdata.SelectToken(@"Message")).ToString(), null, 2000);

                        }));
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {

                            vm.IsBusy = false;
                            AlertManager.ShowAlert(((JValue)Jdata.SelectToken(@"Message")).ToString(), null, 2000);

                        }));
                    }
                }
                else
                {
                    // Non-OK responses go to HandleUnprocessableResponseErrorMessage.
                    HandleUnprocessableResponseErrorMessage(true, null);
                }
            }); 
        }

        /// <summary>
        /// Downloads the event's function sheet as a PDF into the user's Downloads folder and opens
        /// it when done; IsDownloadEnable stays off while it runs.
        /// </summary>
        protected void OnDownloadGolfOutingEvent()
        {
            IEventAddOnsViewModel vm = (IEventAddOnsViewModel)this;
            string pathDownload;
            string url;
            vm.IsDownloadEnable = false;
            try
            {
                string UserName = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                pathDownload = Path.Combine(UserName, "Downloads");

                // The file name ends in a timestamp of two digits each for day, month, year, hour,
                // minute and second; hh is the 12-hour clock with no AM/PM mark.
                pathDownload = pathDownload + "\\Event Function Sheet Download" + DateTime.Now.ToString("ddMMyyhhmmss") + ".pdf";
                // The URL is the configured endpoint plus the function-sheet path, with the event
                // ID as the id query value.
                url = RestConfig.EndPoint + RestConfig.EventsdownloadFunctionSheet + "?id=" + vm.Eventobj.ID.ToString();

                vm.IsBusy = true;
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {

                    // The WebClient sends the API key, user token and POS version headers from
                    // RestConfig, and it is created and started on the UI dispatcher.
                    WebClient webClient = new WebClient { Headers = { { RestConfig.ApiKey, RestConfig.ApiKeyValue }, { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue }, { RestConfig.POSVersionKey, RestConfig.POSVersionValue } } };
                    // The handler runs whether the download succeeded, failed or was cancelled. On
                    // success it announces completion and opens the file path; either way it turns
                    // Download back on.
                    webClient.DownloadFileCompleted += new AsyncCompletedEventHandler((object sender, AsyncCompletedEventArgs e) =>
                    {
                        vm.IsBusy = false;
                        if (e.Error == null && !e.Cancelled)
                        {
                            AlertManager.ShowAlert("download complete", null, 2000);
                            System.Diagnostics.Process.Start(pathDownload);
                        }
                        else
                        {
                            MessageBox.Show("Something went wrong");
                        }

                        vm.IsDownloadEnable = true;
                        return;
                    });


                    webClient.DownloadFileAsync(new Uri(url), pathDownload);
                }));
            }
            catch (Exception ex)
            {
            }
        }
    }
}
