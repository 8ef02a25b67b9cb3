/*
 * Validates a request to cancel a mutual fund SIP order and returns the validation messages it
 * collects. It copies session, user, client and product values from the dynamic request into class
 * fields and passes them to MFBasicDataValidation. It then requires exactly one of the SIP
 * registration number or the gateway order number, and checks the format and length of whichever
 * was given. Each failure sets the shared isValid field to false and adds a message to the list.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Web;
using System.Net.Security;
using LORVETRO.UserBL;
using LORVETRO.GenericBL;
using System.Web.UI.WebControls;

namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        public List<string> MFSIPOrderCancelValidation(dynamic queryParameters)
        {
            string strSIPRegistrationNo = string.Empty;
            string strGateWayOrderNo = string.Empty;
            // These values are stored in class fields, not locals. strJKey is passed to the basic
            // check below but is not assigned in this method, so it keeps whatever value the field
            // already holds.
            strJSessionId = queryParameters.strOCToken;
            strUserID = queryParameters.strUserId;
            strGroupID = queryParameters.strGroupId;
            strUCCClientId = queryParameters.strUCCUserId;
            strUCCGroupId = queryParameters.strUCCGroupId;
            strProductCode = queryParameters.strProductCode;
            strSIPRegistrationNo = queryParameters.Request.SIPRegistrationNo;
            strGateWayOrderNo = queryParameters.Request.GatewayOrderNumber;

            List<string> lstLogs = new List<string>();
            try
            {
                // The list returned by the basic check replaces the empty one, so the messages
                // below are appended after any basic-data messages.
                lstLogs = MFBasicDataValidation(strJSessionId, strJKey, strUserID, strGroupID, strUCCClientId, strUCCGroupId, strProductCode);

                //Order No
                if (string.IsNullOrEmpty(strSIPRegistrationNo) && string.IsNullOrEmpty(strGateWayOrderNo))
                {
                    // This applies only when both identifiers are null or empty.
                    isValid = false;
                    lstLogs.Add("either SIP Registration Number or Gateway Order Number Required");
                }
                else if (!string.IsNullOrEmpty(strSIPRegistrationNo))
                {
                    // Supplying both identifiers is rejected. For example, "SIP123" together with
                    // "GW9" adds this message.
                    if (!string.IsNullOrEmpty(strGateWayOrderNo))
                    {
                        isValid = false;
                        lstLogs.Add("Gateway Order Number should be blank if SIP Registration Number Provide");
                    }
                }
                else if (!string.IsNullOrEmpty(strGateWayOrderNo) && !string.IsNullOrEmpty(strSIPRegistrationNo))
                {
                    isValid = false;
                    lstLogs.Add("SIP Registration Number should be blank if Gateway Order Number Provide");
                }
                //Order No
                if (!string.IsNullOrEmpty(strSIPRegistrationNo))
                {
                    //And Check Are Alphabet numeic or not
                    if (GenericMethods.IsAlphaAndNumeric(strSIPRegistrationNo) == false)
                    {
                        isValid = false;
                        lstLogs.Add("SIP Registration No should be Alpha numeric");
                    }
                    else if (strSIPRegistrationNo.Length > Convert.ToInt32("10"))
                    {
                        isValid = false;
                        lstLogs.Add("SIP Registration No contains more than " + "10" + " characters.");
                    }
                }
                if (!string.IsNullOrEmpty(strGateWayOrderNo))
                {
                    // For the gateway number, length is checked before format. A 29-character
                    // value gets only the length message, even if it is not alphanumeric.
                    if (strGateWayOrderNo.Length > Convert.ToInt32("28"))
                    {
                        isValid = false;
                        lstLogs.Add("Gateway Order Number contains more than " + "28" + " characters.");
                    }
                    else if (GenericMethods.IsAlphaAndNumeric(strGateWayOrderNo) == false)
                    {
                        isValid = false;
                        lstLogs.Add("Gateway Order should be Alphanumeric");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception marks the request invalid and adds a generic message. Messages
                // added before the exception stay in the list, and the full exception text goes to
                // the error log.
                isValid = false;
                lstLogs.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFSIPOrderCancelValidation", Convert.ToString(ex));
            }
            return lstLogs;
        }
    }
}
