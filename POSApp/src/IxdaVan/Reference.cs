namespace POSApp.IxdaVan {
    /// <remarks/>
    [System.Xml.Serialization.XmlType(Namespace="https://secure.spweblink.com/")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PosManageResult : object, System.ComponentModel.INotifyPropertyChanged {
        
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
        
        private string snField;
        
        private string varValueField;
        
        private string varValue1Field;
        
        private string varValue2Field;
        
        private string varValue3Field;
        
        private string varValue4Field;
        
        private string buttonNumField;
        
        private string signatureField;
        
        private string pinBlockField;
        
        private string kSNField;
        
        private string entryModeField;
        
        private string track1DataField;
        
        private string track2DataField;
        
        private string track3DataField;
        
        private string pANField;
        
        private string expiryDateField;
        
        private string qRCodeField;
        
        private string textField;
        
        private string authorizationResultField;
        
        private string signatureFlagField;
        
        private string eMVDataField;
        
        private string modelNameField;
        
        private string oSVersionField;
        
        private string tMacAddressField;
        
        private string linesPerScreenField;
        
        private string charsPerLineField;
        
        private string extDataField;
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string SN {
            get {
                return this.snField;
            }
            set {
                this.snField = value;
                this.RaisePropertyChanged("SN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string VarValue {
            get {
                return this.varValueField;
            }
            set {
                this.varValueField = value;
                this.RaisePropertyChanged("VarValue");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string VarValue1 {
            get {
                return this.varValue1Field;
            }
            set {
                this.varValue1Field = value;
                this.RaisePropertyChanged("VarValue1");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string VarValue2 {
            get {
                return this.varValue2Field;
            }
            set {
                this.varValue2Field = value;
                this.RaisePropertyChanged("VarValue2");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string VarValue3 {
            get {
                return this.varValue3Field;
            }
            set {
                this.varValue3Field = value;
                this.RaisePropertyChanged("VarValue3");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public string VarValue4 {
            get {
                return this.varValue4Field;
            }
            set {
                this.varValue4Field = value;
                this.RaisePropertyChanged("VarValue4");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string ButtonNum {
            get {
                return this.buttonNumField;
            }
            set {
                this.buttonNumField = value;
                this.RaisePropertyChanged("ButtonNum");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public string Signature {
            get {
                return this.signatureField;
            }
            set {
                this.signatureField = value;
                this.RaisePropertyChanged("Signature");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public string PinBlock {
            get {
                return this.pinBlockField;
            }
            set {
                this.pinBlockField = value;
                this.RaisePropertyChanged("PinBlock");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public string KSN {
            get {
                return this.kSNField;
            }
            set {
                this.kSNField = value;
                this.RaisePropertyChanged("KSN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public string EntryMode {
            get {
                return this.entryModeField;
            }
            set {
                this.entryModeField = value;
                this.RaisePropertyChanged("EntryMode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public string Track1Data {
            get {
                return this.track1DataField;
            }
            set {
                this.track1DataField = value;
                this.RaisePropertyChanged("Track1Data");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=23)]
        public string Track2Data {
            get {
                return this.track2DataField;
            }
            set {
                this.track2DataField = value;
                this.RaisePropertyChanged("Track2Data");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=24)]
        public string Track3Data {
            get {
                return this.track3DataField;
            }
            set {
                this.track3DataField = value;
                this.RaisePropertyChanged("Track3Data");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=25)]
        public string PAN {
            get {
                return this.pANField;
            }
            set {
                this.pANField = value;
                this.RaisePropertyChanged("PAN");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=26)]
        public string ExpiryDate {
            get {
                return this.expiryDateField;
            }
            set {
                this.expiryDateField = value;
                this.RaisePropertyChanged("ExpiryDate");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=27)]
        public string QRCode {
            get {
                return this.qRCodeField;
            }
            set {
                this.qRCodeField = value;
                this.RaisePropertyChanged("QRCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=28)]
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
                this.RaisePropertyChanged("Text");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=29)]
        public string AuthorizationResult {
            get {
                return this.authorizationResultField;
            }
            set {
                this.authorizationResultField = value;
                this.RaisePropertyChanged("AuthorizationResult");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=30)]
        public string SignatureFlag {
            get {
                return this.signatureFlagField;
            }
            set {
                this.signatureFlagField = value;
                this.RaisePropertyChanged("SignatureFlag");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=31)]
        public string EMVData {
            get {
                return this.eMVDataField;
            }
            set {
                this.eMVDataField = value;
                this.RaisePropertyChanged("EMVData");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=32)]
        public string ModelName {
            get {
                return this.modelNameField;
            }
            set {
                this.modelNameField = value;
                this.RaisePropertyChanged("ModelName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=33)]
        public string OSVersion {
            get {
                return this.oSVersionField;
            }
            set {
                this.oSVersionField = value;
                this.RaisePropertyChanged("OSVersion");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=34)]
        public string TMacAddress {
            get {
                return this.tMacAddressField;
            }
            set {
                this.tMacAddressField = value;
                this.RaisePropertyChanged("TMacAddress");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=35)]
        public string LinesPerScreen {
            get {
                return this.linesPerScreenField;
            }
            set {
                this.linesPerScreenField = value;
                this.RaisePropertyChanged("LinesPerScreen");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=36)]
        public string CharsPerLine {
            get {
                return this.charsPerLineField;
            }
            set {
                this.charsPerLineField = value;
                this.RaisePropertyChanged("CharsPerLine");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=37)]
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
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlType(Namespace="https://secure.spweblink.com/")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PosBatchResult : object, System.ComponentModel.INotifyPropertyChanged {
        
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
        
        private string timestampField;
        
        private string tIDField;
        
        private string mIDField;
        
        private string hostTraceNumField;
        
        private string batchNumField;
        
        private string authCodeField;
        
        private string hostCodeField;
        
        private string hostResponseField;
        
        private string hostMessageField;
        
        private string sAFTotalCountField;
        
        private string sAFTotalAmountField;
        
        private string uploadRecordsField;
        
        private string uploadAmountField;
        
        private string failedRecordsField;
        
        private string totalFailedDatabaseField;
        
        private string deleteRecordsField;
        
        private string extDataField;
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string CreditCount {
            get {
                return this.creditCountField;
            }
            set {
                this.creditCountField = value;
                this.RaisePropertyChanged("CreditCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string CreditAmount {
            get {
                return this.creditAmountField;
            }
            set {
                this.creditAmountField = value;
                this.RaisePropertyChanged("CreditAmount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string DebitCount {
            get {
                return this.debitCountField;
            }
            set {
                this.debitCountField = value;
                this.RaisePropertyChanged("DebitCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string DebitAmount {
            get {
                return this.debitAmountField;
            }
            set {
                this.debitAmountField = value;
                this.RaisePropertyChanged("DebitAmount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string EBTCount {
            get {
                return this.eBTCountField;
            }
            set {
                this.eBTCountField = value;
                this.RaisePropertyChanged("EBTCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public string EBTAmount {
            get {
                return this.eBTAmountField;
            }
            set {
                this.eBTAmountField = value;
                this.RaisePropertyChanged("EBTAmount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string GiftCount {
            get {
                return this.giftCountField;
            }
            set {
                this.giftCountField = value;
                this.RaisePropertyChanged("GiftCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public string GiftAmount {
            get {
                return this.giftAmountField;
            }
            set {
                this.giftAmountField = value;
                this.RaisePropertyChanged("GiftAmount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public string LoyaltyCount {
            get {
                return this.loyaltyCountField;
            }
            set {
                this.loyaltyCountField = value;
                this.RaisePropertyChanged("LoyaltyCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public string LoyaltyAmount {
            get {
                return this.loyaltyAmountField;
            }
            set {
                this.loyaltyAmountField = value;
                this.RaisePropertyChanged("LoyaltyAmount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public string CashCount {
            get {
                return this.cashCountField;
            }
            set {
                this.cashCountField = value;
                this.RaisePropertyChanged("CashCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public string CashAmount {
            get {
                return this.cashAmountField;
            }
            set {
                this.cashAmountField = value;
                this.RaisePropertyChanged("CashAmount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=23)]
        public string CheckCount {
            get {
                return this.checkCountField;
            }
            set {
                this.checkCountField = value;
                this.RaisePropertyChanged("CheckCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=24)]
        public string CheckAmount {
            get {
                return this.checkAmountField;
            }
            set {
                this.checkAmountField = value;
                this.RaisePropertyChanged("CheckAmount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=25)]
        public string Timestamp {
            get {
                return this.timestampField;
            }
            set {
                this.timestampField = value;
                this.RaisePropertyChanged("Timestamp");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=26)]
        public string TID {
            get {
                return this.tIDField;
            }
            set {
                this.tIDField = value;
                this.RaisePropertyChanged("TID");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=27)]
        public string MID {
            get {
                return this.mIDField;
            }
            set {
                this.mIDField = value;
                this.RaisePropertyChanged("MID");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=28)]
        public string HostTraceNum {
            get {
                return this.hostTraceNumField;
            }
            set {
                this.hostTraceNumField = value;
                this.RaisePropertyChanged("HostTraceNum");
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=30)]
        public string AuthCode {
            get {
                return this.authCodeField;
            }
            set {
                this.authCodeField = value;
                this.RaisePropertyChanged("AuthCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=31)]
        public string HostCode {
            get {
                return this.hostCodeField;
            }
            set {
                this.hostCodeField = value;
                this.RaisePropertyChanged("HostCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=32)]
        public string HostResponse {
            get {
                return this.hostResponseField;
            }
            set {
                this.hostResponseField = value;
                this.RaisePropertyChanged("HostResponse");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=33)]
        public string HostMessage {
            get {
                return this.hostMessageField;
            }
            set {
                this.hostMessageField = value;
                this.RaisePropertyChanged("HostMessage");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=34)]
        public string SAFTotalCount {
            get {
                return this.sAFTotalCountField;
            }
            set {
                this.sAFTotalCountField = value;
                this.RaisePropertyChanged("SAFTotalCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=35)]
        public string SAFTotalAmount {
            get {
                return this.sAFTotalAmountField;
            }
            set {
                this.sAFTotalAmountField = value;
                this.RaisePropertyChanged("SAFTotalAmount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=36)]
        public string UploadRecords {
            get {
                return this.uploadRecordsField;
            }
            set {
                this.uploadRecordsField = value;
                this.RaisePropertyChanged("UploadRecords");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=37)]
        public string UploadAmount {
            get {
                return this.uploadAmountField;
            }
            set {
                this.uploadAmountField = value;
                this.RaisePropertyChanged("UploadAmount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=38)]
        public string FailedRecords {
            get {
                return this.failedRecordsField;
            }
            set {
                this.failedRecordsField = value;
                this.RaisePropertyChanged("FailedRecords");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=39)]
        public string TotalFailedDatabase {
            get {
                return this.totalFailedDatabaseField;
            }
            set {
                this.totalFailedDatabaseField = value;
                this.RaisePropertyChanged("TotalFailedDatabase");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=40)]
        public string DeleteRecords {
            get {
                return this.deleteRecordsField;
            }
            set {
                this.deleteRecordsField = value;
                this.RaisePropertyChanged("DeleteRecords");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=41)]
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
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
