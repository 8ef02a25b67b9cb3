/*
 * Validates incoming mutual-fund API requests for deleting a profile and for listing profiles,
 * returning a list of error messages. Both methods start from the shared MFBasicDataValidation
 * result. The delete check also stores the caller's session values on the instance and adds
 * profile-id rules. Exceptions are logged rather than rethrown.
 */
using LORVETRO.GenericBL;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        public List<string> MFDeleteProfileValidation(dynamic queryParameters)
        {
            List<string> listMFDeleteProfileValidationErrors = new List<string>();
            string profileId = string.Empty;
            // These fields are assigned before validation so MFBasicDataValidation and later code
            // on this instance read the same request values; strJKey is not set here and keeps
            // whatever value the instance already holds.
            this.strJSessionId = queryParameters.strOCToken;
            this.strUserID = queryParameters.strUserId;
            this.strGroupID = queryParameters.strGroupId; 
            this.strUCCClientId = queryParameters.strUCCUserId; 
            this.strUCCGroupId = queryParameters.strUCCGroupId; 
            profileId = queryParameters.Request.ProfileId;
            this.strProductCode = queryParameters.strProductCode;
            try
            {
                // The basic-check list replaces the empty one, so profile errors below are
                // appended after any session or user errors.
                listMFDeleteProfileValidationErrors = MFBasicDataValidation(strJSessionId, strJKey, strUserID, strGroupID, strUCCClientId, strUCCGroupId, strProductCode);
               
                if (string.IsNullOrEmpty(profileId))
                {
                    this.isValid = false;
                    listMFDeleteProfileValidationErrors.Add("Profile Id is not provided");
                }
                else if (!string.IsNullOrEmpty(profileId) && !GenericMethods.IsNumeric(profileId))
                {
                    this.isValid = false;
                    listMFDeleteProfileValidationErrors.Add("Profile Id should be numeric");
                }
            }
            catch (Exception ex)
            {
                // On an exception the method still returns the list as it stood when the failure
                // happened.
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFDeleteProfileValidation", ex.ToString());
            }
            return listMFDeleteProfileValidationErrors;
        }
        public List<string> MFGetProfileListValidation(dynamic queryParameters)
        {
            List<string> listValidationErrors = new List<string>();
            try
            {
                // Unlike the delete check, this passes strOCTransactionId in the second position
                // and converts each value to string without storing it on the instance.
                listValidationErrors = MFBasicDataValidation(Convert.ToString(queryParameters.strOCToken), Convert.ToString(queryParameters.strOCTransactionId), Convert.ToString(queryParameters.strUserId), Convert.ToString(queryParameters.strGroupId), Convert.ToString(queryParameters.strUCCUserId), Convert.ToString(queryParameters.strUCCGroupId), Convert.ToString(queryParameters.strProductCode));
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "ValidateGetMFProfileList", ex.ToString());
            }
            return listValidationErrors;
        }
    }
}
