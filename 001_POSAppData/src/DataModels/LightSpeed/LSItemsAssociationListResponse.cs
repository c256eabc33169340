namespace POSApp.Data.DataModels.LightSpeed
{
    public class LSItemsAssociationListResponse
    {
        public LSItemsAssociationList Record { get; set; }

        public int Status { get; set; }

        public string Message { get; set; }
    }
}
