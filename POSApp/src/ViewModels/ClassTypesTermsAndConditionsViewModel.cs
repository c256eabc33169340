/*
 * Edits and saves the terms-and-conditions text of one class type. The constructor copies the
 * existing text into PostContentXaml. The save command writes that text back onto the ClassType
 * together with the current user id and UTC time, then sends it through SaveClassType. A reply
 * with Status 1 notifies the caller's handler and shows the server message. Other OK replies only
 * show the message, Unauthorized logs out, and any other status shows a fixed error; IsBusy is set
 * back to false in every branch.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;
using POSApp.Data.DataModels.Settings;
using Newtonsoft.Json;
using Microsoft.Practices.Prism.Commands;
using System.Net;
using POSApp.Common;

namespace POSApp.ViewModels
{
    [Export(typeof(ClassTypesTermsAndConditionsViewModel))]
    public class ClassTypesTermsAndConditionsViewModel : ViewModelBase
    {



        #region Variables

        /// <summary>
        /// Supplied by the creator and invoked with null arguments only after a successful save, so
        /// the caller can refresh.
        /// </summary>
        private EventHandler eventHandler { get; set; }

        private byte[] fileBytes;
        private string _postContentXaml;
        private bool isBusy;

        #endregion

        #region commands
        public ICommand SavePostCommand { get; set; }
        public ICommand OnLoadCommand { get; set; }


        #endregion

        #region Constructor
        [ImportingConstructor]
        public ClassTypesTermsAndConditionsViewModel(EventHandler eventHandler, ClassType classType)
        {
            ClassTypes = classType;
            this.eventHandler = eventHandler;
            // With no stored terms, PostContentXaml stays null and the editor starts empty.
            if (ClassTypes.TermsAndConditions != null)
            {
                this.PostContentXaml = ClassTypes.TermsAndConditions;
            }

            var classTypeID = classType.ID;

            // The command argument is ignored by the handler, which always saves the ClassTypes
            // property.
            SavePostCommand = new DelegateCommand<ClassType>(SaveTermsAndConditions);

        }
        public void SaveTermsAndConditions(ClassType classTypes)
        {

            // The ClassType passed to the constructor is changed in place before the server
            // replies, so the caller's object holds the new text even if the save fails.
            ClassTypes.TermsAndConditions = this.PostContentXaml;
            ClassTypes.ModifiedBy = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id);
            ClassTypes.ModifiedDate = DateTime.UtcNow;
            Data.Repository.POSDataAccess.SaveClassType(ClassTypes, xx =>
            {

                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var data = JsonConvert.DeserializeObject<UpdateClassTypeResponse>(xx.Content);
                    // Status 1 is the only reply treated as success.
                    if (data.Status == 1)
                    {
                        if (eventHandler != null)
                        {
                            eventHandler(null, null);
                        }
                        AlertManager.ShowAlert(data.Message);
                    }
                    else
                    {
                        AlertManager.ShowAlert(data.Message);
                    }
                    IsBusy = false;
                }
                else
                {
                    AlertManager.ShowAlert("Unable to save the terms and conditions.");
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Kept in the base class's property store rather than in a field.
        /// </summary>
        public ClassType ClassTypes
        {

            get
            {
                return this.GetPropertyValue<ClassType>("ClassTypes");
            }
            set
            {
                this.SetPropertyValue<ClassType>(value, "ClassTypes");
            }
        }

        public string PostContentXaml
        {
            get
            {
                return this._postContentXaml;
            }
            set
            {
                this._postContentXaml = value;
                this.RaisePropertyChanged("PostContentXaml");
            }
        }

        public bool IsBusy
        {
            get
            {
                return this.isBusy;
            }
            set
            {
                this.isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }


        #endregion
    }
}
