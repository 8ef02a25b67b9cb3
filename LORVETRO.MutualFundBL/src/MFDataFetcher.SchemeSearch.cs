/*
 * Searches mutual-fund scheme-master and scheme-wise folio rows in memory. Each public filter
 * method fetches a whole table for a fund house through a stored procedure, then narrows it with
 * chained LINQ predicates in which a null or empty argument switches that filter off. Text is
 * upper-cased before comparing, missing cells count as an empty string or zero, and numeric
 * arguments go through Convert.ToInt32. Matching rows are copied into a new DataTable, and a table
 * with no columns and no rows comes back when nothing matches or nothing was fetched. The
 * free-text search also orders its result by a word-match score, computed on names normalized by
 * appending expansions of special fund words read from a constants list.
 */
using LORVETRO.Constants;
using LORVETRO.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;

namespace LORVETRO.MutualFundBL
{
    public partial class MFDataFetcher
    {
        /// <summary>
        /// Filters by fund house, scheme code, option code and a minimum nLastUpdateTime. A scheme
        /// code or time that is not a whole number makes Convert.ToInt32 throw FormatException
        /// while the query runs. A null nSchemeCode or nLastUpdateTime counts as 0, so scheme code
        /// "0" matches such rows. A threshold of "1500" keeps a row stamped 1600 and drops one
        /// stamped 1400 or one with no stamp.
        /// </summary>
        public DataTable FetchSchemeMasterDatawithAMCSchemeCode(string strAMCCode, string strSchemeCode, string strOptionCode, string strLastUpdateTime)
        {
            // The vendor code is empty, so rows of every vendor for the fund house are read.
            DataTable objdt = FetchSchemeMasterByVendor(strAMCCode, "");
            DataTable objdtFiltered = new DataTable();
            if (objdt != null && objdt.Rows.Count > 0)
            {
                // The where clauses combine as AND. A null text cell becomes "" before the
                // case-insensitive equality, so it fails any active text filter.
                var querySchemeScheme = from item in objdt.AsEnumerable()
                                        where (string.IsNullOrEmpty(strAMCCode) || (string.IsNullOrEmpty(item.Field<string>("sAMCCode")) ? "" : item.Field<string>("sAMCCode").ToUpper()) == strAMCCode.ToUpper())
                                        where (string.IsNullOrEmpty(strSchemeCode) || (item.Field<int?>("nSchemeCode") ?? 0) == Convert.ToInt32(strSchemeCode))
                                        where (string.IsNullOrEmpty(strOptionCode) || (string.IsNullOrEmpty(item.Field<string>("sOptionCode")) ? "" : item.Field<string>("sOptionCode").ToUpper()) == strOptionCode.ToUpper())
                                        where (string.IsNullOrEmpty(strLastUpdateTime) || (item.Field<int?>("nLastUpdateTime") ?? 0) >= Convert.ToInt32(strLastUpdateTime))
                                        select item;
                // CopyToDataTable throws InvalidOperationException on an empty sequence, hence the
                // Count test. Count() runs the filters once, and CopyToDataTable runs them again.
                if (querySchemeScheme != null && querySchemeScheme.Count() > 0)
                {
                    // The copy gets the source columns and new DataRow objects, so edits to it do
                    // not reach the fetched table.
                    objdtFiltered = querySchemeScheme.CopyToDataTable();
                }
            }
            // When nothing matched, this is the column-less table created at the start, not null.
            return objdtFiltered;
        }
        /// <summary>
        /// Same fetch and same four filters as FetchSchemeMasterDatawithAMCSchemeCode, so the two
        /// return equal tables for equal arguments.
        /// </summary>
        public DataTable FetchSchemeMasterDatawithAMCSchemeCodeOptionCode(string strAMCCode, string strSchemeCode, string strOptionCode, string strLastUpdateTime)
        {
            DataTable objdt = FetchSchemeMasterByVendor(strAMCCode, "");
            DataTable objdtFiltered = new DataTable();
            if (objdt != null && objdt.Rows.Count > 0)
            {
                 var querySchemeScheme = from item in objdt.AsEnumerable()
                                        where (string.IsNullOrEmpty(strAMCCode) || (string.IsNullOrEmpty(item.Field<string>("sAMCCode")) ? "" : item.Field<string>("sAMCCode").ToUpper()) == strAMCCode.ToUpper())
                                        where (string.IsNullOrEmpty(strSchemeCode) || (item.Field<int?>("nSchemeCode") ?? 0) == Convert.ToInt32(strSchemeCode))
                                        where (string.IsNullOrEmpty(strOptionCode) || (string.IsNullOrEmpty(item.Field<string>("sOptionCode")) ? "" : item.Field<string>("sOptionCode").ToUpper()) == strOptionCode.ToUpper())
                                        where (string.IsNullOrEmpty(strLastUpdateTime) || (item.Field<int?>("nLastUpdateTime") ?? 0) >= Convert.ToInt32(strLastUpdateTime))
                                        select item;
                if (querySchemeScheme != null && querySchemeScheme.Count() > 0)
                {
                    objdtFiltered = querySchemeScheme.CopyToDataTable();
                }


               
                
            }
            return objdtFiltered;
        }
        /// <summary>
        /// Matches strSchemeType against the sSchemeCategory column, not sSchemeType. The
        /// fund-house and minimum-update-time filters also apply.
        /// </summary>
        public DataTable FetchSchemeMasterDatawithAMCType(string strAMCCode, string strSchemeType, string strLastUpdateTime)
        {
            DataTable objdt = FetchSchemeMasterByVendor(strAMCCode, "");
            DataTable objdtFiltered = new DataTable();
            if (objdt != null && objdt.Rows.Count > 0)
            {
                // Column used for the category match. Changing this string changes which column
                // the type argument is compared with.
                string strDynamicSchemeCatNameColumn = "sSchemeCategory";
                
                var querySchemeScheme = from item in objdt.AsEnumerable()
                                         where (string.IsNullOrEmpty(strAMCCode) || (string.IsNullOrEmpty(item.Field<string>("sAMCCode")) ? "" : item.Field<string>("sAMCCode").ToUpper()) == strAMCCode.ToUpper())
                                         where (string.IsNullOrEmpty(strSchemeType) || (string.IsNullOrEmpty(item.Field<string>(strDynamicSchemeCatNameColumn)) ? "" : item.Field<string>(strDynamicSchemeCatNameColumn).ToUpper()) == strSchemeType.ToUpper())
                                         where (string.IsNullOrEmpty(strLastUpdateTime) || (item.Field<int?>("nLastUpdateTime") ?? 0) >= Convert.ToInt32(strLastUpdateTime))
                                         select item;

                if (querySchemeScheme != null && querySchemeScheme.Count() > 0)
                {
                    objdtFiltered = querySchemeScheme.CopyToDataTable();
                }
            }
            return objdtFiltered;
        }
        /// <summary>
        /// Filters on sSchemeType. Rows come through FetchSchemeMaster, which reads the same
        /// all-vendor list as FetchSchemeMasterByVendor with an empty vendor code.
        /// </summary>
        public DataTable FetchSchemeMasterDatawithAMCSchemeType(string strAMCCode, string strSchemeType, string strLastUpdateTime)
        {
            DataTable objdt = FetchSchemeMaster(strAMCCode);
            DataTable objdtFiltered = new DataTable();
            if (objdt != null && objdt.Rows.Count > 0)
            {

                var querySchemeScheme = from item in objdt.AsEnumerable()
                                        where (string.IsNullOrEmpty(strAMCCode) || (string.IsNullOrEmpty(item.Field<string>("sAMCCode")) ? "" : item.Field<string>("sAMCCode").ToUpper()) == strAMCCode.ToUpper())
                                        where (string.IsNullOrEmpty(strSchemeType) || (string.IsNullOrEmpty(item.Field<string>("sSchemeType")) ? "" : item.Field<string>("sSchemeType").ToUpper()) == strSchemeType.ToUpper())
                                        where (string.IsNullOrEmpty(strLastUpdateTime) || (item.Field<int?>("nLastUpdateTime") ?? 0) >= Convert.ToInt32(strLastUpdateTime))
                                        select item;

                if (querySchemeScheme != null && querySchemeScheme.Count() > 0)
                {
                    objdtFiltered = querySchemeScheme.CopyToDataTable();
                }


            }
            return objdtFiltered;

        }
        /// <summary>
        /// Takes a scheme type, not a scheme or option code, and applies exactly the filters of
        /// FetchSchemeMasterDatawithAMCSchemeType.
        /// </summary>
        public DataTable FetchSchemeMasterDatawithAMCSchemeCodeOption(string strAMCCode, string strSchemeType, string strLastUpdateTime)
        {
            DataTable objdt = FetchSchemeMaster(strAMCCode);
            DataTable objdtFiltered = new DataTable();
            if (objdt != null && objdt.Rows.Count > 0)
            {
                var querySchemeScheme = from item in objdt.AsEnumerable()
                                        where (string.IsNullOrEmpty(strAMCCode) || (string.IsNullOrEmpty(item.Field<string>("sAMCCode")) ? "" : item.Field<string>("sAMCCode").ToUpper()) == strAMCCode.ToUpper())
                                        where (string.IsNullOrEmpty(strSchemeType) || (string.IsNullOrEmpty(item.Field<string>("sSchemeType")) ? "" : item.Field<string>("sSchemeType").ToUpper()) == strSchemeType.ToUpper())
                                        where (string.IsNullOrEmpty(strLastUpdateTime) || (item.Field<int?>("nLastUpdateTime") ?? 0) >= Convert.ToInt32(strLastUpdateTime))
                                        select item;

                if (querySchemeScheme != null && querySchemeScheme.Count() > 0)
                {
                    objdtFiltered = querySchemeScheme.CopyToDataTable();
                }


            }
            return objdtFiltered;

        }
        /// <summary>
        /// Same four filters as FetchSchemeMasterDatawithAMCSchemeCode, with rows loaded through
        /// FetchSchemeMaster.
        /// </summary>
        public DataTable FetchSchemeMasterDatawithAMCSchemeCodeOptionLastUpdateTime(string strAMCCode, string strSchemeCode, string strOptionCode, string strLastUpdateTime)
        {
            DataTable objdt = FetchSchemeMaster(strAMCCode);
            DataTable objdtFiltered = new DataTable();
            if (objdt != null && objdt.Rows.Count > 0)
            {
                var querySchemeScheme = from item in objdt.AsEnumerable()
                                        where (string.IsNullOrEmpty(strAMCCode) || (string.IsNullOrEmpty(item.Field<string>("sAMCCode"))? "": item.Field<string>("sAMCCode").ToUpper()) == strAMCCode.ToUpper())
                                        where (string.IsNullOrEmpty(strSchemeCode) || (item.Field<int?>("nSchemeCode") ?? 0) == Convert.ToInt32(strSchemeCode))
                                        where (string.IsNullOrEmpty(strOptionCode) || (string.IsNullOrEmpty(item.Field<string>("sOptionCode"))?"": item.Field<string>("sOptionCode").ToUpper()) == strOptionCode.ToUpper())
                                        where (string.IsNullOrEmpty(strLastUpdateTime) || (item.Field<int?>("nLastUpdateTime") ?? 0) >= Convert.ToInt32(strLastUpdateTime))
                                        select item;

                if (querySchemeScheme != null && querySchemeScheme.Count() > 0)
                {
                    objdtFiltered = querySchemeScheme.CopyToDataTable();
                }


            }
            return objdtFiltered;

        }
        /// <summary>
        /// Runs the code, option and update-time filters over the scheme-wise folio table instead
        /// of the scheme master. That table therefore needs sAMCCode, nSchemeCode, sOptionCode and
        /// nLastUpdateTime columns.
        /// </summary>
        public DataTable FetchSchemeWiseFolioDatawithAMCSchemeCodeOptionLastUpdateTime(string strAMCCode, string strSchemeCode, string strOptionCode, string strLastUpdateTime)
        {
            DataTable objdt = FetchSchemeWiseFolios(strAMCCode);
            DataTable objdtFiltered = new DataTable();
            if (objdt != null && objdt.Rows.Count > 0)
            {
                var querySchemeScheme = from item in objdt.AsEnumerable()
                                        where (string.IsNullOrEmpty(strAMCCode) || (string.IsNullOrEmpty(item.Field<string>("sAMCCode")) ? "" : item.Field<string>("sAMCCode").ToUpper()) == strAMCCode.ToUpper())
                                        where (string.IsNullOrEmpty(strSchemeCode) || (item.Field<int?>("nSchemeCode") ?? 0) == Convert.ToInt32(strSchemeCode))
                                        where (string.IsNullOrEmpty(strOptionCode) || (string.IsNullOrEmpty(item.Field<string>("sOptionCode")) ? "" : item.Field<string>("sOptionCode").ToUpper()) == strOptionCode.ToUpper())
                                        where (string.IsNullOrEmpty(strLastUpdateTime) || (item.Field<int?>("nLastUpdateTime") ?? 0) >= Convert.ToInt32(strLastUpdateTime))
                                        select item;

                if (querySchemeScheme != null && querySchemeScheme.Count() > 0)
                {
                    objdtFiltered = querySchemeScheme.CopyToDataTable();
                }


            }
            return objdtFiltered;

        }
        /// <summary>
        /// The scheme argument here is a name fragment. A row passes when its upper-cased
        /// sSchemeName contains the upper-cased fragment anywhere, so "BLUE" matches "Abc Bluechip
        /// Fund". Results keep table order, with no ranking.
        /// </summary>
        public DataTable FetchSchemeMasterDataByAMCSchemeOptionLastUpdateTime(string strAMCCode, string strSchemeName, string strOptionCode, string strLastUpdateTime)
        {
            DataTable objdt = FetchSchemeMaster(strAMCCode);
            DataTable objdtFiltered = new DataTable();
            if (objdt != null && objdt.Rows.Count > 0)
            {
                var querySchemeScheme = from item in objdt.AsEnumerable()
                                        where (string.IsNullOrEmpty(strAMCCode) || (string.IsNullOrEmpty(item.Field<string>("sAMCCode")) ? "" : item.Field<string>("sAMCCode").ToUpper()) == strAMCCode.ToUpper())
                                        where string.IsNullOrEmpty(strSchemeName) || (string.IsNullOrEmpty(item.Field<string>("sSchemeName")) ? "" : item.Field<string>("sSchemeName").ToUpper()).Contains(strSchemeName.ToUpper())
                                        where (string.IsNullOrEmpty(strOptionCode) || (string.IsNullOrEmpty(item.Field<string>("sOptionCode")) ? "" : item.Field<string>("sOptionCode").ToUpper()) == strOptionCode.ToUpper())
                                        where (string.IsNullOrEmpty(strLastUpdateTime) || (item.Field<int?>("nLastUpdateTime") ?? 0) >= Convert.ToInt32(strLastUpdateTime))
                                        select item;

                if (querySchemeScheme != null && querySchemeScheme.Count() > 0)
                {
                    objdtFiltered = querySchemeScheme.CopyToDataTable();
                }


            }
            return objdtFiltered;

        }
        /// <summary>
        /// Free-text search. A row's name must either contain the whole strSchemeName, or contain
        /// each of the first five space-separated words of strDetailedSearch in any order. The
        /// option-code and update-time filters still apply, and the combined rows are then
        /// reordered by RelevanceRanking against strSchemeName.
        /// </summary>
        public DataTable FetchSchemeMasterDataByAMCSchemeOptionLastUpdateTimeOR(string strAMCCode, string strSchemeName, string strOptionCode, string strLastUpdateTime, string strDetailedSearch)
        {
            DataTable objdt = FetchSchemeMaster(strAMCCode);
            DataTable objdtFiltered = new DataTable();

            if (objdt != null && objdt.Rows.Count > 0)
            {
                // Split on single spaces keeps empty entries, so double spaces or an empty
                // strDetailedSearch give "" words, which Contains finds in every non-null name.
                // Example: "top 100 growth" gives TOP, 100 and GROWTH, and a name must contain all
                // three. Words past the fifth are ignored. A null strDetailedSearch throws here
                // once rows exist.
                string[] temparr = strDetailedSearch.Split(' ');

                // The name clause is an OR: the whole-fragment test, or the word-by-word test
                // where any temparr index past the array length counts as met. A null sSchemeName
                // fails the word tests outright instead of being read as "".
                var querySchemeScheme = from item in objdt.AsEnumerable()
                                        where (string.IsNullOrEmpty(strAMCCode) || (string.IsNullOrEmpty(item.Field<string>("sAMCCode")) ? "" : item.Field<string>("sAMCCode").ToUpper()) == strAMCCode.ToUpper())
                                        where (string.IsNullOrEmpty(strSchemeName) || (string.IsNullOrEmpty(item.Field<string>("sSchemeName")) ? "" : item.Field<string>("sSchemeName").ToUpper()).Contains(strSchemeName.ToUpper())
                                               || ((temparr.Length < 1 || (item.Field<string>("sSchemeName") != null && item.Field<string>("sSchemeName").ToUpper().Contains(temparr[0].ToUpper())))
                                               && (temparr.Length < 2 || (item.Field<string>("sSchemeName") != null && item.Field<string>("sSchemeName").ToUpper().Contains(temparr[1].ToUpper())))
                                               && (temparr.Length < 3 || (item.Field<string>("sSchemeName") != null && item.Field<string>("sSchemeName").ToUpper().Contains(temparr[2].ToUpper())))
                                               && (temparr.Length < 4 || (item.Field<string>("sSchemeName") != null && item.Field<string>("sSchemeName").ToUpper().Contains(temparr[3].ToUpper())))
                                               && (temparr.Length < 5 || (item.Field<string>("sSchemeName") != null && item.Field<string>("sSchemeName").ToUpper().Contains(temparr[4].ToUpper())))))
                                        where (string.IsNullOrEmpty(strOptionCode) || (string.IsNullOrEmpty(item.Field<string>("sOptionCode")) ? "" : item.Field<string>("sOptionCode").ToUpper()) == strOptionCode.ToUpper())
                                        where (string.IsNullOrEmpty(strLastUpdateTime) || (item.Field<int?>("nLastUpdateTime") ?? 0) >= Convert.ToInt32(strLastUpdateTime))
                                        select item;

                // Holds only the whole-fragment name match, under the same fund-house, option and
                // time filters.
                var querySchemeScheme1 = from item in objdt.AsEnumerable()
                                         where (string.IsNullOrEmpty(strAMCCode) || (string.IsNullOrEmpty(item.Field<string>("sAMCCode")) ? "" : item.Field<string>("sAMCCode").ToUpper()) == strAMCCode.ToUpper())
                                         where (string.IsNullOrEmpty(strSchemeName) || (string.IsNullOrEmpty(item.Field<string>("sSchemeName")) ? "" : item.Field<string>("sSchemeName").ToUpper()).Contains(strSchemeName.ToUpper()))
                                         where (string.IsNullOrEmpty(strOptionCode) || (string.IsNullOrEmpty(item.Field<string>("sOptionCode")) ? "" : item.Field<string>("sOptionCode").ToUpper()) == strOptionCode.ToUpper())
                                         where (string.IsNullOrEmpty(strLastUpdateTime) || (item.Field<int?>("nLastUpdateTime") ?? 0) >= Convert.ToInt32(strLastUpdateTime))
                                         select item;

                if (querySchemeScheme != null && querySchemeScheme1 != null)
                {
                    // Union compares DataRow references, and both queries draw on the same objdt
                    // rows, so a row found by both appears once. Rows of the first query come
                    // first in table order, followed by any new ones from the second.
                    var unionRows = querySchemeScheme.AsEnumerable().Union(querySchemeScheme1.AsEnumerable());
                    // Any guards CopyToDataTable against an empty sequence; with no rows the
                    // column-less table stays.
                    if (unionRows.Any())
                        objdtFiltered = unionRows.CopyToDataTable();
                }
                else if (querySchemeScheme != null)
                {
                    objdtFiltered = querySchemeScheme.CopyToDataTable();
                }
                else if (querySchemeScheme1 != null)
                {
                    objdtFiltered = querySchemeScheme1.CopyToDataTable();
                }
            }

            // Runs for every outcome, including an empty or column-less table, which
            // RelevanceRanking returns unchanged. A null name is ranked as an empty string.
            objdtFiltered = RelevanceRanking(objdtFiltered, strSchemeName ?? string.Empty);


            return objdtFiltered;
        }

        /// <summary>
        /// Scores a row 2 when its name starts with strSchemName and 1 when it only contains it,
        /// ignoring case, then sorts by score. OrderByDescending is stable, so equal scores keep
        /// their order. For input "abc", "ABC Equity" scores 2 and "Xyz ABC Debt" scores 1. A null
        /// name or input throws NullReferenceException, and an empty table makes CopyToDataTable
        /// throw.
        /// </summary>
        public DataTable newRelevanceRanking(DataTable objdtFiltered, string strSchemName)
        {
            var sortedData = objdtFiltered.AsEnumerable()
            .Select(row =>
            {
                string Schemename = row.Field<string>("sSchemeName");
                int relevanceScore = 0;

                // Check if any part of the input string appears in the scheme name
                if (Schemename.ToUpper().StartsWith(strSchemName.ToUpper()))
                {
                    relevanceScore = 2; // Higher priority for exact start
                }
                else if (Schemename.ToUpper().Contains(strSchemName.ToUpper()))
                {
                    relevanceScore = 1; // Lower priority for containing match
                }
                else
                {
                    relevanceScore = 0; // No match found
                }

                return new { Row = row, Relevance = relevanceScore };
            })
            .OrderByDescending(item => item.Relevance) // Sort by relevance
            .Select(item => item.Row) // Transform back to DataRow
            .CopyToDataTable(); // Convert back to DataTable

            return sortedData;
        }

        /// <summary>
        /// Scores each row by which normalized input words its normalized name contains: 2 when all
        /// do, 1 when some do, 0 otherwise. It then sorts high scores first, and ties keep their
        /// earlier order.
        /// </summary>
        public DataTable RelevanceRanking(DataTable objdtFiltered, string strSchemeName)
        {
            // Returning early skips CopyToDataTable, which throws on an empty sequence; a null
            // table also passes straight through.
            if (objdtFiltered == null || objdtFiltered.Rows.Count == 0)
                return objdtFiltered;

            var sortedData = objdtFiltered.AsEnumerable()
    .Select(row =>
    {
        // A null name is treated as empty so normalization and IndexOf do not fail.
        string Schemename = row.Field<string>("sSchemeName") ?? string.Empty;
        int relevanceScore = 0;

        // Prepare the normalized scheme name
        string[] inputWords = FundSpecialSearching(strSchemeName).Split(' ');
        // Input and name go through the same normalizer, so both carry the same appended expansion
        // words, and those words always match. The input's words are rebuilt for each row but come
        // out the same every time. When no expansions are appended, the trailing space leaves an
        // empty last word, which IndexOf finds at index 0 of any name.
        string normalizedSchemeName = FundSpecialSearching(Schemename);

        // Example with no expansions: input "nifty index" gives NIFTY, INDEX and "". A name "Abc
        // Nifty 50 Index Fund" contains all three and scores 2, while "Abc Nifty Next" lacks INDEX
        // and scores 1. OrdinalIgnoreCase IndexOf matches substrings, so INDEX also hits
        // "INDEXED".
        if (inputWords.All(word => normalizedSchemeName.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0))
        {
            relevanceScore = 2; // Higher priority when every word matches
        }
        else if (inputWords.Any(word => normalizedSchemeName.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0))
        {
            relevanceScore = 1; // Lower priority when only some words match
        }
        else
        {
            relevanceScore = 0; // No match found
        }

        return new { Row = row, Relevance = relevanceScore };
    })
    .OrderByDescending(item => item.Relevance) // Sort by relevance
    .Select(item => item.Row) // Transform back to DataRow
    .CopyToDataTable(); // Convert back to DataTable

            return sortedData;
        }


        //Accept a scheme name string and return normalized string
        private string FundSpecialSearching(string schemeName)
        {
            // Returns the upper-cased name, a space, and the expansions of every constants-list
            // value that is a key of the map below. The suffix does not depend on schemeName, so
            // every call appends the same words. A null schemeName throws on ToUpper.
            List<string> arrNormalizedWords = new List<string>();
            // Lookups use the default case-sensitive comparer, so a list value "INTER" would not
            // find "inter".
            Dictionary<string, string> specialKeyValuePairs = new Dictionary<string, string>
            {
                { "FOF", "Fund of Funds" },
                { "inter", "International" },
                { "FUNDF", "Fund FOF" }
            };

            FundsSpecialInputFromConstants objList = new FundsSpecialInputFromConstants();
            // Values are read by index in the SortedList's key order, which fixes the order of the
            // appended words. Each value is cast to string, so a non-string value throws
            // InvalidCastException and a null one makes ContainsKey throw.
            SortedList objList1 = objList.GetList();

            if (objList1 != null && objList1.Count > 0)
            {
                for (int i = 0; i < objList1.Count; i++)
                {
                    if (specialKeyValuePairs.ContainsKey((string)objList1.GetByIndex(i)))
                    {
                        // Example: if the list holds "FOF" under a key that sorts before the key
                        // of "inter", "Abc Fof" normalizes to "ABC FOF FUND OF FUNDS
                        // INTERNATIONAL". A value that appears twice appends its expansion twice.
                        arrNormalizedWords.Add(specialKeyValuePairs[(string)objList1.GetByIndex(i)].ToUpper());
                    }
                }

            }

            // With no matches, string.Join gives "" and the result ends in a space.
            return schemeName.ToUpper() + " "+string.Join(" ", arrNormalizedWords);
        }

        /// <summary>
        /// Same filters as FetchSchemeMasterDatawithAMCSchemeType: fund house, sSchemeType and
        /// minimum update time.
        /// </summary>
        public DataTable FetchSchemeMasterDataByAMCSchemeTypeLastUpdateTime(string strAMCCode, string strSchemeType, string strLastUpdateTime)
        {
            DataTable objdt = FetchSchemeMaster(strAMCCode);
            DataTable objdtFiltered = new DataTable();
            if (objdt != null && objdt.Rows.Count > 0)
            {
                var querySchemeScheme = from item in objdt.AsEnumerable()
                                        where (string.IsNullOrEmpty(strAMCCode) || (string.IsNullOrEmpty(item.Field<string>("sAMCCode")) ? "" : item.Field<string>("sAMCCode").ToUpper()) == strAMCCode.ToUpper())
                                        where (string.IsNullOrEmpty(strSchemeType) || (string.IsNullOrEmpty(item.Field<string>("sSchemeType")) ? "" : item.Field<string>("sSchemeType").ToUpper()) == strSchemeType.ToUpper())
                                        where (string.IsNullOrEmpty(strLastUpdateTime) || (item.Field<int?>("nLastUpdateTime") ?? 0) >= Convert.ToInt32(strLastUpdateTime))
                                        select item;

                if (querySchemeScheme != null && querySchemeScheme.Count() > 0)
                {
                    objdtFiltered = querySchemeScheme.CopyToDataTable();
                }
            }
            return objdtFiltered;

        }
        /// <summary>
        /// Compares strSchemeType with sSchemeCategory, like FetchSchemeMasterDatawithAMCType, but
        /// loads rows through FetchSchemeMaster.
        /// </summary>
        public DataTable FetchSchemeMasterDataByAMCSchemeCodeLastUpdateTime(string strAMCCode, string strSchemeType, string strLastUpdateTime)
        {
 
            DataTable objdt = FetchSchemeMaster(strAMCCode);
            DataTable objdtFiltered = new DataTable();



            if (objdt != null && objdt.Rows.Count > 0)
            {
                string strDynamicSchemeCatNameColumn = "sSchemeCategory";
                
                var querySchemeScheme = from item in objdt.AsEnumerable()
                                        where (string.IsNullOrEmpty(strAMCCode) || (string.IsNullOrEmpty(item.Field<string>("sAMCCode")) ? "" : item.Field<string>("sAMCCode").ToUpper()) == strAMCCode.ToUpper())
                                         where (string.IsNullOrEmpty(strSchemeType) || (string.IsNullOrEmpty(item.Field<string>(strDynamicSchemeCatNameColumn)) ? "" : item.Field<string>(strDynamicSchemeCatNameColumn).ToUpper()) == strSchemeType.ToUpper())
                                        where (string.IsNullOrEmpty(strLastUpdateTime) || (item.Field<int?>("nLastUpdateTime") ?? 0) >= Convert.ToInt32(strLastUpdateTime))
                                        select item;

                if (querySchemeScheme != null && querySchemeScheme.Count() > 0)
                {
                    objdtFiltered = querySchemeScheme.CopyToDataTable();
                }
            }
            return objdtFiltered;

        }
        /// <summary>
        /// Type filter over the folio table, so that table needs an sSchemeType column besides
        /// sAMCCode and nLastUpdateTime.
        /// </summary>
        public DataTable FetchSchemeWiseFolioDatawithAMCSchemeCodeLastUpdateTime(string strAMCCode, string strSchemeType, string strLastUpdateTime)
        {
            DataTable objdt = FetchSchemeWiseFolios(strAMCCode);
            DataTable objdtFiltered = new DataTable();



            if (objdt != null && objdt.Rows.Count > 0)
            {

                var querySchemeScheme = from item in objdt.AsEnumerable()
                                        where (string.IsNullOrEmpty(strAMCCode) || (string.IsNullOrEmpty(item.Field<string>("sAMCCode")) ? "" : item.Field<string>("sAMCCode").ToUpper()) == strAMCCode.ToUpper())
                                        where (string.IsNullOrEmpty(strSchemeType) || (string.IsNullOrEmpty(item.Field<string>("sSchemeType")) ? "" : item.Field<string>("sSchemeType").ToUpper()) == strSchemeType.ToUpper())
                                        where (string.IsNullOrEmpty(strLastUpdateTime) || (item.Field<int?>("nLastUpdateTime") ?? 0) >= Convert.ToInt32(strLastUpdateTime))
                                        select item;

                if (querySchemeScheme != null && querySchemeScheme.Count() > 0)
                {
                    objdtFiltered = querySchemeScheme.CopyToDataTable();
                }
            }
            return objdtFiltered;

        }

        /// <summary>
        /// Scheme-master rows of a fund house (every fund house when strAMCCode is empty) with the
        /// columns the filters above read: sAMCCode, nSchemeCode, sSchemeName, sOptionCode,
        /// sSchemeType, sSchemeCategory, nLastUpdateTime.
        /// </summary>
        public DataTable FetchSchemeMaster(string strAMCCode)
        {
            return FetchSchemeMasterByVendor(strAMCCode, "");
        }

        /// <summary>
        /// As FetchSchemeMaster, for one vendor's scheme list; an empty vendor code gives them all.
        /// </summary>
        public DataTable FetchSchemeMasterByVendor(string strAMCCode, string strVendorCode)
        {
            // The stored procedure receives positional values: the AMC code first, then the vendor
            // code.
            return FetchMasterTable("stp_MFFetchSchemeMaster", strAMCCode, strVendorCode);
        }

        /// <summary>
        /// Scheme-wise folio rows of a fund house, with the same filter columns.
        /// </summary>
        public DataTable FetchSchemeWiseFolios(string strAMCCode)
        {
            // The procedure receives a single value, the AMC code.
            return FetchMasterTable("stp_MFFetchSchemeWiseFolios", strAMCCode);
        }

        /// <summary>
        /// Opens the database named by the MF connection setting through Enterprise Library, runs
        /// the procedure with the given values in order, and returns its first result table. It
        /// returns null when no table comes back; the filter methods treat that like an empty
        /// result and return a new empty DataTable.
        /// </summary>
        private static DataTable FetchMasterTable(string strProcName, params object[] arrArgs)
        {
            DataSet ds = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true).ExecuteDataSet(strProcName, arrArgs);
            return ds != null && ds.Tables.Count > 0 ? ds.Tables[0] : null;
        }
    }
}
