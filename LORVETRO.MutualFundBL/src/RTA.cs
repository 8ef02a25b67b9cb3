/*
 * Abstract base for RTA export writers. A static factory looks up an AMC's RTA code in the
 * database and returns the matching subclass. The subclass supplies format-specific file creation
 * and row writing through virtual hooks, which throw NotImplementedException here.
 * ExportTransaction runs a batch: it asks the subclass to open its export files, then for each
 * DataRow clears and refills one shared ExportTransaction record. It derives flags from
 * transaction type, tax status, holding mode and minor status, hands the row to InsertTransaction,
 * and on success may post a message to a queue. ExportNCT applies the same per-row pattern to five
 * change-request tables, and both return a GenericResponse with total, succeeded and failed
 * counts.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;

using Microsoft.Practices.EnterpriseLibrary.Data;

using LORVETRO.GenericBL;

/// <summary>
/// Summary description for RTA.
/// USAGE:
///         RTA objRTA = RTA.CreateRTAObject(RTA.GetRTACode(strAMCCode, strMFConnectionString));
/// </summary>
namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Instances come from CreateRTAObject. ExportTrans must be assigned before ExportTransaction
    /// runs, because ClearFields and every row assignment dereference it. RTACode should also be
    /// set, since the SIP end-date calculation receives strRTACode.
    /// </summary>
    public abstract class RTA
    {
        /// <summary>
        /// One mutable record reused for every exported row. ClearFields resets it,
        /// ExportTransaction fills it, InsertTransaction is called right after, and CloseConnection
        /// reads its ARNCode for the annexure rename. Because this is shared instance state, one
        /// RTA object cannot run two exports at the same time without the rows overwriting each
        /// other.
        /// </summary>
        private ExportTransaction objExportTransaction;

        /// <summary>
        /// Export file locations and names. This class only stores them behind the matching
        /// properties and never reads them itself.
        /// </summary>
        private string strDBFFilePath = string.Empty;
        private string strDBFFileName = string.Empty;

        private string strFundFilePath = string.Empty;
        private string strFundFileName = string.Empty;

        private string strCAMSFilePath = string.Empty;

        private string strMISFilePath = string.Empty;
        private string strMISFileName = string.Empty;

        private string strNCTFilePath = string.Empty;
        private string strNCTFileName = string.Empty;

        private string strRemittPath = string.Empty;
        private string strRemittName = string.Empty;

        private string strKarvyAnnexureFilePath = string.Empty;

        /// <summary>
        /// Passed to MFCommonMethods.CalculateSIPEndDate for SIP-family rows, so the computed end
        /// date can depend on which RTA is exporting. It stays empty unless assigned through
        /// RTACode.
        /// </summary>
        protected string strRTACode = string.Empty;

        protected bool IsSysTransaction;

        /// <summary>
        /// DB connection object and command for export transaction (.dbf file)
        /// to the RTA.
        /// </summary>
        protected OleDbConnection conExport;
        protected OleDbCommand cmdExportData;

        /// <summary>
        /// DB connection object and command for export transaction (.fun file)
        /// to the RTA.
        /// </summary>
        protected OleDbConnection conFundExport;
        protected OleDbCommand cmdFundExportData;

        /// <summary>
        /// DB connection object and command for export transaction (.mis file)
        /// to the RTA.
        /// </summary>
        protected OleDbConnection conMISExport;
        protected OleDbCommand cmdMISExportData;

        /// <summary>
        /// DB connection object and command for export the remittance details
        /// </summary>
        protected OleDbConnection conRemitExport;
        protected OleDbCommand cmdRemitExportData;

        /// <summary>
        /// Annexure output connection and command. When CloseConnection closes this connection it
        /// also triggers RenameAnnexureFile, and this command is the only one it disposes.
        /// </summary>
        protected OleDbConnection conKarvyAnnexure1Export;
        protected OleDbCommand cmdKarvyAnnexure1ExportData;

        public Database dbMutualFund;

        public ExportTransaction ExportTrans
        {
            get { return objExportTransaction; }
            set { objExportTransaction = value; }
        }

        public string DBFFilePath
        {
            get { return strDBFFilePath; }
            set { strDBFFilePath = value; }
        }

        public string DBFFileName
        {
            get { return strDBFFileName; }
            set { strDBFFileName = value; }
        }

        public string FundFilePath
        {
            get { return strFundFilePath; }
            set { strFundFilePath = value; }
        }

        public string FundFileName
        {
            get { return strFundFileName; }
            set { strFundFileName = value; }
        }

        /// <summary>
        /// Setter and getter property to get the cams format
        /// file path from the outside world.
        /// </summary>
        public string CAMSFilePath
        {
            get { return strCAMSFilePath; }
            set { strCAMSFilePath = value; }
        }

        /// <summary>
        /// Setter and getter property to get the RTA Code
        /// </summary>
        public string RTACode
        {
            get { return strRTACode; }
            set { strRTACode = value; }
        }

        /// <summary>
        /// Setter and getter property to get the MIS (CSV) format
        /// file path from the outside world.
        /// </summary>
        public string MISFilePath
        {
            get { return strMISFilePath; }
            set { strMISFilePath = value; }
        }

        /// <summary>
        /// Setter and getter property to get the MIS (CSV) format
        /// file Name from the outside world.
        /// </summary>
        public string MISFileName
        {
            get { return strMISFileName; }
            set { strMISFileName = value; }
        }

        //---------------------------------------
        // 12-Nov-2018: NCT Export

        /// <summary>
        /// Setter and getter property to get the NCT (CSV) format
        /// file path from the outside world.
        /// </summary>
        public string NCTFilePath
        {
            get { return strNCTFilePath; }
            set { strNCTFilePath = value; }
        }

        /// <summary>
        /// Setter and getter property to get the NCT (CSV) format
        /// file Name from the outside world.
        /// </summary>
        public string NCTFileName
        {
            get { return strNCTFileName; }
            set { strNCTFileName = value; }
        }

        public string KarvyAnnexureFilePath
        {
            get { return strKarvyAnnexureFilePath; }
            set { strKarvyAnnexureFilePath = value; }
        }

        public string RemittPath
        {
            get { return strRemittPath; }
            set { strRemittPath = value; }
        }

        public string RemittName
        {
            get { return strRemittName; }
            set { strRemittName = value; }
        }

        public string MFServiceExecutionPath { get; set; }

        /// <summary>
        /// Membership test against GenericMethods.AllowedSpecialPANs. ExportTransaction turns the
        /// result into the Y/N PAN-exempt flag for the first holder, both joint holders and the
        /// guardian.
        /// </summary>
        public bool IsSpecialPAN(string strPAN)
        {
            if (GenericMethods.AllowedSpecialPANs.Contains(strPAN))
                return true;

            return false;
        }

        /// <summary>
        /// Resets the shared record before each row so values from the previous row cannot leak
        /// into the next. Fields such as FolioNo, TaxStatus, EUIN or HoldingMode are not reset here
        /// because ExportTransaction assigns them on every row. Requires ExportTrans to be
        /// non-null, otherwise the first assignment throws NullReferenceException.
        /// </summary>
        public void ClearFields()
        {
            objExportTransaction.DIVPYMEC = string.Empty;
            objExportTransaction.ECSNO = string.Empty;
            objExportTransaction.BANKCODE = string.Empty;
            objExportTransaction.AltFolio = string.Empty;
            objExportTransaction.AltBrpkerCode = string.Empty;
            objExportTransaction.Pricing = string.Empty;
            objExportTransaction.INSTRMNo = string.Empty;
            objExportTransaction.PANStatus = string.Empty;
            objExportTransaction.GSIPCode = string.Empty;
            objExportTransaction.ChequeDigitNo = string.Empty;
            objExportTransaction.SoloAppName = string.Empty;
            objExportTransaction.JontAppName1 = string.Empty;
            objExportTransaction.JontAppName2 = string.Empty;
            objExportTransaction.Address1 = string.Empty;
            objExportTransaction.Address2 = string.Empty;
            objExportTransaction.Address3 = string.Empty;
            objExportTransaction.GuardianName = string.Empty;
            objExportTransaction.NomineeName = string.Empty;
            objExportTransaction.BankName = string.Empty;
            objExportTransaction.BranchName = string.Empty;
            objExportTransaction.SchemeCode = string.Empty;
            objExportTransaction.AMCSchemeCode = string.Empty;
            // The numeric forms are zeroed, but ExportTransaction only fills the string forms
            // sUnits and sAmount. Units and Amount therefore stay 0 unless something outside the
            // loop assigns them.
            objExportTransaction.Units = (double)0.00;
            objExportTransaction.Amount = (double)0.00;
            objExportTransaction.TransactionType = string.Empty;
            objExportTransaction.ThirdPartyPayment = string.Empty;
            objExportTransaction.KYC = string.Empty;
            objExportTransaction.FIRC = string.Empty;
            objExportTransaction.TransactionSeqNo = string.Empty;
            objExportTransaction.CloseAccount = string.Empty;
            objExportTransaction.sUnits = string.Empty;
            objExportTransaction.sAmount = string.Empty;
            objExportTransaction.REGDate = string.Empty;
            objExportTransaction.InstalmentId = string.Empty;
            objExportTransaction.DEPTBank = string.Empty;
            objExportTransaction.DEPTAccNo = string.Empty;
            objExportTransaction.DEPTDate = string.Empty;
            objExportTransaction.DEPTRefNo = string.Empty;
            objExportTransaction.KYCFlag = string.Empty;
            objExportTransaction.TransDate = string.Empty;
            objExportTransaction.TransTime = string.Empty;
            objExportTransaction.NomineeRelation = string.Empty;
            objExportTransaction.REDPYMEC = string.Empty;
            objExportTransaction.RTGSNO = string.Empty;
            objExportTransaction.MICRNO = string.Empty;
            objExportTransaction.NEFTNO = string.Empty;
            objExportTransaction.SIPRefNo = string.Empty;
            objExportTransaction.AMCAMCCode = string.Empty;
            objExportTransaction.DOB = string.Empty;
            objExportTransaction.BatchNo = string.Empty;
            objExportTransaction.RemittanceDate = string.Empty;
            objExportTransaction.RemittanceCode = string.Empty;
            objExportTransaction.AMCSchemeCode = string.Empty;
            objExportTransaction.DepositDate = string.Empty;
            objExportTransaction.Remark = string.Empty;
            objExportTransaction.FirstHolderMIN = string.Empty;
            objExportTransaction.SecondHolderMIN = string.Empty;
            objExportTransaction.ThirdHolderMIN = string.Empty;
            objExportTransaction.GuradianMIN = string.Empty;
            objExportTransaction.BrokerCode = string.Empty;
            objExportTransaction.ApplicationNo = string.Empty;
            objExportTransaction.Frequency = string.Empty;
            objExportTransaction.FrequencyVal = string.Empty;
            objExportTransaction.NoOfInstalments = string.Empty;
            objExportTransaction.EndDate = string.Empty;
            objExportTransaction.Option = string.Empty;
            objExportTransaction.InReinvestFlag = string.Empty;
            objExportTransaction.InAMCSchemeCode = string.Empty;
            objExportTransaction.ReinvestFlag = string.Empty;
            objExportTransaction.SubTransactionType = string.Empty;

            objExportTransaction.AlternateAddress1 = string.Empty;
            objExportTransaction.AlternateAddress2 = string.Empty;
            objExportTransaction.AlternateAddress3 = string.Empty;
            objExportTransaction.AlternateCity = string.Empty;
            objExportTransaction.AlternateState = string.Empty;
            objExportTransaction.AlternateCountry = string.Empty;
            objExportTransaction.AlternatePincode = string.Empty;
            // NRIClient must start false on every row. ExportTransaction raises it only for
            // qualifying purchases under the NRI tax-status codes, and it later decides whether
            // the NRIADD fields are copied or blanked.
            objExportTransaction.NRIClient = false;
            objExportTransaction.PurchaseType = string.Empty;
            objExportTransaction.PhoneNo = string.Empty;
            objExportTransaction.Mobile = string.Empty;
            // The second and third holders' tax residency is read only for joint holdings, so a
            // single holder's row must not keep the previous row's values.
            objExportTransaction.PlaceBirth2 = string.Empty;
            objExportTransaction.CountryBirth2 = string.Empty;
            objExportTransaction.TaxRes2 = string.Empty;
            objExportTransaction.TaxResID2 = string.Empty;
            objExportTransaction.PlaceBirth3 = string.Empty;
            objExportTransaction.CountryBirth3 = string.Empty;
            objExportTransaction.TaxRes3 = string.Empty;
            objExportTransaction.TaxResID3 = string.Empty;
            objExportTransaction.NRI_SF = string.Empty;
        }

        /// <summary>
        /// Writes one prepared row. It is called once per row after the shared record is fully
        /// populated, and the SucessRecords and FailedRecords of its response are added to the
        /// batch totals. The base throws, and the per-row catch in ExportTransaction counts that as
        /// one failed row.
        /// </summary>
        protected virtual GenericResponse InsertTransaction(string strAMCCode, DataRow drExportTransaction, string strConnectionString, string strFileTransactionType)
        { throw new NotImplementedException(); }

        /// <summary>
        /// Opens the format's output files and connections before any row is written. Returning
        /// false makes ExportTransaction return zero counts without touching any row. The base
        /// throw escapes to ExportTransaction's outer catch.
        /// </summary>
        protected virtual bool CreateExportFiles(string strAMCCode, string strTransactionType, DataTable dtTransList)
        { throw new NotImplementedException(); }

        /// <summary>
        /// Annexure creation hook. The base throws, so only a subclass that produces an annexure
        /// needs to override it.
        /// </summary>
        protected virtual bool CreateKarvyAnnexureFile()
        { throw new NotImplementedException(); }

        /// <summary>
        /// Opens the change-request output. ExportNCT processes its tables only when this returns
        /// true, and the base throw lands in ExportNCT's outer catch, which logs it and returns
        /// empty counts.
        /// </summary>
        protected virtual bool CreateNCTFile(string strAMCCode)
        { throw new NotImplementedException(); }

        /// <summary>
        /// The five change-request writers share one shape: one DataRow in, and a GenericResponse
        /// whose three counters are added to the batch. If one is not overridden, ExportNCT catches
        /// the NotImplementedException, logs once and skips that whole table.
        /// </summary>
        protected virtual GenericResponse InsertModifyDividend(string strAMCCode, DataRow drNCTDetails, string strMFConnectionString, string strExportBatchId)
        { throw new NotImplementedException(); }

        protected virtual GenericResponse InsertModifyHoldingMode(string strAMCCode, DataRow drNCTDetails, string strMFConnectionString, string strExportBatchId)
        { throw new NotImplementedException(); }

        protected virtual GenericResponse InsertNomination(string strAMCCode, DataRow drNCTDetails, string strMFConnectionString, string strExportBatchId)
        { throw new NotImplementedException(); }

        protected virtual GenericResponse InsertAddressChange(string strAMCCode, DataRow drNCTDetails, string strMFConnectionString, string strExportBatchId)
        { throw new NotImplementedException(); }

        protected virtual GenericResponse InsertBankDetails(string strAMCCode, DataRow drNCTDetails, string strMFConnectionString, string strExportBatchId)
        { throw new NotImplementedException(); }

        /// <summary>
        /// Called from CloseConnection with the ARN code left in the shared record after the last
        /// processed row.
        /// </summary>
        protected virtual void RenameAnnexureFile(string strARNCode)
        { throw new NotImplementedException(); }


        /// <summary>
        /// This method closes all opened database 
        /// </summary>
        protected void CloseConnection()
        {
            // Each connection is null-checked because a subclass may open only some of them. Only
            // Open connections are closed, so calling this a second time, as the outer catch of
            // ExportTransaction can, leaves already-closed ones alone.
            if (conExport != null)
            {

                if (conExport.State.Equals(ConnectionState.Open))
                {
                    conExport.Close();
                }
            }

            if (conFundExport != null)
            {

                if (conFundExport.State.Equals(ConnectionState.Open))
                {
                    conFundExport.Close();
                }
            }

            if (conMISExport != null)
            {
                if (conMISExport.State.Equals(ConnectionState.Open))
                {
                    conMISExport.Close();
                }
            }

            if (conRemitExport != null)
            {
                if (conRemitExport.State.Equals(ConnectionState.Open))
                {
                    conRemitExport.Close();
                }
            }

            if (conKarvyAnnexure1Export != null)
            {
                // The rename sits inside the Open check, so it runs once per opened annexure
                // connection and is not repeated if CloseConnection is called again. If
                // RenameAnnexureFile is not overridden, the base throws at this point.
                if (conKarvyAnnexure1Export.State == ConnectionState.Open)
                {
                    conKarvyAnnexure1Export.Close();
                    RenameAnnexureFile(objExportTransaction.ARNCode);
                }
            }

            // The annexure command is disposed whether or not its connection was open. The other
            // commands are not disposed here.
            if (cmdKarvyAnnexure1ExportData != null)
                cmdKarvyAnnexure1ExportData.Dispose();
        }

        /// <summary>
        /// The change-request export closes only the fund and remittance connections. The other
        /// three connections are left in whatever state they are in.
        /// </summary>
        protected void CloseNCTConnection()
        {
            if (conFundExport != null)
            {

                if (conFundExport.State.Equals(ConnectionState.Open))
                {
                    conFundExport.Close();
                }
            }

            if (conRemitExport != null)
            {
                if (conRemitExport.State.Equals(ConnectionState.Open))
                {
                    conRemitExport.Close();
                }
            }
        }

        /// <summary>
        /// This method will be invoked from Services.
        /// Exports the transaction details to the file
        /// system as per the specification.
        /// </summary>
        /// <param name="strAMCCode">String containing AMC code</param>
        /// <param name="dtExportTransaction">The datatable containing transaction
        /// data</param>
        /// <param name="strAdminId"></param>
        /// <param name="strReportFile"></param>
        /// <param name="strMFConnectionString"></param>
        /// <param name="strExportId"></param>
        /// <returns>Returns the status of the export transaction</returns>
        public GenericResponse ExportTransaction(string strAMCCode, DataTable dtExportTransaction
            , string strAdminId, string strReportFile, string strMFConnectionString, string strExportId)
        {
            // Counters start at zero. A null or empty table, or CreateExportFiles returning false,
            // returns this response untouched.
            GenericResponse fileResponse = new GenericResponse();

            try
            {
                if (dtExportTransaction != null && dtExportTransaction.Rows.Count > 0)
                {
                    // The file transaction type is derived once from the whole table. Every row
                    // therefore goes into files opened for that one type, and the same value is
                    // passed to each InsertTransaction call.
                    string strFileTransactionType = MFCommonMethods.GetExportTransactionType(dtExportTransaction);

                    if (CreateExportFiles(strAMCCode, strFileTransactionType, dtExportTransaction))
                    {
                        // Rows are processed independently. Any exception inside the inner try is
                        // logged against that row's transaction number, counted as one failure,
                        // and the loop moves on. Columns are read by name, so a column missing
                        // from the table throws for every row and every row is counted as failed.
                        for (int intIndex = 0; intIndex < dtExportTransaction.Rows.Count; intIndex++)
                        {
                            // Clearing first matters because several fields below are set only on
                            // some branches, such as SIPRefNo, EndDate, FrequencyVal, FIRC, the
                            // alternate address lines and the second and third holders' tax
                            // residency.
                            ClearFields();

                            // TotalRecords counts rows attempted here, while SucessRecords and
                            // FailedRecords come from the subclass response or from the catch
                            // below.
                            fileResponse.TotalRecords = fileResponse.TotalRecords + 1;

                            try
                            {
                                objExportTransaction.ExportId = strExportId;

                                objExportTransaction.DOB = Convert.ToString(dtExportTransaction.Rows[intIndex]["sDOB"]);
                                objExportTransaction.FirstHolderMIN = Convert.ToString(dtExportTransaction.Rows[intIndex]["sFirstHolderMIN"]);
                                objExportTransaction.SecondHolderMIN = Convert.ToString(dtExportTransaction.Rows[intIndex]["sSecondHolderMIN"]);
                                objExportTransaction.ThirdHolderMIN = Convert.ToString(dtExportTransaction.Rows[intIndex]["sThirdHolderMIN"]);
                                objExportTransaction.GuradianMIN = Convert.ToString(dtExportTransaction.Rows[intIndex]["sGuardianMIN"]);
                                objExportTransaction.RemittanceCode = Convert.ToString(dtExportTransaction.Rows[intIndex]["sRemittanceCode"]);
                                // Remittance and deposit dates are always the day the export runs,
                                // formatted day first as dd/MM/yyyy, and are not read from the
                                // row.
                                objExportTransaction.RemittanceDate = DateTime.Today.ToString("dd/MM/yyyy");
                                objExportTransaction.DepositDate = DateTime.Today.ToString("dd/MM/yyyy");
                                objExportTransaction.Remark = Convert.ToString(dtExportTransaction.Rows[intIndex]["sRemarks"]);
                                objExportTransaction.BrokerCode = Convert.ToString(dtExportTransaction.Rows[intIndex]["sBrokerCode"]);
                                objExportTransaction.ApplicationNo = string.Empty;
                                objExportTransaction.SchemeCode = Convert.ToString(dtExportTransaction.Rows[intIndex]["nSchemeCode"]);
                                objExportTransaction.AMCSchemeCode = Convert.ToString(dtExportTransaction.Rows[intIndex]["sAMCSchemeCode"]);
                                objExportTransaction.AMCAMCCode = Convert.ToString(dtExportTransaction.Rows[intIndex]["sAMCAMCCode"]);
                                // Both reinvest flags go through GetDividendReinvestFlag: this one
                                // for the row's own scheme, the one further down for the target
                                // scheme sInAMCSchemeCode.
                                objExportTransaction.ReinvestFlag = MFCommonMethods.GetDividendReinvestFlag(Convert.ToString(dtExportTransaction.Rows[intIndex]["sReinvestFlag"]));
                                objExportTransaction.TransactionType = Convert.ToString(dtExportTransaction.Rows[intIndex]["sTransactionType"]);
                                // SubTransactionType and PurchaseType both go through
                                // GetSubTransactionType, from the transaction-type and
                                // purchase-type columns respectively. The NRI branch below
                                // compares the mapped PurchaseType with "F".
                                objExportTransaction.SubTransactionType = MFCommonMethods.GetSubTransactionType(Convert.ToString(dtExportTransaction.Rows[intIndex]["sTransactionType"]));
                                objExportTransaction.PurchaseType = MFCommonMethods.GetSubTransactionType(Convert.ToString(dtExportTransaction.Rows[intIndex]["sPurchaseType"]));
                                objExportTransaction.CloseAccount = Convert.ToString(dtExportTransaction.Rows[intIndex]["sCloseAccount"]);
                                // sUnits and sAmount start as the application values and are
                                // blanked below for some transaction types.
                                objExportTransaction.sUnits = Convert.ToString(dtExportTransaction.Rows[intIndex]["nAppUnits"]);
                                objExportTransaction.sAmount = Convert.ToString(dtExportTransaction.Rows[intIndex]["nAppAmount"]);
                                objExportTransaction.TransactionSeqNo = Convert.ToString(dtExportTransaction.Rows[intIndex]["nTransactionNo"]);
                                objExportTransaction.InstalmentId = Convert.ToString(dtExportTransaction.Rows[intIndex]["nInstallmentId"]);
                                // REGDate keeps the trimmed text, which is what the SIP end-date
                                // calculation receives. REGDate1 is parsed only when the column is
                                // not empty; DBNull stringifies to empty and is skipped, but text
                                // Convert.ToDateTime cannot parse throws and fails the row.
                                objExportTransaction.REGDate = Convert.ToString(dtExportTransaction.Rows[intIndex]["dtStartDate"]).Trim();
                                if (dtExportTransaction.Rows[intIndex]["dtStartDate"].ToString() != "")
                                {
                                    objExportTransaction.REGDate1 = Convert.ToDateTime(dtExportTransaction.Rows[intIndex]["dtStartDate"]);
                                }
                                objExportTransaction.Frequency = Convert.ToString(dtExportTransaction.Rows[intIndex]["sFrequency"]);
                                objExportTransaction.NoOfInstalments = Convert.ToString(dtExportTransaction.Rows[intIndex]["nTotalDues"]);
                                objExportTransaction.Option = Convert.ToString(dtExportTransaction.Rows[intIndex]["sOption"]);
                                objExportTransaction.InReinvestFlag = MFCommonMethods.GetDividendReinvestFlag(Convert.ToString(dtExportTransaction.Rows[intIndex]["sInReinvestFlag"]));
                                objExportTransaction.InAMCSchemeCode = Convert.ToString(dtExportTransaction.Rows[intIndex]["sInAMCSchemeCode"]);

                                // SIP-family rows (SIP, SWP, STP, TI, TO) carry the base
                                // transaction number as their reference, a mapped frequency value,
                                // and an end date computed from frequency, instalment count and
                                // start date. Every other type keeps the blanks ClearFields left.
                                if (objExportTransaction.TransactionType == "SIP" ||
                                        objExportTransaction.TransactionType == "SWP" ||
                                        objExportTransaction.TransactionType == "STP" ||
                                        objExportTransaction.TransactionType == "TI" ||
                                        objExportTransaction.TransactionType == "TO")
                                {
                                    objExportTransaction.SIPRefNo = dtExportTransaction.Rows[intIndex]["nBaseTransactionNo"].ToString().Trim();
                                    objExportTransaction.FrequencyVal = MFCommonMethods.GetFrequencyValue(objExportTransaction.Frequency);
                                    objExportTransaction.EndDate = MFCommonMethods.CalculateSIPEndDate(strRTACode, objExportTransaction.Frequency, objExportTransaction.NoOfInstalments, objExportTransaction.REGDate);
                                }

                                // Third-party payment is declared "N" only for P and SIP. Every
                                // other type sends a blank.
                                if (objExportTransaction.TransactionType == "P" ||
                                        objExportTransaction.TransactionType == "SIP")
                                {
                                    objExportTransaction.ThirdPartyPayment = "N";
                                }
                                else
                                {
                                    objExportTransaction.ThirdPartyPayment = "";
                                }

                                // KYC is flagged "Y" for P, SIP, SI and SO, and left blank for
                                // every other type.
                                if (objExportTransaction.TransactionType == "P" ||
                                        objExportTransaction.TransactionType == "SIP" ||
                                        objExportTransaction.TransactionType == "SI" ||
                                        objExportTransaction.TransactionType == "SO")
                                {

                                    objExportTransaction.KYC = "Y";
                                }
                                else
                                {
                                    objExportTransaction.KYC = "";
                                }

                                // Units and amount depend on type. P and SIP send the amount only.
                                // SI sends neither and uses the base transaction number as its
                                // sequence number. SO and R send neither when CloseAccount is "Y".
                                // For example, an R row with nAppUnits 10 and CloseAccount "N"
                                // keeps sUnits "10", and types not listed here pass both values
                                // through unchanged.
                                if (objExportTransaction.TransactionType == "P" ||
                                        objExportTransaction.TransactionType == "SIP")
                                {
                                    objExportTransaction.sUnits = "";
                                }
                                else if (objExportTransaction.TransactionType == "SI")
                                {
                                    // TransactionSeqNo is replaced before DEPTRefNo is copied from
                                    // it below, so an SI row's deposit reference is the base
                                    // transaction number too.
                                    objExportTransaction.TransactionSeqNo = dtExportTransaction.Rows[intIndex]["nBaseTransactionNo"].ToString().Trim();
                                    objExportTransaction.sUnits = "";
                                    objExportTransaction.sAmount = "";
                                }
                                else if (objExportTransaction.TransactionType == "SO" ||
                                            objExportTransaction.TransactionType == "R")
                                {
                                    if (objExportTransaction.CloseAccount == "Y")
                                    {
                                        objExportTransaction.sUnits = "";
                                        objExportTransaction.sAmount = "";
                                    }
                                }

                                objExportTransaction.FolioNo = dtExportTransaction.Rows[intIndex]["sClientAccountNo"].ToString();
                                objExportTransaction.BaseTransactionSeqNo = dtExportTransaction.Rows[intIndex]["nBaseTransactionNo"].ToString().Trim();
                                objExportTransaction.DEPTBank = dtExportTransaction.Rows[intIndex]["sSchemeBankName"].ToString().Trim();
                                objExportTransaction.DEPTAccNo = dtExportTransaction.Rows[intIndex]["sSchemeBankAccountNo"].ToString().Trim();
                                // DEPTRefNo copies the sequence number after the type-specific
                                // rewrite above, so reordering these steps would change the SI
                                // output.
                                objExportTransaction.DEPTRefNo = objExportTransaction.TransactionSeqNo;
                                objExportTransaction.DEPTDate = objExportTransaction.TransDate;

                                // Names and address lines pass through ReplaceApostrophe before
                                // storage. The solo name joins first and last name with one space,
                                // so a blank last name leaves a trailing space: "FIRST" and ""
                                // give "FIRST ".
                                objExportTransaction.SoloAppName = MFCommonMethods.ReplaceApostrophe(dtExportTransaction.Rows[intIndex]["sFirstName"].ToString()) + " "
                                                                    + MFCommonMethods.ReplaceApostrophe(dtExportTransaction.Rows[intIndex]["sLastName"].ToString());

                                objExportTransaction.JontAppName1 = MFCommonMethods.ReplaceApostrophe(dtExportTransaction.Rows[intIndex]["sJointName1"].ToString());
                                objExportTransaction.JontAppName2 = MFCommonMethods.ReplaceApostrophe(dtExportTransaction.Rows[intIndex]["sJointName2"].ToString());
                                objExportTransaction.Address1 = MFCommonMethods.ReplaceApostrophe(dtExportTransaction.Rows[intIndex]["sAddress1"].ToString());
                                objExportTransaction.Address2 = MFCommonMethods.ReplaceApostrophe(dtExportTransaction.Rows[intIndex]["sAddress2"].ToString());
                                objExportTransaction.Address3 = MFCommonMethods.ReplaceApostrophe(dtExportTransaction.Rows[intIndex]["sAddress3"].ToString());
                                // This guardian name is provisional. The tax-status check further
                                // down either reads it again or blanks it, and that later value is
                                // the one written.
                                objExportTransaction.GuardianName = MFCommonMethods.ReplaceApostrophe(dtExportTransaction.Rows[intIndex]["sGuardian"].ToString());
                                objExportTransaction.NomineeName = MFCommonMethods.ReplaceApostrophe(dtExportTransaction.Rows[intIndex]["sNomineeName"].ToString());
                                objExportTransaction.BankName = MFCommonMethods.ReplaceApostrophe(dtExportTransaction.Rows[intIndex]["sBankName"].ToString());
                                objExportTransaction.BranchName = MFCommonMethods.ReplaceApostrophe(dtExportTransaction.Rows[intIndex]["sBankBranchName"].ToString());

                                objExportTransaction.NomineeRelation = dtExportTransaction.Rows[intIndex]["sNomineeRelation"].ToString();
                                objExportTransaction.NomineeDOB = dtExportTransaction.Rows[intIndex]["sNomineeDOB"].ToString();
                                objExportTransaction.KYCFlag = dtExportTransaction.Rows[intIndex]["sKYC"].ToString();
                                objExportTransaction.AdminId = strAdminId;
                                // TaxStatus later decides NonIndividualInvestor and the FATCA flag
                                // source. The trimmed FTTaxStatus drives the NRI and guardian
                                // branches below.
                                objExportTransaction.TaxStatus = dtExportTransaction.Rows[intIndex]["sTaxStatus"].ToString();
                                objExportTransaction.FTTaxStatus = dtExportTransaction.Rows[intIndex]["sFTTaxStatus"].ToString().Trim();
                                // The IFSC is exported only when the configuration value is
                                // exactly "ON". Any other value sends an empty IFSC.
                                if (LORVETRO.GenericBL.ConfigManager.IFSC == "ON")
                                {
                                    objExportTransaction.IFSC = dtExportTransaction.Rows[intIndex]["sIFSC"].ToString().Trim();
                                }
                                else
                                    objExportTransaction.IFSC = string.Empty;

                                // Five FTTaxStatus codes select this branch, matched as exact
                                // trimmed strings. It copies the row's account number into NRI_SF
                                // and sets FIRC to "Y" for P and SIP rows, and to blank for the
                                // rest.
                                if (objExportTransaction.FTTaxStatus == "11" ||
                                    objExportTransaction.FTTaxStatus == "21" ||
                                    objExportTransaction.FTTaxStatus == "24" ||
                                    objExportTransaction.FTTaxStatus == "26" ||
                                    objExportTransaction.FTTaxStatus == "27")
                                {
                                    objExportTransaction.NRI_SF = dtExportTransaction.Rows[intIndex]["sAccountNo"].ToString();

                                    if (objExportTransaction.TransactionType == "P" ||
                                        objExportTransaction.TransactionType == "SIP")
                                    {
                                        objExportTransaction.FIRC = "Y";
                                    }
                                    else
                                    {
                                        objExportTransaction.FIRC = "";
                                    }

                                    // Alternate addresses are attached, and NRIClient raised, only
                                    // for a P row whose mapped PurchaseType is "F" or for the
                                    // first SIP instalment (InstalmentId "1"). Later instalments
                                    // of the same SIP keep NRIClient false and blank alternate
                                    // addresses.
                                    if ((objExportTransaction.TransactionType == "P" && objExportTransaction.PurchaseType == "F")
                                        || (objExportTransaction.TransactionType == "SIP" && objExportTransaction.InstalmentId == "1"))
                                    {
                                        objExportTransaction.NRIClient = true;

                                        objExportTransaction.AlternateAddress1 = dtExportTransaction.Rows[intIndex]["sAlternateAddress1"].ToString();
                                        objExportTransaction.AlternateAddress2 = dtExportTransaction.Rows[intIndex]["sAlternateAddress2"].ToString();
                                        objExportTransaction.AlternateAddress3 = dtExportTransaction.Rows[intIndex]["sAlternateAddress3"].ToString();
                                        objExportTransaction.AlternateCity = dtExportTransaction.Rows[intIndex]["sAlternateCity"].ToString();
                                        objExportTransaction.AlternateState = dtExportTransaction.Rows[intIndex]["sAlternateState"].ToString();
                                        objExportTransaction.AlternateCountry = dtExportTransaction.Rows[intIndex]["sAlternateCountry"].ToString();
                                        objExportTransaction.AlternatePincode = dtExportTransaction.Rows[intIndex]["sAlternatePincode"].ToString();
                                    }
                                }

                                // Guardian name and PAN are kept only for FTTaxStatus "27" or "2".
                                // For every other status both are blanked, overriding the name
                                // read earlier, and GuardianRelation is blank in both branches.
                                // Code "27" is also in the NRI set above, so such a row goes
                                // through both branches.
                                if (objExportTransaction.FTTaxStatus == "27" || objExportTransaction.FTTaxStatus == "2")
                                {
                                    objExportTransaction.GuardianName = MFCommonMethods.ReplaceApostrophe(dtExportTransaction.Rows[intIndex]["sGuardian"].ToString());
                                    objExportTransaction.GuardianPAN = dtExportTransaction.Rows[intIndex]["sGuardianPANNo"].ToString();
                                    objExportTransaction.GuardianRelation = string.Empty;
                                }
                                else
                                {
                                    objExportTransaction.GuardianName = string.Empty;
                                    objExportTransaction.GuardianPAN = string.Empty;
                                    objExportTransaction.GuardianRelation = string.Empty;
                                }

                                // The ARN code is the text after the first hyphen of the broker
                                // code. For example, "ABC-12345" gives "12345", "ABC-12-34" gives
                                // "12", and a code without a hyphen leaves the ARN code empty.
                                string strARNCode = string.Empty;

                                if (dtExportTransaction.Rows[intIndex]["sBrokerCode"].ToString().Trim().Contains(Convert.ToString('-')))
                                {
                                    strARNCode = dtExportTransaction.Rows[intIndex]["sBrokerCode"].ToString().Split('-')[1].ToString();
                                }

                                objExportTransaction.ARNCode = strARNCode;
                                // The log key joins the AMC code, ARN code and base transaction
                                // number with tildes. For example, "X1", "12345" and "987" give
                                // "X1~12345~987", and an empty ARN code gives "X1~~987".
                                objExportTransaction.LOG_PE = dtExportTransaction.Rows[intIndex]["sAMCAMCCode"].ToString()
                                    + "~" + objExportTransaction.ARNCode + "~" + dtExportTransaction.Rows[intIndex]["nBaseTransactionNo"].ToString();

                                /////New Fields for KFintech:
                                objExportTransaction.ClientId = dtExportTransaction.Rows[intIndex]["sUserId"].ToString();
                                objExportTransaction.FirstHolderPANNo = dtExportTransaction.Rows[intIndex]["sFirstHolderPANNo"].ToString();
                                objExportTransaction.JointHolder1PANNo = dtExportTransaction.Rows[intIndex]["sSecondHolderPANNo"].ToString();
                                objExportTransaction.JointHolder2PANNo = dtExportTransaction.Rows[intIndex]["sThirdHolderPANNo"].ToString();
                                objExportTransaction.SubBrokerCode = Convert.ToString(dtExportTransaction.Rows[intIndex]["sSubBrokerCode"]);
                                objExportTransaction.HeadPlanCode = dtExportTransaction.Rows[intIndex]["sHeadPlanCode"].ToString();
                                // NonIndividualInvestor is "N" only when TaxStatus is exactly "1".
                                // Any other value, including blank, gives "Y".
                                if (objExportTransaction.TaxStatus == "1")
                                {
                                    objExportTransaction.NonIndividualInvestor = "N";
                                }
                                else
                                {
                                    objExportTransaction.NonIndividualInvestor = "Y";
                                }
                                // DBNull stringifies to empty, so a missing phone number skips
                                // decompression and PhoneNo stays empty from ClearFields. A
                                // present value must be a byte array for
                                // GenericMethods.UnCompress; any other stored type fails the cast
                                // and the row.
                                if (dtExportTransaction.Rows[intIndex]["sPhoneNo"] != null)
                                {
                                    if (dtExportTransaction.Rows[intIndex]["sPhoneNo"].ToString() != "" &&
                                        dtExportTransaction.Rows[intIndex]["sPhoneNo"].ToString() != string.Empty)
                                    {
                                        objExportTransaction.PhoneNo = GenericMethods.UnCompress((byte[])dtExportTransaction.Rows[intIndex]["sPhoneNo"]);
                                    }
                                }
                                else
                                {
                                    objExportTransaction.PhoneNo = "";
                                }
                                objExportTransaction.FaxNo = dtExportTransaction.Rows[intIndex]["sFax"].ToString();

                                objExportTransaction.EUIN_Opted = dtExportTransaction.Rows[intIndex]["sEUINDeclaration"].ToString();

                                objExportTransaction.EUIN = dtExportTransaction.Rows[intIndex]["sEUINCode"].ToString();

                                // Redemption and SWP rows always send EUIN_Opted "N", whatever the
                                // declaration column holds, while the EUIN code itself is still
                                // passed through.
                                if (objExportTransaction.TransactionType == "R" || objExportTransaction.TransactionType == "SWP")
                                {
                                    objExportTransaction.EUIN_Opted = "N";
                                }

                                // HoldingMode is compared exactly with "JO" and "AS" below.
                                // Convert.ToString turns DBNull into an empty string, so Equals
                                // here never runs on null.
                                objExportTransaction.HoldingMode = Convert.ToString(dtExportTransaction.Rows[intIndex]["sHoldingMode"]);
                                objExportTransaction.PlaceBirth1 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sPlaceBirth1"]);
                                objExportTransaction.CountryBirth1 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sCountryBirth1"]);
                                objExportTransaction.TaxRes1 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sTaxRes1"]);
                                objExportTransaction.TaxResID1 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sTaxResID1"]);

                                if (objExportTransaction.HoldingMode.Equals("JO") || objExportTransaction.HoldingMode.Equals("AS"))
                                {
                                    objExportTransaction.PlaceBirth2 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sPlaceBirth2"]);
                                    objExportTransaction.CountryBirth2 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sCountryBirth2"]);
                                    objExportTransaction.TaxRes2 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sTaxRes2"]);
                                    objExportTransaction.TaxResID2 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sTaxResID2"]);
                                    objExportTransaction.PlaceBirth3 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sPlaceBirth3"]);
                                    objExportTransaction.CountryBirth3 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sCountryBirth3"]);
                                    objExportTransaction.TaxRes3 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sTaxRes3"]);
                                    objExportTransaction.TaxResID3 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sTaxResID3"]);
                                }

                                //-*- FATCA Flag Values
                                objExportTransaction.FormType = Convert.ToString(dtExportTransaction.Rows[intIndex]["sFormType"]);
                                objExportTransaction.CHA4STA = Convert.ToString(dtExportTransaction.Rows[intIndex]["sCHA4STA"]);
                                objExportTransaction.SCFlag = Convert.ToString(dtExportTransaction.Rows[intIndex]["sSCFlag"]);
                                objExportTransaction.NIGOFlag = Convert.ToString(dtExportTransaction.Rows[intIndex]["sNIGOFlag"]);

                                // Same rule as the phone number: a present value must be a byte
                                // array and is decompressed, and otherwise Mobile keeps the empty
                                // value ClearFields set.
                                if (dtExportTransaction.Rows[intIndex]["sMobileNo"] != null &&
                                    dtExportTransaction.Rows[intIndex]["sMobileNo"].ToString() != "" &&
                                    dtExportTransaction.Rows[intIndex]["sMobileNo"].ToString() != string.Empty)
                                {
                                    objExportTransaction.Mobile = GenericMethods.UnCompress((byte[])dtExportTransaction.Rows[intIndex]["sMobileNo"]);
                                }

                                objExportTransaction.FinStatus1 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sFinStatus1"]);
                                objExportTransaction.NetWorth1 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sNetWorth1"]);
                                objExportTransaction.NetDateJ1 = Convert.ToString(dtExportTransaction.Rows[intIndex]["dtNetDateJ1"]);
                                objExportTransaction.PEP1 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sPEP1"]);

                                // Financial status, net worth, PEP and occupation for holders two
                                // and three use the same joint-holding test. The else branch
                                // blanks them explicitly because ClearFields does not reset these
                                // fields.
                                if (objExportTransaction.HoldingMode.Equals("JO") || objExportTransaction.HoldingMode.Equals("AS"))
                                {
                                    objExportTransaction.FinStatus2 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sFinStatus2"]);
                                    objExportTransaction.NetWorth2 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sNetWorth2"]);
                                    objExportTransaction.NetDateJ2 = Convert.ToString(dtExportTransaction.Rows[intIndex]["dtNetDateJ2"]);
                                    objExportTransaction.PEP2 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sPEP2"]);
                                    objExportTransaction.OCCCOD2 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sOCCCOD2"]);
                                    objExportTransaction.FinStatus3 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sFinStatus3"]);
                                    objExportTransaction.NetWorth3 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sNetWorth3"]);
                                    objExportTransaction.NetDateJ3 = Convert.ToString(dtExportTransaction.Rows[intIndex]["dtNetDateJ3"]);
                                    objExportTransaction.PEP3 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sPEP3"]);
                                    objExportTransaction.OCCCOD3 = Convert.ToString(dtExportTransaction.Rows[intIndex]["sOCCCOD3"]);
                                }
                                else
                                {
                                    objExportTransaction.FinStatus2 = string.Empty;
                                    objExportTransaction.NetWorth2 = string.Empty;
                                    objExportTransaction.NetDateJ2 = string.Empty;
                                    objExportTransaction.PEP2 = string.Empty;
                                    objExportTransaction.OCCCOD2 = string.Empty;
                                    objExportTransaction.FinStatus3 = string.Empty;
                                    objExportTransaction.NetWorth3 = string.Empty;
                                    objExportTransaction.NetDateJ3 = string.Empty;
                                    objExportTransaction.PEP3 = string.Empty;
                                    objExportTransaction.OCCCOD3 = string.Empty;
                                }

                                // Minor status is decided from the first holder's DOB string.
                                // Guardian financial data is read only for minors and blanked
                                // otherwise, and so is GuardianDOB.
                                if (GenericMethods.IsMinorUser(objExportTransaction.DOB))
                                {
                                    objExportTransaction.IsMinor = true;
                                    objExportTransaction.FinStatusG = Convert.ToString(dtExportTransaction.Rows[intIndex]["sFinStatusG"]);
                                    objExportTransaction.NetWorthG = Convert.ToString(dtExportTransaction.Rows[intIndex]["sNetWorthG"]);
                                    objExportTransaction.NetDateG = Convert.ToString(dtExportTransaction.Rows[intIndex]["dtNetDateG"]);
                                    objExportTransaction.PEPg = Convert.ToString(dtExportTransaction.Rows[intIndex]["sPEPg"]);
                                    objExportTransaction.OCCCODG = Convert.ToString(dtExportTransaction.Rows[intIndex]["sOCCCODG"]);

                                    objExportTransaction.GuardianDOB = dtExportTransaction.Rows[intIndex]["sGDOB"].ToString();
                                }
                                else
                                {
                                    objExportTransaction.IsMinor = false;
                                    objExportTransaction.FinStatusG = string.Empty;
                                    objExportTransaction.NetWorthG = string.Empty;
                                    objExportTransaction.NetDateG = string.Empty;
                                    objExportTransaction.PEPg = string.Empty;
                                    objExportTransaction.OCCCODG = string.Empty;
                                    objExportTransaction.GuardianDOB = string.Empty;
                                }
                                // The remaining declaration, exemption, CKYC and joint-holder date
                                // columns are copied as text. Convert.ToString maps DBNull to an
                                // empty string, so absent values export as blanks.
                                objExportTransaction.ForexMCS = Convert.ToString(dtExportTransaction.Rows[intIndex]["sForexMCS"]);
                                objExportTransaction.GameGable = Convert.ToString(dtExportTransaction.Rows[intIndex]["sGameGable"]);
                                objExportTransaction.LSMLPA = Convert.ToString(dtExportTransaction.Rows[intIndex]["sLSMLPA"]);

                                objExportTransaction.FirstHolder_Exempt_Category = Convert.ToString(dtExportTransaction.Rows[intIndex]["sFHExemptCat"]);
                                objExportTransaction.FirstHolder_Exempt_ReferenceNo = Convert.ToString(dtExportTransaction.Rows[intIndex]["sFHKRAExemptNo"]);
                                objExportTransaction.JointHolder1_Exempt_Category = Convert.ToString(dtExportTransaction.Rows[intIndex]["sJH1ExemptCat"]);
                                objExportTransaction.JointHolder1_Exempt_ReferenceNo = Convert.ToString(dtExportTransaction.Rows[intIndex]["sJH1KRAExemptNo"]);
                                objExportTransaction.JointHolder2_Exempt_Category = Convert.ToString(dtExportTransaction.Rows[intIndex]["sJH2ExemptCat"]);
                                objExportTransaction.JointHolder2_Exempt_ReferenceNo = Convert.ToString(dtExportTransaction.Rows[intIndex]["sJH2KRAExemptNo"]);
                                objExportTransaction.Guardian_Exempt_Category = Convert.ToString(dtExportTransaction.Rows[intIndex]["sGExemptCat"]);
                                objExportTransaction.Guardian_Exempt_ReferenceNo = Convert.ToString(dtExportTransaction.Rows[intIndex]["sGKRAExemptNo"]);

                                objExportTransaction.FirstHolder_CKYCRefNo = Convert.ToString(dtExportTransaction.Rows[intIndex]["nFHCKYCRefNo"]);
                                objExportTransaction.JointHolder1_CKYCRefNo = Convert.ToString(dtExportTransaction.Rows[intIndex]["nJH1CKYCRefNo"]);
                                objExportTransaction.JointHolder2_CKYCRefNo = Convert.ToString(dtExportTransaction.Rows[intIndex]["nJH2CKYCRefNo"]);
                                objExportTransaction.Guardian_CKYCRefNo = Convert.ToString(dtExportTransaction.Rows[intIndex]["nGCKYCRefNo"]);

                                objExportTransaction.JointHolder1_DOB = Convert.ToString(dtExportTransaction.Rows[intIndex]["dtJH1DOB"]);
                                objExportTransaction.JointHolder2_DOB = Convert.ToString(dtExportTransaction.Rows[intIndex]["dtJH2DOB"]);

                                // For rows that raised NRIClient above, the NRI address fields
                                // repeat the alternate address columns. All other rows send them
                                // blank.
                                if (objExportTransaction.NRIClient)
                                {
                                    objExportTransaction.NRIADD1 = dtExportTransaction.Rows[intIndex]["sAlternateAddress1"].ToString();
                                    objExportTransaction.NRIADD2 = dtExportTransaction.Rows[intIndex]["sAlternateAddress2"].ToString();
                                    objExportTransaction.NRIADD3 = dtExportTransaction.Rows[intIndex]["sAlternateAddress3"].ToString();
                                    objExportTransaction.NRICITY = dtExportTransaction.Rows[intIndex]["sAlternateCity"].ToString();
                                    objExportTransaction.NRIState = dtExportTransaction.Rows[intIndex]["sAlternateState"].ToString();
                                    objExportTransaction.NRICON = dtExportTransaction.Rows[intIndex]["sAlternateCountry"].ToString();
                                    objExportTransaction.NRIPIN = dtExportTransaction.Rows[intIndex]["sAlternatePincode"].ToString();
                                }
                                else
                                {
                                    objExportTransaction.NRIADD1 = string.Empty;
                                    objExportTransaction.NRIADD2 = string.Empty;
                                    objExportTransaction.NRIADD3 = string.Empty;
                                    objExportTransaction.NRICITY = string.Empty;
                                    objExportTransaction.NRIState = string.Empty;
                                    objExportTransaction.NRICON = string.Empty;
                                    objExportTransaction.NRIPIN = string.Empty;
                                }

                                // Only one nominee is exported. Slots two and three are always
                                // blank, and the first nominee's share is fixed at "100".
                                objExportTransaction.NOM2NAME = string.Empty;
                                objExportTransaction.NOM2REL = string.Empty;
                                objExportTransaction.NOM3NAME = string.Empty;
                                objExportTransaction.NOM3REL = string.Empty;
                                objExportTransaction.NOMPER = "100";
                                objExportTransaction.NOM2PER = string.Empty;
                                objExportTransaction.NOM3PER = string.Empty;

                                // EMPCODE is always blank, and SUBARN is the raw sub-broker code
                                // cell.
                                objExportTransaction.EMPCODE = string.Empty;
                                objExportTransaction.SUBARN = dtExportTransaction.Rows[intIndex]["sSubBrokerCode"].ToString();

                                // The FATCA flag comes from sSCFlag when NonIndividualInvestor is
                                // "N", and from sNIGOFlag otherwise.
                                if (objExportTransaction.NonIndividualInvestor == "N")
                                {
                                    objExportTransaction.FATCAFLAG = Convert.ToString(dtExportTransaction.Rows[intIndex]["sSCFlag"]);
                                }
                                else
                                {
                                    objExportTransaction.FATCAFLAG = Convert.ToString(dtExportTransaction.Rows[intIndex]["sNIGOFlag"]);
                                }

                                // The eleven dummy fields are sent blank on every row.
                                objExportTransaction.dummy1 = string.Empty;
                                objExportTransaction.dummy2 = string.Empty;
                                objExportTransaction.dummy3 = string.Empty;
                                objExportTransaction.dummy4 = string.Empty;
                                objExportTransaction.dummy5 = string.Empty;
                                objExportTransaction.dummy6 = string.Empty;
                                objExportTransaction.dummy7 = string.Empty;
                                objExportTransaction.dummy8 = string.Empty;
                                objExportTransaction.dummy9 = string.Empty;
                                objExportTransaction.dummy10 = string.Empty;
                                objExportTransaction.dummy11 = string.Empty;

                                // "Not opted" is "Y" exactly when the nominee name is empty after
                                // ReplaceApostrophe.
                                if (MFCommonMethods.ReplaceApostrophe(dtExportTransaction.Rows[intIndex]["sNomineeName"].ToString()).Equals(string.Empty))
                                {
                                    objExportTransaction.strNomination_Not_Opted = "Y";
                                }
                                else
                                {
                                    objExportTransaction.strNomination_Not_Opted = "N";
                                }
                                // Both branches yield an empty string for a blank or DBNull cell,
                                // because Convert.ToString of DBNull is empty. Any other value is
                                // passed through as text.
                                if (dtExportTransaction.Rows[intIndex]["sSubBrokerCode"].Equals(string.Empty))
                                {
                                    objExportTransaction.strSubBroker_ARN_Code = string.Empty;
                                }
                                else
                                {
                                    objExportTransaction.strSubBroker_ARN_Code = Convert.ToString(dtExportTransaction.Rows[intIndex]["sSubBrokerCode"]);
                                }
                                // The bank mandate proof flag comes from configuration, so every
                                // row in the batch carries the same value.
                                objExportTransaction.strBank_Mandate_Proof_Submitted = MFConfigManager.MF_BANK_MANDATE_PROOF_SUBMITTED;

                                // Each exempt flag is "Y" when the holder's PAN is in the special
                                // list. The guardian's check uses GuardianPAN, which is blank
                                // unless FTTaxStatus was "27" or "2".
                                objExportTransaction.FirstHolder_PAN_Exempt = IsSpecialPAN(objExportTransaction.FirstHolderPANNo) ? "Y" : "N";
                                objExportTransaction.JointHolder1_PAN_Exempt = IsSpecialPAN(objExportTransaction.JointHolder1PANNo) ? "Y" : "N";
                                objExportTransaction.JointHolder2_PAN_Exempt = IsSpecialPAN(objExportTransaction.JointHolder2PANNo) ? "Y" : "N";
                                objExportTransaction.Guardian_PAN_Exempt = IsSpecialPAN(objExportTransaction.GuardianPAN) ? "Y" : "N";

                                // Called only after every field above is set. It also receives the
                                // raw row and the batch's file transaction type, so a subclass can
                                // read columns that were not copied into the record.
                                GenericResponse objFileResponse = InsertTransaction(strAMCCode, dtExportTransaction.Rows[intIndex]
                                    , strMFConnectionString, strFileTransactionType);

                                // A notification goes to the MSMQ inbound path only after the row
                                // was written successfully, and only for a transaction type whose
                                // configuration switch is exactly "ON".
                                if (objFileResponse.ResponseStatus)
                                {
                                    #region InsertFTMSMQWrite
                                    //Write Message to the EBUZZ MSMQ (outbox/publiccall)
                                    MsgFormats objFormat = new MsgFormats();

                                    string strTransType = Convert.ToString(dtExportTransaction.Rows[intIndex]["sTransactionType"]);
                                    string strSchemeName = Convert.ToString(dtExportTransaction.Rows[intIndex]["sSchemeName"]);
                                    string strAmount = Convert.ToString(dtExportTransaction.Rows[intIndex]["nAppAmount"]);
                                    // The message date is the export day, like the remittance date
                                    // above, and is not read from the row.
                                    string strTransDate = DateTime.Today.ToString("dd/MM/yyyy");
                                    string strUnits = Convert.ToString(dtExportTransaction.Rows[intIndex]["nAppUnits"]);
                                    string strClientId = Convert.ToString(dtExportTransaction.Rows[intIndex]["sUserId"]);
                                    string strGroupId = Convert.ToString(dtExportTransaction.Rows[intIndex]["sGroupId"]);
                                    string strTargetSchemeName = "";
                                    // A null or DBNull target scheme ends up as an empty string,
                                    // because Convert.ToString maps DBNull to empty.
                                    if (dtExportTransaction.Rows[intIndex]["TargetScheme"] != null)
                                    {
                                        strTargetSchemeName = Convert.ToString(dtExportTransaction.Rows[intIndex]["TargetScheme"]);
                                    }

                                    // The purchase message always carries the amount.
                                    if ((strTransType == "P") && (MFConfigManager.MF_PURCHASE_ORDER_EXPORTED == "ON"))
                                    {
                                        MFCommonMethods.WriteRequestToQueue(
                                            objFormat.ExportMsgFormat(Convert.ToInt32(MFRequestTypes.MF_PURCHASEORDER).ToString(), strClientId,
                                            strGroupId, strTransType, strSchemeName, strAmount, strTransDate, strTargetSchemeName),
                                            MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFPURCHASE");
                                    }

                                    if ((strTransType == "R") && (MFConfigManager.MF_REDEEM_ORDER_EXPORTED == "ON"))
                                    {
                                        // Redemptions send units when the amount text is exactly
                                        // "", null or "0", and the amount otherwise. For example,
                                        // nAppAmount "0" with nAppUnits "25.5" sends "25.5". The
                                        // test compares text, so only those three values select
                                        // units.
                                        if (strAmount == "" || strAmount == null || strAmount == "0")
                                        {
                                            MFCommonMethods.WriteRequestToQueue(
                                               objFormat.ExportMsgFormat(Convert.ToInt32(MFRequestTypes.MF_REDEEMORDER).ToString(), strClientId,
                                               strGroupId, strTransType, strSchemeName, strUnits, strTransDate, strTargetSchemeName),
                                               MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFREDEEM");
                                        }
                                        else
                                        {
                                            MFCommonMethods.WriteRequestToQueue(
                                               objFormat.ExportMsgFormat(Convert.ToInt32(MFRequestTypes.MF_REDEEMORDER).ToString(), strClientId,
                                               strGroupId, strTransType, strSchemeName, strAmount, strTransDate, strTargetSchemeName),
                                               MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFREDEEM");
                                        }
                                    }

                                    if ((strTransType == "SIP") && (MFConfigManager.MF_SIP_ORDER_EXPORTED == "ON"))
                                    {
                                        MFCommonMethods.WriteRequestToQueue(
                                           objFormat.ExportMsgFormat(Convert.ToInt32(MFRequestTypes.MF_SIPORDER).ToString(), strClientId,
                                           strGroupId, strTransType, strSchemeName, strAmount, strTransDate, strTargetSchemeName),
                                           MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSIP");
                                    }

                                    if ((strTransType == "SWP") && (MFConfigManager.MF_SWP_ORDER_EXPORTED == "ON"))
                                    {
                                        MFCommonMethods.WriteRequestToQueue(
                                           objFormat.ExportMsgFormat(Convert.ToInt32(MFRequestTypes.MF_SWPORDER).ToString(), strClientId,
                                           strGroupId, strTransType, strSchemeName, strAmount, strTransDate, strTargetSchemeName),
                                           MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSWP");
                                    }

                                    // Only TO rows raise the STP message. STP, TI and SI rows send
                                    // nothing from this block.
                                    if ((strTransType == "TO") && (MFConfigManager.MF_STP_ORDER_EXPORTED == "ON"))
                                    {
                                        MFCommonMethods.WriteRequestToQueue(
                                           objFormat.ExportMsgFormat(Convert.ToInt32(MFRequestTypes.MF_STPORDER).ToString(), strClientId,
                                           strGroupId, strTransType, strSchemeName, strAmount, strTransDate, strTargetSchemeName),
                                           MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSTP");
                                    }

                                    if ((strTransType == "SO") && (MFConfigManager.MF_SWITCH_ORDER_EXPORTED == "ON"))
                                    {
                                        // Switch-out messages use the same units-or-amount rule as
                                        // redemptions.
                                        if (strAmount == "" || strAmount == null || strAmount == "0")
                                        {
                                            MFCommonMethods.WriteRequestToQueue(
                                               objFormat.ExportMsgFormat(Convert.ToInt32(MFRequestTypes.MF_SWITCHORDER).ToString(), strClientId,
                                               strGroupId, strTransType, strSchemeName, strUnits, strTransDate, strTargetSchemeName),
                                               MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSWITCH");
                                        }
                                        else
                                        {
                                            MFCommonMethods.WriteRequestToQueue(
                                               objFormat.ExportMsgFormat(Convert.ToInt32(MFRequestTypes.MF_SWITCHORDER).ToString(), strClientId,
                                               strGroupId, strTransType, strSchemeName, strAmount, strTransDate, strTargetSchemeName),
                                               MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSWITCH");
                                        }
                                    }
                                    #endregion
                                }

                                // The row's success and failure counts come from
                                // InsertTransaction's response. A row whose insert reported
                                // failure without throwing is counted here and sends no queue
                                // message.
                                fileResponse.SucessRecords = fileResponse.SucessRecords + objFileResponse.SucessRecords;
                                fileResponse.FailedRecords = fileResponse.FailedRecords + objFileResponse.FailedRecords;
                            }
                            catch (Exception ex)
                            {
                                // A thrown row counts as one failure. Two lines go to the report
                                // file: the transaction number and type, then the WAMF64 message
                                // text.
                                fileResponse.FailedRecords += 1;
                                ErrorLog.WriteLog("RTA.cs", "ExportTransaction", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                                ErrorLog.WriteUploadFileLog(strReportFile, "Export failed for Transaction Id - " + dtExportTransaction.Rows[intIndex]["nTransactionNo"].ToString()
                                    + " TransactionType - " + dtExportTransaction.Rows[intIndex]["sTransactionType"].ToString());
                                ErrorLog.WriteUploadFileLog(strReportFile, "\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                            }
                        }
                        // Connections are closed only after the last row, so RenameAnnexureFile
                        // receives that row's ARN code.
                        CloseConnection();
                    }
                }
            }
            catch (Exception ex)
            {
                // The outer catch handles failures outside the per-row try, such as deriving the
                // transaction type, CreateExportFiles or CloseConnection. It logs only the message
                // and still returns whatever counts were gathered.
                ErrorLog.WriteLog("RTA.cs", "ExportTransaction.cs", ex.Message);
                CloseConnection();
            }
            return fileResponse;
        }

        //================ ADDED AS ON 19-AUG-2013 FOR RTA WISE IMPORT AND EXPORT =====================

        public static string GetRTACode(string strAMCCode, string strMFConnectionString)
        {
            // Looks up the AMC through stp_MFGetAMCViewDetails and returns sRTACode from the first
            // row of the first table. A null data set, no tables or no rows give an empty string,
            // which CreateRTAObject maps to null. This local Database is separate from the
            // instance field of the same name.
            string strRTACode = string.Empty;
            Database dbMutualFund = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            DataSet dsAMCDetails = dbMutualFund.ExecuteDataSet("stp_MFGetAMCViewDetails", strAMCCode);
            if ((dsAMCDetails != null) && (dsAMCDetails.Tables.Count > 0) && (dsAMCDetails.Tables[0].Rows.Count > 0))
            {
                strRTACode = dsAMCDetails.Tables[0].Rows[0]["sRTACode"].ToString();
            }
            return strRTACode;
        }

        /// <summary>
        /// Factory method to return the suitable instance 
        /// corresponding to RTACode input parameter.
        /// </summary>
        public static RTA CreateRTAObject(string strRTACode)
        {
            // Matching is case-insensitive through ToUpper. A null, empty or unrecognised code
            // returns null, so callers must check the result before use. Each call creates a new
            // instance.
            RTA objRTA = null;

            if (strRTACode != null)
            {
                switch (strRTACode.ToUpper())
                {
                    case "CAMS":
                        objRTA = new RTACams();
                        break;
                    case "KARVY":
                        objRTA = new RTAKarvy();
                        break;
                    case "FRANKLIN":
                        objRTA = new RTAFranklin();
                        break;
                    case "DISPL":
                        objRTA = new RTADeutsche();
                        break;
                    case "SBFS":
                        objRTA = new RTASbfs_New();
                        break;
                }
            }

            return objRTA;
        }

        internal static int GetRTAIndex(string strFileFormat)
        {
            // Maps a file-format name to that format's column position in the table read by
            // GetColumnIndexes. "DEFAULT" and "DISPL" share position 4, and an unrecognised name
            // gives 0, the key column itself. There is no null check, so a null name throws
            // NullReferenceException.
            int intRTAIndex = 0;

            switch (strFileFormat.ToUpper())
            {
                case "KARVY":
                    intRTAIndex = 1;
                    break;
                case "FRANKLIN":
                    intRTAIndex = 2;
                    break;
                case "CAMS":
                    intRTAIndex = 3;
                    break;
                case "DEFAULT":
                    intRTAIndex = 4;
                    break;
                case "DISPL":
                    intRTAIndex = 4;
                    break;
                case "SBFS":
                    intRTAIndex = 5;
                    break;
            }

            return intRTAIndex;
        }

        internal static Hashtable GetColumnIndexes(DataTable dtRTAFormat, int intRTAIndex)
        {
            // Maps each format row's column 0 value to the integer in column intRTAIndex, with -1
            // for a blank or non-numeric cell. For example, a row ("FOLIO", "", "7") gives FOLIO →
            // 7 for index 2 and FOLIO → -1 for index 1. A repeated column 0 value makes
            // Hashtable.Add throw ArgumentException, and a null or empty table returns an empty
            // map.
            Hashtable htFormatIndex = new Hashtable();

            if (dtRTAFormat != null && dtRTAFormat.Rows.Count > 0)
            {
                int intColIndex = -1;
                foreach (DataRow drFormat in dtRTAFormat.Rows)
                {
                    if (int.TryParse(drFormat[intRTAIndex].ToString(), out intColIndex))
                    {
                        htFormatIndex.Add(drFormat[0], intColIndex);
                    }
                    else
                    {
                        htFormatIndex.Add(drFormat[0], -1);
                    }
                }
            }

            return htFormatIndex;
        }

        /// <summary>
        /// This method will be invoked from Services.
        /// Exports the NCT details to the file
        /// system as per the specification.
        /// </summary>
        /// <param name="strAMCCode">String containing AMC code</param>
        /// <param name="dsExportNCT">The datatable containing NCT
        /// data</param>
        /// <param name="strAdminId"></param>
        /// <param name="strReportFile"></param>
        /// <param name="strMFConnectionString"></param>
        /// <returns>Response</returns>
        public GenericResponse ExportNCT(string strAMCCode, DataSet dsExportNCT, string strAdminId, string strReportFile,
            string strMFConnectionString, string strExportBatchId)
        {
            // All three counters, TotalRecords included, are summed from each writer's response.
            // ExportTransaction, by contrast, counts its rows itself.
            GenericResponse fileResponse = new GenericResponse();

            try
            {
                // Short-circuiting means CreateNCTFile runs only after the data-set checks pass.
                // The five tables are then taken by position in a fixed order: dividend, holding
                // mode, bank details, nomination, address. A set with fewer tables throws here,
                // which the outer catch logs before closing the connections.
                if (dsExportNCT != null && dsExportNCT.Tables.Count > 0
                    && CreateNCTFile(strAMCCode))
                {
                    DataTable dtModifyDividend = dsExportNCT.Tables[0];
                    DataTable dtModifyHoldingMode = dsExportNCT.Tables[1];
                    DataTable dtModifyBankDetails = dsExportNCT.Tables[2];
                    DataTable dtModifyNomination = dsExportNCT.Tables[3];
                    DataTable dtModifyAddress = dsExportNCT.Tables[4];

                    // Modify Dividend
                    int intRowModifyDividend = dtModifyDividend.Rows.Count;

                    // A NotImplementedException ends this table's loop after one log entry, since
                    // the same missing writer would fail every remaining row. Any other exception
                    // counts one failure, logs the client and group ids, and moves on to the next
                    // row.
                    for (int intIndex = 0; intIndex < intRowModifyDividend; intIndex++)
                    {
                        try
                        {
                            GenericResponse objFileResponse = InsertModifyDividend(strAMCCode, dtModifyDividend.Rows[intIndex], strMFConnectionString, strExportBatchId);

                            fileResponse.TotalRecords = fileResponse.TotalRecords + objFileResponse.TotalRecords;
                            fileResponse.SucessRecords = fileResponse.SucessRecords + objFileResponse.SucessRecords;
                            fileResponse.FailedRecords = fileResponse.FailedRecords + objFileResponse.FailedRecords;
                        }
                        catch (NotImplementedException)
                        {
                            ErrorLog.WriteLog("ScheduleNCT", "ExportNCTDetails", "NCT : Modify Dividend file format is not available.");
                            break;
                        }
                        catch (Exception ex)
                        {
                            fileResponse.FailedRecords += 1;
                            ErrorLog.WriteLog("RTA.cs", "ExportNCT Modify Dividend", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            ErrorLog.WriteUploadFileLog(strReportFile, "Export failed for Modify Dividend for Client Id - " + dtModifyDividend.Rows[intIndex]["sUserId"].ToString().Trim()
                                + " Group Id - " + dtModifyDividend.Rows[intIndex]["sGroupId"].ToString().Trim());
                        }
                    }


                    // Modify Holding Mode
                    int intRowModifyHoldingMode = dtModifyHoldingMode.Rows.Count;

                    // Holding-mode changes follow the same rules. A missing writer for an earlier
                    // table does not stop this one from running.
                    for (int intIndex = 0; intIndex < intRowModifyHoldingMode; intIndex++)
                    {
                        try
                        {
                            GenericResponse objFileResponse = InsertModifyHoldingMode(strAMCCode, dtModifyHoldingMode.Rows[intIndex], strMFConnectionString, strExportBatchId);

                            fileResponse.TotalRecords = fileResponse.TotalRecords + objFileResponse.TotalRecords;
                            fileResponse.SucessRecords = fileResponse.SucessRecords + objFileResponse.SucessRecords;
                            fileResponse.FailedRecords = fileResponse.FailedRecords + objFileResponse.FailedRecords;
                        }
                        catch (NotImplementedException)
                        {
                            ErrorLog.WriteLog("ScheduleNCT", "ExportNCTDetails", "NCT : Modify Holding Mode file format is not available.");
                            break;
                        }
                        catch (Exception ex)
                        {
                            fileResponse.FailedRecords += 1;
                            ErrorLog.WriteLog("RTA.cs", "ExportNCT Modify Holding Mode ", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            ErrorLog.WriteUploadFileLog(strReportFile, "Export failed for Modify Holding Mode for Client Id - " + dtModifyHoldingMode.Rows[intIndex]["sUserId"].ToString().Trim()
                                + " Group Id - " + dtModifyHoldingMode.Rows[intIndex]["sGroupId"].ToString().Trim());
                        }
                    }


                    //Modify Bank Details
                    int intRowModifyBankDetails = dtModifyBankDetails.Rows.Count;

                    // Bank-detail changes go through InsertBankDetails, with the same
                    // skip-on-missing-writer and count-and-continue handling.
                    for (int intIndex = 0; intIndex < intRowModifyBankDetails; intIndex++)
                    {
                        try
                        {
                            GenericResponse objFileResponse = InsertBankDetails(strAMCCode, dtModifyBankDetails.Rows[intIndex], strMFConnectionString, strExportBatchId);

                            fileResponse.TotalRecords = fileResponse.TotalRecords + objFileResponse.TotalRecords;
                            fileResponse.SucessRecords = fileResponse.SucessRecords + objFileResponse.SucessRecords;
                            fileResponse.FailedRecords = fileResponse.FailedRecords + objFileResponse.FailedRecords;
                        }
                        catch (NotImplementedException)
                        {
                            ErrorLog.WriteLog("ScheduleNCT", "ExportNCTDetails", "NCT : Modify Bank Details file format is not available.");
                            break;
                        }
                        catch (Exception ex)
                        {
                            fileResponse.FailedRecords += 1;
                            ErrorLog.WriteLog("RTA.cs", "ExportNCT Modify Bank Details", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            ErrorLog.WriteUploadFileLog(strReportFile, "Export failed for Modify Bank Details for Client Id - " + dtModifyBankDetails.Rows[intIndex]["sUserId"].ToString().Trim()
                                + " Group Id - " + dtModifyBankDetails.Rows[intIndex]["sGroupId"].ToString().Trim());
                        }
                    }

                    //Modify Nomination
                    int intRowModifyNomination = dtModifyNomination.Rows.Count;

                    // Nomination changes go through InsertNomination under the same per-row
                    // handling.
                    for (int intIndex = 0; intIndex < intRowModifyNomination; intIndex++)
                    {
                        try
                        {
                            GenericResponse objFileResponse = InsertNomination(strAMCCode, dtModifyNomination.Rows[intIndex], strMFConnectionString, strExportBatchId);

                            fileResponse.TotalRecords = fileResponse.TotalRecords + objFileResponse.TotalRecords;
                            fileResponse.SucessRecords = fileResponse.SucessRecords + objFileResponse.SucessRecords;
                            fileResponse.FailedRecords = fileResponse.FailedRecords + objFileResponse.FailedRecords;
                        }
                        catch (NotImplementedException)
                        {
                            ErrorLog.WriteLog("ScheduleNCT", "ExportNCTDetails", "NCT : Modify Nomination file format is not available.");
                            break;
                        }
                        catch (Exception ex)
                        {
                            fileResponse.FailedRecords += 1;
                            ErrorLog.WriteLog("RTA.cs", "ExportNCT Modify Nomination", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            ErrorLog.WriteUploadFileLog(strReportFile, "Export failed for Modify Nomination for Client Id - " + dtModifyNomination.Rows[intIndex]["sUserId"].ToString().Trim()
                                + " Group Id - " + dtModifyNomination.Rows[intIndex]["sGroupId"].ToString().Trim());
                        }
                    }

                    // Modify Address Details
                    int intRowChangeBankDetails = dtModifyAddress.Rows.Count;

                    if (intRowChangeBankDetails > 0)
                    {
                        // Address changes go through InsertAddressChange under the same per-row
                        // handling.
                        for (int intIndex = 0; intIndex < intRowChangeBankDetails; intIndex++)
                        {
                            try
                            {
                                GenericResponse objFileResponse = InsertAddressChange(strAMCCode, dtModifyAddress.Rows[intIndex], strMFConnectionString, strExportBatchId);

                                fileResponse.TotalRecords = fileResponse.TotalRecords + objFileResponse.TotalRecords;
                                fileResponse.SucessRecords = fileResponse.SucessRecords + objFileResponse.SucessRecords;
                                fileResponse.FailedRecords = fileResponse.FailedRecords + objFileResponse.FailedRecords;
                            }
                            catch (NotImplementedException)
                            {
                                ErrorLog.WriteLog("ScheduleNCT", "ExportNCTDetails", "NCT : Modify Address file format is not available.");
                                break;
                            }
                            catch (Exception ex)
                            {
                                fileResponse.FailedRecords += 1;
                                ErrorLog.WriteLog("RTA.cs", "ExportNCT Change Bank Details", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                                ErrorLog.WriteUploadFileLog(strReportFile, "Export failed for Change Bank Details for Client Id - " + dtModifyAddress.Rows[intIndex]["sUserId"].ToString().Trim()
                                    + " Group Id - " + dtModifyAddress.Rows[intIndex]["sGroupId"].ToString().Trim());
                            }
                        }
                    }

                    // Only the fund and remittance connections are closed for this export.
                    CloseNCTConnection();
                }
            }
            catch (Exception ex)
            {
                // Failures outside the per-row handlers land here. The stack-trace setting is
                // passed to the log, the two NCT connections are closed, and the counts gathered
                // so far are returned.
                ErrorLog.WriteLog("RTA.cs", "ExportNCT.cs", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                CloseNCTConnection();
            }
            return fileResponse;
        }
    }
}
