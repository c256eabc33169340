/*
 * Shows a cart agreement item in a window whose constructor builds its own view model from the
 * caller's aggregator and ids, passing itself so the view model can call back.
 * ConvertSignatureToImage decodes a Base64 BMP signature and lays it under the signature ink
 * canvas as its background, and any failure is shown in a message box instead of being thrown.
 */
using System;
using Microsoft.Practices.Prism.Events;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using POSApp.ViewModels.Settings;
namespace POSApp.Views.Settings
{
    public partial class CartAgreementItemView
    {
        /// <summary>
        /// The constructor assigns this itself, so it is set even though the window is created
        /// directly rather than composed.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public CartAgreementItemViewModel viewModel
        {
            get
            {
                return this.DataContext as CartAgreementItemViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        /// <summary>
        /// Not built by MEF: the caller passes the aggregator and ids, and the view model gets a
        /// reference back to this window.
        /// </summary>
        public CartAgreementItemView(IEventAggregator eventAggregator, long reservationParticipantId, long? reservationId, long? selectedCustomerId)
        {
            InitializeComponent();
            EventAggregator = eventAggregator;
            var viewModel = new CartAgreementItemViewModel(eventAggregator, this, reservationParticipantId, reservationId, selectedCustomerId);
            // The local variable shadows the property, hence this; the setter stores the view
            // model as DataContext.
            this.viewModel = viewModel;
        }

        //ConvertSignatureToImage
        public void ConvertSignatureToImage(string signature)
        {
            try
            {
                byte[] byteArray = Convert.FromBase64String(signature);
                using (MemoryStream ms = new MemoryStream(byteArray))
                {
                    // Only BMP data decodes, so other formats throw into the catch below. OnLoad
                    // reads every pixel before the using block disposes the stream.
                    BmpBitmapDecoder decoder = new BmpBitmapDecoder(ms,
                                                                    BitmapCreateOptions.PreservePixelFormat,
                                                                    BitmapCacheOption.OnLoad);
                    ImageBrush imgBrush = new ImageBrush(decoder.Frames[0]);
                    this.myInkCanvasForSignature.Background = imgBrush;
                }
            }
            catch (Exception ex)
            {
                // Shows the full exception text, stack trace included.
                MessageBox.Show(ex.ToString());
            }
        }


        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void busyIndicator_Loaded_ItemView(object sender, RoutedEventArgs e)
        {

        }
    }
}
