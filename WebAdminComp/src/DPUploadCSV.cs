/*
 * Imports depository participant account rows from a CSV file, validates each row and writes it to
 * the database through the stored procedure stp_UploadDPDetails. The constructor must run first,
 * because it sets the connection string and the inherited FileName, NodeName, AdminFileFormatName
 * and TimeStamp properties that ParseDPUpload reads. ParseDPUpload loads the column positions with
 * LoadFormatData and skips lines until it finds the header row. For each later row it picks fields
 * by those positions, then calls ValidateDP, which in turn calls ValidateDPId,
 * ValidateBeneficiaryId, GuardianValidation and CheckDefaultDP. It then checks for duplicates with
 * CheckExistingEntries and executes the procedure. Every outcome updates the inherited
 * TotalRecords, FailedRecords and SucessRecords counters, and each rejection writes a user-facing
 * log line tagged with TimeStamp.
 */
#region using directives

using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using GenericDBManipulation;
using System.Collections;
using WebAdminComp;
#endregion

namespace WebAdminComp
{
	/// <summary>
	/// Holds the connection string and the column map for one upload, and reuses the CSV parsing
	/// state it inherits from ParserCSV, such as the file name, the time stamp and the record
	/// counters.
	/// </summary>
	public class DPUploadCSV : ParserCSV  
	{
		/// <summary>
		/// Passed to every DataFetcher and DPMaster this class creates, so the validation lookups
		/// and the insert all use the same database.
		/// </summary>
		private string strConnectionString;
		/// <summary>
		/// A new fetcher is assigned for each row that reaches the insert step; the finally block
		/// of ParseDPUpload closes whichever one is held last, if it is still connected.
		/// </summary>
		private GenericDBManipulation.DataFetcher df;

		/// <summary>
		/// Replaced with a fresh DPMaster on every CheckExistingEntries call.
		/// </summary>
		private DPMaster objDP;
		/// <summary>
		/// Maps field keys such as "DPType" or "ClientID" to 1-based column positions stored as
		/// text; it is filled at the start of ParseDPUpload and read for every row.
		/// </summary>
		private Hashtable htFileFormatData = null;
		private Hashtable htFileData = null;

		#region Constructor

		/// <summary>
		/// Only stores values; NodeName is fixed to "DP" for this importer. An exception is logged
		/// and not rethrown, so a caller cannot tell from here whether initialisation completed.
		/// </summary>
		public DPUploadCSV(string strConnString, string strFileName, string strXMLPath, string strTimeStamp)
		{
			try
			{
				strConnectionString = strConnString;
				FileName				    = strFileName;
				NodeName						= "DP";
				AdminFileFormatName = strXMLPath;
				TimeStamp           = strTimeStamp;
			}
			catch(Exception ex)
			{
				LogWriter.WriteLog("DPUploadCSV.cs", "DPUploadCSV", ex.Message);
			}
		}

		#endregion

		/// <summary>
		/// Processes the whole file in one pass and reports results only through the counters and
		/// log entries. strEnteredBy is written to each user log line and passed to the procedure
		/// as the uploader.
		/// </summary>
		public void ParseDPUpload(string strEnteredBy)
		{
			StreamReader sr = null;
			try
			{
				// This must run before any column lookup. A key missing from the format data makes
				// the lookup's ToString call throw, and the catch block then ends the whole
				// import.
				htFileFormatData = LoadFormatData();
				
				// FileMode.Open throws if the file does not exist; the catch block then logs the
				// error and counts one failed record.
				FileStream fr = new FileStream(this.FileName,FileMode.Open);
				sr = new StreamReader(fr);

				string strLine;
				string[] strValue = null;
				// blnCheck becomes true once the full header row has been seen. blnCheck1 is true
				// while the current row is allowed through the header gate.
				bool blnCheck = false;
				// Together with blnCheck, this forms a small state machine. Before the header, any
				// row whose DP type column is not "DP TYPE" (ignoring case) is skipped. After the
				// header, blnCheck and blnCheck1 both stay true, so every later row passes.
				bool blnCheck1 = false;
				string strDPType = string.Empty;
				string strDPID = string.Empty;
				string strDPName = string.Empty;
				string strExchange = string.Empty;
				string strBenId = string.Empty;
				string strClientID = string.Empty;
				string strH1Name = string.Empty ;
				string strH1PAN = string.Empty ;
				string strH1DOB =  string.Empty;
				string strGuardian_Name =  string.Empty; 
				string strGuardian_PAN =  string.Empty; 
				string strGuardian_DOB = string.Empty;
				string strH2Name = string.Empty;
				string strH2PAN = string.Empty;
				string strH2DOB = string.Empty;
				string strH3Name = string.Empty;
				string strH3PAN = string.Empty;
				string strH3DOB = string.Empty;
				string strQuery =  string.Empty;

				string strStatus = string.Empty;
				string strDefaultDP = string.Empty;

				// message and return value declaration for 
				// executing stored procedure 'stp_UploadDPDetails'
				int intRows=0;
				// The stored procedure call fills these by reference. They are declared once
				// outside the loop, so they persist from one row to the next.
				string strRetMessage="";
				int intRetValue=0;

				// Variable declaration for field values as in CSV, 
				// gets compared later on with these
				// to identify if row is a header one
				string strCsvDptypeHeader = "DP TYPE";
				// Together with the DP type text, these header labels must all match, ignoring
				// case, for a row to be taken as the header.
				string strCsvDPIdHeader = "DP ID";
				string strCsvDPNameHeader = "DP NAME";
				string strCsvExchange = "EXCHANGE";

				int intCnt = 0;

				// Reads the file one line at a time until the end of the stream. Each line is
				// handled independently, apart from the header flags and the counters.
				while ((strLine = sr.ReadLine()) != null)
				{
					// A completely empty line is counted as failed even before the header is
					// found, but it does not add to TotalRecords.
					if (strLine == "")
					{
						// entry for csv log
						// update fail records count
						FailedRecords = FailedRecords + 1;
						// entry for csv log
						LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "All fields are blank in record. Import Failed.", strEnteredBy.Trim());
						continue;
					}

					// If a row has fewer fields than the highest configured position, a later
					// index throws and the catch block stops the import at that row.
					strValue = Utils.SplitCsv(strLine);

					// A new empty table is assigned for each non-blank line.
					htFileData = new Hashtable();
					
					// check if row belongs to clients details
					string st = strValue[Convert.ToInt32(htFileFormatData["DPType"].ToString())-1].Trim();
					// A row is skipped only if it is not a DP-type header cell and the header has
					// not been seen yet. For example, a title line whose first column reads
					// "Client Upload" is dropped. After the header, the blnCheck term keeps this
					// condition false for every row.
					if ((st != strCsvDptypeHeader && st.ToUpper() != strCsvDptypeHeader.ToUpper() && st.ToLower() != strCsvDptypeHeader.ToLower()) && (blnCheck1 == false || blnCheck == false) )
					{
						blnCheck1 = false;
						continue;
					}
					else
					{
						blnCheck1 = true;
					}

					// check if row is a header row
					
					if(blnCheck1 == true)
					{
						// DP Type
						intCnt = Convert.ToInt32(htFileFormatData["DPType"].ToString());
						// Every field below is read by its configured position. Most values are
						// trimmed here, while DPID is trimmed later at each use.
						strDPType = strValue[intCnt-1].Trim();

						// DPID
						intCnt = Convert.ToInt32(htFileFormatData["DPID"].ToString());
						strDPID = strValue[intCnt-1];
						strDPID = Utils.ReplaceApostrophe(strDPID);
						intCnt = Convert.ToInt32(htFileFormatData["DPName"].ToString());
						strDPName = strValue[intCnt-1].Trim();
						strDPName = Utils.ReplaceApostrophe(strDPName);
						intCnt = Convert.ToInt32(htFileFormatData["Exchange"].ToString());
						strExchange = strValue[intCnt-1].Trim();
						intCnt = Convert.ToInt32(htFileFormatData["ClientBeneficiaryID"].ToString());
						strBenId = strValue[intCnt-1].Trim();
						intCnt = Convert.ToInt32(htFileFormatData["ClientID"].ToString());
						strClientID = strValue[intCnt-1].Trim();
						intCnt = Convert.ToInt32(htFileFormatData["FirstHolderName"].ToString());
						strH1Name = strValue[intCnt-1].Trim();
						strH1Name = Utils.ReplaceApostrophe(strH1Name);
						intCnt = Convert.ToInt32(htFileFormatData["FirstHolderPAN"].ToString());
						strH1PAN = strValue[intCnt-1].Trim();
						intCnt = Convert.ToInt32(htFileFormatData["FirstHolderDOB"].ToString());
						strH1DOB = strValue[intCnt-1].Trim();
						intCnt = Convert.ToInt32(htFileFormatData["GuardianName"].ToString());
						strGuardian_Name = strValue[intCnt-1].Trim();
						strGuardian_Name = Utils.ReplaceApostrophe(strGuardian_Name);
						intCnt = Convert.ToInt32(htFileFormatData["GuardianPAN"].ToString());
						strGuardian_PAN = strValue[intCnt-1].Trim();
						intCnt = Convert.ToInt32(htFileFormatData["GuardianDOB"].ToString());
						strGuardian_DOB = strValue[intCnt-1].Trim();
						intCnt = Convert.ToInt32(htFileFormatData["SecondHolderName"].ToString());
						strH2Name = strValue[intCnt-1].Trim();
						strH2Name = Utils.ReplaceApostrophe(strH2Name);
						intCnt = Convert.ToInt32(htFileFormatData["SecondHolderPAN"].ToString());
						strH2PAN = strValue[intCnt-1].Trim();
						intCnt = Convert.ToInt32(htFileFormatData["SecondHolderDOB"].ToString());
						strH2DOB = strValue[intCnt-1].Trim();
						intCnt = Convert.ToInt32(htFileFormatData["ThirdHolderName"].ToString());
						strH3Name = strValue[intCnt-1].Trim();
						strH3Name = Utils.ReplaceApostrophe(strH3Name);
						intCnt = Convert.ToInt32(htFileFormatData["ThirdHolderPAN"].ToString());
						strH3PAN = strValue[intCnt-1].Trim();
						intCnt = Convert.ToInt32(htFileFormatData["ThirdholderDOB"].ToString());
						strH3DOB = strValue[intCnt-1].Trim();
						intCnt = Convert.ToInt32(htFileFormatData["Status"].ToString());
						strStatus = strValue[intCnt-1].Trim();
						intCnt = Convert.ToInt32(htFileFormatData["DefaultDP"].ToString());
						strDefaultDP = strValue[intCnt-1].Trim();


						// check if the row is a header one by checking
						// the first row with the field's value in the csv
						if(strDPType.ToUpper().Trim() == strCsvDptypeHeader.ToUpper()						
							&& strDPID.ToUpper().Trim() == strCsvDPIdHeader.ToUpper()
							&& strDPName.ToUpper().Trim() == strCsvDPNameHeader.ToUpper()
							&& strExchange.ToUpper().Trim() == strCsvExchange.ToUpper()) 
						{
							//make it true so that no further rows for header are read
							blnCheck = true;
							// The header row itself is never counted or validated.
							continue;
						}
						

						// Only rows after the header add to TotalRecords, so preamble lines and
						// the header do not affect the totals.
						if(blnCheck == true)
						{
							// update total records count
							TotalRecords = TotalRecords + 1;

							// Maps "I" or "0" to "0" and "A" or "1" to "1", ignoring case. Any
							// other value stays as it is and is then rejected by the status rule
							// in ValidateDP, for example "X" gives "Invalid Status 'X'".
							if(strStatus.ToUpper() == "I" || strStatus.ToUpper() == "0")
								strStatus = "0";
							else if(strStatus.ToUpper() == "A" || strStatus.ToUpper() == "1")
								strStatus = "1";
							// Receives the reason from ValidateDP when the row fails; it is
							// declared per row, so an earlier row's message cannot leak into this
							// one.
							string strMsg_1 = string.Empty;
							
							// Remove multiple continous spaces from names

							Utils.RemoveExtraSpacesOrChar(ref strDPName," ",true);
							// The names are passed by reference, so the cleaned values are the
							// ones that are validated, logged and inserted.
							Utils.RemoveExtraSpacesOrChar(ref strH1Name," ",true);										
							Utils.RemoveExtraSpacesOrChar(ref strGuardian_Name," ",true);							
							Utils.RemoveExtraSpacesOrChar(ref strH2Name," ",true);							
							Utils.RemoveExtraSpacesOrChar(ref strH3Name," ",true);							

									
							// ValidateDP receives trimmed copies and stops at the first broken
							// rule, so the log names only one problem per row.
							if(!ValidateDP(strDPType.Trim() , 
								strDPID.Trim() ,
								strDPName.Trim()  , 
								strExchange.Trim() ,
								strBenId.Trim(),
								strClientID.Trim(),
								strH1Name.Trim() , 
								strH1PAN.Trim() , 
								strH1DOB.Trim() ,
								strGuardian_Name.Trim() , 
								strGuardian_PAN.Trim() , 
								strGuardian_DOB.Trim() , 
								strH2Name.Trim() , 
								strH2PAN.Trim() , 
								strH2DOB.Trim() , 
								strH3Name.Trim() , 
								strH3PAN.Trim() , 
								strH3DOB.Trim() , 
								strStatus.Trim(),strDefaultDP.Trim(),
								out strMsg_1))
							{
								// csv log entry
								// update fail records count
								FailedRecords = FailedRecords + 1;
								// csv log entry
								LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For First Holder " + strH1Name.Trim() + " with Client Beneficiary ID " + strBenId.Trim() + " and with Client ID " + strClientID.Trim() + ": " + strMsg_1.Trim() + ". Import Failed.", strEnteredBy.Trim());
							}
							else
							{					
								// A fresh fetcher is created for each row that passes validation.
								// The previous instance is replaced without being closed here.
								df = new DataFetcher(strConnectionString);							
								
								// check if records already exist
								// in dp master, exchange wise
								// if exist, log it and skip the record
								int intExchg = 0;
								// Exchange codes are NSE = 1, BSE = 2, and 3 for "BOTH" or any of
								// the four combined spellings, ignoring case. Any other text
								// leaves 0, which is still passed to CheckExistingEntries and to
								// the procedure. ValidateDP maps the exchange the same way, so
								// both mappings must stay in step.
								if(strExchange.ToUpper().Trim() == "NSE")
									intExchg = 1;
								else if(strExchange.ToUpper().Trim() == "BSE")
									intExchg = 2;
								else if(strExchange.ToUpper().Trim() == "BOTH" || 
									strExchange.ToUpper().Trim() == "NSE & BSE" ||
									strExchange.ToUpper().Trim() == "NSE AND BSE" ||
									strExchange.ToUpper().Trim() == "BSE & NSE" ||
									strExchange.ToUpper().Trim() == "BSE AND NSE")
									intExchg = 3;

								
								// A false result means a row with the same DP id and exchange
								// number already exists, or the lookup threw. Either way the row
								// is counted as failed and logged as a duplicate.
								if(!CheckExistingEntries(strDPID.Trim() , strBenId.Trim(), intExchg))
								{
									// csv log entry
									// update fail records count
									FailedRecords = FailedRecords + 1;
									// csv log entry
									string strEx = string.Empty;
									// Only the exact upper-case text "BOTH" is shown as "NSE &
									// BSE". Other spellings are shown in upper case, for example
									// "Both" appears as "BOTH".
									if(strExchange  == "BOTH")
										strEx = "NSE & BSE";
									else
										strEx = strExchange.ToUpper().Trim();
									LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For Exchange '" + strEx.Trim() + 
										"': This Beneficiary ID '" + strBenId.Trim() + "' already exists for the DP ID '"  +
										strDPID.Trim() + "'." , strEnteredBy.Trim());

									// The same message also goes to the technical log under the
									// CheckExistingEntries label.
									LogWriter.WriteLog("DPUploadCSV.cs", "CheckExistingEntries", "For Exchange '" + strEx.Trim() + 
										"': This Beneficiary ID '" + strBenId.Trim() + "' already exists for the DP ID '"  +
										strDPID.Trim() + "'." );
									// Skips the insert, so this row never reaches the stored
									// procedure.
									continue;
								}
								
								// replace with global format
								if(strH1DOB.Trim() !="" )
								{
									// Validation ran on the raw value; only the stored copy is
									// reformatted. Slashes become dashes and anything after the
									// first space is dropped, so "05/11/1980 00:00:00" reaches
									// ConvertToNormalDate as "05-11-1980".
									strH1DOB = strH1DOB.Replace('/','-');										
									strH1DOB =  Utils.ConvertToNormalDate(strH1DOB.Split(' ')[0].Trim());						
								}					
							
								if(strGuardian_DOB.Trim() !="")
								{
									// Date conversion applies only to non-empty dates. Blank
									// guardian and joint-holder dates are passed to the procedure
									// as empty strings.
									strGuardian_DOB = strGuardian_DOB.Replace('/','-');							
									strGuardian_DOB =  Utils.ConvertToNormalDate(strGuardian_DOB.Split(' ')[0].Trim());
								}
								else
									strGuardian_DOB = "";

								if(strH2DOB.Trim() !="" )
								{
									strH2DOB = strH2DOB.Replace('/','-');								
									strH2DOB =  Utils.ConvertToNormalDate(strH2DOB.Split(' ')[0].Trim());
								}
								else
									strH2DOB = "";

								if(strH3DOB.Trim() !="" )
								{
									strH3DOB = strH3DOB.Replace('/','-');							
									strH3DOB =  Utils.ConvertToNormalDate(strH3DOB.Split(' ')[0].Trim());
								}			
								else
									strH3DOB = "";
						
								// The procedure's parameters are positional, so the order here
								// must match its parameter list. The exchange number is the only
								// unquoted value. DP type, DP id, PANs, client id and default DP
								// are sent in upper case.
								strQuery =  "EXEC stp_UploadDPDetails '" + strDPType.ToUpper().Trim().Replace("'", "''") 
									+ "', '" +  strDPID.ToUpper().Trim()
									+ "' ,'" + strDPName.ToUpper().Trim() 
									+ "'  , '" + strBenId.Trim().Replace("'", "''") + "'," 
									+"'" +    strH1Name.Trim()  
									+"' ,'" +strH1PAN.ToUpper().Trim().Replace("'", "''") 
									+ "' , '" + strH1DOB.Trim().Replace("'", "''") 
									+ "' ,'" +     strH2Name 
									+ "' ,'" +      strH2PAN.ToUpper().Trim().Replace("'", "''") 
									+ "','" +  strH2DOB.Trim().Replace("'", "''") 
									+ "' , '" +strH3Name.Trim()
									+ "' ,'" + strH3PAN.ToUpper().Trim().Replace("'", "''")
									+ "','" +   strH3DOB.Trim().Replace("'", "''") 
									+ "' ,'" + strClientID.ToUpper().Trim().Replace("'", "''")
									+ "' ,'" + strEnteredBy.Trim().Replace("'", "''") + "' ,"
									+ intExchg + "  ,'" + strStatus.Trim().Replace("'", "''") + "' , '" + strDefaultDP.ToUpper().Trim().Replace("'", "''")
									+ "','" + strGuardian_Name.Trim()
									+ "'  ,'" + strGuardian_PAN.ToUpper().Trim().Replace("'", "''")
									+ "' ,'" +   strGuardian_DOB.Trim().Replace("'", "''")  + "'";

								
								// Convert.ToInt32 turns a null scalar into 0. A null result
								// therefore falls through to the success branch below.
								intRetValue=Convert.ToInt32(df.ExecuteScalar(strQuery,ref intRows,ref strRetMessage));

								// A nonzero intRows is reported with the procedure's own message.
								// Otherwise the returned code picks the message: 3, 4, 5, 6, 7,
								// 10, 20, 21, 22, -1, -3 and -4 each count as a failure with a
								// fixed text. Any other code, such as 0 or 1, counts as a
								// successful upload.
								if(intRows !=0)
								{
									// csv log entry
									// update fail records count
									FailedRecords = FailedRecords + 1;
									// csv log entry
									LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", strRetMessage.Trim(), strEnteredBy.Trim());
								}
								else if(intRetValue == 3)
								{
									// csv log entry
									// update fail records count
									FailedRecords = FailedRecords + 1;
									// csv log entry
									LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For First Holder " + strH1Name.Trim() + " with Client Beneficiary ID " + strBenId.Trim()  + " and with Client ID " + strClientID.Trim() + ": This record already exists.", strEnteredBy.Trim());
								}
								else if(intRetValue == 4)
								{
									// csv log entry
									// update fail records count
									FailedRecords = FailedRecords + 1;
									// csv log entry
									LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For First Holder " + strH1Name.Trim() + " with Client Beneficiary ID " + strBenId.Trim() + " and with Client ID " + strClientID.Trim() + ": Client Beneficiary Id " + strBenId.Trim() + " is already mapped.", strEnteredBy.Trim());
								}
								else if(intRetValue == 5)
								{
									// csv log entry
									// update fail records count
									FailedRecords = FailedRecords + 1;
									// csv log entry
									LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For First Holder " + strH1Name.Trim() + " with Client Beneficiary ID " + strBenId.Trim()  + " and with Client ID " + strClientID.Trim() + ": Client Beneficiary Id " + strBenId.Trim() + " already exists in the system.", strEnteredBy.Trim());
								}
								else if(intRetValue == 6)
								{
									// csv log entry
									// update fail records count
									FailedRecords = FailedRecords + 1;
									// csv log entry
									LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For First Holder " + strH1Name.Trim() + " with Client Beneficiary ID " + strBenId.Trim() + " and with Client ID " + strClientID.Trim() + ": Other DP ID already exists as default DP for this Client in the system.", strEnteredBy.Trim());
								}
								else if(intRetValue == 7)
								{
									// csv log entry
									// update fail records count
									FailedRecords = FailedRecords + 1;
									// csv log entry
									LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload",  "For First Holder " + strH1Name.Trim() + " with Client Beneficiary ID " + strBenId.Trim()+ " and with Client ID " + strClientID.Trim() + ": The Client ID " + strClientID.Trim() + " does not exist in the system.", strEnteredBy.Trim());			
								}
								else if(intRetValue == 20)
								{
									// csv log entry
									// update fail records count
									FailedRecords = FailedRecords + 1;
									// csv log entry
									LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload",  "For First Holder " + strH1Name.Trim() + " with Client Beneficiary ID " + strBenId.Trim()  + "  and with Client ID " + strClientID.Trim() + ": Client Beneficiary Id " + strBenId.Trim() + " is already mapped to other user. ", strEnteredBy.Trim());
								}

								else if(intRetValue == 10)
								{
									// csv log entry
									// update fail records count
									FailedRecords = FailedRecords + 1;
									// csv log entry
									LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For First Holder " + strH1Name.Trim() + " with Client Beneficiary ID " + strBenId.Trim() + " and with Client ID " + strClientID.Trim() + ": Client Beneficiary Id " + strBenId.Trim() + " already exists with other DP." , strEnteredBy.Trim());
								}
								else if(intRetValue == -1)
								{
									// csv log entry
									// update fail records count
									FailedRecords = FailedRecords + 1;
									// csv log entry
									LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload",  "For First Holder " + strH1Name.Trim() + " with Client Beneficiary ID " + strBenId.Trim()  + " and with Client ID " + strClientID.Trim() + ": Error occurred while importing the record.", strEnteredBy.Trim());
								}
								else if(intRetValue == -3)//DP Name mismatch with the DP table
								{
									// csv log entry
									// update fail records count
									FailedRecords = FailedRecords + 1;
									// csv log entry
									LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload",  "For First Holder " + strH1Name.Trim() + " with Client Beneficiary ID " + strBenId.Trim()  + " and with Client ID " + strClientID.Trim() + ": DP Name '" + strDPName.Trim() + "' does not match with existing DP name for DP Id '" + strDPID.ToUpper().Trim() + "'", strEnteredBy.Trim());
								}								
								else if(intRetValue == -4)//DP Type mismatch with the DP table
								{
									// csv log entry
									// update fail records count
									FailedRecords = FailedRecords + 1;
									// csv log entry
									LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload",  "For First Holder " + strH1Name.Trim() + " with Client Beneficiary ID " + strBenId.Trim()  + " and with Client ID " + strClientID.Trim() + ": DP Type '" + strDPType.ToUpper().Trim() + "' is invalid for the DP Id '" + strDPID.ToUpper().Trim() + "'", strEnteredBy.Trim());
								}	
								else if(intRetValue == 21) // Check for registration exists
								{
									// csv log entry
									// update fail records count
									FailedRecords = FailedRecords + 1;
									// csv log entry
									LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload",  "For First Holder " + strH1Name.Trim() + " with Client Beneficiary ID " + strBenId.Trim()  + " and with Client ID " + strClientID.Trim() + ": The registration for this Client ID is still pending, therefore it's DP Details can not be uploaded until this has been accepted. ", strEnteredBy.Trim());
								}	
								else if(intRetValue == 22) //  Check for registration exists
								{
									// csv log entry
									// update fail records count
									FailedRecords = FailedRecords + 1;
									// csv log entry
									LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload",  "For First Holder " + strH1Name.Trim() + " with Client Beneficiary ID " + strBenId.Trim()  + " and with Client ID " + strClientID.Trim() + ": The registration for this Client ID is rejected, therefore it's DP Details can not be uploaded now ", strEnteredBy.Trim());
								}	
								else
								{
									// update succesfull upload records count
									SucessRecords = SucessRecords + 1;
								}
						
							} // !ValidateDP(....)
						} // blnCheck == true

					} // blnCheck1==true
				} // while
				// A zero total means no header row was found or no rows followed it. This is
				// reported as a single file-level message, not as row failures.
				if(TotalRecords == 0)
				{
					// csv log entry
					LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload" , "The file you are trying to import may not belong to DP, or it does not contain any record. Import Failed." ,strEnteredBy.Trim());	
					// The finally block closes the reader again. Closing an already closed
					// StreamReader has no effect.
					sr.Close();
					return;
				}
				sr.Close();
			}
			catch(Exception ex)
			{
				// The exception message goes to both the technical log and the user's log, so the
				// uploader sees why the import stopped part-way.
				LogWriter.WriteLog("DPUploadCSV.cs", "Parse DP Upload", ex.Message);
				LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "Import stopped: " + ex.Message, strEnteredBy.Trim());
				// the row that stopped the import counts as failed
				FailedRecords = FailedRecords + 1;
				// Recomputes the total so the summary adds up after an abort. For example, 5
				// successes and 2 failures before the exception leave FailedRecords at 3 and
				// TotalRecords at 8.
				TotalRecords = SucessRecords + FailedRecords;
			}
			finally
			{
				if(sr != null)
					sr.Close();
				// Closes only the fetcher created for the last inserted row, and only if it still
				// reports an open connection.
				if(df != null && df.IsConnected )
					df.CloseConnection();				
			}
		}

		/// <summary>
		/// Called by ValidateDP only after the DP type has been confirmed as NSDL or CDSL (any
		/// case). It returns the first broken rule in strMsg. An exception returns false with an
		/// empty message, so the row is logged with no reason text.
		/// </summary>
		private bool ValidateDPId(string strDPId,string strDPType, out string strMsg)
		{
			strMsg="";
			try
			{
				// The id must be exactly 8 characters for both types. Every check after this one
				// therefore works on an 8-character id.
				if(strDPId.Length != 8)
				{
					strMsg = "DP Id should be of 8 characters" ;
					return false;
				}

				if (strDPId.Length < 8 && strDPType.Trim() == "CDSL")
				{
					strMsg="DP Id should be numeric and of 8 characters in CDSL";
					return false;
				}

				if(strDPId.Length < 8 && strDPType.Trim() == "NSDL")
				{
					strMsg="DP Id must start with IN(Eg:IN00897) followed by digits and of 8 characters in NSDL";
					return false;
				}

				// ContainSpecialCharacters is called with the "N" mode here; the name checks
				// elsewhere use "Y" and the PAN checks pass an empty mode.
				if(!Validation.ContainSpecialCharacters(strDPId.Trim(),"N"))
				{
					strMsg="DP Id contains invalid characters";
					return false;
				}

				if(strDPId.Length == 1 && strDPId.Substring(0,1) =="I" && strDPType.Trim() == "NSDL")
				{
					strMsg="DP Id must start with IN(Eg:IN00897) for NSDL";
					return false;
				}

				// These slices cannot go out of range, because the length is already known to be
				// 8. For example, IN301234 splits into "IN" and "301234".
				string strFirstTwo = strDPId.Substring(0,2);
				string strRest		 = strDPId.Substring(2,6);
				
				// An NSDL id must begin with the two upper-case letters IN.
				if(strFirstTwo!="IN" && strDPType.Trim() == "NSDL")
				{
					strMsg="DP Id must start with IN(Eg:IN00897) for NSDL";
					return false;
				}

				// A CDSL id starting with IN is rejected here with the numeric-only message,
				// before the all-digits test below.
				if((strDPId.Trim() == "I" || strFirstTwo=="IN") && strDPType.Trim() == "CDSL")
				{
					strMsg="DP Id for CDSL should be numeric only";
					return false;
				}

				if(!Validation.IsAllNumbers(strDPId.Trim()) && strDPType.Trim() == "CDSL")
				{
					strMsg="DP Id for CDSL should be numeric only";
					return false;
				}

				// For NSDL, the six characters after IN must all be digits, so IN30A234 fails with
				// the last-6-characters message.
				if(strFirstTwo=="IN" &&  (!Validation.IsAllNumbers(strRest.Trim()) && strDPType.Trim() == "NSDL"))
				{
					strMsg="Last 6 characters in DP Id for NSDL should be numeric only";
					return false;
				}
			}
			catch(Exception ex)
			{
				LogWriter.WriteLog("DPUploadCSV", "ValidateDPId", ex.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Validates the Beneficiary Id
		/// </summary>
		private bool ValidateBeneficiaryId(string strDPType , string strBenId, out string  strMsg)
		{
			// Rules run in order: not blank, character check, numeric, then length by DP type.
			// NSDL needs exactly 8 characters and CDSL exactly 16. The length rules compare
			// against the exact strings "NSDL" and "CDSL".
			strMsg="";
			try
			{
				if(Validation.IsBlank(strBenId.Trim()))
				{
					strMsg =			"Please enter Client Beneficiary Id ";
					return false;
				}

				if(!Validation.ContainSpecialCharacters(strBenId.Trim(),"N"))
				{
					strMsg		=			"Client Beneficiary Id " + strBenId.Trim() + " contains special characters";
					return false;
				}

				if(!Validation.IsNumeric(strBenId.Trim()))
				{
					strMsg		=			"Client Beneficiary Id " + strBenId.Trim() + " should be Numeric only";
					return false;
				}

				string strBen=strBenId.Trim();

				// For example, a 12-digit id fails for NSDL with the "greater than 8" message and
				// for CDSL with the "less than 16" message.
				if(strBen.Length < 8 && strDPType == "NSDL" )
				{
					strMsg		=			"Client Beneficiary Id " + strBenId.Trim() + " should be equal to 8 characters for NSDL";
					return false;
				}

				if(strBen.Length > 8 && strDPType == "NSDL")
				{
					strMsg		=			"Client Beneficiary Id " + strBenId.Trim() + " should not be greater than 8 characters for NSDL";
					return false;
				}

				if(strBen.Length < 16 && strDPType == "CDSL" )
				{
					strMsg		=			"Client Beneficiary Id " + strBenId.Trim() + " should not be less than 16 characters for CDSL";
					return false;
				}

				if(strBen.Length > 16 && strDPType == "CDSL")
				{
					strMsg		=			"Client Beneficiary Id " + strBenId.Trim() + " should not be greater than 16 characters for CDSL";
					return false;
				}
			}
			catch(Exception ex)
			{
				LogWriter.WriteLog("DPUploadCSV.cs", "ValidateBeneficiaryId", ex.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Validates Clients details
		/// </summary>
		private bool ValidateDP(string strDPType , string strDPID, string strDPName, 
			string strExchange, string strBenId,string strClientID,
			string strH1Name, string strH1PAN, string strH1DOB ,
			string strGuardian_Name, string strGuardian_PAN,  string strGuardian_DOB , 
			string strH2Name, string strH2PAN, string strH2DOB , 
			string strH3Name , string strH3PAN , string strH3DOB , 
			string strStatus,string strDefaultDP, out string strMessage)
		{
			// strMsg collects messages from the helper validators. strMessage is what the caller
			// logs, and it holds only the first failure found in the fixed order below.
			string strMsg=string.Empty;
			strMessage = string.Empty;

			string strToday = System.DateTime.Now.ToShortDateString();
			try
			{
				if(Validation.IsBlank(strDPType.Trim()))
				{
					strMessage = "Please enter DP Type";
					return false;
				}

				if(!Validation.ContainSpecialCharacters(strDPType.Trim(), "Y"))
				{
					strMessage = "DP Type contains invalid characters";
					return false;
				}

				// Only NSDL or CDSL are accepted, in any case. This check must come before
				// ValidateDPId and ValidateBeneficiaryId, whose rules depend on the type.
				if (strDPType.ToUpper().Trim() != "NSDL" && strDPType.ToUpper().Trim() != "CDSL" )
				{
					strMessage = "Please mention DP Type as NSDL or CDSL.";
					return false;
				}

				if(Validation.IsBlank(strDPID.Trim()))
				{
					strMessage = "Please enter DP Id";
					return false;
				}

				if(!ValidateDPId(strDPID.Trim(),strDPType.Trim(), out strMsg))
				{
					strMessage = strMsg.Trim();
					return false;
				}

				if(Validation.IsBlank(strDPName.Trim()))
				{
					strMessage = "Please enter DP Name";
					return false;
				}

				if(!Validation.ContainSpecialCharacters(strDPName.Trim(), "Y"))
				{
					strMessage = "DP Name contains invalid characters";
					return false;
				}
				// The length is measured on the untrimmed value, so leading or trailing spaces
				// count towards the 150-character limit.
				if(strDPName.Length>150)
				{
					strMessage  ="DP Name contains more than 150 characters";	
					return false;
				}

				if(Validation.IsBlank(strExchange.Trim()))
				{
					strMessage = "Please enter Exchange";
					return false;
				}

				if(!Validation.ContainSpecialCharacters(strExchange.Trim(), "Y"))
				{
					strMessage = "Exchange contains invalid characters";
					return false;
				}



				strMsg = string.Empty;
				// strMsg is cleared first so that a failure message always comes from this call.
				if(!ValidateBeneficiaryId(strDPType , strBenId, out strMsg))
				{
					strMessage = strMsg.Trim();
					return false;
				}

				// The client id must be present and pass the character check; its format is not
				// checked further here.
				if(string.IsNullOrEmpty(strClientID.Trim()))
				{
					strMessage = "Client Id  is not Provided.";
					return false;
				}
				if(!Validation.ContainSpecialCharacters( strClientID.Trim() , "Y"))
				{
					strMessage = "Client Id " + strClientID + " contains Special Characters.";
					return false;
				}

				
				if(Validation.IsBlank(strH1Name.Trim()))
				{
					strMessage = "Please enter First Holder Name";
					return false;
				}
				// The first holder's name must not be purely numeric, and it must pass the "Y"
				// character check.
				if(Validation.IsNumeric(strH1Name.Trim()))
				{
					strMessage = "First Holder Name " + strH1Name.Trim() + " should not contains numeric characters";
					return false;
				}
				if(!Validation.ContainSpecialCharacters(strH1Name.Trim(),"Y"))
				{
					strMessage = "First Holder Name " + strH1Name.Trim() + " contains invalid characters";
					return false;
				}
				if(strH1Name.Length>150)
				{
					strMessage  ="First Holder Name contains more than 150 characters";	
					return false;
				}

				if(Validation.IsBlank(strH1PAN.Trim()))
				{
					strMessage = "Please enter First holder's PAN no";
					return false;
				}
				// The first holder's PAN is required and must be 10 alphanumeric characters. The
				// length is checked on the untrimmed value.
				if(strH1PAN!="")
				{
					if(strH1PAN.Length != 10)
					{
						strMessage =  "First holder's PAN No " + strH1PAN.Trim() + " should be of 10 characters" ;
						return false;
					}
					if(!Validation.ContainSpecialCharacters(strH1PAN.Trim(),""))
					{
						strMessage =  "First holder's PAN No " + strH1PAN.Trim() + " contains invalid characters";
						return false;
					}

					if(!Validation.IsAlphaAndNumeric(strH1PAN.Trim()))
					{
						strMessage =  "First holder's PAN No " + strH1PAN.Trim() + " is not alphanumeric";
						return false;
					}
				}  

				// The first holder's date of birth is required, must pass Validation.IsDate and
				// must be earlier than today.
				if(Validation.IsBlank(strH1DOB.Trim()))
				{
					strMessage =		"1st Holder's Date Of Birth cannot be left blank.";
					return false;
				}

				if(!Validation.IsDate(strH1DOB.Trim()))
				{
					strMessage =		"1st Holder's Date Of Birth is not in DD/MM/YYYY format";
					return false;
				}

				if(!Validation.IsLessThanCurrentDate(strH1DOB.Trim()))
				{
					strMessage =		"1st Holder's Date Of Birth cannot be greater than or equal to current date";
					return false;
				}

				strMsg = string.Empty;
				if(strH1DOB.Trim() != "")
				{										
					// Guardian details are needed only when the first holder is a minor, which is
					// judged from this date of birth.
					if(!GuardianValidation(strH1DOB.Trim(), strGuardian_Name.Trim() , strGuardian_PAN.Trim() , strGuardian_DOB.Trim() , out strMsg))
					{
						strMessage = strMsg.Trim();
						return false;
					}
				}

				// Second holder: a name requires a PAN, and a PAN without a name is rejected. For
				// example, a blank name with PAN ABCDE1234F gives "Please enter 2nd Holder Name".
				if(!Validation.IsBlank(strH2Name.Trim()))
				{
					if(!Validation.ContainSpecialCharacters(strH2Name.Trim(),"Y"))
					{
						strMessage = "Second Holder Name " + strH2Name.Trim() + " contains invalid characters";
						return false;
					}
					if(Validation.IsNumeric(strH2Name.Trim()))
					{
						strMessage = "Second Holder Name " + strH2Name.Trim() + " should not contains numeric characters" ;
						return false;
					}
				if(strH2Name.Length>150)
				{
					strMessage  ="Second Holder Name contains more than 150 characters";	
					return false;
				}
				
					if(Validation.IsBlank(strH2PAN.Trim()))
					{
						strMessage = "Please enter Second holder's PAN no";
						return false;
					}
				}
				else if(Validation.IsBlank(strH2Name.Trim()) && strH2PAN.Trim() != "")
				{
					strMessage = "Please enter 2nd Holder Name";
					return false;
				}
				// A second-holder PAN brings in the same 10-character and alphanumeric rules, plus
				// a required, valid, past date of birth.
				if(strH2PAN!="")
				{
					if(strH2PAN.Length != 10)
					{
						strMessage = "Second holder's PAN No " + strH2PAN.Trim() + " should be of 10 characters";
						return false;
					}
					if(!Validation.ContainSpecialCharacters(strH2PAN.Trim(),""))
					{
						strMessage = "Second holder's PAN No " + strH2PAN.Trim() + " contains invalid characters";
						return false;
					}
					if(!Validation.IsAlphaAndNumeric(strH2PAN.Trim()))
					{
						strMessage = "Second holder's PAN No " + strH2PAN.Trim() + " is not alphanumeric";
						return false;
					}
					if(Validation.IsBlank(strH2DOB.Trim()))
					{
						strMessage =		"Second Holder's Date Of Birth cannot be left blank.";
						return false;
					}
					if(!Validation.IsDate(strH2DOB.Trim()))
					{
						strMessage =		"Second Holder's Date Of Birth is not in DD/MM/YYYY format";
						return false;
					}
					if(!Validation.IsLessThanCurrentDate(strH2DOB.Trim()))
					{
						strMessage =		"Second Holder's Date Of Birth cannot be greater than current date";
						return false;
					}
				}

				// The third holder follows the same name, PAN and date of birth rules as the
				// second holder.
				if(!Validation.IsBlank(strH3Name.Trim()))
				{
					if(!Validation.ContainSpecialCharacters(strH3Name.Trim(),"Y"))
					{
						strMessage = "Third Holder Name " + strH3Name.Trim() + " contains invalid characters";
						return false;
					}
					if(Validation.IsNumeric(strH3Name.Trim()))
					{
						strMessage = "Third Holder Name " + strH3Name.Trim() + " should not contains numeric characters";
						return false;
					}
					if(strH3Name.Length>150)
					{
						strMessage  ="Third Holder Name contains more than 150 characters";	
						return false;
					}

					if(Validation.IsBlank(strH3PAN.Trim()))
					{
						strMessage = "Please enter Third holder's PAN no";
						return false;
					}
				}
				else if(Validation.IsBlank(strH3Name.Trim()) && strH3PAN.Trim() != "")
				{
					strMessage = "Please enter 3rd Holder Name";
					return false;
				}
				if(strH3PAN!="")
				{
					if(strH3PAN.Length != 10)
					{
						strMessage = "Third holder's PAN No " + strH3PAN.Trim() + " should be of 10 characters";
						return false;
					}
					if(!Validation.ContainSpecialCharacters(strH3PAN.Trim(),""))
					{
						strMessage = "Third holder's PAN No " + strH3PAN.Trim() + " contains invalid characters";
						return false;
					}
					if(!Validation.IsAlphaAndNumeric(strH3PAN.Trim()))
					{
						strMessage = "Third holder's PAN No " + strH3PAN.Trim() + " is not alphanumeric";
						return false;
					}
					if(Validation.IsBlank(strH3DOB.Trim()))
					{
						strMessage =		"Third Holder's Date Of Birth cannot be left blank.";
						return false;
					}
					if(!Validation.IsDate(strH3DOB.Trim()))
					{
						strMessage =		"Third Holder's Date Of Birth is not in DD/MM/YYYY format";
						return false;
					}
					if(!Validation.IsLessThanCurrentDate(strH3DOB.Trim()))
					{
						strMessage =		"Third Holder's Date Of Birth cannot be greater than current date";
						return false;
					}
				}            
			
				// The three holders' PANs must be pairwise distinct. Empty PANs are never
				// compared, so two absent joint holders do not clash.
				if(strH1PAN.Trim()!="")
				{
					if (strH1PAN.Trim()==strH2PAN.Trim() && strH2PAN !="")
					{
						strMessage = "PAN Nos. for First Holder("+ strH1PAN.Trim()+") & Second Holder("+strH2PAN.Trim()+") cannot be same  ";
						return false;
					}
					if (strH1PAN.Trim()==strH3PAN.Trim() && strH3PAN !="")
					{
						strMessage = "PAN Nos. for First Holder("+ strH1PAN.Trim()+") & Third Holder("+strH3PAN.Trim()+") cannot be same  ";
						return false;
					}
				}

				if (strH2PAN.Trim()!="")
				{
					if (strH2PAN.Trim()==strH3PAN.Trim() && strH3PAN !="")
					{
						strMessage = "PAN Nos. for Second Holder("+strH2PAN.Trim()+") & Third Holder("+strH3PAN.Trim()+") cannot be same  ";
						return false;
					}
				}

				// new validations in DP Upload
				
				if(string.IsNullOrEmpty(strStatus.Trim()))
				{
					// Status must be "0" or "1"; ParseDPUpload has already mapped I/A to these.
					strMessage = "For DP Id '" + strDPID + "': Status is not provided." ;
					return false;
				}

				if(strStatus.Trim() != "0" && strStatus.Trim() != "1")
				{
					strMessage = "For DP Id '" + strDPID + "': Invalid Status '" + strStatus.Trim() + "'." ;
					return false;
				}

				// Y, N, YES and NO are accepted in any case; anything else, including blank,
				// fails.
				if(strDefaultDP.ToUpper().Trim() != "Y" && strDefaultDP.ToUpper().Trim() != "N" &&
					strDefaultDP.ToUpper().Trim() != "NO" && strDefaultDP.ToUpper().Trim() != "YES" )
				{
					strMessage = "Default DP does not have valid values Y/N";
					return false;
				}

				// This is to check the default DP from the exisiting entries of the clients' DP accounts
				int intExchg = 0;
				// Same exchange mapping as in ParseDPUpload; unknown text gives 0.
				if(strExchange.ToUpper().Trim() == "NSE")
					intExchg = 1;
				else if(strExchange.ToUpper().Trim() == "BSE")
					intExchg = 2;
				else if(strExchange.ToUpper().Trim() == "BOTH" || 
					strExchange.ToUpper().Trim() == "NSE & BSE" ||
					strExchange.ToUpper().Trim() == "NSE AND BSE" ||
					strExchange.ToUpper().Trim() == "BSE & NSE" ||
					strExchange.ToUpper().Trim() == "BSE AND NSE" )
					intExchg = 3;

				// This rewrites only the local copy. The caller still passes its own upper-cased
				// value, such as "YES", to the stored procedure.
				if(strDefaultDP.ToUpper().Trim() == "YES")
					strDefaultDP = "Y";
				else if (strDefaultDP.ToUpper().Trim() == "NO")
					strDefaultDP = "N";

				// Only a row marked as the default consults existing default entries. A
				// non-default row skips this lookup.
				if(strDefaultDP.ToUpper().Trim() == "Y")
				{
					if(!CheckDefaultDP(strClientID.Trim() , intExchg , strDefaultDP.ToUpper().Trim()))
					{
						strMessage = "Default DP already exists for this Client Id '" + strClientID.Trim() + "'";
						return false;
					}
				}
			}
			catch(Exception ex)
			{
				// An exception ends validation as a failure. strMessage may then be empty, so the
				// row is logged without a reason.
				LogWriter.WriteLog("DPUploadCSV.cs","ValidateDP",ex.Message);
				return false;
			}
			return true;
		}
		/// <summary>
		/// Returns true without checking anything unless Utils.IsMinor reports the first holder,
		/// from the date part before the first space, as a minor. For a minor, all three guardian
		/// fields blank gives one combined message. Otherwise name, PAN and date of birth are
		/// checked in turn with the same rules as a holder, and the guardian must not be a minor.
		/// </summary>
		private bool GuardianValidation(string strH1DOB , string strGuardian_Name,   string strGuardian_PAN, string strGuardian_DOB ,  out string strMsg)
		{
			strMsg="";
			try
			{
				if(Utils.IsMinor(strH1DOB.Split(' ')[0].Trim()))
				{
					if(Validation.IsBlank(strGuardian_Name.Trim()) && Validation.IsBlank(strGuardian_PAN.Trim()) && Validation.IsBlank(strGuardian_DOB.Trim()) )					
					{
						strMsg = "Please enter Guardian's Details, since First Holder is a minor ";
						return false;
					}

					// Validations for Guardian  : Name, PAN, DOB
					if(Validation.IsBlank(strGuardian_Name.Trim()))
					{
						strMsg = "Please enter Guardian's Name ";
						return false;
					}
					if(Validation.IsNumeric(strGuardian_Name.Trim()))
					{
						strMsg = "Guardian's Name " + strGuardian_Name.Trim() + " should not contains numeric characters";
						return false;
					}
					if(!Validation.ContainSpecialCharacters(strGuardian_Name.Trim(),"Y"))
					{
						strMsg = "Guardian's Name "+ strGuardian_Name.Trim() + " contains invalid characters";
						return false;
					}
					if(strGuardian_Name.Length>150)
					{
						strMsg  ="Guardian's Name contains more than 150 characters";	
						return false;
					}

					if(Validation.IsBlank(strGuardian_PAN.Trim()))
					{
						strMsg = "Please enter Guardian's PAN No";
						return false;
					}

					if(strGuardian_PAN!="")
					{
						if(strGuardian_PAN.Length != 10)
						{
							strMsg = "Guardian's PAN No " + strGuardian_PAN.Trim() + " should be of 10 characters" ;
							return false;
						}
						if(!Validation.ContainSpecialCharacters(strGuardian_PAN.Trim() , ""))
						{
							strMsg = "Guardian's PAN No " + strGuardian_PAN.Trim() + " contains invalid characters";
							return false;
						}
						if(!Validation.IsAlphaAndNumeric(strGuardian_PAN.Trim()))
						{
							strMsg = "Guardian's PAN No " + strGuardian_PAN.Trim() + " is not alphanumeric";
							return false;
						}
					}

					if(Validation.IsBlank(strGuardian_DOB.Trim()))
					{
						strMsg =		"Guardian's Date Of Birth cannot be left blank.";
						return false;
					}

					if(!Validation.IsDate(strGuardian_DOB.Trim()))
					{
						strMsg =	    "Guardian's Date Of Birth is not in DD/MM/YYYY format";
						return false;
					}

					// Only the date part before the first space is compared with today, matching
					// the IsMinor calls.
					if(!Validation.IsLessThanCurrentDate(strGuardian_DOB.Split(' ')[0].Trim()))
					{
						strMsg =		"Guardian's Date Of Birth cannot be greater than current date";
						return false;
					}
					
					if(Utils.IsMinor(strGuardian_DOB.Split(' ')[0].Trim()))
					{
						strMsg = "Guardian can not be a minor.";
						return false;
					}
				}
			}
			catch(Exception ex)
			{
				LogWriter.WriteLog("DPUploadCSV.cs", "GuardianValidation", ex.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks if the record made is correct
		/// </summary>
		/// <returns>bool, false if client already exists</returns>
		public bool CheckExistingEntries(string strDPId , string strBenefId, int intExchgNo)
		{
			// Fetches entries for this DP id and beneficiary id on the given exchange. Rows with
			// another DP id are ignored, and an empty result returns true. Each matching row
			// overwrites the result, so the last one decides: rows (same id, exchange 1) then
			// (same id, exchange 3) with intExchgNo 1 end as true. An exception returns false,
			// which the caller reports as a duplicate.
			bool	bolCheck = true;
			DataTable dtExchange = new DataTable();
			try
			{				
				// A new DPMaster is assigned to the field on every call, using the stored
				// connection string.
				objDP = new DPMaster(strConnectionString);

				dtExchange = objDP.GetDPListExchangeWise("C",intExchgNo ,strDPId, "" , strBenefId);
				
				for(int intCnt=0; intCnt<dtExchange.Rows.Count; ++intCnt)
				{
					if(strDPId.Trim() != dtExchange.Rows[intCnt]["sDPId"].ToString().Trim())
						continue;
					else if(strDPId.Trim() == dtExchange.Rows[intCnt]["sDPId"].ToString().Trim()  && 
						intExchgNo == Convert.ToInt32(dtExchange.Rows[intCnt]["nExchangeNo"].ToString().Trim()))
						bolCheck = false;
					else
						bolCheck = true;

				}

				return bolCheck;			
			}			
			catch(Exception ex)
			{
				LogWriter.WriteLog("DPUploadCSV.cs","CheckExistingEntries",ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Checks if default DP exists in the system for the client
		/// </summary>
		/// <returns>bool, false if default DP already exists</returns>
		public bool CheckDefaultDP(string strUserId, int intExchgNo , string strDefaultDP)
		{
			// Looks up the client's existing default entries for the exchange. No rows means the
			// new row may become the default. Otherwise, for rows of the same user, the last one
			// decides: a Return value of -1, or the same exchange number with the same default
			// flag, gives false. An exception also returns false, which ValidateDP reports as an
			// existing default DP.
			bool	bolCheck = true;
			DataTable dtExchange =new DataTable();
			try
			{				
				// This local variable is a DPMaster and hides the DataFetcher field of the same
				// name. The fetcher that ParseDPUpload later closes is not affected.
				DPMaster df = new DPMaster(strConnectionString);
				// Convert.ToChar needs a one-character string. ValidateDP calls this only with
				// "Y", so 'Y' is passed.
				dtExchange = df.GetClientDefaultDPDetails(strUserId.Trim() , Convert.ToChar(strDefaultDP.ToUpper().Trim()), intExchgNo);

				// if no default DP found, return true, and insert it as default
				if(dtExchange.Rows.Count == 0)
					bolCheck = true;  //default check , means no DP found , so put dp as default
				else
				{
					for(int intCnt=0; intCnt<dtExchange.Rows.Count; ++intCnt)
					{
						if(strUserId.Trim() != dtExchange.Rows[intCnt]["sUserId"].ToString().Trim())
						{
							continue;						
						}
						else if(strUserId.Trim() == dtExchange.Rows[intCnt]["sUserId"].ToString().Trim())			
						{
							// A Return value of -1 in any matching row marks the default as
							// unavailable, regardless of its exchange.
							if(Convert.ToInt32(dtExchange.Rows[intCnt]["Return"].ToString().Trim()) == -1)
							{
								bolCheck = false;
							}
							else
							{
								// if a default DP exists in the same exchange, return false
								if(intExchgNo == Convert.ToInt32(dtExchange.Rows[intCnt]["sExchange"].ToString().Trim())  && 
									strDefaultDP == dtExchange.Rows[intCnt]["sDefault"].ToString().Trim())
									bolCheck = false;
								else
									bolCheck = true;
							}
						}
					}
				}

				return bolCheck;
			}			
			catch(Exception ex)
			{
				LogWriter.WriteLog("DPUploadCSV.cs","CheckDefaultDP",ex.Message);
				return false;
			}
		}
	}
}
