namespace POSApp.IxdaVan {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://secure.spweblink.com/")]
    public class PosReportResult : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string resultCodeField;
        
        private string resultTxtField;
        
        private string resultMsgField;
        
        private string iPaddressField;
        
        private string posIDField;
        
        private string portField;
        
        private string macAddressField;
        
        private string terminalIDField;
        
        private string tokenField;
        
        private string serialNumField;
        
        private string traceNumField;
        
        private string eDCTypeField;
        
        private string totalRecordField;
        
        private string recordNumberField;

        private string paymentTypeField;

        private string origPaymentTypeField;

        private string hostTraceNumField;
        
        private string batchNumField;
        
        private string authCodeField;
        
        private string hostCodeField;
        
        private string hostResponseField;
        
        private string hostMessageField;
        
        private string approvedAmountField;
        
        private string remainingBalanceField;
        
        private string extraBalanceField;
        
        private string maskedPANField;
        
        private string cardTypeField;
        
        private string cvResponseField;
        
        private string refNumField;
        
        private string eCRRefNumField;

        private string timestampField;
        
        private string clerkIDField;
        
        private string shiftIDField;
        
        private string reportTypeField;
        
        private string creditCountField;
        
        private string creditAmountField;
        
        private string debitCountField;
        
        private string debitAmountField;
        
        private string eBTCountField;
        
        private string eBTAmountField;
        
        private string giftCountField;
        
        private string giftAmountField;
        
        private string loyaltyCountField;
        
        private string loyaltyAmountField;
        
        private string cashCountField;
        
        private string cashAmountField;
        
        private string checkCountField;
        
        private string checkAmountField;
        
        private string visaCountField;
        
        private string visaAmountField;
        
        private string masterCountField;
        
        private string masterAmountField;
        
        private string amexCountField;
        
        private string amexAmountField;
        
        private string dinersCountField;
        
        private string dinersAmountField;
        
        private string discoverCountField;
        
        private string discoverAmountField;
        
        private string jcbCountField;
        
        private string jcbAmountField;
        
        private string enrouteCountField;
        
        private string enrouteAmountField;
        
        private string extendedCountField;
        
        private string extendedAmountField;
        
        private string transTotalField;

        private string extDataField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string ResultCode {
            get {
                return this.resultCodeField;
            }
            set {
                this.resultCodeField = value;
                this.RaisePropertyChanged("ResultCode");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ResultTxt {
            get {
                return this.resultTxtField;
            }
            set {
                this.resultTxtField = value;
                this.RaisePropertyChanged("ResultTxt");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string ResultMsg {
            get {
                return this.resultMsgField;
            }
            set {
                this.resultMsgField = value;
                this.RaisePropertyChanged("ResultMsg");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string IPaddress {
            get {
                return this.iPaddressField;
            }
            set {
                this.iPaddressField = value;
                this.RaisePropertyChanged("IPaddress");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string PosID {
            get {
                return this.posIDField;
            }
            set {
                this.posIDField = value;
                this.RaisePropertyChanged("PosID");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string Port {
            get {
                return this.portField;
            }
            set {
                this.portField = value;
                this.RaisePropertyChanged("Port");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string MacAddress {
            get {
                return this.macAddressField;
            }
            set {
                this.macAddressField = value;
                this.RaisePropertyChanged("MacAddress");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string TerminalID {
            get {
                return this.terminalIDField;
            }
            set {
                this.terminalIDField = value;
                this.RaisePropertyChanged("TerminalID");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
                this.RaisePropertyChanged("Token");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string SerialNum {
            get {
                return this.serialNumField;
            }
            set {
                this.serialNumField = value;
                this.RaisePropertyChanged("SerialNum");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string TraceNum {
            get {
                return this.traceNumField;
            }
            set {
                this.traceNumField = value;
                this.RaisePropertyChanged("TraceNum");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string EDCType {
            get {
                return this.eDCTypeField;
            }
            set {
                this.eDCTypeField = value;
                this.RaisePropertyChanged("EDCType");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string TotalRecord {
            get {
                return this.totalRecordField;
            }
            set {
                this.totalRecordField = value;
                this.RaisePropertyChanged("TotalRecord");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string RecordNumber {
            get {
                return this.recordNumberField;
            }
            set {
                this.recordNumberField = value;
                this.RaisePropertyChanged("RecordNumber");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string PaymentType {
            get {
                return this.paymentTypeField;
            }
            set {
                this.paymentTypeField = value;
                this.RaisePropertyChanged("PaymentType");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string OrigPaymentType {
            get {
                return this.origPaymentTypeField;
            }
            set {
                this.origPaymentTypeField = value;
                this.RaisePropertyChanged("OrigPaymentType");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public string HostTraceNum {
            get {
                return this.hostTraceNumField;
            }
            set {
                this.hostTraceNumField = value;
                this.RaisePropertyChanged("HostTraceNum");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string BatchNum {
            get {
                return this.batchNumField;
            }
            set {
                this.batchNumField = value;
                this.RaisePropertyChanged("BatchNum");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public string AuthCode {
            get {
                return this.authCodeField;
            }
            set {
                this.authCodeField = value;
                this.RaisePropertyChanged("AuthCode");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public string HostCode {
            get {
                return this.hostCodeField;
            }
            set {
                this.hostCodeField = value;
                this.RaisePropertyChanged("HostCode");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public string HostResponse {
            get {
                return this.hostResponseField;
            }
            set {
                this.hostResponseField = value;
                this.RaisePropertyChanged("HostResponse");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public string HostMessage {
            get {
                return this.hostMessageField;
            }
            set {
                this.hostMessageField = value;
                this.RaisePropertyChanged("HostMessage");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public string ApprovedAmount {
            get {
                return this.approvedAmountField;
            }
            set {
                this.approvedAmountField = value;
                this.RaisePropertyChanged("ApprovedAmount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=23)]
        public string RemainingBalance {
            get {
                return this.remainingBalanceField;
            }
            set {
                this.remainingBalanceField = value;
                this.RaisePropertyChanged("RemainingBalance");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=24)]
        public string ExtraBalance {
            get {
                return this.extraBalanceField;
            }
            set {
                this.extraBalanceField = value;
                this.RaisePropertyChanged("ExtraBalance");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=25)]
        public string MaskedPAN {
            get {
                return this.maskedPANField;
            }
            set {
                this.maskedPANField = value;
                this.RaisePropertyChanged("MaskedPAN");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=26)]
        public string CardType {
            get {
                return this.cardTypeField;
            }
            set {
                this.cardTypeField = value;
                this.RaisePropertyChanged("CardType");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=27)]
        public string CvResponse {
            get {
                return this.cvResponseField;
            }
            set {
                this.cvResponseField = value;
                this.RaisePropertyChanged("CvResponse");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=28)]
        public string RefNum {
            get {
                return this.refNumField;
            }
            set {
                this.refNumField = value;
                this.RaisePropertyChanged("RefNum");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=29)]
        public string ECRRefNum {
            get {
                return this.eCRRefNumField;
            }
            set {
                this.eCRRefNumField = value;
                this.RaisePropertyChanged("ECRRefNum");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 30)]
        public string Timestamp
        {
            get
            {
                return this.timestampField;
            }
            set
            {
                this.timestampField = value;
                this.RaisePropertyChanged("Timestamp");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=31)]
        public string ClerkID {
            get {
                return this.clerkIDField;
            }
            set {
                this.clerkIDField = value;
                this.RaisePropertyChanged("ClerkID");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=32)]
        public string ShiftID {
            get {
                return this.shiftIDField;
            }
            set {
                this.shiftIDField = value;
                this.RaisePropertyChanged("ShiftID");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=33)]
        public string ReportType {
            get {
                return this.reportTypeField;
            }
            set {
                this.reportTypeField = value;
                this.RaisePropertyChanged("ReportType");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=34)]
        public string CreditCount {
            get {
                return this.creditCountField;
            }
            set {
                this.creditCountField = value;
                this.RaisePropertyChanged("CreditCount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=35)]
        public string CreditAmount {
            get {
                return this.creditAmountField;
            }
            set {
                this.creditAmountField = value;
                this.RaisePropertyChanged("CreditAmount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=36)]
        public string DebitCount {
            get {
                return this.debitCountField;
            }
            set {
                this.debitCountField = value;
                this.RaisePropertyChanged("DebitCount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=37)]
        public string DebitAmount {
            get {
                return this.debitAmountField;
            }
            set {
                this.debitAmountField = value;
                this.RaisePropertyChanged("DebitAmount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=38)]
        public string EBTCount {
            get {
                return this.eBTCountField;
            }
            set {
                this.eBTCountField = value;
                this.RaisePropertyChanged("EBTCount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=39)]
        public string EBTAmount {
            get {
                return this.eBTAmountField;
            }
            set {
                this.eBTAmountField = value;
                this.RaisePropertyChanged("EBTAmount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=40)]
        public string GiftCount {
            get {
                return this.giftCountField;
            }
            set {
                this.giftCountField = value;
                this.RaisePropertyChanged("GiftCount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=41)]
        public string GiftAmount {
            get {
                return this.giftAmountField;
            }
            set {
                this.giftAmountField = value;
                this.RaisePropertyChanged("GiftAmount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=42)]
        public string LoyaltyCount {
            get {
                return this.loyaltyCountField;
            }
            set {
                this.loyaltyCountField = value;
                this.RaisePropertyChanged("LoyaltyCount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=43)]
        public string LoyaltyAmount {
            get {
                return this.loyaltyAmountField;
            }
            set {
                this.loyaltyAmountField = value;
                this.RaisePropertyChanged("LoyaltyAmount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=44)]
        public string CashCount {
            get {
                return this.cashCountField;
            }
            set {
                this.cashCountField = value;
                this.RaisePropertyChanged("CashCount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=45)]
        public string CashAmount {
            get {
                return this.cashAmountField;
            }
            set {
                this.cashAmountField = value;
                this.RaisePropertyChanged("CashAmount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=46)]
        public string CheckCount {
            get {
                return this.checkCountField;
            }
            set {
                this.checkCountField = value;
                this.RaisePropertyChanged("CheckCount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=47)]
        public string CheckAmount {
            get {
                return this.checkAmountField;
            }
            set {
                this.checkAmountField = value;
                this.RaisePropertyChanged("CheckAmount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=48)]
        public string VisaCount {
            get {
                return this.visaCountField;
            }
            set {
                this.visaCountField = value;
                this.RaisePropertyChanged("VisaCount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=49)]
        public string VisaAmount {
            get {
                return this.visaAmountField;
            }
            set {
                this.visaAmountField = value;
                this.RaisePropertyChanged("VisaAmount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=50)]
        public string MasterCount {
            get {
                return this.masterCountField;
            }
            set {
                this.masterCountField = value;
                this.RaisePropertyChanged("MasterCount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=51)]
        public string MasterAmount {
            get {
                return this.masterAmountField;
            }
            set {
                this.masterAmountField = value;
                this.RaisePropertyChanged("MasterAmount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=52)]
        public string AmexCount {
            get {
                return this.amexCountField;
            }
            set {
                this.amexCountField = value;
                this.RaisePropertyChanged("AmexCount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=53)]
        public string AmexAmount {
            get {
                return this.amexAmountField;
            }
            set {
                this.amexAmountField = value;
                this.RaisePropertyChanged("AmexAmount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=54)]
        public string DinersCount {
            get {
                return this.dinersCountField;
            }
            set {
                this.dinersCountField = value;
                this.RaisePropertyChanged("DinersCount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=55)]
        public string DinersAmount {
            get {
                return this.dinersAmountField;
            }
            set {
                this.dinersAmountField = value;
                this.RaisePropertyChanged("DinersAmount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=56)]
        public string DiscoverCount {
            get {
                return this.discoverCountField;
            }
            set {
                this.discoverCountField = value;
                this.RaisePropertyChanged("DiscoverCount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=57)]
        public string DiscoverAmount {
            get {
                return this.discoverAmountField;
            }
            set {
                this.discoverAmountField = value;
                this.RaisePropertyChanged("DiscoverAmount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=58)]
        public string JcbCount {
            get {
                return this.jcbCountField;
            }
            set {
                this.jcbCountField = value;
                this.RaisePropertyChanged("JcbCount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=59)]
        public string JcbAmount {
            get {
                return this.jcbAmountField;
            }
            set {
                this.jcbAmountField = value;
                this.RaisePropertyChanged("JcbAmount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=60)]
        public string EnrouteCount {
            get {
                return this.enrouteCountField;
            }
            set {
                this.enrouteCountField = value;
                this.RaisePropertyChanged("EnrouteCount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=61)]
        public string EnrouteAmount {
            get {
                return this.enrouteAmountField;
            }
            set {
                this.enrouteAmountField = value;
                this.RaisePropertyChanged("EnrouteAmount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=62)]
        public string ExtendedCount {
            get {
                return this.extendedCountField;
            }
            set {
                this.extendedCountField = value;
                this.RaisePropertyChanged("ExtendedCount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=63)]
        public string ExtendedAmount {
            get {
                return this.extendedAmountField;
            }
            set {
                this.extendedAmountField = value;
                this.RaisePropertyChanged("ExtendedAmount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=64)]
        public string TransTotal {
            get {
                return this.transTotalField;
            }
            set {
                this.transTotalField = value;
                this.RaisePropertyChanged("TransTotal");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=65)]
        public string ExtData {
            get {
                return this.extDataField;
            }
            set {
                this.extDataField = value;
                this.RaisePropertyChanged("ExtData");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://secure.spweblink.com/")]
    public class PosPaymentResult : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string resultCodeField;
        
        private string resultTxtField;
        
        private string resultMsgField;
        
        private string transTypeField;
        
        private string iPaddressField;
        
        private string posIDField;
        
        private string portField;
        
        private string macAddressField;
        
        private string terminalIDField;
        
        private string tokenField;
        
        private string serialNumField;
        
        private string amountField;
        
        private string traceNumField;
        
        private string authCodeField;
        
        private string approvedAmountField;
        
        private string maskedPANField;
        
        private string remainingBalanceField;
        
        private string extraBalanceField;
        
        private string cardTypeField;
        
        private string avsResponseField;
        
        private string cvResponseField;
        
        private string hostCodeField;
        
        private string hostResponseField;
        
        private string hostMessageField;
        
        private string refNumField;
        
        private string eCRRefNumField;
        
        private string transDateField;
        
        private string transTimeField;
        
        private string origRefNumField;
        
        private string batchNumField;
        
        private string sigFileNameField;
        
        private string signDataField;
        
        private string rawResponseField;

        private string extDataField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string ResultCode {
            get {
                return this.resultCodeField;
            }
            set {
                this.resultCodeField = value;
                this.RaisePropertyChanged("ResultCode");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ResultTxt {
            get {
                return this.resultTxtField;
            }
            set {
                this.resultTxtField = value;
                this.RaisePropertyChanged("ResultTxt");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string ResultMsg {
            get {
                return this.resultMsgField;
            }
            set {
                this.resultMsgField = value;
                this.RaisePropertyChanged("ResultMsg");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string TransType {
            get {
                return this.transTypeField;
            }
            set {
                this.transTypeField = value;
                this.RaisePropertyChanged("TransType");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string IPaddress {
            get {
                return this.iPaddressField;
            }
            set {
                this.iPaddressField = value;
                this.RaisePropertyChanged("IPaddress");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string PosID {
            get {
                return this.posIDField;
            }
            set {
                this.posIDField = value;
                this.RaisePropertyChanged("PosID");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string Port {
            get {
                return this.portField;
            }
            set {
                this.portField = value;
                this.RaisePropertyChanged("Port");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string MacAddress {
            get {
                return this.macAddressField;
            }
            set {
                this.macAddressField = value;
                this.RaisePropertyChanged("MacAddress");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string TerminalID {
            get {
                return this.terminalIDField;
            }
            set {
                this.terminalIDField = value;
                this.RaisePropertyChanged("TerminalID");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
                this.RaisePropertyChanged("Token");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string SerialNum {
            get {
                return this.serialNumField;
            }
            set {
                this.serialNumField = value;
                this.RaisePropertyChanged("SerialNum");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
                this.RaisePropertyChanged("Amount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string TraceNum {
            get {
                return this.traceNumField;
            }
            set {
                this.traceNumField = value;
                this.RaisePropertyChanged("TraceNum");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string AuthCode {
            get {
                return this.authCodeField;
            }
            set {
                this.authCodeField = value;
                this.RaisePropertyChanged("AuthCode");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string ApprovedAmount {
            get {
                return this.approvedAmountField;
            }
            set {
                this.approvedAmountField = value;
                this.RaisePropertyChanged("ApprovedAmount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string MaskedPAN {
            get {
                return this.maskedPANField;
            }
            set {
                this.maskedPANField = value;
                this.RaisePropertyChanged("MaskedPAN");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public string RemainingBalance {
            get {
                return this.remainingBalanceField;
            }
            set {
                this.remainingBalanceField = value;
                this.RaisePropertyChanged("RemainingBalance");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string ExtraBalance {
            get {
                return this.extraBalanceField;
            }
            set {
                this.extraBalanceField = value;
                this.RaisePropertyChanged("ExtraBalance");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public string CardType {
            get {
                return this.cardTypeField;
            }
            set {
                this.cardTypeField = value;
                this.RaisePropertyChanged("CardType");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public string AvsResponse {
            get {
                return this.avsResponseField;
            }
            set {
                this.avsResponseField = value;
                this.RaisePropertyChanged("AvsResponse");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public string CvResponse {
            get {
                return this.cvResponseField;
            }
            set {
                this.cvResponseField = value;
                this.RaisePropertyChanged("CvResponse");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public string HostCode {
            get {
                return this.hostCodeField;
            }
            set {
                this.hostCodeField = value;
                this.RaisePropertyChanged("HostCode");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public string HostResponse {
            get {
                return this.hostResponseField;
            }
            set {
                this.hostResponseField = value;
                this.RaisePropertyChanged("HostResponse");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=23)]
        public string HostMessage {
            get {
                return this.hostMessageField;
            }
            set {
                this.hostMessageField = value;
                this.RaisePropertyChanged("HostMessage");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=24)]
        public string RefNum {
            get {
                return this.refNumField;
            }
            set {
                this.refNumField = value;
                this.RaisePropertyChanged("RefNum");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=25)]
        public string ECRRefNum {
            get {
                return this.eCRRefNumField;
            }
            set {
                this.eCRRefNumField = value;
                this.RaisePropertyChanged("ECRRefNum");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=26)]
        public string TransDate {
            get {
                return this.transDateField;
            }
            set {
                this.transDateField = value;
                this.RaisePropertyChanged("TransDate");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=27)]
        public string TransTime {
            get {
                return this.transTimeField;
            }
            set {
                this.transTimeField = value;
                this.RaisePropertyChanged("TransTime");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=28)]
        public string OrigRefNum {
            get {
                return this.origRefNumField;
            }
            set {
                this.origRefNumField = value;
                this.RaisePropertyChanged("OrigRefNum");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=29)]
        public string BatchNum {
            get {
                return this.batchNumField;
            }
            set {
                this.batchNumField = value;
                this.RaisePropertyChanged("BatchNum");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=30)]
        public string SigFileName {
            get {
                return this.sigFileNameField;
            }
            set {
                this.sigFileNameField = value;
                this.RaisePropertyChanged("SigFileName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=31)]
        public string SignData {
            get {
                return this.signDataField;
            }
            set {
                this.signDataField = value;
                this.RaisePropertyChanged("SignData");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=32)]
        public string RawResponse {
            get {
                return this.rawResponseField;
            }
            set {
                this.rawResponseField = value;
                this.RaisePropertyChanged("RawResponse");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=33)]
        public string ExtData {
            get {
                return this.extDataField;
            }
            set {
                this.extDataField = value;
                this.RaisePropertyChanged("ExtData");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
