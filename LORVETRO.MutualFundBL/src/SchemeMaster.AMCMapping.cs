/*
 * Rewrites one scheme record, held in the string fields of this SchemeMaster instance, so that
 * feeds from different sources end up in one stored form. In that form allow flags become "1" or
 * "0", plan and option codes become fixed uppercase words, frequency lists become slash-separated
 * words such as "Monthly/Quarterly", and dates are reformatted. ProcessAMCData returns nothing;
 * its result is the changed field state it leaves behind. Control runs in four steps: prefix the
 * scheme code, reformat the dividend date, enter exactly one branch chosen by the source code,
 * then run a final pass over the STP starting dates. Inside a branch the order of steps matters,
 * because derived values such as the STP allowed flag, the reinvestment flag and the option code
 * read fields that earlier steps in the same branch have already converted. Date and marker
 * handling is handed to MFCommonMethods.ExtractDates, ConvertToNormalDate and ConstainsNA.
 */
using System;
using System.Linq;
using System.Resources;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Messaging;
using LORVETRO.UtilityBL;

namespace LORVETRO.MutualFundBL
{
    public partial class SchemeMaster
    {
        /// <summary>
        /// Rewrites the current scheme record's fields in place so that every fund house's codes,
        /// allow flags, frequency lists and dates reach storage in one shared form. strAMCCode
        /// chooses the mapping branch. A code that matches no case leaves all fields as they are,
        /// apart from the scheme code prefix and the dividend declare date reformat done before the
        /// switch, and the STP starting dates put in their stored form after it. Each branch
        /// expects the string fields it reads to be non-null, because it calls ToUpper, Contains,
        /// Replace or Length on them directly.
        /// </summary>
        private void ProcessAMCData(string strAMCCode, string strAMCAMCCode)
        {
            // "DEFAULT" is the only code that keeps the scheme code as supplied. Every other value
            // gets the source code put in front of the scheme code, including a value that matches
            // no case below. For example, strAMCCode "FTI" with strSchemeCode "1234" gives
            // "FTI1234". Calling the method twice on the same record adds the prefix twice.
            if (strAMCCode != "DEFAULT")
            {
                strSchemeCode = strAMCCode + strSchemeCode;
            }
            // dtTemp is the out target of every DateTime.TryParse in the method. Each use reads it
            // only inside the block where that TryParse returned true, so a value left from an
            // earlier parse is never read after a failed one.
            DateTime dtTemp, dtDividend;
            // strTemp is a scratch buffer for building frequency lists. Each branch that uses it
            // first sets it to "", so text from a previous list cannot carry over into the next
            // one.
            string strTemp = "";

            // The reformat runs before the switch, so any branch that parses
            // strDividendDeclareDate again sees this day-month-year text with dashes, not the
            // feed's own text. TryParse follows the current culture. A value it cannot parse,
            // including an empty one, is left exactly as received.
            if (DateTime.TryParse(strDividendDeclareDate, out dtTemp))
                strDividendDeclareDate = dtTemp.ToString("dd-MM-yyyy");

            // A string switch matches exactly and is case-sensitive, so "fti" or " FTI" falls
            // through every case and changes no branch-specific field. Stacked labels such as
            // "CAMS" and "BSL" share one branch.
            switch (strAMCCode)
            {
                // This branch takes flags as words ("Y", "AVAILABLE", "Yes") and builds the STP
                // frequency list from which starting dates are present. It does not touch
                // strDeleteFlag, so that field keeps the value it arrived with.
                case "FTI":
                    // Nearly every flag below follows this pattern: upper-case the input, compare
                    // it with one expected word, and write "1" on a match or "0" otherwise. Blank,
                    // "N" and any unexpected text all become "0". A null field throws
                    // NullReferenceException at ToUpper. Example: "y" gives "1", but "Yes" gives
                    // "0", because only "Y" is accepted here.
                    if (strPurchaseAllowed.ToUpper() == "Y")
                        strPurchaseAllowed = "1";
                    else
                        strPurchaseAllowed = "0";

                    if (strRedeemAllowed.ToUpper() == "Y")
                        strRedeemAllowed = "1";
                    else
                        strRedeemAllowed = "0";

                    // For SIP, this branch expects the word "AVAILABLE" in any case. For example,
                    // "Available" gives "1", while "Y" gives "0".
                    if (strSIPAllowed.ToUpper() == "AVAILABLE")
                        strSIPAllowed = "1";
                    else
                        strSIPAllowed = "0";

                    // "Yes".ToUpper() is "YES", so "yes" and "YES" both give "1", while a bare "Y"
                    // gives "0".
                    if (strSWPAllowed.ToUpper() == "Yes".ToUpper())
                        strSWPAllowed = "1";
                    else
                        strSWPAllowed = "0";

                    if (strSwitchAllowed.ToUpper() == "AVAILABLE")
                        strSwitchAllowed = "1";
                    else
                        strSwitchAllowed = "0";

                    // The "N" branch and the final else both write "0", so only "Y" in either case
                    // produces "1". For example, "R" gives "0".
                    if (strDivReInvestFlag.ToUpper() == "Y")
                        strDivReInvestFlag = "1";
                    else if (strDivReInvestFlag.ToUpper() == "N")
                        strDivReInvestFlag = "0";
                    else
                        strDivReInvestFlag = "0";

                    // Turns the feed's prose list into the stored slash list. For example,
                    // "Monthly or Quarterly" becomes "Monthly / Quarterly", and removing the
                    // spaces then gives "Monthly/Quarterly". Replace is ordinal and
                    // case-sensitive, so an upper-case "OR" is left in place.
                    strSIPFreq = strSIPFreq.Replace("or", "/");
                    strSIPFreq = strSIPFreq.Replace(" ", "");
                    // When SWP is allowed, the feed's SWP list is replaced by the fixed three-way
                    // list; when it is not allowed, strSWPFreq is left as received. This step must
                    // come after the SWP flag has been turned into "1" or "0" above, because it
                    // compares against "1".
                    if (strSWPAllowed == "1")
                    {
                        strSWPFreq = "Monthly/Quarterly/Weekly";
                    }

                    // The STP frequency is taken from which STP starting-date fields are
                    // non-empty, and each word is appended to the current strSTPFreq. The lengths
                    // checked are those of the raw dates, before ExtractDates rewrites them
                    // further down. For example, monthly and weekly dates present gives
                    // "Monthly/Weekly/" appended.
                    if (strSTPMonthlyStartingDate.Length > 0)
                        strSTPFreq += "Monthly/";
                    if (strSTPQuarterlyStartingDate.Length > 0)
                        strSTPFreq += "Quarterly/";
                    if (strSTPWeeklyStartingDate.Length > 0)
                        strSTPFreq += "Weekly/";

                    // Drops the trailing slash, so "Monthly/Weekly/" becomes "Monthly/Weekly". The
                    // length guard matters: on "" the call would be Substring(0, -1), which throws
                    // ArgumentOutOfRangeException.
                    if (strSTPFreq.Length > 0)
                        strSTPFreq = strSTPFreq.Substring(0, strSTPFreq.Length - 1);

                    if (strSWPFixAppAllowed.ToUpper() == "Yes".ToUpper())
                        strSWPFixAppAllowed = "1";
                    else
                        strSWPFixAppAllowed = "0";

                    if (strSWPCapAppAllowed.ToUpper() == "Yes".ToUpper())
                        strSWPCapAppAllowed = "1";
                    else
                        strSWPCapAppAllowed = "0";

                    // Both STP-out flags and the STP-in flag use the "YES" rule, and the next step
                    // relies on them already being "1" or "0".
                    if (strSTPOutFixAppAllowed.ToUpper() == "Yes".ToUpper())
                        strSTPOutFixAppAllowed = "1";
                    else
                        strSTPOutFixAppAllowed = "0";

                    if (strSTPOutCapAppAllowed.ToUpper() == "Yes".ToUpper())
                        strSTPOutCapAppAllowed = "1";
                    else
                        strSTPOutCapAppAllowed = "0";

                    if (strSTPInAllowed.ToUpper() == "Yes".ToUpper())
                        strSTPInAllowed = "1";
                    else
                        strSTPInAllowed = "0";

                    // STP allowed is derived here rather than read from the feed: if any of the
                    // three sub-flags is "1", it becomes "1". This must follow the conversions
                    // above. Before them the fields still hold words such as "Yes", and every
                    // comparison with "1" would be false. Example: fix "0", cap "1", in "0" gives
                    // "1".
                    if (strSTPOutFixAppAllowed == "1" ||
                        strSTPOutCapAppAllowed == "1" ||
                        strSTPInAllowed == "1")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    // ExtractDates is called only for non-empty dates, so it never receives "".
                    // The same fields are passed through ExtractDates once more after the switch.
                    if (strSTPMonthlyStartingDate.Length > 0)
                        strSTPMonthlyStartingDate = MFCommonMethods.ExtractDates(strSTPMonthlyStartingDate);

                    if (strSTPQuarterlyStartingDate.Length > 0)
                        strSTPQuarterlyStartingDate = MFCommonMethods.ExtractDates(strSTPQuarterlyStartingDate);

                    if (strSTPWeeklyStartingDate.Length > 0)
                        strSTPWeeklyStartingDate = MFCommonMethods.ExtractDates(strSTPWeeklyStartingDate);

                    break;

                // This branch decodes single-letter option codes and is the only one that also
                // reads the scheme name to decide the option.
                case "RMF":
                    // Contains is ordinal and case-sensitive, and the first word that matches
                    // wins. So "EQUITY AND DEBT" becomes "EQUITY", and a plan code that contains
                    // none of the listed words is kept unchanged.
                    if (strPlanCode.Contains("EQUITY"))
                        strPlanCode = "EQUITY";
                    else if (strPlanCode.Contains("DEBT"))
                        strPlanCode = "DEBT";
                    else if (strPlanCode.Contains("LIQUID"))
                        strPlanCode = "LIQUID";
                    else if (strPlanCode.Contains("ELSS"))
                        strPlanCode = "ELSS";
                    else if (strPlanCode.Contains("INCOME"))
                        strPlanCode = "INCOME";
                    else if (strPlanCode.Contains("BALANCE"))
                        strPlanCode = "BALANCE";

                    // Letter codes are matched exactly. A code that is already spelled out, such
                    // as "GROWTH", passes through unchanged.
                    if (strOptionCode == "D")
                        strOptionCode = "DIVIDEND";
                    else if (strOptionCode == "G")
                        strOptionCode = "GROWTH";
                    else if (strOptionCode == "R")
                        strOptionCode = "REINVESTMENT";
                    else if (strOptionCode == "B")
                        strOptionCode = "BONUS";

                    // The scheme name overrides the letter code decoded above, so this step has to
                    // come after it. Both reinvestment spellings are checked before plain
                    // "DIVIDEND", because any name containing them also contains "DIVIDEND".
                    // Checking in the other order would turn "X FUND DIVIDEND REINVESTMENT" into
                    // "DIVIDEND". A name without "DIVIDEND" keeps the option code from above.
                    if (strSchemeName.Contains("DIVIDEND REINVESTMENT")
                        || strSchemeName.Contains("DIVIDEND RE-INVESTMENT"))
                        strOptionCode = "REINVESTMENT";
                    else if (strSchemeName.Contains("DIVIDEND"))
                        strOptionCode = "DIVIDEND";

                    if (strPurchaseAllowed.ToUpper() == "Y")
                        strPurchaseAllowed = "1";
                    else
                        strPurchaseAllowed = "0";

                    if (strRedeemAllowed.ToUpper() == "Y")
                        strRedeemAllowed = "1";
                    else
                        strRedeemAllowed = "0";

                    if (strSIPAllowed.ToUpper() == "Y")
                        strSIPAllowed = "1";
                    else
                        strSIPAllowed = "0";

                    if (strSWPAllowed.ToUpper() == "Y")
                        strSWPAllowed = "1";
                    else
                        strSWPAllowed = "0";

                    // STP allowed and switch allowed are compared with "Y" exactly, without
                    // ToUpper. So "y" gives "0" for these two, while purchase, redeem, SIP and SWP
                    // accept either case.
                    if (strSTPAllowed == "Y")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    if (strSwitchAllowed == "Y")
                        strSwitchAllowed = "1";
                    else
                        strSwitchAllowed = "0";

                    if (strSWPCapAppAllowed.ToUpper() == "Y")
                        strSWPCapAppAllowed = "1";
                    else
                        strSWPCapAppAllowed = "0";

                    if (strSWPFixAppAllowed.ToUpper() == "Y")
                        strSWPFixAppAllowed = "1";
                    else
                        strSWPFixAppAllowed = "0";

                    if (strSTPOutFixAppAllowed.ToUpper() == "Y")
                        strSTPOutFixAppAllowed = "1";
                    else
                        strSTPOutFixAppAllowed = "0";

                    if (strSTPOutCapAppAllowed.ToUpper() == "Y")
                        strSTPOutCapAppAllowed = "1";
                    else
                        strSTPOutCapAppAllowed = "0";

                    if (strSTPInAllowed.ToUpper() == "Y")
                        strSTPInAllowed = "1";
                    else
                        strSTPInAllowed = "0";

                    // Both "Y" and "R", in either case, count as reinvest. For example, "r" gives
                    // "1" and "N" gives "0".
                    if (strDivReInvestFlag.ToUpper() == "Y"
                        || strDivReInvestFlag.ToUpper() == "R")
                        strDivReInvestFlag = "1";
                    else if (strDivReInvestFlag.ToUpper() == "N")
                        strDivReInvestFlag = "0";
                    else
                        strDivReInvestFlag = "0";

                    // This runs after the scheme-name check, so a reinvestment option detected
                    // from the name also forces the flag to "1", even when the feed's flag was
                    // "N". Example: option "D" with a name containing "DIVIDEND RE-INVESTMENT"
                    // ends as option "REINVESTMENT" with flag "1".
                    if (strOptionCode == "REINVESTMENT")
                        strDivReInvestFlag = "1";

                    // Most branches set strDeleteFlag to "1". The "FTI", "UTI" and "DEFAULT"
                    // branches, and any unmatched code, leave it as received.
                    strDeleteFlag = "1";

                    // Expands letter codes into words. Each letter is tested as a substring on its
                    // own, so the output order is always Monthly, Quarterly, Weekly, Fortnightly,
                    // whatever the input order. For example, "W,M" gives "Monthly/Weekly", and an
                    // empty input gives "".
                    strTemp = "";
                    if (strSIPFreq.Contains("M"))
                        strTemp += "Monthly/";
                    if (strSIPFreq.Contains("Q"))
                        strTemp += "Quarterly/";
                    if (strSIPFreq.Contains("W"))
                        strTemp += "Weekly/";
                    if (strSIPFreq.Contains("F"))
                        strTemp += "Fortnightly/";
                    // The exact value "Y" contains none of the four letters, so this step alone
                    // produces the list, and after trimming it becomes "Monthly/Quarterly".
                    if (strSIPFreq == "Y")
                    {
                        strTemp += "Monthly/";
                        strTemp += "Quarterly/";
                    }
                    // Removes the trailing slash. The length guard stops Substring(0, -1) from
                    // throwing when no letter matched.
                    if (strTemp.Length > 0)
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                    strSIPFreq = strTemp;

                    strTemp = "";
                    // The SWP list uses the same expansion but has no special case for "Y", so an
                    // input of "Y" gives "".
                    if (strSWPFreq.Contains("M"))
                        strTemp += "Monthly/";
                    if (strSWPFreq.Contains("Q"))
                        strTemp += "Quarterly/";
                    if (strSWPFreq.Contains("W"))
                        strTemp += "Weekly/";
                    if (strSWPFreq.Contains("F"))
                        strTemp += "Fortnightly/";

                    if (strTemp.Length > 0)
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                    strSWPFreq = strTemp;

                    strTemp = "";
                    // The STP list is expanded the same way. The starting dates below are handled
                    // separately and do not depend on this list.
                    if (strSTPFreq.Contains("M"))
                        strTemp += "Monthly/";
                    if (strSTPFreq.Contains("Q"))
                        strTemp += "Quarterly/";
                    if (strSTPFreq.Contains("W"))
                        strTemp += "Weekly/";
                    if (strSTPFreq.Contains("F"))
                        strTemp += "Fortnightly/";

                    if (strTemp.Length > 0)
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                    strSTPFreq = strTemp;

                    // The split runs before the length checks, so it also runs when the monthly
                    // field is empty; "".Split('/') gives one empty piece. Each STP date is then
                    // taken from a piece of the monthly field: piece 2 for monthly, 3 for
                    // quarterly, 0 for weekly and 1 for fortnightly. Piece 0 always exists. A
                    // non-empty quarterly date needs at least four pieces, a monthly date three
                    // and a fortnightly date two; otherwise the indexing throws
                    // IndexOutOfRangeException.
                    string[] temp = strSTPMonthlyStartingDate.Split('/');
                    if (strSTPMonthlyStartingDate.Length > 0)
                    {
                        strSTPMonthlyStartingDate = MFCommonMethods.ExtractDates(temp[2]);
                    }
                    if (strSTPQuarterlyStartingDate.Length > 0)
                    {
                        strSTPQuarterlyStartingDate = MFCommonMethods.ExtractDates(temp[3]);
                    }
                    if (strSTPWeeklyStartingDate.Length > 0)
                    {
                        strSTPWeeklyStartingDate = MFCommonMethods.ExtractDates(temp[0]);
                    }
                    if (strSTPFortnightlyStartingDate.Length > 0)
                    {
                        strSTPFortnightlyStartingDate = MFCommonMethods.ExtractDates(temp[1]);
                    }
                    break;

                // In this branch the feed's option codes are already spelled out. Flags are "Y"
                // words, and the STP allowed flag is rebuilt from its three sub-flags.
                case "DBS":
                    if (strPlanCode.Contains("EQUITY"))
                        strPlanCode = "EQUITY";
                    else if (strPlanCode.Contains("BALANCE"))
                        strPlanCode = "BALANCE";
                    else if (strPlanCode.Contains("INCOME"))
                        strPlanCode = "INCOME";
                    else if (strPlanCode.Contains("GILT"))
                        strPlanCode = "GILT";
                    else if (strPlanCode.Contains("LIQUID"))
                        strPlanCode = "LIQUID";
                    else if (strPlanCode.Contains("EQUITY LINKED SAVINGS SCHEME"))
                        strPlanCode = "ELSS";

                    // This test runs on the plan code as rewritten above. Once it has been mapped
                    // to one of those words it no longer holds "OPEN-ENDED", so the sub-option is
                    // set only for plan codes that matched none of them. In every other case
                    // strSubOptionCode is left unchanged.
                    if (strPlanCode.Contains("OPEN-ENDED"))
                        strSubOptionCode = "OPENENDED";

                    if (strOptionCode == "DIVIDEND")
                        strOptionCode = "DIVIDEND";
                    else if (strOptionCode == "GROWTH")
                        strOptionCode = "GROWTH";
                    else if (strOptionCode == "REINVESTMENT")
                        strOptionCode = "REINVESTMENT";
                    else if (strOptionCode == "BONUS")
                        strOptionCode = "BONUS";

                    if (strPurchaseAllowed.ToUpper() == "Y")
                        strPurchaseAllowed = "1";
                    else
                        strPurchaseAllowed = "0";

                    if (strRedeemAllowed.ToUpper() == "Y")
                        strRedeemAllowed = "1";
                    else
                        strRedeemAllowed = "0";

                    if (strSIPAllowed.ToUpper() == "Y")
                        strSIPAllowed = "1";
                    else
                        strSIPAllowed = "0";

                    if (strSWPAllowed.ToUpper() == "Y")
                        strSWPAllowed = "1";
                    else
                        strSWPAllowed = "0";

                    // Trim comes before the exact comparison, so " Y " gives "1". The value is
                    // replaced again by the sub-flag check further down.
                    if (strSTPAllowed.Trim() == "Y")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    if (strSwitchAllowed.ToUpper() == "Y")
                        strSwitchAllowed = "1";
                    else
                        strSwitchAllowed = "0";

                    // When MFCommonMethods.ConstainsNA returns true for the field, it is blanked;
                    // otherwise it is kept as received. The same applies to strRemark.
                    if (MFCommonMethods.ConstainsNA(strHoldingMode))
                        strHoldingMode = "";

                    if (MFCommonMethods.ConstainsNA(strRemark))
                        strRemark = "";

                    if (strDivReInvestFlag.ToUpper() == "Y")
                        strDivReInvestFlag = "1";
                    else if (strDivReInvestFlag.ToUpper() == "N")
                        strDivReInvestFlag = "0";
                    else
                        strDivReInvestFlag = "0";

                    // The "or"-to-slash rewrite and space removal match the "FTI" branch. For
                    // example, "Monthly or Weekly" becomes "Monthly/Weekly".
                    strSIPFreq = strSIPFreq.Replace("or", "/");
                    strSIPFreq = strSIPFreq.Replace(" ", "");

                    // The STP list is built from the raw starting dates before ExtractDates
                    // changes them, and each word is appended to the existing strSTPFreq.
                    if (strSTPMonthlyStartingDate.Length > 0)
                        strSTPFreq += "Monthly/";
                    if (strSTPQuarterlyStartingDate.Length > 0)
                        strSTPFreq += "Quarterly/";
                    if (strSTPWeeklyStartingDate.Length > 0)
                        strSTPFreq += "Weekly/";

                    if (strSTPFreq.Length > 0)
                        strSTPFreq = strSTPFreq.Substring(0, strSTPFreq.Length - 1);

                    if (strSWPFixAppAllowed.ToUpper() == "Y")
                        strSWPFixAppAllowed = "1";
                    else
                        strSWPFixAppAllowed = "0";

                    if (strSWPCapAppAllowed.ToUpper() == "Y")
                        strSWPCapAppAllowed = "1";
                    else
                        strSWPCapAppAllowed = "0";

                    if (strSTPOutFixAppAllowed.ToUpper() == "Y")
                        strSTPOutFixAppAllowed = "1";
                    else
                        strSTPOutFixAppAllowed = "0";

                    if (strSTPOutCapAppAllowed.ToUpper() == "Y")
                        strSTPOutCapAppAllowed = "1";
                    else
                        strSTPOutCapAppAllowed = "0";

                    if (strSTPInAllowed.ToUpper() == "Y")
                        strSTPInAllowed = "1";
                    else
                        strSTPInAllowed = "0";

                    // This overwrites the value set from the feed's own STP field above, so only
                    // the three converted sub-flags decide the final strSTPAllowed.
                    if (strSTPOutFixAppAllowed == "1" ||
                        strSTPOutCapAppAllowed == "1" ||
                        strSTPInAllowed == "1")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    if (strSTPMonthlyStartingDate.Length > 0)
                        strSTPMonthlyStartingDate = MFCommonMethods.ExtractDates(strSTPMonthlyStartingDate);

                    if (strSTPQuarterlyStartingDate.Length > 0)
                        strSTPQuarterlyStartingDate = MFCommonMethods.ExtractDates(strSTPQuarterlyStartingDate);

                    if (strSTPWeeklyStartingDate.Length > 0)
                        strSTPWeeklyStartingDate = MFCommonMethods.ExtractDates(strSTPWeeklyStartingDate);

                    strDeleteFlag = "1";
                    break;

                // Both codes share this branch. Its SIP, SWP, switch and sub-flag rules are the
                // same as in the "FTI" branch, and it also sets the delete flag and clears NA
                // markers.
                case "CAMS":
                case "BSL":
                    // These are two separate chains. The second can change only a plan code the
                    // first left alone, because "EQUITY" and "BALANCE" contain neither "BOND" nor
                    // "GILT". For example, "EQUITY BOND" gives "EQUITY", while "BOND FUND" gives
                    // "BOND".
                    if (strPlanCode.Contains("EQUITY"))
                        strPlanCode = "EQUITY";
                    else if (strPlanCode.Contains("BALANCE"))
                        strPlanCode = "BALANCE";

                    if (strPlanCode.Contains("BOND"))
                        strPlanCode = "BOND";
                    else if (strPlanCode.Contains("GILT"))
                        strPlanCode = "GILT";

                    // All comparisons here are exact except "GROWTH", which is upper-cased first.
                    // Both "DIVIDEND-PAYOUT" and "DIVIDEND-PAYOUT/REINVESTMENT" become "DIVIDEND",
                    // and any code not listed is kept unchanged.
                    if (strOptionCode == "DIVIDEND-PAYOUT")
                        strOptionCode = "DIVIDEND";
                    else if (strOptionCode.ToUpper() == "GROWTH")
                        strOptionCode = "GROWTH";
                    else if (strOptionCode == "DIVIDEND REINVESTMENT")
                        strOptionCode = "REINVESTMENT";
                    else if (strOptionCode == "B")
                        strOptionCode = "BONUS";
                    else if (strOptionCode == "DIVIDEND-PAYOUT/REINVESTMENT")
                        strOptionCode = "DIVIDEND";

                    if (strPurchaseAllowed.ToUpper() == "Y")
                        strPurchaseAllowed = "1";
                    else
                        strPurchaseAllowed = "0";

                    if (strRedeemAllowed.ToUpper() == "Y")
                        strRedeemAllowed = "1";
                    else
                        strRedeemAllowed = "0";

                    if (strSIPAllowed.ToUpper() == "AVAILABLE")
                        strSIPAllowed = "1";
                    else
                        strSIPAllowed = "0";

                    if (strSWPAllowed.ToUpper() == "Yes".ToUpper())
                        strSWPAllowed = "1";
                    else
                        strSWPAllowed = "0";

                    // Exact "Y" gives "1". The result is then replaced by the sub-flag rule
                    // further down.
                    if (strSTPAllowed == "Y")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    if (strSwitchAllowed.ToUpper() == "AVAILABLE")
                        strSwitchAllowed = "1";
                    else
                        strSwitchAllowed = "0";

                    if (MFCommonMethods.ConstainsNA(strHoldingMode))
                        strHoldingMode = "";

                    if (MFCommonMethods.ConstainsNA(strRemark))
                        strRemark = "";

                    if (strDivReInvestFlag.ToUpper() == "Y")
                        strDivReInvestFlag = "1";
                    else if (strDivReInvestFlag.ToUpper() == "N")
                        strDivReInvestFlag = "0";
                    else
                        strDivReInvestFlag = "0";

                    strSIPFreq = strSIPFreq.Replace("or", "/");
                    strSIPFreq = strSIPFreq.Replace(" ", "");
                    // As in the "FTI" branch, the SWP list is replaced only once the SWP flag has
                    // become "1"; otherwise the feed's list stays.
                    if (strSWPAllowed == "1")
                    {
                        strSWPFreq = "Monthly/Quarterly/Weekly";
                    }

                    if (strSTPMonthlyStartingDate.Length > 0)
                        strSTPFreq += "Monthly/";
                    if (strSTPQuarterlyStartingDate.Length > 0)
                        strSTPFreq += "Quarterly/";
                    if (strSTPWeeklyStartingDate.Length > 0)
                        strSTPFreq += "Weekly/";

                    if (strSTPFreq.Length > 0)
                        strSTPFreq = strSTPFreq.Substring(0, strSTPFreq.Length - 1);

                    if (strSWPFixAppAllowed.ToUpper() == "Yes".ToUpper())
                        strSWPFixAppAllowed = "1";
                    else
                        strSWPFixAppAllowed = "0";

                    if (strSWPCapAppAllowed.ToUpper() == "Yes".ToUpper())
                        strSWPCapAppAllowed = "1";
                    else
                        strSWPCapAppAllowed = "0";

                    if (strSTPOutFixAppAllowed.ToUpper() == "Yes".ToUpper())
                        strSTPOutFixAppAllowed = "1";
                    else
                        strSTPOutFixAppAllowed = "0";

                    if (strSTPOutCapAppAllowed.ToUpper() == "Yes".ToUpper())
                        strSTPOutCapAppAllowed = "1";
                    else
                        strSTPOutCapAppAllowed = "0";

                    if (strSTPInAllowed.ToUpper() == "Yes".ToUpper())
                        strSTPInAllowed = "1";
                    else
                        strSTPInAllowed = "0";

                    // The final STP allowed flag comes from the three sub-flags converted just
                    // above, whatever value the feed's own STP field held.
                    if (strSTPOutFixAppAllowed == "1" ||
                        strSTPOutCapAppAllowed == "1" ||
                        strSTPInAllowed == "1")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    if (strSTPMonthlyStartingDate.Length > 0)
                        strSTPMonthlyStartingDate = MFCommonMethods.ExtractDates(strSTPMonthlyStartingDate);

                    if (strSTPQuarterlyStartingDate.Length > 0)
                        strSTPQuarterlyStartingDate = MFCommonMethods.ExtractDates(strSTPQuarterlyStartingDate);

                    if (strSTPWeeklyStartingDate.Length > 0)
                        strSTPWeeklyStartingDate = MFCommonMethods.ExtractDates(strSTPWeeklyStartingDate);

                    strDeleteFlag = "1";
                    break;
                // This branch accepts flags as "Yes" words, derives the option code from a yes/no
                // field, and stores launch and end dates month first.
                case "PMF":
                    // Dates are written as month/day/four-digit year, which is a different order
                    // from the day-month-year form used for the dividend date before the switch. A
                    // date that does not parse is kept as received.
                    if (DateTime.TryParse(strLaunchDate, out dtTemp))
                    {
                        strLaunchDate = dtTemp.ToString("MM/dd/yyyy");
                    }
                    if (DateTime.TryParse(strEndDate, out dtTemp))
                    {
                        strEndDate = dtTemp.ToString("MM/dd/yyyy");
                    }
                    if (DateTime.TryParse(strDividendDeclareDate, out dtTemp))
                    {
                        dtDividend = Convert.ToDateTime(dtTemp.ToString("MM/dd/yyyy"));
                    }
                    // "YES" in any case gives "1"; everything else, including "Y" and "", gives
                    // "0".
                    if (strDivReInvestFlag.ToUpper() == ("Yes".ToUpper()))
                    {
                        strDivReInvestFlag = "1";
                    }
                    else if (strDivReInvestFlag.ToUpper() == ("Yes".ToUpper()))
                    {
                        strDivReInvestFlag = "0";
                    }
                    else
                    {
                        strDivReInvestFlag = "0";
                    }
                    // The option field holds a yes/no answer here, and the reinvest flag just
                    // derived refines it, so this step must follow that one. "Yes" with flag "1"
                    // gives "DIVIDEND REINVESTMENT", and "Yes" with flag "0" gives "DIVIDEND". Any
                    // other value, even an already spelled-out name such as "DIVIDEND", becomes
                    // "GROWTH".
                    if (strOptionCode.ToUpper() == ("Yes".ToUpper())
                        && strDivReInvestFlag == "1")
                    {
                        strOptionCode = "DIVIDEND REINVESTMENT";
                    }
                    else if (strOptionCode.ToUpper() == ("Yes".ToUpper())
                        && strDivReInvestFlag == "0")
                    {
                        strOptionCode = "DIVIDEND";
                    }
                    else
                    {
                        strOptionCode = "GROWTH";
                    }
                    if (strPurchaseAllowed.ToUpper() == ("Yes".ToUpper()))
                    {
                        strPurchaseAllowed = "1";
                    }
                    else
                    {
                        strPurchaseAllowed = "0";
                    }
                    if (strRedeemAllowed.ToUpper() == ("Yes".ToUpper()))
                        strRedeemAllowed = "1";
                    else
                        strRedeemAllowed = "0";

                    if (strSIPAllowed.ToUpper() == ("Yes".ToUpper()))
                        strSIPAllowed = "1";
                    else
                        strSIPAllowed = "0";

                    if (strSWPAllowed.ToUpper() == ("Yes".ToUpper()))
                        strSWPAllowed = "1";
                    else
                        strSWPAllowed = "0";

                    // Unlike the flags around it, strSTPAllowed is compared with exact "Y", so
                    // "Yes" gives "0". This branch does not rebuild it from the sub-flags.
                    if (strSTPAllowed == "Y")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    if (strSwitchAllowed.ToUpper() == ("Yes".ToUpper()))
                        strSwitchAllowed = "1";
                    else
                        strSwitchAllowed = "0";

                    if (strSWPFixAppAllowed.ToUpper() == ("Yes".ToUpper()))
                        strSWPFixAppAllowed = "1";
                    else
                        strSWPFixAppAllowed = "0";

                    if (strSWPCapAppAllowed.ToUpper() == ("Yes".ToUpper()))
                        strSWPCapAppAllowed = "1";
                    else
                        strSWPCapAppAllowed = "0";

                    if (strSTPOutFixAppAllowed.ToUpper() == ("Yes".ToUpper()))
                        strSTPOutFixAppAllowed = "1";
                    else
                        strSTPOutFixAppAllowed = "0";

                    if (strSTPOutCapAppAllowed.ToUpper() == ("Yes".ToUpper()))
                        strSTPOutCapAppAllowed = "1";
                    else
                        strSTPOutCapAppAllowed = "0";

                    // The feed's own STP-in value is discarded. STP-in becomes "1" when either
                    // converted STP-out flag is "1", so this step must follow those two
                    // conversions.
                    if (strSTPOutFixAppAllowed == "1" ||
                        strSTPOutCapAppAllowed == "1")
                        strSTPInAllowed = "1";
                    else
                        strSTPInAllowed = "0";

                    if (strSTPMonthlyStartingDate.Length > 0)
                        strSTPMonthlyStartingDate = MFCommonMethods.ExtractDates(strSTPMonthlyStartingDate);

                    if (strSTPQuarterlyStartingDate.Length > 0)
                        strSTPQuarterlyStartingDate = MFCommonMethods.ExtractDates(strSTPQuarterlyStartingDate);

                    if (strSTPWeeklyStartingDate.Length > 0)
                        strSTPWeeklyStartingDate = MFCommonMethods.ExtractDates(strSTPWeeklyStartingDate);

                    // iTemp is declared inside this case, but C# scopes it to the whole switch
                    // block, which is why the "HSBC" branch can assign and use it. Wrapping this
                    // case in braces would stop that branch from compiling. A failed int.TryParse
                    // sets iTemp to 0, so "abc", "" and "12.5" all give "0", while " 12 " gives
                    // "12".
                    int iTemp = 0;
                    int.TryParse(strSTPFortnightlyMinPeriod, out iTemp);
                    strSTPFortnightlyMinPeriod = iTemp.ToString();
                    iTemp = 0;
                    int.TryParse(strSTPWeeklyMinPeriod, out iTemp);
                    strSTPWeeklyMinPeriod = iTemp.ToString();
                    iTemp = 0;
                    int.TryParse(strSTPQuarterlyMinPeriod, out iTemp);
                    strSTPQuarterlyMinPeriod = iTemp.ToString();
                    iTemp = 0;
                    int.TryParse(strSTPMonthlyMinPeriod, out iTemp);
                    strSTPMonthlyMinPeriod = iTemp.ToString();

                    strDeleteFlag = "1";
                    break;

                // This branch works case-insensitively on plan and sub-option codes, decodes "Z"
                // and "Y" letters, and rebuilds every frequency list from the starting dates that
                // are present.
                case "SCMF":
                    if (DateTime.TryParse(strLaunchDate, out dtTemp))
                    {
                        strLaunchDate = dtTemp.ToString("MM/dd/yyyy");
                    }
                    if (DateTime.TryParse(strEndDate, out dtTemp))
                    {
                        strEndDate = dtTemp.ToString("MM/dd/yyyy");
                    }
                    if (DateTime.TryParse(strDividendDeclareDate, out dtTemp))
                    {
                        dtDividend = Convert.ToDateTime(dtTemp.ToString("MM/dd/yyyy"));
                    }
                    // Upper-casing first makes the Contains tests below case-insensitive in this
                    // branch only. For example, "Equity Fund" becomes "EQUITY".
                    strPlanCode = strPlanCode.ToUpper();
                    if (strPlanCode.Contains("EQUITY"))
                        strPlanCode = "EQUITY";
                    else if (strPlanCode.Contains("INCOME"))
                        strPlanCode = "INCOME";
                    else if (strPlanCode.Contains("LIQUID"))
                        strPlanCode = "LIQUID";
                    else if (strPlanCode.Contains("GILT"))
                        strPlanCode = "GILT";
                    else if (strPlanCode.Contains("FOF"))
                        strPlanCode = "FOF";

                    // "Z" decodes to growth and "Y" to dividend, in either case. Any other code
                    // keeps its original text.
                    if (strOptionCode.ToUpper() == "Z")
                        strOptionCode = "GROWTH";
                    else if (strOptionCode.ToUpper() == "Y")
                        strOptionCode = "DIVIDEND";

                    // The sub-option is upper-cased before matching and stays upper-cased when it
                    // matches neither word. For example, "Open Ended" gives "OPEN".
                    strSubOptionCode = strSubOptionCode.ToUpper();
                    if (strSubOptionCode.Contains("OPEN"))
                        strSubOptionCode = "OPEN";
                    else if (strSubOptionCode.Contains("CLOSE"))
                        strSubOptionCode = "CLOSE";

                    // Here "Y" means reinvest; "Z" and everything else give "0".
                    if (strDivReInvestFlag.ToUpper() == "Y")
                        strDivReInvestFlag = "1";
                    else if (strDivReInvestFlag.ToUpper() == "Z")
                        strDivReInvestFlag = "0";
                    else
                        strDivReInvestFlag = "0";

                    if (strPurchaseAllowed.ToUpper() == "Y")
                        strPurchaseAllowed = "1";
                    else
                        strPurchaseAllowed = "0";

                    if (strRedeemAllowed.ToUpper() == "Y")
                        strRedeemAllowed = "1";
                    else
                        strRedeemAllowed = "0";

                    if (strSIPAllowed.ToUpper() == "Y")
                        strSIPAllowed = "1";
                    else
                        strSIPAllowed = "0";

                    if (strSWPAllowed.ToUpper() == "Yes".ToUpper())
                        strSWPAllowed = "1";
                    else
                        strSWPAllowed = "0";

                    // This compares with exact "Yes", so "YES" and "Y" both give "0", unlike the
                    // SWP test above.
                    if (strSTPAllowed == "Yes")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    if (strSwitchAllowed.ToUpper() == "Y")
                        strSwitchAllowed = "1";
                    else
                        strSwitchAllowed = "0";

                    // The feed's list is discarded and rebuilt from the weekly, monthly and
                    // quarterly SIP dates that are non-blank after Trim. A whitespace-only date
                    // counts as absent, and a null date throws at Trim. For example, weekly and
                    // monthly present gives "Weekly/Monthly/".
                    strSIPFreq = "";
                    if (strSIPWeeklyStartingDate.Trim().Length > 0)
                        strSIPFreq += "Weekly/";
                    if (strSIPMonthlyStartingDate.Trim().Length > 0)
                        strSIPFreq += "Monthly/";
                    if (strSIPQuarterlyStartingDate.Trim().Length > 0)
                        strSIPFreq += "Quarterly/";

                    // The SWP list is rebuilt from the weekly, quarterly and fortnightly SWP
                    // dates, following the same Trim rule.
                    strSWPFreq = "";
                    if (strSWPWeeklyStartingDate.Trim().Length > 0)
                        strSWPFreq += "Weekly/";
                    if (strSWPQuarterlyStartingDate.Trim().Length > 0)
                        strSWPFreq += "Quarterly/";
                    if (strSWPFortnightlyStartingDate.Trim().Length > 0)
                        strSWPFreq += "Fortnightly/";

                    // The STP list is rebuilt from the quarterly and fortnightly STP dates alone.
                    strSTPFreq = "";
                    if (strSTPQuarterlyStartingDate.Trim().Length > 0)
                        strSTPFreq += "Quarterly/";
                    if (strSTPFortnightlyStartingDate.Trim().Length > 0)
                        strSTPFreq += "Fortnightly/";

                    // Both SWP sub-flags copy the main SWP flag, so this must come after that flag
                    // has been converted to "1" or "0".
                    if (strSWPAllowed == "1")
                    {
                        strSWPFixAppAllowed = "1";
                        strSWPCapAppAllowed = "1";
                    }
                    else
                    {
                        strSWPFixAppAllowed = "0";
                        strSWPCapAppAllowed = "0";
                    }
                    // All three STP sub-flags copy the main STP flag, which was set from exact
                    // "Yes" above.
                    if (strSTPAllowed == "1")
                    {
                        strSTPOutFixAppAllowed = "1";
                        strSTPOutCapAppAllowed = "1";
                        strSTPInAllowed = "1";
                    }
                    else
                    {
                        strSTPOutFixAppAllowed = "0";
                        strSTPOutCapAppAllowed = "0";
                        strSTPInAllowed = "0";
                    }

                    strDeleteFlag = "1";
                    break;

                // Both codes share this branch, which maps "G" and "B" letters, marks open-ended
                // sub-options, and converts every flag from "Y".
                case "TATA":
                case "KMF":
                    if (strPlanCode.Contains("EQUITY"))
                        strPlanCode = "EQUITY";
                    else if (strPlanCode.Contains("DEBT"))
                        strPlanCode = "DEBT";
                    else if (strPlanCode.Contains("LIQUID"))
                        strPlanCode = "LIQUID";
                    else if (strPlanCode.Contains("INCOME"))
                        strPlanCode = "INCOME";
                    else if (strPlanCode.Contains("BALANCE"))
                        strPlanCode = "BALANCE";

                    // Only "G" and "B" change value here; every other option code passes through
                    // unchanged.
                    if (strOptionCode == "DIVIDEND")
                        strOptionCode = "DIVIDEND";
                    else if (strOptionCode == "G")
                        strOptionCode = "GROWTH";
                    else if (strOptionCode == "REINVESTMENT")
                        strOptionCode = "REINVESTMENT";
                    else if (strOptionCode == "B")
                        strOptionCode = "BONUS";

                    // Any sub-option containing "OPEN" (case-sensitive) becomes "OPENENDED";
                    // otherwise the field is left as received.
                    if (strSubOptionCode.Contains("OPEN"))
                        strSubOptionCode = "OPENENDED";
                    if (strDivReInvestFlag.ToUpper() == "Y")
                        strDivReInvestFlag = "1";
                    else
                        strDivReInvestFlag = "0";

                    if (strPurchaseAllowed.ToUpper() == "Y")
                        strPurchaseAllowed = "1";
                    else
                        strPurchaseAllowed = "0";

                    if (strRedeemAllowed.ToUpper() == "Y")
                        strRedeemAllowed = "1";
                    else
                        strRedeemAllowed = "0";

                    if (strSIPAllowed.ToUpper() == "Y")
                        strSIPAllowed = "1";
                    else
                        strSIPAllowed = "0";

                    if (strSWPAllowed.ToUpper() == "Y")
                        strSWPAllowed = "1";
                    else
                        strSWPAllowed = "0";

                    // Here STP allowed is upper-cased before the test, and it keeps this value:
                    // the sub-flags below are converted but do not feed it.
                    if (strSTPAllowed.ToUpper() == "Y")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    if (strSwitchAllowed.ToUpper() == "Y")
                        strSwitchAllowed = "1";
                    else
                        strSwitchAllowed = "0";

                    strSIPFreq = strSIPFreq.Replace("or", "/");
                    strSIPFreq = strSIPFreq.Replace(" ", "");

                    if (strSWPFixAppAllowed.ToUpper() == "Y")
                        strSWPFixAppAllowed = "1";
                    else
                        strSWPFixAppAllowed = "0";

                    if (strSWPCapAppAllowed.ToUpper() == "Y")
                        strSWPCapAppAllowed = "1";
                    else
                        strSWPCapAppAllowed = "0";

                    if (strSTPOutFixAppAllowed.ToUpper() == "Y")
                        strSTPOutFixAppAllowed = "1";
                    else
                        strSTPOutFixAppAllowed = "0";

                    if (strSTPOutCapAppAllowed.ToUpper() == "Y")
                        strSTPOutCapAppAllowed = "1";
                    else
                        strSTPOutCapAppAllowed = "0";

                    if (strSTPInAllowed.ToUpper() == "Y")
                        strSTPInAllowed = "1";
                    else
                        strSTPInAllowed = "0";

                    strDeleteFlag = "1";
                    break;

                // This branch reads the reinvest flag as text phrases, clears "NOT APPLICABLE"
                // options and NA markers, and rebuilds STP allowed from its sub-flags.
                case "ICICI":
                    if (strPlanCode.Contains("EQUITY"))
                        strPlanCode = "EQUITY";
                    else if (strPlanCode.Contains("CASH"))
                        strPlanCode = "CASH";
                    else if (strPlanCode.Contains("DEBT"))
                        strPlanCode = "DEBT";
                    else if (strPlanCode.Contains("GILT"))
                        strPlanCode = "GILT";

                    // Only "NOT APPLICABLE" changes value, becoming ""; every other code passes
                    // through as received.
                    if (strOptionCode == "DIVIDEND")
                        strOptionCode = "DIVIDEND";
                    else if (strOptionCode == "GROWTH")
                        strOptionCode = "GROWTH";
                    else if (strOptionCode == "REINVESTMENT")
                        strOptionCode = "REINVESTMENT";
                    else if (strOptionCode == "BONUS")
                        strOptionCode = "BONUS";
                    else if (strOptionCode == "NOT APPLICABLE")
                        strOptionCode = "";

                    // The feed's flag is upper-cased before comparison, so "Payout & Reinvestment"
                    // or "reinvestment" gives "1", and anything else gives "0".
                    if (strDivReInvestFlag.ToUpper() == "PAYOUT & REINVESTMENT")
                        strDivReInvestFlag = "1";
                    else if (strDivReInvestFlag.ToUpper() == "REINVESTMENT")
                        strDivReInvestFlag = "1";
                    else
                        strDivReInvestFlag = "0";

                    if (strPurchaseAllowed.ToUpper() == "Y")
                        strPurchaseAllowed = "1";
                    else
                        strPurchaseAllowed = "0";

                    if (strRedeemAllowed.ToUpper() == "Y")
                        strRedeemAllowed = "1";
                    else
                        strRedeemAllowed = "0";

                    if (strSIPAllowed.ToUpper() == "Y")
                        strSIPAllowed = "1";
                    else
                        strSIPAllowed = "0";

                    if (strSWPAllowed.ToUpper() == "Y")
                        strSWPAllowed = "1";
                    else
                        strSWPAllowed = "0";

                    if (strSTPAllowed == "Y")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    if (strSwitchAllowed.ToUpper() == "Y")
                        strSwitchAllowed = "1";
                    else
                        strSwitchAllowed = "0";

                    if (MFCommonMethods.ConstainsNA(strHoldingMode))
                        strHoldingMode = "";

                    if (MFCommonMethods.ConstainsNA(strRemark))
                        strRemark = "";

                    strSIPFreq = strSIPFreq.Replace("or", "/");
                    strSIPFreq = strSIPFreq.Replace(" ", "");

                    if (strSWPFixAppAllowed.ToUpper() == "Y")
                        strSWPFixAppAllowed = "1";
                    else
                        strSWPFixAppAllowed = "0";

                    if (strSWPCapAppAllowed.ToUpper() == "Y")
                        strSWPCapAppAllowed = "1";
                    else
                        strSWPCapAppAllowed = "0";

                    if (strSTPOutFixAppAllowed.ToUpper() == "Y")
                        strSTPOutFixAppAllowed = "1";
                    else
                        strSTPOutFixAppAllowed = "0";

                    if (strSTPOutCapAppAllowed.ToUpper() == "Y")
                        strSTPOutCapAppAllowed = "1";
                    else
                        strSTPOutCapAppAllowed = "0";

                    if (strSTPInAllowed.ToUpper() == "Y")
                        strSTPInAllowed = "1";
                    else
                        strSTPInAllowed = "0";

                    // As in the other branches that rebuild it, the final STP allowed comes from
                    // the converted sub-flags and replaces the value from exact "Y" above.
                    if (strSTPOutFixAppAllowed == "1" ||
                        strSTPOutCapAppAllowed == "1" ||
                        strSTPInAllowed == "1")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    strDeleteFlag = "1";
                    break;

                // In this branch purchase and redeem are judged from amount fields, several flags
                // are fixed values, and SIP and STP frequencies arrive as letter codes.
                case "SBI":
                    // Codes are upper-cased first, so "dd" gives "DAILY DIVIDEND". A code that is
                    // not listed keeps its original text.
                    if (strOptionCode.ToUpper() == "G")
                        strOptionCode = "GROWTH";
                    else if (strOptionCode.ToUpper() == "D")
                        strOptionCode = "DIVIDEND";
                    else if (strOptionCode.ToUpper() == "B")
                        strOptionCode = "BONUS";
                    else if (strOptionCode.ToUpper() == "C")
                        strOptionCode = "CASH";
                    else if (strOptionCode.ToUpper() == "DD")
                        strOptionCode = "DAILY DIVIDEND";
                    else if (strOptionCode.ToUpper() == "FD")
                        strOptionCode = "FORNIGHT DIVIDEND";
                    else if (strOptionCode.ToUpper() == "WD")
                        strOptionCode = "WEEKLY DIVIDEND";
                    else if (strOptionCode.ToUpper() == "MD")
                        strOptionCode = "MONTHLY DIVIDEND";
                    else if (strOptionCode.ToUpper() == "QD")
                        strOptionCode = "QUARTERLY DIVIDEND";
                    else if (strOptionCode.ToUpper() == "AD")
                        strOptionCode = "ANNUAL DIVIDEND";

                    // The reinvest flag is fixed at "0" in this branch, whatever the feed held.
                    strDivReInvestFlag = "0";

                    // Purchase is off only when the amount is exactly the string "0". "0.00", " 0"
                    // and "" all give "1".
                    if (strPurchaseMultiplesAmountForNewInvestors == "0")
                        strPurchaseAllowed = "0";
                    else
                        strPurchaseAllowed = "1";

                    // Redeem follows the same exact-"0" string test on the minimum redeem amount.
                    if (strMinRedeemAmount == "0")
                        strRedeemAllowed = "0";
                    else
                        strRedeemAllowed = "1";

                    // Expands letter codes as in the "RMF" branch, so "MQ" gives
                    // "Monthly/Quarterly", but there is no special case for "Y".
                    strTemp = "";
                    if (strSIPFreq.Contains("M"))
                        strTemp += "Monthly/";
                    if (strSIPFreq.Contains("Q"))
                        strTemp += "Quarterly/";
                    if (strSIPFreq.Contains("W"))
                        strTemp += "Weekly/";
                    if (strSIPFreq.Contains("F"))
                        strTemp += "Fortnightly/";
                    if (strTemp.Length > 0)
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                    strSIPFreq = strTemp;

                    if (strSIPFreq.Length > 0)
                        strSIPAllowed = "0";
                    else
                    {
                        strSIPAllowed = "1";
                        strSIPMonthlyStartingDate = "ABD";
                        strSIPQuarterlyStartingDate = "ABD";
                    }

                    // The SWP flag and both SWP sub-flags are forced off, whatever the feed held.
                    strSWPAllowed = "0";
                    strSWPCapAppAllowed = "0";
                    strSWPFixAppAllowed = "0";

                    // Expands STP letter codes the same way before the STP flags are set from the
                    // resulting list.
                    strTemp = "";
                    if (strSTPFreq.Contains("M"))
                        strTemp += "Monthly/";
                    if (strSTPFreq.Contains("Q"))
                        strTemp += "Quarterly/";
                    if (strSTPFreq.Contains("W"))
                        strTemp += "Weekly/";
                    if (strSTPFreq.Contains("F"))
                        strTemp += "Fortnightly/";
                    if (strTemp.Length > 0)
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                    strSTPFreq = strTemp;
                    if (strSTPFreq.Length > 0)
                    {
                        strSTPAllowed = "0";
                        strSTPInAllowed = "0";
                        strSTPOutCapAppAllowed = "0";
                        strSTPOutFixAppAllowed = "0";
                    }
                    else
                    {
                        strSTPAllowed = "1";
                        strSTPInAllowed = "1";
                        strSTPOutCapAppAllowed = "1";
                        strSTPOutFixAppAllowed = "1";
                        strSTPMonthlyStartingDate = "ABD";
                        strSTPQuarterlyStartingDate = "ABD";
                    }

                    // The switch flag is forced off in this branch.
                    strSwitchAllowed = "0";
                    strDeleteFlag = "1";
                    break;

                // This branch and the two that follow it share the same rules, and they differ
                // only in how the switch flag is compared. Blank purchase and redeem fields count
                // as allowed here.
                case "SBMF":
                    // An empty purchase field counts as allowed. For example, "" gives "1", "y"
                    // gives "1" and "N" gives "0".
                    if (strPurchaseAllowed.ToUpper() == "Y" || strPurchaseAllowed.Length == 0)
                        strPurchaseAllowed = "1";
                    else
                        strPurchaseAllowed = "0";

                    if (strRedeemAllowed.ToUpper() == "Y" || strRedeemAllowed.Length == 0)
                        strRedeemAllowed = "1";
                    else
                        strRedeemAllowed = "0";

                    if (strSIPAllowed.ToUpper() == "Y")
                        strSIPAllowed = "1";
                    else
                        strSIPAllowed = "0";

                    if (strSWPAllowed.ToUpper() == "Y")
                        strSWPAllowed = "1";
                    else
                        strSWPAllowed = "0";

                    if (strSTPAllowed == "Y")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    // The "or"-to-slash rewrite and space removal follow the same rule as earlier
                    // branches.
                    strSIPFreq = strSIPFreq.Replace("or", "/");
                    strSIPFreq = strSIPFreq.Replace(" ", "");

                    if (strSWPFixAppAllowed.ToUpper() == "Y")
                        strSWPFixAppAllowed = "1";
                    else
                        strSWPFixAppAllowed = "0";

                    if (strSWPCapAppAllowed.ToUpper() == "Y")
                        strSWPCapAppAllowed = "1";
                    else
                        strSWPCapAppAllowed = "0";

                    if (strSTPOutFixAppAllowed.ToUpper() == "Y")
                        strSTPOutFixAppAllowed = "1";
                    else
                        strSTPOutFixAppAllowed = "0";

                    if (strSTPOutCapAppAllowed.ToUpper() == "Y")
                        strSTPOutCapAppAllowed = "1";
                    else
                        strSTPOutCapAppAllowed = "0";

                    if (strSTPInAllowed.ToUpper() == "Y")
                        strSTPInAllowed = "1";
                    else
                        strSTPInAllowed = "0";

                    // This replaces the exact-"Y" result above with the result derived from the
                    // three converted sub-flags.
                    if (strSTPOutFixAppAllowed == "1" ||
                        strSTPOutCapAppAllowed == "1" ||
                        strSTPInAllowed == "1")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    if (strDivReInvestFlag.ToUpper() == "Y")
                        strDivReInvestFlag = "1";
                    else if (strDivReInvestFlag.ToUpper() == "N")
                        strDivReInvestFlag = "0";
                    else
                        strDivReInvestFlag = "0";

                    // In this branch the switch flag is upper-cased before the test, so "y" gives
                    // "1".
                    if (strSwitchAllowed.ToUpper() == "Y")
                        strSwitchAllowed = "1";
                    else
                        strSwitchAllowed = "0";

                    strDeleteFlag = "1";
                    break;

                // Same rules as the previous branch, except that the switch flag below is compared
                // with exact "Y".
                case "OMF":
                    if (strPurchaseAllowed.ToUpper() == "Y" || strPurchaseAllowed.Length == 0)
                        strPurchaseAllowed = "1";
                    else
                        strPurchaseAllowed = "0";

                    if (strRedeemAllowed.ToUpper() == "Y" || strRedeemAllowed.Length == 0)
                        strRedeemAllowed = "1";
                    else
                        strRedeemAllowed = "0";

                    if (strSIPAllowed.ToUpper() == "Y")
                        strSIPAllowed = "1";
                    else
                        strSIPAllowed = "0";

                    if (strSWPAllowed.ToUpper() == "Y")
                        strSWPAllowed = "1";
                    else
                        strSWPAllowed = "0";

                    if (strSTPAllowed == "Y")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    strSIPFreq = strSIPFreq.Replace("or", "/");
                    strSIPFreq = strSIPFreq.Replace(" ", "");

                    if (strSWPFixAppAllowed.ToUpper() == "Y")
                        strSWPFixAppAllowed = "1";
                    else
                        strSWPFixAppAllowed = "0";

                    if (strSWPCapAppAllowed.ToUpper() == "Y")
                        strSWPCapAppAllowed = "1";
                    else
                        strSWPCapAppAllowed = "0";

                    if (strSTPOutFixAppAllowed.ToUpper() == "Y")
                        strSTPOutFixAppAllowed = "1";
                    else
                        strSTPOutFixAppAllowed = "0";

                    if (strSTPOutCapAppAllowed.ToUpper() == "Y")
                        strSTPOutCapAppAllowed = "1";
                    else
                        strSTPOutCapAppAllowed = "0";

                    if (strSTPInAllowed.ToUpper() == "Y")
                        strSTPInAllowed = "1";
                    else
                        strSTPInAllowed = "0";

                    if (strSTPOutFixAppAllowed == "1" ||
                        strSTPOutCapAppAllowed == "1" ||
                        strSTPInAllowed == "1")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    if (strDivReInvestFlag.ToUpper() == "Y")
                        strDivReInvestFlag = "1";
                    else if (strDivReInvestFlag.ToUpper() == "N")
                        strDivReInvestFlag = "0";
                    else
                        strDivReInvestFlag = "0";

                    // An exact comparison, so "y" gives "0" here.
                    if (strSwitchAllowed == "Y")
                        strSwitchAllowed = "1";
                    else
                        strSwitchAllowed = "0";

                    strDeleteFlag = "1";
                    break;

                // Same rules as the previous branch, including the exact "Y" test on the switch
                // flag.
                case "ING":
                    if (strPurchaseAllowed.ToUpper() == "Y" || strPurchaseAllowed.Length == 0)
                        strPurchaseAllowed = "1";
                    else
                        strPurchaseAllowed = "0";

                    if (strRedeemAllowed.ToUpper() == "Y" || strRedeemAllowed.Length == 0)
                        strRedeemAllowed = "1";
                    else
                        strRedeemAllowed = "0";

                    if (strSIPAllowed.ToUpper() == "Y")
                        strSIPAllowed = "1";
                    else
                        strSIPAllowed = "0";

                    if (strSWPAllowed.ToUpper() == "Y")
                        strSWPAllowed = "1";
                    else
                        strSWPAllowed = "0";

                    if (strSTPAllowed == "Y")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    strSIPFreq = strSIPFreq.Replace("or", "/");
                    strSIPFreq = strSIPFreq.Replace(" ", "");

                    if (strSWPFixAppAllowed.ToUpper() == "Y")
                        strSWPFixAppAllowed = "1";
                    else
                        strSWPFixAppAllowed = "0";

                    if (strSWPCapAppAllowed.ToUpper() == "Y")
                        strSWPCapAppAllowed = "1";
                    else
                        strSWPCapAppAllowed = "0";

                    if (strSTPOutFixAppAllowed.ToUpper() == "Y")
                        strSTPOutFixAppAllowed = "1";
                    else
                        strSTPOutFixAppAllowed = "0";

                    if (strSTPOutCapAppAllowed.ToUpper() == "Y")
                        strSTPOutCapAppAllowed = "1";
                    else
                        strSTPOutCapAppAllowed = "0";

                    if (strSTPInAllowed.ToUpper() == "Y")
                        strSTPInAllowed = "1";
                    else
                        strSTPInAllowed = "0";

                    if (strSTPOutFixAppAllowed == "1" ||
                        strSTPOutCapAppAllowed == "1" ||
                        strSTPInAllowed == "1")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    if (strDivReInvestFlag.ToUpper() == "Y")
                        strDivReInvestFlag = "1";
                    else if (strDivReInvestFlag.ToUpper() == "N")
                        strDivReInvestFlag = "0";
                    else
                        strDivReInvestFlag = "0";

                    if (strSwitchAllowed == "Y")
                        strSwitchAllowed = "1";
                    else
                        strSwitchAllowed = "0";

                    strDeleteFlag = "1";
                    break;

                // This branch remaps option and sub-option text, judges purchase and redeem from
                // amount fields, and turns abbreviated SIP frequencies into words.
                case "HSBC":
                    if (strPlanCode.Contains("EQUITY"))
                        strPlanCode = "EQUITY";
                    else if (strPlanCode.Contains("DEBT"))
                        strPlanCode = "DEBT";
                    else if (strPlanCode.Contains("LIQUID"))
                        strPlanCode = "LIQUID";

                    // The nested switch is exact and case-sensitive. "PAYOUT/REINVEST" becomes
                    // "REINVESTMENT" and "NOT APPLICABLE" becomes "GROWTH"; any code not listed
                    // keeps its text.
                    switch (strOptionCode)
                    {
                        case "DIVIDEND":
                            strOptionCode = "DIVIDEND";
                            break;
                        case "GROWTH":
                            strOptionCode = "GROWTH";
                            break;
                        case "REINVESTMENT":
                            strOptionCode = "REINVESTMENT";
                            break;
                        case "BONUS":
                            strOptionCode = "BONUS";
                            break;
                        case "PAYOUT/REINVEST":
                            strOptionCode = "REINVESTMENT";
                            break;
                        case "NOT APPLICABLE":
                            strOptionCode = "GROWTH";
                            break;
                    }

                    // Unlike the other branches, an unmatched sub-option is cleared to "". "OPEN"
                    // is tested first, so text containing both "OPEN" and "LOCK" gives
                    // "OPENENDED".
                    if (strSubOptionCode.Contains("OPEN"))
                        strSubOptionCode = "OPENENDED";
                    else if (strSubOptionCode.Contains("CLOSE"))
                        strSubOptionCode = "CLOSEENDED";
                    else if (strSubOptionCode.Contains("LOCK"))
                        strSubOptionCode = "INTERVALSCHEME";
                    else
                        strSubOptionCode = "";

                    // The same phrase rule as the "ICICI" branch: either phrase, in any case,
                    // gives "1".
                    if (strDivReInvestFlag.ToUpper() == "PAYOUT & REINVESTMENT") 
                        strDivReInvestFlag = "1";
                    else if (strDivReInvestFlag.ToUpper() == "REINVESTMENT")
                        strDivReInvestFlag = "1";
                    else
                        strDivReInvestFlag = "0";

                    // Purchase is off only when all three amount strings are exactly "0". A single
                    // "" or "0.00" among them gives "1".
                    if (strPurchaseMultiplesAmountForNewInvestors == "0"
                        && strAddInInvestmentAmountForExistingInvestors == "0"
                        && strAdditionAllInvestmentMultiplesForExistingInvestors == "0")
                        strPurchaseAllowed = "0";
                    else
                        strPurchaseAllowed = "1";

                    // Redeem follows the same all-three-exact-"0" rule on its own amount fields.
                    if (strMinBalanceAmount == "0"
                        && strMinRedeemAmount == "0"
                        && strRedeemMultiplesAmount == "0")
                        strRedeemAllowed = "0";
                    else
                        strRedeemAllowed = "1";

                    if (strSIPFreq.Length > 0)
                        strSIPAllowed = "0";
                    else
                        strSIPAllowed = "1";

                    if (strSTPFreq.Length > 0)
                        strSTPAllowed = "0";
                    else
                        strSTPAllowed = "1";

                    // SWP and switch are forced off in this branch.
                    strSWPAllowed = "0";
                    strSwitchAllowed = "0";

                    if (MFCommonMethods.ConstainsNA(strHoldingMode))
                        strHoldingMode = "";

                    if (MFCommonMethods.ConstainsNA(strRemark))
                        strRemark = "";

                    // Turns the abbreviated list into words. For example, "Mthly or Qtrly" becomes
                    // "Mthly/Qtrly" and then "Monthly/Quarterly". Any other token is dropped, so a
                    // list holding neither abbreviation ends as "".
                    strSIPFreq = strSIPFreq.Replace("or", "/");
                    strSIPFreq = strSIPFreq.Replace(" ", "");

                    strTemp = "";
                    if (strSIPFreq.Contains("Mthly"))
                        strTemp += "Monthly/";
                    if (strSIPFreq.Contains("Qtrly"))
                        strTemp += "Quarterly/";
                    if (strTemp.Length > 0)
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                    strSIPFreq = strTemp;

                    // This reuses the iTemp declared in the "PMF" section. A failed parse leaves
                    // 0, so "abc" gives "0".
                    iTemp = 0;
                    int.TryParse(strSIPMinDues, out iTemp);
                    strSIPMinDues = iTemp.ToString();

                    // Both SWP sub-flags are set to "1" unconditionally in this branch.
                    strSWPFixAppAllowed = "1";
                    strSWPCapAppAllowed = "1";

                    strSTPOutFixAppAllowed = "1";
                    strSTPOutCapAppAllowed = "1";
                    strSTPInAllowed = "1";
                    // With all three sub-flags just set to "1", this always leaves strSTPAllowed
                    // as "1", replacing the value from the frequency check above.
                    if (strSTPOutFixAppAllowed == "1" ||
                        strSTPOutCapAppAllowed == "1" ||
                        strSTPInAllowed == "1")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    strDeleteFlag = "1";
                    break;

                // This branch writes launch and end dates month first and converts every flag from
                // "Y". It does not rebuild STP allowed and does not set the delete flag.
                case "UTI":
                    // Dates that parse are written month/day/four-digit year; dates that do not
                    // parse stay as received.
                    if (DateTime.TryParse(strLaunchDate, out dtTemp))
                    {
                        strLaunchDate = dtTemp.ToString("MM/dd/yyyy");
                    }
                    if (DateTime.TryParse(strEndDate, out dtTemp))
                    {
                        strEndDate = dtTemp.ToString("MM/dd/yyyy");
                    }
                    if (DateTime.TryParse(strDividendDeclareDate, out dtTemp))
                    {
                        dtDividend = Convert.ToDateTime(dtTemp.ToString("MM/dd/yyyy"));
                    }
                    if (strPurchaseAllowed.ToUpper() == "Y")
                        strPurchaseAllowed = "1";
                    else
                        strPurchaseAllowed = "0";

                    if (strRedeemAllowed.ToUpper() == "Y")
                        strRedeemAllowed = "1";
                    else
                        strRedeemAllowed = "0";

                    if (strSIPAllowed.ToUpper() == "Y")
                        strSIPAllowed = "1";
                    else
                        strSIPAllowed = "0";

                    if (strSWPAllowed.ToUpper() == "Y")
                        strSWPAllowed = "1";
                    else
                        strSWPAllowed = "0";

                    // Here STP allowed is upper-cased before the exact "Y" test, and it keeps this
                    // value, because the sub-flags below do not feed it.
                    if (strSTPAllowed.ToUpper() == "Y")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    if (strSwitchAllowed.ToUpper() == "Y")
                        strSwitchAllowed = "1";
                    else
                        strSwitchAllowed = "0";

                    if (strDivReInvestFlag.ToUpper() == "Y")
                        strDivReInvestFlag = "1";
                    else if (strDivReInvestFlag.ToUpper() == "N")
                        strDivReInvestFlag = "0";
                    else
                        strDivReInvestFlag = "0";

                    if (strSWPFixAppAllowed.ToUpper() == "Y")
                        strSWPFixAppAllowed = "1";
                    else
                        strSWPFixAppAllowed = "0";

                    if (strSWPCapAppAllowed.ToUpper() == "Y")
                        strSWPCapAppAllowed = "1";
                    else
                        strSWPCapAppAllowed = "0";

                    if (strSTPOutFixAppAllowed.ToUpper() == "Y")
                        strSTPOutFixAppAllowed = "1";
                    else
                        strSTPOutFixAppAllowed = "0";

                    if (strSTPOutCapAppAllowed.ToUpper() == "Y")
                        strSTPOutCapAppAllowed = "1";
                    else
                        strSTPOutCapAppAllowed = "0";

                    if (strSTPInAllowed.ToUpper() == "Y")
                        strSTPInAllowed = "1";
                    else
                        strSTPInAllowed = "0";

                    // Unlike the "FTI" and similar branches, this one also passes the fortnightly
                    // STP date through ExtractDates.
                    if (strSTPMonthlyStartingDate.Length > 0)
                        strSTPMonthlyStartingDate = MFCommonMethods.ExtractDates(strSTPMonthlyStartingDate);

                    if (strSTPQuarterlyStartingDate.Length > 0)
                        strSTPQuarterlyStartingDate = MFCommonMethods.ExtractDates(strSTPQuarterlyStartingDate);

                    if (strSTPWeeklyStartingDate.Length > 0)
                        strSTPWeeklyStartingDate = MFCommonMethods.ExtractDates(strSTPWeeklyStartingDate);

                    if (strSTPFortnightlyStartingDate.Length > 0)
                        strSTPFortnightlyStartingDate = MFCommonMethods.ExtractDates(strSTPFortnightlyStartingDate);

                    break;
                // The scheme code was not prefixed for this code (see the test before the switch).
                case "DEFAULT":
                    // Launch and end dates go through ConvertToNormalDate even when empty. The NFO
                    // date is converted only when bNFO is set, and the FMP maturity date only when
                    // it is non-empty.
                    strLaunchDate = MFCommonMethods.ConvertToNormalDate(strLaunchDate);
                    strEndDate = MFCommonMethods.ConvertToNormalDate(strEndDate);
                    if (bNFO)
                    {
                        strNFOExecDate = MFCommonMethods.ConvertToNormalDate(strNFOExecDate);
                    }
                    if (strFMPMaturityDate.Length > 0)
                    {
                        strFMPMaturityDate = MFCommonMethods.ConvertToNormalDate(strFMPMaturityDate);
                    }

                    // Every flag in this branch is converted with the "Y" rule in either case, and
                    // no flag is derived from another.
                    if (strPurchaseAllowed.ToUpper() == "Y")
                        strPurchaseAllowed = "1";
                    else
                        strPurchaseAllowed = "0";

                    if (strRedeemAllowed.ToUpper() == "Y")
                        strRedeemAllowed = "1";
                    else
                        strRedeemAllowed = "0";

                    if (strSIPAllowed.ToUpper() == "Y")
                        strSIPAllowed = "1";
                    else
                        strSIPAllowed = "0";

                    if (strSWPAllowed.ToUpper() == "Y")
                        strSWPAllowed = "1";
                    else
                        strSWPAllowed = "0";

                    if (strSTPAllowed.ToUpper() == "Y")
                        strSTPAllowed = "1";
                    else
                        strSTPAllowed = "0";

                    if (strSwitchAllowed.ToUpper() == "Y")
                        strSwitchAllowed = "1";
                    else
                        strSwitchAllowed = "0";

                    if (strSWPFixAppAllowed.ToUpper() == "Y")
                        strSWPFixAppAllowed = "1";
                    else
                        strSWPFixAppAllowed = "0";

                    if (strSWPCapAppAllowed.ToUpper() == "Y")
                        strSWPCapAppAllowed = "1";
                    else
                        strSWPCapAppAllowed = "0";

                    if (strSTPOutFixAppAllowed.ToUpper() == "Y")
                        strSTPOutFixAppAllowed = "1";
                    else
                        strSTPOutFixAppAllowed = "0";

                    if (strSTPOutCapAppAllowed.ToUpper() == "Y")
                        strSTPOutCapAppAllowed = "1";
                    else
                        strSTPOutCapAppAllowed = "0";

                    if (strSTPInAllowed.ToUpper() == "Y")
                        strSTPInAllowed = "1";
                    else
                        strSTPInAllowed = "0";

                    // All four STP starting dates are converted here, each only when non-empty.
                    if (strSTPMonthlyStartingDate.Length > 0)
                        strSTPMonthlyStartingDate = MFCommonMethods.ExtractDates(strSTPMonthlyStartingDate);

                    if (strSTPQuarterlyStartingDate.Length > 0)
                        strSTPQuarterlyStartingDate = MFCommonMethods.ExtractDates(strSTPQuarterlyStartingDate);

                    if (strSTPWeeklyStartingDate.Length > 0)
                        strSTPWeeklyStartingDate = MFCommonMethods.ExtractDates(strSTPWeeklyStartingDate);

                    if (strSTPFortnightlyStartingDate.Length > 0)
                        strSTPFortnightlyStartingDate = MFCommonMethods.ExtractDates(strSTPFortnightlyStartingDate);

                    break;
            }

            // Whatever the house, the STP starting dates are stored in the form that ProcessData
            // gives SIP and SWP dates. Dates a branch has already put in that form stay as they are.
            if (strSTPMonthlyStartingDate.Length > 0)
                strSTPMonthlyStartingDate = MFCommonMethods.ExtractDates(strSTPMonthlyStartingDate);
            if (strSTPQuarterlyStartingDate.Length > 0)
                strSTPQuarterlyStartingDate = MFCommonMethods.ExtractDates(strSTPQuarterlyStartingDate);
            if (strSTPWeeklyStartingDate.Length > 0)
                strSTPWeeklyStartingDate = MFCommonMethods.ExtractDates(strSTPWeeklyStartingDate);
            if (strSTPFortnightlyStartingDate.Length > 0)
                strSTPFortnightlyStartingDate = MFCommonMethods.ExtractDates(strSTPFortnightlyStartingDate);
        }
    }
}
