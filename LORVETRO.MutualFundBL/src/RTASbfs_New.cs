/*
 * Writes mutual-fund transactions into dBASE files through the Jet OLE DB provider.
 * CreateExportFiles must run first: it copies a .dbf template to the target file if none exists
 * and opens conExport on that folder. For purchase or SIP exports it also opens conFundExport and
 * creates a fund table there. InsertTransaction is then called once per row. It normalises fields
 * on the shared ExportTrans object and builds one INSERT whose column list and value list grow
 * under the same conditions. It executes that INSERT on the open connection, marks the order
 * exported through a stored procedure and, for purchases, adds a row to the fund table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;
using System.Configuration;
using System.Data.OleDb;
using System.IO;


namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Overrides two steps of RTA: one creates the output files and the other writes a single row.
    /// Both use the connection and command fields and the ExportTrans instance, so one instance
    /// carries its state from file creation through every row insert.
    /// </summary>
    public class RTASbfs_New : RTA
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the RTASbfs_New class.
        /// </summary>
        public RTASbfs_New()
        {
            // One ExportTransaction lives for the whole instance; InsertTransaction reads and
            // overwrites its fields in place before building the statement.
            ExportTrans = new ExportTransaction();
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Create Export Files
        /// </summary>
        protected override bool CreateExportFiles(string strAMCCode, string strExportTransactionType, System.Data.DataTable dtTransList)
        {
            // The template is chosen by MF_SBFS_NEW_FORMAT: only the exact text "ON" selects
            // SBFS.dbf, and any other value, null included, selects SBFS_old.dbf.
            string strTransFilePath = string.Empty;
            if (MFConfigManager.MF_SBFS_NEW_FORMAT == "ON")
            {
                // Path.Combine gets a single already-joined string here, so it returns it
                // unchanged and the backslashes in the literal form the path.
                strTransFilePath = Path.Combine(MFServiceExecutionPath + "\\Files\\Transaction\\SBFS.dbf");
            }
            else
            {
                strTransFilePath = Path.Combine(MFServiceExecutionPath + "\\Files\\Transaction\\SBFS_old.dbf");
            }

            string strCreateDbfPath = DBFFilePath + "\\" + DBFFileName;
            // The copy happens only when the target file is absent, so an existing file at
            // DBFFilePath is kept and new rows are added to it; File.Copy throws if the template
            // itself is missing.
            if (File.Exists(strCreateDbfPath) == false)
            {
                File.Copy(strTransFilePath, strCreateDbfPath);

            }

            conExport = new OleDbConnection();
            cmdExportData = new OleDbCommand();

            // Data Source is the folder, not the file; with the dBASE driver each .dbf in the
            // folder acts as a table, which is why the insert names the file as its table.
            string strConnectionStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DBFFilePath + ";Extended Properties=\"DBASE 5.0;\";";
            conExport.ConnectionString = strConnectionStr;
            // The connection is left open on return because InsertTransaction executes on
            // conExport and cmdExportData without opening anything itself.
            conExport.Open();

            // The fund connection and command are created only for export types "P" and "SIP"; for
            // other types they are not set up here.
            if (strExportTransactionType == "P" || strExportTransactionType == "SIP")
            {

                conFundExport = new OleDbConnection();
                cmdFundExportData = new OleDbCommand();

                string strFundConnectionStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + FundFilePath + ";Extended Properties=\"DBASE 5.0;\";";
                conFundExport.ConnectionString = strFundConnectionStr;
                conFundExport.Open();
                // Eight columns are created, matching the eight columns the fund INSERT fills
                // later; unlike the transaction file, no existence check comes before this
                // statement.
                string sFundCreate = "Create Table " + FundFileName + " (AMC_CODE char(15),BANKACNO char(50),SCH_CODE char(15),FOLIO_NO char(20),TXN_NO char(15),TRXN_DATE date,AMOUNT numeric(25,2),FirstHolderName char(70))";
                cmdFundExportData.CommandText = sFundCreate;
                cmdFundExportData.Connection = conFundExport;
                cmdFundExportData.ExecuteNonQuery();
            }

            // Returns true whenever it gets here; any failure above surfaces as an exception
            // instead of a false result.
            return true;

        }

        /// <summary>
        /// Insert Transaction
        /// </summary>
        protected override GenericResponse InsertTransaction(string strAMCCode, DataRow drExportTransaction, string strMFConnectionString, string strExportTransactionType)
        {
            // A fresh response is made per call, so its TotalRecords and SucessRecords each end at
            // 0 or 1 and describe this row only.
            var GRExport = new GenericResponse();
            //1. Assign transaction DOB
            if (!string.IsNullOrEmpty(ExportTrans.DOB))
            {
                // DOB is written day first (dd/MM/yyyy), while TransDate and REGDate below are
                // written month first (MM/dd/yyyy).
                ExportTrans.DOB = MFCommonMethods.ConvertToDateTime(ExportTrans.DOB).ToString("dd/MM/yyyy");
            }

            // A DOB of 01/01/1900 is treated as no date and written as blank.
            if (ExportTrans.DOB == "01/01/1900")
            {
                ExportTrans.DOB = "";
            }

            //2.Assign transaction date and time

            if( MFConfigManager.MF_EXPORT_TRANSACTION_DATE== "ON")
            {
                // Date and time both come from the same dtTransactionDateTime column; each is
                // parsed and then formatted separately, e.g. a value with time 14:05:09 yields
                // TRXN_TIME "14:05:09".
                ExportTrans.TransDate = drExportTransaction["dtTransactionDateTime"].ToString().Trim();
                ExportTrans.TransTime = drExportTransaction["dtTransactionDateTime"].ToString().Trim();
                ExportTrans.TransDate = Convert.ToDateTime(ExportTrans.TransDate).ToString("MM/dd/yyyy");
                ExportTrans.TransTime = Convert.ToDateTime(ExportTrans.TransTime).ToString("HH:mm:ss");
            }
            else {
                // With the flag off, the export moment is used: today's date from DateTime.Today
                // and the current clock time from DateTime.Now.
                ExportTrans.TransDate = DateTime.Today.ToString("MM/dd/yyyy");
                ExportTrans.TransTime = DateTime.Now.ToString("HH:mm:ss");
            }
            // 01/01/1900 reads the same in month-first and day-first form, so this check matches
            // the default date regardless of order.
            if (ExportTrans.TransDate == "01/01/1900")
            {
                ExportTrans.TransDate = "";
            }

            //3.Assign Pricing Lock in or Forward (Liquid Plans)
            if (ExportTrans.HeadPlanCode == "LIQUID" && ExportTrans.TransactionType == "P")
            {
                // "H" is given only when the head plan is LIQUID and the type is a plain "P";
                // every other case, SIP on a liquid plan included, gets "F". The value goes to the
                // PRICING column.
                ExportTrans.Pricing = "H";
            }
            else
            {
                ExportTrans.Pricing = "F";
            }

            //4.Assign SIP/SWP/STP/TO/TI Schemedata
            if (ExportTrans.TransactionType == "SIP" ||
                ExportTrans.TransactionType == "SWP" ||
                ExportTrans.TransactionType == "STP" ||
                ExportTrans.TransactionType == "TI" ||
                ExportTrans.TransactionType == "TO")
            {
                // This flag decides both whether the six sip_* columns are listed and whether
                // their six values are appended, keeping the two lists aligned.
                IsSysTransaction = true;
                ExportTrans.REGDate = drExportTransaction["dtStartDate"].ToString().Trim();
                // The base transaction number becomes SIPRefNo, which is later written unquoted
                // into sip_reg_no, so it has to be numeric text.
                ExportTrans.SIPRefNo = drExportTransaction["nBaseTransactionNo"].ToString().Trim();

                if (!string.IsNullOrEmpty(ExportTrans.REGDate.Trim()))
                {
                    // A non-empty start date is parsed and reformatted month first; text that
                    // Convert.ToDateTime cannot parse throws out of the method.
                    ExportTrans.REGDate = Convert.ToDateTime(ExportTrans.REGDate).ToString("MM/dd/yyyy");
                }
                if (ExportTrans.REGDate == "01/01/1900")
                {
                    ExportTrans.REGDate = "";
                }
            }

            //5.Assign REDPYMEC and DIVPYMEC from AMC payout code, else "CHEQUE"
            if ((Convert.ToString(drExportTransaction["sPAYMEC"]).Trim() == "AM"))
            {
                // Payment mechanism "AM" takes the AMC payout code for both redemption and
                // dividend payout; any other mechanism gets "CHEQUE" for both.
                ExportTrans.REDPYMEC = Convert.ToString(drExportTransaction["sAMCPayoutCode"]).Trim();
                ExportTrans.DIVPYMEC = Convert.ToString(drExportTransaction["sAMCPayoutCode"]).Trim();
            }
            else
            {
                ExportTrans.REDPYMEC = "CHEQUE";
                ExportTrans.DIVPYMEC = "CHEQUE";
            }

            //5.1 assign CAMS codes of SIP, SWP for better readability
            if (ExportTrans.TransactionType == "SIP")
            {
                // This rewrite comes after step 4, so IsSysTransaction is already set; every later
                // type check sees "P" or "R" in place of "SIP" or "SWP".
                ExportTrans.TransactionType = "P";
            }
            else if (ExportTrans.TransactionType == "SWP")
            {
                ExportTrans.TransactionType = "R";
            }

            //6. Assign default REDPYMEC. Namely "CHEQUE"
            if (string.IsNullOrEmpty(ExportTrans.REDPYMEC))
                ExportTrans.REDPYMEC = "CHEQUE";

            // These defaults cover an "AM" row whose sAMCPayoutCode is blank, which would
            // otherwise leave the payout columns empty.
            if (string.IsNullOrEmpty(ExportTrans.DIVPYMEC))
                ExportTrans.DIVPYMEC = "CHEQUE";

            //7.Assign Zero Units and Amount
            var dUnits = 0.0;
            var dAmount = 0.0;

            // Parsable units are rounded to four decimals and printed with four places, e.g.
            // "12.345678" becomes "12.3457"; zero or negative becomes empty, and text that fails
            // to parse is left as it was.
            if (double.TryParse(ExportTrans.sUnits, out dUnits))
            {
                dUnits = Math.Round(dUnits, 4);
                ExportTrans.sUnits = dUnits.ToString("0.0000");

                if (dUnits <= 0)
                    ExportTrans.sUnits = "";
            }

            // Amount is not reformatted, only blanked when zero or negative, e.g. "-5" becomes "".
            // An empty amount later drops the AMOUNT column.
            if (double.TryParse(ExportTrans.sAmount, out dAmount))
            {
                if (dAmount <= 0)
                    ExportTrans.sAmount = "";
            }

            //8.Assign Nominee Relationship and KYC Flag and KYC
            ExportTrans.NomineeRelation = drExportTransaction["sNomineeRelation"].ToString();
            ExportTrans.KYCFlag = drExportTransaction["sKYC"].ToString();

            // With no nominee name the relation is cleared, so a relation is never written without
            // a name.
            if (ExportTrans.NomineeName.Length == 0)
            {
                ExportTrans.NomineeRelation = "";
            }
            // Any flag other than "Y", compared trimmed and upper-cased, becomes "N"; a flag such
            // as " y " passes the test and is kept as it is.
            if (ExportTrans.KYCFlag.ToUpper().Trim() != "Y")
            {
                ExportTrans.KYCFlag = "N";
            }

            // KYC is fixed to "C" for every row and is written into the KYC column.
            ExportTrans.KYC = "C";


            if (ExportTrans.SubTransactionType == "Normal")
            {
                ExportTrans.SubTransactionType = "N";
            }

            // Only an empty string is replaced by "N"; any other FIRC value is passed through
            // unchanged.
            if (ExportTrans.FIRC == "")
            {
                ExportTrans.FIRC = "N";
            }


            //9.Create transaction insert query
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            //Mandatory one compulsory field (Units or Amount)
            if (ExportTrans.sUnits.Length == 0 && ExportTrans.sAmount.Length == 0)
            {
                // One of four column-list openings is chosen from which of units and amount are
                // non-empty, e.g. sUnits "" and sAmount "500" takes the AMOUNT-only branch. The
                // value block further down applies the same length tests. The table is named by
                // the file's full path.
                sb.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME," +
                          "JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME," +
                          "");
            }
            else if (ExportTrans.sUnits.Length == 0)
            {
                sb.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME," +
                         "JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,AMOUNT," +
                         "");
            }
            else if (ExportTrans.sAmount.Length == 0)
            {
                sb.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME," +
                        "JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS," +
                        "");
            }
            else
            {
                sb.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME," +
                        "JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS,AMOUNT," +
                        "");
            }

            sb.Append("CLOS_AC_CH,DOB,GUARDIAN_N,PAN_NO,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS," +
                      "STATE,SUB_TRXN_T,DIV_PY_MEC,");


            // ECS_NO is listed only when ECSNO has text; the value is added later under the same
            // test.
            if (ExportTrans.ECSNO.Length > 0)
            {
                sb.Append("ECS_NO,");
            }

            sb.Append("BANK_CODE,");

            // ALT_FOLIO is listed only for a non-blank alternate folio, tested with Trim like the
            // matching value, so whitespace-only folios are dropped from both lists.
            if (ExportTrans.AltFolio.Trim().Length > 0)
            {
                sb.Append("ALT_FOLIO,");
            }

            // DUMMY_RES later receives GSIPCode, while DUMMY_1 to DUMMY_4 receive empty strings.
            sb.Append("ALT_BROKER,LOCATION,RED_PY_MEC,PRICING,JH1_PAN,JH2_PAN,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,DUMMY_1,DUMMY_2,DUMMY_3,DUMMY_4,DUMMY_RES,");


            // SIP_REG_DATE is paired with the REGDate value appended after the PAN-validity block.
            if (ExportTrans.REGDate.Length > 0)
            {
                sb.Append("SIP_REG_DATE,");
            }

            // NEFT code for Cams SBFL
            sb.Append("FH_MIN,JH1_MIN,JH2_MIN,GUARDIAN_MIN,NEFT_CODE,RTGS_CODE,EMAIL_ACST,MOBILE_NO,DP_ID,POA_TYPE,TRXN_MODE,TRXN_SIGN,");
            sb.Append("ADDL_ADDR1,ADDL_ADDR2,ADDL_ADDR3,ADDL_CITY,ADDL_STATE,ADDCOUNTRY,ADDL_PIN,NOM2_NAME,NOM2_RELAT,NOM3_NAME,NOM3_RELAT,CHECK_FLAG,TH_P_PYT,KYC,FIRC_STA,");

            if (IsSysTransaction)
            {
                // These six columns pair with the six values appended under the same flag after
                // FIRC_STA.
                sb.Append("sip_reg_no,no_of_inst,sip_freq,start_date,end_date,inst_no,");
            }

            // Non-redemption rows get the nominee and PAN-exemption columns plus EUIN; "R" rows
            // get only the EUIN columns.
            if (ExportTrans.TransactionType != "R" && ExportTrans.TransactionType != "SWP")
            {
                ExportTrans.NomineeDOB = drExportTransaction["sNomineeDOB"].ToString();
                ExportTrans.Nominee_Guardian_Name = drExportTransaction["sGuardian"].ToString();

                if (!string.IsNullOrEmpty(ExportTrans.NomineeDOB))
                {
                    // The nominee DOB goes through ConvertToDBDate, is reformatted day first, and
                    // then sets the minor flag to "Y" or "N" through IsMinorUser.
                    ExportTrans.NomineeDOB = Convert.ToDateTime(GenericMethods.ConvertToDBDate(ExportTrans.NomineeDOB)).ToString("dd/MM/yyyy");
                    ExportTrans.Nominee_Minor = GenericMethods.IsMinorUser(ExportTrans.NomineeDOB) ? "Y" : "N";
                }

                // The guardian name is cut to its first 40 characters, the same limit used for
                // joint-holder, guardian and nominee names below.
                if (ExportTrans.Nominee_Guardian_Name.Length>40)
                {
                    ExportTrans.Nominee_Guardian_Name = ExportTrans.Nominee_Guardian_Name.Substring(0, 40);
                }

               
                // The three nominee columns are listed only when there is a nominee DOB, the type
                // is a purchase and PurchaseType is not "A". The value block repeats this exact
                // condition so the counts match.
                if (!string.IsNullOrEmpty(ExportTrans.NomineeDOB) && (ExportTrans.TransactionType == "P" || ExportTrans.TransactionType == "SIP") && ExportTrans.PurchaseType != "A")
                    sb.Append("nomine_dob,nomi_minor,nom_gu_nam,fh_pan_exm,jh1_pan_ex,jh2_pan_ex,gu_pan_ex,fh_ex_cat,jh1_ex_cat,jh2_ex_cat,gu_ex_cat,fhkra_ref,jh1kra_ref,jh2kra_ref,gukra_ref,euin_opted,euin");
                else
                    sb.Append("fh_pan_exm,jh1_pan_ex,jh2_pan_ex,gu_pan_ex,fh_ex_cat,jh1_ex_cat,jh2_ex_cat,gu_ex_cat,fhkra_ref,jh1kra_ref,jh2kra_ref,gukra_ref,euin_opted,euin");

                // The three extra columns are added only under the same flag that picked the
                // SBFS.dbf template in CreateExportFiles.
                if(MFConfigManager.MF_SBFS_NEW_FORMAT == "ON")
                    sb.Append(",nom_nt_op,sb_arncode,bank_mand");
            }
            else
            {
                sb.Append("euin_opted,euin");
                if (MFConfigManager.MF_SBFS_NEW_FORMAT == "ON")
                    sb.Append(",nom_nt_op,sb_arncode,bank_mand");
            }

            // Drops a trailing comma if one was left, so the column list closes with a field name
            // before the parenthesis.
            if (sb.ToString().EndsWith(","))
            {
                sb = sb.Remove(sb.Length - 1, 1);
            }


            // Values follow the column order exactly, and each text value is quoted with its
            // apostrophes doubled by EscapeLiteral.
            sb.Append(") Values('" + EscapeLiteral(ExportTrans.AMCAMCCode) + "','" + EscapeLiteral(ExportTrans.BrokerCode) + "',");
            sb.Append(" '" + EscapeLiteral(ExportTrans.SubBrokerCode) + "','" + EscapeLiteral(drExportTransaction["sAMCUserCode"]) + "',");
            sb.Append(" '" + EscapeLiteral(ExportTrans.TransactionSeqNo) + "','" + EscapeLiteral(ExportTrans.ApplicationNo) + "',");
            sb.Append(" '" + EscapeLiteral(ExportTrans.FolioNo) + "','" + EscapeLiteral(ExportTrans.ChequeDigitNo) + "',");
            sb.Append(" '" + EscapeLiteral(ExportTrans.TransactionType) + "',");
            sb.Append(" '" + EscapeLiteral(ExportTrans.AMCSchemeCode) + "','" + EscapeLiteral(ExportTrans.SoloAppName) + "',");

            string strJointAppName1 = "";

            // Joint-holder names longer than 40 characters are cut to their first 40.
            if (ExportTrans.JontAppName1.Length > 40)
            {
                strJointAppName1 = ExportTrans.JontAppName1.Substring(0, 40);

            }
            else
            {
                strJointAppName1 = ExportTrans.JontAppName1;
            }

            string strJointAppName2 = "";

            if (ExportTrans.JontAppName2.Length > 40)
            {
                strJointAppName2 = ExportTrans.JontAppName2.Substring(0, 40);

            }
            else
            {
                strJointAppName2 = ExportTrans.JontAppName2;
            }

            //holder 1st phone no decompress
            string strPhoneNo = "";
            // The phone number is stored compressed as bytes. A database null turns into ""
            // through ToString, so only real values are decompressed. The cast throws if the
            // column holds anything other than a byte array.
            if (drExportTransaction["sPhoneNo"] != null && drExportTransaction["sPhoneNo"].ToString() != "" && drExportTransaction["sPhoneNo"].ToString() != String.Empty)
            {
                strPhoneNo = GenericMethods.UnCompress((byte[])drExportTransaction["sPhoneNo"]);
            }

            // The decompressed phone fills PHONE_OFF here and PHONE_RES again in the next block.
            sb.Append(" '" + EscapeLiteral(strJointAppName1) + "','" + EscapeLiteral(strJointAppName2) + "',");
            sb.Append(" '" + MFCommonMethods.ReplaceApostrophe(ExportTrans.Address1) + "','" + MFCommonMethods.ReplaceApostrophe(ExportTrans.Address2) + "',");
            sb.Append(" '" + MFCommonMethods.ReplaceApostrophe(ExportTrans.Address3) + "','" + EscapeLiteral(drExportTransaction["sCity"]) + "',");
            sb.Append(" '" + EscapeLiteral(drExportTransaction["sPinCode"]) + "','" + EscapeLiteral(strPhoneNo) + "',");
            sb.Append(" '" + EscapeLiteral(ExportTrans.TransDate) + "','" + EscapeLiteral(ExportTrans.TransTime) + "',");

            // Units and amount are written unquoted as numbers, under the same length tests as the
            // column openings, e.g. "12.3457" and "500" give " 12.3457,500,". Nothing is added
            // when both are empty.
            if (ExportTrans.sUnits.Length > 0 && ExportTrans.sAmount.Length > 0)
            {
                sb.Append(" " + ExportTrans.sUnits + "," + ExportTrans.sAmount + ",");
            }
            else if (ExportTrans.sUnits.Length > 0)
            {
                sb.Append(ExportTrans.sUnits + ",");
            }
            else if (ExportTrans.sAmount.Length > 0)
            {
                sb.Append(ExportTrans.sAmount + ",");
            }

            // Remarks are cut to 60 characters before they are written into REMARKS.
            if (ExportTrans.Remark.Length > 60)
            {
                ExportTrans.Remark = ExportTrans.Remark.Substring(0, 60);
            }

            sb.Append(" '" + EscapeLiteral(ExportTrans.CloseAccount) + "','" + EscapeLiteral(ExportTrans.DOB) + "',");

            string strGName = "";
            if (ExportTrans.GuardianName.Length > 40)
            {
                strGName = ExportTrans.GuardianName.Substring(0, 40);

            }
            else
            {
                strGName = ExportTrans.GuardianName;
            }

            string strEmail = "";
            // Email is decompressed under the same null-to-empty rule as the phone.
            if (drExportTransaction["sEmail"] != null && drExportTransaction["sEmail"].ToString() != "")
            {
                strEmail = GenericMethods.UnCompress((byte[])drExportTransaction["sEmail"]);
            }


            sb.Append(" '" + EscapeLiteral(strGName) + "','" + EscapeLiteral(drExportTransaction["sFirstHolderPANNo"]) + "',");
            sb.Append(" '" + EscapeLiteral(strPhoneNo) + "','" + EscapeLiteral(drExportTransaction["sFax"]) + "',");
            // The one sFax value is written to both FAX_OFF and FAX_RES.
            sb.Append(" '" + EscapeLiteral(drExportTransaction["sFax"]) + "','" + EscapeLiteral(strEmail) + "',");
            sb.Append(" '" + EscapeLiteral(drExportTransaction["sAccountNo"]) + "','" + EscapeLiteral(drExportTransaction["sAccountTypeDesc"]) + "',");
            sb.Append(" '" + EscapeLiteral(ExportTrans.BankName.Trim()) + "','" + EscapeLiteral(ExportTrans.BranchName.Trim()) + "',");
            sb.Append(" '" + EscapeLiteral(drExportTransaction["sBankBranchCity"]) + "','" + EscapeLiteral(ExportTrans.ReinvestFlag) + "',");
            sb.Append(" '" + EscapeLiteral(drExportTransaction["sHoldingMode"]) + "','" + EscapeLiteral(drExportTransaction["sOccupationCode"]) + "',");
            sb.Append(" '" + EscapeLiteral(drExportTransaction["sTaxStatus"]) + "','" + EscapeLiteral(ExportTrans.Remark) + "',");
            sb.Append(" '" + EscapeLiteral(drExportTransaction["sState"]) + "',");
            sb.Append(" '" + EscapeLiteral(ExportTrans.SubTransactionType) + "','" + EscapeLiteral(ExportTrans.DIVPYMEC) + "',");

            if (ExportTrans.ECSNO.Length > 0)
            {
                sb.Append(" '" + EscapeLiteral(ExportTrans.ECSNO) + "',");
            }

            sb.Append(" '" + EscapeLiteral(ExportTrans.BANKCODE) + "',");

            if (ExportTrans.AltFolio.Trim().Length > 0)
            {
                sb.Append(" '" + EscapeLiteral(ExportTrans.AltFolio) + "',");
            }

            string strFH_Valid_PAN = String.Empty, strG_Valid_Pan = String.Empty, strJH1_Valid_PAN = String.Empty, strJH2_Valid_PAN = String.Empty;

            // Each PAN-validity flag is passed through only when it is exactly "Y"; any other
            // value, "N" included, is written as an empty string.
            if (drExportTransaction["sFirstHolderValidPAN"].ToString() == "Y")
                strFH_Valid_PAN = drExportTransaction["sFirstHolderValidPAN"].ToString();

            if (drExportTransaction["sGuardianValidPAN"].ToString() == "Y")
                strG_Valid_Pan = drExportTransaction["sGuardianValidPAN"].ToString();

            if (drExportTransaction["sSecondHolderValidPAN"].ToString() == "Y")
                strJH1_Valid_PAN = drExportTransaction["sSecondHolderValidPAN"].ToString();

            if (drExportTransaction["sThirdHolderValidPAN"].ToString() == "Y")
                strJH2_Valid_PAN = drExportTransaction["sThirdHolderValidPAN"].ToString();

            sb.Append(" '" + EscapeLiteral(ExportTrans.AltBrpkerCode) + "','" + EscapeLiteral(drExportTransaction["sLocationCode"]) + "','" + EscapeLiteral(ExportTrans.REDPYMEC) + "','" + EscapeLiteral(ExportTrans.Pricing) + "',");
            sb.Append(" '" + EscapeLiteral(drExportTransaction["sSecondHolderPANNo"]) + "','" + EscapeLiteral(drExportTransaction["sThirdHolderPANNo"]) + "',");


            string strNomineeName = "";
            if (ExportTrans.NomineeName.Length > 40)
            {
                strNomineeName = ExportTrans.NomineeName.Substring(0, 40);

            }
            else
            {
                strNomineeName = ExportTrans.NomineeName;
            }

            sb.Append(" '" + EscapeLiteral(strNomineeName) + "','" + EscapeLiteral(ExportTrans.NomineeRelation) + "',");
            // GUARDIAN_P takes the guardian PAN, and INSTRMNO and UINNO are written empty.
            sb.Append(" '" + EscapeLiteral(ExportTrans.GuardianPAN) + "','','" + string.Empty + "',");
            sb.Append(" '" + EscapeLiteral(strFH_Valid_PAN) + "','" + EscapeLiteral(strG_Valid_Pan) + "',");
            // After the two joint-holder validity flags come four empty DUMMY values, and GSIPCode
            // fills DUMMY_RES.
            sb.Append(" '" + EscapeLiteral(strJH1_Valid_PAN) + "','" + EscapeLiteral(strJH2_Valid_PAN) + "','','','','','" + EscapeLiteral(ExportTrans.GSIPCode) + "',");

            // The registration date is appended only when it is non-blank, to pair with the
            // SIP_REG_DATE column.
            if (ExportTrans.REGDate.Trim().Length > 0)
            {
                sb.Append(" '" + EscapeLiteral(ExportTrans.REGDate) + "',");
            }

            // "E" is the value written into the EMAIL_ACST column.
            string strHoldMode = "E";
            string strMobileNo = "";
            if (drExportTransaction["sMobileNo"] != null && drExportTransaction["sMobileNo"].ToString() != "" && drExportTransaction["sMobileNo"].ToString() != String.Empty)
            {
                strMobileNo = GenericMethods.UnCompress((byte[])drExportTransaction["sMobileNo"]);
            }

            sb.Append(" '" + EscapeLiteral(drExportTransaction["sFirstHolderMIN"]) + "','" + EscapeLiteral(drExportTransaction["sSecondHolderMIN"]) + "',");
            // IFSC fills both NEFT_CODE and RTGS_CODE, and DP_ID is written empty.
            sb.Append(" '" + EscapeLiteral(drExportTransaction["sThirdHolderMIN"]) + "','" + EscapeLiteral(drExportTransaction["sGuardianMIN"]) + "','" + EscapeLiteral(ExportTrans.IFSC) + "','" + EscapeLiteral(ExportTrans.IFSC) + "','" + strHoldMode + "','" + EscapeLiteral(strMobileNo) + "','',");
            // POA_TYPE comes from configuration, TRXN_MODE is fixed to "W" and TRXN_SIGN to "Y".
            sb.Append(" '" + EscapeLiteral(MFConfigManager.MF_POA_TYPE) + "','W','Y',");

            // City and state are joined with a space and cut to 35 characters for ADDL_CITY, e.g.
            // a 20-character city plus a 20-character state gives 41 and keeps the first 35. State
            // is then cleared so ADDL_STATE is written empty.
            string AlternateCityState = ExportTrans.AlternateCity + " " + ExportTrans.AlternateState;
            string AlternateCityState250 = "";
            if (AlternateCityState.Length > 35)
            {
                AlternateCityState250 = AlternateCityState.Substring(0, 35);
            }
            else
            {
                AlternateCityState250 = AlternateCityState;
            }
            ExportTrans.AlternateState = "";
            sb.Append("'" + EscapeLiteral(ExportTrans.AlternateAddress1) + "','" + EscapeLiteral(ExportTrans.AlternateAddress2) + "','" + EscapeLiteral(ExportTrans.AlternateAddress3) + "',");
            sb.Append("'" + EscapeLiteral(AlternateCityState250) + "','" + EscapeLiteral(ExportTrans.AlternateState) + "','" + EscapeLiteral(ExportTrans.AlternateCountry) + "','" + EscapeLiteral(ExportTrans.AlternatePincode) + "',");

            string IsNRIClient = ExportTrans.NRIClient ? "Y" : "N";
            // The second and third nominee names and relations are written empty. CHECK_FLAG
            // carries the NRI flag as "Y" or "N", and TH_P_PYT carries the third-party payment
            // value.
            sb.Append("'','','','','" + IsNRIClient + "','" + EscapeLiteral(ExportTrans.ThirdPartyPayment) + "','" + EscapeLiteral(ExportTrans.KYC)
                + "','" + EscapeLiteral(ExportTrans.FIRC) + "',");

            if (IsSysTransaction)
            {
                // SIPRefNo, NoOfInstalments and InstalmentId are written unquoted as numbers. The
                // frequency is mapped before writing, and REGDate fills start_date.
                sb.Append(ExportTrans.SIPRefNo + "," + ExportTrans.NoOfInstalments + ",'" + EscapeLiteral(MFCommonMethods.GetFrequencyValueforCAMS(ExportTrans.FrequencyVal)) + "','" + EscapeLiteral(ExportTrans.REGDate) + "','" + EscapeLiteral(ExportTrans.EndDate) + "'," + ExportTrans.InstalmentId + ",");
            }

            if (ExportTrans.TransactionType != "R" && ExportTrans.TransactionType != "SWP")
            {
                // All four PAN-exemption flags are forced to "N" right before they are written,
                // whatever values they held.
                ExportTrans.FirstHolder_PAN_Exempt = "N";
                ExportTrans.JointHolder1_PAN_Exempt = "N";
                ExportTrans.JointHolder2_PAN_Exempt = "N";
                ExportTrans.Guardian_PAN_Exempt = "N";

                // This repeats the condition used for the column list, so the three nominee values
                // appear exactly when their columns were listed.
                if (!string.IsNullOrEmpty(ExportTrans.NomineeDOB) && (ExportTrans.TransactionType == "P" || ExportTrans.TransactionType == "SIP") && ExportTrans.PurchaseType != "A")
                    sb.Append("'" + EscapeLiteral(ExportTrans.NomineeDOB) + "','" + EscapeLiteral(ExportTrans.Nominee_Minor) + "','" + EscapeLiteral(ExportTrans.Nominee_Guardian_Name) + "','" + EscapeLiteral(ExportTrans.FirstHolder_PAN_Exempt) +
                        "','" + EscapeLiteral(ExportTrans.JointHolder1_PAN_Exempt) + "','" + EscapeLiteral(ExportTrans.JointHolder2_PAN_Exempt) + "','" + EscapeLiteral(ExportTrans.Guardian_PAN_Exempt) + "','" + EscapeLiteral(ExportTrans.FirstHolder_Exempt_Category) +
                        "','" + EscapeLiteral(ExportTrans.JointHolder1_Exempt_Category) + "','" + EscapeLiteral(ExportTrans.JointHolder2_Exempt_Category) + "','" + EscapeLiteral(ExportTrans.Guardian_Exempt_Category) + "','" +
                        EscapeLiteral(ExportTrans.FirstHolder_Exempt_ReferenceNo) + "','" + EscapeLiteral(ExportTrans.JointHolder1_Exempt_ReferenceNo) + "','" + EscapeLiteral(ExportTrans.JointHolder2_Exempt_ReferenceNo) + "','" +
                        EscapeLiteral(ExportTrans.Guardian_Exempt_ReferenceNo) + "','" + EscapeLiteral(ExportTrans.EUIN_Opted) + "','" + EscapeLiteral(ExportTrans.EUIN) + "'");
                else
                    sb.Append("'" + EscapeLiteral(ExportTrans.FirstHolder_PAN_Exempt) + "','" + EscapeLiteral(ExportTrans.JointHolder1_PAN_Exempt) + "','" +
                        EscapeLiteral(ExportTrans.JointHolder2_PAN_Exempt) + "','" + EscapeLiteral(ExportTrans.Guardian_PAN_Exempt) + "','" + EscapeLiteral(ExportTrans.FirstHolder_Exempt_Category) + "','" + EscapeLiteral(ExportTrans.JointHolder1_Exempt_Category) +
                        "','" + EscapeLiteral(ExportTrans.JointHolder2_Exempt_Category) + "','" + EscapeLiteral(ExportTrans.Guardian_Exempt_Category) + "','" + EscapeLiteral(ExportTrans.FirstHolder_Exempt_ReferenceNo) + "','" +
                        EscapeLiteral(ExportTrans.JointHolder1_Exempt_ReferenceNo) + "','" + EscapeLiteral(ExportTrans.JointHolder2_Exempt_ReferenceNo) + "','" + EscapeLiteral(ExportTrans.Guardian_Exempt_ReferenceNo) + "','" + EscapeLiteral(ExportTrans.EUIN_Opted)
                        + "','" + EscapeLiteral(ExportTrans.EUIN) + "'");

                if (MFConfigManager.MF_SBFS_NEW_FORMAT == "ON")
                    sb.Append(",'" + EscapeLiteral(ExportTrans.strNomination_Not_Opted) + "','" + EscapeLiteral(ExportTrans.strSubBroker_ARN_Code) + "','" + EscapeLiteral(ExportTrans.strBank_Mandate_Proof_Submitted) + "'");
            }
            else
            {
                sb.Append("'" + EscapeLiteral(ExportTrans.EUIN_Opted) + "','" + EscapeLiteral(ExportTrans.EUIN) + "'");
                if (MFConfigManager.MF_SBFS_NEW_FORMAT == "ON")
                    sb.Append(",'" + EscapeLiteral(ExportTrans.strNomination_Not_Opted) + "','" + EscapeLiteral(ExportTrans.strSubBroker_ARN_Code) + "','" + EscapeLiteral(ExportTrans.strBank_Mandate_Proof_Submitted) + "'");
            }

            // The value list normally ends in a quote; this trim removes a stray trailing comma if
            // one was left.
            if (sb.ToString().EndsWith(","))
            {
                sb = sb.Remove(sb.Length - 1, 1);
            }

            sb.Append(")");

            // When the ErrorLogging app setting is exactly "ON", the full statement is logged with
            // every value in it.
            if (ConfigurationManager.AppSettings["ErrorLogging"] == "ON")
            {
                ErrorLog.WriteLog("RTACams", "InsertTransaction", sb.ToString());
            }

            // 10. Execute Transaction Export Query
            cmdExportData.CommandText = sb.ToString();
            cmdExportData.Connection = conExport;

            // The row is counted before execution; if ExecuteNonQuery throws, the exception leaves
            // the method, no response is returned, and the order status update is skipped.
            GRExport.TotalRecords = GRExport.TotalRecords + 1;
            // After the insert, stp_MFUpdateOrderStatus marks the order with status E, the admin
            // id and the export id. The fund row and the success count follow only if that call
            // reports at least one affected row.
            cmdExportData.ExecuteNonQuery();


            //11.Update Mf_orders Table
            if (DatabaseFactory.CreateDatabase(strMFConnectionString, true).ExecuteNonQuery("stp_MFUpdateOrderStatus", drExportTransaction["nTransactionNo"].ToString(),
                                 (int)LORVETRO.UtilityBL.EOrderStatus.E, ExportTrans.AdminId, ExportTrans.ExportId) > 0)
            {
                //12.Create Fund Query
                System.Text.StringBuilder sFund = new System.Text.StringBuilder();

                // The type was already rewritten from "SIP" to "P" earlier, and the fund
                // connection was opened only for P and SIP exports in CreateExportFiles.
                if (ExportTrans.TransactionType == "P" || ExportTrans.TransactionType == "SIP")
                {
                    if (ExportTrans.sAmount.Length == 0)
                    {
                        // A units-only purchase has an empty amount, so "0.00" is written to the
                        // fund table instead.
                        ExportTrans.sAmount = "0.00";
                    }

                    // The fund table name is bracketed, and all seven values after AMC_CODE are
                    // written as quoted text, the amount and the month-first date included.
                    sFund.Append("INSERT INTO [" + FundFileName + "](AMC_CODE,BANKACNO,SCH_CODE,FOLIO_NO,TXN_NO,TRXN_DATE,AMOUNT,FirstHolderName ) Values('" + EscapeLiteral(ExportTrans.AMCAMCCode) + "',");
                    sFund.Append(" '" + EscapeLiteral(drExportTransaction["sSchemeBankAccountNo"]) + "','" + EscapeLiteral(ExportTrans.AMCSchemeCode) + "',");
                    sFund.Append(" '" + EscapeLiteral(drExportTransaction["sClientAccountNo"]) + "','" + EscapeLiteral(ExportTrans.TransactionSeqNo) + "',");
                    sFund.Append(" '" + EscapeLiteral(ExportTrans.TransDate) + "','" + EscapeLiteral(ExportTrans.sAmount) + "','" + EscapeLiteral(ExportTrans.SoloAppName) + "')");

                    cmdFundExportData.CommandText = sFund.ToString();
                    cmdFundExportData.Connection = conFundExport;
                    cmdFundExportData.ExecuteNonQuery();

                }
                // The success count rises whenever the status update affected rows, whether or not
                // a fund row was written.
                GRExport.SucessRecords = GRExport.SucessRecords + 1;
            }


            //13. Return export response

            return GRExport;

        }

        /// <summary>
        /// Formats a value for use inside a quoted SQL string literal.
        /// </summary>
        private static string EscapeLiteral(object value)
        {
            // Convert.ToString turns null and DBNull into "", so missing columns become empty
            // literals, and each apostrophe is doubled, e.g. a'b becomes a''b.
            return Convert.ToString(value).Replace("'", "''");
        }

        #endregion Methods
    }
}
