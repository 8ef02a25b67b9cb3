/*
 * Validates a dynamic request for an exchange payment-gateway URL call. It copies the session,
 * user, group and product values into instance fields and runs the shared basic-data check. It
 * then requires exactly one of client reference number and gateway order number, and checks the
 * format of whichever is given. Errors are collected in a list returned to the caller, and each
 * failed rule also sets the instance isValid flag to false.
 */
using System;
using System.Collections.Generic;

namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        public List<string> MFExchangePGURLValidation(dynamic queryParameters)
        {

            List<string> strErrors = new List<string>();
            string strclientReferenceNO = string.Empty;
            string stgatewayOrder = string.Empty;
            // These assignments sit outside the try block, so an exception raised while reading
            // the dynamic object here is not logged by the handler below.
            strJSessionId = queryParameters.strOCToken;
            strJKey = queryParameters.strOCTransactionId;
            strUserID = queryParameters.strUserId;
            strGroupID = queryParameters.strGroupId;
            strUCCClientId = queryParameters.strUCCUserId;
            strUCCGroupId = queryParameters.strUCCGroupId;
             strProductCode = queryParameters.strProductCode;
            strclientReferenceNO = Convert.ToString(queryParameters.Request.ClientRefNo);
            stgatewayOrder = Convert.ToString(queryParameters.Request.GatewayOrderNumber);
            try
            {
                // The list returned by the basic check becomes the result, so its errors come
                // first and later rules append to it.
                strErrors = MFBasicDataValidation(strJSessionId, strJKey, strUserID, strGroupID, strUCCClientId, strUCCGroupId, strProductCode);
               
                // Together with the next branch, this accepts only requests where exactly one of
                // the two identifiers is filled in.
                if (string.IsNullOrEmpty(strclientReferenceNO) && string.IsNullOrEmpty(stgatewayOrder))
                {
                    this.isValid = false;
                    strErrors.Add("Client Reference Number and Gateway Order should not be blank");
                }
                else if(!string.IsNullOrEmpty(strclientReferenceNO) && !string.IsNullOrEmpty(stgatewayOrder))
                {
                    this.isValid = false;
                    strErrors.Add("Client Reference Number or Gateway Order should be blank");
                }
                if (!string.IsNullOrEmpty(strclientReferenceNO) && !string.IsNullOrEmpty(strclientReferenceNO))
                {
                    if (!LORVETRO.GenericBL.GenericMethods.IsNumeric(strclientReferenceNO))
                    {
                        this.isValid = false;
                        strErrors.Add("Client Reference Number should be Numeric");
                    }
                    else if (Convert.ToInt64(strclientReferenceNO) > 2147483647 || Convert.ToInt64(strclientReferenceNO) < -2147483648)
                    {
                        this.isValid = false;
                        strErrors.Add("Client Reference Number out of Value");
                    }
                    else if (Convert.ToInt64(strclientReferenceNO) <= 0)
                    {
                        this.isValid = false;
                        strErrors.Add("Client Reference Number Should be Greater then 0");
                    }
                }
                if (!string.IsNullOrEmpty(stgatewayOrder))
                {
                    if (!string.IsNullOrEmpty(stgatewayOrder))
                    {
                        // A 29-character order number adds one error.
                        if (stgatewayOrder.Length > 28)
                        {
                            this.isValid = false;
                            strErrors.Add("Gateway Order Number contains more than " + "28" + " characters.");
                        }
                    }
                }
               
            }
            catch (Exception ex)
            {
                // The exception is only logged, so the caller gets whatever errors were gathered
                // before it and isValid is not changed by it.
                LORVETRO.GenericBL.ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFExchangePGURLValidation", ex.ToString());

            }

            return strErrors;
        }
    }
}
