/*
 * Backs the golf outing event editor. It validates contact details and keeps the menu item
 * quantity, unit price and total in step. It adds, edits and deletes function sheet items, loads
 * searchable products, and sizes and saves the league fee type list. The bound input properties
 * (Quantity, SellingPrice, TotalCost, the selected menu fields, IsEditModeOn, IsBusy) are shared
 * state: OnEditEventItem fills them, OnAddToSheet reads them, and Refresh clears them after a save
 * or delete. Each server call answers in a callback that logs out on Unauthorized and does its UI
 * work through the dispatcher. OnSubmit resizes the fee types before OnSaveFenvoria checks and
 * posts them.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Common;
using POSApp.Models;
using POSApp.Data.DataModels.Settings;
using System.Collections.ObjectModel;
using POSApp.Data.DataModels;
using System.Printing;
using System.Windows.Markup;
using POSApp.Data.DataModels.EventManager;
using RestSharp;
using Newtonsoft.Json.Linq;
using POSApp.Data.Repository;
using System.Net;
using Newtonsoft.Json;
using static POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse;
using FileHelpers;

namespace POSApp.ViewModels.EventManager
{
    public partial class StarterGolfOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {

        /// <summary>
        /// Checks the two customers' email and mobile fields. An empty value passes and only a
        /// non-empty, badly formed one fails. Every failure is collected so the user sees all
        /// problems in one message box. For example, Email1 "abc" plus a bad MobileNo2 gives a
        /// two-line message and a false result.
        /// </summary>
        private bool isEventValid()
        {
            List<string> lstAllErrors = new List<string>();
            bool isValid = true;

            if (!string.IsNullOrEmpty(Email1) && !CommonFunctions.IsEmailValid(Email1))
            {
                lstAllErrors.Add("Enter valid Email for first customer ");
                isValid = false;
            }
            if (!string.IsNullOrEmpty(Email2) && !CommonFunctions.IsEmailValid(Email2))
            {
                lstAllErrors.Add("Enter valid Email for second customer ");
                isValid = false;
            }
            if (!string.IsNullOrEmpty(MobileNo1) && !CommonFunctions.IsValidPhoneNumber(MobileNo1))
            {
                lstAllErrors.Add("Enter valid phone number for first customer");
                isValid = false;
            }
            if (!string.IsNullOrEmpty(MobileNo2) && !CommonFunctions.IsValidPhoneNumber(MobileNo2))
            {
                lstAllErrors.Add("Enter vaild phone number for second customer");
                isValid = false;
            }

            // When every check passed, no box is shown and true is returned.
            if (!isValid)
            {
                // show all errors at once 

                MessageBox.Show(string.Join("\n", lstAllErrors));

            }
            return isValid;
        }

        /// <summary>
        /// Rebuilds EventActivities as five fixed entries, each pairing a title with its location
        /// and amount properties. Clearing first means repeated calls replace the entries rather
        /// than adding duplicates. The same collection is returned, typed as object.
        /// </summary>
        private object LoadEventActivities()
        {
            EventActivities.Clear();
            EventActivities.Add(new POSApp.Data.DataModels.EventManager.EventActivity { Title = "Registration", Location = RegistrationLocation, Amount = RegistrationAmount });
            EventActivities.Add(new POSApp.Data.DataModels.EventManager.EventActivity { Title = "Prize", Location = PrizeLocation, Amount = PrizeAmount });
            EventActivities.Add(new POSApp.Data.DataModels.EventManager.EventActivity { Title = "BreakFast", Location = BreakFastLocation, Amount = BreakFastAmount });
            EventActivities.Add(new POSApp.Data.DataModels.EventManager.EventActivity { Title = "Lunch", Location = LunchLocation, Amount = LunchAmount });
            EventActivities.Add(new POSApp.Data.DataModels.EventManager.EventActivity { Title = "Dinner", Location = DinnerLocation, Amount = DinnerAmount });
            return EventActivities;

        }

       

        /// <summary>
        /// Recomputes the total from quantity times unit price, with null counted as 0. For
        /// example, 4 times 25 gives 100. A null Quantity compares as not equal to 0, so it takes
        /// this branch and yields a total of 0.
        /// </summary>
        public void OnTextChanged()
        {
            if (Quantity != 0)
            {
                TotalCost = (Quantity ?? 0) * (SellingPrice ?? 0);
            }
            else
            {
                // A quantity of 0 forces the total to 0 so the two fields never disagree.
                TotalCost = 0;
                Quantity = 0;
            }

        }

        public void OnTextMenuChanged()
        {
            if ((Quantity ?? 0) != 0)
            {
                // Works the unit price back from the total. A total of 100 for 4 items gives 25.
                // The zero check, which counts a null Quantity as 0, keeps the division from
                // failing.
                SellingPrice = (TotalCost ?? 0) / (Quantity ?? 0);
            }
            else
            {
                // A quantity of 0 or null sets both fields to 0, so a null Quantity becomes 0
                // here.
                TotalCost = 0;
                Quantity = 0;
            }

        }

        /// <summary>
        /// Expects an EventProductsClass row. It switches to edit mode and copies the row back into
        /// the input fields. While IsEditModeOn is set, OnAddToSheet sends this row's Id so the
        /// server updates the row instead of adding a new one.
        /// </summary>
        public void OnEditEventItem(object itemevent)
        {
            

            IsEditModeOn = true;
            SelectedMenuItem = itemevent as EventProductsClass;
            //get matched values to select 

            var department = SelectedMenuItem.Department;
            var subdept = SelectedMenuItem.SubDepartment;
            var category = SelectedMenuItem.Category;
            var item = SelectedMenuItem.Item;
            var type = SelectedMenuItem.MealType;
            var gratuity = SelectedMenuItem.GratuityApplicable;

            // Each dropdown is matched by Name, and the first match wins. A name with no match
            // sets that selection to null.
            var find = MenuDepartment.FirstOrDefault(x => x.Name == department);
            var find1 = MenuSubDepartment.FirstOrDefault(x => x.Name == subdept);
            var find2 = MenuCategory.FirstOrDefault(x => x.Name == category);
            var find3 = MenuProduct.FirstOrDefault(x => x.Name == item);


            SelectedMenuDepartment = find;
            SelectedMenuSubDepartment = find1;
            SelectedMenuCategory = find2;
            SelectedMenuProduct = find3;

            Quantity = SelectedMenuItem.Quantity;
            TotalCost = SelectedMenuItem.SubTotal;
            SelectedMealType = type;
            SelectedGratuityApplicable =gratuity;

            // The unit price is taken from the stored UnitPrice, not recomputed from SubTotal
            // divided by Quantity.
            SellingPrice = SelectedMenuItem.UnitPrice;

            Remarks = SelectedMenuItem.PreparationInstructions;
         }
        
        /// <summary>
        /// Builds one EventProducts from the current inputs, works out its tax and posts it to the
        /// function sheet. It needs a meal type, product, category and sub-department. The
        /// department selection is not checked.
        /// </summary>
        private void OnAddToSheet()
        {
            decimal? taxTotal = 0;
            decimal taxElem = 0;
            IsBusy = true;

            if (SelectedMealType != null && SelectedMenuProduct != null && SelectedMenuCategory != null && SelectedMenuSubDepartment != null)
            {
                // Only the product's first tax group is used. Each tax is rounded to 2 places with
                // banker's rounding before it is added. For example, a total of 100 with taxes of
                // 7.5% and 2.125% gives 7.50 plus 2.12 (2.125 rounds to even), which is 9.62.
                if (SelectedMenuProduct.TaxGroup != null && SelectedMenuProduct.TaxGroup.Count() > 0)
                {
                    foreach (var item in SelectedMenuProduct.TaxGroup.FirstOrDefault().Taxes)
                    {
                        taxElem = Math.Round((TotalCost ?? 0) * (item.Percentage ?? 0) / 100, 2, MidpointRounding.ToEven);
                        taxTotal = taxTotal + taxElem;
                    }

                }

                // The request carries a list, so the single product is wrapped in a new one-item
                // list.
                EventProductList = new List<EventProducts>();
                SelectedEventProduct = new POSApp.Data.DataModels.EventManager.EventProducts();
                // An Id of 0 marks a new row. In edit mode the edited row's Id is sent so that row
                // is replaced.
                SelectedEventProduct.Id = IsEditModeOn ? (SelectedMenuItem?.Id ?? 0) : 0;
                SelectedEventProduct.EventId = SelectedMenuItem?.EventId ?? 0;

                SelectedEventProduct.MealType = SelectedMealType;
                SelectedEventProduct.ProductId = SelectedMenuProduct.ID;
                SelectedEventProduct.MenuItemId = null;
                SelectedEventProduct.CostPrice = SelectedMenuProduct.CostPrice;
                SelectedEventProduct.UnitListPrice = SelectedMenuProduct.UnitListPrice;
                SelectedEventProduct.UnitPrice = Convert.ToDecimal(SellingPrice);
                SelectedEventProduct.Quantity = Quantity;
                SelectedEventProduct.DiscountAmount = SelectedMenuProduct.DiscountedFloorPrice;

                // For a tax-exempt event, both the stored tax and the tax added into Total are
                // zeroed, so Total equals SubTotal.
                if (Eventobj.IsTaxExempt)
                {
                    taxTotal = 0;
                    SelectedEventProduct.TaxAmount = 0;
                }
                else
                {
                    SelectedEventProduct.TaxAmount = taxTotal;
                }
                SelectedEventProduct.SubTotal = TotalCost;
                // Continuing the tax example, a SubTotal of 100 plus 9.62 tax gives a Total of
                // 109.62.
                SelectedEventProduct.Total = SelectedEventProduct.SubTotal + taxTotal;
                SelectedEventProduct.PreparationInstructions = Remarks;
                SelectedEventProduct.GratuityApplicable = SelectedGratuityApplicable;
                SelectedEventProduct.ProductType = "Menu";
                EventProductList.Add(SelectedEventProduct);
                

                var InputElement = new { EventId = Eventobj.ID, EventProductsList = EventProductList };

                // The rate check comes before the request, and IsBusy is cleared so the view is
                // not left busy.
                if(!IsValidInputForMenuRate)
                {
                    MessageBox.Show("Please enter valid rate");
                    IsBusy = false;
                    return;
                }

                POSDataAccess.AddToSheetEvent(InputElement, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The response is handled through the dispatcher so that bound properties
                        // and alerts are changed on the UI thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;

                            JObject jobject = JObject.Parse(xx.Content);
                            // A Status of 1 means success, and Message carries the server text.
                            // Refresh runs before the status check, so the inputs are cleared on
                            // both success and failure.
                            long status = long.Parse(jobject.SelectToken("Status").Value<JValue>().ToString());
                            string ErrorMessage = jobject.SelectToken("Message").Value<JValue>().ToString();
                            Refresh();
                            if (status == 1)
                            {
                                if (!IsEditModeOn)
                                {
                                    
                                    AlertManager.ShowAlert("New Item Added Successfully");
                                    
                                }
                                else
                                {
                                    // Leaving edit mode and replacing SelectedMenuItem with an
                                    // empty row makes the next add a new row with Id 0.
                                    IsEditModeOn = false;
                                    SelectedMenuItem = new EventProductsClass();
                                    AlertManager.ShowAlert("Item Updated Successfully");
                                }
                                

                            }
                            else
                            {
                                IsBusy = false;
                                // The server's own message is shown for a non-success status.
                                HandleResponseMessage(ErrorMessage, null);
                                return;
                            }


                        }));
                    }
                    else
                    {
                        IsBusy = false;
                        MessageBox.Show("Something went wrong");
                    }
                    // Runs for both the OK and the error statuses, but not for Unauthorized. On OK
                    // it runs as soon as the dispatcher work is queued, not after that work
                    // finishes.
                    SelectedSearchedMenuItem = null;

                });


            }
            else
            {
                    // Reached when any required selection is missing. No request is sent.
                    HandleResponseMessage("Please select all the fields", null);
                    IsBusy = false;
             }

           
        }

        /// <summary>
        /// Loads every product for the selected club and fills ListOfSearchItem, sorted by name.
        /// When IsMenuSelected is set, only products whose SubDepartmentId is in the current
        /// MenuSubDepartment list are kept.
        /// </summary>
        private void OnSearch()
        {
            try
            {
                IsBusy = true;

                POSDataAccess.GetProducts(new { clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId }, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var vm = JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);

                            // A response with no Record leaves the previous search list unchanged
                            // but still clears IsBusy.
                            if (vm.Record != null)
                            {
                                if (IsMenuSelected)
                                {
                                    // The Ids are read lazily, so Contains walks MenuSubDepartment
                                    // again for each product.
                                    IEnumerable<long> SubDepartmentIds = MenuSubDepartment.Select(s => s.ID);
                                    ListOfSearchItem = new ObservableCollection<InventoryProducts>(vm.Record.Products.Where(x => SubDepartmentIds.Contains(x.SubDepartmentId)).OrderBy(x => x.Name));
                                }
                                else
                                {
                                    ListOfSearchItem = new ObservableCollection<InventoryProducts>(vm.Record.Products.OrderBy(x => x.Name));
                                }

                                

                            }
                            IsBusy = false;
                        }));
                    }
                    else
                    {
                        IsBusy = false;
                    }

                });
            }
            catch (Exception ex)
            {
                IsBusy = false;
                HandleResponseMessage(ex.Message, null);
            }



        }

        /// <summary>
        /// Asks for confirmation, with Yes as the default answer. It then deletes the row by its
        /// Id. Nothing is sent when the user answers No.
        /// </summary>
        private void OnDeleteEventItem(object obj)
        {
            var data = obj as EventProductsClass;

            MessageBoxResult confirmresult = MessageBox.Show("Do you want delete item?", "Fenvoria", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);

            if (confirmresult == MessageBoxResult.Yes)
            {
                POSDataAccess.DeleteItemFromEventList(new { itemId = data.Id }, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // After a delete, the inputs are reset and edit mode is dropped, so a
                            // row deleted while being edited cannot be saved back by its old Id.
                            IsBusy = false;



                            Refresh();
                            IsEditModeOn=false;
                            AlertManager.ShowAlert("Item deleted successfully", null, 2000);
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
        /// Reloads the menu list through MenuListPopulate and clears the item inputs.
        /// SelectedMenuDepartment is left as it was, and Quantity goes to 0 rather than null.
        /// </summary>
        private void Refresh()
        {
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
        }

        /// <summary>
        /// Makes GolfleagueFeeTypesList hold exactly TypeOfGolfers entries, which must be from 1 to
        /// 10. Growing the list appends blank entries numbered on from the current count. Shrinking
        /// it removes entries from the end and takes their fees and golfers off the league totals.
        /// </summary>
        private void OnSubmit()
        {
            if (TypeOfGolfers == null || TypeOfGolfers == 0)
            {
                MessageBox.Show("Please enter 'Number of Fee Types'");
                // An empty count is refused and reset to the current list size, or 0 when there is
                // no list.
                TypeOfGolfers = GolfleagueFeeTypesList != null && GolfleagueFeeTypesList.Count > 0 ? GolfleagueFeeTypesList.Count : 0;
                return;
            }

            if (TypeOfGolfers > 10)
            {
                MessageBox.Show("Number of Fee Types should not exceed to 10");
                // A count over 10 is refused in the same way, and the previous size is restored.
                TypeOfGolfers = GolfleagueFeeTypesList != null && GolfleagueFeeTypesList.Count > 0 ? GolfleagueFeeTypesList.Count : 0;
                return;
            }
            // With no existing list, entries numbered 1 to TypeOfGolfers are created. Each has
            // blank values and carts and gratuity switched off.
            if (GolfleagueFeeTypesList == null || GolfleagueFeeTypesList.Count == 0)
            {
                GolfleagueFeeTypesList = new ObservableCollection<GolfleagueFeeType>();
                if (TypeOfGolfers > 0)
                {
                    for (int i = 1; i <= TypeOfGolfers; i++)
                    {
                        GolfleagueFeeTypesList.Add(new GolfleagueFeeType
                        {
                            SeqNo = i,
                            Title = null,
                            TotalGolfers = null,
                            PricePerGolfer = null,
                            IncludeCart = false,
                            TotalCarts = null,
                            PricePerCart = null,
                            GratuityAmountGolfer=false
                        });
                    }
                }
            }
            else if (GolfleagueFeeTypesList.Count > 0)
            {
                if (TypeOfGolfers > GolfleagueFeeTypesList.Count)
                {
                    // For example, with 3 entries and TypeOfGolfers set to 5, entries with SeqNo 4
                    // and 5 are added.
                    for (int i = GolfleagueFeeTypesList.Count + 1; i <= TypeOfGolfers; i++)
                    {
                        GolfleagueFeeTypesList.Add(new GolfleagueFeeType
                        {
                            SeqNo = i,
                            Title = null,
                            TotalGolfers = null,
                            PricePerGolfer = null,
                            IncludeCart = false,
                            TotalCarts = null,
                            PricePerCart = null,
                            GratuityAmountGolfer = false
                        });
                    }
                }
                else if (TypeOfGolfers < GolfleagueFeeTypesList.Count)
                {
                    decimal? feeType = 0;
                    decimal? removeAmount = 0;
                    // Walks down from the last index to index TypeOfGolfers, so removals never
                    // shift entries that are still to be visited. For example, going from 5
                    // entries to 3 removes indexes 4 and 3 and keeps SeqNo 1 to 3.
                    for (int i = GolfleagueFeeTypesList.Count - 1; i >= TypeOfGolfers; i--)
                    {
                        var obj = GolfleagueFeeTypesList[i];
                        feeType = 0;
                        removeAmount = 0;

                        if (obj.PricePerGolfer != null)
                        {
                            // The fee for one golfer over the whole league is weeks times days per
                            // week times the price per golfer. With 10 weeks, 1 day a week and a
                            // price of 25, that is 250.
                            feeType = (GolfLeagueGolfer.NumberOfWeeks * GolfLeagueGolfer.DaysPerWeek) * obj.PricePerGolfer;
                        }
                        if (obj.TotalGolfers != null)
                        {
                            // The amount taken off the league total is that fee times the entry's
                            // golfer count. With a fee of 250 and 4 golfers, 1000 is removed.
                            removeAmount = feeType * (decimal)(obj.TotalGolfers);
                        }
                        // This runs for every removed entry; one with no price or golfer count
                        // takes off 0. If TotalLeagueFee is null the result stays null.
                        GolfLeagueGolfer.TotalLeagueFee = GolfLeagueGolfer.TotalLeagueFee - removeAmount;
                        if (obj.TotalGolfers != null)
                        {
                            // Golfers per week is reduced only when the removed entry has a golfer
                            // count.
                            GolfLeagueGolfer.GolfersPerWeek = GolfLeagueGolfer.GolfersPerWeek - obj.TotalGolfers;
                        }
                        GolfleagueFeeTypesList.Remove(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Checks every fee type and posts them with the league remarks. IsSaveEnable is turned off
        /// first to block repeated saves, and each exit path shown here turns it back on.
        /// </summary>
        private void OnSaveFenvoria()
        {
            IsSaveEnable = false;
            // Same count check as in OnSubmit, with the list size restored.
            if (TypeOfGolfers == null || TypeOfGolfers == 0)
            {
                MessageBox.Show("Please enter 'Number of Fee Types'");
                TypeOfGolfers = GolfleagueFeeTypesList != null && GolfleagueFeeTypesList.Count > 0 ? GolfleagueFeeTypesList.Count : 0;
                IsSaveEnable = true;
                return;
            }
            if (GolfleagueFeeTypesList != null)
            {
                // Stops at the first entry with a missing title, a golfer count of zero or none,
                // or a missing price, and shows one message for that field.
                foreach (var data in GolfleagueFeeTypesList)
                {
                    if (string.IsNullOrEmpty(data.Title))
                    {
                        MessageBox.Show("Fee Type field is required!");
                        IsSaveEnable = true;
                        return;
                    }
                    if (data.TotalGolfers == null || data.TotalGolfers == 0)
                    {
                        MessageBox.Show("Number of golfers field is required!");
                        IsSaveEnable = true;
                        return;
                    }
                    if (data.PricePerGolfer == null)
                    {
                        MessageBox.Show("Price per golfer field is required!");
                        IsSaveEnable = true;
                        return;
                    }
                }
                var InputElement = new
                {
                    EventId = Eventobj.ID,
                    Remarks = GolfLeagueGolfer?.Remarks,
                    GolfleagueFeeTypesList = GolfleagueFeeTypesList,
                };
                IsBusy = true;
                // IsBusy is set to true here and cleared on the OK path and on other error
                // statuses. It stays true after Unauthorized.
                POSDataAccess.AddEditGolfLeagueGolfersDetail(InputElement, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsSaveEnable = true;
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            JObject jobject = JObject.Parse(xx.Content);
                            long status = long.Parse(jobject.SelectToken("Status").Value<JValue>().ToString());
                            string errorMessage = jobject.SelectToken("Message").Value<JValue>().ToString();
                            // The server message is shown whether or not the save succeeded.
                            AlertManager.ShowAlert(errorMessage, null, 2000);
                            if (status == 1)
                            {
                                // On success, the server's copy replaces GolfLeagueGolfer.
                                // GolfersPerWeek is recomputed as the sum of the fee types' golfer
                                // counts, skipping nulls. For example, counts of 4 and 8 give 12.
                                var vm = JsonConvert.DeserializeObject<GolfLeagueGolfersDetailResponseBody>(xx.Content);
                                GolfLeagueGolfer = vm.Record.GolfLeagueGolfersDetail;
                                GolfLeagueGolfer.GolfersPerWeek = GolfLeagueGolfer.GolfleagueFeeTypes.Sum(x => x.TotalGolfers);
                                // Listeners to AfterEditGolferDetails receive the saved detail as
                                // the sender and null as the argument.
                                if (AfterEditGolferDetails != null)
                                {
                                    AfterEditGolferDetails(vm.Record.GolfLeagueGolfersDetail, null);
                                }
                            }
                            IsSaveEnable = true;
                            IsBusy = false;
                            
                        }));
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                        IsSaveEnable = true;
                        IsBusy = false;
                        return;
                    }
                });
            }
                
            
        }

        
    }
}
