/*
 * Bindable tip-manager row for an order. It carries identifiers, amounts and status and payment
 * strings, along with an employee selection and a selected flag. GrandTotal, CartTotal, Tip,
 * SelectedEmployee, IsOrderSelected, IsEmpEditable, CardApplied and OrderEmployeeList raise
 * PropertyChanged through RaisePropertyChanged when set, and the other properties raise nothing.
 * GrandTotalWithoutTip is computed from CartTotal and Tip, and Total reads GrandTotal.
 */
using POSApp.Data.DataModels.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace POSApp.Data.DataModels.Sales
{
    public class TipManagerOrders: INotifyPropertyChanged
    {
        private double grandTotal;
        private double cartTotal;
        private double? tip;
        private CourseUser selectedEmployee;
        private double? grandTotalWithoutTip;
        private double? total;
        private bool isOrderSelected;
        private StringBuilder cardApplied;
        /// <summary>
        /// The employee selection starts editable, and only setting IsEmpEditable changes that.
        /// </summary>
        private bool isEmpEditable = true;

        /// <summary>
        /// Public field behind OrderEmployeeList. Assigning it directly skips the property setter,
        /// so bound views get no change notification.
        /// </summary>
        public List<CourseUser> orderEmployeeList;

        #region Properties

        public long? ID { get; set; }
        public long? CourseID { get; set; }
        public long? ClubId { get; set; }
        public string MemberShipID { get; set; }
        public double CoursePlatformFee { get; set; }
        public int? CustomerId { get; set; }
        public double DiscountAmt { get; set; }
        public int? GolferID { get; set; }
        public double? GolferPlatformFee { get; set; }
        public double GrandTotal
        {
            get { return this.grandTotal; }
            set
            {
                this.grandTotal = value;
                this.RaisePropertyChanged("GrandTotal");
            }
        }
        public double CartTotal
        {
            get { return this.cartTotal; }
            set
            {
                this.cartTotal = value;
                this.RaisePropertyChanged("CartTotal");
            }
        }
        /// <summary>
        /// Auto-properties like this one raise no PropertyChanged, so a view bound to them won't
        /// see later changes unless the row is rebound.
        /// </summary>
        public bool? IsActive { get; set; }
        public string EmployeeName { get; set; }
        public DateTime OrderDate { get; set; }
        public DateTime PaidAt { get; set; }
        public string OrderStatus { get; set; }
        public string OrderType { get; set; }
        public string PaymentStatus { get; set; }
        public string PaymentType { get; set; }
        public string PreparationInstructions { get; set; }
        public string Status { get; set; }
        public string StatusString { get; set; }
        public double? Subtotal { get; set; }
        /// <summary>
        /// Amounts here are doubles, some nullable and some not. TaxAmount defaults to 0, while
        /// Subtotal and CartSubtotal may be null.
        /// </summary>
        public double? CartSubtotal { get; set; }
        public double TaxAmount { get; set; }
        public double? Tip
        {
            get { return this.tip; }
            set
            {
                this.tip = value;
                this.RaisePropertyChanged("Tip");
            }
        }
        public string CheckNumber { get; set; }
        public double? Commission { get; set; }
        public OrderUser User { get; set; }
        public string PaymentTypeCode { get; set; }
        public string VoucherNumber { get; set; }
        /// <summary>
        /// OrderTips, OrderCourseUsers and PaymentMethods2 are plain lists, so changes to their
        /// contents raise no notification here.
        /// </summary>
        public List<OrderTips> OrderTips { get; set; }

        public CourseUser SelectedEmployee
        {
            get { return this.selectedEmployee; }
            set
            {
                this.selectedEmployee = value;
                this.RaisePropertyChanged("SelectedEmployee");
            }
        }

        /// <summary>
        /// Setting CartTotal or Tip raises no change for this property, so a bound view refreshes
        /// it only when this setter fires or the row is rebound.
        /// </summary>
        public double? GrandTotalWithoutTip
        {
            // Computed on each read as CartTotal minus Tip. CartTotal 50 and Tip 5 give 45, and a
            // null Tip gives null because the subtraction is lifted.
            get
            {
                return CartTotal - Tip;
            }
            set
            {
                this.total = value;
                this.RaisePropertyChanged("GrandTotalWithoutTip");
            }
        }
        public double? Total
        {
            // Reads straight from GrandTotal, so it mirrors that value and is never null despite
            // the nullable type.
            get
            {
                return this.GrandTotal;
            }
            set
            {
                this.total = value;
                this.RaisePropertyChanged("Total");
            }
        }

        public bool IsOrderSelected
        {
            get { return this.isOrderSelected; }
            set
            {
                this.isOrderSelected = value;
                this.RaisePropertyChanged("IsOrderSelected");
            }
        }

        public bool IsEmpEditable
        {
            get { return this.isEmpEditable; }
            set
            {
                this.isEmpEditable = value;
                this.RaisePropertyChanged("IsEmpEditable");
            }
        }

        /// <summary>
        /// Only replacing the StringBuilder raises a change; appending to the current one edits it
        /// in place and notifies nothing.
        /// </summary>
        public StringBuilder CardApplied
        {
            get { return this.cardApplied; }
            set
            {
                this.cardApplied = value;
                this.RaisePropertyChanged("CardApplied");
            }
        }

        public List<TipOrderCourseUser> OrderCourseUsers { get; set; }
        public List<PaymentMethods2> PaymentMethods2 { get; set; }
        public List<CourseUser> OrderEmployeeList
        {
            get { return this.orderEmployeeList; }
            set
            {
                this.orderEmployeeList = value;
                this.RaisePropertyChanged("OrderEmployeeList");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Takes the property name as a string, so renaming a notifying property means updating its
        /// string to match.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            // When no handler is attached, such as before a view binds, raising is skipped.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
