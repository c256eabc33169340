/*
 * Holds a single string ID and no other data.
 */
namespace POSApp.Data.DataModels
{
    public class  GF_Order
    { 
		      public string ID{ get; set;  }
 

    }
}
