/*
 * Moves mutual fund money through the payment gateway's fund-allocation tables, checks order
 * amounts against the fund balance, runs order, folio and bank lookups, and routes file uploads.
 * The three PG methods differ in direction. PGFundTransfer debits through clsFundAllocation, while
 * PGDeleteTransactions and PGCreditFund post credits through stp_PGInsertFundAllocationRequest
 * under a fresh unique reference. Each then labels the gateway entry "MF - " plus the scheme name
 * from GetAMCSchemeName. ValidateFund reads the MF product balance and calls
 * GetAutoAllocationDefault to choose its message. The lookup methods each open a database from a
 * caller-supplied connection string, run one stored procedure and return its DataSet in a
 * GenericResponse, and ImportFiles picks an importer from an upload type tag.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections.Generic;
using System.Data;
using LORVETRO.GenericBL;
using LORVETRO.UserBL;
using RMSComp;
using System.Net.Mail;
using System.Web.UI;
using System.Web.UI.WebControls;
using LORVETRO.Constants;
namespace LORVETRO.MutualFundBL
{
    public partial class MFManager
    {
        /// <summary>
        /// Debits the client's MF allocation for a payment-gateway reference, then writes a
        /// scheme-based description against that same reference. All three connection strings come
        /// from the user's UserInfo, so the user object must be fully loaded before the call.
        /// </summary>
        public static GenericResponse PGFundTransfer(string strPGReferenceNo, double dblAmount, User objUserDetails, string strAdminId, bool bXPlazaEnabled, TransactionDetails objTransactionDetails)
        {
            GenericResponse objResponse = new GenericResponse();

            string strPGConnectionString = objUserDetails.UserInfo.PGWDBConString;
            string strOMConString = objUserDetails.UserInfo.OMConString;
            string strAdminConnectionString = objUserDetails.UserInfo.WEBADMINConString;

            clsFundAllocation objFundAllocation = new clsFundAllocation();

            // The amount is negated before allocation, so a payment of 1000 reaches FundAllocation
            // as -1000. A caller must pass the positive payment amount, not an already signed one.
            dblAmount = -1 * dblAmount;

            // The MF product code goes in two parameter positions, and the segment tag is the
            // literal "MF". Manager IP, user id, group id and the ODIN and XPlaza flags come from
            // the caller's arguments and user object unchanged.
            string strFundStatus = objFundAllocation.FundAllocation(strPGReferenceNo, objUserDetails.ManagerIP, strOMConString,
                                                                         strPGConnectionString, strAdminConnectionString, objUserDetails.UserId, objUserDetails.GroupId,
                                                                         Convert.ToInt32(Constants.Product.eProduct.MF).ToString(), Convert.ToInt32(Constants.Product.eProduct.MF).ToString(),
                                                                         dblAmount, "MF", objUserDetails.OdinUser, bXPlazaEnabled);

            // Only the exact status "N" marks the response failed, with message MF122. Any other
            // returned value leaves the response as it was built.
            if (strFundStatus == "N")
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF122"));
                objResponse.ResponseStatus = false;
            }

            // SchemeCode goes through Convert.ToInt32, so a non-numeric scheme code throws
            // FormatException here, after the allocation call above has already run.
            string strSchemeName = GetAMCSchemeName(objTransactionDetails.AMCCode, Convert.ToInt32(objTransactionDetails.SchemeCode), objUserDetails.UserInfo.MFConString);
            string strPGTransactionDescription = "MF - " + strSchemeName;

            // ODIN users have the description written to the order-management database; everyone
            // else has it written to the gateway database. In both cases the row is keyed by the
            // incoming gateway reference, not by a newly generated one.
            if (objUserDetails.OdinUser)
            {
                DatabaseFactory.CreateDatabase(strOMConString, true).ExecuteNonQuery("stp_PGUpdateTransactionDesc", strPGReferenceNo, strPGTransactionDescription);
            }
            else
            {
                DatabaseFactory.CreateDatabase(strPGConnectionString, true).ExecuteNonQuery("stp_PGUpdateTransactionDesc", strPGReferenceNo, strPGTransactionDescription);
            }

            return objResponse;
        }

        /// <summary>
        /// Reverses the fund movement behind a gateway transaction by posting matching credit
        /// requests under a new unique reference. Client and group come from the transaction
        /// details, not from the acting user, so an administrator can reverse another client's
        /// order.
        /// </summary>
        public static GenericResponse PGDeleteTransactions(string strPGReferenceNo, TransactionDetails objTransactionDetails, User objUserDetails, string strAdminId, bool bXPlazaEnabled)
        {
            GenericResponse objResponse = new GenericResponse();
            string strPGConnection = objUserDetails.UserInfo.PGWDBConString;
            string strOMConString = objUserDetails.UserInfo.OMConString;
            string strAdminConString = objUserDetails.UserInfo.WEBADMINConString;
            string strClientId = objTransactionDetails.UserId;
            string strGroupId = objTransactionDetails.GroupId;

            clsFundAllocation objFundAllocationn = new clsFundAllocation();

            Database pgDB = null;
            Database omCon = null;

            // The flag is set only in the ODIN branch, which is also the only branch that opens
            // omCon. Every later use of omCon is guarded by it or by OdinUser, so omCon is never
            // dereferenced while null.
            bool bInserIntoMyOrders = false;

            if (objUserDetails.OdinUser)
            {
                omCon = DatabaseFactory.CreateDatabase(strOMConString, true);
                pgDB = DatabaseFactory.CreateDatabase(strPGConnection, true);

                bInserIntoMyOrders = true;
            }
            else
            {
                pgDB = DatabaseFactory.CreateDatabase(strPGConnection, true);
            }

            DataSet dsTxnDetails = null;

            // Values are passed to the stored procedure positionally as client, reference, group,
            // which is not the order of the local variable declarations above.
            dsTxnDetails = pgDB.ExecuteDataSet("stp_GetOrderTxnDetails", strClientId, strPGReferenceNo, strGroupId);

            // One unique reference is drawn before the loop, so every matching row's credit
            // request and description share it.
            string strUniqueNumber = objFundAllocationn.UniqueRefrenceNo(strPGConnection);

            // A null DataSet or an empty first table skips all posting and returns the untouched
            // response. Nothing in the response tells the caller that no rows matched.
            if (dsTxnDetails != null && dsTxnDetails.Tables[0].Rows.Count > 0)
            {
                for (int ctr = 0; ctr < dsTxnDetails.Tables[0].Rows.Count; ctr++)
                {
                    // The stored procedure's rows are filtered again on trimmed client, group and
                    // reference. Padding in either the database values or the arguments therefore
                    // does not stop a match, but a case difference does.
                    if (dsTxnDetails.Tables[0].Rows[ctr]["sClientId"].ToString().Trim() == strClientId.Trim()
                        && dsTxnDetails.Tables[0].Rows[ctr]["sGroupId"].ToString().Trim() == strGroupId.Trim()
                        && dsTxnDetails.Tables[0].Rows[ctr]["sTxnRefNo"].ToString().Trim() == strPGReferenceNo.Trim())
                    {
                        string strAmount = string.Empty;
                        string strProductCode = string.Empty;
                        double dblAmount = 0;

                        // A DBNull amount converts to an empty string. The amount then stays 0 and
                        // the row is skipped by the positive-amount test below.
                        strAmount = dsTxnDetails.Tables[0].Rows[ctr]["nAmount"].ToString();

                        if (!string.IsNullOrEmpty(strAmount))
                        {
                            dblAmount = Convert.ToDouble(strAmount);
                        }

                        // Stored debits are negative, so flipping the sign turns them into
                        // credits. For example, an nAmount of -500 becomes 500 and is posted,
                        // while a stored +500 becomes -500 and is ignored.
                        dblAmount = (-1) * dblAmount;

                        strProductCode = dsTxnDetails.Tables[0].Rows[ctr]["nProductCode"].ToString();

                        if (dblAmount > 0)
                        {
                            // Only product code "2" or the MF enum value gets a fund allocation
                            // request. Rows with other product codes still reach the description
                            // update below.
                            if (strProductCode == "2"
                               || strProductCode == Convert.ToString(Convert.ToInt32(Constants.Product.eProduct.MF)))
                            {
                                double dblFundAmount = dblAmount;
                                // The order-management insert runs first for ODIN users. If it
                                // throws, the gateway insert does not run; nothing here wraps the
                                // pair in a transaction.
                                if (bInserIntoMyOrders)
                                {
                                    omCon.ExecuteNonQuery("stp_PGInsertFundAllocationRequest", strProductCode, strClientId, dblFundAmount
                                                       , strUniqueNumber, "MF", strAdminId, strGroupId);
                                }

                                pgDB.ExecuteNonQuery("stp_PGInsertFundAllocationRequest", strProductCode, strClientId, dblFundAmount
                                                   , strUniqueNumber, "MF", strAdminId, strGroupId);
                            }

                            // The scheme comes from the passed transaction details, not from the
                            // row. Every matching row therefore gets the same description.
                            string strSchemeName = GetAMCSchemeName(objTransactionDetails.AMCCode, Convert.ToInt32(objTransactionDetails.SchemeCode), objUserDetails.UserInfo.MFConString);
                            string strPGTransactionDescription = "MF - " + strSchemeName;

                            if (objUserDetails.OdinUser)
                            {
                                omCon.ExecuteNonQuery("stp_PGUpdateTransactionDesc", strUniqueNumber, strPGTransactionDescription);
                                pgDB.ExecuteNonQuery("stp_PGUpdateTransactionDesc", strUniqueNumber, strPGTransactionDescription);
                            }
                            else
                            {
                                pgDB.ExecuteNonQuery("stp_PGUpdateTransactionDesc", strUniqueNumber, strPGTransactionDescription);
                            }
                        }
                    }
                }
            }
            // The response is returned unchanged; database errors propagate to the caller as
            // exceptions rather than being reported in Messages.
            return objResponse;
        }

        /// <summary>
        /// Credits an arbitrary MF amount to the acting user's own client and group under a fresh
        /// unique reference. The scheme description is built from the AMC and scheme codes passed
        /// in, not from a stored transaction.
        /// </summary>
        public static GenericResponse PGCreditFund(User objUserDetails, double dblAmount, string strAdminId, string strAMCCode, string strSchemeCode)
        {
            GenericResponse objResponse = new GenericResponse();
            string strPGConnection = objUserDetails.UserInfo.PGWDBConString;
            string strOMConString = objUserDetails.UserInfo.OMConString;
            string strAdminConString = objUserDetails.UserInfo.WEBADMINConString;
            string strClientId = objUserDetails.UserId;
            string strGroupId = objUserDetails.GroupId;

            clsFundAllocation objFundAllocationn = new clsFundAllocation();

            Database pgDB = null;
            Database omCon = null;

            bool bInserIntoMyOrders = false;

            if (objUserDetails.OdinUser)
            {
                omCon = DatabaseFactory.CreateDatabase(strOMConString, true);
                pgDB = DatabaseFactory.CreateDatabase(strPGConnection, true);

                bInserIntoMyOrders = true;
            }
            else
            {
                pgDB = DatabaseFactory.CreateDatabase(strPGConnection, true);
            }

            // A new reference is drawn even when the amount turns out non-positive and nothing is
            // posted.
            string strUniqueNumber = objFundAllocationn.UniqueRefrenceNo(strPGConnection);

            string strProductCode = string.Empty;

            strProductCode = Convert.ToInt32(Constants.Product.eProduct.MF).ToString();

            // The incoming amount is scaled by 100 before posting; for example, 12.5 becomes 1250.
            // A zero or negative input skips both the insert and the description update, returning
            // an empty response.
            dblAmount = dblAmount * 100;

            if (dblAmount > 0)
            {
                if (strProductCode == "2" || strProductCode == Convert.ToString(Convert.ToInt32(Constants.Product.eProduct.MF)))
                {
                    double dblFundAmount = dblAmount;
                    if (bInserIntoMyOrders)
                    {
                        // For ODIN users the same request is written to the order-management
                        // database before the gateway database, mirroring PGDeleteTransactions.
                        omCon.ExecuteNonQuery("stp_PGInsertFundAllocationRequest", strProductCode, strClientId, dblFundAmount
                                           , strUniqueNumber, "MF", strAdminId, strGroupId);
                    }

                    pgDB.ExecuteNonQuery("stp_PGInsertFundAllocationRequest", strProductCode, strClientId, dblFundAmount
                                       , strUniqueNumber, "MF", strAdminId, strGroupId);
                }

                // strSchemeCode must parse as an integer; Convert.ToInt32 returns 0 for null and
                // throws for non-numeric text, after the inserts above have already run.
                string strSchemeName = GetAMCSchemeName(strAMCCode, Convert.ToInt32(strSchemeCode), objUserDetails.UserInfo.MFConString);
                string strPGTransactionDescription = "MF - " + strSchemeName;

                if (objUserDetails.OdinUser)
                {
                    omCon.ExecuteNonQuery("stp_PGUpdateTransactionDesc", strUniqueNumber, strPGTransactionDescription);
                    pgDB.ExecuteNonQuery("stp_PGUpdateTransactionDesc", strUniqueNumber, strPGTransactionDescription);
                }
                else
                {
                    pgDB.ExecuteNonQuery("stp_PGUpdateTransactionDesc", strUniqueNumber, strPGTransactionDescription);
                }
            }

            return objResponse;
        }

        /// <summary>
        /// Reads the auto-allocation default for a product from the gateway database and returns it
        /// as an int. -1 means the value is unset, empty, or could not be read.
        /// </summary>
        public static int GetAutoAllocationDefault(string strPGConnection, int nProductId)
        {
            int nStatus = -1;
            try
            {
                // Convert.ToString turns both a null scalar and DBNull into an empty string, which
                // keeps nStatus at -1.
                string strAutoAllocation = Convert.ToString(DatabaseFactory.CreateDatabase(strPGConnection, true).ExecuteScalar("stp_GetAutoAllocationDefault", nProductId));

                if (!string.IsNullOrEmpty(strAutoAllocation))
                {
                    // A non-numeric scalar throws here and lands in the catch, which also yields
                    // -1.
                    nStatus = Convert.ToInt32(strAutoAllocation);
                }
            }
            catch (Exception Ex)
            {
                // Failures are logged and swallowed, so callers cannot tell a database error apart
                // from an unset default.
                ErrorLog.WriteLog("Transaction.cs", "GetAutoAllocationDefault", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, Ex);
                return nStatus;
            }
            return nStatus;
        }

        /// <summary>
        /// Checks that the client's MF product balance covers an order before it is placed or
        /// modified. On shortfall it sets ResponseStatus false and adds one message; when funds
        /// suffice the response is returned untouched.
        /// </summary>
        public static GenericResponse ValidateFund(TransactionDetails objTransactionDetails, User objUserDetails)
        {
            GenericResponse objResponse = new GenericResponse();

            double dblFundBalance = 0;
            double dblBalance = 0;
            double dblDiff = 0;
            string strFundWithDraw = string.Empty;

            clsFundAllocation objFundAlloc = new clsFundAllocation();
            string strConnectionString = string.Empty;
            string strPGConnection = objUserDetails.UserInfo.PGWDBConString;

            // The balance is read from the order-management database for ODIN users and from the
            // gateway database otherwise. The gateway connection is passed separately in every
            // case.
            if (objUserDetails.OdinUser)
            {
                strConnectionString = objUserDetails.UserInfo.OMConString;
            }
            else
            {
                strConnectionString = objUserDetails.UserInfo.PGWDBConString;
            }

            dblFundBalance = objFundAlloc.ProductBalance(strConnectionString, objUserDetails.UserId, Convert.ToInt32(Constants.Product.eProduct.MF), objUserDetails.GroupId, strPGConnection, objUserDetails.ManagerVersion);

            // Modifications only need funds for the increase over the old amount. For example,
            // with Amount 1500, OldAmount 1000 and a balance of 300, the difference is 500, and
            // 300 - 500 < 0 fails.
            if (objTransactionDetails.TransactionMode == Convert.ToInt32(Constants.TransactionType.eTransMode.TransModify).ToString())
            {
                dblDiff = objTransactionDetails.Amount - objTransactionDetails.OldAmount;
                // A reduced or unchanged amount gives a difference of zero or less, which always
                // passes regardless of the balance.
                if (dblDiff > 0
                    && dblFundBalance - dblDiff < 0)
                {
                    if (objUserDetails.OdinUser)
                    {
                        // This reads the default from the application-wide gateway connection
                        // string, not the user's. Any value other than -1 swaps the shortfall
                        // amount message for MF211.
                        if (GetAutoAllocationDefault(GenericConfigManager.PG_CONN_STRING, Convert.ToInt32(Constants.Product.eProduct.MF)) != -1)
                        {
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF211"));
                        }
                        else
                        {
                            // The figure shown is balance plus old amount, meaning what could be
                            // spent on this order. In the example above that is 300 + 1000 = 1300.
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF39") + " : " + MFCommonMethods.FormatAmount((dblFundBalance + objTransactionDetails.OldAmount)));
                        }
                    }
                    else
                    {
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF39") + " : " + MFCommonMethods.FormatAmount((dblFundBalance + objTransactionDetails.OldAmount)));
                    }
                    objResponse.ResponseStatus = false;
                }
            }
            else
            {
                // New orders compare the full amount against the balance. For example, an Amount
                // of 800 with a balance of 500 fails.
                dblBalance = Convert.ToDouble(objTransactionDetails.Amount);
                if (dblFundBalance - dblBalance < 0)
                {
                    // Outside modify mode, the MF211 path applies only to ODIN users whose
                    // OEUIMode is "S". Every other caller gets MF39 with the available amount.
                    if (objUserDetails.OdinUser && objTransactionDetails.OEUIMode == "S")
                    {
                        if (GetAutoAllocationDefault(GenericConfigManager.PG_CONN_STRING, Convert.ToInt32(Constants.Product.eProduct.MF)) != -1)
                        {
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF211"));
                        }
                        else
                        {
                            // The shown amount still adds OldAmount, so it is just the balance
                            // only when OldAmount is zero for a new order.
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF39") + " : " + MFCommonMethods.FormatAmount((dblFundBalance + objTransactionDetails.OldAmount)));
                        }
                    }
                    else
                    {
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF39") + " : " + MFCommonMethods.FormatAmount((dblFundBalance + objTransactionDetails.OldAmount)));
                    }
                    objResponse.ResponseStatus = false;
                }
            }
            return objResponse;
        }

        /// <summary>
        /// Returns the MF order book for the given filters as a DataSet. A null result sets status
        /// false with message MF1.
        /// </summary>
        public static GenericResponse GetOrderBook(string strClientId, string strGroupId, int intExchCode, string strTransactionType, string strAMCCode,
                                                     string strTransMode, int intOrderStatus, string strFromDate, string strToDate, string strSchName, int nNFOStatus,
                                                     string strSelGroupId, string strConnectionString, bool bAdminUser, string nTransactionNo, string strSubBrokerUId, int iSuBrokerFilter, int iColumnProfId,
                                                     string strSubBrokerCode, int nColorCodeId = 0, string strSubTransactionType = "0", string strRTA = "A")
        {
            GenericResponse objResponse = new GenericResponse();
            objResponse.Messages = new List<string>();

            Database dbConnection = DatabaseFactory.CreateDatabase(strConnectionString, true);

            System.Data.Common.DbCommand dbCommand = null;

            // Values bind positionally to stp_MFGetOrderBook, and this order differs from the
            // method signature. Order status comes before transaction mode, the admin flag becomes
            // a 0/1 Int16, and RTA precedes the sub-transaction type. Keep this list in the
            // procedure's parameter order when adding filters.
            dbCommand = dbConnection.GetStoredProcCommand("stp_MFGetOrderBook", strClientId, strGroupId, intExchCode, strTransactionType, strAMCCode, intOrderStatus,
                                                            strTransMode, strFromDate, strToDate, strSchName, nNFOStatus, strSelGroupId, Convert.ToInt16(bAdminUser),
                                                            nTransactionNo, strSubBrokerUId, iSuBrokerFilter, iColumnProfId, strSubBrokerCode, nColorCodeId, strRTA, strSubTransactionType);

            // A CommandTimeout of 0 lets the query run with no time limit, so a broad date range
            // can block the caller indefinitely.
            dbCommand.CommandTimeout = 0;
            objResponse.ResponseDataset = dbConnection.ExecuteDataSet(dbCommand);

            if (objResponse.ResponseDataset != null)
            {
                objResponse.ResponseStatus = true;
            }
            else
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
            }
            return objResponse;
        }

        /// <summary>
        /// Fetches the order status list for a code and status value, following the same
        /// null-means-MF1 pattern as GetOrderBook.
        /// </summary>
        public static GenericResponse GetOrderStatusList(string strConnectionString, string strCode, int intStatus)
        {
            GenericResponse objResponse = new GenericResponse();
            objResponse.Messages = new List<string>();

            Database dbConnection = DatabaseFactory.CreateDatabase(strConnectionString, true);
            objResponse.ResponseDataset = dbConnection.ExecuteDataSet("stp_MFGetOrderStatus", strCode, intStatus);

            if (objResponse.ResponseDataset != null)
            {
                objResponse.ResponseStatus = true;
            }
            else
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
            }
            return objResponse;
        }

        /// <summary>
        /// Loads the details of one placed transaction by sequence number and type. Status mirrors
        /// whether a DataSet came back, and no message is added on failure.
        /// </summary>
        public static GenericResponse GetTransactionDetails(string strTransactionSeqNo, string strTransactionType, string strMFConnectionString)
        {
            GenericResponse objResponse = new GenericResponse();
            Database database = DatabaseFactory.CreateDatabase(strMFConnectionString, true);

            // The third procedure argument is the character 'A', passed as-is alongside the
            // caller's values.
            objResponse.ResponseDataset = database.ExecuteDataSet("stp_MFGetPlacedTransactionDetails", strTransactionSeqNo, strTransactionType, 'A');

            if (objResponse.ResponseDataset == null)
            {
                objResponse.ResponseStatus = false;
            }
            else
            {
                objResponse.ResponseStatus = true;
            }

            return objResponse;
        }

        /// <summary>
        /// Fetches a user's MF bank details by applicant, account and bank. Only the null case sets
        /// ResponseStatus; on success it keeps whatever value GenericResponse starts with.
        /// </summary>
        public static GenericResponse GetBankDetails(string strSoloApplicantId, string strBankAccountNo, string strBankId, string strWAConnectionString)
        {
            GenericResponse response = new GenericResponse();
            Database database = DatabaseFactory.CreateDatabase(strWAConnectionString, true);
            // The MF product id is inserted between applicant and account number, matching the
            // procedure's positional parameter order.
            response.ResponseDataset = database.ExecuteDataSet("stp_GetUserBankDetailsProductWise", strSoloApplicantId, Convert.ToInt32(Constants.Product.eProduct.MF),
                                                                strBankAccountNo, strBankId);

            if (response.ResponseDataset == null)
            {
                response.ResponseStatus = false;
            }

            return response;
        }

        /// <summary>
        /// Reads a user's AMC and scheme details for an allocation mode, scheme flag and
        /// transaction type. Exchange code and scheme code lead the argument list, ahead of the
        /// user and group ids.
        /// </summary>
        public static GenericResponse GetUserAMCDetails(string strUserId, string strGroupId, int intExchangeCode, string SchemeCode, string strAMCCode, string strFolioNo, string strAllocationMode,
                                                        string strSchemeFlag, string strTransactionType, string strMFConnectionString)
        {
            GenericResponse response = new GenericResponse();
            Database database = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            // The XPlaza group id is derived from strGroupId and sent after the folio number. The
            // caller never supplies it directly.
            response.ResponseDataset = database.ExecuteDataSet("stp_MFGetUserAMCDetails",
                                                                intExchangeCode, SchemeCode, strUserId, strGroupId,
                                                                strAMCCode, strFolioNo, LORVETRO.GenericBL.GenericMethods.GetXPlazaGroupId(strGroupId), strAllocationMode,
                                                                strSchemeFlag, strTransactionType);

            if (response.ResponseDataset == null)
            {
                response.ResponseStatus = false;
            }

            return response;
        }

        /// <summary>
        /// The shortest overload, passing only the first seven procedure values. It is for lookups
        /// that do not filter by allocation mode, scheme flag or transaction type.
        /// </summary>
        public static GenericResponse GetUserAMCDetails(string strUserId, string strGroupId, int intExchangeCode, string SchemeCode,
                                                        string strAMCCode, string strFolioNo, string strMFConnectionString)
        {
            GenericResponse response = new GenericResponse();
            Database database = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            response.ResponseDataset = database.ExecuteDataSet("stp_MFGetUserAMCDetails",
                                                                intExchangeCode, SchemeCode, strUserId, strGroupId,
                                                                strAMCCode, strFolioNo, LORVETRO.GenericBL.GenericMethods.GetXPlazaGroupId(strGroupId));

            if (response.ResponseDataset == null)
            {
                response.ResponseStatus = false;
            }

            return response;
        }

        /// <summary>
        /// Same as the ten-argument overload, with a transaction number appended as the last
        /// procedure value.
        /// </summary>
        public static GenericResponse GetUserAMCDetails(string strUserId, string strGroupId, int intExchangeCode, string SchemeCode, string strAMCCode, string strFolioNo, string strAllocationMode,
                                                        string strSchemeFlag, string strTransactionType, string strTransactionNo, string strMFConnectionString)
        {
            GenericResponse response = new GenericResponse();
            Database database = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            response.ResponseDataset = database.ExecuteDataSet("stp_MFGetUserAMCDetails",
                                                                intExchangeCode, SchemeCode, strUserId, strGroupId,
                                                                strAMCCode, strFolioNo, LORVETRO.GenericBL.GenericMethods.GetXPlazaGroupId(strGroupId), strAllocationMode,
                                                                strSchemeFlag, strTransactionType, strTransactionNo);

            if (response.ResponseDataset == null)
            {
                response.ResponseStatus = false;
            }

            return response;
        }

        /// <summary>
        /// Lists a user's folios for one AMC. Only the null case sets ResponseStatus.
        /// </summary>
        public static GenericResponse GetUserFolioDetails(string strUserId, string strGroupId, string strAMCCode,
                                                            string strMFConnectionString)
        {
            GenericResponse response = new GenericResponse();
            Database database = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            response.ResponseDataset = database.ExecuteDataSet("stp_MFGetUserFolioDetails",
                                                                strUserId, strGroupId, strAMCCode);

            if (response.ResponseDataset == null)
            {
                response.ResponseStatus = false;
            }

            return response;
        }

        /// <summary>
        /// Fetches the orders eligible for rejection under the given filters. A null DataSet sets
        /// status false with message MF1.
        /// </summary>
        public static GenericResponse GetOrdersForRejection(int intExchCode, string strAMCCode, string strTransactionType, string strTransMode, string strFromDate,
                                                        string strToDate, string strClientId, string strGroupId, string strSelGroupId,
                                                        string strConnectionString, bool bAdminUser, int intNFO, string strSchemeName, string nTransactionNo)
        {
            GenericResponse objResponse = new GenericResponse();
            objResponse.Messages = new List<string>();

            Database dbConnection = DatabaseFactory.CreateDatabase(strConnectionString, true);
            // The admin flag is sent as a 0/1 Int16. Values bind positionally in this order,
            // starting with the exchange code rather than the client id.
            objResponse.ResponseDataset = dbConnection.ExecuteDataSet("stp_MFGetOrdersForRejection", intExchCode, strAMCCode, strTransactionType, strTransMode, strFromDate,
                                                                        strToDate, strClientId, strGroupId, strSelGroupId, Convert.ToInt16(bAdminUser), intNFO, strSchemeName, nTransactionNo);
            if (objResponse.ResponseDataset != null)
            {
                objResponse.ResponseStatus = true;
            }
            else
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
            }

            return objResponse;
        }

        /// <summary>
        /// Reads a user's bank details from the connection supplied. ResponseStatus is set
        /// explicitly either way, unlike GetBankDetails.
        /// </summary>
        public static GenericResponse GetBankDetailsUserWise(string strUserId, string strGroupId, int nProductCode, string strAccountNo,
                                                                            string strBankId, string strMFConnection)
        {
            GenericResponse response = new GenericResponse();
            Database database = DatabaseFactory.CreateDatabase(strMFConnection, true);
            // Bank id is passed before account number, the reverse of the signature, to match the
            // procedure's parameter order.
            response.ResponseDataset = database.ExecuteDataSet("stp_WAGetUserBankDetails", strUserId, strGroupId, strBankId, strAccountNo);

            if (response.ResponseDataset != null)
            {
                response.ResponseStatus = true;
            }
            else
            {
                response.ResponseStatus = false;
            }

            return response;
        }

        #region Upload

        /// <summary>
        /// Routes an uploaded file to the importer for strImportType and returns that importer's
        /// response. An unrecognised type matches no case and returns a fresh, empty
        /// GenericResponse.
        /// </summary>
        public static GenericResponse ImportFiles(string strImportType, string strImportFilePath, string strColumnMappingXMLPath,
                                                    string strExcelSheetName, string strErrorLogFileName, string strConnectionString,
                                                    string strEnteredBy, DataSet dsAdditionalDetails, string strXPlazaGroupId, string strUserUniqueId,
                                                    bool bXPlazaEnabled, string strClientIPAddress, string strServerIPAddress,
                                                    string strImportSelectionType, string strEnteredByGroupId = "")
        {
            GenericResponse objResponse = new GenericResponse();
            // The type tags are compared case-sensitively, so callers must send them in upper case
            // exactly as listed.
            switch (strImportType)
            {
                case "PLAN":
                    PlanMaster objPlanMaster = new PlanMaster(strConnectionString);
                    objResponse = objPlanMaster.ImportPlanMaster(strImportFilePath, "PLAN", strColumnMappingXMLPath, strErrorLogFileName);
                    break;
                case "BROKERCODE":
                    AMCBrokerDetails objAMCBrokerDetails = new AMCBrokerDetails(strConnectionString);
                    objResponse = objAMCBrokerDetails.ImportAMCBrokerDetails(strImportFilePath, "BROKERCODE", strColumnMappingXMLPath,
                                                                                strErrorLogFileName, strConnectionString, dsAdditionalDetails);
                    break;
                case "AMC":
                    AMCMaster objAMCMaster = new AMCMaster(strConnectionString);
                    objResponse = objAMCMaster.ImportAMCMaster(strImportFilePath, "AMC", strColumnMappingXMLPath, strErrorLogFileName);
                    break;
                case "SCHEME":
                    SchemeMaster objSchemeMaster = new SchemeMaster();
                    // Scheme master imports always run with the fixed source tag "RTA". This path
                    // ignores the column mapping path.
                    objResponse = objSchemeMaster.ImportSchemeMaster("RTA", strImportFilePath, strErrorLogFileName, dsAdditionalDetails, strConnectionString);
                    break;
                case "SCHEMEBANKDETAILS":
                    SchemeMaster objSchemeMasterBank = new SchemeMaster();
                    objResponse = objSchemeMasterBank.ImportSchemeBankDetails(strImportFilePath, "SCHEMEBANKDETAILS", strColumnMappingXMLPath,
                                                                                strErrorLogFileName, strConnectionString);
                    break;
                case "HOLDINGUPLOAD":
                    UnitHolding objUnitHolding = new UnitHolding(strConnectionString);
                    objResponse = objUnitHolding.ImportHoldingsCSVFile(strImportFilePath, "HOLDINGUPLOAD", strColumnMappingXMLPath,
                                                                                strErrorLogFileName, strEnteredBy, dsAdditionalDetails, strUserUniqueId);
                    break;
                // CAMS holdings reuse the generic holding importer and pass the "HOLDINGUPLOAD"
                // tag, so both upload types are processed identically.
                case "CAMSHOLDINGS":
                    UnitHolding camsUnitHolding = new UnitHolding(strConnectionString);
                    objResponse = camsUnitHolding.ImportHoldingsCSVFile(strImportFilePath, "HOLDINGUPLOAD", strColumnMappingXMLPath,
                                                                                strErrorLogFileName, strEnteredBy, dsAdditionalDetails, strUserUniqueId);
                    break;
                case "AMFISCHEMEMAPPING":
                    SchemeMaster objSchemeMaster1 = new SchemeMaster();
                    objResponse = objSchemeMaster1.ImportAMFISchemeMapping(strImportFilePath, strExcelSheetName, strColumnMappingXMLPath,
                                                                                strErrorLogFileName, strConnectionString);
                    break;
                case "OPTION":
                    OptionMaster objOptionMaster = new OptionMaster(strConnectionString);
                    objResponse = objOptionMaster.ImportOptionMaster(strImportFilePath, "OPTION", strColumnMappingXMLPath, strErrorLogFileName);
                    break;
                case "SUBOPTION":
                    SubOptionMaster objSubOptionMaster = new SubOptionMaster(strConnectionString);
                    objResponse = objSubOptionMaster.ImportSubOptionMaster(strImportFilePath, "SUBOPTION", strColumnMappingXMLPath, strErrorLogFileName);
                    break;
                case "PAYOUT":
                    PayoutMaster objPayoutMaster = new PayoutMaster(strConnectionString);
                    objResponse = objPayoutMaster.ImportPayoutMaster(strImportFilePath, "PAYOUT", strColumnMappingXMLPath, strErrorLogFileName, dsAdditionalDetails);
                    break;
                case "NONBUSINESSDAY":
                    HolidayMaster objHolidayMaster = new HolidayMaster(strConnectionString);
                    objResponse = objHolidayMaster.ImportHolidayMaster(strImportFilePath, "NONBUSINESSDAY", strColumnMappingXMLPath, strErrorLogFileName);
                    break;
                case "RTA":
                    RTAMaster objRTAMaster = new RTAMaster(strConnectionString);
                    objResponse = objRTAMaster.ImportRTAMaster(strImportFilePath, "RTA", strColumnMappingXMLPath, strErrorLogFileName);
                    break;
                case "ORDERUPLOAD":
                    // The order importer takes its settings through the constructor. Only the file
                    // path and the XPlaza flag go to UploadOrders.
                    OrderUpload objOrderUpload = new OrderUpload(strErrorLogFileName, strColumnMappingXMLPath, "ORDERUPLOAD", strConnectionString,
                                                                    strEnteredBy, dsAdditionalDetails, strUserUniqueId, strClientIPAddress, strServerIPAddress);
                    objResponse = objOrderUpload.UploadOrders(strImportFilePath, bXPlazaEnabled);
                    break;
                case "AMCGROUPMAPPING":
                    AMCBrokerDetails objAMCGroupMapping = new AMCBrokerDetails(strConnectionString);
                    objResponse = objAMCGroupMapping.ImportAMCGrpMapping(strImportFilePath, strColumnMappingXMLPath, strErrorLogFileName, strEnteredBy, strConnectionString);
                    break;
                case "SCHEMEMAPPING":
                    AMCBrokerDetails objAMCGroupMapping1 = new AMCBrokerDetails(strConnectionString);
                    objResponse = objAMCGroupMapping1.ImportSchemeMapping(strImportFilePath, strColumnMappingXMLPath, strErrorLogFileName, strEnteredBy, strConnectionString);
                    break;
                case "NSESMUPLOAD":
                    SchemeMaster objSchemeMaster2 = new SchemeMaster(strConnectionString);
                    // Exchange scheme masters differ only in the exchange tag passed to the
                    // importer, which also names the rewritten file written beside the imported one.
                    objResponse = objSchemeMaster2.UploadExchSchemeMaster(strImportFilePath, strErrorLogFileName, "NSE",
                        System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strImportFilePath), "NSE_" + DateTime.Now.ToString("ddMMMyyyy") + "_" + DateTime.Now.ToString("HHmm") + ".txt"));
                    break;
                case "BSESMUPLOAD":
                    SchemeMaster objSchemeMaster3 = new SchemeMaster(strConnectionString);
                    // The rewritten BSE file is named from the date and time at the moment of the
                    // call, in the format BSE_ddMMMyyyy_HHmm.txt.
                    objResponse = objSchemeMaster3.UploadExchSchemeMaster(strImportFilePath, strErrorLogFileName, "BSE",
                        System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strImportFilePath), "BSE_" + DateTime.Now.ToString("ddMMMyyyy") + "_" + DateTime.Now.ToString("HHmm") + ".txt"));
                    break;
                // These five reference uploads share one handler, which receives the original type
                // tag to decide what it is loading.
                case "STATEUPLOAD":
                case "LOCATIONUPLOAD":
                case "TAXSUPLOAD":
                case "OCCUPATIONUPLOAD":
                case "PAYOUTUPLOAD":
                    objResponse = UploadMapping.SaveUploadedData(strImportFilePath, strImportType, strEnteredBy, strErrorLogFileName, strConnectionString);
                    break;
                case "TPILUPLOAD":
                    SchemeMaster objSchemeMaster4 = new SchemeMaster();
                    objResponse = objSchemeMaster4.ImportSchemeUpdateEnabled(strImportFilePath, "TPILUPLOAD", strColumnMappingXMLPath,
                                                                                strErrorLogFileName, strConnectionString);
                    break;
                case "NSESCHEMESTATUS":
                    SchemeMaster objSchemeMaster5 = new SchemeMaster();
                    objResponse = objSchemeMaster5.ImportNSESchemeStatusMapping(strImportFilePath, strExcelSheetName, strColumnMappingXMLPath,
                                                                                strErrorLogFileName, strConnectionString);
                    break;
                case "BSESCHEMESTATUS":
                    SchemeMaster objSchemeMaster6 = new SchemeMaster();
                    objResponse = objSchemeMaster6.ImportBSESchemeStatusMapping(strImportFilePath, strExcelSheetName, strColumnMappingXMLPath,
                                                                                strErrorLogFileName, strConnectionString);
                    break;
                case "EDITHOLDINGUPLOAD":
                    UnitHolding objEditPanHolding = new UnitHolding(strConnectionString);
                    objResponse = objEditPanHolding.ImportEditHoldingsCSVFile(strImportFilePath, "EDITHOLDINGUPLOAD", strColumnMappingXMLPath,
                                                                                strErrorLogFileName, strEnteredBy, dsAdditionalDetails, strUserUniqueId);
                    break;
                case "AMCBANKDETAILS":
                    AMCMaster objAMCBankDetails = new AMCMaster(strConnectionString);
                    objResponse = objAMCBankDetails.ImportAMCBankDetails(strImportFilePath, "AMCBANKDETAILS", strColumnMappingXMLPath,
                                                                                strErrorLogFileName, strConnectionString);
                    break;
                case "DPHOLDINGUPLOAD":
                    DPHolding objDPHolding = new DPHolding(strConnectionString);
                    // DP holding upload also takes the selection type, the one case here that uses
                    // strImportSelectionType.
                    objResponse = objDPHolding.DPHoldingUpload(strImportFilePath, strImportType, strEnteredBy, strErrorLogFileName, strImportSelectionType, strEnteredBy);
                    break;
                case "EUINCLIENTMAPPING":
                    // EUIN mapping is the only case that uses strEnteredByGroupId. It is resolved
                    // through the global namespace because its class sits outside
                    // LORVETRO.MutualFundBL.
                    objResponse = global::MutualFundBL.EUINClientMappingUpload.SaveUploadedData(strImportFilePath, strImportType, strEnteredBy, strEnteredByGroupId, strErrorLogFileName,
                                             strConnectionString, dsAdditionalDetails);
                    break;
            }
            return objResponse;
        }

        #endregion

        /// <summary>
        /// Loads the scheduled jobs for a scheduler id. Status mirrors whether a DataSet came back.
        /// </summary>
        public static GenericResponse GetScheduledJobs(int nSchedularId, string strMFConnection)
        {
            GenericResponse objResponse = new GenericResponse();
            Database database = DatabaseFactory.CreateDatabase(strMFConnection, true);

            objResponse.ResponseDataset = database.ExecuteDataSet("stp_MFGetScheduledJobs", nSchedularId);

            if (objResponse.ResponseDataset != null)
            {
                objResponse.ResponseStatus = true;
            }
            else
            {
                objResponse.ResponseStatus = false;
            }

            return objResponse;
        }
    }
}
