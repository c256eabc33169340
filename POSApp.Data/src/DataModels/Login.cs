/*
 * SQLite table row with an auto-numbered ID and a required Data string.
 */
using SQLite;


namespace POSApp.Data.DataModels
{
    [Table("Login")] 
    public class Login
    { 
	    [PrimaryKey, AutoIncrement]  
		    public long ID{ get; set;  }
		    [NotNull]  
		    public string Data{ get; set;  }
 

    }
}
