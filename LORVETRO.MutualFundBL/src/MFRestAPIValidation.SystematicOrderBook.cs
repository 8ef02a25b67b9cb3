/*
 * Checks the query parameters of a systematic order book request and collects a readable error
 * message for each field that fails. The caller's base checks run first, and their list is the one
 * that later messages are added to. Each field check runs whether or not an earlier one failed, so
 * one call can report several problems. The shared isValid field is reset to true on entry and
 * cleared by any failing check. Exceptions are logged rather than rethrown, and the list built so
 * far is returned.
 */
using LORVETRO.GenericBL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using LORVETRO.Constants;
using System.Web;

namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        public List<string> MFSystematicOrderBookValidation(dynamic queryParameters, DataTable dtAMCMaster)
        {
            // Reset here so that a failure from an earlier call on the same instance cannot carry
            // over. Each check below only ever sets this field to false.
            isValid = true;
            List<string> clientCodes = new List<string>();
            try
            {
                string exchangeCode = queryParameters.Request.ExchangeCode != null ? queryParameters.Request.ExchangeCode : string.Empty;//ExchangeCode
                string AMCCode = queryParameters.Request.AMCCode != null ? queryParameters.Request.AMCCode : string.Empty;//AMCCode
                string TransactionType = queryParameters.Request.TransactionType != null ? queryParameters.Request.TransactionType : string.Empty;//TransactionType
                string SubTransactionType = queryParameters.Request.SubTransactionType != null ? queryParameters.Request.SubTransactionType : string.Empty;//SubTransactionType
                string OrderStatus = queryParameters.Request.OrderStatus != null ? queryParameters.Request.OrderStatus : string.Empty;//SIP Order Status
                string FromDate = queryParameters.Request.FromDate != null ? queryParameters.Request.FromDate : string.Empty;//FromDate
                string ToDate = queryParameters.Request.ToDate != null ? queryParameters.Request.ToDate : string.Empty;//ToDate
                string OrderBookType = queryParameters.Request.OrderBookType;//OrderBookType
                string PageNo = queryParameters.Request.PageNo != null ? queryParameters.Request.PageNo : string.Empty;//PageNo
                string NoOfRecordPerPage = queryParameters.Request.NoOfRecordPerPage != null ? queryParameters.Request.NoOfRecordPerPage : string.Empty;//NoOfRecordPerPage

                // Replaces the empty list with the result of the base validation. Every message
                // added later goes after whatever that call returned.
                clientCodes = MFBasicDataValidation(Convert.ToString(queryParameters.strOCToken), "", Convert.ToString(queryParameters.strUserId), Convert.ToString(queryParameters.strGroupId), "", "", Convert.ToString(queryParameters.strProductCode));

                #region ExchangeCode
                // Only the exact strings "0" to "3" are accepted. A padded value such as " 1"
                // fails with the second message.
                if (string.IsNullOrEmpty(exchangeCode))
                {
                    isValid = false;
                    clientCodes.Add("Exchange Code is not provided");
                }
                else if (!string.IsNullOrEmpty(exchangeCode) && exchangeCode != "0" && exchangeCode != "1"
                    && exchangeCode != "2" && exchangeCode != "3")
                {
                    isValid = false;
                    clientCodes.Add("Exchange Code should be 0 or 1 or 2 or 3");
                }
                #endregion
                #region AMCCode
                // A blank or whitespace-only AMC code becomes "0". That value skips the length,
                // character and master-table checks below, so it passes without any lookup.
                if (string.IsNullOrWhiteSpace(AMCCode))
                {
                    AMCCode = "0";
                }
                else if (!string.IsNullOrEmpty(AMCCode))
                {
                    // The length limit is tested before the character test, so a long code reports
                    // only the length message.
                    if (AMCCode.Length > 15)
                    {
                        isValid = false;
                        clientCodes.Add("AMC Code contains more than " + "15" + " characters.");
                    }
                    else if (!MFCommonMethods.ContainSpecialCharacters(AMCCode, "N"))
                    {
                        isValid = false;
                        clientCodes.Add("AMC Code contains invalid characters.");
                    }
                    else
                    {
                        #region AMCCheck
                        if (AMCCode != "0")
                        {
                            // Single quotes are doubled so that the code stays inside the quoted
                            // filter literal. For example, AB'C becomes sAMCCode='AB''C'. If the
                            // table has no row with that exact code, Select gives back an empty
                            // array.
                            string add = "sAMCCode='" + AMCCode.Replace("'", "''") + "'";
                            DataRow[] amcRows = dtAMCMaster.Select(add);
                            if ((amcRows == null || amcRows.Length == 0))
                            {
                                isValid = false;
                                clientCodes.Add(("AMC Code is invalid"));
                            }
                        }
                        #endregion
                    }
                }
                #endregion
                #region TransactionType
                // The match is exact and case-sensitive against "A", "SIP", "SWP" and "STP", so
                // "sip" is rejected.
                if (string.IsNullOrEmpty(TransactionType))
                {
                    isValid = false;
                    clientCodes.Add("Transaction type is not provided");
                }
                else if (TransactionType != "A" && TransactionType != "SIP" && TransactionType != "SWP" && TransactionType != "STP")
                {
                    isValid = false;
                    clientCodes.Add("Transaction Type is invalid");
                }
                #endregion
                #region SubTransactionType
                // The sub-type is validated only for SIP. For other types it is ignored, and for
                // SIP a blank sub-type is allowed.
                if ((TransactionType == "SIP"))
                {
                    if (!string.IsNullOrEmpty(SubTransactionType))
                    {
                        if (SubTransactionType != "1"
                            && SubTransactionType != "2"
                            && SubTransactionType != "0")
                        {
                            isValid = false;
                            clientCodes.Add("Sub Transaction type should be 0,1 or 2");
                        }
                    }
                }
                #endregion
                #region OrderStatus
                // A blank status defaults to "0". Otherwise the value must be one of the exact
                // strings "0" to "11", so "01" fails.
                if (string.IsNullOrEmpty(OrderStatus))
                {
                    OrderStatus = "0";
                }
                else if (!string.IsNullOrEmpty(OrderStatus))
                {
                    if (OrderStatus != "0"
                        && OrderStatus != "1"
                        && OrderStatus != "2"
                        && OrderStatus != "3"
                        && OrderStatus != "4"
                        && OrderStatus != "5"
                        && OrderStatus != "6"
                        && OrderStatus != "7"
                        && OrderStatus != "8"
                        && OrderStatus != "9"
                        && OrderStatus != "10"
                        && OrderStatus != "11"
                        )
                    {
                        isValid = false;
                        clientCodes.Add("Order Status is invalid");
                    }
                }
                #endregion
                #region FromDate and ToDate
                // Date checks apply only to the history book "H". A null or missing OrderBookType
                // skips them entirely and is reported by the check further down.
                if (OrderBookType == "H")
                {
                    DateTime dDate;
                    // The parse must match dd-MM-yyyy exactly, so a value such as 2024-03-05
                    // fails. A failed parse does not stop the comparisons below, which still
                    // receive the raw string.
                    if (!string.IsNullOrEmpty(FromDate) && !DateTime.TryParseExact(FromDate, "dd-MM-yyyy", null, System.Globalization.DateTimeStyles.None, out dDate))
                    {
                        isValid = false;
                        clientCodes.Add("Incorrect Date Format in From Date");
                    }
                    if (!string.IsNullOrEmpty(ToDate) && !DateTime.TryParseExact(ToDate, "dd-MM-yyyy", null, System.Globalization.DateTimeStyles.None, out dDate))
                    {
                        isValid = false;
                        clientCodes.Add("Incorrect Date Format in To Date");
                    }
                    string CurrentDate;
                    string FrmDate;

                    #region ToDate

                    DateTime Tdate = DateTime.Now;
                    // The reference date is tomorrow, written in the same dd-MM-yyyy form as the
                    // inputs, and it is passed to DateComparision as the second argument.
                    Tdate = DateTime.Now; Tdate = Tdate.AddDays(1);

                    CurrentDate = Tdate.ToString("dd-MM-yyyy");
                    if (!string.IsNullOrEmpty(FromDate))
                    {
                        // A true result from DateComparision is treated as a failure here.
                        if (DateComparision(FromDate, CurrentDate))
                        {
                            isValid = false;
                            clientCodes.Add(("From Date should not be greater than Current Date"));
                        }
                    }
                    // For the history book the From Date is required, while the To Date may be
                    // left out.
                    if (string.IsNullOrEmpty(FromDate))
                    {
                        isValid = false;
                        clientCodes.Add("From Date is not provided");
                    }
                    if (!string.IsNullOrEmpty(ToDate))
                    {
                        if (DateComparision(ToDate, CurrentDate))
                        {
                            isValid = false;
                            clientCodes.Add(("To Date should not be greater than Current Date"));
                        }
                    }

                    #endregion

                    #region FrDate
                    Tdate = DateTime.Today; Tdate = Tdate.AddDays(1);
                    FrmDate = Tdate.ToString("dd-MM-yyyy");
                    // The order of the two dates is compared only when both are present.
                    if (!string.IsNullOrEmpty(FromDate) && !string.IsNullOrEmpty(ToDate))
                    {
                        if (DateComparision(FromDate, ToDate))
                        {
                            isValid = false;
                            clientCodes.Add(("From Date should not be greater than To Date"));
                        }
                    }
                    #endregion
                }
                #endregion OrderBookType
                #region OrderBookType  C or H

                // This check runs after the date section, so an invalid value such as "X" reports
                // only this message and never reaches the date checks. Only "C" and "H" are
                // accepted.
                if (string.IsNullOrEmpty(OrderBookType))
                {
                    isValid = false;
                    clientCodes.Add("Order Book Type is not provided");
                }
                else if (!string.IsNullOrEmpty(OrderBookType) && OrderBookType != "C" && OrderBookType != "H")
                {
                    isValid = false;
                    clientCodes.Add("Order Book Type should be C or H");
                }


                #endregion C or H End
                #region PageNo
                // Page No is required. The checks run as a ladder: numeric first, then greater
                // than zero, then no larger than Int32.MaxValue. For example, "3000000000" passes
                // the first two steps but exceeds 2147483647 and gets the out-of-value message.
                if (string.IsNullOrEmpty(PageNo))
                {
                    isValid = false;
                    clientCodes.Add("Page No is not provided");
                }
                else if (!string.IsNullOrEmpty(PageNo))
                {
                    if (!GenericMethods.IsNumeric(PageNo))
                    {
                        isValid = false;
                        clientCodes.Add(("Page No should be numeric"));
                    }
                    else if (Convert.ToInt64(PageNo) <= 0)
                    {
                        isValid = false;
                        clientCodes.Add(("Page No should be greater than 0"));
                    }
                    else if (Convert.ToInt64(PageNo) > System.Int32.MaxValue || Convert.ToInt64(PageNo) < System.Int32.MinValue)
                    {
                        isValid = false;
                        clientCodes.Add("Page No out of Value");
                    }
                }
                #endregion

                #region NoOfRecordPerPage
                // Unlike Page No, this value is optional, and a blank value adds no message. When
                // a value is supplied, it goes through the same numeric, positive and Int32 range
                // ladder as Page No.
                if (!string.IsNullOrEmpty(NoOfRecordPerPage))
                {
                    if (!GenericMethods.IsNumeric(NoOfRecordPerPage))
                    {
                        isValid = false;
                        clientCodes.Add(("No.Of record Per Page should be numeric"));
                    }
                    else if (Convert.ToInt64(NoOfRecordPerPage) <= 0)
                    {
                        isValid = false;
                        clientCodes.Add(("No.Of record Per Page should be greater than 0"));
                    }
                    else if (Convert.ToInt64(NoOfRecordPerPage) > System.Int32.MaxValue || Convert.ToInt64(NoOfRecordPerPage) < System.Int32.MinValue)
                    {
                        isValid = false;
                        clientCodes.Add("No.Of record Per Page out of Value");
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception is logged and not rethrown, and this block does not clear isValid.
                // The caller receives the messages collected up to the failing line. For example,
                // a dtAMCMaster without an sAMCCode column makes Select throw, and the remaining
                // checks never run.
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFSystematicOrderBookValidation", ex.ToString());
            }

            // The returned list holds the base validation result followed by any messages added
            // here.
            return clientCodes;
        }
    }
}
