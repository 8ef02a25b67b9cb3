/*
 * Validates a mutual fund order-cancel request. It copies the session, user, group, UCC and
 * product values from the dynamic request into the class's shared fields and runs the shared basic
 * checks. It then checks the client reference number and the gateway order number. Each failed
 * check appends a message to the returned list and sets the shared isValid flag to false; nothing
 * here sets it back to true.
 */
using System;
using System.Collections.Generic;
using LORVETRO.GenericBL;

namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        public List<string> MFOrderCancelValidation(dynamic queryParameters)
        {

            string strClientReferenceNo = string.Empty;
            string strGatewayOrderNumber = string.Empty;
            // queryParameters is dynamic, so a missing member fails only at run time, and these
            // reads sit outside the try, so such a failure is not caught here.
            strJSessionId = queryParameters.strOCToken;

            strUserID = queryParameters.strUserId;


            strGroupID = queryParameters.strGroupId;

            //UCC
            strUCCClientId = queryParameters.strUCCUserId;
            strUCCGroupId = queryParameters.strUCCGroupId;

            //ProductCode
            strProductCode = queryParameters.strProductCode;

            strClientReferenceNo = queryParameters.Request.ClientRefNo;

            strGatewayOrderNumber = queryParameters.Request.GatewayOrderNumber;

            List<string> lst = new List<string>();
            try
            {
                // strJKey is not read from the request but passed with its current value on the
                // instance; the list returned here replaces the empty one and later checks append
                // to it.
                lst = MFBasicDataValidation(strJSessionId, strJKey, strUserID, strGroupID, strUCCClientId, strUCCGroupId, strProductCode);

                if (string.IsNullOrEmpty(strClientReferenceNo))
                {
                    isValid = false;
                    lst.Add("Client Reference Number is not provided");
                }
                else if (!string.IsNullOrEmpty(strClientReferenceNo))
                {
                    if (!GenericMethods.IsNumeric(strClientReferenceNo))
                    {
                        isValid = false;
                        lst.Add("Client Reference Number should be Numeric");
                    }


                    else if (Convert.ToInt64(strClientReferenceNo) > 2147483647 || Convert.ToInt64(strClientReferenceNo) < -2147483648)
                    {
                        // Enforces Int32 range, e.g. "2147483648" exceeds 2147483647 and is
                        // rejected.
                        isValid = false;
                        lst.Add("Client Reference Number out of Value");
                    }
                }

                if (string.IsNullOrEmpty(strGatewayOrderNumber))
                {
                    isValid = false;
                    lst.Add("Gateway Order Number is not provided");
                }

                else if (!string.IsNullOrEmpty(strGatewayOrderNumber))
                {
                    // Length is tested first, so an over-long value gets only this message; 28
                    // characters pass, 29 fail.
                    if (strGatewayOrderNumber.Length > 28)
                    {
                        isValid = false;
                        lst.Add("Gateway Order Number contains more than " + "28" + " characters.");
                    }
                    else if (!GenericMethods.IsAlphaAndNumeric(strGatewayOrderNumber))
                    {
                        isValid = false;
                        lst.Add("Gateway Order should be Alphanumeric");
                    }
                }
            }
            catch (Exception e)
            {
                // Messages added before the exception stay in the list, the generic one is
                // appended, and the full exception text is logged.
                isValid = false;
                lst.Add("Error occurred, kindly contact administrator");
                GenericBL.ErrorLog.WriteLog(@"MFRestAPIValidation.cs", @"MFOrderCancelValidation", e.ToString());
            }

            // An empty list means every check in this method passed.
            return lst;
        }

    }
}
