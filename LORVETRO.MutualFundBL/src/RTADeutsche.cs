/*
 * Writes mutual fund transactions for export into dBASE files through the Jet OLE DB provider, one
 * row per transaction, then marks each row as exported in the main database. CreateExportFiles
 * must run first. It opens conExport and, for P or SIP exports, conFundExport, creates the tables,
 * and leaves both connections open for InsertTransaction to reuse. InsertTransaction reads its
 * values from the shared ExportTrans object and the passed DataRow, and normalises dates, codes
 * and amounts. It then builds an INSERT whose column list and value list grow or shrink together,
 * runs it, calls stp_MFUpdateOrderStatus and, for P rows, adds a matching row to the fund file.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Data;
using System.Globalization;
using LORVETRO.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Configuration;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// The connections, commands, file paths, file names and dbMutualFund used here are not
    /// declared in this class; they come from the RTA base, so their values are set outside this
    /// file.
    /// </summary>
    public class RTADeutsche : RTA
    {
        public RTADeutsche()
        {
            // ExportTrans is created once per instance and changed by InsertTransaction on every
            // call, so fields that method does not reassign keep the values set before the call.
            ExportTrans = new ExportTransaction();
        }

        #region CreateExportFiles
        /// <summary>
        /// Creates the dBASE table at DBFFilePath and, for export type P or SIP, a second table at
        /// FundFilePath. Returns true whenever no exception is thrown.
        /// </summary>
        protected override bool CreateExportFiles(string strAMCCode, string strExportTransactionType, DataTable dtTransList)
        {

            conExport = new OleDbConnection();
            cmdExportData = new OleDbCommand();
            // Jet's dBASE driver treats the folder in Data Source as the database and each .dbf
            // file in it as a table, so DBFFilePath names a directory and DBFFileName becomes the
            // table name.
            string strConnection = "Provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + DBFFilePath + ";" + "Extended Properties=\"DBASE 5.0;\";";
            // These column widths are the reason InsertTransaction cuts joint names and the
            // guardian name to 35 characters, the nominee name to 70 and the mobile number to 15.
            // Changing a width here means changing the matching cut there.
            string strCreateExportFile = "Create Table " + DBFFileName + " (AMC_CODE char(3),BROKE_CD char(20),SBBR_CODE char(15),USER_CODE char(10),USR_TXN_NO char(10),APPL_NO char(20),FOLIO_NO char(10),CK_DIG_NO char(2),TRXN_TYPE char(7),SCH_CODE char(5),FIRST_NAME char(70),JONT_NAME1 char(35),JONT_NAME2 char(35),ADD1 char(40),ADD2 char(40),ADD3 char(40),CITY char(35),PINCODE char(15),PHONE_OFF char(35), TRXN_DATE date,TRXN_TIME char(20),UNITS Numeric(20,4),AMOUNT Numeric(20,4),CLOS_AC_CH char(1),DOB date,GUARDIAN char(35),TAX_NUMBER char(40),PHONE_RES char(35),FAX_OFF char(35),FAX_RES char(35),EMAIL char(50),ACCT_NO char(40),ACCT_TYPE char(5),BANK_NAME char(40),BR_NAME char(40),BANK_CITY char(35),REINV_TAG char(1),HOLD_NATUR char(2),OCC_CODE char(2),TAX_STATUS char(2),REMARKS char(200),STATE char(2),SUB_TRXN_T char(6),DIV_PY_MEC char(7),ECS_NO numeric(9),BANK_CODE char(40),ALT_FOLIO char(40),ALT_BROKER char(20),LOCATION char(10),RED_PY_MEC char(7),PRICING char(10),PAN_2_HLDR char(10),PAN_3_HLDR char(10),NOM_NAME char(70),NOM_RELAT char(40),GUARDIAN_P char(45),INSTRM_NO char(15),UIN_NO char(15),VALID_PAN char(1),G_VALID_PAN char(1),JH1_VALID_PAN char(1),JH2_VALID_PAN char(1),FORM_60_61_RECD char(1),JH1_F60_61_RECD char(1),JH2_F60_61_RECD char(1),G_F60_61_RECD char(1),G_SIP_CODE char(1),REG_DATE char(15),FH_MIN numeric(10),JH1_MIN numeric(10),JH2_MIN numeric(10),GH_MIN numeric(10),NEFT_CODE char(11), RTGS_CODE char(11), EMAIL_ACST char(1), MOBILE_NO char(15), DP_ID char(16), POA_type char(1),Trxn_Mode char(1), Trxn_Sign_Confn char(1))";

            conExport.ConnectionString = strConnection;
            this.cmdExportData.CommandText = strCreateExportFile;
            this.cmdExportData.Connection = conExport;

            // The connection is not closed when this method returns; InsertTransaction runs every
            // row insert on it through cmdExportData.
            conExport.Open();
            this.cmdExportData.ExecuteNonQuery();


            // The fund file and conFundExport are set up only for these two export types;
            // InsertTransaction writes fund rows through that connection.
            if (strExportTransactionType == "P" || strExportTransactionType == "SIP")
            {
                conFundExport = new OleDbConnection();
                cmdFundExportData = new OleDbCommand();
                strConnection = "Provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + FundFilePath + ";" + "Extended Properties=\"DBASE 5.0;\";";

                conFundExport.ConnectionString = strConnection;
                conFundExport.Open();
                // The fund table holds one summary row per purchase: AMC code, scheme bank
                // account, scheme, folio, transaction number, date, amount and first holder name.
                string strCreateFundExportFile = "Create Table " + FundFileName + " (AMC_CODE char(15),BANKACNO char(50),SCH_CODE char(15),FOLIO_NO char(20),TXN_NO char(15),TRXN_DATE date,AMOUNT numeric(25,2),FirstHolderName char(70))";
                this.cmdFundExportData.CommandText = strCreateFundExportFile;
                this.cmdFundExportData.Connection = conFundExport;
                this.cmdFundExportData.ExecuteNonQuery();
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Makes a value fit inside a single-quoted SQL literal by doubling each apostrophe, so
        /// O'Neil becomes O''Neil. Null gives an empty string, so the literal becomes ''.
        /// </summary>
        private static string EscapeSqlValue(string strValue)
        {
            if (strValue == null)
            {
                return "";
            }
            return strValue.Replace("'", "''");
        }

        /// <summary>
        /// Rewrites numeric text in invariant form so the SQL always uses a dot as decimal
        /// separator, whatever the thread culture; "0012.50" gives "12.50". decimal.Parse throws
        /// FormatException for non-numeric text. Float style allows spaces, a sign, a point and an
        /// exponent but no thousands separator, so "1,000" throws.
        /// </summary>
        private static string FormatSqlNumber(string strValue)
        {
            return decimal.Parse(strValue, NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Inserts one transaction into the export table and marks it as exported
        /// </summary>
        /// <param name="drExportTransaction">Row holding the transaction details</param>
        #region InsertTransaction
        protected override GenericResponse InsertTransaction(string strAMCCode, DataRow drExportTransaction, string strMFConnectionString, string strExportTransactionType)
        {
            // TotalRecords becomes 1 just before the insert runs. SucessRecords becomes 1 only if
            // the status update reports affected rows.
            GenericResponse stResponse = new GenericResponse();
            if (!string.IsNullOrEmpty(ExportTrans.DOB))
            {
                // DOB arrives as text in ExportTrans. It is parsed by
                // MFCommonMethods.ConvertToDateTime and rewritten as dd/MM/yyyy, so day 5 of month
                // 3 becomes 05/03/yyyy.
                ExportTrans.DOB = MFCommonMethods.ConvertToDateTime(ExportTrans.DOB).ToString("dd/MM/yyyy");
            }
            // The first day of 1900 is treated as no date. Both the compact 01011900 form and the
            // reformatted one are blanked, so DOB goes out as ''.
            if (ExportTrans.DOB == "01011900" || ExportTrans.DOB == "01/01/1900")
            {
                ExportTrans.DOB = "";
            }

            // With the MF_EXPORT_TRANSACTION_DATE setting ON, the row's own timestamp is exported.
            // With any other value, the current date and time of the export run are used instead.
            if (MFConfigManager.MF_EXPORT_TRANSACTION_DATE == "ON")
            {
                // Date and time both come from the one dtTransactionDateTime cell and are split by
                // format: a value at 14:05:09 gives TRXN_TIME 14:05:09 and TRXN_DATE its day as
                // dd/MM/yyyy.
                ExportTrans.TransDate = drExportTransaction["dtTransactionDateTime"].ToString().Trim();
                ExportTrans.TransTime = drExportTransaction["dtTransactionDateTime"].ToString().Trim();

                ExportTrans.TransDate = Convert.ToDateTime(ExportTrans.TransDate).ToString("dd/MM/yyyy");
                ExportTrans.TransTime = Convert.ToDateTime(ExportTrans.TransTime).ToString("HH:mm:ss");
            }
            else
            {
                ExportTrans.TransDate = System.DateTime.Today.ToString("dd/MM/yyyy");
                ExportTrans.TransTime = System.DateTime.Now.ToString("HH:mm:ss");
            }
            // The same 1900 rule as for DOB applies here. Only TransDate is blanked; TransTime
            // keeps its value.
            if (ExportTrans.TransDate == "01/01/1900")
            {
                ExportTrans.TransDate = "";
            }


            // This test uses the original codes, so it must stay before the SIP, SWP, TI and TO
            // conversions further down. After conversion these codes would no longer match and
            // REG_DATE would not be filled.
            if (ExportTrans.TransactionType == "SIP" || ExportTrans.TransactionType == "SWP" || ExportTrans.TransactionType == "STP"
                || ExportTrans.TransactionType == "TI" || ExportTrans.TransactionType == "TO")
            {
                // dtStartDate becomes REG_DATE and nBaseTransactionNo becomes SIPRefNo. A 1900
                // start date is blanked, and an empty REGDate later drops the REG_DATE column from
                // the insert.
                ExportTrans.REGDate = drExportTransaction["dtStartDate"].ToString().Trim();

                ExportTrans.SIPRefNo = drExportTransaction["nBaseTransactionNo"].ToString().Trim();
                if (!string.IsNullOrEmpty(ExportTrans.REGDate.Trim()))
                {
                    ExportTrans.REGDate = Convert.ToDateTime(ExportTrans.REGDate).ToString("dd/MM/yyyy");
                }
                if (ExportTrans.REGDate == "01/01/1900")
                {
                    ExportTrans.REGDate = "";
                }
            }
            // When sUSERCAMSPAYMEC is AM, REDPYMEC and DIVPYMEC both take sAMCPayoutCode; for any
            // other value both become CHEQUE.
            if (Convert.ToString(drExportTransaction["sUSERCAMSPAYMEC"]).Trim() == "AM")
            {
                ExportTrans.REDPYMEC = Convert.ToString(drExportTransaction["sAMCPayoutCode"]).Trim();
                ExportTrans.DIVPYMEC = Convert.ToString(drExportTransaction["sAMCPayoutCode"]).Trim();
            }
            else
            {
                ExportTrans.REDPYMEC = "CHEQUE";
                ExportTrans.DIVPYMEC = "CHEQUE";
            }
            // These checks cover an AM row whose sAMCPayoutCode is blank, so RED_PY_MEC and
            // DIV_PY_MEC are never written empty.
            if (string.IsNullOrEmpty(ExportTrans.REDPYMEC))
            {
                ExportTrans.REDPYMEC = "CHEQUE";
            }
            if (string.IsNullOrEmpty(ExportTrans.DIVPYMEC))
            {
                ExportTrans.DIVPYMEC = "CHEQUE";
            }
            // Codes are translated to the ones written in TRXN_TYPE: SIP becomes P and SWP becomes
            // R. STP and any other code not named here pass through unchanged.
            if (ExportTrans.TransactionType == "SIP")
            {
                ExportTrans.TransactionType = "P";
            }
            else if (ExportTrans.TransactionType == "SWP")
            {
                ExportTrans.TransactionType = "R";
            }
            if (ExportTrans.TransactionType == "TI")
            {
                // For TI rows, USR_TXN_NO is not the row's own sequence number. It is replaced by
                // what GetExportSTPInDetails returns for nBaseTransactionNo, the TO side and the
                // current InstalmentId.
                ExportTrans.TransactionType = "SI";
                ExportTrans.TransactionSeqNo = drExportTransaction["nBaseTransactionNo"].ToString().Trim();
                ExportTrans.TransactionSeqNo = TransactionDetails.GetExportSTPInDetails(ExportTrans.TransactionSeqNo, "TO", ExportTrans.InstalmentId, strMFConnectionString);
            }
            else if (ExportTrans.TransactionType == "TO")
            {
                ExportTrans.TransactionType = "SO";
            }

            // Units are rounded to four places, so 12.345678 becomes 12.3457. Units or amount of
            // zero or less become empty, which leaves their column out of the insert. Text that
            // does not parse as a number is left as it is.
            double dblUnits = 0;
            double dblAmount = 0;

            if (Double.TryParse(ExportTrans.sUnits, out dblUnits))
            {
                dblUnits = Math.Round(dblUnits, 4);
                ExportTrans.sUnits = dblUnits.ToString("0.0000");
                if (dblUnits <= 0)
                {
                    ExportTrans.sUnits = "";
                }
            }
            // Amount is not rounded here; its text is only reformatted later by FormatSqlNumber.
            if (Double.TryParse(ExportTrans.sAmount, out dblAmount))
            {
                if (dblAmount <= 0)
                {
                    ExportTrans.sAmount = "";
                }
            }

            // NomineeRelation is emptied when there is no nominee name, so NOM_RELAT is never
            // filled without NOM_NAME. KYCFlag becomes N unless its trimmed upper-case form is Y.
            ExportTrans.NomineeRelation = drExportTransaction["sNomineeRelation"].ToString();
            ExportTrans.KYCFlag = drExportTransaction["sKYC"].ToString();
            if (ExportTrans.NomineeName.Length == 0)
            {
                ExportTrans.NomineeRelation = "";
            }
            if (ExportTrans.KYCFlag.ToUpper().Trim() != "Y")
            {
                ExportTrans.KYCFlag = "N";
            }

            // The statement is built in two halves that must line up one to one. Each column added
            // conditionally to the list has a value added under the same condition further down:
            // UNITS/AMOUNT, ECS_NO, ALT_FOLIO, REG_DATE and the four MIN fields. Adding or moving
            // a column means changing both halves in the same order.
            StringBuilder strInsertExportTransaction = new StringBuilder();

            // There are four column lists, one for each mix of units and amount. For example,
            // units 10.5000 with an empty amount takes the third branch: the list carries UNITS
            // only, and the units-only value branch appends 10.5000.
            if (ExportTrans.sUnits.Length == 0 && ExportTrans.sAmount.Length == 0)
            {
                // The target is written as the full path DBFFilePath\DBFFileName rather than the
                // bare table name.
                strInsertExportTransaction.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "" +
                "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME," +
                "JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,");
            }
            else if (ExportTrans.sUnits.Length == 0)
            {
                strInsertExportTransaction.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "" +
                "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME," +
                "JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,AMOUNT,");
            }
            else if (ExportTrans.sAmount.Length == 0)
            {
                strInsertExportTransaction.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "" +
                "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME," +
                "JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS,");
            }
            else
            {
                strInsertExportTransaction.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "" +
                   "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME," +
                   "JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS,AMOUNT,");
            }
            strInsertExportTransaction.Append("CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES," +
                "EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR," +
                "OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T," +
                "DIV_PY_MEC,");
            // ECS_NO is numeric, so it is listed only when a value exists; FormatSqlNumber would
            // throw on an empty string.
            if (ExportTrans.ECSNO.Length > 0)
            {
                strInsertExportTransaction.Append("ECS_NO,");
            }
            strInsertExportTransaction.Append("BANK_CODE,");
            if (ExportTrans.AltFolio.Trim().Length > 0)
            {
                strInsertExportTransaction.Append("ALT_FOLIO,");
            }

            // G_SIP_CODE ends without a trailing comma, so each optional column after it brings
            // its own leading comma.
            strInsertExportTransaction.Append("ALT_BROKER,LOCATION,RED_PY_MEC,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRM_NO," +
                "UIN_NO,VALID_PAN,G_VALID_PAN,JH1_VALID_PAN,JH2_VALID_PAN,FORM_60_61_RECD,JH1_F60_61_RECD,JH2_F60_61_RECD,G_F60_61_RECD,G_SIP_CODE");
            if (ExportTrans.REGDate.Length > 0)
            {
                strInsertExportTransaction.Append(",REG_DATE");
            }
            if (ExportTrans.FirstHolderMIN.Trim().Length > 0)
            {
                strInsertExportTransaction.Append(",FH_MIN");
            }
            if (ExportTrans.SecondHolderMIN.Trim().Length > 0)
            {
                strInsertExportTransaction.Append(",JH1_MIN");
            }
            if (ExportTrans.ThirdHolderMIN.Trim().Length > 0)
            {
                strInsertExportTransaction.Append(",JH2_MIN");
            }
            if (ExportTrans.GuradianMIN.Trim().Length > 0)
            {
                strInsertExportTransaction.Append(",GH_MIN");
            }
            // These eight columns always close the list and are matched by the final value block.
            strInsertExportTransaction.Append(",NEFT_CODE, RTGS_CODE, EMAIL_ACST, MOBILE_NO, DP_ID, POA_type,Trxn_Mode, Trxn_Sign_Confn");
            // Values follow in column order. Each text value passes through EscapeSqlValue before
            // it is wrapped in quotes.
            strInsertExportTransaction.Append(") Values('" + EscapeSqlValue(ExportTrans.AMCAMCCode) + "',");
            strInsertExportTransaction.Append(" '" + EscapeSqlValue(ExportTrans.BrokerCode) + "',");
            strInsertExportTransaction.Append(" '" + EscapeSqlValue(ExportTrans.SubBrokerCode) + "'," +
                "'" + EscapeSqlValue(drExportTransaction["sAMCUserCode"].ToString()) + "',");
            strInsertExportTransaction.Append(" '" + EscapeSqlValue(ExportTrans.TransactionSeqNo) + "','" + EscapeSqlValue(ExportTrans.ApplicationNo) + "',");
            strInsertExportTransaction.Append(" '" + EscapeSqlValue(ExportTrans.FolioNo) + "','" + EscapeSqlValue(ExportTrans.ChequeDigitNo) + "',");
            strInsertExportTransaction.Append(" '" + EscapeSqlValue(ExportTrans.TransactionType) + "',");
            strInsertExportTransaction.Append(" '" + EscapeSqlValue(ExportTrans.AMCSchemeCode) + "'" +
                ",'" + EscapeSqlValue(ExportTrans.SoloAppName) + "',");
            // Cut to 35 characters to fit JONT_NAME1 and JONT_NAME2, which are char(35).
            string strJontAppName1 = "";
            if (ExportTrans.JontAppName1.Length > 35)
            {
                strJontAppName1 = ExportTrans.JontAppName1.Substring(0, 35);
            }
            else
            {
                strJontAppName1 = ExportTrans.JontAppName1;
            }

            string strJointAppName2 = "";
            if (ExportTrans.JontAppName2.Length > 35)
            {
                strJointAppName2 = ExportTrans.JontAppName2.Substring(0, 35);
            }
            else
            {
                strJointAppName2 = ExportTrans.JontAppName2;
            }
            string strPhoneNo = "";
            // Phone, email and mobile are stored compressed and are read through
            // GenericMethods.UnCompress. A DBNull cell gives "" from ToString, so the cast to
            // byte[] runs only on a filled cell.
            if (drExportTransaction["sPhoneNo"] != null && drExportTransaction["sPhoneNo"].ToString() != "" && drExportTransaction["sPhoneNo"].ToString() != string.Empty)
            {
                strPhoneNo = GenericMethods.UnCompress((byte[])drExportTransaction["sPhoneNo"]);
            }
            strInsertExportTransaction.Append(" '" + EscapeSqlValue(strJontAppName1) + "','" + EscapeSqlValue(strJointAppName2) + "',");
            strInsertExportTransaction.Append(" '" + EscapeSqlValue(ExportTrans.Address1) + "','" + EscapeSqlValue(ExportTrans.Address2) + "'," +
                "'" + EscapeSqlValue(ExportTrans.Address3) + "','" + EscapeSqlValue(drExportTransaction["sCity"].ToString()) + "'," +
                "'" + EscapeSqlValue(drExportTransaction["sPinCode"].ToString()) + "',");
            // The decompressed phone number fills PHONE_OFF here and PHONE_RES again further down.
            strInsertExportTransaction.Append("'" + EscapeSqlValue(strPhoneNo) + "',");
            strInsertExportTransaction.Append("'" + EscapeSqlValue(ExportTrans.TransDate) + "','" + EscapeSqlValue(ExportTrans.TransTime) + "',");
            // This mirrors the column branches: units then amount, units alone, or amount alone,
            // each followed by a comma. With both empty nothing is written, matching a list with
            // neither column.
            if (ExportTrans.sUnits.Length > 0 && ExportTrans.sAmount.Length > 0)
            {
                strInsertExportTransaction.Append(" " + FormatSqlNumber(ExportTrans.sUnits) + "," + FormatSqlNumber(ExportTrans.sAmount));
                strInsertExportTransaction.Append(",");
            }
            else if (ExportTrans.sUnits.Length > 0)
            {
                strInsertExportTransaction.Append(FormatSqlNumber(ExportTrans.sUnits) + ",");
            }
            else if (ExportTrans.sAmount.Length > 0)
            {
                strInsertExportTransaction.Append(FormatSqlNumber(ExportTrans.sAmount) + ",");
            }
            // DOB is already dd/MM/yyyy or empty from the start of the method.
            strInsertExportTransaction.Append(" '" + EscapeSqlValue(ExportTrans.CloseAccount) + "'," +
                "'" + EscapeSqlValue(ExportTrans.DOB) + "',");

            // Cut to 35 characters to match GUARDIAN char(35).
            string strGuardianName = "";
            if (ExportTrans.GuardianName.Length > 35)
            {
                strGuardianName = ExportTrans.GuardianName.Substring(0, 35);
            }
            else
            {
                strGuardianName = ExportTrans.GuardianName;
            }
            string strEmail = "";
            if (drExportTransaction["sEmail"] != null && drExportTransaction["sEmail"].ToString() != "" && drExportTransaction["sEmail"].ToString() != string.Empty)
            {
                strEmail = GenericMethods.UnCompress((byte[])drExportTransaction["sEmail"]);
            }

            // TAX_NUMBER receives the first holder's PAN. PHONE_RES reuses strPhoneNo, and FAX_OFF
            // and FAX_RES both take sFax.
            strInsertExportTransaction.Append(" '" + EscapeSqlValue(strGuardianName) + "'," +
                "'" + EscapeSqlValue(drExportTransaction["sFirstHolderPANNo"].ToString()) + "',");
            strInsertExportTransaction.Append(" '" + EscapeSqlValue(strPhoneNo) + "'," +
                "'" + EscapeSqlValue(drExportTransaction["sFax"].ToString()) + "',");
            strInsertExportTransaction.Append(" '" + EscapeSqlValue(drExportTransaction["sFax"].ToString()) + "'," +
                "'" + EscapeSqlValue(strEmail) + "',");
            strInsertExportTransaction.Append(" '" + EscapeSqlValue(drExportTransaction["sAccountNo"].ToString()) + "'," +
                "'" + EscapeSqlValue(drExportTransaction["sAccountTypeDesc"].ToString()) + "',");
            strInsertExportTransaction.Append(" '" + EscapeSqlValue(ExportTrans.BankName) + "'," +
                "'" + EscapeSqlValue(ExportTrans.BranchName) + "',");
            strInsertExportTransaction.Append(" '" + EscapeSqlValue(drExportTransaction["sBankBranchCity"].ToString()) + "'," +
                "'" + EscapeSqlValue(ExportTrans.ReinvestFlag) + "',");
            strInsertExportTransaction.Append("'" + EscapeSqlValue(drExportTransaction["sHoldingMode"].ToString()) + "'," +
                "'" + EscapeSqlValue(drExportTransaction["sOccupationCode"].ToString()) + "',");
            strInsertExportTransaction.Append("'" + EscapeSqlValue(drExportTransaction["sTaxStatus"].ToString()) + "'," +
                "'" + EscapeSqlValue(ExportTrans.Remark) + "',");
            strInsertExportTransaction.Append("'" + EscapeSqlValue(drExportTransaction["sState"].ToString()) + "',");
            strInsertExportTransaction.Append("'" + EscapeSqlValue(ExportTrans.SubTransactionType) + "'," +
                "'" + EscapeSqlValue(ExportTrans.DIVPYMEC) + "',");
            // Same condition as the ECS_NO column, so the number is written only when that column
            // was listed.
            if (ExportTrans.ECSNO.Length > 0)
            {
                strInsertExportTransaction.Append("" + FormatSqlNumber(ExportTrans.ECSNO) + ",");
            }
            strInsertExportTransaction.Append("'" + EscapeSqlValue(ExportTrans.BANKCODE) + "',");
            if (ExportTrans.AltFolio.Trim().Length > 0)
            {
                strInsertExportTransaction.Append("'" + EscapeSqlValue(ExportTrans.AltFolio) + "',");
            }

            // ALT_BROKER gets AltBrpkerCode, LOCATION gets sLocationCode, and RED_PY_MEC gets the
            // value settled near the start of the method.
            strInsertExportTransaction.Append("'" + EscapeSqlValue(ExportTrans.AltBrpkerCode) + "'," +
                "'" + EscapeSqlValue(drExportTransaction["sLocationCode"].ToString()) + "'," +
                "'" + EscapeSqlValue(ExportTrans.REDPYMEC) + "'," +
                "'" + EscapeSqlValue(ExportTrans.Pricing) + "',");
            strInsertExportTransaction.Append("'" + EscapeSqlValue(drExportTransaction["sSecondHolderPANNo"].ToString()) + "'," +
                "'" + EscapeSqlValue(drExportTransaction["sThirdHolderPANNo"].ToString()) + "',");
            // Cut to 70 characters to match NOM_NAME char(70).
            string strNomineeName = "";
            if (ExportTrans.NomineeName.Length > 70)
                strNomineeName = ExportTrans.NomineeName.Substring(0, 70);
            else
                strNomineeName = ExportTrans.NomineeName;

            strInsertExportTransaction.Append("'" + EscapeSqlValue(strNomineeName) + "',");
            strInsertExportTransaction.Append("'" + EscapeSqlValue(ExportTrans.NomineeRelation) + "',");
            // UIN_NO is always written as an empty literal.
            strInsertExportTransaction.Append("'" + EscapeSqlValue(ExportTrans.GuardianPAN) + "'," +
                "'" + EscapeSqlValue(ExportTrans.INSTRMNo) + "'," +
                "'" + string.Empty + "',");
            strInsertExportTransaction.Append("'" + EscapeSqlValue(drExportTransaction["sFirstHolderValidPAN"].ToString()) + "'," +
                "'" + EscapeSqlValue(drExportTransaction["sGuardianValidPAN"].ToString()) + "',");
            strInsertExportTransaction.Append("'" + EscapeSqlValue(drExportTransaction["sSecondHolderValidPAN"].ToString()) + "'," +
                "'" + EscapeSqlValue(drExportTransaction["sThirdHolderValidPAN"].ToString()) + "',");
            strInsertExportTransaction.Append("'" + EscapeSqlValue(drExportTransaction["sFirstHolderForm6061"].ToString()) + "'," +
                "'" + EscapeSqlValue(drExportTransaction["sSecondHolderForm6061"].ToString()) + "',");
            strInsertExportTransaction.Append("'" + EscapeSqlValue(drExportTransaction["sThirdHolderForm6061"].ToString()) + "'," +
                "'" + EscapeSqlValue(drExportTransaction["sGuardianForm6061"].ToString()) + "'," +
                "'" + EscapeSqlValue(ExportTrans.GSIPCode) + "'");
            // Each optional value here matches its column test above. Each starts with a comma
            // because the preceding G_SIP_CODE value ends without one.
            if (ExportTrans.REGDate.Length > 0)
            {
                strInsertExportTransaction.Append(" ,'" + EscapeSqlValue(ExportTrans.REGDate) + "'");
            }
            if (ExportTrans.FirstHolderMIN.Trim().Length > 0)
            {
                strInsertExportTransaction.Append("," + FormatSqlNumber(ExportTrans.FirstHolderMIN));
            }
            if (ExportTrans.SecondHolderMIN.Trim().Length > 0)
            {
                strInsertExportTransaction.Append("," + FormatSqlNumber(ExportTrans.SecondHolderMIN));
            }
            if (ExportTrans.ThirdHolderMIN.Trim().Length > 0)
            {
                strInsertExportTransaction.Append("," + FormatSqlNumber(ExportTrans.ThirdHolderMIN));
            }
            if (ExportTrans.GuradianMIN.Trim().Length > 0)
            {
                strInsertExportTransaction.Append("," + FormatSqlNumber(ExportTrans.GuradianMIN));
            }
            // The mobile number is decompressed the same way as the phone and cut to 15 characters
            // for MOBILE_NO char(15).
            string strMobileNo = "";
            if (drExportTransaction["sMobileNo"] != null && drExportTransaction["sMobileNo"].ToString() != "")
            {
                strMobileNo = GenericMethods.UnCompress((byte[])drExportTransaction["sMobileNo"]);
            }
            if (strMobileNo.Length > 15)
            {
                strMobileNo = strMobileNo.Substring(0, 15);
            }
            // The closing values, in list order: NEFT_CODE and RTGS_CODE both take IFSC,
            // EMAIL_ACST is E, MOBILE_NO is the cut mobile, DP_ID is empty, POA_type comes from
            // MF_POA_TYPE, Trxn_Mode is W and Trxn_Sign_Confn is empty.
            strInsertExportTransaction.Append("" +
                ",'" + EscapeSqlValue(ExportTrans.IFSC) + "'," +
                "'" + EscapeSqlValue(ExportTrans.IFSC) + "'," +
                 "'E','" + EscapeSqlValue(strMobileNo) + "', '', '" + EscapeSqlValue(MFConfigManager.MF_POA_TYPE) + "','W','" + "'");
            strInsertExportTransaction.Append(")");

            // With ErrorLogging ON in appSettings, the whole statement text is written to the log
            // before it runs.
            if (ConfigurationManager.AppSettings["ErrorLogging"] == "ON")
            {
                GenericBL.ErrorLog.WriteLog("RTADeutsche", "InsertTransaction", strInsertExportTransaction.ToString());
            }
            // The command object is shared with CreateExportFiles, so its text and connection are
            // set again on every call.
            this.cmdExportData.CommandText = strInsertExportTransaction.ToString();
            this.cmdExportData.Connection = conExport;
            stResponse.TotalRecords += 1;
            // If this throws, the status update below never runs and the transaction stays
            // unmarked.
            this.cmdExportData.ExecuteNonQuery();

            // Update transaction status after data inserted into oledb file
            int iTransactionStatus = 2;
            // The Enterprise Library database is created from strMFConnectionString on first use
            // and kept for later calls.
            if (dbMutualFund == null)
            {
                dbMutualFund = DatabaseFactory.CreateDatabase(strMFConnectionString);
            }
            // Sets status 2 for nTransactionNo with the admin and export ids. The fund row and
            // SucessRecords follow only when the procedure reports at least one affected row.
            if (dbMutualFund.ExecuteNonQuery("stp_MFUpdateOrderStatus",
                drExportTransaction["nTransactionNo"].ToString(),
                iTransactionStatus,
                ExportTrans.AdminId,
                ExportTrans.ExportId) > 0)
            {
                StringBuilder strInsertFundExportTransaction = new StringBuilder();
                // TransactionType holds the converted code by now, so SIP rows arrive here as P.
                if (ExportTrans.TransactionType == "P" || ExportTrans.TransactionType == "SIP")
                {
                    // An amount blanked earlier, because it was zero or less, goes into the fund
                    // file as 0.00.
                    if (ExportTrans.sAmount.Length == 0) { ExportTrans.sAmount = "0.00"; }
                    strInsertFundExportTransaction.Append("INSERT INTO [" + FundFileName + "](AMC_CODE,BANKACNO,SCH_CODE,FOLIO_NO,TXN_NO,TRXN_DATE,AMOUNT,FirstHolderName " +
                        ") Values('" + EscapeSqlValue(ExportTrans.AMCAMCCode) + "',");
                    strInsertFundExportTransaction.Append(" '" + EscapeSqlValue(drExportTransaction["sSchemeBankAccountNo"].ToString()) + "','" + EscapeSqlValue(ExportTrans.AMCSchemeCode) + "'," +
                        "'" + EscapeSqlValue(drExportTransaction["sClientAccountNo"].ToString()) + "',");
                    strInsertFundExportTransaction.Append(" '" + EscapeSqlValue(ExportTrans.TransactionSeqNo) + "'," +
                        "'" + EscapeSqlValue(ExportTrans.TransDate) + "'," +
                        "'" + EscapeSqlValue(ExportTrans.sAmount) + "','" + EscapeSqlValue(ExportTrans.SoloAppName) + "')");

                    // The fund insert runs through cmdFundExportData on conFundExport, the pair
                    // that CreateExportFiles sets up.
                    this.cmdFundExportData.CommandText = strInsertFundExportTransaction.ToString();
                    this.cmdFundExportData.Connection = conFundExport;
                    this.cmdFundExportData.ExecuteNonQuery();
                }
                stResponse.SucessRecords += 1;
            }
            // The response reports at most one record in each counter, covering only this
            // transaction.
            return stResponse;
        }
        #endregion
    }
}
