/*
 * Collects a new customer's first name, last name, email, mobile number and gender, and posts them
 * with the selected course's ID as JSON to the Customers/Add endpoint. btnSubmit_Click runs a
 * chain of field checks, each of which shows a message box and stops. Only when first and last
 * name plus an email or mobile number are present, and any email passes
 * CommonFunctions.IsEmailValid, does it build the request and call ClientPostRequest. The server's
 * Message is shown to the user, IsValid is set, and the window closes only when the returned
 * Status is 1. NumberValidationTextBox limits typed input to digits with at most one decimal
 * point.
 */
using MahApps.Metro.SimpleChildWindow;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Config;
using POSApp.Models;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp
{
    /// <summary>
    /// Interaction logic for AddCustomerWindow.xaml
    /// </summary>
    public partial class AddCustomerWindow : Window
    {
        /// <summary>
        /// Starts false and is set to true only after the server returns a success status code,
        /// whatever Status value the body carries. Closing the window with CloseBtn leaves it
        /// false.
        /// </summary>
        private bool isValid;

        public bool IsValid { get => isValid; set => isValid = value; }

        public AddCustomerWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Event perform when submit button clicked 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            var customerModel = new AddCustomerRequestModel();
            // The course ID is read before any validation, so
            // ApplicationData.Instance.SelectedCourse must already be set when Submit is clicked.
            customerModel.CourseId = ApplicationData.Instance.SelectedCourse.ID;
            // A field counts as filled when it is not null or empty, so text made only of spaces
            // passes every check in this chain.
            if (string.IsNullOrEmpty(this.txtFirstName.Text) && !string.IsNullOrEmpty(this.txtLastName.Text) && !string.IsNullOrEmpty(this.txtEmail.Text) && !string.IsNullOrEmpty(this.txtMobileNo.Text))
            {
                System.Windows.Forms.MessageBox.Show("Please Enter First Name");
            }

            else if (!string.IsNullOrEmpty(this.txtFirstName.Text) && string.IsNullOrEmpty(this.txtLastName.Text) && string.IsNullOrEmpty(this.txtEmail.Text) && string.IsNullOrEmpty(this.txtMobileNo.Text))
            {
                System.Windows.Forms.MessageBox.Show("Please Enter Last Name and Email or Mobile No.");
            }

            else if (string.IsNullOrEmpty(this.txtFirstName.Text) && !string.IsNullOrEmpty(this.txtLastName.Text) && string.IsNullOrEmpty(this.txtEmail.Text) && string.IsNullOrEmpty(this.txtMobileNo.Text))
            {
                System.Windows.Forms.MessageBox.Show("Please Enter First Name and Email or Mobile No.");
            }
            else if (string.IsNullOrEmpty(this.txtFirstName.Text) && string.IsNullOrEmpty(this.txtLastName.Text) && !string.IsNullOrEmpty(this.txtEmail.Text) && string.IsNullOrEmpty(this.txtMobileNo.Text))
            {
                System.Windows.Forms.MessageBox.Show("Please Enter First Name, Last Name ");
            }
            else if (string.IsNullOrEmpty(this.txtFirstName.Text) && string.IsNullOrEmpty(this.txtLastName.Text) && !string.IsNullOrEmpty(this.txtEmail.Text) && !string.IsNullOrEmpty(this.txtMobileNo.Text))
            {
                System.Windows.Forms.MessageBox.Show("Please Enter First Name and Last Name ");
            }
            else if (!string.IsNullOrEmpty(this.txtFirstName.Text) && !string.IsNullOrEmpty(this.txtLastName.Text) && string.IsNullOrEmpty(this.txtEmail.Text) && string.IsNullOrEmpty(this.txtMobileNo.Text))
            {
                System.Windows.Forms.MessageBox.Show("Please Enter Email or Mobile no. ");
            }
            else if (!string.IsNullOrEmpty(this.txtEmail.Text) && !CommonFunctions.IsEmailValid(this.txtEmail.Text))
            {
                System.Windows.Forms.MessageBox.Show("Enter Valid Email");
            }
            else if (!string.IsNullOrEmpty(this.txtFirstName.Text) && string.IsNullOrEmpty(this.txtLastName.Text) &&    string.IsNullOrEmpty(this.txtEmail.Text) && !string.IsNullOrEmpty(this.txtMobileNo.Text))
            {
                System.Windows.Forms.MessageBox.Show("Please Enter Last Name");
            }
            else if (string.IsNullOrEmpty(this.txtFirstName.Text) && !string.IsNullOrEmpty(this.txtLastName.Text) && !string.IsNullOrEmpty(this.txtEmail.Text) && string.IsNullOrEmpty(this.txtMobileNo.Text))
            {
                System.Windows.Forms.MessageBox.Show("Please Enter First Name ");
            }
            else if (string.IsNullOrEmpty(this.txtFirstName.Text) && !string.IsNullOrEmpty(this.txtLastName.Text) && string.IsNullOrEmpty(this.txtEmail.Text) && !string.IsNullOrEmpty(this.txtMobileNo.Text))
            {
                System.Windows.Forms.MessageBox.Show("Please Enter First Name ");
            }
            else if (!string.IsNullOrEmpty(this.txtFirstName.Text) && string.IsNullOrEmpty(this.txtLastName.Text) && !string.IsNullOrEmpty(this.txtEmail.Text) && string.IsNullOrEmpty(this.txtMobileNo.Text))
            {
                System.Windows.Forms.MessageBox.Show("Please Enter Last Name ");
            }
            else if (string.IsNullOrEmpty(this.txtFirstName.Text) && string.IsNullOrEmpty(this.txtLastName.Text) && string.IsNullOrEmpty(this.txtEmail.Text) && !string.IsNullOrEmpty(this.txtMobileNo.Text))
            {
                System.Windows.Forms.MessageBox.Show("Please Enter First Name and Last Name ");
            }
            else if (!string.IsNullOrEmpty(this.txtFirstName.Text) && string.IsNullOrEmpty(this.txtLastName.Text) && !string.IsNullOrEmpty(this.txtEmail.Text) && !string.IsNullOrEmpty(this.txtMobileNo.Text))
            {
                System.Windows.Forms.MessageBox.Show("Please Enter Last Name");
            }
            else if (string.IsNullOrEmpty(this.txtFirstName.Text) && string.IsNullOrEmpty(this.txtLastName.Text) && string.IsNullOrEmpty(this.txtEmail.Text) && string.IsNullOrEmpty(this.txtMobileNo.Text))
            {
                System.Windows.Forms.MessageBox.Show("Please Enter All Fields");
            }

            else if (!string.IsNullOrEmpty(this.txtFirstName.Text) && !string.IsNullOrEmpty(this.txtLastName.Text) || !string.IsNullOrEmpty(this.txtEmail.Text) || !string.IsNullOrEmpty(this.txtMobileNo.Text))

            {
                customerModel.FirstName = this.txtFirstName.Text;
                customerModel.LastName = this.txtLastName.Text;
                customerModel.Email = this.txtEmail.Text;
                customerModel.MobileNo = this.txtMobileNo.Text;
                // Male checked gives "M"; any other checked state gives "F".
                customerModel.Gender = RadioButtonMale.IsChecked.Value == true ? "M" : "F";
                HttpResponseMessage response;
                try
                {
                    // Non-success status codes and network failures both end in the catch below,
                    // which shows the exception text and leaves IsValid unchanged.
                    response = await ClientPostRequest("Customers/Add", customerModel);
                    // A status code that is not a success throws here and is reported below, so
                    // the IsSuccessStatusCode check that follows is then always true.
                    response.EnsureSuccessStatusCode();//Checking if the response is succussfull or not
                                                       //initial checking to see if it is succussfull or not
                }
                catch (Exception ex)
                {
                    AlertManager.ShowAlert(ex.Message);
                    return;
                }
                if (response.IsSuccessStatusCode)
                {
                    //Read the contents of the response
                    var result = response.Content.ReadAsAsync<Newtonsoft.Json.Linq.JContainer>().Result;
                    // The response body is expected to be a JSON object with Message and Status
                    // fields.
                    string resultMessage = (string)result["Message"];
                    int resultStatus = Convert.ToInt32(result["Status"]);
                    AlertManager.ShowAlert(resultMessage);
                    IsValid = true;
                    // Only Status 1 closes the window. Any other value, for example 0 with a
                    // server message, shows that message and leaves the form open with IsValid
                    // already true.
                    if (resultStatus == 1)
                    {
                        Close();
                    }
                }
            }
        }


        /// <summary>
        /// Runs on typed text input and builds the text the box would hold by inserting the new
        /// characters at the caret. Setting Handled to true blocks the keystroke when that text
        /// fails the pattern.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // The pattern allows either a dot followed by digits, or digits with at most one dot.
            // For example, "12" becomes "12." after typing "." and matches; typing "a" gives
            // "12a", which fails and is blocked.
            Regex regex = new Regex(@"^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        
        /// <summary>
        /// A new HttpClient is created for each call. RequestURI is resolved against
        /// RestConfig.EndPoint, following the usual Uri rules: without a trailing slash on the
        /// endpoint, its last path segment is replaced.
        /// </summary>
        private static async Task<HttpResponseMessage> ClientPostRequest(string RequestURI,AddCustomerRequestModel Obj)
        {
            HttpClient Client = new HttpClient { BaseAddress = new System.Uri(RestConfig.EndPoint) };
            Client.DefaultRequestHeaders.Accept.Clear();
            // Header names and values all come from RestConfig, so the server sees the same API
            // key, user token and POS version as other requests built from that config.
            Client.DefaultRequestHeaders.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue); //Sending Api Key
            Client.DefaultRequestHeaders.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue); //Sending User Id Key
            Client.DefaultRequestHeaders.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue); //Sending Getting POSVersion
            Client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json")); //For JSON Response
            // Obj is serialized to JSON as the request body, and the response is returned without
            // checking its status code.
            return await Client.PostAsJsonAsync(RequestURI, Obj);//getting request from Api service
        }

        private void imageAwesome_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
