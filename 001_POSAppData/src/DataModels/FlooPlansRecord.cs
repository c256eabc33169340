namespace POSApp.Data.DataModels
{
    public class FlooPlansRecord
    {
    }
}
