/*
 * Links class types to one class rule for the selected course. Construction calls PopulateList,
 * which fetches the course's class type settings and drops archived ones. It then calls
 * ViewLoaded, which fetches the types already linked to the rule and removes them from the
 * selectable list. Picking a type saves a link, and DeleteCommand removes one. Both refresh by
 * rerunning PopulateList when the server replies with Status 1, and collection changes are queued
 * onto the WPF dispatcher.
 */
namespace POSApp.ViewModels.Settings {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Net;
    using System.Windows;
    using System.Windows.Input;
    using Microsoft.Practices.Prism.Commands;
    using Newtonsoft.Json;
    using POSApp.Data.DataModels.Settings;
    using POSApp.Data.Repository;
    using RestSharp;

    /// <summary>
    /// NonShared means MEF builds a separate instance for each import, so each view gets its own
    /// rule and lists.
    /// </summary>
    [Export(typeof(SelectClassTypesViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class SelectClassTypesViewModel : ViewModelBase, IPartImportsSatisfiedNotification {
        /// <summary>
        /// The rule being edited; its ID is sent by both ViewLoaded and Save.
        /// </summary>
        private ClassRuleInfo classRuleInfo;
        private ClassType selectedClassType;
        private List<ClassRuleClassTypes> classRuleData;
        private List<ClassRuleClassTypesBindingData> classRuleBindingData;

        public void OnImportsSatisfied() {
        }

        public ICommand DeleteCommand { get; }

        public ObservableCollection<ClassType> ClassTypes {
            get { return this.GetPropertyValue<ObservableCollection<ClassType>>(nameof(ClassTypes)); }
            set { this.SetPropertyValue(value, nameof(ClassTypes)); }
        }

        public ClassType SelectedClassType {
            get {
                return selectedClassType;
            }
            // Assigning a non-null value calls Save straight away, so every selection persists a
            // link; null saves nothing. The field is stored before Save because Save reads
            // SelectedClassType.ID.
            set {
                selectedClassType = value;
                if (SelectedClassType != null) {
                    this.Save();
                }
                this.RaisePropertyChanged(nameof(SelectedClassType));
            }
        }

        public List<ClassRuleClassTypes> ClassRuleData {
            get { return this.classRuleData; }
            set {
                this.classRuleData = value;
                this.RaisePropertyChanged(nameof(ClassRuleData));
            }
        }

        public List<ClassRuleClassTypesBindingData> ClassRuleBindingData {
            get { return this.classRuleBindingData; }
            set {
                this.classRuleBindingData = value;
                this.RaisePropertyChanged(nameof(ClassRuleBindingData));
            }
        }

        public ICommand ViewLoadedCommand { get; }

        /// <summary>
        /// The caller supplies the rule. Loading starts here through PopulateList, and the view
        /// updates through the property setters once the responses arrive.
        /// </summary>
        public SelectClassTypesViewModel(ClassRuleInfo classRuleInfo) {
            this.classRuleInfo = classRuleInfo;
            this.PopulateList();
            this.DeleteCommand = new DelegateCommand<ClassRuleClassTypes>(Delete);
            ClassTypes = new ObservableCollection<ClassType>();
        }
        /// <summary>
        /// Expects ClassTypes to be filled already, since it only removes entries from it;
        /// PopulateList calls it after assigning the list.
        /// </summary>
        public void ViewLoaded()
        {
            long courseId = ApplicationData.Instance.SelectedCourse.ID;
            long classRuleId = classRuleInfo.ID;
            POSDataAccess.GetClassTypeForClassRule(courseId, classRuleId, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The response is handled on the dispatcher because ClassRuleData and
                    // ClassTypes are bound to the UI.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        ClassRuleClassTypesReponse response = JsonConvert.DeserializeObject<ClassRuleClassTypesReponse>(xx.Content);
                        // Any other Status leaves both ClassRuleData and ClassTypes unchanged.
                        if (response.Status == 1)
                        {
                            List<ClassRuleClassTypes> returnData = response.Record;
                            ClassRuleData = returnData;

                            // Matches are gathered first and removed afterwards, because removing
                            // from an ObservableCollection while a foreach is enumerating it
                            // throws InvalidOperationException.
                            List<ClassType> itemsToRemove = new List<ClassType>();

                            // Collect the class types already assigned to this class rule
                            foreach (ClassType classType in ClassTypes)
                            {
                                foreach (ClassRuleClassTypes classRuleData in ClassRuleData)
                                {
                                    // Example: with ClassTypes holding IDs 1, 2 and 3 and one link
                                    // whose ClassTypeId is 2, only type 2 is removed, leaving 1
                                    // and 3 selectable.
                                    if (classType.ID == classRuleData.ClassTypeId)
                                    {
                                        itemsToRemove.Add(classType);
                                        break; // Found a match, no need to check further
                                    }
                                }
                            }
                            // Remove the assigned class types from the selectable list
                            foreach (ClassType item in itemsToRemove)
                            {
                                ClassTypes.Remove(item);
                            }
                        }
                    }));
                }
            });
        }

        public void PopulateList() {
            long courseId = ApplicationData.Instance.SelectedCourse.ID;
            bool status = true;
            // Sends the course ID with a status flag of true; the response Status is not checked
            // here, unlike the other calls.
            POSDataAccess.GetClassTypeSettings(courseId, status, (xx) => {
                try {
                    if (xx.StatusCode == HttpStatusCode.OK) {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                            try {
                                ClassTypeResponse response = JsonConvert.DeserializeObject<ClassTypeResponse>(xx.Content);
                                // A new collection replaces the old one, so the bound list is
                                // rebuilt from the server on each refresh rather than patched.
                                ClassTypes = new ObservableCollection<ClassType>(response.Record.Settings.Where(f => !f.IsArchived));
                                // Runs only after the fresh list is set, so linked types are
                                // filtered out of the current data.
                                ViewLoaded();
                            } 
                            catch(Exception exp) {
                                System.Windows.Forms.MessageBox.Show(exp.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            }
                        }));
                    }
                }
                catch(Exception exp) {
                    System.Windows.Forms.MessageBox.Show(exp.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            });
        }

        /// <summary>
        /// Bound through DeleteCommand, which passes the link to remove; its ID, not the class type
        /// ID, is what gets deleted.
        /// </summary>
        public void Delete(object obj) {
            POSDataAccess.DeleteClassTypes((obj as ClassRuleClassTypes).ID, (xx) => {
                if (xx.StatusCode == HttpStatusCode.OK) {
                    // This callback does not use the dispatcher; PopulateList queues its own
                    // collection updates.
                    ClassRuleClassTypesReponse res = JsonConvert.DeserializeObject<ClassRuleClassTypesReponse>(xx.Content);
                    if (res.Status == 1) {
                        this.PopulateList();
                    }
                }
            });
        }

        public void Save() {
            // Posts an anonymous object holding the course, rule and chosen class type IDs, which
            // the data layer serializes.
            POSDataAccess.SaveClassTypes(new {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                ClassRuleId = classRuleInfo.ID,
                ClassTypeId = SelectedClassType.ID
            }, (xx) => {
                if (xx.StatusCode == HttpStatusCode.OK) {
                    ClassRuleClassTypesReponse res = JsonConvert.DeserializeObject<ClassRuleClassTypesReponse>(xx.Content);
                    if (res.Status == 1) {
                        this.PopulateList();
                    }
                }
            });
        }
    }

    /// <summary>
    /// Shared reply shape for fetch, save and delete calls; Status 1 is the only value treated as
    /// success.
    /// </summary>
    public class ClassRuleClassTypesReponse {
        public int Status { get; set; }
        public string Message { get; set; }
        public List<ClassRuleClassTypes> Record { get; set; }
    }

    /// <summary>
    /// One link between a class rule and a class type; ID identifies the link and is used for
    /// deletion.
    /// </summary>
    public class ClassRuleClassTypes {
        public long ID { get; set; }
        public long CourseId { get; set; }
        public long ClassRuleId { get; set; }
        public long ClassTypeId { get; set; }
        public string ClassTypeName { get; set; }
        public bool IsDeleted { get; set; }

    }

    public class ClassRuleClassTypesBindingData {
        public long ID { get; set; }
        public string ClassType { get; set; }

    }
}
