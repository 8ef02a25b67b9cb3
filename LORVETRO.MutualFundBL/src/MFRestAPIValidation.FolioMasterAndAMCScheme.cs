/*
 * Validates folio master and AMC scheme request inputs and returns a list of readable error
 * messages instead of throwing. The folio master check starts from the list that
 * MFBasicDataValidation returns, then adds AMC code errors and looks the code up in a supplied AMC
 * master table. The scheme check tests each field in turn, so messages can pile up. Both methods
 * set the class's isValid member to false on every failure and never set it to true. Any exception
 * is logged, and the errors gathered so far are returned.
 */
using LORVETRO.GenericBL;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Data;
using System.Linq;
using System.Net.Mail;

namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        public List<string> MFGetFolioMasterValidation(dynamic queryParameters, DataTable dtAMCMaster)
        {
            List<string> oErrors = new List<string>();
            string AMCCode = string.Empty;
            // This read is outside the try block, so a failure to bind strAMCCode on the dynamic
            // object reaches the caller instead of being logged.
            AMCCode = queryParameters.strAMCCode;
            try
            {
                // Replaces the empty list with the errors for the common token, transaction, user,
                // group and product fields, and AMC errors are added to that list. If this call
                // throws, the returned list stays empty.
                oErrors = MFBasicDataValidation(Convert.ToString(queryParameters.strOCToken), Convert.ToString(queryParameters.strOCTransactionId), Convert.ToString(queryParameters.strUserId), Convert.ToString(queryParameters.strGroupId), Convert.ToString(queryParameters.strUCCUserId), Convert.ToString(queryParameters.strUCCGroupId), Convert.ToString(queryParameters.strProductCode));
                // An empty or missing AMC code skips every AMC check, so the result holds only the
                // basic field errors.
                if (!string.IsNullOrEmpty(AMCCode))
                {
                    // The else-if chain reports at most one AMC error, in this order: length, then
                    // characters, then the master lookup. A 16-character code gets only the length
                    // message.
                    if (AMCCode.Length > 15)
                    {
                        isValid = false;
                        oErrors.Add("AMC Code contains more than " + 15 + " characters.");
                    }
                    else if (!MFCommonMethods.ContainSpecialCharacters(AMCCode, "N"))
                    {
                        isValid = false;
                        oErrors.Add("AMC Code contains invalid characters.");
                    }
                    else
                    {
                        // The filter matches the sAMCCode column of dtAMCMaster exactly, and no
                        // matching row means the code is unknown.
                        String filterString = "sAMCCode='" + AMCCode + "'";
                        DataRow[] foundRows = dtAMCMaster.Select(filterString);
                        if (foundRows == null || foundRows.Length == 0)
                        {
                            isValid = false;
                            oErrors.Add("AMC Code is invalid");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors added before the exception are still returned to the caller.
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFGetFolioMasterValidation", ex.ToString());
            }
            return oErrors;
        }

        /// <summary>
        /// Each field's checks run independently of the others, so one field can add more than one
        /// message.
        /// </summary>
        public List<string> MFAMCSchemeValidation(string strAMCCode, string strSchemeType, string strSchemeCode, string strSchemeOptionType, string strLastUpdateTime, string strSchemeName)
        {
            List<string> errors = new List<string>();
            try
            {
                int intAMCCode = 0;
                // A value that fails to parse gives 0, so only input that parses to exactly -1,
                // such as "-1", skips the AMC checks. Null also parses to 0 and reaches the null
                // test.
                Int32.TryParse(strAMCCode, out intAMCCode);
                if (intAMCCode != -1)
                {
                    if (strAMCCode == null)
                    {
                        isValid = false;
                        errors.Add("AMC Code is not provided.");
                    }
                    else
                    {
                        // The length and character checks both run, so a 20-character code with
                        // bad characters gets two messages.
                        if (strAMCCode.Length > 15)
                        {
                            isValid = false;
                            errors.Add("AMC Code contains more than " + 15 + " characters.");
                        }

                        if (!MFCommonMethods.ContainSpecialCharacters(strAMCCode, "N"))
                        {
                            isValid = false;
                            errors.Add("AMC Code contains invalid characters.");
                        }
                    }
                }

                int intSchemeType = 0;
                Int32.TryParse(strSchemeType, out intSchemeType);
                // Uses the same -1 skip rule as the AMC code.
                if (intSchemeType != -1)
                {
                    if (string.IsNullOrEmpty(strSchemeType))
                    {
                        isValid = false;
                        errors.Add("Scheme Type is not provided.");
                    }

                    if (strSchemeType.Length > 100)
                    {
                        isValid = false;
                        errors.Add("Scheme Type cannot be of more than " + 100 + " characters");
                    }
                }
                int intSchemeOptionType = 0;
                Int32.TryParse(strSchemeOptionType, out intSchemeOptionType);
                if (intSchemeOptionType != -1)
                {
                    // An empty string fails this test and also the allowed-code test below, so it
                    // adds two messages.
                    if (string.IsNullOrEmpty(strSchemeOptionType))
                    {
                        isValid = false;
                        errors.Add("Scheme Option Type is not provided.");
                    }

                    if (strSchemeOptionType.Length > 2)
                    {
                        isValid = false;
                        errors.Add("Option Code contains more than 2 characters.");
                    }

                    // Trim is applied only here, so " GR " fails the two-character limit but
                    // passes this list.
                    if (strSchemeOptionType.Trim() != "DP" && strSchemeOptionType.Trim() != "DR" && strSchemeOptionType.Trim() != "GR" && strSchemeOptionType.Trim() != "BO" && strSchemeOptionType.Trim() != "LQ" && strSchemeOptionType.Trim() != "OT")
                    {
                        isValid = false;
                        errors.Add("Option Code should be DR (Dividend Reinvestment), DP (Dividend Payout), GR (Growth), Bonus (BO),Liquid (LQ) and Others (OT).");
                    }
                }
                int intSchemeCode = 0;
                // An 11-digit code overflows int, parses to 0 and is still checked, so it fails
                // the ten-character limit.
                Int32.TryParse(strSchemeCode, out intSchemeCode);
                if (intSchemeCode != -1)
                {
                    if (!GenericMethods.IsNumeric(strSchemeCode))
                    {
                        isValid = false;
                        errors.Add("Scheme Code should be integer only");
                    }

                    if (strSchemeCode.Length > 10)
                    {
                        isValid = false;
                        errors.Add("Scheme Code cannot be of more than " + 10 + " characters");
                    }
                }
                // Last update time and scheme name are optional: they have no -1 marker and are
                // checked only when not empty.
                if (!string.IsNullOrEmpty(strLastUpdateTime))
                {
                    if (!GenericMethods.IsNumeric(strLastUpdateTime))
                    {
                        isValid = false;
                        errors.Add("Last Update Time should be Numeric only");
                    }

                }
                if (!string.IsNullOrEmpty(strSchemeName))
                {
                    if (strSchemeName.Length > 100)
                    {
                        isValid = false;
                        errors.Add("Scheme Name cannot be of more than " + 100 + " characters");
                    }
                }
            }
            catch (Exception ex)
            {
                // The logged file name and method name identify where the failure happened, and
                // the partial error list is still returned.
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFAMCSchemeValidation", ex.ToString());
            }
            return errors;
        }
    }
}
