/*
 * Loads and shows a paged list of change-log entries for one tee record, which is a booking, a
 * blocked slot, a group booking or a shotgun booking, and marks which fields each entry changed.
 * The constructor works out the record id and record type string from the passed object and then
 * calls LoadData. LoadData builds a request from SelectedProduct, RecordType, SelectedLogList and
 * CurrentPage and passes it to PopulateData. On an OK reply, PopulateData merges the returned page
 * into ChangeLogs on the UI dispatcher, fills in user names, updates paging and runs
 * GenerateChangeLogDiff. Filter and clear restart at page 1, and checkbox toggles maintain the
 * filter list that each request sends.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Drawing.Imaging;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using RestSharp;


namespace POSApp.ViewModels
{
    /// <summary>
    /// Holds one change as a type name with its old and new value as text.
    /// </summary>
    public class ChangeLogDetails
    {
        public string ChangeType { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
    }

    /// <summary>
    /// NonShared makes MEF create a new instance for each import, so paging and filter state belong
    /// to one view.
    /// </summary>
    [Export(typeof(ChangeLogTeeBookingViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class ChangeLogTeeBookingViewModel : ViewModelBase
    {
        /// <summary>
        /// Picks how the constructor reads the passed object and which record type string is sent:
        /// GF_TeeBooking, GF_TeeBlockedSlot, GF_TeeGroupBooking or GF_ShotGun.
        /// </summary>
        public enum ChangeLogSource
        {
            TeeBooking = 0,
            TeeBlockedSlot = 1,
            TeeGroupBooking = 2,
            ShotGunBooking = 3,
        }

        private ObservableCollection<ChangeLogType> changeLogTypes;
        private InventoryType selectedInventoryType;
        /// <summary>
        /// Filter names sent as ChangeLogList with every request. It holds name-only copies,
        /// separate from the ChangeLogTypes items, and is filled by OnLogCheckBox and reset by
        /// OnClearSearch.
        /// </summary>
        private List<ChangeLogType> SelectedLogList = new List<ChangeLogType>();
        private TeeBooking selectedProduct;
        /// <summary>
        /// Starts at 1, so the first LoadData asks for page 1 and PopulateData begins with an empty
        /// list.
        /// </summary>
        private int _currentPage = 1;
        private int _totalPages;
        private ObservableCollection<RecordChangelog> changeLogs;

        private bool _shouldScrollToTop;

        public ObservableCollection<ChangeLogType> ChangeLogTypes
        {
            get { return this.changeLogTypes; }
            set
            {
                this.changeLogTypes = value;
                this.RaisePropertyChanged("ChangeLogTypes");
            }
        }

        public InventoryType SelectedInventoryType
        {
            get { return this.selectedInventoryType; }
            set
            {
                this.selectedInventoryType = value;
                this.RaisePropertyChanged("SelectedInventoryType");

            }
        }
        public TeeBooking SelectedProduct
        {
            get { return this.selectedProduct; }
            set
            {
                this.selectedProduct = value;
                this.RaisePropertyChanged("SelectedProduct");

            }
        }
        public string RecordType { get; }
        public Visibility NextButtonVisibility
        {
            get
            {
                return this.GetPropertyValue<Visibility>("NextButtonVisibility");
            }
            set
            {
                this.SetPropertyValue<Visibility>(value, "NextButtonVisibility");

            }
        }
        public Visibility PreviousButtonVisibility
        {
            get
            {
                return this.GetPropertyValue<Visibility>("PreviousButtonVisibility");
            }
            set
            {
                this.SetPropertyValue<Visibility>(value, "PreviousButtonVisibility");

            }
        }
        public int CurrentPage
        {
            get { return this._currentPage; }
            set
            {
                this._currentPage = value;

                // Visibility is recomputed against whatever TotalPages holds at that moment; for
                // example, with TotalPages 3 and CurrentPage 3, Next is collapsed and Previous is
                // visible.
                this.NextButtonVisibility = this.CurrentPage == this.TotalPages ? Visibility.Collapsed : Visibility.Visible;
                this.PreviousButtonVisibility = this.CurrentPage == 1 ? Visibility.Collapsed : Visibility.Visible;

                this.RaisePropertyChanged("CurrentPage");
            }
        }


        /// <summary>
        /// Setting this does not refresh button visibility, which is why PopulateData sets it
        /// before CurrentPage.
        /// </summary>
        public int TotalPages
        {
            get { return this._totalPages; }
            set
            {
                this._totalPages = value;
                this.RaisePropertyChanged("TotalPages");
            }
        }

        public ObservableCollection<RecordChangelog> ChangeLogs
        {
            get { return this.changeLogs; }
            set
            {
                this.changeLogs = value;
                this.RaisePropertyChanged("ChangeLogs");
            }
        }
        /// <summary>
        /// Set to true whenever the list restarts from page 1 or is replaced, so the bound view can
        /// jump to the top.
        /// </summary>
        public bool ShouldScrollToTop
        {
            get { return _shouldScrollToTop; }
            set
            {
                _shouldScrollToTop = value;
                RaisePropertyChanged("ShouldScrollToTop");
            }
        }

        public ICommand CheckedChangeLogCommand { get; set; }
        public ICommand ChangeDetailsCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand NextPageCommand { get; set; }
        public ICommand PreviousPageCommand { get; set; }


        public ChangeLogTeeBookingViewModel(Object obj, ChangeLogSource source)
        {
            this.CheckedChangeLogCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<Object>(this.OnLogCheckBox);
            this.ChangeDetailsCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<Object>(this.OnChangeDetailsCommandPopUp);
            this.FilterCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<Object>(this.OnFilter);
            this.ClearSearchCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<Object>(this.OnClearSearch);
            this.NextPageCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(NextPageCommandHandler);
            this.PreviousPageCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(PreviousPageCommandHandler);


            PopulateChangeLogType();
            // A JSON round-trip copy of obj. Each case that resolves replaces it with a TeeBooking
            // that carries only the id. A case that returns early keeps this copy, leaves
            // RecordType null and never loads data.
            this.SelectedProduct = JsonConvert.DeserializeObject<TeeBooking>(JsonConvert.SerializeObject(obj));
            switch (source)
            {
                case ChangeLogSource.TeeBooking:

                    // A plain booking arrives as a customAppt, and its TeeBookingId is the record
                    // id.
                    var appointment = obj as customAppt;
                    if (appointment is null)
                    {
                        return;
                    }
                    this.SelectedProduct = new TeeBooking()
                    {
                        teeBookingId = appointment.TeeBookingId
                    };
                    this.RecordType = "GF_TeeBooking";
                    break;

                case ChangeLogSource.TeeGroupBooking:

                    var slot = obj as TeeBlockSlot;

                    // Searches the cached bookings for the date for the group booking that owns
                    // this slot, so the record id is the group's ID rather than the slot's.
                    var groupBooking = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookings.Where(x => x.TeeGroupBookingSlots.Where(y => y.ID == slot.Id).Count() > 0).FirstOrDefault();
                    if (slot is null)
                    {
                        return;
                    }
                    this.SelectedProduct = new TeeBooking()
                    {
                        teeBookingId = Convert.ToInt32(groupBooking.ID)
                    };
                    this.RecordType = "GF_TeeGroupBooking";
                    break;

                case ChangeLogSource.TeeBlockedSlot:

                    // A blocked slot is its own record, so the slot Id is used directly.
                    var blockedSlot = obj as TeeBlockSlot;
                    if (blockedSlot is null)
                    {
                        return;
                    }
                    this.SelectedProduct = new TeeBooking()
                    {
                        teeBookingId = Convert.ToInt32(blockedSlot.Id)
                    };
                    this.RecordType = "GF_TeeBlockedSlot";
                    break;

                case ChangeLogSource.ShotGunBooking:
                    var Slot = obj as TeeBlockSlot;

                    if (Slot is null)
                    {
                        return;
                    }
                    var shotGunBookingSlots = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeShotGunBookingSlots.FirstOrDefault(x => x.Id == Slot.Id);

                    // Finds the shotgun booking whose slot list contains this slot's Id; if none
                    // matches, a message is shown and nothing loads.
                    var shotgunBooking = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeShotGunBookings.FirstOrDefault(x => x.TeeShotGunBookingSlots.Any(y => y.Id == Slot.Id));

                    if (shotgunBooking is null)
                    {
                        MessageBox.Show("No TeeBooking Found");
                        return;
                    }
                    this.SelectedProduct = new TeeBooking()
                    {
                        teeBookingId = Convert.ToInt32(shotgunBooking.Id)
                    };
                    this.RecordType = "GF_ShotGun";
                    break;
            }
            // Reached only when one of the cases resolved a record.
            this.LoadData();
        }

        /// <summary>
        /// Rebuilds the filter list with new, unselected items, which clears the checkboxes bound
        /// to it. "All" must stay first because OnLogCheckBox compares against the first entry.
        /// </summary>
        public void PopulateChangeLogType()
        {
            this.ChangeLogTypes = new ObservableCollection<ChangeLogType>();
            this.ChangeLogTypes.Add(new ChangeLogType() { Name = "All" });
            this.ChangeLogTypes.Add(new ChangeLogType() { Name = "Refund" });
            this.ChangeLogTypes.Add(new ChangeLogType() { Name = "Sale" });
            this.ChangeLogTypes.Add(new ChangeLogType() { Name = "Void" });
            this.ChangeLogTypes.Add(new ChangeLogType() { Name = "ACHPaymentFailed" });
            this.ChangeLogTypes.Add(new ChangeLogType() { Name = "InventoryEdited" });
            this.ChangeLogTypes.Add(new ChangeLogType() { Name = "InventoryAudit" });
            this.ChangeLogTypes.Add(new ChangeLogType() { Name = "InventoryReceived" });

        }

        /// <summary>
        /// The caller must set CurrentPage first. On page 1 the list is cleared so the results
        /// replace it, and on later pages the results are appended. An Unauthorized reply logs out,
        /// and other non-OK statuses are ignored.
        /// </summary>
        public void PopulateData(RequstChangelog Requestbody)
        {
            if (CurrentPage == 1)
            {
                ChangeLogs = null;
                ShouldScrollToTop = true;
            }
            POSDataAccess.GetRecordChangelogforInventry(Requestbody, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The reply callback may run off the UI thread, and the bound
                    // ObservableCollection must be changed on the dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var data = JsonConvert.DeserializeObject<RecordChangelogResponseBody>(xx.Content);

                        if (data.Record != null)
                        {
                            if (this.ChangeLogs == null)
                            {
                                ChangeLogs = new ObservableCollection<RecordChangelog>();
                            }
                            // Appends this page's entries after any already shown.
                            ChangeLogs.AddRange(data.Record.RecordChangelog);

                            // Walks the whole collection, not just the new page, so earlier
                            // entries are resolved again. ChangedBy stays null when no user
                            // matches or the user list is null.
                            foreach (var item in ChangeLogs)
                            {
                                if (item.ChangedById.HasValue)
                                {
                                    item.ChangedBy = ApplicationData.Instance.CourseUserList?.Where(w => w.ID == item.ChangedById).FirstOrDefault()?.FullName;
                                }
                            }
                            // TotalPages is set before CurrentPage so the CurrentPage setter
                            // computes button visibility against the new total; for example, Page
                            // 2 of TotalPages 2 collapses Next.
                            TotalPages = data.TotalPages;
                            CurrentPage = data.Page;

                            // The diff is recomputed for every entry in the list, including
                            // earlier pages.
                            GenerateChangeLogDiff();
                        }
                    }));


                }
            });
        }

        /// <summary>
        /// Sends CurrentPage as it stands with a fixed page size of 50, so the paging handlers
        /// change CurrentPage before calling this.
        /// </summary>
        public void LoadData()
        {
            int? pageSize = 50;
            var Requestbody = new RequstChangelog()
            {
                recordId = this.SelectedProduct.teeBookingId,
                recordType = this.RecordType,
                ChangeLogList = this.SelectedLogList,
                CurrentPage = CurrentPage,
                pageSize = pageSize
            };
            PopulateData(Requestbody);
        }


        private void OnChangeDetailsCommandPopUp(Object obj)
        {
            var popup = new POSApp.DialogWindows.ChangeLogTeeBookingChangeDetailsPopUp(obj);
            popup.Owner = Application.Current.MainWindow;
            popup.ShowDialog();
        }

        private void OnFilter(Object obj)
        {
            int? pageSize = 50;
            // Resetting to page 1 makes PopulateData clear the list, so the filtered results
            // replace what was shown.
            CurrentPage = 1;
            var Requestbody = new RequstChangelog()
            {
                recordId = this.SelectedProduct.teeBookingId,
                recordType = this.RecordType,
                ChangeLogList = this.SelectedLogList,
                CurrentPage = 1,
                pageSize = pageSize
            };
            PopulateData(Requestbody);
        }

        private void OnClearSearch(Object obj)
        {
            // The list is replaced before the request is built so the request carries no filter.
            SelectedLogList = new List<ChangeLogType>();
            int? pageSize = 50;
            CurrentPage = 1;
            ShouldScrollToTop = true;
            var Requestbody = new RequstChangelog()
            {
                recordId = this.SelectedProduct.teeBookingId,
                recordType = this.RecordType,
                ChangeLogList = this.SelectedLogList,
                CurrentPage = CurrentPage,
                pageSize = pageSize
            };
            PopulateData(Requestbody);
            // Runs after the request so the checkboxes are cleared to match the empty filter.
            this.PopulateChangeLogType();
        }

        /// <summary>
        /// Compares each entry's old JSON (Record) with its new JSON (ChangedRecord) and stores the
        /// changed property names, comma-separated, in RecordDifference. Entries without a
        /// ChangedRecord are left unchanged. For example, old {"Name":"A","Qty":1,"ModifyDate":"x"}
        /// and new {"Name":"B","Qty":1,"ModifyDate":"y"} give "Name".
        /// </summary>
        private void GenerateChangeLogDiff()
        {
            foreach (var changeLog in ChangeLogs)
            {
                if (changeLog.ChangedRecord != null)
                {
                    // A missing old record is treated as an empty object and written back onto the
                    // entry, which sends creation entries into the branch that lists all new
                    // properties.
                    if (changeLog.Record == null)
                        changeLog.Record = "{}";

                    JObject oldUpdatedRecord = JsonConvert.DeserializeObject<JObject>(changeLog.Record);
                    JObject newUpdatedRecord = JsonConvert.DeserializeObject<JObject>(changeLog.ChangedRecord);

                    if (!JToken.DeepEquals(oldUpdatedRecord, newUpdatedRecord))
                    {

                        List<string> list = new List<string>();

                        // An old key is listed only when it also exists in the new record, its
                        // value differs, it is not ModifyDate in any letter case and the new
                        // value's text is not empty. Properties that appear only in the new record
                        // are ignored here.
                        foreach (KeyValuePair<string, JToken> kvp in oldUpdatedRecord)
                        {
                            JProperty jp = newUpdatedRecord.Property(kvp.Key);
                            if (jp != null &&
                                !JToken.DeepEquals(kvp.Value, jp.Value) &&
                                kvp.Key.ToLower() != "modifydate" &&
                                !string.IsNullOrEmpty(jp.Value.ToString()))
                            {
                                list.Add(kvp.Key);
                            }
                        }

                        // When the old record was empty, each new property with a meaningful value
                        // is listed; for example, new {"Qty":0,"Name":"A"} gives "Name".
                        if (!oldUpdatedRecord.Properties().Any())
                        {
                            foreach (KeyValuePair<string, JToken> kvp in newUpdatedRecord)
                            {
                                if (kvp.Key.ToLower() != "modifydate" && IsMeaningfulValue(kvp.Value))
                                {
                                    list.Add(kvp.Key);
                                }
                            }
                        }

                        changeLog.RecordDifference = string.Join(",", list);
                    }

                    else
                    {
                        // Identical records get an empty difference rather than keeping an earlier
                        // value.
                        changeLog.RecordDifference = string.Empty;

                    }
                }

            }
        }

        /// <summary>
        /// Null, empty strings, empty arrays and objects, and numbers equal to zero count as not
        /// meaningful. Booleans, including false, dates and other types count as meaningful.
        /// </summary>
        private bool IsMeaningfulValue(JToken value)
        {
            if (value == null || value.Type == JTokenType.Null)
                return false;

            // Check for strings
            if (value.Type == JTokenType.String)
                return !string.IsNullOrEmpty(value.ToString());

            // Check for arrays
            if (value.Type == JTokenType.Array)
                return value.Any();

            // Check for objects
            if (value.Type == JTokenType.Object)
                return value.HasValues;

            // Check for numbers
            if (value.Type == JTokenType.Integer || value.Type == JTokenType.Float)
                return value.ToObject<decimal>() != 0;

            // Anything else, we consider meaningful by default
            return true;
        }

        /// <summary>
        /// Runs after the checkbox has already flipped IsSelected. Checking "All" unchecks it again
        /// and adds nothing, because an empty filter means all types. Other names are added as
        /// copies, and unchecking removes the first copy with that name, which removes nothing for
        /// "All". Toggling does not reload; the filter is sent only by Filter or by paging.
        /// </summary>
        private void OnLogCheckBox(Object obj)
        {

            ChangeLogType selected = obj as ChangeLogType;
            if (selected.IsSelected)
            {
                if (ChangeLogTypes.FirstOrDefault().Name == selected.Name)
                {
                    selected.IsSelected = false;
                }
                else
                {
                    this.SelectedLogList.Add(new ChangeLogType() { Name = selected.Name });
                }

            }
            else
            {
                this.SelectedLogList.Remove(SelectedLogList.FirstOrDefault(s => s.Name == selected.Name));
            }

        }


        /// <summary>
        /// These two guards keep the page within 1..TotalPages. Next appends the requested page to
        /// the list already shown; Previous shows the requested page on its own.
        /// </summary>
        public void PreviousPageCommandHandler()
        {
            if (CurrentPage > 1)
            {
                CurrentPage = CurrentPage - 1;
                // PopulateData clears the list only on page 1, so the handler clears it here to
                // make the earlier page replace the list.
                ChangeLogs = null;
                ShouldScrollToTop = true;
                LoadData();
            }
        }

        public void NextPageCommandHandler()
        {
            if (CurrentPage < TotalPages)
            {
                CurrentPage = CurrentPage + 1;
                // ChangeLogs is kept, so the reply for the next page is added after the rows
                // already shown.
                LoadData();
            }
        }
    }

}
