/*
 * Validates the parameters of a mutual fund scheme master request and returns the error messages
 * it collects. Session and user identifiers are copied into the class's shared fields and checked
 * by MFBasicDataValidation. AMC and scheme filters then go through MFAMCSchemeValidation, and the
 * scheme token and paging values are checked in this method. The trimmed strLastUpdateTime and
 * strSchemeName are written back onto the dynamic request object, so the caller sees the cleaned
 * values. Each failure found here also sets isValid to false.
 */
using LORVETRO.GenericBL;
using System;
using System.Collections.Generic;
using System.Web;
namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        #region MFSchemeMasterValidation
        public List<string> MFSchemeMasterValidation(dynamic queryParameters)
        {
            string amcCode = string.Empty, schemeCode = string.Empty;
            string optionCode = string.Empty, schemeType = string.Empty, schemeToken = string.Empty;
            string schemeName = string.Empty;
            string pageNo = string.Empty;
            string noOfRecordPerPage = string.Empty;

            // These identifiers are stored in instance fields, not locals, so they stay on the
            // object after this call returns.
            strJSessionId = queryParameters.strOCToken;
            strJKey = queryParameters.strOCTransactionId;
            strUserID = queryParameters.strUserId;
            strGroupID = queryParameters.strGroupId;
            strUCCClientId = queryParameters.strUCCUserId;
            strUCCGroupId = queryParameters.strUCCGroupId;
            strProductCode = queryParameters.strProductCode;

            amcCode = queryParameters.strAMCCode;
            schemeType = queryParameters.strSchemeType;
            schemeCode = queryParameters.strSchemeCode;
            optionCode = queryParameters.strOptionCode;
            schemeName = queryParameters.strSchemeName;
            schemeToken = queryParameters.strSchemeToken;
            // A missing PageNo or NoOfRecordPerPage becomes an empty string, which skips its
            // paging check below.
            pageNo = queryParameters.Request.PageNo != null ? queryParameters.Request.PageNo : string.Empty;
            noOfRecordPerPage = queryParameters.Request.NoOfRecordPerPage != null ? queryParameters.Request.NoOfRecordPerPage : string.Empty;

            List<string> errorMessages = new List<string>();

            try
            {
                // The basic data errors form the starting list that the later checks append to.
                errorMessages = MFBasicDataValidation(strJSessionId, strJKey, strUserID, strGroupID, strUCCClientId, strUCCGroupId, strProductCode);

                // A null or empty filter becomes "-1" before scheme validation. A whitespace-only
                // value is trimmed to an empty string instead.
                amcCode = string.IsNullOrEmpty(amcCode) ? "-1" : amcCode.Trim();
                schemeType = string.IsNullOrEmpty(schemeType) ? "-1" : schemeType.Trim();
                schemeCode = string.IsNullOrEmpty(schemeCode) ? "-1" : schemeCode.Trim();
                optionCode = string.IsNullOrEmpty(optionCode) ? "-1" : optionCode.Trim();
            
                // Convert.ToString turns a null dynamic value into an empty string, so the writes
                // back to the request never store null.
                queryParameters.strLastUpdateTime = string.IsNullOrWhiteSpace(Convert.ToString(queryParameters.strLastUpdateTime)) ? string.Empty : Convert.ToString(queryParameters.strLastUpdateTime).Trim();
                queryParameters.strSchemeName = string.IsNullOrWhiteSpace(Convert.ToString(queryParameters.strSchemeName)) ? string.Empty : Convert.ToString(queryParameters.strSchemeName).Trim();

                List<string> schemeErrorMessages = MFAMCSchemeValidation(amcCode, schemeType, schemeCode, optionCode, Convert.ToString(queryParameters.strLastUpdateTime), schemeName);
                if (errorMessages == null)
                {
                    errorMessages = schemeErrorMessages;
                }
                else if (schemeErrorMessages != null && !ReferenceEquals(schemeErrorMessages, errorMessages))
                {
                    errorMessages.AddRange(schemeErrorMessages);
                }

                if (!string.IsNullOrEmpty(schemeToken))
                {
                    // The length and character checks run independently, so a 16-character token
                    // with invalid characters gets both messages.
                    if (schemeToken.Length > 15)
                    {
                        isValid = false;
                        errorMessages.Add("Scheme Token contains more than " + 15 + " characters.");
                    }

                    // A false result from ContainSpecialCharacters with "N" marks the token as
                    // invalid.
                    if (!MFCommonMethods.ContainSpecialCharacters(schemeToken, "N"))
                    {
                        isValid = false;
                        errorMessages.Add("Scheme Token contains invalid characters.");
                    }
                }
                if (!string.IsNullOrEmpty(pageNo))
                {
                    // The else-if chain reports at most one message per value. For example, "0" is
                    // numeric but fails the greater-than-zero test. "3000000000" passes that test,
                    // but it exceeds Int32.MaxValue (2147483647), so it reports out of value.
                    if (!GenericMethods.IsNumeric(pageNo))
                    {
                        isValid = false;
                        errorMessages.Add("Page No should be numeric");
                    }
                    else if (Convert.ToInt64(pageNo) <= 0)
                    {
                        isValid = false;
                        errorMessages.Add("Page No should be greater than 0");
                    }
                    else if (Convert.ToInt64(pageNo) > Int32.MaxValue || Convert.ToInt64(pageNo) < Int32.MinValue)
                    {
                        isValid = false;
                        errorMessages.Add("Page No out of Value");
                    }
                }
                if (!string.IsNullOrEmpty(noOfRecordPerPage))
                {
                    // Records per page follows the same three-step rule as Page No.
                    if (!GenericMethods.IsNumeric(noOfRecordPerPage))
                    {
                        isValid = false;
                        errorMessages.Add("No.Of record Per Page should be numeric");
                    }
                    else if (Convert.ToInt64(noOfRecordPerPage) <= 0)
                    {
                        isValid = false;
                        errorMessages.Add("No.Of record Per Page should be greater than 0");
                    }
                    else if (Convert.ToInt64(noOfRecordPerPage) > Int32.MaxValue || Convert.ToInt64(noOfRecordPerPage) < Int32.MinValue)
                    {
                        isValid = false;
                        errorMessages.Add("No.Of record Per Page out of Value");
                    }
                }

            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller gets whatever messages
                // were collected before the failure.
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFSchemeMasterListValidation", ex.ToString());
            }

            return errorMessages;
        }
        #endregion
    }
}
