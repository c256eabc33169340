/*
 * Backs a credit voucher picker for one voucher number. Each given voucher is copied into a
 * SelectableCreditVoucher, which adds a Selected flag for a grid checkbox. SelectedGridItems is a
 * lazy filter over those copies, so it reflects the flags as they are when it is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MTSCRANET;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Views;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Events;

namespace POSApp.ViewModels
{
    public class SelectCreditVoucherViewModel : ViewModelBase
    {
        public SelectCreditVoucherViewModel(string creditVoucherNumber, List<CreditVoucher> vouchers)
        {
            // A null voucher number throws at once. A null voucher list fails on the ConvertAll
            // call below instead.
            CreditVoucherNumber = creditVoucherNumber ?? throw new ArgumentNullException(nameof(creditVoucherNumber));
            // ConvertAll builds a new list now, so later changes to the caller's list do not reach
            // the grid.
            GridItems = vouchers.ConvertAll(x => new SelectableCreditVoucher(x));
        }

        /// <summary>
        /// Plain settable value. It is not linked to the Selected flags on the grid items.
        /// </summary>
        public long SelectedCreditVoucherId { get; set; }
        public string CreditVoucherNumber { get; }
        public IEnumerable<SelectableCreditVoucher> GridItems { get; }
        /// <summary>
        /// Re-evaluated on each enumeration: ticking two rows and then enumerating yields those two
        /// copies.
        /// </summary>
        public IEnumerable<CreditVoucher> SelectedGridItems => GridItems.Where(x => x.Selected);

        public class SelectableCreditVoucher: CreditVoucher
        {
            /// <summary>
            /// Only these nine properties are copied. A property added to CreditVoucher has to be
            /// added here, or the copy keeps its default.
            /// </summary>
            public SelectableCreditVoucher(CreditVoucher creditVoucher)
            {
                Id = creditVoucher.Id;
                Club = creditVoucher.Club;
                Course = creditVoucher.Course;
                Customer = creditVoucher.Customer;
                VoucherAmount = creditVoucher.VoucherAmount;
                RedeemedAmount = creditVoucher.RedeemedAmount;
                ExpirationDate = creditVoucher.ExpirationDate;
                VoucherType = creditVoucher.VoucherType;
                VoucherBalance = creditVoucher.VoucherBalance;
            }

            public bool Selected { get; set; }
        }
    }
}
