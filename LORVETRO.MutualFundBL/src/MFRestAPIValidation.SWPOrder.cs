/*
 * Checks a systematic-withdrawal mutual fund order request field by field and returns every error
 * message it finds. It starts from the result of the shared basic session and user check, then
 * appends one message per failed rule. The rules cover exchange, AMC against the AMC master table,
 * scheme, transaction mode with folio, client reference, frequency, start day, installments,
 * amount or unit, first-order flag, EUIN and remarks. Each failure also clears the class-level
 * isValid flag. Any exception ends the checks with a generic message and an error log entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LORVETRO.GenericBL;

using LORVETRO.Constants;
using System.Web.UI;
using Newtonsoft.Json;
using System.ServiceModel;


namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        /// <summary>
        /// Reads the order from the dynamic queryParameters. Session and identity values come from
        /// its top level, and order fields from its Request member. Only dtAMCMaster is consulted
        /// here; dtCompleteSchemeMaster is accepted but not read. The caller receives the list of
        /// messages, which is empty when no rule failed.
        /// </summary>
        public List<string> MFSWPOrderValidation(dynamic queryParameters, DataTable dtCompleteSchemeMaster, DataTable dtAMCMaster)
        {
            // Local copies of the request fields so each rule can test plain strings; they start
            // empty and are overwritten from the request below.
            String strAMCCode = string.Empty;
            String strSchemeCode = string.Empty;
            String strTransaction = string.Empty;
            String strExchangeCode = string.Empty;
            String strFolioNo = string.Empty;
            String strClientRefNo = string.Empty;
            String strFrequency = string.Empty;
            String strSIPStartDate = string.Empty;
            String strNOOfInstallment = string.Empty;
            String strAmount = string.Empty;
            String strUnit = string.Empty;
            String strFirstOrderToday = string.Empty;
            String strEUINDeclaration = string.Empty;
            String strEuinNo = string.Empty;
            String strRemarks = string.Empty;


            // Placeholder list that is replaced by the basic validation result, so that result's
            // messages come first in the returned list.
            List<string> lstValues = new List<string>();
            try
            {
                // These are class-level fields rather than locals, so their values stay on the
                // instance after this call; strJKey is not set here and is passed as it already
                // stands.
                strJSessionId = queryParameters.strOCToken;
                strUserID = queryParameters.strUserId;
                strGroupID = queryParameters.strGroupId;
                strUCCClientId = queryParameters.strUCCUserId;
                strUCCGroupId = queryParameters.strUCCGroupId;
                strProductCode = queryParameters.strProductCode;

                // Assigning dynamic members to String happens at run time. A missing member or a
                // non-string value throws and lands in the catch block.
                strExchangeCode = queryParameters.Request.ExchangeCode;
                strAMCCode = queryParameters.Request.AMCCode;
                strSchemeCode = queryParameters.Request.SchemeCode;
                strTransaction = queryParameters.Request.TransactionMode;
                strFolioNo = queryParameters.Request.FolioNumber;
                strClientRefNo = queryParameters.Request.ClientRefNo;
                strFrequency = queryParameters.Request.Frequency;
                strSIPStartDate = queryParameters.Request.SWPStartDate;
                strNOOfInstallment = queryParameters.Request.NOOfInstallment;
                strAmount = queryParameters.Request.Amount;
                strFirstOrderToday = queryParameters.Request.FirstOrderToday;
                strEUINDeclaration = queryParameters.Request.EUINDecl;
                strEuinNo = queryParameters.Request.EUINNo;
                strRemarks = queryParameters.Request.Remarks;
                strUnit = queryParameters.Request.Unit;

                // The later checks add to this list and do not clear it, so errors from both
                // stages are reported together.
                lstValues = MFBasicDataValidation(strJSessionId, strJKey, strUserID, strGroupID, strUCCClientId, strUCCGroupId, strProductCode);

                // A missing exchange code still lets the remaining checks run. A value other than
                // 1, 2 or 3 returns at once with only the messages gathered so far.
                if (string.IsNullOrEmpty(strExchangeCode))
                {
                    isValid = false;
                    lstValues.Add("Exchange Code is not provided");
                }
                else if ((strExchangeCode != "1") && (strExchangeCode != "2") && (strExchangeCode != "3"))
                {
                    isValid = false;
                    lstValues.Add("Exchange Code should be 1 or 2 or 3");
                    return lstValues;
                }


                // The first AMC rule that fails is the only one reported: length over 15, then
                // characters rejected by ContainSpecialCharacters with "N", then absence from the
                // master table.
                if (string.IsNullOrEmpty(strAMCCode))
                {
                    isValid = false;
                    lstValues.Add("AMC Code is not provided");
                }
                else if (!string.IsNullOrEmpty(strAMCCode))
                {
                    if (strAMCCode.Length > 15)
                    {
                        isValid = false;
                        lstValues.Add("AMC Code contains more than " + "15" + " characters.");
                    }
                    else if (!MFCommonMethods.ContainSpecialCharacters(strAMCCode, "N"))
                    {
                        isValid = false;
                        lstValues.Add("AMC Code contains invalid characters.");
                    }
                    else
                    {

                        // Single quotes are doubled so the value stays one literal in the
                        // DataTable filter expression; for example, A'B becomes sAMCCode='A''B'.
                        String strCond = "sAMCCode='" + strAMCCode.Replace("'", "''") + "'";
                        // The code counts as valid when at least one master row matches; no match,
                        // or a null result, is reported as invalid.
                        DataRow[] drAMC = dtAMCMaster.Select(strCond);
                        if (drAMC == null || drAMC.Length == 0)
                        {
                            isValid = false;
                            lstValues.Add("AMC Code is Invalid");
                        }
                    }
                }

                // Scheme code only needs to be present and numeric here; it is not looked up in
                // any table.
                if (string.IsNullOrEmpty(strSchemeCode))
                {
                    isValid = false;
                    lstValues.Add("Scheme Code is not provided");
                }
                else if ((!string.IsNullOrEmpty(strSchemeCode)) && (!GenericMethods.IsNumeric(strSchemeCode)))
                {
                    isValid = false;
                    lstValues.Add("Scheme Code should be numeric");
                }

                // Only P and D are accepted. The folio rules below depend on which one was sent.
                if (string.IsNullOrEmpty(strTransaction))
                {
                    isValid = false;
                    lstValues.Add("Transaction mode is not provided");
                }

                else if ((strTransaction != "P") && (strTransaction != "D"))
                {
                    isValid = false;
                    lstValues.Add("Transaction mode should be D or P");
                }

                // For P, a folio is required, may hold up to 16 characters, and must pass
                // IsNumericWithFwdSlash. For D, the folio must be empty. Any other mode skips the
                // folio rules because the error above already covers it.
                if (strTransaction == "P")
                {
                    if (string.IsNullOrEmpty(strFolioNo))
                    {
                        isValid = false;
                        lstValues.Add("Folio Number is not provided");
                    }
                    else if (!string.IsNullOrEmpty(strFolioNo))
                    {
                        if (strFolioNo.Length > 16)
                        {
                            isValid = false;
                            lstValues.Add("Folio Number contains more than " + "16" + " characters.");
                        }
                        else if (!GenericMethods.IsNumericWithFwdSlash(strFolioNo))
                        {
                            isValid = false;
                            lstValues.Add("Folio Number should be Numeric");
                        }
                    }
                }
                else if (strTransaction == "D")
                {
                    if (!string.IsNullOrEmpty(strFolioNo))
                    {
                        isValid = false;
                        lstValues.Add("Folio Number should be blank if Transaction mode is D");
                    }
                }

                // The reference number must be present and numeric, and it must also fit a 32-bit
                // int.
                if (string.IsNullOrEmpty(strClientRefNo))
                {
                    isValid = false;
                    lstValues.Add("Client Reference Number is not provided");
                }
                else if (!string.IsNullOrEmpty(strClientRefNo))
                {
                    // The numeric test runs before the Int64 conversion so that non-numeric text
                    // is rejected with a message instead of a conversion exception. Once
                    // converted, 2147483648 exceeds int.MaxValue (2147483647) and is reported as
                    // out of value.
                    if (!GenericMethods.IsNumeric(strClientRefNo))
                    {
                        isValid = false;
                        lstValues.Add("Client Reference Number should be Numeric");
                    }
                    else if (Convert.ToInt64(strClientRefNo) > int.MaxValue || Convert.ToInt64(strClientRefNo) < int.MinValue)
                    {
                        isValid = false;
                        lstValues.Add("Client Reference Number out of Value");
                    }
                }

                // Frequency must be one of the six single-letter codes F, W, M, Q, H or A.
                if (string.IsNullOrEmpty(strFrequency))
                {
                    isValid = false;
                    lstValues.Add("Frequency is not provided");
                }
                else if ((strFrequency != "F") && (strFrequency != "W") && (strFrequency != "M") && (strFrequency != "Q") && (strFrequency != "H") && (strFrequency != "A"))
                {
                    isValid = false;
                    lstValues.Add("Frequency should be F or W or M or Q or H or A");
                }


                // The SWPStartDate field holds a day of the month, despite the SIP wording in the
                // messages.
                if (string.IsNullOrEmpty(strSIPStartDate))
                {
                    isValid = false;
                    lstValues.Add("SIP StarDate is not provided");
                }
                else if (!string.IsNullOrEmpty(strSIPStartDate))
                {
                    // The value is numeric-checked before conversion; then 0 and 32 are rejected
                    // and 1 through 31 are accepted.
                    if (!GenericMethods.IsNumeric(strSIPStartDate))
                    {
                        isValid = false;
                        lstValues.Add("SIP Start Date should be numeric");
                    }
                    else if (Convert.ToInt32(strSIPStartDate) < 1 || Convert.ToInt32(strSIPStartDate) > 31)
                    {
                        isValid = false;
                        lstValues.Add("SIP Start Date should be between 1 to 31");
                    }
                }

                // Only an upper bound of 999999 is applied to the installment count after the
                // numeric check.
                if (string.IsNullOrEmpty(strNOOfInstallment))
                {
                    isValid = false;
                    lstValues.Add("NO. Of Installment is not provided");
                }
                else if (!GenericMethods.IsNumeric(strNOOfInstallment))
                {
                    isValid = false;
                    lstValues.Add("NO. Of Installment should be numeric");
                }
                else if (Convert.ToInt32(strNOOfInstallment) > 999999)
                {
                    isValid = false;
                    lstValues.Add("NO. Of Installment not greater than " + "999999");
                }

                // Exactly one of Amount or Unit must be given, and whitespace-only text counts as
                // absent here. Both missing and both present each produce their own message.
                if (string.IsNullOrWhiteSpace(strUnit) && string.IsNullOrWhiteSpace(strAmount))
                {
                    isValid = false;
                    lstValues.Add("Amount or Unit is Required if order type SWP");
                }
                else if (!string.IsNullOrWhiteSpace(strUnit) && !string.IsNullOrWhiteSpace(strAmount))
                {
                    isValid = false;
                    lstValues.Add("Either Amount or Unit is Required if order type SWP");
                }
                else if (!string.IsNullOrEmpty(strAmount))
                {
                    // The amount rules run in order and stop at the first failure: IsPrice, at
                    // most 18 digits, greater than zero, then the decimal limit. The format checks
                    // come first so that the Double and Decimal conversions below only see
                    // accepted text.
                    if (!GenericMethods.IsPrice(strAmount, false))
                    {
                        isValid = false;
                        lstValues.Add("Amount is not valid");
                    }
                    else if (!GenericMethods.IsMaxDecimalNoWithOutDot(strAmount, 18))
                    {
                        isValid = false;
                        lstValues.Add("Amount contains more than " + "18" + " Digit.");
                    }
                    else if (Convert.ToDouble(strAmount) <= 0)
                    {
                        isValid = false;
                        lstValues.Add("Amount should be greater than 0");
                    }
                    else if (!GenericMethods.IsDecimalDigits(Convert.ToDecimal(strAmount), 2))
                    {
                        isValid = false;
                        lstValues.Add("Amount is valid upto 2 decimal");
                    }
                }
                else if (!string.IsNullOrEmpty(strUnit))
                {
                    // Units follow the same chain as amount, except the decimal-place check is
                    // passed 4 instead of 2. For example, 10.1234 is within the stated
                    // four-decimal limit, whereas an amount of 10.123 exceeds two.
                    if (!GenericMethods.IsPrice(strUnit, false))
                    {
                        isValid = false;
                        lstValues.Add("Unit should be Numeric");
                    }
                    else if (!GenericMethods.IsMaxDecimalNoWithOutDot(strUnit, 18))
                    {
                        isValid = false;
                        lstValues.Add("Unit contains more than " + "18" + " Digit.");
                    }
                    else if (Convert.ToDouble(strUnit) <= 0)
                    {
                        isValid = false;
                        lstValues.Add("Unit should be greater than 0");
                    }
                    else if (!GenericMethods.IsDecimalDigits(Convert.ToDecimal(strUnit), 4))
                    {
                        isValid = false;
                        lstValues.Add("Unit valid upto 4 decimal");
                    }
                }

                // First Order Today must be exactly Y or N; other casing such as y fails.
                if (string.IsNullOrEmpty(strFirstOrderToday))
                {
                    isValid = false;
                    lstValues.Add("First Order Today is not provided");
                }
                else if ((strFirstOrderToday != "Y") && (strFirstOrderToday != "N"))
                {
                    isValid = false;
                    lstValues.Add("First Order Today should be Y or N");
                }

                // The configured EUIN option NOFE switches off every EUIN rule, so both the
                // declaration and the number may then be anything.
                if (MFConfigManager.MF_EUIN_OPTIONS != "NOFE")
                {
                    if (string.IsNullOrEmpty(strEUINDeclaration))
                    {
                        isValid = false;
                        lstValues.Add("EUIN Declaration is not provided");
                    }
                    else if ((strEUINDeclaration != "Y") && (strEUINDeclaration != "N"))
                    {
                        isValid = false;
                        lstValues.Add("EUIN Declaration should be Y or N");
                    }

                    // The number rules follow the declaration value. Y requires a number of at
                    // most 10 characters. N requires the number to be empty. An invalid
                    // declaration gets only the declaration message.
                    if (strEUINDeclaration == "Y")
                    {
                        if (string.IsNullOrEmpty(strEuinNo))
                        {
                            isValid = false;
                            lstValues.Add("EUIN Number is not provided");
                        }
                        else if (strEuinNo.Length > 10)
                        {
                            isValid = false;
                            lstValues.Add("EUIN Number contains more than " + "10" + " characters.");
                        }
                    }
                    else if (strEUINDeclaration == "N")
                    {
                        if (!string.IsNullOrEmpty(strEuinNo))
                        {
                            isValid = false;
                            lstValues.Add("EUIN Number should be blank if EUIN Declaration is N");
                        }
                    }
                }



                // Remarks are optional, and only a length above 100 characters is reported.
                if ((!string.IsNullOrEmpty(strRemarks)) && (strRemarks.Length > 100))
                {
                    isValid = false;
                    lstValues.Add("Remarks contains more than " + "100" + " characters.");
                }
            }

            catch (Exception ex)
            {
                // Messages added before the exception are kept, and this generic one is appended.
                // The full exception text goes only to the log, not to the caller.
                isValid = false;
                lstValues.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog(@"MFRestAPIValidation.cs", "MFSWPOrderValidation", ex.ToString());
            }
            // isValid is only ever set to false here, so callers wanting a clean result can check
            // for an empty list.
            return lstValues;
        }
    }
}
