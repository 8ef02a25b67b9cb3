/*
 * Static wrappers that each call one stored procedure and return its dataset or scalar in a
 * GenericResponse. All of them share one static Database created from the connection string passed
 * on the first call, so later calls reuse it and ignore their own connection argument. Dataset
 * calls set ResponseStatus false on a null dataset, and scalar calls replace a null result with
 * false.
 */
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.UserBL;
using LORVETRO.GenericBL;
namespace LORVETRO.MutualFundBL
{
    public class EditHoldings
    {
        public EditHoldings()
        {
            
        }

        /// <summary>
        /// Shared by every caller in the process; whichever method runs first fixes the connection
        /// used by all later calls.
        /// </summary>
        static Database dbAdmin;

        public static GenericResponse GetEditHoldings(string strUserId, string strGroupId, string strFlag, string strMFConn ,string sMode)
        {
            GenericResponse gr = new GenericResponse();
            if (dbAdmin == null) { dbAdmin = DatabaseFactory.CreateDatabase(strMFConn); }
            // Arguments go by position, and sMode is sent before strFlag, unlike the method's own
            // parameter order.
            gr.ResponseDataset = dbAdmin.ExecuteDataSet("stp_MFGetEditHoldings", strUserId, strGroupId, sMode, strFlag);
            if (gr.ResponseDataset == null)
            {
                gr.ResponseStatus = false;
            }
            return gr;
        }

        public static GenericResponse GetFolios(string strUserId, string strGroupId, string strAmcCode, string strFolioNo, string strMFConn, string strAllocationMode,string strMode="")
        {
            GenericResponse gr = new GenericResponse();
            if (dbAdmin == null) { dbAdmin = DatabaseFactory.CreateDatabase(strMFConn); }
            // strMode defaults to an empty string, which is sent as is.
            gr.ResponseDataset = dbAdmin.ExecuteDataSet("stp_MFGetFolioDetails", strUserId, strGroupId, strAmcCode, strFolioNo, strAllocationMode,strMode);
            if (gr.ResponseDataset == null)
            {
                gr.ResponseStatus = false;
            }
            return gr;
        }

        public static GenericResponse InactivateFolio(string strXmlFolios, string strMFConn)
        {
            GenericResponse gr = new GenericResponse();
            if (dbAdmin == null) { dbAdmin = DatabaseFactory.CreateDatabase(strMFConn); }
            gr.ResponseDataset = dbAdmin.ExecuteDataSet("stp_MFUpdateFolioStatus", strXmlFolios);
            if (gr.ResponseDataset == null)
            {
                gr.ResponseStatus = false;
            }
            return gr;
        }
        public static GenericResponse UpdateHoldings(string strXmlHoldings, string strMFConn, string strModifyByWAUserId)
        {
            GenericResponse gr = new GenericResponse();
            if (dbAdmin == null) { dbAdmin = DatabaseFactory.CreateDatabase(strMFConn); }

            // ExecuteScalar gives the first column of the first row; only a null result becomes
            // false, so a database null stays DBNull.Value.
            gr.ResponseObject = dbAdmin.ExecuteScalar("stp_MFEditHolding", strXmlHoldings, strModifyByWAUserId);
            if (gr.ResponseObject == null)
            {
                gr.ResponseObject = false;
            }
            return gr;
        }

        public static GenericResponse InactiveMergeFolio(string strOldFolioNo, string strAMCCode, int intStatus, string strNewFolio, string strModifyBy, string strMFConn)
        {
            GenericResponse gr = new GenericResponse();
            if (dbAdmin == null) { dbAdmin = DatabaseFactory.CreateDatabase(strMFConn); }

            // The status is sent as an int; the result is handled as in UpdateHoldings.
            gr.ResponseObject = dbAdmin.ExecuteScalar("stp_MFUpdateMergeFolioStatus", strOldFolioNo, strAMCCode, intStatus, strNewFolio, strModifyBy);
            if (gr.ResponseObject == null)
            {
                gr.ResponseObject = false;
            }
            return gr;
          }

        public static GenericResponse UpdateTransactions(string strUserId, string strGroupId, string strNewFolioNo, string strOldFolioNo, string strAMCCode, string strModifyBy, string strMFConn)
        {
            GenericResponse gr = new GenericResponse();
            if (dbAdmin == null) { dbAdmin = DatabaseFactory.CreateDatabase(strMFConn); }
            // Moves transactions from the old folio to the new one through the procedure; a null
            // scalar becomes false.
            gr.ResponseObject = dbAdmin.ExecuteScalar("stp_MFUpdateMergeFolioTransactions", strUserId, strGroupId, strNewFolioNo, strOldFolioNo, strAMCCode, strModifyBy);
            if (gr.ResponseObject == null)
            {
                gr.ResponseObject = false;
            }
            return gr;
        }


        internal static GenericResponse GetEditHoldingsUnitId(string strUserId, string strGroupId, 
            string strAMCCode, string strAMCSchemeCode, string strOptionCode, string strISIN,
            string strConnection, string strFolioNo, string strExchCode)
        {
            GenericResponse gr = new GenericResponse();
            if (dbAdmin == null) { dbAdmin = DatabaseFactory.CreateDatabase(strConnection); }
            // The folio and exchange code are sent after the ISIN, unlike the method's own
            // parameter order.
            gr.ResponseDataset = dbAdmin.ExecuteDataSet("stp_MFGetUnitId", 
                strUserId, strGroupId, strAMCCode, strAMCSchemeCode, strOptionCode, strISIN, strFolioNo, strExchCode);
            if (gr.ResponseDataset == null)
            {
                gr.ResponseStatus = false;
            }
            return gr;
        }
    }
}
