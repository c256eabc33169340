/*
 * Holds the data shapes for golf league check-ins: a request body that carries event, schedule,
 * club, date and payment-source fields with three lists of GolfLeagueCheckins, and checkbox rows
 * grouped under a fee type id in CheckinsData. Each checkbox row raises PropertyChanged from its
 * setters for the check-in, rain-check, price, cart, color and paid values, so a bound view
 * refreshes when those change. Its plain auto-properties raise nothing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Commands;
using System.Collections.ObjectModel;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using RestSharp;
using Newtonsoft.Json;
using POSApp.Views;
using POSApp.Models;
using System.Windows.Media;
using System.ComponentModel;
using POSApp.Common;
using POSApp.DialogWindows;

namespace POSApp.ViewModels
{
    /// <summary>
    /// The nullable members (schedule id, check-in date, deposit flag) can stay null, while EventId
    /// and ClubId are value types that default to 0 when left unset.
    /// </summary>
    public class GolfLeagueCheckinRequestBody
    {
        public long EventId { get; set; }
        public long? EventScheduleId { get; set; }
        public long ClubId { get; set; }
        public DateTime? CheckinDate { get; set; }
        public bool? IsPayFromDepositEvent { get; set; }
        public List<GolfLeagueCheckins> GolfLeagueCheckins { get; set; }
        public List<GolfLeagueCheckins> GolfLeagueRequestForDelete { get; set; }
        public List<GolfLeagueCheckins> IntendedCheckinList { get; set; }
    }

    public class CheckinsData
    {
        public long GolfLeagueFeeTypeId { get; set; }
        /// <summary>
        /// As an ObservableCollection, adding or removing rows notifies bindings; edits inside a
        /// row rely on the row's own notifications.
        /// </summary>
        public ObservableCollection<CheckinsCheckbox> CheckboxList { get; set; }
    }

    public class CheckinsCheckbox : INotifyPropertyChanged
    {
        private bool isCheckin, isRainCheck;
        private decimal? pricePerCart, pricePerGolfer;
        /// <summary>
        /// Public field behind IncludeCart; assigning it directly skips the IncludeCart change
        /// notification that the property setter raises.
        /// </summary>
        public bool includeCart;
        private SolidColorBrush checkboxColor;
        private bool isCheckinPaid;

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the handler is null and the call does nothing; the name passed
            // must match the property name exactly for a binding to refresh.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public long GolfLeagueFeeTypeId { get; set; }
        public long CheckinId { get; set; }
        public int SeqNo { get; set; }
        public int? TotalGolfers { get; set; }
        public bool IsCheckin
        {
            get
            {
                return isCheckin;
            }
            set
            {
                isCheckin = value;
                RaisePropertyChanged("IsCheckin");
            }
        }

        public bool IsRainCheck
        {
            get
            {
                return isRainCheck;
            }
            set
            {
                isRainCheck = value;
                RaisePropertyChanged("IsRainCheck");
            }
        }

        public decimal? PricePerCart
        {
            get
            {
                return pricePerCart;
            }
            set
            {
                pricePerCart = value;
                RaisePropertyChanged("PricePerCart");
            }
        }

        public decimal? PricePerGolfer
        {
            get
            {
                return pricePerGolfer;
            }
            set
            {
                pricePerGolfer = value;
                RaisePropertyChanged("PricePerGolfer");
            }
        }

        public bool IncludeCart
        {
            get { return includeCart; }
            set { includeCart = value; RaisePropertyChanged("IncludeCart"); }
        }

        public SolidColorBrush CheckboxColor
        {
            get
            {
                return checkboxColor;
            }
            set
            {
                checkboxColor = value;
                RaisePropertyChanged("CheckboxColor");
            }
        }
        public bool IsCheckinPaid
        {
            get { return isCheckinPaid; }
            set { isCheckinPaid = value; RaisePropertyChanged("IsCheckinPaid"); }
        }

        /// <summary>
        /// These identity fields are auto-properties without notification, so changes made after
        /// binding do not reach the view.
        /// </summary>
        public long? CustomerID { get; set; }
        public string CustomerName { get; set; }
        public long? EventGolferID { get; set; }
    }
}
