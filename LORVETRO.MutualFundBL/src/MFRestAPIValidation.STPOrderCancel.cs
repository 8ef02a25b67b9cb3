/*
 * Validates a mutual fund STP order cancellation request. It copies session and user identifiers
 * from the dynamic query into fields shared with the rest of the partial class, then runs the
 * common basic-data check. It then requires exactly one of the STP registration number or the
 * gateway order number, and checks the format of whichever is present. Problems are collected as
 * messages in the returned list, and each failure clears the shared isValid flag.
 */
using static LORVETRO.GenericBL.GenericMethods;
using static LORVETRO.GenericBL.ErrorLog;
using LORVETRO.GenericBL;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;

namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        public List<string> MFSTPOrderCancelValidation(dynamic queryParameters)
        {
            string strSTPRegistrationNo = string.Empty;
            string strGatewayOrderNumber = string.Empty;
            // These assignments happen before the try, so an exception raised while reading
            // queryParameters reaches the caller instead of the catch below.
            strJSessionId = queryParameters.strOCToken;
            strUserID = queryParameters.strUserId;
            strGroupID = queryParameters.strGroupId;
            strUCCClientId = queryParameters.strUCCUserId;
            strUCCGroupId = queryParameters.strUCCGroupId;
            strProductCode = queryParameters.strProductCode;

            strSTPRegistrationNo = queryParameters.Request.STPRegistrationNo;
            strGatewayOrderNumber = queryParameters.Request.GatewayOrderNumber;
            List<string> lstStatusAndException = new List<string>();

            try
            {
                // The list from the basic check becomes the result list, so its messages come
                // first and the STP checks append after them.
                lstStatusAndException = MFBasicDataValidation(strJSessionId, strJKey, strUserID, strGroupID, strUCCClientId, strUCCGroupId, strProductCode);

                if (string.IsNullOrEmpty(strSTPRegistrationNo) && string.IsNullOrEmpty(strGatewayOrderNumber))
                {
                    isValid = false;
                    lstStatusAndException.Add("either STP Registration Number or Gateway Order Number Required");
                }

                else if (!string.IsNullOrEmpty(strSTPRegistrationNo))
                {
                    // When both numbers are given, only this message is added, because the
                    // following else branch is not reached.
                    if (!string.IsNullOrEmpty(strGatewayOrderNumber))
                    {
                        lstStatusAndException.Add("Gateway Order Number should be blank if STP Registration Number Provide");
                        isValid = false;
                    }

                }

                else if (!string.IsNullOrEmpty(strGatewayOrderNumber))
                {
                    if (!string.IsNullOrEmpty(strSTPRegistrationNo))
                    {
                        lstStatusAndException.Add("STP Registration Number should be blank if Gateway Order Number Provide");
                        isValid = false;
                    }
                }

                // Format checks run regardless of the exclusivity result, so a request with both
                // values can collect format messages too. Alphanumeric is tested before length, so
                // an 11-character value containing a symbol reports only the alphanumeric error.
                if(!string.IsNullOrEmpty(strSTPRegistrationNo))
                {
                    if (!IsAlphaAndNumeric(strSTPRegistrationNo))
                    {
                        lstStatusAndException.Add("STP Registration No should be Alpha numeric");
                        isValid = false;
                    }

                    else if (strSTPRegistrationNo.Length > 10)
                    {
                        lstStatusAndException.Add("STP Registration No contains more than " + "10" + " characters.");
                        isValid = false;
                    }

                }

                if (!string.IsNullOrEmpty(strGatewayOrderNumber))
                {
                    // Length is tested first here, so a 30-character value is reported as too long
                    // whatever its characters.
                    if (strGatewayOrderNumber.Length > 28)
                    {
                        lstStatusAndException.Add("Gateway Order Number contains more than " + "28" + " characters.");
                        isValid = false;
                    }

                    else if (!GenericMethods.IsAlphaAndNumeric(strGatewayOrderNumber))
                    {
                        lstStatusAndException.Add("Gateway Order should be Alphanumeric");
                        isValid = false;
                    }

                }
            }

            catch (Exception ex)
            {
                // The returned list keeps any messages added before the exception, followed by
                // this generic one; the exception details go only to the log.
                isValid = false;
                lstStatusAndException.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFSTPOrderCancelValidation", ex.ToString());
            }
            return lstStatusAndException;
        }
    }
}
