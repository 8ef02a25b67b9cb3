/*
 * Imports user-to-admin mappings from a CSV file, one row per mapping, using 1-based column
 * positions from a format definition loaded by the ParserCSV base. ParseData skips lines until it
 * meets a header whose user and admin columns read USER ID and MAPPED ADMIN ID. For each following
 * row it checks both ids and requires the user's category to be higher than the admin's. Valid
 * rows are inserted through stp_InsertUserMappingDetails. Per-row reasons go to the entered-by
 * user's import log, and the TotalRecords, FailedRecords and SucessRecords counters are updated on
 * the base.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using GenericDBManipulation;


namespace WebAdminComp
{
    /// <summary>
    /// FileName, NodeName, AdminFileFormatName, TimeStamp, the record counters and LoadFormatData
    /// all come from ParserCSV.
    /// </summary>
    public class FileParserUserMappingUpload : ParserCSV
    {
        private DataFetcher df;
        private string strConnectionString;
        /// <summary>
        /// Maps USERID and MAPPEDADMINID to 1-based column positions stored as text; each is parsed
        /// with int.Parse wherever it is used.
        /// </summary>
        Hashtable htFileFormatData = null;
        Hashtable htFileData = null;

        /// <summary>
        /// Only stores settings; no file is opened until ParseData runs.
        /// </summary>
        public FileParserUserMappingUpload(string strConnString, string strFileName, string strXMLPath, string strTimeStamp)
        {
            strConnectionString = strConnString;
            this.FileName = strFileName;
            this.NodeName = "USERMAPPING";
            this.AdminFileFormatName = strXMLPath;
            this.TimeStamp = strTimeStamp;
        }

        public void ParseData(string strEnteredBy)
        {
            StreamReader objStreamReader = null;
            try
            {
                htFileFormatData = this.LoadFormatData();
                
                // FileMode.Open throws if the file is missing, and the outer catch logs that to
                // the general log.
                FileStream objFileStream       = new FileStream(FileName, FileMode.Open);
                objStreamReader                = new StreamReader(objFileStream);

                string strLine;
                string[] arrColumns = null;
                // bToken becomes true once the header row is found; only rows after that point are
                // validated and counted.
                bool bToken         = false;
                bool bIsNonBlank    = false;
                string sUserId;
                string sMappedAdminId;
                
                // True means the current row has passed every check so far; each failed check sets
                // it to false.
                bool bRowIsErroneous = true;

                this.WrongFile       = 0;
                int nColumnIndex     = 0;

                StringBuilder sbLog = new StringBuilder();
                sbLog.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
                sbLog.Append("IMPORT FAILED FOR - USER MAPPING UPLOAD");
                // This failure heading is written to the user's import log at the start of every
                // run, before any row is read.
                LogWriter.WriteLogEndUser(TimeStamp, sbLog.ToString(), strEnteredBy);

                while ((strLine = objStreamReader.ReadLine()) != null)
                {
                    bRowIsErroneous = true;

                    StringBuilder strLog = new StringBuilder();
                    // The row label is TotalRecords plus 1. Blank, skipped and header lines do not
                    // advance TotalRecords, so the label counts data rows only.
                    strLog.Append("\r\n====== FOR ROW : " + (TotalRecords + 1) + " ========");

                    // An empty line counts as failed but not toward TotalRecords, even before the
                    // header.
                    if (strLine == "")
                    {
                        strLog.Append("\r\n- All fields are blank in record.");
                        bRowIsErroneous = false;
                        LogWriter.WriteLogEndUser(TimeStamp, strLog.ToString(), strEnteredBy);
                        this.FailedRecords += 1;
                        continue;
                    }

                    arrColumns      = Utils.SplitCsv(strLine);
                    htFileData      = new Hashtable();

                    // With USERID at 1 and MAPPEDADMINID at 2, a line needs at least 2 columns.
                    int nRequiredColumns = Math.Max(int.Parse(htFileFormatData["USERID"].ToString()), int.Parse(htFileFormatData["MAPPEDADMINID"].ToString()));
                    if (arrColumns.Length < nRequiredColumns)
                    {
                        // Short lines before the header are skipped silently. After it, they count
                        // both toward the total and as failures.
                        if (bToken)
                        {
                            this.TotalRecords += 1;
                            strLog.Append("\r\n- Record does not contain all the required fields.");
                            LogWriter.WriteLogEndUser(TimeStamp, strLog.ToString(), strEnteredBy);
                            this.FailedRecords += 1;
                        }
                        continue;
                    }
                    
                    string temp = arrColumns[int.Parse(htFileFormatData["USERID"].ToString()) - 1].Trim();

                    // Until the header is found, only a line whose user column is exactly User Id
                    // gets past this test. After that, bIsNonBlank stays true and every line takes
                    // the else branch.
                    if (temp != "User Id" && (!bIsNonBlank && !bToken))
                    {
                        bIsNonBlank     = false;                        
                    }
                    else
                    {
                        bIsNonBlank = true;
                        if (bIsNonBlank == true)
                        {
                            nColumnIndex = int.Parse(htFileFormatData["USERID"].ToString());
                            sUserId      = (arrColumns[nColumnIndex - 1].Trim()).ToUpper();
                            sUserId      = Utils.ReplaceApostrophe(sUserId);

                            nColumnIndex = int.Parse(htFileFormatData["MAPPEDADMINID"].ToString());
                            sMappedAdminId = (arrColumns[nColumnIndex - 1].Trim()).ToUpper();
                            sMappedAdminId = Utils.ReplaceApostrophe(sMappedAdminId);
                            
                            // The values are compared after uppercasing, so the header is
                            // recognised regardless of case once the case-sensitive User Id test
                            // above lets it through.
                            if ((sUserId.Trim().ToUpper() == "USER ID") && (sMappedAdminId.Trim().ToUpper() == "MAPPED ADMIN ID"))
                            {
                                bToken = true;
                            }
                            else if (bToken == true)
                            {
                                this.TotalRecords += 1;
                                sUserId = sUserId.ToUpper();
                                sMappedAdminId = sMappedAdminId.ToUpper();

                                //Validate Client
                                UserMaintance userMaintance = new UserMaintance(strConnectionString);

                                #region User Id
                                if (string.IsNullOrEmpty(sUserId.Trim()))
                                {
                                    strLog.Append("\r\n- User Id is not provided.");
                                    bRowIsErroneous = false;
                                }
                                else
                                {
                                    if (!Validation.ContainSpecialCharacters(sUserId.Trim(), "N"))
                                    {
                                        strLog.Append("\r\n- User Id contains Special Characters.");
                                        bRowIsErroneous = false;
                                    }
                                    else
                                    {
                                        // Validates the user id with the flags N and Y for the
                                        // person performing the import.
                                        if (!userMaintance.ClientIdIsValid(strEnteredBy, sUserId, "N", "Y"))
                                        {
                                            strLog.Append("\r\n- User Id is either invalid or inactive.");
                                            bRowIsErroneous = false;
                                        }
                                    }
                                }
                                #endregion

                                #region Mapped Admin Id
                                // The admin checks run even if the user checks failed, so one row
                                // can log several reasons.
                                if (string.IsNullOrEmpty(sMappedAdminId.Trim()))
                                {
                                    strLog.Append("\r\n- Mapped Admin Id is not provided.");
                                    bRowIsErroneous = false;
                                }
                                else
                                {
                                    if (!Validation.ContainSpecialCharacters(sMappedAdminId.Trim(), "N"))
                                    {
                                        strLog.Append("\r\n- Mapped Admin Id contains Special Characters.");
                                        bRowIsErroneous = false;
                                    }
                                    else
                                    {
                                        // Uses flag A where the user check used N.
                                        if (!userMaintance.ClientIdIsValid(strEnteredBy, sMappedAdminId, "A", "Y"))
                                        {
                                            strLog.Append("\r\n- Mapped Admin Id either invalid or inactive.");
                                            bRowIsErroneous = false;
                                        }
                                    }
                                }

                                // Runs only when both ids passed. For example, a user in category
                                // 3 and an admin in category 2 pass, while categories 2 and 2 are
                                // rejected. A failed lookup yields -1, which rejects the row
                                // whenever the user's lookup fails.
                                if (bRowIsErroneous)
                                {
                                    if (GetUserCategory(sUserId) <= GetUserCategory(sMappedAdminId))
                                    {
                                        strLog.Append("\r\n- Mapped Admin Id either invalid or inactive.");
                                        bRowIsErroneous = false;
                                    }
                                }

                                #endregion

                                #region Import Badly Formed Records
                                if (!bRowIsErroneous)
                                {
                                    // All reasons gathered for the row are written together as one
                                    // log entry.
                                    LogWriter.WriteLogEndUser(TimeStamp, strLog.ToString(), strEnteredBy);
                                    this.FailedRecords += 1;
                                }
                                #endregion
                                #region Import Well Formed Records
                                else
                                {
                                    int nError = 0;
                                    int ReturnValue = 0;
                                    string strMessage = "";
                                    string strQuery = string.Empty;
                                    
                                    // A new fetcher is created and closed for each inserted row.
                                    df = new DataFetcher(strConnectionString);
                                    
                                    // Only strEnteredBy goes through SqlText here; the two ids
                                    // were already passed through Utils.ReplaceApostrophe above.
                                    strQuery = "Exec stp_InsertUserMappingDetails '" + sUserId + "', '" + sMappedAdminId + "', '" + SqlText(strEnteredBy) + "'";
                                    try
                                    {
                                        // The returned value is converted but not examined; only
                                        // nError decides success.
                                        ReturnValue = Convert.ToInt32(df.ExecuteScalar(strQuery, ref nError, ref strMessage));
                                    }
                                    finally
                                    {
                                        if (df != null && df.IsConnected)
                                            df.CloseConnection();
                                    }

                                    #region Insert Records IF FORM OPENS AS New

                                    if (nError != 0)
                                    {
                                        this.FailedRecords += 1;
                                        strLog.Append("\r\n- An error occurred while inserting mapping.");
                                        LogWriter.WriteLogEndUser(TimeStamp, strLog.ToString(), strEnteredBy);
                                        // The database message goes to the general log, while the
                                        // end user's file gets only a generic line.
                                        LogWriter.WriteLog("FileParserUserMappingUpload.cs", "stp_InsertUserMappingDetails", strMessage);
                                        continue;
                                    }
                                    else
                                    {
                                        this.SucessRecords += 1;
                                    }

                                    #endregion 
                                }
                                #endregion
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                }

                // Zero means no data row followed a header, or no header was found.
                if (TotalRecords == 0)
                {
                    StringBuilder sbWrongFile = new StringBuilder();
                    sbWrongFile.Append("\r\n- The file you are trying to import may not belong to User Mapping, or it does not contain any record.");
                    LogWriter.WriteLogEndUser(TimeStamp, sbWrongFile.ToString(), strEnteredBy);
                    objStreamReader.Close();
                    return;
                }

                objStreamReader.Close();
            }
            catch (Exception ex)
            {
                // The exception is written only to the general log; counters keep whatever was
                // counted before the failure.
                LogWriter.WriteLog("FileParserUserMappingUpload.cs", "ParseData", ex.Message);
            }
            finally
            {
                // Closes the reader on the exception path too; the earlier Close calls make this a
                // repeat on normal exits.
                if (objStreamReader != null)
                    objStreamReader.Close();
            }
        }

        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns nCategoryId from the first row of the user's details. If no row is returned,
        /// Rows[0] throws, and the method logs the error and returns -1.
        /// </summary>
        private int GetUserCategory(string strUserId)
        {
            try
            {
                int nCategory = -1;
                DataTable dt = clsUserList.GetUserDetails(strConnectionString, strUserId, "");
                nCategory = Convert.ToInt32(dt.Rows[0]["nCategoryId"]);
                return nCategory;
            }
            catch (Exception err)
            {
                LogWriter.WriteLog("FileParserUserMappingUpload.cs", "GetUserCategory", err.Message);
                return -1;
            }
        }

        #region GetUserMappingList

        /// <summary>
        /// To Get User Mapping list
        /// </summary>
        public DataSet GetUserMappingList()
        {
            // This local fetcher hides the df field, which stays as the last row import left it.
            DataFetcher df = new DataFetcher(strConnectionString);
            try
            {
                int nError = 0;
                string sMessage = string.Empty;
                string strQuery = string.Empty;
                DataSet dsout = new DataSet();

                strQuery = "Exec stp_GetUserMappingList ";
                try
                {
                    // Returns every table the procedure produces as a DataSet, or null when nError
                    // is nonzero or an exception occurs.
                    dsout = df.ExecuteDataSet(strQuery, ref nError, ref sMessage);
                }
                finally
                {
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }

                if (nError == 0)
                {
                    return dsout; 
                }
                else
                {
                    LogWriter.WriteLog("FileParserUserMappingUpload.cs", "strQuery", sMessage.Trim());
                    return null;
                }
            }
            catch (Exception err)
            {
                LogWriter.WriteLog("FileParserUserMappingUpload.cs", "GetUserMappingList", err.Message);
                return null;
            }
        }
        #endregion
    }
}
