/*
 * Shows the selected course's class types that are not archived, reusing the archive list's
 * loading and editing from ArchiveClassViewModel through its overrides. The base fetches rows
 * through GetClassTypeSettings and keeps the rows that IsListed accepts. PopulateStatusData
 * relabels the action with Id 5 as Archive, and DoOnActionSelection sends that action to
 * ArchiveClassCommand instead of the base. Archiving asks for confirmation and calls the server,
 * and on a status of 1 runs OnLoadCommand so the list is fetched and filtered again.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The list of the active classes: the archive list's editing, with Add and Archive in place of
    /// restoring.
    /// </summary>
    public class ManageClassViewModel : ArchiveClassViewModel
    {
        public ManageClassViewModel()
        {
            this.ArchiveClassCommand = new DelegateCommand<ClassType>(this.OnArchiveClass);
            this.AddClassTypeCommand = new DelegateCommand(this.AddClassType);
        }

        public ICommand ArchiveClassCommand { get; set; }
        public ICommand AddClassTypeCommand { get; set; }

        /// <summary>
        /// Only the action with Id 5 is taken over here; every other action keeps the base
        /// behaviour.
        /// </summary>
        protected override void DoOnActionSelection()
        {
            if (SelectedActionItem.Id == 5)//Archive
            {
                ArchiveClassCommand.Execute(SelectedClassType);
                return;
            }
            base.DoOnActionSelection();
        }

        /// <summary>
        /// The isActive argument is not forwarded: the request always carries false, and IsListed
        /// then keeps only the rows whose IsArchived is false.
        /// </summary>
        protected override void GetClassTypeSettings(long courseId, bool isActive, Action<IRestResponse> callback)
        {
            POSDataAccess.GetClassTypeSettings(courseId, false, callback);
        }

        /// <summary>
        /// Archived classes are listed on the archive tab, not here.
        /// </summary>
        protected override bool IsListed(ClassType setting)
        {
            return setting.IsArchived == false;
        }

        public override void PopulateStatusData()
        {
            base.PopulateStatusData();
            // First throws if the base list has no entry with Id 5, so the base must keep that
            // entry.
            ActionStatusList.First(x => x.Id == 5).Action = "Archive";
        }

        /// <summary>
        /// A new class starts at the top of the list in edit mode; Save stores it.
        /// </summary>
        private void AddClassType()
        {
            this.ClassTypes.Insert(0, new ClassType
            {
                CourseID = ApplicationData.Instance.SelectedCourse.ID,
                IsReadOnlyModeRow = false
            });
        }

        /// <summary>
        /// A null class, a No answer or a closed dialog stops here before any call. Only OK and
        /// Unauthorized replies are handled; any other status leaves the list unchanged and shows
        /// no alert.
        /// </summary>
        private void OnArchiveClass(ClassType classType)
        {
            if (classType == null)
                return;
            if (MessageBox.Show("Do you want to archive class '" + classType.ClassTypeName + "' ?", "Confirm Archive", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
                return;
            this.IsBusy = true;
            POSDataAccess.DeleteClassTypes(classType.ID, xx =>
            {
                this.IsBusy = false;
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<BaseResponseBody>(xx.Content);
                    // The body is read on the reply thread, while the alert and the reload are
                    // posted to the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        AlertManager.ShowAlert(response.Message);
                        if (response.Status == 1)
                        {
                            // The list is fetched again, so the archived class leaves it.
                            OnLoadCommand.Execute(null);
                        }
                    }), new object[0]);
                }
            });
        }
    }
}
