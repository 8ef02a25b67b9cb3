/*
 * Validates a request to cancel an SWP order and returns the error messages it finds. It copies
 * session, user, group and product values from the dynamic request into instance fields shared
 * across the partial class. It runs MFBasicDataValidation on those values, then requires exactly
 * one of SWP registration number or gateway order number and checks that value's characters and
 * length. Each failed rule appends a message and clears the instance-level isValid flag.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;
using Newtonsoft.Json;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using LORVETRO.MutualFundBL;

namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        #region MFSWP order cancel
        /// <summary>
        /// The method only ever sets isValid to false, so its starting value must come from
        /// elsewhere in the class.
        /// </summary>
        public List<string> MFSWPOrderCancelValidation(dynamic queryParameters)
        {
            string strSWPRegistrationNo = string.Empty;
            string strGatewayOrderNumber = string.Empty;


            strJSessionId = queryParameters.strOCToken;
            strUserID = queryParameters.strUserId;
            strGroupID = queryParameters.strGroupId;
            strUCCClientId = queryParameters.strUCCUserId;
            strUCCGroupId = queryParameters.strUCCGroupId;
            strProductCode = queryParameters.strProductCode;

            // These dynamic member reads happen before the try block, so any binding failure here
            // reaches the caller instead of being logged.
            strSWPRegistrationNo = queryParameters.Request.SWPRegistrationNo;
            strGatewayOrderNumber = queryParameters.Request.GatewayOrderNumber;

            List<string> lstResult = new List<string>();

            try
            {
                // lstResult is replaced by the basic check's list, so the messages below are
                // appended after its messages.
                lstResult = MFBasicDataValidation(strJSessionId, strJKey, strUserID, strGroupID, strUCCClientId, strUCCGroupId, strProductCode);
                // Empty and filled values on both identifiers fail. For example, registration "A1"
                // with gateway "G9" adds the "should be blank" message.
                if (string.IsNullOrEmpty(strSWPRegistrationNo) && string.IsNullOrEmpty(strGatewayOrderNumber))
                {
                    isValid = false;
                    lstResult.Add("either SWP Registration Number or Gateway Order Number Required");
                }
                else if (!string.IsNullOrEmpty(strSWPRegistrationNo))
                {
                    if (!string.IsNullOrEmpty(strGatewayOrderNumber))
                    {
                        isValid = false;
                        lstResult.Add("Gateway Order Number should be blank if SWP Registration Number Provide");
                    }
                }
                else if (!string.IsNullOrEmpty(strGatewayOrderNumber) && !string.IsNullOrEmpty(strSWPRegistrationNo))
                {
                    isValid = false;
                    lstResult.Add("SWP Registration Number should be blank if Gateway Order Number Provide");
                }

                // The format checks run even when the pairing rule failed, so one request can
                // collect several messages. The alphanumeric test comes first, so the length limit
                // is reported only for valid characters. For example, the 11-character
                // "AB12345678X" gets the length message.
                if (!string.IsNullOrEmpty(strSWPRegistrationNo))
                {
                    if (!GenericMethods.IsAlphaAndNumeric(strSWPRegistrationNo))
                    {
                        isValid = false;
                        lstResult.Add("SWP Registration No should be Alpha numeric");
                    }
                    else if (strSWPRegistrationNo.Length > 10)
                    {
                        isValid = false;
                        lstResult.Add("SWP Registration No contains more than " + "10" + " characters.");
                    }
                }
                if (!string.IsNullOrEmpty(strGatewayOrderNumber))
                {
                    // The order is reversed here: a 30-character value containing symbols reports
                    // only the length message.
                    if (strGatewayOrderNumber.Length > 28)
                    {
                        isValid = false;
                        lstResult.Add("Gateway Order Number contains more than " + "28" + " characters.");
                    }
                    else if (!GenericMethods.IsAlphaAndNumeric(strGatewayOrderNumber))
                    {
                        isValid = false;
                        lstResult.Add("Gateway Order should be Alphanumeric");
                    }
                }

            }
            catch (Exception ex)
            {
                // The generic message is appended after any messages already collected, and the
                // exception details go only to the error log.
                isValid = false;
                lstResult.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFSWPOrderCancelValidation", ex.ToString());
            }

            return lstResult;
        }
        #endregion
    }
}
