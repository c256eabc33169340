/*
 * Inventory barcode settings: a reply whose Record holds either a collection of barcode rows or a
 * single row, plus the row type itself. Each row links a barcode to a club's food item detail,
 * with a nullable preparation time picked from a 30 to 180 DurationList. Backup and Reset snapshot
 * and restore the barcode fields while a grid row is edited, and Clone and IsReadOnlyModeRow stay
 * out of JSON.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace POSApp.Data.DataModels.Settings
{
    public class InventoryBarcodes : BaseResponseBody
    {
        public GetInventoryBarcodeRecord Record { get; set; }
    }

    public class GetInventoryBarcodeRecord
    {
        public ObservableCollection<InvBarcodes> Settings { get; set; }
        public InvBarcodes Setting { get; set; }
    }

    public class InvBarcodes : Bindable
    {
        public InvBarcodes()
        {
            // Builds the whole numbers from 30 to 180 inclusive, 151 values in all. A fresh list
            // is made for every instance, including the copy that Backup creates.
            List<int> durationList = new List<int>();
            for (int i = 30; i <= 180; i++)
            {
                durationList.Add(i);
            }
            DurationList = durationList;
        } 
        public int Id { get; set; }
        /// <summary>
        /// Nullable property read through a nullable getter type.
        /// </summary>
        public long? CourseFoodItemDetailId { get { return GetPropertyValue<long?>(); } set { SetPropertyValue(value); } }
        public long? ClubId { get { return GetPropertyValue<long?>(); } set { SetPropertyValue(value); } }
        public string Barcode { get { return GetPropertyValue<string>(); } set { SetPropertyValue(value); } }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }

        private InvBarcodes _backup;

        private bool? isUpdate;
        /// <summary>
        /// IsUpdate and PreprationTime keep their own fields and call RaisePropertyChanged from
        /// Bindable on every set.
        /// </summary>
        public bool? IsUpdate {
            get
            {
                return isUpdate;
            }
            set
            {
                isUpdate = value;
                this.RaisePropertyChanged("IsUpdate");
            }
        }

        private int? _PreprationTime;
        public int? PreprationTime
        {
            get
            {
                return _PreprationTime;
            }
            set
            {
                _PreprationTime = value;
                this.RaisePropertyChanged("PreprationTime");
            }
        }


        [Newtonsoft.Json.JsonIgnore]
        public InvBarcodes Clone { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsReadOnlyModeRow { get { return GetPropertyValue<bool>(); } set { SetPropertyValue(value); } }


 
        private List<int> _DurationList;
        public List<int> DurationList
        {
            get
            {
                return _DurationList;
            }
            set
            {
                _DurationList = value;
                this.RaisePropertyChanged("DurationList");
            }
        }
         
        public void Backup()
        {
            // Copies only ClubId, CourseFoodItemDetailId and Barcode. Building the copy also
            // builds its own 151-value DurationList.
            _backup = new InvBarcodes { ClubId = this.ClubId, CourseFoodItemDetailId = this.CourseFoodItemDetailId,  Barcode= this.Barcode };
        }


        /// <summary>
        /// Must be called after Backup, since it reads _backup directly. PreprationTime and
        /// IsUpdate are not restored.
        /// </summary>
        public void Reset()
        {
            ClubId = _backup.ClubId;
            CourseFoodItemDetailId = _backup.CourseFoodItemDetailId ;            
            Barcode = _backup.Barcode;
        }


    }
}
