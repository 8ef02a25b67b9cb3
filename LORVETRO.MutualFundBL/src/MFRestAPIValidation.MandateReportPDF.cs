/*
 * Checks a mandate report PDF request. It copies the query's token, user, group, client and
 * product values into the class's fields, runs the shared basic validation, then checks the
 * mandate id and returns all error messages gathered. A helper compares two day-month-year strings
 * by turning each into one sortable integer.
 */
using System;
using System.Collections.Generic;
using LORVETRO.TradingBL;
using LORVETRO.GenericBL;
using System.Web.UI.WebControls;


namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        public List<string> MFGetMandateReportPDFValidation(dynamic queryParameters)
        {
            // Starts empty, so if an exception occurs before basic validation returns, an empty
            // list comes back.
            List<string> lstresult = new List<string>();
            string MandateId = string.Empty;
            strJSessionId = queryParameters.strOCToken;
            strJKey = queryParameters.strOCTransactionId;
            strUserID = queryParameters.strUserId;
            strGroupID = queryParameters.strGroupId;
            strUCCClientId = queryParameters.strUCCUserId;
            strUCCGroupId = queryParameters.strUCCGroupId;
            strProductCode = queryParameters.strProductCode;
            MandateId = queryParameters.strMandateId;

            try
            {
                //Basic data validation
                lstresult = MFBasicDataValidation(strJSessionId, strJKey, strUserID, strGroupID, strUCCClientId, strUCCGroupId, strProductCode);

                // The three checks are exclusive: only the first failing one adds a message, so an
                // empty id is never checked for characters or length.
                if (string.IsNullOrEmpty(MandateId))
                {
                    isValid = false;
                    lstresult.Add("Mandate Id is not provided.");
                }
                else if (!MFCommonMethods.ContainSpecialCharacters(MandateId, "N"))
                {
                    // isValid is cleared with each message, so the list and the flag report the
                    // result together.
                    isValid = false;
                    lstresult.Add("Mandate Id contains invalid characters.");
                }
                else if (MandateId.Length > 25)
                {
                    isValid = false;
                    lstresult.Add("Mandate Id contains more than " + 25 + " characters.");
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller gets whatever messages
                // were collected before the failure.
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "GetMFMandateReportPDFValidation", ex.ToString());
            }
            return lstresult;


        }//End Validation for MFGetMandateReportPDFValidation

        /// <summary>
        /// Return true if date object1 is bigger than or equal to object2 else false.
        /// Parameter date is in the format: DD-MM-YYYY.
        /// </summary>
        private static bool DateComparision(string dateComapare, string dateWithCompare)
        {
            // The day is everything before the first hyphen, while the month is read as exactly
            // two characters after it.
            string dateComapareDay = dateComapare.Substring(0, dateComapare.IndexOf("-"));
            string dateComapareMonth = dateComapare.Substring(dateComapare.IndexOf("-") + 1, 2);
            // Year, month and day are joined in that order and parsed as one integer, so a later
            // year always outweighs month and day in the comparison.
            int dateCompareInt = Convert.ToInt32(dateComapare.Substring(dateComapare.LastIndexOf("-") + 1) + dateComapareMonth + dateComapareDay);

            string dateWithCompareDay = dateWithCompare.Substring(0, dateWithCompare.IndexOf("-"));
            string dateWithCompareMonth = dateWithCompare.Substring(dateWithCompare.IndexOf("-") + 1, 2);
            int dateWithCompareInt = Convert.ToInt32(dateWithCompare.Substring(dateWithCompare.LastIndexOf("-") + 1) + dateWithCompareMonth + dateWithCompareDay);

            // Equal dates give true.
            return dateCompareInt >= dateWithCompareInt;
        }
    }
}
