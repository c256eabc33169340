/*
 * Per-hole values (number, distance, par and Hdcp), all held as plain integers.
 */
namespace POSApp.Data.DataModels
{
    public class  HolesInformation
    { 
		      public int HoleNo{ get; set;  }
		      public int Distance{ get; set;  }
		      public int ParDetail{ get; set;  }
		      public int Hdcp{ get; set;  }
 

    }
}
