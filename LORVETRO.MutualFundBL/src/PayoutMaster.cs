/*
 * Imports payout mechanism rows for AMCs from a comma-separated file, and lists existing rows,
 * through stored procedures. The file import reads a header line and then checks each later row
 * against length limits, an AMC code check, a bank-id lookup built from the caller's dataset, and
 * a Y/N default flag. Each valid row is written by calling the parameterless ImportPayoutMaster.
 * Row values pass between the two methods through the instance fields, so the fields must be
 * assigned before the database call, and two imports running at once on one instance would
 * overwrite each other's rows. Every database call shares one Database object, created on first
 * use from the constructor's connection name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Collections;
using System.Data;
using System.IO;
using LORVETRO.GenericBL;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Summary description for PayoutMaster.
    /// </summary>
    public class PayoutMaster
    {
        #region Database Declarations

        /// <summary>
        /// Null until the first query, then created from strConnection by whichever method runs
        /// first and reused for the life of the instance.
        /// </summary>
        private Database dbWebAdmin = null;

        #endregion

        #region ClassMembers

        private string strConnection = string.Empty;
        /// <summary>
        /// Values of the row being imported. The CSV loop overwrites them for each row, and
        /// ImportPayoutMaster() sends them to the procedure in this field order.
        /// </summary>
        private string strAMCCode;        
        private string strPayMech;
        private string strPayMechDesc;
        private string strBankId;
        private string strDefault;
        private string strPayMechBankId;
        #endregion

        #region ClassProperties
        /// <summary>
        /// The properties read and write the same fields the import loop sets, so after an import
        /// they hold the last data row that reached field assignment, whether or not it passed
        /// validation.
        /// </summary>
        public string AMCCode
        {
            get { return strAMCCode; }
            set { strAMCCode = value; }
        }
        public string PayMech
        {
            get { return strPayMech; }
            set { strPayMech = value; }
        }
        public string PayMechDesc
        {
            get { return strPayMechDesc; }
            set { strPayMechDesc = value; }
        }
        public string BankId
        {
            get { return strBankId; }
            set { strBankId = value; }
        }
        public string Default
        {
            get { return strDefault; }
            set { strDefault = value; }
        }
        public string PayMechBankId
        {
            get { return strPayMechBankId; }
            set { strPayMechBankId = value; }
        }
        #endregion

        #region Class constructor
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="strConnString">string - Connection string</param>
        public PayoutMaster(string strConnString)
        {
            // Only the connection name is stored here; no database object exists until a method
            // needs one.
            strConnection = strConnString;
        }
        #endregion

        #region  ExportToExcel

        /// <summary>
        /// GetPayoutMaster
        /// </summary>
        /// <param name="sAMCNameLike">string</param>
        /// <returns></returns>
        public GenericResponse GetPayoutMaster(string sAMCNameLike)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new List<string>();
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection);
            }

            // The name filter is the procedure's only parameter. ResponseStatus reflects only
            // whether a DataSet came back, not whether it holds any rows.
            objGenericResponse.ResponseDataset = dbWebAdmin.ExecuteDataSet("stp_MFGetPayoutMaster", sAMCNameLike);
            if (objGenericResponse.ResponseDataset != null)
            {
                objGenericResponse.ResponseStatus = true;
            }
            else
            {
                objGenericResponse.ResponseStatus = false;
            }
            return objGenericResponse;
        }

        #endregion

        #region Import from Excel

        public GenericResponse ImportPayoutMaster(string strImportFilePath, string strXMLNodeName, string strColumnMappingXMLPath, string strErrorLogFileName, DataSet dsAdditionalDetails)
        {
            Hashtable ht = null;
            ht = new Hashtable();
            // Builds a bank-id to bank-name map from the first table of the extra dataset; only
            // its keys are used, by the bank-id check below. Hashtable.Add throws on a repeated
            // sBankId, which ends the call before the file is opened.
            if (dsAdditionalDetails != null && dsAdditionalDetails.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in dsAdditionalDetails.Tables[0].Rows)
                {
                    ht.Add(dr["sBankId"].ToString(), dr["sBankName"].ToString());
                }
            }

            GenericResponse objGenericResponse = new GenericResponse();
            StreamReader srMFPayoutMaster = new StreamReader(new FileStream(strImportFilePath, FileMode.Open));
            string BuffPayoutMaster;
            string[] MFPayoutMaster = null;
            bool bValidationCheck = false;
            int nTotalRecords = 0;
            int nSucessRecords = 0;
            int nFailedRecords = 0;

            StringBuilder sb = new StringBuilder();
            // Writes one time-stamped heading line to the upload log before any row is read, so
            // the per-row messages that follow appear under it.
            sb.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
            sb.Append("IMPORT FAILED FOR - IMPORT PAYOUT MASTER");
            ErrorLog.WriteUploadFileLog(strErrorLogFileName, sb.ToString());

            StringBuilder sbErrorWriter = null;

            bool bHeaderCheck = false;
            bool bErrorFlag = false;

            // Each line is handled in its own try block, so a failure on one row is logged and
            // counted without stopping the rest of the file.
            while ((BuffPayoutMaster = srMFPayoutMaster.ReadLine()) != null)
            {
                try
                {
                    bValidationCheck = false;
                    sbErrorWriter = new StringBuilder();
                    // Row labels count the header as row 1. The first data row is logged as row 2
                    // because nTotalRecords is still 0, the second as row 3, and so on.
                    sbErrorWriter.Append("\r\n====== FOR ROW : " + (nTotalRecords + 2) + " ========");
                    MFPayoutMaster = MFCommonMethods.SplitCsv(BuffPayoutMaster);

                    // Only the first line is treated as a header, and only its field count is
                    // checked. With six fields it is skipped; with any other count the import
                    // stops before any data row and is reported as failed.
                    if (!bHeaderCheck)
                    {
                        if (MFPayoutMaster.Length != 6)
                        {
                            sbErrorWriter.Append("\r\n - Please select a valid file to import");
                            ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbErrorWriter.ToString());
                            bErrorFlag = true;
                            break;
                        }
                        else
                        {
                            bHeaderCheck = true;
                            continue;
                        }
                    }

                    // Data rows are not length-checked, so one with fewer than six fields throws
                    // on indexing and is counted as failed in the catch block. Codes, bank ids and
                    // the default flag are upper-cased, so 'y' is accepted as 'Y'.
                    nTotalRecords += 1;
                    strAMCCode = MFPayoutMaster[0].Trim().ToUpper();
                    strPayMech = MFPayoutMaster[1].Trim();
                    strPayMechDesc = MFPayoutMaster[2].Trim();
                    strBankId = MFPayoutMaster[3].Trim().ToUpper();
                    strDefault = MFPayoutMaster[4].Trim().ToUpper();
                    strPayMechBankId = MFPayoutMaster[5].Trim().ToUpper();

                    // A non-empty return is taken as ready-made error text and appended unchanged.
                    // Every check below still runs, so one row can log several messages.
                    string res = AMCMaster.ValdiateAMCCode(strAMCCode);
                    if (res.Length > 0)
                    {
                        sbErrorWriter.Append(res);
                        bValidationCheck = true;
                    }
                    if (strPayMech.Length == 0)
                    {
                        sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF200"));
                        bValidationCheck = true;
                    }
                    else
                    {
                        // The payment mechanism must be 1 to 7 characters long, and its
                        // description 1 to 100.
                        if (strPayMech.Length > 7)
                        {
                            sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF201"));
                            bValidationCheck = true;
                        }
                    }
                    if (strPayMechDesc.Length == 0)
                    {
                        sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF202"));
                        bValidationCheck = true;
                    }
                    else
                    {
                        if (strPayMechDesc.Length > 100)
                        {
                            sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF203"));
                            bValidationCheck = true;
                        }
                    }
                    // The bank id is optional, but when given it must be a key of the map built
                    // above. Because strBankId is upper-cased, a key stored in lower case never
                    // matches.
                    if (strBankId.Length > 0 && !ht.ContainsKey(strBankId))
                    {
                        sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF204"));
                        bValidationCheck = true;
                    }
                    // Optional, but at most 15 characters when present.
                    if (strPayMechBankId.Trim() != "" && strPayMechBankId.Trim().Length > 15)
                    {
                        sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF400"));
                        bValidationCheck = true;
                    }

                    if (strDefault.Length == 0)
                    {
                        sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF289"));
                        bValidationCheck = true;
                    }
                    else if (strDefault.Trim() != "Y" && strDefault.Trim() != "N")
                    {
                        sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF205"));
                        bValidationCheck = true;
                    }

                    // Runs only when every earlier check passed: a row that names a bank cannot be
                    // the default. For example, bank id 'B1' with default 'Y' is rejected, while
                    // 'B1' with 'N', or an empty bank id with 'Y', passes.
                    if (!bValidationCheck && strBankId.Trim() != "" && strDefault.Trim() == "Y")
                    {
                        sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF207"));
                        bValidationCheck = true;
                    }

                    if (bValidationCheck)
                    {
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbErrorWriter.ToString());
                        nFailedRecords += 1;
                        continue;
                    }

                    // Only a procedure result of 0 counts as success; any other value logs WAMF1
                    // for the row.
                    if (ImportPayoutMaster() == 0)
                    {
                        nSucessRecords += 1;
                    }
                    else
                    {
                        nFailedRecords += 1;
                        sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF1"));
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbErrorWriter.ToString());
                    }

                }
                catch (Exception ex)
                {
                    // Exceptions from parsing, validation or the database land here. The row is
                    // logged with WAMF64 and counted as failed.
                    ErrorLog.WriteLog("PayoutMaster.cs", "ImportPayoutMaster", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                    ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbErrorWriter.ToString());
                    nFailedRecords += 1;
                    continue;
                }


            }
            // Success means every data row was written. An empty file, or one with only a header,
            // gives 0 == 0 and so true, unless the header check failed, which forces false.
            if (nSucessRecords == nTotalRecords)
            {
                objGenericResponse.ResponseStatus = true;
            }
            else
            {
                objGenericResponse.ResponseStatus = false;
            }
            if (bErrorFlag)
            {
                objGenericResponse.ResponseStatus = false;
            }
            objGenericResponse.TotalRecords = nTotalRecords;
            objGenericResponse.SucessRecords = nSucessRecords;
            objGenericResponse.FailedRecords = nFailedRecords;
            srMFPayoutMaster.Close();
            srMFPayoutMaster.Dispose();
            return objGenericResponse;
        }
        /// <summary>
        /// Returns true only when the procedure's scalar converts to 1. Any other number gives
        /// false, as does a null result, which Convert.ToInt32 turns into 0.
        /// </summary>
        private bool IsBankExist(string strAMCCode, string strBankId, string strPayMech)
        {
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection);
            }
            int nIsBankExist = Convert.ToInt32(dbWebAdmin.ExecuteScalar("stp_MFCheckBankIdForPayout", strAMCCode, strBankId, strPayMech));
            if (nIsBankExist == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// ImportPayoutMaster
        /// </summary>
        /// <returns></returns>
        public int ImportPayoutMaster()
        {
            // Sends the six row fields held in the instance, in the procedure's parameter order,
            // and returns its scalar as an int; the file import treats 0 as success. The fields
            // must be set first, through the import loop or the properties.
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection);
            }

            return Convert.ToInt32(dbWebAdmin.ExecuteScalar("stp_MFImportPayoutMaster"
                                            , strAMCCode
                                            , strPayMech
                                            , strPayMechDesc
                                            , strBankId
                                            , strDefault
                                            , strPayMechBankId));
        }
        #endregion
    }
}
