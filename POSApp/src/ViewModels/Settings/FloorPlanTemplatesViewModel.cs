/*
 * Lists the floor plan templates for the current club, opens a modal popup to add one, and deletes
 * the selected one. ViewLoadedCommand loads the list. The add popup's AfterAddFloorPlanTitle event
 * closes the popup and reloads. A delete that returns status 1 reloads as well. Each callback
 * checks for Unauthorized first and logs out; the list and IsBusy are then updated on the UI
 * thread through the dispatcher.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;

using Microsoft.Practices.Prism;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// One instance per import, so the template list is reloaded for each view that uses it.
    /// </summary>
    [Export(typeof(FloorPlanTemplatesViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FloorPlanTemplatesViewModel : ViewModelBase
    {

        #region Private Variables

        private bool isAddFloorPlanTemplate;
        
        /// <summary>
        /// Holds the template rows themselves, not a count. The whole collection is replaced on
        /// every load.
        /// </summary>
        private ObservableCollection<FloorPlanTemplate> floorPlanTemplateCount;

        private string floorPlan;
        private GF_FloorPlanTemplate floorPlanTemplateTitle;
        /// <summary>
        /// The delete acts on this row's Id, converted to long, so it must hold the row the user
        /// chose.
        /// </summary>
        private FloorPlanTemplate floorPlanTemplateObj;
        private bool isBusy;
        #endregion
        #region Properties
        [Import]
        public Microsoft.Practices.Prism.Regions.IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        public bool IsAddFloorPlanTemplate
        {
            get { return isAddFloorPlanTemplate; }
            set
            {
                isAddFloorPlanTemplate = value;
                RaisePropertyChanged("IsAddFloorPlanTemplate");
            }
        }
        public ObservableCollection<FloorPlanTemplate> FloorPlanTemplateCount
        {
            get { return floorPlanTemplateCount; }
            set
            {
                floorPlanTemplateCount = value;
                RaisePropertyChanged("FloorPlanTemplateCount");
            }
        }

        public string FloorPlan
        {
            get { return floorPlan; }
            set
            {
                floorPlan = value;
                RaisePropertyChanged("FloorPlan");
            }
        }
        public GF_FloorPlanTemplate FloorPlanTemplateTitle
        {
            get { return floorPlanTemplateTitle; }
            set
            {
                floorPlanTemplateTitle = value;
                RaisePropertyChanged("FloorPlanTemplateTitle");
            }
        }
        public FloorPlanTemplate FloorPlanTemplateObj
        {
            get { 
                return floorPlanTemplateObj; 
            }
            set
            {                
                floorPlanTemplateObj = value;
                RaisePropertyChanged("FloorPlanTemplateObj");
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
        #endregion

        #region Command Initialization
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand OpenAddFloorPlanPopUpCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        [Import]
        public Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator { get; set; }
        #endregion
        #region Ctor
        /// <summary>
        /// Only the commands are wired here. The [Import] properties are filled by MEF after
        /// construction, so they cannot be used in the constructor.
        /// </summary>
        public FloorPlanTemplatesViewModel()
        {
            IsAddFloorPlanTemplate = false;
            ViewLoadedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnViewLoaded);
            OpenAddFloorPlanPopUpCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnOpenAddFloorPlanPopUp);
            DeleteCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(DeleteFloorPlanTemplate);
        }
        #endregion
        #region Methods
        public void OnViewLoaded()
        {
            LoadFloorPlanTemplist();
        }
        /// <summary>
        /// Marks the view busy, requests the templates, and replaces the bound list on the UI
        /// thread when the response is OK.
        /// </summary>
        public void LoadFloorPlanTemplist()
        {
            // Set on the calling thread before the request. It is cleared only in the OK branch
            // below, so the Unauthorized and error paths do not clear it here.
            IsBusy = true;            
            var prmts = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId
            };
            // The request uses the club from DataAccess.GetClub(), not the selected course's club
            // held in prmts.
            POSApp.Data.Repository.POSDataAccess.GetFloorPlanTemplateList(DataAccess.GetClub().ClubId, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        var res = JsonConvert.DeserializeObject<FloorPlanTemplateResponseBody>(xx.Content);

                            // A missing record shows an empty list.
                            if (res != null && res.Record != null)
                        {
                            // A new collection is assigned so the setter raises PropertyChanged
                            // and the grid rebinds to the fresh rows.
                            FloorPlanTemplateCount = new ObservableCollection<FloorPlanTemplate>(res.Record);
                        }
                        else
                        {
                            FloorPlanTemplateCount = new ObservableCollection<FloorPlanTemplate>();
                        }
                        IsBusy = false;
                    }));
                    return;

                }
                else
                {
                    // Any status other than OK or Unauthorized is reported through the shared
                    // handler.
                    HandleUnprocessableResponseErrorMessage(true);
                    return;
                }
            });

           
        }

        /// <summary>
        /// Kept in a field so the after-add handler can close the same dialog it opened.
        /// </summary>
        public POSApp.DialogWindows.Settings.AddFloorPlanTemplatePopupView addFloorPlanTemplatePopupView;

        /// <summary>
        /// A new popup is created on every call and overwrites the field. The handler is subscribed
        /// on that new popup's view model, so it closes the dialog currently open.
        /// </summary>
        private void OnOpenAddFloorPlanPopUp()
        {
            addFloorPlanTemplatePopupView = new POSApp.DialogWindows.Settings.AddFloorPlanTemplatePopupView();
            addFloorPlanTemplatePopupView.Owner = System.Windows.Application.Current.MainWindow;
            // The handler closes the popup and then reloads, so a new template appears once the
            // dialog has gone.
            addFloorPlanTemplatePopupView.viewModel.AfterAddFloorPlanTitle += new EventHandler(ViewModel_AfterAddInventoryAudit);
            // Modal; this blocks until the popup closes.
            addFloorPlanTemplatePopupView.ShowDialog();
        }
        /// <summary>
        /// Close runs first, which ends the blocking ShowDialog call. The reload that follows is
        /// asynchronous, so the list updates only when the request returns.
        /// </summary>
        void ViewModel_AfterAddInventoryAudit(object sender, EventArgs e)
        {
            addFloorPlanTemplatePopupView.Close();
            LoadFloorPlanTemplist();
        }

        /// <summary>
        /// Sends a delete for the selected template. Unauthorized logs out, and OK with a body is
        /// parsed; any other HTTP status has no branch, so no message is shown and the list stays
        /// as it was.
        /// </summary>
        private void DeleteFloorPlanTemplate()
        {

            // FloorPlanTemplateObj must be the selected row; with no selection this throws before
            // any request.
            POSApp.Data.Repository.POSDataAccess.DeleteFloorPlanTemplateEntirely(Convert.ToInt64(FloorPlanTemplateObj.Id), xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // An empty body on OK is treated as nothing to do, and the list is not
                        // reloaded.
                        if (!string.IsNullOrEmpty(xx.Content))
                        {
                            var response = JsonConvert.DeserializeObject<FloorPlanTemplateResponseBody>(xx.Content);
                            // Only status 1 refreshes the list; any other status shows the server
                            // message and keeps the old rows.
                            if (response.Status == 1)
                            {
                                // The whole list is fetched again rather than the row being
                                // removed locally. This sets IsBusy again until the new response
                                // arrives.
                                LoadFloorPlanTemplist();
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(response.Message);
                                return;
                            }
                        }
                    }));
                    return;

                }
            });
           
        }
        #endregion
    }
}
