/*
 * Lets a user edit the cancellation policy text of one ClassType and save it through
 * POSDataAccess. The constructor copies the stored policy into PostContentXaml and binds
 * SavePostCommand to SaveTermsAndConditions. That method copies the edited text back onto the same
 * ClassType, stamps the current user and UTC time, and sends it. On a 401 reply the session is
 * logged out. On a success Status it calls the handler supplied by the creator and then shows the
 * server's message.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.ApplicationModules;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.ComponentModel.Composition;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace POSApp.ViewModels
{
    [Export(typeof(CancellationPolicyPopupViewModel))]
    public class CancellationPolicyPopupViewModel : ViewModelBase
    {
        private byte[] fileBytes;

        /// <summary>
        /// Callback supplied by the creator, called with a null sender and null args only after the
        /// server reports Status 1. It may be null.
        /// </summary>
        private EventHandler eventHandler { get; set; }

        private string _postContentXaml;
        private bool isBusy;

        public ICommand SavePostCommand { get; set; }
        public ICommand OnLoadCommand { get; set; }

        [ImportingConstructor]
        public CancellationPolicyPopupViewModel(EventHandler eventHandler,
            ClassType classType)
        {
            this.ClassTypes = classType;
            this.eventHandler = eventHandler;
            // When no policy is stored, PostContentXaml stays null and the editor opens empty.
            if (ClassTypes.CancellationPolicy != null)
            {
                PostContentXaml = ClassTypes.CancellationPolicy;
            }
            long? TermsAndConditionsId = classType.ID;
            SavePostCommand = new DelegateCommand<ClassType>(SaveTermsAndConditions);

        }

        /// <summary>
        /// The command parameter is never read. The method always saves the ClassTypes instance
        /// given to the constructor, and the edited text and modifier fields are written onto it
        /// before the server answers. They stay there even if the save fails.
        /// </summary>
        public void SaveTermsAndConditions(ClassType classTypes)
        {
            ClassTypes.CancellationPolicy = PostContentXaml;
            ClassTypes.ModifiedBy = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id);
            ClassTypes.ModifiedDate = System.DateTime.UtcNow;
            POSDataAccess.SaveClassType(ClassTypes, (dataResponse) =>
            {

                // On 401 the callback stops here, so neither the handler nor any alert runs.
                if (dataResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    this.IsBusy = false;
                    return;
                }
                // Only a 200 reply is parsed; any other status clears IsBusy and shows an error
                // message.
                if (dataResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    UpdateClassTypeResponse post = JsonConvert.DeserializeObject<UpdateClassTypeResponse>(dataResponse.Content);
                    // The server's Message is shown whether or not Status is 1; only the handler
                    // call depends on Status.
                    if (post.Status == 1)
                    {
                        if (eventHandler != null)
                        {
                            eventHandler(null, null);
                        }
                        AlertManager.ShowAlert(post.Message,
                               header: null, duration: 2000);
                    }
                    else
                    {
                        AlertManager.ShowAlert(post.Message,
                        header: null, duration: 2000);
                    }
                    this.IsBusy = false;
                }
                else
                {
                    AlertManager.ShowAlert("Unable to save the cancellation policy.",
                    header: null, duration: 2000);
                    this.IsBusy = false;
                }
            });

        }

    public ClassType ClassTypes
        {
            get
            {
                return GetPropertyValue<ClassType>();
            }
            set
            {
                SetPropertyValue<ClassType>(value);
            }
        }

        /// <summary>
        /// Working copy of the policy text. ClassTypes.CancellationPolicy only picks it up when a
        /// save starts.
        /// </summary>
        public string PostContentXaml
        {
            get
            {
                return this._postContentXaml;
            }

            set
            {
                this._postContentXaml = value;
                this.RaisePropertyChanged(() => this.PostContentXaml);
            }
        }

        public bool IsBusy
        {
            get
            {
                return isBusy;
            }

            set
            {
                isBusy = value;
                this.RaisePropertyChanged(() => IsBusy);
            }
        }
    }
}
