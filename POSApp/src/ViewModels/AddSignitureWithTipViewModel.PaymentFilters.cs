/*
 * Builds predicates over payment records, each matching records whose reference number equals the
 * given payment's STIN and whose transaction type is in a fixed set.
 */
using POSApp.ViewModels;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Regions;
using SD = System.Drawing;
using System.Windows;
using System;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels;
using System.ComponentModel.Composition;
using System.Net.Http;
using System.Windows.Forms;
using Telerik.Windows.Controls;
using MahApps.Metro.Controls;


namespace POSApp.ViewModels
{
    public partial class AddSignitureWithTipViewModel
    {
        private static Func<PaymentMethods2, bool> GetCardConnectChargeFilter(PaymentMethods2 voidCardConnectpayment)
        {
            // The lambda captures the argument and reads its STIN on every call, so later changes
            // to that payment affect the filter; type comparison is exact and case-sensitive.
            return x => x.Payment.ReferenceNumber == voidCardConnectpayment.Payment.STIN && x.Payment.TransactionType == "Charge";
        }

        private static Func<PaymentMethods2, bool> GetCloverConnectTipFilter(PaymentMethods2 voidCloverConnectpayment)
        {
            // Also accepts "TipVoid" and "TipAdd" records with the same reference, so tip
            // adjustments match alongside the charge.
            return x => x.Payment.ReferenceNumber == voidCloverConnectpayment.Payment.STIN && (x.Payment.TransactionType == "Charge" || x.Payment.TransactionType == "TipVoid" || x.Payment.TransactionType == "TipAdd");
        }
    }
}
