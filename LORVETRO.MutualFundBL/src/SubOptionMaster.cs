/*
 * Manages sub-option master records in a database through stored procedures. One instance holds a
 * current record in its fields. GetSubOptionDetails fills those fields from the first matching
 * row, and InsertUpdateSubOption sends them for an add or an edit. The file import checks each CSV
 * row into the same fields, then the parameterless ImportSubOptionMaster writes that row. A
 * database object is created from the stored connection string on first use and reused by later
 * calls, and results come back as a GenericResponse carrying a status flag, messages or record
 * counts.
 */
using LORVETRO.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.IO;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Set SubOptionCode, SubOptionName, DeleteFlag and Status before calling
    /// InsertUpdateSubOption, because that method reads the fields rather than taking arguments;
    /// lookups and each imported row overwrite them.
    /// </summary>
    public class SubOptionMaster
    {
        /// <summary>
        /// Null until the first database call; each method checks it and creates it from
        /// strConnection only when it is still null, so later calls on the same instance share one
        /// object.
        /// </summary>
        Microsoft.Practices.EnterpriseLibrary.Data.Database dbWebAdmin;

        /// <summary>
        /// Backing fields for the current record; they are passed by position as stored procedure
        /// parameters, so their order in those calls matters.
        /// </summary>
        private string strSubOptionCode;
        private string strSubOptionName;
        private int nDeleteFlag;
        private string strStatus;

        /// <summary>
        /// Connection setting handed to DatabaseFactory when the database object is first needed.
        /// </summary>
        private string strConnection = string.Empty;

        public SubOptionMaster(string strConnString)
        {
            strConnection = strConnString;
        }

        #region Property Get/Set
        public string SubOptionCode
        {
            get { return strSubOptionCode; }
            set { strSubOptionCode = value; }
        }
        public string SubOptionName
        {
            get { return strSubOptionName; }
            set { strSubOptionName = value; }
        }
        public int DeleteFlag
        {
            get { return nDeleteFlag; }
            set { nDeleteFlag = value; }
        }
        public string Status
        {
            get { return strStatus; }
            set { strStatus = value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        ///This method is used to Get SubOption details based on Search criteria.
        /// </summary>
        public GenericResponse GetSubOptionDetails(string sSubOptionCode, string sSubOptionNameLike)
        {
            GenericResponse objResponse = new GenericResponse();

            objResponse.Messages = new List<string>();
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);
            }
            // The search values go to the procedure by position, code first and then the name
            // pattern.
            objResponse.ResponseDataset = dbWebAdmin.ExecuteDataSet("stp_MFGetSubOptionDetails",
                                                                       sSubOptionCode,
                                                                       sSubOptionNameLike);
            // ResponseStatus only reflects whether a dataset came back, not whether any row
            // matched.
            if (objResponse.ResponseDataset != null)
            {
                objResponse.ResponseStatus = true;
            }
            else
            {
                objResponse.ResponseStatus = false;
            }
            // Only the first row of the first table is copied into the fields; with no rows the
            // fields keep their earlier values, and any further rows are reachable only through
            // ResponseDataset.
            DataTable results = objResponse.ResponseDataset.Tables[0];
            if (results.Rows.Count > 0)
            {
                strSubOptionCode = results.Rows[0]["sSubOptionCode"].ToString();
                strSubOptionName = results.Rows[0]["sSubOptionName"].ToString();
                strStatus = results.Rows[0]["Status"].ToString();
            }
            return objResponse;
        }

        /// <summary>
        /// This method is used to Insert or Edit a SubOption
        /// </summary>
        public GenericResponse InsertUpdateSubOption(string strMode)
        {
            GenericResponse objResponse = new GenericResponse();

            objResponse.Messages = new List<string>();
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);
            }
            // The fields must already hold the values to save; strMode goes last, and the scalar
            // result is read as the procedure's outcome code.
            object objResponseRetVal = dbWebAdmin.ExecuteScalar("stp_MFInsertUpdateSubOption",
                                                                                strSubOptionCode,
                                                                                strSubOptionName,
                                                                                nDeleteFlag,
                                                                                strMode);
            // Mode "A" adds: a result of 0 gives success with message MF40, and -1 gives failure
            // with MF61; any other result adds no message and sets no status here.
            if (strMode == "A")
            {
                if (Convert.ToInt32(objResponseRetVal) == 0)
                {
                    objResponse.ResponseStatus = true;
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF40"));
                }
                else
                if (Convert.ToInt32(objResponseRetVal) == -1)
                {
                    objResponse.ResponseStatus = false;
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF61"));
                }
            }
            else
            {
                // Mode "E" edits: only a result of 0 sets success with MF43; other results, and
                // modes other than "A" or "E", add nothing to the response.
                if (strMode == "E")
                {
                    if (Convert.ToInt32(objResponseRetVal) == 0)
                    {
                        objResponse.ResponseStatus = true;
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF43"));
                    }
                }
                
            }
            return objResponse;
        }

        /// <summary>
        /// This method is used to Import SubOption Master
        /// </summary>
        public GenericResponse ImportSubOptionMaster(string strImportFilePath, string strXMLNodeName, string strColumnMappingXMLPath, string strErrorLogFileName)
        {
            GenericResponse objResponse = new GenericResponse();

            //Reads the import file line by line
            var reader = new StreamReader(new FileStream(strImportFilePath, FileMode.Open));

            String strInputLine;
            String[] strSplitValues = null;
            bool bErrorFlag = false;
            int nTotalRecordCount = 0, nSuccessRecords = 0, nFailedRecords = 0;
            System.Text.StringBuilder strStatusMessage = new System.Text.StringBuilder();
            // The log entry opens with an HH:mm:ss stamp from the local clock and a failure
            // heading, written before any row is read, so the heading appears whatever the
            // outcome.
            strStatusMessage.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
            strStatusMessage.Append("IMPORT FAILED FOR - IMPORT SUB-OPTION MASTER");
            ErrorLog.WriteUploadFileLog(strErrorLogFileName, strStatusMessage.ToString());
            System.Text.StringBuilder strErrorMessage = null;

            bool bHeaderFlag = false;

            while ((strInputLine = reader.ReadLine()) != null)
            {
                bErrorFlag = false;
                strErrorMessage = new StringBuilder();
                strErrorMessage.Append("\r\n====== FOR ROW : " + (nTotalRecordCount + 2) + " ========");
                // The first line read is always taken as the header and skipped, whatever it
                // holds, and it is not counted as a record.
                if (!bHeaderFlag)
                {
                    bHeaderFlag = true;
                    continue;
                }

                nTotalRecordCount++;
                // A blank or whitespace-only line still counts as a record and as a failure, and
                // is logged with WAMF53.
                if (strInputLine.Trim().Length == 0)
                {
                    strErrorMessage.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF53"));
                    ErrorLog.WriteUploadFileLog(strErrorLogFileName, strErrorMessage.ToString());
                    nFailedRecords++;
                    continue;
                }
                // Only fields 0 to 2 are read; a non-blank line that splits into fewer than three
                // fields has the missing fields treated as empty, so they are logged as row errors.
                strSplitValues = MFCommonMethods.SplitCsv(strInputLine);
                if (strSplitValues.Length < 3)
                {
                    Array.Resize(ref strSplitValues, 3);
                }
                strSubOptionCode = strSplitValues[0].Trim();
                strSubOptionName = (strSplitValues[1] ?? string.Empty).Trim();
                strStatus = (strSplitValues[2] ?? string.Empty).Trim();

                // Every check runs and appends its own message, so one row's log entry can list
                // several problems; the code must be non-empty, pass the "N" special-character
                // check and be at most 15 characters.
                if (strSubOptionCode.Length == 0)
                {
                    strErrorMessage.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF43"));
                    bErrorFlag = true;
                }
                else
                {
                    if (!MFCommonMethods.ContainSpecialCharacters(strSubOptionCode, "N"))
                    {
                        strErrorMessage.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF44"));
                        bErrorFlag = true;
                    }
                    if (strSubOptionCode.Length > 15)
                    {
                        strErrorMessage.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF45"));
                        bErrorFlag = true;
                    }
                }
                // The name must be non-empty, pass IsAlpha with true as its second argument, and
                // be at most 50 characters.
                if (strSubOptionName.Length == 0)
                {
                    strErrorMessage.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF46"));
                    bErrorFlag = true;
                }
                else
                {
                    if (!MFCommonMethods.IsAlpha(strSubOptionName, true))
                    {
                        strErrorMessage.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF47"));
                        bErrorFlag = true;
                    }
                    if (strSubOptionName.Length > 50)
                    {
                        strErrorMessage.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF48"));
                        bErrorFlag = true;
                    }
                }

                // After trimming, the status must be exactly "1" or "0"; " 1 " passes as "1",
                // while "01" or "Y" fails with WAMF61.
                if (strStatus.Length == 0)
                {
                    strErrorMessage.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF60"));
                    bErrorFlag = true;
                }
                else
                {
                    if (strStatus != 1.ToString())
                    {
                        if (strStatus != 0.ToString())
                        {
                            strErrorMessage.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF61"));
                            bErrorFlag = true;
                        }
                    }
                }

                // A row with any error is logged and skipped without touching the database.
                if (bErrorFlag)
                {
                    ErrorLog.WriteUploadFileLog(strErrorLogFileName, strErrorMessage.ToString());
                    nFailedRecords++;
                    continue;
                }
                // The parameterless overload reads the fields just set for this row; if it returns
                // false, the row counts as failed and WAMF64 is logged.
                if (ImportSubOptionMaster())
                {
                    nSuccessRecords++;
                }
                else
                {
                    nFailedRecords++;
                    strErrorMessage.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                    ErrorLog.WriteUploadFileLog(strErrorLogFileName, strErrorMessage.ToString());
                }

            }
            // The status is true only when every counted row succeeded; for example, 10 data rows
            // with one blank give total 10, success 9, failed 1 and false, while a header-only
            // file gives 0 of 0 and true.
            if (nSuccessRecords == nTotalRecordCount)
            {
                objResponse.ResponseStatus = true;
            }
            else
            {
                objResponse.ResponseStatus = false;
            }
            objResponse.TotalRecords = nTotalRecordCount;
            objResponse.SucessRecords = nSuccessRecords;
            objResponse.FailedRecords = nFailedRecords;
            reader.Close();
            return objResponse;
        }

        /// <summary>
        /// This method is used to import SubOption Master.
        /// </summary>
        public bool ImportSubOptionMaster()
        {
            bool bResponseStatus = false;

            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);
            }
            // Sends the current fields: the code upper-cased, the name as it is, and the status
            // converted to an integer, which relies on the import having checked that it is "0" or
            // "1".
            object objResponseRetVal = dbWebAdmin.ExecuteScalar("stp_MFImportSubOptionMaster",
                                                                                strSubOptionCode.ToUpper(),
                                                                                strSubOptionName,
                                                                                Convert.ToInt32(strStatus)
                                                                                );
            // Only a scalar that converts to 0 counts as success; Convert.ToInt32 also turns a
            // null result into 0, so a procedure that returns nothing is treated as success too.
            if (Convert.ToInt32(objResponseRetVal) == 0)
            {
                bResponseStatus = true;
            }
            else
            {
                bResponseStatus = false;
            }
            return bResponseStatus;
        }
        #endregion
    }
}
