/*
 * Runs a popup that lists, adds, edits and deletes communication mailers for one entity, keyed by
 * the class, action, entity type and entity id held in the Communicationsmailer template given to
 * the constructor. Each server call sets IsBusy, sends its request through POSDataAccess with a
 * callback, clears IsBusy inside that callback and reads a JSON body whose Status of 1 means
 * success. Adding, deleting and closing the edit window all end in OnLoad, so the grid is
 * refetched from the server rather than patched locally. The view passed to the constructor is the
 * window that OnClose closes.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Views;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Net;
using Telerik.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels
{
    /// <summary>
    /// NonShared makes MEF build a fresh instance per import, so each popup gets its own mailer
    /// list and busy state.
    /// </summary>
    [Export(typeof(MailerManagementPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MailerManagementPopupViewModel : ViewModelBase, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        #region Properties

        /// <summary>
        /// Filled by MEF only when the model comes from composition; the constructor shown never
        /// sets it.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        private string mailerClass;
        private string mailerAction;
        private string entityType;
        private bool isBusy;
        private string title;
        /// <summary>
        /// Backs the grid; it stays null until the first successful load.
        /// </summary>
        private ObservableCollection<CommunicationsMailer> communicationsmailerList;
        /// <summary>
        /// This must be non-null before OnClose runs, since OnClose calls Close on it with no
        /// check.
        /// </summary>
        public POSApp.Views.MailerManagementPopup mailerManagementPopup;

        public string MailerClass
        {
            get { return mailerClass; }
            set
            {
                mailerClass = value;
                RaisePropertyChanged("MailerClass");
            }
        }

        public string MailerAction
        {
            get { return mailerAction; }
            set
            {
                mailerAction = value;
                RaisePropertyChanged("MailerAction");
            }
        }

        public string EntityType
        {
            get { return entityType; }
            set
            {
                entityType = value;
                RaisePropertyChanged("EntityType");
            }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// Unlike the other properties, this one is stored through the base class's
        /// GetPropertyValue and SetPropertyValue, keyed by the string name, so both accessors must
        /// pass the same name.
        /// </summary>
        public CommunicationsMailer Communicationsmailer
        {
            get { return this.GetPropertyValue<CommunicationsMailer>("Communicationsmailer"); }
            set { this.SetPropertyValue<CommunicationsMailer>(value, "Communicationsmailer"); }
        }

        /// <summary>
        /// The setter swaps the whole collection and raises a notification, so a bound grid rebinds
        /// to the new instance instead of tracking item changes.
        /// </summary>
        public ObservableCollection<CommunicationsMailer> CommunicationsmailerList
        {
            get { return communicationsmailerList; }
            set { communicationsmailerList = value; RaisePropertyChanged("CommunicationsmailerList"); }
        }

        /// <summary>
        /// These have no change notification, so they must be assigned before the view binds; the
        /// constructor does this through InitCommand.
        /// </summary>
        public ICommand OnLoadCommand { get; set; }
        public ICommand AddMailerCommand { get; set; }
        public ICommand CloseMailerManagementPopupCommand { get; set; }
        public ICommand EditMailerCommand { get; set; }

        #endregion

        /// <summary>
        /// The view is passed in so OnClose can close it; EventAggregator is set by hand because
        /// this constructor is used directly, not through MEF.
        /// </summary>
        public MailerManagementPopupViewModel(string Title, POSApp.Views.MailerManagementPopup mailerManagementPopup, CommunicationsMailer communicationsMailer,
                                                 IEventAggregator eventAggregator)
        {
            this.Title = Title;
            EventAggregator = eventAggregator;
            Communicationsmailer = communicationsMailer;
            this.mailerManagementPopup = mailerManagementPopup;
            InitCommand();
        }
        public void InitCommand()
        {
            OnLoadCommand = new DelegateCommand(OnLoad);
            AddMailerCommand = new DelegateCommand(OnAddMailer);
            CloseMailerManagementPopupCommand = new DelegateCommand(OnClose);
            // Only the edit command takes a parameter, the mailer row it is invoked on; the other
            // three take none.
            EditMailerCommand = new DelegateCommand<CommunicationsMailer>(OnEditMailer);

        }
        /// <summary>
        /// Needs class, action, entity type and a positive entity id before asking the server;
        /// otherwise an alert is shown and the list keeps its last contents.
        /// </summary>
        public void OnLoad()
        {
            if (string.IsNullOrWhiteSpace(Communicationsmailer.MailerClass) || string.IsNullOrWhiteSpace(Communicationsmailer.MailerAction))
            {
                AlertManager.ShowAlert("Mailer Class & Action  is required", null, 2000);
                return;
            }
            if ((string.IsNullOrWhiteSpace(Communicationsmailer.EntityType) || Communicationsmailer.EntityId <= 0))
            {
                AlertManager.ShowAlert("Entity Type & Id is required", null, 2000);
                return;
            }
            IsBusy = true;
            // The four key fields from the template form the query, so changing any of them and
            // reloading fetches a different set of mailers.
            POSDataAccess.GetMailerList(Communicationsmailer.MailerClass, Communicationsmailer.MailerAction, Communicationsmailer.EntityType, Communicationsmailer.EntityId, (xx) =>
               {
                   try
                   {
                       // Cleared first so the busy indicator stops even when the status is not OK
                       // or deserialising throws.
                       IsBusy = false;
                       if (xx.StatusCode == HttpStatusCode.OK)
                       {
                           // A malformed body throws here and is reported through the catch block
                           // below.
                           var result = JsonConvert.DeserializeObject<CommunicationsMailerListResponseBody>(xx.Content);

                           // Status 1 marks success; any other status leaves the previous list in
                           // place with no message.
                           if (result != null && result.Status == 1)
                           {
                               // This empty collection is replaced on the next line by the
                               // server's list.
                               CommunicationsmailerList = new ObservableCollection<CommunicationsMailer>();
                               // If the server sends Status 1 with a null Record, the list becomes
                               // null and the grid shows nothing.
                               CommunicationsmailerList = result.Record;
                           }
                       }
                   }
                   catch (Exception ex)
                   {
                       HandleExceptionErrorMessage(true, ex);
                   }
               });
        }
        public void OnClose()
        {
            mailerManagementPopup.Close();
        }
        /// <summary>
        /// Builds a fresh mailer from the key fields only, stamped with the selected course's club,
        /// rather than sending the template object itself.
        /// </summary>
        public void OnAddMailer()
        {
            // This is read before validation; for example, a selected course whose club id is 12
            // stamps ClubId 12 on the new mailer.
            long ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            if (string.IsNullOrWhiteSpace(Communicationsmailer.MailerClass) || string.IsNullOrWhiteSpace(Communicationsmailer.MailerAction))
            {
                AlertManager.ShowAlert("Mailer Class & Action  is required", null, 2000);
                return;
            }
            if ((string.IsNullOrWhiteSpace(Communicationsmailer.EntityType) || Communicationsmailer.EntityId <= 0))
            {
                AlertManager.ShowAlert("Entity Type & Id is required", null, 2000);
                return;
            }
            // Only the club and the four key fields are copied, so any Id or other field on the
            // template is not carried over.
            CommunicationsMailer communicationsMailer = new CommunicationsMailer();
            communicationsMailer.ClubId = ClubId;
            communicationsMailer.EntityType = Communicationsmailer.EntityType;
            communicationsMailer.MailerAction = Communicationsmailer.MailerAction;
            communicationsMailer.MailerClass = Communicationsmailer.MailerClass;
            communicationsMailer.EntityId = Communicationsmailer.EntityId;

            IsBusy = true;
            // On Status 1 the list reloads and the server's message is shown; any other status or
            // a non-OK reply ends with no message.
            POSDataAccess.AddMailer(communicationsMailer,
                    (xx) =>
                    {
                        try
                        {
                            IsBusy = false;
                            if (xx.StatusCode == HttpStatusCode.OK)
                            {
                                var result = JsonConvert.DeserializeObject<CommunicationsMailerResponseBody>(xx.Content);

                                if (result != null)
                                {
                                    if (result.Status == 1)
                                    {
                                        // Reloads the list so the new mailer shows without closing
                                        // the popup.
                                        OnLoad();
                                        // OnLoad has already set IsBusy again by this point, so
                                        // the busy indicator runs while this message is on screen.
                                        AlertManager.ShowAlert(result.Message, null, 2000);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            HandleExceptionErrorMessage(true, ex);
                        }
                    });

        }
        public void OnEditMailer(CommunicationsMailer communicationsMailerObj)
        {
            // Setting Owner to the main window keeps the editor above that window while it is
            // open.
            POSApp.Views.CommunicationsEmailManagement communicationsEmailManagement = new POSApp.Views.CommunicationsEmailManagement(communicationsMailerObj,this.EventAggregator)
            {
                Owner = System.Windows.Application.Current.MainWindow
            };
            // Reloads only when the editor's close button is clicked; closing the dialog another
            // way leaves the list unrefreshed.
            communicationsEmailManagement.btnPopUpClose.Click += (btnPopUpClose, e1) =>
            {
                OnLoad();
            };
            // ShowDialog blocks this method until the editor closes, which is why the reload is
            // tied to the Click handler rather than placed after this call.
            communicationsEmailManagement.ShowDialog();
        }
        public void OnDelete(CommunicationsMailer communicationsMailer)
        {
            // A missing mailer or a non-positive id is rejected before any request is sent.
            if (communicationsMailer == null || communicationsMailer.Id <= 0)
            {
                AlertManager.ShowAlert("Commnication MailerId is required", null, 2000);
                return;
            }
            IsBusy = true;
            // Deletion is by Id alone; the template's key fields play no part in the request.
            POSDataAccess.DeleteCommunicationMailer(communicationsMailer.Id, (xx) =>
            {
                try
                {
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<CommunicationsMailerResponseBody>(xx.Content);

                        if (result != null && result.Status == 1)
                        {
                            AlertManager.ShowAlert("Success", null, 2000);
                            // OnLoad checks the template again, so if its key fields are
                            // incomplete the delete still succeeds but the reload shows a
                            // required-field alert instead of refreshing.
                            OnLoad();
                        }
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    HandleExceptionErrorMessage(true, ex);
                }
            });
        }

        /// <summary>
        /// MEF calls this once imports are set; the body is empty, so nothing here waits on the
        /// imports.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}
