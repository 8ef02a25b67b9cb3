using System;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace RMSComp
{
    /// <summary>The client's funds per product (RMS): balances, transfers between products and reference numbers.</summary>
    public class clsFundAllocation
    {
        /// <summary>The client's balance for a product, in paise as the RMS database strConnection keeps it (0 when none).</summary>
        public double ProductBalance(string strConnection, string strUserId, int nProductCode, string strGroupId)
        {
            object objBalance = DatabaseFactory.CreateDatabase(strConnection, true).ExecuteScalar("stp_RMSGetProductBalance", strUserId, strGroupId, nProductCode);
            return objBalance == null || objBalance == DBNull.Value ? 0 : Convert.ToDouble(objBalance);
        }

        /// <summary>The client's balance for a product in rupees, as the order amounts are.</summary>
        public double ProductBalance(string strConnection, string strUserId, int nProductCode, string strGroupId, string strPGConnection, string strManagerVersion)
        {
            return ProductBalance(strConnection, strUserId, nProductCode, strGroupId) / 100;
        }

        /// <summary>A new reference number for a fund transfer, from the payment gateway database.</summary>
        public string UniqueRefrenceNo(string strPGConnection)
        {
            return Convert.ToString(DatabaseFactory.CreateDatabase(strPGConnection, true).ExecuteScalar("stp_PGGetUniqueRefNo"));
        }

        /// <summary>The products the client lets fund others (bAllowed "Y"), in priority order (nProductCode ...).</summary>
        public DataTable PGPrioritySettings(string strPGConnection, string strUserId, string strAllowed, string strGroupId)
        {
            return DatabaseFactory.CreateDatabase(strPGConnection, true).ExecuteDataSet("stp_PGGetPrioritySettings", strUserId, strGroupId, strAllowed).Tables[0];
        }

        /// <summary>
        /// Moves dblAmount rupees from one product to another for the client (a negative amount debits),
        /// under the reference number; ODIN users' funds are kept in the OM database, others' in
        /// the PGW database. Returns "Y" when done, "N" when refused or failed.
        /// </summary>
        public string FundAllocation(string strRefNo, string strManagerIP, string strOMConnection, string strPGWConnection, string strAdminConnection, string strUserId, string strGroupId,
            string strFromProduct, string strToProduct, double dblAmount, string strDescription, bool bOdinUser, bool bXPlazaEnabled)
        {
            try
            {
                object objResult = DatabaseFactory.CreateDatabase(bOdinUser ? strOMConnection : strPGWConnection, true).ExecuteScalar("stp_RMSFundAllocation",
                    strRefNo, strUserId, strGroupId, Convert.ToInt32(strFromProduct), Convert.ToInt32(strToProduct), dblAmount * 100, strDescription, strManagerIP);
                return Convert.ToString(objResult) == "Y" ? "Y" : "N";
            }
            catch (Exception ex)
            {
                LORVETRO.GenericBL.ErrorLog.WriteLog("clsFundAllocation.cs", "FundAllocation", ex.ToString());
                return "N";
            }
        }

        /// <summary>The automatic transfer from another product to the MF product; same rules as FundAllocation.</summary>
        public string AutoFundAllocation(string strRefNo, string strManagerIP, string strOMConnection, string strPGWConnection, string strAdminConnection, string strUserId, string strGroupId,
            string strFromProduct, string strToProduct, double dblAmount, string strDescription, bool bOdinUser, bool bXPlazaEnabled)
        {
            return FundAllocation(strRefNo, strManagerIP, strOMConnection, strPGWConnection, strAdminConnection, strUserId, strGroupId, strFromProduct, strToProduct, dblAmount, strDescription, bOdinUser, bXPlazaEnabled);
        }
    }
}
