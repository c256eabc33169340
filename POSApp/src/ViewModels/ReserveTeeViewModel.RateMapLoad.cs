/*
 * Loads rate map data for the selected date and the current course, then fills the view model's
 * bound collections on the UI dispatcher. IsBusy is set before the request and cleared once the
 * result is handled or rejected. When the rate map setting is None, LoadRateEvent is raised after
 * the collections are filled.
 */
using Microsoft.Web.WebView2.Wpf;
using Newtonsoft.Json;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.ViewModels
{
    public partial class ReserveTeeViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        public void GetRateMap()
        {
            IsBusy = true;

            POSDataAccess.GetRateMapRatesList(SelectedDate, long.Parse(App.CourseId), (x) =>
            {
                if (x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The old collections are replaced before Status is checked, so a response
                    // with Status other than 1 leaves them all empty.
                    RackRateMapList = new ObservableCollection<RACKRate>();
                    ClassRateMapList = new ObservableCollection<ClassRuleInfo>();
                    ReservationOverrideRackRateList = new ObservableCollection<ReservationRateOverrideRules>();
                    ReservationOverrideClassRateList = new ObservableCollection<ReservationRateOverrideRules>();
                    RackrateSchedulemapList = new ObservableCollection<RackRateSchedule>();
                    ClassrateSchedulemapList = new ObservableCollection<ClassRateSchedule>();

                    var response = JsonConvert.DeserializeObject<RateMapResponse>(x.Content);
                    // Any Status other than 1 stops here, with nothing added and the dispatcher
                    // never invoked.
                    if (response.Status != 1)
                    {
                        IsBusy = false;
                        return;
                    }

                    // BeginInvoke queues the work, so the callback returns before the lists are
                    // filled, and IsBusy stays true until this runs.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        response.Record.RackRatesList.ToList().ForEach(item => { RackRateMapList.Add(item); });
                        response.Record.ClassRatesList.ToList().ForEach(item => { ClassRateMapList.Add(item); });
                        // The override list is split by which id is set: an override with both ids
                        // lands in both lists, and one with neither lands in none.
                        response.Record.ReservationOverrideRatesList.ToList().Where(a => a.RackRateId.HasValue).ToList().ForEach(item => { ReservationOverrideRackRateList.Add(item); });
                        response.Record.ReservationOverrideRatesList.ToList().Where(a => a.ClassRuleId.HasValue).ToList().ForEach(item => { ReservationOverrideClassRateList.Add(item); });

                        var values = response.Record.ClassTypesList.ToList();
                        FilterClassTypes = new ObservableCollection<ClassType>(values);
                        // The placeholder sits at index 0, ahead of the server's class types, and
                        // has only its name set.
                        FilterClassTypes.Insert(0, new ClassType() { ClassTypeName = "Show Rack Rate" });

                        response.Record.RackScheduleRatemapList.ToList().ForEach(item => { RackrateSchedulemapList.Add(item); });
                        response.Record.ClassScheduleRatemapList.ToList().ForEach(item => { ClassrateSchedulemapList.Add(item); });

                        if (ApplicationData.Instance.RateMap == RateMap.None)
                        {
                            LoadRateEvent?.Invoke(this, new LoadEventArgs());
                        }
                        IsBusy = false;
                    }));
                }
                else
                {
                    // A non-OK HTTP status leaves the existing collections untouched.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Reruns the full load, which replaces every collection again.
        /// </summary>
        void RefreshRateMap()
        {
            GetRateMap();
        }
    }
}
