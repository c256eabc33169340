/*
 * Holds the punch card shown in the punch card window, along with the window and event aggregator
 * it was created with.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using POSApp.DialogWindows;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels
{
    /// <summary>
    /// State of the punch card window: the card being sold or shown.
    /// </summary>
    [Export(typeof(PunchCardWindowViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PunchCardWindowViewModel : ViewModelBase
    {
        private readonly PunchCardWindow punchCardWindow;

        public IEventAggregator EventAggregator { get; set; }

        private PunchCard punchCard;
        public PunchCard PunchCard
        {
            get { return punchCard; }
            set { punchCard = value; RaisePropertyChanged("PunchCard"); }
        }

        /// <summary>
        /// The card is set through the PunchCard property, so its change notification fires during
        /// construction too.
        /// </summary>
        public PunchCardWindowViewModel(PunchCardWindow punchCardWindow, PunchCard punchCard, IEventAggregator eventAggregator)
        {
            this.punchCardWindow = punchCardWindow;
            this.PunchCard = punchCard;
            this.EventAggregator = eventAggregator;
        }
    }
}
