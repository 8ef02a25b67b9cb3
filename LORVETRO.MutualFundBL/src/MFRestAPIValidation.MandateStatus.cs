/*
 * Validates a mandate status request by copying the caller's identifiers from the dynamic query
 * parameters into class members, running the shared basic checks, then requiring a numeric
 * internal reference number and returning all error messages.
 */
using LORVETRO.GenericBL;
using LORVETRO.UserBL;
using System.Collections.Generic;
using System;
using static System.Net.Mime.MediaTypeNames;

namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        #region MandateStatusValidation
        public List<string> MandateStatusValidation(dynamic queryParameters)
        {
            List<string> lstErrors = new List<string>();
            string strInternalRefNo = string.Empty;
            // These reads sit outside the try, so a missing dynamic member throws to the caller
            // instead of being logged.
            strJSessionId = queryParameters.strOCToken;
            strJKey = queryParameters.strOCTransactionId;
            strUserID = queryParameters.strUserId;
            strGroupID = queryParameters.strGroupId;
            strUCCClientId = queryParameters.strUCCUserId;
            strUCCGroupId = queryParameters.strUCCGroupId;
            strProductCode = queryParameters.strProductCode;
            strInternalRefNo = queryParameters.Request.IntRefNo;
            try
            {

                // The list returned by the basic checks replaces the empty one, and the
                // reference-number errors are appended to it.
                lstErrors = MFBasicDataValidation(strJSessionId, strJKey,strUserID,strGroupID,strUCCClientId,strUCCGroupId,strProductCode);

                if (string.IsNullOrEmpty(strInternalRefNo))
                {
                    isValid = false;
                    lstErrors.Add("Internal References number is not provided.");
                }
                else if (!string.IsNullOrEmpty(strInternalRefNo) && !GenericMethods.IsNumeric(strInternalRefNo))
                {
                    // isValid is only ever cleared here, never set true.
                    isValid = false;
                    lstErrors.Add("Internal References number should be Numeric only");
                }
            }
            catch(Exception ex)
            {
                // After an exception, the errors gathered so far are still returned.
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "MandateStatusValidation", ex.ToString());
            }

            return lstErrors;
        }
        #endregion MandateStatusValidation
    }
}
