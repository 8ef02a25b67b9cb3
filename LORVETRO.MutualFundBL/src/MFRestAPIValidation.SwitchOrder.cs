/*
 * Checks a mutual fund switch order request that arrives as a dynamic payload, and returns a list
 * of readable error messages instead of stopping at the first problem. The identity fields are
 * copied onto the instance and passed to MFBasicDataValidation, whose returned list becomes the
 * list every later check appends to. Each request field is then checked in turn, some against the
 * AMC master and complete scheme master tables. Every failed rule sets the shared isValid field to
 * false and adds a message. Only an unsupported exchange code ends the checks early, and any
 * exception is logged and reported as one generic message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LORVETRO.GenericBL;
namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        /// <summary>
        /// Any entry in the returned list marks the order as rejected. dtAMCMaster is searched on
        /// sAMCCode, and dtCompleteSchemeMaster on sAMCCode, nSchemeCode, nExchangeCode and
        /// sSwitchFlag, so both tables need those columns.
        /// </summary>
        public List<string> MFSwitchOrderEntryValidation(dynamic queryParameters, DataTable dtCompleteSchemeMaster, DataTable dtAMCMaster)
        {
            // The locals start empty, but the dynamic assignments below can set them to null. That
            // is why every presence check uses string.IsNullOrEmpty, which treats null and ""
            // alike.
            string strExchangeCode = string.Empty;
            string strAMCCode = string.Empty;
            string strSChemeCode = string.Empty;
            string strSwitchSchemeCode = string.Empty;
            string strTransactionMode = string.Empty;
            string strAmount = string.Empty;
            string strUnit = string.Empty;
            string strAllUnitRedeem = string.Empty;
            string strFolioNO = string.Empty;
            string strClientRefNo = string.Empty;
            string strEuinDec = string.Empty;
            string strEuinNo = string.Empty;
            string strRemarks = string.Empty;
            List<string> lstErrorMessage = new List<string>();
            try
            {
                // These instance fields carry the caller's session and identity into
                // MFBasicDataValidation. strJKey is not set here, so that call uses whatever value
                // the instance already holds.
                this.strJSessionId = queryParameters.strOCToken;
                this.strUserID = queryParameters.strUserId;
                this.strGroupID = queryParameters.strGroupId;
                this.strUCCClientId = queryParameters.strUCCUserId;
                this.strUCCGroupId = queryParameters.strUCCGroupId;
                this.strProductCode = queryParameters.strProductCode;

                /******************* Common Validation ***********************/

                strExchangeCode = queryParameters.Request.ExchangeCode;
                strAMCCode = queryParameters.Request.AMCCode;
                strSChemeCode = queryParameters.Request.SchemeCode;
                strSwitchSchemeCode = queryParameters.Request.SwitchSchemeCode;
                strTransactionMode = queryParameters.Request.TransactionMode;
                strAmount = queryParameters.Request.Amount;
                strUnit = queryParameters.Request.Unit;
                strAllUnitRedeem = queryParameters.Request.AllUnitRedeemFlag;
                strFolioNO = queryParameters.Request.FolioNumber;
                strClientRefNo = queryParameters.Request.ClientRefNo;
                strEuinDec = queryParameters.Request.EUINDecl;
                strEuinNo = queryParameters.Request.EUINNo;
                strRemarks = queryParameters.Request.Remarks;

                // This replaces the list created above with the one returned by the basic checks.
                // The field checks that follow append to it, so their messages come after any
                // basic-validation messages.
                lstErrorMessage = MFBasicDataValidation(this.strJSessionId, this.strJKey, this.strUserID, this.strGroupID, this.strUCCClientId,
                   this.strUCCGroupId, this.strProductCode);

                // A missing exchange code only adds a message and lets the other checks run. A
                // value other than "1", "2" or "3" returns at once with only the messages gathered
                // so far. That keeps an unsupported value out of the Convert.ToInt32 in the switch
                // scheme lookup.
                if (string.IsNullOrEmpty(strExchangeCode))
                {
                    isValid = false;
                    lstErrorMessage.Add("Exchange Code is not provided");
                }
                else if (strExchangeCode != "1" &&
                    strExchangeCode != "2" &&
                    strExchangeCode != "3")
                {
                    isValid = false;
                    lstErrorMessage.Add("Exchange Code should be 1 or 2 or 3");
                    return lstErrorMessage;
                }

                /*----------------************ AMC Code ************-------------------------*/

                if (string.IsNullOrEmpty(strAMCCode))
                {
                    isValid = false;
                    lstErrorMessage.Add("AMC Code is not provided");
                }
                else if (!string.IsNullOrEmpty(strAMCCode))
                {
                    // The checks run in order: length of at most 15, then ContainSpecialCharacters
                    // in "N" mode, then the master lookup. Only the first failing check adds a
                    // message, and the lookup runs only when both earlier checks pass.
                    if (strAMCCode.Length > 15)
                    {
                        isValid = false;
                        lstErrorMessage.Add("AMC Code contains more than " + "15" + " characters.");
                    }
                    else if (!MFCommonMethods.ContainSpecialCharacters(strAMCCode, "N"))
                    {
                        isValid = false;
                        lstErrorMessage.Add("AMC Code contains invalid characters.");
                    }
                    else
                    {
                        // Single quotes are doubled so the value stays one string literal in the
                        // DataTable filter syntax. For example, A'B becomes sAMCCode='A''B'.
                        string strAMCFilterExpression = "sAMCCode='" + strAMCCode.Replace("'", "''") + "'";

                        DataRow[] drAMCFilter = dtAMCMaster.Select(strAMCFilterExpression);
                        // No matching row in the AMC master means the code is unknown, even though
                        // its format passed.
                        if (drAMCFilter == null || drAMCFilter.Length == 0)
                        {
                            isValid = false;
                            lstErrorMessage.Add("AMC Code is Invalid");
                        }
                    }
                }

                /*----------------************ Scheme Code ************-------------------------*/

                if (string.IsNullOrEmpty(strSChemeCode))
                {
                    isValid = false;
                    lstErrorMessage.Add("Scheme Code is not provided");
                }
                else if (!string.IsNullOrEmpty(strSChemeCode))
                {
                    // The source scheme code is only checked for being numeric here. Its row is
                    // looked up later, in the switch-flag check, and only when the switch scheme
                    // code passes.
                    if (!GenericMethods.IsNumeric(strSChemeCode))
                    {
                        isValid = false;
                        lstErrorMessage.Add("Scheme Code should be numeric");
                    }
                }

                /*----------------************ Switch Scheme Code ************-------------------------*/

                if (string.IsNullOrEmpty(strSwitchSchemeCode))
                {
                    isValid = false;
                    lstErrorMessage.Add("Switch Scheme Code is not provided");
                }
                else if (!string.IsNullOrEmpty(strSwitchSchemeCode))
                {
                    if (!GenericMethods.IsNumeric(strSwitchSchemeCode))
                    {
                        isValid = false;
                        lstErrorMessage.Add("Switch Scheme Code should be numeric");
                    }
                    else
                    {
                        // The filter matches the target scheme under the given AMC and exchange.
                        // For example, AMC "X", switch code "1234" and exchange "2" give
                        // "sAMCCode='X' and nSchemeCode=1234 and nExchangeCode = 2". The ?? guard
                        // keeps Replace from running on a null AMC code, which was already
                        // reported as missing.
                        string strSchemeFilterExpression = "sAMCCode='" + (strAMCCode ?? string.Empty).Replace("'", "''") + "' and nSchemeCode=" + Convert.ToInt64(strSwitchSchemeCode) +
                            " and nExchangeCode = " + Convert.ToInt32(strExchangeCode);

                        DataRow[] drExchangeFilter = dtCompleteSchemeMaster.Select(strSchemeFilterExpression);
                        if (drExchangeFilter.Length == 0)
                        {
                            isValid = false;
                            lstErrorMessage.Add("Switch Scheme Code is invalid");
                        }
                        else if (strSChemeCode == strSwitchSchemeCode)
                        {
                            isValid = false;
                            lstErrorMessage.Add("Scheme Code and Switch Scheme Code should not be same");
                        }
                        else if (strSChemeCode != strSwitchSchemeCode)
                        {
                            // The source scheme must have at least one row flagged sSwitchFlag
                            // 'Y'. This lookup filters on scheme code alone, not on AMC or
                            // exchange.
                            string strFilterExpressionMap = "sSwitchFlag='Y' and nSchemeCode=" + Convert.ToInt64(strSChemeCode);
                            DataRow[] drSchemeFilter = dtCompleteSchemeMaster.Select(strFilterExpressionMap);
                            if (drSchemeFilter.Length == 0)
                            {
                                isValid = false;
                                lstErrorMessage.Add("Switch not allowed for Given Scheme Code");
                            }
                        }
                    }
                }

                /*----------------************ Transaction Mode ************-------------------------*/

                if (string.IsNullOrEmpty(strTransactionMode))
                {
                    isValid = false;
                    lstErrorMessage.Add("Transaction mode is not provided");
                }
                else if (strTransactionMode != "P" &&
                   strTransactionMode != "D")
                {
                    isValid = false;
                    lstErrorMessage.Add("Transaction mode should be D or P");
                }

                /*----------------************ Amount / Unit ************-------------------------*/

                if (strAllUnitRedeem == "N")
                {
                    // With the flag "N" and neither value given, this adds a message. The flag
                    // section below adds a second message for the same case.
                    if (string.IsNullOrEmpty(strAmount) && string.IsNullOrEmpty(strUnit))
                    {
                        isValid = false;
                        lstErrorMessage.Add("Amount or Unit is Required");
                    }
                }

                // Amount is checked whenever it is present. Unit is checked only when amount is
                // empty, so if both are sent, only the amount's format is validated here. The
                // chain stops at the first failure: IsPrice, then at most 18 digits not counting
                // the dot, then greater than zero, then IsDecimalDigits with a limit of 2.
                if (!string.IsNullOrEmpty(strAmount))
                {
                    if (!GenericMethods.IsPrice(strAmount, false))
                    {
                        isValid = false;
                        lstErrorMessage.Add("Amount should be Numeric");
                    }
                    else if (!GenericMethods.IsMaxDecimalNoWithOutDot(strAmount, 18))
                    {
                        isValid = false;
                        lstErrorMessage.Add("Amount contains more than " + "18" + " Digit.");
                    }
                    else if (Convert.ToDouble(strAmount) <= 0)
                    {
                        isValid = false;
                        lstErrorMessage.Add("Amount should be greater than 0");
                    }
                    else if (!GenericMethods.IsDecimalDigits(Convert.ToDecimal(strAmount), 2))
                    {
                        isValid = false;
                        lstErrorMessage.Add("Amount is valid upto 2 decimal");
                    }
                }
                else if (!string.IsNullOrEmpty(strUnit))
                {
                    // Units follow the same chain as amount, except IsDecimalDigits is given a
                    // limit of 4, matching the four-decimal message.
                    if (!GenericMethods.IsPrice(strUnit, false))
                    {
                        isValid = false;
                        lstErrorMessage.Add("Unit should be Numeric");
                    }
                    else if (!GenericMethods.IsMaxDecimalNoWithOutDot(strUnit, 18))
                    {
                        isValid = false;
                        lstErrorMessage.Add("Unit contains more than " + "18" + " Digit.");
                    }
                    else if (Convert.ToDouble(strUnit) <= 0)
                    {
                        isValid = false;
                        lstErrorMessage.Add("Unit should be greater than 0");
                    }
                    else if (!GenericMethods.IsDecimalDigits(Convert.ToDecimal(strUnit), 4))
                    {
                        isValid = false;
                        lstErrorMessage.Add("Unit valid upto 4 decimal");
                    }
                }

                // The flag must be "Y" or "N". "Y" requires both amount and unit to be blank, and
                // reports amount first, so only one of the two messages appears. "N" requires
                // exactly one of amount or unit to be filled in.
                if (string.IsNullOrEmpty(strAllUnitRedeem))
                {
                    isValid = false;
                    lstErrorMessage.Add("All Unit Redeem Flag is not provided");
                }
                else if (strAllUnitRedeem != "Y" &&
                    strAllUnitRedeem != "N")
                {
                    isValid = false;
                    lstErrorMessage.Add("All Unit Redeem Flag should be Y or N");
                }

                else if (strAllUnitRedeem == "Y")
                {
                    // A full redemption switches all units, so an explicit amount or unit count is
                    // rejected.
                    if (!string.IsNullOrEmpty(strAmount))
                    {
                        isValid = false;
                        lstErrorMessage.Add("Amount should be blank if All Unit Redeem Flag Y");
                    }
                    else if (!string.IsNullOrEmpty(strUnit))
                    {
                        isValid = false;
                        lstErrorMessage.Add("Unit should be blank if All Unit Redeem Flag Y");
                    }
                }

                else if (strAllUnitRedeem == "N")
                {
                    if (string.IsNullOrEmpty(strAmount) && string.IsNullOrEmpty(strUnit))
                    {
                        isValid = false;
                        lstErrorMessage.Add("Either Amount or Unit is Required if All Unit Redeem Flag N");
                    }
                    else if (!string.IsNullOrEmpty(strAmount) && !string.IsNullOrEmpty(strUnit))
                    {
                        isValid = false;
                        lstErrorMessage.Add("Only Amount or Unit either of anyone is Required if All Unit Redeem Flag N");
                    }
                }

                /*----------------************ Folio Number ************-------------------------*/

                if (strTransactionMode == "P")
                {
                    // For mode "P", the folio is required, may hold at most 16 characters, and
                    // must pass IsNumericWithFwdSlash. A length failure skips the character check.
                    if (string.IsNullOrEmpty(strFolioNO))
                    {
                        isValid = false;
                        lstErrorMessage.Add("Folio Number is not provided");
                    }
                    else if (!string.IsNullOrEmpty(strFolioNO))
                    {
                        if (strFolioNO.Length > 16)
                        {
                            isValid = false;
                            lstErrorMessage.Add("Folio Number contains more than " + "16" + " characters.");
                        }
                        else if (!GenericMethods.IsNumericWithFwdSlash(strFolioNO))
                        {
                            isValid = false;
                            lstErrorMessage.Add("Folio Number should be Numeric");
                        }
                    }
                }

                // Mode "D" forbids a folio number. A missing or unsupported mode has already been
                // reported, and gets no folio check at all.
                if (strTransactionMode == "D" && !string.IsNullOrEmpty(strFolioNO))
                {
                    isValid = false;
                    lstErrorMessage.Add("Folio Number should be blank if Transaction mode is D");
                }

                /*----------------************ Client Ref Number ************-------------------------*/

                if (string.IsNullOrEmpty(strClientRefNo))
                {
                    isValid = false;
                    lstErrorMessage.Add("Client Reference Number is not provided");
                }
                else if (!string.IsNullOrEmpty(strClientRefNo))
                {
                    // The reference must be numeric and fit in a 32-bit signed range. For example,
                    // "2147483648" converts as a long and is rejected as out of value, while
                    // "2147483647" passes.
                    if (!GenericMethods.IsNumeric(strClientRefNo))
                    {
                        isValid = false;
                        lstErrorMessage.Add("Client Reference Number should be Numeric");
                    }
                    else if (Convert.ToInt64(strClientRefNo) > 2147483647 || Convert.ToInt64(strClientRefNo) < -2147483648)
                    {
                        isValid = false;
                        lstErrorMessage.Add("Client Reference Number out of Value");
                    }
                }

                /*----------------************ EUIN Declaration / Number ************-------------------------*/

                if (MFConfigManager.MF_EUIN_OPTIONS != "NOFE")
                {
                    // The whole EUIN block is skipped when the configured option is "NOFE".
                    // Otherwise the declaration is optional, but if sent it must be "Y" or "N".
                    if (!string.IsNullOrEmpty(strEuinDec) && strEuinDec != "Y" && strEuinDec != "N")
                    {
                        isValid = false;
                        lstErrorMessage.Add("EUIN Declaration should be Y or N");
                    }
                    if (strEuinDec == "Y")
                    {
                        // With declaration "Y", the EUIN number is required, at most 10
                        // characters, and must pass IsAlphaAndNumeric, reported in that order.
                        if (string.IsNullOrEmpty(strEuinNo))
                        {
                            isValid = false;
                            lstErrorMessage.Add("EUIN Number is not provided");
                        }
                        else if (strEuinNo.Length > 10)
                        {
                            isValid = false;
                            lstErrorMessage.Add("EUIN Number contains more than " + "10" + " characters.");
                        }
                        else if (!GenericMethods.IsAlphaAndNumeric(strEuinNo))
                        {
                            isValid = false;
                            lstErrorMessage.Add("EUIN Number should be Alphanumeric");
                        }
                    }
                    else if (strEuinDec == "N")
                    {
                        if (!string.IsNullOrEmpty(strEuinNo))
                        {
                            isValid = false;
                            lstErrorMessage.Add("EUIN Number should be blank if EUIN Declaration is N");
                        }
                    }
                    // A number sent without any declaration is rejected. The cases above only
                    // cover a declaration that is present.
                    if (!string.IsNullOrEmpty(strEuinNo) && string.IsNullOrEmpty(strEuinDec))
                    {
                        isValid = false;
                        lstErrorMessage.Add("EUIN Declaration is not provided");
                    }
                }

                /*----------------************ Remarks ************-------------------------*/

                if (!string.IsNullOrEmpty(strRemarks) && strRemarks.Length > 100)
                {
                    // Remarks are optional; an empty or null value skips this check, and anything
                    // longer than 100 characters is rejected.
                    isValid = false;
                    lstErrorMessage.Add("Remarks contains more than " + "100" + " characters.");
                }
            }
            catch (Exception ex)
            {
                // Any exception lands here, such as a dynamic member that cannot be bound to a
                // string, a failed numeric conversion, or a filter the DataTable cannot parse. The
                // messages collected before the exception stay in the list, this generic message
                // is appended, and the full exception is written to the log.
                isValid = false;
                lstErrorMessage.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFSwitchOrderEntryValidation", ex.ToString());
            }
            // The same list returns both on success and after a caught exception, so callers can
            // rely only on its contents to tell the outcome.
            return lstErrorMessage;
        }
    }
}
