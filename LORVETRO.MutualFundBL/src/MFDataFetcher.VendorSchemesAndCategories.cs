/*
 * Builds mutual fund scheme and category tables by combining data from MFCommonMethods.CallCDSData
 * with tables passed in, and answers user and profile lookups as RestGenericResponse objects.
 * GetCDSVendorSchemeData fetches a vendor's scheme mapping as a DataTable, and GetVendorSchemeData
 * merges such a table into a filter table keyed on scheme code. GetMFSchemeCategoryMaster joins
 * the category rows built by GetVendorSchemeCategory with a given category table. GetUserMaster
 * hands off to MFManager, while GetMFProfileList checks the user in one database before reading
 * profiles from another. Each method wraps its work in a catch that logs the exception and returns
 * a value instead of rethrowing.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using IxtaVel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LORVETRO.GenericBL;

namespace LORVETRO.MutualFundBL
{
    public partial class MFDataFetcher
    {
       
        /// <summary>
        /// Acts only when the filter table has sSchemeCode and the vendor table has BSESchemeCode;
        /// otherwise the filter table comes back untouched. The vendor table is changed in place:
        /// it gains a sSchemeCode column copied from BSESchemeCode. Both tables are then keyed on
        /// sSchemeCode, so Merge updates a filter row whose code matches a vendor row (filter "X1"
        /// meets vendor BSESchemeCode "X1" gives one row) and appends vendor rows with new codes,
        /// adding any vendor-only columns. Duplicate or null codes make the PrimaryKey assignment
        /// throw, which is logged, and the filter table is returned as it stands.
        /// </summary>
        public static DataTable GetVendorSchemeData(DataTable dtFilterResponse, DataTable dttempCDSVendorScheme)
        {
            try
            {
                if (dtFilterResponse.Columns.Contains("sSchemeCode") && dttempCDSVendorScheme.Columns.Contains("BSESchemeCode"))
                {
                    DataColumn WMSchemeCode = new DataColumn();
                    WMSchemeCode.ColumnName = "sSchemeCode";
                    WMSchemeCode.DataType = typeof(string);
                    dttempCDSVendorScheme.Columns.Add(WMSchemeCode);
                    foreach (DataRow drScheme in dttempCDSVendorScheme.Rows)
                    {
                        drScheme["sSchemeCode"] = drScheme["BSESchemeCode"];
                    }
                    dtFilterResponse.PrimaryKey = new DataColumn[] { dtFilterResponse.Columns["sSchemeCode"] };
                    dttempCDSVendorScheme.PrimaryKey = new DataColumn[] { dttempCDSVendorScheme.Columns["sSchemeCode"] };
                    dtFilterResponse.Merge(dttempCDSVendorScheme); //Bse scheme with cds vendor scheme Bse scheme screening
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MFDataFetcher.cs", "GetVendorSchemeData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return dtFilterResponse;
        }
        /// <summary>
        /// Returns an empty table when the call returns nothing, reports an errorcode or gives an
        /// empty resultset, and null when any step throws.
        /// </summary>
        public static DataTable GetCDSVendorSchemeData(string strVendorCode)
        {
            DataTable dtSchemeFilterResponse = new DataTable();
            try
            {
                // Request body has the shape oResponse.oRequest.strVendorCode with an empty
                // sSchemeCode beside it.
                JObject jObjectData = JObject.FromObject(new { oResponse = new { oRequest = new { strVendorCode = strVendorCode }, sSchemeCode = string.Empty } });
                string CDSSchemeData = MFCommonMethods.CallCDSData("GetAllVendorMappingWithBSE", jObjectData);

                if (!string.IsNullOrEmpty(CDSSchemeData))
                {
                    dynamic CDSJobjSchemeData = JObject.Parse(CDSSchemeData);

                    JArray jArrayCDSSchemeData = CDSJobjSchemeData.ResponseObject.resultset as JArray;
                    string strErrorCode = CDSJobjSchemeData.ResponseObject.errorcode;
                    if (jArrayCDSSchemeData != null && string.IsNullOrEmpty(strErrorCode) && jArrayCDSSchemeData.Count > 0)
                    {
                        // The table is deserialized from the second element of resultset, not the
                        // first; a resultset holding one element makes the index throw, so the
                        // catch returns null.
                        dtSchemeFilterResponse = JsonConvert.DeserializeObject(jArrayCDSSchemeData[1].ToString(), typeof(DataTable)) as DataTable;
                    }
                }
            }
            catch (Exception ex)
            {
                dtSchemeFilterResponse = null;
                ErrorLog.WriteLog("MFDataFetcher.cs", "GetCDSVendorSchemeData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return dtSchemeFilterResponse;
        }

        /// <summary>
        /// If the vendor lookup gives rows, they are joined with the given category rows; otherwise
        /// the given table itself is returned, not a copy. A failure leaves the fresh empty table
        /// as the result.
        /// </summary>
        public static DataTable GetMFSchemeCategoryMaster(DataTable dtProductMapping, DataTable dtBSESchemeCategory, int intProductCode )
        {
            DataTable dtSchemeCategoryResponse = new DataTable();
            try
            {
                DataTable dtVendorSchemeCategory = GetVendorSchemeCategory();
                if (dtVendorSchemeCategory != null && dtVendorSchemeCategory.Rows.Count > 0)
                {
                    // Union compares DataRow objects by reference, so every row from both tables
                    // is kept even when values repeat. CopyToDataTable builds the result from the
                    // first row's table, so the output takes the three-column layout of the vendor
                    // table.
                    dtSchemeCategoryResponse = dtVendorSchemeCategory.AsEnumerable().Union(dtBSESchemeCategory.AsEnumerable()).CopyToDataTable();
                }
                else
                {
                    dtSchemeCategoryResponse = dtBSESchemeCategory;
                }
            }

            catch (Exception ex)
            {
                ErrorLog.WriteAPIErrorLog("MFDataFetcher.cs", "GetMFSchemeMaster", ex);
            }
            return dtSchemeCategoryResponse;
        }

        /// <summary>
        /// Requests the category mapping for vendor code "ALL" and turns each resultset item into a
        /// row of three string columns. Returns null when there is no response, no resultset array,
        /// an empty array or an exception; unlike GetCDSVendorSchemeData, no errorcode is checked.
        /// </summary>
        private static DataTable GetVendorSchemeCategory()
        {
            DataTable dtResponse = null;
            try
            {
                JObject jObject = JObject.FromObject(new { oResponse = new { oRequest = new { strVendorCode = "ALL" }, sSchemeCode = string.Empty } });
                string strCategory = MFCommonMethods.CallCDSData("GetVendorCategoryMapping", jObject);
                if (!string.IsNullOrEmpty(strCategory))
                {
                    dynamic jObjCategoryDetails = JObject.Parse(strCategory);
                    JArray jArrCategory = jObjCategoryDetails.ResponseObject.resultset as JArray;
                    if (jArrCategory != null && jArrCategory.Count > 0)
                    {
                        dtResponse = new DataTable();
                        DataColumn dcCategoryCode = new DataColumn("sCategoryCode", typeof(string));
                        dtResponse.Columns.Add(dcCategoryCode);
                        dcCategoryCode = new DataColumn("sSchemeType", typeof(string));
                        dtResponse.Columns.Add(dcCategoryCode);
                        dcCategoryCode = new DataColumn("sVendorCode", typeof(string));
                        dtResponse.Columns.Add(dcCategoryCode);
                        for (int i = 0; i < jArrCategory.Count; i++)
                        {
                            DataRow drNew = null;
                            drNew = dtResponse.NewRow();
                            // A missing JSON property gives a null token, and Convert.ToString
                            // turns it into an empty string rather than failing.
                            drNew["sCategoryCode"] = Convert.ToString(jArrCategory[i]["CategoryCode"]);
                            drNew["sSchemeType"] = Convert.ToString(jArrCategory[i]["Category"]);
                            drNew["sVendorCode"] = Convert.ToString(jArrCategory[i]["VendorCode"]);
                            dtResponse.Rows.Add(drNew);
                            // Marks each added row as Unchanged, so the returned table carries no
                            // pending Added state.
                            dtResponse.AcceptChanges();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                dtResponse = null;
                ErrorLog.WriteLog("MFDataFetcher.cs", "GetVendorSchemeCategory", ex.ToString());
            }
            return dtResponse;

        }
        #region User Module
        /// <summary>
        /// The manager's dataset is copied across only when present; status and messages are passed
        /// on either way, so a null dataset still reports the manager's status.
        /// </summary>
        public static RestGenericResponse GetUserMaster(string UserId, string GroupId)
        {
            RestGenericResponse objWebResponse = new RestGenericResponse();
            try
            {
                GenericResponse objResponse = new GenericResponse();
                MFManager objManager = new MFManager();

                objResponse = objManager.GetUserMaster(UserId, GroupId);

                if (objResponse.ResponseDataset != null)
                {
                    objWebResponse.ResponseObject = objResponse.ResponseDataset;
                }

                objWebResponse.ResponseStatus = objResponse.ResponseStatus;
                objWebResponse.Messages = objResponse.Messages;
            }
            catch (Exception ex)
            {
                objWebResponse.ResponseStatus = false;
                objWebResponse.Messages.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFDataFetcher.cs", "GetUserMaster", Convert.ToString(ex));
            }
            return objWebResponse;
        }

        #endregion


        /*Method for fetching Profile Details*/
        public static RestGenericResponse GetMFProfileList(dynamic queryParameters)
        {
            // queryParameters is read dynamically as objUserInfo.UserId and objUserInfo.GroupId; a
            // missing member throws at run time and ends in the catch with the generic message.
            RestGenericResponse objWebResponse = new RestGenericResponse();
            try
            {
                Database objWeb = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                // The user counts as existing only when the first table from the web admin
                // procedure has at least one row.
                DataSet dsUserInfo = objWeb.ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", Convert.ToString(queryParameters.objUserInfo.UserId), Convert.ToString(queryParameters.objUserInfo.GroupId));
                if (dsUserInfo.Tables.Count > 0)
                {
                    if (dsUserInfo.Tables[0].Rows.Count > 0)
                    {
                        List<string> ProfileError = new List<string>();
                        DataSet dsResponse = new DataSet();
                        Database objProfile = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
                        // Profiles come from the MF database. The code expects table 0 row 0 to
                        // hold an IsError flag; on 1, table 1 row 0 holds ErrorString, and
                        // otherwise table 1 holds user-defined profiles and table 2 system-defined
                        // ones.
                        dsResponse = objProfile.ExecuteDataSet("stp_MFAPIFetchUserProfiles", Convert.ToString(queryParameters.objUserInfo.UserId), Convert.ToString(queryParameters.objUserInfo.GroupId));
                        if (dsResponse != null && dsResponse.Tables.Count > 0)
                        {
                            if (dsResponse.Tables[0] != null && dsResponse.Tables[0].Rows.Count > 0)
                            {
                                if (Convert.ToInt32(dsResponse.Tables[0].Rows[0]["IsError"]) == 1)
                                {
                                    // Messages is replaced by a new list holding just this error
                                    // string.
                                    ProfileError.Add(dsResponse.Tables[1].Rows[0]["ErrorString"].ToString());
                                    objWebResponse.ResponseStatus = false;
                                    objWebResponse.Messages = ProfileError;
                                }
                                else
                                {
                                    DataSet dsProfileData = new DataSet();
                                    // Indexing a DataTableCollection past its count throws instead
                                    // of giving null, so a result with fewer than three tables
                                    // reaches the catch.
                                    if (dsResponse.Tables[1] != null && dsResponse.Tables[1].Rows.Count > 0)
                                    {
                                        DataTable dtUserDefined = new DataTable();
                                        // Copy is needed because a DataTable that already belongs
                                        // to dsResponse cannot be added to a second DataSet.
                                        dtUserDefined = dsResponse.Tables[1].Copy();
                                        dtUserDefined.TableName = "UserDefinedProfiles";
                                        dsProfileData.Tables.Add(dtUserDefined);
                                    }
                                    if (dsResponse.Tables[2] != null && dsResponse.Tables[2].Rows.Count > 0)
                                    {
                                        DataTable dtSystemDefined = new DataTable();
                                        dtSystemDefined = dsResponse.Tables[2].Copy();
                                        dtSystemDefined.TableName = "SystemDefinedProfiles";
                                        dsProfileData.Tables.Add(dtSystemDefined);
                                    }
                                    // Success requires at least one non-empty profile table; with
                                    // both user and system tables empty the call reports "No
                                    // Records Found".
                                    if (dsProfileData.Tables.Count > 0)
                                    {
                                        objWebResponse.ResponseStatus = true;
                                        objWebResponse.ResponseObject = dsProfileData;
                                    }
                                    else
                                    {
                                        objWebResponse.ResponseStatus = false;
                                        objWebResponse.Messages.Add("No Records Found");
                                    }
                                }
                            }
                            else
                            {
                                objWebResponse.ResponseStatus = false;
                                objWebResponse.Messages.Add("No Records Found");
                            }
                        }
                        else
                        {
                            objWebResponse.ResponseStatus = false;
                            objWebResponse.Messages.Add("No Records Found");
                        }
                    }
                    else
                    {
                        objWebResponse.ResponseStatus = false;
                        objWebResponse.Messages.Add("User Id not exists");
                    }
                }
                else
                {
                    objWebResponse.ResponseStatus = false;
                    objWebResponse.Messages.Add("User Id not exists");
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteAPIErrorLog("MFDataFetcher.cs", "GetMFProfileList", ex);
                objWebResponse.ResponseStatus = false;
                objWebResponse.Messages.Add("Error occurred, kindly contact administrator");
            }
            return objWebResponse;
        }
    }
}
