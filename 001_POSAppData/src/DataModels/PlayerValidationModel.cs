namespace POSApp.Data.DataModels
{
    public class PlayerValidationModel
    {
    }
}
