/*
 * Defines a bindable id/action pair, a flat row of customer-order fields with nullable totals, and
 * two static holders of paging state for searched and recent orders. The paging holders keep
 * everything in static fields, so all callers share one set of page numbers, filters and loaded
 * orders until setDefault resets them.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Events;
using POSApp.Data.DataModels;
using System;
using System.Collections.Generic;
using RestSharp;
using System.Windows;
using POSApp.Models;
using Telerik.Windows.Controls;
using MvvmValidation;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Microsoft.Win32;
using System.Windows.Media.Media3D;

namespace POSApp.ViewModels.Members {
    /// <summary>
    /// Each setter stores the value and then raises PropertyChanged with the property's name, with
    /// no equality check, so bound views are notified even when the same value is assigned again.
    /// </summary>
    public class ActionStatus : ViewModelBase {
        private int _Id;
        private string _Action;
        public int Id {
            get {
                return _Id;
            }
            set {
                _Id = value;
                RaisePropertyChanged("Id");
            }
        }

        public string Action {
            get {
                return _Action;
            }
            set {
                _Action = value;
                RaisePropertyChanged("Action");
            }
        }
    }

    public class CustomerOrderExcelData {
        public long? OrderID { get; set; }
        public string OrderDate { get; set; }
        public string CustomertID { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string MobileNo { get; set; }
        public string PaymentType { get; set; }
        public double? Subtotal { get; set; }
        public double? TaxAmount { get; set; }
        public decimal? RefundTotal { get; set; }
        public double? GrandTotal { get; set; }
    }

    public class SearchCustomerOrdersDetail {
        public static int totalPage = 0;
        public static int pageSize;
        public static int currentPage = 0;
        public static string searchString = string.Empty;
        public static System.DateTime? fromDate = null;
        public static System.DateTime? toDate = null;
        public static List<CustomerOrder> orderList { get; set; }

        /// <summary>
        /// Restores a page size of 50, zeroes the page counters, and clears both dates and the
        /// loaded list. searchString is not touched, so earlier search text survives a reset.
        /// </summary>
        public static void setDefault() {
            SearchCustomerOrdersDetail.totalPage = 0;
            SearchCustomerOrdersDetail.pageSize = 50;
            SearchCustomerOrdersDetail.currentPage = 0;
            SearchCustomerOrdersDetail.fromDate = null;
            SearchCustomerOrdersDetail.toDate = null;
            SearchCustomerOrdersDetail.orderList = null;
        }
    }

    public class RecentOrdersDetail {
        public static int totalPage = 0;
        /// <summary>
        /// pageSize has no initializer, so it stays 0 until setDefault runs.
        /// </summary>
        public static int pageSize;
        public static int currentPage = 0;
        public static List<CustomerOrder> orderList { get; set; }
        public static void setDefault() {
            RecentOrdersDetail.totalPage = 0;
            RecentOrdersDetail.pageSize = 50;
            RecentOrdersDetail.currentPage = 0;
            RecentOrdersDetail.orderList = null;
        }
    }
}
