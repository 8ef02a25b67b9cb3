/*
 * Validates an SIP order request held in a dynamic payload and gathers every problem it finds as a
 * readable message, instead of stopping at the first one. Field values are read as strings from
 * queryParameters and its Request member. The result list starts from MFBasicDataValidation's
 * reasons for the session and user fields, and each order field's check then appends to it in
 * turn. AMC and scheme codes are looked up in the two master DataTables passed in. Each failure
 * sets the shared isValid member to false, and nothing here sets it back to true; an invalid
 * exchange code returns early, and any exception is logged and reported as a single generic
 * reason.
 */
using LORVETRO.GenericBL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;

namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        /// <summary>
        /// dtAMCMaster must have an sAMCCode column and dtCompleteSchemeMaster must have sAMCCode,
        /// nSchemeCode and nExchangeCode columns, because the Select filters below name them; a
        /// missing column makes Select throw, which the catch turns into the generic error reason.
        /// </summary>
        public List<string> MFSIPOrderValidation(dynamic queryParameters, DataTable dtCompleteSchemeMaster, DataTable dtAMCMaster)
        {
            // Every request value is kept as a string, so each check must first test
            // string.IsNullOrEmpty and then parse the value itself where a number is needed.
            string strMandateType = string.Empty;
            string AMC_Code = string.Empty;
            string schemeCode = string.Empty;
            string Transaction_Mode = string.Empty;
            string exchangeCode = string.Empty;
            string Folio_No = string.Empty;
            string ClientRefNo = string.Empty;
            string MandateID = string.Empty;
            string Frequency = string.Empty;
            string SIP_Start_Date = string.Empty;
            string NoOfInstallment = string.Empty;
            string EUINDecl = string.Empty;
            string EUINNo = string.Empty;
            string Amount = string.Empty;
            string Remarks = string.Empty;
            string FirstOrderToday = string.Empty;

            List<string> lstReasons = new List<string>();
            try
            {
                // The session and user values go into instance members rather than locals, so they
                // stay on the object after this call and feed MFBasicDataValidation below; reading
                // a member the dynamic payload lacks throws at run time and ends in the catch.
                strJSessionId = Convert.ToString(queryParameters.strOCToken);
                strUserID = Convert.ToString(queryParameters.strUserId);
                strGroupID = Convert.ToString(queryParameters.strGroupId);
                strUCCClientId = Convert.ToString(queryParameters.strUCCUserId);
                strUCCGroupId = Convert.ToString(queryParameters.strUCCGroupId);
                strProductCode = Convert.ToString(queryParameters.strProductCode);
                strMandateType = Convert.ToString(queryParameters.Request.MandateType);
                exchangeCode = Convert.ToString(queryParameters.Request.ExchangeCode);
                AMC_Code = Convert.ToString(queryParameters.Request.AMCCode);
                schemeCode = Convert.ToString(queryParameters.Request.SchemeCode);
                Transaction_Mode = Convert.ToString(queryParameters.Request.TransactionMode);
                Folio_No = Convert.ToString(queryParameters.Request.FolioNumber);
                ClientRefNo = Convert.ToString(queryParameters.Request.ClientRefNo);
                MandateID = Convert.ToString(queryParameters.Request.MandateID);
                Frequency = Convert.ToString(queryParameters.Request.Frequency);
                SIP_Start_Date = Convert.ToString(queryParameters.Request.SIPStartDate);
                NoOfInstallment = Convert.ToString(queryParameters.Request.NOOfInstallment);
                Amount = Convert.ToString(queryParameters.Request.Amount);
                FirstOrderToday = Convert.ToString(queryParameters.Request.FirstOrderToday);
                EUINDecl = Convert.ToString(queryParameters.Request.EUINDecl);
                EUINNo = Convert.ToString(queryParameters.Request.EUINNo);
                Remarks = Convert.ToString(queryParameters.Request.Remarks);

                // The list is replaced by the one MFBasicDataValidation returns, so its reasons
                // come first and every later check appends to that same list.
                lstReasons = MFBasicDataValidation(strJSessionId, strJKey, strUserID, strGroupID, strUCCClientId, strUCCGroupId, strProductCode);

                //validation of mandatetype
                if (string.IsNullOrEmpty(strMandateType))
                {
                    isValid = false;
                    lstReasons.Add("Mandate type is not provided");
                }
                else if (strMandateType != "N")
                {
                    // Only the exact value "N" is accepted; a lower-case "n" or any other letter
                    // is rejected here.
                    isValid = false;
                    lstReasons.Add("Mandate type should be N");
                }

                //Exchange code is mandatory
                if (string.IsNullOrEmpty(exchangeCode))
                {
                    isValid = false;
                    lstReasons.Add("Exchange Code is not provided");
                }
                else if (exchangeCode != "1" && exchangeCode != "2" && exchangeCode != "3")
                {
                    isValid = false;
                    lstReasons.Add("Exchange Code should be 1 or 2 or 3");

                    // This early return is the only place where later fields are left unchecked,
                    // so the caller receives only the reasons found so far; exchange codes that
                    // pass are later converted with Convert.ToInt32 for the scheme filter.
                    return lstReasons;
                }

                //AMC Code is mandatory
                if (string.IsNullOrEmpty(AMC_Code))
                {
                    isValid = false;
                    lstReasons.Add("AMC Code is not provided");
                }
                else if (!string.IsNullOrEmpty(AMC_Code))
                {
                    // Length is checked before characters, so an over-long code gets only the
                    // length message and is never looked up in the master table.
                    if (AMC_Code.Length > 15)
                    {
                        isValid = false;
                        lstReasons.Add("AMC Code contains more than " + "15" + " characters.");
                    }
                    else if (!MFCommonMethods.ContainSpecialCharacters(AMC_Code, "N"))
                    {
                        // A false result from MFCommonMethods.ContainSpecialCharacters with the
                        // "N" argument counts as invalid characters.
                        isValid = false;
                        lstReasons.Add("AMC Code contains invalid characters.");
                    }
                    else
                    {
                        // The code is placed directly into a DataTable.Select expression; for
                        // example, AMC code ABC yields the filter sAMCCode='ABC', and the code is
                        // valid only if at least one master row matches.
                        String filter = "sAMCCode='" + AMC_Code + "'";

                        DataRow[] dr = dtAMCMaster.Select(filter);

                        if (dr == null || dr.Length == 0)
                        {
                            isValid = false;
                            lstReasons.Add("AMC Code is Invalid");
                        }
                    }
                }

                //Scheme Code is mandatory
                if (string.IsNullOrEmpty(schemeCode))
                {
                    isValid = false;
                    lstReasons.Add("Scheme Code is not provided");
                }
                else if (!string.IsNullOrEmpty(schemeCode))
                {
                    if (!GenericMethods.IsNumeric(schemeCode))
                    {
                        isValid = false;
                        lstReasons.Add("Scheme Code should be numeric");
                    }
                    else
                    {
                        // The scheme must match the AMC code, scheme code and exchange code
                        // together. For example, AMC ABC, scheme "0123" and exchange "1" give
                        // sAMCCode='ABC' and nSchemeCode=123 and nExchangeCode = 1, so leading
                        // zeros are dropped by the Int64 conversion. This lookup runs even when
                        // the AMC check above failed.
                        string filter = "sAMCCode='" + AMC_Code + "' and nSchemeCode=" + Convert.ToInt64(schemeCode) + " and nExchangeCode = " + Convert.ToInt32(exchangeCode);
                        var ddr = dtCompleteSchemeMaster.Select(filter);

                        if (ddr.Length == 0)
                        {
                            isValid = false;
                            lstReasons.Add("Scheme Code is invalid");
                        }
                    }
                }


                //Transaction mode should be 'P' or 'D'
                if (string.IsNullOrEmpty(Transaction_Mode))
                {
                    isValid = false;
                    lstReasons.Add("Transaction mode is not provided");
                }
                else if (Transaction_Mode != "P" && Transaction_Mode != "D")
                {
                    isValid = false;
                    lstReasons.Add("Transaction mode should be D or P");
                }

                // Folio rules depend on the mode, so a mode that is missing or not P or D skips
                // the folio checks entirely.
                if (Transaction_Mode == "P")
                {
                    // For mode P the folio number is optional, but when given it must be at most
                    // 16 characters and pass GenericMethods.IsNumericWithFwdSlash.
                    if (!string.IsNullOrEmpty(Folio_No))
                    {
                        if (Folio_No.Length > 16)
                        {
                            isValid = false;
                            lstReasons.Add("Folio Number contains more than " + "16" + " characters.");
                        }
                        else if (!GenericMethods.IsNumericWithFwdSlash(Folio_No))
                        {
                            isValid = false;
                            lstReasons.Add("Folio Number should be Numeric");
                        }
                    }
                }
                else if (Transaction_Mode == "D")
                {
                    // For mode D any non-empty folio number is rejected.
                    if (!string.IsNullOrEmpty(Folio_No))
                    {
                        isValid = false;
                        lstReasons.Add("Folio Number should be blank if Transaction mode is D");
                    }
                }

                //clientrefno is mandatory
                if (string.IsNullOrEmpty(ClientRefNo))
                {
                    isValid = false;
                    lstReasons.Add("Client Reference Number is not provided");
                }
                else if (!string.IsNullOrEmpty(ClientRefNo))
                {
                    if (!GenericMethods.IsNumeric(ClientRefNo))
                    {
                        isValid = false;
                        lstReasons.Add("Client Reference Number should be Numeric");
                    }
                    else if (Convert.ToInt64(ClientRefNo) > 2147483647 || Convert.ToInt64(ClientRefNo) < -2147483648)
                    {
                        isValid = false;
                        lstReasons.Add("Client Reference Number out of Value");
                    }
                }

                //validation of MandateID
                // Mandate ID is mandatory
                if (string.IsNullOrEmpty(MandateID))
                {
                    isValid = false;
                    lstReasons.Add("Mandate ID is not provided");
                }
                else if (!string.IsNullOrEmpty(MandateID))
                {
                    // Length is checked first, so an ID longer than 25 characters gets no format
                    // check.
                    if (MandateID.Length > 25)
                    {
                        isValid = false;
                        lstReasons.Add("Mandate ID contains more than " + "25" + " characters.");
                    }
                    else if (strMandateType == "I")
                    {
                        if (!GenericMethods.IsAlphaAndNumeric(MandateID))
                        {
                            isValid = false;
                            lstReasons.Add("Mandate ID should be Alpha numeric in case of Sub Transaction Type is" + strMandateType);
                        }
                    }
                    else if (strMandateType == "X" || strMandateType == "E" || strMandateType == "N")
                    {
                        // For types X, E and N the ID must be numeric; any other mandate type gets
                        // no format check on the ID.
                        if (!GenericMethods.IsNumeric(MandateID))
                        {
                            isValid = false;
                            lstReasons.Add("Mandate ID should be numeric in case of Sub Transaction Type is" + strMandateType);
                        }
                    }
                }


                //Frequency
                if (string.IsNullOrEmpty(Frequency))
                {
                    isValid = false;
                    lstReasons.Add("Frequency is not provided");
                }
                else if (Frequency != "F" && Frequency != "W" && Frequency != "M" && Frequency != "Q" && Frequency != "H" && Frequency != "A")
                {
                    // Only the six upper-case single letters listed are accepted.
                    isValid = false;
                    lstReasons.Add("Frequency should be F or W " + "or M or Q or H or A");
                }

                //SIP Start date
                if (string.IsNullOrEmpty(SIP_Start_Date))
                {
                    isValid = false;
                    lstReasons.Add("SIP StarDate is not provided");
                }
                else if (!string.IsNullOrEmpty(SIP_Start_Date))
                {
                    // The start date is a day of the month; for example, "0" and "32" fail the
                    // range check, "15" passes, and a non-numeric value never reaches the
                    // Convert.ToInt32 calls.
                    if (!GenericMethods.IsNumeric(SIP_Start_Date))
                    {
                        isValid = false;
                        lstReasons.Add("SIP Start Date should be numeric");
                    }
                    else
                    {
                        if (Convert.ToInt32(SIP_Start_Date) < 1 || Convert.ToInt32(SIP_Start_Date) > 31)
                        {
                            isValid = false;
                            lstReasons.Add("SIP Start Date should be between 1 to 31");
                        }
                    }
                }


                // Only presence, numeric form and an upper limit of 999999 are checked here for
                // the installment count.
                if (string.IsNullOrEmpty(NoOfInstallment))
                {
                    isValid = false;
                    lstReasons.Add("NO. Of Installment is not provided");
                }
                else if (!GenericMethods.IsNumeric(NoOfInstallment))
                {
                    isValid = false;
                    lstReasons.Add("NO. Of Installment should be numeric");
                }
                else if (Convert.ToInt32(NoOfInstallment) > 999999)
                {
                    isValid = false;
                    lstReasons.Add("NO. Of Installment not greater than " + "999999");
                }

                //amount validation
                if (string.IsNullOrEmpty(Amount))
                {
                    isValid = false;
                    lstReasons.Add("Amount is not provided");
                }
                else if (!string.IsNullOrEmpty(Amount))
                {
                    if (!GenericMethods.IsPrice(Amount, false))
                    {
                        isValid = false;
                        lstReasons.Add("Amount is not valid");
                    }
                    else if (!GenericMethods.IsMaxDecimalNoWithOutDot(Amount, 18))
                    {
                        // IsMaxDecimalNoWithOutDot is called with a limit of 18, and a false
                        // result is reported as more than 18 digits.
                        isValid = false;
                        lstReasons.Add("Amount contains more than " + "18" + " Digit.");
                    }
                    else if (Convert.ToDouble(Amount) <= 0)
                    {
                        isValid = false;
                        lstReasons.Add("Amount should be greater than 0");
                    }
                    else if (!GenericMethods.IsDecimalDigits(Convert.ToDecimal(Amount), 2))
                    {
                        isValid = false;
                        lstReasons.Add("Amount is valid upto 2 decimal");
                    }
                }

                //First_Order_Today
                if (string.IsNullOrEmpty(FirstOrderToday))
                {
                    // Only "Y" or "N" is accepted for this flag.
                    isValid = false;
                    lstReasons.Add("First Order Today is not provided");
                }
                else if (FirstOrderToday != "Y" && FirstOrderToday != "N")
                {
                    isValid = false;
                    lstReasons.Add("First Order Today should be Y or N");
                }

                // EUIN Details
                if (MFConfigManager.MF_EUIN_OPTIONS != "NOFE")
                {
                    // EUIN_DECLARATION
                    if (string.IsNullOrEmpty(EUINDecl))
                    {
                        // The EUIN checks run only when MFConfigManager.MF_EUIN_OPTIONS is not
                        // "NOFE"; under that setting neither EUINDecl nor EUINNo is examined at
                        // all.
                        isValid = false;
                        lstReasons.Add("EUIN Declaration is not provided");
                    }
                    else if (EUINDecl != "Y" && EUINDecl != "N")
                    {
                        isValid = false;
                        lstReasons.Add("EUIN Declaration should be Y or N");
                    }

                    //EUIN_Number
                    if (EUINDecl == "Y")
                    {
                        // With declaration Y, an EUIN number of up to 10 characters is required.
                        if (string.IsNullOrEmpty(EUINNo))
                        {
                            isValid = false;
                            lstReasons.Add("EUIN Number is not provided");
                        }
                        else if (EUINNo.Length > 10)
                        {
                            isValid = false;
                            lstReasons.Add("EUIN Number contains more than " + "10" + " characters.");
                        }
                    }
                    else if (EUINDecl == "N" && !string.IsNullOrEmpty(EUINNo))
                    {
                        // With declaration N the EUIN number must be blank; a missing or invalid
                        // declaration leaves the number unchecked, apart from the declaration
                        // reason already added.
                        isValid = false;
                        lstReasons.Add("EUIN Number should be blank if EUIN Declaration is Y");
                    }
                }

                //Remarks
                if (!string.IsNullOrEmpty(Remarks))
                {
                    // Remarks are optional and limited to 100 characters.
                    if (Remarks.Length > 100)
                    {
                        isValid = false;
                        lstReasons.Add("Remarks contains more than " + "100" + " characters.");
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception, such as a failed conversion, a dynamic binding error or a bad
                // Select filter, adds one generic reason after those already gathered, writes the
                // full exception to the log and returns normally without rethrowing. If the
                // exception is thrown before MFBasicDataValidation returns, the list holds only
                // this reason.
                isValid = false;
                lstReasons.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFSIPOrderValidation", exc.ToString());
            }

            // The list is empty only when MFBasicDataValidation returned no reasons and every
            // check above passed; callers should read the list rather than isValid, which this
            // method never resets to true.
            return lstReasons;
        }
    }
}
