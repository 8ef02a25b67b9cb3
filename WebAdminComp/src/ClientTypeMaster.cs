/*
 * Wraps the stored procedures for client type records: listing, inserting or updating, checking
 * before deletion, and verifying an id. Each method creates its own DataFetcher from the
 * connection string passed to the constructor. It builds an Exec statement by joining
 * quote-escaped arguments into the text, runs it, and closes the connection if it is still open.
 * Failures inside the query steps are written through LogWriter and returned as null or -1 instead
 * of being thrown, so callers must test the result.
 */
using System;
using System.Data;

namespace WebAdminComp
{
	/// <summary>
	/// Summary description for Client Type Master.
	/// </summary>
	public class ClientTypeMaster
	{
		/// <summary>
		/// Connection string that every DataFetcher in this class is built from.
		/// </summary>
		private string strConn;
		public ClientTypeMaster(string strConnectionString)
		{
			strConn=strConnectionString;
		}

		/// <summary>
		/// Doubles each single quote so a value placed between quotes in the Exec text stays one
		/// literal; for example O'Neil becomes O''Neil. Null passes through, and string
		/// concatenation turns it into an empty string.
		/// </summary>
		private static string EscapeSql(string strValue)
		{
			return strValue==null ? null : strValue.Replace("'", "''");
		}
		
		/// <summary>
		/// Id and name are trimmed before use, so a null for either throws inside the try and comes
		/// back as a logged null, not an exception.
		/// </summary>
		public DataTable GetClientTypeMaster(string strView, string strClientTypeId, string strClientTypeName)
		{
			GenericDBManipulation.DataFetcher	objDataFetcher=new GenericDBManipulation.DataFetcher(strConn);
			
			try
			{
				int intReturn=0;
				string strMsg=String.Empty;
				string strQuery=string.Empty;
				DataTable objDataTable=new DataTable();
								
				strQuery = "Exec stp_GetClientTypeList '"+EscapeSql(strView)+"', '"+EscapeSql(strClientTypeId.Trim())+"', '"+EscapeSql(strClientTypeName.Trim())+"'";
				
				// The inner finally closes the connection before the return code is checked, and
				// also when ExecuteTable throws; that exception then reaches the outer catch.
				try
				{
					objDataTable = objDataFetcher.ExecuteTable(strQuery,ref intReturn,ref strMsg,0);
				}
				finally
				{
					if (objDataFetcher!=null && objDataFetcher.IsConnected) objDataFetcher.CloseConnection();
				}

				// A table is returned only when the fetcher reports code 0; any other code logs
				// the fetcher's message and falls through to null.
				if (intReturn==0)
				{
					return objDataTable;
				}
				else
				{
					LogWriter.WriteLog("ClientTypeMaster.cs","strQuery", strMsg.Trim());
				}
				return null;
			}
			catch(Exception ex)
			{
				LogWriter.WriteLog("ClientTypeMaster.cs","GetClientTypeMaster",ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Id and name are upper-cased before they are sent. The result is the row count from
		/// ExecuteQuery. A nonzero fetcher code is only logged, so that count is still returned,
		/// while an exception gives -1.
		/// </summary>
		public int UpdateClientTypeMaster(string strClientTypeId, string strClientTypeName, string strBSECode, string strNSECode, string strEnteredBy, string strFlag, string strStatus)
		{
			GenericDBManipulation.DataFetcher	objDataFetcher= new GenericDBManipulation.DataFetcher(strConn);
			int intReturn=0;

			try
			{
				string strMsg="";
				string strQuery="";
				int nAffectedRows=0;
				
				strQuery = "Exec stp_InsertNewClientTypeDetails '"+EscapeSql(strClientTypeId.ToUpper())+"','"+EscapeSql(strClientTypeName.ToUpper())+"', '"+EscapeSql(strBSECode)+"', "
					+"'"+EscapeSql(strNSECode)+"','"+EscapeSql(strEnteredBy)+"','"+EscapeSql(strFlag)+"','"+EscapeSql(strStatus.Trim())+"'" ;
				
				nAffectedRows = Convert.ToInt32 (objDataFetcher.ExecuteQuery(strQuery,ref intReturn, ref strMsg));
							
				if (intReturn!=0)
				{
					LogWriter.WriteLog("ClientTypeMaster.cs","StrQuery",strMsg.Trim());
				}
				
				return nAffectedRows;
			}
			catch(Exception objException)
			{				
				LogWriter.WriteLog("ClientTypeMaster.cs","UpdateBranchMaster",objException.Message);
				return -1;
			}
			finally
			{
				if (objDataFetcher!=null && objDataFetcher.IsConnected) objDataFetcher.CloseConnection();
			}
		}
		
		public int DeleteFromIPOClientTypeMaster(string strClientTypeId, string  strEnteredBy)
		{			
			int		flgFlag		= -1;
			GenericDBManipulation.DataFetcher	objDataFetcher	= new GenericDBManipulation.DataFetcher(strConn);
			try
			{
				int intReturn=0;
				string strMsg="";
				string strQuery="";
				
				// The batch declares two output variables and runs the existence check with the
				// trimmed id, the ClientType check code, an empty string, the Delete action code,
				// the trimmed user and a trailing 1. It then selects @nReturn and @sOutPutMsg as
				// two separate result sets.
				strQuery="Declare @nReturn int Declare @sOutPutMsg varchar"
				+ " Exec stp_CheckClientTypeRecordExists '" + EscapeSql(strClientTypeId.Trim()) + "'," + (int)enumDataInUseChecks.ClientType
				+ ",''," + (int)enumAction.Delete + ",'"+ EscapeSql(strEnteredBy.Trim()) +"'"
				+ ",@nReturn output,@sOutPutMsg output,1  Select @nReturn  Select @sOutPutMsg";

				flgFlag = Convert.ToInt32(objDataFetcher.ExecuteScalar(strQuery,ref intReturn,ref strMsg));
							
				// A fetcher error overrides any value read and reports -1, the same result as an
				// exception.
				if (intReturn!=0)
				{
					LogWriter.WriteLog("ClientTypeMaster.cs","StrQuery ", strMsg.Trim());
					return -1;
				}
				
				return flgFlag;
			}
			catch(Exception objException)
			{
				objDataFetcher.CloseConnection();
				LogWriter.WriteLog("ClientTypeMaster.cs","DeleteFromIPOBranchMaster",objException.Message);
				return -1;
			}
			finally
			{
				if (objDataFetcher!=null && objDataFetcher.IsConnected) objDataFetcher.CloseConnection();
			}
		}


		/// <summary>
		/// Follows the same pattern as GetClientTypeMaster with stp_VerifyClientType and the
		/// trimmed id: a table on code 0, otherwise null.
		/// </summary>
		public DataTable VerifyClientType(string strClientTypeId)
		{
			GenericDBManipulation.DataFetcher	objDataFetcher=new GenericDBManipulation.DataFetcher(strConn);
			
			try
			{
				int intReturn=0;
				string strMsg=String.Empty;
				string strQuery=string.Empty;
				DataTable objDataTable=new DataTable();
								
				strQuery = "Exec stp_VerifyClientType '"+EscapeSql(strClientTypeId.Trim())+"'";
				
				try
				{
					objDataTable = objDataFetcher.ExecuteTable(strQuery,ref intReturn,ref strMsg,0);
				}
				finally
				{
					if (objDataFetcher!=null && objDataFetcher.IsConnected) objDataFetcher.CloseConnection();
				}

				if (intReturn==0)
				{
					return objDataTable;
				}
				else
				{
					LogWriter.WriteLog("ClientTypeMaster.cs","strQuery", strMsg.Trim());
				}
				return null;
			}
			catch(Exception ex)
			{
				LogWriter.WriteLog("ClientTypeMaster.cs","GetClientTypeMaster",ex.Message);
				return null;
			}
		}
	}
}
