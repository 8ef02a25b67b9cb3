/*
 * Checks the request parameters of a systematic order book detail query and gathers one message
 * for each problem found. The shared token, user, group and product checks run first through
 * MFBasicDataValidation, and the list it returns becomes the message list. The SIP registration
 * number, page number and records per page are then checked in turn. Each failure clears the
 * class-level isValid flag, so callers read both the returned messages and that flag.
 */
using LORVETRO.GenericBL;
using System;
using System.Collections.Generic;
using System.Data;

namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        public List<string> MFSystematicOrderBookDetailValidation(dynamic queryParameters, DataTable dtAMCMaster)
        {
            // Reset before each call so a failure from an earlier validation does not carry over.
            isValid = true;
            List<string> message = new List<string>();
            try
            {
                // With no Request object all three values are empty, so both the SIP registration
                // message and the page number message are added.
                string strSIPRegNo = (queryParameters.Request != null ? queryParameters.Request.SIPRegNo : string.Empty);
                string strPageNo = (queryParameters.Request != null ? queryParameters.Request.PageNo : string.Empty);
                string strNoOfRecordPerPage = (queryParameters.Request != null ? queryParameters.Request.NoOfRecordPerPage : string.Empty);

                // Must come before any Add call because it replaces the list, and messages added
                // earlier would be lost.
                message = MFBasicDataValidation(Convert.ToString(queryParameters.strOCToken), string.Empty, Convert.ToString(queryParameters.strUserId), Convert.ToString(queryParameters.strGroupId), string.Empty, string.Empty, Convert.ToString(queryParameters.strProductCode));
                if (string.IsNullOrEmpty(strSIPRegNo))
                {
                    isValid = false;
                    message.Add("SIP Registration Code is not provided");
                }

                if (!string.IsNullOrEmpty(strSIPRegNo))
                {
                    if (!GenericMethods.IsNumeric(strSIPRegNo))
                    {
                        isValid = false;
                        message.Add("SIP Registration No should be numeric");
                    }
                }

                // The page number is required, unlike records per page below.
                if (string.IsNullOrEmpty(strPageNo))
                {
                    isValid = false;
                    message.Add("Page No is not provided");
                }
                else if (!string.IsNullOrEmpty(strPageNo))
                {
                    if (!GenericMethods.IsNumeric(strPageNo))
                    {
                        isValid = false;
                        message.Add("Page No should be numeric");
                    }
                    else if (Convert.ToInt64(strPageNo) <= 0)
                    {
                        isValid = false;
                        message.Add("Page No should be greater than 0");
                    }
                    else if (Convert.ToInt64(strPageNo) > int.MaxValue ||
                             Convert.ToInt64(strPageNo) < int.MinValue)
                    {
                        // A value such as 3000000000, if accepted as numeric, passes the positive
                        // check but exceeds int.MaxValue (2147483647) and ends here.
                        isValid = false;
                        message.Add("Page No out of Value");
                    }
                }


                // Records per page is optional, and an empty value adds no message.
                if (!string.IsNullOrEmpty(strNoOfRecordPerPage))
                {
                    if (!GenericMethods.IsNumeric(strNoOfRecordPerPage))
                    {
                        isValid = false;
                        message.Add("No.Of record Per Page should be numeric");
                    }
                    else if (Convert.ToInt64(strNoOfRecordPerPage) <= 0)
                    {
                        isValid = false;
                        message.Add("No.Of record Per Page should be greater than 0");
                    }
                    else if (Convert.ToInt64(strNoOfRecordPerPage) > int.MaxValue ||
                             Convert.ToInt64(strNoOfRecordPerPage) < int.MinValue)
                    {
                        isValid = false;
                        message.Add("No.Of record Per Page out of Value");
                    }
                }

            }
            catch (Exception ex)
            {
                // If a conversion throws, such as for a value too large for a long, the error is
                // logged and the messages gathered so far are returned, with isValid left as it
                // was at that point.
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFSystematicOrderBookValidation", ex.ToString());
            }
            // The pass or fail result is left in isValid, while this list carries the reasons.
            return message;
        }
    }
}
