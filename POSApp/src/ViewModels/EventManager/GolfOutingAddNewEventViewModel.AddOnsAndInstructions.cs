/*
 * Manages the add-on, menu and instruction sections of a golf event editor. It builds an add-on
 * line with computed tax and posts it, keeps add-on price, quantity and total in step, reloads the
 * add-on, menu and instruction lists from the server, and saves per-department instructions. Every
 * server call is asynchronous with a callback that checks Unauthorized first (log out), then OK,
 * and otherwise reports a generic error. IsBusy is set before each request and cleared inside the
 * callback. A successful or failed add-on save triggers RefreshAddOns, which reloads the list and
 * clears the entry fields; an instruction save reloads the instruction list and clears its inputs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Views;
using POSLink;
using PusherClient;
using RestSharp;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels.EventManager
{
    public partial class GolfOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Builds one add-on product from the current selections and entered rate, works out its
        /// tax, and sends it to the server as a single-item list for this event. Edit mode
        /// (IsEditModeOnAddOns) changes only the success message and the reset of SelectedEvent
        /// afterwards.
        /// </summary>
        public void OnAddToSheetAddOns()
        {
            IsBusy = true;
            // Nullable running tax for the whole line, quantity included, starting at zero.
            decimal? tax = 0;
            // All four pickers (department, sub-department, category, product) must be set;
            // otherwise the user sees the "select all the fields" message and nothing is sent.
            if (SelectedAddOnsProduct != null  && SelectedAddOnsCategory != null && SelectedAddOnsSubDepartment != null && SelectedAddOnsDepartment != null)
            {

                // Looks up the course menu item whose CourseFoodItemDetailID equals the chosen
                // product ID. The result is null if none matches, which sends the code to the
                // non-combo tax branch.
                var FoodItem = ApplicationData.Instance.SelectedCourse.Menus
                                                    .SelectMany(menu => menu.SubCategory)
                                                    .SelectMany(subCategory => subCategory.MenuItems)
                                                    .Where(menuItem => menuItem.CourseFoodItemDetailID == SelectedAddOnsProduct.ID)
                                                    .FirstOrDefault();

                // Combo items are taxed per component, using each component's own SellingPrice and
                // tax group rather than the rate entered on screen.
                if (FoodItem?.ComboInventoryDetails != null && FoodItem.ComboInventoryDetails.Count > 0)
                {
                    foreach (var item in FoodItem.ComboInventoryDetails)
                    {
                        decimal tax1 = 0;
                        if(item.TaxGroup != null)
                        {
                            foreach (var gf_tax in item.TaxGroup.Taxes)
                            {
                                // Tax is rounded per unit to two places (midpoint away from zero)
                                // before multiplying by quantity. For example, 2.50 at 5% gives
                                // 0.125, which rounds to 0.13, and times 3 gives 0.39. Because ??
                                // binds looser than *, a null quantity turns the whole term into
                                // 0.
                                tax1 = tax1 + (Math.Round((item.SellingPrice * gf_tax.Percentage ?? 0) / 100, 2, MidpointRounding.AwayFromZero) * QuantityAddOns ?? 0);

                            }
                        }
                        
                        tax = tax + tax1;
                    }
                }
                else
                {
                    // For a plain item, only the first tax group's taxes apply, and they are based
                    // on the entered SellingPriceAddOns.
                    if (SelectedAddOnsProduct.TaxGroup != null && SelectedAddOnsProduct.TaxGroup.Count() > 0)
                    {
                        foreach (var gf_tax in SelectedAddOnsProduct.TaxGroup.FirstOrDefault().Taxes)
                        {
                            // Same per-unit rounding. For example, a rate of 20.00 at 7.5% gives
                            // 1.50, and times a quantity of 4 gives 6.00. A null rate or
                            // percentage counts as 0.
                            tax = tax + (Math.Round((SellingPriceAddOns ?? 0) * (gf_tax.Percentage ?? 0) / 100, 2, MidpointRounding.AwayFromZero) * QuantityAddOns ?? 0);
                        }
                    }
                    
                }

                // The list is rebuilt on every call, so the payload always holds exactly the one
                // product built below.
                AddOnsProductList = new List<EventProductsClass>();
                SelectedAddOnsEventProduct = new EventProductsClass();
                // IDs come from SelectedEvent when an existing row is selected for editing;
                // otherwise both fall back to 0.
                SelectedAddOnsEventProduct.EventId = SelectedEvent != null ? SelectedEvent.EventId : 0;
                SelectedAddOnsEventProduct.Id = SelectedEvent != null ? SelectedEvent.Id : 0;
                SelectedAddOnsEventProduct.MealType = SelectedAddOnMealType;
                SelectedAddOnsEventProduct.ProductId = SelectedAddOnsProduct.ID;
                SelectedAddOnsEventProduct.CostPrice = SelectedAddOnsProduct.CostPrice;
                SelectedAddOnsEventProduct.UnitListPrice = SelectedAddOnsProduct.UnitListPrice;
                SelectedAddOnsEventProduct.UnitPrice = SellingPriceAddOns;
                SelectedAddOnsEventProduct.Quantity = QuantityAddOns;
                SelectedAddOnsEventProduct.DiscountAmount = SelectedAddOnsProduct.DiscountedFloorPrice;
                SelectedAddOnsEventProduct.TimelineItem = SelectedAddOnsTimelineItem?.Title;
                SelectedAddOnsEventProduct.EventTimelineId = SelectedAddOnsTimelineItem?.Id;
                // An explicit Yes/No choice on the line takes priority. Without one, the event's
                // IsTaxExempt flag is copied as "Yes" or "No".
                if(SelectedTaxExemptAddOns != null)
                {
                    SelectedAddOnsEventProduct.TaxExempt = SelectedTaxExemptAddOns;
                }
                else
                {
                    SelectedAddOnsEventProduct.TaxExempt = Eventobj.IsTaxExempt == true ? "Yes" : "No";
                }
                
                // Both exempt branches do the same thing: any line marked "Yes" has its tax
                // zeroed. An exempt event with a line explicitly set to "No" keeps the computed
                // tax.
                if(Eventobj.IsTaxExempt && SelectedAddOnsEventProduct.TaxExempt == "Yes")
                {
                    tax = 0;
                    SelectedAddOnsEventProduct.TaxAmount = 0;
                }
                else if(SelectedAddOnsEventProduct.TaxExempt == "Yes")
                {
                    tax = 0;
                    SelectedAddOnsEventProduct.TaxAmount = 0;
                }
                else
                {
                    SelectedAddOnsEventProduct.TaxAmount = tax;
                }

                
                // SubTotal is the on-screen total kept by the two text-change handlers. Total adds
                // the tax; if either value is null, Total is null.
                SelectedAddOnsEventProduct.SubTotal = TotalCostAddOns;
                SelectedAddOnsEventProduct.Total = SelectedAddOnsEventProduct.SubTotal + tax;
                SelectedAddOnsEventProduct.PreparationInstructions = RemarksAddOns;
                SelectedAddOnsEventProduct.DisplaySequence = DisplaySequenceAddOns;
                SelectedAddOnsEventProduct.ProductType = "AddOn";
                SelectedAddOnsEventProduct.GratuityApplicable = SelectedGratuityApplicableAddOns;
                AddOnsProductList.Add(SelectedAddOnsEventProduct);
                // Anonymous payload carrying the event ID and the one-product list.
                var obj = new { EventID = Eventobj.ID, Products = AddOnsProductList };
                // The rate check runs only after the product is built. On failure nothing is sent,
                // but SelectedAddOnsEventProduct keeps the built line.
                if (IsValidInputForAddonRate == false)
                {
                    System.Windows.MessageBox.Show("Please enter valid rate");
                    IsBusy = false;
                    return;
                }
                else
                {
                    // On OK, the response handling is queued onto the UI dispatcher, because it
                    // touches bound properties and shows alerts.
                    POSDataAccess.EditItemSheetAddOnEvent(obj, (xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }

                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                IsBusy = false;
                                // The body must carry Status and Message tokens; the status must
                                // parse as a long.
                                var response = JObject.Parse(xx.Content);
                                var status = long.Parse(response.SelectToken("Status").Value<JValue>().ToString());
                                var message = response.SelectToken("Message").Value<JValue>().ToString();
                                // The refresh runs before the status check, so the form is cleared
                                // and the list reloaded whether the server accepted the item or
                                // not.
                                RefreshAddOns();
                                if (status == 1)
                                {
                                    // Status 1 means success. Only a successful edit leaves edit
                                    // mode and resets SelectedEvent, so the next add starts with
                                    // IDs of 0.
                                    if (IsEditModeOnAddOns == false)
                                    {
                                        AlertManager.ShowAlert("New Item Added in AddOns Successfully",
                                            duration: 2000);
                                    }
                                    else
                                    {
                                        IsEditModeOnAddOns = false;
                                        SelectedEvent = new EventProductsClass();
                                        AlertManager.ShowAlert("Item updated in AddOns Successfully",
                                        duration: 2000);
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
                            RefreshAddOns();
                            System.Windows.MessageBox.Show("Something went wrong");
                            IsEditModeOnAddOns = false;
                        }
                        // This runs as soon as the UI work has been queued, so it can happen
                        // before the dispatched block executes.
                        SelectedSearchedAddOnsMenuItem = null;
                    });
                }
            }
            else
            {
                System.Windows.MessageBox.Show("Please select all the fields");
                IsBusy = false;
            }
        }

        /// <summary>
        /// Recomputes the line total as quantity times rate, e.g. 3 × 12.50 = 37.50. A null
        /// quantity passes the != 0 test and yields 0, as does a null rate.
        /// </summary>
        public void OnTextAddOnsChanged()
        {
            if (QuantityAddOns != 0)
            {
                TotalCostAddOns = (QuantityAddOns ?? 0) * (SellingPriceAddOns ?? 0);
            }
            else
            {
                // A zero quantity forces the total to 0 and writes the quantity back as 0.
                TotalCostAddOns = Convert.ToDecimal(0);
                QuantityAddOns = 0;
            }
        }

        /// <summary>
        /// Inverse of OnTextAddOnsChanged: when the user edits the total, the rate is derived as
        /// total divided by quantity, e.g. 37.50 / 3 = 12.50. Non-even splits keep full decimal
        /// precision, so 10 / 3 gives 3.3333…
        /// </summary>
        public void OnTextTextChangedTotalCostAddOnsChanged()
        {
            // A null quantity counts as 0 here, which avoids division by zero and resets the total
            // and quantity instead.
            if (QuantityAddOns.GetValueOrDefault() != 0)
            {
                SellingPriceAddOns = TotalCostAddOns.GetValueOrDefault() / (decimal)QuantityAddOns.GetValueOrDefault();
            }
            else
            {
                TotalCostAddOns = Convert.ToDecimal(0);
                QuantityAddOns = 0;
            }
        }

        /// <summary>
        /// The four gratuity properties are filled from the add-on and menu loads below and raise
        /// change notifications so the bound views update.
        /// </summary>
        public decimal? GratuityAmountForAddOnProduct
        {
            get
            {
                return gratuityAmountForAddOnProduct;
            }
            set
            {
                gratuityAmountForAddOnProduct = value;
                RaisePropertyChanged("GratuityAmountForAddOnProduct");
            }
        }

        public decimal GratuityTaxForAddOnProduct
        {
            get
            {
                return gratuityTaxForAddOnProduct;
            }
            set
            {
                gratuityTaxForAddOnProduct = value;
                RaisePropertyChanged("GratuityTaxForAddOnProduct");
            }
        }

        public decimal? GratuityAmountForMenuProduct
        {
            get
            {
                return gratuityAmountForMenuProduct;
            }
            set
            {
                gratuityAmountForMenuProduct = value;
                RaisePropertyChanged("GratuityAmountForMenuProduct");
            }
        }

        public decimal GratuityTaxForMenuProduct
        {
            get
            {
                return gratuityTaxForMenuProduct;
            }
            set
            {
                gratuityTaxForMenuProduct = value;
                RaisePropertyChanged("GratuityTaxForMenuProduct");
            }
        }

        /// <summary>
        /// Plain notifying property over the itemTotalCost backing field.
        /// </summary>
        public decimal? ItemTotalCost
        {
            get
            {
                return itemTotalCost;
            }
            set
            {
                itemTotalCost = value;
                RaisePropertyChanged("ItemTotalCost");
            }
        }

        /// <summary>
        /// Requests the event's add-on groups, fills the grouped and flat product collections, and
        /// sets the section total, gratuity figures and department lists.
        /// </summary>
        public void AddOnsListPopulate()
        {
            IsBusy = true;
            // The same event ID with EventType "AddOn" selects the add-on side of the event's
            // products.
            POSDataAccess.GetAddOnsList(new { EventId = Eventobj.ID, EventType = "AddOn" }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    EventAddOnsResponseBody EventAddOnssResponseBody = JsonConvert.DeserializeObject<EventAddOnsResponseBody>(xx.Content);
                    // Products arrive grouped; each group holds its own Products collection.
                    EventAddOnProductsList = new ObservableCollection<AddOnTypeProducts>(EventAddOnssResponseBody.Record.AddOn.Products);
                    foreach (AddOnTypeProducts addonTypeProduct in EventAddOnProductsList)
                    {
                        foreach (var product in addonTypeProduct.Products)
                        {
                            decimal? UnitPrice = product.UnitPrice;
                            long? Quantity = product.Quantity;
                            // Converts the long? quantity to decimal?, keeping null, so a missing
                            // quantity or price leaves SubTotal null.
                            decimal? quantity = Quantity == null ? default(decimal?) : Quantity.GetValueOrDefault();
                            // For example, a unit price of 12.50 with a quantity of 3 gives a
                            // SubTotal of 37.50.
                            product.SubTotal = UnitPrice * quantity;
                        }
                    }
                    // MenuDepartment and its first entry are also set by MenuListPopulate, so the
                    // later of the two loads decides what is shown.
                    MenuDepartment = new ObservableCollection<Department>(EventAddOnssResponseBody.Record.AddOn.Departments);
                    SelectedMenuDepartment = MenuDepartment.FirstOrDefault();
                    // Rebuilt as a new flat list of every product across all groups.
                    EventAddOnsProducts = new ObservableCollection<EventProductsClass>();
                    foreach (AddOnTypeProducts addonTypeProduct in EventAddOnProductsList)
                    {
                        // Group totals add up the server-supplied Total of each product, not the
                        // SubTotal computed above.
                        addonTypeProduct.Total = addonTypeProduct.Products.Sum(x => x.Total);
                        if (EventAddOnsProducts == null)
                        {
                            EventAddOnsProducts = addonTypeProduct.Products;
                        }
                        else
                        {
                            EventAddOnsProducts.AddRange(addonTypeProduct.Products);
                        }
                    }

                    // Grand total is the sum of group totals plus the gratuity tax only;
                    // GratuityAmount is not added. For example, groups of 100 and 50 with a
                    // gratuity tax of 3.60 give 153.60.
                    decimal? total = EventAddOnProductsList.Sum(x => x.Total);
                    decimal gratuityTax = EventAddOnssResponseBody.Record.AddOn.GratuityTax;
                    total = total + gratuityTax;//calculating total with gratuity

                    Total = total;
                    GratuityAmountForAddOnProduct = EventAddOnssResponseBody.Record.AddOn.GratuityAmount;
                    GratuityTaxForAddOnProduct = EventAddOnssResponseBody.Record.AddOn.GratuityTax;
                    // The same departments also feed the Department list used by the add-on
                    // pickers.
                    Department = new ObservableCollection<Department>(EventAddOnssResponseBody.Record.AddOn.Departments);
                    TimelineItem = GolfEventTimeLine;
                    IsBusy = false;
                }
                else
                {
                    System.Windows.MessageBox.Show("Something went wrong");
                    IsBusy = false;
                }
            });

            // These resets and the search run right after the request is issued, not after its
            // response.
            SelectedSearchedAddOnsMenuItem = null;
            ListOfSearchItem = null;
            OnSearch();
        }

        /// <summary>
        /// Starts the reload, then clears every add-on entry field plus the menu tax-exempt choice,
        /// ready for the next item.
        /// </summary>
        public void RefreshAddOns()
        {
            AddOnsListPopulate();
            SelectedAddOnsDepartment = null;
            SelectedAddOnsSubDepartment = null;
            SelectedAddOnsCategory = null;
            SelectedAddOnsProduct = null;
            SellingPriceAddOns = default(decimal?);
            // Quantity resets to 0 rather than null, unlike the rate and total.
            QuantityAddOns = 0;
            TotalCostAddOns = default(decimal?);
            RemarksAddOns = string.Empty;
            SelectedGratuityApplicableAddOns = null;
            SelectedSearchedAddOnsMenuItem = null;
            SelectedAddOnMealType = null;
            SelectedAddOnsTimelineItem = null;
            DisplaySequenceAddOns = 0;
            SelectedTaxExemptAddOns = null;
            SelectedTaxExemptMenu = null;
        }

        /// <summary>
        /// Same flow as the add-on load, but over meal groups. It writes the same shared Total and
        /// MenuDepartment properties, so whichever load finishes last wins.
        /// </summary>
        public void MenuListPopulate()
        {
            IsBusy = true;
            // EventType "Menu" asks for the meal-grouped products of the same event.
            POSDataAccess.GetMenuList(new { EventId = Eventobj.ID, EventType = "Menu" }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    EventMenuResponseBody EventMenuResponseBody = JsonConvert.DeserializeObject<EventMenuResponseBody>(xx.Content);
                    // Each meal group holds its own Products; SubTotal is derived per product
                    // exactly as in the add-on load.
                    MenuProductsList = new ObservableCollection<MealTypeProducts>(EventMenuResponseBody.Record.Menu.Meals);
                    foreach (MealTypeProducts menuTypeProduct in MenuProductsList)
                    {
                        foreach (var product in menuTypeProduct.Products)
                        {
                            decimal? UnitPrice = product.UnitPrice;
                            long? Quantity = product.Quantity;
                            decimal? quantity = Quantity == null ? default(decimal?) : Quantity.GetValueOrDefault();
                            product.SubTotal = UnitPrice * quantity;
                        }
                    }
                    MenuDepartment = new ObservableCollection<Department>(EventMenuResponseBody.Record.Menu.Departments);
                    SelectedMenuDepartment = MenuDepartment.FirstOrDefault();
                    // Flat list of every menu product across all meal groups, rebuilt on each
                    // load.
                    EventProductsList = new ObservableCollection<EventProductsClass>();
                    foreach (MealTypeProducts menuTypeProduct in MenuProductsList)
                    {
                        // As with add-ons, a meal's total sums the server's per-product Total
                        // values.
                        menuTypeProduct.Total = menuTypeProduct.Products.Sum(x => x.Total);
                        if (EventProductsList == null)
                        {
                            EventProductsList = menuTypeProduct.Products;
                        }
                        else
                        {
                            EventProductsList.AddRange(menuTypeProduct.Products);
                        }
                    }

                    // Grand menu total is the sum of meal totals plus the menu gratuity tax. For
                    // example, meals of 200 and 80 with a gratuity tax of 5 give 285.
                    decimal? total = MenuProductsList.Sum(x => x.Total);
                    decimal gratuityTax = EventMenuResponseBody.Record.Menu.GratuityTax;
                    total = total + gratuityTax;//calculating total with gratuity

                    Total = total;
                    // Menu gratuity figures are stored separately from the add-on ones, although
                    // both loads write the same Total.
                    GratuityAmountForMenuProduct = EventMenuResponseBody.Record.Menu.GratuityAmount;
                    GratuityTaxForMenuProduct = EventMenuResponseBody.Record.Menu.GratuityTax;
                    TimelineItem = GolfEventTimeLine;
                    IsBusy = false;
                }
                else
                {
                    // On a failed load IsBusy is cleared.
                    System.Windows.MessageBox.Show("Something went wrong");
                    IsBusy = false;
                }
            });
            // Runs as soon as the request has been issued, before any response arrives.
            SelectedSearchedMenuItem = null;
            ListOfSearchItem = null;
            OnSearch();
        }
        /// <summary>
        /// Holds the ID of the instruction being updated. It keeps its value between saves and is
        /// reused when no name matches.
        /// </summary>
        public long InstructionId { set; get; }
        /// <summary>
        /// Validates the department and instruction text, then either creates a new instruction (ID
        /// 0) or updates the one already stored for that department name.
        /// </summary>
        void OnSaveInstruction()
        {
            // The save command is disabled while a save is in progress and re-enabled on every
            // exit path shown below.
            IsInstructionSaveEnable = false;
            IsBusy = true;
            // The department uses an empty check and the instruction a whitespace check, so a
            // department made only of spaces passes here and trims to an empty string.
            if (string.IsNullOrEmpty(DepartmentName))
            {
                HandleResponseMessage("Please enter Department Name", null);
                IsBusy = false;
                IsInstructionSaveEnable = true;
                return;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(Instruction))
                {
                    HandleResponseMessage("Please enter Instruction", null);
                    IsBusy = false;
                    IsInstructionSaveEnable = true;
                    return;
                }
                var departmentName = (!string.IsNullOrEmpty(DepartmentName)) ? DepartmentName.Trim() : null;
                // A case-insensitive match against the loaded EventInstructionList decides between
                // creating and updating.
                if (EventInstructionList.Where(a => a.Department.Equals(departmentName, StringComparison.OrdinalIgnoreCase)).Count() == 0)
                {
                    // An InstructionID of 0 marks a new instruction. Both text values are trimmed
                    // before sending.
                    POSDataAccess.AddEventInstructionData(new { InstructionID = 0, EventId = Eventobj.ID, Department = departmentName, Instructions = Instruction.Trim() }, (xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }

                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var obj = JObject.Parse(xx.Content);
                                var status = long.Parse(obj.SelectToken("Status").Value<JValue>().ToString());
                                var message = obj.SelectToken("Message").Value<JValue>().ToString();
                                // The server's message is shown as an alert whatever its status
                                // value, and the function sheet is reloaded.
                                AlertManager.ShowAlert(message, null, 2000);
                                IsBusy = false;
                                LoadFunctionSheet();
                                IsInstructionSaveEnable = true;
                            }));
                        }
                        else
                        {
                            HandleResponseMessage("Something went wrong", null);
                            IsInstructionSaveEnable = true;
                        }
                        // For any non-Unauthorized reply, the list reload and field reset run
                        // right after the UI work has been queued.
                        InstructionListPopulate();
                        Reset();
                        IsInstructionSaveEnable = true;
                    });
                }
                else
                {
                    // The Id is looked up by the typed department name. If names repeat, the last
                    // match wins. If nothing matches, the previous InstructionId is reused.
                    foreach (var x in FunctionSheetInstructionsList)
                    {
                        // The update ID is taken from FunctionSheetInstructionsList, while the
                        // choice to update was made from EventInstructionList.
                        if (x.Department.Equals(departmentName, StringComparison.OrdinalIgnoreCase))
                        {
                            InstructionId = x.Id;
                        }
                    }
                    POSDataAccess.AddEventInstructionData(new { InstructionID = InstructionId, EventId = Eventobj.ID, Department = departmentName, Instructions = Instruction.Trim() }, (xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }

                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var obj = JObject.Parse(xx.Content);
                                var status = long.Parse(obj.SelectToken("Status").Value<JValue>().ToString());
                                var message = obj.SelectToken("Message").Value<JValue>().ToString();
                                // On update, the server message goes through HandleResponseMessage
                                // instead of a timed alert, and the function sheet is not
                                // reloaded.
                                HandleResponseMessage(message, null);
                                IsBusy = false;
                                IsInstructionSaveEnable = true;
                            }));
                        }
                        else
                        {
                            HandleResponseMessage("Something went wrong", null);
                            IsInstructionSaveEnable = true;
                        }
                        InstructionListPopulate();
                        Reset();
                        IsInstructionSaveEnable = true;
                    });
                }
            }
        }

        /// <summary>
        /// Clears both instruction inputs; it is called after each save reply.
        /// </summary>
        public void Reset()
        {
            DepartmentName = string.Empty;
            Instruction = string.Empty;
        }
        /// <summary>
        /// Loads the event's instructions and department names, and builds one entry per department
        /// saying whether it has instruction text.
        /// </summary>
        public void InstructionListPopulate()
        {
            IsBusy = true;
            POSDataAccess.GetEventInstructionList(new { EventId = Eventobj.ID }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    EventInstructionsResponseBody EventInstructionsResponseBody = JsonConvert.DeserializeObject<EventInstructionsResponseBody>(xx.Content);
                    EventInstructionList = new ObservableCollection<EventInstructions>(EventInstructionsResponseBody.Record.Instruction.EventInstructions);
                    var DepartmentList = EventInstructionsResponseBody.Record.Instruction.Departments;
                    // Event-type departments come from the top level of the record, not from the
                    // instruction block.
                    EventTypeDepartments = new ObservableCollection<EventTypeDepartment>(EventInstructionsResponseBody.Record.EventTypeDepartments);
                    List<DepartmentsInstruction> list = new List<DepartmentsInstruction>();
                    foreach (var department in DepartmentList)
                    {
                        // A department shows its indicator only if some instruction with a
                        // case-insensitively equal name has non-empty text. For example,
                        // departments Kitchen and Bar with one filled instruction for "kitchen"
                        // give Kitchen Visible and Bar Collapsed.
                        var hasIns = EventInstructionList.Any(ins => string.Equals(ins.Department, department, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(ins.Instructions));
                        list.Add(new DepartmentsInstruction
                        {
                            DeprtmentName = department,
                            HasInstructions = hasIns ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed
                        });
                    }

                    // The whole list is assigned at once after it is built, so bindings see a
                    // single change.
                    DepartmentsInstruction = list;

                    IsBusy = false;
                }
                else
                {
                    HandleResponseMessage("Something went wrong", null);
                    IsBusy = false;
                }
            });
        }

    }
}
