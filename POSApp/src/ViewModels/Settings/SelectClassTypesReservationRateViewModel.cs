/*
 * Lets the user attach class types to one reservation class rule. On construction it fetches the
 * course's class type settings and keeps the non-archived ones in ClassTypes. It then asks the
 * server which class types the rule already has and removes those, so the list offers only
 * unlinked types. Choosing an item through SelectedClassType saves a link, and Delete removes one
 * by its link ID; after either succeeds, the whole fetch-and-filter sequence runs again. Server
 * replies arrive through callbacks, and list changes are posted to the WPF dispatcher.
 */
using Microsoft.Practices.Prism.Commands;
using MvvmValidation;
using Newtonsoft.Json;
using POSApp.Data;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Events;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;



namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported to MEF by its concrete type; NonShared gives every import its own instance, so no
    /// state is shared between imports.
    /// </summary>
    [Export(typeof(SelectClassTypesReservationRateViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SelectClassTypesReservationRateViewModel : ViewModelBase, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        public void OnImportsSatisfied()
        {
        }

        public ICommand DeleteCommand { get; }

        public ICommand ViewLoadedCommand { get; }

        public ObservableCollection<ClassType> ClassTypes 
        {
            get => GetPropertyValue<ObservableCollection<ClassType>>();
            set => SetPropertyValue(value);
        }

        private ReservationClassRuleInfo reservationClassRuleInfo;
        /// <summary>
        /// Starts the asynchronous load first. The empty collection assigned afterwards gives
        /// bindings a non-null list until the dispatched reply replaces it.
        /// </summary>
        public SelectClassTypesReservationRateViewModel(ReservationClassRuleInfo reservationClassRuleInfo)
        {
            this.reservationClassRuleInfo = reservationClassRuleInfo;

            PopulateList();
            DeleteCommand = new DelegateCommand<ClassRuleClassTypes>(Delete);
            ClassTypes = new ObservableCollection<ClassType>();
        }

        public void ViewLoaded()
        {
            // Fetches the class types linked to this rule for the selected course. It filters
            // ClassTypes, so it only has an effect once PopulateList has filled that list, which
            // is why PopulateList calls it right after the assignment.
            POSDataAccess.GetClassTypeForClassRule(ApplicationData.Instance.SelectedCourse.ID, reservationClassRuleInfo.ID,  (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var resp = JsonConvert.DeserializeObject<ClassRuleClassTypesReponse>(xx.Content);
                        if (resp.Status == 1)
                        {
                            var data = resp.Record;
                            ClassRuleData = data;

                            // Matches are gathered first and removed in a second loop, because
                            // removing from ClassTypes while enumerating it would throw. Example:
                            // ClassTypes IDs 1, 2, 3 and a linked ClassTypeId of 2 leave 1 and 3.
                            List<ClassType> classtype = new List<ClassType>();
                            foreach (var res in ClassTypes)
                            {
                                foreach (var r in ClassRuleData)
                                {
                                    if (res.ID == r.ClassTypeId)
                                    {
                                        classtype.Add(res);
                                        break;
                                    }
                                }
                            }
                            foreach (var t in classtype)
                            {
                                ClassTypes.Remove(t);
                            }
                        }
                    }));
                }
            });
        }

        public void PopulateList()
        {
            long CourseID = ApplicationData.Instance.SelectedCourse.ID;
            bool FetchAll = true;
            POSDataAccess.GetClassTypeSettings(CourseID, FetchAll, (xx) =>
            {
                try
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The collection swap is posted to the UI thread. The inner catch is
                        // needed because exceptions inside the posted action happen later and are
                        // not caught by the outer try.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                var resp = JsonConvert.DeserializeObject<ClassTypeResponse>(xx.Content);
                                // Archived class types are dropped here, before the already linked
                                // ones are filtered out by ViewLoaded.
                                ClassTypes = new ObservableCollection<ClassType>(resp.Record.Settings.Where(f => !f.IsArchived).ToList());
                                ViewLoaded();
                            }
                            catch (Exception ex)
                            {
                                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            }
                        }));
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            });
        }

        private ClassType selectedClassType = null;
        public ClassType SelectedClassType
        {
            get
            {
                return selectedClassType;
            }
            set
            {
                
                selectedClassType = value;
                // Only a non-null selection saves, so clearing the selection sends nothing to the
                // server.
                if (SelectedClassType != null)
                {
                    Save();
                }
                
                RaisePropertyChanged("SelectedClassType");
            }
        }

        public void Delete(object obj)
        {
            // obj must be a ClassRuleClassTypes link; any other value makes the cast null, and
            // reading ID then throws. A non-OK status or a Status other than 1 leaves the list
            // unchanged.
            POSDataAccess.DeleteClassTypes((obj as ClassRuleClassTypes).ID, (xx) =>
            {
                if(xx.StatusCode == HttpStatusCode.OK)
                {
                    var resp = JsonConvert.DeserializeObject<ClassRuleClassTypesReponse>(xx.Content);
                    if(resp.Status == 1)
                    {
                        PopulateList();
                    }
                }
            });
        }

        public void Save()
        {
            // Sends the course, rule and selected class type IDs as an anonymous object. On Status
            // 1 the list is rebuilt, so the newly linked type disappears from ClassTypes.
            POSDataAccess.SaveClassTypes(new
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                ClassRuleId = this.reservationClassRuleInfo.ID,
                ClassTypeId = this.SelectedClassType.ID,
            },
            (xx) =>
            {
                if(xx.StatusCode == HttpStatusCode.OK)
                {
                    var resp = JsonConvert.DeserializeObject<ClassRuleClassTypesReponse>(xx.Content);
                    if (resp.Status == 1)
                    {
                        PopulateList();
                    }
                }
            });
        }

        private List<ClassRuleClassTypes> classRuleData;
        /// <summary>
        /// Holds the links returned by the latest ViewLoaded reply; each reply replaces the whole
        /// list.
        /// </summary>
        public List<ClassRuleClassTypes> ClassRuleData
        {
            get => classRuleData;
            set
            {
                classRuleData = value;
                RaisePropertyChanged("ClassRuleData");
            }
        }

        private List<ClassRuleClassTypesBindingData> classRuleBindingData;
        /// <summary>
        /// Only assigning a new list raises the change notification; adding items to the existing
        /// list does not.
        /// </summary>
        public List<ClassRuleClassTypesBindingData> ClassRuleBindingData
        {
            get => classRuleBindingData;
            set
            {
                classRuleBindingData = value;
                RaisePropertyChanged("ClassRuleBindingData");
            }
        }
    }
}
