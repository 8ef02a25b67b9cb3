/*
 * Validates the query parameters of two mutual fund REST calls, profile details and the NFO watch
 * list, and returns a list of error messages. Each method copies the common session and user
 * values into fields shared across the partial class. It then lets MFBasicDataValidation check
 * those values and supply the starting list, appends its own field checks, and sets the shared
 * isValid flag to false on each failure. Exceptions inside the checks are logged and swallowed, so
 * callers get whatever errors were gathered before the exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Data;
using LORVETRO.GenericBL;
using LORVETRO.UserBL;

namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        #region MFGetProfileDetails
        public List<string> MFGetProfileDetailsValidation(dynamic queryParameters)
        {
            List<string> lstErrors = new List<string>();
            string strProfileId = string.Empty;

            // These assignments sit outside the try, so a failure reading a dynamic member is
            // neither caught nor logged here.
            strJSessionId = queryParameters.strOCToken;
            strJKey = queryParameters.strOCTransactionId;
            strUserID = queryParameters.strUserId;
            strGroupID = queryParameters.strGroupId;
            strUCCClientId = queryParameters.strUCCUserId;
            strUCCGroupId = queryParameters.strUCCGroupId;
            strProductCode = queryParameters.strProductCode;
            strProfileId = queryParameters.strProfileId;

            try
            {
                // Replaces the empty list created above, so the profile checks below append to
                // whatever basic validation returned.
                lstErrors = MFBasicDataValidation(strJSessionId, strJKey, strUserID, strGroupID, strUCCClientId, strUCCGroupId, strProductCode);

                // The else-if yields at most one profile message, and a missing id takes
                // precedence over a non-numeric one.
                if (String.IsNullOrEmpty(strProfileId))
                {
                    isValid = false;
                    lstErrors.Add("Profile Id is not provided");
                }
                else if (!GenericMethods.IsNumeric(strProfileId))
                {
                    isValid = false;
                    lstErrors.Add("Profile Id should be numeric");
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFGetProfileDetailsValidation", ex.ToString());
            }
            return lstErrors;
        }
        #endregion
        #region MFGetNFOWatchList
        public List<string> MFGetNFOWatchListValidation(dynamic queryParameters, DataTable dtExchMaster)
        {
            List<string> lstErrors = new List<string>();
            string strExchangeCode = string.Empty;

            strJSessionId = queryParameters.strOCToken;
            strJKey = queryParameters.strOCTransactionId;
            strUserID = queryParameters.strUserId;
            strGroupID = queryParameters.strGroupId;
            strUCCClientId = queryParameters.strUCCUserId;
            strUCCGroupId = queryParameters.strUCCGroupId;
            strExchangeCode = queryParameters.strExchCode;
            strProductCode = queryParameters.strProductCode;

            try
            {
                lstErrors = MFBasicDataValidation(strJSessionId, strJKey, strUserID, strGroupID, strUCCClientId, strUCCGroupId, strProductCode);

                // The exchange code is optional, and an empty or null value skips both checks.
                if (!String.IsNullOrEmpty(strExchangeCode))
                {
                    if (!GenericMethods.IsNumeric(strExchangeCode))
                    {
                        isValid = false;
                        lstErrors.Add("Exchange Code should be numeric");
                    }
                    else
                    {
                        // Converting to Int64 normalises the text, so "05" becomes the filter
                        // "nExchangeCode=5", which is matched against the exchange master rows. No
                        // matching row means the code is unknown.
                        string strFilter = "nExchangeCode=" + Convert.ToInt64(strExchangeCode);
                        if (dtExchMaster.Select(strFilter).Length == 0)
                        {
                            isValid = false;
                            lstErrors.Add("Invalid Exchange Code.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFGetNFOWatchListValidation", ex.ToString());
            }
            return lstErrors;
        }
        #endregion
    }
}
