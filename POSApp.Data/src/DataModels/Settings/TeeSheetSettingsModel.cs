using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// For Tee Sheet Settings Request Parameters
    /// </summary>
    public class TeeSheetSettingsReqModel
    {
        public int MaxNumber { get; set; }
        public long ClubId { get; set; }
        public List<PlayerValidationModel> PlayerValidationList { get; set; }
    }

    /// <summary>
    /// For Tee Sheet Settings Response
    /// </summary>
    public class TeeSheetSettingsResModel : BaseResponseBody
    {
        public TeeSheetSettingsResModelRecord Record { get; set; }
    }

    /// <summary>
    /// Same fields as TeeSheetSettingsReqModel but a separate type. A field added to one must also
    /// be added to the other.
    /// </summary>
    public class TeeSheetSettingsResModelRecord
    {
        public int MaxNumber { get; set; }
        public long ClubId { get; set; }
        public List<PlayerValidationModel> PlayerValidationList { get; set; }
    }
}
