/*
 * Checks one mutual fund scheme row against length, format, Y/N and lookup rules, and reports
 * every broken rule rather than stopping at the first. The row's values are held in the class's
 * string fields. ValidateSchemeDetails empties the shared sbRowDetails builder, appends one "\r\n
 * - " line for each failure, and returns false if any rule failed, so a caller reads sbRowDetails
 * after the call to get the row's error text. Lookups use the master lists passed in and the
 * settlement-day, lock-in and rating tables from MFCommonMethods; most message text comes from
 * MsgManager by code. Some blank time fields are filled with defaults as a side effect, and a
 * local checkDate flag links the launch, end, NFO and FMP date checks.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using LORVETRO.UserBL;
using LORVETRO.GenericBL;


namespace LORVETRO.MutualFundBL
{
    public partial class SchemeMaster
    {
        /// <summary>
        /// Most inputs come from instance fields, not parameters. Every field read here with
        /// Length, Trim or ToUpper must be non-null, as must strAMC, and strAMCAMCCode must be
        /// non-null whenever the non-DEFAULT comparison runs. The four lists hold the accepted AMC,
        /// plan, option and sub-option codes. No rule returns early, so one call collects every
        /// problem in the row.
        /// </summary>
        private bool ValidateSchemeDetails(string strAMCAMCCode, string strAMC, System.Collections.Generic.List<string> lstAMCMaster, System.Collections.Generic.List<string> lstPlanMaster, System.Collections.Generic.List<string> lstOptionMaster, System.Collections.Generic.List<string> lstSubOptionMaster)
        {
            // isValid only ever moves from true to false and is never set back, so any single
            // failed rule makes the whole row invalid.
            bool isValid = true;
            // The builder is created on first use and then emptied on every call. Messages from
            // the previous row therefore never carry over, and a caller must read the old text
            // before validating the next row.
            if (sbRowDetails == null)
            {
                sbRowDetails = new System.Text.StringBuilder();
            }

            sbRowDetails.Remove(0, sbRowDetails.Length);
            string msg = string.Empty;

            if (strAMCCode == "DEFAULT")
            {
                msg = MsgManager.GetMsgCodeValue("WAMF281");
            }
            else
            {
                msg = MsgManager.GetMsgCodeValue("WAMF282");
            }

            // The AMC code list lookup and the AMC scheme code checks run only in DEFAULT mode.
            // Other modes instead get the match against strAMCAMCCode further down. Trim lets a
            // padded "DEFAULT" still select this branch.
            if (strAMC.Trim() == "DEFAULT")
            {
                // A non-empty result from ValdiateAMCCode is appended exactly as returned, without
                // the "\r\n - " prefix. In that case the list lookup in the else branch is
                // skipped, so only one AMC code message is added.
                string TestAMCCodemsg = AMCMaster.ValdiateAMCCode(strAMCCode);
                if (TestAMCCodemsg.Length != 0)
                {
                    sbRowDetails.Append(TestAMCCodemsg);
                    isValid = false;
                }
                else if (!lstAMCMaster.Contains(strAMCCode))
                {
                    // Reached only when ValdiateAMCCode returned an empty string. The lookup uses
                    // strAMCCode as entered, with no ToUpper, so its case must match the entries
                    // in lstAMCMaster exactly.
                    isValid = false;
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF294"));
                }

                // The AMC scheme code is required in DEFAULT mode and limited to 5 characters. For
                // example "ABCDE" passes, while "ABCDEF" (6 characters) adds WAMF273.
                if (string.IsNullOrEmpty(strAMCSchemeCode))
                {
                    isValid = false;
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF272"));
                }
                else if (strAMCSchemeCode.Length > 5)
                {
                    isValid = false;
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF273"));
                }
            }

            // The scheme name is required in every mode and may be at most 200 characters; an
            // empty or null value adds WAMF278.
            if (string.IsNullOrEmpty(strSchemeName))
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF278"));
            }
            else if (strSchemeName.Length > 200)
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF279"));
            }

            // For any AMC other than DEFAULT, a non-empty AMC code must equal strAMCAMCCode,
            // ignoring case. "abc" matches "ABC" because both sides are uppercased; an empty code
            // skips this rule entirely.
            if (strAMCCode.Length > 0 && strAMC != "DEFAULT" && strAMCCode.ToUpper() != strAMCAMCCode.ToUpper())
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF280"));
            }

            string strValidateMsg = string.Empty;

            // Unit face value is optional. Money amounts in this method are passed to
            // ValidateAmountUnits with 11, 2, false, and unit counts further down use 9, 4, false.
            // A result that is blank after Trim counts as acceptance; any other text is the
            // message, appended as it stands.
            if (strUnitFaceValue.Length > 0)
            {
                strValidateMsg = MFCommonMethods.ValidateAmountUnits(strUnitFaceValue, "Unit Face Value", 11, 2, false);
                if (strValidateMsg.Trim().Length != 0)
                {
                    sbRowDetails.Append("\r\n - " + strValidateMsg);
                    isValid = false;
                }
            }

            // Business day is free text that is only length-checked. Any value up to 255
            // characters passes, including an empty one.
            if (strBusinessDay.Length != 0 && strBusinessDay.Length > 255)
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF305"));
            }

            // The plan code is required. It is uppercased before the lookup, so a typed "gr"
            // matches only if lstPlanMaster holds "GR"; the list must store codes in upper case
            // for any match.
            if (strPlanCode.Length == 0)
            {
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF306"));
                isValid = false;
            }
            else if (!lstPlanMaster.Contains(strPlanCode.ToUpper()))
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF295"));
            }

            // The option code follows the same rule as the plan code: WAMF307 when empty, and an
            // uppercased lookup in lstOptionMaster that adds WAMF296 on a miss.
            if (strOptionCode.Length == 0)
            {
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF307"));
                isValid = false;
            }
            else if (!lstOptionMaster.Contains(strOptionCode.ToUpper()))
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF296"));
            }

            // The sub-option code is required but looked up exactly as entered, with no ToUpper,
            // so here the case of the input must match the list entry.
            if (strSubOptionCode.Length == 0)
            {
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF308"));
                isValid = false;
            }
            else if (!lstSubOptionMaster.Contains(strSubOptionCode))
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF297"));
            }

            // The dividend declare date is checked only for length (at most 100 characters) and is
            // never parsed as a date.
            if (strDividendDeclareDate.Length != 0 && strDividendDeclareDate.Length > 100)
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF311"));
            }

            // checkDate starts true and is cleared by any failed launch, end or NFO date or time
            // check. It gates the combined date-time parses, the end-after-launch rule, the NFO
            // comparison and, later, the FMP maturity comparison, so none of them runs on a value
            // that did not parse.
            bool checkDate = true;

            // The launch date is required and must pass IsValidDateFormat for dd/MM/yyyy with '/'
            // as separator. Either failure clears checkDate.
            if (strLaunchDate.Length == 0)
            {
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF345"));
                isValid = false; checkDate = false;
            }
            else if (!MFCommonMethods.IsValidDateFormat(strLaunchDate, "dd/MM/yyyy", '/'))
            {
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF312"));
                isValid = false; checkDate = false;
            }

            // A blank launch time is set to "09:00" and written back to the field. A given time
            // only has to pass DateTime.TryParse under the current culture. The message asks for
            // HH:mm, but the check accepts any text that TryParse can read.
            if (strLaunchTime.Length == 0)
            {
                strLaunchTime = "09:00";
            }
            else
            {
                // The Now value is only an initial assignment that TryParse overwrites; only the
                // success result is used.
                DateTime tempTime = System.DateTime.Now;
                if (DateTime.TryParse(strLaunchTime, out tempTime) == false)
                {
                    sbRowDetails.Append("\r\n - " + "Please Enter Start Time in HH:mm format");
                    isValid = false; checkDate = false;
                }
            }
            // The end date follows the same rules as the launch date. WAMF429 is added when it is
            // empty and WAMF314 when the format is wrong; both clear checkDate.
            if (strEndDate.Length == 0)
            {
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF429"));
                isValid = false; checkDate = false;
            }
            else if (!MFCommonMethods.IsValidDateFormat(strEndDate, "dd/MM/yyyy", '/'))
            {
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF314"));
                isValid = false; checkDate = false;
            }
            // A blank end time defaults to "15:00". With both times left blank, a row whose launch
            // and end fall on the same day still satisfies the end-after-launch rule, because
            // 09:00 is earlier than 15:00.
            if (strEndTime.Length == 0)
            {
                strEndTime = "15:00";
            }
            else
            {
                DateTime tempTime = System.DateTime.Now;
                if (DateTime.TryParse(strEndTime, out tempTime) == false)
                {
                    sbRowDetails.Append("\r\n - " + "Please Enter End Time in HH:mm format");
                    isValid = false; checkDate = false;
                }
            }

            // Both values start as Now so they are definitely assigned. They are only compared
            // while checkDate is still true, which means the TryParse calls below have filled
            // them.
            DateTime dtLaunchDate = System.DateTime.Now;
            DateTime dtEndDate = System.DateTime.Now;

            // The dates are converted from dd/MM/yyyy before they are parsed, and
            // each is joined to its time with a space. The result is read with the current
            // culture, so the text from ConvertToNormalDate must suit the server culture.
            if (checkDate == true)
            {
                // If the joined date and time fail to parse, the message names the time even when
                // the date text is the cause. checkDate is cleared so the ordering rule is
                // skipped.
                if (!DateTime.TryParse(MFCommonMethods.ConvertToNormalDate(strLaunchDate) + ' ' + strLaunchTime, out dtLaunchDate))
                {
                    sbRowDetails.Append("\r\n - " + "Please Enter Start Time in HH:mm format");
                    isValid = false; checkDate = false;
                }
                if (!DateTime.TryParse(MFCommonMethods.ConvertToNormalDate(strEndDate) + ' ' + strEndTime, out dtEndDate))
                {
                    sbRowDetails.Append("\r\n - " + "Please Enter End Time in HH:mm format");
                    isValid = false; checkDate = false;
                }
            }

            // CompareTo returns 0 for equal values, so "< 1" rejects an end that equals the launch
            // as well as an earlier one. Launch and end on the same date, both at 15:00, give 0
            // and add WAMF347. checkDate being true already implies a non-empty end date.
            if (checkDate == true && strEndDate.Length != 0 && dtEndDate.CompareTo(dtLaunchDate) < 1)
            {
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF347"));
                isValid = false;
            }

            // NFO may be blank. Otherwise it must be exactly "Y" or "N", case-sensitive. Only "Y"
            // turns on the execution date and time rules below.
            if (strNFO.Length > 0 && strNFO != "Y" && strNFO != "N")
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF441"));
            }

            if (strNFO == "Y")
            {                
                // A blank NFO execution time is set to "09:00" and stored back, the same way as
                // the launch time.
                if (strNFOExecTime.Length == 0)
                {
                    strNFOExecTime = "09:00";
                }
                else
                {
                    // A bad NFO time clears the shared checkDate. This also stops the NFO date
                    // comparison and the later FMP maturity comparison from running.
                    DateTime tempTime = System.DateTime.Now;
                    if (DateTime.TryParse(strNFOExecTime, out tempTime) == false)
                    {
                        sbRowDetails.Append("\r\n - " + "Please Enter NFO Execution Time in HH:mm format");
                        isValid = false; checkDate = false;
                    }
                }

                // When NFO is "Y", the execution date is required and must be in dd/MM/yyyy
                // format.
                if (strNFOExecDate.Length == 0)
                {
                    sbRowDetails.Append("\r\n - " + "NFO Execution Date cannot be blank");
                    isValid = false; checkDate = false;
                }
                else
                {
                    if (!MFCommonMethods.IsValidDateFormat(strNFOExecDate, "dd/MM/yyyy", '/'))
                    {
                        sbRowDetails.Append("\r\n - Please enter valid NFO Execution Date in DD/MM/YYYY format");
                        isValid = false; checkDate = false;
                    }

                    // checkDate can only be true here if the launch, end, NFO time and NFO date
                    // checks all passed, so dtEndDate holds the parsed end date and time used in
                    // the comparison below.
                    if (checkDate == true && strNFOExecDate.Length != 0)
                    {
                        DateTime dtNFOExecDate;
                        if (!DateTime.TryParse(MFCommonMethods.ConvertToNormalDate(strNFOExecDate) + ' ' + strNFOExecTime, out dtNFOExecDate))
                        {
                            sbRowDetails.Append("\r\n - " + "Please Enter NFO Execution Time in HH:mm format");
                            isValid = false; checkDate = false;
                        }

                        // The NFO execution must fall strictly after the end date and time. An
                        // execution on the end date at 15:00, against a defaulted end time of
                        // 15:00, gives CompareTo 0 and fails.
                        if (checkDate == true && dtNFOExecDate.CompareTo(dtEndDate) < 1)
                        {
                            isValid = false;
                            sbRowDetails.Append("\r\n - Please enter NFO Execution Date greater than End Date");
                        }
                    }
                }
            }
           

            // The six operation flags are mandatory and case-sensitive: only "Y" or "N" pass, so
            // blank, "y" or "Yes" each add a message. Each flag also decides whether its section
            // below runs, and any value other than "Y" skips it.
            if (strPurchaseAllowed != "Y" && strPurchaseAllowed != "N")
            {
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF343"));
                isValid = false;
            }
            if (strRedeemAllowed != "Y" && strRedeemAllowed != "N")
            {
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF344"));
                isValid = false;
            }
            if (strSIPAllowed != "Y" && strSIPAllowed != "N")
            {
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF346"));
                isValid = false;
            }
            if (strSTPAllowed != "Y" && strSTPAllowed != "N")
            {
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF349"));
                isValid = false;
            }
            if (strSWPAllowed != "Y" && strSWPAllowed != "N")
            {
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF348"));
                isValid = false;
            }
            if (strSwitchAllowed != "Y" && strSwitchAllowed != "N")
            {
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF350"));
                isValid = false;
            }

            // Purchase rules run only when purchase is allowed. A blank cut-off is set to "15:00"
            // and stored. A given value is checked for length and then parsed, so one value can
            // add both WAMF317 and the format message.
            if (strPurchaseAllowed == "Y")
            {
                if (strPurchaseCutOffTime.Length == 0)
                {
                    strPurchaseCutOffTime = "15:00";
                }
                else
                {
                    if (strPurchaseCutOffTime.Length > 50)
                    {
                        sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF317"));
                        isValid = false;
                    }

                    DateTime tempTime = System.DateTime.Now;
                    if (DateTime.TryParse(strPurchaseCutOffTime, out tempTime) == false)
                    {
                        sbRowDetails.Append("\r\n - " + "Please Enter Purchase Cut Off Time in HH:mm format");
                        isValid = false;
                    }
                }

                // The four purchase amounts are passed to ValidateAmountUnits even when blank.
                // Whether an empty amount is accepted depends only on what that helper returns.
                strValidateMsg = MFCommonMethods.ValidateAmountUnits(strMinPurchaseAmountForNewInvestors, "Minimum Purchase Amount For New Investors", 11, 2, false);
                if (strValidateMsg.Trim().Length != 0)
                {
                    sbRowDetails.Append("\r\n - " + strValidateMsg);
                    isValid = false;
                }

                strValidateMsg = MFCommonMethods.ValidateAmountUnits(strPurchaseMultiplesAmountForNewInvestors, "Purchase Multiples Amount For New Investors", 11, 2, false);
                if (strValidateMsg.Trim().Length != 0)
                {
                    sbRowDetails.Append("\r\n - " + strValidateMsg);
                    isValid = false;
                }

                strValidateMsg = MFCommonMethods.ValidateAmountUnits(strAddInInvestmentAmountForExistingInvestors, "Add In Investment Amount For Existing Investors", 11, 2, false);
                if (strValidateMsg.Trim().Length != 0)
                {
                    sbRowDetails.Append("\r\n - " + strValidateMsg);
                    isValid = false;
                }

                strValidateMsg = MFCommonMethods.ValidateAmountUnits(strAdditionAllInvestmentMultiplesForExistingInvestors, "Add In investment Multiples For Existing Investors", 11, 2, false);
                if (strValidateMsg.Trim().Length != 0)
                {
                    sbRowDetails.Append("\r\n - " + strValidateMsg);
                    isValid = false;
                }
            }

            // Loads may be up to 50 characters and load instructions up to 255. Only lengths are
            // checked, and empty values pass.
            if (strEntryLoad.Length != 0 && strEntryLoad.Length > 50)
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF318"));
            }

            if (strEntryLoadInstruction.Length != 0 && strEntryLoadInstruction.Length > 255)
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF319"));
            }

            if (strExitLoad.Length != 0 && strExitLoad.Length > 50)
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF320"));
            }

            if (strExitLoadInstruction.Length != 0 && strExitLoadInstruction.Length > 255)
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF321"));
            }

            // Redemption rules run only when redemption is allowed. Unlike purchase, the parse
            // here runs after the default is set, so the "15:00" default itself goes through
            // TryParse. A cut-off over 50 characters can add both WAMF323 and the format message.
            if (strRedeemAllowed == "Y")
            {
                if (strRedeemCutOffTime.Length == 0)
                {
                    strRedeemCutOffTime = "15:00";
                }
                else if (strRedeemCutOffTime.Length > 50)
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF323"));
                    isValid = false;
                }

                DateTime tempTime = System.DateTime.Now;
                if (DateTime.TryParse(strRedeemCutOffTime, out tempTime) == false)
                {
                    sbRowDetails.Append("\r\n - " + "Please Enter Redeem Cut Off Time in HH:mm format");
                    isValid = false;
                }

                // Minimum redemption settlement days is required, must pass IsInteger, and must
                // then exist in the settlement-day table. The else-if chain stops at the first
                // failure, so at most one of WAMF435, WAMF436 and WAMF437 is added.
                if (strMinRedSettlementDays.Length == 0)
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF435"));
                    isValid = false;
                }
                else if (!MFCommonMethods.IsInteger(strMinRedSettlementDays))
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF436"));
                    isValid = false;
                }
                else
                {
                    DataTable dt = MFCommonMethods.GetSettlementDays();
                    // DataTable.Select applies this filter to the SettlementValue column with the
                    // entered text quoted. An empty result means the value is not one of the
                    // listed settlement options.
                    string strwhere = "SettlementValue='" + strMinRedSettlementDays + "'";
                    DataRow[] dr = dt.Select(strwhere);

                    if (dr == null || dr.Length==0)
                    {
                        sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF437"));
                        isValid = false;                       
                    }
                }

                // The three redemption amounts are checked with 11, 2. The three unit counts that
                // follow use 9, 4, the same pair used for unit values everywhere in this method.
                strValidateMsg = MFCommonMethods.ValidateAmountUnits(strMinRedeemAmount, "Min Redemption Amount", 11, 2, false);
                if (strValidateMsg.Trim().Length != 0)
                {
                    sbRowDetails.Append("\r\n - " + strValidateMsg);
                    isValid = false;
                }

                strValidateMsg = MFCommonMethods.ValidateAmountUnits(strRedeemMultiplesAmount, "Redemption Multiples Amount", 11, 2, false);
                if (strValidateMsg.Trim().Length != 0)
                {
                    sbRowDetails.Append("\r\n - " + strValidateMsg);
                    isValid = false;
                }

                strValidateMsg = MFCommonMethods.ValidateAmountUnits(strMinBalanceAmount, "Min Balance Amount", 11, 2, false);
                if (strValidateMsg.Trim().Length != 0)
                {
                    sbRowDetails.Append("\r\n - " + strValidateMsg);
                    isValid = false;
                }

                strValidateMsg = MFCommonMethods.ValidateAmountUnits(strMinRedeemUnits, "Min Redemption Units", 9, 4, false);
                if (strValidateMsg.Trim().Length != 0)
                {
                    sbRowDetails.Append("\r\n - " + strValidateMsg);
                    isValid = false;
                }

                strValidateMsg = MFCommonMethods.ValidateAmountUnits(strRedeemMultiplesUnits, "Redemption Multiples Units", 9, 4, false);
                if (strValidateMsg.Trim().Length != 0)
                {
                    sbRowDetails.Append("\r\n - " + strValidateMsg);
                    isValid = false;
                }

                strValidateMsg = MFCommonMethods.ValidateAmountUnits(strMinBalanceUnits, "Min Balance Units", 9, 4, false);
                if (strValidateMsg.Trim().Length != 0)
                {
                    sbRowDetails.Append("\r\n - " + strValidateMsg);
                    isValid = false;
                }
            }

            // SIP rules run only when SIP is allowed. The minimum amount and minimum eligible
            // amount are validated like the other amounts.
            if (strSIPAllowed == "Y")
            {
                strValidateMsg = MFCommonMethods.ValidateAmountUnits(strSIPMinAmt, "SIP Minimum Amount", 11, 2, false);
                if (strValidateMsg.Trim().Length != 0)
                {
                    sbRowDetails.Append("\r\n - " + strValidateMsg);
                    isValid = false;
                }

                // A blank SIP frequency adds WAMF356. The letter test below then skips it, and so
                // do the starting-date rules, because an empty string contains none of the
                // letters.
                if (strSIPFreq.Length == 0)
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF356"));
                    isValid = false;
                }

                // The frequency is read as a set of letters using Contains after ToUpper. "mq"
                // passes here and turns on both the monthly and quarterly starting-date rules
                // below. A value containing none of M, Q, W or F adds WAMF374.
                if (strSIPFreq.Length != 0 && !(strSIPFreq.ToUpper().Contains("M")) && !(strSIPFreq.ToUpper().Contains("Q")) && !(strSIPFreq.ToUpper().Contains("W")) && !(strSIPFreq.ToUpper().Contains("F")))
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF374"));
                    isValid = false;
                }

                // Each letter present in the frequency requires its own starting date. "MW"
                // therefore needs both the monthly and the weekly starting date filled.
                if (strSIPFreq.ToUpper().Contains("M") && strSIPMonthlyStartingDate.Length == 0)
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF352"));
                    isValid = false;
                }
                if (strSIPFreq.ToUpper().Contains("Q") && strSIPQuarterlyStartingDate.Length == 0)
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF353"));
                    isValid = false;
                }
                if (strSIPFreq.ToUpper().Contains("W") && strSIPWeeklyStartingDate.Length == 0)
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF354"));
                    isValid = false;
                }
                if (strSIPFreq.ToUpper().Contains("F") && strSIPFortnightlyStartingDate.Length == 0)
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF355"));
                    isValid = false;
                }

                // SIP minimum dues is required. When given, the length rule (at most 4 characters)
                // and the IsInteger rule both run, so one value can add both WAMF378 and WAMF324.
                if (strSIPMinDues.Length == 0)
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF377"));
                    isValid = false;
                }
                else
                {
                    if (strSIPMinDues.Length > 4)
                    {
                        isValid = false;
                        sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF378"));
                    }

                    if (!MFCommonMethods.IsInteger(strSIPMinDues))
                    {
                        sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF324"));
                        isValid = false;
                    }
                }

                strValidateMsg = MFCommonMethods.ValidateAmountUnits(strSIPMinEliAmt, "SIP Minimum Eligible Amount", 11, 2, false);
                if (strValidateMsg.Trim().Length != 0)
                {
                    sbRowDetails.Append("\r\n - " + strValidateMsg);
                    isValid = false;
                }
            }

            // STP rules run only when STP is allowed. checkout records whether all three direction
            // flags are valid Y/N values.
            if (strSTPAllowed == "Y")
            {
                bool checkout = true;
                if (strSTPOutFixAppAllowed != "Y" && strSTPOutFixAppAllowed != "N")
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF367"));
                    isValid = false; checkout = false;
                }
                if (strSTPOutCapAppAllowed != "Y" && strSTPOutCapAppAllowed != "N")
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF368"));
                    isValid = false; checkout = false;
                }
                if (strSTPInAllowed != "Y" && strSTPInAllowed != "N")
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF369"));
                    isValid = false; checkout = false;
                }
                // At least one of the three STP directions must be "Y". The rule is applied only
                // when all three flags are valid, so an invalid flag reports its own message
                // without WAMF372 as well.
                if (checkout == true && strSTPOutFixAppAllowed == "N" && strSTPOutCapAppAllowed == "N" && strSTPInAllowed == "N")
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF372"));
                    isValid = false;
                }

                // The STP frequency uses the same letter scheme as SIP, adding WAMF357 when blank
                // and WAMF376 when none of M, Q, W or F appears.
                if (strSTPFreq.Length == 0)
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF357"));
                    isValid = false;
                }

                if (strSTPFreq.Length != 0 && !(strSTPFreq.ToUpper().Contains("M")) && !(strSTPFreq.ToUpper().Contains("Q")) && !(strSTPFreq.ToUpper().Contains("W")) && !(strSTPFreq.ToUpper().Contains("F")))
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF376"));
                    isValid = false;
                }

                // Each frequency letter in the value runs its own block: starting date, minimum
                // amount, and a minimum period of at most 4 characters that must pass IsInteger.
                // "MQ" runs both the monthly and the quarterly block.
                if (strSTPFreq.ToUpper().Contains("M"))
                {
                    if (strSTPMonthlyStartingDate.Length == 0)
                    {
                        sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF358"));
                        isValid = false;
                    }

                    strValidateMsg = MFCommonMethods.ValidateAmountUnits(strSTPMonthlyMinAmt, "STP Amount Monthly", 11, 2, false);
                    if (strValidateMsg.Trim().Length != 0)
                    {
                        sbRowDetails.Append("\r\n - " + strValidateMsg);
                        isValid = false;
                    }

                    if (strSTPMonthlyMinPeriod.Length == 0)
                    {
                        sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF381"));
                        isValid = false;
                    }
                    else
                    {
                        if (strSTPMonthlyMinPeriod.Length > 4)
                        {
                            isValid = false;
                            sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF382"));
                        }

                        if (!MFCommonMethods.IsInteger(strSTPMonthlyMinPeriod))
                        {
                            sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF326"));
                            isValid = false;
                        }
                    }
                }

                if (strSTPFreq.ToUpper().Contains("Q"))
                {
                    if (strSTPQuarterlyStartingDate.Length == 0)
                    {
                        sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF359"));
                        isValid = false;
                    }

                    strValidateMsg = MFCommonMethods.ValidateAmountUnits(strSTPQuarterlyMinAmt, "STP Amount Quarterly", 11, 2, false);
                    if (strValidateMsg.Trim().Length != 0)
                    {
                        sbRowDetails.Append("\r\n - " + strValidateMsg);
                        isValid = false;
                    }

                    if (strSTPQuarterlyMinPeriod.Length == 0)
                    {
                        sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF383"));
                        isValid = false;
                    }
                    else
                    {
                        if (strSTPQuarterlyMinPeriod.Length > 4)
                        {
                            isValid = false;
                            sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF384"));
                        }

                        if (!MFCommonMethods.IsInteger(strSTPQuarterlyMinPeriod))
                        {
                            sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF327"));
                            isValid = false;
                        }
                    }
                }

                if (strSTPFreq.ToUpper().Contains("W"))
                {
                    if (strSTPWeeklyStartingDate.Length == 0)
                    {
                        sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF360"));
                        isValid = false;
                    }

                    strValidateMsg = MFCommonMethods.ValidateAmountUnits(strSTPWeeklyMinAmt, "STP Amount Weekly", 11, 2, false);
                    if (strValidateMsg.Trim().Length != 0)
                    {
                        sbRowDetails.Append("\r\n - " + strValidateMsg);
                        isValid = false;
                    }

                    if (strSTPWeeklyMinPeriod.Length == 0)
                    {
                        sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF385"));
                        isValid = false;
                    }
                    else
                    {
                        if (strSTPWeeklyMinPeriod.Length > 4)
                        {
                            isValid = false;
                            sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF386"));
                        }

                        if (!MFCommonMethods.IsInteger(strSTPWeeklyMinPeriod))
                        {
                            sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF328"));
                            isValid = false;
                        }
                    }
                }

                if (strSTPFreq.ToUpper().Contains("F"))
                {
                    if (strSTPFortnightlyStartingDate.Length == 0)
                    {
                        sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF361"));
                        isValid = false;
                    }

                    strValidateMsg = MFCommonMethods.ValidateAmountUnits(strSTPFortnightlyMinAmt, "STP Amount Fortnightly", 11, 2, false);
                    if (strValidateMsg.Trim().Length != 0)
                    {
                        sbRowDetails.Append("\r\n - " + strValidateMsg);
                        isValid = false;
                    }

                    if (strSTPFortnightlyMinPeriod.Length == 0)
                    {
                        sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF387"));
                        isValid = false;
                    }
                    else
                    {
                        if (strSTPFortnightlyMinPeriod.Length > 4)
                        {
                            isValid = false;
                            sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF388"));
                        }

                        if (!MFCommonMethods.IsInteger(strSTPFortnightlyMinPeriod))
                        {
                            sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF329"));
                            isValid = false;
                        }
                    }
                }

                // The STP minimum balance is checked once for the section, whatever frequency
                // letters are present.
                strValidateMsg = MFCommonMethods.ValidateAmountUnits(strSTPMinBalAmt, "STP Minimum Balance Amount", 11, 2, false);
                if (strValidateMsg.Trim().Length != 0)
                {
                    sbRowDetails.Append("\r\n - " + strValidateMsg);
                    isValid = false;
                }
            }

            // SWP rules run only when SWP is allowed. checkswp tracks whether both withdrawal
            // flags are valid, in the same way checkout does for STP.
            if (strSWPAllowed == "Y")
            {
                bool checkswp = true;
                if (strSWPFixAppAllowed != "Y" && strSWPFixAppAllowed != "N")
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF370"));
                    isValid = false; checkswp = false;

                }
                if (strSWPCapAppAllowed != "Y" && strSWPCapAppAllowed != "N")
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF371"));
                    isValid = false; checkswp = false;
                }

                // At least one SWP option must be "Y". Like the STP rule, it is applied only when
                // both flags are valid Y/N values.
                if (checkswp == true && strSWPCapAppAllowed == "N" && strSWPFixAppAllowed == "N")
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF373"));
                    isValid = false;
                }

                if (strSWPFreq.Length == 0)
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF362"));
                    isValid = false;
                }

                // The SWP frequency uses the same M, Q, W, F letter test, and each letter present
                // requires its matching starting date.
                if (strSWPFreq.Length != 0 && !(strSWPFreq.ToUpper().Contains("M")) && !(strSWPFreq.ToUpper().Contains("Q")) && !(strSWPFreq.ToUpper().Contains("W")) && !(strSWPFreq.ToUpper().Contains("F")))
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF375"));
                    isValid = false;
                }

                if (strSWPFreq.ToUpper().Contains("M") && strSWPMonthlyStartingDate.Length == 0)
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF363"));
                    isValid = false;
                }
                if (strSWPFreq.ToUpper().Contains("Q") && strSWPQuarterlyStartingDate.Length == 0)
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF364"));
                    isValid = false;
                }
                if (strSWPFreq.ToUpper().Contains("W") && strSWPWeeklyStartingDate.Length == 0)
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF365"));
                    isValid = false;
                }
                if (strSWPFreq.ToUpper().Contains("F") && strSWPFortnightlyStartingDate.Length == 0)
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF366"));
                    isValid = false;
                }

                // The SWP amount is checked once for the section. STP, by contrast, has a separate
                // amount for each frequency letter.
                strValidateMsg = MFCommonMethods.ValidateAmountUnits(strSWPAmt, "SWP Amount", 11, 2, false);
                if (strValidateMsg.Trim().Length != 0)
                {
                    sbRowDetails.Append("\r\n - " + strValidateMsg);
                    isValid = false;
                }

                // SWP minimum installments is required. It may be up to 5 characters, compared
                // with 4 for SIP dues and STP periods, and must pass IsInteger; one value can add
                // both messages.
                if (strSWPMinInstall.Length == 0)
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF389"));
                    isValid = false;
                }
                else
                {
                    if (strSWPMinInstall.Length > 5)
                    {
                        isValid = false;
                        sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF390"));
                    }

                    if (!MFCommonMethods.IsInteger(strSWPMinInstall))
                    {
                        sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF330"));
                        isValid = false;
                    }
                }

                strValidateMsg = MFCommonMethods.ValidateAmountUnits(strSWPMinBalAmt, "SWP Minimum Balance Amount", 11, 2, false);
                if (strValidateMsg.Trim().Length != 0)
                {
                    sbRowDetails.Append("\r\n - " + strValidateMsg);
                    isValid = false;
                }
            }

           

            // Switch rules run only when switching is allowed. The cut-off is handled like the
            // redemption cut-off: a blank value becomes "15:00", which is stored, and the
            // resulting value is always parsed.
            if (strSwitchAllowed == "Y")
            {
                if (strSwitchCutoffTime.Length == 0)
                {
                    strSwitchCutoffTime = "15:00";
                }
                else if (strSwitchCutoffTime.Length > 50)
                {
                    sbRowDetails.Append("\r\n - " + "Switch Cut Off Time contains more than 50 characters.");
                    isValid = false;
                }

                DateTime tempTime = System.DateTime.Now;
                if (DateTime.TryParse(strSwitchCutoffTime, out tempTime) == false)
                {
                    sbRowDetails.Append("\r\n - " + "Please Enter Switch Cut Off Time in HH:mm format");
                    isValid = false;
                }

                // checkswitch follows only the Switch In and Switch Out flags. Settlement-day
                // failures below do not change it.
                bool checkswitch = true;

                // Minimum switch settlement days follows the same required, integer and table
                // lookup chain as redemption settlement days, with WAMF438, WAMF439 and WAMF440 as
                // its messages.
                if (strMinSwitchSettlementDays.Length == 0)
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF438"));
                    isValid = false; 
                }
                else if (!MFCommonMethods.IsInteger(strMinSwitchSettlementDays))
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF439"));
                    isValid = false; 
                }
                else
                {
                    DataTable dt = MFCommonMethods.GetSettlementDays();
                    string strwhere = "SettlementValue='" + strMinSwitchSettlementDays + "'";
                    DataRow[] dr = dt.Select(strwhere);

                    if (dr == null || dr.Length == 0)
                    {
                        sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF440"));
                        isValid = false; 
                    }
                }

                if (strSwitchIn != "Y" && strSwitchIn != "N")
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF442"));
                    isValid = false; checkswitch = false;
                }
                if (strSwitchOut != "Y" && strSwitchOut != "N")
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF443"));
                    isValid = false; checkswitch = false;
                }

                // At least one of Switch In or Switch Out must be "Y". The rule is checked only
                // when both flags are valid.
                if (checkswitch == true && strSwitchIn == "N" && strSwitchOut == "N")
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF449"));
                    isValid = false;
                }
            }

            // Holding mode may be up to 100 characters and the remark up to 255. Both are optional
            // and only length-checked.
            if (strHoldingMode.Length != 0 && strHoldingMode.Length > 100)
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF331"));
            }

            if (strRemark.Length != 0 && strRemark.Length > 255)
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF332"));
            }

            // The delete flag must be exactly "1" or "0". A blank value adds WAMF414 and any other
            // text adds WAMF334; ToUpper leaves "0" unchanged, so the comparison is exact.
            if (strDeleteFlag.Length == 0)
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF414"));
            }
            else if (strDeleteFlag != "1")
            {
                if (strDeleteFlag.ToUpper() != "0")
                {
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF334"));
                    isValid = false;
                }
            }

            // The lock-in period is optional. A non-empty value over 5 characters adds WAMF335 and
            // still goes through the integer, lookup and character checks below, so one value can
            // produce several messages.
            if (strLockInPeriod.Length != 0 && strLockInPeriod.Length > 5)
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF335"));
            }

            if (strLockInPeriod.Length != 0)
            {
                if (!MFCommonMethods.IsInteger(strLockInPeriod))
                {
                    sbRowDetails.Append("\r\n - " + "Lock in Period should be interger only");
                    isValid = false;
                }
                else
                {
                    // An integer lock-in period must also appear in the LockinValue column of the
                    // lock-in table; no matching row adds WAMF427.
                    DataTable dt = MFCommonMethods.GetLockInPeriod();
                    string strwhere = "LockinValue='" + strLockInPeriod + "'";
                    DataRow[] dr = dt.Select(strwhere);

                    if (dr == null || dr.Length == 0)
                    {
                        sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF427"));
                        isValid = false;
                    }
                }
            }

            // For a non-empty lock-in period, a false result from ContainSpecialCharacters called
            // with "N" adds WAMF423. This runs after, and separately from, the lookup above.
            if (!MFCommonMethods.ContainSpecialCharacters(strLockInPeriod, "N") && strLockInPeriod.Length != 0)
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF423"));
            }

            // Expenses may be up to 800 characters and are only length-checked.
            if (strExpenses.Length != 0 && strExpenses.Length > 800)
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF336"));
            }
                       
            // The rating is optional. A given value must pass IsInteger and then match a
            // RatingValue row in the ratings table, otherwise WAMF428 is added.
            if (strRating.Length > 0)
            {
                if (!MFCommonMethods.IsInteger(strRating))
                {
                    sbRowDetails.Append("\r\n - " + "Rating should be interger only");
                    isValid = false;
                }
                else
                {
                    DataTable dt = MFCommonMethods.GetRatings();
                    string strwhere = "RatingValue='" + strRating + "'";
                    DataRow[] dr = dt.Select(strwhere);
                    if (dr == null || dr.Length == 0)
                    {
                        sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF428"));
                        isValid = false;
                    }
                }

            }
            // The tax saving flag is mandatory and case-sensitive, exactly like the operation
            // flags: only "Y" or "N".
            if (strTaxSaving != "Y" && strTaxSaving != "N")
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF444"));
            }

            // The dividend policy may be up to 100 characters.
            if (strDividendPolicy.Length != 0 && strDividendPolicy.Length > 100)
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF338"));
            }

            // The FMP maturity date is optional. A blank value clears checkDate so the comparison
            // is skipped, and a bad format adds a message and clears it too. Because checkDate is
            // shared, the comparison also needs the launch, end and, for NFO "Y", the NFO checks
            // to have passed.
            DateTime dtFMPMaturityDate = System.DateTime.Now;          
            if (strFMPMaturityDate.Length > 0)
            {                
                if (!MFCommonMethods.IsValidDateFormat(strFMPMaturityDate, "dd/MM/yyyy", '/'))
                {
                    isValid = false; checkDate = false;
                    sbRowDetails.Append("\r\n - Please enter valid FMP Maturity Date in DD/MM/YYYY format");
                }
            }
            else
            {
                checkDate = false;
            }

            // Convert.ToDateTime throws on text it cannot read instead of returning false, so it
            // runs only while checkDate confirms both dates passed their earlier checks.
            // dtLaunchDate is overwritten here with the date alone at midnight, which drops the
            // launch time.
            if (checkDate == true)
            {
                dtLaunchDate = Convert.ToDateTime(MFCommonMethods.ConvertToNormalDate(strLaunchDate));
                dtFMPMaturityDate = Convert.ToDateTime(MFCommonMethods.ConvertToNormalDate(strFMPMaturityDate));
            }

            // The comparison uses dates only. A maturity on the launch day gives CompareTo 0 and
            // fails, so maturity must be at least the following day.
            if (checkDate == true && strFMPMaturityDate.Length != 0 && dtFMPMaturityDate.CompareTo(dtLaunchDate) < 1)
            {
                sbRowDetails.Append("\r\n - FMP Maturity Date should be greter than Launch date");
                isValid = false;
            }
            // The fund manager name is optional. When given, the 100-character rule and
            // IsValidAlphaNumeric both run, so one name can add both WAMF339 and WAMF340.
            if (strFundManagername.Length > 0)
            {
                if (strFundManagername.Length > 100)
                {
                    isValid = false;
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF339"));
                }

                if (!MFCommonMethods.IsValidAlphaNumeric(strFundManagername))
                {
                    isValid = false;
                    sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF340"));
                }
            }

            // The benchmark index may be up to 100 characters and the asset allocation details up
            // to 800. Both are length-only checks.
            if (strBenchMarkIndex.Length != 0 && strBenchMarkIndex.Length > 100)
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF341"));
            }

            if (strAssetAllocationDetails.Length != 0 && strAssetAllocationDetails.Length > 800)
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF342"));
            }
            // The BSE unique number and the NSE token may each be up to 15 characters, and the
            // rating agency up to 100. These have no emptiness rule, so blank values pass.
            if (strBSEUniqueNo.Length > 15)
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF433"));
            }
            if (strNSETokenNo.Length > 15)
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF434"));
            }
            if (strRatingAgency.Length > 100)
            {
                isValid = false;
                sbRowDetails.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF445"));
            }
            // Every rule above has run by this point, so sbRowDetails holds the complete list of
            // messages for this row.
            return isValid;
        }
    }
}
