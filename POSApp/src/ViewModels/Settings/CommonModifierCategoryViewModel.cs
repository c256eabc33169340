using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The club-wide modifier category dialog: the item modifier category screen's editing and
    /// saving, with the list taken from the common modifier categories of the club.
    /// </summary>
    [Export(typeof(CommonModifierCategoryViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CommonModifierCategoryViewModel : ManageModifierCategoryViewModel
    {
        public CommonModifierCategoryViewModel(long? id, IEventAggregator eventAggregator) : base(id.GetValueOrDefault(), eventAggregator)
        {
        }

        /// <summary>
        /// The base constructor and every save or delete reload through this, so the dialog always
        /// lists the club's common categories.
        /// </summary>
        protected override void OnLoadModiferCategory()
        {
            LoadCommonModifierCategories();
        }

        private void LoadCommonModifierCategories()
        {
            IsBusy = true;
            POSDataAccess.GetComonModifierCategories(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    IsBusy = false;
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var data = JsonConvert.DeserializeObject<ModifierCategoryListResponseBody>(xx.Content);
                    CategoryList = new ObservableCollection<MenuOptionCategory>();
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
            });
        }
    }
}
