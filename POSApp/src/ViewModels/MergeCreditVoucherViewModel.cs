/*
 * Prepares a merge of several credit vouchers. The constructor picks the alphabetically first
 * club, lists that club's distinct courses, totals voucher and redeemed amounts over every voucher
 * and takes the first voucher's expiration date. After SelectedClub is changed,
 * SelectedClubChanged must be called to refresh courses, customer and expiration, since the
 * SelectedClub setter neither notifies nor recomputes. Merge then packs every voucher id, with the
 * first voucher of the selected club as the merge target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using POSApp.Data.DataModels;

namespace POSApp.ViewModels
{
    public class MergeCreditVoucherViewModel : ViewModelBase
    {
        private IEnumerable<CreditVoucher> _creditVouchers;
        private string _selectedCourse;
        private string _selectedCustomer;
        private double _voucherAmount;
        private double _redeemedAmount;
        private DateTime? _expirationDate;
        private IEnumerable<string> _courses;

        /// <summary>
        /// First throws on an empty sequence, so the voucher list must hold at least one voucher.
        /// The totals span all clubs: vouchers of 50 and 30 give a VoucherAmount of 80.
        /// </summary>
        public MergeCreditVoucherViewModel(IEnumerable<CreditVoucher> creditVouchers)
        {
            _creditVouchers = creditVouchers;
            SelectedClub = Clubs.First();
            Courses = _creditVouchers.Where(x => x.Club == SelectedClub).Select(x => x.Course).Distinct().OrderBy(x => x);

            SelectedCourse = Courses.First();
            SelectedCustomer = Customers.First();
            VoucherAmount = _creditVouchers.Sum(x => x.VoucherAmount);
            RedeemedAmount = _creditVouchers.Sum(x => x.RedeemedAmount);
            ExpirationDate = _creditVouchers.Select(x => x.ExpirationDate).First();
        }

        public string SelectedClub { get; set; }

        /// <summary>
        /// Recomputed on each read from the vouchers, distinct and sorted alphabetically.
        /// </summary>
        public IEnumerable<string> Clubs
        {
            get
            {
                return _creditVouchers.Select(x => x.Club).Distinct().OrderBy(x => x);
            }
        }

        public string SelectedCourse
        {
            get { return _selectedCourse; }
            set { _selectedCourse = value; RaisePropertyChanged("SelectedCourse"); }
        }

        public string SelectedCustomer
        {
            get { return _selectedCustomer; }
            set { _selectedCustomer = value; RaisePropertyChanged("SelectedCustomer"); }
        }

        public double VoucherAmount
        {
            get { return _voucherAmount; }
            set { _voucherAmount = value; RaisePropertyChanged("VoucherAmount"); }
        }

        public double RedeemedAmount
        {
            get { return _redeemedAmount; }
            set { _redeemedAmount = value; RaisePropertyChanged("RedeemedAmount"); }
        }

        public DateTime? ExpirationDate
        {
            get { return _expirationDate; }
            set { _expirationDate = value; RaisePropertyChanged("ExpirationDate"); }
        }

        public IEnumerable<string> Courses
        {
            get { return _courses; }
            set { _courses = value; RaisePropertyChanged("Courses"); }
        }

        public void SelectedClubChanged()
        {
            Courses = _creditVouchers.Where(x => x.Club == SelectedClub).Select(x => x.Course).Distinct().OrderBy(x => x);
            SelectedCourse = Courses?.First();

            // Becomes null when no voucher matches the selected club; the amounts are not
            // recomputed here and keep their all-club totals.
            SelectedCustomer = _creditVouchers.Where(x => x.Club == SelectedClub).FirstOrDefault()?.Customer;

            ExpirationDate = _creditVouchers.Where(x => x.Club == SelectedClub).FirstOrDefault()?.ExpirationDate;
        }

        /// <summary>
        /// Lists customers from every voucher, not only those of the selected club.
        /// </summary>
        public IEnumerable<string> Customers
        {
            get
            {
                return _creditVouchers.Select(x => x.Customer).Distinct().OrderBy(x => x);
            }
        }

        internal MergeCreditVoucher Merge()
        {
            // Club and course ids come from the application's current course, not from
            // SelectedClub or SelectedCourse.
            var course = ApplicationData.Instance.SelectedCourse;
            var mergeCreditVoucher = new MergeCreditVoucher
            {
                mergeToId = _creditVouchers.Where(x => x.Club == SelectedClub).FirstOrDefault()?.Id,
                clubId = course.Club.ClubId,
                courseId = course.ID,
                expirationDate = ExpirationDate,
                voucherIds = new List<long>(),
                terminalId= ApplicationData.Instance.TerminalId
            };

            // The target voucher's own id is included too, since every voucher is added.
            foreach (var voucher in _creditVouchers)
            {
                mergeCreditVoucher.voucherIds.Add(voucher.Id);
            }

            return mergeCreditVoucher;
        }
    }
}
