/*
 * Captures a signature for a cart agreement on an ink canvas and converts it to and from
 * Base64-encoded BMP text. AgreementSignature renders whatever the canvas shows, including
 * strokes, child elements and a background image, into a bitmap. ConvertStringToInk reverses this
 * by setting a decoded image as the canvas background. Clear resets the canvas to a plain white
 * background.
 */
using POSApp.Common;
using POSApp.ViewModels;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for CartAgreementSignatureWindow.xaml
    /// </summary>
    public partial class CartAgreementSignatureWindow : Window
    {
        #region MEF Parts
        [Import]
        public Microsoft.Practices.Prism.Events.IEventAggregator EventAggregator { get; set; }

        public CartAgreementSignatureWindowViewModel viewModel
        {
            get
            {
                return this.DataContext as CartAgreementSignatureWindowViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        #endregion 

        public CartAgreementSignatureWindow(Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator, long reservationParticipantId, long? BookingId, long? customerId)
        {
            InitializeComponent();
            this.EventAggregator = eventAggregator;
            this.viewModel = new CartAgreementSignatureWindowViewModel(eventAggregator, this, reservationParticipantId, BookingId, customerId);
        }

        public string AgreementSignature()
        {
            // The canvas counts as blank only if it has no strokes and no children and its
            // background is a solid white brush. In that case null is returned. A background image
            // loaded by ConvertStringToInk is still exported even when nothing new has been drawn.
            if ((myInkCanvasForAgreement.Strokes.Count == 0 && myInkCanvasForAgreement.Children.Count == 0)
                && myInkCanvasForAgreement.Background as SolidColorBrush != null
                && ((SolidColorBrush)myInkCanvasForAgreement.Background).Color == Colors.White)
            {
                return null;
            }
            Size size = new Size(myInkCanvasForAgreement.ActualWidth, myInkCanvasForAgreement.ActualHeight);
            // The canvas is laid out again at its current size with zero margin so that rendering
            // starts at its top-left corner. The margin stays at zero after the call.
            myInkCanvasForAgreement.Margin = new Thickness(0, 0, 0, 0);

            myInkCanvasForAgreement.Measure(size);
            myInkCanvasForAgreement.Arrange(new Rect(size));

            // At 96 DPI one device-independent unit is one pixel, so a 300.7 by 120 canvas becomes
            // a 300 by 120 bitmap after the int casts.
            RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)size.Width, (int)size.Height, 96d, 96d, PixelFormats.Pbgra32);
            renderBitmap.Render(myInkCanvasForAgreement);

            BmpBitmapEncoder encoder = new BmpBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(renderBitmap));
            byte[] bitmapBytes;
            using (MemoryStream ms = new MemoryStream())
            {
                encoder.Save(ms);
                ms.Position = 0;
                bitmapBytes = ms.ToArray();
            }
            return Convert.ToBase64String(bitmapBytes);
        }

        public void ConvertStringToInk(string signature)
        {
            try
            {
                byte[] bitmapBytes = Convert.FromBase64String(signature);
                using (MemoryStream ms = new MemoryStream(bitmapBytes))
                {
                    // Only BMP data decodes here, which matches what AgreementSignature produces.
                    // OnLoad reads the whole image before the stream is disposed. The image
                    // becomes the background, not ink strokes.
                    ImageBrush brushImage = new ImageBrush(new BmpBitmapDecoder(ms, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad).Frames[0]);
                    myInkCanvasForAgreement.Background = brushImage;

                }
            }
            catch (Exception ex)
            {
                // Bad Base64 or non-BMP data shows the exception text and leaves the canvas
                // unchanged.
                MessageBox.Show(ex.ToString());
            }
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            myInkCanvasForAgreement.Strokes.Clear();
            myInkCanvasForAgreement.Children.Clear();
            // A solid white brush is exactly the blank state that AgreementSignature checks for.
            myInkCanvasForAgreement.Background = new SolidColorBrush(Colors.White);
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void busyIndicator_Loaded_SignatureView(object sender, RoutedEventArgs e)
        {
        }
    }
}
