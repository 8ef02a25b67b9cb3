using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Diagnostics;
using System.Text;
using System.Xml;
using System.Web;
using System.Runtime.Serialization.Formatters;

using System.Messaging;
using System.Net;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LORVETRO.GenericBL;
using LORVETRO.Constants;
using Microsoft.Practices.EnterpriseLibrary.Data;
using IxtaVel;
using MSMQHandler;
using System.Text.RegularExpressions;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// The class has only static members and no fields of its own. The state it shares lives in
    /// BSEGateway.Sessionlst and in MFConfigManager.MF_CDS_jTenantToken, so every caller in the
    /// process reads and changes the same sessions and the same token.
    /// </summary>
    public static class MFCommonMethods
    {
        /// <summary>
        /// Method to handle Apostrophe(') in string.
        /// </summary>
        /// <param name="strString"></param>
        /// <returns></returns>
        public static string ReplaceApostrophe(string strString)
        {
            // A null or empty input becomes the empty string, so the Trim and Replace below never
            // run on null and such input always returns empty.
            if (string.IsNullOrEmpty(strString))
            {
                strString = string.Empty;
            }
            // Trims the value, then doubles every apostrophe so that it can sit inside a
            // single-quoted SQL literal. For example "it's " becomes "it''s".
            return strString.Trim().Replace("'", "''");
        }

        /// <summary>
        /// Method to Get Transaction type value on text.
        /// </summary>
        /// <param name="strTransTypeVal"></param>
        /// <returns></returns>
        public static string GetTransactionTypeText(string strTransTypeVal)
        {
            // Maps a stored transaction code to its display text. Matching is exact and
            // case-sensitive, so "p" is not "P", and any code not listed, null included, gives an
            // empty string.
            string strText = string.Empty;

            switch (strTransTypeVal)
            {
                case "P":
                    // P and R are the only codes whose display text differs from a plain expansion
                    // of the code; SIP, SWP, STP and Switch come back as written.
                    strText = "Purchase";
                    break;

                case "R":
                    strText = "Redeem";
                    break;

                case "SIP":
                    strText = "SIP";
                    break;

                case "SWP":
                    strText = "SWP";
                    break;

                case "STP":
                    strText = "STP";
                    break;

                case "Switch":
                    strText = "Switch";
                    break;

                // The two switch legs and the two STP legs each have their own short code, and
                // these four codes are the ones the export and import methods below group
                // together.
                case "SI":
                    strText = "SwitchIn";
                    break;

                case "SO":
                    strText = "SwitchOut";
                    break;

                case "TI":
                    strText = "STPIn";
                    break;

                case "TO":
                    strText = "STPOut";
                    break;

                // DR and IH have display text here but no entry in GetTransaactionTypeVal, so a
                // round trip through both methods turns them into an empty string.
                case "DR":
                    strText = "Dividend Reinvestment";
                    break;

                case "IH":
                    strText = "Old Holdings";
                    break;

                default:
                    strText = String.Empty;
                    break;
            }
            return strText;
        }

        /// <summary>
        /// Method to Get Transaction type Text on value.
        /// </summary>
        /// <param name="strTransTypeText"></param>
        /// <returns></returns>
        public static string GetTransaactionTypeVal(string strTransTypeText)
        {
            // Inverse of GetTransactionTypeText for the ten trade codes. Matching is exact and
            // case-sensitive, so "purchase" or "Switch In" fall through to the empty default.
            string strVal = string.Empty;

            switch (strTransTypeText)
            {
                case "Purchase":
                    strVal = "P";
                    break;

                case "Redeem":
                    strVal = "R";
                    break;

                case "SIP":
                    strVal = "SIP";
                    break;

                case "SWP":
                    strVal = "SWP";
                    break;

                case "STP":
                    strVal = "STP";
                    break;

                case "Switch":
                    strVal = "Switch";
                    break;

                case "SwitchIn":
                    strVal = "SI";
                    break;

                case "SwitchOut":
                    strVal = "SO";
                    break;

                case "STPIn":
                    strVal = "TI";
                    break;

                case "STPOut":
                    strVal = "TO";
                    break;

                default:
                    strVal = String.Empty;
                    break;
            }
            return strVal;
        }

        /// <summary>
        /// Method to convert date from 23/1/2009 to 23-Jan-2009.
        /// </summary>
        /// <param name="strInputDate"></param>
        /// <returns></returns>
        public static string ConvertToNormalDate(string strInputDate)
        {
            // Takes a day-first date with / or - separators and returns it as dd-MMM-yyyy. A null
            // or empty input returns an empty string without any parsing.
            string strDate = string.Empty;

            if (string.IsNullOrEmpty(strInputDate))
            {
                strDate = string.Empty;
            }
            else
            {
                // Slashes become hyphens so that 23/1/2009 and 23-1-2009 split the same way into
                // day, month and year.
                strInputDate = strInputDate.Replace("/", "-");

                string[] strArrDate = strInputDate.Split('-');

                // Only an input with exactly three parts is converted. Anything else, such as
                // "23/1" or a text with extra separators, returns an empty string.
                if (strArrDate.Length == 3)
                {
                    // Parts are read in day, month, year order. A non-numeric part throws
                    // FormatException, and an impossible date such as 31/2/2009 throws
                    // ArgumentOutOfRangeException from the DateTime constructor; neither is caught
                    // here.
                    int intDay = Convert.ToInt32(strArrDate[0]);
                    int intMonth = Convert.ToInt32(strArrDate[1]);
                    int intYear = Convert.ToInt32(strArrDate[2]);
                    DateTime dtDate = new DateTime(intYear, intMonth, intDay);
                    // Trace: 23/1/2009 gives day 23, month 1 and year 2009, and formats as
                    // 23-Jan-2009. The month abbreviation comes from the current culture.
                    strDate = dtDate.ToString("dd-MMM-yyyy");
                }
            }
            return strDate;
        }

        /// <summary>
        /// Method to convert string date value to datetime value.
        /// assumes string date value as dd/mm/yyyy
        /// </summary>
        /// <param name="strInputDate"></param>
        /// <returns></returns>
        public static DateTime ConvertToDateTime(string strInputDate)
        {
            // The 1980 value is only an initial assignment; the constructor call below always
            // replaces it, so it is never returned.
            DateTime dtDate = Convert.ToDateTime("01/01/1980");
            // Expects a day/month/year text with / or - separators; a null input throws
            // NullReferenceException here.
            strInputDate = strInputDate.Replace("/", "-");

            string[] strArrDate = strInputDate.Split('-');
            // The parts are read as year from the third, month from the second and day from the
            // first, each through Int16. For "05/03/2021" this gives 5 March 2021, and fewer than
            // three parts throws IndexOutOfRangeException.
            dtDate = new DateTime(Convert.ToInt16(strArrDate[2]), Convert.ToInt16(strArrDate[1]), Convert.ToInt16(strArrDate[0]));
            return dtDate;
        }

        /// <summary>
        /// Method to return the Last business day of month.
        /// </summary>
        /// <param name="dtdate"></param>
        /// <param name="idays"></param>
        /// <param name="strMFConnectionString"></param>
        /// <returns></returns>
        public static DateTime GetLBDOfMonth(DateTime dtdate, int idays, string strMFConnectionString)
        {
            // Finds the last business day of dtdate's month and walks back past weekends and
            // listed holidays through recursion. idays counts how far before month end the
            // candidate lies, so outside callers pass 0.
            DateTime dt = dtdate;
            int inputValue = idays;
            // Jumping one month ahead and then back by the new date's day-of-month lands on the
            // last day of the original month. From the 15th of January, the 15th of February minus
            // 15 days is 31 January; from 31 January, AddMonths clamps to the end of February and
            // subtracting that day again gives 31 January.
            dt = dt.AddMonths(1);
            // Subtracting idays as well steps further back from month end. In recursive calls the
            // date passed in and the raised idays agree, so the same candidate is simply
            // recomputed.
            dt = dt.AddDays(-(dt.Day + idays));

            // Trace for a month ending on Sunday the 31st: the call recurses with the 29th and
            // idays 2; there the next month's 29th minus (29 + 2) days gives Friday the 29th.
            if (dt.DayOfWeek == DayOfWeek.Sunday)
            {
                dt = GetLBDOfMonth(dt.AddDays(-2), inputValue + 2, strMFConnectionString);
            }

            // A Saturday candidate steps back one day to Friday with idays raised by one. After a
            // Sunday recursion the date it returns is tested here and below again.
            if (dt.DayOfWeek == DayOfWeek.Saturday)
            {
                dt = GetLBDOfMonth(dt.AddDays(-1), inputValue + 1, strMFConnectionString);
            }

            // The holiday table is read from the database at every recursion level, so each
            // skipped day costs one more stored procedure call.
            DataTable dtNonBusinessDay = new DataTable();
            dtNonBusinessDay = GetNonBusinessDayList(strMFConnectionString);

            // The lookup goes through the primary key that GetNonBusinessDayList sets, passing the
            // date's string form from Convert.ToString in the current culture.
            if (dtNonBusinessDay.Rows.Contains(Convert.ToString(dt)))
            {
                // A listed holiday moves the candidate back one day, and the recursion repeats the
                // weekend and holiday checks on the new date.
                dt = GetLBDOfMonth(dt.AddDays(-1), inputValue + 1, strMFConnectionString);
                return dt;
            }

            return dt;
        }

        /// <summary>
        /// Method to return the First business day of month.
        /// </summary>
        /// <param name="dtdate"></param>
        /// <param name="b1stTime"></param>
        /// <param name="strMFConnectionString"></param>
        /// <returns></returns>
        public static DateTime GetFBDOfMonth(DateTime dtdate, bool b1stTime, string strMFConnectionString)
        {
            // Finds the first business day of dtdate's month, moving forward past weekends and
            // listed holidays. Outside callers pass b1stTime true so that the date is reset to day
            // 1 first.
            DateTime dt = dtdate;
            if (b1stTime)
            {
                //check for 1st condition only, not to be check for every recursive call.
                dt = dt.AddDays(-dt.Day + 1);
            }

            // A Sunday moves forward one day to Monday. The recursive call passes false so the
            // date is not reset to day 1 again.
            if (dt.DayOfWeek == DayOfWeek.Sunday)
            {
                dt = GetFBDOfMonth(dt.AddDays(1), false, strMFConnectionString);
            }

            // Trace: in a month that starts on Saturday the 1st, the call recurses with Monday the
            // 3rd, which passes the weekend tests and is returned unless it is listed.
            if (dt.DayOfWeek == DayOfWeek.Saturday)
            {
                dt = GetFBDOfMonth(dt.AddDays(2), false, strMFConnectionString);
            }

            DataTable dtNonBusinessDay = new DataTable();
            // As in GetLBDOfMonth, the holiday table is read again at every recursion level.
            dtNonBusinessDay = GetNonBusinessDayList(strMFConnectionString);

            // A holiday moves the date one day forward and every check runs again. Nothing here
            // stops the search at month end, so a month whose early days are all skipped can yield
            // a later date.
            if (dtNonBusinessDay.Rows.Contains(Convert.ToString(dt)))
            {
                dt = GetFBDOfMonth(dt.AddDays(1), false, strMFConnectionString);
            }

            return dt;
        }

        /// <summary>
        /// Method to Get List of Non-Business Day.
        /// </summary>
        /// <param name="strMFConnectionString"></param>
        /// <returns></returns>
        public static DataTable GetNonBusinessDayList(string strMFConnectionString)
        {
            // Runs stp_MFGetNonBusinessDays through Enterprise Library on the named connection and
            // keeps only its first result table.
            Database database = DatabaseFactory.CreateDatabase(strMFConnectionString);
            DataTable dtNonBusinessDay = database.ExecuteDataSet("stp_MFGetNonBusinessDays").Tables[0];
            // Making dtNonBusinessDate the primary key is what lets callers use Rows.Contains for
            // a holiday lookup; without a primary key Rows.Contains throws
            // MissingPrimaryKeyException. Duplicate or null dates in the result make this
            // assignment throw.
            dtNonBusinessDay.PrimaryKey = new DataColumn[] { dtNonBusinessDay.Columns["dtNonBusinessDate"] };
            return dtNonBusinessDay;
        }

        /// <summary>
        /// Method to get PG Ref no for transaction no.
        /// </summary>
        /// <param name="strTransactionNo"></param>
        /// <param name="strMFConnectionString"></param>
        /// <returns></returns>
        public static string GetTransactionPGRefNo(string strTransactionNo, string strMFConnectionString)
        {
            string strPGRefNo = string.Empty;

            Database database = DatabaseFactory.CreateDatabase(strMFConnectionString);
            // Calls stp_MFGetPlacedTransactionDetails with the transaction number, an empty string
            // and 'P' as positional parameters. The direct string cast gives null for a null
            // scalar and throws InvalidCastException for DBNull or a non-string column.
            strPGRefNo = (string)database.ExecuteScalar("stp_MFGetPlacedTransactionDetails", strTransactionNo, "", 'P');
            return strPGRefNo;
        }

        /// <summary>
        /// Method to convert money to Rupee format.
        /// Value/100
        /// </summary>
        /// <param name="dblAmount"></param>
        /// <returns></returns>
        public static double ConvertToRupee(double dblAmount)
        {
            // Divides the stored amount by 100, so 12345 becomes 123.45. Zero returns zero on its
            // own branch, which is the same value the division would give.
            if (dblAmount == 0)
            {
                return dblAmount;
            }
            else
            {
                return (dblAmount / 100);
            }
        }

        /// <summary>
        /// Method to Convert Scheme Dates Text to Values.
        /// </summary>
        /// <param name="strDates"></param>
        /// <returns></returns>
        public static string ConvertSchemeDatesToVal(string strDates)
        {
            // The separator swap runs first, so "5, 10, Last Business Day" becomes "5|10|LBD".
            // Replacements are case-sensitive, and only the exact phrases below are coded.
            strDates = strDates.Replace(", ", '|'.ToString());
            strDates = strDates.Replace("Any Business Day", "ABD");
            strDates = strDates.Replace("Last Business Day", "LBD");
            strDates = strDates.Replace("First Business Day", "FBD");
            strDates = strDates.Replace("Any Transaction Day", "ATD");
            return strDates;
        }

        /// <summary>
        /// Method to Convert Scheme Dates Values to Text.
        /// </summary>
        /// <param name="strDates"></param>
        /// <returns></returns>
        public static string ConvertSchemeDatesToText(string strDates)
        {
            // Reverse of ConvertSchemeDatesToVal: "5|LBD" becomes "5, Last Business Day". A null
            // input throws at the first Replace.
            strDates = strDates.Replace('|'.ToString(), ", ");
            strDates = strDates.Replace("ABD", "Any Business Day");
            strDates = strDates.Replace("LBD", "Last Business Day");
            strDates = strDates.Replace("FBD", "First Business Day");
            strDates = strDates.Replace("ATD", "Any Transaction Day");
            return strDates;
        }

        /// <summary>
        /// Method to get dividend re-invest flag text
        /// </summary>
        /// <param name="strDividendReInvestVal"></param>
        /// <returns></returns>
        public static string GetDividendReInvestText(string strDividendReInvestVal)
        {
            // GR and BO both display as Growth. Any other code, null included, is returned
            // unchanged rather than blank, unlike most of the text mappings in this class.
            string strText = string.Empty;

            switch (strDividendReInvestVal)
            {
                case "DP":
                    strText = "Div. Payout";
                    break;

                case "DR":
                    strText = "Div. Reinvest";
                    break;

                case "GR":
                    strText = "Growth";
                    break;

                case "BO":
                    strText = "Growth";
                    break;

                default:
                    strText = strDividendReInvestVal;
                    break;
            }
            return strText;
        }

        /// <summary>
        /// Method to Get Holding Mode Info.
        /// </summary>
        /// <param name="strHoldingModeVal"></param>
        /// <returns></returns>
        public static string GetHoldingModeText(string strHoldingModeVal)
        {
            // Unknown codes give an empty string. AS is shown here as "Anyone", a shorter text
            // than the one GetHoldingModes lists for the same code.
            string strHoldingModeText = string.Empty;
            switch (strHoldingModeVal)
            {
                case "SI":
                    strHoldingModeText = "Single";
                    break;

                case "JO":
                    strHoldingModeText = "Joint";
                    break;

                case "AS":
                    strHoldingModeText = "Anyone";
                    break;

                default:
                    strHoldingModeText = string.Empty;
                    break;
            }
            return strHoldingModeText;
        }

        /// <summary>
        /// Method to Get Holding Mode Data.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetHoldingModes()
        {
            // Builds a fixed two-column table whose first column holds the code and the second the
            // display text, with three rows in the order SI, JO, AS. Both column names contain a
            // space, so binding code must use them exactly.
            DataTable dtHoldings = new DataTable();
            dtHoldings.Columns.Add("Holding Value", typeof(string));
            dtHoldings.Columns.Add("Holding Mode", typeof(string));

            dtHoldings.Rows.Add("SI", "Single");
            dtHoldings.Rows.Add("JO", "Joint");
            dtHoldings.Rows.Add("AS", "Anyone Or Survivor");

            return dtHoldings;
        }

        /// <summary>
        /// Method to Get Available Fund.
        /// Available cash from RMS.
        /// </summary>
        /// <param name="strUserId"></param>
        /// <param name="strGroupId"></param>
        /// <param name="strConnectionString"></param>
        /// <param name="intRMSProductCodeVal"></param>
        /// <returns></returns>
        public static double GetAvailableFunds(string strUserId, string strGroupId, string strConnectionString, int intRMSProductCodeVal)
        {
            // Asks the RMSComp fund allocation component for the product balance, passing the
            // connection string, the user id, the literal 2 and the group id in that order.
            RMSComp.clsFundAllocation objRMSFundDetails = new RMSComp.clsFundAllocation();
            double dblAvailableFunds = 0.00;
            // The balance is then scaled down by 100 through ConvertToRupee, so a balance of
            // 500000 comes back as 5000.
            dblAvailableFunds = ConvertToRupee(objRMSFundDetails.ProductBalance(strConnectionString, strUserId, 2, strGroupId));

            return dblAvailableFunds;
        }

        /// <summary>
        /// Method to get option text.
        /// </summary>
        /// <param name="strOptionVal"></param>
        /// <returns></returns>
        public static string GetSchemeOptionText(string strOptionVal)
        {
            // Only CapApp and Fixed are known; every other option, null included, maps to empty
            // text. GetOptionExportValue maps the same two codes to single letters.
            string strText = string.Empty;
            switch (strOptionVal)
            {
                case "CapApp":
                    strText = "Capital Appreciation";
                    break;

                case "Fixed":
                    strText = "Fixed";
                    break;

                default:
                    strText = string.Empty;
                    break;
            }
            return strText;
        }

        /// <summary>
        /// Method to get customer age.
        /// </summary>
        /// <param name="strDOB"></param>
        /// <returns></returns>
        public static int GetAge(string strDOB)
        {
            // The date of birth is first normalised by ConvertToNormalDate, so it must be
            // day-first; an empty result there makes Convert.ToDateTime throw FormatException. The
            // birth date is turned into the span since 1 January of year 1.
            TimeSpan tsAge = Convert.ToDateTime(ConvertToNormalDate(strDOB)) - new DateTime(1, 1, 1);
            // Subtracting that span from now leaves a date whose year, minus one, is the number of
            // completed years. A birth date later than now makes this subtraction fall before
            // DateTime.MinValue and throw ArgumentOutOfRangeException.
            DateTime dtAge = DateTime.Now.Subtract(tsAge);
            // When fewer than one year has passed, the shifted date stays in year 1 and this
            // default of 1 is returned.
            int intAge = 1;

            //Aging from DOB.
            if (dtAge.Year != 1)
            {
                // Trace: for someone aged 33 years and 9 months, the span added to year 1 lands in
                // year 34, and AddYears(-1) gives 33. Between one and two years old the year is 2
                // and the result is 1 as well.
                intAge = dtAge.AddYears(-1).Year;
            }

            return intAge;
        }

        /// <summary>
        /// Method to get dividend re-invest flag based on option code.
        /// </summary>
        /// <param name="strOptionCode"></param>
        /// <returns></returns>
        public static string GetDividendReinvestFlag(string strOptionCode)
        {
            string strDividendReinvestFlag = string.Empty;
            // Trims and upper-cases the code first, so " dr" counts as DR. A null code throws
            // NullReferenceException here.
            strOptionCode = strOptionCode.Trim().ToUpper();

            // DR maps to Y, DP to N, and GR or BO to Z; any other code leaves the flag empty. The
            // same four codes drive GetDividendReInvestText.
            if (strOptionCode == "DR")
            {
                strDividendReinvestFlag = "Y";
            }
            else if (strOptionCode == "DP")
            {
                strDividendReinvestFlag = "N";
            }
            else if (strOptionCode == "GR" || strOptionCode == "BO")
            {
                strDividendReinvestFlag = "Z";
            }

            return strDividendReinvestFlag;
        }

        /// <summary>
        /// Method to Get Unique Transaction No.
        /// </summary>
        /// <param name="strMFConnectionString"></param>
        /// <returns></returns>
        public static string GetNextTransactionRefNo(string strMFConnectionString)
        {
            Database database = DatabaseFactory.CreateDatabase(strMFConnectionString);
            // The stored procedure's scalar result is turned into a string. A null result makes
            // the ToString call throw NullReferenceException, while DBNull gives an empty string.
            object obj = database.ExecuteScalar("stp_MFGetUniqueTransactionNo");
            return obj.ToString();
        }

        /// <summary>
        /// Method to Get Scheme List for X-Plaza.
        /// </summary>
        /// <param name="strAMCCode"></param>
        /// <param name="strXPlazaGroupId"></param>
        /// <param name="strExcludeSchemeCode"></param>
        /// <param name="strTransactionType"></param>
        /// <param name="strMFConnectionString"></param>
        /// <returns></returns>
        public static GenericResponse GetAMCWiseSchemeList(string strAMCCode, string strXPlazaGroupId, string strExcludeSchemeCode, string strTransactionType, string strMFConnectionString)
        {
            GenericResponse objGenRes = new GenericResponse();
            Database database = DatabaseFactory.CreateDatabase(strMFConnectionString);
            // Passes the four filters to stp_MFGetSchemeListAMCWise by position. ResponseStatus is
            // set false only when no dataset comes back; otherwise it keeps whatever value
            // GenericResponse started with.
            objGenRes.ResponseDataset = database.ExecuteDataSet("stp_MFGetSchemeListAMCWise", strAMCCode, strXPlazaGroupId, strExcludeSchemeCode, strTransactionType);

            if (objGenRes.ResponseDataset == null)
            {
                objGenRes.ResponseStatus = false;
            }

            return objGenRes;
        }

        /// <summary>
        /// Method to Parse Comma Seprated Value, gives preference to the comma seprater enclosed in "",
        /// ignore the comma seprator enclosed with "".
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string[] SplitCsv(string values)
        {
            // The pattern matches a comma only when an even number of double quotes follows it up
            // to the end of the line, which places that comma outside any quoted field. For
            // a,"b,c",d the split gives a, "b,c" and d.
            Regex CSVParser = new Regex(",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))");

            return Array.ConvertAll<string, string>(CSVParser.Split(values),
            delegate(string s)
            {
                // A field starting with a quote has its first and last character removed, so "b,c"
                // becomes b,c. A field that is a single quote character makes Substring(1, -1)
                // throw ArgumentOutOfRangeException.
                if (s.StartsWith("\""))
                {
                    s = s.Substring(1, s.Length - 2);
                }
                // Then every pair of double quotes becomes one, which is how a literal quote
                // character is written inside a quoted field.
                return s.Replace("\"\"", "\"");
            }
            );
        }

        /// <summary>
        /// Method to load XML Mapping file of column index.
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="strNodeName"></param>
        /// <returns></returns>
        public static Hashtable LoadXmlData(string strFilePath, string strNodeName)
        {
            // Streams the file with XmlTextReader and, for one named section, builds a map from
            // each child element's name to its index attribute value kept as a string.
            XmlTextReader reader = new XmlTextReader(strFilePath);
            // A null resolver keeps the reader from fetching any external DTD or entity the file
            // refers to.
            reader.XmlResolver = null;

            StringWriter output = new StringWriter();
            bool isNodeFound = false;
            string strColumnName = "";
            Hashtable htColumnMapping = new Hashtable();
            // Before the section is found, elements are only compared by name. After it, every
            // start element, nested or not, is a candidate mapping entry.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (isNodeFound)
                    {
                        // The element name is captured before moving to the attributes, because
                        // MoveToNextAttribute changes reader.Name to the attribute's name.
                        strColumnName = Convert.ToString(reader.Name);

                        //read index attribute for column.
                        if (reader.HasAttributes)
                        {
                            // Only the first attribute is examined; an element whose index
                            // attribute is not first is skipped.
                            reader.MoveToNextAttribute();
                            //check for attribute name and set.
                            if (Convert.ToString(reader.Name).ToUpper().Equals("INDEX"))
                            {
                                // Hashtable.Add throws ArgumentException if two child elements
                                // share a name. Nothing here catches it, so the exception reaches
                                // the caller before the reader is closed.
                                htColumnMapping.Add(strColumnName, Convert.ToString(reader.Value));
                            }
                        }
                    }
                    else
                    {
                        // The section match ignores case, so "columns" and "COLUMNS" both select
                        // the same section; elements before it are not collected.
                        if (strNodeName.ToUpper().Equals(Convert.ToString(reader.Name).ToUpper()))
                        {
                            isNodeFound = true;
                        }
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    // Parsing stops at the section's own end tag; a child's end tag does not
                    // stop collection.
                    if (strNodeName.ToUpper().Equals(Convert.ToString(reader.Name).ToUpper()))
                    {
                        isNodeFound = false;
                        break;
                    }
                }
            }
            // The returned map is empty when the section is never found or none of its children
            // carries an index attribute in first position.
            reader.Close();
            return htColumnMapping;
        }

        /// <summary>
        /// Method to Get index of column.
        /// </summary>
        /// <param name="htColumnMappingData"></param>
        /// <param name="strNode"></param>
        /// <returns></returns>
        public static int GetColumnIndex(Hashtable htColumnMappingData, string strNode)
        {
            // Indexes are 1-based in the mapping file and 0-based for DataRow access, so "3"
            // returns 2 and "0" returns -1, which GetColumnValue treats as an absent column. A
            // name missing from the map makes ToString throw NullReferenceException, and a
            // non-numeric value makes int.Parse throw FormatException.
            return int.Parse(htColumnMappingData[strNode].ToString()) - 1;
        }

        /// <summary>
        /// Function to check if string contains alphabets only.
        /// </summary>
        /// <param name="strSource"></param>
        /// <param name="boolApostrophe"></param>
        /// <returns></returns>
        public static bool IsAlpha(string strSource, bool boolApostrophe)
        {
            // ToCharArray runs before the try, so a null input throws NullReferenceException to
            // the caller instead of returning false.
            char[] source = strSource.ToCharArray();
            bool flag = true;
            try
            {
                // An empty string skips the loop and is reported as alphabetic.
                for (int i = 0; i < strSource.Length; i++)
                {
                    // Digits are rejected on their own branch. The next branch rejects anything
                    // that is not an ASCII letter, a space, or an apostrophe when boolApostrophe
                    // is true, so accented letters also fail.
                    if (source[i] >= '0' && source[i] <= '9')
                    {
                        flag = false;
                        break;
                    }
                    else if ((source[i] < 'A' || source[i] > 'Z') && (source[i] < 'a' || source[i] > 'z') && !(source[i] == '\'' && boolApostrophe) && source[i] != ' ')
                    {
                        flag = false;
                        break;
                    }
                }
                return flag;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Function to check if a string contains perticular special character.
        /// </summary>
        /// <param name="strFieldValue"></param>
        /// <param name="strSpace"></param>
        /// <returns></returns>
        public static bool ContainSpecialCharacters(string strFieldValue, string strSpace)
        {
            try
            {
                // Returns true when the value holds none of the listed characters and false at the
                // first one found, so true means the value passed the check.
                int arrSize = 0;

                // With strSpace "Y" the list stops at 31 entries and a space is allowed. Any other
                // value, null included, adds the space as the 32nd forbidden character.
                if (strSpace == "Y")
                {
                    arrSize = 31;
                }
                else
                {
                    arrSize = 32;
                }

                string[] arrSplChr = new string[arrSize];
                arrSplChr[0] = "!";
                arrSplChr[1] = "#";
                arrSplChr[2] = "$";
                arrSplChr[3] = "%";
                arrSplChr[4] = "^";
                arrSplChr[5] = "+";
                arrSplChr[6] = "|";
                arrSplChr[7] = "=";
                arrSplChr[8] = "-";
                arrSplChr[9] = "~";
                arrSplChr[10] = "`";
                arrSplChr[11] = "*";
                arrSplChr[12] = "_";
                arrSplChr[13] = "\\";
                arrSplChr[14] = "/";
                arrSplChr[15] = "?";
                arrSplChr[16] = "\"";
                arrSplChr[17] = ":";
                arrSplChr[18] = ";";
                arrSplChr[19] = ",";
                arrSplChr[20] = "@";
                arrSplChr[21] = "&";
                arrSplChr[22] = "(";
                arrSplChr[23] = ")";
                arrSplChr[24] = "{";
                arrSplChr[25] = "}";
                arrSplChr[26] = "[";
                arrSplChr[27] = "]";
                arrSplChr[28] = "<";
                arrSplChr[29] = ">";
                arrSplChr[30] = ".";

                if (strSpace != "Y")
                {
                    arrSplChr[31] = " ";
                }

                // Each character is compared as a one-character string against every entry. A null
                // field value throws inside the try and is reported as false.
                for (int i = 0; i < strFieldValue.Length; i++)
                {
                    string strcom = strFieldValue.Substring(i, 1);
                    for (int j = 0; j < arrSplChr.Length; j++)
                    {
                        if (arrSplChr[j] == strcom)
                        {
                            return false;
                        }
                    }
                }
                // An empty value has nothing to match and returns true; letters, digits and
                // characters outside the list, such as an apostrophe, also pass.
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Method to Get Installment.
        /// </summary>
        /// <param name="dtStartDate"></param>
        /// <param name="strFrequency"></param>
        /// <param name="intInstallmentId"></param>
        /// <param name="dtCurrentInstallmentDate"></param>
        /// <returns></returns>
        public static DateTime GetNextTransactionDate(DateTime dtStartDate, string strFrequency, int intInstallmentId, DateTime dtCurrentInstallmentDate)
        {
            // Computes the date of installment number intInstallmentId by offsetting the start
            // date, not the previous installment, so month-end clamping does not build up. An
            // unknown frequency returns the start date unchanged.
            DateTime dtDate = dtStartDate;

            // The frequency code is upper-cased first, so "m" works. A null frequency throws
            // NullReferenceException here.
            switch (strFrequency.ToUpper())
            {
                case "M":
                    // Trace: starting on 31 January in a leap year, installment 1 gives 29
                    // February because AddMonths clamps to the month end, and installment 2 gives
                    // 31 March again since it is computed from 31 January.
                    dtDate = dtStartDate.AddMonths(intInstallmentId);
                    break;

                case "Q":
                    dtDate = dtStartDate.AddMonths(3 * intInstallmentId);
                    break;

                case "W":
                    // Weekly and fortnightly steps are fixed day counts, 7 and 14 times the
                    // installment number; three fortnightly steps after 1 January land on 12
                    // February.
                    dtDate = dtStartDate.AddDays(7 * intInstallmentId);
                    break;

                case "F":
                    dtDate = dtStartDate.AddDays(14 * intInstallmentId);
                    break;

                case "H":
                    // Half-yearly steps are six months each, so installment 2 after the 10th of
                    // January falls on the 10th of January a year later.
                    dtDate = dtStartDate.AddMonths(6 * intInstallmentId);
                    break;

                case "A":
                    dtDate = dtStartDate.AddYears(intInstallmentId);
                    break;

                case "D":
                    // Daily schedules ignore the start date and the installment number; they move
                    // one day past the current installment and then on to the next day that is
                    // neither a weekend day nor a listed holiday.
                    dtDate = dtCurrentInstallmentDate.AddDays(1);
                    // Only the daily branch reads the holiday table, and it uses the connection
                    // string from GenericConfigManager rather than a parameter.
                    DataTable dtNonBusinessDay = GetNonBusinessDayList(GenericConfigManager.MF_CONN_STRING);
                    dtDate = GetNextBusinessDate(dtDate, 0, dtNonBusinessDay);
                    break;
            }

            return dtDate;
        }

        /// <summary>
        /// Method to Get Installment.
        /// </summary>
        /// <param name="dtStartDate"></param>
        /// <param name="strFrequency"></param>
        /// <param name="intInstallmentId"></param>
        /// <param name="dtCurrentInstallmentDate"></param>
        /// <returns></returns>
        public static DateTime GetNextBSETransactionDate(DateTime dtStartDate, string strFrequency, int intInstallmentId, DateTime dtCurrentInstallmentDate)
        {
            // Uses the same offsets as GetNextTransactionDate, but every frequency, not only
            // daily, is moved forward to a business day at the end.
            DateTime dtDate = dtStartDate;

            switch (strFrequency.ToUpper())
            {
                case "M":
                    dtDate = dtStartDate.AddMonths(intInstallmentId);
                    break;

                case "Q":
                    dtDate = dtStartDate.AddMonths(3 * intInstallmentId);
                    break;

                case "W":
                    dtDate = dtStartDate.AddDays(7 * intInstallmentId);
                    break;

                case "F":
                    dtDate = dtStartDate.AddDays(14 * intInstallmentId);
                    break;

                case "H":
                    dtDate = dtStartDate.AddMonths(6 * intInstallmentId);
                    break;

                case "A":
                    dtDate = dtStartDate.AddYears(intInstallmentId);
                    break;

                case "D":
                    // For daily plans the next calendar day after the current installment is taken
                    // here, and the shared step below moves it past weekends and holidays.
                    dtDate = dtCurrentInstallmentDate.AddDays(1);
                    break;
            }

            // The holiday table is read for every call, whatever the frequency.
            DataTable dtNonBusinessDay = GetNonBusinessDayList(GenericConfigManager.MF_CONN_STRING);
            // Trace: a monthly plan with installment 0 whose start falls on a Saturday becomes the
            // following Monday unless that day is listed as a holiday.
            dtDate = GetNextBusinessDate(dtDate, 0, dtNonBusinessDay);

            return dtDate;
        }

        /// <summary>
        /// Method to Load Excel File.
        /// </summary>
        /// <param name="strFilepath"></param>
        /// <param name="strSheetName"></param>
        /// <returns></returns>
        public static GenericResponse LoadExcelFile(string strFilepath, string strSheetName)
        {
            GenericResponse objGenericResponse = new GenericResponse();

            OleDbConnection Excel_OLE_Con = new OleDbConnection();
            OleDbCommand Excel_OLE_Cmd = new OleDbCommand();
            // Builds a Jet OLE DB connection string for an Excel 8.0 workbook; HDR=YES makes the
            // first row of the sheet supply the column names.
            string Excel_Con = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strFilepath + ";Extended Properties=\"Excel 8.0;HDR=YES;\"";

            Excel_OLE_Con.ConnectionString = Excel_Con;
            // The connection is opened before the try, so an exception from Open reaches the
            // caller directly and the finally block below does not run for it.
            Excel_OLE_Con.Open();

            try
            {
                // Closing brackets in the sheet name are doubled so the name stays inside one
                // bracketed identifier, and the $ suffix addresses the worksheet itself; "Sheet1"
                // gives SELECT * FROM [Sheet1$]. A null name is treated as empty.
                string str = "SELECT * FROM [" + (strSheetName ?? string.Empty).Replace("]", "]]") + "$]";
                Excel_OLE_Cmd.CommandText = str;
                Excel_OLE_Cmd.Connection = Excel_OLE_Con;

                OleDbDataAdapter Excel_DataAdapter = new OleDbDataAdapter(Excel_OLE_Cmd);
                DataSet objDataSet = new DataSet();
                // Fill creates one table with every row of the sheet; the column types come from
                // the provider, not from this code.
                Excel_DataAdapter.Fill(objDataSet);
                objGenericResponse.ResponseDataset = objDataSet;

                if (objGenericResponse.ResponseDataset == null)
                {
                    objGenericResponse.ResponseStatus = false;
                }
            }
            finally
            {
                // Runs whether the query succeeds or throws, so the workbook is released either
                // way once it has been opened.
                Excel_OLE_Con.Close();
            }

            return objGenericResponse;
        }

        /// <summary>
        /// Method to Read CSV File.
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="chDelimiter"></param>
        /// <returns></returns>
        public static GenericResponse LoadCsvFile(string strFilePath, char chDelimiter)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            //Get data from CSV.
            StreamReader strmReader = new StreamReader(new FileStream(strFilePath, FileMode.Open, FileAccess.Read, FileShare.Read));

            try
            {
                // Read CSV from Stream.
                string strDataFromCSV = string.Empty;
                String[] arrData = null;
                // isHeader stays true until the first non-blank line has been turned into columns.
                bool isHeader = true;
                //create table to bind.
                DataTable dtBind = new DataTable();

                objGenericResponse.ResponseDataset = new DataSet();

                objGenericResponse.ResponseDataset.Tables.Add(dtBind);
                // Lines are read one by one; blank lines are skipped, and the first non-blank line
                // becomes the header row.
                while ((strDataFromCSV = strmReader.ReadLine()) != null)
                {
                    if (strDataFromCSV.Length > 0)
                    {
                        // Field splitting uses GenericBL.GenericMethods.SplitCsv, not the SplitCsv
                        // in this class, so quoting follows that method's rules. chDelimiter plays
                        // no part in the split.
                        arrData = LORVETRO.GenericBL.GenericMethods.SplitCsv(strDataFromCSV);

                        if (isHeader)
                        {
                            // Every header becomes a string column named by its trimmed text; a
                            // repeated header name makes Columns.Add throw DuplicateNameException.
                            for (int x = 0; x < arrData.Length; x++)
                            {
                                //set columns.
                                dtBind.Columns.Add(arrData[x].Trim(), typeof(string));
                            }
                            isHeader = false;
                        }
                        else
                        {
                            //set rows.
                            DataRow dr = dtBind.NewRow();

                            // Values are placed by position. A data line with more fields than the
                            // header makes dr[i] throw IndexOutOfRangeException, and a shorter
                            // line leaves the remaining columns as DBNull.
                            for (int i = 0; i < arrData.Length; i++)
                            {
                                dr[i] = arrData[i].Trim();
                            }

                            dtBind.Rows.Add(dr);
                        }
                    }
                }
            }
            finally
            {
                // Closing the reader also closes the FileStream beneath it, on success and on
                // failure alike.
                strmReader.Close();
            }
            // The returned dataset always holds exactly one table, which has no columns when the
            // file is empty or contains only blank lines.
            return objGenericResponse;
        }

        /// <summary>
        /// Method to Get AMC Code.
        /// </summary>
        /// <param name="strAMCCode"></param>
        /// <param name="strMFConnectionString"></param>
        /// <returns></returns>
        public static string GetAMCAMCCode(string strAMCCode, string strMFConnectionString)
        {
            string strAMCCodeVal = string.Empty;
            DataSet objDsAMC = new DataSet();
            Database database = DatabaseFactory.CreateDatabase(strMFConnectionString);
            // Runs stp_MFGetAMCViewDetails for the given code through Enterprise Library on the
            // named connection.
            objDsAMC = database.ExecuteDataSet("stp_MFGetAMCViewDetails", strAMCCode);

            // Reads sAMCAMCCode from the first row of the first table; no table or no rows leaves
            // the result as an empty string.
            if (objDsAMC != null && objDsAMC.Tables.Count > 0)
            {
                if (objDsAMC.Tables[0].Rows.Count > 0)
                {
                    strAMCCodeVal = objDsAMC.Tables[0].Rows[0]["sAMCAMCCode"].ToString();
                }
            }
            return strAMCCodeVal;
        }

        /// <summary>
        /// Method to convert Amount to Database Amount Format. should have default value 0.
        /// </summary>
        /// <param name="strAmount"></param>
        /// <returns></returns>
        public static string ConvertAmountDBFormat(string strAmount)
        {
            double dblAmout = 0;
            string strRetVal = "0";
            // Removes every "/-" marker from the text; a null input throws NullReferenceException
            // here.
            strAmount = strAmount.Replace("/-", "");
            // The stripped text is returned only when it parses as a double in the current
            // culture, and the parsed value itself is discarded. So "5000/-" returns "5000", "abc"
            // returns "0", and "1,000" parses in cultures that use comma grouping and is returned
            // with its comma.
            if (double.TryParse(strAmount, out dblAmout))
            {
                strRetVal = strAmount;
            }

            return strRetVal;
        }

        /// <summary>
        /// Method to Cheack whether the input string contains NA.
        /// </summary>
        /// <param name="strInputValue"></param>
        /// <returns></returns>
        public static bool ConstainsNA(string strInputValue)
        {
            // Compares the whole trimmed, upper-cased value, so " n.a " matches N.A while "N/A"
            // and "N.A." do not; the lone letter N also counts. A null input throws
            // NullReferenceException.
            string strUpperCaseValue = strInputValue.ToUpper().Trim();
            bool isValueNA = false;

            if (strUpperCaseValue == "NA" || strUpperCaseValue == "NOT APPLICABLE" || strUpperCaseValue == "N.A" || strUpperCaseValue == "N A" || strUpperCaseValue == "N" || strUpperCaseValue == "NIL")
            {
                return true;
            }
            return isValueNA;
        }

        /// <summary>
        /// Method to Extract Numbers.
        /// </summary>
        /// <param name="strExpression"></param>
        /// <returns></returns>
        public static string[] ExtractNumbers(string strExpression)
        {
            // Splits on every single non-digit character, so digit runs come out as elements and
            // the gaps as empty strings; "5th, 10th" gives 5, "", "", "", 10, "", "".
            return (Regex.Split(strExpression, @"[^\d]"));
        }

        /// <summary>
        /// Method to Extract Dates.
        /// </summary>
        /// <param name="strDates"></param>
        /// <returns></returns>
        public static string ExtractDates(string strDates)
        {
            // The digit runs are taken from ExtractNumbers; the upper-cased copy below is used
            // only for the keyword tests.
            string[] strArrDates = ExtractNumbers(strDates);
            string strUpperCaseDates = strDates.ToUpper();
            string strReturnVal = string.Empty;
            int val;

            for (int i = 0; i < strArrDates.Length; i++)
            {
                // Keeps only elements that parse as int, so the empty strings from ExtractNumbers
                // drop out, and a digit run too long for Int32 is dropped as well.
                if (int.TryParse(strArrDates[i], out val))
                {
                    strReturnVal = strReturnVal + strArrDates[i] + "|";
                }
            }

            // The keyword tests are substring checks on the upper-cased text, so ALL also matches
            // inside a longer word. Each code is appended at most once and always after all the
            // numbers.
            if (strUpperCaseDates.Contains("ANY BUSINESS DAY") || strUpperCaseDates.Contains("ANY DAY") || strUpperCaseDates.Contains("ALL") || strUpperCaseDates.Contains("ABD"))
            {
                strReturnVal = strReturnVal + "ABD" + "|";
            }

            if (strUpperCaseDates.Contains("LAST BUSINESS DAY") || strUpperCaseDates.Contains("LBD"))
            {
                strReturnVal = strReturnVal + "LBD" + "|";
            }

            if (strUpperCaseDates.Contains("FIRST BUSINESS DAY") || strUpperCaseDates.Contains("FBD"))
            {
                strReturnVal = strReturnVal + "FBD" + "|";
            }

            // TRX is accepted as one more spelling for ATD.
            if (strUpperCaseDates.Contains("ANY TRANSACTION DAY") || strUpperCaseDates.Contains("TRX") || strDates.ToUpper().Contains("ATD"))
            {
                strReturnVal = strReturnVal + "ATD" + "|";
            }

            if (strReturnVal.Length > 0)
            {
                // Drops the trailing pipe. Trace: "1, 15 and Last Business Day" gives "1|15|LBD";
                // an input with no numbers and no keywords gives an empty string.
                strReturnVal = strReturnVal.Substring(0, strReturnVal.Length - 1);
            }

            return strReturnVal;
        }

        /// <summary>
        /// Method to Cheack whether the input string contains the specified Number of Decimals.
        /// </summary>
        /// <param name="dblAmount"></param>
        /// <param name="intNoOfDecimals"></param>
        /// <returns></returns>
        public static bool IsDecimalDigits(Double dblAmount, Int32 intNoOfDecimals)
        {
            try
            {
                // Counts decimals in the double's default string form. In a culture whose decimal
                // separator is not a dot, or for a value printed in exponent form, no dot is found
                // and the value passes.
                Int32 intIndex = dblAmount.ToString().IndexOf(".");

                if (intIndex != -1)
                {
                    //Get no of decimal.
                    intIndex = dblAmount.ToString().Length - intIndex - 1;

                    if (intIndex > intNoOfDecimals)
                    {
                        return false;
                    }
                }

                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Method to Check input string(strValueToCheck) numericValue contains proper digits before and after decimal.
        /// </summary>
        /// <param name="strValueToCheck"></param>
        /// <param name="intNoOfDigit"></param>
        /// <returns></returns>
        public static bool IsValidAmount(string strValueToCheck, Int32 intNoOfDigit)
        {
            // Counts characters, not digits, before the decimal point, so a leading sign or space
            // counts toward intNoOfDigit. "12345.678" passes a limit of 5 and "123456" fails it; a
            // null value throws inside the try and gives false.
            try
            {
                //checks for decimal point
                if (strValueToCheck.IndexOf('.') != -1)
                {
                    //gets the number before decimal point.
                    if (strValueToCheck.Substring(0, strValueToCheck.IndexOf('.')).Length > intNoOfDigit)
                    {
                        return false;
                    }
                }
                //if no decimal point - check for length
                else
                {
                    if (strValueToCheck.Length > intNoOfDigit)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Function to check if a string contains alphabets only.
        /// </summary>
        /// <param name="strSource"></param>
        /// <param name="boolHyphen"></param>
        /// <returns></returns>
        public static bool IsAlphaForBroker(string strSource, bool boolHyphen)
        {
            // ToCharArray runs before the try, so a null input throws to the caller; an empty
            // string passes.
            char[] source = strSource.ToCharArray();
            bool flag = true;
            try
            {
                for (int i = 0; i < strSource.Length; i++)
                {
                    // Accepts ASCII letters and digits plus apostrophe, dot, percent, slash,
                    // parentheses and ampersand, and a hyphen only when boolHyphen is true. Unlike
                    // IsAlphaForName, a space is rejected.
                    if ((source[i] < 'A' || source[i] > 'Z') &&
                        (source[i] < 'a' || source[i] > 'z') &&
                        (source[i] < '0' || source[i] > '9') &&
                        (source[i] != '\'' && source[i] != '.' && source[i] != '%' && source[i] != '/' && source[i] != '(' && source[i] != ')' && source[i] != '&' && !(source[i] == '-' && boolHyphen)))
                    {
                        flag = false;
                        break;
                    }
                }
                return flag;
            }
            catch { return false; }
        }

        /// <summary>
        /// Function to check if a String Represents an Integer Value.
        /// </summary>
        /// <param name="sData"></param>
        /// <returns></returns>
        public static bool IsInteger(string sData)
        {
            try
            {
                // Convert.ToInt32 returns 0 for a null string, so null counts as an integer here;
                // decimals, empty text and values outside the Int32 range fail.
                Convert.ToInt32(sData);
                return true;
            }
            catch
            { return false; }
        }

        /// <summary>
        /// Method to validate amount and unit fields.
        /// </summary>
        /// <param name="strValue"></param>
        /// <param name="strText"></param>
        /// <param name="intDigitPoint"></param>
        /// <param name="intDecimalPoint"></param>
        /// <param name="bCheckZero"></param>
        /// <returns></returns>
        public static string ValidateAmountUnits(string strValue, string strText, int intDigitPoint, int intDecimalPoint, bool bCheckZero)
        {
            string strErrorMessage = string.Empty;
            Double douValue = 0;
            // A null value throws NullReferenceException here, outside any try. Each check below
            // can overwrite strErrorMessage, so only the last failing check's message is returned.
            strValue = strValue.Trim();

            if (strValue.Length == 0)
            {
                strErrorMessage = strText + " is not Provided.";
            }
            else
            {
                //Check for Zero.
                if (double.TryParse(strValue, out douValue))
                {
                    if (douValue > 0)
                    {
                        //Check for Decimal format.
                        if (!IsDecimalDigits(douValue, intDecimalPoint))
                        {
                            strErrorMessage = strText + " contains more than " + intDecimalPoint + " digits after decimal point.";
                        }
                    }
                    else if (douValue < 0)
                    {
                        strErrorMessage = strText + " should be positive.";
                    }
                    else if (bCheckZero)
                    {
                        strErrorMessage = strText + " is zero.";
                    }
                }
                else
                {
                    strErrorMessage = strText + " should contain Numeric value.";
                }

                //Check for format.
                if (!MFCommonMethods.IsValidAmount(strValue, intDigitPoint))
                {
                    strErrorMessage = "Please enter " + strText + " in (" + intDigitPoint + "," + intDecimalPoint + ") format.";
                }
            }

            return strErrorMessage;
        }

        /// <summary>
        /// Method to check input string format.
        /// </summary>
        /// <param name="strSource"></param>
        /// <param name="boolHyphen"></param>
        /// <returns></returns>
        public static bool IsAlphaForName(string strSource, bool boolHyphen)
        {
            char[] source = strSource.ToCharArray();
            bool flag = true;
            try
            {
                for (int i = 0; i < strSource.Length; i++)
                {
                    // Same set as IsAlphaForBroker, except that percent and slash are refused and
                    // a space is allowed. A null input throws before the try.
                    if ((source[i] < '0' || source[i] > '9') && (source[i] < 'A' || source[i] > 'Z') && (source[i] < 'a' || source[i] > 'z') &&
                        (source[i] != '\'' && source[i] != '.' && source[i] != '(' && source[i] != ')' && source[i] != '&' && !(source[i] == '-' && boolHyphen) && source[i] != ' '))
                    {
                        flag = false;
                        break;
                    }
                }
                return flag;
            }
            catch { return false; }
        }

        /// <summary>
        /// Function to check if a string contains valid PIN or Phone.
        /// </summary>
        /// <param name="strSource"></param>
        /// <param name="boolPhone"></param>
        /// <returns></returns>
        public static bool IsValidPinPhone(string strSource, bool boolPhone)
        {
            char[] source = strSource.ToCharArray();
            bool flag = true;
            try
            {
                for (int i = 0; i < strSource.Length; i++)
                {
                    // Digits and spaces always pass; hyphen, parentheses and slash pass only when
                    // boolPhone is true. So a PIN check with boolPhone false accepts "400 001" but
                    // not "400-001".
                    if ((source[i] < '0' || source[i] > '9') && (source[i] != ' ' && !((source[i] == '-' || source[i] == '(' || source[i] == ')' || source[i] == '/') && boolPhone)))
                    {
                        flag = false;
                        break;
                    }
                }
                return flag;
            }
            catch { return false; }
        }

        /// <summary>
        /// Function to check if a string contains valid Email.
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        public static bool IsValidEmail(string strSource)
        {
            // The local part may hold letters, digits, underscore, hyphen and dot. The domain is
            // either dotted labels or a bracketed dotted numeric prefix, ending in 2 to 4 letters
            // or 1 to 3 digits. Regex.IsMatch throws ArgumentNullException on null.
            Regex rgEmail = new Regex(@"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
            if (rgEmail.IsMatch(strSource))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Method to Convert Transaction type Text to Transaction type Database Value.
        /// </summary>
        /// <param name="strTransType"></param>
        /// <returns></returns>
        public static string GetDBTransactionType(string strTransType)
        {
            string strDBTransType = string.Empty;

            // Gives the same result as GetTransaactionTypeVal for every input: the ten known texts
            // map to their codes, and any other value, null included, leaves the empty initial
            // value in place.
            switch (strTransType)
            {
                case "Purchase":
                    strDBTransType = "P";
                    break;

                case "Redeem":
                    strDBTransType = "R";
                    break;

                case "SIP":
                    strDBTransType = "SIP";
                    break;

                case "SWP":
                    strDBTransType = "SWP";
                    break;

                case "STP":
                    strDBTransType = "STP";
                    break;

                case "Switch":
                    strDBTransType = "Switch";
                    break;

                case "SwitchIn":
                    strDBTransType = "SI";
                    break;

                case "SwitchOut":
                    strDBTransType = "SO";
                    break;

                case "STPIn":
                    strDBTransType = "TI";
                    break;

                case "STPOut":
                    strDBTransType = "TO";
                    break;
            }

            return strDBTransType;
        }

        /// <summary>
        /// Method to Load DBF File.
        /// </summary>
        /// <param name="strFilepath"></param>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public static GenericResponse LoadDBFFile(string strFilepath, string strFileName)
        {
            GenericResponse objGenericResponse = new GenericResponse();

            OleDbConnection objOleDBConn = new OleDbConnection();
            OleDbCommand objOleDBCommand = new OleDbCommand();
            // For dBASE IV the data source is the folder holding the files and each file acts as a
            // table, so the file name is used as the table name in the query.
            string strConnString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strFilepath + ";Extended Properties=\"DBASE IV;\";";
            objOleDBConn.ConnectionString = strConnString;
            // As in LoadExcelFile, the connection is opened before the try, so an open failure
            // goes straight to the caller.
            objOleDBConn.Open();

            try
            {
                // Brackets are escaped the same way as in LoadExcelFile, without the $ suffix used
                // for worksheets; a null name becomes the empty string.
                string strSql = "Select * from [" + (strFileName ?? string.Empty).Replace("]", "]]") + "]";
                objOleDBCommand.CommandText = strSql;
                objOleDBCommand.Connection = objOleDBConn;

                OleDbDataAdapter objOleDbDataAdapter = new OleDbDataAdapter(objOleDBCommand);
                DataSet objDataSet = new DataSet();
                objOleDbDataAdapter.Fill(objDataSet);
                objGenericResponse.ResponseDataset = objDataSet;

                if (objGenericResponse.ResponseDataset == null)
                {
                    objGenericResponse.ResponseStatus = false;
                }
            }
            finally
            {
                // The connection is closed whether Fill succeeds or throws.
                objOleDBConn.Close();
            }

            return objGenericResponse;
        }

        /// <summary>
        /// Method to Get Unique Id.
        /// </summary>
        /// <param name="strModuleName"></param>
        /// <param name="strMFConnectionString"></param>
        /// <returns></returns>
        public static string GetUniqueId(string strModuleName, string strMFConnectionString)
        {
            string strUnqTrans = string.Empty;

            Database database = DatabaseFactory.CreateDatabase(strMFConnectionString);
            // Passes the module name, the literal "AddId" and the still-empty strUnqTrans as
            // positional parameters. Convert.ToString turns a null or DBNull scalar into an empty
            // string instead of throwing.
            strUnqTrans = Convert.ToString(database.ExecuteScalar("stp_GetNewUniqueId", strModuleName, "AddId", strUnqTrans));

            return strUnqTrans;
        }

        /// <summary>
        /// Method to Get Column Value from Data Row.
        /// </summary>
        /// <param name="drSchemeDetails"></param>
        /// <param name="intColIndex"></param>
        /// <returns></returns>
        public static string GetColumnValue(DataRow drSchemeDetails, int intColIndex)
        {
            string strValue = string.Empty;
            // -1 marks an absent column, which GetColumnIndex returns for a mapped index of 0.
            // Other out-of-range indexes throw from the DataRow indexer, and the value found is
            // trimmed.
            if (intColIndex != -1)
            {
                strValue = drSchemeDetails[intColIndex].ToString().Trim();
            }
            return strValue;
        }

        /// <summary>
        /// Method to convert date from 23/01/2009 to 01/23/2009.
        /// </summary>
        /// <param name="strInputDate"></param>
        /// <returns></returns>
        public static string ConvertToNDate(string strInputDate)
        {
            // Splits only on '/', so a hyphenated date has one part and indexing [1] throws
            // IndexOutOfRangeException; a null input throws NullReferenceException.
            string[] strArrDate = strInputDate.Split('/');
            // Swaps the first two parts and pads each to two characters: 23/1/2009 becomes
            // 01/23/2009. Padding runs before Trim, so a part written as " 1" is already two
            // characters long and ends up as "1".
            return strArrDate[1].PadLeft(2, '0').Trim() + "/" + strArrDate[0].PadLeft(2, '0').Trim() + "/" + strArrDate[2].Trim();
        }

        /// <summary>
        /// Method to Get next business date considering non-business day.
        /// </summary>
        /// <param name="dtdate"></param>
        /// <param name="idays"></param>
        /// <param name="dtNonBusinessDayList"></param>
        /// <returns></returns>
        public static DateTime GetNextBusinessDate(DateTime dtdate, int idays, DataTable dtNonBusinessDayList)
        {
            DateTime dt = dtdate;
            int inputValue = idays;
            // Every recursive call starts again from the original dtdate with one more day added,
            // rather than from the date that was rejected.
            dt = dt.AddDays(idays);

            // Rows.Contains searches by the table's primary key, so the list must come from
            // GetNonBusinessDayList or otherwise have one. Trace: a Friday with idays 1 gives
            // Saturday, then 2 gives Sunday, then 3 gives Monday, which is returned if it is not
            // listed.
            if (dt.DayOfWeek == DayOfWeek.Sunday || dt.DayOfWeek == DayOfWeek.Saturday || dtNonBusinessDayList.Rows.Contains(dt))
            {
                // The recursion depth equals the number of days skipped, so a long run of listed
                // holidays means an equally deep call chain.
                dt = GetNextBusinessDate(dtdate, inputValue + 1, dtNonBusinessDayList);
            }

            return dt;
        }

        /// <summary>
        /// Method to Get Transaction type text on value.Used to differentiate normal and SIP transaction with STP and SWP transaction
        /// </summary>
        /// <param name="strTranType"></param>
        /// <returns></returns>
        public static string GetSubTransactionType(string strTranType)
        {
            string strTransType = string.Empty;

            // P, R, Switch, SI and SO are grouped as Normal, while SIP, SWP, STP, TI and TO are
            // grouped as S. Any other code passes through unchanged, so an empty code from a
            // missing row stays empty.
            if (strTranType == "P" || strTranType == "R" || strTranType == "Switch" || strTranType == "SI" || strTranType == "SO")
            {
                strTransType = "Normal";
            }
            else if (strTranType == "SIP" || strTranType == "SWP" || strTranType == "STP" || strTranType == "TI" || strTranType == "TO")
            {
                strTransType = "S";
            }
            else
            {
                strTransType = strTranType;
            }

            return strTransType;
        }

        /// <summary>
        /// Function to retrieve mapped transation number for STP out
        /// </summary>
        /// <param name="strTransactionNo"></param>
        /// <param name="strTransactionType"></param>
        /// <param name="strMFConnString"></param>
        /// <returns></returns>
        public static string GetSTPInDetails(string strTransactionNo, string strTransactionType, string strMFConnString)
        {
            string strSTPInTransNo = string.Empty;
            DataSet dsTransDetail = new DataSet();
            Database database = DatabaseFactory.CreateDatabase(strMFConnString);
            // Runs stp_MFGetTransactionMappedSTPInDetails with the transaction number and type.
            dsTransDetail = database.ExecuteDataSet("stp_MFGetTransactionMappedSTPInDetails", strTransactionNo, strTransactionType);

            // Tables[0] is read directly, so a dataset without tables throws
            // IndexOutOfRangeException. With rows, the first row's nTransactionNo is returned
            // trimmed; otherwise an empty string.
            if (dsTransDetail != null && dsTransDetail.Tables[0].Rows.Count > 0)
            {
                strSTPInTransNo = dsTransDetail.Tables[0].Rows[0]["nTransactionNo"].ToString().Trim();
            }

            return strSTPInTransNo;
        }

        /// <summary>
        /// Function to retrieve mapped transation number for Switch out
        /// </summary>
        /// <param name="strTransactionNo"></param>
        /// <param name="strTransactionType"></param>
        /// <param name="strMFConnString"></param>
        /// <returns></returns>
        public static string GetSwitchInDetails(string strTransactionNo, string strTransactionType, string strMFConnString)
        {
            string strSwitchInTransNo = string.Empty;
            DataSet dsTransDetail = new DataSet();
            Database database = DatabaseFactory.CreateDatabase(strMFConnString);
            // Same shape as GetSTPInDetails, run against the switch-in mapping procedure, with the
            // same first-row, trimmed result and the same Tables[0] rule.
            dsTransDetail = database.ExecuteDataSet("stp_MFGetTransactionMappedSwitchInDetails", strTransactionNo, strTransactionType);

            if (dsTransDetail != null && dsTransDetail.Tables[0].Rows.Count > 0)
            {
                strSwitchInTransNo = dsTransDetail.Tables[0].Rows[0]["nTransactionNo"].ToString().Trim();
            }

            return strSwitchInTransNo;
        }

        /// <summary>
        /// Function to retrieve dividend reinvest flag of a transaction
        /// </summary>
        /// <param name="strTransactionNo"></param>
        /// <param name="strTransactionType"></param>
        /// <param name="strMFConnString"></param>
        /// <returns></returns>
        public static string GetTransactionMappedDivReinvest(string strTransactionNo, string strTransactionType, string strMFConnString)
        {
            string strReinvestFlag = string.Empty;
            // Gets the transaction details from MFManager.GetTransactionDetails; a false status, a
            // null dataset or an empty first table leaves the flag empty.
            GenericResponse objGenResDetail = MFManager.GetTransactionDetails(strTransactionNo, strTransactionType, strMFConnString);

            if (objGenResDetail.ResponseStatus && objGenResDetail.ResponseDataset != null && objGenResDetail.ResponseDataset.Tables[0].Rows.Count > 0)
            {
                // Only the first row's nReinvestFlag is read, trimmed, even when more rows come
                // back.
                strReinvestFlag = objGenResDetail.ResponseDataset.Tables[0].Rows[0]["nReinvestFlag"].ToString().Trim();
            }

            return strReinvestFlag;
        }

        /// <summary>
        /// Function to retrieve transaction sub type from transaction no 
        /// </summary>
        /// <param name="strTransactionNo"></param>
        /// <param name="strMFConnString"></param>
        /// <returns></returns>
        public static string GetTransactionSubTransType(string strTransactionNo, string strMFConnString)
        {
            string strTransType = string.Empty;
            string strSubTransType = string.Empty;
            DataSet dsTransDetail = new DataSet();
            Database database = DatabaseFactory.CreateDatabase(strMFConnString);
            // Runs stp_MFGetTransactionSubTransType for the transaction number; Tables[0] is read
            // directly, so a dataset without tables throws.
            dsTransDetail = database.ExecuteDataSet("stp_MFGetTransactionSubTransType", strTransactionNo);

            if (dsTransDetail != null && dsTransDetail.Tables[0].Rows.Count > 0)
            {
                strTransType = dsTransDetail.Tables[0].Rows[0]["sTransactionType"].ToString().Trim();
            }

            // The stored sTransactionType is grouped by GetSubTransactionType. A missing row
            // leaves the type empty, and the empty string passes through unchanged.
            strSubTransType = GetSubTransactionType(strTransType);

            return strSubTransType;
        }

        /// <summary>
        /// Function to retrieve import transation type from transaction type and sub transaction type
        /// </summary>
        /// <param name="strTransactionType"></param>
        /// <param name="strSubTranType"></param>
        /// <param name="strRTA"></param>
        /// <returns></returns>
        public static string GetImportedTransactionType(string strTransactionType, string strSubTranType, string strRTA)
        {
            string strTransType = string.Empty;

            // Checks run from top to bottom and the first prefix match wins, so their order
            // matters; a null code throws at this first StartsWith.
            if (strTransactionType.StartsWith("P"))
            {
                strTransType = "P";
            }
            else if (strTransactionType.StartsWith("R"))
            {
                strTransType = "R";
            }
            else if (strTransactionType.StartsWith("SI") && strSubTranType == "S") //when switch in with MAPTP=Y,TRXNMODELOCAL=S then STPIN
            {
                // Any code starting with SI is first tested against the S and TI sub-types, which
                // turn it into an STP-in leg; only without them does it become a plain switch-in.
                strTransType = "TI";
            }
            else if (strTransactionType.StartsWith("SI") && strSubTranType == "TI") //when switch in with MAPTP=Y(SP) then STP IN
            {
                strTransType = "TI";
            }
            else if (strTransactionType.StartsWith("SI"))
            {
                // Every code starting with SI that reaches this point becomes SI, so no later
                // branch sees it.
                strTransType = "SI";
            }
            else if (strTransactionType.StartsWith("SO") && strSubTranType == "S")
            {
                // A switch-out code with sub-type S becomes an STP-out leg; without that sub-type
                // it becomes plain SO two branches below.
                strTransType = "TO";
            }
            else if (strTransactionType.StartsWith("STPO") && strSubTranType == "S")
            {
                // STPO is recognised only with sub-type S; with any other sub-type it matches no
                // branch and the method returns an empty string.
                strTransType = "TO";
            }
            else if (strTransactionType.StartsWith("SO"))
            {
                strTransType = "SO";
            }
            else if (strTransactionType.StartsWith("TI") && (strRTA != "KARVY" && strRTA != "DISPL" && strRTA != "FRANKLIN"))
            {
                // TI and TO codes map through only when the RTA is none of the three excluded
                // codes; for those RTAs they fall through every later check and return empty.
                strTransType = "TI";
            }
            else if (strTransactionType.StartsWith("TO") && (strRTA != "KARVY" && strRTA != "DISPL" && strRTA != "FRANKLIN"))
            {
                strTransType = "TO";
            }
            else if (strTransactionType.StartsWith("DR"))
            {
                strTransType = "DR";
            }
            else if (strTransactionType.StartsWith("DP"))
            {
                strTransType = "DP";
            }

            // A code matching no branch, an empty one included, gives an empty string.
            return strTransType;
        }

        /// <summary>
        /// Function to Get OPeration Type Text
        /// </summary>
        /// <param name="intOperationType"></param>
        /// <returns></returns>
        public static string GetOperationText(int intOperationType)
        {
            string strValue = string.Empty;
            // Maps each listed OperationType member to the text used in operation logs; a value
            // not listed gives an empty string.
            switch (intOperationType)
            {
                case (int)MFConstants.OperationType.ExportScript:
                    strValue = "Export Transaction";
                    break;

                case (int)MFConstants.OperationType.ImportScript:
                    strValue = "Import Transaction";
                    break;

                case (int)MFConstants.OperationType.PlacePendingScript:
                    strValue = "Place Systematic Orders";
                    break;

                case (int)MFConstants.OperationType.ImportNavAll:
                    strValue = "Import NAV";
                    break;

                // ImportNSENavAll and, further down, ImporNSENavAll both give "Import NSE NAV", so
                // the text alone does not tell the two operations apart.
                case (int)MFConstants.OperationType.ImportNSENavAll:
                    strValue = "Import NSE NAV";
                    break;

                case (int)MFConstants.OperationType.ExportNCTReport:
                    strValue = "Export NCT";
                    break;

                case (int)MFConstants.OperationType.ExportNFOScript:
                    strValue = "Export NFO Transaction";
                    break;

                case (int)MFConstants.OperationType.ExecuteMFEOD:
                    strValue = "EOD Process";
                    break;

                case (int)MFConstants.OperationType.TPILUpload:
                    strValue = "TPIL Uploads";
                    break;

                case (int)MFConstants.OperationType.ImportBSEScheme:
                    strValue = "Import BSE Scheme Master";
                    break;

                case (int)MFConstants.OperationType.ImportBSENavAll:
                    strValue = "Import BSE NAV";
                    break;

                case (int)MFConstants.OperationType.ExportBSEScript:
                    strValue = "Export BSE Transaction";
                    break;

                case (int)MFConstants.OperationType.ImportBSERedumptionScript:
                    strValue = "Import BSE Redemption";
                    break;

                case (int)MFConstants.OperationType.ImportBSEAllotmentScript:
                    strValue = "Import BSE Allotment";
                    break;

                case (int)MFConstants.OperationType.ImportNSESchemeMaster:
                    strValue = "Import NSE Scheme Master";
                    break;

                case (int)MFConstants.OperationType.ImportNSESuccAllotmentScript:
                    strValue = "Import NSE Success Allotment";
                    break;

                case (int)MFConstants.OperationType.ImportNSESuccRedemptionScript:
                    strValue = "Import NSE Success Redemption";
                    break;

                case (int)MFConstants.OperationType.ImporNSENavAll:
                    strValue = "Import NSE NAV";
                    break;

                case (int)MFConstants.OperationType.ExportNSEScript:
                    strValue = "Export NSE Transaction";
                    break;

                case (int)MFConstants.OperationType.ImportNSEScript:
                    strValue = "Import NSE Transaction";
                    break;

                case (int)MFConstants.OperationType.ImportNSERejectAllotmentScript:
                    strValue = "Import NSE Reject Allotment";
                    break;

                case (int)MFConstants.OperationType.ImportNSERejectRedemptionScript:
                    strValue = "Import NSE Reject Redemption";
                    break;

                case (int)MFConstants.OperationType.PlaceDefineTriggerOrderScript:
                    strValue = "Place Trigger Order";
                    break;

                case (int)MFConstants.OperationType.PlacePostCutOffParkOrderScript:
                    strValue = "Place Post Cutoff Park Order";
                    break;

                case (int)MFConstants.OperationType.UpdateMandateOnlineScript:
                    strValue = "Update Mandate Status Online";
                    break;

                case (int)MFConstants.OperationType.UpdateMandateReportScript:
                    strValue = "Mandate Report";
                    break;

                case (int)MFConstants.OperationType.PlaceBSEPendingScript:
                    strValue = "Place BSE Systematic Orders";
                    break;

                case (int)MFConstants.OperationType.ProvisionalImportBSE:
                    strValue = "Provisional Import BSE";
                    break;
            }
            return strValue;
        }

        /// <summary>
        /// Method to Get Export File Name.
        /// </summary>
        /// <param name="strTransactionType"></param>
        /// <returns></returns>
        public static string GetExportFileName(string strTransactionType)
        {
            string strExportName = string.Empty;

            // Groups codes into export file families: the purchase, redeem and switch legs share
            // PRS, the STP legs share STP, and SIP and SWP keep their own. Unlisted codes, the
            // Switch code among them, default to PRS.
            switch (strTransactionType)
            {
                case "P":
                case "R":
                case "SI":
                case "SO":
                    strExportName = "PRS";
                    break;

                case "TI":
                case "TO":
                    strExportName = "STP";
                    break;

                case "SIP":
                    strExportName = "SIP";
                    break;

                case "SWP":
                    strExportName = "SWP";
                    break;

                default:
                    strExportName = "PRS";
                    break;
            }

            return strExportName;
        }

        /// <summary>
        /// Method to Get Export Transaction Type.
        /// </summary>
        /// <param name="dtExportTransaction"></param>
        /// <returns></returns>
        public static string GetExportTransactionType(DataTable dtExportTransaction)
        {
            string strExportType = string.Empty;
            // The first row's type decides the export type, so the table must have at least one
            // row; an empty table throws IndexOutOfRangeException here.
            string strTransactionType = dtExportTransaction.Rows[0]["sTransactionType"].ToString().Trim();

            switch (strTransactionType)
            {
                case "P":
                    strExportType = "P";
                    break;

                case "R":
                case "SI":
                case "SO":
                    // For redeem or switch legs, any purchase row in the same batch makes the
                    // whole batch export as P. The RowFilter is set on the table's shared
                    // DefaultView and stays in place after this method returns.
                    DataView dv = dtExportTransaction.DefaultView;
                    dv.RowFilter = "sTransactionType = 'P'";

                    if (dv.ToTable().Rows.Count > 0)
                    {
                        strExportType = "P";
                    }
                    else
                    {
                        strExportType = strTransactionType;
                    }

                    break;

                // Both STP legs export under the STP type, matching the STP file family that
                // GetExportFileName gives them.
                case "TI":
                case "TO":
                    strExportType = "STP";
                    break;

                case "SIP":
                    strExportType = "SIP";
                    break;

                case "SWP":
                    strExportType = "SWP";
                    break;

                // Unknown types, Switch among them, export as P.
                default:
                    strExportType = "P";
                    break;
            }

            return strExportType;
        }

        /// <summary>
        /// Function to check if date is valid date based on format date.
        /// </summary>
        /// <param name="strSource"></param>
        /// <param name="strDateFormat"></param>
        /// <param name="strSeparator"></param>
        /// <returns></returns>
        public static bool IsValidDateFormat(string strSource, string strDateFormat, char strSeparator)
        {
            string strRegularExp = string.Empty;
            bool statFlag = false;

            // Each supported format picks a pattern that bounds the digit shapes and years 1900 to
            // 2099; the MMM pattern spells out every month name case by case.
            if (strDateFormat == "dd-MMM-yyyy")
            {
                //13-apr-2009, 20-jan-2009, 10-nov-2009, 18-FEb-2012
                //Regular Expression for dd-MMM-yyyy.
                strRegularExp = @"^([012]?\d|3[01])-([Jj][Aa][Nn]|[Ff][Ee][bB]|[Mm][Aa][Rr]|[Aa][Pp][Rr]|[Mm][Aa][Yy]|[Jj][Uu][Nn]|[Jj][Uu][Ll]|[aA][Uu][gG]|[Ss][eE][pP]|[oO][Cc][Tt]|[Nn][oO][Vv]|[Dd][Ee][Cc])-(19|20)\d\d$";
            }
            else if (strDateFormat == "MM/dd/yyyy")
            {
                //02/26/2009, 2/10/2009
                //Regular Expression for MM/dd/yyyy Or MM-dd-yyyy.
                if (strSeparator == '/')
                {
                    // strSeparator only chooses between '/' and '-' for the two numeric formats;
                    // any character other than '/' selects the hyphen pattern, and the MMM format
                    // always uses hyphens.
                    strRegularExp = @"^([01]?\d|1[01])/([012]?\d|3[01])/(19|20)\d\d$";
                }
                else
                {
                    strRegularExp = @"^([01]?\d|1[01])-([012]?\d|3[01])-(19|20)\d\d$";
                }
            }
            else if (strDateFormat == "dd/MM/yyyy")
            {
                //13/03/2009, 20/1/2009
                //Regular Expression for dd/MM/yyyy Or dd-MM-yyyy.
                if (strSeparator == '/')
                {
                    strRegularExp = @"^([012]?\d|3[01])/([01]?\d|1[01])/(19|20)\d\d$";
                }
                else
                {
                    strRegularExp = @"^([012]?\d|3[01])-([01]?\d|1[01])-(19|20)\d\d$";
                }
            }

            // An unrecognised format leaves the pattern empty, which matches any input, but
            // IsValidDate has no branch for such a format and returns false, so the overall result
            // is false.
            Regex regularExpr = new Regex(@strRegularExp);

            if (regularExpr.IsMatch(strSource))
            {
                statFlag = true;
            }
            else
            {
                statFlag = false;
            }

            // if date is in valid date format - check for datetime
            if (statFlag)
            {
                // The pattern only checks shapes, so 31/02/2009 passes the regex; the second check
                // builds a real DateTime to reject such dates.
                if (IsValidDate(strSource, strDateFormat))
                {
                    statFlag = true;
                }
                else
                {
                    statFlag = false;
                }
            }

            return statFlag;
        }

        /// <summary>
        /// Method to Check validity of date.
        /// </summary>
        /// <param name="strSource"></param>
        /// <param name="strDateFormat"></param>
        /// <returns></returns>
        public static bool IsValidDate(string strSource, string strDateFormat)
        {
            bool blnStatFlag = false;

            DateTime dtDate = System.DateTime.Now;
            // Slashes become hyphens so both separators split the same way; the parts are then
            // read in the order the format names.
            strSource = strSource.Replace("/", "-");

            string[] strArrDate = strSource.Trim().Split('-');

            try
            {
                if (strDateFormat == "MM/dd/yyyy")
                {
                    // For MM/dd/yyyy the first part is the month. The DateTime constructor throws
                    // on impossible dates and missing parts cause IndexOutOfRangeException; the
                    // catch turns both into false.
                    dtDate = new DateTime(Convert.ToInt16(strArrDate[2]), Convert.ToInt16(strArrDate[0]), Convert.ToInt16(strArrDate[1]));
                    blnStatFlag = true;
                }
                else if (strDateFormat == "dd/MM/yyyy")
                {
                    // For dd/MM/yyyy the first part is the day, the same order ConvertToDateTime
                    // and CompareDatebyOperator use.
                    dtDate = new DateTime(Convert.ToInt16(strArrDate[2]), Convert.ToInt16(strArrDate[1]), Convert.ToInt16(strArrDate[0]));
                    blnStatFlag = true;
                }
                else if (strDateFormat == "dd-MMM-yyyy")
                {
                    // The MMM form is parsed with DateTime.TryParse in the current culture, so
                    // month names are read in that culture's language.
                    if (DateTime.TryParse(strSource, out dtDate))
                    {
                        blnStatFlag = true;
                    }
                }
            }
            catch
            {
                blnStatFlag = false;
            }
            return blnStatFlag;
        }

        /// <summary>
        /// Function to only alpha numeric character.
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        public static bool IsValidAlphaNumeric(string strSource)
        {
            // Besides ASCII letters and digits, the class also admits space, ampersand, dot,
            // apostrophe, parentheses and hyphen. An empty string fails because at least one
            // character is needed, and null throws ArgumentNullException.
            Regex rgEmail = new Regex(@"^([A-Za-z0-9 &.'()-]+)$");
            if (rgEmail.IsMatch(strSource))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Function to only alpha numeric character.
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        public static bool IsValidSettlementType(string strSource)
        {
            // Only ASCII letters and digits, at least one; punctuation, spaces and empty text
            // fail, and null throws ArgumentNullException.
            Regex rgEmail = new Regex(@"^([A-Za-z0-9]+)$");
            if (rgEmail.IsMatch(strSource))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Function to create Attribute of the node of XML.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static XmlAttribute CreateAttribute(XmlDocument doc, string name, string value)
        {
            // The attribute belongs to doc but is not attached to any element; the caller must
            // append it to a node's Attributes.
            XmlAttribute attr = doc.CreateAttribute(name);
            attr.Value = value;
            return attr;
        }

        /// <summary>
        /// Method to Calculate end date based on startdate and no of instalment.
        /// </summary>
        /// <param name="strRTA"></param>
        /// <param name="strFrequency"></param>
        /// <param name="strNoOfInstalments"></param>
        /// <param name="strStartDate"></param>
        /// <returns></returns>
        public static string CalculateSIPEndDate(string strRTA, string strFrequency, string strNoOfInstalments, string strStartDate)
        {
            string strEndDate = string.Empty;

            // The 1980 date works as a marker: if no frequency branch runs it stays, formats as
            // 01/01/1980 in both output layouts, and is turned into an empty string at the end.
            DateTime dtEndDate = Convert.ToDateTime("01/01/1980");
            // The count and the start date are parsed without a try, so bad input throws; the
            // start date is read by Convert.ToDateTime in the current culture.
            int intNoOfInst = Convert.ToInt32(strNoOfInstalments);
            DateTime dtStartDate = Convert.ToDateTime(strStartDate);

            // Subtracting one makes a count of n end n-1 steps after the start, so a single
            // installment ends on the start date. Trace: monthly, 12 installments starting on the
            // 5th of January end on the 5th of December of the same year.
            intNoOfInst = intNoOfInst - 1;

            if (strFrequency.Trim().ToUpper() == "M")
            {
                dtEndDate = dtStartDate.AddMonths(intNoOfInst);
            }
            else if (strFrequency.Trim().ToUpper() == "Q")
            {
                dtEndDate = dtStartDate.AddMonths(3 * intNoOfInst);
            }
            else if (strFrequency.Trim().ToUpper() == "W")
            {
                dtEndDate = dtStartDate.AddDays(7 * intNoOfInst);
            }
            else if (strFrequency.Trim().ToUpper() == "F")
            {
                dtEndDate = dtStartDate.AddDays(14 * intNoOfInst);
            }
            else if (strFrequency.Trim().ToUpper() == "D")
            {
                // Daily plans walk business days one at a time, using the holiday list from the
                // configured connection and a fresh parse of the start string.
                DataTable dtNonBusinessDay = GetNonBusinessDayList(GenericConfigManager.MF_CONN_STRING);
                DateTime dtTransactionDate = Convert.ToDateTime(strStartDate);
                int Counter = 0;

                // Each pass first snaps to a business day and then moves on to the next one.
                // Trace: a Friday start with 3 installments runs two passes, reaching the
                // following Monday and then Tuesday if neither is listed.
                for (; Counter < intNoOfInst; Counter++)
                {
                    dtTransactionDate = GetNextBusinessDate(dtTransactionDate, 0, dtNonBusinessDay);
                    dtTransactionDate = GetNextBusinessDate(dtTransactionDate, 1, dtNonBusinessDay);
                }

                dtEndDate = dtTransactionDate;
            }
            else if (strFrequency.Trim().ToUpper() == "H")
            {
                dtEndDate = dtStartDate.AddMonths(6 * intNoOfInst);
            }
            else if (strFrequency.Trim().ToUpper() == "A")
            {
                dtEndDate = dtStartDate.AddYears(intNoOfInst);
            }

            // Only four RTA codes produce output: this one uses a day-first layout and the other
            // three a month-first layout. Any other RTA returns an empty string.
            if (strRTA == "SBFS")
            {
                strEndDate = dtEndDate.ToString("dd/MM/yyyy");
            }

            if (strRTA == "KARVY")
            {
                strEndDate = dtEndDate.ToString("MM/dd/yyyy");
            }

            if (strRTA == "CAMS")
            {
                strEndDate = dtEndDate.ToString("MM/dd/yyyy");
            }

            if (strRTA == "FRANKLIN")
            {
                strEndDate = dtEndDate.ToString("MM/dd/yyyy");
            }

            // This comparison works because the marker date reads 01/01/1980 in both layouts.
            if (strEndDate == "01/01/1980")
            {
                strEndDate = "";
            }

            return strEndDate;
        }

        /// <summary>
        /// Method to Get Frequency Value.
        /// </summary>
        /// <param name="strFrequency"></param>
        /// <returns></returns>
        public static string GetFrequencyValue(string strFrequency)
        {
            string strFrequencyValue = string.Empty;

            // Normalises case and surrounding whitespace and keeps only the seven known frequency
            // codes; anything else becomes empty, and a null input throws at Trim.
            switch (strFrequency.Trim().ToUpper())
            {
                case "M":
                    strFrequencyValue = "M";
                    break;

                case "Q":
                    strFrequencyValue = "Q";
                    break;

                case "W":
                    strFrequencyValue = "W";
                    break;

                case "F":
                    strFrequencyValue = "F";
                    break;

                case "H":
                    strFrequencyValue = "H";
                    break;

                case "D":
                    strFrequencyValue = "D";
                    break;

                case "A":
                    strFrequencyValue = "A";
                    break;

                default:
                    strFrequencyValue = string.Empty;
                    break;
            }

            return strFrequencyValue;
        }

        /// <summary>
        /// Method to Get Frequency Value.
        /// </summary>
        /// <param name="strFrequency"></param>
        /// <returns></returns>
        public static string GetFrequencyValueforCAMS(string strFrequency)
        {
            string strFrequencyValue = string.Empty;

            // Translates internal frequency codes into an alternate code set: monthly becomes OM,
            // weekly OW, fortnightly TM and annual Y, while Q, H and D are unchanged. Unknown
            // codes give an empty string.
            switch (strFrequency.Trim().ToUpper())
            {
                case "M":
                    strFrequencyValue = "OM";
                    break;

                case "Q":
                    strFrequencyValue = "Q";
                    break;

                case "W":
                    strFrequencyValue = "OW";
                    break;

                case "F":
                    strFrequencyValue = "TM";
                    break;

                case "H":
                    strFrequencyValue = "H";
                    break;

                case "D":
                    strFrequencyValue = "D";
                    break;

                case "A":
                    strFrequencyValue = "Y";
                    break;

                default:
                    strFrequencyValue = string.Empty;
                    break;
            }

            return strFrequencyValue;
        }

        /// <summary>
        /// Method to Return Frequency Text.
        /// </summary>
        /// <param name="strFrequencyVal"></param>
        /// <returns></returns>
        public static string GetFrequencyText(string strFrequencyVal)
        {
            string strFrequencyText = string.Empty;

            // Unknown codes are returned as given, untrimmed and not upper-cased, rather than
            // blank; a null input throws at Trim.
            switch (strFrequencyVal.Trim().ToUpper())
            {
                case "M":
                    strFrequencyText = "Monthly";
                    break;

                case "Q":
                    strFrequencyText = "Quarterly";
                    break;

                case "W":
                    strFrequencyText = "Weekly";
                    break;

                case "F":
                    strFrequencyText = "Fortnightly";
                    break;

                case "D":
                    strFrequencyText = "Daily";
                    break;

                case "H":
                    strFrequencyText = "Halfyearly";
                    break;

                case "A":
                    strFrequencyText = "Annually";
                    break;

                default:
                    strFrequencyText = strFrequencyVal;
                    break;
            }
            return strFrequencyText;
        }

        /// <summary>
        /// Method to Get Option Export Value.
        /// </summary>
        /// <param name="strOption"></param>
        /// <returns></returns>
        public static string GetOptionExportValue(string strOption)
        {
            string strExportValue = string.Empty;

            // Fixed and CapApp become F and C. Any other option, empty text included, also exports
            // as F, and a null option throws at Trim.
            switch (strOption.Trim())
            {
                case "Fixed":
                    strExportValue = "F";
                    break;

                case "CapApp":
                    strExportValue = "C";
                    break;

                default:
                    strExportValue = "F";
                    break;
            }

            return strExportValue;
        }

        /// <summary>
        /// Method to Get Allocation Mode Text.
        /// </summary>
        /// <param name="strAllocationMode"></param>
        /// <returns></returns>
        public static string GetAllocationModeText(string strAllocationMode)
        {
            string strAllocationModeText = string.Empty;

            // P and D are the only known modes; anything else yields an empty string, and null
            // throws at Trim.
            switch (strAllocationMode.Trim())
            {
                case "P":
                    strAllocationModeText = "Web";
                    break;

                case "D":
                    strAllocationModeText = "Depository";
                    break;
            }
            return strAllocationModeText;
        }

        /// <summary>
        /// Method to Get Purchase Type Text.
        /// </summary>
        /// <param name="strPurchaseType"></param>
        /// <returns></returns>
        public static string GetPurchaseTypeText(string strPurchaseType)
        {
            string strPurchaseTypeText = string.Empty;

            // F is Fresh and A is Additional; unknown codes yield empty text, and null throws at
            // Trim.
            switch (strPurchaseType.Trim())
            {
                case "F":
                    strPurchaseTypeText = "Fresh";
                    break;

                case "A":
                    strPurchaseTypeText = "Additional";
                    break;
            }
            return strPurchaseTypeText;
        }

        /// <summary>
        /// Method to Format Amount.
        /// </summary>
        /// <param name="dblAmount"></param>
        /// <returns></returns>
        public static string FormatAmount(double dblAmount)
        {
            // Math.Round without a mode rounds midpoints to even, and the 0.00 format then fixes
            // exactly two decimals, so 7 becomes "7.00". The decimal separator comes from the
            // current culture.
            return (Math.Round(dblAmount, 2)).ToString("0.00");
        }

        /// <summary>
        /// Method to Format Units.
        /// </summary>
        /// <param name="dblUnits"></param>
        /// <returns></returns>
        public static string FormatUnits(double dblUnits)
        {
            // Same pattern with four decimals, so 1.5 becomes "1.5000".
            return (Math.Round(dblUnits, 4)).ToString("0.0000");
        }

        /// <summary>
        /// Method to Convert DP Holding Mode to Holding Mode.
        /// </summary>
        /// <param name="strDPHoldingMode"></param>
        /// <returns></returns>
        public static string ConvertToHoldingMode(string strDPHoldingMode)
        {
            string strHoldingMode = string.Empty;

            // Translates the depository's numeric holding codes 1, 2 and 3 into SI, JO and AS, the
            // codes GetHoldingModeText displays. Other values give an empty string, and null
            // throws at Trim.
            switch (strDPHoldingMode.Trim())
            {
                case "1":
                    strHoldingMode = "SI";
                    break;

                case "2":
                    strHoldingMode = "JO";
                    break;

                case "3":
                    strHoldingMode = "AS";
                    break;
            }
            return strHoldingMode;
        }

        /// <summary>
        /// Function to create XML for profile sequence.
        /// </summary>
        /// <param name="strProfSeqArr"></param>
        /// <returns></returns>
        public static string CreateProfileSeqXml(string[] strProfSeqArr)
        {
            XmlDocument oXMLDoc = new XmlDocument();
            int intInd = 1;

            try
            {
                // A declaration node is appended first, ahead of the ProfileSeqDetails root.
                XmlNode dNode = oXMLDoc.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, string.Empty);
                oXMLDoc.AppendChild(dNode);
                XmlNode newNode = oXMLDoc.CreateNode(XmlNodeType.Element, "ProfileSeqDetails", string.Empty);

                foreach (string element in strProfSeqArr)
                {
                    // Empty entries are skipped and do not consume a sequence number, so ["A", "",
                    // "B"] gives A with Sequence 1 and B with Sequence 2.
                    if (element != string.Empty)
                    {
                        XmlNode eNode = oXMLDoc.CreateNode(XmlNodeType.Element, "ProfileSequence", string.Empty);

                        XmlAttribute sAttribute = oXMLDoc.CreateAttribute("ProfileId");
                        sAttribute.Value = element;
                        eNode.Attributes.Append(sAttribute);

                        sAttribute = oXMLDoc.CreateAttribute("Sequence");
                        sAttribute.Value = intInd.ToString();
                        eNode.Attributes.Append(sAttribute);

                        newNode.AppendChild(eNode);
                        intInd++;
                    }
                }
                // The root is appended only after all children are built, so the document has at
                // most one root element.
                oXMLDoc.AppendChild(newNode);
            }
            catch (Exception)
            {
                // On any failure the whole document is cleared and an empty string is returned
                // instead of partial XML.
                oXMLDoc.InnerXml = string.Empty;
            }

            return oXMLDoc.InnerXml;
        }

        /// <summary>
        /// Method to get Rating
        /// </summary>
        /// <returns></returns>
        public static DataTable GetRatings()
        {
            DataTable dtRating = new DataTable();
            dtRating.Columns.Add("RatingValue", typeof(string));
            dtRating.Columns.Add("RatingText", typeof(string));

            // Value and display text are the same, the numbers 1 through 5 as strings.
            for (int i = 1; i <= 5; i++)
            {
                dtRating.Rows.Add(i.ToString(), i.ToString());
            }
            return dtRating;
        }

        /// <summary>
        /// Method to Get SetllementDays
        /// </summary>
        /// <returns></returns>
        public static DataTable GetSettlementDays()
        {
            DataTable dtSettlemntDays = new DataTable();
            dtSettlemntDays.Columns.Add("SettlementValue", typeof(string));
            dtSettlemntDays.Columns.Add("SettlementText", typeof(string));

            // Thirty rows, 1 through 30, with the same text in both columns.
            for (int i = 1; i <= 30; i++)
            {
                dtSettlemntDays.Rows.Add(i.ToString(), i.ToString());
            }
            return dtSettlemntDays;
        }

        /// <summary>
        /// Method to Get LockinPeriod.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetLockInPeriod()
        {
            DataTable dtLockin = new DataTable();
            dtLockin.Columns.Add("LockinValue", typeof(string));
            dtLockin.Columns.Add("LockinText", typeof(string));

            for (int i = 1; i <= 10; i++)
            {
                // Ten rows in steps of six, from 6 up to 60, with the same text in both columns.
                dtLockin.Rows.Add((i * 6).ToString(), (i * 6).ToString());
            }
            return dtLockin;
        }

        /// <summary>
        /// Method to Check Validity of Plan Name.
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        public static bool IsValidPlanName(string strSource)
        {
            // Inside the character class, '-> forms a range from apostrophe to greater-than. So
            // besides letters, space and &, the pattern also admits digits and ( ) * + , - . / : ;
            // < = >.
            Regex rgEmail = new Regex(@"^([A-Za-z &'-><=().]+)$");
            if (rgEmail.IsMatch(strSource))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Method to Format No Of Installment.
        /// </summary>
        /// <param name="strNoOfInst"></param>
        /// <returns></returns>
        public static string FormatNoOfInstallment(string strNoOfInst)
        {
            string strNoOfInstallment = string.Empty;
            // Only the exact text "0" becomes Any; "00" or " 0" pass through unchanged.
            if (strNoOfInst == "0")
            {
                strNoOfInstallment = "Any";
            }
            else
            {
                strNoOfInstallment = strNoOfInst;
            }
            return strNoOfInstallment;
        }

        /// <summary>
        /// Method to Format Amount per Instalment.
        /// </summary>
        /// <param name="strAmtperInst"></param>
        /// <returns></returns>
        public static string FormatAmountperInstallment(string strAmtperInst)
        {
            string strAmtperInstallment = string.Empty;
            double val;
            // Any text that parses to zero, such as "0.00", shows as Any; non-numeric text is
            // returned as given.
            if (double.TryParse(strAmtperInst, out val))
            {
                if (val == 0)
                {
                    strAmtperInstallment = "Any";
                }
                else
                {
                    strAmtperInstallment = strAmtperInst;
                }
            }
            else
            {
                strAmtperInstallment = strAmtperInst;
            }
            return strAmtperInstallment;
        }

        /// <summary>
        /// Method to get Number of installment header text.
        /// </summary>
        /// <param name="strTransactionType"></param>
        /// <returns></returns>
        public static string GetNoOfInstHeaderText(string strTransactionType)
        {
            // SIP and unknown types share the installment wording, while SWP and STP get
            // withdrawal and transfer wording.
            string strControlText = "No. of Installments";
            if (strTransactionType == "SIP")
            {
                strControlText = "No. of Installments";
            }
            else if (strTransactionType == "SWP")
            {
                strControlText = "No. of Withdrawals";
            }
            else if (strTransactionType == "STP")
            {
                strControlText = "No. of Transfers";
            }
            return strControlText;
        }

        /// <summary>
        /// Method to get amount per installment header text.
        /// </summary>
        /// <param name="strTransactionType"></param>
        /// <returns></returns>
        public static string GetAmtperInstHeaderText(string strTransactionType)
        {
            // Same choice as GetNoOfInstHeaderText, for the amount column header.
            string strControlText = "Amount Per Installment(Rs.)";
            if (strTransactionType == "SIP")
            {
                strControlText = "Amount Per Installment(Rs.)";
            }
            else if (strTransactionType == "SWP")
            {
                strControlText = "Amount Per Withdrawal(Rs.)";
            }
            else if (strTransactionType == "STP")
            {
                strControlText = "Amount Per Transfer(Rs.)";
            }
            return strControlText;
        }

        /// <summary>
        /// Method to get Number of installment label text
        /// </summary>
        /// <param name="strTransactionType"></param>
        /// <returns></returns>
        public static string GetNoOfInstLabelText(string strTransactionType)
        {
            // Same choice again, for the minimum-count label.
            string strControlText = "Min. Installments:";
            if (strTransactionType == "SIP")
            {
                strControlText = "Min. Installments:";
            }
            else if (strTransactionType == "SWP")
            {
                strControlText = "Min. Withdrawals:";
            }
            else if (strTransactionType == "STP")
            {
                strControlText = "Min. Transfers:";
            }
            return strControlText;
        }

        /// <summary>
        /// Method to get amount per installment label text
        /// </summary>
        /// <param name="strTransactionType"></param>
        public static string GetAmtperInstLabelText(string strTransactionType)
        {
            // Every type, known or not, gets the same "Min. Amount:" label.
            string strControlText = "Min. Amount:";
            if (strTransactionType == "SIP")
            {
                strControlText = "Min. Amount:";
            }
            else if (strTransactionType == "SWP")
            {
                strControlText = "Min. Amount:";
            }
            else if (strTransactionType == "STP")
            {
                strControlText = "Min. Amount:";
            }
            return strControlText;
        }

        /// <summary>
        /// Function to put quotes around the value if it hass got comma in it.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static string GetWriteableValue(Object o)
        {
            // Null and DBNull both become an empty CSV field.
            if (o == null || o == DBNull.Value)
            {
                return "";
            }

            // A value containing a comma is wrapped in double quotes; every other value is written
            // exactly as ToString gives it.
            if (o.ToString().IndexOf(",") == -1)
            {
                return o.ToString();
            }

            return "\"" + o.ToString() + "\"";
        }

        /// <summary>
        /// Method to get transaction type for pending order
        /// </summary>
        /// <param name="strTransTypeVal"></param>
        /// <param name="strTotalDues"></param>
        /// <param name="strInstallmentId"></param>
        /// <returns></returns>
        public static string GetInstallments(string strTransTypeVal, string strTotalDues, string strInstallmentId)
        {
            string strText = string.Empty;

            // Works like GetTransactionTypeText but appends the progress to SIP, SWP, TI and TO:
            // SIP with installment 3 of 12 dues reads "SIP (3/12)". It also knows EHA, EHS and MF,
            // which GetTransactionTypeText does not.
            switch (strTransTypeVal)
            {
                case "P":
                    strText = "Purchase";
                    break;

                case "R":
                    strText = "Redeem";
                    break;

                case "SIP":
                    strText = "SIP" + " (" + strInstallmentId + "/" + strTotalDues + ")";
                    break;

                case "SWP":
                    strText = "SWP" + " (" + strInstallmentId + "/" + strTotalDues + ")";
                    break;

                case "STP":
                    strText = "STP";
                    break;

                case "Switch":
                    strText = "Switch";
                    break;

                case "SI":
                    strText = "SwitchIn";
                    break;

                case "SO":
                    strText = "SwitchOut";
                    break;

                case "TI":
                    strText = "STPIn" + " (" + strInstallmentId + "/" + strTotalDues + ")";
                    break;

                case "TO":
                    strText = "STPOut" + " (" + strInstallmentId + "/" + strTotalDues + ")";
                    break;

                case "DR":
                    strText = "Dividend Reinvestment";
                    break;

                case "IH":
                    strText = "Old Holdings";
                    break;

                // EHA and EHS share the same display text.
                case "EHA":
                    strText = "Edit Holdings";
                    break;

                case "EHS":
                    strText = "Edit Holdings";
                    break;

                case "MF":
                    strText = "Merged Folio";
                    break;

                default:
                    strText = string.Empty;
                    break;
            }
            return strText;
        }

        /// <summary>
        /// Function to check if a string contains Valid AMC City Code.
        /// </summary>
        /// <param name="strAMCCityCode"></param>
        /// <param name="boolHyphen"></param>
        /// <returns></returns>
        public static bool IsValidAMCCityCode(string strAMCCityCode, bool boolHyphen)
        {
            // ToCharArray runs before the try, so null throws to the caller, while an empty code
            // passes.
            char[] source = strAMCCityCode.ToCharArray();
            bool flag = true;
            try
            {
                for (int i = 0; i < strAMCCityCode.Length; i++)
                {
                    // Letters and digits always pass; the flag named boolHyphen permits the
                    // underscore, and no other character is ever allowed.
                    if ((source[i] < 'A' || source[i] > 'Z') &&
                        (source[i] < 'a' || source[i] > 'z') &&
                        (source[i] < '0' || source[i] > '9') &&
                        (!(source[i] == '_' && boolHyphen)))
                    {
                        flag = false;
                        break;
                    }
                }
                return flag;
            }
            catch { return false; }
        }

        /// <summary>
        /// Method to get channel.
        /// </summary>
        /// <param name="strAdminId"></param>
        /// <returns></returns>
        public static string GetChannel(string strAdminId)
        {
            string strChannel = string.Empty;
            // A null admin id throws at Trim.
            strAdminId = strAdminId.Trim();

            // "&nbsp;" counts as empty, as a blank grid cell would give it.
            if (strAdminId != string.Empty && strAdminId != "&nbsp;")
            {
                strChannel = "Call & Trade";
            }
            else
            {
                strChannel = "Self";
            }

            return strChannel;
        }

        /// <summary>
        /// Convert To Short AMC Name. example Franklin Templeton Mutual Fund to Franklin.
        /// </summary>
        /// <param name="strAMCName"></param>
        /// <returns></returns>
        public static string ConvertToShortAMCName(string strAMCName)
        {
            // Splits on single spaces after trimming and returns the first word; an empty name
            // returns an empty string and null throws.
            return strAMCName.Trim().Split(' ')[0];
        }

        /// <summary>
        /// Get Allowed Dates as a pipe seperated string.
        /// </summary>
        /// <param name="strDates"></param>
        /// <param name="strMFConString"></param>
        /// <returns></returns>
        public static string GetAllowedDatesString(string strDates, string strMFConString)
        {
            List<int> listDates = new List<int>();

            // Tokens come from pipe-separated codes such as those made by ConvertSchemeDatesToVal
            // or ExtractDates; each day of the month is added at most once.
            foreach (string strDate in strDates.Split('|'))
            {
                if (strDate.Equals("ABD") || strDate.Equals("ATD"))
                {
                    // The span from today to the same day next month is the current month's length
                    // counted from today; for the 10th of a 29-day February it is 29 days.
                    TimeSpan tsDiffDays = DateTime.Today.AddMonths(1).Subtract(DateTime.Today);

                    // Adding 0 to span-1 days to today visits each day-of-month once. For the 10th
                    // of a 29-day February this covers the 10th to the 29th and then the 1st to
                    // the 9th, so days 1 to 29.
                    for (int intDay = tsDiffDays.Days, intCnt = 0; intCnt < intDay; intCnt++)
                    {
                        if (!listDates.Contains(DateTime.Today.AddDays(intCnt).Day))
                        {
                            listDates.Add(DateTime.Today.AddDays(intCnt).Day);
                        }
                    }
                    // break ends the whole token loop, so tokens after ABD or ATD are never read.
                    break;
                }
                else if (strDate.Equals("LBD"))
                {
                    // LBD adds the day number of the current month's last business day, computed
                    // from today.
                    DateTime dtLBD = GetLBDOfMonth(DateTime.Today, 0, strMFConString);
                    if (!listDates.Contains(dtLBD.Day))
                    {
                        listDates.Add(dtLBD.Day);
                    }
                }
                else if (strDate.Equals("FBD"))
                {
                    DateTime dtLBD = LORVETRO.MutualFundBL.MFCommonMethods.GetFBDOfMonth(DateTime.Today, true, strMFConString);
                    // If today is past the current month's first business day, next month's first
                    // business day is used instead.
                    if (DateTime.Today > dtLBD)
                    {
                        dtLBD = LORVETRO.MutualFundBL.MFCommonMethods.GetFBDOfMonth(DateTime.Today.AddMonths(1), true, strMFConString);
                    }

                    if (!listDates.Contains(dtLBD.Day))
                    {
                        listDates.Add(dtLBD.Day);
                    }
                }
                else
                {
                    // Any other token must be a day number; a stray word makes Convert.ToInt32
                    // throw FormatException, which is not caught. An empty input gives one empty
                    // token and throws the same way.
                    if (!listDates.Contains(Convert.ToInt32(strDate)))
                    {
                        listDates.Add(Convert.ToInt32(strDate));
                    }
                }
            }

            //Sort List of Dates.
            listDates.Sort();

            //Creat Dates String.
            StringBuilder sbDates = new StringBuilder();

            //Add Dates to string builder.
            for (int intInd = 0; intInd < listDates.Count; intInd++)
            {
                // The sorted days are joined with pipes with no trailing separator. Trace: tokens
                // 15|LBD|5 in a month whose last business day is the 31st give "5|15|31".
                if (intInd == listDates.Count - 1)
                {
                    sbDates.Append(listDates[intInd]);
                }
                else
                {
                    sbDates.Append(listDates[intInd] + "|");
                }
            }

            return sbDates.ToString();
        }

        /// <summary>
        /// Method to get the date 30 days before today.
        /// </summary>
        /// <returns></returns>
        public static DateTime GetDate()
        {
            // Returns midnight today minus 30 days, a date-only value because DateTime.Today
            // carries no time.
            TimeSpan tsCurrentDate = TimeSpan.FromDays(30);
            return DateTime.Today.Subtract(tsCurrentDate);
        }

        /// <summary>
        /// Method to write request object to MSMQ.
        /// </summary>
        /// <param name="strMessage"></param>
        /// <param name="strQueuePath"></param>
        /// <param name="msgCatCode"></param>
        public static void WriteRequestToQueue(string strMessage, string strQueuePath, string msgCatCode)
        {
            // Opens the queue at the given path for each call.
            MessageQueue objMSMQQueue = new MessageQueue(strQueuePath);
            objMSMQQueue.Formatter = new BinaryMessageFormatter(FormatterAssemblyStyle.Simple, FormatterTypeStyle.TypesWhenNeeded);
            #region writetoqueue
            Message MyMessage1 = new Message();
            // The body is written as raw ASCII bytes through BodyStream, so characters outside
            // ASCII arrive as '?'.
            MyMessage1.BodyStream = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(strMessage));
            // msgCatCode is passed as the second argument of Send, which is the message label.
            objMSMQQueue.Send(MyMessage1, msgCatCode);
            #endregion
        }

        /// <summary>
        /// Method to write request object to system queue.
        /// </summary>
        /// <param name="baMessage"></param>
        /// <param name="strManagerIP"></param>
        public static void WriteRequestToQueue(byte[] baMessage, string strManagerIP)
        {
            // The destination comes from configuration, trimmed, and is logged before every send
            // attempt.
            string strQueuePath = LORVETRO.GenericBL.MFConfigManager.MF_BSE_ORDER_REQUEST_QUEUE.Trim();
            ErrorLog.WriteLog("MFCommonMethods.cs", "WriteRequestToQueue", "strQueuePath: " + strQueuePath);
            try
            {
                // Sending happens only after IsQueueAvailable succeeds; when it does not, the
                // message is dropped without an exception.
                if (IsQueueAvailable(strQueuePath))
                {
                    MessageQueue objMSMQQueue = new MessageQueue(strQueuePath);
                    objMSMQQueue.Formatter = new BinaryMessageFormatter();
                    objMSMQQueue.Send(baMessage);
                }
            }
            catch (Exception Ex)
            {
                // Failures are caught and logged with the message bytes read as ASCII instead of
                // being passed to the caller.
                ErrorLog.WriteLog("MFCommonMethods.cs", "WriteRequestToQueue", "Queue" + strQueuePath + " does not Exist " + Encoding.ASCII.GetString(baMessage) + "Exception: " + Ex.ToString());
            }
        }

        /// <summary>
        /// Function to derive the NSDL beneficiary ID from client folio.
        /// </summary>
        /// <param name="strFolioNo"></param>
        /// <returns></returns>
        public static string DeriveNSDLBeneficiaryId(string strFolioNo)
        {
            if (strFolioNo.Trim().Length == 16 && strFolioNo.Trim().StartsWith("IN"))
            {
                strFolioNo = strFolioNo.Substring(8);
            }
            return strFolioNo;
        }

        /// <summary>
        /// Function to derive the NSDL client folio from DPId and beneficiary ID.
        /// </summary>
        /// <param name="strDPType"></param>
        /// <param name="strDPId"></param>
        /// <param name="strFolioNo"></param>
        /// <returns></returns>
        public static string CombineNSDLBeneficiaryId(string strDPType, string strDPId, string strFolioNo)
        {
            if (strDPType == "NSDL")
                strFolioNo = strDPId + strFolioNo;
            return strFolioNo;
        }

        /// <summary>
        /// Function to check alpha numeric string.
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        public static bool IsAlphaNumeric(string strSource)
        {
            Regex rgEmail = new Regex(@"^([A-Za-z0-9]+)$");
            if (rgEmail.IsMatch(strSource))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks whether a user's trading mode may use a scheme's mode and, for mode P schemes,
        /// whether the transaction type is enabled. Returns true when both checks pass.
        /// </summary>
        public static bool ValidateBSETransMode(string strSchemeMode, int nUserMode, string strTransType = "")
        {
            // nUserMode 0 cannot use a scheme in mode P and nUserMode 1 cannot use mode D. Mode 2
            // and the scheme mode DP are never rejected by this first step.
            bool bRtVal = true;

            if (nUserMode == 0 && strSchemeMode == "P")
                bRtVal = false;
            else if (nUserMode == 1 && strSchemeMode == "D")
                bRtVal = false;

            // For a mode P scheme with a transaction type given, the type must also be enabled in
            // the configured physical-mode bitmask; an empty type skips that check.
            if (bRtVal && strTransType != "" && strSchemeMode == "P")
                bRtVal = ValidateBSEPhysicalTransType(strTransType);

            return bRtVal;
        }

        /// <summary>
        /// Tells whether a transaction type is enabled in the physical-mode bitmask from
        /// configuration.
        /// </summary>
        public static bool ValidateBSEPhysicalTransType(string strTransType)
        {
            try
            {
                bool bRtVal = false;
                // The setting is read as an integer bitmask, and a type is allowed when its
                // TransactionModeBSE flag bit is set. A mask equal to the Purchase and SIP flags
                // added together allows P and SIP only. A non-numeric setting throws.
                int nBit = Convert.ToInt32(LORVETRO.GenericBL.MFConfigManager.MF_BSE_PHYSICAL_TRANSACTION_MODE);
                switch (strTransType)
                {
                    case "P":
                        if ((nBit & Convert.ToInt32(MFConstants.TransactionModeBSE.Purchase)) == Convert.ToInt32(MFConstants.TransactionModeBSE.Purchase))
                        {
                            bRtVal = true;
                        }
                        break;
                    case "R":
                        if ((nBit & Convert.ToInt32(MFConstants.TransactionModeBSE.Redeem)) == Convert.ToInt32(MFConstants.TransactionModeBSE.Redeem))
                        {
                            bRtVal = true;
                        }
                        break;
                    case "SIP":
                        if ((nBit & Convert.ToInt32(MFConstants.TransactionModeBSE.SIP)) == Convert.ToInt32(MFConstants.TransactionModeBSE.SIP))
                        {
                            bRtVal = true;
                        }
                        break;
                    case "SWP":
                        if ((nBit & Convert.ToInt32(MFConstants.TransactionModeBSE.SWP)) == Convert.ToInt32(MFConstants.TransactionModeBSE.SWP))
                        {
                            bRtVal = true;
                        }
                        break;
                    // Switch and both of its legs share one flag, as do STP and its two legs.
                    case "SI":
                    case "SO":
                    case "Switch":
                        if ((nBit & Convert.ToInt32(MFConstants.TransactionModeBSE.Switch)) == Convert.ToInt32(MFConstants.TransactionModeBSE.Switch))
                        {
                            bRtVal = true;
                        }
                        break;
                    case "TI":
                    case "TO":
                    case "STP":
                        if ((nBit & Convert.ToInt32(MFConstants.TransactionModeBSE.STP)) == Convert.ToInt32(MFConstants.TransactionModeBSE.STP))
                        {
                            bRtVal = true;
                        }
                        break;
                }
                // Types not listed, such as DR, leave the result false.
                return bRtVal;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Picks the mode to trade in for a scheme and user mode: P, D, DP, or an empty string when
        /// the pairing is not allowed.
        /// </summary>
        public static string GetBSETransMode(string strSchemeMode, int nUserMode)
        {
            try
            {
                string strRtVal = string.Empty;

                // Validation runs without a transaction type, so only the pairing of user mode and
                // scheme mode matters here.
                if (ValidateBSETransMode(strSchemeMode, nUserMode))
                {
                    // Trace: a mode P scheme with user mode 1 or 2 returns P; user mode 0 was
                    // already rejected by ValidateBSETransMode and returns empty.
                    if (strSchemeMode == "P")
                    {
                        if (nUserMode == 1 || nUserMode == 2)
                        {
                            strRtVal = "P";
                            return strRtVal;
                        }
                    }

                    // A mode D scheme returns D for user modes 0 and 2; user mode 1 was rejected
                    // above.
                    if (strSchemeMode == "D")
                    {
                        if (nUserMode == 0 || nUserMode == 2)
                        {
                            strRtVal = "D";
                            return strRtVal;
                        }
                    }

                    // A scheme offering both modes resolves to the user's mode: 1 gives P, 0 gives
                    // D and 2 keeps DP. Any other user mode leaves the result empty.
                    if (strSchemeMode == "DP")
                    {
                        if (nUserMode == 1)
                        {
                            strRtVal = "P";
                        }
                        else if (nUserMode == 0)
                        {
                            strRtVal = "D";
                        }
                        else if (nUserMode == 2)
                        {
                            strRtVal = "DP";
                        }
                    }
                }
                return strRtVal;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Function to check if a message queue is available.
        /// </summary>
        /// <param name="queueName"></param>
        /// <returns></returns>
        public static bool IsQueueAvailable(string queueName)
        {
            try
            {
                // Peek waits up to five seconds for a message without removing it; finding one
                // shows the queue exists and can be read.
                MessageQueue oMessageQueue = new MessageQueue(queueName);
                oMessageQueue.Peek(new TimeSpan(0, 0, 5));
                return true;
            }
            catch (Exception ex)
            {
                // An ArgumentException, such as one for a path the queue library rejects, is
                // logged and reported as unavailable.
                if (ex is ArgumentException)
                {
                    ErrorLog.WriteLog("MFCommonMethods.cs", "IsQueueAvailable", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    return false;
                }
                else if (ex is MessageQueueException)
                {
                    // Mono's RabbitMQ transport reports the timeout as a generic error with this text.
                    bool bTimeout = ((MessageQueueException)ex).MessageQueueErrorCode == MessageQueueErrorCode.IOTimeout || ex.Message == "No Message Available";
                    // A timeout means the queue answered but held no message, which still counts
                    // as available and is not logged. Any other queue error is logged and counts
                    // as unavailable.
                    if (!bTimeout)
                        ErrorLog.WriteLog("MFCommonMethods.cs", "IsQueueAvailable", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    if (bTimeout)
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Function to Check isPostCutOff Order.
        /// </summary>
        /// <param name="strCutOffTime"></param>
        /// <param name="intExchangeCode"></param>
        /// <returns></returns>
        public static bool IsPostCutOff(string strCutOffTime, int intExchangeCode)
        {
            bool isPostCutOff = false;
            // An empty cut-off time means no cut-off applies, and the order is never treated as
            // post cut-off.
            if (!string.IsNullOrEmpty(strCutOffTime))
            {
                DateTime dtCutOffTime = Convert.ToDateTime(strCutOffTime);
                int intReservedMinutes = 0;
                // A reserved margin in minutes, taken from configuration, is subtracted from the
                // cut-off. Which setting is used depends on the exchange code, and the third
                // setting serves every code other than the two tested.
                if (intExchangeCode == (int)MFConstants.Exchange.eExchangeBSE)
                    intReservedMinutes = LORVETRO.GenericBL.MFConfigManager.MF_RESERVED_CUTOFF_DURATION;
                else if (intExchangeCode == (int)MFConstants.Exchange.eExchangeAMC)
                    intReservedMinutes = LORVETRO.GenericBL.MFConfigManager.MF_RESERVED_BSE_CUTOFF_DURATION;
                else
                    intReservedMinutes = LORVETRO.GenericBL.MFConfigManager.MF_RESERVED_NSE_CUTOFF_DURATION;

                TimeSpan tsReservedMinutes = TimeSpan.FromMinutes(Convert.ToDouble(intReservedMinutes));
                DateTime dtPostCutOffTime = dtCutOffTime.Subtract(tsReservedMinutes);
                TimeSpan tsCurrentTime = DateTime.Now.TimeOfDay;
                // tsEndOfDay holds the configured exchange start time, or 09:00 AM when the
                // setting is empty, and serves as the opening bound of the window.
                TimeSpan tsEndOfDay = Convert.ToDateTime(LORVETRO.GenericBL.MFConfigManager.MF_EXCHANGE_START_TIME != "" ? LORVETRO.GenericBL.MFConfigManager.MF_EXCHANGE_START_TIME : "09:00 AM").TimeOfDay;
                TimeSpan tsPostCutOffTime = dtPostCutOffTime.TimeOfDay;

                // Only times strictly between the start time and the reduced cut-off count as
                // before cut-off. Trace: a 3:00 PM cut-off with 30 reserved minutes gives a window
                // from 09:00 to 14:30, so an order at 14:45 or at 08:30 is post cut-off.
                if (tsCurrentTime > tsEndOfDay && tsCurrentTime < tsPostCutOffTime)
                {
                    isPostCutOff = false;
                }
                else
                {
                    isPostCutOff = true;
                }
            }

            return isPostCutOff;
        }

        /// <summary>
        /// Function to check whether today is a holiday when export on holiday is off.
        /// </summary>
        /// <returns></returns>
        public static bool GetHolidaysStatus()
        {
            bool isHoliday = false;

            try
            {
                // The check runs only when exporting on holidays is switched OFF; with any other
                // setting the method returns false.
                if (LORVETRO.GenericBL.MFConfigManager.MF_EXPORT_ON_HOLIDAY == "OFF")
                {
                    //non business day
                    DataTable dtNonbussiness = new DataTable();
                    // The first table of master cache 13 supplies the holiday dates queried below.
                    dtNonbussiness = LORVETRO.MutualFundBL.MFManager.CreateMasterCache(13).Tables[0];

                    string day = System.DateTime.Now.DayOfWeek.ToString().ToUpper();
                    // The date text follows the pattern yyyy-MM-dd 00:00:00.000 so that it
                    // compares with the stored midnight value in the Select filter.
                    string currentDate = System.DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00.000";

                    if (day == "SATURDAY" || day == "SUNDAY")
                    {
                        isHoliday = true;
                    }

                    if (dtNonbussiness != null)
                    {
                        DataRow[] dr = dtNonbussiness.Select("dtNonBusinessDate ='" + currentDate + "'");
                        if (dr != null && dr.Length > 0)
                        {
                            isHoliday = true;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // A failure is logged, and a weekend result set before it is kept.
                ErrorLog.WriteLog("MFCommonMethods", "GetHolidaysStatus", Ex.Message);
            }
            return isHoliday;
        }

        /// <summary>
        /// Function to write Response object to Manager system MSMQ.
        /// </summary>
        /// <param name="baMessage"></param>
        /// <param name="strManagerIP"></param>
        public static void WriteResponseToManagerQueue(byte[] baMessage, string strManagerIP)
        {
            string strQueuePath = string.Empty;

            int intReadwrteMode = 0;
            try
            {
                #region "Kafka Enabled or not"
                // The manager's row from LoadODINManagerDetails decides the transport. A null
                // table, no row or no nReadWriteMode column leaves mode 0, and a non-numeric value
                // throws into the catch.
                DataTable dtManagerData = LORVETRO.MutualFundBL.MFCommonMethods.LoadODINManagerDetails(strManagerIP);

                if (dtManagerData != null && dtManagerData.Rows.Count > 0 && dtManagerData.Columns.Contains("nReadWriteMode"))
                {
                    intReadwrteMode = int.Parse(Convert.ToString(dtManagerData.Rows[0]["nReadWriteMode"]));
                }
                #endregion

                // Managers in Kafka read/write mode get the packet through MSMQHandler.QueueWriter
                // on the configured response queue name; when that setting is blank the packet is
                // dropped with a log line.
                if (intReadwrteMode == LORVETRO.GenericBL.Constants.MutualFund.Trader_FUND_READWRITEMODE_KAFKA)
                {
                    if (!String.IsNullOrWhiteSpace(LORVETRO.GenericBL.MFConfigManager.MF_BSE_ORDER_RESPONSE_KAFKA_QUEUE))
                    {
                        MSMQHandler.QueueWriter objQueueWriterNEW = new MSMQHandler.QueueWriter(LORVETRO.GenericBL.MFConfigManager.MF_BSE_ORDER_RESPONSE_KAFKA_QUEUE, MSMQHandler.QueueWriter.MessageFormat.BSEOrder, "MFResponseToManager", 1, intReadwrteMode);
                        objQueueWriterNEW.WriteQueue(baMessage);
                    }
                    else
                    {
                        ErrorLog.WriteLog("MFCommonMethods.cs", "WriteResponseToManagerQueue", "Kindly configure MF_BSE_ORDER_RESPONSE_KAFKA_QUEUE in ApplicationConfig");
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(strManagerIP))
                    {
                        // Other managers are reached through a direct TCP format name of the form
                        // FormatName:Direct=TCP:<ip>\private$\<queue name>. An empty IP leaves the
                        // path empty, and the failure that follows is logged.
                        strQueuePath = "FormatName:Direct=TCP:" + strManagerIP + "\\private$\\" + LORVETRO.GenericBL.MFConfigManager.MF_BSE_ORDER_RESPONSE_QUEUE_NAME;
                    }

                    MessageQueue objMSMQQueue = new MessageQueue(strQueuePath);
                    objMSMQQueue.Formatter = new BinaryMessageFormatter();
                    objMSMQQueue.Send(baMessage);

                    // With BSEOnlineOrderLogging ON, each sent packet is logged with its length
                    // and its bytes read as ASCII.
                    if (System.Configuration.ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                    {
                        int intPacketLen = baMessage.Length;
                        ErrorLog.WriteLog("MFCommonMethods.cs", "WriteResponseToManagerQueue", "Manager IP:" + strManagerIP + " Packet Length:" + intPacketLen + " " + System.Text.Encoding.ASCII.GetString(baMessage));
                    }
                }
            }
            catch (Exception Ex)
            {
                // Any failure, on either transport, is caught and logged with the packet text
                // instead of being passed to the caller.
                ErrorLog.WriteLog("MFCommonMethods.cs", "WriteResponseToManagerQueue", "Queue" + strQueuePath + " does not Exist " + Encoding.ASCII.GetString(baMessage) + "Exception: " + Ex.ToString());
            }
        }

        /// <summary>
        /// Function to Get ErrorMessageCode on the BASIS OF RESPONSE CODE 
        /// </summary>
        /// <param name="Msgcode"></param>
        /// <returns></returns>
        public static int GetErrorMessageCode(short Msgcode)
        {
            int intMsgCode = 0;
            // Each request code and the acknowledgement code GetAckCode gives for it map to one
            // error code, so 6130 and its ack 6134 both give 6133. Unlisted codes give 0.
            switch (Msgcode)
            {
                case (short)MessageCode.ReqOrder:
                case 6114:
                    {
                        intMsgCode = 6113;
                        break;
                    }
                case (short)MessageCode.ReqMod:
                case 6124:
                    {
                        intMsgCode = 6123;
                        break;
                    }
                case 6130:
                case 6134:
                    {
                        intMsgCode = 6133;
                        break;
                    }
                case 6140:
                case 6144:
                    {
                        intMsgCode = 6143;
                        break;
                    }
                case (short)MessageCode.ReqSIPCancel:
                case (short)MessageCode.AckSIPCancel:
                    {
                        intMsgCode = (int)MessageCode.ErrorSIPCancel;
                        break;
                    }
                case 6160:
                case 6163:
                    {
                        intMsgCode = 6162;
                        break;
                    }
                case (short)MessageCode.ReqDownloadOrder:
                    {
                        intMsgCode = (int)BSEMFConst.DOWNLOADORDERRULE.ALREADYDOWNLOADED;
                        break;
                    }
            }
            return intMsgCode;
        }

        /// <summary>
        /// Function to Get AckCode Based on The Request
        /// </summary>
        /// <param name="Msgcode"></param>
        /// <returns></returns>
        public static int GetAckCode(short Msgcode)
        {
            int intMsgCode = 0;
            // Maps a request code to its acknowledgement code. The download request has no ack
            // here and, like any unlisted code, returns 0.
            switch (Msgcode)
            {
                case (short)MessageCode.ReqOrder:
                    {
                        intMsgCode = 6114;
                        break;
                    }
                case (short)MessageCode.ReqMod:
                    {
                        intMsgCode = 6124;
                        break;
                    }
                case 6130:
                    {
                        intMsgCode = 6134;
                        break;
                    }
                case 6140:
                    {
                        intMsgCode = 6144;
                        break;
                    }
                case (short)MessageCode.ReqSIPCancel:
                    {
                        intMsgCode = (int)MessageCode.AckSIPCancel;
                        break;
                    }
                case 6160:
                    {
                        intMsgCode = 6163;
                        break;
                    }
            }

            return intMsgCode;
        }

        /// <summary>
        /// Function to Return The Response Code for Thre Request 
        /// </summary>
        /// <param name="Msgcode"></param>
        /// <returns></returns>
        public static int GetResponseCode(int Msgcode)
        {
            int intMsgCode = 0;
            // Takes an acknowledgement code, not the request code, and returns the final response
            // code, so 6134 gives 6132. The download request is the one request code mapped
            // directly.
            switch (Msgcode)
            {
                case 6114:
                    {
                        intMsgCode = 6112;
                        break;
                    }
                case 6124:
                    {
                        intMsgCode = 6122;
                        break;
                    }
                case 6134:
                    {
                        intMsgCode = 6132;
                        break;
                    }
                case 6144:
                    {
                        intMsgCode = 6142;
                        break;
                    }
                case (int)MessageCode.AckSIPCancel:
                    {
                        intMsgCode = (int)BSEMFConst.SIPORDERPROCESS.CANCELSIP;
                        break;
                    }
                case 6163:
                    {
                        intMsgCode = 6161;
                        break;
                    }
                case (int)MessageCode.ReqDownloadOrder:
                    {
                        intMsgCode = 6106;
                        break;
                    }
            }
            return intMsgCode;
        }

        /// <summary>
        /// Function to reterive request type for the request code 
        /// </summary>
        /// <param name="Msgcode"></param>
        /// <returns></returns>
        public static string GetRequestType(short Msgcode)
        {
            string strType = string.Empty;

            // Sorts request codes into login, the five order requests, logoff, message download
            // and mandate; unlisted codes give an empty string.
            switch (Msgcode)
            {
                case 6100:
                    {
                        strType = "LOGIN";
                        break;
                    }
                case (short)MessageCode.ReqOrder:
                case (short)MessageCode.ReqMod:
                case 6130:
                case 6140:
                case (short)MessageCode.ReqSIPCancel:
                    {
                        strType = "TRANSACTION";
                        break;
                    }
                case 6102:
                    {
                        strType = "LOGOFF";
                        break;
                    }
                case 6104:
                    {
                        strType = "MSGDOWNLOAD";
                        break;
                    }
                case 6160:
                    {
                        strType = "MANDATE";
                        break;
                    }
            }
            return strType;
        }

        /// <summary>
        /// Function to Return TransMode for the Request Type 
        /// </summary>
        /// <param name="TransMode"></param>
        /// <returns></returns>
        public static string GetTransMode(int TransMode)
        {
            string Mode = string.Empty;
            // Returns the TransactionMode enum value as a decimal string; codes not listed give an
            // empty string.
            switch (TransMode)
            {
                case (int)MessageCode.ReqOrder:
                case 6140:
                    {
                        Mode = ((int)LORVETRO.GenericBL.Constants.MutualFund.TransactionMode.Physical).ToString();
                        break;
                    }
                case (int)MessageCode.ReqMod:
                    {
                        Mode = ((int)LORVETRO.GenericBL.Constants.MutualFund.TransactionMode.OTP).ToString();
                        break;
                    }
                case 6130:
                case (int)MessageCode.ReqSIPCancel:
                    {
                        Mode = ((int)LORVETRO.GenericBL.Constants.MutualFund.TransactionMode.Electronic).ToString();
                        break;
                    }
            }
            return Mode;
        }

        /// <summary>
        /// Method to parse and write Logon response to MSMQ for MF Service
        /// </summary>
        /// <param name="bdata"></param>
        /// <param name="nGatewayStatus"></param>
        public static void MFServiceLogonRespone(byte[] bdata, int nGatewayStatus)
        {
            try
            {
                MSMQRequestMessage objMSMQLibraryReq = new MSMQRequestMessage();
                // Every packet starts with the same 10-byte header: code at 0, error code at 2,
                // timestamp at 4 and length at 8, read with BitConverter in the machine's byte
                // order.
                objMSMQLibraryReq.Msgcode = BitConverter.ToInt16(bdata, 0);
                objMSMQLibraryReq.ErrorCode = BitConverter.ToInt16(bdata, 2);
                objMSMQLibraryReq.TimeStamp = BitConverter.ToInt32(bdata, 4);
                objMSMQLibraryReq.Msglength = BitConverter.ToInt16(bdata, 8);

                // The manager IP is read before the length check so that the rejection reply below
                // can still be routed. A packet shorter than 68 bytes throws here and is only
                // logged.
                objMSMQLibraryReq.ManagerIP = Encoding.ASCII.GetString(bdata, 35, 33).TrimStart('\0').TrimEnd('\0');

                // A full logon request is exactly 119 bytes: user id 16 bytes at 10, password 9 at
                // 26, manager IP 33 at 35 and session 51 at 68.
                if (bdata.Length == 119)
                {
                    objMSMQLibraryReq.UserId = Encoding.ASCII.GetString(bdata, 10, 16).TrimStart('\0').TrimEnd('\0');
                    objMSMQLibraryReq.Password = Encoding.ASCII.GetString(bdata, 26, 9).TrimStart('\0').TrimEnd('\0');
                    objMSMQLibraryReq.SessionId = Encoding.ASCII.GetString(bdata, 68, 51).TrimStart('\0').TrimEnd('\0');
                    if (!string.IsNullOrEmpty(objMSMQLibraryReq.UserId))
                    {
                        // Upper-casing the user id makes the stored session key and the session id
                        // prefix the same case whatever the manager sent.
                        objMSMQLibraryReq.UserId = objMSMQLibraryReq.UserId.ToUpper();
                    }
                    if (!string.IsNullOrEmpty(objMSMQLibraryReq.Password))
                    {
                        // The password is passed through GenericMethods.EncryptPassword before the
                        // authentication call; an empty password is sent as empty.
                        objMSMQLibraryReq.Password = GenericMethods.EncryptPassword(objMSMQLibraryReq.Password);
                    }

                    // The session id in the packet is discarded and a new one is built from the
                    // user id and the current time in the form USERID_ddMMyyyyHHmmss. Later
                    // packets find the stored session through the text before the first
                    // underscore.
                    objMSMQLibraryReq.SessionId = objMSMQLibraryReq.UserId + "_" + DateTime.Now.ToString("ddMMyyyyHHmmss");

                    Database database = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING);

                    int intBSELoginResult = 0;
                    string strBSELoginResult = string.Empty;

                    // The procedure returns the logon result code. The cast to int throws for a
                    // null or non-int result, which the outer catch logs without any reply being
                    // sent.
                    intBSELoginResult = (int)database.ExecuteScalar("stp_MFAuthenticateUser", objMSMQLibraryReq.UserId, objMSMQLibraryReq.Password, objMSMQLibraryReq.ManagerIP, objMSMQLibraryReq.SessionId);

                    strBSELoginResult = GetLogonMsg(intBSELoginResult);

                    // Only a successful login stores the session. TryUpdate is given the value
                    // just read as the comparison value, and a new user is added with TryAdd.
                    if (intBSELoginResult == 10000)
                    {
                        if (BSEGateway.Sessionlst.ContainsKey(objMSMQLibraryReq.UserId))
                        {
                            string strPrevSession = string.Empty;
                            BSEGateway.Sessionlst.TryGetValue(objMSMQLibraryReq.UserId, out strPrevSession);
                            BSEGateway.Sessionlst.TryUpdate(objMSMQLibraryReq.UserId, objMSMQLibraryReq.SessionId, strPrevSession);
                        }
                        else
                        {
                            BSEGateway.Sessionlst.TryAdd(objMSMQLibraryReq.UserId, objMSMQLibraryReq.SessionId);
                        }
                    }

                    // The reply is 239 bytes: the header, then user id at 10, manager IP at 26,
                    // session id at 59 and the result text from 110 to the end.
                    byte[] messageCode = BitConverter.GetBytes(Convert.ToInt16(6101));                       //2 Bytes
                    byte[] messageErrorCode = BitConverter.GetBytes(Convert.ToInt16(intBSELoginResult));    //2 Bytes             
                    byte[] timeStamp = BitConverter.GetBytes(Convert.ToInt32(objMSMQLibraryReq.TimeStamp)); //4 Bytes
                    byte[] msgLength = BitConverter.GetBytes(Convert.ToInt16(239));                         //2 Bytes            
                    byte[] userid = Encoding.ASCII.GetBytes(objMSMQLibraryReq.UserId);                      //16 Bytes
                    byte[] ManagerIP = Encoding.ASCII.GetBytes(objMSMQLibraryReq.ManagerIP);                //33 Bytes
                    byte[] sessionId = Encoding.ASCII.GetBytes(objMSMQLibraryReq.SessionId);                //51 Bytes
                    byte[] Text = Encoding.ASCII.GetBytes(strBSELoginResult);                               //129 Bytes
                    byte[] freeStuff = Encoding.ASCII.GetBytes("");                                         //50 Bytes

                    int offSet = 0;
                    byte[] arrByteResponse = new byte[239];

                    Buffer.BlockCopy(messageCode, 0, arrByteResponse, offSet, messageCode.Length);
                    offSet += messageCode.Length;

                    Buffer.BlockCopy(messageErrorCode, 0, arrByteResponse, offSet, messageErrorCode.Length);
                    offSet += messageErrorCode.Length;

                    Buffer.BlockCopy(timeStamp, 0, arrByteResponse, offSet, timeStamp.Length);
                    offSet += timeStamp.Length;

                    Buffer.BlockCopy(msgLength, 0, arrByteResponse, offSet, msgLength.Length);
                    offSet += msgLength.Length;

                    // Offsets advance by fixed slot widths, not by value lengths, so shorter
                    // values leave zero padding. A value longer than its slot overruns the next
                    // field or the buffer, where BlockCopy throws and the reply is caught and
                    // logged instead of sent.
                    Buffer.BlockCopy(userid, 0, arrByteResponse, offSet, userid.Length);
                    offSet += 16;

                    Buffer.BlockCopy(ManagerIP, 0, arrByteResponse, offSet, ManagerIP.Length);
                    offSet += 33;

                    Buffer.BlockCopy(sessionId, 0, arrByteResponse, offSet, sessionId.Length);
                    offSet += 51;

                    Buffer.BlockCopy(Text, 0, arrByteResponse, offSet, Text.Length);
                    offSet += 129;

                    // The empty trailer copies nothing; the text slot already ends at the buffer's
                    // last byte.
                    Buffer.BlockCopy(freeStuff, 0, arrByteResponse, offSet, freeStuff.Length);
                    offSet += 50;

                    WriteResponseToManagerQueue(arrByteResponse, objMSMQLibraryReq.ManagerIP);

                    if (System.Configuration.ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                    {
                        ErrorLog.WriteLog("MFCommonMethods.cs", "MFServiceLogonRespone", "Packet Length:" + arrByteResponse.Length + " " + System.Text.Encoding.ASCII.GetString(arrByteResponse));
                    }
                    // After a successful login the gateway's exchange status follows as a separate
                    // packet to the same manager.
                    if (intBSELoginResult == 10000)
                    {
                        MFServiceExchStatus(nGatewayStatus, objMSMQLibraryReq.ManagerIP);
                    }
                }
                else
                {
                    // A request of the wrong length gets a bare 10-byte header with code 10001 and
                    // error 101, echoing the request's timestamp.
                    byte[] messageCode = BitConverter.GetBytes(Convert.ToInt16(10001));
                    byte[] messageErrorCode = BitConverter.GetBytes(Convert.ToInt16(101));
                    byte[] timeStamp = BitConverter.GetBytes(Convert.ToInt32(objMSMQLibraryReq.TimeStamp));
                    byte[] msgLength = BitConverter.GetBytes(Convert.ToInt16(10));

                    int offSet = 0;
                    byte[] arrByteResponse = new byte[10];

                    Buffer.BlockCopy(messageCode, 0, arrByteResponse, offSet, messageCode.Length);
                    offSet += messageCode.Length;

                    Buffer.BlockCopy(messageErrorCode, 0, arrByteResponse, offSet, messageErrorCode.Length);
                    offSet += messageErrorCode.Length;

                    Buffer.BlockCopy(timeStamp, 0, arrByteResponse, offSet, timeStamp.Length);
                    offSet += timeStamp.Length;

                    Buffer.BlockCopy(msgLength, 0, arrByteResponse, offSet, msgLength.Length);
                    offSet += msgLength.Length;

                    WriteResponseToManagerQueue(arrByteResponse, objMSMQLibraryReq.ManagerIP);

                    if (System.Configuration.ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                    {
                        ErrorLog.WriteLog("MFCommonMethods.cs", "MFServiceLogonRespone", "Packet Length:" + arrByteResponse.Length + " " + System.Text.Encoding.ASCII.GetString(arrByteResponse));
                    }
                }
            }
            catch (Exception exp)
            {
                ErrorLog.WriteLog("MFCommonMethods.cs", "MFServiceLogonRespone", "Packet Length: " + (bdata != null ? bdata.Length : 0) + " " + exp.ToString());
            }
        }

        /// <summary>
        /// Method to Parse Transaction Details and write to MSMQ Response Queue
        /// </summary>
        /// <param name="TransDet"></param>
        /// <param name="sErrorMsg"></param>
        /// <param name="strPGURL"></param>
        public static void ParseTransactionResponse(TransactionDetails TransDet, string sErrorMsg, string strPGURL = "")
        {
            // The buffer is allocated outside the try so that the catch can log whatever was
            // filled before a failure.
            byte[] arrByteResponse = new byte[686];
            try
            {
                byte[] messageCode = BitConverter.GetBytes(Convert.ToInt16(TransDet.MessageCode));  //2 Bytes

                byte[] messageErrorCode;
                // Any error text sets error code 101; the text itself travels in the remarks
                // field.
                if (string.IsNullOrEmpty(sErrorMsg))
                {
                    messageErrorCode = BitConverter.GetBytes(Convert.ToInt16(0));
                }
                else
                {
                    messageErrorCode = BitConverter.GetBytes(Convert.ToInt16(101)); //2 Bytes 
                }
                byte[] timeStamp = BitConverter.GetBytes(Convert.ToInt32(TransDet.Timestamp));         //4 Bytes 
                // The length field always carries 666, a fixed value written independently of the
                // 686-byte buffer.
                byte[] msgLength = BitConverter.GetBytes(Convert.ToInt16(666)); //2 Bytes            


                long lEntryTime = 0;
                TimeSpan tsEntryTime;
                if (!string.IsNullOrEmpty(TransDet.TransEntryTime))
                {
                    // Times on the wire are whole seconds since 1 January 1980 held in Int32, so
                    // an entry at 00:01:40 on that day becomes 100. Without an entry time, the
                    // current time is used.
                    tsEntryTime = Convert.ToDateTime(TransDet.TransEntryTime).Subtract(new DateTime(1980, 1, 1));
                    lEntryTime = (long)(tsEntryTime.TotalSeconds);
                }
                else
                {
                    tsEntryTime = DateTime.Now.Subtract(new DateTime(1980, 1, 1));
                    lEntryTime = (long)(tsEntryTime.TotalSeconds);
                }
                long lStartingDate = 0;
                TimeSpan tsStartingDate;
                try
                {
                    if (!string.IsNullOrEmpty(TransDet.StartingDate))
                    {
                        // The starting date goes through ConvertToNormalDate first, so it must be
                        // day-first; any parse failure only zeroes this field.
                        tsStartingDate = Convert.ToDateTime(MFCommonMethods.ConvertToNormalDate(TransDet.StartingDate)).Subtract(new DateTime(1980, 1, 1));
                        lStartingDate = (long)tsStartingDate.TotalSeconds;
                    }
                }
                catch (Exception)
                {
                    lStartingDate = 0;
                }

                byte[] entryTime;
                // Physical-mode orders send the computed entry time; other modes pass
                // TransDet.EntryTime through as given.
                if (TransDet.TransactionMode == ((int)GenericConfigManager.TransactionMode.Physical).ToString())
                {
                    entryTime = BitConverter.GetBytes(Convert.ToInt32(lEntryTime));
                }
                else
                {
                    entryTime = BitConverter.GetBytes(Convert.ToInt32(TransDet.EntryTime));
                }

                byte[] userId = Encoding.ASCII.GetBytes(TransDet.ClientAccountCode);     //14 Bytes

                byte[] orderNo;
                if (!String.IsNullOrWhiteSpace(TransDet.ExchOrderNo))
                {
                    // The exchange order number is sent as Int64; a blank number becomes 0, and
                    // non-numeric text throws into the outer catch.
                    orderNo = BitConverter.GetBytes(Convert.ToInt64(TransDet.ExchOrderNo));  //8 Bytes
                }
                else
                {
                    orderNo = BitConverter.GetBytes(Convert.ToInt64(0));  //8 Bytes
                }
                byte[] OrderStatusTime;
                // Without a last-update time, a blank or "0", the entry time doubles as the status
                // time.
                if (TransDet.LastUpdateTime == "0" || string.IsNullOrEmpty(TransDet.LastUpdateTime))
                {
                    OrderStatusTime = BitConverter.GetBytes(Convert.ToInt32(lEntryTime));  //4 Bytes
                }
                else
                {
                    OrderStatusTime = BitConverter.GetBytes(Convert.ToInt32(TransDet.LastUpdateTime));  //4 Bytes
                }

                byte[] Remarks = Encoding.ASCII.GetBytes(sErrorMsg);          //251 Bytes

                byte[] TransactionCode;
                if (!String.IsNullOrWhiteSpace(TransDet.TransactionSeqNo))
                {
                    // The sequence number is sent as Int32 and a blank one as 0.
                    TransactionCode = BitConverter.GetBytes(Convert.ToInt32(TransDet.TransactionSeqNo));  //4 Bytes
                }
                else
                {
                    TransactionCode = BitConverter.GetBytes(0);  //4 Bytes
                }


                byte[] PaymentGateway = Encoding.ASCII.GetBytes(strPGURL); //251 Bytes
                // The Reserved text fills the 100-byte tail; it must not be null, or GetBytes
                // throws and nothing is sent.
                byte[] freeStuff = Encoding.ASCII.GetBytes(TransDet.Reserved);      //100 Bytes 

                byte[] euinDeclaration = Encoding.ASCII.GetBytes(string.IsNullOrEmpty(TransDet.EUINDeclaration) ? "" : Convert.ToString(TransDet.EUINDeclaration)); //char eUINDeclaration 'Y' or 'N'       
                byte[] euincode = Encoding.ASCII.GetBytes(string.IsNullOrEmpty(TransDet.EUINCode) ? "" : Convert.ToString(TransDet.EUINCode)); //char[11]

                byte[] sipRegNo;
                byte[] iNextStartDate;
                // The next start date is sent only with an SIP registration number; otherwise both
                // fields are zero.
                if (!string.IsNullOrWhiteSpace(TransDet.SIPRegNo))
                {
                    sipRegNo = BitConverter.GetBytes(Convert.ToInt64(TransDet.SIPRegNo));
                    iNextStartDate = BitConverter.GetBytes(Convert.ToInt32(lStartingDate)); //4 Bytes
                }
                else
                {
                    sipRegNo = BitConverter.GetBytes(Convert.ToInt64(0));
                    iNextStartDate = BitConverter.GetBytes(0);
                }

                // Amount and units are written as 8-byte doubles in the machine's byte order.
                byte[] Amount = BitConverter.GetBytes(TransDet.Amount);         //8 Bytes
                byte[] Units = BitConverter.GetBytes(TransDet.Units);           //8 Bytes                    

                int offSet = 0;

                Buffer.BlockCopy(messageCode, 0, arrByteResponse, offSet, messageCode.Length);
                offSet += messageCode.Length;   //2

                Buffer.BlockCopy(messageErrorCode, 0, arrByteResponse, offSet, messageErrorCode.Length);
                offSet += messageErrorCode.Length; //2+2=4

                Buffer.BlockCopy(timeStamp, 0, arrByteResponse, offSet, timeStamp.Length);
                offSet += timeStamp.Length; //4+4=8

                Buffer.BlockCopy(msgLength, 0, arrByteResponse, offSet, msgLength.Length);
                offSet += msgLength.Length; //2+8=10

                Buffer.BlockCopy(userId, 0, arrByteResponse, offSet, userId.Length);
                offSet += 14;  //10+14=24

                Buffer.BlockCopy(orderNo, 0, arrByteResponse, offSet, orderNo.Length);
                offSet += orderNo.Length;   //24+8=32

                Buffer.BlockCopy(entryTime, 0, arrByteResponse, offSet, entryTime.Length);
                offSet += entryTime.Length; //4+32=36

                Buffer.BlockCopy(OrderStatusTime, 0, arrByteResponse, offSet, OrderStatusTime.Length);
                offSet += OrderStatusTime.Length; //4+36=40

                Buffer.BlockCopy(Remarks, 0, arrByteResponse, offSet, Remarks.Length);
                offSet += 251; //40+251=291

                Buffer.BlockCopy(TransactionCode, 0, arrByteResponse, offSet, TransactionCode.Length);
                offSet += TransactionCode.Length; //4+291=295

                Buffer.BlockCopy(sipRegNo, 0, arrByteResponse, offSet, sipRegNo.Length);
                offSet += sipRegNo.Length;  //8+295=303

                Buffer.BlockCopy(PaymentGateway, 0, arrByteResponse, offSet, PaymentGateway.Length);
                offSet += 251;  //303+251=554

                Buffer.BlockCopy(euinDeclaration, 0, arrByteResponse, offSet, euinDeclaration.Length);
                offSet += 1; //554+1=555

                Buffer.BlockCopy(euincode, 0, arrByteResponse, offSet, euincode.Length);
                offSet += 11;  //555+11=566

                Buffer.BlockCopy(iNextStartDate, 0, arrByteResponse, offSet, iNextStartDate.Length);
                offSet += 4; //566+4=570

                Buffer.BlockCopy(Amount, 0, arrByteResponse, offSet, Amount.Length);
                offSet += Amount.Length;   //570+8=578

                Buffer.BlockCopy(Units, 0, arrByteResponse, offSet, Units.Length);
                offSet += Units.Length; //578+8=586

                Buffer.BlockCopy(freeStuff, 0, arrByteResponse, offSet, freeStuff.Length);
                offSet += 100;    //586+100=686

                // The manager IP on the details object decides where WriteResponseToManagerQueue
                // delivers the 686-byte packet.
                WriteResponseToManagerQueue(arrByteResponse, TransDet.ManagerIP);
            }
            catch (Exception exp)
            {
                // A failure anywhere, including a value too long for its slot, leaves nothing sent
                // and logs the partially filled buffer.
                ErrorLog.WriteLog("MFCommonMethods.cs", "ParseTransMessage", "Packet Data: " + Encoding.ASCII.GetString(arrByteResponse) + exp.ToString());
            }
        }

        /// <summary>
        /// Function to retrieve Logon message for response based on error code
        /// </summary>
        /// <param name="LoginCode"></param>
        /// <returns></returns>
        public static string GetLogonMsg(int LoginCode)
        {
            string strMessage = string.Empty;

            // Codes come from stp_MFAuthenticateUser; unlisted codes give an empty reply text.
            switch (LoginCode)
            {
                case 10000:
                    strMessage = "User Login Success";
                    break;
                case 10001:
                    strMessage = "Invalid Userid or Password";
                    break;
                case 10002:
                    strMessage = "User is Either InActive or Suspended";
                    break;
                case 10003:
                    strMessage = "User Already Logged In";
                    break;
            }

            return strMessage;
        }

        /// <summary>
        /// Function to write the Message Start Download order response.
        /// </summary>
        /// <param name="bdata"></param>
        public static void MFServiceMessageStartDownloadRespone(byte[] bdata)
        {
            try
            {
                MSMQRequestMessage objMSMQLibraryReq = new MSMQRequestMessage();
                objMSMQLibraryReq.Msgcode = BitConverter.ToInt16(bdata, 0);
                objMSMQLibraryReq.ErrorCode = BitConverter.ToInt16(bdata, 2);
                objMSMQLibraryReq.TimeStamp = BitConverter.ToInt32(bdata, 4);
                objMSMQLibraryReq.Msglength = BitConverter.ToInt16(bdata, 8);

                string strErrorMsg = string.Empty;

                // In this packet the manager IP sits at 26, right after the user id, unlike the
                // logon request where the password comes first.
                objMSMQLibraryReq.ManagerIP = Encoding.ASCII.GetString(bdata, 26, 33).TrimStart('\0').TrimEnd('\0');

                // A valid request is 160 bytes: user id 16 at 10, manager IP 33 at 26 and session
                // 51 at 59.
                if (bdata.Length == 160)
                {
                    objMSMQLibraryReq.UserId = Encoding.ASCII.GetString(bdata, 10, 16).TrimStart('\0').TrimEnd('\0');
                    objMSMQLibraryReq.SessionId = Encoding.ASCII.GetString(bdata, 59, 51).TrimStart('\0').TrimEnd('\0');

                    // Stays null unless a session is stored for the user, so that an empty
                    // session id never matches.
                    string strSessionId = null;

                    if (BSEGateway.Sessionlst != null && !string.IsNullOrEmpty(objMSMQLibraryReq.SessionId))
                    {
                        // The user id is taken as the text before the first underscore of the
                        // session id, the form built at logon.
                        string[] Userarr = objMSMQLibraryReq.SessionId.Split('_');

                        if (BSEGateway.Sessionlst.ContainsKey(Userarr[0]))
                        {
                            BSEGateway.Sessionlst.TryGetValue(Userarr[0], out strSessionId);
                        }
                    }
                    // The reply timestamp is the current time in seconds since 1980, not the
                    // request's timestamp.
                    TimeSpan tsEntryTime = DateTime.Now.Subtract(new DateTime(1980, 1, 1));

                    byte[] timeStamp = BitConverter.GetBytes(Convert.ToInt32((long)tsEntryTime.TotalSeconds));    //4 Bytes
                    byte[] msgLength = BitConverter.GetBytes(Convert.ToInt16(239));                                //2 Bytes 
                    byte[] userid = Encoding.ASCII.GetBytes(objMSMQLibraryReq.UserId);
                    byte[] ManagerIP = Encoding.ASCII.GetBytes(objMSMQLibraryReq.ManagerIP);
                    byte[] sessionId = Encoding.ASCII.GetBytes(objMSMQLibraryReq.SessionId);
                    ErrorLog.WriteLog("MFCommonMethods.cs", "MFServiceMessageStartDownloadRespone", " UserId :" + userid
                        + " ManagerIP:" + ManagerIP
                        + " strSessionId :" + strSessionId
                        + " msgSessionId:" + objMSMQLibraryReq.SessionId);
                    byte[] messageCode;
                    byte[] messageErrorCode;
                    byte[] Text;

                    // Only an exact match with the stored session gives error 0. Anything else,
                    // including a user with no stored session, replies with error 101 and the text
                    // Invalid Session.
                    if (strSessionId == objMSMQLibraryReq.SessionId)
                    {
                        messageCode = BitConverter.GetBytes(Convert.ToInt16(6105));    //2 Bytes 
                        messageErrorCode = BitConverter.GetBytes(Convert.ToInt16(0));  //2 Bytes                        
                        Text = Encoding.ASCII.GetBytes(strErrorMsg);
                    }
                    else
                    {
                        strErrorMsg = "Invalid Session";

                        messageCode = BitConverter.GetBytes(Convert.ToInt16(6105));     //2 Bytes 
                        messageErrorCode = BitConverter.GetBytes(Convert.ToInt16(101)); //2 Bytes 
                        Text = Encoding.ASCII.GetBytes(strErrorMsg);
                    }
                    int offSet = 0;
                    // The 139-byte reply is the 10-byte header followed by 129 bytes of text.
                    byte[] arrByteResponse = new byte[139];

                    Buffer.BlockCopy(messageCode, 0, arrByteResponse, offSet, messageCode.Length);
                    offSet += messageCode.Length;

                    Buffer.BlockCopy(messageErrorCode, 0, arrByteResponse, offSet, messageErrorCode.Length);
                    offSet += messageErrorCode.Length;

                    Buffer.BlockCopy(timeStamp, 0, arrByteResponse, offSet, timeStamp.Length);
                    offSet += timeStamp.Length;

                    Buffer.BlockCopy(msgLength, 0, arrByteResponse, offSet, msgLength.Length);
                    offSet += msgLength.Length;

                    Buffer.BlockCopy(Text, 0, arrByteResponse, offSet, Text.Length);
                    offSet += 129;

                    WriteResponseToManagerQueue(arrByteResponse, objMSMQLibraryReq.ManagerIP);

                    // Park orders are placed and the end-of-download packet is sent after the
                    // reply, whether or not the session matched.
                    GatewayManager.PlacePostCutOffParkOrders(objMSMQLibraryReq.ManagerIP);
                    MFServiceMessageEndDownloadRespone(objMSMQLibraryReq.ManagerIP);
                }
                else
                {
                    // A request of any other length gets a 10-byte header with error 101 and no
                    // follow-up packets.
                    byte[] messageCode = BitConverter.GetBytes(Convert.ToInt16(6105));                       //2 Bytes 
                    byte[] messageErrorCode = BitConverter.GetBytes(Convert.ToInt16(101));                   //2 Bytes 
                    byte[] timeStamp = BitConverter.GetBytes(Convert.ToInt32(objMSMQLibraryReq.TimeStamp)); //4 Bytes 
                    byte[] msgLength = BitConverter.GetBytes(Convert.ToInt16(10));                          //2 Bytes

                    int offSet = 0;
                    byte[] arrByteResponse = new byte[10];

                    Buffer.BlockCopy(messageCode, 0, arrByteResponse, offSet, messageCode.Length);
                    offSet += messageCode.Length;

                    Buffer.BlockCopy(messageErrorCode, 0, arrByteResponse, offSet, messageErrorCode.Length);
                    offSet += messageErrorCode.Length;

                    Buffer.BlockCopy(timeStamp, 0, arrByteResponse, offSet, timeStamp.Length);
                    offSet += timeStamp.Length;

                    Buffer.BlockCopy(msgLength, 0, arrByteResponse, offSet, msgLength.Length);
                    offSet += msgLength.Length;

                    WriteResponseToManagerQueue(arrByteResponse, objMSMQLibraryReq.ManagerIP);

                    if (System.Configuration.ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                    {
                        ErrorLog.WriteLog("BSEGateway.cs", "ParseTransData", "Packet Length:" + bdata.Length + " " + System.Text.Encoding.ASCII.GetString(bdata));
                    }
                }
            }
            catch (Exception exp)
            {
                ErrorLog.WriteLog("MFCommonMethods.cs", "MFServiceMessageStartDownloadRespone()", "Packet Data: " + Encoding.ASCII.GetString(bdata) + exp.ToString());
            }
        }

        /// <summary>
        /// Function to write the Message End Download order response.
        /// </summary>
        /// <param name="strManagerIP"></param>
        public static void MFServiceMessageEndDownloadRespone(string strManagerIP)
        {
            try
            {
                string strErrorMessage = string.Empty;
                // Sends a fixed 139-byte end-of-download packet: code 6108, error 0, the current
                // time in seconds since 1980, the length 139 and 129 empty text bytes.
                byte[] messageCode = BitConverter.GetBytes(Convert.ToInt16(6108));   //2 Bytes 
                byte[] messageErrorCode = BitConverter.GetBytes(Convert.ToInt16(0)); //2 Bytes 
                TimeSpan tsEntryTime = DateTime.Now.Subtract(new DateTime(1980, 1, 1));
                byte[] timeStamp = BitConverter.GetBytes(Convert.ToInt32((long)tsEntryTime.TotalSeconds));        //4 Bytes 
                byte[] msgLength = BitConverter.GetBytes(Convert.ToInt16(139));
                byte[] freeStuff = Encoding.ASCII.GetBytes(strErrorMessage);

                int offSet = 0;
                byte[] arrByteResponse = new byte[139];

                Buffer.BlockCopy(messageCode, 0, arrByteResponse, offSet, messageCode.Length);
                offSet += messageCode.Length;

                Buffer.BlockCopy(messageErrorCode, 0, arrByteResponse, offSet, messageErrorCode.Length);
                offSet += messageErrorCode.Length;

                Buffer.BlockCopy(timeStamp, 0, arrByteResponse, offSet, timeStamp.Length);
                offSet += timeStamp.Length;

                Buffer.BlockCopy(msgLength, 0, arrByteResponse, offSet, msgLength.Length);
                offSet += msgLength.Length;

                Buffer.BlockCopy(freeStuff, 0, arrByteResponse, offSet, freeStuff.Length);
                offSet += 129;

                WriteResponseToManagerQueue(arrByteResponse, strManagerIP);
            }
            catch (Exception exp)
            {
                ErrorLog.WriteLog("MFCommonMethods.cs", "LoginMFService()", exp.ToString());
            }
        }

        /// <summary>
        /// Function to write the transaction order response.
        /// </summary>
        /// <param name="TransDetails"></param>
        /// <param name="sErrorMsg"></param>
        /// <param name="strPGURL"></param>
        public static void ParseTransDownloadOrders(TransactionDetails TransDetails, string sErrorMsg, string strPGURL = "")
        {
            // Builds the 461-byte download record for one order; the per-field byte counts and
            // running offsets below give the layout.
            byte[] arrResponse = new byte[461];
            try
            {
                byte[] messageCode = BitConverter.GetBytes(Convert.ToInt16(TransDetails.MessageCode)); //2 Bytes

                byte[] messageErrorCode;
                if (string.IsNullOrEmpty(sErrorMsg))
                {
                    messageErrorCode = BitConverter.GetBytes(Convert.ToInt16(0));
                }
                else
                {
                    messageErrorCode = BitConverter.GetBytes(Convert.ToInt16(101));
                }
                byte[] timeStamp = BitConverter.GetBytes(Convert.ToInt32(TransDetails.Timestamp));         //4 Bytes 
                // The length field carries 457, a fixed value written independently of the
                // 461-byte buffer.
                byte[] msgLength = BitConverter.GetBytes(Convert.ToInt16(457)); //2 Bytes 

                // The session-id slot carries TransEntryTime converted to Int32, so that field
                // must hold a number for this method.
                byte[] sessionId = BitConverter.GetBytes(Convert.ToInt32(TransDetails.TransEntryTime));

                long lStartingDate = 0;
                if (!string.IsNullOrEmpty(TransDetails.StartingDate))
                {
                    // The starting date is parsed with Convert.ToDateTime in the current culture,
                    // unlike ParseTransactionResponse, which normalises it first; an unparsable
                    // date throws and nothing is sent.
                    Convert.ToDateTime(TransDetails.StartingDate);
                    TimeSpan tsStartingTime = Convert.ToDateTime(TransDetails.StartingDate).Subtract(new DateTime(1980, 1, 1));
                    lStartingDate = (long)(tsStartingTime.TotalSeconds);
                }
                byte[] startingPoint = BitConverter.GetBytes(Convert.ToInt32(lStartingDate));

                // The input object's BSEUCCMode is overwritten: MFI becomes "0" and any other
                // value "1". Calling this twice on the same object turns an original MFI into "1"
                // on the second call.
                TransDetails.BSEUCCMode = TransDetails.BSEUCCMode == "MFI" ? "0" : "1";
                byte[] uccMode = BitConverter.GetBytes(Convert.ToInt16(TransDetails.BSEUCCMode));
                byte[] userId = Encoding.ASCII.GetBytes(TransDetails.UserId);      //11 Bytes
                byte[] groupId = Encoding.ASCII.GetBytes(TransDetails.GroupId);    //11 Bytes
                byte[] schemeCode = BitConverter.GetBytes(Convert.ToInt32(TransDetails.SchemeCode));  //4 Bytes
                byte[] AMC = Encoding.ASCII.GetBytes(TransDetails.AMCCode);       //11 Bytes
                byte[] transType = Encoding.ASCII.GetBytes(TransDetails.TransactionType);    //11 Bytes
                byte[] allotmentMode = Encoding.ASCII.GetBytes(TransDetails.AllocationMode);        //1 Bytes
                byte[] OrderVal = BitConverter.GetBytes(TransDetails.Amount);        //8 Bytes
                byte[] Quantity = BitConverter.GetBytes(TransDetails.Units);        //8 Bytes
                byte[] folioNo = Encoding.ASCII.GetBytes(TransDetails.FolioNo);       //21 Bytes
                byte[] freqType = Encoding.ASCII.GetBytes(TransDetails.Frequency);           //1 Bytes
                byte[] enrolmentPeriod = BitConverter.GetBytes(Convert.ToInt16(TransDetails.EnrolmentPeriod));   //2 Bytes
                byte[] firstOrderFlag = BitConverter.GetBytes(Convert.ToInt16(TransDetails.SIPFirstOrderToday));  //2 Bytes
                byte[] mandateId = Encoding.ASCII.GetBytes(TransDetails.MandateId);      //26 Bytes
                byte[] euinDeclaration = Encoding.ASCII.GetBytes(TransDetails.EUINDeclaration); //char eUINDeclaration 'Y' or 'N'
                byte[] euincode = Encoding.ASCII.GetBytes(TransDetails.EUINCode);     //char[11]
                // Order status and exchange code are parsed as Int16, so non-numeric values throw
                // into the catch.
                byte[] orderStatus = BitConverter.GetBytes(Convert.ToInt16(TransDetails.OrderStatus));      //2 Bytes
                byte[] exchangeCode = BitConverter.GetBytes(Convert.ToInt16(TransDetails.ExchangeCode));      //2 Bytes
                byte[] tranSubType = Encoding.ASCII.GetBytes(TransDetails.SubTransactionType);   //11 Bytes
                byte[] ClientAccountCode = Encoding.ASCII.GetBytes((TransDetails.ClientAccountCode));   //14 Bytes

                byte[] orderNo;
                if (!String.IsNullOrWhiteSpace(TransDetails.ExchOrderNo))
                {
                    orderNo = BitConverter.GetBytes(Convert.ToInt64(TransDetails.ExchOrderNo));  //8 Bytes
                }
                else
                {
                    orderNo = BitConverter.GetBytes(Convert.ToInt64(0));  //8 Bytes
                }

                byte[] orderStatustime = BitConverter.GetBytes(Convert.ToInt32(TransDetails.LastUpdateTime));     //4 Bytes
                byte[] Remarks;
                // Remarks carry the payment gateway URL when there is no error and the error text
                // otherwise.
                if (string.IsNullOrEmpty(sErrorMsg))
                {
                    Remarks = Encoding.ASCII.GetBytes(strPGURL);
                }
                else
                {
                    Remarks = Encoding.ASCII.GetBytes(sErrorMsg);
                }
                byte[] respOrderCode;
                if (!String.IsNullOrWhiteSpace(TransDetails.TransactionSeqNo))
                {
                    respOrderCode = BitConverter.GetBytes(Convert.ToInt32(TransDetails.TransactionSeqNo));  //4 Bytes
                }
                else
                {
                    respOrderCode = BitConverter.GetBytes(0);  //4 Bytes
                }

                string redemptionType = string.Empty;
                // Redemption type priority: a closed account first, then a unit quantity, then an
                // amount. With none of them redemptionType stays empty, Convert.ToInt16 throws
                // FormatException, and the record is logged instead of sent.
                if (TransDetails.CloseAccount == "Y")
                {
                    redemptionType = ((int)GenericConfigManager.TransType.AllUnits).ToString();
                }
                else if (TransDetails.Units != 0)
                {
                    redemptionType = ((int)GenericConfigManager.TransType.Units).ToString();
                }
                else if (TransDetails.Amount != 0)
                {
                    redemptionType = ((int)GenericConfigManager.TransType.Amount).ToString();
                }
                byte[] redemType = BitConverter.GetBytes(Convert.ToInt16(redemptionType));           //2 Bytes

                byte[] sipRegNo;
                if (!String.IsNullOrWhiteSpace(TransDetails.SIPRegNo))
                {
                    sipRegNo = BitConverter.GetBytes(Convert.ToInt64(TransDetails.SIPRegNo));  //8 Bytes
                }
                else
                {
                    sipRegNo = BitConverter.GetBytes(Convert.ToInt64(0));  //8 Bytes
                }

                // InitiatedFrom and ModifiedFrom are written as text, one byte each.
                byte[] initiatedFrom = Encoding.ASCII.GetBytes(Convert.ToString(TransDetails.InitiatedFrom));   //1 Bytes FLAG        
                byte[] modifiedFrom = Encoding.ASCII.GetBytes(Convert.ToString(TransDetails.ModifiedFrom));     //1 Bytes FLAG

                byte[] inSchemeCode;
                if (!String.IsNullOrWhiteSpace(TransDetails.InSchemeCode))
                {
                    // The target scheme code is sent as Int32 and a blank one as 0.
                    inSchemeCode = BitConverter.GetBytes(Convert.ToInt32(TransDetails.InSchemeCode));  //4 Bytes
                }
                else
                {
                    inSchemeCode = BitConverter.GetBytes(0);  //4 Bytes
                }

                int offSet = 0;

                Buffer.BlockCopy(messageCode, 0, arrResponse, offSet, messageCode.Length);
                offSet += messageCode.Length;       //2

                Buffer.BlockCopy(messageErrorCode, 0, arrResponse, offSet, messageErrorCode.Length);
                offSet += messageErrorCode.Length;  //2+2=4

                Buffer.BlockCopy(timeStamp, 0, arrResponse, offSet, timeStamp.Length);
                offSet += timeStamp.Length;         //4+4=8

                Buffer.BlockCopy(msgLength, 0, arrResponse, offSet, msgLength.Length);
                offSet += msgLength.Length;         //2+8=10

                Buffer.BlockCopy(orderStatus, 0, arrResponse, offSet, orderStatus.Length);
                offSet += orderStatus.Length;       //10+2=12

                Buffer.BlockCopy(uccMode, 0, arrResponse, offSet, uccMode.Length);
                offSet += uccMode.Length;           //12+2=14

                Buffer.BlockCopy(userId, 0, arrResponse, offSet, userId.Length);
                offSet += 11;                       //14+11=25

                Buffer.BlockCopy(groupId, 0, arrResponse, offSet, groupId.Length);
                offSet += 11;                       //25+11=36

                Buffer.BlockCopy(schemeCode, 0, arrResponse, offSet, schemeCode.Length);
                offSet += schemeCode.Length;        //36+4=40

                Buffer.BlockCopy(AMC, 0, arrResponse, offSet, AMC.Length);
                offSet += 11;                       //40+11=51

                Buffer.BlockCopy(redemType, 0, arrResponse, offSet, redemType.Length);
                offSet += redemType.Length;         //51+2=53

                Buffer.BlockCopy(transType, 0, arrResponse, offSet, transType.Length);
                offSet += 11;                       //53+11=64

                Buffer.BlockCopy(allotmentMode, 0, arrResponse, offSet, allotmentMode.Length);
                offSet += 1;                        //64+1=65

                Buffer.BlockCopy(OrderVal, 0, arrResponse, offSet, OrderVal.Length);
                offSet += 8;                        //65+8=73

                Buffer.BlockCopy(Quantity, 0, arrResponse, offSet, Quantity.Length);
                offSet += Quantity.Length;          //73+8=81

                Buffer.BlockCopy(folioNo, 0, arrResponse, offSet, folioNo.Length);
                offSet += 21;                       //81+21=102

                Buffer.BlockCopy(ClientAccountCode, 0, arrResponse, offSet, ClientAccountCode.Length);
                offSet += 14;                       //102+14=116

                Buffer.BlockCopy(startingPoint, 0, arrResponse, offSet, startingPoint.Length);
                offSet += startingPoint.Length;     //116+4=120      StartingDate

                Buffer.BlockCopy(freqType, 0, arrResponse, offSet, freqType.Length);
                offSet += 1;                        //120+1=121      FrequencyType

                Buffer.BlockCopy(enrolmentPeriod, 0, arrResponse, offSet, enrolmentPeriod.Length);
                offSet += enrolmentPeriod.Length;   //121+2=123      NoofInstalments

                Buffer.BlockCopy(firstOrderFlag, 0, arrResponse, offSet, firstOrderFlag.Length);
                offSet += firstOrderFlag.Length;    //123+2=125      SIPfirstorderToday

                Buffer.BlockCopy(mandateId, 0, arrResponse, offSet, mandateId.Length);
                offSet += 26;                       //125+26=151

                Buffer.BlockCopy(orderNo, 0, arrResponse, offSet, orderNo.Length);
                offSet += orderNo.Length;           //151+8=159

                Buffer.BlockCopy(euinDeclaration, 0, arrResponse, offSet, euinDeclaration.Length);
                offSet += 1;                        //159+1=160

                Buffer.BlockCopy(euincode, 0, arrResponse, offSet, euincode.Length);
                offSet += 11;                       //160+11=171

                Buffer.BlockCopy(sessionId, 0, arrResponse, offSet, sessionId.Length);
                offSet += 4;                        //171+4=175

                Buffer.BlockCopy(orderStatustime, 0, arrResponse, offSet, orderStatustime.Length);
                offSet += 4;                        //175+4=179

                Buffer.BlockCopy(respOrderCode, 0, arrResponse, offSet, respOrderCode.Length);
                offSet += 4;                        //179+4=183

                Buffer.BlockCopy(sipRegNo, 0, arrResponse, offSet, sipRegNo.Length);
                offSet += sipRegNo.Length;          //183+8=191

                Buffer.BlockCopy(exchangeCode, 0, arrResponse, offSet, exchangeCode.Length);
                offSet += 2;                        //191+2=193

                Buffer.BlockCopy(tranSubType, 0, arrResponse, offSet, tranSubType.Length);
                offSet += 11;                       //193+11=204

                Buffer.BlockCopy(initiatedFrom, 0, arrResponse, offSet, initiatedFrom.Length);
                offSet += 1;                        //204+1=205

                Buffer.BlockCopy(modifiedFrom, 0, arrResponse, offSet, modifiedFrom.Length);
                offSet += 1;                        //205+1=206

                Buffer.BlockCopy(inSchemeCode, 0, arrResponse, offSet, inSchemeCode.Length);
                offSet += 4;                        //206+4=210

                Buffer.BlockCopy(Remarks, 0, arrResponse, offSet, Remarks.Length);
                offSet += 251;                      //210+251=461
                // Delivery goes to the manager named on the details object.
                WriteResponseToManagerQueue(arrResponse, TransDetails.ManagerIP);

            }
            catch (Exception exp)
            {
                ErrorLog.WriteLog("MFCommonMethods.cs", "ParseTransMessage()", "Packet Data: " + Encoding.ASCII.GetString(arrResponse) + exp.ToString());
            }
        }

        /// <summary>
        /// Function to parse mandate order data.
        /// </summary>
        /// <param name="bData"></param>
        /// <param name="objMandateDetails"></param>
        public static void ParseMandateData(byte[] bData, out MandateDetails objMandateDetails)
        {
            GenericResponse objgenRes = new GenericResponse();
            // The out value is always a new object, so callers get empty details when the packet
            // is rejected or parsing fails.
            objMandateDetails = new MandateDetails();
            try
            {
                byte[] inputmessage = bData;

                if (System.Configuration.ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                {
                    ErrorLog.WriteLog("BSEGateway.cs", "ParseTransData", System.Text.Encoding.ASCII.GetString(bData));
                }
                short nCode = 0;
                nCode = BitConverter.ToInt16(inputmessage, 0);

                string sTransEntryTime = string.Empty;
                string sTransEntryDate = string.Empty;
                string sTransTime = string.Empty;
                int nMsgSize = 0;
                nMsgSize = inputmessage.Length;

                // Only a 130-byte packet is parsed, matching the layout MFWriteMandateRequest
                // writes; other lengths are logged only when order logging is ON.
                if (nMsgSize == 130)
                {
                    objMandateDetails.MessageCode = nCode;
                    objMandateDetails.Timestamp = BitConverter.ToInt16(inputmessage, 4);
                    // Every mandate parsed from a packet is marked with the physical transaction
                    // mode.
                    objMandateDetails.MandateMode = ((int)GenericConfigManager.TransactionMode.Physical).ToString();
                    objMandateDetails.MandateSeqNo = Convert.ToString(BitConverter.ToInt32(inputmessage, 10));
                    objMandateDetails.ClientCode = Encoding.ASCII.GetString(inputmessage, 14, 11).TrimStart('\0').TrimEnd('\0');
                    // The four bytes at 25 hold the option flag; only the Independent option sets
                    // IsMFD, anything else leaves it false.
                    if (BitConverter.ToInt32(inputmessage, 25) == (int)GenericConfigManager.BSE_MFD_OPTION.Independent)
                    {
                        objMandateDetails.IsMFD = true;
                    }

                    // Convert.ToChar needs exactly one character, so a zero byte at 29 trims to
                    // empty and throws, which the catch logs.
                    objMandateDetails.MandateType = Convert.ToChar(Encoding.ASCII.GetString(inputmessage, 29, 1).TrimStart('\0').TrimEnd('\0'));
                    objMandateDetails.BankId = Encoding.ASCII.GetString(inputmessage, 30, 21).TrimStart('\0').TrimEnd('\0');
                    objMandateDetails.BankAccountType = Encoding.ASCII.GetString(inputmessage, 51, 6).TrimStart('\0').TrimEnd('\0');
                    objMandateDetails.BankAccountNo = Encoding.ASCII.GetString(inputmessage, 57, 21).TrimStart('\0').TrimEnd('\0');
                    // The amount is read as an 8-byte double at 78, the slot MFWriteMandateRequest
                    // fills from MandateDetails.Amount.
                    objMandateDetails.Amount = BitConverter.ToDouble(inputmessage, 78);
                    objMandateDetails.IFSCCode = Encoding.ASCII.GetString(inputmessage, 86, 11).TrimStart('\0').TrimEnd('\0');
                    objMandateDetails.MICRCode = Encoding.ASCII.GetString(inputmessage, 97, 9).TrimStart('\0').TrimEnd('\0');
                    objMandateDetails.StartDate = Encoding.ASCII.GetString(inputmessage, 106, 12).TrimStart('\0').TrimEnd('\0');
                    objMandateDetails.EndDate = Encoding.ASCII.GetString(inputmessage, 118, 12).TrimStart('\0').TrimEnd('\0');
                    // Every parsed mandate starts in the PENDING state.
                    objMandateDetails.MandateStatus = "PENDING";

                    // A blank MICR or the "0" that MFWriteMandateRequest writes for a missing code
                    // is turned back into an empty string.
                    if (String.IsNullOrWhiteSpace(objMandateDetails.MICRCode) || objMandateDetails.MICRCode == "0")
                    {
                        objMandateDetails.MICRCode = string.Empty;
                    }
                }
                else if (System.Configuration.ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                {
                    ErrorLog.WriteLog("BSEGateway.cs", "ParseTransData", "Packet Length:" + nMsgSize + " " + System.Text.Encoding.ASCII.GetString(bData));
                }
            }
            catch (Exception exp)
            {
                ErrorLog.WriteLog("BSEGateway.cs", "ParseTransData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exp);
            }
        }

        /// <summary>
        /// Function to create the element of the XML.
        /// </summary>
        /// <param name="strRootNodeName"></param>
        /// <param name="dcNodeValuePair"></param>
        /// <returns></returns>
        public static string CreateElementXML(string strRootNodeName, Dictionary<string, string> dcNodeValuePair)
        {
            XmlDocument doc = null;

            XmlNode rootNode = null;

            XmlNode newNode = null;

            doc = new XmlDocument();

            // The root is created before the try so that it is appended even when a child fails.
            rootNode = doc.CreateNode(XmlNodeType.Element, strRootNodeName, string.Empty);

            try
            {
                foreach (KeyValuePair<string, string> elem in dcNodeValuePair)
                {
                    // An invalid element name makes CreateElement throw XmlException, which is
                    // logged; the returned XML then holds only the children added before it.
                    newNode = doc.CreateElement(Convert.ToString(elem.Key));
                    newNode.InnerText = Convert.ToString(elem.Value);

                    rootNode.AppendChild(newNode);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFCommonMethods.cs", "CreateElementXML", ex.ToString());
            }

            doc.AppendChild(rootNode);
            // InnerXml has no declaration, so the result is a bare fragment such as
            // <WASession><sSession>id</sSession></WASession>.
            return doc.InnerXml;
        }

        /// <summary>
        /// Method to parse and write Logoff response to MSMQ for MF Service
        /// </summary>
        /// <param name="bdata"></param>
        public static void MFServiceLogOFFRespone(byte[] bdata = null)
        {
            try
            {
                Dictionary<string, string> dcNodeValues = new Dictionary<string, string>();

                string strSessionId = string.Empty;
                string strNodeValue = string.Empty;
                string strXML = string.Empty;

                // With a packet, only that session is logged off and leaves the in-memory list. With
                // none, every session in the list is, and the list is cleared at the end.
                if (bdata != null)
                {
                    // The session id is read from offset 59, the same slot the start-download
                    // packet uses.
                    strSessionId = Encoding.ASCII.GetString(bdata, 59, 51).TrimStart('\0').TrimEnd('\0');

                    dcNodeValues.Clear();
                    dcNodeValues.Add("sSession", strSessionId);

                    strNodeValue = CreateElementXML("WASession", dcNodeValues);
                }
                else if (BSEGateway.Sessionlst != null)
                {
                    foreach (KeyValuePair<string, string> item in BSEGateway.Sessionlst)
                    {
                        dcNodeValues.Clear();
                        dcNodeValues.Add("sSession", Convert.ToString(item.Value));
                        // Each stored session becomes its own WASession element, and the fragments
                        // are joined into one string.
                        strNodeValue += CreateElementXML("WASession", dcNodeValues);
                    }
                }

                if (!string.IsNullOrEmpty(strNodeValue))
                {
                    // Without any session the XML stays empty, and the procedure is still called
                    // with an empty string.
                    strXML = "<?xml version=\"1.0\"?><SessionDetails >" + strNodeValue + "</SessionDetails >";
                }

                Database database = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING);

                DataSet dsBSESessionLogoff = new DataSet();

                // stp_MFdeleteSession returns rows for the sessions it removed; each row supplies
                // the user, manager IP and session for one logoff packet.
                dsBSESessionLogoff = database.ExecuteDataSet("stp_MFdeleteSession", strXML);
                string strMessage = string.Empty;
                TimeSpan tsEntryTime = DateTime.Now.Subtract(new DateTime(1980, 1, 1));
                long lTimeStamp = (long)(tsEntryTime.TotalSeconds);
                byte[] messageCode = BitConverter.GetBytes(Convert.ToInt16(6103));   //2 Bytes 
                byte[] messageErrorCode = BitConverter.GetBytes(Convert.ToInt16(0)); //2 Bytes 
                byte[] timeStamp = BitConverter.GetBytes(Convert.ToInt32(lTimeStamp)); //4 Bytes 
                byte[] msgLength = BitConverter.GetBytes(Convert.ToInt16(239));        //2 Bytes
                byte[] Text = Encoding.ASCII.GetBytes(strMessage);
                byte[] freeStuff = Encoding.ASCII.GetBytes("");

                // Tables[0] is read directly, so a result without tables throws and skips the
                // in-memory cleanup below.
                if (dsBSESessionLogoff != null && dsBSESessionLogoff.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dsBSESessionLogoff.Tables[0].Rows)
                    {
                        byte[] userid = Encoding.ASCII.GetBytes(row["sLoginUserId"].ToString());     //16 Bytes
                        byte[] ManagerIP = Encoding.ASCII.GetBytes(row["sManagerIP"].ToString());    //33 Bytes
                        byte[] sessionId = Encoding.ASCII.GetBytes(row["sSessionId"].ToString());    //51 Bytes

                        int offSet = 0;
                        // Same 239-byte layout as the logon reply, with code 6103, error 0 and
                        // empty text.
                        byte[] arrByteResponse = new byte[239];

                        Buffer.BlockCopy(messageCode, 0, arrByteResponse, offSet, messageCode.Length);
                        offSet += messageCode.Length;

                        Buffer.BlockCopy(messageErrorCode, 0, arrByteResponse, offSet, messageErrorCode.Length);
                        offSet += messageErrorCode.Length;

                        Buffer.BlockCopy(timeStamp, 0, arrByteResponse, offSet, timeStamp.Length);
                        offSet += timeStamp.Length;

                        Buffer.BlockCopy(msgLength, 0, arrByteResponse, offSet, msgLength.Length);
                        offSet += msgLength.Length;

                        Buffer.BlockCopy(userid, 0, arrByteResponse, offSet, userid.Length);
                        offSet += 16;

                        Buffer.BlockCopy(ManagerIP, 0, arrByteResponse, offSet, ManagerIP.Length);
                        offSet += 33;

                        Buffer.BlockCopy(sessionId, 0, arrByteResponse, offSet, sessionId.Length);
                        offSet += 51;

                        Buffer.BlockCopy(Text, 0, arrByteResponse, offSet, Text.Length);
                        offSet += 129;

                        Buffer.BlockCopy(freeStuff, 0, arrByteResponse, offSet, freeStuff.Length);
                        offSet += 50;

                        // Each packet goes to the manager IP stored in its row, so one call can
                        // notify several managers.
                        WriteResponseToManagerQueue(arrByteResponse, row["sManagerIP"].ToString());
                    }
                }
                // The pair passed to Remove holds both the user id prefix and the full session id,
                // so the entry goes only when both match the packet. Without a packet the whole
                // list is cleared.
                if (bdata != null)
                {
                    ((ICollection<KeyValuePair<string, string>>)BSEGateway.Sessionlst).Remove(new KeyValuePair<string, string>(strSessionId.Split('_')[0], strSessionId));
                }
                else
                {
                    BSEGateway.Sessionlst.Clear();
                }
            }
            catch (Exception exp)
            {
                ErrorLog.WriteLog("MFCommonMethods.cs", "MFServiceLogOFFRespone()", exp.ToString());
            }
        }


        /// <summary>
        /// Method to write Exch Status response to MSMQ for Odin Service
        /// </summary>
        /// <param name="nExchStatus"></param>
        /// <param name="sManagerIP"></param>
        public static void MFServiceExchStatus(int nExchStatus, string sManagerIP)
        {
            try
            {
                // A 12-byte packet: the standard header with a zero timestamp, then the exchange
                // status as Int16.
                byte[] messageCode = BitConverter.GetBytes(Convert.ToInt16(6107));        //2 Bytes 
                byte[] messageErrorCode = BitConverter.GetBytes(Convert.ToInt16(0));      //2 Bytes 
                byte[] timeStamp = BitConverter.GetBytes(0);             //4 Bytes 
                byte[] msgLength = BitConverter.GetBytes(Convert.ToInt16(12));            //2 Bytes
                byte[] nExstatus = BitConverter.GetBytes(Convert.ToInt16(nExchStatus));   //2 Bytes

                int offSet = 0;
                byte[] arrByteResponse = new byte[12];

                Buffer.BlockCopy(messageCode, 0, arrByteResponse, offSet, messageCode.Length);
                offSet += messageCode.Length;

                Buffer.BlockCopy(messageErrorCode, 0, arrByteResponse, offSet, messageErrorCode.Length);
                offSet += messageErrorCode.Length;

                Buffer.BlockCopy(timeStamp, 0, arrByteResponse, offSet, timeStamp.Length);
                offSet += timeStamp.Length;

                Buffer.BlockCopy(msgLength, 0, arrByteResponse, offSet, msgLength.Length);
                offSet += msgLength.Length;

                Buffer.BlockCopy(nExstatus, 0, arrByteResponse, offSet, nExstatus.Length);
                offSet += nExstatus.Length;

                WriteResponseToManagerQueue(arrByteResponse, sManagerIP);
            }
            catch (Exception exp)
            {
                ErrorLog.WriteLog("MFCommonMethods.cs", "MFServiceLogOFFRespone()", exp.ToString());
            }
        }

        /// <summary>
        /// Function to compare the date
        /// </summary>
        /// <param name="strSourceDate"></param>
        /// <param name="strDestinationDate"></param>
        /// <param name="strOPerator"></param>
        /// <returns></returns>
        public static bool CompareDatebyOperator(string strSourceDate, string strDestinationDate, string strOPerator)
        {
            bool isValidDate = false;
            try
            {
                DateTime dtDate1 = System.DateTime.Now;
                // Both dates are read as day/month/year with / or -; any parse error is logged and
                // gives false.
                strSourceDate = strSourceDate.Replace("/", "-");
                string[] strArrDate1 = strSourceDate.Trim().Split('-');
                dtDate1 = new DateTime(Convert.ToInt16(strArrDate1[2]), Convert.ToInt16(strArrDate1[1]), Convert.ToInt16(strArrDate1[0]));

                DateTime dtDate2 = System.DateTime.Now;
                strDestinationDate = strDestinationDate.Replace("/", "-");
                string[] strArrDate2 = strDestinationDate.Trim().Split('-');

                dtDate2 = new DateTime(Convert.ToInt16(strArrDate2[2]), Convert.ToInt16(strArrDate2[1]), Convert.ToInt16(strArrDate2[0]));

                // Returns true only when the source date is strictly earlier than the destination
                // date; equal dates give false.
                if (dtDate1 < dtDate2)
                {
                    isValidDate = true;
                }
            }
            catch (Exception exp) { ErrorLog.WriteLog("MFCommonMethods.cs", "CompareDatebyOperator", exp.ToString()); }

            return isValidDate;
        }

        /// <summary>
        /// Method to return product name based on productcode
        /// </summary>
        /// <param name="iProductCode"></param>
        /// <returns></returns>
        public static string GetProductName(int iProductCode)
        {
            string strProductName = string.Empty;
            try
            {

                // Folds several product codes into one display name each; unlisted codes fall back
                // to the same name as the first group.
                switch (iProductCode)
                {
                    case (int)IxtaVel.NetNetArgs.enumProductCode.PreWeb:
                    case (int)IxtaVel.NetNetArgs.enumProductCode.WebApp:
                        {
                            strProductName = "NETNET";
                            break;
                        }
                    case (int)IxtaVel.NetNetArgs.enumProductCode.CompositeProduct_API:
                        {
                            strProductName = "APIWEB";
                            break;
                        }
                    case (int)IxtaVel.NetNetArgs.enumProductCode.CompositeProduct_API_MOBILE:
                        {
                            strProductName = "APIMOBILE";
                            break;
                        }
                    case (int)IxtaVel.NetNetArgs.enumProductCode.NetNetHT:
                    case (int)IxtaVel.NetNetArgs.enumProductCode.NetNetHTCust:
                        {
                            strProductName = "NET.NET HT";
                            break;
                        }
                    case (int)IxtaVel.NetNetArgs.enumProductCode.NetNetHTTAB:
                    case (int)IxtaVel.NetNetArgs.enumProductCode.NetNetHTTABCUST:
                        {
                            strProductName = "NET.NET HT TAB";
                            break;
                        }
                    case (int)IxtaVel.NetNetArgs.enumProductCode.NetNetHTMOB:
                    case (int)IxtaVel.NetNetArgs.enumProductCode.NetNetHTMOBCUST:
                        {
                            strProductName = "NET.NET HT MOBILE";
                            break;
                        }
                    case (int)IxtaVel.NetNetArgs.enumProductCode.WaveMob:
                        {
                            strProductName = "WAVE MOBILE";
                            break;
                        }
                    case (int)IxtaVel.NetNetArgs.enumProductCode.WaveTab:
                        {
                            strProductName = "WAVE TAB";
                            break;
                        }
                    case (int)IxtaVel.NetNetArgs.enumProductCode.CompositeProduct_DIET:
                        {
                            strProductName = "DIET";
                            break;
                        }
                    case (int)IxtaVel.NetNetArgs.enumProductCode.CompositeProduct_TrueBeyond:
                        {
                            strProductName = "TWS";
                            break;
                        }
                    case (int)IxtaVel.NetNetArgs.enumProductCode.DealADmin:
                        {
                            strProductName = "ADMIN";
                            break;
                        }
                    case (int)IxtaVel.NetNetArgs.enumProductCode.CompositeProduct_CNTPro:
                        {
                            strProductName = "CNT";
                            break;
                        }
                    default:
                        {
                            strProductName = "NETNET";
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFController.cs", "GetProductCode", ex.ToString());
            }
            return strProductName;
        }

        /// <summary>
        /// Method to authenticate with the CDS service and store the tenant token.
        /// </summary>
        public static void GetCDSToken()
        {
            try
            {
                string strResponse = string.Empty;

                // Builds {"payload":{"request":{"tenantAuthKey":...},"requestId":""}} with the
                // authentication key from configuration.
                var objBodyINJSON = JObject.FromObject(new { payload = new { request = new { tenantAuthKey = LORVETRO.GenericBL.MFConfigManager.MF_TENANT_AUTH_KEY }, requestId = string.Empty } });

                HttpWebRequest objWebReq = (HttpWebRequest)WebRequest.Create(LORVETRO.GenericBL.MFConfigManager.MF_CDS_URL + "Authenticate");
                objWebReq.ContentType = "application/json";
                objWebReq.Method = "POST";
                // The tenant id header goes on every call to the service, this one included.
                objWebReq.Headers.Add("jTenantID", LORVETRO.GenericBL.MFConfigManager.MF_CDS_jTenantID);

                using (var streamWriter = new StreamWriter(objWebReq.GetRequestStream()))
                {
                    // StreamWriter.Write(object) writes the JObject's ToString text, and disposing
                    // the writer closes the request stream before GetResponse is called.
                    streamWriter.Write(objBodyINJSON);
                }
                // A non-success HTTP status makes GetResponse throw WebException, which the outer
                // catch logs.
                var httpResp = (HttpWebResponse)objWebReq.GetResponse();
                using (var streamReader = new StreamReader(httpResp.GetResponseStream()))
                {
                    strResponse = streamReader.ReadToEnd();
                }
                if (!string.IsNullOrEmpty(strResponse))
                {
                    dynamic JobTSON = JObject.Parse(strResponse);

                    string strType = Convert.ToString(JobTSON.ResponseObject.type);
                    string strErrorCode = Convert.ToString(JobTSON.ResponseObject.errorcode);
                    string strErrorMessage = Convert.ToString(JobTSON.ResponseObject.errormessage);

                    // An empty errorcode means success; the token is then stored in the shared
                    // configuration field that CallCDSData sends as jTenantToken.
                    if (string.IsNullOrEmpty(strErrorCode))
                    {
                        dynamic objTenantToken = JobTSON.ResponseObject.resultset.jTenantToken;
                        if (objTenantToken != null)
                        {
                            LORVETRO.GenericBL.MFConfigManager.MF_CDS_jTenantToken = string.Empty;
                            LORVETRO.GenericBL.MFConfigManager.MF_CDS_jTenantToken = Convert.ToString(objTenantToken);
                            ErrorLog.WriteLog("MFCommonMethods.cs", "GetCDSToken", "Getting CDS Token Succesfully");
                        }
                    }
                    else
                    {
                        ErrorLog.WriteLog("MFCommonMethods.cs", "GetCDSToken", strErrorMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure is only logged, and a token stored earlier stays in place.
                ErrorLog.WriteLog("MFCommonMethods.cs", "GetCDSToken", ex.ToString());
            }
        }

        /// <summary>
        /// Method to call a CDS service function and return its response.
        /// </summary>
        /// <param name="strFunctionName"></param>
        /// <param name="objBodyINJSON"></param>
        /// <returns></returns>
        public static string CallCDSData(string strFunctionName, JObject objBodyINJSON)
        {
            string strResponse = string.Empty;
            try
            {
                // A token is fetched only when none is stored; once set, it is reused for every
                // later call.
                if (string.IsNullOrEmpty(LORVETRO.GenericBL.MFConfigManager.MF_CDS_jTenantToken))
                {
                    GetCDSToken();
                }

                // The function name is appended directly to the configured base URL, in the same
                // way as the Authenticate call.
                HttpWebRequest objWebReq = (HttpWebRequest)WebRequest.Create(LORVETRO.GenericBL.MFConfigManager.MF_CDS_URL + strFunctionName);
                objWebReq.ContentType = "application/json";
                objWebReq.Method = "POST";
                objWebReq.Headers.Add("jTenantID", LORVETRO.GenericBL.MFConfigManager.MF_CDS_jTenantID);
                objWebReq.Headers.Add("jTenantToken", LORVETRO.GenericBL.MFConfigManager.MF_CDS_jTenantToken);
                using (var streamWriter = new StreamWriter(objWebReq.GetRequestStream()))
                {
                    streamWriter.Write(objBodyINJSON);
                }

                var httpResp = (HttpWebResponse)objWebReq.GetResponse();
                using (var streamReader = new StreamReader(httpResp.GetResponseStream()))
                {
                    strResponse = streamReader.ReadToEnd();
                    if (!string.IsNullOrEmpty(strResponse))
                    {
                        dynamic JobTSON = JObject.Parse(strResponse);

                        string strType = Convert.ToString(JobTSON.ResponseObject.type);
                        string strErrorCode = Convert.ToString(JobTSON.ResponseObject.errorcode);
                        string strErrorMessage = Convert.ToString(JobTSON.ResponseObject.errormessage);

                        // Service-level errors are only logged; the raw response, error or not, is
                        // returned for the caller to read.
                        if (!string.IsNullOrEmpty(strErrorCode))
                        {
                            ErrorLog.WriteLog("MFCommonMethods.cs", "CallCDSData", strErrorMessage);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Transport or parse failures return an empty string.
                strResponse = string.Empty;
                ErrorLog.WriteLog("MFCommonMethods.cs", "CallCDSData", ex.ToString());
            }
            return strResponse;
        }

        /// <summary>
        /// Fetches the full scheme-category mapping from the CDS service, replaces the contents of
        /// tbl_MFCDSMappedSchemeCategory with it, and returns the rows as a DataTable, or null when
        /// nothing usable came back.
        /// </summary>
        public static System.Data.DataTable GetSchemeCategoryMappingFromCDS()
        {
            System.Data.DataTable dtSchemeCategoery = null;
            try
            {
                string strResponse = string.Empty;
                var objBodyINJSON = JObject.FromObject(new { payload = new { request = new { fundCode = "ALL" }, requestId = string.Empty } });

                strResponse = CallCDSData("GetSchemeCategoryMapping", objBodyINJSON);
                if (!string.IsNullOrEmpty(strResponse))
                {
                    var JobTSON = JObject.Parse(strResponse);

                    // The resultset must be a JSON array; any other value makes the cast null and
                    // the method returns null, and a missing ResponseObject throws into the outer
                    // catch.
                    var AccessiblePartners = JobTSON["ResponseObject"]["resultset"] as JArray;
                    if (AccessiblePartners != null && AccessiblePartners.Count > 0)
                    {
                        // Json.NET turns the array into a DataTable whose columns follow the
                        // properties of the objects in it.
                        dtSchemeCategoery = (DataTable)Newtonsoft.Json.JsonConvert.DeserializeObject(Convert.ToString(AccessiblePartners), (typeof(DataTable)));

                        System.Data.SqlClient.SqlConnection connection = new System.Data.SqlClient.SqlConnection();
                        try
                        {
                            // MultipleActiveResultSets is appended to the configured connection
                            // string for this connection only.
                            connection.ConnectionString = GenericConfigManager.MF_CONN_STRING + ";MultipleActiveResultSets=True";
                            SqlBulkCopy sbc = new SqlBulkCopy(connection);
                            sbc.DestinationTableName = "tbl_MFCDSMappedSchemeCategory";
                            connection.Open();
                            if (dtSchemeCategoery.Rows.Count > 0)
                            {
                                // The table is truncated and reloaded on one open connection.
                                // SqlBulkCopy without column mappings matches columns by position,
                                // so the JSON property order must follow the table's column order.
                                SqlCommand cmd = new SqlCommand("truncate table tbl_MFCDSMappedSchemeCategory", connection);
                                cmd.ExecuteNonQuery();
                                sbc.WriteToServer(dtSchemeCategoery);
                            }

                            ErrorLog.WriteLog("MFCommonMethods.cs", "GetCDSToken", "Getting SchemeCategory Mapping From CDS Succesfully");
                        }
                        catch (Exception ex)
                        {
                            // A database failure is logged, but the parsed table is still returned
                            // to the caller.
                            ErrorLog.WriteLog("MFDataFetcher.cs", "GetSchemeCategoryMappingFromCDS", ex.ToString());
                        }
                        finally
                        {
                            connection.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                dtSchemeCategoery = null;
                ErrorLog.WriteLog("MFDataFetcher.cs", "GetVendorSchemeCategory", ex.ToString());
            }
            return dtSchemeCategoery;
        }

        /// <summary>
        /// Function to write the mandate request to the order request queue.
        /// </summary>
        /// <param name="mandateDetails"></param>
        /// <param name="sClientCode"></param>
        /// <param name="sBSEUCCMode"></param>
        /// <param name="strManagerIP"></param>
        public static void MFWriteMandateRequest(MandateDetails mandateDetails, string sClientCode, int sBSEUCCMode, string strManagerIP = "")
        {
            byte[] orderRequest = new byte[130];
            try
            {
                // A blank MICR is set to "0" on the caller's object, the form ParseMandateData
                // turns back into empty.
                if (string.IsNullOrWhiteSpace(mandateDetails.MICRCode))
                {
                    mandateDetails.MICRCode = "0";
                }

                // The request mirrors the 130-byte layout ParseMandateData reads: sequence at 10,
                // client code at 14, UCC mode as Int32 at 25, mandate type at 29 and the bank
                // fields from 30 to the end.
                byte[] messageCode = BitConverter.GetBytes(Convert.ToInt16(6160));     //2 Bytes
                byte[] messageErrorCode = BitConverter.GetBytes(Convert.ToInt16(0));    //2 Bytes   
                byte[] timeStamp = BitConverter.GetBytes(0);           //4 Bytes            
                byte[] msgLength = BitConverter.GetBytes(Convert.ToInt16(126));         //2 Bytes   
                // The mandate sequence number must be numeric text; anything else throws into the
                // catch and nothing is written.
                byte[] mandateSeqNo = BitConverter.GetBytes(Convert.ToInt32(mandateDetails.MandateSeqNo));               //4 Bytes
                byte[] clientCode = Encoding.ASCII.GetBytes(sClientCode);                 //11 Bytes
                byte[] uccMode = BitConverter.GetBytes(sBSEUCCMode);                      //4 Bytes
                byte[] amount = BitConverter.GetBytes(mandateDetails.Amount);             //8 Bytes
                byte[] mandateType = Encoding.ASCII.GetBytes(mandateDetails.MandateType.ToString()); // XSIP -> 'X' or ISIP ->'I' or NSIP ->'N'  //1 Bytes
                byte[] bankAccountNo = Encoding.ASCII.GetBytes(mandateDetails.BankAccountNo);     //21 bytes
                byte[] bankId = Encoding.ASCII.GetBytes(mandateDetails.BankId);                   //21 bytes
                byte[] bankAccountType = Encoding.ASCII.GetBytes(mandateDetails.BankAccountType); //6 bytes
                byte[] bankIFSC = Encoding.ASCII.GetBytes(mandateDetails.IFSCCode);               //11 bytes
                byte[] bankMICR = Encoding.ASCII.GetBytes(mandateDetails.MICRCode);               //9 bytes
                byte[] startDate = Encoding.ASCII.GetBytes(mandateDetails.StartDate);             //12 bytes
                byte[] endDate = Encoding.ASCII.GetBytes(mandateDetails.EndDate);                 //12 bytes

                int offSet = 0;

                Buffer.BlockCopy(messageCode, 0, orderRequest, offSet, messageCode.Length);
                offSet += messageCode.Length;   //2

                Buffer.BlockCopy(messageErrorCode, 0, orderRequest, offSet, messageErrorCode.Length);
                offSet += messageErrorCode.Length; //2+2=4

                Buffer.BlockCopy(timeStamp, 0, orderRequest, offSet, timeStamp.Length);
                offSet += timeStamp.Length; //4+4=8

                Buffer.BlockCopy(msgLength, 0, orderRequest, offSet, msgLength.Length);
                offSet += msgLength.Length; //2+8=10

                Buffer.BlockCopy(mandateSeqNo, 0, orderRequest, offSet, mandateSeqNo.Length);
                offSet += mandateSeqNo.Length;  //10+4=14

                Buffer.BlockCopy(clientCode, 0, orderRequest, offSet, clientCode.Length);
                offSet += 11; //14+11=25

                Buffer.BlockCopy(uccMode, 0, orderRequest, offSet, uccMode.Length);
                offSet += uccMode.Length;    //25+4=29

                Buffer.BlockCopy(mandateType, 0, orderRequest, offSet, mandateType.Length);
                offSet += 1;    //29+1=30

                Buffer.BlockCopy(bankId, 0, orderRequest, offSet, bankId.Length);
                offSet += 21;  //30+21=51

                Buffer.BlockCopy(bankAccountType, 0, orderRequest, offSet, bankAccountType.Length);
                offSet += 6; //51+6=57

                Buffer.BlockCopy(bankAccountNo, 0, orderRequest, offSet, bankAccountNo.Length);
                offSet += 21;    //57+21=78

                Buffer.BlockCopy(amount, 0, orderRequest, offSet, amount.Length);
                offSet += amount.Length;    //78+8=86

                Buffer.BlockCopy(bankIFSC, 0, orderRequest, offSet, bankIFSC.Length);
                offSet += 11;  //86+11=97

                Buffer.BlockCopy(bankMICR, 0, orderRequest, offSet, bankMICR.Length);
                offSet += 9;  //97+9=106

                Buffer.BlockCopy(startDate, 0, orderRequest, offSet, startDate.Length);
                offSet += 12;   //106+12=118

                Buffer.BlockCopy(endDate, 0, orderRequest, offSet, endDate.Length);
                offSet += 12;   //118+12=130

                // The queue comes from configuration inside WriteRequestToQueue, and the request
                // is sent only if that queue passes IsQueueAvailable.
                WriteRequestToQueue(orderRequest, strManagerIP);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFCommonMethods.cs", "ParseTransMessage()", "Packet Data: " + Encoding.ASCII.GetString(orderRequest) + ex.ToString());
            }
        }

        /// <summary>
        /// Function to write the order status response to manager queue.
        /// </summary>
        /// <param name="dtMFDOrderStatus"></param>
        public static void MFDOrderStatusResponse(DataTable dtMFDOrderStatus)
        {
            // One 331-byte buffer is reused for every row.
            byte[] arrResponse = new byte[331];
            try
            {
                byte[] messageCode;
                byte[] messageErrorCode;
                byte[] timeStamp;
                byte[] msgLength;
                byte[] userId;
                byte[] lastUpdateTime;
                byte[] Remarks;
                byte[] orderStatus;
                byte[] freeStuff;
                string strRemarks = string.Empty;
                string strFreeStuff = string.Empty;

                if (dtMFDOrderStatus.Rows.Count > 0)
                {
                    foreach (DataRow row in dtMFDOrderStatus.Rows)
                    {
                        // Clearing it first stops shorter values of this row from leaving bytes of
                        // the previous row in their slots.
                        Array.Clear(arrResponse, 0, arrResponse.Length);

                        string strUserID = row["sClientAccountCode"].ToString();
                        string strExchRemarks = row["sExchRemarks"].ToString();
                        // Conversions are not guarded per row, so a bad status or time in one row
                        // ends the loop and later rows are not sent.
                        short nOrderStatus = Convert.ToInt16(row["nOrderStatus"].ToString());
                        int nLastUpdateTime = Convert.ToInt32(row["nLastUpdateTime"].ToString());
                        string sMangerIP = row["sManagerIP"].ToString();

                        // Exchange remarks are forwarded only for pending orders, and their
                        // presence sets error 101; every other status goes out with empty remarks
                        // and error 0.
                        if (!string.IsNullOrWhiteSpace(strExchRemarks) && nOrderStatus == (int)GenericConfigManager.MFD_ORDER_STATUS.Pending)
                        {
                            strRemarks = strExchRemarks;
                        }
                        else
                        {
                            strRemarks = string.Empty;
                        }

                        messageCode = BitConverter.GetBytes(Convert.ToInt16(6190)); //2 Bytes
                        if (string.IsNullOrEmpty(strRemarks))
                        {
                            messageErrorCode = BitConverter.GetBytes(Convert.ToInt16(0));
                        }
                        else
                        {
                            messageErrorCode = BitConverter.GetBytes(Convert.ToInt16(101)); //2 Bytes 
                        }

                        timeStamp = BitConverter.GetBytes(0);              //4 Bytes 
                        msgLength = BitConverter.GetBytes(Convert.ToInt16(331));            //2 Bytes 
                        userId = Encoding.ASCII.GetBytes(strUserID);                        //14 Bytes
                        lastUpdateTime = BitConverter.GetBytes(nLastUpdateTime);            //4 Bytes
                        Remarks = Encoding.ASCII.GetBytes(strRemarks);                      //251 Bytes
                        freeStuff = Encoding.ASCII.GetBytes(strFreeStuff);                  //50 Bytes
                        orderStatus = BitConverter.GetBytes(nOrderStatus);                  //2 bytes

                        int offSet = 0;

                        Buffer.BlockCopy(messageCode, 0, arrResponse, offSet, messageCode.Length);
                        offSet += messageCode.Length;       //2

                        Buffer.BlockCopy(messageErrorCode, 0, arrResponse, offSet, messageErrorCode.Length);
                        offSet += messageErrorCode.Length;  //2+2=4

                        Buffer.BlockCopy(timeStamp, 0, arrResponse, offSet, timeStamp.Length);
                        offSet += timeStamp.Length;         //4+4=8

                        Buffer.BlockCopy(msgLength, 0, arrResponse, offSet, msgLength.Length);
                        offSet += msgLength.Length;         //2+8=10

                        Buffer.BlockCopy(userId, 0, arrResponse, offSet, userId.Length);
                        offSet += 14;                       //10+14=24

                        Buffer.BlockCopy(lastUpdateTime, 0, arrResponse, offSet, lastUpdateTime.Length);
                        offSet += 4;                        //24+4=28

                        Buffer.BlockCopy(orderStatus, 0, arrResponse, offSet, orderStatus.Length);
                        offSet += orderStatus.Length;       //28+2=30

                        Buffer.BlockCopy(Remarks, 0, arrResponse, offSet, Remarks.Length);
                        offSet += 251;                      //30+251=281

                        Buffer.BlockCopy(freeStuff, 0, arrResponse, offSet, freeStuff.Length);
                        offSet += 50;                       //281+50=331

                        // Each row goes to its own manager IP.
                        WriteResponseToManagerQueue(arrResponse, sMangerIP);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFCommonMethods.cs", "MFDOrderStatusResponse", "Packet Data: " + Encoding.ASCII.GetString(arrResponse) + ex.ToString());
            }
        }

        /// <summary>
        /// Reads Files\XMLFiles\MFConfig.xml under the web application root and strips CRLF pairs.
        /// Outside an HTTP request HttpContext.Current is null, which the catch turns into an empty
        /// result.
        /// </summary>
        public static string ReadXML()
        {
            string doc = string.Empty;

            try
            {
                doc = File.ReadAllText(HttpContext.Current.Server.MapPath("~/") + "Files\\XMLFiles\\MFConfig.xml");
                doc = doc.Replace("\r\n", string.Empty);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFCommonMethods", "ReadXML", ex.Message);
            }
            return doc;
        }

        /// <summary>
        /// Function to write the order request to OC Rest API or MSMQ.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="msmqPath"></param>
        /// <param name="orderId"></param>
        /// <param name="OCResponse"></param>
        /// <returns></returns>
        public static int WriteRequestToQueue(string request, string msmqPath, out string orderId, out string OCResponse)
        {
            int nRetVal = 1;
            try
            {
                Dictionary<string, string> dcOCResponse = new Dictionary<string, string>();
                orderId = string.Empty;
                OCResponse = string.Empty;
                // IsRestCall decides from the path text whether the target is the REST API or a
                // message queue.
                bool isRestAPI = LORVETRO.TradingBL.CommonMethods.IsRestCall(msmqPath);

                if (isRestAPI)
                {
                    string sRestResponseString = string.Empty;
                    bool isReqToOCSuccess = TradingBL.GatewayManager.SendRequesToOCRestAPI(msmqPath, request, out sRestResponseString);
                    // The REST reply is split into a tag-to-value dictionary; tags 64, 19 and 382
                    // are read below.
                    dcOCResponse = TradingBL.CommonMethods.FormatOCRestResponse(sRestResponseString);
                    if (dcOCResponse.ContainsKey("64"))
                    {
                        // A value of 603 under tag 64 fails the order with a message built from
                        // the A5 and WA361 texts. Otherwise text under tag 19 fails it with that
                        // text, and without either the order succeeds with the order id from tag
                        // 382 when present.
                        if (LORVETRO.TradingBL.CommonMethods.FindDictionaryVal(dcOCResponse, "64") == "603")
                        {
                            isReqToOCSuccess = false;
                            OCResponse = GenericBL.MsgManager.GetMsgCodeValue("A5") + "." + GenericBL.MsgManager.GetMsgCodeValue("WA361");
                            ErrorLog.WriteLog("MFCommonMethods.cs", "WriteRequestToQueue", "OC Rest API Order ERROR : " + sRestResponseString + " Request : " + request);
                        }
                        else if (dcOCResponse.ContainsKey("19"))
                        {
                            isReqToOCSuccess = false;
                            OCResponse = LORVETRO.TradingBL.CommonMethods.FindDictionaryVal(dcOCResponse, "19");
                        }
                        else
                        {
                            isReqToOCSuccess = true;
                            if (dcOCResponse.ContainsKey("382"))
                            {
                                orderId = LORVETRO.TradingBL.CommonMethods.FindDictionaryVal(dcOCResponse, "382").ToString().Trim();
                            }
                        }
                    }

                    // When tag 64 is absent, the success flag from SendRequesToOCRestAPI is kept
                    // as it was returned.
                    if (isReqToOCSuccess)
                    {
                        nRetVal = 0;
                    }
                    else
                    {
                        nRetVal = 1;
                    }
                }
                else
                {
                    byte[] arrRequest = new byte[request.Length];
                    // The queue path sends the request as ASCII bytes, so characters outside ASCII
                    // arrive as '?'.
                    arrRequest = Encoding.ASCII.GetBytes(request);
                    MSMQHandler.OrdrEQueuewriter objMSMQWriter = new MSMQHandler.OrdrEQueuewriter(msmqPath, MSMQHandler.MessageFormat.OrderForward, 0);
                    // The bytes are compressed first when MSMQ_COMPRESSION_ENABLED is ON; either
                    // way, writing the message counts as success.
                    if (ConfigManager.MSMQ_COMPRESSION_ENABLED == "ON")
                    {
                        byte[] sourcebyte = new byte[arrRequest.Length];
                        sourcebyte = TradingBL.CompressionObject.GetDataToSend(arrRequest, null, MSMQHandler.Constants.CompressSwitch.Compress);
                        objMSMQWriter.WriteMessage(sourcebyte);
                    }
                    else
                    {
                        objMSMQWriter.WriteMessage(arrRequest);
                    }

                    nRetVal = 0;
                }
            }
            catch
            {
                nRetVal = 1;
                // The bare throw passes the exception on with its original stack trace, so the
                // caller sees the failure instead of a return value.
                throw;
            }

            // 0 means written or accepted, 1 means rejected.
            return nRetVal;
        }

        /// <summary>
        /// Function to write the Calculate Packet length
        /// </summary>
        /// <param name="_request"></param>
        public static string CalculateMessageLength(string _request)
        {
            // The placeholder is 15 characters long and is replaced by the request's final length.
            string _strReplaceLength = "#PACKET_LENGTH#";
            int _nLength;
            string _strLength = string.Empty;
            try
            {
                _nLength = _request.Length;
                // The final length is the current length minus the placeholder plus the digits
                // written in its place, estimated with the digit count of the current length.
                // Trace: a 200-character request gives 200 + 3 - 15 = 188, which is also its
                // length after the replacement.
                _strLength = (_nLength + _nLength.ToString().Length - _strReplaceLength.Length).ToString();
            }
            catch (Exception)
            {
            }
            // Every occurrence of the placeholder is replaced, and a request without it comes back
            // unchanged. A null request passes the empty catch and then throws here.
            return _request.Replace(_strReplaceLength, _strLength);
        }

        /// <summary>
        /// Lists the mandate types switched on in configuration, each row pairing the configured
        /// display text with its one-letter value I, X or N in that order. The table is always
        /// returned inside a one-table dataset with status true, and it is empty when no type is
        /// enabled.
        /// </summary>
        public static RestGenericResponse GetMandateTypeConfiguration()
        {
            RestGenericResponse objRestGenericResponse = new RestGenericResponse();
            DataTable dt = new DataTable("Table");
            DataRow dr = null;
            DataSet ds = new DataSet();
            dt.Columns.Add(new DataColumn("sMandateType", typeof(string)));
            dt.Columns.Add(new DataColumn("sMandateValue", typeof(string)));

            if (GenericBL.MFConfigManager.IS_MF_BSE_ISIP_ALLOWED)
            {
                dr = dt.NewRow();
                dr["sMandateType"] = GenericBL.MFConfigManager.MF_MANDATETYPE_ISIP_TEXT_FIELD;
                dr["sMandateValue"] = "I";
                dt.Rows.Add(dr);
            }

            if (GenericBL.MFConfigManager.IS_MF_BSE_XSIP_ALLOWED)
            {
                dr = dt.NewRow();
                dr["sMandateType"] = GenericBL.MFConfigManager.MF_MANDATETYPE_XSIP_TEXT_FIELD;
                dr["sMandateValue"] = "X";
                dt.Rows.Add(dr);
            }

            if (GenericBL.MFConfigManager.IS_MF_BSE_NSIP_ALLOWED)
            {
                dr = dt.NewRow();
                dr["sMandateType"] = GenericBL.MFConfigManager.MF_MANDATETYPE_NSIP_TEXT_FIELD;
                dr["sMandateValue"] = "N";
                dt.Rows.Add(dr);
            }


            if (dt == null)
            {
                objRestGenericResponse.ResponseStatus = false;
            }
            else
            {
                ds.Tables.Add(dt);
                objRestGenericResponse.ResponseStatus = true;
                objRestGenericResponse.ResponseObject = ds;
            }
            return objRestGenericResponse;
        }

        /// <summary>
        /// Method to Create XML for Order details Response
        /// </summary>
        /// <param name="arrDetails"></param>
        /// <returns></returns>
        public static string CreateMFOrderDetailsRespXML(JArray arrDetails)
        {
            // Turns each order object into an OrderDetails element under a Details root, copying
            // OrderNumber, a 1 or 0 status and OrderRemarks into attributes.
            XmlDocument oXMLDoc = new XmlDocument();
            try
            {
                XmlNode dNode = oXMLDoc.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, string.Empty);
                oXMLDoc.AppendChild(dNode);
                XmlNode newNode = oXMLDoc.CreateNode(XmlNodeType.Element, "Details", string.Empty);

                for (int i = 0; i < arrDetails.Count; i++)
                {
                    XmlNode eNode = oXMLDoc.CreateNode(XmlNodeType.Element, "OrderDetails", string.Empty);

                    XmlAttribute sAttribute = oXMLDoc.CreateAttribute("nExchOrderNo");
                    sAttribute.Value = System.Convert.ToString(arrDetails[i]["OrderNumber"]);
                    eNode.Attributes.Append(sAttribute);

                    sAttribute = oXMLDoc.CreateAttribute("bExchRespStatus");
                    // Only the exact text VALID counts as accepted; any other status, a missing
                    // one included, becomes 0.
                    sAttribute.Value = System.Convert.ToString(arrDetails[i]["OrderStatus"]) == "VALID" ? "1" : "0";
                    eNode.Attributes.Append(sAttribute);

                    sAttribute = oXMLDoc.CreateAttribute("sRemarks");
                    sAttribute.Value = System.Convert.ToString(arrDetails[i]["OrderRemarks"]);
                    eNode.Attributes.Append(sAttribute);

                    newNode.AppendChild(eNode);
                }
                oXMLDoc.AppendChild(newNode);

            }
            catch (Exception ex)
            {

                // Any failure clears the document, so callers receive an empty string rather than
                // partial XML.
                oXMLDoc.InnerXml = string.Empty;
                ErrorLog.WriteLog("MFCommonMethods.cs", "CreateMFOrderDetailsRespXML", ex.Message.ToString());
            }

            return oXMLDoc.InnerXml;
        }

        /// <summary>
        /// Names a frequency code for display, with its own smaller code set than GetFrequencyText.
        /// </summary>
        public static string getFrequencyName(string val)
        {
            string name = string.Empty;
            try
            {

                // Only four codes are named and matching is case-sensitive; lower-case codes, H,
                // F, A and null all give empty text.
                switch (val)
                {
                    case "D": name = "Daily"; break;
                    case "W": name = "Weekly"; break;
                    case "M": name = "Monthly"; break;
                    case "Q": name = "Quarterly"; break;
                    default: name = string.Empty; break;
                }

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFCommonMethods.cs", "getFrequencyName", ex.Message.ToString());
            }
            return name;
        }

        /// <summary>
        /// Returns the manager row for one IP as a single-row table, or null when there is no match
        /// or the lookup fails.
        /// </summary>
        public static DataTable LoadODINManagerDetails(string strManagerIP)
        {
            DataTable dtManagerDetails = null;
            DataTable dtManagerDetailsGlobal = null;
            try
            {

                // Reads the full manager list from GenericMethods.GetODINManagerDetails on every
                // call; WriteResponseToManagerQueue calls this once per packet.
                dtManagerDetailsGlobal = GenericMethods.GetODINManagerDetails();

                if (dtManagerDetailsGlobal != null && dtManagerDetailsGlobal.Rows.Count > 0)
                {
                    if (System.Configuration.ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                    {
                        ErrorLog.WriteLog("MFCommonMethods.cs", "LoadODINManagerDetails", "dtManagerDetails cnt:" + dtManagerDetailsGlobal.Rows.Count);
                    }
                    for (int counter = 0; counter < dtManagerDetailsGlobal.Rows.Count; counter++)
                    {
                        if (Convert.ToString(dtManagerDetailsGlobal.Rows[counter]["sManagerIP"]) == strManagerIP)
                        {
                            // The result table is cloned again on each match, so with duplicate IP
                            // rows only the last match is returned. Clone copies columns only, so
                            // the source table is not changed.
                            dtManagerDetails = dtManagerDetailsGlobal.Clone();
                            DataRow dr = dtManagerDetails.NewRow();
                            dr.ItemArray = dtManagerDetailsGlobal.Rows[counter].ItemArray;
                            dtManagerDetails.Rows.Add(dr);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFCommonMethods", "LoadODINManagerDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return dtManagerDetails;

        }
    }
}
