/*
 * Holds one RTA master record in instance fields and moves it between callers, the database and
 * CSV import files through stored procedures reached via Enterprise Library's Database class.
 * GetRTAMaster fills the fields from the first returned row, and InsertUpdateRTAMasterDetails
 * sends them back in add or edit mode. The file import reads a CSV line by line, loads each data
 * row into those same fields, validates them, and then calls the parameterless ImportRTAMaster to
 * write that one row. Instance methods share a Database handle created lazily from the
 * constructor's connection name, while the static helpers build their own from a passed connection
 * string. Results come back in GenericResponse objects carrying a status flag, a dataset, message
 * texts and import counts.
 */
using System;
using System.Data;
using System.Text;
using System.IO;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;
using RMSComp;
using System.ServiceModel;


namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Class To Hold RTA Master Records
    /// </summary>
    public class RTAMaster
    {
        /// <summary>
        /// Created on first use by each instance method from strConnection and then reused for the
        /// life of the object; the static methods never touch it and build their own Database
        /// instead.
        /// </summary>
        Database dbWebAdmin;

        /// <summary>
        /// These fields hold a single RTA record. GetRTAMaster and the file import overwrite them,
        /// and InsertUpdateRTAMasterDetails and the parameterless ImportRTAMaster read them, so
        /// after an import the object is left holding the values of the last data row read.
        /// </summary>
        string strRTACode;
        string strRTAName;
        int nDeleteFlag;
        string strStatus;
        string strAddLine1;
        string strAddLine2;
        string strAddLine3;
        string strPhoneNo;
        string strFaxNoRes;
        string strFaxNoOff;
        string strCity;
        string strEmailId;
        string strState;
        string strRTAWebsite;
        string strPinCode;
        /// <summary>
        /// Passed to DatabaseFactory.CreateDatabase; it starts empty and is set only by the
        /// constructor.
        /// </summary>
        string strConnection = string.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strConnString"></param>
        public RTAMaster(string strConnString)
        {
            // The name is only stored here; no database object is created until an instance method
            // first needs one.
            strConnection = strConnString;
        }

        /// <summary>
        /// Property
        /// </summary>
        public string RTACode
        {
            get { return strRTACode; }
            set { strRTACode = value; }
        }

        /// <summary>
        /// Property
        /// </summary>
        public string RTAName
        {
            get { return strRTAName; }
            set { strRTAName = value; }
        }

        /// <summary>
        /// Property
        /// </summary>
        public int DeleteFlag
        {
            // Sent to the insert/update procedure, but never set or read by the import path, which
            // sends Status in its place.
            get { return nDeleteFlag; }
            set { nDeleteFlag = value; }
        }

        /// <summary>
        /// Property
        /// </summary>
        public string Status
        {
            // Filled by GetRTAMaster and by the import, and converted to int for
            // stp_MFImportRTAMaster; InsertUpdateRTAMasterDetails does not send it.
            get { return strStatus; }
            set { strStatus = value; }
        }

        /// <summary>
        /// Property
        /// </summary>
        public string AddLine1
        {
            get { return strAddLine1; }
            set { strAddLine1 = value; }
        }

        /// <summary>
        /// Property
        /// </summary>
        public string AddLine2
        {
            get { return strAddLine2; }
            set { strAddLine2 = value; }
        }

        /// <summary>
        /// Property
        /// </summary>
        public string AddLine3
        {
            get { return strAddLine3; }
            set { strAddLine3 = value; }
        }

        /// <summary>
        /// Property
        /// </summary>
        public string PhoneNo
        {
            get { return strPhoneNo; }
            set { strPhoneNo = value; }
        }

        /// <summary>
        /// Property
        /// </summary>
        public string FaxNoRes
        {
            get { return strFaxNoRes; }
            set { strFaxNoRes = value; }
        }

        /// <summary>
        /// Property
        /// </summary>
        public string FaxNoOff
        {
            get { return strFaxNoOff; }
            set { strFaxNoOff = value; }
        }

        /// <summary>
        /// Property
        /// </summary>
        public string City
        {
            get { return strCity; }
            set { strCity = value; }
        }

        /// <summary>
        /// Property
        /// </summary>
        public string EmailId
        {
            get { return strEmailId; }
            set { strEmailId = value; }
        }

        /// <summary>
        /// Property
        /// </summary>
        public string State
        {
            get { return strState; }
            set { strState = value; }
        }

        /// <summary>
        /// Property
        /// </summary>
        public string RTAWebsite
        {
            get { return strRTAWebsite; }
            set { strRTAWebsite = value; }
        }

        /// <summary>
        /// Property
        /// </summary>
        public string PinCode
        {
            get { return strPinCode; }
            set { strPinCode = value; }
        }

        /// <summary>
        /// Get RTA Details
        /// </summary>
        public static GenericResponse GetRTADetails(string strMFConnection)
        {
            GenericResponse loGenericResponse = new GenericResponse();
            // Messages is created up front so callers can add to it, though this method itself
            // adds none, even when the dataset is null.
            loGenericResponse.Messages = new System.Collections.Generic.List<string>();

            // A fresh Database is built from the given connection name on every call instead of
            // using an instance's cached handle, which is what lets this method be static.
            Database loDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);
            loGenericResponse.ResponseDataset = loDatabase.ExecuteDataSet("stp_MFGetRTADetails");

            // Status reports only whether a dataset came back, not whether it holds any rows.
            if (loGenericResponse.ResponseDataset != null)
            {
                loGenericResponse.ResponseStatus = true;
            }
            else
            {
                loGenericResponse.ResponseStatus = false;
            }
            return loGenericResponse;
        }

        /// <summary>
        /// Method To Get Rta Mater Details ( For Add and Edit By Code )
        /// </summary>
        /// <returns></returns>
        public GenericResponse GetRTAMaster(string sRTACode, string sRTANameLike)
        {
            GenericResponse loGenericResponse = new GenericResponse();
            loGenericResponse.Messages = new System.Collections.Generic.List<string>();
            // Created once per instance and reused by the other instance methods.
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);
            }
            // The two values are matched by position to the procedure's parameters: the code
            // first, then the name pattern.
            loGenericResponse.ResponseDataset = dbWebAdmin.ExecuteDataSet("stp_MFGetRTAMasterDetails", new object[2] { sRTACode, sRTANameLike });

            if (loGenericResponse.ResponseDataset != null)
            {
                loGenericResponse.ResponseStatus = true;
            }
            else
            {
                // A null dataset gives status false plus the MF1 message text.
                loGenericResponse.ResponseStatus = false;
                loGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
            }

            // Only the first table is read, and only its first row is copied to the fields; any
            // further rows stay in the returned dataset.
            DataTable loDataTable = loGenericResponse.ResponseDataset.Tables[0];

            // When no row matches, the fields keep whatever values they held before, so a caller
            // reusing one object should check the row count rather than trust the properties.
            if (loDataTable.Rows.Count > 0)
            {
                // Each column is turned to text with ToString, so a database null becomes an empty
                // string; column names such as sPin, sFaxRes and sFaxOffice feed PinCode, FaxNoRes
                // and FaxNoOff.
                strRTACode = loDataTable.Rows[0]["sRTACode"].ToString();
                strRTAName = loDataTable.Rows[0]["sRTAName"].ToString();
                strStatus = loDataTable.Rows[0]["Status"].ToString();
                strAddLine1 = loDataTable.Rows[0]["sAddress1"].ToString();
                strAddLine2 = loDataTable.Rows[0]["sAddress2"].ToString();
                strAddLine3 = loDataTable.Rows[0]["sAddress3"].ToString();
                strCity = loDataTable.Rows[0]["sCity"].ToString();
                strState = loDataTable.Rows[0]["sState"].ToString();
                strPinCode = loDataTable.Rows[0]["sPin"].ToString();
                strPhoneNo = loDataTable.Rows[0]["sPhone"].ToString();
                strFaxNoRes = loDataTable.Rows[0]["sFaxRes"].ToString();
                strFaxNoOff = loDataTable.Rows[0]["sFaxOffice"].ToString();
                strEmailId = loDataTable.Rows[0]["sEmail"].ToString();
                strRTAWebsite = loDataTable.Rows[0]["sWebSite"].ToString();
            }


            // The response is returned whether or not a row matched; callers still see every row
            // through ResponseDataset.
            return loGenericResponse;
        }

        /// <summary>
        /// Insert / Update
        /// </summary>
        /// <param name="strMode"></param>
        /// <returns></returns>
        public GenericResponse InsertUpdateRTAMasterDetails(string strMode)
        {
            GenericResponse loGenericResponse = new GenericResponse();
            loGenericResponse.Messages = new System.Collections.Generic.List<string>();

            // Same lazy creation as in GetRTAMaster, so whichever instance method runs first
            // builds the shared handle.
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);
            }
            // Enterprise Library matches these fifteen values to the procedure's parameters by
            // position, so their order must follow the procedure's parameter list. DeleteFlag is
            // sent but Status is not, and strMode goes last and also decides how the returned code
            // is read below.
            object osRetCode = dbWebAdmin.ExecuteScalar("stp_MFInsertUpdateRTADetails", new object[15]   { strRTACode,                
                                                                                                       strRTAName,
                                                                                                       nDeleteFlag,
                                                                                                       strAddLine1,
                                                                                                       strAddLine2,
                                                                                                       strAddLine3,
                                                                                                       strCity,
                                                                                                       strState,
                                                                                                       strPinCode,
                                                                                                       strPhoneNo,
                                                                                                       strFaxNoRes,
                                                                                                       strFaxNoOff,
                                                                                                       strEmailId,
                                                                                                       strRTAWebsite,
                                                                                                       strMode
                                                                                                     });
            // In add mode 0 means added (MF40) and -1 gives MF118; any other code leaves
            // ResponseStatus unset and adds no message.
            if (strMode == "A")
            {
                // Convert.ToInt32 turns a null scalar into 0, so a procedure that returns no value
                // is read as success here.
                if (Convert.ToInt32(osRetCode) == 0)
                {
                    loGenericResponse.ResponseStatus = true;
                    loGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF40"));
                }
                else if (Convert.ToInt32(osRetCode) == -1)
                {
                    loGenericResponse.ResponseStatus = false;
                    loGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF118"));
                }
            }
            else if (strMode == "E")
            {
                // In edit mode every non-zero code is failure with MF4. A mode other than A or E
                // sets no status and no message, even though the procedure has already run with
                // that mode.
                if (Convert.ToInt32(osRetCode) == 0)
                {
                    loGenericResponse.ResponseStatus = true;
                    loGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF43"));
                }
                else
                {
                    loGenericResponse.ResponseStatus = false;
                    loGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF4"));
                }
            }

            return loGenericResponse;
        }

        /// <summary>
        /// Method To Import RTA Master
        /// </summary>
        /// <param name="strImportFilePath"></param>
        /// <param name="strXMLNodeName"></param>
        /// <param name="strColumnMappingXMLPath"></param>
        /// <param name="strErrorLogFileName"></param>
        /// <returns></returns>
        public GenericResponse ImportRTAMaster(string strImportFilePath, string strXMLNodeName, string strColumnMappingXMLPath, string strErrorLogFileName)
        {
            // The first line must split into exactly 14 columns and is otherwise treated as a
            // header and skipped; each later line is trimmed into the record fields, checked, and
            // written with the parameterless ImportRTAMaster only if no check failed.
            GenericResponse loGenericResponse = new GenericResponse();
            // Read File
            StreamReader lsrFileReader = new StreamReader(new FileStream(strImportFilePath, FileMode.Open));
            var line = string.Empty;
            string[] strFileContents = null;
            // Reset at the start of every row so errors from one row do not carry into the next;
            // the checks below only ever set it, so one row can collect several messages before it
            // is rejected.
            bool bIsRowError = false;

            // int - To hold total no of rows read in the file
            int nRowCount = 0;
            // int - To hold no of rows imported successfully
            int nSuccessCount = 0;
            // int - To hold no of rows failed
            int nFailedCount = 0;

            // string - To Hold Import Log Headder
            StringBuilder lsHeader = new StringBuilder();
            // Append Time
            lsHeader.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
            // Append Message
            lsHeader.Append("IMPORT FAILED FOR - IMPORT RTA MASTER");
            // Write To Import Log
            ErrorLog.WriteUploadFileLog(strErrorLogFileName, lsHeader.ToString());
            // StringBuilder - To Hold Row Details
            StringBuilder lsRowDetails = null;

            // To Validate File
            bool bFileValidated = false;
            // bFileValidated flips once the first line passes the 14-column test; bFileFormatError
            // marks a first line that failed it, which stops the loop and later forces a false
            // status.
            bool bFileFormatError = false;

            // Lines are read one at a time until ReadLine returns null at end of file.
            while ((line = lsrFileReader.ReadLine()) != null)
            {
                // Each row runs in its own try block, so an exception in one row is logged and
                // counted as a failure while the loop moves on to the next line.
                try
                {
                    bIsRowError = false;
                    lsRowDetails = new StringBuilder();
                    // Append Row Number
                    lsRowDetails.Append("\r\n====== FOR ROW : " + (nRowCount + 2) + " ========");
                    // Split Columns {Data Description}
                    strFileContents = MFCommonMethods.SplitCsv(line);
                    // Only the first line goes through this branch. With 14 columns it is accepted
                    // as the header and skipped by continue, never imported or counted; with any
                    // other count the file is rejected and break ends the import with no rows
                    // processed.
                    if (!bFileValidated)
                    {
                        if (strFileContents.Length != 14)
                        {
                            lsRowDetails.Append("\r\n - Please select a valid file to import");
                            // Write To Import Log
                            ErrorLog.WriteUploadFileLog(strErrorLogFileName, lsRowDetails.ToString());
                            // After the break, nRowCount and nSuccessCount are both still zero, so
                            // this flag is what turns the final status false.
                            bFileFormatError = true;
                            break;
                        }
                        else
                        {
                            bFileValidated = true;
                        }
                        continue;
                    }

                    // Increment Row Count
                    nRowCount++;

                    // Get Column value
                    strRTACode = strFileContents[0].Trim();
                    // Columns are read by fixed position, 0 to 13, with status last, and are
                    // trimmed first, so every length check below measures the value without
                    // surrounding spaces. The column count was tested only on the first line, so a
                    // later line with fewer than 14 columns throws IndexOutOfRangeException here
                    // and is counted as failed by the catch.
                    strRTAName = strFileContents[1].Trim();
                    strAddLine1 = strFileContents[2].Trim();
                    strAddLine2 = strFileContents[3].Trim();
                    strAddLine3 = strFileContents[4].Trim();
                    strCity = strFileContents[5].Trim();
                    strState = strFileContents[6].Trim();
                    strPinCode = strFileContents[7].Trim();
                    strPhoneNo = strFileContents[8].Trim();
                    strFaxNoRes = strFileContents[9].Trim();
                    strFaxNoOff = strFileContents[10].Trim();
                    strEmailId = strFileContents[11].Trim();
                    strRTAWebsite = strFileContents[12].Trim();
                    strStatus = strFileContents[13].Trim();


                    // Validate Data
                    if (strRTACode.Length == 0)
                    {
                        // Data Not Proper
                        lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF8"));
                        // An empty code skips the character and length checks in the else branch,
                        // so it yields only WAMF8.
                        bIsRowError = true;
                    }
                    else
                    {
                        if (!MFCommonMethods.ContainSpecialCharacters(strRTACode, "N"))
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF9"));
                            bIsRowError = true;
                        }

                        // Format and length are checked separately, so a 16-character code that
                        // also fails ContainSpecialCharacters logs both WAMF9 and WAMF10; 15
                        // characters is the longest accepted.
                        if (strRTACode.Length > 15)
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF10"));
                            bIsRowError = true;
                        }
                    }

                    // Validate Data For RTA Name
                    if (strRTAName.Length == 0)
                    {
                        // Data Not Proper
                        lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF263"));
                        bIsRowError = true;
                    }
                    else
                    {
                        // The name is required and limited to 100 characters; like the code, a bad
                        // name can log both WAMF264 and WAMF265.
                        if (!MFCommonMethods.IsAlphaForName(strRTAName, true))
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF264"));
                            bIsRowError = true;
                        }

                        if (strRTAName.Length > 100)
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF265"));
                            bIsRowError = true;
                        }
                    }

                    

                    // Validate Data For Address
                    if (strAddLine1.Length != 0)
                    {
                        // The three address lines are optional and only length-checked, at most 40
                        // characters each, with their own message codes WAMF286, WAMF287 and
                        // WAMF288.
                        if (strAddLine1.Length > 40)
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF286"));
                            bIsRowError = true;
                        }
                    }

                    // Validate Data For Address
                    if (strAddLine2.Length != 0)
                    {
                        if (strAddLine2.Length > 40)
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF287"));
                            bIsRowError = true;
                        }
                    }

                    // Validate Data For Address
                    if (strAddLine3.Length != 0)
                    {
                        if (strAddLine3.Length > 40)
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF288"));
                            bIsRowError = true;
                        }
                    }

                    // Validate Data
                    if (strStatus.Length == 0)
                    {
                        // Data Not Proper
                        lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF60"));
                        bIsRowError = true;
                    }
                    // Validate Data
                    else if (strStatus != ((int)RTAMasterEnum.StatusActive).ToString())
                    {
                        // Status is required and must equal exactly the decimal text of
                        // RTAMasterEnum.StatusActive or StatusInActive; a word, or a number with a
                        // leading zero or sign, fails with WAMF61. Passing this check is what lets
                        // ImportRTAMaster run Convert.ToInt32 on it.
                        if (strStatus != ((int)RTAMasterEnum.StatusInActive).ToString())
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF61"));
                            bIsRowError = true;
                        }
                    }

                    // Validate Data For City
                    if (strCity.Length != 0)
                    {
                        // City is optional; when present, both its 35-character limit and IsAlpha
                        // are checked, so one value can log WAMF11 and WAMF12 together.
                        if (strCity.Length > 35)
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF11"));
                            bIsRowError = true;
                        }
                        if (!MFCommonMethods.IsAlpha(strCity.Trim(), true))
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF12"));
                            bIsRowError = true;
                        }
                    }


                    // Validate Data For State
                    if (strState.Length != 0)
                    {
                        // State follows the same rules as city, with codes WAMF13 and WAMF14.
                        if (strState.Length > 35)
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF13"));
                            bIsRowError = true;
                        }
                        if (!MFCommonMethods.IsAlpha(strState.Trim(), true))
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF14"));
                            bIsRowError = true;
                        }
                    }


                    // Validate Data For Pin
                    if (strPinCode.Length != 0)
                    {
                        if (strPinCode.Length > 15)
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF15"));
                            bIsRowError = true;
                        }
                        // The pin passes false to IsValidPinPhone while phone and both fax numbers
                        // pass true, and its limit is 15 rather than the 35 used for phone and
                        // fax.
                        if (!MFCommonMethods.IsValidPinPhone(strPinCode.Trim(), false))
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF16"));
                            bIsRowError = true;
                        }
                    }


                    // Validate Data For Phone
                    if (strPhoneNo.Length != 0)
                    {
                        if (strPhoneNo.Length > 35)
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF17"));
                            bIsRowError = true;
                        }
                        if (!MFCommonMethods.IsValidPinPhone(strPhoneNo.Trim(), true))
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF18"));
                            bIsRowError = true;
                        }
                    }

                    // Validate Data For ResFax
                    if (strFaxNoRes.Length != 0)
                    {
                        // Residential and office fax follow the same rules as phone: optional, at
                        // most 35 characters, and tested with IsValidPinPhone using true.
                        if (strFaxNoRes.Length > 35)
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF19"));
                            bIsRowError = true;
                        }
                        if (!MFCommonMethods.IsValidPinPhone(strFaxNoRes.Trim(), true))
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF20"));
                            bIsRowError = true;
                        }
                    }

                    // Validate Data For OffFax
                    if (strFaxNoOff.Length != 0)
                    {
                        if (strFaxNoOff.Length > 35)
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF21"));
                            bIsRowError = true;
                        }
                        if (!MFCommonMethods.IsValidPinPhone(strFaxNoOff.Trim(), true))
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF22"));
                            bIsRowError = true;
                        }
                    }

                    // Validate Data For Email Id
                    if (strEmailId.Length != 0)
                    {
                        // Email is optional, at most 50 characters, and must pass IsValidEmail
                        // when present.
                        if (strEmailId.Length > 50)
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF23"));
                            bIsRowError = true;
                        }
                        if (!MFCommonMethods.IsValidEmail(strEmailId.Trim()))
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF24"));
                            bIsRowError = true;
                        }
                    }

                    // Validate Data For Website
                    if (strRTAWebsite.Length != 0)
                    {
                        // Website is only length-checked, at most 50 characters, with no format
                        // test.
                        if (strRTAWebsite.Length > 50)
                        {
                            // Data Not Proper
                            lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF422"));
                            bIsRowError = true;
                        }
                    }

                    // RowError
                    if (bIsRowError)
                    {
                        // Write To Import Log
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, lsRowDetails.ToString());
                        // Increment Failed Count
                        nFailedCount++;
                        // A row with any validation error is logged as one block and counted as
                        // failed without touching the database; only rows with no errors go on to
                        // the insert.
                        continue;
                    }

                    // To Insert RTA in DB
                    if (ImportRTAMaster())
                    {
                        // Increment Success Count
                        nSuccessCount++;
                    }
                    else
                    {
                        // Failed To Insert into Database
                        nFailedCount++;

                        // Data Not Proper
                        lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));

                        // Write To Import Log
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, lsRowDetails.ToString());
                    }

                }
                catch (Exception loE)
                {
                    // Logs the exception to the general error log, then adds WAMF64 to this row's
                    // details in the upload log and counts it as failed. An exception thrown
                    // before nRowCount is incremented, on the header line or in SplitCsv, is still
                    // added to nFailedCount. A header line that throws leaves bFileValidated
                    // false, so the next line is tested as the header.
                    ErrorLog.WriteLog("RTAMaster.cs", "ImportRTAMaster", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, loE);

                    // Data Not Proper
                    lsRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));

                    // Write To Import Log
                    ErrorLog.WriteUploadFileLog(strErrorLogFileName, lsRowDetails.ToString());

                    // Increment Failed Count
                    nFailedCount++;
                }
            }
            // Success means every counted row was imported: with 10 data rows and 9 inserted the
            // status is false, while an empty file or one with only a valid header gives 0 == 0
            // and is true.
            if (nSuccessCount == nRowCount)
            {
                loGenericResponse.ResponseStatus = true;
            }
            else
            {
                loGenericResponse.ResponseStatus = false;
            }

            // A rejected first line overrides the comparison above, because both counts are zero
            // in that case and would otherwise read as success.
            if (bFileFormatError)
            {
                loGenericResponse.ResponseStatus = false;
            }

            // Total no of records
            loGenericResponse.TotalRecords = nRowCount;

            // no of records successfully inserted
            loGenericResponse.SucessRecords = nSuccessCount;

            // no of records failed
            loGenericResponse.FailedRecords = nFailedCount;

            // Closing the StreamReader also closes the FileStream it wraps, which releases the
            // import file.
            lsrFileReader.Close();
            lsrFileReader.Dispose();
            return loGenericResponse;
        }

        /// <summary>
        /// Method To Import RTA Master
        /// </summary>
        /// <returns></returns>
        public bool ImportRTAMaster()
        {
            // Writes the record currently held in the fields with stp_MFImportRTAMaster and
            // returns true only when the procedure returns 0; the import loop sets the fields just
            // before each call.
            bool bRetVal = false;

            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);
            }
            // The code is upper-cased and Status converted to int. The fourteen values go to the
            // procedure by position in the same order InsertUpdateRTAMasterDetails uses, except
            // that Status is third where that method sends DeleteFlag, and no mode is passed.
            // Convert.ToInt32 throws on non-numeric Status, which the validated import path rules
            // out.
            int nRetVal = Convert.ToInt32(dbWebAdmin.ExecuteScalar("stp_MFImportRTAMaster", strRTACode.ToUpper(), strRTAName, Convert.ToInt32(strStatus), strAddLine1, strAddLine2, strAddLine3, strCity, strState, strPinCode, strPhoneNo, strFaxNoRes, strFaxNoOff, strEmailId, strRTAWebsite));

            if (nRetVal == 0)
            {
                bRetVal = true;
            }
            else
            {
                bRetVal = false;
            }
            return bRetVal;
        }

        #region STATIC METHODS
        /// <summary>
        /// Method To Filter RTA List
        /// </summary>
        /// <param name="dtRTAList"></param>
        /// <returns>DataTable</returns>
        public static DataTable FilterRTAList(DataTable dtRTAList)
        {
            // A non-blank MF_RTA_ALLOWED_LIST keeps only rows whose sRTACode appears in it. The
            // list is formatted by GenericMethods and placed inside the IN (...) of
            // DataView.RowFilter.
            if (MFConfigManager.MF_RTA_ALLOWED_LIST.Trim().Length > 0)
            {
                DataView lRTA = dtRTAList.DefaultView;
                lRTA.RowFilter = "sRTACode in (" + GenericMethods.FormatStringinInQueryFormat(MFConfigManager.MF_RTA_ALLOWED_LIST) + ")";
                // ToTable copies the visible rows into a new DataTable, so the caller's own table
                // is left unchanged in this branch.
                dtRTAList = lRTA.ToTable();
            }
            else
            {
                // A blank list means no RTA is allowed, so the passed-in table itself is emptied
                // and returned, and the caller's original rows are gone.
                dtRTAList.Rows.Clear();
            }

            return dtRTAList;
        }
        #endregion

        // Check RTA Is Exist Or Not
        public static bool IsRTAExist(string strRTACode, string strWAConnectionString)
        {
            try
            {
                // Builds its own Database from the given connection string rather than using an
                // instance's handle.
                Database dbWebAdmin = DatabaseFactory.CreateDatabase(strWAConnectionString, true);
                // Only a count of exactly 1 counts as existing; 0 or any larger count returns
                // false.
                if (Convert.ToInt32(dbWebAdmin.ExecuteScalar("stp_MFGetRTACount", new object[] { strRTACode })) == 1)
                {
                    return true;
                }

                return false;

            }
            catch
            {
                // Any exception, including a failure to connect, is reported as false, so callers
                // cannot tell a missing RTA from a database error.
                return false;
            }
        }
    }
}
