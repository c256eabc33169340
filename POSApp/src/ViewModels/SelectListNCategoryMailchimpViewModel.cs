/*
 * Runs a dialog that picks either a Mailchimp list or a group category within one list, chosen
 * once by the isListCategory argument. The constructor sets the title and starts the matching
 * asynchronous request through POSDataAccess. The request uses the club ID, API key and default
 * sender email from the MailChimpModel, and for categories also its ListId. Each callback logs out
 * on 401, fills the bound collection on the dispatcher for 200 or shows the server message, and
 * reports any other status as a generic error. The done command checks that the current mode has a
 * selection before raising OnRequestClose. The caller then reads the chosen item from the selected
 * properties.
 */
using POSApp.Common;
using POSApp.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    [Export(typeof(SelectListNCategoryMailchimpViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SelectListNCategoryMailchimpViewModel : ViewModelBase
    {
        private string title;
        private MailChimpList selectedMailChimpList;
        private MailChimpListCategory selectedmailChimpListCategory;
        private ObservableCollection<MailChimpList> mailChimpLists;
        private ObservableCollection<MailChimpListCategory> mailChimpListCategories;
        /// <summary>
        /// Read by OnDoneSelection to pick which selection to validate. Changing it after
        /// construction does not reload the data.
        /// </summary>
        public bool isListCategory = false;
        MailChimpModel mailChimpModel;

        /// <summary>
        /// Raised by OnDoneSelection only once the selection for the current mode is non-null.
        /// </summary>
        public event EventHandler OnRequestClose;

        /// <summary>
        /// MEF sets property imports after the constructor finishes, so these three are still unset
        /// while the constructor runs.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SelectionDoneCommand { get; set; }
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        public MailChimpList SelectedMailChimpList
        {
            get { return selectedMailChimpList; }
            set
            {
                selectedMailChimpList = value;
                RaisePropertyChanged(nameof(SelectedMailChimpList));
            }
        }

        public MailChimpListCategory SelectedmailChimpListCategory
        {
            get { return selectedmailChimpListCategory; }
            set
            {
                selectedmailChimpListCategory = value;
                RaisePropertyChanged(nameof(SelectedmailChimpListCategory));
            }
        }

        public ObservableCollection<MailChimpList> MailChimpLists
        {
            get { return mailChimpLists; }
            set
            {
                mailChimpLists = value;
                RaisePropertyChanged(nameof(MailChimpLists));
            }
        }

        public ObservableCollection<MailChimpListCategory> MailChimpListCategories
        {
            get { return mailChimpListCategories; }
            set
            {
                mailChimpListCategories = value;
                RaisePropertyChanged(nameof(MailChimpListCategories));
            }
        }

        /// <summary>
        /// The request starts here but completes later, so both collections are still empty when
        /// the constructor returns.
        /// </summary>
        [ImportingConstructor]
        public SelectListNCategoryMailchimpViewModel(bool isListCategory, MailChimpModel mailChimpModel)
        {
            this.isListCategory = isListCategory;
            this.mailChimpModel = mailChimpModel;
            // Commands are created before the request is sent, so they are bindable even while the
            // data is loading.
            InitCommand();
            if (isListCategory)
            {
                Title = "Select Mail Chimp Group Category";
                GetListCategory();
            }
            else
            {
                Title = "Select Mail Chimp List";
                GetLists();
            }
        }

        void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SelectionDoneCommand = new DelegateCommand(OnDoneSelection);
        }

        void ViewLoaded()
        {

        }

        /// <summary>
        /// Fetches the lists available for the model's API key. The response callback decides
        /// between logout, populating and error reporting.
        /// </summary>
        void GetLists()
        {
            POSDataAccess.MailChimpLists(new
            {
                ClubId = mailChimpModel.ClubId,
                ApiKey = mailChimpModel.APIKey,
                DefaultSenderEmail = mailChimpModel.DefaultSenderEmail
            }, response =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (response.StatusCode == HttpStatusCode.OK)
                {

                    // Deserialisation runs in the callback itself. Only the collection assignment
                    // is moved to the dispatcher.
                    MailChimpListsResponse mailChimpListsResponse = JsonConvert.DeserializeObject<MailChimpListsResponse>(response.Content);
                    // The assignment is posted to the application dispatcher so the bound
                    // collection changes on the UI thread.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // A 200 response without a Record means the server had no lists to give,
                        // so its Message is shown instead.
                        if (mailChimpListsResponse.Record != null) 
                        {
                            // A new collection replaces the old one rather than appending, so
                            // repeated loads do not duplicate entries.
                            MailChimpLists = new ObservableCollection<MailChimpList>(mailChimpListsResponse.Record.lists);
                        }
                        else
                        {
                            MessageBox.Show(mailChimpListsResponse.Message);
                        }
                    }));
                }
                else
                {
                    // Any status other than 401 or 200 ends up here, with no detail taken from the
                    // response.
                    HandleUnprocessableResponseErrorMessage();
                }
            });
        }

        void GetListCategory()
        {
            // Needs mailChimpModel.ListId to be set already, because categories are requested for
            // that one list.
            POSDataAccess.MailChimpListCategories(new
            {
                ClubId = mailChimpModel.ClubId,
                ApiKey = mailChimpModel.APIKey,
                DefaultSenderEmail = mailChimpModel.DefaultSenderEmail,
                ListId = mailChimpModel.ListId
            }, response =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (response.StatusCode == HttpStatusCode.OK)
                {

                    // Same flow as GetLists, but the Record carries categories instead of lists.
                    MailChimpListCategoriesResponse mailChimpListCategoriesResponse = JsonConvert.DeserializeObject<MailChimpListCategoriesResponse>(response.Content);
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (mailChimpListCategoriesResponse.Record != null)
                        {
                            MailChimpListCategories = new ObservableCollection<MailChimpListCategory>(mailChimpListCategoriesResponse.Record.categories);
                        }
                        else
                        {
                            MessageBox.Show(mailChimpListCategoriesResponse.Message);
                        }
                    }));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage();
                }
            });
        }

        /// <summary>
        /// In category mode only the category selection is checked, and in list mode only the list
        /// selection. The other one may stay null.
        /// </summary>
        void OnDoneSelection()
        {
            if (isListCategory)
            {
                if (SelectedmailChimpListCategory is null)
                {
                    // The dialog stays open so the user can still choose.
                    MessageBox.Show("Please select any one");
                    return;
                }
            }
            else
            {
                if (SelectedMailChimpList is null)
                {
                    MessageBox.Show("Please select any one");
                    return;
                }
            }
            // Reached only when the mode's selection is non-null, so a listener can rely on that
            // property being set.
            OnRequestClose(this, new EventArgs());
        }
    }
}
