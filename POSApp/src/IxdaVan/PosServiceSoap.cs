namespace POSApp.IxdaVan
{
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.Threading.Tasks;

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "https://secure.spweblink.com/", ConfigurationName = "IxdaVan.PosServiceSoap")]
    public interface PosServiceSoap
    {
        [OperationContract(Action = "https://secure.spweblink.com/StatusCheck", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        StatusCheckResult StatusCheck(string UserName, string Password, string PosID, string SerialNum, string ExtData);

        [OperationContract(Action = "https://secure.spweblink.com/StatusCheck", ReplyAction = "*")]
        Task<StatusCheckResult> StatusCheckAsync(string UserName, string Password, string PosID, string SerialNum, string ExtData);

        [OperationContract(Action = "https://secure.spweblink.com/SimpleTransact", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        PosPaymentResult SimpleTransact(string UserName, string Password, string PosID, string SerialNum, string TraceNum, string TimeOut, string TenderType, string TransType, string Amount, string CashBackAmt, string TipAmt, string OrigRefNum, string InvNum, string ECRRefNum, string AuthCode, string Force, string OrigTransDate, string OrigTransTime, string ExtData);

        [OperationContract(Action = "https://secure.spweblink.com/SimpleTransact", ReplyAction = "*")]
        Task<PosPaymentResult> SimpleTransactAsync(string UserName, string Password, string PosID, string SerialNum, string TraceNum, string TimeOut, string TenderType, string TransType, string Amount, string CashBackAmt, string TipAmt, string OrigRefNum, string InvNum, string ECRRefNum, string AuthCode, string Force, string OrigTransDate, string OrigTransTime, string ExtData);

        [OperationContract(Action = "https://secure.spweblink.com/Transact", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        PosPaymentResult Transact(string UserName, string Password, string WorkstationID, string PosID, string Token, string TerminalID, string SerialNum, string TraceNum, string TimeOut, string TenderType, string TransType, string Amount, string CashBackAmt, string FuelAmt, string ClerkID, string Zip, string TipAmt, string TaxAmt, string Street, string Street2, string SurchargeAmt, string PONum, string OrigRefNum, string InvNum, string ECRRefNum, string ECRTransID, string AuthCode, string SigSavePath, string Account, string ExpDate, string CVV, string EBTFoodStampVoucher, string VoucherNum, string Force, string FirstName, string LastName, string CountryCode, string StateCode, string CityName, string EmailAddress, string CheckSaleType, string CheckRoutingNum, string CheckNum, string CheckType, string CheckIDType, string CheckIDValue, string Birth, string PhoneNum, string TimeStamp, string ShiftID, string CustomerCode, string TaxExempt, string TaxExemptID, string MerchantTaxID, string DestinationZipCode, string ProductDescription, string MOTOECommerceMode, string MOTOECommerceTransType, string ECommerceSecureType, string MOTOECommerceOrderNum, string Installments, string CurrentInstallment, string TableNum, string GuestNum, string SignatureCapture, string TicketNum, string HRefNum, string TipRequest, string SignUploadFlag, string ReportStatus, string TokenRequest, string CardType, string CardTypeBitmap, string PassthruData, string ReturnReason, string OrigTransDate, string OrigPAN, string OrigExpiryDate, string OrigTransTime, string DisProgPrompt, string GatewayID, string POSEchoData, string GetSign, string EntryModeBitmap, string ReceiptPrint, string CPMode, string Odometer, string VehicleNo, string JobNo, string DriverID, string EmployeeNo, string LicenseNo, string JobID, string DepartmentNo, string CustomerData, string UserID, string VehicleID, string HostToken, string ExtData);

        [OperationContract(Action = "https://secure.spweblink.com/Transact", ReplyAction = "*")]
        Task<PosPaymentResult> TransactAsync(string UserName, string Password, string WorkstationID, string PosID, string Token, string TerminalID, string SerialNum, string TraceNum, string TimeOut, string TenderType, string TransType, string Amount, string CashBackAmt, string FuelAmt, string ClerkID, string Zip, string TipAmt, string TaxAmt, string Street, string Street2, string SurchargeAmt, string PONum, string OrigRefNum, string InvNum, string ECRRefNum, string ECRTransID, string AuthCode, string SigSavePath, string Account, string ExpDate, string CVV, string EBTFoodStampVoucher, string VoucherNum, string Force, string FirstName, string LastName, string CountryCode, string StateCode, string CityName, string EmailAddress, string CheckSaleType, string CheckRoutingNum, string CheckNum, string CheckType, string CheckIDType, string CheckIDValue, string Birth, string PhoneNum, string TimeStamp, string ShiftID, string CustomerCode, string TaxExempt, string TaxExemptID, string MerchantTaxID, string DestinationZipCode, string ProductDescription, string MOTOECommerceMode, string MOTOECommerceTransType, string ECommerceSecureType, string MOTOECommerceOrderNum, string Installments, string CurrentInstallment, string TableNum, string GuestNum, string SignatureCapture, string TicketNum, string HRefNum, string TipRequest, string SignUploadFlag, string ReportStatus, string TokenRequest, string CardType, string CardTypeBitmap, string PassthruData, string ReturnReason, string OrigTransDate, string OrigPAN, string OrigExpiryDate, string OrigTransTime, string DisProgPrompt, string GatewayID, string POSEchoData, string GetSign, string EntryModeBitmap, string ReceiptPrint, string CPMode, string Odometer, string VehicleNo, string JobNo, string DriverID, string EmployeeNo, string LicenseNo, string JobID, string DepartmentNo, string CustomerData, string UserID, string VehicleID, string HostToken, string ExtData);

        [OperationContract(Action = "https://secure.spweblink.com/AdjustAnywhere", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        PosPaymentResult AdjustAnywhere(string UserName, string Password, string WorkstationID, string PosID, string Token, string TerminalID, string SerialNum, string TraceNum, string TimeOut, string TenderType, string TransType, string Amount, string ECRRefNum, string OrigRefNum, string OrigTransDate, string OrigTransTime, string OrigAcctNum, string OrigApprovedAmt, string ExtData);

        [OperationContract(Action = "https://secure.spweblink.com/AdjustAnywhere", ReplyAction = "*")]
        Task<PosPaymentResult> AdjustAnywhereAsync(string UserName, string Password, string WorkstationID, string PosID, string Token, string TerminalID, string SerialNum, string TraceNum, string TimeOut, string TenderType, string TransType, string Amount, string ECRRefNum, string OrigRefNum, string OrigTransDate, string OrigTransTime, string OrigAcctNum, string OrigApprovedAmt, string ExtData);

        [OperationContract(Action = "https://secure.spweblink.com/NewReport", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        PosReportResult NewReport(string UserName, string Password, string WorkstationID, string PosID, string Token, string TerminalID, string SerialNum, string TraceNum, string TimeOut, string TransType, string EDCType, string CardType, string PaymentType, string RecordNum, string RefNum, string AuthCode, string ECRRefNum, string SAFIndicator, string ExtData);

        [OperationContract(Action = "https://secure.spweblink.com/NewReport", ReplyAction = "*")]
        Task<PosReportResult> NewReportAsync(string UserName, string Password, string WorkstationID, string PosID, string Token, string TerminalID, string SerialNum, string TraceNum, string TimeOut, string TransType, string EDCType, string CardType, string PaymentType, string RecordNum, string RefNum, string AuthCode, string ECRRefNum, string SAFIndicator, string ExtData);

        [OperationContract(Action = "https://secure.spweblink.com/Report", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        PosReportResult Report(string UserName, string Password, string WorkstationID, string PosID, string Token, string TerminalID, string SerialNum, string TraceNum, string TimeOut, string TransType, string EDCType, string CardType, string PaymentType, string RecordNum, string RefNum, string AuthCode, string ECRRefNum, string SAFIndicator);

        [OperationContract(Action = "https://secure.spweblink.com/Report", ReplyAction = "*")]
        Task<PosReportResult> ReportAsync(string UserName, string Password, string WorkstationID, string PosID, string Token, string TerminalID, string SerialNum, string TraceNum, string TimeOut, string TransType, string EDCType, string CardType, string PaymentType, string RecordNum, string RefNum, string AuthCode, string ECRRefNum, string SAFIndicator);

        [OperationContract(Action = "https://secure.spweblink.com/NewBatch", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        PosBatchResult NewBatch(string UserName, string Password, string WorkstationID, string PosID, string Token, string TerminalID, string SerialNum, string TraceNum, string TimeOut, string TransType, string EDCType, string Timestamp, string SAFIndicator, string ExtData);

        [OperationContract(Action = "https://secure.spweblink.com/NewBatch", ReplyAction = "*")]
        Task<PosBatchResult> NewBatchAsync(string UserName, string Password, string WorkstationID, string PosID, string Token, string TerminalID, string SerialNum, string TraceNum, string TimeOut, string TransType, string EDCType, string Timestamp, string SAFIndicator, string ExtData);

        [OperationContract(Action = "https://secure.spweblink.com/Batch", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        PosBatchResult Batch(string UserName, string Password, string WorkstationID, string PosID, string Token, string TerminalID, string SerialNum, string TraceNum, string TimeOut, string TransType, string EDCType, string Timestamp, string SAFIndicator);

        [OperationContract(Action = "https://secure.spweblink.com/Batch", ReplyAction = "*")]
        Task<PosBatchResult> BatchAsync(string UserName, string Password, string WorkstationID, string PosID, string Token, string TerminalID, string SerialNum, string TraceNum, string TimeOut, string TransType, string EDCType, string Timestamp, string SAFIndicator);

        [OperationContract(Action = "https://secure.spweblink.com/BatchAll", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        PosBatchResult BatchAll(string UserName, string Password, string WorkstationID, string PosID, string Token, string TerminalID, string SerialNum, string TraceNum, string TimeOut, string TransType, string EDCType, string Timestamp, string SAFIndicator, string ExtData);

        [OperationContract(Action = "https://secure.spweblink.com/BatchAll", ReplyAction = "*")]
        Task<PosBatchResult> BatchAllAsync(string UserName, string Password, string WorkstationID, string PosID, string Token, string TerminalID, string SerialNum, string TraceNum, string TimeOut, string TransType, string EDCType, string Timestamp, string SAFIndicator, string ExtData);

        [OperationContract(Action = "https://secure.spweblink.com/GetBatchResult", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        PosBatchResult GetBatchResult(string UserName, string Password, string WorkstationID, string PosID, string Token, string TerminalID, string SerialNum, string TraceNum, string BatchKey, string RequestTerminalSN, string TimeOut, string ExtData);

        [OperationContract(Action = "https://secure.spweblink.com/GetBatchResult", ReplyAction = "*")]
        Task<PosBatchResult> GetBatchResultAsync(string UserName, string Password, string WorkstationID, string PosID, string Token, string TerminalID, string SerialNum, string TraceNum, string BatchKey, string RequestTerminalSN, string TimeOut, string ExtData);

        [OperationContract(Action = "https://secure.spweblink.com/Manage", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        PosManageResult Manage(string UserName, string Password, string WorkstationID, string PosID, string Token, string TerminalID, string SerialNum, string TraceNum, string TimeOut, string TransType, string EDCType, string Trans, string VarName, string VarValue, string VarName1, string VarValue1, string VarName2, string VarValue2, string VarName3, string VarValue3, string VarName4, string VarValue4, string Title, string Button1, string Button2, string Button3, string Button4, string DisplayMessage, string ImagePath, string ImageName, string Upload, string HRefNum, string CmdTimeout, string ThankYouTitle, string ThankYouMessage1, string ThankYouMessage2, string ThankYouTimeout, string AccountNumber, string EncryptionType, string KeySlot, string PinMinLength, string PinMaxLength, string NullPin, string PinAlgorithm, string MagneticSwipeEntryFlag, string ManualEntryFlag, string ContactlessEntryFlag, string ScannerEntryFlag, string ExpiryDatePrompt, string EncryptionFlag, string MINAccountLength, string MAXAccountLength, string InputType, string MINLength, string MAXLength, string DefaultValue, string FileName, string SigSavePath, string Amount, string TipAmt, string CashBackAmt, string SurchargeAmt, string TaxAmt, string CurrencyCode, string CountryCode, string MerchantDecision, string OnlineAuthorizationResult, string ResponseCode, string AuthorizationCode, string IssuerAuthorizationData, string IssuerScript1, string IssuerScript2, string Message1, string Message2, string TLVType, string TagList, string ContactEMVEntryFlag, string SAFMode, string StartDateTime, string EndDateTime, string DurationInDays, string MaxNumber, string TotalCeilingAmount, string CeilingAmountPerCardType, string HALOPerCardType, string SAFUploadMode, string AutoUploadIntervalTime, string DeleteSAFConfirmation, string ButtonColor1, string ButtonColor2, string ButtonColor3, string Text, string ButtonKey1, string ButtonKey2, string ButtonKey3, string EnableHardKey, string HardKeyList, string Timestamp, string SAFIndicator, string ExtData);

        [OperationContract(Action = "https://secure.spweblink.com/Manage", ReplyAction = "*")]
        Task<PosManageResult> ManageAsync(string UserName, string Password, string WorkstationID, string PosID, string Token, string TerminalID, string SerialNum, string TraceNum, string TimeOut, string TransType, string EDCType, string Trans, string VarName, string VarValue, string VarName1, string VarValue1, string VarName2, string VarValue2, string VarName3, string VarValue3, string VarName4, string VarValue4, string Title, string Button1, string Button2, string Button3, string Button4, string DisplayMessage, string ImagePath, string ImageName, string Upload, string HRefNum, string CmdTimeout, string ThankYouTitle, string ThankYouMessage1, string ThankYouMessage2, string ThankYouTimeout, string AccountNumber, string EncryptionType, string KeySlot, string PinMinLength, string PinMaxLength, string NullPin, string PinAlgorithm, string MagneticSwipeEntryFlag, string ManualEntryFlag, string ContactlessEntryFlag, string ScannerEntryFlag, string ExpiryDatePrompt, string EncryptionFlag, string MINAccountLength, string MAXAccountLength, string InputType, string MINLength, string MAXLength, string DefaultValue, string FileName, string SigSavePath, string Amount, string TipAmt, string CashBackAmt, string SurchargeAmt, string TaxAmt, string CurrencyCode, string CountryCode, string MerchantDecision, string OnlineAuthorizationResult, string ResponseCode, string AuthorizationCode, string IssuerAuthorizationData, string IssuerScript1, string IssuerScript2, string Message1, string Message2, string TLVType, string TagList, string ContactEMVEntryFlag, string SAFMode, string StartDateTime, string EndDateTime, string DurationInDays, string MaxNumber, string TotalCeilingAmount, string CeilingAmountPerCardType, string HALOPerCardType, string SAFUploadMode, string AutoUploadIntervalTime, string DeleteSAFConfirmation, string ButtonColor1, string ButtonColor2, string ButtonColor3, string Text, string ButtonKey1, string ButtonKey2, string ButtonKey3, string EnableHardKey, string HardKeyList, string Timestamp, string SAFIndicator, string ExtData);
    }
}
