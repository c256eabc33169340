/*
 * A contract of get/set properties plus one method. It lets code shared by several event edit view
 * models read and write an event's add-on, menu, gratuity, tax, timeline and golfer state without
 * knowing the concrete class. The interface does not extend INotifyPropertyChanged, so each
 * implementer raises its own change notifications. Eventobj and IsBusy have the same signatures as
 * in IEventSheetViewModel, so a class implementing both interfaces satisfies them with one
 * property each.
 */
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using static POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// The add-on and golfer members of an event's add/edit view model that the shared add-on and
    /// golfer handlers and list loads of AddNewGolfEventViewModelBase work on.
    /// </summary>
    public interface IEventAddOnsViewModel
    {
        BanquetEvent Eventobj { get; set; }
        bool IsBusy { get; set; }
        bool IsDownloadEnable { get; set; }
        string OnlinePaymentLink { get; set; }
        List<EventProductsClass> AddOnsProductList { get; set; }
        ObservableCollection<Category> Category { get; set; }
        ObservableCollection<Department> Department { get; set; }
        ObservableCollection<SubDepartment> SubDepartment { get; set; }
        ObservableCollection<Product> Product { get; set; }
        ObservableCollection<AddOnTypeProducts> EventAddOnProductsList { get; set; }
        ObservableCollection<MealTypeProducts> MenuProductsList { get; set; }
        ObservableCollection<EventProductsClass> EventProductsList { get; set; }
        ObservableCollection<EventProductsClass> EventAddOnsProducts { get; set; }
        ObservableCollection<Department> MenuDepartment { get; set; }
        Department SelectedMenuDepartment { get; set; }
        ObservableCollection<InventoryProducts> ListOfSearchItem { get; set; }
        InventoryProducts SelectedSearchedMenuItem { get; set; }
        ObservableCollection<EventTimeLineDetails> TimelineItem { get; set; }
        /// <summary>
        /// Nullable, so an unset total is distinct from a total of zero.
        /// </summary>
        decimal? Total { get; set; }
        /// <summary>
        /// Gratuity amounts are nullable while gratuity taxes are plain decimals. A tax therefore
        /// uses 0 as its empty value, whereas an amount can be null.
        /// </summary>
        decimal? GratuityAmountForAddOnProduct { get; set; }
        decimal GratuityTaxForAddOnProduct { get; set; }
        decimal? GratuityAmountForMenuProduct { get; set; }
        decimal GratuityTaxForMenuProduct { get; set; }
        /// <summary>
        /// The add-on editor's fields, from here to TotalCostAddOns, hold the row being entered or
        /// edited before it is added to the add-on lists.
        /// </summary>
        int DisplaySequenceAddOns { get; set; }
        bool IsEditModeOnAddOns { get; set; }
        bool IsValidInputForAddonRate { get; set; }
        /// <summary>
        /// Nullable so an empty quantity box can be told apart from zero.
        /// </summary>
        long? QuantityAddOns { get; set; }
        string RemarksAddOns { get; set; }
        string SelectedAddOnMealType { get; set; }
        Category SelectedAddOnsCategory { get; set; }
        Department SelectedAddOnsDepartment { get; set; }
        SubDepartment SelectedAddOnsSubDepartment { get; set; }
        Product SelectedAddOnsProduct { get; set; }
        EventProductsClass SelectedAddOnsEventProduct { get; set; }
        EventTimeLineDetails SelectedAddOnsTimelineItem { get; set; }
        /// <summary>
        /// The gratuity and tax-exempt choices are strings, not bools, so consumers compare them as
        /// text.
        /// </summary>
        string SelectedGratuityApplicableAddOns { get; set; }
        InventoryProducts SelectedSearchedAddOnsMenuItem { get; set; }
        string SelectedTaxExemptAddOns { get; set; }
        string SelectedTaxExemptMenu { get; set; }
        decimal? SellingPriceAddOns { get; set; }
        decimal? TotalCostAddOns { get; set; }
        GolferDetailRootObject GolfLeagueGolfer { get; set; }
        ObservableCollection<GolfleagueFeeType> GolfleagueFeeTypesList { get; set; }
        /// <summary>
        /// A second list of the same fee type, kept apart from GolfleagueFeeTypesList.
        /// </summary>
        ObservableCollection<GolfleagueFeeType> GolfleagueFeeTypesList_v2 { get; set; }
        /// <summary>
        /// Nullable, so no golfer type chosen is distinct from any numeric type.
        /// </summary>
        int? TypeOfGolfers { get; set; }
        bool IsSaveEnable { get; set; }
        /// <summary>
        /// Typed as Visibility rather than bool, so views bind to these directly without a
        /// converter.
        /// </summary>
        Visibility IsSaveVisible { get; set; }
        Visibility IsEditVisible { get; set; }

        /// <summary>
        /// The only method in the contract; every other member is state.
        /// </summary>
        void AddOnsListPopulate();
    }
}
