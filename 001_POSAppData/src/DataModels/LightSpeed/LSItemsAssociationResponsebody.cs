namespace POSApp.Data.DataModels.LightSpeed
{
    public class LSItemsAssociationResponsebody
    {
        public LSItemsAssociation Record { get; set; }

        public int Status { get; set; }

        public string Message { get; set; }
    }
}
