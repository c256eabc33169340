/*
 * Response body for editing a golf outing. Record wraps the outing's event, typed as BanquetEvent,
 * together with its Course, and both classes carry data only.
 */
namespace POSApp.Data.DataModels.EventManager
{
    public class GolfOutingEditResponseBody
    {
        #region Data Members 
        #endregion 
        public GolfOutingEditData Record
        {
            get; set;
        }
     
    }
    public class GolfOutingEditData{
        #region Constructor 
        #endregion
        #region Property Changed Define 
        #endregion
        #region Data Members 
        #endregion
        public BanquetEvent Event { get; set; }
        
        public Course Course { get; set; }


    }
}
/* Model for Edit Services: Response Body */
