/*
 * Wraps database stored procedures for mutual fund operations. These cover schedule jobs, scheme
 * search and baskets, transfer-in requests, dividend history and TPIL configuration, and each call
 * builds its own Enterprise Library Database from a connection string and returns results in a
 * GenericResponse. It also holds pure helpers that parse pipe-delimited configuration strings,
 * build delimited exchange/option lists, write the two BOD CSV logs and filter exchange master
 * tables with DataView row filters. FilterExchangeMaster applies the MFConfigManager offline and
 * RTA switches, and GetAllowedExchange, GetAllowedModesDictionary and ValidateExchange all run it
 * first. SearchSchemes stores the total record count in the class field intRecordCount, and
 * GetRecordCount only returns that field, so GetRecordCount is meaningful only after a
 * SearchSchemes call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml;
using System.Configuration;
using LORVETRO.GenericBL;
using RMSComp;

namespace LORVETRO.MutualFundBL
{
    public partial class MFManager
    {
        /// <summary>
        /// Adds, edits or deletes a schedule job through one stored procedure and turns its scalar
        /// return code into a status plus message, depending on strMode "A", "E" or "D". A return
        /// code that the chosen mode does not handle, or any other mode, leaves ResponseStatus at
        /// whatever GenericResponse starts with and adds no message. Examples: mode "A" returning
        /// -3 gives false with WAMF415; mode "D" returning -1 gives false with WAMF287.
        /// </summary>
        public static GenericResponse InsertUpdateScheduleJobs(int nSchedularId, string strScheduleType, string strScheduleMode, int nOperationType,
            string dtScheduleTime, string strMode, bool bCutoffAllowed, string strMFConnection, string strPurchaseCutoffAmt, bool bNFOTransactionsOnly)
        {
            GenericResponse objSPResponse = new GenericResponse();
            // Messages is created here because every handled branch below adds to it.
            objSPResponse.Messages = new List<string>();
            Database dbManager = DatabaseFactory.CreateDatabase(strMFConnection);
            object objResponse;
            // An empty cutoff amount is sent to the procedure as a null parameter instead of an
            // empty string; any non-empty text is passed through unparsed.
            if (strPurchaseCutoffAmt == "")
            {
                objResponse = dbManager.ExecuteScalar("stp_MFInsertUpdateScheduleJobs", nSchedularId, strScheduleType, strScheduleMode,
                nOperationType, dtScheduleTime, strMode, bCutoffAllowed, null, bNFOTransactionsOnly);
            }
            else
            {
                objResponse = dbManager.ExecuteScalar("stp_MFInsertUpdateScheduleJobs", nSchedularId, strScheduleType, strScheduleMode,
                nOperationType, dtScheduleTime, strMode, bCutoffAllowed, strPurchaseCutoffAmt, bNFOTransactionsOnly);
            }

            if (strMode == "A")
            {
                if (Convert.ToInt32(objResponse) == 0)
                {
                    objSPResponse.ResponseStatus = true;
                    if (strPurchaseCutoffAmt == "")
                    {
                        // With no cutoff the add succeeds with the MF40 text; with a cutoff the
                        // fixed sentence about exporting only orders at or above the amount is
                        // used instead.
                        objSPResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF40"));
                    }
                    else
                    {
                        objSPResponse.Messages.Add("Only the un-exported purchase order whose transaction amount is either equal to or more than the defined value will be exported on the schedule time");
                    }

                }
                else if (Convert.ToInt32(objResponse) == -1)
                {
                    objSPResponse.ResponseStatus = false;
                    objSPResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF80"));
                }
                else if (Convert.ToInt32(objResponse) == -3)
                {
                    objSPResponse.ResponseStatus = false;
                    objSPResponse.Messages.Add(MsgManager.GetMsgCodeValue("WAMF415"));
                }
            }
            else if (strMode == "E")
            {
                // Edit mode checks -3 before 0 and has no -1 branch, so -1 here produces neither a
                // status change nor a message.
                if (Convert.ToInt32(objResponse) == -3)
                {
                    objSPResponse.ResponseStatus = false;
                    objSPResponse.Messages.Add(MsgManager.GetMsgCodeValue("WAMF415"));
                }
                else if (Convert.ToInt32(objResponse) == 0)
                {
                    objSPResponse.ResponseStatus = true;
                    if (strPurchaseCutoffAmt == "")
                    {
                        objSPResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF43"));
                    }
                    else
                    {
                        objSPResponse.Messages.Add("Only the un-exported purchase order whose transaction amount is either equal to or more than the defined value will be exported on the schedule time");
                    }
                }
            }
            else if (strMode == "D")
            {
                if (Convert.ToInt32(objResponse) == 0)
                {
                    objSPResponse.ResponseStatus = true;
                    objSPResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF7"));
                }
                else if (Convert.ToInt32(objResponse) == -1)
                {
                    objSPResponse.ResponseStatus = false;
                    objSPResponse.Messages.Add(MsgManager.GetMsgCodeValue("WAMF287"));
                }
            }
            return objSPResponse;
        }

        /// <summary>
        /// Reads the raw product balance for the user, group and product from clsFundAllocation and
        /// converts it with MFCommonMethods.ConvertToRupee before returning it as a double.
        /// </summary>
        public static double GetAvailableBalance(string strUserId, string strGroupId, int intProdCode, string ConnString)
        {

            double dRetVal = MFCommonMethods.ConvertToRupee(new clsFundAllocation().ProductBalance(ConnString, strUserId, intProdCode, strGroupId));
            return dRetVal;
        }

        /// <summary>
        /// Returns the flag as the string "1" when the procedure's scalar converts to true and "0"
        /// otherwise; a null scalar converts to false and so also gives "0".
        /// </summary>
        public static string GetLoginThruOdin(string strUserId, string strGroupId, string strMFConnString)
        {
            string strOdinPresent = "0";

            Database dbManager = DatabaseFactory.CreateDatabase(strMFConnString);
            bool bOdinFlag = Convert.ToBoolean(dbManager.ExecuteScalar("stp_MFGetLoginThruOdin", strUserId, strGroupId));

            if (bOdinFlag)
            {
                strOdinPresent = "1";
            }
            return strOdinPresent;
        }

        /// <summary>
        /// Page-based select method marked with DataObjectMethod, which turns a starting row index
        /// into a 1-based page number and returns only the scheme rows. It records the overall
        /// count in intRecordCount for GetRecordCount as a side effect.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Select, false)]
        public static DataTable SearchSchemes(int intCurrentIndex, int intPageSize, int intExchangeCode, string strAMCCode, string strPlanCode, string strOptionCode,
                                                string strSubOptionCode, int nNFOFlag, int nTaxSavingFlag, string strTransactiontype, string strSearchText, int intSchemeStatus,
                                                string strToken, string strMFConnection, string strXPlazaGroupId, string strUserId, string strGroupId, int nRating, int nColorCodeId, int nFrmSM)
        {
            // Index 0 maps to page 1; otherwise the page is index divided by page size plus one,
            // e.g. index 40 with size 20 gives 40/20+1 = 3.
            int currentpage = 0;
            if (intCurrentIndex == 0) { currentpage = 1; }
            else { currentpage = (intCurrentIndex / intPageSize) + 1; }

            GenericResponse objResponse = MFManager.SearchSchemes(intExchangeCode, strAMCCode, strPlanCode, strOptionCode, strSubOptionCode, strTransactiontype, strSearchText,
                                                                   intSchemeStatus, nNFOFlag, nTaxSavingFlag, currentpage, intPageSize, strToken, strMFConnection, strXPlazaGroupId, strUserId, strGroupId, nRating, nColorCodeId, nFrmSM);
            // The count is updated only when the call succeeded and table 1 has rows, so an empty
            // result keeps the count from the previous search.
            if (objResponse.ResponseStatus && objResponse.ResponseDataset.Tables[1].Rows.Count > 0)
            {
                // Table 0 carries the TotalRecords value for the whole search, while table 1 holds
                // only the current page.
                intRecordCount = Convert.ToInt32(objResponse.ResponseDataset.Tables[0].Rows[0]["TotalRecords"]);
            }
            return objResponse.ResponseDataset.Tables[1];
        }

        /// <summary>
        /// Ignores every parameter and returns the count stored by the most recent SearchSchemes
        /// call. The parameter list mirrors the search filters so both methods can be bound with
        /// the same arguments.
        /// </summary>
        public static int GetRecordCount(int intExchangeCode, string strAMCCode, string strPlanCode, string strOptionCode, int nNFOFlag,
        int nTaxSavingFlag, string strSubOptionCode, string strTransactiontype, string strSearchText, int intSchemeStatus, string strToken,
        string strMFConnection, string strXPlazaGroupId, string strUserId, string strGroupId, int nRating, int nColorCodeId, int nFrmSM
        )
        {
            return intRecordCount;
        }
        /// <summary>
        /// Fills the dataset from the scheme list procedure and sets ResponseStatus to false only
        /// when no dataset comes back; otherwise the status keeps its initial value.
        /// </summary>
        public static GenericResponse GetSchemeList(string strAMCCode, string strSchemeName, string strGroupId, string strMFConnStr)
        {
            GenericResponse objResponse = new GenericResponse();
            Database dbManager = DatabaseFactory.CreateDatabase(strMFConnStr);
            objResponse.ResponseDataset = dbManager.ExecuteDataSet("stp_MFGetSchemeList", strAMCCode, strSchemeName, strGroupId);
            if (objResponse.ResponseDataset == null)
            {
                objResponse.ResponseStatus = false;
            }
            return objResponse;
        }

        /// <summary>
        /// Replaces a group's scheme basket by first deleting the group's mapped schemes, then
        /// bulk-copying the table's first two columns by ordinal into tbl_MFSchemeBasket. The
        /// delete and the copy are separate operations, so a failed copy leaves the earlier
        /// mappings already removed. The returned response is never modified.
        /// </summary>
        public static GenericResponse SaveSchemeBasket(DataTable dtSchemeBasket, string strGroupId, string strMFConnStr)
        {
            GenericResponse objResponse = new GenericResponse();
            Database dbManager = DatabaseFactory.CreateDatabase(strMFConnStr);
            dbManager.ExecuteNonQuery("stp_MFDeleteMappedScheme", strGroupId);
            SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(strMFConnStr);
            sqlBulkCopy.DestinationTableName = "dbo.tbl_MFSchemeBasket";
            sqlBulkCopy.ColumnMappings.Add(0, 0);
            sqlBulkCopy.ColumnMappings.Add(1, 1);
            // A timeout of 0 lets the bulk copy run without a time limit, and rows are sent in
            // batches of 5000.
            sqlBulkCopy.BulkCopyTimeout = 0;
            sqlBulkCopy.BatchSize = 5000;
            sqlBulkCopy.WriteToServer(dtSchemeBasket);
            sqlBulkCopy.Close();
            return objResponse;
        }

        /// <summary>
        /// Loads master data for one cache item id using the configured MF_CONN_STRING rather than
        /// a caller-supplied connection.
        /// </summary>
        public static DataSet CreateMasterCache(int iCacheItemId)
        {
            Database dbManager = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING);
            return dbManager.ExecuteDataSet("stp_MFGetMasters", iCacheItemId);
        }

        /// <summary>
        /// Builds a string of the form exchange:option=code$option=code|exchange:... by nesting a
        /// scan of all options under each exchange row and matching on nExchangeCode as text.
        /// Example: exchange 1 with options A/a and B/b and exchange 2 with none gives
        /// "1:A=a$B=b|2:". Empty exchange rows give an empty string.
        /// </summary>
        public static string CreateExchOptionList(DataTable dtExchList, DataTable dtOptionList)
        {
            string sep = "=", recsep = "|", optionsep = ":", optionrecsep = "$";

            StringBuilder ExchBuild = new StringBuilder();
            string exchlist = "";
            for (int i = 0; i < dtExchList.Rows.Count; i++)
            {
                ExchBuild.Append(dtExchList.Rows[i]["nExchangeCode"].ToString() + optionsep);
                StringBuilder optionBuild = new StringBuilder();

                for (int j = 0; j < dtOptionList.Rows.Count; j++)
                {
                    if (dtExchList.Rows[i]["nExchangeCode"].ToString() == dtOptionList.Rows[j]["nExchangeCode"].ToString())
                        optionBuild.Append(dtOptionList.Rows[j]["sOptionName"].ToString() + sep + dtOptionList.Rows[j]["sOptionCode"].ToString() + optionrecsep);

                }

                string strOptionBuild = optionBuild.ToString();
                // Drops the trailing "$" left after the last option of this exchange; an exchange
                // without options contributes just "code:".
                if (strOptionBuild.EndsWith(optionrecsep))
                    strOptionBuild = strOptionBuild.Substring(0, (strOptionBuild.Length - 1));

                ExchBuild.Append(strOptionBuild + recsep);


            }

            exchlist = ExchBuild.ToString();
            // Drops the final "|" so the list has separators only between exchanges.
            if (exchlist.EndsWith(recsep))
                exchlist = exchlist.Substring(0, (exchlist.Length - 1));

            return exchlist;
        }
        /// <summary>
        /// Gets the next id for a module and counter from the database; the scalar is cast directly
        /// to string, so it must come back as text or null.
        /// </summary>
        public static string GetUniqueBatchId(string strModuleName, string strCounterName, string strMFConnString)
        {
            string strBatchId = string.Empty;
            Database dbManager = DatabaseFactory.CreateDatabase(strMFConnString);
            strBatchId = (string)dbManager.ExecuteScalar("stp_MFGetUniqueId", strModuleName, strCounterName);
            return strBatchId;
        }

        /// <summary>
        /// Serialises the folio rows into one XML document and passes it with the user id to the
        /// insert procedure in a single call. The procedure's scalar decides the result: anything
        /// other than -1 is success, and the returned value itself is added as the message.
        /// </summary>
        public static GenericResponse SaveTransferInRequest(string strMFConnStr, string strWAUserId, DataTable dtFolioList)
        {
            GenericResponse objResponse = new GenericResponse();
            Database dbManager = DatabaseFactory.CreateDatabase(strMFConnStr);

            string strXML = string.Empty;
            XmlDocument doc = new XmlDocument();

            // Starts the document with an XML declaration node ahead of the TranferInReq root
            // element.
            XmlNode docNode = doc.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, string.Empty);
            doc.AppendChild(docNode);

            XmlNode rootNode = doc.CreateNode(XmlNodeType.Element, "TranferInReq", string.Empty);

            XmlElement childnode = null;

            foreach (DataRow dr in dtFolioList.Rows)
            {
                childnode = doc.CreateElement("OrderScheme");
                // Each attribute name is the same MFManager column constant used to read the row,
                // so the XML attribute names match the DataTable column names.
                childnode.Attributes.Append(MFCommonMethods.CreateAttribute(doc, MFManager.COLTISchemeCode, dr[MFManager.COLTISchemeCode].ToString()));
                childnode.Attributes.Append(MFCommonMethods.CreateAttribute(doc, MFManager.COLTIFolioNo, dr[MFManager.COLTIFolioNo].ToString()));
                childnode.Attributes.Append(MFCommonMethods.CreateAttribute(doc, MFManager.COLTIUnits, dr[MFManager.COLTIUnits].ToString()));
                childnode.Attributes.Append(MFCommonMethods.CreateAttribute(doc, MFManager.COLTIMergeOnline, dr[MFManager.COLTIMergeOnline].ToString()));
                childnode.Attributes.Append(MFCommonMethods.CreateAttribute(doc, MFManager.COLTIOnlineFolioNo, dr[MFManager.COLTIOnlineFolioNo].ToString()));
                rootNode.AppendChild(childnode);
                // Appending the root inside the loop attaches it on the first row; later appends
                // re-insert the same node. With no rows the root is never attached and only the
                // declaration is sent.
                doc.AppendChild(rootNode);
            }

            strXML = doc.InnerXml;

            object obj = dbManager.ExecuteScalar("stp_MFInsertTranferInReq", strWAUserId, strXML);

            if (Convert.ToInt32(obj) != -1)
            {
                objResponse.ResponseStatus = true;
                objResponse.Messages.Add(Convert.ToString(obj));
            }
            else
            {
                objResponse.ResponseStatus = false;
                // On -1 the message holds the code "MF6" itself, not the text from MsgManager.
                objResponse.Messages.Add("MF6");
            }
            return objResponse;
        }

        /// <summary>
        /// Searches the transfer-in book by search type 1 (PAN plus scheme) or 2 (form number plus
        /// folio), with the admin flag sent as 0 or 1. A null dataset gives false plus the MF1
        /// message.
        /// </summary>
        public static GenericResponse GetTransferInList(string strMFConnStr, string strUserId, string strGroupId, int iOrderStatus, string strFromDate, string strToDate, string strSelGroupId, bool bAdminUser, bool bFormNoWise)
        {
            int iSearchType = 1;//Search using PAN No.+Scheme
            if (bFormNoWise == true)
            {
                iSearchType = 2; //Search using Form no. +Folio no.
            }
            GenericResponse objResponse = new GenericResponse();
            objResponse.Messages = new List<string>();
            Database dbManager = DatabaseFactory.CreateDatabase(strMFConnStr);
            objResponse.ResponseDataset = dbManager.ExecuteDataSet("stp_MFGetTransferInBook", iSearchType, strUserId, strGroupId, iOrderStatus, strFromDate, strToDate, strSelGroupId, Convert.ToInt16(bAdminUser));

            if (objResponse.ResponseDataset != null)
            {
                objResponse.ResponseStatus = true;
            }
            else
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
            }
            return objResponse;
        }
        /// <summary>
        /// Reuses the transfer-in book procedure with search type 3, passing nulls for all list
        /// filters and the form number as the ninth argument, to fetch one form's details.
        /// </summary>
        public static GenericResponse GetTransferInDetails(string strMFConnStr, string strFormNo)
        {
            GenericResponse objResponse = new GenericResponse();
            objResponse.Messages = new List<string>();
            Database dbManager = DatabaseFactory.CreateDatabase(strMFConnStr);
            objResponse.ResponseDataset = dbManager.ExecuteDataSet("stp_MFGetTransferInBook", 3, null, null, null, null, null, null, null, strFormNo);

            if (objResponse.ResponseDataset != null)
            {
                objResponse.ResponseStatus = true;
            }
            else
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
            }
            return objResponse;
        }
        /// <summary>
        /// Applies a status and remark to a set of transfer-in transactions by sending their form
        /// and transaction numbers as XML. Update type 1 or 2 is picked by bFormWise the same way
        /// as the search type in GetTransferInList. Only a -1 return counts as failure.
        /// </summary>
        public static GenericResponse UpdateTransferInRequest(string strMFConnStr, int iStatus, string strRemark, DataTable dtTransactionList, bool bFormWise, string strAdminWAUserId)
        {
            GenericResponse objResponse = new GenericResponse();
            Database dbManager = DatabaseFactory.CreateDatabase(strMFConnStr);

            int iUpdateType = 1;//Update using PAN No.+Scheme
            if (bFormWise == true)
            {
                iUpdateType = 2; //Update using Form no. +Folio no.
            }

            string strXML = string.Empty;
            XmlNode rootNode;

            XmlDocument doc = new XmlDocument();
            XmlNode docNode = doc.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, string.Empty);
            doc.AppendChild(docNode);

            rootNode = doc.CreateNode(XmlNodeType.Element, "TranferInReq", string.Empty);

            XmlElement childnode = null;

            foreach (DataRow dr in dtTransactionList.Rows)
            {
                childnode = doc.CreateElement("OrderScheme");
                childnode.Attributes.Append(MFCommonMethods.CreateAttribute(doc, MFManager.COLTIFormNo, dr[MFManager.COLTIFormNo].ToString()));
                childnode.Attributes.Append(MFCommonMethods.CreateAttribute(doc, MFManager.COLTITransNo, dr[MFManager.COLTITransNo].ToString()));
                rootNode.AppendChild(childnode);
                // As in SaveTransferInRequest, the root element is attached on the first row, and
                // an empty table sends a document with only the declaration.
                doc.AppendChild(rootNode);
            }
            strXML = doc.InnerXml;
            object objResp = dbManager.ExecuteScalar("stp_MFUpdateTranferInReq", iUpdateType, iStatus, strRemark, strXML, strAdminWAUserId);

            if (Convert.ToInt32(objResp) != -1)
            {
                objResponse.ResponseStatus = true;
            }
            else
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add("MF6");
            }

            return objResponse;
        }

        /// <summary>
        /// Runs the AMC/scheme activation procedure for the given BOD time range and returns its
        /// dataset without setting ResponseStatus.
        /// </summary>
        public static GenericResponse UpdateAMCScheme(string strMFConn, int intBODTimeRange)
        {
            GenericResponse objGenericResponse = new GenericResponse();

            Database dbManager = DatabaseFactory.CreateDatabase(strMFConn);
            objGenericResponse.ResponseDataset = dbManager.ExecuteDataSet("stp_ActivateInactivateAMCScheme", intBODTimeRange);

            return objGenericResponse;
        }

        /// <summary>
        /// Writes table 0 as AMCLog.csv and table 1 as SchemeLog.csv under the scheduler root
        /// folder in BOD\ plus a ddMMMyyyy folder, creating the folder when needed. Both tables
        /// must be present in the dataset. Each file gets a header row of column names, then one
        /// comma-joined line per row, with every value passed through
        /// GenericMethods.GetWriteableValue.
        /// </summary>
        public static void WriteBODLogs(DataSet dsExp)
        {
            string strFilePath = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
            // Adds a trailing backslash when the configured root lacks one so the BOD subfolder is
            // appended correctly.
            if (!(strFilePath.EndsWith("\\")))
            {
                strFilePath = strFilePath + "\\";
            }
            strFilePath += "BOD\\";
            strFilePath = strFilePath + DateTime.Now.ToString("ddMMMyyyy") + "\\";
            string strFile1 = "AMCLog";
            string strFile2 = "SchemeLog";
            string strExt = ".csv";
            DataTable dtLog = dsExp.Tables[0];
            if (!(Directory.Exists(strFilePath)))
            {
                Directory.CreateDirectory(strFilePath);
            }
            // Copies table 0 through its DefaultView, so any sort or row filter already set on
            // that view decides which rows and order are written.
            dtLog = dtLog.DefaultView.ToTable();
            // If a log with the plain name already exists, a ddMMMyyyyhhmmss stamp is appended to
            // the name so the earlier file is not overwritten; hh is the 12-hour clock.
            if (File.Exists(strFilePath + "\\" + strFile1 + strExt))
            {
                strFile1 += DateTime.Now.ToString("ddMMMyyyyhhmmss");
            }
            if (File.Exists(strFilePath + "\\" + strFile2 + strExt))
            {
                strFile2 += DateTime.Now.ToString("ddMMMyyyyhhmmss");
            }
            StreamWriter sw = File.CreateText(strFilePath + "\\" + strFile1 + strExt);
            string[] aryValues = new string[dtLog.Columns.Count];
            for (int i = 0; i < dtLog.Columns.Count; i++)
            {
                aryValues[i] = dtLog.Columns[i].ColumnName;
                aryValues[i] = GenericMethods.GetWriteableValue(aryValues[i]);
            }
            sw.WriteLine(String.Join(",", aryValues));
            for (int i = 0; i < dtLog.Rows.Count; i++)
            {
                string[] aryRow = new string[dtLog.Columns.Count];
                for (int j = 0; j < dtLog.Columns.Count; j++)
                {
                    object objEachCell = dtLog.Rows[i][j];
                    aryRow[j] = GenericMethods.GetWriteableValue(objEachCell);
                }
                sw.WriteLine(String.Join(",", aryRow));
            }
            sw.Close();
            // Table 1 is written directly, without the DefaultView copy used for table 0.
            dtLog = dsExp.Tables[1];
            sw = File.CreateText(strFilePath + "\\" + strFile2 + strExt);
            aryValues = new string[dtLog.Columns.Count];
            for (int i = 0; i < dtLog.Columns.Count; i++)
            {
                aryValues[i] = dtLog.Columns[i].ColumnName;
                aryValues[i] = GenericMethods.GetWriteableValue(aryValues[i]);
            }
            sw.WriteLine(String.Join(",", aryValues));
            for (int i = 0; i < dtLog.Rows.Count; i++)
            {
                string[] aryRow = new string[dtLog.Columns.Count];
                for (int j = 0; j < dtLog.Columns.Count; j++)
                {
                    object objEachCell = dtLog.Rows[i][j];
                    aryRow[j] = GenericMethods.GetWriteableValue(objEachCell);
                }
                sw.WriteLine(String.Join(",", aryRow));
            }
            sw.Close();
        }

        /// <summary>
        /// Fetches client-wise dividend history with all filters passed through as given and the
        /// admin flag sent as 0 or 1; a null dataset gives false plus the MF1 message.
        /// </summary>
        public static GenericResponse GetDividendHistory(string strClientId, string strGroupId, string strTransactionType, string strAMCCode, string strFromDate, string strToDate, string strSchName, bool bAdminUser, string strConnectionString)
        {
            GenericResponse objResponse = new GenericResponse();
            objResponse.Messages = new List<string>();
            Database dbManager = DatabaseFactory.CreateDatabase(strConnectionString);
            objResponse.ResponseDataset = dbManager.ExecuteDataSet("stp_MFGetClientWiseDividendHistory", strClientId, strGroupId, strTransactionType, strAMCCode, strFromDate, strToDate, strSchName, Convert.ToInt16(bAdminUser));

            if (objResponse.ResponseDataset != null)
            {
                objResponse.ResponseStatus = true;
            }
            else
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
            }
            return objResponse;
        }

        /// <summary>
        /// Instance method, unlike the rest of this file, so it needs an MFManager object. The
        /// response is never null at this check, so it always returns with ResponseStatus true
        /// whatever the dataset holds.
        /// </summary>
        public GenericResponse GetProfileTemplateColumns(int nColTemplateId, string strMFConnString)
        {
            Database dbManager = DatabaseFactory.CreateDatabase(strMFConnString);
            GenericResponse objResponse = new GenericResponse();

            objResponse.ResponseDataset = dbManager.ExecuteDataSet("stp_GetTemplateColumns", nColTemplateId);

            if (objResponse != null)
            {
                objResponse.ResponseStatus = true;
            }
            else
            {
                objResponse.ResponseStatus = false;
            }
            return objResponse;
        }
        #region TPIL Configuration
        /// <summary>
        /// Saves the whole TPIL configuration string in one procedure call; an affected-row count
        /// of 0 gives false and any other count, including a negative one, gives true.
        /// </summary>
        public static GenericResponse InsertTPILConfigData(string strConfigString, string strMFConnectionString)
        {
            GenericResponse objResponse = new GenericResponse();
            Database dbManager = DatabaseFactory.CreateDatabase(strMFConnectionString);
            int iReturn = dbManager.ExecuteNonQuery("stp_MFUpdateTPILConf", strConfigString);

            if (iReturn == 0)
            {
                objResponse.ResponseStatus = false;
            }
            else
            {
                objResponse.ResponseStatus = true;
            }

            return objResponse;
        }

        /// <summary>
        /// Reads the stored TPIL configuration with the configured MF_CONN_STRING; the string
        /// parsers below read it from row 0, column 0 of the first table.
        /// </summary>
        public static GenericResponse GetTPILConfig()
        {
            GenericResponse objResponse = new GenericResponse();
            Database dbManager = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING);
            objResponse.ResponseDataset = dbManager.ExecuteDataSet("stp_MFGetTPILConf");
            if (objResponse.ResponseDataset == null)
            {
                objResponse.ResponseStatus = false;
            }
            return objResponse;
        }
        /// <summary>
        /// Loads the RTA and AMC lists offered for TPIL configuration; only a null dataset sets
        /// ResponseStatus to false.
        /// </summary>
        public static GenericResponse GetTPILAMCRTAList(string strMFConnectionString)
        {
            GenericResponse objResponse = new GenericResponse();
            Database dbManager = DatabaseFactory.CreateDatabase(strMFConnectionString);
            objResponse.ResponseDataset = dbManager.ExecuteDataSet("stp_MFRTAAMCForTPILConf");
            if (objResponse.ResponseDataset == null)
            {
                objResponse.ResponseStatus = false;
            }
            return objResponse;
        }

        /// <summary>
        /// The configuration has up to four "|" segments, each in the form tag:value. Segment 0
        /// with tag 1 holds RTAs joined by "$". Example: "1:R1$R2|2:A1|3:P|4:N" gives ["R1","R2"].
        /// An empty first segment or a different tag returns null.
        /// </summary>
        public static string[] GetRTAList(string strTPILConfig)
        {
            string[] splitArray = null;
            string[] splitRTA;
            string[] aryRTA = null;
            splitArray = strTPILConfig.Split(Convert.ToChar("|"));
            if (splitArray[0] != string.Empty)
            {
                splitRTA = splitArray[0].Split(Convert.ToChar(":"));
                if (splitRTA[0] == "1")
                {
                    aryRTA = splitRTA[1].Split(Convert.ToChar("$"));
                }
            }
            return aryRTA;
        }

        /// <summary>
        /// Reads segment 1, which must carry tag 2. With the example "1:R1$R2|2:A1|3:P|4:N" this
        /// returns ["A1"]. The string needs at least two "|" segments or indexing segment 1 throws.
        /// </summary>
        public static string[] GetAMCList(string strTPILConfig)
        {
            string[] splitArray = null;
            string[] splitAMC;
            string[] aryAMC = null;

            splitArray = strTPILConfig.Split(Convert.ToChar("|"));
            if (splitArray[1] != string.Empty)
            {
                splitAMC = splitArray[1].Split(Convert.ToChar(":"));
                if (splitAMC[0] == "2")
                {
                    aryAMC = splitAMC[1].Split(Convert.ToChar("$"));
                }
            }
            return aryAMC;
        }

        /// <summary>
        /// Reads segment 3 of the stored configuration string in row 0, column 0 and returns its
        /// value when the tag is 4, e.g. "N" from the example above. A null or empty table, an
        /// empty segment or another tag yields an empty string.
        /// </summary>
        public static string TPILNAVSelected(DataTable dtTPILConfig)
        {
            string[] splitArray = null;
            string strNAV = string.Empty;
            string[] splitSelection;

            if (dtTPILConfig != null && dtTPILConfig.Rows.Count > 0)
            {
                splitArray = dtTPILConfig.Rows[0][0].ToString().Split(Convert.ToChar("|"));
                if (splitArray[3] != string.Empty)
                {
                    splitSelection = splitArray[3].Split(Convert.ToChar(":"));
                    if (splitSelection[0] == "4")
                    {
                        strNAV = splitSelection[1];
                    }
                }
            }
            return strNAV;
        }

        /// <summary>
        /// Reads segment 2 with tag 3 from the same stored string, e.g. "P" from the example above,
        /// and returns an empty string in the same fallback cases as TPILNAVSelected.
        /// </summary>
        public static string TPILPlanSelected(DataTable dtTPILConfig)
        {
            string[] splitArray = null;
            string strPlan = string.Empty;
            string[] splitSelection;
            if (dtTPILConfig != null && dtTPILConfig.Rows.Count > 0)
            {
                splitArray = dtTPILConfig.Rows[0][0].ToString().Split(Convert.ToChar("|"));
                if (splitArray[2] != string.Empty)
                {
                    splitSelection = splitArray[2].Split(Convert.ToChar(":"));
                    if (splitSelection[0] == "3")
                    {
                        strPlan = splitSelection[1];
                    }
                }
            }
            return strPlan;
        }

        /// <summary>
        /// Removes switched-off exchanges, then, for non-admin users, keeps only rows whose
        /// nMaskExchangeCode is a bit set in strExchangeAllowed. Admin users get the filtered
        /// master unchanged.
        /// </summary>
        public static DataTable GetAllowedExchange(DataTable dtMasterExchList, string strExchangeAllowed, bool IsAdminUser)
        {
            dtMasterExchList = FilterExchangeMaster(dtMasterExchList);
            if (IsAdminUser == false)
            {
                List<string> lstExchange = new List<string>();

                // The allowance string is parsed as an integer bitmask with bits 1, 2 and 4. For
                // example "5" sets 1 and 4, which gives the filter "nMaskExchangeCode in (1,4)".
                if (Convert.ToBoolean(Convert.ToInt32(strExchangeAllowed) & 1))
                    lstExchange.Add(1.ToString());
                if (Convert.ToBoolean(Convert.ToInt32(strExchangeAllowed) & 2))
                    lstExchange.Add(2.ToString());
                if (Convert.ToBoolean(Convert.ToInt32(strExchangeAllowed) & 4))
                    lstExchange.Add(4.ToString());

                string sPageExch = string.Join(",", lstExchange);
                DataView dvAllowedExch = dtMasterExchList.DefaultView;
                // With no bits set the filter becomes "in (0)", so only rows whose mask code is 0
                // remain instead of an invalid empty IN list.
                if (sPageExch.Trim().Length > 0)
                    dvAllowedExch.RowFilter = "nMaskExchangeCode in (" + sPageExch + ")";
                else
                    dvAllowedExch.RowFilter = "nMaskExchangeCode in (0)";

                dtMasterExchList = dvAllowedExch.ToTable();

            }
            return dtMasterExchList;
        }

        /// <summary>
        /// Maps each remaining exchange's mask code to its name after the offline filter. A
        /// repeated nMaskExchangeCode makes ToDictionary throw, and the column must hold int values
        /// for Field&lt;int&gt; to succeed.
        /// </summary>
        public static Dictionary<int, string> GetAllowedModesDictionary(DataTable dtMasterExchList)
        {
            dtMasterExchList = FilterExchangeMaster(dtMasterExchList);
            Dictionary<int, string> dicAllowedModes = dtMasterExchList.Rows.Cast<DataRow>()
                                                    .ToDictionary(row => row.Field<int>("nMaskExchangeCode"),
                                                                row => row.Field<string>("sExchangeName"));
            return dicAllowedModes;
        }

        /// <summary>
        /// Drops exchange code 3 when the BSE offline switch is "OFF", code 2 when the NSE offline
        /// switch is "OFF", and code 1 when the RTA allowed list is blank. Example: both switches
        /// "OFF" and a non-empty RTA list give the filter "nExchangeCode not in (3,2)".
        /// </summary>
        public static DataTable FilterExchangeMaster(DataTable dtMasterExchList)
        {
            List<string> lstExchangeToRemove = new List<string>();

            if (MFConfigManager.MF_BSE_OFFLINE_MODE_STATUS == "OFF")
            {
                lstExchangeToRemove.Add(3.ToString());
            }
            if (MFConfigManager.MF_NSE_OFFLINE_MODE_STATUS == "OFF")
            {
                lstExchangeToRemove.Add(2.ToString());
            }
            if (MFConfigManager.MF_RTA_ALLOWED_LIST.Trim().Length == 0)
            {
                lstExchangeToRemove.Add(1.ToString());
            }
            if (lstExchangeToRemove.Count > 0)
            {
                string sRemoveExch = string.Join(",", lstExchangeToRemove);
                // The row filter is set on the input table's own DefaultView, so it stays applied
                // to the caller's table after the copy is taken.
                DataView dvAllowedExch = dtMasterExchList.DefaultView;
                dvAllowedExch.RowFilter = "nExchangeCode not in (" + sRemoveExch + ")";
                dtMasterExchList = dvAllowedExch.ToTable();
            }
            return dtMasterExchList;
        }

        /// <summary>
        /// Returns true when the table has any row with exchange code 2 or 3; the filter is left
        /// set on the table's DefaultView.
        /// </summary>
        public static Boolean IsExchangeModeAllowed(DataTable dtMasterExchList)
        {
            string sRemoveExch = 3.ToString() + "," + 2.ToString();
            Boolean bModeAllowed = false;
            DataView dvAllowedExch = dtMasterExchList.DefaultView;
            dvAllowedExch.RowFilter = "nExchangeCode in (" + sRemoveExch + ")";
            if (dvAllowedExch.ToTable().Rows.Count > 0)
                bModeAllowed = true;

            return bModeAllowed;
        }
        /// <summary>
        /// Checks one exchange code against the allowance bitmask, where code "1" uses bit 1, "2"
        /// bit 2 and "3" bit 4. Example: allowance "6" allows "2" and "3" but not "1"; any other
        /// code returns false.
        /// </summary>
        public static Boolean IsExchangeAllowed(string strExchCode, string strExchangeAllowed)
        {
            Boolean bOnlyAllowed = false;
            if (strExchCode == "1" && Convert.ToBoolean(Convert.ToInt32(strExchangeAllowed) & 1))
            {
                bOnlyAllowed = true;
            }
            if (strExchCode == "2" && Convert.ToBoolean(Convert.ToInt32(strExchangeAllowed) & 2))
            {
                bOnlyAllowed = true;
            }
            if (strExchCode == "3" && Convert.ToBoolean(Convert.ToInt32(strExchangeAllowed) & 4))
            {
                bOnlyAllowed = true;
            }
            return bOnlyAllowed;
        }
        /// <summary>
        /// Same check as the two-argument overload, but also returns the message code for the
        /// not-allowed case: MF207 for "3", MF208 for "2" and MF239 for "1" or any other code. The
        /// code is set even when the exchange is allowed.
        /// </summary>
        public static Boolean IsExchangeAllowed(string strExchCode, string strExchangeAllowed, out string ExchNotAllowedErrorMsgCode)
        {
            ExchNotAllowedErrorMsgCode = "MF239";
            if (strExchCode == "1")
            {
                ExchNotAllowedErrorMsgCode = "MF239";
            }
            else if (strExchCode == "3")
            {
                ExchNotAllowedErrorMsgCode = "MF207";
            }
            else if (strExchCode == "2")
            {
                ExchNotAllowedErrorMsgCode = "MF208";
            }
            return IsExchangeAllowed(strExchCode, strExchangeAllowed);
        }
        /// <summary>
        /// True when the filtered exchange master contains the given code, compared through a
        /// quoted Select expression. Any exception, such as a code containing a quote that breaks
        /// the expression, returns false.
        /// </summary>
        public static bool ValidateExchange(string strExchangeCode, DataTable dtExchangeList)
        {
            bool bRetVal = false;
            string sErrorMessage = string.Empty;
            try
            {
                dtExchangeList = FilterExchangeMaster(dtExchangeList);
                DataRow[] adrRowFilter = dtExchangeList.Select("nExchangeCode = '" + strExchangeCode + "'");
                if (adrRowFilter.Length > 0 && adrRowFilter != null)
                    bRetVal = true;
                return bRetVal;
            }
            catch
            {
                bRetVal = false;
                return bRetVal;
            }
        }

        #endregion

        #region Get Order Status
        /// <summary>
        /// Narrows the order status table by page: "R" keeps codes 6, 7 and 8, and "P" keeps 1, 2,
        /// 4 and 5. Any other value keeps 1 to 5, plus 10 when RTA direct transfer payment is on,
        /// otherwise plus 11 when the BSE StarMF online mode is "ON". Direct transfer wins when
        /// both settings apply.
        /// </summary>
        public static DataTable GetOrderStatusList(DataTable dtOrderStatus, string strForPage)
        {

            DataView dvOrderStatus = dtOrderStatus.DefaultView;
            if (strForPage == "R")
            {
                dvOrderStatus.RowFilter = "sErrorCode in (6,7,8)";
            }
            else if (strForPage == "P")
            {
                dvOrderStatus.RowFilter = "sErrorCode in (1,2,4,5)";
            }
            else
            {
                if (MFConfigManager.IS_RTA_PAYMENT_MODE_DIRECT_TRANSFER)
                    dvOrderStatus.RowFilter = "sErrorCode in (1,2,3,4,5,10)";
                else if (MFConfigManager.MF_BSE_STARMF_ONLINE_MODE == "ON")
                    dvOrderStatus.RowFilter = "sErrorCode in (1,2,3,4,5,11)";
                else
                    dvOrderStatus.RowFilter = "sErrorCode in (1,2,3,4,5)";
            }

            return dvOrderStatus.ToTable();
        }
        #endregion
        /// <summary>
        /// Builds the column template for one exchange and upload id, keyed by nSequence, with
        /// display name and max length from each row. When two rows share a sequence the first one
        /// kept by the filter wins and later ones are ignored. nLength and nSequence must convert
        /// to int or Convert throws.
        /// </summary>
        public static Dictionary<int, UploadRowTemplate> GetUploadColumns(DataTable dtUploadColumns, int intExchange, int intUploadId)
        {
            Dictionary<int, UploadRowTemplate> dictUploadColumns = new Dictionary<int, UploadRowTemplate>();
            DataView dvUploadColumns = dtUploadColumns.DefaultView;
            dvUploadColumns.RowFilter = "nExchangeCode=" + intExchange + " and nUploadId=" + intUploadId;
            DataTable dtUploadColumn = dvUploadColumns.ToTable();
            for (int i = 0; i < dtUploadColumn.Rows.Count; i++)
            {
                UploadRowTemplate objRowTemplate = new UploadRowTemplate();
                objRowTemplate.DisplayName = dtUploadColumn.Rows[i]["sColumnName"].ToString();
                objRowTemplate.MaxLength = Convert.ToInt32(dtUploadColumn.Rows[i]["nLength"]);
                if (!dictUploadColumns.ContainsKey(Convert.ToInt32(dtUploadColumn.Rows[i]["nSequence"])))
                {
                    dictUploadColumns.Add(Convert.ToInt32(dtUploadColumn.Rows[i]["nSequence"]), objRowTemplate);
                }
            }
            return dictUploadColumns;
        }
    }
}
