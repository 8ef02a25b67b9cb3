/*
 * Loads and saves a column-layout profile through stored procedures. GetDefaultColumnPreference
 * fills the default-columns string and the assigned and unassigned column tables from one call's
 * three result sets, which the read-only list properties then expose. SaveDefaultColumnPreference
 * sends only the AssignedColumns string, so callers set that property before saving. Both methods
 * log any exception and return 0. Otherwise the get method returns 1 and the save method returns
 * the procedure's scalar. TemplateName, IsDefault and SortColumnId are only stored and read here;
 * neither method uses them.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Summary description for get and save column configuration
    /// </summary>
    public class ColumnPreference
    {
        #region Varible
        /// <summary>
        /// Read once when the type is first used; it decides whether logged exceptions carry their
        /// stack trace.
        /// </summary>
        private static bool bIncludeStackTrace = LORVETRO.GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS;
        private string strUserCode = string.Empty;
        private int iColumnProfileId = 0;
        private string strTemplateName = string.Empty;
        private bool bIsDefault = false;
        private string strSortColumnId = string.Empty;
        /// <summary>
        /// Stays null until a get call reaches the second result set, and keeps its last value if a
        /// later call fails.
        /// </summary>
        private DataTable dtAssignedColumnsList;
        private DataTable dtUnAssignedColumnsList;
        private string strConcatDefaultColumns = string.Empty;
        /// <summary>
        /// This is the only instance state the save procedure receives.
        /// </summary>
        private string strConcatAssignedColumns = string.Empty;
        #endregion

        #region Properties
        public int ColumnProfileID
        {
            get { return iColumnProfileId; }
            set { iColumnProfileId = value; }
        }

        public string TemplateName
        {
            get { return strTemplateName; }
            set { strTemplateName = value; }
        }

        public bool IsDefault
        {
            get { return bIsDefault; }
            set { bIsDefault = value; }
        }

        public string SortColumnId
        {
            get { return strSortColumnId; }
            set { strSortColumnId = value; }
        }

        public DataTable AssignedColumnList
        {
            get { return dtAssignedColumnsList; }
        }
        public DataTable UnAssignedColumnList
        {
            get { return dtUnAssignedColumnsList; }
        }
        public string DefaultColumns
        {
            get { return strConcatDefaultColumns; }
            set { strConcatDefaultColumns = value; }
        }

        public string AssignedColumns
        {
            get { return strConcatAssignedColumns; }
            set { strConcatAssignedColumns = value; }
        }

        #endregion
        #region Constructor
        /// <summary>
        /// Nullary constructor
        /// </summary>
        public ColumnPreference()
        {

        }
        #endregion

        #region Methods
        /// <summary>
        /// This method get default column details by ColumnProfileID
        /// 1 = working, 0 = Faild, 
        /// </summary>
        /// <param name="strWAConnection">connection</param>
        /// <param name="iColumnProfileId_">ColumnProfileID</param>
        /// <returns>result</returns>
        public int GetDefaultColumnPreference(string strWAConnection, int iColumnProfileId_)
        {
            // Stays 0 if anything below throws; it becomes 1 only after all three result sets have
            // been handled.
            int iResult = 0;

            try
            {
                Database objDatabase = DatabaseFactory.CreateDatabase(strWAConnection, true);
                DataSet dsData = null;

                // The profile id is the only parameter value passed. The code reads the tables in
                // order: a default-columns row, the assigned list, then the unassigned list.
                dsData = objDatabase.ExecuteDataSet("stp_MFGetDefaultColumnProfileDetails", iColumnProfileId_);

                if ((dsData != null) && (dsData.Tables[0] != null))
                {
                    // If the first table has no rows, Rows[0] throws before any field changes, so
                    // the method returns 0 and both lists keep their earlier values.
                    strConcatDefaultColumns = Convert.ToString(dsData.Tables[0].Rows[0]["sDefaultColumns"]);
                }

                if ((dsData != null) && (dsData.Tables[1] != null))
                {
                    dtAssignedColumnsList = dsData.Tables[1];
                }

                // If fewer than three tables come back, this indexer throws. The default columns
                // and assigned list may already be updated while the result stays 0.
                if ((dsData != null) && (dsData.Tables[2] != null))
                {
                    dtUnAssignedColumnsList = dsData.Tables[2];
                }

                iResult = 1;
            }
            catch (Exception Ex)
            {
                LORVETRO.GenericBL.ErrorLog.WriteLog("ColumnPreference.cs", "GetDefaultColumnPreference", bIncludeStackTrace, Ex);
            }
            return iResult;
        }//GetDefaultColumnPreference close

        /// <summary>
        /// This method save default column details by ColumnProfileID
        /// </summary>
        /// <param name="strWAConnection">connection</param>
        /// <param name="iColumnProfileId_">ColumnProfileID</param>
        /// <returns>result</returns>
        public int SaveDefaultColumnPreference(string strWAConnection, int iColumnProfileId_)
        {
            int iResult = 0;

            try
            {
                Database objDatabase = DatabaseFactory.CreateDatabase(strWAConnection, true);
                // The procedure's scalar becomes the return value. A null scalar converts to 0,
                // which looks the same as a failure.
                iResult = Convert.ToInt32(objDatabase.ExecuteScalar("stp_MFUpdateDefaultColumnProfileDetails", iColumnProfileId_, strConcatAssignedColumns));
            }
            catch (Exception Ex)
            {
                LORVETRO.GenericBL.ErrorLog.WriteLog("ColumnPreference.cs", "SaveDefaultColumnPreference", bIncludeStackTrace, Ex);
            }
            return iResult;
        }//SaveDefaultColumnPreference close

        #endregion
    }//class close
}
