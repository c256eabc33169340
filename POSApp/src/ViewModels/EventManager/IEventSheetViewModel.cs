/*
 * A contract of get/set properties that shared loaders use to fill an event's function sheet. It
 * covers the event, customers, meals, menus, add-ons, instructions, attachments, messages, ledger,
 * transactions, venue resources and balances, all without knowing the concrete view model. No
 * change notification is declared, so implementers raise it themselves. Eventobj and IsBusy match
 * IEventAddOnsViewModel exactly, so one class implementing both shares a single property for each.
 */
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// The members of an event's add/edit view model that the shared loaders of
    /// AddNewEventViewModelBase fill.
    /// </summary>
    public interface IEventSheetViewModel
    {
        bool AddOnsVisibility { get; set; }
        /// <summary>
        /// Money values here are non-nullable decimals, so 0 stands for none; FinalPaymentDate is
        /// the only nullable value among them.
        /// </summary>
        decimal Applied { get; set; }
        decimal Balance { get; set; }
        bool CloseEventEnable { get; set; }
        ObservableCollection<EventMessages> CommunicationList { get; set; }
        Clubhouse CourseDetails { get; set; }
        /// <summary>
        /// CurrentPage and TotalPages are paging counters for a paged list on the sheet.
        /// </summary>
        int CurrentPage { get; set; }
        string DepartmentName { get; set; }
        ObservableCollection<DepartmentToInstructions> DepartmentToInstructions { get; set; }
        List<DepartmentsInstruction> DepartmentsInstruction { get; set; }
        decimal DepositedBalance { get; set; }
        ObservableCollection<EventAttachment> EventAttachmentList { get; set; }
        ObservableCollection<EventInstructions> EventInstructionList { get; set; }
        ObservableCollection<EventLedgerData> EventLedgerList { get; set; }
        ObservableCollection<EventTransaction> EventTransactionsList { get; set; }
        ObservableCollection<EventTypeDepartment> EventTypeDepartments { get; set; }
        ObservableCollection<EventVenueResourcesAndTypes> EventVenueResourcesAndTypesList { get; set; }
        BanquetEvent Eventobj { get; set; }
        DateTime? FinalPaymentDate { get; set; }
        /// <summary>
        /// The FunctionSheet members hold the data shown on the printable function sheet, separate
        /// from the editing collections.
        /// </summary>
        ObservableCollection<AddOnTypeProducts> FunctionSheetAddOns { get; set; }
        GF_EventBanquetProfile FunctionSheetBanquetProfile { get; set; }
        ObservableCollection<EventProductsClass> FunctionSheetBreakfastCollection { get; set; }
        ObservableCollection<UserModel> FunctionSheetCustomer { get; set; }
        ObservableCollection<EventProductsClass> FunctionSheetDinnerCollection { get; set; }
        EventDetail FunctionSheetEventDetail { get; set; }
        ObservableCollection<EventInstructions> FunctionSheetInstructionsList { get; set; }
        ObservableCollection<EventProductsClass> FunctionSheetLunchCollection { get; set; }
        ObservableCollection<MealTypeProducts> FunctionSheetMeals { get; set; }
        ObservableCollection<EventProductsClass> FunctionSheetMenus { get; set; }
        UserModel FunctionSheetSingleCustomer { get; set; }
        string Instruction { get; set; }
        /// <summary>
        /// Paired with Instruction and SelectedDepartmentInstruction for the instruction being
        /// edited.
        /// </summary>
        long InstructionId { get; set; }
        DepartmentsInstruction SelectedDepartmentInstruction { get; set; }
        bool InstructionVisibility { get; set; }
        bool IsBusy { get; set; }
        bool IsEventFinalize { get; set; }
        decimal Liability { get; set; }
        bool MenuVisibility { get; set; }
        bool PostRevenueEnable { get; set; }
        bool ReOpenEventEnable { get; set; }
        decimal RemainBalance { get; set; }
        int TotalPages { get; set; }
    }
}
