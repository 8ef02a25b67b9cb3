/*
 * Static API entry points for mutual fund user profiles, NAV lookups, current and forthcoming NFO
 * lists and mandate report PDFs, each returning a RestGenericResponse with a status flag, messages
 * and an optional payload. Most methods first confirm the user and group pair through
 * stp_WAGetUserGroupIdUsingAPI on the web-admin database, then hand off to MFManager, UserProfile
 * or another stored procedure. Save and delete go through a validation procedure first: its Error
 * and ErrorMsg columns decide whether the change runs, and '$'-separated error text becomes
 * separate messages. Every method catches exceptions itself, logs them and returns a failure
 * response. No state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LORVETRO.GenericBL;

using Microsoft.Practices.EnterpriseLibrary.Data;

using IxtaVel;

namespace LORVETRO.MutualFundBL
{
    public partial class MFDataFetcher
    {


        /// <summary>
        /// Returns the scheme rows of one profile, cut down to a fixed set of public columns, after
        /// confirming that the user and group pair exists.
        /// </summary>
        public static RestGenericResponse GetUserProfileDetails(string strUserId, string strGroupId,string ProfileId,int intProductCode)
        {
            RestGenericResponse objGenericRestResponse = new RestGenericResponse();
            try
            {
                // Only the presence of a row in the first table is used as proof that the user
                // exists; the row's values are not read here.
                DataSet dsUserDetails = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", strUserId, strGroupId);
                if (dsUserDetails.Tables.Count > 0)
                {
                    if (dsUserDetails.Tables[0].Rows.Count > 0)
                    {
                        GenericResponse objRes = new GenericResponse();
                        MFManager objManager = new MFManager();
                        // The manager is given the caller's raw user and group strings, not an id
                        // resolved from the lookup above.
                        objRes = objManager.GetUserProfileDetails(strUserId,strGroupId,ProfileId,intProductCode);
                        if(objRes.ResponseDataset != null && objRes.ResponseDataset.Tables.Count > 0)
                        {
                            string[] selectedColumns = new[] { "nExchangeCode","sAMCCode","sAMCName","sOptionName","sOptionCode","nSchemeCode","sSchemeCode","sSchemeType","sSchemeName","sNAV","dtNAVDate","sISIN",
                            "nMinPurchaseAmountForNewInvestors","nAddInInvestmentAmountForExistingInvestors","nMinRedeemUnits","bNFO","bTaxSaving",
                            "nPurchaseAllowed","nRedemptionAllowed","nSIPAllowed"};
                            // ToTable(false, columns) copies only the listed columns, in this
                            // order, keeping duplicate rows; if the source lacks any listed column
                            // it throws, and the catch below turns that into the generic error
                            // message.
                            DataTable newTable = objRes.ResponseDataset.Tables[0].DefaultView.ToTable(false, selectedColumns);
                            // The projected table is returned even when it has no rows, but
                            // ResponseStatus is set to true only when at least one row exists.
                            objGenericRestResponse.ResponseObject = newTable;
                            if(newTable != null && newTable.Rows.Count > 0)
                                objGenericRestResponse.ResponseStatus = true;
                        }
                        else
                        {
                            // A null dataset or one with no tables is reported as an invalid
                            // profile id.
                            objGenericRestResponse.ResponseStatus = false;
                            objGenericRestResponse.Messages.Add("Invalid Profile Id");
                        }

                    }
                    else
                    {
                        objGenericRestResponse.ResponseStatus = false;
                        objGenericRestResponse.Messages.Add("User Id not exists");
                    }
                }
                else
                {
                    objGenericRestResponse.ResponseStatus = false;
                    objGenericRestResponse.Messages.Add("User Id not exists");
                }
            }
            catch (Exception ex)
            {
                objGenericRestResponse.ResponseStatus = false;
                objGenericRestResponse.Messages.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFDataFetcher.cs", "GetUserProfileDetails", ex.ToString());
            }
            return objGenericRestResponse;
        }

        /// <summary>
        /// Creates or updates a profile's scheme list after the stored procedure validation passes;
        /// the actual write and its response come from UserProfile.SaveUserProfileUsingAPI.
        /// </summary>
        public static RestGenericResponse SaveUserProfile(string UserId, string GroupId, int intProfileId, string strProfileName, string strSchemeList, string strDefault, string strUpdateType, string strProductCode)
        {
            RestGenericResponse objGenericRestResponse = new RestGenericResponse();
            try
            {
                UserProfile objUserProfileRule = new UserProfile(GenericConfigManager.MF_CONN_STRING);
                DataSet dsUserDetails = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", UserId, GroupId);
                long lnUserId = 0;
                if (dsUserDetails.Tables.Count > 0)
                {
                    if (dsUserDetails.Tables[0].Rows.Count > 0)
                    {
                        // The numeric web-admin user id from the first lookup row is what the
                        // validation and save calls key on.
                        lnUserId = Convert.ToInt64(dsUserDetails.Tables[0].Rows[0]["nWAUserId"]);
                        // The validation procedure gets the profile name, scheme list, profile id
                        // and update type, so it can check them against the existing profiles of
                        // this user.
                        DataSet dsUSerProfileValidate = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true).ExecuteDataSet("stp_MFProfileValidation", lnUserId, strProfileName, strSchemeList, intProfileId, strUpdateType);
                        if (dsUSerProfileValidate.Tables.Count > 0 && dsUSerProfileValidate.Tables[0].Rows.Count > 0)
                        {
                            // The save runs only when Error is "0" and ErrorMsg is empty;
                            // Convert.ToString turns a DBNull ErrorMsg into an empty string, so a
                            // null message also passes.
                            if (Convert.ToString(dsUSerProfileValidate.Tables[0].Rows[0]["Error"]) == "0" && Convert.ToString(dsUSerProfileValidate.Tables[0].Rows[0]["ErrorMsg"]) == "")
                            {
                                // The whole response object is replaced by the one UserProfile
                                // returns, so nothing set earlier in this method survives.
                                objGenericRestResponse = objUserProfileRule.SaveUserProfileUsingAPI(lnUserId, intProfileId, strProfileName, Convert.ToString(strDefault), "N", strSchemeList, strUpdateType, strProductCode);
                            }
                            else
                            {
                                string strVal = Convert.ToString(dsUSerProfileValidate.Tables[0].Rows[0]["ErrorMsg"]);
                                // When Error is non-zero but ErrorMsg is empty, no message is
                                // added and the response is returned as first built; the same
                                // happens when validation returns no rows or the user lookup
                                // returns no tables.
                                if (!string.IsNullOrEmpty(strVal))
                                {
                                    // Leading and trailing '$' are removed before splitting, so
                                    // "$Name exists$Scheme invalid$" becomes two messages, "Name
                                    // exists" and "Scheme invalid", with no empty entries at the
                                    // ends.
                                    string[] words = strVal.Trim(new Char[] { '$' }).Split('$');
                                    for(int iLp = 0; iLp < words.Length; iLp++)
                                    {
                                        objGenericRestResponse.Messages.Add(Convert.ToString(words[iLp]));
                                    }
                                    objGenericRestResponse.ResponseStatus = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        objGenericRestResponse.ResponseStatus = false;
                        objGenericRestResponse.Messages.Add("User Id not exists");
                    }
                }
            }
            catch(Exception ex)
            {
                objGenericRestResponse.ResponseStatus = false;
                objGenericRestResponse.Messages.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFDataFetcher.cs", "SaveUserProfile", ex.ToString());
            }
            return objGenericRestResponse;
        }

        /// <summary>
        /// Deletes a profile after stp_MFCheckSysProfile approves it for this user; only the
        /// outcome flag of the delete is passed back.
        /// </summary>
        public static RestGenericResponse DeleteUserProfile(string UserId, string GroupId, int intProfileId, string strDefault)
        {
            RestGenericResponse objGenericRestResponse = new RestGenericResponse();
            GenericResponse objGenericResponse = new GenericResponse();
            try
            {
                UserProfile objUserProfileRule = new UserProfile(GenericConfigManager.MF_CONN_STRING);
                DataSet dsUserDetails = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", UserId, GroupId);
                int lnUserId = 0;
                if (dsUserDetails.Tables.Count > 0)
                {
                    if (dsUserDetails.Tables[0].Rows.Count > 0)
                    {
                        // The user id is converted to a 32-bit int here, unlike the 64-bit
                        // conversion in SaveUserProfile; a value outside int range throws and
                        // lands in the catch.
                        lnUserId = Convert.ToInt32(dsUserDetails.Tables[0].Rows[0]["nWAUserId"]);
                        // Uses the same Error and ErrorMsg gate as the save path, read from the
                        // check procedure's first row.
                        DataSet dsSysUSerProfile = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true).ExecuteDataSet("stp_MFCheckSysProfile", lnUserId, intProfileId);
                        if (dsSysUSerProfile.Tables.Count > 0 && dsSysUSerProfile.Tables[0].Rows.Count > 0)
                        {
                            if (Convert.ToString(dsSysUSerProfile.Tables[0].Rows[0]["Error"]) == "0" && Convert.ToString(dsSysUSerProfile.Tables[0].Rows[0]["ErrorMsg"]) == "")
                            {
                                objGenericResponse = objUserProfileRule.DeleteUserProfile(lnUserId, intProfileId, strDefault);
                                // Only ResponseStatus is copied from the delete result; any
                                // messages it holds are not carried over.
                                objGenericRestResponse.ResponseStatus = objGenericResponse.ResponseStatus;
                            }
                            else
                            {
                                string strVal = Convert.ToString(dsSysUSerProfile.Tables[0].Rows[0]["ErrorMsg"]);
                                if (!string.IsNullOrEmpty(strVal))
                                {
                                    // Splits the procedure's '$'-separated error text into one
                                    // message per part, as in SaveUserProfile.
                                    string[] words = strVal.Trim(new Char[] { '$' }).Split('$');
                                    for (int iLp = 0; iLp < words.Length; iLp++)
                                    {
                                        objGenericRestResponse.Messages.Add(Convert.ToString(words[iLp]));
                                    }
                                    objGenericRestResponse.ResponseStatus = false;
                                }
                            }
                        }

                    }
                    else
                    {
                        objGenericRestResponse.ResponseStatus = false;
                        objGenericRestResponse.Messages.Add("User Id not exists");
                    }
                }
            }
            catch (Exception ex)
            {
                objGenericRestResponse.ResponseStatus = false;
                objGenericRestResponse.Messages.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFDataFetcher.cs", "DeleteUserProfile", ex.ToString());
            }  
            return objGenericRestResponse;
        }

        /// <summary>
        /// Returns NAV rows for the given scheme list from the web-admin database, plus any
        /// per-scheme error strings the procedure reports; there is no user check.
        /// </summary>
        public static RestGenericResponse GetNAvDetails(string strSchemeList)
        {
            RestGenericResponse objGenericRestResponse = new RestGenericResponse();
            try
            {
                DataSet dsData = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteDataSet("stp_MFGetNAVDetails", strSchemeList);

                if (dsData.Tables.Count > 0)
                {
                    // ResponseStatus becomes true only when the first table has rows; with an
                    // empty first table it is left unset.
                    if (dsData.Tables[0] != null && dsData.Tables[0].Rows.Count > 0)
                    {
                        
                        objGenericRestResponse.ResponseObject = dsData.Tables[0];
                        objGenericRestResponse.ResponseStatus = true;

                    }
                    // The second table carries error strings, and they are added even when NAV
                    // rows were found, so a call can succeed and still return messages for some
                    // schemes.
                    if(dsData.Tables[1] != null && dsData.Tables[1].Rows.Count > 0)
                    {
                        foreach(DataRow row in dsData.Tables[1].Rows)
                        {
                            objGenericRestResponse.Messages.Add(row["ErrorString"].ToString());
                        }
                    }
                }
                else
                {
                    // A result with no tables at all is treated as a failure with the generic
                    // message.
                    objGenericRestResponse.ResponseStatus = false;
                    objGenericRestResponse.Messages.Add("Error occurred, kindly contact administrator");
                }
            }
            catch (Exception ex)
            {
                objGenericRestResponse.ResponseStatus = false;
                objGenericRestResponse.Messages.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFDataFetcher.cs", "GetNAvDetails", ex.ToString());
            }
            return objGenericRestResponse;
        }

        /// <summary>
        /// Builds a DataSet holding up to two projected tables, current NFOs and forthcoming NFOs,
        /// and reports success when either part returned rows.
        /// </summary>
        public static RestGenericResponse GetMFOForthcomingNFO(int intProductCode, string strExchMode = "")
        {
            RestGenericResponse objGenericRestResponse = new RestGenericResponse();
            
            try
            {
                // With no exchange mode given the value 3 is used; non-numeric text makes
                // Convert.ToInt32 throw, which the catch reports with message MF155.
                int nExchMode = 3;
                if (!string.IsNullOrEmpty(strExchMode))
                {
                    nExchMode = Convert.ToInt32(strExchMode);
                }

                DataSet With_Exdt = new DataSet();
                // The "0" argument and the product code are passed through to the manager
                // unchanged.
                GenericResponse objCurrGenericResponse = MFManager.getCurrentNFO(GenericConfigManager.MF_CONN_STRING, nExchMode, "0", intProductCode);

                if (objCurrGenericResponse.ResponseStatus && objCurrGenericResponse.ResponseDataset.Tables[0].Rows.Count > 0)
                {
                    // The table is named before projection because ToTable copies the source
                    // table's name, so the caller can tell the CurrentNFO and ForthComingNFO
                    // tables apart.
                    objCurrGenericResponse.ResponseDataset.Tables[0].TableName = "CurrentNFO";
                    string[] selectedColumns = new[] { 
                        "sAMCCode","sAMCName","nSchemeCode","sSchemeCode","sSchemeName","sSchemeType","sOptionName","sISIN","sExitLoad","sExitLoadFlag",
                        "nFaceValue","dtLaunchDate","dtEndDate","sPurchaseCutOffTime","nPurchaseMultiplesAmountForNewInvestors","nMinPurchaseAmountForNewInvestors",
                        "nMaximum_Purchase_Amount","nAddInInvestmentAmountForExistingInvestors","nExchangeCode", "sNAV"
                    };

                    DataTable newTable = objCurrGenericResponse.ResponseDataset.Tables[0].DefaultView.ToTable(false, selectedColumns);
                    objGenericRestResponse.ResponseStatus = objCurrGenericResponse.ResponseStatus;
                    With_Exdt.Tables.Add(newTable);
                }
                else
                {
                    // The current-NFO result is forced to false here so the combined check below
                    // treats "status true but zero rows" as a failure for this part.
                    objCurrGenericResponse.ResponseStatus = false;
                    objGenericRestResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF216"));
                }

				
				// The forthcoming query runs whatever the current-NFO outcome was, so one part's
				// failure does not hide the other's rows.
				GenericResponse objGenericResponse = MFManager.getForthComingNFO(GenericConfigManager.MF_CONN_STRING,nExchMode, "0", intProductCode);
                if (objGenericResponse.ResponseStatus && objGenericResponse.ResponseDataset.Tables[0].Rows.Count > 0)
                {
                    objGenericResponse.ResponseDataset.Tables[0].TableName = "ForthComingNFO";
                    
                    string[] selectedColumns2 = new[] { "sAMCCode","sAMCName","nSchemeCode","sSchemeCode","sSchemeName","sSchemeType","sOptionName","sISIN","sExitLoad","sExitLoadFlag",
                        "nFaceValue","dtLaunchDate","dtEndDate","sPurchaseCutOffTime","nPurchaseMultiplesAmountForNewInvestors","nMinPurchaseAmountForNewInvestors",
                        "nMaximum_Purchase_Amount","nAddInInvestmentAmountForExistingInvestors","nExchangeCode", "sNAV" };
                    
                    DataTable newTable = objGenericResponse.ResponseDataset.Tables[0].DefaultView.ToTable(false, selectedColumns2);


                    objGenericRestResponse.ResponseStatus = objGenericResponse.ResponseStatus;
                    With_Exdt.Tables.Add(newTable);
					
                }
                else
                {
                    // Same reset as for the current-NFO part: an empty forthcoming result counts
                    // as failed in the final check.
                    objGenericResponse.ResponseStatus = false;
                    objGenericRestResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF217"));
                }

                // ResponseObject is set only when at least one table was added, so a call where
                // both parts fail carries no payload, only the MF216 and MF217 messages.
                if(With_Exdt.Tables.Count > 0)
                {
                    objGenericRestResponse.ResponseObject = With_Exdt;
                }

                // Example: current NFOs return rows and forthcoming returns none, which gives
                // status true, a DataSet with only the CurrentNFO table and the MF217 message in
                // Messages.
                if (objCurrGenericResponse.ResponseStatus || objGenericResponse.ResponseStatus)
                {
                    objGenericRestResponse.ResponseStatus =true;
                }
                else
                {
                    objGenericRestResponse.ResponseStatus = false;
                }

            }
            catch (Exception ex)
            {
                // This method reports failures through ResponseString with the MF155 text instead
                // of adding to Messages, and logs through the API error log.
                ErrorLog.WriteAPIErrorLog("MFDataFetcher.cs", "GetMFOForthcomingNFO", ex);
                objGenericRestResponse.ResponseStatus = false;
                objGenericRestResponse.ResponseString = MsgManager.GetMsgCodeValue("MF155");
            }
            return objGenericRestResponse;
        }

        /// <summary>
        /// Confirms the user and group pair, then has MFManager build the mandate report PDF and
        /// returns what the manager produced.
        /// </summary>
        public static RestGenericResponse GetMFAPIMandateReportPDF(string strUserId, string strGroupId, string strMandateId, string strRootPath, string strBaseURL)
        {
            RestGenericResponse objGenericRestResponse = new RestGenericResponse();
            try
            {
                DataSet dsUserDetails = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", strUserId, strGroupId);
                if (dsUserDetails.Tables.Count > 0)
                {
                    if (dsUserDetails.Tables[0].Rows.Count > 0)
                    {
                        GenericResponse objRes = new GenericResponse();
                        // The raw user and group strings, root path and base URL go to the
                        // manager; this method does not use the looked-up user row.
                        objRes = MFManager.GenerateMandateReportPDF(strUserId, strGroupId, strMandateId, strRootPath, strBaseURL);
                        objGenericRestResponse.ResponseStatus = objRes.ResponseStatus;
                        // The manager's ResponseString is returned as the payload object.
                        objGenericRestResponse.ResponseObject = objRes.ResponseString;
                        // All messages from the manager are appended so the caller sees the report
                        // generator's own errors.
                        objGenericRestResponse.Messages.AddRange(objRes.Messages);
                    }
                    else
                    {
                        objGenericRestResponse.ResponseStatus = false;
                        objGenericRestResponse.Messages.Add("User Id not exists");
                    }
                }
                else
                {
                    objGenericRestResponse.ResponseStatus = false;
                    objGenericRestResponse.Messages.Add("User Id not exists");
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteAPIErrorLog("MFDataFetcher.cs", "GetMFAPIMandateReportPDF", ex);
                objGenericRestResponse.ResponseStatus = false;
                objGenericRestResponse.ResponseString = MsgManager.GetMsgCodeValue("MF155");
            }
            return objGenericRestResponse;
        }
    }
}
