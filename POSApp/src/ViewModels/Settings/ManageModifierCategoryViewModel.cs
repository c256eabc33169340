/*
 * Response shapes for modifier category calls, plus a view model that manages the modifier
 * categories of one course food item identified by courseFoodItemId. The constructor stores that
 * id and loads the categories at once. SaveCommand only inserts a blank editable row, and
 * EditsaveCommand sends a row to UpdateCategory. EditCommand snapshots a row into Clone, and
 * CancelEditCommand restores the row from it or removes an unsaved row. Delete asks for
 * confirmation first. A successful update or delete reloads the list and raises AfterSave, and any
 * 401 response logs the user out.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Shape of the list response: a boolean Status, a Message and the categories in Record.
    /// </summary>
    public class ModifierCategoryListResponseBody
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public ObservableCollection<MenuOptionCategory> Record { get; set; }
    }


    /// <summary>
    /// Shape of the single-category response that OnDeleteCommand and OnSaveEditCommand
    /// deserialize.
    /// </summary>
    public class ModifierCategoryResponseBody
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public MenuOptionCategory Record { get; set; }
    }

    /// <summary>
    /// Shape of an import response; its Record splits the outcome into stored categories and
    /// failures.
    /// </summary>
    public class ModifierCategoryListImportResponseBody
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public ModifierCategoryImportResponse Record { get; set; }
    }

    /// <summary>
    /// Success holds the categories that were stored; Failure holds FailedToUpload entries for the
    /// ones that were not.
    /// </summary>
    public class ModifierCategoryImportResponse
    {
        public List<MenuOptionCategory> Success { get; set; }
        public List<FailedToUpload> Failure { get; set; }

    }

    /// <summary>
    /// NonShared makes MEF create a new instance for each import, so every instance holds its own
    /// courseFoodItemId and list.
    /// </summary>
    [Export(typeof(ManageModifierCategoryViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class ManageModifierCategoryViewModel : ViewModelBase
    {
        private bool isBusy;
        private string _Category;
        private ObservableCollection<MenuOptionCategory> categoryList = new ObservableCollection<MenuOptionCategory>();

        [Import]
        public IEventAggregator eventAggregator { get; set; }


        /// <summary>
        /// Uses its own backing field and raises PropertyChanged by name, unlike the bag-backed
        /// properties below it.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }


        /// <summary>
        /// Identifies the parent food item: it filters the server query and is copied onto each new
        /// row.
        /// </summary>
        public long courseFoodItemId
        {
            get { return GetPropertyValue<long>(); }
            set { SetPropertyValue(value); }
        }

        public string Category
        {
            get
            {
                return _Category;
            }
            set
            {
                _Category = value;
                RaisePropertyChanged("Category");
            }
        }
        /// <summary>
        /// OnLoadModiferCategory replaces the whole collection, so references to earlier row
        /// objects go stale after each reload.
        /// </summary>
        public ObservableCollection<MenuOptionCategory> CategoryList
        {
            get
            {
                return categoryList;
            }
            set
            {
                categoryList = value;
                RaisePropertyChanged("CategoryList");
            }
        }

        /// <summary>
        /// Raised with sender true and null arguments after a successful delete or update.
        /// </summary>
        public event EventHandler AfterSave;

        /// <summary>
        /// Both values are copied into each blank row that OnSaveCategory inserts.
        /// </summary>
        public bool AvailableForOnDemand { get { return GetPropertyValue<bool>(); } set { SetPropertyValue(value); } }

        public int DisplaySequence { get { return GetPropertyValue<int>(); } set { SetPropertyValue(value); } }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand ClearCommand { get; set; }
        public ICommand EditsaveCommand { get; set; }
        public ICommand CancelEditCommand { get; set; }



        /// <summary>
        /// Id is stored before the fetch starts because OnLoadModiferCategory reads
        /// courseFoodItemId to build its query.
        /// </summary>
        [ImportingConstructor]
        public ManageModifierCategoryViewModel(long Id, IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
            this.courseFoodItemId = Id;
            this.OnLoadModiferCategory();
            this.ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            this.SaveCommand = new DelegateCommand(OnSaveCategory);
            this.ClearCommand = new DelegateCommand(OnClearCommand);
            this.EditCommand = new DelegateCommand<MenuOptionCategory>(OnEditCommand);
            this.DeleteCommand = new DelegateCommand<object>(OnDeleteCommand);
            this.EditsaveCommand = new DelegateCommand<MenuOptionCategory>(OnSaveEditCommand);
            this.CancelEditCommand = new DelegateCommand<MenuOptionCategory>(OnCancelEditCommand);
        }

        private void OnViewLoaded()
        {
        }

        /// <summary>
        /// The query uses ApplicationData.Instance.SelectedCourse.Club.ClubId, so a course must
        /// already be selected. Subclasses can override the load because the method is virtual.
        /// </summary>
        protected virtual void OnLoadModiferCategory()
        {
            IsBusy = true;
            POSDataAccess.GetModifierCategories(ApplicationData.Instance.SelectedCourse.Club.ClubId, courseFoodItemId,
               (xx) =>
               {
                   if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                   {
                       LogoutonUnAuthorizedAccess();

                       IsBusy = false;

                       return;
                   }
                   if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                   {
                       // Parses the response and fills the list on the UI thread. Every row starts
                       // read-only, and a null Record leaves an empty list.
                       Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                       {
                           var data = JsonConvert.DeserializeObject<ModifierCategoryListResponseBody>(xx.Content);
                           this.CategoryList = new ObservableCollection<MenuOptionCategory>();

                           if (data.Record != null)
                           {
                               foreach (var item in data.Record)
                               {
                                   item.IsReadOnlyModeRow = true;
                                   CategoryList.Add(item);
                               }
                           }

                           IsBusy = false;
                       }));
                   }
                   else
                   {
                       HandleUnprocessableResponseErrorMessage(alertUser: true);
                       IsBusy = false;
                   }
               });
            IsBusy = false;
        }

        /// <summary>
        /// Clears only the Category text; the list and the default values are left as they are.
        /// </summary>
        private void OnClearCommand()
        {
            Category = string.Empty;
        }

        /// <summary>
        /// Only inserts an editable blank row at the top of the list; nothing is sent to the server
        /// until EditsaveCommand runs for that row. Its Id is left unset, so cancelling it removes
        /// the row.
        /// </summary>
        private void OnSaveCategory()
        {
            MenuOptionCategory menuOptionCategoryDetail = new MenuOptionCategory();
            menuOptionCategoryDetail.CourseFoodItemDetailId = courseFoodItemId;
            menuOptionCategoryDetail.IsReadOnlyModeRow = false;
            menuOptionCategoryDetail.AvailableForOnDemand = AvailableForOnDemand;
            menuOptionCategoryDetail.DisplaySequence = DisplaySequence;
            CategoryList.Insert(0, menuOptionCategoryDetail);
        }


        /// <summary>
        /// The dialog's default answer is No. The parameter is cast to MenuOptionCategory, so any
        /// other type throws an InvalidCastException.
        /// </summary>
        private void OnDeleteCommand(object obj)
        {
            if (MessageBox.Show("Do you want to delete ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                POSDataAccess.DeleteCategory(((MenuOptionCategory)obj).Id,

                (xx) =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();

                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var data = JsonConvert.DeserializeObject<ModifierCategoryResponseBody>(xx.Content);
                            // On success the list reloads and AfterSave fires; on failure the
                            // server's message is shown in a WPF message box.
                            if (data.Status)
                            {
                                
                                AlertManager.ShowAlert("Category Deleted Successfully!!!", null, 2000);

                                OnLoadModiferCategory();

                                if (this.AfterSave != null)
                                    this.AfterSave(true, null);
                            }
                            else
                            {
                                MessageBox.Show(data.Message);
                            }
                        }));
                    }
                });
            }
        }

        /// <summary>
        /// A saved row (Id &gt; 0) gets Name, both option limits, AvailableForOnDemand and
        /// DisplaySequence back from Clone. Clone is then cleared, so OnEditCommand must have set
        /// it first. Any other row is removed from the list.
        /// </summary>
        private void OnCancelEditCommand(MenuOptionCategory modifierCategoryDetail)
        {
            if (modifierCategoryDetail.Id > 0)
            {
                modifierCategoryDetail.Name = modifierCategoryDetail?.Clone?.Name;
                modifierCategoryDetail.MaxSelectableOptionsLimit = modifierCategoryDetail?.Clone?.MaxSelectableOptionsLimit;
                modifierCategoryDetail.MinSelectableOptionsLimit = modifierCategoryDetail?.Clone?.MinSelectableOptionsLimit;
                modifierCategoryDetail.AvailableForOnDemand = modifierCategoryDetail.Clone.AvailableForOnDemand;
                modifierCategoryDetail.DisplaySequence = modifierCategoryDetail.Clone.DisplaySequence;
                modifierCategoryDetail.IsReadOnlyModeRow = true;
                modifierCategoryDetail.Clone = null;
            }
            else
            {
                CategoryList.Remove(modifierCategoryDetail);
            }
        }

        /// <summary>
        /// Snapshots the five editable fields into Clone before the row becomes editable; only
        /// these five are restored by cancel.
        /// </summary>
        private void OnEditCommand(MenuOptionCategory modifier)
        {

            modifier.Clone = new MenuOptionCategory()
            {
                Name = modifier?.Name,
                MaxSelectableOptionsLimit = modifier?.MaxSelectableOptionsLimit,
                MinSelectableOptionsLimit = modifier?.MinSelectableOptionsLimit,
                AvailableForOnDemand = modifier.AvailableForOnDemand,
                DisplaySequence = modifier.DisplaySequence
            };
            modifier.IsReadOnlyModeRow = false;


        }



        /// <summary>
        /// Sends the row's fields along with the selected course's ClubId. The same call serves
        /// rows from OnSaveCategory, whose Id is still unset.
        /// </summary>
        private void OnSaveEditCommand(MenuOptionCategory modifierCategoryDetail)
        {
            POSDataAccess.UpdateCategory(new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Id = modifierCategoryDetail.Id,
                Name = modifierCategoryDetail?.Name,
                MaxSelectableOptionsLimit = modifierCategoryDetail?.MaxSelectableOptionsLimit,
                MinSelectableOptionsLimit = modifierCategoryDetail?.MinSelectableOptionsLimit,
                CourseFoodItemDetailId = modifierCategoryDetail?.CourseFoodItemDetailId,
                AvailableForOnDemand = modifierCategoryDetail.AvailableForOnDemand,
                DisplaySequence = modifierCategoryDetail.DisplaySequence

            },
                   (xx) =>
                   {
                       if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                       {
                           LogoutonUnAuthorizedAccess();

                           return;
                       }
                       if (xx.StatusCode == HttpStatusCode.OK)
                       {
                           Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                           {
                               var data = JsonConvert.DeserializeObject<ModifierCategoryResponseBody>(xx.Content);
                               // After a successful save the list reloads, which replaces the row
                               // object that was just edited with fresh rows from the server.
                               if (data.Status)
                               {
                                   modifierCategoryDetail.IsReadOnlyModeRow = true;
                                   OnLoadModiferCategory();
                                   if (this.AfterSave != null)
                                   {
                                       this.AfterSave(true, null);
                                   }

                                   AlertManager.ShowAlert("Category updated successfully", null, 2000);
                               }
                               else
                               {
                                   // On failure the server's message goes to
                                   // HandleResponseMessage, and the row stays editable so the
                                   // input can be corrected.
                                   HandleResponseMessage(data.Message);
                               }
                           }));
                       }
                       else
                       {
                           // Non-OK statuses other than 401 go to the base class's generic error
                           // handler.
                           HandleUnprocessableResponseErrorMessage(alertUser: true);
                       }
                   });

        }



    }
}
