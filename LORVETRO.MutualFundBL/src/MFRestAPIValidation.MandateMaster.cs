/*
 * Validates a mandate master API request and returns its error messages. It copies the session,
 * user, client and product values from the dynamic request into class fields, then runs the shared
 * basic checks. Next it checks MandateStatus and MandateType against their allowed codes, adding
 * one message for each failure.
 */
using System;
using System.Collections.Generic;
using System.Web;
using LORVETRO.GenericBL;
using Newtonsoft.Json;
using LORVETRO.UserBL;

namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        /// <summary>
        /// MF Mandate Master API Validation
        /// </summary>
        public List<string> MFMandateMasterValidation(dynamic queryParameters)
        {
            List<string> lstErrors = new List<string>();

            // These are class fields shared across the partial class, so they must be set before
            // MFBasicDataValidation reads them.
            strJSessionId = queryParameters.strOCToken;
            strUserID = queryParameters.objUserInfo.UserId;
            strGroupID = queryParameters.objUserInfo.GroupId;
            strUCCClientId = queryParameters.strUCCUserId;
            strUCCGroupId = queryParameters.strUCCGroupId;
            strProductCode = queryParameters.strProductCode;

            string MandateStatus = queryParameters.Request.MandateStatus;
            string MandateType = queryParameters.Request.MandateType;

            try
            {
                // The list returned here replaces the empty one, so the mandate checks below add
                // to the basic validation errors.
                lstErrors = MFBasicDataValidation(strJSessionId, strJKey, strUserID, strGroupID, strUCCClientId, strUCCGroupId, strProductCode);


                if (string.IsNullOrEmpty(Convert.ToString(MandateStatus)))
                {
                    isValid = false;
                    lstErrors.Add("Mandate status is not provided");
                }
                else if (string.IsNullOrEmpty(Convert.ToString(MandateStatus)) == false && Convert.ToString(MandateStatus) != "0" && Convert.ToString(MandateStatus) != "1" && Convert.ToString(MandateStatus) != "2")
                {
                    // For example, a status of "3" is not empty and matches none of "0", "1" or
                    // "2", so this message is added.
                    isValid = false;
                    lstErrors.Add("Mandate status should be 0 for ALL or 1 for APPROVED or 2 for ACTIVE");
                }

                if (string.IsNullOrEmpty(Convert.ToString(MandateType)))
                {
                    isValid = false;
                    lstErrors.Add("Mandate Type is not provided");
                }
                else if (string.IsNullOrEmpty(Convert.ToString(MandateType)) == false && Convert.ToString(MandateType) != "0" && Convert.ToString(MandateType) != "I" && Convert.ToString(MandateType) != "X" && Convert.ToString(MandateType) != "E")
                {
                    // The comparison is case-sensitive, so a lowercase "i" also fails.
                    isValid = false;
                    lstErrors.Add("Mandate Type should be 0 or I or X or E");
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller receives any errors
                // gathered before it.
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFMandateMasterValidation", ex.ToString());
            }
            return lstErrors;
        }
    }
}
