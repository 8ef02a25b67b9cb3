/*
 * Normalises the raw text fields of one scheme record in place so they are ready to be stored.
 * ProcessData first blanks or zeroes every field of a facility whose Allowed flag is "N". It then
 * runs the amount fields through MFCommonMethods.ConvertAmountDBFormat, gives missing dates a
 * fixed default, and rewrites loads as percentages and cut-offs as 12-hour times. After that it
 * clears NA markers in the SIP, SWP and STP fields, and finally turns the Y/N flags into booleans.
 * The zeroing has to come first, so that every later step sees "0" or "" rather than whatever text
 * the source held.
 */
using System;

namespace LORVETRO.MutualFundBL
{
    public partial class SchemeMaster
    {
        /// <summary>
        /// Reads and writes only the class's own fields and returns nothing. Several checks below
        /// call Length or ToUpper directly, so those fields must be non-null before this runs.
        /// </summary>
        public void ProcessData()
        {

            // With purchase disabled, every purchase amount becomes "0" before the conversions
            // below run. The cut-off becomes "", which DateTime.TryParse rejects, so the time
            // formatting further down leaves it empty.
            if (strPurchaseAllowed == "N")
            {
                strPurchaseCutOffTime = "";
                strMinPurchaseAmountForNewInvestors = "0";
                strPurchaseMultiplesAmountForNewInvestors = "0";
                strAddInInvestmentAmountForExistingInvestors = "0";
                strAdditionAllInvestmentMultiplesForExistingInvestors = "0";

            }
            // Redemption is handled the same way: amounts and units are zeroed, and the cleared
            // cut-off time skips the time reformatting further down.
            if (strRedeemAllowed == "N")
            {
                strRedeemCutOffTime = "";
                strMinRedeemAmount = "0";
                strRedeemMultiplesAmount = "0";
                strMinBalanceAmount = "0";
                strMinRedeemUnits = "0";
                strRedeemMultiplesUnits = "0";
                strMinBalanceUnits = "0";


            }
            // Emptying the frequency and starting dates makes the Length checks below skip
            // ExtractDates for them. Min dues set to "0" passes through the "MONTHS" stripping
            // unchanged.
            if (strSIPAllowed == "N")
            {
                strSIPFreq = "";
                strSIPMonthlyStartingDate = "";
                strSIPQuarterlyStartingDate = "";
                strSIPWeeklyStartingDate = "";
                strSIPFortnightlyStartingDate = "";
                strSIPMinAmt = "0";
                strSIPMinDues = "0";
                strSIPMinEliAmt = "0";

            }
            // Besides blanking frequencies, dates, amounts and periods, STP is disabled and its
            // sub-facility flags are forced to "N".
            if (strSTPAllowed == "N")
            {
                strSTPFreq = "";
                strSTPMonthlyStartingDate = "";
                strSTPQuarterlyStartingDate = "";
                strSTPWeeklyStartingDate = "";
                strSTPFortnightlyStartingDate = "";
                strSTPMonthlyMinAmt = "0";
                strSTPQuarterlyMinAmt = "0";
                strSTPWeeklyMinAmt = "0";
                strSTPFortnightlyMinAmt = "0";
                strSTPMonthlyMinPeriod = "0";
                strSTPQuarterlyMinPeriod = "0";
                strSTPWeeklyMinPeriod = "0";
                strSTPFortnightlyMinPeriod = "0";
                strSTPOutFixAppAllowed = "N";
                strSTPOutCapAppAllowed = "N";
                strSTPInAllowed = "N";
                strSTPMinBalAmt = "0";


            }
            // SWP is disabled the same way, and its fixed and capital appreciation flags become
            // "N".
            if (strSWPAllowed == "N")
            {
                strSWPFreq = "";
                strSWPMonthlyStartingDate = "";
                strSWPQuarterlyStartingDate = "";
                strSWPWeeklyStartingDate = "";
                strSWPFortnightlyStartingDate = "";
                strSWPFixAppAllowed = "N";
                strSWPCapAppAllowed = "N";
                strSWPAmt = "0";
                strSWPMinInstall = "0";
                strSWPMinBalAmt = "0";


            }

            // Unit counts go through the same amount converter as money fields. The face value has
            // no Allowed flag, so it is always converted.
            strMinPurchaseAmountForNewInvestors = MFCommonMethods.ConvertAmountDBFormat(strMinPurchaseAmountForNewInvestors);
            strPurchaseMultiplesAmountForNewInvestors = MFCommonMethods.ConvertAmountDBFormat(strPurchaseMultiplesAmountForNewInvestors);
            strAddInInvestmentAmountForExistingInvestors = MFCommonMethods.ConvertAmountDBFormat(strAddInInvestmentAmountForExistingInvestors);
            strAdditionAllInvestmentMultiplesForExistingInvestors = MFCommonMethods.ConvertAmountDBFormat(strAdditionAllInvestmentMultiplesForExistingInvestors);
            strMinRedeemAmount = MFCommonMethods.ConvertAmountDBFormat(strMinRedeemAmount);
            strRedeemMultiplesAmount = MFCommonMethods.ConvertAmountDBFormat(strRedeemMultiplesAmount);
            strMinBalanceAmount = MFCommonMethods.ConvertAmountDBFormat(strMinBalanceAmount);
            strRedeemMultiplesUnits = MFCommonMethods.ConvertAmountDBFormat(strRedeemMultiplesUnits);
            strMinBalanceUnits = MFCommonMethods.ConvertAmountDBFormat(strMinBalanceUnits);
            strMinRedeemUnits = MFCommonMethods.ConvertAmountDBFormat(strMinRedeemUnits);
            strUnitFaceValue = MFCommonMethods.ConvertAmountDBFormat(strUnitFaceValue);

            // An NA marker or empty launch date becomes "01/01/1980", so a date is always stored.
            // The Length test runs only when ConstainsNA returns false.
            if ((MFCommonMethods.ConstainsNA(strLaunchDate)) || (strLaunchDate.Length == 0))
            {
                strLaunchDate = "01/01/1980";

            }
            // This is the same default as for the launch date, but the check uses IsNullOrEmpty,
            // so a null end date is also defaulted instead of reaching Length.
            if ((MFCommonMethods.ConstainsNA(strEndDate)) || (string.IsNullOrEmpty(strEndDate)))
            {
                strEndDate = "01/01/1980";

            }

            double dAmt;
            // The load is read as a fraction and written as a percent: "0.01" becomes 1 and then
            // "1%". Text that does not parse, such as "Nil", is kept as it is. Parsing and
            // ToString both use the current culture.
            if (double.TryParse(strEntryLoad, out dAmt))
            {
                strEntryLoad = ((dAmt * 100)).ToString() + "%";
            }

            double dAmt1;
            // The exit load uses the same fraction-to-percent rewrite; for example "0.005" becomes
            // "0.5%".
            if (double.TryParse(strExitLoad, out dAmt1))
            {
                strExitLoad = ((dAmt1 * 100)).ToString() + "%";
            }

            DateTime dtTime;
            // A parsable dividend date is rewritten as dd-MM-yyyy; for example 5 March 2021 gives
            // "05-03-2021". Parsing uses the current culture, so a day/month string can be read
            // either way. Unparsable text stays as it is.
            if (DateTime.TryParse(strDividendDeclareDate, out dtTime))
            {

                strDividendDeclareDate = dtTime.ToString("dd-MM-yyyy");

            }

            DateTime dtPCotTime;
            // A cut-off such as "15:00" becomes "03:00 PM". The AM/PM designator comes from the
            // current culture.
            if (DateTime.TryParse(strPurchaseCutOffTime, out dtPCotTime))
            {

                strPurchaseCutOffTime = dtPCotTime.ToString("hh:mm tt");
            }

            DateTime dtRCotTime;
            if (DateTime.TryParse(strRedeemCutOffTime, out dtRCotTime))
            {

                strRedeemCutOffTime = dtRCotTime.ToString("hh:mm tt");
            }

            // NA markers are cleared first, so the Length checks below pass only real text to
            // ExtractDates.
            if (MFCommonMethods.ConstainsNA(strSIPFreq))
            {
                strSIPFreq = "";
            }
            if (MFCommonMethods.ConstainsNA(strSIPMonthlyStartingDate))
            {
                strSIPMonthlyStartingDate = "";
            }
            if (MFCommonMethods.ConstainsNA(strSIPQuarterlyStartingDate))
            {
                strSIPQuarterlyStartingDate = "";
            }
            if (MFCommonMethods.ConstainsNA(strSIPWeeklyStartingDate))
            {
                strSIPWeeklyStartingDate = "";
            }
            if (MFCommonMethods.ConstainsNA(strSIPFortnightlyStartingDate))
            {
                strSIPFortnightlyStartingDate = "";
            }

            // ExtractDates runs only on non-empty starting dates, which includes those blanked
            // above when SIP is off.
            if (strSIPMonthlyStartingDate.Length > 0)
            {
                strSIPMonthlyStartingDate = MFCommonMethods.ExtractDates(strSIPMonthlyStartingDate);
            }
            if (strSIPQuarterlyStartingDate.Length > 0)
            {
                strSIPQuarterlyStartingDate = MFCommonMethods.ExtractDates(strSIPQuarterlyStartingDate);
            }
            if (strSIPWeeklyStartingDate.Length > 0)
            {
                strSIPWeeklyStartingDate = MFCommonMethods.ExtractDates(strSIPWeeklyStartingDate);
            }
            if (strSIPFortnightlyStartingDate.Length > 0)
            {
                strSIPFortnightlyStartingDate = MFCommonMethods.ExtractDates(strSIPFortnightlyStartingDate);
            }

            strSIPMinAmt = MFCommonMethods.ConvertAmountDBFormat(strSIPMinAmt);
            strSIPMinEliAmt = MFCommonMethods.ConvertAmountDBFormat(strSIPMinEliAmt);

            // NA, empty or "ANY" in any letter case becomes "0".
            if ((MFCommonMethods.ConstainsNA(strSIPMinDues)) || (strSIPMinDues.Length == 0) || (strSIPMinDues.ToUpper() == "ANY"))
            {
                strSIPMinDues = "0";
            }

            // The value is upper-cased and "MONTHS" is removed, but the space before it is kept:
            // "6 Months" becomes "6 ".
            strSIPMinDues = strSIPMinDues.ToUpper().Replace("MONTHS", "");
            // The SWP fields follow the same NA-clearing and date-extraction sequence as SIP.
            if (MFCommonMethods.ConstainsNA(strSWPFreq))
            {
                strSWPFreq = "";
            }
            if (MFCommonMethods.ConstainsNA(strSWPMonthlyStartingDate))
            {
                strSWPMonthlyStartingDate = "";
            }
            if (MFCommonMethods.ConstainsNA(strSWPQuarterlyStartingDate))
            {
                strSWPQuarterlyStartingDate = "";
            }
            if (MFCommonMethods.ConstainsNA(strSWPWeeklyStartingDate))
            {
                strSWPWeeklyStartingDate = "";
            }
            if (MFCommonMethods.ConstainsNA(strSWPFortnightlyStartingDate))
            {
                strSWPFortnightlyStartingDate = "";
            }

            if (strSWPMonthlyStartingDate.Length > 0)
            {
                strSWPMonthlyStartingDate = MFCommonMethods.ExtractDates(strSWPMonthlyStartingDate);
            }
            if (strSWPQuarterlyStartingDate.Length > 0)
            {
                strSWPQuarterlyStartingDate = MFCommonMethods.ExtractDates(strSWPQuarterlyStartingDate);
            }
            if (strSWPWeeklyStartingDate.Length > 0)
            {
                strSWPWeeklyStartingDate = MFCommonMethods.ExtractDates(strSWPWeeklyStartingDate);
            }
            if (strSWPFortnightlyStartingDate.Length > 0)
            {
                strSWPFortnightlyStartingDate = MFCommonMethods.ExtractDates(strSWPFortnightlyStartingDate);
            }

            strSWPAmt = MFCommonMethods.ConvertAmountDBFormat(strSWPAmt);
            strSWPMinBalAmt = MFCommonMethods.ConvertAmountDBFormat(strSWPMinBalAmt);


            // Minimum instalments follow the same rule as SIP min dues: NA, empty or "ANY" becomes
            // "0", then "MONTHS" is stripped.
            if ((MFCommonMethods.ConstainsNA(strSWPMinInstall)) || (strSWPMinInstall.Length == 0) || (strSWPMinInstall.ToUpper() == "ANY"))
            {
                strSWPMinInstall = "0";
            }

            strSWPMinInstall = strSWPMinInstall.ToUpper().Replace("MONTHS", "");
            // STP fields get NA clearing, but unlike SIP and SWP their starting dates are not
            // passed through ExtractDates.
            if (MFCommonMethods.ConstainsNA(strSTPFreq))
            {
                strSTPFreq = "";
            }
            if (MFCommonMethods.ConstainsNA(strSTPMonthlyStartingDate))
            {
                strSTPMonthlyStartingDate = "";
            }
            if (MFCommonMethods.ConstainsNA(strSTPQuarterlyStartingDate))
            {
                strSTPQuarterlyStartingDate = "";
            }
            if (MFCommonMethods.ConstainsNA(strSTPWeeklyStartingDate))
            {
                strSTPWeeklyStartingDate = "";
            }
            if (MFCommonMethods.ConstainsNA(strSTPFortnightlyStartingDate))
            {
                strSTPFortnightlyStartingDate = "";
            }

            strSTPMonthlyMinAmt = MFCommonMethods.ConvertAmountDBFormat(strSTPMonthlyMinAmt);
            strSTPQuarterlyMinAmt = MFCommonMethods.ConvertAmountDBFormat(strSTPQuarterlyMinAmt);
            strSTPWeeklyMinAmt = MFCommonMethods.ConvertAmountDBFormat(strSTPWeeklyMinAmt);
            strSTPFortnightlyMinAmt = MFCommonMethods.ConvertAmountDBFormat(strSTPFortnightlyMinAmt);

            // Each per-frequency minimum period uses the min-dues rule; for example "12 months"
            // ends as "12 ".
            if ((MFCommonMethods.ConstainsNA(strSTPMonthlyMinPeriod)) || (strSTPMonthlyMinPeriod.Length == 0) || (strSTPMonthlyMinPeriod.ToUpper() == "ANY"))
            {
                strSTPMonthlyMinPeriod = "0";
            }

            strSTPMonthlyMinPeriod = strSTPMonthlyMinPeriod.ToUpper().Replace("MONTHS", "");

            if ((MFCommonMethods.ConstainsNA(strSTPQuarterlyMinPeriod)) || (strSTPQuarterlyMinPeriod.Length == 0) || (strSTPQuarterlyMinPeriod.ToUpper() == "ANY"))
            {
                strSTPQuarterlyMinPeriod = "0";
            }

            strSTPQuarterlyMinPeriod = strSTPQuarterlyMinPeriod.ToUpper().Replace("MONTHS", "");

            if ((MFCommonMethods.ConstainsNA(strSTPWeeklyMinPeriod)) || (strSTPWeeklyMinPeriod.Length == 0) || (strSTPWeeklyMinPeriod.ToUpper() == "ANY"))
            {
                strSTPWeeklyMinPeriod = "0";
            }

            strSTPWeeklyMinPeriod = strSTPWeeklyMinPeriod.ToUpper().Replace("MONTHS", "");

            if ((MFCommonMethods.ConstainsNA(strSTPFortnightlyMinPeriod)) || (strSTPFortnightlyMinPeriod.Length == 0) || (strSTPFortnightlyMinPeriod.ToUpper() == "ANY"))
            {
                strSTPFortnightlyMinPeriod = "0";
            }

            strSTPFortnightlyMinPeriod = strSTPFortnightlyMinPeriod.ToUpper().Replace("MONTHS", "");

            // NA, empty or "ANY" become "0" before conversion, so ConvertAmountDBFormat gets
            // numeric text for this field.
            if ((MFCommonMethods.ConstainsNA(strSTPMinBalAmt)) || (strSTPMinBalAmt.Length == 0) || (strSTPMinBalAmt.ToUpper() == "ANY"))
            {
                strSTPMinBalAmt = "0";
            }


            strSTPMinBalAmt = MFCommonMethods.ConvertAmountDBFormat(strSTPMinBalAmt);



            // Only an exact "Y" gives true. "y", "Yes", an empty value or null all give false, and
            // the same holds for each flag below.
            if (strNFO == "Y")
            {
                bNFO = true;
            }
            else
            {
                bNFO = false;
            }



            if (strSwitchIn == "Y")
            {
                bSwitchIn = true;
            }
            else
            {
                bSwitchIn = false;
            }

            if (strSwitchOut == "Y")
            {
                bSwitchOut = true;
            }
            else
            {
                bSwitchOut = false;
            }

            if (strTransferInFlag == "Y")
            {
                bTransferInFlag = true;
            }
            else
            {
                bTransferInFlag = false;
            }

            if (strNRI == "Y")
            {
                bNRI = true;
            }
            else
            {
                bNRI = false;
            }




            if (strTaxSaving == "Y")
            {
                bTaxSaving = true;
            }
            else
            {
                bTaxSaving = false;
            }

            // The FMP maturity date gets the same "01/01/1980" default as the launch date when it
            // is NA or empty.
            if (MFCommonMethods.ConstainsNA(strFMPMaturityDate) || strFMPMaturityDate.Length == 0)
            {
                strFMPMaturityDate = "01/01/1980";
            }

        }
    }
}
