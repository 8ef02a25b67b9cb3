/*
 * Checks a dynamic STP (transfer) order request field by field and returns the collected error
 * messages. Session and user values are copied from queryParameters into instance fields, then
 * passed to MFBasicDataValidation, whose list becomes the starting list. Each later check appends
 * its own message and clears the shared isValid flag, and most checks keep going so one call
 * reports every failing field. The one early exit is an exchange code outside 1–3. Any exception
 * is caught, logged and reported with a generic message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Dynamic;

using LORVETRO.GenericBL;


using LORVETRO.Constants;
using System.Data.SqlClient;

namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {       
        #region MF STP Order Validation

        /// <summary>
        /// Validation For MFSTPOrder
        /// </summary>        
        public List<string> MFSTPOrderValidation(dynamic queryParameters, DataTable dtCompleteSchemeMaster, DataTable dtAMCMaster)
        {
            // Every request value is read into a local string, so each check below works on text
            // and converts it to a number only after a format check passes.
            string strAMCCode = string.Empty;
            string strSchemeCode = string.Empty;
            string strTransferSchemeCode = string.Empty;
            string strTransMode = string.Empty;
            string strExchangeCode = string.Empty;
            string strFolioNo = string.Empty;
            string strClientReferenceNo = string.Empty;

            string strFrequency = string.Empty;
            string strSTPStartDate = string.Empty;
            string strNoOfTransfers = string.Empty;
            string strAmount = string.Empty;
            string strFirstOrderToday = string.Empty;

            string strEuinDeclaration = string.Empty;
            

            string strEuinNo = string.Empty;
            string strRemarks = string.Empty;                        


            // This list is replaced at the first step of the try block, so it is the returned list
            // only when an exception occurs before that step.
            List<string> lstOut = new List<string>();
            try
            {
                // These instance fields are set before MFBasicDataValidation runs because the call
                // reads them. strJKey is not assigned in this method, so it keeps whatever value
                // the instance already holds.
                this.strJSessionId = queryParameters.strOCToken;
                this.strUserID = queryParameters.strUserId;
                this.strGroupID = queryParameters.strGroupId;
                this.strUCCClientId = queryParameters.strUCCUserId;
                this.strUCCGroupId = queryParameters.strUCCGroupId;
                this.strProductCode = queryParameters.strProductCode;

                // Every order field comes from the nested Request object. A failure while reading
                // or converting any of them goes to the catch block.
                strExchangeCode = queryParameters.Request.ExchangeCode;
                strAMCCode = queryParameters.Request.AMCCode;
                strSchemeCode = queryParameters.Request.SchemeCode;
                strTransferSchemeCode = queryParameters.Request.TransferSchemeCode;
                strTransMode = queryParameters.Request.TransactionMode;
                strFolioNo = queryParameters.Request.FolioNumber;
                strClientReferenceNo = queryParameters.Request.ClientRefNo;

                strFrequency = queryParameters.Request.Frequency;
                strSTPStartDate = queryParameters.Request.STPStartDate;
                strNoOfTransfers = queryParameters.Request.NoOfTransfers;
                strAmount = queryParameters.Request.Amount;
                strFirstOrderToday = queryParameters.Request.FirstOrderToday;

                strEuinDeclaration = queryParameters.Request.EUINDecl;
                strEuinNo = queryParameters.Request.EUINNo;
                strRemarks = queryParameters.Request.Remarks;


                // Errors from the basic session and user checks come first in the returned list,
                // and every later message is appended after them.
                lstOut = MFBasicDataValidation(strJSessionId, strJKey, strUserID, strGroupID, strUCCClientId, strUCCGroupId, strProductCode);

                // A missing exchange code records an error and lets validation continue, but a
                // present value other than "1", "2" or "3" stops at once.
                if (string.IsNullOrEmpty(strExchangeCode))
                {
                    isValid = false;
                    lstOut.Add("Exchange Code is not provided");
                }
                else if (strExchangeCode != "1" &&
                       strExchangeCode != "2" &&
                       strExchangeCode != "3")
                {
                    isValid = false;
                    lstOut.Add("Exchange Code should be 1 or 2 or 3");
                    // The early return still carries the basic-validation errors gathered so far,
                    // so no later field is reported in that case.
                    return lstOut;
                }

                if (string.IsNullOrEmpty(strAMCCode))
                {
                    isValid = false;
                    lstOut.Add("AMC Code is not provided");
                }
                else if (!string.IsNullOrEmpty(strAMCCode))
                {
                    // The length limit is checked before the character check, so a 20-character
                    // code gets only the length message.
                    if (strAMCCode.Length > 15)
                    {
                        isValid = false;
                        lstOut.Add("AMC Code contains more than " + "15" + " characters.");
                    }
                    else if (!MFCommonMethods.ContainSpecialCharacters(strAMCCode, "N"))
                    {
                        isValid = false;
                        lstOut.Add("AMC Code contains invalid characters.");
                    }
                    else
                    {
                        // Single quotes are doubled because the value is placed inside a DataTable
                        // filter literal. For example, AB'C becomes sAMCCode='AB''C'.
                        string strMatchCondition = "sAMCCode='" + strAMCCode.Replace("'", "''") + "'";
                        // The AMC code must match at least one row of dtAMCMaster. The scheme
                        // codes are checked only for being numeric, and dtCompleteSchemeMaster is
                        // not read in this method.
                        DataRow[] drOutMatchingAMC = dtAMCMaster.Select(strMatchCondition);
                        if (drOutMatchingAMC == null || drOutMatchingAMC.Length == 0)
                        {
                            isValid = false;
                            lstOut.Add("AMC Code is Invalid");
                        }
                    }
                }

                if (string.IsNullOrEmpty(strSchemeCode))
                {
                    isValid = false;
                    lstOut.Add("Scheme Code is not provided");
                }
                else if (!string.IsNullOrEmpty(strSchemeCode) && !LORVETRO.GenericBL.GenericMethods.IsNumeric(strSchemeCode))
                {
                    isValid = false;
                    lstOut.Add("Scheme Code should be numeric");
                }


                // The transfer scheme is checked against the source scheme only after it passes
                // the numeric test.
                if (string.IsNullOrEmpty(strTransferSchemeCode))
                {
                    isValid = false;
                    lstOut.Add("Transfer Scheme Code is not provided");
                }
                else if (!string.IsNullOrEmpty(strTransferSchemeCode))
                {
                    if (!LORVETRO.GenericBL.GenericMethods.IsNumeric(strTransferSchemeCode))
                    {
                        isValid = false;
                        lstOut.Add("Transfer Scheme Code should be numeric");
                    }
                    else if (strSchemeCode == strTransferSchemeCode)
                    {
                        // The comparison is an exact string match on the two codes as sent.
                        isValid = false;
                        lstOut.Add("Scheme Code and Transfer Scheme Code should not be same");
                    }
                }


                // "P" is the only accepted transaction mode.
                if (string.IsNullOrEmpty(strTransMode))
                {
                    isValid = false;
                    lstOut.Add("Transaction mode is not provided");
                }
                else if (strTransMode != "P")
                {
                    isValid = false;
                    lstOut.Add("Transaction mode should be P");
                }


                // The folio is checked only for mode "P", so an invalid mode reports the mode
                // error without a folio error. The folio may be up to 16 characters and is tested
                // with IsNumericWithFwdSlash.
                if (strTransMode == "P")
                {
                    if (string.IsNullOrEmpty(strFolioNo))
                    {
                        isValid = false;
                        lstOut.Add("Folio Number is not provided");
                    }
                    else if (!string.IsNullOrEmpty(strFolioNo))
                    {
                        if (strFolioNo.Length > 16)
                        {
                            isValid = false;
                            lstOut.Add("Folio Number contains more than " + "16" + " characters.");
                        }
                        else if (!LORVETRO.GenericBL.GenericMethods.IsNumericWithFwdSlash(strFolioNo))
                        {
                            isValid = false;
                            lstOut.Add("Folio Number should be Numeric");
                        }

                    }
                }

                // The client reference number must be numeric and must fit in a 32-bit int. For
                // example, 2147483648 is one more than int.MaxValue and is rejected.
                if (string.IsNullOrEmpty(strClientReferenceNo))
                {
                    isValid = false;
                    lstOut.Add("Client Reference Number is not provided");
                }
                else if (!string.IsNullOrEmpty(strClientReferenceNo))
                {
                    if (!LORVETRO.GenericBL.GenericMethods.IsNumeric(strClientReferenceNo))
                    {
                        isValid = false;
                        lstOut.Add("Client Reference Number should be Numeric");
                    }
                    else if (Convert.ToInt64(strClientReferenceNo) > int.MaxValue || Convert.ToInt64(strClientReferenceNo) < int.MinValue)
                    {
                        // A numeric string too large even for Convert.ToInt64 throws instead of
                        // reaching this message, and the catch block reports it.
                        isValid = false;
                        lstOut.Add("Client Reference Number out of Value");
                    }
                }

                // Frequency is accepted as exactly one of the six uppercase letters listed;
                // lowercase letters are rejected.
                if (string.IsNullOrEmpty(strFrequency))
                {
                    isValid = false;
                    lstOut.Add("Frequency is not provided");
                }
                else if (strFrequency != "F" && strFrequency != "W" && strFrequency != "M" && strFrequency != "Q" && strFrequency != "H" && strFrequency != "A")
                {
                    isValid = false;
                    lstOut.Add("Frequency should be F or W or M or Q or H or A");
                }


                // The start value is a day-of-month number, checked as numeric first and then as 1
                // to 31 inclusive. For example, "0" and "32" fail and "15" passes.
                if (string.IsNullOrEmpty(strSTPStartDate))
                {
                    isValid = false;
                    lstOut.Add("SIP StarDate is not provided");
                }
                else if (!string.IsNullOrEmpty(strSTPStartDate))
                {
                    if (!LORVETRO.GenericBL.GenericMethods.IsNumeric(strSTPStartDate))
                    {
                        isValid = false;
                        lstOut.Add("SIP Start Date should be numeric");
                    }
                    else if ((Convert.ToInt32(strSTPStartDate) < 1 || Convert.ToInt32(strSTPStartDate) > 31))
                    {
                        isValid = false;
                        lstOut.Add("SIP Start Date should be between 1 to 31");
                    }

                }

                // The number of transfers must be numeric and no more than 999999. No lower limit
                // is checked here, so the result depends on what IsNumeric accepts.
                if (string.IsNullOrEmpty(strNoOfTransfers))
                {
                    isValid = false;
                    lstOut.Add("NO. Of Transfer is not provided");
                }
                else if (!LORVETRO.GenericBL.GenericMethods.IsNumeric(strNoOfTransfers))
                {
                    isValid = false;
                    lstOut.Add("NO. Of Transfer should be numeric");
                }
                else if (Convert.ToInt32(strNoOfTransfers) > 999999)
                {
                    isValid = false;
                    lstOut.Add("NO. Of Transfer not greater than " + "999999");
                }

                // The amount checks run in a fixed order and stop at the first failure: price
                // format, then at most 18 digits without counting the dot, then greater than zero,
                // then at most two decimal places.
                if (string.IsNullOrEmpty(strAmount))
                {
                    isValid = false;
                    lstOut.Add("Amount is not provided");
                }
                else
                {
                    if (!LORVETRO.GenericBL.GenericMethods.IsPrice(strAmount, false))
                    {
                        isValid = false;
                        lstOut.Add("Amount is not valid");
                    }
                    else if (!LORVETRO.GenericBL.GenericMethods.IsMaxDecimalNoWithOutDot(strAmount, 18))
                    {
                        isValid = false;
                        lstOut.Add("Amount contains more than " + "18" + " Digit.");
                    }
                    else if (Convert.ToDouble(strAmount) <= 0)
                    {
                        // A value such as "0" or "0.00" passes the format checks and fails here.
                        isValid = false;
                        lstOut.Add("Amount should be greater than 0");
                    }
                    else if (!LORVETRO.GenericBL.GenericMethods.IsDecimalDigits(Convert.ToDecimal(strAmount), 2))
                    {
                        // For example, "12.345" passes the earlier checks and fails here because
                        // it has three decimal places.
                        isValid = false;
                        lstOut.Add("Amount is valid upto 2 decimal");
                    }
                }

                // First Order Today accepts only "Y" or "N".
                if (string.IsNullOrEmpty(strFirstOrderToday))
                {
                    isValid = false;
                    lstOut.Add("First Order Today is not provided");
                }
                else if (strFirstOrderToday != "Y" && strFirstOrderToday != "N")
                {
                    isValid = false;
                    lstOut.Add("First Order Today should be Y or N");
                }

                // When the configured EUIN option is "NOFE", every EUIN check is skipped,
                // including the check on the declaration itself.
                if (MFConfigManager.MF_EUIN_OPTIONS != "NOFE")
                {
                    if (string.IsNullOrEmpty(strEuinDeclaration))
                    {
                        isValid = false;
                        lstOut.Add("EUIN Declaration is not provided");
                    }
                    else if (strEuinDeclaration != "Y" && strEuinDeclaration != "N")
                    {
                        isValid = false;
                        lstOut.Add("EUIN Declaration should be Y or N");
                    }

                    // With declaration "Y", an EUIN number of at most 10 characters is required. A
                    // declaration value other than Y or N gets only the declaration error, because
                    // neither branch below matches it.
                    if (strEuinDeclaration == "Y")
                    {
                        if (string.IsNullOrEmpty(strEuinNo))
                        {
                            isValid = false;
                            lstOut.Add("EUIN Number is not provided");
                        }
                        else if (strEuinNo.Length > 10)
                        {
                            isValid = false;
                            lstOut.Add("EUIN Number contains more than " + "10" + " characters.");
                        }
                    }
                    else if (strEuinDeclaration == "N" && !string.IsNullOrEmpty(strEuinNo))
                    {
                        // With declaration "N", any non-empty EUIN number is an error.
                        isValid = false;
                        lstOut.Add("EUIN Number should be blank if EUIN Declaration is N");
                    }
                }

                // Remarks are optional, and only their length is limited, to 100 characters.
                if (!string.IsNullOrEmpty(strRemarks) && strRemarks.Length > 100)
                {
                    isValid = false;
                    lstOut.Add("Remarks contains more than " + "100" + " characters.");
                }
            }
            catch (Exception ex)
            {
                // A caught exception adds a single generic message to any messages already
                // gathered, and the full exception text is written to the error log.
                isValid = false;
                lstOut.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFSTPOrderValidation", ex.ToString());
            }

            // Callers get a list of messages, and an empty list means no check failed. isValid is
            // only ever set to false in this method, never back to true.
            return lstOut;
        }
        #endregion
    }
}
