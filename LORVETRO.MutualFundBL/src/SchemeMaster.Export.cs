/*
 * Writes the scheme master, filtered by AMC, plan, option, sub-option, transaction type, search
 * text, status and NFO, to a comma-separated text file with one header line and one line per
 * scheme. A stored procedure returns five result tables: the schemes, then per-scheme transaction
 * flags, SIP, STP and SWP frequency details, all linked by nSchemeCode. For each scheme row the
 * method finds the matching detail rows with DataTable.Select, turns flags into Y or N, formats
 * dates and times, and appends 130 values in the same order as the 130 header names. Several
 * working values are members of SchemeMaster or locals declared before the loop, so what one row
 * writes can depend on the rows before it.
 */
using LORVETRO.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
namespace LORVETRO.MutualFundBL
{
    public partial class SchemeMaster
    {
        /// <summary>
        /// Runs the export query with the given filters, writes the file when rows come back, and
        /// returns a GenericResponse. The eight filter arguments are passed to the stored procedure
        /// by position, so their order here must match the procedure's parameter order. The file is
        /// written only when the query yields at least five tables and the first has at least one
        /// row. Otherwise nothing is written and the response goes back as constructed. Exceptions
        /// from the database, the file system or date conversion are not caught here and reach the
        /// caller.
        /// </summary>
        public GenericResponse ExportSchemeMaster(string strMFConnString, string strExcelFilePath, string strExcelFileName, string strAMCCode, string strPlanCode, string strOptionCode, string strSubOptionCode, string strTransactiontype, string strSearchText, int intStatus, int intNFO)
        {
            // Nothing below sets any property on this object, so the caller gets a freshly
            // constructed response whether a file was written or not.
            GenericResponse response = new GenericResponse();
            // The database is resolved from the first argument before any filter is used.
            Database database = DatabaseFactory.CreateDatabase(strMFConnString, true);
            // The procedure name is followed by the filter values in parameter order (AMC, plan,
            // option, sub-option, transaction type, search text, status, NFO). All five result
            // tables arrive in one DataSet, and the code below reads them by index.
            System.Data.DataSet ds = database.ExecuteDataSet("stp_MFExportSchemeMaster", strAMCCode, strPlanCode, strOptionCode, strSubOptionCode, strTransactiontype, strSearchText, intStatus, intNFO);

            // Requires five tables because tables 1 to 4 are read by index further down and would
            // fail with fewer. An empty scheme table means no header line is written either.
            if (ds != null && ds.Tables.Count >= 5 && ds.Tables[0].Rows.Count > 0)
            {
                if (System.IO.Directory.Exists(strExcelFilePath))
                {
                    System.IO.Directory.CreateDirectory(strExcelFilePath);
                }
                // File.CreateText opens the target for UTF-8 writing, replacing any file already
                // at that path. The writer stays open for the whole loop and is closed only after
                // the last scheme line.
                System.IO.StreamWriter objCsvWriter = System.IO.File.CreateText(strExcelFilePath);
                // One builder is used first for the header and then, cleared each time, for every
                // data line. That avoids creating a new builder for each scheme.
                System.Text.StringBuilder builderSheet = new StringBuilder();



                // Header names, 130 in all, each followed by a comma except the last. The data
                // line appends its values in exactly this order, so a column added, removed or
                // moved here must be changed at the same position in the data appends, or every
                // later column will sit under the wrong name.
                builderSheet.Append("AMC_Code,");
                builderSheet.Append("AMC_Scheme_Code,");
                builderSheet.Append("AMFI_Code,");
                builderSheet.Append("Scheme_Name,");
                builderSheet.Append("UnitFace_Value,");
                builderSheet.Append("Business_Day,");
                builderSheet.Append("PlanCode,");
                builderSheet.Append("OptionCode,");
                builderSheet.Append("Dividend_DeclareDate,");
                builderSheet.Append("NFO_Flag,");
                // The six NFO timing columns (start, end and execution, each split into date and
                // time) are filled from dtLaunchDate, dtEndDate and dtNFOExecutionDate of the
                // scheme row, formatted separately as a date part and a time part.
                builderSheet.Append("Start_Date,");
                builderSheet.Append("Start_Time,");
                builderSheet.Append("End_Date,");
                builderSheet.Append("End_Time,");
                builderSheet.Append("Execution_Date,");
                builderSheet.Append("Execution_Time,");
                builderSheet.Append("Minimum_Purchase_Amount_ForNewInvestors,");
                builderSheet.Append("Purchase_Multiples_Amount_ForNewInvestors,");
                builderSheet.Append("AddIn_Investment_Amount_For_ExistingInvestors,");
                builderSheet.Append("Addition_all_investment_Multiples_For_ExistingInvestors,");
                builderSheet.Append("EntryLoad_Percent,");
                builderSheet.Append("EntryLoad_Remark,");
                builderSheet.Append("ExitLoad_Percent,");
                builderSheet.Append("ExitLoad_Remark,");
                builderSheet.Append("Min_Redemption_Amount,");
                builderSheet.Append("Redemption_Multiples_Amount,");
                builderSheet.Append("Min_Balance_Amount,");
                builderSheet.Append("Min_Redemption_Units,");
                builderSheet.Append("Redemption_Multiples_Units,");
                builderSheet.Append("Min_Balance_Units,");
                // The three cut-off columns (purchase, redemption and switch) carry only an HH:mm
                // time taken from the scheme row's cut-off values.
                builderSheet.Append("CutOffTime_Purchase,");
                builderSheet.Append("CutOffTime_Redemption,");
                builderSheet.Append("Redeem_SettlementDays,");
                // The Purchase, Redeem and Switch flags are not columns of the scheme row. They
                // come from the transaction-details table, looked up by transaction type and
                // scheme code.
                builderSheet.Append("Purchase_Flag,");
                builderSheet.Append("Redeem_Flag,");
                builderSheet.Append("Switch_Flag,");
                builderSheet.Append("Switch_SettlementDays,");
                builderSheet.Append("SwitchIn_Flag,");
                builderSheet.Append("SwitchOut_Flag,");
                builderSheet.Append("Switch_CutoffTime,");
                // SIP group in a fixed pattern: the flag, the raw frequency list, six
                // starting-date columns, the eligible amount, six minimum amounts and six minimum
                // instalment counts. Each set of six runs Daily, Weekly, Fortnightly, Monthly,
                // Quarterly, HalfYearly, and the data appends follow the same sequence.
                builderSheet.Append("SIP_Flag,");
                builderSheet.Append("SIP_Frequency,");
                builderSheet.Append("SIP_Avaliable_Dates_Daily,");
                builderSheet.Append("SIP_Avaliable_Dates_Weekly,");
                builderSheet.Append("SIP_Avaliable_Dates_Fortnightly,");
                builderSheet.Append("SIP_Avaliable_Dates_Monthly,");
                builderSheet.Append("SIP_Avaliable_Dates_Quarterly,");
                builderSheet.Append("SIP_Avaliable_Dates_HalfYearly,");
                builderSheet.Append("SIP_Min_Eligible_Amt,");
                builderSheet.Append("SIP_MinAmt_Daily,");
                builderSheet.Append("SIP_MinAmt_Weekly,");
                builderSheet.Append("SIP_MinAmt_Fortnightly,");
                builderSheet.Append("SIP_MinAmt_Monthly,");
                builderSheet.Append("SIP_MinAmt_Quarterly,");
                builderSheet.Append("SIP_MinAmt_HalfYearly,");
                builderSheet.Append("SIP_Min_Installments_Daily,");
                builderSheet.Append("SIP_Min_Installments_Weekly,");
                builderSheet.Append("SIP_Min_Installments_Fortnightly,");
                builderSheet.Append("SIP_Min_Installments_Monthly,");
                builderSheet.Append("SIP_Min_Installments_Quarterly,");
                builderSheet.Append("SIP_Min_Installments_HalfYearly,");
                // STP group: the allowed flag, the out-fixed, out-capital-appreciation and in
                // flags, the frequency list, then six starting dates, six amounts and six minimum
                // periods in the Daily to HalfYearly order, ending with the STP minimum balance.
                builderSheet.Append("STP_Flag,");
                builderSheet.Append("STP_Out_Fixed_Available,");
                builderSheet.Append("STP_Out_Cap_App_Available,");
                builderSheet.Append("STP_In_Available,");
                builderSheet.Append("STP_Frequency,");
                builderSheet.Append("STP_Avaliable_Dates_Daily,");
                builderSheet.Append("STP_Avaliable_Dates_Weekly,");
                builderSheet.Append("STP_Avaliable_Dates_Fortnightly,");
                builderSheet.Append("STP_Avaliable_Dates_Monthly,");
                builderSheet.Append("STP_Avaliable_Dates_Quarterly,");
                builderSheet.Append("STP_Avaliable_Dates_HalfYearly,");
                builderSheet.Append("STP_Amt_Daily,");
                builderSheet.Append("STP_Amt_Weekly,");
                builderSheet.Append("STP_Amt_Fortnightly,");
                builderSheet.Append("STP_Amt_Monthly,");
                builderSheet.Append("STP_Amt_Quarterly,");
                builderSheet.Append("STP_Amt_HalfYearly,");
                builderSheet.Append("STP_Min_Installments_Daily,");
                builderSheet.Append("STP_Min_Installments_Weekly,");
                builderSheet.Append("STP_Min_Installments_Fortnightly,");
                builderSheet.Append("STP_Min_Installments_Monthly,");
                builderSheet.Append("STP_Min_Installments_Quarterly,");
                builderSheet.Append("STP_Min_Installments_HalfYearly,");
                builderSheet.Append("STP_Min_Balance_Amount,");
                // SWP group mirrors STP without an "in" flag: the allowed flag, fixed and
                // capital-appreciation flags, frequency list, six starting dates, six minimum
                // amounts, six minimum-month values, and the SWP minimum balance.
                builderSheet.Append("SWP_Flag,");
                builderSheet.Append("SWP_Fixed_Available,");
                builderSheet.Append("SWPCap_App_Available,");
                builderSheet.Append("SWP_Frequency,");
                builderSheet.Append("SWP_Avaliable_Dates_Daily,");
                builderSheet.Append("SWP_Avaliable_Dates_Weekly,");
                builderSheet.Append("SWP_Avaliable_Dates_Fortnightly,");
                builderSheet.Append("SWP_Avaliable_Dates_Monthly,");
                builderSheet.Append("SWP_Avaliable_Dates_Quarterly,");
                builderSheet.Append("SWP_Avaliable_Dates_HalfYearly,");
                builderSheet.Append("SWP_MinAmt_Daily,");
                builderSheet.Append("SWP_MinAmt_Weekly,");
                builderSheet.Append("SWP_MinAmt_Fortnightly,");
                builderSheet.Append("SWP_MinAmt_Monthly,");
                builderSheet.Append("SWP_MinAmt_Quarterly,");
                builderSheet.Append("SWP_MinAmt_HalfYearly,");
                builderSheet.Append("SWP_Min_Installments_Daily,");
                builderSheet.Append("SWP_Min_Installments_Weekly,");
                builderSheet.Append("SWP_Min_Installments_Fortnightly,");
                builderSheet.Append("SWP_Min_Installments_Monthly,");
                builderSheet.Append("SWP_Min_Installments_Quarterly,");
                builderSheet.Append("SWP_Min_Installments_HalfYearly,");
                builderSheet.Append("SWP_Min_Balance_Amount,");
                builderSheet.Append("Holding_Mode,");
                builderSheet.Append("Remarks,");
                // IsActive is filled from the row's nDeleteFlag value, written as the database
                // returns it and not converted to Y or N.
                builderSheet.Append("IsActive,");
                builderSheet.Append("LockInPeriod,");
                builderSheet.Append("Expenses,");
                builderSheet.Append("DividendPolicy,");
                builderSheet.Append("FundManager,");
                builderSheet.Append("BenchMarkIndex,");
                builderSheet.Append("AssetAllocationDetails,");
                // RTASchemeCode and ProcessDate are header names only; the data line writes an
                // empty value in both positions.
                builderSheet.Append("RTASchemeCode,");
                builderSheet.Append("ProcessDate,");
                builderSheet.Append("TaxSaving_Flag,");
                builderSheet.Append("RatingAgency,");
                builderSheet.Append("Rating,");
                builderSheet.Append("FMP_MaturityDate,");
                builderSheet.Append("TransferIn_Flag,");
                builderSheet.Append("NRI_Flag,");
                builderSheet.Append("BSEUniqueNo,");
                builderSheet.Append("NSETokenNo,");
                // SchemeType is filled from the row's sSubOptionCode column.
                builderSheet.Append("SchemeType,");
                builderSheet.Append("sUrl,");
                // The last name has no trailing comma, so a line ends on its final value and does
                // not add an empty 131st column.
                builderSheet.Append("ISIN Code");


                // The header goes out before any data line, so the file starts with the column
                // names even if a later row throws.
                objCsvWriter.WriteLine(builderSheet.ToString());

                // Result tables by position: 0 holds the schemes, 1 the transaction flags keyed by
                // sTransType, 2 the SIP details keyed by sSIPFreq, 3 the STP details keyed by
                // sSTPFreq and 4 the SWP details keyed by sSWPFreq. All are matched to a scheme
                // through nSchemeCode.
                System.Data.DataTable dtTransactionDetails = ds.Tables[1];
                System.Data.DataTable dtSIPDetails = ds.Tables[2];
                System.Data.DataTable dtSTPDetails = ds.Tables[3];
                System.Data.DataTable dtSWPDetails = ds.Tables[4];


                // Parsed boolean columns of the current scheme. They are reset to false before
                // each parse, so a value that cannot be parsed counts as false.
                bool blnIsNFO, blTransferIn, blNRIAllowed, blTaxSaving, blSwitchInFlag, blSwitchOutFlag;

                // These SIP amount and instalment strings are declared once, outside the loop. A
                // later scheme writes the value left by an earlier one unless its own SIP row for
                // that frequency assigns a new one.
                string strSIPWeeklyMinAmount = string.Empty, strSIPFortnightlyMinAmount = string.Empty, strSIPMonthlyMinAmount = string.Empty, strSIPQuarterlyMinAmount = string.Empty,
                    strSIPHalfYearlyMinAmount = string.Empty;
                string strSIPWeeklyMinInstallment = string.Empty, strSIPFortnightlyMinInstallment = string.Empty, strSIPMonthlyMinInstallment = string.Empty, strSIPQuarterlyMinInstallment = string.Empty,
                    strSIPHalfYearlyMinInstallment = string.Empty;
                // Daily and half-yearly SIP values, also declared once outside the loop and
                // changed only when a matching SIP row is found.
                string strSIPDailyStartingDate = string.Empty, strSIPDailyMinAmount = string.Empty, strSIPDailyMinInstallment = string.Empty;
                string strSIPHalfYearlyStartingDate = string.Empty;
                // STP and SWP working strings declared before the loop. Inside the loop every one
                // of them is set back to empty for each scheme before its lookup.
                string strSTPDailyStartingDate = string.Empty, strSTPDailyMinAmt = string.Empty, strSTPDailyMinPeriod = string.Empty;
                string strSTPHalfYearlyStartingDate = string.Empty, strSTPHalfYearlyMinAmt = string.Empty, strSTPHalfYearlyMinPeriod = string.Empty;
                string strSWPWeeklyMinAmount = string.Empty, strSWPFortnightlyMinAmount = string.Empty, strSWPMonthlyMinAmount = string.Empty, strSWPQuarterlyMinAmount = string.Empty;
                string strSWPWeeklyMinMonths = string.Empty, strSWPFortnightlyMinMonths = string.Empty, strSWPMonthlyMinMonths = string.Empty, strSWPQuarterlyMinMonths = string.Empty;
                string strSWPDailyStartingDate = string.Empty, strSWPDailyMinAmount = string.Empty, strSWPDailyMinMonths = string.Empty;
                string strSWPHalfYearlyStartingDate = string.Empty, strSWPHalfYearlyMinAmount = string.Empty, strSWPHalfYearlyMinMonths = string.Empty;

                // One data line per scheme row, written in the order the procedure returns the
                // rows.
                foreach (System.Data.DataRow dtr in ds.Tables[0].Rows)
                {
                    // The scheme code is placed between single quotes in every Select filter
                    // below, so each lookup compares nSchemeCode with this text.
                    strSchemeCode = dtr["nSchemeCode"].ToString();

                    // Transaction flags come from table 1. For each of the six types (P, R, SIP,
                    // STP, SWP, Switch), the nFlag of the first row matching the type and this
                    // scheme is stored as text. When no row matches, the value is left as it was.
                    if (dtTransactionDetails.Rows.Count > 0)
                    {
                        // Select builds a fresh array from the filter text on each call. Here the
                        // same filter runs for the test and again for the read. The Length check
                        // guards the [0] index; if several rows match, only the first one counts.
                        // A change to a filter has to be made in every copy in its block.
                        if (dtTransactionDetails.Select("sTransType='P' and nSchemeCode='" + strSchemeCode + "'") != null && dtTransactionDetails.Select("sTransType='P' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strPurchaseAllowed = dtTransactionDetails.Select("sTransType='P' and nSchemeCode='" + strSchemeCode + "'")[0]["nFlag"].ToString();
                        }
                        if (dtTransactionDetails.Select("sTransType='R' and nSchemeCode='" + strSchemeCode + "'") != null && dtTransactionDetails.Select("sTransType='R' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strRedeemAllowed = dtTransactionDetails.Select("sTransType='R' and nSchemeCode='" + strSchemeCode + "'")[0]["nFlag"].ToString();
                        }
                        if (dtTransactionDetails.Select("sTransType='SIP' and nSchemeCode='" + strSchemeCode + "'") != null && dtTransactionDetails.Select("sTransType='SIP' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSIPAllowed = dtTransactionDetails.Select("sTransType='SIP' and nSchemeCode='" + strSchemeCode + "'")[0]["nFlag"].ToString();
                        }
                        if (dtTransactionDetails.Select("sTransType='STP' and nSchemeCode='" + strSchemeCode + "'") != null && dtTransactionDetails.Select("sTransType='STP' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSTPAllowed = dtTransactionDetails.Select("sTransType='STP' and nSchemeCode='" + strSchemeCode + "'")[0]["nFlag"].ToString();
                        }
                        if (dtTransactionDetails.Select("sTransType='SWP' and nSchemeCode='" + strSchemeCode + "'") != null && dtTransactionDetails.Select("sTransType='SWP' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSWPAllowed = dtTransactionDetails.Select("sTransType='SWP' and nSchemeCode='" + strSchemeCode + "'")[0]["nFlag"].ToString();
                        }
                        if (dtTransactionDetails.Select("sTransType='Switch' and nSchemeCode='" + strSchemeCode + "'") != null && dtTransactionDetails.Select("sTransType='Switch' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSwitchAllowed = dtTransactionDetails.Select("sTransType='Switch' and nSchemeCode='" + strSchemeCode + "'")[0]["nFlag"].ToString();
                        }
                    }

                    // Only the text "1" becomes Y. Anything else becomes N, including a "0", an
                    // empty value, or a "Y" or "N" left from the previous scheme when this scheme
                    // had no matching row. For example, a scheme with no 'P' row after a scheme
                    // whose purchase flag was 1 still gets N, because "Y" is not "1".
                    if (strPurchaseAllowed == "1")
                    {
                        strPurchaseAllowed = "Y";
                    }
                    else
                    {
                        strPurchaseAllowed = "N";
                    }

                    if (strRedeemAllowed == "1")
                    {
                        strRedeemAllowed = "Y";
                    }
                    else
                    {
                        strRedeemAllowed = "N";
                    }

                    if (strSIPAllowed == "1")
                    {
                        strSIPAllowed = "Y";
                    }
                    else
                    {
                        strSIPAllowed = "N";
                    }

                    // SWP is converted before STP here, but each flag has its own variable, so the
                    // order of these blocks does not change the output.
                    if (strSWPAllowed == "1")
                    {
                        strSWPAllowed = "Y";
                    }
                    else
                    {
                        strSWPAllowed = "N";
                    }

                    if (strSTPAllowed == "1")
                    {
                        strSTPAllowed = "Y";
                    }
                    else
                    {
                        strSTPAllowed = "N";
                    }
                    if (strSwitchAllowed == "1")
                    {
                        strSwitchAllowed = "Y";
                    }
                    else
                    {
                        strSwitchAllowed = "N";
                    }

                    // Only these four SIP starting dates are cleared per scheme. The daily and
                    // half-yearly starting dates and all SIP amounts and instalments keep their
                    // earlier values until a matching SIP row sets them.
                    strSIPWeeklyStartingDate = string.Empty;
                    strSIPFortnightlyStartingDate = string.Empty;
                    strSIPMonthlyStartingDate = string.Empty;
                    strSIPQuarterlyStartingDate = string.Empty;

                    // SIP details are looked up by frequency code: W weekly, F fortnightly, M
                    // monthly, Q quarterly, D daily and H half-yearly. A match copies
                    // sSIPStartDate, sSIPMinAmount and sSIPMinDues as text, each from the first
                    // matching row.
                    if (dtSIPDetails.Rows.Count > 0)
                    {
                        if (dtSIPDetails.Select("sSIPFreq='W' and nSchemeCode='" + strSchemeCode + "'") != null && dtSIPDetails.Select("sSIPFreq='W' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSIPWeeklyStartingDate = dtSIPDetails.Select("sSIPFreq='W' and nSchemeCode='" + strSchemeCode + "'")[0]["sSIPStartDate"].ToString();
                            strSIPWeeklyMinAmount = dtSIPDetails.Select("sSIPFreq='W' and nSchemeCode='" + strSchemeCode + "'")[0]["sSIPMinAmount"].ToString();
                            strSIPWeeklyMinInstallment = dtSIPDetails.Select("sSIPFreq='W' and nSchemeCode='" + strSchemeCode + "'")[0]["sSIPMinDues"].ToString();
                        }
                        if (dtSIPDetails.Select("sSIPFreq='F' and nSchemeCode='" + strSchemeCode + "'") != null && dtSIPDetails.Select("sSIPFreq='F' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSIPFortnightlyStartingDate = dtSIPDetails.Select("sSIPFreq='F' and nSchemeCode='" + strSchemeCode + "'")[0]["sSIPStartDate"].ToString();
                            strSIPFortnightlyMinAmount = dtSIPDetails.Select("sSIPFreq='F' and nSchemeCode='" + strSchemeCode + "'")[0]["sSIPMinAmount"].ToString();
                            strSIPFortnightlyMinInstallment = dtSIPDetails.Select("sSIPFreq='F' and nSchemeCode='" + strSchemeCode + "'")[0]["sSIPMinDues"].ToString();
                        }
                        if (dtSIPDetails.Select("sSIPFreq='M' and nSchemeCode='" + strSchemeCode + "'") != null && dtSIPDetails.Select("sSIPFreq='M' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSIPMonthlyStartingDate = dtSIPDetails.Select("sSIPFreq='M' and nSchemeCode='" + strSchemeCode + "'")[0]["sSIPStartDate"].ToString();
                            strSIPMonthlyMinAmount = dtSIPDetails.Select("sSIPFreq='M' and nSchemeCode='" + strSchemeCode + "'")[0]["sSIPMinAmount"].ToString();
                            strSIPMonthlyMinInstallment = dtSIPDetails.Select("sSIPFreq='M' and nSchemeCode='" + strSchemeCode + "'")[0]["sSIPMinDues"].ToString();
                        }
                        if (dtSIPDetails.Select("sSIPFreq='Q' and nSchemeCode='" + strSchemeCode + "'") != null && dtSIPDetails.Select("sSIPFreq='Q' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSIPQuarterlyStartingDate = dtSIPDetails.Select("sSIPFreq='Q' and nSchemeCode='" + strSchemeCode + "'")[0]["sSIPStartDate"].ToString();
                            strSIPQuarterlyMinAmount = dtSIPDetails.Select("sSIPFreq='Q' and nSchemeCode='" + strSchemeCode + "'")[0]["sSIPMinAmount"].ToString();
                            strSIPQuarterlyMinInstallment = dtSIPDetails.Select("sSIPFreq='Q' and nSchemeCode='" + strSchemeCode + "'")[0]["sSIPMinDues"].ToString();
                        }
                        if (dtSIPDetails.Select("sSIPFreq='D' and nSchemeCode='" + strSchemeCode + "'") != null && dtSIPDetails.Select("sSIPFreq='D' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSIPDailyStartingDate = dtSIPDetails.Select("sSIPFreq='D' and nSchemeCode='" + strSchemeCode + "'")[0]["sSIPStartDate"].ToString();
                            strSIPDailyMinAmount = dtSIPDetails.Select("sSIPFreq='D' and nSchemeCode='" + strSchemeCode + "'")[0]["sSIPMinAmount"].ToString();
                            strSIPDailyMinInstallment = dtSIPDetails.Select("sSIPFreq='D' and nSchemeCode='" + strSchemeCode + "'")[0]["sSIPMinDues"].ToString();
                        }
                        if (dtSIPDetails.Select("sSIPFreq='H' and nSchemeCode='" + strSchemeCode + "'") != null && dtSIPDetails.Select("sSIPFreq='H' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSIPHalfYearlyStartingDate = dtSIPDetails.Select("sSIPFreq='H' and nSchemeCode='" + strSchemeCode + "'")[0]["sSIPStartDate"].ToString();
                            strSIPHalfYearlyMinAmount = dtSIPDetails.Select("sSIPFreq='H' and nSchemeCode='" + strSchemeCode + "'")[0]["sSIPMinAmount"].ToString();
                            strSIPHalfYearlyMinInstallment = dtSIPDetails.Select("sSIPFreq='H' and nSchemeCode='" + strSchemeCode + "'")[0]["sSIPMinDues"].ToString();
                        }
                    }

                    // All eighteen STP strings are emptied for every scheme, so a scheme with no
                    // STP row for a frequency writes empty values in those columns and never
                    // inherits from the previous scheme.
                    strSTPWeeklyStartingDate = string.Empty;
                    strSTPWeeklyMinAmt = string.Empty;
                    strSTPWeeklyMinPeriod = string.Empty;
                    strSTPFortnightlyStartingDate = string.Empty;
                    strSTPFortnightlyMinAmt = string.Empty;
                    strSTPFortnightlyMinPeriod = string.Empty;
                    strSTPMonthlyStartingDate = string.Empty;
                    strSTPMonthlyMinAmt = string.Empty;
                    strSTPMonthlyMinPeriod = string.Empty;
                    strSTPQuarterlyStartingDate = string.Empty;
                    strSTPQuarterlyMinAmt = string.Empty;
                    strSTPQuarterlyMinPeriod = string.Empty;
                    strSTPDailyStartingDate = string.Empty;
                    strSTPDailyMinAmt = string.Empty;
                    strSTPDailyMinPeriod = string.Empty;
                    strSTPHalfYearlyStartingDate = string.Empty;
                    strSTPHalfYearlyMinAmt = string.Empty;
                    strSTPHalfYearlyMinPeriod = string.Empty;

                    // STP lookup uses the same frequency codes as SIP, matched on sSTPFreq, and
                    // copies sSTPStartDate, sSTPMinAmt and sSTPMinPeriod from the first matching
                    // row.
                    if (dtSTPDetails.Rows.Count > 0)
                    {
                        if (dtSTPDetails.Select("sSTPFreq='W' and nSchemeCode='" + strSchemeCode + "'") != null && dtSTPDetails.Select("sSTPFreq='W' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSTPWeeklyStartingDate = dtSTPDetails.Select("sSTPFreq='W' and nSchemeCode='" + strSchemeCode + "'")[0]["sSTPStartDate"].ToString();
                            strSTPWeeklyMinAmt = dtSTPDetails.Select("sSTPFreq='W' and nSchemeCode='" + strSchemeCode + "'")[0]["sSTPMinAmt"].ToString();
                            strSTPWeeklyMinPeriod = dtSTPDetails.Select("sSTPFreq='W' and nSchemeCode='" + strSchemeCode + "'")[0]["sSTPMinPeriod"].ToString();
                        }
                        if (dtSTPDetails.Select("sSTPFreq='F' and nSchemeCode='" + strSchemeCode + "'") != null && dtSTPDetails.Select("sSTPFreq='F' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSTPFortnightlyStartingDate = dtSTPDetails.Select("sSTPFreq='F' and nSchemeCode='" + strSchemeCode + "'")[0]["sSTPStartDate"].ToString();
                            strSTPFortnightlyMinAmt = dtSTPDetails.Select("sSTPFreq='F' and nSchemeCode='" + strSchemeCode + "'")[0]["sSTPMinAmt"].ToString();
                            strSTPFortnightlyMinPeriod = dtSTPDetails.Select("sSTPFreq='F' and nSchemeCode='" + strSchemeCode + "'")[0]["sSTPMinPeriod"].ToString();
                        }
                        if (dtSTPDetails.Select("sSTPFreq='M' and nSchemeCode='" + strSchemeCode + "'") != null && dtSTPDetails.Select("sSTPFreq='M' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSTPMonthlyStartingDate = dtSTPDetails.Select("sSTPFreq='M' and nSchemeCode='" + strSchemeCode + "'")[0]["sSTPStartDate"].ToString();
                            strSTPMonthlyMinAmt = dtSTPDetails.Select("sSTPFreq='M' and nSchemeCode='" + strSchemeCode + "'")[0]["sSTPMinAmt"].ToString();
                            strSTPMonthlyMinPeriod = dtSTPDetails.Select("sSTPFreq='M' and nSchemeCode='" + strSchemeCode + "'")[0]["sSTPMinPeriod"].ToString();
                        }
                        if (dtSTPDetails.Select("sSTPFreq='Q' and nSchemeCode='" + strSchemeCode + "'") != null && dtSTPDetails.Select("sSTPFreq='Q' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSTPQuarterlyStartingDate = dtSTPDetails.Select("sSTPFreq='Q' and nSchemeCode='" + strSchemeCode + "'")[0]["sSTPStartDate"].ToString();
                            strSTPQuarterlyMinAmt = dtSTPDetails.Select("sSTPFreq='Q' and nSchemeCode='" + strSchemeCode + "'")[0]["sSTPMinAmt"].ToString();
                            strSTPQuarterlyMinPeriod = dtSTPDetails.Select("sSTPFreq='Q' and nSchemeCode='" + strSchemeCode + "'")[0]["sSTPMinPeriod"].ToString();
                        }
                        if (dtSTPDetails.Select("sSTPFreq='D' and nSchemeCode='" + strSchemeCode + "'") != null && dtSTPDetails.Select("sSTPFreq='D' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSTPDailyStartingDate = dtSTPDetails.Select("sSTPFreq='D' and nSchemeCode='" + strSchemeCode + "'")[0]["sSTPStartDate"].ToString();
                            strSTPDailyMinAmt = dtSTPDetails.Select("sSTPFreq='D' and nSchemeCode='" + strSchemeCode + "'")[0]["sSTPMinAmt"].ToString();
                            strSTPDailyMinPeriod = dtSTPDetails.Select("sSTPFreq='D' and nSchemeCode='" + strSchemeCode + "'")[0]["sSTPMinPeriod"].ToString();
                        }
                        if (dtSTPDetails.Select("sSTPFreq='H' and nSchemeCode='" + strSchemeCode + "'") != null && dtSTPDetails.Select("sSTPFreq='H' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSTPHalfYearlyStartingDate = dtSTPDetails.Select("sSTPFreq='H' and nSchemeCode='" + strSchemeCode + "'")[0]["sSTPStartDate"].ToString();
                            strSTPHalfYearlyMinAmt = dtSTPDetails.Select("sSTPFreq='H' and nSchemeCode='" + strSchemeCode + "'")[0]["sSTPMinAmt"].ToString();
                            strSTPHalfYearlyMinPeriod = dtSTPDetails.Select("sSTPFreq='H' and nSchemeCode='" + strSchemeCode + "'")[0]["sSTPMinPeriod"].ToString();
                        }
                    }

                    // All eighteen SWP strings are emptied per scheme, as the STP ones are, so
                    // missing SWP frequencies come out as empty columns.
                    strSWPWeeklyStartingDate = string.Empty;
                    strSWPFortnightlyStartingDate = string.Empty;
                    strSWPMonthlyStartingDate = string.Empty;
                    strSWPQuarterlyStartingDate = string.Empty;
                    strSWPWeeklyMinAmount = string.Empty;
                    strSWPFortnightlyMinAmount = string.Empty;
                    strSWPMonthlyMinAmount = string.Empty;
                    strSWPQuarterlyMinAmount = string.Empty;
                    strSWPWeeklyMinMonths = string.Empty;
                    strSWPFortnightlyMinMonths = string.Empty;
                    strSWPMonthlyMinMonths = string.Empty;
                    strSWPQuarterlyMinMonths = string.Empty;
                    strSWPDailyStartingDate = string.Empty;
                    strSWPDailyMinAmount = string.Empty;
                    strSWPDailyMinMonths = string.Empty;
                    strSWPHalfYearlyStartingDate = string.Empty;
                    strSWPHalfYearlyMinAmount = string.Empty;
                    strSWPHalfYearlyMinMonths = string.Empty;

                    // SWP lookup matches sSWPFreq with the same six codes and copies
                    // sSWPStartDate, sSWPMinAmount and sSWPMinMonths from the first matching row.
                    if (dtSWPDetails.Rows.Count > 0)
                    {
                        if (dtSWPDetails.Select("sSWPFreq='W' and nSchemeCode='" + strSchemeCode + "'") != null && dtSWPDetails.Select("sSWPFreq='W' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSWPWeeklyStartingDate = dtSWPDetails.Select("sSWPFreq='W' and nSchemeCode='" + strSchemeCode + "'")[0]["sSWPStartDate"].ToString();
                            strSWPWeeklyMinAmount = dtSWPDetails.Select("sSWPFreq='W' and nSchemeCode='" + strSchemeCode + "'")[0]["sSWPMinAmount"].ToString();
                            strSWPWeeklyMinMonths = dtSWPDetails.Select("sSWPFreq='W' and nSchemeCode='" + strSchemeCode + "'")[0]["sSWPMinMonths"].ToString();
                        }
                        if (dtSWPDetails.Select("sSWPFreq='F' and nSchemeCode='" + strSchemeCode + "'") != null && dtSWPDetails.Select("sSWPFreq='F' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSWPFortnightlyStartingDate = dtSWPDetails.Select("sSWPFreq='F' and nSchemeCode='" + strSchemeCode + "'")[0]["sSWPStartDate"].ToString();
                            strSWPFortnightlyMinAmount = dtSWPDetails.Select("sSWPFreq='F' and nSchemeCode='" + strSchemeCode + "'")[0]["sSWPMinAmount"].ToString();
                            strSWPFortnightlyMinMonths = dtSWPDetails.Select("sSWPFreq='F' and nSchemeCode='" + strSchemeCode + "'")[0]["sSWPMinMonths"].ToString();
                        }
                        if (dtSWPDetails.Select("sSWPFreq='M' and nSchemeCode='" + strSchemeCode + "'") != null && dtSWPDetails.Select("sSWPFreq='M' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSWPMonthlyStartingDate = dtSWPDetails.Select("sSWPFreq='M' and nSchemeCode='" + strSchemeCode + "'")[0]["sSWPStartDate"].ToString();
                            strSWPMonthlyMinAmount = dtSWPDetails.Select("sSWPFreq='M' and nSchemeCode='" + strSchemeCode + "'")[0]["sSWPMinAmount"].ToString();
                            strSWPMonthlyMinMonths = dtSWPDetails.Select("sSWPFreq='M' and nSchemeCode='" + strSchemeCode + "'")[0]["sSWPMinMonths"].ToString();
                        }
                        if (dtSWPDetails.Select("sSWPFreq='Q' and nSchemeCode='" + strSchemeCode + "'") != null && dtSWPDetails.Select("sSWPFreq='Q' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSWPQuarterlyStartingDate = dtSWPDetails.Select("sSWPFreq='Q' and nSchemeCode='" + strSchemeCode + "'")[0]["sSWPStartDate"].ToString();
                            strSWPQuarterlyMinAmount = dtSWPDetails.Select("sSWPFreq='Q' and nSchemeCode='" + strSchemeCode + "'")[0]["sSWPMinAmount"].ToString();
                            strSWPQuarterlyMinMonths = dtSWPDetails.Select("sSWPFreq='Q' and nSchemeCode='" + strSchemeCode + "'")[0]["sSWPMinMonths"].ToString();
                        }
                        if (dtSWPDetails.Select("sSWPFreq='D' and nSchemeCode='" + strSchemeCode + "'") != null && dtSWPDetails.Select("sSWPFreq='D' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSWPDailyStartingDate = dtSWPDetails.Select("sSWPFreq='D' and nSchemeCode='" + strSchemeCode + "'")[0]["sSWPStartDate"].ToString();
                            strSWPDailyMinAmount = dtSWPDetails.Select("sSWPFreq='D' and nSchemeCode='" + strSchemeCode + "'")[0]["sSWPMinAmount"].ToString();
                            strSWPDailyMinMonths = dtSWPDetails.Select("sSWPFreq='D' and nSchemeCode='" + strSchemeCode + "'")[0]["sSWPMinMonths"].ToString();
                        }
                        if (dtSWPDetails.Select("sSWPFreq='H' and nSchemeCode='" + strSchemeCode + "'") != null && dtSWPDetails.Select("sSWPFreq='H' and nSchemeCode='" + strSchemeCode + "'").Length > 0)
                        {
                            strSWPHalfYearlyStartingDate = dtSWPDetails.Select("sSWPFreq='H' and nSchemeCode='" + strSchemeCode + "'")[0]["sSWPStartDate"].ToString();
                            strSWPHalfYearlyMinAmount = dtSWPDetails.Select("sSWPFreq='H' and nSchemeCode='" + strSchemeCode + "'")[0]["sSWPMinAmount"].ToString();
                            strSWPHalfYearlyMinMonths = dtSWPDetails.Select("sSWPFreq='H' and nSchemeCode='" + strSchemeCode + "'")[0]["sSWPMinMonths"].ToString();
                        }
                    }

                    // Convert.ToString gives an empty string for DBNull, so a null launch date
                    // skips the block. The variables then keep whatever they held before. In the
                    // format, '/' is the current culture's date separator and not a literal slash,
                    // so the separator written can differ by culture.
                    if (System.Convert.ToString(dtr["dtLaunchDate"]).Length > 0)
                    {
                        strLaunchDate = System.Convert.ToDateTime(dtr["dtLaunchDate"]).ToString("yyyy/MM/dd");
                        // HH gives a 24-hour hour, so a launch at half past three in the afternoon
                        // is written as 15:30.
                        strLaunchTime = System.Convert.ToDateTime(dtr["dtLaunchDate"]).ToString("HH:mm");
                    }
                    if (System.Convert.ToString(dtr["dtEndDate"]).Length > 0)
                    {
                        strEndDate = System.Convert.ToDateTime(dtr["dtEndDate"]).ToString("yyyy/MM/dd");
                        strEndTime = System.Convert.ToDateTime(dtr["dtEndDate"]).ToString("HH:mm");
                    }
                    if (System.Convert.ToString(dtr["dtNFOExecutionDate"]).Length > 0)
                    {
                        strNFOExecDate = System.Convert.ToDateTime(dtr["dtNFOExecutionDate"]).ToString("yyyy/MM/dd");
                        strNFOExecTime = System.Convert.ToDateTime(dtr["dtNFOExecutionDate"]).ToString("HH:mm");
                    }
                    // The FMP maturity column gets only the date part; no time column exists for
                    // it in the header.
                    if (System.Convert.ToString(dtr["dtFMPMaturityDate"]).Length > 0)
                    {
                        strFMPMaturityDate = System.Convert.ToDateTime(dtr["dtFMPMaturityDate"]).ToString("yyyy/MM/dd");
                    }
                    // A cut-off value must convert to DateTime. A time-only text such as "15:00"
                    // converts to that time on the current day and formats back as 15:00. Text
                    // that cannot be converted throws FormatException, which ends the export with
                    // the file still open.
                    if (System.Convert.ToString(dtr["sPurchaseCutOffTime"]).Length > 0)
                    {
                        strPurchaseCutOffTime = System.Convert.ToDateTime(dtr["sPurchaseCutOffTime"]).ToString("HH:mm");
                    }

                    if (System.Convert.ToString(dtr["sRedeemCutOffTime"]).Length > 0)
                    {
                        strRedeemCutOffTime = System.Convert.ToDateTime(dtr["sRedeemCutOffTime"]).ToString("HH:mm");
                    }
                    if (System.Convert.ToString(dtr["sSwitchCutoffTime"]).Length > 0)
                    {
                        strSwitchCutoffTime = System.Convert.ToDateTime(dtr["sSwitchCutoffTime"]).ToString("HH:mm");
                    }

                    // Six Y/N strings are declared inside the loop and start as N. The five
                    // STP/SWP option strings are also set to N here, so every scheme starts from N
                    // and becomes Y only when its own row says so.
                    string strTaxSaving = "N", strIsNFO = "N", strTransferIn = "N", strNRIAllowed = "N", strSwitchInFlag = "N", strSwitchOutFlag = "N";
                    strSTPInAllowed = "N";
                    strSTPOutFixAppAllowed = "N";
                    strSTPOutCapAppAllowed = "N";
                    strSWPFixAppAllowed = "N";
                    strSWPCapAppAllowed = "N";
                    blnIsNFO = false;
                    blTransferIn = false;
                    blNRIAllowed = false;
                    blTaxSaving = false;
                    blSwitchInFlag = false;
                    blSwitchOutFlag = false;

                    // bool.TryParse accepts "True" or "False" in any letter case, which is what a
                    // boolean column gives from ToString. A DBNull gives "", and text such as "1"
                    // or "Y" does not parse either; in those cases TryParse outputs false and the
                    // flag stays N.
                    bool.TryParse(dtr["bNFO"].ToString(), out blnIsNFO);
                    bool.TryParse(dtr["bTransferIn"].ToString(), out blTransferIn);
                    bool.TryParse(dtr["bNRIAllowed"].ToString(), out blNRIAllowed);
                    bool.TryParse(dtr["bTaxSaving"].ToString(), out blTaxSaving);
                    bool.TryParse(dtr["bSwitchInFlag"].ToString(), out blSwitchInFlag);
                    bool.TryParse(dtr["bSwitchOutFlag"].ToString(), out blSwitchOutFlag);

                    if (blnIsNFO)
                    {
                        strIsNFO = "Y";
                    }
                    if (blTransferIn)
                    {
                        strTransferIn = "Y";
                    }
                    if (blNRIAllowed)
                    {
                        strNRIAllowed = "Y";
                    }
                    if (blTaxSaving)
                    {
                        strTaxSaving = "Y";
                    }
                    if (blSwitchInFlag)
                    {
                        strSwitchInFlag = "Y";
                    }
                    if (blSwitchOutFlag)
                    {
                        strSwitchOutFlag = "Y";
                    }
                    // These five option flags are read as text and trimmed, so " 1" counts as Y.
                    // Any other value, including DBNull (empty after Convert.ToString), leaves N.
                    if (System.Convert.ToString(dtr["sSTPInFlag"]).Trim() == "1")
                    {
                        strSTPInAllowed = "Y";
                    }
                    if (System.Convert.ToString(dtr["sSTPOutFixedFlag"]).Trim() == "1")
                    {
                        strSTPOutFixAppAllowed = "Y";
                    }
                    if (System.Convert.ToString(dtr["sSTPOuCapAppFlag"]).Trim() == "1")
                    {
                        strSTPOutCapAppAllowed = "Y";
                    }
                    if (System.Convert.ToString(dtr["sSWPFixedFlag"]).Trim() == "1")
                    {
                        strSWPFixAppAllowed = "Y";
                    }
                    if (System.Convert.ToString(dtr["sSWPCapAppFlag"]).Trim() == "1")
                    {
                        strSWPCapAppAllowed = "Y";
                    }

                    // Clears the builder, which still holds the header or the previous scheme's
                    // line, before this scheme's values are appended.
                    builderSheet.Remove(0, builderSheet.Length);

                    // Values appended in header order. A DBNull column concatenates as an empty
                    // string, so a null leaves an empty field and the column count holds at 130.
                    // Only the columns passed through MFCommonMethods.GetWriteableValue get any
                    // handling; the others are written exactly as their text.
                    builderSheet.Append(dtr["sAMCCode"] + ",");
                    builderSheet.Append(dtr["sAMCSchemeCode"] + ",");
                    builderSheet.Append(dtr["sAMFISchemeCode"] + ",");
                    builderSheet.Append(MFCommonMethods.GetWriteableValue(dtr["sSchemeName"]) + ",");
                    builderSheet.Append(dtr["nUnitFaceValue"] + ",");
                    builderSheet.Append(dtr["sBusinessDay"] + ",");
                    builderSheet.Append(dtr["sPlanCode"] + ",");

                    builderSheet.Append(dtr["sOptionCode"] + ",");
                    builderSheet.Append(dtr["sDividendDeclareDate"] + ",");
                    // NFO flag, then the launch, end and NFO execution date/time pairs produced
                    // above, in the header's Start, End, Execution order.
                    builderSheet.Append(strIsNFO + ",");
                    builderSheet.Append(strLaunchDate + ",");
                    builderSheet.Append(strLaunchTime + ",");
                    builderSheet.Append(strEndDate + ",");
                    builderSheet.Append(strEndTime + ",");
                    builderSheet.Append(strNFOExecDate + ",");
                    builderSheet.Append(strNFOExecTime + ",");
                    builderSheet.Append(dtr["nMinPurchaseAmountForNewInvestors"] + ",");
                    builderSheet.Append(dtr["nPurchaseMultiplesAmountForNewInvestors"] + ",");
                    builderSheet.Append(dtr["nAddInInvestmentAmountForExistingInvestors"] + ",");
                    builderSheet.Append(dtr["nAdditionAllInvestmentMultiplesForExistingInvestors"] + ",");
                    builderSheet.Append(MFCommonMethods.GetWriteableValue(dtr["nEntryLoad"]) + ",");
                    builderSheet.Append(MFCommonMethods.GetWriteableValue(dtr["sEntryLoadInstruction"]) + ",");
                    builderSheet.Append(MFCommonMethods.GetWriteableValue(dtr["nExitLoad"]) + ",");
                    builderSheet.Append(MFCommonMethods.GetWriteableValue(dtr["sExitLoadInstruction"]) + ",");
                    builderSheet.Append(dtr["nMinRedeemAmount"] + ",");
                    builderSheet.Append(dtr["nRedeemMultiplesAmount"] + ",");
                    builderSheet.Append(dtr["nMinBalanceAmount"] + ",");
                    builderSheet.Append(dtr["nMinRedeemUnits"] + ",");
                    builderSheet.Append(dtr["nRedeemMultiplesUnits"] + ",");
                    builderSheet.Append(dtr["nMinBalanceUnits"] + ",");
                    // Purchase and redemption cut-off times, then the settlement days, then the
                    // Purchase, Redeem and Switch Y/N values worked out from the transaction
                    // table.
                    builderSheet.Append(strPurchaseCutOffTime + ",");
                    builderSheet.Append(strRedeemCutOffTime + ",");
                    builderSheet.Append(dtr["nSettlementDays"] + ",");
                    builderSheet.Append(strPurchaseAllowed + ",");
                    builderSheet.Append(strRedeemAllowed + ",");
                    builderSheet.Append(strSwitchAllowed + ",");
                    builderSheet.Append(dtr["nSwitchSettlementDays"] + ",");
                    // Switch-in and switch-out come from the parsed boolean columns, and the
                    // switch cut-off from the time formatted above.
                    builderSheet.Append(strSwitchInFlag + ",");
                    builderSheet.Append(strSwitchOutFlag + ",");
                    builderSheet.Append(strSwitchCutoffTime + ",");
                    builderSheet.Append(strSIPAllowed + ",");
                    // The frequency list comes straight from the scheme row. Every '|' in it
                    // becomes '$', so a value such as "M|Q" is written as "M$Q". The starting-date
                    // strings that follow get the same replacement; amounts and instalments do
                    // not.
                    builderSheet.Append(dtr["sSIPFreq"].ToString().Replace('|','$') + ",");
                    builderSheet.Append(strSIPDailyStartingDate.Replace('|', '$') + ",");
                    builderSheet.Append(strSIPWeeklyStartingDate.Replace('|', '$') + ",");
                    builderSheet.Append(strSIPFortnightlyStartingDate.Replace('|', '$') + ",");
                    builderSheet.Append(strSIPMonthlyStartingDate.Replace('|', '$') + ",");
                    builderSheet.Append(strSIPQuarterlyStartingDate.Replace('|', '$') + ",");
                    builderSheet.Append(strSIPHalfYearlyStartingDate.Replace('|', '$') + ",");
                    // The eligible amount is read from the scheme row and not from the SIP table,
                    // and is placed between the starting dates and the per-frequency minimum
                    // amounts.
                    builderSheet.Append(dtr["sSIPMinEligibleAmount"] + ",");
                    builderSheet.Append(strSIPDailyMinAmount + ",");
                    builderSheet.Append(strSIPWeeklyMinAmount + ",");
                    builderSheet.Append(strSIPFortnightlyMinAmount + ",");
                    builderSheet.Append(strSIPMonthlyMinAmount + ",");
                    builderSheet.Append(strSIPQuarterlyMinAmount + ",");
                    builderSheet.Append(strSIPHalfYearlyMinAmount + ",");
                    builderSheet.Append(strSIPDailyMinInstallment + ",");
                    builderSheet.Append(strSIPWeeklyMinInstallment + ",");
                    builderSheet.Append(strSIPFortnightlyMinInstallment + ",");
                    builderSheet.Append(strSIPMonthlyMinInstallment + ",");
                    builderSheet.Append(strSIPQuarterlyMinInstallment + ",");
                    builderSheet.Append(strSIPHalfYearlyMinInstallment + ",");
                    // STP flags go out in header order: allowed, out-fixed,
                    // out-capital-appreciation, then in. This is a different order from the one in
                    // which they were computed above.
                    builderSheet.Append(strSTPAllowed + ",");
                    builderSheet.Append(strSTPOutFixAppAllowed + ",");
                    builderSheet.Append(strSTPOutCapAppAllowed + ",");
                    builderSheet.Append(strSTPInAllowed + ",");
                    builderSheet.Append(dtr["sSTPFreq"].ToString().Replace('|', '$') + ",");
                    builderSheet.Append(strSTPDailyStartingDate.Replace('|', '$') + ",");
                    builderSheet.Append(strSTPWeeklyStartingDate.Replace('|', '$') + ",");
                    builderSheet.Append(strSTPFortnightlyStartingDate.Replace('|', '$') + ",");
                    builderSheet.Append(strSTPMonthlyStartingDate.Replace('|', '$') + ",");
                    builderSheet.Append(strSTPQuarterlyStartingDate.Replace('|', '$') + ",");
                    builderSheet.Append(strSTPHalfYearlyStartingDate.Replace('|', '$') + ",");
                    builderSheet.Append(strSTPDailyMinAmt + ",");
                    builderSheet.Append(strSTPWeeklyMinAmt + ",");
                    builderSheet.Append(strSTPFortnightlyMinAmt + ",");
                    builderSheet.Append(strSTPMonthlyMinAmt + ",");
                    builderSheet.Append(strSTPQuarterlyMinAmt + ",");
                    builderSheet.Append(strSTPHalfYearlyMinAmt + ",");
                    builderSheet.Append(strSTPDailyMinPeriod + ",");
                    builderSheet.Append(strSTPWeeklyMinPeriod + ",");
                    builderSheet.Append(strSTPFortnightlyMinPeriod + ",");
                    builderSheet.Append(strSTPMonthlyMinPeriod + ",");
                    builderSheet.Append(strSTPQuarterlyMinPeriod + ",");
                    builderSheet.Append(strSTPHalfYearlyMinPeriod + ",");
                    // The STP minimum balance comes from the scheme row and closes the STP group.
                    builderSheet.Append(dtr["sSTPMinBalanceAmount"] + ",");
                    builderSheet.Append(strSWPAllowed + ",");
                    builderSheet.Append(strSWPFixAppAllowed + ",");
                    builderSheet.Append(strSWPCapAppAllowed + ",");
                    builderSheet.Append(dtr["sSWPFreq"].ToString().Replace('|', '$') + ",");
                    builderSheet.Append(strSWPDailyStartingDate.Replace('|', '$') + ",");
                    builderSheet.Append(strSWPWeeklyStartingDate.Replace('|', '$') + ",");
                    builderSheet.Append(strSWPFortnightlyStartingDate.Replace('|', '$') + ",");
                    builderSheet.Append(strSWPMonthlyStartingDate.Replace('|', '$') + ",");
                    builderSheet.Append(strSWPQuarterlyStartingDate.Replace('|', '$') + ",");
                    builderSheet.Append(strSWPHalfYearlyStartingDate.Replace('|', '$') + ",");
                    builderSheet.Append(strSWPDailyMinAmount + ",");
                    builderSheet.Append(strSWPWeeklyMinAmount + ",");
                    builderSheet.Append(strSWPFortnightlyMinAmount + ",");
                    builderSheet.Append(strSWPMonthlyMinAmount + ",");
                    builderSheet.Append(strSWPQuarterlyMinAmount + ",");
                    builderSheet.Append(strSWPHalfYearlyMinAmount + ",");
                    builderSheet.Append(strSWPDailyMinMonths + ",");
                    builderSheet.Append(strSWPWeeklyMinMonths + ",");
                    builderSheet.Append(strSWPFortnightlyMinMonths + ",");
                    builderSheet.Append(strSWPMonthlyMinMonths + ",");
                    builderSheet.Append(strSWPQuarterlyMinMonths + ",");
                    builderSheet.Append(strSWPHalfYearlyMinMonths + ",");
                    // The SWP minimum balance closes the SWP group, followed by holding mode and
                    // remark through GetWriteableValue.
                    builderSheet.Append(dtr["sSWPMinBalanceAmount"] + ",");
                    builderSheet.Append(MFCommonMethods.GetWriteableValue(dtr["sHoldingMode"]) + ",");
                    builderSheet.Append(MFCommonMethods.GetWriteableValue(dtr["sRemark"]) + ",");
                    // The raw delete-flag value fills the IsActive column.
                    builderSheet.Append(dtr["nDeleteFlag"] + ",");
                    builderSheet.Append(dtr["sLockInPeriod"] + ",");
                    builderSheet.Append(MFCommonMethods.GetWriteableValue(dtr["sExpenses"]) + ",");
                    builderSheet.Append(MFCommonMethods.GetWriteableValue(dtr["sDividendPolicy"]) + ",");
                    builderSheet.Append(dtr["sFundManagername"] + ",");
                    builderSheet.Append(dtr["sBenchMarkIndex"] + ",");
                    builderSheet.Append(MFCommonMethods.GetWriteableValue(dtr["sAssetAllocationDetails"]) + ",");
                    // These two empty values fill the RTASchemeCode and ProcessDate positions so
                    // that the columns after them stay aligned.
                    builderSheet.Append(string.Empty + ",");
                    builderSheet.Append(string.Empty + ",");
                    // The tax-saving Y/N and the rating columns come next, then the FMP maturity
                    // date, which is set only when dtFMPMaturityDate is present.
                    builderSheet.Append(strTaxSaving + ",");
                    builderSheet.Append(dtr["sRatingAgency"] + ",");
                    builderSheet.Append(dtr["nRating"] + ",");
                    builderSheet.Append(strFMPMaturityDate + ",");
                    builderSheet.Append(strTransferIn + ",");
                    builderSheet.Append(strNRIAllowed + ",");
                    builderSheet.Append(dtr["sBSEUniqueNo"] + ",");
                    builderSheet.Append(dtr["sNSETokenNo"] + ",");
                    // The sub-option code is written under the SchemeType header name.
                    builderSheet.Append(dtr["sSubOptionCode"] + ",");
                    builderSheet.Append(dtr["sURL"] + ",");
                    // The ISIN value is last and has no trailing comma, matching the header's
                    // final name.
                    builderSheet.Append(dtr["sISIN"]);

                    // Writes the line with the writer's line terminator. The builder is cleared
                    // and reused for the next scheme.
                    objCsvWriter.WriteLine(builderSheet.ToString());
                }

                // Closing flushes the buffered lines to disk and releases the file. This runs only
                // after the loop finishes without an exception.
                objCsvWriter.Close();
            }


            // Returned unchanged in every path that reaches here, so the caller cannot tell from
            // it whether rows were found or a file was written.
            return response;
        }
    }
}
