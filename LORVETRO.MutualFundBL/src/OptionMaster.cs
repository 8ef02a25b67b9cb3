/*
 * Loads, saves and bulk-imports mutual fund option master records through stored procedures, and
 * keeps the current record in instance fields. GetOptionDetails fills those fields from the rows
 * it gets back. InsertUpdateOptionMaster and the parameterless ImportOptionMaster send the fields
 * back, with the code and both exchange mapping codes packed into one XML string by
 * CreateMappingXml. The file import reads a CSV line by line, checks the header width, validates
 * each row into the same fields and then calls the parameterless import for it, so calls on one
 * instance overwrite each other's field values. The database object is created lazily on the first
 * call and reused afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Text;
using LORVETRO.GenericBL;
using System.Xml;
using System.IO;

namespace LORVETRO.MutualFundBL
{
	/// <summary>
	///  This class manages the Option Master Details
	/// </summary>
    public class OptionMaster
    {
        /// <summary>
        /// Created on first use by whichever method runs first, from the connection name given to
        /// the constructor, then reused by every later call.
        /// </summary>
        private Database dbWebAdmin;
        /// <summary>
        /// Current option record. It is set by the properties, by GetOptionDetails or by each
        /// import row, and read when building the mapping XML and the stored procedure arguments.
        /// </summary>
        private string strOptionCode, strOptionName,strBseOptCode,strNseOptCode;
        private int nDeleteFlag;
        private string strStatus;
        private string strConnection = string.Empty;

        /// <summary>
        /// Only stores the connection string; no database work happens until a method is called.
        /// </summary>
        public OptionMaster(string strConnString)
        {
            this.strConnection = strConnString;
        }

		/// <summary>
		///  Option Code
		/// </summary>
        public string OptionCode
        {
            get { return this.strOptionCode; }
            set { this.strOptionCode = value; }
        }

		/// <summary>
		/// BSE Option Code
		/// </summary>
        public string BseOptionCode
        {
            get { return this.strBseOptCode; }
            set { this.strBseOptCode = value; }
        }

		/// <summary>
		/// NSE Option Code
		/// </summary>
        public string NseOptionCode
        {
            get { return this.strNseOptCode; }
            set { this.strNseOptCode = value; }
        }

		/// <summary>
		/// Option Name
		/// </summary>
        public string OptionName
        {
            get { return this.strOptionName; }
            set { this.strOptionName = value; }
        }

		/// <summary>
		/// Deletes Flag
		/// </summary>
        public int DeleteFlag
        {
            get { return this.nDeleteFlag; }
            set { this.nDeleteFlag = value; }
        }

		/// <summary>
		/// Status
		/// </summary>
        public string Status
        {
            get { return this.strStatus; }
            set { this.strStatus = value; }
        }


		/// <summary>
		/// To get the Option
		/// </summary>
		/// <param name="sOptionCode"></param>
		/// <param name="sOptionNameLike"></param>
		/// <returns>Generic Response</returns>
        public GenericResponse GetOptionDetails(string sOptionCode, string sOptionNameLike)
        {
            GenericResponse oResponse = new GenericResponse();
            oResponse.Messages = new List<string>();

            if (this.dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);
            }

            // The code and name filter are passed positionally as the stored procedure's
            // parameters, in this order.
            oResponse.ResponseDataset = dbWebAdmin.ExecuteDataSet("stp_MFGetOptionDetails", sOptionCode, sOptionNameLike);

            if (oResponse.ResponseDataset != null)
            {
                oResponse.ResponseStatus = true;
            }
            else
            {
                oResponse.ResponseStatus = false;
            }

            DataTable dt = oResponse.ResponseDataset.Tables[0];

            // Code, name and status come from the first row only; with no rows the fields keep
            // their previous values.
            if (dt.Rows.Count > 0)
            {
                this.strOptionCode = dt.Rows[0]["sOptionCode"].ToString();
                this.strOptionName = dt.Rows[0]["sOptionName"].ToString();                
                this.strStatus = dt.Rows[0]["Status"].ToString();
                // The exchange mapping codes are read only when a specific code was asked for.
                // Each row carries one exchange: "3" fills the BSE code and "2" the NSE code, the
                // same numbers CreateMappingXml writes. If two rows have the same exchange, the
                // later row wins, and other exchange values are ignored.
                if (sOptionCode.Length > 0)
                {
                    string strExCode = string.Empty;

                    foreach (DataRow dr in dt.Rows)
                    {
                        strExCode = Convert.ToString(dr["nExchangeCode"]);
                        switch (strExCode)
                        {
                            case "3":
                                this.strBseOptCode = Convert.ToString(dr["sMappingCode"]);
                                break;
                            case "2":
                                this.strNseOptCode = Convert.ToString(dr["sMappingCode"]);
                                break;
                        }
                    }                    
                }
            }

            return oResponse;
        }

		/// <summary>
		/// InsertUpdate Option
		/// </summary>
		/// <param name="strMode"></param>
		/// <returns>Generic Response</returns>
        public GenericResponse InsertUpdateOptionMaster(string strMode)
        {
            GenericResponse oResponse = new GenericResponse();
	
			string outParam = string.Empty;
			oResponse.Messages = new List<string>();

			if (this.dbWebAdmin == null)
			{
				dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);
			}

			// The XML is built from the current fields, so the properties must be set before
			// calling.
			string strMappingCodeXml = CreateMappingXml();

			// Argument order must match the stored procedure's parameter order; the scalar it
			// returns decides the message.
			object strResponse = dbWebAdmin.ExecuteScalar("stp_MFInsertUpdateOptionMaster", strOptionCode, strMappingCodeXml, strOptionName, nDeleteFlag, strMode);

			// In mode "A", 0 means success and -1 a failure with its own message; in mode "E" only
			// 0 is handled. Any other result or mode adds no message and leaves ResponseStatus
			// unset here.
			if (strMode == "A")
			{
				if (Convert.ToInt32(strResponse) == 0)
				{
					oResponse.ResponseStatus = true;
					oResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF40"));
				}
				else if (Convert.ToInt32(strResponse) == -1)
				{
					oResponse.ResponseStatus = false;
					oResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF60"));
				}
			}
			else if (strMode == "E")
			{
				if (Convert.ToInt32(strResponse) == 0)
				{
					oResponse.ResponseStatus = true;
					oResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF43"));
				}
			}

			return oResponse;
        }


		/// <summary>
		/// Import Option Master
		/// </summary>
		/// <param name="strImportFilePath"></param>
		/// <param name="strXMLNodeName"></param>
		/// <param name="strColumnMappingXMLPath"></param>
		/// <param name="strErrorLogFileName"></param>
		/// <returns>Generic Response</returns>
		public GenericResponse ImportOptionMaster(string strImportFilePath, string strXMLNodeName, string strColumnMappingXMLPath, string strErrorLogFileName)
		{
			GenericResponse oResponse = new GenericResponse();

			// The file is read as text, one record per line.
			StreamReader strmRead = new StreamReader(new FileStream(strImportFilePath, FileMode.Open));

			string strRecord;

			string[] strFields = null;

			bool bLogRetValue = false;
			bool bHeaderVerifed = false;
			bool bAddFailed = false;

			int nNoOfRecords = 0;
			int nSucessRecords = 0;
			int nFailedRecords = 0;
			
			StringBuilder strBldrSummary = new StringBuilder();

			// A timestamped heading (HH:mm:ss) is written to the upload log once before any row is
			// read, so the per-row messages that follow sit under it.
			strBldrSummary.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" +
				DateTime.Now.Second.ToString("00") + " : " + "IMPORT FAILED FOR - IMPORT OPTION MASTER");

			ErrorLog.WriteUploadFileLog(strErrorLogFileName, strBldrSummary.ToString());

			StringBuilder strBldrMessage = null;

			while ((strRecord = strmRead.ReadLine()) != null)
			{
				try
				{
					bLogRetValue = false;
					strFields = MFCommonMethods.SplitCsv(strRecord);
					strBldrMessage = new StringBuilder();
					// nNoOfRecords is still 0 when the first data row is read, so that row is
					// labelled row 2, counting the header as row 1.
					strBldrMessage.Append("\r\n====== FOR ROW : " + (nNoOfRecords + 2) + " ========");

					// The first line is treated as the header and only checked for exactly 4 split
					// fields. If it fails, the import stops before any data row is processed and
					// the response is forced to failed.
					if (!bHeaderVerifed)
					{
						if (strFields.Length != 4)
						{
							strBldrMessage.Append("\r\n - Please select a valid file to import");
							ErrorLog.WriteUploadFileLog(strErrorLogFileName, strBldrMessage.ToString());
							bAddFailed = true;
							break;
						}
						else
						{
							bHeaderVerifed = true;
							continue;
						}
					}

					nNoOfRecords++;

					// Columns are code, status, BSE code and NSE code, in that order; the option
					// name is set to the same value as the code.
					this.strOptionCode = strFields[0].Trim();
					this.strOptionName = this.strOptionCode;
					this.strStatus = strFields[1].Trim();
					this.strBseOptCode = strFields[2].Trim();
					this.strNseOptCode = strFields[3].Trim();
					
					// An empty result means the code passed; any text is the ready-made error
					// lines to log.
					string strOptionCode = ValdiateOptionCode(this.strOptionCode);

					if (strOptionCode.Length != 0)
					{
						strBldrMessage.Append(strOptionCode);
						bLogRetValue = true;
					}
					
					// Status must be exactly "1" or "0" after trimming, because the parameterless
					// import later converts it to an integer.
					if (this.strStatus.Length == 0)
					{
						strBldrMessage.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF60"));
						bLogRetValue = true;
					}
					else if (this.strStatus != 1.ToString() && this.strStatus != 0.ToString())
					{
						strBldrMessage.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF61"));
						bLogRetValue = true;
					}

					// Both exchange codes may be empty but are limited to 30 characters.
					if (strBseOptCode.Length > 30)
					{
						strBldrMessage.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF396"));
						bLogRetValue = true;
					}

					if (strNseOptCode.Length > 30)
					{
						strBldrMessage.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF397"));
						bLogRetValue = true;
					}

					// All checks run before this point, so one log entry lists every problem in
					// the row; an invalid row is counted as failed and never sent to the database.
					if (bLogRetValue)
					{
						ErrorLog.WriteUploadFileLog(strErrorLogFileName, strBldrMessage.ToString());
						nFailedRecords++;
						continue;
					}

					if (ImportOptionMaster())
						nSucessRecords++;
					else
					{
						nFailedRecords++;
						strBldrMessage.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
						ErrorLog.WriteUploadFileLog(strErrorLogFileName, strBldrMessage.ToString());
					}
				}
				catch (Exception ex)
				{
					// A row that throws is logged, counted as failed, and the loop goes on with
					// the next line.
					ErrorLog.WriteLog("OptionMaster.cs", "ImportOptionMaster", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
					strBldrMessage.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
					ErrorLog.WriteUploadFileLog(strErrorLogFileName, strBldrMessage.ToString());
					nFailedRecords++;
				}
				
			}

			// Success needs every counted data row to have imported; a file with only a valid
			// header gives 0 == 0 and reports success.
			if (nSucessRecords == nNoOfRecords)
			{
				oResponse.ResponseStatus = true;
			}
			else
			{
				oResponse.ResponseStatus = false;
			}

			if(bAddFailed)
				oResponse.ResponseStatus = false;

			oResponse.TotalRecords = nNoOfRecords;
			oResponse.SucessRecords = nSucessRecords;
			oResponse.FailedRecords = nFailedRecords;

			// Closing the reader also releases the underlying file stream.
			strmRead.Close();
			strmRead.Dispose();			

			return oResponse;
		}


		/// <summary>
		/// Validate and execute Import
		/// </summary>
		/// <returns></returns>
		public bool ImportOptionMaster()
		{
			// Sends the current fields as one import row and returns true only when the stored
			// procedure's scalar is 0. The code is uppercased here, and Status must already hold
			// an integer string, which the file import checks.
			bool bImportStatus = false;

			if (this.dbWebAdmin == null)
			{
				dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);
			}

			string strMappingCodeXml = CreateMappingXml();

			object strResponse = dbWebAdmin.ExecuteScalar("stp_MFImportOptionMaster", strOptionCode.ToUpper(), strMappingCodeXml, strOptionName, Convert.ToInt32(strStatus));

			if (Convert.ToInt32(strResponse) == 0)
			{
				bImportStatus = true;
			}
			else
			{
				bImportStatus = false;
			}

			return bImportStatus;
		}

		/// <summary>
		/// Create Mapping XML
		/// </summary>
		/// <returns></returns>
		private string CreateMappingXml()
		{
			// Builds an XML declaration followed by an OptionMapping element with three Option
			// children, each with Code and MappedCode attributes: 1 holds the option's own code, 2
			// the NSE code and 3 the BSE code.
			string strOptionMappingXML = string.Empty;
			XmlNode xmlNode;
			XmlDocument xmlDoc = new XmlDocument();

			XmlNode docNode = xmlDoc.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, string.Empty);
			xmlDoc.AppendChild(docNode);

			xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, "OptionMapping", string.Empty);

			//Create An Element
			XmlElement xmlElement;

			//System
			xmlElement = xmlDoc.CreateElement("Option");
			xmlElement.Attributes.Append(MFCommonMethods.CreateAttribute(xmlDoc, "Code", "1"));
			xmlElement.Attributes.Append(MFCommonMethods.CreateAttribute(xmlDoc, "MappedCode", this.strOptionCode));
			xmlNode.AppendChild(xmlElement);
			xmlDoc.AppendChild(xmlNode);

			//NSE
            xmlElement = xmlDoc.CreateElement("Option");
            xmlElement.Attributes.Append(MFCommonMethods.CreateAttribute(xmlDoc, "Code", "2"));
            xmlElement.Attributes.Append(MFCommonMethods.CreateAttribute(xmlDoc, "MappedCode", this.strNseOptCode));
			xmlNode.AppendChild(xmlElement);
			xmlDoc.AppendChild(xmlNode);

			//BSE
			xmlElement = xmlDoc.CreateElement("Option");
			xmlElement.Attributes.Append(MFCommonMethods.CreateAttribute(xmlDoc, "Code", "3"));
            xmlElement.Attributes.Append(MFCommonMethods.CreateAttribute(xmlDoc, "MappedCode", this.strBseOptCode));
			xmlNode.AppendChild(xmlElement);
			xmlDoc.AppendChild(xmlNode);

			// InnerXml gives the whole document, declaration included, as one string.
			strOptionMappingXML = xmlDoc.InnerXml;

			return strOptionMappingXML;
        }

        /// <summary>
        /// Returns an empty string when the code is valid, otherwise one error line starting with
        /// "\r\n - ". Checks run in order and stop at the first failure: empty after trimming,
        /// longer than 2 characters, then not one of DP, DR, GR, BO, LQ or OT. The comparison is
        /// case-sensitive, so "gr" fails here even though the parameterless import uppercases
        /// codes.
        /// </summary>
        internal static string ValdiateOptionCode(string strOptionCode)
        {
            StringBuilder strValidateOptioncode = new StringBuilder();

            if (strOptionCode.Trim().Length == 0)
            {
                strValidateOptioncode.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF31"));
            }
            else if (strOptionCode.Trim().Length > 2)
            {
                strValidateOptioncode.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF33"));
            }
            else if (strOptionCode.Trim() != "DP" && strOptionCode.Trim() != "DR"
                && strOptionCode.Trim() != "GR" && strOptionCode.Trim() != "BO" && strOptionCode.Trim() != "LQ" && strOptionCode.Trim() != "OT")
            {
                strValidateOptioncode.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF128"));
            }

            return strValidateOptioncode.ToString();
        }
    }
}
