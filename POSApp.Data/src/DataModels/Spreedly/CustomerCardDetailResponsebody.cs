/*
 * Response and request shapes for paged lists of saved customer wallets and customer flag reports.
 * A wallet list response carries one CustomerCardDetailData record holding two collections of
 * wallet entries, plus the current page and total page count. The flag report instead carries a
 * plain list with nullable paging values. SavedCardMemberPaging holds the page, search text,
 * expiration filter and club for requesting saved-card members.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Windows;

namespace POSApp.Data.DataModels.Spreedly
{
    public class CustomerCardDetailResponsebody : BaseResponseBody
    {
        public CustomerCardDetailData Record { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
    }

    public class CustomerCardDetailData
    {
        /// <summary>
        /// ObservableCollection raises change notifications when entries are added or removed, so a
        /// bound list view updates without being rebuilt.
        /// </summary>
        public ObservableCollection<CustomerWalletDetails> CustomerWallets { get; set; }
        public ObservableCollection<CustomerWalletDetails> CustomerWalletsExport { get; set; }
    }

    public class FistPayPaymentMethodData
    {
        public ObservableCollection<FisrtPayPaymentMethod> FirstPayPayments { get; set; }
    }

    public class CustomerFlagsReportResponsebody : BaseResponseBody
    {
        public List<CustomerFlagData> Record { get; set; }
        /// <summary>
        /// The paging values are nullable, so a response without them reads as null rather than
        /// zero.
        /// </summary>
        public int? PageSize { get; set; }
        public int? Page { get; set; }
        public int? TotalPages { get; set; }
    }

    public class CustomerFlagMethodData
    {
        public CustomerFlagData CustomerFlags { get; set; }
    }

    public class SavedCardMemberPaging
    {
        public long? Page { get; set; }
        public long? PageSize { get; set; }
        public string SearchText { get; set; }
        public string ExpirationType { get; set; }
        public long? ClubId;
    }
}
