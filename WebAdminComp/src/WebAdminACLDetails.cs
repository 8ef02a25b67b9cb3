/*
 * Reads and updates per-user access-control strings and fetches user tables by building "Exec"
 * statements for stored procedures through DataFetcher. Each method runs one statement, closes the
 * connection in a finally block, logs failures with LogWriter and returns a fixed value in place
 * of the error. GetACLValue builds on GetACLDetails and reads the returned string as a row of
 * one-character flags, picked by position.
 */
using System;
using System.Data;
using GenericDBManipulation;
namespace WebAdminComp
{
	public class WebAdminACLDetails
	{
		/// <summary>
		/// Doubles single quotes so a value stays inside its quoted SQL literal; null passes
		/// through, and concatenating it gives an empty literal ''.
		/// </summary>
		private static string EscapeSql(string strValue)
		{
			return strValue == null ? null : strValue.Replace("'", "''");
		}

		public string GetACLDetails(string strConnString,string strUserId)
		{
			try
			{
				DataFetcher objAdoDb_Dll = new DataFetcher(strConnString); 
				DataSet objDataSet = null;
				string sqlString = "Exec stp_GetACLDetails '" + EscapeSql(strUserId) + "'";
				int iRetVal = 0;
				string strErrorMsg="";
				try
				{
					objDataSet=objAdoDb_Dll.ExecuteDataSet(sqlString,ref iRetVal , ref strErrorMsg);
				}
				finally
				{
					objAdoDb_Dll.CloseConnection();
				}
				if(iRetVal!=0)
				{
					LogWriter.WriteLog("WebAdminACLDetails.cs","GetACLDetails",strErrorMsg);
					// A nonzero status from the procedure gives "0", unlike the "" returned for no
					// rows or an exception; GetACLValue reads "0" as a single flag that is off.
					return "0";
				}
				else
				{
					string strAdminACLDetails="";
					if(objDataSet.Tables[0].Rows.Count>0)
					{
						DataTable objDataTable=objDataSet.Tables[0];
						DataRow objDataRow=objDataTable.Rows[0];
						// Only the first column of the first row is used; a DBNull value converts
						// to "".
						strAdminACLDetails = Convert.ToString(objDataRow[0]);
						
					}
					else
						strAdminACLDetails="";

					return strAdminACLDetails;
				}
			}
			catch(Exception e)
			{
				LogWriter.WriteLog("WebAdminACLDetails.cs","GetACLDetails",e.ToString());
				return "";
			}
			
		}

		public int UpdateACLDetails(string strConnString,string strUserId,string strACLDetails,string strModifiedBy)
		{
			try
			{
				DataFetcher objAdoDb_Dll = new DataFetcher(strConnString); 
				DataSet objDataSet = null;
				string sqlString = "Exec stp_UpdateACLDetails '" + EscapeSql(strUserId) + "', '" + EscapeSql(strACLDetails) + "', '" + EscapeSql(strModifiedBy) + "'";
				int iRetVal = 0;
				string strErrorMsg="";
				try
				{
					objDataSet=objAdoDb_Dll.ExecuteDataSet(sqlString,ref iRetVal , ref strErrorMsg);
				}
				finally
				{
					objAdoDb_Dll.CloseConnection();
				}
				if(iRetVal!=0)
				{
					LogWriter.WriteLog("WebAdminACLDetails.cs","UpdateACLDetails",strErrorMsg);
				}
				// The procedure's status is passed back unchanged, so 0 means success, while -1
				// below marks an exception.
				return iRetVal;
				
			}
			catch(Exception e)
			{
				LogWriter.WriteLog("WebAdminACLDetails.cs","UpdateACLDetails",e.ToString());
				return -1;
			}
			
		}

		public int GetACLValue(string strUserId,int iIndex,string strConnString)
		{
			string strACLDetails = GetACLDetails(strConnString,strUserId);
			
			try
			{
				// Example: for details "0110" and iIndex 2, Substring gives "1" and the method
				// returns 1; a negative index or one past the end throws, is logged, and gives 0.
				string strValue=strACLDetails.Substring(iIndex,1);
				if(strValue.Equals("1"))
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
			catch(Exception e)
			{
				LogWriter.WriteLog("WebAdminACLDetails.cs","GetACLValue",e.ToString());
				return 0;
			}
		}
		public static DataTable GetAdminUserList
				(string strConnString, string strAdminId)
		{
			try
			{
				int iRetVal=0;
				string strErrorMsg = string.Empty;
				string sqlStr = string.Empty;
				DataTable objDt_dt = new DataTable();
				DataFetcher DFObj = new DataFetcher(strConnString);

				// The fixed 'A' is passed as the procedure's second argument.
				sqlStr = "Exec stp_GetAllMappedUsers '" + EscapeSql(strAdminId) + "', 'A'";
				try
				{
					objDt_dt = DFObj.ExecuteTable(sqlStr, ref iRetVal, ref strErrorMsg, 0);
				}
				finally
				{
					if(DFObj != null && DFObj.IsConnected)
						DFObj.CloseConnection();
				}
				if(iRetVal != 0)
					LogWriter.WriteLog("WebAdminACLDetails.cs", "GetAdminUserList",
															strErrorMsg);
				// After a nonzero status the table is still returned once the error is logged;
				// null comes back only when an exception is thrown.
				return objDt_dt;
			}
			catch(Exception ex)
			{
				LogWriter.WriteLog("WebAdminACLDetails.cs", "GetAdminUserList", ex.Message);
				return null;
			}
		}

		public static DataTable GetUserDetails(string strConnString, string strUserId)
		{
			try
			{
				int iRetVal=0;
				string strErrorMsg = string.Empty;
				string sqlStr = string.Empty;
				DataTable objDt_dt = new DataTable();
				DataFetcher DFObj = new DataFetcher(strConnString);

				// The procedure's second argument is sent as an empty literal.
				sqlStr = "Exec stp_GetUserDetails '" + EscapeSql(strUserId) + "', '' ";
				try
				{
					objDt_dt = DFObj.ExecuteTable(sqlStr, ref iRetVal, ref strErrorMsg, 0);
				}
				finally
				{
					if(DFObj != null && DFObj.IsConnected)
						DFObj.CloseConnection();
				}
				if(iRetVal != 0)
					LogWriter.WriteLog("WebAdminACLDetails.cs", "GetUserDetails",
																	strErrorMsg);
				return objDt_dt;
			}
			catch(Exception e)
			{
				LogWriter.WriteLog("ADMIN/frmACLAllocation.aspx", "GetUserDetails",
																	e.ToString());
				return null;
			}
		}

	}
}
