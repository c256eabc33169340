/*
 * Backs a popup that adds or edits a club customer tag. The constructor copies an existing tag's
 * fields into bindable properties. Without a tag, it starts with Id 0 and the default white
 * background and black text colours. Save checks that the title and description are not blank,
 * then sends every field with the club id in one update call. On Status 1 it copies back the saved
 * id, title and description, closes the view and shows the server message on the UI thread, then
 * calls the handler supplied by the opener.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Models;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AddEditClubCustomerTagsPopupViewModel))]
    public class AddEditClubCustomerTagsPopupViewModel : ViewModelBase
    {
        #region --Member variables--
       
        /// <summary>
        /// Callback from the opener, called with null sender and args after a successful save. It
        /// may be null.
        /// </summary>
        private EventHandler eventHandler { get; set; }
        private bool isBusy = false;
        private long _id;
        private string _Description;
        private string _title;
        private bool _IsPublic;
        /// <summary>
        /// The default colours apply only to a new tag. The constructor overwrites them from an
        /// existing tag.
        /// </summary>
        private string tagColor = "#FFFFFF";
        private string textColor = "#000000";
        /// <summary>
        /// The view this popup runs in. It is closed only after a Status 1 reply.
        /// </summary>
        AddEditClubCustomerTags addEditClubCustomerTags;

        #endregion --Member variables--

        #region Public Properties
        public ICommand SaveCommand { get; set; }

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        /// <summary>
        /// Sent as id on save. It stays 0 for a new tag and holds the tag's own id when editing.
        /// </summary>
        public long Id
        {
            get { return _id; }
            set { _id = value; RaisePropertyChanged("ID"); }
        }

        public string Description
        {
            get { return _Description; }
            set { _Description = value; RaisePropertyChanged("Description"); }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; RaisePropertyChanged("Title"); }
        }

        public bool IsPublic
        {
            get { return _IsPublic; }
            set { _IsPublic = value; RaisePropertyChanged("IsPublic"); }
        }

        public string TagColor
        {
            get { return tagColor; }
            set { tagColor = value; RaisePropertyChanged("TagColor"); }
        }

        public string TextColor
        {
            get { return textColor; }
            set { textColor = value; RaisePropertyChanged("TextColor"); }
        }

        /// <summary>
        /// Holds either the tag passed in or a new CustomerTags. It is stored through the base
        /// class's property store rather than a field.
        /// </summary>
        public CustomerTags CustomerTags
        {
            get { return GetPropertyValue<CustomerTags>(); }
            set { SetPropertyValue(value); }
        }
        public string NotePopupTitle
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        #endregion Public Properties

        #region --Constructor --
      

        /// <summary>
        /// A non-null TagObj selects edit mode by copying its values. A null TagObj leaves every
        /// field at its default.
        /// </summary>
        public AddEditClubCustomerTagsPopupViewModel(AddEditClubCustomerTags addEditClubCustomerTags, CustomerTags TagObj, EventHandler eventHandler)
        {
            this.eventHandler = eventHandler;
            this.addEditClubCustomerTags = addEditClubCustomerTags;
            if (TagObj != null)
            {
                this.Id = TagObj.Id;
                this.Title = TagObj.Title;
                this.Description = TagObj.Description;
                this.IsPublic = TagObj.IsPublic;
                this.TagColor = TagObj.TagColor;
                this.TextColor = TagObj.TextColor;
                this.CustomerTags = TagObj;
               
            }
            else
            {
                this.CustomerTags = new CustomerTags();
                
            }
            
            this.SaveCommand = new DelegateCommand(this.AddEditTag);
            
        }
        #endregion --Constructor--

        #region Events
       
        #endregion Event

        #region --Methods--

        #region PublicMethods
        /// <summary>
        /// Runs on Save. It validates, posts, and then either closes the popup and notifies the
        /// opener, or leaves the popup open showing the server message.
        /// </summary>
        private void AddEditTag()
        {
            IsBusy = true;
            // The IsNullOrWhiteSpace test alone covers all three conditions. Both early returns
            // clear IsBusy.
            if (Title == null || Title == "" || string.IsNullOrWhiteSpace(Title))
            {
                IsBusy = false;
                MessageBox.Show("Title is Empty,Must be required","ClubCustomerTags"); return;
            }
            if (Description == null || Description == "" || string.IsNullOrWhiteSpace(Description))
            {
                IsBusy = false;
                MessageBox.Show("Description is Empty,Must be required", "ClubCustomerTags"); return;
            }
            // Fields are sent from the bound properties, not from CustomerTags, so edits in the
            // view are what reach the server.
            POSDataAccess.UpdateClubCustomerTags(new
            {
                id=this.Id,
                clubid = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Title = this.Title,
                
                Description = this.Description,
                IsPublic=this.IsPublic,
                TagColor=this.TagColor,
                TextColor=this.TextColor
               
            }, (response) =>
            {
                // Unauthorized logs out and clears IsBusy before returning.
                if (response.StatusCode == HttpStatusCode.Unauthorized) { LogoutonUnAuthorizedAccess(); IsBusy = false; return; }
                else if (response.StatusCode == HttpStatusCode.OK)
                {

                    // The reply is parsed on the callback's thread, and Id, Title and Description
                    // are assigned there too, not on the dispatcher.
                    var responseRecord1 = JsonConvert.DeserializeObject<ClubCustomerTagsObj>(response.Content);
                    if (responseRecord1.Status == 1)
                    {
                        Id = responseRecord1.Record.CustomerTagsObject.Id;
                        Title = responseRecord1.Record.CustomerTagsObject.Title;
                        Description = responseRecord1.Record.CustomerTagsObject.Description;
                        // Dispatcher.Invoke waits until the view is closed and the alert shown, so
                        // the opener's handler below runs after the popup has closed.
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            addEditClubCustomerTags.Close();
                            
                            AlertManager.ShowAlert(responseRecord1.Message);                            
                        }));

                        if (this.eventHandler != null)
                        {
                            this.eventHandler(null, null);
                        }
                    }
                    else
                    {
                        // A non-1 status keeps the popup open with the entered values so the user
                        // can correct and resend.
                        AlertManager.ShowAlert(responseRecord1.Message);
                    }
                        
                    IsBusy = false;
                }
                else
                {
                    // Any status other than OK or Unauthorized shows the generic error and clears
                    // IsBusy.
                    HandleUnprocessableResponseErrorMessage(true);
                    IsBusy = false;
                }
            });
        }

        
       
        #endregion Internal Methods
        #endregion Methods


    }
}
