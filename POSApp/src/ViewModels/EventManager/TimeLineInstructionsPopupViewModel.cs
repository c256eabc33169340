/*
 * Drives a popup for one event timeline entry, where the user picks a department, sees its saved
 * instruction (or the event type's default text), and saves or deletes it through the
 * POSDataAccess web calls. InstructionListPopulate fetches the saved instructions, the department
 * names and the event-type defaults, and fills EventInstructionList, EventTypeDepartments and
 * DepartmentsInstructionList. Setting SelectedDepartmentInstruction calls
 * LoadDepartmentsEventInstruction, which reads those shared collections to fill the Instruction
 * text. After a successful save or delete, the form is cleared on the UI dispatcher and
 * InstructionListPopulate runs again, so the department flags stay current.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.SimpleChildWindow;
using Microsoft.Practices.Prism.Commands;
using System;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.Data.DataModels.EventManager;
using Microsoft.Practices.Prism.Events;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using RestSharp;
using Newtonsoft.Json;
using POSApp.Data.Repository;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;

using Newtonsoft.Json.Linq;

namespace POSApp.ViewModels.EventManager
{
    [Export(typeof(TimeLineInstructionsPopupViewModel))]
    public class TimeLineInstructionsPopupViewModel : ViewModelBase
    {
        private TimeLineInstructionsPopup timeLineInstructionsPopupView;
        private ObservableCollection<EventInstructions> eventInstructionList;
        private string instruction;
        private Visibility deleteInstructionVisibility;

        private ObservableCollection<EventTypeDepartment> eventTypeDepartments;

        private bool isBusy = false;
        private BanquetEvent eventobj;
        private EventTimeLineDetails timelineObj;
        private EventInstructions _SelectedEventInstruction;
        private string departmentName;
        private List<DepartmentsInstruction> departmentsInstructionList;
        private DepartmentsInstruction selectedDepartmentInstruction;
        private ObservableCollection<EventInstructions> functionSheetInstructionsList = new ObservableCollection<EventInstructions>();

        public event EventHandler AfterSave;

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand RemoveDepartmentCommand { get; set; }

        public ICommand SaveInstructionCommand { get; set; }

        /// <summary>
        /// Replaced as a whole on every reload; OnRemoveDepartment and
        /// LoadDepartmentsEventInstruction query it by department name.
        /// </summary>
        public ObservableCollection<EventInstructions> EventInstructionList
        {
            get { return eventInstructionList; }
            set { eventInstructionList = value; RaisePropertyChanged("EventInstructionList"); }
        }

        public string Instruction
        {
            get { return instruction; }
            set { instruction = value; RaisePropertyChanged("Instruction"); }
        }

        public Visibility DeleteInstructionVisibility
        {
            get { return deleteInstructionVisibility; }
            set { deleteInstructionVisibility = value; RaisePropertyChanged("DeleteInstructionVisibility"); }
        }

        /// <summary>
        /// Per-event-type department records whose DefaultInstructions fill the text box when a
        /// department has no saved instruction.
        /// </summary>
        public ObservableCollection<EventTypeDepartment> EventTypeDepartments
        {
            get { return eventTypeDepartments; }
            set { eventTypeDepartments = value; RaisePropertyChanged("EventTypeDepartments"); }
        }
        public long InstructionId { get; set; }

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        public BanquetEvent Eventobj
        {
            get { return eventobj; }
            set { eventobj = value; RaisePropertyChanged("Eventobj"); }
        }

        public EventTimeLineDetails TimelineObj
        {
            get { return timelineObj; }
            set { timelineObj = value; RaisePropertyChanged("TimelineObj"); }
        }



        public EventInstructions SelectedEventInstruction
        {
            get { return _SelectedEventInstruction; }
            set { _SelectedEventInstruction = value; RaisePropertyChanged("SelectedEventInstruction"); }
        }



        public string DepartmentName
        {
            get { return departmentName; }
            set { departmentName = value; RaisePropertyChanged("DepartmentName"); }
        }

        /// <summary>
        /// Gets or sets the list whose Items appear in the Departments ListBox.
        /// </summary>
        public List<DepartmentsInstruction> DepartmentsInstructionList
        {
            get { return departmentsInstructionList; }
            set { departmentsInstructionList = value; RaisePropertyChanged("DepartmentsInstructionList"); }
        }

        /// <summary>
        /// Gets or sets the ListItem that gets or sets the selected item in the Departments ListBox
        /// </summary>
        public DepartmentsInstruction SelectedDepartmentInstruction
        {
            get { return selectedDepartmentInstruction; }
            // The change is raised before the instruction text is loaded. Clearing the selection
            // empties the text and hides the delete control.
            set
            {
                selectedDepartmentInstruction = value;
                RaisePropertyChanged("SelectedDepartmentInstruction");
                if (selectedDepartmentInstruction != null)
                {
                    DeleteInstructionVisibility = Visibility.Visible;

                    // load (or change) the instructions TextBox based on the selected department name
                    LoadDepartmentsEventInstruction(SelectedDepartmentInstruction);

                }
                else
                {
                    Instruction = string.Empty;
                    DeleteInstructionVisibility = Visibility.Collapsed;
                }
            }
        }

        public ObservableCollection<EventInstructions> FunctionSheetInstructionsList
        {
            get { return functionSheetInstructionsList; }
            set { functionSheetInstructionsList = value; RaisePropertyChanged("FunctionSheetInstructionsList"); }
        }

        private bool isInstructionSaveEnable = true;
        /// <summary>
        /// Starts true; OnSaveInstruction sets it false while a request is running and sets it true
        /// again after validation failures, error responses and successful saves.
        /// </summary>
        public bool IsInstructionSaveEnable
        {
            get { return isInstructionSaveEnable; }
            set { isInstructionSaveEnable = value; RaisePropertyChanged("IsInstructionSaveEnable"); }
        }


        #region Constructors

        /// <summary>
        /// InitCommand runs first so both commands exist as soon as the view binds. Eventobj and
        /// TimelineObj must be set before InstructionListPopulate, because that call reads their Id
        /// values.
        /// </summary>
        [ImportingConstructor]
        public TimeLineInstructionsPopupViewModel(TimeLineInstructionsPopup timeLineInstructionsPopup,
           IEventAggregator eventAggregator, BanquetEvent eventdata, EventTimeLineDetails timelineObj)
        {

            InitCommand();
            this.timeLineInstructionsPopupView = timeLineInstructionsPopup;
            EventAggregator = eventAggregator;
            Eventobj = eventdata;
            TimelineObj = timelineObj;

            // No selection exists yet during construction, so this takes the Collapsed branch.
            if (selectedDepartmentInstruction != null)
            {
                DeleteInstructionVisibility = Visibility.Visible;
            }
            else
            {
                DeleteInstructionVisibility = Visibility.Collapsed;
            }



            InstructionListPopulate();

        }

        private void InitCommand()
        {
            RemoveDepartmentCommand = new DelegateCommand(OnRemoveDepartment);
            SaveInstructionCommand = new DelegateCommand(OnSaveInstruction);
        }

        /// <summary>
        /// Requires a selected department. The club id read here is not passed to the delete call.
        /// </summary>
        private void OnRemoveDepartment()
        {
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // The delete target is the first saved instruction whose department matches the
            // selected one (trimmed, case-insensitive); if there is none, nothing is deleted.
            var instructionId = EventInstructionList.Where(x => x.Department.Equals(SelectedDepartmentInstruction.DeprtmentName.Trim(), StringComparison.OrdinalIgnoreCase)).Select(s => s.Id).FirstOrDefault();
            // An Id of 0 means no saved instruction matched, so no request is sent and the form is
            // left as it is.
            if (instructionId == 0)
            {
                return;
            }

            // Deletes by instruction Id only. The result arrives in a callback, and an
            // Unauthorized status logs the user out instead of updating the form.
            POSApp.Data.Repository.POSDataAccess.DeleteInstruction(instructionId, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Property changes that the view binds to are marshalled onto the UI thread
                    // before the form is cleared and the list is reloaded.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {

                        Instruction = string.Empty;
                        DeleteInstructionVisibility = Visibility.Collapsed;
                        IsBusy = false;


                        // Reloading recomputes each department's HasInstructions flag, so the
                        // deleted department loses its marker.
                        InstructionListPopulate();
                    }));

                }
                else
                {
                    HandleResponseMessage("Something went wrong", null);
                }

            });
        }

        /// <summary>
        /// Sets IsBusy before the request; only the OK path clears it. The reply carries
        /// Record.Instruction.EventInstructions, Record.Instruction.Departments and
        /// Record.EventTypeDepartments.
        /// </summary>
        public void InstructionListPopulate()
        {
            IsBusy = true;
            POSApp.Data.Repository.POSDataAccess.GetEventTimelineInstructionList(Eventobj.ID, TimelineObj.Id, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var data = JsonConvert.DeserializeObject<EventInstructionsResponseBody>(xx.Content);
                    EventInstructionList = new ObservableCollection<EventInstructions>(data.Record.Instruction.EventInstructions);

                    List<string> departmentList = data.Record.Instruction.Departments;


                    #region
                    EventTypeDepartments = new ObservableCollection<EventTypeDepartment>(data.Record.EventTypeDepartments);

                    #endregion
                    // Builds one list entry for each department name the server returns, keeping
                    // the server's order; duplicate names give duplicate entries.
                    List<DepartmentsInstruction> departmentsInstructions = new List<DepartmentsInstruction>();
                    foreach (string department in departmentList)
                    {
                        // A department is flagged only when a saved instruction has the same name,
                        // ignoring case, and non-empty text. For example, "Kitchen" with a saved
                        // "kitchen" row whose text is "" gets Collapsed.
                        var hasInstructions = EventInstructionList.Any(ins => string.Equals(ins.Department, department, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(ins.Instructions));
                        DepartmentsInstruction departmentInstruction = new DepartmentsInstruction();
                        departmentInstruction.DeprtmentName = department;
                        departmentInstruction.HasInstructions = hasInstructions ? Visibility.Visible : Visibility.Collapsed;
                        departmentsInstructions.Add(departmentInstruction);
                    }

                    // The List is not observable, so assigning a new instance and raising the
                    // change is what refreshes the bound ListBox.
                    DepartmentsInstructionList = departmentsInstructions;
                    IsBusy = false;
                }
                else
                {
                    HandleResponseMessage("Something went wrong", null);
                }

            });
        }

        private void OnSaveInstruction()
        {
            // Disabled before validation so a second click cannot start another request. Each
            // early return below restores both flags.
            IsInstructionSaveEnable = false;
            IsBusy = true;
            // The department only has to be non-empty here; it is trimmed when the request is
            // built. The instruction text must contain a non-whitespace character.
            if (string.IsNullOrEmpty(DepartmentName))
            {
                HandleResponseMessage("Please select Instruction Set", null);
                IsBusy = false;
                IsInstructionSaveEnable = true;
                return;
            }
            if (string.IsNullOrWhiteSpace(Instruction))
            {
                HandleResponseMessage("Please enter Instruction", null); ;
                IsBusy = false;
                IsInstructionSaveEnable = true;
                return;
            }
            // Tuple order is (instruction Id, event Id, department, text, timeline Id). The Id is
            // reused only when the selected instruction's department matches DepartmentName,
            // ignoring case; otherwise it is 0. For example, a selected "Kitchen" row with Id 12
            // and DepartmentName " kitchen " sends 12, while "Bar" sends 0.
            var arg = new Tuple<long, long, string, string, long>(SelectedEventInstruction != null && string.Equals(SelectedEventInstruction.Department, DepartmentName.Trim(), StringComparison.OrdinalIgnoreCase) ? SelectedEventInstruction.Id : 0, Eventobj.ID, DepartmentName.Trim(), Instruction.Trim(), TimelineObj.Id);
           POSDataAccess.AddEventTimelineInstructionData(arg, xx =>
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

                        // The body must contain Status and Message tokens; a missing token or a
                        // non-numeric Status throws here, before the alert is shown. The server's
                        // Message is shown whatever its Status value.
                        JObject jsonResponse = JObject.Parse(xx.Content);
                        var status = long.Parse(jsonResponse.SelectToken("Status").Value<JValue>().ToString());
                        var message = jsonResponse.SelectToken("Message").Value<JValue>().ToString();

                        AlertManager.ShowAlert(message);

                        IsBusy = false;
                        // The text, department and delete control are reset before the reload, so
                        // the next save starts from an empty form.
                        Instruction = string.Empty;
                        DepartmentName = string.Empty;
                        DeleteInstructionVisibility = Visibility.Collapsed;

                        InstructionListPopulate();

                        IsInstructionSaveEnable = true;
                    }));
                }
                else
                {
                    HandleResponseMessage("Something went wrong", null);
                    IsInstructionSaveEnable = true;
                    IsBusy = false;
                }
            }
            );
        }

        /// <summary>
        /// Code snippet for the SelectedDepartmentInstruction property that gets new Instructions (EventInstructions) based on the selected department name (string).
        /// </summary>
        /// <param name="selectedDepartmentInstructionData">The selected department of the event</param>
        public void LoadDepartmentsEventInstruction(DepartmentsInstruction selectedDepartmentInstructionData)
        {
            // Takes the first saved instruction for the department, ignoring case but without
            // trimming, and stores it in SelectedEventInstruction. OnSaveInstruction then reuses
            // its Id when the department still matches.
            SelectedEventInstruction = EventInstructionList.FirstOrDefault(a => a.Department.Equals(selectedDepartmentInstructionData.DeprtmentName, StringComparison.OrdinalIgnoreCase));
            if (SelectedEventInstruction != null)
            {
                Instruction = SelectedEventInstruction.Instructions;

                DeleteInstructionVisibility = Visibility.Visible;

                return;
            }
            // With no saved instruction, the event type's default text is used, or an empty string
            // if no department title matches. If EventTypeDepartments is still null, the previous
            // text stays.
            if (EventTypeDepartments != null)
            {
                var detils = EventTypeDepartments.Where(p => p.Title.Equals(selectedDepartmentInstructionData.DeprtmentName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (detils != null)
                {
                    Instruction = detils.DefaultInstructions;
                }
                else
                {
                    Instruction = string.Empty;
                }
            }
            // Reads the backing field. When this method is called from the
            // SelectedDepartmentInstruction setter, the field is non-null, so the delete control
            // is shown even when nothing is saved yet.
            if (selectedDepartmentInstruction != null)
            {
                DeleteInstructionVisibility = Visibility.Visible;
            }
            else
            {
                DeleteInstructionVisibility = Visibility.Collapsed;
            }


        }

        #endregion
    }
}
