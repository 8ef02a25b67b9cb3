/*
 * Loads one mutual fund scheme's details from a spreadsheet-style row whose column layout depends
 * on the AMC that supplied it. GetAMCIndex turns an AMC code into a column number of a format
 * table. GetColumnIndexes reads that format table and maps each field name in its first column to
 * the entry in the chosen AMC's column. AssignValues takes a map of that shape, looks up each
 * field name, converts the entry to a column number and copies that column of the scheme row into
 * the matching instance field of the partial class. The only shared state is those instance
 * fields, and AssignValues overwrites every one of them on each call.
 */
using System;
using System.Collections;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;

/// <summary>
/// Class to manage Scheme Master.
/// </summary>
/// 


namespace LORVETRO.MutualFundBL
{
    public partial class SchemeMaster
    {
        /// <summary>
        /// Method to assign the values in Column Indexes Hash Table 
        /// to the variables.
        /// </summary>
        /// <param name="drSchemeDetails">Data Row</param>
        /// <param name="htColumnIndexes">Hash Table</param>
        private void AssignValues(DataRow drSchemeDetails, Hashtable htColumnIndexes)
        {
            // Every assignment below follows one pattern: the Hashtable indexer returns null for a
            // name that is not in the map, and Convert.ToInt32 turns null into 0, so a missing
            // name silently reads column 0 of the row. A numeric string such as "3" converts to 3.
            // A non-numeric string throws FormatException, and a DBNull entry from an empty format
            // cell throws InvalidCastException, which stops the method partway with the earlier
            // fields already overwritten.
            strAMCSchemeCode = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["AMCSchemeCode"]));

            strRTASchemeCode = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["RTASchemeCode"]));

            strSchemeName = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SchemeName"]));

            strAMCCode = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["AMCCode"]));

            strPlanCode = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["PlanCode"]));

            strOptionCode = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["OptionCode"]));

            // The map keys are the names used in the format table, not the field names, so this
            // field is filled from the "SchemeType" entry. Renaming a field does not change which
            // column it reads, and changing a key string requires the same text in the format
            // table's first column.
            strSubOptionCode = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SchemeType"]));

            // Filled from the "Status" entry of the format table, so whatever that column holds
            // ends up in the delete flag field unchanged.
            strDeleteFlag = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["Status"]));

            strCreationDateTime = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["CreationDateTime"]));

            strBSEUniqueNo = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["BSEUniqueNo"]));

            strNSETokenNo = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["NSETokenNo"]));

            // Key "URL" differs from the field name; the key must match the format table's first
            // column exactly, because Hashtable lookups on strings are case-sensitive by default.
            strSchemeURL = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["URL"]));

            // The flag fields from here on are copied as the raw cell text; no conversion to a
            // boolean or validation of the value happens in this method.
            strNFO = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                               htColumnIndexes["NFOFlag"]));

            strTaxSaving = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["TaxSavingFlag"]));

            strTransferInFlag = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["TransferInFlag"]));

            strNRI = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["NRIFlag"]));

            strHoldingMode = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["HoldingMode"]));

            strExpenses = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["Expenses"]));

            strRemark = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["Remark"]));

            strLockInPeriod = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["LockInPeriod"]));

            strBusinessDay = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["BusinessDay"]));

            strRatingAgency = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["RatingAgency"]));

            strRating = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["Rating"]));

            strFMPMaturityDate = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["FMPMaturityDate"]));

            strPurchaseCutOffTime = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["PurchaseCutOffTime"]));

            // The amount and multiple fields for purchases are kept as text too, so any numeric
            // parsing or range checking has to happen wherever these fields are later used.
            strMinPurchaseAmountForNewInvestors = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["MinPurchaseAmountForNewInvestors"]));

            strPurchaseMultiplesAmountForNewInvestors = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["PurchaseMultiplesAmountForNewInvestors"]));

            strAddInInvestmentAmountForExistingInvestors = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["AddInInvestmentAmountForExistingInvestors"]));

            strAdditionAllInvestmentMultiplesForExistingInvestors = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["AdditionAllInvestmentMultiplesForExistingInvestors"]));

            strRedeemCutOffTime = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["RedeemCutOffTime"]));

            strMinRedeemAmount = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["MinRedeemAmount"]));

            strRedeemMultiplesAmount = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["RedeemMultiplesAmount"]));

            strMinBalanceAmount = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["MinBalanceAmount"]));

            strMinRedeemUnits = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["MinRedeemUnits"]));

            strRedeemMultiplesUnits = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["RedeemMultiplesUnits"]));

            strMinBalanceUnits = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["MinBalanceUnits"]));

            // Key "MinRedeemSettlementDays" fills a field with a shorter name; both names must be
            // kept in mind when tracing a value back to the spreadsheet.
            strMinRedSettlementDays = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["MinRedeemSettlementDays"]));

            // The permission fields read keys ending in "Flag" ("PurchaseFlag", "RedeemFlag" and
            // so on) rather than names ending in "Allowed".
            strPurchaseAllowed = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["PurchaseFlag"]));

            strRedeemAllowed = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["RedeemFlag"]));

            strSIPAllowed = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SIPFlag"]));

            strSWPAllowed = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SWPFlag"]));

            strSTPAllowed = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["STPFlag"]));

            strSwitchAllowed = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SwitchFlag"]));

            // Each load value and its instruction text come from separate columns, so a format
            // table that lists only one of the pair leaves the other reading column 0.
            strEntryLoad = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["EntryLoad"]));

            strEntryLoadInstruction = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["EntryLoadInstruction"]));

            strExitLoad = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["ExitLoad"]));

            strExitLoadInstruction = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["ExitLoadInstruction"]));

            // Date and time values are copied as strings here; their format depends only on how
            // GetColumnValue renders the cell.
            strDividendDeclareDate = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["DividendDeclareDate"]));

            strDividendPolicy = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["DividendPolicy"]));

            strDivReInvestFlag = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["DivReInvestFlag"]));

            strLaunchDate = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["LaunchDate"]));

            // The launch time is filled from the "StartTime" entry, while the end time uses
            // "EndTime", so the two halves of the window have asymmetric key names.
            strLaunchTime = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["StartTime"]));

            strEndDate = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["EndDate"]));

            strEndTime = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["EndTime"]));

            // Keys "NFOExecutionDate" and "NFOExecutionTime" fill fields with abbreviated names.
            strNFOExecDate = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["NFOExecutionDate"]));

            strNFOExecTime = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["NFOExecutionTime"]));

            strFundManagername = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["FundManagerName"]));

            strBenchMarkIndex = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["BenchMarkIndex"]));

            strAssetAllocationDetails = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["AssetAllocationDetails"]));

            strUnitFaceValue = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["UnitFaceValue"]));

            // The SIP group reads a frequency, minimum amount, minimum dues, one starting date for
            // each of four periods, and a minimum eligible amount, each from its own column.
            strSIPFreq = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SIPFreq"]));

            strSIPMinAmt = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SIPMinAmt"]));

            strSIPMinDues = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                htColumnIndexes["SIPMinDues"]));

            strSIPMonthlyStartingDate = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SIPMonthlyStartingDate"]));

            strSIPQuarterlyStartingDate = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SIPQuarterlyStartingDate"]));

            strSIPWeeklyStartingDate = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SIPWeeklyStartingDate"]));

            strSIPFortnightlyStartingDate = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SIPFortnightlyStartingDate"]));

            strSIPMinEliAmt = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SIPMinEliAmt"]));

            // The SWP group mirrors the SIP layout but adds separate fixed and capital
            // appreciation flags ("SWPFixAppFlag", "SWPCapAppFlag") read into fields ending in
            // "Allowed".
            strSWPFreq = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SWPFreq"]));

            strSWPFixAppAllowed = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SWPFixAppFlag"]));

            strSWPCapAppAllowed = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SWPCapAppFlag"]));

            strSWPMonthlyStartingDate = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SWPMonthlyStartingDate"]));

            strSWPQuarterlyStartingDate = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SWPQuarterlyStartingDate"]));

            strSWPWeeklyStartingDate = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SWPWeeklyStartingDate"]));

            strSWPFortnightlyStartingDate = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SWPFortnightlyStartingDate"]));

            strSWPAmt = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SWPAmt"]));

            strSWPMinInstall = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SWPMinInstall"]));

            strSWPMinBalAmt = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SWPMinBalAmt"]));

            // The STP group has four parallel sets (monthly, quarterly, weekly, fortnightly) of
            // starting date, minimum amount and minimum period, plus outbound and inbound flags.
            strSTPFreq = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["STPFreq"]));

            strSTPOutFixAppAllowed = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["STPOutFixAppFlag"]));

            strSTPOutCapAppAllowed = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["STPOutCapAppFlag"]));

            strSTPInAllowed = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["STPInFlag"]));

            strSTPMonthlyStartingDate = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["STPMonthlyStartingDate"]));

            strSTPQuarterlyStartingDate = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["STPQuarterlyStartingDate"]));

            strSTPWeeklyStartingDate = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["STPWeeklyStartingDate"]));

            strSTPFortnightlyStartingDate = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["STPFortnightlyStartingDate"]));

            strSTPMonthlyMinAmt = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["STPMonthlyMinAmt"]));

            strSTPQuarterlyMinAmt = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["STPQuarterlyMinAmt"]));

            strSTPWeeklyMinAmt = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["STPWeeklyMinAmt"]));

            strSTPFortnightlyMinAmt = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["STPFortnightlyMinAmt"]));

            strSTPMonthlyMinPeriod = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["STPMonthlyMinPeriod"]));

            strSTPQuarterlyMinPeriod = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["STPQuarterlyMinPeriod"]));

            strSTPWeeklyMinPeriod = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["STPWeeklyMinPeriod"]));

            strSTPFortnightlyMinPeriod = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["STPFortnightlyMinPeriod"]));

            strSTPMinBalAmt = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["STPMinBalAmt"]));

            // Key "SwitchSettlementDays" fills a field whose name begins with "Min", unlike the
            // other switch keys, which match their fields apart from the "Flag" suffix.
            strMinSwitchSettlementDays = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SwitchSettlementDays"]));

            strSwitchIn = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SwitchInFlag"]));

            strSwitchOut = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                htColumnIndexes["SwitchOutFlag"]));

            // This is the last field filled; adding a new scheme attribute means adding a row with
            // its key to the format table and another assignment in this method.
            strSwitchCutoffTime = MFCommonMethods.GetColumnValue(drSchemeDetails, Convert.ToInt32(
                                                 htColumnIndexes["SwitchCutoffTime"]));
        }

        /// <summary>
        /// Method to get the AMC column index in excel format.
        /// </summary>
        /// <param name="strAMCCode">String</param>
        /// <returns>Integer</returns>
        private static int GetAMCIndex(String strAMCCode)
        {
            // Stays 0 when no case matches. Column 0 of the format table holds the field names, so
            // GetColumnIndexes would then map each name to itself, and converting a name to an
            // integer would fail in AssignValues.
            int intAMCIndex = 0;
            // The code is upper-cased before matching, so "icici" and "ICICI" both give 7. A null
            // code throws NullReferenceException here. No case returns 3, so that column of the
            // format table is never selected through this method.
            switch (strAMCCode.ToUpper())   // Excel AMC positions
            {
                case "RMF": intAMCIndex = 1; break;
                case "FTI": intAMCIndex = 2; break;
                // "DEFAULT" is an ordinary case label matching the literal code text; it is not
                // the switch's default branch, which does not exist, so unmatched codes keep the
                // initial 0.
                case "DEFAULT": intAMCIndex = 4; break;
                case "BSL": intAMCIndex = 5; break;
                case "HSBC": intAMCIndex = 6; break;
                case "ICICI": intAMCIndex = 7; break;
                case "SCMF": intAMCIndex = 8; break;
                case "PMF": intAMCIndex = 9; break;
                case "DBS": intAMCIndex = 10; break;
                case "KMF": intAMCIndex = 11; break;
                case "ING": intAMCIndex = 12; break;
                case "SBI": intAMCIndex = 13; break;
                case "TATA": intAMCIndex = 14; break;
                case "UTI": intAMCIndex = 15; break;
                case "SBMF": intAMCIndex = 16; break;
                case "OMF": intAMCIndex = 17; break;
            }
            // For example, "hsbc" becomes "HSBC", matches the case for 6 and returns 6, which
            // GetColumnIndexes then uses as the column to read for every field name.
            return intAMCIndex;
        }

        /// <summary>
        /// Method to get the Scheme Column numbers 
        /// as per the format documents from AMC.
        /// This will help reading Excel documents
        /// directly.
        /// </summary>
        /// <param name="dtSchemeFormat">DataTable</param>
        /// <param name="intAMCIndex">Int</param>
        /// <returns>Hashtable</returns>
        private static Hashtable GetColumnIndexes(DataTable dtSchemeFormat, int intAMCIndex)
        {
            // A null or row-less format table returns this empty map, and AssignValues would then
            // read column 0 for every field because every lookup yields null.
            Hashtable htColumnIndexes = new Hashtable();
            if (dtSchemeFormat != null && dtSchemeFormat.Rows.Count > 0)
            {
                // Each format row describes one scheme field: column 0 holds the key name that
                // AssignValues looks up, and column intAMCIndex holds that AMC's column number for
                // the field, as text or a number.
                foreach (DataRow drSchemeFormat in dtSchemeFormat.Rows)
                {
                    // Hashtable.Add throws ArgumentException when two format rows share the same
                    // name in column 0, so names must be unique. An intAMCIndex past the last
                    // column throws IndexOutOfRangeException. For example, a row whose first cell
                    // is "SchemeName" and whose column 7 holds "3", with intAMCIndex 7, stores
                    // "SchemeName" mapped to "3", and AssignValues later reads column 3 of the
                    // scheme row for the scheme name.
                    htColumnIndexes.Add(drSchemeFormat[0], drSchemeFormat[intAMCIndex]);
                }
            }
            // Keys and values are stored as the cell objects themselves. An empty AMC cell is
            // stored as DBNull, which only fails later when AssignValues converts it.
            return htColumnIndexes;
        }
    }
}
