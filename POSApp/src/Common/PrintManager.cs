/*
 * Turns credit book data into a list of text lines and hands them to Print, which draws them one
 * under another on a single page sent to the default printer. Null parts never throw while the
 * lines are built; they print as empty text instead.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using POSApp.Data.DataModels;

namespace POSApp.Common
{
    /// <summary>
    /// Prints the credit book deposit and voucher receipts as plain text slips on the default printer.
    /// </summary>
    public class PrintManager
    {
        /// <summary>
        /// Prints the title lines, the holding account number, one line per voucher deposit and
        /// then the user's name. A null creditbookData still prints a slip with the titles, an
        /// empty holding account and the user line.
        /// </summary>
        public void PrintCreditBookDeposit(CreditbookData creditbookData, EmployeeUser user, string copyTitle, string copyName, bool isReprint)
        {
            var lines = new List<string> { "Credit Book Deposit", copyTitle };
            if (isReprint)
            {
                lines.Add("Reprint");
            }
            lines.Add("Holding Account: " + creditbookData?.CreditBookHoldingAccountVoucherNumber);
            // A null deposit list is swapped for an empty one, so the loop adds no lines.
            foreach (var deposit in creditbookData?.VoucherDeposits ?? new List<VoucherDeposit>())
            {
                // ToString("C") formats with the current culture's currency, not with
                // Constants.CurrencySymbol; a null amount leaves only the voucher number on the
                // line.
                lines.Add(deposit.VoucherNumber + "  " + deposit.DepositAmount?.ToString("C"));
            }
            lines.Add("User: " + user?.FirstName + " " + user?.LastName);
            Print(lines, copyName);
        }

        public void PrintCreditbook(VoucherDeposit voucherDeposit, Record course, int copies, User user, string copyTitle, string copyName, bool isVoucherCopy)
        {
            // The first line is the club name, which prints blank when course or its Club is null.
            var lines = new List<string> { course?.Club?.ClubName, "Credit Book Voucher", copyTitle };
            if (isVoucherCopy)
            {
                lines.Add("Voucher Copy");
            }
            lines.Add("Voucher: " + voucherDeposit?.VoucherNumber);
            lines.Add("Deposit: " + voucherDeposit?.DepositAmount?.ToString("C"));
            lines.Add("User: " + user?.FirstName + " " + user?.LastName);
            Print(lines, copyName);
        }

        /// <summary>
        /// No printer (or any print error) is ignored, like the other receipts.
        /// </summary>
        private void Print(List<string> lines, string documentName)
        {
            try
            {
                var document = new PrintDocument();
                // copyName names the print job, while copyTitle is what appears on the paper.
                document.DocumentName = documentName;
                document.PrintPage += (sender, e) =>
                {
                    using (var font = new Font("Arial", 8))
                    {
                        // Lines start 5 units from the top and step 20 apart, so the third line is
                        // drawn at 5 + 2 × 20 = 45.
                        float offset = 5;
                        foreach (var line in lines)
                        {
                            // A null line, such as a missing club name, is drawn as an empty
                            // string.
                            e.Graphics.DrawString(line ?? "", font, Brushes.Black, 0, offset);
                            offset += 20;
                        }
                    }
                };
                document.Print();
            }
            catch
            {
            }
        }
    }
}
