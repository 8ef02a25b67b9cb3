/*
 * Reads and writes fund-house-to-broker mappings and bulk-imports mapping rows from CSV files into
 * the MF database through stored procedures and SqlBulkCopy. The lookup fills the instance fields
 * from the first row of its first result table, and the NRI flag and validity from its second. The
 * insert/update call and the single-row import send those same fields, so the fields must be set
 * first, through the properties, the lookup or the import loop. The CSV importers skip a header
 * line, validate each data line, write failures to an upload log file and return total, success
 * and failure counts in a GenericResponse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Filename        : AMCBrokerDetails.cs
    /// Modified Date   : 23-May-2011
    /// Description     : Class for Retrieving , Saving AMC Broker Details
    /// </summary>
    public class AMCBrokerDetails
    {
        /// <summary>
        /// Created from strConnection by the first instance method that needs it, then reused by
        /// later calls on the same instance.
        /// </summary>
        private Database dbWebAdmin;
        /// <summary>
        /// Reset by each ImportSchemeMapping call; collects rejected rows as SchemeCode, GroupId
        /// and ErrorMessage.
        /// </summary>
        DataTable dtUploadResult;
        /// <summary>
        /// Used by ImportSchemeMapping; ImportAMCBrokerDetails declares a local of the same name,
        /// which hides this field.
        /// </summary>
        StringBuilder sbUploadError;

        /// <summary>
        /// These values are filled by the lookup or the broker import loop, and read as
        /// stored-procedure arguments by InsertUpdateAMCBrokerDetails and the parameterless
        /// ImportAMCBrokerDetails.
        /// </summary>
        string strAMCCode;
        string strAMCName;
        string strBrokerCode;
        string strUserCode;
        string strRemittanceCode;
        private string strConnection = string.Empty;
        /// <summary>
        /// Sent to the procedures as the group argument; starts empty and is changed only by the
        /// lookup, the setter or the broker import when the fifth column is in use.
        /// </summary>
        private string strGroupId = string.Empty;
        /// <summary>
        /// Set to true only by GetAMCBrokerDetails; no code here sets it back to false.
        /// </summary>
        bool bValidAMC;
        bool bNRIAllowed;

        /// <summary>
        /// Constructor with connection string only
        /// </summary>
        /// <param name="strConnString">Connection string to MFTransaction Database</param>
        public AMCBrokerDetails(string strConnString)
        {
            // Only stores the connection string; no database work happens until a method is
            // called.
            strConnection = strConnString;
        }

        /// <summary>
        /// Constructor for 
        /// 1. GetAMCBrokerDetails - AMC Broker Mapping
        /// </summary>
        /// <param name="strConnString">Connection string to MFTransaction Database</param>
        /// <param name="sAMCCode">Calling fund house Code</param>
        /// <param name="strGroupId">Group identifier</param>
        public AMCBrokerDetails(string strConnString, string sAMCCode, string strGroupId)
        {
            strConnection = strConnString;
            // The lookup runs at once with an empty AMC name, so the properties are filled when
            // the constructor returns; the GenericResponse it builds is discarded.
            GetAMCBrokerDetails(sAMCCode,string.Empty, strGroupId);
        }

        #region Properties
        /// <summary>
        /// 
        /// </summary>
        public string AMCCode
        {
            get
            {
                return strAMCCode;
            }
            set
            {
                strAMCCode = value;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        public string AMCName
        {
            get
            {
                return strAMCName;
            }
            set
            {
                strAMCName = value;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        public string BrokerCode
        {
            get
            {
                return strBrokerCode;
            }
            set
            {
                strBrokerCode = value;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        public string UserCode
        {
            get
            {
                return strUserCode;
            }
            set
            {
                strUserCode = value;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        public string RemittanceCode
        {
            get
            {
                return strRemittanceCode;
            }
            set
            {
                strRemittanceCode = value;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        public string GroupId
        {
            get
            {
                return strGroupId;
            }
            set
            {
                strGroupId = value;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        public bool ValidAMC
        {
            // Stays false unless a lookup on this instance found a non-blank sAMCCode in the
            // second result table.
            get
            {
                return bValidAMC;
            }
            set
            {
                bValidAMC = value;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        public bool IsNRIAllowed
        {
            get
            {
                return bNRIAllowed;
            }
            set
            {
                bNRIAllowed = value;
            }
        }
        #endregion

        /// <summary>
        /// Get AMC Broker Details.
        /// If sAMCCode is empty load all broker mapping
        /// </summary>
        /// <param name="sAMCCode">AMC Code</param>
        /// <param name="strAMCName"> AMC Name</param>
        /// <returns>Returns Response of Get Broker Mapping with Loaded Parameters</returns>
        public GenericResponse GetAMCBrokerDetails(string sAMCCode, string strAMCName, string strGroupId)
        {
            // Starts with an empty message list; this method adds no messages to it.
            GenericResponse g = new GenericResponse();
            g.Messages = new List<string>();
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);
            }
            // Enterprise Library matches these values to the procedure's parameters by position,
            // so their order must follow the procedure's parameter order.
            g.ResponseDataset = dbWebAdmin.ExecuteDataSet("stp_MFGetAMCBrokerMapping", sAMCCode, strAMCName, strGroupId);       
            if (g.ResponseDataset != null)
                g.ResponseStatus = true;
            else
                g.ResponseStatus = false;

            // Only the first row is copied into the fields; when several mappings come back, the
            // fields describe the first and the full list stays in ResponseDataset. The column
            // names, spaces included, must match the procedure's result columns.
            if (g.ResponseDataset.Tables[0].Rows.Count > 0)
            {
                DataRow sRow = g.ResponseDataset.Tables[0].Rows[0];
                strAMCCode = sRow["AMC Code"].ToString();
                this.strAMCName = sRow["AMC Name"].ToString();
                strBrokerCode = sRow["Broker code"].ToString();
                strUserCode = sRow["User Code"].ToString();
                strRemittanceCode = sRow["Remittance Code"].ToString();
                this.strGroupId = sRow["Group Id"].ToString();
            }
            if (g.ResponseDataset.Tables[1].Rows.Count > 0)
            {
                // Convert.ToBoolean on a string accepts only "True" or "False" in any letter case,
                // and throws FormatException for values such as "1" or "Y".
                bNRIAllowed = Convert.ToBoolean(g.ResponseDataset.Tables[1].Rows[0]["sNRIFlag"].ToString());
                // A blank or whitespace sAMCCode leaves bValidAMC unchanged, so a true from an
                // earlier lookup on the same instance is kept.
                if (g.ResponseDataset.Tables[1].Rows[0]["sAMCCode"].ToString().Trim().Length > 0)
                {
                    bValidAMC = true;
                }
            }
            return g;
        }

        /// <summary>
        /// Inserts/ Updates AMCBroker Details
        /// </summary>
        /// <returns>Returns Response of Inserting new AMCBroker Details or Update existing AMCBroker Details</returns>
        public GenericResponse InsertUpdateAMCBrokerDetails(string strMode)
        {
            GenericResponse g = new GenericResponse();
            g.Messages = new List<string>();
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);
            }
            // Sends the current field values; a null scalar result converts to 0 in the checks
            // below.
            object iResult = dbWebAdmin.ExecuteScalar("stp_MFInsertUpdateAMCBrokerMapping", strAMCCode, strBrokerCode, strUserCode, strRemittanceCode, strMode, strGroupId);

            // In mode "A", a result of 0 succeeds with message MF40 and -1 fails with MF59. Any
            // other result sets neither ResponseStatus nor a message here.
            if (strMode == "A")
            {
                if (Convert.ToInt32(iResult) == 0)
                {
                    g.ResponseStatus = true;
                    g.Messages.Add(MsgManager.GetMsgCodeValue("MF40"));
                }
                else if (Convert.ToInt32(iResult) == -1)
                {
                    g.ResponseStatus = false;
                    g.Messages.Add(MsgManager.GetMsgCodeValue("MF59"));
                }
            }
            else if (strMode == "E")
            {
                // In mode "E", only a result of 0 is handled; any other mode calls the procedure
                // but adds no status or message.
                if (Convert.ToInt32(iResult) == 0)
                {
                    g.ResponseStatus = true;
                    g.Messages.Add(MsgManager.GetMsgCodeValue("MF43"));
                }
            }
            return g;
        }
        /// <summary>
        /// Imports AMCBroker Details
        /// </summary>
        /// <returns>Returns Response of Inserting new AMCBroker Details from import</returns>
        public GenericResponse ImportAMCBrokerDetails(string strImportFilePath, string strXMLNodeName, string strColumnMappingXMLPath, string strErrorLogFileName, string strWAConnection, DataSet dsAdditionalDetails)
        {
            // When ConfigManager.XPLAZA_ACTIVE_STATUS is "ON", each line carries a fifth group-id
            // column that must be found in dsAdditionalDetails.
            bool bInnoWa = false;
            if (ConfigManager.XPLAZA_ACTIVE_STATUS == "ON")
            {
                bInnoWa = true;
            }
            GenericResponse g = new GenericResponse();
            // FileMode.Open throws if the file does not exist, before anything is written to the
            // log.
            StreamReader sr = new StreamReader(new FileStream(strImportFilePath, FileMode.Open));
            int iRowCount = 0;
            int iSuccessCount = 0;
            int iLineCount = 0;
            StringBuilder sbUploadError = new StringBuilder();
            // Writes a local-time heading such as "09:05:07 : IMPORT FAILED FOR - ..." to the log
            // before any row is read, even when every row later succeeds.
            sbUploadError.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
            sbUploadError.Append("IMPORT FAILED FOR - IMPORT AMC BROKER DETAIILS");
            ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbUploadError.ToString());
            StringBuilder sbMessages = null;
            string strLine;
            string[] strCells;
            bool bFlag = false;
            bool bReturn = false;

            bool bColumns = false;
            // Expected cell count is 4, or 5 when the group-id column is in use.
            int iNumOfCols = 4;
            if (bInnoWa)
            { 
                iNumOfCols = 5;
            }
            while ((strLine = sr.ReadLine()) != null)
            {
                #region Read File Rows
                try
                {
                    bFlag = false;
                    sbMessages = new StringBuilder();
                    sbMessages.Append("\r\n====== FOR ROW : " + (iRowCount + 2) + " ========");

                    strCells = MFCommonMethods.SplitCsv(strLine);

                    // skip first row
                    if (!bColumns)
                    {
                        // Only the header's cell count is checked, not its contents; a mismatch
                        // logs one message, sets bReturn and ends the whole import with zero rows
                        // processed.
                        if (strCells.Length != iNumOfCols)
                        {
                            // not matched with the mapping file - so stop at the header row
                            sbMessages.Append("\r\n - Please select a valid file to import");

                            ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbMessages.ToString());

                            bReturn = true;
                            break;
                        }
                        else
                        {
                            bColumns = true;
                            continue;
                        }
                    }
                    // Counts every data line, including those that later fail validation or throw.
                    iRowCount++;

                    // The fields are overwritten for each row, so after the import the instance
                    // holds the last row's values. A data line with fewer cells than expected
                    // throws here and is handled by the catch as a failed row.
                    strAMCCode = strCells[0].Trim().ToUpper();                    
                    strBrokerCode = strCells[1].Trim();
                    strUserCode = strCells[2].Trim();
                    strRemittanceCode = strCells[3].Trim();
                    if (bInnoWa)
                    { 
                        // Without the fifth column, strGroupId keeps whatever value the instance
                        // already had, and that value is sent with each row.
                        strGroupId = strCells[4].Trim().ToUpper(); 
                    }
                    //AMC Code Validations
                    string strMsg = AMCMaster.ValdiateAMCCode((strAMCCode));
                    if (strMsg.Length > 0)
                    {
                        sbMessages.Append(strMsg);
                        bFlag = true;
                    }

                    // Every check runs even after one fails, so a single row can log several
                    // messages.
                    if (strBrokerCode.Length == 0)
                    {
                        sbMessages.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF104"));
                        bFlag = true;
                    }
                    else
                    {
                        if (!MFCommonMethods.IsAlphaForBroker(strBrokerCode, true))
                        {
                            sbMessages.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF105"));
                            bFlag = true;
                        }
                        // Length limits: broker code 20 characters, user code 10, remittance code
                        // 2.
                        if (strBrokerCode.Length > 20)
                        {
                            sbMessages.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF106"));
                            bFlag = true;
                        }
                    }

                    if (strUserCode.Length == 0)
                    {
                        sbMessages.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF107"));
                        bFlag = true;
                    }
                    else
                    {
                        if (!MFCommonMethods.IsAlphaForBroker(strUserCode, true))
                        {
                            sbMessages.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF108"));
                            bFlag = true;
                        }

                        if (strUserCode.Length > 10)
                        {
                            sbMessages.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF109"));
                            bFlag = true;
                        }
                    }

                    // The remittance code is mandatory only for the AMC code "UTI"; the code was
                    // uppercased above, so "uti" in the file counts too.
                    if (strAMCCode == "UTI" && strRemittanceCode.Length == 0)
                    {
                        sbMessages.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF110"));
                        bFlag = true;
                    }

                    // When present, the remittance code must be an integer and at most 2
                    // characters long; "7" and "12" pass the length check, "123" fails with
                    // WAMF112.
                    if (strRemittanceCode.Length > 0)
                    {
                        if (!MFCommonMethods.IsInteger(strRemittanceCode))
                        {
                            sbMessages.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF111"));
                            bFlag = true;
                        }

                        if (strRemittanceCode.Length > 2)
                        {
                            sbMessages.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF112"));
                            bFlag = true;
                        }                        
                    }
                    if (bInnoWa)
                    {
                        if (strGroupId.Length == 0)
                        {
                            sbMessages.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF121"));
                            bFlag = true;
                        }
                        else
                        {
                            bool IsValidGroupId = false;
                            // Single quotes are doubled so a value such as A'B does not end the
                            // string literal in the DataTable.Select filter; the first table of
                            // dsAdditionalDetails must have an sGroupId column.
                            DataRow[] drGroupId = dsAdditionalDetails.Tables[0].Select("sGroupId ='" + strGroupId.Replace("'", "''") + "'");
                            if (drGroupId.Length > 0 && drGroupId != null)
                            {
                                IsValidGroupId = true;
                            }
                            if (!IsValidGroupId)
                            {
                                sbMessages.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF140"));
                                bFlag = true;
                            }
                        }
                    }
                  
                    // Rows that fail validation are logged, counted in iLineCount and never sent
                    // to the database.
                    if (bFlag)
                    {
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbMessages.ToString());
                        iLineCount++;
                        continue;
                    }

                    // The parameterless overload reads the fields set above for this row.
                    int iImportResult = ImportAMCBrokerDetails();

                    // A result of 0 counts as success; -1 is logged with WAMF1 and any other value
                    // with WAMF64.
                    if (iImportResult == 0)
                    {
                        iSuccessCount++;
                    }
                    else if (iImportResult == -1)
                    {
                        iLineCount++;
                        sbMessages.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF1"));
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbMessages.ToString());
                    }
                    else
                    {
                        iLineCount++;
                        sbMessages.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbMessages.ToString());
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in a row, such as too few cells or a database error, is logged
                    // with its stack-trace setting, counted as failed, and the loop moves to the
                    // next line.
                    ErrorLog.WriteLog("AMCBrokerDetails.cs", "ImportAMCBrokerDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    sbMessages.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                    ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbMessages.ToString());
                    iLineCount++;
                }
                #endregion
            }

            // Status is true only if every data row succeeded; for example 10 rows with 9
            // successes gives false, with totals of 10, 9 and 1. An empty data section gives 0 ==
            // 0, so true.
            if (iSuccessCount == iRowCount)
            {
                g.ResponseStatus = true;
            }
            else
            {
                g.ResponseStatus = false;
            }

            // A header mismatch forces false even though both counts are 0.
            if (bReturn == true)
            {
                g.ResponseStatus = false;
            }

            g.TotalRecords = iRowCount;
            g.SucessRecords = iSuccessCount;
            g.FailedRecords = iLineCount;

            sr.Close();
            sr.Dispose();
            return g;
        }
        /// <summary>
        /// Imports AMCBroker Details
        /// </summary>
        /// <returns>Returns No. of rows inserted</returns>
        public int ImportAMCBrokerDetails()
        {
            // Sends the current field values to the import procedure and returns its scalar as an
            // int; a null result becomes 0.
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);
            }

            int iResult = Convert.ToInt32(dbWebAdmin.ExecuteScalar("stp_MFImportAMCBrokerDetails", strAMCCode, strBrokerCode, strUserCode, strRemittanceCode, strGroupId));
            return iResult;
        }
        /// <summary>
        /// Save AMC and Group Mapping details
        /// </summary>
        /// <returns></returns>
        public GenericResponse SaveAmcGrpMapping(String strGroupId, String strAmcList)
        {
            GenericResponse objGenRes = new GenericResponse();
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);
            }
            // ResponseCode receives ExecuteNonQuery's affected-row count; ResponseStatus and
            // Messages are not set by this method.
            objGenRes.ResponseCode = dbWebAdmin.ExecuteNonQuery("stp_MFSaveAMCGrpMapping", strGroupId, strAmcList);

            return objGenRes;
        }
        /// <summary>
        ///  Upload AMC group mapping details
        /// </summary>
        /// <param name="dtAmcGrpMapping"></param>
        private void UploadAmcGrpMapping(DataTable dtAmcGrpMapping, string strMFConnStr)
        {
            // Maps by ordinal: source column 0 (AMC code) goes to destination column 1 and source
            // column 1 (group id) to destination column 2; destination column 0 is not written. A
            // BulkCopyTimeout of 0 means no time limit.
            SqlBulkCopy bulkInsert = new SqlBulkCopy(strMFConnStr);
            bulkInsert.DestinationTableName = "dbo.tbl_MFBulkAMCGroupMapping";
            bulkInsert.ColumnMappings.Add(new SqlBulkCopyColumnMapping(0, 1));   //AMC Code
            bulkInsert.ColumnMappings.Add(new SqlBulkCopyColumnMapping(1, 2));   //Group ID
            bulkInsert.BulkCopyTimeout = 0;
            bulkInsert.BatchSize = 5000;
            bulkInsert.WriteToServer(dtAmcGrpMapping);
            bulkInsert.Close();
        }
        /// <summary>
        /// Function to import AMC group mapping details
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="strFormatFile"></param>
        /// <param name="strLogFile"></param>
        /// <param name="strEnteredBy"></param>
        /// <returns></returns>
        public GenericResponse ImportAMCGrpMapping(string strFilePath, string strFormatFile,
            string strLogFile, string strEnteredBy, string strMFConnStr)
        {
            GenericResponse genRes = new GenericResponse();
            // Column order matters because UploadAmcGrpMapping maps these columns by position.
            DataTable dtAmcGrpMapping = new DataTable();                //To store Record from the file 
            DataRow drRow = null;
            dtAmcGrpMapping.Columns.Add(new DataColumn("sAMCCode", typeof(string)));
            dtAmcGrpMapping.Columns.Add(new DataColumn("sGroupId", typeof(string)));
            StreamReader sr = new StreamReader(new FileStream(strFilePath, FileMode.Open));
            string strLine;
            // These locals hide the instance fields of the same names, so this import leaves the
            // properties unchanged.
            string strGroupId = string.Empty;
            string strAMCCode = string.Empty;
            int iRowCount = 0;
            int iFailed = 0;
            int iInserted = 0;
            bool bFlag = true;
            StringBuilder sbUploadError = new StringBuilder();
            sbUploadError.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
            sbUploadError.Append("IMPORT FAILED FOR - IMPORT AMC GROUP MAPPING");
            ErrorLog.WriteUploadFileLog(strLogFile, sbUploadError.ToString());
            bool bColumns = false;
            while ((strLine = sr.ReadLine()) != null)
            {
                bFlag = true;
                StringBuilder sbErrorList = new StringBuilder();
                sbErrorList.Append("\r\n====== FOR ROW : " + (iRowCount + 2) + " ========");
                // The first line is skipped without any column-count check.
                if (!bColumns)
                {
                    bColumns = true;
                    continue;
                }
                // Counts every data line, including rejected ones.
                iRowCount++;
                // Same as in scheme mapping: the empty line is flagged, and missing cells are
                // read as empty values.
                if (strLine.Length == 0)
                {
                    sbErrorList.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF94"));
                    bFlag = false;
                }
                // In the file the group id comes first and the AMC code second, the reverse of the
                // DataTable's column order.
                string[] arrSplit = MFCommonMethods.SplitCsv(strLine);
                strGroupId = arrSplit[0].Trim();
                // A line with no second cell yields an empty AMC code, which then goes through
                // ValdiateAMCCode like any other value.
                strAMCCode = arrSplit.Length > 1 ? arrSplit[1].Trim().ToUpper() : string.Empty;
                if (string.IsNullOrEmpty(strGroupId))
                {
                    sbErrorList.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF121"));
                    bFlag = false;
                }
                else if(strGroupId.Length > 10)
                {
                    sbErrorList.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF122"));
                    bFlag = false;
                }
                string strMsg = AMCMaster.ValdiateAMCCode((strAMCCode));
                if (strMsg.Length > 0)
                {
                    sbErrorList.Append(strMsg);
                    bFlag = false;
                }
                // A failed row is logged at once under its row heading and counted in iFailed.
                if (!bFlag)
                {
                    ErrorLog.WriteUploadFileLog(strLogFile, sbErrorList.ToString());
                    iFailed++;
                }
                else
                {
                    //Adding each row of File to datatable for uploading
                    drRow = dtAmcGrpMapping.NewRow();
                    drRow[0] = MFCommonMethods.ReplaceApostrophe(strAMCCode);
                    drRow[1] = MFCommonMethods.ReplaceApostrophe(strGroupId);
                    dtAmcGrpMapping.Rows.Add(drRow);
                }
            }
            // All valid rows are sent in one bulk copy after the whole file is read; the call is
            // made even when no row passed.
            UploadAmcGrpMapping(dtAmcGrpMapping, strMFConnStr);
            // iInserted is the number of rows handed to the bulk copy.
            iInserted = dtAmcGrpMapping.Rows.Count;
            // ResponseStatus is only ever set to false here; for example 5 data rows with 1
            // rejected give totals of 5, 4 and 1 and a false status.
            if (iInserted != iRowCount)
            {
                genRes.ResponseStatus = false;
            }
            genRes.TotalRecords = iRowCount;
            genRes.SucessRecords = iInserted;
            genRes.FailedRecords = iFailed;
            sr.Close();
            return genRes;
        }

        /// <summary>
        /// Function to import scheme mapping details
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="strFormatFile"></param>
        /// <param name="strLogFile"></param>
        /// <param name="strEnteredBy"></param>
        /// <returns></returns>
        public GenericResponse ImportSchemeMapping(string strFilePath, string strFormatFile,
            string strLogFile, string strEnteredBy, string strMFConnStr)
        {
            GenericResponse genRes = new GenericResponse();
            DataSet dsProcedureResponse = null;
            // This table holds rows rejected locally and those reported by the procedure;
            // DataTable.Merge lines them up by column name, so the procedure's error table must
            // use the same names.
            dtUploadResult = new DataTable();
            dtUploadResult.Columns.Add(new DataColumn("SchemeCode", typeof(string)));
            dtUploadResult.Columns.Add(new DataColumn("GroupId", typeof(string)));
            dtUploadResult.Columns.Add(new DataColumn("ErrorMessage", typeof(string)));
            // Tags every uploaded row so the procedure can select this batch; two imports by the
            // same user within the same second get the same id.
            string strTransactionId = strEnteredBy + "_" + System.DateTime.Now.ToString("ddMMyyyyHHmmss");
            // Column order must match the ordinal mappings in UploadSchemeMapping.
            DataTable dtSchemeMapping = new DataTable();                //To store Record from the file 
            DataRow drRow = null;
            dtSchemeMapping.Columns.Add(new DataColumn("sTransactionId", typeof(string)));
            dtSchemeMapping.Columns.Add(new DataColumn("sGroupId", typeof(string)));
            dtSchemeMapping.Columns.Add(new DataColumn("sSchemeCode", typeof(string)));
            dtSchemeMapping.Columns.Add(new DataColumn("sEnteredBy", typeof(string)));
            MFCommonMethods.LoadXmlData(strFormatFile, "SCHEMEMAPPING");
            StreamReader sr = new StreamReader(new FileStream(strFilePath, FileMode.Open));
            string strLine;
            // These locals hide the instance fields, so this import leaves the properties
            // unchanged.
            string strGroupId = string.Empty;
            string strSchemeCode = string.Empty;
            int iRowCount = 0;
            int iFailed = 0;
            int iInserted = 0;
            bool bFlag = true;
            sbUploadError = new StringBuilder();
            bool bColumns = false;
            while ((strLine = sr.ReadLine()) != null)
            {
                bFlag = true;
                // The header line is skipped without a column-count check.
                if (!bColumns)
                {
                    bColumns = true;
                    continue;
                }
                iRowCount++;
                // An empty line is flagged but not skipped. SplitCsv still runs, and missing cells
                // are read as empty values.
                if (strLine.Length == 0)
                {
                    sbUploadError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF94"));
                    bFlag = false;
                }
                string[] arrSplit = MFCommonMethods.SplitCsv(strLine);
                // In the file the group id comes first and the scheme code second.
                strGroupId = arrSplit[0].Trim();
                strSchemeCode = arrSplit.Length > 1 ? arrSplit[1].Trim() : string.Empty;
                //Validation for GroupId
                if (string.IsNullOrEmpty(strGroupId))
                {
                    sbUploadError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF121"));
                    bFlag = false;
                }
                else if(strGroupId.Length > 10)
                {
                    sbUploadError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF122"));
                    bFlag = false;
                }
                //Validation for SchemeCode
                if (string.IsNullOrEmpty(strSchemeCode))
                {
                    sbUploadError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF101"));
                    bFlag = false;
                }
                else if (strSchemeCode.Length > 15)
                {
                    sbUploadError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF102"));
                    bFlag = false;
                }
                if (!bFlag)
                {
                    // Locally rejected rows are not logged here; they are written later with the
                    // procedure's errors.
                    DataRow _tempDr = dtUploadResult.NewRow();
                    _tempDr["SchemeCode"] = strSchemeCode;
                    _tempDr["GroupId"] = strGroupId;
                    _tempDr["ErrorMessage"] = sbUploadError.ToString();
                    dtUploadResult.Rows.Add(_tempDr);
                    iFailed++;
                }
                else
                {
                    //Adding each row of File to datatable for uploading
                    drRow = dtSchemeMapping.NewRow();
                    // Every valid row carries the same transaction id and the entered-by value.
                    drRow[0] = strTransactionId;
                    drRow[1] = strGroupId;
                    drRow[2] = strSchemeCode;
                    drRow[3] = strEnteredBy;
                    dtSchemeMapping.Rows.Add(drRow);
                }
            }
            //Upload scheme file into temp table
            dsProcedureResponse = UploadSchemeMapping(dtSchemeMapping, strTransactionId, strEnteredBy, strMFConnStr);
            // The procedure's second result table holds its error rows; when it has only one row
            // whose trimmed, uppercased ErrorMessage is "NO RECORD FOUND TO UPLOAD", that row is
            // dropped rather than logged.
            if (dsProcedureResponse != null && dsProcedureResponse.Tables.Count > 0 && dsProcedureResponse.Tables[1].Rows.Count > 0)
            {
                if (dsProcedureResponse.Tables[1].Rows.Count == 1)
                {                    
                    if (dsProcedureResponse.Tables[1].Rows[0]["ErrorMessage"].ToString().Trim().ToUpper() != "NO RECORD FOUND TO UPLOAD")
                    {
                        dtUploadResult.Merge(dsProcedureResponse.Tables[1]);
                    }
                }
                else
                {
                    dtUploadResult.Merge(dsProcedureResponse.Tables[1]);
                }
            }
            if (dtUploadResult.Rows.Count > 0)
            {
                foreach (DataRow dr in dtUploadResult.Rows)
                {
                    // Each rejected row is written as "scheme - group - message", reading the
                    // columns by position.
                    ErrorLog.WriteUploadFileLog(strLogFile, (dr[0]).ToString() + " - " + (dr[1]).ToString() + " - " + (dr[2]).ToString());
                }
            }
            // Successes are data rows minus every rejected row, while FailedRecords counts only
            // local rejections; for example 10 rows with 2 rejected locally and 1 by the procedure
            // gives 7 successes and 2 failures.
            iInserted = iRowCount - dtUploadResult.Rows.Count;
            // Status is only ever set to false here; when nothing is rejected it keeps the
            // GenericResponse default.
            if (iInserted != iRowCount)
            {
                genRes.ResponseStatus = false;
            }
            genRes.TotalRecords = iRowCount;
            genRes.SucessRecords = iInserted;
            genRes.FailedRecords = iFailed;
            sr.Close();
            return genRes;
        }
        /// <summary>
        /// Upload scheme mapping details
        /// </summary>
        /// <param name="dtSchemeMapping"></param>
        private DataSet UploadSchemeMapping(DataTable dtSchemeMapping, string strTransactionId, string strEnteredBy, string strMFConnStr)
        {
            // Maps by ordinal: transaction id goes to destination column 1, group id to 3, scheme
            // code to 2 and entered-by to 4; destination column 0 is not written. A
            // BulkCopyTimeout of 0 means no time limit.
            SqlBulkCopy bulkInsert = new SqlBulkCopy(strMFConnStr);
            bulkInsert.DestinationTableName = "dbo.tbl_MFBulkSchemeMapping";
            bulkInsert.ColumnMappings.Add(new SqlBulkCopyColumnMapping(0, 1));  //sTransactionId
            bulkInsert.ColumnMappings.Add(new SqlBulkCopyColumnMapping(1, 3));  //sGroupId
            bulkInsert.ColumnMappings.Add(new SqlBulkCopyColumnMapping(2, 2));  //sSchemeCode
            bulkInsert.ColumnMappings.Add(new SqlBulkCopyColumnMapping(3, 4));  //sEnteredBy
            bulkInsert.BulkCopyTimeout = 0;
            bulkInsert.BatchSize = 5000;
            bulkInsert.WriteToServer(dtSchemeMapping);
            bulkInsert.Close();
            // Uses its own Database built from strMFConnStr instead of the instance's dbWebAdmin.
            Database dbMFDatabase = DatabaseFactory.CreateDatabase(strMFConnStr, true);
            // The procedure receives the transaction id and user that tag the rows just copied;
            // the caller reads the error rows from the second table of the returned DataSet.
            return dbMFDatabase.ExecuteDataSet("stp_MFUploadSchemeMapping", strTransactionId, strEnteredBy);            
        }
    }
}
