/*
 * Builds dBASE export files for transactions through the Jet OLE DB provider and fills them one
 * transaction at a time. CreateExportFiles opens a connection on the export folder and runs CREATE
 * TABLE in one of two column layouts, picked by MFConfigManager.MF_FRANKLIN_OLD. For export types
 * "P" and "SIP" it also opens a second connection and creates a small eight-column fund table.
 * InsertTransaction normalises the fields of the shared ExportTrans object in place and builds one
 * INSERT whose column list and value list grow in step under the same conditions. It runs that
 * INSERT, marks the order through the stp_MFUpdateOrderStatus stored procedure and, for purchases,
 * adds a fund-table row. Every InsertTransaction call reuses the connection CreateExportFiles
 * opened, so CreateExportFiles must run first.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Text;
namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Both overrides share the inherited connection and command fields, and each reads
    /// MF_FRANKLIN_OLD separately. The CREATE and the INSERTs agree on columns only while that
    /// setting stays the same between the two calls.
    /// </summary>
    public class RTAFranklin : RTA
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RTAFranklin()
        {
            // One ExportTransaction per instance. InsertTransaction reads and rewrites its fields
            // in place, so after a call fields such as TransactionType, DOB, Pricing and
            // AlternateState hold their converted export values rather than their incoming ones.
            ExportTrans = new ExportTransaction();
        }

        /// <summary>
        /// This function creates the export transaction file(DBF) in the DBF file folder.This then
        /// has to be transfered to the RTA system for further processing
        /// </summary>
        /// <param name="strAMCCode">AMC code to get Transactions for the AMC</param>
        /// <returns>true if file has been created, false if error has occured</returns>
        protected override bool CreateExportFiles(string strAMCCode, string strExportTransactionType, DataTable dtTransList)
        {
            // New connection and command objects are created on every call and replace whatever
            // the inherited fields held; InsertTransaction later reuses these same objects.
            conExport = new OleDbConnection();
            cmdExportData = new OleDbCommand();
            // With the dBASE driver the Data Source is a folder, not a file: DBFFilePath names the
            // directory, and the table name in the CREATE statement becomes the .dbf file inside
            // it.
            string strConnString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DBFFilePath + @";Extended Properties=""DBASE 5.0;"";";
            string strTableStructure = string.Empty;
            // Only the exact string "ON" selects the first layout; any other value, including null
            // or "on", falls through to the second. InsertTransaction makes the same test, so both
            // methods pick the same layout.
            if (LORVETRO.GenericBL.MFConfigManager.MF_FRANKLIN_OLD == "ON")
            {
                // First layout: TRXN_DATE is a date column but DOB is char(10), so DOB is stored
                // as the formatted text InsertTransaction prepares. UNITS is numeric(25,3) and
                // AMOUNT numeric(25,2), which is why this layout's inserts put them in without
                // quotes.
                strTableStructure = " Create Table " + DBFFileName + " (AMC_CODE char(15),BROKE_CD char(20),SBBR_CODE char(20),USER_CODE char(10),USR_TXN_NO char(15),APPL_NO char(20),FOLIO_NO char(13),CK_DIG_NO char(10),TRXN_TYPE char(7),SCH_CODE char(15),FIRST_NAME char(70),JONT_NAME1 char(35),JONT_NAME2 char(35),ADD1 char(40),ADD2 char(40),ADD3 char(40),CITY char(35),PINCODE char(15),PHONE_OFF char(35),TRXN_DATE date,TRXN_TIME char(10),UNITS numeric(25,3),AMOUNT numeric(25,2),CLOS_AC_CH char(1),DOB char(10),GUARDIAN char(35),TAX_NUMBER char(40),PHONE_RES char(35),FAX_OFF char(35),FAX_RES char(35),EMAIL char(50),ACCT_NO char(40),ACCT_TYPE char(5),BANK_NAME char(40),BR_NAME char(40),BANK_CITY char(35),REINV_TAG char(1),HOLD_NATUR char(2),OCC_CODE char(2),TAX_STATUS char(2),REMARKS char(100),STATE char(2),SUB_TRXN_T char(10),DIV_PY_MEC char(7),ECS_NO char(10),BANK_CODE char(40),ALT_FOLIO char(40),ALT_BROKER char(20),LOCATION char(10),RED_PY_MEC char(7),PRICING char(10),PAN_2_HLDR char(10),PAN_3_HLDR char(10),NOM_NAME char(70),NOM_RELAT char(40),GUARDIAN_P char(45),INSTRMNO char(15),UINNO char(15),VALID_PAN char(1),GVALID_PAN char(1),JH1VALPAN char(1),JH2VALPAN char(1),FORM6061RE char(1),JH1F6061RE char(1),JH2F6061RE char(1),GF6061RE char(1),REG_DATE char(15),FH_MIN char(15),JH1_MIN char(15),JH2_MIN char(15),GH_MIN char(15),NEFT_CODE char(11),RTGS_CODE char(11),KYC_FLAG char(1),POA_STAT char(1),MOD_TRXN char(1),SIGN_VF char(1),LOG char(70),ADDL_ADDR1 char(40),ADDL_ADDR2 char(40),ADDL_ADDR3 char(40),ADDL_CITY char(35),ADDL_STATE char(2),ADDCOUNTRY char(35),ADDPINCODE char(35),NOM1_APPLI numeric(5,2),NOM2_NAME char(40),NOM2_RELAT char(40),NOM2_APPLI numeric(5,2),NOM3_NAME char(40),NOM3_RELAT char(40),NOM3_APPLI numeric(5,2),CHECK_FLAG char(1),TH_P_PYT char(1),KYC char(1),FIRC_STA char(1),INSTL_NO numeric(6,0),TOTAL_INST numeric(6,0),NEW_FLAG char(1),EUIN_status char(1),EUIN_No char(10)";
                // Three blocks of ten columns follow, one for each of the PlaceBirth1 to
                // PlaceBirth3 value sets: a place, a country and four residency/identifier pairs.
                // InsertTransaction fills only the first pair of each block.
                strTableStructure += ",PLACE_BIR char(60),COUN_BIRTH char(50),TAX_RES1 char(50),TAX_RESID1 char(20),TAX_RES2 char(50),TAX_RESID2 char(20),TAX_RES3 char(50),TAX_RESID3 char(20),TAX_RES4 char(50),TAX_RESID4 char(20)";
                strTableStructure += ",PLACE_BIR2 char(60),COUN_BIR2 char(50),TAX_RES21 char(50),TAX_RSID21 char(20),TAX_RES22 char(50),TAX_RSID22 char(20),TAX_RES23 char(50),TAX_RSID23 char(20),TAX_RES24 char(50),TAX_RSID24 char(20)";
                strTableStructure += ",PLACE_BIR3 char(60),COUN_BIR3 char(50),TAX_RES31 char(50),TAX_RSID31 char(20),TAX_RES32 char(50),TAX_RSID32 char(20),TAX_RES33 char(50),TAX_RSID33 char(20),TAX_RES34 char(50),TAX_RSID34 char(20)";
                // MOBILE is char(11), matching the 11-character cut InsertTransaction applies to
                // the mobile number.
                strTableStructure += ",FORM_TYPE char(20),CHA_4_STA char(60),NFFE_DOC char(1),GIIN_NO char(19),SC_FLAG char(1), NIGO_FLAG char(1),MOBILE char(11)";
                strTableStructure += ",Fin_sta1 char(15),Net_wor1 char(20),Fin_sta2 char(15),Net_wor2 char(20),Fin_sta3 char(15),Net_wor3 char(20),Fin_stag char(15),Net_worg char(20)";
                strTableStructure += ",PEP1 char(2),PEP2 char(2),PEP3 char(2),PEPg char(2),OCC_COD2 char(2),OCC_COD3 char(2),OCC_CODG char(2))";
            }
            else

            {
                // Second layout: DOB becomes a date column. The table gains columns for periodic
                // transactions (SIP_REG_DT, SIP_RG_NO, NO_INSTNT, SIP_FRQY, SIP_SDATE, SIP_EDATE,
                // INMNT_NUM) and nominee data (NOM_DOB, NM_MNR_FG, NM_GR_NM). An insert names
                // these only when their matching condition holds.
                strTableStructure = strTableStructure + " Create Table " + DBFFileName + " (AMC_CODE char(15)," + "BROKE_CD char(20),SBBR_CODE char(20),USER_CODE char(10)," + "USR_TXN_NO char(15),APPL_NO char(20),FOLIO_NO char(13),CK_DIG_NO char(10)," + "TRXN_TYPE char(7),SCH_CODE char(15),FIRST_NAME char(70),JONT_NAME1 char(35)," + "JONT_NAME2 char(35),ADD1 char(40),ADD2 char(40),ADD3 char(40),CITY char(35)," + "PINCODE char(15),PHONE_OFF char(35),TRXN_DATE date,TRXN_TIME char(10)," +

                "UNITS numeric(25,3),AMOUNT numeric(25,2),CLOS_AC_CH char(1),DOB date," + "GUARDIAN char(35),TAX_NUMBER char(40),PHONE_RES char(35),FAX_OFF char(35)," + "FAX_RES char(35),EMAIL char(50),ACCT_NO char(40),ACCT_TYPE char(5)," + "BANK_NAME char(40),BR_NAME char(40),BANK_CITY char(35),REINV_TAG char(1)," + "HOLD_NATUR char(2),OCC_CODE char(2),TAX_STATUS char(2),REMARKS char(100)," + "STATE char(2),SUB_TRXN_T char(10),DIV_PY_MEC char(7),ECS_NO char(10)," + "BANK_CODE char(40),ALT_FOLIO char(40),ALT_BROKER char(20),LOCATION char(10)," + "RED_PY_MEC char(7),PRICING char(10),PAN_2_HLDR char(10),PAN_3_HLDR char(10)," + "NOM_NAME char(70),NOM_RELAT char(40),GUARDIAN_P char(45),INSTRMNO char(15)," + "UINNO char(15),VALID_PAN char(1),GVALID_PAN char(1),JH1VALPAN char(1)," + "JH2VALPAN char(1),CUSTOMER_C char(1),CONSENT_TI char(1),DUMMY3 char(1)," +
                "DUMMY4 char(1),DUMMY5 char(1),SIP_REG_DT char(15),FH_MIN char(15)," + "JH1_MIN char(15),JH2_MIN char(15),GH_MIN char(15),NEFT_CODE char(11)," + "RTGS_CODE char(11),EMAIL_ACST char(1),MOBILE_NO char(11),DP_ID char(16)," + "POA_TYPE char(1),TRXN_MODE char(1),TRX_SIG_CO char(1),ADDL_ADD1 char(40)," + "ADDL_ADD2 char(40),ADDI_ADD3 char(40),ADD1_CITY char(35),ADD1_STATE char(2)," + "COUNTRY char(35),ADD1_PIN char(35),NOM1_APPL numeric(5,2),NOM2_NAME char(40)," + "NOM2_RELN char(40),NOM2_APPL numeric(5,2),NOM3_NAME char(40),NOM3_RELN char(40)," + "NOM3_APPL numeric(5,2),CHECK_FLAG char(1),TH_P_PYT char(1),KYC_STATUS char(1)," + "FIRC_STA char(1),SIP_RG_NO char(25),NO_INSTNT numeric(6,0),SIP_FRQY char(5)," +

                "SIP_SDATE date,SIP_EDATE date,INMNT_NUM numeric(6,0),NOM_DOB date,NM_MNR_FG char(1)," + "NM_GR_NM char(35)";
                // DUMMY6 to DUMMY11 are created, but no insert in this class names them, so these
                // statements give them no value.
                strTableStructure += ",DUMMY6 char(10),DUMMY7 int,DUMMY8 int,DUMMY9 char(5),DUMMY10 char(1),DUMMY11 int";
                // PAN-exemption flag, category and reference columns, four of each, one per value
                // set (first holder, two joint holders, guardian). Every second-layout insert
                // writes them.
                strTableStructure += ",F_HP_EM char(1),JH1_P_EXT char(1),JH2_P_EXT char(1),GR_PN_EXT char(1)";
                strTableStructure += ",FRD_EXPCG char(2),JH1_EXTCR char(2),JH2_EXTCR char(2),GRD_EXTCR char(2)";
                strTableStructure += ",FH_KEXRNO char(10),JH1_KEXNO char(10),JH2_KEXNO char(10),GRD_EXRNO char(10)";
                // TO_SCH_CD is char(5) and is filled only for export type "STP", from
                // InAMCSchemeCode.
                strTableStructure += ",EUIN_OPT char(1),EUIN char(10),NM_NOTOPTD char(1),SUB_ARN char(20),BNK_PROOF char(1),TO_SCH_CD char(5)";
                // The four CKYC reference columns are numeric(14,0). An insert adds each of them
                // only when its reference is not blank, so a blank reference leaves that column
                // out of the statement entirely.
                strTableStructure += ",FHCKYCREF numeric(14,0),JH1CKYCREF numeric(14,0),JH2CKYCREF numeric(14,0),GRDCKYCREF numeric(14,0)";
                // These three date columns are named by an insert only under the holding-mode,
                // purchase-type and minor conditions checked in InsertTransaction.
                strTableStructure += ",JH1_DOB date, JH2_DOB date, GURD_DOB date)";
            }
            // The command text and connection are set, the connection is opened, and only then is
            // the CREATE executed. Any failure here, such as a missing folder, throws out of this
            // method.
            conExport.ConnectionString = strConnString;
            cmdExportData.CommandText = strTableStructure.ToString();
            cmdExportData.Connection = conExport;
            conExport.Open();
            // The connection stays open after the CREATE; InsertTransaction runs its INSERTs
            // through conExport and cmdExportData without reopening them.
            cmdExportData.ExecuteNonQuery();

            //Fund File
            if (strExportTransactionType == "P" || strExportTransactionType == "SIP")
            {
                // The fund table is created only for export types "P" and "SIP"; for any other
                // type conFundExport and cmdFundExportData are not set up here. InsertTransaction
                // writes to them only when a row's transaction type is "P" or "SIP".
                conFundExport = new OleDbConnection();
                cmdFundExportData = new OleDbCommand();
                // Same provider and dBASE settings as the main file, but pointed at FundFilePath,
                // so the fund table can sit in a different folder.
                strConnString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + FundFilePath + @";Extended Properties=""DBASE 5.0;"";";
                conFundExport.ConnectionString = strConnString;
                conFundExport.Open();
                // Eight columns, filled by InsertTransaction in this same order. FOLIO_NO receives
                // the row's client account number and BANKACNO the scheme bank account number.
                strTableStructure = "Create Table " + FundFileName + " (AMC_CODE char(15),BANKACNO char(50),SCH_CODE char(15),FOLIO_NO char(20),TXN_NO char(15),TRXN_DATE date,AMOUNT numeric(25,2),FirstHolderName char(70))";
                cmdFundExportData.CommandText = strTableStructure;
                cmdFundExportData.Connection = conFundExport;
                // conFundExport stays open for the fund-row inserts that follow.
                cmdFundExportData.ExecuteNonQuery();
            }
            // Reaching this line means every CREATE succeeded. Errors surface only as exceptions,
            // so callers never receive false from this override.
            return true;
        }

        /// <summary>
        /// This function inserts the transaction into the export file(DBF)
        /// </summary>
        /// <param name="strAMCCode">AMC Code for which transaction is to be written</param>
        /// <param name="drExportTransaction">Datarow containing the transaction</param>
        protected override LORVETRO.GenericBL.GenericResponse InsertTransaction(string strAMCCode, DataRow drExportTransaction, string strMFConnectionString, string strExportTransactionType)
        {
            // Carries the counts for this single row: TotalRecords is incremented once the INSERT
            // is prepared, and SucessRecords only if the status update reports changed rows.
            LORVETRO.GenericBL.GenericResponse objExportResponse = new LORVETRO.GenericBL.GenericResponse();
            //--------------- Convert DOB in MM/dd/yyyy format -------------//           
            if (!string.IsNullOrEmpty(ExportTrans.DOB))
            {
                // Non-empty DOB text is parsed by MFCommonMethods.ConvertToDateTime and rewritten
                // as MM/dd/yyyy, the form both layouts receive. An empty DOB skips parsing and
                // stays empty.
                ExportTrans.DOB = MFCommonMethods.ConvertToDateTime(ExportTrans.DOB).ToString("MM/dd/yyyy");
            }
            // A DOB that formats to the placeholder value tested here is blanked, so the file gets
            // an empty DOB instead of the placeholder.
            if (ExportTrans.DOB == "01/01/1900")
            {
                ExportTrans.DOB = "";
            }
            //------------------ Transaction Date --------------//
            if (LORVETRO.GenericBL.MFConfigManager.MF_EXPORT_TRANSACTION_DATE == "ON")
            {
                // With MF_EXPORT_TRANSACTION_DATE "ON", date and time both come from the row's
                // dtTransactionDateTime. The same value is read twice and split into a date part
                // and a time part below.
                ExportTrans.TransDate = drExportTransaction["dtTransactionDateTime"].ToString().Trim();
                ExportTrans.TransTime = drExportTransaction["dtTransactionDateTime"].ToString().Trim();

                // Convert.ToDateTime throws if the column text is not a date, which aborts the
                // whole insert. Time uses a 24-hour clock, so half past three in the afternoon
                // becomes 15:30:00.
                ExportTrans.TransDate = Convert.ToDateTime(ExportTrans.TransDate).ToString("MM/dd/yyyy");
                ExportTrans.TransTime = Convert.ToDateTime(ExportTrans.TransTime).ToString("HH:mm:ss");
            }
            else
            {
                // Otherwise the row is stamped with the moment of writing; date and time come from
                // two separate clock reads.
                ExportTrans.TransDate = System.DateTime.Today.ToString("MM/dd/yyyy");
                ExportTrans.TransTime = System.DateTime.Now.ToString("HH:mm:ss");
            }
            // Same placeholder check as for DOB, so a placeholder transaction date goes out blank.
            if (ExportTrans.TransDate == "01/01/1900")
            {
                ExportTrans.TransDate = "";
            }
            //------------------ Registration Date for SIP transaction --------------//
            if (ExportTrans.TransactionType == "SIP" || ExportTrans.TransactionType == "SWP" || ExportTrans.TransactionType == "STP" || ExportTrans.TransactionType == "TI" || ExportTrans.TransactionType == "TO")
            {
                // This block must run before the type renaming below, because it tests the
                // incoming codes "SIP", "SWP", "STP", "TI" and "TO"; after renaming, "SIP" is "P"
                // and "SWP" is "R". Only a non-empty REGDate is parsed, and Convert.ToDateTime
                // throws on text that is not a date.
                if (!string.IsNullOrEmpty(ExportTrans.REGDate))
                {
                    ExportTrans.REGDate = Convert.ToDateTime(ExportTrans.REGDate).ToString("MM/dd/yyyy");
                }
                // A placeholder registration date is blanked. A blank REGDate later removes
                // SIP_REG_DT from the second layout's insert entirely.
                if (ExportTrans.REGDate == "01/01/1900")
                {
                    ExportTrans.REGDate = "";
                }
            }
            //--------------- For Sending in USER CAMS PAYMECT MEC -------------//
            if (Convert.ToString(drExportTransaction["sUSERCAMSPAYMEC"]).Trim() == "AM")
            {
                // When the row's payout-mode column is "AM", both REDPYMEC and DIVPYMEC take the
                // row's sAMCPayoutCode; any other value gives the literal "CHEQUE" to both.
                ExportTrans.REDPYMEC = Convert.ToString(drExportTransaction["sAMCPayoutCode"]).Trim();
                ExportTrans.DIVPYMEC = Convert.ToString(drExportTransaction["sAMCPayoutCode"]).Trim();
            }
            else
            {
                ExportTrans.REDPYMEC = "CHEQUE";
                ExportTrans.DIVPYMEC = "CHEQUE";
            }
            // Fallback for the "AM" case when sAMCPayoutCode is blank after Trim. For example, an
            // "AM" row with a blank payout code still exports "CHEQUE".
            if (string.IsNullOrEmpty(ExportTrans.REDPYMEC))
            {
                ExportTrans.REDPYMEC = "CHEQUE";
            }

            if (string.IsNullOrEmpty(ExportTrans.DIVPYMEC))
            {
                ExportTrans.DIVPYMEC = "CHEQUE";
            }

            //------- Specify 'P' for Purchase and 'R' Redemption in Trxn Type field

            if (ExportTrans.TransactionType == "SIP")
            {
                // SIP rows are written with type "P" and SWP rows with "R". Code after this point,
                // including the pricing rule and the fund-file test, sees only the renamed value.
                ExportTrans.TransactionType = "P";
            }
            else if (ExportTrans.TransactionType == "SWP")
            {
                ExportTrans.TransactionType = "R";
            }

            //------- IS STP?
            if (ExportTrans.TransactionType == "TI")
            {
                // A "TI" row is written as "SI", and its sequence number is replaced. The row's
                // nBaseTransactionNo goes to TransactionDetails.GetExportSTPInDetails together
                // with "TO" and InstalmentId. Whatever that returns becomes TransactionSeqNo,
                // which feeds USR_TXN_NO, DEPTRefNo and the internal reference.
                ExportTrans.TransactionType = "SI";
                ExportTrans.TransactionSeqNo = drExportTransaction["nBaseTransactionNo"].ToString().Trim();
                ExportTrans.TransactionSeqNo = TransactionDetails.GetExportSTPInDetails(ExportTrans.TransactionSeqNo, "TO", ExportTrans.InstalmentId, strMFConnectionString);
            }
            else if (ExportTrans.TransactionType == "TO")
            {
                // "TO" rows keep their own sequence number and are written with type "STPO", which
                // fits TRXN_TYPE char(7).
                ExportTrans.TransactionType = "STPO";
            }


            // db and dbamt only receive the parsed values; text that does not parse leaves sUnits
            // or sAmount untouched.
            double db = 0;
            double dbamt = 0;
            // Units are rounded to four decimals and reformatted with exactly four. For example,
            // "12.345678" becomes "12.3457" and "5" becomes "5.0000". Zero or negative units
            // become "", which leaves the UNITS column out of the insert.
            if (double.TryParse(ExportTrans.sUnits, out db))
            {
                db = Math.Round(db, 4);
                ExportTrans.sUnits = db.ToString("0.0000");
                if (db <= 0)
                    ExportTrans.sUnits = "";
            }
            // Amount text is not reformatted, only cleared when zero or negative: "0.00" becomes
            // "" and "1500" stays as it is. An empty sAmount removes AMOUNT from the column list,
            // and a purchase's fund row then gets "0.00".
            if (double.TryParse(ExportTrans.sAmount, out dbamt))
            {
                if (dbamt <= 0)
                    ExportTrans.sAmount = "";
            }
            // Copied after the "TI" lookup, so DEPTRefNo carries the replaced sequence number and
            // DEPTDate the formatted, possibly blank, transaction date.
            ExportTrans.DEPTRefNo = ExportTrans.TransactionSeqNo;
            ExportTrans.DEPTDate = ExportTrans.TransDate;

            // A relation without a nominee name is dropped, so NOM_RELAT goes out empty whenever
            // NOM_NAME is empty.
            if (ExportTrans.NomineeName.Length == 0)
            {
                ExportTrans.NomineeRelation = "";
            }
            // Anything other than "Y" after upper-casing and trimming becomes "N". A value such as
            // " y" passes the test and is kept exactly as it was, untrimmed.
            if (ExportTrans.KYCFlag.ToUpper().Trim() != "Y")
            {
                ExportTrans.KYCFlag = "N";
            }
            string strInternalRef = string.Empty;
            // Produces text of the form ddMMyyyy$HH:mm:ss$client-IP$server-IP$sequence-number,
            // using the clock at insert time (not the transaction date) and the row's IP columns.
            // It is built after the "TI" lookup, so the last part is the final sequence number.
            // The first layout writes it to LOG, the second to REMARKS.
            strInternalRef = System.DateTime.Today.ToString("ddMMyyyy") + "$" + System.DateTime.Now.ToString("HH:mm:ss") + "$";
            strInternalRef = strInternalRef + drExportTransaction["sClientIPAddress"].ToString().Trim() + "$";
            strInternalRef = strInternalRef + drExportTransaction["sServerIPAddress"].ToString().Trim() + "$";
            strInternalRef += ExportTrans.TransactionSeqNo;
            //Base SQL Insert
            StringBuilder strInsertSQLSolo = new StringBuilder();
            // First-layout insert, with eight column-list variants: UNITS, AMOUNT, both or
            // neither, each with and without INSTL_NO and TOTAL_INST, which are added for export
            // types "SIP", "STP" and "SWP". The value list further down repeats the same tests, so
            // a column added to one side must be added to the other at the same position.
            if (LORVETRO.GenericBL.MFConfigManager.MF_FRANKLIN_OLD == "ON")
            {
                if (ExportTrans.sUnits.Length == 0 && ExportTrans.sAmount.Length == 0)
                {
                    // Neither units nor amount: both numeric columns are left out of the
                    // statement.
                    if (strExportTransactionType == "SIP" || strExportTransactionType == "STP" || strExportTransactionType == "SWP")
                    {
                        strInsertSQLSolo.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,FORM6061RE,JH1F6061RE,JH2F6061RE,GF6061RE,FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,REG_DATE,KYC_FLAG,POA_STAT,MOD_TRXN,SIGN_VF,LOG, NEFT_CODE,RTGS_CODE,ADDL_ADDR1,ADDL_ADDR2,ADDL_ADDR3,ADDL_CITY,ADDL_STATE,ADDCOUNTRY,ADDPINCODE,NOM2_NAME,NOM2_RELAT,NOM3_NAME,NOM3_RELAT,CHECK_FLAG,TH_P_PYT,KYC,FIRC_STA,INSTL_NO,TOTAL_INST,NEW_FLAG,EUIN_status,EUIN_No");
                    }
                    else
                    {
                        strInsertSQLSolo.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,FORM6061RE,JH1F6061RE,JH2F6061RE,GF6061RE,FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,REG_DATE,KYC_FLAG,POA_STAT,MOD_TRXN,SIGN_VF,LOG, NEFT_CODE,RTGS_CODE,ADDL_ADDR1,ADDL_ADDR2,ADDL_ADDR3,ADDL_CITY,ADDL_STATE,ADDCOUNTRY,ADDPINCODE,NOM2_NAME,NOM2_RELAT,NOM3_NAME,NOM3_RELAT,CHECK_FLAG,TH_P_PYT,KYC,FIRC_STA,NEW_FLAG,EUIN_status,EUIN_No");
                    }
                }
                else if (ExportTrans.sUnits.Length == 0)
                {
                    // Amount only: AMOUNT follows TRXN_TIME.
                    if (strExportTransactionType == "SIP" || strExportTransactionType == "STP" || strExportTransactionType == "SWP")
                    {
                        strInsertSQLSolo.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,AMOUNT,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,FORM6061RE,JH1F6061RE,JH2F6061RE,GF6061RE,FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,REG_DATE,KYC_FLAG,POA_STAT,MOD_TRXN,SIGN_VF,LOG, NEFT_CODE,RTGS_CODE,ADDL_ADDR1,ADDL_ADDR2,ADDL_ADDR3,ADDL_CITY,ADDL_STATE,ADDCOUNTRY,ADDPINCODE,NOM2_NAME,NOM2_RELAT,NOM3_NAME,NOM3_RELAT,CHECK_FLAG,TH_P_PYT,KYC,FIRC_STA,INSTL_NO,TOTAL_INST,NEW_FLAG,EUIN_status,EUIN_No");
                    }
                    else
                    {
                        strInsertSQLSolo.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,AMOUNT,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,FORM6061RE,JH1F6061RE,JH2F6061RE,GF6061RE,FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,REG_DATE,KYC_FLAG,POA_STAT,MOD_TRXN,SIGN_VF,LOG, NEFT_CODE,RTGS_CODE,ADDL_ADDR1,ADDL_ADDR2,ADDL_ADDR3,ADDL_CITY,ADDL_STATE,ADDCOUNTRY,ADDPINCODE,NOM2_NAME,NOM2_RELAT,NOM3_NAME,NOM3_RELAT,CHECK_FLAG,TH_P_PYT,KYC,FIRC_STA,NEW_FLAG,EUIN_status,EUIN_No");
                    }
                }
                else if (ExportTrans.sAmount.Length == 0)
                {
                    // Units only: UNITS follows TRXN_TIME.
                    if (strExportTransactionType == "SIP" || strExportTransactionType == "STP" || strExportTransactionType == "SWP")
                    {
                        strInsertSQLSolo.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,FORM6061RE,JH1F6061RE,JH2F6061RE,GF6061RE,FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,REG_DATE,KYC_FLAG,POA_STAT,MOD_TRXN,SIGN_VF,LOG, NEFT_CODE,RTGS_CODE,ADDL_ADDR1,ADDL_ADDR2,ADDL_ADDR3,ADDL_CITY,ADDL_STATE,ADDCOUNTRY,ADDPINCODE,NOM2_NAME,NOM2_RELAT,NOM3_NAME,NOM3_RELAT,CHECK_FLAG,TH_P_PYT,KYC,FIRC_STA,INSTL_NO,TOTAL_INST,NEW_FLAG,EUIN_status,EUIN_No");
                    }
                    else
                    {
                        strInsertSQLSolo.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,FORM6061RE,JH1F6061RE,JH2F6061RE,GF6061RE,FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,REG_DATE,KYC_FLAG,POA_STAT,MOD_TRXN,SIGN_VF,LOG, NEFT_CODE,RTGS_CODE,ADDL_ADDR1,ADDL_ADDR2,ADDL_ADDR3,ADDL_CITY,ADDL_STATE,ADDCOUNTRY,ADDPINCODE,NOM2_NAME,NOM2_RELAT,NOM3_NAME,NOM3_RELAT,CHECK_FLAG,TH_P_PYT,KYC,FIRC_STA,NEW_FLAG,EUIN_status,EUIN_No");
                    }
                }
                else
                {
                    // Both present: UNITS comes before AMOUNT, matching the value order below.
                    if (strExportTransactionType == "SIP" || strExportTransactionType == "STP" || strExportTransactionType == "SWP")
                    {
                        strInsertSQLSolo.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS,AMOUNT,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,FORM6061RE,JH1F6061RE,JH2F6061RE,GF6061RE,FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,REG_DATE,KYC_FLAG,POA_STAT,MOD_TRXN,SIGN_VF,LOG, NEFT_CODE,RTGS_CODE,ADDL_ADDR1,ADDL_ADDR2,ADDL_ADDR3,ADDL_CITY,ADDL_STATE,ADDCOUNTRY,ADDPINCODE,NOM2_NAME,NOM2_RELAT,NOM3_NAME,NOM3_RELAT,CHECK_FLAG,TH_P_PYT,KYC,FIRC_STA,INSTL_NO,TOTAL_INST,NEW_FLAG,EUIN_status,EUIN_No");
                    }
                    else
                    {
                        strInsertSQLSolo.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS,AMOUNT,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,FORM6061RE,JH1F6061RE,JH2F6061RE,GF6061RE,FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,REG_DATE,KYC_FLAG,POA_STAT,MOD_TRXN,SIGN_VF,LOG, NEFT_CODE,RTGS_CODE,ADDL_ADDR1,ADDL_ADDR2,ADDL_ADDR3,ADDL_CITY,ADDL_STATE,ADDCOUNTRY,ADDPINCODE,NOM2_NAME,NOM2_RELAT,NOM3_NAME,NOM3_RELAT,CHECK_FLAG,TH_P_PYT,KYC,FIRC_STA,NEW_FLAG,EUIN_status,EUIN_No");
                    }
                }
                //Remaining Common - Starts From PLACE_BIR
                strInsertSQLSolo.Append(",PLACE_BIR,COUN_BIRTH,TAX_RES1,TAX_RESID1,TAX_RES2,TAX_RESID2,TAX_RES3,TAX_RESID3,TAX_RES4,TAX_RESID4");
                // The column tail from PLACE_BIR to OCC_CODG is the same for all eight
                // first-layout variants.
                strInsertSQLSolo.Append(",PLACE_BIR2,COUN_BIR2,TAX_RES21,TAX_RSID21,TAX_RES22,TAX_RSID22,TAX_RES23,TAX_RSID23,TAX_RES24,TAX_RSID24");
                strInsertSQLSolo.Append(",PLACE_BIR3,COUN_BIR3,TAX_RES31,TAX_RSID31,TAX_RES32,TAX_RSID32,TAX_RES33,TAX_RSID33,TAX_RES34,TAX_RSID34");
                strInsertSQLSolo.Append(",FORM_TYPE,CHA_4_STA,NFFE_DOC,GIIN_NO,SC_FLAG,NIGO_FLAG,MOBILE");
                strInsertSQLSolo.Append(",Fin_sta1,Net_wor1,Fin_sta2,Net_wor2,Fin_sta3,Net_wor3,Fin_stag,Net_worg");
                strInsertSQLSolo.Append(",PEP1,PEP2,PEP3,PEPg,OCC_COD2,OCC_COD3,OCC_CODG");
                // Values start here and must follow the column list one for one. Every text value
                // goes through SqlLiteral, which doubles embedded single quotes.
                strInsertSQLSolo.Append(") " + "Values('" + SqlLiteral(ExportTrans.AMCAMCCode) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.BrokerCode) + "',");
                // USER_CODE comes straight from the row's sAMCUserCode rather than from
                // ExportTrans.
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.SubBrokerCode) + "','" + SqlLiteral(drExportTransaction["sAMCUserCode"].ToString()) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.TransactionSeqNo) + "','" + SqlLiteral(ExportTrans.ApplicationNo) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.FolioNo) + "','" + SqlLiteral(ExportTrans.ChequeDigitNo) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.TransactionType) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.AMCSchemeCode) + "','" + SqlLiteral(ExportTrans.SoloAppName) + "',");
                // Joint names are cut to 35 characters to fit JONT_NAME1 and JONT_NAME2 char(35);
                // a 40-character name keeps its first 35.
                string safINITAL1 = "";
                if (ExportTrans.JontAppName1.Length > 35)
                    safINITAL1 = ExportTrans.JontAppName1.Substring(0, 35);
                else
                    safINITAL1 = ExportTrans.JontAppName1;

                string safINITAL2 = "";
                if (ExportTrans.JontAppName2.Length > 35)
                    safINITAL2 = ExportTrans.JontAppName2.Substring(0, 35);
                else
                    safINITAL2 = ExportTrans.JontAppName2;
                string sphone = "";
                // DBNull.ToString() is "", so a null database value skips decompression and the
                // phone fields are written blank. Any other value is cast to a byte array, and the
                // cast throws if the column holds anything else.
                if (drExportTransaction["sPhoneNo"] != null && drExportTransaction["sPhoneNo"].ToString() != "" && drExportTransaction["sPhoneNo"].ToString() != string.Empty)
                {
                    sphone = GenericBL.GenericMethods.UnCompress((byte[])drExportTransaction["sPhoneNo"]);
                }
                strInsertSQLSolo.Append(" '" + SqlLiteral(safINITAL1) + "','" + SqlLiteral(safINITAL2) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.Address1) + "','" + SqlLiteral(ExportTrans.Address2) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.Address3) + "','" + SqlLiteral(drExportTransaction["sCity"].ToString()) + "',");
                // The same phone text fills PHONE_OFF here and PHONE_RES further down.
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sPinCode"].ToString()) + "','" + SqlLiteral(sphone) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.TransDate) + "','" + SqlLiteral(ExportTrans.TransTime) + "',");
                // First-layout numbers go in unquoted, so they must be plain numeric text. The
                // three cases match the column-list variants containing UNITS, AMOUNT or both;
                // with neither, nothing is appended and CLOS_AC_CH follows TRXN_TIME directly.
                if (ExportTrans.sUnits.Length > 0 && ExportTrans.sAmount.Length > 0)
                {
                    strInsertSQLSolo.Append(" " + ExportTrans.sUnits + "," + ExportTrans.sAmount + ",");
                }
                else if (ExportTrans.sUnits.Length > 0)
                {
                    strInsertSQLSolo.Append(ExportTrans.sUnits + ",");
                }
                else if (ExportTrans.sAmount.Length > 0)
                {
                    strInsertSQLSolo.Append(ExportTrans.sAmount + ",");
                }
                // DOB is the MM/dd/yyyy text or "" prepared above, going into a char(10) column.
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.CloseAccount) + "','" + SqlLiteral(ExportTrans.DOB) + "',");
                string strGuardianName = "";
                // Cut to 35 characters to fit GUARDIAN char(35).
                if (ExportTrans.GuardianName.Length > 35)
                    strGuardianName = ExportTrans.GuardianName.Substring(0, 35);
                else
                    strGuardianName = ExportTrans.GuardianName;
                string sEmail = "";
                // Email is decoded the same way as the phone; a null value leaves EMAIL blank.
                if (drExportTransaction["sEmail"] != null && drExportTransaction["sEmail"].ToString() != "" && drExportTransaction["sEmail"].ToString() != string.Empty)
                {
                    sEmail = GenericBL.GenericMethods.UnCompress((byte[])drExportTransaction["sEmail"]);
                }
                // TAX_NUMBER receives the first holder PAN from the row.
                strInsertSQLSolo.Append(" '" + SqlLiteral(strGuardianName) + "','" + SqlLiteral(drExportTransaction["sFirstHolderPANNo"].ToString()) + "',");
                // sFax fills both FAX_OFF and FAX_RES, and the decoded phone fills PHONE_RES.
                strInsertSQLSolo.Append(" '" + SqlLiteral(sphone) + "','" + SqlLiteral(drExportTransaction["sFax"].ToString()) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sFax"].ToString()) + "','" + SqlLiteral(sEmail) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sAccountNo"].ToString()) + "','" + SqlLiteral(drExportTransaction["sAccountTypeDesc"].ToString()) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.BankName.Trim()) + "','" + SqlLiteral(ExportTrans.BranchName.Trim()) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sBankBranchCity"].ToString()) + "','" + SqlLiteral(ExportTrans.ReinvestFlag) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sHoldingMode"].ToString()) + "','" + SqlLiteral(drExportTransaction["sOccupationCode"].ToString()) + "',");
                // In this layout REMARKS carries ExportTrans.Remark; the internal reference goes
                // to LOG instead.
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sTaxStatus"].ToString()) + "','" + SqlLiteral(ExportTrans.Remark) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sState"].ToString()) + "',");
                // Six values in one append, in column order: SUB_TRXN_T, DIV_PY_MEC, ECS_NO,
                // BANK_CODE, ALT_FOLIO, ALT_BROKER.
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.SubTransactionType) + "','" + SqlLiteral(ExportTrans.DIVPYMEC) + "','" + SqlLiteral(ExportTrans.ECSNO) + "','" + SqlLiteral(ExportTrans.BANKCODE) + "','" + SqlLiteral(ExportTrans.AltFolio) + "','" + SqlLiteral(ExportTrans.AltBrpkerCode) + "',");
                // PRICING here is whatever ExportTrans.Pricing already holds; only the second
                // layout recomputes it.
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sLocationCode"].ToString()) + "','" + SqlLiteral(ExportTrans.REDPYMEC) + "','" + SqlLiteral(ExportTrans.Pricing) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sSecondHolderPANNo"].ToString()) + "','" + SqlLiteral(drExportTransaction["sThirdHolderPANNo"].ToString()) + "',");
                string strNomineeName = "";
                // Cut to 70 characters to fit NOM_NAME char(70).
                if (ExportTrans.NomineeName.Length > 70)
                    strNomineeName = ExportTrans.NomineeName.Substring(0, 70);
                else
                    strNomineeName = ExportTrans.NomineeName;
                strInsertSQLSolo.Append(" '" + SqlLiteral(strNomineeName) + "','" + SqlLiteral(ExportTrans.NomineeRelation) + "',");
                // The third value is an empty UINNO.
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.GuardianPAN) + "','" + SqlLiteral(ExportTrans.INSTRMNo) + "','" + string.Empty + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sFirstHolderValidPAN"].ToString()) + "','" + SqlLiteral(drExportTransaction["sGuardianValidPAN"].ToString()) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sSecondHolderValidPAN"].ToString()) + "','" + SqlLiteral(drExportTransaction["sThirdHolderValidPAN"].ToString()) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sFirstHolderForm6061"].ToString()) + "','" + SqlLiteral(drExportTransaction["sSecondHolderForm6061"].ToString()) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sThirdHolderForm6061"].ToString()) + "','" + SqlLiteral(drExportTransaction["sGuardianForm6061"].ToString()) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sFirstHolderMIN"].ToString()) + "','" + SqlLiteral(drExportTransaction["sSecondHolderMIN"].ToString()) + "',");
                // REGDate closes this append because REG_DATE follows GH_MIN in this layout's
                // column list.
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sThirdHolderMIN"].ToString()) + "','" + SqlLiteral(drExportTransaction["sGuardianMIN"].ToString()) + "','" + SqlLiteral(ExportTrans.REGDate) + "',");
                // Fills KYC_FLAG, POA_STAT, MOD_TRXN, SIGN_VF, LOG, NEFT_CODE and RTGS_CODE in
                // that order. KYC_FLAG and SIGN_VF are fixed "Y", MOD_TRXN is fixed "W", POA_STAT
                // comes from configuration, and the same IFSC value fills both NEFT_CODE and
                // RTGS_CODE.
                strInsertSQLSolo.Append(" 'Y','" + SqlLiteral(LORVETRO.GenericBL.MFConfigManager.MF_POA_TYPE) + "','W','Y','" + SqlLiteral(strInternalRef) + "','" + SqlLiteral(ExportTrans.IFSC) + "','" + SqlLiteral(ExportTrans.IFSC) + "',");
                int iLenALtState = ExportTrans.AlternateState.Length;
                int iLenALtCity = ExportTrans.AlternateCity.Length;
                // City and state are merged into one 35-character city value. A 30-character city
                // plus a space and a 10-character state gives 41 characters, cut to 35, so most of
                // the state is lost.
                string addALERENAME = ExportTrans.AlternateCity + " " + ExportTrans.AlternateState;
                string AltCityState = "";
                if (addALERENAME.Length > 35)
                {
                    AltCityState = addALERENAME.Substring(0, 35);
                }
                else
                {
                    AltCityState = addALERENAME;
                }
                // Clearing AlternateState after the merge means ADDL_STATE is written blank, and
                // the object keeps the empty state afterwards.
                ExportTrans.AlternateState = "";
                strInsertSQLSolo.Append("'" + SqlLiteral(ExportTrans.AlternateAddress1) + "','" + SqlLiteral(ExportTrans.AlternateAddress2) + "','" + SqlLiteral(ExportTrans.AlternateAddress3) + "',");
                strInsertSQLSolo.Append("'" + SqlLiteral(AltCityState) + "','" + SqlLiteral(ExportTrans.AlternateState) + "','" + SqlLiteral(ExportTrans.AlternateCountry) + "','" + SqlLiteral(ExportTrans.AlternatePincode) + "',");
                // NRIClient becomes "Y" or "N" and is written into CHECK_FLAG.
                string strNRI = ExportTrans.NRIClient == true ? "Y" : "N";
                // NEW_FLAG is "Y" when FolioNo is anything other than "", and "N" when it is "".
                string strNewFlag = "N";
                if (ExportTrans.FolioNo == "")
                {
                    strNewFlag = "N";
                }
                else
                {
                    strNewFlag = "Y";
                }
                if (strExportTransactionType == "SIP" || strExportTransactionType == "STP" || strExportTransactionType == "SWP")
                {
                    // Four empty strings fill NOM2_NAME, NOM2_RELAT, NOM3_NAME and NOM3_RELAT,
                    // followed by CHECK_FLAG, TH_P_PYT, KYC and FIRC_STA.
                    strInsertSQLSolo.Append("'','','','','" + strNRI + "','" + SqlLiteral(ExportTrans.ThirdPartyPayment) + "','" + SqlLiteral(ExportTrans.KYC) + "','" + SqlLiteral(ExportTrans.FIRC) + "',");
                    // InstalmentId and NoOfInstalments go in unquoted, as numbers for the
                    // numeric(6,0) columns INSTL_NO and TOTAL_INST.
                    strInsertSQLSolo.Append(" " + ExportTrans.InstalmentId + "," + ExportTrans.NoOfInstalments + ",'" + strNewFlag + "','" + SqlLiteral(ExportTrans.EUIN_Opted) + "','" + SqlLiteral(ExportTrans.EUIN) + "'");
                }
                else
                {
                    // Without the instalment columns, NEW_FLAG follows FIRC_STA directly.
                    strInsertSQLSolo.Append("'','','','','" + strNRI + "','" + SqlLiteral(ExportTrans.ThirdPartyPayment) + "','" + SqlLiteral(ExportTrans.KYC) + "','" + SqlLiteral(ExportTrans.FIRC) + "','" + strNewFlag + "','" + SqlLiteral(ExportTrans.EUIN_Opted) + "','" + SqlLiteral(ExportTrans.EUIN) + "'");
                }
                string PhoneNo = string.Empty;
                // Mobile is cut to 11 characters for MOBILE char(11); a null Mobile gives an empty
                // value.
                if (ExportTrans.Mobile != null)
                {
                    if (ExportTrans.Mobile.Length > 11)
                    {
                        PhoneNo = ExportTrans.Mobile.Substring(0, 11);
                    }
                    else
                    {
                        PhoneNo = ExportTrans.Mobile;
                    }
                }
                // Only the first residency pair of each ten-column block carries data; the
                // remaining six values of each block are empty strings.
                strInsertSQLSolo.Append(",'" + SqlLiteral(ExportTrans.PlaceBirth1) + "','" + SqlLiteral(ExportTrans.CountryBirth1) + "','" + SqlLiteral(ExportTrans.TaxRes1) + "','" + SqlLiteral(ExportTrans.TaxResID1) + "','','','','','',''");//PLACE_BIR,COUN_BIRTH,TAX_RES1,TAX_RESID1,TAX_RES2,TAX_RESID2,TAX_RES3,TAX_RESID3,TAX_RES4,TAX_RESID4
                strInsertSQLSolo.Append(",'" + SqlLiteral(ExportTrans.PlaceBirth2) + "','" + SqlLiteral(ExportTrans.CountryBirth2) + "','" + SqlLiteral(ExportTrans.TaxRes2) + "','" + SqlLiteral(ExportTrans.TaxResID2) + "','','','','','',''");//PLACE_BIR2,COUN_BIR2,TAX_RES21,TAX_RSID21,TAX_RES22,TAX_RSID22,TAX_RES23,TAX_RSID23,TAX_RES24,TAX_RSID24
                strInsertSQLSolo.Append(",'" + SqlLiteral(ExportTrans.PlaceBirth3) + "','" + SqlLiteral(ExportTrans.CountryBirth3) + "','" + SqlLiteral(ExportTrans.TaxRes3) + "','" + SqlLiteral(ExportTrans.TaxResID3) + "','','','','','',''");//PLACE_BIR3,COUN_BIR3,TAX_RES31,TAX_RSID31,TAX_RES32,TAX_RSID32,TAX_RES33,TAX_RSID33,TAX_RES34,TAX_RSID34
                // NFFE_DOC and GIIN_NO are written empty.
                strInsertSQLSolo.Append(",'" + SqlLiteral(ExportTrans.FormType) + "','" + SqlLiteral(ExportTrans.CHA4STA) + "','',''");//FORM_TYPE,CHA_4_STA,NFFE_DOC,GIIN_NO
                strInsertSQLSolo.Append(",'" + SqlLiteral(ExportTrans.SCFlag) + "','" + SqlLiteral(ExportTrans.NIGOFlag) + "','" + SqlLiteral(PhoneNo) + "'");//SC_FLAG,NIGO_FLAG,MOBILE
                strInsertSQLSolo.Append(",'" + SqlLiteral(ExportTrans.FinStatus1) + "','" + SqlLiteral(ExportTrans.NetWorth1) + "','" + SqlLiteral(ExportTrans.FinStatus2) + "','" + SqlLiteral(ExportTrans.NetWorth2) + "','" + SqlLiteral(ExportTrans.FinStatus3) + "','" + SqlLiteral(ExportTrans.NetWorth3) + "','" + SqlLiteral(ExportTrans.FinStatusG) + "','" + SqlLiteral(ExportTrans.NetWorthG) + "'");//Fin_sta1,Net_wor1,Fin_sta2,Net_wor2,Fin_sta3,Net_wor3,Fin_stag,Net_worg
                // This append closes the VALUES list and the statement.
                strInsertSQLSolo.Append(",'" + SqlLiteral(ExportTrans.PEP1) + "','" + SqlLiteral(ExportTrans.PEP2) + "','" + SqlLiteral(ExportTrans.PEP3) + "','" + SqlLiteral(ExportTrans.PEPg) + "','" + SqlLiteral(ExportTrans.OCCCOD2) + "','" + SqlLiteral(ExportTrans.OCCCOD3) + "','" + SqlLiteral(ExportTrans.OCCCODG) + "')");//PEP1,PEP2,PEP3,PEPg,OCC_COD2,OCC_COD3,OCC_CODG
            }
            else//COSMOS
            {
                // Second-layout insert, with the same eight-way choice of base column list as the
                // first. Further columns are appended only under conditions that the value list
                // repeats in the same order: SIP_REG_DT when REGDate is set, nominee columns for
                // minors, TO_SCH_CD for "STP", each non-blank CKYC reference and the extra DOB
                // columns.
                if (ExportTrans.sUnits.Length == 0 && ExportTrans.sAmount.Length == 0)
                {
                    if (strExportTransactionType == "SIP" || strExportTransactionType == "STP" || strExportTransactionType == "SWP")
                    {
                        strInsertSQLSolo.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + " (AMC_CODE, BROKE_CD, SBBR_CODE, USER_CODE, USR_TXN_NO, APPL_NO, FOLIO_NO, CK_DIG_NO, TRXN_TYPE ,SCH_CODE, FIRST_NAME, JONT_NAME1, JONT_NAME2, ADD1, ADD2, ADD3, CITY, PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC ,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,CUSTOMER_C,CONSENT_TI,DUMMY3,DUMMY4,DUMMY5,");
                        // SIP_REG_DT is named only when REGDate is non-empty, in every variant;
                        // its value is added at the matching spot, after the five blank values.
                        if (ExportTrans.REGDate.Length > 0)
                            strInsertSQLSolo.Append("SIP_REG_DT,");

                        // Periodic export types add SIP_RG_NO through INMNT_NUM at the end of the
                        // base list.
                        strInsertSQLSolo.Append("FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,NEFT_CODE ,RTGS_CODE,EMAIL_ACST,MOBILE_NO,DP_ID,POA_TYPE,TRXN_MODE,TRX_SIG_CO,ADDL_ADD1,ADDL_ADD2,ADDI_ADD3,ADD1_CITY,ADD1_STATE,COUNTRY,ADD1_PIN,NOM2_NAME,NOM2_RELN,NOM3_NAME,NOM3_RELN,CHECK_FLAG,TH_P_PYT, KYC_STATUS,FIRC_STA,SIP_RG_NO,NO_INSTNT,SIP_FRQY ,SIP_SDATE,SIP_EDATE, INMNT_NUM");
                    }
                    else
                    {
                        strInsertSQLSolo.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + " (AMC_CODE, BROKE_CD, SBBR_CODE, USER_CODE, USR_TXN_NO, APPL_NO, FOLIO_NO, CK_DIG_NO, TRXN_TYPE ,SCH_CODE, FIRST_NAME, JONT_NAME1, JONT_NAME2, ADD1, ADD2, ADD3, CITY, PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC ,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,CUSTOMER_C,CONSENT_TI,DUMMY3,DUMMY4,DUMMY5,");
                        if (ExportTrans.REGDate.Length > 0)
                            strInsertSQLSolo.Append("SIP_REG_DT,");
                        strInsertSQLSolo.Append("FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,NEFT_CODE ,RTGS_CODE,EMAIL_ACST,MOBILE_NO,DP_ID,POA_TYPE,TRXN_MODE,TRX_SIG_CO,ADDL_ADD1,ADDL_ADD2,ADDI_ADD3,ADD1_CITY,ADD1_STATE,COUNTRY,ADD1_PIN,NOM2_NAME,NOM2_RELN,NOM3_NAME,NOM3_RELN,CHECK_FLAG,TH_P_PYT, KYC_STATUS,FIRC_STA");
                    }
                }
                else if (ExportTrans.sUnits.Length == 0)
                {
                    if (strExportTransactionType == "SIP" || strExportTransactionType == "STP" || strExportTransactionType == "SWP")
                    {
                        // Here the optional SIP_REG_DT is folded in with a conditional expression;
                        // the resulting text is the same as in the Append-based variants.
                        strInsertSQLSolo.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + " (AMC_CODE, BROKE_CD, SBBR_CODE, USER_CODE, USR_TXN_NO, APPL_NO, FOLIO_NO, CK_DIG_NO, TRXN_TYPE ,SCH_CODE, FIRST_NAME, JONT_NAME1, JONT_NAME2, ADD1, ADD2, ADD3, CITY, PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,AMOUNT,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC ,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,CUSTOMER_C,CONSENT_TI,DUMMY3,DUMMY4,DUMMY5," + (ExportTrans.REGDate.Length > 0 ? "SIP_REG_DT," : "") + "FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,NEFT_CODE ,RTGS_CODE,EMAIL_ACST,MOBILE_NO,DP_ID,POA_TYPE,TRXN_MODE,TRX_SIG_CO,ADDL_ADD1,ADDL_ADD2,ADDI_ADD3,ADD1_CITY,ADD1_STATE,COUNTRY,ADD1_PIN,NOM2_NAME,NOM2_RELN,NOM3_NAME,NOM3_RELN,CHECK_FLAG,TH_P_PYT, KYC_STATUS,FIRC_STA,SIP_RG_NO,NO_INSTNT,SIP_FRQY ,SIP_SDATE,SIP_EDATE, INMNT_NUM");
                    }
                    else
                    {
                        strInsertSQLSolo.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + " (AMC_CODE, BROKE_CD, SBBR_CODE, USER_CODE, USR_TXN_NO, APPL_NO, FOLIO_NO, CK_DIG_NO, TRXN_TYPE ,SCH_CODE, FIRST_NAME, JONT_NAME1, JONT_NAME2, ADD1, ADD2, ADD3, CITY, PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,AMOUNT,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC ,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,CUSTOMER_C,CONSENT_TI,DUMMY3,DUMMY4,DUMMY5,");
                        if (ExportTrans.REGDate.Length > 0)
                            strInsertSQLSolo.Append("SIP_REG_DT,");
                        strInsertSQLSolo.Append("FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,NEFT_CODE ,RTGS_CODE,EMAIL_ACST,MOBILE_NO,DP_ID,POA_TYPE,TRXN_MODE,TRX_SIG_CO,ADDL_ADD1,ADDL_ADD2,ADDI_ADD3,ADD1_CITY,ADD1_STATE,COUNTRY,ADD1_PIN,NOM2_NAME,NOM2_RELN,NOM3_NAME,NOM3_RELN,CHECK_FLAG,TH_P_PYT, KYC_STATUS,FIRC_STA");
                    } 
                }
                else if (ExportTrans.sAmount.Length == 0)
                {
                    if (strExportTransactionType == "SIP" || strExportTransactionType == "STP" || strExportTransactionType == "SWP")
                    {
                        strInsertSQLSolo.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + " (AMC_CODE, BROKE_CD, SBBR_CODE, USER_CODE, USR_TXN_NO, APPL_NO, FOLIO_NO, CK_DIG_NO, TRXN_TYPE ,SCH_CODE, FIRST_NAME, JONT_NAME1, JONT_NAME2, ADD1, ADD2, ADD3, CITY, PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC ,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,CUSTOMER_C,CONSENT_TI,DUMMY3,DUMMY4,DUMMY5," + (ExportTrans.REGDate.Length > 0 ? "SIP_REG_DT," : "") + "FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,NEFT_CODE ,RTGS_CODE,EMAIL_ACST,MOBILE_NO,DP_ID,POA_TYPE,TRXN_MODE,TRX_SIG_CO,ADDL_ADD1,ADDL_ADD2,ADDI_ADD3,ADD1_CITY,ADD1_STATE,COUNTRY,ADD1_PIN,NOM2_NAME,NOM2_RELN,NOM3_NAME,NOM3_RELN,CHECK_FLAG,TH_P_PYT, KYC_STATUS,FIRC_STA,SIP_RG_NO,NO_INSTNT,SIP_FRQY ,SIP_SDATE,SIP_EDATE, INMNT_NUM");
                    }
                    else
                    {
                        strInsertSQLSolo.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + " (AMC_CODE, BROKE_CD, SBBR_CODE, USER_CODE, USR_TXN_NO, APPL_NO, FOLIO_NO, CK_DIG_NO, TRXN_TYPE ,SCH_CODE, FIRST_NAME, JONT_NAME1, JONT_NAME2, ADD1, ADD2, ADD3, CITY, PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC ,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,CUSTOMER_C,CONSENT_TI,DUMMY3,DUMMY4,DUMMY5,");
                        if (ExportTrans.REGDate.Length > 0)
                            strInsertSQLSolo.Append("SIP_REG_DT,");
                        strInsertSQLSolo.Append("FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,NEFT_CODE ,RTGS_CODE,EMAIL_ACST,MOBILE_NO,DP_ID,POA_TYPE,TRXN_MODE,TRX_SIG_CO,ADDL_ADD1,ADDL_ADD2,ADDI_ADD3,ADD1_CITY,ADD1_STATE,COUNTRY,ADD1_PIN,NOM2_NAME,NOM2_RELN,NOM3_NAME,NOM3_RELN,CHECK_FLAG,TH_P_PYT, KYC_STATUS,FIRC_STA");
                    }
                }
                else
                {
                    if (strExportTransactionType == "SIP" || strExportTransactionType == "STP" || strExportTransactionType == "SWP")
                    {
                        strInsertSQLSolo.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + " (AMC_CODE, BROKE_CD, SBBR_CODE, USER_CODE, USR_TXN_NO, APPL_NO, FOLIO_NO, CK_DIG_NO, TRXN_TYPE ,SCH_CODE, FIRST_NAME, JONT_NAME1, JONT_NAME2, ADD1, ADD2, ADD3, CITY, PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS,AMOUNT,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC ,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,CUSTOMER_C,CONSENT_TI,DUMMY3,DUMMY4,DUMMY5," + (ExportTrans.REGDate.Length > 0 ? "SIP_REG_DT," : "") + "FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,NEFT_CODE ,RTGS_CODE,EMAIL_ACST,MOBILE_NO,DP_ID,POA_TYPE,TRXN_MODE,TRX_SIG_CO,ADDL_ADD1,ADDL_ADD2,ADDI_ADD3,ADD1_CITY,ADD1_STATE,COUNTRY,ADD1_PIN,NOM2_NAME,NOM2_RELN,NOM3_NAME,NOM3_RELN,CHECK_FLAG,TH_P_PYT, KYC_STATUS,FIRC_STA,SIP_RG_NO,NO_INSTNT,SIP_FRQY ,SIP_SDATE,SIP_EDATE, INMNT_NUM");
                    }
                    else
                    {
                        strInsertSQLSolo.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + " (AMC_CODE, BROKE_CD, SBBR_CODE, USER_CODE, USR_TXN_NO, APPL_NO, FOLIO_NO, CK_DIG_NO, TRXN_TYPE ,SCH_CODE, FIRST_NAME, JONT_NAME1, JONT_NAME2, ADD1, ADD2, ADD3, CITY, PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS,AMOUNT,CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,ECS_NO,BANK_CODE,ALT_FOLIO,ALT_BROKER,LOCATION,RED_PY_MEC ,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,CUSTOMER_C,CONSENT_TI,DUMMY3,DUMMY4,DUMMY5,");
                        if (ExportTrans.REGDate.Length > 0)
                            strInsertSQLSolo.Append("SIP_REG_DT,");
                        strInsertSQLSolo.Append("FH_MIN,JH1_MIN,JH2_MIN,GH_MIN,NEFT_CODE ,RTGS_CODE,EMAIL_ACST,MOBILE_NO,DP_ID,POA_TYPE,TRXN_MODE,TRX_SIG_CO,ADDL_ADD1,ADDL_ADD2,ADDI_ADD3,ADD1_CITY,ADD1_STATE,COUNTRY,ADD1_PIN,NOM2_NAME,NOM2_RELN,NOM3_NAME,NOM3_RELN,CHECK_FLAG,TH_P_PYT, KYC_STATUS,FIRC_STA");
                    }
                }
                // IsMinor adds NOM_DOB, NM_MNR_FG and NM_GR_NM, whose values come from NomineeDOB,
                // Nominee_Minor and Nominee_Guardian_Name further down.
                if (ExportTrans.IsMinor)
                {
                    strInsertSQLSolo.Append(",NOM_DOB, NM_MNR_FG, NM_GR_NM");
                }
                // These twelve PAN-exemption columns and the five columns after them are named in
                // every second-layout insert.
                strInsertSQLSolo.Append(",F_HP_EM, JH1_P_EXT, JH2_P_EXT, GR_PN_EXT");
                strInsertSQLSolo.Append(",FRD_EXPCG, JH1_EXTCR, JH2_EXTCR, GRD_EXTCR");
                strInsertSQLSolo.Append(",FH_KEXRNO, JH1_KEXNO, JH2_KEXNO, GRD_EXRNO");
                strInsertSQLSolo.Append(",EUIN_OPT, EUIN, NM_NOTOPTD, SUB_ARN, BNK_PROOF");
                // TO_SCH_CD follows the export type argument, not ExportTrans.TransactionType.
                if (strExportTransactionType == "STP")
                {
                    strInsertSQLSolo.Append(",TO_SCH_CD");
                }
                // Each CKYC column appears only when its reference is not null, empty or
                // whitespace; the four tests are repeated in the same order in the value list.
                if (!string.IsNullOrWhiteSpace(ExportTrans.FirstHolder_CKYCRefNo))
                {
                    strInsertSQLSolo.Append(",FHCKYCREF");
                }
                if (!string.IsNullOrWhiteSpace(ExportTrans.JointHolder1_CKYCRefNo))
                {
                    strInsertSQLSolo.Append(",JH1CKYCREF");
                }
                if (!string.IsNullOrWhiteSpace(ExportTrans.JointHolder2_CKYCRefNo))
                {
                    strInsertSQLSolo.Append(",JH2CKYCREF");
                }
                if (!string.IsNullOrWhiteSpace(ExportTrans.Guardian_CKYCRefNo))
                {
                    strInsertSQLSolo.Append(",GRDCKYCREF");

                }
                // JH1_DOB and JH2_DOB are added together, only for HoldingMode "2" with
                // PurchaseType "F".
                if (ExportTrans.HoldingMode == "2" && ExportTrans.PurchaseType == "F")
                {
                    strInsertSQLSolo.Append(",JH1_DOB, JH2_DOB");

                }
                // GURD_DOB needs both IsMinor and PurchaseType "F"; IsMinor alone adds only the
                // nominee columns.
                if (ExportTrans.IsMinor && ExportTrans.PurchaseType == "F")
                {
                    strInsertSQLSolo.Append(", GURD_DOB");
                }
                // The value list must mirror the column list assembled above, every optional
                // column included, in the same order.
                strInsertSQLSolo.Append(") " + "Values('" + SqlLiteral(ExportTrans.AMCAMCCode) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.BrokerCode) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.SubBrokerCode) + "','" + SqlLiteral(drExportTransaction["sAMCUserCode"].ToString()) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.TransactionSeqNo) + "','" + SqlLiteral(ExportTrans.ApplicationNo) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.FolioNo) + "','" + SqlLiteral(ExportTrans.ChequeDigitNo) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.TransactionType) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.AMCSchemeCode) + "','" + SqlLiteral(ExportTrans.SoloAppName) + "',");
                string safINITAL1 = "";
                if (ExportTrans.JontAppName1.Length > 35)
                    safINITAL1 = ExportTrans.JontAppName1.Substring(0, 35);
                else
                    safINITAL1 = ExportTrans.JontAppName1;

                string safINITAL2 = "";
                if (ExportTrans.JontAppName2.Length > 35)
                    safINITAL2 = ExportTrans.JontAppName2.Substring(0, 35);
                else
                    safINITAL2 = ExportTrans.JontAppName2;
                string sphone = "";
                if (drExportTransaction["sPhoneNo"] != null && drExportTransaction["sPhoneNo"].ToString() != "" && drExportTransaction["sPhoneNo"].ToString() != string.Empty)
                {
                    sphone = GenericBL.GenericMethods.UnCompress((byte[])drExportTransaction["sPhoneNo"]);
                }
                strInsertSQLSolo.Append(" '" + SqlLiteral(safINITAL1) + "','" + SqlLiteral(safINITAL2) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.Address1) + "','" + SqlLiteral(ExportTrans.Address2) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.Address3) + "','" + SqlLiteral(drExportTransaction["sCity"].ToString()) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sPinCode"].ToString()) + "','" + SqlLiteral(sphone) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.TransDate) + "','" + SqlLiteral(ExportTrans.TransTime) + "',");
                // Second-layout numbers are passed as quoted text. Each is appended only when
                // non-empty, matching which of UNITS and AMOUNT the chosen column list contains.
                if (ExportTrans.sUnits.Length != 0)
                {
                    strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.sUnits) + "',");
                }
                if (ExportTrans.sAmount.Length != 0)
                {
                    strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.sAmount) + "',");
                }
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.CloseAccount) + "','" + SqlLiteral(ExportTrans.DOB) + "',");
                string strGuardianName = "";
                if (ExportTrans.GuardianName.Length > 35)
                    strGuardianName = ExportTrans.GuardianName.Substring(0, 35);
                else
                    strGuardianName = ExportTrans.GuardianName;
                string sEmail = "";
                if (drExportTransaction["sEmail"] != null && drExportTransaction["sEmail"].ToString() != "" && drExportTransaction["sEmail"].ToString() != string.Empty)
                {
                    sEmail = GenericBL.GenericMethods.UnCompress((byte[])drExportTransaction["sEmail"]);
                }
                strInsertSQLSolo.Append(" '" + SqlLiteral(strGuardianName) + "','" + SqlLiteral(drExportTransaction["sFirstHolderPANNo"].ToString()) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(sphone) + "','" + SqlLiteral(drExportTransaction["sFax"].ToString()) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sFax"].ToString()) + "','" + SqlLiteral(sEmail) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sAccountNo"].ToString()) + "','" + SqlLiteral(drExportTransaction["sAccountTypeDesc"].ToString()) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.BankName.Trim()) + "','" + SqlLiteral(ExportTrans.BranchName.Trim()) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sBankBranchCity"].ToString()) + "','" + SqlLiteral(ExportTrans.ReinvestFlag) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sHoldingMode"].ToString()) + "','" + SqlLiteral(drExportTransaction["sOccupationCode"].ToString()) + "',");
                // In this layout REMARKS receives the internal reference built earlier, not
                // ExportTrans.Remark.
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sTaxStatus"].ToString()) + "','" + SqlLiteral(strInternalRef) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sState"].ToString()) + "',");
                // For export type "SIP", SUB_TRXN_T is forced to "S"; otherwise SubTransactionType
                // is used.
                if (strExportTransactionType == "SIP")
                {
                    strInsertSQLSolo.Append(" 'S',");
                }
                else
                {
                    strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.SubTransactionType) + "',");
                }
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.DIVPYMEC) + "','" + SqlLiteral(ExportTrans.ECSNO) + "','" + SqlLiteral(ExportTrans.BANKCODE) + "','" + SqlLiteral(ExportTrans.AltFolio) + "','" + SqlLiteral(ExportTrans.AltBrpkerCode) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sLocationCode"].ToString()) + "','" + SqlLiteral(ExportTrans.REDPYMEC) + "',");
                // PRICING is recomputed for every second-layout row and stored back on
                // ExportTrans. It is "H" only for a "LIQUID" head plan with type "P", which
                // includes rows renamed from "SIP", and "F" for everything else.
                if(ExportTrans.HeadPlanCode=="LIQUID" && ExportTrans.TransactionType=="P")
                {
                    ExportTrans.Pricing = "H";
                }
                else
                {
                    ExportTrans.Pricing = "F";
                }
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.Pricing) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sSecondHolderPANNo"].ToString()) + "','" + SqlLiteral(drExportTransaction["sThirdHolderPANNo"].ToString()) + "',");
                string strNomineeName = "";
                if (ExportTrans.NomineeName.Length > 70)
                    strNomineeName = ExportTrans.NomineeName.Substring(0, 70);
                else
                    strNomineeName = ExportTrans.NomineeName;
                strInsertSQLSolo.Append(" '" + SqlLiteral(strNomineeName) + "','" + SqlLiteral(ExportTrans.NomineeRelation) + "',");
                // GUARDIAN_P, INSTRMNO and an empty UINNO.
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.GuardianPAN) + "','" + SqlLiteral(ExportTrans.INSTRMNo) + "','" + string.Empty + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sFirstHolderValidPAN"].ToString()) + "','" + SqlLiteral(drExportTransaction["sGuardianValidPAN"].ToString()) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sSecondHolderValidPAN"].ToString()) + "','" + SqlLiteral(drExportTransaction["sThirdHolderValidPAN"].ToString()) + "',");
                // Five empty values for CUSTOMER_C, CONSENT_TI, DUMMY3, DUMMY4 and DUMMY5.
                strInsertSQLSolo.Append(" '','','','','',");
                // Mirrors the conditional SIP_REG_DT column, which sits between DUMMY5 and FH_MIN.
                if (ExportTrans.REGDate.Length > 0)
                {
                    strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.REGDate) + "',");
                }
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sFirstHolderMIN"].ToString()) + "','" + SqlLiteral(drExportTransaction["sSecondHolderMIN"].ToString()) + "',");
                strInsertSQLSolo.Append(" '" + SqlLiteral(drExportTransaction["sThirdHolderMIN"].ToString()) + "','" + SqlLiteral(drExportTransaction["sGuardianMIN"].ToString()) + "',");

                string PhoneNo = string.Empty;
                if (ExportTrans.Mobile != null)
                {
                    if (ExportTrans.Mobile.Length > 11)
                    {
                        PhoneNo = ExportTrans.Mobile.Substring(0, 11);
                    }
                    else
                    {
                        PhoneNo = ExportTrans.Mobile;
                    }
                }
                // NEFT_CODE and RTGS_CODE come from NEFTNO and RTGSNO. EMAIL_ACST is fixed "P",
                // MOBILE_NO takes the cut mobile, DP_ID is empty, POA_TYPE comes from
                // configuration and TRXN_MODE is fixed "W". The next append supplies TRX_SIG_CO as
                // "Y".
                strInsertSQLSolo.Append(" '" + SqlLiteral(ExportTrans.NEFTNO) + "','" + SqlLiteral(ExportTrans.RTGSNO) + "','P','" + SqlLiteral(PhoneNo) + "',''," +
                    "'" + SqlLiteral(LORVETRO.GenericBL.MFConfigManager.MF_POA_TYPE) + "','W',");
                strInsertSQLSolo.Append(" 'Y',");
                string strNRI = ExportTrans.NRIClient == true ? "Y" : "N";
                int iLenALtState = ExportTrans.AlternateState.Length;
                int iLenALtCity = ExportTrans.AlternateCity.Length;
                string addALERENAME = ExportTrans.AlternateCity + " " + ExportTrans.AlternateState;
                string AltCityState = "";
                if (addALERENAME.Length > 35)
                {
                    AltCityState = addALERENAME.Substring(0, 35);
                }
                else
                {
                    AltCityState = addALERENAME;
                }
                // As in the first layout, the state is merged into the city value and ADD1_STATE
                // is written blank.
                ExportTrans.AlternateState = "";
                strInsertSQLSolo.Append("'" + SqlLiteral(ExportTrans.AlternateAddress1) + "','" + SqlLiteral(ExportTrans.AlternateAddress2) + "','" + SqlLiteral(ExportTrans.AlternateAddress3) + "',");
                strInsertSQLSolo.Append("'" + SqlLiteral(AltCityState) + "','" + SqlLiteral(ExportTrans.AlternateState) + "','" + SqlLiteral(ExportTrans.AlternateCountry) + "','" + SqlLiteral(ExportTrans.AlternatePincode) + "',");
                // For periodic export types, SIP_RG_NO, NO_INSTNT, SIP_FRQY, SIP_SDATE, SIP_EDATE
                // and INMNT_NUM follow FIRC_STA. SIP_SDATE receives REGDate, and SIP_FRQY the code
                // the MFCommonMethods frequency helper returns for FrequencyVal.
                if (strExportTransactionType == "SIP" || strExportTransactionType == "STP" || strExportTransactionType == "SWP")
                {
                    strInsertSQLSolo.Append("'','','','','" + strNRI + "','" + SqlLiteral(ExportTrans.ThirdPartyPayment) + "','" + SqlLiteral(ExportTrans.KYC) + "','" + SqlLiteral(ExportTrans.FIRC) + "','" + SqlLiteral(ExportTrans.SIPRefNo) + "','" + SqlLiteral(ExportTrans.NoOfInstalments) + "','" + SqlLiteral(MFCommonMethods.GetFrequencyValueforCAMS(ExportTrans.FrequencyVal)) + "','" + SqlLiteral(ExportTrans.REGDate) + "','" + SqlLiteral(ExportTrans.EndDate) + "','" + SqlLiteral(ExportTrans.InstalmentId) + "'");
                }
                else
                {
                    strInsertSQLSolo.Append("'','','','','" + strNRI + "','" + SqlLiteral(ExportTrans.ThirdPartyPayment) + "','" + SqlLiteral(ExportTrans.KYC) + "','" + SqlLiteral(ExportTrans.FIRC) + "'");
                }
                // Same IsMinor test as in the column list, so the three nominee values appear
                // exactly when their columns do.
                if (ExportTrans.IsMinor)
                {
                    strInsertSQLSolo.Append(",'" + SqlLiteral(ExportTrans.NomineeDOB) + "','" + SqlLiteral(ExportTrans.Nominee_Minor) + "','" + SqlLiteral(ExportTrans.Nominee_Guardian_Name) + "'");
                }
                strInsertSQLSolo.Append(",'" + SqlLiteral(ExportTrans.FirstHolder_PAN_Exempt) + "','" + SqlLiteral(ExportTrans.JointHolder1_PAN_Exempt) + "','" + SqlLiteral(ExportTrans.JointHolder2_PAN_Exempt) + "','" + SqlLiteral(ExportTrans.Guardian_PAN_Exempt) + "'");//F_HP_EM, JH1_P_EXT, JH2_P_EXT, GR_PN_EXT
                strInsertSQLSolo.Append(",'" + SqlLiteral(ExportTrans.FirstHolder_Exempt_Category) + "','" + SqlLiteral(ExportTrans.JointHolder1_Exempt_Category) + "','" + SqlLiteral(ExportTrans.JointHolder2_Exempt_Category) + "','" + SqlLiteral(ExportTrans.Guardian_Exempt_Category) + "'");//FRD_EXPCG, JH1_EXTCR, JH2_EXTCR, GRD_EXTCR 
                strInsertSQLSolo.Append(",'" + SqlLiteral(ExportTrans.FirstHolder_Exempt_ReferenceNo) + "','" + SqlLiteral(ExportTrans.JointHolder1_Exempt_ReferenceNo) + "','" + SqlLiteral(ExportTrans.JointHolder2_Exempt_ReferenceNo) + "','" + SqlLiteral(ExportTrans.Guardian_Exempt_ReferenceNo) + "'");//FH_KEXRNO, JH1_KEXNO, JH2_KEXNO, GRD_EXRNO
                strInsertSQLSolo.Append(",'" + SqlLiteral(ExportTrans.EUIN_Opted) + "','" + SqlLiteral(ExportTrans.EUIN) + "'");
                // NM_NOTOPTD is fixed "N", SUB_ARN repeats SubBrokerCode (also written to
                // SBBR_CODE), and BNK_PROOF comes from strBank_Mandate_Proof_Submitted.
                strInsertSQLSolo.Append(",'N','" + SqlLiteral(ExportTrans.SubBrokerCode) + "','" + SqlLiteral(ExportTrans.strBank_Mandate_Proof_Submitted) + "'");
                // InAMCSchemeCode goes into TO_SCH_CD, which is char(5).
                if (strExportTransactionType == "STP")
                {
                    strInsertSQLSolo.Append(",'" + SqlLiteral(ExportTrans.InAMCSchemeCode) + "'");
                }
                // Each reference is written as it stands, only when its column was added under the
                // same test above.
                if (!string.IsNullOrWhiteSpace(ExportTrans.FirstHolder_CKYCRefNo))
                {
                    strInsertSQLSolo.Append(",'" + SqlLiteral(ExportTrans.FirstHolder_CKYCRefNo) + "'");
                }
                if (!string.IsNullOrWhiteSpace(ExportTrans.JointHolder1_CKYCRefNo))
                {
                    strInsertSQLSolo.Append(",'" + SqlLiteral(ExportTrans.JointHolder1_CKYCRefNo) + "'");

                }
                if (!string.IsNullOrWhiteSpace(ExportTrans.JointHolder2_CKYCRefNo))
                {
                    strInsertSQLSolo.Append(",'" + SqlLiteral(ExportTrans.JointHolder2_CKYCRefNo) + "'");

                }
                if (!string.IsNullOrWhiteSpace(ExportTrans.Guardian_CKYCRefNo))
                {
                    strInsertSQLSolo.Append(",'" + SqlLiteral(ExportTrans.Guardian_CKYCRefNo) + "'");

                }
                // Uses the same condition as the JH1_DOB and JH2_DOB columns. These two DOB values
                // are written as they stand, without the MM/dd/yyyy conversion applied to DOB.
                if (ExportTrans.HoldingMode == "2" && ExportTrans.PurchaseType == "F")
                {
                    strInsertSQLSolo.Append(",'" + SqlLiteral(ExportTrans.JointHolder1_DOB) + "','" + SqlLiteral(ExportTrans.JointHolder2_DOB) + "'");

                }
                if (ExportTrans.IsMinor && ExportTrans.PurchaseType == "F")
                {
                    strInsertSQLSolo.Append(",'" + SqlLiteral(ExportTrans.GuardianDOB) + "'");

                }
                // Closes the VALUES list.
                strInsertSQLSolo.Append(")");
            }
            // When the ErrorLogging app setting is "ON", the complete INSERT text is written
            // through ErrorLog.WriteLog before it runs, so a statement that then fails is already
            // in the log.
            if (System.Configuration.ConfigurationManager.AppSettings["ErrorLogging"] == "ON")
            {
                LORVETRO.GenericBL.ErrorLog.WriteLog("RTAFranklin", "InsertTransaction", strInsertSQLSolo.ToString());
            }
            // Reuses the command and connection from CreateExportFiles; the connection is not
            // opened here.
            cmdExportData.CommandText = strInsertSQLSolo.ToString();
            cmdExportData.Connection = conExport;
            // Counted before execution. If ExecuteNonQuery throws, the exception leaves the method
            // and this response object is never returned.
            objExportResponse.TotalRecords++;



            cmdExportData.ExecuteNonQuery();

            // Status value passed to stp_MFUpdateOrderStatus for each written order.
            int nStatus = 2;
            //Updation in the database for the orders written
            if (dbMutualFund == null)
            {
                // Created on first use from strMFConnectionString and kept in the inherited field,
                // so later calls on this instance reuse it.
                dbMutualFund = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(strMFConnectionString);
            }
            // The procedure receives the row's nTransactionNo, the status, AdminId and ExportId as
            // positional parameter values. A result above zero counts as success and triggers the
            // fund row; zero leaves the row in the export file but uncounted.
            if (dbMutualFund.ExecuteNonQuery("stp_MFUpdateOrderStatus", drExportTransaction["nTransactionNo"].ToString(), nStatus, ExportTrans.AdminId, ExportTrans.ExportId) > 0)
            {
                StringBuilder sbFundInsertSQL = new StringBuilder();
                if (ExportTrans.TransactionType == "P" || ExportTrans.TransactionType == "SIP")
                {
                    // A purchase with no amount, such as one given only in units, gets "0.00" in
                    // the fund AMOUNT column, and sAmount keeps "0.00" on ExportTrans afterwards.
                    if (ExportTrans.sAmount.Length == 0)
                        ExportTrans.sAmount = "0.00";
                    // The fund table is named by FundFileName alone, in brackets, so it resolves
                    // against the folder of conFundExport; the main insert uses the full path
                    // instead.
                    sbFundInsertSQL.Append("INSERT INTO [" + FundFileName + "](AMC_CODE,BANKACNO,SCH_CODE,FOLIO_NO,TXN_NO,TRXN_DATE,AMOUNT,FirstHolderName" + ") Values('" + SqlLiteral(ExportTrans.AMCAMCCode) + "',");
                    sbFundInsertSQL.Append(" '" + SqlLiteral(drExportTransaction["sSchemeBankAccountNo"].ToString()) + "','" + SqlLiteral(ExportTrans.AMCSchemeCode) + "',");
                    // FOLIO_NO receives the row's sClientAccountNo, not ExportTrans.FolioNo.
                    sbFundInsertSQL.Append(" '" + SqlLiteral(drExportTransaction["sClientAccountNo"].ToString()) + "','" + SqlLiteral(ExportTrans.TransactionSeqNo) + "',");
                    sbFundInsertSQL.Append(" '" + SqlLiteral(ExportTrans.TransDate) + "','" + SqlLiteral(ExportTrans.sAmount) + "','" + SqlLiteral(ExportTrans.SoloAppName) + "')");
                    cmdFundExportData.CommandText = sbFundInsertSQL.ToString();
                    cmdFundExportData.Connection = conFundExport;
                    // Runs on the fund connection opened in CreateExportFiles.
                    cmdFundExportData.ExecuteNonQuery();
                }
                // Incremented whether or not a fund row was written; it depends only on the status
                // update.
                objExportResponse.SucessRecords++;
            }
            // Each call handles one row, so the counts returned are for this row alone.
            return objExportResponse;
        }

        /// <summary>
        /// Returns the text of a value with single quotes doubled, for use inside a quoted SQL literal
        /// </summary>
        private static string SqlLiteral(object value)
        {
            // Convert.ToString gives "" for null and for DBNull, and each single quote is doubled:
            // "it's" becomes "it''s", so the quote stays inside the SQL literal. Only quoted text
            // values pass through here; the unquoted numbers in the first layout are appended
            // directly.
            return (Convert.ToString(value) ?? string.Empty).Replace("'", "''");
        }
    }
}
