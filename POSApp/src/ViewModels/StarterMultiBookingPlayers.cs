/*
 * Backs four price-band choices, each with a checked flag and an enabled flag, plus a Golfers
 * text. Setting any checked flag to true clears the other three, so at most one band stays
 * checked, much like a radio group. The enabled flags only store their value and notify the view,
 * and nothing here links them to the checked flags.
 */
using POSApp.ViewModels;
using POSApp.Views;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace POSApp.ViewModels
{
    public class StarterMultiBookingPlayers : ViewModelBase
    {
        private bool _IsFirstPriceBandChecked;
        private bool _IsSecondPriceBandChecked;
        private bool _IsThirdPriceBandChecked;
        private bool _IsFourthPriceBandChecked;
        private bool _IsFirstPriceBandEnabled;
        private bool _IsSecondPriceBandEnabled;
        private bool _IsThirdPriceBandEnabled;
        private bool _IsFourthPriceBandEnabled;
        /// <summary>
        /// Golfers raises no change notification, so a bound view sees only the value it had when
        /// it bound.
        /// </summary>
        public string Golfers { get; set; }

        public bool IsFirstPriceBandChecked
        {
            get => _IsFirstPriceBandChecked;
            set
            {
                // The field is set before the others are cleared, and the others are set to false.
                // A false value skips the clearing block, so the nested setters stop after one
                // level. For example, checking the second band while the first is checked sets the
                // first, third and fourth bands to false and then notifies the second, which gives
                // four notifications.
                _IsFirstPriceBandChecked = value;
                // Setting false clears only this band, so all four bands can end up unchecked.
                if (value)
                {
                    IsSecondPriceBandChecked = false;
                    IsThirdPriceBandChecked = false;
                    IsFourthPriceBandChecked = false;
                }
                // No equality check is made, so setting the same value again still raises the
                // notification.
                RaisePropertyChanged(nameof(IsFirstPriceBandChecked));
            }
        }

        public bool IsSecondPriceBandChecked
        {
            get => _IsSecondPriceBandChecked;
            set
            {
                _IsSecondPriceBandChecked = value;
                if (value)
                {
                    IsFirstPriceBandChecked = false;
                    IsThirdPriceBandChecked = false;
                    IsFourthPriceBandChecked = false;
                }
                RaisePropertyChanged(nameof(IsSecondPriceBandChecked));
            }
        }

        public bool IsThirdPriceBandChecked
        {
            get => _IsThirdPriceBandChecked;
            set
            {
                _IsThirdPriceBandChecked = value;
                if (value)
                {
                    IsFirstPriceBandChecked = false;
                    IsSecondPriceBandChecked = false;
                    IsFourthPriceBandChecked = false;
                }
                RaisePropertyChanged(nameof(IsThirdPriceBandChecked));
            }
        }

        public bool IsFourthPriceBandChecked
        {
            get => _IsFourthPriceBandChecked;
            set
            {
                _IsFourthPriceBandChecked = value;
                if (value)
                {
                    IsFirstPriceBandChecked = false;
                    IsSecondPriceBandChecked = false;
                    IsThirdPriceBandChecked = false;
                }
                RaisePropertyChanged(nameof(IsFourthPriceBandChecked));
            }
        }

        /// <summary>
        /// Enabled state does not stop code from checking a band; the view decides what a disabled
        /// band means.
        /// </summary>
        public bool IsFirstPriceBandEnabled
        {
            get => _IsFirstPriceBandEnabled;
            set
            {
                _IsFirstPriceBandEnabled = value;
                RaisePropertyChanged(nameof(IsFirstPriceBandEnabled));
            }
        }

        public bool IsSecondPriceBandEnabled
        {
            get => _IsSecondPriceBandEnabled;
            set
            {
                _IsSecondPriceBandEnabled = value;
                RaisePropertyChanged(nameof(IsSecondPriceBandEnabled));
            }
        }

        public bool IsThirdPriceBandEnabled
        {
            get => _IsThirdPriceBandEnabled;
            set
            {
                _IsThirdPriceBandEnabled = value;
                RaisePropertyChanged(nameof(IsThirdPriceBandEnabled));
            }
        }

        public bool IsFourthPriceBandEnabled
        {
            get => _IsFourthPriceBandEnabled;
            set
            {
                _IsFourthPriceBandEnabled = value;
                RaisePropertyChanged(nameof(IsFourthPriceBandEnabled));
            }
        }
    }
}
