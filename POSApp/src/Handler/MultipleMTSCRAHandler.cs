/*
 * Finds the USB card readers that the MTSCRA library reports, opens one reader object per device,
 * and turns each swipe into a CardData object that is passed on through two delegate fields.
 * InitiateCardSwipe must run first. It starts discovery, and the device-list callback builds and
 * opens the per-device readers. Accepted swipes go to CardSwipeDetectedEventHandler. Refused or
 * unrecognised swipes produce a text message on MessageFromCardSwipeEvent. CloseCardSwipe closes
 * the readers gathered since the last InitiateCardSwipe.
 */
using MTLIB;
using MTSCRANET;
using POSApp.DialogWindows;
using System;
using System.Collections.Generic;

namespace POSApp.Handler
{
    public class MultipleMTSCRAHandler
    {
        /// <summary>
        /// Used only to request the device list; swipes arrive on the separate reader objects kept
        /// in m_SCRAList.
        /// </summary>
        MTSCRA mTSCRA;
        List<MTSCRA> m_SCRAList;
        MTDeviceInformation mTDevice;
        CardData swipeCardData;
        public delegate void EventHandler(object sender, SwipeEventHandlerArguments e);
        public EventHandler MessageFromCardSwipeEvent;
        public delegate void CardSwipeEventHandler(object sender, SwipeEventHandlerArguments e);
        public CardSwipeEventHandler CardSwipeDetectedEventHandler;
        /// <summary>
        /// Replaces the list on each call, so readers opened by an earlier call are no longer
        /// reached by CloseCardSwipe.
        /// </summary>
        public void InitiateCardSwipe()
        {
            mTSCRA = new MTSCRA();
            m_SCRAList = new List<MTSCRA>();
            mTSCRA.OnDeviceList += new MTSCRA.DeviceListHandler(OnDeviceList);
            mTSCRA.setConnectionType(MTConnectionType.USB);
            mTSCRA.requestDeviceList(MTConnectionType.USB);
        }

        public void CloseCardSwipe()
        {
            if (m_SCRAList != null && m_SCRAList.Count > 0)
            {
                m_SCRAList.ForEach(s =>
                {
                    s.closeDevice();
                });
            }
        }
        private void OnDeviceList(Object sender, MTConnectionType connectionType, List<MTDeviceInformation> deviceList)
        {
            // An empty device list leaves nothing opened and no swipe handler attached.
            if (deviceList.Count > 0)
            {
                foreach (MTDeviceInformation device in deviceList)
                {
                    MTSCRA scra = new MTSCRA();
                    scra.setAddress(device.Address);
                    scra.OnDataReceived += new MTSCRA.DataReceivedHandler(OnDataReceived);
                    scra.setConnectionType(MTConnectionType.USB);
                    scra.requestDeviceList(MTConnectionType.USB);
                    m_SCRAList.Add(scra);
                }
                // Opening starts only after every reported device has been configured and added,
                // so each entry in the list is opened.
                m_SCRAList.ForEach(s =>
                {
                    s.openDevice();
                });
            }

        }
        void OnDataReceived(Object sender, IMTCardData cardData)
        {
            CardData swipeCardData = new CardData();
            swipeCardData.isHID = true;
            swipeCardData.Track1 = cardData.getTrack1();
            swipeCardData.Track2 = cardData.getTrack2();
            swipeCardData.Track3 = cardData.getTrack3();
            swipeCardData.KSN = cardData.getKSN();
            swipeCardData.Track1Masked = cardData.getTrack1Masked();
            swipeCardData.Track2Masked = cardData.getTrack2Masked();
            swipeCardData.Track3Masked = cardData.getTrack3Masked();
            // The decoded swipe is kept in the field so it can be passed to receivers below; the
            // local variable shadows the field until this point.
            this.swipeCardData = swipeCardData;

            // The KSN test runs first, so a swipe that passes it is refused even if it would also
            // pass the later tests. Receivers get the CardData as the sender and null event
            // arguments.
            if (swipeCardData.IsHIDSwipeKSNUsable())
            {
                MessageFromCardSwipeEvent(string.Format("Please use unencrypted Magtek device.."), null);
            }
            else if (swipeCardData.IsHIDSwipeUsable())
            {
                if (CardSwipeDetectedEventHandler != null)
                    CardSwipeDetectedEventHandler(this.swipeCardData, null);
            }
            else if (swipeCardData.IsHIDSwipeUsableMasked())
            {
                if (CardSwipeDetectedEventHandler != null)
                    CardSwipeDetectedEventHandler(this.swipeCardData, null);
            }
            else
            {
                MessageFromCardSwipeEvent(string.Format("Unknown format of swipe string"), null);
            }
        }
    }
}
