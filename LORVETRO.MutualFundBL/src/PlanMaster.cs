/*
 * Maintains plan records through stored procedures: a static lookup of mapped plan codes, a detail
 * read that loads one plan into the instance, an add/edit call, and a comma-separated file import
 * that validates each row before writing it. Plan values live in instance fields.
 * GetPlanMasterDetails fills them from the first result row and its exchange rows, the import loop
 * overwrites them for each row, and InsertUpdatePlanMaster and the parameterless ImportPlanMaster
 * read them. Both writers first turn the plan code, NSE code, and BSE code with settlement type
 * into a mapping XML string through CreateMappingXml. Instance queries share one Database object
 * created on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using LORVETRO.GenericBL;
using System.Xml;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Summary description for PlanMaster.
    /// </summary>
    public class PlanMaster
    {
        #region Database Declarations

        /// <summary>
        /// Created from strConnection on first use and then reused; the static GetMappPlanCode does
        /// not touch it.
        /// </summary>
        private Database dbWebAdmin = null;

        #endregion

        #region Class Constructor

        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="strConnString">string - Connection string</param>
        public PlanMaster(string strConnString)
        {
            // Only the connection name is stored; the database object is made by the first query.
            strConnection = strConnString;
        }

        #endregion

        #region ClassMembers
        private string strConnection = string.Empty;
        /// <summary>
        /// Fields of the current plan. CreateMappingXml calls ToUpper on the plan, NSE, BSE and
        /// settlement codes, so those four must be non-null before any write.
        /// </summary>
        private string strPlanCode;
        private string strPlanName;
        private string strMappPlanCode;
        private string strBsePlanCode;
        private string strNsePlanCode;
        /// <summary>
        /// Sent to the add/edit procedure. InsertUpdatePlanMaster replaces it with 2 when
        /// bDoNotDisplayInRTA is true and otherwise sends it as set.
        /// </summary>
        private int nDeleteFlag;
        private string strStatus;
        private string strBseSettlementCode;
        /// <summary>
        /// The inverse of the sDisplayInRTA column: 'Yes' gives false and any other value gives
        /// true.
        /// </summary>
        private bool bDoNotDisplayInRTA;
        /// <summary>
        /// Null when no colour code is known. The import stores 0 when MF_SEBI_COLOR_CODE is "No"
        /// and requires 1 to 5 otherwise.
        /// </summary>
        private int? nColorCodeId;
        #endregion

        #region ClassProperties
        public string PlanCode
        {
            get { return strPlanCode; }
            set { strPlanCode = value; }
        }
        public string PlanName
        {
            get { return strPlanName; }
            set { strPlanName = value; }
        }
        public string MappPlanCode
        {
            get { return strMappPlanCode; }
            set { strMappPlanCode = value; }
        }
        public string BsePlanCode
        {
            get { return strBsePlanCode; }
            set { strBsePlanCode = value; }
        }
        public string NsePlanCode
        {
            get { return strNsePlanCode; }
            set { strNsePlanCode = value; }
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
        public string BseSettlementCode
        {
            get { return strBseSettlementCode; }
            set { strBseSettlementCode = value; }
        }
        public bool DoNotDisplayInRTA
        {
            get { return bDoNotDisplayInRTA; }
            set { bDoNotDisplayInRTA = value; }
        }
        public int? ColorCodeId
        {
            get { return nColorCodeId; }
            set { nColorCodeId = value; }
        }
        #endregion

        #region  GetMappPlanCode

        /// <summary>
        /// GetMappPlanCode
        /// </summary>
        /// <returns></returns>
        public static GenericResponse GetMappPlanCode(string strMFConnection)
        {

            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new System.Collections.Generic.List<string>();
            // Because the method is static, it builds its own Database object from the given
            // connection name on every call rather than using an instance.
            Database dbConn = DatabaseFactory.CreateDatabase(strMFConnection);
            // Calls the shared masters procedure with 3 as the first argument and five empty
            // strings. ResponseStatus reflects only whether a DataSet came back.
            objGenericResponse.ResponseDataset = dbConn.ExecuteDataSet("stp_MFGetMastersDetails", 3, "", "", "", "", "");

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

        #region CRUD Methods
        #region GetPlanMasterDetails    RowsCount
        /// <summary>
        /// GetPlanMasterDetails
        /// </summary>
        /// <param name="sPlanCode">string</param>
        /// <param name="sPlanNamelike">string</param>
        /// <returns></returns>
        public GenericResponse GetPlanMasterDetails(string sPlanCode, string sPlanNamelike = "", int? nlColorCodeId = null)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new System.Collections.Generic.List<string>();
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection);
            }
            // The two halves of this test differ only in whether MF_SEBI_COLOR_CODE is "No", and
            // one of those always holds, so the test reduces to: a null or -1 colour id is sent as
            // 0. For example, -1 or null becomes 0, while 3 stays 3.
            if (MFConfigManager.MF_SEBI_COLOR_CODE != "No" && ((nlColorCodeId == -1) || (nlColorCodeId == null)) || (MFConfigManager.MF_SEBI_COLOR_CODE == "No" && ((nlColorCodeId == -1) || (nlColorCodeId == null))))
            {
                nlColorCodeId = 0;
            }
            // sPlanCode must not be null, since it is upper-cased here and its length is read
            // below. An empty code is passed through unchanged.
            objGenericResponse.ResponseDataset = dbWebAdmin.ExecuteDataSet("stp_MFGetPlanMasterDetails", sPlanCode.ToUpper(), sPlanNamelike, nlColorCodeId);
            if (objGenericResponse.ResponseDataset != null)
            {
                objGenericResponse.ResponseStatus = true;
            }
            else
            {
                objGenericResponse.ResponseStatus = false;
            }
            // The instance fields are filled from the first row only; if the table is empty, they
            // keep their earlier values.
            DataTable objPlanDetails = objGenericResponse.ResponseDataset.Tables[0];
            if (objPlanDetails.Rows.Count > 0)
            {
                strPlanCode = objPlanDetails.Rows[0]["sPlanCode"].ToString();
                strPlanName = objPlanDetails.Rows[0]["sPlanName"].ToString();
                strMappPlanCode = objPlanDetails.Rows[0]["sMappPlanCode"].ToString();
                strStatus = objPlanDetails.Rows[0]["Status"].ToString();
                string result = objPlanDetails.Rows[0]["sDisplayInRTA"].ToString();
                // A DBNull colour id leaves nColorCodeId at its previous value rather than
                // clearing it.
                if (objPlanDetails.Rows[0]["nColorCodeId"] != System.DBNull.Value)
                {
                    nColorCodeId = Convert.ToInt32(objPlanDetails.Rows[0]["nColorCodeId"]);
                }
                if (result == "Yes")
                {
                    bDoNotDisplayInRTA = false;
                }
                else
                {
                    bDoNotDisplayInRTA = true;
                }

                // Exchange mappings are read only when a specific plan code was asked for. Every
                // row is scanned: nExchangeCode 3 sets the BSE code and settlement type, 2 sets
                // the NSE code, and other codes are ignored. When several rows share a code, the
                // last one wins. These match the Code values 3 and 2 written by CreateMappingXml.
                if (sPlanCode.Length > 0)
                {
                    string strExchangeCode = string.Empty;
                    foreach (DataRow dr in objPlanDetails.Rows)
                    {
                        strExchangeCode = Convert.ToString(dr["nExchangeCode"]);
                        switch (strExchangeCode)
                        {
                            case "3":
                                strBsePlanCode = Convert.ToString(dr["sMappingCode"]);
                                strBseSettlementCode = Convert.ToString(dr["sSettlementType"]);
                                break;
                            case "2":
                                strNsePlanCode = Convert.ToString(dr["sMappingCode"]);
                                break;
                        }
                    }
                }
            }
            return objGenericResponse;
        }
        #endregion

        #region InsertUpdatePlanMaster
        /// <summary>
        /// InsertUpdatePlanMaster
        /// </summary>
        /// <param name="strMode">A/E</param>
        /// <returns></returns>
        public GenericResponse InsertUpdatePlanMaster(string strMode)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new System.Collections.Generic.List<string>();
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection);
            }
            // The mapping XML is built from the current fields before the procedure call, so the
            // plan, NSE, BSE and settlement codes must all be set by now.
            string strXmlMappingValues = CreateMappingXml();
            // Hiding the plan from RTA overrides any DeleteFlag value with 2; when the plan is not
            // hidden, the existing value is sent.
            if (bDoNotDisplayInRTA)
            {
                nDeleteFlag = 2;
            }
            // strMode selects add ('A') or edit ('E'). It is passed to the procedure and also used
            // below to interpret the result.
            object objResult = dbWebAdmin.ExecuteScalar("stp_MFInsertUpdatePlanMaster", strPlanCode, strXmlMappingValues
                                            , strPlanName
                                            , nDeleteFlag
                                            , strMode, strMappPlanCode
                                            , nColorCodeId);

            // Add: 0 succeeds with MF40, -1 fails with MF58, and -2 means the BSE code and
            // settlement type pair is already in use.
            if (strMode == "A")
            {
                if (Convert.ToInt32(objResult) == 0)
                {
                    objGenericResponse.ResponseStatus = true;
                    objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF40"));
                }
                else if (Convert.ToInt32(objResult) == -1)
                {
                    objGenericResponse.ResponseStatus = false;
                    objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF58"));
                }
                else if (Convert.ToInt32(objResult) == -2)
                {
                    objGenericResponse.ResponseStatus = false;
                    objGenericResponse.Messages.Add("Cannot add record as BSE Plan Code and  BSE Settlement Type combination already exists");
                }
            }
            else if (strMode == "E")
            {
                // Edit: 0 succeeds with MF43, and -2 reports that another plan holds the BSE pair.
                // For any other result, or a mode other than 'A' or 'E', this method neither sets
                // ResponseStatus nor adds a message.
                if (Convert.ToInt32(objResult) == 0)
                {
                    objGenericResponse.ResponseStatus = true;
                    objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF43"));
                }
                else if (Convert.ToInt32(objResult) == -2)
                {
                    objGenericResponse.ResponseStatus = false;
                    objGenericResponse.Messages.Add("Cannot update record as BSE Plan Code and  BSE Settlement Type combination already exists for another Plan");
                }
            }
            return objGenericResponse;
        }
        #endregion

        #endregion

        #region Import from Excel

        /// <summary>
        /// ImportPlanMaster
        /// </summary>
        /// <returns></returns>
        public GenericResponse ImportPlanMaster(string strImportFilePath, string strXMLNodeName, string strColumnMappingXMLPath, string strErrorLogFileName)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            // The file stays open for the whole loop and is closed by the reader at the end of the
            // method.
            StreamReader srMFPlanMaster = new StreamReader(new FileStream(strImportFilePath, FileMode.Open));
            string BuffPlanMaster;
            string[] MFPlanMaster = null;
            bool bValidationCheck = false;
            int nTotalRecords = 0;
            int nSucessRecords = 0;
            int nFailedRecords = 0;
            int nResult = 0;

            StringBuilder sb = new StringBuilder();
            // Writes one time-stamped heading to the upload log before any row is read, so the row
            // messages appear beneath it.
            sb.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
            sb.Append("IMPORT FAILED FOR - IMPORT PLAN MASTER");
            ErrorLog.WriteUploadFileLog(strErrorLogFileName, sb.ToString());

            StringBuilder sbErrorWriter = null;

            bool bHeaderCheck = false;
            bool bErrorFlag = false;

            // Each line has its own try block, so a failing row is logged and counted while the
            // rest of the file continues.
            while ((BuffPlanMaster = srMFPlanMaster.ReadLine()) != null)
            {
                try
                {
                    bValidationCheck = false;
                    sbErrorWriter = new StringBuilder();
                    // Row labels treat the header as row 1, so the first data row is reported as
                    // row 2, the next as row 3, and so on.
                    sbErrorWriter.Append("\r\n====== FOR ROW : " + (nTotalRecords + 2) + " ========");
                    MFPlanMaster = MFCommonMethods.SplitCsv(BuffPlanMaster);

                    // Only the first line is the header, and only its field count is checked.
                    // Eight fields lets the import continue; any other count stops it and marks
                    // the whole import as failed.
                    if (!bHeaderCheck)
                    {
                        if (MFPlanMaster.Length != 8)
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

                    // Column order: plan code, plan name, status, BSE code, BSE settlement type,
                    // NSE code, mapped plan code, colour code. Only the plan code and mapped plan
                    // code are upper-cased here; CreateMappingXml upper-cases the others when
                    // writing. A row with fewer than seven fields always throws on indexing, and
                    // one with exactly seven fails only when MF_SEBI_COLOR_CODE is not "No",
                    // because only then is the eighth column read.
                    nTotalRecords += 1;
                    strPlanCode = MFPlanMaster[0].Trim().ToUpper();
                    strPlanName = MFPlanMaster[1].Trim();
                    strStatus = MFPlanMaster[2].Trim();
                    strBsePlanCode = MFPlanMaster[3].Trim();
                    strBseSettlementCode = MFPlanMaster[4].Trim();
                    strNsePlanCode = MFPlanMaster[5].Trim();
                    strMappPlanCode = MFPlanMaster[6].Trim().ToUpper();
           
                    // With colour codes enabled, an empty eighth column gives null and anything
                    // else goes through Convert.ToInt32. A non-numeric value throws, and the row
                    // fails with WAMF64 in the catch block.
                    if (MFConfigManager.MF_SEBI_COLOR_CODE != "No")
                    {
                        if (!string.IsNullOrEmpty(MFPlanMaster[7]))
                        {
                            nColorCodeId = Convert.ToInt32(MFPlanMaster[7]);
                        }
                        else
                        {
                            nColorCodeId = null;
                        }
                    }
                    // Valid risk values are 1 to 5. A null value gets only the 'not provided'
                    // message, because comparisons with a null int? are false; 0 or 6 get the
                    // 'valid Risk Value' message. With colour codes off, the column is ignored and
                    // 0 is stored.
                    if (MFConfigManager.MF_SEBI_COLOR_CODE != "No")
                    {
                        if (nColorCodeId == null)
                        {
                            sbErrorWriter.Append("\r\n - Risk Value is not Provided. Enter a valid Risk Value.");
                            bValidationCheck = true;
                        }
                        if (nColorCodeId <= 0 || nColorCodeId > 5)
                        {
                            sbErrorWriter.Append("\r\n - Enter a valid Risk Value.");
                            bValidationCheck = true;
                        }

                    }
                    else
                    {
                        nColorCodeId = 0;
                    }

                    if (strPlanCode.Length == 0)
                    {
                        sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF54"));
                        bValidationCheck = true;
                    }
                    else
                    {
                        // The plan code is required, must pass ContainSpecialCharacters with "N",
                        // and may be at most 15 characters. The plan name below is required, must
                        // pass IsValidPlanName, and may be at most 50 characters.
                        if (!MFCommonMethods.ContainSpecialCharacters(strPlanCode, "N"))
                        {
                            sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF55"));
                            bValidationCheck = true;
                        }
                        if (strPlanCode.Length > 15)
                        {
                            sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF56"));
                            bValidationCheck = true;
                        }
                    }
                    if (strPlanName.Length == 0)
                    {
                        sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF57"));
                        bValidationCheck = true;
                    }
                    else
                    {
                        if (!MFCommonMethods.IsValidPlanName(strPlanName))
                        {
                            sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF58"));
                            bValidationCheck = true;
                        }
                        if (strPlanName.Length > 50)
                        {
                            sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF59"));
                            bValidationCheck = true;
                        }
                    }

                    if (strStatus.Length == 0)
                    {
                        sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF60"));
                        bValidationCheck = true;
                    }
                    else
                    {
                        // Status must be exactly "0", "1" or "2", which lets ImportPlanMaster()
                        // convert it with Convert.ToInt32 without a format error.
                        if (strStatus != "1" && strStatus != "0" && strStatus != "2")
                        {
                            sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF61"));
                            bValidationCheck = true;
                        }
                    }
                    // Exchange codes are optional, limited to 20 characters for BSE and 5 for NSE.
                    if (strBsePlanCode.Length > 20)
                    {
                        sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF394"));
                        bValidationCheck = true;
                    }
                    if (strNsePlanCode.Length > 5)
                    {
                        sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF395"));
                        bValidationCheck = true;
                    }
                    // The mapped plan code is optional and at most 15 characters. When present, it
                    // must pass the special-character check and differ from the row's own plan
                    // code; both are upper-cased, so 'abc' mapped to 'ABC' is rejected.
                    if (strMappPlanCode.Length > 15)
                    {
                        sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF402"));
                        bValidationCheck = true;
                    }
                    else if (strMappPlanCode.Trim().Length > 0)
                    {
                        if (!MFCommonMethods.ContainSpecialCharacters(strMappPlanCode, "N"))
                        {
                            sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF401"));
                            bValidationCheck = true;
                        }
                        else if (strMappPlanCode.Trim() == strPlanCode.Trim())
                        {
                            sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF404"));
                            bValidationCheck = true;
                        }
                    }
                    

                    // A BSE settlement type is required only when a BSE code is given. It must
                    // then be 1 or 2 characters that IsValidSettlementType accepts; without a BSE
                    // code it is not checked at all.
                    if (strBsePlanCode.Length > 0)
                    {
                        if (strBseSettlementCode.Length == 0)
                        {
                            sbErrorWriter.Append("\r\n - BSE Settlement Code cannot be Empty.");
                            bValidationCheck = true;
                        }
                        else
                        {
                            if (strBseSettlementCode.Length > 2)
                            {
                                sbErrorWriter.Append("\r\n - BSE Settlement Code contains more than 2 characters.");
                                bValidationCheck = true;
                            }
                            else if (!MFCommonMethods.IsValidSettlementType(strBseSettlementCode))
                            {
                                sbErrorWriter.Append("\r\n - BSE Settlement Code contains invalid characters.");
                                bValidationCheck = true;
                            }
                        }
                    }

                    // A row with any validation error is logged with all of its messages and
                    // skipped without touching the database.
                    if (bValidationCheck)
                    {
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbErrorWriter.ToString());
                        nFailedRecords += 1;
                        continue;
                    }

                    // Procedure results: 0 is success, -1 logs WAMF403, -2 means the mapped plan
                    // is itself mapped to another plan, -3 means another plan uses the BSE code
                    // and settlement pair, and any other value logs WAMF64.
                    nResult = ImportPlanMaster();
                    if (nResult == 0)
                    {
                        nSucessRecords += 1;
                    }
                    else if (nResult == -1)
                    {
                        nFailedRecords += 1;
                        sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF403"));
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbErrorWriter.ToString());
                    }
                    else if (nResult == -2)
                    {
                        nFailedRecords += 1;
                        sbErrorWriter.Append("\r\n - Mapped Plan cannot a Plan Mapped to another Plan");
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbErrorWriter.ToString());
                    }
                    else if (nResult == -3)
                    {
                        nFailedRecords += 1;
                        sbErrorWriter.Append("\r\n - BSE Plan Code and  BSE Settlement Type combination already exists for another Plan");
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbErrorWriter.ToString());
                    }
                    else
                    {
                        nFailedRecords += 1;
                        sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbErrorWriter.ToString());
                    }

                }
                catch (Exception ex)
                {
                    // Exceptions from parsing, conversion or the database are logged with the
                    // configured stack-trace setting, and the row is counted as failed.
                    ErrorLog.WriteLog("PlanMaster.cs", "ImportPlanMaster", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    sbErrorWriter.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                    ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbErrorWriter.ToString());
                    nFailedRecords += 1;
                    continue;
                }


            }
            // True only when every data row was written. A header-only file gives 0 == 0 and so
            // true, while a rejected header forces false.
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
            srMFPlanMaster.Close();
            srMFPlanMaster.Dispose();
            return objGenericResponse;
        }

        /// <summary>
        /// ImportPlanMaster
        /// </summary>
        /// <returns></returns>
        public int ImportPlanMaster()
        {
            // Sends the current fields, so the instance must already hold a validated row:
            // strStatus is converted to an int here, and the codes are upper-cased in the XML.
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection);
            }

            // The exchange mapping XML is rebuilt from the same fields just before the call.
            string strXmlMappingValues = CreateMappingXml();

            return Convert.ToInt32(dbWebAdmin.ExecuteScalar("stp_MFImportPlanMaster"
                                            , strPlanCode
                                            , strXmlMappingValues
                                            , strPlanName
                                            , Convert.ToInt32(strStatus)
                                            , strMappPlanCode
                                            , nColorCodeId));
        }
        #endregion
        #region Methods to generate Plan Mapping Xml

        /// <summary>
        /// CreateMappingXml
        /// </summary>
        /// <returns></returns>
        private string CreateMappingXml()
        {
            // Builds a document with an XML declaration and a single PlanMapping root holding
            // three Plan elements. Code 1 carries the plan's own code, Code 2 the NSE code, and
            // Code 3 the BSE code with its settlement type. For plan 'abc', NSE 'n1', BSE 'b1' and
            // settlement 't', the mapped codes become ABC, N1 and B1, and the settlement type
            // becomes T.
            XmlNode objNode;
            XmlDocument objXmlDoc = new XmlDocument();
            XmlNode xmldecNode = objXmlDoc.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, string.Empty);
            objXmlDoc.AppendChild(xmldecNode);
            objNode = objXmlDoc.CreateNode(XmlNodeType.Element, "PlanMapping", string.Empty);

            XmlElement xmlElem1 = objXmlDoc.CreateElement("Plan");
            xmlElem1.Attributes.Append(MFCommonMethods.CreateAttribute(objXmlDoc, "Code", "1"));
            xmlElem1.Attributes.Append(MFCommonMethods.CreateAttribute(objXmlDoc, "MappedCode", strPlanCode.ToUpper()));
            xmlElem1.Attributes.Append(MFCommonMethods.CreateAttribute(objXmlDoc, "SettlementType", null));
            objNode.AppendChild(xmlElem1);
            // The root is appended again after each child. AppendChild first removes a node that
            // is already in the tree, so the document still ends with one PlanMapping root after
            // the declaration.
            objXmlDoc.AppendChild(objNode);
            
            XmlElement xmlElem2 = objXmlDoc.CreateElement("Plan");
            xmlElem2.Attributes.Append(MFCommonMethods.CreateAttribute(objXmlDoc, "Code", "2"));
            xmlElem2.Attributes.Append(MFCommonMethods.CreateAttribute(objXmlDoc, "MappedCode", strNsePlanCode.ToUpper()));
            xmlElem2.Attributes.Append(MFCommonMethods.CreateAttribute(objXmlDoc, "SettlementType", null));
            objNode.AppendChild(xmlElem2);
            objXmlDoc.AppendChild(objNode);

            XmlElement xmlElem3 = objXmlDoc.CreateElement("Plan");
            xmlElem3.Attributes.Append(MFCommonMethods.CreateAttribute(objXmlDoc, "Code", "3"));
            xmlElem3.Attributes.Append(MFCommonMethods.CreateAttribute(objXmlDoc, "MappedCode", strBsePlanCode.ToUpper()));
            xmlElem3.Attributes.Append(MFCommonMethods.CreateAttribute(objXmlDoc, "SettlementType", strBseSettlementCode.ToUpper()));
            objNode.AppendChild(xmlElem3);
            objXmlDoc.AppendChild(objNode);

            // InnerXml returns the whole document as one string, declaration included, which both
            // write procedures receive as a parameter.
            return objXmlDoc.InnerXml;
        }
        #endregion
    }     
    }
