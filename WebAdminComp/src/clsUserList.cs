/*
 * Runs stored procedures that list, read, insert, update and delete web admin users and their
 * personal, contact, bank, IPO and mapping data. Each static method builds an Exec statement by
 * joining its arguments into quoted literals after passing string values through EscapeSql. It
 * runs that statement on a new DataFetcher made from the connection string and closes the
 * connection before comparing the result code with MessageDefinitions.SUCCESS. Exceptions from the
 * database calls are caught and written through LogWriter. Failure shows in the return value: null
 * or a leftover table for reads, the error code or FAILURE for writes, and "N" or "-1" for string
 * results. GetMasterDetails, GetMappedUsers and GetRetailUsers can instead send the same statement
 * through GenericDBWrapper when the DBMethod argument selects WebService.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using GenericDBManipulation;

namespace WebAdminComp
{
	/// <summary>
	/// Has only static methods and no fields. Calls share no state, and each one opens and closes
	/// its own DataFetcher.
	/// </summary>
	public class clsUserList
	{
		/// <summary>
		/// Short form that takes the direct DataFetcher path with no user id and a default source
		/// tag.
		/// </summary>
		public static DataTable GetMasterDetails(string strConnection, string strSTPName)
		{
            return GetMasterDetails(strConnection, strSTPName, (int)DBMethod.Normal, "", "-WebAdminComp-clsUserList.cs-GetMasterDetails");            
		}
        /// <summary>
        /// Runs the procedure named by strSTPName with no arguments and returns its first result
        /// table. strSTPName is put after "Exec " as it stands, without going through EscapeSql. It
        /// returns the table on success. It returns null when the DataFetcher code is not SUCCESS
        /// or the web service gives no DataSet. It returns the empty table made at the start when
        /// an exception is caught before a table is assigned, or when intDBMethod matches neither
        /// case.
        /// </summary>
        public static DataTable GetMasterDetails(string strConnection, string strSTPName, int intDBMethod, string strUserId, string strSource)
        {
            DataTable dtRes = new DataTable();

            try
            {
                // Built before the switch so both paths send the same text, e.g. strSTPName
                // "stp_X" gives "Exec stp_X".
                string strQuery = "Exec " + strSTPName;

                int intRes = 0;
                string strErrMsg = "";

                switch (intDBMethod)
                {
                    case (int)DBMethod.Normal:
                        DataFetcher dfData = new DataFetcher(strConnection);
                        // intRes and strErrMsg come back by reference and carry the outcome. The
                        // trailing 0 is passed to ExecuteTable as it stands.
                        dtRes = dfData.ExecuteTable(strQuery, ref intRes, ref strErrMsg, 0);
                        // Closed before the code is checked, so the connection is released whether
                        // the procedure succeeded or reported an error.
                        dfData.CloseConnection();

                        if (intRes != (int)MessageDefinitions.SUCCESS)
                        {
                            LogWriter.WriteLog("clsUserList.cs", "GetMasterDetails", strErrMsg.Trim());
                            // Null here, rather than the empty table, is how callers learn that
                            // the procedure reported an error.
                            dtRes = null;
                        }
                       break;

                    case (int)DBMethod.WebService:
                        GenericDBWrapper objDBWrapper = new GenericDBWrapper(strConnection);
                        DataSet Dset = new DataSet(); 
                        // The wrapper gets the user id, the WEBADMIN connection from
                        // get_WEBADMINCon and a source tag. The tag appends this class and method
                        // to strSource, so a strSource of "-Page" yields
                        // "-Page-WebAdminComp-clsUserList.cs-GetMasterDetails". The DataSet made
                        // on the line above is replaced by this result.
                        Dset = objDBWrapper.ExecuteDataTable(strUserId, objDBWrapper.get_WEBADMINCon(), strQuery, 0, strSource + "-WebAdminComp-clsUserList.cs-GetMasterDetails");
                        if (Dset == null)
                        {
                            LogWriter.WriteLog("clsUserList.cs", "GetMasterDetails", "Web Service returns null");
                            // Returns at once, so the outer return is not reached on this path.
                            return null;
                        }
                        // Only the first table is used. A DataSet with no tables throws here, and
                        // the catch logs it and returns the empty table from the start.
                        dtRes = Dset.Tables[0];

                        break;


                }

            }
            catch (Exception e)
            {
                // Logs and falls through, so dtRes keeps what it last held, which is usually the
                // empty table from the start.
                LogWriter.WriteLog("clsUserList.cs", "GetMasterDetails", e.ToString().Trim());
            }

            return dtRes;

        }

		/// <summary>
		/// Lists users matching the filter values through stp_GetUserList. It passes six quoted
		/// strings in the order view, first name, last name, user id, group id, entered-by. The
		/// names, user id and group id are trimmed, but strView and strEnteredBy are not. A null
		/// first name, last name, user id or group id makes Trim throw, and the catch logs it and
		/// returns the empty table.
		/// </summary>
		public static DataTable GetUserList(string strConnection, 
			string strView, 
			string strFName, 
			string strLName, 
			string strUserId,
			string strGroupId,
			string strEnteredBy)
		{
			DataTable dtRes = new DataTable();

			try
			{			             
				string strQuery = "";

				int intRes = 0;
				string strErrMsg = "";
				
				DataFetcher dfData = new DataFetcher(strConnection);
				
				// Each value is wrapped in single quotes with any inner quote doubled, so a last
				// name O'Neil is sent as 'O''Neil'.
				strQuery = "Exec stp_GetUserList '" 
							+ EscapeSql(strView) + "', '" 
							+ EscapeSql(strFName.Trim()) + "', " 
							+ "'" + EscapeSql(strLName.Trim()) + "', '" 
							+ EscapeSql(strUserId.Trim()) + "', " 
							+ "'" + EscapeSql(strGroupId.Trim()) + "', '" 
							+ EscapeSql(strEnteredBy) + "' ";

				// Returns the first result table; the trailing 0 goes to ExecuteTable as it
				// stands.
				dtRes = dfData.ExecuteTable(strQuery, ref intRes, ref strErrMsg, 0);
				dfData.CloseConnection();

				if(intRes != (int)MessageDefinitions.SUCCESS)
				{
					LogWriter.WriteLog("clsUserList.cs", "GetUserList", strErrMsg.Trim());
					// Null marks a reported error; the catch below leaves the empty table instead.
					dtRes = null;
				}
			}
			catch(Exception e)
			{
				LogWriter.WriteLog("clsUserList.cs", "GetUserList", e.ToString().Trim());
			}            
			
			return dtRes;
		}

		/// <summary>
		/// Reads the rows stp_GetIPOMapping returns for one trimmed user id. It returns null on a
		/// reported error and the empty table when an exception is caught before assignment.
		/// </summary>
		public static DataTable GetIPODetails(string strConnection, string strUserId)
		{
			DataTable dtRes = new DataTable();

			try
			{			             
				string strQuery = "";
				int intRes = 0;
				string strErrMsg = "";
				
				DataFetcher dfData = new DataFetcher(strConnection);
				// Trim runs before EscapeSql, so surrounding spaces never reach the procedure and
				// a null user id throws into the catch.
				strQuery = "Exec stp_GetIPOMapping '" + EscapeSql(strUserId.Trim()) + "'";				
				dtRes = dfData.ExecuteTable(strQuery, ref intRes, ref strErrMsg, 0);
				dfData.CloseConnection();

				if(intRes != (int)MessageDefinitions.SUCCESS)
				{
					LogWriter.WriteLog("clsUserList.cs", "GetIPODetails", strErrMsg.Trim());
					dtRes = null;
				}
			}
			catch(Exception e)
			{
				LogWriter.WriteLog("clsUserList.cs", "GetIPODetails", e.ToString().Trim());
			}            
			
			return dtRes;
		}
		/// <summary>
		/// Passes the trimmed user id and group id, in that order, to stp_GetUserDetails and
		/// returns its table, or null on a reported error. GetGroupId calls the same procedure with
		/// the user id alone.
		/// </summary>
		public static DataTable GetUserDetails(string strConnection, string strUserId, string strGroupId)
		{
			DataTable dtRes = new DataTable();

			try
			{			             
				string strQuery = "";
				int intRes = 0;
				string strErrMsg = "";
				
				DataFetcher dfData = new DataFetcher(strConnection);
				
				strQuery = "Exec stp_GetUserDetails '" 
					+ EscapeSql(strUserId.Trim()) 
					+ "', '" + EscapeSql(strGroupId.Trim()) + "'";
				
				dtRes = dfData.ExecuteTable(strQuery, ref intRes, ref strErrMsg, 0);
				dfData.CloseConnection();

				if(intRes != (int)MessageDefinitions.SUCCESS)
				{
					LogWriter.WriteLog("clsUserList.cs", "GetUserDetails", strErrMsg.Trim());
					dtRes = null;
				}
			}
			catch(Exception e)
			{
				LogWriter.WriteLog("clsUserList.cs", "GetUserDetails", e.ToString().Trim());
			}            
			
			return dtRes;
		}
		
		/// <summary>
		/// Same pattern with stp_GetUserDetailsforResetPwd, which takes the trimmed user id as its
		/// only argument.
		/// </summary>
		public static DataTable GetUserDetailsPwd(string strConnection, string strUserId)
		{
			DataTable dtRes = new DataTable();

			try
			{			             
				string strQuery = "";
				int intRes = 0;
				string strErrMsg = "";
				
				DataFetcher dfData = new DataFetcher(strConnection);
				
				strQuery = "Exec stp_GetUserDetailsforResetPwd '" 
					+ EscapeSql(strUserId.Trim()) 
					+ "'";
				
				dtRes = dfData.ExecuteTable(strQuery, ref intRes, ref strErrMsg, 0);
				dfData.CloseConnection();

				if(intRes != (int)MessageDefinitions.SUCCESS)
				{
					LogWriter.WriteLog("clsUserList.cs", "GetUserDetailsPwd", strErrMsg.Trim());
					dtRes = null;
				}
			}
			catch(Exception e)
			{
				LogWriter.WriteLog("clsUserList.cs", "GetUserDetailsPwd", e.ToString().Trim());
			}            
			
			return dtRes;
		}

		/// <summary>
		/// Reads extra contact rows for a trimmed user id from stp_GetAdditionalContactDetails. It
		/// returns null on a reported error and the empty table when an exception comes before
		/// assignment.
		/// </summary>
		public static DataTable GetAdditionalContactDetails(string strConnection, string strUserId)
		{
			DataTable dtRes = new DataTable();
			
			try
			{			             
				string strQuery = "";
				int intRes = 0;
				string strErrMsg = "";
				
				DataFetcher dfData = new DataFetcher(strConnection);
				
				strQuery = "Exec stp_GetAdditionalContactDetails '" 
					+ EscapeSql(strUserId.Trim()) 
					+ "'";

				dtRes = dfData.ExecuteTable(strQuery, ref intRes, ref strErrMsg, 0);
				dfData.CloseConnection();

				if(intRes != (int)MessageDefinitions.SUCCESS)
				{
					LogWriter.WriteLog("clsUserList.cs", "GetUserDetails", strErrMsg.Trim());
					dtRes = null;
				}
			}
			catch(Exception e)
			{
				LogWriter.WriteLog("clsUserList.cs", "GetUserDetails", e.ToString().Trim());
			}            
			
			return dtRes;
		}

		/// <summary>
		/// Reads bank rows keyed by an applicant id rather than a user id. The id is trimmed and
		/// quoted for stp_GetUserBankDetails.
		/// </summary>
		public static DataTable GetUserBankDetails(string strConnection, string strApplicantID)
		{
			DataTable dtRes = new DataTable();

			try
			{			             
				string strQuery = "";
				int intRes = 0;
				string strErrMsg = "";
				
				DataFetcher dfData = new DataFetcher(strConnection);
				strQuery = "Exec stp_GetUserBankDetails '" + EscapeSql(strApplicantID.Trim()) + "'";
				dtRes = dfData.ExecuteTable(strQuery, ref intRes, ref strErrMsg, 0);
				dfData.CloseConnection();

				if(intRes != (int)MessageDefinitions.SUCCESS)
				{
					LogWriter.WriteLog("clsUserList.cs", "GetUserBankDetails", strErrMsg.Trim());
					dtRes = null;
				}
			}
			catch(Exception e)
			{
				LogWriter.WriteLog("clsUserList.cs", "GetUserBankDetails", e.ToString().Trim());
			}            
			
			return dtRes;
		}
        

        /// <summary>
        /// Builds a call to stp_ModifyPersonalDetails with thirteen arguments. The fifth and ninth
        /// are fixed empty literals ('') placed after the last name and after occupation, and
        /// intCategory is the only bare number. Strings are not trimmed here. The result is the
        /// code ExecuteQuery sets, or FAILURE when an exception is caught.
        /// </summary>
        public static int InsertPersonalDetails(string strConnection, 
            string strUserId, 
            string strApplicantId,
            string strFName, 
            string strLName,             
            string strPANNo, 
            string strDOB,             
            string strOccupation,             
            int intCategory, 
            string strSubBrokerCode,
            string strFHName,
            string strEnteredBy)
		{
			int intRes = 0;

			try
			{			             
				string strQuery = "";
				string strErrMsg = "";
				
				DataFetcher dfData = new DataFetcher(strConnection);
				// With intCategory 2 the statement ends with '', 2, 'code', 'name','user'. The
				// category has no quotes, and strDOB is sent as text in whatever form the caller
				// gives.
				strQuery = "Exec stp_ModifyPersonalDetails '" 
					+ EscapeSql(strUserId) + "', '" 
					+ EscapeSql(strApplicantId) + "', '" 
					+ EscapeSql(strFName) + "', " 
					+ "'" + EscapeSql(strLName) + "', '', '" 
					+ EscapeSql(strPANNo) + "', '" 
					+ EscapeSql(strDOB) + "', '" 
					+ EscapeSql(strOccupation) + "', " 
                    + "'', " + intCategory + ", '" 
                    + EscapeSql(strSubBrokerCode) + "', '" + EscapeSql(strFHName) + "','" + EscapeSql(strEnteredBy) + "' ";
				
				// ExecuteQuery returns no rows and reports only through intRes and strErrMsg.
				dfData.ExecuteQuery(strQuery, ref intRes, ref strErrMsg);
				dfData.CloseConnection();

				// A code other than SUCCESS is logged but still returned, so the caller sees the
				// procedure's own code.
				if(intRes != (int)MessageDefinitions.SUCCESS)
					LogWriter.WriteLog("clsUserList.cs", "InsertPersonalDetails", strErrMsg.Trim());
			}
			catch(Exception e)
			{
				// Replaces any code set before the throw, so every caught exception reaches the
				// caller as FAILURE.
				intRes = (int)MessageDefinitions.FAILURE;
				LogWriter.WriteLog("clsUserList.cs", "InsertPersonalDetails", e.ToString().Trim());
			}
                        
			return intRes;
		}

        /// <summary>
        /// Inserts one IPO mapping from five quoted, untrimmed strings in the order user id,
        /// branch, client type, application category, entered-by. It returns the ExecuteQuery code,
        /// or FAILURE when an exception is caught.
        /// </summary>
        public static int InsertIPODetailsMapping(string strConnection, string strUserId, string strBranch, string strClientType, string strApplicationCategory, string strEnteredBy)
		{
			int intRes = 0;

			try
			{			             
				string strQuery = "";
				string strErrMsg = "";
				
				DataFetcher dfData = new DataFetcher(strConnection);
                strQuery = "Exec stp_InsertIPODetailsMapping '" + EscapeSql(strUserId) + "', '" + EscapeSql(strBranch) + "', " + "'" + EscapeSql(strClientType) + "', '" + EscapeSql(strApplicationCategory) + "', '"+ EscapeSql(strEnteredBy)+ "'";				                
                dfData.ExecuteQuery(strQuery, ref intRes, ref strErrMsg);				
				dfData.CloseConnection();

				if(intRes != (int)MessageDefinitions.SUCCESS)
					LogWriter.WriteLog("clsUserList.cs", "InsertIPODetailsMapping", strErrMsg.Trim());
			}
			catch(Exception e)
			{
				intRes = (int)MessageDefinitions.FAILURE;
				LogWriter.WriteLog("clsUserList.cs", "InsertIPODetailsMapping", e.ToString().Trim());
			}
			
			return intRes;
		}

		/// <summary>
		/// Sends sixteen values to stp_UpdateOdinUserDetails: fourteen quoted strings from user id
		/// to email, then iODINCategory as a bare number, then cModifyFlag as a one-character
		/// quoted literal. For example, category 1 with flag X ends the statement with 1, 'X'. It
		/// returns the ExecuteQuery code, or FAILURE on a caught exception.
		/// </summary>
		public static int UpdateODINUserDetails(string strConnection, string strUserId, string strGroupId,
									 			string strFName, string strDOB, string strPAN, string strOccupation,
									 			string strAddress1, string strAddress2, string strCity, string strPIN,
									 			string strTelephoneNo, string strMobileNo, string strFaxNo,
												string strEmailId, int iODINCategory, char cModifyFlag)
		{
			int intRes = 0;

			    try
			    {			             
				string strQuery = "";
				string strErrMsg = "";
				
				DataFetcher dfData = new DataFetcher(strConnection);
					// The argument order must match the procedure's parameter order, because
					// values are passed by position and not by name.
					strQuery = "Exec stp_UpdateOdinUserDetails '" 
					+ EscapeSql(strUserId) + "', '" 
					+ EscapeSql(strGroupId) + "', '" 
					+ EscapeSql(strFName) + "', " 
					+ "'" + EscapeSql(strDOB) + "', '" 
					+ EscapeSql(strPAN) + "', '" 
					+ EscapeSql(strOccupation) + "', '" 
					+ EscapeSql(strAddress1) + "', '" 
					+ EscapeSql(strAddress2) + "', " 
					+ "'" + EscapeSql(strCity) + "', '" 
					+ EscapeSql(strPIN) + "', '" 
					+ EscapeSql(strTelephoneNo) + "', '" 
					+ EscapeSql(strMobileNo) + "', '" 
					+ EscapeSql(strFaxNo) + "', " 
					+ "'" + EscapeSql(strEmailId) + "', " 
					+ iODINCategory + ", '"
					+ cModifyFlag + "' ";
					
					dfData.ExecuteQuery(strQuery, ref intRes, ref strErrMsg);
				    dfData.CloseConnection();

				    if(intRes != (int)MessageDefinitions.SUCCESS)
					    LogWriter.WriteLog("clsUserList.cs", "UpdateODINUserDetails", strErrMsg.Trim());
			    }
			    catch(Exception e)
			    {
				    intRes = (int)MessageDefinitions.FAILURE;
				    LogWriter.WriteLog("clsUserList.cs", "UpdateODINUserDetails", e.ToString().Trim());
			    }

			return intRes;
		}

		/// <summary>
		/// Sends thirteen values to stp_UpdateOdinConnectUserDetails: twelve quoted strings and
		/// then the quoted flag, with no category. Here the fax number comes before the mobile
		/// number, the reverse of UpdateODINUserDetails, so callers must pass them in this order.
		/// </summary>
		public static int UpdateODINConnectUserDetails(string strConnection, string strUserId, string strGroupId,
													   string strName, string strAddress1, string strAddress2, 
													   string strAddress3, string strCity, string strPIN, string strTelephoneNo, 
													   string strFaxNo, string strMobileNo, string strEmailId, char cModifyFlag)
		{
			int intRes = 0;

			    try
			    {			             
				string strQuery = "";
				string strErrMsg = "";
				
				DataFetcher dfData = new DataFetcher(strConnection);
					strQuery = "Exec stp_UpdateOdinConnectUserDetails '" 
					+ EscapeSql(strUserId) + "', '" 
					+ EscapeSql(strGroupId) + "', '" 
					+ EscapeSql(strName) + "', " 
					+ "'" + EscapeSql(strAddress1) + "', '" 
					+ EscapeSql(strAddress2) + "', '" 
					+ EscapeSql(strAddress3) + "', " 
					+ "'" + EscapeSql(strCity) + "', '" 
					+ EscapeSql(strPIN) + "', '" 
					+ EscapeSql(strTelephoneNo) + "', '" 
					+ EscapeSql(strFaxNo) + "', '" 
					+ EscapeSql(strMobileNo) + "', " 
					+ "'" + EscapeSql(strEmailId) + "', '" 
					+ cModifyFlag + "' ";
					
					// The code set here is returned as it stands; it is logged first when it is
					// not SUCCESS.
					dfData.ExecuteQuery(strQuery, ref intRes, ref strErrMsg);
				    dfData.CloseConnection();

				    if(intRes != (int)MessageDefinitions.SUCCESS)
					    LogWriter.WriteLog("clsUserList.cs", "UpdateODINConnectUserDetails", strErrMsg.Trim());
			    }
			    catch(Exception e)
			    {
				    intRes = (int)MessageDefinitions.FAILURE;
				    LogWriter.WriteLog("clsUserList.cs", "UpdateODINConnectUserDetails", e.ToString().Trim());
			    }

			return intRes;
		}


		/// <summary>
		/// Writes one address of an applicant through stp_ModifyContactDetails. intAddressType is
		/// the second argument and the only bare number. The other sixteen values are quoted
		/// strings, from the three address lines through phones, fax and email, ending with user id
		/// and entered-by.
		/// </summary>
		public static int InsertContactDetails(string strConnection, string strApplicantId, int intAddressType, string strAddress1, 
              							       string strAddress2, string strAddress3, string strCountry, string strState,
              							       string strCity, string strPIN, string strPhoneNo, string strPhoneNoOff, 
              							       string strMobile, string strFax, string strFaxOff, string strEmail, string strUserId, string strEnteredBy)
		{
			int intRes = 0;

			try
			{			             
				string strQuery = "";
				string strErrMsg = "";
				
				DataFetcher dfData = new DataFetcher(strConnection);
				// Address type 1 for applicant A1 starts the statement as Exec
				// stp_ModifyContactDetails 'A1', 1, 'line1', ... with every later value quoted.
				strQuery = "Exec stp_ModifyContactDetails '" 
					+ EscapeSql(strApplicantId) + "', " + intAddressType + ", " 
					+ "'" + EscapeSql(strAddress1) + "', '" 
					+ EscapeSql(strAddress2) + "', '" 
					+ EscapeSql(strAddress3) + "', " 
					+ "'" + EscapeSql(strCountry) + "', '" 
					+ EscapeSql(strState) + "', '" 
					+ EscapeSql(strCity) + "', '" 
					+ EscapeSql(strPIN) + "', " 
					+ "'" + EscapeSql(strPhoneNo) + "', '" 
					+ EscapeSql(strPhoneNoOff) + "', '" 
					+ EscapeSql(strMobile) + "', " 
					+ "'" + EscapeSql(strFax) + "', '" 
					+ EscapeSql(strFaxOff) + "', '" 
					+ EscapeSql(strEmail) + "', " 
					+ "'" + EscapeSql(strUserId) + "','" + EscapeSql(strEnteredBy) + "'";
				
				dfData.ExecuteQuery(strQuery, ref intRes, ref strErrMsg);
				dfData.CloseConnection();

				if(intRes != (int)MessageDefinitions.SUCCESS)
					LogWriter.WriteLog("clsUserList.cs", "InsertContactDetails", strErrMsg.Trim());
			}
			catch(Exception e)
			{
				intRes = (int)MessageDefinitions.FAILURE;
				LogWriter.WriteLog("clsUserList.cs", "InsertContactDetails", e.ToString().Trim());
			}
			
			return intRes;
		}
        /// <summary>
        /// Asks stp_CheckDuplicateBankAccount about an account number, customer id and bank id for
        /// an applicant and returns its table. Unlike the other reads, it returns null on both a
        /// reported error and a caught exception, so a null test covers every failure. The error
        /// message is logged without Trim.
        /// </summary>
        public static DataTable CheckDuplicateBankAccount(string strConnection, string strApplicantId, string strAccountNo, string strCustomerId, string strBankId)
        {
            DataTable dt = new DataTable();
            try
            {
                string strQuery = "";
                int iRes = 0;
                string strMsg = "";

                DataFetcher dfData = new DataFetcher(strConnection);

                // Four quoted strings in the order applicant id, account number, customer id, bank
                // id; none is trimmed.
                strQuery = "Exec stp_CheckDuplicateBankAccount '" + EscapeSql(strApplicantId) + "', " + "'" + EscapeSql(strAccountNo) + "', '" + EscapeSql(strCustomerId) + "', '" + EscapeSql(strBankId) + "' ";
                dt = dfData.ExecuteTable(strQuery, ref iRes, ref strMsg, 0);
                dfData.CloseConnection();

                if (iRes != (int)MessageDefinitions.SUCCESS)
                {
                    dt = null;
                    LogWriter.WriteLog("clsUserList.cs", "CheckDuplicateBankAccount", strMsg);
                }
            }
            catch(Exception e)
            {
                dt = null;
                LogWriter.WriteLog("clsUserList.cs", "CheckDuplicateBankAccount", e.ToString().Trim());
            }
            return dt;
        }

		/// <summary>
		/// Inserts a bank account through stp_InsertBankDetails with eleven quoted values and no
		/// bare number. cDefaultBank is written as a one-character literal, such as 'Y', between
		/// the product and entered-by. It returns the ExecuteQuery code, or FAILURE on a caught
		/// exception.
		/// </summary>
		public static int InsertBankDetails(string strConnection, string strApplicantId, string strAccountNo, string strCustomerId, 
											string strBankBranchId, string strBranchCity, string strBankId, string strBranchName, 
											string strAccountType, string strProduct, char cDefaultBank, string strEnteredBy)
		{
			int intRes = 0;

			try
			{			             
				string strQuery = "";
				string strErrMsg = "";
				
				DataFetcher dfData = new DataFetcher(strConnection);
				strQuery = "Exec stp_InsertBankDetails '" 
					+ EscapeSql(strApplicantId) + "', '" 
					+ EscapeSql(strAccountNo) + "', '" 
					+ EscapeSql(strCustomerId) + "', " 
					+ "'" + EscapeSql(strBankBranchId) + "', '" 
					+ EscapeSql(strBranchCity) + "', '" 
					+ EscapeSql(strBankId) + "', '" 
					+ EscapeSql(strBranchName) + "', " 
					+ "'" + EscapeSql(strAccountType) + "', '" 
					+ EscapeSql(strProduct) + "', '" 
					+ cDefaultBank + "', '" 
					+ EscapeSql(strEnteredBy) + "'";
				
				dfData.ExecuteQuery(strQuery, ref intRes, ref strErrMsg);
				dfData.CloseConnection();

				if(intRes != (int)MessageDefinitions.SUCCESS)
					LogWriter.WriteLog("clsUserList.cs", "InsertBankDetails", strErrMsg.Trim());
			}
			catch(Exception e)
			{
				intRes = (int)MessageDefinitions.FAILURE;
				LogWriter.WriteLog("clsUserList.cs", "InsertBankDetails", e.ToString().Trim());
			}
			
			return intRes;
		}

		/// <summary>
		/// Deletes a user in a group through stp_DeleteWAUser and gives a yes or no answer instead
		/// of a code. It returns "Y" only when ExecuteQuery reports SUCCESS and "N" otherwise,
		/// including on a caught exception, so the procedure's own code does not reach the caller.
		/// </summary>
		public static string DeleteUser(string strConnection, string strUserId, string strGroupId, string strEnteredBy)
		{
			string strRes = "N";
			
			try
			{			             
				string strQuery = "";
				int intRes = 0;
				string strErrMsg = "";
				
				DataFetcher dfData = new DataFetcher(strConnection);
				
				strQuery = "Exec stp_DeleteWAUser '" 
					+ EscapeSql(strUserId) + "', '" 
					+ EscapeSql(strGroupId) + "', '" 
					+ EscapeSql(strEnteredBy) + "'";
                dfData.ExecuteQuery(strQuery, ref intRes, ref strErrMsg);
				dfData.CloseConnection();

				if(intRes == (int)MessageDefinitions.SUCCESS)
					strRes = "Y";
				else
				{
					strRes = "N";
					// The error message is logged as it stands, without Trim.
					LogWriter.WriteLog("clsUserList.cs", "DeleteUser", strErrMsg);
				}
			}
			catch(Exception e)
			{
				strRes = "N";
				LogWriter.WriteLog("clsUserList.cs", "DeleteUser", e.ToString().Trim());
			}
			
			return strRes;
		}

		/// <summary>
		/// Runs stp_GetSecretQuestions with no arguments and returns its table. It returns null on
		/// a reported error, and the empty table when an exception comes before assignment.
		/// </summary>
		public static DataTable GetSecretQuestions(string strConnection)
		{
			DataTable dtRes = new DataTable();

			try
			{			             
				string strQuery = "";
				int intRes = 0;
				string strErrMsg = "";
				
				DataFetcher dfData = new DataFetcher(strConnection);
				
				strQuery = "Exec stp_GetSecretQuestions";
				
				dtRes = dfData.ExecuteTable(strQuery, ref intRes, ref strErrMsg, 0);
				dfData.CloseConnection();

				if(intRes != (int)MessageDefinitions.SUCCESS)
				{
					LogWriter.WriteLog("clsUserList.cs", "GetSecretQuestions", strErrMsg.Trim());
					dtRes = null;
				}
			}
			catch(Exception e)
			{
				LogWriter.WriteLog("clsUserList.cs", "GetSecretQuestions", e.ToString().Trim());
			}            
			
			return dtRes;
		}

        /// <summary>
        /// Returns the procedure's single scalar as text, with "-1" marking a reported error or a
        /// caught exception. Convert.ToString turns a null or DBNull scalar into "", so a
        /// successful call with no value returns "", which differs from "-1".
        /// </summary>
        public static string CheckForDuplicateUserId(string strConnection, string strUserId)
        {
            string strRes = "";

            try
            {
                string strQuery = "";
                int intRes = 0;
                string strErrMsg = "";

                DataFetcher dfData = new DataFetcher(strConnection);

                strQuery = "Exec stp_CheckForDuplicateUserId '" + EscapeSql(strUserId) + "'";

                object obj = dfData.ExecuteScalar(strQuery, ref intRes, ref strErrMsg);                
                dfData.CloseConnection();

                // Converted before the code is checked, so a failed call overwrites it with "-1".
                strRes = Convert.ToString(obj);

                if (intRes != (int)MessageDefinitions.SUCCESS)
                {
                    LogWriter.WriteLog("clsUserList.cs", "CheckForDuplicateUserId", strErrMsg.Trim());
                    strRes = "-1";
                }

            }
            catch(Exception e)
            {
                strRes = "-1";
                LogWriter.WriteLog("clsUserList.cs", "CheckForDuplicateUserId", e.ToString().Trim());
            }            

            return strRes;
        }

        /// <summary>
        /// Creates a user through stp_CreateNewUserByAdmin with six values: user id, password, a
        /// fixed empty literal in third place, the secret question code as a bare number, the
        /// answer and entered-by. The password is quoted and escaped like any other string. It
        /// returns the ExecuteQuery code, or FAILURE on a caught exception.
        /// </summary>
        public static int CreateNewUserByAdmin(string strConnection, string strUserId, string strPassword, int intSecretQuestionCode,
									   string strSecretAnswer, string strEnteredBy)
		{
			int intRes = 0;

			try
			{			             
				string strQuery = "";
				string strErrMsg = "";
				
				DataFetcher dfData = new DataFetcher(strConnection);
				strQuery = "Exec stp_CreateNewUserByAdmin '" 
					+ EscapeSql(strUserId) + "', '" 
					+ EscapeSql(strPassword) + "', " 
					+ "'', " + intSecretQuestionCode + ", '" 
					+ EscapeSql(strSecretAnswer) + "', '" 
					+ EscapeSql(strEnteredBy) + "'";
				
				dfData.ExecuteQuery(strQuery, ref intRes, ref strErrMsg);
				dfData.CloseConnection();

				if(intRes != (int)MessageDefinitions.SUCCESS)
					LogWriter.WriteLog("clsUserList.cs", "CreateNewUserByAdmin", strErrMsg.Trim());
			}
			catch(Exception e)
			{
				intRes = (int)MessageDefinitions.FAILURE;
				LogWriter.WriteLog("clsUserList.cs", "CreateNewUserByAdmin", e.ToString().Trim());
			}
			
			return intRes;
		}

        /// <summary>
        /// Overload that adds category, status and email after entered-by and takes the procedure's
        /// scalar as the new applicant id. It returns a one-row table with ErrorCode (Int32) and
        /// ApplicantId (String). On success the row is 0 and the scalar text. On a reported error
        /// it is the procedure's code and "". On a caught exception it is FAILURE and "".
        /// </summary>
        public static DataTable CreateNewUserByAdmin(string strConnection, string strUserId, string strPassword, int intSecretQuestionCode,
									   string strSecretAnswer, int intCategory, int intStatus, string strEmail, string strEnteredBy)
		{		    
            DataTable dtRes = new DataTable();

            // The columns are added before the try, so every path fills the same two-column row.
            dtRes.Columns.Add("ErrorCode", Type.GetType("System.Int32"));
            dtRes.Columns.Add("ApplicantId", Type.GetType("System.String"));            
            // One row is made here and each outcome adds it once, so callers can read Rows[0]
            // without checking the count.
            DataRow dr = dtRes.NewRow();  
        	try
			{			             
				string strQuery = "";
				string strErrMsg = "";
                int intRes = 0;

				DataFetcher dfData = new DataFetcher(strConnection);
				// After enteredBy come the category, the status and the email, in the order the
				// procedure expects them.
				strQuery = "Exec stp_CreateNewUserByAdmin '" 
					+ EscapeSql(strUserId) + "', '" 
					+ EscapeSql(strPassword) + "', " 
					+ "'', " + intSecretQuestionCode + ", '" 
					+ EscapeSql(strSecretAnswer) + "', " 
                    + "'" + EscapeSql(strEnteredBy) + "'" + 
                    ", " + intCategory + ", " + intStatus + ", '" + EscapeSql(strEmail) 
                    + "' ";

                string strResult = "";

                // ExecuteScalar is used instead of ExecuteQuery because this form needs the value
                // the procedure selects back.
                object objrt = dfData.ExecuteScalar(strQuery, ref intRes, ref strErrMsg);
                // A failed call gives a null scalar, which becomes "", and its error code is returned below.
                strResult = Convert.ToString(objrt); 

                dfData.CloseConnection();

				if(intRes != (int)MessageDefinitions.SUCCESS)
                {
                    // The procedure's own error code is passed through unchanged in ErrorCode.
                    dr[0] = intRes;
                    dr[1] = "";
                    dtRes.Rows.Add(dr);

					LogWriter.WriteLog("clsUserList.cs", "CreateNewUserByAdmin", strErrMsg.Trim());
                }
                else
                {
                    // Success is written as a literal 0 rather than intRes, so ErrorCode 0 is what
                    // callers test for success.
                    dr[0] = 0;
                    dr[1] = strResult;
                    dtRes.Rows.Add(dr);
                }
			}
			catch(Exception e)
			{
                dr[0] = (int)MessageDefinitions.FAILURE;
                dr[1] = "";
                dtRes.Rows.Add(dr);

				LogWriter.WriteLog("clsUserList.cs", "CreateNewUserByAdmin", e.ToString());
			}
			
			return dtRes;
		}

		/// <summary>
		/// Short form that uses the direct DataFetcher path with no user id and a default source
		/// tag.
		/// </summary>
		public static DataTable GetMappedUsers(string strConnection, int intCategory, string strEnteredBy)
		{
            return GetMappedUsers(strConnection, intCategory, strEnteredBy, (int)DBMethod.Normal, "", "-WebAdminComp-clsUserList.cs-GetMappedUsers");            
		}

        /// <summary>
        /// Lists admin users for a category through stp_GetValidAdminUsers, with intCategory bare
        /// and strEnteredBy quoted. For example, category 2 and entered-by admin give Exec
        /// stp_GetValidAdminUsers 2, 'admin'. On the WebService path strEnteredBy goes to the
        /// wrapper as its user. The return values follow GetMasterDetails: the table, null on a
        /// reported error or missing DataSet, and otherwise the empty table.
        /// </summary>
        public static DataTable GetMappedUsers(string strConnection, int intCategory, string strEnteredBy, int intDBMethod, string strUserId, string strSource)
        {
            DataTable dtRes = new DataTable();

            try
            {
                string strQuery = "Exec stp_GetValidAdminUsers " + intCategory + ", '" + EscapeSql(strEnteredBy) + "'";

                int intRes = 0;
                string strErrMsg = "";

                switch (intDBMethod)
                {
                    case (int)DBMethod.Normal:
                        DataFetcher dfData = new DataFetcher(strConnection);
                        dtRes = dfData.ExecuteTable(strQuery, ref intRes, ref strErrMsg, 0);
                        dfData.CloseConnection();

                        if (intRes != (int)MessageDefinitions.SUCCESS)
                        {
                            LogWriter.WriteLog("clsUserList.cs", "GetMappedUsers", strErrMsg.Trim());
                            dtRes = null;
                        }
                        break;

                    case (int)DBMethod.WebService:
                        GenericDBWrapper objDBWrapper = new GenericDBWrapper(strConnection);
                        DataSet Dset = new DataSet();
                        // The source tag appends this class and method to strSource before the
                        // wrapper receives it.
                        Dset = objDBWrapper.ExecuteDataTable(strEnteredBy, objDBWrapper.get_WEBADMINCon(), strQuery, 0, strSource + "-WebAdminComp-clsUserList.cs-GetMappedUsers");
                        if (Dset == null)
                        {
                            LogWriter.WriteLog("clsUserList.cs", "GetMappedUsers", "Web Service returns null");
                            return null;
                        }
                        // Only the first table is used; a DataSet without tables throws into the
                        // catch, and the empty table is returned.
                        dtRes = Dset.Tables[0];
                        break;
                }


            }

            catch (Exception e)
            {
                LogWriter.WriteLog("clsUserList.cs", "GetMappedUsers", e.ToString().Trim());
            }
            return dtRes;
		}

		/// <summary>
		/// Reads mapping rows for an untrimmed user id from stp_GetUserMappingDetails. It returns
		/// null on a reported error.
		/// </summary>
		public static DataTable GetUserMappingDetails(string strConnection, string strUserId)
		{
			DataTable dtRes = new DataTable();

			try
			{			             
				string strQuery = "";
				int intRes = 0;
				string strErrMsg = "";
				
				DataFetcher dfData = new DataFetcher(strConnection);
				
				strQuery = "Exec stp_GetUserMappingDetails '" 
					+ EscapeSql(strUserId) + "'";
				
				dtRes = dfData.ExecuteTable(strQuery, ref intRes, ref strErrMsg, 0);
				dfData.CloseConnection();

				if(intRes != (int)MessageDefinitions.SUCCESS)
				{
					LogWriter.WriteLog("clsUserList.cs", "GetUserMappingDetails", strErrMsg.Trim());
					dtRes = null;
				}
			}
			catch(Exception e)
			{
				LogWriter.WriteLog("clsUserList.cs", "GetUserMappingDetails", e.ToString().Trim());
			}            
			
			return dtRes;
		}

		/// <summary>
		/// Records that strMappedUserId is mapped to strUserId, passing both ids and then
		/// entered-by as quoted strings to stp_InsertUserMappingDetails. It returns the
		/// ExecuteQuery code, or FAILURE on a caught exception.
		/// </summary>
		public static int InsertMappingDetails(string strConnection, string strUserId, string strMappedUserId, string strEnteredBy)
		{
			int intRes = 0;

			try
			{			             
				string strQuery = "";
				string strErrMsg = "";
				
				DataFetcher dfData = new DataFetcher(strConnection);
				strQuery = "Exec stp_InsertUserMappingDetails '" 
					+ EscapeSql(strUserId) + "'" +
                    ",'" + EscapeSql(strMappedUserId) + "', '" + EscapeSql(strEnteredBy) + "'";
				
				dfData.ExecuteQuery(strQuery, ref intRes, ref strErrMsg);
				dfData.CloseConnection();

				if(intRes != (int)MessageDefinitions.SUCCESS)
					LogWriter.WriteLog("clsUserList.cs", "InsertMappingDetails", strErrMsg.Trim());
			}
			catch(Exception e)
			{
				intRes = (int)MessageDefinitions.FAILURE;
				LogWriter.WriteLog("clsUserList.cs", "InsertMappingDetails", e.ToString().Trim());
			}
			
			return intRes;
		}

		/// <summary>
		/// Sets a user's status through stp_SetUserStatus with intStatus as a bare number; user u1,
		/// status 1, by admin gives Exec stp_SetUserStatus 'u1', 1, 'admin'. It returns the
		/// ExecuteQuery code, or FAILURE on a caught exception.
		/// </summary>
		public static int ChangeUserStatus(string strConnection, string strUserId, int intStatus, string strEnteredBy)
		{
			int intRes = 0;

			try
			{			             
				string strQuery = "";
				string strErrMsg = "";
				
				DataFetcher dfData = new DataFetcher(strConnection);
				
				strQuery = "Exec stp_SetUserStatus '" 
					+ EscapeSql(strUserId) + "', " 
					+ intStatus + ", '" 
					+ EscapeSql(strEnteredBy) + "' ";
				
				dfData.ExecuteQuery(strQuery, ref intRes, ref strErrMsg);
				dfData.CloseConnection();

				if(intRes != (int)MessageDefinitions.SUCCESS)
					LogWriter.WriteLog("clsUserList.cs", "ChangeUserStatus", strErrMsg.Trim());
			}
			catch(Exception e)
			{
				intRes = (int)MessageDefinitions.FAILURE;
				LogWriter.WriteLog("clsUserList.cs", "ChangeUserStatus", e.ToString().Trim());
			}
			
			return intRes;
		}

		/// <summary>
		/// Gets the group id by calling stp_GetUserDetails with only the trimmed user id and
		/// reading column sGroupId of the first row. It returns "" on a reported error, when no
		/// rows come back, or on a caught exception, which includes a missing column. A DBNull
		/// value also becomes "" through ToString.
		/// </summary>
		public static string GetGroupId(string strConnection, string strUserId)
		{
			string strGroupId = "";
            DataTable dtRes = new DataTable();

			try
			{			             
				string strQuery = "";
				int intRes = 0;
				string strErrMsg = "";
				
				DataFetcher dfData = new DataFetcher(strConnection);
				
				strQuery = "Exec stp_GetUserDetails '" 
					+ EscapeSql(strUserId.Trim()) 
					+ "'";
				
				dtRes = dfData.ExecuteTable(strQuery, ref intRes, ref strErrMsg, 0);
				dfData.CloseConnection();

				if(intRes != (int)MessageDefinitions.SUCCESS)
				{
					LogWriter.WriteLog("clsUserList.cs", "GetUserDetails", strErrMsg.Trim());
				}
				else
				{
					// Only the first row is read; any later rows are ignored.
					if( dtRes.Rows.Count > 0 )
					{
						strGroupId = dtRes.Rows[0]["sGroupId"].ToString();	
					}
				}
			}
			catch(Exception e)
			{
				LogWriter.WriteLog("clsUserList.cs", "GetGroupId", e.ToString().Trim());
			}            
			
			return strGroupId;
		}

        /// <summary>
        /// Has no short overload, so callers always choose the DBMethod. Only intCategory goes into
        /// the statement, as a bare number such as Exec stp_GetValidRetailUsers 3. strEnteredBy is
        /// used only as the wrapper's user on the WebService path, and the return values follow
        /// GetMappedUsers.
        /// </summary>
        public static DataTable GetRetailUsers(string strConnection, int intCategory, int intDBMethod, string strSource, string strEnteredBy)
        {
            DataTable dtRes = new DataTable();

            try
            {
                string strQuery = "Exec stp_GetValidRetailUsers " + intCategory;
                int intRes = 0;
                string strErrMsg = string.Empty;

                switch (intDBMethod)
                {
                    case (int)DBMethod.Normal:
                        DataFetcher dfData = new DataFetcher(strConnection);
                        dtRes = dfData.ExecuteTable(strQuery, ref intRes, ref strErrMsg, 0);
                        dfData.CloseConnection();

                        if (intRes != (int)MessageDefinitions.SUCCESS)
                        {
                            LogWriter.WriteLog("clsUserList.cs", "GetRetailUsers", strErrMsg.Trim());
                            dtRes = null;
                        }
                        break;

                    case (int)DBMethod.WebService:
                        GenericDBWrapper objDBWrapper = new GenericDBWrapper(strConnection);
                        DataSet Dset = new DataSet();
                        Dset = objDBWrapper.ExecuteDataTable(strEnteredBy, objDBWrapper.get_WEBADMINCon(), strQuery, 0, strSource + "-WebAdminComp-clsUserList.cs-GetMappedUsers");
                        if (Dset == null)
                        {
                            LogWriter.WriteLog("clsUserList.cs", "GetRetailUsers", "Web Service returns null");
                            return null;
                        }
                        dtRes = Dset.Tables[0];
                        break;
                }


            }

            catch (Exception e)
            {
                LogWriter.WriteLog("clsUserList.cs", "GetRetailUsers", e.ToString().Trim());
            }
            return dtRes;
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside the quoted literal it is placed in,
        /// e.g. a'b becomes a''b. Null is returned as null, and joining null into a string adds
        /// nothing, so a null argument reaches the procedure as the empty literal ''.
        /// </summary>
        private static string EscapeSql(string strValue)
        {
            if (strValue == null)
                return null;
            return strValue.Replace("'", "''");
        }
	}
}
