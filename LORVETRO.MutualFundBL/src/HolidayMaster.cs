/*
 * Maintains the non-business-day master through stored procedures, holding one date and its
 * description in fields that every call reads or writes. GetNonBusinessDays loads the first stored
 * entry into those fields, and InsertUpdateHolidayMaster saves the current field values in add,
 * edit or delete mode. The file overload of ImportHolidayMaster reads a two-column CSV line by
 * line, validates each row, stores it in the fields and then calls the parameterless overload to
 * save it. The database handle is created on first use from the connection string given to the
 * constructor and reused afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Web.Configuration;
using System.Data.SqlClient;
using LORVETRO.GenericBL;
using System.IO;

namespace LORVETRO.MutualFundBL
{
    public class HolidayMaster
    {
        /// <summary>
        /// Created lazily by whichever method runs first and shared by all of them afterwards.
        /// </summary>
        private Database dbWebAdmin;
        string strConnection = string.Empty;
        string strNonBusinessDate;
        string strDateDescription;

        /// <summary>
        /// Only stores the connection string; no database object is created until a method needs
        /// one.
        /// </summary>
        public HolidayMaster(string strConnString)
        {
            strConnection = strConnString;
        }

        #region Properties
        public string NonBusinessDate
        {
            get
            {
                return strNonBusinessDate;
            }
            set
            {
                strNonBusinessDate = value;
            }
        }

        public string DateDescription
        {
            get
            {
                return strDateDescription;
            }
            set
            {
                strDateDescription = value;
            }
        }
        #endregion

        #region Get NonBusiness Days
        /// <summary>
        /// Runs stp_MFGetNonBusinessDays and marks the response successful when a dataset comes
        /// back. Only the first row's date and description are copied into the properties; the
        /// other rows are available only through the returned dataset.
        /// </summary>
        public GenericResponse GetNonBusinessDays()
        {
            GenericResponse response = new GenericResponse();
            response.Messages = new List<string>();
            if (dbWebAdmin == null)
            {
                this.dbWebAdmin = DatabaseFactory.CreateDatabase(this.strConnection, true);
            }
            response.ResponseDataset = this.dbWebAdmin.ExecuteDataSet("stp_MFGetNonBusinessDays");
            if (response.ResponseDataset != null)
            {
                response.ResponseStatus = true;
            }
            else
            {
                response.ResponseStatus = false;
            }
            DataTable dtNonBusinessDay = response.ResponseDataset.Tables[0];
            if (dtNonBusinessDay.Rows.Count > 0)
            {
                strNonBusinessDate = dtNonBusinessDay.Rows[0]["dtNonBusinessDate"].ToString();
                strDateDescription = dtNonBusinessDay.Rows[0]["sDateDescription"].ToString();
            }
            return response;
        }
        #endregion

        #region Insert/Update Holiday Master
        /// <summary>
        /// Sends the current NonBusinessDate and DateDescription with the mode to the procedure,
        /// and a result of 0 means success in every mode and adds that mode's message. In mode "A"
        /// a result of -1 adds a failure message. Any other result, or a mode other than "A", "E"
        /// or "D", adds no message and leaves ResponseStatus as GenericResponse set it.
        /// </summary>
        public GenericResponse InsertUpdateHolidayMaster(string strMode)
        {
            GenericResponse response = new GenericResponse();
            response.Messages = new List<string>();
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(this.strConnection, true);
            }
            object recAffected = dbWebAdmin.ExecuteScalar("stp_MFInsertUpdateNonBusinessDayMaster", strNonBusinessDate, strDateDescription, strMode);
            if (strMode == "A")
            {
                if (Convert.ToInt32(recAffected) == 0)
                {
                    response.ResponseStatus = true;
                    response.Messages.Add(MsgManager.GetMsgCodeValue("MF40"));
                }
                else if(Convert.ToInt32(recAffected) == -1)
                {
                    response.ResponseStatus = false;
                    response.Messages.Add(MsgManager.GetMsgCodeValue("MF80"));
                }
            }
            else if (strMode == "E")
            {
                if (Convert.ToInt32(recAffected) == 0)
                {
                    response.ResponseStatus = true;
                    response.Messages.Add(MsgManager.GetMsgCodeValue("MF43"));
                }
            }
            else if (strMode == "D")
            {
                if (Convert.ToInt32(recAffected) == 0)
                {
                    response.ResponseStatus = true;
                    response.Messages.Add(MsgManager.GetMsgCodeValue("MF7"));
                }
            }
            return response;
        }
        #endregion

        #region Import NonBusinessDay Master
        /// <summary>
        /// Walks the file once: the first line must split into exactly two fields and is then
        /// skipped as a header; otherwise the file is logged as invalid and reading stops. Each
        /// later line counts as one record, is checked, and is saved only when no check failed. A
        /// failing row is logged and counted, and processing goes on with the next line.
        /// </summary>
        public GenericResponse ImportHolidayMaster(string strImportFilePath, string strXMLNodeName, string strColumnMappingXMLPath, string strErrorLogFileName)
        {
            GenericResponse response = new GenericResponse();
            StreamReader objReader = new StreamReader(new FileStream(strImportFilePath, FileMode.Open));
            string strLine;
            string[] strArray = null;
            bool blnSucess = false;
            int intTotalRecords = 0;
            int intSucessRecords = 0;
            int intFailedRecords = 0;
            StringBuilder objCommon = new StringBuilder();
            // The time-stamped heading is written to the upload log before any row is read, so the
            // per-row entries below appear under it.
            objCommon.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
            objCommon.Append("IMPORT FAILED FOR - IMPORT NONBUSINESSDAY MASTER");
            ErrorLog.WriteUploadFileLog(strErrorLogFileName, objCommon.ToString());
            StringBuilder objStr = null;
            bool isValidFile = false;
            Boolean blnImportFileFail = false;
            while ((strLine = objReader.ReadLine()) != null)
            {
                try
                {
                    // blnSucess is reset for each row and set to true whenever a check fails, so
                    // true means the row is rejected.
                    blnSucess = false;
                    objStr = new StringBuilder();
                    // The count is taken before this row is added and the header is row 1, so the
                    // first data row is labelled row 2.
                    objStr.Append("\r\n====== FOR ROW : " + (intTotalRecords+2) +" ========");
                    strArray = MFCommonMethods.SplitCsv(strLine);
                    if(!isValidFile)
                    {
                        //Check if the file is valid
                        if (strArray.Length != 2)
                        {
                            objStr.Append("\r\n - Please select a valid file to import");
                            ErrorLog.WriteUploadFileLog(strErrorLogFileName, objStr.ToString());
                            blnImportFileFail = true;
                            break;
                        }
                        else
                        {
                            isValidFile = true;
                            continue;
                        }
                    }
                    intTotalRecords++;
                    #region Read Columns from Excel
                    strNonBusinessDate = strArray[0].Trim();
                    strDateDescription = strArray[1].Trim();
                    #endregion
                    #region Validate Excel File Values
                    if (strNonBusinessDate.Length == 0)
                    {
                        objStr.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF211"));
                        blnSucess = true;
                    }
                    else
                    {
                        bool blnIsValid = true;
                        try
                        {
                            string[] strSplitArray = strNonBusinessDate.Trim().Split(new char[] { '/' });
                            // The date is expected as month/day/year separated by slashes. A
                            // missing part, a non-number or an impossible date throws and is
                            // reported as an invalid date.
                            DateTime dtTemp = new DateTime(Convert.ToInt16(strSplitArray[2]), Convert.ToInt16(strSplitArray[0]), Convert.ToInt16(strSplitArray[1]));

                        }
                        catch
                        {
                            objStr.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF212"));
                            blnSucess = true;
                            blnIsValid = false;
                        }

                        // The length limit is checked even when parsing failed, so one row can log
                        // several errors.
                        if (strNonBusinessDate.Length > 10)
                        {
                            objStr.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF213"));
                            blnSucess = true;
                        }
                        if (blnIsValid)
                        {
                            string[] strSplitArray = strNonBusinessDate.Trim().Split(new char[] { '/' });
                            DateTime dtTemp = new DateTime(Convert.ToInt16(strSplitArray[2]), Convert.ToInt16(strSplitArray[0]), Convert.ToInt16(strSplitArray[1]));
                            // The parsed date is rewritten in dd-MMM-yyyy form for saving, and a
                            // date before today is still rejected.
                            strNonBusinessDate = dtTemp.ToString("dd-MMM-yyyy");
                            if(dtTemp < DateTime.Today)
                            {
                                objStr.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF214"));
                                blnSucess = true;
                            }
                        }
                    }
                    // The description must be 1 to 100 characters after trimming.
                    if (strDateDescription.Length == 0)
                    {
                        objStr.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF215"));
                        blnSucess = true;
                    }
                    else if (strDateDescription.Length > 100)
                    {
                        objStr.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF216"));
                        blnSucess = true;
                    }

                    if (blnSucess)
                    {
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, objStr.ToString());
                        intFailedRecords++;
                        continue;
                    }
                    #endregion
                    #region Upload data to Webadmin DB
                    // The parameterless overload saves whatever the fields hold now, so it must
                    // run after the fields are set from this row.
                    if (this.ImportHolidayMaster())
                    {
                        intSucessRecords++;
                    }
                    else
                    {
                        intFailedRecords++;
                        objStr.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, objStr.ToString());
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // Any unexpected error in a row is logged with its stack trace, added to the
                    // upload log and counted as failed, and the loop moves on.
                    ErrorLog.WriteLog("HolidayMaster.cs", "ImportHolidayMaster", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    objStr.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                    ErrorLog.WriteUploadFileLog(strErrorLogFileName, objStr.ToString());
                    intFailedRecords++;
                }
            }
            // The result is true only when every counted data row was saved, which also holds for
            // a file with only a header or no lines at all; an invalid header forces false below.
            if (intSucessRecords == intTotalRecords)
            {
                response.ResponseStatus = true;
            }
            else
            {
                response.ResponseStatus = false;
            }
            //if file is not valid, return false response
            if(blnImportFileFail)
                response.ResponseStatus = false;

            response.TotalRecords = intTotalRecords; response.SucessRecords = intSucessRecords; response.FailedRecords = intFailedRecords;
            objReader.Close();
            objReader.Dispose();
            return response;
        }
        #endregion

        #region Import Holiday Master
        /// <summary>
        /// Saves the current field values through stp_MFImportNonBusinessDayMaster and treats a
        /// scalar result of 0 as success and any other value as failure.
        /// </summary>
        public bool ImportHolidayMaster()
        {
            bool blnSucess = false;
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(this.strConnection, true);
            }
            int recAffected = Convert.ToInt32(dbWebAdmin.ExecuteScalar("stp_MFImportNonBusinessDayMaster", strNonBusinessDate, strDateDescription));

            if (recAffected == 0)
            {
                blnSucess = true;
            }
            else
            {
                blnSucess = false;
            }

            return blnSucess;
        }
        #endregion
    }
}
