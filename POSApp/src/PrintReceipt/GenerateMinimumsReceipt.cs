/*
 * Fetches a customer's minimum-spend rules from a REST service, or takes them directly, and prints
 * a "Minimum Balances" slip for them. Both fetch methods send a GET request with the selected
 * course and the configured API headers, and deserialize the response body. They join each rule's
 * department names into one text, store the rules with the customer in MinimumSpenRuleWithCustomer
 * and call PrintMinimumsCopy. The PrintPage handler reads only that wrapper and draws a header,
 * the customer name and a block of rows for each rule. It moves a running y cursor down the page
 * as it goes.
 */
using Newtonsoft.Json;
using RestSharp;
using POSApp.Config;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Threading;

namespace POSApp.PrintReceipt
{
    /// <summary>
    /// Instances built with the parameterless constructor have no rules until one of the fetch
    /// methods succeeds, so PrintMinimumsCopy should follow one of those calls.
    /// </summary>
    public class GenerateMinimumsReceipt
    {
        List<CustomerMinimumSpendRule> customerMinimumSpendRule;
        /// <summary>
        /// This wrapper is the only state the page handler reads; the rule list in the other field
        /// is set only by the list constructor.
        /// </summary>
        MinimumSpenRuleWithCustomer  minimumSpenRuleWithCustomer;
        public List<CustomerMinimumSpendRule> CustomerMinimumSpendRule
        {
            get { return customerMinimumSpendRule; }
            set { customerMinimumSpendRule = value; }
        }
        public MinimumSpenRuleWithCustomer MinimumSpenRuleWithCustomer
        {
            get { return minimumSpenRuleWithCustomer; }
            set { minimumSpenRuleWithCustomer = value; }
        }
        public GenerateMinimumsReceipt()
        {

        }
        /// <summary>
        /// This constructor prints straight away, filling CustomerMinimumSpendRule and wrapping the
        /// same rules in MinimumSpenRuleWithCustomer, which the page handler reads.
        /// </summary>
        public GenerateMinimumsReceipt(List<CustomerMinimumSpendRule> customerMinimumSpendRule)
        {
            CustomerMinimumSpendRule = customerMinimumSpendRule;
            MinimumSpenRuleWithCustomer = new MinimumSpenRuleWithCustomer() { MinimumSpendRules = customerMinimumSpendRule };
            PrintMinimumsCopy();
        }
        /// <summary>
        /// Looks up the rules by membership id. Nothing prints when the status is not 1, when there
        /// is no record or when the rule list is empty. Any exception, such as a failed request or
        /// a body that does not deserialize, is swallowed, so nothing prints and the caller is not
        /// told.
        /// </summary>
        public void PrintReceiptForCustomer(string membershipId)
        {
            try
            {
                var _api = new RestClient(RestConfig.EndPoint);
                var request = new RestRequest(RestConfig.GetMinimumSpendRuleWithCustomerList, Method.GET);
                request.AddParameter("membershipId", membershipId);
                request.AddParameter("courseId", ApplicationData.Instance.SelectedCourse.ID);
                request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
                request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);

                var cancellationToken = new CancellationTokenSource();
                // The typed Execute result is not used directly; the raw Content is deserialized
                // again with Json.NET, and that second object drives the rest of the method.
                var queryResult = _api.Execute<MinimumSpendRuleWithCustomerResponse>(request);
                var listResponse = JsonConvert.DeserializeObject<MinimumSpendRuleWithCustomerResponse>(queryResult.Content);
                // Status 1 is treated as success; the record and a non-empty rule list are also
                // required before anything is printed.
                if (listResponse.Status == 1 && listResponse.Record != null && listResponse.Record.MinimumSpendRules.Count > 0)
                {
                    List<CustomerMinimumSpendRule> listCustomerMinimumSpendRule = new List<CustomerMinimumSpendRule>();

                    // Each rule's Departments are joined into its Department text, with ", "
                    // between names, so departments "Bar" and "Shop" become "Bar, Shop". The
                    // separator is skipped when the department equals the list's last element.
                    foreach (var item in listResponse.Record.MinimumSpendRules)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (var department in item.Departments)
                        {
                            sb.Append(department.DepartmentName);
                            // Append a comma after every item except the last one
                            if (item.Departments.LastOrDefault() != department)
                            {
                                sb.Append(", ");
                            }
                        }
                        item.Department = sb.ToString();
                        listCustomerMinimumSpendRule.Add(item);
                    }
                    // Unlike the list constructor, this path also sets Customer, so the printed
                    // slip shows a name.
                    MinimumSpenRuleWithCustomer = new MinimumSpenRuleWithCustomer() { MinimumSpendRules = listCustomerMinimumSpendRule, Customer = listResponse.Record.Customer };
                    PrintMinimumsCopy();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Works the same way as PrintReceiptForCustomer, but queries a different endpoint and
        /// sends customerId instead of membershipId.
        /// </summary>
        public void PrintReceiptForCustomerId(long customerId)
        {
            try
            {
                var _api = new RestClient(RestConfig.EndPoint);
                var request = new RestRequest(RestConfig.GetValidMinimumSpendRuleForPrint, Method.GET);
                request.AddParameter("customerId", customerId);
                request.AddParameter("courseId", ApplicationData.Instance.SelectedCourse.ID);
                request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
                request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);

                var cancellationToken = new CancellationTokenSource();
                var queryResult = _api.Execute<MinimumSpendRuleWithCustomerResponse>(request);
                var listResponse = JsonConvert.DeserializeObject<MinimumSpendRuleWithCustomerResponse>(queryResult.Content);
                if (listResponse.Status == 1 && listResponse.Record != null && listResponse.Record.MinimumSpendRules.Count > 0)
                {
                    List<CustomerMinimumSpendRule> listCustomerMinimumSpendRule = new List<CustomerMinimumSpendRule>();

                    foreach (var item in listResponse.Record.MinimumSpendRules)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (var department in item.Departments)
                        {
                            sb.Append(department.DepartmentName);
                            // Append a comma after every item except the last one
                            if (item.Departments.LastOrDefault() != department)
                            {
                                sb.Append(", ");
                            }
                        }
                        item.Department = sb.ToString();
                        listCustomerMinimumSpendRule.Add(item);
                    }
                    MinimumSpenRuleWithCustomer = new MinimumSpenRuleWithCustomer() { MinimumSpendRules = listCustomerMinimumSpendRule, Customer = listResponse.Record.Customer };
                    PrintMinimumsCopy();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Prints the receipts.
        /// </summary>
        public bool PrintMinimumsCopy()
        {
            // The print job is set up the same way as the payout slip: one page on the default
            // printer, with false returned if an exception occurs.
            try
            {
                PrintDocument printDocument = new PrintDocument();

                printDocument.PrintPage += new PrintPageEventHandler(this.PrintMinimumsReceipt);
                printDocument.Print();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Generate the minimum balances receipt based on print document page event argument.
        /// </summary>
        /// <param name="sender">Object sender</param>
        /// <param name="e">Print page event arguments</param>
        private void PrintMinimumsReceipt(object sender,
          PrintPageEventArgs e)
        {
            Graphics graphicsObj = e.Graphics;
            string dotSeprator = "-----------------------------------------------------------------------------------------------";
            StringFormat cformat = new StringFormat();
            cformat.Alignment = StringAlignment.Center; // Center
            cformat.LineAlignment = StringAlignment.Center; // Center

            Font TitleFontArialNarrow = new Font("Arial Narrow", 8);
            Font ContainFont = new Font("Arial", 8, FontStyle.Regular);

            int x = 270;
            int y = 5; // start point y 
            // The course name uses a 15-point bold font, so its box is 25 high. After it, the
            // address goes to y 5+25+3 = 33, the phone to 46, the heading to 61, the separator to
            // 96 and the customer line to 111.
            int h = 25;
            Rectangle PosrectCoures = new Rectangle(0, y, x, h);
            graphicsObj.DrawString(ApplicationData.Instance.SelectedCourse.COURSE_NAME, new Font("Arial", 15, FontStyle.Bold), new SolidBrush(Color.Black), PosrectCoures, cformat);

            int space = 3;
            y = y + h + space;
            h = 10;
            PosrectCoures = new Rectangle(0, y, x, h);
            graphicsObj.DrawString(ApplicationData.Instance.SelectedCourse.Club.Address, ContainFont, new SolidBrush(Color.Black), PosrectCoures, cformat);

            space = 3;
            y = y + h + space;
            h = 10;
            PosrectCoures = new Rectangle(0, y, x, h);
            graphicsObj.DrawString(ApplicationData.Instance.SelectedCourse.Club.Phone, ContainFont, new SolidBrush(Color.Black), PosrectCoures, cformat);


            space = 5;
            y = y + h + space;
            h = 20;
            PosrectCoures = new Rectangle(0, y, x, h);
            graphicsObj.DrawString("Minimum Balances", new Font("Arial", 15, FontStyle.Bold), new SolidBrush(Color.Black), PosrectCoures, cformat);


            space = 15;
            y = y + h + space;
            h = 10;
            PosrectCoures = new Rectangle(0, y, x, h);
            graphicsObj.DrawString(dotSeprator, ContainFont, new SolidBrush(Color.Black), PosrectCoures, cformat);

            space = 5;
            y = y + h + space;
            h = 10;

            // When Customer is null, as on the list-constructor path, both ?. lookups give null,
            // which concatenates as empty text, so only the label prints.
            graphicsObj.DrawString("  Customer Name : "+ MinimumSpenRuleWithCustomer.Customer?.FirstName + " " + minimumSpenRuleWithCustomer.Customer?.LastName , new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 3, y);

            space = 5;
            y = y + h + space;
            h = 10;
            PosrectCoures = new Rectangle(0, y, x, h);
            graphicsObj.DrawString(dotSeprator, ContainFont, new SolidBrush(Color.Black), PosrectCoures, cformat);

            space = 5;
            // The cursor ends at 141 before the rule blocks. Each block first adds 10+5, so the
            // first "Rule" row is at 156.
            y = y + h + space;

            foreach (var item in MinimumSpenRuleWithCustomer.MinimumSpendRules.ToList())
            {
                // A rule without a class type name prints as "Individual"; the name is written
                // back onto the item itself.
                if (item.ClassTypeName == null)
                {
                    item.ClassTypeName = "Individual";
                }
                // Missing amounts print as $0.00 rather than being skipped.
                decimal? minimumAmount = item.Amount ?? 0;
                decimal? SpendAmount = item.SpendAmount ?? 0;
                decimal? RemainingAmount = item.RemainingAmount ?? 0;
                string rule = item?.ClassTypeName?.Trim();
                string departments = item?.Department?.ToString().Trim();

                space = 5;
                h = 10;
                y = y + h + space;
                graphicsObj.DrawString("Rule : " + rule, ContainFont, new SolidBrush(Color.Black), 10, y);
                space = 5;
                y = y + h + space;
                RectangleF layoutRect = new RectangleF();
                h = 10;
                space = 10;
                
                using (Font ContainFont1 = new Font("Arial", 8, FontStyle.Regular))
                {
                    layoutRect.Location = new System.Drawing.Point(10, y);
                    var text = "Department: " + departments;
                    // The department text can wrap within the 270 width, so its row height is
                    // measured instead of fixed. The next row then starts at y + measured height +
                    // 2. For example, a measured height of 13 at y 171 puts Minimum Amount at 186.
                    h = (int)e.Graphics.MeasureString(text, ContainFont1, x, StringFormat.GenericTypographic).Height;
                    layoutRect.Size = new Size(x, h);
                    graphicsObj.DrawString(text, ContainFont1, new SolidBrush(Color.Black), layoutRect);
                }
                
                space = 2;
                y = y + h + space;
                h = 10;
                graphicsObj.DrawString("Minimum Amount  ", ContainFont, new SolidBrush(Color.Black), 10, y);
                // The dollar values are drawn from x 230 on the same row as their label at x 10.
                graphicsObj.DrawString("$" + String.Format("{0:#,0.00}", Convert.ToDouble(minimumAmount)), ContainFont, new SolidBrush(Color.Black), 230, y);
                space = 5;
                y = y + h + space;
                h = 10;
                graphicsObj.DrawString("Spend Amount  ", ContainFont, new SolidBrush(Color.Black), 10, y);
                graphicsObj.DrawString("$" + String.Format("{0:#,0.00}", Convert.ToDouble(SpendAmount)), ContainFont, new SolidBrush(Color.Black), 230, y);
                space = 5;
                y = y + h + space;
                h = 10;
                graphicsObj.DrawString("Remaining Amount  ", ContainFont, new SolidBrush(Color.Black), 10, y);
                graphicsObj.DrawString("$" + String.Format("{0:#,0.00}", Convert.ToDouble(RemainingAmount)), ContainFont, new SolidBrush(Color.Black), 230, y);
                space = 5;
                // After Remaining Amount the cursor moves another 15, and the next block adds 15
                // more before its Rule row. With a one-line department list, blocks therefore
                // start 90 apart: 156, 246 and so on.
                y = y + h + space;
            }
            // A further 15 is added after the loop before the closing separator. With zero rules,
            // the loop is skipped and the separator lands at 141+15 = 156.
            y = y + h + space;
            h = 10;
            PosrectCoures = new Rectangle(0, y, x, h);
            graphicsObj.DrawString(dotSeprator, ContainFont, new SolidBrush(Color.Black), PosrectCoures, cformat);

            space = 10;
            y = y + h + space;
            // The thank-you box is 30 high and the footer box 15, both centred across the 270
            // width.
            h = 30;
            PosrectCoures = new Rectangle(0, y, x, h);
            graphicsObj.DrawString("THANK YOU! Have a nice day.", ContainFont, new SolidBrush(Color.Black), PosrectCoures, cformat);

            space = 5;
            y = y + h + space;
            h = 15;
            PosrectCoures = new Rectangle(0, y, x, h);
            graphicsObj.DrawString("*** Powered by Fennotra Synergy ***", ContainFont, new SolidBrush(Color.Black), PosrectCoures, cformat);

            space = 10;
        }
    }
}
