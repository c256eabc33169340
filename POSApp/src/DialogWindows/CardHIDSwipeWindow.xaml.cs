using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using MTLIB;
using MTSCRANET;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Holds one card swipe, either raw keyboard-wedge text or track data from the USB reader,
    /// together with the name and KSN values parsed from it.
    /// </summary>
    public class CardData
    {
        public bool isHID{ get; set; }

        public string OriginalSwipeStringWithKSN { get; set; }
        public bool CanAttemptPaymentWithKSN { get; set; }
        public bool CanAttemptPaymentWithoutKSN { get; set; }
        public string KSN { get; set; }
        public string MagDataForKSN { get; set; }
        public string FullName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        
        //HID Card Reader       
        public string Track1 { get; set; }
        public string Track2 { get; set; }
        public string Track3 { get; set; }
        public string Track1Masked { get; set; }
        public string Track2Masked { get; set; }
        public string Track3Masked { get; set; }

        public string GiftCardSwipeStringNumber { get; set; }
        public string GiftCardNumber { get; set; }

        /// <summary>
        /// Returns the index of the first character of source that is not in chars. For ("0012",
        /// "0") this is 2. It returns null when every character is in chars or source is empty, and
        /// 0 when chars is empty.
        /// </summary>
        public int? FindFirstNotOf(string source, string chars)
        {
            if (source == null) { throw new ArgumentNullException("source"); }
            if (chars == null) { throw new ArgumentNullException("chars"); }
            if (source.Length == 0) { return null; }
            if (chars.Length == 0) { return 0; }

            for (int i = 0; i < source.Length; i++) if (chars.IndexOf(source[i]) == -1) return i;

            return null;
        }

        /// <summary>
        /// Parses the keyboard swipe string. Fields are separated by ';' and then by '|': field 2
        /// is the encrypted track, field 3 is the decrypted track and field 9 is the KSN. All
        /// outputs are reset first, so any parse failure leaves them empty and
        /// CanAttemptPaymentWithKSN false.
        /// </summary>
        public void InterpretKeyboardSwipeDataForKSN()
        {
            this.CanAttemptPaymentWithKSN = false;            
            this.MagDataForKSN = string.Empty;
            this.KSN = string.Empty;
            this.FullName = string.Empty;
            this.FirstName = string.Empty;
            this.LastName = string.Empty;

            try
            {
                var swipeStringSplit = this.OriginalSwipeStringWithKSN.Split(';');
                // Split always returns at least one element, so a string that is too short fails
                // at the indexing below and is absorbed by the outer catch.
                if (swipeStringSplit.Count() == 0)
                {
                    throw new Exception("Unknow format of swipe string");
                }
           
                var secondSegment = swipeStringSplit[1];
                var secondSegmentSplit = secondSegment.Split('|');
                if (secondSegmentSplit.Count() == 0)
                {
                    throw new Exception("Unknow format of swipe string");
                }

                var encryptedTrack = secondSegmentSplit[2];
                var decryptedString = secondSegmentSplit[3];

                this.MagDataForKSN = decryptedString;
                // The decrypted track is preferred. The encrypted track is used only when the
                // decrypted one is empty.
                if (string.IsNullOrEmpty(this.MagDataForKSN)) this.MagDataForKSN = encryptedTrack;

                var anotherCode = secondSegmentSplit[9];
                this.KSN = anotherCode;

                if (!string.IsNullOrEmpty(this.MagDataForKSN) && !string.IsNullOrEmpty(this.KSN))
                {
                    this.CanAttemptPaymentWithKSN = true;

                    //Try to extract full name
                    try
                    {
                        var firstSegment = swipeStringSplit[0];
                        var firstSegmentSplit = firstSegment.Split('^');
                        // The name is the second '^' field of the first segment. A name failure
                        // leaves payment possible, since CanAttemptPaymentWithKSN is already true.
                        var name = firstSegmentSplit[1];
                        name = name.Replace("/", "");
                        name = name.Trim();
                        this.FullName = name;

                        //This is for the most common case
                        string[] split = name.Split(' ');

                        // Only the first three words are used: the first two form FirstName and
                        // the third is LastName.
                        if (split.Count() > 2)
                        {
                            this.FirstName = split[0] + " " + split[1];
                            this.LastName = split[2];
                        }
                        else if (split.Count() == 2)
                        {
                            this.FirstName = split[0];
                            this.LastName = split[1];
                        }
                        else
                        {
                            this.FirstName = split[0];
                            this.LastName = ""; //this is a strange case where a name is without a space
                        }
                    }
                    catch (Exception ex)
                    {
                        //Just ignore this one as we dont need it
                    }


                }
            }
            catch(Exception ex)
            {
                //we know messing around with the swipe string, so hide the exception in a quiet manner, this will be a background task
            }
        }

        /// <summary>
        /// Unlike the other interpreters, this one does not clear KSN, so the caller must set KSN
        /// before calling it.
        /// </summary>
        public void InterpretHIDSwipeDataForKSN()
        {
            this.CanAttemptPaymentWithKSN = false;
            this.MagDataForKSN = string.Empty;
            this.FullName = string.Empty;
            this.FirstName = string.Empty;
            this.LastName = string.Empty;

            try
            {
                //first check if this data is usable with a KSN
                if (this.IsHIDSwipeKSNUsable())
                {                    
                    this.CanAttemptPaymentWithKSN = true;
                    
                    // Track2 is preferred, with Track1 as the fallback.
                    this.MagDataForKSN = Track2;
                    if (string.IsNullOrEmpty(this.MagDataForKSN)) this.MagDataForKSN = Track1;

                    if (!string.IsNullOrEmpty(this.MagDataForKSN) && !string.IsNullOrEmpty(this.KSN))
                    {
                        this.CanAttemptPaymentWithKSN = true;

                        //Try to extract full name
                        try
                        {                            
                            string name = this.Track1Masked.Split('^')[1];
                            name = name.Replace("/", "");
                            name = name.Trim();
                            this.FullName = name;

                            //This is for the most common case
                            string[] split = name.Split(' ');

                            if (split.Count() > 2)
                            {
                                this.FirstName = split[0] + " " + split[1];
                                this.LastName = split[2];
                            }
                            else if (split.Count() == 2)
                            {
                                this.FirstName = split[0];
                                this.LastName = split[1];
                            }
                            else
                            {
                                this.FirstName = split[0];
                                this.LastName = ""; //this is a strange case where a name is without a space
                            }
                        }
                        catch (Exception ex)
                        {
                            //Just ignore this one as we dont need it
                        }


                    }
                }
            }
            catch (Exception ex)
            {
                //we know messing around with the swipe string, so hide the exception in a quiet manner, this will be a background task
            }
        }

        /// <summary>
        /// Parses the name from the unmasked Track1. '/' becomes a space here, so "SMITH/JOHN"
        /// gives FirstName "SMITH" and LastName "JOHN".
        /// </summary>
        public void InterpretHIDSwipeData()
        {
            this.CanAttemptPaymentWithKSN = false;
            this.MagDataForKSN = string.Empty;
            this.KSN = string.Empty;
            this.FullName = string.Empty;
            this.FirstName = string.Empty;
            this.LastName = string.Empty;

            try
            {

                //first check if this data is usable
                if (this.IsHIDSwipeUsable())
                {                    
                    //Try to extract full name
                    string name = Track1.Split('^')[1];
                    name = name.Replace("/", " ");
                    name = name.Trim();
                    this.FullName = name;

                    //This is for the most common case
                    string[] split = name.Split(' ');

                    if (split.Count() > 2)
                    {
                        this.FirstName = split[0] + " " + split[1];
                        this.LastName = split[2];
                    }
                    else if (split.Count() == 2)
                    {
                        this.FirstName = split[0];
                        this.LastName = split[1];
                    }
                    else
                    {
                        this.FirstName = split[0];
                        this.LastName = ""; //this is a strange case where a name is without a space
                    }
                }
            }
            catch (Exception ex)
            {
                //we know messing around with the swipe string, so hide the exception in a quiet manner, this will be a background task
            }
        }

        /// <summary>
        /// This needs at least one non-empty track and a KSN with a character other than '0'. A
        /// null KSN makes FindFirstNotOf throw, and the catch turns that into false.
        /// </summary>
        public bool IsHIDSwipeKSNUsable()
        {
            try
            {
                var ksnFirstNotOf0Index = FindFirstNotOf(KSN, "0");
                if (!string.IsNullOrEmpty(Track1) || !string.IsNullOrEmpty(Track2))
                {
                    if (ksnFirstNotOf0Index != null)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                //we know messing around with the swipe string, so hide the exception in a quiet manner, this will be a background task
                return false;
            }
        }

        /// <summary>
        /// Both tracks must be non-empty and Track1 must contain '^'. It returns true only when the
        /// parsing below runs without throwing. A missing name field or a null track throws and
        /// yields false.
        /// </summary>
        public bool IsHIDSwipeUsable()
        {
            try
            {

                //first check if this data is usable either with a KSN or not
                if (this.Track1 != "" && this.Track2 != "")
                {
                    if (this.Track1.IndexOf('^') == -1)
                    {
                        return false;
                    }
                    else
                    {
                        var firstSegment = this.Track1.Split('^');


                        string name = firstSegment[1];

                        #region Logic to take the last name and first name

                        var finfo = name.Replace("/", "").TrimEnd().Split(' ');

                        string fname = null;
                        string lname = null;
                        if (finfo.Count() > 2)
                        {
                            fname = finfo[0] + " " + finfo[1];
                            lname = finfo[2];
                        }
                        else
                            if (finfo.Count() == 2)
                        {
                            fname = finfo[0];
                            lname = finfo[1];
                        }
                        else
                        {
                            fname = finfo[0];
                        }

                        #endregion

                        #region Logic to take expiration date and service code

                        if (firstSegment.Length > 2 && !string.IsNullOrEmpty((firstSegment[2])) && firstSegment[2].Length >= 4)
                        {
                            string expirationDate = firstSegment[2].Substring(0, 2);
                            string serviceCode = firstSegment[2].Substring(2, 2);
                        }

                        #endregion

                        #region Logic to take Card Number

                        var secondSegment = this.Track2.Split('=');
                        var cardTrackNo = secondSegment[0].TrimStart();
                        cardTrackNo = cardTrackNo.Replace(";", "");

                        #endregion

                        return true;
                    }


                }

                return false;
            }
            catch (Exception ex)
            {
                //we know messing around with the swipe string, so hide the exception in a quiet manner, this will be a background task
                return false;
            }
        }

        /// <summary>
        /// This applies the same test to Track1Masked alone. Track2 is not consulted.
        /// </summary>
        public bool IsHIDSwipeUsableMasked()
        {
            try
            {
                //First check if this data is usable either with a KSN or not
                if (this.Track1Masked != "")
                {
                    if (this.Track1Masked.IndexOf('^') == -1)
                    {
                        return false;
                    }
                    else
                    {
                        var firstSegment = this.Track1Masked.Split('^');


                        string name = firstSegment[1];

                        #region Logic to take the last name and first name

                        var finfo = name.Replace("/", "").TrimEnd().Split(' ');

                        string fname = null;
                        string lname = null;
                        if (finfo.Count() > 2)
                        {
                            fname = finfo[0] + " " + finfo[1];
                            lname = finfo[2];
                        }
                        else
                            if (finfo.Count() == 2)
                        {
                            fname = finfo[0];
                            lname = finfo[1];
                        }
                        else 
                        {
                            fname = finfo[0];
                        }

                        #endregion

                        #region Logic to take expiration date and service code

                        if (firstSegment.Length > 2 && !string.IsNullOrEmpty((firstSegment[2])) && firstSegment[2].Length >= 4)
                        {
                            string expirationDate = firstSegment[2].Substring(0, 2);
                            string serviceCode = firstSegment[2].Substring(2, 2);
                        }

                        #endregion

                        #region Logic to take Card Number

                        var secondSegment = firstSegment[0].TrimStart();
                        var cardTrackNo = secondSegment.Replace("%B", "");

                        #endregion

                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                //we know messing around with the swipe string, so hide the exception in a quiet manner, this will be a background task
                return false;
            }

        }

        /// <summary>
        /// This mirrors InterpretHIDSwipeData but reads the masked Track1.
        /// </summary>
        public void InterpretHIDSwipeDataMasked()
        {
            this.CanAttemptPaymentWithKSN = false;
            this.MagDataForKSN = string.Empty;
            this.KSN = string.Empty;
            this.FullName = string.Empty;
            this.FirstName = string.Empty;
            this.LastName = string.Empty;

            try
            {
                //first check if this data is usable
                if (this.IsHIDSwipeUsableMasked())
                {
                    //Try to extract full name
                    string name = Track1Masked.Split('^')[1];

                    name = name.Replace("/", " ");
                    name = name.Trim();
                    this.FullName = name;

                    //This is for the most common case
                    string[] split = name.Split(' ');

                    if (split.Count() > 2)
                    {
                        this.FirstName = split[0] + " " + split[1];
                        this.LastName = split[2];
                    }
                    else if (split.Count() == 2)
                    {
                        this.FirstName = split[0];
                        this.LastName = split[1];
                    }
                    else
                    {
                        this.FirstName = split[0];
                        this.LastName = ""; //this is a strange case where a name is without a space
                    }
                }
            }
            catch (Exception ex)
            {
                //we know messing around with the swipe string, so hide the exception in a quiet manner, this will be a background task
            }
        }

        /// <summary>
        /// True when Track2 has text before its first '=' once ';' is removed. For example,
        /// ";1234=99" yields "1234".
        /// </summary>
        public bool DoesHIDSwipeHasCardTrackNo()
        {

            try
            {

                if (this.Track2 != "")
                {
                    //Try to get card tracking no
                    var secondSegment = this.Track2.Split('=');
                    var cardTrackNo = secondSegment[0].TrimStart();
                    cardTrackNo = cardTrackNo.Replace(";", "");

                    if (!string.IsNullOrEmpty(cardTrackNo))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                //we know messing around with the swipe string, so hide the exception in a quiet manner, this will be a background task
                return false;
            }

        }

        /// <summary>
        /// Extracts the gift card number from a keyboard swipe. For "%B12?;34=56?", the part after
        /// the first '?' is ";34=56". That is cut at '=' to ";34", and the text after ';' gives
        /// "34". A swipe without '?' throws at the index below, which leaves GiftCardNumber null.
        /// </summary>
        public void InterpretMagtekKeyboardSwipeDataForGiftCards()
        {
            this.GiftCardNumber = null;

            try
            {
                var swipe_data = this.GiftCardSwipeStringNumber;

                if (!string.IsNullOrWhiteSpace(swipe_data))
                {
                    //first get rid of everything after the first |. Some swipe cards do not have a | at all
                    swipe_data = swipe_data.Split('|')[0];

                    //then proceed assuming this was not an exception swipe card                       

                    var firstSegment = swipe_data.Split('?');
                    var secondSegment = firstSegment[1];

                    //if no second segment exists, take the first one
                    if (secondSegment == "") secondSegment = firstSegment[0];

                    //get rid of the ;; if exists
                    secondSegment = secondSegment.Replace(";;", "#;");
                    secondSegment = secondSegment.Replace("=;", "#;");
                    var tokens = secondSegment.Split('=');
                    var firstToken = tokens[0];
                    var firstTokens = firstToken.Split(';');
                    // Exactly one ';' means the number follows it. Otherwise any '%' is stripped
                    // from the whole token.
                    if (firstTokens.Length == 2)
                    {
                        firstToken = firstTokens[1];
                    }
                    else
                    {
                        firstToken = firstTokens[0]?.Replace("%", "");
                    }
                    firstToken = firstToken.TrimStart();
                    if (firstToken != "")
                    {
                        this.GiftCardNumber = firstToken;
                    }
                }
            }
            catch (Exception ex)
            {
                //we know messing around with the swipe string, so hide the exception in a quiet manner, this will be a background task
            }

        }

        /// <summary>
        /// True when the swipe contains at least one '?', which
        /// InterpretMagtekKeyboardSwipeDataForGiftCards needs to reach its second segment.
        /// </summary>
        public bool IsAPossibleMagtekKeyboardSwipeDataForGiftCards()
        {
            bool rc = false;

            try
            {
                var swipe_data = this.GiftCardSwipeStringNumber;

                if (!string.IsNullOrWhiteSpace(swipe_data))
                {

                    var firstSegment = swipe_data.Split('?');

                    if (firstSegment.Count() > 1)
                    {
                        rc = true;
                    }
                }
            }
            catch (Exception ex)
            {
                //we know messing around with the swipe string, so hide the exception in a quiet manner, this will be a background task
            }

            return rc;
        }

    }

    /// <summary>
    /// Interaction logic for CardHIDSwipeWindow.xaml
    /// </summary>
    public partial class CardHIDSwipeWindow : Window
    {
        CardSwipeDialogResult result;
        CardData cardData;
        private MTSCRA m_SCRA;
        private MTDeviceInformation device;

        public CardSwipeDialogResult Result
        {
            get { return this.result; }
            private set { this.result = value; }
        }

        public CardData CardData
        {
            get { return this.cardData; }
            private set { this.cardData = value; }
        }

        /// <summary>
        /// The result starts as Cancel so that any close other than a swipe reports Cancel. The
        /// reader is opened asynchronously through OnDeviceList.
        /// </summary>
        public CardHIDSwipeWindow()
        {
            this.InitializeComponent();

            //Set dialog result
            this.Result = CardSwipeDialogResult.Cancel;

            m_SCRA = new MTSCRA();
            m_SCRA.OnDeviceList += OnDeviceList;
            m_SCRA.OnDataReceived += OnDataReceived;

            m_SCRA.setConnectionType(MTConnectionType.USB);
            m_SCRA.requestDeviceList(MTConnectionType.USB);
        }

        protected void OnDeviceList(object sender, MTConnectionType connectionType, List<MTDeviceInformation> deviceList)
        {
            // Only the first USB device found is opened. With none found, the window waits until
            // it is closed.
            if (deviceList.Count > 0)
            {
                device = deviceList[0];
                m_SCRA.setAddress(device.Address);
                m_SCRA.openDevice();
            }
        }

        /// <summary>
        /// The first swipe ends the dialog with Ok. Only the track fields are filled, and the
        /// Interpret methods are left for the caller.
        /// </summary>
        protected void OnDataReceived(object sender, IMTCardData cardData)
        {
            CardData account = new CardData();
            account.Track1 = cardData.getTrack1();
            account.Track2 = cardData.getTrack2();
            account.Track3 = cardData.getTrack3();
            account.Track1Masked = cardData.getTrack1Masked();
            account.Track2Masked = cardData.getTrack2Masked();
            account.Track3Masked = cardData.getTrack3Masked();
            this.CardData = account;
            this.Result = CardSwipeDialogResult.Ok;
            this.Close();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close path, both swipe and button, so the reader is always released.
            m_SCRA.closeDevice();
        }
    }


}
