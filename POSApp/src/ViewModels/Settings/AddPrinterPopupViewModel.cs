/*
 * View model for a popup that adds or edits one printer entry for the currently selected club. The
 * constructor that takes a PrintTab switches to edit mode and fetches that printer through
 * POSDataAccess.EditPrinter to fill Title, Tag, MacAddress and BuzzOnPrinting; the other
 * constructor starts in add mode. SaveCommand checks the three text fields, builds a PrintTab with
 * the existing Id (or 0) and sends it through AddUpdatePrinter, raising AfterAddPrinter when the
 * server reports Status 1 with a record. ViewLoadedCommand loads the club's non-deleted printers
 * into PrinterTabList. IsSaveEnable is cleared when a save starts and set back on validation,
 * request, non-1 status and exception failures so the user can retry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Common;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using POSApp.DialogWindows.Settings;
using RestSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported by its own type so a MEF container can supply it; EventAggregator is also marked
    /// for import, though both constructors assign it directly.
    /// </summary>
    [Export(typeof(AddPrinterPopupViewModel))]
    public class AddPrinterPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Both commands are created in InitCommand, which each constructor calls.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        private AddPrinterPopupView addPrinterPopupView1 = null;

        #region [Properties]
        private string screenTitle;

        public string ScreenTitle
        {
            get { return screenTitle; }
            set
            {
                screenTitle = value;
                RaisePropertyChanged("ScreenTitle");
            }
        }

        /// <summary>
        /// Replaced with a new collection whenever data is loaded, so bindings receive a property
        /// change rather than item edits.
        /// </summary>
        private ObservableCollection<PrintTab> printerTabList;
        public ObservableCollection<PrintTab> PrinterTabList
        {
            get { return printerTabList; }
            set
            {
                printerTabList = value;
                RaisePropertyChanged("PrinterTabList");
            }
        }

        private PrintTab printerobj;
        public PrintTab Printerobj
        {
            get { return printerobj; }
            set
            {
                printerobj = value;
                RaisePropertyChanged("Printerobj");
            }
        }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Starts true so the save button is usable before the first attempt; OnSaveCommand clears
        /// it for the length of a request.
        /// </summary>
        private bool isSaveEnable = true;

        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set
            {
                isSaveEnable = value;
                RaisePropertyChanged("IsSaveEnable");
            }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        private string title;

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }
        private string tag;

        public string Tag
        {
            get { return tag; }
            set
            {
                tag = value;
                RaisePropertyChanged("Tag");
            }
        }
        private bool isDeleted;

        public bool IsDeleted
        {
            get { return isDeleted; }
            set
            {
                isDeleted = value;
                RaisePropertyChanged("IsDeleted");
            }
        }
        private string macAddress;

        public string MacAddress
        {
            get { return macAddress; }
            set
            {
                macAddress = value;
                RaisePropertyChanged("MacAddress");
            }
        }

        private bool isEditMode;

        /// <summary>
        /// The title change is queued on the UI dispatcher, so ScreenTitle updates only after the
        /// current UI work finishes. The edit constructor never sets ScreenTitle itself, so this
        /// queued call is what shows "EDIT PRINTER" there.
        /// </summary>
        public bool IsEditMode
        {
            get { return isEditMode; }
            set
            {
                isEditMode = value;

                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (isEditMode)
                    {
                        ScreenTitle = "EDIT PRINTER";
                    }
                    else
                    {
                        ScreenTitle = "ADD PRINTER";
                    }
                }));


                RaisePropertyChanged("IsEditMode");
            }
        }

        private List<PrintTab> printers;
        public List<PrintTab> Printers
        {
            get { return printers; }
            set
            {
                printers = value;
                RaisePropertyChanged("Printers");
            }
        }

        /// <summary>
        /// Nullable and false by default; LoadOnEdit turns a null from the server back into false.
        /// </summary>
        private bool? buzzOnPrinting = false;

        public bool? BuzzOnPrinting
        {
            get { return buzzOnPrinting; }
            set
            {
                buzzOnPrinting = value;
                RaisePropertyChanged("BuzzOnPrinting");
            }
        }
        #endregion

        #region [Constructor Load function]
        /// <summary>
        /// Add mode: IsEditMode stays false and the list starts empty, so nothing is fetched until
        /// the view loads.
        /// </summary>
        public AddPrinterPopupViewModel(AddPrinterPopupView addPrinterPopupView, IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            this.PrinterTabList = new ObservableCollection<PrintTab>();
            InitCommand();
            this.ScreenTitle = "ADD PRINTER";
        }
        /// <summary>
        /// Edit mode: LoadOnEdit starts the server fetch before InitCommand creates the commands,
        /// but both happen before the constructor returns.
        /// </summary>
        public AddPrinterPopupViewModel(PrintTab obj, IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            this.PrinterTabList = new ObservableCollection<PrintTab>();
            if (obj != null)
            {
                Printerobj = obj;
                if (Printerobj != null)
                {
                    this.LoadOnEdit(this.Printerobj);
                }
            }
            InitCommand();
        }
        #endregion

        #region [Event and Command]
        /// <summary>
        /// Raised with a null sender and null arguments, and only after a save that returns Status
        /// 1 and a non-null Record.
        /// </summary>
        public event EventHandler AfterAddPrinter;
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            SaveCommand = new DelegateCommand(OnSaveCommand);
        }
        private void OnSaveCommand()
        {
            try
            {
                IsSaveEnable = false;
                // Checks run in the order Title, Tag, MacAddress; the first empty one shows a
                // message, re-enables save and stops. A value of only spaces passes, since only
                // null and empty are rejected.
                if (string.IsNullOrEmpty(this.Title))
                {

                    MessageBox.Show("Please Enter Title");
                    IsSaveEnable = true;
                    return;
                }
                if (string.IsNullOrEmpty(this.Tag))
                {
                    MessageBox.Show("Please Enter Tag");
                    IsSaveEnable = true;
                    return;
                }
                if (string.IsNullOrEmpty(this.MacAddress))
                {
                    MessageBox.Show("Please Enter MacAddress");
                    IsSaveEnable = true;
                    return;
                }
                PrintTab oj = new PrintTab();
                // The same AddUpdatePrinter call serves both modes: an edit reuses the loaded
                // printer's Id, and add mode sends 0.
                oj.Id = Printerobj != null ? Printerobj.Id : 0;
                // Exceptions raised while building the request, such as a missing selected course,
                // land in the catch below, which re-enables save.
                oj.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                oj.Title = Title;
                oj.Tag = this.Tag;
                oj.MacAddress = this.MacAddress;
                oj.IsDeleted = IsDeleted;
                oj.BuzzOnPrinting = BuzzOnPrinting;





                IsBusy = true;
                // On 401 the user is logged out and the method returns without resetting IsBusy or
                // IsSaveEnable. An OK response is handled on the dispatcher. Any other status
                // shows the generic error and resets both flags.
                POSDataAccess.AddUpdatePrinter(oj, xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                            JObject jObject = JObject.Parse(xx.Content);
                            // Status is read from the raw JSON as a long, separately from the
                            // typed response. For content like {"Status":1,"Message":"Saved"} the
                            // alert shows "Saved" and the success branch runs; any other status
                            // goes to HandleResponseMessage and re-enables save.
                            var Status = long.Parse(jObject.SelectToken("Status").Value<JValue>().ToString());
                            var Message = jObject.SelectToken("Message").Value<JValue>().ToString();
                            if (Status == 1)
                            {
                                AlertManager.ShowAlert(Message);
                            }
                            else
                            {
                                HandleResponseMessage(Message);
                            }
                            if (Status == 1)
                            {
                                // The body is deserialized a second time into the typed response.
                                // The local printers list is never used further, so only the null
                                // check on Record decides whether AfterAddPrinter fires.
                                // IsSaveEnable stays false after success, which keeps the button
                                // disabled.
                                var Response = JsonConvert.DeserializeObject<PrintTabResponse>(xx.Content);
                                var printers = new List<PrintTab>();
                                if (Response.Record != null)
                                {
                                    printers = Response.Record.printerTab.ToList();
                                    if (AfterAddPrinter != null)
                                    {
                                        AfterAddPrinter.Invoke(null, null);
                                    }
                                }
                                IsBusy = false;
                                return;
                            }
                            else
                            {
                                IsSaveEnable = true;
                            }

                            IsBusy = false;
                        }));
                        return;
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                        IsBusy = false;
                        IsSaveEnable = true;
                    }

                });

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Stop);
                IsSaveEnable = true;
            }

        }
        /// <summary>
        /// The parameter is the printer being edited; only its Id is sent. IsBusy is never set true
        /// here, but the OK path clears it.
        /// </summary>
        private void LoadOnEdit(PrintTab userId)
        {
            this.IsEditMode = true;
            IsSaveEnable = true;
            try
            {
                POSDataAccess.EditPrinter(userId.Id, xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                            // The parsed JObject is not read; the typed deserialization below
                            // supplies all values.
                            JObject jObject = JObject.Parse(xx.Content);

                            var Response = JsonConvert.DeserializeObject<PrintTabResponse>(xx.Content);
                            var printer = Response.Record;
                            // Printers and PrinterTabList both take the returned printerTab list,
                            // and the form fields are copied from its first entry.
                            Printers = Response.Record.printerTab.ToList();
                            PrinterTabList = new ObservableCollection<PrintTab>(Response.Record.printerTab.ToList());
                            this.Title = Printers.FirstOrDefault().Title;
                            this.Tag = Printers.FirstOrDefault().Tag;
                            this.MacAddress = Printers.FirstOrDefault().MacAddress;
                            // A null from the server becomes false, so BuzzOnPrinting is never
                            // null after an edit load.
                            this.BuzzOnPrinting = Printers.FirstOrDefault().BuzzOnPrinting == null ? false : Printers.FirstOrDefault().BuzzOnPrinting;

                        }));
                        return;
                    }
                    else
                    {
                        // A non-OK, non-401 response shows the generic error and resets the flags.
                        // Exceptions thrown later inside the dispatcher callback are outside this
                        // try.
                        HandleUnprocessableResponseErrorMessage(true);
                        IsBusy = false;
                        IsSaveEnable = true;
                    }

                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Stop);

                IsSaveEnable = true;
            }
        }
        /// <summary>
        /// Called through ViewLoadedCommand. IsBusy clears as soon as any response arrives. Non-OK
        /// responses are ignored without a message.
        /// </summary>
        public void OnViewLoaded()
        {
            this.IsBusy = true;
            POSDataAccess.GetPrinterData(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                this.IsBusy = false;

                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var Response = JsonConvert.DeserializeObject<PrintTabResponse>(xx.Content);
                    // Uses the typed Status field. Status 0 shows the server message and leaves
                    // the current list as it is.
                    if (Response.Status == 0)
                    {
                        AlertManager.ShowAlert(Response.Message);
                        return;
                    }
                    if (Response.Record.printerTab != null)
                    {
                        // Entries flagged as deleted are left out. The collection is replaced
                        // empty first, so the view sees one property change and then one add
                        // notification per printer.
                        var printers = Response.Record.printerTab.Where(x => x.IsDeleted == false).ToList();
                        PrinterTabList = new ObservableCollection<PrintTab>();
                        foreach (var xc in printers.ToList())
                        {
                            this.PrinterTabList.Add(xc);
                        }
                    }
                    else
                    {
                        // A missing printerTab is reported with the server message, and the
                        // current list stays unchanged.
                        AlertManager.ShowAlert(Response.Message);
                        return;
                    }
                }



            });
        }
        #endregion

    }
}
