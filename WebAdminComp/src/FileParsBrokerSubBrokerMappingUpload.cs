/*
 * Imports user-to-broker and user-to-sub-broker mappings from a CSV file, one stored procedure
 * call per accepted line, and lists the stored mappings. ParseData reads column positions from the
 * format data loaded by the ParserCSV base, using the node name set in the constructor. It skips
 * lines until it finds the header row, then validates each data row. Each row is sent to
 * stp_InsertUserMappingUploadDetails, and the procedure's return code is turned into a success or
 * a logged failure. Progress is kept in the inherited TotalRecords, SucessRecords and
 * FailedRecords counters, and every outcome is reported to the end-user log under TimeStamp.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;

namespace WebAdminComp
{
	/// <summary>
	/// Parser for Broker/SubBroker User Mapping Upload
	/// </summary>
	public class FileParsBrokerSubBrokerMappingUpload : ParserCSV
	{
		#region Variable Declaration
		/// <summary>
		/// A fresh fetcher is assigned here for each data row, so each insert opens and closes its
		/// own connection.
		/// </summary>
		GenericDBManipulation.DataFetcher	df;
		string		strConnectionString;
		/// <summary>
		/// Column positions keyed by field name (USERID, BROKERCODE, SUBBROKERCODE); the values are
		/// 1-based.
		/// </summary>
		Hashtable	htFileFormatData	=	null;
		Hashtable	htFileData			=	null;
		#endregion Variable Declaration

		#region Constructors
		/// <summary>
		/// The node name USERMAPPING chooses which section of the format file at strXMLPath
		/// supplies the column positions.
		/// </summary>
		public FileParsBrokerSubBrokerMappingUpload(string strConnString, string strFileName, string strXMLPath, string strTimeStamp)
		{
			strConnectionString=strConnString;
			FileName=strFileName;
			NodeName="USERMAPPING";
			AdminFileFormatName=strXMLPath;
			TimeStamp=strTimeStamp;
		}
		#endregion Constructors
		#region Methods
		/// <summary>
		/// Doubles single quotes so the value stays one quoted literal in the Exec text; null stays
		/// null.
		/// </summary>
		private static string EscapeSql(string strValue)
		{
			return strValue==null ? null : strValue.Replace("'", "''");
		}

		public void ParseData(string strEnteredBy)
		{
			StreamReader objReader = null;
			try
			{
				htFileFormatData	=	LoadFormatData();
				// The file must already exist; FileMode.Open throws otherwise, and the outer catch
				// logs that as "Import stopped".
				FileStream	objFileStream	=	new FileStream(FileName, FileMode.Open);
				objReader		=	new StreamReader(objFileStream);
				string strData;
				string[] strTerminalData=null;
				// blFlag is set once the full header row has been seen. blnIsFormatInMemeory marks
				// that the current line passed the header check.
				bool blFlag=false, blnIsFormatInMemeory=false;
				string strUserId=String.Empty; string strBrokerCode=String.Empty; string strSubBrokerCode=String.Empty;
				WrongFile=0;
				int intTemp=0;
				// Each line is either skipped, counted as failed, or validated and sent to the
				// database; nothing is reported as success before the stored procedure answers.
				while((strData=objReader.ReadLine())!=null)
				{
					// A blank line counts as failed but never adds to TotalRecords.
					if(strData=="")
					{
						FailedRecords++;
						LogWriter.WriteLogEndUser(TimeStamp, "Import Broker/SubBroker Mapping Upload", "All fields are blank in record. Import Failed", strEnteredBy);
						continue;
					}
					// If a line has fewer fields than a configured position, the indexing below
					// throws and the outer catch stops the whole import.
					strTerminalData=Utils.SplitCsv(strData);
					htFileData=new Hashtable();
					string strSubBroker3;
					
					//Check the CSV file with File Format
					strSubBroker3=strTerminalData[int.Parse(htFileFormatData["USERID"].ToString())-1].Trim();
					// Before the header has been found, only lines whose user id column reads
					// "UserId" go further. After the header, every line passes. With USERID mapped
					// to 2, the second field is compared.
					if(strSubBroker3!="UserId" && !(blnIsFormatInMemeory && blFlag))
					{
						blnIsFormatInMemeory=false;
						continue;
					}
					blnIsFormatInMemeory=true;

					if(blnIsFormatInMemeory==true)
					{
						// USER ID
						intTemp=int.Parse(htFileFormatData["USERID"].ToString());
						strUserId=strTerminalData[intTemp-1].Trim();
						strUserId=Utils.ReplaceApostrophe(strUserId);
						// Broker Code
						intTemp=int.Parse(htFileFormatData["BROKERCODE"].ToString());
						strBrokerCode=strTerminalData[intTemp-1];
						strBrokerCode=Utils.ReplaceApostrophe(strBrokerCode);
						
						// Sub Broker Code
						intTemp=int.Parse(htFileFormatData["SUBBROKERCODE"].ToString());
						strSubBrokerCode=strTerminalData[intTemp-1].Trim();
						strSubBrokerCode=Utils.ReplaceApostrophe(strSubBrokerCode);


						// A line counts as the header only when all three columns carry their
						// header labels. If only the user id column matches, nothing is imported
						// and the next line faces the check again.
						if(strUserId.Trim()=="UserId" && strBrokerCode.Trim()=="BrokerCode" && strSubBrokerCode.Trim()=="SubBrokerCode")
							blFlag=true;
						else if(blFlag==true)
						{
							// Values are upper-cased only after the header test, so the header
							// comparison uses the file's own letter case.
							TotalRecords++;
							strUserId=strUserId.ToUpper();
							strBrokerCode=strBrokerCode.ToUpper();
							strSubBrokerCode=strSubBrokerCode.ToUpper();

							// Checks run in a fixed order (user id blank, user id characters,
							// broker blank, broker characters), and only the first failure is
							// reported for a line.
							if(strUserId.Trim()=="")  
							{
								
								FailedRecords++;
								LogWriter.WriteLogEndUser(TimeStamp, "Import Broker/SubBroker Mapping Upload", "User Id  is not Provided.Import Failed", strEnteredBy);
							}                
							else if(!Validation.ContainSpecialCharacters(strUserId.Trim(),"Y"))
							{							
								FailedRecords++;
								LogWriter.WriteLogEndUser(TimeStamp, "Import Broker/SubBroker Mapping Upload", "User Id "+strUserId+" contains Special Characters.Import Failed", strEnteredBy);
							
							}
							else if(strBrokerCode.Trim()=="")
							{
								FailedRecords++;   
								LogWriter.WriteLogEndUser(TimeStamp, "Import Broker/SubBroker Mapping Upload", "For User Id "+strUserId+": Broker Code is not Provided.Import Failed", strEnteredBy);
							}                 
							else if(!Validation.ContainSpecialCharacters(strBrokerCode.Trim(),"Y"))
							{
								FailedRecords++;
								LogWriter.WriteLogEndUser(TimeStamp, "Import Broker/SubBroker Mapping Upload", "For User Id "+strUserId+": Broker Code "+strBrokerCode.Trim()+" contains Special Characters.Import Failed", strEnteredBy);	
							
							}
							else
							{
								// The sub-broker code is optional; it is checked for characters
								// only when it is not blank.
								if (!strSubBrokerCode.Trim().Equals(""))
								{
									if(!Validation.ContainSpecialCharacters(strSubBrokerCode,"Y"))
									{
										FailedRecords++;
										LogWriter.WriteLogEndUser(TimeStamp, "Import Broker/SubBroker Mapping Upload", "For User Id "+strUserId+": Sub Broker Code "+strSubBrokerCode.Trim()+" contains Special Characters.Import Failed", strEnteredBy);
										// continue skips the database call for this line; the
										// failure has already been counted.
										continue;
							
									}
								}

								int nReturn=0,nReturnFromSp=0;
								string strMsgString="";
								string strErrorMsg=string.Empty;
							
								string strStoredProc=string.Empty;
							
								// The three codes have already been through
								// Utils.ReplaceApostrophe; only the entered-by value is escaped
								// here.
								strStoredProc="Exec stp_InsertUserMappingUploadDetails '"+strUserId+"', '"+strBrokerCode+"', '"+strSubBrokerCode+"', '"+EscapeSql(strEnteredBy)+"'";

								df=new GenericDBManipulation.DataFetcher(strConnectionString);

								// The connection is closed even if ExecuteScalar throws, and that
								// exception then ends the import through the outer catch.
								try
								{
									nReturnFromSp = Convert.ToInt32(df.ExecuteScalar(strStoredProc,ref nReturn,ref strMsgString));
								}
								finally
								{
									if (df!=null && df.IsConnected) df.CloseConnection();
								}

								// With fetcher code 0, the procedure's scalar decides the outcome.
								// Codes 1, 2, 22, 3, 5 and 33 each count as failures with their
								// own message, and any other value counts as a success.
								if(nReturn==0)
								{								
									if(nReturnFromSp==1)
									{
										FailedRecords++;
										LogWriter.WriteLogEndUser(TimeStamp, "Import Broker/SubBroker Mapping Upload", "User Id "+strUserId+" does not exist in the System", strEnteredBy);
										LogWriter.WriteLog("FileParsBrokerSubBrokerMappingUpload.cs", "stp_InsertUserMappingDetails", strErrorMsg);
									}
									else if(nReturnFromSp==2)
									{
										FailedRecords++;
										LogWriter.WriteLogEndUser(TimeStamp, "Import Broker/SubBroker Mapping Upload", "For User Id "+strUserId+": Broker Code "+strBrokerCode.Trim()+" does not exist in the System.", strEnteredBy);
										LogWriter.WriteLog("FileParsBrokerSubBrokerMappingUpload.cs", "stp_InsertUserMappingDetails", strErrorMsg);
									}
									else if(nReturnFromSp==22)
									{
										FailedRecords++;
										LogWriter.WriteLogEndUser(TimeStamp, "Import Broker/SubBroker Mapping Upload", "For User Id "+strUserId+": "+strBrokerCode.Trim()+" is not stored as Broker Code in the System.", strEnteredBy);
										LogWriter.WriteLog("FileParsBrokerSubBrokerMappingUpload.cs", "stp_InsertUserMappingDetails", strErrorMsg);
									}
									else if (nReturnFromSp==3)
									{
										FailedRecords++;
										LogWriter.WriteLogEndUser(TimeStamp, "Import Broker/SubBroker Mapping Upload", "For User Id "+strUserId+": Sub broker Code "+strSubBrokerCode.Trim()+" does not exist in the System.", strEnteredBy);
										LogWriter.WriteLog("FileParsBrokerSubBrokerMappingUpload.cs", "stp_InsertUserMappingDetails", strErrorMsg);
									}
									else if(nReturnFromSp==5)
									{
										FailedRecords++;
										LogWriter.WriteLogEndUser(TimeStamp, "Import Broker/SubBroker Mapping Upload", "For User Id "+strUserId+": "+strSubBrokerCode.Trim()+" is not stored as Sub broker Code in the System.", strEnteredBy);
										LogWriter.WriteLog("FileParsBrokerSubBrokerMappingUpload.cs", "stp_InsertUserMappingDetails", strErrorMsg);
									}
									else if(nReturnFromSp==33)
									{
										FailedRecords++;
										LogWriter.WriteLogEndUser(TimeStamp, "Import Broker/SubBroker Mapping Upload", "For User Id "+strUserId+": "+strSubBrokerCode.Trim()+" Sub broker is not mapped to a Broker", strEnteredBy);
										LogWriter.WriteLog("FileParsBrokerSubBrokerMappingUpload.cs", "stp_InsertUserMappingDetails", strErrorMsg);
									}
									else
									{									                   
										SucessRecords=SucessRecords+1;
									}
								}
								else
								{
									// A nonzero fetcher code counts the line as failed and logs
									// the fetcher's message.
									FailedRecords++;
									LogWriter.WriteLogEndUser(TimeStamp, "Import Broker/SubBroker Mapping Upload", "For User Id "+strUserId+": Import Failed", strEnteredBy);
									LogWriter.WriteLog("FileParsBrokerSubBrokerMappingUpload.cs", "stp_InsertUserMappingDetails", strMsgString);
								}
							}

						}
					}
				}
				// No data row reached validation: either the header was never found or no rows
				// followed it.
				if(TotalRecords==0)
				{
					LogWriter.WriteLogEndUser(TimeStamp, "Import Broker/SubBroker Mapping Upload", "The file you are trying to import may not belong to User Mapping, or it does not contain any record. Import Failed.", strEnteredBy);
					objReader.Close();
					return;
				}
				objReader.Close();
			}
			catch(Exception e)
			{
				LogWriter.WriteLog("FileParsBrokerSubBrokerMappingUpload.cs","ParseData",e.Message);
				LogWriter.WriteLogEndUser(TimeStamp, "Import Broker/SubBroker Mapping Upload", "Import stopped: " + e.Message, strEnteredBy);
			}
			finally
			{
				if(objReader!=null)
					objReader.Close();
			}
		}

		/// <summary>
		/// Returns the DataSet from stp_GetUserMappingList when the fetcher reports code 0;
		/// otherwise it logs and returns null. The connection is closed before the check.
		/// </summary>
		public DataSet GetUserMappingList()
		{
			GenericDBManipulation.DataFetcher	objDataFetcher=new GenericDBManipulation.DataFetcher(strConnectionString);
			
			try
			{
				int intReturn=0;
				string strMsg=String.Empty;
				string strQuery=string.Empty;
				DataSet objDataSet=new DataSet();

				strQuery = "Exec stp_GetUserMappingList ";

				try
				{
					objDataSet = objDataFetcher.ExecuteDataSet(strQuery,ref intReturn,ref strMsg);
				}
				finally
				{
					if (objDataFetcher!=null && objDataFetcher.IsConnected) objDataFetcher.CloseConnection();
				}

				if (intReturn==0)
				{
					return objDataSet;
				}
				else
				{
					LogWriter.WriteLog("FileParsBrokerSubBrokerMappingUpload.cs","strQuery", strMsg.Trim());
				}
				return null;
			}
			catch(Exception ex)
			{
				LogWriter.WriteLog("FileParsBrokerSubBrokerMappingUpload.cs","GetUserMappingList",ex.Message);
				return null;
			}
		}
		#endregion Methods
	}
}
