/*
 * Filters an in-memory mutual fund scheme master table by optional AMC, scheme type, plan, option,
 * last-update time and scheme code, and wraps the matching rows in a RestGenericResponse. A
 * non-empty name search for product codes 21, 22 or 2 adds case-insensitive word matching,
 * exact-name-first ordering, paging and a total count. Every other request returns all matches
 * unpaged. When the product mapping table has a row for the product with a non-empty vendor code,
 * that code prefixes three scheme columns, which are renamed to fixed Pro* names, and the rows are
 * projected into a list of anonymous objects. Otherwise the filtered DataTable itself is returned.
 * Any exception inside the queries, including parse and cast errors, lands in one catch that sets
 * a false status and logs it.
 */
using LORVETRO.GenericBL;
using IxtaVel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace LORVETRO.MutualFundBL
{
    public partial class MFDataFetcher
    {
        #region Get MF Scheme Master
        // Fetch MF scheme master data
        public static RestGenericResponse GetMFSchemeMaster(DataTable dtSchemeMaster, DataTable dtProductMapping, int intProductCode, int PageNo, int intNoOfRecordsPerPage, string strAMCCode = "",
            string strSchemeType = "", string strSchemeCode = "", string strOptionCode = "", string strLastUpdateTime = "", string strSchemName = "", string strsSchemeCode = "")
        {
            // The three vendor column names stay empty unless a product mapping row is found. They
            // are then the vendor code plus a fixed suffix; for example, a vendor code of AB gives
            // AB_SchemeCode, AB_ClassSubCode and AB_Category.
            string strVendorSchemeCode = string.Empty;
            string strVendorProductCategoryId = string.Empty;
            string strDynamicSchemeCatNameColumn = string.Empty;



            DataTable dtResult = new DataTable();
            // dtFilteredSchemeMaster is used only by the name search path. It holds the rows that
            // pass the field filters, before name matching and paging, and it is also the source
            // of the total count.
            DataTable dtFilteredSchemeMaster = new DataTable();

            // Every path below, including the catch, sets ResponseStatus explicitly and then
            // either a ResponseObject or a message.
            RestGenericResponse objSchemeMasterResponse = new RestGenericResponse();
            try
            {
                // An empty scheme master goes straight to the not-found response, so no filter or
                // column lookup runs against an empty table.
                if (dtSchemeMaster.Rows.Count > 0)
                {
                    // The name search applies only when a name is given and the product code is
                    // 21, 22 or 2. A name for any other product falls through to the branches
                    // below, which ignore strSchemName and do not page. This path does not apply
                    // the strsSchemeCode filter.
                    if (!string.IsNullOrEmpty(strSchemName) && (intProductCode == 21 || intProductCode == 22 || intProductCode == 2))
                    {
                        if (dtProductMapping.Rows.Count > 0)
                        {
                            // This DataTable.Select expression keeps mapping rows for this product
                            // that have a non-empty vendor code; for product 21 it reads
                            // nProductId=21 and sVendorCode <> ''. If several rows match, only the
                            // first is used.
                            string strFilter = "nProductId=" + intProductCode + " and sVendorCode <> ''";
                            DataRow[] drProdMap = dtProductMapping.Select(strFilter);
                            if (drProdMap != null && drProdMap.Length > 0)
                            {
                                // The vendor code decides which vendor-specific scheme columns are
                                // renamed later on. Building the names here is all this inner
                                // branch adds, because its filter query is the same as in the two
                                // sibling branches.
                                strVendorSchemeCode = Convert.ToString(drProdMap[0]["sVendorcode"]) + "_SchemeCode";
                                strVendorProductCategoryId = Convert.ToString(drProdMap[0]["sVendorcode"]) + "_ClassSubCode";
                                strDynamicSchemeCatNameColumn = Convert.ToString(drProdMap[0]["sVendorcode"]) + "_Category";

                                // Each optional filter is skipped when its argument is an empty
                                // string, and the AMC filter is also skipped when it is 0. A null
                                // argument is not treated as empty: a null strAMCCode converts to
                                // 0 and matches only nAMCCode 0. A non-numeric AMC code or an
                                // unparsable update time throws. Only rows updated strictly after
                                // that time are kept. Rows pass only if isdividendenabled parses
                                // to a negative integer; a null or non-numeric value makes
                                // int.Parse throw, which ends in the catch.
                                var filtersearch = from myRow in dtSchemeMaster.AsEnumerable()
                                                   where (strAMCCode == "" ? 1 == 1 : strAMCCode == "0" ? 1 == 1 : myRow.Field<int>("nAMCCode") == Convert.ToInt32(strAMCCode))
                                                   where (strSchemeType == "" ? 1 == 1 : myRow.Field<string>("sSchemeTypes") == strSchemeType)
                                                   where (strSchemeCode == "" ? 1 == 1 : myRow.Field<string>("sSchemePlanCode") == strSchemeCode)
                                                   where (strOptionCode == "" ? 1 == 1 : myRow.Field<string>("sSchemeOptionCode") == strOptionCode)
                                                   where (strLastUpdateTime == "" ? 1 == 1 : myRow.Field<DateTime>("dLastUpdatedDate") > Convert.ToDateTime(strLastUpdateTime))
                                                   where int.Parse(myRow.Field<string>("isdividendenabled")) < 0
                                                   select myRow;
                                // CopyToDataTable throws on an empty sequence, so an empty result
                                // becomes a schema-only clone of the scheme master. This keeps the
                                // same column set for the name match and for the renames that
                                // follow.
                                dtFilteredSchemeMaster = filtersearch.Any() ? filtersearch.CopyToDataTable() : dtSchemeMaster.Clone();
                            }
                            else
                            {
                                // This branch runs when the mapping table has rows but none for
                                // this product with a vendor code. The vendor names stay empty,
                                // the identical lookup below fails again, and the plain table is
                                // returned.
                                var filtersearch = from myRow in dtSchemeMaster.AsEnumerable()
                                                   where (strAMCCode == "" ? 1 == 1 : strAMCCode == "0" ? 1 == 1 : myRow.Field<int>("nAMCCode") == Convert.ToInt32(strAMCCode))
                                                   where (strSchemeType == "" ? 1 == 1 : myRow.Field<string>("sSchemeTypes") == strSchemeType)
                                                   where (strSchemeCode == "" ? 1 == 1 : myRow.Field<string>("sSchemePlanCode") == strSchemeCode)
                                                   where (strOptionCode == "" ? 1 == 1 : myRow.Field<string>("sSchemeOptionCode") == strOptionCode)
                                                   where (strLastUpdateTime == "" ? 1 == 1 : myRow.Field<DateTime>("dLastUpdatedDate") > Convert.ToDateTime(strLastUpdateTime))
                                                   where int.Parse(myRow.Field<string>("isdividendenabled")) < 0
                                                   select myRow;
                                dtFilteredSchemeMaster = filtersearch.Any() ? filtersearch.CopyToDataTable() : dtSchemeMaster.Clone();
                            }
                        }
                        else
                        {
                            // This branch runs when the mapping table is empty. It produces the
                            // same filtered set, which is later returned as a DataTable with its
                            // nTotalCount column.
                            var filtersearch = from myRow in dtSchemeMaster.AsEnumerable()
                                               where (strAMCCode == "" ? 1 == 1 : strAMCCode == "0" ? 1 == 1 : myRow.Field<int>("nAMCCode") == Convert.ToInt32(strAMCCode))
                                               where (strSchemeType == "" ? 1 == 1 : myRow.Field<string>("sSchemeTypes") == strSchemeType)
                                               where (strSchemeCode == "" ? 1 == 1 : myRow.Field<string>("sSchemePlanCode") == strSchemeCode)
                                               where (strOptionCode == "" ? 1 == 1 : myRow.Field<string>("sSchemeOptionCode") == strOptionCode)
                                               where (strLastUpdateTime == "" ? 1 == 1 : myRow.Field<DateTime>("dLastUpdatedDate") > Convert.ToDateTime(strLastUpdateTime))
                                               where int.Parse(myRow.Field<string>("isdividendenabled")) < 0
                                               select myRow;
                            dtFilteredSchemeMaster = filtersearch.Any() ? filtersearch.CopyToDataTable() : dtSchemeMaster.Clone();
                        }

                        // The search text is upper-cased and split on single spaces, so each word
                        // is matched on its own. Repeated spaces give empty tokens, and every name
                        // contains an empty string, so those tokens do not narrow the match.
                        string[] temparr = strSchemName.ToUpper().Split(' ');

                        // A row matches when its upper-cased sName contains every token, in any
                        // order or position; "equity growth" matches "GROWTH EQUITY FUND". A row
                        // whose name equals the whole search text, ignoring case, sorts first.
                        // OrderByDescending is stable, so all other rows keep table order. Page 3
                        // with 20 per page skips 40 rows and takes up to 20. A null sName throws
                        // in ToUpper and ends in the catch.
                        var filterdtResult = dtFilteredSchemeMaster.AsEnumerable().Where(r => temparr.All(key => r.Field<string>("sName").ToUpper().Contains(key)))
                        .OrderByDescending(f => f.Field<string>("sName").ToUpper() == strSchemName.ToUpper() ? 1 : 0)
                        .Skip((PageNo - 1) * intNoOfRecordsPerPage).Take(intNoOfRecordsPerPage);
                        // An empty page, such as a page number past the last match, becomes an
                        // empty clone. The response then reports no records found even though
                        // earlier pages have rows.
                        dtResult = filterdtResult.Any() ? filterdtResult.CopyToDataTable() : dtSchemeMaster.Clone();
                        // The count column exists only on this path. It survives when the table
                        // itself is returned, but the anonymous projections below do not carry it.
                        DataColumn newColumn = new DataColumn();
                        newColumn.ColumnName = "nTotalCount";
                        newColumn.DataType = System.Type.GetType("System.Int32");
                        // nTotalCount is a DataColumn default, so every row gets the same value,
                        // including rows already in the table. Every page reports the number of
                        // rows that passed both the field filters and the name match, before
                        // paging. For example, with 45 matching rows and 20 per page, page 1 and
                        // page 3 with 5 rows both report 45.
                        newColumn.DefaultValue = dtFilteredSchemeMaster.AsEnumerable().Count(r => temparr.All(key => r.Field<string>("sName").ToUpper().Contains(key)));
                        dtResult.Columns.Add(newColumn);
                        // The lookup repeats the earlier one with the same filter on the same
                        // tables, so it reaches the same outcome. Vendor columns are renamed only
                        // when a vendor code was found above.
                        if (dtProductMapping.Rows.Count > 0)
                        {
                            string strFilter = "nProductId=" + intProductCode + " and sVendorCode <> ''";
                            DataRow[] drProdMap = dtProductMapping.Select(strFilter);

                            if (drProdMap != null && drProdMap.Length > 0)
                            {

                                // dtclparam is a second reference to dtResult, not a copy, so
                                // these renames change dtResult's own columns.
                                DataTable dtclparam = dtResult;
                                // Each vendor column is renamed only if the scheme master has it.
                                // A vendor code whose columns are absent leaves the table
                                // unchanged and leads to the fallback projection.
                                if (dtclparam.Columns.Contains(strVendorSchemeCode))
                                {
                                    dtclparam.Columns[strVendorSchemeCode].ColumnName = "ProSchemeCode";
                                }
                                if (dtclparam.Columns.Contains(strVendorProductCategoryId))
                                {
                                    dtclparam.Columns[strVendorProductCategoryId].ColumnName = "ProCategoryId";
                                }
                                if (dtclparam.Columns.Contains(strDynamicSchemeCatNameColumn))
                                {
                                    dtclparam.Columns[strDynamicSchemeCatNameColumn].ColumnName = "ProCategoryName";
                                }

                                // The variable is declared dynamic so either anonymous list type
                                // can be assigned to it. Count below is then bound at run time to
                                // List<T>.Count.
                                dynamic dyproClassRes = null;

                                // All three renamed columns must exist before the vendor values
                                // are read. Field<T> throws on a missing column, so a partial
                                // rename takes the fallback projection instead.
                                if (dtclparam.Columns.Contains("ProSchemeCode")
                                    && dtclparam.Columns.Contains("ProCategoryId")
                                    && dtclparam.Columns.Contains("ProCategoryName"))
                                {
                                    // Each row becomes an anonymous object. Nullable Field calls
                                    // pass database nulls through as null, but dClosingBalNav and
                                    // dMultiple default to 0 here, unlike in the fallback.
                                    // dCutOffTime and dCutOffTimeEnd are read as non-nullable
                                    // TimeSpan, so a null in either throws and ends in the catch.
                                    // Only the named columns are kept, so nTotalCount is lost and
                                    // callers of this path get no total count.
                                    dyproClassRes = dtclparam.AsEnumerable().Select(oRow => new
                                    {
                                        nSchemeMasterId = oRow.Field<int?>("nSchemeMasterId"),
                                        sName = oRow.Field<string>("sName"),
                                        sDivFlag = oRow.Field<string>("sDivFlag"),
                                        nAMCCode = oRow.Field<int?>("nAMCCode"),
                                        sAMCShortName = oRow.Field<string>("sAMCShortName"),
                                        sProductTypeCategory = oRow.Field<string>("sProductTypeCategory"),
                                        sCategoryTypes = oRow.Field<string>("sCategoryTypes"),
                                        sSchemeTypes = oRow.Field<string>("sSchemeTypes"),
                                        sTaxFlag = oRow.Field<string>("sTaxFlag"),
                                        sFaceCurrency = oRow.Field<string>("sFaceCurrency"),
                                        sRiskDescription = oRow.Field<string>("sRiskDescription"),
                                        sBenchmarkIndex = oRow.Field<string>("sBenchmarkIndex"),
                                        sResidencyTypes = oRow.Field<string>("sResidencyTypes"),
                                        dClosingBalNav = oRow.Field<decimal?>("dClosingBalNav") ?? 0,
                                        dCutOffTime = oRow.Field<TimeSpan>("dCutOffTime"),
                                        dCutOffTimeEnd = oRow.Field<TimeSpan>("dCutOffTimeEnd"),
                                        dDisPriceFre = oRow.Field<int?>("dDisPriceFre"),
                                        nInvestOption = oRow.Field<int?>("nInvestOption"),
                                        dMinInitial = oRow.Field<decimal?>("dMinInitial"),
                                        dMinAdditional = oRow.Field<decimal?>("dMinAdditional"),
                                        dMultiple = oRow.Field<decimal?>("dMultiple") ?? 0,
                                        dNav1 = oRow.Field<decimal?>("dNav1"),
                                        dEntryLoad = oRow.Field<decimal?>("dEntryLoad"),
                                        dExitLoad = oRow.Field<decimal?>("dExitLoad"),
                                        dDynSipAmount = oRow.Field<decimal?>("dDynSipAmount"),
                                        dDynSwpAmount = oRow.Field<decimal?>("dDynSwpAmount"),
                                        dDynSTPAmount = oRow.Field<decimal?>("dDynSTPAmount"),
                                        dMinRedamount = oRow.Field<decimal?>("dMinRedamount"),
                                        sSchemePlanCode = oRow.Field<string>("sSchemePlanCode"),
                                        sSchemeOptionCode = oRow.Field<string>("sSchemeOptionCode"),
                                        sPlanName = oRow.Field<string>("sPlanName"),
                                        sSchemeOptionName = oRow.Field<string>("sSchemeOptionName"),
                                        sWeburl = oRow.Field<string>("sWeburl"),
                                        dOpenDate = oRow.Field<DateTime?>("dOpenDate"),
                                        dEFDNavGainValue = oRow.Field<decimal?>("dEFDNavGainValue"),
                                        nTEMinHoldDays = oRow.Field<int?>("nTEMinHoldDays"),
                                        sISIN = oRow.Field<string>("sISIN"),
                                        sAMCSchemeCode = oRow.Field<string>("sAMCSchemeCode"),
                                        nSchemeLaunchFlag = oRow.Field<int?>("nSchemeLaunchFlag"),
                                        dTermBenefitEndDate = oRow.Field<DateTime?>("dTermBenefitEndDate"),
                                        sNFOMessage = oRow.Field<string>("sNFOMessage"),
                                        nIPVendorCatId = oRow.Field<int?>("nIPVendorCatId"),
                                        sVendorCatId = oRow.Field<string>("ProCategoryId"),
                                        sVendorCatName = oRow.Field<string>("ProCategoryName"),
                                        sVendorSchemeCode = oRow.Field<string>("ProSchemeCode")
                                    }
                                ).ToList();
                                }
                                else
                                {


                                    // This is the fallback when any vendor column is missing.
                                    // sVendorCatId becomes the integer 0, while the main
                                    // projection gives a string, so the property's type depends on
                                    // the path. The NAV and multiple fields stay nullable here.
                                    dyproClassRes = dtclparam.AsEnumerable().Select(oRow => new
                                    {
                                        nSchemeMasterId = oRow.Field<int?>("nSchemeMasterId"),
                                        sName = oRow.Field<string>("sName"),
                                        sDivFlag = oRow.Field<string>("sDivFlag"),
                                        nAMCCode = oRow.Field<int?>("nAMCCode"),
                                        sAMCShortName = oRow.Field<string>("sAMCShortName"),
                                        sProductTypeCategory = oRow.Field<string>("sProductTypeCategory"),
                                        sCategoryTypes = oRow.Field<string>("sCategoryTypes"),
                                        sSchemeTypes = oRow.Field<string>("sSchemeTypes"),
                                        sTaxFlag = oRow.Field<string>("sTaxFlag"),
                                        sFaceCurrency = oRow.Field<string>("sFaceCurrency"),
                                        sRiskDescription = oRow.Field<string>("sRiskDescription"),
                                        sBenchmarkIndex = oRow.Field<string>("sBenchmarkIndex"),
                                        sResidencyTypes = oRow.Field<string>("sResidencyTypes"),
                                        dClosingBalNav = oRow.Field<decimal?>("dClosingBalNav"),
                                        dCutOffTime = oRow.Field<TimeSpan>("dCutOffTime"),
                                        dCutOffTimeEnd = oRow.Field<TimeSpan>("dCutOffTimeEnd"),
                                        dDisPriceFre = oRow.Field<int?>("dDisPriceFre"),
                                        nInvestOption = oRow.Field<int?>("nInvestOption"),
                                        dMinInitial = oRow.Field<decimal?>("dMinInitial"),
                                        dMinAdditional = oRow.Field<decimal?>("dMinAdditional"),
                                        dMultiple = oRow.Field<decimal?>("dMultiple"),
                                        dNav1 = oRow.Field<decimal?>("dNav1"),
                                        dEntryLoad = oRow.Field<decimal?>("dEntryLoad"),
                                        dExitLoad = oRow.Field<decimal?>("dExitLoad"),
                                        dDynSipAmount = oRow.Field<decimal?>("dDynSipAmount"),
                                        dDynSwpAmount = oRow.Field<decimal?>("dDynSwpAmount"),
                                        dDynSTPAmount = oRow.Field<decimal?>("dDynSTPAmount"),
                                        dMinRedamount = oRow.Field<decimal?>("dMinRedamount"),
                                        sSchemePlanCode = oRow.Field<string>("sSchemePlanCode"),
                                        sSchemeOptionCode = oRow.Field<string>("sSchemeOptionCode"),
                                        sPlanName = oRow.Field<string>("sPlanName"),
                                        sSchemeOptionName = oRow.Field<string>("sSchemeOptionName"),
                                        sWeburl = oRow.Field<string>("sWeburl"),
                                        dOpenDate = oRow.Field<DateTime?>("dOpenDate"),
                                        dEFDNavGainValue = oRow.Field<decimal?>("dEFDNavGainValue"),
                                        nTEMinHoldDays = oRow.Field<int?>("nTEMinHoldDays"),
                                        sISIN = oRow.Field<string>("sISIN"),
                                        sAMCSchemeCode = oRow.Field<string>("sAMCSchemeCode"),
                                        nSchemeLaunchFlag = oRow.Field<int?>("nSchemeLaunchFlag"),
                                        dTermBenefitEndDate = oRow.Field<DateTime?>("dTermBenefitEndDate"),
                                        sNFOMessage = oRow.Field<string>("sNFOMessage"),
                                        nIPVendorCatId = oRow.Field<int?>("nIPVendorCatId"),
                                        sVendorCatId = 0,
                                        sVendorCatName = "",
                                        sVendorSchemeCode = ""
                                    }
                                ).ToList();
                                }
                                // The projection keeps one object per row, so Count is 0 only when
                                // the requested page was empty.
                                if (dyproClassRes.Count > 0)
                                {
                                    objSchemeMasterResponse.ResponseStatus = true;
                                    // ResponseObject is a list of anonymous objects on this path
                                    // and a DataTable on the others, so consumers must handle both
                                    // shapes.
                                    objSchemeMasterResponse.ResponseObject = dyproClassRes;
                                }
                                else
                                {
                                    objSchemeMasterResponse.ResponseStatus = false;
                                    objSchemeMasterResponse.Messages.Add("No Records Found");
                                }
                            }
                            else
                            {
                                // With no vendor mapping for the product, the paged table is
                                // returned as it is: it keeps its nTotalCount column and its
                                // vendor columns under their original names.
                                if (dtResult.Rows.Count > 0)
                                {
                                    objSchemeMasterResponse.ResponseStatus = true;
                                    objSchemeMasterResponse.ResponseObject = dtResult;
                                }
                                else
                                {
                                    objSchemeMasterResponse.ResponseStatus = false;
                                    objSchemeMasterResponse.Messages.Add("No Records Found");
                                }
                            }
                        }
                        else
                        {
                            // With an empty mapping table, the response is the same plain-table
                            // response as the unmapped case just above.
                            if (dtResult.Rows.Count > 0)
                            {
                                objSchemeMasterResponse.ResponseStatus = true;
                                objSchemeMasterResponse.ResponseObject = dtResult;
                            }
                            else
                            {
                                objSchemeMasterResponse.ResponseStatus = false;
                                objSchemeMasterResponse.Messages.Add("No Records Found");
                            }
                        }
                    }
                    else if (dtProductMapping.Rows.Count > 0)
                    {
                        // This branch is reached without a qualifying name search. It ignores
                        // PageNo and intNoOfRecordsPerPage, returns every match, and adds no
                        // nTotalCount.
                        string strFilter = "nProductId=" + intProductCode + " and sVendorCode <> ''";
                        DataRow[] drProdMap = dtProductMapping.Select(strFilter);

                        // Only the first mapping row with a vendor code is used. When none
                        // qualifies, the else branch filters without the vendor category test.
                        if (drProdMap != null && drProdMap.Length > 0)
                        {
                            strVendorSchemeCode = Convert.ToString(drProdMap[0]["sVendorcode"]) + "_SchemeCode";
                            strVendorProductCategoryId = Convert.ToString(drProdMap[0]["sVendorcode"]) + "_ClassSubCode";
                            strDynamicSchemeCatNameColumn = Convert.ToString(drProdMap[0]["sVendorcode"]) + "_Category";

                            // Besides the common filters, this query keeps only rows with a
                            // non-empty value in the vendor category column. When strsSchemeCode
                            // is given, it also requires sAMCSchemeCode to equal it. The category
                            // column must exist, or Field throws on the first row and the call
                            // ends in the catch. The isdividendenabled test runs after ToList on
                            // the already filtered rows, and it is deferred until resp is
                            // enumerated.
                            IEnumerable<DataRow> resp = (from m in dtSchemeMaster.AsEnumerable()
                                                         where !String.IsNullOrEmpty(m.Field<string>(strDynamicSchemeCatNameColumn))
                                                         where (strAMCCode == "" ? 1 == 1 : strAMCCode == "0" ? 1 == 1 : m.Field<int>("nAMCCode") == Convert.ToInt32(strAMCCode))
                                                         where (strSchemeType == "" ? 1 == 1 : m.Field<string>("sSchemeTypes") == strSchemeType)
                                                         where (strSchemeCode == "" ? 1 == 1 : m.Field<string>("sSchemePlanCode") == strSchemeCode)
                                                         where (strOptionCode == "" ? 1 == 1 : m.Field<string>("sSchemeOptionCode") == strOptionCode)
                                                         where (strLastUpdateTime == "" ? 1 == 1 : m.Field<DateTime>("dLastUpdatedDate") > Convert.ToDateTime(strLastUpdateTime))
                                                         where (strsSchemeCode == "" ? 1 == 1 : m.Field<string>("sAMCSchemeCode") == strsSchemeCode)
                                                         select m
                                        ).ToList().Where(m => int.Parse(m.Field<string>("isdividendenabled")) < 0);

                            // resp is enumerated twice here, once by Any and again by
                            // CopyToDataTable, so the isdividendenabled parse runs on each pass.
                            // An empty result becomes a schema-only clone, so the renames still
                            // find their columns.
                            DataTable dtScheme = resp.Any() ? resp.CopyToDataTable() : dtSchemeMaster.Clone();

                            // The category column is known to exist because the query above read
                            // it on a non-empty table. ProCategoryName is therefore always present
                            // after these renames, and only a missing scheme code or class subcode
                            // column sends rows to the fallback.
                            if (dtScheme.Columns.Contains(strVendorSchemeCode))
                            {
                                dtScheme.Columns[strVendorSchemeCode].ColumnName = "ProSchemeCode";
                            }
                            if (dtScheme.Columns.Contains(strVendorProductCategoryId))
                            {
                                dtScheme.Columns[strVendorProductCategoryId].ColumnName = "ProCategoryId";
                            }
                            if (dtScheme.Columns.Contains(strDynamicSchemeCatNameColumn))
                            {
                                dtScheme.Columns[strDynamicSchemeCatNameColumn].ColumnName = "ProCategoryName";
                            }

                            dynamic dyproClassRes = null;

                            if (dtScheme.Columns.Contains("ProSchemeCode")
                                && dtScheme.Columns.Contains("ProCategoryId")
                                && dtScheme.Columns.Contains("ProCategoryName"))
                            {
                                // Unlike the name search projection, this one has no
                                // nIPVendorCatId and applies no defaults, so null NAV, multiple
                                // and gain values stay null.
                                dyproClassRes = dtScheme.AsEnumerable().Select(oRow => new
                                {
                                    nSchemeMasterId = oRow.Field<int?>("nSchemeMasterId"),
                                    sName = oRow.Field<string>("sName"),
                                    sDivFlag = oRow.Field<string>("sDivFlag"),
                                    nAMCCode = oRow.Field<int?>("nAMCCode"),
                                    sAMCShortName = oRow.Field<string>("sAMCShortName"),
                                    sProductTypeCategory = oRow.Field<string>("sProductTypeCategory"),
                                    sCategoryTypes = oRow.Field<string>("sCategoryTypes"),
                                    sSchemeTypes = oRow.Field<string>("sSchemeTypes"),
                                    sTaxFlag = oRow.Field<string>("sTaxFlag"),
                                    sFaceCurrency = oRow.Field<string>("sFaceCurrency"),
                                    sRiskDescription = oRow.Field<string>("sRiskDescription"),
                                    sBenchmarkIndex = oRow.Field<string>("sBenchmarkIndex"),
                                    sResidencyTypes = oRow.Field<string>("sResidencyTypes"),
                                    dClosingBalNav = oRow.Field<decimal?>("dClosingBalNav"),
                                    dCutOffTime = oRow.Field<TimeSpan>("dCutOffTime"),
                                    dCutOffTimeEnd = oRow.Field<TimeSpan>("dCutOffTimeEnd"),
                                    dDisPriceFre = oRow.Field<int?>("dDisPriceFre"),
                                    nInvestOption = oRow.Field<int?>("nInvestOption"),
                                    dMinInitial = oRow.Field<decimal?>("dMinInitial"),
                                    dMinAdditional = oRow.Field<decimal?>("dMinAdditional"),
                                    dMultiple = oRow.Field<decimal?>("dMultiple"),
                                    dNav1 = oRow.Field<decimal?>("dNav1"),
                                    dEntryLoad = oRow.Field<decimal?>("dEntryLoad"),
                                    dExitLoad = oRow.Field<decimal?>("dExitLoad"),
                                    dDynSipAmount = oRow.Field<decimal?>("dDynSipAmount"),
                                    dDynSwpAmount = oRow.Field<decimal?>("dDynSwpAmount"),
                                    dDynSTPAmount = oRow.Field<decimal?>("dDynSTPAmount"),
                                    dMinRedamount = oRow.Field<decimal?>("dMinRedamount"),
                                    sSchemePlanCode = oRow.Field<string>("sSchemePlanCode"),
                                    sSchemeOptionCode = oRow.Field<string>("sSchemeOptionCode"),
                                    sPlanName = oRow.Field<string>("sPlanName"),
                                    sSchemeOptionName = oRow.Field<string>("sSchemeOptionName"),
                                    sWeburl = oRow.Field<string>("sWeburl"),
                                    dOpenDate = oRow.Field<DateTime?>("dOpenDate"),
                                    dEFDNavGainValue = oRow.Field<decimal?>("dEFDNavGainValue"),
                                    nTEMinHoldDays = oRow.Field<int?>("nTEMinHoldDays"),
                                    sISIN = oRow.Field<string>("sISIN"),
                                    sAMCSchemeCode = oRow.Field<string>("sAMCSchemeCode"),
                                    nSchemeLaunchFlag = oRow.Field<int?>("nSchemeLaunchFlag"),
                                    dTermBenefitEndDate = oRow.Field<DateTime?>("dTermBenefitEndDate"),
                                    sNFOMessage = oRow.Field<string>("sNFOMessage"),
                                    sVendorCatId = oRow.Field<string>("ProCategoryId"),
                                    sVendorCatName = oRow.Field<string>("ProCategoryName"),
                                    sVendorSchemeCode = oRow.Field<string>("ProSchemeCode")
                                }
                                ).ToList();
                            }
                            else
                            {
                                // In this fallback, only dEFDNavGainValue defaults to 0. The
                                // vendor fields are fixed as 0 and empty strings.
                                dyproClassRes = dtScheme.AsEnumerable().Select(oRow => new
                                {
                                    nSchemeMasterId = oRow.Field<int?>("nSchemeMasterId"),
                                    sName = oRow.Field<string>("sName"),
                                    sDivFlag = oRow.Field<string>("sDivFlag"),
                                    nAMCCode = oRow.Field<int?>("nAMCCode"),
                                    sAMCShortName = oRow.Field<string>("sAMCShortName"),
                                    sProductTypeCategory = oRow.Field<string>("sProductTypeCategory"),
                                    sCategoryTypes = oRow.Field<string>("sCategoryTypes"),
                                    sSchemeTypes = oRow.Field<string>("sSchemeTypes"),
                                    sTaxFlag = oRow.Field<string>("sTaxFlag"),
                                    sFaceCurrency = oRow.Field<string>("sFaceCurrency"),
                                    sRiskDescription = oRow.Field<string>("sRiskDescription"),
                                    sBenchmarkIndex = oRow.Field<string>("sBenchmarkIndex"),
                                    sResidencyTypes = oRow.Field<string>("sResidencyTypes"),
                                    dClosingBalNav = oRow.Field<decimal?>("dClosingBalNav"),
                                    dCutOffTime = oRow.Field<TimeSpan>("dCutOffTime"),
                                    dCutOffTimeEnd = oRow.Field<TimeSpan>("dCutOffTimeEnd"),
                                    dDisPriceFre = oRow.Field<int?>("dDisPriceFre"),
                                    nInvestOption = oRow.Field<int?>("nInvestOption"),
                                    dMinInitial = oRow.Field<decimal?>("dMinInitial"),
                                    dMinAdditional = oRow.Field<decimal?>("dMinAdditional"),
                                    dMultiple = oRow.Field<decimal?>("dMultiple"),
                                    dNav1 = oRow.Field<decimal?>("dNav1"),
                                    dEntryLoad = oRow.Field<decimal?>("dEntryLoad"),
                                    dExitLoad = oRow.Field<decimal?>("dExitLoad"),
                                    dDynSipAmount = oRow.Field<decimal?>("dDynSipAmount"),
                                    dDynSwpAmount = oRow.Field<decimal?>("dDynSwpAmount"),
                                    dDynSTPAmount = oRow.Field<decimal?>("dDynSTPAmount"),
                                    dMinRedamount = oRow.Field<decimal?>("dMinRedamount"),
                                    sSchemePlanCode = oRow.Field<string>("sSchemePlanCode"),
                                    sSchemeOptionCode = oRow.Field<string>("sSchemeOptionCode"),
                                    sPlanName = oRow.Field<string>("sPlanName"),
                                    sSchemeOptionName = oRow.Field<string>("sSchemeOptionName"),
                                    sWeburl = oRow.Field<string>("sWeburl"),
                                    dOpenDate = oRow.Field<DateTime?>("dOpenDate"),
                                    dEFDNavGainValue = oRow.Field<decimal?>("dEFDNavGainValue") ?? 0,
                                    nTEMinHoldDays = oRow.Field<int?>("nTEMinHoldDays"),
                                    sISIN = oRow.Field<string>("sISIN"),
                                    sAMCSchemeCode = oRow.Field<string>("sAMCSchemeCode"),
                                    nSchemeLaunchFlag = oRow.Field<int?>("nSchemeLaunchFlag"),
                                    dTermBenefitEndDate = oRow.Field<DateTime?>("dTermBenefitEndDate"),
                                    sNFOMessage = oRow.Field<string>("sNFOMessage"),
                                    sVendorCatId = 0,
                                    sVendorCatName = "",
                                    sVendorSchemeCode = ""
                                }
                                ).ToList();
                            }

                            // An empty list means no scheme passed the filters. The response then
                            // carries only the message and no ResponseObject.
                            if (dyproClassRes.Count > 0)
                            {
                                objSchemeMasterResponse.ResponseObject = dyproClassRes;
                                objSchemeMasterResponse.ResponseStatus = true;
                            }
                            else
                            {
                                objSchemeMasterResponse.ResponseStatus = false;
                                objSchemeMasterResponse.Messages.Add("No Records Found");
                            }


                        }
                        else
                        {
                            // This branch runs when the product has no vendor mapping. It applies
                            // the same field, scheme code and isdividendenabled filters without
                            // the vendor category test, and it returns the filtered table with its
                            // original column names.
                            IEnumerable<DataRow> resp = (from m in dtSchemeMaster.AsEnumerable()
                                                         where (strAMCCode == "" ? 1 == 1 : strAMCCode == "0" ? 1 == 1 : m.Field<int>("nAMCCode") == Convert.ToInt32(strAMCCode))
                                                         where (strSchemeType == "" ? 1 == 1 : m.Field<string>("sSchemeTypes") == strSchemeType)
                                                         where (strSchemeCode == "" ? 1 == 1 : m.Field<string>("sSchemePlanCode") == strSchemeCode)
                                                         where (strOptionCode == "" ? 1 == 1 : m.Field<string>("sSchemeOptionCode") == strOptionCode)
                                                         where (strLastUpdateTime == "" ? 1 == 1 : m.Field<DateTime>("dLastUpdatedDate") > Convert.ToDateTime(strLastUpdateTime))
                                                         where (strsSchemeCode == "" ? 1 == 1 : m.Field<string>("sAMCSchemeCode") == strsSchemeCode)
                                                         select m
                                        ).ToList().Where(m => int.Parse(m.Field<string>("isdividendenabled")) < 0);

                            // The clone on an empty result keeps the method from throwing in
                            // CopyToDataTable. The empty table is then reported as not found
                            // rather than returned.
                            dtResult = resp.Any() ? resp.CopyToDataTable() : dtSchemeMaster.Clone();

                            if (dtResult.Rows.Count > 0)
                            {
                                objSchemeMasterResponse.ResponseStatus = true;
                                objSchemeMasterResponse.ResponseObject = dtResult;
                            }
                            else
                            {
                                objSchemeMasterResponse.ResponseStatus = false;
                                objSchemeMasterResponse.Messages.Add("No Records Found");
                            }
                        }
                    }
                    else
                    {
                        // With an empty mapping table, the query and the response are identical to
                        // the unmapped case above.
                        IEnumerable<DataRow> resp = (from m in dtSchemeMaster.AsEnumerable()
                                                     where (strAMCCode == "" ? 1 == 1 : strAMCCode == "0" ? 1 == 1 : m.Field<int>("nAMCCode") == Convert.ToInt32(strAMCCode))
                                                     where (strSchemeType == "" ? 1 == 1 : m.Field<string>("sSchemeTypes") == strSchemeType)
                                                     where (strSchemeCode == "" ? 1 == 1 : m.Field<string>("sSchemePlanCode") == strSchemeCode)
                                                     where (strOptionCode == "" ? 1 == 1 : m.Field<string>("sSchemeOptionCode") == strOptionCode)
                                                     where (strLastUpdateTime == "" ? 1 == 1 : m.Field<DateTime>("dLastUpdatedDate") > Convert.ToDateTime(strLastUpdateTime))
                                                     where (strsSchemeCode == "" ? 1 == 1 : m.Field<string>("sAMCSchemeCode") == strsSchemeCode)
                                                     select m
                                        ).ToList().Where(m => int.Parse(m.Field<string>("isdividendenabled")) < 0);

                        // A match-free result becomes an empty clone here too, so the row count
                        // check below decides the status.
                        dtResult = resp.Any() ? resp.CopyToDataTable() : dtSchemeMaster.Clone();

                        if (dtResult.Rows.Count > 0)
                        {
                            objSchemeMasterResponse.ResponseStatus = true;
                            objSchemeMasterResponse.ResponseObject = dtResult;
                        }
                        else
                        {
                            objSchemeMasterResponse.ResponseStatus = false;
                            objSchemeMasterResponse.Messages.Add("No Records Found");
                        }
                    }

                }
                else
                {
                    // An empty scheme master gives the same message as an empty filter result, so
                    // callers cannot tell the two apart.
                    objSchemeMasterResponse.ResponseStatus = false;
                    objSchemeMasterResponse.Messages.Add("No Records Found");
                }
            }
            catch (Exception ex)
            {
                // Any exception from the filters, parses, casts, Field lookups or projections
                // lands here. The status is set to false and a fixed user message is added.
                objSchemeMasterResponse.ResponseStatus = false;
                objSchemeMasterResponse.Messages.Add("Error occured, Kindly Place Order Again");
                // The exception is logged under the given file and method names, so errors from
                // this partial file appear under MFDataFetcher.cs.
                ErrorLog.WriteAPIErrorLog("MFDataFetcher.cs", "GetMFSchemeMaster", ex);
            }

            // All paths return this one response object, so exceptions inside the try never reach
            // the caller.
            return objSchemeMasterResponse;
        }
        #endregion
    }
}
