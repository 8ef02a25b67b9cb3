/*
 * Writes mutual fund orders into dBASE (.dbf) tables through the Jet OLE DB provider.
 * CreateExportFiles opens the connection, creates the order table and, for purchase or SIP
 * exports, also creates a fund position table. It stores those connections and commands in the
 * fields conExport, cmdExportData, conFundExport and cmdFundExportData, so it must run before
 * InsertTransaction. InsertTransaction normalises the values on ExportTrans and the data row,
 * builds an INSERT whose column list and value list come from matching conditional blocks, and
 * executes it. It then updates the order status through a stored procedure and, for purchases,
 * adds a fund position row.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// RTA for SBFS. Places the Orders in DBF files.
    /// </summary>
    public class RTASbfs : RTA
    {
        /// <summary>
        /// To Store Sip Start Date 
        /// </summary>
        private string strSIStartdate = string.Empty;

        /// <summary>
        /// Create Instance of the ExportTransaction class and set the ExportTransaction Property
        /// </summary>
        public RTASbfs()
        {
            // One ExportTransaction per instance; InsertTransaction reads and overwrites its
            // properties in place, so changes such as blanking dates or mapping SIP to P stay on
            // this object after each call.
            ExportTrans = new ExportTransaction();
        }

        /// <summary>
        /// Doubles the single quotes of a value placed inside a quoted SQL literal
        /// </summary>
        /// <param name="strValue">Value to escape</param>
        /// <returns>Escaped value</returns>
        private static string EscapeValue(object strValue)
        {
            // A null value becomes an empty quoted literal ('') in the SQL text instead of
            // throwing on ToString.
            if (strValue == null)
            {
                return string.Empty;
            }

            // Doubling each single quote keeps the value inside its literal, e.g. St. John's
            // becomes St. John''s.
            return strValue.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Create the DBF Files for Order
        /// </summary>
        /// <param name="strAMCCode">AMC Code for the all Transaction</param>
        /// <param name="strExportTransactionType">Purchase, Redemption or Switch</param>
        /// <param name="dtTransList">All Transaction under this AMC</param>
        /// <returns>True if DBF File created Sucessfully and False if any Exception occured</returns>
        protected override bool CreateExportFiles(string strAMCCode, string strExportTransactionType, DataTable dtTransList)
        {
            // A new connection and command are created on each call and kept in fields, because
            // InsertTransaction reuses both to insert rows into the table created here.
            conExport = new OleDbConnection();
            cmdExportData = new OleDbCommand();

            #region Connection string to Write DBF file to DBFFilePath

            // With the dBASE extended property, Data Source is a folder and each table is a .dbf
            // file inside it, so DBFFileName names the file created in DBFFilePath.
            string strConWorld = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DBFFilePath + ";Extended Properties=\"DBASE 5.0;\";";

            // These column widths set the truncation limits in InsertTransaction: joint names 60,
            // guardian 70, branch 12, nominee 100 and mobile 15 characters.
            string strFileCreate = "Create Table " + DBFFileName + " (AMC_CODE char(12),BROKE_CD char(12),SBBR_CODE char(12),USR_TXN_NO char(20),APPL_NO char(99),FOLIO_NO char(12),CK_DIG_NO char(12),"
                + "TRXN_TYPE char(3),SCH_CODE char(6),FIRST_NAME char(100),JONT_NAME1 char(60),JONT_NAME2 char(60),ADD1 char(80),ADD2 char(80),ADD3 char(80),CITY char(80),PINCODE char(10),"
                + "PHONE_OFF char(15),UNITS Numeric(24,3),AMOUNT Numeric(28,2),DOB date,GUARDIAN char(70),TAX_NUMBER char(15),PHONE_RES char(15),FAX_OFF char(15),FAX_RES char(15),"
                + "EMAIL char(60),ACCT_NO char(24),ACCT_TYPE char(3),BANK_NAME char(40),BR_NAME char(12),BANK_CITY char(40),REINV_TAG char(1),HOLD_NATUR char(2),OCC_CODE char(3),"
                + "TAX_STATUS char(2),STATE char(80),SUB_TRXN_T char(6),DIV_PY_MEC char(1),ECS_NO char(20),BANK_CODE char(12),ALT_FOLIO char(12),ALT_BROKER char(12),RED_PY_MEC char(1),"
                + "PAN_2_HLDR char(15),PAN_3_HLDR char(15),NOM_NAME char(100),NOM_RELAT char(70),GUARDIAN_P char(15),INSTRMNO char(16),REG_DATE date,FH_MIN char(16),JH1_MIN char(20),"
                + "JH2_MIN char(20),GH_MIN char(20),MICRCODE char(9),GUARDIAN_RELATIONSHIP char(70),NOMINEE_COUNTRY char(3),Other_scheme_code char(6),SI_START_DATE date,SI_END_DATE date,"
                + "Country char(3),Sub_pay_mode_red char(4),NEFT_CD char(15),RTGS_CD char(15),MOBILE_NO char(15),DP_ID char(30),CLIENT_ID char(30),KYC_FLG char(1))";

            conExport.ConnectionString = strConWorld;
            cmdExportData.CommandText = strFileCreate;
            cmdExportData.Connection = conExport;

            // The connection is opened here and not closed in this method, so InsertTransaction
            // can run its inserts on it.
            conExport.Open();

            cmdExportData.ExecuteNonQuery();
            #endregion connection string

            // The fund position table is created only for "P" or "SIP" exports; conFundExport and
            // cmdFundExportData are assigned only in this branch and are used later only for
            // purchase rows.
            if (strExportTransactionType == "P" || strExportTransactionType == "SIP")
            {
                #region Connection string to Write FundPosn DBF file to DBFFilePath

                conFundExport = new OleDbConnection();
                cmdFundExportData = new OleDbCommand();

                string strFundConWorld = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + FundFilePath + ";Extended Properties=\"DBASE 5.0;\";";

                conFundExport.ConnectionString = strFundConWorld;
                conFundExport.Open();

                // Columns here must match the column list of the fund position INSERT in
                // InsertTransaction.
                string strFundFileCreate = "Create Table " + FundFileName + " (AMC_CODE char(15),BANKACNO char(50),SCH_CODE char(15),FOLIO_NO char(20),TXN_NO char(15),TRXN_DATE date,AMOUNT numeric(25,2),FirstHolderName char(70))";
                cmdFundExportData.CommandText = strFundFileCreate;
                cmdFundExportData.Connection = conFundExport;

                cmdFundExportData.ExecuteNonQuery();

                #endregion connection string
            }

            // No exception is caught here, so a failing Open, or a CREATE TABLE that fails, leaves
            // the method by an exception instead of returning false.
            return true;
        }

        /// <summary>
        /// Write the Data Into the Export Table
        /// </summary>
        /// <param name="strAMCCode">AMC Code For all Transaction</param>
        /// <param name="drExportTransaction">Export Transaction to be placed in DBF</param>
        /// <param name="strMFConnectionString">Mutual Fund BL Data Base Connection String</param>
        /// <returns>Generic Response</returns>
        protected override GenericResponse InsertTransaction(string strAMCCode, DataRow drExportTransaction, string strMFConnectionString, string strExportTransactionType)
        {
            // TotalRecords is counted before the order insert and SucessRecords only at the end,
            // so an exception in between leaves the response at one total and zero successes.
            GenericResponse objResponse = new GenericResponse();

            if (!string.IsNullOrEmpty(ExportTrans.DOB))
            {
                // Reformatting to dd/MM/yyyy makes the 01/01/1900 check below a plain string
                // comparison.
                ExportTrans.DOB = MFCommonMethods.ConvertToDateTime(ExportTrans.DOB).ToString("dd/MM/yyyy");
            }

            // A DOB of 01/01/1900 is treated as no date and written as blank.
            if (ExportTrans.DOB == "01/01/1900")
            {
                ExportTrans.DOB = "";
            }
            // With the setting ON, the row's dtTransactionDateTime supplies both parts, e.g. 2:05
            // PM on 7 March 2023 gives "07/03/2023" and "14:05:00"; otherwise today's date and the
            // current clock are used.
            if (MFConfigManager.MF_EXPORT_TRANSACTION_DATE == "ON")
            {
                ExportTrans.TransDate = drExportTransaction["dtTransactionDateTime"].ToString().Trim();
                ExportTrans.TransTime = drExportTransaction["dtTransactionDateTime"].ToString().Trim();

                ExportTrans.TransDate = Convert.ToDateTime(ExportTrans.TransDate).ToString("dd/MM/yyyy");
                ExportTrans.TransTime = Convert.ToDateTime(ExportTrans.TransTime).ToString("HH:mm:ss");
            }
            else
            {
                ExportTrans.TransDate = DateTime.Today.ToString("dd/MM/yyyy");
                ExportTrans.TransTime = DateTime.Now.ToString("HH:mm:ss");
            }

            if (ExportTrans.TransDate == "01/01/1900")
            {
                ExportTrans.TransDate = "";
            }

            // REGDate is read from the row only for these systematic and transfer types; for other
            // types it keeps whatever ExportTrans already held. A non-empty REGDate later adds the
            // REG_DATE, SI_START_DATE and SI_END_DATE columns.
            if (ExportTrans.TransactionType == "SIP" || ExportTrans.TransactionType == "SWP" || ExportTrans.TransactionType == "STP" || ExportTrans.TransactionType == "TI" || ExportTrans.TransactionType == "TO")
            {
                ExportTrans.REGDate = drExportTransaction["dtStartDate"].ToString().Trim();
                if (!String.IsNullOrEmpty(ExportTrans.REGDate.Trim()))
                {
                    // strSIStartdate is a field and is assigned only here or cleared below, so it
                    // keeps its value across calls in which neither line runs.
                    strSIStartdate = Convert.ToDateTime(ExportTrans.REGDate).ToString("dd/MM/yyyy");
                    ExportTrans.REGDate = Convert.ToDateTime(ExportTrans.REGDate).ToString("dd/MM/yyyy");
                }
                if (ExportTrans.REGDate == "01/01/1900")
                {
                    ExportTrans.REGDate = "";
                    strSIStartdate = string.Empty;
                }
            }

            // Payout code "AM" takes the AMC's own payout code for both redemption and dividend;
            // any other code gives "Q". An empty AMC code also falls back to "Q" below.
            if (Convert.ToString(drExportTransaction["sPAYMEC"]).Trim() == "AM")
            {
                ExportTrans.REDPYMEC = Convert.ToString(drExportTransaction["sAMCPayoutCode"]).Trim();
                ExportTrans.DIVPYMEC = Convert.ToString(drExportTransaction["sAMCPayoutCode"]).Trim();
            }
            else
            {
                ExportTrans.REDPYMEC = "Q";
                ExportTrans.DIVPYMEC = "Q";
            }

            if (string.IsNullOrEmpty(ExportTrans.REDPYMEC))
            {
                ExportTrans.REDPYMEC = "Q";
            }

            if (string.IsNullOrEmpty(ExportTrans.DIVPYMEC))
            {
                ExportTrans.DIVPYMEC = "Q";
            }

            // This mapping runs after the start-date check above, which still needs the names SIP
            // and SWP; from here on SIP orders carry "P" and SWP orders carry "R".
            if (ExportTrans.TransactionType == "SIP")
            {
                ExportTrans.TransactionType = "P";
            }
            else if (ExportTrans.TransactionType == "SWP")
            {
                ExportTrans.TransactionType = "R";
            }

            #region Check For Unit and Amount
            double amt = 0.0;
            double dou = 0.0;

            // Units are rounded to four places and rewritten, e.g. "12.345678" becomes "12.3457".
            // Zero or negative units become blank, and text that does not parse is left unchanged.
            if (double.TryParse(ExportTrans.sUnits, out amt))
            {
                amt = Math.Round(amt, 4);
                ExportTrans.sUnits = amt.ToString("0.0000");

                if (amt <= 0)
                {
                    ExportTrans.sUnits = "";
                }
            }
            // Amount is not reformatted; it is only blanked when zero or negative.
            if (double.TryParse(ExportTrans.sAmount, out dou))
            {
                if (dou <= 0)
                {
                    ExportTrans.sAmount = "";
                }
            }
            #endregion

            ExportTrans.NomineeRelation = drExportTransaction["sNomineeRelation"].ToString();

            ExportTrans.KYCFlag = drExportTransaction["sKYC"].ToString();
            
            // A relation without a nominee name is dropped.
            if (ExportTrans.NomineeName.Length == 0)
            {
                ExportTrans.NomineeRelation = "";
            }

            // Any flag other than "Y", compared after trimming and upper-casing, becomes "N"; a
            // "y" is kept here and upper-cased when written.
            if (ExportTrans.KYCFlag.ToUpper().Trim() != "Y")
            {
                ExportTrans.KYCFlag = "N";
            }


            StringBuilder sbFile = new StringBuilder();

            // Four prefixes decide whether UNITS and AMOUNT are listed. The ? placeholders added
            // after PHONE_OFF use the same conditions, so the column and value counts stay equal.
            // When both are blank, neither column is written.
            if (ExportTrans.sUnits.Length == 0 && ExportTrans.sAmount.Length == 0) 
            {
                sbFile.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,");
            }
            else if (ExportTrans.sUnits.Length == 0)
            {
                sbFile.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,AMOUNT,");
            }
            else if (ExportTrans.sAmount.Length == 0)
            {
                sbFile.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,UNITS,");
            }
            else 
            {
                sbFile.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,UNITS,AMOUNT,");
            }

            sbFile.Append("DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,STATE,SUB_TRXN_T,DIV_PY_MEC,");
            
            // Each optional column (ECS_NO, ALT_FOLIO, REG_DATE, the four MIN columns, and the SI
            // dates) has a matching condition in the values section. Change both together or the
            // INSERT will list more columns than values, or fewer.
            if (ExportTrans.ECSNO.Length > 0)
            {
                sbFile.Append("ECS_NO,");
            }

            sbFile.Append("BANK_CODE,");

            if (ExportTrans.AltFolio.Trim().Length > 0)
            {
                sbFile.Append("ALT_FOLIO,");
            }

            sbFile.Append("ALT_BROKER,RED_PY_MEC,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO");
            if (ExportTrans.REGDate.Length > 0)
            {
                sbFile.Append(",REG_DATE");
            }

            if (ExportTrans.FirstHolderMIN.Trim().Length > 0)
            {
                sbFile.Append(",FH_MIN");
            }
            if (ExportTrans.SecondHolderMIN.Trim().Length > 0)
            {
                sbFile.Append(",JH1_MIN");
            }
            if (ExportTrans.ThirdHolderMIN.Trim().Length > 0)
            {
                sbFile.Append(",JH2_MIN");
            }
            if (ExportTrans.GuradianMIN.Trim().Length > 0)
            {
                sbFile.Append(",GH_MIN");
            }
            sbFile.Append(",MICRCODE,GUARDIAN_RELATIONSHIP,NOMINEE_COUNTRY,Other_scheme_code");

            // The SI dates are listed only alongside REG_DATE, under the same REGDate test.
            if (ExportTrans.REGDate.Length > 0)
            {
                sbFile.Append(",SI_START_DATE,SI_END_DATE");
            }
            sbFile.Append(",Country,Sub_pay_mode_red,NEFT_CD,RTGS_CD,MOBILE_NO,DP_ID,CLIENT_ID,KYC_FLG");

            sbFile.Append(") Values('" + EscapeValue(ExportTrans.AMCAMCCode) + "',");

            sbFile.Append(" '" + EscapeValue(ExportTrans.BrokerCode) + "',");

            sbFile.Append(" '" + EscapeValue(ExportTrans.SubBrokerCode) + "',");

            // For purchases the sequence number fills both USR_TXN_NO and APPL_NO; other types put
            // ApplicationNo into APPL_NO.
            if (ExportTrans.TransactionType == "P")
            {
                sbFile.Append(" '" + EscapeValue(ExportTrans.TransactionSeqNo) + "','" + EscapeValue(ExportTrans.TransactionSeqNo) + "',");
            }
            else
            {
                sbFile.Append(" '" + EscapeValue(ExportTrans.TransactionSeqNo) + "','" + EscapeValue(ExportTrans.ApplicationNo) + "',");
            }

            sbFile.Append(" '" + EscapeValue(ExportTrans.FolioNo) + "','" + EscapeValue(ExportTrans.ChequeDigitNo) + "',");

            sbFile.Append(" '" + EscapeValue(ExportTrans.TransactionType) + "',");

            // SoloAppName fills FIRST_NAME.
            sbFile.Append(" '" + EscapeValue(ExportTrans.AMCSchemeCode) + "','" + EscapeValue(ExportTrans.SoloAppName) + "',");

            string FirstHoldername = "";

            // JontAppName1 is cut to 60 characters to fit JONT_NAME1 char(60), and JontAppName2
            // below is cut the same way for JONT_NAME2.
            if (ExportTrans.JontAppName1.Length > 60)
            {
                FirstHoldername = ExportTrans.JontAppName1.Substring(0, 60);
            }
            else
            {
                FirstHoldername = ExportTrans.JontAppName1;
            }

            string SecondHoldername = "";

            if (ExportTrans.JontAppName2.Length > 60)
            {
                SecondHoldername = ExportTrans.JontAppName2.Substring(0, 60);
            }
            else
            {
                SecondHoldername = ExportTrans.JontAppName2;
            }

            string strPhoneno = "";

            // Phone is stored as a compressed byte array and expanded with
            // GenericMethods.UnCompress. A DBNull value gives an empty ToString, so the cast is
            // skipped. The result fills both PHONE_OFF and PHONE_RES.
            if (drExportTransaction["sPhoneNo"] != null && drExportTransaction["sPhoneNo"].ToString() != "" && drExportTransaction["sPhoneNo"].ToString() != string.Empty)
            {
                strPhoneno = GenericMethods.UnCompress((byte[])drExportTransaction["sPhoneNo"]);
            }

            sbFile.Append(" '" + EscapeValue(FirstHoldername) + "','" + EscapeValue(SecondHoldername) + "',");

            sbFile.Append(" '" + EscapeValue(ExportTrans.Address1) + "','" + EscapeValue(ExportTrans.Address2) + "',");

            sbFile.Append(" '" + EscapeValue(ExportTrans.Address3) + "','" + EscapeValue(drExportTransaction["sCity"].ToString()) + "',");

            sbFile.Append(" '" + EscapeValue(drExportTransaction["sPinCode"].ToString()) + "','" + EscapeValue(strPhoneno) + "',");

            // The command is reused for every row, so earlier parameters must be cleared. OLE DB
            // binds ? placeholders by position, not by name, so parameters must be added in the
            // column order UNITS then AMOUNT.
            cmdExportData.Parameters.Clear();

            if (ExportTrans.sUnits.Length > 0 && ExportTrans.sAmount.Length > 0)
            {
                sbFile.Append(" ?,?,");
                cmdExportData.Parameters.AddWithValue("@UNITS", ExportTrans.sUnits);
                cmdExportData.Parameters.AddWithValue("@AMOUNT", ExportTrans.sAmount);
            }
            else if (ExportTrans.sUnits.Length > 0)
            {
                sbFile.Append("?,");
                cmdExportData.Parameters.AddWithValue("@UNITS", ExportTrans.sUnits);
            }
            else if (ExportTrans.sAmount.Length > 0)
            {
                sbFile.Append("?,");
                cmdExportData.Parameters.AddWithValue("@AMOUNT", ExportTrans.sAmount);
            }

            // DOB goes in as a quoted dd/MM/yyyy string, or as an empty string when blank or
            // 01/01/1900.
            sbFile.Append(" '" + EscapeValue(ExportTrans.DOB) + "',");

            string strGuardianName = "";
            if (ExportTrans.GuardianName.Length > 70)
            {
                strGuardianName = ExportTrans.GuardianName.Substring(0, 70);
            }
            else
            {
                strGuardianName = ExportTrans.GuardianName;
            }

            string strBranchName = "";
            // The branch name is trimmed before being cut to 12 characters for BR_NAME char(12).
            if (ExportTrans.BranchName.Trim().Length > 12)
            {
                strBranchName = ExportTrans.BranchName.Trim().Substring(0, 12);
            }
            else
            {
                strBranchName = ExportTrans.BranchName.Trim();
            }

            string strEmail = "";
            if (drExportTransaction["sEmail"] != null && drExportTransaction["sEmail"].ToString() != "" && drExportTransaction["sEmail"].ToString() != string.Empty)
            {
                strEmail = GenericMethods.UnCompress((byte[])drExportTransaction["sEmail"]);
            }

            sbFile.Append(" '" + EscapeValue(strGuardianName) + "','" + EscapeValue(drExportTransaction["sFirstHolderPANNo"].ToString()) + "',");

            // The single sFax value fills both FAX_OFF and FAX_RES.
            sbFile.Append(" '" + EscapeValue(strPhoneno) + "','" + EscapeValue(drExportTransaction["sFax"].ToString()) + "',");

            sbFile.Append(" '" + EscapeValue(drExportTransaction["sFax"].ToString()) + "','" + EscapeValue(strEmail) + "',");

            sbFile.Append(" '" + EscapeValue(drExportTransaction["sAccountNo"].ToString()) + "','" + EscapeValue(drExportTransaction["sAccountTypeDesc"].ToString()) + "',");

            sbFile.Append(" '" + EscapeValue(ExportTrans.BankName) + "','" + EscapeValue(strBranchName) + "',");

            sbFile.Append(" '" + EscapeValue(drExportTransaction["sBankBranchCity"].ToString()) + "','" + EscapeValue(ExportTrans.ReinvestFlag) + "',");

            sbFile.Append(" '" + EscapeValue(drExportTransaction["sHoldingMode"].ToString()) + "','" + EscapeValue(drExportTransaction["sOccupationCode"].ToString()) + "',");

            sbFile.Append(" '" + EscapeValue(drExportTransaction["sTaxStatus"].ToString()) + "','" + EscapeValue(drExportTransaction["sState"].ToString()) + "',");

            sbFile.Append(" '" + EscapeValue(ExportTrans.SubTransactionType) + "','" + EscapeValue(ExportTrans.DIVPYMEC) + "',");

            if (ExportTrans.ECSNO.Length > 0)
            {
                sbFile.Append(" '" + EscapeValue(ExportTrans.ECSNO) + "',");
            }

            sbFile.Append(" '" + EscapeValue(ExportTrans.BANKCODE) + "',");

            if (ExportTrans.AltFolio.Trim().Length > 0)
            {
                sbFile.Append(" '" + EscapeValue(ExportTrans.AltFolio) + "',");
            }

            sbFile.Append(" '" + EscapeValue(ExportTrans.AltBrpkerCode) + "','" + EscapeValue(ExportTrans.REDPYMEC) + "',");

            sbFile.Append(" '" + EscapeValue(drExportTransaction["sSecondHolderPANNo"].ToString()) + "','" + EscapeValue(drExportTransaction["sThirdHolderPANNo"].ToString()) + "',");

            string strNominee = "";
            // The nominee name is cut to 100 characters to fit NOM_NAME char(100).
            if (ExportTrans.NomineeName.Length > 100)
            {
                strNominee = ExportTrans.NomineeName.Substring(0, 100);
            }
            else
            {
                strNominee = ExportTrans.NomineeName;
            }

            sbFile.Append(" '" + EscapeValue(strNominee) + "','" + EscapeValue(ExportTrans.NomineeRelation) + "',");

            sbFile.Append(" '" + EscapeValue(ExportTrans.GuardianPAN) + "','" + EscapeValue(ExportTrans.INSTRMNo) + "',");

            if (ExportTrans.REGDate.Length > 0)
            {
                sbFile.Append(" '" + EscapeValue(ExportTrans.REGDate) + "',");
            }

            if (ExportTrans.FirstHolderMIN.Trim().Length > 0)
            {
                sbFile.Append(" '" + EscapeValue(ExportTrans.FirstHolderMIN) + "',");
            }

            if (ExportTrans.SecondHolderMIN.Trim().Length > 0)
            {
                sbFile.Append(" '" + EscapeValue(ExportTrans.SecondHolderMIN) + "',");
            }
            if (ExportTrans.ThirdHolderMIN.Trim().Length > 0)
            {
                sbFile.Append(" '" + EscapeValue(ExportTrans.ThirdHolderMIN) + "',");
            }
            if (ExportTrans.GuradianMIN.Trim().Length > 0)
            {
                sbFile.Append(" '" + EscapeValue(ExportTrans.GuradianMIN) + "',");
            }

            // NOMINEE_COUNTRY is fixed at 'IND' and Other_scheme_code is written empty. This
            // literal has no trailing comma, so the later pieces begin with one.
            sbFile.Append(" '" + EscapeValue(ExportTrans.MICRNO) + "','" + EscapeValue(ExportTrans.GuardianRelation) + "','IND',''");

            if (ExportTrans.REGDate.Length > 0)
            {
                // SI_START_DATE takes strSIStartdate and SI_END_DATE takes EndDate as it stands.
                sbFile.Append(",'" + EscapeValue(strSIStartdate) + "','" + EscapeValue(ExportTrans.EndDate) + "'");
            }

            // Country is fixed at 'IND'.
            sbFile.Append(",'IND'");

            string strPaymec = "";

            // Sub_pay_mode_red is derived from the dividend payout code: "T" gives "DC", "Q" gives
            // "CHQ", and any other AMC code gives an empty string.
            if (ExportTrans.DIVPYMEC == "T")
            {
                strPaymec = "DC";
            }
            else if (ExportTrans.DIVPYMEC == "Q")
            {
                strPaymec = "CHQ";
            }

            sbFile.Append(",'" + strPaymec + "'");

            string mobileNo = "";
            // Convert.ToString turns DBNull into an empty string, so the byte cast runs only when
            // a value exists; the expanded number is cut to 15 characters for MOBILE_NO.
            if (Convert.ToString(drExportTransaction["sMobileNo"]) != null && Convert.ToString(drExportTransaction["sMobileNo"]) != "")
            {
                mobileNo = GenericMethods.UnCompress((byte[])drExportTransaction["sMobileNo"]);
            }
            if (mobileNo.Length > 15)
            {
                mobileNo = mobileNo.Substring(0, 15);
            }

            // IFSC fills both NEFT_CD and RTGS_CD, DP_ID is written empty, and the KYC flag is
            // upper-cased here.
            sbFile.Append(",'" + EscapeValue(ExportTrans.IFSC) + "','" + EscapeValue(ExportTrans.IFSC) + "','" + EscapeValue(mobileNo) + "', '', '" + EscapeValue(ExportTrans.ClientId) + "','" + EscapeValue(ExportTrans.KYCFlag.ToUpper().Trim()) + "'");


            sbFile.Append(")");

            // When logging is ON, the complete statement is logged, including the expanded phone,
            // email and mobile values.
            if (ConfigurationManager.AppSettings["ErrorLogging"] == "ON")
            {
                ErrorLog.WriteLog("RTASBFS", "InsertTransaction", sbFile.ToString());
            }
            cmdExportData.CommandText = sbFile.ToString();
            cmdExportData.Connection = conExport;

            // TotalRecords is counted before the insert runs, so a failed insert still counts as
            // one total record.
            objResponse.TotalRecords++;
            cmdExportData.ExecuteNonQuery();

            int nOrderStatus = 2;

            // The database object is created on first use and kept in the field, so later rows
            // reuse it.
            if (dbMutualFund == null)
            {
                dbMutualFund = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            }

            // Arguments are passed by position: transaction number, status 2, admin id and export
            // id.
            int nRowAffected = dbMutualFund.ExecuteNonQuery("stp_MFUpdateOrderStatus", drExportTransaction["nTransactionNo"].ToString(), nOrderStatus, ExportTrans.AdminId,ExportTrans.ExportId);

            // The .dbf order row is already written at this point; only the fund position row
            // depends on the procedure reporting at least one affected row.
            if (nRowAffected > 0)
            {
                StringBuilder sbFundPosnFile = new StringBuilder();

                // Because of the earlier mapping, SIP orders arrive here as "P".
                if ((ExportTrans.TransactionType == "P" || ExportTrans.TransactionType == "SIP"))
                {
                    // A blank amount, whether empty from the start or blanked as zero or negative,
                    // is written to the fund table as "0.00".
                    if (ExportTrans.sAmount.Length == 0)
                    {
                        ExportTrans.sAmount = "0.00";
                    }

                    sbFundPosnFile.Append("INSERT INTO [" + FundFileName + "](AMC_CODE,BANKACNO,SCH_CODE,FOLIO_NO,TXN_NO,TRXN_DATE,AMOUNT,FirstHolderName ) Values('" + EscapeValue(ExportTrans.AMCAMCCode) + "',");

                    sbFundPosnFile.Append(" '" + EscapeValue(drExportTransaction["sSchemeBankAccountNo"].ToString()) + "','" + EscapeValue(ExportTrans.AMCSchemeCode) + "',");

                    sbFundPosnFile.Append(" '" + EscapeValue(drExportTransaction["sClientAccountNo"].ToString()) + "','" + EscapeValue(ExportTrans.TransactionSeqNo) + "',");

                    // TRXN_DATE receives TransDate as dd/MM/yyyy, or an empty string when it was
                    // the 01/01/1900 date.
                    sbFundPosnFile.Append(" '" + EscapeValue(ExportTrans.TransDate) + "','" + EscapeValue(ExportTrans.sAmount) + "','" + EscapeValue(ExportTrans.SoloAppName) + "')");

                    cmdFundExportData.CommandText = sbFundPosnFile.ToString();
                    cmdFundExportData.Connection = conFundExport;

                    cmdFundExportData.ExecuteNonQuery();
                }
            }

            // SucessRecords is incremented whenever no exception occurred, even when the status
            // update affected no rows and no fund row was written.
            objResponse.SucessRecords++;
            return objResponse;
        }
    }

}
