/*
 * Checks an order-book request that arrives as a dynamic object and builds a list of error
 * messages, clearing the shared isValid field on every failed rule. The list starts as the
 * messages returned by MFBasicDataValidation for the token, user, group and product. Each request
 * field is then checked in turn: exchange code, AMC code (looked up in the supplied AMC master
 * table), transaction type, order status, dates, page number and records per page. Callers read
 * isValid after the call, next to the returned list. Any exception is logged, and the list built
 * up to that point is returned.
 */
using LORVETRO.GenericBL;
using RMSComp;
using LORVETRO.TradingBL;
using LORVETRO.UserBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Web;

using System.Linq;
using System.Collections.Generic;


namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        public List<string> MFGetOrderBookValidation(dynamic queryParameters, DataTable dtAMCMaster, string strOrderBookType)
        {
            // isValid is an instance field shared with the class's other validators, so it is
            // reset here to keep an earlier call's result from carrying over; read it before
            // calling another validator.
            isValid = true;
            List<string> Messages = new List<string>();
            try
            {
                // A missing field becomes an empty string, so the required-field checks below
                // report it as "not provided" rather than failing on null.
                string strExchangeCode = queryParameters.Request.ExchangeCode == null ? string.Empty : Convert.ToString(queryParameters.Request.ExchangeCode);
                string strAMCCode = queryParameters.Request.AMCCode == null ? string.Empty : Convert.ToString(queryParameters.Request.AMCCode);
                string strTransactionType = queryParameters.Request.TransactionType == null ? string.Empty : Convert.ToString(queryParameters.Request.TransactionType);
                string strOrderStatus = queryParameters.Request.OrderStatus == null ? string.Empty : Convert.ToString(queryParameters.Request.OrderStatus);
                string strFromDate = queryParameters.Request.FromDate == null ? string.Empty : Convert.ToString(queryParameters.Request.FromDate);
                string strToDate = queryParameters.Request.ToDate == null ? string.Empty : Convert.ToString(queryParameters.Request.ToDate);
                string strPageNo = queryParameters.Request.PageNo == null ? string.Empty : Convert.ToString(queryParameters.Request.PageNo);
                string strNoOfRecordPerPage = queryParameters.Request.NoOfRecordPerPage == null ? string.Empty : Convert.ToString(queryParameters.Request.NoOfRecordPerPage);
                // The list returned here replaces the empty one created above, so every message
                // added below is appended after the basic-data messages.
                var msgResult = MFBasicDataValidation(Convert.ToString(queryParameters.strOCToken), string.Empty, Convert.ToString(queryParameters.strUserId), Convert.ToString(queryParameters.strGroupId), string.Empty, string.Empty, Convert.ToString(queryParameters.strProductCode));
                Messages = msgResult;
                // Only the exact strings "0" to "3" are accepted, so "01" or " 1" fails with the
                // range message.
                if (string.IsNullOrEmpty(strExchangeCode))
                {
                    isValid = false;
                    Messages.Add("Exchange Code is not provided");
                }
                else if (!string.IsNullOrEmpty(strExchangeCode) && strExchangeCode != "0" && strExchangeCode != "1" && strExchangeCode != "2" && strExchangeCode != "3")
                {
                    isValid = false;
                    Messages.Add("Exchange Code should be 0 or 1 or 2 or 3");
                }
                if (string.IsNullOrEmpty(strAMCCode))
                {
                    isValid = false;
                    Messages.Add("AMC Code is not provided");
                }
                else if (!string.IsNullOrEmpty(strAMCCode))
                {
                    // The else-if chain reports only the first AMC rule that fails. Length is
                    // checked first, then characters, then the master lookup. A code of "0" skips
                    // the lookup and passes.
                    if (strAMCCode.Length > 15)
                    {
                        isValid = false;
                        Messages.Add("AMC Code contains more than " + "15" + " characters.");
                    }
                    else if (!MFCommonMethods.ContainSpecialCharacters(strAMCCode, "N"))
                    {
                        isValid = false;
                        Messages.Add("AMC Code contains invalid characters.");
                    }
                    else if (!string.IsNullOrEmpty(strAMCCode) && strAMCCode != "0")
                    {
                        // This matches master rows whose sAMCCode column equals the code exactly.
                        // When nothing matches, Select returns an empty array, which is reported
                        // as invalid.
                        string filterExpression = "sAMCCode='" + strAMCCode + "'";
                        DataRow[] drResult = dtAMCMaster.Select(filterExpression);
                        if (drResult == null || drResult.Length == 0)
                        {
                            isValid = false;
                            Messages.Add("AMC Code is invalid");
                        }
                    }
                }
                // The comparison is exact and case-sensitive: "P", "R", "A" and "Switch" pass,
                // while "p" or "switch" fail.
                if (string.IsNullOrEmpty(strTransactionType))
                {
                    isValid = false;
                    Messages.Add("Transaction type is not provided");
                }
                else if (strTransactionType != "P" && strTransactionType != "R" && strTransactionType != "A" && strTransactionType != "Switch")
                {
                    isValid = false;
                    Messages.Add("Transaction Type is Invalid");
                }
                if (string.IsNullOrEmpty(strOrderStatus))
                {
                    isValid = false;
                    Messages.Add("Order Status is not provided");
                }
                else if (strOrderStatus != 0.ToString() &&
                        strOrderStatus != 1.ToString() &&
                        strOrderStatus != 2.ToString() &&
                        strOrderStatus != 3.ToString() &&
                        strOrderStatus != 4.ToString() &&
                        strOrderStatus != 5.ToString() &&
                        strOrderStatus != 6.ToString() &&
                        strOrderStatus != 7.ToString() &&
                        strOrderStatus != 8.ToString() &&
                        strOrderStatus != 9.ToString() &&
                        strOrderStatus != 10.ToString() &&
                        strOrderStatus != 11.ToString())
                {
                    isValid = false;
                    Messages.Add("Order Status is invalid");
                }

                // Both dates are required only when the book type is exactly "HISTORIC". For other
                // types they are optional, but any supplied value still goes through the format
                // and current-date checks below.
                if (strOrderBookType == "HISTORIC")
                {
                    if (string.IsNullOrEmpty(strFromDate))
                    {
                        isValid = false;
                        Messages.Add("FromDate is not provided");
                    }

                    if (string.IsNullOrEmpty(strToDate))
                    {
                        isValid = false;
                        Messages.Add("ToDate is not provided");
                    }
                }


                DateTime dtResult;
                // The format must be exactly dd-MM-yyyy, with two-digit day and month and a
                // four-digit year, so a day written without its leading zero fails. The parsed
                // value in dtResult is not used.
                if (!string.IsNullOrEmpty(strFromDate) && !DateTime.TryParseExact(strFromDate, "dd-MM-yyyy",
                                                      System.Globalization.CultureInfo.CurrentCulture,
                                                      System.Globalization.DateTimeStyles.None, out dtResult))
                {
                    isValid = false;
                    Messages.Add("Incorrect Date Format in From Date ");
                }

                if (!string.IsNullOrEmpty(strToDate) && !DateTime.TryParseExact(strToDate, "dd-MM-yyyy",
                                                      System.Globalization.CultureInfo.CurrentCulture,
                                                      System.Globalization.DateTimeStyles.None, out dtResult))
                {
                    isValid = false;
                    Messages.Add("Incorrect Date Format in ToDate ");
                }

                // Today is formatted with the same pattern so DateComparision gets both dates in
                // one form. A true result for a supplied date is reported as an error. A date
                // already rejected for its format above still reaches this comparison.
                var CurrentDate = System.DateTime.Now.ToString("dd-MM-yyyy");
                if (!string.IsNullOrEmpty(strFromDate) && DateComparision(strFromDate, CurrentDate))
                {
                    isValid = false;
                    Messages.Add("FromDate should not be greater than or equal Current Date");
                }

                if (!string.IsNullOrEmpty(strToDate) && DateComparision(strToDate, CurrentDate))
                {
                    isValid = false;
                    Messages.Add("ToDate should not be greater than or equal Current Date");
                }

                if (string.IsNullOrEmpty(strPageNo))
                {
                    isValid = false;
                    Messages.Add("Page No is not provided");
                }
                else if (!string.IsNullOrEmpty(strPageNo))
                {
                    // A value is tested for being numeric before Convert.ToInt64 runs, so
                    // non-numeric text gets a message instead of a conversion exception. For
                    // example, "0" gives the greater-than-0 message and "3000000000" gives the
                    // out-of-value message.
                    if (!GenericMethods.IsNumeric(strPageNo))
                    {
                        isValid = false;
                        Messages.Add("Page No should be numeric");
                    }
                    else if (Convert.ToInt64(strPageNo) <= 0)
                    {
                        isValid = false;
                        Messages.Add("Page No should be greater than 0");
                    }
                    else if (Convert.ToInt64(strPageNo) > Int32.MaxValue || Convert.ToInt64(strPageNo) < Int32.MinValue)
                    {
                        isValid = false;
                        Messages.Add("Page No out of Value");
                    }
                }

                // Unlike the page number, records per page is optional. When it is absent no
                // message is added; when present it follows the same numeric, positive and
                // Int32-range rules.
                if (!string.IsNullOrEmpty(strNoOfRecordPerPage))
                {
                    if (!GenericMethods.IsNumeric(strNoOfRecordPerPage))
                    {
                        isValid = false;
                        Messages.Add("No.Of record Per Page should be numeric");
                    }
                    else if (Convert.ToInt64(strNoOfRecordPerPage) <= 0)
                    {
                        isValid = false;
                        Messages.Add("No.Of record Per Page should be greater than 0");
                    }
                    else if (Convert.ToInt64(strNoOfRecordPerPage) > Int32.MaxValue || Convert.ToInt64(strNoOfRecordPerPage) < Int32.MinValue)
                    {
                        isValid = false;
                        Messages.Add("No.Of record Per Page out of Value");
                    }
                }

            }
            catch (Exception Ex)
            {
                // The error is logged under the label "ValidateGetMFOrderBook". isValid is not
                // cleared here, so it keeps whatever value the rules before the exception left.
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "ValidateGetMFOrderBook", Ex.ToString());
            }
            // An empty list together with isValid still true means every rule in this method and
            // in MFBasicDataValidation passed.
            return Messages;
        }
    }
}
