/*
 * Supplies the lists and commands of the register's Other section and passes whatever the user
 * picks on to the order. All three commands call AddToOrder, which hands the command parameter
 * unchanged to OrderViewModel.OpenRegisterAction. The voucher, recharge voucher and punch card
 * lists come from ApplicationData. LoadClubItems rebuilds them at construction and on each refresh
 * event, subscribed once MEF has satisfied the imports. MenuItems is also rebuilt whenever the
 * inherited SnackItems property changes.
 */
using Microsoft.Practices.Prism.Commands;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    /// <summary>
    /// The register's "Other" section: the club's voucher types, recharge voucher types and punch
    /// cards for sale, and the menu items of the selected category. Quick-menu and inventory
    /// editing come from MenuChildSectionViewModel; selecting any of these adds it to the order.
    /// </summary>
    [Export(typeof(RegisterOtherSubMenuViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class RegisterOtherSubMenuViewModel : MenuChildSectionViewModel, IPartImportsSatisfiedNotification
    {
        public ICommand ItemSelectionCommand { get; set; }

        public ICommand InitiateClubVoucherTypeCommand { get; set; }

        public ICommand InitiateClubPunchCardCommand { get; set; }

        public ObservableCollection<MenuItem> MenuItems
        {
            get { return GetPropertyValue<ObservableCollection<MenuItem>>(); }
            set { SetPropertyValue(value); }
        }

        public ObservableCollection<ClubVoucherType> ClubVoucherTypes
        {
            get { return GetPropertyValue<ObservableCollection<ClubVoucherType>>(); }
            set { SetPropertyValue(value); }
        }

        public ObservableCollection<ClubVoucherType> ClubRechargeVoucherTypes
        {
            get { return GetPropertyValue<ObservableCollection<ClubVoucherType>>(); }
            set { SetPropertyValue(value); }
        }

        public ObservableCollection<PunchCardType> ClubPunchCards
        {
            get { return GetPropertyValue<ObservableCollection<PunchCardType>>(); }
            set { SetPropertyValue(value); }
        }

        public RegisterOtherSubMenuViewModel()
        {
            ItemSelectionCommand = new DelegateCommand<object>(AddToOrder);
            InitiateClubVoucherTypeCommand = new DelegateCommand<object>(AddToOrder);
            InitiateClubPunchCardCommand = new DelegateCommand<object>(AddToOrder);
            // When the base raises a change for SnackItems, MenuItems becomes the menu items of
            // every snack category flattened into one list; categories with null MenuItems add
            // nothing.
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "SnackItems")
                {
                    MenuItems = new ObservableCollection<MenuItem>(SnackItems.SelectMany(x => x.MenuItems ?? Enumerable.Empty<MenuItem>()));
                }
            };
            // SnackItems must already be non-null here, since LoadClubItems flattens it with
            // SelectMany.
            LoadClubItems();
        }

        /// <summary>
        /// Hides the base method with new. Because this class lists
        /// IPartImportsSatisfiedNotification itself, MEF's interface call lands here, and the base
        /// part still runs first.
        /// </summary>
        public new void OnImportsSatisfied()
        {
            base.OnImportsSatisfied();
            // Either refresh event reloads every list, MenuItems included.
            EventAggregator.GetEvent<POSApp.Events.EventClubVoucherTypeRefresh>().Subscribe(x => LoadClubItems());
            EventAggregator.GetEvent<POSApp.Events.EventClubPunchCardTypesRefresh>().Subscribe(x => LoadClubItems());
        }

        /// <summary>
        /// Voucher types for sale at the POS; the gift ones can also be recharged.
        /// </summary>
        public void LoadClubItems()
        {
            // Keeps only types that are available for POS sale, active and not deleted; a null
            // source leaves both voucher lists empty.
            var voucherTypes = ApplicationData.Instance.ClubVoucherTypes?.Where(x => x.AvailableForPOSSale && x.IsActive && !x.IsDeleted).ToList();
            ClubVoucherTypes = new ObservableCollection<ClubVoucherType>(voucherTypes ?? Enumerable.Empty<ClubVoucherType>());
            // Exact, case-sensitive match on "Gift".
            ClubRechargeVoucherTypes = new ObservableCollection<ClubVoucherType>((voucherTypes ?? Enumerable.Empty<ClubVoucherType>()).Where(x => x.VoucherType == "Gift"));
            // Punch card types are taken unfiltered.
            ClubPunchCards = new ObservableCollection<PunchCardType>(ApplicationData.Instance.ClubPunchCardTypes ?? Enumerable.Empty<PunchCardType>());
            MenuItems = new ObservableCollection<MenuItem>(SnackItems.SelectMany(x => x.MenuItems ?? Enumerable.Empty<MenuItem>()));
        }

        private void AddToOrder(object prm)
        {
            ApplicationData.Instance.OrderViewModel.OpenRegisterAction(prm);
        }
    }
}
