/*
 * Exports investment transactions into dBASE tables, and non-financial changes into an Excel
 * sheet, through the Jet OLE DB provider, by overriding hooks of the RTA base class.
 * CreateExportFiles opens or creates the main transaction table and the fund, remittance, MIS and
 * annexure tables for one run. InsertTransaction is then called once per transaction row: it
 * writes through those same open connections and marks the order through stp_MFUpdateOrderStatus.
 * Annexure rows roll over to a new DOC_n file every 50 rows, using instance counters that persist
 * across calls. CreateNCTFile opens the sheet that the InsertModify*, InsertBankDetails,
 * InsertNomination and InsertAddressChange methods fill, while the static GenerateSIPMasterFile
 * builds a separate SIP master or status file from a DataTable. Every SQL statement is built by
 * string concatenation, and EscapeLiteral doubles single quotes in many free-text values.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Text;

using LORVETRO.Constants;
using LORVETRO.GenericBL;
using Microsoft.VisualBasic;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Globalization;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Instance state is per export run. CreateExportFiles must run before InsertTransaction,
    /// because InsertTransaction writes through the connections and commands it opens: conExport,
    /// conFundExport, conRemitExport, conMISExport and conKarvyAnnexure1Export.
    /// </summary>
    public class RTAKarvy : RTA
    {
        /// <summary>
        /// Rows written to the current annexure file. When it reaches intKarvyAnnexureBatchSize the
        /// file rolls over and the counter is reset to 0, so each file holds serials 1 to 50.
        /// </summary>
        int intKarvyAnnexureSerialNo;
        /// <summary>
        /// Annexure rows per DOC file. With 50, the 51st qualifying transaction closes DOC_1,
        /// renames it and starts DOC_2.
        /// </summary>
        int intKarvyAnnexureBatchSize = 50;
        /// <summary>
        /// Suffix for the next annexure table name DOC_n and for the renamed file. It starts at 1
        /// and changes only on rollover.
        /// </summary>
        int intKarvyAnnexureFileSerial = 1;
        /// <summary>
        /// Running total of annexure rows across all files of this instance. Unlike the per-file
        /// serial, it is not reset on rollover.
        /// </summary>
        int intKarvyAnnexureNoOfRecords;

        /// <summary>
        /// Table name of the annexure file currently open. CreateKarvyAnnexureFile sets it, and
        /// InsertTransaction and RenameAnnexureFile use it; under the dBASE driver the table is the
        /// file &lt;name&gt;.dbf in the target folder.
        /// </summary>
        string strKarvyAnnexureFileName = string.Empty;
        /// <summary>
        /// Registration date as dd-MMM-yyyy. InsertTransaction sets it for SIP, SWP, STP, TI and TO
        /// rows and later reads it for the SIP_ST_DT value and each MIS Starting_Date. As a field,
        /// it keeps its last value during calls for other types.
        /// </summary>
        string strSIPStartdate = string.Empty;

        bool bExportMISFiles;
        /// <summary>
        /// Set once CreateExportFiles finds a row with KarvyCount 0 and opens the annexure file.
        /// </summary>
        bool bKarvyAnnexureFiles;

        /// <summary>
        /// Kept as one instance so successive batch numbers come from one sequence instead of a new
        /// generator per call.
        /// </summary>
        Random randToken = new Random();
        #region "Constuctors"
        /// <summary>
        /// Each object starts with a fresh ExportTransaction. InsertTransaction rewrites several of
        /// its values in place: TransactionType SIP becomes P, dates become MM/dd/yyyy text, and a
        /// folio like 1234/5 is split. Values read after a call are therefore the converted ones.
        /// </summary>
        public RTAKarvy()
        {
            ExportTrans = new ExportTransaction();
        }

        #endregion

        #region "Karvy Annexure Export Methods"


        /// <summary>
        /// Gives the current annexure file its batch id: SMF followed by Random.Next(99999999), a
        /// value from 0 to 99999998 with no zero padding. So 4521 yields SMF4521, and the length
        /// varies. It runs right after each CreateKarvyAnnexureFile, so all rows of one file share
        /// one id.
        /// </summary>
        private void GenerateKarvyAnnexureBatchNo()
        {
            ExportTrans.KarvyAnnexureBatchNo = "SMF" + randToken.Next(99999999).ToString();
        }

        /// <summary>
        /// Prepares a value for a single-quoted SQL literal. Convert.ToString turns null and DBNull
        /// into an empty string, and each apostrophe is doubled, so O'Neil becomes O''Neil. Values
        /// that do not pass through this helper are inserted as they are.
        /// </summary>
        private static string EscapeLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Opens a new Jet dBASE connection on the annexure folder and creates table
        /// DOC_&lt;serial&gt; with sixteen positional columns, Field1 to Field16. The annexure
        /// insert in InsertTransaction has no column list, so its values must keep this exact
        /// order. The connection and command stay on the fields for later inserts; the method
        /// returns true, and failures surface as exceptions.
        /// </summary>
        protected override bool CreateKarvyAnnexureFile()
        {
            //Initialze Export File
            conKarvyAnnexure1Export = new OleDbConnection();
            cmdKarvyAnnexure1ExportData = new OleDbCommand();

            // With serial 1 the table, and so the file, is DOC_1; each rollover moves to DOC_2,
            // DOC_3 and so on.
            strKarvyAnnexureFileName = "DOC_" + intKarvyAnnexureFileSerial;
            // For the dBASE driver the Data Source is a folder, and each table is a .dbf file
            // inside it.
            string strConString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + KarvyAnnexureFilePath + ";Extended Properties=\"DBASE 5.0;\";";
            conKarvyAnnexure1Export.ConnectionString = strConString;
            conKarvyAnnexure1Export.Open();

            string strCreate = "Create Table " + strKarvyAnnexureFileName + " (Field1 char(20),Field2 numeric(15),Field3 char(15),Field4 char(3),Field5 char(20),Field6 char(20),Field7 char(15),Field8 char(10),Field9 char(70),Field10 char(1),Field11 char(1),Field12 char(20),Field13 char(30),Field14 char(10),Field15 char(20),Field16 char(1))";

            cmdKarvyAnnexure1ExportData.CommandText = strCreate;
            cmdKarvyAnnexure1ExportData.Connection = conKarvyAnnexure1Export;
            cmdKarvyAnnexure1ExportData.ExecuteNonQuery();

            return true;
        }

        /// <summary>
        /// Moves a finished annexure file to its final name. The ARN code is left-padded with zeros
        /// to at least four characters, then today's date as ddMMyy and the file serial are
        /// appended. For example, ARN 12 on file 1 gives DOC_0012&lt;ddMMyy&gt;_1.dbf; a code of
        /// four or more characters is kept unchanged.
        /// </summary>
        protected override void RenameAnnexureFile(string strARNCode)
        {
            while (strARNCode.Length < 4)
            {
                strARNCode = "0" + strARNCode;
            }

            // File.Move throws if the destination already exists, for example a second file with
            // the same ARN code, day and serial. InsertTransaction closes the connection before
            // calling this.
            File.Move( KarvyAnnexureFilePath + "\\" + strKarvyAnnexureFileName + ".dbf", KarvyAnnexureFilePath + "\\DOC_" + strARNCode + DateTime.Today.ToString("ddMMyy") + "_" + intKarvyAnnexureFileSerial + ".dbf");
        }


        /// <summary>
        /// Closes the annexure connection only if it is open, and disposes its command, so the .dbf
        /// can then be moved. The next CreateKarvyAnnexureFile creates a new connection and
        /// command.
        /// </summary>
        private void CloseKarvyAnnexureFile()
        {
            if (conKarvyAnnexure1Export.State == ConnectionState.Open)
            {
                conKarvyAnnexure1Export.Close();
            }
            if (cmdKarvyAnnexure1ExportData != null)
            {
                cmdKarvyAnnexure1ExportData.Dispose();
            }
        }
        #endregion

        #region "Overriding the virtual methods"

        /// <summary>
        /// Prepares every output of one export run before any InsertTransaction call. The main
        /// table is created from scratch when MF_KARVY_OLD is ON, otherwise copied from a template
        /// .dbf. Fund and remittance tables are set up only for P and SIP runs, an MIS table only
        /// for SIP, SWP and STP, and an annexure file only if some row has KarvyCount 0. Every
        /// connection opened here stays open for InsertTransaction, and errors propagate as
        /// exceptions.
        /// </summary>
        protected override bool CreateExportFiles(string strAMCCode, String strExportTransactionType, DataTable dtTransList)
        {
            //Initialze Export File
            string strConString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DBFFilePath + ";Extended Properties=\"DBASE 5.0;\";";
            conExport = new OleDbConnection();
            cmdExportData = new OleDbCommand();
            string strCreate = string.Empty;
            string strMISConString;

            // Old layout: the full column list is declared here, including joint holder income,
            // net worth and PEP columns. The MF_KARVY_OLD branch of InsertTransaction names only
            // columns from this list.
            if (MFConfigManager.MF_KARVY_OLD == "ON")
            {
                strCreate = "Create Table " + DBFFileName + " (AMC_CODE char(3),BROKE_CD char(20),SBBR_CODE char(15),USER_CODE char(10),USR_TXN_NO char(10),APPL_NO char(10),FOLIO_NO char(15),CK_DIG_NO char(10),TRXN_TYPE char(7),SCH_CODE char(5),FIRST_NAME char(70),JONT_NAME1 char(35),JONT_NAME2 char(35),ADD1 char(40),ADD2 char(40),ADD3 char(40),CITY char(35),PINCODE char(15),PHONE_OFF char(15),MOBILE_NO char(15),TRXN_DATE date,TRXN_TIME char(10),UNITS Numeric(20,4),AMOUNT Numeric(20,2),CLOS_AC_CH char(1),DOB date,GUARDIAN char(35),TAX_NUMBER char(40),PHONE_RES char(15),FAX_OFF char(15),FAX_RES char(15),EMAIL char(50),ACCT_NO char(40),ACCT_TYPE char(5),BANK_NAME char(40),BR_NAME char(40),BANK_CITY char(35),REINV_TAG char(1),HOLD_NATUR char(2),OCC_CODE char(2),TAX_STATUS char(2),REMARKS char(250),STATE char(2),PAN_2_HLDR char(40),PAN_3_HLDR char(40),Guard_PAN char(40),LOCATION char(10),UINNO char(10),FORM6061 char(1),FORM6061J1 char(1),FORM6061J2 char(1),PAY_MEC char(1),RTGS_CD char(11),NEFT_CD char(11),MICR_CD char(9),DEPBANK char(40),DEP_ACNO char(50),DEP_DATE date,DEP_RFNo char(25),SUB_TRXN_T char(6),SIP_RFNO char(10),SIP_RGDT date,NOM_NAME char(40),NOM_RELA char(40),KYC_FLG char(1),POA_STAT char(1),MOD_TRXN char(1),SIGN_VF char(1),CUST_ID char(12),LOG_WT char(70),LOG_PE char(70),DPID char(25),ClientID char(25),NRI_SOF char(25),EUIN char(16),EUIN_OPT char(1),INCSLAB_J1 CHAR(30),NET_WOR_J1 Numeric(25,2),NETDATE_J1 DATE,PEP_J1 CHAR(1),INCSLAB_J2 CHAR(30),NET_WOR_J2 Numeric(25,2),NETDATE_J2 DATE,PEP_J2 CHAR(1),INCSLAB_J3 CHAR(30),NET_WOR_J3 Numeric(25,2),NETDATE_J3 DATE,PEP_J3 CHAR(1),INCSLAB_GR CHAR(30),NET_WOR_GR Numeric(25,2),NETDATE_GR DATE,PEP_GR CHAR(1),Forex_MCS CHAR(1),GAME_GABLE CHAR(1),LS_ML_PA CHAR(1))";
                conExport.ConnectionString = strConString;
                cmdExportData.CommandText = strCreate;
                cmdExportData.Connection = conExport;
                conExport.Open();
                cmdExportData.ExecuteNonQuery();
            }
            else
            {
                //Copy the Empty File to MF path.
                string strEmptyFile = Path.Combine(MFServiceExecutionPath + "\\Files\\Transaction\\Karvy.dbf");
                // New layout: the table structure comes from the template .dbf under
                // Files\Transaction in the service path. The template is copied only if the target
                // file does not exist, so an existing file is reused and appended to. No CREATE
                // TABLE runs on this path, so the newer columns that InsertTransaction names, such
                // as NOM2_NAME and Dummy1, must exist in the template.
                string strMFFile = DBFFilePath + "\\" + DBFFileName;

                if (!File.Exists(strMFFile))
                {
                    File.Copy(strEmptyFile, strMFFile);
                }

                conExport.ConnectionString = strConString;
                conExport.Open();
            }

            //Fund and Remittance Files
            if (strExportTransactionType == "P" || strExportTransactionType == "SIP")
            {
                // The fund and remittance connections exist only after a P or SIP run set them up.
                // InsertTransaction's fund block uses them for P rows, including former SIP rows.
                conFundExport = new OleDbConnection();
                cmdFundExportData = new OleDbCommand();
                string strFundConString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + FundFilePath + ";Extended Properties=\"DBASE 5.0;\";";
                conFundExport.ConnectionString = strFundConString;
                conFundExport.Open();

                conRemitExport = new OleDbConnection();
                cmdRemitExportData = new OleDbCommand();
                string strRemitConString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + RemittPath + ";Extended Properties=\"DBASE 5.0;\";";
                conRemitExport.ConnectionString = strRemitConString;
                conRemitExport.Open();

                string strFundCreate = string.Empty;
                string strRemittCreate = string.Empty;

                // The special-cased AMC code gets an extra AMTDEPOSITBANK fund column and its own
                // remittance table. Other AMCs get only the eight-column fund table, and their
                // remittance connection stays open with no table.
                if (strAMCCode == "UTI")
                {
                    strFundCreate = "Create Table " + FundFileName + " (AMC_CODE char(15),BANKACNO char(50),SCH_CODE char(15),FOLIO_NO char(20),TXN_NO char(15),TRXN_DATE date,AMOUNT numeric(25,2),FirstHolderName char(70),AMTDEPOSITBANK char(40))";
                    strRemittCreate = "Create Table " + RemittName + " (Scheme_Code char(15),UFC_Code char(3),BatchNo char(10),Remittance_Date char(15),Deposit_Date char(15),Sale char(1),AMOUNT numeric(25,2))";
                }
                else
                {
                    strFundCreate = "Create Table " + FundFileName + " (AMC_CODE char(15),BANKACNO char(50),SCH_CODE char(15),FOLIO_NO char(20),TXN_NO char(15),TRXN_DATE date,AMOUNT numeric(25,2),FirstHolderName char(70))";
                }

                // The remittance table is created under the same AMC check that InsertTransaction
                // uses before inserting remittance rows, so the two stay paired.
                if (strAMCCode == "UTI")
                {
                    cmdRemitExportData.CommandText = strRemittCreate;
                    cmdRemitExportData.Connection = conRemitExport;
                    cmdRemitExportData.ExecuteNonQuery();
                }

                cmdFundExportData.CommandText = strFundCreate;
                cmdFundExportData.Connection = conFundExport;
                cmdFundExportData.ExecuteNonQuery();
            }

            //MIS File
            conMISExport = new OleDbConnection();
            cmdMISExportData = new OleDbCommand();
            strMISConString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + MISFilePath + ";Extended Properties=\"DBASE 5.0;\";";
            conMISExport.ConnectionString = strMISConString;
            conMISExport.Open();
            string strCreateMIS = string.Empty;
            bool bMIS = false;
            if (strExportTransactionType == "SIP")
            {
                // The SIP layout is split over two strings. InsertTransaction names Date_of_Birth
                // only when NomineeDOB is non-empty, so the column is left blank otherwise.
                strCreateMIS = "Create Table " + MISFileName + " (Fund char(3),Schemecode char(5),Option1 char(1),Account_number char(15),Investor_name char(70),Frequency char(1),Starting_Date date,Ending_Date\tdate,No_of_Instalments numeric(3,0),Amount numeric(25,2),Agent_Code char(20),SIP_Ref_No char(10),Appl_No char(10),Dep_Bank_Name char(40),SIP_Due_date date,Nominee_Name char(40),Nominee_Relation char(40),Date_of_Birth date,";
                strCreateMIS += "Insurance_Flag char(1),Pan_Number char(10),DOC_Category char(200),DOC_Number char(100),Remarks char(250))";

                bMIS = true;

            }
            else if (strExportTransactionType == "SWP")
            {
                // SWP rows use Acno and SWD_* where SIP uses Account_number and SIP_*. Type
                // receives the option export value.
                strCreateMIS = "Create Table " + MISFileName + " (Fund char(3),Schemecode char(5),Option1 char(1),Acno char(15),Investor_name char(70),Frequency char(1),Starting_Date date,Ending_Date date,No_of_Instalments numeric(3,0),Amount numeric(25,2),Agent_Code char(20),SWD_Ref_No\tchar(10),Appl_No char(10),Bank_Name char(40),SWD_Due_date date,Type char(1))";
                bMIS = true;
            }
            else if (strExportTransactionType == "STP")
            {
                // STP rows hold both the source scheme and option (FSchemecode, FOption) and the
                // target scheme and option (TSchemecode, TOption).
                strCreateMIS = "Create Table " + MISFileName + " (Fund char(3),FSchemecode char(5),FOption char(1),Acno char(15),Investor_name char(70),TSchemecode char(5),TOption char(1),Frequency char(1),Starting_Date date,Ending_Date date,No_of_Instalments numeric(3,0),Amount numeric(25,2),Agent_Code char(20),STP_Ref_No char(10),Appl_No char(10),Bank_Name char(40),STP_Due_date date,Type char(1))";
                bMIS = true;
            }

            

            // For any other type string bMIS stays false, so no command is sent with empty text.
            if (bMIS)
            {
                cmdMISExportData.CommandText = strCreateMIS;
                cmdMISExportData.Connection = conMISExport;
                cmdMISExportData.ExecuteNonQuery();
            }

            //Karvy Annexure File
            DataView dv = dtTransList.DefaultView;
            dv.RowFilter = "KarvyCount = 0";

            if (dv.ToTable().Rows.Count > 0)
            {
                bKarvyAnnexureFiles = true;
                CreateKarvyAnnexureFile();
                GenerateKarvyAnnexureBatchNo();
            }
            return true;
        }
        /// <summary>
        /// Builds a standalone SIP file in strFilePath from the rows that match the [418] filter.
        /// GeneratedFile and GeneratedFileID write a master table with one row per SIP, and
        /// GeneratedFileID also calls stp_MFUpdateSIPReqDtExportStatus with each row's column 401.
        /// Any other export type writes a status table holding only Completed and Terminated SIPs.
        /// Exceptions are logged through ErrorLog and returned as false; success returns true.
        /// </summary>
        public static bool GenerateSIPMasterFile(string strFileName, string strFilePath, DataTable dtSIPDetails, MFConstants.SIPMasterExportType ExportType)
        {
            try
            {
                OleDbConnection conSIPExport = new OleDbConnection();
                OleDbCommand cmdSIPExportData = new OleDbCommand();
              
                string strConString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strFilePath + ";Extended Properties=\"DBASE 5.0;\";";

                DataView dv = dtSIPDetails.DefaultView;
                // Filtering the caller's DefaultView and copying with ToTable leaves dtSIPDetails
                // as a new table holding only the matching rows. With none, the table is still
                // created but stays empty.
                dv.RowFilter = "[418] = 'KARVY'";
                dtSIPDetails = dv.ToTable();

                Database dbMutual;
                if (ExportType == MFConstants.SIPMasterExportType.GeneratedFile || ExportType == MFConstants.SIPMasterExportType.GeneratedFileID)
                {
                    // Only GeneratedFileID needs a database handle. In GeneratedFile mode dbMutual
                    // stays null, and it is never used because the status call sits under the same
                    // check.
                    dbMutual = null;
                    if (ExportType == MFConstants.SIPMasterExportType.GeneratedFileID)
                    {
                        dbMutual = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
                    }
                    conSIPExport.ConnectionString = strConString;
                    conSIPExport.Open();

                    // The tabs and spaces inside the column list are only whitespace between each
                    // name and its type.
                    string strCreate = "Create Table " + strFileName + " (";
                    strCreate += "FUND_CD\t    char(3),";
                    strCreate += "SCH_CODE\tchar(5),";
                    strCreate += "FOLIO_NO\tchar(15),";
                    strCreate += "INV_NAME\tchar(70),";
                    strCreate += "SIP_FREQ\tchar(1),";
                    strCreate += "SIP_TYPE\tchar(1),";
                    strCreate += "ST_DATE\t    date,";
                    strCreate += "END_DATE\tdate,";
                    strCreate += "REG_DATE\tdate,";
                    strCreate += "NO_INST\t    numeric(3),";
                    strCreate += "INST_AMT\tnumeric(25),";
                    strCreate += "BRK_CODE\tchar(20),";
                    strCreate += "SUB_BRCD\tchar(20),";
                    strCreate += "URN_NO\t    char(15),";
                    strCreate += "BNK_ACNO\tchar(20),";
                    strCreate += "BNK_NAME\tchar(40),";
                    strCreate += "BNK_TYPE\tchar(3),";
                    strCreate += "BNK_BR      char(40),";
                    strCreate += "REMARKS\t    char(250)";
                    strCreate += ")";

                    cmdSIPExportData.CommandText = strCreate;
                    cmdSIPExportData.Connection = conSIPExport;
                    cmdSIPExportData.ExecuteNonQuery();

                    // Every master row is written with SIP_TYPE N.
                    string strSIPType = "N";
                    string strDate = string.Empty;
                    string strEndDate = string.Empty;
                    string strRegDate = string.Empty;
                    string strRefNo = string.Empty;
                    StringBuilder strInsert = new StringBuilder();

                    foreach (DataRow drow in dtSIPDetails.Rows)
                    {
                        // Dates are written as MM/dd/yyyy text: ST_DATE from column 415, REG_DATE
                        // from column 429, and END_DATE from CalculateSIPEndDate given columns
                        // 418, 409, 411 and 415. Convert.ToDateTime uses the current culture, so
                        // those strings must parse in it.
                        strDate = Convert.ToDateTime(drow["415"].ToString()).ToString("MM/dd/yyyy");
                        strEndDate = MFCommonMethods.CalculateSIPEndDate(drow["418"].ToString(), drow["409"].ToString(), drow["411"].ToString(), drow["415"].ToString());
                        strRegDate = Convert.ToDateTime(drow["429"].ToString()).ToString("MM/dd/yyyy");
                        // Column 401 goes into URN_NO and is also the key passed to the export
                        // status procedure.
                        strRefNo = drow["401"].ToString();

                        strInsert = new StringBuilder();
                        strInsert.Append("INSERT INTO [" + strFileName + "](FUND_CD,SCH_CODE,FOLIO_NO,INV_NAME,SIP_FREQ,SIP_TYPE,ST_DATE,END_DATE,REG_DATE,NO_INST,INST_AMT,BRK_CODE,SUB_BRCD,URN_NO,BNK_ACNO,BNK_NAME,BNK_TYPE,BNK_BR,REMARKS)");
                        strInsert.Append(" Values('" + drow["AMCAMCCode"].ToString() + "',");
                        strInsert.Append(" '" + drow["sAMCSchemeCode"].ToString() + "',");
                        strInsert.Append(" '" + drow["408"].ToString() + "',");
                        strInsert.Append(" '" + EscapeLiteral(drow["sInvestorName"]) + "',");
                        strInsert.Append(" '" + drow["409"].ToString() + "',");
                        strInsert.Append(" '" + strSIPType + "',");
                        strInsert.Append(" '" + strDate + "',");
                        strInsert.Append(" '" + strEndDate + "',");
                        strInsert.Append(" '" + strRegDate + "',");
                        // NO_INST (column 411) and INST_AMT (column 410) are inserted unquoted as
                        // numbers, so they must hold numeric text. Investor name and bank details
                        // pass through EscapeLiteral; codes are inserted as they are.
                        strInsert.Append(" " + drow["411"].ToString() + ",");
                        strInsert.Append(" " + drow["410"].ToString() + ",");
                        strInsert.Append(" '" + drow["sBrokerCode"].ToString() + "',");
                        strInsert.Append(" '" + drow["sSubBrokerCode"].ToString() + "',");
                        strInsert.Append(" '" + strRefNo + "',");
                        strInsert.Append(" '" + EscapeLiteral(drow["sAccountNo"]) + "',");
                        strInsert.Append(" '" + EscapeLiteral(drow["sBankName"]) + "',");
                        strInsert.Append(" '" + EscapeLiteral(drow["sAccountTypeDesc"]) + "',");
                        strInsert.Append(" '" + EscapeLiteral(drow["sBankBranchName"]) + "',");
                        // REMARKS is always empty.
                        strInsert.Append(" '')");

                        cmdSIPExportData.CommandText = strInsert.ToString();
                        cmdSIPExportData.Connection = conSIPExport;
                        cmdSIPExportData.ExecuteNonQuery();

                        // The status call follows each row's insert. If a row fails, earlier rows
                        // are already written and marked, and later rows are neither.
                        if (ExportType == MFConstants.SIPMasterExportType.GeneratedFileID)
                        {
                            dbMutual.ExecuteNonQuery("stp_MFUpdateSIPReqDtExportStatus", new object[] { strRefNo });
                        }
                    }
                }
                else
                {
                    // Status branch, taken for any export type other than the two generated ones.
                    // Its table holds only identity, status, reason and termination date.
                    conSIPExport.ConnectionString = strConString;
                    conSIPExport.Open();
                    // Discontinued / Completed status file
                    string strCreate = "Create Table " + strFileName + " (";
                    strCreate += "FUND_CD\t    char(3),";
                    strCreate += "SCH_CODE\tchar(5),";
                    strCreate += "FOLIO_NO\tchar(15),";
                    strCreate += "URN_NO\t    char(15),";
                    strCreate += "SIP_STATUS\tchar(40),";
                    strCreate += "SIP_REASON  char(180),";
                    strCreate += "SIP_TERMIDATE date";
                    strCreate += ")";

                    cmdSIPExportData.CommandText = strCreate;
                    cmdSIPExportData.Connection = conSIPExport;
                    cmdSIPExportData.ExecuteNonQuery();

                    DataView dvSIP;
                    dvSIP = dtSIPDetails.DefaultView;
                    // Keeps only rows whose column 417 equals the integer value of Completed or
                    // Terminated. dvSIP is the default view of the already filtered copy. The same
                    // filter string is also assigned to dv, the caller's table view, replacing the
                    // earlier filter there.
                    dv.RowFilter = dvSIP.RowFilter = "[417] in (" + (int)MFConstants.SIPStatus.Completed + "," + (int)MFConstants.SIPStatus.Terminated + ")";

                    dtSIPDetails = dvSIP.ToTable();
                    StringBuilder strInsert = new StringBuilder();

                    foreach (DataRow drow in dtSIPDetails.Rows)
                    {
                        string strSIPStatus = string.Empty;
                        string strSIPReason = "";

                        // TerminationDate is read for every row, so it must parse as a date even
                        // for Completed SIPs.
                        string strTerminationDate = Convert.ToDateTime(drow["TerminationDate"].ToString()).ToString("MM/dd/yyyy");
                        // Completed maps to status and reason Completed; Terminated maps to status
                        // Terminated with reason Discontinued. The filter leaves only these two
                        // values, so a status is always set.
                        if (drow["417"].ToString() == ((int)LORVETRO.Constants.MFConstants.SIPStatus.Completed).ToString())
                        {
                            strSIPStatus = "Completed";
                            strSIPReason = "Completed";
                        }
                        else if (drow["417"].ToString() == ((int)LORVETRO.Constants.MFConstants.SIPStatus.Terminated).ToString())
                        {
                            strSIPStatus = "Terminated";
                            strSIPReason = "Discontinued";
                        }
                        strInsert = new StringBuilder();
                        strInsert.Append("INSERT INTO [" + strFileName + "](FUND_CD,SCH_CODE,FOLIO_NO,URN_NO,SIP_STATUS,SIP_REASON,SIP_TERMIDATE)");
                        strInsert.Append(" Values('" + drow["AMCAMCCode"].ToString() + "',");
                        strInsert.Append(" '" + drow["sAMCSchemeCode"].ToString() + "',");
                        strInsert.Append(" '" + drow["408"].ToString() + "',");
                        strInsert.Append(" '" + drow["401"].ToString() + "',");
                        strInsert.Append(" '" + strSIPStatus + "',");
                        strInsert.Append(" '" + strSIPReason + "',");
                        strInsert.Append(" '" + strTerminationDate + "')");

                        cmdSIPExportData.CommandText = strInsert.ToString();
                        cmdSIPExportData.Connection = conSIPExport;
                        cmdSIPExportData.ExecuteNonQuery();

                    }
                }

                if (conSIPExport != null)
                {
                    if (conSIPExport.State.Equals(ConnectionState.Open))
                    {
                        conSIPExport.Close();
                    }
                }

                if (cmdSIPExportData != null)
                {
                    cmdSIPExportData.Dispose();
                }

               
            }
            catch (Exception ex)
            {
                //Log the Exception
                ErrorLog.WriteLog("RTAKarvy.cs", "GenerateSIPMasterFile.cs", ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes one transaction into the main table. Once stp_MFUpdateOrderStatus reports an
        /// affected row, it also writes to the fund, remittance, MIS and annexure tables opened by
        /// CreateExportFiles. It first normalises dates, payout codes, type codes, units, amount
        /// and folio in ExportTrans. It then builds the column list and the value list in two
        /// passes, which must add optional columns under identical conditions. The response counts
        /// this row only: TotalRecords 1, and SucessRecords 1 or 0.
        /// </summary>
        protected override GenericResponse InsertTransaction(string strAMCCode, DataRow drExportTransaction, string strMFConnectionString, String strExportTransactionType)
        {
            GenericResponse stTransExportResponse = new GenericResponse();
            string strCreate = string.Empty;
            StringBuilder strInsert;
            double dblPurchaseAmount;
            string strPayoutMechanism;
            string strBatchNo;
            string strRemitDay;

            // DOB becomes MM/dd/yyyy through ConvertToDateTime. If the result equals the default
            // date string checked next, it is blanked so DOB is sent empty.
            if (!string.IsNullOrEmpty(ExportTrans.DOB))
            {
                ExportTrans.DOB = MFCommonMethods.ConvertToDateTime(ExportTrans.DOB).ToString("MM/dd/yyyy");
            }

            if (ExportTrans.DOB == "01/01/1900")
            {
                ExportTrans.DOB = "";
            }

            // When MF_EXPORT_TRANSACTION_DATE is ON, date and time come from the row's
            // dtTransactionDateTime; otherwise from the clock at export time. LOG_WT joins the
            // date as dd/MM/yyyy, the time as HH:mm:ss and TransactionSeqNo with $; time 14:05:09
            // and sequence 987 give <dd/MM/yyyy>$14:05:09$987. LOG_WT is built before TI rows
            // replace TransactionSeqNo, so it keeps the original number.
            if (MFConfigManager.MF_EXPORT_TRANSACTION_DATE == "ON")
            {
                ExportTrans.TransDate = drExportTransaction["dtTransactionDateTime"].ToString().Trim();
                ExportTrans.TransTime = drExportTransaction["dtTransactionDateTime"].ToString().Trim();
                ExportTrans.TransTime = Convert.ToDateTime(ExportTrans.TransTime).ToString("HH:mm:ss");
                ExportTrans.LOG_WT = Convert.ToDateTime(ExportTrans.TransDate).ToString("dd/MM/yyyy") + "$" + ExportTrans.TransTime + "$" + ExportTrans.TransactionSeqNo;
                // Must run after LOG_WT, because it overwrites TransDate with the MM/dd/yyyy form
                // used for TRXN_DATE and DEP_DATE.
                ExportTrans.TransDate = Convert.ToDateTime(ExportTrans.TransDate).ToString("MM/dd/yyyy");
            }
            else
            {
                ExportTrans.TransDate = System.DateTime.Today.ToString("MM/dd/yyyy");

                ExportTrans.TransTime = DateTime.Now.ToString("HH:mm:ss");
                ExportTrans.LOG_WT = System.DateTime.Today.ToString("dd/MM/yyyy") + "$" + ExportTrans.TransTime + "$" + ExportTrans.TransactionSeqNo;
            }

            if (!string.IsNullOrEmpty(ExportTrans.NomineeDOB))
            {
                ExportTrans.NomineeDOB = MFCommonMethods.ConvertToDateTime(ExportTrans.NomineeDOB).ToString("MM/dd/yyyy");
            }

            if (ExportTrans.TransDate == "01/01/1900")
            {
                ExportTrans.TransDate = "";
            }

            // For the special-cased AMC the batch number is 6, then RemittanceCode, then 3, then
            // today as ddMMyy, so a RemittanceCode of AB gives 6AB3 followed by six date digits.
            // This value is also the remark and later the remittance BatchNo. Other AMCs take the
            // remark from sRemarks.
            if (strAMCCode == "UTI")
            {
                strBatchNo = "";
                strRemitDay = "";

                strBatchNo = "3";
                strRemitDay = DateTime.Today.ToString("ddMMyy");

                ExportTrans.BatchNo = "6" + ExportTrans.RemittanceCode + strBatchNo + strRemitDay;

                ExportTrans.Remark = ExportTrans.BatchNo;
            }
            else
            {
                ExportTrans.Remark = drExportTransaction["sRemarks"].ToString();
            }

            // This registration-date handling applies only to these types and runs before SIP and
            // SWP are renamed below. strSIPStartdate comes from REGDate1 as dd-MMM-yyyy and is
            // cleared together with REGDate when REGDate equals the default date string. An empty
            // REGDate later drops both the SIP_RGDT column and its value.
            if (ExportTrans.TransactionType == "SIP" || ExportTrans.TransactionType == "SWP" || ExportTrans.TransactionType == "STP" || ExportTrans.TransactionType == "TI" || ExportTrans.TransactionType == "TO")
            {
                if (!string.IsNullOrEmpty(ExportTrans.REGDate))
                {
                    ExportTrans.REGDate = Convert.ToDateTime(ExportTrans.REGDate).ToString("MM/dd/yyyy");
                }

                strSIPStartdate = ExportTrans.REGDate1.ToString("dd-MMM-yyyy");
                if (ExportTrans.REGDate == "01/01/1900")
                {
                    ExportTrans.REGDate = "";
                    strSIPStartdate = string.Empty;
                }
            }

            // Payout mechanism AM takes both payout codes from sAMCPayoutCode. Any other value is
            // used directly for both, and N, R or E also stores sPAYMECCode as NEFTNO, RTGSNO or
            // MICRNO. Only MICRNO reaches the main table (MICR_CD); RTGS_CD and NEFT_CD both
            // receive ExportTrans.IFSC. An empty result falls back to C.
            strPayoutMechanism = Convert.ToString(drExportTransaction["sPAYMEC"]).Trim();
            if (strPayoutMechanism == "AM")
            {
                ExportTrans.REDPYMEC = Convert.ToString(drExportTransaction["sAMCPayoutCode"]).Trim();
                ExportTrans.DIVPYMEC = Convert.ToString(drExportTransaction["sAMCPayoutCode"]).Trim();

            }
            else
            {
                ExportTrans.REDPYMEC = strPayoutMechanism;
                ExportTrans.DIVPYMEC = strPayoutMechanism;

                if (ExportTrans.REDPYMEC == "N")
                {
                    ExportTrans.NEFTNO = Convert.ToString(drExportTransaction["sPAYMECCode"]).Trim();
                }
                else if (ExportTrans.REDPYMEC == "R")
                {
                    ExportTrans.RTGSNO = Convert.ToString(drExportTransaction["sPAYMECCode"]).Trim();
                }
                else if (ExportTrans.REDPYMEC == "E")
                {
                    ExportTrans.MICRNO = Convert.ToString(drExportTransaction["sPAYMECCode"]).Trim();
                }
            }

            if (string.IsNullOrEmpty(ExportTrans.REDPYMEC))
            {
                ExportTrans.REDPYMEC = "C";
            }

            if (string.IsNullOrEmpty(ExportTrans.DIVPYMEC))
            {
                ExportTrans.DIVPYMEC = "C";
            }

            // Type codes are rewritten for the file: SIP to P, SWP to R, TI to SI and TO to SO.
            // Later checks read the rewritten value, so SIP rows take the P paths for the cheque
            // digit and the fund file, and STP MIS rows come only from the SO leg.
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
                ExportTrans.TransactionType = "SI";
                // For an SI row, the sequence number is replaced by the value
                // GetExportSTPInDetails returns for the base transaction number, type TO and the
                // instalment id. USR_TXN_NO, DEP_RFNo and the fund TXN_NO carry the new value,
                // while LOG_WT keeps the earlier one.
                ExportTrans.TransactionSeqNo = drExportTransaction["nBaseTransactionNo"].ToString().Trim();
                ExportTrans.TransactionSeqNo = TransactionDetails.GetExportSTPInDetails(ExportTrans.TransactionSeqNo, "TO", ExportTrans.InstalmentId, strMFConnectionString);
            }
            else if (ExportTrans.TransactionType == "TO")
            {
                ExportTrans.TransactionType = "SO";
            }

            dblPurchaseAmount = 0;
            double dblUnits = 0;


            // Units are rounded to four places and written with exactly four decimals, so
            // 12.345678 becomes 12.3457. Zero or negative units become empty, and text that does
            // not parse is left unchanged.
            if (double.TryParse(ExportTrans.sUnits, out dblUnits))
            {
                dblUnits = Math.Round(dblUnits, 4);
                ExportTrans.sUnits = dblUnits.ToString("0.0000");

                if (dblUnits <= 0)
                {
                    ExportTrans.sUnits = "";
                }
            }

            // A positive amount keeps its original text, and zero or negative becomes empty.
            // Whether sUnits and sAmount are empty decides which of UNITS and AMOUNT the insert
            // names.
            if (double.TryParse(ExportTrans.sAmount, out dblPurchaseAmount))
            {
                if (dblPurchaseAmount <= 0)
                {
                    ExportTrans.sAmount = "";
                }
            }

            // The deposit reference and date copy the final sequence number and TransDate, so they
            // reflect the SI replacement and the MM/dd/yyyy conversion.
            ExportTrans.DEPTRefNo = ExportTrans.TransactionSeqNo;
            ExportTrans.DEPTDate = ExportTrans.TransDate;

            // A relation without a nominee name is dropped, and any KYC flag other than y or Y
            // becomes N.
            if (ExportTrans.NomineeName.Length == 0)
            {
                ExportTrans.NomineeRelation = "";
            }

            if (ExportTrans.KYCFlag.ToUpper() != "Y")
            {
                ExportTrans.KYCFlag = "N";
            }

            // A folio such as 1234/5 is split into FolioNo 1234 and ChequeDigitNo 5, and only the
            // first two parts are kept. Every later table receives the rewritten FolioNo.
            if (ExportTrans.FolioNo.Contains("/"))
            {
                string[] ArrFolio = ExportTrans.FolioNo.Split("/".ToCharArray());
                ExportTrans.FolioNo = ArrFolio[0].ToString();
                ExportTrans.ChequeDigitNo = ArrFolio[1].ToString();
            }

            // Column list, part one. The four branches differ only in the tail: no amount columns,
            // AMOUNT only, UNITS only, or UNITS then AMOUNT, depending on which of sUnits and
            // sAmount are non-empty. The value list further down mirrors these checks, so both
            // must be changed together.
            strInsert = new StringBuilder();
            if (ExportTrans.sUnits.Length == 0 && ExportTrans.sAmount.Length == 0)
            {
                // The target is given as a full path to the .dbf file rather than as a bare table
                // name.
                strInsert.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,Ck_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,MOBILE_NO,TRXN_DATE,TRXN_TIME,");
            }
            else if (ExportTrans.sUnits.Length == 0)
            {
                strInsert.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,Ck_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,MOBILE_NO,TRXN_DATE,TRXN_TIME,AMOUNT,");
            }
            else if (ExportTrans.sAmount.Length == 0)
            {
                strInsert.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,Ck_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,MOBILE_NO,TRXN_DATE,TRXN_TIME,UNITS,");
            }
            else
            {
                strInsert.Append("Insert into " + DBFFilePath + "\\" + DBFFileName + "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,Ck_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,MOBILE_NO,TRXN_DATE,TRXN_TIME,UNITS,AMOUNT,");
            }

            // Fixed middle section. Its order must match the values appended from CLOS_AC_CH
            // through SIP_RFNO below, including the four empty strings for UINNO and the three
            // FORM6061 columns.
            strInsert.Append("CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,PAN_2_HLDR,PAN_3_HLDR,Guard_PAN,LOCATION,UINNO,FORM6061,FORM6061J1,FORM6061J2,PAY_MEC,RTGS_CD,NEFT_CD,MICR_CD,DEPBANK,DEP_ACNO,DEP_DATE,DEP_RFNo,SUB_TRXN_T,SIP_RFNO,");

            if (ExportTrans.REGDate.Length > 0)
            {
                strInsert.Append("SIP_RGDT,");
            }

            // Old layout: each holder's and the guardian's net worth and net worth date columns
            // appear only when the value is non-empty, mirrored in the value list. The statement
            // ends after LS_ML_PA.
            if (MFConfigManager.MF_KARVY_OLD == "ON")
            {
                strInsert.Append("NOM_NAME,NOM_RELA,KYC_FLG,POA_STAT,MOD_TRXN,SIGN_VF,CUST_ID,LOG_WT,LOG_PE,DPID,ClientID,NRI_SOF,EUIN,EUIN_OPT,INCSLAB_J1,");

                if (ExportTrans.NetWorth1.Length > 0)
                    strInsert.Append("NET_WOR_J1,");

                if (ExportTrans.NetDateJ1.Length > 0)
                    strInsert.Append("NETDATE_J1,");
                strInsert.Append("PEP_J1,INCSLAB_J2,");

                if (ExportTrans.NetWorth2.Length > 0)
                    strInsert.Append("NET_WOR_J2,");

                if (ExportTrans.NetDateJ2.Length > 0)
                    strInsert.Append("NETDATE_J2,");

                strInsert.Append("PEP_J2,INCSLAB_J3,");
                if (ExportTrans.NetWorth3.Length > 0)
                    strInsert.Append("NET_WOR_J3,");

                if (ExportTrans.NetDateJ3.Length > 0)
                    strInsert.Append("NETDATE_J3,");

                strInsert.Append("PEP_J3,INCSLAB_GR,");

                if (ExportTrans.NetWorthG.Length > 0)
                    strInsert.Append("NET_WOR_GR,");

                if (ExportTrans.NetDateG.Length > 0)
                    strInsert.Append("NETDATE_GR,");

                strInsert.Append("PEP_GR,Forex_MCS,GAME_GABLE,LS_ML_PA)");
            }
            else
            {
                // New layout. It adds first-holder INCSLAB, NET_WOR_ and NETWOR_DT for
                // non-individual investors, SIP schedule columns for SIP runs, and seven NRI
                // address columns for NRI clients. It also adds extra nominee columns and up to
                // three nominee percentages, and eleven Dummy columns close the list.
                strInsert.Append("NOM_NAME,NOM_RELA,KYC_FLG,POA_STAT,MOD_TRXN,SIGN_VF,CUST_ID,LOG_WT,LOG_PE,DPID,ClientID,NRI_SOF,EUIN,EUIN_OPT,");

                if (ExportTrans.NonIndividualInvestor == "Y")
                {
                    strInsert.Append("INCSLAB,");
                    if (ExportTrans.NetWorth1.Length > 0)
                        strInsert.Append("NET_WOR_,");

                    if (ExportTrans.NetDateJ1.Length > 0)
                        strInsert.Append("NETWOR_DT,");
                }

                strInsert.Append("INCSLAB_J1,");

                if (ExportTrans.NetWorth1.Length > 0)
                    strInsert.Append("NET_WOR_J1,");

                if (ExportTrans.NetDateJ1.Length > 0)
                    strInsert.Append("NETDATE_J1,");
                strInsert.Append("PEP_J1,INCSLAB_J2,");

                if (ExportTrans.NetWorth2.Length > 0)
                    strInsert.Append("NET_WOR_J2,");

                if (ExportTrans.NetDateJ2.Length > 0)
                    strInsert.Append("NETDATE_J2,");

                strInsert.Append("PEP_J2,INCSLAB_J3,");
                if (ExportTrans.NetWorth3.Length > 0)
                    strInsert.Append("NET_WOR_J3,");

                if (ExportTrans.NetDateJ3.Length > 0)
                    strInsert.Append("NETDATE_J3,");

                strInsert.Append("PEP_J3,INCSLAB_GR,");

                if (ExportTrans.NetWorthG.Length > 0)
                    strInsert.Append("NET_WOR_GR,");

                if (ExportTrans.NetDateG.Length > 0)
                    strInsert.Append("NETDATE_GR,");

                strInsert.Append("PEP_GR,Forex_MCS,GAME_GABLE,LS_ML_PA,");

                // Keyed on the run's export type, not ExportTrans.TransactionType, which has
                // already changed from SIP to P.
                if (strExportTransactionType == "SIP")
                {
                    strInsert.Append("SIP_ST_DT,SIP_END_DT,SIP_FQ,SIP_amt,");
                }

                if (ExportTrans.NRIClient)
                {
                    strInsert.Append("NRI_ADD1,NRI_ADD2,NRI_ADD3,NRI_CITY,NRI_State,NRI_CON,NRI_PIN,");
                }

                strInsert.Append("NOM2_NAME,NOM2_REL,NOM3_NAME,NOM3_REL,");
                if (ExportTrans.NOMPER.Length > 0)
                    strInsert.Append("NOM_PER,");

                if (ExportTrans.NOM2PER.Length > 0)
                    strInsert.Append("NOM2_PER,");

                if (ExportTrans.NOM3PER.Length > 0)
                    strInsert.Append("NOM3_PER,");

                strInsert.Append("EMP_CODE,SUB_ARN,FATCA_FLAG,");

                strInsert.Append("Dummy1,Dummy2,Dummy3,Dummy4,Dummy5,Dummy6,Dummy7,Dummy8,Dummy9,Dummy10,Dummy11)");
            }

            // Value list. Every value is single-quoted except UNITS and AMOUNT. Holder, address,
            // bank, nominee and remark text passes through EscapeLiteral, while codes and
            // identifiers such as BrokerCode and FolioNo are inserted unchanged.
            strInsert.Append(" Values('" + ExportTrans.AMCAMCCode + "',");
            strInsert.Append(" '" + ExportTrans.BrokerCode + "',");
            strInsert.Append(" '" + ExportTrans.SubBrokerCode + "'," +
 "'" + drExportTransaction["sAMCUserCode"].ToString() + "',");
            strInsert.Append(" '" + ExportTrans.TransactionSeqNo.ToString() + "',");
            strInsert.Append(" '" + ExportTrans.ApplicationNo + "',");
            strInsert.Append(" '" + ExportTrans.FolioNo + "',");
            // By now a SIP row carries P, so purchases and SIP instalments get the cheque digit;
            // every other type sends an empty CK_DIG_NO.
            if (ExportTrans.TransactionType == "SIP" || ExportTrans.TransactionType == "P")
            {
                strInsert.Append(" '" + ExportTrans.ChequeDigitNo + "',");
            }
            else
            {
                strInsert.Append(" '" + string.Empty + "',");
            }

            strInsert.Append(" '" + ExportTrans.TransactionType + "',");
            strInsert.Append(" '" + ExportTrans.AMCSchemeCode + "'," +
 "'" + EscapeLiteral(ExportTrans.SoloAppName) + "',");
            // Joint holder names are cut to 35 characters, the width of the old layout's JONT_NAME
            // columns; a 40-character name keeps its first 35.
            string strFirstJHolderName = "";
            if (ExportTrans.JontAppName1.Length > 35)
            {
                strFirstJHolderName = ExportTrans.JontAppName1.Substring(0, 35);
            }
            else
            {
                strFirstJHolderName = ExportTrans.JontAppName1;
            }

            string strSecondJHoldernName = "";
            if (ExportTrans.JontAppName2.Length > 35)
            {
                strSecondJHoldernName = ExportTrans.JontAppName2.Substring(0, 35);
            }
            else
            {
                strSecondJHoldernName = ExportTrans.JontAppName2;
            }

            strInsert.Append(" '" + EscapeLiteral(strFirstJHolderName) + "'," + "'" + EscapeLiteral(strSecondJHoldernName) + "'," +
 "'" + EscapeLiteral(ExportTrans.Address1) + "'," + "'" + EscapeLiteral(ExportTrans.Address2) + "'," +
 "'" + EscapeLiteral(ExportTrans.Address3) + "'," + "'" + EscapeLiteral(drExportTransaction["sCity"]) + "'," +
 "'" + EscapeLiteral(drExportTransaction["sPinCode"]) + "',");

            // Phone and fax are cut to 15 characters, the width of the old layout's PHONE and FAX
            // columns. PhoneNo is written twice: into PHONE_OFF here and into PHONE_RES further
            // down.
            if (ExportTrans.PhoneNo.Length > 15)
            {
                ExportTrans.PhoneNo = ExportTrans.PhoneNo.Substring(0, 15);
            }

            if (ExportTrans.FaxNo.Length > 15)
            {
                ExportTrans.FaxNo = ExportTrans.FaxNo.Substring(0, 15);
            }

            strInsert.Append(" '" + EscapeLiteral(ExportTrans.PhoneNo) + "',");

            string strMobileNo = "";
            // sMobileNo holds a byte array that GenericMethods.UnCompress turns into text. A
            // DBNull cell converts to an empty string, so the check skips it before the cast; the
            // result is cut to 15 characters.
            if(drExportTransaction["sMobileNo"] != null && drExportTransaction["sMobileNo"].ToString() != "")
            {
                strMobileNo = GenericMethods.UnCompress((byte[])drExportTransaction["sMobileNo"]);
            }
            if (strMobileNo.Trim().Length > 15)
            {
                strMobileNo = strMobileNo.Substring(0, 15);
            }

            strInsert.Append(" '" + EscapeLiteral(strMobileNo) + "',");
            strInsert.Append(" '" + ExportTrans.TransDate + "'," +
 "'" + ExportTrans.TransTime + "',");

            // These values mirror the UNITS/AMOUNT branch of the column list: units then amount
            // when both exist, one value when only one does, and nothing when both are empty.
            if (ExportTrans.sUnits.Length > 0 && ExportTrans.sAmount.Length > 0)
            {
                strInsert.Append(" " + ExportTrans.sUnits + "," + ExportTrans.sAmount + ",");
            }
            else if (ExportTrans.sUnits.Length > 0)
            {
                strInsert.Append(ExportTrans.sUnits + ",");
            }
            else if (ExportTrans.sAmount.Length > 0)
            {
                strInsert.Append(ExportTrans.sAmount + ",");
            }

            strInsert.Append(" '" + ExportTrans.CloseAccount + "'," +
 "'" + ExportTrans.DOB + "',");

            string strGuardianName = "";
            // The guardian name is cut to 35 characters.
            if (ExportTrans.GuardianName.Length > 35)
            {
                strGuardianName = ExportTrans.GuardianName.Substring(0, 35);
            }
            else
            {
                strGuardianName = ExportTrans.GuardianName;
            }


            string strEmail = "";
            // The email takes the same byte-array and UnCompress route as the mobile number, and
            // DBNull gives an empty email.
            if (drExportTransaction["sEmail"] != null && drExportTransaction["sEmail"].ToString() != "" && drExportTransaction["sEmail"].ToString() != string.Empty)
            {
                strEmail = GenericMethods.UnCompress((byte[])drExportTransaction["sEmail"]);
            }


            strInsert.Append(" '" + EscapeLiteral(strGuardianName) + "'," + "'" + EscapeLiteral(drExportTransaction["sFirstHolderPANNo"]) + "',");
            strInsert.Append(" '" + EscapeLiteral(ExportTrans.PhoneNo) + "'," +
 "'" + EscapeLiteral(ExportTrans.FaxNo) + "',");
            // FAX_RES is always empty.
            strInsert.Append(" '" + string.Empty + "',");
            strInsert.Append(" '" + EscapeLiteral(strEmail) + "'," +
 "'" + EscapeLiteral(drExportTransaction["sAccountNo"]) + "'," + "'" + EscapeLiteral(drExportTransaction["sAccountTypeDesc"]) + "',");

            // The bank name is cut to 40 characters before it is trimmed, so a name with padding
            // can end up shorter than 40.
            if (ExportTrans.BankName.Length > 40)
            {
                ExportTrans.BankName = ExportTrans.BankName.Substring(0, 40);
            }

            strInsert.Append(" '" + EscapeLiteral(ExportTrans.BankName.Trim()) + "'," + "'" + EscapeLiteral(ExportTrans.BranchName.Trim()) + "',");
            strInsert.Append(" '" + EscapeLiteral(drExportTransaction["sBankBranchCity"]) + "'," +
 "'" + ExportTrans.ReinvestFlag + "',");
            strInsert.Append(" '" + drExportTransaction["sHoldingMode"].ToString() + "'," +
 "'" + drExportTransaction["sOccupationCode"].ToString() + "',");

            // Remarks are cut to 250 characters, the REMARKS width; for the special-cased AMC the
            // remark is the batch number set earlier.
            if (ExportTrans.Remark.Length > 250)
            {
                ExportTrans.Remark = ExportTrans.Remark.Substring(0, 250);
            }

            strInsert.Append(" '" + drExportTransaction["sTaxStatus"].ToString() + "',");
            strInsert.Append(" '" + EscapeLiteral(ExportTrans.Remark) + "',");
            strInsert.Append(" '" + EscapeLiteral(drExportTransaction["sState"]) + "',");
            strInsert.Append(" '" + EscapeLiteral(drExportTransaction["sSecondHolderPANNo"]) + "'," + "'" + EscapeLiteral(drExportTransaction["sThirdHolderPANNo"]) + "'," + "'" + EscapeLiteral(ExportTrans.GuardianPAN) + "',");
            // LOCATION comes first, then empty UINNO and three FORM6061 values, then PAY_MEC from
            // REDPYMEC and the same IFSC for both RTGS_CD and NEFT_CD.
            strInsert.Append(" '" + drExportTransaction["sLocationCode"].ToString() + "'," +
 "'" + string.Empty + "'," +
 "'" + string.Empty + "'," + "'" + string.Empty + "'," + "'" + string.Empty + "'," +
 "'" + ExportTrans.REDPYMEC + "'," + "'" + ExportTrans.IFSC + "'," + "'" + ExportTrans.IFSC + "',");
            // The deposit bank is cut to 40 characters here, and the shortened value is also used
            // later in the fund row and the MIS rows.
            if (ExportTrans.DEPTBank.Length > 40)
            {
                ExportTrans.DEPTBank = ExportTrans.DEPTBank.Substring(0, 40);
            }

            strInsert.Append(" '" + ExportTrans.MICRNO + "'," + "'" + EscapeLiteral(ExportTrans.DEPTBank) + "'," +
 "'" + EscapeLiteral(ExportTrans.DEPTAccNo) + "'," + "'" + ExportTrans.DEPTDate + "'," + "'" + ExportTrans.DEPTRefNo + "',");
            strInsert.Append(" '" + ExportTrans.SubTransactionType + "'," +
 "'" + ExportTrans.SIPRefNo + "',");
            // Present only when REGDate passed the default-date check, mirroring the SIP_RGDT
            // column.
            if (ExportTrans.REGDate.Length > 0)
            {
                strInsert.Append(" '" + ExportTrans.REGDate + "',");
            }

            string strNomineeName = "";
            // The nominee name is cut to 40 characters for NOM_NAME; the MIS SIP row later uses
            // the full ExportTrans.NomineeName.
            if (ExportTrans.NomineeName.Length > 40)
            {
                strNomineeName = ExportTrans.NomineeName.Substring(0, 40);
            }
            else
            {
                strNomineeName = ExportTrans.NomineeName;
            }
            strInsert.Append(" '" + EscapeLiteral(strNomineeName) + "'," + "'" + EscapeLiteral(ExportTrans.NomineeRelation) + "'," +
 "'" + ExportTrans.KYCFlag.ToUpper() + "',");

            // LOG_PE is always sent empty.
            ExportTrans.LOG_PE = string.Empty;

            // Both layouts format net worth values with FormatAmount. Net worth dates are parsed
            // as M/d/yyyy under the invariant culture, then turned back into text in the current
            // culture's default date and time format. A date in any other form throws
            // FormatException.
            if (MFConfigManager.MF_KARVY_OLD == "ON")
            {
                if (ExportTrans.NetWorth1.Length > 0)
                {
                    ExportTrans.NetWorth1 = MFCommonMethods.FormatAmount(Convert.ToDouble(ExportTrans.NetWorth1));
                }

                if (ExportTrans.NetWorth2.Length > 0)
                {
                    ExportTrans.NetWorth2 = MFCommonMethods.FormatAmount(Convert.ToDouble(ExportTrans.NetWorth2));
                }

                if (ExportTrans.NetWorth3.Length > 0)
                {
                    ExportTrans.NetWorth3 = MFCommonMethods.FormatAmount(Convert.ToDouble(ExportTrans.NetWorth3));

                }

                if (ExportTrans.NetWorthG.Length > 0)
                {
                    ExportTrans.NetWorthG = MFCommonMethods.FormatAmount(Convert.ToDouble(ExportTrans.NetWorthG));

                }

                if (ExportTrans.NetDateJ1.Length > 0)
                {
                    ExportTrans.NetDateJ1 = DateTime.ParseExact(ExportTrans.NetDateJ1, "M/d/yyyy", CultureInfo.InvariantCulture).ToString();
                }

                if (ExportTrans.NetDateJ2.Length > 0)
                {
                    ExportTrans.NetDateJ2 = DateTime.ParseExact(ExportTrans.NetDateJ2, "M/d/yyyy", CultureInfo.InvariantCulture).ToString();

                }

                if (ExportTrans.NetDateJ3.Length > 0)
                {
                    ExportTrans.NetDateJ3 = DateTime.ParseExact(ExportTrans.NetDateJ3, "M/d/yyyy", CultureInfo.InvariantCulture).ToString();

                }

                if (ExportTrans.NetDateG.Length > 0)
                {
                    ExportTrans.NetDateG = DateTime.ParseExact(ExportTrans.NetDateG, "M/d/yyyy", CultureInfo.InvariantCulture).ToString();
                }

                // Fixed run after KYC_FLG: POA_STAT from MF_POA_TYPE, MOD_TRXN W, SIGN_VF Y and
                // CUST_ID from ClientId. Then come LOG_WT, LOG_PE, empty DPID and ClientID, and
                // finally NRI_SOF, EUIN and EUIN_OPT.
                strInsert.Append(" '" + MFConfigManager.MF_POA_TYPE + "'," + "'W'," + "'Y'," + "'" + ExportTrans.ClientId + "'," + "'" + ExportTrans.LOG_WT + "'," + "'" + ExportTrans.LOG_PE + "'," + "''," + "''," + "'" + ExportTrans.NRI_SF + "'," + "'" + ExportTrans.EUIN + "'," + "'" + ExportTrans.EUIN_Opted + "'");

                // Each holder group is a status, an optional net worth, an optional date and a PEP
                // flag. They are appended in the same order and under the same length checks as in
                // the column list.
                strInsert.Append(",'" + ExportTrans.FinStatus1 + "'");
                if (ExportTrans.NetWorth1.Length > 0)
                    strInsert.Append(",'" + ExportTrans.NetWorth1 + "'");

                if (ExportTrans.NetDateJ1.Length > 0)
                    strInsert.Append(",'" + ExportTrans.NetDateJ1 + "'");

                strInsert.Append(",'" + ExportTrans.PEP1 + "'");
                strInsert.Append(",'" + ExportTrans.FinStatus2 + "'");
                if (ExportTrans.NetWorth2.Length > 0)
                    strInsert.Append(",'" + ExportTrans.NetWorth2 + "'");

                if (ExportTrans.NetDateJ2.Length > 0)
                    strInsert.Append(",'" + ExportTrans.NetDateJ2 + "'");

                strInsert.Append(",'" + ExportTrans.PEP2 + "'");
                strInsert.Append(",'" + ExportTrans.FinStatus3 + "'");
                if (ExportTrans.NetWorth3.Length > 0)
                    strInsert.Append(",'" + ExportTrans.NetWorth3 + "'");

                if (ExportTrans.NetDateJ3.Length > 0)
                    strInsert.Append(",'" + ExportTrans.NetDateJ3 + "'");

                strInsert.Append(",'" + ExportTrans.PEP3 + "'");
                strInsert.Append(",'" + ExportTrans.FinStatusG + "'");
                if (ExportTrans.NetWorthG.Length > 0)
                    strInsert.Append(",'" + ExportTrans.NetWorthG + "'");

                if (ExportTrans.NetDateG.Length > 0)
                    strInsert.Append(",'" + ExportTrans.NetDateG + "'");
                strInsert.Append(",'" + ExportTrans.PEPg + "'");
                // The value list closes at LS_ML_PA, where the old layout's column list also ends.
                strInsert.Append(",'" + ExportTrans.ForexMCS + "'," +
 "'" + ExportTrans.GameGable + "'," + "'" + ExportTrans.LSMLPA + "')");
            }
            else
            {
                if (ExportTrans.NetWorth1.Length > 0)
                {
                    ExportTrans.NetWorth1 = MFCommonMethods.FormatAmount(Convert.ToDouble(ExportTrans.NetWorth1));
                }

                if (ExportTrans.NetWorth2.Length > 0)
                {
                    ExportTrans.NetWorth2 = MFCommonMethods.FormatAmount(Convert.ToDouble(ExportTrans.NetWorth2));
                }

                if (ExportTrans.NetWorth3.Length > 0)
                {
                    ExportTrans.NetWorth3 = MFCommonMethods.FormatAmount(Convert.ToDouble(ExportTrans.NetWorth3));

                }

                if (ExportTrans.NetWorthG.Length > 0)
                {
                    ExportTrans.NetWorthG = MFCommonMethods.FormatAmount(Convert.ToDouble(ExportTrans.NetWorthG));

                }

                if (ExportTrans.NetDateJ1.Length > 0)
                {
                    ExportTrans.NetDateJ1 = DateTime.ParseExact(ExportTrans.NetDateJ1, "M/d/yyyy", CultureInfo.InvariantCulture).ToString();
                }

                if (ExportTrans.NetDateJ2.Length > 0)
                {
                    ExportTrans.NetDateJ2 = DateTime.ParseExact(ExportTrans.NetDateJ2, "M/d/yyyy", CultureInfo.InvariantCulture).ToString();

                }

                if (ExportTrans.NetDateJ3.Length > 0)
                {
                    ExportTrans.NetDateJ3 = DateTime.ParseExact(ExportTrans.NetDateJ3, "M/d/yyyy", CultureInfo.InvariantCulture).ToString();

                }

                if (ExportTrans.NetDateG.Length > 0)
                {
                    ExportTrans.NetDateG = DateTime.ParseExact(ExportTrans.NetDateG, "M/d/yyyy", CultureInfo.InvariantCulture).ToString();
                }

                strInsert.Append(" '" + MFConfigManager.MF_POA_TYPE + "'," + "'W'," + "'Y'," + "'" + ExportTrans.ClientId + "'," + "'" + ExportTrans.LOG_WT + "'," + "'" + ExportTrans.LOG_PE + "'," + "''," + "''," + "'" + ExportTrans.NRI_SF + "'," + "'" + ExportTrans.EUIN + "'," + "'" + ExportTrans.EUIN_Opted + "'");

                // For non-individual investors, FinStatus1, NetWorth1 and NetDateJ1 fill INCSLAB,
                // NET_WOR_ and NETWOR_DT. The same three values appear again just below for the
                // first joint holder group.
                if (ExportTrans.NonIndividualInvestor == "Y")
                {
                    strInsert.Append(",'" + ExportTrans.FinStatus1 + "'");
                    if (ExportTrans.NetWorth1.Length > 0)
                        strInsert.Append(",'" + ExportTrans.NetWorth1 + "'");

                    if (ExportTrans.NetDateJ1.Length > 0)
                        strInsert.Append(",'" + ExportTrans.NetDateJ1 + "'");
                }

                strInsert.Append(",'" + ExportTrans.FinStatus1 + "'");
                if (ExportTrans.NetWorth1.Length > 0)
                    strInsert.Append(",'" + ExportTrans.NetWorth1 + "'");

                if (ExportTrans.NetDateJ1.Length > 0)
                    strInsert.Append(",'" + ExportTrans.NetDateJ1 + "'");

                strInsert.Append(",'" + ExportTrans.PEP1 + "'");
                strInsert.Append(",'" + ExportTrans.FinStatus2 + "'");
                if (ExportTrans.NetWorth2.Length > 0)
                    strInsert.Append(",'" + ExportTrans.NetWorth2 + "'");

                if (ExportTrans.NetDateJ2.Length > 0)
                    strInsert.Append(",'" + ExportTrans.NetDateJ2 + "'");

                strInsert.Append(",'" + ExportTrans.PEP2 + "'");
                strInsert.Append(",'" + ExportTrans.FinStatus3 + "'");
                if (ExportTrans.NetWorth3.Length > 0)
                    strInsert.Append(",'" + ExportTrans.NetWorth3 + "'");

                if (ExportTrans.NetDateJ3.Length > 0)
                    strInsert.Append(",'" + ExportTrans.NetDateJ3 + "'");

                strInsert.Append(",'" + ExportTrans.PEP3 + "'");
                strInsert.Append(",'" + ExportTrans.FinStatusG + "'");
                if (ExportTrans.NetWorthG.Length > 0)
                    strInsert.Append(",'" + ExportTrans.NetWorthG + "'");

                if (ExportTrans.NetDateG.Length > 0)
                    strInsert.Append(",'" + ExportTrans.NetDateG + "'");
                strInsert.Append(",'" + ExportTrans.PEPg + "'");
                strInsert.Append(",'" + ExportTrans.ForexMCS + "'," +
 "'" + ExportTrans.GameGable + "'," + "'" + ExportTrans.LSMLPA + "'");

                // SIP runs add the start date, end date, instalment count and amount for
                // SIP_ST_DT, SIP_END_DT, SIP_FQ and SIP_amt, all quoted. The amount is the value
                // after the zero check, so it may be empty.
                if (strExportTransactionType == "SIP")
                {
                    strInsert.Append(",'" + strSIPStartdate + "','" + ExportTrans.EndDate + "'," +
 "'" + ExportTrans.NoOfInstalments + "',");

                    strInsert.Append(" '" + ExportTrans.sAmount + "'");
                }

                // NRI clients add seven escaped address values, matching NRI_ADD1 through NRI_PIN.
                if (ExportTrans.NRIClient)
                {
                    strInsert.Append(",'" + EscapeLiteral(ExportTrans.NRIADD1) + "'" + ",'" + EscapeLiteral(ExportTrans.NRIADD2) + "'" + ",'" + EscapeLiteral(ExportTrans.NRIADD3) + "'" + ",'" + EscapeLiteral(ExportTrans.NRICITY) + "',");
                    strInsert.Append(" '" + EscapeLiteral(ExportTrans.NRIState) + "',");
                    strInsert.Append(" '" + EscapeLiteral(ExportTrans.NRICON) + "',");
                    strInsert.Append(" '" + EscapeLiteral(ExportTrans.NRIPIN) + "'");
                }

                strInsert.Append(",'" + EscapeLiteral(ExportTrans.NOM2NAME) + "', '" + EscapeLiteral(ExportTrans.NOM2REL) + "', '" + EscapeLiteral(ExportTrans.NOM3NAME) + "', '" + EscapeLiteral(ExportTrans.NOM3REL) + "',");
                // Nominee percentages are added only when non-empty, mirroring NOM_PER, NOM2_PER
                // and NOM3_PER. Each ends with a comma because EMP_CODE always follows.
                if (!string.IsNullOrEmpty(ExportTrans.NOMPER))
                    strInsert.Append(" '" + ExportTrans.NOMPER + "',");

                if (!string.IsNullOrEmpty(ExportTrans.NOM2PER))
                    strInsert.Append(" '" + ExportTrans.NOM2PER + "',");

                if (!string.IsNullOrEmpty(ExportTrans.NOM3PER))
                    strInsert.Append(" '" + ExportTrans.NOM3PER + "',");

                strInsert.Append(" '" + ExportTrans.EMPCODE + "',");

                strInsert.Append(" '" + ExportTrans.SUBARN + "',");

                strInsert.Append(" '" + ExportTrans.FATCAFLAG + "',");
                
                // The eleven dummy values close the statement, paired with Dummy1 to Dummy11.
                strInsert.Append(" '" + ExportTrans.dummy1 + "', '" + ExportTrans.dummy2 + "', '" + ExportTrans.dummy3 + "', '" + ExportTrans.dummy4 + "', '" + ExportTrans.dummy5 + "', '" + ExportTrans.dummy6 + "', '" + ExportTrans.dummy7 + "', '" + ExportTrans.dummy8 + "', '" + ExportTrans.dummy9 + "', '" + ExportTrans.dummy10 + "', '" + ExportTrans.dummy11 + "')");
            }
            
            // With the ErrorLogging app setting ON, the exact statement text is logged before it
            // is sent to the driver.
            if (ConfigurationManager.AppSettings["ErrorLogging"] == "ON")
            {
                LORVETRO.GenericBL.ErrorLog.WriteLog("RTAKarvy", "InsertTransaction", strInsert.ToString());
            }
            cmdExportData.CommandText = strInsert.ToString();
            cmdExportData.Connection = conExport;
            // TotalRecords rises before the insert runs. If ExecuteNonQuery throws, the exception
            // leaves the method and no response is returned.
            stTransExportResponse.TotalRecords = stTransExportResponse.TotalRecords + 1;
            cmdExportData.ExecuteNonQuery();

            // Status 2 is passed with the transaction number, admin id and export id. Follow-up
            // tables are written only when the procedure reports an affected row. Otherwise the
            // row exists in the main file with no fund, MIS or annexure entry, and SucessRecords
            // stays 0.
            int intExportStatus = 2;
            // A database object is created from the connection string on every call.
            Database dbMutual = DatabaseFactory.CreateDatabase(strMFConnectionString, true);

            if (dbMutual.ExecuteNonQuery("stp_MFUpdateOrderStatus", new object[] { drExportTransaction["nTransactionNo"].ToString(),
                                                                                    intExportStatus,
                                                                                    ExportTrans.AdminId,
                                                                                    ExportTrans.ExportId}) > 0)
            {
                StringBuilder sbTempFund = new StringBuilder();
                StringBuilder sbTempRemitt = new StringBuilder();

                // Fund and remittance rows use connections that CreateExportFiles opens only for P
                // and SIP runs. An empty amount becomes 0.00 in place, so the later MIS rows also
                // see 0.00.
                if (ExportTrans.TransactionType == "P" || ExportTrans.TransactionType == "SIP")
                {
                    if (ExportTrans.sAmount.Length == 0)
                    {
                        ExportTrans.sAmount = "0.00";
                    }

                    if (strAMCCode == "UTI")
                    {
                        // Fund rows for the special-cased AMC add AMTDEPOSITBANK from the
                        // shortened deposit bank. FOLIO_NO takes the sClientAccountNo column, not
                        // the split folio.
                        sbTempFund.Append("INSERT INTO [" + FundFileName + "](AMC_CODE,BANKACNO,SCH_CODE,FOLIO_NO,TXN_NO,TRXN_DATE,AMOUNT,FirstHolderName,AMTDEPOSITBANK ) Values('" + ExportTrans.AMCAMCCode + "',");
                        sbTempFund.Append(" '" + drExportTransaction["sSchemeBankAccountNo"].ToString() + "'," +
 "'" + ExportTrans.AMCSchemeCode + "',");
                        sbTempFund.Append(" '" + drExportTransaction["sClientAccountNo"].ToString() + "'," +
 "'" + ExportTrans.TransactionSeqNo + "',");
                        sbTempFund.Append(" '" + ExportTrans.TransDate + "'," +
 "'" + ExportTrans.sAmount + "'," + "'" + EscapeLiteral(ExportTrans.SoloAppName) + "'," + "'" + EscapeLiteral(ExportTrans.DEPTBank) + "')");

                        // Remittance row: scheme code, fixed UFC code 500, the batch number built
                        // earlier, remittance and deposit dates, sale flag S and the amount.
                        sbTempRemitt.Append("INSERT INTO [" + RemittName + "](Scheme_Code,UFC_Code,BatchNo,Remittance_Date,Deposit_Date,Sale,AMOUNT) Values('" + ExportTrans.AMCSchemeCode + "',");
                        sbTempRemitt.Append(" '500'," +
 "'" + ExportTrans.BatchNo + "',");
                        sbTempRemitt.Append(" '" + ExportTrans.RemittanceDate + "'," +
 "'" + ExportTrans.DepositDate + "',");
                        sbTempRemitt.Append(" 'S'," +
 "'" + ExportTrans.sAmount + "')");
                    }
                    else
                    {
                        sbTempFund.Append("INSERT INTO [" + FundFileName + "](AMC_CODE,BANKACNO,SCH_CODE,FOLIO_NO,TXN_NO,TRXN_DATE,AMOUNT,FirstHolderName ) Values('" + ExportTrans.AMCAMCCode + "',");
                        sbTempFund.Append(" '" + drExportTransaction["sSchemeBankAccountNo"].ToString() + "'," +
 "'" + ExportTrans.AMCSchemeCode + "',");
                        sbTempFund.Append(" '" + drExportTransaction["sClientAccountNo"].ToString() + "'," +
 "'" + ExportTrans.TransactionSeqNo + "',");
                        sbTempFund.Append(" '" + ExportTrans.TransDate + "'," +
 "'" + ExportTrans.sAmount + "'," + "'" + EscapeLiteral(ExportTrans.SoloAppName) + "')");
                    }

                    if (strAMCCode == "UTI")
                    {
                        cmdRemitExportData.CommandText = sbTempRemitt.ToString();
                        cmdRemitExportData.Connection = conRemitExport;
                        cmdRemitExportData.ExecuteNonQuery();
                    }

                    cmdFundExportData.CommandText = sbTempFund.ToString();
                    cmdFundExportData.Connection = conFundExport;
                    cmdFundExportData.ExecuteNonQuery();
                }

                // MIS rows follow the run's export type: each SIP and SWP transaction adds one,
                // and an STP run adds one only for rows now typed SO.
                if (strExportTransactionType == "SIP" || strExportTransactionType == "SWP" || (strExportTransactionType == "STP" && ExportTrans.TransactionType == "SO"))
                {
                    
                    StringBuilder sbTempMIS = new StringBuilder();

                    if (strExportTransactionType == "SIP")
                    {
                        // Date_of_Birth is named and filled only when NomineeDOB is non-empty,
                        // which keeps both lists aligned.
                        sbTempMIS.Append("INSERT INTO [" + MISFileName + "](Fund,Schemecode,Option1,Account_number,Investor_name,Frequency,Starting_Date,Ending_Date,No_of_Instalments,Amount,Agent_Code,SIP_Ref_No,Appl_No,Dep_Bank_Name,SIP_Due_date,Nominee_Name,Nominee_Relation,");
                        if (ExportTrans.NomineeDOB.Length > 0)
                        {
                            sbTempMIS.Append("Date_of_Birth,");
                        }

                        sbTempMIS.Append("Insurance_Flag,Pan_Number,DOC_Category,DOC_Number,Remarks)");
                        sbTempMIS.Append(" Values('" + ExportTrans.AMCAMCCode + "'," +
 "'" + ExportTrans.AMCSchemeCode + "'," +
 "'" + ExportTrans.ReinvestFlag + "',");
                        sbTempMIS.Append(" '" + ExportTrans.FolioNo + "'," +
 "'" + EscapeLiteral(ExportTrans.SoloAppName) + "'," +
  "'" + ExportTrans.FrequencyVal + "',");


                        // No_of_Instalments and Amount go in unquoted. For a SIP row the fund
                        // block has already replaced an empty amount with 0.00. SIP_Due_date takes
                        // TransDate.
                        sbTempMIS.Append(" '" + strSIPStartdate + "'," +
 "'" + ExportTrans.EndDate + "'," +
                        ExportTrans.NoOfInstalments + "," +
 "" + ExportTrans.sAmount + "," + "'" + ExportTrans.BrokerCode + "',");
                        sbTempMIS.Append(" '" + ExportTrans.SIPRefNo + "'," + "'" + ExportTrans.ApplicationNo + "'," + "'" + EscapeLiteral(ExportTrans.DEPTBank) + "'," + "'" + ExportTrans.TransDate + "'," + "'" + EscapeLiteral(ExportTrans.NomineeName) + "'," + "'" + EscapeLiteral(ExportTrans.NomineeRelation) + "',");

                        if (ExportTrans.NomineeDOB.Length > 0)
                        {
                            sbTempMIS.Append(" '" + ExportTrans.NomineeDOB + "',");
                        }

                        sbTempMIS.Append(" '" + ExportTrans.InsuranceFlag + "',");


                        sbTempMIS.Append(" '" + EscapeLiteral(drExportTransaction["sFirstHolderPANNo"]) + "',");


                        sbTempMIS.Append(" '" + ExportTrans.DOCCategory + "'," +
 "'" + ExportTrans.DOCNumber + "'," +
 "'" + EscapeLiteral(ExportTrans.Remark) + "')");
                    }
                    else if (strExportTransactionType == "SWP")
                    {
                        sbTempMIS.Append("INSERT INTO [" + MISFileName + "](Fund,Schemecode,Option1,Acno,Investor_name,Frequency,Starting_Date,Ending_Date,No_of_Instalments,Amount,Agent_Code,SWD_Ref_No,Appl_No,Bank_Name,SWD_Due_date,Type)");
                        sbTempMIS.Append(" Values('" + ExportTrans.AMCAMCCode + "'," +
 "'" + ExportTrans.AMCSchemeCode + "'," +
 "'" + ExportTrans.ReinvestFlag + "',");
                        // SWP and STP send NULL for an empty amount instead of an empty literal,
                        // and Type takes GetOptionExportValue of the option.
                        sbTempMIS.Append(" '" + ExportTrans.FolioNo + "'," +
 "'" + EscapeLiteral(ExportTrans.SoloAppName) + "'," +
 "'" + ExportTrans.FrequencyVal + "'," +
 "'" + strSIPStartdate + "'," +
 "'" + ExportTrans.EndDate + "'," +
                        ExportTrans.NoOfInstalments + "," +
 "" + (ExportTrans.sAmount.Length > 0 ? ExportTrans.sAmount : "NULL") + "," + "'" + ExportTrans.BrokerCode + "',");
                        sbTempMIS.Append(" '" + ExportTrans.SIPRefNo + "'," + "'" + ExportTrans.ApplicationNo + "'," + "'" + EscapeLiteral(ExportTrans.DEPTBank) + "'," + "'" + ExportTrans.TransDate + "'," + "'" + MFCommonMethods.GetOptionExportValue(ExportTrans.Option) + "')");
                    }
                    else if (strExportTransactionType == "STP" && ExportTrans.TransactionType == "SO")
                    {
                        // FSchemecode and FOption carry this row's scheme and reinvest flag;
                        // TSchemecode and TOption carry InAMCSchemeCode and InReinvestFlag.
                        sbTempMIS.Append("INSERT INTO [" + MISFileName + "](Fund,FSchemecode,FOption,Acno,Investor_name,TSchemecode,TOption,Frequency,Starting_Date,Ending_Date,No_of_Instalments,Amount,Agent_Code,STP_Ref_No,Appl_No,Bank_Name,STP_Due_date,Type)");
                        sbTempMIS.Append(" Values('" + ExportTrans.AMCAMCCode + "'," +
 "'" + ExportTrans.AMCSchemeCode + "'," +
 "'" + ExportTrans.ReinvestFlag + "',");
                        sbTempMIS.Append(" '" + ExportTrans.FolioNo + "'," +
 "'" + EscapeLiteral(ExportTrans.SoloAppName) + "'," +
 "'" + ExportTrans.InAMCSchemeCode + "'," +
 "'" + ExportTrans.InReinvestFlag + "'," +
 "'" + ExportTrans.FrequencyVal + "'," +
 "'" + strSIPStartdate + "'," +
 "'" + ExportTrans.EndDate + "'," +
                        ExportTrans.NoOfInstalments + "," +
 "" + (ExportTrans.sAmount.Length > 0 ? ExportTrans.sAmount : "NULL") + "," + "'" + ExportTrans.BrokerCode + "',");
                        sbTempMIS.Append(" '" + ExportTrans.SIPRefNo + "'," + "'" + ExportTrans.ApplicationNo + "'," + "'" + EscapeLiteral(ExportTrans.DEPTBank) + "'," + "'" + ExportTrans.TransDate + "'," + "'" + MFCommonMethods.GetOptionExportValue(ExportTrans.Option) + "')");
                    }

                    cmdMISExportData.CommandText = sbTempMIS.ToString();
                    cmdMISExportData.Connection = conMISExport;
                    cmdMISExportData.ExecuteNonQuery();
                }

                stTransExportResponse.SucessRecords = stTransExportResponse.SucessRecords + 1;

                // Annexure step for rows with KarvyCount 0. If the current file already holds
                // intKarvyAnnexureBatchSize rows, it is closed and renamed with the ARN code, and
                // DOC_<serial+1> is created with a new batch number and a reset counter. With a
                // batch size of 50, the 51st row becomes serial 1 of DOC_2.
                if (drExportTransaction["KarvyCount"].ToString() == "0")
                {
                    if (intKarvyAnnexureSerialNo >= intKarvyAnnexureBatchSize)
                    {
                        CloseKarvyAnnexureFile();
                        RenameAnnexureFile(ExportTrans.ARNCode);

                        intKarvyAnnexureFileSerial = intKarvyAnnexureFileSerial + 1;
                        CreateKarvyAnnexureFile();
                        intKarvyAnnexureSerialNo = 0;
                        GenerateKarvyAnnexureBatchNo();
                    }

                    // The insert has no column list, so its sixteen values must follow Field1 to
                    // Field16 of CreateKarvyAnnexureFile. In order they are: batch number, serial,
                    // ARN code joined to the first holder PAN, AMC code, broker code twice,
                    // sub-broker code, folio and escaped name. Then come 1, the non-individual
                    // flag, ON, AOF and PAN, the PAN, client id and POA type.
                    int intKarvySerial = (intKarvyAnnexureSerialNo + 1);
                    strCreate = "INSERT INTO [" + strKarvyAnnexureFileName + "]";
                    strCreate += " Values('" + ExportTrans.KarvyAnnexureBatchNo + "'," + intKarvySerial + ",'" + ExportTrans.ARNCode + ExportTrans.FirstHolderPANNo + "',";
                    strCreate += " '" + ExportTrans.AMCAMCCode + "','" + ExportTrans.BrokerCode + "','" + ExportTrans.BrokerCode + "','" + ExportTrans.SubBrokerCode + "',";
                    strCreate += " '" + ExportTrans.FolioNo + "','" + EscapeLiteral(ExportTrans.SoloAppName) + "','1','" + ExportTrans.NonIndividualInvestor + "',";
                    strCreate += " 'ON','AOF and PAN','" + ExportTrans.FirstHolderPANNo + "','" + ExportTrans.ClientId + "','" + MFConfigManager.MF_POA_TYPE + "')";

                    cmdKarvyAnnexure1ExportData.CommandText = strCreate;
                    cmdKarvyAnnexure1ExportData.Connection = conKarvyAnnexure1Export;
                    cmdKarvyAnnexure1ExportData.ExecuteNonQuery();

                    // Both counters move only after the insert succeeds, so a failed insert uses
                    // up no serial.
                    intKarvyAnnexureNoOfRecords++;
                    intKarvyAnnexureSerialNo++;
                }
            }
            return stTransExportResponse;
        }

        /// <summary>
        /// Opens an Excel 8.0 workbook at NCTFilePath through Jet and creates a sheet named
        /// NCTFileName with a header row (HDR=YES). It reuses conFundExport and cmdFundExportData,
        /// the same fields the fund file uses. The Insert methods below therefore reach this sheet
        /// only after this call and before anything else reassigns those fields.
        /// </summary>
        protected override bool CreateNCTFile(string strAMCCode)
        {
            conFundExport = new OleDbConnection();
            cmdFundExportData = new OleDbCommand();

            string strConString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + NCTFilePath + ";Extended Properties=\"Excel 8.0;HDR=YES;\"";
            conFundExport.ConnectionString = strConString;
            conFundExport.Open();

            string strCreate = string.Empty;

            strCreate = "Create Table " + NCTFileName + " (Fund char(5),Folio char(15),InvestorName char(70),Schemecode char(15),NCTcode char(8),NCTDescription char(70),ModeofHold char(2),Status char(2),Category char(2),ModifiedFlag char(1),Add1 char(40),Add2 char(40),Add3 char(40),City char(40),State char(40),Pincode char(15),Phoneresi char(10),PhoneOff char(10),faxresi char(10),faxOff char(10),Email char(40),Pan1 char(10),Pan2 char(10),Pan3 char(10),BankName char(40),BankAcno char(20),bankactype char(8),BankBranch char(40) ,BankCity char(40),NomineeName char(40),NomineeRelation char(30))";
            cmdFundExportData.CommandText = strCreate;
            cmdFundExportData.Connection = conFundExport;
            cmdFundExportData.ExecuteNonQuery();

            return true;
        }

        /// <summary>
        /// Adds one MD05 row for a dividend option change, with ModifiedFlag from
        /// GetDividendReinvestFlag on the trimmed sOptionCode. It then records the export through
        /// stp_MFUpdateNCTExportStatus with nNCTId and the batch id. dbMutualFund is created on
        /// first use and kept for later calls; the response holds TotalRecords 1 and SucessRecords
        /// 1.
        /// </summary>
        protected override GenericResponse InsertModifyDividend(string strAMCCode, DataRow drModifyDividend, string strMFConnectionString, string strExportBatchId)
        {
            GenericResponse stModifyResponse = new GenericResponse();
            //Reinvestment.Flag
            string strNCTCode = "MD05";
            string strNCTdescription = "Modified Dividend";
            // The investor name is first name, a space and last name, passed through
            // ReplaceApostrophe; a missing last name leaves a trailing space.
            string strInvestorName = MFCommonMethods.ReplaceApostrophe(drModifyDividend["sFName"].ToString() + " " + drModifyDividend["sLName"].ToString());
            string strModifiedFlag = MFCommonMethods.GetDividendReinvestFlag(drModifyDividend["sOptionCode"].ToString().Trim());

            StringBuilder strInsert = new StringBuilder();

            //Insert Transaction
            strInsert = strInsert.Append("INSERT INTO [" + NCTFileName + "]( Fund,Folio,InvestorName,Schemecode,NCTcode,NCTDescription,ModifiedFlag) Values(");
            strInsert = strInsert.Append(" '" + drModifyDividend["sAMCAMCCode"].ToString().Trim() + "'," +
 "'" + drModifyDividend["sClientAccountNo"].ToString().Trim() + "',");
            strInsert = strInsert.Append(" '" + strInvestorName + "'," +
 "'" + drModifyDividend["sAMCSchemeCode"].ToString().Trim() + "'," +
 "'" + strNCTCode + "'," + "'" + strNCTdescription + "'," +
 "'" + strModifiedFlag + "')");

            cmdFundExportData.CommandText = strInsert.ToString();
            cmdFundExportData.Connection = conFundExport;
            stModifyResponse.TotalRecords = stModifyResponse.TotalRecords + 1;
            cmdFundExportData.ExecuteNonQuery();

            if (dbMutualFund == null)
            {
                dbMutualFund = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            }

            dbMutualFund.ExecuteNonQuery("stp_MFUpdateNCTExportStatus", new object[] { drModifyDividend["nNCTId"].ToString().Trim(), strExportBatchId });
            stModifyResponse.SucessRecords = stModifyResponse.SucessRecords + 1;
            return stModifyResponse;
        }
        /// <summary>
        /// Same flow as InsertModifyDividend, with code MH07 and the trimmed sHoldingMode written
        /// to ModeofHold; the investor name is also trimmed here.
        /// </summary>
        protected override GenericResponse InsertModifyHoldingMode(string strAMCCode, DataRow drModifyHoldingMode, string strMFConnectionString, string strExportBatchId)
        {
            GenericResponse stModifyResponse = new GenericResponse();
            string strNCTCode = "MH07";
            string strNCTdescription = "Mode of Holding";
            string strInvestorName = MFCommonMethods.ReplaceApostrophe(drModifyHoldingMode["sFName"].ToString() + " " + drModifyHoldingMode["sLName"].ToString());

            StringBuilder strInsert = new StringBuilder();

            //Insert Transaction
            strInsert = strInsert.Append("INSERT INTO [" + NCTFileName + "]( Fund,Folio,InvestorName,Schemecode,NCTcode,NCTDescription,ModeofHold) Values(");
            strInsert = strInsert.Append(" '" + drModifyHoldingMode["sAMCAMCCode"].ToString().Trim() + "'," +
 "'" + drModifyHoldingMode["sClientAccountNo"].ToString().Trim() + "',");
            strInsert = strInsert.Append(" '" + strInvestorName.Trim() + "'," +
 "'" + drModifyHoldingMode["sAMCSchemeCode"].ToString().Trim() + "'," + "'" + strNCTCode + "'," +
 "'" + strNCTdescription + "'," +
 "'" + drModifyHoldingMode["sHoldingMode"].ToString().Trim() + "')");

            cmdFundExportData.CommandText = strInsert.ToString();
            cmdFundExportData.Connection = conFundExport;
            stModifyResponse.TotalRecords = stModifyResponse.TotalRecords + 1;
            cmdFundExportData.ExecuteNonQuery();

            if (dbMutualFund == null)
            {
                dbMutualFund = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            }

            dbMutualFund.ExecuteNonQuery("stp_MFUpdateNCTExportStatus", new object[] { drModifyHoldingMode["nNCTId"].ToString().Trim(), strExportBatchId });

            stModifyResponse.SucessRecords = stModifyResponse.SucessRecords + 1;
            return stModifyResponse;
        }
        /// <summary>
        /// Same flow with code BK01. It fills bank name, account number, account type, branch and
        /// city from trimmed values passed through ReplaceApostrophe.
        /// </summary>
        protected override GenericResponse InsertBankDetails(string strAMCCode, DataRow drModifyBankDetails, string strMFConnectionString, string strExportBatchId)
        {
            GenericResponse stModifyResponse = new GenericResponse();
            string strNCTCode = "BK01";
            string strNCTdescription = "Update Bank Details";
            string strInvestorName = MFCommonMethods.ReplaceApostrophe(drModifyBankDetails["sFName"].ToString() + " " + drModifyBankDetails["sLName"].ToString());

            StringBuilder strInsert = new StringBuilder();

            //Insert Transaction
            strInsert = strInsert.Append("INSERT INTO [" + NCTFileName + "]( Fund,Folio,InvestorName,Schemecode,NCTcode,NCTDescription,BankName,BankAcno,bankactype,BankBranch,BankCity) Values(");
            strInsert = strInsert.Append(" '" + drModifyBankDetails["sAMCAMCCode"].ToString().Trim() + "'," +
 "'" + drModifyBankDetails["sClientAccountNo"].ToString().Trim() + "',");
            strInsert = strInsert.Append(" '" + strInvestorName + "'," +
 "'" + drModifyBankDetails["sAMCSchemeCode"].ToString().Trim() + "'," +
 "'" + strNCTCode + "'," +
 "'" + strNCTdescription + "'," +
 "'" + MFCommonMethods.ReplaceApostrophe(drModifyBankDetails["sBankName"].ToString().Trim()) + "'," + "'" + MFCommonMethods.ReplaceApostrophe(drModifyBankDetails["sAccountNo"].ToString().Trim()) + "'," +
 "'" + MFCommonMethods.ReplaceApostrophe(drModifyBankDetails["sAccountType"].ToString().Trim()) + "'," + "'" + MFCommonMethods.ReplaceApostrophe(drModifyBankDetails["sBranchName"].ToString().Trim()) + "',");
            strInsert = strInsert.Append(" '" + MFCommonMethods.ReplaceApostrophe(drModifyBankDetails["sBankCity"].ToString().Trim()) + "')");

            cmdFundExportData.CommandText = strInsert.ToString();
            cmdFundExportData.Connection = conFundExport;
            stModifyResponse.TotalRecords = stModifyResponse.TotalRecords + 1;
            cmdFundExportData.ExecuteNonQuery();

            if (dbMutualFund == null)
            {
                dbMutualFund = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            }

            dbMutualFund.ExecuteNonQuery("stp_MFUpdateNCTExportStatus", new object[] { drModifyBankDetails["nNCTId"].ToString().Trim(), strExportBatchId });

            stModifyResponse.SucessRecords = stModifyResponse.SucessRecords + 1;
            return stModifyResponse;
        }

        /// <summary>
        /// Same flow with code NM03. The nominee name is the nominee's first and last name joined
        /// by a space, and sRelation is not trimmed.
        /// </summary>
        protected override GenericResponse InsertNomination(string strAMCCode, DataRow drModifyNomination, string strMFConnectionString, string strExportBatchId)
        {
            GenericResponse stModifyResponse = new GenericResponse();
            string strNCTCode = "NM03";
            string strNCTdescription = "Nominee Details";
            string strInvestorName = MFCommonMethods.ReplaceApostrophe(drModifyNomination["sFName"].ToString() + " " + drModifyNomination["sLName"].ToString());

            string strNomineeName = MFCommonMethods.ReplaceApostrophe(drModifyNomination["sNomineeFirstName"].ToString() + " " + drModifyNomination["sNomineeLastName"].ToString());
            StringBuilder strInsert = new StringBuilder();
            //Insert Transaction
            strInsert = strInsert.Append("INSERT INTO [" + NCTFileName + "]( Fund,Folio,InvestorName,Schemecode,NCTcode,NCTDescription,NomineeName,NomineeRelation) Values(");
            strInsert = strInsert.Append(" '" + drModifyNomination["sAMCAMCCode"].ToString().Trim() + "'," +
 "'" + drModifyNomination["sClientAccountNo"].ToString().Trim() + "',");
            strInsert = strInsert.Append(" '" + strInvestorName + "'," +
 "'" + drModifyNomination["sAMCSchemeCode"].ToString().Trim() + "'," +
 "'" + strNCTCode + "'," +
 "'" + strNCTdescription + "'," +
 "'" + strNomineeName + "'," + "'" + MFCommonMethods.ReplaceApostrophe(drModifyNomination["sRelation"].ToString()) + "')");

            cmdFundExportData.CommandText = strInsert.ToString();
            cmdFundExportData.Connection = conFundExport;
            stModifyResponse.TotalRecords = stModifyResponse.TotalRecords + 1;
            cmdFundExportData.ExecuteNonQuery();

            if (dbMutualFund == null)
            {
                dbMutualFund = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            }

            dbMutualFund.ExecuteNonQuery("stp_MFUpdateNCTExportStatus", new object[] { drModifyNomination["nNCTId"].ToString().Trim(), strExportBatchId });

            stModifyResponse.SucessRecords = stModifyResponse.SucessRecords + 1;
            return stModifyResponse;

        }
        /// <summary>
        /// Writes up to three rows for one change record: EM02 when bEmailStatus is true, PF04 when
        /// bPhoneStatus is true, and SC06 when bTaxStatus is true. TotalRecords counts the rows
        /// written, 0 to 3. The NCT status update runs once, and SucessRecords is 1 even when no
        /// flag was set.
        /// </summary>
        protected override GenericResponse InsertAddressChange(string strAMCCode, DataRow drModifyAddressDetails, string strMFConnectionString, string strExportBatchId)
        {
            GenericResponse stModifyResponse = new GenericResponse();
            string strUserId = drModifyAddressDetails["sUserId"].ToString().Trim();
            string strGroupId = drModifyAddressDetails["sGroupId"].ToString().Trim();

            string strNCTCode = string.Empty;
            string strNCTdescription = string.Empty;

            bool bEmailStatus;
            bool bPhoneStatus;
            bool bStatus;

            // Text that does not parse as a boolean, including DBNull's empty string, leaves the
            // flag false, and that row is skipped.
            bool.TryParse(drModifyAddressDetails["bEmailStatus"].ToString(), out bEmailStatus);
            bool.TryParse(drModifyAddressDetails["bPhoneStatus"].ToString(), out bPhoneStatus);
            bool.TryParse(drModifyAddressDetails["bTaxStatus"].ToString(), out bStatus);

            StringBuilder strInsert = null;
            string strEmail = "";
            // sEmail is decoded through UnCompress before the flag check, so it is read even when
            // bEmailStatus is false.
            if (drModifyAddressDetails["sEmail"] != null && drModifyAddressDetails["sEmail"].ToString() != "" && drModifyAddressDetails["sEmail"].ToString() != string.Empty)
            {
                strEmail = GenericMethods.UnCompress((byte[])drModifyAddressDetails["sEmail"]);
            }

            if (bEmailStatus)
            {
                strNCTCode = "EM02";
                strNCTdescription = "Update Emailid";

                strInsert = new StringBuilder();

                //Insert Transaction
                strInsert = strInsert.Append("INSERT INTO [" + NCTFileName + "]( Fund,Folio,InvestorName,Schemecode,NCTcode,NCTDescription,Email) Values(");
                strInsert = strInsert.Append(" '" + drModifyAddressDetails["sAMCAMCCode"].ToString() + "'," +
 "'" + drModifyAddressDetails["sClientAccountNo"].ToString() + "',");
                strInsert = strInsert.Append(" '" + MFCommonMethods.ReplaceApostrophe(drModifyAddressDetails["sFName"].ToString() + " " + drModifyAddressDetails["sLName"].ToString()) + "'," +
 "'" + drModifyAddressDetails["sAMCSchemeCode"].ToString() + "'," +
 "'" + strNCTCode + "'," + "'" + strNCTdescription + "'," +
 "'" + EscapeLiteral(strEmail) + "')");

                cmdFundExportData.CommandText = strInsert.ToString();
                cmdFundExportData.Connection = conFundExport;
                stModifyResponse.TotalRecords = stModifyResponse.TotalRecords + 1;
                cmdFundExportData.ExecuteNonQuery();
            }

            if (bPhoneStatus)
            {
                strNCTCode = "PF04";
                strNCTdescription = "Update Phone and fax Number";
                string strTempPhoneNumber = "";
                // The phone takes the same byte-array and UnCompress route, while the fax is read
                // as plain text.
                if (drModifyAddressDetails["sPhoneNo"] != null && drModifyAddressDetails["sPhoneNo"].ToString() != "" && drModifyAddressDetails["sPhoneNo"].ToString() != string.Empty)
                {
                    strTempPhoneNumber = GenericMethods.UnCompress((byte[])drModifyAddressDetails["sPhoneNo"]);
                }
                strInsert = new StringBuilder();

                //Insert Transaction
                strInsert = strInsert.Append("INSERT INTO [" + NCTFileName + "](  Fund,Folio,InvestorName,Schemecode,NCTcode,NCTDescription,Phoneresi,faxresi)Values(");
                strInsert = strInsert.Append(" '" + drModifyAddressDetails["sAMCAMCCode"].ToString() + "'," +
 "'" + drModifyAddressDetails["sClientAccountNo"].ToString() + "',");
                strInsert = strInsert.Append(" '" + MFCommonMethods.ReplaceApostrophe(drModifyAddressDetails["sFName"].ToString() + " " + drModifyAddressDetails["sLName"].ToString()) + "'," + "'" + drModifyAddressDetails["sAMCSchemeCode"].ToString() + "'," +
 "'" + strNCTCode + "'," +
 "'" + strNCTdescription + "'," +
 "'" + EscapeLiteral(strTempPhoneNumber) + "',");
                strInsert = strInsert.Append(" '" + EscapeLiteral(drModifyAddressDetails["sFax"]) + "')");

                cmdFundExportData.CommandText = strInsert.ToString();
                cmdFundExportData.Connection = conFundExport;
                stModifyResponse.TotalRecords = stModifyResponse.TotalRecords + 1;
                cmdFundExportData.ExecuteNonQuery();
            }

            if (bStatus)
            {
                strNCTCode = "SC06";
                strNCTdescription = "Change of Status & Category";
                strInsert = new StringBuilder();

                //Insert Transaction
                strInsert = strInsert.Append("INSERT INTO [" + NCTFileName + "](Fund,Folio,InvestorName,Schemecode,NCTcode,NCTDescription,Status) Values(");
                // SC06 writes sTaxStatusCode into the Status column, and Category stays empty.
                strInsert = strInsert.Append(" '" + drModifyAddressDetails["sAMCAMCCode"].ToString() + "'," +
 "'" + drModifyAddressDetails["sClientAccountNo"].ToString() + "',");
                strInsert = strInsert.Append(" '" + MFCommonMethods.ReplaceApostrophe(drModifyAddressDetails["sFName"].ToString() + " " + drModifyAddressDetails["sLName"].ToString()) + "'," +
 "'" + drModifyAddressDetails["sAMCSchemeCode"].ToString() + "'," +
 "'" + strNCTCode + "'," +
 "'" + strNCTdescription + "'," +
 "'" + drModifyAddressDetails["sTaxStatusCode"].ToString() + "')");

                cmdFundExportData.CommandText = strInsert.ToString();
                cmdFundExportData.Connection = conFundExport;
                stModifyResponse.TotalRecords = stModifyResponse.TotalRecords + 1;
                cmdFundExportData.ExecuteNonQuery();
            }


            if (dbMutualFund == null)
            {
                dbMutualFund = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            }

            // Runs once after however many rows were written, including none.
            dbMutualFund.ExecuteNonQuery("stp_MFUpdateNCTExportStatus", new object[] { drModifyAddressDetails["nNCTId"].ToString().Trim(), strExportBatchId });

            stModifyResponse.SucessRecords = stModifyResponse.SucessRecords + 1;
            return stModifyResponse;
        }
        #endregion
    }
}
