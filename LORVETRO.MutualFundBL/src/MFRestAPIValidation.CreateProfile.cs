/*
 * Validates a mutual-fund create-profile request and collects readable error messages.
 * MFCreateProfileValidation copies the caller and request values from the dynamic parameters,
 * starts its error list with MFBasicDataValidation's result, then checks profile id, name, default
 * flag, update type and each scheme entry in turn. Each failed check clears the shared isValid
 * flag and appends a message, so the caller gets every problem together. Exchange and scheme codes
 * are looked up in the two master tables passed in.
 */
using LORVETRO.GenericBL;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        /// <summary>
        /// Pass or fail is also recorded in isValid, and the catch block clears it without adding a
        /// message, so callers should read both.
        /// </summary>
        public List<string> MFCreateProfileValidation(dynamic queryParameters, DataTable dtExchangeMaster, DataTable dtCompleteSchemeMaster)
        {
            string strProfileId = string.Empty;
            string strProfileName = string.Empty;
            string strDefault = string.Empty;
            string strUpdateType = string.Empty;
            // These go into instance fields rather than locals, so they stay set on the object
            // after the call; strJKey is not assigned here and uses whatever the instance already
            // holds.
            strJSessionId = queryParameters.strOCToken;
            strUserID = queryParameters.strUserId;
            strGroupID = queryParameters.strGroupId;
            strUCCClientId = queryParameters.strUCCUserId;
            strUCCGroupId = queryParameters.strUCCGroupId;
            strProfileId = queryParameters.Request.ProfileId;
            strProfileName = queryParameters.Request.ProfileName;
            strDefault = queryParameters.Request.Default;
            strUpdateType = queryParameters.Request.UpdateType;
            strProductCode = queryParameters.strProductCode;
            List<string> errList = new List<string>();
            try
            {
                // Assignment replaces the empty list, so the basic checks' messages come first and
                // later checks append after them.
                errList = MFBasicDataValidation(strJSessionId, strJKey, strUserID, strGroupID, strUCCClientId, strUCCGroupId,strProductCode);
                // The text -1 is the one non-numeric id accepted, and the update-type check below
                // treats it as a new profile.
                if (String.IsNullOrEmpty(strProfileId)) { isValid = false; errList.Add("Profile Id is not provided"); }
                else if (strProfileId != "-1" && !LORVETRO.GenericBL.GenericMethods.IsNumeric(strProfileId)) { isValid = false; errList.Add("Profile Id should be numeric"); }

                // Each chain stops at its first failure, so an 11-character name reports only the
                // length message even if it also holds symbols.
                if (String.IsNullOrEmpty(strProfileName)) { isValid = false; errList.Add("Profile Name is not provided"); }
                else if (strProfileName.Length > 10) { isValid = false; errList.Add("Profile Name cannot be of more than 10 characters"); }
                else if (!LORVETRO.GenericBL.GenericMethods.IsAlphaAndNumeric(strProfileName)) { isValid = false; errList.Add("Profile Name should contain only alphanumeric characters"); }

                if (String.IsNullOrEmpty(strDefault)) { isValid = false; errList.Add("Default is not provided"); }
                else if (strDefault != "Y" && strDefault != "N") { isValid = false; errList.Add("Default value should be Y or N"); }

                if (String.IsNullOrEmpty(strUpdateType)) { isValid = false; errList.Add("Update type is not provided"); }
                else if (strUpdateType != "A" && strUpdateType != "R" && strUpdateType != "D") { isValid = false; errList.Add("Update type should be A or R or D"); }
                else if (!String.IsNullOrEmpty(strUpdateType) && strProfileId == "-1" && strUpdateType != "A") { isValid = false; errList.Add("Update type should be A if Create New Profile."); }

                if (queryParameters.Request["SchemeList"].Count == 0)
                { isValid = false; errList.Add("Scheme Detail is not provided"); }
                else
                {
                    dynamic schemeList = queryParameters.Request.SchemeList; //---DYNAMIC
                    int iRec = 1;
                    // Holds pairs already seen in this request; a row is added only after its
                    // record is checked, so the first of two identical records passes and the
                    // later one is reported.
                    DataTable dt = new DataTable();
                    dt.Columns.Add("ExchangeCode", typeof(System.String));
                    dt.Columns.Add("SchemeCode", typeof(System.String));
                    // A count equal to the configured maximum is still accepted; above it, no
                    // record is checked.
                    if (schemeList.Count <= MFConfigManager.MF_MAX_PROFILESCHEMES)
                    {
                        foreach (JObject ds in schemeList)
                        {
                            DataRow dr = dt.NewRow();
                            // Single quotes are doubled so a code containing one stays inside its
                            // quoted literal in the filter expression.
                            string strRow = "ExchangeCode='" + Convert.ToString(ds.Value<string>("ExchangeCode")).Replace("'", "''") + "' and SchemeCode='" + Convert.ToString(ds.Value<string>("SchemeCode")).Replace("'", "''") + "'";
                            DataRow[] foundRows;
                            foundRows = dt.Select(strRow);
                            if (foundRows != null && foundRows.Length > 0)
                            {
                                isValid = false;
                                // If records 1 and 3 both hold exchange 1 and scheme 101, this
                                // reports Record No:3.
                                errList.Add("Record No:" + Convert.ToString(iRec) + " Scheme Code already exists");
                            }
                            if (string.IsNullOrWhiteSpace(ds.Value<string>("ExchangeCode")))
                            {
                                isValid = false;
                                errList.Add("Record no:" + Convert.ToString(iRec) + " Exchange Code Cannot be Empty");
                            }
                            else if (!String.IsNullOrEmpty(ds.Value<string>("ExchangeCode")))
                            {
                                if (!LORVETRO.GenericBL.GenericMethods.IsNumeric(ds.Value<string>("ExchangeCode")))
                                { isValid = false; errList.Add("Exchange Code should be numeric"); }
                                else
                                {
                                    // Going through Int64 writes the code as an unquoted integer,
                                    // so text such as 007 is searched as nExchangeCode=7.
                                    string whereFirstString = "nExchangeCode=" + Convert.ToInt64(ds.Value<string>("ExchangeCode"));
                                    if (dtExchangeMaster.Select(whereFirstString).Length == 0)
                                    { isValid = false; errList.Add("Record no:" + Convert.ToString(iRec) + " Exchange Code is invalid"); }
                                }
                            }
                            if (string.IsNullOrWhiteSpace(ds.Value<string>("SchemeCode")))
                            {
                                isValid = false;
                                errList.Add("Record no:" + Convert.ToString(iRec) + " Scheme Code Cannot be Empty");
                            }
                            else if (!String.IsNullOrEmpty(ds.Value<string>("SchemeCode")))
                            {
                                if (!LORVETRO.GenericBL.GenericMethods.IsNumeric(ds.Value<string>("SchemeCode")))
                                { isValid = false; errList.Add("Scheme Code should be numeric"); }
                                else
                                {
                                    string whereFirstString = "nSchemeCode=" + Convert.ToInt64(ds.Value<string>("SchemeCode"));
                                    // The scheme is matched by code alone, not paired with its
                                    // exchange.
                                    if (dtCompleteSchemeMaster.Select(whereFirstString).Length == 0)
                                    { isValid = false; errList.Add("Record no:" + Convert.ToString(iRec) + " Scheme Code is invalid"); }
                                }
                            }
                            // The raw text is stored, so duplicates are compared as strings and 7
                            // and 07 count as different.
                            dr["ExchangeCode"] = Convert.ToString(ds.Value<string>("ExchangeCode"));
                            dr["SchemeCode"] = Convert.ToString(ds.Value<string>("SchemeCode"));
                            dt.Rows.InsertAt(dr, iRec - 1);
                            iRec++;
                        }
                    }
                    else { isValid = false; errList.Add($"Max {MFConfigManager.MF_MAX_PROFILESCHEMES} scheme allowed per profile"); }
                }

            }
            catch (Exception ex)
            {
                // Messages added before the exception stay in the list; the full exception text
                // goes to the log.
                isValid = false;
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFCreateProfileValidation", ex.ToString());
            }
            return errList;
        }
    }
}
