/*
 * Backs a view that fetches an online meeting room link from the server and lets the user open it
 * or copy it. ViewLoaded sends the request and switches two visibility properties, so the view
 * shows a spinner while waiting and the link text afterwards. EnterRoom and Copylink both read the
 * link that a successful response stored, so neither does anything until a load has set it.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using RestSharp;
using System.Net;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    [Export(typeof(OnlineMeetingRoomViewModel))]
    public class OnlineMeetingRoomViewModel : ViewModelBase
    {
        string _OnlineMeetingRoomLink;
        public string OnlineMeetingRoomLink
        {
            get
            {
                return _OnlineMeetingRoomLink;
            }
            set
            {
                _OnlineMeetingRoomLink = value;
                RaisePropertyChanged("OnlineMeetingRoomLink");
            }
        }
        /// <summary>
        /// Starts as Visibility.Visible, the enum's default value, until ViewLoaded collapses it.
        /// </summary>
        private Visibility _LinkTextVisibility;
        public Visibility LinkTextVisibility
        {
            get
            {
                return _LinkTextVisibility;
            }
            set
            {
                _LinkTextVisibility = value;
                RaisePropertyChanged("LinkTextVisibility");
            }
        }
        private Visibility _SpinnerVisibility = Visibility.Collapsed;
        public Visibility SpinnerVisibility
        {
            get
            {
                return _SpinnerVisibility;
            }
            set
            {
                _SpinnerVisibility = value;
                RaisePropertyChanged("SpinnerVisibility");
            }
        }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand EnterRoomCommand { get; set; }
        public ICommand CopylinkCommad { get; set; }
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// MEF fills the [Import] properties only after this constructor returns, so they can't be
        /// used here; the constructor just wires the three commands to their handlers.
        /// </summary>
        [ImportingConstructor]
        public OnlineMeetingRoomViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            EnterRoomCommand = new DelegateCommand(EnterRoom);
            CopylinkCommad = new DelegateCommand(Copylink);
        }
        public void ViewLoaded()
        {
            SpinnerVisibility = Visibility.Visible;
            LinkTextVisibility = Visibility.Collapsed;
            // The callback runs when the response arrives. On a 401 it logs out and returns before
            // touching the visibility properties, so the spinner stays shown.
            POSDataAccess.GetOnlineMeetingLink(null, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // BeginInvoke only queues the deserialization and assignment on the UI thread,
                    // and the two visibility changes below run at once without waiting for it.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var res = JsonConvert.DeserializeObject<OnlineMeetingRoom>(xx.Content);
                        OnlineMeetingRoomLink = res.channelURL;
                    }));
                    SpinnerVisibility = Visibility.Collapsed;
                    LinkTextVisibility = Visibility.Visible;
                }
                else
                {
                    // MessageBox.Show blocks until it is dismissed, so the spinner is hidden only
                    // after the user closes the message.
                    MessageBox.Show("Something went wrong");
                    SpinnerVisibility = Visibility.Collapsed;
                    LinkTextVisibility = Visibility.Visible;
                }
            });
        }
        public void EnterRoom()
        {
            if (OnlineMeetingRoomLink != null)
            {
                Uri roomUri;
                if (Uri.TryCreate(OnlineMeetingRoomLink, UriKind.Absolute, out roomUri)
                    && (roomUri.Scheme == Uri.UriSchemeHttp || roomUri.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(roomUri.AbsoluteUri);
                }
            }
        }
        public void Copylink()
        {
            if (OnlineMeetingRoomLink != null)
            {
                // Puts the stored link on the Windows Forms clipboard as plain text.
                System.Windows.Forms.Clipboard.SetText(OnlineMeetingRoomLink);
            }
        }

    }
}
