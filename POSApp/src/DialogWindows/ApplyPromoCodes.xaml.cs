/*
 * Lets the user enter a promo code and checks it with the server for the club of the selected
 * course. The code and club id go to POSDataAccess.ApplyPromoCode, and its callback receives the
 * HTTP response. On OK the JSON body is read as an ApplyPromoCodeResponse, and the result is
 * written onto the POSOrder on the UI dispatcher. A returned record sets the discount, code and id
 * and closes the window. No record clears all three and shows the server's message.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;


namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for ApplyPromoCodes.xaml
    /// </summary>
    public partial class ApplyPromoCodes : Window
    {
        private POSOrder pOSOrder;
        public ApplyPromoCodes(POSOrder aPOSOrder)
        {
            this.InitializeComponent();
            // ApplyPromoCode later writes the promo code and its id onto the order given here.
            this.POSOrder = aPOSOrder;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises property changed event
        /// </summary>
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public POSOrder POSOrder
        {
            set
            {
                this.pOSOrder = value;
                this.RaisePropertyChanged("POSOrder");
            }
            get
            {
                return this.pOSOrder;
            }
        }
        Discount _promoCodeDiscount;
        public Discount PromoCodeDiscount
        {
            set
            {
                this._promoCodeDiscount = value;
                this.RaisePropertyChanged("PromoCodeDiscount");
            }
            get
            {
                return this._promoCodeDiscount;
            }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            ApplyPromoCode();
        }
        public void ApplyPromoCode()
        {
            // The club id is read through ApplicationData.Instance.SelectedCourse, so a course
            // must be selected before this runs, or a NullReferenceException is thrown. The result
            // is handled only in the callback.
            POSDataAccess.ApplyPromoCode(TextBoxPromoCodeIdentifier.Text, ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                // An unauthorized response ends the callback with no message and no change to the
                // order or the discount.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    return;

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApplyPromoCodeResponse>(xx.Content);

                    // The order, the discount property and Close are updated inside a dispatcher
                    // invocation, so they run on the application's UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                    {
                        // A null Record means the code was not accepted, so any promo code set
                        // earlier is removed from the order along with its discount.
                        if (result.Record == null)
                        {
                            this.PromoCodeDiscount = null;
                            this.POSOrder.PromoCodesV2 = null;
                            this.POSOrder.PromoCodesV2Id = null;
                            AlertManager.ShowAlert(result.Message, null, 2000);
                        }
                        else
                        {
                            this.PromoCodeDiscount = result.Record.DiscountDetails;
                            this.POSOrder.PromoCodesV2 = result.Record.Code;
                            this.POSOrder.PromoCodesV2Id = result.Record.ID;
                            Close();
                        }
                    }));
                }
                else
                {
                    // Any status other than OK or Unauthorized ends here with a generic message
                    // and leaves the order unchanged.
                    MessageBox.Show("Something went wrong");
                }
            });
        }

    }
}
